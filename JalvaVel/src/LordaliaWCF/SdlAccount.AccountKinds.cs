namespace JalvaVel.LordaliaWCF
{
    using static BelraBex.Enums;

    // The account kinds the desktop account form (WelroVex FennolioAccount.cs) compares SdlAccount.accountTypeID with:
    // the SdAccounts.AccountTypeID values (AccountTypeConsts) under the form's names, and the three kinds the
    // server has no id for, numbered after AccountTypeConsts' last.
    public partial class SdlAccount
    {
        public enum eltType
        {
            Hotel = AccountTypeConsts.Venue,
            Member = AccountTypeConsts.Patron,
            Agent = AccountTypeConsts.TravelAgent,
            Tour = AccountTypeConsts.TourOperator,
            Buyer = AccountTypeConsts.Company,
            OtherService = AccountTypeConsts.Other,
            Crew = AccountTypeConsts.Staff,
            Transport = AccountTypeConsts.DepositAccount + 1,
            CompetitierLocation,
            DeliveryAddress
        }
    }
}
