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
    public class GuestTransportationType
    {
        private LocationType guestCityField;
        private LocationType gatewayCityField;
        private string modeField;
        private string statusField;

        public LocationType GuestCity
        {
            get { return this.guestCityField; }
            set { this.guestCityField = value; }
        }

        public LocationType GatewayCity
        {
            get { return this.gatewayCityField; }
            set { this.gatewayCityField = value; }
        }

        [XmlAttribute()]
        public string Mode
        {
            get { return this.modeField; }
            set { this.modeField = value; }
        }

        [XmlAttribute()]
        public string Status
        {
            get { return this.statusField; }
            set { this.statusField = value; }
        }
    }
}
