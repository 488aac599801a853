// SOAP proxy of the vendor's PMS2EMAIL e-mail relay (http://services.lordalia.co.za/crs/), shared by
// LanteLio and LANREVO. Priority and SendEmailCompletedEventHandler are the first commit's
// LANREVO/PMS2EMAIL/Reference.cs, built once here.
namespace LanteLio.PMS2EMAIL {
    using System;
    using System.Collections.Generic;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="PMS2EMAILSoap", Namespace="http://services.lordalia.co.za/crs/")]
    public partial class PMS2EMAIL : System.Web.Services.Protocols.SoapHttpClientProtocol {

        private System.Threading.SendOrPostCallback SendEmailOperationCompleted;

        public PMS2EMAIL() {
            this.Url = global::LanteLio.Properties.Settings.Default.LanteLio_PMS2EMAIL_PMS2EMAIL;
        }

        public AuthenticationHeader AuthenticationHeaderValue { get; set; }

        public event SendEmailCompletedEventHandler SendEmailCompleted;

        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthenticationHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.lordalia.co.za/crs/SendEmail", RequestNamespace="http://services.lordalia.co.za/crs/", ResponseNamespace="http://services.lordalia.co.za/crs/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SendResponse SendEmail(MailAttributes pMailAttributes) {
            object[] results = this.Invoke("SendEmail", new object[] {
                        pMailAttributes});
            return ((SendResponse)(results[0]));
        }

        public void SendEmailAsync(MailAttributes pMailAttributes, object userState) {
            if ((this.SendEmailOperationCompleted == null)) {
                this.SendEmailOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendEmailOperationCompleted);
            }
            this.InvokeAsync("SendEmail", new object[] {
                        pMailAttributes}, this.SendEmailOperationCompleted, userState);
        }

        private void OnSendEmailOperationCompleted(object arg) {
            if ((this.SendEmailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendEmailCompleted(this, new SendEmailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.lordalia.co.za/crs/")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://services.lordalia.co.za/crs/", IsNullable=false)]
    public partial class AuthenticationHeader : System.Web.Services.Protocols.SoapHeader {
        public int UserID { get; set; }
        public string Password { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.lordalia.co.za/crs/")]
    public partial class MailAttributes {
        public MailAttributes() {
            ToAddresses = new List<Address>();
            CcAddresses = new List<Address>();
            BccAddresses = new List<Address>();
            ReplyToAddresses = new List<Address>();
            Attachments = new List<Attachment>();
            Priority = Priority.Normal;
        }
        public Address Sender { get; set; }
        public List<Address> ToAddresses { get; set; }
        public List<Address> CcAddresses { get; set; }
        public List<Address> BccAddresses { get; set; }
        public List<Address> ReplyToAddresses { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsBodyHtml { get; set; }
        public Priority Priority { get; set; }
        public List<Attachment> Attachments { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.lordalia.co.za/crs/")]
    public partial class Address {
        public string Name { get; set; }
        public string EmailAddress { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.lordalia.co.za/crs/")]
    public partial class Attachment {
        public string Filename { get; set; }
        public byte[] Data { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.lordalia.co.za/crs/")]
    public partial class SendResponse {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.lordalia.co.za/crs/")]
    public enum Priority {
        High,
        Normal,
        Low,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    public delegate void SendEmailCompletedEventHandler(object sender, SendEmailCompletedEventArgs e);

    public partial class SendEmailCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SendEmailCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public SendResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((SendResponse)(this.results[0]));
            }
        }
    }
}
