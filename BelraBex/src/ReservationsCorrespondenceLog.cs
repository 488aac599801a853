/*
 * Records which documents were sent to which email addresses for a reservation, and reads those
 * records back. AddCorrospondenceLog inserts one row per address into
 * SdReservationCorrespondenceLog, with an ID from SdlSequence, the sender's name looked up from
 * the cache and the current time. GetCorrespondenceLogList loads every row of one reservation into
 * instances of this class. An instance only carries values and has no save or load of its own; its
 * list form and text form of the addresses are filled separately.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;

using System.Linq;

using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// Data holder for one row of SdReservationCorrespondenceLog, keeping the address column both
    /// as a list and as raw text.
    /// </summary>
    public class ReservationsCorrespondenceLog
    {
        #region variables
        private int mLogEntryID;
        private int mReservationID;
        private int mUserID;
        private string mUserName;
        private string mDocumentName;
        /// <summary>
        /// Addresses split from the stored column; this list starts empty and
        /// GetCorrespondenceLogList only adds to it.
        /// </summary>
        private List<string> mSentToEmail;
        /// <summary>
        /// 1 and 2 are the only values that get a MethodStr label, Manual and Automatic.
        /// </summary>
        private int mMethod;
        private string mEmailBody;
        private DateTime mSentDate;
        /// <summary>
        /// The address column exactly as stored, kept alongside its split form in mSentToEmail.
        /// </summary>
        private string mSentToEmailStr;
        private string mMethodStr;
        #endregion

        #region Properties
        public int LogEntryID
        {
            get { return mLogEntryID; }
            set { mLogEntryID = value; }
        }

        public int ReservationID
        {
            get { return mReservationID; }
            set { mReservationID = value; }
        }
        public int UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
        public string UserName
        {
            get { return mUserName; }
            set { mUserName = value; }
        }
        public string DocumentName
        {
            get { return mDocumentName; }
            set { mDocumentName = value; }
        }
        public List<string> SentToEmail
        {
            get { return mSentToEmail; }
            set { mSentToEmail = value; }
        }
        public int Method
        {
            get { return mMethod; }
            set { mMethod = value; }
        }
        public string EmailBody
        {
            get { return mEmailBody; }
            set { mEmailBody = value; }
        }
        public DateTime SentDate
        {
            get { return mSentDate; }
            set { mSentDate = value; }
        }
        public string SentToEmailStr
        {
            get { return mSentToEmailStr; }
            set { mSentToEmailStr= value; }
        }

        public string MethodStr
        {
            get { return mMethodStr; }
            set { mMethodStr = value; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Defaults before any data is read: IDs of -1 mark a row not yet loaded, Method starts at
        /// 1 and SentDate at the moment of construction.
        /// </summary>
        private void initialise()
        {
            mLogEntryID = -1;
            mReservationID = -1;
            mUserID = -1;
            mUserName = "";
            mDocumentName = "";
            mSentToEmail = new List<string>();
            mMethod = 1;
            mEmailBody = "";
            mSentDate = DateTime.Now;
            mSentToEmailStr = "";
            mMethodStr = "";
        }
        public ReservationsCorrespondenceLog()
        {

            initialise();
        }
        #endregion

        /// <summary>
        /// Nothing is written and no error is raised when the reservation ID is zero or below, or
        /// when the address list is null or empty.
        /// </summary>
        public static void AddCorrospondenceLog(int pReservationID, int pUserID,string pDocName,Enums.CorrespondenceMethod pMethod, string pEmailBody,List<string> pEmails)
        {
            string vSql = "";
            if (pReservationID <= 0) { return ; }
            if (pEmails == null || pEmails.Count <= 0) { return ; }
            // The user's name is looked up once and copied into every row, so the rows keep the
            // name as it was when they were written.
            string vUserName = GarletorCache.GetUserFirstLastName(pUserID);



            try
            {
                using (IDatabase vDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    // Each address gets its own row and its own sequence ID; sending one document
                    // to three addresses writes three rows that share the reservation, user,
                    // document, method and body.
                    foreach (string email in pEmails)
                    {
                        // Text values are placed in the SQL through SBase.Utils.SQLString, and
                        // only SentDate is passed as a parameter.
                        vSql = "INSERT INTO SdReservationCorrespondenceLog ( LogEntryID" +
                                                                            ",ReservationID" +
                                                                            ",UserID" +
                                                                            ",UserName" +
                                                                            ",DocumentName" +
                                                                            ",SentToEmail" +
                                                                            ",Method" +
                                                                            ",EmailBody" +
                                                                            ",SentDate" +
                    ") " +
                    "VALUES (" + SdlSequence.GetNextValue("SdReservationCorrespondenceLog") +
                    "," + pReservationID +
                    "," + pUserID +
                    "," + SBase.Utils.SQLString(vUserName, false) +
                    "," + SBase.Utils.SQLString(pDocName, false) + "" +
                    "," + SBase.Utils.SQLString(email, false) + "" +
                    "," + ((int)pMethod) +
                    "," + SBase.Utils.SQLString(pEmailBody, false) + "" +
                    ",@SentDate" +
                    ")";


                        vDatabase.CreateCommand(vSql, null);
                        // SentDate is taken anew for each insert, so the rows from one call can
                        // differ by the time the loop takes.
                        vDatabase.AddParameter("@SentDate", DbType.DateTime, DateTime.Now, ParameterDirection.Input);

                        vDatabase.ExecuteNonQuery();
                    }
                }

            }
            catch (Exception vException)
            {
                // The failure is written to the log and then rethrown wrapped, so callers still
                // see it.
                SBase.Utils.WriteLog("Error adding reservation corrrespondence log :" + vException, SBase.Utils.LogType.Error);
                throw new Exception("Error adding reservation corrrespondence log", vException);
            }

        }

        /// <summary>
        /// Returns the rows of one reservation in whatever order the database gives, since the
        /// query has no ORDER BY, or an empty list when there are none.
        /// </summary>
        public static List<ReservationsCorrespondenceLog> GetCorrespondenceLogList(int pReservationID)
        {
            string vSql;
            List<ReservationsCorrespondenceLog> vListOut=new List<ReservationsCorrespondenceLog>();
            
            try
            {


                vSql = "SELECT LogEntryID" +
                                ",ReservationID" +
                                ",UserID" +
                                ",UserName" +
                                ",DocumentName" +
                                ",SentToEmail" +
                                ",Method" +
                                ",EmailBody" +
                                ",SentDate " +
                    "FROM SdReservationCorrespondenceLog WHERE ReservationID =" + pReservationID;
                using (IDatabase vDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    vDatabase.CreateCommand(vSql, null);
                    using (DbDataReader vReader = vDatabase.ExecuteReader())
                    {
                        while (vReader.Read())
                        {
                            ReservationsCorrespondenceLog vLogEntry = new ReservationsCorrespondenceLog();
                            vLogEntry.LogEntryID = vDatabase.SQLGetId(vReader, 0);
                            vLogEntry.ReservationID = vDatabase.SQLGetId(vReader, 1);
                            vLogEntry.UserID = vDatabase.SQLGetId(vReader, 2);
                            vLogEntry.UserName = vDatabase.SQLGetString(vReader, 3);
                            vLogEntry.DocumentName = vDatabase.SQLGetString(vReader, 4);
                            // The address column is split on commas; a row written by
                            // AddCorrospondenceLog holds one address and gives a one-item list,
                            // and an empty column leaves the list empty.
                            if (!string.IsNullOrEmpty(vDatabase.SQLGetString(vReader, 5)))
                            {
                                foreach (string email in vDatabase.SQLGetString(vReader, 5).Split(','))
                                {
                                    vLogEntry.SentToEmail.Add(email);
                                }
                            }
                            vLogEntry.Method = vDatabase.SQLGetId(vReader, 6);
                            // Methods other than 1 and 2 keep an empty MethodStr.
                            if (vLogEntry.Method == 2) { vLogEntry.MethodStr = "Automatic"; }
                            else if (vLogEntry.Method == 1) { vLogEntry.MethodStr = "Manual"; }
                            vLogEntry.EmailBody = vDatabase.SQLGetString(vReader, 7);
                            // The time of day is dropped, so SentDate comes out as midnight.
                            vLogEntry.SentDate = vDatabase.SQLGetDateTime(vReader, 8).Date;
                            vLogEntry.SentToEmailStr = vDatabase.SQLGetString(vReader, 5);
                            vListOut.Add(vLogEntry);
                        }
                    }
                }

            }
            catch (Exception vException)
            {
                // Logged and rethrown wrapped, as on insert.
                SBase.Utils.WriteLog("Error getting reservation corrrespondence logs :" + vException, SBase.Utils.LogType.Error);
                throw new Exception("Error getting reservation corrrespondence logs", vException);
            }

            return vListOut;
        }

    }
}
