/*
 * Stores and loads a reservation's contacts, nightly rates, undownloadable entries, group links
 * and channel reports in SQL Server, and edits the in-memory contact and extra-product arrays.
 * Instance methods read this reservation's fields, such as mRow_ReservationID, mVenueID,
 * mContacts, mRateDetails and mExtraProducts. Static methods take venue and reservation keys as
 * arguments. Each method opens and closes its own connection. saveReservationRates does nothing
 * until mRow_ReservationID and mVenueID are positive, so the reservation row has to exist before
 * the rates are written. The add and remove methods build a new array and assign it, so a caller
 * still holding the old array keeps the old contents.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace LANREVO
{
    public partial class SdlReservation
    {
        #region Inner Classes

        /// <summary>
        /// One row returned by the static loadReservationContacts: a contact linked to a
        /// reservation, plus the country code of that contact's address.
        /// </summary>
        public struct ReservationContacts
        {
            /// <summary>
            /// Filled from C.ContactID in column 0. This is not Row_ContactID, which is the key the
            /// link table joins on.
            /// </summary>
            public int ContactID;
            public int Row_ReservationID;
            /// <summary>
            /// Alpha3Code from SlCountries, found by matching the country name against the
            /// contact's AddressCountry. If no name matches, it holds whatever SdlDB.SQLGetString
            /// gives for that column.
            /// </summary>
            public string Nationality;
        }

        #endregion Inner Classes

        #region Methods

        /// <summary>
        /// Makes sure an account exists for the booked-by name and returns true if one was found or
        /// saved. For a non-online channel it first looks for an account scoped to the channel
        /// (venue -1), then one scoped to the venue (channel -1). If neither exists, it creates a
        /// venue-scoped international tour operator account. An empty name returns false with no
        /// database call. An exception is logged and false is returned, because lSave can only be
        /// true once no lookup is left that could throw.
        /// </summary>
        private bool saveBookedByAccount()
        {
            bool lSave = false;
            try
            {
                if (String.IsNullOrEmpty(mBookedByName))
                {
                    return false;
                }

                // Online channels skip the channel-scoped lookup, so for them only a venue-scoped
                // account counts.
                if (!SdlDB.IsOnlineChannel(mChannelID))
                {
                    lSave = SdlAccount.CheckIfAccountExists(mBookedByName, mChannelID, -1);
                }
                if (!lSave)
                {
                    lSave = SdlAccount.CheckIfAccountExists(mBookedByName, -1, mVenueID);
                }
                if (!lSave)
                {
                    // The new account has ChannelID -1 and this venue, so the venue-scoped lookup
                    // finds it on the next save.
                    SdlAccount lAccount = new SdlAccount();
                    lAccount.CompanyName = mBookedByName;
                    lAccount.ChannelID = -1;
                    lAccount.VenueID = mVenueID;
                    lAccount.Type = SdlAccount.GetAccountTypeText(AccountType.IntTourOperator);
                    return lAccount.save();
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
            }
            return lSave;
        }

        /// <summary>
        /// Sets NoShow and stamps DateBDCReported with the local time in a single update. Returns
        /// true when a row matched both the reservation id and the venue. Errors are logged under
        /// venue -1 and rethrown wrapped.
        /// </summary>
        public static bool SetResNoShow(int pRow_ReservationID, int pVenueID)
        {
            string lQryStr = "";
            bool lOk = false;
            try
            {
                // Both ids are ints, so only digits go into the SQL text. The flag and the time
                // are sent as parameters.
                lQryStr = "UPDATE SdReservations SET NoShow=@NoShow,DateBDCReported=@DateBDCReported WHERE Row_ReservationID = " + pRow_ReservationID.ToString() + " AND VenueID = " + pVenueID.ToString();

                using (SqlConnection lCon = SdlDB.newConnection())
                {
                    using (SqlCommand lCmd = new SqlCommand(lQryStr, lCon))
                    {
                        lCmd.Parameters.Add("@NoShow", System.Data.SqlDbType.Bit).Value = true;
                        lCmd.Parameters.Add("@DateBDCReported", System.Data.SqlDbType.DateTime).Value = DateTime.Now;

                        lCon.Open();
                        // ExecuteNonQuery returns the number of affected rows. 0 means no
                        // reservation with that id exists in that venue.
                        lOk = (lCmd.ExecuteNonQuery() > 0);
                        lCon.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not load the RateRules", ex);
            }

            return lOk;
        }

        public static bool SetDateBDCReported(int pRow_ReservationID, int pVenueID, bool pIsInvalidCCReport = false)
        {
            string lQryStr = "";
            bool lOk = false;
            try
            {
                // The parameter is named @DateBDCReported for either column. Only the column name
                // changes.
                lQryStr = "UPDATE SdReservations SET " + (pIsInvalidCCReport ? "BDCInvalidCCReported" : "DateBDCReported") + "=@DateBDCReported";
                lQryStr = lQryStr + " WHERE Row_ReservationID = " + pRow_ReservationID.ToString() + " AND VenueID = " + pVenueID.ToString();

                using (SqlConnection lCon = SdlDB.newConnection())
                {
                    using (SqlCommand lCmd = new SqlCommand(lQryStr, lCon))
                    {
                        lCmd.Parameters.Add("@DateBDCReported", System.Data.SqlDbType.DateTime).Value = DateTime.Now;

                        lCon.Open();
                        lOk = (lCmd.ExecuteNonQuery() > 0);
                        lCon.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not load the RateRules", ex);
            }

            return lOk;
        }

        /// <summary>
        /// Returns the ChannelPropertyID of the SXChannelRooms row for this venue and channel whose
        /// ProductID is the room of an active, not-no-show reservation with the given web
        /// reservation number in the same venue. Returns -1 when nothing matches. TOP 1 has no
        /// ORDER BY, so if several rows match, the query does not fix which one comes back.
        /// </summary>
        public static int GetChannelPropertyID(int pVenueID, int pChannelID, string pWebResNumber)
        {
            string lQryStr = "";
            int lChannelPropertyID = -1;
            try
            {
                lQryStr = "SELECT TOP 1 ChannelPropertyID FROM SXChannelRooms WITH (NOLOCK) WHERE SXChannelRooms.VenueID = " + pVenueID.ToString() + " AND SXChannelRooms.ProductID IN (SELECT R.ProductID FROM SdReservations R WITH (NOLOCK) WHERE R.WebResNumber=@WebResNumber AND R.VenueID=SXChannelRooms.VenueID AND IsActive=" + SdlDB.SQLBoolean(true) + " AND NoShow=" + SdlDB.SQLBoolean(false) + ") AND SXChannelRooms.ChannelID=" + pChannelID.ToString();

                using (SqlConnection lCon = SdlDB.newConnection())
                {
                    using (SqlCommand lCmd = new SqlCommand(lQryStr, lCon))
                    {
                        // A null web number is sent as an empty string rather than DB null, so the
                        // comparison still runs.
                        lCmd.Parameters.Add("@WebResNumber", System.Data.SqlDbType.VarChar).Value = pWebResNumber ?? "";

                        lCon.Open();
                        using (SqlDataReader lRdr = lCmd.ExecuteReader())
                        {
                            if (lRdr.Read())
                            {
                                lChannelPropertyID = SdlDB.SQLGetId(lRdr, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load the ChannelPropertyID for booking with webreference pWebResNumber", ex);
            }

            return lChannelPropertyID;
        }

        /// <summary>
        /// Same lookup shape as GetChannelPropertyID, but it matches the reservation's
        /// ProductTypeID against SXRoomCodes and returns its HotelCode. Returns "" when no row
        /// matches, and rethrows errors after logging them.
        /// </summary>
        public static string GetChannelPropHotelCode(int pVenueID, int pChannelID, string pWebResNumber)
        {
            string lQryStr = "";
            string lHotelCode = "";
            try
            {
                //Get HotelCode from the ProductType of the Reservation
                lQryStr = "SELECT TOP 1 HotelCode FROM SXRoomCodes WITH (NOLOCK) WHERE SXRoomCodes.VenueID = " + pVenueID.ToString() + " AND SXRoomCodes.ProductTypeID IN (SELECT R.ProductTypeID FROM SdReservations R WITH (NOLOCK) WHERE R.WebResNumber=@WebResNumber AND R.VenueID=SXRoomCodes.VenueID AND IsActive=" + SdlDB.SQLBoolean(true) + " AND NoShow=" + SdlDB.SQLBoolean(false) + ") AND SXRoomCodes.ChannelID=" + pChannelID.ToString();

                using (SqlConnection lCon = SdlDB.newConnection())
                {
                    using (SqlCommand lCmd = new SqlCommand(lQryStr, lCon))
                    {
                        lCmd.Parameters.Add("@WebResNumber", System.Data.SqlDbType.VarChar).Value = pWebResNumber ?? "";

                        lCon.Open();
                        using (SqlDataReader lRdr = lCmd.ExecuteReader())
                        {
                            if (lRdr.Read())
                            {
                                lHotelCode = SdlDB.SQLGetString(lRdr, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load the ChannelPropertyID for booking with webreference " + pWebResNumber, ex);
            }

            return lHotelCode;
        }

        /// <summary>
        /// Returns true when the web reservation number is null or empty, without querying.
        /// Otherwise it returns true when SdUndownloadables holds at least one row with that
        /// number, in any venue. Those rows are written by AddToUndownloadables and
        /// NBridgeAddToUndownloadables.
        /// </summary>
        public static bool IsUndownloadable(string pWebResNumber)
        {
            if (String.IsNullOrEmpty(pWebResNumber))
            {
                return true;
            }
            using (var lCon = SdlDB.newConnection())
            {
                // The value is placed inside a string literal, so each single quote is doubled.
                // For example, O'Neil becomes 'O''Neil'.
                int lRowCount = SdlDB.countRows("SdUndownloadables", "WHERE WebResNumber='" + pWebResNumber.Replace("'", "''") + "'", lCon);
                return lRowCount > 0;
            }
        }

        #region BDC MNP

        /// <summary>
        /// Inserts one SdUndownloadables row built from this reservation's current fields, with the
        /// given hotel and room code. Arrival and departure are cut to the date, and the action
        /// date is the local time. Errors are logged and not rethrown, so the caller cannot tell
        /// whether the row was written.
        /// </summary>
        public void NBridgeAddToUndownloadables(string pHotelCode, string pNBridgeRoomCode)
        {
            SqlConnection lCon = SdlDB.newConnection();
            try
            {
                string lUndownloadablesQuery = "INSERT INTO SdUndownloadables (VenueID,HotelCode,ActionDate,DateArrival,DateDeparture,WebResNumber,RoomCode,ProductTypeID,GuestName ) VALUES (@VenueID,@HotelCode,@ActionDate,@DateArrival,@DateDeparture,@WebResNumber,@RoomCode,@ProductTypeID,@GuestName)";
                lCon.Open();
                SqlCommand lUndownloadableCmd = new SqlCommand(lUndownloadablesQuery, lCon);
                lUndownloadableCmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                lUndownloadableCmd.Parameters.Add("@HotelCode", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(pHotelCode, true);
                lUndownloadableCmd.Parameters.Add("@ActionDate", System.Data.SqlDbType.DateTime).Value = DateTime.Now;
                lUndownloadableCmd.Parameters.Add("@DateArrival", System.Data.SqlDbType.DateTime).Value = mDateArrival.Date;
                lUndownloadableCmd.Parameters.Add("@DateDeparture", System.Data.SqlDbType.DateTime).Value = mDateDeparture.Date;
                lUndownloadableCmd.Parameters.Add("@WebResNumber", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mWebResNumber, true);
                lUndownloadableCmd.Parameters.Add("@RoomCode", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(pNBridgeRoomCode, true);
                lUndownloadableCmd.Parameters.Add("@ProductTypeID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductTypeID);

                // Uses the first contact's display name, or "None" when there are no contacts.
                lUndownloadableCmd.Parameters.Add("@GuestName", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar((mContacts == null || mContacts.Length == 0) ? "None" : mContacts[0].getDisplayName(), true);

                lUndownloadableCmd.ExecuteNonQuery();

                //and close connection
                lCon.Close();
            }
            catch (Exception ex)
            {
                // The connection is created outside a using block, so both the success path and
                // the error path close it explicitly.
                lCon.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
            }
        }

        /// <summary>
        /// Same insert as NBridgeAddToUndownloadables. The only difference is the name of the
        /// room-code argument.
        /// </summary>
        public void AddToUndownloadables(string pHotelCode, string pIn1RoomCode)
        {
            SqlConnection lCon = SdlDB.newConnection();
            try
            {
                string lUndownloadablesQuery = "INSERT INTO SdUndownloadables (VenueID,HotelCode,ActionDate,DateArrival,DateDeparture,WebResNumber,RoomCode,ProductTypeID,GuestName ) VALUES (@VenueID,@HotelCode,@ActionDate,@DateArrival,@DateDeparture,@WebResNumber,@RoomCode,@ProductTypeID,@GuestName)";
                lCon.Open();
                SqlCommand lUndownloadableCmd = new SqlCommand(lUndownloadablesQuery, lCon);
                lUndownloadableCmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                lUndownloadableCmd.Parameters.Add("@HotelCode", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(pHotelCode, true);
                lUndownloadableCmd.Parameters.Add("@ActionDate", System.Data.SqlDbType.DateTime).Value = DateTime.Now;
                lUndownloadableCmd.Parameters.Add("@DateArrival", System.Data.SqlDbType.DateTime).Value = mDateArrival.Date;
                lUndownloadableCmd.Parameters.Add("@DateDeparture", System.Data.SqlDbType.DateTime).Value = mDateDeparture.Date;
                lUndownloadableCmd.Parameters.Add("@WebResNumber", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mWebResNumber, true);
                lUndownloadableCmd.Parameters.Add("@RoomCode", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(pIn1RoomCode, true);
                lUndownloadableCmd.Parameters.Add("@ProductTypeID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductTypeID);

                lUndownloadableCmd.Parameters.Add("@GuestName", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar((mContacts == null || mContacts.Length == 0) ? "None" : mContacts[0].getDisplayName(), true);

                lUndownloadableCmd.ExecuteNonQuery();

                //and close connection
                lCon.Close();
            }
            catch (Exception ex)
            {
                lCon.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
            }
        }

        #endregion BDC MNP

        /// <summary>
        /// Runs only when the reservation has a group folio but no CRS group id yet. It sets this
        /// row's CRS_GroupReservationID in the database to the Row_ReservationID of a reservation
        /// in the same venue with the same GroupFolio, which can be this row itself. mCRS_GroupID
        /// in memory is not changed here. Errors are logged and swallowed.
        /// </summary>
        private void updateGroupID()
        {
            if (mGroupFolio > 0 && mCRS_GroupID <= 0)
            {
                try
                {
                    SqlConnection lCon = SdlDB.newConnection();
                    // The subquery aliases its table as SdReservations_2, so the unaliased
                    // SdReservations refers to the outer row being updated. TOP (1) has no ORDER
                    // BY, so the query does not fix which group member's id is chosen.
                    string lGroupQuery = "UPDATE SdReservations SET CRS_GroupReservationID = (" +
                        "SELECT TOP (1) Row_ReservationID FROM SdReservations AS SdReservations_2 WHERE (VenueID = SdReservations.VenueID) AND " +
                        "(GroupFolio = SdReservations.GroupFolio) AND (GroupFolio IS NOT NULL)" +
                        ") " +
                        "WHERE (Row_ReservationID=@Row_ReservationID)";
                    lCon.Open();
                    SqlCommand lGroupCmd = new SqlCommand(lGroupQuery, lCon);
                    lGroupCmd.Parameters.Add("@Row_ReservationID", System.Data.SqlDbType.Int).Value = mRow_ReservationID;
                    lGroupCmd.ExecuteNonQuery();
                    lCon.Close();
                }
                catch (Exception ex)
                {
                    SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                }
            }
        }

        /// <summary>
        /// Moves every reservation of a CRS group in the venue onto the given channel. If any of
        /// the three ids is not positive, it returns false without touching the database. Returns
        /// true when at least one row changed. Errors are logged and return false.
        /// </summary>
        public static bool UpdateGroupChannelID(int pChannelID, int pCRSGroupID, int pVenueID)
        {
            bool lOk = false;
            if (pChannelID > 0 && pCRSGroupID > 0 && pVenueID > 0)
            {
                try
                {
                    SqlConnection lCon = SdlDB.newConnection();
                    string lGroupQuery = "UPDATE SdReservations SET ChannelID =" + SdlDB.SQLSetIdStr(pChannelID) + " WHERE CRS_GroupReservationID=" + pCRSGroupID.ToString() + " AND VenueID=" + pVenueID.ToString();
                    lCon.Open();
                    lOk = (new SqlCommand(lGroupQuery, lCon).ExecuteNonQuery() > 0);
                    lCon.Close();
                }
                catch (Exception ex)
                {
                    SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                }
            }
            return lOk;
        }

        /// <summary>
        /// Returns contact/reservation pairs for the venue's reservations that meet all of these:
        /// UploadedBookingCom is null with the reservation active and not no-show, or
        /// UploadedBookingCom equals the minimum SQL datetime, or it is older than LastSaved; the
        /// reservation is on one of the venue's rooms, optionally limited to some product types; it
        /// is not cancelled; and ReservationID is not null. A reservation with several contacts
        /// gives one entry per contact.
        /// </summary>
        public static List<ReservationContacts> loadReservationContacts(int pVenueID, List<int> pProductTypeIDs)
        {
            string lQryStr;
            List<ReservationContacts> lContacts = new List<ReservationContacts>();

            try
            {
                lQryStr = "SELECT C.ContactID,X.Row_ReservationID,(SELECT Alpha3Code FROM SlCountries WITH (NOLOCK) WHERE Name = C.AddressCountry) FROM SdContacts C WITH (NOLOCK) ";
                lQryStr = lQryStr + " INNER JOIN SxReservationContacts X WITH (NOLOCK) ON X.Row_ContactID = C.Row_ContactID ";
                lQryStr = lQryStr + " WHERE X.Row_ReservationID IN (SELECT Row_ReservationID FROM SdReservations WITH (NOLOCK) WHERE VenueID=" + pVenueID.ToString();
                lQryStr = lQryStr + " AND ((UploadedBookingCom IS NULL AND IsActive=" + SdlDB.SQLBoolean(true) + " AND NoShow=" + SdlDB.SQLBoolean(false) + ") OR UploadedBookingCom=@UploadedBookingCom OR UploadedBookingCom < LastSaved)";
                lQryStr += " AND ProductID IN (SELECT SdRooms.ProductID FROM SdRooms WITH (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID.ToString();

                // A null or empty list means no product-type filter. For example, [3, 5] appends "
                // AND ProductTypeID IN ( 3 , 5 )".
                if (pProductTypeIDs != null && pProductTypeIDs.Count > 0)
                {
                    lQryStr += " AND ProductTypeID IN ( ";
                    for (int pos = 0; pos < pProductTypeIDs.Count; pos++)
                    {
                        if (pos > 0) lQryStr += " , ";
                        lQryStr += pProductTypeIDs[pos].ToString();
                    }
                    lQryStr += " )";
                }
                // The first parenthesis closes the SdRooms subquery. The final one closes the
                // SdReservations subquery opened in the WHERE clause.
                lQryStr += ") AND ReservationStatusID <> " + ((int)SdlDB.ReservationStatus.Cancelled).ToString() + " AND ReservationID IS NOT NULL)";

                using (SqlConnection lCon = SdlDB.newConnection())
                {
                    using (SqlCommand lCmd = new SqlCommand(lQryStr, lCon))
                    {
                        // SqlDateTime.MinValue is the lowest value a SQL datetime can hold. Rows
                        // stamped with it match this branch even when they are inactive or
                        // no-show.
                        lCmd.Parameters.Add("@UploadedBookingCom", System.Data.SqlDbType.DateTime).Value = System.Data.SqlTypes.SqlDateTime.MinValue.Value;

                        lCon.Open();
                        using (SqlDataReader reader = lCmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Each field of the struct local is assigned before Add, as C#
                                // definite assignment requires for a struct read as a whole.
                                ReservationContacts aContact;
                                aContact.ContactID = SdlDB.SQLGetId(reader, 0);
                                aContact.Row_ReservationID = SdlDB.SQLGetId(reader, 1);
                                aContact.Nationality = SdlDB.SQLGetString(reader, 2);
                                lContacts.Add(aContact);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not load contacts for reservations", ex);
            }
            return lContacts;
        }

        /// <summary>
        /// Works in two phases. First it reads every linked Row_ContactID and closes the
        /// connection. Then it loads each SdlContact one by one, so each load uses its own database
        /// access. Returns null rather than an empty array when the reservation has no links. A
        /// failure in the first phase is logged and rethrown wrapped.
        /// </summary>
        private SdlContact[] loadReservationContacts()
        {
            SqlDataReader reader;
            SqlConnection myConnection = SdlDB.newConnection();
            ArrayList contactIDs = new ArrayList();
            SdlContact[] contacts = null;

            try
            {
                string selectSQL = "SELECT Row_ContactID FROM SxReservationContacts WITH (NOLOCK) WHERE Row_ReservationID=" + mRow_ReservationID.ToString();
                myConnection.Open();
                SqlCommand MyCommand = new SqlCommand(selectSQL, myConnection);
                reader = MyCommand.ExecuteReader();
                while (reader.Read())
                {
                    contactIDs.Add(SdlDB.SQLGetId(reader, 0));
                }
                reader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                myConnection.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load contacts", ex);
            }

            if (contactIDs.Count > 0)
            {
                contacts = new SdlContact[contactIDs.Count];
                for (int pos = 0; pos < contactIDs.Count; pos++)
                {
                    contacts[pos] = new SdlContact();
                    contacts[pos].load((int)contactIDs[pos]);
                }
            }

            return contacts;
        }

        /// <summary>
        /// Rewrites this reservation's link rows. It deletes every link, then inserts one link per
        /// contact that already has an id (when SaveContacts is false) or that saves successfully.
        /// A contact that fails both tests gets no link. A null Contacts returns before the delete,
        /// so the stored links stay as they are. An empty array leaves no links at all.
        /// </summary>
        private void saveReservationContacts()
        {
            int lFirstRow_ContactID = -1;
            SqlConnection myConnection = SdlDB.newConnection();

            if (Contacts == null)
            {
                return;
            }

            try
            {
                myConnection.Open();
                SqlCommand lCmd = new SqlCommand("DELETE FROM SxReservationContacts WHERE Row_ReservationID=" + mRow_ReservationID.ToString(), myConnection);
                lCmd.ExecuteNonQuery();

                if (Contacts != null)
                {
                    for (int lPos = 0; lPos < Contacts.Length; lPos++)
                    {
                        // Because of the short-circuit, save() is skipped for a contact that
                        // already has a positive id while SaveContacts is false.
                        if ((Contacts[lPos].Row_ContactID > 0 && !SaveContacts) || Contacts[lPos].save())
                        {
                            // Only the first contact can set this. If that contact is not linked,
                            // the value stays -1 and UpdateCRSContactID returns without changing
                            // anything.
                            if (lPos == 0) lFirstRow_ContactID = Contacts[lPos].Row_ContactID;
                            SqlCommand MyCommand = new SqlCommand("INSERT INTO SxReservationContacts (Row_ReservationID,Row_ContactID) VALUES (@Row_ReservationID,@Row_ContactID)", myConnection);
                            MyCommand.Parameters.Add("@Row_ReservationID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRow_ReservationID);
                            MyCommand.Parameters.Add("@Row_ContactID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(Contacts[lPos].Row_ContactID);
                            MyCommand.ExecuteNonQuery();
                        }
                    }

                    // CRSContactID is filled only while it is still unset, so later saves do not
                    // move it to a different contact.
                    if (mCRSContactID <= 0)
                    {
                        //Update the CRS ContactID as well!
                        UpdateCRSContactID(lFirstRow_ContactID);
                    }
                }
                myConnection.Close();
            }
            catch (Exception ex)
            {
                myConnection.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not save contacts", ex);
            }
        }

        /// <summary>
        /// Ignores non-positive ids. mCRSContactID is assigned before the update runs, so if the
        /// update throws, the field already holds the new value while the row does not.
        /// </summary>
        public void UpdateCRSContactID(int pRowContactID)
        {
            if (pRowContactID <= 0)
            {
                return;
            }

            SqlConnection myConnection = SdlDB.newConnection();
            try
            {
                mCRSContactID = pRowContactID;
                string lUpdateSQL = "UPDATE SdReservations SET CRSContactID = @CRSContactID WHERE Row_ReservationID = @Row_ReservationID";
                myConnection.Open();

                SqlCommand MyCommand = new SqlCommand(lUpdateSQL, myConnection);
                MyCommand.Parameters.Add("@CRSContactID", System.Data.SqlDbType.Int).Value = mCRSContactID;
                MyCommand.Parameters.Add("@Row_ReservationID", System.Data.SqlDbType.Int).Value = Row_ReservationID;

                MyCommand.ExecuteNonQuery();

                myConnection.Close();
            }
            catch (Exception ex)
            {
                myConnection.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not update ContactID", ex);
            }
        }

        /// <summary>
        /// Returns one rateInfo per SdReservationRates row for this reservation, in whatever order
        /// the query returns them. A null EffectiveDate becomes the current time, and a null Amount
        /// becomes 0.
        /// </summary>
        private ArrayList loadReservationRates()
        {
            SqlDataReader reader;
            SqlConnection myConnection = SdlDB.newConnection();
            rateInfo rateDetails;
            ArrayList rateHistory = new ArrayList();

            try
            {
                string selectSQL = "SELECT EffectiveDate,Amount,AfterTax FROM SdReservationRates WITH (NOLOCK) WHERE Row_ReservationID=" + mRow_ReservationID.ToString();
                myConnection.Open();
                SqlCommand MyCommand = new SqlCommand(selectSQL, myConnection);
                reader = MyCommand.ExecuteReader();
                while (reader.Read())
                {
                    rateDetails = new rateInfo();
                    rateDetails.EffectiveDate = reader.IsDBNull(0) ? DateTime.Now : reader.GetDateTime(0);
                    // A null or true AfterTax puts the amount in AmountAfterTax, and false puts it
                    // in AmountBeforeTax. The other amount keeps its default. For example, Amount
                    // 120 with AfterTax false gives AmountBeforeTax 120.
                    if (reader.IsDBNull(2) || reader.GetBoolean(2)) //2=AfterTax
                        rateDetails.AmountAfterTax = reader.IsDBNull(1) ? 0 : reader.GetDecimal(1);
                    else
                        rateDetails.AmountBeforeTax = reader.IsDBNull(1) ? 0 : reader.GetDecimal(1);

                    rateHistory.Add(rateDetails);
                }
                reader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                myConnection.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load rate details", ex);
            }

            return rateHistory;
        }

        /// <summary>
        /// Skips saving when there are no rate details or when the reservation or venue id is not
        /// positive. On an update, it also skips unless FromPMS() is true or ReservationStatus is
        /// set. Otherwise it deletes the stored rates and inserts every entry again. An insert only
        /// adds rows. Errors are rethrown after logging.
        /// </summary>
        private void saveReservationRates(bool pIsInsert)
        {
            if (mRateDetails == null || mRateDetails.Count == 0 || mRow_ReservationID <= 0 || mVenueID <= 0)
            {
                return;
            }

            if (!pIsInsert && !FromPMS() && String.IsNullOrEmpty(ReservationStatus))
            {
                return;
            }

            try
            {
                using (SqlConnection myConnection = SdlDB.newConnection())
                {
                    myConnection.Open();

                    if (!pIsInsert)
                    {
                        using (SqlCommand MyCommand = new SqlCommand("DELETE FROM SdReservationRates WHERE Row_ReservationID=" + mRow_ReservationID.ToString(), myConnection))
                        {
                            MyCommand.ExecuteNonQuery();
                        }
                    }
                    foreach (rateInfo rateDetails in mRateDetails)
                    {
                        using (SqlCommand MyCommand = new SqlCommand("INSERT INTO SdReservationRates ( Row_ReservationID,VenueID,EffectiveDate,Amount,AfterTax ) VALUES " +
                                              "( " + SdlDB.SQLSetIdParm(mRow_ReservationID) + "," + SdlDB.SQLSetIdParm(mVenueID) + ",@EffectiveDate,@Amount,@AfterTax)", myConnection))
                        {
                            MyCommand.Parameters.Add("@EffectiveDate", System.Data.SqlDbType.DateTime).Value = rateDetails.EffectiveDate.Date;
                            // Only one amount is stored. A positive after-tax amount wins, and the
                            // AfterTax bit records which one was kept. For example, after 110 and
                            // before 100 is stored as (110, true); after 0 and before 100 is
                            // stored as (100, false). loadReservationRates reverses this.
                            MyCommand.Parameters.Add("@Amount", System.Data.SqlDbType.Money).Value = (rateDetails.AmountAfterTax > 0) ? rateDetails.AmountAfterTax : rateDetails.AmountBeforeTax;
                            MyCommand.Parameters.Add("@AfterTax", System.Data.SqlDbType.Bit).Value = (rateDetails.AmountAfterTax > 0);

                            MyCommand.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not save rate details", ex);
            }
        }

        /// <summary>
        /// Appends to mRateDetails, which must already be non-null. Nothing is written to the
        /// database until saveReservationRates runs.
        /// </summary>
        public void addRateDetails(DateTime pEffectiveDate, decimal pAmountAfterTax, decimal pAmountBeforeTax)
        {
            rateInfo lRateDetails = new rateInfo();
            lRateDetails.EffectiveDate = pEffectiveDate;
            lRateDetails.AmountAfterTax = pAmountAfterTax;
            lRateDetails.AmountBeforeTax = pAmountBeforeTax;
            mRateDetails.Add(lRateDetails);
        }

        /// <summary>
        /// Ignores non-positive ids, loads the contact from the database, and appends it through
        /// the overload below.
        /// </summary>
        public void addContact(int row_contactID)
        {
            if (row_contactID <= 0)
            {
                return;
            }

            SdlContact aContact = new SdlContact();
            aContact.load(row_contactID);
            addContact(aContact);
        }

        /// <summary>
        /// Builds a new array one longer with the contact at the end. It does not check for
        /// duplicates, so adding the same id twice gives two entries.
        /// </summary>
        public void addContact(SdlContact contact)
        {
            if (contact == null)
            {
                return;
            }

            SdlContact[] contacts;
            if (mContacts == null)
            {
                contacts = new SdlContact[1];
                contacts[0] = contact;
            }
            else
            {
                contacts = new SdlContact[mContacts.Length + 1];
                for (int pos = 0; pos < mContacts.Length; pos++)
                {
                    contacts[pos] = mContacts[pos];
                }

                contacts[mContacts.Length] = contact;
            }
            mContacts = contacts;
        }

        /// <summary>
        /// Removes every contact whose Row_ContactID matches. For example, ids [5, 7, 5] with 5
        /// removed give a new array of length 3 - 2 = 1 holding [7]. The result is null only when
        /// mContacts was null or was a single matching entry; [5, 5] gives an empty array. An id
        /// that matches nothing gives a same-length copy.
        /// </summary>
        public void removeContact(int row_contactID)
        {
            int idx = 0;
            SdlContact[] contacts;

            if (row_contactID <= 0)
            {
                contacts = null;
            }

            if (mContacts != null)
            {
                if (mContacts.Length == 1 && mContacts[0].Row_ContactID == row_contactID)
                {
                    contacts = null;
                }
                else
                {
                    contacts = new SdlContact[mContacts.Length - Array.FindAll(mContacts, c => c.Row_ContactID == row_contactID).Length];
                    for (int pos = 0; pos < mContacts.Length; pos++)
                    {
                        if (mContacts[pos].Row_ContactID != row_contactID)
                        {
                            contacts[idx] = mContacts[pos];
                            idx++;
                        }
                    }
                }
            }
            else
            {
                contacts = null;
            }
            mContacts = contacts;
        }

        /// <summary>
        /// Sets the array to null rather than an empty array. The next addContact then starts a new
        /// one-element array.
        /// </summary>
        public void clearContacts()
        {
            mContacts = null;
        }

        /// <summary>
        /// Gives the extra the smallest positive CRSChargeNo not yet in use, overwriting any value
        /// the caller set, and then appends it. For example, existing numbers [1, 2, 4] give 3, and
        /// [1, 2, 3] give 4. A null list gives 1.
        /// </summary>
        public void AddExtraProduct(SdlExtraProduct pExtraProduct)
        {
            if (pExtraProduct == null)
            {
                return;
            }

            //Work out the Highest Charge No...
            pExtraProduct.CRSChargeNo = 1;
            SdlExtraProduct[] lExtraProduct;
            if (mExtraProducts != null)
            {
                bool lFound = false;
                // Only the numbers 1 to Length are tried. With n extras, at least one of the
                // numbers 1 to n + 1 is always free.
                for (int pPos = 1; pPos <= mExtraProducts.Length; pPos++)
                {
                    bool lFoundChargeNo = false;
                    for (int pPos2 = 0; pPos2 < mExtraProducts.Length; pPos2++)
                    {
                        if (mExtraProducts[pPos2].CRSChargeNo == pPos)
                        {
                            lFoundChargeNo = true;
                            break;
                        }
                    }
                    if (!lFoundChargeNo)
                    {
                        lFound = true;
                        pExtraProduct.CRSChargeNo = pPos;
                        break;
                    }
                }

                // Reached only when 1 to n are all taken, so n + 1 is the smallest free number.
                if (!lFound)
                {
                    //Highest Charge No is mExtraProduct.Length + 1;
                    pExtraProduct.CRSChargeNo = mExtraProducts.Length + 1;
                }
            }

            if (mExtraProducts == null)
            {
                lExtraProduct = new SdlExtraProduct[1];
                lExtraProduct[0] = pExtraProduct;
            }
            else
            {
                lExtraProduct = new SdlExtraProduct[mExtraProducts.Length + 1];
                for (int pos = 0; pos < mExtraProducts.Length; pos++)
                {
                    lExtraProduct[pos] = mExtraProducts[pos];
                }

                lExtraProduct[mExtraProducts.Length] = pExtraProduct;
            }

            mExtraProducts = lExtraProduct;
        }

        /// <summary>
        /// Builds an array exactly one shorter, copying every extra whose charge number differs. A
        /// one-element list becomes null whatever its charge number is, and a null list stays null.
        /// </summary>
        public void RemoveExtraProduct(int pCRSChargeNo)
        {
            int lIdx = 0;
            SdlExtraProduct[] lExtraProduct;


            if (mExtraProducts == null)
            {
                lExtraProduct = null;
            }
            else if (mExtraProducts.Length == 1)
            {
                lExtraProduct = null;
            }
            else
            {
                lExtraProduct = new SdlExtraProduct[mExtraProducts.Length - 1];
                for (int pPos = 0; pPos < mExtraProducts.Length; pPos++)
                {
                    if (mExtraProducts[pPos].CRSChargeNo != pCRSChargeNo)
                    {
                        lExtraProduct[lIdx] = mExtraProducts[pPos];
                        lIdx++;
                    }
                }
            }

            mExtraProducts = lExtraProduct;
        }

        /// <summary>
        /// Deletes, for the venue, only the reservations with WebUpdated true, together with their
        /// contact links, transactions and rates. Returns true without doing anything for a
        /// negative venue id. Errors are logged and return false, and any deletes that ran before
        /// the error stay done.
        /// </summary>
        public static bool deleteAllReservations(int venueID)
        {
            SqlConnection lCon = SdlDB.newConnection();
            try
            {
                if (venueID >= 0)
                {
                    lCon.Open();
                    // The child tables are cleared first because their subqueries look up
                    // reservation ids in SdReservations. If the reservations were deleted first,
                    // these subqueries would find no rows.
                    new SqlCommand("DELETE FROM SxReservationContacts WHERE Row_ReservationID IN (SELECT Row_ReservationID FROM SdReservations R WHERE R.VenueID = " + venueID.ToString() + " AND R.WebUpdated = " + SdlDB.SQLBoolean(true) + ")", lCon).ExecuteNonQuery();
                    new SqlCommand("DELETE FROM SdTransactions WHERE VenueID = " + venueID.ToString() + " AND Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R WHERE R.VenueID = " + venueID.ToString() + " AND R.WebUpdated = " + SdlDB.SQLBoolean(true) + ")", lCon).ExecuteNonQuery();
                    new SqlCommand("DELETE FROM SdReservationRates WHERE Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R WHERE R.VenueID = " + venueID.ToString() + " AND R.WebUpdated = " + SdlDB.SQLBoolean(true) + ")", lCon).ExecuteNonQuery();
                    new SqlCommand("DELETE FROM SdReservations WHERE VenueID = " + venueID.ToString() + " AND WebUpdated = " + SdlDB.SQLBoolean(true), lCon).ExecuteNonQuery();
                    lCon.Close();
                }
            }
            catch (Exception ex)
            {
                if (lCon.State == System.Data.ConnectionState.Open)
                {
                    lCon.Close();
                }
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                return false;
            }
            return true;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so reference-type fields such as the contact and
        /// extra-product arrays are shared. addContact or AddExtraProduct on either copy assigns a
        /// new array to that copy only.
        /// </summary>
        public SdlReservation Clone()
        {
            return (SdlReservation)MemberwiseClone();
        }

        public static int GetRow_ReservationIDFromRoomReservationID(int pVenueID, SdlDB.ChannelID pChannel, string pRoomReservationID, string pWebResNum = "")
        {
            int lRow_ReservationID = -1;
            SqlDataReader reader;
            SqlConnection lCon = SdlDB.newConnection();

            try
            {
                lCon.Open();

                SqlCommand lCmd = new SqlCommand("SELECT Row_ReservationID FROM SdReservations WITH (NOLOCK) WHERE VenueID = " + pVenueID.ToString() + " AND ChannelID = " + ((int)pChannel).ToString() + " AND RoomReservationID = @RoomReservationID" + (string.IsNullOrEmpty(pWebResNum) ? "" : " AND WebResNumber=@WebResNumber"), lCon);
                lCmd.Parameters.Add("@RoomReservationID", System.Data.SqlDbType.VarChar).Value = pRoomReservationID ?? "";
                lCmd.Parameters.Add("@WebResNumber", System.Data.SqlDbType.VarChar).Value = pWebResNum ?? "";

                reader = lCmd.ExecuteReader();
                if (reader.Read())
                {
                    lRow_ReservationID = SdlDB.SQLGetId(reader, 0);
                }
                reader.Close();
                lCon.Close();
            }
            catch (Exception ex)
            {
                lCon.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation with RoomResID(" + pRoomReservationID + ")'s" + (string.IsNullOrEmpty(pWebResNum) ? "" : " and WebResNumber(" + pWebResNum + ")'s") + " details...", ex);
            }

            return lRow_ReservationID;
        }

        /// <summary>
        /// Like the lookup above, but it matches ReservationID as a quoted string and always
        /// requires WebResNumber to match. A null web number is sent as an empty string.
        /// </summary>
        public static int GetRow_ReservationIDFromReservationID(int pVenueID, SdlDB.ChannelID pChannel, int pReservationID, string pWebResNum)
        {
            int lRow_ReservationID = -1;
            SqlDataReader reader;
            SqlConnection lCon = SdlDB.newConnection();

            try
            {
                lCon.Open();

                SqlCommand lCmd = new SqlCommand("SELECT Row_ReservationID FROM SdReservations WITH (NOLOCK) WHERE VenueID = " + pVenueID.ToString() + " AND ChannelID = " + ((int)pChannel).ToString() + " AND ReservationID = '" + pReservationID.ToString() + "' AND WebResNumber=@WebResNumber", lCon);
                lCmd.Parameters.Add("@WebResNumber", System.Data.SqlDbType.VarChar).Value = pWebResNum ?? "";

                reader = lCmd.ExecuteReader();
                if (reader.Read())
                {
                    lRow_ReservationID = SdlDB.SQLGetId(reader, 0);
                }
                reader.Close();
                lCon.Close();
            }
            catch (Exception ex)
            {
                lCon.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation with ReservationID(" + pReservationID.ToString() + ")'s and WebResNumber(" + pWebResNum + ")'s details...", ex);
            }

            return lRow_ReservationID;
        }

        #endregion Methods


    }
}
