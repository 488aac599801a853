// The types of the SMS gateway's web service (NuxSMSWebService) that the generated proxy in
// Reference.cs uses but whose declarations were not in the first commit (also used by LANREVO).
namespace LanteLio.SdlSMSService {
    using System;
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://nux.co.za/webservices/")]
    public partial class MarshalByRefObject {
    }

    /// <summary>
    /// XmlSerializer writes each member as its own name, so the service receives the text sms or
    /// Normal. A member of this type left unset holds sms, the first member, whose value is 0.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://nux.co.za/webservices/")]
    public enum SMSType {
        sms,
        Normal,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://nux.co.za/webservices/")]
    public partial class SMSRecipient : MarshalByRefObject {
        /// <summary>
        /// Each public read/write property maps to an element of the same name in the nux.co.za
        /// namespace, so renaming a property changes what is sent and what is read back.
        /// </summary>
        public string Name { get; set; }
        public string Mobile { get; set; }
        /// <summary>
        /// A value type, so it is always written, as 0 when never set.
        /// </summary>
        public long Seq_No { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://nux.co.za/webservices/")]
    public partial class SMSMessage : MarshalByRefObject {
        /// <summary>
        /// String members left null are left out of the request, while the value-type members below
        /// (Type, ToSendDate, TTL) are always written.
        /// </summary>
        public string CustomerID { get; set; }
        public string SenderEMail { get; set; }
        public string Password { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string AppBuild { get; set; }
        public string SenderName { get; set; }
        public string SenderID { get; set; }
        public string SMSCID { get; set; }
        public SMSType Type { get; set; }
        /// <summary>
        /// When never set this holds DateTime.MinValue, and that value is sent.
        /// </summary>
        public DateTime ToSendDate { get; set; }
        public string DataHeader { get; set; }
        public string DataEncoding { get; set; }
        public string DataClass { get; set; }
        public int TTL { get; set; }
        public string Data { get; set; }
        /// <summary>
        /// The array is written as a Recipient element holding one SMSRecipient element per entry;
        /// a null array writes no element.
        /// </summary>
        public SMSRecipient[] Recipient { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://nux.co.za/webservices/")]
    public partial class SMSDataMessage : SMSMessage {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://nux.co.za/webservices/")]
    public partial class SMSMessageResult : MarshalByRefObject {
        /// <summary>
        /// Both are value types, so a reply that lacks either element leaves false or 0 in it.
        /// </summary>
        public bool OK { get; set; }
        public long Seq_No { get; set; }
    }

    /// <summary>
    /// Each delegate is the signature of the event a proxy raises when an asynchronous call ends;
    /// the matching argument class carries that call's reply.
    /// </summary>
    public delegate void ChangePasswordCompletedEventHandler(object sender, ChangePasswordCompletedEventArgs e);

    public partial class ChangePasswordCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// The reply's values in order, with the return value first, as the proxy's completion
        /// callback hands them over.
        /// </summary>
        private object[] results;

        /// <summary>
        /// Internal, so only this assembly builds it; the exception, cancel flag and user state go
        /// to AsyncCompletedEventArgs.
        /// </summary>
        internal ChangePasswordCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // RaiseExceptionIfNecessary throws first when the call failed (a
                // TargetInvocationException wrapping Error) or was cancelled
                // (InvalidOperationException), so results is read only after a completed call.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public delegate void CreditsAvaliableCompletedEventHandler(object sender, CreditsAvaliableCompletedEventArgs e);

    public partial class CreditsAvaliableCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal CreditsAvaliableCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Unboxing to long needs a boxed long at index 0, and a null there throws instead of
        /// giving 0.
        /// </summary>
        public long Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((long)(this.results[0]));
            }
        }

        /// <summary>
        /// The second value of the reply, at index 1. It passes the same check as Result, so a
        /// failed call throws here too instead of returning the service's text.
        /// </summary>
        public string error {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
    }

    public delegate void MessageStatusCompletedEventHandler(object sender, MessageStatusCompletedEventArgs e);

    public partial class MessageStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal MessageStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Casting a null reply to SMSServerResponse gives null, so callers must test for it.
        /// </summary>
        public SMSServerResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((SMSServerResponse)(this.results[0]));
            }
        }
    }

    public delegate void MessageStatusSimpleCompletedEventHandler(object sender, MessageStatusSimpleCompletedEventArgs e);

    public partial class MessageStatusSimpleCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal MessageStatusSimpleCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// The same unboxing rule as CreditsAvaliable's Result holds: the call must have delivered
        /// a long.
        /// </summary>
        public long Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((long)(this.results[0]));
            }
        }
    }

    public delegate void ReceivedMessagesCompletedEventHandler(object sender, ReceivedMessagesCompletedEventArgs e);

    public partial class ReceivedMessagesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal ReceivedMessagesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// The cast works only when the reply is an SMSMessage[] or null, and its entries may be
        /// SMSDataMessage objects, since that type derives from SMSMessage.
        /// </summary>
        public SMSMessage[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((SMSMessage[])(this.results[0]));
            }
        }
    }

    public delegate void SendSMSCompletedEventHandler(object sender, SendSMSCompletedEventArgs e);

    public partial class SendSMSCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SendSMSCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Same pattern as the other handlers: the error or cancel check runs first, then the first
        /// reply value is cast.
        /// </summary>
        public SMSServerResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((SMSServerResponse)(this.results[0]));
            }
        }
    }

    public delegate void SendMultipleSMSCompletedEventHandler(object sender, SendMultipleSMSCompletedEventArgs e);

    public partial class SendMultipleSMSCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SendMultipleSMSCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// The cast expects a single SMSServerResponse for the whole batch, not one per message.
        /// </summary>
        public SMSServerResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((SMSServerResponse)(this.results[0]));
            }
        }
    }

    public delegate void SendSMSSimpleCompletedEventHandler(object sender, SendSMSSimpleCompletedEventArgs e);

    public partial class SendSMSSimpleCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SendSMSSimpleCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// As with the other long results, a missing value at index 0 throws on unboxing.
        /// </summary>
        public long Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((long)(this.results[0]));
            }
        }
    }
}
