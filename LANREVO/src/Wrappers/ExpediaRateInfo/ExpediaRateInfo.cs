/*
 * Data classes mirror a rate-plan JSON document and carry no logic. A RootObject holds a list of
 * Entity rate plans. Each plan holds distribution rules with compensation terms, a cancel policy
 * made of default penalties, amounts for additional guests, length-of-stay limits, advance-booking
 * limits, booking and travel windows, and a mobile-only flag.
 */
using System.Collections.Generic;

namespace Wrappers.ExpediaRateInfo
{
    public class Compensation
    {
        public double percent { get; set; }

        /// <summary>
        /// The percent is a double, but the minimum amount is a whole number.
        /// </summary>
        public int minAmount { get; set; }
    }

    public class DistributionRule
    {
        public string expediaId { get; set; }

        public string partnerCode { get; set; }

        public string distributionModel { get; set; }

        public bool manageable { get; set; }

        public Compensation compensation { get; set; }
    }

    public class DefaultPenalty
    {
        public int deadline { get; set; }

        /// <summary>
        /// The per-stay fee is a string, while the amount and deadline are ints, so any non-integer
        /// amount cannot be stored in this type.
        /// </summary>
        public string perStayFee { get; set; }

        public int amount { get; set; }
    }

    public class CancelPolicy
    {
        public List<DefaultPenalty> defaultPenalties { get; set; }
    }

    public class AdditionalGuestAmount
    {
        /// <summary>
        /// Dates are kept as strings here and in Entity, so nothing in these classes parses or
        /// checks them.
        /// </summary>
        public string dateStart { get; set; }

        public string dateEnd { get; set; }

        public string ageCategory { get; set; }

        public double amount { get; set; }
    }

    public class Entity
    {
        public int resourceId { get; set; }

        public string name { get; set; }

        public string rateAcquisitionType { get; set; }

        public List<DistributionRule> distributionRules { get; set; }

        public string status { get; set; }

        public string type { get; set; }

        public string pricingModel { get; set; }

        public bool taxInclusive { get; set; }

        public CancelPolicy cancelPolicy { get; set; }

        public List<AdditionalGuestAmount> additionalGuestAmounts { get; set; }

        /// <summary>
        /// These integer limits default to 0 when the JSON leaves them out.
        /// </summary>
        public int minLOSDefault { get; set; }

        public int maxLOSDefault { get; set; }

        public int minAdvBookDays { get; set; }

        public int maxAdvBookDays { get; set; }

        public string bookDateStart { get; set; }

        public string bookDateEnd { get; set; }

        public string travelDateStart { get; set; }

        public string travelDateEnd { get; set; }

        public bool mobileOnly { get; set; }
    }

    public class RootObject
    {
        public List<Entity> entity { get; set; }
    }
}
