namespace LanteLio.SdlSMSService {
    using System.Xml.Serialization;
    using System.Web.Services;
    using System.Diagnostics;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="NuxSMSWebServiceSoap", Namespace="http://nux.co.za/webservices/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MarshalByRefObject))]
    public partial class NuxSMSWebService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback ChangePasswordOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreditsAvaliableOperationCompleted;
        
        private System.Threading.SendOrPostCallback MessageStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback MessageStatusSimpleOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReceivedMessagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback SendSMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback SendMultipleSMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback SendSMSSimpleOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public NuxSMSWebService() {
            this.Url = global::LanteLio.Properties.Settings.Default.LanteLio_SdlSMSService_NuxSMSWebService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event ChangePasswordCompletedEventHandler ChangePasswordCompleted;
        
        public event CreditsAvaliableCompletedEventHandler CreditsAvaliableCompleted;
        
        public event MessageStatusCompletedEventHandler MessageStatusCompleted;
        
        public event MessageStatusSimpleCompletedEventHandler MessageStatusSimpleCompleted;
        
        public event ReceivedMessagesCompletedEventHandler ReceivedMessagesCompleted;
        
        public event SendSMSCompletedEventHandler SendSMSCompleted;
        
        public event SendMultipleSMSCompletedEventHandler SendMultipleSMSCompleted;
        
        public event SendSMSSimpleCompletedEventHandler SendSMSSimpleCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://nux.co.za/webservices/ChangePassword", RequestNamespace="http://nux.co.za/webservices/", ResponseNamespace="http://nux.co.za/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ChangePassword(string eMail, string appName, string password, string newPassword) {
            object[] results = this.Invoke("ChangePassword", new object[] {
                        eMail,
                        appName,
                        password,
                        newPassword});
            return ((string)(results[0]));
        }
        
        public void ChangePasswordAsync(string eMail, string appName, string password, string newPassword) {
            this.ChangePasswordAsync(eMail, appName, password, newPassword, null);
        }
        
        public void ChangePasswordAsync(string eMail, string appName, string password, string newPassword, object userState) {
            if ((this.ChangePasswordOperationCompleted == null)) {
                this.ChangePasswordOperationCompleted = new System.Threading.SendOrPostCallback(this.OnChangePasswordOperationCompleted);
            }
            this.InvokeAsync("ChangePassword", new object[] {
                        eMail,
                        appName,
                        password,
                        newPassword}, this.ChangePasswordOperationCompleted, userState);
        }
        
