/*
 * Client-side SOAP proxy operations that forward each call to a remote web service through the
 * SoapHttpClientProtocol base class. Every operation has a blocking method that calls Invoke and
 * unpacks the returned object array. Most also have Async overloads that call InvokeAsync and
 * report back through a private callback, which raises a matching Completed event. The blocking
 * methods read element 0 of the results as the boolean success flag and, where an out parameter
 * exists, element 1 as its value. Each operation names the AuthenticationHeaderValue member as a
 * SOAP header, so whatever that member holds at call time goes with the request.
 */
#pragma warning disable 1591

namespace BelraBex.PMS2WEB {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;

    public partial class PMS2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Sends one reservation row ID and blocks until the reply arrives. A SOAP fault or
        /// transport failure comes out of Invoke as an exception, so the out buffer is assigned
        /// only when a reply is received. The attributes fix the SOAP action, the wrapped literal
        /// message shape and the base64 encoding of the returned bytes.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadTransactions", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadTransactions(int pRow_ReservationID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Invoke looks up this method's SOAP metadata by the name string and maps the array to
            // the declared parameters by position, so the name must match the method and the array
            // order must match the signature.
            object[] results = this.Invoke("DownloadTransactions", new object[] {
                        pRow_ReservationID});
            // Out values follow the return value in the results array: index 0 is the bool return
            // and index 1 is dataBuffer. A null element here just yields a null buffer.
            dataBuffer = ((byte[])(results[1]));
            // Unboxes the service's success flag. This cast throws if the element is null or not a
            // boolean, so a malformed reply fails here rather than returning false.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts the call with a null user state, so the completion event reports a null UserState
        /// and the caller has no state object to tell this call apart or cancel it by.
        /// </summary>
        public void DownloadTransactionsAsync(int pRow_ReservationID) {
            this.DownloadTransactionsAsync(pRow_ReservationID, null);
        }
        
