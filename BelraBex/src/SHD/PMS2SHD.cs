using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using LanteLio;

namespace BelraBex.SHD
{
    /// <summary>
    /// The server's link to the vendor's help desk (SHD) through the SHD2WEB web service: it tells the help desk
    /// about this venue and asks it about the venue's backups kept on the vendor's side.
    /// </summary>
    public static class PMS2SHD
    {
        private static SHD2WEB.SHD2WEB getService()
        {
            SHD2WEB.SHD2WEB lService = new SHD2WEB.SHD2WEB();
            SHD2WEB.AuthenticationHeader lHeader = new SHD2WEB.AuthenticationHeader();
            lHeader.UserID = 1234;
            lHeader.Password = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("1234"));
            lService.AuthenticationHeaderValue = lHeader;
            return lService;
        }

        /// <summary>
        /// Sends the active venue's rooms (its active accommodation products), program version, web site and SMS setting to the help desk, with whether
        /// the GuestRevu survey and Majestic interfaces are active.
        /// </summary>
        public static bool UpdateVenueInfo(bool pGuestRevuActive, bool pMajesticActive)
        {
            SdlVenueInfo lVenue = SdlCache.ActiveVenue;
            Version lVersion = Assembly.GetExecutingAssembly().GetName().Version;
            return getService().UpdateClientFromPMS(lVenue.VenueID, SdlCache.Products.Count(p => p.IsActive && SdlCache.IsAccommodation(p.ProductID)), lVersion.Major, lVersion.Minor, lVersion.Build,
                lVersion.Revision, lVenue.WebSite, lVenue.AllowSMSWebservice, pGuestRevuActive, pMajesticActive);
        }

        /// <summary>
        /// The newest backup of the venue that the help desk holds (the one written last); an empty one, with
        /// LastWriteTime at DateTime.MinValue, when there is none.
        /// </summary>
        public static Client.ClientBackupDetails GetLatestBackupDataFromLordalia(int pVenueID)
        {
            byte[] lBuffer;
            List<Client.ClientBackupDetails> lBackups = null;
            if (getService().GetClientBackupsFileDetails(pVenueID, out lBuffer) && lBuffer != null)
            {
                using (MemoryStream ms = new MemoryStream(lBuffer))
                {
                    lBackups = (List<Client.ClientBackupDetails>)new BinaryFormatter { Binder = new LanteLio.ServiceBufferBinder() }.Deserialize(ms);
                }
            }
            if (lBackups == null || lBackups.Count == 0)
                return new Client.ClientBackupDetails();
            return lBackups.OrderByDescending(b => b.LastWriteTime).First();
        }
    }
}
