using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace LANREVO.SMSService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.79.0")]
    public delegate void ChangePasswordCompletedEventHandler(object sender, ChangePasswordCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.79.0")]
    public delegate void CreditsAvaliableCompletedEventHandler(object sender, CreditsAvaliableCompletedEventArgs e);
}
