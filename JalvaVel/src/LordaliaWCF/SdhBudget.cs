namespace JalvaVel.LordaliaWCF
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A budget of the venue, as the server lists them (LoadAllBudgets; SdlCache.Budgets). The client reads none of its
    /// values yet.
    /// </summary>
    [DataContract(Name = "SdhBudget", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdhBudget
    {
    }
}
