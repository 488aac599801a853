// The parts of the PMS2WEB proxy that the first commit names but lacks: the bodies of the operations the server
// code calls (their events and callback fields are in PMS2WEB.cs), the completion callbacks and async overload
// that other members name, AuthenticationHeader and the SyncType enum -- written the way wsdl.exe writes the others.
namespace BelraBex.PMS2WEB {

    public partial class PMS2WEB {

        public void UploadImageInfoNewAsync(byte[] imageBuffer, object userState) {
            if ((this.UploadImageInfoNewOperationCompleted == null)) {
                this.UploadImageInfoNewOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadImageInfoNewOperationCompleted);
            }
            this.InvokeAsync("UploadImageInfoNew", new object[] {
                        imageBuffer}, this.UploadImageInfoNewOperationCompleted, userState);
        }

        private void OnUploadImageInfoNewOperationCompleted(object arg) {
            if ((this.UploadImageInfoNewCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadImageInfoNewCompleted(this, new UploadImageInfoNewCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        private void OnSaveVenueAttractionsOperationCompleted(object arg) {
            if ((this.SaveVenueAttractionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveVenueAttractionsCompleted(this, new SaveVenueAttractionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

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

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetVenueFeePolicies1", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetVenueFeePolicies1(int pVenueID, int pChannelPropertyID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            object[] results = this.Invoke("GetVenueFeePolicies1", new object[] {
                        pVenueID,
                        pChannelPropertyID});
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/SaveVenueFeePolicies", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveVenueFeePolicies([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer) {
            object[] results = this.Invoke("SaveVenueFeePolicies", new object[] {
                        dataBuffer});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadVenueFeePolicies", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadVenueFeePolicies([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, int pChannelID, out string pMessage) {
            object[] results = this.Invoke("UploadVenueFeePolicies", new object[] {
                        dataBuffer,
                        pChannelID});
            pMessage = ((string)(results[1]));
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetVenueNamesFromSHD", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetVenueNamesFromSHD(int[] pVenueIDs, out string[] pVenueNames) {
            object[] results = this.Invoke("GetVenueNamesFromSHD", new object[] {
                        pVenueIDs});
            pVenueNames = ((string[])(results[1]));
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetVenueRateChannels", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetVenueRateChannels(int pVenueID, out string[] pChannels) {
            object[] results = this.Invoke("GetVenueRateChannels", new object[] {
                        pVenueID});
            pChannels = ((string[])(results[1]));
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetVenueRestaurant1", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetVenueRestaurant1(int pVenueID, int pChannelPropertyID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            object[] results = this.Invoke("GetVenueRestaurant1", new object[] {
                        pVenueID,
                        pChannelPropertyID});
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadRateInfo1", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadRateInfo1([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pProductTypeIDs) {
            object[] results = this.Invoke("UploadRateInfo1", new object[] {
                        dataBuffer,
                        pProductTypeIDs});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadReservationInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadReservationInfo([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, out int pCRSReservationID) {
            object[] results = this.Invoke("UploadReservationInfo", new object[] {
                        dataBuffer});
            pCRSReservationID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.lordalia.co.za/crs/")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://services.lordalia.co.za/crs/", IsNullable=false)]
    public partial class AuthenticationHeader : System.Web.Services.Protocols.SoapHeader {
        public int UserID { get; set; }
        public string Password { get; set; }
    }
    /// <summary>The service's channel kinds (its SdlReservation.SyncType), sent by name as XML.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.lordalia.co.za/crs/")]
    public enum SyncType {
        In1,
        eRes,
        Staah,
        JalvaNix,
        BookingCom,
        NBridge,
        Expedia,
        TripAdvisor,
        Agoda,
        BookingSuite,
        Sabre,
        MyAllocator,
        TravelBook,
        HostelWorld,
        AirBNB,
        Su,
        Tourvest,
        WebHotelier,
    }
}