        private void OnChangePasswordOperationCompleted(object arg) {
            if ((this.ChangePasswordCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ChangePasswordCompleted(this, new ChangePasswordCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://nux.co.za/webservices/CreditsAvaliable", RequestNamespace="http://nux.co.za/webservices/", ResponseNamespace="http://nux.co.za/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long CreditsAvaliable(string eMail, string appName, string password, out string error) {
            object[] results = this.Invoke("CreditsAvaliable", new object[] {
                        eMail,
                        appName,
                        password});
            error = ((string)(results[1]));
            return ((long)(results[0]));
        }
        
        public void CreditsAvaliableAsync(string eMail, string appName, string password) {
            this.CreditsAvaliableAsync(eMail, appName, password, null);
        }
        
        public void CreditsAvaliableAsync(string eMail, string appName, string password, object userState) {
            if ((this.CreditsAvaliableOperationCompleted == null)) {
                this.CreditsAvaliableOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreditsAvaliableOperationCompleted);
            }
            this.InvokeAsync("CreditsAvaliable", new object[] {
                        eMail,
                        appName,
                        password}, this.CreditsAvaliableOperationCompleted, userState);
        }
        
        private void OnCreditsAvaliableOperationCompleted(object arg) {
            if ((this.CreditsAvaliableCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreditsAvaliableCompleted(this, new CreditsAvaliableCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://nux.co.za/webservices/MessageStatus", RequestNamespace="http://nux.co.za/webservices/", ResponseNamespace="http://nux.co.za/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SMSServerResponse MessageStatus(string eMail, string appName, string Password, long[] Seq_Nos) {
            object[] results = this.Invoke("MessageStatus", new object[] {
                        eMail,
                        appName,
                        Password,
                        Seq_Nos});
            return ((SMSServerResponse)(results[0]));
        }
        
        public void MessageStatusAsync(string eMail, string appName, string Password, long[] Seq_Nos) {
            this.MessageStatusAsync(eMail, appName, Password, Seq_Nos, null);
        }
        
        public void MessageStatusAsync(string eMail, string appName, string Password, long[] Seq_Nos, object userState) {
            if ((this.MessageStatusOperationCompleted == null)) {
                this.MessageStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMessageStatusOperationCompleted);
            }
            this.InvokeAsync("MessageStatus", new object[] {
                        eMail,
                        appName,
                        Password,
                        Seq_Nos}, this.MessageStatusOperationCompleted, userState);
        }
        
        private void OnMessageStatusOperationCompleted(object arg) {
            if ((this.MessageStatusCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MessageStatusCompleted(this, new MessageStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://nux.co.za/webservices/MessageStatusSimple", RequestNamespace="http://nux.co.za/webservices/", ResponseNamespace="http://nux.co.za/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long MessageStatusSimple(string eMail, string appName, string Password, long Seq_No) {
            object[] results = this.Invoke("MessageStatusSimple", new object[] {
                        eMail,
                        appName,
                        Password,
                        Seq_No});
            return ((long)(results[0]));
        }
        
        public void MessageStatusSimpleAsync(string eMail, string appName, string Password, long Seq_No) {
            this.MessageStatusSimpleAsync(eMail, appName, Password, Seq_No, null);
        }
        
        public void MessageStatusSimpleAsync(string eMail, string appName, string Password, long Seq_No, object userState) {
            if ((this.MessageStatusSimpleOperationCompleted == null)) {
                this.MessageStatusSimpleOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMessageStatusSimpleOperationCompleted);
            }
            this.InvokeAsync("MessageStatusSimple", new object[] {
                        eMail,
                        appName,
                        Password,
                        Seq_No}, this.MessageStatusSimpleOperationCompleted, userState);
        }
        
        private void OnMessageStatusSimpleOperationCompleted(object arg) {
            if ((this.MessageStatusSimpleCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MessageStatusSimpleCompleted(this, new MessageStatusSimpleCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://nux.co.za/webservices/ReceivedMessages", RequestNamespace="http://nux.co.za/webservices/", ResponseNamespace="http://nux.co.za/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SMSMessage[] ReceivedMessages(string eMail, string appName, string Password) {
            object[] results = this.Invoke("ReceivedMessages", new object[] {
                        eMail,
                        appName,
                        Password});
            return ((SMSMessage[])(results[0]));
        }
        
        public void ReceivedMessagesAsync(string eMail, string appName, string Password) {
            this.ReceivedMessagesAsync(eMail, appName, Password, null);
        }
        
        public void ReceivedMessagesAsync(string eMail, string appName, string Password, object userState) {
            if ((this.ReceivedMessagesOperationCompleted == null)) {
                this.ReceivedMessagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReceivedMessagesOperationCompleted);
            }
            this.InvokeAsync("ReceivedMessages", new object[] {
                        eMail,
                        appName,
                        Password}, this.ReceivedMessagesOperationCompleted, userState);
        }
        
        private void OnReceivedMessagesOperationCompleted(object arg) {
            if ((this.ReceivedMessagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReceivedMessagesCompleted(this, new ReceivedMessagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://nux.co.za/webservices/SendSMS", RequestNamespace="http://nux.co.za/webservices/", ResponseNamespace="http://nux.co.za/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SMSServerResponse SendSMS(SMSMessage message) {
            object[] results = this.Invoke("SendSMS", new object[] {
                        message});
            return ((SMSServerResponse)(results[0]));
        }
        
        public void SendSMSAsync(SMSMessage message) {
            this.SendSMSAsync(message, null);
        }
        
        public void SendSMSAsync(SMSMessage message, object userState) {
            if ((this.SendSMSOperationCompleted == null)) {
                this.SendSMSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendSMSOperationCompleted);
            }
            this.InvokeAsync("SendSMS", new object[] {
                        message}, this.SendSMSOperationCompleted, userState);
        }
        
        private void OnSendSMSOperationCompleted(object arg) {
            if ((this.SendSMSCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendSMSCompleted(this, new SendSMSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://nux.co.za/webservices/SendMultipleSMS", RequestNamespace="http://nux.co.za/webservices/", ResponseNamespace="http://nux.co.za/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SMSServerResponse SendMultipleSMS(SMSDataMessage message) {
            object[] results = this.Invoke("SendMultipleSMS", new object[] {
                        message});
            return ((SMSServerResponse)(results[0]));
        }
        
        public void SendMultipleSMSAsync(SMSDataMessage message) {
            this.SendMultipleSMSAsync(message, null);
        }
        
        public void SendMultipleSMSAsync(SMSDataMessage message, object userState) {
            if ((this.SendMultipleSMSOperationCompleted == null)) {
                this.SendMultipleSMSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendMultipleSMSOperationCompleted);
            }
            this.InvokeAsync("SendMultipleSMS", new object[] {
                        message}, this.SendMultipleSMSOperationCompleted, userState);
        }
        
        private void OnSendMultipleSMSOperationCompleted(object arg) {
            if ((this.SendMultipleSMSCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendMultipleSMSCompleted(this, new SendMultipleSMSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://nux.co.za/webservices/SendSMSSimple", RequestNamespace="http://nux.co.za/webservices/", ResponseNamespace="http://nux.co.za/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long SendSMSSimple(string eMail, string appName, string Password, string CustomerId, long ClientId, string TelNo, string ContactName, string Message) {
            object[] results = this.Invoke("SendSMSSimple", new object[] {
                        eMail,
                        appName,
                        Password,
                        CustomerId,
                        ClientId,
                        TelNo,
                        ContactName,
                        Message});
            return ((long)(results[0]));
        }
        
        public void SendSMSSimpleAsync(string eMail, string appName, string Password, string CustomerId, long ClientId, string TelNo, string ContactName, string Message) {
            this.SendSMSSimpleAsync(eMail, appName, Password, CustomerId, ClientId, TelNo, ContactName, Message, null);
        }
        
        public void SendSMSSimpleAsync(string eMail, string appName, string Password, string CustomerId, long ClientId, string TelNo, string ContactName, string Message, object userState) {
            if ((this.SendSMSSimpleOperationCompleted == null)) {
                this.SendSMSSimpleOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendSMSSimpleOperationCompleted);
            }
            this.InvokeAsync("SendSMSSimple", new object[] {
                        eMail,
                        appName,
                        Password,
                        CustomerId,
                        ClientId,
                        TelNo,
                        ContactName,
                        Message}, this.SendSMSSimpleOperationCompleted, userState);
        }
        
        private void OnSendSMSSimpleOperationCompleted(object arg) {
            if ((this.SendSMSSimpleCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendSMSSimpleCompleted(this, new SendSMSSimpleCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://nux.co.za/webservices/")]
    public partial class SMSServerResponse : MarshalByRefObject {
        
        private string billingURLField;
        
        private string clientVersionField;
        
        private string clientVersionMessageField;
        
        private long creditsAvaliableField;
        
        private string legalURLField;
        
        private SMSMessageResult[] resultListField;
        
        private string websiteURLField;
        
        public string BillingURL {
            get {
                return this.billingURLField;
            }
            set {
                this.billingURLField = value;
            }
        }
        
        public string ClientVersion {
            get {
                return this.clientVersionField;
            }
            set {
                this.clientVersionField = value;
            }
        }
        
        public string ClientVersionMessage {
            get {
                return this.clientVersionMessageField;
            }
            set {
                this.clientVersionMessageField = value;
            }
        }
        
        public long CreditsAvaliable {
            get {
                return this.creditsAvaliableField;
            }
            set {
                this.creditsAvaliableField = value;
            }
        }
        
        public string LegalURL {
            get {
                return this.legalURLField;
            }
            set {
                this.legalURLField = value;
            }
        }
        
        public SMSMessageResult[] ResultList {
            get {
                return this.resultListField;
            }
            set {
                this.resultListField = value;
            }
        }
        
        public string WebsiteURL {
            get {
                return this.websiteURLField;
            }
            set {
                this.websiteURLField = value;
            }
        }
    }
}
