using System;

namespace JalvaVel
{
    /// <summary>SdlCache members the reports and interfaces (ZenviDex / ObvoTec) use.</summary>
    public partial class SdlCache
    {
        /// <summary>
        /// The tax in a charge of a product effective on one date, with the rate it was sold at: the server works it out
        /// as it does for its own postings (long-stay rate for accommodation in a long booking, tax on the RRP when above
        /// the amount) and gives back whether the long-stay rate applied and the tax label.
        /// </summary>
        public static decimal CalculateTax(ref bool pIsLongStay, decimal pAmount, int pTaxID, int pProductID, DateTime pDateEffective, int pRateNameID, ref string pTaxLabel, short pQuantity)
        {
            return SdlDB.DBServer.CalculateTax(ref pIsLongStay, pAmount, pTaxID, pProductID, pDateEffective, pRateNameID, ref pTaxLabel, pQuantity);
        }
    }
}
