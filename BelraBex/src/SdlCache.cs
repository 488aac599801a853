/*
 * Keeps one process-wide copy of the active venue, its setup lists, lookups and web-service
 * proxies in static fields, and gives the server helpers that pass on to the loader and lookup
 * classes. Each list property loads through its loader while its field is null and then hands out
 * the same list; assigning a list replaces it, and assigning null makes the next read load again.
 * ActiveVenueID picks the venue and ActiveVenue builds it. Shared-table names, month rates,
 * deposits and currency text all read that venue. The web-service proxies are built once from
 * Interfaces.CRSAddress.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using Newtonsoft.Json;
using SBase;
using static BelraBex.Structs;

namespace BelraBex
{
    /// <summary>
    /// The server's cache of the venue, its setup lists and lookups. Every list is read from the
    /// database through its own class on the first read and kept; setting a list to null makes the
    /// next read load it again. Setting a list replaces the cached copy and writes nothing.
    /// GarletorCache is the same class.
    /// </summary>
    public static partial class SdlCache
    {
        #region Constants

        public const int DefaultScaleProductID = 1000;

        /// <summary>
        /// The IDs of the fixed reservation statuses, types, payment and expense types that the
        /// reports put into their SQL. A foreign-currency payout takes the payment type ID that
        /// PaymentTypeConsts leaves unused (21).
        /// </summary>
        public static class myIDs
        {
            /// <summary>
            /// Each constant is the int value of an Enums member, so SQL built from these follows
            /// Enums when it changes; PayTypeFOREXPAYOUT is the one literal.
            /// </summary>
            public const int ResStatusProvis = (int)Enums.ReservationStatusConsts.Provisional;
            public const int ResStatusConfirm = (int)Enums.ReservationStatusConsts.Confirmed;
            public const int ResStatusInhouse = (int)Enums.ReservationStatusConsts.InHouse;
            public const int ResStatusCheckedOut = (int)Enums.ReservationStatusConsts.CheckedOut;
            public const int ResStatusActiveOut = (int)Enums.ReservationStatusConsts.ActiveOut;
            public const int ResStatusBlocked = (int)Enums.ReservationStatusConsts.Blocked;
            public const int ResTypeCOMP = (int)Enums.ReservationTypes.Complimentary;
            public const int PayTypeCASH = (int)Enums.PaymentTypeConsts.Cash;
            public const int PayTypeCREDIT = (int)Enums.PaymentTypeConsts.CreditCard;
            public const int PayTypeEFT = (int)Enums.PaymentTypeConsts.BankTransfer;
            public const int PayTypeFOREX = (int)Enums.PaymentTypeConsts.ForexCash;
            public const int PayTypeFOREXPAYOUT = 21;
            public const int PayTypeCHANGE = (int)Enums.PaymentTypeConsts.Change;
            public const int ExpTypeGENDISC = (int)Enums.ExpenseTypeConsts.Discount;
            public const int ExpTypeTRADEDISC = (int)Enums.ExpenseTypeConsts.Promotions;
        }

        /// <summary>
        /// Expense type IDs of the cash-up; they follow Enums.ExpenseTypeConsts.
        /// </summary>
        public enum ExpenseTypeConsts
        {
            Transfer = (int)Enums.ExpenseType.Transfer,
            Gratuities = (int)Enums.ExpenseTypeConsts.GratuityDebit,
            EmployeeCommissionPos = (int)Enums.ExpenseTypeConsts.EmployeeCommissionPos,
            EmployeeCommissionRes = (int)Enums.ExpenseTypeConsts.EmployeeCommissionRes,
            EmployeeCommissionConf = (int)Enums.ExpenseTypeConsts.EmployeeCommissionConf
        }

        /// <summary>
        /// Payment type IDs of the cash-up: cards are the credit and debit card types, and the
        /// account types move money between folios (a transfer to a folio, to another debtor or
        /// to a master account). The last two take IDs that PaymentTypeConsts leaves unused.
        /// </summary>
        public enum PaymentTypeConsts
        {
            /// <summary>
            /// TransactionalAccount and Corp_Account share one value, so a value read back converts
            /// to a single name and a switch can list only one of them as a case.
            /// </summary>
            Cash = (int)Enums.PaymentTypeConsts.Cash,
            CreditCards = (int)Enums.PaymentTypeConsts.CreditCard,
            Washington = (int)Enums.PaymentTypeConsts.DebitCard,
            TransactionalAccount = (int)Enums.PaymentTypeConsts.Transfer,
            Corp_Account = (int)Enums.PaymentTypeConsts.Transfer,
            InterDebtorAccount = 10,
            MasterAccount = 11,
            PayOut = (int)Enums.PaymentTypeConsts.PayOut
        }

        /// <summary>
        /// SdlProductTypes.ProductTypeType of the products an employee earns commission on.
        /// </summary>
        public enum ProductTypeConsts
        {
            Product = (int)Enums.ProductTypeTypes.IsAccommodation,
            Venue = (int)Enums.ProductTypeTypes.IsConference
        }

        public enum RateType
        {
            /// <summary>
            /// Mirrors Enums.RateTypeConsts value for value, so a cast between the two enums keeps
            /// its meaning.
            /// </summary>
            PerUnit = (int)Enums.RateTypeConsts.perUnit,
            PerPerson = (int)Enums.RateTypeConsts.perPerson,
            Sliding = (int)Enums.RateTypeConsts.Sliding
        }

        /// <summary>
        /// SdlProducts.MeasurementTypeID as stored: a unit, a liquid (volume in ml) or a weight
        /// (in mg).
        /// </summary>
        public enum DBMeasurementType
        {
            Unit = (int)Enums.MeasurementTypes.Unit,
            Liquid = (int)Enums.MeasurementTypes.Volume,
            Weight = (int)Enums.MeasurementTypes.Weight
        }

        /// <summary>
        /// The terminal number that the server's own postings carry for one application.
        /// </summary>
        public struct TerminalInfo
        {
            /// <summary>
            /// Filled by GetTerminalInfo, where TerminalNo falls back to the application type's
            /// name when the terminal has no number.
            /// </summary>
            public int POSTerminalID;
            public string TerminalNo;
            public string TerminalName;
        }

        /// <summary>
        /// An open socket to a card terminal (payment device).
        /// </summary>
        public class SocketConnection
        {
            /// <summary>
            /// Handler is replaced by RestartSocketConection, which reconnects to HostName and
            /// Port; DeviceID is not read in this class.
            /// </summary>
            public int DeviceID;
            public string HostName;
            public int Port;
            public Socket Handler;
        }

        #endregion

        #region Private members

        /// <summary>
        /// -1 marks the venue as not yet chosen; ActiveVenueID treats any value of zero or below
        /// the same way and queries SdVenues.
        /// </summary>
        private static int mActiveVenueID = -1;
        /// <summary>
        /// Cleared whenever ActiveVenueID is set, so the next ActiveVenue read builds the venue for
        /// the new ID.
        /// </summary>
        private static SdlVenueInfo mActiveVenue = null;
        private static List<SdlVenueInfo> mVenues = null;
        private static GarletorInterfaces mInterfaces = null;
        private static BelraBex.PMS2WEB.PMS2WEB mPMS2WEB = null;
        private static GuestAPI mGuestAPI = null;
        private static global::CurrencyCodes.CurrencyCodes mCurrencyCodes = null;

        /// <summary>
        /// Each of these fields stays null until its property is first read; here null means "load
        /// on the next read", not "empty".
        /// </summary>
        private static List<SdhProduct> mProducts = null;
        private static List<SdhProductType> mProductTypes = null;
        private static List<SdhRateName> mRateNames = null;
        private static List<SdlUser> mUsers = null;
        private static List<SubCategory> mSubCategories = null;
        /// <summary>
        /// Created up front, unlike the other lists, because SocketConnections has no loader and
        /// returns this field as it is.
        /// </summary>
        private static List<SocketConnection> mSocketConnections = new List<SocketConnection>();
        private static List<SdhCurrency> mCurrencies = null;
        private static List<AccountsStruct> mAccounts = null;
        private static List<TaxInfo> mTaxes = null;
        private static List<SdlExpenseType> mExpenseTypes = null;
        private static SdhInvoiceLayout mInvoiceLayout = null;
        private static List<SdhProductStatus> mProductStatuses = null;
        private static List<Table> mTables = null;
        private static List<ProductWeight> mProductWeights = null;
        private static List<ProductVolume> mProductVolumes = null;
        private static List<LevyInfo> mLevies = null;
        private static List<AppSecurityInfo> mAppSecurities = null;
        private static List<SdlPaymentType> mPaymentTypes = null;
        private static List<SdlReservationTextThree> mReservationText3s = null;
        private static List<SdlMarketCategory> mMarketCategories = null;
        private static List<SellingOptions> mSellingOptions = null;
        private static List<SdlReferal> mReferals = null;
        private static List<SdlMealCategory> mMealCategories = null;
        private static List<SdlContactText1> mContactText1s = null;
        private static List<SdlContactText2> mContactText2s = null;
        private static List<SdlReservationStatus> mReservationStatuses = null;
        private static List<SdhTerminal> mTerminals = null;
        private static List<SdlCountry> mCountries = null;
        private static List<SdlCashDenominations> mCashDenominations = null;
        private static List<StorageArea> mStorageAreas = null;
        private static List<SdlReservationType> mResTypes = null;
        private static List<SdlPaymentDevices> mPaymentDevices = null;
        private static List<SalesDepartment> mSalesDepartments = null;
        private static List<SdlReservationReason> mReservationReasons = null;
        private static List<PredefinedTable> mPredefinedTables = null;
        private static List<SdlContactType> mContactTypes = null;
        private static List<GarletorAccountType> mAccountTypes = null;
        private static SdlLookupList mLookupTitles = null;
        private static SdlLookupList mLookupTitlesActive = null;
        private static SdlLookupList mLookupPOSRevenueIDs = null;
        private static SdlLookupList mLookupRelationshipTypes = null;

        #endregion

        #region Venue

        /// <summary>
        /// The venue this server runs for. A host may set it before first use; otherwise it is the
        /// lowest VenueID above zero in SdVenues.
        /// </summary>
        public static int ActiveVenueID
        {
            get
            {
                // The query runs while the ID is zero or below, including the starting -1. MIN
                // returns one row even when no venue matches, holding NULL, so whether the next
                // read queries again depends on the ID SQLGetId makes of that row.
                if (mActiveVenueID <= 0)
                {
                    using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
                    {
                        lDB.CreateCommand("SELECT MIN(VenueID) FROM SdVenues WHERE VenueID>0", null);
                        using (DbDataReader lReader = lDB.ExecuteReader())
                        {
                            if (lReader.Read())
                            {
                                mActiveVenueID = lDB.SQLGetId(lReader, 0);
                            }
                        }
                    }
                }
                return mActiveVenueID;
            }
            set
            {
                // Setting the ID drops only the cached venue; the lists, lookups and proxies
                // loaded for the previous venue stay until each is set to null.
                mActiveVenueID = value;
                mActiveVenue = null;
            }
        }

        /// <summary>
        /// The cached venue, loaded on the first read. A venue that saves itself puts itself here.
        /// </summary>
        public static SdlVenueInfo ActiveVenue
        {
            get
            {
                if (mActiveVenue == null)
                {
                    // Loads through ActiveVenueFromDB, which builds a new SdlVenueInfo from
                    // ActiveVenueID, so the first ActiveVenue read may also run the venue ID
                    // query.
                    mActiveVenue = ActiveVenueFromDB;
                }
                return mActiveVenue;
            }
            // Assigning null is allowed and makes the next read load the venue again.
            set { mActiveVenue = value; }
        }

        /// <summary>
        /// The active venue read from the database on every call; the cached copy is not changed.
        /// </summary>
        public static SdlVenueInfo ActiveVenueFromDB
        {
            get { return new SdlVenueInfo(ActiveVenueID); }
        }

        /// <summary>
        /// Separate from ActiveVenue: the active venue is built on its own and is not looked up in
        /// this list.
        /// </summary>
        public static List<SdlVenueInfo> Venues
        {
            get
            {
                if (mVenues == null)
                    mVenues = SdlVenues.LoadAll();
                return mVenues;
            }
            set { mVenues = value; }
        }

        /// <summary>
        /// PMS2WEB, GuestAPI and the banking URLs read CRSAddress from here; assigning new
        /// interfaces does not rebuild proxies that were already created.
        /// </summary>
        public static GarletorInterfaces Interfaces
        {
            get
            {
                if (mInterfaces == null)
                    mInterfaces = GarletorInterfaces.Load();
                return mInterfaces;
            }
            set { mInterfaces = value; }
        }

        /// <summary>
        /// Contact, account and their lookup tables live in the shared contacts database when the
        /// venue shares one. A name that contains one of these counts as shared.
        /// </summary>
        public static bool IsSharedTable(string pTableName)
        {
            // These are substring tests, not equality, so a bracketed name such as "[SdContacts]"
            // still counts, as does any longer name that contains one of these. A null name throws
            // on the first Contains.
            return pTableName.Contains("SdContacts") || pTableName.Contains("SdAccounts") ||
                   pTableName.Contains("SdlTitles") || pTableName.Contains("SdlCCardTypes") ||
                   pTableName.Contains("SdlContactText1s") || pTableName.Contains("SdlContactText2s") ||
                   pTableName.Contains("SdlRelationshipTypes") || pTableName.Contains("SdlLanguages") ||
                   pTableName.Contains("SdlBankAccountTypes") || pTableName.Contains("SdlEthnicities") ||
                   pTableName.Contains("SdlReligions") || pTableName.Contains("SlStatus") ||
                   pTableName.Contains("SlCountries") || pTableName.Contains("SdlProfileClasses") ||
                   pTableName.Contains("SxContactProfileInstance") || pTableName.Contains("SdlProfileInstances");
        }

        /// <summary>
        /// "[ContactDB].[dbo].[table]" for a shared table when the venue keeps its contacts in a
        /// shared database, else the table name as given.
        /// </summary>
        public static string GetSharedTableName(string pTableName)
        {
            // IsSharedTable runs first, so a name that is not shared never forces ActiveVenue to
            // load. Example: "SdlTitles" with a contact database named Contacts gives
            // "[Contacts].[dbo].[SdlTitles]".
            if (IsSharedTable(pTableName) && ActiveVenue != null && ActiveVenue.ShareContactDatabase())
            {
                return "[" + ActiveVenue.ContactDatabaseName + "].[dbo].[" + pTableName + "]";
            }
            return pTableName;
        }

        /// <summary>
        /// Optional columns of the contact and account tables are part of this server's schema, so
        /// the column text is used as given; the readers count on its ordinal.
        /// </summary>
        public static string GetFieldName(string pFieldName)
        {
            return pFieldName;
        }

        /// <summary>
        /// The CRS sync setting can be overridden by a file CRSActive.txt beside the program that
        /// holds "1"/"true" (on) or "0"/"false" (off).
        /// </summary>
        public static void CheckCRSActiveFile(ref bool pState)
        {
            // The file is looked for in the application base directory, not in the current working
            // directory.
            string lFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CRSActive.txt");
            if (File.Exists(lFile))
            {
                // Trim drops a trailing newline, so a file saved with one line still matches. Any
                // other content, such as "yes", leaves pState as the caller passed it.
                string lValue = File.ReadAllText(lFile).Trim().ToLower();
                if (lValue == "1" || lValue == "true")
                    pState = true;
                else if (lValue == "0" || lValue == "false")
                    pState = false;
            }
        }

        #endregion

        #region Web services

        /// <summary>
        /// The CRS web service, at the address of the venue's interface settings, signed in with
        /// the service's header as the client does.
        /// </summary>
        public static BelraBex.PMS2WEB.PMS2WEB PMS2WEB
        {
            get
            {
                // Built once on the first read. The URL is taken from Interfaces.CRSAddress at
                // that moment, so a changed address takes effect only after PMS2WEB is set to
                // null.
                if (mPMS2WEB == null)
                {
                    mPMS2WEB = new BelraBex.PMS2WEB.PMS2WEB();
                    BelraBex.PMS2WEB.AuthenticationHeader lHeader = new BelraBex.PMS2WEB.AuthenticationHeader();
                    lHeader.UserID = 1234;
                    lHeader.Password = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("1234"));
                    // The header set here goes with every call made through this proxy instance.
                    mPMS2WEB.AuthenticationHeaderValue = lHeader;
                    mPMS2WEB.Url = Interfaces.CRSAddress;
                }
                return mPMS2WEB;
            }
            set { mPMS2WEB = value; }
        }

        /// <summary>
        /// The guest registration web service; it sits beside the CRS service.
        /// </summary>
        public static GuestAPI GuestAPI
        {
            get
            {
                if (mGuestAPI == null)
                {
                    mGuestAPI = new GuestAPI();
                    // Replace is case-sensitive: unless the address holds "pms2web.asmx" in
                    // exactly this case, the URL stays the CRS address itself.
                    mGuestAPI.Url = Interfaces.CRSAddress.Replace("pms2web.asmx", "GuestAPI.asmx");
                }
                return mGuestAPI;
            }
            set { mGuestAPI = value; }
        }

        /// <summary>
        /// The payment gateway's pay form. A CRS address of a debug or development service uses
        /// the debug gateway.
        /// </summary>
        public static string GetBankingGETUrl()
        {
            // Lower-casing first makes both tests case-insensitive. Any address that contains
            // "dev" anywhere, not only as a separate word, selects the debug form.
            string lCRSAddress = Interfaces.CRSAddress.ToLower();
            if (lCRSAddress.Contains("debug") || lCRSAddress.Contains("dev"))
            {
                return "https://internal.vendor.example/PaymentPortalDebug/Gateway/PayForm";
            }
            return "https://services.vendor.example/PaymentPortal/Gateway/PayForm";
        }

        public static string GetBankingRefundUrl()
        {
            // Derived from the pay form URL, so it follows the same debug or live choice; the
            // "/PayForm" part of either address becomes "/Refund".
            return GetBankingGETUrl().Replace("/PayForm", "/Refund");
        }

        public static string ConvertJsonToString(object pValue)
        {
            // Output is compact and leaves out null members: an object whose Name is null and Id
            // is 3 becomes {"Id":3}. A null pValue gives the text null.
            JsonSerializerSettings lJSONSettings = new JsonSerializerSettings();
            lJSONSettings.Formatting = Formatting.None;
            lJSONSettings.NullValueHandling = NullValueHandling.Ignore;
            return JsonConvert.SerializeObject(pValue, lJSONSettings);
        }

        /// <summary>
        /// Channels whose bookings come from an online travel agent or channel manager.
        /// </summary>
        public static bool IsOnlineChannel(int pChannelID)
        {
            // IDs of zero or below are never online. Any other value is cast to Enums.ChannelID,
            // and a value not listed below falls through to false, including one that no enum
            // member names.
            if (pChannelID <= 0) { return false; }
            switch ((Enums.ChannelID)pChannelID)
            {
                case Enums.ChannelID.eRes:
                case Enums.ChannelID.In1:
                case Enums.ChannelID.Staah:
                case Enums.ChannelID.BookingCom:
                case Enums.ChannelID.JalvaNix:
                case Enums.ChannelID.NBridge:
                case Enums.ChannelID.Expedia:
                case Enums.ChannelID.Agoda:
                case Enums.ChannelID.Sabre:
                case Enums.ChannelID.TripAdvisor:
                case Enums.ChannelID.TravelBook:
                case Enums.ChannelID.HostelWorld:
                case Enums.ChannelID.Tourvest:
                case Enums.ChannelID.AirBNB:
                case Enums.ChannelID.Su:
                case Enums.ChannelID.MyAllocator: return true;
            }
            return false;
        }

        /// <summary>
        /// Bookings from a CRS channel are locked until the arrival day. Web references starting
        /// with "S-" and the direct channels stay editable.
        /// </summary>
        public static bool IsLockedByCRS(SdhReservation pRes)
        {
            // WebResNumber is read only when ChannelID is above zero, and it must then be non-null
            // because StartsWith is called on it directly.
            if (pRes.ChannelID > 0 && !pRes.WebResNumber.StartsWith("S-"))
            {
                // The listed channel IDs are never locked, whatever the arrival date.
                switch (pRes.ChannelID)
                {
                    case 1:
                    case 11:
                    case 12:
                    case 42:
                    case 52:
                    case 73:
                    case 76:
                    case 84:
                    case 156:
                    case 157:
                    case 293:
                    case 492:
                    case 493:
                    case 494:
                    case 495:
                    case 512:
                    case 545:
                    case 548:
                        return false;
                }
                // Compares dates only: arrival tomorrow or later is locked, and arrival today or
                // earlier is not. Example: channel 5 with arrival tomorrow returns true, and the
                // same booking on its arrival day returns false.
                return pRes.DateArrival.Date > DateTime.Today.Date;
            }
            return false;
        }

        #endregion

        #region Machines

        public static bool IsLordaliaDevelopmentPC()
        {
            // ToUpper makes the match case-insensitive. The machine name is compared whole, so a
            // name with an extra suffix does not match.
            switch (Environment.MachineName.ToUpper())
            {
                case "DEV01-PC":
                case "DEV01-LAPTOP":
                case "DEV02-PC":
                case "DEV02-LAPTOP":
                case "DEV03-PC":
                case "DEV03-LAPTOP":
                case "DEV04-PC":
                case "DEV05-PC":
                case "DEV06-PC":
                case "DEV07-PC":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This method and IsSemperDevelopmentPC below both return the result of
        /// IsLordaliaDevelopmentPC unchanged.
        /// </summary>
        public static bool IsLordaliaPC()
        {
            return IsLordaliaDevelopmentPC();
        }

        public static bool IsSemperDevelopmentPC()
        {
            return IsLordaliaDevelopmentPC();
        }

        #endregion

        #region Users

        /// <summary>
        /// The user helpers below call SdlUsers directly rather than searching this list here.
        /// </summary>
        public static List<SdlUser> Users
        {
            get
            {
                if (mUsers == null)
                    mUsers = SdlUsers.LoadAll();
                return mUsers;
            }
            set { mUsers = value; }
        }

        public static SdlUser GetUserFromUserID(int pUserID)
        {
            return SdlUsers.getUserFromUserID(pUserID);
        }

        public static string GetUserFirstLastName(int pUserID)
        {
            return SdlUsers.getUserFirstLastName(pUserID);
        }

        public static string UserDisplayName(int pUserID)
        {
            // Gives "" whenever SdlUsers returns null for the ID.
            return UserDisplayName(GetUserFromUserID(pUserID));
        }

        public static string UserDisplayName(SdlUser pUser)
        {
            return pUser == null ? "" : pUser.FullName;
        }

        public static bool UserMayExecute(int pUserID, int pSecurityID)
        {
            // Passes straight to SdhUserSecurity. The security IDs are constants such as those in
            // SdlAuthority, for example 405 for the survey process.
            return SdhUserSecurity.UserMayExecute(pUserID, pSecurityID);
        }

        /// <summary>
        /// UserMayExecute above does not read this cached list here; it goes through
        /// SdhUserSecurity itself.
        /// </summary>
        public static List<AppSecurityInfo> AppSecurities
        {
            get
            {
                if (mAppSecurities == null)
                    mAppSecurities = SdhUserSecurity.LoadAll();
                return mAppSecurities;
            }
            set { mAppSecurities = value; }
        }

        #endregion

        #region Accounts and contacts

        public static List<AccountsStruct> Accounts
        {
            get
            {
                if (mAccounts == null)
                    mAccounts = GarletorAccount.GetAccountsStruct("");
                return mAccounts;
            }
            set { mAccounts = value; }
        }

        public static string GetAccountName(int pAccountID)
        {
            return GarletorAccount.GetName(pAccountID);
        }

        public static float GetAccountDepositPercentage(int pAccountID)
        {
            return GarletorAccount.getDepositPercentage(pAccountID);
        }

        public static List<GarletorAccountType> LuAccountTypes
        {
            get
            {
                if (mAccountTypes == null)
                    mAccountTypes = GarletorAccountTypes.LoadAll();
                return mAccountTypes;
            }
            set { mAccountTypes = value; }
        }

        public static List<SdlContactType> LuContactTypes
        {
            get
            {
                if (mContactTypes == null)
                    mContactTypes = SdlContactTypes.LoadAll();
                return mContactTypes;
            }
            set { mContactTypes = value; }
        }

        /// <summary>
        /// "Lastname Firstname", the form the contact lists show.
        /// </summary>
        public static string ContactDisplayName(SdlContact pContact)
        {
            // Trim removes the joining space when one part is empty, so a last name alone comes
            // back without a trailing space. Two empty names give "".
            if (pContact == null)
                return "";
            return (pContact.Lastname + " " + pContact.Firstname).Trim();
        }

        /// <summary>
        /// The reservation's main contact, or its booking contact read from the database when the
        /// reservation carries no contact list.
        /// </summary>
        public static SdlContact GetReservationMainContact(SdhReservation pRes)
        {
            // GetMainContact is tried first, and the contact is loaded by pRes.ContactID only when
            // that returns null. pRes itself must not be null.
            SdlContact lContact = pRes.GetMainContact();
            if (lContact == null)
                lContact = SdlContact.getContact(pRes.ContactID);
            return lContact;
        }

        public static List<SdlContactText1> ContactText1s
        {
            get
            {
                if (mContactText1s == null)
                    mContactText1s = SdlContactText1s.LoadAll();
                return mContactText1s;
            }
            set { mContactText1s = value; }
        }

        public static List<SdlContactText2> ContactText2s
        {
            get
            {
                if (mContactText2s == null)
                    mContactText2s = SdlContactText2s.LoadAll();
                return mContactText2s;
            }
            set { mContactText2s = value; }
        }

        public static List<SdlCountry> Countries
        {
            get
            {
                if (mCountries == null)
                    mCountries = SdlCountries.LoadAll();
                return mCountries;
            }
            set { mCountries = value; }
        }

        public static string GetCountryString(int pCountryID)
        {
            return SdlCountries.getName(pCountryID);
        }

        /// <summary>
        /// The country with this name; the first country when none matches.
        /// </summary>
        public static SdlCountry CountryGet(string pName)
        {
            // Starting from the first country means an unmatched name still returns a country,
            // while an empty list returns null. The match is exact and case-sensitive, and the
            // first of any duplicate names wins.
            SdlCountry lCountry = Countries.Count > 0 ? Countries[0] : null;
            foreach (SdlCountry lTmpCountry in Countries)
            {
                if (lTmpCountry.Name == pName)
                {
                    lCountry = lTmpCountry;
                    break;
                }
            }
            return lCountry;
        }

        #endregion

        #region Lookups

        public static SdlLookupList LuLookupTitles
        {
            get
            {
                // The table name is resolved when the lookup is first built, so a later change of
                // venue or contact database takes effect only after LuLookupTitles is set to null.
                if (mLookupTitles == null)
                    mLookupTitles = new SdlLookupList(GetSharedTableName("SdlTitles"), "TitleID", "Name", "", "ORDER BY Name");
                return mLookupTitles;
            }
            set { mLookupTitles = value; }
        }

        public static SdlLookupList LuLookupTitlesActive
        {
            get
            {
                // Reads the same table as LuLookupTitles, filtered on IsActive. The two are cached
                // separately, so clearing one does not refresh the other.
                if (mLookupTitlesActive == null)
                    mLookupTitlesActive = new SdlLookupList(GetSharedTableName("SdlTitles"), "TitleID", "Name", "WHERE IsActive=" + DatabaseHandler.SQLBoolean(true), "ORDER BY Name");
                return mLookupTitlesActive;
            }
            set { mLookupTitlesActive = value; }
        }

        public static SdlLookupList LuLookupPOSRevenueIDs
        {
            get
            {
                // SdlPOSRevenueCentres is passed without GetSharedTableName, so it is read from
                // the venue's own database.
                if (mLookupPOSRevenueIDs == null)
                    mLookupPOSRevenueIDs = new SdlLookupList("SdlPOSRevenueCentres", "POSRevenueID", "Name", "", "ORDER BY Name");
                return mLookupPOSRevenueIDs;
            }
            set { mLookupPOSRevenueIDs = value; }
        }

        public static SdlLookupList LuLookupRelationshipTypes
        {
            get
            {
                if (mLookupRelationshipTypes == null)
                    mLookupRelationshipTypes = new SdlLookupList(GetSharedTableName("SdlRelationshipTypes"), "RelationshipTypeID", "Name", "", "ORDER BY Name");
                return mLookupRelationshipTypes;
            }
            set { mLookupRelationshipTypes = value; }
        }

        /// <summary>
        /// The name of the lookup entry with this ID, or "" when there is none.
        /// </summary>
        public static string Search(int pID, List<SdlLookupElement> pList)
        {
            // Returns the first element with a matching ID. A null list and a missing ID both give
            // "", so the caller cannot tell them apart.
            if (pList != null)
            {
                foreach (SdlLookupElement lElement in pList)
                {
                    if (lElement.ID == pID)
                        return lElement.name;
                }
            }
            return "";
        }

        public static List<SdlReservationTextThree> ReservationText3s
        {
            get
            {
                if (mReservationText3s == null)
                    mReservationText3s = SdlReservationTextThrees.LoadAll();
                return mReservationText3s;
            }
            set { mReservationText3s = value; }
        }

        public static List<SdlMarketCategory> MarketCategories
        {
            get
            {
                if (mMarketCategories == null)
                    mMarketCategories = SdlMarketCategories.LoadAll();
                return mMarketCategories;
            }
            set { mMarketCategories = value; }
        }

        public static List<SdlReferal> Referals
        {
            get
            {
                if (mReferals == null)
                    mReferals = SdlReferals.LoadAll();
                return mReferals;
            }
            set { mReferals = value; }
        }

        public static List<SdlReservationReason> ReservationReasons
        {
            get
            {
                if (mReservationReasons == null)
                    mReservationReasons = SdlReservationReasons.LoadAll();
                return mReservationReasons;
            }
            set { mReservationReasons = value; }
        }

        public static List<SdlReservationStatus> ReservationStatuses
        {
            get
            {
                if (mReservationStatuses == null)
                    mReservationStatuses = SdlReservationStatuses.LoadAll();
                return mReservationStatuses;
            }
            set { mReservationStatuses = value; }
        }

        public static SdlReservationStatus GetReservationStatus(int pResStatID)
        {
            // A negative ID skips the search and gives null, while zero is searched like any other
            // ID. Reading ReservationStatuses loads the list if needed.
            if (ReservationStatuses != null && pResStatID >= 0)
            {
                foreach (SdlReservationStatus lStatus in ReservationStatuses)
                {
                    if (lStatus.ReservationStatusID == pResStatID)
                        return lStatus;
                }
            }
            return null;
        }

        public static List<SdlReservationType> ResTypes
        {
            get
            {
                if (mResTypes == null)
                    mResTypes = SdlReservationTypes.LoadAll();
                return mResTypes;
            }
            set { mResTypes = value; }
        }

        public static List<SdlMealCategory> MealCategories
        {
            get
            {
                if (mMealCategories == null)
                    mMealCategories = SdlMealCategories.LoadAll();
                return mMealCategories;
            }
            set { mMealCategories = value; }
        }

        public static List<SdlCashDenominations> CashDenominations
        {
            get
            {
                if (mCashDenominations == null)
                    mCashDenominations = SdlCashDenominations.load(string.Empty);
                return mCashDenominations;
            }
            set { mCashDenominations = value; }
        }

        public static List<Table> Tables
        {
            get
            {
                if (mTables == null)
                    mTables = BelraBex.Tables.LoadAll();
                return mTables;
            }
            set { mTables = value; }
        }

        public static SdhInvoiceLayout InvoiceLayout
        {
            get
            {
                if (mInvoiceLayout == null)
                {
                    // The field is set before LoadAll runs. If LoadAll throws, later reads return
                    // this partly loaded object instead of trying again.
                    mInvoiceLayout = new SdhInvoiceLayout();
                    mInvoiceLayout.LoadAll();
                }
                return mInvoiceLayout;
            }
            set { mInvoiceLayout = value; }
        }

        #endregion

        #region Products

        public static List<SdhProduct> Products
        {
            get
            {
                if (mProducts == null)
                    mProducts = SdhProducts.LoadAll();
                return mProducts;
            }
            set { mProducts = value; }
        }

        public static List<SdhProductType> ProductTypes
        {
            get
            {
                if (mProductTypes == null)
                    mProductTypes = SdhProductTypes.LoadAll();
                return mProductTypes;
            }
            set { mProductTypes = value; }
        }

        public static List<SdhProductStatus> ProductStatuses
        {
            get
            {
                if (mProductStatuses == null)
                    mProductStatuses = SdhProductStatuses.LoadAll(false);
                return mProductStatuses;
            }
            set { mProductStatuses = value; }
        }

        public static List<SubCategory> SubCategories
        {
            get
            {
                if (mSubCategories == null)
                    mSubCategories = BelraBex.SubCategories.LoadAll();
                return mSubCategories;
            }
            set { mSubCategories = value; }
        }

        public static List<StorageArea> StorageAreas
        {
            get
            {
                if (mStorageAreas == null)
                    mStorageAreas = BelraBex.StorageAreas.LoadAll();
                return mStorageAreas;
            }
            set { mStorageAreas = value; }
        }

        public static List<SellingOptions> SellingOptions
        {
            get
            {
                if (mSellingOptions == null)
                    mSellingOptions = BelraBex.SellingOptions.LoadAll();
                return mSellingOptions;
            }
            set { mSellingOptions = value; }
        }

        public static List<SalesDepartment> SalesDepartments
        {
            get
            {
                if (mSalesDepartments == null)
                    mSalesDepartments = BelraBex.SalesDepartments.LoadAll();
                return mSalesDepartments;
            }
            set { mSalesDepartments = value; }
        }

        public static List<PredefinedTable> PredefinedTables
        {
            get
            {
                if (mPredefinedTables == null)
                    mPredefinedTables = BelraBex.PredefinedTables.LoadAll();
                return mPredefinedTables;
            }
            set { mPredefinedTables = value; }
        }

        /// <summary>
        /// IsCategoryAndStorageLinkedToTerminal reads this list, while GetTerminalInfo loads its
        /// terminal separately through SdhTerminals.Load.
        /// </summary>
        public static List<SdhTerminal> Terminals
        {
            get
            {
                if (mTerminals == null)
                    mTerminals = SdhTerminals.LoadAll();
                return mTerminals;
            }
            set { mTerminals = value; }
        }

        /// <summary>
        /// GetProductMeasurementString reads this list to name a sales size by its amount in mg.
        /// </summary>
        public static List<ProductWeight> ProductWeights
        {
            get
            {
                if (mProductWeights == null)
                    mProductWeights = ProductWeight.LoadAll();
                return mProductWeights;
            }
            set { mProductWeights = value; }
        }

        /// <summary>
        /// GetProductMeasurementString reads this list to name a sales size by its amount in ml.
        /// </summary>
        public static List<ProductVolume> ProductVolumes
        {
            get
            {
                if (mProductVolumes == null)
                    mProductVolumes = ProductVolume.LoadAll();
                return mProductVolumes;
            }
            set { mProductVolumes = value; }
        }

        /// <summary>
        /// The single-product helpers from here on pass to SdhProducts or SdhProductTypes and do
        /// not search the cached Products list.
        /// </summary>
        public static SdhProduct GetProduct(int pProductID)
        {
            return SdhProducts.GetProduct(pProductID);
        }

        public static int GetProductID(string pName)
        {
            return SdhProducts.GetProductID(pName);
        }

        /// <summary>
        /// Lookups by product type ID go to SdhProductTypes, and lookups by product ID go to
        /// SdhProducts.
        /// </summary>
        public static SdhProductType GetProductType(int pProductTypeID)
        {
            return SdhProductTypes.getProductType(pProductTypeID);
        }

        public static int GetProductTypeID(int pProductID)
        {
            return SdhProducts.GetProductTypeID(pProductID);
        }

        /// <summary>
        /// Makes the same call as GetProductTypeID, under a lowercase name.
        /// </summary>
        public static int getProductTypeID(int pProductID)
        {
            return SdhProducts.GetProductTypeID(pProductID);
        }

        public static string GetProductTypeDescription(int pProductTypeID)
        {
            return SdhProductTypes.getDescription(pProductTypeID);
        }

        public static string GetProductTypeNameFromProductTypeID(int pProductTypeID)
        {
            return SdhProductTypes.getName(pProductTypeID);
        }

        public static string GetProductTypeNameFromProductID(int pProductID)
        {
            return SdhProducts.GetProductTypeName(pProductID);
        }

        public static int GetMaxPax(int pProductTypeID)
        {
            return SdhProductTypes.getMaxPax(pProductTypeID);
        }

        public static int GetFirstAvailableRoom(int pProductTypeID, DateTime pArrival, DateTime pDeparture)
        {
            return SdhProducts.GetFirstAvailRoom(pProductTypeID, pArrival, pDeparture);
        }

        /// <summary>
        /// The classification tests below all pass to SdhProducts. The Type variants take a product
        /// type ID, and the others take a product ID.
        /// </summary>
        public static bool IsAccommodation(int pProductID)
        {
            return SdhProducts.IsAccommodation(pProductID);
        }

        public static bool IsNonAccommodation(int pProductID)
        {
            return SdhProducts.IsNonAccommodation(pProductID);
        }

        public static bool IsConference(int pProductID)
        {
            return SdhProducts.IsConference(pProductID);
        }

        public static bool IsTypeAccommodation(int pProductTypeID)
        {
            return SdhProducts.IsTypeAccommodation(pProductTypeID);
        }

        public static bool IsTypeNonAccommodation(int pProductTypeID)
        {
            return SdhProducts.IsTypeNonAccommodation(pProductTypeID);
        }

        /// <summary>
        /// A product counts as a general expense when it is not a stock item; a small product
        /// takes this from its master product. Unknown products are not.
        /// </summary>
        public static bool IsGeneralExpense(int pProductID)
        {
            // An ID of zero or below and an unknown product are not general expenses. A small
            // product is judged by its master one level up only; the master's own master is not
            // followed.
            if (pProductID <= 0)
                return false;
            SdhProduct lProduct = GetProduct(pProductID);
            if (lProduct == null)
                return false;
            if (lProduct.IsSmallProduct)
            {
                lProduct = GetProduct(lProduct.MasterProductID);
                if (lProduct == null)
                    return false;
            }
            return !lProduct.IsStockItem;
        }

        public static SubCategory GetSubCategory(int pSubCategoryID)
        {
            // Searches the cached SubCategories list and loads it on first use. An unknown ID
            // gives null, which GetSubCategoryName turns into "".
            return SubCategories.FirstOrDefault(S => S.SubCategoryID == pSubCategoryID);
        }

        public static string GetSubCategoryName(int pSubCategoryID)
        {
            SubCategory lSubCategory = GetSubCategory(pSubCategoryID);
            return lSubCategory == null ? "" : lSubCategory.Name;
        }

        public static int getSubCategoryID(int pProductID)
        {
            return SdhProducts.GetProductSubCategory(pProductID);
        }

        public static bool IsSubCategoryNonAccommodation(int pSubCategoryID)
        {
            SubCategory lSubCategory = GetSubCategory(pSubCategoryID);
            // An unknown subcategory gives false without any type being checked.
            return lSubCategory != null && IsTypeNonAccommodation(lSubCategory.ProductTypeID);
        }

        public static string GetStorageAreaName(int pStorageAreaID)
        {
            // Searches the cached StorageAreas list; an unknown area gives "".
            StorageArea lArea = StorageAreas.FirstOrDefault(A => A.AreaID == pStorageAreaID);
            return lArea == null ? "" : lArea.Name;
        }

        /// <summary>
        /// True when a POS terminal prints the category from the storage area.
        /// </summary>
        public static bool IsCategoryAndStorageLinkedToTerminal(int pCategoryID, int pStorageAreaID)
        {
            // Both IDs must match on the same entry of one terminal's list. Terminals without a
            // list are skipped, and reading Terminals may load them.
            foreach (SdhTerminal lTerminal in Terminals)
            {
                if (lTerminal.CategoryStoragePrinterList != null &&
                    lTerminal.CategoryStoragePrinterList.Any(C => C.CategoryID == pCategoryID && C.StorageAreaID == pStorageAreaID))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The terminal the server's postings for an application carry: the POS terminal whose
        /// number is the application's name, or that name when there is no such terminal.
        /// </summary>
        public static TerminalInfo GetTerminalInfo(Enums.ShAppTypes pAppType)
        {
            // Loads the terminal by the application type's enum name and reads its fields without
            // a null check, so Load must return an object. An empty TermNo falls back to that same
            // name.
            SdhTerminal lTerminal = SdhTerminals.Load(pAppType.ToString());
            TerminalInfo lInfo = new TerminalInfo();
            lInfo.POSTerminalID = lTerminal.PosTerminalID;
            lInfo.TerminalNo = string.IsNullOrEmpty(lTerminal.TermNo) ? pAppType.ToString() : lTerminal.TermNo;
            lInfo.TerminalName = lTerminal.TermName;
            return lInfo;
        }

        public static Enums.MeasurementTypes GetProductMeasurementType(int pProductID)
        {
            SdhProduct lProduct = GetProduct(pProductID);
            // An unknown product counts as Unit. Otherwise the stored ID is cast as it is, even to
            // a value that Enums.MeasurementTypes does not name.
            return lProduct == null ? Enums.MeasurementTypes.Unit : (Enums.MeasurementTypes)lProduct.MeasurementTypeID;
        }

        /// <summary>
        /// The unit a product's smaller quantities are counted in: ml, mg or units.
        /// </summary>
        public static string GetProductMeasurementTypeString(int pProductID)
        {
            switch (GetProductMeasurementType(pProductID))
            {
                case Enums.MeasurementTypes.Volume:
                    return "ml";
                case Enums.MeasurementTypes.Weight:
                    return "mg";
                default:
                    return "Units";
            }
        }

        public static string GetProductMeasurementString(int pProductID)
        {
            SdhProduct lProduct = GetProduct(pProductID);
            // An unknown product gives "" rather than "Units".
            return lProduct == null ? "" : GetProductMeasurementString(lProduct);
        }

        /// <summary>
        /// The name of a product's sales size: Litre or KG for bulk stock, else the volume or
        /// weight whose amount is the sales quantity, else Units.
        /// </summary>
        public static string GetProductMeasurementString(SdhProduct pProduct)
        {
            // The result starts empty, so a litre or kilogram product that is not bulk and matches
            // no named size returns "" rather than "Units".
            string lMeasurement = "";
            if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Litre)
            {
                if (pProduct.IsBulkProduct)
                    return "Litre";
                // ProductVolumes is read only on this path, and is loaded on first use.
                foreach (ProductVolume lVolume in ProductVolumes)
                {
                    // The sales quantity must equal AmountInML exactly, and the first named volume
                    // with that amount wins; the weight loop below works the same way with
                    // AmountInMG.
                    if (pProduct.SalesQuantity == lVolume.AmountInML)
                        return lVolume.Name;
                }
            }
            else if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Kilogram)
            {
                if (pProduct.IsBulkProduct)
                    return "KG";
                foreach (ProductWeight lWeight in ProductWeights)
                {
                    if (pProduct.SalesQuantity == lWeight.AmountInMG)
                        return lWeight.Name;
                }
            }
            else
            {
                lMeasurement = "Units";
            }
            return lMeasurement;
        }

        /// <summary>
        /// Splits a stock balance in master units into whole master units and the rest counted in
        /// the product's smaller units. Example: 2.5 bottles of 750 ml sold in 25 ml tots give 2
        /// bottles and 15 tots. Without a smaller-unit product the balance stays and the rest is 0.
        /// </summary>
        public static void doStockProductFractionUnits(SdhProduct pProduct, ref decimal pBalance, ref decimal pSmallerUnits, ref SdhProduct pSmallProduct)
        {
            // Both outputs are reset first, so an early return never leaves values from an earlier
            // call.
            pSmallerUnits = 0;
            pSmallProduct = null;
            if (pProduct == null || pProduct.SmallUnitsProductID <= 0)
                return;
            // pSmallProduct stays set to the loaded product even when its SalesQuantity is zero or
            // below and the method returns without splitting.
            pSmallProduct = GetProduct(pProduct.SmallUnitsProductID);
            if (pSmallProduct == null || pSmallProduct.SalesQuantity <= 0)
                return;
            // Math.Truncate goes toward zero, so a negative balance gives a negative remainder:
            // -2.5 bottles of 750 ml in 25 ml tots give -2 and -15.
            decimal lWhole = Math.Truncate(pBalance);
            pSmallerUnits = (pBalance - lWhole) * pProduct.SalesQuantity / pSmallProduct.SalesQuantity;
            pBalance = lWhole;
        }

        public static ProductCalculationType.CalculationType CalculateAmountsFromPriceIncl(decimal pPriceIncl, decimal pCostPrice, decimal pTaxPercentage, bool pIsTaxable)
        {
            return ProductCalculationType.CalculateAmountsFromPriceIncl(pPriceIncl, pCostPrice, pTaxPercentage, pIsTaxable);
        }

        #endregion

        #region Rates

        /// <summary>
        /// GetRateIsPackage below searches this cached list.
        /// </summary>
        public static List<SdhRateName> RateNames
        {
            get
            {
                if (mRateNames == null)
                    mRateNames = SdhRateNames.LoadAll(false, -1);
                return mRateNames;
            }
            set { mRateNames = value; }
        }

        public static bool GetRateIsPackage(int pRateNameID)
        {
            // An unknown ID or one of zero or below counts as not a package; otherwise the first
            // rate name with the ID decides.
            if (RateNames != null && pRateNameID > 0)
            {
                foreach (SdhRateName lRateName in RateNames)
                {
                    if (lRateName.RateNameID == pRateNameID)
                        return lRateName.IsPackage;
                }
            }
            return false;
        }

        public static void AddProductMonthRates(ref SdhMonthRates pMonthRate, int pProdID)
        {
            // -1 in the type slot makes this a product row; AddProductTypeMonthRates below puts -1
            // in the product slot instead.
            addMonthRates(pProdID, -1, ref pMonthRate);
        }

        public static void AddProductTypeMonthRates(ref SdhMonthRates pMonthRate, int pProdTypeID)
        {
            addMonthRates(-1, pProdTypeID, ref pMonthRate);
        }

        /// <summary>
        /// Adds one blank row for the product (type ID -1) or the product type (product ID -1),
        /// unless the month rates already hold one. Rows with a product are matched on product.
        /// </summary>
        private static void addMonthRates(int pProdID, int pProdTypeID, ref SdhMonthRates pMonthRate)
        {
            // A null row list is created first, so the caller's SdhMonthRates ends up with a list
            // even when the method returns early.
            if (pMonthRate.mRateVals == null)
            {
                pMonthRate.mRateVals = new List<SdhMonthRates.kRateVals>();
            }
            // A row with a product is compared on product only, and a row without one on type
            // only. Example: adding type 7 while a row holds product 12 of type 7 finds no match,
            // so a type row is still added.
            foreach (SdhMonthRates.kRateVals lVals in pMonthRate.mRateVals)
            {
                if (lVals.mProductID > 0)
                {
                    if (lVals.mProductID == pProdID)
                        return;
                }
                else if (lVals.mProductTypeID > 0 && lVals.mProductTypeID == pProdTypeID)
                {
                    return;
                }
            }
            SdhMonthRates.kRateVals lRateVals = new SdhMonthRates.kRateVals();
            // -1 marks the row as not yet saved. Venue and default rate name come from the active
            // venue, and month and year from the server clock, so the new row is for the current
            // month.
            lRateVals.mMonthRateID = -1;
            lRateVals.mProductID = pProdID;
            lRateVals.mProductTypeID = pProdTypeID;
            lRateVals.mVenueID = ActiveVenue.VenueID;
            lRateVals.mMonth = DateTime.Now.Month;
            lRateVals.mYear = DateTime.Now.Year;
            lRateVals.mRateNameID = ActiveVenue.DefaultRateNameID;
            lRateVals.mIsActive = true;
            lRateVals.mIsPackage = false;
            // ChargeExtrasOn starts with a single 0, while the per-day lists start empty and are
            // filled by the loop below.
            lRateVals.mChargeExtrasOn = new List<int>() { 0 };
            lRateVals.mQuantity = new List<int>();
            lRateVals.mAdult1 = new List<decimal>();
            lRateVals.mAdult2 = new List<decimal>();
            lRateVals.mAdult3 = new List<decimal>();
            lRateVals.mAdult4 = new List<decimal>();
            lRateVals.mAdult5 = new List<decimal>();
            lRateVals.mAdult6 = new List<decimal>();
            lRateVals.mAdult7 = new List<decimal>();
            lRateVals.mAdult8 = new List<decimal>();
            lRateVals.mAdult9p = new List<decimal>();
            lRateVals.mChild1 = new List<decimal>();
            lRateVals.mChild2 = new List<decimal>();
            lRateVals.mChild3 = new List<decimal>();
            lRateVals.mUnit = new List<decimal>();
            lRateVals.mAdultpp = new List<decimal>();
            lRateVals.mChild1pp = new List<decimal>();
            lRateVals.mChild2pp = new List<decimal>();
            lRateVals.mChild3pp = new List<decimal>();
            // One entry for each possible day of a month.
            for (int j = 0; j < 31; j++)
            {
                lRateVals.mQuantity.Add(0);
                lRateVals.mAdult1.Add(decimal.Zero);
                lRateVals.mAdult2.Add(decimal.Zero);
                lRateVals.mAdult3.Add(decimal.Zero);
                lRateVals.mAdult4.Add(decimal.Zero);
                lRateVals.mAdult5.Add(decimal.Zero);
                lRateVals.mAdult6.Add(decimal.Zero);
                lRateVals.mAdult7.Add(decimal.Zero);
                lRateVals.mAdult8.Add(decimal.Zero);
                lRateVals.mAdult9p.Add(decimal.Zero);
                lRateVals.mChild1.Add(decimal.Zero);
                lRateVals.mChild2.Add(decimal.Zero);
                lRateVals.mChild3.Add(decimal.Zero);
                lRateVals.mUnit.Add(decimal.Zero);
                lRateVals.mAdultpp.Add(decimal.Zero);
                lRateVals.mChild1pp.Add(decimal.Zero);
                lRateVals.mChild2pp.Add(decimal.Zero);
                lRateVals.mChild3pp.Add(decimal.Zero);
            }
            pMonthRate.mRateVals.Add(lRateVals);
        }

        #endregion

        #region Taxes, levies, payments and expenses

        public static List<TaxInfo> Taxes
        {
            get
            {
                if (mTaxes == null)
                    mTaxes = SdhTaxes.LoadAll();
                return mTaxes;
            }
            set { mTaxes = value; }
        }

        /// <summary>
        /// Passes to SdhTaxes; the cached Taxes list is not searched here.
        /// </summary>
        public static TaxInfo GetTaxInfo(int pTaxID)
        {
            return SdhTaxes.GetTaxInfo(pTaxID);
        }

        public static int GetDefaultTaxID()
        {
            return SdhTaxes.GetDefaultTaxID();
        }

        public static string GetDefaultTaxName()
        {
            return SdhTaxes.GetDefaultTaxName();
        }

        public static List<TaxInfo> GetExpenseTaxInfos(int pExpenseTypeID)
        {
            return SdhTaxes.GetExpenseTaxInfos(pExpenseTypeID);
        }

        /// <summary>
        /// The tax in a tax-inclusive amount: 115 at 15% holds 15.
        /// </summary>
        public static decimal CalcTax(decimal pAmount, decimal pPercentage)
        {
            return SdhTransaction.CalcTax(pAmount, pPercentage);
        }

        /// <summary>
        /// The tax in an amount at the tax's own rate (no product, rate or long stay).
        /// </summary>
        public static decimal CalculateTax(decimal pAmount, int pTaxID)
        {
            // Passes -1 as the product ID and 1 as the quantity. The long-stay flag and tax label
            // that the call fills are dropped here.
            bool lIsLongStay;
            string lTaxLabel = "";
            return SdhTransaction.CalcTax(pAmount, pTaxID, -1, out lIsLongStay, ref lTaxLabel, 1);
        }

        /// <summary>
        /// The tax in a charge of a product effective on one date, without a rate.
        /// </summary>
        public static decimal CalculateTax(out bool pIsLongStay, decimal pAmount, int pTaxID, int pProductID, DateTime pDateEffective, ref string pTaxLabel, short pQuantity)
        {
            // -1 takes the place of the rate name ID.
            return SdhTransaction.CalcTax(pAmount, pTaxID, pProductID, -1, pDateEffective, out pIsLongStay, ref pTaxLabel, pQuantity);
        }

        /// <summary>
        /// The tax in a charge effective on one date; accommodation takes the long-stay rate from
        /// the booking around that date.
        /// </summary>
        public static decimal CalculateTax(out bool pIsLongStay, decimal pAmount, int pTaxID, int pProductID, DateTime pDateEffective, ref string pTaxLabel, short pQuantity, bool pNoLongStay, int pRateNameID)
        {
            // With pNoLongStay set, pDateEffective is passed as both arrival and departure, and
            // true goes in the last slot where the stay overload below forwards pNoLongStay.
            // Otherwise the single-date overload decides.
            if (pNoLongStay)
                return SdhTransaction.CalcTax(pAmount, pTaxID, pProductID, pRateNameID, pDateEffective, pDateEffective, out pIsLongStay, false, ref pTaxLabel, pQuantity, true);
            return SdhTransaction.CalcTax(pAmount, pTaxID, pProductID, pRateNameID, pDateEffective, out pIsLongStay, ref pTaxLabel, pQuantity);
        }

        /// <summary>
        /// The tax in a charge of a stay from arrival to departure.
        /// </summary>
        public static decimal CalculateTax(out bool pIsLongStay, decimal pAmount, int pTaxID, int pProductID, DateTime pDateArrival, DateTime pDateDeparture, ref string pTaxLabel, short pQuantity, bool pNoLongStay, int pRateNameID)
        {
            // The false argument is fixed, as in the single-day branch above; only pNoLongStay is
            // forwarded as the last flag.
            return SdhTransaction.CalcTax(pAmount, pTaxID, pProductID, pRateNameID, pDateArrival, pDateDeparture, out pIsLongStay, false, ref pTaxLabel, pQuantity, pNoLongStay);
        }

        public static List<LevyInfo> Levies
        {
            get
            {
                if (mLevies == null)
                    mLevies = SdhLevies.LoadAll(false);
                return mLevies;
            }
            set { mLevies = value; }
        }

        public static List<SdlPaymentType> PaymentTypes
        {
            get
            {
                if (mPaymentTypes == null)
                    mPaymentTypes = SdlPaymentTypes.LoadAll();
                return mPaymentTypes;
            }
            set { mPaymentTypes = value; }
        }

        public static List<SdlPaymentDevices> PaymentDevices
        {
            get
            {
                if (mPaymentDevices == null)
                    mPaymentDevices = SdlPaymentDevices.LoadAll();
                return mPaymentDevices;
            }
            set { mPaymentDevices = value; }
        }

        public static int GetPaymentDeviceType(int pPaymentDeviceID)
        {
            return PayBayInterface.GetPaymentDeviceType(pPaymentDeviceID);
        }

        /// <summary>
        /// GetExpensePayments below reads this cached list, while IsRefund and the description and
        /// taxable lookups go through SdlExpenseTypes instead.
        /// </summary>
        public static List<SdlExpenseType> ExpenseTypes
        {
            get
            {
                if (mExpenseTypes == null)
                    mExpenseTypes = SdlExpenseTypes.LoadAll();
                return mExpenseTypes;
            }
            set { mExpenseTypes = value; }
        }

        public static string GetExpenseTypeDescription(int pExpenseTypeID)
        {
            return SdlExpenseTypes.GetExpenseTypeDescription(pExpenseTypeID);
        }

        public static bool GetExpenseTypeIsTaxable(int pExpenseTypeID)
        {
            return SdlExpenseTypes.GetExpenseTypeIsTaxable(pExpenseTypeID);
        }

        /// <summary>
        /// An expense type is a refund when it is set to show as a refund.
        /// </summary>
        public static bool IsRefund(int pExpenseTypeID)
        {
            // Reads through SdlExpenseTypes, not the cached ExpenseTypes list; an unknown ID is
            // not a refund.
            SdlExpenseType lExpenseType = SdlExpenseTypes.GetExpenseType(pExpenseTypeID);
            return lExpenseType != null && lExpenseType.ShowAsRefund;
        }

        /// <summary>
        /// The SQL list "(id,id,...)" of the expense types that pay money out (the refunds), which
        /// a cash-up counts with the payments. "(-1)" when there are none.
        /// </summary>
        public static string GetExpensePayments()
        {
            // Example: refund types 4 and 9 give "(4,9)". The fallback keeps an IN clause valid
            // when no type is a refund, because an empty "()" would not parse.
            List<string> lIDs = new List<string>();
            if (ExpenseTypes != null)
            {
                foreach (SdlExpenseType lExpenseType in ExpenseTypes)
                {
                    if (lExpenseType.ShowAsRefund)
                        lIDs.Add(lExpenseType.ExpenseTypeID.ToString());
                }
            }
            if (lIDs.Count == 0)
                lIDs.Add("-1");
            return "(" + string.Join(",", lIDs) + ")";
        }

        /// <summary>
        /// A payment is a deposit when it is effective on a later day than it was captured.
        /// </summary>
        public static string GetIsDepositString(string pTablePrefix = "")
        {
            // DATEADD(dd, DATEDIFF(dd, 0, x), 0) strips the time, so only calendar days are
            // compared. Captured on the 3rd at 16:00 and effective on the 5th at 09:00 is a
            // deposit; effective the same day at a later hour is not. A prefix such as "t" is
            // inserted into the SQL as given.
            if (String.IsNullOrEmpty(pTablePrefix))
            {
                return "PaymentTypeID IS NOT NULL AND DATEADD(dd, DATEDIFF(dd, 0, DateEffective), 0)>DATEADD(dd, DATEDIFF(dd, 0, DateCreated), 0)";
            }
            return pTablePrefix + ".PaymentTypeID IS NOT NULL AND DATEADD(dd, DATEDIFF(dd, 0, " + pTablePrefix + ".DateEffective), 0)>DATEADD(dd, DATEDIFF(dd, 0, " + pTablePrefix + ".DateCreated), 0)";
        }

        /// <summary>
        /// The deposit percentage of the paying account, else the venue's conference or
        /// accommodation deposit percentage.
        /// </summary>
        public static float GetDepositPerc(SdhReservation pRes)
        {
            // The paying account wins whenever one is set, even when its percentage is 0. Only
            // without one does the conference flag choose between the venue's two percentages.
            if (pRes.OtherAccID > 0)
                return GetAccountDepositPercentage(pRes.OtherAccID);
            if (pRes.IsConference)
                return ActiveVenue.ConfDepositPercentage;
            return ActiveVenue.DepositPercentage;
        }

        #endregion

        #region Currencies

        public static List<SdhCurrency> Currencies
        {
            get
            {
                if (mCurrencies == null)
                    mCurrencies = SdhCurrencies.LoadAll();
                return mCurrencies;
            }
            set { mCurrencies = value; }
        }

        /// <summary>
        /// Created with its default constructor on first read; it is not loaded from the database
        /// like the lists.
        /// </summary>
        public static global::CurrencyCodes.CurrencyCodes CurrencyCodes
        {
            get
            {
                if (mCurrencyCodes == null)
                    mCurrencyCodes = new global::CurrencyCodes.CurrencyCodes();
                return mCurrencyCodes;
            }
            set { mCurrencyCodes = value; }
        }

        public static SdhCurrency GetCurrency(int pCurrencyID, List<SdhCurrency> pCurrencies)
        {
            // A null list or an ID of zero or below gives null without searching. The list is
            // passed in, so the cached Currencies list is not read here.
            if (pCurrencies != null && pCurrencyID > 0)
            {
                foreach (SdhCurrency lCurrency in pCurrencies)
                {
                    if (lCurrency.CurrencyID == pCurrencyID)
                        return lCurrency;
                }
            }
            return null;
        }

        /// <summary>
        /// The venue's currency symbol before the amount with two decimals; a negative amount
        /// puts its sign before the symbol.
        /// </summary>
        public static string FormatToCurrencyString(decimal pAmount)
        {
            // Zero takes the positive branch. Example with the symbol $: -12.5 gives "-$ 12.50"
            // and 3 gives "$ 3.00". ToString uses the current culture's decimal separator.
            if (pAmount >= Decimal.Zero)
                return ActiveVenue.CurrencySymbol + " " + pAmount.ToString("0.00");
            return "-" + ActiveVenue.CurrencySymbol + " " + (-pAmount).ToString("0.00");
        }

        /// <summary>
        /// Rounds up to the next whole amount or the next tenth; None leaves the value.
        /// </summary>
        public static decimal RoundToNearest(decimal pValue, Enums.RoundOption pRoundOption)
        {
            if (pRoundOption == Enums.RoundOption.None)
                return pValue;
            // The option's integer value is the step, and Math.Ceiling moves up toward positive
            // infinity. Example with a step of 10: 123 gives 130, 120 stays 120, and -123 gives
            // -120.
            decimal lFactor = (int)pRoundOption;
            return Math.Ceiling(pValue / lFactor) * lFactor;
        }

        #endregion

        #region Transactions

        /// <summary>
        /// Adds the transaction and its levy transactions to the list, making the list when it is
        /// null.
        /// </summary>
        public static void AddTranToTranArray(SdhTransaction pTran, ref List<SdhTransaction> pTranArr)
        {
            // A null transaction changes nothing and does not create the list. Levy transactions
            // follow their main transaction in the order they are held, so each charge sits next
            // to its levies.
            if (pTran == null)
                return;
            if (pTranArr == null)
                pTranArr = new List<SdhTransaction>();
            pTranArr.Add(pTran);
            if (pTran.LevyTrans != null)
                pTranArr.AddRange(pTran.LevyTrans);
        }

        public static void AddTransToTranArray(List<SdhTransaction> pTrans, ref List<SdhTransaction> pTranArr)
        {
            // Each item goes through AddTranToTranArray, so null items are skipped and the target
            // list is created only when the first non-null item arrives. A null or empty input
            // leaves pTranArr as it was.
            if (pTrans == null)
                return;
            foreach (SdhTransaction lTran in pTrans)
            {
                AddTranToTranArray(lTran, ref pTranArr);
            }
        }

        /// <summary>
        /// Reads every saved transaction of the list again and drops the ones now cancelled.
        /// </summary>
        public static void RefreshTranArray(ref List<SdhTransaction> pTranArr)
        {
            if (pTranArr == null)
                return;
            List<SdhTransaction> lRefreshed = new List<SdhTransaction>();
            foreach (SdhTransaction lTran in pTranArr)
            {
                SdhTransaction lLoaded = lTran;
                // Unsaved transactions, with an ID of zero or below, are kept as the same object.
                // Saved ones are replaced by a fresh load, and one that no longer loads is
                // dropped; order is kept.
                if (lTran.TransactionID > 0)
                {
                    lLoaded = new SdhTransaction();
                    if (!lLoaded.Load(lTran.TransactionID))
                        continue;
                }
                if (!lLoaded.IsCancelled)
                    lRefreshed.Add(lLoaded);
            }
            // A new list is assigned, so other references to the old list still see the old
            // transactions.
            pTranArr = lRefreshed;
        }

        /// <summary>
        /// Looks for the reservation's commission in the list. When there is one, it takes the new
        /// amount, pTran becomes that transaction, and its previous amount is returned; else 0.
        /// </summary>
        public static decimal CommissionTranExist(ref SdhTransaction pTran, List<SdhTransaction> pTranArr, int pReservationID)
        {
            if (pTranArr == null)
                return 0;
            foreach (SdhTransaction lTran in pTranArr)
            {
                // OriginalReservationID decides when it is above zero; otherwise the transaction's
                // own ReservationID is compared. Cancelled commissions are passed over, and only
                // the first match is used.
                if (lTran.ExpenseTypeID == (short)Enums.ExpenseType.Commission && !lTran.IsCancelled &&
                    ((lTran.OriginalReservationID > 0 && lTran.OriginalReservationID == pReservationID) ||
                     (lTran.OriginalReservationID <= 0 && lTran.ReservationID == pReservationID)))
                {
                    // Example: a commission of 100 in the list and a new pTran of 150 leave the
                    // list item at 150, point pTran at it and return 100. A return of 0 can also
                    // come from a match whose old amount was 0.
                    decimal lOldAmount = lTran.Amount;
                    lTran.Amount = pTran.Amount;
                    pTran = lTran;
                    return lOldAmount;
                }
            }
            return 0;
        }

        #endregion

        #region Card terminals

        /// <summary>
        /// The open sockets to card terminals; the host adds one per connected device.
        /// </summary>
        public static List<SocketConnection> SocketConnections
        {
            // Returned as stored. There is no loader behind it, so after null is assigned, later
            // reads return null.
            get { return mSocketConnections; }
            set { mSocketConnections = value; }
        }

        /// <summary>
        /// Closes the connection's socket and connects a new one to the same terminal.
        /// </summary>
        public static void RestartSocketConection(SocketConnection pConnection)
        {
            try
            {
                // An old socket is shut down only if it is still connected, but it is closed
                // either way before a new one replaces it.
                if (pConnection.Handler != null)
                {
                    if (pConnection.Handler.Connected)
                        pConnection.Handler.Shutdown(SocketShutdown.Both);
                    pConnection.Handler.Close();
                }
                // The new socket is IPv4 TCP, and Connect blocks until it connects or fails. A
                // failure is logged and not thrown, so on return Handler may be an unconnected
                // socket; callers can check Connected.
                pConnection.Handler = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                pConnection.Handler.Connect(pConnection.HostName, pConnection.Port);
            }
            catch (Exception lException)
            {
                Utils.WriteLog(lException, Utils.LogType.CCTerminal);
            }
        }

        #endregion

        #region Data

        public static DataSet GetDataSet(string pSQL)
        {
            // Runs pSQL as written, with no parameters. Fill adds one DataTable per result set, so
            // a batch of two SELECTs gives two tables. The handler is disposed when the using
            // block ends, after Fill.
            DataSet lDataSet = new DataSet();
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                lDB.CreateCommand(pSQL, null);
                DbDataAdapter lAdapter = lDB.CreateAdapter();
                lAdapter.Fill(lDataSet);
            }
            return lDataSet;
        }

        /// <summary>
        /// The first table of the data set, or null when it has none.
        /// </summary>
        public static DataTable GetDataTable(DataSet pDataSet)
        {
            // Only the first table is returned, even when the set holds more.
            if (pDataSet == null || pDataSet.Tables.Count <= 0)
                return null;
            return pDataSet.Tables[0];
        }

        #endregion

        #region General

        public static bool ListIsNullOrEmpty<T>(this List<T> pList)
        {
            // As an extension method it can be called on a null list without throwing.
            return (pList == null || !(pList.Count > 0));
        }

        public static bool GuidIsNullOrEmpty(Guid pGuid)
        {
            return pGuid == Guid.Empty;
        }

        /// <summary>
        /// An amount without whole cents counts as zero: 0.009 and -0.0099 do, 0.01 does not.
        /// </summary>
        public static bool IsZero(decimal pAmount)
        {
            // Multiplying by 100 and truncating toward zero drops everything past the second
            // decimal before the comparison.
            return (Math.Truncate(pAmount * 100) / 100 == 0.00m);
        }

        /// <summary>
        /// The nights from arrival to departure (a conference room also its last day); a stay of
        /// no nights gives the arrival date alone.
        /// </summary>
        public static List<DateTime> GetDates(DateTime pArrivalDate, DateTime pDepartDate, bool pIsConfRoom)
        {
            // A conference room also uses its departure day, so the end is moved one day later
            // first. Example: arrival on the 1st and departure on the 4th give the 1st to the 3rd,
            // and as a conference room the 1st to the 4th.
            if (pIsConfRoom)
                pDepartDate = pDepartDate.AddDays(1);
            // Only the date parts count, but the added dates keep pArrivalDate's time of day. A
            // departure on or before arrival gives the arrival date alone.
            int lRoomNights = ((pDepartDate.Date) - (pArrivalDate.Date)).Days;
            List<DateTime> lPeriodDates = new List<DateTime>();
            if (lRoomNights > 0)
            {
                for (int i = 0; i < lRoomNights; i++)
                {
                    lPeriodDates.Add(pArrivalDate.AddDays(i));
                }
            }
            else
            {
                lPeriodDates.Add(pArrivalDate);
            }
            return lPeriodDates;
        }

        /// <summary>
        /// True when every public readable property of the two objects has the same value.
        /// </summary>
        public static bool ClassPropertiesEqual(object pFirst, object pSecond)
        {
            // Two nulls are equal, and a null against an object is not.
            if (pFirst == null || pSecond == null)
                return pFirst == pSecond;
            if (pFirst.GetType() != pSecond.GetType())
                return false;
            foreach (PropertyInfo lProperty in pFirst.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!lProperty.CanRead || lProperty.GetIndexParameters().Length > 0)
                    continue;
                // object.Equals uses each value's own Equals, which for lists and most classes
                // means the same instance, so two lists with equal items differ. Fields are not
                // compared, and indexers were skipped above.
                if (!object.Equals(lProperty.GetValue(pFirst, null), lProperty.GetValue(pSecond, null)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Stretches the image to exactly width by height.
        /// </summary>
        public static Bitmap ResizeImage(Image pImage, int pWidth, int pHeight)
        {
            // The image is stretched to the given size without keeping its aspect ratio; pImage is
            // not disposed.
            Rectangle lDestRect = new Rectangle(0, 0, pWidth, pHeight);
            using (Bitmap lDestImage = new Bitmap(pWidth, pHeight))
            {
                lDestImage.SetResolution(pImage.HorizontalResolution, pImage.VerticalResolution);
                using (Graphics lGraphics = Graphics.FromImage(lDestImage))
                {
                    lGraphics.CompositingMode = CompositingMode.SourceCopy;
                    lGraphics.CompositingQuality = CompositingQuality.HighQuality;
                    lGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    lGraphics.SmoothingMode = SmoothingMode.HighQuality;
                    lGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    using (ImageAttributes lWrapMode = new ImageAttributes())
                    {
                        // Mirrored wrapping gives the high-quality filter real pixels to sample
                        // past the edges, so no faint border appears around the result.
                        lWrapMode.SetWrapMode(WrapMode.TileFlipXY);
                        lGraphics.DrawImage(pImage, lDestRect, 0, 0, pImage.Width, pImage.Height, GraphicsUnit.Pixel, lWrapMode);
                    }
                }
                // The using block disposes lDestImage on return, so a clone is handed back
                // instead; the caller owns the clone and must dispose it.
                return (Bitmap)lDestImage.Clone();
            }
        }

        #endregion
    }
}
