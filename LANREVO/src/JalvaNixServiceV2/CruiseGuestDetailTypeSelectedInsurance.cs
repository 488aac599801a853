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
    public class CruiseGuestDetailTypeSelectedInsurance
    {
        private string insuranceCodeField;
        private bool selectedOptionIndicatorField;
        private bool selectedOptionIndicatorFieldSpecified;
        private bool defaultIndicatorField;
        private bool defaultIndicatorFieldSpecified;
        private string statusField;

        [XmlAttribute()]
        public string InsuranceCode
        {
            get { return this.insuranceCodeField; }
            set { this.insuranceCodeField = value; }
        }

        [XmlAttribute()]
        public bool SelectedOptionIndicator
        {
            get { return this.selectedOptionIndicatorField; }
            set { this.selectedOptionIndicatorField = value; }
        }

        [XmlIgnore()]
        public bool SelectedOptionIndicatorSpecified
        {
            get { return this.selectedOptionIndicatorFieldSpecified; }
            set { this.selectedOptionIndicatorFieldSpecified = value; }
        }

        [XmlAttribute()]
        public bool DefaultIndicator
        {
            get { return this.defaultIndicatorField; }
            set { this.defaultIndicatorField = value; }
        }

        [XmlIgnore()]
        public bool DefaultIndicatorSpecified
        {
            get { return this.defaultIndicatorFieldSpecified; }
            set { this.defaultIndicatorFieldSpecified = value; }
        }

        [XmlAttribute()]
        public string Status
        {
            get { return this.statusField; }
            set { this.statusField = value; }
        }
    }
}
