// Stands in for Simple MAPI's MAPISendMail (mapi32.dll: hands a message to the desktop mail client), which
// Linux/Mono lacks. The message is written as an .eml file into the outbox folder -- the MAPI_OUTBOX environment
// variable, else <temp>/mapi-outbox -- where a run or test can read it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;

namespace SimpleMapi
{
    public static class MapiMail
    {
        public static string OutboxFolder
        {
            get
            {
                string lFolder = Environment.GetEnvironmentVariable("MAPI_OUTBOX");
                return string.IsNullOrEmpty(lFolder) ? Path.Combine(Path.GetTempPath(), "mapi-outbox") : lFolder;
            }
        }

        /// <summary>Sends without a dialog (MAPI_DIALOG not set). Returns false when there is no recipient.</summary>
        public static bool SendMail(string pSubject, string pBody, IEnumerable<string> pTo, IEnumerable<string> pCC,
            IEnumerable<string> pBCC, IEnumerable<string> pAttachments)
        {
            using (MailMessage lMessage = new MailMessage())
            {
                lMessage.From = new MailAddress("mapi@localhost");
                lMessage.Subject = pSubject ?? "";
                lMessage.Body = pBody ?? "";
                foreach (string a in pTo ?? new string[0]) if (!string.IsNullOrEmpty(a)) lMessage.To.Add(a);
                foreach (string a in pCC ?? new string[0]) if (!string.IsNullOrEmpty(a)) lMessage.CC.Add(a);
                foreach (string a in pBCC ?? new string[0]) if (!string.IsNullOrEmpty(a)) lMessage.Bcc.Add(a);
                if (lMessage.To.Count + lMessage.CC.Count + lMessage.Bcc.Count == 0)
                    return false;
                foreach (string f in pAttachments ?? new string[0]) if (!string.IsNullOrEmpty(f)) lMessage.Attachments.Add(new Attachment(f));

                Directory.CreateDirectory(OutboxFolder);
                using (SmtpClient lClient = new SmtpClient("localhost"))
                {
                    lClient.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                    lClient.PickupDirectoryLocation = OutboxFolder;
                    lClient.Send(lMessage);
                }
                return true;
            }
        }
    }
}
