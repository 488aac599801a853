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
    [XmlType(AnonymousType = true, Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public class CruiseGuestDetailTypeAirAccommodation : AirInfoType
    {
        private string commentField;
        private string airAccommodationTypeField;

        [XmlAttribute()]
        public string Comment
        {
            get { return this.commentField; }
            set { this.commentField = value; }
        }

        [XmlAttribute()]
        public string AirAccommodationType
        {
            get { return this.airAccommodationTypeField; }
            set { this.airAccommodationTypeField = value; }
        }
    }
}
