using System;
using System.Windows.Forms;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace JalvaVel
{
    using JalvaVel.LordaliaWCF;

    // SdlCache members the desktop forms (WelroVex) call: the check-out check of a status change and the automated SMS.
    public partial class SdlCache
    {
        /// <summary>
        /// Whether the reservation (or, pEntireGroup, the group pResID leads) may be checked out: Allowed when the
        /// server finds nothing outstanding (balances, uninvoiced charges); otherwise the server's reason is shown and
        /// the user chooses to check out as active-out (ActiveOut) or not to change the status (None).
        /// </summary>
        public static StatusChangeAllowed AllowCheckOut(int pResID, bool pEntireGroup, bool pIsConference)
        {
            ResponseStruct lResponse = SdlDB.DBServer.GetAllowCheckOutMsg(pResID, pEntireGroup, pIsConference);
            if (string.IsNullOrEmpty(lResponse.MessageText))
                return StatusChangeAllowed.Allowed;

            DialogResult lAnswer = MessageBox.Show(lResponse.MessageText + "\n\nCheck out as active-out (the folio stays open)?",
                string.IsNullOrEmpty(lResponse.CaptionText) ? "Lordalia" : lResponse.CaptionText, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            return lAnswer == DialogResult.Yes ? StatusChangeAllowed.ActiveOut : StatusChangeAllowed.None;
        }

        /// <summary>
        /// Sends the automated-correspondence SMS to the reservation's guest through the SMS web service
        /// ("#Firstname"/"#Lastname" replaced). False when the guest has no cell number or the service fails.
        /// </summary>
        public static bool SendSMS(SdhReservation pRes, string pText)
        {
            SdlContact lContact = SdlDB.DBServer.LoadContact(pRes.ContactID);
            if (lContact == null || string.IsNullOrEmpty(lContact.TelNumberCell) || string.IsNullOrEmpty(pText))
                return false;
            string lText = pText.Replace("#Firstname", lContact.Firstname ?? "").Replace("#Lastname", lContact.Lastname ?? "");
            return LANREVO.SdlSMS.SendSMS((lContact.Firstname + " " + lContact.Lastname).Trim(), lContact.TelNumberCell, ActiveVenueName, lText);
        }
    }
}
