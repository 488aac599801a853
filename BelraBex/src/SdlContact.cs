/*
 * Loads, edits and saves one row of the shared contacts table, and offers static queries around
 * contacts: reservation history, survey and review lists, merge, clean and delete candidates, API
 * searches, and imports of remote guest reviews and scores. Each Load overload calls InitNew
 * before doLoad; doLoad builds one wide SELECT, copies each row's columns by ordinal into this
 * object and adds a memberwise clone per row, so the object ends up holding the last row read.
 * Save first fills blank work numbers from a linked account, then runs a parameterised INSERT or
 * UPDATE; for updates it compares against a freshly loaded copy in doActivityLogs and writes one
 * activity entry per changed field. Several getters (VenueID, TitleID, the three address country
 * ids, ContactType) fill their field from SdlCache on first read, so reading a property, as Save
 * does, can change the object. The active venue in SdlCache also supplies the enforcement rules,
 * the defaults and the venue filter for many static queries.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Data.SqlTypes;
using System.Collections.Generic;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex
{
    //******************//
    //***SdlContact***//
    //******************//
    public class SdlContact
    {
        /// <summary>
        /// -1 marks a contact that has no database row yet. Save allocates a new id from the
        /// SdContacts sequence whenever this is zero or less, and uses INSERT instead of UPDATE in
        /// that case.
        /// </summary>
        private int mContactID = -1;
        /// <summary>
        /// GuestExists and SearchGuest try this id before any name and email match, and only when
        /// it is above zero; Save writes it through SQLSetIdParm like the other ids.
        /// </summary>
        private int mCRSContactID = -1; //when importing contacts, this will be the id in the CRS that it is imported from
        /// <summary>
        /// Kept apart from mContactType so the resolved type object can be dropped and looked up
        /// again; InitNew resets this to the Customer constant and doLoad replaces it with the
        /// stored id, and both set mContactType to null.
        /// </summary>
        private int mContactTypeID = (int)Enums.ContactTypeConsts.Customer; // 1=Customer,2=Employee,3=TravelAgent,4=TourOperator,5=Company,6=Other,10=IntTourOperator
        /// <summary>
        /// This eager instance only lasts until InitNew, which every constructor path reaches and
        /// which sets it to null, so the ContactType getter resolves the real type from
        /// ContactTypeID on first read.
        /// </summary>
        private SdlContactType mContactType = new SdlContactType();
        /// <summary>
        /// Zero counts as no nationality: CheckEnforcedFields rejects it when the venue enforces
        /// nationality, and MergeContactInfo copies a secondary contact's value over any value of
        /// zero or less.
        /// </summary>
        private int mCountryID = 0;
        private int mMarketCategoryID = -1;
        private int mCCardID = -1;
        private int mBankID = -1;
        /// <summary>
        /// A negative value means no title has been chosen. The TitleID getter swaps any negative
        /// value for the venue's default title and stores it, so a saved contact gets a title even
        /// when none was set; zero is not negative and is kept.
        /// </summary>
        private int mTitleID = -1;
        /// <summary>
        /// Only meaningful while mBirthDateKnown is true. Save writes NULL to Birthdate otherwise,
        /// and doLoad puts the current time here when the column is NULL.
        /// </summary>
        private DateTime mBirthdate;
        private string mLastname = "";
        private string mFirstname = "";
        private string mNickname = "";
        private string mIDNo = "";
        private string mPassportNo = "";
        private string mCarRegistration1 = "";
        private string mCarRegistration2 = "";
        private string mComment = "";
        /// <summary>
        /// Stored and read as a single byte; a NULL column loads as 0, and InitNew does not reset
        /// it.
        /// </summary>
        private byte mContactFlag;
        private bool mIsMale = true;
        /// <summary>
        /// Neither InitNew nor doLoad touches this flag, so it only changes through the HaveAccount
        /// property.
        /// </summary>
        private bool mHaveAccount;
        /// <summary>
        /// A positive value makes checkContactInfo load the account and borrow its work telephone
        /// and fax numbers when the contact's own are blank.
        /// </summary>
        private int mAccountID = -1;
        private int mRelationshipTypeID = -1;
        private string mCompanyName = "";
        private bool mRedFlag = false;
        private int mImageID = -1;
        /// <summary>
        /// InitNew does not reset this, so an object reused for another contact keeps the earlier
        /// value until doLoad overwrites it from Second_LanguageID.
        /// </summary>
        private int mSecondLanguageID = 28;
        /// <summary>
        /// Save uses these two flags, not the dates themselves, to choose between sending the date
        /// and sending DBNull.
        /// </summary>
        private bool mBirthDateKnown = false;
        private bool mAnniversaryKnown = false;
        private int mLanguageID;
        /// <summary>
        /// Read through the anniversary property, which raises anything at or below the SQL Server
        /// minimum datetime to that minimum; doLoad stores that minimum when the column is NULL.
        /// </summary>
        private DateTime mAnniversary;
        private int mReligionID;
        private int mEthnicityID;
        private int mStatusID;
        private string mStatusComment = "";
        /// <summary>
        /// Ids into the two contact text lookup tables, -1 for none; GetContacts and SearchContacts
        /// turn them into names through subqueries, and SaveESPGuests resolves them from names.
        /// </summary>
        private int mContactText1ID = -1;
        private int mContactText2ID = -1;
        private string mTelNumberCell = "";
        private string mTelNumberHome = "";
        private string mTelNumberWork = "";
        private string mFaxNumberHome = "";
        private string mFaxNumberWork = "";
        /// <summary>
        /// Home, postal and work addresses each have free-text parts plus a country id; a country
        /// id of -1 is replaced by the venue default country the first time its getter runs.
        /// </summary>
        private string mAddressHomeAddress = "";
        private string mAddressHomeProv = "";
        private string mAddressHomeCode = "";
        private string mAddressHomeCity = "";
        private int mAddressHomeCntryID = -1;
        /// <summary>
        /// Country names are filled only by doLoad from the countries table and are never written
        /// by Save; doActivityLogs compares these names, not the ids, to report country changes.
        /// </summary>
        private string mAddressHomeCntry = "";
        private string mAddressPostalAddress = "";
        private string mAddressPostalProv = "";
        private string mAddressPostalCode = "";
        private string mAddressPostalCity = "";
        private int mAddressPostalCntryID = -1;
        private string mAddressPostalCntry = "";
        private string mAddressWorkAddress = "";
        private string mAddressWorkProv = "";
        private string mAddressWorkCode = "";
        private string mAddressWorkCity = "";
        private int mAddressWorkCntryID = -1;

        /// <summary>
        /// Guid.Empty means the contact has no web identity; Load(Guid) returns false for it
        /// without querying.
        /// </summary>
        private Guid mWebGUID = Guid.Empty;
        /// <summary>
        /// A public field rather than a property; doLoad reads a NULL column as false and Save
        /// writes the value back on both insert and update.
        /// </summary>
        public Boolean IsCRSContact = false;
        /// <summary>
        /// Backed by mGuestConsent, declared further down; doActivityLogs records a change of this
        /// flag as consent given or not given rather than as true or false.
        /// </summary>
        public Boolean GuestConsent { get { return mGuestConsent; } set { mGuestConsent = value; } }

        //Helper Fields
        private int mVenueID = -1;
        /// <summary>
        /// GuestExists, SearchGuest and GetBlockedRoomContactID only match active rows, and
        /// SearchMarketingContacts only returns active contacts.
        /// </summary>
        private bool mIsActive = true;
        /// <summary>
        /// InitNew sets this to the current time; Save sends only its date part and only on INSERT,
        /// so the UPDATE statement never changes the stored creation date.
        /// </summary>
        private DateTime mDateCreated;
        private int mCCardTypeID;
        private string mCCardNumber = "";
        private string mCCardHolderName = "";
        private string mCCardCVVCode = "";
        /// <summary>
        /// InitNew sets the month to -1, overriding this initializer; since every constructor path
        /// runs InitNew, -1 is the month a fresh object actually holds.
        /// </summary>
        private int mCCardExpMonth = 1;
        private int mCCardExpYear = 2004;
        private int mBankAccountTypeID;
        private string mBankName = "";
        private string mBankBranchName = "";
        private string mBankBranchCode = "";
        private string mBankAccountHolder = "";
        private string mBankAccountNumber = "";
        private string mBankSwiftCode = "";
        private string mEmailAddress = "";
        /// <summary>
        /// Kept apart from mEmailAddress: GuestExists matches on either address, while SearchGuest
        /// and SaveESPGuests only look at EmailAddress.
        /// </summary>
        private string mChannelEmailAddress = String.Empty;
        public string EmailAddress { get { return mEmailAddress; } set { mEmailAddress = value; } }
        public bool BlockFromPOS { get; set; } //Hides contact from POS contact lookups
        /// <summary>
        /// Filled only by doLoad, through a subquery counting active, non-no-show reservations
        /// linked to the contact; Save never writes it and InitNew leaves it alone.
        /// </summary>
        private int mContactReservationCount = 0;
        /// <summary>
        /// Save passes null through as DBNull, so unknown survives a round trip.
        /// </summary>
        private Nullable<bool> mResidentialStatus = null; //null = unknown, true = yes, false = no
        /// <summary>
        /// doLoad reads a NULL column as false, so unknown and no look the same here.
        /// </summary>
        private bool mPersonalAuth;
        /// <summary>
        /// Read with SBase.Utils.SQLGetDouble and saved as DbType.Double; InitNew resets both
        /// coordinates to 0.
        /// </summary>
        double mGPSLatitude = 0;
        double mGPSLongitude = 0;
        private bool mGuestConsent = false;

        #region Buyer Information
        /// <summary>
        /// The int constructor sets all five buyer fields to empty strings, but the parameterless
        /// constructor does not and InitNew never touches them, so after new SdlContact() they stay
        /// null until doLoad fills them.
        /// </summary>
        public string BuyerLPONumber { get; set; }
        public string BuyerTPIN { get; set; }
        public string BuyerRegName { get; set; }
        public string BuyerTaxAccName { get; set; }
        public string BuyerAddress { get; set; }
        #endregion Buyer Information

        #region Constructors

        /// <summary>
        /// Clears the address, telephone and buyer strings, then either loads the given id or
        /// resets to a new contact; both paths run InitNew, because Load starts with it.
        /// </summary>
        public SdlContact(int pContactID)
        {
            mContactFlag = 0;
            //home
            mAddressHomeAddress = "";
            mAddressHomeProv = "";
            mAddressHomeCode = "";
            mAddressHomeCity = "";
            mAddressHomeCntryID = -1;
            //postal
            mAddressPostalAddress = "";
            mAddressPostalProv = "";
            mAddressPostalCode = "";
            mAddressPostalCity = "";
            mAddressPostalCntryID = -1;
            //work
            mAddressWorkAddress = "";
            mAddressWorkProv = "";
            mAddressWorkCode = "";
            mAddressWorkCity = "";
            mAddressWorkCntryID = -1;
            //telno
            mTelNumberCell = "";
            mTelNumberHome = "";
            mTelNumberWork = "";
            mFaxNumberHome = "";
            mFaxNumberWork = "";

            #region Buyer Information
            BuyerLPONumber = string.Empty;
            BuyerTPIN = string.Empty;
            BuyerRegName = string.Empty;
            BuyerTaxAccName = string.Empty;
            BuyerAddress = string.Empty;
            #endregion Buyer Information

            // A positive id that matches no row still leaves a reset object with ContactID -1,
            // since Load returns false after InitNew instead of throwing.
            if (pContactID > 0)
            {
                Load(pContactID);
            }
            else
            {
                this.InitNew();
            }
        }

        /// <summary>
        /// Only InitNew runs here, so the buyer properties remain null on objects made this way.
        /// </summary>
        public SdlContact()
        {
            this.InitNew();
        }

        #endregion

        /// <summary>
        /// Virtual so derived types can extend the reset. It restores most fields to new-contact
        /// defaults but leaves others as they were: account, market category, card and bank ids,
        /// contact flag, company name, the language, religion, ethnicity and status ids, the
        /// anniversary date, the reservation count, the loaded country names and the buyer fields.
        /// </summary>
        public virtual void InitNew()
        {
            // Goes through the property setters; the VenueID of -1 set here is turned into the
            // active venue's id by its getter on the next read, including the read inside Save.
            ContactID = -1;
            mCRSContactID = -1;
            VenueID = -1;
            IsCRSContact = false;
            IsActive = true;
            // Becomes the stored creation date only if this object is later inserted, and Save
            // keeps just the date part.
            mDateCreated = DateTime.Now;
            mContactTypeID = (int)Enums.ContactTypeConsts.Customer;
            // Null forces the ContactType getter to look the type up again from mContactTypeID.
            mContactType = null;
            // Holds the current time as a placeholder; with mBirthDateKnown false, Save writes
            // NULL instead.
            mBirthdate = DateTime.Now;
            mLastname = "";
            mFirstname = "";
            mNickname = "";
            mIDNo = "";
            mCountryID = 0;
            mImageID = -1;
            mIsMale = true;
            mBirthDateKnown = false;
            mAnniversaryKnown = false;
            mRedFlag = false;
            mStatusComment = "";
            mContactText1ID = -1;
            mContactText2ID = -1;
            mPassportNo = "";
            mCarRegistration1 = "";
            mCarRegistration2 = "";
            mComment = "";
            //home
            mAddressHomeAddress = "";
            mAddressHomeProv = "";
            mAddressHomeCode = "";
            mAddressHomeCity = "";
            mAddressHomeCntryID = -1;
            //postal
            mAddressPostalAddress = "";
            mAddressPostalProv = "";
            mAddressPostalCode = "";
            mAddressPostalCity = "";
            mAddressPostalCntryID = -1;
            //work
            mAddressWorkAddress = "";
            mAddressWorkProv = "";
            mAddressWorkCode = "";
            mAddressWorkCity = "";
            mAddressWorkCntryID = -1;
            //telno
            mTelNumberCell = "";
            mTelNumberHome = "";
            mTelNumberWork = "";
            mFaxNumberHome = "";
            mFaxNumberWork = "";
            mTitleID = -1;
            //credit card
            CCardTypeID = -1;
            CCardNumber = "";
            CCardHolderName = "";
            CCardCVVCode = "";
            CCardExpMonth = -1;
            CCardExpYear = 2004;
            //bank
            BankAccountTypeID = -1;
            BankName = "";
            BankBranchName = "";
            BankBranchCode = "";
            BankAccountHolder = "";
            BankAccountNumber = "";
            BankSwiftCode = "";
            mEmailAddress = "";
            mWebGUID = Guid.Empty;
            BlockFromPOS = false;
            mResidentialStatus = null;
            PersonalAuth = false;
            mGPSLatitude = 0;
            mGPSLongitude = 0;
            mGuestConsent = false;
            mChannelEmailAddress = string.Empty;
        }

        #region Properties

        /// <summary>
        /// Check if this has been made or not, null = unknown
        /// </summary>
        public Nullable<bool> ResidentialStatus { get { return mResidentialStatus; } set { mResidentialStatus = value; } }
        public bool PersonalAuth { get { return mPersonalAuth; } set { mPersonalAuth = value; } }

        public double GPSLatitude { get { return mGPSLatitude; } set { mGPSLatitude = value; } }
        public double GPSLongitude { get { return mGPSLongitude; } set { mGPSLongitude = value; } }
        public int CCardTypeID                  //Credit Card ctype ID
        {
            get { return mCCardTypeID; }
            set { mCCardTypeID = value; }
        }

        public string CCardNumber               //Credit Card Cnumber
        {
            get
            {
                return mCCardNumber;
            }
            set
            {
                mCCardNumber = value;
            }
        }

        public string CCardHolderName           //Credit Card holder name
        {
            get
            {
                return mCCardHolderName;
            }
            set
            {
                mCCardHolderName = value;
            }
        }

        public string CCardCVVCode               //Credit Card code
        {
            get
            {
                return mCCardCVVCode;
            }
            set
            {
                mCCardCVVCode = value;
            }
        }

        public int CCardExpMonth                //Credit Card exp month
        {
            get
            {
                return mCCardExpMonth;
            }
            set
            {
                mCCardExpMonth = value;
            }
        }

        public int CCardExpYear                 //Credit Card exp year
        {
            get
            {
                return mCCardExpYear;
            }
            set
            {
                mCCardExpYear = value;
            }
        }

        public int BankAccountTypeID                   //Bank account account type ID
        {
            get { return mBankAccountTypeID; }
            set { mBankAccountTypeID = value; }
        }

        public string BankName                 //Bank account name
        {
            get
            {
                return mBankName;
            }
            set
            {
                mBankName = value;
            }
        }

        public string BankBranchName            //Bank account branch name
        {
            get
            {
                return mBankBranchName;
            }
            set
            {
                mBankBranchName = value;
            }
        }

        public string BankBranchCode            
        {
            get
            {
                return mBankBranchCode;
            }
            set
            {
                mBankBranchCode = value;
            }
        }

        public string BankAccountHolder             
        {
            get
            {
                return mBankAccountHolder;
            }
            set
            {
                mBankAccountHolder = value;
            }
        }

        public string BankAccountNumber            
        {
            get
            {
                return mBankAccountNumber;
            }
            set
            {
                mBankAccountNumber = value;
            }
        }

        public string BankSwiftCode
        {
            get
            {
                return mBankSwiftCode;
            }
            set
            {
                mBankSwiftCode = value;
            }
        }

        public string ChannelEmailAddress               //email address as received from the channels
        {
            get
            {
                return mChannelEmailAddress;
            }
            set
            {
                mChannelEmailAddress = value;
            }
        }

        public string AddressHomeAddress
        {
            get
            {
                return mAddressHomeAddress;
            }
            set
            {
                mAddressHomeAddress = value;
            }
        }

        public string AddressHomeProv                   //Home Account Prov
        {
            get
            {
                return mAddressHomeProv;
            }
            set
            {
                mAddressHomeProv = value;
            }
        }

        public string AddressHomeCode                   //Home Acc Code
        {
            get
            {
                return mAddressHomeCode;
            }
            set
            {
                mAddressHomeCode = value;
            }
        }

        public string AddressHomeCity                   //Home Acc City
        {
            get
            {
                return mAddressHomeCity;
            }
            set
            {
                mAddressHomeCity = value;
            }
        }

        /// <summary>
        /// Reading has a side effect: a zero or negative id is replaced by the active venue's
        /// DefaultCountryID and kept, so Save stores that default for a contact with no home
        /// country. Example: field -1, venue default 5, so the getter stores and returns 5.
        /// </summary>
        public int AddressHomeCntryID                    //Ref Country ID
        {
            get
            {
                if (mAddressHomeCntryID <= 0)
                {
                    mAddressHomeCntryID = SdlCache.ActiveVenue.DefaultCountryID;
                }
                return mAddressHomeCntryID;
            }
            set
            {
                mAddressHomeCntryID = value;
            }
        }

        /// <summary>
        /// Filled by doLoad from the countries table and never saved; setting it does not change
        /// AddressHomeCntryID.
        /// </summary>
        public string AddressHomeCntry                   //Ref Country 
        {
            get
            {
                return mAddressHomeCntry;
            }
            set
            {
                mAddressHomeCntry = value;
            }
        }

        public string AddressPostalAddress               //Postal Account Add
        {
            get
            {
                return mAddressPostalAddress;
            }
            set
            {
                mAddressPostalAddress = value;
            }
        }

        public string AddressPostalProv                   //Postal Account Prov
        {
            get
            {
                return mAddressPostalProv;
            }
            set
            {
                mAddressPostalProv = value;
            }
        }

        public string AddressPostalCode                 //Postal Account Code
        {
            get
            {
                return mAddressPostalCode;
            }
            set
            {
                mAddressPostalCode = value;
            }
        }

        public string AddressPostalCity                 //Postal Account City
        {
            get
            {
                return mAddressPostalCity;
            }
            set
            {
                mAddressPostalCity = value;
            }
        }

        /// <summary>
        /// Same lazy default as the home country id; the postal fields are the ones
        /// CheckEnforcedFields and SearchMarketingContacts use.
        /// </summary>
        public int AddressPostalCntryID                 //Ref Country ID
        {
            get
            {
                if (mAddressPostalCntryID <= 0)
                {
                    mAddressPostalCntryID = SdlCache.ActiveVenue.DefaultCountryID;
                }
                return mAddressPostalCntryID;
            }
            set
            {
                mAddressPostalCntryID = value;
            }
        }


        /// <summary>
        /// Filled by doLoad from the countries table for the postal country id and never saved.
        /// </summary>
        public string AddressPostalCntry                 //Ref Country
        {
            get
            {
                return mAddressPostalCntry;
            }
            set
            {
                mAddressPostalCntry = value;
            }
        }

        public string AddressWorkAddress                //Work Account Add
        {
            get
            {
                return mAddressWorkAddress;
            }
            set
            {
                mAddressWorkAddress = value;
            }
        }

        public string AddressWorkProv                   //Work Account Prov
        {
            get
            {
                return mAddressWorkProv;
            }
            set
            {
                mAddressWorkProv = value;
            }
        }

        public string AddressWorkCode                   //Work Account Code
        {
            get
            {
                return mAddressWorkCode;
            }
            set
            {
                mAddressWorkCode = value;
            }
        }

        public string AddressWorkCity                   //Work Account City
        {
            get
            {
                return mAddressWorkCity;
            }
            set
            {
                mAddressWorkCity = value;
            }
        }

        /// <summary>
        /// Same lazy default as the home and postal country ids.
        /// </summary>
        public int AddressWorkCntryID                   //Ref Country ID
        {
            get
            {
                if (mAddressWorkCntryID <= 0)
                {
                    mAddressWorkCntryID = SdlCache.ActiveVenue.DefaultCountryID;
                }
                return mAddressWorkCntryID;
            }
            set
            {
                mAddressWorkCntryID = value;
            }
        }

        /// <summary>
        /// Returns an empty string and ignores assignments, so no work country name is held; the
        /// work-country comparison in doActivityLogs therefore always sees two empty strings.
        /// </summary>
        public string AddressWorkCntry                   //Ref Country 
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        /// <summary>
        /// Load(Guid) matches this against the WebGUIDno column; Save writes it as DbType.Guid on
        /// both insert and update.
        /// </summary>
        public System.Guid WebGUID                      //GUID
        {
            get
            {
                return mWebGUID;
            }
            set
            {
                mWebGUID = value;
            }
        }

        /// <summary>
        /// Decides in Save whether Birthdate is sent or NULL; doLoad sets it from whether the
        /// column is NULL.
        /// </summary>
        public bool birthDateKnown                   //is birthday known
        {
            get
            {
                return mBirthDateKnown;
            }
            set
            {
                mBirthDateKnown = value;
            }
        }

        public bool anniversaryKnown                   //is anniversary known
        {
            get
            {
                return mAnniversaryKnown;
            }
            set
            {
                mAnniversaryKnown = value;
            }
        }

        /// <summary>
        /// Values at or below the SQL Server minimum datetime come back as that minimum. Example:
        /// an unset DateTime field reads as SqlDateTime.MinValue, which a DbType.DateTime parameter
        /// can carry.
        /// </summary>
        public DateTime anniversary                   //Anniversary Date
        {
            get
            {
                if (mAnniversary <= System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                {
                    return System.Data.SqlTypes.SqlDateTime.MinValue.Value;
                }
                return mAnniversary;
            }
            set
            {
                mAnniversary = value;
            }
        }

        public int ethnicity                   //ethnicity type id
        {
            get
            {
                return mEthnicityID;
            }
            set
            {
                mEthnicityID = value;
            }
        }

        public string statusComment                   //status comment
        {
            get
            {
                return mStatusComment;
            }
            set
            {
                mStatusComment = value;
            }
        }

        public int ContactText1ID                   //Contact Text 1 id
        {
            get
            {
                return mContactText1ID;
            }
            set
            {
                mContactText1ID = value;
            }
        }

        public int ContactText2ID                   //Contact Text 2 id
        {
            get
            {
                return mContactText2ID;
            }
            set
            {
                mContactText2ID = value;
            }
        }

        public string TelNumberCell                 //Cell No
        {
            get
            {
                return mTelNumberCell;
            }
            set
            {
                mTelNumberCell = value;
            }
        }

        public string TelNumberHome                 //Tel No Home
        {
            get
            {
                return mTelNumberHome;
            }
            set
            {
                mTelNumberHome = value;
            }
        }

        public string TelNumberWork                 //Tel No Work
        {
            get
            {
                return mTelNumberWork;
            }
            set
            {
                mTelNumberWork = value;
            }
        }

        public string FaxNumberHome                 //Fax No Home
        {
            get
            {
                return mFaxNumberHome;
            }
            set
            {
                mFaxNumberHome = value;
            }
        }

        public string FaxNumberWork                 //Fax No Work
        {
            get
            {
                return mFaxNumberWork;
            }
            set
            {
                mFaxNumberWork = value;
            }
        }

        public int religion                   //religion type id
        {
            get
            {
                return mReligionID;
            }
            set
            {
                mReligionID = value;
            }
        }

        public int status                   //status type id
        {
            get
            {
                return mStatusID;
            }
            set
            {
                mStatusID = value;
            }
        }

        public int language                   //languge id
        {
            get
            {
                return mLanguageID;
            }
            set
            {
                mLanguageID = value;
            }
        }

        public int secondLanguage                   //second language id
        {
            get
            {
                return mSecondLanguageID;
            }
            set
            {
                mSecondLanguageID = value;
            }
        }

        /// <summary>
        /// A positive value triggers checkContactInfo; GetDeletableContacts only lists contacts
        /// whose AccountID is NULL.
        /// </summary>
        public int accountID                   //Account ID
        {
            get
            {
                return mAccountID;
            }
            set
            {
                mAccountID = value;
            }
        }

        public int ImageID                      //ImageID
        {
            get
            {
                return mImageID;
            }
            set
            {
                mImageID = value;
            }
        }


        public int relationshipTypeID                   //relationship Type ID
        {
            get
            {
                return mRelationshipTypeID;
            }
            set
            {
                mRelationshipTypeID = value;
            }
        }

        public bool IsActive                   //Active
        {
            get
            {
                return mIsActive;
            }
            set
            {
                mIsActive = value;
            }
        }

        /// <summary>
        /// Clamped like anniversary; Save reads this only when inserting.
        /// </summary>
        public DateTime DateCreated             //Creation date
        {
            get
            {
                if (mDateCreated <= System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                {
                    return System.Data.SqlTypes.SqlDateTime.MinValue.Value;
                }
                return mDateCreated;
            }
            set
            {
                mDateCreated = value;
            }
        }

        /// <summary>
        /// Same lazy default as the country getters: a zero or negative value is replaced by the
        /// active venue's id and stored, so Save sends the active venue's id for contacts that had
        /// none.
        /// </summary>
        public int VenueID                  //VenueID
        {
            get
            {
                if (mVenueID <= 0)
                {
                    mVenueID = SdlCache.ActiveVenue.VenueID;
                }
                return mVenueID;
            }
            set
            {
                mVenueID = value;
            }
        }

        // Properties

        public int ContactID
        {
            get
            {
                return mContactID;
            }
            set
            {
                mContactID = value;
            }
        }

        public int CRSContactID     //when importing contacts, this will be the id in the CRS that it is imported from
        {
            get
            {
                return mCRSContactID;
            }
            set
            {
                mCRSContactID = value;
            }
        }

        public int ContactTypeID            //what type of contact is it
        {
            get
            {
                return mContactTypeID;
            }
            set
            {
                mContactTypeID = value;
            }
        }

        /// <summary>
        /// Resolved through SdlContactTypes.GetContactType from ContactTypeID whenever the cached
        /// object is null; setting ContactTypeID alone does not clear the cache, only InitNew and
        /// doLoad do.
        /// </summary>
        public SdlContactType ContactType   
        {
            get
            {
                if (mContactType == null)
                {
                    mContactType = SdlContactTypes.GetContactType(this.ContactTypeID);
                }

                return mContactType;
            }
            set
            {
                mContactType = value;
            }
        }

        public int CountryID
        {
            get
            {
                return mCountryID;
            }
            set
            {
                mCountryID = value;
            }
        }
        public int MarketCategoryID
        {
            get
            {
                return mMarketCategoryID;
            }
            set
            {
                mMarketCategoryID = value;
            }
        }

        public int CCardID
        {
            get
            {
                return mCCardID;
            }
            set
            {
                mCCardID = value;
            }
        }

        public int BankID
        {
            get
            {
                return mBankID;
            }
            set
            {
                mBankID = value;
            }
        }

        /// <summary>
        /// Unlike the other lazy getters this tests for negative only, so a TitleID of 0 is kept;
        /// the -1 from InitNew becomes the venue's DefaultTitleID on first read, which also happens
        /// inside Save and doActivityLogs.
        /// </summary>
        public int TitleID
        {
            get
            {
                if (mTitleID < 0)
                {
                    mTitleID = SdlCache.ActiveVenue.DefaultTitleID;
                }
                return mTitleID;
            }
            set
            {
                mTitleID = value;
            }
        }

        public bool HaveAccount
        {
            get
            {
                return mHaveAccount;
            }
            set
            {
                mHaveAccount = value;
            }
        }

        /// <summary>
        /// Clamped like anniversary. Because doLoad and InitNew store the current time when the
        /// date is unknown, callers must check birthDateKnown before trusting this value.
        /// </summary>
        public DateTime Birthdate
        {
            get
            {
                if (mBirthdate <= System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                {
                    return System.Data.SqlTypes.SqlDateTime.MinValue.Value;
                }
                return mBirthdate;
            }
            set
            {
                mBirthdate = value;
            }
        }

        /// <summary>
        /// Save returns false without writing when this is null or empty, and CheckEnforcedFields
        /// requires it regardless of venue settings.
        /// </summary>
        public string Lastname
        {
            get
            {
                return mLastname;
            }
            set
            {
                mLastname = value;
            }
        }

        public string Firstname
        {
            get
            {
                return mFirstname;
            }
            set
            {
                mFirstname = value;
            }
        }

        public string Nickname
        {
            get
            {
                return mNickname;
            }
            set
            {
                mNickname = value;
            }
        }

        /// <summary>
        /// doLoad fills this from the linked account's name rather than from the contact's own
        /// CompanyName column, while Save writes it to that column.
        /// </summary>
        public string CompanyName
        {
            get
            {
                return mCompanyName;
            }
            set
            {
                mCompanyName = value;
            }
        }

        public string IDNo
        {
            get
            {
                return mIDNo;
            }
            set
            {
                mIDNo = value;
            }
        }
        public string PassportNo
        {
            get
            {
                return mPassportNo;
            }
            set
            {
                mPassportNo = value;
            }
        }

        public string CarRegistration1
        {
            get
            {
                return mCarRegistration1;
            }
            set
            {
                mCarRegistration1 = value;
            }
        }

        public string CarRegistration2
        {
            get
            {
                return mCarRegistration2;
            }
            set
            {
                mCarRegistration2 = value;
            }
        }

        public string Comment
        {
            get
            {
                return mComment;
            }
            set
            {
                mComment = value;
            }
        }

        /// <summary>
        /// SearchMarketingContacts reports MAX(ContactFlag) across the rows it groups together.
        /// </summary>
        public byte ContactFlag
        {
            get
            {
                return mContactFlag;
            }
            set
            {
                mContactFlag = value;
            }
        }
        public bool IsMale
        {
            get
            {
                return mIsMale;
            }
            set
            {
                mIsMale = value;
            }
        }

        /// <summary>
        /// Derived from mIsMale with no storage of its own: setting IsFemale to true sets IsMale to
        /// false.
        /// </summary>
        public bool IsFemale
        {
            get
            {
                return !mIsMale;
            }
            set
            {
                mIsMale = !value;
            }
        }

        /// <summary>
        /// IsRedFlag reads the same column straight from the table, and SearchMarketingContacts can
        /// filter on it.
        /// </summary>
        public bool RedFlag
        {
            get
            {
                return mRedFlag;
            }
            set
            {
                mRedFlag = value;
            }
        }

        /// <summary>
        /// The setter only changes the in-memory value; doLoad recomputes the count from
        /// reservations on every load.
        /// </summary>
        public int ContactReservationCount
        {
            get
            {
                return mContactReservationCount;
            }
            set
            {
                mContactReservationCount = value;
            }
        }
        #endregion

        /// <summary>
        /// Acts only for contacts linked to an account. A blank work telephone, a blank work fax,
        /// or an email that is non-null but blank makes it load the account, and each blank work
        /// number then takes the account's; the email is part of the trigger but is not copied.
        /// doLoad calls it per row and Save before writing, so borrowed numbers get stored.
        /// Example: accountID 12, work tel "  ", fax set: tel becomes accounts.telNo, fax
        /// unchanged.
        /// </summary>
        private void checkContactInfo()
        {
            if (accountID > 0)//already have an account
            {
                // Trim requires both work numbers to be non-null; InitNew and doLoad keep them as
                // empty strings when there is no value.
                if ((mTelNumberWork.Trim().Length <= 0) ||
                    (mFaxNumberWork.Trim().Length <= 0) ||
                    (EmailAddress != null && EmailAddress.Trim().Length <= 0)) //missing info, get from account
                {
                    GarletorAccount accounts = new GarletorAccount(accountID);
                    if (mTelNumberWork.Trim().Length <= 0)
                    {
                        mTelNumberWork = accounts.telNo;
                    }
                    if (mFaxNumberWork.Trim().Length <= 0)
                    {
                        mFaxNumberWork = accounts.faxNo;
                    }
                }
            }
        }
        #region Static Methods

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, and turns null
        /// into an empty string. Example: O'Neil becomes O''Neil.
        /// </summary>
        private static string SQLEscape(string pValue)
        {
            return pValue == null ? "" : pValue.Replace("'", "''");
        }

        /// <summary>
        /// Same as the int constructor: a non-positive or unknown id returns a reset contact with
        /// ContactID -1.
        /// </summary>
        public static SdlContact getContact(int contactID)
        {
            return new SdlContact(contactID);
        }

        /// <summary>
        /// Tries the CRS id first, then an active Customer with this first and last name and either
        /// email address; returns a reset contact with ContactID -1 when neither matches.
        /// </summary>
        public static SdlContact GuestExists(int pCRSContactID, string pName, string pSurname, string pChannelEmail, string pEmail = "")
        {
            SdlContact lvContact = new SdlContact();
            if (pCRSContactID > 0)
            {
                // Load(string) fills this object from every matching row in turn, so with several
                // matches it holds the last one read.
                lvContact.Load("WHERE CRSContactID=" + pCRSContactID.ToString());
            }

            // The second lookup only runs when the CRS lookup found nothing and email, first name
            // and surname are all non-empty; pChannelEmail is not required, and SQLEscape turns a
            // null one into an empty literal.
            if (lvContact.ContactID <= 0 &&
                !string.IsNullOrEmpty(pEmail) &&
                !string.IsNullOrEmpty(pName) &&
                !string.IsNullOrEmpty(pSurname))
            {
                lvContact.Load("WHERE (EmailAddress='" + SQLEscape(pEmail) + "' " +
                                "OR ChannelEmailAddress='" + SQLEscape(pChannelEmail) + "') " +
                                "AND Firstname='" + SQLEscape(pName) + "' " +
                                "AND Lastname='" + SQLEscape(pSurname) + "' " +
                                "AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " " +
                                "AND ContactTypeID = " + ((int)Enums.ContactTypeConsts.Customer).ToString());
            }
            return lvContact;
        }

        /// <summary>
        /// Counts link rows in SxReservationContacts whose reservation is active and not a no-show,
        /// the same rule as doLoad's ReservationsCount subquery. Zero is accepted as an id;
        /// negative ids return 0 without a query.
        /// </summary>
        public static int CountReservations(int pContactID)
        {
            int result = 0;
            if (pContactID >= 0)
            {
                result = SBase.Utils.CountRows("SxReservationContacts", "WHERE ContactID=" + pContactID.ToString() + " AND ReservationID IN (SELECT ReservationID FROM SdReservations WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND NoShow=" + DatabaseHandler.SQLBoolean(false) + ")");
            }
            return result;
        }

        /// <summary>
        /// Returns the id of the active Customer named Blocked / Out of Service, creating that
        /// contact when it is missing; the merge, clean, delete and marketing lists all exclude the
        /// Out of Service last name.
        /// </summary>
        public static int GetBlockedRoomContactID(int pActiveUserID)
        {
            int contactID = -1;
            using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
            {
                string sql = "SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + 
                    " WHERE Firstname='Blocked' AND Lastname='Out of Service' " +
                    "AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND ContactTypeID=" + ((int)Enums.ContactTypeConsts.Customer).ToString();
                _db.CreateCommand(sql);
                object result = _db.ExecuteScalar();
                // ExecuteScalar yields null when no row matches and DBNull when the column is
                // NULL; both leave contactID at -1 so the contact is created.
                if (result != null && result != DBNull.Value)
                {
                    // The direct cast needs ContactID to come back boxed as an int.
                    contactID = (int)result;
                }
            }

            if (contactID <= 0)
            {
                // Built with -1 so it starts from InitNew defaults; Save then allocates its id
                // from the sequence, which is what is returned.
                SdlContact cont = new SdlContact(-1);
                cont.TitleID = SdlCache.ActiveVenue.DefaultTitleID;
                cont.Firstname = "Blocked";
                cont.Lastname = "Out of Service";
                cont.Save(pActiveUserID);
                return cont.ContactID;
            }

            return contactID;
        }

        /// <summary>
        /// Lists every reservation at the active venue linked to the contact through
        /// SxReservationContacts, oldest arrival first, with product name, stay dates, amount spent
        /// and remarks annotated with cancellation and no-show state. Any failure is rethrown
        /// wrapped.
        /// </summary>
        public static System.Collections.Generic.List<Structs.ContactResHistory> GetContactReservationHistory(int pContactID)
        {
            System.Collections.Generic.List<Structs.ContactResHistory> lstContactResHistory = new System.Collections.Generic.List<Structs.ContactResHistory>();
            int prodID;
            string remarks = "";
            string sql;
            bool noShow = false;
            Structs.ContactResHistory rHist;

            // Non-positive ids return an empty list without opening a connection.
            if (pContactID <= 0)
            {
                return lstContactResHistory;
            }
            // The amount column sums this contact's transactions on the reservation that have a
            // product and no cancelling transaction; it is NULL when there are none. Column order
            // here fixes the reader ordinals below.
            sql = "SELECT SdReservations.ReservationID,ProductID,DateArrival,DateDepart," +
                    "(SELECT SUM(Amount) FROM SdTransactions WHERE SdTransactions.ReservationID=SdReservations.ReservationID AND VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() +
                    " AND ProductID IS NOT NULL AND Cancel_TransactionID IS NULL AND ContactID = " + pContactID.ToString() + ")," +
                    "Remarks,IsActive,NoShow FROM SdReservations " +
                    " INNER JOIN " + SdlCache.GetSharedTableName("SxReservationContacts") + " RC ON RC.ReservationID=SdReservations.ReservationID " +
                    "WHERE RC.ContactID = " + pContactID.ToString() + 
                    "  AND VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() + " ORDER BY DateArrival,DateDepart";
            try
            {
                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            rHist = new Structs.ContactResHistory();
                            remarks = "";
                            // The folio shown is the reservation id.
                            rHist.Folio = _db.SQLGetId(myReader, 0);
                            prodID = _db.SQLGetId(myReader, 1);
                            // One product-name lookup per row through SdhProducts.
                            rHist.ProductName = SdhProducts.GetProductName(prodID);
                            rHist.DateArrival = _db.SQLGetDateTime(myReader, 2);
                            rHist.DateDepart = _db.SQLGetDateTime(myReader, 3);
                            rHist.AmountSpent = _db.SQLGetDecimal(myReader, 4);
                            remarks = _db.SQLGetString(myReader, 5);
                            bool bActive = myReader.GetBoolean(6);
                            noShow = myReader.GetBoolean(7);
                            // Inactive reservations get a Cancelled prefix, active ones only get
                            // No Show when flagged, and existing remarks follow after " - ".
                            // Example: inactive, no-show, remarks "Late" gives "Cancelled, No Show
                            // - Late"; active, not no-show keeps "Late".
                            if (!bActive)
                            {
                                if (noShow)
                                {
                                    remarks = remarks == "" ? "Cancelled, No Show" : "Cancelled, No Show - " + remarks;
                                }
                                else
                                {
                                    remarks = remarks == "" ? "Cancelled" : "Cancelled - " + remarks;
                                }
                            }
                            else
                            {
                                if (noShow)
                                {
                                    remarks = remarks == "" ? "No Show" : "No Show - " + remarks;
                                }
                            }
                            rHist.Remarks = remarks;
                            lstContactResHistory.Add(rHist);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The original exception stays as InnerException.
                throw new Exception("Could not get information", e);
            }
            return lstContactResHistory;
        }

        /// <summary>
        /// Returns surveys, newest completion first, optionally filtered by contact and by a
        /// completion date range, each with a colour flag for the UI. Errors are logged and
        /// whatever was read so far is returned.
        /// </summary>
        public static System.Collections.Generic.List<Structs.GuestSurveyList> GetGuestSurveysList(int pContactID, DateTime pFrom, DateTime pTo)
        {
            System.Collections.Generic.List<Structs.GuestSurveyList> lstGuestSLists = new System.Collections.Generic.List<Structs.GuestSurveyList>();

            // When the venue has a contact database name, the folio text also shows the venue the
            // reservation belongs to.
            bool haveContactDB = !System.String.IsNullOrEmpty(SdlCache.ActiveVenue.ContactDatabaseName);

            try
            {
                // The guest column is the linked contact's first and last name when ContactID is
                // set, otherwise the stored Reviewer text.
                string sql = "SELECT (CASE WHEN (SdSurveys.ContactID IS NULL) THEN Reviewer ELSE (SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID=SdSurveys.ContactID) END),CompletedDate,ReservationID,(SELECT SdVenues.Name FROM SdVenues WHERE SdVenues.VenueID=(SELECT SdReservations.VenueID FROM SdReservations WHERE SdReservations.ReservationID=SdSurveys.ReservationID)),Result1,Result2,Result3,Link,BDCReviewID,Source,Reply,Positive,Negative FROM SdSurveys";

                bool whereAdded = false;
                // Each filter is added only when set; whereAdded decides between WHERE and AND so
                // any combination stays valid SQL.
                if (pContactID > 0)
                {
                    sql += " WHERE ContactID=" + pContactID.ToString();
                    whereAdded = true;
                }
                // A date at or below the SQL minimum means no lower bound; the same rule applies
                // to pTo.
                if (pFrom > System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                {
                    sql += whereAdded ? " AND" : " WHERE";
                    sql += " CompletedDate >= @StartDate";
                    whereAdded = true;
                }
                if (pTo > System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                {
                    sql += whereAdded ? " AND" : " WHERE";
                    sql += " CompletedDate < @EndDate";
                    whereAdded = true;
                }
                sql += " ORDER BY CompletedDate DESC";

                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    // Both parameters are added even when the SQL does not use them.
                    _db.AddParameter("@StartDate", DbType.DateTime, pFrom.Date, ParameterDirection.Input);
                    // Adding a day to the date part makes the upper bound include all of pTo's
                    // day. Example: pTo at 14:30 on the 15th gives CompletedDate < 00:00 on the
                    // 16th.
                    _db.AddParameter("@EndDate", DbType.DateTime, pTo.Date.AddDays(1), ParameterDirection.Input);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            Structs.GuestSurveyList lstGuestSList = new Structs.GuestSurveyList();

                            string guest = _db.SQLGetString(myReader, 0);
                            if (!System.String.IsNullOrEmpty(guest))
                            {
                                guest = guest.Trim();
                            }
                            lstGuestSList.Guest = guest;

                            lstGuestSList.CompletedDate = _db.SQLGetDateTime(myReader, 1);

                            // Missing or non-positive reservation ids become an empty folio
                            // string, while ReservationID keeps the raw value.
                            string folio = (myReader.IsDBNull(2) || _db.SQLGetId(myReader, 2) <= 0) ? "" : _db.SQLGetId(myReader, 2).ToString();
                            lstGuestSList.ReservationID = _db.SQLGetId(myReader, 2);
                            if (haveContactDB)
                            {
                                folio += " (" + _db.SQLGetString(myReader, 3) + ")";
                            }
                            lstGuestSList.ReservationIDStr = folio;

                            // NULL results count as 0, which shows as an empty string and, outside
                            // the review branch below, marks the row Black.
                            int result1 = myReader.IsDBNull(4) ? 0 : _db.SQLGetId(myReader, 4);
                            int result2 = myReader.IsDBNull(5) ? 0 : _db.SQLGetId(myReader, 5);
                            int result3 = myReader.IsDBNull(6) ? 0 : _db.SQLGetId(myReader, 6);
                            lstGuestSList.Result1 = result1 <= 0 ? "" : result1.ToString();
                            lstGuestSList.Result2 = result2 <= 0 ? "" : result2.ToString();
                            lstGuestSList.Result3 = result3 <= 0 ? "" : result3.ToString();
                            lstGuestSList.Link = _db.SQLGetString(myReader, 7);

                            lstGuestSList.BDCReviewID = _db.SQLGetString(myReader, 8);
                            lstGuestSList.Source = _db.SQLGetString(myReader, 9);
                            lstGuestSList.Reply = _db.SQLGetString(myReader, 10);
                            lstGuestSList.Positive = _db.SQLGetString(myReader, 11);
                            lstGuestSList.Negative = _db.SQLGetString(myReader, 12);
                            lstGuestSList.Black = false;
                            lstGuestSList.Red = false;
                            lstGuestSList.Orange = false;
                            lstGuestSList.Green = false;

                            // Rows with both a review id and a source are flagged Red only when
                            // there is no reply yet but both positive and negative text exist;
                            // otherwise they get no colour.
                            if (!System.String.IsNullOrEmpty(_db.SQLGetString(myReader, 8)) && !System.String.IsNullOrEmpty(_db.SQLGetString(myReader, 9)))
                            {
                                if (System.String.IsNullOrEmpty(_db.SQLGetString(myReader, 10)) && !System.String.IsNullOrEmpty(_db.SQLGetString(myReader, 11)) && !System.String.IsNullOrEmpty(_db.SQLGetString(myReader, 12)))
                                {
                                    lstGuestSList.Red = true;
                                }
                            }
                            else
                            {
                                // Score rows: any missing result gives Black, else any below 3
                                // gives Red, else any equal to 3 gives Orange, else Green.
                                // Example: 4, 3, 5 gives Orange; 5, 2, 0 gives Black because the
                                // zero is tested first.
                                if (result1 == 0 || result2 == 0 || result3 == 0)
                                {
                                    lstGuestSList.Black = true;
                                }
                                else if (result1 < 3 || result2 < 3 || result3 < 3)
                                {
                                    lstGuestSList.Red = true;
                                }
                                else if (result1 == 3 || result2 == 3 || result3 == 3)
                                {
                                    lstGuestSList.Orange = true;
                                }
                                else
                                {
                                    lstGuestSList.Green = true;
                                }
                            }

                            lstGuestSLists.Add(lstGuestSList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.SdlException);
            }
            return lstGuestSLists;
        }

        /// <summary>
        /// Inserts one survey under a new SdSurveys sequence id and returns true only when exactly
        /// one row was written; failures are logged and rethrown wrapped.
        /// </summary>
        public static bool AddSurvey(Structs.Survey pSurvey)
        {
            bool result = false;
            try
            {
                string sql = "INSERT INTO SdSurveys(SurveyID,VenueID,ContactID,ReservationID,CompletedDate,Result1,Result2,Result3,Link,ReviewScore,ValueScore,CleanScore,FacilitiesScore,LocationScore,ServiceScore,StaffScore,ComfortScore,BDCReviewID,Reviewer,ReviewHeader,Positive,Negative,ReviewerIsGenius,Source,Reply,RepliedUserID,DateReplied,HotelCode" +
                    " ) VALUES (" +
                        "@SurveyID,@VenueID,@ContactID,@ReservationID,@CompletedDate,@Result1,@Result2,@Result3,@Link,@ReviewScore,@ValueScore,@CleanScore,@FacilitiesScore,@LocationScore,@ServiceScore,@StaffScore,@ComfortScore," +
                        "@BDCReviewID,@Reviewer,@ReviewHeader,@Positive,@Negative,@ReviewerIsGenius,@Source,@Reply,@RepliedUserID,@DateReplied,@HotelCode" +
                    ")";

                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    // A fresh sequence value is taken on each call, so the id is never supplied by
                    // the caller.
                    _db.AddParameter("@SurveyID", DbType.Int32, SBase.Utils.SQLSetIdParm(SdlSequence.GetNextValue("SdSurveys")), ParameterDirection.Input);
                    _db.AddParameter("@VenueID", DbType.Int32, SBase.Utils.SQLSetIdParm(pSurvey.VenueID), ParameterDirection.Input);
                    _db.AddParameter("@ContactID", DbType.Int32, SBase.Utils.SQLSetIdParm(pSurvey.ContactID), ParameterDirection.Input);
                    _db.AddParameter("@ReservationID", DbType.Int32, SBase.Utils.SQLSetIdParm(pSurvey.ReservationID), ParameterDirection.Input);
                    _db.AddParameter("@CompletedDate", DbType.DateTime, pSurvey.CompletedDate, ParameterDirection.Input);
                    _db.AddParameter("@Result1", DbType.Int32, SBase.Utils.SQLSetIdParm(pSurvey.Result1), ParameterDirection.Input);
                    _db.AddParameter("@Result2", DbType.Int32, SBase.Utils.SQLSetIdParm(pSurvey.Result2), ParameterDirection.Input);
                    _db.AddParameter("@Result3", DbType.Int32, SBase.Utils.SQLSetIdParm(pSurvey.Result3), ParameterDirection.Input);
                    _db.AddParameter("@Link", DbType.String, SBase.Utils.SQLStringPar(pSurvey.Link, true), ParameterDirection.Input);
                    _db.AddParameter("@ReviewScore", DbType.Single, pSurvey.ReviewScore, ParameterDirection.Input);
                    _db.AddParameter("@ValueScore", DbType.Single, pSurvey.ValueScore, ParameterDirection.Input);
                    _db.AddParameter("@CleanScore", DbType.Single, pSurvey.CleanScore, ParameterDirection.Input);
                    _db.AddParameter("@FacilitiesScore", DbType.Single, pSurvey.FacilitiesScore, ParameterDirection.Input);
                    _db.AddParameter("@LocationScore", DbType.Single, pSurvey.LocationScore, ParameterDirection.Input);
                    _db.AddParameter("@ServiceScore", DbType.Single, pSurvey.ServiceScore, ParameterDirection.Input);
                    _db.AddParameter("@StaffScore", DbType.Single, pSurvey.StaffScore, ParameterDirection.Input);
                    _db.AddParameter("@ComfortScore", DbType.Single, pSurvey.ComfortScore, ParameterDirection.Input);
                    _db.AddParameter("@BDCReviewID", DbType.String, SBase.Utils.SQLStringPar(pSurvey.BDCReviewID, true), ParameterDirection.Input);
                    _db.AddParameter("@Reviewer", DbType.String, SBase.Utils.SQLStringPar(pSurvey.Reviewer, true), ParameterDirection.Input);
                    _db.AddParameter("@ReviewHeader", DbType.String, SBase.Utils.SQLStringPar(pSurvey.ReviewHeader, true), ParameterDirection.Input);
                    _db.AddParameter("@Positive", DbType.String, SBase.Utils.SQLStringPar(pSurvey.Positive, true), ParameterDirection.Input);
                    _db.AddParameter("@Negative", DbType.String, SBase.Utils.SQLStringPar(pSurvey.Negative, true), ParameterDirection.Input);
                    _db.AddParameter("@ReviewerIsGenius", DbType.Boolean, pSurvey.ReviewerIsGenius, ParameterDirection.Input);
                    _db.AddParameter("@Source", DbType.String, SBase.Utils.SQLStringPar(pSurvey.Source, true), ParameterDirection.Input);
                    _db.AddParameter("@Reply", DbType.StringFixedLength, SBase.Utils.SQLStringPar(pSurvey.Reply, true), ParameterDirection.Input);
                    _db.AddParameter("@RepliedUserID", DbType.Int32, SBase.Utils.SQLSetIdParm(pSurvey.RepliedUserID), ParameterDirection.Input);
                    _db.AddParameter("@DateReplied", DbType.DateTime, SBase.Utils.SQLSetDateTimeParm(pSurvey.DateReplied), ParameterDirection.Input);
                    _db.AddParameter("@HotelCode", DbType.StringFixedLength, SBase.Utils.SQLStringPar(pSurvey.HotelCode, true), ParameterDirection.Input);

                    // Any other row count leaves the result false without throwing.
                    result = _db.ExecuteNonQuery() == 1;
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.SdlException);
                throw new Exception("Could not save survey", e);
            }
            return result;
        }

        /// <summary>
        /// Looks up a single survey by review id or, failing that, by survey id; returns an empty
        /// Survey when neither is given, when no row matches, or when an error is logged.
        /// </summary>
        public static Structs.Survey GetSurvey(string pBDCReviewID, int pSurveyID)
        {
            Structs.Survey lvSurvey = new Structs.Survey();

            if (String.IsNullOrEmpty(pBDCReviewID) && pSurveyID <= 0)
            {
                return lvSurvey;
            }

            try
            {
                string sql = "SELECT ReviewScore,ValueScore,CleanScore,FacilitiesScore,LocationScore,ServiceScore,StaffScore,ComfortScore,(CASE WHEN (SdSurveys.ContactID IS NULL) THEN Reviewer ELSE (SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID=SdSurveys.ContactID) END),ReviewHeader,Positive,Negative,ReviewerIsGenius,Source,Reply,RepliedUserID,DateReplied,CompletedDate,HotelCode,VenueID,SurveyID,ContactID FROM SdSurveys WITH (NOLOCK) WHERE ";
                // A non-empty review id wins over the survey id.
                if (!String.IsNullOrEmpty(pBDCReviewID))
                {
                    sql += "BDCReviewID = '" + SQLEscape(pBDCReviewID) + "'";
                }
                else
                {
                    sql += "SurveyID = " + pSurveyID.ToString();
                }

                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            // The unboxing casts need the score columns to come back boxed as
                            // float; NULLs become 0.
                            lvSurvey.ReviewScore = myReader.IsDBNull(0) ? 0 : (float)myReader[0];
                            lvSurvey.ValueScore = myReader.IsDBNull(1) ? 0 : (float)myReader[1];
                            lvSurvey.CleanScore = myReader.IsDBNull(2) ? 0 : (float)myReader[2];
                            lvSurvey.FacilitiesScore = myReader.IsDBNull(3) ? 0 : (float)myReader[3];
                            lvSurvey.LocationScore = myReader.IsDBNull(4) ? 0 : (float)myReader[4];
                            lvSurvey.ServiceScore = myReader.IsDBNull(5) ? 0 : (float)myReader[5];
                            lvSurvey.StaffScore = myReader.IsDBNull(6) ? 0 : (float)myReader[6];
                            lvSurvey.ComfortScore = myReader.IsDBNull(7) ? 0 : (float)myReader[7];
                            lvSurvey.Reviewer = _db.SQLGetString(myReader, 8);
                            if (!String.IsNullOrEmpty(lvSurvey.Reviewer))
                            {
                                lvSurvey.Reviewer = lvSurvey.Reviewer.Trim();
                            }
                            lvSurvey.ReviewHeader = _db.SQLGetString(myReader, 9);
                            lvSurvey.Positive = _db.SQLGetString(myReader, 10);
                            lvSurvey.Negative = _db.SQLGetString(myReader, 11);
                            lvSurvey.ReviewerIsGenius = _db.SQLGetBoolean(myReader, 12);
                            lvSurvey.Source = _db.SQLGetString(myReader, 13);
                            lvSurvey.Reply = _db.SQLGetString(myReader, 14);
                            lvSurvey.RepliedUserID = _db.SQLGetId(myReader, 15);
                            lvSurvey.DateReplied = _db.SQLGetDateTime(myReader, 16);
                            lvSurvey.CompletedDate = _db.SQLGetDateTime(myReader, 17);
                            lvSurvey.HotelCode = _db.SQLGetString(myReader, 18);
                            lvSurvey.VenueID = _db.SQLGetId(myReader, 19);
                            lvSurvey.SurveyID = _db.SQLGetId(myReader, 20);
                            lvSurvey.ContactID = _db.SQLGetId(myReader, 21);
                            // Copied from the argument, so a lookup by survey id leaves
                            // BDCReviewID as whatever empty value was passed.
                            lvSurvey.BDCReviewID = pBDCReviewID;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.SdlException);
            }
            return lvSurvey;
        }

        /// <summary>
        /// For each id, runs the two table deletes and logs an activity; returns false for an empty
        /// list and true otherwise.
        /// </summary>
        public static bool DeleteDatabaseContacts(System.Collections.Generic.List<int> pContactIDs, int pActiveUserID)
        {
            int contactid = -1;
            if (pContactIDs.Count <= 0)
            {
                return false;
            }
            foreach (int item in pContactIDs)
            {
                contactid = item;
                Tables.DeleteDatabaseContacts(contactid);
                Tables.DeleteSDContact(contactid);
                SdlActivityLog.AddActivity("User deleted contact: " + GetNameSurname(contactid), Enums.ActivityCategory.Contact, contactid, pActiveUserID);
            }
            return true;
        }

        /// <summary>
        /// Fills blank fields of the main contact from each other contact in pContactIDs, then
        /// saves the main contact and, only if that succeeds, re-points references with
        /// Tables.UpdateContactIDsAfterMerge. Because a filled field is no longer blank, the first
        /// contact in the list that has a value wins. Example: main has no cell number, contact 7
        /// has none, contact 9 has one: the main contact gets contact 9's.
        /// </summary>
        public static bool MergeContactInfo(System.Collections.Generic.List<int> pContactIDs, int pMainContactID, int pActiveUserID)
        {
            int contactid = -1;
            SdlContact MainContact = new SdlContact(pMainContactID);
            foreach (int item in pContactIDs)
            {
                contactid = item;

                // The main id itself and non-positive ids are skipped, so the list may include the
                // main id.
                if (contactid > 0 && contactid != pMainContactID)
                {
                    SdlContact secContact = new SdlContact(contactid);
                    // Numeric fields count as blank at zero or less.
                    if (MainContact.accountID <= 0) { MainContact.accountID = secContact.accountID; }
                    if (MainContact.CountryID <= 0) { MainContact.CountryID = secContact.CountryID; }
                    if (MainContact.ethnicity <= 0) { MainContact.ethnicity = secContact.ethnicity; }
                    if (MainContact.ImageID <= 0) { MainContact.ImageID = secContact.ImageID; }
                    if (MainContact.language <= 0) { MainContact.language = secContact.language; }
                    if (MainContact.secondLanguage <= 0) { MainContact.secondLanguage = secContact.secondLanguage; }
                    if (MainContact.MarketCategoryID <= 0) { MainContact.MarketCategoryID = secContact.MarketCategoryID; }
                    if (MainContact.religion <= 0) { MainContact.religion = secContact.religion; }
                    if (MainContact.status <= 0) { MainContact.status = secContact.status; }

                    if (MainContact.BankID <= 0) { MainContact.BankID = secContact.BankID; }
                    if (MainContact.CCardID <= 0) { MainContact.CCardID = secContact.CCardID; }

                    // Text fields count as blank when null or only whitespace.
                    if (MainContact.CarRegistration1 == null || MainContact.CarRegistration1.Trim() == "") { MainContact.CarRegistration1 = secContact.CarRegistration1; }
                    if (MainContact.CarRegistration2 == null || MainContact.CarRegistration2.Trim() == "") { MainContact.CarRegistration2 = secContact.CarRegistration2; }
                    if (MainContact.Comment == null || MainContact.Comment.Trim() == "") { MainContact.Comment = secContact.Comment; }
                    if (MainContact.CompanyName == null || MainContact.CompanyName.Trim() == "") { MainContact.CompanyName = secContact.CompanyName; }
                    if (MainContact.Firstname == null || MainContact.Firstname.Trim() == "") { MainContact.Firstname = secContact.Firstname; }
                    if (MainContact.IDNo == null || MainContact.IDNo.Trim() == "") { MainContact.IDNo = secContact.IDNo; }
                    if (MainContact.Lastname == null || MainContact.Lastname.Trim() == "") { MainContact.Lastname = secContact.Lastname; }
                    if (MainContact.Nickname == null || MainContact.Nickname.Trim() == "") { MainContact.Nickname = secContact.Nickname; }
                    if (MainContact.PassportNo == null || MainContact.PassportNo.Trim() == "") { MainContact.PassportNo = secContact.PassportNo; }
                    if (MainContact.statusComment == null || MainContact.statusComment.Trim() == "") { MainContact.statusComment = secContact.statusComment; }

                    if (MainContact.TelNumberCell == null || MainContact.TelNumberCell.Trim() == "") { MainContact.TelNumberCell = secContact.TelNumberCell; }
                    if (MainContact.FaxNumberHome == null || MainContact.FaxNumberHome.Trim() == "") { MainContact.FaxNumberHome = secContact.FaxNumberHome; }
                    if (MainContact.TelNumberHome == null || MainContact.TelNumberHome.Trim() == "") { MainContact.TelNumberHome = secContact.TelNumberHome; }
                    if (MainContact.FaxNumberWork == null || MainContact.FaxNumberWork.Trim() == "") { MainContact.FaxNumberWork = secContact.FaxNumberWork; }
                    if (MainContact.TelNumberWork == null || MainContact.TelNumberWork.Trim() == "") { MainContact.TelNumberWork = secContact.TelNumberWork; }

                    if (MainContact.AddressHomeAddress == null || MainContact.AddressHomeAddress.Trim() == "") { MainContact.AddressHomeAddress = secContact.AddressHomeAddress; }    //Home Account Add
                    if (MainContact.AddressHomeCity == null || MainContact.AddressHomeCity.Trim() == "") { MainContact.AddressHomeCity = secContact.AddressHomeCity; }        //Home Account City
                    // The getter substitutes the venue default before this test, so the
                    // secondary's country only wins when that default is itself not positive.
                    if (MainContact.AddressHomeCntryID <= 0) { MainContact.AddressHomeCntryID = secContact.AddressHomeCntryID; }                                             //Ref Country ID
                    if (MainContact.AddressHomeCode == null || MainContact.AddressHomeCode.Trim() == "") { MainContact.AddressHomeCode = secContact.AddressHomeCode; }        //Home Acc Code
                    if (MainContact.AddressHomeProv == null || MainContact.AddressHomeProv.Trim() == "") { MainContact.AddressHomeProv = secContact.AddressHomeProv; }        //Home Account Prov
                    if (MainContact.AddressPostalAddress == null || MainContact.AddressPostalAddress.Trim() == "") { MainContact.AddressPostalAddress = secContact.AddressPostalAddress; }    //Postal Account Add
                    if (MainContact.AddressPostalCity == null || MainContact.AddressPostalCity.Trim() == "") { MainContact.AddressPostalCity = secContact.AddressPostalCity; }        //Postal Account City
                    if (MainContact.AddressPostalCntryID <= 0) { MainContact.AddressPostalCntryID = secContact.AddressPostalCntryID; }                                         //Ref Country ID
                    if (MainContact.AddressPostalCode == null || MainContact.AddressPostalCode.Trim() == "") { MainContact.AddressPostalCode = secContact.AddressPostalCode; }        //Postal Account Code
                    if (MainContact.AddressPostalProv == null || MainContact.AddressPostalProv.Trim() == "") { MainContact.AddressPostalProv = secContact.AddressPostalProv; }        //Postal Account Prov
                    if (MainContact.AddressWorkAddress == null || MainContact.AddressWorkAddress.Trim() == "") { MainContact.AddressWorkAddress = secContact.AddressWorkAddress; }    //Work Account Add
                    if (MainContact.AddressWorkCity == null || MainContact.AddressWorkCity.Trim() == "") { MainContact.AddressWorkCity = secContact.AddressWorkCity; }        //Work Account City
                    if (MainContact.AddressWorkCntryID <= 0) { MainContact.AddressWorkCntryID = secContact.AddressWorkCntryID; }                                             //Ref Country ID
                    if (MainContact.AddressWorkCode == null || MainContact.AddressWorkCode.Trim() == "") { MainContact.AddressWorkCode = secContact.AddressWorkCode; }        //Work Account Code
                    if (MainContact.AddressWorkProv == null || MainContact.AddressWorkProv.Trim() == "") { MainContact.AddressWorkProv = secContact.AddressWorkProv; }        //Work Account Prov

                    if (MainContact.EmailAddress == null || MainContact.EmailAddress.Trim() == "") { MainContact.EmailAddress = secContact.EmailAddress; }        //email
                    if (MainContact.ChannelEmailAddress == null || MainContact.ChannelEmailAddress.Trim() == "") { MainContact.ChannelEmailAddress = secContact.ChannelEmailAddress; }        //email
                }
            }
            // Save returns true without writing for contact 1 and false when the main contact has
            // no last name.
            bool result = MainContact.Save(pActiveUserID);
            if (result)
            {
                Tables.UpdateContactIDsAfterMerge(pContactIDs, pMainContactID);
            }
            return result;
        }

        /// <summary>
        /// Lists every Customer except contact 1 and the Out of Service placeholder, ordered by
        /// last name, first name and id, with the linked account's name as company; failures are
        /// rethrown with the same message.
        /// </summary>
        public static System.Collections.Generic.List<Structs.CleanableContacts> GetCleanableContacts()
        {
            string sql;
            int cntResults = 0;
            int accID = -1;
            string CompanyName = "";
            Structs.CleanableContacts CleanContactRes;
            System.Collections.Generic.List<Structs.CleanableContacts> lstCleanableContacts = new System.Collections.Generic.List<Structs.CleanableContacts>();

            try
            {
                sql = "SELECT ContactID,Firstname,Lastname,AccountID FROM " + SdlCache.GetSharedTableName("SdContacts") +
                    " WHERE ContactTypeID=" + ((int)Enums.ContactTypeConsts.Customer).ToString() +
                    " AND Lastname != 'Out of Service' AND ContactID != " + 1.ToString() + 
                    " ORDER BY Lastname,Firstname,ContactID";

                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            CleanContactRes = new Structs.CleanableContacts();
                            CleanContactRes.ContactID = _db.SQLGetId(myReader, 0);
                            CleanContactRes.Firstname = _db.SQLGetString(myReader, 1);
                            CleanContactRes.Lastname = _db.SQLGetString(myReader, 2);
                            CleanContactRes.AccountID = accID = _db.SQLGetId(myReader, 3);

                            CompanyName = "";
                            // The company name comes from a linear scan of SdlCache.Accounts, so
                            // it is empty when the account is not cached.
                            if (accID > 0)
                            {
                                foreach (Structs.AccountsStruct AccountInfo in SdlCache.Accounts)
                                {
                                    if (AccountInfo.mAccountID == accID)
                                    {
                                        CompanyName = AccountInfo.mName;
                                        break;
                                    }
                                }
                            }
                            CleanContactRes.CompanyName = CompanyName.Trim();
                            CleanContactRes.Selected = false;
                            lstCleanableContacts.Add(CleanContactRes);
                            cntResults++;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            return lstCleanableContacts;
        }

        /// <summary>
        /// Same candidate set as GetCleanableContacts, but with ID number, home telephone and a
        /// home address string for spotting duplicates; errors are rethrown with the same message.
        /// </summary>
        public static System.Collections.Generic.List<Structs.MergableContacts> GetMergableContacts()
        {
            string sql;
            int cntResults = 0;
            int contactid = -1;
            int tempcontid = -1;
            string addressStr = "";
            Structs.MergableContacts MergeContactRes;
            System.Collections.Generic.List<Structs.MergableContacts> lstMergableContacts = new System.Collections.Generic.List<Structs.MergableContacts>();

            try
            {
                sql = "SELECT C.ContactID,C.Firstname,C.Lastname,C.IDNo,C.TelNumberHome,C.AddressHomeProv,C.AddressHomeCode,C.AddressHomeAddress FROM " + SdlCache.GetSharedTableName("SdContacts") + " C " +
                    " WHERE ContactTypeID=" + ((int)Enums.ContactTypeConsts.Customer).ToString() +
                    " AND C.Lastname != 'Out of Service' AND C.ContactID != " + 1.ToString() + 
                    " ORDER BY C.Lastname,C.Firstname,C.ContactID";

                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            MergeContactRes = new Structs.MergableContacts();
                            tempcontid = _db.SQLGetId(myReader, 0);
                            // Rows with the same ContactID as the one just read are skipped; the
                            // query yields one row per contact, so this only guards against
                            // consecutive repeats.
                            if (contactid != tempcontid)
                            {
                                contactid = tempcontid;
                                MergeContactRes.ContactID = contactid;
                                MergeContactRes.Firstname = _db.SQLGetString(myReader, 1);
                                MergeContactRes.Lastname = _db.SQLGetString(myReader, 2);
                                MergeContactRes.IDNumber = _db.SQLGetString(myReader, 3);
                                MergeContactRes.TelNumber = _db.SQLGetString(myReader, 4);
                                // Province, code and street are joined with no separator. Example:
                                // "North", "1234", "High St" gives "North1234High St".
                                addressStr = _db.SQLGetString(myReader, 5);
                                addressStr += _db.SQLGetString(myReader, 6);
                                addressStr += _db.SQLGetString(myReader, 7);
                                MergeContactRes.Address = addressStr;

                                MergeContactRes.Selected = false;
                                lstMergableContacts.Add(MergeContactRes);
                                cntResults++;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            return lstMergableContacts;
        }

        /// <summary>
        /// Returns Customers that have no account, are not the main contact of any reservation and
        /// are not referenced by any account, again excluding contact 1 and the placeholder.
        /// </summary>
        public static System.Collections.Generic.List<Structs.MergableContacts> GetDeletableContacts()
        {
            string sql;
            int cntResults = 0;
            int contactid = -1;
            int tempcontid = -1;
            string addressStr = "";
            Structs.MergableContacts MergeContactRes;
            System.Collections.Generic.List<Structs.MergableContacts> lstMergableContacts = new System.Collections.Generic.List<Structs.MergableContacts>();

            try
            {
                sql = "SELECT " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID," + SdlCache.GetSharedTableName("SdContacts") + ".Firstname," + SdlCache.GetSharedTableName("SdContacts") + ".Lastname," + SdlCache.GetSharedTableName("SdContacts") + ".IDNo," + SdlCache.GetSharedTableName("SdContacts") + ".TelNumberHome," + SdlCache.GetSharedTableName("SdContacts") + ".AddressHomeProv," + SdlCache.GetSharedTableName("SdContacts") + ".AddressHomeCode," + SdlCache.GetSharedTableName("SdContacts") + ".AddressHomeAddress FROM " + SdlCache.GetSharedTableName("SdContacts") +
                       " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".AccountID IS NULL AND NOT EXISTS(SELECT ContactID FROM SdReservations WHERE ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID) AND NOT EXISTS(SELECT ContactID FROM  " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID) AND ContactTypeID=" + ((int)Enums.ContactTypeConsts.Customer).ToString() +
                       " AND " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname != 'Out of Service' AND " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID != " + 1.ToString() + 
                    " ORDER BY " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname," + SdlCache.GetSharedTableName("SdContacts") + ".Firstname," + SdlCache.GetSharedTableName("SdContacts") + ".ContactID";

                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            // Mapped exactly as in GetMergableContacts, including the
                            // consecutive-id check and the unseparated address string.
                            MergeContactRes = new Structs.MergableContacts();
                            tempcontid = _db.SQLGetId(myReader, 0);
                            if (contactid != tempcontid)
                            {
                                contactid = tempcontid;
                                MergeContactRes.ContactID = contactid;
                                MergeContactRes.Firstname = _db.SQLGetString(myReader, 1);
                                MergeContactRes.Lastname = _db.SQLGetString(myReader, 2);
                                MergeContactRes.IDNumber = _db.SQLGetString(myReader, 3);
                                MergeContactRes.TelNumber = _db.SQLGetString(myReader, 4);
                                addressStr = _db.SQLGetString(myReader, 5);
                                addressStr += _db.SQLGetString(myReader, 6);
                                addressStr += _db.SQLGetString(myReader, 7);
                                MergeContactRes.Address = addressStr;

                                MergeContactRes.Selected = false;
                                lstMergableContacts.Add(MergeContactRes);
                                cntResults++;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            return lstMergableContacts;
        }

        /// <summary>
        /// Finds an id with SearchGuest and loads it; with no match the result is a reset contact
        /// with ContactID -1.
        /// </summary>
        public static SdlContact GetSearchGuest(int pCRSContactID, string pName, string pSurname, string pEmail = "")
        {
            SdlContact lvContact = new SdlContact();
            int contactID = SearchGuest(pCRSContactID, pName, pSurname, pEmail);
            if (contactID > 0)
            {
                lvContact.Load(contactID);
            }
            return lvContact;
        }

        /// <summary>
        /// Returns the ContactID for a CRS id, or else for an active Customer with matching email,
        /// first and last name and no CRS id; -1 when neither matches.
        /// </summary>
        public static int SearchGuest(int pCRSContactID, string pName, string pSurname, string pEmail = "")
        {            
            int contactID = -1;
            object result;
            string sql;
            using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
            {
                if (pCRSContactID > 0)
                {
                    sql = "SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE CRSContactID=" + pCRSContactID.ToString();
                    _db.CreateCommand(sql);
                    result = _db.ExecuteScalar();
                    if (result != null && result != DBNull.Value)
                    {
                        contactID = (int)result;
                    }
                }
                // The name and email match only runs when all three values are present and the CRS
                // lookup found nothing.
                if (contactID <= 0 && !string.IsNullOrEmpty(pEmail) && !string.IsNullOrEmpty(pName) && !string.IsNullOrEmpty(pSurname))
                {
                    // Unlike GuestExists, this requires CRSContactID IS NULL and ignores
                    // ChannelEmailAddress.
                    sql = "SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE CRSContactID IS NULL AND EmailAddress='" + SQLEscape(pEmail) + "' " +
                                            "AND Firstname='" + SQLEscape(pName) + "' " +
                                            "AND Lastname='" + SQLEscape(pSurname) + "' " +
                                            "AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND " +
                                            " ContactTypeID = " + ((int)Enums.ContactTypeConsts.Customer).ToString();
                    _db.CreateCommand(sql);
                    result = _db.ExecuteScalar();
                    if (result != null && result != DBNull.Value)
                    {
                        contactID = (int)result;
                    }
                }
            }
            return contactID;
        }
        #endregion

        /// <summary>
        /// Resets first, so a failed load leaves a new-contact object; returns true when at least
        /// one row matched the web GUID.
        /// </summary>
        public virtual bool Load(System.Guid pWebGUID)
        {
            InitNew();
            if (System.Guid.Equals(pWebGUID, System.Guid.Empty))
            {
                return false;
            }
            if (doLoad("WHERE WebGUIDno='" + pWebGUID.ToString() + "'").Count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resets first; non-positive ids return false without a query.
        /// </summary>
        public virtual bool Load(int pContID)
        {
            InitNew();
            if (pContID <= 0)
            {
                return false;
            }
            if (doLoad("WHERE ContactID=" + pContID.ToString()).Count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// pWhere is appended as-is after the table name, so it must start with WHERE and may carry
        /// an ORDER BY. Returns one clone per row, while this object ends up holding the last row's
        /// values.
        /// </summary>
        public virtual List<SdlContact> Load(string pWhere)
        {
            InitNew();
            if (string.IsNullOrEmpty(pWhere))
            {
                return new List<SdlContact>();
            }
            return doLoad(pWhere);
        }

        /// <summary>
        /// Builds one SELECT whose column order fixes every reader ordinal below, so adding or
        /// moving a column means renumbering the reads. Each row is copied into this object, gets
        /// checkContactInfo, and a memberwise clone is added to the results. Errors are logged and
        /// rethrown with the WHERE text.
        /// </summary>
        private List<SdlContact> doLoad(string pWhere)
        {
            if (string.IsNullOrEmpty(pWhere))
            {
                return new List<SdlContact>();
            }
            string sql;
            string contsTableName = SdlCache.GetSharedTableName("SdContacts");
            string acctsTableName = SdlCache.GetSharedTableName("SdAccounts");
            List<SdlContact> results = new List<SdlContact>();
            try
            {
                // Company name, reservation count and the two country names come from subqueries,
                // not stored columns. Reading ordinal 29 as ImageID relies on
                // SdlCache.GetFieldName contributing exactly one column at that position.
                sql = "SELECT ContactID,ContactTypeID,CountryID,MarketCategoryID,CCardID,BankID,TitleID,Birthdate,Lastname,Firstname," +
                        "Nickname,IDNo,PassportNo,CarRegistration1,CarRegistration2,Comment,ContactFlag,IsMale,RedFlag,VenueID,IsActive," +
                        "DateCreated,AccountID,RelationshipTypeID,ReligionID,EthnicityID,AnniversaryDate,StatusID,StatusComment" + SdlCache.GetFieldName(",ImageID") + "," +
                        "Second_LanguageID,LanguageID,(SELECT Name FROM " + acctsTableName + " WHERE " + acctsTableName + ".AccountID = " + contsTableName + ".AccountID AND " +
                        contsTableName + ".AccountID IS NOT NULL) AS CompanyName ,WebGUIDno,TelNumberCell,TelNumberHome," +
                        "TelNumberWork,FaxNumberHome,FaxNumberWork,AddressHomeAddress,AddressHomeProv,AddressHomeCode,AddressHomeCity,AddressHomeCntryID,AddressPostalAddress,AddressPostalProv,AddressPostalCode," +
                        "AddressPostalCity,AddressPostalCntryID,AddressWorkAddress,AddressWorkProv,AddressWorkCode,AddressWorkCity,AddressWorkCntryID,ContactText1ID,ContactText2ID," +
                        "IsCRSContact,CCardTypeID,CCardNumber,CCardHolderName,CCardCVVCode,CCardExpMonth,CCardExpYear,BankAccountTypeID,BankName,BankBranchName,BankBranchCode,BankAccountHolder,BankAccountNumber,BankSwiftCode,EmailAddress,BlockFromPOS,CRSContactID," +
                        "(SELECT COUNT(*) FROM SxReservationContacts WITH (NOLOCK) WHERE SxReservationContacts.ContactID =" + contsTableName + ".ContactID AND " +
                        "SxReservationContacts.ReservationID IN (SELECT ReservationID FROM SdReservations WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND NoShow=" + DatabaseHandler.SQLBoolean(false) + ")) AS ReservationsCount," +
                        "(SELECT Name FROM " + SdlCache.GetSharedTableName("SlCountries") + " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SlCountries") + ".CountryID=" + contsTableName + ".AddressHomeCntryID AND " +
                        contsTableName + ".AddressHomeCntryID IS NOT NULL),(SELECT Name FROM " + SdlCache.GetSharedTableName("SlCountries") + " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SlCountries") + ".CountryID=" + contsTableName + ".AddressPostalCntryID AND " + 
                        contsTableName + ".AddressPostalCntryID	 IS NOT NULL),ResidentialStatus,PersonalAuth,GPSLatitude,GPSLongitude,GuestConsent,BuyerLPONumber,BuyerTPIN,BuyerRegName,BuyerTaxAccName,BuyerAddress,ChannelEmailAddress FROM " + contsTableName + " WITH (NOLOCK) " + pWhere;

                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            // Fields are written directly, bypassing the lazy getters, so stored
                            // values load unchanged.
                            mContactID = _db.SQLGetId(myReader, 0);
                            mContactTypeID = _db.SQLGetId(myReader, 1);
                            mContactType = null;
                            mCountryID = _db.SQLGetId(myReader, 2);
                            mMarketCategoryID = _db.SQLGetId(myReader, 3);
                            mCCardID = _db.SQLGetId(myReader, 4);
                            mBankID = _db.SQLGetId(myReader, 5);
                            mTitleID = _db.SQLGetId(myReader, 6);
                            // A NULL birthdate sets the known flag false and puts the current time
                            // in the date.
                            mBirthDateKnown = myReader.IsDBNull(7) ? false : true;
                            mBirthdate = mBirthDateKnown ? myReader.GetDateTime(7) : DateTime.Now;                            
                            mLastname = myReader.IsDBNull(8) ? "" : myReader.GetString(8);
                            mFirstname = myReader.IsDBNull(9) ? "" : myReader.GetString(9);
                            mNickname = myReader.IsDBNull(10) ? "" : myReader.GetString(10);
                            mIDNo = myReader.IsDBNull(11) ? "" : myReader.GetString(11);
                            mPassportNo = myReader.IsDBNull(12) ? "" : myReader.GetString(12);
                            mCarRegistration1 = myReader.IsDBNull(13) ? "" : myReader.GetString(13);
                            mCarRegistration2 = myReader.IsDBNull(14) ? "" : myReader.GetString(14);
                            mComment = myReader.IsDBNull(15) ? "" : myReader.GetString(15);
                            mContactFlag = myReader.IsDBNull(16) ? (byte)0 : myReader.GetByte(16);
                            // Read with GetBoolean without a NULL check, as are RedFlag, IsActive,
                            // BlockFromPOS and GuestConsent.
                            mIsMale = myReader.GetBoolean(17);
                            mRedFlag = myReader.GetBoolean(18);
                            mVenueID = _db.SQLGetId(myReader, 19);
                            mIsActive = myReader.GetBoolean(20);
                            mDateCreated = myReader.GetDateTime(21);
                            mAccountID = _db.SQLGetId(myReader, 22);
                            mRelationshipTypeID = _db.SQLGetId(myReader, 23);
                            mReligionID = _db.SQLGetId(myReader, 24);
                            mEthnicityID = _db.SQLGetId(myReader, 25);
                            mAnniversaryKnown = myReader.IsDBNull(26) ? false : true;
                            mAnniversary = mAnniversaryKnown ? myReader.GetDateTime(26) : System.Data.SqlTypes.SqlDateTime.MinValue.Value;
                            mStatusID = _db.SQLGetId(myReader, 27);
                            mStatusComment = myReader.IsDBNull(28) ? "" : myReader.GetString(28);
                            mImageID = _db.SQLGetId(myReader, 29);
                            mSecondLanguageID = _db.SQLGetId(myReader, 30);
                            mLanguageID = _db.SQLGetId(myReader, 31);
                            mCompanyName = myReader.IsDBNull(32) ? "" : myReader.GetString(32);
                            mWebGUID = myReader.IsDBNull(33) ? Guid.Empty : myReader.GetGuid(33);
                            mTelNumberCell = myReader.IsDBNull(34) ? "" : myReader.GetString(34);
                            mTelNumberHome = myReader.IsDBNull(35) ? "" : myReader.GetString(35);
                            mTelNumberWork = myReader.IsDBNull(36) ? "" : myReader.GetString(36);
                            mFaxNumberHome = myReader.IsDBNull(37) ? "" : myReader.GetString(37);
                            mFaxNumberWork = myReader.IsDBNull(38) ? "" : myReader.GetString(38);
                            mAddressHomeAddress = myReader.IsDBNull(39) ? "" : myReader.GetString(39);
                            mAddressHomeProv = myReader.IsDBNull(40) ? "" : myReader.GetString(40);
                            mAddressHomeCode = myReader.IsDBNull(41) ? "" : myReader.GetString(41);
                            mAddressHomeCity = myReader.IsDBNull(42) ? "" : myReader.GetString(42);
                            // A NULL country id loads as 223 rather than -1, so the getter's venue
                            // default does not apply to loaded contacts.
                            mAddressHomeCntryID = myReader.IsDBNull(43) ? 223 : myReader.GetInt32(43);
                            mAddressPostalAddress = myReader.IsDBNull(44) ? "" : myReader.GetString(44);
                            mAddressPostalProv = myReader.IsDBNull(45) ? "" : myReader.GetString(45);
                            mAddressPostalCode = myReader.IsDBNull(46) ? "" : myReader.GetString(46);
                            mAddressPostalCity = myReader.IsDBNull(47) ? "" : myReader.GetString(47);
                            mAddressPostalCntryID = myReader.IsDBNull(48) ? 223 : myReader.GetInt32(48);
                            mAddressWorkAddress = myReader.IsDBNull(49) ? "" : myReader.GetString(49);
                            mAddressWorkProv = myReader.IsDBNull(50) ? "" : myReader.GetString(50);
                            mAddressWorkCode = myReader.IsDBNull(51) ? "" : myReader.GetString(51);
                            mAddressWorkCity = myReader.IsDBNull(52) ? "" : myReader.GetString(52);
                            mAddressWorkCntryID = myReader.IsDBNull(53) ? 223 : myReader.GetInt32(53);
                            mContactText1ID = _db.SQLGetId(myReader, 54);
                            mContactText2ID = _db.SQLGetId(myReader, 55);
                            IsCRSContact = myReader.IsDBNull(56) ? false : myReader.GetBoolean(56);
                            mCCardTypeID = _db.SQLGetId(myReader, 57);
                            // Card fields are only overwritten when the column is not NULL.
                            // InitNew clears them before a load, but in a multi-row load a NULL in
                            // one row keeps the previous row's value.
                            if (!myReader.IsDBNull(58))
                            {
                                mCCardNumber = myReader.GetString(58);
                            }
                            if (!myReader.IsDBNull(59))
                            {
                                mCCardHolderName = myReader.GetString(59);
                            }
                            if (!myReader.IsDBNull(60))
                            {
                                mCCardCVVCode = myReader.GetString(60);
                            }
                            if (!myReader.IsDBNull(61))
                            {
                                // GetByte and GetInt16 fix the expected column types for month and
                                // year.
                                mCCardExpMonth = myReader.GetByte(61);
                            }
                            if (!myReader.IsDBNull(62))
                            {
                                mCCardExpYear = myReader.GetInt16(62);
                            }
                            mBankAccountTypeID = _db.SQLGetId(myReader, 63);
                            mBankName = _db.SQLGetString(myReader, 64);
                            mBankBranchName = _db.SQLGetString(myReader, 65);
                            mBankBranchCode = _db.SQLGetString(myReader, 66);
                            mBankAccountHolder = _db.SQLGetString(myReader, 67);
                            mBankAccountNumber = _db.SQLGetString(myReader, 68);
                            mBankSwiftCode = _db.SQLGetString(myReader, 69);
                            mEmailAddress = _db.SQLGetString(myReader, 70);
                            BlockFromPOS = myReader.GetBoolean(71);
                            mCRSContactID = _db.SQLGetId(myReader, 72);
                            // The reservation count goes through SQLGetId like an id.
                            mContactReservationCount = _db.SQLGetId(myReader, 73);
                            mAddressHomeCntry = _db.SQLGetString(myReader, 74);
                            mAddressPostalCntry = _db.SQLGetString(myReader, 75);
                            // Keeps NULL as null so unknown residential status stays distinct from
                            // no.
                            mResidentialStatus = myReader.IsDBNull(76) ? null : myReader.GetBoolean(76);
                            mPersonalAuth = myReader.IsDBNull(77) ? false : _db.SQLGetBoolean(myReader, 77);
                            this.mGPSLatitude = SBase.Utils.SQLGetDouble(myReader[78]);
                            this.mGPSLongitude = SBase.Utils.SQLGetDouble(myReader[79]);
                            this.mGuestConsent = myReader.GetBoolean(80);
                            #region Guest Buyer Information
                            BuyerLPONumber = myReader.IsDBNull(81) ? "" : myReader.GetString(81);
                            BuyerTPIN = myReader.IsDBNull(82) ? "" : myReader.GetString(82);
                            BuyerRegName = myReader.IsDBNull(83) ? "" : myReader.GetString(83);
                            BuyerTaxAccName = myReader.IsDBNull(84) ? "" : myReader.GetString(84);
                            BuyerAddress = myReader.IsDBNull(85) ? "" : myReader.GetString(85);
                            this.mChannelEmailAddress = myReader.IsDBNull(86) ? "" : myReader.GetString(86);

                            #endregion Guest Buyer Information
                            // Runs before cloning so each clone carries the borrowed account
                            // numbers.
                            checkContactInfo();
                            // A shallow copy: the clone shares any reference fields, but
                            // mContactType is null at this point.
                            SdlContact lvContact = (SdlContact)this.MemberwiseClone();
                            results.Add(lvContact);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.SdlException);
                throw new System.Exception("SdlContact : Error in Contacts table, could not load Contact (" + pWhere.ToString() + ")'s details...", e);
            }
            return results;
        }

        /// <summary>
        /// Returns false when no row matches; reads RedFlag without loading the whole contact.
        /// </summary>
        public static bool IsRedFlag(int pContactID)
        {
            string sql;
            bool result = false;

            sql = "SELECT RedFlag FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID=" + pContactID.ToString();

            using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
            {
                _db.CreateCommand(sql);
                using (DbDataReader myReader = _db.ExecuteReader())
                {
                    if (myReader.Read())
                    {
                        result = myReader.GetBoolean(0);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the enforcement checks and returns the localised message from SdlResources, or an
        /// empty string when all pass.
        /// </summary>
        public string CheckEnforcedFieldsText()
        {
            string result = "";
            this.CheckEnforcedFields(out result);
            if (result != "")
            {
                result = SBase.SdlResources.getValue(result);
            }
            return result;
        }

        /// <summary>
        /// Returns false with the resource key of the first failed rule, in the order shown; last
        /// name is required everywhere, the other rules only when the active venue enforces them.
        /// Example: venue enforces email, last name set, email empty: pMessage becomes
        /// strErrEmailAdd.
        /// </summary>
        public bool CheckEnforcedFields(out string pMessage)
        {
            pMessage = "";

            if ((SdlCache.ActiveVenue.EnforceFname) && (Firstname == ""))
            {
                pMessage = "strErrFirstName";
                return false;
            }
            if (Lastname == "")
            {
                pMessage = "strErrLastName";
                return false;
            }
            if ((SdlCache.ActiveVenue.EnforceTelNo) && (TelNumberWork == ""))
            {
                pMessage = "strErrTelNo";
                return false;
            }
            if ((SdlCache.ActiveVenue.EnforceFax) && (FaxNumberWork == ""))
            {
                pMessage = "strErrFaxNo";
                return false;
            }
            if ((SdlCache.ActiveVenue.EnforceMobile) && (TelNumberCell == ""))
            {
                pMessage = "strErrMobileNo";
                return false;
            }
            if ((SdlCache.ActiveVenue.EnforceEmail) && (EmailAddress == ""))
            {
                pMessage = "strErrEmailAdd";
                return false;
            }
            if ((SdlCache.ActiveVenue.EnforceNationality) && (CountryID <= 0))
            {
                pMessage = "strErrNationality";
                return false;
            }
            // Province is checked on the postal address, and null counts as missing here.
            if ((SdlCache.ActiveVenue.EnforceProvinceState) && (string.IsNullOrEmpty(AddressPostalProv)))
            {
                pMessage = "strErrProvince";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes this contact with a parameterised INSERT for ids of zero or less (allocating a
        /// new id first) or an UPDATE otherwise, logging field changes after a successful update.
        /// Returns true for contact 1 without writing, false for an empty last name, and otherwise
        /// whether a row was affected; exceptions are logged and rethrown.
        /// </summary>
        public bool Save(int pActiveUserID)
        {
            if (mContactID == 1) //don't save unknown contact
            {
                return true;
            }
            if (string.IsNullOrEmpty(mLastname))
            {
                return false;
            }
            bool isNew = false;
            bool result = false;
            string sql;
            SdlContact vOldContact = new SdlContact();
            SdlContactType contactType = this.ContactType;
            try
            {
                // Runs before the write so blank work numbers borrowed from the account are
                // stored.
                checkContactInfo();
                if (mContactID <= 0)
                {
                    // The new id is set on the object before the INSERT runs, and the INSERT
                    // supplies it explicitly as @ContactID.
                    mContactID = SdlSequence.GetNextValue("SdContacts");
                    isNew = true;
                    sql = "INSERT INTO " + SdlCache.GetSharedTableName("SdContacts") + " ( ContactTypeID,CountryID,MarketCategoryID,CCardID,BankID,TitleID,ContactFlag,Birthdate,Lastname,Firstname," +
                        "Nickname,IDNo,PassportNo,CarRegistration1,CarRegistration2,Comment,IsMale,RedFlag,VenueID,IsCRSContact,IsActive,AccountID,RelationshipTypeID,ReligionID,StatusID,StatusComment," +
                        "EthnicityID,AnniversaryDate" + SdlCache.GetFieldName(",ImageID") + ",Second_LanguageID,LanguageID,CompanyName,WebGUIDno,TelNumberCell,TelNumberHome,TelNumberWork,FaxNumberHome,FaxNumberWork," +
                        "AddressHomeAddress,AddressHomeProv,AddressHomeCode,AddressHomeCity,AddressHomeCntryID,AddressPostalAddress,AddressPostalProv,AddressPostalCode,AddressPostalCity," +
                        "AddressPostalCntryID,AddressWorkAddress,AddressWorkProv,AddressWorkCode,AddressWorkCity,AddressWorkCntryID,ContactText1ID,ContactText2ID,DateCreated,CCardTypeID,CCardNumber," +
                        "CCardHolderName,CCardCVVCode,CCardExpMonth,CCardExpYear,BankAccountTypeID,BankName,BankBranchName,BankBranchCode,BankAccountHolder,BankAccountNumber,BankSwiftCode,EmailAddress,ContactID," +
                        "BlockFromPOS,CRSContactID,ResidentialStatus,PersonalAuth,GPSLatitude,GPSLongitude,GuestConsent,BuyerLPONumber,BuyerTPIN,BuyerRegName,BuyerTaxAccName,BuyerAddress,ChannelEmailAddress" +
                        ") VALUES ( @ContactTypeID,@CountryID,@MarketCategoryID,@CCardID,@BankID,@TitleID,@ContactFlag,@Birthdate,@Lastname,@Firstname,@Nickname,@IDNo,@PassportNo,@CarRegistration1,@CarRegistration2,@Comment,@IsMale,@RedFlag,@VenueID,@IsCRSContact,@IsActive,@AccountID,@RelationshipTypeID,@ReligionID,@StatusID,@StatusComment,@EthnicityID,@AnniversaryDate,@ImageID,@Second_LanguageID,@LanguageID,@CompanyName,@WebGUIDno,@TelNumberCell,@TelNumberHome,@TelNumberWork,@FaxNumberHome,@FaxNumberWork," +
                        "@AddressHomeAddress,@AddressHomeProv,@AddressHomeCode,@AddressHomeCity,@AddressHomeCntryID,@AddressPostalAddress,@AddressPostalProv,@AddressPostalCode,@AddressPostalCity," +
                        "@AddressPostalCntryID,@AddressWorkAddress,@AddressWorkProv,@AddressWorkCode,@AddressWorkCity,@AddressWorkCntryID,@ContactText1ID,@ContactText2ID,@DateCreated,@CCardTypeID,@CCardNumber," +
                        "@CCardHolderName,@CCardCVVCode,@CCardExpMonth,@CCardExpYear,@BankAccountTypeID,@BankName,@BankBranchName,@BankBranchCode,@BankAccountHolder,@BankAccountNumber,@BankSwiftCode,@EmailAddress,@ContactID,@BlockFromPOS,@CRSContactID,@ResidentialStatus,@PersonalAuth,@GPSLatitude,@GPSLongitude,@GuestConsent,@BuyerLPONumber,@BuyerTPIN,@BuyerRegName,@BuyerTaxAccName,@BuyerAddress,@ChannelEmailAddress)";
                }
                else
                {
                    // The pre-update copy is read for doActivityLogs; a load failure is only
                    // logged, leaving a copy with ContactID -1, so no change activity is written.
                    try
                    {
                        vOldContact.Load(mContactID);
                    }
                    catch (Exception ex)
                    {
                        SBase.Utils.WriteLog(ex, SBase.Utils.LogType.SdlException);
                    }
                    // The UPDATE never touches DateCreated, matching @DateCreated being added only
                    // for inserts.
                    sql = "UPDATE " + SdlCache.GetSharedTableName("SdContacts") + " SET ContactTypeID=@ContactTypeID,CountryID=@CountryID," +
                        "MarketCategoryID=@MarketCategoryID,CCardID=@CCardID,BankID=@BankID,TitleID=@TitleID,ContactFlag=@ContactFlag,Birthdate=@Birthdate," +
                        "Lastname=@Lastname,Firstname=@Firstname,Nickname=@Nickname,IDNo=@IDNo,PassportNo=@PassportNo,CarRegistration1=@CarRegistration1," +
                        "CarRegistration2=@CarRegistration2,Comment=@Comment,IsMale=@IsMale,RedFlag=@RedFlag,VenueID=@VenueID,IsCRSContact=@IsCRSContact,IsActive=@IsActive,AccountID=@AccountID," +
                        "RelationshipTypeID=@RelationshipTypeID,ReligionID=@ReligionID,StatusID=@StatusID,StatusComment=@StatusComment,EthnicityID=@EthnicityID,AnniversaryDate=@AnniversaryDate" + SdlCache.GetFieldName(",ImageID") + "=@ImageID," +
                        "Second_LanguageID=@Second_LanguageID,LanguageID=@LanguageID,CompanyName=@CompanyName,WebGUIDno=@WebGUIDno,TelNumberCell=@TelNumberCell,TelNumberHome=@TelNumberHome,TelNumberWork=@TelNumberWork," +
                        "FaxNumberHome=@FaxNumberHome,FaxNumberWork=@FaxNumberWork,AddressHomeAddress=@AddressHomeAddress,AddressHomeProv=@AddressHomeProv," +
                        "AddressHomeCode=@AddressHomeCode,AddressHomeCity=@AddressHomeCity,AddressHomeCntryID=@AddressHomeCntryID,AddressPostalAddress=@AddressPostalAddress,AddressPostalProv=@AddressPostalProv,AddressPostalCode=@AddressPostalCode," +
                        "AddressPostalCity=@AddressPostalCity,AddressPostalCntryID=@AddressPostalCntryID,AddressWorkAddress=@AddressWorkAddress,AddressWorkProv=@AddressWorkProv,AddressWorkCode=@AddressWorkCode,AddressWorkCity=@AddressWorkCity," +
                        "AddressWorkCntryID=@AddressWorkCntryID,ContactText1ID=@ContactText1ID,ContactText2ID=@ContactText2ID,CCardTypeID=@CCardTypeID,CCardNumber=@CCardNumber,CCardHolderName=@CCardHolderName,CCardCVVCode=@CCardCVVCode," +
                        "CCardExpMonth=@CCardExpMonth,CCardExpYear=@CCardExpYear,BankAccountTypeID=@BankAccountTypeID,BankName=@BankName,BankBranchName=@BankBranchName,BankBranchCode=@BankBranchCode,BankAccountHolder=@BankAccountHolder,BankAccountNumber=@BankAccountNumber," +
                        "BankSwiftCode=@BankSwiftCode,EmailAddress=@EmailAddress,BlockFromPOS=@BlockFromPOS,CRSContactID=@CRSContactID,ResidentialStatus=@ResidentialStatus,PersonalAuth=@PersonalAuth,GPSLatitude=@GPSLatitude,GPSLongitude=@GPSLongitude,GuestConsent=@GuestConsent,BuyerLPONumber=@BuyerLPONumber,BuyerTPIN=@BuyerTPIN,BuyerRegName=@BuyerRegName,BuyerTaxAccName=@BuyerTaxAccName,BuyerAddress=@BuyerAddress,ChannelEmailAddress=@ChannelEmailAddress WHERE ContactID = @ContactID";
                }
                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    _db.AddParameter("@ContactTypeID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.ContactTypeID), ParameterDirection.Input);
                    _db.AddParameter("@CountryID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.CountryID), ParameterDirection.Input);
                    _db.AddParameter("@MarketCategoryID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.MarketCategoryID), ParameterDirection.Input);
                    _db.AddParameter("@CCardID", DbType.Int32, SBase.Utils.SQLSetIdParm(CCardID), ParameterDirection.Input);
                    _db.AddParameter("@BankID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.BankID), ParameterDirection.Input);
                    _db.AddParameter("@TitleID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.TitleID), ParameterDirection.Input);
                    _db.AddParameter("@ContactFlag", DbType.Byte, this.ContactFlag, ParameterDirection.Input);
                    // The date is sent only when marked known; otherwise the column is set to
                    // NULL.
                    if (birthDateKnown)
                    {
                        _db.AddParameter("@Birthdate", DbType.DateTime, this.Birthdate, ParameterDirection.Input);
                    }
                    else
                    {
                        _db.AddParameter("@Birthdate", DbType.DateTime, System.DBNull.Value, ParameterDirection.Input);
                    }
                    _db.AddParameter("@Lastname", DbType.String, Tables.SQLStringParm("SdContacts", "Lastname", this.Lastname, false), ParameterDirection.Input);
                    _db.AddParameter("@Firstname", DbType.String, Tables.SQLStringParm("SdContacts", "Firstname", this.Firstname, false), ParameterDirection.Input);
                    _db.AddParameter("@Nickname", DbType.String, Tables.SQLStringParm("SdContacts", "Nickname", this.Nickname, true), ParameterDirection.Input);
                    _db.AddParameter("@IDNo", DbType.String, Tables.SQLStringParm("SdContacts", "IDNo", this.IDNo, true), ParameterDirection.Input);
                    _db.AddParameter("@PassportNo", DbType.String, Tables.SQLStringParm("SdContacts", "PassportNo", this.PassportNo, true), ParameterDirection.Input);
                    _db.AddParameter("@CarRegistration1", DbType.String, Tables.SQLStringParm("SdContacts", "CarRegistration1", this.CarRegistration1, true), ParameterDirection.Input);
                    _db.AddParameter("@CarRegistration2", DbType.String, Tables.SQLStringParm("SdContacts", "CarRegistration2", this.CarRegistration2, true), ParameterDirection.Input);
                    _db.AddParameter("@Comment", DbType.String, Tables.SQLStringParm("SdContacts", "Comment", this.Comment, true), ParameterDirection.Input);
                    _db.AddParameter("@IsMale", DbType.Boolean, this.IsMale, ParameterDirection.Input);
                    _db.AddParameter("@RedFlag", DbType.Boolean, this.RedFlag, ParameterDirection.Input);
                    // The VenueID, TitleID and country getters may fill defaults from the active
                    // venue at this point.
                    _db.AddParameter("@VenueID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.VenueID), ParameterDirection.Input);
                    _db.AddParameter("@IsCRSContact", DbType.Boolean, this.IsCRSContact, ParameterDirection.Input);
                    _db.AddParameter("@IsActive", DbType.Boolean, this.IsActive, ParameterDirection.Input);
                    _db.AddParameter("@AccountID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.accountID), ParameterDirection.Input);
                    _db.AddParameter("@RelationshipTypeID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.relationshipTypeID), ParameterDirection.Input);
                    _db.AddParameter("@ReligionID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.religion), ParameterDirection.Input);
                    _db.AddParameter("@StatusID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.status), ParameterDirection.Input);
                    _db.AddParameter("@StatusComment", DbType.String, Tables.SQLStringParm("SdContacts", "StatusComment", this.statusComment, true), ParameterDirection.Input);
                    _db.AddParameter("@EthnicityID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.ethnicity), ParameterDirection.Input);
                    if (anniversaryKnown)
                    {
                        _db.AddParameter("@AnniversaryDate", DbType.DateTime, this.anniversary, ParameterDirection.Input);
                    }
                    else
                    {
                        _db.AddParameter("@AnniversaryDate", DbType.DateTime, System.DBNull.Value, ParameterDirection.Input);
                    }
                    _db.AddParameter("@ImageID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.ImageID), ParameterDirection.Input);
                    _db.AddParameter("@Second_LanguageID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.secondLanguage), ParameterDirection.Input);
                    _db.AddParameter("@LanguageID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.language), ParameterDirection.Input);
                    _db.AddParameter("@CompanyName", DbType.String, Tables.SQLStringParm("SdContacts", "CompanyName", this.CompanyName, true), ParameterDirection.Input);
                    _db.AddParameter("@WebGUIDno", DbType.Guid, this.mWebGUID, ParameterDirection.Input);
                    _db.AddParameter("@TelNumberCell", DbType.String, Tables.SQLStringParm("SdContacts", "TelNumberCell", this.TelNumberCell, true), ParameterDirection.Input);
                    _db.AddParameter("@TelNumberHome", DbType.String, Tables.SQLStringParm("SdContacts", "TelNumberHome", this.TelNumberHome, true), ParameterDirection.Input);
                    _db.AddParameter("@TelNumberWork", DbType.String, Tables.SQLStringParm("SdContacts", "TelNumberWork", this.TelNumberWork, true), ParameterDirection.Input);
                    _db.AddParameter("@FaxNumberHome", DbType.String, Tables.SQLStringParm("SdContacts", "FaxNumberHome", this.FaxNumberHome, true), ParameterDirection.Input);
                    _db.AddParameter("@FaxNumberWork", DbType.String, Tables.SQLStringParm("SdContacts", "FaxNumberWork", this.FaxNumberWork, true), ParameterDirection.Input);
                    _db.AddParameter("@AddressHomeAddress", DbType.String, Tables.SQLStringParm("SdContacts", "AddressHomeAddress", this.AddressHomeAddress, true), ParameterDirection.Input);
                    _db.AddParameter("@AddressHomeProv", DbType.String, Tables.SQLStringParm("SdContacts", "AddressHomeProv", this.AddressHomeProv, true), ParameterDirection.Input);
                    _db.AddParameter("@AddressHomeCode", DbType.String, Tables.SQLStringParm("SdContacts", "AddressHomeCode", this.AddressHomeCode, true), ParameterDirection.Input);
                    _db.AddParameter("@AddressHomeCity", DbType.String, Tables.SQLStringParm("SdContacts", "AddressHomeCity", this.AddressHomeCity, true), ParameterDirection.Input);
                    _db.AddParameter("@AddressHomeCntryID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.AddressHomeCntryID), ParameterDirection.Input);
                    _db.AddParameter("@AddressPostalAddress", DbType.String, Tables.SQLStringParm("SdContacts", "AddressPostalAddress", this.AddressPostalAddress, true), ParameterDirection.Input);
                    _db.AddParameter("@AddressPostalProv", DbType.String, Tables.SQLStringParm("SdContacts", "AddressPostalProv", this.AddressPostalProv, true), ParameterDirection.Input);
                    _db.AddParameter("@AddressPostalCode", DbType.String, Tables.SQLStringParm("SdContacts", "AddressPostalCode", this.AddressPostalCode, true), ParameterDirection.Input);
                    _db.AddParameter("@AddressPostalCity", DbType.String, Tables.SQLStringParm("SdContacts", "AddressPostalCity", this.AddressPostalCity, true), ParameterDirection.Input);
                    _db.AddParameter("@AddressPostalCntryID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.AddressPostalCntryID), ParameterDirection.Input);
                    _db.AddParameter("@AddressWorkAddress", DbType.String, Tables.SQLStringParm("SdContacts", "AddressWorkAddress", this.AddressWorkAddress, true), ParameterDirection.Input);
                    _db.AddParameter("@AddressWorkProv", DbType.String, Tables.SQLStringParm("SdContacts", "AddressWorkProv", this.AddressWorkProv, true), ParameterDirection.Input);
                    _db.AddParameter("@AddressWorkCode", DbType.String, Tables.SQLStringParm("SdContacts", "AddressWorkCode", this.AddressWorkCode, true), ParameterDirection.Input);
                    _db.AddParameter("@AddressWorkCity", DbType.String, Tables.SQLStringParm("SdContacts", "AddressWorkCity", this.AddressWorkCity, true), ParameterDirection.Input);
                    _db.AddParameter("@AddressWorkCntryID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.AddressWorkCntryID), ParameterDirection.Input);
                    _db.AddParameter("@ContactText1ID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.ContactText1ID), ParameterDirection.Input);
                    _db.AddParameter("@ContactText2ID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.ContactText2ID), ParameterDirection.Input);
                    _db.AddParameter("@CCardTypeID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.mCCardTypeID), ParameterDirection.Input);
                    _db.AddParameter("@CCardNumber", DbType.String, Tables.SQLStringParm("SdContacts", "CCardNumber", this.mCCardNumber, true), ParameterDirection.Input);
                    _db.AddParameter("@CCardHolderName", DbType.String, Tables.SQLStringParm("SdContacts", "CCardHolderName", this.mCCardHolderName, true), ParameterDirection.Input);
                    _db.AddParameter("@CCardCVVCode", DbType.String, Tables.SQLStringParm("SdContacts", "CCardCVVCode", this.mCCardCVVCode, true), ParameterDirection.Input);
                    _db.AddParameter("@CCardExpMonth", DbType.Int32, SBase.Utils.SQLSetIdParm(this.mCCardExpMonth), ParameterDirection.Input);
                    _db.AddParameter("@CCardExpYear", DbType.Int32, SBase.Utils.SQLSetIdParm(this.mCCardExpYear), ParameterDirection.Input);
                    _db.AddParameter("@BankAccountTypeID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.mBankAccountTypeID), ParameterDirection.Input);
                    _db.AddParameter("@BankName", DbType.String, Tables.SQLStringParm("SdContacts", "BankName", this.mBankName, true), ParameterDirection.Input);
                    _db.AddParameter("@BankBranchName", DbType.String, Tables.SQLStringParm("SdContacts", "BankBranchName", this.mBankBranchName, true), ParameterDirection.Input);
                    _db.AddParameter("@BankBranchCode", DbType.String, Tables.SQLStringParm("SdContacts", "BankBranchCode", this.mBankBranchCode, true), ParameterDirection.Input);
                    _db.AddParameter("@BankAccountHolder", DbType.String, Tables.SQLStringParm("SdContacts", "BankAccountHolder", this.mBankAccountHolder, true), ParameterDirection.Input);
                    _db.AddParameter("@BankAccountNumber", DbType.String, Tables.SQLStringParm("SdContacts", "BankAccountNumber", this.mBankAccountNumber, true), ParameterDirection.Input);
                    _db.AddParameter("@BankSwiftCode", DbType.String, Tables.SQLStringParm("SdContacts", "BankSwiftCode", this.mBankSwiftCode, true), ParameterDirection.Input);
                    _db.AddParameter("@EmailAddress", DbType.String, Tables.SQLStringParm("SdContacts", "EmailAddress", this.mEmailAddress, true), ParameterDirection.Input);
                    // Only the insert statement has a @DateCreated placeholder, and only the date
                    // part is stored.
                    if (isNew)
                    {
                        _db.AddParameter("@DateCreated", DbType.DateTime, this.DateCreated.Date, ParameterDirection.Input);
                    }
                    _db.AddParameter("@ContactID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.ContactID), ParameterDirection.Input);
                    _db.AddParameter("@BlockFromPOS", DbType.Boolean, this.BlockFromPOS, ParameterDirection.Input);
                    _db.AddParameter("@CRSContactID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.mCRSContactID), ParameterDirection.Input);
                    // Boxing null yields null, which the ?? turns into DBNull.
                    _db.AddParameter("@ResidentialStatus", DbType.Boolean, (object)this.mResidentialStatus ?? System.DBNull.Value, ParameterDirection.Input);
                    _db.AddParameter("@PersonalAuth", DbType.Boolean, this.mPersonalAuth, ParameterDirection.Input);
                    _db.AddParameter("@GPSLatitude", DbType.Double, this.mGPSLatitude, ParameterDirection.Input);
                    _db.AddParameter("@GPSLongitude", DbType.Double, this.mGPSLongitude, ParameterDirection.Input);
                    _db.AddParameter("@GuestConsent", DbType.Boolean, this.mGuestConsent, ParameterDirection.Input);

                    #region Guest Buyer information
                    _db.AddParameter("@BuyerLPONumber", DbType.String, Tables.SQLStringParm("SdContacts", "BuyerLPONumber", this.BuyerLPONumber, true), ParameterDirection.Input);
                    _db.AddParameter("@BuyerTPIN", DbType.String, Tables.SQLStringParm("SdContacts", "BuyerTPIN", this.BuyerTPIN, true), ParameterDirection.Input);
                    _db.AddParameter("@BuyerRegName", DbType.String, Tables.SQLStringParm("SdContacts", "BuyerRegName", this.BuyerRegName, true), ParameterDirection.Input);
                    _db.AddParameter("@BuyerTaxAccName", DbType.String, Tables.SQLStringParm("SdContacts", "BuyerTaxAccName", this.BuyerTaxAccName, true), ParameterDirection.Input);
                    _db.AddParameter("@BuyerAddress", DbType.String, Tables.SQLStringParm("SdContacts", "BuyerAddress", this.BuyerAddress, true), ParameterDirection.Input);
                    _db.AddParameter("@ChannelEmailAddress", DbType.String, Tables.SQLStringParm("SdContacts", "ChannelEmailAddress", this.mChannelEmailAddress, true), ParameterDirection.Input);

                    #endregion Guest Buyer information

                    result = _db.ExecuteNonQuery() > 0;
                    // Change logging runs only for updates that affected a row, after the write.
                    if (!isNew & result)
                    {
                        doActivityLogs(vOldContact, pActiveUserID);
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.SdlException);
                throw new Exception("Error saving SdlContact ID " + mContactID.ToString(), e);
            }
            return result;
        }

        /// <summary>
        /// Compares a pre-save copy with this object field by field and adds one contact activity
        /// for each difference, naming the contact by its new first and last name. Returns early
        /// when the copy was not loaded or there is no user id; errors are logged and not rethrown,
        /// so they never fail a save that has already been written.
        /// </summary>
        private void doActivityLogs(SdlContact pOldContact, int pActiveUserID)
        {
            try
            {
                if (pOldContact.ContactID <= 0 || pActiveUserID <= 0)
                {
                    return;
                }
                if (pOldContact.TitleID != this.TitleID)
                {
                    string oldValue = "";
                    string newValue = "";
                    // Takes only the cached titles whose id is either the old or the new TitleID;
                    // a title id missing from the cache leaves its name empty in the message.
                    List<SdlLookupElement> titleeElements = SdlCache.LuLookupTitles.list.Where(T => T.ID == pOldContact.TitleID || T.ID == this.TitleID).ToList();
                    if (titleeElements != null && titleeElements.Count > 0)
                    {
                        for (int i = 0; i < titleeElements.Count; i++)
                        {
                            if (titleeElements[i].ID == pOldContact.TitleID)
                            {
                                oldValue = titleeElements[i].name;
                            }
                            if (titleeElements[i].ID == this.TitleID)
                            {
                                newValue = titleeElements[i].name;
                            }
                        }
                    }
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") title from " + oldValue + " to " + newValue, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.Firstname != this.Firstname)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") firstname from " + pOldContact.Firstname + " to " + this.Firstname, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.Lastname != this.Lastname)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") lastname from " + pOldContact.Lastname + " to " + this.Lastname, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.TelNumberCell != this.TelNumberCell)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") cell number from " + pOldContact.TelNumberCell + " to " + this.TelNumberCell, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.TelNumberHome != this.TelNumberHome)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") tel no home from " + pOldContact.TelNumberHome + " to " + this.TelNumberHome, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.TelNumberWork != this.TelNumberWork)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") tel no work from " + pOldContact.TelNumberWork + " to " + this.TelNumberWork, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.EmailAddress != this.EmailAddress)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") email from " + pOldContact.EmailAddress + " to " + this.EmailAddress, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.AddressHomeAddress != this.AddressHomeAddress)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") home address from " + pOldContact.AddressHomeAddress + " to " + this.AddressHomeAddress, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.AddressHomeCity != this.AddressHomeCity)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") home address city from " + pOldContact.AddressHomeCity + " to " + this.AddressHomeCity, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                // Country changes are detected through the names doLoad set, so changing only a
                // country id, without reloading, produces no entry.
                if (pOldContact.AddressHomeCntry != this.AddressHomeCntry)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") home address country from " + pOldContact.AddressHomeCntry + " to " + this.AddressHomeCntry, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.AddressHomeProv != this.AddressHomeProv)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") home address province from " + pOldContact.AddressHomeProv + " to " + this.AddressHomeProv, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.AddressHomeCode != this.AddressHomeCode)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") home address code from " + pOldContact.AddressHomeCode + " to " + this.AddressHomeCode, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.AddressWorkAddress != this.AddressWorkAddress)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") work address from " + pOldContact.AddressWorkAddress + " to " + this.AddressWorkAddress, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.AddressWorkCity != this.AddressWorkCity)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") work address city from " + pOldContact.AddressWorkCity + " to " + this.AddressWorkCity, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.AddressWorkCntry != this.AddressWorkCntry)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") work address country from " + pOldContact.AddressWorkCntry + " to " + this.AddressWorkCntry, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.AddressWorkProv != this.AddressWorkProv)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") work address province from " + pOldContact.AddressWorkProv + " to " + this.AddressWorkProv, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.AddressWorkCode != this.AddressWorkCode)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") work address code from " + pOldContact.AddressWorkCode + " to " + this.AddressWorkCode, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.AddressPostalAddress != this.AddressPostalAddress)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") postal address from " + pOldContact.AddressPostalAddress + " to " + this.AddressPostalAddress, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.AddressPostalCity != this.AddressPostalCity)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") postal address city from " + pOldContact.AddressPostalCity + " to " + this.AddressPostalCity, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.AddressPostalCntry != this.AddressPostalCntry)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") postal address country from " + pOldContact.AddressPostalCntry + " to " + this.AddressPostalCntry, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.AddressPostalProv != this.AddressPostalProv)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") postal address province from " + pOldContact.AddressPostalProv + " to " + this.AddressPostalProv, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                if (pOldContact.AddressPostalCode != this.AddressPostalCode)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") postal address code from " + pOldContact.AddressPostalCode + " to " + this.AddressPostalCode, Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
                // Consent is logged in words rather than as true or false.
                if (pOldContact.GuestConsent != this.GuestConsent)
                {
                    SdlActivityLog.AddActivity("User changed contact(" + this.Firstname + " " + this.Lastname + ") Consent from " + (pOldContact.GuestConsent ? "'Given Consent'" : "'Consent not given'") + " to " + (this.GuestConsent ? "'Given Consent'" : "'Consent not given'"), Enums.ActivityCategory.Contact, this.mContactID, pActiveUserID);
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.SdlException);
            }

        }
        #region Group Contact - NationalitySave
        /// <summary>
        /// Sets one contact's CountryID directly; returns true unless the update throws, without
        /// checking whether any row matched.
        /// </summary>
        public static bool UpdateContactNationality(int pContactID, int pCountryID)
        {
            try
            {
                string sql;
                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    sql = "UPDATE " + SdlCache.GetSharedTableName("SdContacts") + " SET CountryID = @CountryID WHERE ContactID = @ContactID";
                    _db.CreateCommand(sql);
                    _db.AddParameter("@CountryID", DbType.Int32, SBase.Utils.SQLSetIdParm(pCountryID), ParameterDirection.Input);
                    _db.AddParameter("@ContactID", DbType.Int32, SBase.Utils.SQLSetIdParm(pContactID), ParameterDirection.Input);
                    _db.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error updating SdlContact nationality " + pCountryID.ToString() + " for ContactID: " + pContactID.ToString(), e);
            }
            return true;
        }

        /// <summary>
        /// Stamps the current time as PreCheckInSent on the contact's link to the reservation, and
        /// logs a reservation activity with the guest's name only when a row was updated; errors
        /// are rethrown wrapped.
        /// </summary>
        public static bool UpdatePreCheckInSentDate(int pContactID, int pReservationID, int pActiveUserID)
        {
            try
            {
                string sql;
                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    sql = "UPDATE SxReservationContacts SET PreCheckInSent = @PreCheckInSent WHERE ContactID = @ContactID AND ReservationID = @ReservationID";
                    _db.CreateCommand(sql);
                    _db.AddParameter("@PreCheckInSent", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                    _db.AddParameter("@ContactID", DbType.Int32, SBase.Utils.SQLSetIdParm(pContactID), ParameterDirection.Input);
                    _db.AddParameter("@ReservationID", DbType.Int32, SBase.Utils.SQLSetIdParm(pReservationID), ParameterDirection.Input);
                    if (_db.ExecuteNonQuery() > 0)
                    {
                        SdlContact ContactInfo = SdlContact.getContact(pContactID);
                        SdlActivityLog.AddActivity("Pre-Checkin sent to " + ContactInfo.Firstname + " " + ContactInfo.Lastname + " for Folio: " + pReservationID.ToString(), Enums.ActivityCategory.Reservation, pReservationID, pActiveUserID);
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error updating PreCheckInSent Date", e);
            }
            return true;
        }

        /// <summary>
        /// Sets the nationality of every contact on any reservation of the group, except contact 1;
        /// returns true unless the update throws.
        /// </summary>
        public static bool UpdateGroupContactNationalities(int pGroupReservationFolio, int pCountryID)
        {
            try
            {
                string sql;
                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    sql = "UPDATE " + SdlCache.GetSharedTableName("SdContacts") + " SET CountryID = @CountryID WHERE ContactID<>" + 1.ToString() + " AND (ContactID IN " +
                        "(SELECT ContactID FROM SxReservationContacts WHERE (ReservationID IN (SELECT ReservationID FROM SdReservations WHERE (Group_ReservationID = @Group_ReservationID)))))";
                    _db.CreateCommand(sql);
                    _db.AddParameter("@CountryID", DbType.Int32, SBase.Utils.SQLSetIdParm(pCountryID), ParameterDirection.Input);
                    _db.AddParameter("@Group_ReservationID", DbType.Int32, SBase.Utils.SQLSetIdParm(pGroupReservationFolio), ParameterDirection.Input);
                    _db.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error updating SdlContact nationality " + pCountryID.ToString() + " for group Folio: " + pGroupReservationFolio.ToString(), e);
            }
            return true;
        }
        #endregion
        #region Pre Check In Guest List
        /// <summary>
        /// Two passes: first collect every (contact, reservation) pair for the given reservations,
        /// then read each contact's name, email and cell and add the room name from its
        /// reservation. Returns an empty list for a null or empty input; errors are rethrown
        /// wrapped.
        /// </summary>
        public static System.Collections.Generic.List<Structs.PreCheckInGuestListStruct> GetPreCheckInContactsList(System.Collections.Generic.List<int> pResIDs)
        {
            System.Collections.Generic.List<Structs.PreCheckInGuestListStruct> results = new System.Collections.Generic.List<Structs.PreCheckInGuestListStruct>();
            System.Collections.Generic.List<Structs.GuestListStruct> Guests = new System.Collections.Generic.List<Structs.GuestListStruct>();
            Structs.GuestListStruct Guest = new Structs.GuestListStruct();
            if (pResIDs == null || pResIDs.Count <= 0)
            {
                return results;
            }
            try
            {
                string sql;
                foreach (int resid in pResIDs)
                {
                    // One connection and query per reservation id.
                    sql = "SELECT ContactID,ReservationID FROM SxReservationContacts WHERE ReservationID=" + resid.ToString();
                    using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                    {
                        _db.CreateCommand(sql);
                        using (DbDataReader myReader = _db.ExecuteReader())
                        {
                            while (myReader.Read())
                            {
                                Guest.ContactID = _db.SQLGetId(myReader, 0);
                                Guest.ReservationID = _db.SQLGetId(myReader, 1);
                                Guests.Add(Guest);
                            }
                        }
                    }
                }
                //for each res get contact info
                if (Guests == null || Guests.Count <= 0)
                {
                    return results;
                }
                Structs.PreCheckInGuestListStruct PreCheckInGuests;
                for (int i = 0; i < Guests.Count; i++)
                {
                    int contid = Guests[i].ContactID;
                    // This query uses the bare SdContacts name rather than
                    // SdlCache.GetSharedTableName.
                    sql = "SELECT ContactID, Firstname, Lastname, EmailAddress, TelNumberCell FROM SdContacts WHERE ContactID =" + contid.ToString();
                    using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                    {
                        _db.CreateCommand(sql);
                        using (DbDataReader myReader = _db.ExecuteReader())
                        {
                            while (myReader.Read())
                            {
                                PreCheckInGuests = new Structs.PreCheckInGuestListStruct();
                                PreCheckInGuests.ContactID = _db.SQLGetId(myReader, 0);
                                PreCheckInGuests.FirstName = _db.SQLGetString(myReader, 1);
                                PreCheckInGuests.LastName = _db.SQLGetString(myReader, 2);
                                PreCheckInGuests.GuestName = _db.SQLGetString(myReader, 1) + " " + _db.SQLGetString(myReader, 2);
                                PreCheckInGuests.Email = _db.SQLGetString(myReader, 3);
                                PreCheckInGuests.Cell = _db.SQLGetString(myReader, 4);
                                PreCheckInGuests.ReservationID = Guests[i].ReservationID;
                                // Loads the whole reservation for each guest to build the room
                                // text as product name, " - ", product description.
                                SdhReservation resinfo = new SdhReservation(Guests[i].ReservationID);
                                PreCheckInGuests.RoomName = SdhProducts.GetProductName(resinfo.ProductID) + " - " + SdhProducts.GetProductDescription(resinfo.ProductID);
                                PreCheckInGuests.DisableEmail = false;
                                PreCheckInGuests.DisableSMS = false;
                                PreCheckInGuests.EmailSelected = false;
                                PreCheckInGuests.SMSSelected = false;
                                results.Add(PreCheckInGuests);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load Pre-Check-In Guest List", e);
            }
            return results;
        }
        #endregion

        /// <summary>
        /// Returns the stored email, or an empty string when the contact is missing or the column
        /// is NULL; errors are rethrown wrapped.
        /// </summary>
        public static string GetContactEmail(int pContactID)
        {
            string sql;
            string result = "";

            try
            {
                sql = "SELECT EmailAddress FROM " + SdlCache.GetSharedTableName("SdContacts") + " Where ContactID = " + pContactID.ToString();

                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            result = myReader.IsDBNull(0) ? "" : myReader.GetString(0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error getting ContactEmail for contactID " + pContactID.ToString(), e);
            }
            return result;
        }

        /// <summary>
        /// Returns the title name and last name separated by a space, untrimmed; the INNER JOIN
        /// means a contact whose TitleID matches no title returns a single space.
        /// </summary>
        public static string GetTitleSurname(int pContactID)
        {
            string sql;
            string result = "";
            string title = "";
            string lastname = "";

            try
            {
                sql = "SELECT C.LastName, T.Name FROM " + SdlCache.GetSharedTableName("SdContacts") + " C INNER JOIN " + SdlCache.GetSharedTableName("SdlTitles") + " T ON C.TitleID=T.TitleID WHERE C.ContactID=" + pContactID.ToString();

                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            lastname = myReader.IsDBNull(0) ? "" : myReader.GetString(0);
                            title = myReader.IsDBNull(1) ? "" : myReader.GetString(1);
                        }
                    }
                }
                result = title + " " + lastname;

            }
            catch (Exception e)
            {
                throw new Exception("Error getting TitleSurname for contactID " + pContactID.ToString(), e);
            }
            return result;
        }

        /// <summary>
        /// Returns title, first name and last name separated by spaces without trimming, so a
        /// missing first name leaves two spaces between the other parts.
        /// </summary>
        public static string GetTitleNameSurname(int pContactID)
        {
            string sql;
            string title = "";
            string firstname = "";
            string lastname = "";

            try
            {
                sql = "SELECT C.FirstName, C.LastName, T.Name FROM " + SdlCache.GetSharedTableName("SdContacts") + " C INNER JOIN " + SdlCache.GetSharedTableName("SdlTitles") + " T ON C.TitleID=T.TitleID WHERE C.ContactID=" + pContactID.ToString();

                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            firstname = myReader.IsDBNull(0) ? "" : myReader.GetString(0);
                            lastname = myReader.IsDBNull(1) ? "" : myReader.GetString(1);
                            title = myReader.IsDBNull(2) ? "" : myReader.GetString(2);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error getting TitleSurname for contactID " + pContactID.ToString(), e);
            }
            return title + " " + firstname + " " + lastname ;
        }

        /// <summary>
        /// ISNULL covers a missing first name, and the final Trim removes the leading space that
        /// leaves; if LastName is NULL the whole concatenation is NULL and the result is empty.
        /// </summary>
        public static string GetNameSurname(int pContactID)
        {
            string sql;
            string result = "";

            try
            {
                sql = "SELECT ISNULL(Firstname,'') + ' ' + LastName FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID=" + pContactID.ToString();

                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            result = myReader.IsDBNull(0) ? "" : myReader.GetString(0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error getting NameSurname for contactID " + pContactID.ToString(), e);
            }
            return result.Trim();
        }

        /// <summary>
        /// Trimmed first name, or an empty string when the contact or value is missing.
        /// </summary>
        public static string GetFirstName(int pContactID)
        {
            string sql;
            string result = "";

            try
            {
                sql = "SELECT FirstName FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID=" + pContactID.ToString();

                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            result = myReader.IsDBNull(0) ? "" : myReader.GetString(0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error getting FirstName for contactID " + pContactID.ToString(), e);
            }
            return result.Trim();
        }

        /// <summary>
        /// Trimmed last name, or an empty string when the contact or value is missing.
        /// </summary>
        public static string GetLastName(int pContactID)
        {
            string sql;
            string result = "";

            try
            {
                sql = "SELECT LastName FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID=" + pContactID.ToString();

                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            result = myReader.IsDBNull(0) ? "" : myReader.GetString(0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error getting LastName for contactID " + pContactID.ToString(), e);
            }
            return result.Trim();
        }

        /// <summary>
        /// Returns "Last First" for each id, joined with ", " in whatever order the database
        /// returns them. The list must not be empty, since its ids are joined straight into the IN
        /// list, and both names are read with GetString without a NULL check.
        /// </summary>
        public static string GetContactDisplayNames(System.Collections.Generic.List<int> pContactIDList)
        {
            string sql;
            string result;
            string ContactIDList;
            try
            {
                ContactIDList = string.Join(",", pContactIDList.Select(x => x.ToString()).ToArray());
                sql = "SELECT C.LastName, C.FirstName FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WHERE ContactID IN (" + ContactIDList + ")";
                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        result = "";
                        while (myReader.Read())
                        {
                            if (result != "")
                            {
                                result += ", ";
                            }
                            result += myReader.GetString(0) + " " + myReader.GetString(1);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error getting ContactDisplayNames for ContactIDS " + string.Join(",", pContactIDList.Select(x => x.ToString()).ToArray()), e);
            }
            return result;
        }

        /// <summary>
        /// Same as the other overload, but joins the names with pFieldDelim.
        /// </summary>
        public static string GetContactDisplayNames(System.Collections.Generic.List<int> pContactIDList, string pFieldDelim)
        {
            string sql;
            string result;
            string ContactIDList;
            try
            {
                ContactIDList = string.Join(",", pContactIDList.Select(x => x.ToString()).ToArray());
                sql = "SELECT C.LastName, C.FirstName FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WHERE ContactID IN (" + ContactIDList + ")";
                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        result = "";
                        while (myReader.Read())
                        {
                            if (result != "")
                            {
                                result += pFieldDelim;
                            }
                            result += myReader.GetString(0) + " " + myReader.GetString(1);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error getting ContactDisplayNames for ContactIDS " + string.Join(",", pContactIDList.Select(x => x.ToString()).ToArray()), e);
            }
            return result;
        }

        /// <summary>
        /// Appends every contact id to the caller's list without clearing it first; errors are
        /// rethrown wrapped.
        /// </summary>
        public static void GetAllContactIDs(ref System.Collections.Generic.List<int> list)
        {
            string sql;
            try
            {
                sql = "SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts");
                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            list.Add(_db.SQLGetId(myReader, 0));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error getting AllContactIDs", e);
            }
        }

        /// <summary>
        /// Returns one entry per reservation created on pDate's calendar day, joined on the
        /// reservation's main ContactID, with the contact's title, cell, email, text lookups and
        /// stay dates. Errors are logged and the partial list is returned.
        /// </summary>
        public static System.Collections.Generic.List<Structs.APIInfo> GetContacts(DateTime pDate)
        {
            System.Collections.Generic.List<Structs.APIInfo> result = new System.Collections.Generic.List<Structs.APIInfo>();
            try
            {
                string sql;
                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    // The DATEADD bound covers the whole day of pDate.Date, whatever time pDate
                    // carries.
                    sql = "SELECT C.ContactID,C.Firstname,C.Lastname,(SELECT T.Name FROM " + SdlCache.GetSharedTableName("SdlTitles") + " T (NOLOCK) WHERE T.TitleID = C.TitleID),C.TelNumberCell,C.EmailAddress,R.DateArrival,R.DateDepart,R.ReservationID," +
                        "(SELECT " + SdlCache.GetSharedTableName("SdlContactText1s") + ".Name FROM " + SdlCache.GetSharedTableName("SdlContactText1s") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdlContactText1s") + ".ContactText1ID = C.ContactText1ID)," +
                        "(SELECT " + SdlCache.GetSharedTableName("SdlContactText2s") + ".Name FROM " + SdlCache.GetSharedTableName("SdlContactText2s") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdlContactText2s") + ".ContactText2ID	 = C.ContactText2ID) FROM " + SdlCache.GetSharedTableName("SdContacts") + " C (NOLOCK) INNER JOIN SdReservations R ON " +
                        "C.ContactID = R.ContactID WHERE R.DateCreated >= @DateCreated AND R.DateCreated < DATEADD(DAY, 1, @DateCreated)";
                    _db.CreateCommand(sql);
                    _db.AddParameter("@DateCreated", DbType.DateTime, pDate.Date, ParameterDirection.Input);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            Structs.APIInfo m = new Structs.APIInfo();
                            m.ContactID = _db.SQLGetId(myReader, 0);
                            m.FirstName = _db.SQLGetString(myReader, 1);
                            m.LastName = _db.SQLGetString(myReader, 2);
                            m.Title = _db.SQLGetString(myReader, 3);
                            m.CellNo = _db.SQLGetString(myReader, 4);
                            m.Email = _db.SQLGetString(myReader, 5);
                            m.Arrival = _db.SQLGetDateTime(myReader, 6);
                            m.Departure = _db.SQLGetDateTime(myReader, 7);
                            m.Folio = _db.SQLGetId(myReader, 8);

                            m.ContactText1 = _db.SQLGetString(myReader, 9);
                            m.ContactText2 = _db.SQLGetString(myReader, 10);

                            result.Add(m);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.SdlException);
            }
            return result;
        }

        /// <summary>
        /// Builds an AND of every filled field of pAPIInfo and returns matching contacts with their
        /// TOP 1 reservation in status 2; with no filter set it returns an empty list without
        /// querying. Errors are logged and the partial list is returned.
        /// </summary>
        public static System.Collections.Generic.List<Structs.APIInfo> SearchContacts(Structs.APIInfo pAPIInfo)
        {
            System.Collections.Generic.List<Structs.APIInfo> result = new System.Collections.Generic.List<Structs.APIInfo>();

            try
            {
                // The arrival, departure, room and folio columns come from separate TOP 1
                // subqueries with no ORDER BY, so they are not tied to one reservation by the
                // query itself.
                string sql = "SELECT C.ContactID,C.Firstname,C.Lastname,(SELECT T.Name FROM " + SdlCache.GetSharedTableName("SdlTitles") + " T (NOLOCK) WHERE T.TitleID = C.TitleID)," +
                    "C.TelNumberCell,C.EmailAddress,(SELECT TOP 1 (R.DateArrival) FROM SdReservations R (NOLOCK) WHERE R.ReservationID IN (SELECT X.ReservationID FROM SxReservationContacts X (NOLOCK) WHERE X.ContactID = C.ContactID) " +
                    "AND R.IsActive = 1 AND R.ReservationStatusID = " + 2.ToString() + "),(SELECT TOP 1 (R.DateDepart) FROM SdReservations R (NOLOCK) WHERE R.ReservationID IN (SELECT X.ReservationID FROM " +
                    "SxReservationContacts X (NOLOCK) WHERE X.ContactID = C.ContactID) AND R.IsActive = 1 AND R.ReservationStatusID = " + 2.ToString() + ")," +
                    "(SELECT P.Name FROM SdlProducts P (NOLOCK) WHERE P.ProductID = (SELECT TOP 1 (R.ProductID) FROM SdReservations R (NOLOCK) WHERE " +
                    "R.ReservationID IN (SELECT X.ReservationID FROM SxReservationContacts X (NOLOCK) WHERE X.ContactID = C.ContactID) AND R.IsActive = 1 AND R.ReservationStatusID = " + 2.ToString() + ")),(SELECT TOP 1 (R.ReservationID) FROM SdReservations R (NOLOCK) WHERE " +
                    "R.ReservationID IN (SELECT X.ReservationID FROM SxReservationContacts X (NOLOCK) WHERE X.ContactID = C.ContactID) AND R.IsActive = 1 AND R.ReservationStatusID = " + 2.ToString() + "),(SELECT SdlContactText1s.Name FROM SdlContactText1s (NOLOCK) WHERE SdlContactText1s.ContactText1ID = C.ContactText1ID),(SELECT SdlContactText2s.Name FROM SdlContactText2s (NOLOCK) WHERE SdlContactText2s.ContactText2ID = C.ContactText2ID) FROM " + SdlCache.GetSharedTableName("SdContacts") + " C (NOLOCK) ";
                bool bFlag = false;
                // The first filter added starts with WHERE and each later one with AND, tracked
                // through bFlag.
                if (!string.IsNullOrEmpty(pAPIInfo.FirstName))
                {
                    sql += "WHERE C.Firstname='" + SQLEscape(pAPIInfo.FirstName) + "' ";
                    bFlag = true;
                }
                if (!string.IsNullOrEmpty(pAPIInfo.LastName))
                {
                    if (bFlag)
                    {
                        sql += "AND C.Lastname='" + SQLEscape(pAPIInfo.LastName) + "' ";
                    }
                    else
                    {
                        sql += "WHERE C.Lastname='" + SQLEscape(pAPIInfo.LastName) + "' ";
                    }
                    bFlag = true;
                }
                if (!string.IsNullOrEmpty(pAPIInfo.Title))
                {
                    if (bFlag)
                    {
                        sql += "AND C.TitleID=(SELECT T.TitleID FROM SdlTitles T (NOLOCK) WHERE T.Name='" + SQLEscape(pAPIInfo.Title) + "') ";
                    }
                    else
                    {
                        sql += "WHERE C.TitleID=(SELECT T.TitleID FROM SdlTitles T (NOLOCK) WHERE T.Name='" + SQLEscape(pAPIInfo.Title) + "') ";
                    }
                    bFlag = true;
                }
                // Spaces are removed on both sides before comparing. Example: " 12 34" matches a
                // stored "1234".
                if (!string.IsNullOrEmpty(pAPIInfo.CellNo) && !string.IsNullOrEmpty(pAPIInfo.CellNo.Replace(" ", "")))
                {
                    if (bFlag)
                    {
                        sql += "AND ";
                    }
                    else
                    {
                        sql += "WHERE ";
                    }
                    sql += "(REPLACE(C.TelNumberCell, ' ', '')) = '" + SQLEscape(pAPIInfo.CellNo.Replace(" ", "")) + "' ";
                    bFlag = true;
                }
                if (!string.IsNullOrEmpty(pAPIInfo.Email))
                {
                    if (bFlag)
                    {
                        sql += "AND C.EmailAddress='" + SQLEscape(pAPIInfo.Email) + "' ";
                    }
                    else
                    {
                        sql += "WHERE C.EmailAddress='" + SQLEscape(pAPIInfo.Email) + "' ";
                    }
                    bFlag = true;
                }
                // A room of "0" is ignored. Otherwise it matches contacts linked to a reservation
                // of the product with that name whose stay spans the current server time.
                if (!string.IsNullOrEmpty(pAPIInfo.Room) && pAPIInfo.Room != "0")
                {
                    if (bFlag)
                    {
                        sql += "AND ";
                    }
                    else
                    {
                        sql += "WHERE ";
                    }
                    sql += "C.ContactID in (SELECT ContactID FROM SxReservationContacts (NOLOCK) WHERE ReservationID IN (SELECT ReservationID FROM SdReservations R (NOLOCK) WHERE R.ProductID = (SELECT P.ProductID from SdlProducts P (NOLOCK) WHERE P.Name = '" + SQLEscape(pAPIInfo.Room) + "') AND R.DateArrival <= GETDATE() AND R.DateDepart >= GETDATE())) ";
                    bFlag = true;
                }
                if (pAPIInfo.Folio > 0)
                {
                    if (bFlag)
                    {
                        sql += "AND C.ContactID in (SELECT ContactID FROM SxReservationContacts (NOLOCK) WHERE ReservationID =" + pAPIInfo.Folio.ToString() + ") ";
                    }
                    else
                    {
                        sql += "WHERE C.ContactID in (SELECT ContactID FROM SxReservationContacts (NOLOCK) WHERE ReservationID =" + pAPIInfo.Folio.ToString() + ") ";
                    }
                    bFlag = true;
                }
                // Without any filter the method returns before touching the database.
                if (!bFlag)
                {
                    return result;
                }
                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            Structs.APIInfo m = new Structs.APIInfo();
                            m.ContactID = _db.SQLGetId(myReader, 0);
                            m.FirstName = _db.SQLGetString(myReader, 1);
                            m.LastName = _db.SQLGetString(myReader, 2);
                            m.Title = _db.SQLGetString(myReader, 3);
                            m.CellNo = _db.SQLGetString(myReader, 4);
                            m.Email = _db.SQLGetString(myReader, 5);
                            m.Arrival = _db.SQLGetDateTime(myReader, 6);
                            m.Departure = _db.SQLGetDateTime(myReader, 7);
                            m.Room = _db.SQLGetString(myReader, 8);
                            m.Folio = _db.SQLGetId(myReader, 9);
                            m.ContactText1 = _db.SQLGetString(myReader, 10);
                            m.ContactText2 = _db.SQLGetString(myReader, 11);

                            result.Add(m);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.SdlException);
            }
            return result;
        }

        /// <summary>
        /// Returns the id of the title with this exact name, or the venue's DefaultTitleID when
        /// none is found or the query fails.
        /// </summary>
        public static int GetTitleID(string pTitle)
        {
            int result = SdlCache.ActiveVenue.DefaultTitleID;
            try
            {
                string sql;
                using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                {
                    sql = "SELECT T.TitleID FROM " + SdlCache.GetSharedTableName("SdlTitles") + " T (NOLOCK) WHERE T.Name='" + SQLEscape(pTitle) + "'";
                    _db.CreateCommand(sql);
                    using (DbDataReader myReader = _db.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            result = _db.SQLGetId(myReader, 0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.SdlException);
            }
            return result;
        }

        /// <summary>
        /// Saves each guest as a contact, updating an existing contact found by cell and email, or
        /// by whichever one is given. Returns false at the first guest without a last name or the
        /// first failed save, with earlier guests already saved, and false for a null or empty
        /// list.
        /// </summary>
        public static bool SaveESPGuests(System.Collections.Generic.List<Structs.APIInfo> pGuests)
        {
            if (pGuests != null && pGuests.Count > 0)
            {
                foreach (Structs.APIInfo m in pGuests)
                {
                    if (string.IsNullOrEmpty(m.LastName))
                    {
                        return false;
                    }
                    SdlContact ESPContact = new SdlContact();

                    string where = string.Empty;
                    // Cell and email together are tried first, then whichever one is present; with
                    // neither, no lookup runs and a new contact is created.
                    if (!string.IsNullOrEmpty(m.CellNo) && !string.IsNullOrEmpty(m.Email))
                    {
                        where = "WHERE TelNumberCell='" + SQLEscape(m.CellNo) + "' AND EmailAddress='" + SQLEscape(m.Email) + "'";
                    } 
                    else if (!string.IsNullOrEmpty(m.CellNo))
                    {
                        where = "WHERE TelNumberCell='" + SQLEscape(m.CellNo) + "'";
                    } 
                    else if (!string.IsNullOrEmpty(m.Email))
                    {
                        where = "WHERE EmailAddress='" + SQLEscape(m.Email) + "'";
                    }

                    if (!string.IsNullOrEmpty(where))
                    {
                        where += " ORDER BY ContactID DESC";
                    }

                    // Load leaves the object holding the last row read, which under the descending
                    // order is the match with the lowest ContactID.
                    if (!string.IsNullOrEmpty(where))
                    {
                        ESPContact.Load(where);
                    }

                    // A caller-supplied ContactID overrides any match, so Save updates that row
                    // instead.
                    if (m.ContactID > 0)
                    {
                        ESPContact.ContactID = m.ContactID;
                    }
                    // Title, names, cell, email and both text ids are replaced even when the
                    // incoming values are empty.
                    ESPContact.TitleID = GetTitleID(m.Title);
                    ESPContact.Firstname = m.FirstName;
                    ESPContact.Lastname = m.LastName;
                    ESPContact.TelNumberCell = m.CellNo;
                    ESPContact.EmailAddress = m.Email;
                    ESPContact.ContactText1ID = SdlContactText1s.GetContactText1ID(m.ContactText1);
                    ESPContact.ContactText2ID = SdlContactText2s.GetContactText2ID(m.ContactText2);
                    // Saved under the venue's interface user id, which is also the user named in
                    // any change activities.
                    if (!ESPContact.Save(SdlCache.ActiveVenue.InterfaceUserID))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fetches the venue's remote reviews, updates replies of reviews already stored, and adds
        /// each new review as a survey plus a reminder note. Returns false with a message at the
        /// first failed survey or note, leaving earlier ones stored. When the fetch returns false,
        /// the result is true only if the fetch left the message empty.
        /// </summary>
        public static bool RetrieveBDCGuestReviews(out string pMessage)
        {
            pMessage = string.Empty;
            try
            {
                byte[] bytes = null;
                if (SdlCache.PMS2WEB.GetBDCGuestReviews(SdlCache.ActiveVenue.VenueID, out bytes, out pMessage))
                {
                    List<LANREVO.BDCGuestReviews> lstBDCGuestReviews = null;
                    using (MemoryStream ms = new MemoryStream(bytes))
                    {
                        BinaryFormatter bf = new BinaryFormatter();
                        // The binder resolves the type names in the serialised stream into the
                        // local review types.
                        bf.Binder = new LanteLio.ServiceBufferBinder();
                        lstBDCGuestReviews = (List<LANREVO.BDCGuestReviews>)bf.Deserialize(ms);
                    }

                    int cntNewReviews = 0;
                    if (!SdlCache.ListIsNullOrEmpty(lstBDCGuestReviews))
                    {
                        for (int i = 0; i < lstBDCGuestReviews.Count; i++)
                        {
                            string dbReply = string.Empty;
                            int dbSurveyID = -1;
                            // One lookup per review by review id decides between updating an
                            // existing survey and adding a new one.
                            using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                            {
                                string sql = "SELECT SurveyID, Reply FROM SdSurveys WITH (NOLOCK) " +
                                    " WHERE BDCReviewID=@BDCReviewID";
                                _db.CreateCommand(sql);
                                _db.AddParameter("@BDCReviewID", DbType.String, lstBDCGuestReviews[i].ReviewID, ParameterDirection.Input);
                                using (DbDataReader myReader = _db.ExecuteReader())
                                {
                                    if (myReader.Read())
                                    {
                                        dbSurveyID = _db.SQLGetId(myReader, 0);
                                        dbReply = _db.SQLGetString(myReader, 1);
                                    }
                                }
                                // An existing survey only has its Reply replaced when the incoming
                                // text is non-empty and differs from the stored one.
                                if (dbSurveyID > 0)
                                {
                                    if (!string.IsNullOrEmpty(lstBDCGuestReviews[i].Reply.Text))
                                    {
                                        if (string.IsNullOrEmpty(dbReply) || dbReply != lstBDCGuestReviews[i].Reply.Text)
                                        {
                                            sql = "UPDATE SdSurveys SET Reply=@Reply WHERE BDCReviewID=@BDCReviewID";
                                            _db.CreateCommand(sql);
                                            _db.AddParameter("@Reply", DbType.String, SBase.Utils.SQLStringPar(lstBDCGuestReviews[i].Reply.Text, true), ParameterDirection.Input);
                                            _db.AddParameter("@BDCReviewID", DbType.String, lstBDCGuestReviews[i].ReviewID, ParameterDirection.Input);
                                            _db.ExecuteNonQuery();
                                        }
                                        // The activity is written only when a non-empty stored
                                        // reply was replaced by different text.
                                        if (!string.IsNullOrEmpty(dbReply) && dbReply != lstBDCGuestReviews[i].Reply.Text)
                                        {
                                            SdlActivityLog.AddActivity("Booking.com Reviews - Recieve was updated on Booking.com extranet", Enums.ActivityCategory.Reviews, dbSurveyID, SdlCache.Interfaces.BDCReviewUserID);
                                        }
                                    }
                                    // Existing reviews never reach the insert below.
                                    continue;
                                }
                            }

                            Structs.Survey newSurvey = new Structs.Survey();
                            newSurvey.VenueID = lstBDCGuestReviews[i].VenueID;
                            newSurvey.BDCReviewID = lstBDCGuestReviews[i].ReviewID;
                            int ResID = -1;
                            string lvReviewer = string.Empty;
                            // The contact is found from the web reservation number and reviewer
                            // name, then from the number alone, and falls back to contact 1.
                            newSurvey.ContactID = SdhReservation.GetSurveyContact(lstBDCGuestReviews[i].WebResNumber, lstBDCGuestReviews[i].Reviewer.Name, out ResID, out lvReviewer);
                            if (newSurvey.ContactID < 0)
                            {
                                newSurvey.ContactID = SdhReservation.GetSurveyContact(lstBDCGuestReviews[i].WebResNumber, "", out ResID, out lvReviewer);
                            }
                            if (newSurvey.ContactID < 0)
                            {
                                newSurvey.ContactID = 1;
                            }
                            if (string.IsNullOrEmpty(lvReviewer))
                            {
                                lvReviewer = lstBDCGuestReviews[i].Reviewer.Name;
                            }
                            newSurvey.ReservationID = ResID;
                            newSurvey.Link = string.Empty;
                            newSurvey.CompletedDate = lstBDCGuestReviews[i].CreatedDate;
                            newSurvey.ReviewScore = lstBDCGuestReviews[i].Scoring.Score;
                            newSurvey.ValueScore = lstBDCGuestReviews[i].Scoring.Value;
                            newSurvey.CleanScore = lstBDCGuestReviews[i].Scoring.Clean;
                            newSurvey.FacilitiesScore = lstBDCGuestReviews[i].Scoring.Facilities;
                            newSurvey.LocationScore = lstBDCGuestReviews[i].Scoring.Location;
                            newSurvey.ServiceScore = lstBDCGuestReviews[i].Scoring.Service;
                            newSurvey.StaffScore = lstBDCGuestReviews[i].Scoring.Staff;
                            newSurvey.ComfortScore = lstBDCGuestReviews[i].Scoring.Comfort;
                            newSurvey.Reply = lstBDCGuestReviews[i].Reply.Text;
                            // When a reply date later than the SQL minimum is present but no text
                            // came with it, a fixed placeholder reply is stored instead of an
                            // empty one.
                            if (lstBDCGuestReviews[i].Reply.DateLastChanged > SqlDateTime.MinValue.Value && string.IsNullOrEmpty(lstBDCGuestReviews[i].Reply.Text))
                            {
                                newSurvey.Reply = "A reply already exists for this review. Please check your Booking.com extranet.";
                            }
                            newSurvey.DateReplied = lstBDCGuestReviews[i].Reply.DateLastChanged;
                            newSurvey.RepliedUserID = -1;
                            newSurvey.Source = "Booking.com";
                            newSurvey.ReviewHeader = lstBDCGuestReviews[i].Content.Headline;
                            newSurvey.Positive = lstBDCGuestReviews[i].Content.Positive;
                            newSurvey.Negative = lstBDCGuestReviews[i].Content.Negative;
                            newSurvey.Reviewer = lstBDCGuestReviews[i].Reviewer.Name;
                            newSurvey.ReviewerIsGenius = lstBDCGuestReviews[i].Reviewer.IsGenius;
                            newSurvey.HotelCode = lstBDCGuestReviews[i].HotelCode;
                            // The return value of AddSurvey is checked here, while any exception
                            // it throws falls to the outer catch, which sets pMessage and makes
                            // the method return false.
                            if (!AddSurvey(newSurvey))
                            {
                                pMessage = "Error saving review";
                                return false;
                            }
                            string description = string.Empty;
                            if (!string.IsNullOrEmpty(lvReviewer))
                            {
                                description = " from " + lvReviewer;
                                if (newSurvey.ReservationID > 0)
                                {
                                    description += " (folio - " + newSurvey.ReservationID.ToString() + ")";
                                }
                            }
                            //Generate a new SdlNote
                            GarletorNote lvNote = new GarletorNote();
                            lvNote.UserID = SdlCache.Interfaces.BDCReviewUserID;
                            lvNote.Description = "A review has been received" + description + ". Please click on Open to open the Review " +
                                "and reply to the review to ensure you receive a high rating within Booking.com and counter any negative perceptions of your venue.";
                            lvNote.BDCReviewID = newSurvey.BDCReviewID;
                            lvNote.ReservationID = newSurvey.ReservationID;
                            lvNote.ContactID = newSurvey.ContactID;
                            lvNote.IsReminded = false;
                            lvNote.DueDate = DateTime.Now;
                            if (!lvNote.Save(lvNote.UserID))
                            {
                                pMessage = "Error generating note for review";
                                return false;
                            }
                            cntNewReviews++;
                        }
                    }
                    // Counts only newly added reviews, not updated replies.
                    pMessage = "Recieved " + cntNewReviews.ToString() + " reviews from Booking.com";
                    SdlActivityLog.AddActivity("Booking.com Reviews - Recieved " + cntNewReviews.ToString() + " reviews from Booking.com", Enums.ActivityCategory.Reviews, -1, SdlCache.Interfaces.BDCReviewUserID);
                    return true;
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.SdlException);
                pMessage = ex.Message;
            }
            return string.IsNullOrEmpty(pMessage);
        }

        /// <summary>
        /// Copies the remote overall review scores into the venue record and saves it; returns true
        /// without contacting anything when no CRS address is configured, and otherwise true only
        /// if no message was set.
        /// </summary>
        public static bool RetrieveBDCGRPropertyScores(out string pMessage)
        {
            try
            {
                byte[] bytes = null;
                pMessage = string.Empty;
                if (string.IsNullOrEmpty(SdlCache.Interfaces.CRSAddress))
                {
                    return true;
                }
                if (SdlCache.PMS2WEB.GetBDCPropertyScores(SdlCache.ActiveVenue.VenueID, out bytes, out pMessage))
                {
                    LANREVO.BDCGuestReviews.BDCOvarallScore BDCOvrScores = new LANREVO.BDCGuestReviews.BDCOvarallScore();
                    using (MemoryStream ms = new MemoryStream(bytes))
                    {
                        BinaryFormatter bf = new BinaryFormatter();
                        bf.Binder = new LanteLio.ServiceBufferBinder();
                        BDCOvrScores = (LANREVO.BDCGuestReviews.BDCOvarallScore)bf.Deserialize(ms);
                    }

                    // Reads the venue from the database rather than the cached copy before
                    // overwriting the five scores.
                    SdlVenueInfo lvVenue = SdlCache.ActiveVenueFromDB;
                    lvVenue.ReviewTotalScore = BDCOvrScores.ReviewScore.Score;
                    lvVenue.ReviewCleanScore = BDCOvrScores.Clean.Score;
                    lvVenue.ReviewComfortScore = BDCOvrScores.Comfort.Score;
                    lvVenue.ReviewLocationScore = BDCOvrScores.Location.Score;
                    lvVenue.ReviewValueScore = BDCOvrScores.Value.Score;
                    lvVenue.Save();
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.SdlException);
                pMessage = ex.Message;
            }
            return string.IsNullOrEmpty(pMessage);
        }

        /// <summary>
        /// Sends the reply for one review to the remote service and records it locally with the
        /// current time and user. Returns false when sending fails, including the
        /// reply-already-exists case, where a placeholder reply is still stored; exceptions are
        /// logged with their message in pMessage.
        /// </summary>
        public static bool ReplyToBDCReview(Structs.Survey pSurvey, int pActiveUserID, out string pMessage)
        {
            bool result = false;
            pMessage = string.Empty;
            try
            {
                byte[] bytes;
                // Only the reply text, review id, venue id and hotel code are filled in the object
                // that is serialised.
                LANREVO.BDCGuestReviews lstBDCGuestReview = new LANREVO.BDCGuestReviews();
                lstBDCGuestReview.Reply = new LANREVO.BDCGuestReviews.BDCReply() { Text = pSurvey.Reply };
                lstBDCGuestReview.ReviewID = pSurvey.BDCReviewID;
                lstBDCGuestReview.VenueID = pSurvey.VenueID;
                lstBDCGuestReview.HotelCode = pSurvey.HotelCode;
                using (MemoryStream ms = new MemoryStream())
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Serialize(ms, lstBDCGuestReview);
                    bytes = ms.ToArray();
                }

                if (SdlCache.PMS2WEB.UploadBDCGuestReview(bytes, out pMessage))
                {
                    #region Save Reply
                    using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                    {
                        string sql = "UPDATE SdSurveys SET DateReplied=@DateReplied,RepliedUserID=@RepliedUserID,Reply=@Reply " +
                            "WHERE BDCReviewID=@BDCReviewID";
                        _db.CreateCommand(sql);
                        _db.AddParameter("@DateReplied", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                        _db.AddParameter("@RepliedUserID", DbType.Int32, pActiveUserID, ParameterDirection.Input);
                        _db.AddParameter("@Reply", DbType.String, SBase.Utils.SQLStringPar(pSurvey.Reply, true), ParameterDirection.Input);
                        _db.AddParameter("@BDCReviewID", DbType.String, pSurvey.BDCReviewID, ParameterDirection.Input);
                        // The result reflects whether the local UPDATE matched a row.
                        result = _db.ExecuteNonQuery() > 0;
                    }
                    #endregion End Save Reply
                }
                else
                {
                    // A case-insensitive match on the service message detects an existing remote
                    // reply.
                    if (pMessage.ToLower().Contains("reply already exists"))
                    {
                        #region Load review info from CRS - Reload
                        string reply = "A reply already exists for this review. Please check your Booking.com extranet.";
                        using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
                        {
                            string sql = "UPDATE SdSurveys SET DateReplied=@DateReplied,RepliedUserID=@RepliedUserID,Reply=@Reply " +
                                "WHERE BDCReviewID=@BDCReviewID";
                            _db.CreateCommand(sql);
                            _db.AddParameter("@DateReplied", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                            _db.AddParameter("@RepliedUserID", DbType.Int32, pActiveUserID, ParameterDirection.Input);
                            _db.AddParameter("@Reply", DbType.String, SBase.Utils.SQLStringPar(reply, true), ParameterDirection.Input);
                            _db.AddParameter("@BDCReviewID", DbType.String, pSurvey.BDCReviewID, ParameterDirection.Input);
                            result = _db.ExecuteNonQuery() > 0;
                        }
                        #endregion End Reload
                    }
                    // Returns false even after storing the placeholder, so callers see the send as
                    // failed.
                    return false;
                }

                // Logged against the survey id under the review user, not under pActiveUserID.
                SdlActivityLog.AddActivity("User replied to Booking.com Review", Enums.ActivityCategory.Reviews, pSurvey.SurveyID, SdlCache.Interfaces.BDCReviewUserID);
            }
            catch (Exception ex)
            {
                pMessage = ex.Message;
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.SdlException);
            }
            return result;
        }

        /// <summary>
        /// Joins the non-empty home address parts with ", " in the order street, city, province,
        /// country name, postal code, then turns line breaks into spaces. Example: street
        /// "Line1\r\nLine2", city "Town", no other parts: "Line1 Line2, Town".
        /// </summary>
        public string GetFullHomeAddress()
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(AddressHomeAddress))
            {
                result = AddressHomeAddress;
            }
            if (!string.IsNullOrEmpty(AddressHomeCity))
            {
                if (result.Length > 0)
                {
                    result += ", ";
                }
                result += AddressHomeCity;
            }
            if (!string.IsNullOrEmpty(AddressHomeProv))
            {
                if (result.Length > 0)
                {
                    result += ", ";
                }
                result += AddressHomeProv;
            }
            // The getter substitutes the venue's default country for a missing one, so a country
            // name can appear even when none was set.
            if (AddressHomeCntryID > 0)
            {
                string CountryName = SdlCache.GetCountryString(AddressHomeCntryID);
                if (!string.IsNullOrEmpty(CountryName))
                {
                    if (result.Length > 0)
                    {
                        result += ", ";
                    }
                    result += CountryName;
                }
            }
            if (!string.IsNullOrEmpty(AddressHomeCode))
            {
                if (result.Length > 0)
                {
                    result += ", ";
                }
                result += AddressHomeCode;
            }
            if (string.IsNullOrEmpty(result))
            {
                return result.Trim();
            }
            // CRLF is replaced first so it becomes one space rather than two.
            return result.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Trim();
        }

        /// <summary>
        /// Returns active contacts matching the search options, excluding contact 1 and the
        /// placeholder, grouped by last name, email and cell so duplicates collapse into one row
        /// that reports the MAX of the other columns. The visit count is taken for the highest
        /// ContactID in each group.
        /// </summary>
        public static List<Structs.MarketingContact> SearchMarketingContacts(Structs.ContactsSearchOptions pSearchOptions)
        {
            List<Structs.MarketingContact> results = new List<Structs.MarketingContact>();
            string contsTableName = SdlCache.GetSharedTableName("SdContacts");
            string titlesTableName = SdlCache.GetSharedTableName("SdlTitles");
            string countriesTableName = SdlCache.GetSharedTableName("SlCountries");
            string contactProfileInstancesTableName = SdlCache.GetSharedTableName("SxContactProfileInstance");
            string joinString = "", whereString = "";

            // With reservation dates on, contacts are joined to active reservations at the active
            // venue whose arrival or departure falls in the range, and the end date is moved to
            // the end of its day with the ToEndOfDay extension.
            if (pSearchOptions.UseReservationDates)
            {
                pSearchOptions.EndDate = pSearchOptions.EndDate.ToEndOfDay();
                joinString = " LEFT OUTER JOIN SdReservations ON SdReservations.ContactID = " + contsTableName + ".ContactID";
                whereString += string.Format(" AND SdReservations.IsActive = {0} AND SdReservations.VenueID = {1}",
                    DatabaseHandler.SQLBoolean(true), SdlCache.ActiveVenue.VenueID);
                if (pSearchOptions.UseArrivalDate)
                {
                    whereString += " AND SdReservations.DateArrival >= @StartDate AND SdReservations.DateArrival <= @EndDate";
                }
                else
                {
                    whereString += " AND SdReservations.DateDepart >= @StartDate AND SdReservations.DateDepart <= @EndDate";
                }
            }
            else
            {
                // Without reservation dates both bounds are set to the SQL minimum, and no date
                // parameters are added further down.
                pSearchOptions.StartDate = SqlDateTime.MinValue.Value;
                pSearchOptions.EndDate = SqlDateTime.MinValue.Value;
            }
            if (pSearchOptions.ContactText1ID > 0)
            {
                whereString += string.Format(" AND {0}.ContactText1ID = ${1}", contsTableName, pSearchOptions.ContactText1ID);
            }
            if (pSearchOptions.ContactText2ID > 0)
            {
                whereString += string.Format(" AND {0}.ContactText2ID = ${1}", contsTableName, pSearchOptions.ContactText2ID);
            }
            // Restricts to contacts that have the given profile instance.
            if (pSearchOptions.InstanceID > 0)
            {
                whereString += string.Format(" AND {0}.ContactID IN (SELECT ContactID FROM {1} WHERE ProfileInstanceID = {2})",
                    contsTableName, contactProfileInstancesTableName, pSearchOptions.InstanceID);
            }
            // Only red-flagged contacts are kept when this option is set.
            if (pSearchOptions.OnlyBlackListedContacts)
            {
                whereString += " AND RedFlag = " + DatabaseHandler.SQLBoolean(true);
            }

            // Address filters compare postal fields only; the country id goes through the getter,
            // which substitutes the venue default when it is unset.
            if (pSearchOptions.UseAddress)
            {
                if (pSearchOptions.Contact.AddressPostalCntryID > 0)
                {
                    whereString += string.Format(" AND {0}.AddressPostalCntryID = {1}", contsTableName, pSearchOptions.Contact.AddressPostalCntryID);
                }
                if (!string.IsNullOrEmpty(pSearchOptions.Contact.AddressPostalProv))
                {
                    whereString += " AND " + contsTableName + ".AddressPostalProv = " + SBase.Utils.SQLString(pSearchOptions.Contact.AddressPostalProv, false);
                }
                if (!string.IsNullOrEmpty(pSearchOptions.Contact.AddressPostalCity))
                {
                    whereString += " AND " + contsTableName + ".AddressPostalCity = " + SBase.Utils.SQLString(pSearchOptions.Contact.AddressPostalCity, false);
                }
                if (!string.IsNullOrEmpty(pSearchOptions.Contact.AddressPostalCode))
                {
                    whereString += " AND " + contsTableName + ".AddressPostalCode = " + SBase.Utils.SQLString(pSearchOptions.Contact.AddressPostalCode, false);
                }
            }
            // When the type list is not empty, each of the eight listed types missing from it is
            // excluded; types outside those eight are never excluded.
            if (!SdlCache.ListIsNullOrEmpty(pSearchOptions.ContactTypes))
            {
                if (!pSearchOptions.ContactTypes.Contains(Enums.ContactTypeConsts.Customer))
                {
                    whereString += " AND " + contsTableName + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.Customer).ToString();
                }
                if (!pSearchOptions.ContactTypes.Contains(Enums.ContactTypeConsts.Employee))
                {
                    whereString += " AND " + contsTableName + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.Employee).ToString();
                }
                if (!pSearchOptions.ContactTypes.Contains(Enums.ContactTypeConsts.TravelAgent))
                {
                    whereString += " AND " + contsTableName + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.TravelAgent).ToString();
                }
                if (!pSearchOptions.ContactTypes.Contains(Enums.ContactTypeConsts.TourOperator))
                {
                    whereString += " AND " + contsTableName + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.TourOperator).ToString();
                }
                if (!pSearchOptions.ContactTypes.Contains(Enums.ContactTypeConsts.IntTourOperator))
                {
                    whereString += " AND " + contsTableName + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.IntTourOperator).ToString();
                }
                if (!pSearchOptions.ContactTypes.Contains(Enums.ContactTypeConsts.Company))
                {
                    whereString += " AND " + contsTableName + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.Company).ToString();
                }
                if (!pSearchOptions.ContactTypes.Contains(Enums.ContactTypeConsts.Other))
                {
                    whereString += " AND " + contsTableName + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.Other).ToString();
                }
                if (!pSearchOptions.ContactTypes.Contains(Enums.ContactTypeConsts.PCO))
                {
                    whereString += " AND " + contsTableName + ".ContactTypeID <> " + ((int)Enums.ContactTypeConsts.PCO).ToString();
                }
            }
            // The join with reservations can produce several rows per contact; the GROUP BY folds
            // them back together.
            string sql = "SELECT MAX(" + contsTableName + ".ContactID),MAX(" + titlesTableName + ".Name),MAX(Firstname) AS Firstname,ISNULL(Lastname, '') AS Lastname,ISNULL(EmailAddress, '') AS EmailAddress,ISNULL(TelNumberCell, '') AS TelNumberCell,(SELECT COUNT(*) FROM SxReservationContacts WHERE SxReservationContacts.ContactID=MAX(" + contsTableName + ".ContactID) AND SxReservationContacts.ReservationID IN (SELECT ReservationID FROM SdReservations WHERE SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND NoShow=" + DatabaseHandler.SQLBoolean(false) + "))," + "(SELECT TOP 1 " + countriesTableName + ".Name FROM " + countriesTableName + " WHERE " + countriesTableName + ".CountryID=MAX(" + contsTableName + ".CountryID))," + "MAX(AddressPostalProv),MAX(AddressPostalCity),MAX(AddressPostalCode),MAX(ContactFlag) FROM " + contsTableName + " INNER JOIN " + titlesTableName + " ON " + titlesTableName + ".TitleID=" + contsTableName + ".TitleID " + joinString + string.Format(" WHERE {0}.ContactID != {1} AND {2}.Lastname != 'Out of Service' AND ", contsTableName, 1, contsTableName) + contsTableName + ".IsActive=" + DatabaseHandler.SQLBoolean(true) + whereString + " GROUP BY ISNULL(Lastname, ''), ISNULL(EmailAddress, ''), ISNULL(TelNumberCell, '') ORDER BY Firstname, Lastname ";

            using (IDatabase _db = DatabaseHandler.GetDatabaseHandler())
            {
                _db.CreateCommand(sql);
                // The parameters are added only when reservation dates are used and both bounds
                // differ from the SQL minimum.
                if (pSearchOptions.UseReservationDates)
                {
                    if (pSearchOptions.StartDate != SqlDateTime.MinValue.Value && pSearchOptions.EndDate != SqlDateTime.MinValue.Value)
                    {
                        _db.AddParameter("@StartDate", DbType.DateTime, pSearchOptions.StartDate, ParameterDirection.Input);
                        _db.AddParameter("@EndDate", DbType.DateTime, pSearchOptions.EndDate, ParameterDirection.Input);
                    }
                }
                using (DbDataReader myReader = _db.ExecuteReader())
                {
                    while (myReader.Read())
                    {
                        Structs.MarketingContact newContact = new Structs.MarketingContact();
                        newContact.ContactID = _db.SQLGetId(myReader, 0);
                        // Read with GetString without NULL checks; the ISNULL wrappers in the
                        // SELECT cover last name, email and cell.
                        newContact.TitleName = myReader.GetString(1);
                        newContact.FirstName = myReader.GetString(2);
                        newContact.LastName = myReader.GetString(3);
                        newContact.EmailAddress = myReader.GetString(4);
                        newContact.CellNumber = myReader.GetString(5);
                        newContact.NumberOfVisits = myReader.IsDBNull(6) ? 0 : myReader.GetInt32(6);
                        newContact.AddressCountryName = _db.SQLGetString(myReader, 7);
                        newContact.AddressPostalProv = _db.SQLGetString(myReader, 8);
                        newContact.AddressPostalCity = _db.SQLGetString(myReader, 9);
                        newContact.AddressPostalCode = _db.SQLGetString(myReader, 10);
                        newContact.ContactFlag = myReader.IsDBNull(11) ? 0 : myReader.GetByte(11);
                        // Taken from the search option, not from each row's RedFlag, so it is only
                        // true when the search was limited to blacklisted contacts.
                        newContact.IsBlacklisted = pSearchOptions.OnlyBlackListedContacts;
                        results.Add(newContact);
                    }
                }
            }
            return results;
        }
    }
}
