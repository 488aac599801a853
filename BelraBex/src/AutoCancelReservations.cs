/*
 * Reads and saves the auto-cancel settings and runs the auto-cancel job for provisional
 * reservations. DoAutoCancelReservations loads the settings once, then makes two passes over the
 * database. The first pass finds reservations due a warning and sends SMS, email, a
 * BookingComReportType notice and a staff note. The second pass finds reservations whose
 * auto-cancel date is today and cancels them, or emails the manager when payments, invoices or
 * activities block the cancel. Message text comes from the saved templates, with # tokens filled
 * in from the venue and the reservation row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using Base;
using System.Data;
using System.Data.Common;
using LANREVO;
using LanteLio.PMS2EMAIL;
using LanteLio.SdlSMSService;
using NReco.ImageGenerator;
using SBase;
using System.Windows.Forms;

namespace BelraBex
{
    
    /// <summary>
    /// Settings record for the AutoCancelReservations table plus the static job that acts on it;
    /// the fields it fills come from the AutoCancelReservationsClass base class.
    /// </summary>
    public class AutoCancelReservations: BaseClasses.AutoCancelReservationsClass
    {
        #region Load AutoCancelReservations Table
        /// <summary>
        /// Convenience entry used by the job: builds a throwaway instance and returns the snapshot
        /// that Load produces.
        /// </summary>
        public static AutoCancelReservations StaticLoad()
        {
            return new AutoCancelReservations().Load();
        }
        /// <summary>
        /// Copies every row of the settings table into this instance's fields, then returns a
        /// clone; with several rows the last one read wins.
        /// </summary>
        public AutoCancelReservations Load()
        {
            // With zero rows, the caller gets this default instance back and the fields of this
            // are left unchanged.
            AutoCancelReservations objReturn = new AutoCancelReservations();
            try 
            {
                // Column order here must match the reader indices 0 to 11 used below.
                const string SelectSQL = "SELECT " +
                                         "AutoCancelID,ByCreatedDate,WarningSubject,WarningMessage,               " +
                                         "WarningDays,WarningEmail,WarningSMS,                                    " +
                                         "CancelSubject,CancelMessage,CancelDays,CancelEmail,CancelSMS            " +
                                         "FROM AutoCancelReservations                                             ";


                using (IDatabase fnDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    fnDatabase.CreateCommand(SelectSQL, null);
                    using (DbDataReader reader = fnDatabase.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            AutoCancelID = fnDatabase.SQLGetId(reader, 0);
                            ByCreatedDate = fnDatabase.SQLGetBoolean(reader, 1);
                            WarningSubject = fnDatabase.SQLGetString(reader, 2);
                            WarningMessage = fnDatabase.SQLGetString(reader, 3);
                            WarningDays = fnDatabase.SQLGetId(reader, 4);
                            WarningEmail = fnDatabase.SQLGetBoolean(reader, 5);
                            WarningSMS = fnDatabase.SQLGetBoolean(reader, 6);
                            CancelSubject = fnDatabase.SQLGetString(reader, 7);
                            CancelMessage = fnDatabase.SQLGetString(reader, 8);
                            CancelDays = fnDatabase.SQLGetId(reader, 9);
                            CancelEmail = fnDatabase.SQLGetBoolean(reader, 10);
                            CancelSMS = fnDatabase.SQLGetBoolean(reader, 11);
                            // MemberwiseClone gives the caller a separate object holding the
                            // values just read, so later changes to this instance do not show
                            // through the returned one.
                            objReturn = (AutoCancelReservations)this.MemberwiseClone();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any database or conversion failure is rethrown with the table name, keeping the
                // original as the inner exception.
                throw new Exception("AutoCancelReservations : Error in AutoCancelReservations table, could not load data...", ex);
            }
            return objReturn;
        }
        #endregion
        #region Save AutoCancelReservations Table
        /// <summary>
        /// Inserts when AutoCancelID is not positive, otherwise updates the row with that ID;
        /// returns true only when the command reports at least one affected row.
        /// </summary>
        public bool Save()
        {
            string cmdText;

            bool Success = false;
            try
            {
                // The INSERT or UPDATE choice must be made before a new ID is assigned below. Once
                // AutoCancelID is positive, this test would pick UPDATE for a row that does not
                // exist yet, and zero rows would be affected.
                if (this.AutoCancelID <= 0)
                {
                    cmdText = " INSERT INTO AutoCancelReservations (                         " +
                                 " AutoCancelID,ByCreatedDate,WarningSubject,WarningMessage,    " +
                                 " WarningDays,WarningEmail,WarningSMS,CancelSubject,CancelMessage, " +
                                 " CancelDays,CancelEmail,CancelSMS)                            " +
                                 " VALUES                         " +
                                 " (@AutoCancelID,@ByCreatedDate,@WarningSubject,@WarningMessage,@WarningDays,@WarningEmail,@WarningSMS,   " +
                                 " @CancelSubject,@CancelMessage,@CancelDays,@CancelEmail,@CancelSMS)              ";
                }
                else
                {
                    cmdText = " UPDATE AutoCancelReservations SET  " +
                                 " ByCreatedDate=@ByCreatedDate,WarningSubject=@WarningSubject,WarningMessage=@WarningMessage, " +
                                 " WarningDays=@WarningDays,WarningEmail=@WarningEmail,WarningSMS=@WarningSMS, " +
                                 " CancelSubject=@CancelSubject,CancelMessage=@CancelMessage,CancelDays=@CancelDays, " +
                                 " CancelEmail=@CancelEmail,CancelSMS=@CancelSMS " +
                                " WHERE AutoCancelID=@AutoCancelID ";
                }
                if (this.AutoCancelID <= 0)
                {
                    // A new record takes its ID from the sequence keyed by the table name, and the
                    // ID is kept on this instance, so a second Save of the same object updates
                    // instead of inserting again.
                    this.AutoCancelID = SdlSequence.GetNextValue("AutoCancelReservations");
                }

                using (IDatabase fnDatabase = DatabaseHandler.GetDatabaseHandler())
                {


                    fnDatabase.CreateCommand(cmdText, null);
                    fnDatabase.AddParameter("@AutoCancelID", DbType.Int32, this.AutoCancelID, ParameterDirection.Input);
                    fnDatabase.AddParameter("@ByCreatedDate", DbType.Boolean, this.ByCreatedDate, ParameterDirection.Input);
                    fnDatabase.AddParameter("@WarningSubject", DbType.String, this.WarningSubject, ParameterDirection.Input);
                    fnDatabase.AddParameter("@WarningMessage", DbType.String, this.WarningMessage, ParameterDirection.Input);
                    // Day counts are stored as absolute values, so -3 and 3 both save as 3. The
                    // code that reads them adds these days to the created date, or subtracts them
                    // from the arrival date.
                    fnDatabase.AddParameter("@WarningDays", DbType.Int32, Math.Abs(this.WarningDays), ParameterDirection.Input);
                    fnDatabase.AddParameter("@WarningEmail", DbType.Boolean, this.WarningEmail, ParameterDirection.Input);
                    fnDatabase.AddParameter("@WarningSMS", DbType.Boolean, this.WarningSMS, ParameterDirection.Input);
                    fnDatabase.AddParameter("@CancelSubject", DbType.String, this.CancelSubject, ParameterDirection.Input);
                    fnDatabase.AddParameter("@CancelMessage", DbType.String, this.CancelMessage, ParameterDirection.Input);
                    fnDatabase.AddParameter("@CancelDays", DbType.Int32, Math.Abs(this.CancelDays), ParameterDirection.Input);
                    fnDatabase.AddParameter("@CancelEmail", DbType.Boolean, this.CancelEmail, ParameterDirection.Input);
                    fnDatabase.AddParameter("@CancelSMS", DbType.Boolean, this.CancelSMS, ParameterDirection.Input);

                    // A statement that matches no row, such as an UPDATE for a deleted ID, returns
                    // false without throwing.
                    Success = fnDatabase.ExecuteNonQuery() > 0 ? true : false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save AutoCancelReservations data... ", ex);
            }
            return Success;
        }
        #endregion

        #region Functions

        /// <summary>
        /// Scheduled job entry. It does nothing unless the active venue has auto-cancel switched
        /// on, and it reads the settings only once, for both passes.
        /// </summary>
        public static void DoAutoCancelReservations()
        {
            if (!SdlCache.ActiveVenue.AutoCancelReservations)
            {
                return;
            }

            AutoCancelReservations pAutoCancelSettings = AutoCancelReservations.StaticLoad();

            //Warnings 
            List<BaseClasses.AutoCancelReservationsClass.AutoCancelReservationStruct> reservationsToCancel = getAllAutoCancelReservations(false);
            foreach (BaseClasses.AutoCancelReservationsClass.AutoCancelReservationStruct res in reservationsToCancel)
            {
                // In a group whose members are charged to the master, only the master gets the
                // warning; standalone reservations and members not charged to the master are each
                // warned.
                if (res.GroupReservationID <= 0 || !res.ChargeMaster || res.ReservationID == res.GroupReservationID)
                {
                    sendWarningMessages(res, pAutoCancelSettings);
                }
            }

            //Cancel
            //Cancel stand alone and sibling reservations before master reservations
            reservationsToCancel = getAllAutoCancelReservations(true).OrderBy(R => R.ReservationID == R.GroupReservationID).ToList();
            foreach (BaseClasses.AutoCancelReservationsClass.AutoCancelReservationStruct pRes in reservationsToCancel)
            {
                //Do not cancel the master if other reservations have not been cancelled
                if (pRes.ReservationID == pRes.GroupReservationID && SdhGroupReservation.MasterResHasOtherActiveResers(pRes.GroupReservationID))
                {
                    continue;
                }

                //check the number of itens to be cancelled if 0 then cancel the reservation
                if (!pRes.HasPayments && !pRes.IsInvoiced && !pRes.HasActivities)
                {
                    //cancel the reservation
                    const string strReason = "Auto-canceled by system, based on auto cancel settings.";
                    // Transactions, the activity log and the guest messages are only touched when
                    // CancelReservation reports success.
                    if (SdhReservation.CancelReservation(pRes.ReservationID, strReason, SdlCache.ActiveVenue.InterfaceUserID))
                    {
                        // NOTE: Each time we cancel a reservation we need to cancel all the transactions for it
                        SdhTransaction.CancelAllTransactions(pRes.ReservationID, pRes.GroupReservationID == pRes.ReservationID, "Reservation was " + strReason, SdlCache.ActiveVenue.InterfaceUserID, true);
                        SdlActivityLog.AddActivity("Provisional reservation #" + pRes.ReservationID.ToString() + " (folio) automatically cancelled due to auto cancel functionality", Enums.ActivityCategory.Reservation, pRes.ReservationID, SdlCache.ActiveVenue.InterfaceUserID);

                        // Uses the same master and charge rule as the warning pass, so the guest
                        // who was warned is the one told of the cancellation.
                        if (pRes.GroupReservationID <= 0 || !pRes.ChargeMaster || pRes.ReservationID == pRes.GroupReservationID)
                        {
                            sendCancelationMessage(pRes, pAutoCancelSettings);
                        }

                    }
                }
                else
                {
                    //send an email to the manager about the reservation that could not be cancelled
                    sendCanNotAutoCancelEmail(pRes);
                }

            }
        }

        /// <summary>
        /// Runs the cancel query (pCancel true) or the warning query (false) and maps each row into
        /// a struct. The SELECT from getAllAutoCancelReservationsSqlString fixes the column
        /// positions used here.
        /// </summary>
        private static List<BaseClasses.AutoCancelReservationsClass.AutoCancelReservationStruct> getAllAutoCancelReservations(bool pCancel)
        {
            List<BaseClasses.AutoCancelReservationsClass.AutoCancelReservationStruct> ArrayStruct = new List<BaseClasses.AutoCancelReservationsClass.AutoCancelReservationStruct>();
            try
            {
                string mSql;

                if (pCancel)
                {
                    // Cancel candidates are rows whose stored AutoCancelDate, with the time
                    // removed, equals today's date.
                    mSql = getAllAutoCancelReservationsSqlString(SBase.Utils.SQLSetDateNoTimeStr("R.AutoCancelDate") +
                                        " = " + SBase.Utils.SQLSetDateNoTimeStr("GETDATE()"));
                }
                else //warning
                {
                    // The warning batch reads WarningDays and ByCreatedDate from the settings
                    // table on the server, so it uses the saved values and not this process's
                    // copy.
                    mSql = "DECLARE @Days AS INT SET @Days = (SELECT WarningDays FROM AutoCancelReservations);";
                    // By created date: a reservation created on day 10 with WarningDays 3 is
                    // picked on day 13. Otherwise the arrival date is compared with today plus the
                    // days, so with 3 days an arrival on day 20 is warned on day 17.
                    mSql += "IF((SELECT ByCreatedDate FROM AutoCancelReservations) = " + DatabaseHandler.SQLBoolean(true) + ")" +
                            "(" + getAllAutoCancelReservationsSqlString(SBase.Utils.SQLSetDateNoTimeStr("DATEADD(DAY, @Days, R.DateCreated)") +
                                        " = " + SBase.Utils.SQLSetDateNoTimeStr("GETDATE()")) + ")" +
                            "ELSE" +
                            "(" + getAllAutoCancelReservationsSqlString(SBase.Utils.SQLSetDateNoTimeStr("R.DateArrival") +
                                        " = " + SBase.Utils.SQLSetDateNoTimeStr("DATEADD(DAY, @Days, GETDATE())")) + ")";

                }

                using (IDatabase fnDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    fnDatabase.CreateCommand(mSql, null);
                    using (DbDataReader reader = fnDatabase.ExecuteReader())
                    {
                        // With no rows, the empty list is returned and both passes in
                        // DoAutoCancelReservations do nothing.
                        if (reader != null && reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                BaseClasses.AutoCancelReservationsClass.AutoCancelReservationStruct pData;

                                pData=new BaseClasses.AutoCancelReservationsClass.AutoCancelReservationStruct();

                                pData.ReservationID = fnDatabase.SQLGetId(reader, 0);
                                pData.GroupReservationID = fnDatabase.SQLGetId(reader, 1);
                                // Columns 2, 3 and 11 are counts from the subqueries; any count
                                // above zero sets the matching flag.
                                pData.HasPayments = fnDatabase.SQLGetId(reader, 2) > 0;
                                pData.IsInvoiced = fnDatabase.SQLGetId(reader, 3) > 0;

                                // Column 4 is "first,last" built in SQL. Index 0 is the first name
                                // and index 1, when present, the surname; text with no comma gives
                                // an empty surname.
                                string[] strNameArr = fnDatabase.SQLGetString(reader, 4).Trim().Split(',');
                                pData.GuestFirstName = strNameArr[0];
                                pData.GuestLastName = strNameArr.Length > 1 ? strNameArr[1] : string.Empty;

                                pData.DateArrival = fnDatabase.SQLGetDateTime(reader, 5);
                                pData.DateDeparture = fnDatabase.SQLGetDateTime(reader, 6);
                                pData.DepositAmount = fnDatabase.SQLGetDecimal(reader, 7);
                                pData.AutoCancelDate = fnDatabase.SQLGetDateTime(reader, 8);
                                pData.DateCreated = fnDatabase.SQLGetDateTime(reader, 9);
                                pData.ChargeMaster = fnDatabase.SQLGetBoolean(reader, 10);
                                pData.HasActivities = fnDatabase.SQLGetId(reader, 11) > 0;

                                // When the row's auto-cancel date reads as MinValue or MaxValue,
                                // one is computed from the current settings. It is used in the
                                // warning note and its due date.
                                if (pData.AutoCancelDate == DateTime.MaxValue || pData.AutoCancelDate == DateTime.MinValue)
                                {
                                    AutoCancelReservations autoSet = new AutoCancelReservations();
                                    // The value Load returns is not kept, but Load also writes the
                                    // fields of autoSet itself, so ByCreatedDate and CancelDays
                                    // are filled on this object.
                                    autoSet.Load();
                                    DateTime pAutoCancelDate;
                                    if (autoSet.ByCreatedDate)
                                    {
                                        // By created date the cancel falls CancelDays after
                                        // creation: created on day 10 with CancelDays 5 gives day
                                        // 15. The other branch counts back from arrival, so an
                                        // arrival on day 20 gives day 15.
                                        pAutoCancelDate = pData.DateCreated.AddDays(autoSet.CancelDays);
                                    }
                                    else
                                    {
                                        pAutoCancelDate = pData.DateArrival.AddDays(-autoSet.CancelDays);
                                    }
                                    pData.AutoCancelDate = pAutoCancelDate;
                                }
                                ArrayStruct.Add(pData);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The same message is used for the cancel query too.
                throw new Exception("AutoCancelReservations : Error could not load warning reservations data...", ex);
            }

            return ArrayStruct;
        }

        /// <summary>
        /// Builds the shared SELECT for both passes. pWhereStr picks the date rule and the fixed
        /// filters are appended after it, so pWhereStr must be one boolean expression that can be
        /// joined with AND.
        /// </summary>
        private static string getAllAutoCancelReservationsSqlString(string pWhereStr)
        {
            string mSql = string.Empty;

            // Counts live payment transactions: not cancelled, and carrying a payment type.
            string mPaymentSql = " SELECT  COUNT(*) FROM SdTransactions T WHERE T.ReservationID = R.ReservationID AND T.Cancel_TransactionID IS NULL AND T.PaymentTypeID IS NOT NULL";

            // Counts live transactions that appear in the invoice link table.
            string mInvoiceSql = " SELECT  COUNT(*) FROM SdTransactions T WHERE T.ReservationID = R.ReservationID AND T.Cancel_TransactionID IS NULL AND T.TransactionID IN (SELECT SXI.TransactionID FROM SxInvoiceTransaction SXI)";

            // Counts live transactions that carry any one of the three Activitar references.
            string mActivitiesSql = " SELECT  COUNT(TransactionID) FROM SdTransactions T WHERE T.ReservationID = R.ReservationID AND T.Cancel_TransactionID IS NULL AND (T.Activitar_IntegratorReference IS NOT NULL OR T.Activitar_BookingToken IS NOT NULL OR T.Activitar_BasketToken IS NOT NULL)";

            // A reservation linked to another account is kept only when that account's
            // DepositRequired is above zero; without a linked account the CASE yields 1 and the
            // row passes.
            string mAutoCanDep = " AND ((CASE WHEN R.Other_AccountID > 0 THEN (SELECT DepositRequired FROM SdAccounts A WHERE A.AccountID = R.Other_AccountID) ELSE 1 END) > 0)";

            // Column positions 0 to 11 here match the reads in getAllAutoCancelReservations, so
            // any new column must be added at the end or the reader indices shifted to match.
            mSql += "SELECT R.ReservationID,R.Group_ReservationID,(" + mPaymentSql + "),(" + mInvoiceSql + ")," +
                    "(SELECT ISNULL(C.Firstname,'') + ',' + ISNULL(C.Lastname,'') FROM SdContacts C WHERE C.ContactID=R.ContactID)," +
                    "R.DateArrival,R.DateDepart,R.DepositAmount,R.AutoCancelDate,R.DateCreated,R.ChargeMaster,(" + mActivitiesSql +
                    ") FROM SdReservations R ";
            mSql += " WHERE " + pWhereStr;
            // Only active, provisional reservations flagged IsAutoCancel are picked, and
            // BDC-channel ones are left out; a NULL ChannelID is kept by the explicit IS NULL
            // test.
            mSql += " AND R.IsActive=" + DatabaseHandler.SQLBoolean(true) +
                    " AND R.ReservationStatusID=" + ((int)Enums.ReservationStatus.Provisional).ToString() + " " +
                    mAutoCanDep +
                    " AND R.IsAutoCancel=" + DatabaseHandler.SQLBoolean(true) + //Exclude OBEs
                    " AND (R.ChannelID <> " + ((int)Enums.Channels.BDC).ToString() + " OR ChannelID IS NULL)"; // Exclude BDC, as it havs its own cancellation policy

            return mSql;
        }

        /// <summary>
        /// Sends the warning over each channel switched on in the settings, raises a
        /// BookingComReportType.CCInvalid report when CanReportToBookingCom allows it, and always
        /// adds a staff note.
        /// </summary>
        private static void sendWarningMessages(BaseClasses.AutoCancelReservationsClass.AutoCancelReservationStruct pRes, AutoCancelReservations pAutoCancelDetails)
        {
            if (pAutoCancelDetails.WarningSMS)
            {
                sendAutoCancelSMS(pRes, pAutoCancelDetails.WarningSubject, pAutoCancelDetails.WarningMessage);
            }

            if (pAutoCancelDetails.WarningEmail)
            {
                sendAutoCancelEmail(pRes, pAutoCancelDetails.WarningSubject, pAutoCancelDetails.WarningMessage);
            }

            SdhReservation fnRes = new SdhReservation(pRes.ReservationID);
            if (SdhReservation.CanReportToBookingCom(fnRes, Enums.BookingComReportType.CCInvalid, DateTime.MinValue))
            {
                fnRes.ReportToBookingCom(Enums.BookingComReportType.CCInvalid, false);
            }

            createAutoCancelNote(pRes);
        }
        /// <summary>
        /// Same shape as the warning sender, but with the cancel templates and the
        /// CancelDueToInvalidCC report. No note is created, since the reservation is already
        /// cancelled.
        /// </summary>
        private static void sendCancelationMessage(BaseClasses.AutoCancelReservationsClass.AutoCancelReservationStruct pRes, AutoCancelReservations pAutoCancelDetails)
        {
            if (pAutoCancelDetails.CancelSMS)
            {
                sendAutoCancelSMS(pRes, pAutoCancelDetails.CancelSubject, pAutoCancelDetails.CancelMessage);
            }
            
            if (pAutoCancelDetails.CancelEmail)
            {
                sendAutoCancelEmail(pRes, pAutoCancelDetails.CancelSubject, pAutoCancelDetails.CancelMessage);
            }
            
            SdhReservation fnRes = new SdhReservation(pRes.ReservationID);
            if (SdhReservation.CanReportToBookingCom(fnRes, Enums.BookingComReportType.CancelDueToInvalidCC, DateTime.MinValue))
            {
                fnRes.ReportToBookingCom(Enums.BookingComReportType.CancelDueToInvalidCC, false);
            }
        }

        /// <summary>
        /// Creates a reminder note due on the reservation's auto-cancel date. The -1 values mark
        /// the note as new and unlinked to a contact, account, quote or master note.
        /// </summary>
        private static void createAutoCancelNote(BaseClasses.AutoCancelReservationsClass.AutoCancelReservationStruct pRes)
        {
            GarletorNote fnNote = new GarletorNote(-1);
            fnNote.NoteID = -1;
            
            fnNote.Description = "Reservation " + pRes.ReservationID.ToString() + " (folio) has been sent a cancellation warning and will be cancelled on " + pRes.AutoCancelDate.ToString() + ". You can extend the cancellation date on the reservation";
            fnNote.EntityText = "";
            fnNote.UserID = SdlCache.ActiveVenue.EmployeeNotifyID;
            fnNote.ReservationID = pRes.ReservationID;
            fnNote.NoteEntityID = -1;
            fnNote.DueDate = pRes.AutoCancelDate;
            fnNote.FirstName = "";
            fnNote.Lastname = "";
            fnNote.IsReminded = false;
            fnNote.ContactID = -1;
            fnNote.AccountID = -1;
            fnNote.UserCreatedID = -1;
            fnNote.QuoteID = -1;
            // A positive notify group sends the note to the group instead of the employee set
            // above, and the first member to act completes it.
            if (SdlCache.ActiveVenue.EmployeeNotifyGroupID > 0)
            {
                fnNote.UserID = -1;
                fnNote.FirstEmployeeCompletes = true;
                fnNote.EmployeeGroupID = SdlCache.ActiveVenue.EmployeeNotifyGroupID;
                //get the employee group name
                foreach (SdlEmployeeGroup g in SdlEmployeeGroups.LoadGroups(true))
                {
                    if (g.EmployeeGroupID == SdlCache.ActiveVenue.EmployeeNotifyGroupID)
                    {
                        fnNote.EmployeeGroupName = g.EmployeeGroupName;
                        break;
                    }
                }
            }
            else
            {
                fnNote.EmployeeGroupID = -1;
                fnNote.EmployeeGroupName = "";
                fnNote.FirstEmployeeCompletes = false;
            }
            fnNote.MasterNoteID = -1;
            fnNote.CreatedByName = String.Empty;
            fnNote.BDCReviewID = String.Empty;
            // The activity log entry is written only when Save reports success.
            if (fnNote.Save(SdlCache.ActiveVenue.InterfaceUserID))
            {
                SdlActivityLog.AddActivity("AutoCancel Note Added ," + "note : #" + fnNote.NoteID.ToString(), Enums.ActivityCategory.Reservation, pRes.ReservationID, SdlCache.ActiveVenue.InterfaceUserID);
            }
        }

        /// <summary>
        /// Sends the subject and body as one plain-text SMS to the recipients from
        /// getSMSRecipients. It returns early when the venue does not allow the SMS webservice or
        /// no recipient has a cell number.
        /// </summary>
        private static bool sendAutoCancelSMS(BaseClasses.AutoCancelReservationsClass.AutoCancelReservationStruct pRes, string pSubject, string pBody)
        {
            bool ret = false;
            if (!SdlCache.ActiveVenue.AllowSMSWebservice)
            {
                return ret;
            }
                
            SMSMessage pMessageStruct = new SMSMessage();
            pMessageStruct.CustomerID = "<SMS_CUSTOMER_ID>";
            pMessageStruct.SenderEMail = "sms-sender@stayline.example";
            pMessageStruct.Password = "<SMS_PASSWORD>";
            pMessageStruct.AppName = "Stayline Desk";
            pMessageStruct.AppVersion = "1.0";
            pMessageStruct.AppBuild = "199";
            pMessageStruct.SenderName = "Stayline Desk Auto Cancel Reservations";
            pMessageStruct.SenderID = "";
            pMessageStruct.SMSCID = "";
            pMessageStruct.Type = SMSType.Normal;
            pMessageStruct.DataHeader = "";
            pMessageStruct.DataEncoding = "A";
            pMessageStruct.DataClass = "1";
            pMessageStruct.TTL = 6;//6 Hr to send an SMS
            pMessageStruct.ToSendDate.Add(new TimeSpan(0));

            SMSRecipient[] pRecipientArr = getSMSRecipients(pRes.ReservationID);
            if (pRecipientArr.Length == 0)
            {
                return ret;
            }
            pMessageStruct.Recipient = pRecipientArr;
            //Replace Body Text #Fields
            pMessageStruct.Data = replaceVariables(pSubject, pRes) + "\n\n" + replaceVariables(pBody, pRes);

            // A successful send marks the reservation's custom document fields as AutoCancelSent,
            // the same flag the email path sets.
            if (GuestOnlineAccount.SendSMS(pMessageStruct, SdlCache.ActiveVenue.InterfaceUserID, SdlCache.ActiveVenue.Name, SdlCache.ActiveVenue.GOSMsgCellNo))
            {
                SdhHTMLDoc.UpdateEmailedHTMLDocFields(-1, pRes.ReservationID, Enums.HTMLDocType.Custom, Enums.UpdateDocsFieldsEnums.AutoCancelSent, SdlCache.ActiveVenue.InterfaceUserID);
            }
            return ret;
        }

        /// <summary>
        /// Sends an HTML email to the first address from getEmailRecipients, then a copy to the
        /// venue manager when one is set. Exceptions are logged and turn the result into false.
        /// </summary>
        private static bool sendAutoCancelEmail(BaseClasses.AutoCancelReservationsClass.AutoCancelReservationStruct pRes, string pSubject, string pBody)
        {
            bool pSent = false;
            try
            {
                List<string> emailRecs = new List<string>();
                emailRecs = getEmailRecipients(pRes.ReservationID);
                if (emailRecs.Count <= 0)
                {
                    return pSent;
                }

                // The sender falls back to the fixed no-reply address when the venue has no
                // manager email.
                string fromEmail = !string.IsNullOrEmpty(SdlCache.ActiveVenue.EmailManager) ? SdlCache.ActiveVenue.EmailManager : "no-reply@stayline.example";
                MailAttributes pMessageStruct = new MailAttributes();
                // Only the first address is used, even when the recipient list holds more than
                // one.
                pMessageStruct.ToAddresses.Add(new Address() { EmailAddress = emailRecs[0] });
                pMessageStruct.IsBodyHtml = true;
                pMessageStruct.Subject = replaceVariables(pSubject, pRes, pMessageStruct.IsBodyHtml).ToString();

                //Replace Body Text #Fields
                pMessageStruct.Body = replaceVariables(pBody, pRes, pMessageStruct.IsBodyHtml).ToString();

                pMessageStruct.Sender = new Address() { Name = SdlCache.ActiveVenue.Name, EmailAddress = fromEmail };
                pSent = (PMS2EMAIL.SendEmail(pMessageStruct).Success);
                if (pSent)
                {
                    SdhHTMLDoc.UpdateEmailedHTMLDocFields(-1, pRes.ReservationID, Enums.HTMLDocType.Custom, Enums.UpdateDocsFieldsEnums.AutoCancelSent, SdlCache.ActiveVenue.InterfaceUserID);
                }


                // The manager copy is sent whether or not the guest email went out, and its result
                // does not change the return value.
                if (!string.IsNullOrEmpty(SdlCache.ActiveVenue.EmailManager))
                {
                    //Send to manager
                    pMessageStruct.ToAddresses.Clear();
                    pMessageStruct.ToAddresses.Add(new Address { EmailAddress = SdlCache.ActiveVenue.EmailManager });
                    pMessageStruct.IsBodyHtml = true;
                    pMessageStruct.Subject = replaceVariables(pSubject, pRes, pMessageStruct.IsBodyHtml).ToString();

                    //Replace Body Text #Fields
                    pMessageStruct.Body = replaceVariables(pBody, pRes, pMessageStruct.IsBodyHtml).ToString();
                    PMS2EMAIL.SendEmail(pMessageStruct);
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.ExceptionCaught);
                pSent = false;
            }
            return pSent;
        }

        /// <summary>
        /// Agent reservations get one recipient: the paying contact's cell number, or else the
        /// agent account's number. Other reservations get every contact that has an account and a
        /// cell number.
        /// </summary>
        private static LanteLio.SdlSMSService.SMSRecipient[] getSMSRecipients(int pResID)
        {
            List<LanteLio.SdlSMSService.SMSRecipient> pArray = new List<LanteLio.SdlSMSService.SMSRecipient>();

            SdhReservation fnRes = new SdhReservation();
            fnRes.Load(pResID);
            if (fnRes.AgentID > 0)
            {
                string pAccountName = String.Empty, custTel1 = String.Empty;
                SdlContact fnBillTo = SdlContact.getContact(fnRes.PaymentContactID);
                if (!String.IsNullOrEmpty(fnBillTo.TelNumberCell))
                {
                    SMSRecipient rec = new SMSRecipient();
                    rec.Name = fnBillTo.Firstname + " " + fnBillTo.Lastname;
                    rec.Mobile = fnBillTo.TelNumberCell;
                    // Seq_No is 1 for every recipient.
                    rec.Seq_No = 1;
                    pArray.Add(rec);
                }
                else if (GarletorAccount.GetAccountEmailCell(fnRes.AgentID, out pAccountName, out custTel1))
                {
                    SMSRecipient rec = new SMSRecipient();
                    rec.Name = String.Empty;
                    rec.Mobile = custTel1;
                    rec.Seq_No = 1;
                    pArray.Add(rec);
                }
            }
            else if (fnRes.Contacts != null && fnRes.Contacts.Count > 0)
            {
                foreach (SdlContact custCont in fnRes.Contacts)
                {
                    if (custCont.HaveAccount && !String.IsNullOrEmpty(custCont.TelNumberCell))
                    {
                        SMSRecipient rec = new SMSRecipient();
                        rec.Name = custCont.Firstname + " " + custCont.Lastname;
                        rec.Mobile = custCont.TelNumberCell;
                        rec.Seq_No = 1;
                        pArray.Add(rec);
                    }
                }
            }
            return pArray.ToArray();
        }

        /// <summary>
        /// Agent reservations use the paying contact's email, or else a value from the agent
        /// account lookup. Other reservations use only the main contact's address, so the list
        /// holds at most one entry on that path.
        /// </summary>
        private static List<string> getEmailRecipients(int pResID)
        {
            List<string> pArray = new List<string>();

            SdhReservation fnRes = new SdhReservation();
            fnRes.Load(pResID);
            if (fnRes.AgentID > 0)
            {
                //check the contact
                string pAccountName = String.Empty, pEmail = string.Empty;
                SdlContact fnBillTo = SdlContact.getContact(fnRes.PaymentContactID);
                if (!String.IsNullOrEmpty(fnBillTo.EmailAddress))
                {
                    pArray.Add(fnBillTo.EmailAddress);
                }
                else if (GarletorAccount.GetAccountEmailCell(fnRes.AgentID, out pAccountName, out pEmail))  //see if the account has an email address
                {
                    pArray.Add(pAccountName);
                }
            }
            else if (fnRes.Contacts != null && fnRes.Contacts.Count > 0)
            {
                foreach (SdlContact custCont in fnRes.Contacts)
                {
                    if (custCont.ContactID == fnRes.ContactID && !String.IsNullOrEmpty(custCont.EmailAddress))
                    {
                        pArray.Add(custCont.EmailAddress);
                    }
                }
            }
            return pArray;
        }

        /// <summary>
        /// Tells the manager why a due reservation was not cancelled, listing the blocking causes
        /// joined by " and ".
        /// </summary>
        private static bool sendCanNotAutoCancelEmail(BaseClasses.AutoCancelReservationsClass.AutoCancelReservationStruct pRes)
        {
            bool ret;
            try
            {
                string pSubject = "Cancellation of Folio: " + pRes.ReservationID.ToString();
                string pBody = "Could not auto cancel reservation as ";
                bool bAnd = false;
                // With IsInvoiced and HasPayments set, the body reads "Could not auto cancel
                // reservation as invoice/s and payment/s have been recorded on reservation".
                if (pRes.IsInvoiced)
                {
                    pBody += "invoice/s";
                    bAnd = true;
                }

                if (pRes.HasPayments)
                {
                    if (bAnd)
                    {
                        pBody += " and ";
                    }
                    pBody += "payment/s";
                    bAnd = true;
                }

                if (pRes.HasActivities)
                {
                    if (bAnd)
                    {
                        pBody += " and ";
                    }
                    pBody += "activities";
                }

                pBody += " have been recorded on reservation";

                MailAttributes pMessageStruct = new MailAttributes();
                pMessageStruct.ToAddresses.Add(new Address() { EmailAddress = SdlCache.ActiveVenue.EmailManager });
                pMessageStruct.IsBodyHtml = true;
                pMessageStruct.Subject = pSubject;

                pMessageStruct.Body = pBody;

                SendResponse response = PMS2EMAIL.SendEmail(pMessageStruct);
                // A failed send is thrown into the catch below, so the error message is logged and
                // false is returned.
                if (response.Success == false)
                {
                    throw new Exception(response.ErrorMessage);
                }
                else
                {
                    ret = response.Success;
                }

            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.ExceptionCaught);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Fills the # template tokens from the venue and the reservation. For HTML it also turns
        /// newlines into line breaks and PayAccount and PayDeposit into payment links; for plain
        /// text it deletes those two tokens.
        /// </summary>
        private static string replaceVariables(string pString, BaseClasses.AutoCancelReservationsClass.AutoCancelReservationStruct pRes, bool pStringIsHtml = false)
        {
            StringBuilder SB = new StringBuilder(pString);
            if (pStringIsHtml)
            {
                // Newlines are converted before the substitution, so line breaks inside venue
                // values such as the cancellation policy are left as they are.
                SB.Replace("\n", "<br/>");
            }
            // "#VenueTelAfterHours" must be replaced before "#VenueTel". Otherwise the shorter
            // token would match the start of the longer one and leave "AfterHours" in the text.
            SB.Replace("#VenueName", SdlCache.ActiveVenue.Name.Trim())
                .Replace("#VenueCancellationPolicy", SdlCache.ActiveVenue.CancellationPolicy.Trim())
                .Replace("#VenueEmail", SdlCache.ActiveVenue.EmailManager.Trim())
                .Replace("#VenueTelAfterHours", SdlCache.ActiveVenue.TelAfterHours.Trim())
                .Replace("#VenueTel", SdlCache.ActiveVenue.TelBusiness.Trim())
                .Replace("#VenueFax", SdlCache.ActiveVenue.TelFax.Trim())
                .Replace("#VenueWebsite", SdlCache.ActiveVenue.WebSite.Trim())
                .Replace("#Folio", pRes.ReservationID.ToString().Trim())
                .Replace("#ArrivalDate", pRes.DateArrival.ToString("dd MMMM yyyy"))
                .Replace("#DepartureDate", pRes.DateDeparture.ToString("dd MMMM yyyy"))
                .Replace("#DepositAmount", (SdlCache.ActiveVenue.CurrencySymbol + pRes.DepositAmount.ToString("0.00")))
                .Replace("#GuestFirstname", pRes.GuestFirstName.Trim())
                .Replace("#GuestSurname", pRes.GuestLastName.Trim());
            if (pStringIsHtml)
            {
                SdhReservation fnRes = new SdhReservation(pRes.ReservationID);

                //Bnking Get Url
                string getBnkUrl = SdlCache.GetBankingGETUrl() + "?description=" + getReference("Payment", pRes.ReservationID) + "&resid=" + pRes.ReservationID.ToString() + "&accid=" + fnRes.AgentID.ToString() + "&cntid=" + (fnRes.AgentID > 0 ? -1 : fnRes.ContactID).ToString() + "&download=false&venueid=" + SdlCache.ActiveVenue.VenueID.ToString() + "";
                // Only spaces are encoded; the reference text from getReference contains spaces
                // and dashes.
                getBnkUrl = getBnkUrl.ToString().Replace(" ","%20");

                //Amount
                string getAmount = String.Empty;
                // The amount is added only for a non-zero balance, with an invariant decimal
                // point, so 1234.5 becomes "&amount=1234.50" in any culture.
                decimal pBalance = SdhTransaction.getBalance(fnRes, fnRes.AgentID > 0);
                if (!SdlCache.IsZero(pBalance))
                {
                    getAmount = "&amount=" + pBalance.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                }
                SB = SB.Replace("PayAccount",@"<span>Click <a href='" + getBnkUrl + getAmount + "'><u>Here</u></a></span>");

                // A zero or negative deposit removes the PayDeposit token; a positive one links
                // the same URL with the deposit as the amount.
                if (pRes.DepositAmount <= 0)
                {
                    SB = SB.Replace("PayDeposit", "");
                }
                else
                {
                    getAmount = "&amount=" + pRes.DepositAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                    SB = SB.Replace("PayDeposit",@"<span>Click <a href='" + getBnkUrl + getAmount + "'><u>Here</u></a></span>");
                }
            }
            else 
            {
                SB = SB.Replace("PayAccount", "");
                SB = SB.Replace("PayDeposit", "");
            }
            return SB.ToString();
        }

        /// <summary>
        /// Builds a payment description from the type, folio, venue ID and the current time in
        /// HHmmss. Folio 123 at venue 7 at 14:05:09 gives "Payment - Folio 123 - 7140509", and a
        /// non-positive ID leaves out the folio part.
        /// </summary>
        private static string getReference(string pType, int pReservationID)
        {
            if (pReservationID > 0)
            {
                return pType + " - Folio " + pReservationID.ToString() + " - " + SdlCache.ActiveVenue.VenueID.ToString() + DateTime.Now.ToString("HHmmss");
            }
            else
            {
                return pType + " - " + SdlCache.ActiveVenue.VenueID.ToString() + DateTime.Now.ToString("HHmmss");
            }


        }

        #endregion 
    }

}
