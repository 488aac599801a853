/*
 * Holds one product type record of a venue, which the class summary also calls a room type, and
 * writes it to the SdlProductTypes table. Save chooses INSERT when ProductTypeID is -1, drawing a
 * new ID from SdlSequence, and UPDATE otherwise. It builds the statement from the fields, passing
 * the dates, and on update the video link, as parameters. After exactly one row is written, it
 * adds a tree node for a new record, reloads the whole SdlCache.ProductTypes list, signals the
 * venue through Utils and, for an inactive type, removes the ID from all month rates.
 * SaveWebProductType wraps Save: it reads the cached version first, then, after a successful save,
 * writes activity log entries for a rename or a change of active state.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Windows.Forms;

using DatabaseHandlers.DatabaseInterface;

using SBase;
using DatabaseHandlers;


/// <purpose>
///     Contains the ProductType data including status info.
/// </purpose>
namespace BelraBex
{
    /// <summary>
    /// Product Type also referred to as Room Type
    /// </summary>
    public class SdhProductType
    {



        #region class fields
        /// <summary>
        /// A value of -1 marks an object not yet stored. Save uses it to pick INSERT and then
        /// replaces it with a sequence value; the constructor sets the same -1 again.
        /// </summary>
        private int mProductTypeID = -1;
        /// <summary>
        /// Save returns false at once while this is still -1, so the venue must be set before any
        /// save.
        /// </summary>
        private int mVenueID = -1;
        /// <summary>
        /// Defaults to two people and is written to MaxPax as a plain number by both statements.
        /// </summary>
        private int mMaxPax = 2;

        private bool mIsActive = true;
        /// <summary>
        /// A new object starts as NonAccommodation but with Is24Hours true, because the reset in
        /// the ProductTypeType setter only runs when that property is assigned, not from these
        /// initial values.
        /// </summary>
        private Enums.ProductTypeTypes mProductTypeType = Enums.ProductTypeTypes.NonAccommodation;

        private string mPrinter = "";
        private string mName = "";
        private string mDescription = "";
        private string mInternetDescription = "";
        private bool mIs24Hours = true;
        private Guid mWebGUID = Guid.Empty;

        private string meResRoomCode = "";
        private string mIn1RoomCode = "";
        private string mCustomReportPath = "";

        private DateTime mDisplayDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 6, 0, 0);
        /// <summary>
        /// The image IDs start at -1 and are written through Utils.SQLSetIdStr, like VenueID and
        /// ProductTypeID.
        /// </summary>
        private int mImage1ID = -1;
        private int mImage2ID = -1;
        private int mImage3ID = -1;
        private int mImage4ID = -1;

        /// <summary>
        /// Save stores each of these lists in a single text column as a comma-joined string; a Copy
        /// of this object shares the same list instances.
        /// </summary>
        private List<int> mSalesDepartments = new List<int>();
        private List<int> mStorageAreas = new List<int>();
        
        private string mChildPolicy = "";

        private String mVideoLink = "";

        /// <summary>
        /// Save does not write this list, so facilities added here are not persisted by this class.
        /// </summary>
        private List<RoomTypeFacility> mFacilities = new List<RoomTypeFacility>();

        #endregion


        #region class constructors

        /// <summary>
        /// Repeats the field initializers; every other field keeps the default given in its
        /// declaration.
        /// </summary>
        public SdhProductType()
        {
            this.mProductTypeID = -1;
            this.mVenueID = -1;
        }

        /// <summary>
        /// A shallow copy: a field set on it leaves this one as it is, while a list changed in
        /// place is still shared.
        /// </summary>
        public SdhProductType Copy()
        {
            return (SdhProductType)this.MemberwiseClone();
        }
        #endregion



        #region class properties

        private int mImageIndex = 0;
        /// <summary>
        /// On insert, Save replaces a value of zero or less with 2; on update the value is written
        /// unchanged.
        /// </summary>
        public int ImageIndex
        {
            get
            {
                return mImageIndex;
            }
            set
            {
                mImageIndex = value;
            }
        }


        private int mGrading = 0;
        public int Grading
        {
            get
            {
                return mGrading;
            }
            set
            {
                mGrading = value;
            }
        }



        private bool mInternetBlocked = false;
        /// <summary>
        /// The Product Type is not eligible for internet sales
        /// </summary>
        public bool IsInternetBlocked
        {
            get
            {
                return mInternetBlocked;
            }
            set
            {
                mInternetBlocked = value;
            }
        }


        private bool mBlockPOS = false;
        /// <summary>
        /// Gets or sets a bool that says the Product Type is NOT eligible for POS sales.
        /// </summary>
        public bool BlockPOS
        {
            get
            {
                return mBlockPOS;
            }
            set
            {
                mBlockPOS = value;
            }
        }



        private DateTime mDateCreated = DateTime.Now;
        /// <summary>
        /// Gets or sets the date created of the Product Type.
        /// </summary>
        public DateTime DateCreated
        {
            get
            {
                return mDateCreated;
            }
            set
            {
                mDateCreated = value;
            }
        }



        /// <summary>
        /// Save writes this flag and CustomReportPath independently; nothing here checks that a
        /// path exists when the flag is true.
        /// </summary>
        private bool mUseCustomReport = false;
        public bool UseCustomReport
        {
            get
            {
                return mUseCustomReport;
            }
            set
            {
                mUseCustomReport = value;
            }
        }



        private bool mAlwaysVisible = false;
        public bool AlwaysVisible
        {
            get
            {
                return mAlwaysVisible;
            }
            set
            {
                mAlwaysVisible = value;
            }
        }

        private bool mIsMiniBar = false;
        public bool IsMiniBar
        {
            get
            {
                return mIsMiniBar;
            }
            set
            {
                mIsMiniBar = value;
            }
        }

        private bool mPlateControl = false;
        public bool PlateControl
        {
            get
            {
                return mPlateControl;
            }
            set
            {
                mPlateControl = value;
            }
        }

        /// <summary>
        /// Defaults to 1000 and is written as a plain integer by both the INSERT and UPDATE
        /// statements.
        /// </summary>
        private int mOnlineOrderingDisplayIndex = 1000;
        public int OnlineOrderingDisplayIndex
        {
            get { return mOnlineOrderingDisplayIndex; }
            set { mOnlineOrderingDisplayIndex = value; }
        }


        private bool mIsGhostRoom = false;

        /// <summary>
        /// Whether the category is a ghost room type. Ghost room types should not appear on any visible reports.
        /// </summary>
        public bool IsGhostRoom
        {
            get { return mIsGhostRoom; }
            set { mIsGhostRoom = value; }
        }

        private bool mIsConferenceRoom = false;
        /// <summary>
        /// Whether the category is a Conference room category type.
        /// </summary>
        public bool IsConferenceRoom
        {
            get { return mIsConferenceRoom; }
            set { mIsConferenceRoom = value; }
        }


        private bool mIsReturnedCategory = false;
        /// <summary>
        // Flag used to indicate if the row has been returned from an external source e.g 
        // may have been automatically added to Turtle from Centrix
        /// </summary>
        public bool IsReturnedCategory
        {
            get { return mIsReturnedCategory; }
            set { mIsReturnedCategory = value; }
        }
        

        public DateTime DisplayDateTime
        {
            get
            {
                return mDisplayDateTime;
            }
            set
            {
                mDisplayDateTime = value;
            }
        }
        public int Image1ID
        {
            get
            {
                return mImage1ID;
            }
            set
            {
                mImage1ID = value;
            }
        }
        public int Image2ID
        {
            get
            {
                return mImage2ID;
            }
            set
            {
                mImage2ID = value;
            }
        }
        public int Image3ID
        {
            get
            {
                return mImage3ID;
            }
            set
            {
                mImage3ID = value;
            }
        }
        public int Image4ID
        {
            get
            {
                return mImage4ID;
            }
            set
            {
                mImage4ID = value;
            }
        }

        public string VideoLink
        {
            get
            {
                return mVideoLink;
            }
            set
            {
                mVideoLink = value;
            }
        }




        public string CustomReportPath
        {
            get
            {
                return mCustomReportPath;
            }
            set
            {
                mCustomReportPath = value;    
            }
        }


        /// <summary>
        /// Gets or sets the eRes Room Type Code
        /// </summary>
        public string eResRoomCode
        {
            get
            {
                return meResRoomCode;
            }
            set
            {
                meResRoomCode = value;
            }
        }



        /// <summary>
        /// Gets or sets the IN1 Room Type Code
        /// </summary>
        public string In1RoomCode
        {
            get
            {
                return mIn1RoomCode;
            }
            set
            {
                mIn1RoomCode = value;
            }
        }



        /// <summary>
        /// Gets or sets the WebGUID of the Product Type.  This GUID is used by the Websale system.
        /// </summary>
        public Guid WebGUID
        {
            // Both statements write this as its string form inside quotes rather than as a
            // parameter.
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
        /// Name of the ProductTypeID
        /// </summary>
        public int ProductTypeID
        {
            get
            {
                return mProductTypeID;
            }
            set
            {
                mProductTypeID = value;
            }
        }



         /// <summary>
        /// Gets or sets the maximum number of people the room can accommodate on a night
        /// </summary>
        public int MaxPax
        {
            get
            {
                return mMaxPax;
            }
            set
            {
                mMaxPax = value;
            }
        }



        /// <summary>
        /// Gets or sets the ProductType 
        /// </summary>
        public Enums.ProductTypeTypes ProductTypeType
        {
            get
            {
                return mProductTypeType;
            }
            // Setting any type other than IsAccommodation forces Is24Hours to false, while
            // choosing IsAccommodation leaves the flag as it was. Assign ProductTypeType before
            // Is24Hours, otherwise a later type change can undo the 24-hour flag.
            set
            {
                mProductTypeType = value;

                // Reset is24Hours if product type is Stock
                if (mProductTypeType != Enums.ProductTypeTypes.IsAccommodation)
                    mIs24Hours = false;
            }
        }



        /// <summary>
        /// Gets or sets the VenueID 
        /// </summary>
        public int VenueID
        {
            get
            {
                return mVenueID;
            }
            set
            {
                mVenueID = value;
            }
        }



        
        /// <summary>
        /// Gets or sets the active property of this ProductType.
        /// </summary>
        public bool IsActive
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
        /// Gets or sets the spanning 24 hours or not.
        /// </summary>
        public bool Is24Hours
        {
            get
            {
                return mIs24Hours;
            }
            set
            {
                mIs24Hours = value;
            }
        }



        /// <summary>
        /// Gets the calculated IsAccommodation. True if yes.
        /// </summary>
        public bool IsAccommodation
        {
            // Assignments are discarded; the value always follows ProductTypeType, so a type of
            // IsConference reads false here and true in IsConference.
            set { }
            get
            {
                return (mProductTypeType == Enums.ProductTypeTypes.IsAccommodation) ? true : false;
            }
        }



        /// <summary>
        /// Gets the calculated IsConference. True if yes.
        /// </summary>
        public bool IsConference
        {
            // Assignments are discarded; true only while ProductTypeType is IsConference.
            set { }
            get
            {
                return (mProductTypeType == Enums.ProductTypeTypes.IsConference) ? true : false;
            }
        }



        /// <summary>
        /// Gets or sets the string value of the Printer that the room posts to.
        /// </summary>
        public string Printer
        {
            get
            {
                return mPrinter;
            }
            set
            {
                mPrinter = value;
            }
        }



        

        /// <summary>
        /// Gets or sets the Product Type name.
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
        /// Gets or sets the Description of the ProductType.
        /// </summary>
        public string Description
        {
            get
            {
                return mDescription;
            }
            set
            {
                mDescription = value;
            }
        }



        /// <summary>
        /// Gets or sets the description of the ProductType if on internet.
        /// </summary>
        public string InternetDescription
        {
            get
            {
                return mInternetDescription;
            }
            set
            {
                mInternetDescription = value;
            }
        }


        /// <summary>
        /// Save joins these IDs with commas, so a list of 4 and 9 is stored as "4,9". Assigning a
        /// new list here means a Copy made earlier keeps the old one.
        /// </summary>
        public List<int> SalesDepartments 
        {
            get
            {
                return mSalesDepartments;
            }
            set
            {
                mSalesDepartments = value;
            }
        }
        public List<int> StorageAreas
        {
            get
            {
                return mStorageAreas;
            }
            set
            {
                mStorageAreas = value;
            }
        }    
        
        public string ChildPolicy
        {
            get
            {
                return mChildPolicy;
            }
            set
            {
                mChildPolicy = value;
            }
        }

        /// <summary>
        /// A value type, so an item read from Facilities is a copy. To change a field, the whole
        /// item has to be written back into the list.
        /// </summary>
        public struct RoomTypeFacility
        {
            public int RoomTypeFacilityID ;
            public string Description;
        }


        public List<RoomTypeFacility> Facilities
        {
            get
            {
                return mFacilities;
            }

            set
            {
                mFacilities = value;
            }
        }
        



        #endregion



        #region class functions



        /// <summary>
        /// Saves the class to the database updating local cache variables as required and writing info to an Audit Log
        /// </summary>
        /// <returns>-1 if unsuccesful or the new/orig product type id</returns>
        /// 
        public int SaveWebProductType(int pActiveUserID)
        {
            // Read before Save because Save replaces SdlCache.ProductTypes with a fresh load; the
            // original values are needed afterwards for the comparison.
            SdhProductType productTypeOrig = SdlCache.GetProductType(this.ProductTypeID);

            // If Save returns false, nothing is logged and -1 is returned. An exception thrown by
            // Save is not caught here and reaches the caller.
            if (this.Save())
            {                
                doProductTypeActivityLogs(productTypeOrig, pActiveUserID);
                // For a new record this is the sequence value that Save assigned.
                return this.mProductTypeID;
            }

            return -1;
        }


        /// <summary>
        /// When we a re saving we need to track when name or active changes to log the activity
        /// </summary>
        private void doProductTypeActivityLogs(SdhProductType pOrigProductType, int pActiveUserID)
        {
            // Nothing is logged unless the cached original was found and has an ID above zero.
            if (pOrigProductType != null)
            {
                if (pOrigProductType.ProductTypeID > 0)
                {
                    if (pOrigProductType.Name != this.Name)
                    {
                        string msgStk = "User changed category name from '" + pOrigProductType.Name + "' to '" + this.Name + "'";
                        string msgPms = "User changed Room Type name from '" + pOrigProductType.Name + "' to '" + this.Name + "'";
                        // The log category follows the original type, not the new one.
                        // NonAccommodation goes to Stock with the "category" wording;
                        // IsAccommodation goes to System and IsConference to Conference, both with
                        // the "Room Type" wording. A type matching no case logs no rename.
                        switch (pOrigProductType.mProductTypeType)
                        {
                            case Enums.ProductTypeTypes.NonAccommodation:
                                SdlActivityLog.AddActivity(msgStk, Enums.ActivityCategory.Stock, -1, pActiveUserID);
                                break;
                            case Enums.ProductTypeTypes.IsAccommodation:
                                SdlActivityLog.AddActivity(msgPms, Enums.ActivityCategory.System, -1, pActiveUserID);
                                break;
                            case Enums.ProductTypeTypes.IsConference:
                                SdlActivityLog.AddActivity(msgPms, Enums.ActivityCategory.Conference, -1, pActiveUserID);
                                break;
                        }
                    }

                    // Checked separately from the rename, so one save can write two entries.
                    // Activation quotes the new name and deactivation the old one, and both go to
                    // the System category whatever the type.
                    if (this.mIsActive && !pOrigProductType.mIsActive)
                    {
                        SdlActivityLog.AddActivity("User activated category '" + this.Name + "'", Enums.ActivityCategory.System, -1, pActiveUserID);
                    }
                    else if (pOrigProductType.mIsActive && !this.mIsActive)
                    {
                        SdlActivityLog.AddActivity("User deactivated category '" + pOrigProductType.Name + "'", Enums.ActivityCategory.System, -1, pActiveUserID);
                    }
                }
            }
        }



        /// <summary>
        /// Saves the class to the database updating local cache variables as required.
        /// </summary>
        /// <returns>(bl)true if saved ok</returns>
        public bool Save()
        {
            bool ok = false;
            bool newRec = false;

            // This check comes before any SQL is built or any ID is drawn, so an object without a
            // venue stays unchanged and no sequence value is used.
            if (this.mVenueID == -1)
            {
                return false;
            }

            String sql;
            String SQLSalesDepartments = "";
            // For departments 3 and 12 this builds "3,12,", and the trailing comma is cut below to
            // give "3,12"; an empty list leaves an empty string.
            foreach (int sd in mSalesDepartments)
            {
                SQLSalesDepartments += sd.ToString() + ",";
            }

            // Any non-empty list yields at least two characters, a digit plus a comma, so this
            // removes exactly the trailing comma. The storage areas below are handled the same
            // way.
            if (SQLSalesDepartments.Length > 1)
            {
                SQLSalesDepartments = SQLSalesDepartments.Substring(0, SQLSalesDepartments.Length - 1);
            }

            String SQLStorageAreas = "";
            foreach (int sd in mStorageAreas)
            {
                SQLStorageAreas += sd.ToString() + ",";
            }

            if (SQLStorageAreas.Length > 1)
            {
                SQLStorageAreas = SQLStorageAreas.Substring(0, SQLStorageAreas.Length - 1);
            }

            // An ID of -1 selects INSERT; any other ID is updated by ProductTypeID. The sequence
            // value drawn here stays in mProductTypeID even if the insert then fails, so calling
            // Save again on the same object takes the UPDATE branch.
            if (this.mProductTypeID == -1)
            {
                //this record needs to be created.
                this.mProductTypeID = SdlSequence.GetNextValue("SdlProductTypes");

                

                mDateCreated = DateTime.Now;
                newRec = true;

                if (this.mImageIndex <= 0)
                    this.mImageIndex = 2;

                // Columns and values are matched by position, and the numbered comments pair each
                // column with its value, so a new column needs an entry at the same index in both
                // lists. DateCreated and DisplayDateTime go in as parameters, while VideoLink is
                // inlined here but passed as a parameter in the UPDATE.
                sql = "INSERT INTO SdlProductTypes " +
                            " ( "
                            + " ProductTypeID," // 0
                            + "VenueID," // 1
                            + "ProductTypeType," // 2
                            + "Is24Hours," // 3
                            + "IsActive," // 4
                            + "IntBlocked," // 5
                            + "Printer," // 6
                            + "Name," // 7
                            + "Description," //8
                            + "IntDesc," // 9
                            + "ImageIndex," // 10
                            + "BlockPOS," // 11
                            + "WebGUIDno," // 12
                            + "MaxPax," // 13
                            + "Grading," //14
                            + "eResRoomCode," // 15
                            + "In1RoomCode," // 16
                            + "DateCreated," // 17
                            + "UseCustomReport," // 18
                            + "CustomReportPath," // 19
                            + "Image1ID," // 20
                            + "Image2ID," // 21
                            + "Image3ID," // 22
                            + "Image4ID," //23
                            + "VideoLink," //24
                            + "AlwaysVisible," //25
                            + "DisplayDateTime," //26
                            + "SalesDepartments," // 27
                            + "StorageAreas," // 28
                            + "IsMiniBar," // 29  
                            + "ChildPolicy " //30
                            + ",PlateControl" // 31
                            + ",OnlineOrderingDisplayIndex"  // 32
                            + ",IsGhostRoom"  // 33
                            + ",IsConferenceRoom" // 34
					        + ",IsReturnedCategory" // 35
						+ ") "
					+ " VALUES ( "
						+ "" + Utils.SQLSetIdStr(this.mProductTypeID)		// 0
						+ "," + Utils.SQLSetIdStr(this.mVenueID)		// 1
						+ "," + ((int)this.mProductTypeType).ToString()			// 2
						+ "," + DatabaseHandler.SQLBoolean(this.mIs24Hours)            // 3
						+ "," + DatabaseHandler.SQLBoolean(this.mIsActive)				// 4
						+ "," + DatabaseHandler.SQLBoolean(this.mInternetBlocked)				// 5
						+ "," + Tables.SQLString("SdlProductTypes","Printer",this.mPrinter, true)        // 6
                        + "," + Tables.SQLString("SdlProductTypes", "Name", this.mName, false)        // 7
                        + "," + Tables.SQLString("SdlProductTypes", "Description", this.mDescription, true)	// 8
                        + "," + Tables.SQLString("SdlProductTypes", "IntDesc", this.mInternetDescription, true)	// 9
						+ "," + this.mImageIndex.ToString()		                        // 10
						+ "," + DatabaseHandler.SQLBoolean(this.mBlockPOS)		// 11
						+ ",'" + this.mWebGUID.ToString() + "'"						// 12
						+ "," + this.mMaxPax.ToString()                             // 13
                        + "," + this.mGrading.ToString()                            // 14
                        + "," + Tables.SQLString("SdlProductTypes", "eResRoomCode", this.meResRoomCode, true)        // 15
                        + "," + Tables.SQLString("SdlProductTypes", "In1RoomCode", this.mIn1RoomCode, true)           // 16  
                        + ",@DateCreated"	// 17                                           
                        + "," + DatabaseHandler.SQLBoolean(this.mUseCustomReport)             // 18
                        + "," + Tables.SQLString("SdlProductTypes", "CustomReportPath", this.mCustomReportPath, true)           // 19
                        + "," + Utils.SQLSetIdStr(this.mImage1ID)		// 20   
                        + "," + Utils.SQLSetIdStr(this.mImage2ID)		// 21
                        + "," + Utils.SQLSetIdStr(this.mImage3ID)		// 22
                        + "," + Utils.SQLSetIdStr(this.mImage4ID)		// 23
                        + "," + Utils.SQLString(mVideoLink, true)		// 24
                        + "," + DatabaseHandler.SQLBoolean(this.mAlwaysVisible)		// 25
                        + ",@DisplayDateTime"	// 26
                        + "," + Utils.SQLString(SQLSalesDepartments, true)		// 27
                        + "," + Utils.SQLString(SQLStorageAreas, true)		// 28
                        + "," + DatabaseHandler.SQLBoolean(this.mIsMiniBar)		// 29
                        + "," + Utils.SQLString(this.mChildPolicy,true)		// 30
                        + "," + DatabaseHandler.SQLBoolean(this.mPlateControl) // 31
                        + "," + this.mOnlineOrderingDisplayIndex.ToString() // 32
                        + "," + DatabaseHandler.SQLBoolean(this.mIsGhostRoom) // 33
                        + "," + DatabaseHandler.SQLBoolean(this.mIsConferenceRoom) // 34
                        + "," + DatabaseHandler.SQLBoolean(this.mIsReturnedCategory) // 35
                        + ")";
            }
            else
            {
                //this record exists already.
                sql = "UPDATE SdlProductTypes "
                    + " SET " 
                    + " VenueID=" + Utils.SQLSetIdStr(this.mVenueID)
                    + ",ProductTypeType=" + ((int)this.mProductTypeType).ToString()
                    + ",Is24Hours=" + DatabaseHandler.SQLBoolean(this.mIs24Hours)
                    + ",IsActive=" + DatabaseHandler.SQLBoolean(this.mIsActive)
                    + ",IntBlocked=" + DatabaseHandler.SQLBoolean(this.mInternetBlocked)
                    + ",Printer=" + Tables.SQLString("SdlProductTypes", "Printer", this.mPrinter, true)
                    + ",Name=" + Tables.SQLString("SdlProductTypes", "Name", this.mName, false)
                    + ",Description=" + Tables.SQLString("SdlProductTypes", "Description", this.mDescription, true)
                    + ",IntDesc=" + Tables.SQLString("SdlProductTypes", "IntDesc", this.mInternetDescription, true)
                    + ",ImageIndex=" + this.mImageIndex.ToString()
                    + ",BlockPOS=" + DatabaseHandler.SQLBoolean(this.mBlockPOS)
                    + ",WebGUIDno='" + this.mWebGUID.ToString() + "'"
                    + ",MaxPax=" + this.mMaxPax.ToString()
                    + ",Grading=" + this.mGrading.ToString()
                    + ",eResRoomCode=" + Tables.SQLString("SdlProductTypes", "eResRoomCode", this.meResRoomCode, true)
                    + ",In1RoomCode=" + Tables.SQLString("SdlProductTypes", "In1RoomCode", this.mIn1RoomCode, true)
                    + ",UseCustomReport=" + DatabaseHandler.SQLBoolean(this.mUseCustomReport)
                    + ",CustomReportPath=" + Tables.SQLString("SdlProductTypes", "CustomReportPath", this.mCustomReportPath, true)
                    + ",Image1ID=" + Utils.SQLSetIdStr(this.mImage1ID)
                    + ",Image2ID=" + Utils.SQLSetIdStr(this.mImage2ID)
                    + ",Image3ID=" + Utils.SQLSetIdStr(this.mImage3ID)
                    + ",Image4ID=" + Utils.SQLSetIdStr(this.mImage4ID)
                    + ",VideoLink=@VideoLink"
                    + ",AlwaysVisible=" + DatabaseHandler.SQLBoolean(this.mAlwaysVisible)
                    + ",DisplayDateTime=@DisplayDateTime"
                    + ",SalesDepartments=" + Utils.SQLString(SQLSalesDepartments, true)
                    + ",StorageAreas=" + Utils.SQLString(SQLStorageAreas, true)
                    + ",IsMiniBar=" + DatabaseHandler.SQLBoolean(this.mIsMiniBar)
                    + ",ChildPolicy=" + Utils.SQLString(this.mChildPolicy,true)
                    + ",PlateControl=" + DatabaseHandler.SQLBoolean(this.mPlateControl)
                    + ",OnlineOrderingDisplayIndex=" + this.mOnlineOrderingDisplayIndex.ToString()
                    + ",IsGhostRoom=" + DatabaseHandler.SQLBoolean(this.mIsGhostRoom) // 33
                    + ",IsConferenceRoom=" + DatabaseHandler.SQLBoolean(this.mIsConferenceRoom) // 34
                    + ",IsReturnedCategory=" + DatabaseHandler.SQLBoolean(this.mIsReturnedCategory) // 35
                    + " WHERE ProductTypeID=" + this.mProductTypeID.ToString();
            }


            // Any exception from the database or from the follow-up steps is rethrown with the
            // ProductTypeID in the message and the original exception as the inner one, so callers
            // get an exception rather than false.
            try
            {
                using (IDatabase database = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    database.CreateCommand(sql, null);
                    // The parameters must match the placeholders of the chosen statement: INSERT
                    // uses @DateCreated, UPDATE uses @VideoLink, and both use @DisplayDateTime.
                    if (newRec)
                    {
                        database.AddParameter("@DateCreated", DbType.DateTime, mDateCreated.Date, ParameterDirection.Input);
                    }
                    else
                    {
                        // The link is trimmed only on this path; the INSERT writes mVideoLink
                        // exactly as it is.
                        database.AddParameter("@VideoLink", DbType.String, this.mVideoLink.ToString().Trim(), ParameterDirection.Input);
                    }

                    database.AddParameter("@DisplayDateTime", DbType.DateTime, mDisplayDateTime, ParameterDirection.Input);
                    // Success means exactly one affected row. Zero rows, for example an UPDATE
                    // whose ID matches no record, returns false and skips the follow-up steps.
                    ok = (database.ExecuteNonQuery() == 1);
                }
                if (ok)
                {
                    if (newRec)
                    {
                        // cretae a new tree node
                        SdlTreeNode tn = new SdlTreeNode(this.mVenueID);
                        // Only new records get a tree node, created for this venue and given the
                        // new ID, name and description.
                        tn.appendNew(0, mVenueID, this.mProductTypeID, -1, -1, mName, mDescription);
                    }

                    // Reloads the whole product type cache rather than this one entry, which is
                    // why SaveWebProductType reads the original before saving.
                    SdlCache.ProductTypes = SdhProductTypes.LoadAll();

                    Utils.AppsProductsChanged(this.mVenueID);

                    // Runs on insert as well as update whenever the saved object is inactive,
                    // removing this ID from all month rates.
                    if (!mIsActive)
                    {
                        SdhMonthRates.RemoveProductTypeFromAllRates(this.mProductTypeID);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save ProductTypeID=" + mProductTypeID.ToString(), ex);
            }

            // Returns false when the row count was not 1; true means the write succeeded and the
            // cache reload and other follow-ups finished without throwing.
            return ok;
        }

        #endregion




    }
}
