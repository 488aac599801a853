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
    public class CruiseProfileTypeCruiseProfile
    {
        private string codeField;
        private string maxQuantityField;

        [XmlAttribute()]
        public string Code
        {
            get { return this.codeField; }
            set { this.codeField = value; }
        }

        [XmlAttribute()]
        public string MaxQuantity
        {
            get { return this.maxQuantityField; }
            set { this.maxQuantityField = value; }
        }
    }
}
