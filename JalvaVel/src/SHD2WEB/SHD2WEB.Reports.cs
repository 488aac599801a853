/*
 * Calls a SOAP web service from the client: each remote operation (mail sending, role checks,
 * reports, product and backup lookups) has a blocking method, two async starters and a private
 * completion callback. The blocking method passes its arguments to Invoke and unpacks the returned
 * object array, with the return value first and any out value second. The async starter lazily
 * creates and caches a SendOrPostCallback in a per-operation field, then calls InvokeAsync. The
 * framework later calls that callback, which wraps the outcome in event args and raises the
 * matching Completed event. Any operation that carries the AuthenticationHeaderValue member as a
 * SOAP header needs that member set before the call.
 */
namespace JalvaVel.SHD2WEB {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class SHD2WEB : System.Web.Services.Protocols.SoapHttpClientProtocol {

		/// <summary>
		/// These Completed events follow the same event-per-operation shape as the operations
		/// below, where a completion callback raises its event only when it has subscribers. With
		/// no subscribers, the result of that async call is discarded without notice.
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
		/// The SoapHeader attribute makes the request carry the value of the
		/// AuthenticationHeaderValue member as a SOAP header. The SoapDocumentMethod attribute
		/// fixes the SOAPAction and the namespaces, and sets literal, wrapped encoding, so the
		/// parameter names become the element names inside the request body. Renaming a parameter
		/// therefore changes the XML sent. The call blocks until the response arrives. Server
		/// faults and transport failures surface as exceptions thrown from Invoke.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/SendHTMLEmail", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SendHTMLEmail(string pEmailBody, string pSubject, string[] pTo, string[] pCC, string[] pBCC
		) {
			// Invoke finds this method's SOAP metadata by the name string, so the string must
			// match the C# method name exactly. It maps the array to the parameters by position,
			// so the array order must follow the signature. Because the operation returns nothing,
			// the result array is ignored.
			this.Invoke("SendHTMLEmail", new object[] {
						pEmailBody,
						pSubject,
						pTo,
						pCC,
						pBCC});
		}
		
		/// <summary>
		/// A convenience overload that passes a null userState. The completion event args then
		/// carry a null UserState, so callers cannot tell concurrent calls apart through it.
		/// </summary>
		public void SendHTMLEmailAsync(string pEmailBody, string pSubject, string[] pTo, string[] pCC, string[] pBCC) {
			this.SendHTMLEmailAsync(pEmailBody, pSubject, pTo, pCC, pBCC, null);
		}
		
