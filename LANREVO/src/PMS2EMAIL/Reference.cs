using System.Web.Services;
using System.Web.Services.Protocols;
using System;
using System.Xml.Serialization;

namespace LANREVO.PMS2EMAIL {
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
}
