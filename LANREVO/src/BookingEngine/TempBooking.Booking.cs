/*
 * Keeps a booking in progress in the BookingTemp table, together with its TempRoom rows, and later
 * turns it into real CRS reservations. Save inserts or updates depending on whether mBookingID is
 * still the -1 default, then saves the rooms and picks a ProductID for each. Load and
 * GetBookingByReference read the row and rooms back. ConvertToReservation needs a BookingID and
 * ReferenceNumber from an earlier Save or Load. It builds one reservation per room, with the first
 * room as group primary, then posts the deposit, extras, discount and accommodation charge, marks
 * the row Saved and sends the emails. LoadDeposits reports on Saved rows only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

using LanteLio.SdlSMSService;

namespace LANREVO.BookingEngine
{
    /// <summary>
    /// Temporary Table to store booking transaction details prior to a save.
    /// This table sits partially complete till the transaction is resolved
    /// with PayPal.
    /// </summary>
    public class TempBooking
    {

        #region Variables

        /// <summary>
        /// Defaults to -1; GenerateRandomRefNumber returns an empty string for any venue ID of zero
        /// or less.
        /// </summary>
        private int mVenueID;
        private int mChannelID;
        private DateTime mDateCreated;
        private string mReferenceNumber;
        private int mFromVenueID;
        private int mFromChannelID;
        private int mAgentID;
        private int mAccountID;
        private decimal mAmount;
        private decimal mDepositAmount;
        /// <summary>
        /// Written by saveRooms only after the booking row has a BookingID; each room is stamped
        /// with that ID first.
        /// </summary>
        private List<TempRoom> mRooms;
        /// <summary>
        /// When true, ConvertToReservation zeroes every room's deposit and never posts a deposit
        /// transaction.
        /// </summary>
        private bool mPayLater;
        /// <summary>
        /// Any non-empty value tags each converted reservation with the Google Hotels handler;
        /// known values also choose a Referral text.
        /// </summary>
        private string mFromGoogleSite;
        private string mVCSTerminal;
        private decimal mCommissionPerc;
        private decimal mCommissionAmount;
        private string mBookedByName;
        /// <summary>
        /// Stored in the CommissionDeducted bit column.
        /// </summary>
        private bool mCommDeducted;
        /// <summary>
        /// Any value of zero or less means the row is not stored yet, so Save inserts; the identity
        /// returned by the insert replaces it.
        /// </summary>
        private int mBookingID = -1;

        #endregion

        #region Properties

        /// <summary>
        /// Setting a positive ID makes the next Save an UPDATE of that row instead of an INSERT.
        /// </summary>
        public int BookingID { get { return mBookingID; } set { mBookingID = value; } }
        public int VenueID { get { return mVenueID; } set { mVenueID = value; } }
        //ChannelID is the ID of the website for which this reservation has been made.
        //The channel sets the ratecode and commission.
        public int ChannelID { get { return mChannelID; } set { mChannelID = value; } }
        public DateTime DateCreated { get { return mDateCreated; } set { mDateCreated = value; } }
        // mReferenceNumber is changed when the transaction is completed
        public string ReferenceNumber { get { return mReferenceNumber; } set { mReferenceNumber = value; } }
        public int FromVenueID { get { return mFromVenueID; } set { mFromVenueID = value; } }
        public int FromChannelID { get { return mFromChannelID; } set { mFromChannelID = value; } }
        public int AccountID { get { return mAccountID; } set { mAccountID = value; } }
        public int AgentID { get { return mAgentID; } set { mAgentID = value; } }
        public decimal Amount { get { return mAmount; } set { mAmount = value; } }
        public decimal DepositAmount { get { return mDepositAmount; } set { mDepositAmount = value; } }
        /// <summary>
        /// Replaced wholesale by Load; saveRooms writes every item in this list, so items added
        /// after a Save are written on the next Save.
        /// </summary>
        public List<TempRoom> Rooms { get { return mRooms; } set { mRooms = value; } }
        public bool PayLater { get { return mPayLater; } set { mPayLater = value; } }

        //Added the following properties for the VCS PayPal transactions
        public string VCSTerminal { get { return mVCSTerminal; } set { mVCSTerminal = value; } }
        public decimal CommissionPerc { get { return mCommissionPerc; } set { mCommissionPerc = value; } }
        public decimal CommissionAmount { get { return mCommissionAmount; } set { mCommissionAmount = value; } }
        public string BookedByName { get { return mBookedByName; } set { mBookedByName = value; } }
        public bool CommDeducted { get { return mCommDeducted; } set { mCommDeducted = value; } }

        public string FromGoogleSite { get { return mFromGoogleSite; } set { mFromGoogleSite = value; } }

        #endregion

        #region MethodsAndFunctions

        /// <summary>
        /// Create a temp booking.
        /// </summary>
        public TempBooking()
        {
            // Set up the default data
            mBookingID = -1;
            // The -1 ID defaults are the "not set" markers tested with <= 0 and > 0 checks
            // throughout the class.
            mVenueID = -1;
            mChannelID = -1;
            // Local time; an update writes this value back too, so a loaded booking keeps the
            // DateCreated it was read with.
            mDateCreated = DateTime.Now;
            // Left empty so the first insert generates a reference from the venue ID.
            mReferenceNumber = string.Empty;
            mFromVenueID = -1;
            mFromChannelID = -1;
            mAccountID = -1;
            mAgentID = -1;
            // An empty list makes saveRooms return false without touching the database.
            mRooms = new List<TempRoom>();
            mPayLater = false;

            mFromGoogleSite = "";

            // Set up the defaults for the Decimals to something other than zero.
            // Some of the calculations will break otherwise.
            mAmount = -1.0M;
            mDepositAmount = -1.0M;

            // Set up defaults for VCS Paypal parameters
            mVCSTerminal = string.Empty;
            // Zero commission makes LoadDeposits report zero fees for this booking.
            mCommissionPerc = 0;
            mCommissionAmount = 0;
            mBookedByName = string.Empty;
            mCommDeducted = false;
        }

        /// <summary>
        /// Save this booking plus rooms
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            // Stays false if the insert returns no positive ID or the update matches no row; the
            // rooms are then not saved.
            bool resultbool = false;

            try
            {
                string sql = string.Empty;
                // The same test is repeated before execution, and mBookingID is not changed in
                // between, so the SQL text and the execute call always agree.
                if (mBookingID <= 0)
                {
                    //No booking ID so this is an insert
                    //Create a new reference number for this booking if there is not one already
                    if (string.IsNullOrEmpty(mReferenceNumber))
                    {
                        // If the venue ID is zero or less this returns an empty string, so the
                        // booking is stored without a reference and a new one is tried on the next
                        // insert.
                        mReferenceNumber = LANREVO.BookingEngine.TempBooking.GenerateRandomRefNumber(mVenueID);
                    }
                    // OUTPUT inserted.BookingID returns the new identity as a one-row result,
                    // which ExecuteScalar reads below.
                    sql = "INSERT INTO BookingTemp " +
                        "( " +
                            "VenueID,ChannelID,FromVenueID,FromChannelID,Amount,DepositAmount,AccountID,CommissionPerc,CommissionAmount,CommissionDeducted,DateCreated,ReferenceNumber,VCSTerminal,BookedBy,AgentID,PayLater,FromGoogleSite " +
                        ") " +
                        "OUTPUT inserted.BookingID " +
                        "VALUES " +
                        "(" +
                            " @VenueID" +
                            ",@ChannelID" +
                            ",@FromVenueID" +
                            ",@FromChannelID" +
                            ",@Amount" +
                            ",@DepositAmount" +
                            ",@AccountID" +
                            ",@CommissionPerc" +
                            ",@CommissionAmount" +
                            ",@CommissionDeducted" +
                            ",@DateCreated" +
                            ",@ReferenceNumber" +
                            ",@VCSTerminal" +
                            ",@BookedBy" +
                            ",@AgentID" +
                            ",@PayLater" +
                            ",@FromGoogleSite" +
                        ")";
                }
                else
                {
                    // BookingID is there so this is an update
                    sql = "UPDATE BookingTemp " +
                            "SET " +
                            "VenueID=@VenueID" +
                            ",ChannelID=@ChannelID" +
                            ",FromVenueID=@FromVenueID" +
                            ",FromChannelID=@FromChannelID" +
                            ",Amount=@Amount" +
                            ",DepositAmount=@DepositAmount" +
                            ",AccountID=@AccountID" +
                            ",CommissionPerc=@CommissionPerc" +
                            ",CommissionAmount=@CommissionAmount" +
                            ",CommissionDeducted=@CommissionDeducted" +
                            ",DateCreated=@DateCreated" +
                            ",ReferenceNumber=@ReferenceNumber" +
                            ",VCSTerminal=@VCSTerminal" +
                            ",BookedBy=@BookedBy" +
                            ",AgentID=@AgentID" +
                            ",PayLater=@PayLater" +
                            ",FromGoogleSite=@FromGoogleSite" +
                            " WHERE BookingID=@BookingID";
                }

                // A fresh connection per call; both the connection and the command are disposed
                // when the using blocks end, even on error.
                using (SqlConnection dbcon = SdlDB.newConnection())
                {
                    dbcon.Open();
                    using (SqlCommand dbcmd = new SqlCommand(sql, dbcon))
                    {
                        // Add all of the parameters first, then
                        // if inserting get back the identity value of the new
                        // booking, otherwise if updating just check the number
                        // of records affected.
                        dbcmd.Parameters.Add("@BookingID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mBookingID);
                        // @BookingID above is added for both statements; only the UPDATE text
                        // refers to it.
                        dbcmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                        dbcmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mChannelID);
                        dbcmd.Parameters.Add("@FromVenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mFromVenueID);
                        dbcmd.Parameters.Add("@FromChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mFromChannelID);
                        dbcmd.Parameters.Add("@Amount", SqlDbType.Decimal).Value = mAmount;
                        dbcmd.Parameters.Add("@DepositAmount", SqlDbType.Decimal).Value = mDepositAmount;
                        // Commission percentage goes to the database as Real even though the field
                        // is decimal.
                        dbcmd.Parameters.Add("@CommissionPerc", SqlDbType.Real).Value = mCommissionPerc;
                        dbcmd.Parameters.Add("@CommissionAmount", SqlDbType.Decimal).Value = mCommissionAmount;
                        dbcmd.Parameters.Add("@CommissionDeducted", SqlDbType.Bit).Value = mCommDeducted;
                        dbcmd.Parameters.Add("@DateCreated", SqlDbType.DateTime).Value = SdlDB.SQLGetDateTime(mDateCreated);
                        dbcmd.Parameters.Add("@ReferenceNumber", SqlDbType.VarChar).Value = SdlDB.setStringPar(mReferenceNumber, false);
                        dbcmd.Parameters.Add("@VCSTerminal", SqlDbType.VarChar).Value = SdlDB.setStringPar(mVCSTerminal, true);
                        dbcmd.Parameters.Add("@BookedBy", SqlDbType.VarChar).Value = SdlDB.setStringPar(mBookedByName, true);
                        dbcmd.Parameters.Add("@AccountID", SqlDbType.VarChar).Value = SdlDB.SQLSetIdParm(mAccountID);
                        dbcmd.Parameters.Add("@AgentID", SqlDbType.VarChar).Value = SdlDB.SQLSetIdParm(mAgentID);
                        dbcmd.Parameters.Add("@PayLater", SqlDbType.Bit).Value = mPayLater;
                        dbcmd.Parameters.Add("@FromGoogleSite", SqlDbType.VarChar).Value = SdlDB.setStringPar(mFromGoogleSite, true);

                        // Inserts read the new identity; updates only count the affected rows.
                        if (mBookingID <= 0)
                        {
                            // The scalar is cast straight to int, so a null or non-integer result
                            // throws and goes to the catch below.
                            mBookingID = (int)dbcmd.ExecuteScalar();

                            // For example, an identity of 512 sets mBookingID to 512 and
                            // resultbool to true; a later Save on this object then takes the
                            // UPDATE path.
                            resultbool = mBookingID > 0;
                        }
                        else
                        {
                            // A BookingID that no longer exists in BookingTemp gives zero rows, so
                            // Save returns false.
                            resultbool = dbcmd.ExecuteNonQuery() > 0;
                        }
                    }
                }

                //Now save rooms connected to this booking if any.
                if (resultbool)
                {
                    // The return value of saveRooms is ignored; Save's result only reflects the
                    // booking row.
                    saveRooms();
                }

            }
            catch (Exception e)
            {
                //Throw the error further up to be dealt with
                throw e;
            }

            // Exceptions from the database or from saveRooms are rethrown, not turned into false.
            return resultbool;
        }

        /// <summary>
        /// Save the rooms associated with this booking.
        /// </summary>
        /// <returns>True if the rooms were saved, false if there was nothing to save</returns>
        private bool saveRooms()
        {
            // Rooms cannot be linked without a stored booking, so nothing is written before the
            // booking insert succeeds.
            if (mBookingID <= 0) return false;
            if (mRooms == null) return false;
            if (mRooms.Count <= 0) return false;

            try
            {
                // Each room is saved in turn; an exception from any room stops the loop, and
                // earlier rooms stay saved.
                foreach (TempRoom bookingtemproom in mRooms)
                {
                    // Stamped before the lookup and save so the TempRoom row links to this
                    // booking.
                    bookingtemproom.BookingID = mBookingID;

                    // Before we save, get the ProductID of the room that must be
                    // assigned to this booking (since we can't book two rooms on
                    // one room).
                    // First try on the venue id, then channel.
                    bookingtemproom.ProductID = SdlRoom.getFirstAvailRoom(bookingtemproom.ProductTypeID, bookingtemproom.DateArrive, bookingtemproom.DateDepart, bookingtemproom.VenueID, mChannelID, "");
                    // Fallback chain for the physical room. First a room free for the stay dates;
                    // if none, the product for the room type at this venue and channel without
                    // dates; if still none and a channel is set, the same lookup with channel -1.
                    // For example, with channel 7 and nothing free, getProductID(type, venue, 7)
                    // returning 0 leads to getProductID(type, venue, -1).
                    if (bookingtemproom.ProductID <= 0)
                    {
                        // Try without the dates
                        bookingtemproom.ProductID = SdlRoom.getProductID(bookingtemproom.ProductTypeID, bookingtemproom.VenueID, mChannelID);
                        if ((bookingtemproom.ProductID <= 0) && (mChannelID > 0))
                        {
                            bookingtemproom.ProductID = SdlRoom.getProductID(bookingtemproom.ProductTypeID, bookingtemproom.VenueID, -1);
                        }
                    }

                    // The room is saved even if all three lookups left ProductID at zero or less.
                    bookingtemproom.Save();
                }
            }
            catch (Exception e) { throw e; }


            // True whenever the loop completes, even if some rooms kept no ProductID.
            return true;
        }

        /// <summary>
        /// Never returns null: an unknown reference or any error yields a default TempBooking whose
        /// BookingID is -1, and errors are logged rather than thrown.
        /// </summary>
        public static TempBooking GetBookingByReference(string pReferenceNumber)
        {
            int bookingID = -1;
            TempBooking booking = new TempBooking();
            try
            {
                string sql = "SELECT BookingID FROM BookingTemp WHERE ReferenceNumber=@ReferenceNumber";
                using (SqlConnection dbcon = SdlDB.newConnection())
                {
                    dbcon.Open();
                    using (SqlCommand dbcmd = new SqlCommand(sql, dbcon))
                    {
                        // Sent as NVarChar, while Save writes the column as VarChar.
                        dbcmd.Parameters.Add("@ReferenceNumber", SqlDbType.NVarChar).Value = pReferenceNumber;
                        using (SqlDataReader reader = dbcmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // Only the first matching row is used if several bookings share a
                                // reference.
                                bookingID = SdlDB.SQLGetId(reader, 0);
                            }
                        }
                    }
                }
                // Load is only tried for a positive ID; if Load throws, the catch below logs it
                // and the partly filled booking is still returned.
                if (bookingID > 0) booking.Load(bookingID);
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, -1, SdlDB.LogType.BookSaveErrors);
            }
            return booking;
        }

        /// <summary>
        /// Returns true whenever no exception occurs, including when no row matches. In that case
        /// the fields keep their current values and Rooms is still replaced with whatever
        /// LoadRoomsOnBooking returns. Database errors are rethrown.
        /// </summary>
        public bool Load(int pBookingID)
        {
            try
            {
                // Column order here fixes the reader indexes 0 to 16 used below; both must change
                // together.
                string sql = "SELECT VenueID,ChannelID,FromVenueID,FromChannelID,Amount,DepositAmount,AccountID,CommissionPerc,CommissionAmount,CommissionDeducted,DateCreated,ReferenceNumber,VCSTerminal,BookedBy,AgentID,PayLater,FromGoogleSite " +
                    "FROM BookingTemp WHERE BookingID=" + pBookingID.ToString();

                using (SqlConnection dbcon = SdlDB.newConnection())
                {
                    dbcon.Open();
                    using (SqlCommand dbcmd = new SqlCommand(sql, dbcon))
                    {
                        using (SqlDataReader reader = dbcmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // BookingID is set only when the row exists, so callers can test
                                // BookingID > 0 to see whether the load found anything.
                                this.BookingID = pBookingID;
                                this.VenueID = SdlDB.SQLGetId(reader, 0);
                                this.ChannelID = SdlDB.SQLGetId(reader, 1);
                                this.FromVenueID = SdlDB.SQLGetId(reader, 2);
                                this.FromChannelID = SdlDB.SQLGetId(reader, 3);
                                this.Amount = SdlDB.SQLGetDecimal(reader, 4);
                                this.DepositAmount = SdlDB.SQLGetDecimal(reader, 5);
                                this.AccountID = SdlDB.SQLGetId(reader, 6);
                                this.CommissionPerc = SdlDB.SQLGetDecimal(reader, 7);
                                this.CommissionAmount = SdlDB.SQLGetDecimal(reader, 8);
                                this.CommDeducted = SdlDB.SQLGetBoolean(reader, 9);
                                // Read directly instead of through an SdlDB helper, so a null
                                // DateCreated makes the reader throw and Load rethrows it.
                                this.DateCreated = reader.GetDateTime(10);
                                this.ReferenceNumber = SdlDB.SQLGetString(reader, 11);
                                this.VCSTerminal = SdlDB.SQLGetString(reader, 12);
                                this.BookedByName = SdlDB.SQLGetString(reader, 13);
                                this.AgentID = SdlDB.SQLGetId(reader, 14);
                                this.PayLater = SdlDB.SQLGetBoolean(reader, 15);
                                this.FromGoogleSite = SdlDB.SQLGetString(reader, 16);
                            }
                        }
                    }
                }

                // Now load the rooms from the database using the bookingID
                this.Rooms = TempRoom.LoadRoomsOnBooking(pBookingID);
            }
            catch (Exception e)
            {
                throw e;
            }

            return true;
        }


        /// <summary>
        /// Generate a reference number.
        /// We need to use the date and time plus the venueID with some padding.
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static string GenerateRandomRefNumber(int pVenueID)
        {
            // Stays empty when the venue ID is zero or less, and an empty string is returned.
            string refnumber = "";
            if (pVenueID > 0)
            {
                // A single DateTime.Now snapshot is read so every date part comes from the same
                // instant.
                DateTime dt = DateTime.Now;
                refnumber = pVenueID.ToString();
                refnumber += dt.ToString("yy");
                refnumber += dt.Month.ToString("00");
                refnumber += dt.Day.ToString("00");
                refnumber += dt.Hour.ToString("00");
                refnumber += dt.Minute.ToString("00");
                refnumber += dt.Second.ToString("00");
                // "00" gives at least two digits, so 7 ms adds "07" and 250 ms adds "250". For
                // venue 42 at 14:05:09.007 the result is "42", then two-digit year, month and day,
                // then "140509" and "07". Its length varies with the venue ID and milliseconds,
                // and two calls for the same venue in the same millisecond produce the same
                // string.
                refnumber += dt.Millisecond.ToString("00");
            }
            return refnumber.Trim();
        }

        /// <summary>
        /// Get a count of temp bookings over the past month for a particular product type and venue
        /// </summary>
        /// <param name="pProductTypeID"></param>
        /// <param name="pVenueID"></param>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static int BookingCount(int pProductTypeID, int pVenueID, int pChannelID)
        {
            int count = 0;

            // No product type means there is nothing to count, so zero is returned without a
            // query.
            if (pProductTypeID <= 0) return 0;

            try
            {
                // Counts room rows of Saved bookings with a reference at this venue that arrived
                // within the last month and departed no later than now; IDs are concatenated into
                // the SQL text.
                string sql = " SELECT COUNT(TR.ProductTypeID) " +
                    "FROM BookingTempRooms TR " +
                    "INNER JOIN BookingTemp TRS ON TRS.BookingID = TR.BookingID " +
                    "AND TRS.Saved=" + SdlDB.SQLBoolean(true) + " AND TRS.ReferenceNumber IS NOT NULL AND TRS.VenueID =" + pVenueID.ToString() +
                    " WHERE TR.DateArrive >= DATEADD(month, -1, GETDATE()) AND TR.DateDepart <= GETDATE() AND TR.ProductTypeID=" + pProductTypeID.ToString();

                using (SqlConnection dbcon = SdlDB.newConnection())
                {
                    dbcon.Open();
                    using (SqlCommand dbcmd = new SqlCommand(sql, dbcon))
                    {
                        using (SqlDataReader reader = dbcmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // A negative result from the ID reader is clamped to zero, so the
                                // method never returns below zero.
                                count = SdlDB.SQLGetId(reader, 0);
                                if (count < 0) count = 0;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The venue ID is logged before the error is wrapped and rethrown to the caller.
                SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
                throw new Exception("TempReservation : Error in TempReservation table, could not read temp reservation details...\n", e);
            }

            return count;
        }


        /// <summary>
        /// Convert this temporary booking into a proper saved reservation (i.e.: copy the data
        /// from the temporary tables to the real tables for this booking).
        /// </summary>
        /// <returns></returns>
        public bool ConvertToReservation()
        {
            SdlReservation reservation;
            // Holds the primary reservation's row ID once room 0 saves; it stays -1 if room 0
            // fails, which changes how every later step behaves.
            int firstRowReservationID = -1;
            SdlVenue tvsdlVenue;

            try
            {
                // Without a reference number nothing is converted and nothing is marked Saved, but
                // true is still returned.
                if (!string.IsNullOrEmpty(ReferenceNumber))
                {
                    tvsdlVenue = new SdlVenue();
                    // The venue is only needed for its tax settings, used by the discount
                    // transactions.
                    tvsdlVenue.load(this.VenueID, SdlDB.newConnection());

                    // Filled from the primary's contact only when the booking has more than one
                    // room.
                    string groupName = string.Empty;

                    for (int i = 0; i < Rooms.Count; i++)
                    {
                        TempRoom tmpR = Rooms[i];
                        //First will be Primary
                        if (this.PayLater)
                        {
                            // Pay-later bookings carry no deposit on any room.
                            tmpR.DepositAmount = 0;
                        }
                        else
                        {
                            // Only rooms seen before a primary exists get the booking-level
                            // deposit; if room 0 fails to save, room 1 is also given the full
                            // booking deposit.
                            if (firstRowReservationID <= 0)
                                tmpR.DepositAmount = this.DepositAmount;
                        }

                        // Booking-level account, agent, channel, venue and reference are passed so
                        // every room's reservation shares them.
                        reservation = tmpR.ToReservation(this.AccountID, this.AgentID, this.ChannelID, this.FromVenueID, this.ReferenceNumber);

                        // Later rooms join the group of the primary; their DepositTotal is zeroed
                        // so the deposit is counted once, on the primary.
                        if (firstRowReservationID > 0)
                        {
                            //Change CRS_GroupID on each reservation to match the primary one.
                            reservation.CRS_GroupID = firstRowReservationID;
                            reservation.GroupName = groupName;
                            reservation.DepositTotal = 0;
                        }

                        // Every non-empty value sets the Google Hotels handler; a value not listed
                        // below leaves Referral as ToReservation set it.
                        if (!string.IsNullOrEmpty(this.FromGoogleSite))
                        {
                            reservation.InternationalGroundHandler = "Google Hotels";

                            switch (this.FromGoogleSite)
                            {
                                case "localuniversal":
                                    reservation.Referral = "Google Search";
                                    break;
                                case "mapresults":
                                    reservation.Referral = "Google Maps";
                                    break;
                                case "hotelfinder":
                                    reservation.Referral = "Google Hotel Finder";
                                    break;
                                case "placepage":
                                    reservation.Referral = "Google Places";
                                    break;
                                case "contentads":
                                    reservation.Referral = "Google Content Ads";
                                    break;
                            }
                        }

                        // A room whose save returns false is skipped: no extras or discount are
                        // posted for it and the loop moves on.
                        if (reservation.save(true, true, false))
                        {
                            //Save group primary reservation ID. To be used as CRS_GroupID on the rest.

                            if (firstRowReservationID <= 0)
                            {
                                // Only index 0 can become the primary; if it fails,
                                // firstRowReservationID stays -1 for the rest of the loop.
                                if (i == 0)
                                {
                                    firstRowReservationID = reservation.Row_ReservationID;
                                    if (Rooms.Count > 1)
                                    {
                                        // i is 0 here, so this is the first contact's display
                                        // name.
                                        groupName = reservation.Contacts[i].getDisplayName();
                                        // The primary is saved a second time with its own row ID
                                        // as CRS_GroupID, which is the case saveDepositAmmount
                                        // accepts as a group primary.
                                        reservation.CRS_GroupID = firstRowReservationID;
                                        reservation.GroupName = groupName;
                                        reservation.save(true, true, false);
                                    }
                                    if (!PayLater)
                                    {
                                        try
                                        {
                                            // Deposit errors are logged so the remaining rooms and
                                            // the charge still proceed.
                                            saveDepositAmmount(reservation, ReferenceNumber);
                                        }
                                        catch (Exception ex)
                                        {
                                            SdlDB.WriteLog(ex, (this.VenueID > 0 ? this.VenueID : -1), SdlDB.LogType.BookSaveErrors);
                                        }
                                    }
                                }
                                try
                                {
                                    // Runs once when room 0 saved; if room 0 failed it runs for
                                    // every later room that saves, each overwriting the last. It
                                    // writes the web reference into the stored row only; this
                                    // object's ReferenceNumber keeps its old value for the deposit
                                    // and emails.
                                    updateWebResNumber(BookingID, reservation.WebResNumber);
                                }
                                catch (Exception ex1)
                                {
                                    SdlDB.WriteLog(ex1, (this.VenueID > 0 ? this.VenueID : -1), SdlDB.LogType.BookSaveErrors);
                                }
                            }

                            try
                            {
                                // Extras are posted against the room's own reservation, not the
                                // group primary.
                                saveExtraProducts(tmpR, reservation.Row_ReservationID);
                            }
                            catch (Exception ex1)
                            {
                                SdlDB.WriteLog(ex1, (this.VenueID > 0 ? this.VenueID : -1), SdlDB.LogType.BookSaveErrors);
                            }
                            try
                            {
                                // Zero tax is passed when the venue does not use tax.
                                float ftax = tvsdlVenue.UseTax ? tvsdlVenue.TaxPercentage : 0;
                                // The primary's ID is passed, so every room's discount is posted
                                // to the group primary; with -1 nothing is posted.
                                saveDiscountTrans(tmpR, firstRowReservationID, ftax);
                            }
                            catch (Exception ex1)
                            {
                                SdlDB.WriteLog(ex1, (this.VenueID > 0 ? this.VenueID : -1), SdlDB.LogType.BookSaveErrors);
                            }
                        }
                    }

                    try
                    {
                        // Runs after all rooms even if no primary was made, in which case it loads
                        // reservation -1; its errors are logged.
                        chargeAccomodation(firstRowReservationID);
                    }
                    catch (Exception e1) { SdlDB.WriteLog(e1, (this.VenueID > 0 ? this.VenueID : -1), SdlDB.LogType.BookSaveErrors); }

                    // Outside its own try, so a failure here goes to the outer catch; the row is
                    // marked Saved even when some rooms failed to convert.
                    updateBookingSaved();
                }
            }
            catch (Exception kill)
            {
                SdlDB.WriteLog(kill, (this.VenueID > 0 ? this.VenueID : -1), SdlDB.LogType.BookSaveErrors);
            }
            finally
            {
                // Runs even after an exception, but only if a primary reservation was created.
                if ((!string.IsNullOrEmpty(this.ReferenceNumber)) && (firstRowReservationID > 0))
                {
                    this.sendBookingEmail(this.BookingID);
                    SdlReservation.SetLastSaved(firstRowReservationID);
                }
            }

            return true;
        }

        // Save the webresnumber back to the temp table incase
        // of a webresnumber send fail
        private static bool updateWebResNumber(int pBookingID, string pWebResNumber)
        {
            SqlConnection connection = SdlDB.newConnection();
            bool result = false;

            // Returns before the connection is opened, so the unopened connection is simply
            // dropped.
            if (pBookingID < 0) return false;

            try
            {
                connection.Open();

                string sql = @"UPDATE BookingTemp SET ReferenceNumber=@ReferenceNumber " +
                    " WHERE BookingID=" + pBookingID.ToString();

                SqlCommand cmd = new SqlCommand(sql, connection);
                // A null web reference is written as an empty string.
                cmd.Parameters.Add("@ReferenceNumber", SqlDbType.VarChar).Value = pWebResNumber ?? string.Empty;

                // True only if a row with this BookingID was updated.
                result = (cmd.ExecuteNonQuery() > 0);

                connection.Close();
            }
            catch (Exception e)
            {
                connection.Close();
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);

                // The error is logged and rethrown with the IDs; ConvertToReservation catches and
                // logs it.
                throw new Exception(@"BookingTemp : Error in BookingTemp table, could not update booking (BookingID : " + pBookingID.ToString()
                    + ", ReferenceNumber : " + pWebResNumber + ")...\n", e);
            }

            return result;

        }

        /// <summary>
        /// Save any extra products booked for this reservation/room
        /// </summary>
        /// <param name="pRoom"></param>
        /// <param name="pRow_ReservationID"></param>
        private void saveExtraProducts(TempRoom pRoom, int pRow_ReservationID)
        {
            if (pRoom.Extras != null)
            {
                foreach (TempExtra extra in pRoom.Extras)
                {
                    if (extra.ProductID > 0)
                    {
                        SdlTransaction transaction = new SdlTransaction();
                        // A null description becomes an empty string here, while Comments below
                        // receives the raw value.
                        transaction.ExtraProductDescription = string.IsNullOrEmpty(extra.Description) ? string.Empty : extra.Description;
                        transaction.DateEffective = pRoom.DateArrive;
                        transaction.ChannelID = ChannelID;
                        transaction.VenueID = pRoom.VenueID;
                        transaction.Row_ReservationID = pRow_ReservationID;
                        transaction.Comments = extra.Description;
                        // Quantity is narrowed to short for the transaction.
                        transaction.Quantity = (short)extra.Quantity;
                        transaction.ProductID = extra.ProductID;
                        transaction.UnitPrice = extra.Price;
                        // For example, price 150.00 with quantity 2 posts an amount of 300.00.
                        transaction.Amount = extra.Price * (decimal)extra.Quantity;
                        // Only an agent puts extras on account; the discount and deposit also
                        // count an account ID.
                        transaction.OnAccount = this.AgentID > 0;
                        transaction.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Save the discount given for this reservation/room.
        /// Discounts as from temp bookings have no % attached. We just have
        /// a amount per room.
        /// </summary>
        /// <param name="pRoom"></param>
        /// <param name="pRow_ReservationID"></param>
        /// <param name="pTaxPerc"></param>
        private void saveDiscountTrans(TempRoom pRoom, int pRow_ReservationID, float pTaxPerc)
        {
            // Nothing is posted without a reservation to attach to.
            if (pRow_ReservationID > 0)
            {
                // A zero discount posts nothing; a negative one is posted as a positive amount.
                if (pRoom.DiscountAmount == 0) return;

                SdlTransaction transaction = new SdlTransaction();
                transaction.DateEffective = pRoom.DateArrive;
                transaction.ChannelID = ChannelID;
                transaction.VenueID = pRoom.VenueID;
                transaction.Row_ReservationID = pRow_ReservationID;
                transaction.Comments = "Discount (Special)";
                // Stored as a negative amount rounded to two places; a discount of 120.456 posts
                // -120.46.
                transaction.Amount = Math.Round(-pRoom.DiscountAmount, 2);
                transaction.OnAccount = ((this.AccountID > 0) || (this.AgentID > 0));
                transaction.ExpenseTypeID = 5; //Discount
                // The venue tax percentage goes to this Save overload, unlike the extras and
                // deposit transactions.
                transaction.Save(pTaxPerc);
            }
        }

        /// <summary>
        /// Save the booking deposit
        /// </summary>
        /// <param name="pReservation"></param>
        /// <param name="pVCSRefNum"></param>
        private void saveDepositAmmount(SdlReservation pReservation, string pVCSRefNum)
        {
            // Accepts a standalone reservation (no group) or a group primary whose row ID equals
            // its CRS_GroupID; other group members never get a deposit.
            if ((pReservation.CRS_GroupID <= 0) || (pReservation.Row_ReservationID == pReservation.CRS_GroupID))
            {
                // No deposit is posted when accommodation is not positive or the deposit is zero.
                if ((pReservation.AccommodationTotal > 0) && (pReservation.DepositTotal != 0))
                {
                    string channelName = SdlChannels.GetChannelName(pReservation.ChannelID);
                    SdlTransaction transDeposit = new SdlTransaction();
                    transDeposit.BankDate = DateTime.Today;
                    transDeposit.DateEffective = pReservation.DateArrival;
                    transDeposit.ChannelID = pReservation.ChannelID;
                    transDeposit.VenueID = pReservation.VenueID;
                    transDeposit.Row_ReservationID = pReservation.Row_ReservationID;
                    // The same payment type code supplies both PaymentTypeID and the comment text
                    // below, so they stay in step.
                    transDeposit.PaymentTypeID = 12;
                    transDeposit.OnAccount = ((this.AccountID > 0) || (this.AgentID > 0));
                    transDeposit.Comments = "Deposit - " + SdlTransaction.GetPaymentTypeText(12);
                    // The comment reads "Deposit - " plus the payment type text, with " (channel
                    // name)" added only when the channel has a name.
                    if (!string.IsNullOrEmpty(channelName)) transDeposit.Comments += " (" + channelName + ")";
                    transDeposit.Amount = pReservation.DepositTotal;
                    // The booking's reference number is stored as the card reference.
                    transDeposit.CreditCardReference = pVCSRefNum;
                    transDeposit.Save();
                }
            }
        }

        /// <summary>
        /// Charge the accommodation on the CRS system.
        /// </summary>
        /// <param name="pGroupReservationID"></param>
        private void chargeAccomodation(int pGroupReservationID)
        {
            SdlReservation reservation = new SdlReservation();
            // The reservation is loaded fresh so the charge uses its saved state.
            reservation.load(pGroupReservationID);

            string currencySymbole = SdlVenues.GetCurrencySymbol(reservation.VenueID, reservation.ChannelID);
            SdlVenue venue = new SdlVenue();
            venue.load(reservation.VenueID, SdlDB.newConnection());
            string retMessages = "";
            // Exactly one of the first two flags is true: nett when neither an account nor an
            // agent is set, company otherwise. The venue's tax percentage fills both tax
            // arguments, and the returned messages are not used.
            SdlTransaction.ChargeAccommodation(reservation,
                ((reservation.AccountID <= 0) && ((this.AgentID <= 0))), // chargeToNett
                ((reservation.AccountID > 0) || (this.AgentID > 0)), // chargeToCompany
                false,
                reservation.VenueID,
                reservation.ChannelID,
                -1,
                venue.UseTax ? venue.TaxPercentage : 0, // Accommodation tax percentage ofcourse
                venue.UseTax ? venue.TaxPercentage : 0,
                venue.Levy1Name,
                venue.Levy2Name,
                venue.Levy1Percentage,
                venue.Levy2Percentage,
                venue.Levy1RateType,
                venue.Levy2RateType,
                currencySymbole,
                out retMessages,
                venue.Child1Text,
                venue.Child2Text,
                venue.Child3Text
                );
        }

        /// <summary>
        /// Update the booking record to indicate that it was saved correctly.
        /// </summary>
        private void updateBookingSaved()
        {
            SqlConnection connection = SdlDB.newConnection();
            try
            {
                connection.Open();

                // The ID is concatenated into the SQL text as a quoted literal.
                string sql = @"UPDATE BookingTemp SET Saved=" + SdlDB.SQLBoolean(true) + @" " +
                    "WHERE BookingID='" + this.BookingID.ToString() + "'";

                SqlCommand cmd = new SqlCommand(sql, connection);
                // The affected-row count is not checked, so a missing row is not reported.
                cmd.ExecuteNonQuery();

                connection.Close();
            }
            catch (Exception e)
            {
                connection.Close();
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);

                // Logged and rethrown with the booking ID; ConvertToReservation catches it in its
                // outer handler.
                throw new Exception(@"BookingTemp : Error in BookingTemp table, could not update booking (BookingID " + this.BookingID.ToString()
                    + ")...\n", e);
            }

        }

        #region Emails

        /// <summary>
        /// Attempts to load a booking from the supplied reference number, and then send booking notification emails to guest and venue.
        /// </summary>
        /// <param name="pReferenceNumber"></param>
        /// <returns>True if booking is found and process didn't error</returns>
        public static bool SendBookingEmail(string pReferenceNumber)
        {
            // An unknown reference gives a booking with BookingID -1, for which the email call
            // below returns at once.
            TempBooking myBooking = GetBookingByReference(pReferenceNumber);
            myBooking.sendBookingEmail(myBooking.BookingID);
            // True when the booking was found, even if the emails failed, because those errors are
            // logged inside sendBookingEmail.
            return myBooking.BookingID > 0;
        }

        /// <summary>
        /// Calls class BookingNotification to send both guest and venue booking notification emails
        /// </summary>
        /// <param name="pBookingID"></param>
        private void sendBookingEmail(int pBookingID)
        {
            // Emails are skipped for a booking that was never stored.
            if (pBookingID <= 0) return;
            try
            {
                // The guest email goes first; if it throws, the venue email is not attempted.
                BookingNotification.EmailGuest(this);
                BookingNotification.EmailVenue(this);
            }
            catch (Exception e)
            {
                // The exception is logged, then a second message with the method name, so sending
                // never raises an error.
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                SdlDB.WriteLog("Emails could not be sent! \n LANREVO.BookingEngine.TempBooking.sendBookingEmail() | " + e.Message, -1, SdlDB.LogType.System, false);
            }
        }

        #endregion // End emails

        // Load deposits for buckboard reporting
        // This function only gets accommodation depoists (online).
        internal static List<SRS.OnlineDeposits> LoadDeposits(DateTime pStartDate, DateTime pEndDate, int pVenueID, int pChannelID)
        {
            List<SRS.OnlineDeposits> result = new List<SRS.OnlineDeposits>();

            try
            {
                // The numbered comments give the reader index of each column; some selected
                // columns are not read below.
                string strsql =
                    @" SELECT" +
                    @" (SELECT SdVenues.Name FROM SdVenues(NOLOCK) WHERE SdVenues.VenueID = BT.VenueID)" +  // 0
                    @" ,BT.DateCreated" + //1
                    @" ,BTR.DateArrive" + //2
                    @" ,BTR.DateDepart" + //3
                    @" ,(SELECT TOP 1 (BTG.Title + ' ' " +
                    @" + BTG.FirstName + ' ' " +
                    @" + BTG.LastName) FROM BookingTempGuests BTG WHERE BTG.BookingID=BT.BookingID)" +//4
                    @" ,BTR.DepositAmount" + //5
                    @" ,BTR.Amount" + //6
                    @" ,BT.ReferenceNumber" + // 7
                    @" ,(SELECT TOP 1 C.Name FROM SdChannels C(NOLOCK) WHERE C.ChannelID = BT.ChannelID)" + // 8
                    @" ,BT.VCSTerminal" + // 9
                    @" ,BT.CommissionPerc" + // 10
                    @" ,BT.CommissionAmount" + // 11
                    @" ,BT.BookedBy" + // 12
                    @" ,(SELECT TOP 1 I.Name FROM SdIntegrators I(NOLOCK) WHERE I.IntegratorID = (SELECT TOP 1 C.IntegratorID FROM SdChannels C(NOLOCK) WHERE C.ChannelID = BT.ChannelID))" + // 13
                    @" ,BT.VenueID" + // 14
                    " FROM BookingTemp BT" +
                    " INNER JOIN BookingTempRooms BTR ON BTR.BookingID = BT.BookingID" +
                    " WHERE (BT.DateCreated >= @StartDate AND BT.DateCreated < @EndDate) AND BT.Saved=" + SdlDB.SQLBoolean(true) +
                    " AND BT.ReferenceNumber IS NOT NULL";

                // Venue and channel filters apply only when a positive ID is given; zero or less
                // means all.
                if (pVenueID > 0) strsql += " AND BT.VenueID=" + pVenueID.ToString();
                if (pChannelID > 0) strsql += " AND BT.ChannelID=" + pChannelID.ToString();

                strsql += " ORDER BY BT.ChannelID, BT.VenueID, BT.DateCreated,BT.BookingID";

                using (SqlConnection dbcon = SdlDB.newConnection())
                {
                    dbcon.Open();
                    using (SqlCommand dbcmd = new SqlCommand(strsql, dbcon))
                    {
                        dbcmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                        // The end date is made inclusive by moving to midnight of the next day
                        // with a strict < test; equal start and end dates cover that whole day.
                        dbcmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1);

                        using (SqlDataReader dbread = dbcmd.ExecuteReader())
                        {
                            // Empty results return an empty list, never null.
                            if (dbread.HasRows)
                            {
                                while (dbread.Read())
                                {
                                    SRS.OnlineDeposits deposit = new SRS.OnlineDeposits();
                                    deposit.VenueName = SdlDB.SQLGetString(dbread, 0);
                                    deposit.DateCreated = SdlDB.SQLGetDateTime(dbread[1]);
                                    deposit.DateArrival = SdlDB.SQLGetDateTime(dbread[2]);
                                    deposit.DateDeparture = SdlDB.SQLGetDateTime(dbread[3]);
                                    deposit.Guest = SdlDB.SQLGetString(dbread, 4);
                                    deposit.DepositTotal = SdlDB.SQLGetDecimal(dbread, 5);
                                    deposit.AccommodationTotal = SdlDB.SQLGetDecimal(dbread, 6);
                                    deposit.WebResNumber = SdlDB.SQLGetString(dbread, 7);
                                    deposit.ChannelName = SdlDB.SQLGetString(dbread, 8);
                                    decimal comissionperc = SdlDB.SQLGetDecimal(dbread, 10);
                                    // For example, a deposit of 1000 with 3 percent commission
                                    // gives fees of 30; zero commission gives no fees.
                                    if (comissionperc != 0) deposit.Fees = deposit.DepositTotal * (comissionperc / 100);
                                    else deposit.Fees = 0;
                                    deposit.Company = SdlDB.SQLGetString(dbread, 12);
                                    deposit.IntegratorName = SdlDB.SQLGetString(dbread, 13);
                                    // The merchant reference is the reservation reference with
                                    // every "S-" removed.
                                    deposit.MerchantRef = deposit.WebResNumber.Replace("S-", "");
                                    deposit.IsAccommodation = true;

                                    // If the company was not retrieved then
                                    // retrieve the channel name and check if the name is valid.
                                    if ((deposit.Company.Trim() == "") || (deposit.Company.ToUpper().Contains("GUEST")))
                                    {
                                        deposit.Company = deposit.ChannelName;
                                    }

                                    // VAT is added on top of the fees; with fees of 30 and a VAT
                                    // rate of 15, TotalFees is 34.50, FeesVat 4.50 and PayClient
                                    // 965.50 for a 1000 deposit. With no fees PayClient is set to
                                    // 0, not to the deposit.
                                    deposit.TotalFees = deposit.Fees + (deposit.Fees * ((decimal)SdlDB.SAVATPercentage / 100));
                                    deposit.FeesVat = deposit.TotalFees - deposit.Fees;
                                    deposit.PayClient = deposit.TotalFees > 0 ? deposit.DepositTotal - deposit.TotalFees : 0;

                                    result.Add(deposit);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception kill)
            {
                // Any error, including one from reading a row, is wrapped and thrown, so no
                // partial list is returned.
                throw new Exception("Could not Load Deposits", kill);
            }
            return result;
        }

        #endregion // End methods and functions

    }
}
