using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using LanteLio.PMS2EMAIL;

namespace BelraBex
{
    /// <summary>
    /// What one correspondence is about, when it is not a rule's own document or text.
    /// </summary>
    public class SdlCorrespondenceData
    {
    }

    /// <summary>
    /// Sends the automated correspondence set up in SdlAutomateEntries (AutomateCorrespondence):
    /// rule 1 when a reservation goes from provisional to confirmed, rules 2 and 3 a number of
    /// days before arrival, rules 4 and 5 days after departure and rule 6 days before departure.
    /// Each rule may e-mail its document and/or text its message to the reservation's guest.
    /// The first rule is also the master switch.
    /// </summary>
    public static class AutomateWebCorrespondence
    {
        private const int cRuleConfirmed = 0;

        /// <summary>
        /// Reservations: a reservation saved or changed (pOldRes is its state before, null for a
        /// new one, which counts as provisional). Automated: the daily pass of the date rules.
        /// </summary>
        public static void DoAutomatedCorrespondence(Enums.AutomatedCorrespondenceType pType, SdhReservation pOldRes = null, SdhReservation pRes = null, SdlCorrespondenceData pData = null, bool pFromSave = false)
        {
            try
            {
                if (!AutomateCorrespondence.AutomateCorrespondenceActive(true))
                    return;
                List<Structs.AutomateEntry> lEntries = AutomateCorrespondence.LoadAutomateEntries();

                switch (pType)
                {
                    case Enums.AutomatedCorrespondenceType.Reservations:
                        if (pRes != null && pRes.ReservationID > 0 && pRes.IsActive &&
                            pRes.ReservationStatusID == (int)Enums.ReservationStatusConsts.Confirmed &&
                            (pOldRes == null ? (int)Enums.ReservationStatusConsts.Provisional : pOldRes.ReservationStatusID) == (int)Enums.ReservationStatusConsts.Provisional)
                        {
                            sendConfirmed(lEntries, pRes);
                        }
                        break;

                    case Enums.AutomatedCorrespondenceType.Automated:
                        doDateRules(lEntries);
                        break;
                }
            }
            catch (Exception lException)
            {
                SBase.Utils.WriteLog(lException, SBase.Utils.LogType.Automation);
            }
        }

        /// <summary>
        /// Transactions: a payment saved on a confirmed reservation whose confirmation has not
        /// been sent yet sends rule 1.
        /// </summary>
        public static void DoAutomatedCorrespondence(Enums.AutomatedCorrespondenceType pType, SdhReservation pOldRes, SdhReservation pRes, SdhTransaction pTran)
        {
            try
            {
                if (pType != Enums.AutomatedCorrespondenceType.Transactions || pRes == null || pTran == null || pTran.PaymentTypeID <= 0)
                    return;
                if (!AutomateCorrespondence.AutomateCorrespondenceActive(true))
                    return;
                if (pRes.ReservationID > 0 && pRes.IsActive && pRes.ReservationStatusID == (int)Enums.ReservationStatusConsts.Confirmed)
                {
                    sendConfirmed(AutomateCorrespondence.LoadAutomateEntries(), pRes);
                }
            }
            catch (Exception lException)
            {
                SBase.Utils.WriteLog(lException, SBase.Utils.LogType.Automation);
            }
        }

        /// <summary>
        /// Rule 1 goes once per reservation: not again when its confirmation is marked as sent.
        /// </summary>
        private static void sendConfirmed(List<Structs.AutomateEntry> pEntries, SdhReservation pRes)
        {
            if (new ReservationDocuments(pRes.ReservationID).ConfirmationSent)
                return;
            if (pEntries.Count > cRuleConfirmed && send(pEntries[cRuleConfirmed], pRes))
            {
                ReservationDocuments.SetConfirmationSent(pRes.ReservationID);
            }
        }

