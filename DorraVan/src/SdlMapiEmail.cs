using System;
using System.IO;
using System.Linq;

namespace JalvaVel
{
    /// <summary>
    /// Hands a message to the user's own mail program through Simple MAPI: the recipients, the
    /// body and the attached files (the subject names the files). sendClient and
    /// sendClientOutlook are the ones the user then sends from the mail program,
    /// sendDirectOutlook sends straight away. Each returns false, after logging, when the mail
    /// could not be handed over.
    /// </summary>
    public class SdlMapiEmail
    {
        public bool sendClient(string pBody, string[] pTo, string[] pCc, string[] pBcc, string[] pAttachments)
        {
            return send(pBody, pTo, pCc, pBcc, pAttachments);
        }

        /// <summary>The body is HTML (a merged HTML document).</summary>
        public bool sendClientOutlook(string pBody, string[] pTo, string[] pCc, string[] pBcc, string[] pAttachments)
        {
            return send(pBody, pTo, pCc, pBcc, pAttachments);
        }

        public bool sendDirectOutlook(string pBody, string pTo, string[] pCc, string[] pBcc, string[] pAttachments)
        {
            return send(pBody, new[] { pTo }, pCc, pBcc, pAttachments);
        }

        private bool send(string pBody, string[] pTo, string[] pCc, string[] pBcc, string[] pAttachments)
        {
            try
            {
                string[] lFiles = (pAttachments ?? new string[0]).Where(a => !string.IsNullOrEmpty(a)).ToArray();
                string lSubject = string.Join(", ", lFiles.Select(a => Path.GetFileName(a)));
                return SimpleMapi.MapiMail.SendMail(lSubject, pBody, pTo, pCc, pBcc, lFiles);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("SdlMapiEmail: " + ex.Message);
                return false;
            }
        }
    }
}
