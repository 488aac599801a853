/*
 * Holds one channel's settings from the SdChannels table and moves them between this object and
 * SQL Server. The settings cover commission terms, addresses and contacts, check-in texts, tax and
 * levies, invoice wording, banking details, website colours and PayGate values. The constructor
 * and load both start from initNew's defaults. load then copies a single row by column position in
 * SQLfields, while save inserts or updates through named parameters and writes a new identity back
 * into ChannelID. Website colours and Font are written only by UpdateWebsiteColours, so a caller
 * that changes them must call that method as well as save. Static helpers read a channel's logo or
 * banner from an Images folder beside the assembly, look up a channel's SourceChannelID, and count
 * rate links in SxChannelRates, each opening and closing its own connection.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Drawing;
using System.Reflection;
using System.IO;

namespace LANREVO
{
    /// <summary>
    /// Every instance field is part of the serialized state, including the fourteen Color values,
    /// the backing fields of the two PayGate auto-properties and the SQLfields query text. Nothing
    /// here customises serialization, so a copy carries whatever the fields held when it was taken,
    /// whether or not load had run.
    /// </summary>
    [Serializable()]
    public class SdlChannel
    {
        //table fields
        private int mChannelID = -1;
        /// <summary>
        /// New records point at integrator 2 until a caller changes IntegratorID. load replaces the
        /// value through SdlDB.SQLGetId, and save sends it as an Int parameter through
        /// SdlDB.SQLSetIdParm.
        /// </summary>
        private int mIntegratorID = 2;
        /// <summary>
        /// Filled only by load, from the SdIntegrators subquery in SQLfields. Neither save nor
        /// UpdateWebsiteColours writes it, so assigning IntegratorName changes nothing stored. To
        /// change the integrator, set IntegratorID and call save; the name refreshes on the next
        /// load.
        /// </summary>
        private string mIntegratorName = "";	//not a table field
        private string mName = "";
        private string mUserName = "";
        private string mPassword = "";
        /// <summary>
        /// Percentages here and below are float fields that load reads with GetFloat and save
        /// writes as Real parameters. The matching columns must therefore be SQL real for load to
        /// read them without an InvalidCastException.
        /// </summary>
        private float mVenueCommPerc = 0;
        /// <summary>
        /// Amounts use decimal and are read with GetDecimal. In load a NULL column becomes 0,
        /// except for the mLordaliaCommAmount column, whose NULL becomes 10.
        /// </summary>
        private decimal mVenueCommAmount = 0;
        private decimal mVenueCommMontlyAmount = 0;
        /// <summary>
        /// Currency IDs follow the list in the VenueCommCurrency summary. load clamps a negative
        /// stored value to 0, so straight after a load this field is 0 or higher.
        /// </summary>
        private int mVenueCommCurrency = 0;
        private float mLordaliaCommPerc = 0;
        /// <summary>
        /// This is the one amount that starts at 10 rather than 0 on a new record.
        /// </summary>
        private decimal mLordaliaCommAmount = 10;
        private decimal mLordaliaCommMontlyAmount = 0;
        private int mLordaliaCommCurrency = 0;
        /// <summary>
        /// initNew assigns DateTime.Today again, so the value is the date on which the object was
        /// built or last reset, not a fixed date.
        /// </summary>
        private DateTime mCommencementDate = DateTime.Today;
        private float mDepositPerc= 0;
        /// <summary>
        /// Plain text placed next to amounts. It is also load's fallback when the CurrencySymbol
        /// column is NULL, and save writes it through setStringPar with true, like most text
        /// columns.
        /// </summary>
        private string mCurrencySymbol = "R";

        /// <summary>
        /// The postal and physical address blocks are separate sets of columns. Nothing here copies
        /// one to the other, so a caller who wants both filled must set both.
        /// </summary>
        private string mPostalAddress = "";
        private string mPostalProv = "";
        private string mPostalCode = "";
        private string mPostalCity = "";
        /// <summary>
        /// load takes this value from SdlDB.SQLGetId and does not apply 223 itself. A NULL
        /// PostalCountryID column therefore gives whatever that helper returns for NULL, not this
        /// initial value.
        /// </summary>
        private int mPostalCountryID = 223;
        private string mPhysicalAddress = "";
        private string mPhysicalProv = "";
        private string mPhysicalCode = "";
        private string mPhysicalCity = "";
        private int mPhysicalCountryID = 223;
        /// <summary>
        /// Admin and technical contact details are free text with no format checks in this class.
        /// Each is read with a NULL-to-empty fallback and written through setStringPar with true.
        /// </summary>
        private string mAdminLastname = "";
        private string mAdminFirstname = "";
        private string mAdminCell = "";
        private string mAdminTell = "";
        private string mAdminFax = "";
        private string mAdminEmail = "";
        /// <summary>
        /// The Techical spelling is shared by the fields, the properties, the column names in
        /// SQLfields and both SQL statements, and the parameter names. A rename must be made in all
        /// of those places together, or the SQL stops matching the table.
        /// </summary>
        private string mTechicalLastname = "";
        private string mTechicalFirstname = "";
        private string mTechicalCell = "";
        private string mTechicalTell = "";
        private string mTechicalFax = "";
        private string mTechicalEmail = "";
        /// <summary>
        /// These three flags start as true on a new record. For CommissionDeducted and GuestPays a
        /// NULL column also reads as true in load, while a NULL PrivateChannel column reads as
        /// false.
        /// </summary>
        private bool mCommissionDeducted = true;
        private bool mGuestPays = true;
        private bool mPrivateChannel = true;

        /// <summary>
        /// Authorised appears in no SQL text in this class, so load never sets it and save never
        /// stores it. It holds false, or whatever the caller assigns, for the life of the object.
        /// </summary>
        private bool mAuthorised = false;
        /// <summary>
        /// Arrival and departure times are kept as text such as 14:00, not as TimeSpan values, so
        /// nothing here checks their format. initNew replaces these initial values with 14:00 and
        /// 10:00 before any caller can read them.
        /// </summary>
        private string mTimeArrive = "12:00";
        private string mTimeDepart = "10:30";
        /// <summary>
        /// The contact and child label texts default to their own names. A channel that never set
        /// them therefore shows ContactText1, Child1 and so on, both when new and when the column
        /// is NULL.
        /// </summary>
        private string mContactText1 = "ContactText1";
        private string mContactText2 = "ContactText2";

        /// <summary>
        /// initNew does not reset the four reservation texts. They keep their previous values if
        /// load is called again on the same object and finds no row. When a row is found, load sets
        /// each one from its column, with empty text for NULL.
        /// </summary>
        private string mReservationText1 = String.Empty;
        private string mReservationText2 = String.Empty;
        private string mReservationText3 = String.Empty;
        private string mReservationText4 = String.Empty;

        private string mChildLabel1 = "Child1";
        private string mChildLabel2 = "Child2";
        private string mChildLabel3 = "Child3";
        /// <summary>
        /// UseTax and TaxPercentage are stored independently, so turning tax off still saves the
        /// percentage. A new record and a NULL column both give 14.
        /// </summary>
        private bool mUseTax = true;
        private float mTaxPercentage = 14;
        /// <summary>
        /// load reads Font at position 69, but only UpdateWebsiteColours writes it and save leaves
        /// it out. A change to Font alone therefore needs UpdateWebsiteColours to be stored.
        /// </summary>
        private string mFont = "";

        /// <summary>
        /// These channel-type flags are read with NULL-as-false fallbacks and written by save as
        /// Bit parameters. IsWhitelabel sits much later in SQLfields, at position 131, than the
        /// other three.
        /// </summary>
        private bool mIsLiteChannel = false;
        private bool mIsWhitelabel = false;
        private bool mOwnWebsiteChannel = false;
        private bool mShowMultipleVenues = false;
        /// <summary>
        /// -1 marks no company source channel on a new record. save sends it through SQLSetIdParm,
        /// the same helper used for the other ID columns.
        /// </summary>
        private int mCompanySourceChannelID = -1;
        private string mVCSTerminal = "";

        // Website colours.
        private Color mWebsiteBackgroundColor;
        /// <summary>
        /// These colour fields have no initialiser and initNew leaves them alone, so on a new
        /// object each one is the default Color value with R, G and B all 0. A new channel that
        /// calls UpdateWebsiteColours before load or any setter stores 0, 0, 0 for every colour.
        /// </summary>
        private Color mWebsitePanelColor;
        private Color mWebsitePanelFontColor;
        private Color mWebsitePanelBodyColor;
        private Color mWebsitePanelBodyFontColor;
        private Color mWebsiteGridHeaderColor;
        private Color mWebsiteGridHeaderFontColor;
        private Color mWebsiteButtonBackgroundColor;
        private Color mWebsiteButtonFontColor;
        private Color mWebsiteButtonHoverBackgroundColor;
        private Color mWebsiteButtonHoverFontColor;
        private Color mWebsiteCalendarSoldColor;
        private Color mWebsiteCalendarCurrentDateColor;
        private Color mWebsiteCalendarSpecialsColor;

        /// <summary>
        /// The stored colours load and save whether this flag is true or false. This class only
        /// records the choice and never reads the flag to decide which colours apply.
        /// </summary>
        private bool mUseChannelColors = false;
        private bool mShowExtraAvailability = false;
        /// <summary>
        /// Unlike PostalCountryID and PhysicalCountryID, this is text. load reads it through
        /// SdlDB.SQLGetString rather than through an explicit NULL check.
        /// </summary>
        private string mDefaultCountry = "";

        //END TABLE FIELDS

        private float mConfirmationDepositPercentage = 0;
        /// <summary>
        /// Two levies are carried side by side, each with a name, a percentage, an
        /// accommodation-only flag, a rate type and a package-extras flag further down. The two
        /// sets are read and written separately, and nothing in this class links them.
        /// </summary>
        private string mLevy1Name = "";
        private string mLevy2Name = "";
        private float mLevy1Percentage = 0;
        private float mLevy2Percentage = 0;
        private bool mLevy1AccomOnly = false;
        private bool mLevy2AccomOnly = false;
        /// <summary>
        /// Rate types start at 1, both on a new record and when the column is NULL in load.
        /// </summary>
        private int mLevy1RateType = 1;
        private int mLevy2RateType = 1;
        private string mTaxName = "";

        /// <summary>
        /// The invoice and pro forma options below are plain flags and texts. This class only
        /// stores them and has no logic that acts on them.
        /// </summary>
        private bool mAllowInvoiceCancel = false;
        private bool mInvoiceSummaryDisplayed = false;
        private bool mApplyLevy1OnPackageExtras = false;
        private bool mApplyLevy2OnPackageExtras = false;
        private string mCancellationPolicy = "";

        /// <summary>
        /// The empty initialisers here never reach a caller, because initNew overwrites the headers
        /// with Tax Invoice and Invoice as soon as the object is built.
        /// </summary>
        private string mInvoiceHeader = "";
        private string mProFormaHeader = "";
        private string mLevyHeading = "Levy";
        private string mInvoiceMessage = "";
        private string mProFormaMessage = "";
        /// <summary>
        /// Bank details are held as text, including the account number and branch code, so leading
        /// zeros are kept as entered.
        /// </summary>
        private string mBankName = "";
        private string mBankBranchName = "";
        private string mBankBranchCode = "";
        private string mBankAccountHolder = "";
        private string mBankAccountNumber = "";
        private string mBankSwiftCode = "";
        private bool mInvoiceBanking = false;
        private bool mProFormaBanking = false;
        private bool mInvoiceCancel = false;
        private bool mProFormaCancel = false;
        /// <summary>
        /// The registration numbers are text as well. load reads them with SQLGetString and save
        /// sends them through setStringPar with true.
        /// </summary>
        private string mCompanyRegNo = "";
        private string mVATRegNo = "";
        private string mWebsite = "";
        private string mCompanyInvoiceName = "";
        /// <summary>
        /// A new record starts at -1. The static GetSource_ChannelID reads the same column, but it
        /// returns 73 for an ID of 0 or less or a missing row, so the two defaults differ.
        /// </summary>
        private int mSourceChannelID = -1;
        private string mFacebookPageID = "";
        /// <summary>
        /// A new record starts at 7 days. No due date is worked out in this class; only the number
        /// and the DepositDueFromDateCreated flag are stored.
        /// </summary>
        private int mDepositDueDays = 7;
        private bool mDepositDueFromDateCreated = true;

        #region properties
        /// <summary>
        /// An ID of 0 or less makes save insert a new row and then overwrite this value with the
        /// new identity. Setting a positive ID by hand makes save update the row with that ID
        /// instead.
        /// </summary>
        public int ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }

        /// <summary>
        /// IntegratorName is not refreshed when this changes, so until the next load it can still
        /// hold the previous integrator's name.
        /// </summary>
        public int IntegratorID
        {
            get { return mIntegratorID; }
            set { mIntegratorID = value; }
        }

        /// <summary>
        /// load reads Name from position 33 of SQLfields, even though it is the second column in
        /// both of save's column lists.
        /// </summary>
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// UserName and Password are read at positions 67 and 68 and saved with the other text
        /// columns. This class does not transform either value on the way in or out.
        /// </summary>
        public string UserName
        {
            get { return mUserName; }
            set { mUserName = value; }
        }

        public string Password
        {
            get { return mPassword; }
            set { mPassword = value; }
        }

        /// <summary>
        /// Percentage fee for Venue fee on Channel.
        /// </summary>
        public float VenueCommPerc
        {
            get { return mVenueCommPerc; }
            set { mVenueCommPerc = value; }
        }

        /// <summary>
        /// Once off Channel Setup Fee (Package Fee) for Venue using Channel
        /// </summary>
        public decimal VenueCommAmount
        {
            get { return mVenueCommAmount; }
            set { mVenueCommAmount = value; }
        }

        /// <summary>
        /// Monthly Membership Fee for Venue using Channel
        /// </summary>
        public decimal VenueCommMontlyAmount
        {
            get { return mVenueCommMontlyAmount; }
            set { mVenueCommMontlyAmount = value; }
        }

        /// <summary>
        /// Currency for the Venue commissions.
        /// 0=Rand
        /// 1=USD
        /// </summary>
        public int VenueCommCurrency
        {
            get { return mVenueCommCurrency; }
            set { mVenueCommCurrency = value; }
        }

        /// <summary>
        /// Percentage fee for LordaliaSoft Integration Commission.
        /// </summary>
        public float LordaliaCommPerc
        {
            get { return mLordaliaCommPerc; }
            set { mLordaliaCommPerc = value; }
        }

        /// <summary>
        /// Commission Fee in Rand that will be shared with Sempersoft per 
        /// </summary>
        public decimal LordaliaCommAmount
        {
            get { return mLordaliaCommAmount; }
            set { mLordaliaCommAmount = value; }
        }

        /// <summary>
        /// In load a NULL column gives 0 here, while a NULL LordaliaCommAmount gives 10.
        /// </summary>
        public decimal LordaliaCommMontlyAmount
        {
            get { return mLordaliaCommMontlyAmount; }
            set { mLordaliaCommMontlyAmount = value; }
        }

        /// <summary>
        /// Backed by the column named LordaliaCurrency, not LordaliaCommCurrency. load clamps a
        /// negative value to 0, just as it does for VenueCommCurrency.
        /// </summary>
        public int LordaliaCommCurrency
        {
            get { return mLordaliaCommCurrency; }
            set { mLordaliaCommCurrency = value; }
        }

        /// <summary>
        /// Any time of day set here is lost on save. Reading the property after a later load gives
        /// midnight of the stored date.
        /// </summary>
        public DateTime CommencementDate
        {
            get { return mCommencementDate; }
            set { mCommencementDate = value; }
        }

        /// <summary>
        /// Percentage Fee for Venues on actual reservation deposits taken.	
        /// </summary>
        public float DepositPerc
        {
            get { return mDepositPerc; }
            set { mDepositPerc = value; }
        }


        public string PostalAddress
        {
            get { return mPostalAddress; }
            set { mPostalAddress = value; }
        }
        public string PostalProv
        {
            get { return mPostalProv; }
            set { mPostalProv = value; }
        }
        public string PostalCode
        {
            get { return mPostalCode; }
            set { mPostalCode = value; }
        }
        public string PostalCity
        {
            get { return mPostalCity; }
            set { mPostalCity = value; }
        }
        /// <summary>
        /// Country IDs are plain ints. This class makes no lookup to check that the ID exists.
        /// </summary>
        public int PostalCountryID
        {
            get { return mPostalCountryID; }
            set { mPostalCountryID = value; }
        }
        public string PhysicalAddress
        {
            get { return mPhysicalAddress; }
            set { mPhysicalAddress = value; }
        }
        public string PhysicalProv
        {
            get { return mPhysicalProv; }
            set { mPhysicalProv = value; }
        }
        public string PhysicalCode
        {
            get { return mPhysicalCode; }
            set { mPhysicalCode = value; }
        }
        public string PhysicalCity
        {
            get { return mPhysicalCity; }
            set { mPhysicalCity = value; }
        }
        public int PhysicalCountryID
        {
            get { return mPhysicalCountryID; }
            set { mPhysicalCountryID = value; }
        }
        public string AdminLastname
        {
            get { return mAdminLastname; }
            set { mAdminLastname = value; }
        }
        public string AdminFirstname
        {
            get { return mAdminFirstname; }
            set { mAdminFirstname = value; }
        }
        public string AdminCell
        {
            get { return mAdminCell; }
            set { mAdminCell = value; }
        }
        public string AdminTell
        {
            get { return mAdminTell; }
            set { mAdminTell = value; }
        }
        public string AdminFax
        {
            get { return mAdminFax; }
            set { mAdminFax = value; }
        }
        public string AdminEmail
        {
            get { return mAdminEmail; }
            set { mAdminEmail = value; }
        }
        public string TechicalLastname
        {
            get { return mTechicalLastname; }
            set { mTechicalLastname = value; }
        }
        public string TechicalFirstname
        {
            get { return mTechicalFirstname; }
            set { mTechicalFirstname = value; }
        }
        public string TechicalCell
        {
            get { return mTechicalCell; }
            set { mTechicalCell = value; }
        }
        public string TechicalTell
        {
            get { return mTechicalTell; }
            set { mTechicalTell = value; }
        }
        public string TechicalFax
        {
            get { return mTechicalFax; }
            set { mTechicalFax = value; }
        }
        public string TechicalEmail
        {
            get { return mTechicalEmail; }
            set { mTechicalEmail = value; }
        }

        /// <summary>
        /// save reads these three flags through the properties rather than the fields. The value is
        /// the same, because the getters return the fields directly.
        /// </summary>
        public bool CommissionDeducted
        {
            get { return mCommissionDeducted; }
            set { mCommissionDeducted = value; }
        }

        public bool GuestPays
        {
            get { return mGuestPays; }
            set { mGuestPays = value; }
        }

        /// <summary>
        /// A new record starts as true, but load turns a NULL PrivateChannel column into false.
        /// </summary>
        public bool PrivateChannel
        {
            get { return mPrivateChannel; }
            set { mPrivateChannel = value; }
        }

        public string IntegratorName
        {
            get { return mIntegratorName; }
            set { mIntegratorName = value; }
        }

        public bool Authorised
        {
            get { return mAuthorised; }
            set { mAuthorised = value; }
        }

        /// <summary>
        /// The setter accepts any string, including one that is not a time. The value is stored as
        /// text exactly as the field holds it.
        /// </summary>
        public string TimeArrive
        {
            get { return mTimeArrive; }
            set { mTimeArrive = value; }
        }

        public string TimeDepart
        {
            get { return mTimeDepart; }
            set { mTimeDepart = value; }
        }
        /// <summary>
        /// The property names end in Label, while the fields are mContactText1 and mContactText2
        /// and the columns are ContactText1 and ContactText2. Trace these through the SQL by column
        /// name.
        /// </summary>
        public string ContactText1Label
        {
            get { return mContactText1; }
            set { mContactText1 = value; }
        }
        public string ContactText2Label
        {
            get { return mContactText2; }
            set { mContactText2 = value; }
        }
        /// <summary>
        /// The child labels map to the columns LabelChild1 to LabelChild3, which load reads at
        /// positions 42 to 44.
        /// </summary>
        public string Child1Label
        {
            get { return mChildLabel1; }
            set { mChildLabel1 = value; }
        }
        public string Child2Label
        {
            get { return mChildLabel2; }
            set { mChildLabel2 = value; }
        }
        public string Child3Label
        {
            get { return mChildLabel3; }
            set { mChildLabel3 = value; }
        }
        public bool UseTax
        {
            get { return mUseTax; }
            set { mUseTax = value; }
        }
        /// <summary>
        /// New records and NULL columns both give 14. The value is read with GetFloat and written
        /// as Real.
        /// </summary>
        public float TaxPercentage
        {
            get { return mTaxPercentage; }
            set { mTaxPercentage = value; }
        }

        public bool ShowMultipleVenues
        {
            get { return mShowMultipleVenues; }
            set { mShowMultipleVenues = value; }
        }

        /// <summary>
        /// Setting a colour here only changes memory. UpdateWebsiteColours must be called to store
        /// it, because save leaves the colour columns out. Only R, G and B are stored, so any alpha
        /// set here is lost on reload, where load builds opaque colours.
        /// </summary>
        public Color WebsiteBackgroundColor
        {
            get { return mWebsiteBackgroundColor; }
            set { mWebsiteBackgroundColor = value; }
        }
        public Color WebsitePanelColor
        {
            get { return mWebsitePanelColor; }
            set { mWebsitePanelColor = value; }
        }
        public Color WebsitePanelFontColor
        {
            get { return mWebsitePanelFontColor; }
            set { mWebsitePanelFontColor = value; }
        }
        public Color WebsitePanelBodyColor
        {
            get { return mWebsitePanelBodyColor; }
            set { mWebsitePanelBodyColor = value; }
        }
        public Color WebsitePanelBodyFontColor
        {
            get { return mWebsitePanelBodyFontColor; }
            set { mWebsitePanelBodyFontColor = value; }
        }
        public Color WebsiteGridHeaderColor
        {
            get { return mWebsiteGridHeaderColor; }
            set { mWebsiteGridHeaderColor = value; }
        }
        public Color WebsiteGridHeaderFontColor
        {
            get { return mWebsiteGridHeaderFontColor; }
            set { mWebsiteGridHeaderFontColor = value; }
        }
        public Color WebsiteButtonBackgroundColor
        {
            get { return mWebsiteButtonBackgroundColor; }
            set { mWebsiteButtonBackgroundColor = value; }
        }
        public Color WebsiteButtonFontColor
        {
            get { return mWebsiteButtonFontColor; }
            set { mWebsiteButtonFontColor = value; }
        }
        public Color WebsiteButtonHoverBackgroundColor
        {
            get { return mWebsiteButtonHoverBackgroundColor; }
            set { mWebsiteButtonHoverBackgroundColor = value; }
        }
        public Color WebsiteButtonHoverFontColor
        {
            get { return mWebsiteButtonHoverFontColor; }
            set { mWebsiteButtonHoverFontColor = value; }
        }
        public Color WebsiteCalendarSoldColor
        {
            get { return mWebsiteCalendarSoldColor; }
            set { mWebsiteCalendarSoldColor = value; }
        }
        public Color WebsiteCalendarCurrentDateColor
        {
            get { return mWebsiteCalendarCurrentDateColor; }
            set { mWebsiteCalendarCurrentDateColor = value; }
        }
        public Color WebsiteCalendarSpecialsColor
        {
            get { return mWebsiteCalendarSpecialsColor; }
            set { mWebsiteCalendarSpecialsColor = value; }
        }
        public bool ShowExtraAvailability
        {
            get { return mShowExtraAvailability; }
            set { mShowExtraAvailability = value; }
        }
        public bool UseChannelColors
        {
            get { return mUseChannelColors; }
            set { mUseChannelColors = value; }
        }

        public string CurrencySymbol
        {
            get { return mCurrencySymbol; }
            set { mCurrencySymbol = value; }
        }

        public string Font
        {
            get { return mFont; }
            set { mFont = value; }
        }
        public bool OwnWebsiteChannel
        {
            get { return mOwnWebsiteChannel; }
            set { mOwnWebsiteChannel = value; }
        }
        public int CompanySourceChannelID
        {
            get { return mCompanySourceChannelID; }
            set { mCompanySourceChannelID = value; }
        }
        public string VCSTerminal
        {
            get { return mVCSTerminal; }
            set { mVCSTerminal = value; }
        }

        public bool IsLiteChannel
        {
            get { return mIsLiteChannel; }
            set { mIsLiteChannel = value; }
        }

        public bool IsWhitelabel
        {
            get { return mIsWhitelabel; }
            set { mIsWhitelabel = value; }
        }

        public string DefaultCountry
        {
            get { return mDefaultCountry; }
            set { mDefaultCountry = value; }
        }

        /// <summary>
        /// load reads this from position 120, after VATRegNo, although save lists it earlier. A
        /// NULL column reads as 0.
        /// </summary>
        public float ConfirmationDepositPercentage
        {
            get { return mConfirmationDepositPercentage; }
            set { mConfirmationDepositPercentage = value; }
        }
        public string Levy1Name
        {
            get { return mLevy1Name; }
            set { mLevy1Name = value; }
        }
        public string Levy2Name
        {
            get { return mLevy2Name; }
            set { mLevy2Name = value; }
        }
        public float Levy1Percentage
        {
            get { return mLevy1Percentage; }
            set { mLevy1Percentage = value; }
        }
        public float Levy2Percentage
        {
            get { return mLevy2Percentage; }
            set { mLevy2Percentage = value; }
        }
        public bool Levy1AccomOnly
        {
            get { return mLevy1AccomOnly; }
            set { mLevy1AccomOnly = value; }
        }
        public bool Levy2AccomOnly
        {
            get { return mLevy2AccomOnly; }
            set { mLevy2AccomOnly = value; }
        }
        /// <summary>
        /// Rate type 1 is the default. This class stores the number without checking it against any
        /// list of allowed types.
        /// </summary>
        public int Levy1RateType
        {
            get { return mLevy1RateType; }
            set { mLevy1RateType = value; }
        }
        public int Levy2RateType
        {
            get { return mLevy2RateType; }
            set { mLevy2RateType = value; }
        }

        /// <summary>
        /// TaxName is text stored alongside TaxPercentage. load reads it with SQLGetString, and
        /// save writes it with setStringPar and true.
        /// </summary>
        public string TaxName
        {
            get { return mTaxName; }
            set { mTaxName = value; }
        }

        // Invoices
        public bool AllowInvoiceCancel
        {
            get { return mAllowInvoiceCancel; }
            set { mAllowInvoiceCancel = value; }
        }
        public bool InvoiceSummaryDisplayed
        {
            get { return mInvoiceSummaryDisplayed; }
            set { mInvoiceSummaryDisplayed = value; }
        }
        public bool ApplyLevy1OnPackageExtras
        {
            get { return mApplyLevy1OnPackageExtras; }
            set { mApplyLevy1OnPackageExtras = value; }
        }
        public bool ApplyLevy2OnPackageExtras
        {
            get { return mApplyLevy2OnPackageExtras; }
            set { mApplyLevy2OnPackageExtras = value; }
        }

        //Payment Rules
        public string CancellationPolicy
        {
            get { return mCancellationPolicy; }
            set { mCancellationPolicy = value; }
        }
        //Invoices
        public string InvoiceHeader
        {
            get { return mInvoiceHeader; }
            set { mInvoiceHeader = value; }
        }
        public string ProFormaHeader
        {
            get { return mProFormaHeader; }
            set { mProFormaHeader = value; }
        }
        /// <summary>
        /// load's NULL fallback for LevyHeading is Levy, the same text as the field initialiser and
        /// initNew.
        /// </summary>
        public string LevyHeading
        {
            get { return mLevyHeading; }
            set { mLevyHeading = value; }
        }
        public string InvoiceMessage
        {
            get { return mInvoiceMessage; }
            set { mInvoiceMessage = value; }
        }
        public string ProFormaMessage
        {
            get { return mProFormaMessage; }
            set { mProFormaMessage = value; }
        }
        public string BankName
        {
            get { return mBankName; }
            set { mBankName = value; }
        }
        public string BankBranchName
        {
            get { return mBankBranchName; }
            set { mBankBranchName = value; }
        }
        public string BankBranchCode
        {
            get { return mBankBranchCode; }
            set { mBankBranchCode = value; }
        }
        public string BankAccountHolder
        {
            get { return mBankAccountHolder; }
            set { mBankAccountHolder = value; }
        }
        public string BankAccountNumber
        {
            get { return mBankAccountNumber; }
            set { mBankAccountNumber = value; }
        }
        public string BankSwiftCode
        {
            get { return mBankSwiftCode; }
            set { mBankSwiftCode = value; }
        }
        /// <summary>
        /// InvoiceBanking, ProFormaBanking, InvoiceCancel and ProFormaCancel are separate Bit
        /// columns. Each is read with NULL as false.
        /// </summary>
        public bool InvoiceBanking
        {
            get { return mInvoiceBanking; }
            set { mInvoiceBanking = value; }
        }
        public bool ProFormaBanking
        {
            get { return mProFormaBanking; }
            set { mProFormaBanking = value; }
        }
        public bool InvoiceCancel
        {
            get { return mInvoiceCancel; }
            set { mInvoiceCancel = value; }
        }
        public bool ProFormaCancel
        {
            get { return mProFormaCancel; }
            set { mProFormaCancel = value; }
        }
        public string CompanyRegNo
        {
            get { return mCompanyRegNo; }
            set { mCompanyRegNo = value; }
        }
        public string VATRegNo
        {
            get { return mVATRegNo; }
            set { mVATRegNo = value; }
        }

        public string Website
        {
            get { return mWebsite; }
            set { mWebsite = value; }
        }
        public string CompanyInvoiceName
        {
            get { return mCompanyInvoiceName; }
            set { mCompanyInvoiceName = value; }
        }
        public int SourceChannelID
        {
            get { return mSourceChannelID; }
            set { mSourceChannelID = value; }
        }

        public string FacebookPageID
        {
            get { return mFacebookPageID; }
            set { mFacebookPageID = value; }
        }
        public int DepositDueDays
        {
            get { return mDepositDueDays; }
            set { mDepositDueDays = value; }
        }
        public bool DepositDueFromDateCreated
        {
            get { return mDepositDueFromDateCreated; }
            set { mDepositDueFromDateCreated = value; }
        }

        public string ReservationText1 { get { return mReservationText1; } set { mReservationText1 = value; } }
        public string ReservationText2 { get { return mReservationText2; } set { mReservationText2 = value; } }
        public string ReservationText3 { get { return mReservationText3; } set { mReservationText3 = value; } }
        public string ReservationText4 { get { return mReservationText4; } set { mReservationText4 = value; } }

        /// <summary>
        /// The PayGate values are stored in the last two columns. They are sent as BigInt and
        /// NVarChar.
        /// </summary>
        public long PayGateCompanyID { get; set; }

        /// <summary>
        /// Like PayGateCompanyID, this auto-property is not set by initNew. A freshly built object
        /// therefore holds null here and 0 in PayGateCompanyID until load or a caller sets them. It
        /// is the only value save sends as NVarChar rather than VarChar.
        /// </summary>
        public string PayGatePassword { get; set; }
        #endregion

        /// <summary>
        /// The constructor always runs initNew, so the field initialisers above only matter for
        /// fields that initNew does not touch.
        /// </summary>
        public SdlChannel()
        {
            initNew();
        }

        //SET UP RECORD
        private void initNew()
        {
            // Assigns the new-record default to every settings field except the fourteen colours,
            // the four reservation texts and the two PayGate properties, which keep their current
            // values. Both the constructor and load run it first.
            mChannelID = -1;
            mIntegratorID = 2;
            mName = "";
            mUserName = "";
            mPassword = "";
            mVenueCommPerc = 0;
            mVenueCommAmount = 0;
            mVenueCommMontlyAmount = 0;
            mVenueCommCurrency = 0;
            mLordaliaCommPerc = 0;
            // 10 is also the value load() uses when the column is NULL.
            mLordaliaCommAmount = 10;
            mLordaliaCommMontlyAmount = 0;
            mLordaliaCommCurrency = 0;
            mCommencementDate = DateTime.Today;
            mDepositPerc = 0;
            mCurrencySymbol = "R";

            mPostalAddress = "";
            mPostalProv = "";
            mPostalCode = "";
            mPostalCity = "";
            // 223 is the default country ID for both addresses.
            mPostalCountryID = 223;
            mPhysicalAddress = "";
            mPhysicalProv = "";
            mPhysicalCode = "";
            mPhysicalCity = "";
            mPhysicalCountryID = 223;
            mAdminLastname = "";
            mAdminFirstname = "";
            mAdminCell = "";
            mAdminTell = "";
            mAdminFax = "";
            mAdminEmail = "";
            mTechicalLastname = "";
            mTechicalFirstname = "";
            mTechicalCell = "";
            mTechicalTell = "";
            mTechicalFax = "";
            mTechicalEmail = "";
            mCommissionDeducted = true;
            mGuestPays = true;
            mPrivateChannel = true;
            mAuthorised = false;
            mIntegratorName = "";
            // These replace the 12:00 and 10:30 field initialisers and match load's NULL
            // fallbacks, so both a new object and a NULL column show 14:00 and 10:00.
            mTimeArrive = "14:00";
            mTimeDepart = "10:00";
            mContactText1 = "ContactText1";
            mContactText2 = "ContactText2";
            mChildLabel1 = "Child1";
            mChildLabel2 = "Child2";
            mChildLabel3 = "Child3";
            mUseTax = true;
            mTaxPercentage = 14;
            mFont = "";

            mIsLiteChannel = false;
            mIsWhitelabel = false;
            mOwnWebsiteChannel = false;
            mShowMultipleVenues = false;
            mCompanySourceChannelID = -1;
            mVCSTerminal = "";

            mUseChannelColors = false;

            mShowExtraAvailability = false;
            mDefaultCountry = "";

            // Additional fields
            mConfirmationDepositPercentage = 0;
            mLevy1Name = "";
            mLevy2Name = "";
            mLevy1Percentage = 0;
            mLevy2Percentage = 0;
            mLevy1AccomOnly = false;
            mLevy2AccomOnly = false;
            mLevy1RateType = 1;
            mLevy2RateType = 1;
            mTaxName = "";

            // Invoices
            mAllowInvoiceCancel = false;
            mInvoiceSummaryDisplayed = false;
            mApplyLevy1OnPackageExtras = false;
            mApplyLevy2OnPackageExtras = false;

            mCancellationPolicy = "";
            // The invoice header defaults here match the NULL fallbacks in load().
            mInvoiceHeader = "Tax Invoice";
            mProFormaHeader = "Invoice";
            mLevyHeading = "Levy";
            mInvoiceMessage = "";
            mProFormaMessage = "";
            mBankName = "";
            mBankBranchName = "";
            mBankBranchCode = "";
            mBankAccountHolder = "";
            mBankAccountNumber = "";
            mBankSwiftCode = "";
            mInvoiceBanking = false;
            mProFormaBanking = false;
            mInvoiceCancel = false;
            mProFormaCancel = false;
            mCompanyRegNo = "";
            mVATRegNo = "";
            mWebsite = "";
            mCompanyInvoiceName = "";
            mSourceChannelID = -1;
            mFacebookPageID = "";
            mDepositDueDays = 7;
            mDepositDueFromDateCreated = true;
        }

        /// <summary>
        /// The order of this list is the contract with load(). Position 37 is the integrator's name
        /// from a subquery, not a column of SdChannels. Positions 45 (ForceNewTrans) and 48
        /// (AllowCRSHistory) are selected but never read into a field.
        /// </summary>
        private string SQLfields = "ChannelID,IntegratorID,VenueCommPerc,VenueCommAmount,VenueCommMontlyAmount,VenueCommCurrency,LordaliaCommPerc,LordaliaCommAmount,LordaliaCommMontlyAmount,LordaliaCurrency,CommencementDate,PostalAddress,PostalProv,PostalCode,PostalCity,PostalCountryID,PhysicalAddress,PhysicalProv,PhysicalCode,PhysicalCity,PhysicalCountryID,AdminLastname,AdminFirstname,AdminCell,AdminTell,AdminFax,AdminEmail,TechicalLastname,TechicalFirstname,TechicalCell,TechicalTell,TechicalFax,TechicalEmail,Name,CommissionDeducted,GuestPays,PrivateChannel,(SELECT Name FROM SdIntegrators WHERE IntegratorID = SdChannels.IntegratorID),TimeArrive,TimeDepart,ContactText1,ContactText2,LabelChild1,LabelChild2,LabelChild3,ForceNewTrans,UseTax,TaxPercentage,AllowCRSHistory,DepositPerc,CurrencySymbol,WebsiteBackgroundColorR,WebsiteBackgroundColorG,WebsiteBackgroundColorB,WebsitePanelColorR,WebsitePanelColorG,WebsitePanelColorB,WebsitePanelFontColorR,WebsitePanelFontColorG,WebsitePanelFontColorB,WebsiteGridHeaderColorR,WebsiteGridHeaderColorG,WebsiteGridHeaderColorB,WebsiteGridHeaderFontColorR,WebsiteGridHeaderFontColorG,WebsiteGridHeaderFontColorB,ShowMultipleVenues,UserName,Password,Font,OwnWebsiteChannel,CompanySourceChannelID,VCSTerminal,IsLiteChannel,UseChannelColors,ShowExtraAvailability,WebsiteButtonBackgroundColorR,WebsiteButtonBackgroundColorG,WebsiteButtonBackgroundColorB,WebsiteButtonFontColorR,WebsiteButtonFontColorG,WebsiteButtonFontColorB,WebsiteButtonHoverBackgroundColorR,WebsiteButtonHoverBackgroundColorG,WebsiteButtonHoverBackgroundColorB,WebsiteButtonHoverFontColorR,WebsiteButtonHoverFontColorG,WebsiteButtonHoverFontColorB,DefaultCountry,Levy1Name,Levy2Name,Levy1Percentage,Levy2Percentage,Levy1AccomOnly,Levy2AccomOnly,Levy1RateType,Levy2RateType,TaxName,AllowInvoiceCancel,InvoiceSummaryDisplayed,ApplyLevy1OnPackageExtras,ApplyLevy2OnPackageExtras,CancellationPolicy,InvoiceHeader,ProFormaHeader,LevyHeading,InvoiceMessage,ProFormaMessage,BankName,BankBranchName,BankBranchCode,BankAccountHolder,BankAccountNumber,BankSwiftCode,InvoiceBanking,ProFormaBanking,InvoiceCancel,ProFormaCancel,CompanyRegNo,VATRegNo,ConfirmationDepositPercentage,Website,CompanyInvoiceName,SourceChannelID,FacebookPageID,DepositDueDays,DepositDueFromDateCreated,ReservationText1,ReservationText2,ReservationText3,ReservationText4,IsWhitelabel,WebsitePanelBodyColorR,WebsitePanelBodyColorG,WebsitePanelBodyColorB,WebsitePanelBodyFontColorR,WebsitePanelBodyFontColorG,WebsitePanelBodyFontColorB,WebsiteCalendarSoldColorR,WebsiteCalendarSoldColorG,WebsiteCalendarSoldColorB,WebsiteCalendarCurrentDateColorR,WebsiteCalendarCurrentDateColorG,WebsiteCalendarCurrentDateColorB,WebsiteCalendarSpecialsColorR,WebsiteCalendarSpecialsColorG,WebsiteCalendarSpecialsColorB,PayGateCompanyID,PayGatePassword";

        /// <summary>
        /// Loads one channel row into this object and returns true only if a row with that ID
        /// exists. Every field is reset first, so a false return leaves the object holding the
        /// new-record defaults from initNew. The connection must be closed on entry, because this
        /// method opens it and closes it again on both the success path and the error path.
        /// </summary>
        public bool load(int channelID, SqlConnection conn)
        {
            initNew();
            // A channel ID of 0 or less returns straight away without opening the connection. The
            // object is left with initNew's values, and the caller's connection stays as it was.
            if (channelID <= 0)
            {
                return false;
            }
            bool rtn = false;
            try
            {
                // Each reader index below is a position in SQLfields. A column added or removed
                // anywhere except at the end shifts every later index. For example, putting a
                // column before CurrencySymbol would move it from 50 to 51.
                SqlCommand cmd = new SqlCommand("SELECT " + SQLfields + " FROM SdChannels WHERE ChannelID=" + channelID.ToString(), conn);
                // SqlConnection.Open throws InvalidOperationException when the connection is
                // already open. That exception reaches the catch below, which closes the caller's
                // connection, logs the error and rethrows it.
                conn.Open();
                // The row is read once, with no loop. If ChannelID matched more than one row, only
                // the first would be copied.
                SqlDataReader dr = cmd.ExecuteReader();
                // When no row matches, nothing is copied and rtn stays false.
                if (dr.Read())
                {
                    // rtn is set before any column is read. A cast error or a NULL in a later
                    // column jumps to the catch and is rethrown, so a partly copied row is never
                    // reported as loaded, although the object is left partly filled.
                    rtn = true;
                    //SQLfields = "ChannelID
                    mChannelID = SdlDB.SQLGetId(dr, 0);
                    //,IntegratorID
                    mIntegratorID = SdlDB.SQLGetId(dr, 1);
                    //,VenueCommPerc
                    mVenueCommPerc = (dr.IsDBNull(2) ? 0 : dr.GetFloat(2));
                    //,VenueCommAmount
                    mVenueCommAmount = (dr.IsDBNull(3) ? 0 : dr.GetDecimal(3));
                    //,VenueCommMontlyAmount
                    mVenueCommMontlyAmount = (dr.IsDBNull(4) ? 0 : dr.GetDecimal(4));
                    //,VenueCommCurrency
                    mVenueCommCurrency = SdlDB.SQLGetId(dr, 5);
                    //,LordaliaCommPerc
                    mLordaliaCommPerc = (dr.IsDBNull(6) ? 0 : dr.GetFloat(6));
                    //,LordaliaCommAmount
                    mLordaliaCommAmount = (dr.IsDBNull(7) ? 10 : dr.GetDecimal(7));
                    //,LordaliaCommMontlyAmount
                    mLordaliaCommMontlyAmount = (dr.IsDBNull(8) ? 0 : dr.GetDecimal(8));
                    //,LordaliaCurrency
                    mLordaliaCommCurrency = SdlDB.SQLGetId(dr, 9);
                    //,CommencementDate
                    mCommencementDate = (dr.IsDBNull(10) ? DateTime.Today : dr.GetDateTime(10));
                    //,PostalAddress
                    mPostalAddress = (dr.IsDBNull(11) ? "" : dr.GetString(11));
                    //,PostalProv
                    mPostalProv = (dr.IsDBNull(12) ? "" : dr.GetString(12));
                    //,PostalCode
                    mPostalCode = (dr.IsDBNull(13) ? "" : dr.GetString(13));
                    //,PostalCity
                    mPostalCity = (dr.IsDBNull(14) ? "" : dr.GetString(14));
                    //,PostalCountryID
                    mPostalCountryID = SdlDB.SQLGetId(dr, 15);
                    //,PhysicalAddress
                    mPhysicalAddress = (dr.IsDBNull(16) ? "" : dr.GetString(16));
                    //,PhysicalProv
                    mPhysicalProv = (dr.IsDBNull(17) ? "" : dr.GetString(17));
                    //,PhysicalCode
                    mPhysicalCode = (dr.IsDBNull(18) ? "" : dr.GetString(18));
                    //,PhysicalCity
                    mPhysicalCity = (dr.IsDBNull(19) ? "" : dr.GetString(19));
                    //,PhysicalCountryID
                    mPhysicalCountryID = SdlDB.SQLGetId(dr, 20);
                    //,AdminLastname
                    mAdminLastname = (dr.IsDBNull(21) ? "" : dr.GetString(21));
                    //,AdminFirstname
                    mAdminFirstname = (dr.IsDBNull(22) ? "" : dr.GetString(22));
                    //,AdminCell
                    mAdminCell = (dr.IsDBNull(23) ? "" : dr.GetString(23));
                    //,AdminTell
                    mAdminTell = (dr.IsDBNull(24) ? "" : dr.GetString(24));
                    //,AdminFax
                    mAdminFax = (dr.IsDBNull(25) ? "" : dr.GetString(25));
                    //,AdminEmail
                    mAdminEmail = (dr.IsDBNull(26) ? "" : dr.GetString(26));
                    //,TechicalLastname
                    mTechicalLastname = (dr.IsDBNull(27) ? "" : dr.GetString(27));
                    //,TechicalFirstname
                    mTechicalFirstname = (dr.IsDBNull(28) ? "" : dr.GetString(28));
                    //,TechicalCell
                    mTechicalCell = (dr.IsDBNull(29) ? "" : dr.GetString(29));
                    //,TechicalTell
                    mTechicalTell = (dr.IsDBNull(30) ? "" : dr.GetString(30));
                    //,TechicalFax
                    mTechicalFax = (dr.IsDBNull(31) ? "" : dr.GetString(31));
                    //,TechicalEmail
                    mTechicalEmail = (dr.IsDBNull(32) ? "" : dr.GetString(32));
                    //,Name
                    mName = (dr.IsDBNull(33) ? "" : dr.GetString(33));
                    //,CommissionDeducted
                    mCommissionDeducted = (dr.IsDBNull(34) ? true : dr.GetBoolean(34));
                    //,GuestPays
                    mGuestPays = (dr.IsDBNull(35) ? true : dr.GetBoolean(35));
                    //,PrivateChannel
                    mPrivateChannel = (dr.IsDBNull(36) ? false : dr.GetBoolean(36));
                    //,IntegratorName
                    mIntegratorName = (dr.IsDBNull(37) ? "" : dr.GetString(37));
                    //,TimeArrive
                    mTimeArrive = (dr.IsDBNull(38) ? "14:00" : dr.GetString(38));
                    //,TimeDepart
                    mTimeDepart = (dr.IsDBNull(39) ? "10:00" : dr.GetString(39));
                    //,ContactText1
                    if (!dr.IsDBNull(40))
                    {
                        // A NULL column falls back to the literal ContactText1, which is also the
                        // initNew value. A stored empty string therefore stays empty after load,
                        // while a NULL shows ContactText1.
                        mContactText1 = dr.GetString(40);
                    }
                    else
                    {
                        mContactText1 = "ContactText1";
                    }
                    //,ContactText2
                    if (!dr.IsDBNull(41))
                    {
                        mContactText2 = dr.GetString(41);
                    }
                    else
                    {
                        mContactText2 = "ContactText2";
                    }
                    //,LabelChild1
                    mChildLabel1 = (dr.IsDBNull(42) ? "Child1" : dr.GetString(42));
                    //,LabelChild2
                    mChildLabel2 = (dr.IsDBNull(43) ? "Child2" : dr.GetString(43));
                    //,LabelChild3
                    mChildLabel3 = (dr.IsDBNull(44) ? "Child3" : dr.GetString(44));
                    //,UseTax
                    mUseTax = (dr.IsDBNull(46) ? true : dr.GetBoolean(46));
                    //,TaxPercentage
                    mTaxPercentage = (dr.IsDBNull(47) ? 14 : dr.GetFloat(47));
                    //,DepositPerc
                    mDepositPerc = (dr.IsDBNull(49) ? 0 : dr.GetFloat(49));
                    //,CurrencySymbol
                    mCurrencySymbol = (dr.IsDBNull(50) ? "R" : dr.GetString(50));
                    //WebsiteBackgroundColorR,WebsiteBackgroundColorG,WebsiteBackgroundColorB,
                    byte r = 0;
                    // r, g and b are reused by every colour block below. Each block assigns all
                    // three in both branches, so no component carries over from one colour to the
                    // next.
                    byte g = 0;
                    byte b = 0;

                    // Only the R column is tested for NULL. When R has a value, G and B are read
                    // as bytes too, so all three must be set together. The same rule holds for
                    // every colour block below.
                    if (dr.IsDBNull(51))
                    {
                        // Convert.ToByte range-checks these int literals at run time. The hover
                        // block further down assigns literals such as 234 straight to the byte,
                        // which compiles because constants from 0 to 255 convert implicitly. Both
                        // give the same byte.
                        r = Convert.ToByte(234);
                        g = Convert.ToByte(244);
                        b = Convert.ToByte(255);
                    }
                    else
                    {
                        // GetByte performs no conversion, so each colour column must be SQL
                        // tinyint. A smallint column throws InvalidCastException here even for a
                        // value such as 12, and a NULL G or B next to a non-NULL R throws
                        // SqlNullValueException.
                        r = dr.GetByte(51);
                        g = dr.GetByte(52);
                        b = dr.GetByte(53);
                    }
                    // Color.FromArgb with three arguments gives an opaque colour (alpha 255).
                    mWebsiteBackgroundColor = Color.FromArgb(r, g, b);
                    //WebsitePanelColorR,WebsitePanelColorG,WebsitePanelColorB,
                    if (dr.IsDBNull(54))
                    {
                        // This panel default, 153, 204, 255, is used again for the panel body
                        // colour further down. Rows where both R columns are NULL therefore get
                        // the same two colours.
                        r = Convert.ToByte(153);
                        g = Convert.ToByte(204);
                        b = Convert.ToByte(255);
                    }
                    else
                    {
                        r = dr.GetByte(54);
                        g = dr.GetByte(55);
                        b = dr.GetByte(56);
                    }
                    mWebsitePanelColor = Color.FromArgb(r, g, b);
                    //WebsitePanelFontColorR,WebsitePanelFontColorG,WebsitePanelFontColorB,
                    if (dr.IsDBNull(57))
                    {
                        // Font colours default to 0, 0, 0 when their R column is NULL.
                        r = 0;
                        g = 0;
                        b = 0;
                    }
                    else
                    {
                        r = dr.GetByte(57);
                        g = dr.GetByte(58);
                        b = dr.GetByte(59);
                    }
                    mWebsitePanelFontColor = Color.FromArgb(r, g, b);
                    //WebsiteGridHeaderColorR,WebsiteGridHeaderColorG,WebsiteGridHeaderColorB,
                    if (dr.IsDBNull(60))
                    {
                        r = Convert.ToByte(206);
                        g = Convert.ToByte(237);
                        b = Convert.ToByte(250);
                    }
                    else
                    {
                        r = dr.GetByte(60);
                        g = dr.GetByte(61);
                        b = dr.GetByte(62);
                    }
                    mWebsiteGridHeaderColor = Color.FromArgb(r, g, b);
                    //WebsiteGridHeaderFontColorR,WebsiteGridHeaderFontColorG,WebsiteGridHeaderFontColorB
                    if (dr.IsDBNull(63))
                    {
                        r = 0;
                        g = 0;
                        b = 0;
                    }
                    else
                    {
                        r = dr.GetByte(63);
                        g = dr.GetByte(64);
                        b = dr.GetByte(65);
                    }
                    mWebsiteGridHeaderFontColor = Color.FromArgb(r, g, b);
                    // From position 66 the reads go back to single columns until the button
                    // colours start at 76.
                    mShowMultipleVenues = dr.IsDBNull(66) ? false : dr.GetBoolean(66);
                    mUserName = dr.IsDBNull(67) ? "" : dr.GetString(67);
                    mPassword = dr.IsDBNull(68) ? "" : dr.GetString(68);
                    mFont = dr.IsDBNull(69) ? "" : dr.GetString(69);
                    mOwnWebsiteChannel = dr.IsDBNull(70) ? false : dr.GetBoolean(70);
                    // CompanySourceChannelID comes through SQLGetId with no explicit -1 fallback.
                    // A NULL column gives whatever that helper returns, not initNew's -1.
                    mCompanySourceChannelID = SdlDB.SQLGetId(dr, 71);
                    mVCSTerminal = dr.IsDBNull(72) ? "" : dr.GetString(72);
                    mIsLiteChannel = dr.IsDBNull(73) ? false : dr.GetBoolean(73);

                    mUseChannelColors = dr.IsDBNull(74) ? false : dr.GetBoolean(74);
                    mShowExtraAvailability = dr.IsDBNull(75) ? false : dr.GetBoolean(75);

                    // The button colour blocks start at 76, right after ShowExtraAvailability, and
                    // follow the same three-column rule as the earlier colours.
                    if (dr.IsDBNull(76))
                    {
                        // Default Colours
                        r = Convert.ToByte(234);
                        g = Convert.ToByte(244);
                        b = Convert.ToByte(255);
                    }
                    else
                    {
                        r = dr.GetByte(76);
                        g = dr.GetByte(77);
                        b = dr.GetByte(78);
                    }
                    mWebsiteButtonBackgroundColor = Color.FromArgb(r, g, b);

                    if (dr.IsDBNull(79))
                    {
                        // Default Colours
                        r = 0;
                        g = 0;
                        b = 0;
                    }
                    else
                    {
                        r = dr.GetByte(79);
                        g = dr.GetByte(80);
                        b = dr.GetByte(81);
                    }
                    mWebsiteButtonFontColor = Color.FromArgb(r, g, b);

                    // The button hover background defaults to the same 234, 244, 255 as the button
                    // and page backgrounds, assigned here as constants.
                    if (dr.IsDBNull(82))
                    {
                        // Default Colours
                        r = 234;
                        g = 244;
                        b = 255;
                    }
                    else
                    {
                        r = dr.GetByte(82);
                        g = dr.GetByte(83);
                        b = dr.GetByte(84);
                    }
                    mWebsiteButtonHoverBackgroundColor = Color.FromArgb(r, g, b);

                    if (dr.IsDBNull(85))
                    {
                        // Default Colours
                        r = 0;
                        g = 0;
                        b = 0;
                    }
                    else
                    {
                        r = dr.GetByte(85);
                        g = dr.GetByte(86);
                        b = dr.GetByte(87);
                    }
                    mWebsiteButtonHoverFontColor = Color.FromArgb(r, g, b);
                    // DefaultCountry and the other SQLGetString reads below leave NULL handling to
                    // that helper, while the neighbouring ternaries state their own fallback.
                    mDefaultCountry = SdlDB.SQLGetString(dr, 88);

                    mLevy1Name = SdlDB.SQLGetString(dr, 89);
                    mLevy2Name = SdlDB.SQLGetString(dr, 90);
                    // Levy percentages use GetFloat, so their columns must be SQL real, like the
                    // other percentages.
                    mLevy1Percentage = (dr.IsDBNull(91) ? 0 : dr.GetFloat(91));
                    mLevy2Percentage = (dr.IsDBNull(92) ? 0 : dr.GetFloat(92));
                    mLevy1AccomOnly = dr.IsDBNull(93) ? false : dr.GetBoolean(93);
                    mLevy2AccomOnly = dr.IsDBNull(94) ? false : dr.GetBoolean(94);
                    // Convert.ToInt32 on GetValue accepts whatever integer width the column holds.
                    // save() writes these values as TinyInt, so they must stay within 0 to 255.
                    mLevy1RateType = dr.IsDBNull(95) ? 1 : Convert.ToInt32(dr.GetValue(95));
                    mLevy2RateType = dr.IsDBNull(96) ? 1 : Convert.ToInt32(dr.GetValue(96));
                    mTaxName = SdlDB.SQLGetString(dr, 97);

                    mAllowInvoiceCancel = dr.IsDBNull(98) ? false : dr.GetBoolean(98);
                    mInvoiceSummaryDisplayed = dr.IsDBNull(99) ? false : dr.GetBoolean(99);
                    mApplyLevy1OnPackageExtras = dr.IsDBNull(100) ? false : dr.GetBoolean(100);
                    mApplyLevy2OnPackageExtras = dr.IsDBNull(101) ? false : dr.GetBoolean(101);

                    mCancellationPolicy = SdlDB.SQLGetString(dr, 102);
                    mInvoiceHeader = (dr.IsDBNull(103) ? "Tax Invoice" : dr.GetString(103));
                    mProFormaHeader = (dr.IsDBNull(104) ? "Invoice" : dr.GetString(104));
                    mLevyHeading = (dr.IsDBNull(105) ? "Levy" : dr.GetString(105));
                    mInvoiceMessage = SdlDB.SQLGetString(dr, 106);
                    mProFormaMessage = SdlDB.SQLGetString(dr, 107);
                    mBankName = SdlDB.SQLGetString(dr, 108);
                    mBankBranchName = SdlDB.SQLGetString(dr, 109);
                    mBankBranchCode = SdlDB.SQLGetString(dr, 110);
                    mBankAccountHolder = SdlDB.SQLGetString(dr, 111);
                    mBankAccountNumber = SdlDB.SQLGetString(dr, 112);
                    mBankSwiftCode = SdlDB.SQLGetString(dr, 113);
                    mInvoiceBanking = dr.IsDBNull(114) ? false : dr.GetBoolean(114);
                    mProFormaBanking = dr.IsDBNull(115) ? false : dr.GetBoolean(115);
                    mInvoiceCancel = dr.IsDBNull(116) ? false : dr.GetBoolean(116);
                    mProFormaCancel = dr.IsDBNull(117) ? false : dr.GetBoolean(117);
                    mCompanyRegNo = SdlDB.SQLGetString(dr, 118);
                    mVATRegNo = SdlDB.SQLGetString(dr, 119);
                    mConfirmationDepositPercentage = (dr.IsDBNull(120) ? 0 : dr.GetFloat(120));

                    mWebsite = SdlDB.SQLGetString(dr, 121);
                    mCompanyInvoiceName = SdlDB.SQLGetString(dr, 122);
                    // The column at 123 is the same one GetSource_ChannelID reads. Both go through
                    // SQLGetId once a row is found, so they agree for any existing channel.
                    mSourceChannelID = SdlDB.SQLGetId(dr, 123);
                    // FacebookPageID has an explicit NULL-to-empty check, unlike the SQLGetString
                    // reads around it.
                    mFacebookPageID = dr.IsDBNull(124) ? "" : dr.GetString(124);
                    // This goes through SQLGetId rather than a NULL check with a default of 7, so
                    // a NULL column does not fall back to the initNew value here.
                    mDepositDueDays = SdlDB.SQLGetId(dr, 125);
                    // A NULL column reads as true here, which matches initNew.
                    mDepositDueFromDateCreated = dr.IsDBNull(126) ? true : dr.GetBoolean(126);

                    mReservationText1 = dr.IsDBNull(127) ? string.Empty : dr.GetString(127);
                    mReservationText2 = dr.IsDBNull(128) ? string.Empty : dr.GetString(128);
                    mReservationText3 = dr.IsDBNull(129) ? string.Empty : dr.GetString(129);
                    mReservationText4 = dr.IsDBNull(130) ? string.Empty : dr.GetString(130);
                    mIsWhitelabel = dr.IsDBNull(131) ? false : dr.GetBoolean(131);

                    //WebsitePanelBodyColorR,WebsitePanelBodyColorG,WebsitePanelBodyColorB,
                    if (dr.IsDBNull(132))
                    {
                        r = Convert.ToByte(153);
                        g = Convert.ToByte(204);
                        b = Convert.ToByte(255);
                    }
                    else
                    {
                        r = dr.GetByte(132);
                        g = dr.GetByte(133);
                        b = dr.GetByte(134);
                    }
                    mWebsitePanelBodyColor = Color.FromArgb(r, g, b);
                    //WebsitePanelBodyFontColorR,WebsitePanelBodyFontColorG,WebsitePanelBodyFontColorB,
                    if (dr.IsDBNull(135))
                    {
                        r = 0;
                        g = 0;
                        b = 0;
                    }
                    else
                    {
                        r = dr.GetByte(135);
                        g = dr.GetByte(136);
                        b = dr.GetByte(137);
                    }
                    mWebsitePanelBodyFontColor = Color.FromArgb(r, g, b);

                    //WebsiteCalendarSoldColorR,WebsiteCalendarSoldColorG,WebsiteCalendarSoldColorB,
                    if (dr.IsDBNull(138))
                    {
                        // All three calendar colours default to 0, 0, 0, the same as the font
                        // colours.
                        r = 0;
                        g = 0;
                        b = 0;
                    }
                    else
                    {
                        r = dr.GetByte(138);
                        g = dr.GetByte(139);
                        b = dr.GetByte(140);
                    }
                    mWebsiteCalendarSoldColor = Color.FromArgb(r, g, b);

                    //WebsiteCalendarCurrentDateColorR,WebsiteCalendarCurrentDateColorG,WebsiteCalendarCurrentDateColorB,
                    if (dr.IsDBNull(141))
                    {
                        r = 0;
                        g = 0;
                        b = 0;
                    }
                    else
                    {
                        r = dr.GetByte(141);
                        g = dr.GetByte(142);
                        b = dr.GetByte(143);
                    }
                    mWebsiteCalendarCurrentDateColor = Color.FromArgb(r, g, b);

                    //WebsiteCalendarSpecialsColorR,WebsiteCalendarSpecialsColorG,WebsiteCalendarSpecialsColorB
                    if (dr.IsDBNull(144))
                    {
                        r = 0;
                        g = 0;
                        b = 0;
                    }
                    else
                    {
                        r = dr.GetByte(144);
                        g = dr.GetByte(145);
                        b = dr.GetByte(146);
                    }
                    mWebsiteCalendarSpecialsColor = Color.FromArgb(r, g, b);

                    // Negative currency IDs are forced to 0, the Rand entry in the
                    // VenueCommCurrency list, so callers only see 0 or higher.
                    if (mVenueCommCurrency < 0)
                    {
                        mVenueCommCurrency = 0;
                    }
                    if (mLordaliaCommCurrency < 0)
                    {
                        mLordaliaCommCurrency = 0;
                    }

                    // PayGate values are read last, at 147 and 148, matching the tail of
                    // SQLfields.
                    PayGateCompanyID = SdlDB.SQLGetLongId(dr, 147);
                    // PayGatePassword becomes empty text on NULL. After a successful load it is
                    // therefore never null, even though a new object starts with null.
                    PayGatePassword = dr.IsDBNull(148) ? "" : dr.GetString(148);
                }
                // The reader is closed before the connection on both the found and the not-found
                // paths, so the caller gets its connection back closed, as it came in.
                dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                // Closing first hands the caller a closed connection even after a failure, so the
                // same connection can be passed to another load or save.
                conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // The original exception stays as InnerException, and the message names the
                // channel. For example, channel 42 gives a message ending "could not load Channel
                // (42)'s details...".
                throw new Exception("SdlChannel : Error in Channels table, could not load Channel (" + channelID.ToString() + ")'s details...", ex);
            }
            return rtn;
        }

        /// <summary>
        /// Inserts when ChannelID is 0 or less, otherwise updates the row with that ID. Website
        /// colours are not written here; UpdateWebsiteColours writes them, together with Font. The
        /// connection must be closed on entry. Any failure is logged and rethrown with the channel
        /// ID.
        /// </summary>
        public bool save(SqlConnection conn)
        {
            string SQLstr;
            SqlCommand cmd;
            // NewRec records which statement was built, so the execute step below uses
            // ExecuteScalar for the insert and ExecuteNonQuery for the update.
            bool NewRec = false;
            try
            {
                // A new object from the constructor has ChannelID -1 and takes this branch. An
                // object returned by a successful load holds its stored positive ID and takes the
                // update branch.
                if (mChannelID <= 0)
                {
                    NewRec = true;
                    // OUTPUT inserted.ChannelID returns the new identity as a one-row result,
                    // which ExecuteScalar picks up below.
                    SQLstr = "INSERT INTO SdChannels (IntegratorID,Name,VenueCommPerc,VenueCommAmount,VenueCommMontlyAmount,VenueCommCurrency,LordaliaCommPerc,LordaliaCommAmount,LordaliaCommMontlyAmount,LordaliaCurrency,CommencementDate,PostalAddress,PostalProv,PostalCode,PostalCity,PostalCountryID,PhysicalAddress,PhysicalProv,PhysicalCode,PhysicalCity,PhysicalCountryID,AdminLastname,AdminFirstname,AdminCell,AdminTell,AdminFax,AdminEmail,TechicalLastname,TechicalFirstname,TechicalCell,TechicalTell,TechicalFax,TechicalEmail,CommissionDeducted,GuestPays,PrivateChannel,TimeArrive,TimeDepart,ContactText1,ContactText2,LabelChild1,LabelChild2,LabelChild3,UseTax,TaxPercentage,DepositPerc,CurrencySymbol,ShowMultipleVenues,UserName,Password,OwnWebsiteChannel,CompanySourceChannelID,VCSTerminal,IsLiteChannel,UseChannelColors,ShowExtraAvailability,DefaultCountry,ConfirmationDepositPercentage,Levy1Name,Levy2Name,Levy1Percentage,Levy2Percentage,Levy1AccomOnly,Levy2AccomOnly,Levy1RateType,Levy2RateType,TaxName,AllowInvoiceCancel,InvoiceSummaryDisplayed,ApplyLevy1OnPackageExtras,ApplyLevy2OnPackageExtras,CancellationPolicy,InvoiceHeader,ProFormaHeader,LevyHeading,InvoiceMessage,ProFormaMessage,BankName,BankBranchName,BankBranchCode,BankAccountHolder,BankAccountNumber,BankSwiftCode,InvoiceBanking,ProFormaBanking,InvoiceCancel,ProFormaCancel,CompanyRegNo,VATRegNo,Website,CompanyInvoiceName,SourceChannelID,FacebookPageID,DepositDueDays,DepositDueFromDateCreated,ReservationText1,ReservationText2,ReservationText3,ReservationText4,IsWhitelabel,PayGateCompanyID,PayGatePassword ) OUTPUT inserted.ChannelID VALUES " +
                            "(@IntegratorID,@Name,@VenueCommPerc,@VenueCommAmount,@VenueCommMontlyAmount,@VenueCommCurrency,@LordaliaCommPerc,@LordaliaCommAmount,@LordaliaCommMontlyAmount,@LordaliaCurrency,@CommencementDate,@PostalAddress,@PostalProv,@PostalCode,@PostalCity,@PostalCountryID,@PhysicalAddress,@PhysicalProv,@PhysicalCode,@PhysicalCity,@PhysicalCountryID,@AdminLastname,@AdminFirstname,@AdminCell,@AdminTell,@AdminFax,@AdminEmail,@TechicalLastname,@TechicalFirstname,@TechicalCell,@TechicalTell,@TechicalFax,@TechicalEmail,@CommissionDeducted,@GuestPays,@PrivateChannel,@TimeArrive,@TimeDepart,@ContactText1,@ContactText2,@LabelChild1,@LabelChild2,@LabelChild3,@UseTax,@TaxPercentage,@DepositPerc,@CurrencySymbol,@ShowMultipleVenues,@UserName,@Password,@OwnWebsiteChannel,@CompanySourceChannelID,@VCSTerminal,@IsLiteChannel,@UseChannelColors,@ShowExtraAvailability,@DefaultCountry,@ConfirmationDepositPercentage,@Levy1Name,@Levy2Name,@Levy1Percentage,@Levy2Percentage,@Levy1AccomOnly,@Levy2AccomOnly,@Levy1RateType,@Levy2RateType,@TaxName,@AllowInvoiceCancel,@InvoiceSummaryDisplayed,@ApplyLevy1OnPackageExtras,@ApplyLevy2OnPackageExtras,@CancellationPolicy,@InvoiceHeader,@ProFormaHeader,@LevyHeading,@InvoiceMessage,@ProFormaMessage,@BankName,@BankBranchName,@BankBranchCode,@BankAccountHolder,@BankAccountNumber,@BankSwiftCode,@InvoiceBanking,@ProFormaBanking,@InvoiceCancel,@ProFormaCancel,@CompanyRegNo,@VATRegNo,@Website,@CompanyInvoiceName,@SourceChannelID,@FacebookPageID,@DepositDueDays,@DepositDueFromDateCreated,@ReservationText1,@ReservationText2,@ReservationText3,@ReservationText4,@IsWhitelabel,@PayGateCompanyID,@PayGatePassword)";
                }
                else
                {
                    // The update rewrites every listed column from the current fields. Values the
                    // caller never touched are written back as they were loaded, or as initNew
                    // defaults if this object was never loaded.
                    SQLstr = "UPDATE SdChannels SET " +
                            "IntegratorID=@IntegratorID,Name=@Name,VenueCommPerc=@VenueCommPerc,VenueCommAmount=@VenueCommAmount,VenueCommMontlyAmount=@VenueCommMontlyAmount,VenueCommCurrency=@VenueCommCurrency,LordaliaCommPerc=@LordaliaCommPerc,LordaliaCommAmount=@LordaliaCommAmount,LordaliaCommMontlyAmount=@LordaliaCommMontlyAmount,LordaliaCurrency=@LordaliaCurrency,CommencementDate=@CommencementDate,PostalAddress=@PostalAddress,PostalProv=@PostalProv,PostalCode=@PostalCode,PostalCity=@PostalCity,PostalCountryID=@PostalCountryID,PhysicalAddress=@PhysicalAddress,PhysicalProv=@PhysicalProv,PhysicalCode=@PhysicalCode,PhysicalCity=@PhysicalCity,PhysicalCountryID=@PhysicalCountryID,AdminLastname=@AdminLastname,AdminFirstname=@AdminFirstname,AdminCell=@AdminCell,AdminTell=@AdminTell,AdminFax=@AdminFax,AdminEmail=@AdminEmail,TechicalLastname=@TechicalLastname,TechicalFirstname=@TechicalFirstname,TechicalCell=@TechicalCell,TechicalTell=@TechicalTell,TechicalFax=@TechicalFax,TechicalEmail=@TechicalEmail,CommissionDeducted=@CommissionDeducted,GuestPays=@GuestPays,PrivateChannel=@PrivateChannel,TimeArrive=@TimeArrive,TimeDepart=@TimeDepart,ContactText1=@ContactText1,ContactText2=@ContactText2,LabelChild1=@LabelChild1,LabelChild2=@LabelChild2,LabelChild3=@LabelChild3,UseTax=@UseTax,TaxPercentage=@TaxPercentage,DepositPerc=@DepositPerc,CurrencySymbol=@CurrencySymbol,ShowMultipleVenues=@ShowMultipleVenues,UserName=@UserName,Password=@Password,OwnWebsiteChannel=@OwnWebsiteChannel,CompanySourceChannelID=@CompanySourceChannelID,VCSTerminal=@VCSTerminal,IsLiteChannel=@IsLiteChannel,UseChannelColors=@UseChannelColors,ShowExtraAvailability=@ShowExtraAvailability,DefaultCountry=@DefaultCountry,ConfirmationDepositPercentage=@ConfirmationDepositPercentage,Levy1Name=@Levy1Name,Levy2Name=@Levy2Name,Levy1Percentage=@Levy1Percentage,Levy2Percentage=@Levy2Percentage,Levy1AccomOnly=@Levy1AccomOnly,Levy2AccomOnly=@Levy2AccomOnly,Levy1RateType=@Levy1RateType,Levy2RateType=@Levy2RateType,TaxName=@TaxName,AllowInvoiceCancel=@AllowInvoiceCancel,InvoiceSummaryDisplayed=@InvoiceSummaryDisplayed,ApplyLevy1OnPackageExtras=@ApplyLevy1OnPackageExtras,ApplyLevy2OnPackageExtras=@ApplyLevy2OnPackageExtras,CancellationPolicy=@CancellationPolicy,InvoiceHeader=@InvoiceHeader,ProFormaHeader=@ProFormaHeader,LevyHeading=@LevyHeading,InvoiceMessage=@InvoiceMessage,ProFormaMessage=@ProFormaMessage,BankName=@BankName,BankBranchName=@BankBranchName,BankBranchCode=@BankBranchCode,BankAccountHolder=@BankAccountHolder,BankAccountNumber=@BankAccountNumber,BankSwiftCode=@BankSwiftCode,InvoiceBanking=@InvoiceBanking,ProFormaBanking=@ProFormaBanking,InvoiceCancel=@InvoiceCancel,ProFormaCancel=@ProFormaCancel,CompanyRegNo=@CompanyRegNo,VATRegNo=@VATRegNo,Website=@Website,CompanyInvoiceName=@CompanyInvoiceName,SourceChannelID=@SourceChannelID,FacebookPageID=@FacebookPageID,DepositDueDays=@DepositDueDays,DepositDueFromDateCreated=@DepositDueFromDateCreated,ReservationText1=@ReservationText1,ReservationText2=@ReservationText2,ReservationText3=@ReservationText3,ReservationText4=@ReservationText4,IsWhitelabel=@IsWhitelabel,PayGateCompanyID=@PayGateCompanyID,PayGatePassword=@PayGatePassword " +
                            "WHERE ChannelID=@ChannelID";
                }
                // As in load, an already-open connection makes Open throw, and the exception goes
                // to the catch.
                conn.Open();
                cmd = new SqlCommand(SQLstr, conn);

                // Parameters are matched by name, so their order here does not need to follow the
                // column lists in the SQL.
                cmd.Parameters.Add("@IntegratorID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mIntegratorID);
                // Text parameters are typed VarChar with no size set, so ADO.NET infers the size
                // from each value when the command runs.
                cmd.Parameters.Add("@Name", SqlDbType.VarChar).Value = SdlDB.setStringPar(mName, false);
                // Percentages go out as Real to match the GetFloat reads in load, so a float value
                // keeps the same precision on the way back.
                cmd.Parameters.Add("@VenueCommPerc", SqlDbType.Real).Value = mVenueCommPerc;
                // Decimal parameters with no precision or scale set take them from the value. For
                // example, 150.50m is sent with scale 2.
                cmd.Parameters.Add("@VenueCommAmount", SqlDbType.Decimal).Value = mVenueCommAmount;
                cmd.Parameters.Add("@VenueCommMontlyAmount", SqlDbType.Decimal).Value = mVenueCommMontlyAmount;
                // load clamps currency IDs to 0 or above, but a caller can still set a negative
                // value, and save applies no clamp of its own before SQLSetIdParm.
                cmd.Parameters.Add("@VenueCommCurrency", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueCommCurrency);
                cmd.Parameters.Add("@LordaliaCommPerc", SqlDbType.Real).Value = mLordaliaCommPerc;
                cmd.Parameters.Add("@LordaliaCommAmount", SqlDbType.Decimal).Value = mLordaliaCommAmount;
                cmd.Parameters.Add("@LordaliaCommMontlyAmount", SqlDbType.Decimal).Value = mLordaliaCommMontlyAmount;
                cmd.Parameters.Add("@LordaliaCurrency", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mLordaliaCommCurrency);
                // Only the date part is stored, so 14:30 on a given day is saved as midnight of
                // that day.
                cmd.Parameters.Add("@CommencementDate", SqlDbType.DateTime).Value = mCommencementDate.Date;
                cmd.Parameters.Add("@PostalAddress", SqlDbType.VarChar).Value = SdlDB.setStringPar(mPostalAddress, true);
                cmd.Parameters.Add("@PostalProv", SqlDbType.VarChar).Value = SdlDB.setStringPar(mPostalProv, true);
                cmd.Parameters.Add("@PostalCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(mPostalCode, true);
                cmd.Parameters.Add("@PostalCity", SqlDbType.VarChar).Value = SdlDB.setStringPar(mPostalCity, true);
                cmd.Parameters.Add("@PostalCountryID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mPostalCountryID);
                cmd.Parameters.Add("@PhysicalAddress", SqlDbType.VarChar).Value = SdlDB.setStringPar(mPhysicalAddress, true);
                cmd.Parameters.Add("@PhysicalProv", SqlDbType.VarChar).Value = SdlDB.setStringPar(mPhysicalProv, true);
                cmd.Parameters.Add("@PhysicalCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(mPhysicalCode, true);
                cmd.Parameters.Add("@PhysicalCity", SqlDbType.VarChar).Value = SdlDB.setStringPar(mPhysicalCity, true);
                cmd.Parameters.Add("@PhysicalCountryID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mPhysicalCountryID);
                cmd.Parameters.Add("@AdminLastname", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAdminLastname, true);
                cmd.Parameters.Add("@AdminFirstname", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAdminFirstname, true);
                cmd.Parameters.Add("@AdminCell", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAdminCell, true);
                cmd.Parameters.Add("@AdminTell", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAdminTell, true);
                cmd.Parameters.Add("@AdminFax", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAdminFax, true);
                cmd.Parameters.Add("@AdminEmail", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAdminEmail, true);
                cmd.Parameters.Add("@TechicalLastname", SqlDbType.VarChar).Value = SdlDB.setStringPar(mTechicalLastname, true);
                cmd.Parameters.Add("@TechicalFirstname", SqlDbType.VarChar).Value = SdlDB.setStringPar(mTechicalFirstname, true);
                cmd.Parameters.Add("@TechicalCell", SqlDbType.VarChar).Value = SdlDB.setStringPar(mTechicalCell, true);
                cmd.Parameters.Add("@TechicalTell", SqlDbType.VarChar).Value = SdlDB.setStringPar(mTechicalTell, true);
                cmd.Parameters.Add("@TechicalFax", SqlDbType.VarChar).Value = SdlDB.setStringPar(mTechicalFax, true);
                cmd.Parameters.Add("@TechicalEmail", SqlDbType.VarChar).Value = SdlDB.setStringPar(mTechicalEmail, true);
                cmd.Parameters.Add("@CommissionDeducted", SqlDbType.Bit).Value = this.CommissionDeducted;
                cmd.Parameters.Add("@GuestPays", SqlDbType.Bit).Value = this.GuestPays;
                cmd.Parameters.Add("@PrivateChannel", SqlDbType.Bit).Value = this.PrivateChannel;
                cmd.Parameters.Add("@TimeArrive", SqlDbType.VarChar).Value = SdlDB.setStringPar(mTimeArrive, true);
                cmd.Parameters.Add("@TimeDepart", SqlDbType.VarChar).Value = SdlDB.setStringPar(mTimeDepart, true);
                cmd.Parameters.Add("@ContactText1", SqlDbType.VarChar).Value = SdlDB.setStringPar(mContactText1, true);
                cmd.Parameters.Add("@ContactText2", SqlDbType.VarChar).Value = SdlDB.setStringPar(mContactText2, true);
                cmd.Parameters.Add("@LabelChild1", SqlDbType.VarChar).Value = SdlDB.setStringPar(mChildLabel1, true);
                cmd.Parameters.Add("@LabelChild2", SqlDbType.VarChar).Value = SdlDB.setStringPar(mChildLabel2, true);
                cmd.Parameters.Add("@LabelChild3", SqlDbType.VarChar).Value = SdlDB.setStringPar(mChildLabel3, true);
                cmd.Parameters.Add("@UseTax", SqlDbType.Bit).Value = mUseTax;
                cmd.Parameters.Add("@TaxPercentage", SqlDbType.Real).Value = mTaxPercentage;
                cmd.Parameters.Add("@DepositPerc", SqlDbType.Real).Value = mDepositPerc;
                cmd.Parameters.Add("@CurrencySymbol", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCurrencySymbol, true);
                cmd.Parameters.Add("@ShowMultipleVenues", SqlDbType.Bit).Value = mShowMultipleVenues;
                cmd.Parameters.Add("@UserName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mUserName, true);
                cmd.Parameters.Add("@Password", SqlDbType.VarChar).Value = SdlDB.setStringPar(mPassword, true);
                cmd.Parameters.Add("@OwnWebsiteChannel", SqlDbType.Bit).Value = mOwnWebsiteChannel;
                cmd.Parameters.Add("@CompanySourceChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCompanySourceChannelID);
                cmd.Parameters.Add("@VCSTerminal", SqlDbType.VarChar).Value = SdlDB.setStringPar(mVCSTerminal, true);
                cmd.Parameters.Add("@IsLiteChannel", SqlDbType.Bit).Value = mIsLiteChannel;

                cmd.Parameters.Add("@UseChannelColors", SqlDbType.Bit).Value = mUseChannelColors;
                cmd.Parameters.Add("@ShowExtraAvailability", SqlDbType.Bit).Value = mShowExtraAvailability;
                cmd.Parameters.Add("@DefaultCountry", SqlDbType.VarChar).Value = SdlDB.setStringPar(mDefaultCountry, true);

                // Additional fields
                cmd.Parameters.Add("@ConfirmationDepositPercentage", SqlDbType.Real).Value = mConfirmationDepositPercentage;
                cmd.Parameters.Add("@Levy1Name", SqlDbType.VarChar).Value = SdlDB.setStringPar(mLevy1Name, true);
                cmd.Parameters.Add("@Levy2Name", SqlDbType.VarChar).Value = SdlDB.setStringPar(mLevy2Name, true);
                cmd.Parameters.Add("@Levy1Percentage", SqlDbType.Real).Value = mLevy1Percentage;
                cmd.Parameters.Add("@Levy2Percentage", SqlDbType.Real).Value = mLevy2Percentage;
                cmd.Parameters.Add("@Levy1AccomOnly", SqlDbType.Bit).Value = mLevy1AccomOnly;
                cmd.Parameters.Add("@Levy2AccomOnly", SqlDbType.Bit).Value = mLevy2AccomOnly;
                // A rate type outside 0 to 255, for example 300, cannot be converted to TinyInt.
                // The command then fails when it runs, and the catch logs and rethrows.
                cmd.Parameters.Add("@Levy1RateType", SqlDbType.TinyInt).Value = mLevy1RateType;
                cmd.Parameters.Add("@Levy2RateType", SqlDbType.TinyInt).Value = mLevy2RateType;
                cmd.Parameters.Add("@TaxName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mTaxName, true);

                // Invoices
                cmd.Parameters.Add("@AllowInvoiceCancel", SqlDbType.Bit).Value = mAllowInvoiceCancel;
                cmd.Parameters.Add("@InvoiceSummaryDisplayed", SqlDbType.Bit).Value = mInvoiceSummaryDisplayed;
                cmd.Parameters.Add("@ApplyLevy1OnPackageExtras", SqlDbType.Bit).Value = mApplyLevy1OnPackageExtras;
                cmd.Parameters.Add("@ApplyLevy2OnPackageExtras", SqlDbType.Bit).Value = mApplyLevy2OnPackageExtras;

                // Payment Rules
                cmd.Parameters.Add("@CancellationPolicy", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCancellationPolicy, true);
                cmd.Parameters.Add("@InvoiceHeader", SqlDbType.VarChar).Value = SdlDB.setStringPar(mInvoiceHeader, true);
                cmd.Parameters.Add("@ProFormaHeader", SqlDbType.VarChar).Value = SdlDB.setStringPar(mProFormaHeader, true);
                // LevyHeading is the only text here passed with false, the same flag used for
                // Name.
                cmd.Parameters.Add("@LevyHeading", SqlDbType.VarChar).Value = SdlDB.setStringPar(mLevyHeading, false);
                cmd.Parameters.Add("@InvoiceMessage", SqlDbType.VarChar).Value = SdlDB.setStringPar(mInvoiceMessage, true);
                cmd.Parameters.Add("@ProFormaMessage", SqlDbType.VarChar).Value = SdlDB.setStringPar(mProFormaMessage, true);
                cmd.Parameters.Add("@BankName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mBankName, true);
                cmd.Parameters.Add("@BankBranchName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mBankBranchName, true);
                cmd.Parameters.Add("@BankBranchCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(mBankBranchCode, true);
                cmd.Parameters.Add("@BankAccountHolder", SqlDbType.VarChar).Value = SdlDB.setStringPar(mBankAccountHolder, true);
                cmd.Parameters.Add("@BankAccountNumber", SqlDbType.VarChar).Value = SdlDB.setStringPar(mBankAccountNumber, true);
                cmd.Parameters.Add("@BankSwiftCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(mBankSwiftCode, true);
                cmd.Parameters.Add("@InvoiceBanking", SqlDbType.Bit).Value = mInvoiceBanking;
                cmd.Parameters.Add("@ProFormaBanking", SqlDbType.Bit).Value = mProFormaBanking;
                cmd.Parameters.Add("@InvoiceCancel", SqlDbType.Bit).Value = mInvoiceCancel;
                cmd.Parameters.Add("@ProFormaCancel", SqlDbType.Bit).Value = mProFormaCancel;
                cmd.Parameters.Add("@CompanyRegNo", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCompanyRegNo, true);
                cmd.Parameters.Add("@VATRegNo", SqlDbType.VarChar).Value = SdlDB.setStringPar(mVATRegNo, true);
                cmd.Parameters.Add("@Website", SqlDbType.VarChar).Value = SdlDB.setStringPar(mWebsite, true);
                cmd.Parameters.Add("@CompanyInvoiceName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCompanyInvoiceName, true);
                cmd.Parameters.Add("@SourceChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mSourceChannelID);
                cmd.Parameters.Add("@FacebookPageID", SqlDbType.VarChar).Value = SdlDB.setStringPar(mFacebookPageID, true);
                // DepositDueDays goes through SQLSetIdParm, the helper used for ID columns, rather
                // than being assigned directly like the Bit and Real values.
                cmd.Parameters.Add("@DepositDueDays", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mDepositDueDays);
                cmd.Parameters.Add("@DepositDueFromDateCreated", SqlDbType.Bit).Value = mDepositDueFromDateCreated;
                cmd.Parameters.Add("@ReservationText1", SqlDbType.VarChar).Value = SdlDB.setStringPar(mReservationText1, true);
                cmd.Parameters.Add("@ReservationText2", SqlDbType.VarChar).Value = SdlDB.setStringPar(mReservationText2, true);
                cmd.Parameters.Add("@ReservationText3", SqlDbType.VarChar).Value = SdlDB.setStringPar(mReservationText3, true);
                cmd.Parameters.Add("@ReservationText4", SqlDbType.VarChar).Value = SdlDB.setStringPar(mReservationText4, true);
                cmd.Parameters.Add("@IsWhitelabel", SqlDbType.Bit).Value = mIsWhitelabel;

                // The company ID is a long and goes out as BigInt through SQLSetLongIdParm, the
                // long counterpart of the SQLSetIdParm used for the int IDs.
                cmd.Parameters.Add("@PayGateCompanyID", SqlDbType.BigInt).Value = SdlDB.SQLSetLongIdParm(PayGateCompanyID);
                cmd.Parameters.Add("@PayGatePassword", SqlDbType.NVarChar).Value = SdlDB.setStringPar(PayGatePassword, true);

            // WHERE
            cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mChannelID);

                // The (int) cast unboxes the object ExecuteScalar returns, so it works only while
                // ChannelID is an int column; a bigint identity would throw InvalidCastException.
                if (NewRec)
                {
                    // The new identity is copied back, so calling save() again updates the row
                    // instead of inserting a second one.
                    mChannelID = (int)cmd.ExecuteScalar();
                }
                else
                {
                    // The affected-row count is not checked. An update for an ID that has no row
                    // still ends with save returning true.
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                // The wrapped message uses mChannelID, which still holds the unsaved value after a
                // failed insert. A new channel's failure therefore reads "Error saving SdlChannel
                // ID -1".
                conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Error saving SdlChannel ID " + mChannelID.ToString(), ex);
            }
            // Always returns true when it returns; any failure is thrown instead.
            return true;
        }

        //Main Logo RETURNS NULL IF NOT EXISTS
        public static System.Drawing.Bitmap LogoImage(int pChannelID)
        {
            // Any exception while building the path or opening the image, such as a file that is
            // not a valid image, is logged and becomes a null return. Callers therefore only need
            // a null check.
            try
            {
                // CodeBase is a file URI, so GetDirectoryName gives a path starting "file:\",
                // which the next line strips.
                string ImgPath = System.IO.Path.GetDirectoryName(Assembly.GetAssembly(typeof(SdlDB)).CodeBase) + "\\Images\\";
                ImgPath = ImgPath.Replace(@"file:\", "");

                // Images are kept per channel in a folder named after the ID; for example, channel
                // 12 uses Images\12\logo.jpg. A missing folder or file returns null without
                // writing to the log.
                if (Directory.Exists(ImgPath + pChannelID.ToString()))
                {
                    if (File.Exists(ImgPath + pChannelID.ToString() + @"\logo.jpg"))
                    {
                        // The Bitmap keeps the file open until it is disposed, so the caller owns
                        // it and should dispose it.
                        return new System.Drawing.Bitmap(ImgPath + pChannelID.ToString() + @"\logo.jpg");
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }
            return null;
        }

        /// <summary>
        /// Same lookup as LogoImage, but for banner.jpg. It also returns null when the image is
        /// missing or cannot be loaded.
        /// </summary>
        public static Bitmap BannerImage(int pChannelID)
        {
            try
            {
                string ImgPath = System.IO.Path.GetDirectoryName(Assembly.GetAssembly(typeof(SdlDB)).CodeBase) + "\\Images\\";
                ImgPath = ImgPath.Replace(@"file:\", "");

                if (Directory.Exists(ImgPath + pChannelID.ToString()))
                {
                    if (File.Exists(ImgPath + pChannelID.ToString() + @"\banner.jpg"))
                    {
                        // As with LogoImage, the returned Bitmap keeps banner.jpg open until the
                        // caller disposes it.
                        return new System.Drawing.Bitmap(ImgPath + pChannelID.ToString() + @"\banner.jpg");
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }
            return null;
        }

        /// <summary>
        /// Returns the SourceChannelID stored for the channel. Opens and closes its own connection.
        /// </summary>
        public static int GetSource_ChannelID(int pChannelID)
        {
            //DEFAULT:
            int nResult = 73;
            // An ID of 0 or less returns 73 straight away without touching the database.
            if (pChannelID <= 0)
            {
                return nResult;
            }
            // This method makes its own connection through SdlDB.newConnection instead of taking
            // one, and closes it on both the success and the error path.
            SqlConnection conn = SdlDB.newConnection();

            // pChannelID is an int above 0 here, so the text joined into the query is digits only,
            // for example ChannelID = 42.
            string SQLstr = "SELECT C.SourceChannelID FROM SdChannels AS C WHERE C.ChannelID = " + pChannelID.ToString();
            try
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand(SQLstr, conn);
                SqlDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    // A row is found, so the stored value replaces the default of 73 even when the
                    // column is NULL.
                    nResult = SdlDB.SQLGetId(dr, 0);
                }
                dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // The wrapped message does not include the channel ID; the inner exception keeps
                // the original error.
                throw new Exception("Could not get details", ex);
            }
            // When no row has that channel ID, nothing replaces the default and 73 is returned,
            // the same result as for an ID of 0 or less.
            return nResult;
        }

        /// <summary>
        /// Writes the fourteen website colours and Font for this channel. Returns true only if a
        /// row with ChannelID was updated. The connection must be closed on entry.
        /// </summary>
        public bool UpdateWebsiteColours(SqlConnection conn)
        {
            bool rtn = false;
            try
            {
                // Only the colour columns and Font are listed, so this update leaves every other
                // column alone. It can run after save, or on its own for a channel that is already
                // stored.
                string SQLstr = "UPDATE SdChannels SET WebsiteBackgroundColorR=@WebsiteBackgroundColorR,WebsiteBackgroundColorG=@WebsiteBackgroundColorG,WebsiteBackgroundColorB=@WebsiteBackgroundColorB,WebsitePanelColorR=@WebsitePanelColorR,WebsitePanelColorG=@WebsitePanelColorG,WebsitePanelColorB=@WebsitePanelColorB,WebsitePanelFontColorR=@WebsitePanelFontColorR,WebsitePanelFontColorG=@WebsitePanelFontColorG,WebsitePanelFontColorB=@WebsitePanelFontColorB,WebsiteGridHeaderColorR=@WebsiteGridHeaderColorR,WebsiteGridHeaderColorG=@WebsiteGridHeaderColorG,WebsiteGridHeaderColorB=@WebsiteGridHeaderColorB,WebsiteGridHeaderFontColorR=@WebsiteGridHeaderFontColorR,WebsiteGridHeaderFontColorG=@WebsiteGridHeaderFontColorG,WebsiteGridHeaderFontColorB=@WebsiteGridHeaderFontColorB,WebsiteButtonBackgroundColorR=@WebsiteButtonBackgroundColorR,WebsiteButtonBackgroundColorG=@WebsiteButtonBackgroundColorG,WebsiteButtonBackgroundColorB=@WebsiteButtonBackgroundColorB,WebsiteButtonFontColorR=@WebsiteButtonFontColorR,WebsiteButtonFontColorG=@WebsiteButtonFontColorG,WebsiteButtonFontColorB=@WebsiteButtonFontColorB,WebsiteButtonHoverBackgroundColorR=@WebsiteButtonHoverBackgroundColorR,WebsiteButtonHoverBackgroundColorG=@WebsiteButtonHoverBackgroundColorG,WebsiteButtonHoverBackgroundColorB=@WebsiteButtonHoverBackgroundColorB,WebsiteButtonHoverFontColorR=@WebsiteButtonHoverFontColorR,WebsiteButtonHoverFontColorG=@WebsiteButtonHoverFontColorG,WebsiteButtonHoverFontColorB=@WebsiteButtonHoverFontColorB,WebsitePanelBodyColorR=@WebsitePanelBodyColorR,WebsitePanelBodyColorG=@WebsitePanelBodyColorG,WebsitePanelBodyColorB=@WebsitePanelBodyColorB,WebsitePanelBodyFontColorR=@WebsitePanelBodyFontColorR,WebsitePanelBodyFontColorG=@WebsitePanelBodyFontColorG,WebsitePanelBodyFontColorB=@WebsitePanelBodyFontColorB,WebsiteCalendarSoldColorR=@WebsiteCalendarSoldColorR,WebsiteCalendarSoldColorG=@WebsiteCalendarSoldColorG,WebsiteCalendarSoldColorB=@WebsiteCalendarSoldColorB,WebsiteCalendarCurrentDateColorR=@WebsiteCalendarCurrentDateColorR,WebsiteCalendarCurrentDateColorG=@WebsiteCalendarCurrentDateColorG,WebsiteCalendarCurrentDateColorB=@WebsiteCalendarCurrentDateColorB,WebsiteCalendarSpecialsColorR=@WebsiteCalendarSpecialsColorR,WebsiteCalendarSpecialsColorG=@WebsiteCalendarSpecialsColorG,WebsiteCalendarSpecialsColorB=@WebsiteCalendarSpecialsColorB,Font=@Font WHERE ChannelID=@ChannelID";
                conn.Open();
                SqlCommand cmd = new SqlCommand(SQLstr, conn);
                // Each byte is sent as a string into a SmallInt parameter and converted when the
                // command runs. Values 0 to 255 fit.
                cmd.Parameters.Add("@WebsiteBackgroundColorR", SqlDbType.SmallInt).Value = mWebsiteBackgroundColor.R.ToString();
                cmd.Parameters.Add("@WebsiteBackgroundColorG", SqlDbType.SmallInt).Value = mWebsiteBackgroundColor.G.ToString();
                cmd.Parameters.Add("@WebsiteBackgroundColorB", SqlDbType.SmallInt).Value = mWebsiteBackgroundColor.B.ToString();
                cmd.Parameters.Add("@WebsitePanelColorR", SqlDbType.SmallInt).Value = mWebsitePanelColor.R.ToString();
                cmd.Parameters.Add("@WebsitePanelColorG", SqlDbType.SmallInt).Value = mWebsitePanelColor.G.ToString();
                cmd.Parameters.Add("@WebsitePanelColorB", SqlDbType.SmallInt).Value = mWebsitePanelColor.B.ToString();
                cmd.Parameters.Add("@WebsitePanelFontColorR", SqlDbType.SmallInt).Value = mWebsitePanelFontColor.R.ToString();
                cmd.Parameters.Add("@WebsitePanelFontColorG", SqlDbType.SmallInt).Value = mWebsitePanelFontColor.G.ToString();
                cmd.Parameters.Add("@WebsitePanelFontColorB", SqlDbType.SmallInt).Value = mWebsitePanelFontColor.B.ToString();
                cmd.Parameters.Add("@WebsiteGridHeaderColorR", SqlDbType.SmallInt).Value = mWebsiteGridHeaderColor.R.ToString();
                cmd.Parameters.Add("@WebsiteGridHeaderColorG", SqlDbType.SmallInt).Value = mWebsiteGridHeaderColor.G.ToString();
                cmd.Parameters.Add("@WebsiteGridHeaderColorB", SqlDbType.SmallInt).Value = mWebsiteGridHeaderColor.B.ToString();
                cmd.Parameters.Add("@WebsiteGridHeaderFontColorR", SqlDbType.SmallInt).Value = mWebsiteGridHeaderFontColor.R.ToString();
                cmd.Parameters.Add("@WebsiteGridHeaderFontColorG", SqlDbType.SmallInt).Value = mWebsiteGridHeaderFontColor.G.ToString();
                cmd.Parameters.Add("@WebsiteGridHeaderFontColorB", SqlDbType.SmallInt).Value = mWebsiteGridHeaderFontColor.B.ToString();
                cmd.Parameters.Add("@WebsiteButtonBackgroundColorR", SqlDbType.SmallInt).Value = mWebsiteButtonBackgroundColor.R.ToString();
                cmd.Parameters.Add("@WebsiteButtonBackgroundColorG", SqlDbType.SmallInt).Value = mWebsiteButtonBackgroundColor.G.ToString();
                cmd.Parameters.Add("@WebsiteButtonBackgroundColorB", SqlDbType.SmallInt).Value = mWebsiteButtonBackgroundColor.B.ToString();
                cmd.Parameters.Add("@WebsiteButtonFontColorR", SqlDbType.SmallInt).Value = mWebsiteButtonFontColor.R.ToString();
                cmd.Parameters.Add("@WebsiteButtonFontColorG", SqlDbType.SmallInt).Value = mWebsiteButtonFontColor.G.ToString();
                cmd.Parameters.Add("@WebsiteButtonFontColorB", SqlDbType.SmallInt).Value = mWebsiteButtonFontColor.B.ToString();
                cmd.Parameters.Add("@WebsiteButtonHoverBackgroundColorR", SqlDbType.SmallInt).Value = mWebsiteButtonHoverBackgroundColor.R.ToString();
                cmd.Parameters.Add("@WebsiteButtonHoverBackgroundColorG", SqlDbType.SmallInt).Value = mWebsiteButtonHoverBackgroundColor.G.ToString();
                cmd.Parameters.Add("@WebsiteButtonHoverBackgroundColorB", SqlDbType.SmallInt).Value = mWebsiteButtonHoverBackgroundColor.B.ToString();
                cmd.Parameters.Add("@WebsiteButtonHoverFontColorR", SqlDbType.SmallInt).Value = mWebsiteButtonHoverFontColor.R.ToString();
                cmd.Parameters.Add("@WebsiteButtonHoverFontColorG", SqlDbType.SmallInt).Value = mWebsiteButtonHoverFontColor.G.ToString();
                cmd.Parameters.Add("@WebsiteButtonHoverFontColorB", SqlDbType.SmallInt).Value = mWebsiteButtonHoverFontColor.B.ToString();
                cmd.Parameters.Add("@WebsitePanelBodyColorR", SqlDbType.SmallInt).Value = mWebsitePanelBodyColor.R.ToString();
                cmd.Parameters.Add("@WebsitePanelBodyColorG", SqlDbType.SmallInt).Value = mWebsitePanelBodyColor.G.ToString();
                cmd.Parameters.Add("@WebsitePanelBodyColorB", SqlDbType.SmallInt).Value = mWebsitePanelBodyColor.B.ToString();
                cmd.Parameters.Add("@WebsitePanelBodyFontColorR", SqlDbType.SmallInt).Value = mWebsitePanelBodyFontColor.R.ToString();
                cmd.Parameters.Add("@WebsitePanelBodyFontColorG", SqlDbType.SmallInt).Value = mWebsitePanelBodyFontColor.G.ToString();
                cmd.Parameters.Add("@WebsitePanelBodyFontColorB", SqlDbType.SmallInt).Value = mWebsitePanelBodyFontColor.B.ToString();
                cmd.Parameters.Add("@WebsiteCalendarSoldColorR", SqlDbType.SmallInt).Value = mWebsiteCalendarSoldColor.R.ToString();
                cmd.Parameters.Add("@WebsiteCalendarSoldColorG", SqlDbType.SmallInt).Value = mWebsiteCalendarSoldColor.G.ToString();
                cmd.Parameters.Add("@WebsiteCalendarSoldColorB", SqlDbType.SmallInt).Value = mWebsiteCalendarSoldColor.B.ToString();
                cmd.Parameters.Add("@WebsiteCalendarCurrentDateColorR", SqlDbType.SmallInt).Value = mWebsiteCalendarCurrentDateColor.R.ToString();
                cmd.Parameters.Add("@WebsiteCalendarCurrentDateColorG", SqlDbType.SmallInt).Value = mWebsiteCalendarCurrentDateColor.G.ToString();
                cmd.Parameters.Add("@WebsiteCalendarCurrentDateColorB", SqlDbType.SmallInt).Value = mWebsiteCalendarCurrentDateColor.B.ToString();
                cmd.Parameters.Add("@WebsiteCalendarSpecialsColorR", SqlDbType.SmallInt).Value = mWebsiteCalendarSpecialsColor.R.ToString();
                cmd.Parameters.Add("@WebsiteCalendarSpecialsColorG", SqlDbType.SmallInt).Value = mWebsiteCalendarSpecialsColor.G.ToString();
                cmd.Parameters.Add("@WebsiteCalendarSpecialsColorB", SqlDbType.SmallInt).Value = mWebsiteCalendarSpecialsColor.B.ToString();
                cmd.Parameters.Add("@Font", SqlDbType.VarChar).Value = SdlDB.setStringPar(mFont, true);
                // The row is matched on the current ChannelID, so call save first on a new
                // channel. save replaces the -1 from initNew with the stored ID that this WHERE
                // clause needs.
                cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mChannelID);
                // ExecuteNonQuery returns the number of affected rows. An ID with no row gives 0
                // and a false return rather than an exception.
                rtn = (cmd.ExecuteNonQuery() > 0);
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                // Unlike load and save, this passes the channel ID to WriteLog instead of -1.
                SdlDB.WriteLog(ex, mChannelID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlVenue ID " + mChannelID.ToString(), ex);
            }
            return rtn;
        }

        /// <summary>
        /// Counts SxChannelRates rows for the venue and rate. A channel ID of 0 or less leaves out
        /// the channel filter, so the answer becomes "linked to any channel". Opens its own
        /// connection.
        /// </summary>
        public static bool IsRateLinkedToChannel(int pVenueID, int pChannelID, int pRateNameID)
        {
            // Exits early only when both the venue ID and the rate ID are 0 or less. If only one
            // of them is, the query still runs.
            if (pVenueID <= 0 && pRateNameID <= 0)
            {
                return false;
            }

            // Like GetSource_ChannelID, this builds its own connection and closes it on every
            // path.
            SqlConnection conn = SdlDB.newConnection();
            string SQLstr;
            bool rtn = false;
            try
            {
                // For example, venue 5, rate 9 and channel 0 give WHERE VenueID=5 AND
                // RateNameID=9. With channel 3 the text gains AND ChannelID=3.
                SQLstr = "SELECT COUNT(*) FROM SxChannelRates " +
                    " WHERE VenueID=" + pVenueID.ToString() + " AND RateNameID=" + pRateNameID.ToString();

                if (pChannelID > 0)
                {
                    SQLstr += " AND ChannelID=" + pChannelID.ToString();
                }
                SqlCommand cmd = new SqlCommand(SQLstr, conn);
                conn.Open();
                SqlDataReader dr = cmd.ExecuteReader();
                // COUNT(*) with no GROUP BY always returns exactly one row, so Read succeeds
                // whenever the query runs.
                if (dr.Read())
                {
                    // True when the count is 1 or more, for example when a rate is linked to two
                    // channels.
                    rtn = (SdlDB.SQLGetId(dr, 0) > 0);
                }
                dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                // The venue ID is passed to WriteLog here, and the wrapped message names both the
                // rate and the venue.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could NOT check if Rate is linked to Channel, RateNameID: " + pRateNameID.ToString() + " VenueID: " + pVenueID.ToString() + " !", ex);
            }
            return rtn;
        }
    }
}
