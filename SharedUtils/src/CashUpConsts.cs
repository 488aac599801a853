using BelraBex;
using JalvaVel;

namespace JalvaVel.Definitions
{
    /// <summary>
    /// Account types (SdAccounts.AccountTypeID) the account picker tells apart: Business is the supplier type it
    /// leaves out on request; Client and GuestCharge are the guest-side types it doesn't list under the others.
    /// </summary>
    public enum AccountType
    {
        Client = Enums.AccountTypeConsts.Patron,
        Business = Enums.AccountTypeConsts.Supplier,
        GuestCharge = Enums.AccountTypeConsts.DepositAccount
    }
}

namespace SharedUtils
{
    /// <summary>
    /// The ids the cash-up screens filter and store by: payment types (SdlPaymentTypes), expense types
    /// (SdlExpenseTypes), denomination kinds and the denomination-adjustment right.
    /// </summary>
    public static class CommonConstants
    {
        public enum PaymentType
        {
            Cash = Enums.PaymentTypeConsts.Cash,
            CreditCard = Enums.PaymentTypeConsts.CreditCard,
            Card = Enums.PaymentTypeConsts.DebitCard,
            PayoutPayments = Enums.PaymentTypeConsts.PayOut,
            GSAccounts = SdlDB.CASH_PAYMENT_TYPES.CLOSED_TO_RESERVATION,
            HSAccounts = SdlDB.CASH_PAYMENT_TYPES.CLOSED_TO_ACCOUNT,
            GSHSAccounts = Enums.PaymentTypeConsts.Transfer
        }

        public enum ExpenseTypes
        {
            TransferIntoTill = Enums.ExpenseType.Transfer
        }

        public enum CashDenominations
        {
            Coin = Enums.CashDenominationType.Coin,
            Note = Enums.CashDenominationType.Note
        }

        public enum PermissionId
        {
            SalesCashDenominationAdjust = 1012
        }
    }

    /// <summary>
    /// The module licences the cash-up summary checks (MayExecuteApp) and compares with the current app.
    /// </summary>
    public enum Apps
    {
        uReservations = Enums.ShAppTypes.RES,
        uConference = Enums.ShAppTypes.CMS,
        uPOS = Enums.ShAppTypes.POS
    }

    /// <summary>
    /// User rights (security ids) of the cash-up.
    /// </summary>
    public enum UserTypes
    {
        SDH_UTB_ACCOUNT_CASHUP = 300
    }

    /// <summary>
    /// The menu permission ids the cash-up checks: the reservation modules (MayExecuteApp) whose postings it shows,
    /// and the consolidated-report right.
    /// </summary>
    public static class MenuItem
    {
        public static class HKAReservations
        {
            public const int Reservations = (int)Enums.ShAppTypes.RES;
            public const int Arrivals = (int)Enums.ShAppTypes.ShBOS;
            public const int EPoint = (int)Enums.ShAppTypes.POS;
        }

        public static class SuhCashUp
        {
            public const int ConsolidatedReport = 1014;
        }
    }

    /// <summary>
    /// User rights (security ids) of the stock take recording.
    /// </summary>
    public static class UserRights
    {
        public const int StockTakeCanSelectDate = 1015;
        public const int StockTakeRecordingAddProducts = 1016;
        public const int StockTakeRecordingRemoveProducts = 1017;
    }

    /// <summary>
    /// Function rights (security ids) of the stock take schedule.
    /// </summary>
    public enum FunctionEnum
    {
        StockTakeAllowToEditSchduledStock = 1018
    }

    /// <summary>
    /// The app whose forms show the on-screen keyboard button: the self-service (kiosk) screen.
    /// </summary>
    public static class FormVisType
    {
        public const Enums.ShAppTypes Custom_Kiosk_Screen = Enums.ShAppTypes.CHECKIN;
    }
}
