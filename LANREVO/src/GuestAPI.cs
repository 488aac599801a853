using System;
using System.Web.Services;

namespace LANREVO
{
    /// <summary>
    /// The guest registration web service (crs/GuestAPI.asmx): a venue's eGuest registration setup, kept in the
    /// CRS database by GuestRegistrationSetup and handed over as its BinaryFormatter bytes. It carries no header.
    /// </summary>
    [WebService(Namespace = "http://services.lordalia.co.za/crs/")]
    [WebServiceBinding(Name = "GuestAPISoap", Namespace = "http://services.lordalia.co.za/crs/")]
    public class GuestAPI : WebService
    {
        [WebMethod]
        public bool DownloadGuestRegistrationSetupInfo(int pVenueID, out byte[] pSetupInfo)
        {
            pSetupInfo = null;
            try
            {
                GuestRegistrationSetup lSetup = new GuestRegistrationSetup();
                if (!lSetup.LoadRegistrationSetup(pVenueID))
                {
                    return false;
                }
                pSetupInfo = LanteLio.SHD2WEB.ToBytes(lSetup);
                return true;
            }
            catch (Exception ex)
            {
                SdlDB.WriteGuestAPILog("DownloadGuestRegistrationSetupInfo", ex, false, pVenueID);
                return false;
            }
        }

        [WebMethod]
        public bool SaveGuestRegistrationSetupInfo(byte[] pSetupInfo)
        {
            try
            {
                return ((GuestRegistrationSetup)LanteLio.SHD2WEB.FromBytes(pSetupInfo)).SaveSetupInfo();
            }
            catch (Exception ex)
            {
                SdlDB.WriteGuestAPILog("SaveGuestRegistrationSetupInfo", ex, false);
                return false;
            }
        }
    }
}
