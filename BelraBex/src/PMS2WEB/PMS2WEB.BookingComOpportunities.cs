/*
 * Wraps a group of remote SOAP operations on the PMS2WEB client. The Get operations send venue,
 * channel or product-type numbers and receive a bool plus a base64-decoded byte buffer and, for
 * some, a message string. The Upload operations send such a buffer back and receive a bool and a
 * message. Every operation has a blocking method that calls Invoke and unpacks the returned object
 * array, and two Async overloads that start InvokeAsync with a lazily cached SendOrPostCallback
 * whose handler raises the matching Completed event. Each request carries the SOAP header held in
 * AuthenticationHeaderValue, so that member must be set before any call.
 */
namespace BelraBex.PMS2WEB {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;


    public partial class PMS2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event DeactivateBDCRoomsCompletedEventHandler DeactivateBDCRoomsCompleted;
        
        /// <remarks/>
        public event DeactivateBDCRooms1CompletedEventHandler DeactivateBDCRooms1Completed;
        
        /// <remarks/>
        public event UploadRoomTypeInfoFromChannelCompletedEventHandler UploadRoomTypeInfoFromChannelCompleted;
        
        /// <remarks/>
        public event UploadRoomTypeInfoFromChannel1CompletedEventHandler UploadRoomTypeInfoFromChannel1Completed;
        
        /// <remarks/>
        public event UploadProductInfoCompletedEventHandler UploadProductInfoCompleted;
        
        /// <remarks/>
        public event UploadRateInfoCompletedEventHandler UploadRateInfoCompleted;
        
        /// <remarks/>
        public event UploadRateNameCompletedEventHandler UploadRateNameCompleted;
        
        /// <remarks/>
        public event UploadRateInfo1CompletedEventHandler UploadRateInfo1Completed;
        
        /// <remarks/>
        public event UploadBookingComRateInfoCompletedEventHandler UploadBookingComRateInfoCompleted;
        
        /// <remarks/>
        public event UploadBookingComRateInfoNewCompletedEventHandler UploadBookingComRateInfoNewCompleted;
        
        /// <remarks/>
        public event UploadBookingComRateInfo1CompletedEventHandler UploadBookingComRateInfo1Completed;
        
        /// <remarks/>
        public event UploadChannelRateInfoCompletedEventHandler UploadChannelRateInfoCompleted;
        
        /// <remarks/>
        public event UploadReservationInfoCompletedEventHandler UploadReservationInfoCompleted;
        
        /// <remarks/>
        public event UploadContactInfoCompletedEventHandler UploadContactInfoCompleted;
        
        /// <remarks/>
        public event DownloadReservationInfoCompletedEventHandler DownloadReservationInfoCompleted;
        
        /// <remarks/>
        public event DeleteVenueInfoCompletedEventHandler DeleteVenueInfoCompleted;
        
        /// <remarks/>
        public event DeleteAllReservationsCompletedEventHandler DeleteAllReservationsCompleted;
        
        /// <remarks/>
        public event ResetAvailabilityCompletedEventHandler ResetAvailabilityCompleted;
        
        /// <remarks/>
        public event ResetAvailabilityNewCompletedEventHandler ResetAvailabilityNewCompleted;
        
        /// <remarks/>
        public event ResendAvailabilityCompletedEventHandler ResendAvailabilityCompleted;
        
        /// <remarks/>
        public event DownloadRoomsCompletedEventHandler DownloadRoomsCompleted;
        
        /// <remarks/>
        public event DownloadRoomTypesCompletedEventHandler DownloadRoomTypesCompleted;
        
        /// <remarks/>
        public event DownloadChannelRoomTypesCompletedEventHandler DownloadChannelRoomTypesCompleted;
        
        /// <remarks/>
        public event DownloadTransactionsCompletedEventHandler DownloadTransactionsCompleted;
        
        /// <remarks/>
        public event DownloadContactInfoCompletedEventHandler DownloadContactInfoCompleted;
        
