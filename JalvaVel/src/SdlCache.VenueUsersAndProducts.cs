using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace JalvaVel
{
    using JalvaVel.LordaliaWCF;

    /// <summary>
    /// The session cache's venue loading and the look-ups the client windows use: names and flags by id, read from the
    /// cached lists, which load through SdlDB.DBServer on first use as the rest of the cache does.
    /// </summary>
    public partial class SdlCache
    {
        #region Ids and names the client code uses

        /// <summary>Actions of the front desk that need a user right (security ids of SdhUserSecurity: Check-in, Check-out, Permit check-out with balance).</summary>
        public static class OpenFormAction
        {
            public const int MAY_SET_RESERVATION_STATUS_INHOUSE = 302;
            public const int MAY_SET_RESERVATION_STATUS_CHECKEDOUT = 303;
            public const int MAY_BYPASS_CO_ERROR_CHECK = 310;
        }

        /// <summary>Further user rights (security ids: Calendar "Move reservation").</summary>
        public static class SdlRights
        {
            public const int ResMove = 203;
        }

        /// <summary>Tables that live in the shared contact database when the venue shares one (see GetSharedTableName).</summary>
        public static class cTableNames
        {
            public const string SdContacts = "SdContacts";
            public const string SlCountries = "SlCountries";
        }

        /// <summary>The system's own payment types.</summary>
        public enum eSysPaymentTypeID
        {
            PayType_Cash = (int)PaymentTypeConsts.Cash,
            PayType_Petty_Cash = 6
        }

        /// <summary>The system's own expense types.</summary>
        public enum eSysExpenseTypeID
        {
            ExpType_Commission = (int)ExpenseTypeConsts.Commissions,
            ExpType_Refund = (int)ExpenseTypeConsts.Refund,
            ExpType_Trade_Date_Refund = (int)ExpenseTypeConsts.DepositRefund,
            ExpType_Credit_Note = (int)ExpenseTypeConsts.CreditNoteSales,
            ExpType_Member_Refund = (int)ExpenseTypeConsts.BPayRefund
        }

        /// <summary>Reservation status ids (SdReservations.ReservationStatusID).</summary>
        public enum eReservationStatus
        {
            Reserved = (int)ReservationStatusConsts.Confirmed,
            reservationCheckedIn = (int)ReservationStatusConsts.InHouse,
            Quote = 6,
            SharerResv = 7,
            reservationCancelled = 8,
            reservationDeleted = 9
        }

        /// <summary>Number format of amounts in the lists.</summary>
        public struct UserSettingsInfo
        {
            public string AmountFormat;
        }

        #endregion

        #region Construction and venue

        private static List<SdhTerminal> mTerminals = null;

        /// <summary>
        /// Loads the active venue's settings into the cache (for the venue pVenueID when one is given) and drops the
        /// cached lists, so each loads again on its next use; with pLoadAll the product lists load at once.
        /// </summary>
        public SdlCache(bool pLoadAll) : this(pLoadAll, -1)
        {
        }

        public SdlCache(bool pLoadAll, int pVenueID)
        {
            mProducts = null; mProductTypes = null; mProductStatuses = null; mRateNames = null; mAccounts = null;
            mPayments = null; mExpenseTypes = null; mLevies = null; mTaxes = null; mResTypes = null; mReservationStatuses = null;
            mSubCategories = null; mStorageAreas = null; mProductVolumes = null; mProductWeights = null; mTerminals = null;
            mAutomateCorrespondence = null; mInterfaces = null; mInvoiceLayout = null; mCurrencyCodes = null;
            // the icon images the forms hand to their controls (SdlCache.ImageList)
            mImages = new SdImages.SdlImages();

            ResetVenue();
            if (pVenueID > 0)
                mActiveVenueID = pVenueID;

            if (pLoadAll)
            {
                List<SdhProduct> lProducts = Products;
                List<SdhProductType> lProductTypes = ProductTypes;
                List<SdhProductStatus> lStatuses = ProductStatuses;
            }
        }

        /// <summary>
        /// Reads the active venue from the server again and copies its settings into the cache.
        /// </summary>
        public static void ResetVenue()
        {
            SdlVenueInfo lVenue = SdlDB.DBServer.GetActiveVenue();
            if (lVenue == null)
                return;

            // The server's classes the client uses (SdhProduct, ...) read the venue from BelraBex.SdlCache: give them this one.
            BelraBex.SdlCache.ActiveVenue = lVenue;
            mActiveVenueID = lVenue.VenueID;
            mActiveVenueAccountID = lVenue.AccountID;
            mActiveVenueName = lVenue.Name;
            mActiveVenuePayGateCompanyID = lVenue.PayGateCompanyID;
            mActiveVenueChild1Text = lVenue.Child1Text;
            mActiveVenueChild2Text = lVenue.Child2Text;
            mActiveVenueChild3Text = lVenue.Child3Text;
            mActiveVenueContactText1 = lVenue.ContactText1;
            mActiveVenueContactText2 = lVenue.ContactText2;
            mActiveVenueReservationText1 = lVenue.ReservationText1;
            mActiveVenueReservationText2 = lVenue.ReservationText2;
            mActiveVenueReservationText3 = lVenue.ReservationText3;
            mActiveVenueReservationText4 = lVenue.ReservationText4;
            mActiveVenueCMSTimeArrive = lVenue.CMSTimeArrive;
            mActiveVenueCMSTimeDepart = lVenue.CMSTimeDepart;
            mActiveVenueTimeArrive = lVenue.TimeArrive;
            mActiveVenueTimeDepart = lVenue.TimeDepart;
            mActiveVenueInvoiceStandardSummary = lVenue.InvoiceStandardSummary;
            mActiveVenueCurrencySymbol = lVenue.CurrencySymbol;
            mActiveVenueCurrencyNumber = lVenue.CurrencyNumber;
            mActiveVenueActivateForeignCurrency = lVenue.ActivateForeignCurrency;
            mActiveVenueForeignCurrencyID = lVenue.ForeignCurrencyID;
            mActiveVenueTentativeText = lVenue.TentativeText;
            mActiveVenueDefaultRateNameID = lVenue.DefaultRateNameID;
            mActiveVenueDefaultReservationRateNameID = lVenue.DefaultReservationRateNameID;
            mActiveVenueDefaultConferenceReservationRateNameID = lVenue.DefaultConferenceRateNameID;
            mActiveVenueContactDatabaseName = lVenue.ContactDatabaseName;
            mActiveVenueShareContactDatabase = !string.IsNullOrEmpty(lVenue.ContactDatabaseName);
            mActiveVenuePromptReason = lVenue.PromptReason;
            mActiveVenueSurveyActive = lVenue.SurveyActive;
            mActiveVenueSurveyManualControl = lVenue.SurveyManualControl;
            mActiveVenueConfDepositPercentage = lVenue.ConfDepositPercentage;
            mActiveVenueDepositPercentage = lVenue.DepositPercentage;
            mActiveVenueAccountingSystem = lVenue.AccountingSystem;
            ActiveVenueAcctgCompanyName = lVenue.AccountingCompanyName;
            mActiveVenueManageByInvoiceControl = lVenue.ManageByInvoiceControl;
            mActiveVenueBOSinCMS = lVenue.BOSinCMS;
            mActiveVenueVenueType = lVenue.VenueType;
            mActiveVenueAllowTransReverseAny = lVenue.AllowTransReverseAny;
            mActiveVenueAllowTransEditAny = lVenue.AllowTransEditAny;
            mActiveVenueCommAutomate = lVenue.CommAutomate;
            mActiveVenueActiveOutsInPOS = lVenue.ActiveOutsInPOS;
            mActiveVenueSingleGroupContact = lVenue.SingleGroupContact;
            mActiveVenuePayNowID = lVenue.PayNowID;
            mActiveVenueAllowSMSWebservice = lVenue.AllowSMSWebservice;
            mActiveVenueIDPrefix = lVenue.IDPrefix;
            mActiveVenueReplicateOptionsMaster = lVenue.ReplicateOptionsMaster;
            mActiveVenueReplicateOptionsSlave1 = lVenue.ReplicateOptionsSlave1;
            mActiveVenueReplicateOptionsSlave2 = lVenue.ReplicateOptionsSlave2;
            mActiveVenueDefaultCMSCalenderView = lVenue.DefaultCMSCalenderView;
            mActiveVenueServerNo = lVenue.ServerNo;
            mActiveVenueCalendarDisplay = lVenue.CalendarDisplay;
            mActiveVenueVATRegNo = lVenue.VATRegNo;
            mActiveVenueAutoCancelReservations = lVenue.AutoCancelReservations;
            mActiveVenueCMSAutomateConfChg = lVenue.CMSAutomateConfChg;
            mActiveVenueAllocateSupervisorPaymentsToWaiter = lVenue.AllocateSupervisorPaymentsToWaiter;
            mActiveVenueForceDayEndDays = lVenue.ForceDayEndDays;
            mActiveVenueInterfaceUserID = lVenue.InterfaceUserID;
            mActiveVenuePOSRemoteRes = lVenue.POSRemoteRes;
            mActiveVenueBreakfastEndTime = lVenue.BreakFastEnd;
            mActiveVenueLunchEndTime = lVenue.LunchEnd;
            mActiveVenueDinnerStartTime = lVenue.DinnerStart;
            mActiveVenueDinnerEndTime = lVenue.DinnerEnd;
            mActiveVenueNightsBridgeBBID = lVenue.NightsBridgeBBID;
        }

        /// <summary>The day the system works in: today.</summary>
        public static DateTime ActiveSystemDate
        {
            get { return DateTime.Today; }
        }

        public static string XeroOrganisation
        {
            get { return mXeroOrganisation; }
            set { mXeroOrganisation = value; }
        }

        public static DateTime XeroExpire
        {
            get { return mXeroExpire; }
            set { mXeroExpire = value; }
        }

        /// <summary>The payment portal's form (the debug portal when the API connection is a debug one).</summary>
        public static string GetBankingGETUrl()
        {
            return LANREVO.SdlDB.GetBankingGETUrl(SdlDB.LordaliaAPIConnection);
        }

        public static string GetAppName(ShAppTypes pApp, bool pLong)
        {
            // the member's own name (Mono's flags ToString adds the zero member: "None, RES")
            string lName = Enum.GetName(typeof(ShAppTypes), pApp) ?? pApp.ToString();
            return pLong ? "Lordalia " + lName : lName;
        }

        /// <summary>
        /// Where reports are read from: the product's category path when the category has its own reports, else the
        /// default reports path of Lordalia.config.
        /// </summary>
        public static string GetReportPath(int pProductID = -1)
        {
            string lPath = SdlDB.DefaultReportsPath;
            if (pProductID > 0)
            {
                SdhProductType lType = GetProductType(GetProductTypeID(pProductID));
                if (lType != null && lType.UseCustomReport && !string.IsNullOrEmpty(lType.CustomReportPath))
                    lPath = lType.CustomReportPath;
            }
            return lPath;
        }

        public static UserSettingsInfo UserSettings()
        {
            return new UserSettingsInfo() { AmountFormat = "0.00" };
        }

        #endregion

        #region Users and rights

        /// <summary>
        /// The user id with this login name and password, or 0 when none matches.
        /// </summary>
        public static int UserExist(string pUserName, string pPassword)
        {
            foreach (SdlUser lUser in Users)
            {
                if (lUser.IsActive && string.Equals(lUser.LoginName, pUserName, StringComparison.OrdinalIgnoreCase) && lUser.LoginPassword == pPassword)
                    return lUser.UserID;
            }
            return 0;
        }

        /// <summary>
        /// Makes the user with this id the active user (ActiveUser, ActiveUserID).
        /// </summary>
        public static void ActivateUser(int pUserID)
        {
            for (int i = 0; i < Users.Count; i++)
            {
                if (mUsers[i].UserID == pUserID)
                {
                    mActiveUserRow = i;
                    break;
                }
            }
        }

        public static SdlUser GetUserFromUserID(int pUserID)
        {
            SdlUser lUser = Users.FirstOrDefault(U => U.UserID == pUserID);
            // a user another desk or the POS interface made after this list loaded: the list loads again once, as for products
            if (lUser == null && pUserID > 0 && (Users = SdlDB.DBServer.LoadAllUsers()) != null)
                lUser = mUsers.FirstOrDefault(U => U.UserID == pUserID);
            return lUser;
        }

        public static string GetUserFirstLastName(int pUserID)
        {
            SdlUser lUser = GetUserFromUserID(pUserID);
            return lUser == null ? "" : (lUser.Firstname + " " + lUser.Lastname).Trim();
        }

        public static string GetUserDisplayName(int pUserID)
        {
            SdlUser lUser = GetUserFromUserID(pUserID);
            return lUser == null ? "" : lUser.FullName;
        }

        /// <summary>
        /// Super users may do everything, and so may anyone for a security id of 0 or less; otherwise the user needs the
        /// right on the server (SxUserAppSecurity).
        /// </summary>
        public static bool UserMayExecute(SdlUser pUser, int pSecurityID)
        {
            if (pUser.IsSuperUser || pSecurityID <= 0)
                return true;

            List<bool> lValues = SdlDB.DBServer.GetUserSecurityValues(pUser.UserID);
            for (int i = 0; i < AppSecurities.Count && i < lValues.Count; i++)
            {
                if (AppSecurities[i].mAppSecuretyID == pSecurityID)
                    return lValues[i];
            }
            return false;
        }

        /// <summary>
        /// Whether the active user has the right; when not and a window is given, the user is told so.
        /// </summary>
        public static bool ActiveUserMayExecute(int pSecurityID, IWin32Window pOwner = null)
        {
            if (ActiveUser == null)
                return false;

            bool lRes = UserMayExecute(ActiveUser, pSecurityID);
            if (!lRes && pOwner != null)
            {
                AppSecurityInfo lInfo = AppSecurities.FirstOrDefault(A => A.mAppSecuretyID == pSecurityID);
                MessageBox.Show(pOwner, "You do not have access to " + (string.IsNullOrEmpty(lInfo.mName) ? "this function" : "'" + lInfo.mName + "'") + ".", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return lRes;
        }

        /// <summary>
        /// The replication options are bit flags: true when pOption is set in pOptions.
        /// </summary>
        public static bool MayExecuteOption(int pOptions, ReplicateOptions pOption)
        {
            return (pOptions & (int)pOption) == (int)pOption;
        }

        #endregion

        #region Contacts and accounts

        public static SdlContact GetContact(int pContactID)
        {
            return SdlDB.DBServer.LoadContact(pContactID);
        }

        /// <summary>
        /// "Title Firstname Lastname" of a contact, leaving out the parts it lacks.
        /// </summary>
        public static string DisplayName(SdlContact pContact)
        {
            if (pContact == null)
                return "";
            string lTitle = Search(pContact.TitleID, LuLookupTitles.list);
            return (lTitle + " " + pContact.Firstname + " " + pContact.Lastname).Replace("  ", " ").Trim();
        }

        /// <summary>The display name of the user with this id.</summary>
        public static string DisplayName(int pUserID)
        {
            return GetUserDisplayName(pUserID);
        }

        public static SdlContact GetReservationMainContact(SdhReservation pRes)
        {
            return GetContact(pRes.ContactID);
        }

        /// <summary>
        /// The name of the lookup entry with this id, or "" when there is none.
        /// </summary>
        public static string Search(int pID, List<SdlLookupElement> pList)
        {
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

        /// <summary>
        /// Fills a combo box with a lookup list and binds its selected id to a property of the data source.
        /// </summary>
        public static void DataBind(ComboBox pComboBox, List<SdlLookupElement> pList, object pDataSource, string pDataMember)
        {
            pComboBox.DataSource = pList;
            pComboBox.DisplayMember = "name";
            pComboBox.ValueMember = "ID";
            pComboBox.DataBindings.Clear();
            pComboBox.DataBindings.Add("SelectedValue", pDataSource, pDataMember, true, DataSourceUpdateMode.OnPropertyChanged);
        }

        public static string GetAccountName(int pAccountID)
        {
            if (Accounts != null)
            {
                foreach (AccountsStruct lAccount in mAccounts)
                {
                    if (lAccount.mAccountID == pAccountID)
                        return lAccount.mName;
                }
            }
            return "";
        }

        public static float GetAccountDepositPercentage(int pAccountID)
        {
            SdlAccount lAccount = SdlDB.DBServer.LoadAccount(pAccountID);
            return lAccount == null ? 0f : lAccount.DepositPercentage;
        }

        public static SdlAccountType GetAccountType(int pAccountTypeID)
        {
            return LuAccountTypes.FirstOrDefault(A => A.AccountTypeID == pAccountTypeID);
        }

        #endregion

        #region Products

        public static SdhProduct GetProduct(int pProductID)
        {
            SdhProduct lProduct = Products == null ? null : mProducts.FirstOrDefault(P => P.ProductID == pProductID);
            // a product another desk made after this list loaded: the list loads again once (no product has an id below 1)
            if (lProduct == null && pProductID > 0 && (mProducts = SdlDB.DBServer.LoadAllProducts()) != null)
                lProduct = mProducts.FirstOrDefault(P => P.ProductID == pProductID);
            return lProduct;
        }

        public static int GetProductID(string pName)
        {
            SdhProduct lProduct = Products == null ? null : mProducts.FirstOrDefault(P => P.Name == pName);
            return lProduct == null ? -1 : lProduct.ProductID;
        }

        public static string GetProductName(int pProductID)
        {
            SdhProduct lProduct = GetProduct(pProductID);
            return lProduct == null ? "" : lProduct.Name;
        }

        public static string GetProductDescription(int pProductID)
        {
            SdhProduct lProduct = GetProduct(pProductID);
            return lProduct == null ? "" : lProduct.Description;
        }

        public static int GetProductTypeID(int pProductID)
        {
            SdhProduct lProduct = GetProduct(pProductID);
            return lProduct == null ? -1 : lProduct.ProductTypeID;
        }

        public static SdhProductType GetProductType(int pProductTypeID)
        {
            SdhProductType lType = ProductTypes == null ? null : mProductTypes.FirstOrDefault(T => T.ProductTypeID == pProductTypeID);
            // a category another desk made after this list loaded: the list loads again once, as for products
            if (lType == null && pProductTypeID > 0 && (mProductTypes = SdlDB.DBServer.LoadAllProductTypes1()) != null)
                lType = mProductTypes.FirstOrDefault(T => T.ProductTypeID == pProductTypeID);
            return lType;
        }

        /// <summary>The category of a product.</summary>
        public static SdhProductType GetProductType2(int pProductID)
        {
            return GetProductType(GetProductTypeID(pProductID));
        }

        public static ProductTypeTypes GetProductTypesType(int pProductTypeID)
        {
            SdhProductType lType = GetProductType(pProductTypeID);
            return lType == null ? ProductTypeTypes.IsAccommodation : lType.ProductTypeType;
        }

        public static string GetProductTypeDescription(int pProductTypeID)
        {
            SdhProductType lType = GetProductType(pProductTypeID);
            return lType == null ? "" : lType.Description;
        }

        public static string GetProductTypeNameFromProductTypeID(int pProductTypeID)
        {
            SdhProductType lType = GetProductType(pProductTypeID);
            return lType == null ? "" : lType.Name;
        }

        public static string GetProductTypeNameFromProductID(int pProductID)
        {
            return GetProductTypeNameFromProductTypeID(GetProductTypeID(pProductID));
        }

        public static int GetMaxPax(int pProductTypeID)
        {
            SdhProductType lType = GetProductType(pProductTypeID);
            return lType == null ? 0 : lType.MaxPax;
        }

        public static bool Is24Hours(int pProductID)
        {
            SdhProductType lType = GetProductType2(pProductID);
            return lType != null && lType.Is24Hours;
        }

        public static bool IsTypeAccommodation(int pProductTypeID)
        {
            SdhProductType lType = GetProductType(pProductTypeID);
            return lType != null && lType.IsAccommodation;
        }

        public static bool IsTypeConference(int pProductTypeID)
        {
            SdhProductType lType = GetProductType(pProductTypeID);
            return lType != null && lType.IsConference;
        }

        /// <summary>A category that is neither rooms nor conference venues (extras, POS goods...).</summary>
        public static bool IsTypeNonAccommodation(int pProductTypeID)
        {
            SdhProductType lType = GetProductType(pProductTypeID);
            return lType != null && !lType.IsAccommodation && !lType.IsConference;
        }

        public static bool IsAccommodation(int pProductID)
        {
            return IsTypeAccommodation(GetProductTypeID(pProductID));
        }

        public static bool IsConference(int pProductID)
        {
            return IsTypeConference(GetProductTypeID(pProductID));
        }

        public static bool IsNonAccommodation(int pProductID)
        {
            return IsTypeNonAccommodation(GetProductTypeID(pProductID));
        }

        /// <summary>
        /// The first active room of the category free for the whole stay, or -1.
        /// </summary>
        public static int GetFirstAvailableRoom(int pProductTypeID, DateTime pArrival, DateTime pDeparture)
        {
            foreach (SdhProduct lProduct in Products.Where(P => P.ProductTypeID == pProductTypeID && P.IsActive && !P.IsHidden))
            {
                if (SdlDB.DBServer.CountReservationsOnProduct(pArrival, pDeparture, "", "", lProduct.ProductID) <= 0)
                    return lProduct.ProductID;
            }
            return -1;
        }

        public static SubCategory GetSubCategory(int pSubCategoryID)
        {
            return SubCategories == null ? null : mSubCategories.FirstOrDefault(S => S.SubCategoryID == pSubCategoryID);
        }

        public static string GetSubCategoryName(int pSubCategoryID)
        {
            SubCategory lSubCategory = GetSubCategory(pSubCategoryID);
            return lSubCategory == null ? "Unknown" : lSubCategory.Name;
        }

        /// <summary>The product's sub-category id (-1 for an unknown product), as the server's SdhProducts.GetProductSubCategory.</summary>
        public static int GetProductSubCategory(int pProductID)
        {
            SdhProduct lProduct = GetProduct(pProductID);
            return lProduct == null ? -1 : lProduct.SubCategoryID;
        }

        public static string GetMealDescription(int pMealCategoryID)
        {
            SdlMealCategory lCategory = MealCategory == null ? null : mMealCategory.FirstOrDefault(M => M.MealCategoryID == pMealCategoryID);
            return lCategory == null ? "" : lCategory.Description;
        }

        #endregion

        #region Stock measurements

        public static List<ProductWeight> ProductWeights
        {
            get
            {
                if (mProductWeights == null)
                {
                    mProductWeights = new List<ProductWeight>();
                    foreach (DataRow lRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT WeightID,Name,IsActive,AmountInMG FROM SdlProductWeights ORDER BY CASE WHEN AmountInMG >= 0 THEN 1 ELSE 2 END,AmountInMG")).Rows)
                        mProductWeights.Add(new ProductWeight() { WeightID = SdlDB.SQLGetId(lRow[0]), Name = SdlDB.SQLGetString(lRow[1]), IsActive = SdlDB.SQLGetBoolean(lRow[2]), AmountInMG = SdlDB.SQLGetZeroId(lRow[3]) });
                }
                return mProductWeights;
            }
            set { mProductWeights = value; }
        }

        public static int GetProductVolumeID(string pName)
        {
            ProductVolume lVolume = ProductVolumes.FirstOrDefault(V => V.Name == pName);
            return lVolume == null ? -1 : lVolume.VolumeID;
        }

        public static int GetProductWeightID(string pName)
        {
            ProductWeight lWeight = ProductWeights.FirstOrDefault(W => W.Name == pName);
            return lWeight == null ? -1 : lWeight.WeightID;
        }

        public static ProductVolume GetProductVolume(int pVolumeID)
        {
            return ProductVolumes.FirstOrDefault(V => V.VolumeID == pVolumeID);
        }

        public static ProductWeight GetProductWeight(int pWeightID)
        {
            return ProductWeights.FirstOrDefault(W => W.WeightID == pWeightID);
        }

        public static MeasurementTypes GetProductMeasurementType(int pProductID)
        {
            SdhProduct lProduct = GetProduct(pProductID);
            return lProduct == null ? MeasurementTypes.Unit : (MeasurementTypes)lProduct.MeasurementTypeID;
        }

        /// <summary>The unit a product's smaller quantities are counted in: ml, mg or units.</summary>
        public static string GetProductMeasurementTypeString(int pProductID)
        {
            switch (GetProductMeasurementType(pProductID))
            {
                case MeasurementTypes.Volume:
                    return "ml";
                case MeasurementTypes.Weight:
                    return "mg";
                default:
                    return "Units";
            }
        }

        /// <summary>
        /// The name of a product's sales size: Litre or KG for bulk stock, else the volume or weight whose amount is the
        /// sales quantity, else Units.
        /// </summary>
        public static string GetProductMeasurementString(SdhProduct pProduct)
        {
            if (pProduct.MeasurementTypeID == (int)MeasurementTypes.Litre)
            {
                if (pProduct.IsBulkProduct)
                    return "Litre";
                ProductVolume lVolume = ProductVolumes.FirstOrDefault(V => V.AmountInML == pProduct.SalesQuantity);
                return lVolume == null ? "" : lVolume.Name;
            }
            if (pProduct.MeasurementTypeID == (int)MeasurementTypes.Kilogram)
            {
                if (pProduct.IsBulkProduct)
                    return "KG";
                ProductWeight lWeight = ProductWeights.FirstOrDefault(W => W.AmountInMG == pProduct.SalesQuantity);
                return lWeight == null ? "" : lWeight.Name;
            }
            return "Units";
        }

        /// <summary>
        /// Splits a stock balance in master units into whole master units and the rest counted in the product's smaller
        /// units: 2.5 bottles of 750 ml sold in 25 ml tots give 2 bottles and 15 tots. Without a smaller-unit product the
        /// balance stays and the rest is 0.
        /// </summary>
        public static void doStockProductFractionUnits(SdhProduct pProduct, ref decimal pBalance, ref decimal pSmallerUnits, ref SdhProduct pSmallProduct)
        {
            pSmallerUnits = 0;
            pSmallProduct = null;
            if (pProduct == null || pProduct.SmallUnitsProductID <= 0)
                return;
            pSmallProduct = GetProduct(pProduct.SmallUnitsProductID);
            if (pSmallProduct == null || pSmallProduct.SalesQuantity <= 0)
                return;
            decimal lWhole = Math.Truncate(pBalance);
            pSmallerUnits = (pBalance - lWhole) * pProduct.SalesQuantity / pSmallProduct.SalesQuantity;
            pBalance = lWhole;
        }

        /// <summary>
        /// The number in a stock grid cell, which may carry the unit after it ("12 units", "2.5"); 0 when there is none.
        /// </summary>
        public static decimal GetStockCellAmount(string pCellText)
        {
            if (string.IsNullOrEmpty(pCellText))
                return 0;
            string lNumber = new string(pCellText.Trim().TakeWhile(C => char.IsDigit(C) || C == '.' || C == '-').ToArray());
            decimal lAmount;
            return decimal.TryParse(lNumber, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out lAmount) ? lAmount : 0;
        }

        public static StorageArea GetStorageArea(int pStorageAreaID)
        {
            return StorageAreas.FirstOrDefault(A => A.AreaID == pStorageAreaID);
        }

        public static string GetStorageAreaName(int pStorageAreaID)
        {
            StorageArea lArea = GetStorageArea(pStorageAreaID);
            return lArea == null ? "" : lArea.Name;
        }

        public static int GetStorageAreaID(string pName)
        {
            StorageArea lArea = StorageAreas.FirstOrDefault(A => A.Name == pName);
            return lArea == null ? -1 : lArea.AreaID;
        }

        /// <summary>
        /// The venue's POS terminals.
        /// </summary>
        public static List<SdhTerminal> Terminals
        {
            get
            {
                if (mTerminals == null)
                {
                    mTerminals = new List<SdhTerminal>();
                    foreach (DataRow lRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT PosTerminalID FROM SdPosTerminals")).Rows)
                        mTerminals.Add(SdlDB.DBServer.LoadTerminal(SdlDB.SQLGetId(lRow[0])));
                }
                return mTerminals;
            }
            set { mTerminals = value; }
        }

        /// <summary>
        /// This machine's POS terminal (the terminal whose number is the machine name); an empty terminal when there is none.
        /// </summary>
        private static POSTerminal GetPOSTerminalInfo()
        {
            POSTerminal lInfo = new POSTerminal();
            SdhTerminal lTerminal = Terminals.FirstOrDefault(T => T.IsActive && string.Equals((T.TermNo ?? "").Trim(), System.Environment.MachineName, StringComparison.OrdinalIgnoreCase));
            if (lTerminal != null)
            {
                lInfo.POSTerminalID = lTerminal.PosTerminalID;
                lInfo.TerminalNo = lTerminal.TermNo;
                lInfo.ChequeRaplacementID = lTerminal.ChequeReplacementID;
                lInfo.ExcludeResSystem = lTerminal.ExcludeResSystem;
                lInfo.IgnorePrintWarnings = lTerminal.IgnorePrintWarnings;
                lInfo.TableQuickClose = lTerminal.TableQuickClose;
                lInfo.ShowGratuityInvoice = lTerminal.ShowGratuityInvoice;
                lInfo.ShowSignatureInvoice = lTerminal.ShowSignatureInvoice;
                lInfo.ShowGratuityProForma = lTerminal.ShowGratuityProForma;
                lInfo.ShowSignatureProForma = lTerminal.ShowSignatureProForma;
                lInfo.FooterInvoice = lTerminal.FooterInvoice;
                lInfo.FooterProForma = lTerminal.FooterProForma;
                lInfo.PrintRaw = lTerminal.PrintRaw;
            }
            return lInfo;
        }

        /// <summary>
        /// The product a POS posting names: the POS product of that name (name and description both the name), made in
        /// the "Point of Sale" category (GetPOSProductType) when there is none, as SdhProducts.GetPOSProductID does on the
        /// server; -1 when it can't be made.
        /// </summary>
        public static int GetPOSProductID(string pProductName)
        {
            SdhProduct lProduct = Products == null ? null : mProducts.FirstOrDefault(P => P.Name == pProductName && P.Description == pProductName);
            if (lProduct != null)
                return lProduct.ProductID;
            int lPOSProductTypeID = SdlDB.DBServer.GetPOSProductType();
            if (lPOSProductTypeID <= 0 || mProducts == null)
                return -1;
            lProduct = SdlDB.DBServer.LoadProduct1(lPOSProductTypeID, -1);
            lProduct.Name = lProduct.Description = pProductName;
            if (!SdlDB.DBServer.SaveProduct(ref lProduct))
                return -1;
            mProducts.Add(lProduct);
            return lProduct.ProductID;
        }

        /// <summary>
        /// A product the POS posts by name without an item of its own (e.g. "Spa Charges"), with the POS product type the
        /// server uses for such postings.
        /// </summary>
        public static int GetSpaProductID(string pProductName, ref int pPosType)
        {
            pPosType = SdlDB.DBServer.GetPOSProductType();
            return GetPOSProductID(pProductName);
        }

        /// <summary>The expense type a POS posting names; -1 when there is none.</summary>
        public static int GetPOSExpenseTypeID(string pExpenseTypeName)
        {
            SdlExpenseType lType = ExpenseTypes.FirstOrDefault(E => E.Name == pExpenseTypeName);
            return lType == null ? -1 : lType.ExpenseTypeID;
        }

        /// <summary>
        /// True when a POS terminal prints the category from the storage area.
        /// </summary>
        public static bool IsCategoryAndStorageLinkedToTerminal(int pCategoryID, int pStorageAreaID)
        {
            foreach (SdhTerminal lTerminal in Terminals)
            {
                if (lTerminal.CategoryStoragePrinterList != null &&
                    lTerminal.CategoryStoragePrinterList.Any(C => C.CategoryID == pCategoryID && C.StorageAreaID == pStorageAreaID))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The database's tables, their columns loaded on first use (TableColumns); the names upper-cased as the server's
        /// Tables.LoadAll gives them (the contact merge compares them with "SDCONTACTS").
        /// </summary>
        public static List<Table> DatabaseTables
        {
            get
            {
                if (mDatabaseTables == null)
                {
                    mDatabaseTables = new List<Table>();
                    foreach (DataRow lRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE='BASE TABLE'")).Rows)
                        mDatabaseTables.Add(new Table() { mName = SdlDB.SQLGetString(lRow[0]).ToUpper() });
                }
                return mDatabaseTables;
            }
            set { mDatabaseTables = value; }
        }

        #endregion

        #region Payments, expenses and taxes

        public static string GetPaymentTypeName(int pPaymentTypeID)
        {
            SdlPaymentType lType = Payments == null ? null : mPayments.FirstOrDefault(P => P.PaymentTypeID == pPaymentTypeID);
            return lType == null ? "" : lType.Name;
        }

        public static string GetPaymentTypeDescription(int pPaymentTypeID)
        {
            SdlPaymentType lType = Payments == null ? null : mPayments.FirstOrDefault(P => P.PaymentTypeID == pPaymentTypeID);
            return lType == null ? "" : lType.Description;
        }

        public static SdlExpenseType GetExpenseType(int pExpenseTypeID)
        {
            return ExpenseTypes == null ? null : mExpenseTypes.FirstOrDefault(E => E.ExpenseTypeID == pExpenseTypeID);
        }

        public static string GetExpenseTypeName(int pExpenseTypeID)
        {
            SdlExpenseType lType = GetExpenseType(pExpenseTypeID);
            return lType == null ? "" : lType.Name;
        }

        public static string GetExpenseTypeDescription(int pExpenseTypeID)
        {
            SdlExpenseType lType = GetExpenseType(pExpenseTypeID);
            return lType == null ? "" : lType.Description;
        }

        /// <summary>An expense type shown as a refund.</summary>
        public static bool IsRefund(int pExpenseTypeID)
        {
            SdlExpenseType lType = GetExpenseType(pExpenseTypeID);
            return lType != null && lType.ShowAsRefund;
        }

        /// <summary>
        /// The ids of the expense types that pay money out (refunds), as a SQL list "(7,9,...)"; "(-1)" when there is none.
        /// </summary>
        public static string GetExpensePayments()
        {
            List<string> lIDs = ExpenseTypes.Where(E => E.ShowAsRefund).Select(E => E.ExpenseTypeID.ToString()).ToList();
            return "(" + (lIDs.Count > 0 ? string.Join(",", lIDs) : "-1") + ")";
        }

        /// <summary>
        /// The taxes an expense type carries: its tax when it is taxable, else none.
        /// </summary>
        public static List<TaxInfo> GetExpenseTaxInfos(int pExpenseTypeID)
        {
            List<TaxInfo> lTaxes = new List<TaxInfo>();
            SdlExpenseType lType = GetExpenseType(pExpenseTypeID);
            if (lType != null && lType.IsTaxable && lType.TaxID > 0)
                lTaxes.Add(GetTaxInfo(lType.TaxID));
            return lTaxes;
        }

        /// <summary>
        /// The tax inside an amount that includes it: 115 at 15% holds 15.
        /// </summary>
        public static decimal CalcTax(decimal pAmount, decimal pPercentage)
        {
            return pAmount - pAmount / (1 + pPercentage / 100);
        }

        /// <summary>
        /// The tax of this tax id inside an amount that includes it; 0 for an unknown or inactive tax.
        /// </summary>
        public static decimal CalculateTax(decimal pAmount, int pTaxID)
        {
            TaxInfo lTax = GetTaxInfo(pTaxID);
            return lTax.mTaxID == pTaxID ? CalcTax(pAmount, (decimal)lTax.mPercentage) : 0;
        }

        public static CalculationType CalculateAmountsFromPriceIncl(decimal pPriceIncl, decimal pCostPrice, decimal pTaxPercentage, bool pIsTaxable)
        {
            return toCalculationType(ProductCalculationType.CalculateAmountsFromPriceIncl(pPriceIncl, pCostPrice, pTaxPercentage, pIsTaxable));
        }

        public static CalculationType CalculateAmountsFromPriceExcl(decimal pPriceExcl, decimal pCostPrice, decimal pTaxPercentage, bool pIsTaxable)
        {
            return toCalculationType(ProductCalculationType.CalculateAmountsFromPriceExcl(pPriceExcl, pCostPrice, pTaxPercentage, pIsTaxable));
        }

        public static CalculationType CalculateAmountsFromGpPercent(decimal pGpPercent, decimal pCostPrice, decimal pTaxPercentage, bool pIsTaxable)
        {
            return toCalculationType(ProductCalculationType.CalculateAmountsFromGpPercent(pGpPercent, pCostPrice, pTaxPercentage, pIsTaxable));
        }

        public static CalculationType CalculateAmountsFromGpAmount(decimal pGpAmount, decimal pCostPrice, decimal pTaxPercentage, bool pIsTaxable)
        {
            return toCalculationType(ProductCalculationType.CalculateAmountsFromGpAmount(pGpAmount, pCostPrice, pTaxPercentage, pIsTaxable));
        }

        private static CalculationType toCalculationType(ProductCalculationType.CalculationType pCalc)
        {
            return new CalculationType() { mPriceIncl = pCalc.mPriceIncl, mPriceExcl = pCalc.mPriceExcl, mGpPercentage = pCalc.mGpPercentage, mGpAmount = pCalc.mGpAmount, mCostPrice = pCalc.mCostPrice };
        }

        /// <summary>
        /// The venue's second currency, or null when it has none.
        /// </summary>
        public static SdhCurrency GetVenueAltCurrency()
        {
            if (!ActiveVenueActivateForeignCurrency || ActiveVenueForeignCurrencyID <= 0)
                return null;
            return GetCurrency(ActiveVenueForeignCurrencyID, SdlDB.DBServer.LoadAllCurrencies());
        }

        #endregion

        #region Transactions

        /// <summary>
        /// Adds the transaction to the list, replacing the one with the same id.
        /// </summary>
        public static void AddTranToTranArray(SdhTransaction pTran, ref List<SdhTransaction> pTranArr)
        {
            if (pTranArr == null)
                pTranArr = new List<SdhTransaction>();
            int lIndex = pTranArr.FindIndex(T => T.TransactionID > 0 && T.TransactionID == pTran.TransactionID);
            if (lIndex >= 0)
                pTranArr[lIndex] = pTran;
            else
                pTranArr.Add(pTran);
        }

        /// <summary>
        /// The invoice's transactions without the cancelled ones.
        /// </summary>
        public static List<SdhTransaction> CheckInvoicePayments(List<SdhTransaction> pTransactions)
        {
            return pTransactions == null ? null : pTransactions.Where(T => !T.IsCancelled).ToList();
        }

        #endregion

        #region Automated correspondence

        /// <summary>
        /// The venue's automated-correspondence rules; the first entry is the master switch.
        /// </summary>
        public static List<AutomateEntry> AutomateCorrespondence
        {
            get
            {
                if (mAutomateCorrespondence == null)
                    mAutomateCorrespondence = SdlDB.DBServer.LoadAutomateEntries();
                return mAutomateCorrespondence;
            }
            set { mAutomateCorrespondence = value; }
        }

        /// <summary>
        /// With pCheckStatus: the master switch (the first rule's Active flag); otherwise whether any later rule is active.
        /// </summary>
        public static bool AutomateCorrespondenceActive(bool pCheckStatus)
        {
            if (AutomateCorrespondence != null && mAutomateCorrespondence.Count > 0)
            {
                if (pCheckStatus)
                    return mAutomateCorrespondence[0].Active;
                return mAutomateCorrespondence.Skip(1).Any(A => A.Active);
            }
            return false;
        }

        #endregion

        #region Text

        /// <summary>
        /// Breaks text into lines of at most pWidth characters, at spaces where it can.
        /// </summary>
        public static string WrapText(string pText, int pWidth)
        {
            StringBuilder lResult = new StringBuilder();
            string lLine = "";
            foreach (string lWord in (pText ?? "").Split(' '))
            {
                string lRest = lWord;
                while (lRest.Length > pWidth)
                {
                    if (lLine.Length > 0) { lResult.AppendLine(lLine); lLine = ""; }
                    lResult.AppendLine(lRest.Substring(0, pWidth));
                    lRest = lRest.Substring(pWidth);
                }
                if (lLine.Length == 0)
                    lLine = lRest;
                else if (lLine.Length + 1 + lRest.Length <= pWidth)
                    lLine += " " + lRest;
                else
                {
                    lResult.AppendLine(lLine);
                    lLine = lRest;
                }
            }
            lResult.Append(lLine);
            return lResult.ToString();
        }

        /// <summary>
        /// The text cut after pMaxItems parts (parts split by pSeparator), with "..." when parts were left out.
        /// </summary>
        public static string GetCutOffLongString(string pText, string pSeparator, int pMaxItems)
        {
            if (string.IsNullOrEmpty(pText))
                return "";
            string[] lParts = pText.Split(new string[] { pSeparator }, StringSplitOptions.None);
            if (lParts.Length <= pMaxItems)
                return pText;
            return string.Join(pSeparator, lParts.Take(pMaxItems)) + pSeparator + "...";
        }

        #endregion
    }
}
