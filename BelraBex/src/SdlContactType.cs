/*
 * Describes one contact type: an id, a name and two integer flags read from the database. DataFlag
 * is a bit mask, and each has...Data property tests one bit of it against a value of
 * Enums.ContactTypeRequiredData, while mustDisplay is derived from DisplayFlag. These boolean
 * properties are computed only: their setters discard the value given, so the flags change only
 * through DataFlag and DisplayFlag.
 */
namespace BelraBex
{
    public class SdlContactType : SdlLookupElement
    {
        #region attributes

        private string mName;
        private int mContactTypeID;
        private int mDataFlag;
        private int mDisplayFlag;

        #endregion attributes

        /// <summary>
        /// Any positive display flag means shown, so both 0 and negative values read as hidden.
        /// </summary>
        public bool mustDisplay
        {
            get
            {
                return mDisplayFlag > 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// Each of these properties tests a single bit: with DataFlag 5, a flag whose enum value is
        /// 4 gives true and one whose value is 2 gives false. The &gt; 0 test assumes a positive
        /// enum value.
        /// </summary>
        public bool hasGeneralData
        {
            get
            {
                return (mDataFlag & (int)Enums.ContactTypeRequiredData.GeneralData) > 0;
            }
            set
            {
            }
        }
        public bool hasEmployeeData
        {
            get
            {
                return (mDataFlag & (int)Enums.ContactTypeRequiredData.EmployeeData) > 0;
            }
            set
            {
            }
        }
        public bool hasFamilyData
        {
            get
            {
                return (mDataFlag & (int)Enums.ContactTypeRequiredData.FamilyData) > 0;
            }
            set
            {
            }
        }
        public bool hasCommHistData
        {
            get
            {
                return (mDataFlag & (int)Enums.ContactTypeRequiredData.CommHistData) > 0;
            }
            set
            {
            }
        }
        public bool hasAddressData
        {
            get
            {
                return (mDataFlag & (int)Enums.ContactTypeRequiredData.AddressData) > 0;
            }
            set
            {
            }
        }
        public bool hasProfileData
        {
            get
            {
                return (mDataFlag & (int)Enums.ContactTypeRequiredData.ProfileData) > 0;
            }
            set
            {
            }
        }
        public bool hasInterestData
        {
            get
            {
                return (mDataFlag & (int)Enums.ContactTypeRequiredData.InterestData) > 0;
            }
            set
            {
            }
        }
        public bool hasTasksData
        {
            get
            {
                return (mDataFlag & (int)Enums.ContactTypeRequiredData.TasksData) > 0;
            }
            set
            {
            }
        }

        public string ContactTypeName
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// Setting this is the only way to change what the has...Data properties return.
        /// </summary>
        public int DataFlag
        {
            get { return mDataFlag; }
            set { mDataFlag = value; }
        }

        public int DisplayFlag
        {
            get { return mDisplayFlag; }
            set { mDisplayFlag = value; }
        }
        public int ContactTypeID
        {
            get { return mContactTypeID; }
            set { mContactTypeID = value; }
        }
    }
}
