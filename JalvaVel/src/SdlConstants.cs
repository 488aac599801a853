namespace JalvaVel
{
    /// <summary>
    /// The client's constants that the server's BelraBex.Enums.SdlConstants (image kinds, account types, accounting systems)
    /// does not hold.
    /// </summary>
    public static class SdlConstants
    {
        /// <summary>Rate names (SdhRateName.RateNameID): the rack rate is rate name 1, the venue's default until its settings load.</summary>
        public enum RateType
        {
            Rack = 1
        }

        /// <summary>Expense types (SdlExpenseTypes ids): a tip taken at the POS is the gratuity expense.</summary>
        public enum Expense_Types
        {
            POS_Tip = (int)BelraBex.Enums.ExpenseTypeConsts.GratuityDebit
        }
    }
}
