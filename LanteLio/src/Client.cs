/*
 * Holds one client record from the Clients table and moves it between the database and memory
 * through OleDb commands built as SQL text. A Client is filled either by load, which reads every
 * column of getSQLStr by fixed ordinal and then pulls contacts, channel figures over a second
 * connection, and remarks, or in bulk by getClients, which sizes an array from a row count before
 * reading. save joins the in-memory product codes into the Products column and derives the
 * per-product flag columns from them. It then picks INSERT or UPDATE by whether the ClientID row
 * exists, and rewrites the contact rows. Static helpers open their own short-lived connection to
 * read or change single values, and file and HTTP helpers list backup and documentation files by
 * naming pattern.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlTypes;
using System.Net;
using System.Text;
using System.IO;

/// <summary>
/// Client contains the Client object, an object containing all vital information about a single registered client on the System
/// , and all functions to control the object, and load it from SQL Server
/// </summary>


namespace LanteLio
{
          /// <summary>
          /// Marked serializable, so every private field below, including the banking strings and
          /// the tmpStr scratch string, is part of any serialized form of a Client. The nested
          /// Contact, PaymentMethodsStruct, ClientStruct and ClientBackupDetails are serializable
          /// as well, but HostingInfo carries no such attribute.
          /// </summary>
          [Serializable]
        public class Client
        {
                    //Client Variables
                private int mClientID;
                /// <summary>
                /// Room counts are written by save and also overwritten directly by updateFromPMS,
                /// which changes the Rooms and ConfRooms columns without going through a Client
                /// object.
                /// </summary>
                private int mRooms;
                private int mConfRooms;
                /// <summary>
                /// VenueStatusID drives several queries in this class: getActiveSupport treats 1 as
                /// active, getCompanyGroupList keeps statuses 1 and 3, and getClientStruct leaves
                /// out status 4 unless the row is a prospect.
                /// </summary>
                private int mVenueStatusID;
                /// <summary>
                /// Outstanding-month counts are read from ordinals 3 and 4 by both loaders, but
                /// neither the INSERT nor the UPDATE in save lists these columns, so changes made
                /// through their properties stay in memory.
                /// </summary>
                private int mSupportMonthsOutstanding;
                private int mSupportOtherMonthsOutstanding;
                /// <summary>
                /// Responsible user ID is read from the Responsible_UserID column at ordinal 11;
                /// the INSERT in save writes it with plain ToString while the UPDATE passes it
                /// through DBCommands.SQLSetId.
                /// </summary>
                private int mResponsibleUserID;
                private bool mSBE;
                private bool mDEMO;
                private bool mConsent;
                private string mName;
                private string mVersion;
                private string mWebsite;
                private string mCompanyGroup;
                private string mMessage;
                /// <summary>
                /// Remarks array filled at the very end of load by LanteLio.Remarks.GetRemarks;
                /// initialise sets it to null and getClients never fills it, so clients from a bulk
                /// load keep null here.
                /// </summary>
                private LanteLio.Remarks[] mRemarks;
                /// <summary>
                /// Single remark string, separate from the mRemarks array: it maps to the Remarks
                /// column of Clients at ordinal 10 and is written back there by both branches of
                /// save.
                /// </summary>
                private string mRemark;
                private string mPosName;
                /// <summary>
                /// Support amounts are decimals read with SQLGetDecimal; save binds mSupportAmount
                /// as an OleDb Currency parameter, while mSupportOtherAmount is read but appears in
                /// neither save statement.
                /// </summary>
                private decimal mSupportAmount;
                private decimal mSupportOtherAmount;
                /// <summary>
                /// Host text used by GetHostingDetails, which takes the number after the last colon
                /// as a port. UpdateWCFURL stores it lower-cased with spaces and any http or https
                /// prefix removed.
                /// </summary>
                private string mWCFURL;
                /// <summary>
                /// Join date: save binds only its date part, so any time of day set in memory is
                /// dropped in the database.
                /// </summary>
                private DateTime mJoined;
                /// <summary>
                /// Starts at DateTime.MinValue, the same as the type default. save never writes
                /// this field; it always sends the current time for the DateSaved column instead.
                /// </summary>
                private DateTime mDateSaved = DateTime.MinValue;
                /// <summary>
                /// Contact rows for this client, as an array of structs. It is null until
                /// loadContacts runs, and stays null for a client ID of zero or less. saveContacts
                /// treats null as leave the stored contacts alone, whereas an empty array deletes
                /// all of them.
                /// </summary>
                private Client.Contact[] mContacts;
                private int mSupportAreaID;
                /// <summary>
                /// Industry text, read at ordinal 60 and written by both save branches as a string
                /// literal.
                /// </summary>
                private string mIndustry;
                /// <summary>
                /// Of the PMS billing fields, only the payment method ID is written by save; the
                /// dates, partner, company and agent values below are read by load at ordinals 28
                /// to 36 and otherwise live only in memory.
                /// </summary>
                private int mPMSPaymentMethodID;
                private bool mExportInvoice;
                private DateTime mPMSNextInvoiceDate;
                private DateTime mPMSCommencementDate;
                private int mPMSPartnerID;
                /// <summary>
                /// Percentage fields of type Int16 are read with SQLGetInt16 for the PMS and agent
                /// values, while the CRS and OW percentages come from floats rounded by
                /// Convert.ToInt16 in loadOnlineClientData.
                /// </summary>
                private Int16 mPMSCompanyPerc;
                private decimal mPMSCompanyAmount;
                private DateTime mPMSCompanyEndDate;
                private int mPMSAgentID;
                private Int16 mPMSAgentPerc;
                private decimal mPMSAgentAmount;
                /// <summary>
                /// Group company ID, read by load at ordinal 47 and set to -1 by initialise;
                /// neither save statement lists it.
                /// </summary>
                private int mPMSGroupCompanyID;

                /// <summary>
                /// CRS billing: payment method, next invoice date and agent values come from the
                /// Clients row, while commencement date, percentage, amount and monthly amount are
                /// replaced by loadOnlineClientData from the channel database.
                /// </summary>
                private int mCRSPaymentMethodID;
                private DateTime mCRSNextInvoiceDate;
                private DateTime mCRSCommencementDate;
                private Int16 mCRSPerc;
                private decimal mCRSAmount;
                /// <summary>
                /// Monthly amount exists only in memory: it is filled from column 4 of the channel
                /// query and is not part of either save statement.
                /// </summary>
                private decimal mCRSMonthlyAmount;
                private int mCRSAgentID;
                private Int16 mCRSAgentPerc;
                private decimal mCRSAgentAmount;
                /// <summary>
                /// Accommodation totals are sums of AccommodationTotal over trailing windows of
                /// one, three, six and twelve months ending at the moment loadOnlineClientData
                /// runs; they are exposed through read-only properties only.
                /// </summary>
                private decimal mCRSAccomTotalOneMonth;
                private decimal mCRSAccomTotalThreeMonths;
                private decimal mCRSAccomTotalSixMonths;
                private decimal mCRSAccomTotalYear;

                /// <summary>
                /// OW billing mirrors the CRS group above; loadOnlineClientData sends a channel row
                /// to these fields when its ChannelID equals 1 and to the CRS fields otherwise.
                /// </summary>
                private int mOWPaymentMethodID;
                private DateTime mOWNextInvoiceDate;
                private DateTime mOWCommencementDate;
                private Int16 mOWPerc;
                private decimal mOWAmount;
                private decimal mOWMonthlyAmount;
                private int mOWAgentID;
                private Int16 mOWAgentPerc;
                private decimal mOWAgentAmount;
                private decimal mOWAccomTotalOneMonth;
                private decimal mOWAccomTotalThreeMonths;
                private decimal mOWAccomTotalSixMonths;
                private decimal mOWAccomTotalYear;
                /// <summary>
                /// No setter exists for this value, which is why getClients assigns the field
                /// directly on each new Client rather than through the property.
                /// </summary>
                private string mPMS2WEBUrl;
                /// <summary>
                /// Ticket count from the COUNT(TicketID) subquery at ordinal 48; a NULL there
                /// becomes 0, and save never writes it.
                /// </summary>
                private int mNumTickets;
                private string mTaxNumber;
                private string mVCSTerminalID;
                private string mPastelAccountNumber;
                private bool mIntellimetrixxInterface;
                private bool mMajesticInterface;
                private bool mIsLite;
                /// <summary>
                /// Read at ordinal 57 before loadOnlineClientData runs; when true that method
                /// returns at once, so the CRS and OW figures keep whatever values they already
                /// held.
                /// </summary>
                private bool mIsDebug;
                private bool mLordaliaPOS;
                private bool mBankingSMS;
                /// <summary>
                /// Banking strings are read as stored, and save trims leading and trailing
                /// whitespace from each before writing, so these fields must not be null when save
                /// runs.
                /// </summary>
                private string mBankingRedirectURL;
                private string mBankingUserGroup;
                private string mBankingCode;
                private string mBankingUsername;
                private string mBankingPassword;
                /// <summary>
                /// Read with GetFloat, with NULL becoming 0, and bound in save as an OleDb Double
                /// parameter.
                /// </summary>
                private float mBankingPerc;
                private int mBankingProductID;
                private int mBankingCurrencyID;
                private string mBankingMotoCode;
                private string mBankingMotoUsername;
                private string mBankingMotoPassword;
                private float mBankingMotoPerc;
                /// <summary>
                /// When true for the moto banking set, this flag is saved alongside the other moto
                /// fields in the final column of both save statements.
                /// </summary>
                private bool mBankingMotoAutoProcessOTA;
                private int mBankingMotoProductID;
                private int mBankingMotoCurrencyID;

                /// <summary>
                /// Invoice text and logo URL are read at ordinals 61 and 62 and written back by
                /// both save branches.
                /// </summary>
                private string mInvText;
                private string mInvLogoURL;
                /// <summary>
                /// Loaded from the eCommerce column, but save writes that column from whether the
                /// product list contains EPAY rather than from this field.
                /// </summary>
                private bool mECommerce;
                /// <summary>
                /// Loaded from the BankingDevice column, but save writes that column from whether
                /// the product list contains MPAY rather than from this field.
                /// </summary>
                private bool mBankingDevice;
                /// <summary>
                /// Debit order amount, bound in save as an OleDb Currency parameter; the other
                /// debit order fields are written as SQL literals.
                /// </summary>
                private decimal mDebitOrderAmount;
                private string mDebitOrderAccHolder;
                private string mDebitOrderBankName;
                private string mDebitOrderBranchName;
                /// <summary>
                /// Branch code is stored as an int through SQLGetId and SQLSetId, so any leading
                /// zeros of a written code are not kept.
                /// </summary>
                private int mDebitOrderBranchCode;
                private string mDebitOrderAccNo;
                /// <summary>
                /// Three independent account-type flags; nothing in this class keeps only one of
                /// them true.
                /// </summary>
                private bool mIsCurrentAcc;
                private bool mIsSavingsAcc;
                private bool mIsTransAcc;
                private string mDebitOrderActiveMonth;
                private bool mIsUnlimited;
                private bool mIs100Trans;

                private string mSerialNo;
                /// <summary>
                /// Currency symbol, returned upper-cased by its property; initialise sets it to an
                /// empty string so that the getter does not meet null.
                /// </summary>
                private string mCurrencySymbol;
                private string mFrequency;
                private string mCreatedUser;
                private string mContactUpdated;
                private string mUserUpdated;

                /// <summary>
                /// Tax percentage set to 14 by initialise and written by save through the TaxPerc
                /// Double parameter; neither load nor getClients reads it back.
                /// </summary>
                private float mTaxPerc;
                /// <summary>
                /// Demo expiry date; both loaders turn a NULL column into today's date, and save
                /// stores the date part only.
                /// </summary>
                private DateTime mDemoExpireDate;
                private bool mDisallowUpgrade;
                /// <summary>
                /// Created here as well as in initialise because the Client(int) constructor goes
                /// straight to load, and load appends the parsed product codes to this list with
                /// AddRange.
                /// </summary>
                private List<string> mProducts = new List<string>();
                /// <summary>
                /// Flag name kept exactly as spelled in the OnlineTermsRecieved column it maps to.
                /// </summary>
                private bool mOnlineTermsRecieved;
                private bool mRequestBackup;
                /// <summary>
                /// Prospect flags: mIsProspect is also read on its own by the static isProspect,
                /// and getClientStruct includes prospects whatever their venue status.
                /// </summary>
                private bool mIsProspect;
                private bool mArchive;
                /// <summary>
                /// Prospect status ID is saved; its display name in mProspectStatusName comes from
                /// a subquery at ordinal 104 and is never written back.
                /// </summary>
                private int mProspectStatusID;
                private string mProspectStatusName;
                private bool mProductLead;

                /// <summary>
                /// Display names from subqueries at ordinals 102 and 103 for the venue status and
                /// support area; they are read-only in the database sense, since save writes only
                /// the IDs.
                /// </summary>
                private string mVenueStatus;
                private string mSupportAreaName;

                private string mPhysicalAddress;
                private string mPhysicalProv;
                private string mPhysicalCode;
                private string mPhysicalCity;
                /// <summary>
                /// Country IDs for the physical and postal addresses default to the same fixed
                /// value in initialise.
                /// </summary>
                private int mPhysicalCountryID;

                private string mPostalAddress;
                private string mPostalProv;
                private string mPostalCode;
                private string mPostalCity;
                private int mPostalCountryID;
                /// <summary>
                /// Cancellation date; a NULL column becomes SqlDateTime.MinValue, the smallest
                /// value SQL Server datetime accepts, and save binds its date part.
                /// </summary>
                private DateTime mDateCancelled;
                private string mCancelReason;
                /// <summary>
                /// Not set by initialise or by any loader here, so it is null unless a caller
                /// assigns a list through HandledProducts.
                /// </summary>
                private List<int> mHandledProducts;
                /// <summary>
                /// Scratch string for save: holds the comma-joined product codes between the
                /// joining loop and the Products parameter binding, and is reset at the start of
                /// every save.
                /// </summary>
                private string tmpStr = "";
                /// <summary>
                /// Public access to mDateCancelled
                /// </summary>
                public DateTime DateCancelled
                {
                        // Holds SqlDateTime.MinValue rather than DateTime.MinValue when no
                        // cancellation is recorded, both after initialise and after loading a NULL
                        // column.
                        get
                        {
                                return mDateCancelled;
                        }
                        set
                        {
                                mDateCancelled = value;
                        }
                }
                /// <summary>
                /// Public access to mCancelReason
                /// </summary>
                public string CancelReason
                {
                        get
                        {
                                return mCancelReason;
                        }
                        set
                        {
                                mCancelReason = value;
                        }
                }
                /// <summary>
                /// Public access to mWCFURL
                /// </summary>
                public string WCFURL
                {
                        // Stored as host text; GetHostingDetails splits on the last colon of this
                        // value, so a value like host:8085 yields port 8085.
                        get
                        {
                                return mWCFURL;
                        }
                        set
                        {
                                mWCFURL = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingCode
                /// </summary>
                public string BankingCode
                {
                        // The banking getters and setters below store values as given; trimming
                        // happens only when save builds its SQL, so the in-memory value can still
                        // carry surrounding spaces.
                        get
                        {
                                return mBankingCode;
                        }
                        set
                        {
                                mBankingCode = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingMotoCode
                /// </summary>
                public string BankingMotoCode
                {
                        get
                        {
                                return mBankingMotoCode;
                        }
                        set
                        {
                                mBankingMotoCode = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingUsername
                /// </summary>
                public string BankingUsername
                {
                        get
                        {
                                return mBankingUsername;
                        }
                        set
                        {
                                mBankingUsername = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingMotoUsername
                /// </summary>
                public string BankingMotoUsername
                {
                        get
                        {
                                return mBankingMotoUsername;
                        }
                        set
                        {
                                mBankingMotoUsername = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingPassword
                /// </summary>
                public string BankingPassword
                {
                        get
                        {
                                return mBankingPassword;
                        }
                        set
                        {
                                mBankingPassword = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingMotoPassword
                /// </summary>
                public string BankingMotoPassword
                {
                        get
                        {
                                return mBankingMotoPassword;
                        }
                        set
                        {
                                mBankingMotoPassword = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingUserGroup
                /// </summary>
                public string BankingUserGroup
                {
                        get
                        {
                                return mBankingUserGroup;
                        }
                        set
                        {
                                mBankingUserGroup = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingPerc
                /// </summary>
                public float BankingPerc
                {
                        // A float percentage, 0 when the column is NULL, saved through the
                        // BankingPerc Double parameter.
                        get
                        {
                                return mBankingPerc;
                        }
                        set
                        {
                                mBankingPerc = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingMotoPerc
                /// </summary>
                public float BankingMotoPerc
                {
                        get
                        {
                                return mBankingMotoPerc;
                        }
                        set
                        {
                                mBankingMotoPerc = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingMotoAutoProcessOTA
                /// </summary>
                public bool BankingMotoAutoProcessOTA
                {
                        get
                        {
                                return mBankingMotoAutoProcessOTA;
                        }
                        set
                        {
                                mBankingMotoAutoProcessOTA = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingSMS
                /// </summary>
                public bool BankingSMS
                {
                        get
                        {
                                return mBankingSMS;
                        }
                        set
                        {
                                mBankingSMS = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingProductID
                /// </summary>
                public int BankingProductID
                {
                        get
                        {
                                return mBankingProductID;
                        }
                        set
                        {
                                mBankingProductID = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingMotoProductID
                /// </summary>
                public int BankingMotoProductID
                {
                        get
                        {
                                return mBankingMotoProductID;
                        }
                        set
                        {
                                mBankingMotoProductID = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingCurrencyID
                /// </summary>
                public int BankingCurrencyID
                {
                        get
                        {
                                return mBankingCurrencyID;
                        }
                        set
                        {
                                mBankingCurrencyID = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingMotoCurrencyID
                /// </summary>
                public int BankingMotoCurrencyID
                {
                        get
                        {
                                return mBankingMotoCurrencyID;
                        }
                        set
                        {
                                mBankingMotoCurrencyID = value;
                        }
                }
                /// <summary>
                /// Public access to mBankingRedirectURL
                /// </summary>
                public string BankingRedirectURL
                {
                        get
                        {
                                return mBankingRedirectURL;
                        }
                        set
                        {
                                mBankingRedirectURL = value;
                        }
                }
                /// <summary>
                /// Public access to LordaliaPOS
                /// </summary>
                public bool LordaliaPOS
                {
                        // Derived from the product list rather than stored: true only when it
                        // holds an entry exactly equal to POS, since List.Contains compares whole
                        // strings case-sensitively, so POSI_G does not count.
                        get
                        {
                                return mProducts.Contains("POS");
                        }
                }
                /// <summary>
                /// Public access to mIsDebug
                /// </summary>
                public bool IsDebug
                {
                        get
                        {
                                return mIsDebug;
                        }
                        set
                        {
                                mIsDebug = value;
                        }
                }
                /// <summary>
                /// Public access to mIsLite
                /// </summary>
                public bool IsLite
                {
                        get
                        {
                                return mIsLite;
                        }
                        set
                        {
                                mIsLite = value;
                        }
                }
                /// <summary>
                /// Public access to IntellimetrixxInterface
                /// </summary>
                public bool IntellimetrixxInterface
                {
                        // True when the product list contains the exact code GREVUE; there is no
                        // setter, so enabling it means adding that code to Products.
                        get
                        {
                                return mProducts.Contains("GREVUE");
                        }
                }
                /// <summary>
                /// Public access to MajesticInterface
                /// </summary>
                public bool MajesticInterface
                {
                        // True when the product list contains the exact code MJEST; like the other
                        // derived flags it changes only through the Products list.
                        get
                        {
                                return mProducts.Contains("MJEST");
                        }
                }
                /// <summary>
                /// Public access to mExportInvoice
                /// </summary>
                public bool ExportInvoice
                {
                        get
                        {
                                return mExportInvoice;
                        }
                        set
                        {
                                mExportInvoice = value;
                        }
                }
                /// <summary>
                /// Public access to mTaxNumber
                /// </summary>
                public string TaxNumber
                {
                        get
                        {
                                return mTaxNumber;
                        }
                        set
                        {
                                mTaxNumber = value;
                        }
                }
                /// <summary>
                /// Public access to mHandledProducts
                /// </summary>
                public List<int> HandledProducts
                {
                        // Returns the list itself, not a copy, so callers that change it change
                        // this object's state; it is null until a caller sets it.
                        get
                        {
                                return mHandledProducts;
                        }
                        set
                        {
                                mHandledProducts = value;
                        }
                }
                /// <summary>
                /// Public access to mVCSTerminalID
                /// </summary>
                public string VCSTerminalID
                {
                        get
                        {
                                return mVCSTerminalID;
                        }
                        set
                        {
                                mVCSTerminalID = value;
                        }
                }
                /// <summary>
                /// Public access to mPastelAccountNumber
                /// </summary>
                public string PastelAccountNumber
                {
                        get
                        {
                                return mPastelAccountNumber;
                        }
                        set
                        {
                                mPastelAccountNumber = value;
                        }
                }
                /// <summary>
                /// Public access to mProducts
                /// </summary>
                public List<string> Products
                {
                        // Returns the live list: ProductEnableDisable adds and removes codes on it
                        // directly, and the next save joins whatever it holds into the Products
                        // column and recomputes the flag columns.
                        get
                        {
                                return mProducts;
                        }
                        // Assigning null here makes the derived product properties and the joining
                        // loop in save throw NullReferenceException, because both call into the
                        // list without a null check.
                        set
                        {
                                mProducts = value;
                        }
                }
                /// <summary>
                /// Public access to mPMS2WEBUrl
                /// </summary>
                public string PMS2WEBUrl
                {
                        // Read-only; the value comes from ordinal 49 in both loaders and is never
                        // saved by this class.
                        get
                        {
                                return mPMS2WEBUrl;
                        }
                }
                /// <summary>
                /// Public access to mCRSAccomTotalOneMonth
                /// </summary>
                public decimal CRSAccomTotalOneMonth
                {
                        // Read-only totals filled only by loadOnlineClientData; clients from
                        // getClients, which never calls that method, keep the zeros from
                        // initialise.
                        get
                        {
                                return mCRSAccomTotalOneMonth;
                        }
                }
                /// <summary>
                /// Public access to mCRSAccomTotalThreeMonths
                /// </summary>
                public decimal CRSAccomTotalThreeMonths
                {
                        get
                        {
                                return mCRSAccomTotalThreeMonths;
                        }
                }
                /// <summary>
                /// Public access to mCRSAccomTotalSixMonths
                /// </summary>
                public decimal CRSAccomTotalSixMonths
                {
                        get
                        {
                                return mCRSAccomTotalSixMonths;
                        }
                }
                /// <summary>
                /// Public access to mCRSAccomTotalYear
                /// </summary>
                public decimal CRSAccomTotalYear
                {
                        get
                        {
                                return mCRSAccomTotalYear;
                        }
                }
                /// <summary>
                /// Public access to mOWAccomTotalOneMonth
                /// </summary>
                public decimal OWAccomTotalOneMonth
                {
                        get
                        {
                                return mOWAccomTotalOneMonth;
                        }
                }
                /// <summary>
                /// Public access to mOWAccomTotalThreeMonths
                /// </summary>
                public decimal OWAccomTotalThreeMonths
                {
                        get
                        {
                                return mOWAccomTotalThreeMonths;
                        }
                }
                /// <summary>
                /// Public access to mOWAccomTotalSixMonths
                /// </summary>
                public decimal OWAccomTotalSixMonths
                {
                        get
                        {
                                return mOWAccomTotalSixMonths;
                        }
                }
                /// <summary>
                /// Public access to mOWAccomTotalYear
                /// </summary>
                public decimal OWAccomTotalYear
                {
                        get
                        {
                                return mOWAccomTotalYear;
                        }
                }
                /// <summary>
                /// Public access to mNumTickets
                /// </summary>
                public int NumTickets
                {
                        // The setter changes only memory: the count comes from a subquery on
                        // Tickets and save has no column for it.
                        get
                        {
                                return mNumTickets;
                        }
                        set
                        {
                                mNumTickets = value;
                        }
                }
                /// <summary>
                /// Public access to mPMSGroupCompanyID
                /// </summary>
                public int PMSGroupCompanyID
                {
                        get
                        {
                                return mPMSGroupCompanyID;
                        }
                        set
                        {
                                mPMSGroupCompanyID = value;
                        }
                }
                /// <summary>
                /// Public access to mPMSPaymentMethodID
                /// </summary>
                public int PMSPaymentMethodID
                {
                        get
                        {
                                return mPMSPaymentMethodID;
                        }
                        set
                        {
                                mPMSPaymentMethodID = value;
                        }
                }
                /// <summary>
                /// Public access to mPMSNextInvoiceDate
                /// </summary>
                public DateTime PMSNextInvoiceDate
                {
                        get
                        {
                                return mPMSNextInvoiceDate;
                        }
                        set
                        {
                                mPMSNextInvoiceDate = value;
                        }
                }
                /// <summary>
                /// Public access to mPMSCommencementDate
                /// </summary>
                public DateTime PMSCommencementDate
                {
                        get
                        {
                                return mPMSCommencementDate;
                        }
                        set
                        {
                                mPMSCommencementDate = value;
                        }
                }
                /// <summary>
                /// Public access to mPMSPartnerID
                /// </summary>
                public int PMSPartnerID
                {
                        get
                        {
                                return mPMSPartnerID;
                        }
                        set
                        {
                                mPMSPartnerID = value;
                        }
                }
                /// <summary>
                /// Public access to mPMSCompanyPerc
                /// </summary>
                public Int16 PMSCompanyPerc
                {
                        get
                        {
                                return mPMSCompanyPerc;
                        }
                        set
                        {
                                mPMSCompanyPerc = value;
                        }
                }
                /// <summary>
                /// Public access to mPMSCompanyAmount
                /// </summary>
                public decimal PMSCompanyAmount
                {
                        get
                        {
                                return mPMSCompanyAmount;
                        }
                        set
                        {
                                mPMSCompanyAmount = value;
                        }
                }
                /// <summary>
                /// Public access to mPMSCompanyEndDate
                /// </summary>
                public DateTime PMSCompanyEndDate
                {
                        get
                        {
                                return mPMSCompanyEndDate;
                        }
                        set
                        {
                                mPMSCompanyEndDate = value;
                        }
                }
                /// <summary>
                /// Public access to mPMSAgentID
                /// </summary>
                public int PMSAgentID
                {
                        get
                        {
                                return mPMSAgentID;
                        }
                        set
                        {
                                mPMSAgentID = value;
                        }
                }
                /// <summary>
                /// Public access to mPMSAgentPerc
                /// </summary>
                public Int16 PMSAgentPerc
                {
                        get
                        {
                                return mPMSAgentPerc;
                        }
                        set
                        {
                                mPMSAgentPerc = value;
                        }
                }
                /// <summary>
                /// Public access to mPMSAgentAmount
                /// </summary>
                public decimal PMSAgentAmount
                {
                        get
                        {
                                return mPMSAgentAmount;
                        }
                        set
                        {
                                mPMSAgentAmount = value;
                        }
                }

                /// <summary>
                /// Public access to mCRSPaymentMethodID
                /// </summary>
                public int CRSPaymentMethodID
                {
                        get
                        {
                                return mCRSPaymentMethodID;
                        }
                        set
                        {
                                mCRSPaymentMethodID = value;
                        }
                }
                /// <summary>
                /// Public access to mCRSNextInvoiceDate
                /// </summary>
                public DateTime CRSNextInvoiceDate
                {
                        get
                        {
                                return mCRSNextInvoiceDate;
                        }
                        set
                        {
                                mCRSNextInvoiceDate = value;
                        }
                }
                /// <summary>
                /// Public access to mCRSCommencementDate
                /// </summary>
                public DateTime CRSCommencementDate
                {
                        // Read-only, filled from the channel query by loadOnlineClientData with
                        // today's date as the default, yet save still writes it back to
                        // CRSCommencementDate through a Date parameter.
                        get
                        {
                                return mCRSCommencementDate;
                        }
                }
                /// <summary>
                /// Public access to mCRSPerc
                /// </summary>
                public Int16 CRSPerc
                {
                        // Rounded from a float by Convert.ToInt16, which rounds halves to the even
                        // neighbour: 12.5 becomes 12 and 13.5 becomes 14.
                        get
                        {
                                return mCRSPerc;
                        }
                }
                /// <summary>
                /// Public access to mCRSAmount
                /// </summary>
                public decimal CRSAmount
                {
                        get
                        {
                                return mCRSAmount;
                        }
                }
                /// <summary>
                /// Public access to mCRSMonthlyAmount
                /// </summary>
                public decimal CRSMonthlyAmount
                {
                        // Exists only in memory; it comes from column 4 of the channel query and
                        // no save statement carries it.
                        get
                        {
                                return mCRSMonthlyAmount;
                        }
                }
                /// <summary>
                /// Public access to mCRSAgentID
                /// </summary>
                public int CRSAgentID
                {
                        get
                        {
                                return mCRSAgentID;
                        }
                        set
                        {
                                mCRSAgentID = value;
                        }
                }
                /// <summary>
                /// Public access to mCRSAgentPerc
                /// </summary>
                public Int16 CRSAgentPerc
                {
                        get
                        {
                                return mCRSAgentPerc;
                        }
                        set
                        {
                                mCRSAgentPerc = value;
                        }
                }
                /// <summary>
                /// Public access to mCRSAgentAmount
                /// </summary>
                public decimal CRSAgentAmount
                {
                        get
                        {
                                return mCRSAgentAmount;
                        }
                        set
                        {
                                mCRSAgentAmount = value;
                        }
                }

                /// <summary>
                /// Public access to mOWPaymentMethodID
                /// </summary>
                public int OWPaymentMethodID
                {
                        get
                        {
                                return mOWPaymentMethodID;
                        }
                        set
                        {
                                mOWPaymentMethodID = value;
                        }
                }
                /// <summary>
                /// Public access to mOWNextInvoiceDate
                /// </summary>
                public DateTime OWNextInvoiceDate
                {
                        get
                        {
                                return mOWNextInvoiceDate;
                        }
                        set
                        {
                                mOWNextInvoiceDate = value;
                        }
                }
                /// <summary>
                /// Public access to mOWCommencementDate
                /// </summary>
                public DateTime OWCommencementDate
                {
                        // Read-only, filled from the channel row whose ChannelID is 1; save writes
                        // it back to OWCommencementDate through a Date parameter.
                        get
                        {
                                return mOWCommencementDate;
                        }
                }
                /// <summary>
                /// Public access to mOWPerc
                /// </summary>
                public Int16 OWPerc
                {
                        get
                        {
                                return mOWPerc;
                        }
                }
                /// <summary>
                /// Public access to mOWAmount
                /// </summary>
                public decimal OWAmount
                {
                        get
                        {
                                return mOWAmount;
                        }
                }
                /// <summary>
                /// Public access to mOWMonthlyAmount
                /// </summary>
                public decimal OWMonthlyAmount
                {
                        get
                        {
                                return mOWMonthlyAmount;
                        }
                }
                /// <summary>
                /// Public access to mOWAgentID
                /// </summary>
                public int OWAgentID
                {
                        get
                        {
                                return mOWAgentID;
                        }
                        set
                        {
                                mOWAgentID = value;
                        }
                }
                /// <summary>
                /// Public access to mOWAgentPerc
                /// </summary>
                public Int16 OWAgentPerc
                {
                        get
                        {
                                return mOWAgentPerc;
                        }
                        set
                        {
                                mOWAgentPerc = value;
                        }
                }
                /// <summary>
                /// Public access to mOWAgentAmount
                /// </summary>
                public decimal OWAgentAmount
                {
                        get
                        {
                                return mOWAgentAmount;
                        }
                        set
                        {
                                mOWAgentAmount = value;
                        }
                }
                /// <summary>
                /// Public access to mDateSaved
                /// </summary>
                public DateTime DateSaved
                {
                        // Reflects the stored DateSaved after a load, but setting it has no effect
                        // on the database because save always binds the current time.
                        get
                        {
                                return mDateSaved;
                        }
                        set
                        {
                                mDateSaved = value;
                        }
                }
                /// <summary>
                /// Public access to mSupportAreaID
                /// </summary>
                public int SupportAreaID
                {
                        get
                        {
                                return mSupportAreaID;
                        }
                        set
                        {
                                mSupportAreaID = value;
                        }
                }
                /// <summary>
                /// Public access to mClientID
                /// </summary>
                public int ClientID
                {
                        // Must be positive for save, load and loadContacts to do anything. save
                        // inserts when no Clients row has this ID and updates otherwise, so
                        // setting an unused ID creates a new row with exactly that ID.
                        get
                        {
                                return mClientID;
                        }
                        set
                        {
                                mClientID = value;
                        }
                }
                /// <summary>
                /// Public access to mRooms
                /// </summary>
                public int Rooms
                {
                        get
                        {
                                return mRooms;
                        }
                        set
                        {
                                mRooms = value;
                        }
                }
                /// <summary>
                /// Public access to mConfRooms
                /// </summary>
                public int ConfRooms
                {
                        get
                        {
                                return mConfRooms;
                        }
                        set
                        {
                                mConfRooms = value;
                        }
                }
                /// <summary>
                /// Public access to mVenueStatusID
                /// </summary>
                public int VenueStatusID
                {
                        get
                        {
                                return mVenueStatusID;
                        }
                        set
                        {
                                mVenueStatusID = value;
                        }
                }
                /// <summary>
                /// Public access to mSupportMonthsOutstanding
                /// </summary>
                public int SupportMonthsOutstanding
                {
                        get
                        {
                                return mSupportMonthsOutstanding;
                        }
                        set
                        {
                                mSupportMonthsOutstanding = value;
                        }
                }
                /// <summary>
                /// Public access to mSupportOtherMonthsOutstanding
                /// </summary>
                public int SupportOtherMonthsOutstanding
                {
                        get
                        {
                                return mSupportOtherMonthsOutstanding;
                        }
                        set
                        {
                                mSupportOtherMonthsOutstanding = value;
                        }
                }
                /// <summary>
                /// Public access to mResponsibleUserID
                /// </summary>
                public int ResponsibleUserID
                {
                        get
                        {
                                return mResponsibleUserID;
                        }
                        set
                        {
                                mResponsibleUserID = value;
                        }
                }
                /// <summary>
                /// Public access to mSBE
                /// </summary>
                public bool SBE
                {
                        // save writes the SBE column as false in both branches, so a true value
                        // here is kept only in memory.
                        get
                        {
                                return mSBE;
                        }
                        set
                        {
                                mSBE = value;
                        }
                }
                /// <summary>
                /// Public access to POSI
                /// </summary>
                public bool POSI
                {
                        // True when the list holds any of POSI_G, POSI_P or POSI_O; save stores
                        // the same test in the POS column.
                        get
                        {
                                return mProducts.Contains("POSI_G") || mProducts.Contains("POSI_P") || mProducts.Contains("POSI_O");
                        }
                }
                /// <summary>
                /// Public access to TEL
                /// </summary>
                public bool TEL
                {
                        get
                        {
                                return mProducts.Contains("TEL");
                        }
                }
                /// <summary>
                /// Public access to CMS
                /// </summary>
                public bool CMS
                {
                        get
                        {
                                return mProducts.Contains("CMS");
                        }
                }
                /// <summary>
                /// Public access to CRM
                /// </summary>
                public bool CRM
                {
                        // Derived from the code RES, not CRM; save writes the CRM column as false
                        // regardless of this result.
                        get
                        {
                                return mProducts.Contains("RES");
                        }
                }
                /// <summary>
                /// Public access to CSS
                /// </summary>
                public bool CSS
                {
                        get
                        {
                                return mProducts.Contains("CSS");
                        }
                }
                /// <summary>
                /// Public access to SMS
                /// </summary>
                public bool SMS
                {
                        get
                        {
                                return mProducts.Contains("SMS");
                        }
                }
                /// <summary>
                /// Public access to NBINT
                /// </summary>
                public bool NBINT
                {
                        // Derived from the code NB; save writes the same test into the NBINT
                        // column.
                        get
                        {
                                return mProducts.Contains("NB");
                        }
                }
                
                /// <summary>
                /// Public access to GOA
                /// </summary>
                public bool GOA
                {
                    // Derived from the code GOA; this one has no matching column in either save
                    // statement.
                    get
                    {
                        return mProducts.Contains("GOA");
                    }
                }

                /// <summary>
                /// Public access to mDEMO
                /// </summary>
                public bool DEMO
                {
                        get
                        {
                                return mDEMO;
                        }
                        set
                        {
                                mDEMO = value;
                        }
                }
                /// <summary>
                /// Public access to mConsent
                /// </summary>
                public bool Consent
                {
                        get
                        {
                                return mConsent;
                        }
                        set
                        {
                                mConsent = value;
                        }
                }
                /// <summary>
                /// Public access to mName
                /// </summary>
                public string Name
                {
                        get
                        {
                                return mName;
                        }
                        set
                        {
                                mName = value;
                        }
                }
                /// <summary>
                /// Public access to mVersion
                /// </summary>
                public string Version
                {
                        get
                        {
                                return mVersion;
                        }
                        set
                        {
                                mVersion = value;
                        }
                }
                /// <summary>
                /// Public access to mWebsite
                /// </summary>
                public string Website
                {
                        get
                        {
                                return mWebsite;
                        }
                        set
                        {
                                mWebsite = value;
                        }
                }
                /// <summary>
                /// Public access to mCompanyGroup
                /// </summary>
                public string CompanyGroup
                {
                        get
                        {
                                return mCompanyGroup;
                        }
                        set
                        {
                                mCompanyGroup = value;
                        }
                }
                /// <summary>
                /// Public access to mMessage
                /// </summary>
                public string Message
                {
                        get
                        {
                                // initialise seeds this with a fixed licensing message; load
                                // replaces it with the Message column.
                                return mMessage;
                        }
                        set
                        {
                                mMessage = value;
                        }
                }
                /// <summary>
                /// Public access to mRemarks
                /// </summary>
                public LanteLio.Remarks[] Remarks
                {
                        get
                        {
                                return mRemarks;
                        }
                        set
                        {
                                mRemarks = value;
                        }
                }
                /// <summary>
                /// Public access to mRemark
                /// </summary>
                public string Remark
                {
                        get
                        {
                                return mRemark;
                        }
                        set
                        {
                                mRemark = value;
                        }
                }
                /// <summary>
                /// Public access to mSupportAmount
                /// </summary>
                public decimal SupportAmount
                {
                        get
                        {
                                return mSupportAmount;
                        }
                        set
                        {
                                mSupportAmount = value;
                        }
                }
                /// <summary>
                /// Public access to mSupportOtherAmount
                /// </summary>
                public decimal SupportOtherAmount
                {
                        get
                        {
                                return mSupportOtherAmount;
                        }
                        set
                        {
                                mSupportOtherAmount = value;
                        }
                }
                /// <summary>
                /// Public access to mJoined
                /// </summary>
                public DateTime Joined
                {
                        get
                        {
                                return mJoined;
                        }
                        set
                        {
                                mJoined = value;
                        }
                }
                /// <summary>
                /// Public access to mContacts
                /// </summary>
                public Client.Contact[] Contacts
                {
                        get
                        {
                                // The setter swaps the whole array; on the next save, saveContacts
                                // deletes every stored contact of this client whose ContactID is
                                // not in the new array.
                                return mContacts;
                        }
                        set
                        {
                                mContacts = value;
                        }
                }
                /// <summary>
                /// Public access to mIndustry
                /// </summary>
                public string Industry
                {
                        get
                        {
                                return mIndustry;
                        }
                        set
                        {
                                mIndustry = value;
                        }
                }

        /// <summary>
        /// Public access to mInvText
        /// </summary>
        public string InvoiceText
        {
            // Exposed as InvoiceText although the field is mInvText; maps to the InvoiceText
            // column.
            get
            {
                return mInvText;
            }
            set
            {
                mInvText = value;
            }
        }
        /// <summary>
        /// Public access to mInvLogoURL
        /// </summary>
        public string InvoiceLogoURL
        {
            get
            {
                return mInvLogoURL;
            }
            set
            {
                mInvLogoURL = value;
            }
        }

        /// <summary>
        /// Public access to mSerialNo
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return mSerialNo;
            }
            set
            {
                mSerialNo = value;
            }
        }

        /// <summary>
        /// Public access to mDebitOrderAmount
        /// </summary>
        public decimal DebitOrderAmount
        {
            get
            {
                return mDebitOrderAmount;
            }
            set
            {
                mDebitOrderAmount = value;
            }
        }

        /// <summary>
        /// Public access to mDebitOrderAccHolder
        /// </summary>
        public string DebitOrderAccHolder
        {
            get
            {
                return mDebitOrderAccHolder;
            }
            set
            {
                mDebitOrderAccHolder = value;
            }
        }
        /// <summary>
        /// Public access to mDebitOrderBankName
        /// </summary>
        public string DebitOrderBankName
        {
            get
            {
                return mDebitOrderBankName;
            }
            set
            {
                mDebitOrderBankName = value;
            }
        }
        /// <summary>
        /// Public access to mDebitOrderBranchName
        /// </summary>
        public string DebitOrderBranchName
        {
            get
            {
                return mDebitOrderBranchName;
            }
            set
            {
                mDebitOrderBranchName = value;
            }
        }
        /// <summary>
        /// Public access to mDebitOrderBranchCode
        /// </summary>
        public int DebitOrderBranchCode
        {
            get
            {
                return mDebitOrderBranchCode;
            }
            set
            {
                mDebitOrderBranchCode = value;
            }
        }
        /// <summary>
        /// Public access to mDebitOrderAccNo
        /// </summary>
        public string DebitOrderAccNo
        {
            get
            {
                return mDebitOrderAccNo;
            }
            set
            {
                mDebitOrderAccNo = value;
            }
        }
        /// <summary>
        /// Public access to mIsCurrentAcc
        /// </summary>
        public bool IsCurrentAcc
        {
            get
            {
                return mIsCurrentAcc;
            }
            set
            {
                mIsCurrentAcc = value;
            }
        }
        /// <summary>
        /// Public access to mIsSavingsAcc
        /// </summary>
        public bool IsSavingsAcc
        {
            get
            {
                return mIsSavingsAcc;
            }
            set
            {
                mIsSavingsAcc = value;
            }
        }
        /// <summary>
        /// Public access to mIsTransAcc
        /// </summary>
        public bool IsTransAcc
        {
            get
            {
                return mIsTransAcc;
            }
            set
            {
                mIsTransAcc = value;
            }
        }
        /// <summary>
        /// Public access to mDebitOrderActiveMonth
        /// </summary>
        public string DebitOrderActiveMonth
        {
            get
            {
                return mDebitOrderActiveMonth;
            }
            set
            {
                mDebitOrderActiveMonth = value;
            }
        }
        /// <summary>
        /// Public access to mIsUnlimited
        /// </summary>
        public bool IsUnlimited
        {
            get
            {
                return mIsUnlimited;
            }
            set
            {
                mIsUnlimited = value;
            }
        }
        /// <summary>
        /// Public access to mIs100Trans
        /// </summary>
        public bool Is100Trans
        {
            get
            {
                return mIs100Trans;
            }
            set
            {
                mIs100Trans = value;
            }
        }


        /// <summary>
        /// Public access to mCurrencySymbol
        /// </summary>
        public string CurrencySymbol
        {
            // Upper-cases on every read, so a stored usd is returned as USD; the stored field
            // keeps its original case, and a null field makes this getter throw.
            get
            {
                return mCurrencySymbol.ToUpper();
            }
            set
            {
                mCurrencySymbol = value;
            }
        }
        /// <summary>
        /// Public access to mFrequency
        /// </summary>
        public string Frequency
        {
            get
            {
                return mFrequency;
            }
            set
            {
                mFrequency = value;
            }
        }
        /// <summary>
        /// Public access to mCreatedUser
        /// </summary>
        public string CreatedUser
        {
            get
            {
                return mCreatedUser;
            }
            set
            {
                mCreatedUser = value;
            }
        }
        /// <summary>
        /// Public access to mContactUpdated
        /// </summary>
        public string ContactUpdated
        {
            get
            {
                return mContactUpdated;
            }
            set
            {
                mContactUpdated = value;
            }
        }
        /// <summary>
        /// Public access to mUserUpdated
        /// </summary>
        public string UserUpdated
        {
            get
            {
                return mUserUpdated;
            }
            set
            {
                mUserUpdated = value;
            }
        }

                /// <summary>
                /// Public access to mVenueStatus
                /// </summary>
                public string VenueStatus
                {
                        get
                        {
                                return mVenueStatus;
                        }
                        set
                        {
                                mVenueStatus = value;
                        }
                }
                /// <summary>
                /// Public access to mDemoExpireDate
                /// </summary>
                public DateTime DemoExpireDate
                {
                        // save stores only the date part, and both loaders turn a NULL column into
                        // today's date.
                        get
                        {
                                return mDemoExpireDate;
                        }
                        set
                        {
                                mDemoExpireDate = value;
                        }
                }
                /// <summary>
                /// Public access to mDisallowUpgrade
                /// </summary>
                public bool DisallowUpgrade
                {
                        get
                        {
                                return mDisallowUpgrade;
                        }
                        set
                        {
                                mDisallowUpgrade = value;
                        }

                }
                /// <summary>
                /// Public access to mOnlineTermsRecieved
                /// </summary>
                public bool OnlineTermsRecieved
                {
                        get
                        {
                                return mOnlineTermsRecieved;
                        }
                        set
                        {
                                mOnlineTermsRecieved = value;
                        }

                }
                /// <summary>
                /// Public access to mRequestBackup
                /// </summary>
                public bool RequestBackup
                {
                        get
                        {
                                return mRequestBackup;
                        }
                        set
                        {
                                mRequestBackup = value;
                        }

                }
                /// <summary>
                /// Public access to mPhysicalAddress
                /// </summary>
                public string PhysicalAddress
                {
                        get
                        {
                                return mPhysicalAddress;
                        }
                        set
                        {
                                mPhysicalAddress = value;
                        }
                }
                /// <summary>
                /// Public access to mPhysicalProv
                /// </summary>
                public string PhysicalProvince
                {
                        get
                        {
                                return mPhysicalProv;
                        }
                        set
                        {
                                mPhysicalProv = value;
                        }
                }
                /// <summary>
                /// Public access to mPhysicalCode
                /// </summary>
                public string PhysicalCode
                {
                        get
                        {
                                return mPhysicalCode;
                        }
                        set
                        {
                                mPhysicalCode = value;
                        }
                }
                /// <summary>
                /// Public access to mPhysicalCity
                /// </summary>
                public string PhysicalCity
                {
                        get
                        {
                                return mPhysicalCity;
                        }
                        set
                        {
                                mPhysicalCity = value;
                        }
                }
                /// <summary>
                /// Public access to mPhysicalCountryID
                /// </summary>
                public int PhysicalCountryID
                {
                        get
                        {
                                return mPhysicalCountryID;
                        }
                        set
                        {
                                mPhysicalCountryID = value;
                        }
                }
                /// <summary>
                /// Public access to mPostalAddress
                /// </summary>
                public string PostalAddress
                {
                        get
                        {
                                return mPostalAddress;
                        }
                        set
                        {
                                mPostalAddress = value;
                        }
                }
                /// <summary>
                /// Public access to mPostalProv
                /// </summary>
                public string PostalProvince
                {
                        get
                        {
                                return mPostalProv;
                        }
                        set
                        {
                                mPostalProv = value;
                        }
                }
                /// <summary>
                /// Public access to mPostalCode
                /// </summary>
                public string PostalCode
                {
                        get
                        {
                                return mPostalCode;
                        }
                        set
                        {
                                mPostalCode = value;
                        }
                }
                /// <summary>
                /// Public access to mPostalCity
                /// </summary>
                public string PostalCity
                {
                        get
                        {
                                return mPostalCity;
                        }
                        set
                        {
                                mPostalCity = value;
                        }
                }
                /// <summary>
                /// Public access to mPostalCountryID
                /// </summary>
                public int PostalCountryID
                {
                        get
                        {
                                return mPostalCountryID;
                        }
                        set
                        {
                                mPostalCountryID = value;
                        }
                }
                /// <summary>
                /// Public access to mIsProspect
                /// </summary>
                public bool IsProspect
                {
                        get
                        {
                                return mIsProspect;
                        }
                        set
                        {
                                mIsProspect = value;
                        }
                }
                /// <summary>
                /// Public access to mArchive
                /// </summary>
                public bool Archive
                {
                        get
                        {
                                return mArchive;
                        }
                        set
                        {
                                mArchive = value;
                        }
                }
                /// <summary>
                /// Public access to mProspectStatusID
                /// </summary>
                public int ProspectStatusID
                {
                        get
                        {
                                return mProspectStatusID;
                        }
                        set
                        {
                                mProspectStatusID = value;
                        }
                }
                /// <summary>
                /// Public access to mProspectStatusName
                /// </summary>
                public string ProspectStatusName
                {
                        get
                        {
                                return mProspectStatusName;
                        }
                        set
                        {
                                mProspectStatusName = value;
                        }
                }
                /// <summary>
                /// Public access to mProductLead
                /// </summary>
                public bool ProductLead
                {
                        get
                        {
                                return mProductLead;
                        }
                        set
                        {
                                mProductLead = value;
                        }
                }
                /// <summary>
                /// Public access to mSupportAreaName
                /// </summary>
                public string SupportAreaName
                {
                        get
                        {
                                return mSupportAreaName;
                        }
                        set
                        {
                                mSupportAreaName = value;
                        }
                }
                /// <summary>
                /// Public constructor creating an empty client with default values
                /// </summary>
                public Client()
                {
                        // Every field gets its initialise default; nothing is read from the
                        // database.
                        initialise();
                }

                /// <summary>
                /// Public constructor loading Client info from SQL Server
                /// </summary>
                /// <param name="clientID">Client ID</param>
                public Client(int clientID)
                {
                        // Only positive IDs trigger load, which does not call initialise first, so
                        // fields the query does not fill keep their type defaults or field
                        // initializers. An ID of zero or less gives the same defaults as the
                        // parameterless constructor.
                        if (clientID > 0) { load(clientID); }
                        else { initialise(); }
                }

                /// <summary>
                /// Public initialise() function, to reset all variables to default values
                /// </summary>
                public void initialise()
                {
                        // Resets every field to a fixed default. Client() and Client(int) for IDs
                        // of zero or less rely on it, and getClients calls it for each row through
                        // new Client(), so columns those readers skip keep these values.
                        mClientID = 0;
                        mRooms = 0;
                        mConfRooms = 0;
                        // Support area, venue status and responsible user start at fixed IDs
                        // rather than 0, so a new client saved without changing them stores these
                        // IDs.
                        mSupportAreaID = 81004;
                        mVenueStatusID = 1;
                        mResponsibleUserID = 8;
                        mSupportMonthsOutstanding = 0;
                        mSupportOtherMonthsOutstanding = 0;
                        mSBE = true;
                        mDEMO = false;
                        mConsent = false;
                        mName = "";
                        mVersion = "";
                        mWebsite = "";
                        mCompanyGroup = "";
                        // A new client carries this licensing message until a caller or load
                        // replaces it.
                        mMessage = "You are not licenced to use this function.";
                        mRemark = "";
                        mRemarks = null;
                        mPosName = "";
                        mSupportAmount = 0;
                        mSupportOtherAmount = 0;
                        // Date fields default to the current moment, and save later keeps only
                        // their date parts.
                        mJoined = DateTime.Now;
                        mContacts = null;
                        mDateSaved = DateTime.MinValue;
                        mIndustry = "";
                        // Payment method, partner, agent and group IDs start at -1 rather than 0,
                        // which is what save writes if they are never changed.
                        mPMSPaymentMethodID = -1;
                        mPMSNextInvoiceDate = DateTime.Now;
                        mPMSCommencementDate = DateTime.Now;
                        mPMSPartnerID = -1;
                        mPMSCompanyPerc = 0;
                        mPMSCompanyAmount = 0;
                        mPMSCompanyEndDate = DateTime.Now;
                        mPMSAgentID = -1;
                        mPMSAgentPerc = 0;
                        mPMSAgentAmount = 0;
                        mPMSGroupCompanyID = -1;

                        mCRSPaymentMethodID = -1;
                        mCRSNextInvoiceDate = DateTime.Now;
                        mCRSCommencementDate = DateTime.Now;
                        mCRSPerc = 0;
                        mCRSAmount = 0;
                        mCRSAgentID = -1;
                        mCRSAgentPerc = 0;
                        mCRSAgentAmount = 0;
                        mCRSAccomTotalOneMonth = 0;
                        mCRSAccomTotalThreeMonths = 0;
                        mCRSAccomTotalSixMonths = 0;
                        mCRSAccomTotalYear = 0;

                        mOWPaymentMethodID = -1;
                        mOWNextInvoiceDate = DateTime.Now;
                        mOWCommencementDate = DateTime.Now;
                        mOWPerc = 0;
                        mOWAmount = 0;
                        mOWAgentID = -1;
                        mOWAgentPerc = 0;
                        mOWAgentAmount = 0;
                        mOWAccomTotalOneMonth = 0;
                        mOWAccomTotalThreeMonths = 0;
                        mOWAccomTotalSixMonths = 0;
                        mOWAccomTotalYear = 0;
                        mNumTickets = 0;
                        mPMS2WEBUrl = "";
                        mTaxNumber = "";
                        mVCSTerminalID = "";
                        mPastelAccountNumber = "";
                        mExportInvoice = false;
                        mIntellimetrixxInterface = false;
                        mMajesticInterface = false;
                        mIsLite = false;
                        mIsDebug = false;
                        mLordaliaPOS = false;
                        mBankingUserGroup = "";
                        mBankingSMS = false;
                        mBankingRedirectURL = "";
                        mBankingCode = "";
                        mBankingUsername = "";
                        mBankingPassword = "";
                        mBankingPerc = 0;
                        mBankingProductID = 0;
                        // Currency IDs for both banking sets also start at -1, while the product
                        // IDs start at 0.
                        mBankingCurrencyID = -1;
                        mBankingMotoCode = "";
                        mBankingMotoUsername = "";
                        mBankingMotoPassword = "";
                        mBankingMotoPerc = 0;
                        mBankingMotoAutoProcessOTA = false;
                        mBankingMotoProductID = 0;
                        mBankingMotoCurrencyID = -1;

                        mInvText = "";
                        mInvLogoURL = "";
                        mECommerce = false;
                        mBankingDevice = false;
                        mDebitOrderAmount = 0;
                        mDebitOrderAccHolder = "";
                        mDebitOrderBankName = "";
                        mDebitOrderBranchName = "";
                        mDebitOrderBranchCode = 0;
                        mDebitOrderAccNo = "";
                        mIsCurrentAcc = false;
                        mIsSavingsAcc = false;
                        mIsTransAcc = false;
                        mDebitOrderActiveMonth = "";
                        mIsUnlimited = false;
                        mIs100Trans = false;

                        mCurrencySymbol = "";
                        mFrequency = "";
                        mContactUpdated = "";
                        mUserUpdated = "";
                        mCreatedUser = "";
                        // A fresh empty list, so derived product properties return false and save
                        // writes an empty Products string.
                        mProducts = new List<string>();
                        // The only place mTaxPerc gets a nonzero value; save writes it through the
                        // TaxPerc parameter.
                        mTaxPerc = 14f;
                        mDemoExpireDate = DateTime.Now;
                        mDisallowUpgrade = false;
                        mOnlineTermsRecieved = false;
                        mRequestBackup = false;
                        mIsProspect = false;
                        mArchive = false;
                        mProspectStatusID = 0;
                        mProspectStatusName = "";
                        mProductLead = false;

                        mPhysicalAddress = "";
                        mPhysicalProv = "";
                        mPhysicalCode = "";
                        mPhysicalCity = "";
                        // Both country IDs share the same fixed default.
                        mPhysicalCountryID = 223;

                        mPostalAddress = "";
                        mPostalProv = "";
                        mPostalCode = "";
                        mPostalCity = "";
                        mPostalCountryID = 223;
                        mSupportAreaName = "";
                        // Set through the property to the smallest SQL Server datetime value
                        // rather than DateTime.MinValue, matching how a NULL DateCancelled is
                        // loaded.
                        DateCancelled = SqlDateTime.MinValue.Value;
                        CancelReason = "";
                }

            /// <summary>
            /// Reads Responsible_UserID for one client. It returns -1 when the ID is not positive
            /// or no row matches; if several rows came back, the loop would keep the last value.
            /// </summary>
            public static int getClientResponsibleUserID(int clientID)
            {
                int result = -1;
                OleDbDataReader objRdr;
                OleDbConnection cn = DBCommands.newConnection();
                // The connection object exists before this guard but is only opened inside the
                // try, so the early return leaves nothing open.
                if (clientID <= 0) { return result; }

                try
                {
                    string sql = "SELECT Responsible_UserID FROM Clients WHERE ClientID=" + clientID.ToString();

                    cn.Open();
                    OleDbCommand cmd = new OleDbCommand(sql, cn);
                    objRdr = cmd.ExecuteReader();
                    while (objRdr.Read())
                    {
                        result = DBCommands.SQLGetId(objRdr, 0);
                    }//end while
                    objRdr.Close();
                    cn.Close();
                }
                catch (System.Exception e)
                {
                    // On failure the connection is closed, the error is logged with -1 as the
                    // client argument, and a new exception wraps the original, so callers never
                    // get a partial value.
                    cn.Close();
                    DBCommands.WriteLog(e,-1);
                    throw new System.Exception("Could not load Responsible UserID", e);
                }

                return result;
            }

        /// <summary>
        /// Reads the Name column for one client; an empty string means either a non-positive ID or
        /// no matching row.
        /// </summary>
        public static string getClientName(int clientID)
        {
            string result = "";
            OleDbDataReader objRdr;
            OleDbConnection cn = DBCommands.newConnection();
            if (clientID <= 0) { return ""; }

            try
            {
                string sql = "SELECT Name FROM Clients WHERE ClientID=" + clientID.ToString();

                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                while (objRdr.Read())
                {
                    result = DBCommands.SQLGetString(objRdr, 0);
                }//end while
                objRdr.Close();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, clientID);
                // The wrapped message names the operation, and the logged client ID is the one
                // requested.
                throw new System.Exception("Could not load Client Name", e);
            }

            return result;
        }

        /// <summary>
        /// Reads IsProspect for one client, false for a non-positive ID or a missing row.
        /// </summary>
        public static bool isProspect(int clientID)
        {
            bool result = false;
            OleDbDataReader objRdr;
            OleDbConnection cn = DBCommands.newConnection();
            if (clientID <= 0) { return false; }

            try
            {
                string sql = "SELECT IsProspect FROM Clients WHERE ClientID=" + clientID.ToString();

                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                while (objRdr.Read())
                {
                    // GetBoolean is called without a NULL check, so a NULL IsProspect throws and
                    // ends up wrapped in the catch below.
                    result = objRdr.GetBoolean(0);
                }//end while
                objRdr.Close();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, clientID);
                throw new System.Exception("Could not load Client Name", e);
            }

            return result;
        }
        /// <summary>
        /// Looks a client up by exact name: it returns -1 for an empty name, 0 when nothing
        /// matches, and the last ID read when several clients share the name. A null name throws at
        /// the Length check before the try, so it is neither logged nor wrapped.
        /// </summary>
        public static int getClientID(string name)
                {
                        int result = 0;
                        OleDbDataReader objRdr;
                        OleDbConnection cn = DBCommands.newConnection();
                        if(name.Length <= 0) {return -1;}

            try
            {
                // The name becomes SQL text through DBCommands.SQLSetString instead of a bound
                // parameter.
                string sql = "SELECT ClientID FROM Clients WHERE Name=" + DBCommands.SQLSetString(name, true);

                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                while (objRdr.Read())
                {
                    result = DBCommands.SQLGetId(objRdr, 0);
                }//end while
                objRdr.Close();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                // Logs with result, which is still 0 unless a row had already been read when the
                // failure happened.
                DBCommands.WriteLog(e, result);
                throw new System.Exception("Could not load ClientID", e);
            }

            return result;
        }

        /// <summary>
        /// Collects each distinct company group among clients with venue status 1 or 3; the query
        /// has no ORDER BY, so the order is whatever the database returns.
        /// </summary>
        public static List<string> getCompanyGroupList()
        {
            List<string> result = new List<string>();
            OleDbDataReader objRdr;
            OleDbConnection cn = DBCommands.newConnection();
            

            try
            {
                string sql = "SELECT DISTINCT companygroup FROM Clients WHERE VenueStatusID=1 OR VenueStatusID=3";

                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                while (objRdr.Read())
                {
                    // Each distinct value becomes one entry, read through SQLGetString.
                    result.Add(DBCommands.SQLGetString(objRdr, 0));
                }//end while
                objRdr.Close();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, -1);
                throw new System.Exception("Could not load Company group Names", e);
            }

            return result;
        }
        /// <summary>
        /// Public function to check if the client has active support or not
        /// </summary>
        /// <param name="clientID">Client ID</param>
        /// <returns>True or false - client has active support</returns>
        public static bool getActiveSupport(int clientID)
                {
                        // Treats a client as having active support only when its VenueStatusID
                        // equals 1, reading just the first row; a non-positive ID or missing row
                        // gives false.
                        bool result = false;
                        OleDbDataReader objRdr;
                        OleDbConnection cn = DBCommands.newConnection();
                        if(clientID <= 0) {return result;}

            try
            {
                string sql = "SELECT VenueStatusID FROM Clients WHERE ClientID=" + clientID.ToString();

                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                if (objRdr.Read())
                {
                    result = (DBCommands.SQLGetId(objRdr, 0) == 1);
                }//end if
                objRdr.Close();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, clientID);
                throw new System.Exception("Could not load Client Name", e);
            }

            return result;
        }

        /// <summary>
        /// Public function to get a contact email address from their contactID
        /// </summary>
        /// <param name="contactID">Contact ID</param>
        /// <returns>Contact email</returns>
        public static string getClientContactEmail(int contactID)
                {
                        // Looks up by ContactID, not ClientID; an empty string covers both a
                        // non-positive ID and a missing contact.
                        string result = "";
                        OleDbDataReader objRdr;
                        OleDbConnection cn = DBCommands.newConnection();
                        if(contactID <= 0) {return "";}
            try
            {
                string sql = "SELECT Email FROM Contacts WHERE ContactID=" + contactID.ToString();

                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                while (objRdr.Read())
                {
                    result = DBCommands.SQLGetString(objRdr, 0);
                }//end while
                objRdr.Close();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, -1);
                throw new System.Exception("Could not load Contact email", e);
            }

            return result;
        }
        /// <summary>
        /// Public function to get a contact Firstname from their contactID
        /// </summary>
        /// <param name="contactID">Contact ID</param>
        /// <returns>Contact Firstname</returns>
        public static string getClientContactFirstname(int contactID)
                {
                        string result = "";
                        OleDbDataReader objRdr;
                        OleDbConnection cn = DBCommands.newConnection();
                        if(contactID <= 0) {return "";}

            try
            {
                // ISNULL turns a NULL FirstName into an empty string on the server before
                // SQLGetString reads it.
                string sql = "SELECT ISNULL(FirstName, '') FROM Contacts WHERE ContactID=" + contactID.ToString();

                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                while (objRdr.Read())
                {
                    result = DBCommands.SQLGetString(objRdr, 0);
                }//end while
                objRdr.Close();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, -1);
                throw new System.Exception("Could not load Contact Firstname", e);
            }

            return result;
        }
        /// <summary>
        /// Public function to get a contact Lastname from their contactID
        /// </summary>
        /// <param name="contactID">Contact ID</param>
        /// <returns>Contact Lastname</returns>
        public static string getClientContactLastname(int contactID)
                {
                        string result = "";
                        OleDbDataReader objRdr;
                        OleDbConnection cn = DBCommands.newConnection();
                        if(contactID <= 0) {return ""; }
            try
            {
                // Same server-side ISNULL handling as the first-name lookup, here for LastName.
                string sql = "SELECT ISNULL(LastName,'') FROM Contacts WHERE ContactID=" + contactID.ToString();

                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                while (objRdr.Read())
                {
                    result = DBCommands.SQLGetString(objRdr, 0);
                }//end while
                objRdr.Close();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, contactID);
                throw new System.Exception("Could not load Contact Lastname", e);
            }

            return result;
        }
        /// <summary>
        /// Public function to get a contact tel number from their contactID
        /// </summary>
        /// <param name="pContactID">Contact ID</param>
        /// <returns>Contact Tel</returns>
        public static string getClientContactTel(int pContactID)
                {
                        string result = "";
                        OleDbDataReader objRdr;
                        OleDbConnection cn = DBCommands.newConnection();
                        if(pContactID <= 0) {return "";}
            try
            {
                // Tel is returned as stored; saveContacts writes it through SQLSetTelString.
                string sql = "SELECT Tel FROM Contacts WHERE ContactID=" + pContactID.ToString();

                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                while (objRdr.Read())
                {
                    result = DBCommands.SQLGetString(objRdr, 0);
                }//end while
                objRdr.Close();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, pContactID);
                throw new System.Exception("Could not load Contact Tel", e);
            }

            return result;
        }
        /// <summary>
        /// Public function to get a contact fax number from their contactID
        /// </summary>
        /// <param name="pContactID">Contact ID</param>
        /// <returns>Contact Fax</returns>
        public static string getClientContactFax(int pContactID)
                {
                        string result = "";
                        OleDbDataReader objRdr;
                        OleDbConnection cn = DBCommands.newConnection();
                        if(pContactID <= 0) {return "";}

            try
            {
                string sql = "SELECT Fax FROM Contacts WHERE ContactID=" + pContactID.ToString();

                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                while (objRdr.Read())
                {
                    result = DBCommands.SQLGetString(objRdr, 0);
                }//end while
                objRdr.Close();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, pContactID);
                throw new System.Exception("Could not load Contact Fax", e);
            }

            return result;
        }

                /// <summary>
                /// Public function to get client website
                /// </summary>
                /// <param name="pClientID">Client ID</param>
                /// <returns>Client Website</returns>
                public static string getClientWebsite(int pClientID)
                {
                        // Reads the Website column with a single Read, returning an empty string
                        // for a non-positive ID or a missing client.
                        string result = "";
                        OleDbDataReader objRdr;
                        OleDbConnection cn = DBCommands.newConnection();
                        if(pClientID <= 0) {return result;}

            try
            {
                string sql = "SELECT Website FROM Clients WHERE ClientID=" + pClientID.ToString();

                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                if (objRdr.Read())
                {
                    result = DBCommands.SQLGetString(objRdr, 0);
                }//end if
                objRdr.Close();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, pClientID);
                throw new System.Exception("Could not load Client Website", e);
            }

            return result;
        }
        /// <summary>
        /// Public function to get client name from message ID
        /// </summary>
        /// <param name="pMessageID">Message ID</param>
        /// <returns>Client Name</returns>
        public static string getMessageClientName(int pMessageID)
                {
                        string result = "";
                        OleDbDataReader objRdr;
                        OleDbConnection cn = DBCommands.newConnection();
                        if(pMessageID <= 0) {return result;}
            try
            {
                // Finds the client through the Messages table: the inner join keeps only a message
                // whose ClientID has a matching client row.
                string sql = "SELECT Clients.Name FROM Clients INNER JOIN Messages ON Clients.ClientID = Messages.ClientID WHERE Messages.MessageID=" + pMessageID.ToString();

                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                if (objRdr.Read())
                {
                    result = DBCommands.SQLGetString(objRdr, 0);
                }//end if
                objRdr.Close();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, -1);
                throw new System.Exception("Could not load Client Name", e);
            }

            return result;
        }
                /// <summary>
                /// Private function to get the normal SQL string for a Client object
                /// </summary>
                /// <returns>SQL string</returns>
                private static string getSQLStr()
                {
                        // Column order here is the contract for load and getClients, which read by
                        // ordinal: 48 is the ticket count, 85 the comma-joined Products, 102 to
                        // 104 the status and area names, 125 the last column. Inserting or moving
                        // a column shifts every later ordinal in both readers. DISTINCT applies to
                        // the whole row, not only ClientID. The text ends at FROM Clients so
                        // callers append their own WHERE.
                        return "SELECT DISTINCT(Clients.ClientID),Rooms,VenueStatusID,SupportMonthsOutstanding,SupportOtherMonthsOutstanding,Name,Version,Website,CompanyGroup,Message,Remarks,Responsible_UserID,PosName,SupportAmount,SupportOtherAmount,SBE,POS,TEL,CMS,CRM,CSS,SMS,NBINT,DEMO,Joined,DateSaved,SupportAreaID,"
                        +"PMSPaymentMethodID,PMSNextInvoiceDate,PMSCommencementDate,PMSPartnerID,PMSCompanyPerc,PMSCompanyAmount,PMSCompanyEndDate,PMSAgentID,PMSAgentPerc,PMSAgentAmount,"
                        +"CRSPaymentMethodID,CRSNextInvoiceDate,CRSAgentID,CRSAgentPerc,CRSAgentAmount,OWPaymentMethodID,OWNextInvoiceDate,OWAgentID,OWAgentPerc,OWAgentAmount,PMSGroupCompanyID,"
                        +"(SELECT COUNT(TicketID) FROM Tickets WHERE Tickets.ClientID = Clients.ClientID),PMS2WEBUrl,TaxNumber,VCSTerminalID,PastelAccountNumber,ExportInvoice,IntellimetrixxInterface,MajesticInterface,IsLite,IsDebug,LordaliaPOS,ApplicationID,"
                        +"Industry,InvoiceText,InvoiceLogoURL,eCommerce,BankingDevice,LiteApplicationID,DebitOrderAmount,DebitOrderAccHolder,DebitOrderBranchName,DebitOrderBank,DebitOrderBranchCode,DebitOrderAccNo,"
                        +"IsCurrentAccount,IsSavingsAccount,IsTransAccount,DebitOrderActiveMonth,IsUnlimited,Is100Trans,CurrencySymbol,CreatedUser,Frequency,ContactUpdated,UserUpdated,DemoExpireDate,DisallowUpgrade,"
                        +"Products,PhysicalAddress,PhysicalProv,PhysicalCode,PhysicalCity,PhysicalCountryID,PostalAddress,PostalProv,PostalCode,PostalCity,PostalCountryID,RequestBackup,IsProspect,Archive,ProspectStatusID,ProductLead,ConfRooms,"
                        +"(SELECT Name FROM VenueStatuses WHERE VenueStatuses.VenueStatusID=Clients.VenueStatusID),(SELECT Name FROM SupportAreas WHERE SupportAreas.SupportAreaID=Clients.SupportAreaID),(SELECT Name FROM ProspectStatuses WHERE ProspectStatuses.ProspectStatusID=Clients.ProspectStatusID),DateCancelled,CancelReason,WCFURL,Consent,OnlineTermsRecieved,BankingCode,BankingUsername,BankingPassword,BankingUserGroup,BankingPerc,BankingSMS,BankingProductID,BankingCurrencyID,BankingRedirectURL,"
                        +"BankingMotoCode,BankingMotoUsername,BankingMotoPassword,BankingMotoPerc,BankingMotoProductID,BankingMotoCurrencyID,BankingMotoAutoProcessOTA FROM Clients";
                }

                /// <summary>
                /// Public function to get all Client objects in an array
                /// </summary>
                /// <returns>Array of Client objects</returns>
                public static Client[] getClients(string filter)
                {
                        // hasDate is false here, so the DateTime.Today argument is never used by
                        // the full overload.
                        return getClients(filter, true, DateTime.Today, false);
                }
                /// <summary>
                /// Public function to get all Client objects in an array short
                /// </summary>
                /// <returns>Array of Client objects</returns>
                public static Client[] getClientsShort(string filter)
                {
                        // Same defaults as getClients(filter): no date parameter is bound, so the
                        // filter must not rely on one.
                        return getClientsShort(filter, true, DateTime.Today, false);
                }
                /// <summary>
                /// Public function to get all Client objects in an array
                /// </summary>
                /// <returns>Array of Client objects</returns>
                public static Client[] getClients(string filter, bool loadAdresses)
                {
                        return getClients(filter, loadAdresses, DateTime.Today, false);
                }
                /// <summary>
                /// Public function to get all Client objects in an array
                /// </summary>
                /// <returns>Array of Client objects</returns>
                public static Client[] getClients(string filter, DateTime pDate)
                {
                        // hasDate is true, so pDate is bound to a ? placeholder; that placeholder
                        // can only come from the filter, since getSQLStr has none.
                        return getClients(filter, true, pDate, true);
                }
                /// <summary>
                /// Public function to get all Client objects in an array
                /// </summary>
                /// <returns>Array of Client objects</returns>
                public static Client[] getClients(string filter, bool loadAdresses, DateTime pDate)
                {
                        return getClients(filter, loadAdresses, pDate, true);
                }
                /// <summary>
                /// Public function to get all Client objects in an array
                /// </summary>
                /// <returns>Array of Client objects</returns>
                public static Client[] getClients(string filter, bool loadAdresses, DateTime pDate, bool hasDate)
                {
                        // Loads full Client objects in name order in two steps. It first counts
                        // matching distinct IDs to size the array, then reads each row by ordinal
                        // into a fresh Client, loading that client's contacts as it goes. The
                        // result is null when the count is zero.
                        int index = 0;
                        int numClients = 0;
                        Client[] clients = null;
                        OleDbDataReader objRdr;
                        OleDbConnection cn = DBCommands.newConnection();
                        string sql;
                        string extr;
                        extr = "";

                        try
                        {
                        sql = getSQLStr();

                        // A null or whitespace-only filter adds nothing; otherwise it is appended
                        // after a space exactly as given, so it has to start with its own WHERE
                        // clause and must not contain ORDER BY, which is appended below.
                        if (filter != null && filter.Trim().Length > 0)
                        {
                                extr = extr + " " + filter;
                        }
                        //end if
                        if (hasDate)
                        {
                                // The count uses the same filter text, and with hasDate the same
                                // date, so it matches the rows the main query will return, barring
                                // rows changing in between.
                                numClients = DBCommands.countDistinctRows("Clients", "Clients.ClientID", pDate, extr);
                        }
                        else
                        {
                                numClients = DBCommands.countDistinctRows("Clients", "Clients.ClientID", extr);
                        } //end if
                        sql = sql + extr + " ORDER BY Name";

                        // With no matching rows the method returns null, not an empty array, and
                        // the database connection is never opened.
                        if (numClients > 0)
                        {
                                clients = new Client[numClients];

                                cn.Open();
                                OleDbCommand cmd = new OleDbCommand(sql, cn);
                                if (hasDate)
                                {
                                        // OleDb binds ? placeholders by position, so this single
                                        // Date parameter fills the first ? in the filter.
                                        cmd.Parameters.Add("Date", OleDbType.Date).Value = pDate;
                                }
                                //end if
                                objRdr = cmd.ExecuteReader();

                                while (objRdr.Read())
                                {
                                        // Guards against more rows arriving than were counted;
                                        // extra rows are skipped, and if fewer arrive the trailing
                                        // array slots stay null.
                                        if (index < clients.Length)
                                        {
                                                // new Client() runs initialise, so columns this loop
                                                // skips, such as PosName and most PMS, CRS and OW
                                                // values, keep their initialise defaults.
                                                clients[index] = new Client();
                                                clients[index].ClientID = DBCommands.SQLGetId(objRdr, 0);
                                                clients[index].Rooms = DBCommands.SQLGetId(objRdr, 1);
                                                clients[index].VenueStatusID = DBCommands.SQLGetId(objRdr, 2);
                                                clients[index].SupportMonthsOutstanding = DBCommands.SQLGetId(objRdr, 3);
                                                clients[index].SupportOtherMonthsOutstanding = DBCommands.SQLGetId(objRdr, 4);
                                                clients[index].Name = DBCommands.SQLGetString(objRdr, 5);
                                                clients[index].Version = DBCommands.SQLGetString(objRdr, 6);
                                                clients[index].Website = DBCommands.SQLGetString(objRdr, 7);
                                                clients[index].CompanyGroup = DBCommands.SQLGetString(objRdr, 8);
                                                clients[index].Message = DBCommands.SQLGetString(objRdr, 9);
                                                clients[index].Remark = DBCommands.SQLGetString(objRdr, 10);
                                                clients[index].ResponsibleUserID = DBCommands.SQLGetId(objRdr, 11);
                                                clients[index].SupportAmount = DBCommands.SQLGetDecimal(objRdr, 13);
                                                clients[index].SupportOtherAmount = DBCommands.SQLGetDecimal(objRdr, 14);
                                                // SBE, DEMO, Joined, DateSaved and later
                                                // DisallowUpgrade are read without a NULL check, so
                                                // a NULL in any of them throws and aborts the whole
                                                // load through the catch below.
                                                clients[index].SBE = objRdr.GetBoolean(15);
                                                clients[index].DEMO = objRdr.GetBoolean(23);
                                                clients[index].Joined = objRdr.GetDateTime(24);
                                                clients[index].DateSaved = objRdr.GetDateTime(25);
                                                clients[index].SupportAreaID = DBCommands.SQLGetId(objRdr, 26);
                                                // Only ordinal 27 of the PMS, CRS and OW block from
                                                // 27 to 47 is read here; load reads the full block.
                                                clients[index].PMSPaymentMethodID = DBCommands.SQLGetId(objRdr, 27);
                                                // A NULL ticket count is read as 0.
                                                clients[index].NumTickets = objRdr.IsDBNull(48) ? 0 : objRdr.GetInt32(48);
                                                clients[index].mPMS2WEBUrl = DBCommands.SQLGetString(objRdr, 49);
                                                clients[index].TaxNumber = DBCommands.SQLGetString(objRdr, 50);
                                                clients[index].VCSTerminalID = DBCommands.SQLGetString(objRdr, 51);
                                                clients[index].PastelAccountNumber = DBCommands.SQLGetString(objRdr, 52);
                                                clients[index].ExportInvoice = DBCommands.SQLGetBoolean(objRdr, 53);
                                                // Ordinals 54 and 55 are skipped here, and so are
                                                // 58, 59 and 65 further down.
                                                clients[index].IsLite = DBCommands.SQLGetBoolean(objRdr, 56);
                                                clients[index].IsDebug = DBCommands.SQLGetBoolean(objRdr, 57);
                                                clients[index].Industry = DBCommands.SQLGetString(objRdr, 60);
                                                clients[index].InvoiceText = DBCommands.SQLGetString(objRdr, 61);
                                                clients[index].InvoiceLogoURL = DBCommands.SQLGetString(objRdr, 62);
                                                clients[index].mECommerce = DBCommands.SQLGetBoolean(objRdr, 63);
                                                clients[index].mBankingDevice = DBCommands.SQLGetBoolean(objRdr, 64);
                                                clients[index].mDebitOrderAmount = DBCommands.SQLGetDecimal(objRdr, 66);
                                                clients[index].mDebitOrderAccHolder = DBCommands.SQLGetString(objRdr, 67);
                                                clients[index].mDebitOrderBranchName = DBCommands.SQLGetString(objRdr, 68);
                                                clients[index].mDebitOrderBankName = DBCommands.SQLGetString(objRdr, 69);
                                                clients[index].mDebitOrderBranchCode = DBCommands.SQLGetId(objRdr, 70);
                                                clients[index].mDebitOrderAccNo = DBCommands.SQLGetString(objRdr, 71);
                                                clients[index].mIsCurrentAcc = DBCommands.SQLGetBoolean(objRdr, 72);
                                                clients[index].mIsSavingsAcc = DBCommands.SQLGetBoolean(objRdr, 73);
                                                clients[index].mIsTransAcc = DBCommands.SQLGetBoolean(objRdr, 74);
                                                clients[index].mDebitOrderActiveMonth = DBCommands.SQLGetString(objRdr, 75);
                                                clients[index].mIsUnlimited = DBCommands.SQLGetBoolean(objRdr, 76);
                                                clients[index].mIs100Trans = DBCommands.SQLGetBoolean(objRdr, 77);
                                                clients[index].mCurrencySymbol = DBCommands.SQLGetString(objRdr, 78);
                                                clients[index].mCreatedUser = DBCommands.SQLGetString(objRdr, 79);
                                                clients[index].mFrequency = DBCommands.SQLGetString(objRdr, 80);
                                                clients[index].mContactUpdated = DBCommands.SQLGetString(objRdr, 81);
                                                clients[index].mUserUpdated = DBCommands.SQLGetString(objRdr, 82);
                                                // A NULL demo expiry becomes today's date.
                                                clients[index].DemoExpireDate = objRdr.IsDBNull(83) ? DateTime.Today : objRdr.GetDateTime(83);
                                                clients[index].DisallowUpgrade = objRdr.GetBoolean(84);
                                                string s = "";
                                                s = DBCommands.SQLGetString(objRdr, 85);
                                                // Products is a comma-joined string, so TEL,SMS
                                                // becomes the entries TEL and SMS. Split does not
                                                // trim, so TEL, SMS would give an entry with a
                                                // leading space that the exact-match product
                                                // properties would not recognise.
                                                if (string.IsNullOrEmpty(s))
                                                {
                                                        clients[index].mProducts = new List<string>();
                                                }
                                                else
                                                {
                                                        clients[index].mProducts.AddRange(s.Split(','));
                                                }
                                                // Runs while the main reader is still open on cn;
                                                // loadContacts opens its own connection for each
                                                // client and relies on ClientID having been set
                                                // above.
                                                clients[index].loadContacts();
                                                clients[index].mPhysicalAddress = DBCommands.SQLGetString(objRdr, 86);
                                                clients[index].mPhysicalProv = DBCommands.SQLGetString(objRdr, 87);
                                                clients[index].mPhysicalCode = DBCommands.SQLGetString(objRdr, 88);
                                                clients[index].mPhysicalCity = DBCommands.SQLGetString(objRdr, 89);
                                                clients[index].mPhysicalCountryID = DBCommands.SQLGetId(objRdr, 90);
                                                clients[index].mPostalAddress = DBCommands.SQLGetString(objRdr, 91);
                                                clients[index].mPostalProv = DBCommands.SQLGetString(objRdr, 92);
                                                clients[index].mPostalCode = DBCommands.SQLGetString(objRdr, 93);
                                                clients[index].mPostalCity = DBCommands.SQLGetString(objRdr, 94);
                                                clients[index].mPostalCountryID = DBCommands.SQLGetId(objRdr, 95);
                                                clients[index].mRequestBackup = DBCommands.SQLGetBoolean(objRdr, 96);
                                                clients[index].mIsProspect = DBCommands.SQLGetBoolean(objRdr, 97);
                                                clients[index].mArchive = DBCommands.SQLGetBoolean(objRdr, 98);
                                                clients[index].mProspectStatusID = DBCommands.SQLGetId(objRdr, 99);
                                                clients[index].mProductLead = DBCommands.SQLGetBoolean(objRdr, 100);
                                                clients[index].mConfRooms = DBCommands.SQLGetId(objRdr, 101);
                                                clients[index].mVenueStatus = DBCommands.SQLGetString(objRdr, 102);
                                                clients[index].mSupportAreaName = DBCommands.SQLGetString(objRdr, 103);
                                                clients[index].mProspectStatusName = DBCommands.SQLGetString(objRdr, 104);
                                                // NULL cancellation dates become
                                                // SqlDateTime.MinValue, the same value initialise
                                                // uses.
                                                clients[index].DateCancelled = objRdr.IsDBNull(105) ? SqlDateTime.MinValue.Value : objRdr.GetDateTime(105);
                                                clients[index].CancelReason  = DBCommands.SQLGetString(objRdr, 106);
                                                clients[index].WCFURL = DBCommands.SQLGetString(objRdr, 107);
                                                clients[index].Consent = DBCommands.SQLGetBoolean(objRdr, 108);
                                                clients[index].OnlineTermsRecieved = DBCommands.SQLGetBoolean(objRdr, 109);
                                                clients[index].mBankingCode = DBCommands.SQLGetString(objRdr, 110);
                                                clients[index].mBankingUsername = DBCommands.SQLGetString(objRdr, 111);
                                                clients[index].mBankingPassword = DBCommands.SQLGetString(objRdr, 112);
                                                clients[index].mBankingUserGroup = DBCommands.SQLGetString(objRdr, 113);
                                                // NULL percentages become 0; the product IDs below
                                                // use the same NULL-to-0 pattern with GetInt32.
                                                clients[index].mBankingPerc = objRdr.IsDBNull(114) ? 0f : objRdr.GetFloat(114);
                                                clients[index].mBankingSMS = DBCommands.SQLGetBoolean(objRdr, 115);
                                                clients[index].mBankingProductID = objRdr.IsDBNull(116) ? 0 : objRdr.GetInt32(116);
                                                clients[index].mBankingCurrencyID = DBCommands.SQLGetId(objRdr, 117);
                                                clients[index].mBankingRedirectURL = DBCommands.SQLGetString(objRdr, 118);
                                                clients[index].mBankingMotoCode = DBCommands.SQLGetString(objRdr, 119);
                                                clients[index].mBankingMotoUsername = DBCommands.SQLGetString(objRdr, 120);
                                                clients[index].mBankingMotoPassword = DBCommands.SQLGetString(objRdr, 121);
                                                clients[index].mBankingMotoPerc = objRdr.IsDBNull(122) ? 0f : objRdr.GetFloat(122);
                                                clients[index].mBankingMotoProductID = objRdr.IsDBNull(123) ? 0 : objRdr.GetInt32(123);
                                                clients[index].mBankingMotoCurrencyID = DBCommands.SQLGetId(objRdr, 124);
                                                clients[index].mBankingMotoAutoProcessOTA = DBCommands.SQLGetBoolean(objRdr, 125);
                                                index++;
                                        } //end if
                                }//end while

                                // Reached only when at least one client was counted, so the reader
                                // and connection were opened.
                                objRdr.Close();
                                cn.Close();
                        }//end if
                }
                catch (System.Exception e)
                {
                        cn.Close();
                        DBCommands.WriteLog(e,-1);
                        throw new System.Exception("Could not load Clients", e);
                }

                        return clients;
                }

                /// <summary>
                /// Public function to get all Client objects in an array
                /// </summary>
                /// <returns>Array of Client objects</returns>
                public static Client[] getClientsShort(string filter, bool loadAdresses, DateTime pDate, bool hasDate)
                {
                        // Light version of getClients: only ClientID and Name are read, yet
                        // contacts are still loaded for every row. It uses the same
                        // count-then-fill sizing, and the same null result when nothing matches.
                        int index = 0;
                        int numClients = 0;
                        Client[] clients = null;
                        OleDbDataReader objRdr;
                        OleDbConnection cn = DBCommands.newConnection();
                        string sql;
                        string extr;
                        extr = "";

                        try
                        {
                        // DISTINCT covers both selected columns; the filter and ORDER BY Name are
                        // appended exactly as in getClients.
                        sql = "SELECT DISTINCT(Clients.ClientID),Name FROM Clients";

                        if (filter != null && filter.Trim().Length > 0)
                        {
                                extr = extr + " " + filter;
                        }
                        //end if
                        if (hasDate)
                        {
                                numClients = DBCommands.countDistinctRows("Clients", "Clients.ClientID", pDate, extr);
                        }
                        else
                        {
                                numClients = DBCommands.countDistinctRows("Clients", "Clients.ClientID", extr);
                        } //end if
                        sql = sql + extr + " ORDER BY Name";
                        if (numClients > 0)
                        {
                                clients = new Client[numClients];

                                cn.Open();
                                OleDbCommand cmd = new OleDbCommand(sql, cn);
                                if (hasDate)
                                {
                                        cmd.Parameters.Add("Date", OleDbType.Date).Value = pDate;
                                }
                                //end if
                                objRdr = cmd.ExecuteReader();

                                while (objRdr.Read())
                                {

                                        if (index < clients.Length)
                                        {
                                                clients[index] = new Client();

                                                clients[index].ClientID = DBCommands.SQLGetId(objRdr, 0);
                                                clients[index].Name = DBCommands.SQLGetString(objRdr, 1);
                                                // Each row still costs a separate contacts query on
                                                // its own connection.
                                                clients[index].loadContacts();
                                                index++;
                                        } //end if
                                }//end while

                                objRdr.Close();
                                cn.Close();
                        }//end if
                }
                catch (System.Exception e)
                {
                        cn.Close();
                        DBCommands.WriteLog(e,-1);
                        throw new System.Exception("Could not load Clients", e);
                }

                        return clients;
                }

                /// <summary>
                /// Public function to get all Client objects in an array
                /// </summary>
                /// <returns>Array of Client objects</returns>
                public static Client[] getClientsForHostWebsite(string filter)
                {
                    // Returns only IDs and names without a prior count or contact loading,
                    // collecting into a list, so an empty match yields an empty array rather than
                    // null. No parameter is bound, so the filter must not contain a ? placeholder.
                    List<Client> clients = new List<Client>();
                    string extr = "";
                    OleDbConnection cn = DBCommands.newConnection();

                    try
                    {
                        string sql = "SELECT DISTINCT(Clients.ClientID), Name FROM Clients";
                        if (filter != null && filter.Trim().Length > 0)
                        {
                            extr = extr + " " + filter;
                        }
                        //end if
                        sql = sql + extr + " ORDER BY Name";

                        cn.Open();
                        OleDbCommand cmd = new OleDbCommand(sql, cn);
                        OleDbDataReader objRdr = cmd.ExecuteReader();

                        while (objRdr.Read())
                        {
                            // Each entry is a default Client from initialise with only ClientID
                            // and Name replaced.
                            Client client = new Client();
                            client.ClientID = DBCommands.SQLGetId(objRdr, 0);
                            client.Name = DBCommands.SQLGetString(objRdr, 1);
                            clients.Add(client);
                        }//end while
                        objRdr.Close();
                        cn.Close();
                    }
                    catch (Exception e)
                    {
                        cn.Close();
                        DBCommands.WriteLog(e, -1);
                        throw new Exception("Could not load Clients", e);
                    }

                    return clients.ToArray();
                }

                /// <summary>
                /// Public function to get all Client objects in an array
                /// </summary>
                /// <returns>Array of Client objects</returns>
                public static ArrayList getClientStruct()
                {
                        // Returns boxed ClientStruct values in an ArrayList, one per client, in
                        // name order.
                        OleDbDataReader objRdr;
                        Client.ClientStruct s;
                        ArrayList client = new ArrayList();
                        OleDbConnection cn = DBCommands.newConnection();

                        try
                        {
                        // Keeps every client whose venue status is not 4, plus every prospect
                        // whatever its status; SQLSetBoolean supplies the literal for true.
                        string sql = "SELECT DISTINCT(Clients.ClientID),Name,SupportAreaID,IsProspect FROM Clients WHERE VenueStatusID!=4 OR IsProspect="+DBCommands.SQLSetBoolean(true)+" ORDER BY Name";

                        cn.Open();
                        OleDbCommand cmd = new OleDbCommand(sql, cn);
                        objRdr = cmd.ExecuteReader();

                        while (objRdr.Read())
                        {
                                // The same local struct is reused for every row, but ArrayList.Add
                                // boxes a copy each time, so later rows do not overwrite earlier
                                // entries.
                                s.ClientID = DBCommands.SQLGetId(objRdr, 0);
                                s.Name = DBCommands.SQLGetString(objRdr, 1);
                                s.SupportArea = DBCommands.SQLGetId(objRdr, 2);
                                client.Add(s);
                        }//end while

                        objRdr.Close();
                        cn.Close();
                } catch (Exception e)
                {
                        cn.Close();
                        DBCommands.WriteLog(e,-1);
                        throw new Exception("Could not load Clients", e);
                }

                        return client;
                }

                /// <summary>
                /// Public function to delete Client from the database
                /// </summary>
                /// <returns></returns>
                public static bool Delete(int clientID)
                {
                        // Deletes a client and its dependent rows, returning true only when
                        // exactly one Clients row was removed; a non-positive ID returns false
                        // without touching the database.
                        bool result = false;
                        OleDbConnection cn = DBCommands.newConnection();
                        if(clientID <= 0) {return false;}

                        try
                        {
                                cn.Open();

                                // Child tables are cleared before the Clients row. Each statement
                                // runs on its own with no transaction, so an exception partway
                                // leaves the earlier deletes in place.
                                OleDbCommand cmd = new OleDbCommand("DELETE FROM Tickets WHERE ClientID = " + clientID.ToString(), cn);
                                cmd.ExecuteNonQuery();

                                cmd = new OleDbCommand("DELETE FROM Contacts WHERE ClientID = " + clientID.ToString(), cn);
                                cmd.ExecuteNonQuery();

                                cmd = new OleDbCommand("DELETE FROM Remarks WHERE ClientID = " + clientID.ToString(), cn);
                                cmd.ExecuteNonQuery();

                                cmd = new OleDbCommand("DELETE FROM IncomeSplits WHERE ClientID = " + clientID.ToString(), cn);
                                cmd.ExecuteNonQuery();

                                cmd = new OleDbCommand("DELETE FROM Messages WHERE ClientID = " + clientID.ToString(), cn);
                                cmd.ExecuteNonQuery();

                                cmd = new OleDbCommand("DELETE FROM Contacts WHERE ClientID = " + clientID.ToString(), cn);
                                cmd.ExecuteNonQuery();

                                // The final delete's affected-row count decides the result; a
                                // client ID with no row gives false even after the child deletes
                                // ran.
                                result = (new OleDbCommand("DELETE FROM Clients WHERE ClientID = " + clientID.ToString(), cn).ExecuteNonQuery() == 1);

                                cn.Close();
                        }
                        catch (System.Exception e)
                        {
                                cn.Close();
                                DBCommands.WriteLog(e,clientID);
                                throw new System.Exception("Could not delete Client", e);
                        }

                        return result;
                }

                /// <summary>
                /// Public function to load Client from SQL Server
                /// </summary>
                /// <param name="clientID">Client ID</param>
                /// <returns>True or False for success</returns>
                public bool load(int clientID)
                {
                        // Fills this object from one Clients row, then loads contacts, channel
                        // figures and remarks. It returns true when a row was found, false for a
                        // non-positive ID or a missing row, and throws a wrapped exception on any
                        // database error.
                        bool result = false;
                        OleDbDataReader objRdr;
                        OleDbConnection cn = DBCommands.newConnection();
                        if(clientID <= 0) {return false;}

            try
            {
                // Set before the query so a missing row leaves ClientID at -1. The later steps
                // still run: loadContacts returns early, while loadOnlineClientData and GetRemarks
                // receive -1.
                mClientID = -1;

                // Same column list as getClients, so every ordinal below follows the order in
                // getSQLStr.
                string sql = getSQLStr() + " WHERE ClientID=" + clientID.ToString();

                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                // Each row returned overwrites the fields, so with several rows the last one wins.
                while (objRdr.Read())
                {
                    result = true;
                    mClientID = DBCommands.SQLGetId(objRdr, 0);
                    mRooms = DBCommands.SQLGetId(objRdr, 1);
                    mVenueStatusID = DBCommands.SQLGetId(objRdr, 2);
                    mSupportMonthsOutstanding = DBCommands.SQLGetId(objRdr, 3);
                    mSupportOtherMonthsOutstanding = DBCommands.SQLGetId(objRdr, 4);
                    mName = DBCommands.SQLGetString(objRdr, 5);
                    mVersion = DBCommands.SQLGetString(objRdr, 6);
                    mWebsite = DBCommands.SQLGetString(objRdr, 7);
                    mCompanyGroup = DBCommands.SQLGetString(objRdr, 8);
                    mMessage = DBCommands.SQLGetString(objRdr, 9);
                    mRemark = DBCommands.SQLGetString(objRdr, 10);
                    mResponsibleUserID = DBCommands.SQLGetId(objRdr, 11);
                    mPosName = DBCommands.SQLGetString(objRdr, 12);
                    mSupportAmount = DBCommands.SQLGetDecimal(objRdr, 13);
                    mSupportOtherAmount = DBCommands.SQLGetDecimal(objRdr, 14);
                    // Read without NULL checks, like the matching reads in getClients, so a NULL
                    // in these columns throws.
                    mSBE = objRdr.GetBoolean(15);
                    mDEMO = objRdr.GetBoolean(23);
                    mJoined = objRdr.GetDateTime(24);
                    mDateSaved = objRdr.GetDateTime(25);
                    mSupportAreaID = DBCommands.SQLGetId(objRdr, 26);
                    mPMSPaymentMethodID = DBCommands.SQLGetId(objRdr, 27);
                    // The full PMS block, ordinals 28 to 36, is read here even though save writes
                    // back only the payment method ID.
                    mPMSNextInvoiceDate = DBCommands.SQLGetDateTime(objRdr, 28);
                    mPMSCommencementDate = DBCommands.SQLGetDateTime(objRdr, 29);
                    mPMSPartnerID = DBCommands.SQLGetId(objRdr, 30);
                    mPMSCompanyPerc = DBCommands.SQLGetInt16(objRdr, 31);
                    mPMSCompanyAmount = DBCommands.SQLGetDecimal(objRdr, 32);
                    mPMSCompanyEndDate = DBCommands.SQLGetDateTime(objRdr, 33);
                    mPMSAgentID = DBCommands.SQLGetId(objRdr, 34);
                    mPMSAgentPerc = DBCommands.SQLGetInt16(objRdr, 35);
                    mPMSAgentAmount = DBCommands.SQLGetDecimal(objRdr, 36);

                    // CRS commencement, percentage and amount are not in this query;
                    // loadOnlineClientData sets them after the reader closes.
                    mCRSPaymentMethodID = DBCommands.SQLGetId(objRdr, 37);
                    mCRSNextInvoiceDate = DBCommands.SQLGetDateTime(objRdr, 38);
                    mCRSAgentID = DBCommands.SQLGetId(objRdr, 39);
                    mCRSAgentPerc = DBCommands.SQLGetInt16(objRdr, 40);
                    mCRSAgentAmount = DBCommands.SQLGetDecimal(objRdr, 41);

                    mOWPaymentMethodID = DBCommands.SQLGetId(objRdr, 42);
                    mOWNextInvoiceDate = DBCommands.SQLGetDateTime(objRdr, 43);
                    mOWAgentID = DBCommands.SQLGetId(objRdr, 44);
                    mOWAgentPerc = DBCommands.SQLGetInt16(objRdr, 45);
                    mOWAgentAmount = DBCommands.SQLGetDecimal(objRdr, 46);
                    mPMSGroupCompanyID = DBCommands.SQLGetId(objRdr, 47);

                    // A NULL ticket count becomes 0.
                    mNumTickets = objRdr.IsDBNull(48) ? 0 : objRdr.GetInt32(48);
                    mPMS2WEBUrl = DBCommands.SQLGetString(objRdr, 49);
                    mTaxNumber = DBCommands.SQLGetString(objRdr, 50);
                    mVCSTerminalID = DBCommands.SQLGetString(objRdr, 51);
                    mPastelAccountNumber = DBCommands.SQLGetString(objRdr, 52);
                    mExportInvoice = DBCommands.SQLGetBoolean(objRdr, 53);
                    mIntellimetrixxInterface = DBCommands.SQLGetBoolean(objRdr, 54);
                    mMajesticInterface = DBCommands.SQLGetBoolean(objRdr, 55);
                    mIsLite = DBCommands.SQLGetBoolean(objRdr, 56);
                    mIsDebug = DBCommands.SQLGetBoolean(objRdr, 57);
                    mLordaliaPOS = DBCommands.SQLGetBoolean(objRdr, 58);

                    // Ordinal 59 is skipped, and 65 further on.
                    Industry = DBCommands.SQLGetString(objRdr, 60);
                    InvoiceText = DBCommands.SQLGetString(objRdr, 61);
                    InvoiceLogoURL = DBCommands.SQLGetString(objRdr, 62);
                    mECommerce = DBCommands.SQLGetBoolean(objRdr, 63);
                    mBankingDevice = DBCommands.SQLGetBoolean(objRdr, 64);
                    mDebitOrderAmount = DBCommands.SQLGetDecimal(objRdr, 66);
                    mDebitOrderAccHolder = DBCommands.SQLGetString(objRdr, 67);
                    mDebitOrderBranchName = DBCommands.SQLGetString(objRdr, 68);
                    mDebitOrderBankName = DBCommands.SQLGetString(objRdr, 69);
                    mDebitOrderBranchCode = DBCommands.SQLGetId(objRdr, 70);
                    mDebitOrderAccNo = DBCommands.SQLGetString(objRdr, 71);
                    mIsCurrentAcc = DBCommands.SQLGetBoolean(objRdr, 72);
                    mIsSavingsAcc = DBCommands.SQLGetBoolean(objRdr, 73);
                    mIsTransAcc = DBCommands.SQLGetBoolean(objRdr, 74);
                    mDebitOrderActiveMonth = DBCommands.SQLGetString(objRdr, 75);
                    mIsUnlimited = DBCommands.SQLGetBoolean(objRdr, 76);
                    mIs100Trans = DBCommands.SQLGetBoolean(objRdr, 77);
                    mCurrencySymbol = DBCommands.SQLGetString(objRdr, 78);
                    mCreatedUser = DBCommands.SQLGetString(objRdr, 79);
                    mFrequency = DBCommands.SQLGetString(objRdr, 80);
                    mContactUpdated = DBCommands.SQLGetString(objRdr, 81);
                    mUserUpdated = DBCommands.SQLGetString(objRdr, 82);
                    // A NULL demo expiry becomes today's date.
                    DemoExpireDate = objRdr.IsDBNull(83) ? DateTime.Today : objRdr.GetDateTime(83);
                    DisallowUpgrade = objRdr.GetBoolean(84);
                    string s = "";
                    s = DBCommands.SQLGetString(objRdr, 85);
                    // Empty or NULL Products gives an empty list; otherwise codes are split on
                    // commas without trimming.
                    if (string.IsNullOrEmpty(s))
                    {
                        mProducts = new List<string>();
                    }
                    else
                    {
                        // AddRange appends to the current list, which through the Client(int)
                        // constructor is the empty list from the field initializer.
                        mProducts.AddRange(s.Split(','));
                    }
                    // Runs while the reader on cn is still open; loadContacts uses its own
                    // connection.
                    loadContacts();
                    mPhysicalAddress = DBCommands.SQLGetString(objRdr, 86);
                    mPhysicalProv = DBCommands.SQLGetString(objRdr, 87);
                    mPhysicalCode = DBCommands.SQLGetString(objRdr, 88);
                    mPhysicalCity = DBCommands.SQLGetString(objRdr, 89);
                    mPhysicalCountryID = DBCommands.SQLGetId(objRdr, 90);
                    mPostalAddress = DBCommands.SQLGetString(objRdr, 91);
                    mPostalProv = DBCommands.SQLGetString(objRdr, 92);
                    mPostalCode = DBCommands.SQLGetString(objRdr, 93);
                    mPostalCity = DBCommands.SQLGetString(objRdr, 94);
                    mPostalCountryID = DBCommands.SQLGetId(objRdr, 95);
                    mRequestBackup = DBCommands.SQLGetBoolean(objRdr, 96);
                    mIsProspect = DBCommands.SQLGetBoolean(objRdr, 97);
                    mArchive = DBCommands.SQLGetBoolean(objRdr, 98);
                    mProspectStatusID = DBCommands.SQLGetId(objRdr, 99);
                    mProductLead = DBCommands.SQLGetBoolean(objRdr, 100);
                    mConfRooms = DBCommands.SQLGetId(objRdr, 101);
                    mVenueStatus = DBCommands.SQLGetString(objRdr, 102);
                    mSupportAreaName = DBCommands.SQLGetString(objRdr, 103);
                    mProspectStatusName = DBCommands.SQLGetString(objRdr, 104);
                    // A NULL DateCancelled becomes SqlDateTime.MinValue, the same value initialise
                    // uses.
                    DateCancelled = objRdr.IsDBNull(105) ? SqlDateTime.MinValue.Value : objRdr.GetDateTime(105);
                    CancelReason = DBCommands.SQLGetString(objRdr, 106);
                    WCFURL = DBCommands.SQLGetString(objRdr, 107);
                    Consent = DBCommands.SQLGetBoolean(objRdr, 108);
                    OnlineTermsRecieved = DBCommands.SQLGetBoolean(objRdr, 109);
                    mBankingCode = DBCommands.SQLGetString(objRdr, 110);
                    mBankingUsername = DBCommands.SQLGetString(objRdr, 111);
                    mBankingPassword = DBCommands.SQLGetString(objRdr, 112);
                    mBankingUserGroup = DBCommands.SQLGetString(objRdr, 113);
                    mBankingPerc = objRdr.IsDBNull(114) ? 0f : objRdr.GetFloat(114);
                    mBankingSMS = DBCommands.SQLGetBoolean(objRdr, 115);
                    mBankingProductID = objRdr.IsDBNull(116) ? 0 : objRdr.GetInt32(116);
                    mBankingCurrencyID = DBCommands.SQLGetId(objRdr, 117);
                    mBankingRedirectURL = DBCommands.SQLGetString(objRdr, 118);
                    mBankingMotoCode = DBCommands.SQLGetString(objRdr, 119);
                    mBankingMotoUsername = DBCommands.SQLGetString(objRdr, 120);
                    mBankingMotoPassword = DBCommands.SQLGetString(objRdr, 121);
                    mBankingMotoPerc = objRdr.IsDBNull(122) ? 0f : objRdr.GetFloat(122);
                    mBankingMotoProductID = objRdr.IsDBNull(123) ? 0 : objRdr.GetInt32(123);
                    mBankingMotoCurrencyID = DBCommands.SQLGetId(objRdr, 124);
                    mBankingMotoAutoProcessOTA = DBCommands.SQLGetBoolean(objRdr, 125);

                }//end while

                objRdr.Close();
                cn.Close();

                // Runs again after the reader and connection are closed, replacing the contacts
                // array built inside the loop.
                loadContacts();

                // Uses the IsDebug value read at ordinal 57 above to decide whether to query the
                // channel database at all.
                loadOnlineClientData();

                // Remarks are fetched last, keyed by the loaded ClientID, or by -1 when no row was
                // found.
                mRemarks = LanteLio.Remarks.GetRemarks(mClientID);
            }
            catch (System.Exception e)
            {
                // The log uses mClientID, which is -1 if the failure came before a row was read.
                cn.Close();
                DBCommands.WriteLog(e, mClientID);
                throw new System.Exception("Could not load Client", e);
            }

                        return result;
                }

                /// <summary>
                /// Public function to get the WCF URL of a client
                /// </summary>
                /// <param name="pClientID">Client ID</param>
                /// <returns>WCF URL</returns>
                public static string GetWCFURL(int pClientID)
                {
                    // Reads the WCFURL column for one client, returning an empty string for a
                    // non-positive ID or a missing row.
                    string result = string.Empty;
                    OleDbDataReader objRdr;
                    OleDbConnection cn = DBCommands.newConnection();
                    if (pClientID <= 0) { return result; }

                    try
                    {
                        string sql = "SELECT WCFURL FROM Clients WHERE ClientID=" + pClientID.ToString();

                        cn.Open();
                        OleDbCommand cmd = new OleDbCommand(sql, cn);
                        objRdr = cmd.ExecuteReader();
                        if (objRdr.Read())
                        {
                            result = DBCommands.SQLGetString(objRdr, 0);
                        }//end if
                        objRdr.Close();
                        cn.Close();
                    }
                    catch (System.Exception e)
                    {
                        cn.Close();
                        DBCommands.WriteLog(e, pClientID);
                        throw new System.Exception("Could not load Client WCF-URL Link", e);
                    }

                    return result;
                }

        /// <summary>
        /// Normalises a URL and writes it to one client's WCFURL column. The affected-row count is
        /// not checked, so an unknown client ID changes nothing and raises no error; a null pUrl
        /// throws inside the try and is wrapped.
        /// </summary>
        public static void UpdateWCFURL(int pClientID, string pUrl)
        {
            OleDbConnection cn = DBCommands.newConnection();
             
            try
            {
                pUrl = pUrl.Replace(" ", "").ToLower().Replace("https://", "").Replace("http://", "").Trim();
                string sql = "UPDATE Clients SET WCFURL = " + DBCommands.SQLSetString(pUrl, true) + " WHERE ClientID=" + pClientID.ToString();
                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                cmd.ExecuteNonQuery();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, pClientID);
                throw new System.Exception("Could not save Client WCF-URL Link", e);
            }
        }

        /// <summary>
        /// Public function to Convert prospect to Client
        /// </summary>
        /// <returns>True or False for success</returns>
        public bool ConvertProspect(int pProspectID)
        {
            // Deletes every row for the prospect ID from five prospect tables, then saves this
            // object. The deletes run first and commit on their own, so a false result from save,
            // for example when ClientID is 0, comes after the prospect rows are gone.
            OleDbConnection cn = DBCommands.newConnection();
            try
            {
                cn.Open();
                OleDbCommand cmd = new OleDbCommand("DELETE FROM Prospects WHERE ProspectID =" + pProspectID.ToString(), cn);
                cmd.ExecuteNonQuery();
                cmd = new OleDbCommand("DELETE FROM ProspectRemarks WHERE ProspectID =" + pProspectID.ToString(), cn);
                cmd.ExecuteNonQuery();
                cmd = new OleDbCommand("DELETE FROM ProspectProducts WHERE ProspectID =" + pProspectID.ToString(), cn);
                cmd.ExecuteNonQuery();
                cmd = new OleDbCommand("DELETE FROM ProspectContacts WHERE ProspectID =" + pProspectID.ToString(), cn);
                cmd.ExecuteNonQuery();
                cmd = new OleDbCommand("DELETE FROM ProspectMessages WHERE ProspectID =" + pProspectID.ToString(), cn);
                cmd.ExecuteNonQuery();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, mClientID);
                throw new System.Exception("Could not save Prospect Products", e);
            }
            // The result is whatever save returns, true only when the client row statement
            // affected exactly one row.
            return save();
        }

                /// <summary>
                /// Public function to save Client to database
                /// </summary>
                /// <returns>True or False for success</returns>
                public bool save()
                {
                        // Writes this client to the Clients table and then rewrites its contacts.
                        // It returns true when the INSERT or UPDATE affected exactly one row, and
                        // returns false without touching the database when ClientID is zero or
                        // less.
                        bool result = false;
                        string sql;
                        OleDbConnection cn = DBCommands.newConnection();
                        // No ID is generated here; the INSERT writes mClientID as given, so a new
                        // client needs its ID assigned before save.
                        if(mClientID <= 0) {return false;}
                        // Joins the product codes with commas: TEL and SMS become TEL,SMS, after
                        // the trailing comma is cut below.
                        tmpStr = "";
                        foreach (string s in mProducts)
                        {
                                tmpStr = tmpStr + s + ",";
                        }//end if
                        if (tmpStr.Length >= 1)
                        {
                                // Strips the single trailing comma; an empty list leaves an empty
                                // string, which is what the Products column receives.
                                tmpStr = tmpStr.Substring(0, tmpStr.Length - 1);
                        }//end if

            try
            {
                // An existence check through DBCommands.countRows decides between INSERT and
                // UPDATE for the same ClientID.
                if (DBCommands.countRows("Clients", "WHERE ClientID=" + mClientID.ToString()) <= 0)
                {//if new

                    // Literal values are built into the text, while dates, money, percentages and
                    // the products string use ? placeholders. The POS, TEL, CMS, CSS, SMS, NBINT,
                    // LordaliaPOS, eCommerce and BankingDevice columns are computed from the
                    // product list, and SBE and CRM are written as false.
                    sql = "INSERT INTO Clients (ClientID,Rooms,VenueStatusID,Name,Version,Website,CompanyGroup,"
                    + "Message,Remarks,Responsible_UserID,SupportAmount,SBE,POS,TEL,CMS,CRM,CSS,SMS,NBINT,DEMO,Joined,"
                    + "DateSaved,SupportAreaID,CRSPaymentMethodID,CRSNextInvoiceDate,CRSCommencementDate,CRSPerc,CRSAmount,CRSAgentID,CRSAgentPerc,CRSAgentAmount,"
                    + "OWPaymentMethodID,OWNextInvoiceDate,OWCommencementDate,OWPerc,OWAmount,OWAgentID,OWAgentPerc,OWAgentAmount,"
                    + "TaxNumber,VCSTerminalID,PastelAccountNumber,IsLite,IsDebug,"
                    + "LordaliaPOS,Industry,InvoiceText,InvoiceLogoURL,eCommerce,BankingDevice,"
                    + "DebitOrderAmount,DebitOrderAccHolder,DebitOrderBranchName,DebitOrderBank,DebitOrderBranchCode,DebitOrderAccNo,IsCurrentAccount,IsSavingsAccount,IsTransAccount,"
                    + "DebitOrderActiveMonth,IsUnlimited,Is100Trans,CurrencySymbol,CreatedUser,Frequency,ContactUpdated,UserUpdated,TaxPerc,PMSPaymentMethodID,DemoExpireDate,DisallowUpgrade,"
                    + "PhysicalAddress,PhysicalProv,PhysicalCode,PhysicalCity,PhysicalCountryID,PostalAddress,PostalProv,PostalCode,PostalCity,PostalCountryID,Products,RequestBackup,IsProspect,Archive,ProspectStatusID,ProductLead,DateCancelled,CancelReason,WCFURL,Consent,OnlineTermsRecieved,BankingCode,BankingUsername,BankingPassword,BankingUserGroup,BankingPerc,"
                    + "BankingSMS,BankingProductID,BankingCurrencyID,BankingRedirectURL,BankingMotoCode,BankingMotoUsername,BankingMotoPassword,BankingMotoPerc,BankingMotoProductID,BankingMotoCurrencyID,BankingMotoAutoProcessOTA) "
                    + "VALUES (" + DBCommands.SQLSetId(mClientID) + "," + DBCommands.SQLSetId(mRooms) + "," + DBCommands.SQLSetId(mVenueStatusID) + ","
                    + DBCommands.SQLSetString(mName, true) + "," + DBCommands.SQLSetString(mVersion, true) + "," + DBCommands.SQLSetString(mWebsite, true) + "," + DBCommands.SQLSetString(mCompanyGroup, true) + ","
                    + DBCommands.SQLSetString(mMessage, true) + "," + DBCommands.SQLSetString(mRemark, true) + "," + mResponsibleUserID.ToString() + "," + "?," + DBCommands.SQLSetBoolean(false) + ","
                    + DBCommands.SQLSetBoolean(mProducts.Contains("POSI_G") || mProducts.Contains("POSI_P") || mProducts.Contains("POSI_O")) + "," + DBCommands.SQLSetBoolean(mProducts.Contains("TEL")) + ","
                    + DBCommands.SQLSetBoolean(mProducts.Contains("CMS")) + "," + DBCommands.SQLSetBoolean(false) + "," + DBCommands.SQLSetBoolean(mProducts.Contains("CSS")) + "," + DBCommands.SQLSetBoolean(mProducts.Contains("SMS")) + ","
                    + DBCommands.SQLSetBoolean(mProducts.Contains("NB")) + "," + DBCommands.SQLSetBoolean(mDEMO) + "," + "?,?," + DBCommands.SQLSetId(mSupportAreaID) + ","

                    + DBCommands.SQLSetId(mCRSPaymentMethodID) + "," + "?,?," + mCRSPerc.ToString() + "," + "?," + DBCommands.SQLSetId(mCRSAgentID) + "," + mCRSAgentPerc.ToString() + "," + "?,"

                    + DBCommands.SQLSetId(mOWPaymentMethodID) + "," + "?,?," + mOWPerc.ToString() + "," + "?," + DBCommands.SQLSetId(mOWAgentID) + "," + mOWAgentPerc.ToString() + "," + "?,"
                    + DBCommands.SQLSetString(mTaxNumber, true) + "," + DBCommands.SQLSetString(mVCSTerminalID, true) + "," + DBCommands.SQLSetString(mPastelAccountNumber, true) + ","
                                        + DBCommands.SQLSetBoolean(mIsLite) + "," + DBCommands.SQLSetBoolean(mIsDebug) + ","
                                        + DBCommands.SQLSetBoolean(!mProducts.Contains("POSI_") && mProducts.Contains("POS")) + "," + DBCommands.SQLSetString(mIndustry, true) + ","
                                        + DBCommands.SQLSetString(mInvText, true) + "," + DBCommands.SQLSetString(mInvLogoURL, true) + "," + DBCommands.SQLSetBoolean(mProducts.Contains("EPAY")) + ","
                                        + DBCommands.SQLSetBoolean(mProducts.Contains("MPAY")) + ","

                                        + "?," + DBCommands.SQLSetString(mDebitOrderAccHolder, true) + "," + DBCommands.SQLSetString(mDebitOrderBranchName, true) + ","
                                        + DBCommands.SQLSetString(mDebitOrderBankName, true) + "," + DBCommands.SQLSetId(mDebitOrderBranchCode) + "," + DBCommands.SQLSetString(mDebitOrderAccNo, true) + ","
                                        + DBCommands.SQLSetBoolean(mIsCurrentAcc) + "," + DBCommands.SQLSetBoolean(mIsSavingsAcc) + "," + DBCommands.SQLSetBoolean(mIsTransAcc) + ","
                                        + DBCommands.SQLSetString(mDebitOrderActiveMonth, true) + "," + DBCommands.SQLSetBoolean(mIsUnlimited) + "," + DBCommands.SQLSetBoolean(mIs100Trans) + ","
                                        + DBCommands.SQLSetString(mCurrencySymbol, true) + "," + DBCommands.SQLSetString(mCreatedUser, true) + "," + DBCommands.SQLSetString(mFrequency, true) + ","
                                        + DBCommands.SQLSetString(mContactUpdated, true) + "," + DBCommands.SQLSetString(mUserUpdated, true) + "," + "?," + DBCommands.SQLSetId(PMSPaymentMethodID) + ","
                    + "?," + DBCommands.SQLSetBoolean(mDisallowUpgrade) + ","
                    + DBCommands.SQLSetString(mPhysicalAddress, true) + "," + DBCommands.SQLSetString(mPhysicalProv, true) + "," + DBCommands.SQLSetString(mPhysicalCode, true) + ","
                    + DBCommands.SQLSetString(mPhysicalCity, true) + "," + DBCommands.SQLSetId(mPhysicalCountryID) + ","
                    + DBCommands.SQLSetString(mPostalAddress, true) + "," + DBCommands.SQLSetString(mPostalProv, true) + "," + DBCommands.SQLSetString(mPostalCode, true) + ","
                    + DBCommands.SQLSetString(mPostalCity, true) + "," + DBCommands.SQLSetId(mPostalCountryID) + ",?," + DBCommands.SQLSetBoolean(mRequestBackup) + ","
                                        + DBCommands.SQLSetBoolean(mIsProspect) + "," + DBCommands.SQLSetBoolean(mArchive) + ","
                                        + DBCommands.SQLSetId(mProspectStatusID) + "," + DBCommands.SQLSetBoolean(mProductLead) + ",?," + DBCommands.SQLSetString(mCancelReason,true)+ "," + DBCommands.SQLSetString(mWCFURL, true) + "," + DBCommands.SQLSetBoolean(mConsent) + "," + DBCommands.SQLSetBoolean(mOnlineTermsRecieved) + "," + 
                    DBCommands.SQLSetString(mBankingCode.Trim(), true) + "," + DBCommands.SQLSetString(mBankingUsername.Trim(), true) + "," + DBCommands.SQLSetString(mBankingPassword.Trim(), true) + "," +
                    DBCommands.SQLSetString(mBankingUserGroup.Trim(), true) + "," + "?," + DBCommands.SQLSetBoolean(mBankingSMS) + "," + DBCommands.SQLSetId(mBankingProductID) + "," + DBCommands.SQLSetId(mBankingCurrencyID) + "," +
                    DBCommands.SQLSetString(mBankingRedirectURL.Trim(), true) + "," + DBCommands.SQLSetString(mBankingMotoCode.Trim(), true) + "," + DBCommands.SQLSetString(mBankingMotoUsername.Trim(), true) + "," + DBCommands.SQLSetString(mBankingMotoPassword.Trim(), true) + "," + "?," + DBCommands.SQLSetId(mBankingMotoProductID) + "," + DBCommands.SQLSetId(mBankingMotoCurrencyID) + "," + DBCommands.SQLSetBoolean(mBankingMotoAutoProcessOTA);

                    // Closes the VALUES list; the INSERT has eighteen ? placeholders, the same
                    // count and order as the UPDATE.
                    sql += ")";
                }//end if
                else
                { //update
                    // The UPDATE sets every listed column, including ClientID to its own value,
                    // for the row matched by ClientID, and computes the product flag columns the
                    // same way as the INSERT.
                    sql = "UPDATE Clients SET ClientID=" + DBCommands.SQLSetId(mClientID) + ",Rooms=" + DBCommands.SQLSetId(mRooms) + ",VenueStatusID=" + DBCommands.SQLSetId(mVenueStatusID) + ",Name=" + DBCommands.SQLSetString(mName, true)
                    + ",Version=" + DBCommands.SQLSetString(mVersion, true) + ",Website=" + DBCommands.SQLSetString(mWebsite, true) + ",CompanyGroup=" + DBCommands.SQLSetString(mCompanyGroup, true) + ",Message=" + DBCommands.SQLSetString(mMessage, true)
                    + ",Remarks=" + DBCommands.SQLSetString(mRemark, true) + ",Responsible_UserID=" + DBCommands.SQLSetId(mResponsibleUserID) + ",SupportAmount=?,SBE=" + DBCommands.SQLSetBoolean(false)
                    + ",POS=" + DBCommands.SQLSetBoolean(mProducts.Contains("POSI_G") || mProducts.Contains("POSI_P") || mProducts.Contains("POSI_O")) + ",TEL=" + DBCommands.SQLSetBoolean(mProducts.Contains("TEL")) + ",CMS=" + DBCommands.SQLSetBoolean(mProducts.Contains("CMS"))
                    + ",CRM=" + DBCommands.SQLSetBoolean(false) + ",CSS=" + DBCommands.SQLSetBoolean(mProducts.Contains("CSS")) + ",SMS=" + DBCommands.SQLSetBoolean(mProducts.Contains("SMS")) + ",NBINT=" + DBCommands.SQLSetBoolean(mProducts.Contains("NB"))
                    + ",DEMO=" + DBCommands.SQLSetBoolean(mDEMO) + ",Joined=?,DateSaved=?,SupportAreaID=" + DBCommands.SQLSetId(mSupportAreaID) + ",CRSPaymentMethodID=" + DBCommands.SQLSetId(mCRSPaymentMethodID) + ",CRSNextInvoiceDate=?"
                    + ",CRSCommencementDate=?,CRSPerc=" + mCRSPerc.ToString() + ",CRSAmount=?,CRSAgentID=" + DBCommands.SQLSetId(mCRSAgentID) + ",CRSAgentPerc=" + mCRSAgentPerc.ToString() + ",CRSAgentAmount=?"
                    + ",OWPaymentMethodID=" + DBCommands.SQLSetId(mOWPaymentMethodID) + ",OWNextInvoiceDate=?,OWCommencementDate=?,OWPerc=" + mOWPerc.ToString() + ",OWAmount=?,OWAgentID=" + DBCommands.SQLSetId(mOWAgentID)
                    + ",OWAgentPerc=" + mOWAgentPerc.ToString() + ",OWAgentAmount=?,TaxNumber=" + DBCommands.SQLSetString(mTaxNumber, true) + ",VCSTerminalID=" + DBCommands.SQLSetString(mVCSTerminalID, true)
                    + ",PastelAccountNumber=" + DBCommands.SQLSetString(mPastelAccountNumber, true) + ",IsLite=" + DBCommands.SQLSetBoolean(mIsLite) + ",IsDebug=" + DBCommands.SQLSetBoolean(mIsDebug) + ",LordaliaPOS=" + DBCommands.SQLSetBoolean(!mProducts.Contains("POSI_") && mProducts.Contains("POS"))
                    + ",Industry=" + DBCommands.SQLSetString(mIndustry, true) + ",InvoiceText=" + DBCommands.SQLSetString(mInvText, true) + ",InvoiceLogoURL=" + DBCommands.SQLSetString(mInvLogoURL, true) + ",eCommerce=" + DBCommands.SQLSetBoolean(mProducts.Contains("EPAY"))
                    + ",BankingDevice=" + DBCommands.SQLSetBoolean(mProducts.Contains("MPAY")) + ",DebitOrderAmount=?,DebitOrderAccHolder=" + DBCommands.SQLSetString(mDebitOrderAccHolder, true) + ",DebitOrderBranchName=" + DBCommands.SQLSetString(mDebitOrderBranchName, true)
                    + ",DebitOrderBank=" + DBCommands.SQLSetString(mDebitOrderBankName, true) + ",DebitOrderBranchCode=" + DBCommands.SQLSetId(mDebitOrderBranchCode) + ",DebitOrderAccNo=" + DBCommands.SQLSetString(mDebitOrderAccNo, true)
                    + ",IsCurrentAccount=" + DBCommands.SQLSetBoolean(mIsCurrentAcc) + ",IsSavingsAccount=" + DBCommands.SQLSetBoolean(mIsSavingsAcc) + ",IsTransAccount=" + DBCommands.SQLSetBoolean(mIsTransAcc)
                    + ",DebitOrderActiveMonth=" + DBCommands.SQLSetString(mDebitOrderActiveMonth, true) + ",IsUnlimited=" + DBCommands.SQLSetBoolean(mIsUnlimited) + ",Is100Trans=" + DBCommands.SQLSetBoolean(mIs100Trans)
                    + ",CurrencySymbol=" + DBCommands.SQLSetString(mCurrencySymbol, true) + ",CreatedUser=" + DBCommands.SQLSetString(mCreatedUser, true) + ",Frequency=" + DBCommands.SQLSetString(mFrequency, true)
                    + ",ContactUpdated=" + DBCommands.SQLSetString(mContactUpdated, true) + ",UserUpdated=" + DBCommands.SQLSetString(mUserUpdated, true) + ",TaxPerc=?,PMSPaymentMethodID=" + DBCommands.SQLSetId(PMSPaymentMethodID)
                    + ",DemoExpireDate=?,DisallowUpgrade=" + DBCommands.SQLSetBoolean(mDisallowUpgrade) + ",PhysicalAddress=" + DBCommands.SQLSetString(mPhysicalAddress, true) + ",PhysicalProv=" + DBCommands.SQLSetString(mPhysicalProv, true)
                    + ",PhysicalCode=" + DBCommands.SQLSetString(mPhysicalCode, true) + ",PhysicalCity=" + DBCommands.SQLSetString(mPhysicalCity, true) + ",PhysicalCountryID=" + DBCommands.SQLSetId(mPhysicalCountryID) + ",PostalAddress="
                    + DBCommands.SQLSetString(PostalAddress, true) + ",PostalProv=" + DBCommands.SQLSetString(mPostalProv, true) + ",PostalCode=" + DBCommands.SQLSetString(mPostalCode, true) + ",PostalCity=" + DBCommands.SQLSetString(mPostalCity, true)
                    + ",PostalCountryID=" + DBCommands.SQLSetId(mPostalCountryID) + ",Products=?,RequestBackup=" + DBCommands.SQLSetBoolean(mRequestBackup) + ",IsProspect=" + DBCommands.SQLSetBoolean(mIsProspect)
                    + ",Archive=" + DBCommands.SQLSetBoolean(mArchive) + ",ProspectStatusID=" + DBCommands.SQLSetId(mProspectStatusID) + ",ProductLead=" + DBCommands.SQLSetBoolean(mProductLead) + ",DateCancelled=?,CancelReason=" + DBCommands.SQLSetString(mCancelReason, true)
                    + ",WCFURL = " + DBCommands.SQLSetString(mWCFURL, true) + ",Consent=" + DBCommands.SQLSetBoolean(mConsent) + ",OnlineTermsRecieved=" + DBCommands.SQLSetBoolean(mOnlineTermsRecieved) + ",BankingCode=" + DBCommands.SQLSetString(mBankingCode.Trim(), true) + ",BankingUsername=" + DBCommands.SQLSetString(mBankingUsername.Trim(), true)
                    + ",BankingPassword=" + DBCommands.SQLSetString(mBankingPassword.Trim(), true) + ",BankingUserGroup=" + DBCommands.SQLSetString(mBankingUserGroup.Trim(), true) + ",BankingPerc=?,BankingSMS=" + DBCommands.SQLSetBoolean(mBankingSMS)
                    + ",BankingProductID=" + DBCommands.SQLSetId(mBankingProductID) + ",BankingCurrencyID=" + DBCommands.SQLSetId(mBankingCurrencyID) + ",BankingRedirectURL=" + DBCommands.SQLSetString(mBankingRedirectURL.Trim(), true)
                    + ",BankingMotoCode=" + DBCommands.SQLSetString(mBankingMotoCode.Trim(), true) + ",BankingMotoUsername=" + DBCommands.SQLSetString(mBankingMotoUsername.Trim(), true) + ",BankingMotoPassword=" + DBCommands.SQLSetString(mBankingMotoPassword.Trim(), true) + ",BankingMotoPerc=?,BankingMotoProductID=" + DBCommands.SQLSetId(mBankingMotoProductID) + ",BankingMotoCurrencyID=" + DBCommands.SQLSetId(mBankingMotoCurrencyID)
                    + ",BankingMotoAutoProcessOTA=" + DBCommands.SQLSetBoolean(mBankingMotoAutoProcessOTA) + " WHERE ClientID=" + mClientID.ToString();
                }//end else
                // Parameters are bound by position, not by name. Their order here, SupportAmount,
                // Joined, DateSaved and on to BankingMotoPerc, matches the order of the eighteen ?
                // placeholders in both statements, so adding a placeholder means adding its
                // parameter at the same position.
                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                cmd.Parameters.Add("SupportAmount", OleDbType.Currency).Value = mSupportAmount;
                // Only the date part of Joined is sent, so a time of day set in memory is lost.
                cmd.Parameters.Add("Joined", OleDbType.Date).Value = mJoined.Date;
                // DateSaved is always the current time; the DateSaved property is ignored here.
                cmd.Parameters.Add("DateSaved", OleDbType.Date).Value = DateTime.Now;
                cmd.Parameters.Add("CRSNextInvoiceDate", OleDbType.Date).Value = mCRSNextInvoiceDate.Date;
                cmd.Parameters.Add("CRSCommencementDate", OleDbType.Date).Value = mCRSCommencementDate.Date;
                cmd.Parameters.Add("CRSAmount", OleDbType.Currency).Value = mCRSAmount;
                cmd.Parameters.Add("CRSAgentAmount", OleDbType.Currency).Value = mCRSAgentAmount;
                cmd.Parameters.Add("OWNextInvoiceDate", OleDbType.Date).Value = mOWNextInvoiceDate.Date;
                cmd.Parameters.Add("OWCommencementDate", OleDbType.Date).Value = mOWCommencementDate.Date;
                cmd.Parameters.Add("OWAmount", OleDbType.Currency).Value = mOWAmount;
                cmd.Parameters.Add("OWAgentAmount", OleDbType.Currency).Value = mOWAgentAmount;
                cmd.Parameters.Add("DebitOrderAmount", OleDbType.Currency).Value = mDebitOrderAmount;
                // The float tax percentage is sent as a Double.
                cmd.Parameters.Add("TaxPerc", OleDbType.Double).Value = mTaxPerc;
                cmd.Parameters.Add("DemoExpireDate", OleDbType.Date).Value = mDemoExpireDate.Date;
                // The comma-joined string built at the start of this method.
                cmd.Parameters.Add("Products", OleDbType.VarChar).Value = tmpStr;
                // Uses the property value, which is SqlDateTime.MinValue when no cancellation is
                // set.
                cmd.Parameters.Add("DateCancelled", OleDbType.Date).Value = DateCancelled.Date;
                cmd.Parameters.Add("BankingPerc", OleDbType.Double).Value = mBankingPerc;
                cmd.Parameters.Add("BankingMotoPerc", OleDbType.Double).Value = mBankingMotoPerc;

                // True only when exactly one row was inserted or updated.
                result = (cmd.ExecuteNonQuery() == 1);
                cn.Close();

                // Contacts are written only after the client statement succeeded without throwing,
                // but they are written even when the result is false.
                saveContacts();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, mClientID);
                throw new System.Exception("Could not save Client", e);
            }

                        return result;
                }

                /// <summary>
                /// Public function to save Client data from PMS to database
                /// </summary>
                /// <returns>Serial number, or empty if the client was not found</returns>
                public static string saveFromPMS(int pVenueID
                                                                                , int pRooms
                                                                                , int pVersionMajor
                                                                                , int pVersionMinor
                                                                                , int pVersionBuild
                                                                                , int pVersionRevision
                                                                                , string pWebsite
                                                                                , bool pAllowSMSService
                                                                                , bool pActivateSurveyInterface
                                                                                , bool pActivateMajesticInterface
                                                                                , int pConfRooms
                                                                                , List<ProductCountStruct> pProductsList)
                {
                        // Applies data reported by the property system for a venue and returns the
                        // venue's serial number. It returns an empty string when the venue was not
                        // found or when any step throws, because the catch below swallows every
                        // exception without logging.
                        string result = "";

            try
            {
                // updateFromPMS must succeed, meaning exactly one Clients row for the venue,
                // before products or the serial are touched.
                if (updateFromPMS(pVenueID, pRooms, pVersionMajor, pVersionMinor, pVersionBuild, pVersionRevision, pWebsite, pAllowSMSService, pActivateSurveyInterface, pActivateMajesticInterface, pConfRooms))
                {
                    // To set the system up with SMS activated
                    if (pAllowSMSService && !VenueAuthorisedForProduct(pVenueID, SdlSerial.ShAppTypes.SMS))
                    {
                        // Enables the SMS product only when it is requested and not yet
                        // authorised; ProductEnableDisable adds the code and calls save, which
                        // recomputes the SMS column from the product list.
                        Client.ProductEnableDisable(pVenueID, SdlSerial.ShAppTypes.SMS, true);
                    }
                    else
                        if (!pAllowSMSService && VenueAuthorisedForProduct(pVenueID, SdlSerial.ShAppTypes.SMS))
                        {
                            // Disables SMS only when it is not requested but still authorised, so
                            // an unchanged state triggers no product change.
                            Client.ProductEnableDisable(pVenueID, SdlSerial.ShAppTypes.SMS, false);
                        }

                    // Refresh the client products.
                    if (pProductsList != null && pProductsList.Count > 0)
                    {
                        // Product counts are refreshed only when a non-empty list was supplied.
                        IncomeSplits.UpdateClientProductsActualCount(pVenueID, pProductsList);
                    }

                    // Get a new or existing serial number from the database.
                    result = SdlSerial.GetSerial(pVenueID);
                }
            }
            catch
            {
            }

            // Still empty if any step before GetSerial threw, since the exception was swallowed.
            return result;
        }

        /// <summary>
        /// Public function to save the Client data from PMS to database, the first step of saveFromPMS
        /// </summary>
        /// <returns>Whether the client was found and updated</returns>
        public static bool updateFromPMS(int pVenueID, int pRooms, int pVersionMajor, int pVersionMinor, int pVersionBuild, int pVersionRevision, string pWebsite, bool pAllowSMSService, bool pActivateSurveyInterface, bool pActivateMajesticInterface, int pConfRooms)
        {
            // Writes PMS-reported values straight to the Clients row without loading a Client. It
            // returns true only when exactly one row has the venue ID and the update ran; any
            // exception is swallowed and gives false.
            int cnt = 0;
            OleDbDataReader objRdr;
            OleDbConnection cn = DBCommands.newConnection();

            try
            {
                // Check if a valid venue id was supplied.
                string sql = "SELECT COUNT(*) FROM Clients WHERE ClientID=" + pVenueID.ToString();
                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                if (objRdr.Read())
                {
                    // COUNT(*) decides validity: zero rows, or more than one, skips the update.
                    cnt = objRdr.GetInt32(0);
                }
                cn.Close();
                objRdr.Close();

                if (cnt == 1)
                {
                    // Update the client in the database.
                    sql = "UPDATE Clients SET Rooms = " + DBCommands.SQLSetId(pRooms) + ", Version = " + DBCommands.SQLSetString(pVersionMajor.ToString() + "." + pVersionMinor.ToString() + "." + pVersionBuild.ToString() + "." + pVersionRevision.ToString(), true)
                        + ", Website = " + DBCommands.SQLSetString(pWebsite, true) + ", SMS = " + DBCommands.SQLSetBoolean(pAllowSMSService) + ", IntellimetrixxInterface = " + DBCommands.SQLSetBoolean(pActivateSurveyInterface)
                        + ", MajesticInterface = " + DBCommands.SQLSetBoolean(pActivateMajesticInterface) + ", DateSaved = ?, LastUpdatedFromPMS = ?, ConfRooms = " + DBCommands.SQLSetId(pConfRooms);

                    // The statement writes the version as major.minor.build.revision, so 5, 2, 0
                    // and 17 become 5.2.0.17. It sets SMS and the two interface columns directly
                    // from the flags and stamps DateSaved and LastUpdatedFromPMS through two
                    // placeholders; the WHERE clause is added here.
                    sql += " WHERE ClientID = " + pVenueID.ToString();

                    cn.Open();
                    cmd = new OleDbCommand(sql, cn);
                    // OleDb ignores these names and binds by position, so DateSaved must come
                    // before LastUpdatedFromPMS to match the placeholder order.
                    cmd.Parameters.AddWithValue("@DateSaved", DateTime.Now);
                    cmd.Parameters.AddWithValue("@LastUpdatedFromPMS", DateTime.Now);
                    cmd.ExecuteNonQuery();
                    cn.Close();
                    objRdr.Close();
                    // Returns from inside the try after the update; the affected-row count is not
                    // checked.
                    return true;
                }
                cn.Close();
            }
            catch
            {
                // Any exception is swallowed, so the caller only sees false.
                cn.Close();
            }

            return false;
        }

        /// <summary>
        /// Turns one product on or off for a venue. It records an income split with a log text,
        /// changes the product list of a freshly loaded Client, and saves it. It returns true on
        /// success, false when the venue is missing or anything throws, and true straight away for
        /// a non-positive ID.
        /// </summary>
        public static bool ProductEnableDisable(int pVenueID, SdlSerial.ShAppTypes pProductCode, bool pActivate)
        {
            bool result = false;
            int cnt = 0;
            OleDbDataReader objRdr;
            OleDbConnection cn = DBCommands.newConnection();

            try
            {
                // A non-positive venue ID returns true without doing any work.
                if (pVenueID <= 0) { return true; }

                //Check if a valid venue id was supplied.
                string sql = "SELECT COUNT(*) FROM Clients WHERE ClientID=" + pVenueID.ToString();
                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                if (objRdr.Read())
                {
                    cnt = objRdr.GetInt32(0);
                }
                cn.Close();
                objRdr.Close();

                if (cnt == 1)
                {
                    // A full load, including contacts, channel figures and remarks, so that the
                    // save below writes a complete row.
                    Client client = new Client(pVenueID);

                    // Client Log.
                    StringBuilder log = new StringBuilder();
                    // The log text uses br tags as line breaks and is passed to IncomeSplits with
                    // the product change.
                    log.Append(client.Name + "<br>ClientID: " + client.ClientID.ToString() + "<br><br>");
                    log.Append("Client " + (pActivate ? "Activated" : "De-activated") + " Product - " + pProductCode.ToString().Trim() + ".");

                    List<IncomeSplit> incomeSplits = new List<IncomeSplit>();

                    IncomeSplit incomeSplit = new IncomeSplit();
                    incomeSplit.ClientID = client.ClientID;
                    // Goes through the CurrencySymbol property, so the split gets the upper-cased
                    // symbol.
                    incomeSplit.CurrencySymbol = client.CurrencySymbol.Trim();
                    // The enum member name becomes the product code, so the SMS member gives SMS,
                    // the same code the SMS property looks for in Products.
                    incomeSplit.ProductCode = pProductCode.ToString();
                    incomeSplit.EffectiveDate = DateTime.Now;
                    incomeSplit.Amount = Convert.ToDecimal(0);
                    incomeSplit.IsProspectProduct = false;
                    incomeSplit.Archive = false;

                    if (pActivate)
                    {
                        // SMS Has a cost.
                        if (pProductCode == SdlSerial.ShAppTypes.SMS)
                        {
                            // Only SMS gets a nonzero amount, 50; any other activated product is
                            // recorded with 0.
                            incomeSplit.Amount = Convert.ToDecimal(50);
                        }

                        log.Append("<br>Product code: " + incomeSplit.ProductCode.ToString().Trim());
                        log.Append("<br>Amount: " + incomeSplit.Amount.ToString().Trim());
                        log.Append("<br>Frequency: Monthly");
                        log.Append("<br>Effective Date: " + incomeSplit.EffectiveDate.Date.ToShortDateString());
                        log.Append("<br>Please include agent commission information if necessary.");

                        // Save to the back-office database.
                        client.Products.Add(incomeSplit.ProductCode);
                        // The code has just been added to the in-memory list; the split is saved
                        // through IncomeSplits.SaveNewProducts with the log.
                        incomeSplits.Add(incomeSplit);
                        IncomeSplits.SaveNewProducts(pVenueID, incomeSplits, log.ToString().Trim());
                    }
                    else
                    {
                        // List.Remove drops only the first matching entry, so a code present twice
                        // would still leave one behind.
                        client.Products.Remove(pProductCode.ToString());
                        incomeSplits.Add(incomeSplit);
                        IncomeSplits.DeleteProducts(pVenueID, incomeSplits, log.ToString().Trim());
                    }

                    // Save to the back-office database.
                    client.save();

                    // Reached after the client save returns, whatever value save returned.
                    result = true;
                }
                else
                {
                    result = false;
                }

                cn.Close();
            }
            catch
            {
                // Any failure, including one from the income split calls or save, is swallowed and
                // reported only as false.
                result = false;
                cn.Close();
            }

            return result;
        }

        /// <summary>
        /// Public function to POSI Homepage ProductNotLicenced1
        /// </summary>
        /// <param name="pClientID">Client ID</param>
        /// <returns>Client Products List</returns>
        public static List<string> GetActiveClientProducts(int pClientID)
        {
            // Returns the product codes stored for a client, or an empty list when the client is
            // missing. On any error it returns whatever was collected so far, without logging.
            int cnt = 0;
            OleDbDataReader objRdr;
            OleDbConnection cn = DBCommands.newConnection();
            List<string> products = new List<string>();

            try
            {
                // Check if a valid venue id was supplied.
                string sql = "SELECT COUNT(*) FROM Clients WHERE ClientID=" + pClientID.ToString();
                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                if (objRdr.Read())
                {
                    cnt = objRdr.GetInt32(0);
                }
                cn.Close();
                objRdr.Close();

                // The Products column is read only when exactly one client row matched the ID.
                if (cnt == 1)
                {
                    //Get Client Info
                    sql = "Select Products FROM Clients WHERE ClientID = " + pClientID.ToString();

                    cn.Open();
                    cmd = new OleDbCommand(sql, cn);
                    objRdr = cmd.ExecuteReader();
                    if (objRdr.Read())
                    {
                        // Splits on commas without trimming: TEL,SMS gives two entries, while an
                        // empty column gives a list holding one empty string.
                        foreach (string p in DBCommands.SQLGetString(objRdr, 0).Split(','))
                        {
                            products.Add(p);
                        }
                    }
                    objRdr.Close();
                    cn.Close();
                }

                cn.Close();
            }
            catch
            {
                cn.Close();
                // Errors are swallowed here and the partly filled list is returned.
                return products;
            }

            return products;
        }

        /// <summary>
        /// Public function to CSS SMS page - AgentDetailsProc
        /// </summary>
        /// <param name="pVenueID">Client ID</param>
        /// <returns>Agents list details</returns>
        public static List<AgentDetailsDTO> GetAgentsDetails(int pVenueID)
        {
            // Lists support agents for the venue's support area: users with a positive
            // SupportOrder who are linked through SxUserAreas to the client's SupportAreaID,
            // ordered by SupportOrder. Errors are swallowed, returning the agents read so far.
            OleDbDataReader objRdr = null;
            OleDbConnection cn = DBCommands.newConnection();
            List<AgentDetailsDTO> AgentDetails = new List<AgentDetailsDTO>();
            AgentDetailsDTO Agent = null;

            try
            {
                // ISNULL on both name parts means a missing first or last name still gives text,
                // for example a space followed by the last name.
                OleDbCommand cmd = new OleDbCommand(
                     "SELECT ISNULL(Users.FirstName, '') + ' ' + ISNULL(Users.LastName, ''),Users.Tel ,Users.Cell ,Users.Email FROM Users WHERE Users.SupportOrder > 0 AND Users.Userid IN (SELECT SxUserAreas.UserID FROM SxUserAreas WHERE SxUserAreas.SupportAreaID IN (SELECT Clients.SupportAreaID FROM Clients WHERE Clients.ClientID = " + pVenueID.ToString() + ")) ORDER BY Users.SupportOrder ASC", cn);

                cn.Open();
                objRdr = cmd.ExecuteReader();

                while (objRdr.Read())
                {
                    Agent = new AgentDetailsDTO();

                    Agent.Name = DBCommands.SQLGetString(objRdr, 0);
                    Agent.Number = DBCommands.SQLGetString(objRdr, 1);
                    Agent.Cell = DBCommands.SQLGetString(objRdr, 2);
                    Agent.Email = DBCommands.SQLGetString(objRdr, 3);

                    AgentDetails.Add(Agent);
                }//end while
                objRdr.Close();
                cn.Close();
            }
            catch
            {
                // The reader may still be null if the failure came before ExecuteReader, hence the
                // check.
                if (objRdr != null) { objRdr.Close(); }
                cn.Close();
            }

            return AgentDetails;
        }

        /// <summary>
        /// Public function to get the clients hosting details
        /// </summary>
        /// <param name="pVenueID">Client ID</param>
        /// <returns>HostingInfo</returns>
        public static HostingInfo GetHostingDetails(int pVenueID)
        {
            // Returns the client name and a port taken from its WCFURL. The port falls back to the
            // venue ID when none can be parsed, and the name to a placeholder when the client is
            // missing.
            OleDbDataReader objRdr;
            HostingInfo clt;
            clt.VNAME = "";
            clt.VPORT = 0;
            OleDbConnection cn = DBCommands.newConnection();

            try
            {
                // The nolock table hint lets SQL Server read without shared locks, so uncommitted
                // changes may be seen.
                string sql = "SELECT Name, WCFURL FROM Clients (nolock) WHERE ClientID=" + pVenueID.ToString();
                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                if (objRdr.Read())
                {
                    clt.VNAME = DBCommands.SQLGetString(objRdr, 0);
                    string wcfUrl = DBCommands.SQLGetString(objRdr, 1);

                    // A port is parsed only when the text has a colon after its first character.
                    if (!string.IsNullOrEmpty(wcfUrl) && wcfUrl.Contains(":") && wcfUrl.LastIndexOf(":") > 0)
                    {
                        // Takes everything after the last colon, so host:8085 gives 8085. Anything
                        // that is not a plain number after the colon, such as host:8085/svc, makes
                        // Convert.ToInt32 throw, and the catch wraps it.
                        clt.VPORT = Convert.ToInt32(wcfUrl.Substring(wcfUrl.LastIndexOf(":") + 1));
                    }
                }
                objRdr.Close();
                cn.Close();

                // With no usable port, the venue ID itself becomes the port, so venue 1234 without
                // a port in its URL gets 1234.
                if (clt.VPORT <= 0)
                {
                    clt.VPORT = pVenueID;
                }

                if (string.IsNullOrEmpty(clt.VNAME))
                {
                    // A missing client, or one with an empty name, gets this placeholder rather
                    // than an empty string.
                    clt.VNAME = "* * * Client not found * * *";
                }
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, pVenueID);
                throw new System.Exception("Could not load Client details", e);
            }

            return clt;
        }

        /// <summary>
        /// Public function to save an SMS to the database
        /// </summary>
        /// <param name="pVenueID">Client ID</param>
        /// <returns>True or False for success</returns>
        public static bool SaveSMS(int pActiveUserID, int pVenueID, string pName, string pNumber, string pSmsData)
        {
            // Inserts one SMS row with three timestamps all set to now. It returns true when one
            // row was inserted; any failure is swallowed and gives false.
            bool result = false;
            OleDbConnection cn = DBCommands.newConnection();

            try
            {
                // The SMSID joins the digits of the user ID and the next sequence value and parses
                // the result, so user 12 with sequence 345 gives 12345. A joined number beyond int
                // range makes Convert.ToInt32 throw, which ends in false.
                OleDbCommand cmd = new OleDbCommand("INSERT INTO SMSs (SMSID,ClientID,Name,TelNumber,SMSData,DateCreated,DateSaved,DateSend) VALUES (" +
                    DBCommands.SQLSetId(Convert.ToInt32(pActiveUserID.ToString() + Sequence.getNextValue("SMSs").ToString())) + "," +
                    DBCommands.SQLSetId(pVenueID) + "," + DBCommands.SQLSetString(pName, true) + "," + DBCommands.SQLSetString(pNumber, true) + "," +
                    DBCommands.SQLSetString(pSmsData, false) + ", ?, ?, ?)", cn);

                // The three date values are bound by position in the order of the placeholders:
                // DateCreated, DateSaved, DateSend.
                cmd.Parameters.AddWithValue("@DateCreated", DateTime.Now);
                cmd.Parameters.AddWithValue("@DateSaved", DateTime.Now);
                cmd.Parameters.AddWithValue("@DateSend", DateTime.Now);

                cn.Open();
                result = (cmd.ExecuteNonQuery() == 1);
                cn.Close();
            }
            catch
            {
                cn.Close();
            }

            return result;
        }

                /// <summary>
                /// Public function to load contacts from SQL Server
                /// </summary>
                public void loadContacts()
                {
                        // Rebuilds mContacts from the Contacts table for the current ClientID,
                        // keeping only rows that are not marked deleted and have a first name,
                        // last name or email. A non-positive ClientID leaves mContacts null.
                        int index = 0;
                        // Cleared before the ID check so that a failed or skipped load never
                        // leaves the previous client's contacts in place.
                        mContacts = null;
                        OleDbDataReader objRdr;
                        OleDbConnection cn = DBCommands.newConnection();
                        if(mClientID <= 0) {return;}

            // The same WHERE text serves both the count and the select, so the array size matches
            // the rows read unless the table changes in between.
            string extr = " WHERE ClientID=" + mClientID.ToString() + " AND IsDeleted=" + DBCommands.SQLSetBoolean(false) + " AND (FirstName<>'' OR LastName<>'' OR Email<>'')";

            try
            {
                string sql = "SELECT ContactID,FirstName,LastName,Tel,Fax,Cell,Email,"
                + "(SELECT Name FROM ContactTypes WHERE ContactTypes.ContactTypeID=Contacts.ContactTypeID),ContactTypeID,IsDeleted,Invoices FROM Contacts" + extr;

                // Entries start as default structs; slots that no row fills keep ContactID 0 and
                // null strings.
                mContacts = new Client.Contact[DBCommands.countRows("Contacts", extr)];

                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();

                while (objRdr.Read())
                {
                    // Rows beyond the counted size are ignored rather than overflowing the array.
                    if (index < mContacts.Length)
                    {
                        // Array elements of a struct type are changed in place here, which
                        // assignment to a copy would not do.
                        mContacts[index].ContactID = DBCommands.SQLGetId(objRdr, 0);
                        mContacts[index].FirstName = DBCommands.SQLGetString(objRdr, 1);
                        mContacts[index].LastName = DBCommands.SQLGetString(objRdr, 2);
                        mContacts[index].Tel = DBCommands.SQLGetString(objRdr, 3);
                        mContacts[index].Fax = DBCommands.SQLGetString(objRdr, 4);
                        mContacts[index].Cell = DBCommands.SQLGetString(objRdr, 5);
                        mContacts[index].Email = DBCommands.SQLGetString(objRdr, 6);
                        mContacts[index].ContactTypeName = DBCommands.SQLGetString(objRdr, 7);
                        mContacts[index].ContactTypeID = DBCommands.SQLGetId(objRdr, 8);
                        // Every loaded row has IsDeleted false because of the filter; Invoices is
                        // read without a NULL check.
                        mContacts[index].IsDeleted = objRdr.GetBoolean(9);
                        mContacts[index].Invoices = objRdr.GetBoolean(10);
                        // Contact types below 1 are stored in memory as 1, so a missing type reads
                        // back as type 1.
                        if (mContacts[index].ContactTypeID < 1)
                        {
                            mContacts[index].ContactTypeID = 1;
                        }//end if
                        index++;
                    } //end if
                }//end while

                objRdr.Close();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, mClientID);
                throw new System.Exception("Could not load Contacts", e);
            }
                }

                /// <summary>
                /// Private function to save Contacts to SQL Server
                /// </summary>
                /// <returns></returns>
                private void saveContacts()
                {
                        // Mirrors mContacts into the Contacts table. It first deletes this
                        // client's rows whose IDs are not in the array, then inserts or updates
                        // each contact with a non-blank last name. A null array or non-positive
                        // ClientID skips everything.
                        string sql;
                        OleDbConnection cn = DBCommands.newConnection();
                        if(mContacts == null) {return;}
                        if(mClientID <= 0) {return;}

            try
            {
                cn.Open();

                // The delete keeps only IDs present in the array: contacts 5 and 9 give a WHERE
                // clause ending in AND ContactID <> 5 AND ContactID <> 9. An empty array deletes
                // every contact row of the client, including rows loadContacts would have filtered
                // out.
                sql = "DELETE FROM Contacts WHERE ClientID=" + mClientID.ToString();

                for (int i = 0; i < mContacts.Length; i++)
                {
                    sql = sql + " AND ContactID <> " + mContacts[i].ContactID.ToString();
                }
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                cmd.ExecuteNonQuery();

                for (int i = 0; i < mContacts.Length; i++)
                {
                    // Contacts with a blank last name are neither inserted nor updated; an
                    // existing row for such a contact is left as it was, since its ID kept it out
                    // of the delete.
                    if (mContacts[i].LastName.Trim().Length > 0)
                    {
                        // A saved contact is always marked as not deleted.
                        mContacts[i].IsDeleted = false;

                        // Existence is checked by ContactID alone, so a matching ID updates that
                        // row and also moves it to this client.
                        if (DBCommands.countRows("Contacts", "WHERE ContactID=" + mContacts[i].ContactID.ToString()) <= 0)
                        { //if new
                            //if contactID is <=0 then its new and we need to assign it the next valid ContactID in the database
                            if (mContacts[i].ContactID <= 0)
                            {
                                // An ID of zero or less marks a new contact; the next value from
                                // the Contacts sequence is assigned and written back into the
                                // array element.
                                mContacts[i].ContactID = Sequence.getNextValue("Contacts");
                            }

                            // Phone-type values go through SQLSetTelString and text through
                            // SQLSetString.
                            sql = "INSERT INTO Contacts (ContactID,ClientID,FirstName,LastName,Tel,Fax,Cell,Email,ContactTypeID,IsDeleted,Invoices) "
                            + "VALUES (" + DBCommands.SQLSetId(mContacts[i].ContactID) + "," + DBCommands.SQLSetId(mClientID) + ","
                            + DBCommands.SQLSetString(mContacts[i].FirstName, true) + "," + DBCommands.SQLSetString(mContacts[i].LastName, true) + ","
                            + DBCommands.SQLSetTelString(mContacts[i].Tel) + "," + DBCommands.SQLSetTelString(mContacts[i].Fax) + "," + DBCommands.SQLSetTelString(mContacts[i].Cell) + ","
                            + DBCommands.SQLSetString(mContacts[i].Email, true)
                            + "," + DBCommands.SQLSetId(mContacts[i].ContactTypeID) + "," + DBCommands.SQLSetBoolean(mContacts[i].IsDeleted)
                            + "," + DBCommands.SQLSetBoolean(mContacts[i].Invoices) + ")";
                        }
                        else
                        {//update
                            sql = "UPDATE Contacts SET ClientID=" + DBCommands.SQLSetId(mClientID) + ",FirstName=" + DBCommands.SQLSetString(mContacts[i].FirstName, true) + ","
                            + "LastName=" + DBCommands.SQLSetString(mContacts[i].LastName, true) + ",Tel=" + DBCommands.SQLSetTelString(mContacts[i].Tel)
                            + ",Fax=" + DBCommands.SQLSetTelString(mContacts[i].Fax) + ",Cell=" + DBCommands.SQLSetTelString(mContacts[i].Cell) + ",Email=" + DBCommands.SQLSetString(mContacts[i].Email, true)
                            + ",ContactTypeID=" + DBCommands.SQLSetId(mContacts[i].ContactTypeID) + ",IsDeleted=" + DBCommands.SQLSetBoolean(mContacts[i].IsDeleted)
                            + ",Invoices=" + DBCommands.SQLSetBoolean(mContacts[i].Invoices) +  " WHERE ContactID=" + mContacts[i].ContactID.ToString();
                        }

                        // Each contact's statement runs on the single connection opened before the
                        // delete.
                        cmd = new OleDbCommand(sql, cn);
                        cmd.ExecuteNonQuery();
                    } // end if.
                } //end for

                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, mClientID);
                throw new System.Exception("Could not save Contacts", e);
            }
                }

        /// <summary>
        /// Fills the CRS and OW commencement, percentage, amount, monthly amount and accommodation
        /// totals from the channel database for this ClientID. It does nothing when IsDebug is
        /// true, and wraps and logs any query error.
        /// </summary>
        private void loadOnlineClientData()
        {
            if (IsDebug)
            {
                return;
            }

            OleDbDataReader objRdr;
            OleDbConnection cn = DBCommands.newCRSConnection();

            // ChannelID 1 routes a row to the OW fields and any other ID to the CRS fields. The
            // resets below run before the query, so a venue with no channel row ends with today's
            // date and zero values; the accommodation totals are not reset.
            int p = 1;
            //default values.
            mCRSCommencementDate = DateTime.Now.Date;
            mCRSPerc = 0;
            mCRSAmount = 0;
            mCRSMonthlyAmount = 0;

            mOWCommencementDate = DateTime.Now.Date;
            mOWPerc = 0;
            mOWAmount = 0;
            mOWMonthlyAmount = 0;

            try
            {
                // The T-SQL batch stores the end moment in @endDate once, and all four total
                // subqueries compare against it. Each sums AccommodationTotal from one start date
                // onward for the first venue linked to the channel, and the outer WHERE picks the
                // first channel linked to this venue.
                string sql = "DECLARE @endDate AS datetime SET @endDate = ?; SELECT ChannelID,CommencementDate,LordaliaCommPerc,LordaliaCommAmount,LordaliaCommMontlyAmount,(SELECT SUM(SdReservations.AccommodationTotal) FROM SdReservations WHERE SdReservations.VenueID = (SELECT TOP 1 SdVenueChannels.VenueID FROM SdVenueChannels WHERE SdVenueChannels.ChannelID = SdChannels.ChannelID) AND DateCreated>=? AND DateCreated<=@endDate) AS AccomTotalOneMonth,(SELECT SUM(SdReservations.AccommodationTotal) FROM SdReservations WHERE SdReservations.VenueID = (SELECT TOP 1 SdVenueChannels.VenueID FROM SdVenueChannels WHERE SdVenueChannels.ChannelID = SdChannels.ChannelID) AND DateCreated>=? AND DateCreated<=@endDate) AS AccomTotalThreeMonths,(SELECT SUM(SdReservations.AccommodationTotal) FROM SdReservations WHERE SdReservations.VenueID = (SELECT TOP 1 SdVenueChannels.VenueID FROM SdVenueChannels WHERE SdVenueChannels.ChannelID = SdChannels.ChannelID) AND DateCreated>=? AND DateCreated<=@endDate) AS AccomTotalSixMonths,(SELECT SUM(SdReservations.AccommodationTotal) FROM SdReservations WHERE SdReservations.VenueID = (SELECT TOP 1 SdVenueChannels.VenueID FROM SdVenueChannels WHERE SdVenueChannels.ChannelID = SdChannels.ChannelID) AND DateCreated>=? AND DateCreated<=@endDate) AS AccomTotalYear FROM SdChannels WHERE (ChannelID = (SELECT TOP 1 V.ChannelID FROM SdVenueChannels V WHERE V.VenueID = ?))";

                cn.Open();

                OleDbCommand cmd = new OleDbCommand(sql, cn);

                // Positional binding order must match the placeholders: @endDate first, then the
                // one, three, six and twelve month starts, then the venue ID.
                OleDbParameter pEndDate = cmd.Parameters.Add("@endDate", OleDbType.Date);
                pEndDate.Value = DateTime.Now;

                OleDbParameter pOneDate = cmd.Parameters.Add("OneMonth", OleDbType.Date);
                // AddMonths keeps the day where it can and otherwise clamps to the month's last
                // day, so running on the 31st with a 30-day previous month starts on the 30th.
                pOneDate.Value = DateTime.Now.Date.AddMonths(-1);

                OleDbParameter pThreeDate = cmd.Parameters.Add("ThreeMonths", OleDbType.Date);
                pThreeDate.Value = DateTime.Now.Date.AddMonths(-3);

                OleDbParameter pSixDate = cmd.Parameters.Add("SixMonths", OleDbType.Date);
                pSixDate.Value = DateTime.Now.Date.AddMonths(-6);

                OleDbParameter pYearDate = cmd.Parameters.Add("Year", OleDbType.Date);
                pYearDate.Value = DateTime.Now.Date.AddYears(-1);

                // The venue ID is bound through DBCommands.SQLSetId.
                cmd.Parameters.Add("VenueID", OleDbType.Integer).Value = DBCommands.SQLSetId(mClientID);

                objRdr = cmd.ExecuteReader();

                while (objRdr.Read())
                {
                    int appID = DBCommands.SQLGetId(objRdr, 0);
                    DBCommands.SQLGetDecimal(objRdr, 5);
                    DBCommands.SQLGetDecimal(objRdr, 6);
                    DBCommands.SQLGetDecimal(objRdr, 7);
                    DBCommands.SQLGetDecimal(objRdr, 8);

                    // Each row fully replaces one group, so two rows for the same group would
                    // leave the later row's values.
                    if (appID == p)
                    {
                        //OW = OnlinePRO
                        mOWCommencementDate = DBCommands.SQLGetDateTime(objRdr, 1);
                        // Percentages arrive as floats and are rounded by Convert.ToInt16 to the
                        // nearest even value on halves: 12.5 becomes 12 and 13.5 becomes 14.
                        mOWPerc = Convert.ToInt16(DBCommands.SQLGetFloat(objRdr, 2));
                        mOWAmount = DBCommands.SQLGetDecimal(objRdr, 3);
                        mOWMonthlyAmount = DBCommands.SQLGetDecimal(objRdr, 4);

                        mOWAccomTotalOneMonth = DBCommands.SQLGetDecimal(objRdr, 5);
                        mOWAccomTotalThreeMonths = DBCommands.SQLGetDecimal(objRdr, 6);
                        mOWAccomTotalSixMonths = DBCommands.SQLGetDecimal(objRdr, 7);
                        mOWAccomTotalYear = DBCommands.SQLGetDecimal(objRdr, 8);
                    }
                    else
                    {
                        //CRS = Channel
                        mCRSCommencementDate = DBCommands.SQLGetDateTime(objRdr, 1);
                        mCRSPerc = Convert.ToInt16(DBCommands.SQLGetFloat(objRdr, 2));
                        mCRSAmount = DBCommands.SQLGetDecimal(objRdr, 3);
                        mCRSMonthlyAmount = DBCommands.SQLGetDecimal(objRdr, 4);

                        mCRSAccomTotalOneMonth = DBCommands.SQLGetDecimal(objRdr, 5);
                        mCRSAccomTotalThreeMonths = DBCommands.SQLGetDecimal(objRdr, 6);
                        mCRSAccomTotalSixMonths = DBCommands.SQLGetDecimal(objRdr, 7);
                        mCRSAccomTotalYear = DBCommands.SQLGetDecimal(objRdr, 8);
                    }
                }//end while

                objRdr.Close();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, mClientID);
                throw new System.Exception("Could not load Clients", e);
            }
        }

        /// <summary>
        /// Public function to check if the venue is authorised for the product
        /// </summary>
        /// <param name="pClientID">Venue ID</param>
        /// <param name="pApp">Product</param>
        /// <returns>True or False</returns>
        public static bool VenueAuthorisedForProduct(int pClientID, SdlSerial.ShAppTypes pApp)
        {
            // Asks SdlSerial.MayExecuteApp whether the client may run the given product, passing
            // the product's numeric enum value. A non-positive ID returns false without asking.
            bool result = false;
            if (pClientID <= 0) { return false; }

            try
            {
                result = SdlSerial.MayExecuteApp(pClientID, (int)pApp);
            }
            catch (System.Exception e)
            {
                // The failure is wrapped with the product and client named in the message, but it
                // is not logged here.
                throw new System.Exception("Could not check if " + pApp.ToString() + " active for ClientID=" + pClientID.ToString(), e);
            }

            return result;
        }

        /// <summary>
        /// Public function to load Client serial info from SQL Server
        /// </summary>
        /// <param name="clientID">Client ID</param>
        /// <returns>True or False for success</returns>
        public bool loadSerialInfo(int clientID)
        {
            // Reads only the fields needed for serial checks: status, name, demo flag, demo expiry
            // and DisallowUpgrade. It returns true when a row was found; the other fields keep
            // whatever the object already held.
            bool result = false;
            OleDbDataReader objRdr;
            OleDbConnection cn = DBCommands.newConnection();
            if (clientID <= 0) { return false; }

            try
            {
                // As in load, a missing row leaves ClientID at -1.
                mClientID = -1;

                // The ClientID alias is only a column name; reading is still by ordinal.
                string sql = "SELECT DISTINCT(Clients.ClientID) ClientID,VenueStatusID,Name,DEMO,DemoExpireDate,DisallowUpgrade FROM Clients WHERE ClientID=" + clientID.ToString();

                cn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, cn);
                objRdr = cmd.ExecuteReader();
                while (objRdr.Read())
                {
                    result = true;

                    mClientID = DBCommands.SQLGetId(objRdr, 0);
                    mVenueStatusID = DBCommands.SQLGetId(objRdr, 1);
                    mName = DBCommands.SQLGetString(objRdr, 2);
                    mDEMO = objRdr.GetBoolean(3);
                    // A NULL expiry becomes today's date, while DEMO and DisallowUpgrade are read
                    // without a NULL check.
                    mDemoExpireDate = objRdr.IsDBNull(4) ? DateTime.Today : objRdr.GetDateTime(4);
                    mDisallowUpgrade = objRdr.GetBoolean(5);
                }
                objRdr.Close();
                cn.Close();
            }
            catch (System.Exception e)
            {
                cn.Close();
                DBCommands.WriteLog(e, mClientID);
                throw new System.Exception("Could not load Client", e);
            }

            return result;
        }

        /// <summary>
        /// Reads the per-product flag columns and status for a venue into a DTO. A missing venue or
        /// any error gives a DTO with default values, without logging. These columns are the ones
        /// save computes from the product list.
        /// </summary>
        public static SdlSerialProductsDTO GetSerialProducts(int pVenueID)
        {
            OleDbDataReader objRdr = null;
            OleDbConnection cn = DBCommands.newConnection();
            SdlSerialProductsDTO serialProductsDTO = new SdlSerialProductsDTO();

            try
            {
                // POS, TEL, CMS, CSS, NBINT and LordaliaPOS here are the stored flag columns, not
                // the derived properties of a loaded Client.
                OleDbCommand cmd = new OleDbCommand(
                    "SELECT VenueStatusID,POS,TEL,CMS,CSS,NBINT,DEMO,LordaliaPOS,DisallowUpgrade,RequestBackup FROM Clients WHERE ClientID=" + pVenueID.ToString(), cn);

                cn.Open();
                objRdr = cmd.ExecuteReader();

                if (objRdr.Read())
                {
                    serialProductsDTO.VenueStatusID = DBCommands.SQLGetId(objRdr, 0);
                    serialProductsDTO.POS = DBCommands.SQLGetBoolean(objRdr, 1);
                    serialProductsDTO.TEL = DBCommands.SQLGetBoolean(objRdr, 2);
                    serialProductsDTO.CMS = DBCommands.SQLGetBoolean(objRdr, 3);
                    serialProductsDTO.CSS = DBCommands.SQLGetBoolean(objRdr, 4);
                    serialProductsDTO.NBINT = DBCommands.SQLGetBoolean(objRdr, 5);
                    serialProductsDTO.DEMO = DBCommands.SQLGetBoolean(objRdr, 6);
                    serialProductsDTO.LordaliaPOS = DBCommands.SQLGetBoolean(objRdr, 7);
                    serialProductsDTO.DisallowUpgrade = DBCommands.SQLGetBoolean(objRdr, 8);
                    serialProductsDTO.RequestBackup = DBCommands.SQLGetBoolean(objRdr, 9);
                }
                objRdr.Close();
                cn.Close();
            }
            catch
            {
                // The reader may still be null when the failure came before ExecuteReader.
                if (objRdr != null) { objRdr.Close(); }
                cn.Close();
            }

            return serialProductsDTO;
        }

        /// <summary>
        /// Lists backup files for a venue from a fixed backup folder, oldest creation time first. A
        /// negative ID returns an empty list, while ID 0 is still searched.
        /// </summary>
        public static List<ClientBackupDetails> GetClientBackupDetails(int pVenueID)
        {
            FileInfo[] files = null;
            ClientBackupDetails backupInfo;
            List<ClientBackupDetails> backupsInfo = new List<ClientBackupDetails>();

            // Only negative IDs are rejected here.
            if (pVenueID < 0)
            {
                return backupsInfo;
            }

            try
            {
                // A missing or unreadable folder throws, and the catch logs and wraps it.
                DirectoryInfo dirInfo = new System.IO.DirectoryInfo("I:\\inetpub\\ftproot\\Client_Backups");
                // The file pattern for venue 57 is lo57-*.zip.
                files = dirInfo.GetFiles("lo" + pVenueID.ToString() + "-*.zip");

                //Order current files by creation time
                Array.Sort(files, delegate(FileInfo a, FileInfo b) { return a.CreationTime.CompareTo(b.CreationTime); });

                // The files were just sorted by creation time ascending; an empty match leaves the
                // list empty.
                if (files != null && files.Length > 0)
                {
                    foreach (FileInfo file in files)
                    {
                        backupInfo = new ClientBackupDetails();
                        backupInfo.FileName = file.Name;
                        backupInfo.CreationDate = file.CreationTime;
                        backupInfo.LastAccessTime = file.LastAccessTime;
                        backupInfo.LastWriteTime = file.LastWriteTime;

                        backupsInfo.Add(backupInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                DBCommands.WriteLog(ex, pVenueID);
                throw new Exception("Could not Get Client Backups File Details", ex);
            }

            return backupsInfo;
        }

        /// <summary>
        /// Returns details of the venue's backup file with the newest last write time. When none
        /// exist, CreationDate is DateTime.MinValue and FileName is null.
        /// </summary>
        public static ClientBackupDetails GetLatestClientBackupDetails(int pVenueID)
        {
            FileInfo[] files = null;
            ClientBackupDetails backupInfo = new ClientBackupDetails();
            // DateTime.MinValue as the creation date is the signal for no backup found, for a
            // negative ID as well as for an empty folder.
            backupInfo.CreationDate = DateTime.MinValue;

            if (pVenueID < 0)
            {
                return backupInfo;
            }

            try
            {
                DirectoryInfo dirInfo = new System.IO.DirectoryInfo("I:\\inetpub\\ftproot\\Client_Backups");
                files = dirInfo.GetFiles("lo" + pVenueID.ToString() + "-*.zip");

                //Order current files by latest write time
                Array.Sort(files, delegate(FileInfo a, FileInfo b) { return b.LastWriteTime.CompareTo(a.LastWriteTime); });

                // The sort just above ran newest write time first, so the first element is the
                // latest.
                if (files != null && files.Length > 0)
                {
                    FileInfo file = files[0];
                    // A fresh struct replaces the default one, so none of the fields keeps its
                    // default value.
                    backupInfo = new ClientBackupDetails() { FileName = file.Name, CreationDate = file.CreationTime, LastAccessTime = file.LastAccessTime, LastWriteTime = file.LastWriteTime };
                }
            }
            catch (Exception ex)
            {
                DBCommands.WriteLog(ex, pVenueID);
                throw new Exception("Could not Get Latest Client Backup File Details", ex);
            }

            return backupInfo;

        }

        /// <summary>
        /// Returns the names of all files in a documentation sub-folder named by pDocType, joined
        /// with a pipe. A null or empty type returns an empty string, and so does an empty folder.
        /// </summary>
        public static string GetClientDocumentation(string pDocType)
        {
            if (string.IsNullOrEmpty(pDocType)) { return string.Empty; }

            string files = string.Empty;

            FileInfo[] dirFiles = null;

            try
            {
                // pDocType is used as a folder name inside a fixed documentation root.
                DirectoryInfo dirInfo = new System.IO.DirectoryInfo("I:\\inetpub\\ftproot\\Documentation\\" + pDocType);
                dirFiles = dirInfo.GetFiles();

                if (dirFiles != null && dirFiles.Length > 0)
                {
                    foreach (FileInfo file in dirFiles)
                    {
                        // Names are joined in the order GetFiles returns: a.pdf and b.pdf give
                        // |a.pdf|b.pdf, and the Substring below drops the leading pipe.
                        files += "|" + file.Name;
                    }

                    if (files.Length > 0)
                    {
                        files = files.Substring(1);
                    }
                }

            }
            catch (Exception ex)
            {
                // The failure is wrapped with the document type in the message, and is not logged.
                throw new Exception("Could not Get Client Documentation ->" + pDocType, ex);
            }

            return files;
        }

        /// <summary>
        /// Fetches a pipe-separated list of backup file names for a venue from a fixed internal web
        /// page queried by venue number. A negative ID returns null.
        /// </summary>
        public static string[] GetClientBackupFileNames(int pVenueID)
        {
            if (pVenueID < 0)
            {
                return null;
            }


            string[] names;

            try
            {

                string responseFromServer = "";
                // The venue ID goes into the LONumber query value.
                string uriString = "https://internal.backoffice.example/VenueBackups/VenueBackups.aspx?LONumber=" + pVenueID.ToString();

                // Create a request for the backup file list.
                WebRequest request = WebRequest.Create(uriString);

                // Get the response.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // The body is read only for a 200 status; any other status leaves the text empty.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Get the stream containing content returned by the server.
                    Stream dataStream = response.GetResponseStream();
                    Encoding enc = Encoding.GetEncoding("utf-8");
                    // Read the content.
                    StreamReader reader = new StreamReader(dataStream, enc);
                    // Reads the body in 512-character chunks, appending each chunk until Read
                    // returns 0.
                    char[] bufCh = new char[512];
                    int iLenRead = reader.Read(bufCh, 0, 512);
                    while (iLenRead > 0)
                    {
                        responseFromServer += new String(bufCh, 0, iLenRead);
                        iLenRead = reader.Read(bufCh, 0, 512);
                    }
                    reader.Close();
                }
                // The response is closed whether or not its body was read.
                response.Close();

                //Split Response
                names = responseFromServer.Split('|');
            }
            catch (Exception ex)
            {
                throw new Exception("Could not Get Client Backup File Names", ex);
            }

            // Split on the pipe: a.zip|b.zip gives two names, while an empty body gives one empty
            // string rather than an empty array.
            return names;
        }

    /// <summary>
    /// Public storage struct holding Client contact info
    /// </summary>
    [Serializable]
    public struct Contact
    {
        /// <summary>
        /// A ContactID of zero or less marks a contact that saveContacts will insert under a new
        /// sequence value.
        /// </summary>
        public int ContactID;
        /// <summary>
        /// Always at least 1 after loadContacts.
        /// </summary>
        public int ContactTypeID;
        /// <summary>
        /// Filled from the ContactTypes lookup during load; saveContacts does not write it.
        /// </summary>
        public string ContactTypeName;
        /// <summary>
        /// False for every loaded contact because of the load filter, and forced to false when
        /// saveContacts writes a contact.
        /// </summary>
        public bool IsDeleted;
        public bool Invoices;
        public string FirstName;
        /// <summary>
        /// saveContacts writes a contact only when this is non-blank after trimming, and throws if
        /// it is null.
        /// </summary>
        public string LastName;
        public string Tel;
        public string Fax;
        public string Cell;
        public string Email;

        /// <summary>
        /// Joins first and last name with one space: Ann and Lee give Ann Lee. Null parts count as
        /// empty, so a missing first name gives a leading space.
        /// </summary>
        public string getDisplayName()
        {
            return FirstName + " " + LastName;
        }
    }

    /// <summary>
    /// Public storage struct holding PM payment methods
    /// </summary>
    [Serializable]
    public struct PaymentMethodsStruct
    {
        /// <summary>
        /// Payment method ID and name pair; the struct is not filled anywhere in this class.
        /// </summary>
        public int mID;
        public string mName;

        /// <summary>
        /// Turning the struct into text yields just the name, so it shows as the name wherever it
        /// is displayed as a string.
        /// </summary>
        public override string ToString()
        {
            return mName;
        }
    }


    /// <summary>
    /// Public storage struct for the basic client information
    /// </summary>
    [Serializable]
    public struct ClientStruct
    {
        /// <summary>
        /// Filled by getClientStruct from the Name, ClientID and SupportAreaID columns.
        /// </summary>
        public string Name;
        public int ClientID;
        /// <summary>
        /// Holds the client's SupportAreaID value.
        /// </summary>
        public int SupportArea;
    }
    /// <summary>
    /// Public storage struct for the hosting information
    /// </summary>
    public struct HostingInfo
    {
        /// <summary>
        /// The port parsed from the WCFURL, or the venue ID when no port could be parsed.
        /// </summary>
        public int VPORT;
        /// <summary>
        /// The client name, or a placeholder text when the client was not found or its name is
        /// empty.
        /// </summary>
        public string VNAME;
    }


    /// <summary>
    /// Public storage struct to hold details of client backup Files
    /// </summary>
    [Serializable]
    public struct ClientBackupDetails
    {
        /// <summary>
        /// File details for one backup zip; GetLatestClientBackupDetails returns this struct with
        /// CreationDate at DateTime.MinValue when no file exists.
        /// </summary>
        public string FileName;
        public DateTime CreationDate;
        public DateTime LastAccessTime;
        public DateTime LastWriteTime;
    }
    }//end of Client class
}//end of namespace
