/*
 * Handles the checkout side of reservations: finding reservations ready to check out and recording
 * a checkout. Search and GetDepartures each run one SQL query for reservation IDs in status 2 that
 * are active, not no-shows and linked to a contact, then build an SdhReservation per ID. Save is
 * an instance method that runs after its properties are set: it may first update the contact's
 * email address, then sets the reservation to status 4 with the remarks. Errors are logged and
 * rethrown wrapped in a general Exception.
 */
using DatabaseHandlers;
using SBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;


namespace BelraBex
{
    public class SdhReservationCheckOut
    {
        public Boolean Saved { get; set; }
        public int ContactID { get; set; }
        public String Remarks { get; set; }
        public String EmailAddress { get; set; }
        public int ReservationID { get; set; }
        /// <summary>
        /// Saved starts true, so skipping the email update still lets the reservation update run.
        /// If the email update touches zero rows, Saved becomes false and the reservation is left
        /// unchanged. A ReservationID of zero or less returns false. Failures throw rather than
        /// return false.
        /// </summary>
        public Boolean Save()
        {
            this.Saved = true;
            try
            {
                string lSQL;
                using (DatabaseInterface.IDatabase lDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    // The email is written only when it is non-empty and ContactID is above zero
                    // and not 1.
                    if (String.IsNullOrEmpty(EmailAddress) == false && this.ContactID > 0 && this.ContactID != 1)
                    {
                        lSQL = "UPDATE " + SdlCache.GetSharedTableName("SdContacts") + " SET EmailAddress=@EmailAddress WHERE ContactID=@ContactID";
                        lDatabase.CreateCommand(lSQL, null);
                        lDatabase.AddParameter("@EmailAddress", DbType.String, Tables.SQLStringParm("SdContacts", "EmailAddress", this.EmailAddress, true), ParameterDirection.Input);
                        lDatabase.AddParameter("@ContactID", DbType.Int32, Utils.SQLSetIdParm(this.ContactID), ParameterDirection.Input);
                        this.Saved = lDatabase.ExecuteNonQuery() > 0;
                    }
                    if (this.Saved)
                    {
                        if (this.ReservationID > 0)
                        {                            
                            // This table name is used as written, while the contacts table name
                            // comes from SdlCache.GetSharedTableName.
                            lSQL = "UPDATE SdReservations SET ReservationStatusID = @ReservationStatusID ,Remarks=@Remarks WHERE ReservationID=@ReservationID";
                            lDatabase.CreateCommand(lSQL, null);
                            lDatabase.AddParameter("@Remarks", DbType.String, this.Remarks, ParameterDirection.Input);
                            lDatabase.AddParameter("@ReservationID", DbType.Int32, Utils.SQLSetIdParm(this.ReservationID), ParameterDirection.Input);
                            // Status 4 is fixed here, and the remarks overwrite the stored ones,
                            // so a null Remarks is passed straight to the database.
                            lDatabase.AddParameter("@ReservationStatusID", DbType.Int32, 4, ParameterDirection.Input);
                            this.Saved = lDatabase.ExecuteNonQuery() > 0;
                        }
                        else
                        {
                            this.Saved = false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e,Utils.LogType.Exception);
                throw new Exception("Error while checking out !", e);
            }
            return this.Saved;
        }

        /// <summary>
        /// pSearchString is tried as a folio number, a room name and a web reference all at once,
        /// and pLastName must match a linked contact's last name exactly. Both are dereferenced
        /// before the try block, so a null argument throws without being logged.
        /// </summary>
        public static List<SdhReservation> Search(string pSearchString, string pLastName)
        {
            string lSQL;
            List<SdhReservation> lReservations = new List<SdhReservation>();
            List<int> rid=new List<int>();
            Structs.ReservationCheckInOutSearchStruct lSearchStruct;
            lSearchStruct = new Structs.ReservationCheckInOutSearchStruct();
            int lNumber = -1;
            // A non-numeric search string such as "A12" gives -1, while "1005" gives folio 1005
            // and is also used as the room name and web reference.
            lSearchStruct.FolioNumber = int.TryParse(pSearchString, out lNumber) ? lNumber : -1;
            lSearchStruct.RoomNumber = pSearchString.ToString().Trim();
            lSearchStruct.WebReference = pSearchString.ToString().Trim();
            lSearchStruct.GuestLastName = pLastName.ToString().Trim();
            try
            {
                lSQL = "SELECT  ReservationID FROM SdReservations";
                // The DATEADD/DATEDIFF pair cuts GETDATE() to midnight, so at 15:30 the limit is
                // 00:00 of the same day. Departures up to and including that instant qualify,
                // along with any earlier ones.
                lSQL = lSQL + " WHERE (ReservationID=@ReservationID OR Group_ReservationID=@ReservationID OR ProductID = (SELECT ProductID FROM SdlProducts WHERE Name=@ProductID) OR WebResNumber=@WebResNumber) AND IsActive=@IsActive AND NoShow=@NoShow AND ReservationStatusID = @ReservationStatusID AND DateDepart <= (DATEADD(day, DATEDIFF(day, 0, GETDATE()), 0)) AND SdReservations.ReservationID IN (SELECT DISTINCT(ResCont.ReservationID) FROM SxReservationContacts AS ResCont INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " AS Contacts ON Contacts.ContactID = ResCont.ContactID WHERE ResCont.ReservationID=SdReservations.ReservationID AND Contacts.Lastname = @LastName)";
                using (DatabaseInterface.IDatabase lDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    
                    lDatabase.CreateCommand(lSQL, null);
                    // The folio number is compared with both ReservationID and
                    // Group_ReservationID, so a group's master number also finds its member
                    // reservations.
                    lDatabase.AddParameter("@ReservationID", DbType.Int32, Utils.SQLSetIdParm(lSearchStruct.FolioNumber), ParameterDirection.Input);
                    lDatabase.AddParameter("@ProductID", DbType.String, lSearchStruct.RoomNumber, ParameterDirection.Input);
                    lDatabase.AddParameter("@WebResNumber", DbType.String, lSearchStruct.WebReference, ParameterDirection.Input);
                    lDatabase.AddParameter("@IsActive", DbType.String, DatabaseHandler.SQLBoolean(true), ParameterDirection.Input);
                    lDatabase.AddParameter("@NoShow", DbType.String, DatabaseHandler.SQLBoolean(false), ParameterDirection.Input);
                    lDatabase.AddParameter("@ReservationStatusID", DbType.Int32, 2, ParameterDirection.Input);
                    lDatabase.AddParameter("@LastName", DbType.String, lSearchStruct.GuestLastName, ParameterDirection.Input);
                    using (DbDataReader lReader = lDatabase.ExecuteReader())
                    {
                        while (lReader.Read())
                        {                            
                            rid.Add(lReader.GetInt32(0));
                        }
                    }
                }
                // All IDs are collected first and the database handle is disposed before any
                // SdhReservation is constructed, so no reader is open while the constructors run.
                if (rid.Count > 0)
                {
                    SdhReservation lRes;
                    foreach (int p in rid)
                    {
                        lRes = new SdhReservation(p);
                        lReservations.Add(lRes);
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog("Error while Searching Reservations for Check Out App ! \n" + e, Utils.LogType.Exception);
                throw new Exception("Error while Searching Reservations for Check Out App !", e);
            }
            return lReservations;
        }
        /// <summary>
        /// Returns reservations in status 2 whose DateDepart equals pDate, with no cut to midnight.
        /// pDate's time part therefore has to match the stored value exactly. An empty list means
        /// no matches.
        /// </summary>
        public static List<SdhReservation> GetDepartures(DateTime pDate)
        {
            string lSQL;
            List<SdhReservation> lReservations = new List<SdhReservation>();
            try
            {
                // The subquery has no name filter, so it only requires at least one linked contact
                // row.
                lSQL = "SELECT  ReservationID FROM SdReservations WHERE DateDepart=@Date AND IsActive=@IsActive AND NoShow=@NoShow AND ReservationStatusID = @ReservationStatusID AND SdReservations.ReservationID IN (SELECT DISTINCT(ResCont.ReservationID) FROM SxReservationContacts AS ResCont INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " AS Contacts ON Contacts.ContactID = ResCont.ContactID WHERE ResCont.ReservationID=SdReservations.ReservationID)";
                using (DatabaseInterface.IDatabase lDatabase = DatabaseHandler.GetDatabaseHandler())
                {

                    lDatabase.CreateCommand(lSQL, null);
                    lDatabase.AddParameter("@Date", DbType.DateTime, pDate, ParameterDirection.Input);                    
                    lDatabase.AddParameter("@IsActive", DbType.String, DatabaseHandler.SQLBoolean(true), ParameterDirection.Input);
                    lDatabase.AddParameter("@NoShow", DbType.String, DatabaseHandler.SQLBoolean(false), ParameterDirection.Input);
                    lDatabase.AddParameter("@ReservationStatusID", DbType.Int32, 2, ParameterDirection.Input);
                    using (DbDataReader lReader = lDatabase.ExecuteReader())
                    {
                        // With no rows the list stays empty. Each SdhReservation is built while
                        // the reader is still open, unlike in Search.
                        if (lReader != null && lReader.HasRows)
                        {
                            while (lReader.Read())
                            {
                                lReservations.Add(new SdhReservation(lReader.GetInt32(0)));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The full exception text goes into the log message, and the wrapped exception
                // keeps the original as its inner exception.
                Utils.WriteLog("Error while Loading Departure Reservations for Check Out App ! \n" + e, Utils.LogType.Exception);
                throw new Exception("Error while Loading Departure Reservations for Check Out App !", e);
            }
            return lReservations;
        }
    }
}
