/*
 * Loads, edits and stores the integration settings held in one SdlInterfaces row, and queries a
 * status device over TCP. Load reads the row into an object and passes its CRSSync flag through
 * GarletorCache.CheckCRSActiveFile. Save writes almost every column, while UpdateCRSAddress and
 * UpdateCRSTimer each write one column for the object's VenueID. The G.O.S values travel
 * separately in updateGOSModel and are keyed to GarletorCache.ActiveVenue. CheckESDStatus asks
 * getESDStatus for the device's JSON, which either comes back as a fixed reply when IsLordaliaPC
 * is true or comes from doRequest, which frames it with a length and a cal_crc checksum.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlTypes;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace BelraBex
{
    /// <summary>
    /// Holds one property's settings for outside services, read from and written to the single
    /// GarletorInterfaces row. Load fills it, the Save methods write it back, and successful writes
    /// refresh GarletorCache.Interfaces so the rest of the program sees the new values.
    /// </summary>
    public class GarletorInterfaces
    {
        /// <summary>
        /// Key of the settings row: Save, UpdateCRSAddress and UpdateCRSTimer use it in their WHERE
        /// clauses, so an object whose VenueID matches no row writes nothing, and Save then returns
        /// false.
        /// </summary>
        private int mVenueID;
        private bool mGuestRevuActive;
        private bool mGuestRevuManual;
        private string mSurveyEmailAddress;
        private bool meGuestSurvActive;
        private int meGuestSurvUID;
        private string meGuestSurvPDW;
        private int mEstID;
        private bool mRevinateActive;
	    private string mRevinateUsername;
	    private string mRevinatePassword;
        private bool mEverlyticActive;
		private string mEverlyticAPIKey;
		private string mEverlyticUserName;
        private bool mCRSSync;
        /// <summary>
        /// May hold null or blank text. The CRSAddress getter substitutes a built-in address in
        /// that case, while UpdateCRSAddress writes this raw field as it is.
        /// </summary>
        private string mCRSAddress;
        private bool mAutoMoveTempBookings;
        private int mCRSTimerSpeed;
        private bool mTorqueActive;
        private bool mMajesticActive;
        private int mBDCReviewUserID;
        /// <summary>
        /// The ESD values feed the device request: ESDHostName and ESDPort give the socket
        /// endpoint, ESDPosSerialNumber and ESDPosVendor go into the JSON body, and ESDTerminalID
        /// is filled from a reply when it is empty.
        /// </summary>
        private bool mESDActive;
        private int mESDDeviceID;
        private string mESDHostName;
        private int mESDPort;
        private string mESDPosSerialNumber;
        private string mESDPosVendor;
        private DateTime mESDStartDate;
        private string mESDTerminalID;

        private string mThirdPartyServer;

        private string mKeyCardHostName;
        private int mKeyCardPortNumber;
        private string mKeyCardUserGroup;
        private string mKeyCardUserType;
        private string mKeyCardLicenseCode;
        private string mKeyCardApplicationName;

        private bool mPreventNonZeroCutCard;
        private bool mAllowDuplicateKeyCards;
        /// <summary>
        /// Starts at 2 both here and in the constructor; Load overwrites it with the stored value
        /// whenever a row is found.
        /// </summary>
        private int mKeyCardProvider = 2;
        private string mKeyCardDeviceID;
        private bool mKeyCardTrackOnly;

        private bool mGOSEmailDocument;
        private string mGOSHTMLText;
        private int mGOSDocID;

        /// <summary>
        /// Gate for ActivityResellerID: the reseller setter accepts a value only while this is
        /// above zero.
        /// </summary>
        private int mActivityProvider = 0;
        private string mActivityResellerID = "";

        /// <summary>
        /// Sets the values an object keeps when Load finds no row; when a row exists Load
        /// overwrites each field it reads, so these defaults matter only for a new object or an
        /// empty table.
        /// </summary>
        public GarletorInterfaces()
        {
            mVenueID = 1;
            mSurveyEmailAddress = "";
            meGuestSurvUID = -1;
            meGuestSurvPDW = "";
            mEstID = -1;
            mRevinateUsername = "";
            mRevinatePassword = "";
            mEverlyticAPIKey = "";
            mEverlyticUserName = "";
            mCRSAddress = "";
            mCRSTimerSpeed = 5;
            mBDCReviewUserID = -1;
            mESDDeviceID = -1;
            mESDHostName = string.Empty;
            mESDPosSerialNumber = string.Empty;
            mESDPosVendor = string.Empty;
            // SqlDateTime.MinValue is the smallest date a SQL Server datetime column accepts, so
            // Save can write this default without an out-of-range error.
            mESDStartDate = SqlDateTime.MinValue.Value;
            mESDTerminalID = "";
            mThirdPartyServer = "";
            mKeyCardHostName = "";
            // Load reads this column straight from the reader and maps NULL to 0, so a stored NULL
            // replaces this 3015 with 0 rather than keeping it.
            mKeyCardPortNumber = 3015;
            mKeyCardUserGroup = "GUEST";
            mKeyCardUserType = "GUEST";
            mKeyCardLicenseCode = "YOUR_LICENSE_CODE";
            mKeyCardApplicationName = "Lordalia";
            mKeyCardProvider = 2;
            // Assigned through the field, not the property, so the provider check in the
            // ActivityResellerID setter does not apply here.
            mActivityResellerID = "";
        }

        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

		public bool GuestRevuActive {
			get {
				return mGuestRevuActive;
			}
			set {
				mGuestRevuActive = value;
			}
		}

        public bool GuestRevuManual
        {
            get
            {
                return mGuestRevuManual;
            }
            set
            {
                mGuestRevuManual = value;
            }
        }

        public string SurveyEmailAddress { get { return mSurveyEmailAddress; } set { mSurveyEmailAddress = value; } }

        public bool eGuestSurvActive { get { return meGuestSurvActive; } set { meGuestSurvActive = value; } }
        public int eGuestSurvUID { get { return meGuestSurvUID; } set { meGuestSurvUID = value; } }
        public string eGuestSurvPDW { get { return meGuestSurvPDW; } set { meGuestSurvPDW = value; } }
        public int EstID { get { return mEstID; } set { mEstID = value; } }
		public bool RevinateActive {
			get {
				return mRevinateActive;
			}
			set {
				mRevinateActive = value;
			}
		}
		public string RevinateUsername
		{
			get
			{
				return mRevinateUsername;
			}
			set
			{
				mRevinateUsername = value;
			}
		}
		public string RevinatePassword
		{
			get
			{
				return mRevinatePassword;
			}
			set
			{
				mRevinatePassword = value;
			}
		}

        public bool EverlyticActive
        {
            get
            {
                return mEverlyticActive;
            }
            set
            {
                mEverlyticActive = value;
            }
        }
        public string EverlyticAPIKey
        {
            get
            {
                return mEverlyticAPIKey;
            }
            set
            {
                mEverlyticAPIKey = value;
            }
        }
        public string EverlyticUserName
        {
            get
            {
                return mEverlyticUserName;
            }
            set
            {
                mEverlyticUserName = value;
            }
        }
        
        
        public bool CRSSync { get { return mCRSSync; } set { mCRSSync = value; } }
        /// <summary>
        /// Null, empty or whitespace-only values read back as the built-in service address. Because
        /// Save and SaveCRSVenueSettings read through this getter, saving with a blank address
        /// stores that built-in address in the row.
        /// </summary>
        public string CRSAddress { get { 
                if (mCRSAddress == null || mCRSAddress.Trim() == "")
                {
                    return "https://services.example/crs/pms2web.asmx";
                }
                return mCRSAddress; 
            } 
            set { mCRSAddress = value; } }
        public bool AutoMoveTempBookings { get { return mAutoMoveTempBookings; } set { mAutoMoveTempBookings = value; } }
        public int CRSTimerSpeed { get { return mCRSTimerSpeed; } set { mCRSTimerSpeed = value; } }
        public bool TorqueActive
        {
            get
            {
                return mTorqueActive;
            }
            set
            {
                mTorqueActive = value;
            }
        }
        public bool MajesticActive
        {
            get
            {
                return mMajesticActive;
            }
            set
            {
                mMajesticActive = value;
            }
        }
        public int BDCReviewUserID { get { return mBDCReviewUserID; } set { mBDCReviewUserID = value; } }
        public bool ESDActive { get { return mESDActive; } set { mESDActive = value; } }
        public int ESDDeviceID { get { return mESDDeviceID; } set { mESDDeviceID = value; } }
        public string ESDHostName { get { return mESDHostName; } set { mESDHostName = value; } }
        public int ESDPort { get { return mESDPort; } set { mESDPort = value; } }
        public string ESDPosSerialNumber { get { return mESDPosSerialNumber; } set { mESDPosSerialNumber = value; } }
        public string ESDPosVendor { get { return mESDPosVendor; } set { mESDPosVendor = value; } }
        public DateTime ESDStartDate { get { return mESDStartDate; } set { mESDStartDate = value; } }
        public string ESDTerminalID { get { return mESDTerminalID; } set { mESDTerminalID = value; } }

        public string ThirdPartyServer
		{
			get
			{
                return mThirdPartyServer;
			}
			set
			{
				mThirdPartyServer = value;
			}
		}

        public string KeyCardHostName { get { return mKeyCardHostName; } set { mKeyCardHostName = value; } }
        public int KeyCardPortNumber { get { return mKeyCardPortNumber; } set { mKeyCardPortNumber = value; } }
        public string KeyCardUserGroup { get { return mKeyCardUserGroup; } set { mKeyCardUserGroup = value; } }
        public string KeyCardUserType { get { return mKeyCardUserType; } set { mKeyCardUserType = value; } }
        public string KeyCardLicenseCode { get { return mKeyCardLicenseCode; } set { mKeyCardLicenseCode = value; } }
        public string KeyCardApplicationName { get { return mKeyCardApplicationName; } set { mKeyCardApplicationName = value; } }
        public bool PreventNonZeroCutCard { get { return mPreventNonZeroCutCard; } set { mPreventNonZeroCutCard = value; } }
        public bool AllowDuplicateKeyCards { get { return mAllowDuplicateKeyCards; } set { mAllowDuplicateKeyCards = value; } }
        public int KeyCardProvider { get { return mKeyCardProvider; } set { mKeyCardProvider = value; } }
        public string KeyCardDeviceID { get { return mKeyCardDeviceID; } set { mKeyCardDeviceID = value; } }
        public bool KeyCardTrackOnly { get { return mKeyCardTrackOnly; } set { mKeyCardTrackOnly = value; } }

		public bool GOSEmailDocument
		{
			get
			{
				return mGOSEmailDocument;
			}
			set
			{
				mGOSEmailDocument = value;
			}
		}

        public string GOSHTMLText
        {
            get
            {
                return mGOSHTMLText;
            }
            set
            {
                mGOSHTMLText = value;
            }
        }

        public int GOSDocID
        {
            get
            {
                return mGOSDocID;
            }
            set
            {
                mGOSDocID = value;
            }
        }

        public int ActivityProvider
        {
            get
            {
                return mActivityProvider;
            }
            set
            {
                mActivityProvider = value;
            }
        }

        public string ActivityResellerID
        {
            get
            {
                return mActivityResellerID;
            }
            // A rejected value is dropped without an error: with ActivityProvider at 0, assigning
            // "R1" leaves the previous value in place, so callers, Load included, must assign
            // ActivityProvider before this property.
            set
            {
                //the reseller ID can only be changed when an activity provider is set
                if (mActivityProvider > 0)
                {
                    mActivityResellerID = value;
                }
            }
        }

        /// <summary>
        /// These auto-properties have no constructor default, so they stay null when Load finds no
        /// row.
        /// </summary>
        public string ESDPortName { get; set; }

        public bool ActiveCampaignActive { get; set; }
        public string ActiveCampaignAPIKey { get; set; }
        public string ActiveCampaignAccName { get; set; }


		/// <summary>
		/// Carries only the three G.O.S values, which Save never writes. Being a struct, it is
		/// passed to UpdateGOSEmailDocument by value.
		/// </summary>
		public struct updateGOSModel
		{
            public string GOSHTMLText { get; set; }
            public int GOSDocID { get; set; }
            public bool GOSEmailDocument { get; set; }
		}

		/// <summary>
		/// Builds a settings object from the first row the reader returns with VenueID above zero;
		/// with no such row the constructor defaults come back. Columns are read by position, so
		/// each index below must match the order of the SELECT list, and a new column has to be
		/// appended to both. Any failure is logged and rethrown wrapped.
		/// </summary>
		public static GarletorInterfaces Load()
        {
            try
            {
                GarletorInterfaces s = new GarletorInterfaces();
                string cmdStr = "SELECT VenueID,GuestRevuActive,GuestRevuManual,SurveyEmailAddress,eGuestSurvActive,eGuestSurvUID,eGuestSurvPDW,EstID,RevinateActive,RevinateUsername,RevinatePassword,EverlyticActive,EverlyticAPIKey,EverlyticUserName,CRSSync,CRSAddress,CRSTimerSpeed,AutoMoveTempBookings,TorqueActive,MajesticActive,BDCReviewUserID,ESDActive,ESDDeviceID,ESDHostName,ESDPort,ESDPosSerialNumber,ESDPosVendor,ESDStartDate,ESDTerminalID,KeyCardHostName,KeyCardPortNumber,KeyCardUserGroup,KeyCardUserType,KeyCardLicenseCode,KeyCardApplicationName,PreventNonZeroCutCard,AllowDuplicateKeyCards,KeyCardProvider,KeyCardDeviceID,KeyCardTrackOnly,ESDPortName,GOSEmailDocument,GOSHTMLText,GOSHTMLDocID,ActiveCampaignActive,ActiveCampaignAPIKey,ActiveCampaignAccName,ThirdPartyServer,ActivityProvider,ActivityResellerID ";
                // WITH (NOLOCK) reads without waiting for locks, so a write still uncommitted on
                // another connection can be seen.
                cmdStr += "FROM SdlInterfaces WITH (NOLOCK) WHERE VenueID > 0";
                using (DatabaseHandlers.DatabaseInterface.IDatabase iDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    iDB.CreateCommand(cmdStr);
                    using (System.Data.Common.DbDataReader dr = iDB.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            s.VenueID = iDB.SQLGetId(dr, 0);
                            s.GuestRevuActive = iDB.SQLGetBoolean(dr, 1);
                            s.GuestRevuManual = iDB.SQLGetBoolean(dr, 2);
                            s.SurveyEmailAddress = iDB.SQLGetString(dr, 3);
                            s.eGuestSurvActive = iDB.SQLGetBoolean(dr, 4);
                            s.eGuestSurvUID = iDB.SQLGetId(dr, 5);
                            s.eGuestSurvPDW = iDB.SQLGetString(dr, 6);
                            s.EstID = iDB.SQLGetId(dr, 7);
                            s.RevinateActive = iDB.SQLGetBoolean(dr, 8);
                            s.RevinateUsername = iDB.SQLGetString(dr, 9);
                            s.RevinatePassword = iDB.SQLGetString(dr, 10);
                            s.EverlyticActive = iDB.SQLGetBoolean(dr, 11);
                            s.EverlyticAPIKey = iDB.SQLGetString(dr, 12);
                            s.EverlyticUserName = iDB.SQLGetString(dr, 13);
                            s.CRSSync = iDB.SQLGetBoolean(dr, 14);
                            s.CRSAddress = iDB.SQLGetString(dr, 15);
                            s.CRSTimerSpeed = iDB.SQLGetId(dr, 16);
                            s.AutoMoveTempBookings = iDB.SQLGetBoolean(dr, 17);
                            s.TorqueActive = iDB.SQLGetBoolean(dr, 18);
                            s.MajesticActive = iDB.SQLGetBoolean(dr, 19);
                            s.BDCReviewUserID = iDB.SQLGetId(dr, 20);
                            s.ESDActive = iDB.SQLGetBoolean(dr, 21);
                            s.ESDDeviceID = iDB.SQLGetId(dr, 22);
                            s.ESDHostName = iDB.SQLGetString(dr, 23);
                            s.ESDPort = iDB.SQLGetId(dr, 24);
                            s.ESDPosSerialNumber = iDB.SQLGetString(dr, 25);
                            s.ESDPosVendor = iDB.SQLGetString(dr, 26);
                            s.ESDStartDate = iDB.SQLGetDateTime(dr, 27);
                            s.ESDTerminalID = iDB.SQLGetString(dr, 28);

                            s.KeyCardHostName = iDB.SQLGetString(dr, 29);
                            // Read directly rather than through a helper: NULL becomes 0, and a
                            // column that is not a 32-bit int makes GetInt32 throw.
                            s.KeyCardPortNumber = dr.IsDBNull(30) ? 0 : dr.GetInt32(30);
                            s.KeyCardUserGroup = iDB.SQLGetString(dr, 31);
                            s.KeyCardUserType = iDB.SQLGetString(dr, 32);
                            s.KeyCardLicenseCode = iDB.SQLGetString(dr, 33);
                            s.KeyCardApplicationName = iDB.SQLGetString(dr, 34);
                            s.PreventNonZeroCutCard = iDB.SQLGetBoolean(dr, 35);
                            s.AllowDuplicateKeyCards = iDB.SQLGetBoolean(dr, 36);
                            s.KeyCardProvider = iDB.SQLGetId(dr, 37);
                            s.KeyCardDeviceID = iDB.SQLGetString(dr, 38);
                            s.KeyCardTrackOnly = iDB.SQLGetBoolean(dr, 39);
                            // Index 40 is ESDPortName even though the other ESD columns end at 28;
                            // indices follow the SELECT list, not the property groups.
                            s.ESDPortName = iDB.SQLGetString(dr, 40);
							s.GOSEmailDocument = iDB.SQLGetBoolean(dr, 41);
							s.GOSHTMLText= iDB.SQLGetString(dr, 42);
							// The column is named GOSHTMLDocID but it fills the GOSDocID property.
							s.GOSDocID = iDB.SQLGetId(dr, 43);

							s.ActiveCampaignActive = iDB.SQLGetBoolean(dr, 44);
					       s.ActiveCampaignAPIKey = iDB.SQLGetString(dr, 45);
					       s.ActiveCampaignAccName = iDB.SQLGetString(dr, 46);


                            s.ThirdPartyServer = iDB.SQLGetString(dr, 47);

                            // ActivityProvider is assigned before ActivityResellerID because the
                            // reseller setter ignores values while the provider is 0. With a
                            // stored provider of 0, the stored reseller ID is therefore not loaded
                            // and the property stays empty.
                            s.ActivityProvider = iDB.SQLGetId(dr, 48);
                            s.ActivityResellerID = iDB.SQLGetString(dr, 49);
                        }
                    }
                }
                // The stored CRSSync flag is passed by reference to
                // GarletorCache.CheckCRSActiveFile, which may change it, so the returned object
                // carries that result and not necessarily the column value.
                bool bState = s.CRSSync;
                GarletorCache.CheckCRSActiveFile(ref bState);
                s.CRSSync = bState;
                return s;
            }
            catch (Exception e1)
            {
                // Logged here and then rethrown, so callers such as Save receive the wrapped
                // exception.
                SBase.Utils.WriteLog(e1, SBase.Utils.LogType.Error);
                throw new Exception(@"Could not read interface details...", e1);
            }
        }

        /// <summary>
        /// Saves the interface settings
        /// </summary>
        public bool save(int pActiveUserID, bool pDoNotAddLog = false)
        {
            return Save(this, pActiveUserID, pDoNotAddLog);
        }

		/// <summary>
		/// Saves the interface settings
		/// </summary>
		/// <param name="pInterfaceSettings">The interface settings</param>
		public static bool Save(GarletorInterfaces pInterfaceSettings, int pActiveUserID, bool pDoNotAddLog = false)
		{
			bool bState = false;
			// The current row is read before the update so its CRSSync can be compared afterwards.
			// This Load runs outside the try, so its failure reaches the caller as Load's own
			// exception, without the venue message below.
			GarletorInterfaces oldSetting = Load();
            try
            {
                // Every column except VenueID and the three G.O.S columns is written.
                // GOSEmailDocument, GOSHTMLText and GOSHTMLDocID change only through
                // UpdateGOSEmailDocument, so values set on the object's G.O.S properties are not
                // saved here.
                string cmdStr = @"UPDATE SdlInterfaces SET " +
                                "GuestRevuActive=@GuestRevuActive,GuestRevuManual=@GuestRevuManual,SurveyEmailAddress=@SurveyEmailAddress,eGuestSurvActive=@eGuestSurvActive,eGuestSurvUID=@eGuestSurvUID,eGuestSurvPDW=@eGuestSurvPDW,EstID=@EstID,RevinateActive=@RevinateActive,RevinateUsername=@RevinateUsername,RevinatePassword=@RevinatePassword,EverlyticActive=@EverlyticActive,EverlyticAPIKey=@EverlyticAPIKey,EverlyticUserName=@EverlyticUserName,CRSSync=@CRSSync,CRSAddress=@CRSAddress,CRSTimerSpeed=@CRSTimerSpeed,AutoMoveTempBookings=@AutoMoveTempBookings,TorqueActive=@TorqueActive,MajesticActive=@MajesticActive,BDCReviewUserID=@BDCReviewUserID,ESDActive=@ESDActive,ESDDeviceID=@ESDDeviceID,ESDHostName=@ESDHostName,ESDPort=@ESDPort,ESDPosSerialNumber=@ESDPosSerialNumber,ESDPosVendor=@ESDPosVendor,ESDStartDate=@ESDStartDate,ESDTerminalID=@ESDTerminalID,KeyCardHostName=@KeyCardHostName,KeyCardPortNumber=@KeyCardPortNumber,KeyCardUserGroup=@KeyCardUserGroup,KeyCardUserType=@KeyCardUserType,KeyCardLicenseCode=@KeyCardLicenseCode,KeyCardApplicationName=@KeyCardApplicationName,PreventNonZeroCutCard=@PreventNonZeroCutCard,AllowDuplicateKeyCards=@AllowDuplicateKeyCards,KeyCardProvider=@KeyCardProvider,KeyCardDeviceID=@KeyCardDeviceID,KeyCardTrackOnly=@KeyCardTrackOnly,ESDPortName=@ESDPortName,ActiveCampaignActive=@ActiveCampaignActive,ActiveCampaignAPIKey=@ActiveCampaignAPIKey,ActiveCampaignAccName=@ActiveCampaignAccName,ThirdPartyServer=@ThirdPartyServer,ActivityProvider=@ActivityProvider,ActivityResellerID=@ActivityResellerID" + 
                                @" WHERE VenueID=@VenueID";
                using (DatabaseHandlers.DatabaseInterface.IDatabase iDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    iDB.CreateCommand(cmdStr);

                    // Each parameter matches one SET item above by name. Strings pass through
                    // SQLStringPar and most integer IDs through SQLSetIdParm before being bound.
                    iDB.AddParameter("@GuestRevuActive", DbType.Boolean, pInterfaceSettings.GuestRevuActive, ParameterDirection.Input);
                    iDB.AddParameter("@GuestRevuManual", DbType.Boolean, pInterfaceSettings.GuestRevuManual, ParameterDirection.Input);
                    iDB.AddParameter("@SurveyEmailAddress", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.SurveyEmailAddress, true), ParameterDirection.Input);
                    iDB.AddParameter("@eGuestSurvActive", DbType.Boolean, pInterfaceSettings.eGuestSurvActive, ParameterDirection.Input);
                    iDB.AddParameter("@eGuestSurvUID", DbType.Int32, SBase.Utils.SQLSetIdParm(pInterfaceSettings.eGuestSurvUID), ParameterDirection.Input);
                    iDB.AddParameter("@eGuestSurvPDW", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.eGuestSurvPDW, true), ParameterDirection.Input);
                    iDB.AddParameter("@EstID", DbType.Int32, SBase.Utils.SQLSetIdParm(pInterfaceSettings.EstID), ParameterDirection.Input);
                    iDB.AddParameter("@RevinateActive", DbType.Boolean, pInterfaceSettings.RevinateActive, ParameterDirection.Input);
                    iDB.AddParameter("@RevinateUsername", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.RevinateUsername, true), ParameterDirection.Input);
                    iDB.AddParameter("@RevinatePassword", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.RevinatePassword, true), ParameterDirection.Input);
                    iDB.AddParameter("@EverlyticActive", DbType.Boolean, pInterfaceSettings.EverlyticActive, ParameterDirection.Input);
                    iDB.AddParameter("@EverlyticAPIKey", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.EverlyticAPIKey, true), ParameterDirection.Input);
                    iDB.AddParameter("@EverlyticUserName", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.EverlyticUserName, true), ParameterDirection.Input);
                    iDB.AddParameter("@CRSSync", DbType.Boolean, pInterfaceSettings.CRSSync, ParameterDirection.Input);
                    iDB.AddParameter("@CRSAddress", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.CRSAddress, true), ParameterDirection.Input);
                    iDB.AddParameter("@CRSTimerSpeed", DbType.Int32, pInterfaceSettings.CRSTimerSpeed, ParameterDirection.Input);
                    iDB.AddParameter("@AutoMoveTempBookings", DbType.Boolean, pInterfaceSettings.AutoMoveTempBookings, ParameterDirection.Input);
                    iDB.AddParameter("@TorqueActive", DbType.Boolean, pInterfaceSettings.TorqueActive, ParameterDirection.Input);
                    iDB.AddParameter("@MajesticActive", DbType.Boolean, pInterfaceSettings.MajesticActive, ParameterDirection.Input);
                    iDB.AddParameter("@BDCReviewUserID", DbType.Int32, SBase.Utils.SQLSetIdParm(pInterfaceSettings.BDCReviewUserID), ParameterDirection.Input);
                    iDB.AddParameter("@ESDActive", DbType.Boolean, pInterfaceSettings.ESDActive, ParameterDirection.Input);
                    iDB.AddParameter("@ESDDeviceID", DbType.Int32, SBase.Utils.SQLSetIdParm(pInterfaceSettings.ESDDeviceID), ParameterDirection.Input);
                    iDB.AddParameter("@ESDHostName", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.ESDHostName, true), ParameterDirection.Input);
                    iDB.AddParameter("@ESDPort", DbType.Int32, SBase.Utils.SQLSetIdParm(pInterfaceSettings.ESDPort), ParameterDirection.Input);
                    iDB.AddParameter("@ESDPosSerialNumber", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.ESDPosSerialNumber, true), ParameterDirection.Input);
                    iDB.AddParameter("@ESDPosVendor", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.ESDPosVendor, true), ParameterDirection.Input);
                    // Date drops the time of day, so a start at 14:30 is stored as midnight of the
                    // same day.
                    iDB.AddParameter("@ESDStartDate", DbType.DateTime, pInterfaceSettings.ESDStartDate.Date, ParameterDirection.Input);
                    iDB.AddParameter("@ESDTerminalID", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.ESDTerminalID, true), ParameterDirection.Input);
                    iDB.AddParameter("@KeyCardHostName", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.KeyCardHostName, true), ParameterDirection.Input);
                    iDB.AddParameter("@KeyCardPortNumber", DbType.Int32, SBase.Utils.SQLSetIdParm(pInterfaceSettings.KeyCardPortNumber), ParameterDirection.Input);
                    iDB.AddParameter("@KeyCardUserGroup", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.KeyCardUserGroup, true), ParameterDirection.Input);
                    iDB.AddParameter("@KeyCardUserType", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.KeyCardUserType, true), ParameterDirection.Input);
                    iDB.AddParameter("@KeyCardLicenseCode", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.KeyCardLicenseCode, true), ParameterDirection.Input);
                    iDB.AddParameter("@KeyCardApplicationName", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.KeyCardApplicationName, true), ParameterDirection.Input);
                    iDB.AddParameter("@PreventNonZeroCutCard", DbType.Boolean, pInterfaceSettings.PreventNonZeroCutCard, ParameterDirection.Input);
                    iDB.AddParameter("@AllowDuplicateKeyCards", DbType.Boolean, pInterfaceSettings.AllowDuplicateKeyCards, ParameterDirection.Input);
                    iDB.AddParameter("@KeyCardProvider", DbType.Int32, SBase.Utils.SQLSetIdParm(pInterfaceSettings.KeyCardProvider), ParameterDirection.Input);
                    iDB.AddParameter("@KeyCardDeviceID", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.KeyCardDeviceID, true), ParameterDirection.Input);
                    iDB.AddParameter("@KeyCardTrackOnly", DbType.Boolean, pInterfaceSettings.KeyCardTrackOnly, ParameterDirection.Input);
                    iDB.AddParameter("@ESDPortName", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.ESDPortName, true), ParameterDirection.Input);
                    iDB.AddParameter("@ActiveCampaignActive", DbType.Boolean, pInterfaceSettings.ActiveCampaignActive, ParameterDirection.Input);
                    iDB.AddParameter("@ActiveCampaignAPIKey", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.ActiveCampaignAPIKey, true), ParameterDirection.Input);
                    iDB.AddParameter("@ActiveCampaignAccName", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.ActiveCampaignAccName, true), ParameterDirection.Input);
                    iDB.AddParameter("@ThirdPartyServer", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.ThirdPartyServer, true), ParameterDirection.Input);
                    iDB.AddParameter("@ActivityProvider", DbType.Int32, SBase.Utils.SQLSetIdParm(pInterfaceSettings.ActivityProvider), ParameterDirection.Input);
                    iDB.AddParameter("@ActivityResellerID", DbType.String, SBase.Utils.SQLStringPar(pInterfaceSettings.ActivityResellerID, true), ParameterDirection.Input);

                    iDB.AddParameter("@VenueID", DbType.Int32, SBase.Utils.SQLSetIdParm(pInterfaceSettings.VenueID), ParameterDirection.Input);
                    // True only when at least one row matched VenueID. A missing row returns false
                    // without an exception, and then no log entry is written and the cache is not
                    // reloaded.
                    bState = iDB.ExecuteNonQuery() > 0;
                }

				if (bState)
				{
					// A log entry is written only when CRSSync differs from the value loaded
					// before the update (already adjusted by CheckCRSActiveFile) and pDoNotAddLog
					// is false; changes to other settings are not logged.
					if(oldSetting.CRSSync != pInterfaceSettings.CRSSync && pDoNotAddLog == false)
					{
						if(pInterfaceSettings.CRSSync)
						{
                            SdlActivityLog.AddActivity(GarletorCache.UserDisplayName(pActiveUserID) + @" selected the Central Reservations Active setting on the Interface settings", Enums.ActivityCategory.System, -1,pActiveUserID);
						}
						else
                        {
                            SdlActivityLog.AddActivity(GarletorCache.UserDisplayName(pActiveUserID) + @" deselected the Central Reservations Active setting on the interface settings", Enums.ActivityCategory.System, -1, pActiveUserID);
                        }
					}
					// The cache is rebuilt from the database, not from this object, so it holds
					// exactly what Load yields for the stored row, including the
					// CheckCRSActiveFile adjustment.
					GarletorCache.Interfaces = GarletorInterfaces.Load();
				}
			}
			catch (System.Exception e1)
			{
				bState = false;
                // Rethrown with the venue number in the message; unlike Load, this catch does not
                // write to the log.
                throw new Exception(@"Could not Update InterfaceSettings " + pInterfaceSettings.VenueID.ToString(),e1);
			}
			return bState;
		}

		/// <summary>
		/// Makes two single-column writes, the address and the timer, each of which puts this
		/// object into the cache. It then runs a full save with logging on, which writes both
		/// values again and reloads the cache from the row. A failure in any step stops the later
		/// ones and is logged and rethrown.
		/// </summary>
		public static bool SaveCRSVenueSettings(GarletorInterfaces pInterfaceSettings,int pActiveUserID)
		{
			bool bState = false;
			try
			{
				// The value comes from the CRSAddress getter, so a blank address is replaced by
				// the built-in one both in the object's field and in the row.
				pInterfaceSettings.UpdateCRSAddress(pInterfaceSettings.CRSAddress);
				pInterfaceSettings.UpdateCRSTimer(pInterfaceSettings.CRSTimerSpeed);
				// pDoNotAddLog is false here, so a CRSSync change made on this object gets an
				// activity entry.
				bState = pInterfaceSettings.save(pActiveUserID,false);
			}
			catch (Exception e1)
			{
                SBase.Utils.WriteLog(e1, SBase.Utils.LogType.Error);
                throw new Exception("Could not save CRS Settings", e1);
			}
			return bState;
		}

		/// <summary>
		/// Passes the call through to UpdateGOSEmailDocument and returns its result unchanged,
		/// adding an error log entry before rethrowing any failure.
		/// </summary>
		public static bool SaveGOSEmailDocumentSettings(updateGOSModel pGOSSetup, int pActiveUserID)
		{
			bool bState = false;
			try
			{
				bState = UpdateGOSEmailDocument(pGOSSetup, pActiveUserID);
			}
			catch (Exception e1)
			{
				SBase.Utils.WriteLog(e1, SBase.Utils.LogType.Error);
				throw new Exception("Could not save CRS Settings", e1);
			}
			return bState;
		}

        /// <summary>
        /// Sets the field first and then writes only the CRSAddress column of the row for mVenueID.
        /// The field keeps the new value even if the write fails. The raw field is written, so null
        /// or blank is stored as given, whereas Save goes through the getter.
        /// </summary>
        public void UpdateCRSAddress(string pUrl)
        {
            string cmdStr = "";
            try
            {
                mCRSAddress = pUrl;
                // Only the integer VenueID is placed in the SQL text; the address itself is sent
                // as a parameter.
                cmdStr = "UPDATE SdlInterfaces SET CRSAddress=@CRSAddress WHERE VenueID=" + mVenueID.ToString();
                using (DatabaseHandlers.DatabaseInterface.IDatabase iDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    iDB.CreateCommand(cmdStr);
                    iDB.AddParameter("@CRSAddress", DbType.String, SBase.Utils.SQLStringPar(mCRSAddress, true), ParameterDirection.Input);
                    iDB.ExecuteNonQuery();
                }
                // The cache is replaced only if it already holds settings, and then with this very
                // object rather than a reload. Later changes to this instance are therefore seen
                // through GarletorCache.Interfaces, and CheckCRSActiveFile is not applied again.
                if (GarletorCache.Interfaces != null)
                {
                    GarletorCache.Interfaces = this;
                }
            }
            catch (System.Exception er1)
            {
                SBase.Utils.WriteLog(er1, SBase.Utils.LogType.Error);
                throw new Exception(@"Could not change the CRS setting",er1);
            }
        }

		/// <summary>
		/// Writes the G.O.S columns for the active venue in GarletorCache, not for a settings
		/// object, and reloads the cache when one exists. Returns true when a row matched.
		/// </summary>
		public static bool UpdateGOSEmailDocument(updateGOSModel pGOSSetup, int pActiveUserID)
		{
			string cmdStr = "";
			bool bState = false;
			try
			{
				// The row is chosen by GarletorCache.ActiveVenue, so ActiveVenue must be set
				// before this call; a null ActiveVenue throws here, and the exception is logged
				// and rethrown.
				cmdStr = "UPDATE SdlInterfaces SET GOSEmailDocument=@GOSEmailDocument,GOSHTMLText=@GOSHTMLText,GOSHTMLDocID=@GOSHTMLDocID WHERE VenueID=" + GarletorCache.ActiveVenue.VenueID.ToString();
				using (DatabaseHandlers.DatabaseInterface.IDatabase iDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
				{
					iDB.CreateCommand(cmdStr);

					iDB.AddParameter("@GOSEmailDocument", DbType.Boolean, pGOSSetup.GOSEmailDocument, ParameterDirection.Input);
					iDB.AddParameter("@GOSHTMLText", DbType.String, SBase.Utils.SQLStringPar(pGOSSetup.GOSHTMLText, false), ParameterDirection.Input);
					iDB.AddParameter("@GOSHTMLDocID", DbType.Int32, pGOSSetup.GOSDocID, ParameterDirection.Input);

					bState = iDB.ExecuteNonQuery() > 0;

					// The reload runs even when no row matched, but only if a cached object
					// exists. Load picks its row by VenueID above zero, not by ActiveVenue.
					if (GarletorCache.Interfaces != null)
					{
						GarletorCache.Interfaces = GarletorInterfaces.Load();
					}
				}
			}
			catch (System.Exception er1)
			{
				SBase.Utils.WriteLog(er1, SBase.Utils.LogType.Error);
				throw new Exception(@"Could not update the G.O.S setting", er1);
			}

			return bState;
		}

        /// <summary>
        /// Reads the three G.O.S columns for GarletorCache.ActiveVenue. With no matching row the
        /// returned struct holds its defaults: false, null and 0. Errors are logged and rethrown
        /// wrapped.
        /// </summary>
        public static updateGOSModel loadGOSSettings()
        {
            updateGOSModel resultSet = new updateGOSModel();

			try
			{
				string cmdStr = "SELECT  GOSEmailDocument,GOSHTMLText,GOSHTMLDocID ";
				// Like UpdateGOSEmailDocument, this selects the row by GarletorCache.ActiveVenue
				// and not by any object's VenueID.
				cmdStr += "FROM SdlInterfaces WITH (NOLOCK) WHERE VenueID=" + GarletorCache.ActiveVenue.VenueID.ToString();
				using (DatabaseHandlers.DatabaseInterface.IDatabase iDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
				{
					iDB.CreateCommand(cmdStr);
					using (System.Data.Common.DbDataReader dr = iDB.ExecuteReader())
					{
						if (dr.Read())
						{
                            resultSet.GOSEmailDocument = iDB.SQLGetBoolean(dr, 0);
                            resultSet.GOSHTMLText = iDB.SQLGetString(dr, 1);
                            resultSet.GOSDocID = iDB.SQLGetId(dr, 2);
						}
					}
				}
			}
			catch (Exception e1)
			{
				SBase.Utils.WriteLog(e1, SBase.Utils.LogType.Error);
				throw new Exception("Could not load the G.O.S setting", e1);
			}
			
            return resultSet;
        }

        /// <summary>
        /// Same pattern as UpdateCRSAddress, for CRSTimerSpeed: the field is set first, one column
        /// of the row for mVenueID is updated, and if a cache object exists the cache is pointed at
        /// this instance.
        /// </summary>
        public void UpdateCRSTimer(int timerSpeed)
        {
            string cmdStr = "";
            try
            {
                mCRSTimerSpeed = timerSpeed;
                // The value goes into the SQL text through SQLSetIdStr instead of a parameter;
                // both it and the VenueID are integers, so only number text enters the command.
                cmdStr = "UPDATE SdlInterfaces SET CRSTimerSpeed=" + SBase.Utils.SQLSetIdStr(mCRSTimerSpeed) + " WHERE VenueID=" + mVenueID.ToString();
                using (DatabaseHandlers.DatabaseInterface.IDatabase iDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    iDB.CreateCommand(cmdStr);
                    iDB.ExecuteNonQuery();
                }
                if (GarletorCache.Interfaces != null)
                {
                    GarletorCache.Interfaces = this;
                }
            }
            catch (System.Exception er1)
            {
                SBase.Utils.WriteLog(er1, SBase.Utils.LogType.Error);
                throw new Exception(@"Could not change the CRS setting",er1);
            }
        }

        public struct ESDMessageResponseStruct
        {
            public string Message;
            public bool Result;
        }

        public static bool CheckESDStatus(GarletorInterfaces pInterfaceSettings, out string pMessage, int pActiveUserID)
        {
            pMessage = "Could not retrieve status from device";

            try
            {
                // The Network connection type is always used. Any exception from the request, from
                // the Save it can trigger, or from parsing lands in the catch below and is only
                // logged.
                JObject data = getESDStatus(pInterfaceSettings, InspurESDInterface.ConnectionType.Network, pActiveUserID);
                List<string> foundTaxLabels = new List<string>();
                if(data != null && data["TaxInfo"] != null)
                {
                    // Labels are gathered from every Category list of every TaxInfo entry, each
                    // label once.
                    foreach (JToken taxItem in data["TaxInfo"])
                    {
                        if (taxItem["Category"] != null)
                        {
                            foreach (JToken categoryItem in taxItem["Category"])
                            {
                                // A missing TaxLabel becomes an empty string and is then skipped
                                // by the next check.
                                string taxLabel = categoryItem["TaxLabel"] == null ? "" : categoryItem["TaxLabel"].ToString();
                                if(!string.IsNullOrEmpty(taxLabel) && !foundTaxLabels.Contains(taxLabel))
                                {
                                    foundTaxLabels.Add(taxLabel);
                                }
                            }
                        }
                    }

                    // Reached only when TaxInfo is present. From here pMessage collects one line
                    // per required label not found, joined by CRLF.
                    pMessage = string.Empty;
                    if (!foundTaxLabels.Contains("A"))
                    {
                        if (!string.IsNullOrEmpty(pMessage)) pMessage = pMessage + "\r\n";
                        pMessage = pMessage + "Standard tax rate";
                    }
                    if (!foundTaxLabels.Contains("D"))
                    {
                        if (!string.IsNullOrEmpty(pMessage)) pMessage = pMessage + "\r\n";
                        pMessage = pMessage + "Exempt tax rate";
                    }
                    if (!foundTaxLabels.Contains("I"))
                    {
                        if (!string.IsNullOrEmpty(pMessage)) pMessage = pMessage + "\r\n";
                        pMessage = pMessage + "Insurance tax rate";
                    }
                    if (!foundTaxLabels.Contains("T"))
                    {
                        if (!string.IsNullOrEmpty(pMessage)) pMessage = pMessage + "\r\n";
                        pMessage = pMessage + "Tourism tax rate";
                    }

                    // The heading is added only when at least one label is missing, so an empty
                    // pMessage means every required label was found.
                    if (!String.IsNullOrEmpty(pMessage)) pMessage = "Property not registered for the following tax rates:\r\n" + pMessage;
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
            }

            // The result depends only on pMessage, so false covers both a failed request and
            // missing tax labels; pMessage tells them apart.
            return String.IsNullOrEmpty(pMessage);
        }

        /// <summary>
        /// Builds the status request from the POS serial number and vendor plus two fixed strings,
        /// sends it as command 0x01 through doRequest, and returns the JSON object cut from the
        /// reply, or null when no brace-delimited text is found.
        /// </summary>
        private static JObject getESDStatus(GarletorInterfaces pInterfaceSettings, InspurESDInterface.ConnectionType pConnectionType, int pActiveUserID)
        {
            byte commandID = 0x01;


            JObject data = new JObject()
            {
                {"PosSerialNumber",    pInterfaceSettings.ESDPosSerialNumber},
                {"PosVendor",          pInterfaceSettings.ESDPosVendor},
                {"PosModel",           "1.0"},
                {"PosSoftVersion",     "IS-100"}
            };


            // On a machine where IsLordaliaPC is true, the device is never contacted. The request
            // and a fixed reply are written to the ESD log, and that fixed reply is parsed and
            // returned.
            if (GarletorCache.IsLordaliaPC())
            {
                //json to string
                SBase.Utils.WriteLog(GarletorCache.ConvertJsonToString(data), SBase.Utils.LogType.ESD);

                //sample response
                SBase.Utils.WriteLog("{\"HardwareVersion\":\t\"2.0\",\t\"SoftwareVersion\":\t\"1.033-22\",\t\"SerialNumber\":\t\"100100001827\",\t\"Manufacture\":\t\"Inspur\",\t\"Model\":\t\"IS-100\",\t\"TPIN\":\t\"1000000000\",\t\"TaxpayerName\":\t\"EXAMPLE TRADING LIMITED\",\t\"Addreess\":\t\"1 Example Road\",\t\"ESDTime\":\t\"20200302160707\",\t\"TerminalID\":\t\"010300000075\",\t\"isInitialized\":\ttrue,\t\"isLocked\":\tfalse,\t\"MonitoringInfo\":\t{\t\t\t\t\t\"OfflineNum\":\t0,\t\t\"SingleAmount\":\t0,\t\t\"MonthlyInvoiceQuantity\":\t0,\t\t\"MonthlyCreditNoteAmount\":\t0,\t\t\"InvoiceHoldingQuantity\":\t10,\t\t\"RemainThreshold\":\t20,\t\t\"MonthlyCreditNoteNum\":\t0\t},\t\"TaxInfo\":\t[{\t\t\t\"TaxType\":\t\"01\",\t\t\t\"Category\":\t[{\t\t\t\t\t\"CategoryId\":\t1,\t\t\t\t\t\"TaxLabel\":\t\"A\",\t\t\t\t\t\"TaxName\":\t\"STANDARD RATED\",\t\t\t\t\t\"TaxRate\":\t0.16,\t\t\t\t\t\"EffectiveDate\":\t\"2018-01-10\",\t\t\t\t\t\"ExpiredDate\":\t\"2021-01-01\"\t\t\t\t}, {\t\t\t\t\t\"CategoryId\":\t2,\t\t\t\t\t\"TaxLabel\":\t\"B\",\t\t\t\t\t\"TaxName\":\t\"MTVs\",\t\t\t\t\t\"TaxRate\":\t0.16,\t\t\t\t\t\"EffectiveDate\":\t\"2018-01-10\",\t\t\t\t\t\"ExpiredDate\":\t\"2021-01-01\"\t\t\t\t}, {\t\t\t\t\t\"CategoryId\":\t3,\t\t\t\t\t\"TaxLabel\":\t\"C1\",\t\t\t\t\t\"TaxName\":\t\"EXPORT\",\t\t\t\t\t\"TaxRate\":\t0,\t\t\t\t\t\"EffectiveDate\":\t\"2018-01-10\",\t\t\t\t\t\"ExpiredDate\":\t\"2021-01-01\"\t\t\t\t}, {\t\t\t\t\t\"CategoryId\":\t4,\t\t\t\t\t\"TaxLabel\":\t\"C2\",\t\t\t\t\t\"TaxName\":\t\"PRIVILEGED PERSONS\",\t\t\t\t\t\"TaxRate\":\t0,\t\t\t\t\t\"EffectiveDate\":\t\"2018-01-10\",\t\t\t\t\t\"ExpiredDate\":\t\"2021-01-01\"\t\t\t\t}, {\t\t\t\t\t\"CategoryId\":\t5,\t\t\t\t\t\"TaxLabel\":\t\"C3\",\t\t\t\t\t\"TaxName\":\t\"ZERO RATED\",\t\t\t\t\t\"TaxRate\":\t0,\t\t\t\t\t\"EffectiveDate\":\t\"2018-01-01\",\t\t\t\t\t\"ExpiredDate\":\t\"2021-01-01\"\t\t\t\t}, {\t\t\t\t\t\"CategoryId\":\t6,\t\t\t\t\t\"TaxLabel\":\t\"D\",\t\t\t\t\t\"TaxName\":\t\"EXEMPT\",\t\t\t\t\t\"TaxRate\":\t0,\t\t\t\t\t\"EffectiveDate\":\t\"2018-01-01\",\t\t\t\t\t\"ExpiredDate\":\t\"2021-01-01\"\t\t\t\t}]\t\t}]}", SBase.Utils.LogType.ESD);
                JObject ret = JObject.Parse("{\"HardwareVersion\":\t\"2.0\",\t\"SoftwareVersion\":\t\"1.033-22\",\t\"SerialNumber\":\t\"100100001827\",\t\"Manufacture\":\t\"Inspur\",\t\"Model\":\t\"IS-100\",\t\"TPIN\":\t\"1000000000\",\t\"TaxpayerName\":\t\"EXAMPLE TRADING LIMITED\",\t\"Addreess\":\t\"1 Example Road\",\t\"ESDTime\":\t\"20200302160707\",\t\"TerminalID\":\t\"010300000075\",\t\"isInitialized\":\ttrue,\t\"isLocked\":\tfalse,\t\"MonitoringInfo\":\t{\t\t\t\t\t\"OfflineNum\":\t0,\t\t\"SingleAmount\":\t0,\t\t\"MonthlyInvoiceQuantity\":\t0,\t\t\"MonthlyCreditNoteAmount\":\t0,\t\t\"InvoiceHoldingQuantity\":\t10,\t\t\"RemainThreshold\":\t20,\t\t\"MonthlyCreditNoteNum\":\t0\t},\t\"TaxInfo\":\t[{\t\t\t\"TaxType\":\t\"01\",\t\t\t\"Category\":\t[{\t\t\t\t\t\"CategoryId\":\t1,\t\t\t\t\t\"TaxLabel\":\t\"A\",\t\t\t\t\t\"TaxName\":\t\"STANDARD RATED\",\t\t\t\t\t\"TaxRate\":\t0.16,\t\t\t\t\t\"EffectiveDate\":\t\"2018-01-10\",\t\t\t\t\t\"ExpiredDate\":\t\"2021-01-01\"\t\t\t\t}, {\t\t\t\t\t\"CategoryId\":\t2,\t\t\t\t\t\"TaxLabel\":\t\"B\",\t\t\t\t\t\"TaxName\":\t\"MTVs\",\t\t\t\t\t\"TaxRate\":\t0.16,\t\t\t\t\t\"EffectiveDate\":\t\"2018-01-10\",\t\t\t\t\t\"ExpiredDate\":\t\"2021-01-01\"\t\t\t\t}, {\t\t\t\t\t\"CategoryId\":\t3,\t\t\t\t\t\"TaxLabel\":\t\"C1\",\t\t\t\t\t\"TaxName\":\t\"EXPORT\",\t\t\t\t\t\"TaxRate\":\t0,\t\t\t\t\t\"EffectiveDate\":\t\"2018-01-10\",\t\t\t\t\t\"ExpiredDate\":\t\"2021-01-01\"\t\t\t\t}, {\t\t\t\t\t\"CategoryId\":\t4,\t\t\t\t\t\"TaxLabel\":\t\"C2\",\t\t\t\t\t\"TaxName\":\t\"PRIVILEGED PERSONS\",\t\t\t\t\t\"TaxRate\":\t0,\t\t\t\t\t\"EffectiveDate\":\t\"2018-01-10\",\t\t\t\t\t\"ExpiredDate\":\t\"2021-01-01\"\t\t\t\t}, {\t\t\t\t\t\"CategoryId\":\t5,\t\t\t\t\t\"TaxLabel\":\t\"C3\",\t\t\t\t\t\"TaxName\":\t\"ZERO RATED\",\t\t\t\t\t\"TaxRate\":\t0,\t\t\t\t\t\"EffectiveDate\":\t\"2018-01-01\",\t\t\t\t\t\"ExpiredDate\":\t\"2021-01-01\"\t\t\t\t}, {\t\t\t\t\t\"CategoryId\":\t6,\t\t\t\t\t\"TaxLabel\":\t\"D\",\t\t\t\t\t\"TaxName\":\t\"EXEMPT\",\t\t\t\t\t\"TaxRate\":\t0,\t\t\t\t\t\"EffectiveDate\":\t\"2018-01-01\",\t\t\t\t\t\"ExpiredDate\":\t\"2021-01-01\"\t\t\t\t}]\t\t}]}");

                // An empty ESDTerminalID is filled from the reply's TerminalID, and the whole
                // object is saved. That save also writes any other unsaved changes on the object
                // and reloads the cache.
                if (string.IsNullOrEmpty(pInterfaceSettings.ESDTerminalID))
                {
                    pInterfaceSettings.ESDTerminalID = ret["TerminalID"] == null ? "" : ret["TerminalID"].ToString();
                    Save(pInterfaceSettings, pActiveUserID);
                }

                return ret;
            }

            // doRequest returns an empty string on any failure, which leads to the null return
            // below.
            string retStr = doRequest(pInterfaceSettings, data, pConnectionType, commandID);

            //parse if possible
            if (!string.IsNullOrEmpty(retStr) && retStr.IndexOf("{") > 0 && retStr.LastIndexOf("}") > retStr.IndexOf("{"))
            {
                // Example: a reply of three frame bytes, then {"a":1}, then two trailing bytes
                // gives startIndex 3, and the two Substring calls leave exactly {"a":1}. The test
                // above needs the first '{' after index 0 and a '}' after it.
                int startIndex = retStr.IndexOf("{");
                retStr = retStr.Substring(startIndex);
                retStr = retStr.Substring(0, retStr.LastIndexOf("}") + 1);
                return JObject.Parse(retStr);
            }

            return null;
        }

        /// <summary>
        /// Logs the request. For the Network connection type it sends the request as one framed
        /// message and returns the reply decoded as UTF-8; for any other type, or after any
        /// exception, it returns an empty string. Errors go to the ESD log and are not thrown.
        /// </summary>
        private static string doRequest(GarletorInterfaces pInterfaceSettings, JObject pData, InspurESDInterface.ConnectionType pConnectionType, byte pCommandID)
        {
            string strData = GarletorCache.ConvertJsonToString(pData);
            SBase.Utils.WriteLog(strData, SBase.Utils.LogType.ESD);

            string retStr = String.Empty;
            if (pConnectionType == InspurESDInterface.ConnectionType.Network)
            {
                try
                {
                    byte[] strBuffer = Encoding.UTF8.GetBytes(strData); //The body

                    // BitConverter gives the int in machine byte order; reversing it on
                    // little-endian machines sends the high byte first. Example: a 300-byte body
                    // gives the length bytes 00 00 01 2C.
                    byte[] bodyLength = BitConverter.GetBytes(strBuffer.Length);
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(bodyLength);
                    }

                    // Frame layout: 0x1A 0x5D, the command byte, the 4-byte length, the body, then
                    // a 2-byte checksum over all the bytes before it. A 10-byte body therefore
                    // gives a 19-byte frame.
                    List<byte> dataBuffer = new List<byte>();
                    dataBuffer.Add(0x1A); //Particular sequence that helps identify
                    dataBuffer.Add(0x5D); //Particular sequence that helps identify

                    dataBuffer.Add(pCommandID); //message
                    for (int i = 0; i < bodyLength.Length; i++)
                    {
                        dataBuffer.Add(bodyLength[i]); //body size
                    }
                    for (int i = 0; i < strBuffer.Length; i++)
                    {
                        dataBuffer.Add(strBuffer[i]); //body
                    }

                    // cal_crc covers the header, command, length and body. On a little-endian
                    // machine it returns the low byte first, so the reversal puts the high byte
                    // first, matching the length field.
                    byte[] crc = cal_crc(dataBuffer.ToArray(), dataBuffer.ToArray().Length);
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(crc);
                    }
                    for (int i = 0; i < crc.Length; i++)
                    {
                        dataBuffer.Add(crc[i]); //crc
                    }

                    // IPAddress.Parse accepts only a numeric address, so a host name in
                    // ESDHostName throws FormatException here; the catch logs it and an empty
                    // reply is returned.
                    IPAddress address = IPAddress.Parse(pInterfaceSettings.ESDHostName);
                    IPEndPoint ipEndPoint = new IPEndPoint(address, pInterfaceSettings.ESDPort);
                    // The using block disposes the socket even when Connect, Send or the wait
                    // throws.
                    using (Socket skt = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp))
                    {
                        skt.Connect(ipEndPoint);
                        skt.Send(dataBuffer.ToArray());

                        //waiting response
                        DateTime waitUntil = DateTime.Now.AddSeconds(30);
                        // Polls every 50 ms for the first bytes and gives up after 30 seconds with
                        // a TimeoutException, which the catch below logs.
                        while (skt.Available <= 0)
                        {
                            if (DateTime.Now > waitUntil) throw new TimeoutException("No response from device");
                            Thread.Sleep(50);
                        }
                        // The extra half second lets more of the reply arrive. Only the bytes
                        // available after it are read in this single Receive, so anything arriving
                        // later is not part of retStr.
                        Thread.Sleep(500);

                        int bytesRead;
                        byte[] resultBuffer = new byte[skt.Available];
                        bytesRead = skt.Receive(resultBuffer);
                        // The whole buffer, frame bytes included, is decoded as UTF-8;
                        // getESDStatus later cuts the JSON out of it.
                        retStr = Encoding.UTF8.GetString(resultBuffer);

                        skt.Shutdown(SocketShutdown.Both);
                    }
                }
                catch (Exception ex)
                {
                    SBase.Utils.WriteLog(ex, SBase.Utils.LogType.ESD);
                }
            }

            // Only non-empty replies are logged; failures were already logged by the catch.
            if (!String.IsNullOrEmpty(retStr)) SBase.Utils.WriteLog(retStr, SBase.Utils.LogType.ESD);

            return retStr;
        }

        /// <summary>
        /// Computes a 16-bit checksum bit by bit over the first len bytes, taking each byte's most
        /// significant bit first. For each bit the register is shifted left and XORed with 0x18005
        /// when its bit 15 was set, then XORed with 0x18005 again when the data bit is 1. The
        /// result is the first two of the four bytes BitConverter gives for crc, which on a
        /// little-endian machine are the low 16 bits, low byte first.
        /// </summary>
        static byte[] cal_crc(byte[] ptr, int len)
        {
            byte i;
            // crc is an int, so bits above 16 are not masked off between steps; only the first two
            // output bytes are returned.
            int crc = 0;
            for (int k = 0; k < len; k++)
            {
                // i walks 0x80, 0x40 and so on down to 0x01 and stops when halving reaches 0,
                // covering the eight bits of ptr[k] from the top.
                for (i = 0x80; i != 0; i /= 2)
                {
                    if ((crc & 0x8000) != 0)
                    { /* 判断CRC寄存器的最高位 */
                        crc *= 2; /* 左移一位 */
                        crc ^= 0x18005; /* CRC 为左移一位再异或0x18005*/
                    }
                    else crc *= 2; /* CRC寄存器左移一位*/
                    if ((ptr[k] & i) != 0) crc ^= 0x18005; /* CRC 异或0x18005 */
                }
            }
            // BitConverter.GetBytes on an int always returns 4 bytes, so the copy below always
            // runs and takes the first two.
            byte[] arrRet = BitConverter.GetBytes(crc);
            byte[] arrTmp = new byte[2];
            if (arrRet != null && arrRet.Length > 2)
            {
                for (int j = 0; j < 2; j++)
                {
                    arrTmp[j] = arrRet[j];
                }
            }

            return arrTmp;
        }        
    }
}
