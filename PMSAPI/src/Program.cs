using System;
using System.ServiceModel.Web;
using JalvaVel;
using static BelraBex.Enums;

namespace PMSAPI
{
    /// <summary>
    /// The API's start: the client core (SdlDB against the server in Lordalia.config, SdlCache), then the REST
    /// service on the port of the venue's POS setup (PosInfo.Port; 1600 when none is set) until Enter is pressed.
    /// </summary>
    public static class Program
    {
        /// <summary>Opens the service at http://localhost:pPort/PMSAPI/ (e.g. .../PMSAPI/GetInHouseGuests).</summary>
        public static WebServiceHost StartHost(int pPort)
        {
            WebServiceHost host = new WebServiceHost(typeof(PMSAPI), new Uri("http://localhost:" + pPort.ToString() + "/PMSAPI/"));
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            new SdlDB(ShAppTypes.APIServer);
            SdlDB.Active = true;
            new SdlCache(false);

            PosInfo posInfo = new PosInfo();
            posInfo.LoadAll();
            int port = posInfo.Port > 0 ? posInfo.Port : 1600;

            using (WebServiceHost host = StartHost(port))
            {
                Console.WriteLine("PMSAPI listening on http://localhost:" + port.ToString() + "/PMSAPI/ - press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
