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
    public class CruiseGuestInfoTypePaymentOption : PaymentDetailType
    {
        private bool extendedIndicatorField;
        private bool extendedIndicatorFieldSpecified;
        private CruiseGuestInfoTypePaymentOptionPaymentPurpose paymentPurposeField;
        private bool paymentPurposeFieldSpecified;
        private string extendedDepositDateField;
        private string referenceNumberField;

        [XmlAttribute()]
        public bool ExtendedIndicator
        {
            get { return this.extendedIndicatorField; }
            set { this.extendedIndicatorField = value; }
        }

        [XmlIgnore()]
        public bool ExtendedIndicatorSpecified
        {
            get { return this.extendedIndicatorFieldSpecified; }
            set { this.extendedIndicatorFieldSpecified = value; }
        }

        [XmlAttribute()]
        public CruiseGuestInfoTypePaymentOptionPaymentPurpose PaymentPurpose
        {
            get { return this.paymentPurposeField; }
            set { this.paymentPurposeField = value; }
        }

        [XmlIgnore()]
        public bool PaymentPurposeSpecified
        {
            get { return this.paymentPurposeFieldSpecified; }
            set { this.paymentPurposeFieldSpecified = value; }
        }

        [XmlAttribute()]
        public string ExtendedDepositDate
        {
            get { return this.extendedDepositDateField; }
            set { this.extendedDepositDateField = value; }
        }

        [XmlAttribute()]
        public string ReferenceNumber
        {
            get { return this.referenceNumberField; }
            set { this.referenceNumberField = value; }
        }
    }
}
