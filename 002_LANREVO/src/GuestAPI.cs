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
    }
}