        /// <summary>
        /// Rules 2 to 6 for the reservations whose arrival or departure lies the rule's number of
        /// days from today.
        /// </summary>
        private static void doDateRules(List<Structs.AutomateEntry> pEntries)
        {
            for (int lRule = 1; lRule < pEntries.Count && lRule <= 5; lRule++)
            {
                Structs.AutomateEntry lEntry = pEntries[lRule];
                if (!lEntry.Active)
                    continue;
                string lDateColumn;
                DateTime lDate;
                if (lRule <= 2)
                {
                    lDateColumn = "DateArrival";
                    lDate = DateTime.Today.AddDays(lEntry.RuleValue);
                }
                else if (lRule <= 4)
                {
                    lDateColumn = "DateDepart";
                    lDate = DateTime.Today.AddDays(-lEntry.RuleValue);
                }
                else
                {
                    lDateColumn = "DateDepart";
                    lDate = DateTime.Today.AddDays(lEntry.RuleValue);
                }

                List<int> lResIDs = new List<int>();
                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
                {
                    lDB.CreateCommand("SELECT ReservationID FROM SdReservations WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) +
                                      " AND " + lDateColumn + ">=@DateFrom AND " + lDateColumn + "<@DateTo", null);
                    lDB.AddParameter("@DateFrom", DbType.DateTime, lDate, ParameterDirection.Input);
                    lDB.AddParameter("@DateTo", DbType.DateTime, lDate.AddDays(1), ParameterDirection.Input);
                    using (DbDataReader lReader = lDB.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lResIDs.Add(lDB.SQLGetId(lReader, 0));
                        }
                    }
                }
                foreach (int lResID in lResIDs)
                {
                    send(lEntry, new SdhReservation(lResID));
                }
            }
        }

        /// <summary>
        /// Sends the rule's document by e-mail and its text by SMS to the reservation's main
        /// contact. True when anything was sent.
        /// </summary>
        private static bool send(Structs.AutomateEntry pEntry, SdhReservation pRes)
        {
            if (!pEntry.Active)
                return false;
            bool lSent = false;
            SdlContact lContact = SdlCache.GetReservationMainContact(pRes);
            if (lContact == null)
                return false;
            int lUserID = SdlCache.ActiveVenue.InterfaceUserID;

            if (pEntry.SendDOC && pEntry.DOCID > 0 && !string.IsNullOrEmpty(lContact.EmailAddress))
            {
                SdhHTMLDoc lDoc = new SdhHTMLDoc(pEntry.DOCID);
                lDoc.AddVariables(pEntry.DOCID, pRes.ReservationID, lContact.ContactID, -1, -1, lUserID, Enums.HTMLDocType.Custom);

                MailAttributes lMail = new MailAttributes();
                lMail.ToAddresses.Add(new Address() { EmailAddress = lContact.EmailAddress.Trim() });
                lMail.IsBodyHtml = true;
                lMail.Subject = SdlCache.ActiveVenue.Name + " - " + lDoc.Name;
                lMail.Body = lDoc.HTMLBody;
                lMail.Sender = new Address() { Name = SdlCache.ActiveVenue.Name, EmailAddress = SdlCache.ActiveVenue.EmailManager };
                if (PMS2EMAIL.SendEmail(lMail).Success)
                {
                    lSent = true;
                    ReservationsCorrespondenceLog.AddCorrospondenceLog(pRes.ReservationID, lUserID, lDoc.Name, Enums.CorrespondenceMethod.Automatic, lDoc.HTMLBody, new List<string>() { lContact.EmailAddress.Trim() });
                }
            }

            if (pEntry.SendSMS && !string.IsNullOrEmpty(pEntry.SMSText) && !string.IsNullOrEmpty(lContact.TelNumberCell) &&
                SdlCache.ActiveVenue.AllowSMSWebservice)
            {
                if (LANREVO.SdlSMS.SendSMS(lContact.Firstname + " " + lContact.Lastname, lContact.TelNumberCell, SdlCache.ActiveVenue.Name, pEntry.SMSText))
                    lSent = true;
            }

            if (lSent)
            {
                SdlActivityLog.AddActivity("Automated correspondence sent for Folio: " + pRes.ReservationID.ToString(), Enums.ActivityCategory.AutomatedCorrespondence, pRes.ReservationID, lUserID);
            }
            return lSent;
        }
    }
}
