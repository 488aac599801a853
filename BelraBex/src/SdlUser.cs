/*
 * Holds one user's login, display preferences, commission settings, fingerprint images and
 * recent-folio lists, and moves them to and from the SdUsers table. On the instance path, Load
 * (called directly or from the constructor) fills the fields from one row, and callers then change
 * properties. Save then runs an INSERT when UserID is not positive and an UPDATE otherwise. After
 * a successful write it saves the dashboard setup and puts the object into SdlCache.Users, a
 * shared list that UpdateFloatAmount also edits. Static helpers work by user id without an
 * instance, each reading or writing one group of columns: the calendar preferences, the
 * comma-separated RecentFolios and RecentCMSFolios strings, and FloatAmount.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Globalization;
using System.Text;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using SBase;

namespace BelraBex
{
    /// <summary>
    /// Every property is a plain wrapper over its field except RefreshSpeed, FullName and
    /// LastLogin, which compute or clamp, and LoginName, LoginPassword and TreeLayout, which trim
    /// on set.
    /// </summary>
    public class SdlUser
    {
        /// <summary>
        /// Starts at 1 here and in Initialise. Load replaces it through SQLGetId, and Save writes
        /// it back as an unquoted number.
        /// </summary>
        private int mWebHomePageID = 1;
        public int WebHomePageID
        {
            get { return mWebHomePageID; }
            set { mWebHomePageID = value; }
        }
        /// <summary>
        /// Load reads a null TimeAndAttendance column as false.
        /// </summary>
        bool mTimeAndAttendance = false;
        public bool TimeAndAttendance
        {
            get { return mTimeAndAttendance; }
            set { mTimeAndAttendance = value; }
        }
        /// <summary>
        /// Load reads a null PerHourRate as 0, and Save writes it as an invariant-culture literal,
        /// so the decimal separator is a dot.
        /// </summary>
        decimal mPerHourRate = 0;
        public decimal PerHourRate
        {
            get { return mPerHourRate; }
            set { mPerHourRate = value; }
        }
        private string mUserName = "";
        /// <summary>
        /// Folio IDs are kept as strings in the order of the stored comma-separated column, with
        /// the newest first when AddRecentFolio wrote it. Save stores only the first 20.
        /// </summary>
        private List<string> mRecentFolios = new List<string>();
        private List<string> mRecentCMSFolios = new List<string>();
        /// <summary>
        /// Holds the plain password. Load gets it back with DecryptByPassPhrase using the username
        /// as the passphrase, and Save encrypts it again the same way, so changing the username
        /// changes the passphrase the stored value is tied to.
        /// </summary>
        private string mUserPassword = "";
        /// <summary>
        /// When false, Save returns false without touching the database, and Load sets IsSuperUser
        /// to true instead of reading the column.
        /// </summary>
        private bool mDoSave = true;
        private string mRibbonSettings = "";
        private string mRibbonSettingsCMS = "";
        private string mRibbonSettingsCSS = "";
        /// <summary>
        /// Only the UPDATE branch of Save writes this to PrefTreeView; the INSERT column list does
        /// not include it.
        /// </summary>
        private string mTreeLayout = "";
        private bool mMaySwitchVenues = true;
        private bool mDraw3D = true;
        private bool mShowGroupNames = true;
        /// <summary>
        /// A byte, so it ranges from 0 to 255. Load reads PrefCellSize with GetByte, and the INSERT
        /// always writes 18 whatever this holds.
        /// </summary>
        private byte mCellSize = 18;
        /// <summary>
        /// Load reads PrefRoomDescSize with GetByte, so a loaded value is at most 255 even though
        /// the field is an int. The INSERT always writes 160.
        /// </summary>
        private int mRoomDescSize = 160;
        private CalendarClass.CalendarThemes mCalendarTheme = CalendarClass.CalendarThemes.Modern;
        private string mFirstname = "";
        private string mLastname = "";
        private bool mIsActive = true;
        /// <summary>
        /// Raw refresh interval. RefreshSpeed keeps it at 60 or more on set and on get, but Load
        /// assigns it straight from the column, so it can hold a smaller number that only the
        /// getter corrects.
        /// </summary>
        int mRefreshSpeed = 60;
        /// <summary>
        /// No SQL here reads or writes this flag; Initialise resets it to false.
        /// </summary>
        bool mRateNotified = false;
        public bool RateNotified
        {
            get { return mRateNotified; }
            set { mRateNotified = value; }
        }
        #region "Private Member Variables"
        private int mThemeSelection;
        private int mUserID;
        private bool mIsSuperUser;
        private bool mShowSurname;
        private bool mShowName;
        private DateTime mLastLogin;
        private bool mTCsAccepted;
        private bool mFloatControl;
        private decimal mFloatAmount;
        private bool mCommCalculateExclTaxes;
        /// <summary>
        /// Commission percentages. Load reads each as 0 when its column is null, and Save writes
        /// them as invariant-culture literals such as 2.5, whatever the thread culture.
        /// </summary>
        private double mCommDeductCCPerc;
        private double mCommPercOnPosSales;
        private double mCommPercOnAccomSales;
        private double mCommPercOnConfSales;
        private bool mCommInclResExtras;
        private bool mCommInclConfExtras;
        /// <summary>
        /// Stored as the enum's integer value: Load reads it with SQLGetId and Save writes it with
        /// SQLSetIdStr.
        /// </summary>
        private Enums.ShAppTypes mAuthApps;
        /// <summary>
        /// Each image is null until Load finds a non-null column. Once Save passes its DoSave
        /// check, it turns any null image into a one-byte array, and that array stays on the
        /// object.
        /// </summary>
        private byte[] mFingerprint1;
        private byte[] mFingerprint2;
        private byte[] mFingerprint3;
        private int mAutoLogOffTime;
        /// <summary>
        /// Filled by Dashboard.LoadUsersDashboardSetup at the end of Load. Written by
        /// Dashboard.SaveUsersDashboardSetup only after Save's row write affects exactly one row.
        /// </summary>
        private List<Structs.DashboardItem> mDashboardItems = new List<Structs.DashboardItem>();
        /// <summary>
        /// -1 is the value used for a null PrefRoomsVisibleSimultaneously in Load, in
        /// GetCalendarProperties and in Initialise.
        /// </summary>
        int mRoomsVisibleSimultaneously = -1;
        #endregion
        #region "Public Properties"
        public bool FloatControl
        {
            get { return mFloatControl; }
            set { mFloatControl = value; }
        }
        public decimal FloatAmount
        {
            get { return mFloatAmount; }
            set { mFloatAmount = value; }
        }
        public List<Structs.DashboardItem> DashboardItems
        {
            get { return mDashboardItems; }
            set { mDashboardItems = value; }
        }
        public bool CommCalculateExclTaxes
        {
            get { return mCommCalculateExclTaxes; }
            set { mCommCalculateExclTaxes = value; }
        }
        public double CommDeductCCPerc
        {
            get { return mCommDeductCCPerc; }
            set { mCommDeductCCPerc = value; }
        }
        public double CommPercOnPosSales
        {
            get { return mCommPercOnPosSales; }
            set { mCommPercOnPosSales = value; }
        }
        public double CommPercOnAccomSales
        {
            get { return mCommPercOnAccomSales; }
            set { mCommPercOnAccomSales = value; }
        }
        public double CommPercOnConfSales
        {
            get { return mCommPercOnConfSales; }
            set { mCommPercOnConfSales = value; }
        }
        public bool CommInclResExtras
        {
            get { return mCommInclResExtras; }
            set { mCommInclResExtras = value; }
        }
        public bool CommInclConfExtras
        {
            get { return mCommInclConfExtras; }
            set { mCommInclConfExtras = value; }
        }
        public byte[] Fingerprint1
        {
            get { return mFingerprint1; }
            set { mFingerprint1 = value; }
        }
        public byte[] Fingerprint2
        {
            get { return mFingerprint2; }
            set { mFingerprint2 = value; }
        }
        public byte[] Fingerprint3
        {
            get { return mFingerprint3; }
            set { mFingerprint3 = value; }
        }
        public int RefreshSpeed
        {
            // Setting 30 stores 60 and setting 90 stores 90. The getter also returns 60 when Load
            // has put, say, 45 into the field.
            set { mRefreshSpeed = (value < 60 ? 60 : value); }
            get { return (mRefreshSpeed >= 60 ? mRefreshSpeed : 60); }
        }
        public Enums.ShAppTypes AuthApps
        {
            get { return mAuthApps; }
            set { mAuthApps = value; }
        }
        public string Firstname
        {
            get { return mFirstname; }
            set { mFirstname = value; }
        }
        public string Lastname
        {
            get { return mLastname; }
            set { mLastname = value; }
        }
        public string FullName
        {
            get
            {
                // Joins the names with a space and drops empty or null parts. "Ann","Lee" gives
                // "Ann Lee" and "","Lee" gives "Lee", but "Ann","" gives "Ann " with a trailing
                // space.
                return (string.IsNullOrEmpty(mFirstname) ? "" : mFirstname + " ") +
                       (string.IsNullOrEmpty(mLastname) ? "" : mLastname);
            }
        }
        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }
        public bool TCsAccepted
        {
            get { return mTCsAccepted; }
            set { mTCsAccepted = value; }
        }
        public int ThemeSelection
        {
            get { return mThemeSelection; }
            set { mThemeSelection = value; }
        }
        public int UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
        public string LoginName
        {
            get { return mUserName; }
            // Trims on set, so assigning null throws a NullReferenceException. Save trims again
            // before its length check.
            set { mUserName = value.Trim(); }
        }
        public List<string> RecentFolios
        {
            get { return mRecentFolios; }
            set { mRecentFolios = value; }
        }
        public List<string> RecentCMSFolios
        {
            get { return mRecentCMSFolios; }
            set { mRecentCMSFolios = value; }
        }
        public string LoginPassword
        {
            get { return mUserPassword; }
            // Trims on set, so a password of only spaces becomes "" and makes Save return false.
            // Assigning null throws.
            set { mUserPassword = value.Trim(); }
        }
        public bool DoSave
        {
            get { return mDoSave; }
            set { mDoSave = value; }
        }
        public bool IsSuperUser
        {
            // Load forces this to true when DoSave is false, so it can be true without the column
            // saying so.
            get { return mIsSuperUser; }
            set { mIsSuperUser = value; }
        }
        public string RibbonSettings
        {
            get { return mRibbonSettings; }
            set { mRibbonSettings = value; }
        }
        public string RibbonSettingsCMS
        {
            get { return mRibbonSettingsCMS; }
            set { mRibbonSettingsCMS = value; }
        }
        public string RibbonSettingsCSS
        {
            get { return mRibbonSettingsCSS; }
            set { mRibbonSettingsCSS = value; }
        }
        public string TreeLayout
        {
            get { return mTreeLayout; }
            // Trimmed on set, so assigning null throws.
            set { mTreeLayout = value.Trim(); }
        }
        public bool MaySwitchVenues
        {
            get { return mMaySwitchVenues; }
            set { mMaySwitchVenues = value; }
        }
        public bool Draw3D
        {
            get { return mDraw3D; }
            set { mDraw3D = value; }
        }
        public bool ShowSurname
        {
            get { return mShowSurname; }
            set { mShowSurname = value; }
        }
        public bool ShowGroupNames
        {
            get { return mShowGroupNames; }
            set { mShowGroupNames = value; }
        }
        public bool ShowName
        {
            get { return mShowName; }
            set { mShowName = value; }
        }
        public byte CellSize
        {
            get { return mCellSize; }
            set { mCellSize = value; }
        }
        public int RoomDescSize
        {
            get { return mRoomDescSize; }
            set { mRoomDescSize = value; }
        }
        public int RoomsVisibleSimultaneously
        {
            get { return mRoomsVisibleSimultaneously; }
            set { mRoomsVisibleSimultaneously = value; }
        }
        public CalendarClass.CalendarThemes CalendarTheme
        {
            get { return mCalendarTheme; }
            set { mCalendarTheme = value; }
        }
        public DateTime LastLogin
        {
            // A SQL datetime cannot hold anything earlier than SqlDateTime.MinValue. Any earlier
            // value, including default(DateTime), therefore reads as that minimum, which Save can
            // pass as @LastLogin. Save sends only the date part.
            get { return (this.mLastLogin <= SqlDateTime.MinValue.Value ? SqlDateTime.MinValue.Value : mLastLogin); }
            set { mLastLogin = value; }
        }
        public int AutoLogOffTime
        {
            get { return mAutoLogOffTime; }
            set { mAutoLogOffTime = value; }
        }
        bool mAutoLogout = true;
        public bool AutoLogout
        {
            // Load reads a null AutoLogout column as true, and the INSERT always writes true
            // whatever this holds; only the UPDATE stores this field.
            get { return mAutoLogout; }
            set { mAutoLogout = value; }
        }
        #endregion
        #region "Constructors"
        public SdlUser()
        {
            // Resets every field through Initialise, giving a blank user whose UserID of 0 makes a
            // later Save insert.
            Initialise();
        }
        /// <summary>
        /// A positive id loads that row; any other id gives a blank user. Load does not call
        /// Initialise, so if no row matches, the fields keep their declaration defaults and UserID
        /// stays 0. Exceptions from Load are not caught here.
        /// </summary>
        public SdlUser(int userID)
        {
            mRefreshSpeed = 60;
            if (userID > 0)
            {
                // The constructor discards Load's return value, so callers cannot tell a missing
                // row apart except by UserID still being 0.
                Load(userID);
            }
            else
            {
                Initialise();
            }
        }
        #endregion

        #region "Initialise"
        /// <summary>
        /// Restores the same values the field initialisers give, and sets the fields that have no
        /// initialiser (LastLogin to the SQL minimum, UserID and the commission values to 0, the
        /// fingerprints to null). The lists are replaced with new instances rather than cleared, so
        /// lists handed out earlier keep their contents.
        /// </summary>
        private void Initialise()
        {
            mRefreshSpeed = 60;
            this.mLastLogin = SqlDateTime.MinValue.Value;
            mThemeSelection = 0;
            mUserID = 0;
            mUserName = "";
            mRecentFolios = new List<string>();
            mRecentCMSFolios = new List<string>();
            mUserPassword = "";
            mDoSave = true;
            mIsSuperUser = false;
            mRibbonSettings = "";
            mRibbonSettingsCMS = "";
            mRibbonSettingsCSS = "";
            mTreeLayout = "";
            mMaySwitchVenues = true;
            mDraw3D = true;
            mShowSurname = false;
            mShowGroupNames = true;
            mShowName = false;
            mCellSize = 18;
            mRoomDescSize = 160;
            mRoomsVisibleSimultaneously = -1;
            mCalendarTheme = CalendarClass.CalendarThemes.Modern;
            mFirstname = "";
            mLastname = "";
            mIsActive = true;
            mTCsAccepted = false;
            mFingerprint1 = null;
            mFingerprint2 = null;
            mFingerprint3 = null;
            mCommCalculateExclTaxes = false;
            mCommDeductCCPerc = 0;
            mCommPercOnPosSales = 0;
            mCommPercOnAccomSales = 0;
            mCommPercOnConfSales = 0;
            mCommInclResExtras = false;
            mCommInclConfExtras = false;
            mDashboardItems = new List<Structs.DashboardItem>();
            mFloatControl = false;
            mRateNotified = false;
            mFloatAmount = 0;
            mWebHomePageID = 1;
            mTimeAndAttendance = false;
            mPerHourRate = 0;
            mAutoLogout = true;
        }
        #endregion

        #region "Load"
        /// <summary>
        /// Returns false only for a non-positive id. Otherwise it returns true even when no row
        /// matches; the fields are then untouched, and the dashboard is still loaded for whatever
        /// UserID the object already had. Any database, cast or dashboard failure is rethrown as a
        /// general Exception with the original as InnerException.
        /// </summary>
        public bool Load(int userID)
        {
            if (userID <= 0) { return false; }

            try
            {
                // The order of the SELECT list fixes the ordinals read below: 0 is UserID, 1 is
                // Username, 2 is the decrypted password cast to nvarchar, and so on up to 44 for
                // AutoLogout. Inserting or moving a column shifts every later index.
                string cmdText = " SELECT UserID,Username,cast(DecryptByPassPhrase(Username, [Password]) as nvarchar),IsSuperUser,Pref3DView,PrefCellSize,PrefRoomDescSize,PrefShowSurname,PrefShowName,PrefShowGroupName,MaySwitchVenues,PrefTreeView,Last_VenueID,RibbonSettings,RibbonSettingsCMS,RibbonSettingsCSS,ThemeSelection,RecentFolios,LastLogin,Lastname,Firstname,IsActive,AuthApps,RefreshSpeed,FingerPrintImage1,FingerPrintImage2,FingerPrintImage3,RecentCMSFolios,AcceptedTerms,CommCalculateExclTaxes,CommDeductCCPerc,CommPercOnPosSales,CommPercOnAccomSales,CommPercOnConfSales,CommInclResExtras,CommInclConfExtras,AutoLogOffTime,FloatControl,FloatAmount,WebHomePageID,PrefTheme,PrefRoomsVisibleSimultaneously,TimeAndAttendance,PerHourRate,AutoLogout FROM SdUsers WHERE UserID=" + userID.ToString();

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);

                    using (DbDataReader myReader = db.ExecuteReader())
                    {
                        // Only the first returned row is used.
                        if (myReader.Read() == true)
                        {
                            this.mUserID = db.SQLGetId(myReader, 0);
                            this.mUserName = myReader.GetString(1);
                            this.mUserPassword = myReader.GetString(2);
                            // With DoSave false, the IsSuperUser column is ignored and the user is
                            // marked as a super user.
                            this.mIsSuperUser = (this.mDoSave ? myReader.GetBoolean(3) : true);
                            this.mDraw3D = myReader.GetBoolean(4);
                            // Columns read without an IsDBNull check, like these bytes and the
                            // booleans around them, make the reader throw when the value is null.
                            // The exception is caught and rewrapped at the end of Load.
                            this.mCellSize = myReader.GetByte(5);
                            this.mRoomDescSize = myReader.GetByte(6);
                            this.mShowSurname = myReader.GetBoolean(7);
                            this.mShowName = myReader.GetBoolean(8);
                            this.mShowGroupNames = myReader.GetBoolean(9);
                            this.mMaySwitchVenues = myReader.GetBoolean(10);
                            this.mTreeLayout = (myReader.IsDBNull(11) ? "" : myReader.GetString(11));
                            this.mRibbonSettings = (myReader.IsDBNull(13) ? "" : myReader.GetString(13));
                            this.mRibbonSettingsCMS = (myReader.IsDBNull(14) ? "" : myReader.GetString(14));
                            this.mRibbonSettingsCSS = (myReader.IsDBNull(15) ? "" : myReader.GetString(15));
                            this.mThemeSelection = (myReader.IsDBNull(16) ? 0 : myReader.GetInt32(16));
                            // The folio string goes into a local and is split after the scalar
                            // fields. A null or empty column leaves RecentFolios empty.
                            string recentFolios = (myReader.IsDBNull(17) ? "" : myReader.GetString(17));
                            this.mLastLogin = (myReader.IsDBNull(18) ? SqlDateTime.MinValue.Value : myReader.GetDateTime(18));
                            this.mLastname = (myReader.IsDBNull(19) ? "" : myReader.GetString(19));
                            this.mFirstname = (myReader.IsDBNull(20) ? "" : myReader.GetString(20));
                            this.mIsActive = myReader.GetBoolean(21);
                            this.mAuthApps = (Enums.ShAppTypes)db.SQLGetId(myReader, 22);
                            this.mRefreshSpeed = db.SQLGetId(myReader, 23);

                            // Clearing rather than replacing keeps the same list instance that
                            // callers may already hold. Splitting "12,34" gives "12" and "34".
                            // Entries are neither parsed nor trimmed, so "12, 34" keeps " 34".
                            mRecentFolios.Clear();
                            if (recentFolios != "")
                            {
                                string[] folios = recentFolios.Split(',');
                                if (folios != null)
                                {
                                    for (int f = 0; f < folios.Length; f++)
                                    {
                                        mRecentFolios.Add(folios[f]);
                                    }
                                }
                            }
                        // A fingerprint is assigned only when its column is not null, so a null
                        // column leaves whatever the object already held.
                        if (myReader.IsDBNull(24) == false)
                        {
                            this.mFingerprint1 = (byte[])myReader.GetValue(24);
                        }
                        if (myReader.IsDBNull(25) == false)
                        {
                            this.mFingerprint2 = (byte[])myReader.GetValue(25);
                        }
                        if (myReader.IsDBNull(26) == false)
                        {
                            this.mFingerprint3 = (byte[])myReader.GetValue(26);
                        }
                        string recentCMSFolios = (myReader.IsDBNull(27) ? "" : myReader.GetString(27));
                        // Same parsing as the recent folios: the CMS list is cleared, then filled
                        // with the comma-separated entries as strings, or left empty when the
                        // column is null or "".
                        mRecentCMSFolios.Clear();
                        if (recentCMSFolios != "")
                        {
                            string[] folios = recentCMSFolios.Split(',');
                            if (folios != null)
                            {
                                for (int f = 0; f < folios.Length; f++)
                                {
                                    mRecentCMSFolios.Add(folios[f]);
                                }
                            }
                        }
                        this.mTCsAccepted = myReader.GetBoolean(28);
                        this.mCommCalculateExclTaxes = myReader.GetBoolean(29);
                        this.mCommDeductCCPerc = (myReader.IsDBNull(30) ? 0 : myReader.GetDouble(30));
                        this.mCommPercOnPosSales = (myReader.IsDBNull(31) ? 0 : myReader.GetDouble(31));
                        this.mCommPercOnAccomSales = (myReader.IsDBNull(32) ? 0 : myReader.GetDouble(32));
                        this.mCommPercOnConfSales = (myReader.IsDBNull(33) ? 0 : myReader.GetDouble(33));
                        // These nullable flags (34, 35 and 42 below) read as false when null,
                        // while AutoLogout at 44 reads as true when null.
                        this.mCommInclResExtras = (!myReader.IsDBNull(34) && myReader.GetBoolean(34));
                        this.mCommInclConfExtras = (!myReader.IsDBNull(35) && myReader.GetBoolean(35));
                        this.mAutoLogOffTime = db.SQLGetId(myReader, 36);
                        this.mFloatControl = db.SQLGetBoolean(myReader, 37);
                        // A null FloatAmount reads as 0. This pairs with Save, which writes null
                        // for any amount at or below 0: saving -5 and loading again gives 0.
                        this.mFloatAmount = (myReader.IsDBNull(38) ? 0 : myReader.GetDecimal(38));
                        this.mWebHomePageID = db.SQLGetId(myReader, 39);
                        // A null PrefTheme becomes Modern. Any other integer is cast without a
                        // range check, so an unknown number becomes an enum value with no named
                        // member.
                        this.mCalendarTheme = (CalendarClass.CalendarThemes)(myReader.IsDBNull(40) ? (int)CalendarClass.CalendarThemes.Modern : myReader.GetInt32(40));
                        this.mRoomsVisibleSimultaneously = (myReader.IsDBNull(41) ? -1 : myReader.GetInt32(41));
                        this.mTimeAndAttendance = (!myReader.IsDBNull(42) && myReader.GetBoolean(42));
                        this.mPerHourRate = (myReader.IsDBNull(43) ? 0 : myReader.GetDecimal(43));
                        mAutoLogout = myReader.IsDBNull(44) || myReader.GetBoolean(44);
                        }
                    }
                }
                
                // Dashboard items...
                mDashboardItems = Dashboard.LoadUsersDashboardSetup(UserID);
            }
            catch (Exception ex)
            {
                // All failures inside Load reach callers as this one exception type; the cause is
                // kept as InnerException.
                throw new Exception("SdlUsers : Error in Users table, could not load User with ContactID(" + UserID.ToString() + ")'s details...", ex);
            }
            return true;
        }
        #endregion

        #region "Load/Save calendar properties"
        /// <summary>
        /// Reads only the calendar preference columns for one user, passing the id as a parameter,
        /// and returns a new CalendarProperties. If no row matches, the object keeps its
        /// constructor defaults. Errors are rethrown wrapped.
        /// </summary>
        public static CalendarClass.CalendarProperties GetCalendarProperties(int pUserID)
        {
            CalendarClass.CalendarProperties res = new CalendarClass.CalendarProperties();
            try
            {
                StringBuilder sqlQuery = new StringBuilder();
                sqlQuery.Append("SELECT");
                // The ordinal comments here must match the indexes read below; adding a column
                // means renumbering both.
                sqlQuery.Append(" Pref3DView");           //  0
                sqlQuery.Append(",PrefShowName");         //  1
                sqlQuery.Append(",PrefShowSurname");      //  2
                sqlQuery.Append(",PrefShowGroupName");    //  3
                sqlQuery.Append(",PrefTheme");            //  4
                sqlQuery.Append(",PrefCellSize");         //  5
                sqlQuery.Append(",PrefRoomDescSize");     //  6
                sqlQuery.Append(",PrefRoomsVisibleSimultaneously"); //  7
                sqlQuery.Append(",UserID");               //  8
                sqlQuery.Append(" FROM SdUsers");
                sqlQuery.Append(" WHERE UserID=@UserID");

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(sqlQuery.ToString(), null);
                    db.AddParameter("@UserID", System.Data.DbType.Int32, pUserID, System.Data.ParameterDirection.Input);

                    using (DbDataReader myReader = db.ExecuteReader())
                    {
                        if (myReader.Read())
                        {
                            res.Draw3D = db.SQLGetBoolean(myReader, 0);
                            res.ShowName = db.SQLGetBoolean(myReader, 1);
                            res.ShowSurname = db.SQLGetBoolean(myReader, 2);
                            res.ShowGroupNames = db.SQLGetBoolean(myReader, 3);
                            res.Theme = (CalendarClass.CalendarThemes)(db.SQLGetId(myReader, 4));
                            // GetByte requires a non-null tinyint value; the byte is then widened
                            // to int. A null here throws and is rewrapped.
                            res.CellSize = Convert.ToInt32(myReader.GetByte(5));
                            res.RoomDescSize = Convert.ToInt32(myReader.GetByte(6));
                            // A null column gives -1, the same value Load and Initialise use.
                            res.RoomsVisibleSimultaneously = (myReader.IsDBNull(7) ? -1 : myReader.GetInt32(7));
                            res.UserID = db.SQLGetId(myReader, 8);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                throw new Exception("Could not get Users Calendar Properties, UserID: " + pUserID.ToString(), e);
            }
            return res;
        }
        #endregion

        #region "Save"
        /// <summary>
        /// Returns false without touching the database when DoSave is false or the trimmed login
        /// name or password is empty. Otherwise it inserts or updates the row, then saves the
        /// dashboard. It returns true only when exactly one row was affected and the dashboard save
        /// succeeded, and in that case it also puts the object into SdlCache.Users. SQL errors are
        /// rethrown wrapped.
        /// </summary>
        public bool Save()
        {
            bool rowInserted = false;

            if (mDoSave == false) { return false; }

            //FINGERPRINTS
            if (Fingerprint1 == null) Fingerprint1 = new byte[1];
            // Null fingerprints become one-byte arrays before the binary parameters are built, and
            // the replacement stays on the object after Save returns.
            if (Fingerprint2 == null) Fingerprint2 = new byte[1];
            if (Fingerprint3 == null) Fingerprint3 = new byte[1];

            string username = LoginName.Trim();
            string password = LoginPassword.Trim();

            // Returns false for an empty login name or password, for example after the setter
            // trimmed "   " down to "".
            if (username.Length <= 0 || password.Length <= 0) { return false; }

            try
            {
                string sqlUpdateQueryText = null;
                string recentFolios = "";
                string recentCMSFolios = "";

                // The choice between insert and update rests on UserID alone. For a new user the
                // id comes from SdlSequence.GetNextValue("SdUsers") and is stored in mUserID
                // before the SQL runs.
                if (UserID <= 0)
                {
                    // Add new User
                    mUserID = SdlSequence.GetNextValue("SdUsers");
                    // The column list and the VALUES must stay in the same order. Several
                    // preferences are fixed literals rather than the object's values: cell size
                    // 18, room description size 160, 3D on, surname and name off, group names on
                    // and venue switching allowed. The password is encrypted inside SQL with the
                    // username as the passphrase.
                    sqlUpdateQueryText = "INSERT INTO SdUsers (UserID,Username,Password,PrefCellSize,PrefRoomDescSize,IsActive,IsSuperUser,Pref3DView,PrefShowSurname,PrefShowName,PrefShowGroupName,MaySwitchVenues,RibbonSettings,RibbonSettingsCMS,RibbonSettingsCSS,ThemeSelection,LastLogin,Lastname,Firstname,AuthApps,RefreshSpeed,RecentFolios,FingerPrintImage1,FingerPrintImage2,FingerPrintImage3,AcceptedTerms " +
                                        ",CommCalculateExclTaxes, CommDeductCCPerc, CommPercOnPosSales, CommPercOnAccomSales, CommPercOnConfSales, CommInclResExtras, CommInclConfExtras " +
                                        ",AutoLogOffTime " +
                                        ",FloatControl " +
                                        ",FloatAmount " +
                                        ",WebHomePageID " +
                                        ",PrefTheme " +
                                        ",PrefRoomsVisibleSimultaneously " +
                                        ",TimeAndAttendance " +
                                        ",PerHourRate " +
                                        ",AutoLogout" +
                                        ") VALUES (" + Utils.SQLSetIdStr(mUserID) + "," + Tables.SQLString("SdUsers", "Username", username, true) + ",EncryptByPassPhrase(" + Tables.SQLString("SdUsers", "Username", username, false) + ", CONVERT(nvarchar, " + Tables.SQLString("SdUsers", "Password", password, false) + "))" +
                                        ",18" + //cell size
                                        ",160" + //roomdesc size
                                        "," + DatabaseHandler.SQLBoolean(IsActive) +
                                        "," + DatabaseHandler.SQLBoolean(IsSuperUser) +
                                        "," + DatabaseHandler.SQLBoolean(true) + //draw3d
                                        "," + DatabaseHandler.SQLBoolean(false) + //show surname
                                        "," + DatabaseHandler.SQLBoolean(false) + //show name
                                        "," + DatabaseHandler.SQLBoolean(true) + //showgroupnames
                                        "," + DatabaseHandler.SQLBoolean(true) + //may switch venues
                                        "," + Utils.SQLString(RibbonSettings, true) +
                                        "," + Utils.SQLString(RibbonSettingsCMS, true) +
                                        "," + Utils.SQLString(RibbonSettingsCSS, true) +
                                        "," + ThemeSelection.ToString() +
                                        ",@LastLogin" + //last login date
                                        "," + Tables.SQLString("SdUsers", "Lastname", Lastname, false) +
                                        "," + Tables.SQLString("SdUsers", "Firstname", Firstname, true) +
                                        "," + Utils.SQLSetIdStr((int)mAuthApps) +
                                        "," + Utils.SQLSetIdStr(mRefreshSpeed);

                    // The recent-folio string is built here the same way getRecentFolioCommaStr
                    // builds it. With 25 entries, only the first 20 are joined.
                    if (RecentFolios != null)
                    {
                        int maxRecent = RecentFolios.Count;
                        if (maxRecent > 20) { maxRecent = 20; }
                        for (int s = 0; s < maxRecent; s++) //store max reservations so db does not blow out
                        {
                            recentFolios += RecentFolios[s] + ",";
                        }
                    }
                    if (recentFolios.Length > 0)
                    {
                        // Removes the trailing comma, so "5,7," becomes "5,7". An empty list stays
                        // "".
                        recentFolios = recentFolios.Substring(0, recentFolios.Length - 1);
                    }
                    // Recent folios, fingerprints and LastLogin go in as parameters. Everything
                    // else is concatenated as literals: numbers in the invariant culture,
                    // FloatAmount at or below 0 as null, and AutoLogout always true.
                    // RecentCMSFolios is not in the INSERT column list.
                    sqlUpdateQueryText += ",@RecentFolios";

                    //FINGERPRINTS
                    sqlUpdateQueryText += ",@Fingerprint1,@Fingerprint2,@Fingerprint3," + DatabaseHandler.SQLBoolean(mTCsAccepted) +
                                            "," + DatabaseHandler.SQLBoolean(mCommCalculateExclTaxes) +
                                            "," + this.mCommDeductCCPerc.ToString(CultureInfo.InvariantCulture) +
                                            "," + this.mCommPercOnPosSales.ToString(CultureInfo.InvariantCulture) +
                                            "," + this.mCommPercOnAccomSales.ToString(CultureInfo.InvariantCulture) +
                                            "," + this.mCommPercOnConfSales.ToString(CultureInfo.InvariantCulture) +
                                            "," + DatabaseHandler.SQLBoolean(mCommInclResExtras) +
                                            "," + DatabaseHandler.SQLBoolean(mCommInclConfExtras) +
                                            "," + Utils.SQLSetIdStr(mAutoLogOffTime) +
                                            "," + DatabaseHandler.SQLBoolean(mFloatControl) +
                                            "," + (mFloatAmount <= 0 ? "null" : mFloatAmount.ToString(CultureInfo.InvariantCulture)) +
                                            "," + mWebHomePageID.ToString() +
                                            "," + Convert.ToInt32(mCalendarTheme).ToString() +
                                            "," + Utils.SQLSetIdStr(mRoomsVisibleSimultaneously) +
                                            "," + DatabaseHandler.SQLBoolean(mTimeAndAttendance) +
                                            "," + mPerHourRate.ToString(CultureInfo.InvariantCulture) +
                                            "," + DatabaseHandler.SQLBoolean(true) +
                                            ")";
                }
                else
                {
                    // Update User
                    sqlUpdateQueryText = "UPDATE SdUsers SET Username=" + Tables.SQLString("SdUsers", "Username", username, true) + ",Password=EncryptByPassPhrase(" + Tables.SQLString("SdUsers", "Username", username, false) + ", CONVERT(nvarchar, " + Tables.SQLString("SdUsers", "Password", password, false) + "))" +
                            ",PrefTreeView=" + Tables.SQLString("SdUsers", "PrefTreeView", TreeLayout, true) +
                            ",PrefCellSize=" + CellSize.ToString() +
                            ",PrefRoomDescSize=" + RoomDescSize.ToString() +
                            ",IsActive=" + DatabaseHandler.SQLBoolean(IsActive) +
                            ",IsSuperUser=" + DatabaseHandler.SQLBoolean(IsSuperUser) +
                            ",Pref3DView=" + DatabaseHandler.SQLBoolean(Draw3D) +
                            ",PrefShowSurname=" + DatabaseHandler.SQLBoolean(ShowSurname) +
                            ",PrefShowName=" + DatabaseHandler.SQLBoolean(ShowName) +
                            ",RibbonSettings=" + Utils.SQLString(RibbonSettings, true) +
                            ",RibbonSettingsCMS=" + Utils.SQLString(RibbonSettingsCMS, true) +
                            ",RibbonSettingsCSS=" + Utils.SQLString(RibbonSettingsCSS, true) +
                            ",PrefShowGroupName=" + DatabaseHandler.SQLBoolean(ShowGroupNames) +
                            ",MaySwitchVenues=" + DatabaseHandler.SQLBoolean(MaySwitchVenues) +
                            ",ThemeSelection=" + ThemeSelection.ToString() +
                            ",LastLogin=@LastLogin" +
                            ",Firstname=" + Tables.SQLString("SdUsers", "Firstname", Firstname, true) +
                            ",Lastname=" + Tables.SQLString("SdUsers", "Lastname", Lastname, false) +
                            ",AuthApps=" + Utils.SQLSetIdStr((int)mAuthApps) +
                            ",RefreshSpeed=" + Utils.SQLSetIdStr(mRefreshSpeed) +
                            ",AcceptedTerms=" + DatabaseHandler.SQLBoolean(mTCsAccepted);

                    // Unlike the INSERT, the UPDATE writes the object's current preference values,
                    // including TreeLayout, and both recent lists, each capped at 20 entries by
                    // getRecentFolioCommaStr.
                    recentFolios = getRecentFolioCommaStr(RecentFolios);
                    sqlUpdateQueryText += ",RecentFolios=@RecentFolios,FingerPrintImage1=@Fingerprint1,FingerPrintImage2=@Fingerprint2,FingerPrintImage3=@Fingerprint3";

                    recentCMSFolios = getRecentFolioCommaStr(RecentCMSFolios);
                    sqlUpdateQueryText += ",RecentCMSFolios=@RecentCMSFolios";
                    sqlUpdateQueryText += ",CommCalculateExclTaxes=" + DatabaseHandler.SQLBoolean(mCommCalculateExclTaxes) +
                                            ",CommDeductCCPerc=" + this.mCommDeductCCPerc.ToString(CultureInfo.InvariantCulture) +
                                            ",CommPercOnPosSales=" + this.mCommPercOnPosSales.ToString(CultureInfo.InvariantCulture) +
                                            ",CommPercOnAccomSales=" + this.mCommPercOnAccomSales.ToString(CultureInfo.InvariantCulture) +
                                            ",CommPercOnConfSales=" + this.mCommPercOnConfSales.ToString(CultureInfo.InvariantCulture) +
                                            ",CommInclResExtras=" + DatabaseHandler.SQLBoolean(mCommInclResExtras) +
                                            ",CommInclConfExtras=" + DatabaseHandler.SQLBoolean(mCommInclConfExtras) +
                                            ",AutoLogOffTime=" + Utils.SQLSetIdStr(mAutoLogOffTime) +
                                            ",FloatControl=" + DatabaseHandler.SQLBoolean(mFloatControl) +
                                            ",FloatAmount=" + (mFloatAmount <= 0 ? "null" : mFloatAmount.ToString(CultureInfo.InvariantCulture)) +
                                            ",WebHomePageID=" + mWebHomePageID.ToString() +
                                            ",PrefTheme=" + Convert.ToInt32(mCalendarTheme).ToString() +
                                            ",PrefRoomsVisibleSimultaneously=" + Utils.SQLSetIdStr(mRoomsVisibleSimultaneously) +
                                            ",TimeAndAttendance=" + DatabaseHandler.SQLBoolean(mTimeAndAttendance) +
                                            ",PerHourRate=" + mPerHourRate.ToString(CultureInfo.InvariantCulture) +
                                            ",AutoLogout=" + DatabaseHandler.SQLBoolean(mAutoLogout);
                    // If no row has this UserID, ExecuteNonQuery returns 0, and Save returns false
                    // without touching the dashboard or the cache.
                    sqlUpdateQueryText += " WHERE UserID=" + UserID.ToString();
                }

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(sqlUpdateQueryText, null);
                    // LastLogin.Date sends midnight of the last-login day, so Save does not store
                    // the time of day.
                    db.AddParameter("@LastLogin", DbType.DateTime, LastLogin.Date, ParameterDirection.Input);
                    db.AddParameter("@RecentFolios", DbType.String, recentFolios, ParameterDirection.Input);
                    db.AddParameter("@RecentCMSFolios", DbType.String, recentCMSFolios, ParameterDirection.Input);

                    //FINGERPRINTS
                    db.AddParameter("@Fingerprint1", DbType.Binary, Fingerprint1, ParameterDirection.Input);
                    db.AddParameter("@Fingerprint2", DbType.Binary, Fingerprint2, ParameterDirection.Input);
                    db.AddParameter("@Fingerprint3", DbType.Binary, Fingerprint3, ParameterDirection.Input);

                    // Exactly one affected row counts as success.
                    rowInserted = (db.ExecuteNonQuery() == 1);
                }
                if (rowInserted)
                {
                    // The dashboard is written only after the user row is written, and its result
                    // becomes Save's return value.
                    rowInserted = Dashboard.SaveUsersDashboardSetup(mDashboardItems, UserID);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("SdlUsers : Error in Users table, could not save the User's details...", ex);
            }
            // Replaces the cache entry that has the same UserID with this instance, or appends
            // this instance when none has it. The list holds the reference, so later property
            // changes on this object show in the cache even before another Save.
            if (rowInserted)
            {
                bool updated = false;
                for (int i = 0; i < SdlCache.Users.Count; i++)
                {
                    if (SdlCache.Users[i].UserID == mUserID)
                    {
                        updated = true;
                        SdlCache.Users[i] = this; // Update users cache
                        break;
                    }
                }
                if (!updated)
                {
                    SdlCache.Users.Add(this);
                }
            }
            return rowInserted;
        }
        #endregion

        #region "Save calendar properties"
        /// <summary>
        /// Writes the eight calendar preference columns for pCalendarProperties.UserID, with the id
        /// passed as a parameter and the values concatenated as literals. Returns true only when
        /// exactly one row changed. Errors are rethrown wrapped.
        /// </summary>
        public static bool SaveCalendarProperties(CalendarClass.CalendarProperties pCalendarProperties)
        {
            bool rowUpdated = false;
            try
            {
                StringBuilder sqlUpdateQueryText = new StringBuilder();
                sqlUpdateQueryText.Append("UPDATE SdUsers SET");
                sqlUpdateQueryText.Append(" Pref3DView=" + DatabaseHandler.SQLBoolean(pCalendarProperties.Draw3D));
                sqlUpdateQueryText.Append(",PrefShowName=" + DatabaseHandler.SQLBoolean(pCalendarProperties.ShowName));
                sqlUpdateQueryText.Append(",PrefShowSurname=" + DatabaseHandler.SQLBoolean(pCalendarProperties.ShowSurname));
                sqlUpdateQueryText.Append(",PrefShowGroupName=" + DatabaseHandler.SQLBoolean(pCalendarProperties.ShowGroupNames));
                sqlUpdateQueryText.Append(",PrefTheme=" + Convert.ToInt32(pCalendarProperties.Theme).ToString());
                sqlUpdateQueryText.Append(",PrefCellSize=" + pCalendarProperties.CellSize.ToString());
                sqlUpdateQueryText.Append(",PrefRoomDescSize=" + pCalendarProperties.RoomDescSize.ToString());
                sqlUpdateQueryText.Append(",PrefRoomsVisibleSimultaneously=" + pCalendarProperties.RoomsVisibleSimultaneously.ToString());
                sqlUpdateQueryText.Append(" WHERE UserID=@UserID");

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(sqlUpdateQueryText.ToString(), null);
                    db.AddParameter("@UserID", System.Data.DbType.Int32, pCalendarProperties.UserID, System.Data.ParameterDirection.Input);
                    rowUpdated = (db.ExecuteNonQuery() == 1);
                }
            }
            catch (System.Exception e)
            {
                throw new Exception("Could not get Users Calendar Properties, UserID: " + pCalendarProperties.UserID.ToString(), e);
            }
            return rowUpdated;
        }
        #endregion

        #region "Recent folio storage"
        /// <summary>
        /// Moves a reservation id to the front of a user's stored recent list, keeping at most 20.
        /// With "5,7,9" stored, adding 7 writes "7,5,9"; adding 5 returns true without writing;
        /// adding 3 writes "3,5,7,9". Non-positive ids return false without a query.
        /// </summary>
        public static bool AddRecentFolio(int pReservationID, int pUserID)
        {
            bool rowUpdated = false;
            if (pReservationID <= 0 || pUserID <= 0) { return false; }
            try
            {
                List<string> recentFolios = loadRecentFolioIDs(pUserID);
                if (recentFolios.Count > 0)
                {
                    // Convert.ToInt32 throws on a non-numeric first entry; the exception is
                    // rewrapped below.
                    if (Convert.ToInt32(recentFolios[0]) == pReservationID)
                    {
                        return true; //NO CHANGE
                    }
                    else
                    {
                        // Remove deletes the first matching entry only. Because the id is then
                        // reinserted at index 0, it ends up listed once at the front.
                        if (recentFolios.Contains(pReservationID.ToString()))
                        {
                            recentFolios.Remove(pReservationID.ToString());
                        }
                    }
                }
                recentFolios.Insert(0, pReservationID.ToString());
                // With 20 stored entries plus the new one, the list holds 21 and only the first 20
                // are written, so the oldest entry drops off.
                string recentFoliosStr = getRecentFolioCommaStr(recentFolios);

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    string sqlUpdateQueryText = "UPDATE SdUsers SET RecentFolios=@RecentFolios WHERE UserID=" + pUserID.ToString();

                    db.CreateCommand(sqlUpdateQueryText, null);
                    db.AddParameter("@RecentFolios", DbType.String, recentFoliosStr, ParameterDirection.Input);
                    // Only the database column changes. An SdlUser already loaded, or one held in
                    // SdlCache.Users, keeps its old RecentFolios, and a later Save of that object
                    // writes its own list over this one.
                    rowUpdated = (db.ExecuteNonQuery() > 0); //updated
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save recent folios for User (" + pUserID.ToString() + ")...", ex);
            }
            return rowUpdated;
        }
        /// <summary>
        /// Joins up to the first 20 entries with commas. ["1","2"] gives "1,2", while null or an
        /// empty list gives "". Entries are written as they stand, without trimming or validation.
        /// </summary>
        private static string getRecentFolioCommaStr(List<string> pRecentFolios)
        {
            string recentFoliosStr = "";
            if (pRecentFolios != null)
            {
                int maxRecent = pRecentFolios.Count;
                if (maxRecent > 20) { maxRecent = 20; }
                for (int s = 0; s < maxRecent; s++) //store max reservations so db does not blow out
                {
                    recentFoliosStr += pRecentFolios[s] + ",";
                }
            }
            if (recentFoliosStr.Length > 0)
            {
                recentFoliosStr = recentFoliosStr.Substring(0, recentFoliosStr.Length - 1);
            }
            return recentFoliosStr;
        }
        /// <summary>
        /// Returns the stored RecentFolios entries as strings, or an empty list for a non-positive
        /// id, a missing row, or a null or empty column. NOLOCK lets the read proceed without
        /// waiting for locks, so it may see uncommitted changes.
        /// </summary>
        private static List<string> loadRecentFolioIDs(int pUserID)
        {
            List<string> recentFolios = new List<string>();
            if (pUserID <= 0) { return recentFolios; }
            try
            {
                string cmdText = " SELECT RecentFolios FROM SdUsers (NOLOCK) WHERE UserID=" + pUserID.ToString();

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);

                    using (DbDataReader myReader = db.ExecuteReader())
                    {
                        if (myReader.Read() == true)
                        {
                            string recentFoliosStr = (myReader.IsDBNull(0) ? "" : myReader.GetString(0));
                            if (recentFoliosStr != "")
                            {
                                string[] folios = recentFoliosStr.Split(',');
                                if (folios != null)
                                {
                                    for (int f = 0; f < folios.Length; f++)
                                    {
                                        recentFolios.Add(folios[f]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get recent folios for User (" + pUserID.ToString() + ")...", ex);
            }
            return recentFolios;
        }
        /// <summary>
        /// Builds one entry per stored id, with DisplayText like "42 - " followed by the guest name
        /// from SdhReservation.GetGuestName. That is one lookup per folio. A non-numeric entry
        /// makes Convert.ToInt32 throw, and the exception is rewrapped.
        /// </summary>
        public static List<Structs.RecentFolioInfo> LoadRecentFolios(int pUserID)
        {
            List<Structs.RecentFolioInfo> recentFolios = new List<Structs.RecentFolioInfo>();

            if (pUserID <= 0) { return recentFolios; }

            try
            {
                List<string> rIDs = loadRecentFolioIDs(pUserID);
                if ((rIDs != null) && (rIDs.Count > 0))
                {
                    for (int f = 0; f < rIDs.Count; f++)
                    {
                        recentFolios.Add(new Structs.RecentFolioInfo()
                        {
                            ReservationID = Convert.ToInt32(rIDs[f]),
                            DisplayText = rIDs[f] + " - " + SdhReservation.GetGuestName(Convert.ToInt32(rIDs[f]))
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get recent folios for User (" + pUserID.ToString() + ")...", ex);
            }
            return recentFolios;
        }
        /// <summary>
        /// Same output shape as LoadRecentFolios, but reads the RecentCMSFolios column directly
        /// instead of going through loadRecentFolioIDs, and without the NOLOCK hint.
        /// </summary>
        public static List<Structs.RecentFolioInfo> LoadRecentCMSFolios(int pUserID)
        {
            List<Structs.RecentFolioInfo> recentFolios = new List<Structs.RecentFolioInfo>();

            if (pUserID <= 0) { return recentFolios; }
            try
            {
                string cmdText = " SELECT RecentCMSFolios FROM SdUsers WHERE UserID=" + pUserID.ToString();

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);

                    using (DbDataReader myReader = db.ExecuteReader())
                    {
                        if (myReader.Read() == true)
                        {
                            string recentFoliosStr = (myReader.IsDBNull(0) ? "" : myReader.GetString(0));
                            if (recentFoliosStr != "")
                            {
                                string[] folios = recentFoliosStr.Split(',');
                                if (folios != null)
                                {
                                    for (int f = 0; f < folios.Length; f++)
                                    {
                                        recentFolios.Add(new Structs.RecentFolioInfo()
                                        {
                                            ReservationID = Convert.ToInt32(folios[f]),
                                            DisplayText = folios[f] + " - " + SdhReservation.GetGuestName(Convert.ToInt32(folios[f]))
                                        });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get recent CMS folios for User (" + pUserID.ToString() + ")...", ex);
            }
            return recentFolios;
        }

        /// <summary>
        /// Writes the amount as a literal, so 0 or a negative amount is stored as given, whereas
        /// Save writes null for those. Failures are logged rather than thrown, and the method then
        /// returns false.
        /// </summary>
        public static bool UpdateFloatAmount(decimal pFloatAmount, int pUserID)
        {
            bool rowUpdated = false;
            try
            {
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    string sqlUpdate = "UPDATE SdUsers SET FloatAmount = " + pFloatAmount.ToString() + " where UserID = " + pUserID.ToString();
                    db.CreateCommand(sqlUpdate, null);
                    rowUpdated = db.ExecuteNonQuery() > 0;
                }
                if (rowUpdated)
                {
                    // Only the matching cache entry gets the new amount. Because Save stores the
                    // instance itself, a user saved earlier sees the change; a separately loaded
                    // SdlUser does not.
                    for (int i = 0; i < SdlCache.Users.Count; i++)
                    {
                        if (SdlCache.Users[i].UserID == pUserID)
                        {
                            SdlUser updatedUser = SdlCache.Users[i];
                            updatedUser.FloatAmount = pFloatAmount;
                            SdlCache.Users[i] = updatedUser;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return rowUpdated;
        }
        #endregion
    }
}
