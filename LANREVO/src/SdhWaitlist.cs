/*
 * Represents one waitlist entry, with its guest, rate, stay dates and two lists of requested
 * products, and moves it to and from the SdWaitlists and SdWaitlistProducts tables. The id
 * constructor, or load, reads the entry and then both product lists. Save writes the entry and,
 * when that succeeds, replaces all its product rows with the current lists. Accommodation and
 * other products share one table and are split by each row's Accommodation flag. Static members
 * delete an entry with its child rows, fetch display names and load a summary list per venue and
 * channel. Each database method opens and closes its own connection through SdlDB.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace LANREVO
{
    [Serializable()]
    public class SdhWaitlist
    {
        private int mWaitlistID;
        private int mContactID;
        private int mBookedByContactID;
        private int mOtherAccID;
        private int mRateNameID;
        private int mUserID;

        private bool mIsActive;
        private bool mIsWaitlist;

        private string mGroupName;
        private string mRemarks;

        private DateTime mDateCreated;
        private DateTime mDateArrival;
        private DateTime mDateDeparture;
        /// <summary>
        /// Products whose Accommodation flag is true. After a load this is null rather than empty
        /// when there are none.
        /// </summary>
        private List<SdhWaitlistProduct> mAccProducts;
        /// <summary>
        /// Products whose Accommodation flag is false. After a load this is also null when there
        /// are none.
        /// </summary>
        private List<SdhWaitlistProduct> mProducts;
        private int mReferralID;
        private int mChannelID;
        private int mVenueID;

        #region Properties
        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        public int ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }

        public int ReferralID
        {
            get { return mReferralID; }
            set { mReferralID = value; }
        }

        public int WaitlistID
        {
            get { return mWaitlistID; }
            set { mWaitlistID = value; }
        }

        public int BookedByContactID
        {
            get { return mBookedByContactID; }
            set { mBookedByContactID = value; }
        }

        public int ContactID
        {
            get { return mContactID; }
            set { mContactID = value; }
        }

        public int OtherAccID
        {
            get { return mOtherAccID; }
            set { mOtherAccID = value; }
        }

        public int RateNameID
        {
            get { return mRateNameID; }
            set { mRateNameID = value; }
        }

        public int UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }

        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }

        public bool IsWaitlist
        {
            get { return mIsWaitlist; }
            set { mIsWaitlist = value; }
        }

        public string GroupName
        {
            get { return mGroupName; }
            set { mGroupName = value; }
        }

        public string Remarks
        {
            get { return mRemarks; }
            set { mRemarks = value; }
        }

        public DateTime DateCreated
        {
            get { return mDateCreated; }
            set { mDateCreated = value; }
        }

        public DateTime DateArrival
        {
            get { return mDateArrival; }
            set { mDateArrival = value; }
        }

        public DateTime DateDeparture
        {
            get { return mDateDeparture; }
            set { mDateDeparture = value; }
        }

        public List<SdhWaitlistProduct> AccProducts
        {
            get
            {
                return mAccProducts;
            }
            set
            {
                mAccProducts = value;
            }
        }

        public List<SdhWaitlistProduct> Products
        {
            get
            {
                return mProducts;
            }
            set
            {
                mProducts = value;
            }
        }
        #endregion Properties

        /// <summary>
        /// Loads the entry when the id is positive; otherwise it applies the defaults from
        /// initialise. A load that finds no row leaves WaitlistID at -1.
        /// </summary>
        public SdhWaitlist(int pWaitlistID)
        {
            if (pWaitlistID > 0)
                load(pWaitlistID);
            else
                initialise();
        }

        /// <summary>
        /// Leaves every field at its type default: zero ids, null strings and lists, and
        /// DateTime.MinValue. LoadAllWaitlistItems uses this constructor and then sets only the
        /// columns it reads.
        /// </summary>
        public SdhWaitlist()
        {
            // EMPTY
        }

        /// <summary>
        /// Sets the defaults for a new entry: -1 for most ids, 0 for RateNameID, and an active
        /// non-waitlist entry arriving now. Because WaitlistID is -1, a later save inserts.
        /// </summary>
        public void initialise()
        {
            mWaitlistID = -1;
            mContactID = -1;
            mBookedByContactID = -1;
            mOtherAccID = -1;
            mRateNameID = 0;
            mUserID = -1;

            mGroupName = "";
            mRemarks = "";

            mIsActive = true;
            mIsWaitlist = false;

            mAccProducts = null;
            mProducts = null;
            mDateCreated = DateTime.Now;
            mDateArrival = DateTime.Now;
            mReferralID = -1;
            mChannelID = -1;
            mVenueID = -1;

            // Departure defaults to one day after the arrival default. Save keeps only the date
            // part of both.
            mDateDeparture = DateTime.Now.AddDays(1);
        }

        /// <summary>
        /// Returns true when a row was found. WaitlistID is reset to -1 first, so after a miss the
        /// object reports no id even if it had one before, while its other fields keep their old
        /// values.
        /// </summary>
        public bool load(int pWaitlistID)
        {
            bool ok = false;
            SqlDataReader reader;
            SqlConnection connection = SdlDB.newConnection();

            if (pWaitlistID <= 0)
                return false;

            mWaitlistID = -1;

            try
            {
                // Columns are read by position below, so their order here must match the ordinals
                // used in the reader calls.
                string sql = "SELECT TOP 1 WaitlistID,ContactID,OtherAccID,RateNameID,UserID,GroupName,Remarks,IsActive,IsWaitlist,DateArrival,DateDeparture,DateCreated,BookedByContactID,ReferralID,ChannelID,VenueID FROM SdWaitlists WHERE WaitlistID=" + pWaitlistID.ToString();

                connection.Open();

                SqlCommand cmd = new SqlCommand(sql, connection);

                reader = cmd.ExecuteReader();

                if (reader.Read())
                {
                    ok = true;
                    mWaitlistID = SdlDB.SQLGetId(reader, 0);
                    mContactID = SdlDB.SQLGetId(reader, 1);
                    mOtherAccID = SdlDB.SQLGetId(reader, 2);
                    mRateNameID = SdlDB.SQLGetId(reader, 3);
                    mUserID = SdlDB.SQLGetId(reader, 4);

                    // GroupName and Remarks become empty strings when NULL and are trimmed
                    // otherwise. The boolean and date columns are read without a NULL check, so a
                    // NULL there throws and surfaces as the wrapped load exception.
                    if (reader.IsDBNull(5))
                        mGroupName = "";
                    else
                        mGroupName = reader.GetString(5).Trim();

                    if (reader.IsDBNull(6))
                        mRemarks = "";
                    else
                        mRemarks = reader.GetString(6).Trim();

                    mIsActive = reader.GetBoolean(7);
                    mIsWaitlist = reader.GetBoolean(8);
                    mDateArrival = reader.GetDateTime(9);
                    mDateDeparture = reader.GetDateTime(10);
                    mDateCreated = reader.GetDateTime(11);

                    mBookedByContactID = SdlDB.SQLGetId(reader, 12);
                    mReferralID = SdlDB.SQLGetId(reader, 13);
                    mChannelID = SdlDB.SQLGetId(reader, 14);
                    mVenueID = SdlDB.SQLGetId(reader, 15);

                }
                reader.Close();
                connection.Close();
                // Products are loaded after the entry's connection is closed, and each call opens
                // its own. They use mWaitlistID, so after a miss they query with -1.
                mAccProducts = loadProducts(true); // true = accommodation products
                mProducts = loadProducts(false);
            }
            catch (Exception ex)
            {
                connection.Close();
                throw new Exception("Could not load the Waitlist", ex);
            }

            return ok;
        }

        /// <summary>
        /// Needs a positive ContactID or OtherAccID; otherwise it returns false with no database
        /// work. A WaitlistID of zero or below inserts and stores the new id; any other value
        /// updates the existing row. Products are rewritten only after the entry itself is saved
        /// successfully.
        /// </summary>
        public bool save()
        {
            bool ok = false;
            bool insert = false;
            string sql;
            SqlCommand cmd;
            SqlConnection connection = SdlDB.newConnection();

            if (mContactID <= 0 && mOtherAccID <= 0)
                return false;

            try
            {
                if (mWaitlistID <= 0)
                {
                    insert = true;

                    sql = "INSERT INTO SdWaitlists ";
                    sql += "( ContactID,OtherAccID,RateNameID,UserID,GroupName,Remarks,IsActive,IsWaitlist,DateArrival,DateDeparture,"
                        + "BookedByContactID,"
                        + "DateCreated,ReferralID,ChannelID,VenueID) OUTPUT inserted.WaitlistID VALUES (";

                    // Text, boolean and most id values are written into the SQL text. The dates
                    // and four ids are passed as parameters added below, so each @ name here needs
                    // a matching Parameters.Add.
                    sql += SdlDB.SQLSetIdStr(mContactID) + ","
                           + SdlDB.SQLSetIdStr(mOtherAccID) + ","
                           + SdlDB.SQLSetIdStr(mRateNameID) + ","
                           + SdlDB.SQLSetIdStr(mUserID) + ","
                           + SdlDB.setString(mGroupName, true) + ","
                           + SdlDB.setString(mRemarks, true) + ","
                           + SdlDB.SQLBoolean(mIsActive) + ","
                           + SdlDB.SQLBoolean(mIsWaitlist) + ","
                           + "@DateArrival,@DateDeparture,"
                           + "@BookedByContactID,"
                           + "@DateCreated,@ReferralID,@ChannelID,@VenueID)";
                }
                else
                {
                    // The update includes every column the insert writes except DateCreated, which
                    // keeps its stored value.
                    sql = "UPDATE SdWaitlists SET ";

                    sql += "ContactID=" + SdlDB.SQLSetIdStr(mContactID) + ","
                        + "OtherAccID=" + SdlDB.SQLSetIdStr(mOtherAccID) + ","
                        + "RateNameID=" + SdlDB.SQLSetIdStr(mRateNameID) + ","
                        + "UserID=" + SdlDB.SQLSetIdStr(mUserID) + ","
                        + "GroupName=" + SdlDB.setString(mGroupName,true) + ","
                        + "Remarks=" + SdlDB.setString(mRemarks,true) + ","
                        + "IsActive=" + SdlDB.SQLBoolean(mIsActive) + ","
                        + "IsWaitlist=" + SdlDB.SQLBoolean(mIsWaitlist) + ","
                        + "DateArrival=@DateArrival,"
                        + "DateDeparture=@DateDeparture,"
                        + "BookedByContactID=@BookedByContactID,"
                        + "ReferralID=@ReferralID,"
                        + "ChannelID=@ChannelID,"
                        + "VenueID=@VenueID "
                        + "WHERE WaitlistID=" + mWaitlistID.ToString();
                }

                connection.Open();

                cmd = new SqlCommand(sql, connection);

                // Only the date part is kept, so an arrival with a time of 14:30 is stored at
                // midnight of that day.
                cmd.Parameters.Add("@DateArrival", SqlDbType.DateTime).Value = mDateArrival.Date;
                cmd.Parameters.Add("@DateDeparture", SqlDbType.DateTime).Value = mDateDeparture.Date;
                // BookedByContactID is bound as given, while ReferralID, ChannelID and VenueID
                // pass through SdlDB.SQLSetIdParm first.
                cmd.Parameters.Add("@BookedByContactID", SqlDbType.Int).Value = mBookedByContactID;
                // DateCreated is set to the current time only on insert. The object's own value is
                // updated too, so it matches what is stored; the UPDATE text has no @DateCreated.
                if (insert)
                {
                    mDateCreated = DateTime.Now;
                    cmd.Parameters.Add("@DateCreated", SqlDbType.DateTime).Value = mDateCreated;
                }
                cmd.Parameters.Add("@ReferralID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mReferralID);
                cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mChannelID);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);

                // An insert succeeds when the returned id is positive, and that id becomes this
                // object's WaitlistID, which saveProducts then uses. An update succeeds only when
                // exactly one row changed, so a WaitlistID that no longer exists gives false and
                // skips saveProducts.
                if (insert)
                {
                    mWaitlistID = (int)cmd.ExecuteScalar();
                    ok = mWaitlistID > 0;
                }
                else
                    ok = cmd.ExecuteNonQuery() == 1;

                connection.Close();

                if (ok)
                    saveProducts();
            }
            catch (Exception ex)
            {
                connection.Close();
                throw new Exception("Could not save Waitlist", ex);
            }

            return ok;
        }

        #region Transactions
        /// <summary>
        /// Reads every product row of the entry and keeps only those whose Accommodation flag
        /// equals pIsAccommodation, so each of the two calls from load reads the full set. NULL
        /// counts and prices become 0. Returns null, not an empty list, when nothing matches.
        /// </summary>
        private List<SdhWaitlistProduct> loadProducts(bool pIsAccommodation)
        {
            SqlDataReader reader;
            SqlConnection connection = SdlDB.newConnection();
            List<SdhWaitlistProduct> products = new List<SdhWaitlistProduct>();
            SdhWaitlistProduct newProduct = null;
            List<SdhWaitlistProduct> newProducts = null;

            try
            {
                string sql = "SELECT ProductID,Adults,Child1,Child2,Child3,"
                             + "Accommodation,"
                             + "PricePerDayUnit,"
                             + "PricePerDaySingle,"
                             + "PricePerDayExtraAdult,"
                             + "PricePerDayChild1,"
                             + "PricePerDayChild2,"
                             + "PricePerDayChild3 "
                             + "FROM SdWaitlistProducts WHERE WaitlistID=" + mWaitlistID.ToString();

                connection.Open();

                SqlCommand cmd = new SqlCommand(sql, connection);

                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    newProduct = new SdhWaitlistProduct();
                    newProduct.ProductID = SdlDB.SQLGetId(reader, 0);
                    newProduct.Adults = reader.IsDBNull(1) ? (short)0 : reader.GetInt16(1);
                    newProduct.Child1 = reader.IsDBNull(2) ? (short)0 : reader.GetInt16(2);
                    newProduct.Child2 = reader.IsDBNull(3) ? (short)0 : reader.GetInt16(3);
                    newProduct.Child3 = reader.IsDBNull(4) ? (short)0 : reader.GetInt16(4);
                    newProduct.Accommodation = reader.GetBoolean(5);
                    newProduct.PricePerDayUnit = (reader.IsDBNull(6) ? 0 : reader.GetDecimal(6));
                    newProduct.PricePerDaySingle = (reader.IsDBNull(7) ? 0 : reader.GetDecimal(7));
                    newProduct.PricePerDayExtraAdult = (reader.IsDBNull(8) ? 0 : reader.GetDecimal(8));
                    newProduct.PricePerDayChild1 = (reader.IsDBNull(9) ? 0 : reader.GetDecimal(9));
                    newProduct.PricePerDayChild2 = (reader.IsDBNull(10) ? 0 : reader.GetDecimal(10));
                    newProduct.PricePerDayChild3 = (reader.IsDBNull(11) ? 0 : reader.GetDecimal(11));

                    if (pIsAccommodation)
                    {
                        if (newProduct.Accommodation)
                            products.Add(newProduct);
                    }
                    else
                    {
                        if (!newProduct.Accommodation)
                            products.Add(newProduct);
                    }
                }
                reader.Close();
                connection.Close();
            }
            catch (Exception ex)
            {
                connection.Close();
                throw new Exception("Could not load products", ex);
            }

            // The matches are copied into a second list, which is returned only when at least one
            // product matched. The copy holds the same product objects, not duplicates.
            if (products.Count > 0)
            {
                newProducts = new List<SdhWaitlistProduct>();
                for (int x = 0; x < products.Count; x++)
                    newProducts.Add(products[x]);
            }

            return newProducts;
        }

        /// <summary>
        /// Deletes all product rows of the entry, then inserts one row per item of AccProducts
        /// followed by Products, all on one open connection. A null list writes nothing for that
        /// group. The steps are separate commands, so a failure partway leaves the deletion and any
        /// earlier inserts in place before the wrapped exception is thrown.
        /// </summary>
        private void saveProducts()
        {
            SqlConnection connection = SdlDB.newConnection();

            try
            {
                string sql = "DELETE FROM SdWaitlistProducts WHERE WaitlistID=" + mWaitlistID.ToString();
                connection.Open();
                new SqlCommand(sql, connection).ExecuteNonQuery();

                if (mAccProducts != null)
                {
                    for (int x = 0; x < mAccProducts.Count; x++)
                    {
                        // The Accommodation column comes from each product's own flag, not from
                        // which list holds it. So a product with Accommodation false placed in
                        // AccProducts reloads into Products. VenueID and ChannelID come from the
                        // entry, not from the product.
                        sql = "INSERT INTO SdWaitlistProducts (WaitlistID,ProductID,Adults,Child1,Child2,Child3,Accommodation,VenueID,ChannelID,"
                            + "PricePerDayUnit,PricePerDaySingle,PricePerDayExtraAdult,PricePerDayChild1,PricePerDayChild2,PricePerDayChild3) VALUES ("
                            + SdlDB.SQLSetIdStr(mWaitlistID) + ","
                            + SdlDB.SQLSetIdStr(mAccProducts[x].ProductID) + ","
                            + mAccProducts[x].Adults.ToString() + ","
                            + mAccProducts[x].Child1.ToString() + ","
                            + mAccProducts[x].Child2.ToString() + ","
                            + mAccProducts[x].Child3.ToString() + ","
                            + SdlDB.SQLBoolean(mAccProducts[x].Accommodation) + ","
                            + SdlDB.SQLSetIdStr(mVenueID) + ","
                            + SdlDB.SQLSetIdStr(mChannelID) + ","
                            + "@PricePerDayUnit,@PricePerDaySingle,@PricePerDayExtraAdult,@PricePerDayChild1,@PricePerDayChild2,@PricePerDayChild3)";
                        executeProductInsert(sql, connection, mAccProducts[x]);
                    }
                }

                if (mProducts != null)
                {
                    for (int x = 0; x < mProducts.Count; x++)
                    {
                        sql = "INSERT INTO SdWaitlistProducts (WaitlistID,ProductID,Adults,Child1,Child2,Child3,Accommodation,VenueID,ChannelID,"
                            + "PricePerDayUnit,PricePerDaySingle,PricePerDayExtraAdult,PricePerDayChild1,PricePerDayChild2,PricePerDayChild3) VALUES ("
                            + SdlDB.SQLSetIdStr(mWaitlistID) + ","
                            + SdlDB.SQLSetIdStr(mProducts[x].ProductID) + ","
                            + mProducts[x].Adults.ToString() + ","
                            + mProducts[x].Child1.ToString() + ","
                            + mProducts[x].Child2.ToString() + ","
                            + mProducts[x].Child3.ToString() + ","
                            + SdlDB.SQLBoolean(mProducts[x].Accommodation) + ","
                            + SdlDB.SQLSetIdStr(mVenueID) + ","
                            + SdlDB.SQLSetIdStr(mChannelID) + ","
                            + "@PricePerDayUnit,@PricePerDaySingle,@PricePerDayExtraAdult,@PricePerDayChild1,@PricePerDayChild2,@PricePerDayChild3)";
                        executeProductInsert(sql, connection, mProducts[x]);
                    }
                }
                connection.Close();

            }
            catch (Exception ex)
            {
                connection.Close();
                throw new Exception("Could not save products", ex);
            }
        }

        /// <summary>
        /// Binds the six price placeholders of pSql to the product's decimal prices and runs the
        /// insert. pSql must use these six parameter names, and pConnection must already be open.
        /// </summary>
        private static void executeProductInsert(string pSql, SqlConnection pConnection, SdhWaitlistProduct pProduct)
        {
            SqlCommand cmd = new SqlCommand(pSql, pConnection);
            cmd.Parameters.AddWithValue("@PricePerDayUnit", pProduct.PricePerDayUnit);
            cmd.Parameters.AddWithValue("@PricePerDaySingle", pProduct.PricePerDaySingle);
            cmd.Parameters.AddWithValue("@PricePerDayExtraAdult", pProduct.PricePerDayExtraAdult);
            cmd.Parameters.AddWithValue("@PricePerDayChild1", pProduct.PricePerDayChild1);
            cmd.Parameters.AddWithValue("@PricePerDayChild2", pProduct.PricePerDayChild2);
            cmd.Parameters.AddWithValue("@PricePerDayChild3", pProduct.PricePerDayChild3);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes one row from SdWaitlistTransactions by its TransactionID, independent of this
        /// entry's own id. Returns false only for a non-positive id; a valid id that matches no row
        /// still returns true.
        /// </summary>
        public bool deleteTransaction(int pWaitlistTransactionID)
        {
            bool ok = false;
            SqlConnection connection = SdlDB.newConnection();
            if (pWaitlistTransactionID <= 0)
                return false;

            try
            {
                string sql = "DELETE FROM SdWaitlistTransactions WHERE TransactionID=" + pWaitlistTransactionID.ToString();
                connection.Open();
                new SqlCommand(sql, connection).ExecuteNonQuery();
                connection.Close();

                ok = true;
            }
            catch (Exception ex)
            {
                connection.Close();
                throw new Exception("Could not delete transaction", ex);
            }
            return ok;
        }

        /// <summary>
        /// Moves every transaction of the given waitlist from pOldProductID to pNewProductID in one
        /// UPDATE. It returns true once the command has run, whether or not any row matched.
        /// Comments is set from SdlDB.setString of sql, while sql still holds the empty string
        /// assigned just before.
        /// </summary>
        public bool changeWaitlistTransID(int pWaitlistID, int pOldProductID, int pNewProductID)
        {
            bool ok = false;
            SqlConnection connection = SdlDB.newConnection();
            try
            {
                string sql;

                sql = "";

                sql = "UPDATE SdWaitlistTransactions SET ProductID=" + pNewProductID.ToString() + ",Comments=" + SdlDB.setString(sql, false) + " WHERE WaitlistID=" + pWaitlistID.ToString() + " AND ProductID=" + pOldProductID.ToString();

                connection.Open();
                new SqlCommand(sql, connection).ExecuteNonQuery();
                connection.Close();

                ok = true;
            }
            catch (Exception ex)
            {
                connection.Close();
                throw new Exception("Could not delete transaction", ex);
            }
            return ok;
        }
        #endregion Transactions

        #region Static Members

        /// <summary>
        /// Plain holder for one product row. Its VenueID and ChannelID are neither filled by
        /// loadProducts nor read by saveProducts, which uses the entry's values instead.
        /// </summary>
        public class SdhWaitlistProduct
        {
            public int ProductID;
            public short Adults;
            public short Child1;
            public short Child2;
            public short Child3;
            public bool Accommodation;
            public int VenueID;
            public int ChannelID;
            public decimal PricePerDayUnit;
            public decimal PricePerDaySingle;
            public decimal PricePerDayExtraAdult;
            public decimal PricePerDayChild1;
            public decimal PricePerDayChild2;
            public decimal PricePerDayChild3;
        }

        /// <summary>
        /// Deletes transactions, then products, then the entry itself, so no child row is left
        /// pointing at a removed waitlist. Returns false only for a non-positive id. Each statement
        /// runs separately, so a failure partway leaves the earlier deletes done.
        /// </summary>
        public static bool delete(int pWaitlistID)
        {
            bool ok = false;
            SqlConnection connection = SdlDB.newConnection();

            if (pWaitlistID <= 0)
                return ok;
            try
            {
                connection.Open();
                new SqlCommand("DELETE FROM SdWaitlistTransactions WHERE WaitlistID=" + pWaitlistID.ToString(), connection).ExecuteNonQuery();
                new SqlCommand("DELETE FROM SdWaitlistProducts WHERE WaitlistID=" + pWaitlistID.ToString(), connection).ExecuteNonQuery();
                new SqlCommand("DELETE FROM SdWaitlists WHERE WaitlistID=" + pWaitlistID.ToString(), connection).ExecuteNonQuery();
                connection.Close();

                ok = true;
            }
            catch (Exception ex)
            {
                connection.Close();
                throw new Exception("Could not delete Waitlist", ex);
            }

            return ok;
        }

        /// <summary>
        /// Returns the guest's first and last name joined by a space. It returns an empty string
        /// when the entry or contact is missing or the combined value is NULL.
        /// </summary>
        public static string GetGuestDisplayName(int pWaitlistID)
        {
            string name = "";
            SqlDataReader reader;
            SqlConnection connection = SdlDB.newConnection();
            try
            {
                // Under SQL Server's default null handling, a NULL first or last name makes the
                // whole concatenation NULL, which becomes the empty string below.
                SqlCommand cmd = new SqlCommand("SELECT Firstname + ' ' + Lastname FROM sdContacts WHERE sdContacts.ContactID = (SELECT ContactID FROM SdWaitlists WHERE WaitlistID = " + pWaitlistID.ToString() + ")", connection);
                connection.Open();
                reader = cmd.ExecuteReader();
                if (reader.Read())
                    name = reader.IsDBNull(0) ? "" : reader.GetString(0).Trim();
                reader.Close();
                cmd.Connection.Close();
            }
            catch (Exception ex)
            {
                connection.Close();
                throw new Exception("Could not load the guest details", ex);
            }
            return name;
        }

        /// <summary>
        /// Returns an array of entries matching the active flag, venue and channel, or null when
        /// the count finds none. Only the columns in the SELECT are set. GroupName, RateNameID,
        /// DateCreated, ReferralID and both product lists keep the parameterless constructor's
        /// defaults.
        /// </summary>
        public static SdhWaitlist[] LoadAllWaitlistItems(bool pIsActive, int pVenueID, int pChannelID)
        {
            SdhWaitlist[] all = null;
            int count = 0;

            int rows = 0;
            SqlDataReader reader;
            SqlConnection connection = SdlDB.newConnection();

            try
            {
                // The count sizes the array before the rows are read. Its filter also requires a
                // non-null WaitlistID, which the SELECT below does not.
                rows = SdlDB.countRows("SdWaitlists", "WHERE WaitlistID IS NOT NULL AND IsActive=" + SdlDB.SQLBoolean(pIsActive) + " AND VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString(), connection);

                if (rows > 0)
                {
                    all = new SdhWaitlist[rows];

                    string sql = "SELECT "
                                 + " WaitlistID,"
                                 + "ContactID,OtherAccID,"
                                 + "BookedByContactID,"
                                 + "DateArrival,"
                                 + "DateDeparture,"
                                 + "Remarks,IsActive,"
                                 + "IsWaitlist,"
                                 + "UserID,ChannelID,VenueID "
                                 + "FROM SdWaitlists"
                                 + " WHERE IsActive=" + SdlDB.SQLBoolean(pIsActive)
                                 + " AND ChannelID=" + pChannelID.ToString()
                                 + " AND VenueID=" + pVenueID.ToString();

                    connection.Open();

                    SqlCommand cmd = new SqlCommand(sql, connection);

                    reader = cmd.ExecuteReader();

                    count = 0;

                    bool rc = reader.HasRows;

                    while (reader.Read())
                    {
                        // Stops at the counted size, so extra rows read after the count cannot
                        // overflow the array. If fewer rows come back, the trailing array slots
                        // stay null.
                        if (count >= rows)
                            break;

                        all[count] = new SdhWaitlist();
                        all[count].WaitlistID = SdlDB.SQLGetId(reader, 0);
                        all[count].ContactID = SdlDB.SQLGetId(reader, 1);
                        all[count].OtherAccID = SdlDB.SQLGetId(reader, 2);
                        all[count].BookedByContactID = SdlDB.SQLGetId(reader, 3);
                        all[count].DateArrival = reader.GetDateTime(4);
                        all[count].DateDeparture = reader.GetDateTime(5);
                        if (reader.IsDBNull(6))
                            all[count].Remarks = "";
                        else
                            all[count].Remarks = reader.GetString(6).Trim();
                        all[count].IsActive = reader.GetBoolean(7);
                        all[count].IsWaitlist = reader.GetBoolean(8);
                        all[count].UserID = SdlDB.SQLGetId(reader, 9);
                        all[count].ChannelID = SdlDB.SQLGetId(reader, 10);
                        all[count].VenueID = SdlDB.SQLGetId(reader, 11);
                        count++;
                    }
                    reader.Close();
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                connection.Close();
                throw new Exception("Could not load Waitlists", ex);
            }
            return all;
        }

        /// <summary>
        /// A negative id returns an empty string. Zero and positive ids go to SdlContact.load, and
        /// the result is whatever getDisplayName returns.
        /// </summary>
        public static string GetBookedByContactPersonDisplayName(int pContactID)
        {
            if (pContactID < 0)
                return "";

            SdlContact sdlContact = new SdlContact();
            sdlContact.load(pContactID);

            return sdlContact.getDisplayName();
        }
        #endregion Static Members
    }
}
