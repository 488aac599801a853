namespace BelraBex
{
    /// <summary>
    /// User rights by what they guard: security ids of the SdhUserSecurity list (General Tab "Surveys",
    /// Reservations "Edit Account Contact").
    /// </summary>
    public static class SdlAuthority
    {
        public static class classification
        {
            public const int MPS_SURVEY_PROCESS = 405;
            public const int CONTACTS_MANAGE_BLOCKED_COMPANY_CONTACTS = 507;
        }
    }
}
