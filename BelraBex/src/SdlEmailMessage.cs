using System;
using System.Linq;
using System.Net.Mail;

namespace BelraBex
{
    public class SdlEmailMessage
    {

        // Send email to back to Lordalia from clients
        public static void SendToSupport(string emailSubject, string emailMessage)
        {
            // Without an active venue, the subject and message are sent as given, with no venue
            // name or id added.
            if (SdlCache.ActiveVenue != null)
            {
                // Format subject and message
                emailSubject = "Lordalia Support: " + SdlCache.ActiveVenue.Name + " - " + emailSubject;
                // An empty message becomes just the venue line. A null message throws here, before
                // the send.
                if (emailMessage.Length > 0)
                {
                    emailMessage = SdlCache.ActiveVenue.Name + " (LO" + SdlCache.ActiveVenue.VenueID.ToString() + ")\n\n" + emailMessage;
                }
                else
                {
                    emailMessage = SdlCache.ActiveVenue.Name + " (LO" + SdlCache.ActiveVenue.VenueID.ToString() + ")";
                }
            }
            
            Send(emailSubject, emailMessage);
        }


        //
        // These methods are generic and can be called from anywhere if the SdlEmailMessageClass is imported
        //
        private static void Send(string emailSubject, string emailMessage)
        {
            // Every failure, from the line-ending rewrite to the send itself, is caught and
            // dropped, so callers cannot tell whether the mail went out.
            try
            {
                // Change Subject carriage returns (only \n) to \r\n
                emailSubject = emailSubject.Replace("\n", "\r\n");
                // The body gets the same \n to \r\n rewrite, so text that already holds \r\n ends
                // up with \r\r\n.
                emailMessage = emailMessage.Replace("\n", "\r\n");
                string[] recipList = new string[] { "support@helpdesk.example" };

                SdlMapiEmail sdlMail = new SdlMapiEmail();
                sdlMail.sendDirect(emailSubject, emailMessage, recipList, null, null, null);
            }
            catch
            {
            }
        }
    }

}
