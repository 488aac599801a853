/*
 * Helper for group reservations: rows of SdReservations that share a Group_ReservationID, where
 * the master row is the one whose ReservationID equals that value. Most methods build SQL text,
 * run it through a short-lived IDatabase handle from DatabaseHandler, and rewrap any failure in a
 * new Exception that keeps the original as its inner exception. The larger operations load
 * SdhReservation objects, change and save them, and move transactions between folios according to
 * ChargeMaster and each line's OriginalReservationID. These operations include adding and removing
 * rooms, making a master, allocation, joining a conference, saving a rooming list, copying and
 * moving. Several updates then call updateGroupAvail, which resends availability for every member
 * through SRSInterface. The rooming-list save shares the static mTranArr list through
 * changeExtrasDateEffective, getTransactions and addTransaction, and ReservationCopyMultiple runs
 * its copies on parallel worker threads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Enums;
using SBase;
using LanteLio;
using static BelraBex.Structs;
using ActivityCategory = BelraBex.Enums.ActivityCategory;
using SdlResources = SBase.SdlResources;

namespace BelraBex
{
    /// <summary>
    /// Every method here is static and the only shared state is the static mTranArr list, so
    /// nothing needs an instance. Most of the nested structs at the end are the shapes returned by
    /// the availability, move and copy methods.
    /// </summary>
    public class SdhGroupReservation
    {
        /// <summary>
        /// Scratch list filled by getTransactions and read by changeExtrasDateEffective. It is
        /// static, so it is shared by every caller.
        /// </summary>
        private static List<SdhTransaction> mTranArr;
        
        /// <summary>
        /// Fills the four ref arguments from the SdReservations row whose ReservationID equals
        /// resID. Despite the name, the lookup is by reservation ID, so passing a group master's ID
        /// yields the master's own product, 24-hour flag and times. When no row matches, the ref
        /// variables keep whatever values the caller passed in, so callers should give them known
        /// defaults first.
        /// </summary>
        public static void GetGroupResDetails(int resID, ref int productID, ref bool is24Hours, ref string startTime, ref string endTime)
        {
            try
            {
                string query = "SELECT ProductID,Is24Hours,StartTime,EndTime FROM SdReservations WHERE ReservationID=" + resID;

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);

                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        // The loop reads every returned row, so if more than one row came back,
                        // the last row read would be the one left in the ref arguments.
                        while (reader.Read())
                        {
                            productID = db.SQLGetId(reader, 0);
                            // Is24Hours is read with GetBoolean and no NULL check, so a NULL in
                            // that column raises an exception, which the catch below rewraps with
                            // the generic message.
                            is24Hours = reader.GetBoolean(1);
                            startTime = db.SQLGetString(reader, 2);
                            endTime = db.SQLGetString(reader, 3);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The database exception is kept as InnerException, so its text is still there for
                // whoever catches this one.
                throw new Exception("Could not load the reservation details", e);
            }
        }
        
        /// <summary>
        /// Returns null rather than an empty list for an invalid folio or a group with no active
        /// members at the current venue.
        /// </summary>
        public static List<SdhReservation> GetGroupResers(int pGroupReservationFolio)
        {
            // Zero and negative folios are treated as no group and return at once, without
            // touching the database.
            if (pGroupReservationFolio <= 0)
                return null;

            // This empty list is only a placeholder. The assignment inside the try replaces it
            // with whatever LoadReservations returns.
            var resList = new List<SdhReservation>();
            try
            {
                // The filter keeps rows of the given group that are at the venue held in
                // SdlCache.ActiveVenue and are active. The master row's Group_ReservationID equals
                // its own ID, so the master is in the result alongside the other members.
                resList = new SdhReservation().LoadReservations(" WHERE Group_ReservationID=" + pGroupReservationFolio.ToString() +
                            " AND VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() +
                                          " AND IsActive=" + DatabaseHandler.SQLBoolean(true));
            }
            catch (Exception e)
            {
                throw new Exception("Could not load the GroupResers", e);
            }

            // The mapping of an empty result to null is why callers such as MakeMasterRoom,
            // MovingGroupRes and doAllocation test the list for null rather than for Count.
            if (resList.Count > 0) return resList;

            return null;
        }
        
        /// <summary>
        /// Returns true when at least one active member row was updated.
        /// </summary>
        public static bool ChangeGroupAllocation(int groupResID, bool pChargeMaster)
        {
            // Stays false when the query matches no active rows, for example for a group ID of 0
            // or a group whose members are all inactive.
            var hadChanged = false;
            try
            {
                // Every active member gets the same flag, master included. There is no venue
                // filter here, unlike GetGroupResers. doAllocation calls this last, after the
                // charges have moved, so the stored flag agrees with where the transactions now
                // sit.
                string query = "UPDATE SdReservations SET ChargeMaster=" + DatabaseHandler.SQLBoolean(pChargeMaster) +
                               " WHERE Group_ReservationID=" + groupResID.ToString() + " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    // ExecuteNonQuery returns the number of rows affected, and any positive count
                    // counts as a change.
                    hadChanged = (db.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not change allocation for this group", e);
            }

            return hadChanged;
        }
        
        /// <summary>
        /// The activity log is written only when rows changed and a user is given (-1 means none).
        /// </summary>
        public static bool ChangeGroupName(int groupResID, string groupName, int pActiveUserID = -1)
        {
            // Becomes true only when at least one active member row was rewritten. The activity
            // log call further down depends on it.
            var hadChanged = false;
            try
            {
                // Tables.SQLString is given the table and column names together with the value and
                // returns the text placed after the equals sign, so the literal is formed by that
                // helper rather than by quoting here. The update reaches every active row of the
                // group, master included, at any venue.
                string query = "UPDATE SdReservations SET GroupName=" + Tables.SQLString("SdReservations", "GroupName", groupName, true) +
                               " WHERE Group_ReservationID=" + groupResID + " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    hadChanged = (db.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not change name for this group", e);
            }

            // Only the exact value -1 suppresses the entry. A user ID of 0 or any other negative
            // number still writes a log line here, unlike doActivityLog, which needs an ID above
            // 0.
            if (hadChanged && pActiveUserID != -1)
                SdlActivityLog.AddGroupActivity($"User changed the group name to '{groupName}'", ActivityCategory.Reservation, groupResID, pActiveUserID);

            return hadChanged;
        }

        /// <summary>
        /// Writes the special-colour flag and both colours to every active member of the group.
        /// Each colour is stored as three columns from the Color's R, G and B bytes, each 0 to 255,
        /// and the alpha channel is not kept. An opaque red and a half-transparent red therefore
        /// both store 255, 0, 0. Returns true when at least one row changed, and writes no activity
        /// log.
        /// </summary>
        public static bool ChangeGroupColor(int groupResID, bool specialColor, System.Drawing.Color foreColor, System.Drawing.Color backColor)
        {
            var hadChanged = false;
            try
            {
                string query = "UPDATE SdReservations SET SpecialColor=" + DatabaseHandler.SQLBoolean(specialColor) +
                    ",ColForeR=" + foreColor.R.ToString() + ",ColForeG=" + foreColor.G.ToString() + ",ColForeB=" + foreColor.B.ToString() +
                    ",ColBackR=" + backColor.R.ToString() + ",ColBackG=" + backColor.G.ToString() + ",ColBackB=" + backColor.B.ToString() +
                               " WHERE Group_ReservationID=" + groupResID.ToString() + " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    hadChanged = (db.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not change name for this group", e);
            }

            return hadChanged;
        }

        /// <summary>
        /// Sets the voucher text on every active member of the group. When rows changed and a user
        /// ID other than -1 is given, it logs a group entry quoting the new voucher. It follows the
        /// same pattern as ChangeGroupName, apart from the column and the log text.
        /// </summary>
        public static bool ChangeGroupVoucher(int groupResID, string pVoucher, int pActiveUserID = -1)
        {
            var hadChanged = false;
            try
            {
                string query = "UPDATE SdReservations SET Voucher=" + Tables.SQLString("SdReservations", "Voucher", pVoucher, true) +
                               " WHERE Group_ReservationID=" + groupResID + " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    hadChanged = (db.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not change voucher for this group", e);
            }

            // The log text embeds pVoucher as given, so an empty voucher is logged as two quote
            // marks with nothing between them.
            if (hadChanged && pActiveUserID != -1)
                SdlActivityLog.AddGroupActivity($"User changed the group voucher to '{pVoucher}'", ActivityCategory.Reservation, groupResID, pActiveUserID);

            return hadChanged;

        }

        /// <summary>
        /// Sets Remarks on every active member of the group. The log line follows the same rules as
        /// for the name and the voucher, but it does not quote the remarks text, only the fact that
        /// the remarks changed.
        /// </summary>
        public static bool ChangeGroupRemarks(int groupResID, string pRemarks, int pActiveUserID = -1)
        {
            var hadChanged = false;
            try
            {
                string query = "UPDATE SdReservations SET Remarks=" + Tables.SQLString("SdReservations", "Remarks", pRemarks, true) +
                               " WHERE Group_ReservationID=" + groupResID + " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    hadChanged = (db.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not change voucher for this group", e);
            }

            if (hadChanged && pActiveUserID != -1)
                SdlActivityLog.AddGroupActivity("User changed the group reservation remarks.", ActivityCategory.Reservation, groupResID, pActiveUserID);

            return hadChanged;
        }

        /// <summary>
        /// Sets one column to pVal on every active member of the group except pResID, which the
        /// caller saves itself. pField is placed directly into the SQL, so it must be a column name
        /// of SdReservations. The names handled in doActivityLog are the ones that produce a log
        /// text.
        /// </summary>
        public static bool ChangeGroupVals(int pResID, int pGroupResID, string pField, int pVal, bool pChange, int pActiveUserID = -1)
        {
            // Holds the result of the member update only. The later custom-rate delete does not
            // affect it.
            bool changed = false;
            string query;
            string subQ;
            List<int> customRateIDs = new List<int>();
            // The old rate name is read before the update so the log can show the change from one
            // rate name to the other.
            int curRateID = (pGroupResID > 0 ? SdhReservation.GetRateNameID(pGroupResID) : -1);

            try
            {
                // Shared filter: same group, not pResID, active. The SELECT and the UPDATE below
                // both use it, so they see the same set of members. The variable is overwritten
                // afterwards to build the DELETE.
                subQ = " WHERE SdReservations.Group_ReservationID=" + pGroupResID.ToString() + " AND SdReservations.ReservationID<>" + pResID.ToString() +
                       " AND SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true);

                // One handle serves the SELECT, the UPDATE and the DELETE, each with its own
                // CreateCommand call.
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    // ok to get all the custom rate ids, 
                    // these should be automatically deleted, if the rate was set to fixed
                    if (pField.Trim().ToUpper() == "RATENAMEID" && pVal != (int)RateNameIDs.Standard)
                    {
                        // The IDs are read before the update, because the update sets these
                        // members' CustomRateID to NULL and the old IDs would otherwise be lost.
                        query = "SELECT SdReservations.CustomRateID FROM SdReservations " + subQ;

                        db.CreateCommand(query);
                        using (var reader = db.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                customRateIDs.Add(db.SQLGetId(reader, 0));
                            }
                        }
                    }

                    // pField is inserted into the text as given, while the value goes through
                    // Utils.SQLSetIdStr, so the method fits integer-valued ID columns.
                    query = "UPDATE SdReservations SET " + pField + "=" + Utils.SQLSetIdStr(pVal);
                    // pChange also marks the members as agent-asked in the same update.
                    if (pChange)
                        query = query + ",SdReservations.AgentAsked=" + DatabaseHandler.SQLBoolean(true);

                    // The name test trims and ignores case, but doActivityLog matches the exact
                    // spelling RateNameID. A differently cased name would still clear the custom
                    // rates here, while its log entry would get empty text.
                    if (pField.Trim().ToUpper() == "RATENAMEID" && pVal != (int)RateNameIDs.Standard)
                        query += ",SdReservations.CustomRateID=@CustomRateID";

                    query += subQ;

                    // The parameter is added after CreateCommand, because the command that carries
                    // it is created in that call.
                    db.CreateCommand(query);

                    if (pField.Trim().ToUpper() == "RATENAMEID" && pVal != (int)RateNameIDs.Standard)
                    
                        db.AddParameter("@CustomRateID", DbType.Int32, DBNull.Value, ParameterDirection.Input);
                    
                    // The custom-rate cleanup below runs whether or not any row changed. With no
                    // other members the ID list is empty, so nothing is deleted.
                    changed = (db.ExecuteNonQuery() > 0);

                    if (pField.Trim().ToUpper() == "RATENAMEID" && pVal != (int)RateNameIDs.Standard)
                    {
                        // subQ is reused to hold the OR chain for the DELETE, since the member
                        // filter is no longer needed at this point.
                        subQ = "";
                        if (customRateIDs.Count > 0)
                        {
                            foreach (int id in customRateIDs)
                            {
                                // IDs of 0 or less mean the member had no custom rate, so they are
                                // left out of the chain.
                                if (id > 0)
                                {
                                    // Builds a chain of "(CustomRateID=n) OR" terms. For IDs 5 and
                                    // 9 this gives " (CustomRateID=5) OR (CustomRateID=9) OR", and
                                    // the last two characters are then cut off.
                                    subQ += " (CustomRateID=" + id.ToString() + ") OR";
                                }
                            }

                            // True only when at least one positive ID was added. If every ID was 0
                            // or less, the string stays empty and no DELETE is sent.
                            if (!string.IsNullOrEmpty(subQ) || subQ.Length > 2)
                            {
                                subQ = subQ.Substring(0, subQ.Length - 2);

                                // Each term starts with a space, which separates WHERE from the
                                // first bracket. For IDs 5 and 9 the statement reads DELETE FROM
                                // SdCustomRates WHERE (CustomRateID=5) OR (CustomRateID=9),
                                // followed by a trailing space.
                                query = "DELETE FROM SdCustomRates WHERE" + subQ;
                                db.CreateCommand(query);
                                db.ExecuteNonQuery();
                            }
                        }
                    }
                }

                // Availability is sent again for every member after any field change, not only for
                // date or status fields.
                updateGroupAvail(pGroupResID);

                // The log runs after the update and uses the rate name ID captured before it, so
                // the entry can show both the old and the new rate names.
                doActivityLog(pField, pVal, pActiveUserID, pGroupResID, curRateID);

            }
            catch (Exception e)
            {
                throw new Exception("Could not change details for this group", e);
            }

            return changed;
        }

        /// <summary>
        /// Writes nothing for user IDs of 0 or less. A field not listed below still writes an
        /// entry, with empty text.
        /// </summary>
        private static void doActivityLog(string pField, int pVal, int pActiveUserID, int pGroupResID, int pOldGroupRateNameID)
        {
            // Callers such as NoShowGroupResult pass no user and get the default of -1 from
            // ChangeGroupVals, so they write no entry here.
            if (pActiveUserID > 0)
            {
                string s = string.Empty;
                // The switch compares pField with exact case and spelling. The column names passed
                // in must match these labels to produce any text.
                switch (pField)
                {
                    case "IntTourOperatorID":
                        // The tour operator, the booked-by account and the pay-by account are all
                        // resolved to a name with GarletorAccount.GetName.
                        s = "User changed the groups international tour operator to '" + GarletorAccount.GetName(pVal) + "'";
                        break;
                    case "RateNameID":
                        // pOldGroupRateNameID is the value ChangeGroupVals read before its update.
                        // SaveGroupDetailsToMembers passes -1 but never reaches this case.
                        s = "User changed group rate from '" + SdhRateNames.GetRateName(pOldGroupRateNameID) + "' to '" + SdhRateNames.GetRateName(pVal) + "'";
                        break;
                    case "ReservationStatusID":
                        // The status, type, reason and referral descriptions are looked up by the
                        // new ID when the entry is built.
                        s = "User changed group reservation status to '" + SdlReservationStatuses.getStatus(pVal).Description + "'";
                        break;
                    case "ReservationTypeID":
                        s = "User changed group reservation type to '" + SdlReservationTypes.GetType(pVal).Description + "'";
                        break;
                    case "ReservationReasonID":
                        s = "User changed group reservation reason to '" + SdlReservationReasons.GetResReasonDescription(pVal) + "'";
                        break;
                    case "ReferalID":
                        s = "User changed group reservation business source to '" + SdlReferals.getName(pVal) + "'";
                        break;
                    case "Other_AccountID":
                        s = "User changed group booked by to '" + GarletorAccount.GetName(pVal) + "'";
                        break;
                    case "Account_ContactID":
                        // Contact IDs are shown as name and surname through
                        // SdlContact.GetNameSurname.
                        s = "User changed group booked by contact person to '" + SdlContact.GetNameSurname(pVal) + "'";
                        break;
                    case "Agent_AccountID":
                        s = "User changed group pay by to '" + GarletorAccount.GetName(pVal) + "'";
                        break;
                    case "Payment_ContactID":
                        s = "User changed group pay by contact to '" + SdlContact.GetNameSurname(pVal) + "'";
                        break;
                }

                // Runs for every field name, so the entry is logged even when s is still empty.
                SdlActivityLog.AddGroupActivity(s, ActivityCategory.Reservation, pGroupResID, pActiveUserID);
            }
        }

        /// <summary>
        /// Resends availability once for each active member of the group, master included and at
        /// any venue, by calling SRSInterface.AddAvail with each reservation ID.
        /// GetResersFromGroupID returns an empty list for an ID of 0 or less, so the loop sends
        /// nothing in that case.
        /// </summary>
        private static void updateGroupAvail(int pGroupResID)
        {
            List<int> resers = GetResersFromGroupID(pGroupResID);
            foreach (int resid in resers)
            {
                SRSInterface.AddAvail(resid);
            }
        }
        
        /// <summary>
        /// Lists group masters (rows whose ReservationID equals Group_ReservationID) that are
        /// active, not checked out, and arrive on or after the given day, sorted by arrival and
        /// then by name. The time part of pDateArrive is dropped with .Date, so an input of the 3rd
        /// at 15:00 still includes masters arriving on the 3rd at 09:00.
        /// </summary>
        public static List<GroupInfo> LoadGroups(System.DateTime pDateArrive)
        {
            string query = null;
            GroupInfo gri;
            var groupList = new List<GroupInfo>();
            try
            {
                query = "SELECT Group_ReservationID,GroupName,DateArrival,DateDepart FROM SdReservations WHERE ReservationID=Group_ReservationID" +
                        " AND IsActive=" + DatabaseHandler.SQLBoolean(true) +
                        " AND ReservationStatusID<>" + ((int)ReservationStatusIDs.CheckedOut).ToString() +
                        " AND DateArrival >= @DateArrive" +
                        " ORDER BY DateArrival, GroupName";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    db.AddParameter("@DateArrive", DbType.DateTime, pDateArrive.Date, ParameterDirection.Input);

                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each row starts from the defaults set by initGroupInfo before its
                            // fields are filled, so every entry added is a fresh struct value.
                            gri = initGroupInfo();
                            gri.mGroupReservationID = db.SQLGetId(reader, 0);
                            gri.mGroupName = db.SQLGetString(reader, 1);
                            // Arrival and departure are read with GetDateTime, so a NULL date in
                            // either column ends the load with the wrapped exception.
                            gri.mArrivalDate = reader.GetDateTime(2);
                            gri.mDepartureDate = reader.GetDateTime(3);
                            groupList.Add(gri);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load all groups", e);
            }

            return groupList;
        }

        /// <summary>
        /// Moves pRes into the group of pResGroupFolio, copying the group's billing and rate
        /// fields, then moves its open charges according to whether the group charges the master.
        /// Returns false when the room already has invoiced charges, and true once the save and the
        /// move succeed.
        /// </summary>
        public static bool addToGroup(int pResGroupFolio, string pActiveTerminalNo, int pActiveUserID, SdhReservation pRes)
        {
            // Never changes, and is reached only when the save of pRes fails, because both other
            // outcomes return directly.
            const bool ret = false;
            try
            {
                // The check covers the room, its group and its conference, so any invoiced charge
                // in these blocks the move.
                if (!SdhInvoice.IsResTransInvoiced(pRes.ReservationID, pRes.GroupReservationFolio, pRes.ConfResID))
                {
                    // The generator is tied to the terminal number. It is used below to price the
                    // room under the group's rate.
                    SdhTransactionGenerate gen = new SdhTransactionGenerate(pActiveTerminalNo);
                    var tran = new SdhTransaction(TransactionTypes.Income);
                    // The group is loaded from pResGroupFolio, and every billing field below is
                    // copied from that record.
                    SdhReservation grpRes = new SdhReservation(pResGroupFolio);

                    // The folio comes from the loaded record's own GroupReservationFolio, not from
                    // pResGroupFolio, so passing a member's ID joins the group that member belongs
                    // to.
                    pRes.GroupReservationFolio = grpRes.GroupReservationFolio;
                    pRes.GroupName = grpRes.GroupName;
                    pRes.AgentID = grpRes.AgentID;
                    pRes.PaymentContactID = grpRes.PaymentContactID;
                    pRes.OtherAccID = grpRes.OtherAccID;
                    pRes.BookedByContactID = grpRes.BookedByContactID;
                    pRes.ConfResID = grpRes.ConfResID;
                    pRes.RateNameID = grpRes.RateNameID;
                    pRes.CustomRateID = grpRes.CustomRateID;
                    // ChargeMaster is copied with the other fields, so the room follows the
                    // group's billing mode from now on. The transaction moves below read the flag
                    // from grpRes, not from pRes.
                    pRes.ChargeMaster = grpRes.ChargeMaster;

                    // Nothing moves unless the save succeeds. A failed save falls through to the
                    // final return of false.
                    if (pRes.Save(pActiveUserID))
                    {
                        // The room's transactions are read after the save, with the second
                        // argument false, as elsewhere when a single reservation ID is passed.
                        List<SdhTransaction> extraTranArr = SdhTransaction.GetResGroupTrans(pRes.ReservationID, false);
                        // The rate total is worked out again after the save, because the room now
                        // uses the group's rate name and custom rate.
                        SdhReservation.ChangeRateTotal(pRes.ReservationID, gen.GetReservationRateAmount(pRes));
                        if (extraTranArr != null)
                        {
                            foreach (SdhTransaction tmpTran in extraTranArr)
                            {
                                // A levy line follows its source line. It is moved only when the
                                // transaction it was levied on is a product that is not
                                // non-accommodation.
                                bool saveExtras = false;
                                // A levy line is one with a positive LevyID. Its source is found
                                // through LevySource_TransactionID.
                                if (tmpTran.LevyID > 0)
                                {
                                    // The source is searched for only in the same list. A levy
                                    // whose source is not in this room's list keeps saveExtras
                                    // false.
                                    foreach (SdhTransaction toTran in extraTranArr)
                                    {
                                        if (tmpTran.LevySource_TransactionID == toTran.TransactionID)
                                        {
                                            if (toTran.ProductID > 0)
                                            {
                                                if (!SdlCache.IsNonAccommodation(toTran.ProductID))
                                                {
                                                    saveExtras = true;
                                                }
                                            }

                                            // The search stops at the first matching source,
                                            // whether or not that source qualified.
                                            break;
                                        }
                                    }
                                }

                                // A line is moved when it is a qualifying levy, part of a package,
                                // a transfer-type expense, or a product that is not
                                // non-accommodation. All other extras stay where they are.
                                if (
                                    saveExtras || tmpTran.PackageID > 0 ||
                                    (tmpTran.ExpenseTypeID > 0 && (int)ExpensesTypeIDs.Transfer == tmpTran.ExpenseTypeID) || 
                                    (tmpTran.ProductID > 0 && !SdlCache.IsNonAccommodation(tmpTran.ProductID)))
                                {
                                    // if transaction has not already been invoiced
                                    if (!SdhTransaction.IsInvoiced(tmpTran.TransactionID))
                                    {
                                        // also moves the conference transactions that were transfered with the group
                                        if (grpRes.ChargeMaster)
                                        {
                                            // With charging to the master, lines not already on
                                            // the master are sent to the conference folio when
                                            // there is one, otherwise to the group master.
                                            // Transfer-type expenses are cancelled rather than
                                            // moved.
                                            if (tmpTran.ReservationID != grpRes.GroupReservationFolio)
                                            {
                                                // if internal transfer, delete only if trans was originally booked as such
                                                if (tmpTran.ExpenseTypeID > 0 && (int)ExpensesTypeIDs.Transfer == tmpTran.ExpenseTypeID)
                                                {
                                                    // The cancellation uses a fixed reason text and -1
                                                    // as the last argument.
                                                    tmpTran.CancelTransaction("Group allocation changed", pActiveUserID, -1);
                                                }
                                                else
                                                {
                                                    // The second argument is -1 and the account is the
                                                    // group's agent. The target folio is the group's
                                                    // conference when it has one, otherwise the group
                                                    // master.
                                                    SdhTransaction.TransferTrans(tmpTran.TransactionID, -1, grpRes.AgentID, grpRes.ConfResID > 0 ? grpRes.ConfResID : grpRes.GroupReservationFolio, pActiveUserID);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Without charging to the master, a line goes back to
                                            // the folio it was first booked on, unless that folio
                                            // is the group master.
                                            if (tmpTran.OriginalReservationID > 0 &&
                                                tmpTran.OriginalReservationID != grpRes.GroupReservationFolio)
                                            {
                                                // The line goes back to its original booking folio,
                                                // under the group's agent account.
                                                SdhTransaction.TransferTrans(tmpTran.TransactionID, -1, grpRes.AgentID,
                                                    tmpTran.OriginalReservationID, pActiveUserID);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Written after the moves, under the room's own folio. The group number in
                        // the text is the folio copied from the loaded group record.
                        SdlActivityLog.AddActivity("User added reservation #" + pRes.ReservationID.ToString() + " to group #" + pRes.GroupReservationFolio.ToString(), ActivityCategory.Reservation, pRes.ReservationID, pActiveUserID);
                        // Returns true once the save has succeeded, whether or not any transaction
                        // was moved.
                        return true;
                    }
                }
                else
                    return false;

            }
            catch (Exception e)
            {
                throw new Exception("Could not load all groups", e);
            }

            return ret;
        }
        
        /// <summary>
        /// Applies the flag to every other active member. resID is excluded because the caller
        /// saves it. Availability is then sent again for the group.
        /// </summary>
        public static bool ChangeGroupNoShow(int resID, int groupResID, bool isNoShow)
        {
            var hadChanged = false;

            // Both IDs must be positive. Otherwise nothing is written and availability is not
            // resent.
            if (resID <= 0) return false;
            if (groupResID <= 0) return false;

            try
            {
                string query = "UPDATE SdReservations SET NoShow=" + DatabaseHandler.SQLBoolean(isNoShow) +
                               " WHERE Group_ReservationID=" + groupResID +
                               " AND ReservationID<>" + resID +
                               " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    hadChanged = (db.ExecuteNonQuery() > 0);
                }

                // Availability is resent even when no row changed, because this call does not
                // depend on hadChanged.
                updateGroupAvail(groupResID);
            }
            catch (Exception e)
            {
                throw new Exception("Could not change details for this group", e);
            }

            return hadChanged;
        }
        
        /// <summary>
        /// Sets IsTentative on active members of the group. Unlike ChangeGroupNoShow, resID is not
        /// excluded, so its own row is updated whenever it passes the status filter. Neither ID is
        /// checked before the query runs, and availability is not resent. Returns true when at
        /// least one row changed.
        /// </summary>
        public static bool ChangeGroupTentative(int resID, int groupResID, bool isTentative, bool pStatusChanged)
        {
            var hadChanged = false;
            try
            {
                // When pStatusChanged is set, the filter added below reads resID's current status
                // through a subquery with the NOLOCK table hint. Members are then matched against
                // whatever status that row holds when the update runs.
                string query = "UPDATE SdReservations SET IsTentative=" + DatabaseHandler.SQLBoolean(isTentative) +
                               " WHERE Group_ReservationID=" + groupResID +
                               " AND IsActive=" + DatabaseHandler.SQLBoolean(true);

                // For a plain change, checked-out and no-show members keep their tentative flag.
                // After a status change, only members whose status now matches resID's are
                // touched.
                if (!pStatusChanged)
                    query += " AND ReservationStatusID != " + ((int)ReservationStatusIDs.CheckedOut).ToString() +
                             " AND ReservationStatusID != " + ((int)ReservationStatusIDs.NoShow).ToString();
                else
                    query += " AND ReservationStatusID = (SELECT ReservationStatusID FROM SdReservations (NOLOCK) WHERE ReservationID = " + resID.ToString() + ")";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    hadChanged = (db.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not change details for this group", e);
            }

            return hadChanged;
        }

        /// <summary>
        /// Reads Is24Hours from the row whose ReservationID is groupResID, which for a group is the
        /// master row.
        /// </summary>
        public static bool GroupIs24Hours(int groupResID)
        {
            // A missing row or a NULL value counts as 24 hours.
            var is24Hours = true;
            string query;
            object is24HoursValue = null;
            try
            {
                query = "SELECT Is24Hours FROM SdReservations WHERE ReservationID=" + groupResID;
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    // ExecuteScalar yields the first column of the first row. Both null and DBNull
                    // are screened out before the cast.
                    is24HoursValue = db.ExecuteScalar();

                    if (is24HoursValue != null && is24HoursValue != DBNull.Value)
                        is24Hours = (bool)is24HoursValue;

                }

                // Reading this flag also sends availability for all members again.
                updateGroupAvail(groupResID);
            }
            catch (Exception e)
            {
                throw new Exception("Could not get 24 Hour value", e);
            }

            return is24Hours;
        }

        /// <summary>
        /// Finds every reservation whose WebGroupGUIDno matches the GUID, with no IsActive or venue
        /// filter, so inactive rows are returned too. The GUID is written in its default text form:
        /// 32 hex digits in groups separated by hyphens. Returns an empty list when nothing
        /// matches.
        /// </summary>
        public static List<int> GetResersFromGroupGUID(Guid bookGUID)
        {
            List<int> resIDs = new List<int>();

            try
            {
                string query = "SELECT ReservationID FROM SdReservations WHERE WebGroupGUIDno='" + bookGUID.ToString() + "'";
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The ID is read with GetInt32 directly, rather than through SQLGetId
                            // as in the other lookups.
                            resIDs.Add(reader.GetInt32(0));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The rethrow keeps the original message and nests the original exception.
                throw new Exception(e.Message, e);
            }

            return resIDs;
        }

        /// <summary>
        /// Returns the IDs of the group's active members, master included, at any venue. There is
        /// no VenueID filter, unlike GetGroupResers. The result is never null: a non-positive ID or
        /// an empty group gives an empty list, which updateGroupAvail relies on.
        /// </summary>
        public static List<int> GetResersFromGroupID(int pGroupResID)
        {
            var resIDs = new List<int>();

            if (pGroupResID <= 0) return resIDs;

            try
            {
                var query = "SELECT ReservationID FROM SdReservations WHERE Group_ReservationID=" + pGroupResID.ToString() +
                            " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            resIDs.Add(db.SQLGetId(reader, 0));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }

            return resIDs;
        }

        /// <summary>
        /// Returns one product ID per active member of the group at the active venue, master
        /// included, in the order the reader returns them. A row count runs first, and the list is
        /// only created when that count is positive.
        /// </summary>
        public static List<int> GetGroupProducts(int groupResID)
        {
            string query;
            int cnt = 0;
            List<int> prods = null;

            try
            {
                query = "WHERE Group_ReservationID=" + groupResID.ToString() + " AND VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() +
                            " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
                // Returns null rather than an empty list when the group has no active members at
                // this venue. Callers check for null.
                if (Utils.CountRows("SdReservations", query) > 0)
                {
                    prods = new List<int>();

                    query = "SELECT ProductID FROM SdReservations WHERE Group_ReservationID=" + groupResID.ToString() + " AND VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() +
                                " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
                    using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                    {
                        db.CreateCommand(query);
                        using (DbDataReader reader = db.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Duplicates are kept, so two members in the same room add that
                                // product twice. Callers that compare Count with 1 are therefore
                                // counting members, not distinct rooms.
                                prods.Add(db.SQLGetId(reader, 0));
                                cnt++;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load group products", e);
            }

            return prods;
        }

        /// <summary>
        /// Points one reservation at a group by setting only its Group_ReservationID. GroupName,
        /// ChargeMaster and the transactions are left as they are, no log is written, and
        /// availability is not resent. The value is formatted with Utils.SQLSetIdStr, the same
        /// helper ChangeGroupVals uses for IDs.
        /// </summary>
        public static void ChangeGroupFolio(int pResID, int pGroupFolioID)
        {
            string instruction = "";
            try
            {
                instruction = "UPDATE SdReservations SET Group_ReservationID=" + Utils.SQLSetIdStr(pGroupFolioID) + " WHERE ReservationID=" + pResID.ToString();
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(instruction);
                    db.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not change the reservation details", e);
            }
        }

        /// <summary>
        /// Applies the status to each member and saves it. Only check-in can fail for a member,
        /// when another reservation is already checked in on its room. Those members are listed in
        /// the returned text and success is set to false. Other status IDs change nothing. The text
        /// always starts with the failure heading, so callers should look at success rather than at
        /// the text.
        /// </summary>
        public static string ChangeGroupStatus(int statusID, ref List<SdhReservation> groupList, out bool success, int pActiveUserID)
        {
            // Each failing member adds one line to this heading, ending in a newline.
            string reservations = "Could not change the status of the following reservations: \n\n";
            success = true;

            // A null list skips every branch, leaving success true and returning only the heading.
            if (groupList != null)
            {
                // Status IDs not listed below fall through with no change, no log and no save.
                switch (statusID)
                {
                    // These three statuses are applied to every member with no check, even when a
                    // member already holds the target status, so each member gets a log entry.
                    case (int)ReservationStatusIDs.Confirmed:
                    case (int)ReservationStatusIDs.Provisional:
                    case (int)ReservationStatusIDs.NoShow:

                        foreach (SdhReservation tmpRes in groupList)
                        {
                            // The entry is written before the status changes, so the "from" part
                            // still shows the member's old status.
                            SdlActivityLog.AddActivity("User changed reservation status from " +
                                SdlReservationStatuses.getStatus(tmpRes.ReservationStatusID).Description +
                                " to " + SdlReservationStatuses.getStatus(statusID).Description,
                                ActivityCategory.Reservation, tmpRes.ReservationID, pActiveUserID);
                            tmpRes.ReservationStatusID = statusID;
                            // The return value of Save is not inspected, so a failed save here
                            // does not set success to false.
                            tmpRes.Save(pActiveUserID);
                        }

                        break;
                    case (int)ReservationStatusIDs.CheckedIn:

                        foreach (SdhReservation tmpRes in groupList)
                        {
                            // The count leaves out the member itself. A positive count means some
                            // other reservation is checked in on that room.
                            if (SdlCache.ActiveVenue.CountReservationStatusOnProduct(tmpRes.ProductID, (int)ReservationStatusIDs.CheckedIn, tmpRes.ReservationID) <= 0)
                            {
                                SdlActivityLog.AddActivity("User changed reservation status from " +
                                    SdlReservationStatuses.getStatus(tmpRes.ReservationStatusID).Description +
                                    " to " + SdlReservationStatuses.getStatus(statusID).Description,
                                    ActivityCategory.Reservation, tmpRes.ReservationID, pActiveUserID);
                                tmpRes.ReservationStatusID = statusID;
                                tmpRes.Save(pActiveUserID);
                            }
                            else
                            {
                                // success only ever moves from true to false, so a single clashing
                                // member is enough to flag the whole call.
                                if (success) success = false;
                                // The room name comes from SdhProducts.GetProductName, so each
                                // line reads "Folio :" and the folio number, then " Room :" and
                                // the name.
                                reservations = reservations + "Folio :" + tmpRes.ReservationID.ToString() + " Room :" +
                                    SdhProducts.GetProductName(tmpRes.ProductID) + "\n";
                            }
                        }

                        break;
                    case (int)ReservationStatusIDs.CheckedOut:

                        foreach (SdhReservation tmpRes in groupList)
                        {
                            // Members that are already checked out are skipped, so they get no
                            // duplicate log entry.
                            if (tmpRes.ReservationStatusID != statusID)
                            {
                                SdlActivityLog.AddActivity("User changed reservation status from " +
                                    SdlReservationStatuses.getStatus(tmpRes.ReservationStatusID).Description +
                                    " to " + SdlReservationStatuses.getStatus(statusID).Description,
                                    ActivityCategory.Reservation, tmpRes.ReservationID, pActiveUserID);
                                tmpRes.ReservationStatusID = statusID;
                                tmpRes.Save(pActiveUserID);
                            }
                        }

                        break;
                }
            }

            return reservations;
        }

        
        /// <summary>
        /// Returns a GroupInfo with every field at its "not set" value: -1 for the ID, an empty
        /// name, and the SQL minimum date for both dates. gri is a struct declared without new, so
        /// C# requires every field to be assigned before it is returned. Any field added to
        /// GroupInfo must also be set here.
        /// </summary>
        private static GroupInfo initGroupInfo()
        {
            GroupInfo gri;
            gri.mGroupReservationID = -1;
            gri.mGroupName = string.Empty;
            // The SQL minimum date is used as the value meaning "not set", because
            // DateTime.MinValue cannot be stored in SQL Server datetime.
            gri.mArrivalDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            gri.mDepartureDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            return gri;
        }

        /// <summary>
        /// Moves the given reservations into group pGroupFolioID under the new name. Returns false
        /// for a null or empty list.
        /// </summary>
        public static bool CreateNewSplitGroup(List<int> pReserIDs, int pGroupFolioID, string pGroupName)
        {
            string instructions = "";
            string reserIDs = "";
            var ret = false;

            if (pReserIDs == null) return false;

            if (pReserIDs.Count <= 0) return false;

            try
            {
                // Each ID is prefixed with a comma, so the built string starts with one.
                foreach (int tmpID in pReserIDs)
                {
                    reserIDs = reserIDs + "," + tmpID.ToString();
                }

                // Drops the leading comma. For IDs 4 and 7 the string ",4,7" becomes "4,7". The
                // empty-list check above keeps Substring from failing.
                reserIDs = reserIDs.Substring(1);

                // The IN list covers only the IDs given, with no IsActive filter, so inactive IDs
                // in the list are moved too. The name goes in as a parameter and the folio through
                // Utils.SQLSetIdStr.
                instructions = "UPDATE SdReservations SET Group_ReservationID=" + Utils.SQLSetIdStr(pGroupFolioID) + ",GroupName=@GroupName" +
                               " WHERE ReservationID IN (" + reserIDs + ")";
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(instructions);
                    db.AddParameter("@GroupName", DbType.String, pGroupName ?? "", ParameterDirection.Input);
                    // True when at least one listed row was updated. IDs with no matching row are
                    // ignored without notice.
                    ret = db.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not change the reservation details", e);
            }

            return ret;
        }

        /// <summary>
        /// Returns the Group_ReservationID stored on a reservation. A non-positive resID returns -1
        /// at once, and so does an ID with no row. Otherwise the result is whatever SQLGetId reads
        /// from the column.
        /// </summary>
        public static int GetGroupID(int resID)
        {
            int groupResID = -1;
            if (resID <= 0) return -1;
            try
            {
                string query = "SELECT Group_ReservationID FROM SdReservations WHERE ReservationID=" + resID.ToString();
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        // Only the first row is read, because ReservationID selects a single
                        // reservation.
                        if (reader.Read())
                        {
                            groupResID = db.SQLGetId(reader, 0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }

            return groupResID;
        }

        /// <summary>
        /// Counts active members other than the master itself.
        /// </summary>
        public static bool MasterResHasOtherActiveResers(int pGroupReservationID)
        {
            // Holds the COUNT result, read back through SQLGetId.
            int prodCnt = 0;

            if (pGroupReservationID <= 0)
                return false;

            try
            {
                // The master row is left out by Group_ReservationID <> ReservationID, so a group
                // holding only its master counts 0 and the method returns false. Inactive members
                // are not counted. Members at any venue are counted, because there is no venue
                // filter.
                string query = "SELECT COUNT(ReservationID) FROM SdReservations" + string.Format(" WHERE Group_ReservationID={0}", pGroupReservationID) +
                               " AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND Group_ReservationID <> ReservationID";
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            prodCnt = db.SQLGetId(reader, 0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }

            return prodCnt > 0;
        }

        public static List<int> GetGroupResIDs(int pGroupReservationID)
        {
            var resArr = new List<int>();

            // An invalid ID or a group without rows returns null, not an empty list. Inactive
            // members are included here.
            if (pGroupReservationID <= 0) return null;

            try
            {
                string query = "SELECT ReservationID FROM SdReservations WHERE Group_ReservationID=" + pGroupReservationID.ToString();
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            resArr.Add(db.SQLGetId(reader, 0));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }

            // The mapping of empty to null happens after the query. A group whose rows are all
            // inactive still returns a list, because those rows are not filtered out.
            if (resArr.Count <= 0) return null;

            return resArr;
        }

        public static string GetGroupName(int pGroupFolio)
        {
            var groupName = "";

            // A non-positive folio returns an empty string without querying.
            if (pGroupFolio <= 0) return "";

            try
            {
                // Takes the first member row returned. No ordering is set, so with differing names
                // the result depends on the database.
                string query = "SELECT GroupName FROM SdReservations WHERE Group_ReservationID=" + pGroupFolio.ToString();
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // A NULL GroupName comes back as an empty string. Other names are
                            // trimmed of surrounding spaces.
                            if (reader.IsDBNull(0))
                                groupName = "";
                            else
                                groupName = reader.GetString(0).Trim();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }

            return groupName;
        }

        /// <summary>
        /// Attaches the group pGroupID to conference pConfID. The group takes the conference's
        /// charge-to-master flag. If the conference already has a group master, the members join
        /// that group and take its name. Unpaid charges are then sent to the conference (when the
        /// conference record charges the master), to the conference group master, or back to the
        /// folio where they were first booked.
        /// </summary>
        public static bool AddGroupToConference(int pConfID, int pGroupID, int pActiveUserID)
        {
            bool saved = false;
            string query = "";
            // Stays -1 when the conference has no active group master. The update then keeps the
            // moving group's own Group_ReservationID and GroupName.
            int confGroupResID = -1;
            string confGroupName = "";
            // The ChargeMaster of the conference's existing group master, or false when there is
            // none. This is the value written to the moving group's members.
            bool confIsMaster = false;

            bool groupIsMaster = false;
            int groupAccID = -1;
            int groupContactID = -1;


            try
            {
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    // The values read into the group-prefixed variables come from the conference
                    // reservation itself.
                    query = "SELECT ChargeMaster,Agent_AccountID,ContactID FROM SdReservations WHERE ReservationID=" + pConfID.ToString();
                    db.CreateCommand(query);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // ChargeMaster is read with GetBoolean and no NULL check. If no
                            // conference row exists, these three values stay at false and -1.
                            groupIsMaster = reader.GetBoolean(0);
                            groupAccID = db.SQLGetId(reader, 1);
                            groupContactID = db.SQLGetId(reader, 2);
                        }
                    }

                    // Finds the master of any active group that is not a conference or a
                    // conference room and is already linked to pConfID. If several exist, only the
                    // first row read is used.
                    query = "SELECT Group_ReservationID,GroupName,ChargeMaster FROM SdReservations WHERE Conf_ReservationID=" + pConfID.ToString() +
                            " AND Group_ReservationID=ReservationID AND IsActive=" + DatabaseHandler.SQLBoolean(true) +
                            " AND IsConference=" + DatabaseHandler.SQLBoolean(false) +
                            " AND IsConfRoom=" + DatabaseHandler.SQLBoolean(false);
                    db.CreateCommand(query);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            confGroupResID = db.SQLGetId(reader, 0);
                            confGroupName = db.SQLGetString(reader, 1);
                            confIsMaster = reader.GetBoolean(2);
                        }
                    }

                    // Transactions are loaded before the update, while Group_ReservationID still
                    // equals pGroupID.
                    List<SdhTransaction> tranList = SdhTransaction.GetResGroupTrans(pGroupID, true);

                    // The ChargeMaster written is the conference group master's flag, so with no
                    // such master the moving group's members all get false.
                    query = "UPDATE SdReservations SET Conf_ReservationID=" + pConfID.ToString() + ",ChargeMaster=" + DatabaseHandler.SQLBoolean(confIsMaster);
                    if (confGroupResID > 0)
                    {
                        // With a conference group master, the members join its folio and take its
                        // name, which is passed as a parameter.
                        query = query + ",Group_ReservationID=" + confGroupResID.ToString() + ",GroupName=@GroupName";
                    }
                    // The filter still uses the old pGroupID, so every active member of the moving
                    // group is updated, master included.
                    query = query + " WHERE Group_ReservationID=" + pGroupID.ToString() + " AND Isactive=" + DatabaseHandler.SQLBoolean(true);
                    db.CreateCommand(query);
                    if (confGroupResID > 0)
                        db.AddParameter("@GroupName", DbType.String, confGroupName ?? "", ParameterDirection.Input);
                    // saved only decides the log entry. The transaction edits below run whatever
                    // the update returned.
                    saved = db.ExecuteNonQuery() > 0;

                    if (tranList != null)
                    {
                        for (var i = 0; i < tranList.Count; i++)
                        {
                            // Payments are left where they are. Only charges are given a new
                            // owner.
                            if (tranList[i].PaymentTypeID <= 0)
                            {
                                // When the conference reservation itself charges the master, every
                                // charge goes to the conference folio. It is billed to the
                                // conference's account or, when there is no account, to its
                                // contact.
                                if (groupIsMaster)
                                {
                                    tranList[i].AccountID = groupAccID;
                                    tranList[i].ConfResID = pConfID;
                                    // An account takes priority over a contact, so ContactID is
                                    // cleared whenever an account is set.
                                    tranList[i].ContactID = (groupAccID > 0 ? -1 : groupContactID);
                                    tranList[i].ReservationID = pConfID;
                                }
                                else
                                {
                                    // Otherwise the account, conference and contact links are
                                    // cleared on each charge.
                                    tranList[i].AccountID = -1;
                                    tranList[i].ConfResID = -1;
                                    tranList[i].ContactID = -1;
                                    if (confIsMaster)
                                    {
                                        // confIsMaster can only be true after a conference group
                                        // master row was read, so confGroupResID is a real folio
                                        // here.
                                        tranList[i].ReservationID = confGroupResID;
                                    }
                                    else
                                    {
                                        // With no master billing at all, the charge goes back to
                                        // the folio where it was first booked.
                                        tranList[i].ReservationID = tranList[i].OriginalReservationID;
                                    }
                                }
                                // Each charge is saved on its own, with the same edit reason.
                                tranList[i].EditTransaction("Transaction Allocated", pActiveUserID);
                            }
                        }
                    }
                }

                if (saved)
                {
                    // The log is written under the conference group master. This is -1 when the
                    // conference had none.
                    SdlActivityLog.AddActivity("User added group (" + confGroupName + ") to conference", ActivityCategory.Reservation, confGroupResID, pActiveUserID);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not save reservation", e);
            }

            return saved;
        }

        /// <summary>
        /// Builds the list of folios and billing parties for a group (pGroupOnly) or for every
        /// checked-in reservation. Conference rows carry their account. Other rows are added once
        /// for the guest, then once more for each agent account, but only on the group master or
        /// when listing everything.
        /// </summary>
        public static List<ResInfo> GetOtherReservations(int pGroupResID, bool pGroupOnly)
        {
            string query;
            ResInfo ri;
            int accID, accID2, resID;
            bool isConference = false;

            var turnList = new List<ResInfo>();

            try
            {
                // Column order: 0 ReservationID, 1 and 2 the two agent accounts, 3 the display
                // name, 4 the product name, 5 ContactID, 6 IsConference, 7 ReservationStatusID. A
                // conference row shows its GroupName. Other rows show the guest's first and last
                // name from the shared contacts table, joined by a space. A missing first name
                // counts as empty, so a guest with only a last name is shown with a leading space.
                query = "SELECT ReservationID,Agent_AccountID,Agent2_AccountID "+
                    ",CASE IsConference WHEN " + DatabaseHandler.SQLBoolean(true) + " THEN GroupName ELSE (SELECT (ISNULL(Firstname,'') + ' ' + Lastname) FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdReservations.ContactID) END" +
                    ",(SELECT Name FROM SdlProducts WHERE ProductID = SdReservations.ProductID),ContactID,IsConference,ReservationStatusID FROM SdReservations WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) +
                         " AND IsConfRoom=" + DatabaseHandler.SQLBoolean(false);


                // With pGroupOnly, the result holds every active, non-conference-room row of the
                // group, whatever its status. Otherwise it holds every checked-in row, with no
                // group or venue filter.
                if (pGroupOnly)
                    query = query + " AND Group_ReservationID=" + pGroupResID.ToString();
                else
                    query = query + " AND ReservationStatusID=" + ((int)ReservationStatusIDs.CheckedIn).ToString();

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            resID = db.SQLGetId(reader, 0);
                            accID = db.SQLGetId(reader, 1);
                            accID2 = db.SQLGetId(reader, 2);
                            // IsConference is read with GetBoolean, so the column must not be
                            // NULL.
                            isConference = reader.GetBoolean(6);


                            // A conference row is listed once, with its first agent account as
                            // AccID. Its second agent account is not listed.
                            if (isConference)
                            {
                                ri = new ResInfo();
                                ri.ResID = resID;
                                ri.AccID = accID;
                                ri.Name = (reader.IsDBNull(3) ? "" : reader.GetString(3));
                                ri.ProdName = (reader.IsDBNull(4) ? "" : reader.GetString(4));
                                ri.ContactID = db.SQLGetId(reader, 5);
                                ri.ReservationStatusID = db.SQLGetId(reader, 7);
                                ri.IsConference = isConference;
                                turnList.Add(ri);
                            }
                            else
                            {
                                ri = new ResInfo();
                                ri.ResID = resID;
                                // The guest entry carries no account, so AccID is -1 and the
                                // contact identifies who pays.
                                ri.AccID = -1;
                                ri.Name = (reader.IsDBNull(3) ? "" : reader.GetString(3));
                                ri.ProdName = (reader.IsDBNull(4) ? "" : reader.GetString(4));
                                ri.ContactID = db.SQLGetId(reader, 5);
                                ri.ReservationStatusID = db.SQLGetId(reader, 7);
                                ri.IsConference = isConference;
                                turnList.Add(ri);

                                // For example, in a group listing, master 100 with agent account 7
                                // gives two entries for folio 100: the guest with AccID -1, then
                                // account 7 under the account's name. A non-master member of the
                                // same group gives only its guest entry.
                                if (!pGroupOnly || resID == pGroupResID)
                                {
                                    // ResInfo is a struct, so changing ri after Add leaves the
                                    // entry already added unchanged, and each Add stores a
                                    // separate copy.
                                    if (accID > 0)
                                    {
                                        ri.ResID = resID;
                                        ri.AccID = accID;
                                        ri.ContactID = -1;
                                        ri.Name = GarletorAccount.GetName(accID);
                                        turnList.Add(ri);
                                    }
                                    if (accID2 > 0)
                                    {
                                        ri.ResID = resID;
                                        ri.AccID = accID2;
                                        ri.ContactID = -1;
                                        ri.Name = GarletorAccount.GetName(accID2);
                                        turnList.Add(ri);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not get other reservations", e);
            }

            return turnList;
        }

        public static List<RoomingListDataStruct> GetRoomingListData(int pGroupReservationFolio)
        {
            List<RoomingListDataStruct> groupReservations = new List<RoomingListDataStruct>();
            RoomingListDataStruct reservationStruct = new RoomingListDataStruct();
            string instructions = string.Empty;
            decimal guestBalance = 0;
            decimal companyBalance = 0;
            decimal totalBalance = 0;

            try
            {
                // Columns by index: 0 folio, 1 TempStorage, 2 product, 3 and 4 guest names, 5 and
                // 6 dates, 7 to 10 head counts, 11 remarks, 12 to 15 user fields, text ID and
                // market category, 16 the count of day-rate rows in SxReservationRates, 17 and 18
                // the guest and company balances. The inner join on the contact means a member
                // without a matching contact row is not listed.
                instructions = "SELECT SdReservations.ReservationID,TempStorage,ProductID,C.FirstName,C.LastName,DateArrival,DateDepart,Adults,Child1,Child2,Child3,Remarks,UserField1,SdReservations.ReservationText3ID,UserField3" +
                ",SdReservations.MarketCategoryID,(SELECT COUNT(*) FROM SxReservationRates SXR WHERE SXR.ReservationID=SdReservations.ReservationID),BalanceGuest,BalanceCompany FROM " + SdlCache.GetSharedTableName("SdReservations") + " INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " C ON SdReservations.ContactID=C.ContactID WHERE Group_ReservationID=" + pGroupReservationFolio +
                                    " AND SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true);

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(instructions);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int folio = db.SQLGetId(reader, 0);
                            int prodID;
                            string prodName;
                            string prodType;

                            // TempStorage rows are shown as unallocated rather than under their
                            // room.
                            if (db.SQLGetBoolean(reader, 1))
                            {
                                // Unallocated rows take the product constant from
                                // Enums.ProductConsts, so ProductTypeID further down is looked up
                                // for that constant too.
                                prodID = (int)Enums.ProductConsts.Unallocated;
                                prodName = "Unallocated";
                                prodType = "Unallocated";
                            }
                            else
                            {
                                prodID = db.SQLGetId(reader, 2);
                                // The room name is the product's name and its description joined
                                // by " - ".
                                prodName = SdhProducts.GetProductName(prodID) + " - " + SdhProducts.GetProductDescription(prodID);
                                prodType = SdhProducts.GetProductTypeName(prodID);
                            }

                            guestBalance = db.SQLGetDecimal(reader, 17);
                            companyBalance = db.SQLGetDecimal(reader, 18);
                            // The total is a plain sum. For example, 150.00 owed by the guest and
                            // 300.00 by the company gives 450.00.
                            totalBalance = guestBalance + companyBalance;

                            // The head counts are read by passing the raw column value to
                            // Utils.SQLObjectGetId, not through the typed readers.
                            int adults = SBase.Utils.SQLObjectGetId(reader[7]);
                            int ch1 = SBase.Utils.SQLObjectGetId(reader[8]);
                            int ch2 = SBase.Utils.SQLObjectGetId(reader[9]);
                            int ch3 = SBase.Utils.SQLObjectGetId(reader[10]);

                            // A stored minimum date is shown as today, so the list never shows the
                            // SQL minimum date.
                            string arriveDate = (db.SQLGetDateTime(reader, 5) != SqlDateTime.MinValue ? db.SQLGetDateTime(reader, 5) : DateTime.Now.Date).ToString("dd/MM/yyyy");
                            string departDate = (db.SQLGetDateTime(reader, 6) != SqlDateTime.MinValue ? db.SQLGetDateTime(reader, 6) : DateTime.Now.Date).ToString("dd/MM/yyyy");

                            reservationStruct = new RoomingListDataStruct();
                            reservationStruct.ProductID = prodID;
                            reservationStruct.ProductTypeID = SdlCache.GetProductTypeID(prodID);
                            reservationStruct.ReservationID = folio;
                            reservationStruct.RoomName = prodName;
                            reservationStruct.RoomType = prodType;
                            reservationStruct.FirstName = db.SQLGetString(reader, 3);
                            reservationStruct.LastName = db.SQLGetString(reader, 4);
                            reservationStruct.ArrivalDate = arriveDate;
                            reservationStruct.DepartureDate = departDate;
                            reservationStruct.Adults = adults;
                            reservationStruct.Child1 = ch1;
                            reservationStruct.Child2 = ch2;
                            reservationStruct.Child3 = ch3;
                            reservationStruct.Remarks = db.SQLGetString(reader, 11);
                            reservationStruct.UserField1 = db.SQLGetString(reader, 12);
                            reservationStruct.ReservationText3ID = db.SQLGetZeroId(reader, 13);
                            reservationStruct.UserField3 = db.SQLGetString(reader, 14);
                            reservationStruct.MarketCategoryID = db.SQLGetZeroId(reader, 15);
                            reservationStruct.GuestBalance = guestBalance;
                            reservationStruct.CompanyBalance = companyBalance;
                            reservationStruct.TotalBalance = totalBalance;
                            // Any day-rate row at all marks the member as having day rates.
                            reservationStruct.HasDayRates = db.SQLGetId(reader, 16) > 0;

                            // A new struct is built for each row before it is added, so the
                            // entries do not share values.
                            groupReservations.Add(reservationStruct);

                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new System.Exception(e.Message, e);
            }

            return groupReservations;
        }

        /// <summary>
        /// Saves each row of a rooming list into its reservation: dates, guest names, head count,
        /// text fields and day rates. Rows with bad dates or clashing rooms are skipped and
        /// reported rather than stopping the save. Result is true when at least one member was
        /// saved.
        /// </summary>
        public static Structs.MessagesResponseStruct SaveRoomingListData(RoomingListSaveData pRoomingListData)
        {
            // Result starts false and becomes true only after a member has saved.
            MessagesResponseStruct response = new MessagesResponseStruct() { Result = false, Messages = new List<string>() };
            // The master is loaded once and reused for every row. It is reloaded only when its own
            // row is saved in the automated charging branch.
            SdhReservation masterRes = new SdhReservation(pRoomingListData.MasterResID);
            SdhTransactionGenerate gen = new SdhTransactionGenerate(pRoomingListData.TerminalNo);
            var groupResIsSaved = false;

            var roomErrorsMessages = new List<string>();
            var dateErrorMessages = new List<string>();
            var occupiedRoomsErrorMessages = new List<string>();

            // The three flags are declared outside the loop. changeDates is set for every row and
            // changePax for every row that reaches the save block, while changeDayRates is reset
            // at the top of each pass.
            var changeDates = false;
            var changePax = false;
            var changeDayRates = false;

            foreach (var roomResStruct in pRoomingListData.RoomingListData)
            {
                var roomRes = new SdhReservation(roomResStruct.ReservationID);
                if (roomRes == null) continue;

                var canBeSaved = true;
                changeDayRates = false;
                // The stored dates are kept before the list's values overwrite them. They are used
                // for the change test, the log text, the extras shift and the Booking.com report.
                var oldArrivalDate = roomRes.DateArrival;
                var oldDepartureDate = roomRes.DateDeparture;

                // The string from the list is parsed with Convert.ToDateTime, which follows the
                // current culture's date format.
                roomRes.DateArrival = Convert.ToDateTime(roomResStruct.ArrivalDate);

                // For venues of type "Activities", departure is always the day after arrival,
                // whatever the list sent.
                if (SdlCache.ActiveVenue.VenueType == "Activities")
                {
                    roomRes.DateDeparture = roomRes.DateArrival.AddDays(1);
                }
                else
                {
                    roomRes.DateDeparture = Convert.ToDateTime(roomResStruct.DepartureDate);
                }
                

                // A 24-hour booking needs at least one night, so the same day is rejected. Other
                // bookings may depart on the arrival day.
                if (roomRes.Is24Hours)
                {
                    // For example, arrival and departure both on the 10th are rejected here, while
                    // a non-24-hour booking with the same dates passes. A departure on the 9th is
                    // rejected for both kinds.
                    if (roomRes.DateDeparture.Date <= roomRes.DateArrival.Date)
                    {
                        dateErrorMessages.Add(string.Format("The departure date on Folio : ${0} seems to be incorrect !",
                            roomRes.ReservationID));
                        canBeSaved = false;
                    }
                }
                else if (roomRes.DateDeparture.Date < roomRes.DateArrival.Date)
                {
                    dateErrorMessages.Add(string.Format("The departure date on Folio : ${0} seems to be incorrect !",
                        roomRes.ReservationID));
                    canBeSaved = false;
                }

                // Availability is checked only when a date changed, so a room that is already
                // double-booked can still be saved if its dates stay the same.
                changeDates = oldArrivalDate != roomRes.DateArrival || oldDepartureDate != roomRes.DateDeparture;

                // The count leaves out the room's own reservation and uses the room's start and
                // end times as well as its dates.
                if (changeDates && SdlCache.ActiveVenue.CountReservationsOnProduct(roomRes.DateArrival, roomRes.DateDeparture, roomRes.StartTime, roomRes.EndTime,
                    roomRes.ProductID, roomRes.ReservationID) > 0)
                {
                    // Only the room's name and description are recorded here. The closing "is
                    // already booked" line is added once, after the loop.
                    roomErrorsMessages.Add("Room (" + SdhProducts.GetProductName(roomRes.ProductID) + " - " +
                                           SdhProducts.GetProductDescription(roomRes.ProductID) + ")");
                    canBeSaved = false;
                }

                // A row that failed either check is skipped entirely: nothing on it is changed or
                // saved, and the loop moves on to the next row.
                if (canBeSaved)
                {
                    // The old head counts are kept to compare with the incoming ones, both for the
                    // log lines and for changePax.
                    var adults = roomRes.Adults;
                    var child1 = roomRes.Child1;
                    var child2 = roomRes.Child2;
                    var child3 = roomRes.Child3;

                    // Only the contact whose ID matches the main ContactID gets the list's names,
                    // and a blank name leaves the stored name in place.
                    if (roomRes.Contacts != null)
                    {
                        for (int i = 0; i < roomRes.Contacts.Count; i++)
                        {
                            if (roomRes.Contacts[i].ContactID == roomRes.ContactID)
                            {
                                if (!String.IsNullOrEmpty(roomResStruct.FirstName.Trim()))
                                    roomRes.Contacts[i].Firstname = roomResStruct.FirstName.Trim();
                                if (!String.IsNullOrEmpty(roomResStruct.LastName.Trim()))
                                    roomRes.Contacts[i].Lastname = roomResStruct.LastName.Trim();
                                break;
                            }
                        }
                    }

                    // The log line is written only for an existing folio, and only when the Int16
                    // value differs from the stored count. The text quotes the incoming number as
                    // given.
                    if (roomRes.ReservationID > 0 && Convert.ToInt16(roomResStruct.Adults) != adults) SdlActivityLog.AddActivity("Reservation adults changed from " + adults + " to " + roomResStruct.Adults, Enums.ActivityCategory.Reservation, roomRes.ReservationID, pRoomingListData.ActiveUserID);
                    // Negative counts are clamped to 0 before the Int16 conversion, so -2 is
                    // stored as 0.
                    roomRes.Adults = Convert.ToInt16(roomResStruct.Adults > 0 ? roomResStruct.Adults : 0);

                    if (roomRes.ReservationID > 0 && Convert.ToInt16(roomResStruct.Child1) != child1) SdlActivityLog.AddActivity("Reservation child1 changed from " + child1 + " to " + roomResStruct.Child1, Enums.ActivityCategory.Reservation, roomRes.ReservationID, pRoomingListData.ActiveUserID);
                    roomRes.Child1 = Convert.ToInt16(roomResStruct.Child1 > 0 ? roomResStruct.Child1 : 0);

                    if (roomRes.ReservationID > 0 && Convert.ToInt16(roomResStruct.Child2) != child2) SdlActivityLog.AddActivity("Reservation child2 changed from " + child2 + " to " + roomResStruct.Child2, Enums.ActivityCategory.Reservation, roomRes.ReservationID, pRoomingListData.ActiveUserID);
                    roomRes.Child2 = Convert.ToInt16(roomResStruct.Child2 > 0 ? roomResStruct.Child2 : 0);

                    if (roomRes.ReservationID > 0 && Convert.ToInt16(roomResStruct.Child3) != child3) SdlActivityLog.AddActivity("Reservation child3 changed from " + child3 + " to " + roomResStruct.Child3, Enums.ActivityCategory.Reservation, roomRes.ReservationID, pRoomingListData.ActiveUserID);
                    roomRes.Child3 = Convert.ToInt16(roomResStruct.Child3 > 0 ? roomResStruct.Child3 : 0);

                    // When the master is checked in, a member with no guests at all stops the
                    // whole save. Members saved before it in this loop stay saved.
                    if (masterRes.ReservationStatusID == (int)ReservationStatusIDs.CheckedIn && roomRes.Adults == 0 && roomRes.Child1 == 0 && roomRes.Child2 == 0 && roomRes.Child3 == 0)
                    {
                        response.Result = false;
                        response.Messages.Add(string.Format("First enter number of adults or children ! for folio #${0}", roomRes.ReservationID));
                        return response;
                    }

                    // These fields are overwritten as sent, even with empty or null values.
                    roomRes.Remarks = roomResStruct.Remarks;
                    roomRes.UserText1 = roomResStruct.UserField1;
                    roomRes.ReservationText3ID = roomResStruct.ReservationText3ID;
                    roomRes.UserText3 = roomResStruct.UserField3;
                    roomRes.MarketCatID = roomResStruct.MarketCategoryID;

                    // A null DayRates leaves the room's day rates exactly as they were.
                    if (roomResStruct.DayRates != null)
                    {
                        if (roomRes.ReservationRates == null)
                        {
                            var roomResStructDayRates = roomResStruct.DayRates;
                            if (roomResStructDayRates != null)
                            {
                                foreach (var reservationRateToAdd in roomResStructDayRates)
                                {
                                    // With no existing day rates, the incoming rates are applied
                                    // as a whole. The room's accommodation charges are reversed
                                    // first, because the charging is switching to per-day rates.
                                    SdlActivityLog.AddActivity("Day rate added for " + reservationRateToAdd.Date.ToString("dd MMMM yyyy") + " - " + reservationRateToAdd.RateName + " for " + reservationRateToAdd.Adults.ToString() + " adults and " + ((reservationRateToAdd.Child1 + reservationRateToAdd.Child2 + reservationRateToAdd.Child3).ToString()) + " children.", Enums.ActivityCategory.Reservation, masterRes.ReservationID, pRoomingListData.ActiveUserID);
                                }

                                // The incoming list itself becomes the room's ReservationRates.
                                roomRes.ReservationRates = roomResStructDayRates;
                                changeDayRates = true;
                                List<string> failedMessages;
                                // Messages from this reversal go into a local variable and are not
                                // added to the response.
                                SdhTransaction.ReverseAccom(roomRes, out failedMessages, "Rate changed to Per Day Rate", pRoomingListData.ActiveUserID, true);
                            }
                        }
                        else
                        {
                            var roomResStructDayRates = roomResStruct.DayRates;
                            // Days whose rate or head count changed are gathered here and
                            // cancelled together after the comparison.
                            List<TransactionsReversalDetail> transactionsToReverse = new List<TransactionsReversalDetail>();

                            // Existing day rates are only compared when the caller asked for
                            // reversal. Each incoming date is matched to the first existing rate
                            // on the same calendar date.
                            if (roomResStructDayRates != null && pRoomingListData.ReverseDayRates)
                            {
                                foreach (var reservationRateToCheck in roomResStructDayRates)
                                {
                                    foreach (var existingReservationRate in roomRes.ReservationRates)
                                    {
                                        if (reservationRateToCheck.Date.Date == existingReservationRate.Date.Date)
                                        {
                                            // A change of rate name, a change of custom rate or an
                                            // explicit RateChanged flag reverses that day's
                                            // charges. A change in head count only reverses them
                                            // through the branch below.
                                            if (reservationRateToCheck.RateNameID != existingReservationRate.RateNameID || reservationRateToCheck.CustomRateID != existingReservationRate.CustomRateID  || reservationRateToCheck.RateChanged)
                                            {
                                                // The reversal uses the ReservationID carried on the
                                                // incoming rate, together with that rate's date.
                                                transactionsToReverse.Add(new TransactionsReversalDetail()
                                                {
                                                    ReservationID = reservationRateToCheck.ReservationID,
                                                    Reason = "Day rates were changed.",
                                                    Date = reservationRateToCheck.Date
                                                });

                                                // Day-rate log entries are written under the
                                                // master's folio, not the member's, with the date
                                                // written as day, full month name and year.
                                                SdlActivityLog.AddActivity("Day rate changed from " + existingReservationRate.RateName + " to " + reservationRateToCheck.RateName + " for " + reservationRateToCheck.Date.ToString("dd MMMM yyyy") + " for " + reservationRateToCheck.Adults.ToString() + " adults and " + ((reservationRateToCheck.Child1 + reservationRateToCheck.Child2 + reservationRateToCheck.Child3).ToString()) + " children.", Enums.ActivityCategory.Reservation, masterRes.ReservationID, pRoomingListData.ActiveUserID);
                                            }
                                            else if ((reservationRateToCheck.Adults != existingReservationRate.Adults ||
                                                      reservationRateToCheck.Child1 != existingReservationRate.Child1 ||
                                                      reservationRateToCheck.Child2 != existingReservationRate.Child2 ||
                                                      reservationRateToCheck.Child3 != existingReservationRate.Child3))
                                                
                                            {
                                                transactionsToReverse.Add(new TransactionsReversalDetail() { ReservationID = reservationRateToCheck.ReservationID, Reason = "Day rates pax was changed.", Date = reservationRateToCheck.Date });
                                                SdlActivityLog.AddActivity("Day rate pax was changed to " + reservationRateToCheck.Adults.ToString() + " adults and " + ((reservationRateToCheck.Child1 + reservationRateToCheck.Child2 + reservationRateToCheck.Child3).ToString()) + " children for " + reservationRateToCheck.RateName + " for " + reservationRateToCheck.Date.ToString("dd MMMM yyyy"), Enums.ActivityCategory.Reservation, masterRes.ReservationID, pRoomingListData.ActiveUserID);
                                            }

                                            // Only the first existing rate on that date is
                                            // compared. An incoming date with no matching existing
                                            // rate is neither reversed nor logged.
                                            break;
                                        }
                                    }
                                }
                            }

                            // Without ReverseDayRates the incoming day rates are not stored at
                            // all, and changeDayRates stays false for this member.
                            if (pRoomingListData.ReverseDayRates)
                            {
                                if (transactionsToReverse.Count > 0)
                                {
                                    foreach (var transactionsReversalDetail in transactionsToReverse)
                                    {
                                        // Each changed day is cancelled separately, with its own
                                        // reason.
                                        SdhTransaction.CancelDayRateTransactionsForDate(
                                            transactionsReversalDetail.ReservationID, transactionsReversalDetail.Date,
                                            transactionsReversalDetail.Reason, pRoomingListData.ActiveUserID);
                                    }
                                }
                                else if (roomRes.ReservationRates == null && roomResStructDayRates.Count > 0)
                                {
                                    List<string> failedMessages;
                                    SdhTransaction.ReverseAccom(roomRes, out failedMessages, "Rate changed to Per Day Rate", pRoomingListData.ActiveUserID, true);
                                }

                                // The list is replaced after the cancellations, so both the
                                // reversal and the new rates are in place before the rate total is
                                // worked out.
                                roomRes.ReservationRates = roomResStructDayRates;
                                changeDayRates = true;
                            }
                        }
                    }

                    // changePax compares the values from before this edit with the incoming ones,
                    // so it can be true even when the activity log lines above were skipped for
                    // new folios.
                    changePax = adults != roomResStruct.Adults || child1 != roomResStruct.Child1 || child2 != roomResStruct.Child2 || child3 != roomResStruct.Child3;

                    if (changeDates || changePax || changeDayRates)
                    {
                        // The rate total is worked out again only when dates, head count or day
                        // rates moved. Otherwise the stored total is kept.
                        roomRes.RateTotal = gen.GetReservationRateAmount(roomRes);
                    }

                    // Only a successful save counts toward the result and lets the charges be
                    // redone.
                    if (roomRes.Save(pRoomingListData.ActiveUserID))
                    {
                        groupResIsSaved = true;

                        // Charges are only redone when the venue automates transactions for this
                        // room. Head count changes win over date changes, so the dates reason is
                        // used only when the head count is unchanged.
                        if ((changePax || changeDates || changeDayRates) && SdlCache.ActiveVenue.AutomateTransactions(roomRes) == AutomateTransConsts.Always)
                        {
                            List<string> failedMessages = null;
                            if (changePax)
                            {
                                // ReverseAccom fills failedMessages, which are added to the
                                // response after the charges are redone.
                                SdhTransaction.ReverseAccom(roomRes, out failedMessages, "Pax was changed", pRoomingListData.ActiveUserID, true);
                            }
                            else if (changeDates)
                            {
                                SdhTransaction.ReverseAccom(roomRes, out failedMessages, "Dates were changed", pRoomingListData.ActiveUserID, true);

                                // The arrival log needs a change of calendar day. A change of time
                                // alone still reverses the charges but writes no entry.
                                if (roomRes.DateArrival.Date != oldArrivalDate.Date)
                                {
                                    SdlActivityLog.AddActivity("User changed arrival date from " + oldArrivalDate.ToString("dd MMMM yyyy") + " to " + roomRes.DateArrival.ToString("dd MMMM yyyy"), Enums.ActivityCategory.Reservation, roomRes.ReservationID, pRoomingListData.ActiveUserID);
                                }

                                if (roomRes.DateDeparture.Date != oldDepartureDate.Date)
                                {
                                    // Activity venues set the departure themselves to the day
                                    // after arrival, so they write no departure entry.
                                    if (SdlCache.ActiveVenue.VenueType != "Activities")
                                    {
                                        SdlActivityLog.AddActivity("User changed departure date from " + oldDepartureDate.ToString("dd MMMM yyyy") + " to " + roomRes.DateDeparture.ToString("dd MMMM yyyy"), Enums.ActivityCategory.Reservation, roomRes.ReservationID, pRoomingListData.ActiveUserID);
                                    }

                                    // The Booking.com report is attempted only with an internet
                                    // connection, and only when CanReportToBookingCom allows it
                                    // for the old departure date.
                                    if (SBase.Utils.IsConnectedToInternet() && SdhReservation.CanReportToBookingCom(roomRes, BookingComReportType.StayChanged, oldDepartureDate.Date))
                                    {
                                        roomRes.ReportToBookingCom(BookingComReportType.StayChanged, false, oldDepartureDate.Date);
                                    }
                                }
                            }
                            // When the member being saved is the master itself, it is read again
                            // so the group charging sees the values just saved.
                            if (masterRes.ReservationID == roomRes.ReservationID)
                            {
                                masterRes = new SdhReservation(masterRes.ReservationID);
                            }
                            // The group charge runs for this member against the master, with the
                            // master's arrival date as the last argument.
                            gen.ChargeGroupReservation(masterRes, roomRes, pRoomingListData.ActiveUserID, masterRes.DateArrival);
                            

                            // used to change extras from the date movement of the reservation
                            if (changeDates) changeExtrasDateEffective(roomRes, oldArrivalDate, oldDepartureDate, pRoomingListData.ActiveUserID);

                            if (failedMessages != null && failedMessages.Count > 0)
                            {
                                // A heading naming the folio comes before that folio's transaction
                                // messages in the response.
                                response.Messages.Add("Transaction error on folio #" + roomRes.ReservationID + ":");
                                response.Messages.AddRange(failedMessages);
                            }
                        }
                    }
                }
            }

            // Error lines are added at the front in reverse order. The final order is the heading,
            // then date errors, then room errors with the "already booked" line, then a blank
            // line, then any transaction messages.
            if (dateErrorMessages.Count > 0 || roomErrorsMessages.Count > 0)
            {
                roomErrorsMessages.Add("is already booked, or has just been booked by someone else, in the specified dates");

                response.Messages.Insert(0, "\n");
                response.Messages.InsertRange(0, roomErrorsMessages);
                response.Messages.InsertRange(0, dateErrorMessages);
                response.Messages.Insert(0, "Some of the reservations could not be saved:");
            }

            // For activity venues the whole group is charged once more after all members are
            // saved.
            if (SdlCache.ActiveVenue.VenueType == "Activities" && SdlCache.ActiveVenue.AutomateTransactions(masterRes) == AutomateTransConsts.Always)
            {
                gen.ChargeGroupReservations(masterRes.GroupReservationFolio, masterRes.ChargeMaster, pRoomingListData.ActiveUserID, masterRes.DateArrival);
            }

            // Result is true when any member saved, even if others were reported as failing.
            response.Result = groupResIsSaved;

            return response;
        }

        /// <summary>
        /// Uses the static mTranArr list as a scratch list, so calls running at the same time would
        /// share it.
        /// </summary>
        private static void changeExtrasDateEffective(SdhReservation pRes, DateTime pOldDateArrive, DateTime pOldDateDepart, int pActiveUserID)
        {
            // The shared list is cleared first, so no transactions left from an earlier call are
            // moved.
            mTranArr = null;
            List<int> tranArr = new List<int>();
            // The list created on the line above is replaced by the IDs returned for the folio.
            tranArr = SdhTransaction.GetResTransIDs(pRes.ReservationID);
            if (tranArr != null)
            {
                // getTransactions fills mTranArr with the loaded transactions that are not
                // invoiced. The list stays null when none qualify.
                getTransactions(tranArr);
            }

            if (mTranArr != null)
            {
                foreach (SdhTransaction tran in mTranArr)
                {
                    // Only non-accommodation transactions that still belong to this folio are
                    // moved. Accommodation lines are handled by the charge that is redone.
                    if (SdlCache.IsNonAccommodation(tran.ProductID))
                        if (pRes.ReservationID == tran.ReservationID)
                        {
                            if (pRes.Is24Hours)
                            {
                                // For 24-hour bookings the shift counts whole calendar days. For
                                // example, arrival moving from the 3rd at 23:00 to the 5th at
                                // 01:00 shifts extras by 2 days. For other bookings the shift
                                // counts whole 24-hour spans only, which is 1 day for that same
                                // move.
                                tran.DateEffective = tran.DateEffective.AddDays((pRes.DateArrival.Date - pOldDateArrive.Date).Days);
                            }
                            else
                            {
                                // TimeSpan.Days drops the remainder toward zero. A shift of 1 day
                                // 20 hours moves extras by 1 day, and a shift of minus 1 day 20
                                // hours moves them by minus 1 day.
                                tran.DateEffective = tran.DateEffective.AddDays((pRes.DateArrival - pOldDateArrive).Days);
                            }
                            new SdhTransaction();
                            // Each moved extra is saved on its own, with a fixed reason.
                            tran.EditTransaction("Reservations Date Changed", pActiveUserID);
                        }
                }
            }
        }

        /// <summary>
        /// Loads each transaction by ID and keeps only those not yet invoiced, appending them to
        /// mTranArr.
        /// </summary>
        private static void getTransactions(List<int> tranIDs)
        {
            // Resets the shared list, so results from a previous call are not appended to.
            if (mTranArr != null) mTranArr = null;

            if (tranIDs != null)
            {
                for (var i = 0; i < tranIDs.Count; i++)
                {
                    var newTran = new SdhTransaction(TransactionTypes.Income);
                    // Each ID costs its own load, plus the invoice check below.
                    newTran.Load(tranIDs[i]);
                    if (!SdhTransaction.IsInvoiced(newTran.TransactionID))
                    {
                        // The list is passed by ref so addTransaction can create it on the first
                        // transaction that is not invoiced.
                        addTransaction(newTran, ref mTranArr);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the list when it is first needed, so the caller sees null when nothing was
        /// added.
        /// </summary>
        private static void addTransaction(SdhTransaction newTran, ref List<SdhTransaction> tranArr)
        {
            if (tranArr == null)
                tranArr = new List<SdhTransaction>();

            tranArr.Add(newTran);
        }

        /// <summary>
        /// Writes the group name, voucher, remarks, reservation type, reason, referral and tour
        /// operator to every active member in one update. It then updates the members' contact
        /// nationalities and, when rows changed, queues the activity entries. Returns true when at
        /// least one member row changed.
        /// </summary>
        public static bool SaveGroupDetailsToMembers(int pGroupResID, int pActiveUserID,
           GroupDetailsSaveData pGroupDetails)
        {
            string query = string.Empty;
            var groupDetailsIsChanged = false;


            try
            {
               
                // Text fields go through Tables.SQLString and IDs through Utils.SQLSetIdStr, the
                // same helpers the single-field methods use. The update reaches the master as well
                // as the members.
                query = "UPDATE SdReservations SET " +
                        " GroupName=" + Tables.SQLString("SdReservations", "GroupName", pGroupDetails.GroupName, true) +
                        ",Voucher=" + Tables.SQLString("SdReservations", "Voucher", pGroupDetails.Voucher, true) +
                        ",Remarks=" + Tables.SQLString("SdReservations", "Remarks", pGroupDetails.Remarks, true) +
                        ",ReservationTypeID=" + Utils.SQLSetIdStr(pGroupDetails.ReservationTypeID) +
                        ",ReservationReasonID=" + Utils.SQLSetIdStr(pGroupDetails.ReservationReasonID) +
                        ",ReferalID=" + Utils.SQLSetIdStr(pGroupDetails.ReferalID) +
                        ",IntTourOperatorID=" + Utils.SQLSetIdStr(pGroupDetails.IntTourOperatorID) +
                        " WHERE Group_ReservationID=" + pGroupResID +
                        " AND IsActive=" + DatabaseHandler.SQLBoolean(true);

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    groupDetailsIsChanged = (db.ExecuteNonQuery() > 0);
                }

                // Nationality is updated even when no member row changed.
                SdlContact.UpdateGroupContactNationalities(pGroupResID, pGroupDetails.CountryID);

                if (groupDetailsIsChanged)
                {
                    // Log entries are written on a background task, so the method returns before
                    // they are stored. All seven entries are written whenever any row changed,
                    // even for unchanged fields.
                    Task.Factory.StartNew(() =>
                    {
                        SdlActivityLog.AddGroupActivity($"User changed the group name to '{pGroupDetails.GroupName}'", ActivityCategory.Reservation, pGroupResID, pActiveUserID);
                        SdlActivityLog.AddGroupActivity($"User changed the group voucher to '{pGroupDetails.Voucher}'", ActivityCategory.Reservation, pGroupResID, pActiveUserID);
                        SdlActivityLog.AddGroupActivity("User changed the group reservation remarks.", ActivityCategory.Reservation, pGroupResID, pActiveUserID);
                        // The ID-based entries go through doActivityLog, which skips them for a
                        // user ID of 0 or less. The three direct entries above are written for any
                        // user ID.
                        doActivityLog("ReservationTypeID", pGroupDetails.ReservationTypeID, pActiveUserID, pGroupResID, -1);
                        doActivityLog("ReservationReasonID", pGroupDetails.ReservationReasonID, pActiveUserID, pGroupResID, -1);
                        doActivityLog("ReferalID", pGroupDetails.ReferalID, pActiveUserID, pGroupResID, -1);
                        doActivityLog("IntTourOperatorID", pGroupDetails.IntTourOperatorID, pActiveUserID, pGroupResID, -1);
                    });
                }
            }
            catch (Exception e)
            {
                throw new System.Exception(e.Message, e);
            }

            return groupDetailsIsChanged;
        }
        
        /// <summary>
        /// Takes a room out of its group after checking security, head count, CRS and conference
        /// locks, and that it is not a master that still has other rooms. Charges it booked that
        /// now sit on other folios are pulled back to it first. Any invoice on the room or its
        /// group stops the removal.
        /// </summary>
        public static ResponseStruct RemoveFromGroup(int pReservationID, int pActiveUserID)
        {

            SdhReservation theRes = null;
            ResponseStruct ret = new ResponseStruct()
            {
                ID = pReservationID,
                Result = false,
                MessageText = string.Empty,
                CaptionText = string.Empty
            };

            // Security is checked before anything is loaded. The message names the security item
            // and its ID.
            if (!SdhUserSecurity.UserMayExecute(pActiveUserID, (int)SecuDef.Remove_From_Group))
            {
                AppSecurityInfo appInfo = SdhUserSecurity.GetAppSecurityInfo((int)SecuDef.Remove_From_Group);
                ret.Result = false;
                ret.MessageText = "You do not have Security settings to execute '" + appInfo.mName + "'. (" + appInfo.mAppSecuretyID + ")";
                ret.CaptionText = "Security";
                return ret;
            }

            // The reservation is loaded once, and the later checks read this object rather than
            // the database.
            theRes = new SdhReservation(pReservationID);
            var theRese = new SdlContact(theRes.ContactID);

            // A room with no adults and no children cannot be removed from its group.
            if (theRes.Adults == 0 && theRes.Child1 == 0 && theRes.Child2 == 0 && theRes.Child3 == 0)
            {
                ret.Result = false;
                ret.CaptionText = "Error";
                ret.MessageText = "First enter number of adults or children !";
                return ret;
            }

            if (SdlCache.IsLockedByCRS(theRes))
            {
                ret.Result = false;
                ret.CaptionText = "Error";
                ret.MessageText = "This feature is disabled by CRS until arrival !";
                return ret;
            }

            if (SdhReservation.IsDisableRemoveFromGroup(theRes.ConfResID))
            {
                ret.Result = false;
                ret.CaptionText = "Error";
                ret.MessageText = "Reservation locked in conference system !";
                return ret;
            }

            // GetGroupProducts counts active members at the active venue, master included. A
            // master with one other member gives 2 and is refused, while a master on its own gives
            // 1 and may leave.
            if (theRes.ReservationID == theRes.GroupReservationFolio)
            {
                List<int> prods = GetGroupProducts(theRes.GroupReservationFolio);
                if (prods != null && prods.Count > 1)
                {
                    ret.Result = false;
                    ret.CaptionText = "Remove From Group";
                    ret.MessageText = "Cannot remove the Master Room of this group !";
                    return ret;
                }
            }

            var inv = new SdhInvoice();
            // Two invoice checks are made, each with its own message: first for an invoice on the
            // reservation itself, then for invoiced transactions of the room, its group or its
            // conference.
            if (SdhInvoice.GetInvoiceIDOnReservation(theRes.ReservationID, false) <= 0)
            {
                if (!SdhInvoice.IsResTransInvoiced(theRes.ReservationID, theRes.GroupReservationFolio, theRes.ConfResID))
                {
                    List<SdhTransaction> tranAll = null;

                    // Inside a group, the whole group's transactions are scanned, so lines this
                    // room booked onto the master or onto other members are found.
                    if (theRes.GroupReservationFolio > 0)
                    {
                        tranAll = SdhTransaction.GetResGroupTrans(theRes.GroupReservationFolio, true);
                    }

                    else
                    {
                        tranAll = SdhTransaction.GetResGroupTrans(theRes.ReservationID, false);
                    }

                    if (tranAll != null)
                    {
                        for (var i = 0; i < tranAll.Count; i++)
                        {
                            // Only uncharged lines that this room first booked but that now sit
                            // elsewhere are moved back.
                            if (tranAll[i].ReservationID != theRes.ReservationID)
                            {
                                if (tranAll[i].OriginalReservationID == theRes.ReservationID)
                                {
                                    if (!SdhTransaction.IsInvoiced(tranAll[i].TransactionID))
                                    {
                                        // Each line is moved back to this room by its transaction
                                        // ID.
                                        SdhTransaction.TransferTrans(tranAll[i].TransactionID, theRes.ReservationID, pActiveUserID);
                                    }
                                }
                            }
                        }
                    }


                    // The group fields are cleared only after the transactions are back, and only
                    // the Save call stores the change.
                    theRes.GroupName = "";
                    theRes.GroupReservationFolio = -1;

                    // If the save fails, Result stays false and both texts stay empty, even though
                    // transactions may already have been moved back.
                    if (theRes.Save(pActiveUserID))
                    {
                        ret.Result = true;
                        ret.CaptionText = string.Empty;
                        ret.MessageText = string.Empty;
                    }
                }
                else
                {
                    ret.Result = false;
                    ret.CaptionText = "Remove From Group";
                    ret.MessageText = "There are transactions from the selected reservation that are on an invoice. Please cancel the invoice before removing the reservation from this group";
                }
            }
            else
            {
                ret.Result = false;
                ret.CaptionText = "Remove From Group";
                ret.MessageText = "There are transactions in the selected reservation that are on an invoice. Please cancel the invoice before removing the reservation from this group";
            }

            return ret;
        }

        /// <summary>
        /// Makes pReservationID the group master by pointing every active member, including the old
        /// master, at it. If the new master charges the master, allocation is then run again so
        /// open charges move onto it.
        /// </summary>
        public static ResponseStruct MakeMasterRoom(int pReservationID, bool pCancelInvoices, string pCancelReason, int pActiveUserID)
        {
            SdhReservation theRes = null;

            ResponseStruct ret = new ResponseStruct() { ID = pReservationID, Result = false, MessageText = string.Empty, CaptionText = string.Empty };


            // Security is checked first, against the Make_Master_Room item.
            if (!SdhUserSecurity.UserMayExecute(pActiveUserID, (int)SecuDef.Make_Master_Room))
            {
                AppSecurityInfo appInfo = SdhUserSecurity.GetAppSecurityInfo((int)SecuDef.Make_Master_Room);
                ret.Result = false;
                ret.MessageText = "You do not have Security settings to execute '" + appInfo.mName + "'. (" + appInfo.mAppSecuretyID + ")";
                ret.CaptionText = "Security";
                return ret;
            }

            theRes = new SdhReservation(pReservationID);
            var theRese = new SdlContact(theRes.ContactID);

            if (SdlCache.IsLockedByCRS(theRes))
            {
                ret.Result = false;
                ret.CaptionText = "Error";
                ret.MessageText = "This feature is disabled by CRS until arrival !";
                return ret;
            }

            // A reservation that already is its group's master is refused with its own message.
            if (theRes.ReservationID != theRes.GroupReservationFolio)
            {
                // The list holds the active members at the active venue, including both the old
                // master and the new one.
                List<SdhReservation> resList = GetGroupResers(theRes.GroupReservationFolio);
                if (resList != null)
                {


                    foreach (SdhReservation tmpRes in resList)
                    {

                        // Every member's folio is pointed at the new master and saved, whether or
                        // not each save succeeds.
                        tmpRes.GroupReservationFolio = theRes.ReservationID;
                        tmpRes.Save(pActiveUserID);
                    }
                    // theRes is a separate object from its own entry in the list, so it is set and
                    // saved again here, and only its save decides Result.
                    theRes.GroupReservationFolio = theRes.ReservationID;
                    ret.Result = theRes.Save(pActiveUserID);
                    ret.CaptionText = string.Empty;
                    ret.MessageText = string.Empty;

                    // Allocation runs after the new folio is saved, so the charges move onto the
                    // new master.
                    if (theRes.ChargeMaster == true)
                        doAllocation(theRes, pCancelInvoices, pCancelReason, pActiveUserID);
                }
                else
                {
                    ret.Result = false;
                    ret.CaptionText = "Group";
                    ret.MessageText = "Could not load group reservations";
                }
            }
            else
            {
                ret.Result = false;
                ret.CaptionText = "Master Room";
                ret.MessageText = "This reservation is already the group master room";
            }

            return ret;
        }


        /// <summary>
        /// With pCalcFromDatabase, lists the free count for each product type over the master's
        /// dates with Qty 0. Otherwise checks the requested quantities against those counts. A type
        /// that is not free fails only when its Qty is above 0. Only model.Avail is set in the
        /// check mode.
        /// </summary>
        public static MoveGroupResModel CheckAvail(bool pCalcFromDatabase, int pGroupResID, List<MoveGroupResTable> pTable)
        {
            MoveGroupResModel model = new MoveGroupResModel();
            model.Avail = true;
            model.TableInfo = new List<MoveGroupResTable>();
            MoveGroupResTable tableInfo = new MoveGroupResTable();
            // The master reservation supplies the date range, and only the day part of each date
            // is used.
            var res = new SdhReservation(pGroupResID);
            var avail = true;

            if (pCalcFromDatabase)
            {
                // The list gives the free count for each product type over the master's arrival
                // and departure days.
                var availArr = SdlCache.ActiveVenue.GetAvailProductTypes(res.DateArrival.Date, res.DateDeparture.Date);
                if (availArr != null)
                {
                    foreach (AvailableProductType tmp in availArr)
                    {
                        // The name comes from the cached product type. Qty starts at 0 for the
                        // caller to fill in.
                        SdhProductType prodType = SdlCache.GetProductType(tmp.ProductTypeID);

                        tableInfo = new MoveGroupResTable();
                        tableInfo.ProductTypeID = prodType.ProductTypeID;
                        tableInfo.Name = prodType.Name;
                        tableInfo.Available = tmp.Count;
                        tableInfo.Qty = 0;
                        model.TableInfo.Add(tableInfo);
                    }
                }

            }
            else
            {
                var availArr = SdlCache.ActiveVenue.GetAvailProductTypes(res.DateArrival.Date, res.DateDeparture.Date);
                // An empty pTable leaves avail true without any check.
                if (pTable.Count > 0)
                {
                    if (availArr == null)
                    {
                        // With rows to check but no availability data at all, the request fails.
                        avail = false;
                    }
                    else
                    {
                        // Each requested row is matched against the availability list by product
                        // type ID.
                        foreach (MoveGroupResTable tmp in pTable)
                        {
                            bool found = false;
                            foreach (AvailableProductType avTmp in availArr)
                            {
                                if (avTmp.ProductTypeID == Convert.ToInt32(tmp.ProductTypeID))
                                {
                                    // For example, 3 free with a Qty of 4 fails, while 3 free with
                                    // a Qty of 3 passes.
                                    if (avTmp.Count < tmp.Qty)
                                    {
                                        avail = false;
                                    }
                                    found = true;
                                    break;
                                }
                            }
                            if (!found && tmp.Qty > 0)
                            {
                                avail = false;
                            }
                            if (avail == false)
                            {
                                // Checking stops at the first row that fails.
                                break;
                            }
                        }
                    }
                }
            }

            model.Avail = avail;
            return model;
        }

        /// <summary>
        /// One row of the move-availability table: a product type, its name, how many of it are
        /// free and how many the caller wants to move into it.
        /// </summary>
        public struct MoveGroupResTable
        {
            public int ProductTypeID { get; set; }
            public string Name { get; set; }
            public int Available { get; set; }
            public int Qty { get; set; }
        }

        /// <summary>
        /// Result of CheckAvail: the overall flag and, in listing mode, the rows for each type.
        /// </summary>
        public struct MoveGroupResModel
        {
            public bool Avail { get; set; }
            public List<MoveGroupResTable> TableInfo { get; set; }
        }

        /// <summary>
        /// Moves members of the group into rooms of the requested product types. Members are taken
        /// from index pCount onward, in load order, and each gets the first available room of the
        /// type for its own dates. pCount is a starting position, so 0 starts with the first
        /// member. It is passed by value, so the caller does not see its increments.
        /// </summary>
        public static moveGroupResResponse MovingGroupRes(List<MoveGroupResTable> pMoveGroupAvailData, int pCount, int pGroupReservationFolio, bool pApplyTargetRate, int pActiveUserID)
        {
            // Members are the active ones at the active venue, as loaded by GetGroupResers. A null
            // result stops the loop at once.
            var reservationsForMove = GetGroupResers(pGroupReservationFolio);
            string messageText = "", messageHeader = "";
            var success = false;
            moveGroupResResponse response = new moveGroupResResponse() { success = false, message = "", messageHeader = "" };

            foreach (MoveGroupResTable tmp in pMoveGroupAvailData)
            {
                // Once pCount reaches the number of loaded members, no product type rows are
                // looked at any further. The check runs before each product type row and
                // inside the Qty loop.
                if (reservationsForMove == null || pCount >= reservationsForMove.Count) break;
                int prodTypeID = tmp.ProductTypeID;
                int loops = tmp.Qty;

                for (int i = 0; i < loops; i++)
                {
                    if (pCount >= reservationsForMove.Count) break;
                    // Each pass takes the next member in load order, so members are assigned to
                    // product types in the order the rows of pMoveGroupAvailData list them. For
                    // example, Qty 2 then Qty 1 moves members 0 and 1 into the first type and
                    // member 2 into the second.
                    SdhReservation resToBeMoved = reservationsForMove[pCount];
                    // MoveReservationTo gets the member by ref, the target room, the apply-rate
                    // flag and the user, and reports back through two message outputs.
                    success = SdhReservation.MoveReservationTo(ref resToBeMoved, SdlCache.GetFirstAvailableRoom(prodTypeID, reservationsForMove[pCount].DateArrival, reservationsForMove[pCount].DateDeparture), true,
                    out messageText, out messageHeader, pApplyTargetRate, pActiveUserID);
                    pCount++;
                }
            }

            // Only the result of the last move decides success, together with the message texts
            // left by the last call. Messages that start with "str" are treated as resource keys
            // and are looked up before being returned.
            if (success && messageText == "" && messageHeader == "")
            {
                response.success = true;
                response.message = "Group Moved Successfully";
            }
            else if (messageText.StartsWith("str"))
            {
                response.message = SdlResources.getValue(messageText);
                response.messageHeader = SdlResources.getValue(messageHeader);
                response.success = false;
            }
            else
            {
                // If no move ran at all, success is still false and both texts are empty, so this
                // branch returns an empty message and an empty header.
                response.message = messageText;
                response.messageHeader = messageHeader;
                response.success = false;
            }

            return response;
        }

        /// <summary>
        /// Moves open charges between members and the master to match pRes.ChargeMaster, optionally
        /// cancelling invoices first, and finally writes the flag to all members. With charging to
        /// the master, each member's charges go to the master. Otherwise the group's charges return
        /// to the folio where each was first booked.
        /// </summary>
        public static void doAllocation(SdhReservation pRes, bool pCancelInvoices, string pCancelReason, int pActiveUserID)
        {
            var resAlreadyInvoiced = false;
            var inv = new SdhInvoice();
            // Members are the active ones at the active venue, loaded from the group folio held on
            // pRes.
            List<SdhReservation> groupReservers = GetGroupResers(pRes.GroupReservationFolio);
            List<SdhTransaction> groupTrans = null;

            if (pRes.ChargeMaster == false)
            {
                // Without charging to the master, one list of the whole group's transactions is
                // read here and checked against each member in turn.
                groupTrans = SdhTransaction.GetResGroupTrans(pRes.GroupReservationFolio, false);
            }

            if (groupReservers != null)
            {
                foreach (var tmpRes in groupReservers)
                {
                    resAlreadyInvoiced = false;

                    if (pRes.ChargeMaster == true)
                    {
                        // With charging to the master, each member's own transactions are read
                        // again inside the loop.
                        groupTrans = SdhTransaction.GetResGroupTrans(tmpRes.ReservationID, false);

                        if (SdhInvoice.GetInvoiceIDOnReservation(tmpRes.ReservationID, false) > 0)
                        {
                            resAlreadyInvoiced = true;
                        }
                    }
                    else
                    {
                        // Without charging to the master, only the invoices of pRes are looked at,
                        // once for every member.
                        if (SdhInvoice.GetInvoiceIDOnReservation(pRes.ReservationID, false) > 0)
                        {
                            resAlreadyInvoiced = true;
                        }
                    }

                    // Invoices are cancelled only when pCancelInvoices is set. Otherwise the loop
                    // carries on, and the IsInvoiced check below leaves invoiced lines where they
                    // are.
                    if (resAlreadyInvoiced)
                    {
                       
                            if (pCancelInvoices)
                            {
                                if (pRes.ChargeMaster == true)
                                {
                                    inv.CancelResInvoices(tmpRes.ReservationID, pCancelReason, pActiveUserID);
                                }
                                else
                                {
                                    // Without charging to the master, the invoices cancelled
                                    // belong to pRes, whichever member the loop is on.
                                    inv.CancelResInvoices(pRes.ReservationID, pCancelReason, pActiveUserID);
                                }
                            }
                     
                    }



                    if (groupTrans != null)
                    {
                        foreach (SdhTransaction tmpTran in groupTrans)
                        {
                            // Candidates are levies, package lines, any expense, and accommodation
                            // or conference products. Other products stay where they are.
                            if (
                                tmpTran.LevyID > 0 || tmpTran.PackageID > 0 || (tmpTran.ExpenseTypeID > 0) ||
                                SdlCache.IsAccommodation(tmpTran.ProductID) || SdlCache.IsConference(tmpTran.ProductID))
                            {
                                // if transaction has not already been invoiced
                                if (!SdhTransaction.IsInvoiced(tmpTran.TransactionID))
                                {
                                    // Transfer-type expenses move in both modes. Other expense
                                    // types match no branch below and stay where they are.
                                    if (tmpTran.ExpenseTypeID > 0 && (int)ExpensesTypeIDs.Transfer == tmpTran.ExpenseTypeID)
                                    {
                                        if (pRes.ChargeMaster == true)
                                        {
                                            if (tmpTran.ReservationID != pRes.GroupReservationFolio)
                                            {
                                                // Moves the line to the master, under the master's
                                                // contact, which is looked up by the master folio.
                                                tmpTran.UpdateReservationID(pRes.GroupReservationFolio, SdhReservation.GetContactID(pRes.GroupReservationFolio), pActiveUserID);
                                            }
                                        }
                                        else
                                        {
                                            // A line returns to a member only if that member first
                                            // booked it and it now sits elsewhere. With one shared
                                            // group list, each line matches at most the member
                                            // that booked it.
                                            if ((tmpTran.OriginalReservationID == tmpRes.ReservationID) && (tmpTran.ReservationID != tmpRes.ReservationID))
                                            {
                                                tmpTran.UpdateReservationID(tmpRes.ReservationID, tmpRes.ContactID, pActiveUserID);
                                            }
                                        }
                                    }
                                    else if (tmpTran.PaymentTypeID <= 0 && tmpTran.ExpenseTypeID <= 0)
                                    {
                                        // Package lines tied to a product.
                                        if (tmpTran.PackageID > 0 && tmpTran.ProductID > 0)
                                        {
                                            if (pRes.ChargeMaster == true)
                                            {
                                                if (tmpTran.ReservationID != pRes.GroupReservationFolio)
                                                {
                                                    tmpTran.UpdateReservationID(pRes.GroupReservationFolio, SdhReservation.GetContactID(pRes.GroupReservationFolio), pActiveUserID);
                                                }
                                            }
                                            else
                                            {
                                                if ((tmpTran.OriginalReservationID == tmpRes.ReservationID) && (tmpTran.ReservationID != tmpRes.ReservationID))
                                                {
                                                    tmpTran.UpdateReservationID(tmpRes.ReservationID, tmpRes.ContactID, pActiveUserID);
                                                }
                                            }
                                        }
                                        else if (tmpTran.ProductID > 0 && SdlCache.IsAccommodation(tmpTran.ProductID) || tmpTran.LevyID > 0)
                                        {
                                            if (pRes.ChargeMaster == true)
                                            {
                                                if (tmpTran.ReservationID != pRes.GroupReservationFolio)
                                                {
                                                    tmpTran.UpdateReservationID(pRes.GroupReservationFolio, SdhReservation.GetContactID(pRes.GroupReservationFolio), pActiveUserID);
                                                }
                                            }
                                            else
                                            {
                                                if ((tmpTran.OriginalReservationID == tmpRes.ReservationID) && (tmpTran.ReservationID != tmpRes.ReservationID))
                                                {
                                                    tmpTran.UpdateReservationID(tmpRes.ReservationID, tmpRes.ContactID, pActiveUserID);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            // The flag is written after the charges have moved, so it matches where they now sit.
            ChangeGroupAllocation(pRes.GroupReservationFolio, pRes.ChargeMaster);
        }

        /// <summary>
        /// Adds one new reservation for each selected room, on the wizard's dates and rate and with
        /// the group's billing fields. The head count starts at zero, except for activity venues,
        /// where it is 1. Always returns true, even when a save fails.
        /// </summary>
        public static bool AddGroupMember(NewReservationWizardDetails pResDetails, string pActiveTerminalID)
        {
            SdhReservation newRes = null;
            SdlContact cont = null;
            // The group record supplies the contacts, conference, 24-hour flag, folio and billing
            // mode for each new room.
            SdhReservation backendRes = new SdhReservation(pResDetails.GroupReservationFolio);
            SdhTransactionGenerate tranGen = new SdhTransactionGenerate(pActiveTerminalID);

            // One reservation is created for each selected room, and each is saved independently.
            foreach (SelectedRoomsDetails tmpDetails in pResDetails.SelectedRooms)
            {
                newRes = new SdhReservation();
                newRes.Contacts = new List<SdlContact>();

                // The log line below reports whatever ReservationID the object holds after Save.
                newRes.ReservationID = -1;

                newRes.DateArrival = pResDetails.StartDate;
                newRes.DateDeparture = pResDetails.EndDate;

                newRes.GroupName = pResDetails.GroupName;

                newRes.RateNameID = pResDetails.RateNameID;
                newRes.CustomRateID = pResDetails.CustomRateNameID;

                newRes.ProductID = tmpDetails.ProductID;

                newRes.Adults = 0;
                newRes.Child1 = 0;
                newRes.Child2 = 0;
                newRes.Child3 = 0;
                newRes.UserID = pResDetails.ActiveUserID;
                newRes.ResponsibleUserID = pResDetails.ActiveUserID;

                // The account fields are set only for positive IDs. Otherwise the new reservation
                // keeps its default value.
                if (pResDetails.Account.mAccountID > 0)
                {
                    newRes.OtherAccID = pResDetails.Account.mAccountID;
                }

                if (pResDetails.PayByAccount.mAccountID > 0)
                {
                    newRes.AgentID = pResDetails.PayByAccount.mAccountID;
                }

                newRes.BookedByContactID = backendRes.BookedByContactID;
                newRes.PaymentContactID = backendRes.PaymentContactID;
                newRes.ConfResID = backendRes.ConfResID;

                newRes.AgentAsked = true;
                newRes.Is24Hours = backendRes.Is24Hours;

                newRes.GroupReservationFolio = backendRes.GroupReservationFolio;

                newRes.ChargeMaster = backendRes.ChargeMaster;

                cont = new SdlContact();
                // Each room gets its own contact named after the group unless the venue uses a
                // single group contact. Activity venues always get their own contact. Otherwise
                // contact 1 is used.
                if (!SdlCache.ActiveVenue.SingleGroupContact || SdlCache.ActiveVenue.VenueType == "Activities")
                {
                    cont.ContactID = -1;
                    cont.Lastname = pResDetails.GroupName;
                    // The contact is saved before its ContactID is copied to the reservation
                    // below.
                    cont.Save(pResDetails.ActiveUserID);
                }
                else
                {
                    cont.ContactID = 1;
                }
               
                newRes.ContactID = cont.ContactID;

                // Activity venues start with one adult instead of none.
                if (SdlCache.ActiveVenue.VenueType == "Activities") newRes.Adults =1  ;

                // Only a successful save is logged. A failed save is skipped without stopping the
                // loop.
                if (newRes.Save(pResDetails.ActiveUserID))
                {
                    SdlActivityLog.AddActivity("Room #" + SdhProducts.GetProductName(newRes.ProductID) + " Added to group " + newRes.GroupName, Enums.ActivityCategory.Reservation, newRes.ReservationID, pResDetails.ActiveUserID);
                }
            }


            return true;
        }

        /// <summary>
        /// Pulls back, for every active member at the active venue, the open transactions that
        /// member first booked but that now sit on another folio. The group's transactions are
        /// loaded once and shared by all members. When the reservation has no group, the
        /// transactions are still loaded, but there is no member list, so nothing moves.
        /// </summary>
        public static void TransferGroupResTrans(SdhReservation pReservation, int pActiveUserID)
        {
            List<SdhReservation> resArr = null;
            List<SdhTransaction> tranAll = null;
            var tran = new SdhTransaction(TransactionTypes.Income);

            if (pReservation.GroupReservationFolio > 0)
            {
                tranAll = SdhTransaction.GetResGroupTrans(pReservation.GroupReservationFolio, true);
            }

            else
            {
                tranAll = SdhTransaction.GetResGroupTrans(pReservation.ReservationID, false);
            }

            if (pReservation.GroupReservationFolio > 0)
            {
                resArr = GetGroupResers(pReservation.GroupReservationFolio);
            }

            if (resArr != null)
            {
                for (var i = 0; i < resArr.Count; i++)
                {
                    TransferResTrans(tranAll, resArr[i], pActiveUserID);
                }
            }
        }

        /// <summary>
        /// Does the same pull-back for one reservation. It loads the group's transactions when the
        /// reservation is in a group, otherwise its own, and hands them to the list overload.
        /// </summary>
        public static void TransferResTrans(SdhReservation pReservation, int pActiveUserID)
        {
            List<SdhTransaction> tranAll = null;
            var tran = new SdhTransaction(TransactionTypes.Income);

            if (pReservation.GroupReservationFolio > 0)
            {
                tranAll = SdhTransaction.GetResGroupTrans(pReservation.GroupReservationFolio, true);
            }

            else
            {
                tranAll = SdhTransaction.GetResGroupTrans(pReservation.ReservationID, false);
            }

            TransferResTrans(tranAll, pReservation, pActiveUserID);
        }

        /// <summary>
        /// Pulls back to pRes only open lines that it first booked and that now sit on another
        /// folio.
        /// </summary>
        public static void TransferResTrans(List<SdhTransaction> pAllTrans, SdhReservation pRes, int pActiveUserID)
        {
            if (pAllTrans != null)
            {
                for (var i = 0; i < pAllTrans.Count; i++)
                {
                    // All three conditions must hold: the line sits elsewhere, pRes first booked
                    // it, and it is not invoiced.
                    if (pAllTrans[i].ReservationID != pRes.ReservationID && pAllTrans[i].OriginalReservationID == pRes.ReservationID &&
                        !SdhTransaction.IsInvoiced(pAllTrans[i].TransactionID))
                    {
                        SdhTransaction.TransferTrans(pAllTrans[i].TransactionID, pRes.ReservationID, pActiveUserID);
                    }
                }
            }
        }

        /// <summary>
        /// Like RemoveFromGroup, but without the security, head count or CRS checks, and it saves
        /// through the static Save with different flags depending on whether the room was in a
        /// group.
        /// </summary>
        public static ResponseStruct NoShowRemoveFromGroup(SdhReservation pReservation, int pActiveUserID)
        {

            ResponseStruct ret = new ResponseStruct();
            ret.ID = pReservation.ReservationID;
            // Result starts as true and is set to false only by the refusals below.
            ret.Result = true;
            ret.MessageText = string.Empty;
            ret.CaptionText = string.Empty;

            if (SdhReservation.IsDisableRemoveFromGroup(pReservation.ConfResID))
            {
                ret.MessageText = "Reservation locked in conference system !";
                ret.Result = false;
                return ret;
            }

            // Uses the same master test as RemoveFromGroup: a master is refused when its group has
            // more than one active member at the active venue.
            if (pReservation.ReservationID == pReservation.GroupReservationFolio)
            {
                List<int> prods = GetGroupProducts(pReservation.GroupReservationFolio);
                if (prods != null && prods.Count > 1)
                {
                    ret.MessageText = "Cannot remove the Master Room of this group !";
                    ret.Result = false;
                    return ret;

                }
            }

            if (SdhInvoice.GetInvoiceIDOnReservation(pReservation.ReservationID, false) <= 0)
            {
                if (!SdhInvoice.IsResTransInvoiced(pReservation.ReservationID, pReservation.GroupReservationFolio, pReservation.ConfResID))
                {
                    // Transactions are pulled back while the reservation still carries its group
                    // folio, so the whole group's lines are searched.
                    TransferResTrans(pReservation, pActiveUserID);

                    ret.Result = true;

                    if (pReservation.GroupReservationFolio > 0)
                    {
                        pReservation.GroupName = "";
                        pReservation.GroupReservationFolio = -1;

                        // The return value of Save is not inspected, so Result stays true even if
                        // the save fails. The two boolean flags differ from those in the branch
                        // below, which saves a reservation that had no group.
                        SdhReservation.Save(pReservation, pActiveUserID, false, true);
                    }
                    else
                    {
                        SdhReservation.Save(pReservation, pActiveUserID, true, true);
                    }



                    return ret;

                }
                else
                {
                    ret.MessageText = "There are transactions from the selected reservation that are on an invoice. Please cancel the invoice before removing the reservation from this group";
                    ret.Result = false;
                    return ret;
                }
            }
            else
            {
                ret.MessageText = "There are transactions from the selected reservation that are on an invoice. Please cancel the invoice before removing the reservation from this group";
                ret.Result = false;
                return ret;
            }

        }

        /// <summary>
        /// Marks the other members as no-show. The status is set to NoShow only when the group
        /// balance is not zero. ret.ID carries the resulting status ID, not a folio. Errors are
        /// logged and not thrown.
        /// </summary>
        public static ResponseStruct NoShowGroupResult(SdhReservation pReservation, int pActiveUserID)
        {
            ResponseStruct ret = new ResponseStruct();
            // ID holds the status as loaded. It changes only when the status is switched below.
            ret.ID = pReservation.ReservationStatusID;
            ret.Result = true;
            ret.MessageText = string.Empty;
            ret.CaptionText = string.Empty;
            try
            {
                // NoShow is set only on this object. ChangeGroupNoShow leaves this reservation
                // out, so storing the flag is up to the caller.
                pReservation.NoShow = true;
                ret.Result = true;

                ChangeGroupNoShow(pReservation.ReservationID, pReservation.GroupReservationFolio, true);

                // Any non-zero balance, positive or negative, moves the other members to NoShow.
                if (SdhTransaction.CalcBalanceOnGroup(pReservation.GroupReservationFolio) != 0.00M)
                {
                    // No user ID is passed, so the default of -1 applies and doActivityLog writes
                    // nothing for this change.
                    ChangeGroupVals(pReservation.ReservationID, pReservation.GroupReservationFolio, "ReservationStatusID",
                            (int)ReservationStatusIDs.NoShow, false);
                    pReservation.ReservationStatusID = (int)ReservationStatusIDs.NoShow;

                    ret.ID = pReservation.ReservationStatusID;
                }
            }
            catch (Exception e)
            {
                // Errors go to the standard log. ret keeps Result true and whatever ID it held
                // when the error happened.
                Utils.WriteLog(e, Utils.LogType.Standard);
            }

            return ret;
        }

        /// <summary>
        /// Lists the other active members of pRes's group at the active venue. Each entry holds the
        /// member's ID and the contact's title, name and surname, placed in Firstname. pRes itself
        /// is left out by comparing IDs as the rows are read.
        /// </summary>
        public static List<ReservationMoveDetail> ReservationMoveContactDetails(SdhReservation pRes, int pActiveUserID)
        {
            int resID;
            int contactID;
            string query;
            var resListArray = new List<ReservationMoveDetail>();
            var reservationToMove = new ReservationMoveDetail();

            try
            {
                query = "SELECT ReservationID,ContactID FROM SdReservations WHERE Group_ReservationID=" + pRes.GroupReservationFolio.ToString() +
                        " AND VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() + " AND IsActive=" + DatabaseHandler.SQLBoolean(true);

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            resID = db.SQLGetId(reader, 0);
                            contactID = db.SQLGetId(reader, 1);


                            if (resID != pRes.ReservationID)
                            {
                                reservationToMove = new ReservationMoveDetail();
                                reservationToMove.ReservationID = resID;
                                // SdlContact.GetTitleNameSurname is called once per row while the
                                // reader is still open.
                                reservationToMove.Firstname = SdlContact.GetTitleNameSurname(contactID);
                                resListArray.Add(reservationToMove);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new System.Exception("Could not load group reservations", e);
            }
            return resListArray;
        }

        /// <summary>
        /// Lists the products that are free for the requested dates and pass the filters below,
        /// each with its name and description. Errors are logged, and the list built so far is
        /// returned.
        /// </summary>
        public static List<LoadRoomsDataTable> ReservationCopyLoadRooms(ReservationCopyloadParams pDate)
        {
            int i;
            int prodID = -1;
            List<int> availList;

            var popList = new List<LoadRoomsDataTable>();

            try
            {
                // The availability list is built over the whole arrival-to-departure range, with
                // empty start and end times and -1 as the last argument.
                if ((availList = SdlCache.ActiveVenue.CountReservationsOnAllProducts(pDate.ArrivalDate, pDate.DepartureDate, "", "", -1)) != null)
                {
                    for (i = 0; i < availList.Count; i++)
                    {
                        var listItem = new LoadRoomsDataTable();
                        // availList is indexed in the same order as SdlCache.Products, so the i <
                        // Count guard keeps the two lists aligned. Only free, active, visible
                        // 24-hour products of the party-size free-sale type at this venue are
                        // offered.
                        if ((i < SdlCache.Products.Count) && (availList[i] == 0) && SdlCache.Products[i].IsActive && !SdlCache.Products[i].IsHidden && SdhProductTypes.getProductType(SdlCache.Products[i].ProductTypeID).Is24Hours)
                        {
                            prodID = SdlCache.Products[i].ProductID;
                            // The product's type is searched for in SdlCache.ProductTypes. Only a
                            // conference-type type at the active venue lets the product in, and
                            // the break ends the search, so each product is added at most once.
                            foreach (SdhProductType prodType in SdlCache.ProductTypes)
                            {
                                if (prodType.ProductTypeID == SdlCache.Products[i].ProductTypeID)
                                {
                                    if (prodType.ProductTypeType == Enums.ProductTypeTypes.IsConference && prodType.VenueID == SdlCache.ActiveVenue.VenueID)
                                    {
                                        listItem.ProductDisplayName = SdhProducts.GetProductName(prodID) + " - " + SdhProducts.GetProductDescription(prodID);
                                        listItem.prodID = prodID;
                                        popList.Add(listItem);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Standard);
            }

            return popList;
        }

        /// <summary>
        /// Returns the result of pRes.Save for the given user. The object is not replaced, so the
        /// ref only hands over the caller's variable.
        /// </summary>
        public static bool SaveCopyRes(ref SdhReservation pRes, int pActiveUserID)
        {
            return pRes.Save(pActiveUserID);
        }

        /// <summary>
        /// Creates a new reservation from pRes on a new room and new dates, copying the guest,
        /// billing and text fields and the contacts. With pAddResToGroup, the copy joins pRes's
        /// group and billing mode. Otherwise it stays outside any group and, for rate name ID 1,
        /// gets its own copy of the custom rate. On success, ID holds the new folio; otherwise
        /// Result is false with a message. Errors are logged, not thrown.
        /// </summary>
        public static ResponseStruct CopyReservation(SdhReservation pRes, string pArrivalDate, string pDepartureDate, int pProdID, bool pAddResToGroup, int pActiveUserID)
        {
            ResponseStruct ret;
            // Until the copy saves, ID holds the source folio.
            ResponseStruct newRet =
                new ResponseStruct
                {
                    ID = pRes.ReservationID,
                    Result = true,
                    MessageText = string.Empty,
                    CaptionText = string.Empty
                };
            ret = newRet;
            try
            {
                var toRes = new SdhReservation();

                toRes.ProductID = pProdID;
                // The date strings are parsed with Convert.ToDateTime, using the current culture.
                toRes.DateArrival = Convert.ToDateTime(pArrivalDate);
                toRes.DateDeparture = Convert.ToDateTime(pDepartureDate);
                toRes.ETA = pRes.ETA;
                toRes.ETD = pRes.ETD;
                toRes.Adults = pRes.Adults;
                toRes.Child1 = pRes.Child1;
                toRes.Child2 = pRes.Child2;
                toRes.Child3 = pRes.Child3;
                toRes.ResTypeID = pRes.ResTypeID;
                toRes.ResReasonID = pRes.ResReasonID;
                toRes.ReferalID = pRes.ReferalID;
                toRes.IsTentative = pRes.IsTentative;
                toRes.Voucher = pRes.Voucher;
                toRes.ContactID = pRes.ContactID;
                toRes.OtherAccID = pRes.OtherAccID;
                toRes.BookedByContactID = pRes.BookedByContactID;
                toRes.AgentID = pRes.AgentID;
                toRes.AgentID2 = pRes.AgentID2;
                toRes.AgentAsked = pRes.AgentAsked;
                toRes.PaymentContactID = pRes.PaymentContactID;
                toRes.MarketCatID = pRes.MarketCatID;
                toRes.UserText1 = pRes.UserText1;
                toRes.ReservationText3ID = pRes.ReservationText3ID;
                toRes.UserText3 = pRes.UserText3;
                toRes.IntTourOperatorID = pRes.IntTourOperatorID;
                toRes.InterNationalGroundHandler = pRes.InterNationalGroundHandler;
                toRes.Remarks = pRes.Remarks;
                // Contacts are added through AddContact with each one's account flag, rather than
                // by sharing the source's list as ReservationCopyMultiple does.
                foreach (var tmp in pRes.Contacts)
                {
                    toRes.AddContact(tmp.ContactID, tmp.HaveAccount);
                }
                toRes.RateNameID = pRes.RateNameID;


                // The CRS folio is cleared so the copy is not tied to the source's external
                // booking.
                toRes.CRSFolio = -1; // Do not use the master reservation crs folio...

                if (pAddResToGroup)
                {
                    toRes.GroupReservationFolio = pRes.GroupReservationFolio;
                    toRes.GroupName = pRes.GroupName;
                    toRes.ChargeMaster = pRes.ChargeMaster;

                   
                        // A copy made from a checked-in member starts as Confirmed, so the new
                        // room is not shown as checked in.
                        if (pRes.ReservationStatusID == (int)ReservationStatusIDs.CheckedIn)
                        {
                            toRes.ReservationStatusID = (int)ReservationStatusIDs.Confirmed;
                        }
                        else
                        {
                            toRes.ReservationStatusID = pRes.ReservationStatusID;
                        }

                    // Inside the group, the copy reuses the source's custom rate row directly,
                    // without cloning it.
                    if (toRes.RateNameID == 1)
                    {
                        toRes.CustomRateID = pRes.CustomRateID;
                    }
                }
                else
                {
                    // The same two-step save as in the multiple copy. The first save creates the
                    // folio, and the custom rate of the source is then stored as a new row, so the
                    // copy does not share the original's rate.
                    if (SaveCopyRes(ref toRes, pActiveUserID) && toRes.RateNameID == 1)
                    {
                        var customRate = new SdhCustomRate(pRes.CustomRateID);
                        customRate.CustomRateID = -1;
                        customRate.Save();
                        toRes.CustomRateID = customRate.CustomRateID;
                    }
                }

                // In the group branch this is the only save. Outside the group, the copy was
                // already saved once in the condition above, so this save stores the new custom
                // rate link for rate name ID 1 and repeats the save for other rates.
                if (SaveCopyRes(ref toRes, pActiveUserID))
                {
                    SdlActivityLog.AddActivity("User copied from reservation folio(" + pRes.ReservationID.ToString() + ") to reservation folio(" + toRes.ReservationID.ToString() + ")", Enums.ActivityCategory.Reservation, toRes.ReservationID, pActiveUserID);
                    newRet.ID = toRes.ReservationID;
                    newRet.Result = true;
                    ret = newRet;
                }
                else
                {
                    newRet.Result = false;
                    newRet.MessageText = "Reservation could not be saved !";
                    ret = newRet;
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and reported with the same text as a failed save.
                Utils.WriteLog(e, Utils.LogType.Standard);
                newRet.Result = false;
                newRet.MessageText = "Reservation could not be saved !";
                ret = newRet;
            }

            return ret;
        }

        /// <summary>
        /// Lists active group masters arriving at or after pDateArrival, with the booked-by and
        /// pay-by account names, optionally narrowed by a name search. Unlike LoadGroups, the time
        /// part of pDateArrival is not stripped and checked-out groups are not excluded.
        /// </summary>
        public static List<ManageGroupRow> GetMangeGroups(DateTime pDateArrival, string pSearchStr)
        {
            var gridArr = new List<ManageGroupRow>();
            ManageGroupRow manageRow;
            var active = string.Empty;

            if (!string.IsNullOrEmpty(pSearchStr))
            {
                 // Straight quotes are swapped for typographic ones before the LIKE search.
                 pSearchStr = pSearchStr.Trim().Replace("'", "’");
            }

            try
            {
                // The accounts table name is resolved once and used in both name subqueries.
                var accountName = SdlCache.GetSharedTableName("SdAccounts");
                if (!string.IsNullOrEmpty(pSearchStr))
                {
                    active = " AND (SdReservations.GroupName LIKE @SearchStr)";
                }

                // Column 3 is the booked-by account (Other_AccountID) and column 4 is the pay-by
                // account (Agent_AccountID). Each name is looked up by a subquery.
                string q = "SELECT Group_ReservationID,DateArrival,GroupName,(SELECT " + accountName + ".Name FROM " + accountName + " WHERE " + accountName + ".AccountID = Other_AccountID),(SELECT " + accountName + ".Name FROM " + accountName + " WHERE " + accountName + ".AccountID = Agent_AccountID) FROM SdReservations WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) +
                           " AND ReservationID=Group_ReservationID AND DateArrival>=@DateArrival";
                if (!string.IsNullOrEmpty(pSearchStr))
                {
                    q += active;
                }

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(q);
                    db.AddParameter("@DateArrival", DbType.DateTime, pDateArrival, ParameterDirection.Input);
                    if (!string.IsNullOrEmpty(pSearchStr))
                        db.AddParameter("@SearchStr", DbType.String, "%" + pSearchStr + "%", ParameterDirection.Input);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            manageRow = new ManageGroupRow();
                            manageRow.GroupReservationID = db.SQLGetId(reader, 0);
                            manageRow.DateArrival = db.SQLGetDateTime(reader, 1);
                            manageRow.GroupName = db.SQLGetString(reader, 2);
                            manageRow.BookedByName = db.SQLGetString(reader, 3);
                            manageRow.PaymentResponsibleName = db.SQLGetString(reader, 4);
                            gridArr.Add(manageRow);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load group reservations", e);
            }

            return gridArr;
        }

        /// <summary>
        /// Lists reservations that overlap the requested dates, leaving out inactive rows and the
        /// waiting status, optionally limited to one room type. Each entry has the guest name,
        /// dates, room and type. A room type of 0 or less means no type filter. Errors are logged,
        /// and the rows read so far are returned.
        /// </summary>
        public static List<LoadSelectedReservationsRoomsModel> ReservationCopyLoadRoomsMultiple(ReservationCopyloadParams pDate, int pRoomTypeID)
        {
            var listOfSelectedReservations = new List<LoadSelectedReservationsRoomsModel>();

            try
            {
                var areBookingsForRoomTypeAvailable = pRoomTypeID > 0;
                const string roomTypeClause = " AND PT.ProductTypeID=@RoomTypeID";

                // A booking overlaps when it departs on or after the window's start and arrives on
                // or before its end. For example, a booking from the 10th to the 11th overlaps a
                // window from the 11th to the 14th.
                string instructions =
                    "SELECT R.ReservationID,C.FirstName,C.LastName,R.DateArrival,R.DateDepart,Prod.productID,PT.ProductTypeID " +
                    "FROM " + SdlCache.GetSharedTableName("SdReservations") + " (NOLOCK) R " +
                    " INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) C ON R.ContactID=C.ContactID" +
                    " INNER JOIN SdlProducts (NOLOCK) Prod ON R.ProductID = Prod.ProductID" +
                    " INNER JOIN SdlProductTypes (NOLOCK) PT on Prod.ProductTypeID = PT.ProductTypeID " +
                    "WHERE (R.DateDepart >= @ArrivalDate) AND (R.DateArrival <= @DepartureDate) " +
                    "AND R.IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND R.ReservationStatusID != " + (int)ReservationStatusIDs.Waiting;

                if (areBookingsForRoomTypeAvailable)
                {
                    instructions += roomTypeClause;
                }

                // The window runs from midnight of arrival to 23:59:59 on departure day, so
                // bookings that overlap either day are included.
                var newStartDt = new DateTime(pDate.ArrivalDate.Year, pDate.ArrivalDate.Month, pDate.ArrivalDate.Day, 0, 0, 0);
                const int dateOffsetSeconds = -1;
                // For example, a departure on the 12th at 15:00 becomes the 12th at 23:59:59.
                var newEndDt = pDate.DepartureDate.Date.AddDays(1).AddSeconds(dateOffsetSeconds);
                var param1 = new Structs.DBParam { Name = "@ArrivalDate", DBType = DbType.DateTime, Value = newStartDt };
                var param2 = new Structs.DBParam { Name = "@DepartureDate", DBType = DbType.DateTime, Value = newEndDt };

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(instructions);
                    if (areBookingsForRoomTypeAvailable)
                    {
                        var param = new Structs.DBParam { Name = "@RoomTypeID", DBType = DbType.Int32, Value = pRoomTypeID };
                        db.AddParameter(param.Name, param.DBType, param.Value, ParameterDirection.Input);
                    }

                    // The dates are passed as parameters, while the status and the active flag are
                    // written into the text.
                    db.AddParameter(param1.Name, param1.DBType, param1.Value, ParameterDirection.Input);
                    db.AddParameter(param2.Name, param2.DBType, param2.Value, ParameterDirection.Input);

                    db.SetCommandTimeout(0);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var firstName = db.SQLGetString(reader, 1);
                            var lastName = db.SQLGetString(reader, 2);
                            var productId = db.SQLGetId(reader, 5);
                            var productTypeId = db.SQLGetId(reader, 6);
                            var listItem = new LoadSelectedReservationsRoomsModel
                            {
                                Folio = db.SQLGetId(reader, 0),
                                Guest = firstName + " " + lastName,
                                Arrive = db.SQLGetDateTime(reader, 3),
                                Depart = db.SQLGetDateTime(reader, 4),
                                Room = SdhProducts.GetProductName(productId) + " - " + SdhProducts.GetProductDescription(productId),
                                ProductTypeID = productTypeId
                            };
                            listOfSelectedReservations.Add(listItem);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Standard);
            }

            return listOfSelectedReservations;
        }

        /// <summary>
        /// Reads the fields needed for copying from each active reservation in pResIDs, plus its
        /// linked contacts. The IDs are combined into one OR condition. Errors are logged, and an
        /// empty or partial list is returned.
        /// </summary>
        public static List<CopiedReservationsDataStruct> GetCopiedReservationsData(List<int> pResIDs)
        {
            List<CopiedReservationsDataStruct> copiedResData = new List<CopiedReservationsDataStruct>();

            try
            {
                var whereClause = "";

                #region Generating the where clause

                // Builds "(ReservationID=a OR ... OR ReservationID=z) AND R.IsActive=...". Terms
                // are chosen by comparing values with the first and last IDs, so a repeated ID
                // takes the form used for the first or last position.
                foreach (int id in pResIDs)
                {
                    if (id == pResIDs.First())
                        whereClause = "(ReservationID=" + id;
                    else if (id == pResIDs.Last())
                    {
                        // For IDs 4, 7 and 9, the clause becomes (ReservationID=4 OR
                        // R.ReservationID=7 OR ReservationID=9) AND R.IsActive=, followed by the
                        // active flag.
                        whereClause += " OR ReservationID=" + id + ")";
                        whereClause += " AND R.IsActive= " + DatabaseHandler.SQLBoolean(true);
                    }
                    else
                        whereClause += " OR R.ReservationID=" + id;
                }

                // With one ID the loop only opens the bracket, so it is closed here.
                if (pResIDs.Count == 1)
                    whereClause += ") AND R.IsActive= " + DatabaseHandler.SQLBoolean(true);
                #endregion

                var instructions = "SELECT R.ProductID ,R.DateArrival,R.DateDepart,R.ETA,R.ETD,R.Adults,R.Child1,R.Child2,R.Child3,R.ReservationTypeID,R.ReservationReasonID,R.ReferalID,R.IsTentative,R.Voucher,R.ContactID,R.Other_AccountID,R.Account_ContactID,R.Agent_AccountID,"+
                           "R.Agent2_AccountID,R.AgentAsked,R.Payment_ContactID,R.MarketCategoryID,R.UserField1,R.ReservationText3ID,R.UserField3,R.IntTourOperatorID,R.InternationalGroundHandler,R.Remarks,R.RateNameID,R.CRSFolio," +
                           "R.ReservationID,R.CustomRateID FROM SdReservations (NOLOCK) R WHERE ";

                // An empty ID list leaves the clause empty, so the statement ends in WHERE and the
                // database rejects it. The catch then logs the error and returns the empty list.
                instructions += whereClause;

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(instructions);
                    db.SetCommandTimeout(0);
                    using (var reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            CopiedReservationsDataStruct resStruct = new CopiedReservationsDataStruct();

                            resStruct.ProductID = db.SQLGetId(reader,0);
                            resStruct.DateArrival = db.SQLGetDateTime(reader,1);
                            resStruct.DateDeparture = db.SQLGetDateTime(reader, 2);
                            resStruct.ETA = db.SQLGetString(reader, 3);
                            resStruct.ETD = db.SQLGetString(reader, 4);
                            // Head counts are read with GetInt16, so these columns must come back
                            // as 16-bit integers and must not be NULL.
                            resStruct.Adults = reader.GetInt16(5);
                            resStruct.Child1 = reader.GetInt16(6);
                            resStruct.Child2 = reader.GetInt16(7);
                            resStruct.Child3 = reader.GetInt16(8);
                            resStruct.ResTypeID = db.SQLGetId(reader, 9);
                            resStruct.ResReasonID = db.SQLGetId(reader, 10);
                            resStruct.ReferalID = db.SQLGetId(reader, 11);
                            resStruct.IsTentative = db.SQLGetBoolean(reader, 12);
                            resStruct.Voucher = db.SQLGetString(reader, 13);
                            resStruct.ContactID = db.SQLGetId(reader, 14);
                            resStruct.OtherAccID = db.SQLGetId(reader, 15);
                            resStruct.BookedByContactID = db.SQLGetId(reader, 16);
                            resStruct.AgentID = db.SQLGetId(reader, 17);
                            resStruct.AgentID2 = db.SQLGetId(reader, 18);
                            resStruct.AgentAsked = db.SQLGetBoolean(reader, 19);
                            resStruct.PaymentContactID = db.SQLGetId(reader, 20);
                            resStruct.MarketCatID = db.SQLGetId(reader, 21);
                            // When these columns are NULL, the struct fields keep their defaults:
                            // null for the texts and 0 for the ID.
                            if (!reader.IsDBNull(22)) resStruct.UserText1 = reader.GetString(22);
                            if(!reader.IsDBNull(23)) resStruct.ReservationText3ID = db.SQLGetId(reader, 23);
                            if(!reader.IsDBNull(24)) resStruct.UserText3 = reader.GetString(24);
                            resStruct.IntTourOperatorID = db.SQLGetId(reader, 25);
                            resStruct.InterNationalGroundHandler = (reader.IsDBNull(26) ? "" : reader.GetString(26));
                            resStruct.Remarks = db.SQLGetString(reader, 27);
                            resStruct.RateNameID = db.SQLGetId(reader, 28);
                            resStruct.CRSFolio = db.SQLGetId(reader, 29);
                            resStruct.ReservationID = db.SQLGetId(reader, 30);
                            resStruct.CustomRateID = db.SQLGetId(reader, 31);
                            // Contacts are loaded with a separate query while this reader is still
                            // open.
                            resStruct.Contacts = LoadSelectedReservationContacts(resStruct.ReservationID);

                            copiedResData.Add(resStruct);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Standard);
            }
            return copiedResData;
        }

        /// <summary>
        /// Holds one source reservation's copy fields, in the same order as the SELECT in
        /// GetCopiedReservationsData, together with its contacts.
        /// </summary>
        public struct CopiedReservationsDataStruct
        {
            public int ReservationID;
            public int ProductID;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public string ETA;
            public string ETD;
            public Int16 Adults;
            public Int16 Child1;
            public Int16 Child2;
            public Int16 Child3;
            public int ResTypeID;
            public int ResReasonID;
            public int ReferalID;
            public bool IsTentative;
            public string Voucher;
            public int ContactID;
            public int OtherAccID;
            public int BookedByContactID;
            public int AgentID;
            public int AgentID2;
            public bool AgentAsked;
            public int PaymentContactID;
            public int MarketCatID;
            public string UserText1;
            public int ReservationText3ID;
            public string UserText3;
            public int IntTourOperatorID;
            public string InterNationalGroundHandler;
            public string Remarks;
            public int RateNameID;
            public int CRSFolio;
            public int CustomRateID;
            public List<SdlContact> Contacts;
        }


        /// <summary>
        /// Pairs a contact ID with its HaveAccount flag: the same two values that
        /// LoadSelectedReservationContacts reads from SxReservationContacts.
        /// </summary>
        public struct selectedContactsModel
        {
            public int ContactID;
            public bool HaveAccount;
        }

        /// <summary>
        /// Returns the contacts linked to a reservation in SxReservationContacts. Each is built
        /// from its ID, with HaveAccount taken from the link row. Unlike the other copy helpers, it
        /// both logs and rethrows errors.
        /// </summary>
        public static List<SdlContact> LoadSelectedReservationContacts(int pResID)
        {
            string instructions;
            SdlContact tmp;
            var arr = new List<SdlContact>();


            try
            {
                instructions = "SELECT ContactID,HaveAccount FROM SxReservationContacts (NOLOCK) WHERE ReservationID=" + pResID.ToString();


                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(instructions);
                    db.SetCommandTimeout(0);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tmp = new SdlContact(db.SQLGetId(reader, 0));
                            tmp.HaveAccount = reader.GetBoolean(1);
                            arr.Add(tmp);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.Standard);
                throw new System.Exception("Could not load contacts", e);
            }

            return arr;
        }

        /// <summary>
        /// Copies each listed reservation to new dates in parallel, skipping any whose room is
        /// already booked on those dates. Each copy is saved, logged and, when the venue automates
        /// transactions, charged. The response appends the new folios to the incoming IDs, reports
        /// a failed save, and names the folios that were skipped.
        /// </summary>
        public static ReserCopyResponseStruct ReservationCopyMultiple(ReservationCopySaveParams pData, int pActiveUserID, bool pAddResToGroup, string pActiveTerminalID)
        {
            ReserCopyResponseStruct ret;
            ReserCopyResponseStruct response =
                new ReserCopyResponseStruct
                {
                    IDs = pData.ReserIDs,
                    Result = true,
                    MessageText = string.Empty,
                    CaptionText = string.Empty
                };
            ret = response;

            List<SdhReservation> reservationsToCopyArray = new List<SdhReservation>();
            SdhReservation reservationToCopy;

            // The dates are parsed once here for the availability check. Each copy parses them
            // again for its own fields.
            var startDate = Convert.ToDateTime(pData.ArrivalDate);
            var endDate = Convert.ToDateTime(pData.DepartureDate);
            string messageText = "The following reservation(s) could not be created:";

            try
            {
                // All sources are loaded one after another before the parallel work starts.
                foreach (int reservationID in pData.ReserIDs)
                {
                    reservationToCopy = new SdhReservation(reservationID);
                    reservationsToCopyArray.Add(reservationToCopy);
                }

                var reservationFolioIDs = new ConcurrentBag<int>();
                // The lock serializes changes to the shared response fields and the message text
                // across the worker threads.
                var syncRoot = new object();

                // Copies run in parallel. Each reservation is saved, logged and charged on its own
                // worker thread, and folios that could not be copied are collected in the
                // concurrent bag.
                System.Threading.Tasks.Parallel.ForEach(reservationsToCopyArray, res =>
                {
                    // A room is only copied when no reservation already holds its product for the
                    // new dates. The empty strings passed here are the start and end times.
                    if (SdlCache.ActiveVenue.CountReservationsOnProduct(startDate, endDate, "", "", res.ProductID) <= 0)
                    {
                        var transList = new List<SdhTransaction>();
                        var toRes = new SdhReservation();

                        toRes.ProductID = res.ProductID;
                        toRes.DateArrival = Convert.ToDateTime(pData.ArrivalDate);
                        toRes.DateDeparture = Convert.ToDateTime(pData.DepartureDate);
                        toRes.ETA = res.ETA;
                        toRes.ETD = res.ETD;
                        toRes.Adults = res.Adults;
                        toRes.Child1 = res.Child1;
                        toRes.Child2 = res.Child2;
                        toRes.Child3 = res.Child3;
                        toRes.ResTypeID = res.ResTypeID;
                        toRes.ResReasonID = res.ResReasonID;
                        toRes.ReferalID = res.ReferalID;
                        toRes.IsTentative = res.IsTentative;
                        toRes.Voucher = res.Voucher;
                        toRes.ContactID = res.ContactID;
                        toRes.OtherAccID = res.OtherAccID;
                        toRes.BookedByContactID = res.BookedByContactID;
                        toRes.AgentID = res.AgentID;
                        toRes.AgentID2 = res.AgentID2;
                        toRes.AgentAsked = res.AgentAsked;
                        toRes.PaymentContactID = res.PaymentContactID;
                        toRes.MarketCatID = res.MarketCatID;
                        toRes.UserText1 = res.UserText1;
                        toRes.ReservationText3ID = res.ReservationText3ID;
                        toRes.UserText3 = res.UserText3;
                        toRes.IntTourOperatorID = res.IntTourOperatorID;
                        toRes.InterNationalGroundHandler = res.InterNationalGroundHandler;
                        toRes.Remarks = res.Remarks;
                        // The source's contact list is assigned directly, not rebuilt through
                        // AddContact as in CopyReservation.
                        toRes.Contacts = res.Contacts;
                        toRes.RateNameID = res.RateNameID;


                        toRes.CRSFolio = -1; // Do not use the master reservation crs folio...

                        // For rate name 1 the copy is saved once to get an ID, and the source
                        // custom rate is then stored again under a new ID. The second save further
                        // down links that new custom rate to the copy.
                        if (SaveCopyRes(ref toRes, pActiveUserID) && toRes.RateNameID == 1)
                        {
                            var customRate = new SdhCustomRate(res.CustomRateID);
                            customRate.CustomRateID = -1;
                            customRate.Save();
                            toRes.CustomRateID = customRate.CustomRateID;
                        }

                        // For rate name ID 1, this second save stores the link to the new custom
                        // rate. For other rates it repeats the save.
                        var copySaved = SaveCopyRes(ref toRes, pActiveUserID);
                        if (copySaved)
                        {
                            SdlActivityLog.AddActivity("User copied from reservation folio(" + res.ReservationID.ToString() + ") to reservation folio(" + toRes.ReservationID.ToString() + ")", Enums.ActivityCategory.Reservation, toRes.ReservationID, pActiveUserID);
                            lock (syncRoot)
                            {
                                // New folios are added to the IDs that came in, so the returned
                                // IDs begin with the source folios.
                                response.IDs.Add(toRes.ReservationID);
                            }
                        }
                        else
                        {
                            lock (syncRoot)
                            {
                                // A failed save marks the whole response as failed, while the
                                // other copies carry on.
                                response.Result = false;
                                response.MessageText = "Reservation could not be saved !";
                            }
                        }
                        // charges the reservation
                        if (copySaved && SdlCache.ActiveVenue.AutomateTransactions(toRes) == AutomateTransConsts.Always
                            && toRes.ResTypeID != (int)Enums.ReservationTypes.Cancelled)
                        {
                            SdhTransactionGenerate tranGen = new SdhTransactionGenerate(pActiveTerminalID);
                            // The last argument is true only when the copy still has no folio.
                            tranGen.ChargeReservation(toRes, true, toRes.RateNameID, pActiveUserID, true, (toRes.ReservationID <= 0));
                        }
                    }
                    else
                    {
                        lock (syncRoot)
                        {
                            // The message is built under the lock, because the concatenation reads
                            // and rewrites the shared string.
                            messageText += "\n";
                            messageText = messageText + "Folio " + res.ReservationID.ToString();
                        }
                        // The bag is a concurrent collection, so it is added to outside the lock.
                        reservationFolioIDs.Add(res.ReservationID);
                        SdlActivityLog.AddActivity("Room already reserved, select an empty room...could not copy Folio:" + res.ReservationID.ToString(), Enums.ActivityCategory.Reservation, res.ReservationID, pActiveUserID);
                    }
                });


                if (reservationFolioIDs != null && reservationFolioIDs.Count > 0)
                {
                    // The list of skipped folios replaces any earlier message, including the
                    // failed-save text.
                    response.MessageText = messageText;
                }
                ret = response;

            }
            catch (Exception e)
            {
                // An error while loading the sources or inside a worker is logged and sets Result
                // to false.
                Utils.WriteLog(e, Utils.LogType.Standard);
                response.Result = false;
                ret = response;
            }
            return ret;
        }

        /// <summary>
        /// True when at least one active member of the group, master included and at any venue, is
        /// checked out. A non-positive ID returns false without querying.
        /// </summary>
        public static bool GroupMemberHasCheckedOut(int pGroupReservationID)
        {
            var prodCnt = 0;

            if (pGroupReservationID <= 0)
                return false;

            try
            {
                string query = "SELECT COUNT(ReservationID) FROM SdReservations" + string.Format(" WHERE Group_ReservationID={0}", pGroupReservationID) +
                               " AND IsActive=" + DatabaseHandler.SQLBoolean(true) + string.Format(" AND ReservationStatusID={0}", (int)ReservationStatusIDs.CheckedOut);
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(query);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            prodCnt = db.SQLGetId(reader, 0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }

            return prodCnt > 0;
        }


        /// <summary>
        /// Result of MovingGroupRes: a success flag, plus the message and header to show.
        /// </summary>
        public struct moveGroupResResponse
        {
            public bool success { get; set; }
            public string message { get; set; }
            public string messageHeader { get; set; }
        }


    }
}
