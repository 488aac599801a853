/*
 * Maps rows of the SdContacts table to SdlContact objects and back, using hand-built SQL over
 * connections from SdlDB.newConnection. load reads one row, SearchContacts does name-prefix
 * searches within a venue or channel, and LoadAllContacts sits behind three public wrappers; all
 * three read the same 37-column list, so ordinals 0 to 36 must stay in step with their SELECT
 * text. save first resolves Row_ContactID to choose between INSERT and UPDATE, then cuts strings
 * to lengths that getColumnLengths reads from INFORMATION_SCHEMA before binding parameters. Static
 * helpers delete contacts that no reservation references, and insert or list SdSurveys rows
 * through the nested Survey struct.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;

namespace LANREVO
{

	/// <summary>
	/// The runtime serializers can write instances of this class; all instance state lives in the
	/// private fields below, including the card and identity values.
	/// </summary>
	[Serializable()]	
	public class SdlContact
	{
	    /// <summary>
	    /// Channel the contact is tied to. It is -1 after construction, and every loader reads it
	    /// from ordinal 35 through SdlDB.SQLGetId.
	    /// </summary>
	    private int     mChannelID;
		/// <summary>
		/// Key of the SdContacts row. save treats a value of zero or less as "insert", and after an
		/// insert this field receives the key returned by OUTPUT inserted.Row_ContactID.
		/// </summary>
		private	int		mRow_ContactID;
		/// <summary>
		/// getRow_ContactID uses this together with mVenueID to find an existing row when
		/// mRow_ContactID does not point at one.
		/// </summary>
		private	int		mContactID;
		/// <summary>
		/// LoadAllAccountContacts filters on this column (CompanyID equal to the account id).
		/// </summary>
		private	int		mCompanyID;
		private	int		mVenueID;
        private string  mIdentityNumber;
		private	string	mPosition;
		private	string	mTitle;
		private	string	mFirstName;
		private	string	mLastName;
		private	string	mEmail;
		private	string	mFaxHome;
		private	string	mCell;
		private	string	mTellHome;
		private	string	mTellWork;
		private	string	mAddress;
		private	string	mAddressCode;
		private	string	mAddressCity;
		private	string	mAddressCountry;
		/// <summary>
		/// Meaningful only while mBirthDateKnown is true. Loaders store SqlDateTime.MinValue and
		/// clear the flag for a NULL column, and save writes NULL whenever the flag is false,
		/// whatever date is held here.
		/// </summary>
		private DateTime mBirthDate;
		private bool     mBirthDateKnown;
		/// <summary>
		/// Follows the same known-flag rule as mBirthDate: the date is written only when
		/// mAnniversaryDateKnown is true.
		/// </summary>
		private DateTime mAnniversaryDate;
		private bool     mAnniversaryDateKnown;
		private	string	mCarReg;
		private	string	mSpecialRequirements;
		private	string	mCCardType;
		private	string	mCCardNumber;
		private	string	mCCardHolderName;
		private	string	mCCardCVVCode;
		/// <summary>
		/// Expiry month and year default to 1 and 2004 in the constructor, and load and
		/// LoadAllContacts use the same values when the columns are NULL.
		/// </summary>
		private	int		mCCardExpMonth;
		private	int		mCCardExpYear;
		private bool	mIsBlackListed;
		private	string	mUserText1;
		private	string	mUserText2;
		/// <summary>
		/// When true, save skips its Row_ContactID lookup and uses mRow_ContactID exactly as the
		/// caller left it.
		/// </summary>
		private	bool	mIsCRSContact;
        private string  mNationality;
        private string  mPassportNumber;
        private string  mAddressProvince;
        /// <summary>
        /// The only string field that save binds without cutting it to a column length, because
        /// ColumnLengths has no entry for it.
        /// </summary>
        private string mChannelEmailAddress;

       public int ChannelID
       {
           get { return mChannelID; }
           set { mChannelID = value; }
       }

        /// <summary>
        /// Callers that assign BirthDate must also set this to true. The BirthDate setter leaves
        /// the flag alone, so save would otherwise store NULL.
        /// </summary>
        public bool BirthDateKnown
        {
            get { return mBirthDateKnown; }
            set { mBirthDateKnown = value; }
        }
        /// <summary>
        /// Same role for AnniversaryDate: save writes that date only while this flag is true.
        /// </summary>
        public bool AnniversaryDateKnown
        {
            get { return mAnniversaryDateKnown; }
            set { mAnniversaryDateKnown = value; }
        }

        public string AddressProvince
        {
            get { return mAddressProvince; }
            set { mAddressProvince = value; }
        }

        public string PassPortNumber
        {
            get { return mPassportNumber; }
            set { mPassportNumber = value; }
        }

		public	int		Row_ContactID
		{
			get	{	return mRow_ContactID;	}
			set	{	mRow_ContactID = value;	}
		}

		public	int		ContactID
		{
			get	{	return mContactID;	}
			set	{	mContactID = value;	}
		}

		public	int		CompanyID
		{
			get	{	return mCompanyID;	}
			set	{	mCompanyID = value;	}
		}

		public	int		VenueID
		{
			get	{	return mVenueID;	}
			set	{	mVenueID = value;	}
		}

        public string IdentityNumber
        { 
            get {return mIdentityNumber; }
            set { mIdentityNumber = value;}        
        }

		public	string	Position
		{
			get	{	return mPosition;	}
			set	{	mPosition = value;	}
		}

		public	string	Title
		{
			get	{	return mTitle;	}
			set	{	mTitle = value;	}
		}

		public	string	FirstName
		{
			get	{	return mFirstName;	}
			set	{	mFirstName = value;	}
		}

		public	string	LastName
		{
			get	{	return mLastName;	}
			set	{	mLastName = value;	}
		}

		public	string	Email
		{
			get	{	return mEmail;	}
			set	{	mEmail = value;	}
		}

		public	string	FaxHome
		{
			get	{	return mFaxHome;}
			set	{	mFaxHome = value;	}
		}

		public	string	Cell
		{
			get	{	return mCell;	}
			set	{	mCell = value;	}
		}

		public	string	TellHome
		{
			get	{	return mTellHome;	}
			set	{	mTellHome = value;	}
		}

		public	string	TellWork
		{
			get	{	return mTellWork;	}
			set	{	mTellWork = value;	}
		}

		public	string	Address
		{
			get	{	return mAddress;	}
			set	{	mAddress = value;	}
		}

		public	string	AddressCode
		{
			get	{	return mAddressCode;	}
			set	{	mAddressCode = value;	}
		}

		public	string	AddressCity
		{
			get	{	return mAddressCity;	}
			set	{	mAddressCity = value;	}
		}

		public	string	AddressCountry
		{
			get	{	return mAddressCountry;	}
			set	{	mAddressCountry = value;	}
		}

		/// <summary>
		/// Assigning a date here does not mark it known; see BirthDateKnown.
		/// </summary>
		public	DateTime BirthDate
		{
			get	{	return mBirthDate;	}
			set	{	mBirthDate = value;	}
		}

		/// <summary>
		/// Assigning a date here does not mark it known; see AnniversaryDateKnown.
		/// </summary>
		public	DateTime AnniversaryDate
		{
			get	{	return mAnniversaryDate;	}
			set	{	mAnniversaryDate = value;	}
		}

		public	string	CarReg
		{
			get	{	return mCarReg;	}
			set	{	mCarReg = value;	}
		}

		public	string	SpecialRequirements
		{
			get	{	return mSpecialRequirements;	}
			set	{	mSpecialRequirements = value;	}
		}

		public	string	CCardType
		{
			get	{	return mCCardType;	}
			set	{	mCCardType = value;	}
		}

		public	string	CCardNumber
		{
			get	{	return mCCardNumber;	}
			set	{	mCCardNumber = value;	}
		}

		public	string	CCardHolderName
		{
			get	{	return mCCardHolderName;	}
			set	{	mCCardHolderName = value;	}
		}

		public	string	CCardCVVCode
		{
			get	{	return mCCardCVVCode;	}
			set	{	mCCardCVVCode = value;	}
		}

		public	int		CCardExpMonth
		{
			get	{	return mCCardExpMonth;	}
			set	{	mCCardExpMonth = value;	}
		}

		public	int		CCardExpYear
		{
			get	{	return mCCardExpYear;	}
			set	{	mCCardExpYear = value;	}
		}

		public	bool	IsBlackListed
		{
			get	{	return mIsBlackListed;	}
			set	{	mIsBlackListed = value;	}
		}

		public	string	UserText1
		{
			get	{	return mUserText1;	}
			set	{	mUserText1 = value;	}
		}

		public	string	UserText2
		{
			get	{	return mUserText2;	}
			set	{	mUserText2 = value;	}
		}

		public	bool	IsCRSContact
		{
			get	{	return mIsCRSContact;	}
			set	{	mIsCRSContact = value;	}
		}

        public string Nationality
        {
            get { return mNationality; }
            set { mNationality = value;  }
        }

        public string ChannelEmailAddress
        {
            get { return mChannelEmailAddress; }
            set { mChannelEmailAddress = value; }
        }

		/// <summary>
		/// Fills this instance from the SdContacts row whose Row_ContactID equals pRow_ContactID
		/// and returns true when that row exists. Ids of zero or less return false without touching
		/// the database. When no row matches, the fields keep their earlier values and the method
		/// returns false.
		/// </summary>
		public bool load(int pRow_ContactID)
		{
			if (pRow_ContactID <= 0) return false;
			
			bool result = false;
            SqlDataReader dr;
			SqlConnection dbConn = SdlDB.newConnection();
			try	
			{
                // The column order here fixes the ordinals read below. For example, 0 is
                // Row_ContactID, 12 is Nationality, 13 and 14 are the two dates, 35 is ChannelID
                // and 36 is ChannelEmailAddress. A new column must be appended here and read at
                // the next ordinal, 37.
                string sqlStatement = "SELECT Row_ContactID,ContactID,CompanyID,VenueID,Position,Title,FirstName,LastName,Email,Cell,TellHome,TellWork,Nationality,"
                    + "BirthDate,AnniversaryDate,CarReg,SpecialRequirements,CCardType,CCardNumber,CCardHolderName,CCardCVVCode,CCardExpMonth,"
                    + "CCardExpYear,IsBlackListed,UserText1,UserText2,IsCRSContact,IdentityNumber,FaxHome,Address,AddressCode,AddressCity,"
                    + "AddressCountry,PassPortNumber,AddressProvince,ChannelID,ChannelEmailAddress"
                + " FROM SdContacts WHERE Row_ContactID="
                + pRow_ContactID.ToString();
				dbConn.Open();
				SqlCommand dbCmd = new SqlCommand(sqlStatement, dbConn);
				dr = dbCmd.ExecuteReader();
				// Only the first row returned is read; result turns true only inside this branch.
				if (dr.Read())
				{
					result = true;
					mRow_ContactID		= SdlDB.SQLGetId(dr, 0);
					mContactID			= SdlDB.SQLGetId(dr, 1);
					mCompanyID			= SdlDB.SQLGetId(dr, 2);
					mVenueID			= SdlDB.SQLGetId(dr, 3);
					// NULL text columns are stored as empty strings, so every string field set by
					// a successful load is non-null.
					mPosition			= (dr.IsDBNull(4)) ? "" :		dr.GetString(4);
					mTitle				= (dr.IsDBNull(5)) ? "" :		dr.GetString(5);
					mFirstName			= (dr.IsDBNull(6)) ? "" :		dr.GetString(6);
					mLastName			= (dr.IsDBNull(7)) ? "" :		dr.GetString(7);
					mEmail				= (dr.IsDBNull(8)) ? "" :		dr.GetString(8);
					mCell				= (dr.IsDBNull(9)) ? "" :		dr.GetString(9);
					mTellHome			= (dr.IsDBNull(10)) ? "" :		dr.GetString(10);
					mTellWork			= (dr.IsDBNull(11)) ? "" :		dr.GetString(11);
					mNationality		= (dr.IsDBNull(12)) ? "" :		dr.GetString(12);
					// A NULL birth date becomes SqlDateTime.MinValue (1 January 1753) with the
					// known flag cleared. save then turns that pair back into NULL, so the value
					// round-trips unchanged.
					if (dr.IsDBNull(13))	
						{mBirthDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value; mBirthDateKnown = false;}
					else					
						{mBirthDate = dr.GetDateTime(13); mBirthDateKnown = true; }
					if (dr.IsDBNull(14))	
						{mAnniversaryDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value; mAnniversaryDateKnown = false;}
					else					
						{mAnniversaryDate = dr.GetDateTime(14); mAnniversaryDateKnown = true; }
					mCarReg				= (dr.IsDBNull(15)) ? "" :		dr.GetString(15);
					mSpecialRequirements= (dr.IsDBNull(16)) ? "" :		dr.GetString(16);
					mCCardType			= (dr.IsDBNull(17)) ? "" :	dr.GetString(17);
					mCCardNumber		= (dr.IsDBNull(18)) ? "" :	dr.GetString(18);
					mCCardHolderName	= (dr.IsDBNull(19)) ? "" :	dr.GetString(19);
					mCCardCVVCode		= (dr.IsDBNull(20)) ? "" :	dr.GetString(20);
					// A NULL expiry month or year falls back to 1 or 2004, the same values the
					// constructor assigns. A NULL blacklist or CRS flag reads as false.
					mCCardExpMonth		= (dr.IsDBNull(21)) ? 1  :	dr.GetInt32(21);
					mCCardExpYear		= (dr.IsDBNull(22)) ? 2004 :dr.GetInt32(22);
					mIsBlackListed		= (dr.IsDBNull(23)) ? false :dr.GetBoolean(23);
					mUserText1			= (dr.IsDBNull(24)) ? "" :	dr.GetString(24);
					mUserText2			= (dr.IsDBNull(25)) ? "" :	dr.GetString(25);
					mIsCRSContact		= (dr.IsDBNull(26)) ? false :dr.GetBoolean(26);
                    mIdentityNumber		= (dr.IsDBNull(27)) ? "" :  dr.GetString(27);
                    mFaxHome			= (dr.IsDBNull(28)) ? "" :  dr.GetString(28);
                    mAddress			= (dr.IsDBNull(29)) ? "" :  dr.GetString(29);
                    mAddressCode		= (dr.IsDBNull(30)) ? "" :  dr.GetString(30);
                    mAddressCity		= (dr.IsDBNull(31)) ? "" :  dr.GetString(31);
                    mAddressCountry		= (dr.IsDBNull(32)) ? "" :  dr.GetString(32);
                    mPassportNumber		= (dr.IsDBNull(33)) ? "" :  dr.GetString(33);
                    mAddressProvince	= (dr.IsDBNull(34)) ? "" :  dr.GetString(34);
                    // ChannelID is read through SdlDB.SQLGetId, like the other id columns at
                    // ordinals 0 to 3, rather than with GetInt32.
                    mChannelID = SdlDB.SQLGetId(dr, 35);
                    mChannelEmailAddress = (dr.IsDBNull(36)) ? "" : dr.GetString(36);
                }
				dr.Close();
				dbConn.Close();
			}
			catch(Exception ex)
			{
				// The connection is closed before logging. The log entry uses whatever mVenueID
				// holds at that moment: the caller's value, -1 from the constructor, or the value
				// already read from the row.
				dbConn.Close();
                SdlDB.WriteLog(ex, this.mVenueID, SdlDB.LogType.System);

				// The original exception is kept as InnerException, and the message carries the
				// requested id.
				throw new Exception(	"SdlContact : Error in Contacts table, could not load Contact ("
										+ pRow_ContactID.ToString() +")'s details...",ex);
			}
			return result;
		}



		/// <summary>
		/// Joins first and last name with one space, then trims. For FirstName "Ann" and an empty
		/// LastName the join gives "Ann " and Trim returns "Ann"; when both are empty or null the
		/// result is an empty string.
		/// </summary>
		public string getDisplayName()
		{
			return (((string.IsNullOrEmpty(mFirstName))?"":mFirstName+" ")
				+((string.IsNullOrEmpty(mLastName))?"":mLastName)).Trim();
		}

		/// <summary>
		/// Joins like getDisplayName with Title in front. Each empty or null part adds nothing, not
		/// even a space, so Title "Dr", an empty FirstName and LastName "Smith" give "Dr Smith".
		/// </summary>
		public string GetTitleNameSurname()
		{
			return ( ((string.IsNullOrEmpty(mTitle)) ? "" :mTitle + " ")
				+((string.IsNullOrEmpty(mFirstName))?"":mFirstName+" ")
				+((string.IsNullOrEmpty(mLastName))?"":mLastName)).Trim();
		}
		/// <summary>
		/// Returns contacts whose FirstName and LastName start with the given texts. The search
		/// covers VenueID and, when ChannelID is positive, every venue listed for that channel in
		/// SdVenueChannels. An empty name drops its filter, so two empty names return every contact
		/// in scope.
		/// </summary>
		public static SdlContact[] SearchContacts(string FirstName, string LastName, int ChannelID, int VenueID)
		{
			// Collected untyped and converted to SdlContact[] at the end.
			ArrayList lContacts = new ArrayList();
			SdlContact lContact = null;
			string lWhereClause = "";
            SqlConnection dbConn = SdlDB.newConnection();
            // The inner query numbers rows per Row_ContactID, and the outer WHERE rn = 1 keeps one
            // row per key, so each Row_ContactID appears at most once in the result. The
            // parenthesis opened after the inner WHERE is closed by the first character of
            // lWhereClause.
            string sqlStatement = "SELECT Row_ContactID,ContactID,CompanyID,VenueID,Position,Title,FirstName,LastName,Email,"
                + "Cell,TellHome,TellWork,Nationality,BirthDate,AnniversaryDate,CarReg,SpecialRequirements,CCardType,CCardNumber,"
                + "CCardHolderName,CCardCVVCode,CCardExpMonth,CCardExpYear,IsBlackListed,UserText1,UserText2,IsCRSContact,IdentityNumber,"
                + "FaxHome,Address,AddressCode,AddressCity,AddressCountry,PassPortNumber,AddressProvince,ChannelID,ChannelEmailAddress"
                + " FROM  (SELECT *, Row_number() OVER(PARTITION BY Row_ContactID ORDER BY Row_ContactID desc) rn from  sdContacts WHERE (VenueID = "+ VenueID.ToString();

                // The channel alternative sits inside the same parentheses as the venue test, so
                // the name conditions added later apply to both alternatives and not only to the
                // OR branch.
                if(ChannelID > 0)
                {
                    sqlStatement += " OR VenueID in (Select VenueId From SdVenueChannels Where ChannelID=" + ChannelID.ToString() + ")";
                }



            // Closes the venue group opened in the inner WHERE; it must come before any AND clause
            // is appended.
            lWhereClause += ")";

            // The name is compared with "" only. A null name passes this test, and null + "%"
            // below becomes the pattern "%", which matches any non-NULL first name.
            if (FirstName != "")
            {
                lWhereClause += " AND FirstName Like @FirstName ";
            }

            if (LastName != "")
            {
                lWhereClause += " AND LastName Like @LastName ";
            }

            // The name conditions go inside the derived table, before the row numbering is
            // filtered, so rn = 1 picks among rows that already match the names.
            sqlStatement += lWhereClause;
            // Example with VenueID 5, ChannelID 0, FirstName "Jo" and an empty LastName: the query
            // ends in "WHERE (VenueID = 5) AND FirstName Like @FirstName ) t WHERE rn = 1", and
            // @FirstName is bound to "Jo%".
            sqlStatement += ") t WHERE  rn = 1 ";

			try	
			{


				dbConn.Open();
				SqlCommand dbCmd = new SqlCommand(sqlStatement, dbConn);
				dbCmd.CommandType = CommandType.Text;
				// Each parameter is added under the same condition that added its placeholder, so
				// placeholders and parameters stay paired. The trailing % turns LIKE into a prefix
				// match.
				if (FirstName != "") { dbCmd.Parameters.Add("@FirstName", SqlDbType.NVarChar).Value = FirstName + "%"; }
				if (LastName != "") { dbCmd.Parameters.Add("@LastName", SqlDbType.NVarChar).Value = LastName + "%"; }
				SqlDataReader dr = dbCmd.ExecuteReader();
                
				while (dr.Read())
				{
                    // A new instance per row is needed because the list stores references; reusing
                    // one object would leave every entry showing the last row.
                    lContact = new SdlContact();
					lContact.Row_ContactID		= SdlDB.SQLGetId(dr, 0);
					lContact.ContactID			= SdlDB.SQLGetId(dr, 1) ;
					lContact.CompanyID			= SdlDB.SQLGetId(dr, 2) ;
					lContact.VenueID			= SdlDB.SQLGetId(dr, 3) ;
					lContact.Position			= (dr.IsDBNull(4)) ? "" :		dr.GetString(4);
					lContact.Title				= (dr.IsDBNull(5)) ? "" :		dr.GetString(5);
					lContact.FirstName			= (dr.IsDBNull(6)) ? "" :		dr.GetString(6);
					lContact.LastName			= (dr.IsDBNull(7)) ? "" :		dr.GetString(7);
					lContact.Email				= (dr.IsDBNull(8)) ? "" :		dr.GetString(8);
					lContact.Cell				= (dr.IsDBNull(9)) ? "" :		dr.GetString(9);
					lContact.TellHome			= (dr.IsDBNull(10)) ? "" :		dr.GetString(10);
					lContact.TellWork			= (dr.IsDBNull(11)) ? "" :		dr.GetString(11);
					lContact.Nationality        = (dr.IsDBNull(12)) ? "" :		dr.GetString(12);
					// Same NULL handling for dates as load: MinValue plus a cleared known flag.
					if (dr.IsDBNull(13))
					{	lContact.BirthDate			= System.Data.SqlTypes.SqlDateTime.MinValue.Value;
						lContact.BirthDateKnown = false;
					}
					else
					{	lContact.BirthDate			= dr.GetDateTime(13);
						lContact.BirthDateKnown = true;
					}
					if (dr.IsDBNull(14))
					{	lContact.AnniversaryDate	= System.Data.SqlTypes.SqlDateTime.MinValue.Value;
						lContact.AnniversaryDateKnown = false;
					}
					else
					{	lContact.AnniversaryDate	= dr.GetDateTime(14);
						lContact.AnniversaryDateKnown = true;
					}
					lContact.CarReg				= (dr.IsDBNull(15)) ? "" :		dr.GetString(15);
					lContact.SpecialRequirements= (dr.IsDBNull(16)) ? "" :		dr.GetString(16);
					lContact.CCardType			= (dr.IsDBNull(17)) ? "" :	dr.GetString(17);
					lContact.CCardNumber		= (dr.IsDBNull(18)) ? "" :	dr.GetString(18);
					lContact.CCardHolderName	= (dr.IsDBNull(19)) ? "" :	dr.GetString(19);
					lContact.CCardCVVCode		= (dr.IsDBNull(20)) ? "" :	dr.GetString(20);
					// Unlike load, the expiry month and year go through SdlDB.SQLGetId instead of
					// falling back to 1 and 2004. The flags at ordinals 23 and 26 are read with
					// GetBoolean without a NULL test, whereas load maps NULL to false.
					lContact.CCardExpMonth		= SdlDB.SQLGetId(dr, 21);
					lContact.CCardExpYear		= SdlDB.SQLGetId(dr, 22);
					lContact.IsBlackListed		= dr.GetBoolean(23);
					lContact.UserText1			= (dr.IsDBNull(24)) ? "" :	dr.GetString(24);
					lContact.UserText2			= (dr.IsDBNull(25)) ? "" :	dr.GetString(25);
					lContact.IsCRSContact		= dr.GetBoolean(26);
                    lContact.IdentityNumber		= (dr.IsDBNull(27)) ? "" :	dr.GetString(27);
                    lContact.FaxHome			= (dr.IsDBNull(28)) ? "" :	dr.GetString(28);
                    lContact.Address			= (dr.IsDBNull(29)) ? "" :	dr.GetString(29);
                    lContact.AddressCode		= (dr.IsDBNull(30)) ? "" :	dr.GetString(30);
                    lContact.AddressCity		= (dr.IsDBNull(31)) ? "" :	dr.GetString(31);
                    lContact.AddressCountry		= (dr.IsDBNull(32)) ? "" :	dr.GetString(32);
                    lContact.PassPortNumber		= (dr.IsDBNull(33)) ? "" :	dr.GetString(33);
                    lContact.AddressProvince	= (dr.IsDBNull(34)) ? "" :	dr.GetString(34);
                    lContact.ChannelID = SdlDB.SQLGetId(dr, 35);
                    lContact.ChannelEmailAddress = (dr.IsDBNull(36)) ? "" : dr.GetString(36);

					lContacts.Add(lContact );
				}
				dr.Close();
				dbConn.Close();
			}
			catch(Exception ex)
			{
				dbConn.Close();
                SdlDB.WriteLog(ex, VenueID, SdlDB.LogType.System);

				// Only the text of the original exception is kept; no InnerException is attached
				// here, unlike the other contact methods.
				throw new Exception(ex.ToString());
			}

			// ArrayList.ToArray with the element type builds the typed array; a search with no
			// matches returns an empty array, not null.
			return (SdlContact[])lContacts.ToArray(typeof(SdlContact));
		}






		/// <summary>
		/// Writes this contact to SdContacts. It inserts when no existing row can be identified and
		/// updates otherwise, and returns true whenever no exception is raised. Two side effects on
		/// the instance: string fields longer than their column are cut in place, and after an
		/// insert mRow_ContactID holds the new key.
		/// </summary>
		public	bool save()
		{
			string sqlQuery;
			SqlCommand dbCmd;
            SqlConnection dbConn = SdlDB.newConnection();
			bool isNew=false;

			try	
			{
                // For non-CRS contacts the key is resolved again. A positive mRow_ContactID is
                // kept if that row still exists; otherwise the ContactID and VenueID pair is
                // looked up, giving -1 when nothing matches.
                if (!IsCRSContact) { mRow_ContactID = getRow_ContactID(); }

                // The lengths are fetched on every save, which costs a separate query and
                // connection before the main command runs.
                SdlContact.ColumnLengths cl = getColumnLengths();

				// Example: a new SdlContact has mRow_ContactID and mContactID at -1, so the lookup
				// returns -1 and this branch builds an INSERT.
				if (mRow_ContactID <= 0)
				{
					isNew = true;
                    // OUTPUT inserted.Row_ContactID makes the INSERT return the generated key as a
                    // single value, which ExecuteScalar reads below.
                    sqlQuery = "INSERT INTO SdContacts "
                        + "(ContactID,CompanyID,VenueID,Position,Title,FirstName,LastName,Email,Cell,TellHome,TellWork,Nationality,BirthDate,AnniversaryDate,CarReg,SpecialRequirements,CCardType,CCardNumber,CCardHolderName,CCardCVVCode,CCardExpMonth,CCardExpYear,IsBlackListed,UserText1,UserText2,IsCRSContact,IdentityNumber,FaxHome,Address,AddressCode,AddressCity,AddressCountry,PassPortNumber,AddressProvince,ChannelID,ChannelEmailAddress )"
                        + " OUTPUT inserted.Row_ContactID"
                        + " VALUES (@ContactID,@CompanyID,@VenueID,@Position,@Title,@FirstName,@LastName,@Email,@Cell,@TellHome,@TellWork,@Nationality,@BirthDate,@AnniversaryDate,@CarReg,@SpecialRequirements,@CCardType,@CCardNumber,@CCardHolderName,@CCardCVVCode,@CCardExpMonth,@CCardExpYear,@IsBlackListed,@UserText1,@UserText2,@IsCRSContact,@IdentityNumber,@FaxHome,@Address,@AddressCode,@AddressCity,@AddressCountry,@PassPortNumber,@AddressProvince,@ChannelID,@ChannelEmailAddress)";
				}
				else
				{
					// The UPDATE rewrites every column, so any field still at its constructor
					// default overwrites the stored value.
					sqlQuery = "UPDATE SdContacts"
                        + " SET ContactID=@ContactID,CompanyID=@CompanyID,VenueID=@VenueID,Position=@Position,Title=@Title,FirstName=@FirstName,LastName=@LastName,Email=@Email,Cell=@Cell,TellHome=@TellHome,TellWork=@TellWork,Nationality=@Nationality,BirthDate=@BirthDate,AnniversaryDate=@AnniversaryDate,CarReg=@CarReg,SpecialRequirements=@SpecialRequirements,CCardType=@CCardType,CCardNumber=@CCardNumber,CCardHolderName=@CCardHolderName,CCardCVVCode=@CCardCVVCode,CCardExpMonth=@CCardExpMonth,CCardExpYear=@CCardExpYear,IsBlackListed=@IsBlackListed,UserText1=@UserText1,UserText2=@UserText2,IsCRSContact=@IsCRSContact,IdentityNumber=@IdentityNumber,FaxHome=@FaxHome,Address=@Address,AddressCode=@AddressCode,AddressCity=@AddressCity,AddressCountry=@AddressCountry,PassPortNumber=@PassPortNumber,AddressProvince=@AddressProvince,ChannelID=@ChannelID,ChannelEmailAddress=@ChannelEmailAddress";
					sqlQuery += " WHERE Row_ContactID=@Row_ContactID";
				}

				dbConn.Open();
				dbCmd = new SqlCommand(sqlQuery, dbConn);
				// Id values go through SdlDB.SQLSetIdParm before binding, and so do the card
				// expiry month and year further down.
				dbCmd.Parameters.Add("@ContactID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mContactID);
				dbCmd.Parameters.Add("@CompanyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCompanyID);
				dbCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);

                // Each string is cut to its column length before binding, and the shortened value
                // stays in the field. For example, a 60-character Position with a length of 50
                // keeps its first 50 characters. Null or empty strings skip the check.
                if (!string.IsNullOrEmpty(mPosition) && mPosition.Length > cl.Position) { mPosition = mPosition.Substring(0, cl.Position); }
                dbCmd.Parameters.Add("@Position", SqlDbType.VarChar).Value = SdlDB.setStringPar(mPosition,true);

                if (!string.IsNullOrEmpty(mTitle) && mTitle.Length > cl.Title) { mTitle = mTitle.Substring(0, cl.Title); }
                dbCmd.Parameters.Add("@Title", SqlDbType.VarChar).Value = SdlDB.setStringPar(mTitle,true);

                if (!string.IsNullOrEmpty(mFirstName) && mFirstName.Length > cl.FirstName) { mFirstName = mFirstName.Substring(0, cl.FirstName); }
                // Names, Email, the card holder name and the channel email are bound as NVarChar;
                // the other text fields are bound as VarChar.
                dbCmd.Parameters.Add("@FirstName", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mFirstName, true);

                if (!string.IsNullOrEmpty(mLastName) && mLastName.Length > cl.LastName) { mLastName = mLastName.Substring(0, cl.LastName); }
                dbCmd.Parameters.Add("@LastName", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mLastName, true);

                if (!string.IsNullOrEmpty(mEmail) && mEmail.Length > cl.Email) { mEmail = mEmail.Substring(0, cl.Email); }
                dbCmd.Parameters.Add("@Email", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mEmail,true);				

                if (!string.IsNullOrEmpty(mCell) && mCell.Length > cl.Cell) { mCell = mCell.Substring(0, cl.Cell); }
                dbCmd.Parameters.Add("@Cell", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCell,true);

                if (!string.IsNullOrEmpty(mTellHome) && mTellHome.Length > cl.TellHome) { mTellHome = mTellHome.Substring(0, cl.TellHome); }
                dbCmd.Parameters.Add("@TellHome", SqlDbType.VarChar).Value = SdlDB.setStringPar(mTellHome,true);

                if (!string.IsNullOrEmpty(mTellWork) && mTellWork.Length > cl.TellWork) { mTellWork = mTellWork.Substring(0, cl.TellWork); }
                dbCmd.Parameters.Add("@TellWork", SqlDbType.VarChar).Value = SdlDB.setStringPar(mTellWork,true);

				if (!string.IsNullOrEmpty(mNationality) && mNationality.Length > cl.Nationality) { mNationality = mNationality.Substring(0, cl.Nationality); }
				dbCmd.Parameters.Add("@Nationality", SqlDbType.VarChar).Value = SdlDB.setStringPar(mNationality,true);

				// When the known flag is false, NULL is written even if mBirthDate holds a real
				// date. Otherwise only the date part is stored, so 14:30 on a given day is saved
				// as midnight of that day.
				if (!mBirthDateKnown)
					{ dbCmd.Parameters.Add("@BirthDate", SqlDbType.DateTime).Value = DBNull.Value; }
				else
					{ dbCmd.Parameters.Add("@BirthDate", SqlDbType.DateTime).Value = mBirthDate.Date; }

				// The anniversary date follows the same rule: NULL unless known, and otherwise the
				// date part only.
				if (!mAnniversaryDateKnown)
					{ dbCmd.Parameters.Add("@AnniversaryDate", SqlDbType.DateTime).Value = DBNull.Value; }
				else
					{ dbCmd.Parameters.Add("@AnniversaryDate", SqlDbType.DateTime).Value = mAnniversaryDate.Date; }
			
				if (!string.IsNullOrEmpty(mCarReg) && mCarReg.Length > cl.CarReg) { mCarReg = mCarReg.Substring(0, cl.CarReg); }
				dbCmd.Parameters.Add("@CarReg", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCarReg,true);

				// The extra cl.SpecialRequirements > 0 test is needed because this length stays -1
				// when the column reports no fixed maximum, and Substring with a negative length
				// would throw.
				if (!string.IsNullOrEmpty(mSpecialRequirements) && mSpecialRequirements.Length > cl.SpecialRequirements && cl.SpecialRequirements>0) { mSpecialRequirements = mSpecialRequirements.Substring(0, cl.SpecialRequirements); }
				dbCmd.Parameters.Add("@SpecialRequirements", SqlDbType.VarChar).Value = SdlDB.setStringPar(mSpecialRequirements,true);

				if (!string.IsNullOrEmpty(mCCardType) && mCCardType.Length > cl.CCardType) { mCCardType = mCCardType.Substring(0, cl.CCardType); }
				dbCmd.Parameters.Add("@CCardType", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCCardType,true);

				if (!string.IsNullOrEmpty(mCCardNumber) && mCCardNumber.Length > cl.CCardNumber) { mCCardNumber = mCCardNumber.Substring(0, cl.CCardNumber); }
				dbCmd.Parameters.Add("@CCardNumber", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCCardNumber,true);

				if (!string.IsNullOrEmpty(mCCardHolderName) && mCCardHolderName.Length > cl.CCardHolderName) { mCCardHolderName = mCCardHolderName.Substring(0, cl.CCardHolderName); }
				dbCmd.Parameters.Add("@CCardHolderName", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mCCardHolderName,true);

				if (!string.IsNullOrEmpty(mCCardCVVCode) && mCCardCVVCode.Length > cl.CCardCVVCode) { mCCardCVVCode = mCCardCVVCode.Substring(0, cl.CCardCVVCode); }
				dbCmd.Parameters.Add("@CCardCVVCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCCardCVVCode, true);

				dbCmd.Parameters.Add("@CCardExpMonth", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCCardExpMonth);
				dbCmd.Parameters.Add("@CCardExpYear", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCCardExpYear);
				// The two booleans are bound directly as Bit values.
				dbCmd.Parameters.Add("@IsBlackListed", SqlDbType.Bit).Value = mIsBlackListed;

				if (!string.IsNullOrEmpty(mUserText1) && mUserText1.Length > cl.UserText1) { mUserText1 = mUserText1.Substring(0, cl.UserText1); }
				dbCmd.Parameters.Add("@UserText1", SqlDbType.VarChar).Value = SdlDB.setStringPar(mUserText1,true);

				if (!string.IsNullOrEmpty(mUserText2) && mUserText2.Length > cl.UserText2) { mUserText2 = mUserText2.Substring(0, cl.UserText2); }
				dbCmd.Parameters.Add("@UserText2", SqlDbType.VarChar).Value = SdlDB.setStringPar(mUserText2,true);

				dbCmd.Parameters.Add("@IsCRSContact", SqlDbType.Bit).Value = mIsCRSContact;

                if (!string.IsNullOrEmpty(mIdentityNumber) && mIdentityNumber.Length > cl.IdentityNumber) { mIdentityNumber = mIdentityNumber.Substring(0, cl.IdentityNumber); }
                dbCmd.Parameters.Add("@IdentityNumber", SqlDbType.VarChar).Value = SdlDB.setStringPar(mIdentityNumber, true);

                if (!string.IsNullOrEmpty(mFaxHome) && mFaxHome.Length > cl.FaxHome) { mFaxHome = mFaxHome.Substring(0, cl.FaxHome); }
                dbCmd.Parameters.Add("@FaxHome", SqlDbType.VarChar).Value = SdlDB.setStringPar(mFaxHome, true);

                if (!string.IsNullOrEmpty(mAddress) && mAddress.Length > cl.Address) { mAddress = mAddress.Substring(0, cl.Address); }
                dbCmd.Parameters.Add("@Address", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAddress, true);

                if (!string.IsNullOrEmpty(mAddressCode) && mAddressCode.Length > cl.AddressCode) { mAddressCode = mAddressCode.Substring(0, cl.AddressCode); }
                dbCmd.Parameters.Add("@AddressCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAddressCode, true);

                if (!string.IsNullOrEmpty(mAddressCity) && mAddressCity.Length > cl.AddressCity) { mAddressCity = mAddressCity.Substring(0, cl.AddressCity); }
                dbCmd.Parameters.Add("@AddressCity", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAddressCity, true);

                if (!string.IsNullOrEmpty(mAddressCountry) && mAddressCountry.Length > cl.AddressCountry) { mAddressCountry = mAddressCountry.Substring(0, cl.AddressCountry); }
                dbCmd.Parameters.Add("@AddressCountry", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAddressCountry, true);

                if (!string.IsNullOrEmpty(mPassportNumber) && mPassportNumber.Length > cl.PassPortNumber) { mPassportNumber = mPassportNumber.Substring(0, cl.PassPortNumber); }
                dbCmd.Parameters.Add("@PassPortNumber", SqlDbType.VarChar).Value = SdlDB.setStringPar(mPassportNumber, true);

                if (!string.IsNullOrEmpty(mAddressProvince) && mAddressProvince.Length > cl.AddressProvince) { mAddressProvince = mAddressProvince.Substring(0, cl.AddressProvince); }
                dbCmd.Parameters.Add("@AddressProvince", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAddressProvince, true);

                // ChannelID goes through SdlDB.SQLSetIdParm like the other ids.
                dbCmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mChannelID);
                dbCmd.Parameters.Add("@ChannelEmailAddress", SqlDbType.NVarChar).Value = SdlDB.setStringPar(mChannelEmailAddress, true);
                dbCmd.Parameters.Add("@Row_ContactID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRow_ContactID);

                // ExecuteScalar returns the OUTPUT value, which is cast directly to int and
                // stored. The UPDATE path does not look at the affected row count, so an UPDATE
                // that matches no row still ends with true.
                if (isNew)
                { 
                    mRow_ContactID = (int)dbCmd.ExecuteScalar();
                }
                else { dbCmd.ExecuteNonQuery(); }

				dbConn.Close();
			}
			catch(Exception ex)
			{
				// The log and the message use the current mVenueID and mRow_ContactID. By this
				// point the key may already be the re-resolved one rather than the caller's value.
				dbConn.Close();
                SdlDB.WriteLog(ex, this.mVenueID, SdlDB.LogType.System);

				throw new Exception( "Error saving SdlContact ID "+mRow_ContactID.ToString(), ex);
			}
			return true;
		}

        /// <summary>
        /// Builds the maximum lengths used by save. It starts from fixed defaults, then replaces
        /// each with CHARACTER_MAXIMUM_LENGTH from INFORMATION_SCHEMA.COLUMNS for SdContacts when
        /// that value is positive. Any error is logged, and the lengths gathered so far are
        /// returned, so save carries on.
        /// </summary>
        private ColumnLengths getColumnLengths()
        {
            ColumnLengths lColumnLengths = new ColumnLengths();

            lColumnLengths.Position = 50;
            lColumnLengths.Title = 50;
            lColumnLengths.FirstName = 250;
            lColumnLengths.LastName = 250;
            lColumnLengths.Email = 500;
            lColumnLengths.Cell = 50;
            lColumnLengths.TellHome = 50;
            lColumnLengths.TellWork = 50;
            lColumnLengths.Nationality = 50;
            lColumnLengths.CarReg = 50;
            // -1 marks SpecialRequirements as unlimited; save skips truncation for this field
            // while the value is not positive.
            lColumnLengths.SpecialRequirements = -1;
            lColumnLengths.CCardType = 50;
            lColumnLengths.CCardNumber = 50;
            lColumnLengths.CCardCVVCode = 50;
            lColumnLengths.CCardHolderName = 250;
            lColumnLengths.UserText1 = 250;
            lColumnLengths.UserText2 = 250;
            lColumnLengths.IdentityNumber = 30;
            lColumnLengths.FaxHome = 50;
            lColumnLengths.Address = 200;
            lColumnLengths.AddressCode = 10;
            lColumnLengths.AddressCity = 50;
            lColumnLengths.AddressCountry = 50;
            lColumnLengths.PassPortNumber = 50;
            lColumnLengths.AddressProvince = 50;

            try
            {
                using (SqlConnection lConn = SdlDB.newConnection())
                {
                    // The filter is on the table name only, so a same-named table in another
                    // schema would also contribute rows, and the last value read for a column name
                    // wins.
                    using (SqlCommand lDbCmd = new SqlCommand("SELECT COLUMN_NAME,CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'SdContacts'", lConn))
                    {
                        lConn.Open();

                        using (SqlDataReader lDr = lDbCmd.ExecuteReader())
                        {
                            while (lDr.Read())
                            {
                                // Column names are matched with a case-sensitive switch. Names not
                                // listed, ChannelEmailAddress among them, are ignored.
                                string lName = (lDr.IsDBNull(0)) ? string.Empty : lDr.GetString(0);

                                switch (lName)
                                {
                                    case "Position":
                                        {
                                            // Only a positive maximum replaces the default. A
                                            // value that is not positive, such as the -1 SQL
                                            // Server reports for max-length types, leaves the
                                            // default in place. The same pattern repeats for each
                                            // case below.
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.Position = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "Title":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.Title = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "FirstName":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.FirstName = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "LastName":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.LastName = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "Email":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.Email = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "Cell":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.Cell = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "TellHome":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.TellHome = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "TellWork":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.TellWork = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "Nationality":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.Nationality = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "CarReg":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.CarReg = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "SpecialRequirements":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.SpecialRequirements = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "CCardType":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.CCardType = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "CCardNumber":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.CCardNumber = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "CCardHolderName":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.CCardHolderName = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "CCardCVVCode":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.CCardCVVCode = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "UserText1":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.UserText1 = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "UserText2":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.UserText2 = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }                                         
                                    case "IdentityNumber":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.IdentityNumber = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "FaxHome":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.FaxHome = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "Address":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.Address = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "AddressCode":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.AddressCode = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "AddressCity":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.AddressCity = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "AddressCountry":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.AddressCountry = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "PassPortNumber":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.PassPortNumber = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                    case "AddressProvince":
                                        {
                                            if (SdlDB.SQLGetId(lDr, 1) > 0) { lColumnLengths.AddressProvince = SdlDB.SQLGetId(lDr, 1); }
                                            break;
                                        }
                                }

                          }
                       }
                    }

                    // Returning from inside the using blocks disposes the reader, the command and
                    // the connection first.
                    return lColumnLengths;

                 }
                            
            } catch (Exception ex) 
            {
                 // Failures are logged but not rethrown. Any lengths already updated before the
                 // error keep their new values, because the struct local is modified in place.
                 SdlDB.WriteLog(ex, this.mVenueID, SdlDB.LogType.System);
            }

            return lColumnLengths;

        }

        /// <summary>
        /// Resolves the key for save. It keeps mRow_ContactID when it is positive and SdContacts
        /// still has that row; otherwise it falls back to the static lookup. Example: with
        /// mRow_ContactID 42 and no row 42, ContactID 7 at VenueID 3 yields that pair's
        /// Row_ContactID, or -1 if there is none.
        /// </summary>
        private int getRow_ContactID()
        {
            if (mRow_ContactID > 0 && SdlDB.countRows("SdContacts", " WHERE Row_ContactID="+ mRow_ContactID.ToString(), SdlDB.newConnection()) > 0) { return mRow_ContactID; }
            return getRow_ContactID(this.mContactID, this.mVenueID);
        }

		/// <summary>
		/// Returns the Row_ContactID of the first SdContacts row matching both ids, or -1 when
		/// either id is zero or less or no row matches. The read uses NOLOCK and has no ORDER BY,
		/// so when several rows match, the one returned is whichever the server yields first.
		/// </summary>
		public static int getRow_ContactID(int pContactID, int pVenueID)
		{
			if (pContactID <= 0 || pVenueID <= 0) return -1;
			
			int result = -1;
			SqlDataReader dr;
			SqlConnection dbConn = SdlDB.newConnection();
			
            try
			{
				dbConn.Open();
				SqlCommand dbCmd;
				string sqlStatement;
                sqlStatement = "SELECT Row_ContactID FROM SdContacts WITH (NOLOCK) WHERE ContactID ="
						+ pContactID.ToString()+" AND VenueID="+pVenueID.ToString();
				dbCmd = new SqlCommand(sqlStatement, dbConn);
				dr = dbCmd.ExecuteReader();
				if (dr.Read())
				{
					// Only the first row is used; any further matches are discarded when the
					// reader closes.
					result = SdlDB.SQLGetId(dr,0);
				}
				dr.Close();
				dbConn.Close();

			}
			catch(Exception ex)
			{
				dbConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);

				// The error is logged against pVenueID and rethrown with the original as
				// InnerException.
				throw new Exception("SdlContact : Error in Contacts table, could not load Contact details...",ex);
			}			
			return result;
		}

        /// <summary>
        /// Deletes one SdContacts row unless SxReservationContacts still refers to it. In that case
        /// it returns false and sets pContactOnReservation to true. Otherwise it deletes and
        /// returns true, even when no row had that key, because the affected count is not checked.
        /// </summary>
        public static bool DeleteContact(int pRow_ContactID, out bool pContactOnReservation)
        {
            // The out parameter must be assigned on every path, so it starts false before any
            // early return.
            pContactOnReservation = false;

            // The reservation check runs as its own query on a separate connection, before the
            // DELETE and outside its try block.
            if (SdlDB.countRows("SxReservationContacts", " Where Row_ContactID =" + pRow_ContactID.ToString(), SdlDB.newConnection()) > 0)
            {
                pContactOnReservation = true;
                return false;
            }
            
            SqlConnection dbConn = SdlDB.newConnection();

            try
            {
                SqlCommand dbCmd = new SqlCommand("DELETE From SdContacts WHERE Row_ContactID =" + pRow_ContactID.ToString(), dbConn);
                dbCmd.CommandType = CommandType.Text;
                dbConn.Open();
                dbCmd.ExecuteNonQuery();
                dbConn.Close();
                return true;
            }
            catch (Exception ex)
            {
                dbConn.Close();
                // -1 is passed as the venue for the log because this method has no venue id.
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);

                throw new Exception("SdlContact : Error in Contacts table, could not delete Contact (" + pRow_ContactID.ToString() + ")'s details...", ex);
            }
        }

        /// <summary>
        /// Each wrapper passes -1 for the two scopes it does not use, so LoadAllContacts sees
        /// exactly one filter, and only if the argument given is positive.
        /// </summary>
        public static SdlContact[] LoadAllChannelContacts(int pRow_ChannelID)
        {
            return LoadAllContacts(pRow_ChannelID, -1, -1);
        }

        public static SdlContact[] LoadAllAccountContacts(int pRow_AccountID)
        {
            return LoadAllContacts(-1, -1, pRow_AccountID);
        }

        public static SdlContact[] LoadAllVenueContacts(int pVenueID)
        {
            return LoadAllContacts(-1, pVenueID, -1);
        }

        /// <summary>
        /// Loads every contact in one scope, sorted by FirstName, LastName and ContactID. When more
        /// than one argument is positive, account wins over channel and channel wins over venue.
        /// When none is positive, an empty array is returned without a query.
        /// </summary>
        private static SdlContact[] LoadAllContacts(int pChannelID, int pVenueID, int pAccountID)
        {
            List<SdlContact> lItems = new List<SdlContact>();
            if (pChannelID <= 0 && pVenueID <= 0 && pAccountID <= 0) return lItems.ToArray();

            SdlContact lItem = new SdlContact();
			SqlConnection dbConn = SdlDB.newConnection();

			try	
			{
                string sqlStatement = "SELECT Row_ContactID,ContactID,CompanyID,VenueID,Position,Title,FirstName,LastName,Email,Cell,TellHome,TellWork,Nationality,"
                    + "BirthDate,AnniversaryDate,CarReg,SpecialRequirements,CCardType,CCardNumber,CCardHolderName,CCardCVVCode,CCardExpMonth,"
                    + "CCardExpYear,IsBlackListed,UserText1,UserText2,IsCRSContact,IdentityNumber,FaxHome,Address,AddressCode,AddressCity,"
                    + "AddressCountry,PassPortNumber,AddressProvince,ChannelID,ChannelEmailAddress";

                // The IS NOT NULL test gives the WHERE clause a first condition, so each filter
                // below can start with AND.
                sqlStatement += " From SdContacts WHERE Row_ContactID IS NOT NULL ";

                if (pAccountID > 0)
                {
                    sqlStatement += " AND CompanyID= " + pAccountID.ToString();
                }
                else if (pChannelID > 0)
                {
                    // Channel scope means any venue linked to the channel in SdVenueChannels, the
                    // same rule SearchContacts uses.
                    sqlStatement += " AND VenueID in (Select VenueId From SdVenueChannels Where ChannelID=" + pChannelID.ToString() + ")";
                }
                else if (pVenueID > 0)
                {
                    sqlStatement += " AND VenueID = " + pVenueID.ToString();
                }

                sqlStatement += " ORDER BY FirstName, LastName, ContactID";

				dbConn.Open();
				SqlCommand dbCmd = new SqlCommand(sqlStatement, dbConn);
				SqlDataReader dr = dbCmd.ExecuteReader();

				while (dr.Read())
				{
                    // A new instance is created per row because the list holds references; the
                    // object created before the loop is never added.
                    lItem = new SdlContact();
                    // Private fields are set directly, with the same NULL fallbacks as load: empty
                    // strings, MinValue dates with cleared flags, 1 and 2004 for expiry, and false
                    // for the flags.
                    lItem.mRow_ContactID		= SdlDB.SQLGetId(dr, 0);
					lItem.mContactID			= SdlDB.SQLGetId(dr, 1) ;
					lItem.mCompanyID			= SdlDB.SQLGetId(dr, 2) ;
					lItem.mVenueID			= SdlDB.SQLGetId(dr, 3) ;
					lItem.mPosition			= (dr.IsDBNull(4)) ? "" :		dr.GetString(4);
					lItem.mTitle				= (dr.IsDBNull(5)) ? "" :		dr.GetString(5);
					lItem.mFirstName			= (dr.IsDBNull(6)) ? "" :		dr.GetString(6);
					lItem.mLastName			= (dr.IsDBNull(7)) ? "" :		dr.GetString(7);
					lItem.mEmail				= (dr.IsDBNull(8)) ? "" :		dr.GetString(8);
					lItem.mCell				= (dr.IsDBNull(9)) ? "" :		dr.GetString(9);
					lItem.mTellHome			= (dr.IsDBNull(10)) ? "" :		dr.GetString(10);
					lItem.mTellWork			= (dr.IsDBNull(11)) ? "" :		dr.GetString(11);
					lItem.mNationality        = (dr.IsDBNull(12)) ? "" :		dr.GetString(12);
					if (dr.IsDBNull(13))
					{	lItem.mBirthDate			= System.Data.SqlTypes.SqlDateTime.MinValue.Value;
						lItem.mBirthDateKnown = false;
					}
					else
					{	lItem.mBirthDate			= dr.GetDateTime(13);
						lItem.mBirthDateKnown = true;
					}
					if (dr.IsDBNull(14))
					{	lItem.mAnniversaryDate	= System.Data.SqlTypes.SqlDateTime.MinValue.Value;
						lItem.mAnniversaryDateKnown = false;
					}
					else
					{	lItem.mAnniversaryDate	= dr.GetDateTime(14);
						lItem.mAnniversaryDateKnown = true;
					}
					lItem.mCarReg				= (dr.IsDBNull(15)) ? "" :		dr.GetString(15);
					lItem.mSpecialRequirements= (dr.IsDBNull(16)) ? "" :		dr.GetString(16);
					lItem.mCCardType			= (dr.IsDBNull(17)) ? "" :	dr.GetString(17);
					lItem.mCCardNumber		= (dr.IsDBNull(18)) ? "" :	dr.GetString(18);
					lItem.mCCardHolderName	= (dr.IsDBNull(19)) ? "" :	dr.GetString(19);
					lItem.mCCardCVVCode		= (dr.IsDBNull(20)) ? "" :	dr.GetString(20);
					lItem.mCCardExpMonth		= (dr.IsDBNull(21)) ? 1  :	dr.GetInt32(21);
					lItem.mCCardExpYear		= (dr.IsDBNull(22)) ? 2004 :dr.GetInt32(22);
					lItem.mIsBlackListed		= (dr.IsDBNull(23)) ? false :dr.GetBoolean(23);
					lItem.mUserText1			= (dr.IsDBNull(24)) ? "" :	dr.GetString(24);
					lItem.mUserText2			= (dr.IsDBNull(25)) ? "" :	dr.GetString(25);
					lItem.mIsCRSContact		= (dr.IsDBNull(26)) ? false :dr.GetBoolean(26);
                    lItem.mIdentityNumber		= (dr.IsDBNull(27)) ? "" :	dr.GetString(27);
                    lItem.mFaxHome			= (dr.IsDBNull(28)) ? "" :	dr.GetString(28);
                    lItem.mAddress			= (dr.IsDBNull(29)) ? "" :	dr.GetString(29);
                    lItem.mAddressCode		= (dr.IsDBNull(30)) ? "" :	dr.GetString(30);
                    lItem.mAddressCity		= (dr.IsDBNull(31)) ? "" :	dr.GetString(31);
                    lItem.mAddressCountry		= (dr.IsDBNull(32)) ? "" :	dr.GetString(32);
                    lItem.mPassportNumber		= (dr.IsDBNull(33)) ? "" :	dr.GetString(33);
                    lItem.mAddressProvince	= (dr.IsDBNull(34)) ? "" :	dr.GetString(34);
                    lItem.mChannelID = SdlDB.SQLGetId(dr, 35);
                    lItem.mChannelEmailAddress = (dr.IsDBNull(36)) ? "" : dr.GetString(36);

					lItems.Add(lItem );
				}
				dr.Close();
				dbConn.Close();
			}
			catch(Exception ex)
			{
				dbConn.Close();
                // For channel or account calls pVenueID is -1 here, so the log entry carries no
                // venue.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);

				throw new Exception("SdlContact : Error in Contacts table, could not load Contact's details...",ex);
			}

			return lItems.ToArray();
        }

        /// <summary>
        /// Inserts one SdSurveys row from pSurvey and returns true when exactly one row was
        /// affected. SurveyID, ContactNameSurname and VenueName are not written. Survey.ContactID
        /// goes into the Row_ContactID column and ReservationID into Row_ReservationID.
        /// </summary>
        public static bool AddSurvey(Survey pSurvey)
        {
			bool mIsSaved;

            SqlConnection dbConn = SdlDB.newConnection();
            try
            {
				string sqlString = "INSERT INTO SdSurveys(VenueID,Row_ContactID,Row_ReservationID,CompletedDate,Result1,Result2,Result3,Link ) "
                    + "VALUES ( @VenueID,@ContactID,@ReservationID,@CompletedDate,@Result1,@Result2,@Result3,@Link)";
				dbConn.Open();
				SqlCommand myComm = new SqlCommand(sqlString, dbConn);
                
				myComm.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pSurvey.VenueID);
				myComm.Parameters.Add("@ContactID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pSurvey.ContactID);
				myComm.Parameters.Add("@ReservationID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pSurvey.ReservationID);
                // CompletedDate is bound as given, so it must lie within the SQL DateTime range
                // starting in 1753; a default DateTime value makes the insert fail.
                myComm.Parameters.Add("@CompletedDate", SqlDbType.DateTime).Value = pSurvey.CompletedDate;
                myComm.Parameters.Add("@Result1", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pSurvey.Result1);
                myComm.Parameters.Add("@Result2", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pSurvey.Result2);
                myComm.Parameters.Add("@Result3", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pSurvey.Result3);
				// Link is the only text field and passes through SdlDB.setStringPar like the
				// contact strings in save.
				myComm.Parameters.Add("@Link", SqlDbType.VarChar).Value = SdlDB.setStringPar(pSurvey.Link, true);

				mIsSaved = myComm.ExecuteNonQuery() == 1;
				dbConn.Close();
            }
            catch (Exception ex)
            {
                // Unlike the contact methods, nothing is logged before the wrapped exception is
                // thrown.
                dbConn.Close();
                throw new Exception("Could not save survey", ex);
            }

			return mIsSaved;
        }

        /// <summary>
        /// Value carrier for survey rows. AddSurvey reads the stored fields, and LoadSurveys fills
        /// every field, including the display-only ContactNameSurname and VenueName.
        /// </summary>
        public struct Survey 
        {
            public int SurveyID;
            public int VenueID;
            /// <summary>
            /// Holds a Row_ContactID value, not a ContactID: AddSurvey and LoadSurveys both map it
            /// to the Row_ContactID column.
            /// </summary>
            public int ContactID;
            public int ReservationID;
            public DateTime CompletedDate;
            public int Result1;
            public int Result2;
            public int Result3;
            public string Link;
            public string ContactNameSurname;
            public string VenueName;
        }

        /// <summary>
        /// Lists the surveys of a venue, ordered by CompletedDate. A positive pRow_ContactID
        /// narrows the list to one contact; otherwise every survey of the venue is returned.
        /// </summary>
        public static List<SdlContact.Survey> LoadSurveys(int pRow_ContactID, int pVenueId)
        {
            string lSQL;
            SqlDataReader dr;
            SqlConnection dbConn = SdlDB.newConnection();

            SdlContact.Survey lSurvey = new SdlContact.Survey();
            List<SdlContact.Survey> lItems = new List<SdlContact.Survey>();

            // The contact name and the venue name come from correlated subqueries. The venue name
            // follows the survey's reservation to SdReservations and then to SdVenues, so it names
            // the reservation's venue rather than SdSurveys.VenueID. With SQL Server's default
            // null concatenation, the name is NULL when either part is NULL. The table is read
            // with NOLOCK.
            lSQL = "SELECT VenueID"
                + ",(SELECT Firstname + ' ' + Lastname FROM SdContacts WHERE Row_ContactID=SdSurveys.Row_ContactID)"
                + ",CompletedDate"
                + ",Row_ReservationID"
                + ",(SELECT SdVenues.Name FROM SdVenues WHERE SdVenues.VenueID=(SELECT SdReservations.VenueID FROM SdReservations WHERE SdReservations.Row_ReservationID=SdSurveys.Row_ReservationID))"
                + ",Result1"
                + ",Result2"
                + ",Result3"
                + ",Link"
				+ ",SurveyID"
				+ ",Row_ContactID"
                + " FROM SdSurveys (NOLOCK) WHERE VenueId=" + SdlDB.SQLSetIdParm(pVenueId);

            if (pRow_ContactID > 0)
            {
                lSQL += " AND Row_ContactID=" + SdlDB.SQLSetIdParm(pRow_ContactID);
            }

            // The ordering is appended last so that it follows the optional contact filter.
            lSQL += " ORDER BY CompletedDate";

            try
            {
                dbConn.Open();
                SqlCommand dbCmd = new SqlCommand(lSQL, dbConn);
                dr = dbCmd.ExecuteReader();

                while (dr.Read())
                {
                    // Each row starts from a fresh struct. Survey is a value type, so Add stores a
                    // copy of it.
                    lSurvey = new Survey();
                    lSurvey.VenueID = SdlDB.SQLGetId(dr, 0);
                    lSurvey.ContactNameSurname = SdlDB.SQLGetString(dr, 1);
                    lSurvey.CompletedDate = SdlDB.SQLGetDateTime(dr[2]);
                    lSurvey.ReservationID = SdlDB.SQLGetId(dr, 3);
                    lSurvey.VenueName = SdlDB.SQLGetString(dr, 4);
                    // NULL results read as 0.
                    lSurvey.Result1 = (dr.IsDBNull(5)) ? 0 : dr.GetInt32(5);
                    lSurvey.Result2 = (dr.IsDBNull(6)) ? 0 : dr.GetInt32(6);
                    lSurvey.Result3 = (dr.IsDBNull(7)) ? 0 : dr.GetInt32(7);
                    lSurvey.Link = SdlDB.SQLGetString(dr, 8);
                    lSurvey.SurveyID = SdlDB.SQLGetId(dr, 9);
                    // Ordinal 10 is Row_ContactID, which is placed in the struct's ContactID
                    // field.
                    lSurvey.ContactID = SdlDB.SQLGetId(dr, 10);
                    lItems.Add(lSurvey);
                }
                dr.Close();
                dbConn.Close();
            }
            catch (Exception ex)
            {
                dbConn.Close();

                // Errors are wrapped with the contact id in the message and are not logged.
                throw new Exception("SdSurvey : Error in SdSurvey table, could not load Survey (ContactID : " +pRow_ContactID.ToString()+")'s details...",ex);
            }

            return lItems;
        }
    
	
	
		/// <summary>
		/// Sets every id to -1 and every string to empty. A contact saved with its ids still at -1
		/// therefore takes the INSERT path. Dates start at SqlDateTime.MinValue with their known
		/// flags left false, so save writes NULL for them until a caller marks them known.
		/// </summary>
		public SdlContact(){
			mChannelID = -1;
			mRow_ContactID = -1;
			mContactID = -1;
			mCompanyID = -1;
			mVenueID = -1;
			mIdentityNumber = "";
			mPosition = "";
			mTitle = "";
			mFirstName = "";
			mLastName = "";
			mEmail = "";
			mFaxHome = "";
			mCell = "";
			mTellHome = "";
			mTellWork = "";
			mAddress = "";
			mAddressCode = "";
			mAddressCity = "";
			mAddressCountry = "";
			mBirthDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			mAnniversaryDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			mCarReg = "";
			mSpecialRequirements = "";
			mCCardType = "";
			mCCardNumber = "";
			mCCardHolderName = "";
			mCCardCVVCode = "";
			// Same expiry fallbacks that load and LoadAllContacts use for NULL columns.
			mCCardExpMonth = 1;
			mCCardExpYear = 2004;
			mUserText1 = "";
			mUserText2 = "";
			mNationality = "";
			mPassportNumber = "";
			mAddressProvince = "";
			// The blacklist and CRS flags are not set here and keep the bool default of false.
			mChannelEmailAddress = string.Empty;
		}

        /// <summary>
        /// Maximum string lengths per column, used by save for truncation. A non-positive entry
        /// means no limit; only SpecialRequirements can hold one, because the others start positive
        /// and are replaced only by positive values.
        /// </summary>
        private struct ColumnLengths
        {
            public int Position;
            public int Title;
            public int FirstName;
            public int LastName;
            public int Email;
            public int Cell;
            public int TellHome;
            public int TellWork;
            public int Nationality;
            public int CarReg;
            public int SpecialRequirements;
            public int CCardType;
            public int CCardNumber;
            public int CCardHolderName;
            public int CCardCVVCode;
            public int UserText1;
            public int UserText2;
            public int IdentityNumber;
            public int FaxHome;
            public int Address;
            public int AddressCode;
            public int AddressCity;
            public int AddressCountry;
            public int PassPortNumber;
            public int AddressProvince;
        }
	
	}

}
