/*
 * Keeps a temporary booking, made of guest details and a list of ProductInfo line items, in the
 * TempReservation and TempRoom tables, and sends the confirmation messages once such bookings are
 * marked saved. An instance is filled by load, which reads the header row and then its rooms
 * through loadRooms. It can also be built in memory and written by save, which inserts the header
 * in a transaction and then the rooms through saveRooms under the new BookID. Several header rows
 * can share one VCS reference, and the static helpers look up, rename, flag or delete rows by that
 * reference. UpdateBookingSaved flags the rows and calls SendBookingEmail, which loads every
 * booking under the reference and hands them to the guest and venue email builders; each builder
 * may then call SendConfirmationSMS.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Net;
using System.Text;
using LanteLio;

namespace LANREVO
{
	/// <summary>
	/// The Data Object Class for the SdlTempBooking element used in the Lordalia PMS System.
	/// </summary>
	public class SdlTempBooking
	{
        // The private variables of this class
        private int                 mBookID             = -1;    // The Primary Key Book ID from the TempReservation table
         /// <summary>
         /// Venue and channel IDs start at -1 in the constructor. load reads them through
         /// SdlDB.SQLGetId and save writes them through SdlDB.SQLSetIdParm, so both directions go
         /// through those helpers.
         /// </summary>
         private int mVenueID;           // The Venue ID
         private int mChannelID;         // The Channel ID
         private string mTitle;             // The Guest Title
         private string mLastName;          // The Guest Surname
         private string mFirstName;         // The Guest Name
         private string mPhone;             // The Guest Phone
         private string mCell;              // The Guest Cell
         private string mAddress;           // The Guest Address
         private string mCity;              // The Guest City
         private string mProvince;          // The Guest Province
         private string mCountry;           // The Guest Country
         private string mPostalCode = "";   // The Guest Postal Code
         private string mEmail;             // The Guest Email
         private string mRemarks;           // The Guest Remarks
         /// <summary>
         /// Holds boxed ProductInfo values, one per TempRoom row. Because ProductInfo is a struct,
         /// reading an element gives a copy, so changing a line item means putting a new value back
         /// into the list rather than editing the one read out.
         /// </summary>
         private ArrayList mProducts;       // The products with the booking
         /// <summary>
         /// The constructor sets this to the current local time, and save writes it unchanged as
         /// DateCreated. load does not select DateCreated, so a loaded booking keeps the time it
         /// was constructed unless the property is set.
         /// </summary>
         private DateTime mDateCreated;     // The date the booking was created
         /// <summary>
         /// Free text. load substitutes "12:00" when the column is NULL, while a new instance
         /// starts with an empty string.
         /// </summary>
         private string mETA;               // The Estimated Time of Arrival
         /// <summary>
         /// This is the shared reference that groups related temp bookings. save deletes earlier
         /// header rows carrying the same value, and every static helper selects rows by it. It is
         /// exposed through the VCFRefNum property.
         /// </summary>
         private string mVCSRefNum;         // The VCS reference number
         private string mIDPassportNo = ""; // The Guest ID or Passport No       (SSS-30)
         /// <summary>
         /// Stays -1 unless set. load reads it through SdlDB.SQLGetId and save binds it through
         /// SdlDB.SQLSetIdParm, like the other IDs.
         /// </summary>
         private int mFromVenueID;          // The FromVenueID (To integrate with plugins)
         private int mFromChannelID;         // The FromChannelID (To integrate with plugins)
         private string mBusinessSource;     // The BusinessSource
         private int mAccountID;             // The chain account ID
         /// <summary>
         /// Read from the Saved column by load and exposed read-only. save never writes it;
         /// UpdateBookingSaved sets it in the database for every row under a reference.
         /// </summary>
         private bool mSaved;                // Indicates if current temp booking is saved

        // Channel plugin stuff
         private bool mIsActivity;           // Indicates if temp booking is an activity booking  (SSS-274)

        // VCS Variables
         private string mVCSTerminal;       // The VCS terminal Name
         /// <summary>
         /// The commission values, together with the terminal, booked-by name and deduction flag,
         /// can only be set through write-only properties. They leave the object only as INSERT
         /// parameters in save, and load does not read them back.
         /// </summary>
         private float mCommissionPerc;     // The Commissionable Percentage
         private decimal mCommissionAmount; // The Commission Amount
         private string mBookedByName;      // The Guest/Agent Name
         private bool mCommDeducted;	        // Indicates if commission has been deducted

        // Struct to store the product information - the columns of the room table excluding some columns
        // NOTE : Changes made here must be reflected in all other channel modules
        public struct ProductInfo
        {
            /// <summary>
            /// Holds one line item of a booking, mapped column by column to TempRoom, where Adults
            /// is stored as Pax and IsAccom as IsAccommodation. loadRooms fills every field,
            /// saveRooms writes every field, and the email and SMS builders read them directly.
            /// </summary>
            public int      ProductID;      // The Product ID
            public DateTime DateArrive;     // The arrival date of the reservation
            public DateTime DateDepart;     // The departure date of the reservation
            /// <summary>
            /// For rows where IsAccom is false, the emails print this value as a quantity. For
            /// example, Adults 2 with Description Breakfast renders as "2 of Breakfast".
            /// </summary>
            public int      Adults;         // The number of adults
            /// <summary>
            /// The emails add Adults, Child1, Child2 and Child3 into one guest count, so 2, 1, 0
            /// and 0 print as "(3 guests)". The SMS prints Adults on its own and the three child
            /// fields summed.
            /// </summary>
            public int      Child1;         // The number of children
            public int      Child2;         // The number of children
            public int      Child3;         // The number of children
            public string  Description;     // The room Description
            /// <summary>
            /// Amount is the line price that is summed into the message totals. DepositAmount is
            /// summed separately, and a deposit sum of zero or less marks the whole message as a
            /// provisional booking.
            /// </summary>
            public decimal  Amount;         // The amount the room costs
            public decimal  DepositAmount;  // The deposit amount to be paid
            /// <summary>
            /// Accommodation rows are listed first in the emails and are counted as rooms in the
            /// SMS. Other rows follow them as additional products, and a booking with no
            /// accommodation row gets no SMS.
            /// </summary>
            public bool     IsAccom;        // Indicates if it is an accommodation room booking
            public decimal  DiscountAmount; // The amount the room will be discounted by
            public decimal AdultsAmount;    // (SSS-846) Adults amount 
            public decimal ChildrensAmount; // (SSS-846) Childrens amount
            public int RateNameID;    // The rate being charged.. be it Valid,SPCL, Voucher, Seasonal
            /// <summary>
            /// Per-line remarks are appended after the booking remarks in the emails.
            /// </summary>
            public string Remarks;          // The Remarks of room (SSS-1340)
        }
        /// <summary>
        /// The default constructor and initialize the attributes.
        /// </summary>
        public SdlTempBooking()
		{
            // -1 marks every ID as unset. save treats a BookID of zero or less as a booking that
            // still has to be inserted.
            this.mBookID        = -1;
            this.mVenueID       = -1;
            this.mChannelID     = -1;
            this.mTitle         = "";
            this.mLastName      = "";
            this.mFirstName     = "";
            this.mPhone         = "";
            this.mCell          = "";
            this.mAddress       = "";
            this.mCity          = "";
            this.mProvince      = "";
            this.mCountry       = "";
            this.mPostalCode    = "";
            this.mEmail         = "";
            this.mRemarks       = "";
            // Starts with an empty list, so saveRooms and the email loops can enumerate it without
            // a null check.
            this.mProducts      = new ArrayList();
            this.mDateCreated   = DateTime.Now;
            this.mETA           = "";
            this.mVCSRefNum     = "";
            this.mFromVenueID   = -1;
            this.mFromChannelID = -1;
            this.mBusinessSource= "";
            this.mAccountID     = -1;
            this.mSaved         = false;
            this.mIsActivity    = false;
            this.mIDPassportNo = "";
		}

		/// <summary>
		/// Gets and sets the IsActivity property
		/// </summary>
        public bool IsActivity
		{
            get {return mIsActivity;}
            set {mIsActivity = value;}
		}

        /// <summary>
        /// Sets the VCSCommissionDeducted property
        /// </summary>
        public bool CommDeducted
        {
            // This setter and the four that follow are write-only; their values are consumed
            // solely by the INSERT in save.
            set {this.mCommDeducted          = value;}
        }

        /// <summary>
        /// Sets the BookedByName property
        /// </summary>
        public string BookedByName
        {
            set {this.mBookedByName          = value;}
        }

        /// <summary>
        /// Sets the CommissionAmount property
        /// </summary>
        public decimal CommissionAmount
        {
            set {this.mCommissionAmount      = value;}
        }

        /// <summary>
        /// Sets the VCSTerminal property
        /// </summary>
        public string VCSTerminal
        {
            set {this.mVCSTerminal           = value;}
        }

        /// <summary>
        /// Sets the CommissionPerc property
        /// </summary>
        public float CommissionPerc
        {
            set {this.mCommissionPerc        = value;}
        }

        /// <summary>
        /// Gets the Saved property
        /// </summary>
        public bool Saved
        {
            // There is no setter; the value only arrives from the database through load.
            get {return this.mSaved;}
        }

        /// <summary>
        /// Gets and sets the AccountID property
        /// </summary>
        public int AccountID
        {
            get {return this.mAccountID;}
            set {this.mAccountID = value;}
        }

        /// <summary>
        /// Gets and sets the Business Source property
        /// </summary>
        public string BusinessSource
        {
            get {return this.mBusinessSource;}
            set {this.mBusinessSource = value;}
        }

        /// <summary>
        /// Gets and sets the FromVenueID property
        /// </summary>
        public int FromVenueID
        {
            get {return this.mFromVenueID;}
            set {this.mFromVenueID = value;}
        }

        /// <summary>
        /// Gets and sets the FromChannelID property
        /// </summary>
        public int FromChannelID
        {
            get { return this.mFromChannelID; }
            set { this.mFromChannelID = value; }
        }

        /// <summary>
        /// Gets and sets the ETA property
        /// </summary>
        public string ETA
        {
            get {return this.mETA;}
            set {this.mETA = value;}
        }       

        /// <summary>
        /// Gets and sets the Date Created property
        /// </summary>
        public DateTime DateCreated
        {
            get {return this.mDateCreated;}
            set {this.mDateCreated = value;}
        }

        /// <summary>
        /// Gets and sets the Book ID property
        /// </summary>
        public int BookID
        {
            get {return this.mBookID;}
            set {this.mBookID = value;}
        }

        /// <summary>
        /// Gets and sets the VenueID property
        /// </summary>
        public int VenueID
        {
            get {return this.mVenueID;}
            set {this.mVenueID = value;}
        }

        /// <summary>
        /// Gets and sets the ChannelID property
        /// </summary>
        public int ChannelID
        {
            get {return this.mChannelID;}
            set {this.mChannelID = value;}
        }

        /// <summary>
        /// Gets and sets the Title property
        /// </summary>
        public string Title
        {
            get {return this.mTitle;}
            set {this.mTitle = value;}
        }

        /// <summary>
        /// Gets and sets the LastName property
        /// </summary>
        public string LastName
        {
            get {return this.mLastName;}
            set {this.mLastName = value;}
        }

        /// <summary>
        /// Gets and sets the Firstname property
        /// </summary>
        public string FirstName
        {
            get {return this.mFirstName;}
            set {this.mFirstName = value;}
        }

        /// <summary>
        /// Gets and sets the Phone property
        /// </summary>
        public string Phone
        {
            get {return this.mPhone;}
            set {this.mPhone = value;}
        }

        /// <summary>
        /// Gets and sets the Cell property
        /// </summary>
        public string Cell
        {
            get {return this.mCell;}
            set {this.mCell = value;}
        }

        /// <summary>
        /// Gets and sets the Address property
        /// </summary>
        public string Address
        {
            get {return this.mAddress;}
            set {this.mAddress = value;}
        }

        /// <summary>
        /// Gets and sets the City property
        /// </summary>
        public string City
        {
            get {return this.mCity;}
            set {this.mCity = value;}
        }

        /// <summary>
        /// Gets and sets the Province property
        /// </summary>
        public string Province
        {
            get {return this.mProvince;}
            set {this.mProvince = value;}
        }

        /// <summary>
        /// Gets and sets the Country property
        /// </summary>
        public string Country
        {
            get {return this.mCountry;}
            set {this.mCountry = value;}
        }

        /// <summary>
        /// Gets and sets the Postal Code property
        /// </summary>
        public string PostalCode
        {
            get {return this.mPostalCode;}
            set {this.mPostalCode = value;}
        }
        
        /// <summary>
        /// Gets and sets the Email property
        /// </summary>
        public string Email
        {
            get {return this.mEmail;}
            set {this.mEmail = value;}
        }

        /// <summary>
        /// Gets and sets the Remarks property
        /// </summary>
        public string Remarks
        {
            get {return this.mRemarks;}
            set {this.mRemarks = value;}
        }

        /// <summary>
        /// Gets and sets the Products property
        /// </summary>
        public ArrayList Products
        {
            // Replaces the whole list. saveRooms and the email builders enumerate it with
            // ProductInfo as the loop type, so any element of another type fails with a cast error
            // during the loop.
            get {return this.mProducts;}
            set {this.mProducts = value;}
        }

        /// <summary>
        /// Gets and sets the VCSRefNum property
        /// </summary>
        public string VCFRefNum
        {
            // Reads and writes the shared reference field; the property name differs from the
            // field name but the value is the same.
            get {return this.mVCSRefNum;}
            set {this.mVCSRefNum = value;}
        }

        /// <summary>
        /// Gets and sets the IDPassportNo property
        /// Same as CP_PoliceInfo property
        /// </summary>
        public string IDPassportNo
        {
            get {return this.mIDPassportNo;}
            set {this.mIDPassportNo = value;}
        }

        /// <summary>
        /// Purpose:     Loads the temp booking with the given Book ID
        /// </summary>
        /// <param name="pBookID">The required Book ID</param>
        public void load(int pBookID)
        {
            SqlDataReader dr;
            SqlConnection conn = SdlDB.newConnection();
            
            // A BookID of zero or less returns at once without reading, leaving every field as it
            // was.
            if (pBookID <= 0) return;
            try
            {
                // Read the temp booking details
                string sql = "SELECT VenueID,Title,LastName,FirstName,Phone,Cell,Email,Address,City,Province,PostalCode,Country,Remarks,ETA,VCSRefNum,ChannelID,FromVenueID,BusinessSource,AccountID,Saved,FromChannelID,IsActivity,IDPassportNo FROM TempReservation WHERE BookID=" + pBookID.ToString();
                // The SELECT list order fixes the ordinals read below, from VenueID at 0 to
                // IDPassportNo at 22. Inserting or removing a column in the query means
                // renumbering every reader call that follows it.
                conn.Open();
                SqlCommand cmd = new SqlCommand (sql, conn);
                dr = cmd.ExecuteReader();
                // Only the first returned row is read. When nothing matches, the fields keep their
                // previous values, but the rooms are still loaded and replace the product list.
                if (dr.Read())
                {
                    this.mVenueID       = SdlDB.SQLGetId   (dr, 0);
                    // NULL strings become empty strings, so the email builders can compare against
                    // "" and concatenate the values without null checks.
                    this.mTitle         = (dr.IsDBNull(1)) ? "" : dr.GetString(1);
                    this.mLastName      = (dr.IsDBNull(2)) ? "" : dr.GetString(2);
                    this.mFirstName     = (dr.IsDBNull(3)) ? "" : dr.GetString(3);
                    this.mPhone         = (dr.IsDBNull(4)) ? "" : dr.GetString(4);
                    this.mCell          = (dr.IsDBNull(5)) ? "" : dr.GetString(5);
                    this.mEmail         = (dr.IsDBNull(6)) ? "" : dr.GetString(6);
                    this.mAddress       = (dr.IsDBNull(7)) ? "" : dr.GetString(7);
                    this.mCity          = (dr.IsDBNull(8)) ? "" : dr.GetString(8);
                    this.mProvince      = (dr.IsDBNull(9)) ? "" : dr.GetString(9);
                    this.mPostalCode    = (dr.IsDBNull(10))? "" : dr.GetString(10);
                    this.mCountry       = (dr.IsDBNull(11))? "" : dr.GetString(11);
                    this.mRemarks       = (dr.IsDBNull(12))? "" : dr.GetString(12);
                    // A missing arrival time defaults to midday as "12:00" rather than an empty
                    // string.
                    this.mETA           = (dr.IsDBNull(13))? "12:00" : dr.GetString(13);
                    this.mVCSRefNum     = (dr.IsDBNull(14))? "" : dr.GetString(14);
                    this.mChannelID     = SdlDB.SQLGetId   (dr,15);
                    this.mFromVenueID   = SdlDB.SQLGetId   (dr,16);
                    this.mBusinessSource= (dr.IsDBNull(17))? "" : dr.GetString(17);
                    this.mAccountID     = SdlDB.SQLGetId   (dr,18);
                    this.mSaved         = (dr.GetBoolean(19));
                    this.mFromChannelID = SdlDB.SQLGetId   (dr,20);
                    // A NULL IsActivity counts as false, which makes the booking a stay with
                    // arrival and departure dates in the emails rather than an activity.
                    this.mIsActivity    = !dr.IsDBNull(21) ? dr.GetBoolean(21) : false;			
                    this.mIDPassportNo = dr.IsDBNull(22) ? "" : dr.GetString(22);
                }
                // The reader and connection are closed before loadRooms opens its own connection,
                // and the product list it returns replaces the current one.
                dr.Close();
                conn.Close();

                // Get the room bookings
                this.mProducts = this.loadRooms(pBookID);
            }
            catch(Exception ex)
            {
                // Any failure, including one raised inside loadRooms, closes this connection, is
                // logged against the current venue ID, and is rethrown wrapped around the original
                // exception.
                conn.Close();
                
                // Log the system error - DB Open ok
                SdlDB.WriteLog(ex,this.mVenueID,SdlDB.LogType.System);
                throw new Exception ("TempReservation : Error in TempReservation table, could not read temp reservation details...\n", ex);
            }
        } 

        /// <summary>
        /// Purpose:     Load temp room bookings for the given BookID
        /// </summary>
        /// <param name="pBookID">The temp booking ID</param>
        private ArrayList loadRooms(int pBookID)
        {
            SqlDataReader dr;
            // A fresh list is returned even when no rows match, so load replaces any products
            // already held with an empty list.
            ArrayList arlRet = new ArrayList();
            ProductInfo info;
            SqlConnection conn = SdlDB.newConnection();

            try
            {
                // Read the temp booking room details
                string sql = "SELECT ProductID,DateArrive ,DateDepart,Pax,Child1,Child2,Child3,Description,Amount,IsAccommodation,DepositAmount,AdultsAmount,ChildrensAmount,DiscountAmount,RateNameID,Remarks FROM TempRoom WHERE BookID=" + pBookID.ToString();
                // The ordinals read below follow this SELECT order, and the Pax column is read
                // into Adults.
                conn.Open();
                SqlCommand cmd = new SqlCommand (sql, conn);
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // Each row gets a new struct value, so each list element is an independent
                    // boxed copy.
                    info             = new ProductInfo();
                    // NULL IDs and counts become -1 and NULL dates become the current time. NULL
                    // amounts become zero, and a NULL accommodation flag becomes true.
                    info.ProductID   = (dr.IsDBNull(0))  ? -1                : dr.GetInt32   (0);
                    info.DateArrive  = (dr.IsDBNull(1))  ? DateTime.Now      : dr.GetDateTime(1);
                    info.DateDepart  = (dr.IsDBNull(2))  ? DateTime.Now      : dr.GetDateTime(2);
                    info.Adults      = (dr.IsDBNull(3))  ? -1                : dr.GetInt32(3);
                    info.Child1      = (dr.IsDBNull(4))  ? -1                : dr.GetInt32(4);
                    info.Child2      = (dr.IsDBNull(5))  ? -1                : dr.GetInt32(5);
                    info.Child3      = (dr.IsDBNull(6))  ? -1                : dr.GetInt32(6);
                    info.Description = (dr.IsDBNull(7))  ? ""                : dr.GetString(7);
                    info.Amount      = (dr.IsDBNull(8))  ? decimal.Zero      : dr.GetDecimal(8);         
                    info.IsAccom     = (dr.IsDBNull(9))  ? true              : dr.GetBoolean(9);
                    info.DepositAmount=(dr.IsDBNull(10)) ? decimal.Zero      : dr.GetDecimal(10);
                    info.AdultsAmount = (dr.IsDBNull(11)) ? decimal.Zero      : dr.GetDecimal(11);
                    info.ChildrensAmount = (dr.IsDBNull(12)) ? decimal.Zero      : dr.GetDecimal(12);
                    info.DiscountAmount=(dr.IsDBNull(13)) ? decimal.Zero      : dr.GetDecimal(13);
                    info.RateNameID  = (dr.IsDBNull(14)) ? -1                : dr.GetInt32(14); // (SSS-846) 
                    info.Remarks     = (dr.IsDBNull(15)) ? "" : dr.GetString(15); // (SSS-1340)

                    arlRet.Add(info);
                }
                dr.Close();
               conn.Close();
            }
            catch(Exception ex)
            {
                conn.Close();
                
                // Log the system error - DB Open ok
                SdlDB.WriteLog(ex,this.mVenueID,SdlDB.LogType.System);
                // The connection is closed and the error logged under the current venue ID before
                // it is rethrown to load.
                throw new Exception ("TempRoom : Error in TempRoom table, could not read room details...\n", ex);
            }
            return arlRet;
        }

        /// <summary>
        /// Purpose:     Saves the temporary booking
        /// </summary>
        /// <returns>True if save was successfull, else false</returns>
        public bool save()
        {
            // This stays false unless the header insert and every room insert succeed.
            bool blnRet = false;

            // Only a booking whose BookID is still zero or less is written. For a booking that
            // already has an ID, nothing is touched and false is returned.
            if (this.mBookID <= 0)
            {
                // Insert the new records
                try
                {

                    SqlTransaction sqlTran = null;
                    // The using block disposes the connection on every path, including the early
                    // return when the reference is already taken.
                    using (SqlConnection conn = SdlDB.newConnection())
                    {
                        conn.Open();

                        // Do not replace a temp booking that already has a web reservation number
                        using (SqlCommand cmdCount = new SqlCommand("SELECT COUNT(*) FROM TempReservation WHERE VCSRefNum=@VCSRefNum AND WebResNumber IS NOT NULL", conn))
                        {
                            // A null reference is sent as an empty string, so the check then looks
                            // for rows with an empty VCSRefNum.
                            cmdCount.Parameters.Add("@VCSRefNum", System.Data.SqlDbType.VarChar).Value = (this.mVCSRefNum ?? "");
                            // If any row under this reference already has a WebResNumber, nothing
                            // is deleted or inserted and false is returned. This keeps rows that
                            // UpdateWebResNumber has stamped from being removed by the delete
                            // below.
                            if ((int)cmdCount.ExecuteScalar() > 0) return false;
                        }
                        
                            // Adding a new record
                            try
                            {                                
                                //Initialize transaction
                                sqlTran = conn.BeginTransaction();
                                // Inside the transaction, every earlier header row under the same
                                // reference is deleted before the new one is inserted.
                                using (SqlCommand sqlComm = new SqlCommand("DELETE FROM TempReservation WHERE VCSRefNum=@VCSRefNum", conn))
                                {
                                    sqlComm.Parameters.Add
                                        ("@VCSRefNum", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mVCSRefNum, false);
                                    // A command on a connection with an open transaction must be
                                    // enlisted in it; otherwise SqlClient throws
                                    // InvalidOperationException.
                                    sqlComm.Transaction = sqlTran;
                                    sqlComm.ExecuteNonQuery();
                                }
                                //Commit temporaryBooking before inserting the room
                                SqlCommand cmd = new SqlCommand("INSERT INTO TempReservation (" +
                                    " VenueID,Title,LastName,FirstName,Phone,Cell,Email,Address,City,Province,PostalCode,Country,Remarks,DateCreated,ETA,VCSRefNum,ChannelID,FromVenueID,BusinessSource,AccountID,VCSTerminal,CommissionPerc,CommissionAmount,BookedByName,CommissionDeducted,FromChannelID,IsActivity,IDPassportNo" +
                                    ") OUTPUT inserted.BookID" +
                                    " VALUES (" +
                                    "@VenueID,@Title,@LastName,@FirstName,@Phone,@Cell,@Email,@Address,@City,@Province,@PostalCode,@Country,@Remarks,@DateCreated,@ETA,@VCSRefNum,@ChannelID,@FromVenueID,@BusinessSource,@AccountID,@VCSTerminal,@CommissionPerc,@CommissionAmount,@BookedByName,@CommissionDeducted,@FromChannelID,@IsActivity,@IDPassportNo" +
                                    ")", conn);
                                // Each field is bound as a typed parameter. IDs go through
                                // SdlDB.SQLSetIdParm and strings through SdlDB.setStringPar, whose
                                // flag argument differs from column to column and must be chosen
                                // deliberately when a column is added.
                                cmd.Parameters.Add   ("@VenueID",        System.Data.SqlDbType.Int    ).Value = SdlDB.SQLSetIdParm      (this.mVenueID);
                                cmd.Parameters.Add   ("@Title",          System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mTitle,       true);
                                cmd.Parameters.Add   ("@LastName",       System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mLastName,    false);
                                cmd.Parameters.Add   ("@FirstName",      System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mFirstName,   true);
                                cmd.Parameters.Add   ("@Phone",          System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mPhone,       false);
                                cmd.Parameters.Add   ("@Cell",           System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mCell,        true);
                                cmd.Parameters.Add   ("@Email",          System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mEmail,       true);
                                cmd.Parameters.Add   ("@Address",        System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mAddress,    true);
                                cmd.Parameters.Add   ("@City",           System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mCity,       true);
                                cmd.Parameters.Add   ("@Province",       System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mProvince,   true);
                                cmd.Parameters.Add   ("@PostalCode",     System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mPostalCode, true);
                                cmd.Parameters.Add   ("@Country",        System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mCountry,    true);
                                cmd.Parameters.Add   ("@Remarks",        System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mRemarks,    true);
                                // This holds the construction time unless the DateCreated property
                                // was set afterwards.
                                cmd.Parameters.Add   ("@DateCreated",    System.Data.SqlDbType.DateTime).Value = this.mDateCreated;
                                cmd.Parameters.Add   ("@ETA",            System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mETA,         false);
                                cmd.Parameters.Add   ("@VCSRefNum",      System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mVCSRefNum,   false);
                                cmd.Parameters.Add   ("@ChannelID",      System.Data.SqlDbType.Int    ).Value = SdlDB.SQLSetIdParm      (this.mChannelID);
                                cmd.Parameters.Add   ("@FromVenueID",    System.Data.SqlDbType.Int    ).Value = SdlDB.SQLSetIdParm      (this.mFromVenueID);
                                cmd.Parameters.Add   ("@BusinessSource", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mBusinessSource, false);
                                cmd.Parameters.Add   ("@AccountID",      System.Data.SqlDbType.Int    ).Value = SdlDB.SQLSetIdParm      (this.mAccountID);
                                cmd.Parameters.Add   ("@VCSTerminal",    System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mVCSTerminal, true);
                                // Commission values are written as held. If their write-only
                                // properties were never called, they go in as the numeric defaults
                                // 0 and 0.0.
                                cmd.Parameters.Add   ("@CommissionPerc", System.Data.SqlDbType.Real   ).Value = this.mCommissionPerc;
                                cmd.Parameters.Add   ("@CommissionAmount",System.Data.SqlDbType.Money  ).Value = this.mCommissionAmount;
                                cmd.Parameters.Add   ("@BookedByName",   System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mBookedByName, true);
                                cmd.Parameters.Add   ("@CommissionDeducted",System.Data.SqlDbType.Bit  ).Value = this.mCommDeducted;
                                cmd.Parameters.Add   ("@FromChannelID",  System.Data.SqlDbType.Int    ).Value = SdlDB.SQLSetIdParm      (this.mFromChannelID);
                                cmd.Parameters.Add   ("@IsActivity",     System.Data.SqlDbType.Bit    ).Value = this.mIsActivity;				
                                cmd.Parameters.Add   ("@IDPassportNo", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (this.mIDPassportNo, false);

                                // The insert must join the same transaction as the delete, so both
                                // are committed or rolled back together.
                                cmd.Transaction = sqlTran;
                                // OUTPUT inserted.BookID makes ExecuteScalar return the BookID of
                                // the new row. That value becomes this object's BookID and is then
                                // written into every TempRoom row by saveRooms.
                                this.mBookID = (int)cmd.ExecuteScalar();
                                blnRet      = (mBookID > 0);
                                // The header row is committed here, before any room is written.
                                // The room inserts run outside this transaction, so a room failure
                                // does not undo the header.
                                sqlTran.Commit();
                            }
                            catch (Exception)
                            {
                                // An error in the delete, the insert or the commit is rolled back
                                // and not rethrown. blnRet stays false, so the method returns
                                // false instead of throwing.
                                if (sqlTran != null) sqlTran.Rollback();
                            }

                        }
                    // Rooms are written only after a committed header with a positive BookID, and
                    // the overall result becomes the result of the room inserts.
                    if (blnRet == true)
                    {
                        blnRet = this.saveRooms();
                    }
                    else return false;
                }
                catch (Exception ex)
                {
                
                    // Log the system error - DB Open ok
                    SdlDB.WriteLog(ex,this.mVenueID,SdlDB.LogType.System);
                    // Errors from the reference check, opening the connection or saveRooms land
                    // here. They are logged with the venue ID and rethrown wrapped.
                    throw new Exception ("Could not insert TempReservation info into database...\n", ex);
                }   
            }
        
            return blnRet;
        }

        /// <summary>
        /// Purpose:     The private save rooms sub function
        /// </summary>
        /// <returns>True if save was successfull</returns>
        private bool saveRooms()
        {
            // This becomes true only after a successful room insert. With a null or empty product
            // list, the method therefore returns false and save reports failure.
            bool blnRet = false;        

            // Create the database call SQL string
            if (this.mProducts != null)
            {
                // One SQL text is reused for every product. BookID comes from this object, so all
                // rooms attach to the header just inserted by save.
                string SQLString = "INSERT INTO TempRoom ( ProductID,DateArrive,DateDepart,Pax,Child1,Child2,Child3,Description,Amount,IsAccommodation,DepositAmount,BookID,DiscountAmount,AdultsAmount,ChildrensAmount,RateNameID,Remarks) VALUES (@ProductID,@DateArrive,@DateDepart,@Pax,@Child1,@Child2,@Child3,@Description,@Amount,@IsAccommodation,@DepositAmount,@BookID,@DiscountAmount,@AdultsAmount,@ChildrensAmount,@RateNameID,@Remarks)";
                SqlConnection conn = SdlDB.newConnection();

                try
                {
                    // A single connection is opened for all room inserts, and the inserts run one
                    // after another on it.
                    conn.Open();
                    // Loop through the temp booking room bookings and insert them into the database
                    foreach (ProductInfo info in this.mProducts)
                    {
                        // Each product gets a new command, so its parameter collection starts
                        // empty and is bound from that product alone.
                        SqlCommand cmd = new SqlCommand (SQLString, conn);
                        cmd.Parameters.Add   ("@ProductID",      System.Data.SqlDbType.Int     ).Value = SdlDB.SQLSetIdStr    (info.ProductID);
                        // Only the date part is stored; an arrival at 14:30 on a given day is
                        // saved as midnight of that day.
                        cmd.Parameters.Add   ("@DateArrive",     System.Data.SqlDbType.DateTime).Value = info.DateArrive.Date;
                        cmd.Parameters.Add   ("@DateDepart",     System.Data.SqlDbType.DateTime).Value = info.DateDepart.Date;
                        // Counts go through SdlDB.SQLSetIdStr in the same way as the product and
                        // rate IDs.
                        cmd.Parameters.Add   ("@Pax",            System.Data.SqlDbType.Int     ).Value = SdlDB.SQLSetIdStr    (info.Adults);
                        cmd.Parameters.Add   ("@Child1",         System.Data.SqlDbType.Int     ).Value = SdlDB.SQLSetIdStr    (info.Child1);
                        cmd.Parameters.Add   ("@Child2",         System.Data.SqlDbType.Int     ).Value = SdlDB.SQLSetIdStr    (info.Child2);
                        cmd.Parameters.Add   ("@Child3",         System.Data.SqlDbType.Int     ).Value = SdlDB.SQLSetIdStr    (info.Child3);
                        cmd.Parameters.Add   ("@Description",    System.Data.SqlDbType.VarChar ).Value = info.Description;
                        cmd.Parameters.Add   ("@Amount",         System.Data.SqlDbType.Decimal ).Value = info.Amount;
                        cmd.Parameters.Add   ("@IsAccommodation", System.Data.SqlDbType.Bit    ).Value = info.IsAccom;
                        cmd.Parameters.Add   ("@DepositAmount",  System.Data.SqlDbType.Decimal ).Value = info.DepositAmount;
                        cmd.Parameters.Add   ("@BookID",         System.Data.SqlDbType.Int     ).Value = SdlDB.SQLSetIdStr    (this.mBookID);
                        cmd.Parameters.Add   ("@DiscountAmount", System.Data.SqlDbType.Decimal ).Value = info.DiscountAmount;
                        cmd.Parameters.Add   ("@AdultsAmount",   System.Data.SqlDbType.Decimal ).Value = info.AdultsAmount; // (SSS-846)
                        cmd.Parameters.Add   ("@ChildrensAmount", System.Data.SqlDbType.Decimal).Value = info.ChildrensAmount; // (SSS-846)
                        cmd.Parameters.Add   ("@RateNameID",     System.Data.SqlDbType.Int    ).Value = SdlDB.SQLSetIdStr    (info.RateNameID); // (SSS-846)
                        // Description is bound as held, while Remarks goes through setStringPar.
                        cmd.Parameters.Add   ("@Remarks",        System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar   (info.Remarks, true);

                        
                        // Each insert must report exactly one affected row. The first one that
                        // does not stops the loop with false, and rooms inserted before it stay in
                        // the table.
                        blnRet       = (cmd.ExecuteNonQuery() == 1);

                        if (blnRet == false) return false;
                    }

                    conn.Close();
                }
                catch (Exception ex)
                {
                    conn.Close();

                    // Log the system error - DB Open ok
                    SdlDB.WriteLog(ex,this.mVenueID,SdlDB.LogType.System);
                    // Database errors are logged and rethrown here, then caught again by save and
                    // wrapped once more.
                    throw new Exception ("Could not insert TempReservation info into database...\n", ex);
                }
            }
        
            return blnRet;
        }

        /// <summary>
        /// Purpose:     Delets the temporary booking with input VCS reference
        /// </summary>
        /// <param name="pVCSRef">The temporary booking to delete</param>
        public static void delete(string pVCSRef)
        {
            SqlConnection conn = SdlDB.newConnection();
        
            try
            {
                // Delete the temporary reservation details
                String strSQL = "DELETE FROM TempRoom WHERE BookID IN (SELECT BookID FROM TempReservation WHERE VCSRefNum=@VCSRefNum)";
                // Rooms are removed first through a subquery on the reference, because they are
                // linked to the header only by BookID.
                conn.Open();
                SqlCommand cmdRooms = new SqlCommand (strSQL, conn);
                cmdRooms.Parameters.Add("@VCSRefNum", System.Data.SqlDbType.VarChar).Value = (pVCSRef ?? "");
                // The header rows are deleted only when at least one room row was removed. A
                // reference whose bookings have no rooms keeps its TempReservation rows.
                if (cmdRooms.ExecuteNonQuery() > 0)
                {
                    // Delete the temporary booking details
                    SqlCommand cmdBooking = new SqlCommand ("DELETE FROM TempReservation WHERE VCSRefNum=@VCSRefNum", conn);
                    cmdBooking.Parameters.Add("@VCSRefNum", System.Data.SqlDbType.VarChar).Value = (pVCSRef ?? "");
                    cmdBooking.ExecuteNonQuery();
                }

                // Cleanup - close the DB Connection
                conn.Close();
            }
            catch(Exception ex)
            {
                // Cleanup - close the DB Connection
                conn.Close();

                // Log the system error - DB Open ok
                SdlDB.WriteLog(ex,-1,SdlDB.LogType.System);
                // There is no booking instance here, so the error is logged with venue ID -1.
                throw new Exception ("TempReservation : Error in TempReservation table, could not delete selected Reservation details...\n", ex);
            }    
        }

        /// <summary>
        /// This is the result of GetReserType: Activity when IsActivity is true and BookNow when it
        /// is false. None means no row exists or the flag is NULL.
        /// </summary>
        public enum ReserType
        {
            BookNow,
            Activity,
            None
        }
        public static ReserType GetReserType(string pVCSRefNum)
        {
            // None is kept unless a row with a non-NULL IsActivity is read.
            var retRes = ReserType.None;

            SqlConnection conn = SdlDB.newConnection();
            try
            {
                conn.Open();

                // TOP 1 without ORDER BY takes whichever matching row the server returns first.
                // NOLOCK reads without taking shared locks, so rows from uncommitted transactions
                // can be seen.
                SqlCommand cmd = new SqlCommand("SELECT TOP 1 IsActivity FROM TempReservation (NOLOCK) WHERE VCSRefNum=@VCSRefNum", conn);
                cmd.Parameters.Add("@VCSRefNum", System.Data.SqlDbType.VarChar).Value = (pVCSRefNum ?? "");
                var dr = cmd.ExecuteReader();
                if (dr.Read() && !dr.IsDBNull(0))
                    retRes = dr.GetBoolean(0) ? ReserType.Activity : ReserType.BookNow;

                dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();

                // Log the system error - DB Open ok
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("TempReservation : Error in TempReservation table, could not get BookIDs...\n", ex);
            }

            return retRes;
        }
        /// <summary>
        /// Returns every BookID under the reference in the order the server returns them, and
        /// SendBookingEmail loads one booking per ID. An unknown reference gives an empty list
        /// rather than null.
        /// </summary>
        public static System.Collections.Generic.List<int> GetBookIDs(string pVCSRefNum)
        {
            System.Collections.Generic.List<int> retList = new System.Collections.Generic.List<int>();

            SqlConnection conn = SdlDB.newConnection();
            try
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("SELECT BookID FROM TempReservation (NOLOCK) WHERE VCSRefNum=@VCSRefNum", conn);
                // A null reference is sent as an empty string rather than as a database NULL.
                cmd.Parameters.Add("@VCSRefNum", System.Data.SqlDbType.VarChar).Value = (pVCSRefNum ?? "");
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    retList.Add(dr.GetInt32(0));
                }

                dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();

                // Log the system error - DB Open ok
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("TempReservation : Error in TempReservation table, could not get BookIDs...\n", ex);
            }

            return retList;
        }
        /// <summary>
        /// Moves every header row from the old reference to the new one, and matching no row is not
        /// an error. TempRoom rows stay attached because they link by BookID, not by reference.
        /// </summary>
        public static void UpdateVCSRef(string pOldVCSRefNum, string pNewVCSRefNum)
		{
			SqlConnection conn = SdlDB.newConnection();
        
			try
			{
				// Update the VCS Reference Number
				conn.Open();
				SqlCommand cmd = new SqlCommand ("UPDATE TempReservation SET VCSRefNum=@NewVCSRefNum  WHERE VCSRefNum=@OldVCSRefNum", conn);
				// Null arguments are sent as empty strings for both the new and the old value.
				cmd.Parameters.Add("@NewVCSRefNum", System.Data.SqlDbType.VarChar).Value = (pNewVCSRefNum ?? "");
				cmd.Parameters.Add("@OldVCSRefNum", System.Data.SqlDbType.VarChar).Value = (pOldVCSRefNum ?? "");
				cmd.ExecuteNonQuery();

				// Cleanup - close the DB Connection
				conn.Close();
			}
			catch(Exception ex)
			{
				// Cleanup - close the DB Connection
				conn.Close();

				// Log the system error - DB Open ok
				SdlDB.WriteLog(ex,-1,SdlDB.LogType.System);
                throw new Exception("TempReservation : Error in TempReservation table, could not update VCS reference...\n", ex);
			}
		}
        /// <summary>
        /// Stores the web reservation number on one header row. Once it is set, save refuses to
        /// replace rows under that row's reference.
        /// </summary>
        public static bool UpdateWebResNumber(int pBookID, string pWebResNumber)
        {
            SqlConnection conn = SdlDB.newConnection();
            bool blnRet = false;

            // Negative IDs return false without a query, while zero is still sent to the database.
            if (pBookID < 0) return false;

            try
            {
                // Update the web reservation number
                conn.Open();
                SqlCommand cmd = new SqlCommand("UPDATE TempReservation SET WebResNumber=@WebResNumber  WHERE BookID=" + pBookID.ToString(), conn);
                cmd.Parameters.Add("@WebResNumber", System.Data.SqlDbType.VarChar).Value = (pWebResNumber ?? "");
                // Returns true when at least one row was updated.
                blnRet = (cmd.ExecuteNonQuery() > 0);

                // Cleanup - close the DB Connection
                conn.Close();
            }
            catch (Exception ex)
            {
                // Cleanup - close the DB Connection
                conn.Close();

                // Log the system error - DB Open ok
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("TempReservation : Error in TempReservation table, could not update booking (BookID : " + pBookID.ToString() + ", Webresnumber : " + pWebResNumber + ")...\n", ex);
            }

            return blnRet;
        }

        public static System.Collections.Generic.List<string> GetWebResNumbers(string pVCSRef)
        {
            SqlConnection conn = SdlDB.newConnection();
            SqlDataReader dr;
            System.Collections.Generic.List<string> retList = new System.Collections.Generic.List<string>();

            // A null or empty reference returns null rather than an empty list; SendBookingEmail
            // and both email builders check for both cases.
            if (string.IsNullOrEmpty(pVCSRef))
                return null;

            try
            {
                // Each entry is the venue name, a spaced hyphen and the web number, so venue "Sea
                // View" with number "W100" gives "Sea View - W100". With SQL Server's default null
                // handling, a missing venue name or a NULL WebResNumber makes the whole value
                // NULL, and such rows are skipped below. The venue email builder relies on the
                // venue-name prefix to filter these entries.
                string sql = "SELECT (SELECT ven.Name FROM SdVenues AS ven (NOLOCK) WHERE ven.VenueID = tmp.VenueID) + ' - ' + tmp.WebResNumber FROM TempReservation AS tmp WITH (NOLOCK) WHERE tmp.VCSRefNum=@VCSRefNum";
                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.Add("@VCSRefNum", System.Data.SqlDbType.VarChar).Value = pVCSRef;

                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                        retList.Add(SdlDB.SQLGetString(dr, 0));
                }

                dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                // Cleanup - close the DB Connection
                conn.Close();

                // Log the system error - DB Open ok
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("TempReservation : Error in TempReservation table, could not get WebResNumber (VCSRefNum : " + pVCSRef + ")...\n", ex);
            }

            return retList;
        }

        public static void UpdateBookingSaved(string pVCSRefNum, string pCurrencyFormat)
        {
            SqlConnection conn = SdlDB.newConnection();
        
            try
            {
                // Update the saved state for a reservation
                conn.Open();
                // Flags every row under the reference as saved, using the SQL literal produced by
                // SdlDB.SQLBoolean.
                SqlCommand cmd = new SqlCommand ("UPDATE TempReservation SET Saved=" + SdlDB.SQLBoolean(true) + " WHERE VCSRefNum=@VCSRefNum", conn);
                cmd.Parameters.Add("@VCSRefNum", System.Data.SqlDbType.VarChar).Value = (pVCSRefNum ?? "");
                cmd.ExecuteNonQuery();
                // The connection is closed before the emails go out. SendBookingEmail logs its own
                // failures and does not rethrow, so only database errors reach the catch below.
                conn.Close();

                // Now lets send the email
                SdlTempBooking.SendBookingEmail(pVCSRefNum, pCurrencyFormat);
            }
            catch(Exception ex)
            {
                // Cleanup - close the DB Connection
                conn.Close();
            
                // Log the system error - DB Open ok
                SdlDB.WriteLog(ex,-1,SdlDB.LogType.System);
                throw new Exception ("TempReservation : Error in TempReservation table, could not update booking (VCS Reference " + pVCSRefNum + ")...\n", ex);
            }
        }
        /// <summary>
        /// Sets the Emailed flag for every row under the reference. Failures are logged but not
        /// rethrown, so SendBookingEmail still completes when the flag cannot be written.
        /// </summary>
        private static void updateBookingEmailed(string pVCSRefNum)
        {
            SqlConnection conn = SdlDB.newConnection();
        
            try
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand ("UPDATE TempReservation SET Emailed=" + SdlDB.SQLBoolean(true) + " WHERE VCSRefNum=@VCSRefNum", conn);
                cmd.Parameters.Add("@VCSRefNum", System.Data.SqlDbType.VarChar).Value = (pVCSRefNum ?? "");
                cmd.ExecuteNonQuery();
                conn.Close();
            }
            catch(Exception ex)
            {
                // Cleanup - close the DB Connection
                conn.Close();
            
                // Log the system error - DB Open ok
                SdlDB.WriteLog(ex,-1,SdlDB.LogType.System);
            }
        }
        public static void SendBookingEmail(string pReference, string pCurrencyFormat)
        {
            SdlTempBooking booking = new SdlTempBooking();
            System.Collections.Generic.List<SdlTempBooking> bookings = new System.Collections.Generic.List<SdlTempBooking>();
            try
            {
                // Booking IDs and web reference strings are read first. When there are no web
                // references, nothing is loaded or sent and the Emailed flag stays unset.
                System.Collections.Generic.List<int> bookIDs = SdlTempBooking.GetBookIDs(pReference);
                System.Collections.Generic.List<string> webRefNums = SdlTempBooking.GetWebResNumbers(pReference);
                if (webRefNums == null || webRefNums.Count <= 0) return;

                // Each booking is loaded fully, including its products, because both builders read
                // product lines and guest fields from these instances.
                foreach (int bookID in bookIDs)
                {
                    booking = new SdlTempBooking();
                    booking.load(bookID);
                    bookings.Add(booking);
                }

                // The guest message is sent first, then the venue messages. Each builder logs and
                // swallows its own errors, so the venue step still runs when the guest step fails,
                // and the Emailed flag is set whenever loading succeeded.
                SdlTempBooking.SendBookingEmailGuest(pReference, pCurrencyFormat, bookings, webRefNums);
                SdlTempBooking.SendBookingEmailVenue(pReference, pCurrencyFormat, bookings, webRefNums);
                SdlTempBooking.updateBookingEmailed(pReference);
            }
            catch (Exception ex)
            {
                // Failures while reading or loading are logged as text and not rethrown.
                SdlDB.WriteLog("Emails could not be sent! \n function SendBookingEmail() | " + ex.Message, -1, SdlDB.LogType.System, false);
            }
        }

        public static void SendBookingEmailGuest(string pReference, string pCurrencyFormat, System.Collections.Generic.List<SdlTempBooking> pBookings, System.Collections.Generic.List<string> pWebResNums)
        {
            // A blank instance is used so the catch below can log even when the list is empty or
            // nothing was assigned yet.
            SdlTempBooking pBooking = new SdlTempBooking();
            try
            {
                ArrayList products = new ArrayList();
                bool blnAttachment = false;
                string filePath = string.Empty;
                bool blnNoDeposit = false;
                string products_HTML = string.Empty;
                string rows_HTML = string.Empty;
                decimal itemTotal = 0;
                decimal itemDepTotal = 0;
                string fullname_HTML = string.Empty;

                //SELECT REMARKS
                string remarksAP = string.Empty;

                // The first booking supplies the guest name, booking remarks, venue, channel,
                // activity flag and SMS numbers for the whole message.
                if (pBookings == null || pBookings.Count <= 0) return;
                else pBooking = pBookings[0];

                //GET ALL ACCOMMODATION FROM ALL BOOKINGS
                if (pWebResNums == null || pWebResNums.Count <= 0) return;
                // The recipient is the Email stored on the temp booking for this reference, after
                // GetBookingEmail has turned commas into dots. When there is none, no message is
                // sent.
                string venueEmail = SdlTempBooking.GetBookingEmail(pReference);
                if (string.IsNullOrEmpty(venueEmail)) return;

                // Products from every booking under the reference are merged into one list, so one
                // guest message covers all venues. Each product remark is put on its own line.
                foreach (SdlTempBooking booking in pBookings)
                {
                    foreach (SdlTempBooking.ProductInfo product in booking.Products)
                    {
                        products.Add(product);
                        remarksAP += "\n" + product.Remarks;
                    }
                }

                //CURRENCY SYMBOL
                if (string.IsNullOrEmpty(pCurrencyFormat))
                    pCurrencyFormat = SdlVenues.GetCurrencySymbol(pBooking.VenueID, pBooking.ChannelID);

                //CALCULATE TOTAL DEPOSITS FOR BOOKING (COULD BE MULTIPLE BOOKINGS)
                decimal depositTotal = 0M;
                // The deposit total over all merged products decides the wording. Zero or less
                // means a provisional booking with a Total row, and anything above it means a
                // confirmed booking with a payment or deposit line.
                foreach (SdlTempBooking.ProductInfo product in products)
                    depositTotal += product.DepositAmount;
                // For example, deposits of 0 and 0 give a provisional booking, while a single
                // deposit of 300 gives a confirmed one.
                blnNoDeposit = (depositTotal <= 0);
                //NOW CHECK FOR ATTACHMENTS AND CONFIRMATIONS WITH THE VENUE

                //CHECK ATTACHMENT
                filePath = @"C:\Websites\BookNow\Attachments";
                // The first PDF in the fixed attachments folder whose name starts with LO followed
                // by the first booking's VenueID is attached, so venue 42 matches LO42*.pdf. File
                // system enumeration order decides which file is used when several match.
                if (System.IO.Directory.Exists(filePath))
                {
                    System.IO.DirectoryInfo d = new System.IO.DirectoryInfo(filePath);
                    System.IO.FileInfo[] Files = d.GetFiles("LO" + pBooking.VenueID.ToString() + "*.pdf");
                    foreach (System.IO.FileInfo File in Files)
                    {
                        filePath = File.FullName;
                        blnAttachment = true;
                        break;
                    }
                }

                // The last name alone is used when the first name is empty; otherwise the two are
                // joined with a space. The same text is later passed as the SMS recipient name.
                fullname_HTML = pBooking.FirstName == "" ? pBooking.LastName : pBooking.FirstName + " " + pBooking.LastName;
                // Guest-supplied text is HTML-encoded before it goes into the HTML body, while
                // venue contact details further down are inserted as stored.
                products_HTML += "Dear " + WebUtility.HtmlEncode(fullname_HTML) + "<br /><br />";
                if (blnNoDeposit == true) products_HTML += "A provisional booking has been created.<br /><br />";
                else products_HTML += "Your booking has been confirmed.<br /><br />";

                // Every web reference is listed, one per line, covering all venues in the
                // reservation.
                if (pWebResNums != null && pWebResNums.Count > 0)
                {
                    products_HTML += "Lordalia References :<br />";
                    foreach (string wrn in pWebResNums)
                    {
                        products_HTML += WebUtility.HtmlEncode(wrn) + "<br />";
                    }
                    products_HTML += "<br />";
                }

                // The same reference is labelled Booking Reference when the booking is provisional
                // and Payment Reference when a deposit exists.
                products_HTML += (blnNoDeposit == true ? "Booking Reference : " : "Payment Reference : ") + WebUtility.HtmlEncode(pReference) + "<br /><br />";

                if (blnAttachment == true) products_HTML += "<b>Please refer to the attached document for additional information.</b> <br /><br />";
                products_HTML += "The details are as follows :<br />";
                products_HTML += "<table width=\"550px\" style=\"font-size : small;\"><tr style=\"background-color:#D9F9FF\" >";
                products_HTML += "<td width=\"85%\">Product Description</td><td width=\"15%\">Price</td>";
                products_HTML += "</td></tr>";
                //START ACCOMMODATION
                rows_HTML = "";
                itemTotal = 0;
                // Accommodation rows come first. Activity bookings show a single date, while stays
                // show arrival and departure, each formatted as day, full month name and year in
                // the current culture.
                foreach (SdlTempBooking.ProductInfo product in products)
                {
                    if (product.IsAccom == true)
                    {
                        // Both totals accumulate across this loop and the next, so they cover
                        // accommodation and additional products together.
                        itemTotal += product.Amount;
                        itemDepTotal += product.DepositAmount;
                        rows_HTML += "<tr style=\"background-color:#E8E8E8\">";
                        // For example, Adults 2 plus children 1, 0 and 0 renders as "(3 guests)"
                        // after the dates.
                        rows_HTML += "<td>" + WebUtility.HtmlEncode(product.Description) + (pBooking.IsActivity ? " on " + product.DateArrive.ToString("dd MMMM yyyy") + " (" + (product.Adults + product.Child1 + product.Child2 + product.Child3).ToString() + " guests)" : " from " + product.DateArrive.ToString("dd MMMM yyyy") + " to " + product.DateDepart.ToString("dd MMMM yyyy") + " (" + (product.Adults + product.Child1 + product.Child2 + product.Child3).ToString() + " guests)") + "</td>";
                        // Each price is the pCurrencyFormat text, or the symbol looked up for the
                        // first booking's venue and channel when none was passed, followed by the
                        // amount with two decimals, such as "$ 1500.00".
                        rows_HTML += "<td>" + pCurrencyFormat + " " + product.Amount.ToString("0.00") + "</td>";
                        rows_HTML += "</tr>";
                    }
                }
                //START ADDITIONAL PRODUCTS
                foreach (SdlTempBooking.ProductInfo addProd in products)
                {
                    // Additional products follow, shown as the Adults value as a quantity, then
                    // "of" and the encoded description.
                    if (addProd.IsAccom == false)
                    {
                        itemTotal += addProd.Amount;
                        itemDepTotal += addProd.DepositAmount;
                        rows_HTML += "<tr style=\"background-color:#E8E8E8\">";
                        rows_HTML += "<td>" + addProd.Adults + " of " + WebUtility.HtmlEncode(addProd.Description) + "</td>";
                        rows_HTML += "<td>" + pCurrencyFormat + " " + addProd.Amount.ToString("0.00") + "</td>";
                        rows_HTML += "</tr>";
                    }

                }
                products_HTML += rows_HTML;

                // Only provisional bookings get a bold Total row; confirmed bookings state the
                // paid amount after the table instead.
                if (blnNoDeposit == true)
                {
                    products_HTML += "<tr style=\"background-color:#E8E8E8; font-weight:bold;\"><td align='right;'>Total</td><td>" + pCurrencyFormat + " " + itemTotal.ToString("0.00") + "</td>";
                }
                products_HTML += "</table><br /><br />";

                // An equal deposit and total reads as a full payment; otherwise it reads as a
                // deposit. A total of 1000 with deposits of 300 gives "Your deposit of $ 300.00
                // has been paid."
                if (blnNoDeposit == false) products_HTML += (itemDepTotal == itemTotal ? "Your payment of " + pCurrencyFormat + " " + itemDepTotal.ToString("0.00") + " has been paid." : "Your deposit of " + pCurrencyFormat + " " + itemDepTotal.ToString("0.00") + " has been paid.") + "<br /><br />";

                // Remarks are HTML-encoded first, and only then are newlines turned into <br />,
                // so the inserted tags are not escaped.
                if (pBooking.Remarks != "" || remarksAP != string.Empty)
                {
                    string allremarks = pBooking.Remarks != "" ? WebUtility.HtmlEncode(pBooking.Remarks + "\n" + remarksAP).Replace("\n", "<br />") : WebUtility.HtmlEncode(remarksAP).Replace("\n", "<br />");
                    products_HTML += "Remarks :<br />" + allremarks + "<br /><br />";
                }
                products_HTML += "Please use the following details if you have a query or wish to change the booking in any way:<br /><br />";


                //GET ALL VENUE DETAILS
                SdlVenue venue = new SdlVenue();
                // The first booking's venue is loaded once on a new connection and reused as the
                // sender and for the SMS decision.
                venue.load(pBooking.VenueID, SdlDB.newConnection());
                // Contact details are added per booking. The already loaded venue is reused when
                // the IDs match, any other venue is loaded on its own new connection, and a venue
                // with neither admin cell nor admin email is left out.
                foreach (SdlTempBooking cBooking in pBookings)
                {
                    SdlVenue cVenue = new SdlVenue();
                    if (cBooking.VenueID == venue.VenueID)
                        cVenue = venue;
                    else
                        cVenue.load(cBooking.VenueID, SdlDB.newConnection());

                    if (!string.IsNullOrEmpty(cVenue.AdminCell) || !string.IsNullOrEmpty(cVenue.AdminEmail))
                    {
                        products_HTML += cVenue.Name + ":<br />";
                        // Prints both admin names when present, otherwise whichever one exists,
                        // and omits the line when both are empty.
                        if (!string.IsNullOrEmpty(cVenue.AdminFirstname) && !string.IsNullOrEmpty(cVenue.AdminLastname))
                        {
                            products_HTML += cVenue.AdminFirstname + " " + cVenue.AdminLastname + "<br />";
                        }
                        else if (!string.IsNullOrEmpty(cVenue.AdminFirstname))
                        {
                            products_HTML += cVenue.AdminFirstname + "<br />";
                        }
                        else if (!string.IsNullOrEmpty(cVenue.AdminLastname))
                        {
                            products_HTML += cVenue.AdminLastname + "<br />";
                        }

                        if (!string.IsNullOrEmpty(cVenue.AdminTell))
                        {
                            products_HTML += "Tel: " + cVenue.AdminTell + "<br />";
                        }
                        if (!string.IsNullOrEmpty(cVenue.AdminCell))
                        {
                            products_HTML += "After hours / Mobile: " + cVenue.AdminCell + "<br />";
                        }
                        if (!string.IsNullOrEmpty(cVenue.AdminEmail))
                        {
                            products_HTML += "Email: " + cVenue.AdminEmail + "<br />";
                        }
                        products_HTML += "<br />";
                    }
                }
                products_HTML += "We thank you for your reservation.<br /><b></b>";

                //SEND EMAIL
                LanteLio.PMS2EMAIL.MailAttributes mailRes = new LanteLio.PMS2EMAIL.MailAttributes();
                // Cleared only in the branch without a guest recipient, where it drops the
                // internal blind copy.
                bool sendWithCopy = true;

                // The sender address is the venue admin email, falling back to SdlVenues.getEmail
                // for the first booking's venue; the sender name is the venue name.
                string venueAdminEmail = (string.IsNullOrEmpty(venue.AdminEmail) ? SdlVenues.getEmail(pBooking.VenueID) : venue.AdminEmail);

                if (!string.IsNullOrEmpty(venueEmail))
                    mailRes.ToAddresses.Add(new LanteLio.PMS2EMAIL.Address { EmailAddress = venueEmail });
                else
                {
                    mailRes.ToAddresses.Add(new LanteLio.PMS2EMAIL.Address { EmailAddress = "info@mailhost.example" });
                    products_HTML += "<br />Client could not receive this email.<br />";
                    sendWithCopy = false;
                }
                mailRes.Sender = new LanteLio.PMS2EMAIL.Address { Name = venue.Name, EmailAddress = venueAdminEmail };
                if (sendWithCopy == true) {
                    // Blind copies go to fixed internal mailboxes. One of them is added only when
                    // the guest is the recipient, and the other is always added.
                    mailRes.BccAddresses.Add(new LanteLio.PMS2EMAIL.Address { EmailAddress = "info@mailhost.example" });
                }
                mailRes.BccAddresses.Add(new LanteLio.PMS2EMAIL.Address { EmailAddress = "accounts@mailhost.example" });
                // Any CC address is copied into the reply-to list, so replies reach those
                // addresses.
                if (mailRes.CcAddresses.Count > 0)
                    mailRes.CcAddresses.ForEach(x =>
                    {
                        mailRes.ReplyToAddresses.Add(new LanteLio.PMS2EMAIL.Address { EmailAddress = x.EmailAddress });
                    });
                mailRes.Subject = "Booking Confirmation";
                mailRes.Body = products_HTML;
                mailRes.IsBodyHtml = true;
                // The attachment bytes are read through SdlDB.GetDocumentBytes and sent under the
                // file's own name.
                if (blnAttachment == true && !string.IsNullOrEmpty(filePath))
                {
                    string filename = System.IO.Path.GetFileName(filePath);
                    byte[] data = SdlDB.GetDocumentBytes(filePath);
                    LanteLio.PMS2EMAIL.Attachment attachment = new LanteLio.PMS2EMAIL.Attachment { Filename = filename, Data = data };
                    mailRes.Attachments.Add(attachment);
                }


                // A failed send is turned into an exception that is caught and logged below, which
                // also skips the SMS step.
                LanteLio.PMS2EMAIL.SendResponse responseRes = SdlDB.PMS2EMAIL.SendEmail(mailRes);
                if (!responseRes.Success)
                {
                    throw new Exception(responseRes.ErrorMessage);
                }

                //SEND SMS IF AUTHORISED
                if (Client.VenueAuthorisedForProduct(venue.VenueID, SdlSerial.ShAppTypes.SMS) && venue.SendGuestConfirmationSMS)
                {
                    // The SMS goes out only when the venue is licensed for SMS and has opted into
                    // guest confirmation SMS. The guest's cell number is preferred over the phone
                    // number, and with neither nothing is sent. Because the recipient name is the
                    // guest name, SendConfirmationSMS builds the guest variant unless that name
                    // equals the venue name.
                    string numberSMS = "";
                    if (!string.IsNullOrEmpty(pBooking.Cell)) numberSMS = pBooking.Cell;
                    else if (!string.IsNullOrEmpty(pBooking.Phone)) numberSMS = pBooking.Phone;
                    if (!string.IsNullOrEmpty(numberSMS))
                        SdlTempBooking.SendConfirmationSMS(blnNoDeposit, fullname_HTML, numberSMS, venue.Name, pBooking, venue, pWebResNums, itemTotal, itemDepTotal);
                }

            }
            catch (Exception ex)
            {
                // Every failure is logged with the first booking's venue, reference and email, and
                // is not rethrown.
                SdlDB.WriteLog("Guest Email could not be sent! VenueID: " + pBooking.VenueID.ToString() + " VCSReference: " + pBooking.mVCSRefNum + " Email: " + pBooking.Email + " | " + ex.Message, -1, SdlDB.LogType.System, false);
            }
        }

        public static void SendBookingEmailVenue(string pReference, string pCurrencyFormat, System.Collections.Generic.List<SdlTempBooking> pBookings, System.Collections.Generic.List<string> pWebResNums)
        {
            // A blank instance is used so the catch below can log even if the booking list is
            // empty.
            SdlTempBooking pBooking = new SdlTempBooking();
            try
            {
                System.Collections.Generic.List<int> listVenues = new System.Collections.Generic.List<int>();
                ArrayList products = new ArrayList();

                decimal itemTotal = 0;
                decimal itemDepTotal = 0;
                string fullname_HTML = string.Empty;
                string products_HTML = string.Empty;
                string rows_HTML = string.Empty;

                if (pBookings == null || pBookings.Count <= 0) return;
                else pBooking = pBookings[0];

                bool blnAttachment = false;
                string filePath = string.Empty;

                //COLLECT ALL VENUES FOR VCS VENUE MAILS
                foreach (SdlTempBooking mBooking in pBookings)
                {
                    // Collects distinct venue IDs in order of first appearance. Each venue
                    // receives one message covering only its own bookings.
                    if (!listVenues.Contains(mBooking.VenueID))
                        listVenues.Add(mBooking.VenueID);
                }
                // Without web references, no venue message is sent.
                if (pWebResNums == null || pWebResNums.Count <= 0) return;

                //SEND MAILS TO VENUES
                foreach (int venueId in listVenues)
                {

                    // The product list, remarks and attachment flag are reset per venue, so
                    // nothing carries over from the previous venue's message.
                    products = new ArrayList();
                    string remarksAP = string.Empty;
                    blnAttachment = false;

                    SdlVenue venue = new SdlVenue();
                    // Each venue is loaded on its own new connection from SdlDB.newConnection.
                    venue.load(venueId, SdlDB.newConnection());

                    //FOR EACH VENUE GET ALL ITS PRODUCTS
                    foreach (SdlTempBooking mBooking in pBookings)
                    {
                        if (mBooking.VenueID == venueId)
                        {
                            foreach (SdlTempBooking.ProductInfo product in mBooking.Products)
                            {
                                products.Add(product);
                                // Product remarks are joined here without a separator, whereas the
                                // guest message puts each one on a new line.
                                remarksAP += product.Remarks;
                            }
                        }
                    }

                    //WRITE EMAIL TO VENUE
                    //THE EMAIL TO THE VENUE MUST CONTAIN ALL THIS INFORMATION
                    //1. REFERENCE NUMBER
                    //2. CHECK-IN & CHECK-OUT FOR ACCOMMODATION ROOMS
                    //3. REMARKS

                    //CURRENCY SYMBOL
                    if (string.IsNullOrEmpty(pCurrencyFormat))
                        pCurrencyFormat = SdlVenues.GetCurrencySymbol(pBooking.VenueID, pBooking.ChannelID);
                    // The body is rebuilt from scratch for every venue. The greeting, booking
                    // remarks and activity flag still come from the first booking in the list.
                    products_HTML = "";
                    bool blnNoDeposit = false;
                    decimal depTotal = 0M;
                    foreach (SdlTempBooking.ProductInfo prod in products)
                        depTotal += prod.DepositAmount;

                    // Provisional or confirmed is decided per venue from that venue's own
                    // deposits, so one reference can produce both wordings across venues.
                    blnNoDeposit = (depTotal <= 0);

                    filePath = @"C:\Websites\BookNow\Attachments";
                    if (System.IO.Directory.Exists(filePath))
                    {
                        System.IO.DirectoryInfo d = new System.IO.DirectoryInfo(filePath);
                        // The attachment is looked up by the ID of the venue being mailed rather
                        // than the first booking's venue.
                        System.IO.FileInfo[] Files = d.GetFiles("LO" + venue.VenueID.ToString() + "*.pdf");
                        foreach (System.IO.FileInfo File in Files)
                        {
                            filePath = File.FullName;
                            blnAttachment = true;
                            break;
                        }
                    }

                    fullname_HTML = pBooking.FirstName == "" ? pBooking.LastName : pBooking.FirstName + " " + pBooking.LastName;
                    products_HTML += "Dear " + WebUtility.HtmlEncode(fullname_HTML) + "<br /><br />";
                    if (blnNoDeposit == true) products_HTML += "A provisional booking has been created.<br /><br />";
                    else
                        products_HTML += "Your booking has been confirmed.<br /><br />";

                    if (pWebResNums != null && pWebResNums.Count > 0)
                    {
                        products_HTML += "Lordalia References :<br />";
                        foreach (string wrn in pWebResNums)
                        {
                            // Only references whose text contains this venue's name are listed,
                            // relying on GetWebResNumbers prefixing each entry with the venue
                            // name; "Sea View - W100" is shown to Sea View.
                            if (wrn.Contains(venue.Name))
                                products_HTML += WebUtility.HtmlEncode(wrn) + "<br />";
                        }
                        products_HTML += "<br />";
                    }

                    products_HTML += (blnNoDeposit == true ? "Booking Reference : " : "Payment Reference : ") + WebUtility.HtmlEncode(pReference) + "<br /><br />";
                    
                    if (blnAttachment == true) products_HTML += "<b>Please refer to the attached document for additional information.</b> <br /><br />";
                    products_HTML += "The details are as follows :<br />";
                    products_HTML += "<table width=\"550px\" style=\"font-size : small;\"><tr style=\"background-color:#D9F9FF\" >";
                    products_HTML += "<td width=\"85%\">Product Description</td><td width=\"15%\">Price</td>";
                    products_HTML += "</td></tr>";
                    //START ACCOMMODATION
                    rows_HTML = "";
                    // Both totals are reset per venue, so the figures in each message cover that
                    // venue's products only.
                    itemTotal = 0;
                    itemDepTotal = 0;
                    foreach (SdlTempBooking.ProductInfo product in products)
                    {
                        if (product.IsAccom == true)
                        {
                            itemTotal += product.Amount;
                            itemDepTotal += product.DepositAmount;
                            rows_HTML += "<tr style=\"background-color:#E8E8E8\">";
                            // Rows use the same format as the guest message: a single date for
                            // activities, and arrival to departure plus the summed guest count for
                            // stays.
                            rows_HTML += "<td>" + WebUtility.HtmlEncode(product.Description) + (pBooking.IsActivity ? " on " + product.DateArrive.ToString("dd MMMM yyyy") + " (" + (product.Adults + product.Child1 + product.Child2 + product.Child3).ToString() + " guests)" : " from " + product.DateArrive.ToString("dd MMMM yyyy") + " to " + product.DateDepart.ToString("dd MMMM yyyy") + " (" + (product.Adults + product.Child1 + product.Child2 + product.Child3).ToString() + " guests)") + "</td>";
                            rows_HTML += "<td>" + pCurrencyFormat + " " + product.Amount.ToString("0.00") + "</td>";
                            rows_HTML += "</tr>";
                        }
                    }
                    //START ADDITIONAL PRODUCTS
                    foreach (SdlTempBooking.ProductInfo addProd in products)
                    {
                        if (addProd.IsAccom == false)
                        {
                            itemTotal += addProd.Amount;
                            itemDepTotal += addProd.DepositAmount;
                            rows_HTML += "<tr style=\"background-color:#E8E8E8\">";
                            rows_HTML += "<td>" + addProd.Adults + " of " + WebUtility.HtmlEncode(addProd.Description) + "</td>";
                            rows_HTML += "<td>" + pCurrencyFormat + " " + addProd.Amount.ToString("0.00") + "</td>";
                            rows_HTML += "</tr>";
                        }

                    }
                    products_HTML += rows_HTML;

                    if (blnNoDeposit == true)
                    {
                        products_HTML += "<tr style=\"background-color:#E8E8E8; font-weight:bold;\"><td align='right;'>Total</td><td>" + pCurrencyFormat + " " + itemTotal.ToString("0.00") + "</td>";
                    }
                    products_HTML += "</table><br /><br />";

                    // Uses the same payment or deposit wording as the guest message, but computed
                    // from this venue's totals.
                    if (blnNoDeposit == false) products_HTML += (itemDepTotal == itemTotal ? "Your payment of " + pCurrencyFormat + " " + itemDepTotal.ToString("0.00") + " has been paid." : "Your deposit of " + pCurrencyFormat + " " + itemDepTotal.ToString("0.00") + " has been paid.") + "<br /><br />";

                    if (pBooking.Remarks != "" || remarksAP != string.Empty)
                    {
                        string allremarks = pBooking.Remarks != "" ? WebUtility.HtmlEncode(pBooking.Remarks + "\n" + remarksAP).Replace("\n", "<br />") : WebUtility.HtmlEncode(remarksAP).Replace("\n", "<br />");
                        products_HTML += "Remarks :<br />" + allremarks + "<br /><br />";
                    }
                    // The venue's own contact block is added when it has an admin cell or an admin
                    // email, with the same name fallbacks as the guest message.
                    if (venue.AdminCell != "" || venue.AdminEmail != "")
                    {
                        products_HTML += "Please use the following details if you have a query or wish to change the booking in any way:<br />";
                        if (venue.AdminFirstname != "" && venue.AdminLastname != "")
                        {
                            products_HTML += venue.AdminFirstname + " " + venue.AdminLastname + "<br />";
                        }
                        else if (venue.AdminFirstname != "")
                        {
                            products_HTML += venue.AdminFirstname + "<br />";
                        }
                        else if (venue.AdminLastname != "")
                        {
                            products_HTML += venue.AdminLastname + "<br />";
                        }

                        if (venue.AdminTell != "")
                        {
                            products_HTML += "Tel: " + venue.AdminTell + "<br />";
                        }
                        if (venue.AdminCell != "")
                        {
                            products_HTML += "After hours / Mobile: " + venue.AdminCell + "<br />";
                        }
                        if (venue.AdminEmail != "")
                        {
                            products_HTML += "Email: " + venue.AdminEmail + "<br />";
                        }
                    }
                    products_HTML += "<br />";
                    // This message carries a do-not-reply note that the guest message lacks.
                    products_HTML += "We thank you for your reservation.<br /><b>(Please do not reply to this email as it is computer generated)</b>";

                    //SEND EMAIL
                    LanteLio.PMS2EMAIL.MailAttributes mailRes = new LanteLio.PMS2EMAIL.MailAttributes();
                    bool sendWithCopy = true;

                    // The fallback lookup uses the VenueID of the venue currently being mailed.
                    string venueAdminEmail = (string.IsNullOrEmpty(venue.AdminEmail) ? SdlVenues.getEmail(venueId) : venue.AdminEmail);

                    // The recipient is the venue admin address, or the one from SdlVenues.getEmail
                    // for this venue. When both are empty, a fixed internal mailbox receives the
                    // message with a note in the body, and the duplicate blind copy is skipped.
                    if (!string.IsNullOrEmpty(venueAdminEmail))
                        mailRes.ToAddresses.Add(new LanteLio.PMS2EMAIL.Address { EmailAddress = venueAdminEmail });
                    else if (string.IsNullOrEmpty(venueAdminEmail))
                    {
                        mailRes.ToAddresses.Add(new LanteLio.PMS2EMAIL.Address { EmailAddress = "api@mailhost.example" });
                        products_HTML += "<br />Venue could not receive this email.<br />";
                        sendWithCopy = false;
                    }
                    if (sendWithCopy == true) mailRes.BccAddresses.Add(new LanteLio.PMS2EMAIL.Address { EmailAddress = "api@mailhost.example" });
                    // The accounts mailbox is always blind-copied, whatever the recipient.
                    mailRes.BccAddresses.Add(new LanteLio.PMS2EMAIL.Address { EmailAddress = "accounts@mailhost.example" });
                    if (mailRes.CcAddresses.Count > 0)
                        mailRes.CcAddresses.ForEach(x =>
                        {
                            mailRes.ReplyToAddresses.Add(new LanteLio.PMS2EMAIL.Address { EmailAddress = x.EmailAddress });
                        });
                    mailRes.Subject = "Booking Confirmation";
                    mailRes.Body = products_HTML;
                    mailRes.IsBodyHtml = true;
                    if (blnAttachment == true && !string.IsNullOrEmpty(filePath))
                    {
                        string filename = System.IO.Path.GetFileName(filePath);
                        byte[] data = SdlDB.GetDocumentBytes(filePath);
                        LanteLio.PMS2EMAIL.Attachment attachment = new LanteLio.PMS2EMAIL.Attachment { Filename = filename, Data = data };
                        mailRes.Attachments.Add(attachment);
                    }


                    // A failed send throws and leaves the loop, so venues later in the list get no
                    // message, and the error is logged below.
                    LanteLio.PMS2EMAIL.SendResponse responseRes = SdlDB.PMS2EMAIL.SendEmail(mailRes);
                    if (!responseRes.Success)
                    {
                        throw new Exception(responseRes.ErrorMessage);
                    }

                    //SEND SMS IF AUTHORISED
                    if (Client.VenueAuthorisedForProduct(venue.VenueID, SdlSerial.ShAppTypes.SMS) && venue.SendVenueConfirmationSMS)
                    {
                        // A venue SMS needs the SMS licence and the venue's own opt-in, and the
                        // admin cell is preferred over the admin phone. Passing the venue name as
                        // recipient makes SendConfirmationSMS build the venue variant, and Find
                        // supplies this venue's first booking for the room details.
                        string numberSMS = "";
                        if (!string.IsNullOrEmpty(venue.AdminCell)) numberSMS = venue.AdminCell;
                        else if (!string.IsNullOrEmpty(venue.AdminTell)) numberSMS = venue.AdminTell;
                        if (!string.IsNullOrEmpty(numberSMS))
                            SendConfirmationSMS(blnNoDeposit, venue.Name, numberSMS, "Lordalia", pBookings.Find(b => b.VenueID == venueId), venue, pWebResNums, itemTotal, itemDepTotal);
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("Venue Email could not be sent! VenueID: " + pBooking.VenueID.ToString() + " VCSReference: " + pBooking.mVCSRefNum + " Email: " + pBooking.Email + " | " + ex.Message, -1, SdlDB.LogType.System, false);
            }
        }

        public static void SendConfirmationSMS(bool pNoDeposit, string pRecipientName, string pRecipientNumber, string pSenderName, SdlTempBooking pBooking, SdlVenue pVenueDetails, System.Collections.Generic.List<string> pWebReferences,
                                    decimal pTotal, decimal pTotalDeposit)
        {

            try
            {
                // An empty number returns without building anything.
                if (String.IsNullOrEmpty(pRecipientNumber)) return;

                // The venue variant is chosen when the recipient name matches the venue name under
                // a culture-sensitive, case-sensitive comparison; otherwise the guest variant is
                // built.
                bool isVenueConfirmation = (String.Compare(pVenueDetails.Name, pRecipientName) == 0);
                // Dates, guest counts and room name come from the first product only, whatever its
                // type. A booking with no products throws here, and the error is logged below.
                ProductInfo roomInfo = (ProductInfo)pBooking.Products[0];

                //CHECK IF ACCOM, SEND SMS IF ACCOM
                int rooms = 0;
                // Counts accommodation lines; with none, no SMS is sent at all.
                foreach (ProductInfo info in pBooking.Products)
                {
                    if (info.IsAccom == true)
                        rooms++;
                }

                if (rooms < 1) return;

                StringBuilder sms = new StringBuilder();
                sms.Append("Dear " + pRecipientName + ",");

                sms.AppendLine().AppendLine();
                // The provisional wording is used when the caller found no deposit, and the venue
                // variant starts with "A" instead of "Your".
                sms.Append((pNoDeposit == true ? (isVenueConfirmation ? "A" : "Your") + " reservation has been provisionally confirmed."
                            : (isVenueConfirmation ? "A" : "Your") + " reservation has been confirmed."));

                sms.AppendLine().AppendLine();
                sms.Append("Ref #: ").AppendLine();
                // Every web reference passed in is listed, one per line; the caller decides
                // whether they cover all venues.
                foreach (string wRef in pWebReferences)
                {
                    sms.Append(wRef).AppendLine();
                }
                sms.Append("Arrival Date: " + roomInfo.DateArrive.ToString("dd MMMM yyyy")).AppendLine();
                sms.Append("Departure Date: " + roomInfo.DateDepart.ToString("dd MMMM yyyy")).AppendLine();
                sms.Append("Adults: " + roomInfo.Adults.ToString()).AppendLine();
                // The Children line appears only when the summed child counts exceed zero, so 1, 1
                // and 0 give "Children: 2".
                if ((roomInfo.Child1 + roomInfo.Child2 + roomInfo.Child3) > 0)
                    sms.Append("Children: " + (roomInfo.Child1 + roomInfo.Child2 + roomInfo.Child3).ToString()).AppendLine();
                sms.Append("Room: " + roomInfo.Description).AppendLine();
                // The Total Rooms line appears only when more than one accommodation line exists.
                if ((rooms) > 1) sms.Append("Total Rooms: " + (rooms).ToString()).AppendLine();
                // The totals are the figures the caller computed for its message, formatted with
                // two decimals and no currency symbol.
                sms.Append("Total Price: " + (pTotal).ToString("0.00")).AppendLine();

                sms.Append("Deposit Paid: " + (pTotalDeposit).ToString("0.00")).AppendLine();

                // The venue variant appends the guest's contact details, while the guest variant
                // appends the venue's query contacts.
                if (isVenueConfirmation)
                {
                    sms.AppendLine();
                    sms.Append("Guest’s Details: ").AppendLine();
                    sms.Append("Name: " + pBooking.FirstName + " " + pBooking.LastName).AppendLine();
                    // Prefers the cell number, then the phone number, and prints "n/a" when both
                    // are empty.
                    sms.Append("Phone: " + (string.IsNullOrEmpty(pBooking.Cell) ? (string.IsNullOrEmpty(pBooking.Phone) ? "n/a" : pBooking.Phone) : pBooking.Cell)).AppendLine();
                    if (!string.IsNullOrEmpty(pBooking.Email))
                        sms.Append("Email: " + (pBooking.Email)).AppendLine();
                }
                else
                {
                    sms.AppendLine();
                    sms.Append("For Queries:").AppendLine();
                    if (!String.IsNullOrEmpty(pVenueDetails.AdminTell))
                        sms.Append("Tel: " + pVenueDetails.AdminTell).AppendLine();
                    if (!String.IsNullOrEmpty(pVenueDetails.AdminCell))
                        sms.Append("After hours / Mobile: " + pVenueDetails.AdminCell).AppendLine();
                    if (!String.IsNullOrEmpty(pVenueDetails.AdminEmail))
                        sms.Append("Email: " + pVenueDetails.AdminEmail).AppendLine();
                }

                // The message is stored through SdlSMS.SaveSMS only when SdlSMS.SendSMS reports
                // success.
                if (SdlSMS.SendSMS(pRecipientName, pRecipientNumber, pSenderName, sms.ToString()))
                    SdlSMS.SaveSMS(pBooking.VenueID, pRecipientName, pRecipientNumber, sms.ToString());
            }
            catch (Exception ex)
            {
                // Any error, including an empty product list, is logged and not rethrown.
                SdlDB.WriteLog("Confirmation SMS could not be sent! VenueID: " + pBooking.VenueID.ToString() + " VCSReference: " + pBooking.mVCSRefNum + " Email: " + pBooking.Email + " | " + ex.Message, -1, SdlDB.LogType.System, false);
            }
        }

        public static void GetTop1VenueIDAndChannelID(string pVCSRefNum, out int pVenueID, out int pChannelID)
        {
            // Both outputs start at -1 and keep that value when no row matches.
            pVenueID = -1;
            pChannelID = -1;

            SqlDataReader dr;
            SqlConnection conn = SdlDB.newConnection();
        
            try
            {
                // Reads the single record
                conn.Open();
                // TOP 1 without ORDER BY returns whichever matching row the server yields first,
                // read without shared locks.
                SqlCommand cmd = new SqlCommand ("SELECT TOP 1 VenueID, ChannelID FROM TempReservation (NOLOCK) WHERE VCSRefNum=@VCSRefNum", conn);
                cmd.Parameters.Add("@VCSRefNum", System.Data.SqlDbType.VarChar).Value = (pVCSRefNum ?? "");
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    pVenueID   = SdlDB.SQLGetId(dr, 0);
                    pChannelID = SdlDB.SQLGetId(dr, 1);
                }

                // Cleanup - close the DB Connection
                dr.Close();
                conn.Close();
            }
            catch(Exception ex)
            {
                // Cleanup - close the DB Connection
                conn.Close();
            
                // Log the system error - DB Open ok
                SdlDB.WriteLog(ex,-1,SdlDB.LogType.System);
                throw new Exception ("TempReservation : Error in TempReservation table, could not get VenueID...\n", ex);
            }            
        }

        /// <summary>
        /// Purpose:     Get most recent Temp Booking Email for the given VCS ref
        /// </summary>
        /// <param name="pVCSRef">The VCS reference number</param>
        public static string GetBookingEmail(string pVCSRef)
        {
            SqlConnection conn = SdlDB.newConnection();
            SqlDataReader dr;
            // Stays an empty string when no row matches.
            string retString = "";

            try
            {
                string sql = "SELECT Email FROM TempReservation (NOLOCK) WHERE VCSRefNum=@VCSRefNum";
                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.Add("@VCSRefNum", System.Data.SqlDbType.VarChar).Value = (pVCSRef ?? "");

                dr = cmd.ExecuteReader();
                // Only the first row's Email is used; with several bookings under one reference,
                // the server's row order decides which one.
                if (dr.Read())
                {
                    retString = SdlDB.SQLGetString(dr, 0);
                }

                dr.Close();
                conn.Close();

                // Commas are turned into dots, so "a,b" becomes "a.b", and the guest email builder
                // sends to the result.
                if (!string.IsNullOrEmpty(retString))
                    retString = retString.Replace(',', '.');
            }
            catch (Exception ex)
            {
                // Cleanup - close the DB Connection
                conn.Close();

                // Log the system error - DB Open ok
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("TempReservation : Error in TempReservation table, could not load temp booking email for VCS ref : " + pVCSRef + "\n\n", ex);
            }
            return retString;
        }

        /// <summary>
        /// The function returns a unique reference number for the Venue
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static string RandomRefNumber(int pVenueID)
        {
            // Stays empty for a venue ID of zero or less.
            string strRef = "";

            if (pVenueID > 0)
            {
                // All parts come from one DateTime reading, so they agree: venue ID, two-digit
                // year, month, day, hour, minute and second, then milliseconds padded to at least
                // two digits. For venue 42 at 14:05:09 and 7 ms, the string ends in 140509
                // followed by 07, while 123 ms adds three digits, so the total length can vary by
                // one.
                DateTime d = System.DateTime.Now;
                strRef = pVenueID.ToString();
                strRef += d.ToString("yy");
                strRef += d.Month.ToString("00");
                strRef += d.Day.ToString("00");
                strRef += d.Hour.ToString("00");
                strRef += d.Minute.ToString("00");
                strRef += d.Second.ToString("00");
                strRef += d.Millisecond.ToString("00");
            }

            return strRef.Trim();
        }
	}
}
