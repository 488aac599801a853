using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using LANREVO;
using System.Runtime.CompilerServices;

namespace LANREVO
{
    /// <summary>
    /// This object holds in-memory Shared information that is specific to a Channel.
    /// You will need to save the object yourself on the corresponding Sd object if you should change something.
    /// </summary>
    class OnlineChannels
    {

    }
    /// <summary>
    /// Object holding information needed for a channel request to cancel an online channel reservation.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "CancelChannelRes", Namespace = "http://schemas.datacontract.org/2004/07/ChannelManagement.Classes")]
    public class CancelChannelRes
    {
        /// <summary>
        /// The contract Name and Namespace are what the other side binds to. Changing either, or
        /// renaming a field, changes the wire format.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int ChannelID;
        [System.Runtime.Serialization.DataMember]
        public int VenueID;
        [System.Runtime.Serialization.DataMember]
        public int ChannelPropertyID;
        [System.Runtime.Serialization.DataMember]
        public string WebResNumber;
        /// <summary>
        /// CancelReason and CancelSubReason are plain strings, and nothing in this class checks
        /// them against a list of reasons.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string CancelReason;
        [System.Runtime.Serialization.DataMember]
        public string CancelSubReason;
        [System.Runtime.Serialization.DataMember]
        public string MessageToGuest;
        [System.Runtime.Serialization.DataMember]
        public string MessageToChannel;
    }

    /// <summary>
    /// Uses the same contract namespace as CancelChannelRes, so both must change together.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "AirbnbCancelReason", Namespace = "http://schemas.datacontract.org/2004/07/ChannelManagement.Classes")]
    public class AirbnbCancelReason
    {
        [System.Runtime.Serialization.DataMember]
        public string Reason;
        /// <summary>
        /// Null after deserialization when the message omits it, as a missing data member keeps its
        /// default.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public List<string> SubReasons;
    }

    /// <summary>
    /// Discounts for online channels.
    /// </summary>
    [Serializable]
    public class ChannelDiscount
    {
        /// <summary>
        /// ID of the channel property relevant for this discount.
        /// </summary>
        public int ChannelPropertyID { get; set; }   
        /// <summary>
        /// The ID for the discount.
        /// </summary>
        public int DiscountID { get; set; }
        /// <summary>
        /// Venue holding the property the discount belongs to.
        /// </summary>
        public int VenueID { get; set; }
        /// <summary>
        /// Name of the discount.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Type of the discount. Percentage, Value or BookBeforeDate.
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Category of the discount. OfflineRateCodes, OnlineAirbnbDiscounts, OnlineBookingDotComDiscounts or OnlineExpediaDiscounts.
        /// </summary>
        public string Category { get; set; }
        /// <summary>
        /// Whether the discount is seasonal or not.
        /// </summary>
        public bool Seasonal { get; set; }
        /// <summary>
        /// Whether the discount is active. Expired discounts are not deleted but just set to be inactive at database level.
        /// </summary>
        public bool IsActive { get; set; }
        /// <summary>
        /// The amount the discount is worth. If type is value than this holds hard currency. If Type is Percentage than this value holds the percentage.
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// Start date for a seasonal discount.
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// End date for a seasonal discount.
        /// </summary>
        public DateTime EndDate { get; set; }
         /// <summary>
        /// This attribute is used for Book before Time discounts. "Value 2" in database. 
        /// Within the class object it is advised to use the property 'Threshhold'. 
        /// </summary>    
        public int Threshold { get; set; }
    }

    /// <summary>
    /// Added September 2018, to assist with roomtype expectations being unique per channel.
    /// Only Booking.com uses this for now.
    /// </summary>
    [Serializable]
    public class RoomTypeExpectation
    {
        /// <summary>
        /// Guest Count | Bedroom Count | Bathroom Count 
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Dependent on Type, is numeric details of GuestCount, or BedroomCount, or BathroomCount.
        /// </summary>
        public string Details { get; set; }
    }

    /// <summary>
    /// A plain text holder. Every member defaults to null, and nothing in this class limits length
    /// or format.
    /// </summary>
    [Serializable]
    public class RoomTypeDescription
    {
        public string Name { get; set; }
        /// <summary>
        /// Locale is free text with no format enforced here.
        /// </summary>
        public string Locale { get; set; }
        public string Summary { get; set; }

        public string Access { get; set; }
        public string Interaction { get; set; }
        public string NeighborOverview { get; set; }
        public string Notes { get; set; }
        public string Space { get; set; }
        public string Transit { get; set; }
        public string HouseRules { get; set; }
    }
}
