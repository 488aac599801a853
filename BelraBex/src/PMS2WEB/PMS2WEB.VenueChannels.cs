/*
 * Client-side proxy methods that forward venue and channel operations to a SOAP web service, as
 * part of a partial class deriving from SoapHttpClientProtocol. Each operation has a blocking
 * method and a pair of Async overloads. The blocking method sends its arguments through Invoke and
 * unpacks the returned object array: the return value is at index 0, then the out parameters
 * follow in declaration order. The Async overloads send the same arguments through InvokeAsync.
 * Each operation keeps one lazily created SendOrPostCallback field, and that callback raises the
 * matching Completed event only when a handler is attached. Every operation is marked to send the
 * SOAP header held in the member named AuthenticationHeaderValue, and warning 1591 about missing
 * XML documentation is turned off for the whole block and restored at its end.
 */
#pragma warning disable 1591

namespace BelraBex.PMS2WEB {
    public partial class PMS2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetBDCGuestReviews", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetBDCGuestReviews(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer, out string pMessage) {
            // Invoke looks up the SOAP action and namespaces from the attributes of the method
            // whose name is given as the string, so the string must match this method's name
            // exactly. The object array must list the in parameters in signature order, because
            // wrapped serialization matches them by position. A SOAP fault or transport error is
            // thrown from this call as an exception.
            object[] results = this.Invoke("GetBDCGuestReviews", new object[] {
                        pVenueID});
            // The reply array holds the return value first, then each out parameter in declaration
            // order. Here index 0 is the bool, index 1 the base64-decoded buffer and index 2 the
            // message, so a reply of (true, bytes, "OK") sets dataBuffer to bytes and pMessage to
            // "OK".
            dataBuffer = ((byte[])(results[1]));
            pMessage = ((string)(results[2]));
            // C# requires every out parameter to be assigned before the method returns, so the
            // bool at index 0 is unboxed only in the return statement, after both outputs are set.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetBDCGuestReviewsAsync(int pVenueID) {
            // Passing null as userState leaves this call without a key for CancelAsync.
            this.GetBDCGuestReviewsAsync(pVenueID, null);
        }
        
        /// <remarks/>
        public void GetBDCGuestReviewsAsync(int pVenueID, object userState) {
            // The completion delegate is built on the first async call and stored in the field.
            // Every later async call of this operation on the same instance reuses it instead of
            // allocating a new one.
            if ((this.GetBDCGuestReviewsOperationCompleted == null)) {
                this.GetBDCGuestReviewsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBDCGuestReviewsOperationCompleted);
            }
            // InvokeAsync returns at once and the reply is handled later through the stored
            // delegate, which the framework posts via the synchronization context captured here.
            // In a UI application the handler therefore runs on the thread that started the call.
            // A non-null userState must differ from that of any call still pending on this
            // instance, and it can be passed to CancelAsync.
            this.InvokeAsync("GetBDCGuestReviews", new object[] {
                        pVenueID}, this.GetBDCGuestReviewsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Turns the framework's untyped completion callback into this operation's typed Completed
        /// event.
        /// </summary>
        private void OnGetBDCGuestReviewsOperationCompleted(object arg) {
            // With no handler attached, the reply is dropped, including any Error. Async callers
            // must therefore subscribe to GetBDCGuestReviewsCompleted to see the outcome.
            if ((this.GetBDCGuestReviewsCompleted != null)) {
                // SendOrPostCallback types its argument as object; for calls started through
                // InvokeAsync it is an InvokeCompletedEventArgs, hence the cast.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results keeps the same layout as the blocking path (bool, buffer, message).
                // Error, Cancelled and UserState are passed through so a handler can tell a failed
                // or cancelled call from a successful one before it reads the results.
                this.GetBDCGuestReviewsCompleted(this, new GetBDCGuestReviewsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadBDCGuestReview", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadBDCGuestReview([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, out string pMessage) {
            // The buffer is sent as base64 text inside the XML body, so the payload grows by about
            // a third: a 3,000-byte buffer becomes 4,000 characters on the wire.
            object[] results = this.Invoke("UploadBDCGuestReview", new object[] {
                        dataBuffer});
            // This reply uses two entries: index 0 is the bool and index 1 the message. dataBuffer
            // is only sent and never returned, so there is no buffer slot.
            pMessage = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UploadBDCGuestReviewAsync(byte[] dataBuffer) {
            // Forwards with a null userState, so this call has no key for CancelAsync.
            this.UploadBDCGuestReviewAsync(dataBuffer, null);
        }
        
        /// <remarks/>
        public void UploadBDCGuestReviewAsync(byte[] dataBuffer, object userState) {
            if ((this.UploadBDCGuestReviewOperationCompleted == null)) {
                this.UploadBDCGuestReviewOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadBDCGuestReviewOperationCompleted);
            }
            // The same one-element argument array as the blocking call is queued, together with
            // the stored completion delegate.
            this.InvokeAsync("UploadBDCGuestReview", new object[] {
                        dataBuffer}, this.UploadBDCGuestReviewOperationCompleted, userState);
        }
        
        private void OnUploadBDCGuestReviewOperationCompleted(object arg) {
            // Handlers on UploadBDCGuestReviewCompleted receive the bool and the message in
            // Results, in that order.
            if ((this.UploadBDCGuestReviewCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadBDCGuestReviewCompleted(this, new UploadBDCGuestReviewCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetLordaliaChannelAgents", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetLordaliaChannelAgents(int pVenueID, int pChannelID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // pVenueID and pChannelID go out in that order. Both are int, so swapping them in this
            // array would still compile but would send each value under the other's element.
            object[] results = this.Invoke("GetLordaliaChannelAgents", new object[] {
                        pVenueID,
                        pChannelID});
            // No message comes back for this operation: results[1] is the buffer and there is no
            // third entry.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetLordaliaChannelAgentsAsync(int pVenueID, int pChannelID) {
            this.GetLordaliaChannelAgentsAsync(pVenueID, pChannelID, null);
        }
        
        /// <remarks/>
        public void GetLordaliaChannelAgentsAsync(int pVenueID, int pChannelID, object userState) {
            if ((this.GetLordaliaChannelAgentsOperationCompleted == null)) {
                this.GetLordaliaChannelAgentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetLordaliaChannelAgentsOperationCompleted);
            }
            // Both ids are queued in the same order as in the blocking call.
            this.InvokeAsync("GetLordaliaChannelAgents", new object[] {
                        pVenueID,
                        pChannelID}, this.GetLordaliaChannelAgentsOperationCompleted, userState);
        }
        
        private void OnGetLordaliaChannelAgentsOperationCompleted(object arg) {
            // The event is raised only if a handler is subscribed when the reply is processed;
            // subscribing after the call started still works as long as it happens before
            // completion.
            if ((this.GetLordaliaChannelAgentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetLordaliaChannelAgentsCompleted(this, new GetLordaliaChannelAgentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadLordaliaChannelAgents", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadLordaliaChannelAgents(int pVenueID, int pChannelID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer) {
            // Three arguments go out (two ids and the base64 buffer), yet the reply carries only
            // the bool, so index 0 is the only entry read.
            object[] results = this.Invoke("UploadLordaliaChannelAgents", new object[] {
                        pVenueID,
                        pChannelID,
                        dataBuffer});
            // The bool is the whole reported outcome of this upload. A false result comes with no
            // message, while a service fault surfaces as an exception thrown by Invoke.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UploadLordaliaChannelAgentsAsync(int pVenueID, int pChannelID, byte[] dataBuffer) {
            this.UploadLordaliaChannelAgentsAsync(pVenueID, pChannelID, dataBuffer, null);
        }
        
        /// <remarks/>
        public void UploadLordaliaChannelAgentsAsync(int pVenueID, int pChannelID, byte[] dataBuffer, object userState) {
            if ((this.UploadLordaliaChannelAgentsOperationCompleted == null)) {
                this.UploadLordaliaChannelAgentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadLordaliaChannelAgentsOperationCompleted);
            }
            // The buffer rides along with both ids in the queued argument array, in the same order
            // as the blocking call.
            this.InvokeAsync("UploadLordaliaChannelAgents", new object[] {
                        pVenueID,
                        pChannelID,
                        dataBuffer}, this.UploadLordaliaChannelAgentsOperationCompleted, userState);
        }
        
        private void OnUploadLordaliaChannelAgentsOperationCompleted(object arg) {
            if ((this.UploadLordaliaChannelAgentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results passed to the event args holds just the bool at index 0.
                this.UploadLordaliaChannelAgentsCompleted(this, new UploadLordaliaChannelAgentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/VenueAuthorised", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool VenueAuthorised(int pVenueID, int pChannelID) {
            // Only the venue and channel ids are sent, and a single bool is read back; no payload
            // travels in either direction.
            object[] results = this.Invoke("VenueAuthorised", new object[] {
                        pVenueID,
                        pChannelID});
            // The unboxing cast assumes index 0 holds a bool, which matches this method's declared
            // return type.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void VenueAuthorisedAsync(int pVenueID, int pChannelID) {
            this.VenueAuthorisedAsync(pVenueID, pChannelID, null);
        }
        
        /// <remarks/>
        public void VenueAuthorisedAsync(int pVenueID, int pChannelID, object userState) {
            if ((this.VenueAuthorisedOperationCompleted == null)) {
                this.VenueAuthorisedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVenueAuthorisedOperationCompleted);
            }
            // The venue id comes first and the channel id second, as in the blocking call.
            this.InvokeAsync("VenueAuthorised", new object[] {
                        pVenueID,
                        pChannelID}, this.VenueAuthorisedOperationCompleted, userState);
        }
        
        private void OnVenueAuthorisedOperationCompleted(object arg) {
            if ((this.VenueAuthorisedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // A handler reads the authorisation bool from index 0 of Results, after checking
                // Error and Cancelled.
                this.VenueAuthorisedCompleted(this, new VenueAuthorisedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetChannelRoomRates", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetChannelRoomRates(int pVenueID, int pChannelID, int pChannelPropertyID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Three ids go out in the order venue, channel, channel property, matching the
            // parameter list.
            object[] results = this.Invoke("GetChannelRoomRates", new object[] {
                        pVenueID,
                        pChannelID,
                        pChannelPropertyID});
            // results[1] is the decoded byte array for the requested rates. Its content is opaque
            // to this proxy and is passed back to the caller unchanged.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetChannelRoomRatesAsync(int pVenueID, int pChannelID, int pChannelPropertyID) {
            this.GetChannelRoomRatesAsync(pVenueID, pChannelID, pChannelPropertyID, null);
        }
        
        /// <remarks/>
        public void GetChannelRoomRatesAsync(int pVenueID, int pChannelID, int pChannelPropertyID, object userState) {
            if ((this.GetChannelRoomRatesOperationCompleted == null)) {
                this.GetChannelRoomRatesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetChannelRoomRatesOperationCompleted);
            }
            // The async path queues the same three ids in the same order.
            this.InvokeAsync("GetChannelRoomRates", new object[] {
                        pVenueID,
                        pChannelID,
                        pChannelPropertyID}, this.GetChannelRoomRatesOperationCompleted, userState);
        }
        
        private void OnGetChannelRoomRatesOperationCompleted(object arg) {
            if ((this.GetChannelRoomRatesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetChannelRoomRatesCompleted(this, new GetChannelRoomRatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DeleteVenueRoomType", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteVenueRoomType(int pProdTypeID, int pVenueID) {
            // This array starts with pProdTypeID and then pVenueID, the reverse of the venue-first
            // order used by, for example, GetChannelRoomRates. Keep it aligned with this method's
            // own parameter list rather than with neighbouring methods.
            object[] results = this.Invoke("DeleteVenueRoomType", new object[] {
                        pProdTypeID,
                        pVenueID});
            // The bool at index 0 is the only result of the deletion.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteVenueRoomTypeAsync(int pProdTypeID, int pVenueID) {
            this.DeleteVenueRoomTypeAsync(pProdTypeID, pVenueID, null);
        }
        
        /// <remarks/>
        public void DeleteVenueRoomTypeAsync(int pProdTypeID, int pVenueID, object userState) {
            if ((this.DeleteVenueRoomTypeOperationCompleted == null)) {
                this.DeleteVenueRoomTypeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteVenueRoomTypeOperationCompleted);
            }
            // The product type id is queued first here too, matching the blocking call.
            this.InvokeAsync("DeleteVenueRoomType", new object[] {
                        pProdTypeID,
                        pVenueID}, this.DeleteVenueRoomTypeOperationCompleted, userState);
        }
        
        private void OnDeleteVenueRoomTypeOperationCompleted(object arg) {
            if ((this.DeleteVenueRoomTypeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteVenueRoomTypeCompleted(this, new DeleteVenueRoomTypeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DeleteVenueRates", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteVenueRates(int venueID) {
            // Only the venue id is sent; no channel or room type narrows the request, and the bool
            // reply is the whole outcome.
            object[] results = this.Invoke("DeleteVenueRates", new object[] {
                        venueID});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteVenueRatesAsync(int venueID) {
            this.DeleteVenueRatesAsync(venueID, null);
        }
        
        /// <remarks/>
        public void DeleteVenueRatesAsync(int venueID, object userState) {
            if ((this.DeleteVenueRatesOperationCompleted == null)) {
                this.DeleteVenueRatesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteVenueRatesOperationCompleted);
            }
            // The single venue id is queued with the stored completion delegate.
            this.InvokeAsync("DeleteVenueRates", new object[] {
                        venueID}, this.DeleteVenueRatesOperationCompleted, userState);
        }
        
        private void OnDeleteVenueRatesOperationCompleted(object arg) {
            if ((this.DeleteVenueRatesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteVenueRatesCompleted(this, new DeleteVenueRatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetVenueChannelCurrencyNumber", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetVenueChannelCurrencyNumber(int pChannelID, int pVenueID) {
            // Here the channel id precedes the venue id, as in the parameter list. Both are int,
            // so the compiler would not catch a swap.
            object[] results = this.Invoke("GetVenueChannelCurrencyNumber", new object[] {
                        pChannelID,
                        pVenueID});
            // Unlike most operations here, this one returns an int, so results[0] is unboxed as
            // int. Casting it to bool, as the neighbouring methods do, would throw
            // InvalidCastException.
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void GetVenueChannelCurrencyNumberAsync(int pChannelID, int pVenueID) {
            this.GetVenueChannelCurrencyNumberAsync(pChannelID, pVenueID, null);
        }
        
        /// <remarks/>
        public void GetVenueChannelCurrencyNumberAsync(int pChannelID, int pVenueID, object userState) {
            if ((this.GetVenueChannelCurrencyNumberOperationCompleted == null)) {
                this.GetVenueChannelCurrencyNumberOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVenueChannelCurrencyNumberOperationCompleted);
            }
            this.InvokeAsync("GetVenueChannelCurrencyNumber", new object[] {
                        pChannelID,
                        pVenueID}, this.GetVenueChannelCurrencyNumberOperationCompleted, userState);
        }
        
        private void OnGetVenueChannelCurrencyNumberOperationCompleted(object arg) {
            if ((this.GetVenueChannelCurrencyNumberCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Handlers find the int, not a bool, at index 0 of Results.
                this.GetVenueChannelCurrencyNumberCompleted(this, new GetVenueChannelCurrencyNumberCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetVenueChannelsIsCurrencyInUse", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetVenueChannelsIsCurrencyInUse(int pVenueID, int pCurrencyNumber) {
            // The venue id is sent first and the currency number second; the bool reply is read
            // from index 0.
            object[] results = this.Invoke("GetVenueChannelsIsCurrencyInUse", new object[] {
                        pVenueID,
                        pCurrencyNumber});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetVenueChannelsIsCurrencyInUseAsync(int pVenueID, int pCurrencyNumber) {
            this.GetVenueChannelsIsCurrencyInUseAsync(pVenueID, pCurrencyNumber, null);
        }
        
        /// <remarks/>
        public void GetVenueChannelsIsCurrencyInUseAsync(int pVenueID, int pCurrencyNumber, object userState) {
            if ((this.GetVenueChannelsIsCurrencyInUseOperationCompleted == null)) {
                this.GetVenueChannelsIsCurrencyInUseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVenueChannelsIsCurrencyInUseOperationCompleted);
            }
            // Queues venue then currency number, in the same order as the blocking call.
            this.InvokeAsync("GetVenueChannelsIsCurrencyInUse", new object[] {
                        pVenueID,
                        pCurrencyNumber}, this.GetVenueChannelsIsCurrencyInUseOperationCompleted, userState);
        }
        
        private void OnGetVenueChannelsIsCurrencyInUseOperationCompleted(object arg) {
            if ((this.GetVenueChannelsIsCurrencyInUseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVenueChannelsIsCurrencyInUseCompleted(this, new GetVenueChannelsIsCurrencyInUseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetVenueChannelsSaveComms", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetVenueChannelsSaveComms(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Only the venue id is sent; the reply adds a base64 buffer to the bool.
            object[] results = this.Invoke("GetVenueChannelsSaveComms", new object[] {
                        pVenueID});
            // results[1] is the decoded buffer; the bool at index 0 is read afterwards in the
            // return statement.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetVenueChannelsSaveCommsAsync(int pVenueID) {
            this.GetVenueChannelsSaveCommsAsync(pVenueID, null);
        }
        
        /// <remarks/>
        public void GetVenueChannelsSaveCommsAsync(int pVenueID, object userState) {
            if ((this.GetVenueChannelsSaveCommsOperationCompleted == null)) {
                this.GetVenueChannelsSaveCommsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVenueChannelsSaveCommsOperationCompleted);
            }
            this.InvokeAsync("GetVenueChannelsSaveComms", new object[] {
                        pVenueID}, this.GetVenueChannelsSaveCommsOperationCompleted, userState);
        }
        
        private void OnGetVenueChannelsSaveCommsOperationCompleted(object arg) {
            if ((this.GetVenueChannelsSaveCommsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVenueChannelsSaveCommsCompleted(this, new GetVenueChannelsSaveCommsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadVenueChannels", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadVenueChannels(int venueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] channelBuffer) {
            // The string names the operation, not the parameter; the parameter is spelled venueID
            // here, but only its position in the array matters.
            object[] results = this.Invoke("DownloadVenueChannels", new object[] {
                        venueID});
            // The proxy reads the reply by position rather than by element name, so results[1]
            // fills channelBuffer just as it fills dataBuffer elsewhere.
            channelBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void DownloadVenueChannelsAsync(int venueID) {
            this.DownloadVenueChannelsAsync(venueID, null);
        }
        
        /// <remarks/>
        public void DownloadVenueChannelsAsync(int venueID, object userState) {
            if ((this.DownloadVenueChannelsOperationCompleted == null)) {
                this.DownloadVenueChannelsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadVenueChannelsOperationCompleted);
            }
            // The venue id is queued alone, mirroring the blocking call.
            this.InvokeAsync("DownloadVenueChannels", new object[] {
                        venueID}, this.DownloadVenueChannelsOperationCompleted, userState);
        }
        
        private void OnDownloadVenueChannelsOperationCompleted(object arg) {
            if ((this.DownloadVenueChannelsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadVenueChannelsCompleted(this, new DownloadVenueChannelsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadVenueChannels", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadVenueChannels([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] channelBuffer, out string pMessage) {
            // The channel buffer is sent as base64 and, unlike DownloadVenueChannels, no id is
            // sent with it.
            object[] results = this.Invoke("UploadVenueChannels", new object[] {
                        channelBuffer});
            // Index 1 holds the message and index 0 the bool; no buffer is returned.
            pMessage = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void UploadVenueChannelsAsync(byte[] channelBuffer) {
            this.UploadVenueChannelsAsync(channelBuffer, null);
        }
        
        /// <remarks/>
        public void UploadVenueChannelsAsync(byte[] channelBuffer, object userState) {
            if ((this.UploadVenueChannelsOperationCompleted == null)) {
                this.UploadVenueChannelsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadVenueChannelsOperationCompleted);
            }
            this.InvokeAsync("UploadVenueChannels", new object[] {
                        channelBuffer}, this.UploadVenueChannelsOperationCompleted, userState);
        }
        
        private void OnUploadVenueChannelsOperationCompleted(object arg) {
            if ((this.UploadVenueChannelsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Handlers read the bool and then the message from Results, in that order.
                this.UploadVenueChannelsCompleted(this, new UploadVenueChannelsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadIntegratorChannels", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadIntegratorChannels(string pName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] channelBuffer) {
            // This is the only operation here keyed by a string rather than an id. pName is
            // written as XML text, so the serializer escapes characters such as < or &.
            object[] results = this.Invoke("DownloadIntegratorChannels", new object[] {
                        pName});
            // results[1] is the decoded channel buffer for that name.
            channelBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void DownloadIntegratorChannelsAsync(string pName) {
            this.DownloadIntegratorChannelsAsync(pName, null);
        }
        
        /// <remarks/>
        public void DownloadIntegratorChannelsAsync(string pName, object userState) {
            if ((this.DownloadIntegratorChannelsOperationCompleted == null)) {
                this.DownloadIntegratorChannelsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadIntegratorChannelsOperationCompleted);
            }
            // The name string is queued alone, in the same way as the blocking call.
            this.InvokeAsync("DownloadIntegratorChannels", new object[] {
                        pName}, this.DownloadIntegratorChannelsOperationCompleted, userState);
        }
        
        private void OnDownloadIntegratorChannelsOperationCompleted(object arg) {
            if ((this.DownloadIntegratorChannelsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadIntegratorChannelsCompleted(this, new DownloadIntegratorChannelsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/SaveContractAgreement", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SaveContractAgreement(int pVenueID, int pChannelID, System.DateTime pDateAccepted, string pIP_Address) {
            // Four values go out in order: venue id, channel id, acceptance time and an address
            // string. The DateTime is written as an xsd:dateTime, and its Kind decides whether an
            // offset, a Z or nothing is appended. A Local value and a Utc value for the same
            // instant therefore produce different text.
            object[] results = this.Invoke("SaveContractAgreement", new object[] {
                        pVenueID,
                        pChannelID,
                        pDateAccepted,
                        pIP_Address});
            // The bool at index 0 is the only result of saving the agreement.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SaveContractAgreementAsync(int pVenueID, int pChannelID, System.DateTime pDateAccepted, string pIP_Address) {
            this.SaveContractAgreementAsync(pVenueID, pChannelID, pDateAccepted, pIP_Address, null);
        }
        
        /// <remarks/>
        public void SaveContractAgreementAsync(int pVenueID, int pChannelID, System.DateTime pDateAccepted, string pIP_Address, object userState) {
            if ((this.SaveContractAgreementOperationCompleted == null)) {
                this.SaveContractAgreementOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSaveContractAgreementOperationCompleted);
            }
            // The four values are queued in the same order as the blocking call, including the
            // DateTime with its Kind.
            this.InvokeAsync("SaveContractAgreement", new object[] {
                        pVenueID,
                        pChannelID,
                        pDateAccepted,
                        pIP_Address}, this.SaveContractAgreementOperationCompleted, userState);
        }
        
        private void OnSaveContractAgreementOperationCompleted(object arg) {
            if ((this.SaveContractAgreementCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SaveContractAgreementCompleted(this, new SaveContractAgreementCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/CRSCompare", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CRSCompare(int venueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] roomBuffer) {
            // Only the venue id is sent, but two buffers come back alongside the bool.
            object[] results = this.Invoke("CRSCompare", new object[] {
                        venueID});
            // results[1] fills dataBuffer and results[2] fills roomBuffer, following the order of
            // the out parameters in the signature. Reordering those parameters would also require
            // these indexes to change, or the two buffers would be swapped.
            dataBuffer = ((byte[])(results[1]));
            roomBuffer = ((byte[])(results[2]));
            // Both out parameters are assigned before the bool at index 0 is returned.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void CRSCompareAsync(int venueID) {
            this.CRSCompareAsync(venueID, null);
        }
        
        /// <remarks/>
        public void CRSCompareAsync(int venueID, object userState) {
            if ((this.CRSCompareOperationCompleted == null)) {
                this.CRSCompareOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCRSCompareOperationCompleted);
            }
            this.InvokeAsync("CRSCompare", new object[] {
                        venueID}, this.CRSCompareOperationCompleted, userState);
        }
        
        private void OnCRSCompareOperationCompleted(object arg) {
            if ((this.CRSCompareCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Handlers find the bool and the two buffers in Results at indexes 0, 1 and 2.
                this.CRSCompareCompleted(this, new CRSCompareCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/AuthoriseVenue", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool AuthoriseVenue(int pChannelID, int pVenueID, int pIntegratorID) {
            // Channel, venue and integrator ids are sent in that order, channel first. This
            // differs from VenueAuthorised, which takes venue then channel. The bool reply is the
            // whole outcome.
            object[] results = this.Invoke("AuthoriseVenue", new object[] {
                        pChannelID,
                        pVenueID,
                        pIntegratorID});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void AuthoriseVenueAsync(int pChannelID, int pVenueID, int pIntegratorID) {
            // Forwards to the four-argument overload with a null userState, so this call has no
            // key for CancelAsync.
            this.AuthoriseVenueAsync(pChannelID, pVenueID, pIntegratorID, null);
        }
    }
}

#pragma warning restore 1591
