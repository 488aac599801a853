/*
 * Reads and writes the room types of a venue: one SdRoomTypes row per instance, plus the channel
 * tables tied to a room type, namely room codes, channel room types, facility links, bed setups
 * and policy setups. An instance is filled by load or LoadAll, changed through its properties, and
 * written back by save or updateRoomTypeFromChannel. Both save methods find the target row by
 * RoomTypeID or by (ProductTypeID, VenueID), then write the facility links and the
 * SxChannelRoomTypes row for the channel they are given. LoadAll reads the venue rows first and
 * then overlays the channel's max pax values and image flags taken from GetChannelRoomTypes. The
 * static helpers open their own connection from SdlDB on each call and report failures as a
 * wrapping Exception, most of them after logging through SdlDB.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Data;
using LanteLio;

namespace LANREVO
{
    /// <summary>
    /// The serializable mark lets an instance be serialized together with its facility, bed setup
    /// and image lists. The two structs held in those lists carry the same attribute, which binary
    /// serialization of the lists needs.
    /// </summary>
    [Serializable()]
    public class SdlRoomType
    {
        /// <summary>
        /// ProductTypeID numbers the room type within its venue, and -1 means no number yet. When
        /// this is &lt;= 0, save() and updateRoomTypeFromChannel() take the venue's next value from
        /// SdlDB.getNextValue, so a new object gets its number only on its first write.
        /// </summary>
        private int mProductTypeID = -1;
        /// <summary>
        /// VenueID scopes every query about this object. save() and updateRoomTypeFromChannel()
        /// return false without touching the database while it is &lt;= 0.
        /// </summary>
        private int mVenueID = -1;
        private bool mAlwaysVisible = true;
        /// <summary>
        /// DisplayTime is kept as text. "06:00" is both the value of a new object and the value
        /// that load() and the LoadAll methods use when the column is NULL.
        /// </summary>
        private string mDisplayTime = "06:00";
        private string mProductTypeName = "";
        /// <summary>
        /// The eRes, Agoda and JalvaNix rate codes, like the Booking.com, Expedia and TripAdvisor
        /// ones further down, live in memory only: load(), LoadAll() and save() neither read nor
        /// write them. GetRoomInfo reads rate codes straight from SdRoomTypes into a RoomInfo
        /// instead.
        /// </summary>
        private string meResRate1Code = "";
        private string meResRate2Code = "";
        private string meResRate3Code = "";
        private string mAgodaRate1Code = "";
        private string mAgodaRate2Code = "";
        private string mAgodaRate3Code = "";
        private string mJalvaNixRate1Code = "";
        private string mJalvaNixRate2Code = "";
        private string mJalvaNixRate3Code = "";
        private string mProductTypeDescription = "";
        /// <summary>
        /// Holds the numbers of the image slots, 1 to 4, that contain an image. LoadAll replaces
        /// this list with the one GetChannelRoomTypes built for the matching channel row, so after
        /// that overlay the room type and the channel entry refer to the same list object.
        /// </summary>
        private List<int> mImagesLoaded = new List<int>();
        /// <summary>
        /// load() and the LoadAll methods read the three Show flags with GetBoolean and no NULL
        /// check. Their columns must therefore hold a value, or the read throws and surfaces as a
        /// wrapped load error.
        /// </summary>
        private bool mShowCRS = true;
        private bool mShowWebsite = true;
        private bool mShowIntegrator = true;
        /// <summary>
        /// RoomTypeID is the SdRoomTypes key and stays -1 until a row is found or inserted. After
        /// an INSERT, save() sets it from the OUTPUT clause. Facility links are keyed on this id,
        /// not on ProductTypeID.
        /// </summary>
        private int mRoomTypeID = -1;
        /// <summary>
        /// BookingComRoomTypeID is a column of SdRoomTypes itself. It is separate from
        /// BookingComRoomCode, which lives in SxRoomCodes.
        /// </summary>
        private int mBookingComRoomTypeID = -1;
        private string mBookingComName = string.Empty;
        /// <summary>
        /// BookingComRoomCode and BookingComHotelCode are not SdRoomTypes columns. load() and
        /// LoadAll() take them from a TOP 1 SxRoomCodes row for channel 84. save() writes them back
        /// through RoomSetup, and only when the room code is non-empty.
        /// </summary>
        private string mBookingComRoomCode = "";
        private string mBookingComRate1Code = "";
        private string mBookingComRate2Code = "";
        private string mBookingComRate3Code = "";
        private string mExpediaRate1Code = "";
        private string mExpediaRate2Code = "";
        private string mExpediaRate3Code = "";
        private string mTripAdvisorRate1Code = "";
        private string mTripAdvisorRate2Code = "";
        private string mTripAdvisorRate3Code = "";
        private string mBookingComHotelCode = "";
        /// <summary>
        /// load() does not read the max pax values, and save() does not write them to SdRoomTypes.
        /// LoadAll() fills them from the channel's SxChannelRoomTypes row, and
        /// linkRoomTypeToChannel() writes them to that table, so in practice they are per channel
        /// rather than per room type.
        /// </summary>
        private int mMaxPax = 0;
        private int mMaxPaxAdults = 0;
        private int mMaxPaxChildren = 0;
        private int mMaxPaxChild1 = 0;
        private int mMaxPaxChild2 = 0;
        private int mMaxPaxChild3 = 0;
        private string mChildPolicy = "";
        /// <summary>
        /// DisplaySequence orders the LoadAll results, with ProductTypeID breaking ties. Two types
        /// with the same sequence therefore always come back in the same order.
        /// </summary>
        private int mDisplaySequence = 0;
        /// <summary>
        /// RoomCount reflects how many SdRooms rows have this type. Every write computes the count
        /// in SQL and never sends this field, so setting it in memory changes nothing that is
        /// stored.
        /// </summary>
        private int mRoomCount = 0;
        /// <summary>
        /// Holds the facility links for one channel, as LoadAll loaded them. save() replaces the
        /// stored links for its channel with this list only when the list has entries.
        /// </summary>
        private List<RoomTypeFacility> mFacilities = new List<RoomTypeFacility>();
        /// <summary>
        /// LoadAll() fills BedSetups through GetRoomTypeBedSetups, but save() does not write it.
        /// SaveRoomTypeBedSetups stores bed setups separately.
        /// </summary>
        private List<RoomTypeBedSetup> mBedSetups = new List<RoomTypeBedSetup>();
        private string mVideoLink = "";
        private bool mSmoking = false;
        /// <summary>
        /// save() sends this double back as a SqlDbType.Decimal parameter, so the value passes
        /// through double on every load and save.
        /// </summary>
        private double mFloorSize = 0;

        /// <summary>
        /// CheckInOption and CheckInInstruction are written by both save() and
        /// updateRoomTypeFromChannel(). A NULL column loads as an empty string.
        /// </summary>
        public string CheckInOption { get; set; }

        public string CheckInInstruction { get; set; }

        public string AirBNBPropertyGroup { get; set; }

        public string AirBNBPropertyCategory { get; set; }

        public string AirBNBCategory { get; set; }

        public string AirBNBName { get; set; }

        /// <summary>
        /// OnlineRoomType and ChannelName are channel-side values. linkRoomTypeToChannel() writes
        /// them to SxChannelRoomTypes, but load() and LoadAll() do not read them back into this
        /// object. GetChannelRoomTypes returns them inside ChannelRoomType instead.
        /// </summary>
        public string OnlineRoomType { get; set; }

        public string ChannelName { get; set; }

        /// <summary>
        /// ChannelPropertyID gets its -1 from initNew, because this auto-property has no
        /// initializer. LoadAll() sets it from an SxChannelRooms row of the channel that maps a
        /// room of this type, then uses it to narrow the facility and bed setup queries.
        /// </summary>
        public int ChannelPropertyID { get; set; }

        /// <summary>
        /// RoomFilter has one value for each of the three Show flags, plus All.
        /// </summary>
        public enum RoomFilter
        {
            All,
            CRS,
            Website,
            Integrator
        }

        /// <summary>
        /// Describes one facility from the SdlRoomTypeFacilities master list.
        /// getAllRoomTypeFacilities fills only the master columns and leaves ChannelID and
        /// ChannelPropertyID at 0. getRoomTypeFacilities also fills those two from the link row in
        /// SxRoomTypeFacilities. Saving links uses only RoomTypeFacilityID from each entry.
        /// </summary>
        [Serializable()]
        public struct RoomTypeFacility
        {
            public int BookingComFacilityID;

            public int TripAdvisorFacilityID;

            public int RoomTypeFacilityID;

            public string Description;

            public string AirbnbDescription;

            public int ChannelID;

            public int ChannelPropertyID;
        }

        /// <summary>
        /// Describes one row of SdlRoomTypeSetups. GetRoomTypeBedSetups copies VenueID and
        /// ProductTypeID from its arguments rather than from the row. SaveRoomTypeBedSetups ignores
        /// each entry's VenueID and ChannelPropertyID and takes both from its own arguments.
        /// </summary>
        [Serializable()]
        public struct RoomTypeBedSetup
        {
            public int BedSetupID;

            public int VenueID;

            public int ProductTypeID;

            public string Description;

            public int Quantity;

            public int Pax;

            /// <summary>
            /// SubRoomNo is text here, but the reader reads it as an integer id and converts it
            /// with ToString. The save writes it back as NVarChar.
            /// </summary>
            public string SubRoomNo;

            public string SubRoomType;

            public bool PrivateBathroom;

            public int ChannelPropertyID;
        }

        /// <summary>
        /// Describes one row of SxChannelRoomTypes as GetChannelRoomTypes builds it. That method
        /// fills every field except the four BDCImage tag ids, which stay 0. Booking.com tag ids
        /// come from GetBookingComImageTagIDs instead.
        /// </summary>
        [Serializable()]
        public struct ChannelRoomType
        {
            public int MaxPax;

            public int MaxPaxAdult;

            public int MaxPaxChildren;

            public int MaxPaxChild1;

            public int MaxPaxChild2;

            public int MaxPaxChild3;

            public int ChannelPropertyID;

            public int ProductTypeID;

            public int BDCImage1TagID;

            public int BDCImage2TagID;

            public int BDCImage3TagID;

            public int BDCImage4TagID;

            /// <summary>
            /// A struct holds this list by reference. Copying the struct copies only the reference,
            /// so both copies share one list.
            /// </summary>
            public List<int> ImagesLoaded;

            public bool ChannelFullSync;

            public string OnlineRoomType;

            public string ChannelName;
        }

        /// <summary>
        /// This is the result of GetMaxPax. All six values are 0 unless a channel row for the type
        /// was found.
        /// </summary>
        public struct MaxPaxInfo
        {
            public int MaxPax;

            public int MaxPaxAdults;

            public int MaxPaxChildren;

            public int MaxPaxChild1;

            public int MaxPaxChild2;

            public int MaxPaxChild3;
        }

        /// <summary>
        /// Two readers fill different fields of PolicySetup. GetChannelRoomRates sets the type, the
        /// rate and their names. GetPolicySetups sets the ids, VenueID and the cancellation and
        /// meal plan texts. SavePolicySetups writes only the second set.
        /// </summary>
        [Serializable()]
        public struct PolicySetup
        {
            public int PolicySetupID;

            public int VenueID;

            public int ProductTypeID;

            public int RateNameID;

            public string CancelChargeBefore;

            public string CancelUntil;

            public string CancelChargeAfter;

            public string MealPlan;

            public string ProductTypeName;

            public string RateName;
        }

        /// <summary>
        /// GetProductTypes returns this light struct. Its RoomTypeID field receives the
        /// ProductTypeID column, not SdRoomTypes.RoomTypeID, and its MaxPax comes from the channel
        /// row.
        /// </summary>
        [Serializable()]
        public struct RoomType
        {
            public string Name;

            public string WebDescription;

            public int MaxPax;

            public int RoomTypeID;
        }

        /// <summary>
        /// load() and the LoadAll methods read IsDorm with GetBoolean and no NULL check, so its
        /// column must hold a value.
        /// </summary>
        public bool IsDorm { get; set; }

        /// <summary>
        /// load() and LoadAll() take AirBNBRoomCode and AirBNBHotelCode from a TOP 1 SxRoomCodes
        /// row for channel 545. Neither save method writes them.
        /// </summary>
        public string AirBNBRoomCode { get; set; }

        public string AirBNBHotelCode { get; set; }

        public int MinNights { get; set; } = 1;

        /// <summary>
        /// MaxNights, BookingLeadTime, MaxDaysNotice and TurnoverDays start at 0 and only save()
        /// writes them. updateRoomTypeFromChannel() leaves the stored values alone.
        /// </summary>
        public int MaxNights { get; set; } = 0;

        public int BookingLeadTime { get; set; } = 0;

        public int MaxDaysNotice { get; set; } = 0;

        public int TurnoverDays { get; set; } = 0;

        /// <summary>
        /// save() binds DefaultPrice, WeekendPrice and PricePerExtraPerson as SqlDbType.Decimal
        /// parameters. load() converts whatever numeric value the column holds, while the LoadAll
        /// methods call GetDecimal.
        /// </summary>
        public decimal DefaultPrice { get; set; } = 0;

        /// <summary>
        /// save() binds AllowRTBMaxNights and AllowRTBLeadTime as Int parameters and AllowEvents as
        /// Bit. load() reads all three with GetBoolean and no NULL check.
        /// </summary>
        public bool AllowRTBMaxNights { get; set; } = false;

        public bool AllowRTBLeadTime { get; set; } = false;

        public bool AllowEvents { get; set; } = false;

        /// <summary>
        /// Gets or sets the Booking.com room code
        /// </summary>
        public string BookingComRoomCode
        {
            get
            {
                return this.mBookingComRoomCode;
            }
            set
            {
                this.mBookingComRoomCode = value;
            }
        }

        /// <summary>
        /// Stored in the SdRoomTypes column of the same name and written by both save methods.
        /// </summary>
        public int BookingComRoomTypeID
        {
            get
            {
                return this.mBookingComRoomTypeID;
            }
            set
            {
                this.mBookingComRoomTypeID = value;
            }
        }

        public string BookingComName
        {
            get
            {
                return this.mBookingComName;
            }
            set
            {
                this.mBookingComName = value;
            }
        }

        public string BookingComRate1Code
        {
            get { return mBookingComRate1Code; }
            set { mBookingComRate1Code = value; }
        }

        public string BookingComRate2Code
        {
            get { return mBookingComRate2Code; }
            set { mBookingComRate2Code = value; }
        }

        public string BookingComRate3Code
        {
            get { return mBookingComRate3Code; }
            set { mBookingComRate3Code = value; }
        }

        public int RoomCount
        {
            get
            {
                return this.mRoomCount;
            }
            set
            {
                this.mRoomCount = value;
            }
        }

        /// <summary>
        /// If RoomTypeID is set to an id that no longer exists, save() resets it to -1, inserts a
        /// new row and then holds the new identity.
        /// </summary>
        public int RoomTypeID
        {
            get
            {
                return this.mRoomTypeID;
            }
            set
            {
                this.mRoomTypeID = value;
            }
        }

        public int DisplaySequence
        {
            get
            {
                return this.mDisplaySequence;
            }
            set
            {
                this.mDisplaySequence = value;
            }
        }

        public bool ShowCRS
        {
            get
            {
                return this.mShowCRS;
            }
            set
            {
                this.mShowCRS = value;
            }
        }

        public bool ShowWebsite
        {
            get
            {
                return this.mShowWebsite;
            }
            set
            {
                this.mShowWebsite = value;
            }
        }

        public bool ShowIntegrator
        {
            get
            {
                return this.mShowIntegrator;
            }
            set
            {
                this.mShowIntegrator = value;
            }
        }

        /// <summary>
        /// The setter stores the reference it is given without copying the list. Later changes made
        /// through the caller's list therefore show here too.
        /// </summary>
        public List<int> ImagesLoaded
        {
            get
            {
                return this.mImagesLoaded;
            }
            set
            {
                this.mImagesLoaded = value;
            }
        }

        public bool AlwaysVisible { get { return mAlwaysVisible; } set { mAlwaysVisible = value; } }

        public string DisplayTime { get { return mDisplayTime; } set { mDisplayTime = value; } }

        public string ProductTypeDescription { get { return mProductTypeDescription; } set { mProductTypeDescription = value; } }

        public int MaxPax
        {
            get
            {
                return mMaxPax;
            }
            set { mMaxPax = value; }
        }

        public int MaxPaxAdults
        {
            get
            {
                return mMaxPaxAdults;
            }
            set { mMaxPaxAdults = value; }
        }

        public int MaxPaxChildren
        {
            get
            {
                return mMaxPaxChildren;
            }
            set { mMaxPaxChildren = value; }
        }

        public int MaxPaxChild1
        {
            get { return mMaxPaxChild1; }
            set { mMaxPaxChild1 = value; }
        }

        public int MaxPaxChild2
        {
            get { return mMaxPaxChild2; }
            set { mMaxPaxChild2 = value; }
        }

        public int MaxPaxChild3
        {
            get { return mMaxPaxChild3; }
            set { mMaxPaxChild3 = value; }
        }

        public string eResRate1Code
        {
            get { return meResRate1Code; }
            set { meResRate1Code = value; }
        }

        public string eResRate2Code
        {
            get { return meResRate2Code; }
            set { meResRate2Code = value; }
        }

        public string eResRate3Code
        {
            get { return meResRate3Code; }
            set { meResRate3Code = value; }
        }

        public string AgodaRate1Code
        {
            get { return mAgodaRate1Code; }
            set { mAgodaRate1Code = value; }
        }

        public string AgodaRate2Code
        {
            get { return mAgodaRate2Code; }
            set { mAgodaRate2Code = value; }
        }

        public string AgodaRate3Code
        {
            get { return mAgodaRate3Code; }
            set { mAgodaRate3Code = value; }
        }

        public string JalvaNixRate1Code
        {
            get { return mJalvaNixRate1Code; }
            set { mJalvaNixRate1Code = value; }
        }

        public string JalvaNixRate2Code
        {
            get { return mJalvaNixRate2Code; }
            set { mJalvaNixRate2Code = value; }
        }

        public string JalvaNixRate3Code
        {
            get { return mJalvaNixRate3Code; }
            set { mJalvaNixRate3Code = value; }
        }

        public string ExpediaRate1Code
        {
            get { return mExpediaRate1Code; }
            set { mExpediaRate1Code = value; }
        }

        public string ExpediaRate2Code
        {
            get { return mExpediaRate2Code; }
            set { mExpediaRate2Code = value; }
        }

        public string ExpediaRate3Code
        {
            get { return mExpediaRate3Code; }
            set { mExpediaRate3Code = value; }
        }

        public string TripAdvisorRate1Code
        {
            get { return mTripAdvisorRate1Code; }
            set { mTripAdvisorRate1Code = value; }
        }

        public string TripAdvisorRate2Code
        {
            get { return mTripAdvisorRate2Code; }
            set { mTripAdvisorRate2Code = value; }
        }

        public string TripAdvisorRate3Code
        {
            get { return mTripAdvisorRate3Code; }
            set { mTripAdvisorRate3Code = value; }
        }

        /// <summary>
        /// BookingComHotelCode is saved only together with a non-empty BookingComRoomCode, through
        /// RoomSetup in save() or in setBookingComRoomCodes.
        /// </summary>
        public string BookingComHotelCode
        {
            get { return mBookingComHotelCode; }
            set { mBookingComHotelCode = value; }
        }

        /// <summary>
        /// If ProductTypeID is set to a number that already exists in the venue and RoomTypeID is
        /// &lt;= 0, save() finds that row by the pair and updates it instead of inserting.
        /// </summary>
        public int ProductTypeID { get { return mProductTypeID; } set { mProductTypeID = value; } }

        /// <summary>
        /// The UPDATE sets VenueID from this field wherever RoomTypeID matches. Changing the venue
        /// of a loaded object and saving it therefore moves the row to the new venue.
        /// </summary>
        public int VenueID { get { return mVenueID; } set { mVenueID = value; } }

        public string ProductTypeName { get { return mProductTypeName; } set { mProductTypeName = value; } }

        public string ChildPolicy { get { return mChildPolicy; } set { mChildPolicy = value; } }

        /// <summary>
        /// Null is accepted here, because both save methods check for null before linking
        /// facilities.
        /// </summary>
        public List<RoomTypeFacility> Facilities { get { return mFacilities; } set { mFacilities = value; } }

        public List<RoomTypeBedSetup> BedSetups { get { return mBedSetups; } set { mBedSetups = value; } }

        public String VideoLink { get { return mVideoLink; } set { mVideoLink = value; } }

        public bool Smoking { get { return mSmoking; } set { mSmoking = value; } }

        public double FloorSize { get { return mFloorSize; } set { mFloorSize = value; } }

        public decimal WeekendPrice { get; set; } = 0;

        public decimal PricePerExtraPerson { get; set; } = 0;

        /// <summary>
        /// DayOfWeekMinNights is stored exactly as given, and nothing in this class parses it.
        /// </summary>
        public string DayOfWeekMinNights { get; set; } = string.Empty;

        /// <summary>
        /// linkRoomTypeToChannel() writes ChannelFullSync to SxChannelRoomTypes. load() and
        /// LoadAll() do not read it back into this object.
        /// </summary>
        public bool ChannelFullSync { get; set; } = false;

        /// <summary>
        /// The constructor runs the same reset that load() runs first, so a fresh object and one
        /// whose load found no row hold identical values.
        /// </summary>
        public SdlRoomType()
        {
            initNew();
        }

        /// <summary>
        /// These defaults mark the object as new: an id of -1 makes save() insert.
        /// </summary>
        private void initNew()
        {
            // Every id starts at -1, which all the save paths treat as not yet stored.
            mRoomTypeID = -1;
            mProductTypeID = -1;
            mVenueID = -1;
            mProductTypeName = "";
            mProductTypeDescription = "";
            mMaxPax = 0;
            mMaxPaxAdults = 0;
            mMaxPaxChildren = 0;
            mMaxPaxChild1 = 0;
            mMaxPaxChild2 = 0;
            mMaxPaxChild3 = 0;
            mAlwaysVisible = true;
            mDisplayTime = "06:00";
            // New lists are created here rather than cleared. A clone that shares the old lists is
            // therefore unaffected when this object is reset or reloaded.
            mImagesLoaded = new List<int>();
            mShowCRS = true;
            mShowWebsite = true;
            mShowIntegrator = true;
            mDisplaySequence = 0;
            mRoomCount = 0;
            mChildPolicy = "";
            mFacilities = new List<RoomTypeFacility>();
            mBedSetups = new List<RoomTypeBedSetup>();
            mVideoLink = "";
            mSmoking = false;
            mFloorSize = 0;
            // ChannelPropertyID is an auto-property without an initializer, so only this line
            // gives a new object -1 instead of 0.
            ChannelPropertyID = -1;
            IsDorm = false;
            MinNights = 1;
            DayOfWeekMinNights = string.Empty;
            MaxNights = 0;
            BookingLeadTime = 0;
            MaxDaysNotice = 0;
            TurnoverDays = 0;
            DefaultPrice = 0;
            WeekendPrice = 0;
            PricePerExtraPerson = 0;
            AllowRTBMaxNights = false;
            AllowRTBLeadTime = false;
            AllowEvents = false;
        }

        /// <summary>
        /// The object is reset first, so a failed or missing load leaves it in its new state. It
        /// returns false for ids &lt;= 0 or when no row exists.
        /// </summary>
        public bool load(int RoomTypeID)
        {
            initNew();
            if (RoomTypeID <= 0)
            {
                return false;
            }

            bool retval = false;
            SqlDataReader reader;

            // The using block disposes the connection however the method exits, including when the
            // catch rethrows.
            using (SqlConnection conn = SdlDB.newConnection())
            {
                try
                {
                    // The reads below index into this column list, so the ordinals matter. Column
                    // 20 is a live count of the type's SdRooms rows, not the stored RoomCount.
                    // Columns 24/25 and 32/33 are TOP 1 subqueries on SxRoomCodes for channels 84
                    // and 545; each gives NULL when no code row exists, and with no ORDER BY SQL
                    // Server picks among several rows.
                    SqlCommand sqlComm = new SqlCommand("SELECT RoomTypeID,ProductTypeID,VenueID,ProductTypeName,MaxPax,ProductTypeDescription,AlwaysVisible,DisplayTime,(CASE WHEN (Image1 IS NULL) THEN 0 ELSE 1 end) AS Image1Loaded,(CASE WHEN (Image2 IS NULL) THEN 0 ELSE 1 end) AS Image2Loaded,(CASE WHEN (Image3 IS NULL) THEN 0 ELSE 1 end) AS Image3Loaded,(CASE WHEN (Image4 IS NULL) THEN 0 ELSE 1 end) AS Image4Loaded,MaxPaxChild1,MaxPaxChild2,MaxPaxChild3,MaxPaxAdult,ShowCRS,ShowWebsite,ShowIntegrator,DisplaySequence,(SELECT COUNT(*) FROM SdRooms P (NOLOCK) WHERE P.ProductTypeID=SdRoomTypes.ProductTypeID AND P.VenueID = SdRoomTypes.VenueID),ChildPolicy,VideoLink,BookingComRoomTypeID," +
                        "(SELECT top 1 RoomCode FROM SxRoomCodes X WITH (NOLOCK) WHERE X.ProductTypeID=SdRoomTypes.ProductTypeID AND X.VenueID=SdRoomTypes.VenueID AND X.ChannelID=" + 84.ToString() + ")," +
                        "(SELECT top 1 HotelCode FROM SxRoomCodes X WITH (NOLOCK) WHERE X.ProductTypeID=SdRoomTypes.ProductTypeID AND X.VenueID=SdRoomTypes.VenueID AND X.ChannelID=" + 84.ToString() + "),Smoking,FloorSize,BookingComName,IsDorm,AirBNBName,AirBNBCategory," +
                        "(SELECT top 1 RoomCode FROM SxRoomCodes X WITH (NOLOCK) WHERE X.ProductTypeID=SdRoomTypes.ProductTypeID AND X.VenueID=SdRoomTypes.VenueID AND X.ChannelID=" + 545.ToString() + ")," +
                        "(SELECT top 1 HotelCode FROM SxRoomCodes X WITH (NOLOCK) WHERE X.ProductTypeID=SdRoomTypes.ProductTypeID AND X.VenueID=SdRoomTypes.VenueID AND X.ChannelID=" + 545.ToString() + "),MinNights,MaxNights,BookingLeadTime,MaxDaysNotice,TurnoverDays,DefaultPrice,AllowRTBMaxNights,AllowRTBLeadTime,AirBNBPropertyGroup,AirBNBPropertyCategory,AllowEvents,CheckInOption,CheckInInstruction,WeekendPrice, PricePerExtraPerson, DayOfWeekMinNights FROM SdRoomTypes (NOLOCK) WHERE RoomTypeID=" + RoomTypeID.ToString(), conn);
                    conn.Open();
                    reader = sqlComm.ExecuteReader();

                    if (reader.Read())
                    {
                        retval = true;
                        this.mRoomTypeID = SdlDB.SQLGetId(reader, 0);
                        this.mProductTypeID = SdlDB.SQLGetId(reader, 1);
                        this.mVenueID = SdlDB.SQLGetId(reader, 2);
                        this.mProductTypeName = (reader.IsDBNull(3)) ? "" : reader.GetString(3);
                        this.mProductTypeDescription = (reader.IsDBNull(5)) ? "" : reader.GetString(5);
                        // A NULL AlwaysVisible counts as visible, matching the default set in
                        // initNew.
                        this.mAlwaysVisible = (reader.IsDBNull(6) || reader.GetBoolean(6));
                        this.mDisplayTime = (reader.IsDBNull(7)) ? "06:00" : reader.GetString(7);
                        this.mShowCRS = reader.GetBoolean(16);
                        this.mShowWebsite = reader.GetBoolean(17);
                        this.mShowIntegrator = reader.GetBoolean(18);
                        this.mDisplaySequence = SdlDB.SQLGetId(reader, 19);
                        // Ordinal 20 is the subquery count. For example, three SdRooms rows with
                        // this type and venue give RoomCount 3, even if the stored column holds
                        // another value.
                        this.mRoomCount = (reader.IsDBNull(20)) ? 0 : reader.GetInt32(20);
                        this.mChildPolicy = (reader.IsDBNull(21)) ? "" : reader.GetString(21);
                        this.mVideoLink = (reader.IsDBNull(22)) ? "" : reader.GetString(22);
                        this.mBookingComRoomTypeID = SdlDB.SQLGetId(reader, 23);
                        this.mBookingComRoomCode = (reader.IsDBNull(24)) ? "" : reader.GetString(24);
                        this.mBookingComHotelCode = (reader.IsDBNull(25)) ? "" : reader.GetString(25);
                        this.mSmoking = reader.GetBoolean(26);
                        // FloorSize is stored as decimal and held as double, so very precise
                        // values may round.
                        this.mFloorSize = (reader.IsDBNull(27)) ? 0 : Convert.ToDouble((reader.GetDecimal(27)));
                        this.mBookingComName = (reader.IsDBNull(28)) ? "" : reader.GetString(28);
                        this.IsDorm = reader.GetBoolean(29);
                        this.AirBNBName = (reader.IsDBNull(30)) ? "" : reader.GetString(30);
                        this.AirBNBCategory = (reader.IsDBNull(31)) ? "" : reader.GetString(31);
                        this.AirBNBRoomCode = (reader.IsDBNull(32)) ? "" : reader.GetString(32);
                        this.AirBNBHotelCode = (reader.IsDBNull(33)) ? "" : reader.GetString(33);
                        // A NULL MinNights loads as 0 here, although a new object starts with 1.
                        this.MinNights = (reader.IsDBNull(34)) ? 0 : reader.GetInt32(34);
                        this.MaxNights = (reader.IsDBNull(35)) ? 0 : reader.GetInt32(35);
                        this.BookingLeadTime = (reader.IsDBNull(36)) ? 0 : reader.GetInt32(36);
                        this.MaxDaysNotice = (reader.IsDBNull(37)) ? 0 : reader.GetInt32(37);
                        this.TurnoverDays = (reader.IsDBNull(38)) ? 0 : reader.GetInt32(38);
                        // Convert.ToDecimal on the raw value accepts any numeric column type. The
                        // LoadAll methods instead call GetDecimal, which needs a decimal column.
                        this.DefaultPrice = (reader.IsDBNull(39)) ? 0 : Convert.ToDecimal(reader[39]);
                        this.AllowRTBMaxNights = reader.GetBoolean(40);
                        this.AllowRTBLeadTime = reader.GetBoolean(41);
                        this.AirBNBPropertyGroup = (reader.IsDBNull(42)) ? "" : reader.GetString(42);
                        this.AirBNBPropertyCategory = (reader.IsDBNull(43)) ? "" : reader.GetString(43);
                        this.AllowEvents = reader.GetBoolean(44);
                        this.CheckInOption = (reader.IsDBNull(45)) ? "" : reader.GetString(45);
                        this.CheckInInstruction = (reader.IsDBNull(46)) ? "" : reader.GetString(46);
                        this.WeekendPrice = (reader.IsDBNull(47)) ? 0 : Convert.ToDecimal(reader[47]);
                        this.PricePerExtraPerson = (reader.IsDBNull(48)) ? 0 : Convert.ToDecimal(reader[48]);
                        this.DayOfWeekMinNights = (reader.IsDBNull(49)) ? "" : reader.GetString(49);

                    }
                    // The reader is closed before the connection. If a column read inside the if
                    // block throws, these lines are skipped and the catch takes over.
                    reader.Close();
                    conn.Close();
                }
                catch (Exception ex)
                {
                    // The venue logged here is whatever the object held when the failure happened.
                    // If the query itself failed, it is -1 because initNew reset it. If a later
                    // column read threw, it is the venue already read at ordinal 2.
                    conn.Close();
                    SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                    // The wrapping exception names the requested id and keeps the database error
                    // as InnerException.
                    throw new Exception("SdlRoomType : Error in RoomTypes table, could not load RoomType (" + RoomTypeID.ToString() + ")'s details...", ex);
                }
            }

            return retval;
        }

        /// <summary>
        /// Invalid ids count as success with nothing removed. Every code row of the type for that
        /// property is deleted, across all channels.
        /// </summary>
        public static bool RemoveRoomTypeFromProperty(int pChannelPropertyID, int pProductTypeID, out string pMessage)
        {
            // pMessage is cleared first, so every normal return hands back an empty message.
            pMessage = string.Empty;

            if (pChannelPropertyID <= 0 || pProductTypeID <= 0)
            {
                return true;
            }

            try
            {
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    try
                    {
                        conn.Open();

                        // There is no VenueID condition, so the property id and type number alone
                        // select the rows.
                        string qry = "DELETE FROM SXRoomCodes WHERE ProductTypeID=" + pProductTypeID.ToString() + " AND ChannelPropertyID=" + pChannelPropertyID.ToString() + ";";

                        using (SqlCommand sqlComm = new SqlCommand(qry, conn))
                        {
                            // The count of deleted rows is not checked. Removing a type that has
                            // no code rows still returns true.
                            sqlComm.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // pMessage is set, but the exception is still rethrown, so callers never see
                // false.
                pMessage = ex.Message;
                // The log gets venue -1 because this method receives no venue id.
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlRoom Types : Error in Room Types table, could not romove Room Type (" + pProductTypeID.ToString() + ") from channel property (" + pChannelPropertyID.ToString() + ")...", ex);
            }
        }

        /// <summary>
        /// This is a shallow copy. The lists (images, facilities, bed setups) are shared with the
        /// original, so changing their contents affects both objects.
        /// </summary>
        public SdlRoomType Clone()
        {
            // Reassigning a string, a number or a whole list on the copy leaves the original
            // unchanged. Only changes made inside a list the two objects share reach both.
            SdlRoomType roomType = (SdlRoomType)this.MemberwiseClone();
            return roomType;
        }

        /// <summary>
        /// This returns -1 when no room type has this object's (ProductTypeID, VenueID).
        /// </summary>
        private int getRoomTypeID()
        {
            // -1 also serves as the not-found result, which makes the calling save method insert.
            int retval = -1;
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                conn.Open();
                // This lookup uses no NOLOCK, unlike load(). If several rows share the pair, the
                // first row returned supplies the id.
                SqlCommand sqlComm = new SqlCommand("SELECT RoomTypeID FROM SdRoomTypes WHERE ProductTypeID=" +
                    mProductTypeID.ToString() + " AND VenueID=" + mVenueID.ToString(), conn);
                reader = sqlComm.ExecuteReader();
                if (reader.Read())
                {
                    retval = SdlDB.SQLGetId(reader, 0);
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                // The message uses mRoomTypeID, which is still <= 0 when save() calls this method,
                // so it shows that value rather than a real id.
                conn.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom Types : Error in Room Types table, could not load Room Type (" + mRoomTypeID.ToString() + ")'s details...", ex);
            }
            return retval;
        }

        /// <summary>
        /// It returns false without saving when no venue is set. Channel links are written only
        /// when pChannelID &gt; 0.
        /// </summary>
        public bool save(int pChannelID = -1, int pChannelPropertyID = -1)
        {
            // retval stays false on every path that does not complete the room type write.
            bool retval = false;
            string qry;
            SqlCommand sqlComm;
            SqlConnection conn = SdlDB.newConnection();
            bool newRecord = false;
            // The venue check runs before the try, so this early false is neither logged nor
            // thrown.
            if (mVenueID <= 0)
            {
                return false;
            }
            try
            {
                // A ProductTypeID <= 0 marks a new type. Its number comes from the SdRoomTypes
                // sequence before the row lookup, so the lookup by pair finds nothing and an
                // INSERT follows. The exception is an object whose RoomTypeID still points at an
                // existing row: that row is updated with the new number.
                if (mProductTypeID <= 0)
                {
                    mProductTypeID = SdlDB.getNextValue(conn, "ProductTypeID", "SdRoomTypes", mVenueID);
                }
                if (mProductTypeID < 0)
                {
                    throw new Exception("SdlRoom Type : Error: Room  Types Sequence returned -1 for ProductTypeID");
                }
                // With no RoomTypeID, an existing row is looked up by (ProductTypeID, VenueID).
                // With a given RoomTypeID that no longer exists, it is reset to -1, which turns
                // the save into an INSERT.
                if (mRoomTypeID <= 0)
                {
                    mRoomTypeID = getRoomTypeID();
                }
                else
                {
                    // countRows gets its own connection, so this existence check is a separate
                    // round trip from the write below.
                    if (SdlDB.countRows("SdRoomTypes",
                        " WHERE RoomTypeID=" + mRoomTypeID.ToString(), SdlDB.newConnection()) <= 0)
                    {
                        mRoomTypeID = -1;
                    }
                }

                // This is captured before the write, so the Booking.com room code is saved only
                // when one was set on this object.
                bool saveRoomCode = (!string.IsNullOrEmpty(mBookingComRoomCode));

                if (mRoomTypeID <= 0)
                {
                    newRecord = true;
                    // RoomCount is not taken from this object. It is recomputed in SQL from
                    // SdRooms, so the stored count always matches the rooms actually linked.
                    qry = "INSERT INTO SdRoomTypes (VenueID,ProductTypeName,ProductTypeDescription,AlwaysVisible,DisplayTime,ShowCRS,ShowWebsite,ShowIntegrator,ProductTypeID,DisplaySequence,RoomCount,ChildPolicy,VideoLink,BookingComRoomTypeID,Smoking,FloorSize,BookingComName,IsDorm,AirBNBName,AirBNBCategory,MinNights,MaxNights,BookingLeadTime,MaxDaysNotice,TurnoverDays,DefaultPrice,AllowRTBMaxNights,AllowRTBLeadTime,AirBNBPropertyGroup,AirBNBPropertyCategory,AllowEvents,CheckInOption,CheckInInstruction,WeekendPrice,PricePerExtraPerson,DayOfWeekMinNights ) OUTPUT inserted.RoomTypeID VALUES (@VenueID,@ProductTypeName,@ProductTypeDescription,@AlwaysVisible,@DisplayTime,@ShowCRS,@ShowWebsite,@ShowIntegrator,@ProductTypeID,@DisplaySequence,(SELECT COUNT(*) FROM SdRooms P WHERE P.ProductTypeID=@ProductTypeID AND P.VenueID = @VenueID),@ChildPolicy,@VideoLink,@BookingComRoomTypeID,@Smoking,@FloorSize,@BookingComName,@IsDorm,@AirBNBName,@AirBNBCategory,@MinNights,@MaxNights,@BookingLeadTime,@MaxDaysNotice,@TurnoverDays,@DefaultPrice,@AllowRTBMaxNights,@AllowRTBLeadTime,@AirBNBPropertyGroup,@AirBNBPropertyCategory,@AllowEvents,@CheckInOption,@CheckInInstruction,@WeekendPrice,@PricePerExtraPerson,@DayOfWeekMinNights)";
                }
                else
                {
                    qry = "UPDATE SdRoomTypes SET VenueID=@VenueID,ProductTypeName=@ProductTypeName,ProductTypeDescription=@ProductTypeDescription,AlwaysVisible=@AlwaysVisible,DisplayTime=@DisplayTime,ShowCRS=@ShowCRS,ShowWebsite=@ShowWebsite,ShowIntegrator=@ShowIntegrator,ProductTypeID=@ProductTypeID,DisplaySequence=@DisplaySequence,RoomCount=(SELECT COUNT(*) FROM SdRooms P WHERE P.ProductTypeID=SdRoomTypes.ProductTypeID AND P.VenueID = @VenueID),ChildPolicy=@ChildPolicy,VideoLink=@VideoLink,BookingComRoomTypeID=@BookingComRoomTypeID,Smoking=@Smoking,FloorSize=@FloorSize,BookingComName=@BookingComName,IsDorm=@IsDorm,AirBNBName=@AirBNBName,AirBNBCategory=@AirBNBCategory,MinNights=@MinNights,MaxNights=@MaxNights,BookingLeadTime=@BookingLeadTime,MaxDaysNotice=@MaxDaysNotice,TurnoverDays=@TurnoverDays,DefaultPrice=@DefaultPrice,AllowRTBMaxNights=@AllowRTBMaxNights,AllowRTBLeadTime=@AllowRTBLeadTime,AirBNBPropertyGroup=@AirBNBPropertyGroup,AirBNBPropertyCategory=@AirBNBPropertyCategory,AllowEvents=@AllowEvents,CheckInOption=@CheckInOption,CheckInInstruction=@CheckInInstruction,WeekendPrice=@WeekendPrice,PricePerExtraPerson=@PricePerExtraPerson,DayOfWeekMinNights=@DayOfWeekMinNights WHERE RoomTypeID=@RoomTypeID";
                }

                // getNextValue received this connection before it was opened here, and the room
                // type write runs on it.
                conn.Open();

                sqlComm = new SqlCommand(qry, conn);
                // Both statements share this parameter set. @RoomTypeID is bound for the INSERT
                // too, although the INSERT text does not use it, and SQL Server accepts unused
                // parameters.
                sqlComm.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                // ProductTypeName is the only text in this method passed false to setStringPar.
                // All the others pass true.
                sqlComm.Parameters.Add("@ProductTypeName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mProductTypeName, false);
                sqlComm.Parameters.Add("@ProductTypeDescription", SqlDbType.VarChar).Value = SdlDB.setStringPar(mProductTypeDescription, true);
                sqlComm.Parameters.Add("@AlwaysVisible", SqlDbType.Bit).Value = mAlwaysVisible;
                sqlComm.Parameters.Add("@DisplayTime", SqlDbType.VarChar).Value = SdlDB.setStringPar(mDisplayTime, true);
                sqlComm.Parameters.Add("@ShowCRS", SqlDbType.Bit).Value = mShowCRS;
                sqlComm.Parameters.Add("@ShowWebsite", SqlDbType.Bit).Value = mShowWebsite;
                sqlComm.Parameters.Add("@ShowIntegrator", SqlDbType.Bit).Value = mShowIntegrator;
                sqlComm.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductTypeID);
                sqlComm.Parameters.Add("@DisplaySequence", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mDisplaySequence);
                sqlComm.Parameters.Add("@ChildPolicy", SqlDbType.VarChar).Value = SdlDB.setStringPar(mChildPolicy, true);
                sqlComm.Parameters.Add("@VideoLink", SqlDbType.VarChar).Value = SdlDB.setStringPar(mVideoLink, true);
                sqlComm.Parameters.Add("@BookingComRoomTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mBookingComRoomTypeID);
                sqlComm.Parameters.Add("@RoomTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRoomTypeID);
                sqlComm.Parameters.Add("@Smoking", SqlDbType.Bit).Value = mSmoking;
                sqlComm.Parameters.Add("@FloorSize", SqlDbType.Decimal).Value = mFloorSize;
                sqlComm.Parameters.Add("@BookingComName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mBookingComName, true);
                sqlComm.Parameters.Add("@IsDorm", SqlDbType.Bit).Value = this.IsDorm;
                sqlComm.Parameters.Add("@AirBNBName", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.AirBNBName, true);
                sqlComm.Parameters.Add("@AirBNBCategory", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.AirBNBCategory, true);
                sqlComm.Parameters.Add("@MinNights", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.MinNights);
                sqlComm.Parameters.Add("@MaxNights", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.MaxNights);
                sqlComm.Parameters.Add("@BookingLeadTime", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.BookingLeadTime);
                sqlComm.Parameters.Add("@MaxDaysNotice", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.MaxDaysNotice);
                sqlComm.Parameters.Add("@TurnoverDays", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.TurnoverDays);
                sqlComm.Parameters.Add("@DefaultPrice", SqlDbType.Decimal).Value = this.DefaultPrice;
                sqlComm.Parameters.Add("@AllowRTBMaxNights", SqlDbType.Int).Value = this.AllowRTBMaxNights;
                sqlComm.Parameters.Add("@AllowRTBLeadTime", SqlDbType.Int).Value = this.AllowRTBLeadTime;
                sqlComm.Parameters.Add("@AirBNBPropertyGroup", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.AirBNBPropertyGroup, true);
                sqlComm.Parameters.Add("@AirBNBPropertyCategory", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.AirBNBPropertyCategory, true);
                sqlComm.Parameters.Add("@AllowEvents", SqlDbType.Bit).Value = this.AllowEvents;
                sqlComm.Parameters.Add("@CheckInOption", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.CheckInOption, true);
                sqlComm.Parameters.Add("@CheckInInstruction", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.CheckInInstruction, true);
                sqlComm.Parameters.Add("@WeekendPrice", SqlDbType.Decimal).Value = this.WeekendPrice;
                sqlComm.Parameters.Add("@PricePerExtraPerson", SqlDbType.Decimal).Value = this.PricePerExtraPerson;
                sqlComm.Parameters.Add("@DayOfWeekMinNights", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.DayOfWeekMinNights, true);

                if (newRecord)
                {
                    // The OUTPUT clause returns the new identity, which becomes this object's
                    // RoomTypeID. The facility links below need it.
                    this.mRoomTypeID = (int)sqlComm.ExecuteScalar();
                    // The cast needs the OUTPUT column to come back as an int. A NULL or another
                    // type throws here and is wrapped by the catch below.
                    retval = (this.mRoomTypeID > 0);
                }
                else
                {
                    // An UPDATE that changes no row gives false, and none of the dependent writes
                    // below run.
                    retval = (sqlComm.ExecuteNonQuery() > 0);
                }
                conn.Close();

                // The dependent rows are written only after the main row succeeded. They run on
                // their own connections and outside any transaction with the room type row.
                if (retval)
                {
                    if (saveRoomCode)
                    {
                        // The room code goes through RoomSetup with the Booking.com channel id
                        // from SdlDB.ChannelID. It carries this object's hotel code, type number,
                        // name and venue.
                        RoomSetup roomSetup = new RoomSetup();
                        roomSetup.ChannelID = (int)SdlDB.ChannelID.BookingCom;
                        roomSetup.HotelCode = this.BookingComHotelCode;
                        roomSetup.ProductTypeID = this.ProductTypeID;
                        roomSetup.ProductTypeName = this.ProductTypeName;
                        roomSetup.RoomCode = this.BookingComRoomCode;
                        roomSetup.VenueID = this.VenueID;

                        // The result of saveRoomSetupProduct is not used. retval reflects the room
                        // type row only.
                        RoomSetup.saveRoomSetupProduct(roomSetup);
                    }

                    // An empty facility list leaves the existing facility links untouched rather
                    // than clearing them.
                    if (mFacilities != null && mFacilities.Count > 0)
                    {
                        linkFacilitiesToRoomType(pChannelID, pChannelPropertyID);
                    }

                    // This records the max pax values and the sync flag for the channel. It does
                    // nothing when pChannelID <= 0.
                    linkRoomTypeToChannel(pChannelID, pChannelPropertyID);
                }
            }
            catch (Exception ex)
            {
                // Any failure ends here, including one in the dependent writes after the main row
                // was stored. In that case the room type row stays written while the method
                // throws.
                conn.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdRoomType, ID " + mProductTypeID.ToString(), ex);
            }
            return retval;
        }

        /// <summary>
        /// This is a reduced save for data arriving from a channel. Only names, channel-side fields
        /// and the room count are written, so pricing, stay rules and display settings in
        /// SdRoomTypes are preserved.
        /// </summary>
        public bool updateRoomTypeFromChannel(int pChannelID, int pChannelPropertyID)
        {
            bool retval = false;
            string qry;
            SqlCommand sqlComm;
            SqlConnection conn = SdlDB.newConnection();
            bool newRecord = false;
            if (mVenueID <= 0)
            {
                return false;
            }
            try
            {
                // The type number and row lookup follow the same rules as in save().
                if (mProductTypeID <= 0)
                {
                    mProductTypeID = SdlDB.getNextValue(conn, "ProductTypeID", "SdRoomTypes", mVenueID);
                }
                if (mProductTypeID < 0)
                {
                    throw new Exception("SdlRoom Type : Error: Room  Types Sequence returned -1 for ProductTypeID");
                }

                if (mRoomTypeID <= 0)
                {
                    mRoomTypeID = getRoomTypeID();
                }
                else
                {
                    if (SdlDB.countRows("SdRoomTypes",
                        " WHERE RoomTypeID=" + mRoomTypeID.ToString(), SdlDB.newConnection()) <= 0)
                    {
                        mRoomTypeID = -1;
                    }
                }

                if (mRoomTypeID <= 0)
                {
                    newRecord = true;
                    // Only the listed columns are given. Every other column of a new row takes its
                    // table default, so pricing, stay rules and the Show flags start from the
                    // database defaults rather than from this object.
                    qry = "INSERT INTO SdRoomTypes (VenueID,ProductTypeID,ProductTypeName,RoomCount,BookingComRoomTypeID,BookingComName,IsDorm,AirBNBName,AirBNBCategory,AirBNBPropertyGroup,AirBNBPropertyCategory,CheckInOption,CheckInInstruction ) OUTPUT inserted.RoomTypeID VALUES (@VenueID,@ProductTypeID,@ProductTypeName,(SELECT COUNT(*) FROM SdRooms P WHERE P.ProductTypeID=@ProductTypeID AND P.VenueID = @VenueID),@BookingComRoomTypeID,@BookingComName,@IsDorm,@AirBNBName,@AirBNBCategory,@AirBNBPropertyGroup,@AirBNBPropertyCategory,@CheckInOption,@CheckInInstruction)";
                }
                else
                {
                    qry = "UPDATE SdRoomTypes SET VenueID=@VenueID,ProductTypeID=@ProductTypeID,ProductTypeName=@ProductTypeName,RoomCount=(SELECT COUNT(*) FROM SdRooms P WHERE P.ProductTypeID=SdRoomTypes.ProductTypeID AND P.VenueID = @VenueID),BookingComRoomTypeID=@BookingComRoomTypeID,BookingComName=@BookingComName,IsDorm=@IsDorm,AirBNBName=@AirBNBName,AirBNBCategory=@AirBNBCategory,AirBNBPropertyGroup=@AirBNBPropertyGroup,AirBNBPropertyCategory=@AirBNBPropertyCategory,CheckInOption=@CheckInOption,CheckInInstruction=@CheckInInstruction WHERE RoomTypeID=@RoomTypeID";
                }

                conn.Open();

                sqlComm = new SqlCommand(qry, conn);
                sqlComm.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                sqlComm.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductTypeID);
                // Every text in this method is passed false to setStringPar, whereas save() passes
                // true for most of the same fields.
                sqlComm.Parameters.Add("@ProductTypeName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mProductTypeName, false);
                sqlComm.Parameters.Add("@BookingComRoomTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mBookingComRoomTypeID);
                sqlComm.Parameters.Add("@RoomTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRoomTypeID);
                sqlComm.Parameters.Add("@BookingComName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mBookingComName, false);
                sqlComm.Parameters.Add("@IsDorm", SqlDbType.Bit).Value = this.IsDorm;
                sqlComm.Parameters.Add("@AirBNBName", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.AirBNBName, false);
                sqlComm.Parameters.Add("@AirBNBCategory", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.AirBNBCategory, false);
                sqlComm.Parameters.Add("@AirBNBPropertyGroup", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.AirBNBPropertyGroup, false);
                sqlComm.Parameters.Add("@AirBNBPropertyCategory", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.AirBNBPropertyCategory, false);
                sqlComm.Parameters.Add("@CheckInOption", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.CheckInOption, false);
                sqlComm.Parameters.Add("@CheckInInstruction", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.CheckInInstruction, false);

                if (newRecord)
                {
                    // The new identity is captured from the OUTPUT clause, as in save().
                    this.mRoomTypeID = (int)sqlComm.ExecuteScalar();
                    retval = (this.mRoomTypeID > 0);
                }
                else
                {
                    retval = (sqlComm.ExecuteNonQuery() > 0);
                }
                conn.Close();

                // Unlike save(), no Booking.com room code is written here. Also, the channel link
                // below runs even when the room type write reported no rows.
                if (retval && mFacilities != null && mFacilities.Count > 0)
                {
                    linkFacilitiesToRoomType(pChannelID, pChannelPropertyID);
                }

                linkRoomTypeToChannel(pChannelID, pChannelPropertyID);
            }
            catch (Exception ex)
            {
                // As in save(), a failure after the main write leaves the room type row stored.
                conn.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdRoomType, ID " + mProductTypeID.ToString(), ex);
            }
            return retval;
        }

        /// <summary>
        /// This recounts the rooms of every room type of the venue from SdRooms.
        /// </summary>
        public static bool UpdateRoomTypesCount(int pVenueID)
        {
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                // The venue check sits inside the try, after the connection object is created, so
                // this early false returns without running the statement.
                if (pVenueID <= 0)
                {
                    return false;
                }
                // One statement updates every type of the venue, and each row's count comes from
                // its own ProductTypeID through the correlated subquery. For example, three
                // SdRooms rows with ProductTypeID 2 set RoomCount to 3 on type 2, and a type with
                // no rooms gets 0.
                string qry = "UPDATE SdRoomTypes SET RoomCount=(SELECT COUNT(*) FROM SdRooms P WHERE P.ProductTypeID=SdRoomTypes.ProductTypeID AND P.VenueID = @VenueID) WHERE VenueID=@VenueID";
                conn.Open();
                SqlCommand sqlComm = new SqlCommand(qry, conn);
                sqlComm.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                sqlComm.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlRoom ID", ex);
            }
            // Returns true even when the venue has no room types and nothing was updated.
            return true;
        }

        /// <summary>
        /// This deletes only the room type row, not its channel, facility or code rows.
        /// </summary>
        public static bool Delete(int pRoomTypeID)
        {
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                if (pRoomTypeID <= 0)
                {
                    return false;
                }
                string qry = "DELETE FROM SdRoomTypes WHERE RoomTypeID = " + pRoomTypeID.ToString();
                conn.Open();
                SqlCommand sqlComm = new SqlCommand(qry, conn);
                sqlComm.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Error deleting Roomtype \n", ex);
            }
            // Returns true whether or not a row existed.
            return true;
        }

        /// <summary>
        /// Deletes the room type row of one (ProductTypeID, VenueID) pair. It returns true once the
        /// statement ran, whether or not a row matched, and ids &lt;= 0 give false without a query.
        /// Like the RoomTypeID overload, it leaves in place the rows of other tables that refer to
        /// the type.
        /// </summary>
        public static bool Delete(int pProdTypeID, int pVenueID)
        {
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                if (pProdTypeID <= 0 || pVenueID <= 0)
                {
                    return false;
                }
                string qry = "DELETE FROM SdRoomTypes WHERE ProductTypeID = " + pProdTypeID.ToString() +
                    " AND VenueID = " + pVenueID.ToString();
                conn.Open();
                SqlCommand sqlComm = new SqlCommand(qry, conn);
                sqlComm.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error deleting Roomtype \n", ex);
            }
            return true;
        }

        /// <summary>
        /// This removes every room type of the venue. Ids &lt;= 0 are refused.
        /// </summary>
        public static bool deleteAll(int pVenueID)
        {
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                if (pVenueID <= 0)
                {
                    return false;
                }
                // Removes only SdRoomTypes rows. The venue's rooms, codes, channel rows and links
                // remain.
                string qry = "DELETE FROM SdRoomTypes WHERE VenueID = " +
                    pVenueID.ToString();
                conn.Open();
                SqlCommand sqlComm = new SqlCommand(qry, conn);
                sqlComm.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error deleting SdRoomTypes \n", ex);
            }
            return true;
        }

        /// <summary>
        /// Loads every room type of a venue, optionally narrowed to one name and to the types that
        /// have rooms mapped to a channel. Each row triggers a facility query. After the reader
        /// closes, each type gets a bed setup query and one channel query serves the overlay, so
        /// with a channel a venue of n types costs about 2n + 2 queries. pCheckOldData enables the
        /// venue-wide retry when the channel filter finds nothing.
        /// </summary>
        public static SdlRoomType[] LoadAll(int pVenueID, int pChannelID, string pRoomType = "", bool pCheckOldData = true)
        {
            SdlRoomType roomType = null;
            List<SdlRoomType> retval = new List<SdlRoomType>();
            SqlDataReader reader;

            // Column 20 counts the type's rooms that are mapped to the channel, or all its rooms
            // when the venue has no SxChannelRooms row for that channel id. For example, a type
            // with 5 rooms of which 2 are mapped gives 2, and if nothing in the venue is mapped to
            // the channel it gives 5. Column 29 is a channel property found by TOP 1 for the type,
            // or NULL when pChannelID <= 0.
            string qry = "SELECT RoomTypeID,ProductTypeID,VenueID,ProductTypeName,MaxPax,ProductTypeDescription," +
           "AlwaysVisible,DisplayTime,(CASE WHEN (Image1 IS NULL) THEN 0 ELSE 1 end) AS Image1Loaded," +
           "(CASE WHEN (Image2 IS NULL) THEN 0 ELSE 1 end) AS Image2Loaded," +
           "(CASE WHEN (Image3 IS NULL) THEN 0 ELSE 1 end) AS Image3Loaded," +
           "(CASE WHEN (Image4 IS NULL) THEN 0 ELSE 1 end) AS Image4Loaded," +
           "MaxPaxChild1,MaxPaxChild2,MaxPaxChild3,MaxPaxAdult,ShowCRS,ShowWebsite,ShowIntegrator,DisplaySequence," +
           "(SELECT COUNT(*) FROM SdRooms P (NOLOCK) WHERE P.ProductTypeID=SdRoomTypes.ProductTypeID AND P.VenueID = SdRoomTypes.VenueID" +
           " AND (ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ")" +
           " OR ((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=SdRoomTypes.VenueID AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ") = 0))),ChildPolicy,VideoLink,BookingComRoomTypeID," +
           "(SELECT top 1 RoomCode FROM SxRoomCodes X WITH (NOLOCK) WHERE X.ProductTypeID=SdRoomTypes.ProductTypeID AND X.VenueID=SdRoomTypes.VenueID AND X.ChannelID=" + 84.ToString() + ")," +
           "(SELECT top 1 HotelCode FROM SxRoomCodes X WITH (NOLOCK) WHERE X.ProductTypeID=SdRoomTypes.ProductTypeID AND X.VenueID=SdRoomTypes.VenueID AND X.ChannelID=" + 84.ToString() + "),Smoking,FloorSize,BookingComName" +
           (pChannelID > 0 ? ",(SELECT TOP 1 X.ChannelPropertyID FROM SXChannelRooms X WITH (NOLOCK) WHERE X.VenueID=SdRoomTypes.VenueID AND X.ChannelID=" + pChannelID.ToString() + " AND X.ProductID IN (SELECT SdRooms.ProductID FROM SdRooms WITH (NOLOCK) WHERE SdRooms.VenueID=SdRoomTypes.VenueID AND SdRooms.ProductTypeID=SdRoomTypes.ProductTypeID))" : ",NULL") +
           ",IsDorm,AirBNBName,AirBNBCategory,(SELECT top 1 RoomCode FROM SxRoomCodes X WITH (NOLOCK) WHERE X.ProductTypeID=SdRoomTypes.ProductTypeID AND X.VenueID=SdRoomTypes.VenueID AND X.ChannelID=" + 545.ToString() + "),(SELECT top 1 HotelCode FROM SxRoomCodes X WITH (NOLOCK) WHERE X.ProductTypeID=SdRoomTypes.ProductTypeID AND X.VenueID=SdRoomTypes.VenueID AND X.ChannelID=" + 545.ToString() + "),MinNights,MaxNights,BookingLeadTime,MaxDaysNotice," +
           "TurnoverDays,DefaultPrice,AllowRTBMaxNights,AllowRTBLeadTime,AirBNBPropertyGroup,AirBNBPropertyCategory,AllowEvents,CheckInOption,CheckInInstruction,WeekendPrice,PricePerExtraPerson,DayOfWeekMinNights FROM SdRoomTypes (NOLOCK) WHERE VenueID=" + pVenueID.ToString();

            // The name match ignores case because both sides are lower-cased.
            if (!string.IsNullOrEmpty(pRoomType))
            {
                qry = qry + " AND LOWER(ProductTypeName) = @RoomType";
            }

            // Only room types that have at least one room linked to this channel in SxChannelRooms
            // are kept. If pChannelID <= 0, every room type of the venue is returned.
            if (pChannelID > 0)
            {
                qry = qry + " AND ProductTypeID IN (SELECT ProductTypeID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID.ToString() + " AND SdRooms.ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + "))";
            }

            qry = qry + " ORDER BY DisplaySequence, ProductTypeID";

            SqlConnection conn = SdlDB.newConnection();
            try
            {
                conn.Open();
                SqlCommand sqlComm = new SqlCommand(qry, conn);
                // A timeout of 0 means no limit. The nested channel subqueries can be slow for
                // large venues.
                sqlComm.CommandTimeout = 0;
                if (!string.IsNullOrEmpty(pRoomType))
                {
                    sqlComm.Parameters.Add("@RoomType", SqlDbType.VarChar).Value = pRoomType.ToLower();
                }
                reader = sqlComm.ExecuteReader();

                while (reader.Read())
                {

                    // Each row starts from a fresh object. Fields this loop does not set, such as
                    // the max pax values, keep initNew's defaults until the channel overlay below.
                    roomType = new SdlRoomType();
                    roomType.RoomTypeID = SdlDB.SQLGetId(reader, 0);
                    roomType.ProductTypeID = SdlDB.SQLGetId(reader, 1);
                    roomType.VenueID = SdlDB.SQLGetId(reader, 2);
                    roomType.ProductTypeName = (reader.IsDBNull(3)) ? "" : reader.GetString(3);
                    roomType.ProductTypeDescription = (reader.IsDBNull(5)) ? "" : reader.GetString(5);
                    roomType.AlwaysVisible = (reader.IsDBNull(6) || reader.GetBoolean(6));
                    roomType.DisplayTime = (reader.IsDBNull(7)) ? "06:00" : reader.GetString(7);
                    roomType.ShowCRS = reader.GetBoolean(16);
                    roomType.ShowWebsite = reader.GetBoolean(17);
                    roomType.ShowIntegrator = reader.GetBoolean(18);
                    // Here a NULL DisplaySequence becomes 0 explicitly, while load() passes the
                    // column through SQLGetId.
                    roomType.DisplaySequence = (reader.IsDBNull(19)) ? 0 : reader.GetInt32(19);
                    roomType.RoomCount = (reader.IsDBNull(20)) ? 0 : reader.GetInt32(20);
                    roomType.ChildPolicy = (reader.IsDBNull(21)) ? "" : reader.GetString(21);
                    roomType.VideoLink = (reader.IsDBNull(22)) ? "" : reader.GetString(22);
                    roomType.BookingComRoomTypeID = SdlDB.SQLGetId(reader, 23);
                    // Columns 24 and 25 hold the channel 84 room and hotel codes, as in load().
                    roomType.BookingComRoomCode = (reader.IsDBNull(24)) ? "" : reader.GetString(24);
                    roomType.BookingComHotelCode = (reader.IsDBNull(25)) ? "" : reader.GetString(25);
                    roomType.Smoking = reader.GetBoolean(26);
                    roomType.FloorSize = (reader.IsDBNull(27)) ? 0 : Convert.ToDouble(reader[27]);
                    roomType.BookingComName = (reader.IsDBNull(28)) ? "" : reader.GetString(28);
                    // ChannelPropertyID must be read before the facilities are loaded, because it
                    // narrows the facility query to that property.
                    roomType.ChannelPropertyID = SdlDB.SQLGetId(reader, 29);

                    if (roomType.RoomTypeID > 0)
                    {
                        // Get facilities
                        roomType.Facilities = getRoomTypeFacilities(roomType.RoomTypeID, pChannelID, roomType.ChannelPropertyID);
                    }

                    // From here the ordinals are shifted by one compared with load(), because
                    // column 29 is the channel property. Keep these indexes in step with the
                    // SELECT list.
                    roomType.IsDorm = reader.GetBoolean(30);
                    roomType.AirBNBName = (reader.IsDBNull(31)) ? "" : reader.GetString(31);
                    roomType.AirBNBCategory = (reader.IsDBNull(32)) ? "" : reader.GetString(32);
                    roomType.AirBNBRoomCode = (reader.IsDBNull(33)) ? "" : reader.GetString(33);
                    roomType.AirBNBHotelCode = (reader.IsDBNull(34)) ? "" : reader.GetString(34);
                    // From MinNights on, integers go through SdlDB.SQLGetId where load() uses
                    // explicit IsDBNull checks. A NULL column therefore becomes whatever SQLGetId
                    // returns, not necessarily load()'s 0.
                    roomType.MinNights = SdlDB.SQLGetId(reader, 35);
                    roomType.MaxNights = SdlDB.SQLGetId(reader, 36);
                    roomType.BookingLeadTime = SdlDB.SQLGetId(reader, 37);
                    roomType.MaxDaysNotice = SdlDB.SQLGetId(reader, 38);
                    roomType.TurnoverDays = SdlDB.SQLGetId(reader, 39);
                    // GetDecimal needs a decimal column here, whereas load() converts the raw
                    // value.
                    roomType.DefaultPrice = (reader.IsDBNull(40)) ? 0 : reader.GetDecimal(40);
                    roomType.AllowRTBMaxNights = reader.GetBoolean(41);
                    roomType.AllowRTBLeadTime = reader.GetBoolean(42);
                    roomType.AirBNBPropertyGroup = (reader.IsDBNull(43)) ? "" : reader.GetString(43);
                    roomType.AirBNBPropertyCategory = (reader.IsDBNull(44)) ? "" : reader.GetString(44);
                    roomType.AllowEvents = reader.GetBoolean(45);
                    roomType.CheckInOption = (reader.IsDBNull(46)) ? "" : reader.GetString(46);
                    roomType.CheckInInstruction = (reader.IsDBNull(47)) ? "" : reader.GetString(47);
                    roomType.WeekendPrice = (reader.IsDBNull(48)) ? 0 : reader.GetDecimal(48);
                    roomType.PricePerExtraPerson = (reader.IsDBNull(49)) ? 0 : reader.GetDecimal(49);
                    roomType.DayOfWeekMinNights = (reader.IsDBNull(50)) ? "" : reader.GetString(50);

                    retval.Add(roomType);
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                // The connection is closed and the error is logged with the requested venue before
                // being wrapped.
                conn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load Rooms...", ex);
            }

            // When a channel-filtered load returns nothing, integrator channels get an empty
            // array, while any other channel falls back to the venue-wide load with pChannelID =
            // -1. The recursive call passes pCheckOldData as true again, but with -1 this branch
            // cannot be re-entered, so it recurses at most once.
            if (pCheckOldData && retval.Count <= 0 && pChannelID > 0)
            {
                // There were no records for this integrator
                if (isIntegratorChannel(pChannelID))
                {
                    // Integrator and got nothing so return nothing
                    return new List<SdlRoomType>().ToArray();
                }

                // Do old query
                return LoadAll(pVenueID, -1, pRoomType);
            }

            try
            {
                // Channel-specific limits and images replace the venue defaults. The first
                // SxChannelRoomTypes row with a matching ProductTypeID wins, and if there is no
                // match the values read from SdRoomTypes are kept.
                if (retval != null && retval.Count > 0)
                {
                    // Override channel specific data - max pax and images loaded
                    List<ChannelRoomType> channelTypes = null;

                    if (pChannelID > 0)
                    {
                        // Without a channel, channelTypes stays null. The overlay is then skipped
                        // and only the bed setups are loaded.
                        channelTypes = SdlRoomType.GetChannelRoomTypes(pVenueID, pChannelID);
                    }

                    for (int i = 0; i < retval.Count; i++)
                    {
                        // Bed setups are fetched per room type using the ChannelPropertyID
                        // resolved above. A value <= 0 drops the property filter, so setups of
                        // every property for that type are returned.
                        retval[i].BedSetups = SdlRoomType.GetRoomTypeBedSetups(retval[i].VenueID, retval[i].ChannelPropertyID, retval[i].ProductTypeID);

                        // Overide channel specific data - max pax and images loaded
                        if (!SdlDB.ListIsNullOrEmpty(channelTypes))
                        {
                            for (int j = 0; j < channelTypes.Count; j++)
                            {
                                if (channelTypes[j].ProductTypeID == retval[i].ProductTypeID)
                                {
                                    // Channel values replace the venue values even when they are
                                    // 0, so a channel row with no limits set yields zeros.
                                    retval[i].MaxPax = channelTypes[j].MaxPax;
                                    retval[i].MaxPaxAdults = channelTypes[j].MaxPaxAdult;
                                    retval[i].MaxPaxChildren = channelTypes[j].MaxPaxChildren;
                                    retval[i].MaxPaxChild1 = channelTypes[j].MaxPaxChild1;
                                    retval[i].MaxPaxChild2 = channelTypes[j].MaxPaxChild2;
                                    retval[i].MaxPaxChild3 = channelTypes[j].MaxPaxChild3;
                                    retval[i].ImagesLoaded = channelTypes[j].ImagesLoaded;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while loading bed setups or channel types discards the whole result,
                // even though the room types themselves were read.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load Rooms...", ex);
            }

            return retval.ToArray();
        }

        /// <summary>
        /// LoadAll without the channel room codes
        /// </summary>
        public static SdlRoomType[] LoadAllWithoutRoomCodes(int pVenueID, int pChannelID, string pRoomType = "", bool pCheckOldData = true)
        {
            // Mirrors LoadAll with a shorter column list. It reads no Booking.com or Airbnb
            // fields, so those properties keep their defaults. Unlike LoadAll it sets no command
            // timeout, always selects the channel property subquery and loads no bed setups, so
            // BedSetups stays an empty list.
            SdlRoomType roomType = null;
            List<SdlRoomType> retval = new List<SdlRoomType>();
            SqlDataReader reader;

            // The ordinals differ from LoadAll's from column 23 on. Smoking is 23, FloorSize 24,
            // ChannelPropertyID 25 and IsDorm 26, continuing to DayOfWeekMinNights at 42. With
            // pChannelID <= 0, the property subquery searches for that id exactly as given.
            string qry = "SELECT RoomTypeID,ProductTypeID,VenueID,ProductTypeName,MaxPax,ProductTypeDescription," +
           "AlwaysVisible,DisplayTime,(CASE WHEN (Image1 IS NULL) THEN 0 ELSE 1 end) AS Image1Loaded," +
           "(CASE WHEN (Image2 IS NULL) THEN 0 ELSE 1 end) AS Image2Loaded," +
           "(CASE WHEN (Image3 IS NULL) THEN 0 ELSE 1 end) AS Image3Loaded," +
           "(CASE WHEN (Image4 IS NULL) THEN 0 ELSE 1 end) AS Image4Loaded," +
           "MaxPaxChild1,MaxPaxChild2,MaxPaxChild3,MaxPaxAdult,ShowCRS,ShowWebsite,ShowIntegrator,DisplaySequence," +
           "(SELECT COUNT(*) FROM SdRooms P (NOLOCK) WHERE P.ProductTypeID=SdRoomTypes.ProductTypeID AND P.VenueID = SdRoomTypes.VenueID" +
           " AND (ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ")" +
           " OR ((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=SdRoomTypes.VenueID AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ") = 0))),ChildPolicy,VideoLink,Smoking,FloorSize,(SELECT TOP 1 ChannelPropertyID FROM SXChannelRooms X WITH(NOLOCK) WHERE X.VenueID = SdRoomTypes.VenueID AND X.ChannelID = " + pChannelID.ToString() + " AND X.ProductID IN(SELECT SdRooms.ProductID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID= " + pVenueID.ToString() + " AND SdRooms.ProductTypeID= SdRoomTypes.ProductTypeID)),IsDorm,MinNights,MaxNights,BookingLeadTime,MaxDaysNotice,TurnoverDays,DefaultPrice,AllowRTBMaxNights,AllowRTBLeadTime,AirBNBPropertyGroup,AirBNBPropertyCategory,AllowEvents,CheckInOption,CheckInInstruction,WeekendPrice,PricePerExtraPerson,DayOfWeekMinNights FROM SdRoomTypes (NOLOCK) WHERE VenueID=" + pVenueID.ToString();

            if (!string.IsNullOrEmpty(pRoomType))
            {
                qry += " AND LOWER(ProductTypeName) = @RoomType";
            }

            if (pChannelID > 0)
            {
                qry += " AND ProductTypeID IN (SELECT ProductTypeID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID.ToString() + " AND SdRooms.ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + "))";
            }
            qry += " ORDER BY DisplaySequence, ProductTypeID";

            SqlConnection conn = SdlDB.newConnection();
            try
            {
                conn.Open();
                SqlCommand sqlComm = new SqlCommand(qry, conn);
                if (!string.IsNullOrEmpty(pRoomType))
                {
                    sqlComm.Parameters.Add("@RoomType", SqlDbType.VarChar).Value = pRoomType.ToLower();
                }
                reader = sqlComm.ExecuteReader();
                while (reader.Read())
                {

                    roomType = new SdlRoomType();
                    roomType.RoomTypeID = SdlDB.SQLGetId(reader, 0);
                    roomType.ProductTypeID = SdlDB.SQLGetId(reader, 1);
                    roomType.VenueID = SdlDB.SQLGetId(reader, 2);
                    roomType.ProductTypeName = (reader.IsDBNull(3)) ? "" : reader.GetString(3);
                    roomType.ProductTypeDescription = (reader.IsDBNull(5)) ? "" : reader.GetString(5);
                    roomType.AlwaysVisible = (reader.IsDBNull(6) || reader.GetBoolean(6));
                    roomType.DisplayTime = (reader.IsDBNull(7)) ? "06:00" : reader.GetString(7);
                    roomType.ShowCRS = reader.GetBoolean(16);
                    roomType.ShowWebsite = reader.GetBoolean(17);
                    roomType.ShowIntegrator = reader.GetBoolean(18);
                    roomType.DisplaySequence = (reader.IsDBNull(19)) ? 0 : reader.GetInt32(19);
                    roomType.RoomCount = (reader.IsDBNull(20)) ? 0 : reader.GetInt32(20);
                    roomType.ChildPolicy = (reader.IsDBNull(21)) ? "" : reader.GetString(21);
                    roomType.VideoLink = (reader.IsDBNull(22)) ? "" : reader.GetString(22);
                    roomType.Smoking = reader.GetBoolean(23);
                    roomType.FloorSize = (reader.IsDBNull(24)) ? 0 : Convert.ToDouble(reader.GetDecimal(24));
                    roomType.ChannelPropertyID = SdlDB.SQLGetId(reader, 25);

                    if (roomType.RoomTypeID > 0)
                    {
                        // Get facilities
                        roomType.Facilities = getRoomTypeFacilities(roomType.RoomTypeID, pChannelID, roomType.ChannelPropertyID);
                    }

                    roomType.IsDorm = reader.GetBoolean(26);
                    roomType.MinNights = SdlDB.SQLGetId(reader, 27);
                    roomType.MaxNights = SdlDB.SQLGetId(reader, 28);
                    roomType.BookingLeadTime = SdlDB.SQLGetId(reader, 29);
                    roomType.MaxDaysNotice = SdlDB.SQLGetId(reader, 30);
                    roomType.TurnoverDays = SdlDB.SQLGetId(reader, 31);
                    roomType.DefaultPrice = (reader.IsDBNull(32)) ? 0 : reader.GetDecimal(32);
                    roomType.AllowRTBMaxNights = reader.GetBoolean(33);
                    roomType.AllowRTBLeadTime = reader.GetBoolean(34);
                    roomType.AirBNBPropertyGroup = (reader.IsDBNull(35)) ? "" : reader.GetString(35);
                    roomType.AirBNBPropertyCategory = (reader.IsDBNull(36)) ? "" : reader.GetString(36);
                    roomType.AllowEvents = reader.GetBoolean(37);
                    roomType.CheckInOption = (reader.IsDBNull(38)) ? "" : reader.GetString(38);
                    roomType.CheckInInstruction = (reader.IsDBNull(39)) ? "" : reader.GetString(39);
                    roomType.WeekendPrice = (reader.IsDBNull(40)) ? 0 : reader.GetDecimal(40);
                    roomType.PricePerExtraPerson = (reader.IsDBNull(41)) ? 0 : reader.GetDecimal(41);
                    roomType.DayOfWeekMinNights = (reader.IsDBNull(42)) ? "" : reader.GetString(42);

                    retval.Add(roomType);
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load Rooms without room codes...", ex);
            }

            // Same fallback as LoadAll, except that integrator channels are not checked here, so
            // an empty channel result always retries venue-wide.
            if (pCheckOldData && retval.Count <= 0 && pChannelID > 0)
            {
                // Do old query
                return LoadAllWithoutRoomCodes(pVenueID, -1, pRoomType);
            }

            // This loop runs only when a channel is given. channelTypes is never null here because
            // GetChannelRoomTypes returns an empty list rather than null.
            if (retval.Count > 0 && pChannelID > 0)
            {
                // Override channel specific data - max pax and images loaded
                List<ChannelRoomType> channelTypes = SdlRoomType.GetChannelRoomTypes(pVenueID, pChannelID);

                // As in LoadAll, the first channel row with the same ProductTypeID replaces the
                // max pax values and the image list. Types with no channel row keep their
                // defaults.
                for (int i = 0; i < retval.Count; i++)
                {
                    for (int j = 0; j < channelTypes.Count; j++)
                    {
                        if (channelTypes[j].ProductTypeID == retval[i].ProductTypeID)
                        {
                            retval[i].MaxPax = channelTypes[j].MaxPax;
                            retval[i].MaxPaxAdults = channelTypes[j].MaxPaxAdult;
                            retval[i].MaxPaxChildren = channelTypes[j].MaxPaxChildren;
                            retval[i].MaxPaxChild1 = channelTypes[j].MaxPaxChild1;
                            retval[i].MaxPaxChild2 = channelTypes[j].MaxPaxChild2;
                            retval[i].MaxPaxChild3 = channelTypes[j].MaxPaxChild3;
                            retval[i].ImagesLoaded = channelTypes[j].ImagesLoaded;
                            break;
                        }
                    }
                }
            }
            return retval.ToArray();
        }

        /// <summary>
        /// This returns all zeros when the type id is invalid or the channel has no row for it. The
        /// first matching row wins when several properties exist.
        /// </summary>
        public static MaxPaxInfo GetMaxPax(int pVenueID, int pChannelID, int pProductTypeID)
        {
            // Every field is set to 0 explicitly, matching the struct default, so the not-found
            // result is all zeros.
            MaxPaxInfo retval = new MaxPaxInfo();
            retval.MaxPax = 0;
            retval.MaxPaxAdults = 0;
            retval.MaxPaxChildren = 0;
            retval.MaxPaxChild1 = 0;
            retval.MaxPaxChild2 = 0;
            retval.MaxPaxChild3 = 0;

            if (pProductTypeID <= 0)
            {
                return retval;
            }

            // Get channel specific max pax
            List<ChannelRoomType> channelTypes = SdlRoomType.GetChannelRoomTypes(pVenueID, pChannelID);

            if (channelTypes != null)
            {
                for (int j = 0; j < channelTypes.Count; j++)
                {
                    if (channelTypes[j].ProductTypeID == pProductTypeID)
                    {
                        retval.MaxPax = channelTypes[j].MaxPax;
                        retval.MaxPaxAdults = channelTypes[j].MaxPaxAdult;
                        retval.MaxPaxChildren = channelTypes[j].MaxPaxChildren;
                        retval.MaxPaxChild1 = channelTypes[j].MaxPaxChild1;
                        retval.MaxPaxChild2 = channelTypes[j].MaxPaxChild2;
                        retval.MaxPaxChild3 = channelTypes[j].MaxPaxChild3;
                        break;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Integrator channels never fall back to venue-wide room types in LoadAll. A channel not
        /// listed here gets the fallback.
        /// </summary>
        private static bool isIntegratorChannel(int pChannelID)
        {
            switch (pChannelID)
            {
                case 84:  //BookingCom
                case 42:  //Su Singapore
                case 156: //Expedia
                case 293: //p1
                case 494: //NBridge
                case 556: //Sabre
                case 12: //Staah
                case 11: //In1 
                case 512: //TripAdvisor
                case 493: //JalvaNix
                case 157: //eRes
                case 492: //Agoda
                case 52: //HostelWorld
                    return true;

                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Writes a Booking.com room code for a room type through RoomSetup, combining the given
        /// code with the type's hotel code, number, name and venue. It does not update the object's
        /// own BookingComRoomCode. A null room type gives false.
        /// </summary>
        public static bool setBookingComRoomCodes(SdlRoomType pRoomType, string pBookingComRoomCode)
        {
            try
            {
                if (pRoomType == null)
                {
                    return false;
                }

                RoomSetup roomSetup = new RoomSetup();
                roomSetup.ChannelID = (int)SdlDB.ChannelID.BookingCom;
                roomSetup.HotelCode = pRoomType.BookingComHotelCode;
                roomSetup.ProductTypeID = pRoomType.ProductTypeID;
                roomSetup.ProductTypeName = pRoomType.ProductTypeName;
                roomSetup.RoomCode = pBookingComRoomCode;
                roomSetup.VenueID = pRoomType.VenueID;

                return RoomSetup.saveRoomSetupProduct(roomSetup);
            }
            catch (Exception ex)
            {
                // pRoomType is not null here, because the null case returns before any call that
                // can throw.
                SdlDB.WriteLog(ex, pRoomType.VenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlRoom", ex);
            }
        }

        /// <summary>
        /// Lists the room types of a venue with the channel's MaxPax for each. GROUP BY over the
        /// type columns merges rows that repeat the same ProductTypeID, name, MaxPax and
        /// description into one entry.
        /// </summary>
        public static List<SdlRoomType.RoomType> GetProductTypes(int pVenueID, int pChannelID)
        {
            List<SdlRoomType.RoomType> retval = new List<SdlRoomType.RoomType>();
            SdlRoomType.RoomType eventRoomType;
            SqlDataReader reader;

            SqlConnection conn = SdlDB.newConnection();

            // MaxPax comes from the channel row and is read as Int16. It is 0 when the channel has
            // no row for the type.
            string qry = "SELECT ProductTypeName, (SELECT MaxPax FROM SxChannelRoomTypes WITH (NOLOCK) WHERE SxChannelRoomTypes.ProductTypeID=SdRoomTypes.ProductTypeID AND SxChannelRoomTypes.VenueID=SdRoomTypes.VenueID AND SxChannelRoomTypes.ChannelID=" + pChannelID.ToString() + "), ProductTypeDescription,ProductTypeID FROM SdRoomTypes (NOLOCK) WHERE VenueID=@VenueID GROUP BY ProductTypeID, ProductTypeName, MaxPax, ProductTypeDescription, VenueID";

            SqlCommand sqlComm = new SqlCommand(qry, conn);
            try
            {
                conn.Open();
                // Only the venue is a parameter; the channel id is written into the query text.
                sqlComm.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                reader = sqlComm.ExecuteReader();
                while (reader.Read())
                {
                    eventRoomType = new SdlRoomType.RoomType();
                    eventRoomType.Name = SdlDB.SQLGetString(reader, 0);
                    // The subquery must return at most one row per type, or SQL Server raises an
                    // error.
                    eventRoomType.MaxPax = (!reader.IsDBNull(1)) ? reader.GetInt16(1) : 0;
                    eventRoomType.WebDescription = (reader.IsDBNull(2)) ? "" : reader.GetString(2);
                    eventRoomType.RoomTypeID = (reader.IsDBNull(3)) ? 0 : reader.GetInt32(3);
                    retval.Add(eventRoomType);
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load Product typeID...", ex);
            }

            return retval;
        }

        /// <summary>
        /// Holds the image tag ids and main-image flags for the four Booking.com image slots of one
        /// room type, as GetBookingComImageTagIDs reads them from SdRoomTypes.
        /// </summary>
        public struct BDCImageTags
        {
            public int Image1TagID;
            public int Image2TagID;
            public int Image3TagID;
            public int Image4TagID;
            public bool IsMain1;
            public bool IsMain2;
            public bool IsMain3;
            public bool IsMain4;
        }

        /// <summary>
        /// This returns default tags and false flags when the room type is not found. A NULL main
        /// flag counts as false.
        /// </summary>
        public static BDCImageTags GetBookingComImageTagIDs(int pVenueID, int pProductTypeID)
        {
            BDCImageTags retval;
            retval = new BDCImageTags();

            try
            {
                // Venue and type are passed as parameters, and only the first matching row is
                // read.
                string qry = "SELECT BDCImage1TagID,BDCImage2TagID,BDCImage3TagID,BDCImage4TagID,IsMain1,IsMain2,IsMain3,IsMain4 FROM SdRoomTypes (NOLOCK) WHERE VenueID=@VenueID AND ProductTypeID=@ProductTypeID";

                using (SqlConnection conn = SdlDB.newConnection())
                {

                    using (SqlCommand sqlComm = new SqlCommand(qry, conn))
                    {
                        sqlComm.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                        sqlComm.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = pProductTypeID;
                        conn.Open();

                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                retval.Image1TagID = SdlDB.SQLGetId(reader, 0);
                                retval.Image2TagID = SdlDB.SQLGetId(reader, 1);
                                retval.Image3TagID = SdlDB.SQLGetId(reader, 2);
                                retval.Image4TagID = SdlDB.SQLGetId(reader, 3);
                                retval.IsMain1 = (!reader.IsDBNull(4) && reader.GetBoolean(4));
                                retval.IsMain2 = (!reader.IsDBNull(5) && reader.GetBoolean(5));
                                retval.IsMain3 = (!reader.IsDBNull(6) && reader.GetBoolean(6));
                                retval.IsMain4 = (!reader.IsDBNull(7) && reader.GetBoolean(7));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load BDC image tag IDs...", ex);
            }

            return retval;
        }

        /// <summary>
        /// Two readers fill RoomInfo. GetRoomInfo sets only the codes and MaxPax. GetRoomInfos sets
        /// venue, codes, type and MaxPax, plus MaxChildren, IsDorm or ChannelPropertyID for the
        /// sync types that select them. Fields a reader does not set keep their defaults, so
        /// strings may be null.
        /// </summary>
        public struct RoomInfo
        {
            public int VenueID;
            public string HotelCode;
            public string RoomCode;
            public string Rate1Code;
            public string Rate2Code;
            public string Rate3Code;
            public int MaxPax;
            public int MaxChildren;
            public int ProductTypeID;
            public string ProductTypeName;
            public bool IsDorm;
            public int ChannelPropertyID;
        }

        /// <summary>
        /// The column set depends on the sync type. MaxPax is selected only for the types that also
        /// read it below. For any other type the SELECT has no columns, and the error is wrapped
        /// and rethrown.
        /// </summary>
        public static RoomInfo GetRoomInfo(int productTypeID, int venueID, SdlReservation.SyncType pSyncType)
        {
            RoomInfo retval;
            retval = new RoomInfo();
            StringBuilder query = new StringBuilder();

            // Invalid ids are logged as an exception and an empty RoomInfo comes back, so every
            // string field is null rather than empty.
            if (productTypeID <= 0 || venueID <= 0)
            {
                SdlDB.WriteLog(new Exception("ProductTypeID = " + productTypeID.ToString() + "venueID = " + venueID.ToString()), venueID, SdlDB.LogType.System);
                return retval;
            }

            try
            {
                // This reads code columns of SdRoomTypes, chosen by sync type, not SxRoomCodes,
                // where load() gets the Booking.com codes. For example, SyncType.Agoda selects
                // AgodaHotelCode, AgodaRoomCode, the three Agoda rate codes and MaxPax at ordinals
                // 0 to 5.
                query.Append("SELECT ");
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.BookingCom:
                        query.Append("BookingComHotelCode,BookingComRoomCode, BookingComRate1Code, BookingComRate2Code, BookingComRate3Code, MaxPax");
                        break;

                    case SdlReservation.SyncType.Expedia:
                        query.Append("ExpediaHotelCode,ExpediaRoomCode, ExpediaRate1Code, ExpediaRate2Code, ExpediaRate3Code, MaxPax");
                        break;

                    case SdlReservation.SyncType.TripAdvisor:
                        query.Append("TripAdvisorHotelCode,TripAdvisorRoomCode, TripAdvisorRate1Code, TripAdvisorRate2Code, TripAdvisorRate3Code");
                        break;

                    case SdlReservation.SyncType.JalvaNix:
                        query.Append("JalvaNixHotelCode,JalvaNixRoomCode, JalvaNixRate1Code, JalvaNixRate2Code, JalvaNixRate3Code");
                        break;
                    case SdlReservation.SyncType.eRes:
                        query.Append("eResHotelCode,eResRoomCode, eResRate1Code, eResRate2Code, eResRate3Code, MaxPax");
                        break;

                    case SdlReservation.SyncType.Agoda:
                        query.Append("AgodaHotelCode,AgodaRoomCode, AgodaRate1Code, AgodaRate2Code, AgodaRate3Code, MaxPax");
                        break;
                }
                query.Append(" FROM SdRoomTypes");
                query.Append(" (NOLOCK) WHERE VenueID = " + venueID.ToString());
                query.Append(" AND ProductTypeID = " + productTypeID.ToString());

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();

                    using (SqlCommand sqlComm = new SqlCommand(query.ToString(), conn))
                    {
                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            // When no row matches, the struct keeps null strings and the "?"
                            // cleanup below is not reached.
                            if (reader.Read())
                            {
                                retval.HotelCode = (reader.IsDBNull(0)) ? "" : reader.GetString(0);
                                retval.RoomCode = (reader.IsDBNull(1)) ? "" : reader.GetString(1);
                                retval.Rate1Code = (reader.IsDBNull(2)) ? "" : reader.GetString(2);
                                retval.Rate2Code = (reader.IsDBNull(3)) ? "" : reader.GetString(3);
                                retval.Rate3Code = (reader.IsDBNull(4)) ? "" : reader.GetString(4);
                                switch (pSyncType)
                                {
                                    case SdlReservation.SyncType.eRes:
                                    case SdlReservation.SyncType.Expedia:
                                    case SdlReservation.SyncType.Agoda:
                                    case SdlReservation.SyncType.BookingCom:
                                        // Column 5 exists only for these sync types. TripAdvisor
                                        // and JalvaNix select five columns, so reading index 5
                                        // for them would fail.
                                        retval.MaxPax = (!reader.IsDBNull(5)) ? reader.GetInt16(5) : 0;
                                        break;
                                }

                                // "?" is removed from rate codes, so a code of "?" becomes empty.
                                retval.Rate1Code = retval.Rate1Code.Replace("?", "");
                                retval.Rate2Code = retval.Rate2Code.Replace("?", "");
                                retval.Rate3Code = retval.Rate3Code.Replace("?", "");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load Room details...", ex);
            }

            return retval;
        }

        /// <summary>
        /// This returns the distinct, non-empty Booking.com hotel codes across all venues, in
        /// first-seen order.
        /// </summary>
        public static List<string> GetBDCHotelCodes()
        {
            // The list named error collects the distinct hotel codes. List.Contains scans
            // linearly, so n rows cost up to n² comparisons.
            List<string> error = new List<string>();

            try
            {
                string query = "SELECT HotelCode FROM SxRoomCodes X WITH (NOLOCK) WHERE X.ChannelID=" + 84.ToString();

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand sqlComm = new SqlCommand(query, conn))
                    {
                        conn.Open();

                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string dbHotelCode = (reader.IsDBNull(0)) ? "" : reader.GetString(0);

                                if (!string.IsNullOrEmpty(dbHotelCode) && !error.Contains(dbHotelCode))
                                {
                                    error.Add(dbHotelCode);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdRoomTypes : Error in SdRoomTypes table, could not load Booking.com Hotelcodes...", ex);
            }

            return error;
        }

        /// <summary>
        /// Without a product type, the row with the highest ProductTypeID supplies the code. It
        /// returns "" when there is no row or the code is NULL.
        /// </summary>
        public static string getHotelCode(int venueID, SdlReservation.SyncType pSyncType, int productTypeID = -1)
        {
            string retval = "";

            try
            {
                string query = "SELECT";
                query = query + " HotelCode";
                query = query + " FROM SxRoomCodes WITH (NOLOCK) WHERE VenueID=" + venueID.ToString();
                query = query + "AND ChannelID= " + SdlReservation.GetChannelID(pSyncType).ToString();

                if (productTypeID > 0)
                {
                    query = query + " AND ProductTypeID = " + productTypeID.ToString();
                }
                else
                {
                    query = query + " ORDER BY ProductTypeID DESC";
                }

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand sqlComm = new SqlCommand(query, conn))
                    {
                        conn.Open();

                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                retval = (reader.IsDBNull(0)) ? "" : reader.GetString(0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Venue table, could not load Venue details...", ex);
            }

            return retval;
        }

        /// <summary>
        /// This updates existing code rows only and never inserts. Without a product type, it
        /// updates every room type of the venue for that channel. It returns false when no row
        /// matched.
        /// </summary>
        public static bool SetHotelCode(int venueID, string pHotelCode, SdlReservation.SyncType pSyncType, int productTypeID = -1)
        {
            bool retval = false;

            try
            {
                string query = "Update SxRoomCodes SET ";
                query = query + "HotelCode ";
                query = query + "= @HotelCode WHERE VenueID=" + venueID.ToString();
                query = query + " AND ChannelID= " + SdlReservation.GetChannelID(pSyncType).ToString();

                if (productTypeID > 0)
                {
                    query = query + " AND ProductTypeID = " + productTypeID.ToString();
                }

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();

                    using (SqlCommand sqlComm = new SqlCommand(query, conn))
                    {
                        sqlComm.Parameters.Add("@HotelCode", SqlDbType.VarChar).Value = pHotelCode ?? string.Empty;
                        // ExecuteNonQuery returns the number of updated rows. Updating several
                        // types at once still gives true.
                        retval = sqlComm.ExecuteNonQuery() > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Venue table, could not set HotelCode...", ex);
            }
            return retval;
        }

        // This should only be used when a pChannelID can't be determined, i.e. Booking.Com.
        //      pChannelID should be specific, i.e. no merging should be done.
        public static Int32 getVenueIDFromHotelCode(string pHotelCode, int pChannelID)
        {
            // -1 also remains when no row matches the code.
            Int32 retval = -1;
            string query;

            // This accepts only the Booking.com and Expedia channels (84, 156) and returns -1 for
            // any other. When several venues share the code, the one with the lowest ProductTypeID
            // wins.
            query = "SELECT TOP 1 (VenueID) FROM SxRoomCodes WITH (NOLOCK) WHERE ";
            query = query + "HotelCode = ";
            switch (pChannelID)
            {
                case 84: //BookingCom
                case 156: //Expedia
                    query = query + "@HotelCode ORDER BY ProductTypeID";
                    break;

                default:
                    return -1;
            }
            try
            {
                using (SqlConnection conn = SdlDB.newConnection())
                {

                    using (SqlCommand sqlComm = new SqlCommand(query, conn))
                    {
                        // A null code is sent as an empty string rather than NULL, so it matches
                        // only rows whose code is empty.
                        sqlComm.Parameters.Add("@HotelCode", SqlDbType.VarChar).Value = pHotelCode ?? string.Empty;
                        conn.Open();

                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                retval = SdlDB.SQLGetId(reader, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The log receives retval as its venue, which is -1 unless the failure came after
                // a row was read.
                SdlDB.WriteLog(ex, retval, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Venue table, could not load Venue details...", ex);
            }
            return retval;
        }

        /// <summary>
        /// Forwards to the main overload with -1 as the product type, so all types of one venue are
        /// read, or of every venue when pVenueID is -1.
        /// </summary>
        public static List<RoomInfo> GetRoomInfos(SdlReservation.SyncType pSyncType, int pVenueID, bool pInclRoomCodes)
        {
            return GetRoomInfos(pSyncType, pVenueID, -1, pInclRoomCodes);
        }

        /// <summary>
        /// Joins each room type with its code row and its channel room type row for the sync type's
        /// channel, returning one RoomInfo per joined row. pVenueID and pProductTypeID filter only
        /// when &gt; 0, so the defaults read every venue. The joins match on type, venue and
        /// channel but not on property, so a type with two rows in each table appears four times.
        /// </summary>
        public static List<RoomInfo> GetRoomInfos(SdlReservation.SyncType pSyncType, int pVenueID = -1, int pProductTypeID = -1, bool pInclRoomCodes = true)
        {
            List<RoomInfo> retval = new List<RoomInfo>();
            RoomInfo roomInfo;
            // One struct is reused for every row. This is safe because RoomInfo is a value type
            // and Add stores a copy, but fields set only for some sync types stay at their
            // default.
            roomInfo = new RoomInfo();
            StringBuilder query = new StringBuilder();

            try
            {
                // SdlReservation.GetChannelID maps the sync type to a channel id, so the sync type
                // alone decides which code rows are read.
                int channelID = SdlReservation.GetChannelID(pSyncType);

                query.Append("SELECT R.VenueID");
                query.Append(",X.HotelCode");
                query.Append(",X.RoomCode");
                query.Append(",R.ProductTypeID");
                query.Append(",R.ProductTypeName");
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.eRes:
                    case SdlReservation.SyncType.JalvaNix:
                    case SdlReservation.SyncType.BookingCom:
                    case SdlReservation.SyncType.Expedia:
                    case SdlReservation.SyncType.Agoda:
                    case SdlReservation.SyncType.Sabre:
                    case SdlReservation.SyncType.MyAllocator:
                    case SdlReservation.SyncType.AirBNB:
                    case SdlReservation.SyncType.Tourvest:
                        query.Append(",XR.MaxPax");
                        break;
                    case SdlReservation.SyncType.In1:
                    case SdlReservation.SyncType.Staah:
                    case SdlReservation.SyncType.NBridge:
                    case SdlReservation.SyncType.TripAdvisor:
                    case SdlReservation.SyncType.BookingSuite:
                        break;

                    case SdlReservation.SyncType.WebHotelier:
                        query.Append(",XR.MaxPax");
                        // This is the total child capacity. For example, 2 + 1 + 0 gives
                        // MaxChildren = 3, read as Int16, so the sum must stay within that type.
                        query.Append(",(XR.MaxPaxChild1 + XR.MaxPaxChild2 + XR.MaxPaxChild3)");
                        break;

                    case SdlReservation.SyncType.HostelWorld:
                        query.Append(",XR.MaxPax");
                        query.Append(",R.IsDorm");
                        break;

                    case SdlReservation.SyncType.Su:
                        query.Append(",XR.MaxPax");
                        query.Append(",XR.ChannelPropertyID");
                        break;

                    default:
                        // Sync types not listed here produce an empty list without touching the
                        // database.
                        return retval;
                }

                query.Append(" FROM SdRoomTypes R WITH (NOLOCK) ");
                // The inner joins drop room types that have no code row or no channel room type
                // row for the channel.
                query.Append(" INNER JOIN SxRoomCodes X WITH (NOLOCK) ON X.ProductTypeID=R.ProductTypeID AND X.VenueID=R.VenueID");
                query.Append(" INNER JOIN SxChannelRoomTypes XR WITH (NOLOCK) ON XR.ProductTypeID=X.ProductTypeID AND XR.VenueID=X.VenueID AND XR.ChannelID=X.ChannelID");
                query.Append(" WHERE X.ChannelID=" + channelID.ToString());

                if (pInclRoomCodes)
                {
                    // When pInclRoomCodes is true, rows whose code row has no RoomCode are
                    // dropped. When it is false they are kept, and RoomCode is then read through
                    // SQLGetString.
                    query.Append(" AND X.RoomCode IS NOT NULL ");
                }

                // Airbnb rows may have no hotel code, while every other channel requires one.
                if (pSyncType != SdlReservation.SyncType.AirBNB)
                {
                    query.Append(" AND X.HotelCode IS NOT NULL");
                }

                if (pProductTypeID > 0)
                {
                    query.Append(" AND R.ProductTypeID = " + pProductTypeID.ToString());
                }

                if (pVenueID > 0)
                {
                    query.Append(" AND R.VenueID = " + pVenueID.ToString());
                }

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();

                    using (SqlCommand sqlComm = new SqlCommand(query.ToString(), conn))
                    {
                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                roomInfo.VenueID = SdlDB.SQLGetId(reader, 0);
                                roomInfo.HotelCode = SdlDB.SQLGetString(reader, 1);
                                roomInfo.RoomCode = SdlDB.SQLGetString(reader, 2);
                                roomInfo.ProductTypeID = SdlDB.SQLGetId(reader, 3);
                                roomInfo.ProductTypeName = SdlDB.SQLGetString(reader, 4);
                                switch (pSyncType)
                                {
                                    case SdlReservation.SyncType.eRes:
                                    case SdlReservation.SyncType.JalvaNix:
                                    case SdlReservation.SyncType.BookingCom:
                                    case SdlReservation.SyncType.Expedia:
                                    case SdlReservation.SyncType.Agoda:
                                    case SdlReservation.SyncType.Sabre:
                                    case SdlReservation.SyncType.MyAllocator:
                                    case SdlReservation.SyncType.AirBNB:
                                    case SdlReservation.SyncType.Tourvest:
                                        roomInfo.MaxPax = (!reader.IsDBNull(5)) ? reader.GetInt16(5) : 0;
                                        break;

                                    case SdlReservation.SyncType.WebHotelier:
                                        roomInfo.MaxPax = (!reader.IsDBNull(5)) ? reader.GetInt16(5) : 0;
                                        roomInfo.MaxChildren = (!reader.IsDBNull(6)) ? reader.GetInt16(6) : 0;
                                        break;


                                    case SdlReservation.SyncType.HostelWorld:
                                        roomInfo.MaxPax = (!reader.IsDBNull(5)) ? reader.GetInt16(5) : 0;
                                        roomInfo.IsDorm = SdlDB.SQLGetBoolean(reader, 6);
                                        break;

                                    case SdlReservation.SyncType.Su:
                                        roomInfo.MaxPax = (!reader.IsDBNull(5)) ? reader.GetInt16(5) : 0;
                                        roomInfo.ChannelPropertyID = SdlDB.SQLGetId(reader, 6);
                                        break;

                                    case SdlReservation.SyncType.In1:
                                    case SdlReservation.SyncType.Staah:
                                    case SdlReservation.SyncType.NBridge:
                                    case SdlReservation.SyncType.TripAdvisor:
                                        break;
                                }
                                retval.Add(roomInfo);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with venue -1 even when a venue filter was given.
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load Room details...", ex);
            }

            return retval;
        }

        /// <summary>
        /// Returns the ProductTypeIDs that have a hotel code under one channel property, across
        /// every channel and venue. A type with code rows in several channels appears once per row,
        /// so the list can hold duplicates. Ids &lt;= 0 are left out.
        /// </summary>
        public static List<int> GetChannelPropertyRoomTypes(int pChannelPropertyID)
        {
            List<int> retval = new List<int>();

            try
            {
                StringBuilder query = new StringBuilder();
                query.Append("SELECT ProductTypeID FROM SXRoomCodes WITH (NOLOCK) WHERE ");
                // Placeholder hotel codes of "?" are treated like missing ones.
                query.Append("(HotelCode IS NOT NULL AND HotelCode <> '?' AND ChannelPropertyID=" + pChannelPropertyID.ToString() + ")");

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();

                    using (SqlCommand sqlComm = new SqlCommand(query.ToString(), conn))
                    {
                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                int productTypeID = SdlDB.SQLGetId(reader, 0);

                                if (productTypeID > 0)
                                {
                                    retval.Add(productTypeID);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load Room details...", ex);
            }
            return retval;
        }

        /// <summary>
        /// Finds the ProductTypeID whose room code column in SdRoomTypes equals pRoomCode in the
        /// venue, with the column chosen by sync type. For example, SyncType.Expedia compares
        /// ExpediaRoomCode. The first matching row wins, and -1 comes back when none matches.
        /// </summary>
        public static int GetProductTypeID(string pRoomCode, int venueID, SdlReservation.SyncType pSyncType)
        {
            int retval = -1;
            try
            {
                string qry = "SELECT ProductTypeID FROM SdRoomTypes (NOLOCK) WHERE VenueID=" + venueID.ToString() + " AND ";
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.In1:
                        qry = qry + "In1RoomCode";
                        break;
                    case SdlReservation.SyncType.eRes:
                        qry = qry + "eResRoomCode";
                        break;
                    case SdlReservation.SyncType.Staah:
                        qry = qry + "StaahRoomCode";
                        break;
                    case SdlReservation.SyncType.JalvaNix:
                        qry = qry + "JalvaNixRoomCode";
                        break;
                    case SdlReservation.SyncType.BookingCom:
                        qry = qry + "BookingComRoomCode";
                        break;
                    case SdlReservation.SyncType.NBridge:
                        qry = qry + "NBridgeRoomCode";
                        break;
                    case SdlReservation.SyncType.Expedia:
                        qry = qry + "ExpediaRoomCode";
                        break;
                    case SdlReservation.SyncType.TripAdvisor:
                        qry = qry + "TripAdvisorRoomCode";
                        break;
                    case SdlReservation.SyncType.Agoda:
                        qry = qry + "AgodaRoomCode";
                        break;
                    case SdlReservation.SyncType.Sabre:
                        qry = qry + "SabreRoomCode";
                        break;
                    case SdlReservation.SyncType.MyAllocator:
                        qry = qry + "MyAllocatorRoomCode";
                        break;
                    case SdlReservation.SyncType.HostelWorld:
                        qry = qry + "HostelWorldRoomCode";
                        break;
                    default:
                        break;
                }
                qry = qry + "=@RoomCode";

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();

                    using (SqlCommand sqlComm = new SqlCommand(qry, conn))
                    {
                        // A null room code is compared as an empty string.
                        sqlComm.Parameters.Add("@RoomCode", SqlDbType.VarChar).Value = pRoomCode ?? string.Empty;

                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                retval = SdlDB.SQLGetId(reader, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomType : Error in Room Types table, could not load Room Type details...", ex);
            }
            return retval;
        }

        /// <summary>
        /// Returns the type name in a venue, either for pProductTypeID directly or, when that is
        /// &lt;= 0, for the type of room productID. It returns "" when no row matches or the name
        /// is NULL.
        /// </summary>
        public static string getProductTypeName(int productID, int venueID, int pProductTypeID = -1)
        {
            string retval = "";
            string query;
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                conn.Open();
                // Both branches read only the first matching row.
                query = "SELECT ProductTypeName FROM SdRoomTypes WITH (NOLOCK) WHERE VenueID=" + venueID.ToString();
                if (pProductTypeID > 0)
                {
                    query = query + " AND ProductTypeID = " + pProductTypeID.ToString();
                }
                else
                {
                    // Without a product type, the type is taken from the room pProductID. It
                    // returns "" if that room does not exist.
                    query = query + " AND ProductTypeID = (SELECT TOP 1 R.ProductTypeID FROM SdRooms R WHERE R.VenueID=" + venueID.ToString() + " AND R.ProductID=" + productID.ToString() + ")";
                }

                SqlCommand sqlComm = new SqlCommand(query, conn);
                reader = sqlComm.ExecuteReader();
                if (reader.Read())
                {
                    retval = (reader.IsDBNull(0)) ? "" : reader.GetString(0);
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomType : Error in Room Types table, could not load Room Type details...", ex);
            }
            return retval;
        }

        /// <summary>
        /// Returns the whole facility master list, one entry per SdlRoomTypeFacilities row, without
        /// channel ids. Unlike most readers here, a failure is wrapped but not logged.
        /// </summary>
        public static List<RoomTypeFacility> getAllRoomTypeFacilities()
        {
            RoomTypeFacility roomTypeFacility;
            roomTypeFacility = new RoomTypeFacility();
            List<RoomTypeFacility> retval = new List<RoomTypeFacility>();

            try
            {
                string query = "SELECT RoomTypeFacilityID ,Description ,BookingComFacilityID ,TripAdvisorFacilityID ,AirbnbDescription FROM SdlRoomTypeFacilities (NOLOCK)";

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();

                    using (SqlCommand sqlComm = new SqlCommand(query, conn))
                    {
                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // A new struct is made per row, and because RoomTypeFacility is a
                                // value type, Add stores a copy either way.
                                roomTypeFacility = new RoomTypeFacility();
                                roomTypeFacility.RoomTypeFacilityID = SdlDB.SQLGetId(reader, 0);
                                roomTypeFacility.Description = SdlDB.SQLGetString(reader, 1);
                                roomTypeFacility.BookingComFacilityID = SdlDB.SQLGetId(reader, 2);
                                roomTypeFacility.TripAdvisorFacilityID = SdlDB.SQLGetId(reader, 3);
                                roomTypeFacility.AirbnbDescription = SdlDB.SQLGetString(reader, 4);

                                retval.Add(roomTypeFacility);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("SdlRoomType : Error in Room Types table, could not load Room Type details...", ex);
            }
            return retval;
        }

        /// <summary>
        /// Replaces this room type's facility links for one channel and property with the entries
        /// of mFacilities, inside one transaction. It needs the RoomTypeID set by a prior save.
        /// When that id or the channel is missing, it returns false without a query.
        /// </summary>
        private bool linkFacilitiesToRoomType(int pChannelID, int pChannelPropertyID)
        {
            bool retval = false;
            SqlCommand sqlComm;

            // Facility links are stored per RoomTypeID (not ProductTypeID) and per channel, so
            // both must be known.
            if (this.mRoomTypeID <= 0 || pChannelID <= 0)
            {
                return false;
            }

            try
            {
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    SqlTransaction sqlTrans = null;
                    try
                    {
                        conn.Open();
                        // The delete and all inserts share one transaction. A failure rolls
                        // everything back, so the old links are not lost on a partial write.
                        sqlTrans = conn.BeginTransaction();

                        // Clear old room type facilities
                        string qry = "DELETE FROM SxRoomTypeFacilities WHERE RoomTypeID=" + this.mRoomTypeID.ToString() +
                            " AND ChannelID=" + pChannelID.ToString() + " AND ChannelPropertyID" +
                            (pChannelPropertyID <= 0 ? " IS NULL" : "=" + pChannelPropertyID.ToString());
                        // The delete matches ChannelPropertyID IS NULL when the property is <= 0,
                        // so links that belong to other properties stay.
                        using (sqlComm = new SqlCommand(qry, conn))
                        {
                            sqlComm.Transaction = sqlTrans;

                            sqlComm.ExecuteNonQuery();


                            // retval becomes true once the delete has run, even if it removed no
                            // rows. With no entries to insert, the method then commits and returns
                            // true.
                            retval = true;

                            // Attach room type facilities
                            if (mFacilities != null && mFacilities.Count > 0)
                            {
                                foreach (var facility in mFacilities)
                                {
                                    // The loop stops at the first insert that returns no id. The
                                    // rows written so far are still committed.
                                    if (!retval)
                                    {
                                        break;
                                    }
                                    // OUTPUT returns the RoomTypeID just inserted, which is this
                                    // object's id. With RoomTypeID 57 the scalar is 57, so each
                                    // successful insert keeps retval true.
                                    qry = "INSERT INTO SxRoomTypeFacilities (RoomTypeID,RoomTypeFacilityID,ChannelID,ChannelPropertyID ) OUTPUT inserted.RoomTypeID VALUES (@RoomTypeID,@RoomTypeFacilityID,@ChannelID,@ChannelPropertyID)";
                                    using (sqlComm = new SqlCommand(qry, conn))
                                    {
                                        sqlComm.Parameters.Add("@RoomTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mRoomTypeID);
                                        sqlComm.Parameters.Add("@RoomTypeFacilityID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(facility.RoomTypeFacilityID);
                                        sqlComm.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelID);
                                        sqlComm.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                                        sqlComm.Transaction = sqlTrans;
                                        retval = ((int)sqlComm.ExecuteScalar() > 0);
                                    }
                                }
                            }

                            sqlTrans.Commit();
                        }
                    }
                    catch (Exception ex)
                    {
                        if (sqlTrans != null)
                        {
                            // The rollback restores the links deleted above before the exception
                            // is rethrown and wrapped.
                            sqlTrans.Rollback();
                        }
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("SdlRoomType : Error in Room Types table, could not load Room Type details...", ex);
            }
            return retval;
        }

        /// <summary>
        /// Inserts or updates the SxChannelRoomTypes row for this type, channel and property with
        /// the object's max pax values, ChannelFullSync, OnlineRoomType and ChannelName. Both save
        /// methods call it after the room type row is written. It returns false without a query
        /// when ProductTypeID or the channel is &lt;= 0.
        /// </summary>
        private bool linkRoomTypeToChannel(int pChannelID, int pChannelPropertyID)
        {
            bool retval = false;
            string qry;
            SqlCommand sqlComm;

            if (this.mProductTypeID <= 0 || pChannelID <= 0)
            {
                return false;
            }

            try
            {
                // 0 and negative values both mean "no property". They are normalised to -1 so the
                // WHERE clause and the parameter agree on NULL.
                if (pChannelPropertyID == 0)
                {
                    pChannelPropertyID = -1;
                }
                // VenueID is part of the key too. A property of -1 becomes IS NULL, so channel 7,
                // type 3, venue 9 and no property select the row whose ChannelPropertyID is NULL.
                string whereClause = " WHERE ChannelID=" + pChannelID.ToString() + " AND ProductTypeID=" + this.mProductTypeID.ToString() + " AND VenueID=" + this.mVenueID.ToString() + " AND ChannelPropertyID" + (pChannelPropertyID <= 0 ? " IS NULL" : "=" + pChannelPropertyID.ToString());
                // This is an upsert by existence check. The count and the write are separate
                // statements on different connections.
                bool newRecord = (SdlDB.countRows("SxChannelRoomTypes", whereClause, SdlDB.newConnection()) <= 0);

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();

                    if (newRecord)
                    {
                        qry = "INSERT INTO SxChannelRoomTypes ( VenueID,ChannelID,ChannelPropertyID,ProductTypeID,MaxPax,MaxPaxAdult,MaxPaxChildren,MaxPaxChild1,MaxPaxChild2,MaxPaxChild3,ChannelFullSync,OnlineRoomType,ChannelName) VALUES ( @VenueID,@ChannelID,@ChannelPropertyID,@ProductTypeID,@MaxPax,@MaxPaxAdult,@MaxPaxChildren,@MaxPaxChild1,@MaxPaxChild2,@MaxPaxChild3,@ChannelFullSync,@OnlineRoomType,@ChannelName)";
                    }
                    else
                    {
                        // The UPDATE changes only the value columns. The key columns named in
                        // whereClause stay as they are.
                        qry = "UPDATE SxChannelRoomTypes SET MaxPax=@MaxPax,MaxPaxAdult=@MaxPaxAdult,MaxPaxChildren=@MaxPaxChildren,MaxPaxChild1=@MaxPaxChild1,MaxPaxChild2=@MaxPaxChild2,MaxPaxChild3=@MaxPaxChild3,ChannelFullSync=@ChannelFullSync,OnlineRoomType=@OnlineRoomType,ChannelName=@ChannelName" + whereClause;
                    }

                    using (sqlComm = new SqlCommand(qry, conn))
                    {
                        // @ProductTypeID, @VenueID, @ChannelID and @ChannelPropertyID are bound
                        // for both statements, but only the INSERT text uses them.
                        sqlComm.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.ProductTypeID);
                        // These values come straight from the object's properties. load() sets
                        // none of the max pax values, so after load() alone they are 0 when
                        // written here.
                        sqlComm.Parameters.Add("@MaxPax", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.MaxPax);
                        sqlComm.Parameters.Add("@MaxPaxAdult", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.MaxPaxAdults);
                        sqlComm.Parameters.Add("@MaxPaxChildren", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.MaxPaxChildren);
                        sqlComm.Parameters.Add("@MaxPaxChild1", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.MaxPaxChild1);
                        sqlComm.Parameters.Add("@MaxPaxChild2", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.MaxPaxChild2);
                        sqlComm.Parameters.Add("@MaxPaxChild3", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.MaxPaxChild3);
                        sqlComm.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.VenueID);
                        sqlComm.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelID);
                        sqlComm.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                        sqlComm.Parameters.Add("@ChannelFullSync", SqlDbType.Bit).Value = ChannelFullSync;
                        // These are NVarChar, unlike the VarChar strings in save(), to match the
                        // SxChannelRoomTypes columns.
                        sqlComm.Parameters.Add("@OnlineRoomType", SqlDbType.NVarChar).Value = SdlDB.setStringPar(OnlineRoomType, true);
                        sqlComm.Parameters.Add("@ChannelName", SqlDbType.NVarChar).Value = SdlDB.setStringPar(ChannelName, true);

                        // The INSERT, or an UPDATE that matches the row, affects one row and gives
                        // true.
                        retval = (sqlComm.ExecuteNonQuery() > 0);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are wrapped here without being logged; the calling save method logs the
                // outer exception.
                throw new Exception("SdlRoomType : Error in Room Types table, could not load Room Type details...", ex);
            }
            return retval;
        }

        /// <summary>
        /// Filters &lt;= 0 are ignored, so every channel or property of the room type is returned.
        /// </summary>
        public static List<RoomTypeFacility> getRoomTypeFacilities(int pRoomTypeID, int pChannelID, int pChannelPropertyID)
        {
            RoomTypeFacility roomTypeFacility;
            roomTypeFacility = new RoomTypeFacility();
            List<RoomTypeFacility> retval = new List<RoomTypeFacility>();

            try
            {
                // The inner join returns only the facilities linked to the room type, each with
                // the channel and property of its link. Without filters, a facility linked for two
                // channels appears twice.
                string query = "SELECT R.RoomTypeFacilityID ,R.Description ,R.BookingComFacilityID ,R.TripAdvisorFacilityID ,R.AirbnbDescription ,X.ChannelID ,X.ChannelPropertyID FROM SdlRoomTypeFacilities R WITH (NOLOCK) INNER JOIN SxRoomTypeFacilities X WITH (NOLOCK) ON X.RoomTypeFacilityID=R.RoomTypeFacilityID WHERE X.RoomTypeID=" + pRoomTypeID.ToString();

                if (pChannelID > 0)
                {
                    query = query + " AND X.ChannelID=" + pChannelID.ToString();
                }
                if (pChannelPropertyID > 0)
                {
                    query = query + " AND X.ChannelPropertyID=" + pChannelPropertyID.ToString();
                }

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();

                    using (SqlCommand sqlComm = new SqlCommand(query, conn))
                    {
                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                roomTypeFacility = new RoomTypeFacility();
                                roomTypeFacility.RoomTypeFacilityID = SdlDB.SQLGetId(reader, 0);
                                roomTypeFacility.Description = SdlDB.SQLGetString(reader, 1);
                                roomTypeFacility.BookingComFacilityID = SdlDB.SQLGetId(reader, 2);
                                roomTypeFacility.TripAdvisorFacilityID = SdlDB.SQLGetId(reader, 3);
                                roomTypeFacility.AirbnbDescription = SdlDB.SQLGetString(reader, 4);
                                roomTypeFacility.ChannelID = SdlDB.SQLGetId(reader, 5);
                                roomTypeFacility.ChannelPropertyID = SdlDB.SQLGetId(reader, 6);

                                retval.Add(roomTypeFacility);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("SdlRoomType : Error in Room Types table, could not load Room Type details...", ex);
            }
            return retval;
        }

        /// <summary>
        /// Each matching row adds its loaded slot numbers, so several matching rows can repeat a
        /// number. For example, two rows both with image 1 give [1, 1].
        /// </summary>
        public static List<int> RoomTypeImagesExist(int pProductTypeID, int pVenueID, int pChannelID)
        {
            List<int> retval = new List<int>();
            string qry;
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                // The channel id is matched in the base WHERE for every value. A positive id also
                // requires that the type has a room mapped to that channel in SxChannelRooms.
                qry = " SELECT (CASE WHEN (X.Image1 IS NULL) THEN 0 ELSE 1 end) AS Image1Loaded," +
                    "(CASE WHEN (X.Image2 IS NULL) THEN 0 ELSE 1 end) AS Image2Loaded," +
                    "(CASE WHEN (X.Image3 IS NULL) THEN 0 ELSE 1 end) AS Image3Loaded," +
                    "(CASE WHEN (X.Image4 IS NULL) THEN 0 ELSE 1 end) AS Image4Loaded" +
                    " FROM SxChannelRoomTypes X WITH (NOLOCK) INNER JOIN SdRoomTypes R WITH (NOLOCK) ON R.VenueID=X.VenueID AND R.ProductTypeID=X.ProductTypeID" +
                    " WHERE X.VenueID=" + pVenueID.ToString() +
                    " AND X.ProductTypeID=" + pProductTypeID.ToString() +
                    " AND X.ChannelID=" + pChannelID.ToString();

                if (pChannelID > 0)
                {
                    qry = qry + " AND X.ProductTypeID IN (SELECT ProductTypeID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID.ToString() + " AND SdRooms.ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + "))";
                }

                qry = qry + " ORDER BY R.DisplaySequence, X.ProductTypeID";

                conn.Open();
                SqlCommand sqlComm = new SqlCommand(qry, conn);
                reader = sqlComm.ExecuteReader();
                while (reader.Read())
                {
                    // SQL computes the image flags as 0 or 1, so GetInt32 reads them without NULL
                    // checks.
                    if (reader.GetInt32(0) > 0)
                    {
                        retval.Add(1);
                    }
                    if (reader.GetInt32(1) > 0)
                    {
                        retval.Add(2);
                    }
                    if (reader.GetInt32(2) > 0)
                    {
                        retval.Add(3);
                    }
                    if (reader.GetInt32(3) > 0)
                    {
                        retval.Add(4);
                    }
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomType : Error in SdlRoomType table, could not check images loaded...", ex);
            }
            return retval;
        }

        /// <summary>
        /// Filters &lt;= 0 are dropped, widening the result to all properties or types of the
        /// venue.
        /// </summary>
        public static List<RoomTypeBedSetup> GetRoomTypeBedSetups(int pVenueID, int pChannelPropertyID, int pProductTypeID = -1)
        {
            RoomTypeBedSetup roomTypeBedSetup;
            roomTypeBedSetup = new RoomTypeBedSetup();
            List<RoomTypeBedSetup> retval = new List<RoomTypeBedSetup>();

            try
            {
                // There is no ORDER BY, so setups come back in whatever order SQL Server returns
                // them.
                string query = "SELECT BedSetupID ,Description ,Quantity ,Pax ,SubRoomNo ,SubRoomType ,PrivateBathroom ,ChannelPropertyID FROM SdlRoomTypeSetups (NOLOCK) WHERE VenueID=" + pVenueID.ToString();

                if (pChannelPropertyID > 0)
                {
                    query = query + " AND ChannelPropertyID=" + pChannelPropertyID.ToString();
                }
                if (pProductTypeID > 0)
                {
                    query = query + " AND ProductTypeID=" + pProductTypeID.ToString();
                }

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand sqlComm = new SqlCommand(query, conn))
                    {
                        conn.Open();

                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                roomTypeBedSetup = new RoomTypeBedSetup();
                                roomTypeBedSetup.VenueID = pVenueID;
                                // ProductTypeID is copied from the argument, so it is -1 when the
                                // query was not filtered by type.
                                roomTypeBedSetup.ProductTypeID = pProductTypeID;
                                roomTypeBedSetup.BedSetupID = SdlDB.SQLGetId(reader, 0);
                                roomTypeBedSetup.Description = SdlDB.SQLGetString(reader, 1);
                                // Quantity is read through SQLGetId, while SaveRoomTypeBedSetups
                                // writes it as a Float.
                                roomTypeBedSetup.Quantity = SdlDB.SQLGetId(reader, 2);
                                roomTypeBedSetup.Pax = SdlDB.SQLGetId(reader, 3);
                                // SubRoomNo is read as an int and stored as text, so a NULL column
                                // becomes the string form of the SQLGetId "no id" value rather
                                // than an empty string.
                                roomTypeBedSetup.SubRoomNo = (SdlDB.SQLGetId(reader, 4)).ToString();
                                roomTypeBedSetup.SubRoomType = SdlDB.SQLGetString(reader, 5);
                                // Convert.ToBoolean on the raw value accepts a bit column or any
                                // value it can convert, and NULL gives false.
                                roomTypeBedSetup.PrivateBathroom = (!reader.IsDBNull(6) && Convert.ToBoolean(reader[6]));
                                roomTypeBedSetup.ChannelPropertyID = SdlDB.SQLGetId(reader, 7);

                                retval.Add(roomTypeBedSetup);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("SdlRoomTypeSetups : Error in Room Types table, could not load Room Type details...", ex);
            }
            return retval;
        }

        /// <summary>
        /// Lists the (room type, rate) pairs a channel property can sell. A pair needs month rate
        /// rows from the current month on, a type with rooms mapped to the channel under that
        /// property, and a rate linked to that channel in SXChannelRates. GROUP BY reduces the many
        /// joined room rows to one entry per pair.
        /// </summary>
        public static List<PolicySetup> GetChannelRoomRates(int pVenueID, int pChannelID, int pChannelPropertyID)
        {
            List<PolicySetup> retval = new List<PolicySetup>();

            try
            {
                // The joins run room type → month rates → rooms → channel rooms → channel rates,
                // and the channel of the channel room must equal the channel of the channel rate.
                // The rate name comes from a subquery and is NULL when SdRateNames has no row for
                // it.
                string query = "SELECT MR.ProductTypeID, MR.RateNameID, RT.ProductTypeName, " +
                    "(SELECT RN.Name FROM SdRateNames RN WITH (NOLOCK) WHERE RN.RateNameID = MR.RateNameID AND RN.VenueID=RT.VenueID) " +
                    "FROM SdRoomTypes RT WITH (NOLOCK) INNER JOIN SdMonthRates MR WITH (NOLOCK) ON RT.VenueID=MR.VenueID AND RT.ProductTypeID=MR.ProductTypeID " +
                    "INNER JOIN SdRooms R WITH (NOLOCK) ON RT.VenueID=R.VenueID AND RT.ProductTypeID=R.ProductTypeID " +
                    "INNER JOIN SXChannelRooms X WITH (NOLOCK) ON X.VenueID=R.VenueID AND X.ProductID=R.ProductID " +
                    "INNER JOIN SXChannelRates XR WITH (NOLOCK) ON MR.VenueID=XR.VenueID AND MR.RateNameID=XR.RateNameID AND X.ChannelID=XR.ChannelID";

                // Online channels additionally require a usable rate code for the room type and
                // rate: not NULL, not empty and not "?".
                if (SdlDB.IsOnlineChannel(pChannelID))
                {
                    query += " INNER JOIN SxRateCodes XRC WITH (NOLOCK) ON MR.VenueID=XRC.VenueID AND MR.RateNameID=XRC.RateNameID AND X.ChannelID=XRC.ChannelID AND XRC.ProductTypeID=MR.ProductTypeID AND XRC.RateCode IS NOT NULL AND XRC.RateCode <> '' AND XRC.RateCode <> '?'";
                }

                query = query + " WHERE RT.VenueID=" + pVenueID.ToString();
                // Rates are linked through the channel rooms of the given property. A property <=
                // 0 selects the rooms that have no property.
                query = query + " AND X.ChannelPropertyID" + (pChannelPropertyID > 0 ? "=" + pChannelPropertyID.ToString() : " IS NULL");
                // Only rate months from the current month onward count. For example, in 2024-06
                // the month 2024-06 and any month of 2025 qualify, but 2024-05 does not.
                query += " AND MR.ProductTypeID IS NOT NULL AND ((MR.Yearval > YEAR(GETDATE())) OR (MR.Yearval = YEAR(GETDATE()) AND MR.Monthval >= MONTH(GETDATE())))";
                // With pChannelID <= 0 no channel filter is added, so pairs come back for every
                // channel that has rooms under the property.
                if (pChannelID > 0)
                {
                    query = query + " AND XR.ChannelID=" + pChannelID.ToString();
                }
                query += " GROUP BY RT.VenueID, MR.ProductTypeID, MR.RateNameID, RT.ProductTypeName";

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand sqlComm = new SqlCommand(query, conn))
                    {
                        conn.Open();

                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                SdlRoomType.PolicySetup policySetup;
                                policySetup = new SdlRoomType.PolicySetup();
                                policySetup.ProductTypeID = SdlDB.SQLGetId(reader, 0);
                                policySetup.RateNameID = SdlDB.SQLGetId(reader, 1);
                                policySetup.ProductTypeName = SdlDB.SQLGetString(reader, 2);
                                policySetup.RateName = SdlDB.SQLGetString(reader, 3);

                                // Rows with no real room type are skipped.
                                if (policySetup.ProductTypeID > 0) //Exclude Exchange/Internal/All entries
                                {
                                    retval.Add(policySetup);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("SdlRoomTypeSetups : Error in Room Types table, could not load Room Type details...", ex);
            }
            return retval;
        }

        /// <summary>
        /// This overload ignores channel properties and channel rooms. Rates are joined only
        /// through SXChannelRates, so a room type qualifies without any room being mapped to the
        /// channel.
        /// </summary>
        public static List<PolicySetup> GetChannelRoomRates(int pVenueID, int pChannelID)
        {
            List<PolicySetup> retval = new List<PolicySetup>();

            try
            {
                StringBuilder query = new StringBuilder();

                query.Append("SELECT MR.ProductTypeID, MR.RateNameID, RT.ProductTypeName,");
                query.Append("(SELECT RN.Name FROM SdRateNames RN WITH (NOLOCK) WHERE RN.RateNameID = MR.RateNameID AND RN.VenueID=RT.VenueID)");
                query.Append(" FROM SdRoomTypes RT WITH (NOLOCK)");
                query.Append(" INNER JOIN SdMonthRates MR WITH (NOLOCK) ON RT.VenueID=MR.VenueID AND RT.ProductTypeID=MR.ProductTypeID");
                // Rates are joined by venue and rate only. Without a channel filter, any rate
                // linked to any channel qualifies.
                query.Append(" INNER JOIN SXChannelRates XR WITH (NOLOCK) ON MR.VenueID=XR.VenueID AND MR.RateNameID=XR.RateNameID");
                query.Append(" WHERE RT.VenueID=" + pVenueID.ToString());
                query.Append(" AND MR.ProductTypeID IS NOT NULL");
                query.Append(" AND ((MR.Yearval > YEAR(GETDATE()))");
                query.Append(" OR (MR.Yearval = YEAR(GETDATE()) AND MR.Monthval >= MONTH(GETDATE())))");

                if (pChannelID > 0)
                {
                    query.Append(" AND XR.ChannelID=" + pChannelID.ToString());
                }
                query.Append(" GROUP BY RT.VenueID, MR.ProductTypeID, MR.RateNameID, RT.ProductTypeName");

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand sqlComm = new SqlCommand(query.ToString(), conn))
                    {
                        conn.Open();

                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                SdlRoomType.PolicySetup policySetup;
                                policySetup = new SdlRoomType.PolicySetup();
                                policySetup.ProductTypeID = SdlDB.SQLGetId(reader, 0);
                                policySetup.RateNameID = SdlDB.SQLGetId(reader, 1);
                                policySetup.ProductTypeName = SdlDB.SQLGetString(reader, 2);
                                policySetup.RateName = SdlDB.SQLGetString(reader, 3);

                                // Here both the room type and the rate name must be real ids.
                                if (policySetup.ProductTypeID > 0 && policySetup.RateNameID > 0) //Exclude Exchange/Internal/All entries
                                {
                                    retval.Add(policySetup);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("SdlRoomTypeSetups : Error in Room Types table, could not load Room Type details...", ex);
            }
            return retval;
        }

        /// <summary>
        /// This replaces the bed setups of a venue and property in one transaction: the old rows
        /// are deleted, then each entry is inserted. With pProductTypeID &lt;= 0, the delete covers
        /// every product type of that property.
        /// </summary>
        public static bool SaveRoomTypeBedSetups(List<RoomTypeBedSetup> pRoomTypeBedSetup, int pVenueID, int pChannelPropertyID, int pProductTypeID = -1)
        {
            // 0 and negative values both mean "no property" and match rows whose ChannelPropertyID
            // is NULL.
            if (pChannelPropertyID <= 0)
            {
                pChannelPropertyID = -1;
            }

            string qry;
            bool retval = false;
            try
            {
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    SqlTransaction sqlTrans = null;
                    try
                    {
                        // Clear old records
                        qry = "DELETE FROM SdlRoomTypeSetups WHERE VenueID=" + pVenueID.ToString();
                        // The property condition becomes IS NULL for -1, so only setups stored
                        // without a property are replaced in that case.
                        qry = qry + " AND ChannelPropertyID" + (pChannelPropertyID > 0 ? "=" + pChannelPropertyID.ToString() : " IS NULL");
                        if (pProductTypeID > 0)
                        {
                            qry = qry + " AND ProductTypeID=" + pProductTypeID.ToString();
                        }

                        conn.Open();
                        // The transaction starts after the delete text is built, and the delete
                        // and every insert run inside it.
                        sqlTrans = conn.BeginTransaction();

                        using (SqlCommand sqlComm = new SqlCommand(qry, conn))
                        {
                            sqlComm.Transaction = sqlTrans;
                            // This result is overwritten by the inserts. The method returns true
                            // whenever the commit succeeds, even if nothing was deleted or
                            // inserted.
                            retval = (sqlComm.ExecuteNonQuery() > 0);
                        }

                        // Insert new records
                        if (!SdlDB.ListIsNullOrEmpty(pRoomTypeBedSetup))
                        {
                            for (int i = 0; i < pRoomTypeBedSetup.Count; i++)
                            {
                                qry = "INSERT INTO SdlRoomTypeSetups ( ProductTypeID ,VenueID ,Description ,Quantity ,Pax ,SubRoomNo ,SubRoomType ,PrivateBathroom ,ChannelPropertyID ) VALUES ( @ProductTypeID ,@VenueID ,@Description ,@Quantity ,@Pax ,@SubRoomNo ,@SubRoomType ,@PrivateBathroom ,@ChannelPropertyID )";

                                using (SqlCommand sqlComm = new SqlCommand(qry, conn))
                                {
                                    sqlComm.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                                    // Each row keeps its own ProductTypeID from the list, not
                                    // pProductTypeID. Entries for other types are inserted, but
                                    // only pProductTypeID's old rows were deleted.
                                    sqlComm.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRoomTypeBedSetup[i].ProductTypeID);
                                    sqlComm.Parameters.Add("@Description", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pRoomTypeBedSetup[i].Description, false);
                                    // Quantity is an int in the struct but is sent as Float to
                                    // match the column type.
                                    sqlComm.Parameters.Add("@Quantity", SqlDbType.Float).Value = pRoomTypeBedSetup[i].Quantity;
                                    sqlComm.Parameters.Add("@Pax", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRoomTypeBedSetup[i].Pax);
                                    sqlComm.Parameters.Add("@SubRoomNo", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pRoomTypeBedSetup[i].SubRoomNo, false);
                                    sqlComm.Parameters.Add("@SubRoomType", SqlDbType.VarChar).Value = SdlDB.setStringPar(pRoomTypeBedSetup[i].SubRoomType, false);
                                    sqlComm.Parameters.Add("@PrivateBathroom", SqlDbType.Bit).Value = pRoomTypeBedSetup[i].PrivateBathroom;
                                    // Every inserted row gets the property from the arguments,
                                    // overriding the ChannelPropertyID field of the entry.
                                    sqlComm.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);

                                    sqlComm.Transaction = sqlTrans;
                                    retval = (sqlComm.ExecuteNonQuery() > 0);

                                    if (!retval)
                                    {
                                        // The first insert that affects no row ends the loop, and
                                        // the rows before it are still committed.
                                        break;
                                    }
                                }
                            }

                        }

                        sqlTrans.Commit();

                        return true;
                    }
                    catch (Exception ex)
                    {
                        // This catch does not roll back explicitly. Leaving the using block closes
                        // the connection, which rolls back the open transaction. The error is
                        // logged here and again by the outer catch, and it is wrapped twice.
                        SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                        throw new Exception("SdlRoomTypeSetups : Error in Room Types setup table, could not save Room Type details...", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomTypeSetups : Error in Room Types setup table, could not save Room Type details...", ex);
            }
        }

        /// <summary>
        /// A property &lt;= 0 selects the rows with no property (NULL).
        /// </summary>
        public static List<PolicySetup> GetPolicySetups(int pVenueID, int pChannelPropertyID)
        {
            PolicySetup policySetup;
            policySetup = new PolicySetup();
            List<PolicySetup> retval = new List<PolicySetup>();

            try
            {
                // Entries for any type or rate of the property are returned, with ProductTypeID
                // and RateNameID exactly as stored.
                string query = "SELECT PolicySetupID ,ProductTypeID ,RateNameID ,CancelChargeBefore ,CancelUntil ,CancelChargeAfter ,MealPlan FROM SdlPolicySetups (NOLOCK) WHERE VenueID=" + pVenueID.ToString();
                query = query + " AND ChannelPropertyID" + (pChannelPropertyID > 0 ? "=" + pChannelPropertyID.ToString() : " IS NULL");

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand sqlComm = new SqlCommand(query, conn))
                    {
                        conn.Open();

                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                policySetup = new PolicySetup();
                                // VenueID is copied from the argument, and ProductTypeName and
                                // RateName stay null.
                                policySetup.VenueID = pVenueID;
                                policySetup.PolicySetupID = SdlDB.SQLGetId(reader, 0);
                                policySetup.ProductTypeID = SdlDB.SQLGetId(reader, 1);
                                policySetup.RateNameID = SdlDB.SQLGetId(reader, 2);
                                policySetup.CancelChargeBefore = SdlDB.SQLGetString(reader, 3);
                                policySetup.CancelUntil = SdlDB.SQLGetString(reader, 4);
                                policySetup.CancelChargeAfter = SdlDB.SQLGetString(reader, 5);
                                policySetup.MealPlan = SdlDB.SQLGetString(reader, 6);

                                retval.Add(policySetup);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("SdlPolicySetups : Error in SdlPolicySetups table, could not load policy setup details...", ex);
            }
            return retval;
        }

        /// <summary>
        /// This replaces all policy setups of a venue and property. The old rows are deleted and
        /// the list is inserted in one transaction, which is rolled back on any error.
        /// </summary>
        public static bool SavePolicySetups(List<PolicySetup> pPolicySetups, int pVenueID, int pChannelPropertyID)
        {
            if (pChannelPropertyID <= 0)
            {
                pChannelPropertyID = -1;
            }

            bool retval = false;
            try
            {
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    SqlTransaction sqlTrans = null;
                    try
                    {
                        // Unlike SaveRoomTypeBedSetups, there is no product type filter, so the
                        // whole set for the venue and property is replaced.
                        string qry = "DELETE FROM SdlPolicySetups WHERE VenueID=" + pVenueID.ToString();
                        qry = qry + " AND ChannelPropertyID" + (pChannelPropertyID > 0 ? "=" + pChannelPropertyID.ToString() : " IS NULL");

                        conn.Open();
                        sqlTrans = conn.BeginTransaction();

                        using (SqlCommand sqlComm = new SqlCommand(qry, conn))
                        {
                            sqlComm.Transaction = sqlTrans;
                            retval = (sqlComm.ExecuteNonQuery() > 0);
                        }

                        if (!SdlDB.ListIsNullOrEmpty(pPolicySetups))
                        {
                            for (int i = 0; i < pPolicySetups.Count; i++)
                            {
                                qry = "INSERT INTO SdlPolicySetups ( VenueID ,ProductTypeID ,RateNameID ,CancelChargeBefore ,CancelUntil ,CancelChargeAfter ,MealPlan ,ChannelPropertyID ) VALUES ( @VenueID ,@ProductTypeID ,@RateNameID ,@CancelChargeBefore ,@CancelUntil ,@CancelChargeAfter ,@MealPlan ,@ChannelPropertyID )";

                                using (SqlCommand sqlComm = new SqlCommand(qry, conn))
                                {
                                    sqlComm.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                                    sqlComm.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pPolicySetups[i].ProductTypeID);
                                    sqlComm.Parameters.Add("@RateNameID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pPolicySetups[i].RateNameID);
                                    sqlComm.Parameters.Add("@CancelChargeBefore", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pPolicySetups[i].CancelChargeBefore, true);
                                    sqlComm.Parameters.Add("@CancelUntil", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pPolicySetups[i].CancelUntil, true);
                                    sqlComm.Parameters.Add("@CancelChargeAfter", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pPolicySetups[i].CancelChargeAfter, true);
                                    sqlComm.Parameters.Add("@MealPlan", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pPolicySetups[i].MealPlan, true);
                                    sqlComm.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);

                                    sqlComm.Transaction = sqlTrans;
                                    // The first insert that affects no row ends the loop, and the
                                    // rows inserted before it are still committed.
                                    retval = (sqlComm.ExecuteNonQuery() > 0);

                                    if (!retval)
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        sqlTrans.Commit();

                        // The method reports success once the commit succeeds, whatever the delete
                        // and insert counts were.
                        retval = true;
                    }
                    catch (Exception ex)
                    {
                        // This catch logs through APIWriteLog rather than WriteLog, then rolls
                        // back explicitly.
                        SdlDB.APIWriteLog(pVenueID, ex, SdlDB.LogType.System);
                        if (sqlTrans != null)
                        {
                            sqlTrans.Rollback();
                        }
                        throw new Exception("SdlPolicySetups : Error in SdlPolicySetups table, could not save policy setup details...", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // The outer catch wraps again, so the database error sits two InnerException
                // levels below the exception the caller receives.
                throw new Exception("SdlPolicySetups : Error in SdlPolicySetups table, could not save policy setup details...", ex);
            }
            return retval;
        }

        /// <summary>
        /// This returns the per-channel limits and image flags for every room type of a venue, one
        /// entry per SxChannelRoomTypes row (there can be several properties per type). It returns
        /// an empty list, never null, when there are none.
        /// </summary>
        public static List<ChannelRoomType> GetChannelRoomTypes(int pVenueID, int pChannelID)
        {
            List<ChannelRoomType> retval = new List<ChannelRoomType>();

            try
            {
                // There is no ORDER BY. When several properties have a row for the same type, the
                // row that the first-match loops in LoadAll and GetMaxPax pick depends on the
                // order SQL Server returns.
                string query = "SELECT ChannelPropertyID ,ProductTypeID ,MaxPax ,MaxPaxAdult ,MaxPaxChildren ,MaxPaxChild1 ,MaxPaxChild2 ,MaxPaxChild3 ,(CASE WHEN (Image1 IS NULL) THEN 0 ELSE 1 END) AS Image1Loaded ,(CASE WHEN (Image2 IS NULL) THEN 0 ELSE 1 END) AS Image2Loaded ,(CASE WHEN (Image3 IS NULL) THEN 0 ELSE 1 END) AS Image3Loaded ,(CASE WHEN (Image4 IS NULL) THEN 0 ELSE 1 END) AS Image4Loaded ,ChannelFullSync ,OnlineRoomType ,ChannelName FROM SxChannelRoomTypes WITH (NOLOCK) WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString();

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand sqlComm = new SqlCommand(query, conn))
                    {
                        conn.Open();

                        using (SqlDataReader reader = sqlComm.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                SdlRoomType.ChannelRoomType channelRoomType;
                                channelRoomType = new SdlRoomType.ChannelRoomType();
                                // ChannelPropertyID and ProductTypeID go through SQLGetId, and the
                                // overlay loops compare these values with the room types'
                                // ProductTypeID.
                                channelRoomType.ChannelPropertyID = SdlDB.SQLGetId(reader, 0);
                                channelRoomType.ProductTypeID = SdlDB.SQLGetId(reader, 1);
                                // The max pax columns are read as Int16, so their database type
                                // must be smallint. Reading an int column here throws.
                                channelRoomType.MaxPax = (!reader.IsDBNull(2)) ? reader.GetInt16(2) : 0;
                                channelRoomType.MaxPaxAdult = (!reader.IsDBNull(3)) ? reader.GetInt16(3) : 0;
                                channelRoomType.MaxPaxChildren = (!reader.IsDBNull(4)) ? reader.GetInt16(4) : 0;
                                channelRoomType.MaxPaxChild1 = (!reader.IsDBNull(5)) ? reader.GetInt16(5) : 0;
                                channelRoomType.MaxPaxChild2 = (!reader.IsDBNull(6)) ? reader.GetInt16(6) : 0;
                                channelRoomType.MaxPaxChild3 = (!reader.IsDBNull(7)) ? reader.GetInt16(7) : 0;
                                channelRoomType.ImagesLoaded = new List<int>();
                                // Image slots are reported by number. For example, images in slots
                                // 1 and 3 produce [1, 3].
                                if (reader.GetInt32(8) > 0)
                                {
                                    channelRoomType.ImagesLoaded.Add(1);
                                }
                                if (reader.GetInt32(9) > 0)
                                {
                                    channelRoomType.ImagesLoaded.Add(2);
                                }
                                if (reader.GetInt32(10) > 0)
                                {
                                    channelRoomType.ImagesLoaded.Add(3);
                                }
                                if (reader.GetInt32(11) > 0)
                                {
                                    channelRoomType.ImagesLoaded.Add(4);
                                }
                                // ChannelFullSync goes through SQLGetBoolean, so a NULL becomes
                                // whatever that helper returns.
                                channelRoomType.ChannelFullSync = SdlDB.SQLGetBoolean(reader, 12);
                                channelRoomType.OnlineRoomType = SdlDB.SQLGetString(reader, 13);
                                channelRoomType.ChannelName = SdlDB.SQLGetString(reader, 14);
                                retval.Add(channelRoomType);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlPolicySetups : Error in SxChannelRoomTypes table, could not load channel room types...", ex);
            }
            return retval;
        }
    }
}
