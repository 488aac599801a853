/*
 * Makes client-side SOAP calls to a remote service covering rates, venue data, booking reports,
 * reservation cancellation and links between rooms and channels. Each call is sent as a
 * document-literal wrapped request through the SoapHttpClientProtocol base class. Most operations
 * share one shape: a blocking method that calls Invoke and unpacks the returned object array, a
 * pair of Async overloads that start InvokeAsync with a callback created on first use, and a
 * private completion method that raises a matching Completed event. Every attributed call sends
 * this instance's AuthenticationHeaderValue member as a SOAP header, so that member has to be set
 * before any call. Binary payloads travel as base64 text and are neither built nor parsed here.
 */
namespace BelraBex.PMS2WEB {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    public partial class PMS2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The SoapHeader attribute makes the framework read the AuthenticationHeaderValue member
        /// when the request is built and write it into the SOAP header. Wrapped plus Literal puts
        /// each argument inside a DownloadRatesToPMS element in the given namespace, as a child
        /// element named after the C# parameter. Renaming venueID here therefore changes the wire
        /// format. The first attribute string is sent as the SOAPAction header.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadRatesToPMS", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadRatesToPMS(int venueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] rateBuffer) {
            // Invoke blocks until the reply arrives, and a SOAP fault or transport failure
            // surfaces as an exception, not as a false return. The result array holds the return
            // value first, then each out parameter in declaration order. So for
            // DownloadRatesToPMS(42, out buf), the reply's boolean is results[0] and the rate
            // bytes are results[1].
            object[] results = this.Invoke("DownloadRatesToPMS", new object[] {
                        venueID});
            // The bytes arrive already decoded from base64 by the serializer. Their internal
            // layout is not examined here and is left to whoever reads rateBuffer.
            rateBuffer = ((byte[])(results[1]));
            // Unboxing the first entry gives the method's own result; the out parameter has
            // already been assigned by this point.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null userState, so a completion raised for this overload carries no state to
        /// tell concurrent calls apart.
        /// </summary>
        public void DownloadRatesToPMSAsync(int venueID) {
            this.DownloadRatesToPMSAsync(venueID, null);
        }
        
