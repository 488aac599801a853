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
    public class CruiseGuestDetailTypeSelectedDining
    {
        private string smokingCodeField;
        private string diningRoomField;
        private string tableSizeField;
        private string ageCodeField;
        private string languageField;
        private string sittingField;
        private string statusField;
        private PreferLevelType preferenceField;
        private bool preferenceFieldSpecified;

        [XmlAttribute()]
        public string SmokingCode
        {
            get { return this.smokingCodeField; }
            set { this.smokingCodeField = value; }
        }

        [XmlAttribute()]
        public string DiningRoom
        {
            get { return this.diningRoomField; }
            set { this.diningRoomField = value; }
        }

        [XmlAttribute()]
        public string TableSize
        {
            get { return this.tableSizeField; }
            set { this.tableSizeField = value; }
        }

        [XmlAttribute()]
        public string AgeCode
        {
            get { return this.ageCodeField; }
            set { this.ageCodeField = value; }
        }

        [XmlAttribute(DataType = "language")]
        public string Language
        {
            get { return this.languageField; }
            set { this.languageField = value; }
        }

        [XmlAttribute()]
        public string Sitting
        {
            get { return this.sittingField; }
            set { this.sittingField = value; }
        }

        [XmlAttribute()]
        public string Status
        {
            get { return this.statusField; }
            set { this.statusField = value; }
        }

        [XmlAttribute()]
        public PreferLevelType Preference
        {
            get { return this.preferenceField; }
            set { this.preferenceField = value; }
        }

        [XmlIgnore()]
        public bool PreferenceSpecified
        {
            get { return this.preferenceFieldSpecified; }
            set { this.preferenceFieldSpecified = value; }
        }
    }
}
