// The parts of the SHD2WEB proxy that its generated code names: the header type the
// operations send and the helper the constructor and Url setter call, written the way wsdl.exe writes them.
namespace BelraBex.SHD2WEB {

    public partial class SHD2WEB {

        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://internal.lordalia.co.za/")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://internal.lordalia.co.za/", IsNullable=false)]
    public partial class AuthenticationHeader : System.Web.Services.Protocols.SoapHeader {
        public int UserID { get; set; }
        public string Password { get; set; }
    }
}
