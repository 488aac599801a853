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
    public class CruiseGuestInfoType
    {
        private ReservationID_Type[] reservationIDField;
        private CruiseGuestDetailType[] guestDetailsField;
        private CruiseGuestInfoTypeLinkedBooking[] linkedBookingsField;
        private CruiseGuestInfoTypePaymentOption[] paymentOptionsField;
        private CruiseGuestInfoTypeCancellationPenalty cancellationPenaltyField;

        [XmlElement("ReservationID")]
        public ReservationID_Type[] ReservationID
        {
            get { return this.reservationIDField; }
            set { this.reservationIDField = value; }
        }

        [XmlArray("GuestDetails")]
        [XmlArrayItem("GuestDetail", IsNullable = false)]
        public CruiseGuestDetailType[] GuestDetails
        {
            get { return this.guestDetailsField; }
            set { this.guestDetailsField = value; }
        }

        [XmlArray("LinkedBookings")]
        [XmlArrayItem("LinkedBooking", IsNullable = false)]
        public CruiseGuestInfoTypeLinkedBooking[] LinkedBookings
        {
            get { return this.linkedBookingsField; }
            set { this.linkedBookingsField = value; }
        }

        [XmlArray("PaymentOptions")]
        [XmlArrayItem("PaymentOption", IsNullable = false)]
        public CruiseGuestInfoTypePaymentOption[] PaymentOptions
        {
            get { return this.paymentOptionsField; }
            set { this.paymentOptionsField = value; }
        }

        public CruiseGuestInfoTypeCancellationPenalty CancellationPenalty
        {
            get { return this.cancellationPenaltyField; }
            set { this.cancellationPenaltyField = value; }
        }
    }
}
