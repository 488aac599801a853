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
    public class CruiseGuestDetailTypeContactInfo : ContactPersonType
    {
        private string guestRefNumberField;
        private string ageField;
        private string nationalityField;
        private string guestOccupationField;
        private DateTime birthDateField;
        private bool birthDateFieldSpecified;
        private CruiseGuestDetailTypeContactInfoGender genderField;
        private bool genderFieldSpecified;
        private string loyaltyMembershipIDField;
        private string loyalLevelField;
        private string loyalLevelCodeField;

        [XmlAttribute()]
        public string GuestRefNumber
        {
            get { return this.guestRefNumberField; }
            set { this.guestRefNumberField = value; }
        }

        [XmlAttribute(DataType = "integer")]
        public string Age
        {
            get { return this.ageField; }
            set { this.ageField = value; }
        }

        [XmlAttribute()]
        public string Nationality
        {
            get { return this.nationalityField; }
            set { this.nationalityField = value; }
        }

        [XmlAttribute()]
        public string GuestOccupation
        {
            get { return this.guestOccupationField; }
            set { this.guestOccupationField = value; }
        }

        [XmlAttribute(DataType = "date")]
        public DateTime BirthDate
        {
            get { return this.birthDateField; }
            set { this.birthDateField = value; }
        }

        [XmlIgnore()]
        public bool BirthDateSpecified
        {
            get { return this.birthDateFieldSpecified; }
            set { this.birthDateFieldSpecified = value; }
        }

        [XmlAttribute()]
        public CruiseGuestDetailTypeContactInfoGender Gender
        {
            get { return this.genderField; }
            set { this.genderField = value; }
        }

        [XmlIgnore()]
        public bool GenderSpecified
        {
            get { return this.genderFieldSpecified; }
            set { this.genderFieldSpecified = value; }
        }

        [XmlAttribute()]
        public string LoyaltyMembershipID
        {
            get { return this.loyaltyMembershipIDField; }
            set { this.loyaltyMembershipIDField = value; }
        }

        [XmlAttribute()]
        public string LoyalLevel
        {
            get { return this.loyalLevelField; }
            set { this.loyalLevelField = value; }
        }

        [XmlAttribute(DataType = "integer")]
        public string LoyalLevelCode
        {
            get { return this.loyalLevelCodeField; }
            set { this.loyalLevelCodeField = value; }
        }
    }
}
