using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace LANREVO.JalvaNixServiceV2
{
    [Serializable]
    [GeneratedCode("System.Xml", "4.6.79.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public class CruiseProfileType
    {
        private CruiseProfileTypeCruiseProfile[] cruiseProfileField;
        private CruiseProfileTypeProfileTypeIdentifier profileTypeIdentifierField;

        [XmlElement("CruiseProfile")]
        public CruiseProfileTypeCruiseProfile[] CruiseProfile
        {
            get { return this.cruiseProfileField; }
            set { this.cruiseProfileField = value; }
        }

        [XmlAttribute()]
        public CruiseProfileTypeProfileTypeIdentifier ProfileTypeIdentifier
        {
            get { return this.profileTypeIdentifierField; }
            set { this.profileTypeIdentifierField = value; }
        }
    }
}
