/*
 * Client-side SOAP calls to a remote reservation service for rates, channel properties, venues,
 * groups, deposit percentages and invoice reports. Each operation is offered as a blocking call
 * and as an event-based asynchronous call. A blocking method packs its arguments in signature
 * order into an object array and passes it, with its own name, to the inherited Invoke. It then
 * unboxes the reply array, where element 0 is the return value and any out values follow from
 * element 1. An asynchronous method creates its SendOrPostCallback field on first use and starts
 * the request with InvokeAsync; the matching private handler later wraps the
 * InvokeCompletedEventArgs in a typed argument and raises the operation's Completed event.
 */
namespace BelraBex.PMS2WEB {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class PMS2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Starts the request without blocking, so the caller learns the outcome only through
        /// RemoveChannelManagementRatesCompleted. userState travels unchanged into the event
        /// arguments and is the key CancelAsync uses to find a pending call, so concurrent calls
        /// should carry distinct values.
        /// </summary>
        public void RemoveChannelManagementRatesAsync(int pChannelID, int pVenueID, object userState) {
            // The callback delegate is built the first time and kept in the field, so later calls
            // reuse that one instance instead of allocating a delegate per request.
            if ((this.RemoveChannelManagementRatesOperationCompleted == null)) {
                this.RemoveChannelManagementRatesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveChannelManagementRatesOperationCompleted);
            }
            // InvokeAsync returns at once and later posts the completion through the stored
            // callback on the synchronization context that was current when the call started, such
            // as a UI thread. Event handlers therefore run there and not on a worker thread.
            this.InvokeAsync("RemoveChannelManagementRates", new object[] {
                        pChannelID,
                        pVenueID}, this.RemoveChannelManagementRatesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs once per finished asynchronous call, whether it succeeded, failed or was cancelled.
        /// With no subscriber the outcome, including any Error, is dropped without notice.
        /// </summary>
        private void OnRemoveChannelManagementRatesOperationCompleted(object arg) {
            if ((this.RemoveChannelManagementRatesCompleted != null)) {
                // The parameter is typed object only because SendOrPostCallback is untyped; the
                // protocol base class hands in an InvokeCompletedEventArgs.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results is the same reply array the blocking form unboxes, passed whole so the
                // typed argument class can read element 0 and any later out values.
                this.RemoveChannelManagementRatesCompleted(this, new RemoveChannelManagementRatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The header attribute makes the proxy read the member named AuthenticationHeaderValue on
        /// every request and add it to the SOAP envelope, so set it before calling. With Literal
        /// use and the Wrapped style, each parameter travels as a child element named after the C#
        /// parameter, so renaming one changes the message the server receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetRateDescription", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetRateDescription(int pVenueID, int pChannelID, int pRateNameID) {
            // Invoke blocks until the reply arrives. The string must equal this method's own name
            // because the proxy looks up the SOAP metadata of the method by that name. A SOAP
            // fault from the server surfaces as a thrown exception, not as a return value.
            object[] results = this.Invoke("GetRateDescription", new object[] {
                        pVenueID,
                        pChannelID,
                        pRateNameID});
            // If element 0 is null the cast yields null rather than throwing, since string is a
            // reference type, so callers should check before using the text.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState for callers that need no per-call context in
        /// GetRateDescriptionCompleted.
        /// </summary>
        public void GetRateDescriptionAsync(int pVenueID, int pChannelID, int pRateNameID) {
            this.GetRateDescriptionAsync(pVenueID, pChannelID, pRateNameID, null);
        }
        
        /// <summary>
        /// The three IDs are sent as venue, channel, then rate name, matching the blocking form, so
        /// the outcome arrives in GetRateDescriptionCompletedEventArgs.
        /// </summary>
        public void GetRateDescriptionAsync(int pVenueID, int pChannelID, int pRateNameID, object userState) {
            // Same one-time creation of the callback as in the other asynchronous starters; each
            // operation keeps its own field so their completions stay separate.
            if ((this.GetRateDescriptionOperationCompleted == null)) {
                this.GetRateDescriptionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRateDescriptionOperationCompleted);
            }
            // Argument order here must match the blocking form's array because both map positions
            // to the same SOAP parameters.
            this.InvokeAsync("GetRateDescription", new object[] {
                        pVenueID,
                        pChannelID,
                        pRateNameID}, this.GetRateDescriptionOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetRateDescriptionCompleted only when a handler is attached; the description
        /// string sits in element 0 of the carried Results.
        /// </summary>
        private void OnGetRateDescriptionOperationCompleted(object arg) {
            if ((this.GetRateDescriptionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRateDescriptionCompleted(this, new GetRateDescriptionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// pOwnWebsite is a plain bool sent as its own element, and pRateChannels is passed through
        /// as one string without any splitting on this side.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetRatesLinkedToChannel", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetRatesLinkedToChannel(bool pOwnWebsite, int pVenueID, string pRateChannels) {
            // Any shaping of pRateChannels into a list happens on the server; this side sends it
            // as a single element.
            object[] results = this.Invoke("GetRatesLinkedToChannel", new object[] {
                        pOwnWebsite,
                        pVenueID,
                        pRateChannels});
            // Element 0 already holds a string array built from the response, so the cast only
            // changes its static type. A null element gives a null array, which callers must check
            // before enumerating.
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetRatesLinkedToChannelAsync(bool pOwnWebsite, int pVenueID, string pRateChannels) {
            this.GetRatesLinkedToChannelAsync(pOwnWebsite, pVenueID, pRateChannels, null);
        }
        
        /// <summary>
        /// Starts the non-blocking form; the array arrives through
        /// GetRatesLinkedToChannelCompleted.
        /// </summary>
        public void GetRatesLinkedToChannelAsync(bool pOwnWebsite, int pVenueID, string pRateChannels, object userState) {
            // Created once and reused for every later GetRatesLinkedToChannelAsync call on this
            // instance.
            if ((this.GetRatesLinkedToChannelOperationCompleted == null)) {
                this.GetRatesLinkedToChannelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRatesLinkedToChannelOperationCompleted);
            }
            this.InvokeAsync("GetRatesLinkedToChannel", new object[] {
                        pOwnWebsite,
                        pVenueID,
                        pRateChannels}, this.GetRatesLinkedToChannelOperationCompleted, userState);
        }
        
        /// <summary>
        /// Without a subscriber to GetRatesLinkedToChannelCompleted, the returned array and any
        /// error are discarded.
        /// </summary>
        private void OnGetRatesLinkedToChannelOperationCompleted(object arg) {
            if ((this.GetRatesLinkedToChannelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRatesLinkedToChannelCompleted(this, new GetRatesLinkedToChannelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// A separate operation with its own action URI, not an overload of
        /// RemoveChannelManagementRates. It also takes pChannelPropertyID, and its bool result is
        /// read from the reply.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/RemoveChannelManagementRates2", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RemoveChannelManagementRates2(int pChannelID, int pVenueID, int pChannelPropertyID) {
            // The three ints share a type, so swapping two arguments still compiles but sends the
            // wrong IDs; the order is channel, venue, channel property.
            object[] results = this.Invoke("RemoveChannelManagementRates2", new object[] {
                        pChannelID,
                        pVenueID,
                        pChannelPropertyID});
            // Unboxing to bool needs element 0 to be a boxed bool; a null there would throw
            // NullReferenceException instead of returning false.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void RemoveChannelManagementRates2Async(int pChannelID, int pVenueID, int pChannelPropertyID) {
            this.RemoveChannelManagementRates2Async(pChannelID, pVenueID, pChannelPropertyID, null);
        }
        
        /// <summary>
        /// The result reaches callers through RemoveChannelManagementRates2Completed, not as a
        /// return value.
        /// </summary>
        public void RemoveChannelManagementRates2Async(int pChannelID, int pVenueID, int pChannelPropertyID, object userState) {
            // One-time creation of this operation's callback.
            if ((this.RemoveChannelManagementRates2OperationCompleted == null)) {
                this.RemoveChannelManagementRates2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveChannelManagementRates2OperationCompleted);
            }
            this.InvokeAsync("RemoveChannelManagementRates2", new object[] {
                        pChannelID,
                        pVenueID,
                        pChannelPropertyID}, this.RemoveChannelManagementRates2OperationCompleted, userState);
        }
        
        /// <summary>
        /// Relays completion with the Results array whose element 0 holds the bool outcome.
        /// </summary>
        private void OnRemoveChannelManagementRates2OperationCompleted(object arg) {
            if ((this.RemoveChannelManagementRates2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveChannelManagementRates2Completed(this, new RemoveChannelManagementRates2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Unlike most operations here, the first parameter is the channel-property ID and the
        /// venue ID comes second. Keep that order when calling, because both are ints and a swap is
        /// not caught by the compiler.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/RemoveChannelProperty", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RemoveChannelProperty(int pChannelPropertyID, int pVenueID) {
            // The array order mirrors the signature, channel property then venue.
            object[] results = this.Invoke("RemoveChannelProperty", new object[] {
                        pChannelPropertyID,
                        pVenueID});
            // The bool return is element 0 of the reply; a fault throws from Invoke before this
            // cast is reached.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void RemoveChannelPropertyAsync(int pChannelPropertyID, int pVenueID) {
            this.RemoveChannelPropertyAsync(pChannelPropertyID, pVenueID, null);
        }
        
        /// <summary>
        /// Asynchronous form; the outcome is read from RemoveChannelPropertyCompletedEventArgs.
        /// </summary>
        public void RemoveChannelPropertyAsync(int pChannelPropertyID, int pVenueID, object userState) {
            // One-time creation of this operation's callback.
            if ((this.RemoveChannelPropertyOperationCompleted == null)) {
                this.RemoveChannelPropertyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveChannelPropertyOperationCompleted);
            }
            this.InvokeAsync("RemoveChannelProperty", new object[] {
                        pChannelPropertyID,
                        pVenueID}, this.RemoveChannelPropertyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises RemoveChannelPropertyCompleted only when a handler is attached.
        /// </summary>
        private void OnRemoveChannelPropertyOperationCompleted(object arg) {
            if ((this.RemoveChannelPropertyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveChannelPropertyCompleted(this, new RemoveChannelPropertyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends the channel-property ID, the venue ID and the new code text. pHotelcode is
        /// serialized as a string element; the value is passed as given, with no trimming or checks
        /// on this side.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UpdatePropertyHotelcode", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdatePropertyHotelcode(int pChannelPropertyID, int pVenueID, string pHotelcode) {
            // The same property-then-venue order as RemoveChannelProperty applies here, followed
            // by the code.
            object[] results = this.Invoke("UpdatePropertyHotelcode", new object[] {
                        pChannelPropertyID,
                        pVenueID,
                        pHotelcode});
            // Element 0 carries the server's bool reply.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void UpdatePropertyHotelcodeAsync(int pChannelPropertyID, int pVenueID, string pHotelcode) {
            this.UpdatePropertyHotelcodeAsync(pChannelPropertyID, pVenueID, pHotelcode, null);
        }
        
        /// <summary>
        /// The result arrives through UpdatePropertyHotelcodeCompleted.
        /// </summary>
        public void UpdatePropertyHotelcodeAsync(int pChannelPropertyID, int pVenueID, string pHotelcode, object userState) {
            // One-time creation of this operation's callback.
            if ((this.UpdatePropertyHotelcodeOperationCompleted == null)) {
                this.UpdatePropertyHotelcodeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdatePropertyHotelcodeOperationCompleted);
            }
            this.InvokeAsync("UpdatePropertyHotelcode", new object[] {
                        pChannelPropertyID,
                        pVenueID,
                        pHotelcode}, this.UpdatePropertyHotelcodeOperationCompleted, userState);
        }
        
        /// <summary>
        /// Without a subscriber the update's outcome is dropped.
        /// </summary>
        private void OnUpdatePropertyHotelcodeOperationCompleted(object arg) {
            if ((this.UpdatePropertyHotelcodeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdatePropertyHotelcodeCompleted(this, new UpdatePropertyHotelcodeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes channel then venue, like RemoveChannelManagementRates, but is a distinct operation
        /// with its own action URI.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/RemoveChannelManagementRateCodes", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RemoveChannelManagementRateCodes(int pChannelID, int pVenueID) {
            // Two ints only, sent in channel, venue order.
            object[] results = this.Invoke("RemoveChannelManagementRateCodes", new object[] {
                        pChannelID,
                        pVenueID});
            // Element 0 carries the bool outcome.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void RemoveChannelManagementRateCodesAsync(int pChannelID, int pVenueID) {
            this.RemoveChannelManagementRateCodesAsync(pChannelID, pVenueID, null);
        }
        
        /// <summary>
        /// The outcome comes back through RemoveChannelManagementRateCodesCompleted.
        /// </summary>
        public void RemoveChannelManagementRateCodesAsync(int pChannelID, int pVenueID, object userState) {
            // One-time creation of this operation's callback.
            if ((this.RemoveChannelManagementRateCodesOperationCompleted == null)) {
                this.RemoveChannelManagementRateCodesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveChannelManagementRateCodesOperationCompleted);
            }
            this.InvokeAsync("RemoveChannelManagementRateCodes", new object[] {
                        pChannelID,
                        pVenueID}, this.RemoveChannelManagementRateCodesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises RemoveChannelManagementRateCodesCompleted only when something is subscribed.
        /// </summary>
        private void OnRemoveChannelManagementRateCodesOperationCompleted(object arg) {
            if ((this.RemoveChannelManagementRateCodesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveChannelManagementRateCodesCompleted(this, new RemoveChannelManagementRateCodesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Carries two parallel groups of a price text, a rate name and a rate-name ID: the first
        /// group unprefixed, the second with Company or Comp prefixes. All eight values go in one
        /// request.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UpdateChannelVenueRateInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateChannelVenueRateInfo(int pChannelID, int pVenueID, string pPriceText, string pRateName, int pRateNameID, string pCompanyPriceText, string pCompRateName, int pCompRateNameID) {
            // Invoke maps the array to parameters by position, so the eight entries must stay in
            // signature order. With four strings and two ints in alternating roles, a swapped pair
            // compiles silently and updates the wrong field.
            object[] results = this.Invoke("UpdateChannelVenueRateInfo", new object[] {
                        pChannelID,
                        pVenueID,
                        pPriceText,
                        pRateName,
                        pRateNameID,
                        pCompanyPriceText,
                        pCompRateName,
                        pCompRateNameID});
            // Element 0 carries the bool outcome of the update.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState that forwards all eight values unchanged.
        /// </summary>
        public void UpdateChannelVenueRateInfoAsync(int pChannelID, int pVenueID, string pPriceText, string pRateName, int pRateNameID, string pCompanyPriceText, string pCompRateName, int pCompRateNameID) {
            this.UpdateChannelVenueRateInfoAsync(pChannelID, pVenueID, pPriceText, pRateName, pRateNameID, pCompanyPriceText, pCompRateName, pCompRateNameID, null);
        }
        
        /// <summary>
        /// The nine-argument form sends the same eight values, in the same order, as the blocking
        /// call.
        /// </summary>
        public void UpdateChannelVenueRateInfoAsync(int pChannelID, int pVenueID, string pPriceText, string pRateName, int pRateNameID, string pCompanyPriceText, string pCompRateName, int pCompRateNameID, object userState) {
            // One-time creation of this operation's callback.
            if ((this.UpdateChannelVenueRateInfoOperationCompleted == null)) {
                this.UpdateChannelVenueRateInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateChannelVenueRateInfoOperationCompleted);
            }
            // Keep this array in step with the one in UpdateChannelVenueRateInfo; a mismatch would
            // send different values depending on which form is called.
            this.InvokeAsync("UpdateChannelVenueRateInfo", new object[] {
                        pChannelID,
                        pVenueID,
                        pPriceText,
                        pRateName,
                        pRateNameID,
                        pCompanyPriceText,
                        pCompRateName,
                        pCompRateNameID}, this.UpdateChannelVenueRateInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Relays completion to UpdateChannelVenueRateInfoCompleted when it has handlers.
        /// </summary>
        private void OnUpdateChannelVenueRateInfoOperationCompleted(object arg) {
            if ((this.UpdateChannelVenueRateInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateChannelVenueRateInfoCompleted(this, new UpdateChannelVenueRateInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// dataBuffer is an out parameter marked base64Binary, so the server returns the bytes as
        /// base64 text and the serializer decodes them into a byte array.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadAvailableVenues", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadAvailableVenues(System.DateTime pArrival, System.DateTime pDeparture, int pCountryID, string pProvince, string pCity, string pVenueType, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Only the six inputs go into the request. pArrival and pDeparture are written as
            // xs:dateTime text whose zone suffix depends on each value's Kind, so a Local value
            // carries the machine's offset.
            object[] results = this.Invoke("DownloadAvailableVenues", new object[] {
                        pArrival,
                        pDeparture,
                        pCountryID,
                        pProvince,
                        pCity,
                        pVenueType});
            // Out values follow the return value in the reply array in declaration order, which
            // puts dataBuffer at element 1. It is assigned before the bool is read.
            dataBuffer = ((byte[])(results[1]));
            // The bool return sits at element 0, ahead of the out value.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// The asynchronous form has no out parameter; the buffer is read from the completion
        /// arguments instead.
        /// </summary>
        public void DownloadAvailableVenuesAsync(System.DateTime pArrival, System.DateTime pDeparture, int pCountryID, string pProvince, string pCity, string pVenueType) {
            this.DownloadAvailableVenuesAsync(pArrival, pDeparture, pCountryID, pProvince, pCity, pVenueType, null);
        }
        
        /// <summary>
        /// Starts the venue download; both the bool and the byte buffer come back inside the
        /// Results array of DownloadAvailableVenuesCompleted.
        /// </summary>
        public void DownloadAvailableVenuesAsync(System.DateTime pArrival, System.DateTime pDeparture, int pCountryID, string pProvince, string pCity, string pVenueType, object userState) {
            // One-time creation of this operation's callback.
            if ((this.DownloadAvailableVenuesOperationCompleted == null)) {
                this.DownloadAvailableVenuesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadAvailableVenuesOperationCompleted);
            }
            this.InvokeAsync("DownloadAvailableVenues", new object[] {
                        pArrival,
                        pDeparture,
                        pCountryID,
                        pProvince,
                        pCity,
                        pVenueType}, this.DownloadAvailableVenuesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Results passed on holds the bool at element 0 and the decoded buffer at element 1.
        /// </summary>
        private void OnDownloadAvailableVenuesOperationCompleted(object arg) {
            if ((this.DownloadAvailableVenuesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadAvailableVenuesCompleted(this, new DownloadAvailableVenuesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The whole input buffer is sent as base64 text in one element, which takes four
        /// characters for every three bytes; for example, 3000 bytes become 4000 characters in the
        /// request.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/CreateGroupFromPMS", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CreateGroupFromPMS([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer) {
            // The array holds just the one buffer, so the server receives a single parameter.
            object[] results = this.Invoke("CreateGroupFromPMS", new object[] {
                        dataBuffer});
            // Element 0 carries the server's bool answer.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void CreateGroupFromPMSAsync(byte[] dataBuffer) {
            this.CreateGroupFromPMSAsync(dataBuffer, null);
        }
        
        /// <summary>
        /// The same buffer object is handed to InvokeAsync, so changing it before the request is
        /// serialized could change what is sent.
        /// </summary>
        public void CreateGroupFromPMSAsync(byte[] dataBuffer, object userState) {
            // One-time creation of this operation's callback.
            if ((this.CreateGroupFromPMSOperationCompleted == null)) {
                this.CreateGroupFromPMSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateGroupFromPMSOperationCompleted);
            }
            this.InvokeAsync("CreateGroupFromPMS", new object[] {
                        dataBuffer}, this.CreateGroupFromPMSOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises CreateGroupFromPMSCompleted only when it has handlers.
        /// </summary>
        private void OnCreateGroupFromPMSOperationCompleted(object arg) {
            if ((this.CreateGroupFromPMSCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateGroupFromPMSCompleted(this, new CreateGroupFromPMSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends one int and reads back a bool answer.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/CheckIfCRSGroupIDExists", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CheckIfCRSGroupIDExists(int pCRS_groupID) {
            // A single-element array carries the group ID.
            object[] results = this.Invoke("CheckIfCRSGroupIDExists", new object[] {
                        pCRS_groupID});
            // The existence answer is element 0; a fault throws from Invoke instead of yielding
            // false.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void CheckIfCRSGroupIDExistsAsync(int pCRS_groupID) {
            this.CheckIfCRSGroupIDExistsAsync(pCRS_groupID, null);
        }
        
        /// <summary>
        /// The answer comes back through CheckIfCRSGroupIDExistsCompleted.
        /// </summary>
        public void CheckIfCRSGroupIDExistsAsync(int pCRS_groupID, object userState) {
            // One-time creation of this operation's callback.
            if ((this.CheckIfCRSGroupIDExistsOperationCompleted == null)) {
                this.CheckIfCRSGroupIDExistsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckIfCRSGroupIDExistsOperationCompleted);
            }
            this.InvokeAsync("CheckIfCRSGroupIDExists", new object[] {
                        pCRS_groupID}, this.CheckIfCRSGroupIDExistsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Without a subscriber the existence answer is discarded.
        /// </summary>
        private void OnCheckIfCRSGroupIDExistsOperationCompleted(object arg) {
            if ((this.CheckIfCRSGroupIDExistsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CheckIfCRSGroupIDExistsCompleted(this, new CheckIfCRSGroupIDExistsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Returns a bool status and, separately, the percentage through the out parameter
        /// pDepositPerc.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetDepositPercentage", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetDepositPercentage(int pVenueID, int pChannelID, out float pDepositPerc) {
            // Only venue and channel are sent; pDepositPerc is filled from the reply.
            object[] results = this.Invoke("GetDepositPercentage", new object[] {
                        pVenueID,
                        pChannelID});
            // The out percentage is element 1. Unboxing needs a boxed float exactly, which the
            // serializer yields for a float parameter.
            pDepositPerc = ((float)(results[1]));
            // The status comes from element 0, read after the out value has been assigned.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetDepositPercentageAsync(int pVenueID, int pChannelID) {
            this.GetDepositPercentageAsync(pVenueID, pChannelID, null);
        }
        
        /// <summary>
        /// The asynchronous form has no out parameter; both the status and the percentage come back
        /// through GetDepositPercentageCompleted.
        /// </summary>
        public void GetDepositPercentageAsync(int pVenueID, int pChannelID, object userState) {
            // One-time creation of this operation's callback.
            if ((this.GetDepositPercentageOperationCompleted == null)) {
                this.GetDepositPercentageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetDepositPercentageOperationCompleted);
            }
            this.InvokeAsync("GetDepositPercentage", new object[] {
                        pVenueID,
                        pChannelID}, this.GetDepositPercentageOperationCompleted, userState);
        }
        
        /// <summary>
        /// Results holds the status at element 0 and the percentage at element 1.
        /// </summary>
        private void OnGetDepositPercentageOperationCompleted(object arg) {
            if ((this.GetDepositPercentageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetDepositPercentageCompleted(this, new GetDepositPercentageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Returns a bool status plus the report bytes through the out parameter data, encoded in
        /// transit as base64.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetReservationsForInvoiceDetailedReport", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetReservationsForInvoiceDetailedReport(int pVenueID, System.DateTime pStartDate, System.DateTime pEndDate, bool pIsOwnWebsite, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] data) {
            // The venue, the two dates and the website flag are sent in signature order. The dates
            // follow the same Kind-dependent xs:dateTime formatting as in DownloadAvailableVenues.
            object[] results = this.Invoke("GetReservationsForInvoiceDetailedReport", new object[] {
                        pVenueID,
                        pStartDate,
                        pEndDate,
                        pIsOwnWebsite});
            // The report bytes are element 1 of the reply.
            data = ((byte[])(results[1]));
            // Element 0 holds the status.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetReservationsForInvoiceDetailedReportAsync(int pVenueID, System.DateTime pStartDate, System.DateTime pEndDate, bool pIsOwnWebsite) {
            this.GetReservationsForInvoiceDetailedReportAsync(pVenueID, pStartDate, pEndDate, pIsOwnWebsite, null);
        }
        
        /// <summary>
        /// The report bytes come back inside the Results of the completion arguments.
        /// </summary>
        public void GetReservationsForInvoiceDetailedReportAsync(int pVenueID, System.DateTime pStartDate, System.DateTime pEndDate, bool pIsOwnWebsite, object userState) {
            // One-time creation of this operation's callback.
            if ((this.GetReservationsForInvoiceDetailedReportOperationCompleted == null)) {
                this.GetReservationsForInvoiceDetailedReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetReservationsForInvoiceDetailedReportOperationCompleted);
            }
            this.InvokeAsync("GetReservationsForInvoiceDetailedReport", new object[] {
                        pVenueID,
                        pStartDate,
                        pEndDate,
                        pIsOwnWebsite}, this.GetReservationsForInvoiceDetailedReportOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetReservationsForInvoiceDetailedReportCompleted only when it has handlers.
        /// </summary>
        private void OnGetReservationsForInvoiceDetailedReportOperationCompleted(object arg) {
            if ((this.GetReservationsForInvoiceDetailedReportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetReservationsForInvoiceDetailedReportCompleted(this, new GetReservationsForInvoiceDetailedReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Unlike the detailed report, this one sends only the website flag: no venue and no dates.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetReservationsForInvoiceReport", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetReservationsForInvoiceReport(bool pIsOwnWebsite, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] data) {
            // A single-element array carries pIsOwnWebsite.
            object[] results = this.Invoke("GetReservationsForInvoiceReport", new object[] {
                        pIsOwnWebsite});
            // The report bytes are element 1.
            data = ((byte[])(results[1]));
            // Element 0 holds the status.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetReservationsForInvoiceReportAsync(bool pIsOwnWebsite) {
            this.GetReservationsForInvoiceReportAsync(pIsOwnWebsite, null);
        }
        
        /// <summary>
        /// The report arrives through GetReservationsForInvoiceReportCompleted.
        /// </summary>
        public void GetReservationsForInvoiceReportAsync(bool pIsOwnWebsite, object userState) {
            // One-time creation of this operation's callback.
            if ((this.GetReservationsForInvoiceReportOperationCompleted == null)) {
                this.GetReservationsForInvoiceReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetReservationsForInvoiceReportOperationCompleted);
            }
            this.InvokeAsync("GetReservationsForInvoiceReport", new object[] {
                        pIsOwnWebsite}, this.GetReservationsForInvoiceReportOperationCompleted, userState);
        }
        
        /// <summary>
        /// Without a subscriber the report bytes are dropped.
        /// </summary>
        private void OnGetReservationsForInvoiceReportOperationCompleted(object arg) {
            if ((this.GetReservationsForInvoiceReportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetReservationsForInvoiceReportCompleted(this, new GetReservationsForInvoiceReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Returns an int looked up from the channel, the venue and a public-rate flag; the order
        /// is channel, venue, flag.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetRateNameID", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetRateNameID(int pChannelID, int pVenueID, bool pIsPublicRate) {
            // Channel comes before venue here, the reverse of GetRateDescription, which also takes
            // a rate-name ID.
            object[] results = this.Invoke("GetRateNameID", new object[] {
                        pChannelID,
                        pVenueID,
                        pIsPublicRate});
            // Element 0 is unboxed to int; a null there would throw NullReferenceException.
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetRateNameIDAsync(int pChannelID, int pVenueID, bool pIsPublicRate) {
            this.GetRateNameIDAsync(pChannelID, pVenueID, pIsPublicRate, null);
        }
        
        /// <summary>
        /// The ID comes back through GetRateNameIDCompleted.
        /// </summary>
        public void GetRateNameIDAsync(int pChannelID, int pVenueID, bool pIsPublicRate, object userState) {
            // One-time creation of this operation's callback.
            if ((this.GetRateNameIDOperationCompleted == null)) {
                this.GetRateNameIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRateNameIDOperationCompleted);
            }
            this.InvokeAsync("GetRateNameID", new object[] {
                        pChannelID,
                        pVenueID,
                        pIsPublicRate}, this.GetRateNameIDOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetRateNameIDCompleted only when something is subscribed.
        /// </summary>
        private void OnGetRateNameIDOperationCompleted(object arg) {
            if ((this.GetRateNameIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRateNameIDCompleted(this, new GetRateNameIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends one venue ID and gets back three values: a bool status, a byte buffer decoded from
        /// base64, and a timestamp.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadInfoToPMS", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadInfoToPMS(int venueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] infoBuffer, out System.DateTime lastDownloaded) {
            // Only the venue ID is sent; both out values come from the reply.
            object[] results = this.Invoke("DownloadInfoToPMS", new object[] {
                        venueID});
            // Out values follow declaration order, so infoBuffer is element 1 and lastDownloaded
            // element 2.
            infoBuffer = ((byte[])(results[1]));
            // The DateTime is built from the reply's xs:dateTime text, so its Kind depends on
            // whether that text carried a zone.
            lastDownloaded = ((System.DateTime)(results[2]));
            // The status at element 0 is returned last, after both out values are assigned.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void DownloadInfoToPMSAsync(int venueID) {
            this.DownloadInfoToPMSAsync(venueID, null);
        }
        
        /// <summary>
        /// The three reply values arrive together in the Results of DownloadInfoToPMSCompleted.
        /// </summary>
        public void DownloadInfoToPMSAsync(int venueID, object userState) {
            // One-time creation of this operation's callback.
            if ((this.DownloadInfoToPMSOperationCompleted == null)) {
                this.DownloadInfoToPMSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadInfoToPMSOperationCompleted);
            }
            this.InvokeAsync("DownloadInfoToPMS", new object[] {
                        venueID}, this.DownloadInfoToPMSOperationCompleted, userState);
        }
        
        /// <summary>
        /// Results passed on holds the status, the buffer and the timestamp at elements 0, 1 and 2.
        /// </summary>
        private void OnDownloadInfoToPMSOperationCompleted(object arg) {
            if ((this.DownloadInfoToPMSCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadInfoToPMSCompleted(this, new DownloadInfoToPMSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
