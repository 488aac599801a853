namespace ZenviDex
{
    /// <summary>
    /// The user rights the report forms check (security ids of the SdlAppSecurity list, as SdlCache.OpenFormAction's),
    /// and the Stock Control module's id, as the other callers of MayExecuteApp pass it (2048).
    /// </summary>
    public enum AccessFunctions
    {
        DayEndDialog = 311,
        StockControl = 2048
    }

    /// <summary>The month-end analysis's user rights (security ids).</summary>
    public enum AccessRightType : short
    {
        MonthEndAnalysis = 312,
        ChangeOpenBalance = 313
    }
}
