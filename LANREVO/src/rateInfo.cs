using System;
using System.Data.SqlClient;

namespace LANREVO
{
    /// <summary>
    /// Used to store the rates and availability of rooms when 
    /// a user went through the website calendar and searched.
    /// </summary>
    [Serializable]
    public struct rateInfo
    {
        //The following are stored in Row_HotelSearchRates table
        public DateTime EffectiveDate;
        /// <summary>
        /// Both amounts hold the rate for the single EffectiveDate.
        /// </summary>
        public decimal AmountAfterTax;
        public decimal AmountBeforeTax;
    }
}
