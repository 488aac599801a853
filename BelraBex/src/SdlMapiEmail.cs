using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using SBase;

namespace BelraBex
{
    /// <summary>
    /// Sends mail from the server. sendDirect hands a plain message to the machine's mail client through
    /// Simple MAPI without showing a dialog; SendServer sends an HTML message through the SMTP server that
    /// the program's .config names (system.net/mailSettings). Both return false instead of throwing.
    /// </summary>
    public class SdlMapiEmail
    {
        public bool sendDirect(string pSubject, string pBody, string[] pTo, string[] pCC, string[] pBCC, string[] pAttachments)
        {
            try
            {
                return SimpleMapi.MapiMail.SendMail(pSubject, pBody, pTo, pCC, pBCC, pAttachments);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                return false;
            }
        }

        public static bool SendServer(Structs.Email pMail)
        {
            try
            {
                using (MailMessage lMessage = new MailMessage())
                {
                    lMessage.Subject = pMail.Subject ?? "";
                    lMessage.Body = pMail.Body ?? "";
                    lMessage.IsBodyHtml = true;
                    foreach (string a in pMail.TO ?? new List<string>()) lMessage.To.Add(a);
                    foreach (string a in pMail.CC ?? new List<string>()) lMessage.CC.Add(a);
                    foreach (string a in pMail.BCC ?? new List<string>()) lMessage.Bcc.Add(a);
                    foreach (string f in pMail.AttachFile ?? new List<string>()) lMessage.Attachments.Add(new Attachment(f));
                    if (lMessage.To.Count + lMessage.CC.Count + lMessage.Bcc.Count == 0)
                        return false;

                    using (SmtpClient lClient = new SmtpClient())
                    {
                        lClient.Send(lMessage);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                return false;
            }
        }
    }
}
