using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace LANREVO
{
    /// <summary>
    /// The credentials every PMS2WEB call carries in its SOAP header (the PMS sends UserID 1234 and the
    /// password "1234" in base 64).
    /// </summary>
    public class AuthenticationHeader : SoapHeader
    {
        public int UserID;
        public string Password;
    }

    /// <summary>
    /// The CRS web service (crs/pms2web.asmx) that the PMS desk and server call through their PMS2WEB proxies:
    /// venue, rooms, rates, channels, reservations and bilkers kept in the CRS database, each operation done by
    /// the LANREVO classes. Byte buffers are BinaryFormatter streams of LANREVO types, as the proxies' callers
    /// write and read them.
    /// </summary>
    [WebService(Namespace = "http://services.lordalia.co.za/crs/")]
    [WebServiceBinding(Name = "PMS2WEBSoap", Namespace = "http://services.lordalia.co.za/crs/")]
    public partial class PMS2WEB : WebService
    {
        public AuthenticationHeader AuthenticationHeaderValue;

        private const string BookingComNotReached = "Booking.com could not be reached";

        /// <summary>
        /// Refuses a call without the PMS's credentials.
        /// </summary>
        private void checkHeader()
        {
            if (AuthenticationHeaderValue == null || AuthenticationHeaderValue.UserID != 1234
                || AuthenticationHeaderValue.Password != Convert.ToBase64String(Encoding.UTF8.GetBytes("1234")))
            {
                throw new SoapException("Not authorised", SoapException.ClientFaultCode);
            }
        }

        private static byte[] toBytes(object pObject)
        {
            using (MemoryStream lStream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(lStream, pObject);
                return lStream.ToArray();
            }
        }

        private static object fromBytes(byte[] pBuffer)
        {
            using (MemoryStream lStream = new MemoryStream(pBuffer))
            {
                return new BinaryFormatter().Deserialize(lStream);
            }
        }

        #region Booking.com

        /// <summary>
        /// The venue's reviews on Booking.com: the Booking.com API is not reached from here.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetBDCGuestReviews(int pVenueID, out byte[] dataBuffer, out string pMessage)
        {
            checkHeader();
            dataBuffer = null;
            pMessage = BookingComNotReached;
            return false;
        }

        #endregion
    }
}