        /// <remarks/>
        public event DownloadBilkerImagesCompletedEventHandler DownloadBilkerImagesCompleted;
        
        /// <remarks/>
        public event SearchBilkersCompletedEventHandler SearchBilkersCompleted;
        
        /// <remarks/>
        public event DownloadBilkerInfoCompletedEventHandler DownloadBilkerInfoCompleted;
        
        /// <remarks/>
        public event DownloadBilkerInfo2CompletedEventHandler DownloadBilkerInfo2Completed;
        
        /// <remarks/>
        public event UploadBilkerInfoCompletedEventHandler UploadBilkerInfoCompleted;
        
        /// <remarks/>
        public event UploadBilkerInfo1CompletedEventHandler UploadBilkerInfo1Completed;
        
        /// <remarks/>
        public event DownloadReservationsCompletedEventHandler DownloadReservationsCompleted;
        
        /// <remarks/>
        public event SetWebUpdatedCompletedEventHandler SetWebUpdatedCompleted;
        
        /// <remarks/>
        public event SetWebUpdated1CompletedEventHandler SetWebUpdated1Completed;
        
        /// <remarks/>
        public event SetWebUpdated2CompletedEventHandler SetWebUpdated2Completed;
        
        /// <remarks/>
        public event ResetWebUpdatedCompletedEventHandler ResetWebUpdatedCompleted;
        
        /// <remarks/>
        public event DeleteVenueRoomsCompletedEventHandler DeleteVenueRoomsCompleted;
        
        /// <remarks/>
        public event DeleteVenueProductsCompletedEventHandler DeleteVenueProductsCompleted;
        
        /// <remarks/>
        public event UploadImageInfoCompletedEventHandler UploadImageInfoCompleted;
        
        /// <remarks/>
        public event UploadImageInfoNewCompletedEventHandler UploadImageInfoNewCompleted;
        
        /// <remarks/>
        public event DeleteImageInfoCompletedEventHandler DeleteImageInfoCompleted;
        
        /// <remarks/>
        public event UploadGalleryImageInfoCompletedEventHandler UploadGalleryImageInfoCompleted;
        
        /// <remarks/>
        public event UploadGalleryImageInfo1CompletedEventHandler UploadGalleryImageInfo1Completed;
        
        /// <remarks/>
        public event UploadGalleryImageInfoNewCompletedEventHandler UploadGalleryImageInfoNewCompleted;
        
        /// <remarks/>
        public event UploadGalleryImagesCompletedEventHandler UploadGalleryImagesCompleted;
        
        /// <remarks/>
        public event UploadGalleryImagesToChannelCompletedEventHandler UploadGalleryImagesToChannelCompleted;
        
        /// <remarks/>
        public event UploadRoomTypeImagesCompletedEventHandler UploadRoomTypeImagesCompleted;
        
        /// <remarks/>
        public event GetGalleryImagesCompletedEventHandler GetGalleryImagesCompleted;
        
        /// <remarks/>
        public event GetGalleryImageCompletedEventHandler GetGalleryImageCompleted;
        
        /// <remarks/>
        public event DeleteGalleryImageInfoCompletedEventHandler DeleteGalleryImageInfoCompleted;
        
        /// <remarks/>
        public event DeleteGalleryImageInfosCompletedEventHandler DeleteGalleryImageInfosCompleted;
        
