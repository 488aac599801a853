/*
 * Records, per reservation, which documents have gone out: deposit invoice, confirmation, eGuest
 * sent and received, and the auto-cancel warning, each as a flag with a timestamp. The constructor
 * loads the existing row for a reservation. Save inserts a new row when none was loaded and
 * otherwise updates the row for that reservation. The static Set methods wrap that cycle: load,
 * set one flag and its date to now, then save. Load and Save log to the venue log and rethrow, so
 * callers must handle failures.
 */
using System;
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public class ReservationDocuments
    {
        #region Declarations

        /// <summary>
        /// Stays -1 until Load finds a row; Save uses it only to choose between INSERT and UPDATE.
        /// </summary>
        private int mReservationDocumentsID;
        /// <summary>
        /// Key used by Load's WHERE clause and by Save's UPDATE.
        /// </summary>
        private int mReservationID;
        private bool mDepositInvoiceSent;
        /// <summary>
        /// Each date pairs with the flag above it and starts as the construction time, so a date
        /// only means something when its flag is true.
        /// </summary>
        private DateTime mDepositInvoiceDateSent;
        private bool mConfirmationSent;
        private DateTime mConfirmationDateSent;
        private bool meGuestSent;
        private DateTime meGuestDateSent;
        private bool meGuestRecieved;
        private DateTime meGuestDateRecieved;
        private bool mAutoCancelWarningSent;
        private DateTime mAutoCancelWarningDateSent;

        public int ReservationDocumentsID
        {
            get { return mReservationDocumentsID; }
            set { mReservationDocumentsID = value; }
        }

        public int ReservationID
        {
            get { return mReservationID; }
            set { mReservationID = value; }
        }

        public bool DepositInvoiceSent
        {
            get { return mDepositInvoiceSent; }
            set { mDepositInvoiceSent = value; }
        }

        public DateTime DepositInvoiceDateSent
        {
            get { return mDepositInvoiceDateSent; }
            set { mDepositInvoiceDateSent = value; }
        }

        public bool ConfirmationSent
        {
            get { return mConfirmationSent; }
            set { mConfirmationSent = value; }
        }

        public DateTime ConfirmationDateSent
        {
            get { return mConfirmationDateSent; }
            set { mConfirmationDateSent = value; }
        }

        public bool eGuestSent
        {
            get { return meGuestSent; }
            set { meGuestSent = value; }
        }

        public DateTime eGuestDateSent
        {
            get { return meGuestDateSent; }
            set { meGuestDateSent = value; }
        }

        public bool eGuestRecieved
        {
            get { return meGuestRecieved; }
            set { meGuestRecieved = value; }
        }

        public DateTime eGuestDateRecieved
        {
            get { return meGuestDateRecieved; }
            set { meGuestDateRecieved = value; }
        }

        public bool AutoCancelWarningSent
        {
            get { return mAutoCancelWarningSent; }
            set { mAutoCancelWarningSent = value; }
        }

        public DateTime AutoCancelWarningDateSent
        {
            get { return mAutoCancelWarningDateSent; }
            set { mAutoCancelWarningDateSent = value; }
        }
        #endregion

        #region Constructor

        public ReservationDocuments(int pReservationID)
        {
            initialise();
            // An ID of zero or less skips the load and leaves ReservationID at -1 from initialise,
            // so a later Save inserts a row with that value.
            if (pReservationID > 0)
            {
                // Set before Load so the object still carries the reservation when no row exists
                // yet; Save then inserts a new row for it.
                mReservationID = pReservationID;
                Load(pReservationID);
            }
        }

        #endregion

        /// <summary>
        /// Puts the object in its unsaved state; the constructor runs this before any load, so
        /// every field has a value even when no row is found.
        /// </summary>
        private void initialise()
        {
            mReservationDocumentsID = -1;
            mReservationID = -1;
            mDepositInvoiceSent = false;
            mDepositInvoiceDateSent = DateTime.Now;
            mConfirmationSent = false;
            mConfirmationDateSent = DateTime.Now;
            meGuestSent = false;
            meGuestDateSent = DateTime.Now;
            meGuestRecieved = false;
            meGuestDateRecieved = DateTime.Now;
            mAutoCancelWarningSent = false;
            mAutoCancelWarningDateSent = DateTime.Now;
        }

        public void Load(int pReservationID)
        {
            try
            {
                // NOLOCK is a SQL Server hint to read without taking shared locks. The ID is an
                // int and is concatenated as plain digits.
                string strSQL = "SELECT ReservationDocumentsID, ReservationID, DepositInvoiceSent, DepositInvoiceDateSent, ConfirmationSent, ConfirmationDateSent, eGuestSent, eGuestDateSent, eGuestRecieved, eGuestDateRecieved, AutoCancelWarningSent, AutoCancelWarningDateSent FROM ReservationDocuments (NOLOCK) WHERE ReservationID=" + pReservationID.ToString();

                using (IDatabase objDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    objDatabase.CreateCommand(strSQL);
                    using (var objDR = objDatabase.ExecuteReader())
                    {
                        // Only the first matching row is read; with none, the fields keep their
                        // current values.
                        if (objDR.Read())
                        {
                            mReservationDocumentsID = objDatabase.SQLGetId(objDR, 0);
                            mReservationID = objDatabase.SQLGetId(objDR, 1);
                            mDepositInvoiceSent = objDatabase.SQLGetBoolean(objDR, 2);
                            mDepositInvoiceDateSent = objDatabase.SQLGetDateTime(objDR, 3);
                            mConfirmationSent = objDatabase.SQLGetBoolean(objDR, 4);
                            mConfirmationDateSent = objDatabase.SQLGetDateTime(objDR, 5);
                            meGuestSent = objDatabase.SQLGetBoolean(objDR, 6);
                            meGuestDateSent = objDatabase.SQLGetDateTime(objDR, 7);
                            meGuestRecieved = objDatabase.SQLGetBoolean(objDR, 8);
                            meGuestDateRecieved = objDatabase.SQLGetDateTime(objDR, 9);
                            mAutoCancelWarningSent = objDatabase.SQLGetBoolean(objDR, 10);
                            mAutoCancelWarningDateSent = objDatabase.SQLGetDateTime(objDR, 11);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs both the reservation ID and the exception, then rethrows with the original
                // as the inner exception.
                Utils.WriteLog("ERROR in ReservationDocuments - Load ReservationID: " + pReservationID.ToString(), Utils.LogType.Venue);
                Utils.WriteLog(ex, Utils.LogType.Venue);
                throw new Exception("Error loading allocations", ex);
            }
        }

        public bool Save()
        {
            bool success = false;

            string strSQL = "";

            // Chosen only from mReservationDocumentsID, which only Load sets, from an existing
            // row.
            if (mReservationDocumentsID <= 0)
            {
                strSQL = "INSERT INTO ReservationDocuments ( ReservationID, DepositInvoiceSent, DepositInvoiceDateSent, ConfirmationSent, ConfirmationDateSent, eGuestSent, eGuestDateSent, eGuestRecieved, eGuestDateRecieved, AutoCancelWarningSent, AutoCancelWarningDateSent) VALUES ( @ReservationID,@DepositInvoiceSent,@DepositInvoiceDateSent,@ConfirmationSent,@ConfirmationDateSent,@eGuestSent,@eGuestDateSent,@eGuestRecieved,@eGuestDateRecieved,@AutoCancelWarningSent,@AutoCancelWarningDateSent)";
            }
            else
            {
                // The update targets every row for the reservation rather than the row's own ID,
                // and leaves ReservationID unchanged.
                strSQL = "UPDATE ReservationDocuments SET  DepositInvoiceSent=@DepositInvoiceSent,DepositInvoiceDateSent=@DepositInvoiceDateSent,ConfirmationSent=@ConfirmationSent,ConfirmationDateSent=@ConfirmationDateSent,eGuestSent=@eGuestSent,eGuestDateSent=@eGuestDateSent,eGuestRecieved=@eGuestRecieved,eGuestDateRecieved=@eGuestDateRecieved,AutoCancelWarningSent=@AutoCancelWarningSent,AutoCancelWarningDateSent=@AutoCancelWarningDateSent WHERE ReservationID=" + mReservationID.ToString();
            }

            try
            {
                using (IDatabase objDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    objDatabase.CreateCommand(strSQL);
                    objDatabase.AddParameter("@ReservationID", System.Data.DbType.Int32, mReservationID, System.Data.ParameterDirection.Input);
                    objDatabase.AddParameter("@DepositInvoiceSent", System.Data.DbType.Boolean, mDepositInvoiceSent, System.Data.ParameterDirection.Input);
                    objDatabase.AddParameter("@DepositInvoiceDateSent", System.Data.DbType.DateTime, SBase.Utils.SQLSetDateTimeParm(mDepositInvoiceDateSent), System.Data.ParameterDirection.Input);
                    objDatabase.AddParameter("@ConfirmationSent", System.Data.DbType.Boolean, mConfirmationSent, System.Data.ParameterDirection.Input);
                    objDatabase.AddParameter("@ConfirmationDateSent", System.Data.DbType.DateTime, SBase.Utils.SQLSetDateTimeParm(mConfirmationDateSent), System.Data.ParameterDirection.Input);
                    objDatabase.AddParameter("@eGuestSent", System.Data.DbType.Boolean, meGuestSent, System.Data.ParameterDirection.Input);
                    objDatabase.AddParameter("@eGuestDateSent", System.Data.DbType.DateTime, SBase.Utils.SQLSetDateTimeParm(meGuestDateSent), System.Data.ParameterDirection.Input);
                    objDatabase.AddParameter("@eGuestRecieved", System.Data.DbType.Boolean, meGuestRecieved, System.Data.ParameterDirection.Input);
                    objDatabase.AddParameter("@eGuestDateRecieved", System.Data.DbType.DateTime, SBase.Utils.SQLSetDateTimeParm(meGuestDateRecieved), System.Data.ParameterDirection.Input);
                    objDatabase.AddParameter("@AutoCancelWarningSent", System.Data.DbType.Boolean, mAutoCancelWarningSent, System.Data.ParameterDirection.Input);
                    objDatabase.AddParameter("@AutoCancelWarningDateSent", System.Data.DbType.DateTime, SBase.Utils.SQLSetDateTimeParm(mAutoCancelWarningDateSent), System.Data.ParameterDirection.Input);
                    // True when the statement affected at least one row; a zero row count returns
                    // false rather than throwing.
                    success = objDatabase.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog("ERROR in ReservationDocuments - Save ReservationDocumentsID: " + mReservationDocumentsID.ToString(), Utils.LogType.Venue);
                Utils.WriteLog(ex, Utils.LogType.Venue);
                // The original exception is folded into the message text rather than attached as
                // InnerException.
                throw new Exception("Error saving ReservationDocuments sent details" + ex);
            }

            return success;
        }

        #region Static Functions

        /// <summary>
        /// Each Set helper reads the current row first, so the other flags and dates are written
        /// back unchanged. The result is Save's affected-row check.
        /// </summary>
        public static bool SetEGuestSent(int pReservationID)
        {
            ReservationDocuments documents = new ReservationDocuments(pReservationID);
            documents.eGuestSent = true;
            documents.eGuestDateSent = DateTime.Now;
            // When the reservation has no row yet, Save inserts here, so the first call creates
            // the record.
            return documents.Save();
        }


        public static bool SetEGuestRecieved(int pReservationID)
        {
            ReservationDocuments documents = new ReservationDocuments(pReservationID);
            documents.eGuestRecieved = true;
            documents.eGuestDateRecieved = DateTime.Now;
            return documents.Save();
        }

        public static bool SetAutoCancelSent(int pReservationID)
        {
            ReservationDocuments documents = new ReservationDocuments(pReservationID);
            documents.AutoCancelWarningSent = true;
            documents.AutoCancelWarningDateSent = DateTime.Now;
            return documents.Save();
        }

        public static bool SetDepositInvoiceSent(int pReservationID)
        {
            ReservationDocuments documents = new ReservationDocuments(pReservationID);
            documents.DepositInvoiceSent = true;
            documents.DepositInvoiceDateSent = DateTime.Now;
            return documents.Save();
        }

        /// <summary>
        /// Passing false clears the confirmation flag; the date is still set to now.
        /// </summary>
        public static bool SetConfirmationSent(int pReservationID, bool pSent = true)
        {
            ReservationDocuments documents = new ReservationDocuments(pReservationID);
            documents.ConfirmationSent = pSent;
            documents.ConfirmationDateSent = DateTime.Now;
            return documents.Save();
        }

        #endregion
    }
}
