/*
 * Maps one venue's settings for one sales channel to a row of SdVenueChannels and back. load
 * resets every field, reads the row by column position, overlays SMS flags and contact fallbacks
 * from the venue's API settings, and attaches the channel's rate links from SxChannelRates. save
 * then replaces the row with a delete and an insert in one transaction. The static update helpers
 * run that load-change-save cycle on a fresh instance, often after saving SdhRateName records. The
 * other static helpers read single columns or rows, delete rows and rate links directly, or insert
 * a rate link.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LANREVO
{
	/// <summary>
	/// Marked serializable, so all instance fields, including the Rates list, form part of a
	/// serialized copy; the list's element type has to be serializable too for that to succeed.
	/// </summary>
	[Serializable]
	public class SdlVenueChannel
	{  
		#region " Declarations "               
			/// <summary>
			/// -1 marks an unset id; load, save and the static helpers treat any id of zero or
			/// below as missing.
			/// </summary>
			private int		mVenueID				= -1;
			/// <summary>
			/// Together with mVenueID this is the row key; save deletes and reinserts by this pair,
			/// and loadChannelRateNames reads links by it.
			/// </summary>
			private int		mChannelID				= -1;
			private int		mRateNameID				= -1;
			/// <summary>
			/// save refuses to write while this is zero or below, so a channel object must carry a
			/// positive integrator before it can be stored.
			/// </summary>
			private int		mIntegratorID			= -1;
			/// <summary>
			/// Read with GetFloat, which needs a SQL real column, and written back as
			/// SqlDbType.Real; GetCommsPerc reads the same column on its own.
			/// </summary>
			private float	mCommissionPerc;     
			/// <summary>
			/// Monetary values are kept as decimal, read through SdlDB.SQLGetDecimal and written as
			/// SqlDbType.Decimal, so they do not pass through float.
			/// </summary>
			private decimal	mCommAmount;
			private decimal	mCommMonthly;
			/// <summary>
			/// Same handling as mCommissionPerc: a null column becomes 0 on load, and save writes
			/// it as a real.
			/// </summary>
			private float	mDepositPerc;
			/// <summary>
			/// Default currency symbol, restored by initNew.
			/// </summary>
			private string	mCurrencySymbol			= "R";
			/// <summary>
			/// -1 means no currency number; UpdateChannelManagementRateInfo stores every value of
			/// zero or below as -1 before saving.
			/// </summary>
			private int		mCurrencyNumber			= -1;
			/// <summary>
			/// Rate slot 1; slots 2 to 4 follow the same name, included-text and id pattern in
			/// their own fields.
			/// </summary>
			private	string	mRateName				= "";
			private	string	mIncludedPriceText		= "";
			/// <summary>
			/// GetFaceBookChannelIDVenueID searches the stored column for this value to find the
			/// venue and channel.
			/// </summary>
			private string	mFacebookPageID			= "";

			/// <summary>
			/// The company rate slots have no public properties; load reads them and save writes
			/// them back. Because save replaces the whole row, holding them here is what keeps
			/// their stored values when other fields are changed and saved.
			/// </summary>
			private string	mCompanyRateName			= "";
			private string	mCompanyIncludedPriceText	= "";
			private int		mCompanyRateNameID			= -1;
			private string	mCompanyRateName2			= "";
			private string	mCompanyIncludedPriceText2	= "";
			private int		mCompanyRateNameID2			= -1;
			private string	mCompanyRateName3			= "";
			private string	mCompanyIncludedPriceText3	= "";
			private int		mCompanyRateNameID3			= -1;
			private string	mCompanyRateName4			= "";
			private string	mCompanyIncludedPriceText4	= "";
			private int		mCompanyRateNameID4			= -1;

			/// <summary>
			/// The column names for slots 2 to 4 are IncludedInPriceText2 to 4, not
			/// IncludedPriceText2 to 4, so the SQL in load and save must use the column spelling.
			/// </summary>
			private string	mRateName2				= "";
			private string	mIncludedPriceText2		= "";
			private int		mRateNameID2				= -1;

			private string	mRateName3				= "";
			private string	mIncludedPriceText3		= "";
			private int		mRateNameID3				= -1;

			private string	mRateName4				= "";
			private string	mIncludedPriceText4		= "";
			private int		mRateNameID4				= -1;

			private bool	mSpecialsApply			= false;
			private bool	mSpecialsApply2			= false;
			private bool	mSpecialsApply3			= false;
			private bool	mSpecialsApply4			= false;

			/// <summary>
			/// Public as a field as well as through AcceptedContract. load sets it from
			/// ChannelContracts; save does not write it to SdVenueChannels.
			/// </summary>
			public bool		mAcceptedContract		= false;
			/// <summary>
			/// Read from and written to the SaveComms column by load and save; SaveCommissions and
			/// GetVenueChannelsSaveComms read the same column without an instance.
			/// </summary>
			public bool		SaveComms				{get ; set;}
			public bool		AcceptedContract		{ get { return this.mAcceptedContract; } set { this.mAcceptedContract = value; } }

			/// <summary>
			/// Filled by load from SxChannelRates. save does not write this list back; rate links
			/// are changed only through LinkRateToChannel and the remove helpers.
			/// </summary>
			List<VenueChannelRatesStruct>	mRates = new List<VenueChannelRatesStruct>();

            /// <summary>
            /// False for a new object. load derives both flags from the stored columns and, for
            /// online channels, from the venue's API settings.
            /// </summary>
            private bool mSMSVenue; 
            private bool mSMSGuest; 
            /// <summary>
            /// E-mail notifications default to on for a new object. load() turns them off when the
            /// stored column is null.
            /// </summary>
            private bool mEmailVenue = true;
            private bool mEmailGuest = true;

            /// <summary>
            /// After load this holds the stored number, or the venue's fallback when the stored
            /// value is empty, so a later save writes the fallback into the row.
            /// </summary>
            private string mMobileNo = string.Empty;
            private string mEmails   = string.Empty;

            private int mMinimumStay  = 0;
            private int mMinimumStay2 = 0;
            private int mMinimumStay3 = 0;
            private int mMinimumStay4 = 0;

            private bool mCloseOnArrival  = false;
            private bool mCloseOnArrival2 = false;
            private bool mCloseOnArrival3 = false;
            private bool mCloseOnArrival4 = false;

            private bool mCloseOnDeparture  = false;
            private bool mCloseOnDeparture2 = false;
            private bool mCloseOnDeparture3 = false;
            private bool mCloseOnDeparture4 = false;
		#endregion //Declarations

		#region " Properties "
		/// <summary>
		/// Held as text and compared as VarChar when GetFaceBookChannelIDVenueID searches for it.
		/// </summary>
		public string		FacebookPageID			{ get { return this.mFacebookPageID; } set { this.mFacebookPageID = value; } }
		public int			RateNameID				{ get { return this.mRateNameID; } set { this.mRateNameID = value; } }  
		public int			VenueID					{ get { return this.mVenueID; } set { this.mVenueID = value; } }
		public int			ChannelID				{ get { return this.mChannelID; } set { this.mChannelID = value; } }
		public int			IntegratorID			{ get { return this.mIntegratorID; } set { this.mIntegratorID = value; } }
		/// <summary>
		/// Changing this and calling save updates the value that GetCommsPerc later reads.
		/// </summary>
		public float		CommissionPerc			{ get { return this.mCommissionPerc; } set { this.mCommissionPerc = value; } }
		public decimal		CommAmount				{ get { return this.mCommAmount; } set { this.mCommAmount = value; } }
		public decimal		CommMonthly				{ get { return this.mCommMonthly; } set { this.mCommMonthly = value; } }
		public float		DepositPerc				{ get { return this.mDepositPerc; } set { this.mDepositPerc = value; } }
		public string		CurrencySymbol			{ get { return this.mCurrencySymbol; } set { this.mCurrencySymbol = value;} }
		/// <summary>
		/// Written by save into the CurrencyNumber column, which IsCurrencyInUseByAChannel counts
		/// for the venue.
		/// </summary>
		public int			CurrencyNumber			{ get { return this.mCurrencyNumber; } set { this.mCurrencyNumber = value;} }
		public string		RateName				{ get { return this.mRateName; } set { this.mRateName = value; } }
		public string		IncludedPriceText		{ get { return this.mIncludedPriceText; } set { this.mIncludedPriceText = value; } }
		public bool			SpecialsApply			{ get { return this.mSpecialsApply; } set { this.mSpecialsApply = value; } }
		public bool			SpecialsApply2			{ get { return this.mSpecialsApply2; } set { this.mSpecialsApply2 = value; } }
		public bool			SpecialsApply3			{ get { return this.mSpecialsApply3; } set { this.mSpecialsApply3 = value; } }
		public bool			SpecialsApply4			{ get { return this.mSpecialsApply4; } set { this.mSpecialsApply4 = value; } }

		public string		RateName2				{ get { return this.mRateName2; }			set { this.mRateName2 = value; } }
		public string		IncludedPriceText2		{ get { return this.mIncludedPriceText2; }	set { this.mIncludedPriceText2 = value; } }
		public int			RateNameID2				{ get { return this.mRateNameID2; }			set { this.mRateNameID2 = value; } }

		public string		RateName3				{ get { return this.mRateName3; }			set { this.mRateName3 = value; } }
		public string		IncludedPriceText3		{ get { return this.mIncludedPriceText3; }	set { this.mIncludedPriceText3 = value; } }
		public int			RateNameID3				{ get { return this.mRateNameID3; }			set { this.mRateNameID3 = value; } }

		public string		RateName4				{ get { return this.mRateName4; }			set { this.mRateName4 = value; } }
		public string		IncludedPriceText4		{ get { return this.mIncludedPriceText4; }	set { this.mIncludedPriceText4 = value; } }
		public int			RateNameID4				{ get { return this.mRateNameID4; }			set { this.mRateNameID4 = value; } }

		/// <summary>
		/// Setting this replaces the list reference; the next load replaces it again with a freshly
		/// read list.
		/// </summary>
		public List<VenueChannelRatesStruct> Rates		{ get { return this.mRates; }				set { this.mRates = value; } }

        public bool         SMSVenue                    { get { return this.mSMSVenue; }            set { this.mSMSVenue = value; } }
        public bool         SMSGuest                    { get { return this.mSMSGuest; }            set { this.mSMSGuest = value; } }

        public bool         EmailVenue                  { get { return this.mEmailVenue; }          set { this.mEmailVenue = value; } }
        public bool         EmailGuest                  { get { return this.mEmailGuest; }          set { this.mEmailGuest = value; } }

        public string       MobileNo                    { get { return this.mMobileNo; }            set { this.mMobileNo = value; } }
        public string       Emails                      { get { return this.mEmails; }              set { this.mEmails = value; } }

        public int  MinimumStay                         { get { return this.mMinimumStay; }         set { this.mMinimumStay = value; } }
        public int  MinimumStay2                        { get { return this.mMinimumStay2; }        set { this.mMinimumStay2 = value; } }
        public int  MinimumStay3                        { get { return this.mMinimumStay3; }        set { this.mMinimumStay3 = value; } }
        public int  MinimumStay4                        { get { return this.mMinimumStay4; }        set { this.mMinimumStay4 = value; } }

        public bool CloseOnArrival                      { get { return this.mCloseOnArrival; }       set { this.mCloseOnArrival = value; } }
        public bool CloseOnArrival2                     { get { return this.mCloseOnArrival2; }      set { this.mCloseOnArrival2 = value; } }
        public bool CloseOnArrival3                     { get { return this.mCloseOnArrival3; }      set { this.mCloseOnArrival3 = value; } }
        public bool CloseOnArrival4                     { get { return this.mCloseOnArrival4; }      set { this.mCloseOnArrival4 = value; } }

        public bool CloseOnDeparture                    { get { return this.mCloseOnDeparture; }     set { this.mCloseOnDeparture = value; } }
        public bool CloseOnDeparture2                   { get { return this.mCloseOnDeparture2; }    set { this.mCloseOnDeparture2 = value; } }
        public bool CloseOnDeparture3                   { get { return this.mCloseOnDeparture3; }    set { this.mCloseOnDeparture3 = value; } }
        public bool CloseOnDeparture4                   { get { return this.mCloseOnDeparture4; }    set { this.mCloseOnDeparture4 = value; } }	
		#endregion //Properties
		
		#region " Initializer "
		/// <summary>
		/// Restores the defaults set in the declarations, so one instance can be reloaded for
		/// another venue or channel.
		/// </summary>
		private void initNew ()
		{ 
			// The ids go back to -1 first, so any early return from load leaves an object that
			// save will refuse to write.
			this.mVenueID			= -1;
			this.mChannelID			= -1;
			this.mRateNameID		= -1;
			this.mIntegratorID		= -1;
			// Percentages return to 0, the same value load gives a null CommissionPerc or
			// DepositPerc column.
			this.mCommissionPerc	= 0;
			this.mCommAmount		= 0;
			this.mCommMonthly		= 0;
			this.mDepositPerc		= 0;
			this.mCurrencySymbol	= "R";
			this.mCurrencyNumber	= -1;
			this.mRateName			= "";
			this.mIncludedPriceText	= "";
			this.mFacebookPageID	= "";

			// Company slots are cleared as well, so a reload for another venue cannot carry the
			// previous venue's company rates into a save.
			this.mCompanyRateName			= "";
			this.mCompanyIncludedPriceText	= "";
			this.mCompanyRateNameID			= -1;
			this.mCompanyRateName2			= "";
			this.mCompanyIncludedPriceText2	= "";
			this.mCompanyRateNameID2		= -1;
			this.mCompanyRateName3			= "";
			this.mCompanyIncludedPriceText3	= "";
			this.mCompanyRateNameID3		= -1;
			this.mCompanyRateName4			= "";
			this.mCompanyIncludedPriceText4	= "";
			this.mCompanyRateNameID4		= -1;

			this.mRateName2			= "";
			this.mIncludedPriceText2= "";
			this.mRateNameID2		= -1;

			this.mRateName3			= "";
			this.mIncludedPriceText3= "";
			this.mRateNameID3		= -1;

			this.mRateName4			= "";
			this.mIncludedPriceText4= "";
			this.mRateNameID4		= -1;

            // The contract flag is cleared here and set again in load only when a stored row is
            // found.
            this.mAcceptedContract  = false;
            // SaveComms is cleared so a row without the column value does not inherit a true from
            // an earlier load.
            this.SaveComms          = false;
            
            // Gives a fresh list, so a Rates list handed out earlier is not cleared or shared.
            this.mRates             = new List<VenueChannelRatesStruct>();

            // SMS flags go back to off and e-mail flags back to on, matching the field
            // declarations.
            this.mSMSGuest = false;
            this.mSMSVenue = false;          
          
            this.mEmailGuest = true;
            this.mEmailVenue = true;

            // Contact details are cleared so the fallback logic in load starts from empty values.
            this.mMobileNo = string.Empty;
            this.mEmails   = string.Empty;

		}//end initNew
		#endregion //Initializer
		
		#region " Load
        /// <summary>
        /// Returns whether a row counts as loaded: true for a stored row or for one of the listed
        /// channels without a row, false for ids of zero or below or for no row. Database errors
        /// are not turned into false; they are logged and rethrown wrapped. The static update
        /// helpers call this on a fresh object, change a few fields and call save, so every column
        /// they leave alone is written back with the value just read.
        /// </summary>
        public bool load(int pChannelID, int pVenueID)
        {
            // Read before the id check so its SMS flags, numbers and admin e-mail can fill gaps in
            // the stored row; it runs even when the ids turn out invalid.
            SdlVenues.APIVenue lAPIVenue = SdlVenues.getAPIVenue(pVenueID); //get the additional venue settings for from SdlVenues that overrules everything 
            // Resets every field before validation, so a false return always leaves the object at
            // its defaults rather than at stale values from an earlier load.
            this.initNew();

            // Because initNew has already run, a false return here leaves VenueID and ChannelID at
            // -1, and a save on this object then returns false without writing.
            if (pChannelID <= 0 || pVenueID <= 0) return false;

			// Set to true only inside the read loop or by the dummy-channel branch; these are the
			// only two ways load can report success.
			Boolean lResult			= false;

			// Created outside the try block so the catch can close it; it is also closed by hand
			// after the reader on the success path.
			SqlConnection	lConnection = SdlDB.newConnection();
            SqlCommand		lCommand;
			SqlDataReader	lReader;

			// Fields are read by column position, so the order of this select list is part of the
			// contract with the reads below; inserting or removing a column shifts every later
			// ordinal.
			string lSQL	= @"SELECT VenueID,
                                  ChannelID,
                                  IntegratorID,
                                  CommissionPerc,
                                  CommAmount,
                                  CommMonthly,
                                  DepositPerc,
                                  CurrencySymbol,
                                  IncludedPriceText,
                                  RateName,
                                  RateNameID,
                                  CompanyRateName,
                                  CompanyRateNameID,
                                  CompanyIncludedPriceText,
                                  FacebookPageID,
                                  RateName2 ,
                                  IncludedInPriceText2 , 
                                  RateNameID2 , 
                                  RateName3 ,
                                  IncludedInPriceText3 , 
                                  RateNameID3 , 
                                  RateName4 ,
                                  IncludedInPriceText4,
                                  RateNameID4,
                                  CompanyRateName2,
                                  CompanyIncludedPriceText2, 
                                  CompanyRateNameID2,
                                  CompanyRateName3,
                                  CompanyIncludedPriceText3 , 
                                  CompanyRateNameID3,
                                  CompanyRateName4,
                                  CompanyIncludedPriceText4 , 
                                  CompanyRateNameID4,
                                  SaveComms,
                                  CurrencyNumber,
                                  SMSVenue,
                                  SMSGuest,
                                  EmailVenue,
                                  EmailGuest,
                                  MobileNo, 
                                  Emails   
			                      
								FROM   SdVenueChannels (NOLOCK) WHERE VenueID = " + pVenueID.ToString() + " AND ChannelID = " + pChannelID.ToString();
			
			try
			{
				lConnection.Open();
				lCommand	= new SqlCommand(lSQL, lConnection);
				// The reader is not in a using block; it is closed explicitly after the loop.
				lReader		= lCommand.ExecuteReader();
 
				// Each row read overwrites every field, so if the key ever matched several rows
				// the last one read would win. With no row, lResult stays false and the fields
				// keep their initNew values.
				while (lReader.Read())
				{
					lResult					= true;
					
					// The ids come from the row, whose VenueID and ChannelID the WHERE clause
					// fixes to the requested values.
					this.mVenueID			= SdlDB.SQLGetId(lReader,0);
					this.mChannelID			= SdlDB.SQLGetId(lReader,1);
					this.mIntegratorID		= SdlDB.SQLGetId(lReader,2);
					// GetFloat needs a SQL real column; a null gives 0, the value initNew sets.
					this.mCommissionPerc 	= lReader.IsDBNull(3) ? 0 : lReader.GetFloat(3);
					this.mCommAmount 		= SdlDB.SQLGetDecimal(lReader,4);
					this.mCommMonthly		= SdlDB.SQLGetDecimal(lReader,5);
					this.mDepositPerc 		= lReader.IsDBNull(6) ? 0 : lReader.GetFloat(6);
					// Replaces the "R" default with whatever the stored row holds, so a row whose
					// symbol was saved empty does not fall back to "R" here.
					this.mCurrencySymbol 	= SdlDB.SQLGetString(lReader,7);
					this.mIncludedPriceText = SdlDB.SQLGetString(lReader,8);
					this.mRateName 			= SdlDB.SQLGetString(lReader,9);
					this.mRateNameID		= SdlDB.SQLGetId(lReader,10);
					// Ordinals do not follow the order of these assignments. Ordinal 14 is
					// FacebookPageID, the fifteenth item of the select list, read here before the
					// company fields at 11 to 13.
					this.mFacebookPageID	= SdlDB.SQLGetString(lReader,14);

					// Company slot 1 sits at ordinals 11 to 13 in the order name, id, text. Slots
					// 2 to 4 sit at 24 to 32 in the order name, text, id, so slot 3 starts at 24 +
					// 3 = 27 with its id at 29.
					this.mCompanyRateName			= SdlDB.SQLGetString(lReader,11);
					this.mCompanyRateNameID			= SdlDB.SQLGetId(lReader,12);
					this.mCompanyIncludedPriceText	= SdlDB.SQLGetString(lReader,13);
					this.mCompanyRateName2			= SdlDB.SQLGetString(lReader,24);
					this.mCompanyIncludedPriceText2	= SdlDB.SQLGetString(lReader,25);
					this.mCompanyRateNameID2		= SdlDB.SQLGetId(lReader,26);
					this.mCompanyRateName3			= SdlDB.SQLGetString(lReader,27);
					this.mCompanyIncludedPriceText3	= SdlDB.SQLGetString(lReader,28);
					this.mCompanyRateNameID3		= SdlDB.SQLGetId(lReader,29);
					this.mCompanyRateName4			= SdlDB.SQLGetString(lReader,30);
					this.mCompanyIncludedPriceText4	= SdlDB.SQLGetString(lReader,31);
					this.mCompanyRateNameID4		= SdlDB.SQLGetId(lReader,32);

					// Rate slots 2 to 4 use three ordinals each, starting at 15, in the order
					// name, text, id. Slot n starts at 15 + 3 × (n − 2), so slot 4 starts at 21
					// and its id is at 23.
					this.mRateName2			= SdlDB.SQLGetString(lReader,15);
					this.mIncludedPriceText2= SdlDB.SQLGetString(lReader,16);
					this.mRateNameID2		= SdlDB.SQLGetId(lReader,17);

					this.mRateName3			= SdlDB.SQLGetString(lReader,18);
					this.mIncludedPriceText3= SdlDB.SQLGetString(lReader,19);
					this.mRateNameID3		= SdlDB.SQLGetId(lReader,20);

					this.mRateName4			= SdlDB.SQLGetString(lReader,21);
					this.mIncludedPriceText4= SdlDB.SQLGetString(lReader,22);
					this.mRateNameID4		= SdlDB.SQLGetId(lReader,23);

					// A null SaveComms column reads as false, the same value initNew sets.
					this.SaveComms			= lReader.IsDBNull(33) ? false : lReader.GetBoolean(33);
					// The currency number is read through the same id helper as the row's keys.
					this.mCurrencyNumber	= SdlDB.SQLGetId(lReader,34);

					// For online channels a true SendGuestConfirmationSMS on the venue forces
					// guest SMS on; a false one defers to the stored column. Other channels use
					// only the column.
					this.mSMSGuest          = ( !SdlDB.IsOnlineChannel(pChannelID) ) ? lReader.GetBoolean(36) : (lAPIVenue.SendGuestConfirmationSMS==true) ? lAPIVenue.SendGuestConfirmationSMS : lReader.GetBoolean(36);
					// Same rule as the guest flag, driven by SendVenueConfirmationSMS.
					this.mSMSVenue          = ( !SdlDB.IsOnlineChannel(pChannelID) ) ? lReader.GetBoolean(35) : (lAPIVenue.SendVenueConfirmationSMS==true) ? lAPIVenue.SendVenueConfirmationSMS : lReader.GetBoolean(35);

					// A null column turns e-mail off here, even though a fresh object defaults
					// both e-mail flags to true.
					this.mEmailGuest        = (lReader.IsDBNull(38)) ? false : lReader.GetBoolean(38);
					// Ordinal 37 is EmailVenue and 38 is EmailGuest, the reverse of the order in
					// which these two lines assign them.
					this.mEmailVenue        = (lReader.IsDBNull(37)) ? false : lReader.GetBoolean(37);
                   
                    // An empty stored number falls back to SMSConfNumbers, or to AdminCell when
                    // that is null.
                    this.mMobileNo          =  (SdlDB.SQLGetString(lReader,39) != string.Empty) ? SdlDB.SQLGetString(lReader,39) : ( lAPIVenue.SMSConfNumbers ?? lAPIVenue.AdminCell);
                    // An empty stored address list falls back to the venue's admin e-mail.
                    this.mEmails            = (SdlDB.SQLGetString(lReader,40) != string.Empty) ? SdlDB.SQLGetString(lReader,40) : lAPIVenue.AdminEmail;
				}//end while
				
				// Both are closed before loadChannelRateNames runs, which opens a separate
				// connection of its own.
				lReader.Close();
				lConnection.Close();

				//get Channel Rate names
				this.mRates = this.loadChannelRateNames();

				// The contract flag is looked up only for a stored row; a missing row or a dummy
				// channel keeps it false.
				if (lResult)
				{
					// Uses the ids read from the row, which at this point equal the requested
					// ones.
					this.mAcceptedContract	= ChannelContracts.GetContractAgreement( this.mVenueID, this.mChannelID);
				}

				// For these channels a missing row still counts as loaded. The in-memory channel
				// gets the requested ids and the CRS integrator, so a later save() passes its id
				// check and creates the row.
				if (!lResult)
				{
					// Only these channel ids get the dummy treatment; for every other channel a
					// missing row makes load return false.
					if ( pChannelID == (int)SdlEnums.SdhChannelIdSys.PALMELODGE || 
						 pChannelID == (int)SdlEnums.SdhChannelIdSys.PALMELODGE2 ||
						 pChannelID == (int)SdlEnums.SdhChannelIdSys.HMO ||
						 pChannelID == (int)SdlEnums.SdhChannelIdSys.ADUMO ||
						 pChannelID == (int)SdlEnums.SdhChannelIdSys.ROOMSCOM ||
						 pChannelID == (int)SdlEnums.SdhChannelIdSys.SELFCATERING)
					{
						// The dummy object keeps every other field at its initNew value, so a save
						// writes -1 rate ids and empty texts unless the caller sets them. Rates
						// stays empty because the rate links were looked up before the ids were
						// set here, and the contract flag stays false.
						lResult			= true;	//create dummy Channel for these channels
                        this.mVenueID	= pVenueID;
                        this.mChannelID	= pChannelID;
                        this.mIntegratorID = (int)SdlEnums.SdhIntegratorSys.CRS;
					}
				}
			}

			catch (Exception e)
			{ 
				// The connection is closed by hand here because it is not inside a using block.
				lConnection.Close();
				// this.mVenueID is still -1 when the failure comes before a row is read, so the
				// log entry carries -1 rather than pVenueID. An exception rethrown by
				// loadChannelRateNames is logged and wrapped here a second time.
				SdlDB.WriteLog(e,this.mVenueID,SdlDB.LogType.System);
				// Rethrows after logging, so callers see a wrapped exception rather than a false
				// result.
				throw new Exception("Error loading SdVenueChannels: \n",e);
			}

			// Reached only without an exception; every error path above leaves through the throw.
			return lResult;
		}//end load
		#endregion
   
		#region " ListProperties "
		/// <summary>
		/// Returns one JSON object per property linked to the channel, each with type, name, a
		/// nested address and VenueID.
		/// </summary>
		public static JArray ListProperties(int pChannelID)
		{
			// Starts empty, so the caller receives an empty array when no venue is linked or the
			// query fails before the first row.
			JArray							lChannels = new JArray();
			SqlDataReader					lReader; 
			string							lSQL; 
			// Column order matters: VenueID is ordinal 0, VenueType 1, Name 2, address fields 3 to
			// 5, and PhysicalCountryID 6, matching the reads below. Each SdVenueChannels row with
			// this channel id yields one element.
			lSQL = @"SELECT SdVenues.VenueID,SdVenues.VenueType,SdVenues.Name,SdVenues.PhysicalAddress,SdVenues.PhysicalCity,SdVenues.PhysicalCode,SdVenues.PhysicalCountryID "
						+ @"FROM SdVenues WITH (NOLOCK) "
						+ @"INNER JOIN SdVenueChannels WITH (NOLOCK) ON SdVenues.VenueID=SdVenueChannels.VenueID "
						+ @"WHERE SdVenueChannels.ChannelID = " + pChannelID.ToString();
						try{
							// The nested using blocks dispose the reader, command and connection
							// even when the loop is left by an exception.
							using(SqlConnection lConnection = SdlDB.newConnection())
							{
								lConnection.Open();
								using(SqlCommand lCommand = new SqlCommand(lSQL,lConnection))
								{
									using(lReader = lCommand.ExecuteReader())
									{
										while (lReader.Read())
										{
											JObject lChannel = new JObject();
											// Gives one element such as {"PropertyType":…,
											// "Name":…, "Address":{"Street", "Suburb", "ZipCode",
											// "CountryCode"}, "VenueID":…}; VenueType is exposed
											// under the key PropertyType.
											lChannel["PropertyType"] = SdlDB.SQLGetString(lReader,1);
											lChannel["Name"] = SdlDB.SQLGetString(lReader,2);
											JObject lAddress = new JObject();
											// PhysicalAddress becomes Street, PhysicalCity becomes
											// Suburb and PhysicalCode becomes ZipCode.
											lAddress["Street"] = SdlDB.SQLGetString(lReader,3);
											lAddress["Suburb"] = SdlDB.SQLGetString(lReader,4);
											lAddress["ZipCode"] = SdlDB.SQLGetString(lReader,5);
											// Country ids with no alpha-2 code give an empty
											// string.
											lAddress["CountryCode"] = SdlCountries.GetCountryAlpha2Code(SdlDB.SQLGetId(lReader,6), "");
											lChannel["Address"] = lAddress;
											// VenueID is read from ordinal 0 last and added after
											// the address, so it is the final key of each object.
											int lVenueID = SdlDB.SQLGetId(lReader,0);
											lChannel["VenueID"] = lVenueID;
											// An element is added only after all its fields are
											// set, so an exception mid-row leaves that row out
											// while keeping earlier ones.
											lChannels.Add(lChannel);
										}
									}
								}
							}
						}
						catch(Exception e)
						{
							// Errors are logged and swallowed, so a failing query yields an empty
							// or partly filled array rather than an exception.
							SdlDB.WriteLog(e,-1, SdlDB.LogType.System);
						}
			// The array is returned even after a logged failure; the caller cannot tell an error
			// from a channel with no properties.
			return lChannels;
		}//end ListProperties
		#endregion

		#region " Load Rate information "
		/// <summary>
		/// Returns the rate links stored for this venue and channel. Ids of zero or below give an
		/// empty list without touching the database.
		/// </summary>
		private List<VenueChannelRatesStruct> loadChannelRateNames()
		{
			// A new list each call, which load assigns to mRates, so a list handed out earlier is
			// never modified.
			List<VenueChannelRatesStruct> loadChannelRateNames = new List<VenueChannelRatesStruct>();

			// load calls this after reading; when no row was found the ids are still -1, so this
			// returns an empty list without a query.
			if (this.mVenueID <= 0 || this.mChannelID <= 0) return loadChannelRateNames;

			// Only the four columns used below are read; the ChannelPropertyID of each link is not
			// loaded, so links for different properties look alike in Rates.
			string lSQL	= @"SELECT VenueID,ChannelID,RateName,RateNameID FROM SxChannelRates WITH (NOLOCK) 
                            WHERE VenueID = " + this.mVenueID.ToString() + " AND ChannelID = " + this.mChannelID.ToString();
			
			try
			{
				using (SqlConnection lConnection = SdlDB.newConnection())
				{
					lConnection.Open ();
					using (SqlCommand lCommand = new SqlCommand(lSQL, lConnection))
					{
						using (SqlDataReader lReader = lCommand.ExecuteReader())
						{
							while (lReader.Read())
							{
								// A new struct per row; each Add stores its own copy.
								VenueChannelRatesStruct lChannelRate;
								lChannelRate = new VenueChannelRatesStruct();

								lChannelRate.VenueID	= SdlDB.SQLGetId(lReader,0);
								lChannelRate.ChannelID	= SdlDB.SQLGetId(lReader,1);
								lChannelRate.RateName	= SdlDB.SQLGetString(lReader,2);
								lChannelRate.RateNameID	= SdlDB.SQLGetId(lReader,3);

								// Rows keep database order, since the query has no ORDER BY.
								loadChannelRateNames.Add(lChannelRate);
							}
						}
					}
				}
			}
			catch (Exception e)
			{ 
				SdlDB.WriteLog(e,mVenueID,SdlDB.LogType.System);
				// load calls this inside its own try block, so the exception is caught there,
				// logged again and wrapped a second time.
				throw new Exception("Error loading VenueChannels Rates : \n",e);
			}

			return loadChannelRateNames;
		}//end loadChannelRateNames
		#endregion //Load Rate information
		
		#region " Save " 
		/// <summary>
		/// Replaces the stored row for this venue and channel: a delete followed by an insert, both
		/// in one transaction. On failure the transaction is rolled back, so the old row stays.
		/// </summary>
		public bool save()		
		{
		// The outer try catches both the inner handler's rethrow and any failure in the validation
		// log call.
		try
		{  
			// All three ids must be positive. Otherwise the problem is logged and false is
			// returned without touching the database.
			if (mVenueID <= 0 || mChannelID <= 0 || mIntegratorID <= 0) 
			{
				SdlDB.WriteLog("VenueID, ChannelID OR IntegratorID invalid. | VenueID: " + this.mVenueID.ToString() + " | ChannelID: " + this.mChannelID.ToString() + " | IntegratorID: " + this.mIntegratorID.ToString(), this.mVenueID,SdlDB.LogType.System, false);
				return false;
			}
			
            // Declared outside the inner try so the catch can check and roll it back.
            SqlTransaction	lTransaction	= null;

			// The using block disposes the connection on both the commit path and the throw path.
			using (SqlConnection lConnection = SdlDB.newConnection())
			{
				try
				{
					// Deletes the existing row first so the insert below acts as an update; the
					// pair must stay inside the same transaction or a failed insert would lose the
					// row.
					string lSQL = "DELETE FROM SdVenueChannels WHERE VenueID = " + this.mVenueID.ToString() + " AND ChannelID = " + this.mChannelID.ToString();
									
					lConnection.Open ();
					// Begun after Open; both commands below must be given this transaction.
					lTransaction	= lConnection.BeginTransaction();

					using (SqlCommand lCommand = new SqlCommand(lSQL,lConnection))
					{
						// A command on a connection with a pending local transaction must carry
						// that transaction, or SqlClient refuses to execute it.
						lCommand.Transaction = lTransaction;
						lCommand.ExecuteNonQuery();
					}

					// Only the columns listed here are written. Any other field of the object is
					// not written by this insert.
					lSQL = @"INSERT INTO SdVenueChannels 
									(VenueID,
                                     ChannelID,
                                     IntegratorID,
                                     CommissionPerc,
                                     CommAmount,
                                     CommMonthly,
                                     DepositPerc,
                                     CurrencySymbol,
                                     IncludedPriceText,
                                     RateName,
                                     RateNameID,
                                     FacebookPageID,
                                     CompanyRateName,
                                     CompanyRateNameID,
                                     CompanyIncludedPriceText,
                                     CompanyRateName2,
                                     CompanyIncludedPriceText2,
                                     CompanyRateNameID2,
                                     CompanyRateName3,
                                     CompanyIncludedPriceText3,
                                     CompanyRateNameID3,
                                     CompanyRateName4,
                                     CompanyIncludedPriceText4,
                                     CompanyRateNameID4,
                                     RateName2 ,
                                     IncludedInPriceText2 , 
                                     RateNameID2 , 
                                     RateName3 ,
                                     IncludedInPriceText3 , 
                                     RateNameID3 , 
                                     RateName4 ,
                                     IncludedInPriceText4 , 
                                     RateNameID4 ,
                                     SaveComms,
                                     CurrencyNumber,
                                     SMSVenue,
                                     SMSGuest,
                                     EmailVenue,
                                     EmailGuest,
                                     MobileNo, 
                                     Emails             	            )  
											    VALUES
											         (@VenueID,
                                                      @ChannelID,
                                                      @IntegratorID,
                                                      @CommissionPerc,
                                                      @CommAmount,
                                                      @CommMonthly,
                                                      @DepositPerc,
                                                      @CurrencySymbol,
                                                      @IncludedPriceText,
                                                      @RateName,
                                                      @RateNameID,
                                                      @FacebookPageID,
                                                      @CompanyRateName,
                                                      @CompanyRateNameID,
                                                      @CompanyIncludedPriceText,
                                                      @CompanyRateName2,
                                                      @CompanyIncludedPriceText2,
                                                      @CompanyRateNameID2,
                                                      @CompanyRateName3,
                                                      @CompanyIncludedPriceText3,
                                                      @CompanyRateNameID3,
                                                      @CompanyRateName4,
                                                      @CompanyIncludedPriceText4,
                                                      @CompanyRateNameID4,
                                                      @RateName2,
                                                      @IncludedInPriceText2,
                                                      @RateNameID2,
                                                      @RateName3,
                                                      @IncludedInPriceText3,
                                                      @RateNameID3,
                                                      @RateName4,
                                                      @IncludedInPriceText4,
                                                      @RateNameID4,
                                                      @SaveComms,
                                                      @CurrencyNumber,
                                                      @SMSVenue,
                                                      @SMSGuest,
                                                      @EmailVenue,
                                                      @EmailGuest,
                                                      @MobileNo, 
                                                      @Emails 	)";

					// A second command on the same connection and transaction; it is created only
					// after the delete command has been disposed.
					using (SqlCommand lCommand = new SqlCommand(lSQL,lConnection))
					{
						// The ids go through SQLSetIdParm; VenueID, ChannelID and IntegratorID are
						// known to be positive here because of the check at the top.
						lCommand.Parameters.Add("@VenueID",System.Data.SqlDbType.Int			).Value = SdlDB.SQLSetIdParm(this.mVenueID);
						lCommand.Parameters.Add("@ChannelID",System.Data.SqlDbType.Int			).Value = SdlDB.SQLSetIdParm(mChannelID);
						lCommand.Parameters.Add("@IntegratorID",System.Data.SqlDbType.Int		).Value = SdlDB.SQLSetIdParm(this.mIntegratorID);
						// Percentages are sent as Real to match the GetFloat reads in load.
						lCommand.Parameters.Add("@CommissionPerc",System.Data.SqlDbType.Real	).Value = this.mCommissionPerc;
						// Amounts are sent as Decimal, so the decimal fields round-trip without
						// float conversion.
						lCommand.Parameters.Add("@CommAmount",System.Data.SqlDbType.Decimal		).Value = this.mCommAmount;
						lCommand.Parameters.Add("@CommMonthly",System.Data.SqlDbType.Decimal	).Value = this.mCommMonthly;
						lCommand.Parameters.Add("@DepositPerc",System.Data.SqlDbType.Real		).Value = this.mDepositPerc;
						// Text values go through setStringPar with the same flag for every text
						// column in this insert.
						lCommand.Parameters.Add("@CurrencySymbol",System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar(this.mCurrencySymbol, true);
						// Typed as VarChar although the value is an id.
						lCommand.Parameters.Add("@CurrencyNumber",System.Data.SqlDbType.VarChar ).Value = SdlDB.SQLSetIdParm(this.mCurrencyNumber);
						lCommand.Parameters.Add("@IncludedPriceText",System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar(this.mIncludedPriceText, true);
						lCommand.Parameters.Add("@FacebookPageID",System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar(this.mFacebookPageID, true);
						lCommand.Parameters.Add("@CompanyRateName",System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar(this.mCompanyRateName, true);
						lCommand.Parameters.Add("@CompanyRateNameID",System.Data.SqlDbType.Int ).Value = SdlDB.SQLSetIdParm(this.mCompanyRateNameID);
						lCommand.Parameters.Add("@CompanyIncludedPriceText",System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar(this.mCompanyIncludedPriceText, true);
						lCommand.Parameters.Add("@CompanyRateName2",System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar(this.mCompanyRateName2, true);
						lCommand.Parameters.Add("@CompanyIncludedPriceText2",System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar(this.mCompanyIncludedPriceText2, true);
						lCommand.Parameters.Add("@CompanyRateNameID2",System.Data.SqlDbType.Int ).Value = SdlDB.SQLSetIdParm(this.mCompanyRateNameID2);
						lCommand.Parameters.Add("@CompanyRateName3",System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar(this.mCompanyRateName3, true);
						lCommand.Parameters.Add("@CompanyIncludedPriceText3",System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar(this.mCompanyIncludedPriceText3, true);
						lCommand.Parameters.Add("@CompanyRateNameID3",System.Data.SqlDbType.Int ).Value = SdlDB.SQLSetIdParm(this.mCompanyRateNameID3);
						lCommand.Parameters.Add("@CompanyRateName4",System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar(this.mCompanyRateName4, true);
						lCommand.Parameters.Add("@CompanyIncludedPriceText4",System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar(this.mCompanyIncludedPriceText4, true);
						lCommand.Parameters.Add("@CompanyRateNameID4",System.Data.SqlDbType.Int ).Value = SdlDB.SQLSetIdParm(this.mCompanyRateNameID4);
						lCommand.Parameters.Add("@RateName",System.Data.SqlDbType.VarChar		).Value = SdlDB.setStringPar(this.mRateName, true);
						lCommand.Parameters.Add("@RateNameID",System.Data.SqlDbType.Int			).Value = SdlDB.SQLSetIdParm(this.mRateNameID);

						lCommand.Parameters.Add("@RateName2",System.Data.SqlDbType.VarChar		).Value = SdlDB.setStringPar(this.mRateName2, true);
						lCommand.Parameters.Add("@IncludedInPriceText2",System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar(this.mIncludedPriceText2, true);
						lCommand.Parameters.Add("@RateNameID2",System.Data.SqlDbType.Int		).Value = SdlDB.SQLSetIdParm(this.mRateNameID2);
						lCommand.Parameters.Add("@RateName3",System.Data.SqlDbType.VarChar		).Value = SdlDB.setStringPar(this.mRateName3, true);
						lCommand.Parameters.Add("@IncludedInPriceText3",System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar(this.mIncludedPriceText3, true);
						lCommand.Parameters.Add("@RateNameID3",System.Data.SqlDbType.Int		).Value = SdlDB.SQLSetIdParm(this.mRateNameID3);
						lCommand.Parameters.Add("@RateName4",System.Data.SqlDbType.VarChar		).Value = SdlDB.setStringPar(this.mRateName4, true);
						lCommand.Parameters.Add("@IncludedInPriceText4",System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar(this.mIncludedPriceText4, true);
						lCommand.Parameters.Add("@RateNameID4",System.Data.SqlDbType.Int		).Value = SdlDB.SQLSetIdParm(this.mRateNameID4);
						// SaveComms is the auto-property, written as a bit.
						lCommand.Parameters.Add("@SaveComms",System.Data.SqlDbType.Bit		  ).Value = this.SaveComms;

                        // Sends the SMS flags as load derived them, so for online channels a
                        // venue-level override read in load becomes the stored column value.
                        lCommand.Parameters.Add("@SMSVenue",System.Data.SqlDbType.Bit).Value   = SMSVenue;
                        lCommand.Parameters.Add("@SMSGuest",System.Data.SqlDbType.Bit).Value   = SMSGuest;

                        lCommand.Parameters.Add("@EmailVenue",System.Data.SqlDbType.Bit).Value = EmailVenue;
                        lCommand.Parameters.Add("@EmailGuest",System.Data.SqlDbType.Bit).Value = EmailGuest;
						
                        // Mobile numbers and e-mail addresses are sent as NVarChar, while the rate
                        // texts are VarChar.
                        lCommand.Parameters.Add("@MobileNo",System.Data.SqlDbType.NVarChar).Value = SdlDB.setStringPar(mMobileNo, true);
                        lCommand.Parameters.Add("@Emails",System.Data.SqlDbType.NVarChar).Value = SdlDB.setStringPar(mEmails, true);

						// Enlisted before execution, as with the delete command.
						lCommand.Transaction = lTransaction;
						lCommand.ExecuteNonQuery();
					}//end using					

					// Commit happens only after both statements succeed; until then neither the
					// delete nor the insert is visible as committed.
					lTransaction.Commit();
				}

				catch (Exception ex2)
				{
					// Logged through APIWriteLog with the venue id, unlike the WriteLog calls used
					// in load.
					SdlDB.APIWriteLog(this.mVenueID,ex2,SdlDB.LogType.System);
					// lTransaction is still null if Open or BeginTransaction threw, and then there
					// is nothing to roll back.
					if( lTransaction != null ) lTransaction.Rollback();
					// The message built here must stay identical to the one compared in the outer
					// catch, or the failure is logged twice.
					throw new Exception("Error saving SdlChannel ID " + mChannelID.ToString(), ex2);
				}
			}
		}
			catch (Exception ex1)
			{
                // The inner handler has already logged and thrown with this exact message. The
                // comparison keeps the same failure from being logged twice, while the exception
                // is still wrapped again.
                if (ex1.Message != "Error saving SdlChannel ID " + mChannelID.ToString())
                    SdlDB.APIWriteLog(this.mVenueID, ex1, SdlDB.LogType.System);

                    // Runs for every exception reaching this catch; the if above governs only the
                    // log call. Callers receive this wrapper, whose InnerException is the inner
                    // handler's wrapper when the failure came from the database.
                    throw new Exception("Error saving SdlChannel ID " + mChannelID.ToString(), ex1);
			}

			// A true return therefore means the delete and insert were both committed.
			return true;
		}//end save
		#endregion
		
		#region " Remove Channel "	
		/// <summary>
		/// Removes the venue's row for the channel. It returns true whether or not a row existed;
		/// false only for ids of zero or below.
		/// </summary>
		public static bool Delete(int pChannelID, int pVenueID)
		{
			// No query is run for ids of zero or below.
			if (pChannelID <= 0 || pVenueID <= 0) return false; 
			
			try
			{
				// Removes only SdVenueChannels; rate links in SxChannelRates and rate codes are
				// left alone.
				string lSQL = @"DELETE FROM SdVenueChannels WHERE VenueID    = " + pVenueID.ToString() + 
															  " AND ChannelID   = " + pChannelID.ToString(); 
								
				using (SqlConnection lConnection = SdlDB.newConnection())
				{
					lConnection.Open ();
					
					using (SqlCommand lCommand = new SqlCommand(lSQL,lConnection))
					{
						// The removal is logged only when a row was actually deleted.
						if( lCommand.ExecuteNonQuery() > 0 )
                            SdlDB.APIWriteLog(pVenueID, new Exception("Venue unauthorised for Channel with ID " + pChannelID.ToString()), SdlDB.LogType.System);
					}
				}
			}
			catch (Exception ex)
			{
				SdlDB.WriteLog(ex,pVenueID,SdlDB.LogType.System);
				// Errors are logged and then rethrown wrapped, so a false return means only
				// invalid ids.
				throw new Exception("Error deleting Channel \n",ex);
			}

			// Also reached when no row matched, since the affected-row count only decides the log
			// entry.
			return true;
		}// end Delete

		#endregion// Remove Channel

		#region "UpdateRateInfo"
		/// <summary>
		/// First saves the rate name, but only when a description is given; a failure there is
		/// logged and ignored. Then the first rate slot and the price text are written into the
		/// stored channel row. Returns false when no row loads or the save fails.
		/// </summary>
		public static bool UpdateRateInfo(int pChannelID, int pVenueID, string pPriceText, string pRateName, int pRateNameID, string pCompanyPriceText, string pCompanyRateName, int pCompanyRateNameID, string pRateDesc = "", bool pIsPackage = false, string pCurrencySymbol = "")
		{
			// The rate-name save is isolated in its own try, so its failure does not stop the
			// channel row update below.
			try {
				if (!string.IsNullOrEmpty(pRateDesc))
				{
					// The rate name is saved as a monthly, non-internet, active and changed rate
					// for this venue and channel, with only IsPackage taken from the caller.
					SdhRateName module = new SdhRateName() {
						RateNameID = pRateNameID,
						Name = pRateName.Trim(),
						Description = pRateDesc.Trim(),
						IsMonthRate = true,
						IsInternet = false,
						IsPackage = pIsPackage,
						HasChanged = true,
						IsActive = true,
						VenueID = pVenueID,
						ChannelID = pChannelID,
						ConfOnlyRate = false 
					};
					// The result of SdhRateName.save is not checked; only an exception reaches the
					// log.
					module.save();
				}
			} catch (Exception ex) {
				SdlDB.WriteLog("Error Uploading SdhRateName Info for ChannelID: " + pChannelID.ToString() + " | RateNameID: " + pRateNameID.ToString() + " | Error: " + ex, pVenueID, SdlDB.LogType.System, false);
			}

			try {
				// A fresh object so that load starts from initNew defaults.
				SdlVenueChannel module = new SdlVenueChannel();
				
				// False when the ids are invalid or no row exists outside the dummy channels; then
				// nothing is saved and the method returns false.
				if(module.load(pChannelID, pVenueID))
				{
					// An empty symbol leaves the stored currency symbol as it is.
					if (!string.IsNullOrEmpty(pCurrencySymbol))
						module.CurrencySymbol = pCurrencySymbol.Trim();
					
					// Only rate slot 1 and its price text change; every other column is written
					// back from the loaded row.
					module.RateName			= pRateName;
					module.RateNameID		= pRateNameID;
					module.IncludedPriceText = pPriceText;
					module.VenueID = pVenueID;
					module.ChannelID = pChannelID;
					
					// save returns false without writing when the loaded IntegratorID is not
					// positive; that false is returned directly.
					return module.save();
				}
			} catch (Exception ex) {
				// An exception from load or save is logged with the full exception text and turned
				// into a false return.
				SdlDB.WriteLog("Error Uploading SdlVenueChannel Info for ChannelID: " + pChannelID.ToString() + " | RateNameID: " + pRateNameID.ToString() + " | Error: " + ex, pVenueID, SdlDB.LogType.System, false);
			}
			// Reached when load returned false or an exception was logged above.
			return false;
		}//end UpdateRateInfo
		#endregion//UpdateRateInfo
        
        #region "UploadChannelManagement"

        /// <summary>
        /// Input for UpdateChannelManagementRateInfo; being a struct, it is passed by value, so the
        /// method's reads never change the caller's copy.
        /// </summary>
        [Serializable]
        public struct ChannelManagerRateInfo
        {
            /// <summary>
            /// Passed to LinkRateToChannel, where zero or below is replaced by -1 before it is
            /// stored.
            /// </summary>
            public int ChannelPropertyID;
            public int ChannelID;
            public int VenueID;
            public string RateName;
            public int RateNameID;
            /// <summary>
            /// Required: an empty description ends UpdateChannelManagementRateInfo before any
            /// write.
            /// </summary>
            public string RateDesc;
            public bool IsPackage;
            public bool IsPackageInclusive;
            /// <summary>
            /// When empty, neither this nor CurrencyNumber is applied to the stored row.
            /// </summary>
            public string CurrencySymbol;
            /// <summary>
            /// Values of zero or below are saved as -1, and only when CurrencySymbol is non-empty.
            /// </summary>
            public int CurrencyNumber;
        }
             
        /// <summary>
        /// Three steps in order: save the rate name, save the channel row, then add a rate link.
        /// Each step runs only if the one before succeeded, so an empty RateDesc returns false
        /// before anything is written.
        /// </summary>
        public static bool UpdateChannelManagementRateInfo(SdlVenueChannel.ChannelManagerRateInfo pChannelManagerRateInfo)
        {
            // Reused as the success flag of each step in turn and reset to false between steps.
            bool result = false;

            try
            {
                // RateName is trimmed inside the block, so a null RateName throws here and the
                // exception is wrapped by the catch below.
                if (!string.IsNullOrEmpty(pChannelManagerRateInfo.RateDesc))
                {
                    SdhRateName module = new SdhRateName()
                    {
                        RateNameID = pChannelManagerRateInfo.RateNameID,
                        Name = pChannelManagerRateInfo.RateName.Trim(),
                        Description = pChannelManagerRateInfo.RateDesc.Trim(),
                        IsMonthRate = true,
                        IsInternet = false,

                        IsPackage = pChannelManagerRateInfo.IsPackage,
                        IsPackageInclusive = pChannelManagerRateInfo.IsPackageInclusive,

                        HasChanged = true,
                        IsActive = true,
                        VenueID = pChannelManagerRateInfo.VenueID,
                        ChannelID = pChannelManagerRateInfo.ChannelID,
                        ConfOnlyRate = false
                    }; 
                    // Unlike UpdateRateInfo, the rate-name save result decides whether the later
                    // steps run.
                    result = module.save();
                }
                
                // Reached with result still false when RateDesc is empty, because the rate-name
                // save is skipped.
                if (!result) return false;
                // Reset so the next check depends only on load and save.
                result = false;

                // A fresh object, so fields not set below keep the values stored in the row.
                SdlVenueChannel module2  = new SdlVenueChannel();
                // A missing row outside the dummy channels leaves result false, and the method
                // returns false after having saved the rate name.
                if (module2.load(pChannelManagerRateInfo.ChannelID, pChannelManagerRateInfo.VenueID))
                {
                    if(!string.IsNullOrEmpty(pChannelManagerRateInfo.CurrencySymbol))
                    {
                        module2.CurrencySymbol = pChannelManagerRateInfo.CurrencySymbol.Trim();
                        // A currency number of zero or below is stored as -1. Both values change
                        // only when a symbol is supplied.
                        module2.CurrencyNumber = pChannelManagerRateInfo.CurrencyNumber > 0 ? pChannelManagerRateInfo.CurrencyNumber : -1;
                    }

                    // For example, with symbol "$ " and CurrencyNumber 0, the row is saved with
                    // symbol "$" and currency number -1.
                    result = module2.save();
                }

                // A false save after a successful rate-name save leaves the rate name written but
                // no channel update and no rate link.
                if (!result) return false;
                result = false;

                // Cannot be false after a successful load and save, since those already require
                // positive ids.
                if (pChannelManagerRateInfo.ChannelID <= 0 || pChannelManagerRateInfo.VenueID <= 0) return false;
                // Inserts a new link every time; nothing here checks whether the same rate is
                // already linked.
                LinkRateToChannel(pChannelManagerRateInfo.VenueID, pChannelManagerRateInfo.ChannelID, pChannelManagerRateInfo.ChannelPropertyID, pChannelManagerRateInfo.RateName, pChannelManagerRateInfo.RateNameID);                       
            }
            catch (Exception e)
            {
                // Catches exceptions from the rate-name save, load, save and LinkRateToChannel
                // alike, logs them and wraps them once more.
                SdlDB.WriteLog(e, pChannelManagerRateInfo.VenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SxChannelRates, ID : " + pChannelManagerRateInfo.ChannelID.ToString(), e);
            }

            // Success means the three steps ran. LinkRateToChannel reports failure only by
            // throwing.
            return true;
        }//end UpdateChannelManagementRateInfo

       /// <summary>
       /// Inserts one rate link row for the venue, channel and channel-property.
       /// </summary>
       public static void LinkRateToChannel(int pVenueID,int pChannelID,int pChannelPropertyID,string pRateName,int pRateNameID)
       {
        // Exceptions are logged and rethrown wrapped; this method has no return value.
        try
        {                    
            // Every channel-property id of zero or below is mapped to -1 before it is passed to
            // SQLSetIdParm.
            if (pChannelPropertyID <= 0) pChannelPropertyID = -1;

            // Always an insert; repeated calls with the same values add another link row.
            string lsql = @"INSERT INTO SxChannelRates 
									(VenueID,
									 ChannelID,
									 RateName,
									 RateNameID,
									 ChannelPropertyID )  																							                    								
																			VALUES
																					(@VenueID,
																					 @ChannelID,
																					 @RateName,
																					 @RateNameID,
                                                                                     @ChannelPropertyID)";
                    // The connection is opened only after all parameters are set, just before
                    // execution.
                    using (SqlConnection lConnection = SdlDB.newConnection())
                    {
                        using (SqlCommand lCommand = new SqlCommand(lsql, lConnection))
                        {
                            lCommand.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            lCommand.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelID);
                            // The rate name goes through setStringPar with the same flag used in
                            // save.
                            lCommand.Parameters.Add("@RateName", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(pRateName, true);
                            lCommand.Parameters.Add("@RateNameID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRateNameID);
                            lCommand.Parameters.Add("@ChannelPropertyID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            // Opened inside the using blocks, so the connection is disposed even
                            // if Open or the insert fails.
                            lConnection.Open();
                            lCommand.ExecuteNonQuery(); 
                        }
                    }               
         }
            catch (Exception e)
             {
                 // Logs under the venue id given, then rethrows with the channel id in the
                 // message.
                 SdlDB.WriteLog(e,pVenueID, SdlDB.LogType.System);
                 throw new Exception("Error saving SxChannelRates, ID : " + pChannelID.ToString(),e);
             }
       }//end LinkRateToChannel
       
       #endregion //UploadChannelManagement

		#region "UpdateRateInfoOwnWebsite"
		/// <summary>
		/// Saves up to four rate names, then copies all four rate slots from pOwnWebsiteChannel
		/// into the stored row. Errors in either phase are swallowed; the result is true only when
		/// the final save succeeds.
		/// </summary>
		public static bool UpdateRateInfoOwnWebsite(SdlVenueChannel pOwnWebsiteChannel, int pChannelID, int pVenueID, string pRateDesc, string pRateDesc2, string pRateDesc3, string pRateDesc4, bool pIsPackage, bool pIsPackage2, bool pIsPackage3, bool pIsPackage4)
		{
			// Errors in this block are swallowed by the empty catch, so a failing rate-name save
			// never prevents the channel row update below.
			try
			{ 
				// The whole rate-name block depends on the first description, so slots 2 to 4 are
				// saved only when pRateDesc is non-empty. Inside the block the first slot's test
				// is then always true.
				if (!string.IsNullOrEmpty(pRateDesc))
				{
					SdhRateName sdhRateName;

					if(pOwnWebsiteChannel.RateNameID > 0 || !string.IsNullOrEmpty(pRateDesc) || !string.IsNullOrEmpty(pOwnWebsiteChannel.RateName))
					{
						// A new SdhRateName per slot, so no value set for one slot carries into
						// the next.
						sdhRateName = new SdhRateName();
						sdhRateName.RateNameID = pOwnWebsiteChannel.RateNameID;
						// A null RateName throws here; the empty catch ends the whole block, so
						// slots after the failing one are not saved.
						sdhRateName.Name = pOwnWebsiteChannel.RateName.Trim();
						sdhRateName.Description = pRateDesc.Trim();
						sdhRateName.IsMonthRate = true;
						sdhRateName.IsInternet = false;
						sdhRateName.IsPackage = pIsPackage;
						sdhRateName.HasChanged = true;
						sdhRateName.IsActive = true;
						sdhRateName.VenueID = pVenueID;
						sdhRateName.ChannelID = pChannelID;
						sdhRateName.ConfOnlyRate = false;
						sdhRateName.save();
					}
					
					// A slot is saved when it has an id, a description or a name.
					if(pOwnWebsiteChannel.RateNameID2 > 0 || !string.IsNullOrEmpty(pRateDesc2) || !string.IsNullOrEmpty(pOwnWebsiteChannel.RateName2))
					{
						// pRateDesc2 is trimmed as well, so a slot chosen only by id or name with
						// a null description throws and ends the block.
						sdhRateName = new SdhRateName();
						sdhRateName.RateNameID = pOwnWebsiteChannel.RateNameID2;
						sdhRateName.Name = pOwnWebsiteChannel.RateName2.Trim();
						sdhRateName.Description = pRateDesc2.Trim();
						sdhRateName.IsMonthRate = true;
						sdhRateName.IsInternet = false;
						sdhRateName.IsPackage = pIsPackage2;
						sdhRateName.HasChanged = true;
						sdhRateName.IsActive = true;
						sdhRateName.VenueID = pVenueID;
						sdhRateName.ChannelID = pChannelID;
						sdhRateName.ConfOnlyRate = false;
						sdhRateName.save();
					}
					
					// Same rule as slot 2, using the third id, description and name.
					if(pOwnWebsiteChannel.RateNameID3 > 0 || !string.IsNullOrEmpty(pRateDesc3) || !string.IsNullOrEmpty(pOwnWebsiteChannel.RateName3))
					{
						sdhRateName = new SdhRateName();
						sdhRateName.RateNameID = pOwnWebsiteChannel.RateNameID3;
						sdhRateName.Name = pOwnWebsiteChannel.RateName3.Trim();
						sdhRateName.Description = pRateDesc3.Trim();
						sdhRateName.IsMonthRate = true;
						sdhRateName.IsInternet = false;
						sdhRateName.IsPackage = pIsPackage3;
						sdhRateName.HasChanged = true;
						sdhRateName.IsActive = true;
						sdhRateName.VenueID = pVenueID;
						sdhRateName.ChannelID = pChannelID;
						sdhRateName.ConfOnlyRate = false;
						sdhRateName.save();
					}
					
					// Same rule as slot 2, using the fourth id, description and name.
					if(pOwnWebsiteChannel.RateNameID4 > 0 || !string.IsNullOrEmpty(pRateDesc4) || !string.IsNullOrEmpty(pOwnWebsiteChannel.RateName4))
					{
						sdhRateName = new SdhRateName();
						sdhRateName.RateNameID = pOwnWebsiteChannel.RateNameID4;
						sdhRateName.Name = pOwnWebsiteChannel.RateName4.Trim();
						sdhRateName.Description = pRateDesc4.Trim();
						sdhRateName.IsMonthRate = true;
						sdhRateName.IsInternet = false;
						sdhRateName.IsPackage = pIsPackage4;
						sdhRateName.HasChanged = true;
						sdhRateName.IsActive = true;
						sdhRateName.VenueID = pVenueID;
						sdhRateName.ChannelID = pChannelID;
						sdhRateName.ConfOnlyRate = false;
						sdhRateName.save();
					}
				}
			}
			catch {}

			// Runs whether or not the rate-name block succeeded or was skipped.
			try
			{ 
				// A fresh object loaded from the database; pOwnWebsiteChannel only supplies
				// values, and its other fields are not saved.
				SdlVenueChannel lOwnWebsiteChannel = new SdlVenueChannel();
				
				// A missing row outside the dummy channels gives false, so nothing is saved.
				if(lOwnWebsiteChannel.load(pChannelID, pVenueID))
				{
					// A null pOwnWebsiteChannel throws here, the empty catch swallows it, and the
					// method returns false.
					if (!string.IsNullOrEmpty(pOwnWebsiteChannel.CurrencySymbol))
					{
						lOwnWebsiteChannel.CurrencySymbol			= pOwnWebsiteChannel.CurrencySymbol.Trim();
						// The currency number is copied only together with a non-empty symbol.
						lOwnWebsiteChannel.CurrencyNumber			= pOwnWebsiteChannel.CurrencyNumber;
					}
					
					// All four slots are copied, including empty names and -1 ids, so an empty
					// slot on pOwnWebsiteChannel clears the stored slot. Company slots, commission
					// and notification fields keep their loaded values.
					lOwnWebsiteChannel.RateName					= pOwnWebsiteChannel.RateName;
					lOwnWebsiteChannel.RateNameID				= pOwnWebsiteChannel.RateNameID;
					lOwnWebsiteChannel.IncludedPriceText		= pOwnWebsiteChannel.IncludedPriceText;

					lOwnWebsiteChannel.RateName2				= pOwnWebsiteChannel.RateName2;
					lOwnWebsiteChannel.RateNameID2				= pOwnWebsiteChannel.RateNameID2;
					lOwnWebsiteChannel.IncludedPriceText2		= pOwnWebsiteChannel.IncludedPriceText2;

					lOwnWebsiteChannel.RateName3				= pOwnWebsiteChannel.RateName3;
					lOwnWebsiteChannel.RateNameID3				= pOwnWebsiteChannel.RateNameID3;
					lOwnWebsiteChannel.IncludedPriceText3		= pOwnWebsiteChannel.IncludedPriceText3;

					lOwnWebsiteChannel.RateName4				= pOwnWebsiteChannel.RateName4;
					lOwnWebsiteChannel.RateNameID4				= pOwnWebsiteChannel.RateNameID4;
					lOwnWebsiteChannel.IncludedPriceText4		= pOwnWebsiteChannel.IncludedPriceText4;

					// The ids come from the parameters, not from pOwnWebsiteChannel.
					lOwnWebsiteChannel.VenueID					= pVenueID;
					lOwnWebsiteChannel.ChannelID				= pChannelID;
					
					// Its false result, when IntegratorID is not positive, is returned unchanged.
					return lOwnWebsiteChannel.save();
				}
			}
			catch {}
			// Reached after a failed load or any swallowed exception in the update block.
			return false;
		}//end UpdateRateInfoOwnWebsite
		#endregion//UpdateRateInfoOwnWebsite

        #region "UpdateRateInfoOwnWebsiteV2"
        /// <summary>
        /// Same flow as UpdateRateInfoOwnWebsite, with the per-slot package-inclusive flags also
        /// set on each rate name.
        /// </summary>
        public static bool UpdateRateInfoOwnWebsiteV2(SdlVenueChannel pOwnWebsiteChannel, int pChannelID, int pVenueID, string pRateDesc, string pRateDesc2, string pRateDesc3, string pRateDesc4, bool pIsPackage, bool pIsPackage2, bool pIsPackage3, bool pIsPackage4, bool pIsPackageInclusive1, bool pIsPackageInclusive2, bool pIsPackageInclusive3, bool pIsPackageInclusive4 )
        {
            // Errors here are swallowed, as in the first version, and do not stop the row update.
            try
            {
                // As in the first version, slots 2 to 4 are saved only when the first description
                // is non-empty.
                if (!string.IsNullOrEmpty(pRateDesc))
                {
                    SdhRateName sdhRateName;

                    // Always true inside this block, because pRateDesc was just checked as
                    // non-empty.
                    if (pOwnWebsiteChannel.RateNameID > 0 || !string.IsNullOrEmpty(pRateDesc) || !string.IsNullOrEmpty(pOwnWebsiteChannel.RateName))
                    {
                        sdhRateName             = new SdhRateName();
                        sdhRateName.RateNameID  = pOwnWebsiteChannel.RateNameID;
                        sdhRateName.Name        = pOwnWebsiteChannel.RateName.Trim();
                        sdhRateName.Description = pRateDesc.Trim();
                        sdhRateName.IsMonthRate = true;
                        sdhRateName.IsInternet  = false;
                        sdhRateName.IsPackage   = pIsPackage; 
                        // The per-slot inclusive flag is the only value V2 adds to each rate name.
                        sdhRateName.IsPackageInclusive = pIsPackageInclusive1; 
                        sdhRateName.HasChanged         = true;
                        sdhRateName.IsActive           = true;
                        sdhRateName.VenueID            = pVenueID;
                        sdhRateName.ChannelID          = pChannelID;
                        sdhRateName.ConfOnlyRate       = false;
                        sdhRateName.save();
                    }

                    // Saved when the slot has an id, a description or a name; a null name or
                    // description throws and ends the block.
                    if (pOwnWebsiteChannel.RateNameID2 > 0 || !string.IsNullOrEmpty(pRateDesc2) || !string.IsNullOrEmpty(pOwnWebsiteChannel.RateName2))
                    {
                        sdhRateName             = new SdhRateName();
                        sdhRateName.RateNameID  = pOwnWebsiteChannel.RateNameID2;
                        sdhRateName.Name        = pOwnWebsiteChannel.RateName2.Trim();
                        sdhRateName.Description = pRateDesc2.Trim();
                        sdhRateName.IsMonthRate = true;
                        sdhRateName.IsInternet  = false;
                        sdhRateName.IsPackage   = pIsPackage2;
                        sdhRateName.IsPackageInclusive = pIsPackageInclusive2;
                        sdhRateName.HasChanged         = true;
                        sdhRateName.IsActive           = true;
                        sdhRateName.VenueID            = pVenueID;
                        sdhRateName.ChannelID          = pChannelID;
                        sdhRateName.ConfOnlyRate       = false;
                        sdhRateName.save();
                    }

                    // Same rule as slot 2, using the third values.
                    if (pOwnWebsiteChannel.RateNameID3 > 0 || !string.IsNullOrEmpty(pRateDesc3) || !string.IsNullOrEmpty(pOwnWebsiteChannel.RateName3))
                    {
                        sdhRateName             = new SdhRateName();
                        sdhRateName.RateNameID  = pOwnWebsiteChannel.RateNameID3;
                        sdhRateName.Name        = pOwnWebsiteChannel.RateName3.Trim();
                        sdhRateName.Description = pRateDesc3.Trim();
                        sdhRateName.IsMonthRate = true;
                        sdhRateName.IsInternet  = false;
                        sdhRateName.IsPackage   = pIsPackage3;
                        sdhRateName.IsPackageInclusive = pIsPackageInclusive3;
                        sdhRateName.HasChanged         = true;
                        sdhRateName.IsActive           = true;
                        sdhRateName.VenueID            = pVenueID;
                        sdhRateName.ChannelID          = pChannelID;
                        sdhRateName.ConfOnlyRate       = false;
                        sdhRateName.save();
                    }

                    // Same rule as slot 2, using the fourth values.
                    if (pOwnWebsiteChannel.RateNameID4 > 0 || !string.IsNullOrEmpty(pRateDesc4) || !string.IsNullOrEmpty(pOwnWebsiteChannel.RateName4))
                    {
                        sdhRateName             = new SdhRateName();
                        sdhRateName.RateNameID  = pOwnWebsiteChannel.RateNameID4;
                        sdhRateName.Name        = pOwnWebsiteChannel.RateName4.Trim();
                        sdhRateName.Description = pRateDesc4.Trim();
                        sdhRateName.IsMonthRate = true;
                        sdhRateName.IsInternet  = false;
                        sdhRateName.IsPackage   = pIsPackage4;
                        sdhRateName.IsPackageInclusive = pIsPackageInclusive4;
                        sdhRateName.HasChanged         = true;
                        sdhRateName.IsActive           = true;
                        sdhRateName.VenueID            = pVenueID;
                        sdhRateName.ChannelID          = pChannelID;
                        sdhRateName.ConfOnlyRate       = false;
                        sdhRateName.save();
                    }
                }
            }
            catch { }

            try
            {
                // Row update identical to the first version: load, overwrite all four slots and
                // the currency, then save.
                SdlVenueChannel lOwnWebsiteChannel = new SdlVenueChannel();
                if (lOwnWebsiteChannel.load(pChannelID, pVenueID))
                {
                    // The currency number is copied only together with a non-empty symbol.
                    if (!string.IsNullOrEmpty(pOwnWebsiteChannel.CurrencySymbol))
                    {
                        lOwnWebsiteChannel.CurrencySymbol  = pOwnWebsiteChannel.CurrencySymbol.Trim();
                        lOwnWebsiteChannel.CurrencyNumber  = pOwnWebsiteChannel.CurrencyNumber;
                    }

                    // Empty slots on pOwnWebsiteChannel clear the stored slots, as in the first
                    // version.
                    lOwnWebsiteChannel.RateName                 = pOwnWebsiteChannel.RateName;
                    lOwnWebsiteChannel.RateNameID               = pOwnWebsiteChannel.RateNameID;
                    lOwnWebsiteChannel.IncludedPriceText        = pOwnWebsiteChannel.IncludedPriceText;

                    lOwnWebsiteChannel.RateName2                = pOwnWebsiteChannel.RateName2;
                    lOwnWebsiteChannel.RateNameID2              = pOwnWebsiteChannel.RateNameID2;
                    lOwnWebsiteChannel.IncludedPriceText2       = pOwnWebsiteChannel.IncludedPriceText2;

                    lOwnWebsiteChannel.RateName3                = pOwnWebsiteChannel.RateName3;
                    lOwnWebsiteChannel.RateNameID3              = pOwnWebsiteChannel.RateNameID3;
                    lOwnWebsiteChannel.IncludedPriceText3       = pOwnWebsiteChannel.IncludedPriceText3;

                    lOwnWebsiteChannel.RateName4                = pOwnWebsiteChannel.RateName4;
                    lOwnWebsiteChannel.RateNameID4              = pOwnWebsiteChannel.RateNameID4;
                    lOwnWebsiteChannel.IncludedPriceText4       = pOwnWebsiteChannel.IncludedPriceText4;

                    // The ids come from the parameters, not from pOwnWebsiteChannel.
                    lOwnWebsiteChannel.VenueID                  = pVenueID;
                    lOwnWebsiteChannel.ChannelID                = pChannelID;

                    // Returns save's result; exceptions from load or save are swallowed and give
                    // false.
                    return lOwnWebsiteChannel.save();
                }
            }
            catch { } 
            return false;
        }//end UpdateRateInfoOwnWebsiteV2
        #endregion//UpdateRateInfoOwnWebsiteV2
   
		#region "GetChannelManagementRate / Delete"
		/// <summary>
		/// Looks first for a venue channel with this Facebook page. If there is none, it tries the
		/// channel table, which sets only the channel id and leaves the venue id at -1. Both stay
		/// -1 when nothing matches.
		/// </summary>
		public static void GetFaceBookChannelIDVenueID(string pFaceBookPageID, out int pChannelID, out int pVenueID)
		{
			// Set before any query, so the out values are defined even when an exception is
			// thrown.
			pChannelID = -1;
			pVenueID = -1;
			SqlDataReader lReader;
			// Created outside the try so the catch can close it.
			SqlConnection lConnection = SdlDB.newConnection();
			try
			{	
				lConnection.Open();
				// The page id is sent as a parameter rather than concatenated into the SQL.
				SqlCommand lCommand = new SqlCommand("SELECT ChannelID, VenueID FROM SdVenueChannels (NOLOCK) WHERE FacebookPageID=@FacebookPageID", lConnection);
				// A null page id is searched for as an empty string.
				lCommand.Parameters.Add("@FacebookPageID", System.Data.SqlDbType.VarChar).Value = pFaceBookPageID ?? string.Empty;
				lReader = lCommand.ExecuteReader();
				// Only the first matching row is used; a page id stored on several venue channels
				// returns whichever row the server reads first.
				if(lReader.Read())
				{
					// Ordinal 0 is ChannelID and 1 is VenueID, the order of the select list.
					pChannelID = SdlDB.SQLGetId(lReader, 0);
					pVenueID = SdlDB.SQLGetId(lReader, 1);
				} else {
					// The first reader must be closed before a second command can run on the same
					// connection.
					lReader.Close();
					// The fallback queries SdChannels, which holds no venue id, so only the
					// channel id can be found here.
					SqlCommand lCommand2 = new SqlCommand("SELECT ChannelID FROM SdChannels WHERE FacebookPageID=@FacebookPageID", lConnection);
					lCommand2.Parameters.Add("@FacebookPageID", System.Data.SqlDbType.VarChar).Value = pFaceBookPageID ?? string.Empty;
					lReader = lCommand2.ExecuteReader();
					if(lReader.Read())
					{
						// pVenueID keeps -1 in this branch.
						pChannelID = SdlDB.SQLGetId(lReader, 0);
					}
				}
				// Closes whichever reader is current; the first one was already closed in the else
				// branch.
				lReader.Close();
				lConnection.Close();
			}
			catch (Exception e)
			{
				lConnection.Close();
				// Logged under pVenueID, which is -1 unless the first query had already found a
				// row.
				SdlDB.WriteLog(e,pVenueID,SdlDB.LogType.System);
				throw new Exception("SdlRoom : Error in Channel table, could not load Channel name...",e);
			}
		}//end GetFaceBookChannelIDVenueID

		#endregion

		#region " Delete Rate Codes / Delete "
		/// <summary>
		/// With a positive channel-property id, only links for that property are removed. Otherwise
		/// only links whose ChannelPropertyID is NULL are removed.
		/// </summary>
		public static bool RemoveChannelManagementRates(int pChannelID, int pVenueID, int pChannelPropertyID)
		{
			// The ids are not checked; values of zero or below are put into the SQL as they are.
			try
			{
				using (SqlConnection lConnection = SdlDB.newConnection()) 
				{
					lConnection.Open();
					// For example, 12 gives "=12", so the clause reads "ChannelPropertyID=12"; 0
					// gives " IS NULL", so it reads "ChannelPropertyID IS NULL".
					string lProp = pChannelPropertyID > 0 ? "=" + pChannelPropertyID.ToString() : " IS NULL";
					SqlCommand lRateCommand	= new SqlCommand("DELETE FROM SxChannelRates WHERE VenueID = " + pVenueID.ToString() + " AND ChannelID = " + pChannelID.ToString()
						                                      + " AND ChannelPropertyID" + lProp, lConnection);
					// The affected-row count is ignored, so true is returned even when no link
					// matched.
					lRateCommand.ExecuteNonQuery();
					lConnection.Close();
				}
			}
			catch (Exception e)
			{
				SdlDB.WriteLog(e,pVenueID,SdlDB.LogType.System);
				// Errors are logged and rethrown wrapped, so a return value is only ever true.
				throw new Exception("SxChannelRates : Error in SxChannelRates table, could not Remove Rates...",e);
			}
			// Only reached after the delete ran without an exception.
			return true;
		}//end RemoveChannelManagementRates

        /// <summary>
        /// Deletes the venue's rate codes for the channel whose RateNameID has no matching link in
        /// SxChannelRates. Call it after the links are updated, or codes for rates that are about
        /// to be linked are lost.
        /// </summary>
        public static bool RemoveChannelManagementRateCodes(int pChannelID, int pVenueID, int pChannelPropertyID = -1)
        {
            try
            {
                using (SqlConnection lConnection = SdlDB.newConnection())
                {
					// Only rate codes of this venue and channel are candidates for deletion.
					string lCommandStr = "DELETE FROM SXRateCodes WHERE VenueID = " + pVenueID.ToString() + " AND ChannelID = " + pChannelID.ToString();
					// The subquery lists the rate ids still linked. Under standard SQL, if it
					// returns any NULL RateNameID, NOT IN is never true and no code is deleted.
					lCommandStr += @" AND SXRateCodes.RateNameID NOT IN (SELECT SxChannelRates.RateNameID FROM SxChannelRates WITH (NOLOCK) 
																		 WHERE VenueID = " + pVenueID.ToString() + " AND ChannelID = " + pChannelID.ToString();
					// With a positive property id, both the link lookup and the codes deleted are
					// limited to that property.
					if (pChannelPropertyID > 0) lCommandStr += " AND SxChannelRates.ChannelPropertyID=" + pChannelPropertyID.ToString();
					// Closes the subquery, so the property filter that follows applies to the
					// codes, not to the links.
					lCommandStr += @")";

					// For venue 9, channel 5 and property 3, the codes of property 3 are deleted
					// when their rate has no property-3 link. With the default -1 both filters are
					// omitted, and a code survives if its rate is linked for any property.
					if (pChannelPropertyID > 0) lCommandStr += " AND SXRateCodes.ChannelPropertyID=" + pChannelPropertyID.ToString();

					using(SqlCommand lRateCommand = new SqlCommand(lCommandStr, lConnection))
					{
						// Opened inside the command's using block, after the SQL has been built.
						lConnection.Open();
						lRateCommand.ExecuteNonQuery();
					}
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // Rethrown wrapped, so a return value is only ever true.
                throw new Exception("SxChannelRates : Error in SxChannelRates table, could not Remove Rates...", ex);
            }
            return true;
        }//end RemoveChannelManagementRateCodes
		#endregion

		#region " SaveCommissions "
		/// <summary>
		/// Returns false when there is no row, when the column is null, or when the query fails;
		/// failures are only logged.
		/// </summary>
		public static bool SaveCommissions(int pChannelID, int pVenueID)
		{
			// Stays false for a missing row, a null column or a failed query.
			bool lResult = false;
			SqlDataReader	lReader;
			SqlConnection	lConnection;
			string			lSQL;

			try 
			{
				// Reads only the SaveComms column, without loading the rest of the row.
				lSQL = "SELECT SaveComms FROM SdVenueChannels WITH (NOLOCK) WHERE VenueID = " + pVenueID.ToString() + " AND ChannelID = " + pChannelID.ToString();

				using (lConnection = SdlDB.newConnection()) 
				{
					using (SqlCommand lCommand = new SqlCommand(lSQL,lConnection)) 
					{
						lConnection.Open();
						using (lReader = lCommand.ExecuteReader())
						{
							// Only the first row is read.
							if ( lReader.Read() ) 
							{ 
								// A null column is treated as false, as in load.
								lResult = lReader.IsDBNull(0) ? false : lReader.GetBoolean(0);
							}
						}
					}
				}
			}
			catch (Exception ex) 
			{
				SdlDB.WriteLog(ex,pVenueID,SdlDB.LogType.System);
			}

			return lResult;
		}//end SaveCommissions
		#endregion //SaveCommissions

        #region " Get VenueChannels for API Account SMS/E-mail true false check"
        /// <summary>
        /// When no row matches, or the query fails, mVenueChannel is left as the new
        /// VenueChannelInfo set it. With several rows, the last one read wins.
        /// </summary>
        public static VenueChannelInfo GetVenueChannels(int pVenueID, int pChannelID)
        {
            // Returned in every case, so callers must check mVenueChannel themselves instead of
            // relying on an exception.
            VenueChannelInfo lResult;
            lResult = new VenueChannelInfo();
            
            SqlDataReader  lReader;
            SqlConnection lConnection;
            string lSQL = string.Empty;

            try
            {    
                // Reads only the notification columns and ChannelID.
                lSQL = @"SELECT SMSGuest,
                                SMSVenue,
                                EmailGuest,
                                EmailVenue,
                                Emails,
                                MobileNo,
                                ChannelID 
                         FROM   SdVenueChannels  WITH (NOLOCK) 
                         WHERE VenueID =" + pVenueID.ToString() + 
                         "AND   ChannelID=" + pChannelID.ToString();

                using (lConnection = SdlDB.newConnection())
                {
                    using (SqlCommand lCommand = new SqlCommand(lSQL, lConnection))
                    {
                        lConnection.Open();
                        using (lReader = lCommand.ExecuteReader())
                        {
                            // Each row read replaces mVenueChannel with a new object.
                            while (lReader.Read())
                            {
                                // Only the notification fields and ChannelID are set on this
                                // object; the other fields keep their defaults.
                                lResult.mVenueChannel = new SdlVenueChannel();
                                // Raw stored values: unlike load, no venue API settings are
                                // applied, so an online channel's SMS overrides do not show here.
                                lResult.mVenueChannel.SMSGuest      = (lReader.IsDBNull(0)) ? false : lReader.GetBoolean(0);
                                lResult.mVenueChannel.SMSVenue      = (lReader.IsDBNull(1)) ? false : lReader.GetBoolean(1);

                                lResult.mVenueChannel.EmailGuest    = (lReader.IsDBNull(2)) ? false : lReader.GetBoolean(2);
                                lResult.mVenueChannel.EmailVenue    = (lReader.IsDBNull(3)) ? false : lReader.GetBoolean(3);

                                // Emails and MobileNo are the stored text only; the admin
                                // fallbacks that load applies are not used here.
                                lResult.mVenueChannel.Emails        = SdlDB.SQLGetString(lReader, 4);
                                lResult.mVenueChannel.MobileNo      = SdlDB.SQLGetString(lReader, 5);

                                // VenueID stays -1 on this object; only ChannelID is taken from
                                // the row.
                                lResult.mVenueChannel.ChannelID     = SdlDB.SQLGetId(lReader, 6);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the caller still receives lResult.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            }

            return lResult;
        }//end GetVenueChannels
        #endregion //GetVenueChannels

        #region " Venue's channels "
        /// <summary>
        /// The channels the venue has settings on (its SdVenueChannels rows).
        /// </summary>
        public static List<int> GetVenueChannelIDs(int pVenueID)
        {
            // Empty when the venue has no rows.
            List<int> lChannelIDs = new List<int>();
            using (SqlConnection lConnection = SdlDB.newConnection())
            {
                // The venue id is sent as a parameter; ORDER BY returns the channel ids in
                // ascending order.
                SqlCommand lCommand = new SqlCommand("SELECT ChannelID FROM SdVenueChannels WITH (NOLOCK) WHERE VenueID=@VenueID ORDER BY ChannelID", lConnection);
                lCommand.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
                // There is no catch here, so connection and query errors propagate to the caller
                // unwrapped.
                lConnection.Open();
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        // One entry per row, as read through SQLGetId.
                        lChannelIDs.Add(SdlDB.SQLGetId(lReader, 0));
                    }
                }
            }
            return lChannelIDs;
        }

        /// <summary>
        /// The rate the channel books companies (accounts) at, -1 when none is set.
        /// </summary>
        public static int GetCompanyRateNameID(int pChannelID, int pVenueID)
        {
            // Like GetVenueChannelIDs, this lets database errors propagate unwrapped.
            using (SqlConnection lConnection = SdlDB.newConnection())
            {
                SqlCommand lCommand = new SqlCommand("SELECT CompanyRateNameID FROM SdVenueChannels WITH (NOLOCK) WHERE VenueID=@VenueID AND ChannelID=@ChannelID", lConnection);
                lCommand.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
                lCommand.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = pChannelID;
                lConnection.Open();
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    // Returning from inside the using blocks still disposes the reader and the
                    // connection. A missing row gives -1; a present row gives whatever SQLGetId
                    // returns for the column.
                    return lReader.Read() ? SdlDB.SQLGetId(lReader, 0) : -1;
                }
            }
        }
        #endregion

        #region " GetVenueChannelsSaveComms "
        /// <summary>
        /// One entry of GetVenueChannelsSaveComms: a channel id and that channel's SaveComms flag.
        /// </summary>
        [Serializable]
        public struct SaveCommsStruct 
        {
            public int   ChannelID;
            public bool  SaveComms;
        }

        /// <summary>
        /// Lists the SaveComms flag of every channel row of the venue. A failure is logged and
        /// whatever was read before it is returned, so the list may be empty or partial.
        /// </summary>
        public static List<SaveCommsStruct> GetVenueChannelsSaveComms(int pVenueID)
        {
            // Returned as is when the venue has no rows or the query fails before the first row.
            List<SaveCommsStruct> lReturn   = new List<SaveCommsStruct>();

            try
            {
                using (SqlConnection lConnection = SdlDB.newConnection())
                {
                    // Reads only two columns, without ordering.
                    using (SqlCommand lCommand = new SqlCommand("SELECT ChannelID,SaveComms FROM SdVenueChannels WITH (NOLOCK) WHERE VenueID = " + pVenueID.ToString(),lConnection))
                    {
                        lConnection.Open();
                        using (SqlDataReader lReader = lCommand.ExecuteReader())
                        {
                            // The struct is reused across rows. Add stores a copy of a value type,
                            // so each list entry keeps its own values.
                            SaveCommsStruct lSaveCommsStruct;
                            lSaveCommsStruct = new SaveCommsStruct();

                            while (lReader.Read())
                            {
                                lSaveCommsStruct.ChannelID = SdlDB.SQLGetId(lReader, 0);
                                // A null SaveComms counts as false, as in load and
                                // SaveCommissions.
                                lSaveCommsStruct.SaveComms = lReader.IsDBNull(1) ? false : lReader.GetBoolean(1);

                                lReturn.Add(lSaveCommsStruct);
                            }//end while
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed; the caller cannot tell a failure from a venue with fewer
                // channels.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            }

            return lReturn;
        }//end GetVenueChannelsSaveComms
        #endregion

        #region " GetCommsPerc "
        /// <summary>
        /// Returns 0 for a missing row, a null column or a failed query.
        /// </summary>
        public static float GetCommsPerc(int pChannelID, int pVenueID)
        {
            // 0 is also the value load uses for a null CommissionPerc, so it cannot be told apart
            // from a real zero.
            float lReturn   = 0;

            try
            {
                using (SqlConnection lConnection = SdlDB.newConnection())
                {
                    // Reads only CommissionPerc for the single venue and channel pair.
                    using (SqlCommand lCommand = new SqlCommand("SELECT CommissionPerc FROM SdVenueChannels WITH (NOLOCK) WHERE VenueID = " + pVenueID.ToString() + " AND ChannelID = " + pChannelID.ToString(), lConnection))
                    {
                        lConnection.Open();
                        using (SqlDataReader lReader = lCommand.ExecuteReader())
                        {
                            if(lReader.Read())
                            {
                                // GetFloat needs a SQL real column, as in load.
                                lReturn = lReader.IsDBNull(0) ? 0 : lReader.GetFloat(0);
                            }//end if
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            }

            return lReturn;
        }//end GetCommsPerc
        #endregion //end GetCommsPerc

		#region " GetIsCurrencyInUseByAChannel "
		/// <summary>
		/// True when at least one of the venue's channel rows uses this currency number. Unlike the
		/// other lookups here, a query failure is thrown to the caller.
		/// </summary>
		public static bool IsCurrencyInUseByAChannel(int pVenueID, int pCurrencyNumber)
		{
			// Stays false unless the count is read and is above zero.
			bool result = false;

			SqlDataReader  lReader;
			SqlConnection lConnection;

			// Created outside the try so the catch can close it.
			lConnection = SdlDB.newConnection();
			try
			{
				lConnection.Open();
				// COUNT(CurrencyNumber) counts only rows whose CurrencyNumber is not null, and an
				// aggregate without GROUP BY always returns exactly one row.
				SqlCommand lCommand	= new SqlCommand("SELECT COUNT(CurrencyNumber) FROM SdVenueChannels (NOLOCK) WHERE CurrencyNumber=" + pCurrencyNumber.ToString() + " AND VenueID=" + pVenueID.ToString(), lConnection);
				lReader = lCommand.ExecuteReader();

				if (lReader.Read())
				{
					// For example, two matching channel rows give a count of 2, and 2 > 0 gives
					// true; no match gives 0 and false.
					result = SdlDB.SQLGetId(lReader, 0) > 0;
				}
				
				lReader.Close();
				// The reader and connection are closed by hand because neither is in a using
				// block.
				lConnection.Close();
			}
			catch (Exception ex)
			{
				lConnection.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				// Unlike GetCommsPerc and SaveCommissions, failures are rethrown wrapped instead
				// of being turned into a false result.
				throw new Exception("Could not load currency number for channels...", ex);
			}

			return result;
		}//end GetIsCurrencyInUseByAChannel
		#endregion //end GetIsCurrencyInUseByAChannel
	}//end SdlVenueChannel
}//end namespace