        /// <summary>
        /// Returns at once without blocking; the outcome reaches callers only through the
        /// DownloadRatesToPMSCompleted event, never through a return value.
        /// </summary>
        public void DownloadRatesToPMSAsync(int venueID, object userState) {
            // The callback delegate is built on the first asynchronous call and stored in a field,
            // so later calls reuse that same delegate instead of allocating a new one.
            if ((this.DownloadRatesToPMSOperationCompleted == null)) {
                this.DownloadRatesToPMSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadRatesToPMSOperationCompleted);
            }
            // InvokeAsync carries userState through to the completion arguments, which lets a
            // handler match a completion to the request that started it.
            this.InvokeAsync("DownloadRatesToPMS", new object[] {
                        venueID}, this.DownloadRatesToPMSOperationCompleted, userState);
        }
        
        /// <summary>
        /// Called by the base class when the asynchronous request finishes, through the
        /// synchronization context captured when the call started, such as the UI thread in a forms
        /// application.
        /// </summary>
        private void OnDownloadRatesToPMSOperationCompleted(object arg) {
            // With no subscriber, the outcome, including any error, is dropped without notice. A
            // handler attached after the call started still receives it if attached before
            // completion.
            if ((this.DownloadRatesToPMSCompleted != null)) {
                // InvokeAsync hands this callback an InvokeCompletedEventArgs; its Results, Error,
                // Cancelled and UserState are copied into the operation-specific arguments raised
                // below.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadRatesToPMSCompleted(this, new DownloadRatesToPMSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Sends four integers as the pRateNameID, pMonth, pYear and pVenueID elements. Month and
        /// year are not range-checked here, so a value such as month 13 reaches the server
        /// unchanged, and only the server's boolean decides success.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/SetRateUpdated", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SetRateUpdated(int pRateNameID, int pMonth, int pYear, int pVenueID) {
            // The framework maps array entries to the method's parameters by position when it
            // serializes the request, so this order must match the signature exactly. Swapping
            // pMonth and pYear here would silently send 2024 as the month.
            object[] results = this.Invoke("SetRateUpdated", new object[] {
                        pRateNameID,
                        pMonth,
                        pYear,
                        pVenueID});
            // With no out parameters, the reply carries only the boolean, which is the single
            // entry read here.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Convenience overload that forwards a null userState to the full version below.
        /// </summary>
        public void SetRateUpdatedAsync(int pRateNameID, int pMonth, int pYear, int pVenueID) {
            this.SetRateUpdatedAsync(pRateNameID, pMonth, pYear, pVenueID, null);
        }
        
        /// <summary>
        /// Follows the same pattern as the rate download: it returns immediately and reports
        /// through SetRateUpdatedCompleted.
        /// </summary>
        public void SetRateUpdatedAsync(int pRateNameID, int pMonth, int pYear, int pVenueID, object userState) {
            if ((this.SetRateUpdatedOperationCompleted == null)) {
                this.SetRateUpdatedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetRateUpdatedOperationCompleted);
            }
            // The four values are boxed into the array in signature order, matching the blocking
            // form above.
            this.InvokeAsync("SetRateUpdated", new object[] {
                        pRateNameID,
                        pMonth,
                        pYear,
                        pVenueID}, this.SetRateUpdatedOperationCompleted, userState);
        }
        
        /// <summary>
        /// Converts the generic completion into SetRateUpdatedCompletedEventArgs. A server or
        /// transport error arrives in the Error property rather than as an exception thrown on this
        /// thread.
        /// </summary>
        private void OnSetRateUpdatedOperationCompleted(object arg) {
            if ((this.SetRateUpdatedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetRateUpdatedCompleted(this, new SetRateUpdatedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Uses the same header and wrapping as the other calls. The parameter is named pVenueID
        /// here rather than venueID, and that name is what appears as the request element.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/DownloadVenue", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DownloadVenue(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] venueBuffer) {
            // For DownloadVenue(7, out buf), the request holds one pVenueID element with 7, and
            // the reply's second entry becomes buf.
            object[] results = this.Invoke("DownloadVenue", new object[] {
                        pVenueID});
            // venueBuffer is assigned from the reply whether the boolean is true or false, so its
            // content on failure is whatever the server put in that element.
            venueBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null userState, so completions from this overload carry no distinguishing
        /// state.
        /// </summary>
        public void DownloadVenueAsync(int pVenueID) {
            this.DownloadVenueAsync(pVenueID, null);
        }
        
        /// <summary>
        /// Non-blocking form; results come back through DownloadVenueCompleted once the reply is
        /// processed.
        /// </summary>
        public void DownloadVenueAsync(int pVenueID, object userState) {
            // Lazily creates the shared completion delegate on the first asynchronous venue
            // download.
            if ((this.DownloadVenueOperationCompleted == null)) {
                this.DownloadVenueOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDownloadVenueOperationCompleted);
            }
            this.InvokeAsync("DownloadVenue", new object[] {
                        pVenueID}, this.DownloadVenueOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs once per asynchronous venue download and passes the outcome on only if someone has
        /// subscribed.
        /// </summary>
        private void OnDownloadVenueOperationCompleted(object arg) {
            if ((this.DownloadVenueCompleted != null)) {
                // The Results array here has the same layout as in the blocking call: boolean
                // first, buffer second.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DownloadVenueCompleted(this, new DownloadVenueCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Uploads an opaque byte block. The serializer turns RateRules into base64 text, so the
        /// request grows by about a third; for example, 3000 bytes become 4000 characters.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadRateRules", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadRateRules([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] RateRules) {
            // The capitalised parameter name RateRules is the element name the server receives, so
            // it has to stay as written.
            object[] results = this.Invoke("UploadRateRules", new object[] {
                        RateRules});
            // The only reply value is the boolean acceptance result.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null userState to the full asynchronous overload.
        /// </summary>
        public void UploadRateRulesAsync(byte[] RateRules) {
            this.UploadRateRulesAsync(RateRules, null);
        }
        
        /// <summary>
        /// The byte array is captured by reference in the argument array, so changing it before the
        /// request is serialized would change what is sent.
        /// </summary>
        public void UploadRateRulesAsync(byte[] RateRules, object userState) {
            if ((this.UploadRateRulesOperationCompleted == null)) {
                this.UploadRateRulesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadRateRulesOperationCompleted);
            }
            this.InvokeAsync("UploadRateRules", new object[] {
                        RateRules}, this.UploadRateRulesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises UploadRateRulesCompleted with the copied completion data when a handler is
        /// attached; otherwise it does nothing.
        /// </summary>
        private void OnUploadRateRulesOperationCompleted(object arg) {
            if ((this.UploadRateRulesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadRateRulesCompleted(this, new UploadRateRulesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends seven scalar values: a DateTime, a decimal, a string and four integers. The
        /// DateTime's Kind decides whether the serializer writes a UTC marker, a local offset or no
        /// offset at all, so the same moment can reach the server in different forms.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadGroupBookingComReports", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadGroupBookingComReports(System.DateTime pNewDateDepart, decimal pNewTotal, string pWebResNum, int pResID, int pGroupFolio, int pVenueID, int pReportType) {
            // Unlike UploadBookingComReports, this call has pGroupFolio between pResID and
            // pVenueID, and the array positions follow that order.
            object[] results = this.Invoke("UploadGroupBookingComReports", new object[] {
                        pNewDateDepart,
                        pNewTotal,
                        pWebResNum,
                        pResID,
                        pGroupFolio,
                        pVenueID,
                        pReportType});
            // The reply is a single boolean; no report data comes back.
            return ((bool)(results[0]));
        }
        
        public void UploadGroupBookingComReportsAsync(System.DateTime pNewDateDepart, decimal pNewTotal, string pWebResNum, int pResID, int pGroupFolio, int pVenueID, int pReportType) {
            // Forwards all seven values plus a null userState.
            this.UploadGroupBookingComReportsAsync(pNewDateDepart, pNewTotal, pWebResNum, pResID, pGroupFolio, pVenueID, pReportType, null);
        }
        
        /// <summary>
        /// Returns immediately; UploadGroupBookingComReportsCompleted reports the result later.
        /// </summary>
        public void UploadGroupBookingComReportsAsync(System.DateTime pNewDateDepart, decimal pNewTotal, string pWebResNum, int pResID, int pGroupFolio, int pVenueID, int pReportType, object userState) {
            // Creates the completion delegate once and keeps it for later calls to this operation.
            if ((this.UploadGroupBookingComReportsOperationCompleted == null)) {
                this.UploadGroupBookingComReportsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadGroupBookingComReportsOperationCompleted);
            }
            // The seven values are boxed in the same order as the blocking form, so both paths
            // produce the same request body.
            this.InvokeAsync("UploadGroupBookingComReports", new object[] {
                        pNewDateDepart,
                        pNewTotal,
                        pWebResNum,
                        pResID,
                        pGroupFolio,
                        pVenueID,
                        pReportType}, this.UploadGroupBookingComReportsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Copies the base completion data into UploadGroupBookingComReportsCompletedEventArgs for
        /// subscribers.
        /// </summary>
        private void OnUploadGroupBookingComReportsOperationCompleted(object arg) {
            if ((this.UploadGroupBookingComReportsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadGroupBookingComReportsCompleted(this, new UploadGroupBookingComReportsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Carries the same values as the group variant without pGroupFolio, so it is a separate
        /// SOAP operation with six child elements.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadBookingComReports", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadBookingComReports(System.DateTime pNewDateDepart, decimal pNewTotal, string pWebResNum, int pResID, int pVenueID, int pReportType) {
            // The six values go in the order pNewDateDepart, pNewTotal, pWebResNum, pResID,
            // pVenueID, pReportType, matching the signature.
            object[] results = this.Invoke("UploadBookingComReports", new object[] {
                        pNewDateDepart,
                        pNewTotal,
                        pWebResNum,
                        pResID,
                        pVenueID,
                        pReportType});
            // Only the boolean comes back.
            return ((bool)(results[0]));
        }
        
        public void UploadBookingComReportsAsync(System.DateTime pNewDateDepart, decimal pNewTotal, string pWebResNum, int pResID, int pVenueID, int pReportType) {
            // Forwards with a null userState.
            this.UploadBookingComReportsAsync(pNewDateDepart, pNewTotal, pWebResNum, pResID, pVenueID, pReportType, null);
        }
        
        /// <summary>
        /// Non-blocking counterpart of the call above, reporting through
        /// UploadBookingComReportsCompleted.
        /// </summary>
        public void UploadBookingComReportsAsync(System.DateTime pNewDateDepart, decimal pNewTotal, string pWebResNum, int pResID, int pVenueID, int pReportType, object userState) {
            if ((this.UploadBookingComReportsOperationCompleted == null)) {
                this.UploadBookingComReportsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadBookingComReportsOperationCompleted);
            }
            // The argument order must stay identical to the blocking form so both paths build the
            // same request.
            this.InvokeAsync("UploadBookingComReports", new object[] {
                        pNewDateDepart,
                        pNewTotal,
                        pWebResNum,
                        pResID,
                        pVenueID,
                        pReportType}, this.UploadBookingComReportsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Skips raising the event when no handler is attached, which discards the outcome.
        /// </summary>
        private void OnUploadBookingComReportsOperationCompleted(object arg) {
            if ((this.UploadBookingComReportsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadBookingComReportsCompleted(this, new UploadBookingComReportsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Replaces the separate scalar arguments with one base64 buffer built by the caller.
        /// Nothing here checks its content, so an empty array is still sent as an empty element.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/UploadBookingComReportsNew", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadBookingComReportsNew([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer) {
            // One entry in the argument array, mapped to the dataBuffer element.
            object[] results = this.Invoke("UploadBookingComReportsNew", new object[] {
                        dataBuffer});
            // The boolean is the whole reply for this upload.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null userState.
        /// </summary>
        public void UploadBookingComReportsNewAsync(byte[] dataBuffer) {
            this.UploadBookingComReportsNewAsync(dataBuffer, null);
        }
        
        /// <summary>
        /// Returns at once; the outcome comes through UploadBookingComReportsNewCompleted.
        /// </summary>
        public void UploadBookingComReportsNewAsync(byte[] dataBuffer, object userState) {
            // Builds the completion delegate on the first call and reuses it afterwards.
            if ((this.UploadBookingComReportsNewOperationCompleted == null)) {
                this.UploadBookingComReportsNewOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadBookingComReportsNewOperationCompleted);
            }
            this.InvokeAsync("UploadBookingComReportsNew", new object[] {
                        dataBuffer}, this.UploadBookingComReportsNewOperationCompleted, userState);
        }
        
        /// <summary>
        /// Passes the completion to subscribers as UploadBookingComReportsNewCompletedEventArgs.
        /// </summary>
        private void OnUploadBookingComReportsNewOperationCompleted(object arg) {
            if ((this.UploadBookingComReportsNewCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadBookingComReportsNewCompleted(this, new UploadBookingComReportsNewCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Has both an input buffer and an out string, so the reply contains two values: the
        /// boolean first and the message second.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/CancelChannelReservation", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CancelChannelReservation([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] dataBuffer, out string pMessage) {
            // Only dataBuffer is sent; pMessage is an output and is not part of the request.
            object[] results = this.Invoke("CancelChannelReservation", new object[] {
                        dataBuffer});
            // pMessage is assigned from the reply whether or not the call succeeded. Its text is
            // not interpreted here.
            pMessage = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null userState.
        /// </summary>
        public void CancelChannelReservationAsync(byte[] dataBuffer) {
            this.CancelChannelReservationAsync(dataBuffer, null);
        }
        
        /// <summary>
        /// Asynchronous form; the message returned by the server reaches handlers inside the
        /// completion arguments rather than through an out parameter.
        /// </summary>
        public void CancelChannelReservationAsync(byte[] dataBuffer, object userState) {
            // Creates the shared completion delegate on first use.
            if ((this.CancelChannelReservationOperationCompleted == null)) {
                this.CancelChannelReservationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCancelChannelReservationOperationCompleted);
            }
            this.InvokeAsync("CancelChannelReservation", new object[] {
                        dataBuffer}, this.CancelChannelReservationOperationCompleted, userState);
        }
        
        /// <summary>
        /// Hands the two-value Results array to CancelChannelReservationCompletedEventArgs
        /// unchanged.
        /// </summary>
        private void OnCancelChannelReservationOperationCompleted(object arg) {
            if ((this.CancelChannelReservationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CancelChannelReservationCompleted(this, new CancelChannelReservationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes two integers and a reservation number string and returns a buffer. The string is
        /// passed through unchanged as the pWebResNumber element.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetAirBNBCancelReasons", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetAirBNBCancelReasons(int pVenueID, int pChannelPropertyID, string pWebResNumber, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // The three values are sent in the order pVenueID, pChannelPropertyID, pWebResNumber.
            object[] results = this.Invoke("GetAirBNBCancelReasons", new object[] {
                        pVenueID,
                        pChannelPropertyID,
                        pWebResNumber});
            // The returned buffer is decoded from base64 by the serializer, but its structure is
            // left to the caller.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null userState.
        /// </summary>
        public void GetAirBNBCancelReasonsAsync(int pVenueID, int pChannelPropertyID, string pWebResNumber) {
            this.GetAirBNBCancelReasonsAsync(pVenueID, pChannelPropertyID, pWebResNumber, null);
        }
        
        /// <summary>
        /// Non-blocking form; the reasons buffer arrives in the completion arguments.
        /// </summary>
        public void GetAirBNBCancelReasonsAsync(int pVenueID, int pChannelPropertyID, string pWebResNumber, object userState) {
            // Creates the completion delegate once per instance.
            if ((this.GetAirBNBCancelReasonsOperationCompleted == null)) {
                this.GetAirBNBCancelReasonsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAirBNBCancelReasonsOperationCompleted);
            }
            this.InvokeAsync("GetAirBNBCancelReasons", new object[] {
                        pVenueID,
                        pChannelPropertyID,
                        pWebResNumber}, this.GetAirBNBCancelReasonsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises GetAirBNBCancelReasonsCompleted only when a handler is attached.
        /// </summary>
        private void OnGetAirBNBCancelReasonsOperationCompleted(object arg) {
            if ((this.GetAirBNBCancelReasonsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAirBNBCancelReasonsCompleted(this, new GetAirBNBCancelReasonsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends four integers, in the order pVenueID, pChannelID, pRoomID, pProductID, and gets
        /// back a boolean saying whether the link was accepted.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/LinkRoomToChannel", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LinkRoomToChannel(int pVenueID, int pChannelID, int pRoomID, int pProductID) {
            // For LinkRoomToChannel(5, 2, 31, 4), the array is {5, 2, 31, 4}, and each entry
            // becomes the element of the parameter in that position.
            object[] results = this.Invoke("LinkRoomToChannel", new object[] {
                        pVenueID,
                        pChannelID,
                        pRoomID,
                        pProductID});
            // Only the boolean is returned; the new link is not echoed back.
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null userState.
        /// </summary>
        public void LinkRoomToChannelAsync(int pVenueID, int pChannelID, int pRoomID, int pProductID) {
            this.LinkRoomToChannelAsync(pVenueID, pChannelID, pRoomID, pProductID, null);
        }
        
        /// <summary>
        /// Returns immediately; the result is reported through LinkRoomToChannelCompleted.
        /// </summary>
        public void LinkRoomToChannelAsync(int pVenueID, int pChannelID, int pRoomID, int pProductID, object userState) {
            if ((this.LinkRoomToChannelOperationCompleted == null)) {
                this.LinkRoomToChannelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLinkRoomToChannelOperationCompleted);
            }
            this.InvokeAsync("LinkRoomToChannel", new object[] {
                        pVenueID,
                        pChannelID,
                        pRoomID,
                        pProductID}, this.LinkRoomToChannelOperationCompleted, userState);
        }
        
        /// <summary>
        /// Copies the completion data into LinkRoomToChannelCompletedEventArgs for subscribers.
        /// </summary>
        private void OnLinkRoomToChannelOperationCompleted(object arg) {
            if ((this.LinkRoomToChannelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LinkRoomToChannelCompleted(this, new LinkRoomToChannelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// A distinct SOAP operation from LinkRoomToChannel: its action ends in 1 and it adds
        /// pChannelPropertyID as the third element, so the two cannot be swapped by changing
        /// arguments alone.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/LinkRoomToChannel1", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LinkRoomToChannel1(int pVenueID, int pChannelID, int pChannelPropertyID, int pRoomID, int pProductID) {
            // For LinkRoomToChannel1(5, 2, 900, 31, 4), the array is {5, 2, 900, 31, 4}, mapped to
            // pVenueID, pChannelID, pChannelPropertyID, pRoomID and pProductID in that order.
            object[] results = this.Invoke("LinkRoomToChannel1", new object[] {
                        pVenueID,
                        pChannelID,
                        pChannelPropertyID,
                        pRoomID,
                        pProductID});
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards the five values with a null userState.
        /// </summary>
        public void LinkRoomToChannel1Async(int pVenueID, int pChannelID, int pChannelPropertyID, int pRoomID, int pProductID) {
            this.LinkRoomToChannel1Async(pVenueID, pChannelID, pChannelPropertyID, pRoomID, pProductID, null);
        }
        
        /// <summary>
        /// Asynchronous form, reporting through LinkRoomToChannel1Completed.
        /// </summary>
        public void LinkRoomToChannel1Async(int pVenueID, int pChannelID, int pChannelPropertyID, int pRoomID, int pProductID, object userState) {
            if ((this.LinkRoomToChannel1OperationCompleted == null)) {
                this.LinkRoomToChannel1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnLinkRoomToChannel1OperationCompleted);
            }
            this.InvokeAsync("LinkRoomToChannel1", new object[] {
                        pVenueID,
                        pChannelID,
                        pChannelPropertyID,
                        pRoomID,
                        pProductID}, this.LinkRoomToChannel1OperationCompleted, userState);
        }
        
        /// <summary>
        /// Passes the outcome on only if a handler is attached.
        /// </summary>
        private void OnLinkRoomToChannel1OperationCompleted(object arg) {
            if ((this.LinkRoomToChannel1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LinkRoomToChannel1Completed(this, new LinkRoomToChannel1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The two bool flags travel as boolean elements written as true or false. Their meaning is
        /// decided on the server, and pRoomID is sent whatever the flags are set to.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/RemoveWebRoomsFromChannel", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RemoveWebRoomsFromChannel(int pVenueID, int pChannelID, int pRoomID, bool pRemoveAll, bool pAllChannelRooms) {
            // Five entries in signature order; the two flags come last.
            object[] results = this.Invoke("RemoveWebRoomsFromChannel", new object[] {
                        pVenueID,
                        pChannelID,
                        pRoomID,
                        pRemoveAll,
                        pAllChannelRooms});
            // The reply is a single boolean.
            return ((bool)(results[0]));
        }
        
        public void RemoveWebRoomsFromChannelAsync(int pVenueID, int pChannelID, int pRoomID, bool pRemoveAll, bool pAllChannelRooms) {
            // Forwards with a null userState.
            this.RemoveWebRoomsFromChannelAsync(pVenueID, pChannelID, pRoomID, pRemoveAll, pAllChannelRooms, null);
        }
        
        /// <summary>
        /// Non-blocking form, reporting through RemoveWebRoomsFromChannelCompleted.
        /// </summary>
        public void RemoveWebRoomsFromChannelAsync(int pVenueID, int pChannelID, int pRoomID, bool pRemoveAll, bool pAllChannelRooms, object userState) {
            if ((this.RemoveWebRoomsFromChannelOperationCompleted == null)) {
                this.RemoveWebRoomsFromChannelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveWebRoomsFromChannelOperationCompleted);
            }
            this.InvokeAsync("RemoveWebRoomsFromChannel", new object[] {
                        pVenueID,
                        pChannelID,
                        pRoomID,
                        pRemoveAll,
                        pAllChannelRooms}, this.RemoveWebRoomsFromChannelOperationCompleted, userState);
        }
        
        /// <summary>
        /// Copies the completion data into RemoveWebRoomsFromChannelCompletedEventArgs.
        /// </summary>
        private void OnRemoveWebRoomsFromChannelOperationCompleted(object arg) {
            if ((this.RemoveWebRoomsFromChannelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveWebRoomsFromChannelCompleted(this, new RemoveWebRoomsFromChannelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// A separate operation from RemoveWebRoomsFromChannel. It takes a channel property id
        /// instead of a room id and flags, and returns a message in the reply's second slot.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/RemoveWebRoomsFromChannel1", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RemoveWebRoomsFromChannel1(int pVenueID, int pChannelID, int pChannelPropertyID, out string pMessage) {
            // Three input values; pMessage is output only and is not sent.
            object[] results = this.Invoke("RemoveWebRoomsFromChannel1", new object[] {
                        pVenueID,
                        pChannelID,
                        pChannelPropertyID});
            // The message is assigned before the boolean is read, from the second reply entry.
            pMessage = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null userState.
        /// </summary>
        public void RemoveWebRoomsFromChannel1Async(int pVenueID, int pChannelID, int pChannelPropertyID) {
            this.RemoveWebRoomsFromChannel1Async(pVenueID, pChannelID, pChannelPropertyID, null);
        }
        
        /// <summary>
        /// Asynchronous form; the message reaches handlers inside the completion's Results.
        /// </summary>
        public void RemoveWebRoomsFromChannel1Async(int pVenueID, int pChannelID, int pChannelPropertyID, object userState) {
            if ((this.RemoveWebRoomsFromChannel1OperationCompleted == null)) {
                this.RemoveWebRoomsFromChannel1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveWebRoomsFromChannel1OperationCompleted);
            }
            this.InvokeAsync("RemoveWebRoomsFromChannel1", new object[] {
                        pVenueID,
                        pChannelID,
                        pChannelPropertyID}, this.RemoveWebRoomsFromChannel1OperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises RemoveWebRoomsFromChannel1Completed only when a handler is attached.
        /// </summary>
        private void OnRemoveWebRoomsFromChannel1OperationCompleted(object arg) {
            if ((this.RemoveWebRoomsFromChannel1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveWebRoomsFromChannel1Completed(this, new RemoveWebRoomsFromChannel1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Returns the linked room and product ids for a venue and channel as an encoded buffer.
        /// Decoding it is left to the caller.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetWebRoomProductIdsLinkedToChannel", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetWebRoomProductIdsLinkedToChannel(int pVenueID, int pChannelID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Sends two integers, pVenueID then pChannelID.
            object[] results = this.Invoke("GetWebRoomProductIdsLinkedToChannel", new object[] {
                        pVenueID,
                        pChannelID});
            // The buffer is taken from the second reply entry after base64 decoding by the
            // serializer.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null userState.
        /// </summary>
        public void GetWebRoomProductIdsLinkedToChannelAsync(int pVenueID, int pChannelID) {
            this.GetWebRoomProductIdsLinkedToChannelAsync(pVenueID, pChannelID, null);
        }
        
        /// <summary>
        /// Non-blocking form; the buffer arrives through
        /// GetWebRoomProductIdsLinkedToChannelCompleted.
        /// </summary>
        public void GetWebRoomProductIdsLinkedToChannelAsync(int pVenueID, int pChannelID, object userState) {
            if ((this.GetWebRoomProductIdsLinkedToChannelOperationCompleted == null)) {
                this.GetWebRoomProductIdsLinkedToChannelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetWebRoomProductIdsLinkedToChannelOperationCompleted);
            }
            this.InvokeAsync("GetWebRoomProductIdsLinkedToChannel", new object[] {
                        pVenueID,
                        pChannelID}, this.GetWebRoomProductIdsLinkedToChannelOperationCompleted, userState);
        }
        
        /// <summary>
        /// Copies the completion data for subscribers, or drops it if there are none.
        /// </summary>
        private void OnGetWebRoomProductIdsLinkedToChannelOperationCompleted(object arg) {
            if ((this.GetWebRoomProductIdsLinkedToChannelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetWebRoomProductIdsLinkedToChannelCompleted(this, new GetWebRoomProductIdsLinkedToChannelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes the same two inputs as the product id query but is a separate operation, returning
        /// the channel-side room list as a buffer.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetChannelRoomsLinkedToChannel", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetChannelRoomsLinkedToChannel(int pVenueID, int pChannelID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // pVenueID then pChannelID, in signature order.
            object[] results = this.Invoke("GetChannelRoomsLinkedToChannel", new object[] {
                        pVenueID,
                        pChannelID});
            // Assigned from the reply regardless of the boolean result.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null userState.
        /// </summary>
        public void GetChannelRoomsLinkedToChannelAsync(int pVenueID, int pChannelID) {
            this.GetChannelRoomsLinkedToChannelAsync(pVenueID, pChannelID, null);
        }
        
        /// <summary>
        /// Asynchronous form, reporting through GetChannelRoomsLinkedToChannelCompleted.
        /// </summary>
        public void GetChannelRoomsLinkedToChannelAsync(int pVenueID, int pChannelID, object userState) {
            if ((this.GetChannelRoomsLinkedToChannelOperationCompleted == null)) {
                this.GetChannelRoomsLinkedToChannelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetChannelRoomsLinkedToChannelOperationCompleted);
            }
            this.InvokeAsync("GetChannelRoomsLinkedToChannel", new object[] {
                        pVenueID,
                        pChannelID}, this.GetChannelRoomsLinkedToChannelOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the completion event only when a handler is attached.
        /// </summary>
        private void OnGetChannelRoomsLinkedToChannelOperationCompleted(object arg) {
            if ((this.GetChannelRoomsLinkedToChannelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetChannelRoomsLinkedToChannelCompleted(this, new GetChannelRoomsLinkedToChannelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// This operation is called synchronously: Invoke holds the calling thread until the reply
        /// arrives or an exception is thrown.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/GetChannelRoomTypes", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetChannelRoomTypes(int pVenueID, int pChannelID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] dataBuffer) {
            // Sends pVenueID and pChannelID, the same inputs as the two linked-room queries above.
            object[] results = this.Invoke("GetChannelRoomTypes", new object[] {
                        pVenueID,
                        pChannelID});
            // The room type buffer comes from the second reply entry; the boolean from the first
            // is returned next.
            dataBuffer = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }
    }
}
