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
    public class CruiseGuestDetailTypeLoyaltyInfo
    {
        private PaymentCardTypeCustLoyaltyShareSynchInd shareSynchIndField;
        private bool shareSynchIndFieldSpecified;
        private PaymentCardTypeCustLoyaltyShareMarketInd shareMarketIndField;
        private bool shareMarketIndFieldSpecified;
        private string programIDField;
        private string membershipIDField;
        private string travelSectorField;
        private string loyalLevelField;
        private string loyalLevelCodeField;
        private PaymentCardTypeCustLoyaltySingleVendorInd singleVendorIndField;
        private bool singleVendorIndFieldSpecified;
        private DateTime signupDateField;
        private bool signupDateFieldSpecified;
        private DateTime effectiveDateField;
        private bool effectiveDateFieldSpecified;
        private DateTime expireDateField;
        private bool expireDateFieldSpecified;
        private bool expireDateExclusiveIndicatorField;
        private bool expireDateExclusiveIndicatorFieldSpecified;
        private string rPHField;
        private string[] vendorCodeField;
        private bool primaryLoyaltyIndicatorField;
        private bool primaryLoyaltyIndicatorFieldSpecified;
        private string allianceLoyaltyLevelNameField;
        private string customerTypeField;
        private string customerValueField;

        [XmlAttribute()]
        public PaymentCardTypeCustLoyaltyShareSynchInd ShareSynchInd
        {
            get { return this.shareSynchIndField; }
            set { this.shareSynchIndField = value; }
        }

        [XmlIgnore()]
        public bool ShareSynchIndSpecified
        {
            get { return this.shareSynchIndFieldSpecified; }
            set { this.shareSynchIndFieldSpecified = value; }
        }

        [XmlAttribute()]
        public PaymentCardTypeCustLoyaltyShareMarketInd ShareMarketInd
        {
            get { return this.shareMarketIndField; }
            set { this.shareMarketIndField = value; }
        }

        [XmlIgnore()]
        public bool ShareMarketIndSpecified
        {
            get { return this.shareMarketIndFieldSpecified; }
            set { this.shareMarketIndFieldSpecified = value; }
        }

        [XmlAttribute()]
        public string ProgramID
        {
            get { return this.programIDField; }
            set { this.programIDField = value; }
        }

        [XmlAttribute()]
        public string MembershipID
        {
            get { return this.membershipIDField; }
            set { this.membershipIDField = value; }
        }

        [XmlAttribute()]
        public string TravelSector
        {
            get { return this.travelSectorField; }
            set { this.travelSectorField = value; }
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

        [XmlAttribute()]
        public PaymentCardTypeCustLoyaltySingleVendorInd SingleVendorInd
        {
            get { return this.singleVendorIndField; }
            set { this.singleVendorIndField = value; }
        }

        [XmlIgnore()]
        public bool SingleVendorIndSpecified
        {
            get { return this.singleVendorIndFieldSpecified; }
            set { this.singleVendorIndFieldSpecified = value; }
        }

        [XmlAttribute(DataType = "date")]
        public DateTime SignupDate
        {
            get { return this.signupDateField; }
            set { this.signupDateField = value; }
        }

        [XmlIgnore()]
        public bool SignupDateSpecified
        {
            get { return this.signupDateFieldSpecified; }
            set { this.signupDateFieldSpecified = value; }
        }

        [XmlAttribute(DataType = "date")]
        public DateTime EffectiveDate
        {
            get { return this.effectiveDateField; }
            set { this.effectiveDateField = value; }
        }

        [XmlIgnore()]
        public bool EffectiveDateSpecified
        {
            get { return this.effectiveDateFieldSpecified; }
            set { this.effectiveDateFieldSpecified = value; }
        }

        [XmlAttribute(DataType = "date")]
        public DateTime ExpireDate
        {
            get { return this.expireDateField; }
            set { this.expireDateField = value; }
        }

        [XmlIgnore()]
        public bool ExpireDateSpecified
        {
            get { return this.expireDateFieldSpecified; }
            set { this.expireDateFieldSpecified = value; }
        }

        [XmlAttribute()]
        public bool ExpireDateExclusiveIndicator
        {
            get { return this.expireDateExclusiveIndicatorField; }
            set { this.expireDateExclusiveIndicatorField = value; }
        }

        [XmlIgnore()]
        public bool ExpireDateExclusiveIndicatorSpecified
        {
            get { return this.expireDateExclusiveIndicatorFieldSpecified; }
            set { this.expireDateExclusiveIndicatorFieldSpecified = value; }
        }

        [XmlAttribute()]
        public string RPH
        {
            get { return this.rPHField; }
            set { this.rPHField = value; }
        }

        [XmlAttribute()]
        public string[] VendorCode
        {
            get { return this.vendorCodeField; }
            set { this.vendorCodeField = value; }
        }

        [XmlAttribute()]
        public bool PrimaryLoyaltyIndicator
        {
            get { return this.primaryLoyaltyIndicatorField; }
            set { this.primaryLoyaltyIndicatorField = value; }
        }

        [XmlIgnore()]
        public bool PrimaryLoyaltyIndicatorSpecified
        {
            get { return this.primaryLoyaltyIndicatorFieldSpecified; }
            set { this.primaryLoyaltyIndicatorFieldSpecified = value; }
        }

        [XmlAttribute()]
        public string AllianceLoyaltyLevelName
        {
            get { return this.allianceLoyaltyLevelNameField; }
            set { this.allianceLoyaltyLevelNameField = value; }
        }

        [XmlAttribute()]
        public string CustomerType
        {
            get { return this.customerTypeField; }
            set { this.customerTypeField = value; }
        }

        [XmlAttribute()]
        public string CustomerValue
        {
            get { return this.customerValueField; }
            set { this.customerValueField = value; }
        }
    }
}
