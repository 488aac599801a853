#pragma warning disable 1591

namespace BelraBex.SHD2WEB {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using LanteLio;
    
    
    public partial class SHD2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Public completion events, each with its own delegate type. None of these is raised
        /// inside this file, so a handler attached to one runs only if another member of the class
        /// raises that event.
        /// </summary>
        public event LoadProspectMessagesCompletedEventHandler LoadProspectMessagesCompleted;
        
        public event LoadSupportAreaCompletedEventHandler LoadSupportAreaCompleted;
        
        public event LoadDivisionsCompletedEventHandler LoadDivisionsCompleted;
        
        public event LoadCitiesCompletedEventHandler LoadCitiesCompleted;
        
        public event LoadClientCompletedEventHandler LoadClientCompleted;
        
        public event LoadProspectCompletedEventHandler LoadProspectCompleted;
        
        public event HasTicketsCompletedEventHandler HasTicketsCompleted;
        
        public event GetClientContactNameCompletedEventHandler GetClientContactNameCompleted;
        
        public event GetClientContactTelCompletedEventHandler GetClientContactTelCompleted;
        
        public event GetClientContactEmailCompletedEventHandler GetClientContactEmailCompleted;
        
        public event GetClientContactFaxCompletedEventHandler GetClientContactFaxCompleted;
        
        public event GetClientResponsibleUserIDCompletedEventHandler GetClientResponsibleUserIDCompleted;
        
        public event GetClientNameCompletedEventHandler GetClientNameCompleted;
        
        public event GetProspectNameCompletedEventHandler GetProspectNameCompleted;
        
        public event GetClientWebsiteCompletedEventHandler GetClientWebsiteCompleted;
        
        public event GetClientIDCompletedEventHandler GetClientIDCompleted;

