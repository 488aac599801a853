// The parts of the PMS2WEB proxy that the first commit names but lacks: the bodies of the operations the server
// code calls (their events and callback fields are in PMS2WEB.cs), the completion callbacks and async overload
// that other members name, AuthenticationHeader and the SyncType enum -- written the way wsdl.exe writes the others.
namespace BelraBex.PMS2WEB {

    public partial class PMS2WEB {

        /// <summary>
        /// Starts the UploadImageInfoNew call without blocking. InvokeAsync runs the request in the
        /// background and later calls the callback through the synchronization context that was
        /// current when this method ran, so UploadImageInfoNewCompleted is raised on that context
        /// (the UI thread in a forms program). userState comes back as the event's UserState and is
        /// also the key that CancelAsync takes to cancel this call, so calls running at the same
        /// time need distinct states to be told apart.
        /// </summary>
        public void UploadImageInfoNewAsync(byte[] imageBuffer, object userState) {
            // The callback delegate is built on the first call and kept in the field, so later
            // calls reuse it. It must point at OnUploadImageInfoNewOperationCompleted, or
            // completions would never reach the event.
            if ((this.UploadImageInfoNewOperationCompleted == null)) {
                this.UploadImageInfoNewOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadImageInfoNewOperationCompleted);
            }
            // The string names the proxy method whose SOAP attributes describe the message. The
            // array holds that method's in-parameters in declaration order. A misspelt name is not
            // caught by the compiler.
            this.InvokeAsync("UploadImageInfoNew", new object[] {
                        imageBuffer}, this.UploadImageInfoNewOperationCompleted, userState);
        }

        /// <summary>
        /// Runs once for each finished UploadImageInfoNew call, on the context captured when the
        /// call started. It turns the framework's InvokeCompletedEventArgs into the typed event
        /// args. Results holds the reply values with the return value first, Error holds the
        /// exception if the call failed, Cancelled tells whether CancelAsync stopped it, and
        /// UserState is the caller's object.
        /// </summary>
        private void OnUploadImageInfoNewOperationCompleted(object arg) {
            // When no handler is attached, the reply is dropped without notice, including any
            // error.
            if ((this.UploadImageInfoNewCompleted != null)) {
                // InvokeAsync hands its callback an InvokeCompletedEventArgs, so this cast matches
                // what arrives.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadImageInfoNewCompleted(this, new UploadImageInfoNewCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Does the same unpacking for SaveVenueAttractions. It raises
        /// SaveVenueAttractionsCompleted with the reply, error, cancel flag and user state, and
        /// does nothing when no handler is attached.
        /// </summary>
        private void OnSaveVenueAttractionsOperationCompleted(object arg) {
            if ((this.SaveVenueAttractionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveVenueAttractionsCompleted(this, new SaveVenueAttractionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        private bool IsLocalFileSystemWebService(string url) {
            // Null and empty are answered before parsing, so they give false instead of an
            // exception.
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            // Any other string must be an absolute URI. A relative or malformed one makes the Uri
            // constructor throw UriFormatException, and this method does not catch it.
            System.Uri wsUri = new System.Uri(url);
            // When no port is written, Uri reports the scheme's default port (80 for http, 443 for
            // https), so such an http or https URL fails this test.
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each synchronous operation below follows one pattern. The SoapHeader attribute makes the
        /// proxy send the value held in its AuthenticationHeaderValue member as a SOAP header. The
        /// wrapped literal style sends the arguments as child elements named after the C#
        /// parameters, so renaming a parameter changes the message the server receives. Invoke
        /// blocks until the reply arrives and throws a SoapException when the server answers with a
        /// fault. Byte arrays marked base64Binary travel as base64 text.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadRoomTypeInfoFromChannel", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadRoomTypeInfoFromChannel([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, int pChannelID, out string pError) {
            // Only in-parameters go into the request array, in declaration order; the out
            // parameter pError is not sent.
            object[] results = this.Invoke("UploadRoomTypeInfoFromChannel", new object[] {
                        dataBuffer,
                        pChannelID});
            // Invoke returns the return value at index 0, then each out or ref parameter in
            // declaration order, so index 1 is pError here. Adding a parameter shifts these
            // indices.
            pError = ((string)(results[1]));
            return ((bool)(results[0]));
        }

        /// <summary>
        /// Here the bytes flow only from server to client. dataBuffer is out, so nothing is sent
        /// for it, and index 1 of the reply fills it.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadRoomTypes", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadRoomTypes(int pVenueID, int pChannelID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            object[] results = this.Invoke("DownloadRoomTypes", new object[] {
                        pVenueID,
                        pChannelID});
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        /// <summary>
        /// Both IDs are plain ints sent as separate elements. Swapping them at the call site
        /// compiles but sends each value under the other's name.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetVenueFeePolicies1", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetVenueFeePolicies1(int pVenueID, int pChannelPropertyID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            object[] results = this.Invoke("GetVenueFeePolicies1", new object[] {
                        pVenueID,
                        pChannelPropertyID});
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        /// <summary>
        /// Sends one buffer and reads back only the bool at index 0; this reply has no out values
        /// to unpack.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/SaveVenueFeePolicies", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveVenueFeePolicies([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer) {
            object[] results = this.Invoke("SaveVenueFeePolicies", new object[] {
                        dataBuffer});
            return ((bool)(results[0]));
        }

        /// <summary>
        /// pMessage arrives at index 1, after the bool, the same slot that pError uses in
        /// UploadRoomTypeInfoFromChannel.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadVenueFeePolicies", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadVenueFeePolicies([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, int pChannelID, out string pMessage) {
            object[] results = this.Invoke("UploadVenueFeePolicies", new object[] {
                        dataBuffer,
                        pChannelID});
            pMessage = ((string)(results[1]));
            return ((bool)(results[0]));
        }