        /// <summary>
        /// Starts the call without blocking, and the outcome arrives later through
        /// DownloadTransactionsCompleted instead of a return value. The userState object comes back
        /// in the event args and is the key that CancelAsync takes to cancel this call.
        /// </summary>
        public void DownloadTransactionsAsync(int pRow_ReservationID, object userState) {
            // Creates the completion delegate only on first use and caches it in a field, so later
            // calls reuse one delegate instead of allocating a new one each time.
            if ((this.DownloadTransactionsOperationCompleted == null)) {
                this.DownloadTransactionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadTransactionsOperationCompleted);
            }
            // InvokeAsync sends the request in the background. When it finishes, it posts the
            // callback through the async operation captured at call time, so handlers run on the
            // caller's synchronization context when one exists, for example a UI thread.
            this.InvokeAsync("DownloadTransactions", new object[] {
                        pRow_ReservationID}, this.DownloadTransactionsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Receives the finished call from InvokeAsync. With no subscriber the outcome, including
        /// any error, is dropped without notice.
        /// </summary>
        private void OnDownloadTransactionsOperationCompleted(object arg) {
            if ((this.DownloadTransactionsCompleted != null)) {
                // The base class hands the callback an InvokeCompletedEventArgs, and casting to it
                // exposes Results, Error, Cancelled and UserState.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the raw Results array on unchanged, so it has the same layout as in the
                // blocking call: the flag first, then the buffer.
                this.DownloadTransactionsCompleted(this, new DownloadTransactionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same request and reply shape as DownloadTransactions, but keyed by a contact row ID. The
        /// contact data comes back as one base64-carried byte array.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadContactInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadContactInfo(int pRow_ContactID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // A single-element argument array. The name string must match this method so the base
            // class finds the right SOAP metadata.
            object[] results = this.Invoke("DownloadContactInfo", new object[] {
                        pRow_ContactID});
            // Index 1 holds the out buffer and index 0 the success flag, the same layout as the
            // other download calls.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void DownloadContactInfoAsync(int pRow_ContactID) {
            this.DownloadContactInfoAsync(pRow_ContactID, null);
        }
        
        /// <summary>
        /// Non-blocking form whose result is reported through DownloadContactInfoCompleted along
        /// with the given userState.
        /// </summary>
        public void DownloadContactInfoAsync(int pRow_ContactID, object userState) {
            // The delegate is built once and cached in its field for reuse by later calls.
            if ((this.DownloadContactInfoOperationCompleted == null)) {
                this.DownloadContactInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadContactInfoOperationCompleted);
            }
            // The argument array matches the blocking call so both paths send the same SOAP
            // message.
            this.InvokeAsync("DownloadContactInfo", new object[] {
                        pRow_ContactID}, this.DownloadContactInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the completion event only when a handler is attached, and otherwise discards the
        /// outcome.
        /// </summary>
        private void OnDownloadContactInfoOperationCompleted(object arg) {
            if ((this.DownloadContactInfoCompleted != null)) {
                // The base class supplies an InvokeCompletedEventArgs, and the cast exposes its
                // four members.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are copied into the operation's own
                // event args in that order.
                this.DownloadContactInfoCompleted(this, new DownloadContactInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Fetches image data for one pBilkerID. The images come back packed into a single byte
        /// array, and this method passes it on unread.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadBilkerImages", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadBilkerImages(int pBilkerID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // A single integer key is sent. Invoke builds the wrapped request element from this
            // method's name.
            object[] results = this.Invoke("DownloadBilkerImages", new object[] {
                        pBilkerID});
            // The second result element is the image buffer and is returned through the out
            // parameter.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void DownloadBilkerImagesAsync(int pBilkerID) {
            this.DownloadBilkerImagesAsync(pBilkerID, null);
        }
        
        /// <summary>
        /// Non-blocking form, and its outcome is raised through DownloadBilkerImagesCompleted.
        /// </summary>
        public void DownloadBilkerImagesAsync(int pBilkerID, object userState) {
            // Lazy creation, so only the first async call pays for building the delegate.
            if ((this.DownloadBilkerImagesOperationCompleted == null)) {
                this.DownloadBilkerImagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadBilkerImagesOperationCompleted);
            }
            // Same single-value argument array as the blocking call, plus the cached delegate and
            // the caller's state.
            this.InvokeAsync("DownloadBilkerImages", new object[] {
                        pBilkerID}, this.DownloadBilkerImagesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Receives the finished call and raises the event only when a handler exists.
        /// </summary>
        private void OnDownloadBilkerImagesOperationCompleted(object arg) {
            if ((this.DownloadBilkerImagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The raw result array is wrapped together with error, cancellation and user state
                // for the handler.
                this.DownloadBilkerImagesCompleted(this, new DownloadBilkerImagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends eight string filters and gets the matches back as one byte array. XmlSerializer
        /// omits an element for a null string but writes an empty element for an empty one, so null
        /// and "" can reach the service differently.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/SearchBilkers", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SearchBilkers(string pFirstName, string pLastName, string pIDNumber, string pPassportNumber, string pNationality, string pOffenceDescription, string pCategory, string pCaseNumber, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Every filter is a string, so swapping two entries still compiles but sends each
            // value under the other's element name. Keep this order identical to the parameter
            // list.
            object[] results = this.Invoke("SearchBilkers", new object[] {
                        pFirstName,
                        pLastName,
                        pIDNumber,
                        pPassportNumber,
                        pNationality,
                        pOffenceDescription,
                        pCategory,
                        pCaseNumber});
            // Index 1 holds the search result buffer.
            dataBuffer = ((byte[])(results[1]));
            // Index 0 is the success flag for the search call itself.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards all eight filters and adds a null user state.
        /// </summary>
        public void SearchBilkersAsync(string pFirstName, string pLastName, string pIDNumber, string pPassportNumber, string pNationality, string pOffenceDescription, string pCategory, string pCaseNumber) {
            this.SearchBilkersAsync(pFirstName, pLastName, pIDNumber, pPassportNumber, pNationality, pOffenceDescription, pCategory, pCaseNumber, null);
        }
        
        /// <summary>
        /// Non-blocking search. It needs the same eight filters in the same order, and the result
        /// is raised through SearchBilkersCompleted.
        /// </summary>
        public void SearchBilkersAsync(string pFirstName, string pLastName, string pIDNumber, string pPassportNumber, string pNationality, string pOffenceDescription, string pCategory, string pCaseNumber, object userState) {
            // The completion delegate is created once and reused.
            if ((this.SearchBilkersOperationCompleted == null)) {
                this.SearchBilkersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSearchBilkersOperationCompleted);
            }
            // The same eight-value array as the blocking call, so both paths produce identical
            // requests.
            this.InvokeAsync("SearchBilkers", new object[] {
                        pFirstName,
                        pLastName,
                        pIDNumber,
                        pPassportNumber,
                        pNationality,
                        pOffenceDescription,
                        pCategory,
                        pCaseNumber}, this.SearchBilkersOperationCompleted, userState);
        }
        
        /// <summary>
        /// Drops the outcome if nothing is subscribed to SearchBilkersCompleted.
        /// </summary>
        private void OnSearchBilkersOperationCompleted(object arg) {
            if ((this.SearchBilkersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the base-class completion data into the search-specific event args.
                this.SearchBilkersCompleted(this, new SearchBilkersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Downloads record data for one contact row ID as a byte array, using the same
        /// wrapped-request pattern as the other single-key downloads.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadBilkerInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadBilkerInfo(int pRow_ContactID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // The key is the only request value.
            object[] results = this.Invoke("DownloadBilkerInfo", new object[] {
                        pRow_ContactID});
            // The record buffer is taken from index 1.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void DownloadBilkerInfoAsync(int pRow_ContactID) {
            this.DownloadBilkerInfoAsync(pRow_ContactID, null);
        }
        
        /// <summary>
        /// Non-blocking form whose completion is raised through DownloadBilkerInfoCompleted.
        /// </summary>
        public void DownloadBilkerInfoAsync(int pRow_ContactID, object userState) {
            // The delegate is cached after the first call.
            if ((this.DownloadBilkerInfoOperationCompleted == null)) {
                this.DownloadBilkerInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadBilkerInfoOperationCompleted);
            }
            // Same request as the blocking call, plus the callback and state.
            this.InvokeAsync("DownloadBilkerInfo", new object[] {
                        pRow_ContactID}, this.DownloadBilkerInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// The event is raised only when a handler is attached.
        /// </summary>
        private void OnDownloadBilkerInfoOperationCompleted(object arg) {
            if ((this.DownloadBilkerInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadBilkerInfoCompleted(this, new DownloadBilkerInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Two-key variant of DownloadBilkerInfo that sends a contact ID and a venue ID, in that
        /// order.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadBilkerInfo2", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadBilkerInfo2(int pContactID, int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Both values are ints, so the compiler will not catch a swap of contact and venue.
            // The order must match the signature.
            object[] results = this.Invoke("DownloadBilkerInfo2", new object[] {
                        pContactID,
                        pVenueID});
            // The result buffer comes from index 1, as in the one-key form.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards both keys with a null user state.
        /// </summary>
        public void DownloadBilkerInfo2Async(int pContactID, int pVenueID) {
            this.DownloadBilkerInfo2Async(pContactID, pVenueID, null);
        }
        
        /// <summary>
        /// Non-blocking form reported through DownloadBilkerInfo2Completed.
        /// </summary>
        public void DownloadBilkerInfo2Async(int pContactID, int pVenueID, object userState) {
            // The delegate is created once per client instance.
            if ((this.DownloadBilkerInfo2OperationCompleted == null)) {
                this.DownloadBilkerInfo2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadBilkerInfo2OperationCompleted);
            }
            // Contact ID first and venue ID second, matching the blocking call.
            this.InvokeAsync("DownloadBilkerInfo2", new object[] {
                        pContactID,
                        pVenueID}, this.DownloadBilkerInfo2OperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion is forwarded only to subscribed handlers.
        /// </summary>
        private void OnDownloadBilkerInfo2OperationCompleted(object arg) {
            if ((this.DownloadBilkerInfo2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadBilkerInfo2Completed(this, new DownloadBilkerInfo2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a byte array to the service and gets back only a success flag. Base64 grows the
        /// payload by about a third: a 3,000-byte buffer becomes 4,000 characters in the request.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadBilkerInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadBilkerInfo([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] bilkerBuffer) {
            // The buffer is the only request value.
            object[] results = this.Invoke("UploadBilkerInfo", new object[] {
                        bilkerBuffer});
            // No out parameters exist here, so only index 0 is read.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void UploadBilkerInfoAsync(byte[] bilkerBuffer) {
            this.UploadBilkerInfoAsync(bilkerBuffer, null);
        }
        
        /// <summary>
        /// Non-blocking upload reported through UploadBilkerInfoCompleted.
        /// </summary>
        public void UploadBilkerInfoAsync(byte[] bilkerBuffer, object userState) {
            // The delegate is cached after first use.
            if ((this.UploadBilkerInfoOperationCompleted == null)) {
                this.UploadBilkerInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadBilkerInfoOperationCompleted);
            }
            // Sends the same single-buffer array as the blocking call.
            this.InvokeAsync("UploadBilkerInfo", new object[] {
                        bilkerBuffer}, this.UploadBilkerInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when a handler exists, and the upload's outcome is otherwise lost.
        /// </summary>
        private void OnUploadBilkerInfoOperationCompleted(object arg) {
            if ((this.UploadBilkerInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadBilkerInfoCompleted(this, new UploadBilkerInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Like UploadBilkerInfo, but the service also returns an int bilkerID through the out
        /// parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadBilkerInfo1", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadBilkerInfo1([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] bilkerBuffer, out int bilkerID) {
            // The request carries only the buffer, and the ID exists only in the reply.
            object[] results = this.Invoke("UploadBilkerInfo1", new object[] {
                        bilkerBuffer});
            // Index 1 is unboxed to int. Unlike a byte array, a null element here throws instead
            // of yielding a default.
            bilkerID = ((int)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void UploadBilkerInfo1Async(byte[] bilkerBuffer) {
            this.UploadBilkerInfo1Async(bilkerBuffer, null);
        }
        
        /// <summary>
        /// Non-blocking form, and the new ID is available only through UploadBilkerInfo1Completed.
        /// </summary>
        public void UploadBilkerInfo1Async(byte[] bilkerBuffer, object userState) {
            // The delegate is created once and cached.
            if ((this.UploadBilkerInfo1OperationCompleted == null)) {
                this.UploadBilkerInfo1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadBilkerInfo1OperationCompleted);
            }
            // Same single-buffer request as the blocking call.
            this.InvokeAsync("UploadBilkerInfo1", new object[] {
                        bilkerBuffer}, this.UploadBilkerInfo1OperationCompleted, userState);
        }
        
        /// <summary>
        /// The outcome is discarded when no handler is subscribed.
        /// </summary>
        private void OnUploadBilkerInfo1OperationCompleted(object arg) {
            if ((this.UploadBilkerInfo1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadBilkerInfo1Completed(this, new UploadBilkerInfo1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Requests reservations for a date range and venue and receives them as one byte array.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadReservations", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadReservations(System.DateTime StartDate, System.DateTime EndDate, int VenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // XmlSerializer writes DateTime as xsd:dateTime and follows the value's Kind: a UTC
            // offset for Local, Z for Utc and no offset for Unspecified. The same clock time can
            // therefore mean different instants to the service.
            object[] results = this.Invoke("DownloadReservations", new object[] {
                        StartDate,
                        EndDate,
                        VenueID});
            // The reservations buffer sits at index 1.
            dataBuffer = ((byte[])(results[1]));
            // Index 0 is the call's success flag.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards the range and venue with a null user state.
        /// </summary>
        public void DownloadReservationsAsync(System.DateTime StartDate, System.DateTime EndDate, int VenueID) {
            this.DownloadReservationsAsync(StartDate, EndDate, VenueID, null);
        }
        
        /// <summary>
        /// Non-blocking form reported through DownloadReservationsCompleted.
        /// </summary>
        public void DownloadReservationsAsync(System.DateTime StartDate, System.DateTime EndDate, int VenueID, object userState) {
            // The delegate is built once and reused.
            if ((this.DownloadReservationsOperationCompleted == null)) {
                this.DownloadReservationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadReservationsOperationCompleted);
            }
            // Start, end and venue are sent in the same order as the blocking call.
            this.InvokeAsync("DownloadReservations", new object[] {
                        StartDate,
                        EndDate,
                        VenueID}, this.DownloadReservationsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when a handler is attached.
        /// </summary>
        private void OnDownloadReservationsOperationCompleted(object arg) {
            if ((this.DownloadReservationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadReservationsCompleted(this, new DownloadReservationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends three ints and gets back only a success flag.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/SetWebUpdated", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SetWebUpdated(int row_ResID, int resID, int venueID) {
            // row_ResID, resID and venueID are all ints, so a misordered array compiles but sends
            // the wrong values. Keep the signature order.
            object[] results = this.Invoke("SetWebUpdated", new object[] {
                        row_ResID,
                        resID,
                        venueID});
            // Only the flag is returned, so the results array has a single element.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards the three IDs with a null user state.
        /// </summary>
        public void SetWebUpdatedAsync(int row_ResID, int resID, int venueID) {
            this.SetWebUpdatedAsync(row_ResID, resID, venueID, null);
        }
        
        /// <summary>
        /// Non-blocking form reported through SetWebUpdatedCompleted.
        /// </summary>
        public void SetWebUpdatedAsync(int row_ResID, int resID, int venueID, object userState) {
            // The delegate is cached after first use.
            if ((this.SetWebUpdatedOperationCompleted == null)) {
                this.SetWebUpdatedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetWebUpdatedOperationCompleted);
            }
            // The same three IDs in the same order as the blocking call.
            this.InvokeAsync("SetWebUpdated", new object[] {
                        row_ResID,
                        resID,
                        venueID}, this.SetWebUpdatedOperationCompleted, userState);
        }
        
        /// <summary>
        /// The outcome is dropped if no handler is subscribed.
        /// </summary>
        private void OnSetWebUpdatedOperationCompleted(object arg) {
            if ((this.SetWebUpdatedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetWebUpdatedCompleted(this, new SetWebUpdatedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Four-int variant of SetWebUpdated that inserts groupID between resID and venueID.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/SetWebUpdated1", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SetWebUpdated1(int row_ResID, int resID, int groupID, int venueID) {
            // groupID sits third here, so code moved from SetWebUpdated cannot just append it at
            // the end.
            object[] results = this.Invoke("SetWebUpdated1", new object[] {
                        row_ResID,
                        resID,
                        groupID,
                        venueID});
            // Only the success flag is read.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards the four IDs with a null user state.
        /// </summary>
        public void SetWebUpdated1Async(int row_ResID, int resID, int groupID, int venueID) {
            this.SetWebUpdated1Async(row_ResID, resID, groupID, venueID, null);
        }
        
        /// <summary>
        /// Non-blocking form reported through SetWebUpdated1Completed.
        /// </summary>
        public void SetWebUpdated1Async(int row_ResID, int resID, int groupID, int venueID, object userState) {
            // The delegate is created lazily and reused.
            if ((this.SetWebUpdated1OperationCompleted == null)) {
                this.SetWebUpdated1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetWebUpdated1OperationCompleted);
            }
            // The same four values in the same order as the blocking call.
            this.InvokeAsync("SetWebUpdated1", new object[] {
                        row_ResID,
                        resID,
                        groupID,
                        venueID}, this.SetWebUpdated1OperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when a handler is attached.
        /// </summary>
        private void OnSetWebUpdated1OperationCompleted(object arg) {
            if ((this.SetWebUpdated1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetWebUpdated1Completed(this, new SetWebUpdated1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Extends SetWebUpdated1 with a LastDownloaded timestamp sent as the fifth value.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/SetWebUpdated2", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SetWebUpdated2(int row_ResID, int resID, int groupID, int venueID, System.DateTime LastDownloaded) {
            // LastDownloaded is serialized according to its DateTime Kind, like the dates in
            // DownloadReservations.
            object[] results = this.Invoke("SetWebUpdated2", new object[] {
                        row_ResID,
                        resID,
                        groupID,
                        venueID,
                        LastDownloaded});
            // Only the success flag comes back.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards all five values with a null user state.
        /// </summary>
        public void SetWebUpdated2Async(int row_ResID, int resID, int groupID, int venueID, System.DateTime LastDownloaded) {
            this.SetWebUpdated2Async(row_ResID, resID, groupID, venueID, LastDownloaded, null);
        }
        
        /// <summary>
        /// Non-blocking form reported through SetWebUpdated2Completed.
        /// </summary>
        public void SetWebUpdated2Async(int row_ResID, int resID, int groupID, int venueID, System.DateTime LastDownloaded, object userState) {
            // The delegate is cached after the first call.
            if ((this.SetWebUpdated2OperationCompleted == null)) {
                this.SetWebUpdated2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetWebUpdated2OperationCompleted);
            }
            // The same five-value array as the blocking call.
            this.InvokeAsync("SetWebUpdated2", new object[] {
                        row_ResID,
                        resID,
                        groupID,
                        venueID,
                        LastDownloaded}, this.SetWebUpdated2OperationCompleted, userState);
        }
        
        /// <summary>
        /// The outcome is dropped when no handler is subscribed.
        /// </summary>
        private void OnSetWebUpdated2OperationCompleted(object arg) {
            if ((this.SetWebUpdated2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetWebUpdated2Completed(this, new SetWebUpdated2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a byte array plus a venue ID and returns only a success flag.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/ResetWebUpdated", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ResetWebUpdated([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, int venueID) {
            // Buffer first, then venue, matching the signature.
            object[] results = this.Invoke("ResetWebUpdated", new object[] {
                        dataBuffer,
                        venueID});
            // Only index 0 is read.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void ResetWebUpdatedAsync(byte[] dataBuffer, int venueID) {
            this.ResetWebUpdatedAsync(dataBuffer, venueID, null);
        }
        
        /// <summary>
        /// Non-blocking form reported through ResetWebUpdatedCompleted.
        /// </summary>
        public void ResetWebUpdatedAsync(byte[] dataBuffer, int venueID, object userState) {
            // The delegate is built once and reused.
            if ((this.ResetWebUpdatedOperationCompleted == null)) {
                this.ResetWebUpdatedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnResetWebUpdatedOperationCompleted);
            }
            // The same two values as the blocking call.
            this.InvokeAsync("ResetWebUpdated", new object[] {
                        dataBuffer,
                        venueID}, this.ResetWebUpdatedOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when a handler exists.
        /// </summary>
        private void OnResetWebUpdatedOperationCompleted(object arg) {
            if ((this.ResetWebUpdatedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ResetWebUpdatedCompleted(this, new ResetWebUpdatedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends only a venue ID and returns the service's success flag.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DeleteVenueRooms", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteVenueRooms(int venueID) {
            // A single int argument.
            object[] results = this.Invoke("DeleteVenueRooms", new object[] {
                        venueID});
            // The flag is the only result.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void DeleteVenueRoomsAsync(int venueID) {
            this.DeleteVenueRoomsAsync(venueID, null);
        }
        
        /// <summary>
        /// Non-blocking form reported through DeleteVenueRoomsCompleted.
        /// </summary>
        public void DeleteVenueRoomsAsync(int venueID, object userState) {
            // The delegate is cached after first use.
            if ((this.DeleteVenueRoomsOperationCompleted == null)) {
                this.DeleteVenueRoomsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteVenueRoomsOperationCompleted);
            }
            // The same single venue ID as the blocking call.
            this.InvokeAsync("DeleteVenueRooms", new object[] {
                        venueID}, this.DeleteVenueRoomsOperationCompleted, userState);
        }
        
        /// <summary>
        /// The outcome is discarded when no handler is attached.
        /// </summary>
        private void OnDeleteVenueRoomsOperationCompleted(object arg) {
            if ((this.DeleteVenueRoomsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteVenueRoomsCompleted(this, new DeleteVenueRoomsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same shape as DeleteVenueRooms, a venue ID in and a flag out, but a separate SOAP
        /// action.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DeleteVenueProducts", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteVenueProducts(int venueID) {
            // A single int argument.
            object[] results = this.Invoke("DeleteVenueProducts", new object[] {
                        venueID});
            // The flag is the only result.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void DeleteVenueProductsAsync(int venueID) {
            this.DeleteVenueProductsAsync(venueID, null);
        }
        
        /// <summary>
        /// Non-blocking form reported through DeleteVenueProductsCompleted.
        /// </summary>
        public void DeleteVenueProductsAsync(int venueID, object userState) {
            // The delegate is created once and reused.
            if ((this.DeleteVenueProductsOperationCompleted == null)) {
                this.DeleteVenueProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteVenueProductsOperationCompleted);
            }
            // The same venue ID as the blocking call.
            this.InvokeAsync("DeleteVenueProducts", new object[] {
                        venueID}, this.DeleteVenueProductsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when subscribed.
        /// </summary>
        private void OnDeleteVenueProductsOperationCompleted(object arg) {
            if ((this.DeleteVenueProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteVenueProductsCompleted(this, new DeleteVenueProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Uploads an image buffer along with table, field, venue and tag values that the service
        /// receives as given.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadImageInfo", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadImageInfo([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] imageBuffer, string pTableName, string pImageFieldName, int pVenueID, int pTagID, string pTagFieldName) {
            // Three strings and two ints are mixed, so keep this exact order. Swapping the two
            // ints or any two strings compiles but sends the wrong values.
            object[] results = this.Invoke("UploadImageInfo", new object[] {
                        imageBuffer,
                        pTableName,
                        pImageFieldName,
                        pVenueID,
                        pTagID,
                        pTagFieldName});
            // Only the success flag is returned.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards all six values with a null user state.
        /// </summary>
        public void UploadImageInfoAsync(byte[] imageBuffer, string pTableName, string pImageFieldName, int pVenueID, int pTagID, string pTagFieldName) {
            this.UploadImageInfoAsync(imageBuffer, pTableName, pImageFieldName, pVenueID, pTagID, pTagFieldName, null);
        }
        
        /// <summary>
        /// Non-blocking form reported through UploadImageInfoCompleted.
        /// </summary>
        public void UploadImageInfoAsync(byte[] imageBuffer, string pTableName, string pImageFieldName, int pVenueID, int pTagID, string pTagFieldName, object userState) {
            // The delegate is cached after first use.
            if ((this.UploadImageInfoOperationCompleted == null)) {
                this.UploadImageInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadImageInfoOperationCompleted);
            }
            // The same six values in the same order as the blocking call.
            this.InvokeAsync("UploadImageInfo", new object[] {
                        imageBuffer,
                        pTableName,
                        pImageFieldName,
                        pVenueID,
                        pTagID,
                        pTagFieldName}, this.UploadImageInfoOperationCompleted, userState);
        }
        
        /// <summary>
        /// The outcome is dropped if no handler is attached.
        /// </summary>
        private void OnUploadImageInfoOperationCompleted(object arg) {
            if ((this.UploadImageInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadImageInfoCompleted(this, new UploadImageInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Uploads a single image buffer with no extra table or tag values and returns only a flag.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadImageInfoNew", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadImageInfoNew([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] imageBuffer) {
            // The buffer is base64-encoded into the request body.
            object[] results = this.Invoke("UploadImageInfoNew", new object[] {
                        imageBuffer});
            // Reads the success flag from index 0.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts UploadImageInfoNew without blocking and forwards a null user state to the
        /// two-argument overload.
        /// </summary>
        public void UploadImageInfoNewAsync(byte[] imageBuffer) {
            this.UploadImageInfoNewAsync(imageBuffer, null);
        }
    }
}

#pragma warning restore 1591
