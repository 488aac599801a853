/*
 * Sends plain-text emails through SdlDB.PMS2EMAIL: SendToSupport prefixes the subject with the
 * channel and venue, picks the support or development mailbox by pIsSupport, and passes the
 * message to Send.
 */
using System;
using System.Windows.Forms;
using PMS2EMAIL = LanteLio.PMS2EMAIL;

namespace JalvaVel
{
    public class SdlEmailMessage
    {
        public static void SendToSupport(string emailSubject, string emailMessage, int pVenueID, bool pIsSupport = true)
        {
            // The subject is prefixed with the channel and the venue id. For example, venue 12
            // with support on gives "Lordalia Support (LO 12) - ...".
            emailSubject = "Lordalia " + (pIsSupport ? "Support" : "Development") + " (LO " + pVenueID + ") - " + emailSubject;
			var lEmailAddress = pIsSupport ? "support@helpdesk.example" : "development@helpdesk.example";
            Send(emailSubject, emailMessage, lEmailAddress);
        }

        /// <summary>
        /// Converts line feeds to CRLF in the subject and body and sends to a single recipient as
        /// plain text. Any exception is caught and discarded, so the caller is never told whether
        /// sending failed.
        /// </summary>
        private static void Send(string emailSubject, string emailMessage, string pEmailAddress)
        {
            try
            {
                var lMailAttributes = new PMS2EMAIL.MailAttributes();
                emailSubject = emailSubject.Replace("\n", "\r\n");
                emailMessage = emailMessage.Replace("\n", "\r\n");
                lMailAttributes.ToAddresses.Add(new PMS2EMAIL.Address { EmailAddress = pEmailAddress });
                lMailAttributes.Subject = emailSubject;
                lMailAttributes.Body = emailMessage;
                lMailAttributes.IsBodyHtml = false;
                var lMailResult = SdlDB.PMS2EMAIL.SendEmail(lMailAttributes).Success;
            }
            catch
            {
            }
        }
    }
}