		/// <summary>
		/// Starts the call and returns at once, without waiting for the response. The userState
		/// object comes back unchanged in the completion event args. CancelAsync also takes it as
		/// the key for cancelling this pending call.
		/// </summary>
		public void SendHTMLEmailAsync(string pEmailBody, string pSubject, string[] pTo, string[] pCC, string[] pBCC, object userState) {
			// The callback delegate is created on first use and kept in the field. Every later
			// async call to this operation reuses the same delegate instead of allocating a new
			// one.
			if ((this.SendHTMLEmailOperationCompleted == null)) {
				this.SendHTMLEmailOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendHTMLEmailOperationCompleted);
			}
			// InvokeAsync posts the callback through the SynchronizationContext that is current at
			// this call. In a UI application, the completion handler therefore runs on the thread
			// that started the call.
			this.InvokeAsync("SendHTMLEmail", new object[] {
						pEmailBody,
						pSubject,
						pTo,
						pCC,
						pBCC}, this.SendHTMLEmailOperationCompleted, userState);
		}
		
		/// <summary>
		/// Receives the framework's InvokeCompletedEventArgs as a plain object and casts it back.
		/// It then forwards the error, the cancelled flag and the user state to subscribers.
		/// </summary>
		private void OnSendHTMLEmailOperationCompleted(object arg) {
			// The handler is checked before the cast, so no event args are built when nobody is
			// listening.
			if ((this.SendHTMLEmailCompleted != null)) {
				System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
				// The plain AsyncCompletedEventArgs is used because a void operation has no result
				// to carry. Callers should check Error and Cancelled to learn whether the mail
				// call succeeded.
				this.SendHTMLEmailCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <summary>
		/// Sends the user ID and gets back one boolean. The request carries the authentication
		/// header like the other secured operations.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/IsAdministrator", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsAdministrator(int pUserID) {
			object[] results = this.Invoke("IsAdministrator", new object[] {
						pUserID});
			// results[0] holds the deserialized return value, which is unboxed to bool here.
			// Unboxing a null to bool would throw instead of yielding false.
			return ((bool)(results[0]));
		}
		
		public void IsAdministratorAsync(int pUserID) {
			this.IsAdministratorAsync(pUserID, null);
		}
		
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
				// Unlike the void operation, this passes the whole Results array into a typed
				// event args class, so subscribers can read the boolean there.
				this.IsAdministratorCompleted(this, new IsAdministratorCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <summary>
		/// Has the same shape as IsAdministrator: one user ID goes in and one boolean comes back at
		/// results[0].
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/IsAgent", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsAgent(int pUserID) {
			// The service name string and the single-element argument array must stay in step with
			// the signature above.
			object[] results = this.Invoke("IsAgent", new object[] {
						pUserID});
			return ((bool)(results[0]));
		}
		
		public void IsAgentAsync(int pUserID) {
			this.IsAgentAsync(pUserID, null);
		}
		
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
				this.IsAgentCompleted(this, new IsAgentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <summary>
		/// This operation has no SoapHeader attribute, so its request carries no authentication
		/// header, even when AuthenticationHeaderValue is set.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/LoadUserStatuses", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadUserStatuses() {
			// An empty argument array matches the parameterless signature. Passing null or extra
			// elements would not line up with the method metadata.
			object[] results = this.Invoke("LoadUserStatuses", new object[0]);
			return ((bool)(results[0]));
		}
		
		public void LoadUserStatusesAsync() {
			this.LoadUserStatusesAsync(null);
		}
		
		public void LoadUserStatusesAsync(object userState) {
			if ((this.LoadUserStatusesOperationCompleted == null)) {
				this.LoadUserStatusesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoadUserStatusesOperationCompleted);
			}
			// The async form also sends an empty argument array, and its only extra input is the
			// userState.
			this.InvokeAsync("LoadUserStatuses", new object[0], this.LoadUserStatusesOperationCompleted, userState);
		}
		
		private void OnLoadUserStatusesOperationCompleted(object arg) {
			if ((this.LoadUserStatusesCompleted != null)) {
				System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
				this.LoadUserStatusesCompleted(this, new LoadUserStatusesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <summary>
		/// Thirteen filter values go out and a boolean plus a byte array come back. DateTime cannot
		/// be null, so every date is always sent, and the bool flags travel with them in their own
		/// positions. The out byte array is declared as base64Binary, so it crosses the wire as
		/// base64 text and the serializer decodes it back into bytes.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/TicketsReport", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool TicketsReport(int pClientID, int pActiveUserID, int pResponsibleUserID, int pCreatedUserID, int pTicketPriorityID, int pTicketStatusID, int pContactMethodID, System.DateTime pDateAmended, bool pHasDateAmended, System.DateTime pDateCreatedStart, System.DateTime pDateCreatedEnd, bool pHasDateCreated, string[] pHandledProducts, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pTicketsDetails) {
			// The array order must match the thirteen input parameters exactly. For example,
			// swapping pDateCreatedStart and pDateCreatedEnd here would send each date under the
			// other's element name.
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
			// With an out parameter, the result array holds the return value at index 0 and the
			// out value at index 1. The byte array is assigned first because an out parameter must
			// be set before the method returns. A null element gives a null array without
			// throwing.
			pTicketsDetails = ((byte[])(results[1]));
			return ((bool)(results[0]));
		}
		
		public void TicketsReportAsync(int pClientID, int pActiveUserID, int pResponsibleUserID, int pCreatedUserID, int pTicketPriorityID, int pTicketStatusID, int pContactMethodID, System.DateTime pDateAmended, bool pHasDateAmended, System.DateTime pDateCreatedStart, System.DateTime pDateCreatedEnd, bool pHasDateCreated, string[] pHandledProducts) {
			this.TicketsReportAsync(pClientID, pActiveUserID, pResponsibleUserID, pCreatedUserID, pTicketPriorityID, pTicketStatusID, pContactMethodID, pDateAmended, pHasDateAmended, pDateCreatedStart, pDateCreatedEnd, pHasDateCreated, pHandledProducts, null);
		}
		
		public void TicketsReportAsync(int pClientID, int pActiveUserID, int pResponsibleUserID, int pCreatedUserID, int pTicketPriorityID, int pTicketStatusID, int pContactMethodID, System.DateTime pDateAmended, bool pHasDateAmended, System.DateTime pDateCreatedStart, System.DateTime pDateCreatedEnd, bool pHasDateCreated, string[] pHandledProducts, object userState) {
			if ((this.TicketsReportOperationCompleted == null)) {
				this.TicketsReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTicketsReportOperationCompleted);
			}
			// The async starter cannot expose an out parameter. Both the boolean and the byte
			// array reach the caller only through the TicketsReportCompleted event args, built
			// from the same Results array.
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
				// The full Results array, with the return value at 0 and the bytes at 1, is handed
				// to the typed event args for the subscriber to read.
				this.TicketsReportCompleted(this, new TicketsReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <summary>
		/// Sends one date and gets a boolean plus a base64-decoded byte array. The result layout is
		/// the same as in TicketsReport.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/SRSReport", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SRSReport(System.DateTime pStart, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pSRSDetails) {
			object[] results = this.Invoke("SRSReport", new object[] {
						pStart});
			// Index 1 is the first out value. Adding a second out parameter would shift nothing
			// here, but it would appear at index 2.
			pSRSDetails = ((byte[])(results[1]));
			return ((bool)(results[0]));
		}
		
		public void SRSReportAsync(System.DateTime pStart) {
			this.SRSReportAsync(pStart, null);
		}
		
		public void SRSReportAsync(System.DateTime pStart, object userState) {
			if ((this.SRSReportOperationCompleted == null)) {
				this.SRSReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSRSReportOperationCompleted);
			}
			// Only the date is sent. The report bytes arrive later inside
			// SRSReportCompletedEventArgs.
			this.InvokeAsync("SRSReport", new object[] {
						pStart}, this.SRSReportOperationCompleted, userState);
		}
		
		private void OnSRSReportOperationCompleted(object arg) {
			if ((this.SRSReportCompleted != null)) {
				System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
				this.SRSReportCompleted(this, new SRSReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <summary>
		/// Three inputs go out in signature order: report type, client ID and the filter string. A
		/// null filter is passed through to the serializer as it is.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/InvoiceReport", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool InvoiceReport(int pReportType, int pClientID, string filter, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pInvoiceDetails) {
			object[] results = this.Invoke("InvoiceReport", new object[] {
						pReportType,
						pClientID,
						filter});
			// The invoice bytes come from index 1 and the success flag from index 0.
			pInvoiceDetails = ((byte[])(results[1]));
			return ((bool)(results[0]));
		}
		
		public void InvoiceReportAsync(int pReportType, int pClientID, string filter) {
			this.InvoiceReportAsync(pReportType, pClientID, filter, null);
		}
		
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
				this.InvoiceReportCompleted(this, new InvoiceReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <summary>
		/// The date parameter is spelled effiveDate. Under wrapped literal encoding, that spelling
		/// is the element name the request carries, so it must stay as it is unless the service
		/// changes too.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/AccountReport", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool AccountReport(int pAreaID, System.DateTime effiveDate, string filter, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pAccountsDetails) {
			object[] results = this.Invoke("AccountReport", new object[] {
						pAreaID,
						effiveDate,
						filter});
			// The out value is read before the boolean so that the out parameter is assigned on
			// the normal return path.
			pAccountsDetails = ((byte[])(results[1]));
			return ((bool)(results[0]));
		}
		
		public void AccountReportAsync(int pAreaID, System.DateTime effiveDate, string filter) {
			this.AccountReportAsync(pAreaID, effiveDate, filter, null);
		}
		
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
				this.AccountReportCompleted(this, new AccountReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <summary>
		/// The out parameter is named pAccountsDetails like the one in AccountReport. Only its
		/// position in the result array matters to this method, which is index 1.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/ProductsSalesReport", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ProductsSalesReport(int pAreaID, System.DateTime startDate, System.DateTime endDate, string filter, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pAccountsDetails) {
			// Four inputs are sent in signature order. The start and end dates are plain DateTime
			// values, so both are always sent.
			object[] results = this.Invoke("ProductsSalesReport", new object[] {
						pAreaID,
						startDate,
						endDate,
						filter});
			pAccountsDetails = ((byte[])(results[1]));
			return ((bool)(results[0]));
		}
		
		public void ProductsSalesReportAsync(int pAreaID, System.DateTime startDate, System.DateTime endDate, string filter) {
			this.ProductsSalesReportAsync(pAreaID, startDate, endDate, filter, null);
		}
		
		public void ProductsSalesReportAsync(int pAreaID, System.DateTime startDate, System.DateTime endDate, string filter, object userState) {
			if ((this.ProductsSalesReportOperationCompleted == null)) {
				this.ProductsSalesReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnProductsSalesReportOperationCompleted);
			}
			// The async form sends the same four values. The report bytes are delivered only
			// through ProductsSalesReportCompletedEventArgs.
			this.InvokeAsync("ProductsSalesReport", new object[] {
						pAreaID,
						startDate,
						endDate,
						filter}, this.ProductsSalesReportOperationCompleted, userState);
		}
		
		private void OnProductsSalesReportOperationCompleted(object arg) {
			if ((this.ProductsSalesReportCompleted != null)) {
				System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
				this.ProductsSalesReportCompleted(this, new ProductsSalesReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <summary>
		/// A boolean and a date go out, and the service's boolean and byte array come back at
		/// indexes 0 and 1.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/ClientByDateReport", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ClientByDateReport(bool pIsSummary, System.DateTime pDate, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] reportInfo) {
            object[] results = this.Invoke("ClientByDateReport", new object[] {
						pIsSummary,
						pDate});
            reportInfo = ((byte[])(results[1]));
            return ((bool)(results[0]));
		}
		
        public void ClientByDateReportAsync(bool pIsSummary, System.DateTime pDate) {
			this.ClientByDateReportAsync(pIsSummary, pDate, null);
		}
		
		public void ClientByDateReportAsync(bool pIsSummary, System.DateTime pDate, object userState) {
			if ((this.ClientByDateReportOperationCompleted == null)) {
				this.ClientByDateReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnClientByDateReportOperationCompleted);
			}
			// The argument order here must match the synchronous form, because both go through the
			// same method metadata.
			this.InvokeAsync("ClientByDateReport", new object[] {
						pIsSummary,
						pDate}, this.ClientByDateReportOperationCompleted, userState);
		}
		
		private void OnClientByDateReportOperationCompleted(object arg) {
			if ((this.ClientByDateReportCompleted != null)) {
				System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
				this.ClientByDateReportCompleted(this, new ClientByDateReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <summary>
		/// Sends one area ID and returns the success flag, with the report bytes in reportInfo.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/AnnualIncreaseReport", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool AnnualIncreaseReport(int pAreaID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] reportInfo) {
			object[] results = this.Invoke("AnnualIncreaseReport", new object[] {
						pAreaID});
			reportInfo = ((byte[])(results[1]));
			return ((bool)(results[0]));
		}
		
        public void AnnualIncreaseReportAsync(int pAreaID) {
			this.AnnualIncreaseReportAsync(pAreaID, null);
		}
		
		public void AnnualIncreaseReportAsync(int pAreaID, object userState) {
			if ((this.AnnualIncreaseReportOperationCompleted == null)) {
				this.AnnualIncreaseReportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAnnualIncreaseReportOperationCompleted);
			}
			// The area ID is the only argument. The bytes come back through
			// AnnualIncreaseReportCompletedEventArgs.
			this.InvokeAsync("AnnualIncreaseReport", new object[] {
						pAreaID}, this.AnnualIncreaseReportOperationCompleted, userState);
		}
		
		private void OnAnnualIncreaseReportOperationCompleted(object arg) {
			if ((this.AnnualIncreaseReportCompleted != null)) {
				System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
				this.AnnualIncreaseReportCompleted(this, new AnnualIncreaseReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <summary>
		/// Sends a venue ID and gets a boolean plus a base64-decoded byte array, using the same
		/// index layout as the report methods.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/GetClientsActiveSHDProducts", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetClientsActiveSHDProducts(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pProductsList) {
			object[] results = this.Invoke("GetClientsActiveSHDProducts", new object[] {
						pVenueID});
			pProductsList = ((byte[])(results[1]));
			return ((bool)(results[0]));
		}
		
        public void GetClientsActiveSHDProductsAsync(int pVenueID) {
			this.GetClientsActiveSHDProductsAsync(pVenueID, null);
		}
		
		public void GetClientsActiveSHDProductsAsync(int pVenueID, object userState) {
			if ((this.GetClientsActiveSHDProductsOperationCompleted == null)) {
				this.GetClientsActiveSHDProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetClientsActiveSHDProductsOperationCompleted);
			}
			// The async form sends the same single venue ID argument.
			this.InvokeAsync("GetClientsActiveSHDProducts", new object[] {
						pVenueID}, this.GetClientsActiveSHDProductsOperationCompleted, userState);
		}
		
		private void OnGetClientsActiveSHDProductsOperationCompleted(object arg) {
			if ((this.GetClientsActiveSHDProductsCompleted != null)) {
				System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
				this.GetClientsActiveSHDProductsCompleted(this, new GetClientsActiveSHDProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <summary>
		/// Returns a LanteLio.SdlSerialProductsDTO that the XML serializer builds from the
		/// response. There is no out value, so the object is the only element read, at index 0.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/GetProductsForSerial", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LanteLio.SdlSerialProductsDTO GetProductsForSerial(int VenueID) {
			object[] results = this.Invoke("GetProductsForSerial", new object[] {
						VenueID});
			// A reference-type cast, so a null result comes back as null instead of throwing.
			return ((LanteLio.SdlSerialProductsDTO)(results[0]));
		}
		
		public void GetProductsForSerialAsync(int VenueID) {
			this.GetProductsForSerialAsync(VenueID, null);
		}
		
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
				this.GetProductsForSerialCompleted(this, new GetProductsForSerialCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <summary>
		/// Sends a venue ID and returns a single string taken from results[0]. The string may be
		/// null if the response carries none.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/GetClientsWCFConnectionString", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetClientsWCFConnectionString(int pVenueID) {
			object[] results = this.Invoke("GetClientsWCFConnectionString", new object[] {
						pVenueID});
			return ((string)(results[0]));
		}
		
		public void GetClientsWCFConnectionStringAsync(int pVenueID) {
			this.GetClientsWCFConnectionStringAsync(pVenueID, null);
		}
		
		public void GetClientsWCFConnectionStringAsync(int pVenueID, object userState) {
			if ((this.GetClientsWCFConnectionStringOperationCompleted == null)) {
				this.GetClientsWCFConnectionStringOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetClientsWCFConnectionStringOperationCompleted);
			}
			// Only the venue ID is sent. The string result reaches async callers through
			// GetClientsWCFConnectionStringCompletedEventArgs.
			this.InvokeAsync("GetClientsWCFConnectionString", new object[] {
						pVenueID}, this.GetClientsWCFConnectionStringOperationCompleted, userState);
		}
		
		private void OnGetClientsWCFConnectionStringOperationCompleted(object arg) {
			if ((this.GetClientsWCFConnectionStringCompleted != null)) {
				System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
				this.GetClientsWCFConnectionStringCompleted(this, new GetClientsWCFConnectionStringCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <summary>
		/// Follows the boolean-plus-bytes pattern: the flag comes from index 0 and the
		/// base64-decoded file-name payload from index 1.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/GetClientBackupsFileNames", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetClientBackupsFileNames(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pBackupsFileNamesList) {
			object[] results = this.Invoke("GetClientBackupsFileNames", new object[] {
						pVenueID});
			pBackupsFileNamesList = ((byte[])(results[1]));
			return ((bool)(results[0]));
		}
		
		public void GetClientBackupsFileNamesAsync(int pVenueID) {
			this.GetClientBackupsFileNamesAsync(pVenueID, null);
		}
		
		public void GetClientBackupsFileNamesAsync(int pVenueID, object userState) {
			if ((this.GetClientBackupsFileNamesOperationCompleted == null)) {
				this.GetClientBackupsFileNamesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetClientBackupsFileNamesOperationCompleted);
			}
			// The async form sends the same venue ID argument, and the payload arrives in the
			// completion event args.
			this.InvokeAsync("GetClientBackupsFileNames", new object[] {
						pVenueID}, this.GetClientBackupsFileNamesOperationCompleted, userState);
		}
		
		private void OnGetClientBackupsFileNamesOperationCompleted(object arg) {
			if ((this.GetClientBackupsFileNamesCompleted != null)) {
				System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
				this.GetClientBackupsFileNamesCompleted(this, new GetClientBackupsFileNamesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
		
		/// <summary>
		/// Has the same layout as GetClientBackupsFileNames, with a different operation name and a
		/// separate out buffer.
		/// </summary>
		[System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://internal.vendor.example/GetClientBackupsFileDetails", RequestNamespace="http://internal.vendor.example/", ResponseNamespace="http://internal.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetClientBackupsFileDetails(int pVenueID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] pBackupDetailsList) {
			object[] results = this.Invoke("GetClientBackupsFileDetails", new object[] {
						pVenueID});
			pBackupDetailsList = ((byte[])(results[1]));
			return ((bool)(results[0]));
		}
		
		public void GetClientBackupsFileDetailsAsync(int pVenueID) {
			this.GetClientBackupsFileDetailsAsync(pVenueID, null);
		}
		
		public void GetClientBackupsFileDetailsAsync(int pVenueID, object userState) {
			if ((this.GetClientBackupsFileDetailsOperationCompleted == null)) {
				this.GetClientBackupsFileDetailsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetClientBackupsFileDetailsOperationCompleted);
			}
			this.InvokeAsync("GetClientBackupsFileDetails", new object[] {
						pVenueID}, this.GetClientBackupsFileDetailsOperationCompleted, userState);
		}
		
		/// <summary>
		/// The last completion callback also raises its event only when it has subscribers, and
		/// passes Results, Error, Cancelled and UserState into the typed args.
		/// </summary>
		private void OnGetClientBackupsFileDetailsOperationCompleted(object arg) {
			if ((this.GetClientBackupsFileDetailsCompleted != null)) {
				System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
				this.GetClientBackupsFileDetailsCompleted(this, new GetClientBackupsFileDetailsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
			}
		}
    }
}