        /// <summary>
        /// XmlSerializer writes pVenueIDs as a sequence of child elements, one per ID, and reads
        /// pVenueNames back the same way.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetVenueNamesFromSHD", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetVenueNamesFromSHD(int[] pVenueIDs, out string[] pVenueNames) {
            object[] results = this.Invoke("GetVenueNamesFromSHD", new object[] {
                        pVenueIDs});
            pVenueNames = ((string[])(results[1]));
            return ((bool)(results[0]));
        }

        /// <summary>
        /// Takes only the venue ID and gets the channel list back as a string array at index 1.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetVenueRateChannels", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetVenueRateChannels(int pVenueID, out string[] pChannels) {
            object[] results = this.Invoke("GetVenueRateChannels", new object[] {
                        pVenueID});
            pChannels = ((string[])(results[1]));
            return ((bool)(results[0]));
        }

        /// <summary>
        /// Has the same request and reply shape as GetVenueFeePolicies1: two int IDs go in and a
        /// base64 buffer comes out.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetVenueRestaurant1", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetVenueRestaurant1(int pVenueID, int pChannelPropertyID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            object[] results = this.Invoke("GetVenueRestaurant1", new object[] {
                        pVenueID,
                        pChannelPropertyID});
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        /// <summary>
        /// Both arguments are byte arrays marked base64Binary. pProductTypeIDs therefore travels as
        /// raw bytes in base64 form, not as a list of numbers, and its byte layout is whatever
        /// caller and server agree on.
        /// </summary>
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
            // results[1] holds a boxed int, which this cast unboxes into pCRSReservationID.
            pCRSReservationID = ((int)(results[1]));
            return ((bool)(results[0]));
        }

        // the operations the desktop forms (WelroVex) call, with the arguments they pass
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DeleteImageInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteImageInfo(string pTableName, string pFieldName, int pVenueID, int pID, string pIDFieldName) {
            // All five arguments are sent in this order as elements named after the parameters.
            // The table and field names are plain strings that the service interprets.
            object[] results = this.Invoke("DeleteImageInfo", new object[] {
                        pTableName,
                        pFieldName,
                        pVenueID,
                        pID,
                        pIDFieldName});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadGalleryImage", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int UploadGalleryImage([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] imageBuffer, int pVenueID, int pGalleryID, int pImageNo, string pCaption) {
            // This operation returns an int rather than a bool and has no out values.
            object[] results = this.Invoke("UploadGalleryImage", new object[] {
                        imageBuffer,
                        pVenueID,
                        pGalleryID,
                        pImageNo,
                        pCaption});
            // Index 0 is the service's int return value, unboxed here; nothing else is read from
            // the reply.
            return ((int)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadProductInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadProductInfo([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, ref int pProductID) {
            // Because pProductID is ref, its current value is sent with the request and then
            // overwritten from index 1 of the reply. After a successful call the caller's variable
            // holds the server's value; if Invoke throws, it keeps the value passed in.
            object[] results = this.Invoke("UploadProductInfo", new object[] {
                        dataBuffer,
                        pProductID});
            pProductID = ((int)(results[1]));
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DeleteAllReservations", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteAllReservations(int pVenueID) {
            object[] results = this.Invoke("DeleteAllReservations", new object[] {
                        pVenueID});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DeleteGalleryImageInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteGalleryImageInfo(int pVenueID, int pImageID) {
            // The venue ID comes first, then the image ID. Both are ints, so swapping them
            // compiles but sends each value under the other element's name.
            object[] results = this.Invoke("DeleteGalleryImageInfo", new object[] {
                        pVenueID,
                        pImageID});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DeleteRateRules", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteRateRules([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, bool pIsOwnWebsite) {
            // pIsOwnWebsite goes out as an XML boolean element next to the base64 buffer.
            object[] results = this.Invoke("DeleteRateRules", new object[] {
                        dataBuffer,
                        pIsOwnWebsite});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DeleteVenueInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteVenueInfo(int pVenueID) {
            object[] results = this.Invoke("DeleteVenueInfo", new object[] {
                        pVenueID});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DeleteVenueRoom", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteVenueRoom(int pRoomID, int pVenueID) {
            // The order here is room ID first and venue ID second, the reverse of most methods in
            // this class. The element names follow the parameters, so a caller that swaps the two
            // ints sends the wrong IDs without a compile error.
            object[] results = this.Invoke("DeleteVenueRoom", new object[] {
                        pRoomID,
                        pVenueID});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadRooms", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadRooms(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] ref byte[] dataBuffer) {
            // dataBuffer is ref, so whatever the caller passes in is uploaded before it is
            // replaced by the reply at index 1. Passing a large buffer in makes the request that
            // much larger.
            object[] results = this.Invoke("DownloadRooms", new object[] {
                        pVenueID,
                        dataBuffer});
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetVenueChannelRateRules", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetVenueChannelRateRules(int pVenueID, int pChannelID, int pRateID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] ref byte[] dataBuffer) {
            // Uses the same ref handling as DownloadRooms: the buffer is sent fourth, after the
            // three IDs, and replaced from index 1.
            object[] results = this.Invoke("GetVenueChannelRateRules", new object[] {
                        pVenueID,
                        pChannelID,
                        pRateID,
                        dataBuffer});
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/ResetAvailability", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ResetAvailability(int pVenueID, string pIn1RoomCode, string peResRoomCode, int pMaxRooms) {
            // The two room codes are plain strings sent between the venue ID and pMaxRooms, in
            // this order.
            object[] results = this.Invoke("ResetAvailability", new object[] {
                        pVenueID,
                        pIn1RoomCode,
                        peResRoomCode,
                        pMaxRooms});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadContactInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadContactInfo([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, ref int pImageID) {
            // As in UploadProductInfo, pImageID is sent with the request and then replaced by the
            // server's value from index 1.
            object[] results = this.Invoke("UploadContactInfo", new object[] {
                        dataBuffer,
                        pImageID});
            pImageID = ((int)(results[1]));
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadGalleryImageInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadGalleryImageInfo([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] imageBuffer, int pVenueID, int pImageID) {
            // Takes three in-parameters and returns no out values; only the bool is read back.
            object[] results = this.Invoke("UploadGalleryImageInfo", new object[] {
                        imageBuffer,
                        pVenueID,
                        pImageID});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadRateInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadRateInfo([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer) {
            object[] results = this.Invoke("UploadRateInfo", new object[] {
                        dataBuffer});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadRoomInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadRoomInfo(LANREVO.SdlRoom pRoom, out string pError) {
            // pRoom is a type, not a byte array, so XmlSerializer writes its public members as
            // nested elements. Changing the members of LANREVO.SdlRoom changes the request that is
            // sent.
            object[] results = this.Invoke("UploadRoomInfo", new object[] {
                        pRoom});
            pError = ((string)(results[1]));
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadVenueInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadVenueInfo([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer) {
            object[] results = this.Invoke("UploadVenueInfo", new object[] {
                        dataBuffer});
            return ((bool)(results[0]));
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.lordalia.co.za/crs/")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://services.lordalia.co.za/crs/", IsNullable=false)]
    public partial class AuthenticationHeader : System.Web.Services.Protocols.SoapHeader {
        /// <summary>
        /// XmlSerializer writes each public read-write property of this header as a child element
        /// named after it. UserID and Password therefore travel in the SOAP header of every
        /// operation marked with the SoapHeader attribute.
        /// </summary>
        public int UserID { get; set; }
        /// <summary>
        /// XmlSerializer leaves a null Password out of the header element.
        /// </summary>
        public string Password { get; set; }
    }
    /// <summary>The service's channel kinds (its SdlReservation.SyncType), sent by name as XML.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.lordalia.co.za/crs/")]
    public enum SyncType {
        /// <summary>
        /// XmlSerializer writes and reads these members by name, so the spelling, letter case
        /// included, must match the service. An unknown name in a reply makes deserialization
        /// throw. The numeric values are implicit: In1 is 0 and each following member is one
        /// higher, which matters only where code casts to or from int.
        /// </summary>
        In1,
        /// <summary>
        /// The lower-case first letter is part of the name sent on the wire.
        /// </summary>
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
        /// <summary>
        /// New members go after this one so that the existing members keep their numeric values.
        /// </summary>
        WebHotelier,
    }
}