        /// <summary>
        /// SoapHeader makes the serializer read this instance's AuthenticationHeaderValue member at
        /// call time and send its value as a SOAP header. With the Wrapped, Literal document style,
        /// the request element is named after the operation and each child element is named after a
        /// C# parameter, so renaming a parameter changes the XML the service receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeader("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/SendHTMLEmail", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SendHTMLEmail(string pEmailBody, string pSubject, string[] pTo, string[] pCC, string[] pBCC) {
            // Invoke matches this array to the method's parameters by position, so the order must
            // stay pTo, pCC, pBCC after body and subject. The operation returns no value, so the
            // result array is ignored. A SOAP fault or transport failure surfaces here as an
            // exception on the calling thread.
            this.Invoke("SendHTMLEmail", new object[] {
                        pEmailBody,
                        pSubject,
                        pTo,
                        pCC,
                        pBCC});
        }

        /// <summary>
        /// Convenience overload that passes null as the user state, so UserState in the completion
        /// args is null and no specific call can be singled out for CancelAsync.
        /// </summary>
        public void SendHTMLEmailAsync(string pEmailBody, string pSubject, string[] pTo, string[] pCC, string[] pBCC) {
            this.SendHTMLEmailAsync(pEmailBody, pSubject, pTo, pCC, pBCC, null);
        }

        /// <summary>
        /// Returns as soon as the request is queued. The outcome arrives only through
        /// SendHTMLEmailCompleted, on the synchronization context that was current when this method
        /// was called.
        /// </summary>
        public void SendHTMLEmailAsync(string pEmailBody, string pSubject, string[] pTo, string[] pCC, string[] pBCC, object userState) {
            // The callback delegate is created on the first asynchronous call and reused
            // afterwards, so later calls do not allocate a new one.
            if ((this.SendHTMLEmailOperationCompleted == null)) {
                this.SendHTMLEmailOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendHTMLEmailOperationCompleted);
            }
            // The operation name string must match the C# method carrying the SOAP attribute,
            // because InvokeAsync looks up the serialization metadata by that name. A non-null
            // userState must be unique among calls still pending, or the framework rejects the
            // call.
            this.InvokeAsync("SendHTMLEmail", new object[] {
                        pEmailBody,
                        pSubject,
                        pTo,
                        pCC,
                        pBCC}, this.SendHTMLEmailOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs when the asynchronous SendHTMLEmail finishes. If no handler is attached, both the
        /// outcome and any error are dropped without being reported.
        /// </summary>
        private void OnSendHTMLEmailOperationCompleted(object arg) {
            if ((this.SendHTMLEmailCompleted != null)) {
                // The framework always passes InvokeCompletedEventArgs to this callback, which
                // makes the cast valid.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Plain AsyncCompletedEventArgs is enough here because the operation returns
                // nothing. Only the error, the cancelled flag and the caller's state are passed
                // on.
                this.SendHTMLEmailCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Sends one user id and receives a single bool. The header is attached in the same way as
        /// for SendHTMLEmail.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeader("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/IsAdministrator", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsAdministrator(int pUserID) {
            object[] results = this.Invoke("IsAdministrator", new object[] {
                        pUserID});
            // Slot 0 of the result array is the deserialized return element. The cast succeeds
            // only because the serializer maps it to the method's bool return type.
            return ((bool)(results[0]));
        }

        public void IsAdministratorAsync(int pUserID) {
            // Forwards with a null state, so completions from concurrent calls of this overload
            // cannot be told apart by UserState.
            this.IsAdministratorAsync(pUserID, null);
        }

        /// <summary>
        /// Same lazy callback pattern as SendHTMLEmailAsync. The answer is read later from
        /// IsAdministratorCompletedEventArgs rather than returned here.
        /// </summary>
        public void IsAdministratorAsync(int pUserID, object userState) {
            if ((this.IsAdministratorOperationCompleted == null)) {
                this.IsAdministratorOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsAdministratorOperationCompleted);
            }
            this.InvokeAsync("IsAdministrator", new object[] {
                        pUserID}, this.IsAdministratorOperationCompleted, userState);
        }
        
        private void OnIsAdministratorOperationCompleted(object arg) {
            if ((this.IsAdministratorCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The whole Results array is handed to the event args. Reading the answer there,
                // rather than here, keeps this method independent of the result layout, and any
                // Error is carried along instead of being thrown on this thread.
                this.IsAdministratorCompleted(this, new IsAdministratorCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same shape as IsAdministrator: one user id sent, one bool returned, authentication
        /// header attached.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeader("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/IsAgent", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsAgent(int pUserID) {
            object[] results = this.Invoke("IsAgent", new object[] {
                        pUserID});
            // Example: a response whose return element holds true comes back as results = [true],
            // so this returns true.
            return ((bool)(results[0]));
        }

        public void IsAgentAsync(int pUserID) {
            // Null state overload; see IsAdministratorAsync for what that means for telling
            // completions apart.
            this.IsAgentAsync(pUserID, null);
        }

        /// <summary>
        /// Starts the call and returns immediately. The bool arrives later through
        /// IsAgentCompleted.
        /// </summary>
        public void IsAgentAsync(int pUserID, object userState) {
            if ((this.IsAgentOperationCompleted == null)) {
                this.IsAgentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsAgentOperationCompleted);
            }
            this.InvokeAsync("IsAgent", new object[] {
                        pUserID}, this.IsAgentOperationCompleted, userState);
        }
        
        private void OnIsAgentOperationCompleted(object arg) {
            if ((this.IsAgentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // IsAgentCompletedEventArgs receives the raw results array together with the error
                // and cancelled flags, so a failed call still raises the event.
                this.IsAgentCompleted(this, new IsAgentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// This is the only operation in this file without the SoapHeader attribute, so its request
        /// carries no AuthenticationHeaderValue header.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/LoadUserStatuses", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadUserStatuses() {
            // The operation takes no arguments, so an empty array is sent. Slot 0 still carries
            // the bool return value.
            object[] results = this.Invoke("LoadUserStatuses", new object[0]);
            return ((bool)(results[0]));
        }

        public void LoadUserStatusesAsync() {
            // Forwards with null state to the overload below.
            this.LoadUserStatusesAsync(null);
        }

        public void LoadUserStatusesAsync(object userState) {
            if ((this.LoadUserStatusesOperationCompleted == null)) {
                this.LoadUserStatusesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadUserStatusesOperationCompleted);
            }
            // Same empty argument array as the blocking call. The callback field is shared by
            // every LoadUserStatusesAsync call on this instance.
            this.InvokeAsync("LoadUserStatuses", new object[0], this.LoadUserStatusesOperationCompleted, userState);
        }
        
        private void OnLoadUserStatusesOperationCompleted(object arg) {
            if ((this.LoadUserStatusesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the raw results. Any cast of slot 0 happens when the subscriber reads the
                // event args, not here.
                this.LoadUserStatusesCompleted(this, new LoadUserStatusesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Report query with many filters. DateTime cannot be null, so each date arrives paired
        /// with a bool flag, and the proxy sends every date whether or not its flag is set; what an
        /// unflagged date means is decided by the service. The bool return comes back with an out
        /// byte array read as base64 text.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeader("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/TicketsReport", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool TicketsReport(int pClientID, int pActiveUserID, int pResponsibleUserID, int pCreatedUserID, int pTicketPriorityID, int pTicketStatusID, int pContactMethodID, System.DateTime pDateAmended, bool pHasDateAmended, System.DateTime pDateCreatedStart, System.DateTime pDateCreatedEnd, bool pHasDateCreated, string[] pHandledProducts, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pTicketsDetails) {
            // All thirteen inputs must stay in declaration order, because Invoke serializes them
            // positionally. DateTime values are written as xs:dateTime, and their Kind decides
            // whether a time-zone offset is included.
            object[] results = this.Invoke("TicketsReport", new object[] {
                        pClientID,
                        pActiveUserID,
                        pResponsibleUserID,
                        pCreatedUserID,
                        pTicketPriorityID,
                        pTicketStatusID,
                        pContactMethodID,
                        pDateAmended,
                        pHasDateAmended,
                        pDateCreatedStart,
                        pDateCreatedEnd,
                        pHasDateCreated,
                        pHandledProducts});
            // The out parameter is not part of the argument array. It comes back as the second
            // result slot, after the return value. If the service returns no element for it, this
            // assigns null.
            pTicketsDetails = ((byte[])(results[1]));
            // The return value is read after the out value. On a failure Invoke throws first, so
            // neither is assigned.
            return ((bool)(results[0]));
        }

        public void TicketsReportAsync(int pClientID, int pActiveUserID, int pResponsibleUserID, int pCreatedUserID, int pTicketPriorityID, int pTicketStatusID, int pContactMethodID, System.DateTime pDateAmended, bool pHasDateAmended, System.DateTime pDateCreatedStart, System.DateTime pDateCreatedEnd, bool pHasDateCreated, string[] pHandledProducts) {
            // Passes every filter through unchanged and adds a null user state.
            this.TicketsReportAsync(pClientID, pActiveUserID, pResponsibleUserID, pCreatedUserID, pTicketPriorityID, pTicketStatusID, pContactMethodID, pDateAmended, pHasDateAmended, pDateCreatedStart, pDateCreatedEnd, pHasDateCreated, pHandledProducts, null);
        }

        /// <summary>
        /// Starts the report call and returns immediately. Both the bool and the byte array are
        /// delivered later through TicketsReportCompletedEventArgs.
        /// </summary>
        public void TicketsReportAsync(int pClientID, int pActiveUserID, int pResponsibleUserID, int pCreatedUserID, int pTicketPriorityID, int pTicketStatusID, int pContactMethodID, System.DateTime pDateAmended, bool pHasDateAmended, System.DateTime pDateCreatedStart, System.DateTime pDateCreatedEnd, bool pHasDateCreated, string[] pHandledProducts, object userState) {
            if ((this.TicketsReportOperationCompleted == null)) {
                this.TicketsReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTicketsReportOperationCompleted);
            }
            // Same argument order as the blocking TicketsReport. Adding a parameter means changing
            // the method signature, both arrays and the wrapper overload together.
            this.InvokeAsync("TicketsReport", new object[] {
                        pClientID,
                        pActiveUserID,
                        pResponsibleUserID,
                        pCreatedUserID,
                        pTicketPriorityID,
                        pTicketStatusID,
                        pContactMethodID,
                        pDateAmended,
                        pHasDateAmended,
                        pDateCreatedStart,
                        pDateCreatedEnd,
                        pHasDateCreated,
                        pHandledProducts}, this.TicketsReportOperationCompleted, userState);
        }
        
        private void OnTicketsReportOperationCompleted(object arg) {
            if ((this.TicketsReportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The results array still holds the return value in slot 0 and the report bytes in
                // slot 1, and both are read through the event args.
                this.TicketsReportCompleted(this, new TicketsReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes a single start date and returns a bool plus a base64-decoded byte array through
        /// the out parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeader("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/SRSReport", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SRSReport(System.DateTime pStart, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pSRSDetails) {
            // Only pStart is sent; the out parameter never appears in the argument array.
            object[] results = this.Invoke("SRSReport", new object[] {
                        pStart});
            // Slot 1 holds the decoded bytes. The result layout is always the return value first,
            // then out parameters in declaration order.
            pSRSDetails = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        public void SRSReportAsync(System.DateTime pStart) {
            // Forwards with a null state.
            this.SRSReportAsync(pStart, null);
        }

        /// <summary>
        /// Asynchronous form; its callback field is separate from every other operation's.
        /// </summary>
        public void SRSReportAsync(System.DateTime pStart, object userState) {
            if ((this.SRSReportOperationCompleted == null)) {
                this.SRSReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSRSReportOperationCompleted);
            }
            this.InvokeAsync("SRSReport", new object[] {
                        pStart}, this.SRSReportOperationCompleted, userState);
        }
        
        private void OnSRSReportOperationCompleted(object arg) {
            if ((this.SRSReportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // SRSReportCompletedEventArgs carries the two-slot results array to subscribers.
                this.SRSReportCompleted(this, new SRSReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The element for the third argument is named filter, taken from the C# parameter name.
        /// The service sees exactly that name, so the parameter must not be renamed on its own.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeader("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/InvoiceReport", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool InvoiceReport(int pReportType, int pClientID, string filter, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pInvoiceDetails) {
            // Three inputs, in the same order as the signature.
            object[] results = this.Invoke("InvoiceReport", new object[] {
                        pReportType,
                        pClientID,
                        filter});
            // The invoice payload is whatever bytes the service encoded in base64. The proxy does
            // not interpret them.
            pInvoiceDetails = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        public void InvoiceReportAsync(int pReportType, int pClientID, string filter) {
            // Forwards with a null state.
            this.InvoiceReportAsync(pReportType, pClientID, filter, null);
        }

        /// <summary>
        /// Starts the invoice report; the bytes arrive later through InvoiceReportCompleted.
        /// </summary>
        public void InvoiceReportAsync(int pReportType, int pClientID, string filter, object userState) {
            if ((this.InvoiceReportOperationCompleted == null)) {
                this.InvoiceReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInvoiceReportOperationCompleted);
            }
            this.InvokeAsync("InvoiceReport", new object[] {
                        pReportType,
                        pClientID,
                        filter}, this.InvoiceReportOperationCompleted, userState);
        }
        
        private void OnInvoiceReportOperationCompleted(object arg) {
            if ((this.InvoiceReportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The raw results array is kept intact so that the event args can expose both the
                // bool and the bytes.
                this.InvoiceReportCompleted(this, new InvoiceReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The date parameter's spelling, effiveDate, is also the XML element name sent on the
        /// wire, so correcting it here would change the request.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeader("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/AccountReport", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool AccountReport(int pAreaID, System.DateTime effiveDate, string filter, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pAccountsDetails) {
            // The argument order is area id, date, filter, matching the signature.
            object[] results = this.Invoke("AccountReport", new object[] {
                        pAreaID,
                        effiveDate,
                        filter});
            // Slot 1 after a successful call; Invoke throws before this line on a SOAP fault.
            pAccountsDetails = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        public void AccountReportAsync(int pAreaID, System.DateTime effiveDate, string filter) {
            // Forwards with a null state.
            this.AccountReportAsync(pAreaID, effiveDate, filter, null);
        }

        /// <summary>
        /// Asynchronous account report with the same three inputs.
        /// </summary>
        public void AccountReportAsync(int pAreaID, System.DateTime effiveDate, string filter, object userState) {
            if ((this.AccountReportOperationCompleted == null)) {
                this.AccountReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAccountReportOperationCompleted);
            }
            this.InvokeAsync("AccountReport", new object[] {
                        pAreaID,
                        effiveDate,
                        filter}, this.AccountReportOperationCompleted, userState);
        }
        
        private void OnAccountReportOperationCompleted(object arg) {
            if ((this.AccountReportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the results, error, cancellation and state to subscribers of
                // AccountReportCompleted.
                this.AccountReportCompleted(this, new AccountReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends an area id, a date range and a filter. The out parameter shares the name
        /// pAccountsDetails with AccountReport, and that name is also the element the serializer
        /// expects in this operation's response.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeader("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/ProductsSalesReport", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ProductsSalesReport(int pAreaID, System.DateTime startDate, System.DateTime endDate, string filter, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pAccountsDetails) {
            // Four inputs. startDate must come before endDate here because slots are matched by
            // position, not by name.
            object[] results = this.Invoke("ProductsSalesReport", new object[] {
                        pAreaID,
                        startDate,
                        endDate,
                        filter});
            // Report bytes come from slot 1.
            pAccountsDetails = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        public void ProductsSalesReportAsync(int pAreaID, System.DateTime startDate, System.DateTime endDate, string filter) {
            // Forwards with a null state.
            this.ProductsSalesReportAsync(pAreaID, startDate, endDate, filter, null);
        }

        /// <summary>
        /// Asynchronous products sales report; its bool and bytes arrive later through
        /// ProductsSalesReportCompleted.
        /// </summary>
        public void ProductsSalesReportAsync(int pAreaID, System.DateTime startDate, System.DateTime endDate, string filter, object userState) {
            if ((this.ProductsSalesReportOperationCompleted == null)) {
                this.ProductsSalesReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnProductsSalesReportOperationCompleted);
            }
            this.InvokeAsync("ProductsSalesReport", new object[] {
                        pAreaID,
                        startDate,
                        endDate,
                        filter}, this.ProductsSalesReportOperationCompleted, userState);
        }
        
        private void OnProductsSalesReportOperationCompleted(object arg) {
            if ((this.ProductsSalesReportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises the event only when a handler is attached; otherwise the completed result
                // is discarded.
                this.ProductsSalesReportCompleted(this, new ProductsSalesReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The bool pIsSummary is sent as a plain argument alongside the date. The payload returns
        /// through reportInfo.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeader("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/ClientByDateReport", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ClientByDateReport(bool pIsSummary, System.DateTime pDate, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] reportInfo) {
            // Two inputs, in signature order.
            object[] results = this.Invoke("ClientByDateReport", new object[] {
                        pIsSummary,
                        pDate});
            // Slot 1 is assigned to reportInfo before the bool return value is read.
            reportInfo = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        public void ClientByDateReportAsync(bool pIsSummary, System.DateTime pDate) {
            // Forwards with a null state.
            this.ClientByDateReportAsync(pIsSummary, pDate, null);
        }

        /// <summary>
        /// Asynchronous form; it shares ClientByDateReportOperationCompleted across all calls on
        /// this instance.
        /// </summary>
        public void ClientByDateReportAsync(bool pIsSummary, System.DateTime pDate, object userState) {
            if ((this.ClientByDateReportOperationCompleted == null)) {
                this.ClientByDateReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnClientByDateReportOperationCompleted);
            }
            this.InvokeAsync("ClientByDateReport", new object[] {
                        pIsSummary,
                        pDate}, this.ClientByDateReportOperationCompleted, userState);
        }
        
        private void OnClientByDateReportOperationCompleted(object arg) {
            if ((this.ClientByDateReportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The results array passes through unchanged to
                // ClientByDateReportCompletedEventArgs.
                this.ClientByDateReportCompleted(this, new ClientByDateReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Single area id in, a bool and base64 report bytes out.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeader("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/AnnualIncreaseReport", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool AnnualIncreaseReport(int pAreaID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] reportInfo) {
            // Only the area id is serialized.
            object[] results = this.Invoke("AnnualIncreaseReport", new object[] {
                        pAreaID});
            // The out value is taken from the second result slot.
            reportInfo = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        public void AnnualIncreaseReportAsync(int pAreaID) {
            // Forwards with a null state.
            this.AnnualIncreaseReportAsync(pAreaID, null);
        }

        /// <summary>
        /// Starts the call; the completion goes through OnAnnualIncreaseReportOperationCompleted.
        /// </summary>
        public void AnnualIncreaseReportAsync(int pAreaID, object userState) {
            if ((this.AnnualIncreaseReportOperationCompleted == null)) {
                this.AnnualIncreaseReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAnnualIncreaseReportOperationCompleted);
            }
            this.InvokeAsync("AnnualIncreaseReport", new object[] {
                        pAreaID}, this.AnnualIncreaseReportOperationCompleted, userState);
        }
        
        private void OnAnnualIncreaseReportOperationCompleted(object arg) {
            if ((this.AnnualIncreaseReportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the completion for subscribers.
                this.AnnualIncreaseReportCompleted(this, new AnnualIncreaseReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes a venue id and returns the product list as bytes through the out parameter, beside
        /// a bool result.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeader("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/GetClientsActiveSHDProducts", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetClientsActiveSHDProducts(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pProductsList) {
            // pVenueID is the only element sent.
            object[] results = this.Invoke("GetClientsActiveSHDProducts", new object[] {
                        pVenueID});
            // Like the reports, the list comes back as base64-decoded bytes, not as typed objects.
            pProductsList = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        public void GetClientsActiveSHDProductsAsync(int pVenueID) {
            // Forwards with a null state.
            this.GetClientsActiveSHDProductsAsync(pVenueID, null);
        }

        /// <summary>
        /// Asynchronous product list request.
        /// </summary>
        public void GetClientsActiveSHDProductsAsync(int pVenueID, object userState) {
            if ((this.GetClientsActiveSHDProductsOperationCompleted == null)) {
                this.GetClientsActiveSHDProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetClientsActiveSHDProductsOperationCompleted);
            }
            this.InvokeAsync("GetClientsActiveSHDProducts", new object[] {
                        pVenueID}, this.GetClientsActiveSHDProductsOperationCompleted, userState);
        }
        
        private void OnGetClientsActiveSHDProductsOperationCompleted(object arg) {
            if ((this.GetClientsActiveSHDProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Subscribers read the bool and the bytes from
                // GetClientsActiveSHDProductsCompletedEventArgs.
                this.GetClientsActiveSHDProductsCompleted(this, new GetClientsActiveSHDProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Unlike the byte-returning operations, this one returns a typed object that XmlSerializer
        /// builds from the response element. The request element for the argument is named VenueID,
        /// with a capital V, matching the C# parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeader("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/GetProductsForSerial", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SdlSerialProductsDTO GetProductsForSerial(int VenueID) {
            // Single argument in slot 0.
            object[] results = this.Invoke("GetProductsForSerial", new object[] {
                        VenueID});
            // Slot 0 holds the deserialized SdlSerialProductsDTO, which may be null if the service
            // returns an empty or nil element.
            return ((SdlSerialProductsDTO)(results[0]));
        }

        public void GetProductsForSerialAsync(int VenueID) {
            // Forwards with a null state.
            this.GetProductsForSerialAsync(VenueID, null);
        }

        /// <summary>
        /// Starts the request; the object arrives later through GetProductsForSerialCompleted.
        /// </summary>
        public void GetProductsForSerialAsync(int VenueID, object userState) {
            if ((this.GetProductsForSerialOperationCompleted == null)) {
                this.GetProductsForSerialOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProductsForSerialOperationCompleted);
            }
            this.InvokeAsync("GetProductsForSerial", new object[] {
                        VenueID}, this.GetProductsForSerialOperationCompleted, userState);
        }
        
        private void OnGetProductsForSerialOperationCompleted(object arg) {
            if ((this.GetProductsForSerialCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The deserialized object stays in the results array until the event args expose
                // it.
                this.GetProductsForSerialCompleted(this, new GetProductsForSerialCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Returns a string directly, with no bool flag and no out parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeader("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/GetClientsWCFConnectionString", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetClientsWCFConnectionString(int pVenueID) {
            // The venue id is the only argument.
            object[] results = this.Invoke("GetClientsWCFConnectionString", new object[] {
                        pVenueID});
            // The cast yields null when the response carries a nil or missing string.
            return ((string)(results[0]));
        }

        public void GetClientsWCFConnectionStringAsync(int pVenueID) {
            // Forwards with a null state.
            this.GetClientsWCFConnectionStringAsync(pVenueID, null);
        }

        /// <summary>
        /// Asynchronous form; the string is read from the completion event args.
        /// </summary>
        public void GetClientsWCFConnectionStringAsync(int pVenueID, object userState) {
            if ((this.GetClientsWCFConnectionStringOperationCompleted == null)) {
                this.GetClientsWCFConnectionStringOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetClientsWCFConnectionStringOperationCompleted);
            }
            this.InvokeAsync("GetClientsWCFConnectionString", new object[] {
                        pVenueID}, this.GetClientsWCFConnectionStringOperationCompleted, userState);
        }
        
        private void OnGetClientsWCFConnectionStringOperationCompleted(object arg) {
            if ((this.GetClientsWCFConnectionStringCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises GetClientsWCFConnectionStringCompleted with the raw results and any
                // error.
                this.GetClientsWCFConnectionStringCompleted(this, new GetClientsWCFConnectionStringCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a venue id and returns the backup file names as a base64 byte array, not as a
        /// string array.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeader("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/GetClientBackupsFileNames", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetClientBackupsFileNames(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pBackupsFileNamesList) {
            // One argument, matching the signature.
            object[] results = this.Invoke("GetClientBackupsFileNames", new object[] {
                        pVenueID});
            // The byte array from slot 1 is passed on undecoded beyond base64.
            pBackupsFileNamesList = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        public void GetClientBackupsFileNamesAsync(int pVenueID) {
            // Forwards with a null state.
            this.GetClientBackupsFileNamesAsync(pVenueID, null);
        }

        /// <summary>
        /// Starts the request; its callback field is separate from the one used by
        /// GetClientBackupsFileDetails.
        /// </summary>
        public void GetClientBackupsFileNamesAsync(int pVenueID, object userState) {
            if ((this.GetClientBackupsFileNamesOperationCompleted == null)) {
                this.GetClientBackupsFileNamesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetClientBackupsFileNamesOperationCompleted);
            }
            this.InvokeAsync("GetClientBackupsFileNames", new object[] {
                        pVenueID}, this.GetClientBackupsFileNamesOperationCompleted, userState);
        }
        
        private void OnGetClientBackupsFileNamesOperationCompleted(object arg) {
            if ((this.GetClientBackupsFileNamesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the two-slot results for subscribers.
                this.GetClientBackupsFileNamesCompleted(this, new GetClientBackupsFileNamesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same request shape as GetClientBackupsFileNames but a different operation and response
        /// element, pBackupDetailsList.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeader("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.lordalia.co.za/GetClientBackupsFileDetails", RequestNamespace="http://internal.lordalia.co.za/", ResponseNamespace="http://internal.lordalia.co.za/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetClientBackupsFileDetails(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pBackupDetailsList) {
            // Only the venue id is sent.
            object[] results = this.Invoke("GetClientBackupsFileDetails", new object[] {
                        pVenueID});
            // Slot 1 carries the decoded backup details bytes.
            pBackupDetailsList = ((byte[])(results[1]));
            return ((bool)(results[0]));
        }

        public void GetClientBackupsFileDetailsAsync(int pVenueID) {
            // Forwards with a null state.
            this.GetClientBackupsFileDetailsAsync(pVenueID, null);
        }

        /// <summary>
        /// Last asynchronous operation here, following the same lazy callback pattern.
        /// </summary>
        public void GetClientBackupsFileDetailsAsync(int pVenueID, object userState) {
            if ((this.GetClientBackupsFileDetailsOperationCompleted == null)) {
                this.GetClientBackupsFileDetailsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetClientBackupsFileDetailsOperationCompleted);
            }
            this.InvokeAsync("GetClientBackupsFileDetails", new object[] {
                        pVenueID}, this.GetClientBackupsFileDetailsOperationCompleted, userState);
        }
        
        private void OnGetClientBackupsFileDetailsOperationCompleted(object arg) {
            if ((this.GetClientBackupsFileDetailsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises GetClientBackupsFileDetailsCompleted when subscribed. Errors arrive in
                // the args rather than as exceptions, so handlers must check Error before reading
                // results.
                this.GetClientBackupsFileDetailsCompleted(this, new GetClientBackupsFileDetailsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}

#pragma warning restore 1591
