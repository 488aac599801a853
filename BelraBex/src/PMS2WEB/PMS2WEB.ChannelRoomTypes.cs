/*
 * Wraps a set of remote SOAP operations about room types, product types, hotel codes, rates and
 * venue attractions as methods of a SoapHttpClientProtocol subclass. Each operation comes as a
 * blocking method, two async starters, and a private completion handler. The blocking method packs
 * its inputs into an object array and calls Invoke. Invoke returns the response as an array with
 * the return value at index 0 and any out values after it. Each async starter creates its
 * SendOrPostCallback field once, then calls InvokeAsync. When the call ends, the handler turns the
 * raw InvokeCompletedEventArgs into a typed Completed event. Every call that carries
 * SoapHeaderAttribute sends the value of the AuthenticationHeaderValue member as a SOAP header, so
 * set it before calling.
 */
#pragma warning disable 1591

namespace BelraBex.PMS2WEB {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class PMS2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Passes a null user state, so the Completed event carries no caller token.
        /// </summary>
        public void GetChannelRoomTypesAsync(int pVenueID, int pChannelID) {
            this.GetChannelRoomTypesAsync(pVenueID, pChannelID, null);
        }
        
        /// <summary>
        /// Returns at once, and the result comes later through GetChannelRoomTypesCompleted.
        /// InvokeAsync captures the caller's SynchronizationContext, so the event is raised on that
        /// context, such as the UI thread. Any non-null userState must differ from the state of
        /// every other call still in flight on this instance, or InvokeAsync throws
        /// InvalidOperationException.
        /// </summary>
        public void GetChannelRoomTypesAsync(int pVenueID, int pChannelID, object userState) {
            // The delegate is built on the first async call and cached in the field, so later
            // calls reuse the same callback.
            if ((this.GetChannelRoomTypesOperationCompleted == null)) {
                this.GetChannelRoomTypesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetChannelRoomTypesOperationCompleted);
            }
            // The operation name string must match a SOAP method of this class, because the
            // request serializer is built from that method. The array order, venue then channel,
            // must match that method's parameter order.
            this.InvokeAsync("GetChannelRoomTypes", new object[] {
                        pVenueID,
                        pChannelID}, this.GetChannelRoomTypesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs on the captured context after the call finishes, fails or is cancelled. Here arg is
        /// always the InvokeCompletedEventArgs that InvokeAsync produced.
        /// </summary>
        private void OnGetChannelRoomTypesOperationCompleted(object arg) {
            // With no subscriber, the outcome is dropped, including any Error, so a failed call
            // passes without notice.
            if ((this.GetChannelRoomTypesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState pass through unchanged, so a handler
                // should check Error and Cancelled before it reads the results.
                this.GetChannelRoomTypesCompleted(this, new GetChannelRoomTypesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The header value is read from the AuthenticationHeaderValue member at call time. The
        /// first string is the SOAPAction. With Literal use and Wrapped style, the parameters are
        /// written as child elements of one element named after the operation, in the given
        /// namespace.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/LoadChannelRoomTypeImages", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadChannelRoomTypeImages(int pVenueID, int pChannelID, int pChannelPropertyID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] roomTypeBuffer, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Invoke blocks until the response arrives. A SOAP fault is thrown as SoapException
            // and a transport failure as WebException. The roomTypeBuffer bytes are sent as base64
            // text because of the base64Binary element type. For example, the bytes {1,2,3} go on
            // the wire as "AQID".
            object[] results = this.Invoke("LoadChannelRoomTypeImages", new object[] {
                        pVenueID,
                        pChannelID,
                        pChannelPropertyID,
                        roomTypeBuffer});
            // Out values follow the return value in declaration order. This method has a single
            // out parameter, so dataBuffer sits at index 1.
            dataBuffer = ((byte[])(results[1]));
            // Index 0 is the operation's own bool return value. It is separate from the out
            // buffer, so the caller should check it before trusting dataBuffer.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void LoadChannelRoomTypeImagesAsync(int pVenueID, int pChannelID, int pChannelPropertyID, byte[] roomTypeBuffer) {
            this.LoadChannelRoomTypeImagesAsync(pVenueID, pChannelID, pChannelPropertyID, roomTypeBuffer, null);
        }
        
        /// <summary>
        /// Starts the call and returns without waiting. The byte buffer is read when the request is
        /// written, so changing it before completion can change what is sent.
        /// </summary>
        public void LoadChannelRoomTypeImagesAsync(int pVenueID, int pChannelID, int pChannelPropertyID, byte[] roomTypeBuffer, object userState) {
            // The callback is created once, on the first use of this overload, and reused after
            // that.
            if ((this.LoadChannelRoomTypeImagesOperationCompleted == null)) {
                this.LoadChannelRoomTypeImagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadChannelRoomTypeImagesOperationCompleted);
            }
            // The four values go in the same order as in the blocking method: venue, channel,
            // channel property, buffer.
            this.InvokeAsync("LoadChannelRoomTypeImages", new object[] {
                        pVenueID,
                        pChannelID,
                        pChannelPropertyID,
                        roomTypeBuffer}, this.LoadChannelRoomTypeImagesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Converts the raw completion into the typed LoadChannelRoomTypeImagesCompleted event. The
        /// out buffer stays inside Results at the same index as in the blocking call.
        /// </summary>
        private void OnLoadChannelRoomTypeImagesOperationCompleted(object arg) {
            // No subscriber means the response and any error are discarded.
            if ((this.LoadChannelRoomTypeImagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoadChannelRoomTypeImagesCompleted(this, new LoadChannelRoomTypeImagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetAllRoomTypeFacilities", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetAllRoomTypeFacilities([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // The empty array matches an operation with no inputs. The request still carries the
            // authentication header and an empty wrapper element.
            object[] results = this.Invoke("GetAllRoomTypeFacilities", new object[0]);
            // dataBuffer, the only out parameter, is at index 1. It is decoded from base64 back
            // into raw bytes.
            dataBuffer = ((byte[])(results[1]));
            // The bool at index 0 is the operation's own success result.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void GetAllRoomTypeFacilitiesAsync() {
            this.GetAllRoomTypeFacilitiesAsync(null);
        }
        
        /// <summary>
        /// The result arrives later through GetAllRoomTypeFacilitiesCompleted, on the context that
        /// called this method.
        /// </summary>
        public void GetAllRoomTypeFacilitiesAsync(object userState) {
            if ((this.GetAllRoomTypeFacilitiesOperationCompleted == null)) {
                this.GetAllRoomTypeFacilitiesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllRoomTypeFacilitiesOperationCompleted);
            }
            // An empty parameter array is passed here too, matching the blocking call.
            this.InvokeAsync("GetAllRoomTypeFacilities", new object[0], this.GetAllRoomTypeFacilitiesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raised once per completed, failed or cancelled call. Handlers see the same Results
        /// layout as the blocking method: the bool first, then the buffer.
        /// </summary>
        private void OnGetAllRoomTypeFacilitiesOperationCompleted(object arg) {
            if ((this.GetAllRoomTypeFacilitiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAllRoomTypeFacilitiesCompleted(this, new GetAllRoomTypeFacilitiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/ProductTypeExists", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ProductTypeExists(int pChannelID, int pVenueID, string pProductTypeDesc, int pProductTypeID, out int pOutProductTypeID) {
            // The order here is channel first, then venue. This differs from most operations in
            // this class, so swapping the two ints would compile but send the wrong values.
            object[] results = this.Invoke("ProductTypeExists", new object[] {
                        pChannelID,
                        pVenueID,
                        pProductTypeDesc,
                        pProductTypeID});
            // The int at index 1 fills pOutProductTypeID. It is unboxed directly, so the response
            // must carry an int there.
            pOutProductTypeID = ((int)(results[1]));
            // The bool at index 0 is the operation's own return value.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state, keeping the channel-then-venue argument order.
        /// </summary>
        public void ProductTypeExistsAsync(int pChannelID, int pVenueID, string pProductTypeDesc, int pProductTypeID) {
            this.ProductTypeExistsAsync(pChannelID, pVenueID, pProductTypeDesc, pProductTypeID, null);
        }
        
        /// <summary>
        /// Any non-null userState must be distinct among this instance's outstanding calls. It
        /// comes back unchanged in the Completed event's UserState.
        /// </summary>
        public void ProductTypeExistsAsync(int pChannelID, int pVenueID, string pProductTypeDesc, int pProductTypeID, object userState) {
            if ((this.ProductTypeExistsOperationCompleted == null)) {
                this.ProductTypeExistsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnProductTypeExistsOperationCompleted);
            }
            // The argument order matches the blocking overload exactly: channel, venue,
            // description, product type id.
            this.InvokeAsync("ProductTypeExists", new object[] {
                        pChannelID,
                        pVenueID,
                        pProductTypeDesc,
                        pProductTypeID}, this.ProductTypeExistsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Forwards the outcome to ProductTypeExistsCompleted. The out id stays in Results at index
        /// 1.
        /// </summary>
        private void OnProductTypeExistsOperationCompleted(object arg) {
            if ((this.ProductTypeExistsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ProductTypeExistsCompleted(this, new ProductTypeExistsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetChannelPropertyID", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetChannelPropertyID(int pChannelID, int pVenueID, string pHotelCode, int pProductTypeID, out int pChannelPropertyID) {
            // As with ProductTypeExists, the channel id comes before the venue id. The hotel code
            // string goes as a plain XML element.
            object[] results = this.Invoke("GetChannelPropertyID", new object[] {
                        pChannelID,
                        pVenueID,
                        pHotelCode,
                        pProductTypeID});
            // The channel property id is taken from index 1 of the response array.
            pChannelPropertyID = ((int)(results[1]));
            // The bool at index 0 is the operation's own return value.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void GetChannelPropertyIDAsync(int pChannelID, int pVenueID, string pHotelCode, int pProductTypeID) {
            this.GetChannelPropertyIDAsync(pChannelID, pVenueID, pHotelCode, pProductTypeID, null);
        }
        
        /// <summary>
        /// Lazily creates the completion callback, then queues the request without blocking.
        /// </summary>
        public void GetChannelPropertyIDAsync(int pChannelID, int pVenueID, string pHotelCode, int pProductTypeID, object userState) {
            if ((this.GetChannelPropertyIDOperationCompleted == null)) {
                this.GetChannelPropertyIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetChannelPropertyIDOperationCompleted);
            }
            // The argument order must stay channel, venue, hotel code, product type id, matching
            // the blocking method.
            this.InvokeAsync("GetChannelPropertyID", new object[] {
                        pChannelID,
                        pVenueID,
                        pHotelCode,
                        pProductTypeID}, this.GetChannelPropertyIDOperationCompleted, userState);
        }
        
        /// <summary>
        /// Wraps the raw completion arguments in GetChannelPropertyIDCompletedEventArgs and raises
        /// the event when it has a subscriber.
        /// </summary>
        private void OnGetChannelPropertyIDOperationCompleted(object arg) {
            if ((this.GetChannelPropertyIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetChannelPropertyIDCompleted(this, new GetChannelPropertyIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadProductTypeInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadProductTypeInfo([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, out int pProductTypeID) {
            // The single input buffer goes as base64. The response carries a bool and one int out
            // value.
            object[] results = this.Invoke("UploadProductTypeInfo", new object[] {
                        dataBuffer});
            // The product type id comes from index 1 and is unboxed straight to int.
            pProductTypeID = ((int)(results[1]));
            // The bool at index 0 is the operation's own return value.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void UploadProductTypeInfoAsync(byte[] dataBuffer) {
            this.UploadProductTypeInfoAsync(dataBuffer, null);
        }
        
        /// <summary>
        /// The callback field is filled on first use. Concurrent calls with non-null states each
        /// need a distinct state object.
        /// </summary>
        public void UploadProductTypeInfoAsync(byte[] dataBuffer, object userState) {
            if ((this.UploadProductTypeInfoOperationCompleted == null)) {
                this.UploadProductTypeInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadProductTypeInfoOperationCompleted);
            }
            this.InvokeAsync("UploadProductTypeInfo", new object[] {
                        dataBuffer}, this.UploadProductTypeInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises UploadProductTypeInfoCompleted with the raw Results array and any Error or
        /// cancellation flag.
        /// </summary>
        private void OnUploadProductTypeInfoOperationCompleted(object arg) {
            if ((this.UploadProductTypeInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadProductTypeInfoCompleted(this, new UploadProductTypeInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetHotelCode", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetHotelCode(int pVenueID, SyncType pSyncType, out string pHotelCode) {
            // pSyncType is a SyncType enum value. The XmlSerializer writes enum values by their
            // member names, not their numbers.
            object[] results = this.Invoke("GetHotelCode", new object[] {
                        pVenueID,
                        pSyncType});
            // The string hotel code at index 1 can be null if the response leaves the element out,
            // because casting null to string does not throw.
            pHotelCode = ((string)(results[1]));
            // The bool at index 0 is the operation's own return value.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void GetHotelCodeAsync(int pVenueID, SyncType pSyncType) {
            this.GetHotelCodeAsync(pVenueID, pSyncType, null);
        }
        
        /// <summary>
        /// Returns at once, and the outcome comes through GetHotelCodeCompleted.
        /// </summary>
        public void GetHotelCodeAsync(int pVenueID, SyncType pSyncType, object userState) {
            if ((this.GetHotelCodeOperationCompleted == null)) {
                this.GetHotelCodeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetHotelCodeOperationCompleted);
            }
            // The argument order matches the blocking method: venue, then sync type.
            this.InvokeAsync("GetHotelCode", new object[] {
                        pVenueID,
                        pSyncType}, this.GetHotelCodeOperationCompleted, userState);
        }
        
        /// <summary>
        /// With no handler attached, the hotel code and any error are discarded.
        /// </summary>
        private void OnGetHotelCodeOperationCompleted(object arg) {
            if ((this.GetHotelCodeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetHotelCodeCompleted(this, new GetHotelCodeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetHotelCode1", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetHotelCode1(int pChannelPropertyID, out string pHotelCode) {
            // This is a distinct wire operation whose SOAPAction and operation name both end in 1.
            // It takes a channel property id instead of a venue and sync type.
            object[] results = this.Invoke("GetHotelCode1", new object[] {
                        pChannelPropertyID});
            // The hotel code string is read from index 1.
            pHotelCode = ((string)(results[1]));
            // The bool at index 0 is the operation's own return value.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void GetHotelCode1Async(int pChannelPropertyID) {
            this.GetHotelCode1Async(pChannelPropertyID, null);
        }
        
        /// <summary>
        /// Uses its own callback field and its own event, separate from GetHotelCode, so handlers
        /// for one overload never see results of the other.
        /// </summary>
        public void GetHotelCode1Async(int pChannelPropertyID, object userState) {
            if ((this.GetHotelCode1OperationCompleted == null)) {
                this.GetHotelCode1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetHotelCode1OperationCompleted);
            }
            // Passes the channel property id as the only input.
            this.InvokeAsync("GetHotelCode1", new object[] {
                        pChannelPropertyID}, this.GetHotelCode1OperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetHotelCode1Completed with the raw results and status.
        /// </summary>
        private void OnGetHotelCode1OperationCompleted(object arg) {
            if ((this.GetHotelCode1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetHotelCode1Completed(this, new GetHotelCode1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetLegalEntityID", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetLegalEntityID(int pVenueID, SyncType pSyncType, out string pLegalEntityID) {
            // Same inputs as GetHotelCode: venue id and SyncType. The output is a string legal
            // entity id, not a number.
            object[] results = this.Invoke("GetLegalEntityID", new object[] {
                        pVenueID,
                        pSyncType});
            // The id is taken at index 1 as a string, so it may be null when the element is
            // absent.
            pLegalEntityID = ((string)(results[1]));
            // The bool at index 0 is the operation's own return value.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void GetLegalEntityIDAsync(int pVenueID, SyncType pSyncType) {
            this.GetLegalEntityIDAsync(pVenueID, pSyncType, null);
        }
        
        /// <summary>
        /// Starts the request without blocking. The result comes through GetLegalEntityIDCompleted
        /// on the caller's context.
        /// </summary>
        public void GetLegalEntityIDAsync(int pVenueID, SyncType pSyncType, object userState) {
            if ((this.GetLegalEntityIDOperationCompleted == null)) {
                this.GetLegalEntityIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetLegalEntityIDOperationCompleted);
            }
            // The argument order must stay venue, then sync type.
            this.InvokeAsync("GetLegalEntityID", new object[] {
                        pVenueID,
                        pSyncType}, this.GetLegalEntityIDOperationCompleted, userState);
        }
        
        /// <summary>
        /// Forwards Results, Error, Cancelled and UserState unchanged.
        /// </summary>
        private void OnGetLegalEntityIDOperationCompleted(object arg) {
            if ((this.GetLegalEntityIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetLegalEntityIDCompleted(this, new GetLegalEntityIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetRateCodeInfos", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetRateCodeInfos(int pVenueID, SyncType pSyncType, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Sends venue and SyncType, and gets back a base64-decoded byte buffer of rate code
            // data.
            object[] results = this.Invoke("GetRateCodeInfos", new object[] {
                        pVenueID,
                        pSyncType});
            // The buffer at index 1 can be null if the response omits it.
            dataBuffer = ((byte[])(results[1]));
            // The bool at index 0 is the operation's own return value.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void GetRateCodeInfosAsync(int pVenueID, SyncType pSyncType) {
            this.GetRateCodeInfosAsync(pVenueID, pSyncType, null);
        }
        
        /// <summary>
        /// Builds the callback once, then queues the request.
        /// </summary>
        public void GetRateCodeInfosAsync(int pVenueID, SyncType pSyncType, object userState) {
            if ((this.GetRateCodeInfosOperationCompleted == null)) {
                this.GetRateCodeInfosOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRateCodeInfosOperationCompleted);
            }
            // The argument order matches the blocking method: venue, then sync type.
            this.InvokeAsync("GetRateCodeInfos", new object[] {
                        pVenueID,
                        pSyncType}, this.GetRateCodeInfosOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetRateCodeInfosCompleted. The buffer stays inside Results at index 1.
        /// </summary>
        private void OnGetRateCodeInfosOperationCompleted(object arg) {
            if ((this.GetRateCodeInfosCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRateCodeInfosCompleted(this, new GetRateCodeInfosCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/IsRateOnline", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsRateOnline(int pVenueID, int pRateNameID) {
            // With no out parameters, the response array holds only the return value.
            object[] results = this.Invoke("IsRateOnline", new object[] {
                        pVenueID,
                        pRateNameID});
            // The only answer is the bool at index 0. No separate flag tells a failed lookup apart
            // from a false result.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void IsRateOnlineAsync(int pVenueID, int pRateNameID) {
            this.IsRateOnlineAsync(pVenueID, pRateNameID, null);
        }
        
        /// <summary>
        /// The result arrives through IsRateOnlineCompleted, with the bool in Results at index 0.
        /// </summary>
        public void IsRateOnlineAsync(int pVenueID, int pRateNameID, object userState) {
            if ((this.IsRateOnlineOperationCompleted == null)) {
                this.IsRateOnlineOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsRateOnlineOperationCompleted);
            }
            // The argument order matches the blocking method: venue, then rate name id.
            this.InvokeAsync("IsRateOnline", new object[] {
                        pVenueID,
                        pRateNameID}, this.IsRateOnlineOperationCompleted, userState);
        }
        
        /// <summary>
        /// Drops the outcome when no handler is attached.
        /// </summary>
        private void OnIsRateOnlineOperationCompleted(object arg) {
            if ((this.IsRateOnlineCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsRateOnlineCompleted(this, new IsRateOnlineCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/IsRoomOnline", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsRoomOnline(int pVenueID, int pProductID) {
            // The second argument is a product id, sent in the same position as the rate id in
            // IsRateOnline.
            object[] results = this.Invoke("IsRoomOnline", new object[] {
                        pVenueID,
                        pProductID});
            // The bool at index 0 is the whole answer.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void IsRoomOnlineAsync(int pVenueID, int pProductID) {
            this.IsRoomOnlineAsync(pVenueID, pProductID, null);
        }
        
        /// <summary>
        /// Lazily creates the callback and starts the call.
        /// </summary>
        public void IsRoomOnlineAsync(int pVenueID, int pProductID, object userState) {
            if ((this.IsRoomOnlineOperationCompleted == null)) {
                this.IsRoomOnlineOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsRoomOnlineOperationCompleted);
            }
            // The argument order must stay venue, then product id.
            this.InvokeAsync("IsRoomOnline", new object[] {
                        pVenueID,
                        pProductID}, this.IsRoomOnlineOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises IsRoomOnlineCompleted with the raw results and status.
        /// </summary>
        private void OnIsRoomOnlineOperationCompleted(object arg) {
            if ((this.IsRoomOnlineCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsRoomOnlineCompleted(this, new IsRoomOnlineCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/IsRateLinkedToChannel", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsRateLinkedToChannel(int pVenueID, int pChannelID, int pRateNameID) {
            // Three inputs in the order venue, channel, rate name id. The response is a single
            // bool.
            object[] results = this.Invoke("IsRateLinkedToChannel", new object[] {
                        pVenueID,
                        pChannelID,
                        pRateNameID});
            // The bool at index 0 is the whole answer.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void IsRateLinkedToChannelAsync(int pVenueID, int pChannelID, int pRateNameID) {
            this.IsRateLinkedToChannelAsync(pVenueID, pChannelID, pRateNameID, null);
        }
        
        /// <summary>
        /// Starts the call. A non-null userState must be unique among calls still pending on this
        /// instance.
        /// </summary>
        public void IsRateLinkedToChannelAsync(int pVenueID, int pChannelID, int pRateNameID, object userState) {
            if ((this.IsRateLinkedToChannelOperationCompleted == null)) {
                this.IsRateLinkedToChannelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsRateLinkedToChannelOperationCompleted);
            }
            // The argument order matches the blocking method.
            this.InvokeAsync("IsRateLinkedToChannel", new object[] {
                        pVenueID,
                        pChannelID,
                        pRateNameID}, this.IsRateLinkedToChannelOperationCompleted, userState);
        }
        
        /// <summary>
        /// Forwards the completion to IsRateLinkedToChannelCompleted when it has subscribers.
        /// </summary>
        private void OnIsRateLinkedToChannelOperationCompleted(object arg) {
            if ((this.IsRateLinkedToChannelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsRateLinkedToChannelCompleted(this, new IsRateLinkedToChannelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/IsRateLinkedToChannels", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsRateLinkedToChannels(int pVenueID, int pRateNameID) {
            // Sends no channel id, only the venue and rate name id.
            object[] results = this.Invoke("IsRateLinkedToChannels", new object[] {
                        pVenueID,
                        pRateNameID});
            // The bool at index 0 is the whole answer.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void IsRateLinkedToChannelsAsync(int pVenueID, int pRateNameID) {
            this.IsRateLinkedToChannelsAsync(pVenueID, pRateNameID, null);
        }
        
        /// <summary>
        /// Uses its own callback field, separate from the single-channel operation.
        /// </summary>
        public void IsRateLinkedToChannelsAsync(int pVenueID, int pRateNameID, object userState) {
            if ((this.IsRateLinkedToChannelsOperationCompleted == null)) {
                this.IsRateLinkedToChannelsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsRateLinkedToChannelsOperationCompleted);
            }
            // The argument order must stay venue, then rate name id.
            this.InvokeAsync("IsRateLinkedToChannels", new object[] {
                        pVenueID,
                        pRateNameID}, this.IsRateLinkedToChannelsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises IsRateLinkedToChannelsCompleted with the raw results.
        /// </summary>
        private void OnIsRateLinkedToChannelsOperationCompleted(object arg) {
            if ((this.IsRateLinkedToChannelsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsRateLinkedToChannelsCompleted(this, new IsRateLinkedToChannelsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetVenueAttractions", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetVenueAttractions(int pVenueID, bool pIsActive, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // pIsActive is sent as an XML boolean. The attractions come back as a base64-decoded
            // byte buffer.
            object[] results = this.Invoke("GetVenueAttractions", new object[] {
                        pVenueID,
                        pIsActive});
            // The buffer at index 1 can be null if the response omits it.
            dataBuffer = ((byte[])(results[1]));
            // The bool at index 0 is the operation's own return value.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void GetVenueAttractionsAsync(int pVenueID, bool pIsActive) {
            this.GetVenueAttractionsAsync(pVenueID, pIsActive, null);
        }
        
        /// <summary>
        /// Builds the callback once and queues the request.
        /// </summary>
        public void GetVenueAttractionsAsync(int pVenueID, bool pIsActive, object userState) {
            if ((this.GetVenueAttractionsOperationCompleted == null)) {
                this.GetVenueAttractionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVenueAttractionsOperationCompleted);
            }
            // The argument order must stay venue, then active flag.
            this.InvokeAsync("GetVenueAttractions", new object[] {
                        pVenueID,
                        pIsActive}, this.GetVenueAttractionsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetVenueAttractionsCompleted with the raw results and status.
        /// </summary>
        private void OnGetVenueAttractionsOperationCompleted(object arg) {
            if ((this.GetVenueAttractionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVenueAttractionsCompleted(this, new GetVenueAttractionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetVenueAttractions1", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetVenueAttractions1(int pVenueID, int pChannelPropertyID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // This is a separate wire operation whose name ends in 1. Its second input is a
            // channel property id instead of the active flag.
            object[] results = this.Invoke("GetVenueAttractions1", new object[] {
                        pVenueID,
                        pChannelPropertyID});
            // The buffer is read from index 1.
            dataBuffer = ((byte[])(results[1]));
            // The bool at index 0 is the operation's own return value.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void GetVenueAttractions1Async(int pVenueID, int pChannelPropertyID) {
            this.GetVenueAttractions1Async(pVenueID, pChannelPropertyID, null);
        }
        
        /// <summary>
        /// Uses its own callback field and event, separate from GetVenueAttractions.
        /// </summary>
        public void GetVenueAttractions1Async(int pVenueID, int pChannelPropertyID, object userState) {
            if ((this.GetVenueAttractions1OperationCompleted == null)) {
                this.GetVenueAttractions1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVenueAttractions1OperationCompleted);
            }
            // The argument order must stay venue, then channel property id.
            this.InvokeAsync("GetVenueAttractions1", new object[] {
                        pVenueID,
                        pChannelPropertyID}, this.GetVenueAttractions1OperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetVenueAttractions1Completed with the raw results.
        /// </summary>
        private void OnGetVenueAttractions1OperationCompleted(object arg) {
            if ((this.GetVenueAttractions1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVenueAttractions1Completed(this, new GetVenueAttractions1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/SaveVenueAttractions", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveVenueAttractions([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer) {
            // Sends the buffer as base64 and gets back only a bool, with no out values.
            object[] results = this.Invoke("SaveVenueAttractions", new object[] {
                        dataBuffer});
            // The bool at index 0 is the operation's own return value.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Passes a null user state to the full overload.
        /// </summary>
        public void SaveVenueAttractionsAsync(byte[] dataBuffer) {
            this.SaveVenueAttractionsAsync(dataBuffer, null);
        }
        
        /// <summary>
        /// Sets the SaveVenueAttractionsOperationCompleted field on first use, then starts the
        /// request.
        /// </summary>
        public void SaveVenueAttractionsAsync(byte[] dataBuffer, object userState) {
            if ((this.SaveVenueAttractionsOperationCompleted == null)) {
                this.SaveVenueAttractionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveVenueAttractionsOperationCompleted);
            }
            // The buffer is serialized when the request is written, so it should stay unchanged
            // until the call completes.
            this.InvokeAsync("SaveVenueAttractions", new object[] {
                        dataBuffer}, this.SaveVenueAttractionsOperationCompleted, userState);
        }
    }
}

#pragma warning restore 1591
