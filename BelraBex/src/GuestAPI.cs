/*
 * SOAP client with two calls. DownloadGuestRegistrationSetupInfo sends a venue ID and gets back a
 * success flag plus the setup bytes. SaveGuestRegistrationSetupInfo sends bytes and gets back only
 * the flag.
 */
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace BelraBex
{
    /// <summary>
    /// Client of the guest registration web service, which keeps a venue's guest registration
    /// (eGuest) form setup as serialized bytes. SdlCache.GuestAPI sets its Url.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "GuestAPISoap", Namespace = "http://services.lordalia.co.za/crs/")]
    public class GuestAPI : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("http://services.lordalia.co.za/crs/DownloadGuestRegistrationSetupInfo", RequestNamespace = "http://services.lordalia.co.za/crs/", ResponseNamespace = "http://services.lordalia.co.za/crs/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool DownloadGuestRegistrationSetupInfo(int pVenueID, out byte[] pSetupInfo)
        {
            // Invoke returns the response parts in order: the return value at index 0, then the
            // out parameter at index 1.
            object[] results = this.Invoke("DownloadGuestRegistrationSetupInfo", new object[] { pVenueID });
            // pSetupInfo gets whatever the response held, even when the returned flag is false.
            pSetupInfo = (byte[])results[1];
            return (bool)results[0];
        }

        [SoapDocumentMethod("http://services.lordalia.co.za/crs/SaveGuestRegistrationSetupInfo", RequestNamespace = "http://services.lordalia.co.za/crs/", ResponseNamespace = "http://services.lordalia.co.za/crs/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool SaveGuestRegistrationSetupInfo(byte[] pSetupInfo)
        {
            // Only index 0 is read, because this call has no out parameters.
            object[] results = this.Invoke("SaveGuestRegistrationSetupInfo", new object[] { pSetupInfo });
            return (bool)results[0];
        }
    }
}
