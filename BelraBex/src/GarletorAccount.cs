/*
 * Maps one row of the shared SdAccounts table onto an editable account object and adds static
 * lookups over accounts and their contacts. An instance is filled either by initialise, which
 * resets most fields and takes country and venue defaults from GarletorCache.ActiveVenue, or by
 * Load, which resets the same way and then reads one row by AccountID or WebGUIDno through doLoad.
 * Save checks the name, then the private save either inserts a row under a new sequence id or
 * updates the existing one, writes activity entries by comparing with a freshly loaded copy of the
 * stored row, and rebuilds GarletorCache.Accounts. Many static helpers search that cached list of
 * AccountsStruct values, while others query the database for a single column. MergeAccountInfo
 * fills blank fields of one account from others, saves it, and then repoints references to the
 * merged ids.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SBase;

using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// Holds the account's values in private m-prefixed fields exposed through pass-through
    /// properties. Values reach the database only through save and come back only through doLoad,
    /// so setting a property changes nothing stored until Save succeeds.
    /// </summary>
    public class GarletorAccount
    {

        /// <summary>
        /// -1 marks an instance with no stored row. save treats any value of 0 or less as new and
        /// takes a sequence value, and Load(int) refuses 0 or less without querying.
        /// </summary>
        private int mAccountID = -1;
        /// <summary>
        /// Read from column 1 in doLoad. When it equals 7, doLoad also reads the staff POS columns
        /// into mStaffPosAccount.
        /// </summary>
        private int mAccountTypeID = -1;
        /// <summary>
        /// Cache behind the AccountType property. doLoad sets it to null so that the type is looked
        /// up again for the newly loaded AccountTypeID.
        /// </summary>
        private GarletorAccountType mAccountType;
        private string mAccountNumber = "";
        /// <summary>
        /// initialise sets this to the active venue's DefaultCountryID; MergeAccountInfo copies a
        /// sub-account's value only when this is 0 or less.
        /// </summary>
        private int mCountryID = -1;
        private string mName = "";
        private string mDescription = "";
        private string mVATRegNo = "";
        private string mCompanyRegNo = "";
        private string mCompanyName = "";
        private string mMerchantNumber = "";

        /// <summary>
        /// doLoad maps a NULL RedFlag column to false, unlike the other flag columns, which are
        /// read without a NULL check.
        /// </summary>
        private bool mRedFlag = false;
        /// <summary>
        /// Starts true; the static IsTaxable likewise answers true when the account is not in the
        /// cache.
        /// </summary>
        private bool mTaxed = true;

        private string mComment = "";
        private string mEmailAddress = "";
        private string mAddrWebURL = "";
        private bool mIsActive = true;
        /// <summary>
        /// Starts true. LoadPosAccounts and CreditLimitExceeded only consider rows whose IsDebtor
        /// column is true.
        /// </summary>
        private bool mIsDebtor = true;
        /// <summary>
        /// Stored in the DepositRequired column; save widens it to double and sends it typed as
        /// DbType.Single, and doLoad reads it back with GetFloat.
        /// </summary>
        private float mDepositPercentage = 0;

        ////Creditor Account in Sales.
        private bool mIsCreditor = false;

        /// <summary>
        /// Mirrors the BlockPos column; LoadPosAccounts and CreditLimitExceeded skip rows where it
        /// is true, and BlockFromPOS reads it directly.
        /// </summary>
        private bool mBlockPos = false;
        /// <summary>
        /// Starts true and is not touched by initialise; doLoad reads column 70 without a NULL
        /// check.
        /// </summary>
        private bool mExcludeGratuities = true;
        /// <summary>
        /// initialise sets it to the active venue's VenueID, so new accounts belong to the venue in
        /// GarletorCache.ActiveVenue.
        /// </summary>
        private int mVenueID = -1;

        ////Credit Card Details.
        private int mCCardID = -1;

        ////Bank Details
        private int mBankID = -1;

        /// <summary>
        /// The account's default contact. RemoveContact clears the stored ContactID column when
        /// that contact is unlinked, and GetMainContact prefers this column over the contact list.
        /// </summary>
        private int mDefaultContactID = -1;

        private int mDefaultRateNameID = -1;

        private int mRealTimeRateNameID = -1;

        /// <summary>
        /// Guid.Empty stands for no web id. Load(Guid) refuses it before querying, and doLoad maps
        /// a NULL WebGUIDno column back to Guid.Empty.
        /// </summary>
        private Guid mWebGUID = System.Guid.Empty;
        private string mFaxNo = "";
        private string mTelNo = "";
        private string mCellNo = "";

        //Postal
        private string mAddressPostalAddress = "";
        private string mAddressPostalProv = "";
        private string mAddressPostalCode = "";
        private string mAddressPostalCity = "";
        /// <summary>
        /// initialise sets it to the venue default country. doLoad substitutes 223 when the column
        /// is NULL, and MergeAccountInfo treats 0 or less as unset.
        /// </summary>
        private int mAddressPostalCntryID = -1;

        //Work
        private string mAddressWorkAddress = "";
        private string mAddressWorkProv = "";
        private string mAddressWorkCode = "";
        private string mAddressWorkCity = "";
        /// <summary>
        /// Same defaults as the postal country: the venue default from initialise, or 223 when the
        /// column is NULL on load.
        /// </summary>
        private int mAddressWorkCntryID = -1;

        /// <summary>
        /// Persisted as SpecialAutoDisplay. doLoad reads it without a NULL check, while the static
        /// GetSpecialAutoDisplay maps NULL to false.
        /// </summary>
        private bool mSpecialAutoDisplay = false;
        private string mSpecialText = "";

        /// <summary>
        /// -1 means no responsible user. doLoad maps NULL to -1, and doActivityLogs turns old and
        /// new ids into user names for its entry.
        /// </summary>
        private int mResponsibleUserID = -1;

        //credit card holder.
        private int mCCardTypeID = -1;

        /// <summary>
        /// Card fields start empty; doLoad overwrites each one only when its column is not NULL, so
        /// a NULL column keeps the initialise value.
        /// </summary>
        private string mCCardNumber = "";
        private string mCCardHolderName = "";
        private string mCCardCVVCode = "";
        /// <summary>
        /// The 1 and 2004 defaults are repeated in initialise. MergeAccountInfo treats a month of 1
        /// or less together with the year 2004 as no expiry set.
        /// </summary>
        private int mCCardExpMonth = 1;
        private int mCCardExpYear = 2004;

        //bank account holder.
        private int mBankAccountTypeID = -1;

        /// <summary>
        /// Bank string fields are read through lSQLDB.SQLGetString and written through
        /// Tables.SQLStringParm with the matching SdAccounts column name.
        /// </summary>
        private string mBankName = "";
        private string mBankBranchName = "";
        private string mBankBranchCode = "";
        private string mBankAccountHolder = "";
        private string mBankAccountNumber = "";
        private string mBankSwiftCode = "";

        /// <summary>
        /// Null unless Load ran with pLoadContacts true, found the row and had a positive
        /// AccountID; it then holds every contact linked to the account, active or not.
        /// </summary>
        private List<SdlContact> mAccountContacts;
        /// <summary>
        /// A struct, so the StaffPosAccount getter returns a copy; to change a field, callers must
        /// assign a whole new sPosAccount back through the property.
        /// </summary>
        private sPosAccount mStaffPosAccount;

        public string AddressPostalAddress { get { return mAddressPostalAddress; } set { mAddressPostalAddress = value; } }

        public string AddressPostalProv { get { return mAddressPostalProv; } set { mAddressPostalProv = value; } }

        public string AddressPostalCode { get { return mAddressPostalCode; } set { mAddressPostalCode = value; } }

        public string AddressPostalCity { get { return mAddressPostalCity; } set { mAddressPostalCity = value; } }

        public int AddressPostalCntryID { get { return mAddressPostalCntryID; } set { mAddressPostalCntryID = value; } }

        /// <summary>
        /// Resolves the postal country id to a name through GarletorCache.GetCountryString, only
        /// for ids above 0; otherwise it returns an empty string. The setter discards its value.
        /// doActivityLogs compares this name, not the id.
        /// </summary>
        public string AddressPostalCntry { get { return mAddressPostalCntryID > 0 ? GarletorCache.GetCountryString(mAddressPostalCntryID) : ""; } set { } }

        public string AddressWorkAddress { get { return mAddressWorkAddress; } set { mAddressWorkAddress = value; } }

        public string AddressWorkProv { get { return mAddressWorkProv; } set { mAddressWorkProv = value; } }

        public string AddressWorkCode { get { return mAddressWorkCode; } set { mAddressWorkCode = value; } }

        public string AddressWorkCity { get { return mAddressWorkCity; } set { mAddressWorkCity = value; } }

        public int AddressWorkCntryID { get { return mAddressWorkCntryID; } set { mAddressWorkCntryID = value; } }

        /// <summary>
        /// Returns an empty string whatever mAddressWorkCntryID holds, and the setter discards its
        /// value; doActivityLogs compares this property, so old and new values always match there.
        /// </summary>
        public string AddressWorkCntry { get { return ""; } set { } }


        /// <summary>
        /// An auto property that initialise does not reset, so it stays null on a new instance
        /// until it is set or loaded; doLoad fills it from column 61.
        /// </summary>
        public string GroupCode { get; set; }

        /// <summary>
        /// Like GroupCode, null until it is set or loaded from column 62, and saved through
        /// Tables.SQLStringParm.
        /// </summary>
        public string VenueReference { get; set; }

        public int CCardTypeID { get { return mCCardTypeID; } set { mCCardTypeID = value; } }

        public string CCardNumber { get { return mCCardNumber; } set { mCCardNumber = value; } }

        public string CCardHolderName { get { return mCCardHolderName; } set { mCCardHolderName = value; } }

        public string CCardCVVCode { get { return mCCardCVVCode; } set { mCCardCVVCode = value; } }

        /// <summary>
        /// No range check is made; doLoad reads the month column with GetByte and the year column
        /// with GetInt16, so the stored column types must match those reads.
        /// </summary>
        public int CCardExpMonth { get { return mCCardExpMonth; } set { mCCardExpMonth = value; } }

        public int CCardExpYear { get { return mCCardExpYear; } set { mCCardExpYear = value; } }

        public int BankAccountTypeID { get { return mBankAccountTypeID; } set { mBankAccountTypeID = value; } }

        public string BankName { get { return mBankName; } set { mBankName = value; } }

        public string BankBranchName { get { return mBankBranchName; } set { mBankBranchName = value; } }

        public string BankBranchCode { get { return mBankBranchCode; } set { mBankBranchCode = value; } }

        public string BankAccountHolder { get { return mBankAccountHolder; } set { mBankAccountHolder = value; } }

        public string BankAccountNumber { get { return mBankAccountNumber; } set { mBankAccountNumber = value; } }

        public string BankSwiftCode { get { return mBankSwiftCode; } set { mBankSwiftCode = value; } }

        /// <summary>
        /// Changing it on a loaded account produces a responsible-person entry in doActivityLogs on
        /// the next successful update.
        /// </summary>
        public int ResponsibleUserID { get { return mResponsibleUserID; } set { mResponsibleUserID = value; } }

        public System.Guid WebGUID { get { return mWebGUID; } set { mWebGUID = value; } }

        /// <summary>
        /// Maps to the ContactID column of SdAccounts; 0 or less means no default contact for
        /// GetMainContact.
        /// </summary>
        public int defaultContactID { get { return mDefaultContactID; } set { mDefaultContactID = value; } }

        public string telNo { get { return mTelNo; } set { mTelNo = value; } }

        public string cellNo { get { return mCellNo; } set { mCellNo = value; } }

        public string faxNo { get { return mFaxNo; } set { mFaxNo = value; } }

        /// <summary>
        /// Stored and returned as given, with no range check.
        /// </summary>
        public float DepositPercentage { get { return mDepositPercentage; } set { mDepositPercentage = value; } }

        /// <summary>
        /// Setting this on a loaded instance makes the next save update the row with that id; a
        /// value of 0 or less makes save insert a new row instead.
        /// </summary>
        public int accountID { get { return mAccountID; } set { mAccountID = value; } }

        /// <summary>
        /// Setting this does not clear mAccountType, so AccountType keeps returning the previously
        /// resolved type until it is set directly or the account is loaded again.
        /// </summary>
        public int accountTypeID { get { return mAccountTypeID; } set { mAccountTypeID = value; } }

        /// <summary>
        /// Resolved lazily from mAccountTypeID through GarletorAccountTypes.GetAccountType and then
        /// reused.
        /// </summary>
        public GarletorAccountType AccountType
        {
            get
            {
                // If the lookup returns null, the null check passes again and the lookup repeats
                // on each access.
                if (mAccountType == null)
                {
                    mAccountType = GarletorAccountTypes.GetAccountType(mAccountTypeID);
                }
                return mAccountType;
            }
            set { mAccountType = value; }
        }

        public string AccountNumber { get { return mAccountNumber; } set { mAccountNumber = value; } }

        public string CompanyName { get { return mCompanyName; } set { mCompanyName = value; } }

        public string MerchantNumber { get { return mMerchantNumber; } set { mMerchantNumber = value; } }

        public bool Taxed { get { return mTaxed; } set { mTaxed = value; } }

        /// <summary>
        /// Save refuses a null or empty name; CheckIfAccountNameExist compares this value without
        /// regard to case.
        /// </summary>
        public string name { get { return mName; } set { mName = value; } }

        public string description { get { return mDescription; } set { mDescription = value; } }

        public int VenueID { get { return mVenueID; } set { mVenueID = value; } }

        public string VATRegNumber { get { return mVATRegNo; } set { mVATRegNo = value; } }

        public string companyRegNumber { get { return mCompanyRegNo; } set { mCompanyRegNo = value; } }

        public string comment { get { return mComment; } set { mComment = value; } }

        public string emailAddress { get { return mEmailAddress; } set { mEmailAddress = value; } }

        public string webURL { get { return mAddrWebURL; } set { mAddrWebURL = value; } }

        public int countryID { get { return mCountryID; } set { mCountryID = value; } }

        public bool redFlag { get { return mRedFlag; } set { mRedFlag = value; } }

        /// <summary>
        /// Several static lists filter on the IsActive column: LoadPosAccounts,
        /// LoadBookedByPayByAccounts, GetContactIDs for contacts, and GetMergableAccounts when
        /// asked to hide inactives.
        /// </summary>
        public bool isActive { get { return mIsActive; } set { mIsActive = value; } }

        public bool BlockPos { get { return mBlockPos; } set { mBlockPos = value; } }

        public bool ExcludeGratuities { get { return mExcludeGratuities; } set { mExcludeGratuities = value; } }

        public bool SpecialAutoDisplay { get { return mSpecialAutoDisplay; } set { mSpecialAutoDisplay = value; } }

        public string SpecialText { get { return mSpecialText; } set { mSpecialText = value; } }

        public sPosAccount StaffPosAccount { get { return mStaffPosAccount; } set { mStaffPosAccount = value; } }

        /// <summary>
        /// Staff POS settings stored in the PosAcc* columns. doLoad leaves RateNameID at -1 and the
        /// rest off unless the account type is 7. initialise instead uses the default struct, whose
        /// RateNameID is 0.
        /// </summary>
        public struct sPosAccount
        {
            public bool IsActive;
            public int RateNameID;
            public bool UseCostPrice;
            public double Percentage;
            public int RoundOption;
        }

        /// <summary>
        /// Exposes the same list reference that doLoad assigns; it is not copied.
        /// </summary>
        public List<SdlContact> AccountContacts { get { return mAccountContacts; } set { mAccountContacts = value; } }

        /// <summary>
        /// Compared with the debtor balance only when mHasCreditLimit is set; saved with
        /// DbType.Currency.
        /// </summary>
        private decimal mCreditLimit = 0.00M;

        public decimal CreditLimit
        {
            get { return mCreditLimit; }
            set { mCreditLimit = value; }
        }

        /// <summary>
        /// When false, CreditLimitExceeded reports false whatever the limit or balance.
        /// </summary>
        private bool mHasCreditLimit = false;

        public bool HasCreditLimit
        {
            get { return mHasCreditLimit; }
            set { mHasCreditLimit = value; }
        }

        /// <summary>
        /// Buyer fields are reset to empty strings by initialise, and doLoad maps NULL columns to
        /// empty strings.
        /// </summary>
        public string BuyerLPONumber { get; set; }

        public string BuyerTPIN { get; set; }

        public string BuyerRegName { get; set; }
        
        public string BuyerTaxAccName { get; set; }

        public string BuyerAddress { get; set; }


        ////*********************************************************************************
        ///// <summary>
        /////create a new account, default country to Venue default
        ///// </summary>
        public GarletorAccount()
        {
            // initialise reads GarletorCache.ActiveVenue, so a venue must be active before an
            // account is constructed.
            this.initialise();
        }

        ////*********************************************************************************
        /////load an exsisting account from the database and populate its public properties.
        ////*********************************************************************************
        public GarletorAccount(int pAccountID)
        {
            // An id of 0 still goes to Load, which calls initialise and returns false. A missing
            // row also leaves the object blank with accountID -1, and the Load result is dropped,
            // so callers test accountID to see whether a row was found.
            if (pAccountID >= 0)
            {
                this.Load(pAccountID, false);
            }
            else
            {
                this.initialise();
            }
        }

        ////*********************************************************************************
        /////load an exsisting account from the database and populate its public properties.
        ////*********************************************************************************
        public GarletorAccount(int pAccountID, bool pLoadContacts)
        {
            // Same as the single-argument constructor, except that pLoadContacts also fills
            // AccountContacts when the row is found.
            if (pAccountID >= 0)
            {
                this.Load(pAccountID, pLoadContacts);
            }
            else
            {
                this.initialise();
            }
        }


        /// <summary>
        /// Resets only the address, country, venue, web id, email, card, bank, buyer, staff POS and
        /// credit limit fields. Name, description, account number, flags and the account id keep
        /// their current values, so a failed Load on a reused instance leaves those from the
        /// earlier row.
        /// </summary>
        public void initialise()
        {
            this.mAddressPostalAddress = "";
            this.mAddressPostalProv = "";
            this.mAddressPostalCode = "";
            this.mAddressPostalCity = "";
            // The postal, work and main country all start as the active venue's DefaultCountryID.
            this.mAddressPostalCntryID = GarletorCache.ActiveVenue.DefaultCountryID;

            this.mAddressWorkAddress = "";
            this.mAddressWorkProv = "";
            this.mAddressWorkCode = "";
            this.mAddressWorkCity = "";
            this.mAddressWorkCntryID = GarletorCache.ActiveVenue.DefaultCountryID;

            this.mCountryID = GarletorCache.ActiveVenue.DefaultCountryID;
            this.mVenueID = GarletorCache.ActiveVenue.VenueID;
            // Guid.Empty is the no-web-id marker that Load(Guid) refuses.
            this.mWebGUID = System.Guid.Empty;
            this.mEmailAddress = "";

            this.CCardTypeID = -1;
            this.CCardNumber = "";
            this.CCardHolderName = "";
            this.CCardCVVCode = "";
            this.CCardExpMonth = 1;
            // Keeps the same 1 and 2004 defaults as the field initialisers, which MergeAccountInfo
            // relies on to spot an unset expiry.
            this.CCardExpYear = 2004;

            this.BankAccountTypeID = -1;
            this.BankName = "";
            this.BankBranchName = "";
            this.BankBranchCode = "";
            this.BankAccountHolder = "";
            this.BankAccountNumber = "";
            this.BankSwiftCode = "";

            this.BuyerLPONumber = string.Empty;
            this.BuyerTPIN = string.Empty;
            this.BuyerRegName = string.Empty;
            this.BuyerTaxAccName = string.Empty;
            this.BuyerAddress = string.Empty;

            // The default struct leaves RateNameID at 0 and every flag false, which differs from
            // the -1 that doLoad uses for accounts of other types.
            mStaffPosAccount = new sPosAccount();
            mCreditLimit = 0.00M;
            mHasCreditLimit = false;
        }

        /// <summary>
        /// Replaces the whole GarletorCache.Accounts list with an unfiltered query of every
        /// account. save calls it after each write, and getName calls it when an id is not in the
        /// cache.
        /// </summary>
        public static void Reload()
        {
            GarletorCache.Accounts = GetAccountsStruct();
        }

        ////*********************************************************************************
        /////load an exsisting account from the database and populate its public properties.
        ////*********************************************************************************
        public bool Load(System.Guid pWebGUID, bool pLoadContacts)
        {
            // The reset comes before the guard, so even a refused call leaves the instance
            // cleared.
            initialise();

            if (pWebGUID.Equals(System.Guid.Empty))
            {
                return false;
            }
            // Passes -1 as the id so that doLoad builds its WHERE clause on WebGUIDno.
            return doLoad(-1, pWebGUID, pLoadContacts);
        }

        public bool Load(int pAccountID, bool pLoadContacts)
        {
            initialise();

            // Ids of 0 and below are rejected here without a query, although the int constructors
            // pass 0 on to this method.
            if (pAccountID <= 0)
            {
                return false;
            }
            return doLoad(pAccountID, System.Guid.Empty, pLoadContacts);

        }

        /// <summary>
        /// Reads one SdAccounts row by positive id, or else by web guid, into the fields by column
        /// ordinal, optionally loads the linked contacts, and returns whether a row was found. Any
        /// failure is rethrown wrapped with the account id.
        /// </summary>
        private bool doLoad(int pAccountID, System.Guid pWebGUID, bool pLoadContacts)
        {
            string cCommand;
            bool cRetVal = false;

            try
            {
                // Fields are read by position, so any column added or moved in this list must
                // shift every later ordinal in the reader block; the GarletorCache.GetFieldName
                // pieces sit at ordinals 25, 39, 42 and 57.
                cCommand = "SELECT AccountID , AccountTypeID, CountryID, Name, Description, VATRegNo, CompanyRegNo, Comment, Email, AddrWebURL, RedFlag, CCardID, BankID, IsActive, IsDebtor, IsCreditor, BlockPos, Taxed, DepositRequired, AccountNumber, CompanyName, MerchantNumber, VenueID, ContactID, WebGUIDno" + GarletorCache.GetFieldName(", RateNameID")
                    + ", TelNumberCell, TelNumberWork, FaxNumberWork, AddressPostalAddress, AddressPostalProv, AddressPostalCode, AddressPostalCity, AddressPostalCntryID, AddressWorkAddress, AddressWorkProv, AddressWorkCode, AddressWorkCity, AddressWorkCntryID"
                    + GarletorCache.GetFieldName(", RealTime_RateNameID") + ", SpecialAutoDisplay, SpecialText" + GarletorCache.GetFieldName(", Responsible_UserID") + ", CCardTypeID, CCardNumber, CCardHolderName, CCardCVVCode, CCardExpMonth, CCardExpYear, BankAccountTypeID, BankName, BankBranchName, BankBranchCode, BankAccountHolder, BankAccountNumber, BankSwiftCode, PosAccIsActive"
                    + GarletorCache.GetFieldName(", PosAccRateNameID") + ", PosAccUseCostPrice, PosAccPercIncrement, PosAccRoundOption, GroupCode, VenueReference, CreditLimit, HasCreditLimit, BuyerLPONumber, BuyerTPIN, BuyerRegName, BuyerTaxAccName, BuyerAddress, ExcludeGratuities FROM " + GarletorCache.GetSharedTableName("SdAccounts");

                // A positive id wins over the guid; Load(Guid) passes -1 so that the guid branch
                // is taken.
                if (pAccountID > 0)
                {
                    cCommand += " WHERE AccountID=" + pAccountID.ToString();
                }
                else
                {
                    // The guid is formatted with Guid.ToString(), the hyphenated 36-character
                    // form, and placed inside quotes.
                    cCommand += " WHERE WebGUIDno='" + pWebGUID.ToString() + "'";
                }

                using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
                {
                    lSQLDB.CreateCommand(cCommand);
                    using (System.Data.Common.DbDataReader loReader = lSQLDB.ExecuteReader())
                    {
                        // Only the first row is read. With no row, cRetVal stays false and the
                        // fields keep the values set by initialise.
                        if (loReader.Read())
                        {
                            this.mAccountID = lSQLDB.SQLGetId(loReader, 0);
                            this.mAccountTypeID = lSQLDB.SQLGetId(loReader, 1);
                            // Drops any cached account type so that AccountType resolves the newly
                            // read type id.
                            this.mAccountType = null;
                            this.mCountryID = lSQLDB.SQLGetId(loReader, 2);
                            this.mName = loReader.IsDBNull(3) ? "" : loReader.GetString(3);
                            this.mDescription = loReader.IsDBNull(4) ? "" : loReader.GetString(4);
                            this.mVATRegNo = loReader.IsDBNull(5) ? "" : loReader.GetString(5);
                            this.mCompanyRegNo = loReader.IsDBNull(6) ? "" : loReader.GetString(6);
                            this.mComment = loReader.IsDBNull(7) ? "" : loReader.GetString(7);
                            this.mEmailAddress = loReader.IsDBNull(8) ? "" : loReader.GetString(8);
                            this.mAddrWebURL = loReader.IsDBNull(9) ? "" : loReader.GetString(9);
                            this.mRedFlag = loReader.IsDBNull(10) ? false : loReader.GetBoolean(10);
                            // IsActive, IsDebtor, IsCreditor, BlockPos and Taxed are read without
                            // an IsDBNull check, so these columns must not be NULL; a NULL throws
                            // and reaches the catch below.
                            this.mIsActive = loReader.GetBoolean(13);
                            this.mIsDebtor = loReader.GetBoolean(14);
                            this.mIsCreditor = loReader.GetBoolean(15);
                            this.mBlockPos = loReader.GetBoolean(16);
                            this.mTaxed = loReader.GetBoolean(17);
                            // GetFloat expects DepositRequired to come back as a single-precision
                            // value.
                            this.mDepositPercentage = loReader.GetFloat(18);
                            this.mAccountNumber = loReader.IsDBNull(19) ? "" : loReader.GetString(19);
                            this.mCompanyName = loReader.IsDBNull(20) ? "" : loReader.GetString(20);
                            this.mMerchantNumber = loReader.IsDBNull(21) ? "" : loReader.GetString(21);
                            this.mVenueID = lSQLDB.SQLGetId(loReader, 22);
                            this.mDefaultContactID = lSQLDB.SQLGetId(loReader, 23);
                            this.mWebGUID = loReader.IsDBNull(24) ? System.Guid.Empty : loReader.GetGuid(24);
                            this.mDefaultRateNameID = lSQLDB.SQLGetId(loReader, 25);
                            this.mCellNo = loReader.IsDBNull(26) ? "" : loReader.GetString(26);
                            this.mTelNo = loReader.IsDBNull(27) ? "" : loReader.GetString(27);
                            this.mFaxNo = loReader.IsDBNull(28) ? "" : loReader.GetString(28);
                            this.mAddressPostalAddress = loReader.IsDBNull(29) ? "" : loReader.GetString(29);
                            this.mAddressPostalProv = loReader.IsDBNull(30) ? "" : loReader.GetString(30);
                            this.mAddressPostalCode = loReader.IsDBNull(31) ? "" : loReader.GetString(31);
                            this.mAddressPostalCity = loReader.IsDBNull(32) ? "" : loReader.GetString(32);
                            // A NULL postal country becomes 223 here, not the venue default that
                            // initialise uses.
                            this.mAddressPostalCntryID = loReader.IsDBNull(33) ? 223 : loReader.GetInt32(33);
                            this.mAddressWorkAddress = loReader.IsDBNull(34) ? "" : loReader.GetString(34);
                            this.mAddressWorkProv = loReader.IsDBNull(35) ? "" : loReader.GetString(35);
                            this.mAddressWorkCode = loReader.IsDBNull(36) ? "" : loReader.GetString(36);
                            this.mAddressWorkCity = loReader.IsDBNull(37) ? "" : loReader.GetString(37);
                            this.mAddressWorkCntryID = loReader.IsDBNull(38) ? 223 : loReader.GetInt32(38);
                            this.mRealTimeRateNameID = lSQLDB.SQLGetId(loReader, 39);
                            this.mSpecialAutoDisplay = loReader.GetBoolean(40);
                            this.mSpecialText = loReader.IsDBNull(41) ? "" : loReader.GetString(41);
                            // A NULL responsible user maps to -1, the no-user value used across
                            // this class.
                            this.mResponsibleUserID = (loReader.IsDBNull(42)) ? -1 : loReader.GetInt32(42);
                            this.mCCardTypeID = lSQLDB.SQLGetId(loReader, 43);
                            // Each card column is assigned only when not NULL, so a NULL keeps the
                            // initialise default, such as an expiry month of 1.
                            if (!loReader.IsDBNull(44))
                            {
                                this.mCCardNumber = loReader.GetString(44);
                            }
                            if (!loReader.IsDBNull(45))
                            {
                                this.mCCardHolderName = loReader.GetString(45);
                            }
                            if (!loReader.IsDBNull(46))
                            {
                                this.mCCardCVVCode = loReader.GetString(46);
                            }
                            if (!loReader.IsDBNull(47))
                            {
                                // GetByte and GetInt16 fix the expected column types for the
                                // expiry month and year.
                                this.mCCardExpMonth = loReader.GetByte(47);
                            }
                            if (!loReader.IsDBNull(48))
                            {
                                this.mCCardExpYear = loReader.GetInt16(48);
                            }
                            this.mBankAccountTypeID = lSQLDB.SQLGetId(loReader, 49);
                            this.mBankName = lSQLDB.SQLGetString(loReader, 50);
                            this.mBankBranchName = lSQLDB.SQLGetString(loReader, 51);
                            this.mBankBranchCode = lSQLDB.SQLGetString(loReader, 52);
                            this.mBankAccountHolder = lSQLDB.SQLGetString(loReader, 53);
                            this.mBankAccountNumber = lSQLDB.SQLGetString(loReader, 54);
                            this.mBankSwiftCode = lSQLDB.SQLGetString(loReader, 55);

                            // Every account starts with inactive staff POS settings and a
                            // RateNameID of -1; only type 7 accounts read the PosAcc columns.
                            mStaffPosAccount = new sPosAccount { IsActive = false, RateNameID = -1, UseCostPrice = false, Percentage = 0, RoundOption = 0 };
                            if (mAccountTypeID == 7)
                            {
                                // Read first because the rate chosen below depends on it.
                                var pUseCostPrice = !loReader.IsDBNull(58) && loReader.GetBoolean(58); ;
                                // RateNameID is -1 when cost price is used; otherwise it is column
                                // 57 when that is above 0, else the venue's DefaultRateNameID.
                                // Example: with UseCostPrice false and column 57 at 0, the venue
                                // default is used. Percentage is stored as decimal and converted
                                // to double.
                                mStaffPosAccount = new sPosAccount()
                                {
                                    IsActive = !loReader.IsDBNull(56) && loReader.GetBoolean(56),
                                    RateNameID = pUseCostPrice ? -1 : (lSQLDB.SQLGetId(loReader, 57) <= 0 ? GarletorCache.ActiveVenue.DefaultRateNameID : lSQLDB.SQLGetId(loReader, 57)),
                                    UseCostPrice = pUseCostPrice,
                                    Percentage = loReader.IsDBNull(59) ? 0 : Convert.ToDouble(loReader.GetDecimal(59)),
                                    RoundOption = loReader.IsDBNull(60) ? 0 : loReader.GetInt32(60)
                                };
                            }

                            GroupCode = lSQLDB.SQLGetString(loReader, 61);
                            VenueReference = lSQLDB.SQLGetString(loReader, 62);

                            // Credit limit and flag come through the handler's SQLGetDecimal and
                            // SQLGetBoolean helpers, not direct reader calls.
                            mCreditLimit = lSQLDB.SQLGetDecimal(loReader, 63);
                            mHasCreditLimit = lSQLDB.SQLGetBoolean(loReader, 64);

                            BuyerLPONumber = (loReader.IsDBNull(65)) ? "" : loReader.GetString(65);
                            BuyerTPIN = (loReader.IsDBNull(66)) ? "" : loReader.GetString(66);
                            BuyerRegName = (loReader.IsDBNull(67)) ? "" : loReader.GetString(67);
                            BuyerTaxAccName = (loReader.IsDBNull(68)) ? "" : loReader.GetString(68);
                            BuyerAddress = (loReader.IsDBNull(69)) ? "" : loReader.GetString(69);
                            // Read without a NULL check, like the other non-nullable flags.
                            ExcludeGratuities = loReader.GetBoolean(70);

                            cRetVal = true;
                        }
                    }
                }

                // Contacts are fetched only after the reader and connection are disposed, and only
                // when a row was found and they were requested.
                if (cRetVal & pLoadContacts)
                {
                    if (this.mAccountID > 0)
                    {
                        mAccountContacts = GarletorAccount.GetContacts(this.mAccountID);
                    }
                }

            }
            catch (Exception ex)
            {
                // The message uses accountID, which is -1 when the failure happens before the id
                // column is read.
                throw new Exception("GarletorAccount : Error in Accounts table, could not load Account (" + accountID.ToString() + ")'s details...", ex);
            }

            return (cRetVal);
        }

        /// <summary>
        /// Returns false without touching the database when the name is null or empty. error then
        /// holds a KeyValuePair of two resource strings, the no-name message and the accounts
        /// caption; on other paths it stays null.
        /// </summary>
        public bool Save(int pActiveUserID, out object error)
        {
            error = null;

            if (String.IsNullOrEmpty(name))
            {
                error = new KeyValuePair<string, string>(SBase.GarletorResources.getValue("strNoName"), SBase.GarletorResources.getValue("strAccounts"));
                return false;
            }
            // Any exception from the write comes out of save wrapped, not through error.
            return this.save("", -1, pActiveUserID);
        }

        /// <summary>
        /// Inserts or updates the SdAccounts row from the fields, logs changes against the previous
        /// stored state for updates, then rebuilds the account cache. Returns true when the
        /// statement affected at least one row; any failure is rethrown wrapped with the account
        /// id.
        /// </summary>
        private bool save(string linkTableName, int linkToID, int pActiveUserID)
        {
            bool retVal = false;
            string cCommand;

            bool isnew = false;
            try
            {
                // Starts blank with accountID -1; it is only loaded for updates, and
                // doActivityLogs ignores it while its id stays at 0 or less.
                GarletorAccount lOldAccount = new GarletorAccount();
                // Accounts with an id of 0 or less are new and get their id from SdlSequence
                // before the INSERT, which lists AccountID explicitly.
                if (this.mAccountID <= 0)
                {
                    isnew = true;
                    this.mAccountID = SdlSequence.GetNextValue("SdAccounts");
                    // The parameter names are fixed, even where GarletorCache.GetFieldName
                    // supplies the column name, so the same AddParameter calls below serve both
                    // statements.
                    cCommand = "INSERT INTO " + GarletorCache.GetSharedTableName("SdAccounts") + " ( AccountTypeID,CountryID,Name,Description,VATRegNo,CompanyRegNo,Comment,Email,AddrWebURL,RedFlag,CCardID,BankID,IsActive,IsDebtor,IsCreditor,BlockPos,DepositRequired,AccountNumber,ContactID"
                        + GarletorCache.GetFieldName(",RateNameID") + GarletorCache.GetFieldName(",RealTime_RateNameID") + ",VenueID,Taxed,CompanyName,MerchantNumber,WebGUIDno,TelNumberCell,TelNumberWork,FaxNumberWork,AddressPostalAddress,AddressPostalProv,AddressPostalCode,AddressPostalCity,AddressPostalCntryID"
                        + ",AddressWorkAddress,AddressWorkProv,AddressWorkCode,AddressWorkCity,AddressWorkCntryID,SpecialAutoDisplay,SpecialText" + GarletorCache.GetFieldName(",Responsible_UserID") + ",CCardTypeID,CCardNumber,CCardHolderName,CCardCVVCode,CCardExpMonth,CCardExpYear,BankAccountTypeID,BankName,BankBranchName,BankBranchCode,BankAccountHolder,BankAccountNumber,BankSwiftCode,AccountID,PosAccIsActive"
                        + GarletorCache.GetFieldName(",PosAccRateNameID") + ", PosAccUseCostPrice, PosAccPercIncrement, PosAccRoundOption, GroupCode, VenueReference, CreditLimit , HasCreditLimit ,BuyerLPONumber,BuyerTPIN,BuyerRegName,BuyerTaxAccName,BuyerAddress,ExcludeGratuities) VALUES ( "
                        + "@AccountTypeID,@CountryID,@Name,@Description,@VATRegNo,@CompanyRegNo,@Comment,@Email,@AddrWebURL,@RedFlag,@CCardID,@BankID,@IsActive,@IsDebtor,@IsCreditor,@BlockPos,@DepositRequired,@AccountNumber,@ContactID,@RateNameID,@RealTime_RateNameID"
                        + ",@VenueID,@Taxed,@CompanyName,@MerchantNumber,@WebGUIDno,@TelNumberCell,@TelNumberWork,@FaxNumberWork,@AddressPostalAddress,@AddressPostalProv,@AddressPostalCode,@AddressPostalCity,@AddressPostalCntryID,@AddressWorkAddress,@AddressWorkProv,@AddressWorkCode,@AddressWorkCity"
                        + ",@AddressWorkCntryID,@SpecialAutoDisplay,@SpecialText,@Responsible_UserID,@CCardTypeID,@CCardNumber,@CCardHolderName,@CCardCVVCode,@CCardExpMonth,@CCardExpYear,@BankAccountTypeID,@BankName,@BankBranchName,@BankBranchCode,@BankAccountHolder,@BankAccountNumber,@BankSwiftCode"
                        + ",@AccountID,@PosAccIsActive,@PosAccRateNameID,@PosAccUseCostPrice, @PosAccPercIncrement, @PosAccRoundOption,@GroupCode,@VenueReference,@CreditLimit ,@HasCreditLimit ,@BuyerLPONumber,@BuyerTPIN,@BuyerRegName,@BuyerTaxAccName,@BuyerAddress,@ExcludeGratuities)";
                }
                else
                {
                    // The stored row is loaded before the UPDATE so that doActivityLogs can
                    // compare the old values with the new ones.
                    try
                    {
                        lOldAccount.Load(this.mAccountID, false);
                    }
                    catch (Exception exOld)
                    {
                        // A failed load of the old state is only logged, so the update still runs;
                        // if it failed before the row was read, lOldAccount keeps id -1 and no
                        // activity entries are written.
                        SBase.Utils.WriteLog(exOld, SBase.Utils.LogType.Error);
                    }

                    // Updates every column by AccountID, so fields left at initialise values on
                    // this instance overwrite what is stored.
                    cCommand = "UPDATE " + GarletorCache.GetSharedTableName("SdAccounts") + " SET AccountTypeID = @AccountTypeID,CountryID=@CountryID,Name=@Name,Description=@Description,VATRegNo=@VATRegNo,CompanyRegNo=@CompanyRegNo," +
                        "Comment=@Comment,Email=@Email,AddrWebURL=@AddrWebURL,RedFlag=@RedFlag,CCardID=@CCardID,BankID=@BankID,IsActive=@IsActive,IsDebtor=@IsDebtor,IsCreditor=@IsCreditor,BlockPos=@BlockPos," +
                        "DepositRequired=@DepositRequired,AccountNumber=@AccountNumber,ContactID=@ContactID," + GarletorCache.GetFieldName("RateNameID") + "=@RateNameID," + GarletorCache.GetFieldName("RealTime_RateNameID") + "=@RealTime_RateNameID,VenueID=@VenueID,Taxed=@Taxed,CompanyName=@CompanyName,MerchantNumber=@MerchantNumber,WebGUIDno=@WebGUIDno,TelNumberCell=@TelNumberCell,TelNumberWork=@TelNumberWork,FaxNumberWork=@FaxNumberWork,AddressPostalAddress=@AddressPostalAddress,AddressPostalProv=@AddressPostalProv,AddressPostalCode=@AddressPostalCode," +
                        "AddressPostalCity=@AddressPostalCity,AddressPostalCntryID=@AddressPostalCntryID,AddressWorkAddress=@AddressWorkAddress,AddressWorkProv=@AddressWorkProv,AddressWorkCode=@AddressWorkCode,AddressWorkCity=@AddressWorkCity,AddressWorkCntryID=@AddressWorkCntryID,SpecialAutoDisplay=@SpecialAutoDisplay,SpecialText=@SpecialText"
                        + "," + GarletorCache.GetFieldName("Responsible_UserID") + "=@Responsible_UserID,CCardTypeID=@CCardTypeID,CCardNumber=@CCardNumber,CCardHolderName=@CCardHolderName,CCardCVVCode=@CCardCVVCode,CCardExpMonth=@CCardExpMonth,CCardExpYear=@CCardExpYear,BankAccountTypeID=@BankAccountTypeID,BankName=@BankName,BankBranchName=@BankBranchName" +
                        ",BankBranchCode=@BankBranchCode,BankAccountHolder=@BankAccountHolder,BankAccountNumber=@BankAccountNumber,BankSwiftCode=@BankSwiftCode,PosAccIsActive=@PosAccIsActive " +
                        ", " + GarletorCache.GetFieldName("PosAccRateNameID") + "=@PosAccRateNameID, PosAccUseCostPrice=@PosAccUseCostPrice, PosAccPercIncrement=@PosAccPercIncrement, PosAccRoundOption=@PosAccRoundOption,GroupCode=@GroupCode "
                        + ",VenueReference=@VenueReference ,CreditLimit=@CreditLimit ,HasCreditLimit=@HasCreditLimit ,BuyerLPONumber=@BuyerLPONumber,BuyerTPIN=@BuyerTPIN,BuyerRegName=@BuyerRegName,BuyerTaxAccName=@BuyerTaxAccName,BuyerAddress=@BuyerAddress,ExcludeGratuities=@ExcludeGratuities WHERE AccountID=@AccountID";
                }

                // Parameters are bound by name, so the order of the AddParameter calls does not
                // need to follow the column order of either statement.
                using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
                {
                    lSQLDB.CreateCommand(cCommand);

                    lSQLDB.AddParameter("@AccountTypeID", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mAccountTypeID), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@CountryID", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mCountryID), System.Data.ParameterDirection.Input);
                    // Name is the only string here passed to Tables.SQLStringParm with false as
                    // the last argument; all the others pass true.
                    lSQLDB.AddParameter("@Name", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "Name", this.mName, false), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@Description", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "Description", this.mDescription, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@VATRegNo", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "VATRegNo", this.mVATRegNo, true), System.Data.ParameterDirection.Input);

                    lSQLDB.AddParameter("@CompanyRegNo", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "CompanyRegNo", this.mCompanyRegNo, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@Comment", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "Comment", this.mComment, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@Email", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "Email", this.mEmailAddress, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@AddrWebURL", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "AddrWebURL", this.mAddrWebURL, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@RedFlag", System.Data.DbType.Boolean, this.mRedFlag, System.Data.ParameterDirection.Input);

                    lSQLDB.AddParameter("@CCardID", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mCCardID), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@BankID", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mBankID), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@IsActive", System.Data.DbType.Boolean, this.mIsActive, System.Data.ParameterDirection.Input);

                    lSQLDB.AddParameter("@IsDebtor", System.Data.DbType.Boolean, this.mIsDebtor, System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@IsCreditor", System.Data.DbType.Boolean, this.mIsCreditor, System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@BlockPos", System.Data.DbType.Boolean, this.mBlockPos, System.Data.ParameterDirection.Input);
                    // The float is widened to double and sent as DbType.Single.
                    lSQLDB.AddParameter("@DepositRequired", System.Data.DbType.Single, (double)this.mDepositPercentage, System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@AccountNumber", System.Data.DbType.String, Utils.SQLStringPar(this.mAccountNumber, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@ContactID", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mDefaultContactID), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@RateNameID", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mDefaultRateNameID), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@RealTime_RateNameID", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mRealTimeRateNameID), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@VenueID", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mVenueID), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@Taxed", System.Data.DbType.Boolean, this.mTaxed, System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@CompanyName", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "CompanyName", this.mCompanyName, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@MerchantNumber", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "MerchantNumber", this.mMerchantNumber, true), System.Data.ParameterDirection.Input);

                    // Sent as is, so an unset account stores Guid.Empty rather than NULL.
                    lSQLDB.AddParameter("@WebGUIDno", System.Data.DbType.Guid, this.mWebGUID, System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@TelNumberCell", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "TelNumberCell", this.mCellNo, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@TelNumberWork", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "TelNumberWork", this.mTelNo, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@FaxNumberWork", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "FaxNumberWork", this.mFaxNo, true), System.Data.ParameterDirection.Input);

                    lSQLDB.AddParameter("@AddressPostalAddress", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "AddressPostalAddress", this.mAddressPostalAddress, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@AddressPostalProv", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "AddressPostalProv", this.mAddressPostalProv, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@AddressPostalCode", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "AddressPostalCode", this.mAddressPostalCode, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@AddressPostalCity", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "AddressPostalCity", this.mAddressPostalCity, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@AddressPostalCntryID", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mAddressPostalCntryID), System.Data.ParameterDirection.Input);

                    lSQLDB.AddParameter("@AddressWorkAddress", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "AddressWorkAddress", this.mAddressWorkAddress, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@AddressWorkProv", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "AddressWorkProv", this.mAddressWorkProv, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@AddressWorkCode", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "AddressWorkCode", this.mAddressWorkCode, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@AddressWorkCity", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "AddressWorkCity", this.mAddressWorkCity, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@AddressWorkCntryID", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mAddressWorkCntryID), System.Data.ParameterDirection.Input);

                    lSQLDB.AddParameter("@SpecialAutoDisplay", System.Data.DbType.Boolean, this.mSpecialAutoDisplay, System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@SpecialText", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "SpecialText", this.mSpecialText, true), System.Data.ParameterDirection.Input);

                    lSQLDB.AddParameter("@Responsible_UserID", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mResponsibleUserID), System.Data.ParameterDirection.Input);

                    //credit cards
                    lSQLDB.AddParameter("@CCardTypeID", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mCCardTypeID), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@CCardNumber", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "CCardNumber", this.mCCardNumber, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@CCardHolderName", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "CCardHolderName", this.mCCardHolderName, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@CCardCVVCode", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "CCardCVVCode", this.mCCardCVVCode, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@CCardExpMonth", System.Data.DbType.String, Utils.SQLSetIdParm(this.mCCardExpMonth), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@CCardExpYear", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mCCardExpYear), System.Data.ParameterDirection.Input);

                    //Bank Details
                    lSQLDB.AddParameter("@BankAccountTypeID", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mBankAccountTypeID), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@BankName", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "BankName", this.mBankName, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@BankBranchName", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "BankBranchName", this.mBankBranchName, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@BankBranchCode", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "BankBranchCode", this.mBankBranchCode, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@BankAccountHolder", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "BankAccountHolder", this.mBankAccountHolder, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@BankAccountNumber", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "BankAccountNumber", this.mBankAccountNumber, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@BankSwiftCode", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "BankSwiftCode", this.mBankSwiftCode, true), System.Data.ParameterDirection.Input);

                    // Used as an inserted value by the INSERT and as the row key in the WHERE
                    // clause of the UPDATE.
                    lSQLDB.AddParameter("@AccountID", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mAccountID), System.Data.ParameterDirection.Input);

                    //POS Setup
                    lSQLDB.AddParameter("@PosAccIsActive", System.Data.DbType.Boolean, this.mStaffPosAccount.IsActive, System.Data.ParameterDirection.Input);
                    // With cost price on, -1 is sent directly, bypassing Utils.SQLSetIdParm, which
                    // matches the -1 that doLoad assigns in that case.
                    lSQLDB.AddParameter("@PosAccRateNameID", System.Data.DbType.Int32, (mStaffPosAccount.UseCostPrice ? -1 : Utils.SQLSetIdParm(this.mStaffPosAccount.RateNameID)), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@PosAccUseCostPrice", System.Data.DbType.Boolean, this.mStaffPosAccount.UseCostPrice, System.Data.ParameterDirection.Input);
                    // The double percentage is sent as DbType.Currency, and doLoad reads it back
                    // with GetDecimal.
                    lSQLDB.AddParameter("@PosAccPercIncrement", System.Data.DbType.Currency, this.mStaffPosAccount.Percentage, System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@PosAccRoundOption", System.Data.DbType.Int32, Utils.SQLSetIdParm(this.mStaffPosAccount.RoundOption), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@GroupCode", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "GroupCode", this.GroupCode, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@VenueReference", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "VenueReference", this.VenueReference, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@CreditLimit", System.Data.DbType.Currency, this.mCreditLimit, System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@HasCreditLimit", System.Data.DbType.Boolean, this.mHasCreditLimit, System.Data.ParameterDirection.Input);

                    lSQLDB.AddParameter("@BuyerLPONumber", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "BuyerLPONumber", BuyerLPONumber, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@BuyerTPIN", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "BuyerTPIN", BuyerTPIN, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@BuyerRegName", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "BuyerRegName", BuyerRegName, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@BuyerTaxAccName", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "BuyerTaxAccName", BuyerTaxAccName, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@BuyerAddress", System.Data.DbType.String, Tables.SQLStringParm("SdAccounts", "BuyerAddress", BuyerAddress, true), System.Data.ParameterDirection.Input);
                    lSQLDB.AddParameter("@ExcludeGratuities", System.Data.DbType.Boolean, this.mExcludeGratuities, System.Data.ParameterDirection.Input);
                    
                    // An UPDATE whose AccountID matches no row affects 0 rows and returns false
                    // without throwing.
                    retVal = (lSQLDB.ExecuteNonQuery() > 0) ? true : false;
                }
                // Activity entries are written only for updates that changed a row; inserts are
                // never compared.
                if (!isnew & retVal)
                {
                    doActivityLogs(lOldAccount, pActiveUserID);
                }
                // The cache is rebuilt even when no row was affected, so the next name or tax
                // lookup sees the current table.
                Reload();
            }
            catch (Exception ex)
            {
                throw new Exception("Error updating Account " + this.mAccountID.ToString(), ex);
            }
            return (retVal);
        } //end of Save()

        /// <summary>
        /// Writes one activity entry per changed field, holding the old and new text, under the
        /// account id and the acting user. Any failure is logged and swallowed, so the save that
        /// already committed still reports success, and entries written before the failure remain.
        /// </summary>
        private void doActivityLogs(GarletorAccount pOldAccount, int pActiveUserID)
        {
            try
            {
                // An old state with no id means the comparison baseline was never loaded, so
                // nothing is logged.
                if (pOldAccount.accountID <= 0) return;
                // An acting user id of 0 or less also suppresses all entries.
                if (pActiveUserID <= 0) return;

                // String != compares by value and is case-sensitive, so a change only in letter
                // case is logged too.
                if (pOldAccount.name != this.name)
                {
                    SdlActivityLog.AddActivity("User changed account's name from '" + pOldAccount.name + "' to '" + this.name + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                if (pOldAccount.AccountNumber != this.AccountNumber)
                {
                    SdlActivityLog.AddActivity("User changed account's account number from '" + pOldAccount.AccountNumber + "' to '" + this.AccountNumber + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                if (pOldAccount.mVATRegNo != this.mVATRegNo)
                {
                    SdlActivityLog.AddActivity("User changed account's tax reg number from '" + pOldAccount.mVATRegNo + "' to '" + this.mVATRegNo + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                if (pOldAccount.mCompanyRegNo != this.mCompanyRegNo)
                {
                    SdlActivityLog.AddActivity("User changed account's company reg number from '" + pOldAccount.mCompanyRegNo + "' to '" + this.mCompanyRegNo + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                if (pOldAccount.emailAddress != this.emailAddress)
                {
                    SdlActivityLog.AddActivity("User changed account's email address from '" + pOldAccount.emailAddress + "' to '" + this.emailAddress + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                if (pOldAccount.AddressPostalAddress != this.AddressPostalAddress)
                {
                    SdlActivityLog.AddActivity("User changed account's postal address from '" + pOldAccount.AddressPostalAddress + "' to '" + this.AddressPostalAddress + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                if (pOldAccount.AddressPostalCity != this.AddressPostalCity)
                {
                    SdlActivityLog.AddActivity("User changed account's postal address city from '" + pOldAccount.AddressPostalCity + "' to '" + this.AddressPostalCity + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                // Compares the resolved country names, not the ids. Example: old id 0 and new id
                // -1 both give an empty string, so no entry is written.
                if (pOldAccount.AddressPostalCntry != this.AddressPostalCntry)
                {
                    SdlActivityLog.AddActivity("User changed account's postal address country from '" + pOldAccount.AddressPostalCntry + "' to '" + this.AddressPostalCntry + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                if (pOldAccount.AddressPostalProv != this.AddressPostalProv)
                {
                    SdlActivityLog.AddActivity("User changed account's postal address province from '" + pOldAccount.AddressPostalProv + "' to '" + this.AddressPostalProv + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                if (pOldAccount.AddressPostalCode != this.AddressPostalCode)
                {
                    SdlActivityLog.AddActivity("User changed account's postal address code from '" + pOldAccount.AddressPostalCode + "' to '" + this.AddressPostalCode + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                if (pOldAccount.AddressWorkAddress != this.AddressWorkAddress)
                {
                    SdlActivityLog.AddActivity("User changed account's work address from '" + pOldAccount.AddressWorkAddress + "' to '" + this.AddressWorkAddress + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                if (pOldAccount.AddressWorkCity != this.AddressWorkCity)
                {
                    SdlActivityLog.AddActivity("User changed account's work address city from '" + pOldAccount.AddressWorkCity + "' to '" + this.AddressWorkCity + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                // Both sides of this comparison come from AddressWorkCntry, which returns an empty
                // string, so this branch never logs.
                if (pOldAccount.AddressWorkCntry != this.AddressWorkCntry)
                {
                    SdlActivityLog.AddActivity("User changed account's work address country from '" + pOldAccount.AddressWorkCntry + "' to '" + this.AddressWorkCntry + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                if (pOldAccount.AddressWorkProv != this.AddressWorkProv)
                {
                    SdlActivityLog.AddActivity("User changed account's work address province from '" + pOldAccount.AddressWorkProv + "' to '" + this.AddressWorkProv + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                if (pOldAccount.AddressWorkCode != this.AddressWorkCode)
                {
                    SdlActivityLog.AddActivity("User changed account's work address code from '" + pOldAccount.AddressWorkCode + "' to '" + this.AddressWorkCode + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                if (pOldAccount.telNo != this.telNo)
                {
                    SdlActivityLog.AddActivity("User changed account's tel number from '" + pOldAccount.telNo + "' to '" + this.telNo + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                if (pOldAccount.cellNo != this.cellNo)
                {
                    SdlActivityLog.AddActivity("User changed account's cell number from '" + pOldAccount.cellNo + "' to '" + this.cellNo + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }
                // Compares ids, then looks both users up in GarletorCache.Users to put readable
                // names in the entry.
                if (pOldAccount.ResponsibleUserID != this.ResponsibleUserID)
                {
                    // One pass collects the old and the new user. A null cache leaves the list
                    // null, and both names stay empty.
                    List<SdlUser> lUserList = (GarletorCache.Users == null) ? null : GarletorCache.Users.FindAll(delegate(SdlUser U) { return U.UserID == pOldAccount.ResponsibleUserID || U.UserID == this.ResponsibleUserID; });
                    string lOldUserName = "";
                    string lNewUserName = "";
                    if (lUserList != null && lUserList.Count > 0)
                    {
                        // An id not found in the cache leaves its name empty. Example: moving from
                        // -1 to a known user logs a change from an empty name to that user's full
                        // name.
                        for (int i = 0; i < lUserList.Count; i++)
                        {
                            if (lUserList[i].UserID == pOldAccount.ResponsibleUserID)
                            { lOldUserName = lUserList[i].Firstname + " " + lUserList[i].Lastname; }
                            if (lUserList[i].UserID == this.ResponsibleUserID)
                            { lNewUserName = lUserList[i].Firstname + " " + lUserList[i].Lastname; }
                        }
                    }
                    SdlActivityLog.AddActivity("User changed account's responsible person from '" + lOldUserName + "' to '" + lNewUserName + "'", Enums.ActivityCategory.Account, this.mAccountID, pActiveUserID);
                }

            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
            }

        }

        /// <summary>
        /// Returns true when the remaining credit is below pTotal. Example: limit 1000, balance 800
        /// and total 250 give 200 &lt; 250, so true; a total of 200 gives false. Accounts that are
        /// blocked, not debtors, inactive, missing or without HasCreditLimit give false.
        /// </summary>
        public static bool CreditLimitExceeded(int pAccID, decimal pTotal)
        {
            string sql = "SELECT CreditLimit, HasCreditLimit FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE BlockPos=" + DatabaseHandler.SQLBoolean(false) + " AND IsDebtor=" + DatabaseHandler.SQLBoolean(true) + " AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND AccountID=" + pAccID.ToString();
            decimal lCurrentBalance = 0.00M;
            decimal lCreditLimit = 0.00M;
            // Only the first ageing entry's balance is used. This call sits outside the try, so
            // its exceptions reach the caller unwrapped.
            List<Structs.DebtorAgeing> lDebtList = SdhDebtor.GetDebtorAgeingDebtor(pAccID);
            if (lDebtList != null && lDebtList.Count > 0)
            {
                lCurrentBalance = lDebtList[0].balance;
            }
            try
            {
                using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
                {
                    lSQLDB.CreateCommand(sql);
                    using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                    {
                        // The loop ends on the first row, either through the break or through the
                        // return.
                        while (lReader.Read())
                        {
                            lCreditLimit = lSQLDB.SQLGetDecimal(lReader, 0);
                            // With the limit flag off, the loop ends and the method falls through
                            // to return false.
                            if (lSQLDB.SQLGetBoolean(lReader, 1) == false) break;
                            return ((lCreditLimit - lCurrentBalance) < pTotal);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("GarletorAccount : Could not get account names", ex);
            }
            return false;
        }

        /// <summary>
        /// Unlinks a contact by setting its AccountID to Utils.SQLSetIdStr(-1). If it was the
        /// account's default contact, the account's ContactID is cleared too. Ids of 0 or less
        /// return false without any database work.
        /// </summary>
        public static bool RemoveContact(int pAccountID, int pContactID)
        {
            if (pContactID <= 0 || pAccountID <= 0)
            {
                return false;
            }

            string cCommand = String.Empty;

            // Loaded before the try, so errors while loading the account are not wrapped by the
            // catch below.
            GarletorAccount lOldAccount = new GarletorAccount(pAccountID);

            try
            {
                cCommand = "UPDATE " + GarletorCache.GetSharedTableName("SdContacts") + " SET AccountID=" + Utils.SQLSetIdStr(-1) + " WHERE ContactID = " + pContactID.ToString();
                using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
                {
                    lSQLDB.CreateCommand(cCommand);
                    // The rows-affected count is not checked, so the method returns true even when
                    // the contact id matches no row.
                    lSQLDB.ExecuteNonQuery();
                    // A missing account has defaultContactID -1, which never equals the positive
                    // pContactID, so the second UPDATE is skipped for it.
                    if (pContactID == lOldAccount.defaultContactID)
                    {
                        cCommand = "UPDATE  " + GarletorCache.GetSharedTableName("SdAccounts") + " SET ContactID=" + Utils.SQLSetIdStr(-1) + " WHERE AccountID = " + lOldAccount.accountID.ToString();
                        lSQLDB.CreateCommand(cCommand);
                        lSQLDB.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("GarletorAccount : Could not remove account contact", ex);
            }

            return true;
        }

        /// <summary>
        /// Links a contact to the account by rewriting the contact's AccountID, which moves it off
        /// any account it was linked to before. Returns true only when a contact row was updated.
        /// </summary>
        public static bool AddContact(int pAccountID, int pContactID)
        {
            if (pContactID <= 0 || pAccountID <= 0)
            {
                return false;
            }

            bool retVal = false;
            string cCommand = String.Empty;

            GarletorAccount lAccount = new GarletorAccount(pAccountID);

            try
            {
                // Only the contact row changes; the account's default ContactID is left as it was.
                cCommand = "UPDATE " + GarletorCache.GetSharedTableName("SdContacts") + " SET AccountID=" + Utils.SQLSetIdStr(pAccountID) + " WHERE ContactID = " + pContactID.ToString();

                using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
                {
                    lSQLDB.CreateCommand(cCommand);
                    retVal = lSQLDB.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("GarletorAccount : Could not add account contact", ex);
            }

            return retVal;
        }

        /// <summary>
        /// Returns a contact built from the account's stored ContactID when that is not NULL and
        /// above 0, otherwise from one active contact linked to the account. A negative account id
        /// skips the query and yields SdlContact(-1).
        /// </summary>
        public static SdlContact GetMainContact(int pAccountID)
        {
            int lContactID = -1;
            string cCommand;

            if (pAccountID >= 0)
            {
                try
                {

                    // T-SQL batch: @AccContactID carries the account id, and @IsActive is the
                    // database form of true from DatabaseHandler.SQLBoolean.
                    cCommand = "DECLARE @AccContactID AS INT, @IsActive AS BIT SET @AccContactID = " + pAccountID.ToString() + "; SET @IsActive = " + DatabaseHandler.SQLBoolean(true) + ";";
                    cCommand += " SELECT CASE WHEN (((SELECT Y.ContactID FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " AS Y WHERE Y.AccountID = @AccContactID) IS NOT NULL) AND ";
                    cCommand += " ((SELECT X.ContactID FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " AS X WHERE X.AccountID = @AccContactID) > 0))";
                    cCommand += " THEN (SELECT Z.ContactID FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " AS Z WHERE Z.AccountID = @AccContactID)";
                    // TOP 1 has no ORDER BY here, so which of several active contacts is returned
                    // is left to the database.
                    cCommand += " ELSE (SELECT TOP 1 Z.ContactID FROM " + GarletorCache.GetSharedTableName("SdContacts") + " AS Z WHERE Z.AccountID = @AccContactID AND Z.IsActive = @IsActive)";
                    cCommand += " END";

                    using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
                    {
                        lSQLDB.CreateCommand(cCommand);
                        using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                        {
                            // With no row, lContactID stays -1 and the returned contact is built
                            // from that id.
                            if (lReader.Read())
                            {
                                lContactID = lSQLDB.SQLGetId(lReader, 0);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Error getting main contact for account " + pAccountID.ToString(), ex);
                }
            }
            return new SdlContact(lContactID);
        }

        /// <summary>
        /// Returns the ids of the active contacts linked to the account, in database order, or an
        /// empty list for a negative id. There is no try here, so database errors propagate
        /// unwrapped.
        /// </summary>
        public static List<int> GetContactIDs(int pAccountID)
        {
            List<int> lcontactIDList = new List<int>();
            string cCommand;

            if (pAccountID >= 0)
            {

                cCommand = "SELECT ContactID FROM " + GarletorCache.GetSharedTableName("SdContacts") + " WHERE AccountID = " + pAccountID.ToString() + " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
                using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
                {

                    lSQLDB.CreateCommand(cCommand);
                    using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lcontactIDList.Add(lSQLDB.SQLGetId(lReader, 0));
                        }
                    }
                }

            }

            return lcontactIDList;

        }

        /// <summary>
        /// Flattens every contact linked to the account, active or not, into AccountContactDetails
        /// rows. The address comes from the contact's work fields and the country name is resolved
        /// through SdlCountries.
        /// </summary>
        public static List<Structs.AccountContactDetails> GetContactDetails(int pAccountID)
        {
            List<Structs.AccountContactDetails> lDetails = new List<Structs.AccountContactDetails>();

            List<SdlContact> lContactList = GetContacts(pAccountID);
            // Fetched once for all rows; GetName may trigger a cache reload on a miss.
            string lAccountName = GetName(pAccountID);
            foreach (SdlContact lContact in lContactList)
            {
                lDetails.Add(new Structs.AccountContactDetails()
                {
                    AccountID = pAccountID,
                    AccountName = lAccountName,
                    ContactID = lContact.ContactID,
                    ContactName = lContact.Firstname + " " + lContact.Lastname,
                    ContactEmail = lContact.EmailAddress,
                    ContactTelNo = lContact.TelNumberWork,
                    ContactMobile = lContact.TelNumberCell,
                    ContactFax = lContact.FaxNumberWork,
                    ContactCountry = SdlCountries.getName(lContact.CountryID),
                    ContactProv = lContact.AddressWorkProv,
                    ContactCity = lContact.AddressWorkCity,
                    ContactAddress = lContact.AddressWorkAddress,
                    ContactCode = lContact.AddressWorkCode
                });
            }
            return lDetails;
        }

        /// <summary>
        /// Prefers the contact as linked to this account. If it is not linked, it loads the contact
        /// by id alone, so a contact from another account still yields details, paired with this
        /// account's name.
        /// </summary>
        public static Structs.AccountContactDetails GetContactDetails(int pAccountID, int pContactID)
        {

            SdlContact lContact = GetContact(pAccountID, pContactID);
            // GetContact returns a blank SdlContact when nothing matches, which is detected by a
            // ContactID of 0 or less.
            if (lContact.ContactID <= 0 && pContactID > 0)
            {
                ////contact not linked to the account
                lContact = new SdlContact(pContactID);

            }

            string lAccountName = GetName(pAccountID);
            return (new Structs.AccountContactDetails()
            {
                AccountID = pAccountID,
                AccountName = lAccountName,
                ContactID = lContact.ContactID,
                ContactName = lContact.Firstname + " " + lContact.Lastname,
                ContactEmail = lContact.EmailAddress,
                ContactTelNo = lContact.TelNumberWork,
                ContactMobile = lContact.TelNumberCell,
                ContactFax = lContact.FaxNumberWork,
                ContactCountry = SdlCountries.getName(lContact.CountryID),
                ContactProv = lContact.AddressWorkProv,
                ContactCity = lContact.AddressWorkCity,
                ContactAddress = lContact.AddressWorkAddress,
                ContactCode = lContact.AddressWorkCode
            });
        }

        /// <summary>
        /// Returns the first linked contact whose full name equals pBookedByContactPerson, or a new
        /// blank SdlContact when none matches.
        /// </summary>
        public static SdlContact GetAccountContact(int pAccountID, string pBookedByContactPerson)
        {
            List<SdlContact> lContact = GarletorAccount.GetContacts(pAccountID, pBookedByContactPerson);
            if (lContact != null && lContact.Count > 0)
            {
                return lContact[0];
            }
            return new SdlContact();
        }

        /// <summary>
        /// Loads every contact with this AccountID through SdlContact.Load, with no IsActive
        /// filter; the column is qualified with the shared table name.
        /// </summary>
        public static List<SdlContact> GetContacts(int pAccountID)
        {
            SdlContact lContact = new SdlContact();
            string lContactTable = GarletorCache.GetSharedTableName("SdContacts");
            return lContact.Load("WHERE " + lContactTable + ".AccountID=" + pAccountID.ToString());
        }

        /// <summary>
        /// Matches on both the account and the contact id, so a contact linked elsewhere yields a
        /// blank SdlContact.
        /// </summary>
        public static SdlContact GetContact(int pAccountID, int pContactID)
        {
            SdlContact lContact = new SdlContact();
            string lContactTable = GarletorCache.GetSharedTableName("SdContacts");
            List<SdlContact> lContactList = lContact.Load("WHERE " + lContactTable + ".AccountID=" + pAccountID.ToString() + " AND " + lContactTable + ".ContactID =" + pContactID.ToString());
            if (lContactList != null && lContactList.Count > 0)
            {
                return lContactList[0];
            }
            return new SdlContact();
        }

        public static List<SdlContact> GetContacts(int pAccountID, string pBookedByContactPerson)
        {
            SdlContact lContact = new SdlContact();
            string lContactTable = GarletorCache.GetSharedTableName("SdContacts");
            // Matches Firstname and Lastname joined by one space. A null name becomes empty, and
            // single quotes are doubled, so O'Neil is sent as O''Neil. Under SQL Server's default
            // settings, a NULL first or last name makes the joined value NULL, so such contacts
            // never match.
            return lContact.Load("WHERE " + lContactTable + ".AccountID=" + pAccountID.ToString() + " and ((" + lContactTable + ".Firstname + ' ' + " + lContactTable + ".Lastname) = '" + (pBookedByContactPerson ?? "").Replace("'", "''") + "')");
        }

        /// <summary>
        /// Case-insensitive name check against the cached account list, which is loaded first if it
        /// is null. A positive pAccountID skips that account so an account can keep its own name;
        /// pAccountName must not be null, since ToLower is called on it.
        /// </summary>
        public static bool CheckIfAccountNameExist(string pAccountName, int pAccountID = -1)
        {
            bool retval = false;
            if (GarletorCache.Accounts == null)
            {
                GarletorAccount.Reload();
            }
            if (GarletorCache.Accounts != null)
            {
                foreach (Structs.AccountsStruct lAccount in GarletorCache.Accounts)
                {
                    if (pAccountID > 0 && pAccountID == lAccount.mAccountID) continue;
                    // Cached names are never null, because GetAccountsStruct maps NULL to an empty
                    // string. Example: "Acme" matches a cached "ACME".
                    if (lAccount.mName.ToLower() == pAccountName.ToLower())
                    {
                        retval = true;
                        break;
                    }
                }
            }
            return retval;
        }


        /////<summary>
        /////Return account name given account id
        /////</summary>

        public static string GetName(int accountID)
        {
            // Allows one cache reload and retry when the id is not found.
            return getName(accountID, true);
        }

        /// <summary>
        /// Searches GarletorCache.Accounts for the id. On a miss with pReload true and a positive
        /// id, it reloads the cache and retries once with pReload false, so the recursion stops
        /// after one level. Example: id 42 missing after the reload returns an empty string.
        /// </summary>
        private static string getName(int accountID, bool pReload)
        {
            bool found = false;
            string retVal = "";

            if (GarletorCache.Accounts == null)
            {
                GetAccountsStruct();
            }
            if (GarletorCache.Accounts != null)
            {
                foreach (Structs.AccountsStruct account in GarletorCache.Accounts)
                {
                    if (account.mAccountID == accountID)
                    {
                        found = true;
                        retVal = account.mName;
                        break;
                    }
                }
            }
            // Ids of 0 or less never trigger a reload, so they return an empty string at once when
            // not cached.
            if (pReload && accountID > 0 && !found)
            {
                Reload();
                retVal = getName(accountID, false);
            }
            return retVal;
        }

        ////<summary>
        ////Return whether account has special information on auto display
        ////</summary>
        public static bool GetSpecialAutoDisplay(int accountID)
        {
            // Queries the column directly rather than the cache; NULL and a missing row both give
            // false.
            bool retVal = false;
            string cTable = GarletorCache.GetSharedTableName("SdAccounts");
            string cCommand = "SELECT SpecialAutoDisplay FROM " + cTable + " WHERE " + cTable + ".AccountID=" + accountID.ToString();

            using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
            {
                lSQLDB.CreateCommand(cCommand);
                using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                {
                    if (lReader.Read())
                    {
                        retVal = lReader.IsDBNull(0) ? false : lReader.GetBoolean(0);
                    }
                }
            }
            return retVal;
        }


        ////<summary>
        ////Return account special text given account id
        ////</summary>
        public static string GetSpecialText(int accountID)
        {
            // Direct query; a NULL or missing row gives an empty string.
            string retVal = "";
            string cTable = GarletorCache.GetSharedTableName("SdAccounts");
            string cCommand = "SELECT SpecialText FROM " + cTable + " WHERE " + cTable + ".AccountID=" + accountID.ToString();

            using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
            {
                lSQLDB.CreateCommand(cCommand);
                using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                {
                    if (lReader.Read())
                    {
                        retVal = lReader.IsDBNull(0) ? "" : lReader.GetString(0);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// True when any other account already uses pAccountNumber. Pass the account's own id so it
        /// is excluded; a new account can pass -1. A null number becomes '', which matches stored
        /// empty strings but not NULL columns.
        /// </summary>
        public static bool CheckAccountExists(int pAccountID, string pAccountNumber)
        {
            int ldetailCount = SBase.Utils.CountRows(GarletorCache.GetSharedTableName("SdAccounts"), "WHERE AccountID<>" + pAccountID.ToString() + " AND AccountNumber='" + (pAccountNumber ?? "").Replace("'", "''") + "'");
            return ldetailCount > 0;
        }

        /// <summary>
        /// Falls back to the venue's DefaultReservationRateNameID when the id is 0 or less, when
        /// SdlAgentRates has no default rate for the account, or when that rate is 0 or less.
        /// </summary>
        public static int GetDefaultReservationRateNameID(int pAccountID)
        {
            int lRateID = -1;
            if (pAccountID <= 0)
            {
                return GarletorCache.ActiveVenue.DefaultReservationRateNameID;
            }
            string cCommand;
            cCommand = "SELECT RateNameID FROM SdlAgentRates WHERE AccountID=" + pAccountID.ToString() + " AND IsDefaultRate=" + DatabaseHandler.SQLBoolean(true);
            using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
            {
                lSQLDB.CreateCommand(cCommand);
                using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                {
                    // Only the first default-rate row is used if several are flagged.
                    if (lReader.Read())
                    {
                        lRateID = lSQLDB.SQLGetId(lReader, 0);
                    }
                }
            }
            if (lRateID <= 0)
            {
                lRateID = GarletorCache.ActiveVenue.DefaultReservationRateNameID;
            }
            return lRateID;
        }

        /// <summary>
        /// Unlike the reservation rate, there is no venue fallback: with no flagged row the result
        /// is -1.
        /// </summary>
        public static int GetRealTimeRateNameID(int pAccountID)
        {
            int lRateID = -1;
            string cCommand;
            cCommand = "SELECT RateNameID FROM SdlAgentRates WHERE AccountID=" + pAccountID.ToString() + " AND IsDefaultRealTimeRate=" + DatabaseHandler.SQLBoolean(true);
            using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
            {
                lSQLDB.CreateCommand(cCommand);
                using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                {
                    if (lReader.Read())
                    {
                        lRateID = lSQLDB.SQLGetId(lReader, 0);
                    }
                }
            }
            return lRateID;
        }

        /// <summary>
        /// Direct query of VATRegNo; a NULL or missing row gives an empty string.
        /// </summary>
        public static string getVatRegNo(int accountID)
        {
            string retVal = "";
            string cTable = GarletorCache.GetSharedTableName("SdAccounts");
            string cCommand = "SELECT VATRegNo FROM " + cTable + " WHERE " + cTable + ".AccountID=" + accountID.ToString();

            using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
            {
                lSQLDB.CreateCommand(cCommand);
                using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                {
                    if (lReader.Read())
                    {
                        retVal = lReader.IsDBNull(0) ? "" : lReader.GetString(0);
                    }
                }
            }
            return retVal;
        }

        /////<summary>
        /////Return deposit percentage given account id
        /////</summary>
        public static float getDepositPercentage(int accountID)
        {
            // Reads the deposit percentage from the cache, filling the cache first if it is null.
            // There is no reload on a miss, so an id missing from the cache gives 0.
            float retVal = 0f;
            if (GarletorCache.Accounts == null)
            {
                GarletorCache.Accounts = GetAccountsStruct("");
            }
            if (GarletorCache.Accounts != null)
            {
                foreach (Structs.AccountsStruct account in GarletorCache.Accounts)
                {
                    if (account.mAccountID == accountID)
                    {
                        retVal = account.mDepositPerc;
                        break;
                    }
                }
            }
            return retVal;
        }

        /////<summary>
        /////Return account number given account id
        /////</summary>
        public static string GetAccountNumber(int pAccountID)
        {
            // Direct query; a NULL or missing row gives an empty string.
            string retVal = "";
            string cTable = GarletorCache.GetSharedTableName("SdAccounts");
            string cCommand;

            cCommand = "SELECT AccountNumber FROM " + cTable + " WHERE " + cTable + ".AccountID=" + pAccountID.ToString();

            using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
            {
                lSQLDB.CreateCommand(cCommand);
                using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                {

                    if (lReader.Read())
                    {
                        retVal = lReader.IsDBNull(0) ? "" : lReader.GetString(0);
                    }
                }
            }
            return retVal;
        }

        //get contact num
        public static string GetTelNumber(int accountID)
        {
            // Reads TelNumberWork, the same column doLoad maps to telNo; a NULL or missing row
            // gives an empty string.
            string retVal = "";
            string cTable = GarletorCache.GetSharedTableName("SdAccounts");
            string cCommand;

            cCommand = "SELECT TelNumberWork FROM " + cTable + " WHERE " + cTable + ".AccountID=" + accountID.ToString();

            using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
            {
                lSQLDB.CreateCommand(cCommand);
                using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                {
                    if (lReader.Read())
                    {
                        retVal = lReader.IsDBNull(0) ? "" : lReader.GetString(0);
                    }
                }
            }
            return retVal;
        }

        /////<summary>
        /////Return whether an account can have sales at POS 
        /////</summary>
        public static bool BlockFromPOS(int pAccID)
        {
            // A missing row gives false; the column is read without a NULL check.
            bool retVal = false;
            string cTable = GarletorCache.GetSharedTableName("SdAccounts");

            string cCommand = "SELECT BlockPos FROM " + cTable + " WHERE AccountID=" + pAccID.ToString();

            using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
            {
                lSQLDB.CreateCommand(cCommand);
                using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                {
                    if (lReader.Read())
                    {
                        retVal = lReader.GetBoolean(0);
                    }
                }
            }
            return retVal;
        }

        /////<summary>
        /////Return whether an account is flagged red
        /////</summary>
        public static bool IsRedFlag(int pAccID)
        {
            // Unlike doLoad, this reads RedFlag without a NULL check; a missing row gives false.
            bool retVal = false;
            string cTable = GarletorCache.GetSharedTableName("SdAccounts");

            string cCommand = "SELECT RedFlag FROM " + cTable + " WHERE AccountID=" + pAccID.ToString();

            using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
            {
                lSQLDB.CreateCommand(cCommand);
                using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                {
                    if (lReader.Read())
                    {
                        retVal = lReader.GetBoolean(0);
                    }
                }
            }
            return retVal;
        }

        /////<summary>
        /////Return whether an account is a debtor
        /////</summary>
        public static bool IsDebtorAccount(int pAccID)
        {
            // A missing row gives false; the column is read without a NULL check.
            bool retVal = false;
            string cTable = GarletorCache.GetSharedTableName("SdAccounts");

            string cCommand = "SELECT IsDebtor FROM " + cTable + " WHERE AccountID=" + pAccID.ToString();

            using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
            {
                lSQLDB.CreateCommand(cCommand);
                using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                {
                    if (lReader.Read())
                    {
                        retVal = lReader.GetBoolean(0);
                    }
                }
            }
            return retVal;
        }

        /////<summary>
        /////Return whether account is taxable
        /////</summary>
        public static bool IsTaxable(int pAccountID)
        {
            // Uses only the cache and never loads it, so a null cache or an unknown id answers
            // true.
            bool retVal = true;

            if (GarletorCache.Accounts != null)
            {
                foreach (Structs.AccountsStruct lTmpAccount in GarletorCache.Accounts)
                {
                    if (lTmpAccount.mAccountID == pAccountID)
                    {
                        retVal = lTmpAccount.mTaxed;
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Fills each blank or unset field of the main account from the other listed accounts,
        /// skipping ids of 0 or less and the main id. Because a filled field is no longer blank,
        /// the first account in list order supplies each value. Flags, limits and staff POS
        /// settings are not merged. Returns false when the main save fails.
        /// </summary>
        public static bool MergeAccountInfo(List<int> pAccountIDs, int pMainAccountID, int pActiveUserID)
        {
            int lAccountID = -1;

            // A main id of 0 or less yields a blank account, so the merged result would be
            // inserted as a new row by Save.
            GarletorAccount lMainAccount = new GarletorAccount(pMainAccountID, false);
            foreach (int lAccountIDFromList in pAccountIDs)
            {
                lAccountID = lAccountIDFromList;
                if (lAccountID <= 0 || lAccountID == pMainAccountID) continue;
                GarletorAccount lSubAccount = new GarletorAccount(lAccountID, false);
                if (lMainAccount.countryID <= 0)
                    lMainAccount.countryID = lSubAccount.countryID;
                if (lMainAccount.defaultContactID <= 0)
                    lMainAccount.defaultContactID = lSubAccount.defaultContactID;
                // null, empty and whitespace-only strings all count as blank. Example: main telNo
                // "" with sub-accounts holding "111" then "222" ends as "111".
                if (lMainAccount.AccountNumber == null || lMainAccount.AccountNumber.Trim() == "")
                    lMainAccount.AccountNumber = lSubAccount.AccountNumber;
                if (lMainAccount.comment == null || lMainAccount.comment.Trim() == "")
                    lMainAccount.comment = lSubAccount.comment;
                if (lMainAccount.CompanyName == null || lMainAccount.CompanyName.Trim() == "")
                    lMainAccount.CompanyName = lSubAccount.CompanyName;
                if (lMainAccount.companyRegNumber == null || lMainAccount.companyRegNumber.Trim() == "")
                    lMainAccount.companyRegNumber = lSubAccount.companyRegNumber;
                if (lMainAccount.description == null || lMainAccount.description.Trim() == "")
                    lMainAccount.description = lSubAccount.description;
                if (lMainAccount.emailAddress == null || lMainAccount.emailAddress.Trim() == "")
                    lMainAccount.emailAddress = lSubAccount.emailAddress;
                if (lMainAccount.MerchantNumber == null || lMainAccount.MerchantNumber.Trim() == "")
                    lMainAccount.MerchantNumber = lSubAccount.MerchantNumber;
                // Taking a sub-account's name lets Save pass its non-empty name check when the
                // main account had none.
                if (lMainAccount.name == null || lMainAccount.name.Trim() == "")
                    lMainAccount.name = lSubAccount.name;
                if (lMainAccount.webURL == null || lMainAccount.webURL.Trim() == "")
                    lMainAccount.webURL = lSubAccount.webURL;
                if (lMainAccount.VATRegNumber == null || lMainAccount.VATRegNumber.Trim() == "")
                    lMainAccount.VATRegNumber = lSubAccount.VATRegNumber;
                if (lMainAccount.cellNo == null || lMainAccount.cellNo.Trim() == "")
                    lMainAccount.cellNo = lSubAccount.cellNo;
                if (lMainAccount.faxNo == null || lMainAccount.faxNo.Trim() == "")
                    lMainAccount.faxNo = lSubAccount.faxNo;
                if (lMainAccount.telNo == null || lMainAccount.telNo.Trim() == "")
                    lMainAccount.telNo = lSubAccount.telNo;
                if (lMainAccount.AddressPostalAddress == null || lMainAccount.AddressPostalAddress.Trim() == "")
                    lMainAccount.AddressPostalAddress = lSubAccount.AddressPostalAddress;
                if (lMainAccount.AddressPostalCity == null || lMainAccount.AddressPostalCity.Trim() == "")
                    lMainAccount.AddressPostalCity = lSubAccount.AddressPostalCity;
                // Id-valued fields count as unset at 0 or less.
                if (lMainAccount.AddressPostalCntryID <= 0)
                    lMainAccount.AddressPostalCntryID = lSubAccount.AddressPostalCntryID;
                if (lMainAccount.AddressPostalCode == null || lMainAccount.AddressPostalCode.Trim() == "")
                    lMainAccount.AddressPostalCode = lSubAccount.AddressPostalCode;
                if (lMainAccount.AddressPostalProv == null || lMainAccount.AddressPostalProv.Trim() == "")
                    lMainAccount.AddressPostalProv = lSubAccount.AddressPostalProv;
                if (lMainAccount.AddressWorkAddress == null || lMainAccount.AddressWorkAddress.Trim() == "")
                    lMainAccount.AddressWorkAddress = lSubAccount.AddressWorkAddress;
                if (lMainAccount.AddressWorkCity == null || lMainAccount.AddressWorkCity.Trim() == "")
                    lMainAccount.AddressWorkCity = lSubAccount.AddressWorkCity;
                if (lMainAccount.AddressWorkCntryID <= 0)
                    lMainAccount.AddressWorkCntryID = lSubAccount.AddressWorkCntryID;
                if (lMainAccount.AddressWorkCode == null || lMainAccount.AddressWorkCode.Trim() == "")
                    lMainAccount.AddressWorkCode = lSubAccount.AddressWorkCode;
                if (lMainAccount.AddressWorkProv == null || lMainAccount.AddressWorkProv.Trim() == "")
                    lMainAccount.AddressWorkProv = lSubAccount.AddressWorkProv;
                if (lMainAccount.CCardTypeID <= 0)
                    lMainAccount.CCardTypeID = lSubAccount.CCardTypeID;
                if (lMainAccount.CCardNumber == null || lMainAccount.CCardNumber.Trim() == "")
                    lMainAccount.CCardNumber = lSubAccount.CCardNumber;
                if (lMainAccount.CCardHolderName == null || lMainAccount.CCardHolderName.Trim() == "")
                    lMainAccount.CCardHolderName = lSubAccount.CCardHolderName;
                if (lMainAccount.CCardCVVCode == null || lMainAccount.CCardCVVCode.Trim() == "")
                    lMainAccount.CCardCVVCode = lSubAccount.CCardCVVCode;
                // The month and year are copied together, and only while the main account still
                // has the initialise defaults of month 1 or less and year 2004.
                if (lMainAccount.CCardExpMonth <= 1 && lMainAccount.CCardExpYear == 2004)
                {
                    lMainAccount.CCardExpMonth = lSubAccount.CCardExpMonth;
                    lMainAccount.CCardExpYear = lSubAccount.CCardExpYear;
                }
                if (lMainAccount.BankAccountTypeID <= 0)
                    lMainAccount.BankAccountTypeID = lSubAccount.BankAccountTypeID;
                if (lMainAccount.BankName == null || lMainAccount.BankName.Trim() == "")
                    lMainAccount.BankName = lSubAccount.BankName;
                if (lMainAccount.BankBranchName == null || lMainAccount.BankBranchName.Trim() == "")
                    lMainAccount.BankBranchName = lSubAccount.BankBranchName;
                if (lMainAccount.BankBranchCode == null || lMainAccount.BankBranchCode.Trim() == "")
                    lMainAccount.BankBranchCode = lSubAccount.BankBranchCode;
                if (lMainAccount.BankAccountHolder == null || lMainAccount.BankAccountHolder.Trim() == "")
                    lMainAccount.BankAccountHolder = lSubAccount.BankAccountHolder;
                if (lMainAccount.BankAccountNumber == null || lMainAccount.BankAccountNumber.Trim() == "")
                    lMainAccount.BankAccountNumber = lSubAccount.BankAccountNumber;
                if (lMainAccount.BankSwiftCode == null || lMainAccount.BankSwiftCode.Trim() == "")
                    lMainAccount.BankSwiftCode = lSubAccount.BankSwiftCode;
            }
            bool lRetVal = false;
            object err;
            // The error from Save is discarded; a false result only stops the reference update
            // below.
            if (lMainAccount.Save(pActiveUserID, out err))
            {
                GarletorCache.Accounts = GarletorCache.Accounts;
                lRetVal = true;
            }
            if (lRetVal)
            {
                // Account references are repointed to the main id only after the merged account
                // has been saved.
                Tables.UpdateAccountIDsAfterMerge(pAccountIDs, pMainAccountID);
            }
            return lRetVal;
        }

        /// <summary>
        /// Lists accounts whose type id is at or above Enums.AccountType.Customer, optionally only
        /// active ones, ordered by name, company and id, for choosing merge candidates.
        /// </summary>
        public static List<Structs.MergableAccounts> GetMergableAccounts(bool pHideInactives)
        {
            string cCommand;
            int cRetVal = 0;
            int lAccountID = -1;
            int lLastAccountID = -1;
            string lAddress = "";

            Structs.MergableAccounts lMergableAccount;
            List<Structs.MergableAccounts> lList = new List<Structs.MergableAccounts>();


            try
            {
                cCommand = "SELECT A.AccountID,A.Name,A.CompanyName,A.AccountNumber,A.TelNumberWork,A.AddressWorkProv,A.AddressWorkCode,A.AddressWorkAddress FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " A WHERE AccountTypeID>=" + ((int)Enums.AccountType.Customer).ToString();

                if (pHideInactives)
                {
                    cCommand += " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
                }

                cCommand += " ORDER BY A.Name,A.CompanyName,A.AccountID";

                using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lSQLDB.CreateCommand(cCommand);
                    using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lMergableAccount = new Structs.MergableAccounts();
                            lAccountID = lSQLDB.SQLGetId(lReader, 0);
                            // Consecutive rows with the same id are added once, which relies on
                            // the ORDER BY keeping them adjacent.
                            if (lLastAccountID != lAccountID)
                            {
                                lLastAccountID = lAccountID;

                                lMergableAccount.AccountID = lAccountID;
                                lMergableAccount.AccountName = lSQLDB.SQLGetString(lReader, 1);
                                lMergableAccount.CompanyName = lSQLDB.SQLGetString(lReader, 2);
                                lMergableAccount.AccountNumber = lSQLDB.SQLGetString(lReader, 3);
                                lMergableAccount.TelNumber = lSQLDB.SQLGetString(lReader, 4);

                                // The province, code and street columns are joined with no
                                // separator; example: "A", "B" and "C" give "ABC".
                                lAddress = lSQLDB.SQLGetString(lReader, 5);
                                lAddress += lSQLDB.SQLGetString(lReader, 6);
                                lAddress += lSQLDB.SQLGetString(lReader, 7);

                                lMergableAccount.Address = lAddress;
                                lMergableAccount.Selected = false;
                                lList.Add(lMergableAccount);
                                cRetVal++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rewraps with the original message, keeping the cause as the inner exception.
                throw new Exception(ex.Message, ex);
            }
            return lList;
        }

        /////<summary>
        /////Return a collection of account names and type for type id
        /////</summary>
        public static List<Structs.AccountsStruct> GetAccountsStruct(string pAccountName = "")
        {
            // Queries every account, or only those whose name contains pAccountName, ordered by
            // type id then name, and returns the list without storing it; Reload is what stores it
            // in the cache.
            Structs.AccountsStruct lAccount;

            List<Structs.AccountsStruct> lAccounts = new List<Structs.AccountsStruct>();

            ////Get all accounts regardles of type.
            try
            {

                string cCommand = "SELECT AccountID,AccountTypeID,Name,Taxed,IsActive,DepositRequired,ExcludeGratuities FROM " + GarletorCache.GetSharedTableName("SdAccounts");
                if (!string.IsNullOrEmpty(pAccountName))
                {
                    // Single quotes are doubled, but % and _ in pAccountName keep their LIKE
                    // meaning as wildcards. Example: "Smith" becomes '%Smith%'.
                    cCommand += " WHERE Name LIKE '%" + pAccountName.Replace("'", "''") + "%'";
                }
                cCommand += " ORDER BY AccountTypeID,Name";

                using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler(""))
                {

                    lSQLDB.CreateCommand(cCommand);
                    using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lAccount = new Structs.AccountsStruct();
                            lAccount.mAccountID = lSQLDB.SQLGetId(lReader, 0);
                            lAccount.mAccountTypeID = lSQLDB.SQLGetId(lReader, 1);
                            lAccount.mName = lReader.IsDBNull(2) ? "" : lReader.GetString(2);
                            // Taxed, IsActive and ExcludeGratuities are read without NULL checks;
                            // a NULL DepositRequired becomes 0.
                            lAccount.mTaxed = lReader.GetBoolean(3);
                            lAccount.mIsActive = lReader.GetBoolean(4);
                            lAccount.mDepositPerc = lReader.IsDBNull(5) ? 0 : lReader.GetFloat(5);
                            lAccount.mExcludeGratuities = lReader.GetBoolean(6);
                            lAccounts.Add(lAccount);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            return lAccounts;
        }


        /////<summary>
        /////Return a list of account names and ids of all active agents and other/book by accounts.
        /////</summary>
        public static List<Structs.AccountsStruct> LoadBookedByPayByAccounts(string pAccountName)
        {
            // Runs a fresh name-filtered query, not the cache, and keeps only active accounts
            // whose type id is at or above Customer and is not 11.
            List<Structs.AccountsStruct> lAccounts = new List<Structs.AccountsStruct>();

            //Accounts with specific Type IDS
            List<Structs.AccountsStruct> lAllAccountsList = GarletorAccount.GetAccountsStruct(pAccountName);
            if (lAllAccountsList != null)
            {
                foreach (Structs.AccountsStruct lAccount in lAllAccountsList)
                {
                    if (lAccount.mIsActive)
                    {
                        if (lAccount.mAccountTypeID >= (int)Enums.AccountType.Customer && lAccount.mAccountTypeID != 11)
                        {
                            lAccounts.Add(lAccount);
                        }
                    }
                }
            }
            return lAccounts;
        }








        /////<summary>
        /////Returns a collection of account names where accounts are not blocked
        /////from making sales on the pos. 
        /////</summary>
        public static List<Structs.PosAccount> LoadPosAccounts()
        {
            // Without a remote POS address and port on the venue, it queries active debtor
            // accounts that are not blocked from POS and whose type is not 11. With one, it asks
            // PosSocketAPI for accounts instead. Any failure is rethrown wrapped.
            Structs.PosAccount lAccount;
            List<Structs.PosAccount> lAccounts = new List<Structs.PosAccount>();
            try
            {
                // An empty IP string or a port of 0 or less selects the local database path.
                if (string.IsNullOrEmpty(GarletorCache.ActiveVenue.POSRemoteRes.IPAddressString) || GarletorCache.ActiveVenue.POSRemoteRes.IPPort <= 0)
                {
                    string cCommand = "SELECT AccountNumber,Name,AccountID,AccountTypeID  FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE BlockPos=" + DatabaseHandler.SQLBoolean(false) + " AND IsDebtor=" + DatabaseHandler.SQLBoolean(true) + " AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND AccountTypeID <> " + 11.ToString() + " ORDER BY Name";

                    using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
                    {

                        lSQLDB.CreateCommand(cCommand);
                        using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                lAccount = new Structs.PosAccount();
                                lAccount.Number = lSQLDB.SQLGetString(lReader, 0);
                                lAccount.Name = lSQLDB.SQLGetString(lReader, 1);
                                lAccount.AccountID = lSQLDB.SQLGetId(lReader, 2);
                                lAccount.AccountTypeID = lSQLDB.SQLGetId(lReader, 3);
                                lAccounts.Add(lAccount);
                            }
                        }
                    }
                }
                else
                {
                    //remote retaurant
                    List<Structs.POSRemoteResAccount> remoteResAccount = new List<Structs.POSRemoteResAccount>();
                    PosSocketAPI psa = new PosSocketAPI();
                    // When the socket API cannot be used, the list stays empty and no database
                    // fallback is tried.
                    if (psa.CanBeUsed)
                    {
                        remoteResAccount = psa.GetAccounts();
                    }
                    foreach (Structs.POSRemoteResAccount res in remoteResAccount)
                    {
                        // The account id is parsed from the remote account number. A non-numeric
                        // number throws a FormatException, which is wrapped below, and a null
                        // string converts to 0. The type id is set to -1.
                        lAccounts.Add(new Structs.PosAccount()
                        {
                            AccountID = Convert.ToInt32(res.AccountNumber),
                            Name = res.AccountName,
                            Number = res.AccountNumber,
                            AccountTypeID = -1
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("GarletorAccount : Could not load POS accounts", ex);
            }
            return lAccounts;
        }

        /////<summary>
        /////return a list of account names which are not mapped for export/import for
        ///// accounts flagged selected for export.
        /////</summary>
        public static List<string> GetInValidPastelAccounts(int pReconID, bool pIsDayEnd)
        {
            // Returns names of active accounts with a NULL AccountNumber that have transactions
            // not excluded from month ends. A positive pReconID narrows this to one day-end
            // reconciliation or one month end, and empty names are dropped.
            List<string> lLList = new List<string>();
            // An empty-string account number is not NULL, so such accounts are not listed here.
            string cCommand = "SELECT Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " (NOLOCK) " +
                    "WHERE AccountNumber IS NULL " +
                      "AND IsActive=" + DatabaseHandler.SQLBoolean(true) +
                      " AND AccountID > 0 " +
                      " AND AccountID IN (SELECT DISTINCT T.AccountID FROM " + GarletorCache.GetSharedTableName("SdTransactions") + " T (NOLOCK) WHERE T.AccountID IS NOT NULL " +
                      " AND T.ExcludeMonthEnds=" + DatabaseHandler.SQLBoolean(false);

            if (pReconID > 0)
            {
                if (pIsDayEnd)
                {
                    cCommand += " AND T.SalesReconID=" + pReconID.ToString();
                }
                else
                {
                    // The bounds are equal, so only that month end matches; example: 15 gives
                    // MonthEndID >= 15 AND <= 15.
                    cCommand += " AND T.MonthEndID>=" + pReconID.ToString() + " AND T.MonthEndID<=" + pReconID.ToString();
                }
            }
            // This bracket closes the IN subquery, so the reconciliation filters added above stay
            // inside it.
            cCommand += ") ORDER BY Name";
            try
            {
                using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
                {

                    lSQLDB.CreateCommand(cCommand);
                    using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            string lstr = lSQLDB.SQLGetString(lReader, 0);
                            if (!String.IsNullOrEmpty(lstr))
                            {
                                lLList.Add(lstr);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("GarletorAccount : Could not get account names", ex);
            }
            return lLList;
        }

        /////<summary>
        /////return a list of active account names whose account number is shared
        ///// with another account.
        /////</summary>
        public static List<string> GetDuplicateAccNumbers()
        {
            // Lists, once each, names of active accounts whose AccountNumber equals that of a
            // different account. Only A1 must be active, so an active account clashing with an
            // inactive one is still listed; GROUP BY also merges distinct accounts that share a
            // name.
            List<string> lLList = new List<string>();
            string cCommand = "SELECT A1.Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " AS A1 WITH (NOLOCK) INNER JOIN " + GarletorCache.GetSharedTableName("SdAccounts") + " AS A2 WITH (NOLOCK) ON " +
                      "A1.AccountNumber = A2.AccountNumber WHERE A1.AccountNumber IS NOT NULL AND A1.AccountID <> A2.AccountID " +
                      " AND A1.IsActive=" + DatabaseHandler.SQLBoolean(true) + " " +
                      "Group By A1.Name ORDER BY A1.Name";
            try
            {
                using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
                {

                    lSQLDB.CreateCommand(cCommand);
                    using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            string lstr = lSQLDB.SQLGetString(lReader, 0);
                            if (!String.IsNullOrEmpty(lstr))
                            {
                                lLList.Add(lstr);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("GarletorAccount : Could not get account names", ex);
            }
            return lLList;
        }

        /////<summary>
        /////Get Email Address and Cell No for account 
        /////</summary>
        public static bool GetAccountEmailCell(int pAccountID, out string pEmailAddress, out string pCellNo)
        {
            // Both out values are set to empty first, so they are defined even when no row is
            // found and false is returned.
            string cCommand;
            bool retVal = false;
            pEmailAddress = String.Empty;
            pCellNo = String.Empty;
            try
            {
                cCommand = " SELECT  Email,TelNumberCell FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WITH (NOLOCK) " +
                           "WHERE AccountID=" + pAccountID.ToString();
                using (IDatabase lSQLDB = DatabaseHandler.GetDatabaseHandler())
                {
                    lSQLDB.CreateCommand(cCommand);
                    using (System.Data.Common.DbDataReader lReader = lSQLDB.ExecuteReader())
                    {
                        if (lReader.Read())
                        {
                            pEmailAddress = (lReader.IsDBNull(0)) ? "" : lReader.GetString(0);
                            pCellNo = (lReader.IsDBNull(1)) ? "" : lReader.GetString(1);
                            retVal = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("GarletorAccount : Error in Accounts table, could not load Account Contact Info...", ex);
            }
            return retVal;
        }

        /// <summary>
        /// Loads the whole account to check its type. The &amp;&amp; stops the GoodsReceivedHeader
        /// lookup for any type other than 11, and a missing account has type -1, so it gives false.
        /// </summary>
        public static bool SupplierHasGRVRecorded(int pAccountID)
        {
            GarletorAccount lAccount = new GarletorAccount(pAccountID);
            return (lAccount.accountTypeID == 11 && BelraBex.GoodsReceived.GoodsReceivedHeader.HasGRVForAccount(pAccountID));
        }
    }
}
