/*
 * Holds the application's shared static state: the active venue's settings, the active terminal
 * and user, and many reference lists read from the database. Most list and lookup properties load
 * lazily. A getter that finds its backing field null calls the matching SdlDB.DBServer load method
 * once, then returns the cached object on later reads. A setter replaces the cached object, and
 * assigning null makes the next read load it again. Venue settings are plain static fields that
 * keep their declared defaults until assigned. Helper methods build SQL fragments: shared-database
 * table names and a deposit filter.
 */
using System;
using BelraBex;
using System.Windows.Forms;
using System.Collections.Generic;
using Elegant.Ui;
using SdImages;
using CurrencyCodes;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace JalvaVel
{
    using JalvaVel.LordaliaWCF;
    public partial class SdlCache
    {
        #region public members
        /// <summary>
        /// A const, so its value is compiled into every assembly that reads it; changing it needs
        /// those assemblies rebuilt, not only this one.
        /// </summary>
        public const int DefaultContactID = 1;

        /// <summary>
        /// Lazy: the first read with a null field asks the database server for the interfaces, and
        /// later reads return the same object. Setting null forces a reload on the next read.
        /// </summary>
        public static SdlInterfaces Interfaces
        {
            get
            {
                if (mInterfaces == null)
                {
                    // If the server returns null, the field stays null and every later read
                    // queries again.
                    mInterfaces = SdlDB.DBServer.LoadInterfaces();
                }

                return mInterfaces;
            }
            set { mInterfaces = value; }
        }
        #endregion

        #region Private members
        /// <summary>
        /// Starts at -1 rather than 0, so a value that has never been assigned differs from a zero
        /// ID. There is no setter, so only code inside SdlCache changes it.
        /// </summary>
        private static long mActiveVenuePayGateCompanyID = -1;
        private static int mActiveVenueAccountID = 0;
        /// <summary>
        /// The venue strings start as empty strings, not null, so readers get "" before any venue
        /// values are assigned.
        /// </summary>
        private static string mActiveVenueName = "";
        private static string mActiveVenueChild1Text = "";
        private static string mActiveVenueChild2Text = "";
        private static string mActiveVenueChild3Text = "";
        private static string mActiveVenueContactText1 = "";
        private static string mActiveVenueContactText2 = "";
        private static string mActiveVenueReservationText1 = "";
        private static string mActiveVenueReservationText2 = "";
        private static string mActiveVenueReservationText3 = "";
        private static string mActiveVenueReservationText4 = "";
        /// <summary>
        /// The CMS arrive and depart times are kept apart from the general arrive and depart times
        /// below, and each pair is exposed through its own property.
        /// </summary>
        private static string mActiveVenueCMSTimeArrive = "";
        private static string mActiveVenueCMSTimeDepart = "";

        private static string mActiveVenueTimeArrive = "";
        private static string mActiveVenueTimeDepart = "";
        /// <summary>
        /// Every flag keeps false until venue values are assigned.
        /// </summary>
        private static bool mActiveVenueInvoiceStandardSummary = false;

        /// <summary>
        /// Symbol and number are separate fields, so code that sets one must set the other to keep
        /// them consistent.
        /// </summary>
        private static string mActiveVenueCurrencySymbol = "";
        private static int mActiveVenueCurrencyNumber = 0;
        private static bool mActiveVenueActivateForeignCurrency = false;
        private static int mActiveVenueForeignCurrencyID = 0;
        private static string mActiveVenueTentativeText = "";

        /// <summary>
        /// All three default rate name IDs start as the Rack rate type, cast to int, so a venue
        /// with no configured default still has a usable rate name ID.
        /// </summary>
        private static int mActiveVenueDefaultRateNameID = (int)SdlConstants.RateType.Rack;
        private static int mActiveVenueDefaultReservationRateNameID = (int)SdlConstants.RateType.Rack;
        private static int mActiveVenueDefaultConferenceReservationRateNameID = (int)SdlConstants.RateType.Rack;
        private static string mActiveVenueContactDatabaseName = "";
        private static bool mActiveVenuePromptReason = false;
        private static bool mActiveVenueShareContactDatabase = false;
        private static bool mActiveVenueSurveyActive = false;
        private static bool mActiveVenueSurveyManualControl = false;
        /// <summary>
        /// Percentages are stored as float with no range check here; callers get whatever value was
        /// assigned.
        /// </summary>
        private static float mActiveVenueConfDepositPercentage = 0;
        private static float mActiveVenueDepositPercentage = 0;
        private static int mActiveVenueAccountingSystem = 0;
        private static bool mActiveVenueManageByInvoiceControl = false;
        private static bool mActiveVenueBOSinCMS = false;
        private static string mActiveVenueVenueType = "";
        private static bool mActiveVenueAllowTransReverseAny = false;
        private static bool mActiveVenueAllowTransEditAny = false;
        private static bool mActiveVenueCommAutomate = false;
        private static bool mActiveVenueActiveOutsInPOS = false;
        private static bool mActiveVenueSingleGroupContact = false;
        /// <summary>
        /// Starts at 1, not 0, unlike most of the integer settings here.
        /// </summary>
        private static int mActiveVenuePayNowID = 1;
        private static bool mActiveVenueAllowSMSWebservice = false;
        private static bool mActiveVenueAllowGOAWebservice = false;
        private static bool mActiveVenueAllowEGuest = false;
        private static int mActiveVenueIDPrefix = 0;
        private static int mActiveVenueReplicateOptionsMaster = 0;
        private static int mActiveVenueReplicateOptionsSlave1 = 0;
        private static int mActiveVenueReplicateOptionsSlave2 = 0;
        private static int mActiveVenueDefaultCMSCalenderView = 0;
        /// <summary>
        /// Starts at 1 and has no property here, so only code inside SdlCache reads or changes it.
        /// </summary>
        private static int mActiveVenueServerNo = 1;
        private static string mActiveVenueCalendarDisplay = "";
        private static string mActiveVenueVATRegNo = "";
        private static bool mActiveVenueAutoCancelReservations = false;
        private static bool mActiveVenueCMSAutomateConfChg = false;
        private static bool mActiveVenueAllocateSupervisorPaymentsToWaiter = false;

        /// <summary>
        /// Each lookup list is null until its property is first read, and null means "not loaded
        /// yet".
        /// </summary>
        private static SdlLookupList mLookupTitles = null;
        private static SdlLookupList mLookupTitlesActive = null;
        private static SdlLookupList mLookupPOSRevenueIDs = null;
        private static SdlLookupList mLookupCCardTypes = null;
        private static SdlLookupList mLookupRelationshipTypes = null;
        private static SdlLookupList mLookupLanguages = null;
        private static SdlLookupList mLookupBankAccountTypes = null;
        private static SdlLookupList mLookupEthnicities = null;
        private static SdlLookupList mLookupReligions = null;

        private static SdlLookupList mLookupStatus = null;

        /// <summary>
        /// These two lists follow the same rule as the lookups: null until the matching property
        /// loads them.
        /// </summary>
        private static List<SdlAccountType> mAccountTypes = null;
        private static List<SdlContactType> mContactTypes = null;

        /// <summary>
        /// Declared with no initializer; the ActiveTerminal getter reloads it whenever its
        /// POSTerminalID is zero or below.
        /// </summary>
        private static POSTerminal mTerminal;
        /// <summary>
        /// Kept apart from the terminal object, so a reload of ActiveTerminal leaves this value
        /// unchanged.
        /// </summary>
        private static int mActiveTerminalDefaultRateID = 0;

        /// <summary>
        /// Meal boundary times are plain strings; nothing here parses or checks their format.
        /// </summary>
        private static string mActiveVenueBreakfastEndTime = "";
        private static string mActiveVenueLunchEndTime = "";
        private static string mActiveVenueDinnerStartTime = "";
        private static string mActiveVenueDinnerEndTime = "";

        private static string mXeroOrganisation;
        private static DateTime mXeroExpire;
        /// <summary>
        /// Has no initializer, so it is null, not "", until assigned.
        /// </summary>
        private static string mActiveVenueNightsBridgeBBID;
        #endregion

        #region Public Functions

        /// <summary>
        /// The only auto-property here; unlike the string fields above it starts as null.
        /// </summary>
        public static string ActiveVenueAcctgCompanyName { get; set; }
        

        /// <summary>
        /// The cached terminal counts as loaded only while its ID is positive, so a terminal with
        /// ID 0 or below is fetched again on every read.
        /// </summary>
        public static POSTerminal ActiveTerminal
        {
            get
            {
                if (mTerminal.POSTerminalID <= 0)
                {
                    // The fresh value replaces the cache; if it still has an ID of 0 or below, the
                    // next read fetches again.
                    mTerminal = GetPOSTerminalInfo();
                }

                return mTerminal;
            }
            set { mTerminal = value; }
        }

        public static int ActiveTerminalDefaultRateID
        {
            get { return mActiveTerminalDefaultRateID; }
            set { mActiveTerminalDefaultRateID = value; }
        }
        
        /// <summary>
        /// The active user is the list entry at mActiveUserRow, so changing either the list or the
        /// row index changes who is active.
        /// </summary>
        public static SdlUser ActiveUser
        {
            get
            {
                // Null is returned only when no user list has been loaded. A row index outside the
                // list still throws from the indexer.
                if (mUsers != null)
                {
                    return mUsers[mActiveUserRow];
                }
                else
                    return null;
            }
            set
            {
                // Replaces the list entry at the active row; with no list loaded this throws a
                // NullReferenceException.
                mUsers[mActiveUserRow] = value;
            }
        }

        /// <summary>
        /// Returns -1 when no user list is loaded. The Users setter relies on -1 to mean "nothing
        /// to restore".
        /// </summary>
        public static int ActiveUserID
        {
            get
            {
                if (mUsers != null)
                    return mUsers[mActiveUserRow].UserID;
                else
                    return -1;
            }
            set
            {
                // Changes the UserID on the user object held at the active row, so the change also
                // shows in that list entry.
                mUsers[mActiveUserRow].UserID = value;
            }
        }

        /// <summary>
        /// Cuts the amount to two decimals toward zero before comparing, so any value whose size is
        /// below 0.01 counts as zero. Example: 0.009 × 100 = 0.9, truncated to 0, so true; -0.0099
        /// gives -0.99 → 0, so true; 0.01 gives 1 → 0.01, so false. Amounts above about 7.9e26 in
        /// size make the multiplication by 100 throw an OverflowException.
        /// </summary>
        public static bool IsZero(decimal pAmount)
        {
            return (Math.Truncate(pAmount * 100) / 100 == 0.00m);
        }


        #region Active Venue Object Properties
        /// <summary>
        /// Venue settings with both getter and setter can be changed by any caller; those with only
        /// a getter change only inside SdlCache.
        /// </summary>
        public static bool ActiveVenueAllocateSupervisorPaymentsToWaiter
        { get { return mActiveVenueAllocateSupervisorPaymentsToWaiter; } set { mActiveVenueAllocateSupervisorPaymentsToWaiter = value; } }
        
        public static bool ActiveVenueCMSAutomateConfChg
        { get { return mActiveVenueCMSAutomateConfChg; } set { mActiveVenueCMSAutomateConfChg = value; } }

        public static bool ActiveVenueAutoCancelReservations
        { get { return mActiveVenueAutoCancelReservations; } set { mActiveVenueAutoCancelReservations = value; } }
        
        public static string ActiveVenueVATRegNo
        { get { return mActiveVenueVATRegNo; } set { mActiveVenueVATRegNo = value; } }


        public static BelraBex.Structs.POSRemoteRes ActiveVenuePOSRemoteRes
        {
            get { return mActiveVenuePOSRemoteRes; }
            set { mActiveVenuePOSRemoteRes = value; }
        }

        public static int ActiveVenueInterfaceUserID
        {
            get { return mActiveVenueInterfaceUserID; }
            set { mActiveVenueInterfaceUserID = value; }
        }

        /// <summary>
        /// The active venue ID is a plain field with no loading, so it keeps whatever value was
        /// last assigned.
        /// </summary>
        public static int ActiveVenueID { get { return mActiveVenueID; } set { mActiveVenueID = value; } }

        /// <summary>
        /// Read-only from outside: these values are filled by code inside SdlCache and keep their
        /// declared defaults until then.
        /// </summary>
        public static int ActiveVenueAccountID { get { return mActiveVenueAccountID; } }
        public static string ActiveVenueName { get { return mActiveVenueName; } }
        public static string ActiveVenueChild1Text { get { return mActiveVenueChild1Text; } }
        public static long ActiveVenuePayGateCompanyID { get { return mActiveVenuePayGateCompanyID; } }
        
        
        public static string ActiveVenueChild2Text { get { return mActiveVenueChild2Text; } }
        public static string ActiveVenueChild3Text { get { return mActiveVenueChild3Text; } }

        public static bool ActiveVenueInvoiceStandardSummary { get { return mActiveVenueInvoiceStandardSummary; } }

        public static string ActiveVenueContactText1 { get { return mActiveVenueContactText1; } }
        public static string ActiveVenueContactText2 { get { return mActiveVenueContactText2; } }

        

        public static string ActiveVenueReservationText1 { get { return mActiveVenueReservationText1; } }
        public static string ActiveVenueReservationText2 { get { return mActiveVenueReservationText2; } }
        public static string ActiveVenueReservationText3 { get { return mActiveVenueReservationText3; } }
        public static string ActiveVenueReservationText4 { get { return mActiveVenueReservationText4; } }
        public static string ActiveVenueCMSTimeArrive { get { return mActiveVenueCMSTimeArrive; } }
        public static string ActiveVenueCMSTimeDepart { get { return mActiveVenueCMSTimeDepart; } }
        public static string ActiveVenueTimeArrive { get { return mActiveVenueTimeArrive; } }
        public static string ActiveVenueTimeDepart { get { return mActiveVenueTimeDepart; } }

        public static string ActiveVenueTentativeText { get { return mActiveVenueTentativeText; } }

        /// <summary>
        /// These three getters return Rack as an int until venue values replace them.
        /// </summary>
        public static int ActiveVenueDefaultRateNameID { get { return mActiveVenueDefaultRateNameID; } }
        public static int ActiveVenueDefaultReservationRateNameID { get { return mActiveVenueDefaultReservationRateNameID; } }
        public static int ActiveVenueDefaultConferenceReservationRateNameID { get { return mActiveVenueDefaultConferenceReservationRateNameID; } }

        /// <summary>
        /// GetSharedTableName uses this name together with ActiveVenueShareContactDatabase to
        /// qualify shared tables.
        /// </summary>
        public static string ActiveVenueContactDatabaseName { get { return mActiveVenueContactDatabaseName; } }
        public static bool ActiveVenuePromptReason { get { return mActiveVenuePromptReason; } }
        /// <summary>
        /// When true, GetSharedTableName points the shared tables at the database named by
        /// ActiveVenueContactDatabaseName.
        /// </summary>
        public static bool ActiveVenueShareContactDatabase { get { return mActiveVenueShareContactDatabase; } }
        public static bool ActiveVenueSurveyActive { get { return mActiveVenueSurveyActive; } }
        public static bool ActiveVenueSurveyManualControl { get { return mActiveVenueSurveyManualControl; } }
        public static float ActiveVenueConfDepositPercentage { get { return mActiveVenueConfDepositPercentage; } }
        public static float ActiveVenueDepositPercentage { get { return mActiveVenueDepositPercentage; } }
        public static int ActiveVenueAccountingSystem { get { return mActiveVenueAccountingSystem; } }
        public static bool ActiveVenueManageByInvoiceControl { get { return mActiveVenueManageByInvoiceControl; } }
        public static bool ActiveVenueBOSinCMS { get { return mActiveVenueBOSinCMS; } }
        public static string ActiveVenueVenueType { get { return mActiveVenueVenueType; } }
        public static bool ActiveVenueAllowTransReverseAny { get { return mActiveVenueAllowTransReverseAny; } }
        public static bool ActiveVenueAllowTransEditAny { get { return mActiveVenueAllowTransEditAny; } }
        public static bool ActiveVenueCommAutomate { get { return mActiveVenueCommAutomate; } }
        public static bool ActiveVenueActiveOutsInPOS { get { return mActiveVenueActiveOutsInPOS; } }

        public static bool ActiveVenueSingleGroupContact { get { return mActiveVenueSingleGroupContact; } }
        /// <summary>
        /// Defaults to 1 through its field.
        /// </summary>
        public static int ActiveVenuePayNowID { get { return mActiveVenuePayNowID; } }

        public static bool ActiveVenueAllowSMSWebservice { get { return mActiveVenueAllowSMSWebservice; } set { mActiveVenueAllowSMSWebservice = value; } }
        public static bool ActiveVenueAllowGOA { get { return mActiveVenueAllowGOAWebservice; } set { mActiveVenueAllowGOAWebservice = value; } }

        public static bool ActiveVenueAllowEGuest { get { return mActiveVenueAllowEGuest; } set { mActiveVenueAllowEGuest = value; } }
        /// <summary>
        /// Settable from outside and not checked here; callers get back whatever integer was
        /// assigned.
        /// </summary>
        public static int ActiveVenueIDPrefix { get { return mActiveVenueIDPrefix; } set { mActiveVenueIDPrefix = value; } }

        /// <summary>
        /// The three replicate option values are independent integers with no cross-checks between
        /// them.
        /// </summary>
        public static int ActiveVenueReplicateOptionsMaster { get { return mActiveVenueReplicateOptionsMaster; } set { mActiveVenueReplicateOptionsMaster = value; } }
        public static int ActiveVenueReplicateOptionsSlave1 { get { return mActiveVenueReplicateOptionsSlave1; } set { mActiveVenueReplicateOptionsSlave1 = value; } }
        public static int ActiveVenueReplicateOptionsSlave2 { get { return mActiveVenueReplicateOptionsSlave2; } set { mActiveVenueReplicateOptionsSlave2 = value; } }

        public static int ActiveVenueDefaultCMSCalenderView { get { return mActiveVenueDefaultCMSCalenderView; } set { mActiveVenueDefaultCMSCalenderView = value; } }

        /// <summary>
        /// A free-form string passed through unchanged.
        /// </summary>
        public static string ActiveVenueCalendarDisplay { get { return mActiveVenueCalendarDisplay; } set { mActiveVenueCalendarDisplay = value; } }

        /// <summary>
        /// Has a setter and no default shown; the value is returned as assigned.
        /// </summary>
        public static int ActiveVenueForceDayEndDays { get { return mActiveVenueForceDayEndDays; } set { mActiveVenueForceDayEndDays = value; } }
        #endregion

        #region Lookup Objects

        /// <summary>
        /// Titles and active titles are two separate caches filled by different server calls, so
        /// assigning or reloading one leaves the other unchanged.
        /// </summary>
        public static SdlLookupList LuLookupTitles
        {
            get
            {
                if (mLookupTitles == null)
                {
                    // Loaded only once per null field; assign null through the setter to force a
                    // fresh read.
                    mLookupTitles = SdlDB.DBServer.GetLookupTitles();
                }

                return mLookupTitles;
            }
            set { mLookupTitles = value; }
        }

        /// <summary>
        /// Loaded from its own server call rather than filtered from LuLookupTitles.
        /// </summary>
        public static SdlLookupList LuLookupTitlesActive
        {
            get
            {
                if (mLookupTitlesActive == null)
                {
                    mLookupTitlesActive = SdlDB.DBServer.GetLookupTitlesActive();
                }

                return mLookupTitlesActive;
            }
            set { mLookupTitlesActive = value; }
        }

        /// <summary>
        /// Same lazy rule as the other lookups: loaded on the first read that finds the field null.
        /// </summary>
        public static SdlLookupList LuLookupPOSRevenueIDs
        {
            get
            {
                if (mLookupPOSRevenueIDs == null)
                {
                    mLookupPOSRevenueIDs = SdlDB.DBServer.GetLookupPOSRevenueIDs();
                }

                return mLookupPOSRevenueIDs;
            }
            set { mLookupPOSRevenueIDs = value; }
        }

        /// <summary>
        /// A card-type lookup that stays cached until the setter replaces it.
        /// </summary>
        public static SdlLookupList LuLookupCCardTypes
        {
            get
            {
                if (mLookupCCardTypes == null)
                {
                    mLookupCCardTypes = SdlDB.DBServer.GetLookupCCardTypes();
                }

                return mLookupCCardTypes;
            }
            set { mLookupCCardTypes = value; }
        }

        /// <summary>
        /// Loaded on the first read; setting null makes the next read query again.
        /// </summary>
        public static SdlLookupList LuLookupRelationshipTypes
        {
            get
            {
                if (mLookupRelationshipTypes == null)
                {
                    mLookupRelationshipTypes = SdlDB.DBServer.GetLookupRelationshipTypes();
                }

                return mLookupRelationshipTypes;
            }
            set { mLookupRelationshipTypes = value; }
        }

        /// <summary>
        /// Loaded once and then shared by every reader until replaced.
        /// </summary>
        public static SdlLookupList LuLookupLanguages
        {
            get
            {
                if (mLookupLanguages == null)
                {
                    mLookupLanguages = SdlDB.DBServer.GetLookupLanguages();
                }

                return mLookupLanguages;
            }
            set { mLookupLanguages = value; }
        }

        /// <summary>
        /// Lazy like the other lookups; a null result from the server means the next read queries
        /// again.
        /// </summary>
        public static SdlLookupList LuLookupBankAccountTypes
        {
            get
            {
                if (mLookupBankAccountTypes == null)
                {
                    mLookupBankAccountTypes = SdlDB.DBServer.GetLookupBankAccountTypes();
                }

                return mLookupBankAccountTypes;
            }
            set { mLookupBankAccountTypes = value; }
        }

        /// <summary>
        /// Loaded on the first read that finds the field null.
        /// </summary>
        public static SdlLookupList LuLookupEthnicities
        {
            get
            {
                if (mLookupEthnicities == null)
                {
                    mLookupEthnicities = SdlDB.DBServer.GetLookupEthnicities();
                }

                return mLookupEthnicities;
            }
            set { mLookupEthnicities = value; }
        }

        /// <summary>
        /// Loaded on the first read that finds the field null.
        /// </summary>
        public static SdlLookupList LuLookupReligions
        {
            get
            {
                if (mLookupReligions == null)
                {
                    mLookupReligions = SdlDB.DBServer.GetLookupReligions();
                }

                return mLookupReligions;
            }
            set { mLookupReligions = value; }
        }

        /// <summary>
        /// Filled by GetLookupStatuses the first time the field is found null.
        /// </summary>
        public static SdlLookupList LuLookupStatus
        {
            get
            {
                if (mLookupStatus == null)
                {
                    mLookupStatus = SdlDB.DBServer.GetLookupStatuses();
                }

                return mLookupStatus;
            }
            set { mLookupStatus = value; }
        }

        /// <summary>
        /// Returns the cached list itself, so a caller that adds or removes items changes what
        /// every later reader sees.
        /// </summary>
        public static List<SdlAccountType> LuAccountTypes
        {
            get
            {
                if (mAccountTypes == null)
                {
                    mAccountTypes = SdlDB.DBServer.LoadAllAccountTypes();
                }

                return mAccountTypes;
            }

            set { mAccountTypes = value; }
        }

        /// <summary>
        /// Same lazy rule; the returned list is the shared cached instance.
        /// </summary>
        public static List<SdlContactType> LuContactTypes
        {
            get
            {
                if (mContactTypes == null)
                {
                    mContactTypes = SdlDB.DBServer.LoadAllContactTypes();
                }

                return mContactTypes;
            }
            set { mContactTypes = value; }
        }
        #endregion

        #region Invoice Layout
        /// <summary>
        /// The invoice layout is loaded once and kept; assign null to have the next read load it
        /// again.
        /// </summary>
        public static SdhInvoiceLayout InvoiceLayout
        {
            get
            {
                if (mInvoiceLayout == null)
                {
                    mInvoiceLayout = SdlDB.DBServer.LoadInvoiceLayout();
                }
                return mInvoiceLayout;
            }
            set { mInvoiceLayout = value; }
        }
        #endregion

        #region Modules
        /// <summary>
        /// Security entries are loaded on first use and then served from the cache until replaced.
        /// </summary>
        public static List<AppSecurityInfo> AppSecurities
        {
            get
            {
                if (mAppSecurities == null)
                {
                    mAppSecurities = SdlDB.DBServer.LoadAllAppSecurities();
                }
                return mAppSecurities;
            }
            set { mAppSecurities = value; }
        }
        #endregion

        #region Images
        /// <summary>
        /// Not loaded lazily: the images are made with the cache (the SdlCache constructor).
        /// </summary>
        public static ImageList ImageList
        {
            // Reads through mImages on every call with no loading step, so it depends on mImages
            // already existing.
            get
            {
                return mImages.ImageList;
            }
        }
        #endregion

        #region Taxes
        /// <summary>
        /// Loaded on the first read that finds the field null; callers share the one list.
        /// </summary>
        public static List<TaxInfo> Taxes
        {
            get
            {
                if (mTaxes == null)
                    mTaxes = SdlDB.DBServer.LoadAllTaxes();

                return mTaxes;
            }
            set { mTaxes = value; }
        }
        #endregion
        
        #region Currencies
        /// <summary>
        /// Loaded on the first read; assigning null makes the next read load the currency codes
        /// again.
        /// </summary>
        public static List<CurrencyCode> CurrencyCodes
        {
            get
            {
                if (mCurrencyCodes == null)
                    mCurrencyCodes = SdlDB.DBServer.LoadAllCurrencyCodes();

                return mCurrencyCodes;
            }
            set { mCurrencyCodes = value; }
        }

        /// <summary>
        /// The venue currency values are read-only here and keep their defaults (empty symbol, 0,
        /// false, 0) until venue values are assigned.
        /// </summary>
        public static string ActiveVenueCurrencySymbol { get { return mActiveVenueCurrencySymbol; } }
        public static int ActiveVenueCurrencyNumber { get { return mActiveVenueCurrencyNumber; } }
        public static bool ActiveVenueActivateForeignCurrency { get { return mActiveVenueActivateForeignCurrency; } }
        public static int ActiveVenueForeignCurrencyID { get { return mActiveVenueForeignCurrencyID; } }
        #endregion

        #region Budgets
        /// <summary>
        /// Budgets load on the first read and then come from the cache.
        /// </summary>
        public static List<SdhBudget> Budgets
        {
            get
            {
                if (mBudgets == null)
                    mBudgets = SdlDB.DBServer.LoadAllBudgets();

                return mBudgets;
            }
            set { mBudgets = value; }
        }
        #endregion

        #region Payment Devices
        /// <summary>
        /// Payment devices load on the first read and then come from the cache.
        /// </summary>
        public static List<SdlPaymentDevices> PaymentDevices
        {
            get
            {
                if (mPaymentDevices == null)
                    mPaymentDevices = SdlDB.DBServer.LoadAllPaymentDevices();

                return mPaymentDevices;
            }
            set { mPaymentDevices = value; }
        }
        #endregion
        
        #region Product stuff
        /// <summary>
        /// Product statuses are loaded once; they are not refreshed when UpdateRoomStatuses changes
        /// product status IDs.
        /// </summary>
        public static List<SdhProductStatus> ProductStatuses
        {
            get
            {
                if (mProductStatuses == null)
                    mProductStatuses = SdlDB.DBServer.LoadAllProductStatuses();
                return mProductStatuses;
            }
            set { mProductStatuses = value; }
        }
        #endregion

        #region Res Reason
        /// <summary>
        /// Loaded on the first read that finds the field null.
        /// </summary>
        public static List<SdlReservationReason> ReservationReasons
        {
            get
            {
                if (mReservationReasons == null)
                    mReservationReasons = SdlDB.DBServer.LoadAllReservationReasons();

                return mReservationReasons;
            }
            set { mReservationReasons = value; }
        }
        #endregion

        #region Meal Category

        /// <summary>
        /// Loaded on the first read that finds the field null.
        /// </summary>
        public static List<SdlMealCategory> MealCategory
        {
            get
            {
                if (mMealCategory == null)
                    mMealCategory = SdlDB.DBServer.LoadAllMealCategory();

                return mMealCategory;
            }
            set { mMealCategory = value; }
        }
        #endregion

        #region Caluate Balance

        /// <summary>
        /// A plain flag with no loading; reading it has no side effects, and the value is whatever
        /// was last assigned.
        /// </summary>
        public static bool MayCalculateBalance
        {
            get
            {
                return mMayCalculateBalance;
            }
            set
            {
                mMayCalculateBalance = value;
            }
        }
        #endregion


        #region Sentrina Migration
        /// <summary>
        /// Loaded from the server the first time it is read while null. An empty string returned by
        /// the server is cached, because only null triggers a reload.
        /// </summary>
        public static string AccountTableName
        {
            get
            {
                if (mAccountTableName == null)
                {
                    mAccountTableName = SdlDB.DBServer.GetAccountTableName();
                }
                return mAccountTableName;
            }
            set { mAccountTableName = value; }
        }
        /// <summary>
        /// Same rule as AccountTableName: only null triggers a server call.
        /// </summary>
        public static string ContactTableName
        {
            get
            {
                if (mContactTableName == null)
                {
                    mContactTableName = SdlDB.DBServer.GetContactTableName();
                }
                return mContactTableName;
            }
            set { mContactTableName = value; }
        }
        #endregion
        #region POS Breakfast
        /// <summary>
        /// The meal boundary times are plain get/set strings with no loading and no format check.
        /// </summary>
        public static string ActiveVenueBreakfastEndTime
        {
            get
            {
                return mActiveVenueBreakfastEndTime;
            }
            set
            {
                mActiveVenueBreakfastEndTime = value;
            }
        }

        public static string ActiveVenueLunchEndTime
        {
            get
            {
                return mActiveVenueLunchEndTime;
            }
            set
            {
                mActiveVenueLunchEndTime = value;
            }
        }
        public static string ActiveVenueDinnerStartTime
        {
            get
            {
                return mActiveVenueDinnerStartTime;
            }
            set
            {
                mActiveVenueDinnerStartTime = value;
            }
        }

        public static string ActiveVenueDinnerEndTime
        {
            get
            {
                return mActiveVenueDinnerEndTime;
            }
            set
            {
                mActiveVenueDinnerEndTime = value;
            }
        }

        #endregion


        /// <summary>
        /// Returned as stored; null until assigned.
        /// </summary>
        public static string ActiveVenueNightsBridgeBBID { 
            get { return mActiveVenueNightsBridgeBBID; } 
            set { mActiveVenueNightsBridgeBBID = value; } 
        }


        /// <summary>
        /// Matches by case-sensitive substring, not exact name. Any name that contains one of the
        /// listed fragments counts as shared, and a null name throws a NullReferenceException from
        /// Contains.
        /// </summary>
        public static bool IsSharedTable(string pTableName)
        {
            if (pTableName.Contains("SdContacts") || pTableName.Contains("SdAccounts") ||
                pTableName.Contains("SdlTitles") || pTableName.Contains("SdlCCardTypes") ||
                pTableName.Contains("SdlContactText1s") || pTableName.Contains("SdlContactText2s") ||
                pTableName.Contains("SdlRelationshipTypes") || pTableName.Contains("SdlLanguages") ||
                pTableName.Contains("SdlBankAccountTypes") || pTableName.Contains("SdlEthnicities") ||
                pTableName.Contains("SdlReligions") || pTableName.Contains("SlStatus") ||
                pTableName.Contains("SlCountries") || pTableName.Contains("SdlProfileClasses") ||
                pTableName.Contains("SxContactProfileInstance") || pTableName.Contains("SdlProfileInstances"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Qualifies a table with the shared contact database only when the table is in the shared
        /// set and the venue shares its contact database. Otherwise the name is returned unchanged.
        /// </summary>
        public static string GetSharedTableName(string pTableName)
        {
            if (IsSharedTable(pTableName) && mActiveVenueShareContactDatabase)
            {
                // Example: with contact database "CD" and table "SdContacts" the result is
                // "[CD].[dbo].[SdContacts]". The table name is wrapped as given, so a name that is
                // already bracketed or qualified gets nested.
                return "[" + mActiveVenueContactDatabaseName + "].[dbo].[" + pTableName + "]";
            }
            else
            {
                return pTableName;
            }
        }

        /// <summary>
        /// Returns a SQL WHERE fragment that is true for rows with a payment type whose effective
        /// day falls after their created day, which is what this code treats as a deposit.
        /// </summary>
        public static string GetIsDepositString(string pTablePrefix = "")
        {
            string lDepositString = "";
            // Null and empty prefixes both give unqualified column names, for queries over a
            // single table.
            if (String.IsNullOrEmpty(pTablePrefix))
            {
                // DATEADD(dd, DATEDIFF(dd, 0, x), 0) cuts x down to midnight of its day, so only
                // calendar days are compared. Example: created at 10:00 on one day and effective
                // at 08:00 the next day counts as a deposit; the same day at two different times
                // does not.
                lDepositString = "PaymentTypeID IS NOT NULL AND DATEADD(dd, DATEDIFF(dd, 0, DateEffective), 0)>DATEADD(dd, DATEDIFF(dd, 0, DateCreated), 0)";
            }
            else
            {
                // With prefix "t" every column becomes "t.PaymentTypeID", "t.DateEffective" and
                // "t.DateCreated", for queries that join several tables.
                lDepositString = (pTablePrefix + ".PaymentTypeID IS NOT NULL AND DATEADD(dd, DATEDIFF(dd, 0, " + pTablePrefix + ".DateEffective), 0)>DATEADD(dd, DATEDIFF(dd, 0, " + pTablePrefix + ".DateCreated), 0)");
            }


            return lDepositString;
        }
        #endregion

        #region Users
        /// <summary>
        /// Loaded on the first read while null; ActiveUser and ActiveUserID index into this same
        /// list.
        /// </summary>
        public static List<SdlUser> Users
        {
            get
            {
                if (mUsers == null)
                {
                    mUsers = SdlDB.DBServer.LoadAllUsers();
                }

                return mUsers;
            }
            set
            {
                // the list loaded again (sorted by last name) keeps the signed-in user active, whatever its row
                int lActiveUserID = value != null && mUsers != null && mActiveUserRow < mUsers.Count ? ActiveUserID : -1;
                // The ID is read before this assignment because afterwards mActiveUserRow would
                // index into the new list. No restore happens when the new list is null, when no
                // list was loaded before, or when the old row was out of range.
                mUsers = value;
                // The saved ID is passed to ActivateUser so the active user is found again in the
                // new list rather than by its old row number.
                if (lActiveUserID != -1) ActivateUser(lActiveUserID);
            }
        }
        #endregion

        #region Rate Names
        /// <summary>
        /// Rate names load on the first read and then come from the cache.
        /// </summary>
        public static List<SdhRateName> RateNames
        {
            get
            {
                if (mRateNames == null)
                {
                    mRateNames = SdlDB.DBServer.LoadAllRateNames();
                }

                return mRateNames;
            }
            set { mRateNames = value; }
        }
        #endregion

        #region Room Statuses
        /// <summary>
        /// Updates cached products in place rather than reloading them, so only ProductStatusID
        /// changes and the other product fields keep their cached values.
        /// </summary>
        public static void UpdateRoomStatuses()
        {
            List<RoomStatusStruct> lStatuses = SdlDB.DBServer.LoadRoomStatuses();

            // Reading Products inside the loop loads the product list on first use if it is still
            // null.
            foreach (RoomStatusStruct lStatus in lStatuses)
            {
                for (int i = 0; i < Products.Count; i++)
                {
                    // Stops at the first product with a matching ID. A status whose ProductID
                    // matches no cached product is ignored, and products with no status row keep
                    // their old status.
                    if (lStatus.ProductID == Products[i].ProductID)
                    {
                        // Assigns through the list element, so the change is seen by every holder
                        // of the cached list.
                        Products[i].ProductStatusID = lStatus.ProductStatusID;
                        break;
                    }
                }
            }
        }
        #endregion

        #region Accounts
        /// <summary>
        /// Accounts load on the first read and are shared through the cached list.
        /// </summary>
        public static List<AccountsStruct> Accounts
        {
            get
            {
                if (mAccounts == null)
                {
                    mAccounts = SdlDB.DBServer.LoadAllAccounts();
                }

                return mAccounts;
            }
            set { mAccounts = value; }
        }
        #endregion

        #region Market Categories
        /// <summary>
        /// Market categories load on the first read that finds the field null.
        /// </summary>
        public static List<SdlMarketCategory> MarketCategories
        {
            get
            {
                if (mMarketCategories == null)
                    mMarketCategories = SdlDB.DBServer.LoadAllMarketCategories();
                return mMarketCategories;
            }
            set { mMarketCategories = value; }
        }
        #endregion

        #region ReservationText3s
        /// <summary>
        /// Loaded on the first read that finds the field null.
        /// </summary>
        public static List<SdlReservationTextThree> ReservationText3s
        {
            get
            {
                if (mReservationText3s == null)
                    mReservationText3s = SdlDB.DBServer.LoadAllReservationText3s();
                return mReservationText3s;
            }
            set { mReservationText3s = value; }
        }
        #endregion

        #region Product Type
        /// <summary>
        /// Filled by LoadAllProductTypes1 the first time the field is found null.
        /// </summary>
        public static List<SdhProductType> ProductTypes
        {
            get
            {
                if (mProductTypes == null)
                    mProductTypes = SdlDB.DBServer.LoadAllProductTypes1();

                return mProductTypes;
            }
            set { mProductTypes = value; }
        }
        #endregion

        #region Reservation Types
        /// <summary>
        /// Reservation types load once and are served from the cache after that.
        /// </summary>
        public static List<SdlReservationType> ResTypes
        {
            get
            {
                if (mResTypes == null)
                    mResTypes = SdlDB.DBServer.LoadAllResTypes();

                return mResTypes;
            }
            set { mResTypes = value; }
        }
        #endregion

        #region Products
        /// <summary>
        /// UpdateRoomStatuses writes into this cached list; assigning a new list drops any statuses
        /// it applied.
        /// </summary>
        public static List<SdhProduct> Products
        {
            get
            {
                if (mProducts == null)
                    mProducts = SdlDB.DBServer.LoadAllProducts();

                return mProducts;
            }
            set { mProducts = value; }
        }
        #endregion

        #region Reservation Status
        /// <summary>
        /// Loaded on the first read that finds the field null.
        /// </summary>
        public static List<SdlReservationStatus> ReservationStatuses
        {
            get
            {
                if (mReservationStatuses == null)
                    mReservationStatuses = SdlDB.DBServer.LoadAllReservationStatuses();
                return mReservationStatuses;
            }
            set { mReservationStatuses = value; }
        }
        #endregion

        #region ContactText1s
        /// <summary>
        /// Loaded on the first read that finds the field null.
        /// </summary>
        public static List<SdlContactText1> ContactText1s
        {
            get
            {
                if (mContacText1s == null)
                    mContacText1s = SdlDB.DBServer.LoadAllContactText1s();
                return mContacText1s;
            }
            set { mContacText1s = value; }
        }
        #endregion

        #region ContactText2s
        /// <summary>
        /// Loaded on the first read that finds the field null.
        /// </summary>
        public static List<SdlContactText2> ContactText2s
        {
            get
            {
                if (mContacText2s == null)
                    mContacText2s = SdlDB.DBServer.LoadAllContactText2s();
                return mContacText2s;
            }
            set { mContacText2s = value; }
        }
        #endregion

        #region Countries
        /// <summary>
        /// Unlike the lists around it there is no lazy load: this returns null until a list has
        /// been assigned through the setter.
        /// </summary>
        public static List<SdlCountry> Countries
        {
            get
            {
                return mCountries;
            }
            set { mCountries = value; }
        }
        #endregion


        #region Referals
        /// <summary>
        /// Filled by LoadAllReferals1 on the first read that finds the field null.
        /// </summary>
        public static List<SdlReferal> Referals
        {
            get
            {
                if (mReferals == null)
                    mReferals = SdlDB.DBServer.LoadAllReferals1();
                return mReferals;
            }
            set { mReferals = value; }
        }
        #endregion

        #region Payments
        /// <summary>
        /// Payment types load on the first read and are then served from the cache.
        /// </summary>
        public static List<SdlPaymentType> Payments
        {
            get
            {
                if (mPayments == null)
                    mPayments = SdlDB.DBServer.LoadAllPaymentTypes();

                return mPayments;
            }
            set { mPayments = value; }
        }
        #endregion

        #region ExpenseTypes
        /// <summary>
        /// Expense types load on the first read and are then served from the cache.
        /// </summary>
        public static List<SdlExpenseType> ExpenseTypes
        {
            get
            {
                if (mExpenseTypes == null)
                    mExpenseTypes = SdlDB.DBServer.LoadAllExpenseTypes();

                return mExpenseTypes;
            }
            set { mExpenseTypes = value; }
        }
        #endregion

        #region Levies
        /// <summary>
        /// Levies load on the first read and are then served from the cache.
        /// </summary>
        public static List<LevyInfo> Levies
        {
            get
            {
                if (mLevies == null)
                    mLevies = SdlDB.DBServer.LoadAllLevies();

                return mLevies;
            }
            set { mLevies = value; }
        }
        #endregion

        #region SubCategories
        /// <summary>
        /// Loaded on the first read that finds the field null.
        /// </summary>
        public static List<SubCategory> SubCategories
        {
            get
            {
                if (mSubCategories == null)
                    mSubCategories = SdlDB.DBServer.LoadAllSubCategories();

                return mSubCategories;
            }
            set { mSubCategories = value; }
        }
        #endregion

        #region Predefined Tables
        /// <summary>
        /// Loaded on the first read that finds the field null.
        /// </summary>
        public static List<PredefinedTable> PredefinedTables
        {
            get
            {
                if (mPredefinedTables == null)
                    mPredefinedTables = SdlDB.DBServer.LoadAllPredefinedTables();

                return mPredefinedTables;
            }
            set { mPredefinedTables = value; }
        }
        #endregion

        #region Storage Areas
        /// <summary>
        /// Storage areas load on the first read and are then served from the cache.
        /// </summary>
        public static List<StorageArea> StorageAreas
        {
            get
            {
                if (mStorageAreas == null)
                    mStorageAreas = SdlDB.DBServer.LoadAllStorageAreas();
                return mStorageAreas;
            }
            set { mStorageAreas = value; }
        }
        #endregion

        #region Selling Options
        /// <summary>
        /// Selling options load on the first read and are then served from the cache.
        /// </summary>
        public static List<SellingOptions> SellingOptions
        {
            get
            {
                if (mSellingOptions == null)
                    mSellingOptions = SdlDB.DBServer.LoadAllSellingOptions();

                return mSellingOptions;
            }
            set { mSellingOptions = value; }
        }
        #endregion

        #region IssueReasons
        /// <summary>
        /// A list of plain strings, loaded on the first read; callers share the same list instance.
        /// </summary>
        public static List<string> IssueReasons
        {
            get
            {
                if (mIssueReasons == null)
                    mIssueReasons = SdlDB.DBServer.LoadAllIssueReasons();

                return mIssueReasons;
            }
            set { mIssueReasons = value; }

        }
        #endregion

        #region Product Volumes
        /// <summary>
        /// Loaded on the first read that finds the field null; assign null to force a reload.
        /// </summary>
        public static List<ProductVolume> ProductVolumes
        {
            get
            {
                if (mProductVolumes == null)
                    mProductVolumes = SdlDB.DBServer.LoadAllProductVolumes();

                return mProductVolumes;
            }
            set { mProductVolumes = value; }
        }
        #endregion
    }
}
