namespace JalvaVel
{
    // Names the desktop forms (WelroVex) give the user rights they check: security ids of the server's
    // SdhUserSecurity list.

    /// <summary>Front Desk Tab "Check-in".</summary>
    public static class Protect
    {
        public const int mCheckin = 302;
    }

    /// <summary>Transactions "Charge".</summary>
    public enum PackRights
    {
        kReception_CanAddNewFolioCharges = 800
    }

    /// <summary>Front Desk Tab "Check-out", which the quick check-out screen asks for.</summary>
    public static class ModuleDataAccess
    {
        public enum enModules
        {
            COMMAND1_REFRESHCALENDAR = 303
        }
    }
}
