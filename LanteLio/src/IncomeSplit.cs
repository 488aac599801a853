using System;

namespace LanteLio
{
    /// <summary>
    /// One row of IncomeSplits: a product a client pays for, its price and the agents' share of the income.
    /// </summary>
    [Serializable]
    public class IncomeSplit
    {
        public int ClientID { get; set; }
        public string ProductCode { get; set; }
        public string CurrencySymbol { get; set; }
        public decimal Amount { get; set; }
        public int Agent1ID { get; set; }
        public decimal Agent1Perc { get; set; }
        public int Agent2ID { get; set; }
        public decimal Agent2Perc { get; set; }
        public int Agent3ID { get; set; }
        public decimal Agent3Perc { get; set; }
        public DateTime EffectiveDate { get; set; }
        public bool IsProspectProduct { get; set; }
        public bool Archive { get; set; }
        public decimal PurchaseAmount { get; set; }
        public decimal ServiceFee { get; set; }
        public int CreatedUserID { get; set; }
        public int AllowedCount { get; set; }
        public int ActualCount { get; set; }
        public DateTime DateCreated { get; set; }
        public string Agent1Name { get; set; }
    }

    /// <summary>
    /// How many of a product (module) a venue actually uses, as reported by the PMS.
    /// </summary>
    [Serializable]
    public struct ProductCountStruct
    {
        public string ProductCode;
        public int Count;
    }
}