        /// <remarks/>
        public event DeleteVenueRoomCompletedEventHandler DeleteVenueRoomCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetBDCOpportunities", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetBDCOpportunities(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Invoke blocks until the response or a SOAP fault arrives. The string must equal this
            // method's own name, because Invoke uses it to find the binding metadata from the
            // attributes above. With the Wrapped parameter style, the parameter name pVenueID
            // becomes the XML element name. Renaming either one changes what goes on the wire.
            object[] results = this.Invoke("GetBDCOpportunities", new object[] {
                        pVenueID});
            // results holds the return value at index 0, followed by each out parameter in
            // signature order, so the only out parameter, the buffer, sits at index 1. It travels
            // as base64 text and arrives here as the decoded bytes. A null element simply casts to
            // a null array.
            dataBuffer = ((byte[])(results[1]));
            // Unboxing needs a real bool at index 0. The out buffer has to be assigned before this
            // return because C# requires every out parameter to be set on each path that returns
            // normally.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetBDCOpportunitiesAsync(int pVenueID) {
            // Passing null as userState leaves UserState null in the completion event. If several
            // of these calls run at once, a handler can only tell them apart when the caller uses
            // the other overload with distinct states.
            this.GetBDCOpportunitiesAsync(pVenueID, null);
        }
        
        /// <remarks/>
        public void GetBDCOpportunitiesAsync(int pVenueID, object userState) {
            // The callback delegate is created on the first async call and stored in
            // GetBDCOpportunitiesOperationCompleted. Every later call on this instance reuses that
            // same delegate instead of allocating a new one.
            if ((this.GetBDCOpportunitiesOperationCompleted == null)) {
                this.GetBDCOpportunitiesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBDCOpportunitiesOperationCompleted);
            }
            // InvokeAsync returns at once without a result. When the exchange ends, the cached
            // callback receives an InvokeCompletedEventArgs that carries the results array, any
            // error, the cancellation flag and the userState given here.
            this.InvokeAsync("GetBDCOpportunities", new object[] {
                        pVenueID}, this.GetBDCOpportunitiesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Bridges the untyped SendOrPostCallback to the typed GetBDCOpportunitiesCompleted event.
        /// arg is the InvokeCompletedEventArgs that InvokeAsync hands back, so the cast below
        /// depends on this method being registered only through the Async overload above.
        /// </summary>
        private void OnGetBDCOpportunitiesOperationCompleted(object arg) {
            // With no subscriber attached, the outcome is discarded, including any error.
            if ((this.GetBDCOpportunitiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The raw results array is passed on unchanged, so index 0 is the bool and index 1
                // is the buffer, as in the blocking call. Error and Cancelled let a handler tell a
                // failed or cancelled call from a completed one.
                this.GetBDCOpportunitiesCompleted(this, new GetBDCOpportunitiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetBDCOpportunities1", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetBDCOpportunities1(int pVenueID, int pChannelPropertyID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Same exchange as GetBDCOpportunities, but it also sends pChannelPropertyID. The
            // array must list the arguments in the same order as this method's parameters, because
            // the serializer matches them by position.
            object[] results = this.Invoke("GetBDCOpportunities1", new object[] {
                        pVenueID,
                        pChannelPropertyID});
            // There is still only one out parameter, so the buffer is at index 1 even though there
            // are two inputs. Inputs never appear in the results array.
            dataBuffer = ((byte[])(results[1]));
            // Index 0 is always the bool return value, whatever the number of inputs.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetBDCOpportunities1Async(int pVenueID, int pChannelPropertyID) {
            // Convenience overload that passes null as userState. See the three-argument form for
            // what that means for concurrent calls.
            this.GetBDCOpportunities1Async(pVenueID, pChannelPropertyID, null);
        }
        
        /// <remarks/>
        public void GetBDCOpportunities1Async(int pVenueID, int pChannelPropertyID, object userState) {
            // Uses its own cached delegate field, separate from the one for GetBDCOpportunities,
            // so each operation's completion is routed to its own handler.
            if ((this.GetBDCOpportunities1OperationCompleted == null)) {
                this.GetBDCOpportunities1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBDCOpportunities1OperationCompleted);
            }
            // The operation name and argument order must match the blocking GetBDCOpportunities1
            // above. Otherwise the request is serialized against the wrong method's metadata.
            this.InvokeAsync("GetBDCOpportunities1", new object[] {
                        pVenueID,
                        pChannelPropertyID}, this.GetBDCOpportunities1OperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetBDCOpportunities1Completed only when a handler is attached. Otherwise the
        /// completion is dropped.
        /// </summary>
        private void OnGetBDCOpportunities1OperationCompleted(object arg) {
            if ((this.GetBDCOpportunities1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The event args receive the unmodified results array, with the bool at index 0
                // and the buffer at index 1.
                this.GetBDCOpportunities1Completed(this, new GetBDCOpportunities1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetChannelDiscounts", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetChannelDiscounts(int pVenueID, int pChannelID, int pChannelPropertyID, out string pMessage, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Sends three integers in the order venue, channel, channel property.
            // UploadChannelDiscounts takes the same ids in a different order, and because all
            // three are int, the compiler cannot catch a swap.
            object[] results = this.Invoke("GetChannelDiscounts", new object[] {
                        pVenueID,
                        pChannelID,
                        pChannelPropertyID});
            // pMessage is the first out parameter in the signature, so it lands at index 1 and the
            // buffer at index 2. GetBDCPropertyScores declares them the other way round and reads
            // them swapped.
            pMessage = ((string)(results[1]));
            // A null element leaves dataBuffer null, so callers should check pMessage and the
            // returned bool before using the buffer.
            dataBuffer = ((byte[])(results[2]));
            // Both out parameters are assigned above because C# requires that before returning.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetChannelDiscountsAsync(int pVenueID, int pChannelID, int pChannelPropertyID) {
            // Forwards with a null userState.
            this.GetChannelDiscountsAsync(pVenueID, pChannelID, pChannelPropertyID, null);
        }
        
        /// <remarks/>
        public void GetChannelDiscountsAsync(int pVenueID, int pChannelID, int pChannelPropertyID, object userState) {
            // The delegate for this operation is created once per client instance, on the first
            // async call.
            if ((this.GetChannelDiscountsOperationCompleted == null)) {
                this.GetChannelDiscountsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetChannelDiscountsOperationCompleted);
            }
            // Argument order here must match the blocking GetChannelDiscounts, because the
            // serializer maps the array by position onto that method's parameters.
            this.InvokeAsync("GetChannelDiscounts", new object[] {
                        pVenueID,
                        pChannelID,
                        pChannelPropertyID}, this.GetChannelDiscountsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Typed completion for GetChannelDiscounts. Its results array has the message at index 1
        /// and the buffer at index 2, following the signature order of the blocking method.
        /// </summary>
        private void OnGetChannelDiscountsOperationCompleted(object arg) {
            if ((this.GetChannelDiscountsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error is set instead of usable results when the call fails, so handlers should
                // test Error and Cancelled before reading results.
                this.GetChannelDiscountsCompleted(this, new GetChannelDiscountsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetRoomTypeDescriptions", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetRoomTypeDescriptions(int pVenueID, int pChannelID, int pProductTypeID, out string pMessage, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Sends venue, channel and product type, in that order. UploadRoomTypeDescriptions
            // sends venue, product type and channel instead.
            object[] results = this.Invoke("GetRoomTypeDescriptions", new object[] {
                        pVenueID,
                        pChannelID,
                        pProductTypeID});
            // As in GetChannelDiscounts, pMessage comes before dataBuffer in the signature, so it
            // is index 1 and the buffer is index 2.
            pMessage = ((string)(results[1]));
            dataBuffer = ((byte[])(results[2]));
            // The bool is cast last, after both out parameters are filled.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetRoomTypeDescriptionsAsync(int pVenueID, int pChannelID, int pProductTypeID) {
            // Forwards to the overload with userState, passing null.
            this.GetRoomTypeDescriptionsAsync(pVenueID, pChannelID, pProductTypeID, null);
        }
        
        /// <remarks/>
        public void GetRoomTypeDescriptionsAsync(int pVenueID, int pChannelID, int pProductTypeID, object userState) {
            // The callback is cached in GetRoomTypeDescriptionsOperationCompleted after the first
            // use.
            if ((this.GetRoomTypeDescriptionsOperationCompleted == null)) {
                this.GetRoomTypeDescriptionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRoomTypeDescriptionsOperationCompleted);
            }
            // Must list the three ids in the same order as the blocking GetRoomTypeDescriptions.
            this.InvokeAsync("GetRoomTypeDescriptions", new object[] {
                        pVenueID,
                        pChannelID,
                        pProductTypeID}, this.GetRoomTypeDescriptionsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetRoomTypeDescriptionsCompleted when someone is subscribed, passing along
        /// results, error, cancellation and userState.
        /// </summary>
        private void OnGetRoomTypeDescriptionsOperationCompleted(object arg) {
            if ((this.GetRoomTypeDescriptionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRoomTypeDescriptionsCompleted(this, new GetRoomTypeDescriptionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetRoomTypeExpectations", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetRoomTypeExpectations(int pVenueID, int pChannelID, int pChannelPropertyID, int pProductTypeID, out string pMessage, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Four ids are sent in the order venue, channel, channel property, product type. The
            // matching upload sends them as venue, channel property, product type, channel.
            object[] results = this.Invoke("GetRoomTypeExpectations", new object[] {
                        pVenueID,
                        pChannelID,
                        pChannelPropertyID,
                        pProductTypeID});
            // Index 1 is the message and index 2 is the buffer, following the out-parameter order
            // in the signature.
            pMessage = ((string)(results[1]));
            dataBuffer = ((byte[])(results[2]));
            // Index 0 must hold a bool for the unboxing to succeed.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetRoomTypeExpectationsAsync(int pVenueID, int pChannelID, int pChannelPropertyID, int pProductTypeID) {
            // Null userState overload.
            this.GetRoomTypeExpectationsAsync(pVenueID, pChannelID, pChannelPropertyID, pProductTypeID, null);
        }
        
        /// <remarks/>
        public void GetRoomTypeExpectationsAsync(int pVenueID, int pChannelID, int pChannelPropertyID, int pProductTypeID, object userState) {
            // Lazily creates the callback delegate for this operation and keeps it for later
            // calls.
            if ((this.GetRoomTypeExpectationsOperationCompleted == null)) {
                this.GetRoomTypeExpectationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRoomTypeExpectationsOperationCompleted);
            }
            // Argument order mirrors the blocking GetRoomTypeExpectations exactly.
            this.InvokeAsync("GetRoomTypeExpectations", new object[] {
                        pVenueID,
                        pChannelID,
                        pChannelPropertyID,
                        pProductTypeID}, this.GetRoomTypeExpectationsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Converts the raw completion into GetRoomTypeExpectationsCompletedEventArgs. If no
        /// handler is attached, nothing happens.
        /// </summary>
        private void OnGetRoomTypeExpectationsOperationCompleted(object arg) {
            if ((this.GetRoomTypeExpectationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRoomTypeExpectationsCompleted(this, new GetRoomTypeExpectationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetLanguages", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetLanguages([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Takes no inputs, so an empty array is sent. The request still carries the
            // authentication header and an empty wrapper element named after the operation.
            object[] results = this.Invoke("GetLanguages", new object[0]);
            // With one out parameter, the buffer is at index 1.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetLanguagesAsync() {
            // Null userState overload for the parameterless operation.
            this.GetLanguagesAsync(null);
        }
        
        /// <remarks/>
        public void GetLanguagesAsync(object userState) {
            // The delegate is cached after the first call, just as for the operations that take
            // ids.
            if ((this.GetLanguagesOperationCompleted == null)) {
                this.GetLanguagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetLanguagesOperationCompleted);
            }
            // An empty argument array is passed here as well, matching the blocking call.
            this.InvokeAsync("GetLanguages", new object[0], this.GetLanguagesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetLanguagesCompleted with the raw results, whose index 1 holds the buffer.
        /// </summary>
        private void OnGetLanguagesOperationCompleted(object arg) {
            if ((this.GetLanguagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetLanguagesCompleted(this, new GetLanguagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadOpportunity", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadOpportunity([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, out string pMessage) {
            // Here the buffer is a request input, so the serializer encodes it as base64 in the
            // request. The only value coming back besides the bool is pMessage.
            object[] results = this.Invoke("UploadOpportunity", new object[] {
                        dataBuffer});
            // pMessage is the sole out parameter, so it is at index 1.
            pMessage = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UploadOpportunityAsync(byte[] dataBuffer) {
            // Forwards with a null userState. The buffer is sent as it is when the request is
            // serialized.
            this.UploadOpportunityAsync(dataBuffer, null);
        }
        
        /// <remarks/>
        public void UploadOpportunityAsync(byte[] dataBuffer, object userState) {
            // Creates the upload's completion delegate once and reuses it.
            if ((this.UploadOpportunityOperationCompleted == null)) {
                this.UploadOpportunityOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadOpportunityOperationCompleted);
            }
            // The buffer is the only argument, matching the single input of the blocking
            // UploadOpportunity.
            this.InvokeAsync("UploadOpportunity", new object[] {
                        dataBuffer}, this.UploadOpportunityOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises UploadOpportunityCompleted. Its results hold the bool at index 0 and the message
        /// at index 1.
        /// </summary>
        private void OnUploadOpportunityOperationCompleted(object arg) {
            if ((this.UploadOpportunityCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadOpportunityCompleted(this, new UploadOpportunityCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadChannelDiscounts", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadChannelDiscounts([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, int pChannelPropertyID, int pVenueID, int pChannelID, out string pMessage) {
            // The buffer goes first, then channel property, venue and channel. This differs from
            // the order used by GetChannelDiscounts, so callers passing the three ints must follow
            // this signature.
            object[] results = this.Invoke("UploadChannelDiscounts", new object[] {
                        dataBuffer,
                        pChannelPropertyID,
                        pVenueID,
                        pChannelID});
            // The single out parameter pMessage is at index 1.
            pMessage = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UploadChannelDiscountsAsync(byte[] dataBuffer, int pChannelPropertyID, int pVenueID, int pChannelID) {
            // Null userState overload. It keeps the same argument order as the blocking upload.
            this.UploadChannelDiscountsAsync(dataBuffer, pChannelPropertyID, pVenueID, pChannelID, null);
        }
        
        /// <remarks/>
        public void UploadChannelDiscountsAsync(byte[] dataBuffer, int pChannelPropertyID, int pVenueID, int pChannelID, object userState) {
            // Caches the delegate in UploadChannelDiscountsOperationCompleted on first use.
            if ((this.UploadChannelDiscountsOperationCompleted == null)) {
                this.UploadChannelDiscountsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadChannelDiscountsOperationCompleted);
            }
            // The order must match the blocking UploadChannelDiscounts: buffer, channel property,
            // venue, channel.
            this.InvokeAsync("UploadChannelDiscounts", new object[] {
                        dataBuffer,
                        pChannelPropertyID,
                        pVenueID,
                        pChannelID}, this.UploadChannelDiscountsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Typed completion for the discount upload. If no handler is attached, the result and any
        /// error are discarded.
        /// </summary>
        private void OnUploadChannelDiscountsOperationCompleted(object arg) {
            if ((this.UploadChannelDiscountsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadChannelDiscountsCompleted(this, new UploadChannelDiscountsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadRoomTypeDescriptions", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadRoomTypeDescriptions([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, int pVenueID, int pProductTypeID, int pChannelID, out string pMessage) {
            // Sends the buffer, then venue, product type and channel. This order differs from
            // GetRoomTypeDescriptions, which puts channel before product type.
            object[] results = this.Invoke("UploadRoomTypeDescriptions", new object[] {
                        dataBuffer,
                        pVenueID,
                        pProductTypeID,
                        pChannelID});
            // The message is at index 1 because it is the only out parameter.
            pMessage = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UploadRoomTypeDescriptionsAsync(byte[] dataBuffer, int pVenueID, int pProductTypeID, int pChannelID) {
            // Forwards with null userState.
            this.UploadRoomTypeDescriptionsAsync(dataBuffer, pVenueID, pProductTypeID, pChannelID, null);
        }
        
        /// <remarks/>
        public void UploadRoomTypeDescriptionsAsync(byte[] dataBuffer, int pVenueID, int pProductTypeID, int pChannelID, object userState) {
            // Creates the completion delegate once per instance.
            if ((this.UploadRoomTypeDescriptionsOperationCompleted == null)) {
                this.UploadRoomTypeDescriptionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadRoomTypeDescriptionsOperationCompleted);
            }
            // Argument order mirrors the blocking UploadRoomTypeDescriptions.
            this.InvokeAsync("UploadRoomTypeDescriptions", new object[] {
                        dataBuffer,
                        pVenueID,
                        pProductTypeID,
                        pChannelID}, this.UploadRoomTypeDescriptionsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises UploadRoomTypeDescriptionsCompleted with the raw results array, when a handler is
        /// attached.
        /// </summary>
        private void OnUploadRoomTypeDescriptionsOperationCompleted(object arg) {
            if ((this.UploadRoomTypeDescriptionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadRoomTypeDescriptionsCompleted(this, new UploadRoomTypeDescriptionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadRoomTypeExpectations", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadRoomTypeExpectations([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, int pVenueID, int pChannelProperty, int pProductTypeID, int pChannelID, out string pMessage) {
            // Five inputs are sent. The channel-property element is named pChannelProperty here,
            // because the Wrapped style takes element names from the parameter names as they
            // stand.
            object[] results = this.Invoke("UploadRoomTypeExpectations", new object[] {
                        dataBuffer,
                        pVenueID,
                        pChannelProperty,
                        pProductTypeID,
                        pChannelID});
            // The message is at index 1.
            pMessage = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UploadRoomTypeExpectationsAsync(byte[] dataBuffer, int pVenueID, int pChannelProperty, int pProductTypeID, int pChannelID) {
            // Null userState overload with the same five inputs.
            this.UploadRoomTypeExpectationsAsync(dataBuffer, pVenueID, pChannelProperty, pProductTypeID, pChannelID, null);
        }
        
        /// <remarks/>
        public void UploadRoomTypeExpectationsAsync(byte[] dataBuffer, int pVenueID, int pChannelProperty, int pProductTypeID, int pChannelID, object userState) {
            // Caches the delegate for this upload on first use.
            if ((this.UploadRoomTypeExpectationsOperationCompleted == null)) {
                this.UploadRoomTypeExpectationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadRoomTypeExpectationsOperationCompleted);
            }
            // The five arguments must follow the blocking method's parameter order.
            this.InvokeAsync("UploadRoomTypeExpectations", new object[] {
                        dataBuffer,
                        pVenueID,
                        pChannelProperty,
                        pProductTypeID,
                        pChannelID}, this.UploadRoomTypeExpectationsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Typed completion for the expectations upload, raised only if subscribed.
        /// </summary>
        private void OnUploadRoomTypeExpectationsOperationCompleted(object arg) {
            if ((this.UploadRoomTypeExpectationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadRoomTypeExpectationsCompleted(this, new UploadRoomTypeExpectationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetBookingComCAPIAuthorised", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetBookingComCAPIAuthorised(int pVenueID) {
            // Has no out parameters, so the response carries only the bool, at index 0.
            object[] results = this.Invoke("GetBookingComCAPIAuthorised", new object[] {
                        pVenueID});
            // A response without a bool at index 0 makes this unboxing throw.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetBookingComCAPIAuthorisedAsync(int pVenueID) {
            // Forwards with null userState.
            this.GetBookingComCAPIAuthorisedAsync(pVenueID, null);
        }
        
        /// <remarks/>
        public void GetBookingComCAPIAuthorisedAsync(int pVenueID, object userState) {
            // The callback is created once and reused for later checks.
            if ((this.GetBookingComCAPIAuthorisedOperationCompleted == null)) {
                this.GetBookingComCAPIAuthorisedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBookingComCAPIAuthorisedOperationCompleted);
            }
            // Sends only the venue id, as the blocking form does.
            this.InvokeAsync("GetBookingComCAPIAuthorised", new object[] {
                        pVenueID}, this.GetBookingComCAPIAuthorisedOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetBookingComCAPIAuthorisedCompleted. Its results contain just the bool.
        /// </summary>
        private void OnGetBookingComCAPIAuthorisedOperationCompleted(object arg) {
            if ((this.GetBookingComCAPIAuthorisedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetBookingComCAPIAuthorisedCompleted(this, new GetBookingComCAPIAuthorisedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetCAPIAuthorised", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetCAPIAuthorised(int pVenueID, int pChannelID, int pChannelPropertyID) {
            // Sends venue, channel and channel property, and gets back only a bool. The results
            // array therefore has a single element.
            object[] results = this.Invoke("GetCAPIAuthorised", new object[] {
                        pVenueID,
                        pChannelID,
                        pChannelPropertyID});
            // Index 0 is the only value read.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetCAPIAuthorisedAsync(int pVenueID, int pChannelID, int pChannelPropertyID) {
            // Null userState overload.
            this.GetCAPIAuthorisedAsync(pVenueID, pChannelID, pChannelPropertyID, null);
        }
        
        /// <remarks/>
        public void GetCAPIAuthorisedAsync(int pVenueID, int pChannelID, int pChannelPropertyID, object userState) {
            // Lazily creates this operation's own delegate.
            if ((this.GetCAPIAuthorisedOperationCompleted == null)) {
                this.GetCAPIAuthorisedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCAPIAuthorisedOperationCompleted);
            }
            // The argument order must match the blocking GetCAPIAuthorised.
            this.InvokeAsync("GetCAPIAuthorised", new object[] {
                        pVenueID,
                        pChannelID,
                        pChannelPropertyID}, this.GetCAPIAuthorisedOperationCompleted, userState);
        }
        
        /// <summary>
        /// Typed completion for the authorisation check. It fires only when a handler is attached.
        /// </summary>
        private void OnGetCAPIAuthorisedOperationCompleted(object arg) {
            if ((this.GetCAPIAuthorisedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCAPIAuthorisedCompleted(this, new GetCAPIAuthorisedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetBDCPropertyScores", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetBDCPropertyScores(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer, out string pMessage) {
            // One input. The two out parameters come back in signature order: buffer first, then
            // message.
            object[] results = this.Invoke("GetBDCPropertyScores", new object[] {
                        pVenueID});
            // Unlike GetChannelDiscounts, the buffer is declared before pMessage, so it is at
            // index 1.
            dataBuffer = ((byte[])(results[1]));
            // The message is therefore at index 2. Swapping these two indexes would make both
            // casts throw unless the values are null.
            pMessage = ((string)(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetBDCPropertyScoresAsync(int pVenueID) {
            // Forwards with a null userState.
            this.GetBDCPropertyScoresAsync(pVenueID, null);
        }
        
        /// <remarks/>
        public void GetBDCPropertyScoresAsync(int pVenueID, object userState) {
            // Creates the delegate for this operation once per instance.
            if ((this.GetBDCPropertyScoresOperationCompleted == null)) {
                this.GetBDCPropertyScoresOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBDCPropertyScoresOperationCompleted);
            }
            // Sends only the venue id, matching the blocking GetBDCPropertyScores.
            this.InvokeAsync("GetBDCPropertyScores", new object[] {
                        pVenueID}, this.GetBDCPropertyScoresOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetBDCPropertyScoresCompleted with results ordered as bool, buffer, message.
        /// </summary>
        private void OnGetBDCPropertyScoresOperationCompleted(object arg) {
            if ((this.GetBDCPropertyScoresCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The args get the same results array, so handlers must read the buffer at index 1
                // and the message at index 2.
                this.GetBDCPropertyScoresCompleted(this, new GetBDCPropertyScoresCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
