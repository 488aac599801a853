/*
 * Holds the online-ordering settings of the active venue and moves them to and from the
 * OnlineOrderingSetup table, plus static helpers for the OnlineOrderingOperatingHours table, the
 * employee and terminal drop-downs, and a check of whether ordering is open right now. An instance
 * starts with the defaults set by initialise, and Load then overlays the first row of the table
 * and loads the supported areas. Save calls update when the instance already has a positive id and
 * insert otherwise, and it saves the supported areas only after the row is written. The operating
 * hours are saved by update or insert depending on whether the hours table already has rows.
 * IsActiveOnline combines the stored active flag, a license check and today's opening window into
 * one response.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using DatabaseHandlers.DatabaseInterface;
using SBase;
using System.Data;
using DatabaseHandlers;
using System.Data.Common;
using System.Globalization;

#endregion

namespace BelraBex
{
    /// <summary>
    /// This class encapsulates an Online Ordering Setup
    /// </summary>
    /// 
    public class OnlineOrderingSetup
    {
        #region Member Variables

        /// <summary>
        /// Stays 0 until load reads a row or an insert returns the new id, because initialise never
        /// sets it; save uses it to pick update (above 0) or insert (0 or less).
        /// </summary>
        private int mOnlineOrderingSetupID;
        private bool mSupportsDelivery;
        private bool mSupportsCollection;
        /// <summary>
        /// Written with the invariant culture on both update and insert, so a fee of 2.5 goes out
        /// as "2.5" and never as "2,5" under a comma-decimal culture.
        /// </summary>
        private decimal mDeliveryFee;
        /// <summary>
        /// This id and the two after it start at -1 in initialise, and load replaces them with
        /// whatever SQLGetId returns for their columns.
        /// </summary>
        private int mTerminalID;
        private int mRateNameID;
        private int mResponsibleEmpID;
        /// <summary>
        /// This number, the email address, the three messages and the display name are sent as
        /// command parameters by both update and insert, not spliced into the SQL text.
        /// </summary>
        private string mSMSNotificationNumber;
        private bool mSMSNotificationDetailed;
        private string mEmailNotificationAddress;
        private bool mOnlineOrderingActive;
        private bool mOnlinePayment;
        private bool mCardOnDelivery;
        private bool mCashOnDelivery;
        private bool mPaymentOnCollection;
        private string mDeliveryOrderMessage;
        private string mCollectionOrderMessage;
        private string mVenueClosedMessage;
        /// <summary>
        /// Owned by this object: initialise creates it, load fills it after the main row is read,
        /// and update or insert save it after the main row is written.
        /// </summary>
        private OnlineOrderingSupportedAreas mSupportedAreas;
        /// <summary>
        /// Defaults to the active venue's name from the cache and is overwritten by the DisplayName
        /// column when load finds a row.
        /// </summary>
        private string mDisplayName;
        private int mGroupID;
        private bool mDisplayTip;
        private int mImageID;
        private int mBackGroundImageID;
        private bool mOther;
        private bool mMainScreenOption;
        private bool mCustomerDetailsOption;
        public int ImageID
        {
            set { this.mImageID = value; }
            get { return this.mImageID; }
        }


        public int BackGroundImageID
        {
            set { this.mBackGroundImageID = value; }
            get { return this.mBackGroundImageID; }
        }

        public bool DisplayTip
        {
            set { this.mDisplayTip = value; }
            get { return this.mDisplayTip; }
        }

        public int GroupID
        {
            set { this.mGroupID = value; }
            get { return this.mGroupID; }
        }

        public string DisplayName
        {
            set { this.mDisplayName = value; }
            get { return this.mDisplayName; }
        }

        /// <summary>
        /// Replacing this object means that later loads and saves act on the new instance, since
        /// load and the save paths reach the areas through this field.
        /// </summary>
        public OnlineOrderingSupportedAreas SupportedAreas
        {
            set { this.mSupportedAreas = value; }
            get { return this.mSupportedAreas; }
        }

        /// <summary>
        /// Setting a positive value here makes the next Save run an UPDATE rather than an INSERT.
        /// </summary>
        public int OnlineOrderingSetupID
        {
            set { this.mOnlineOrderingSetupID = value; }
            get { return this.mOnlineOrderingSetupID; }
        }

        public bool Other
        {
            set { this.mOther = value; }
            get { return this.mOther; }
        }

        public bool MainScreenOption
        {
            set { this.mMainScreenOption = value; }
            get { return this.mMainScreenOption; }
        }

        public bool CustomerDetailsOption
        {
            set { this.mCustomerDetailsOption = value; }
            get { return this.mCustomerDetailsOption; }
        }

        public bool SupportsDelivery
        {
            set { this.mSupportsDelivery = value; }
            get { return this.mSupportsDelivery; }
        }

        public bool SupportsCollection
        {
            set { this.mSupportsCollection = value; }
            get { return this.mSupportsCollection; }
        }

        public int TerminalID
        {
            set { this.mTerminalID = value; }
            get { return this.mTerminalID; }
        }

        public int RateNameID
        {
            set { this.mRateNameID = value; }
            get { return this.mRateNameID; }
        }

        public decimal DeliveryFee
        {
            set { this.mDeliveryFee = value; }
            get { return this.mDeliveryFee; }
        }

        public int ResponsibleEmpID
        {
            set { this.mResponsibleEmpID = value; }
            get { return this.mResponsibleEmpID; }
        }

        public string SMSNotificationNumber
        {
            set { this.mSMSNotificationNumber = value; }
            get { return this.mSMSNotificationNumber; }
        }

        public bool SMSNotificationDetailed
        {
            set { this.mSMSNotificationDetailed = value; }
            get { return this.mSMSNotificationDetailed; }
        }

        public string EmailNotificationAddress
        {
            set { this.mEmailNotificationAddress = value; }
            get { return this.mEmailNotificationAddress; }
        }

        public bool OnlineOrderingActive
        {
            set { this.mOnlineOrderingActive = value; }
            get { return this.mOnlineOrderingActive; }
        }

        public bool OnlinePayment
        {
            set { this.mOnlinePayment = value; }
            get { return this.mOnlinePayment; }
        }

        public bool CardOnDelivery
        {
            set { this.mCardOnDelivery = value; }
            get { return this.mCardOnDelivery; }
        }

        public bool CashOnDelivery
        {
            set { this.mCashOnDelivery = value; }
            get { return this.mCashOnDelivery; }
        }

        public bool PaymentOnCollection
        {
            set { this.mPaymentOnCollection = value; }
            get { return this.mPaymentOnCollection; }
        }

        public string DeliveryOrderMessage
        {
            set { this.mDeliveryOrderMessage = value; }
            get { return this.mDeliveryOrderMessage; }
        }

        public string CollectionOrderMessage
        {
            set { this.mCollectionOrderMessage = value; }
            get { return this.mCollectionOrderMessage; }
        }

        public string VenueClosedMessage
        {
            set { this.mVenueClosedMessage = value; }
            get { return this.mVenueClosedMessage; }
        }

        #endregion

        /// <summary>
        /// Sets every field except the id to the value a new setup has before anything is read:
        /// collection on, delivery off, ordering active, tip and main screen shown, all payment
        /// options off and all ids -1. Load relies on these defaults because it changes nothing
        /// when the table has no rows, so an empty table yields exactly this state.
        /// </summary>
        private void initialise()
        {
            mSupportsDelivery = false;
            mSupportsCollection = true;
            mDeliveryFee = 0;
            mTerminalID = -1;
            mRateNameID = -1;
            mResponsibleEmpID = -1;
            mSMSNotificationNumber = string.Empty;
            mSMSNotificationDetailed = false;
            mEmailNotificationAddress = string.Empty;
            mOnlineOrderingActive = true;
            mOnlinePayment = false;
            mCardOnDelivery = false;
            mCashOnDelivery = false;
            mPaymentOnCollection = false;
            mDeliveryOrderMessage = "Your order has been received";
            mCollectionOrderMessage = "Your order has been received";
            mVenueClosedMessage = "Venue is currently closed";
            // Reads the venue cache, so a setup can only be constructed once SdlCache can supply
            // the active venue.
            mDisplayName = SdlCache.ActiveVenueFromDB.Name;
            mGroupID = -1;
            mDisplayTip = true;
            mImageID = -1;
            mBackGroundImageID = -1;
            // A fresh, unloaded areas object; it stays empty unless load finds a setup row and
            // calls its Load.
            mSupportedAreas = new OnlineOrderingSupportedAreas();
            mOther = false;
            mMainScreenOption = true;
            mCustomerDetailsOption = false;
        }

        #region Construct / Destruct

        /// <summary>
        /// Only applies the defaults; it does not touch the database, so callers must call Load to
        /// see stored values.
        /// </summary>
        public OnlineOrderingSetup()
        {
            initialise();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Public entry point for the private load; it does not return whether a row was found or
        /// whether reading failed, since both cases leave the defaults in place.
        /// </summary>
        public void Load()
        {
            load();
        }

       
        /// <summary>
        ///  Returns an instance of OnlineOrderingSetup
        /// </summary>
        public static OnlineOrderingSetup LoadOnlineOrderingExistingSettings()
        {
            // Builds the defaults first and then overlays the stored row, so any column the table
            // lacks a row for keeps its initialise value.
            OnlineOrderingSetup lSettings = new OnlineOrderingSetup();
            lSettings.Load();
            return lSettings;
        }

        /// <summary>
        ///  Returns an instance of OnlineOrderingOperatingHours
        /// </summary>
        public static OnlineOrderingOperatingHours LoadExistingOperatingHours()
        {
            // Returned as it is when the table is empty or the read fails, so callers get an
            // object whose values are whatever OnlineOrderingOperatingHours starts with.
            OnlineOrderingOperatingHours lSettings = new OnlineOrderingOperatingHours();

            try
            {
                // The columns come in groups of three per day, Monday first: for day number d
                // (Monday 0) the from time is at index 3d, the to time at 3d+1 and the closed flag
                // at 3d+2. Friday, d = 4, therefore reads from 12, 13 and 14, which is what the
                // assignments below use.
                string lCmd = "SELECT  S.MonFromTime ,S.MonToTime,S.MonClosed,S.TueFromTime,S.TueToTime,S.TueClosed," + "S.WedFromTime,S.WedToTime,S.WedClosed,S.ThurFromTime,S.ThurToTime,"
                    + "S.ThurClosed,S.FriFromTime,S.FriToTime,S.FriClosed,S.SatFromTime,S.SatToTime,S.SatClosed,S.SunFromTime,S.SunToTime,S.SunClosed"+

                "" + " FROM OnlineOrderingOperatingHours AS S";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lCmd, null);
                    
                    using (DbDataReader r = db.ExecuteReader())
                    {
                        // Only the first row is read; any further rows in the hours table are
                        // ignored.
                        if (r.HasRows)
                        {
                            // check if the reader has results, if so proceed to load results
                            if (r.Read())
                            {
                                // The times are kept as strings here and only turned into DateTime
                                // values later by IsActiveOnline.
                                lSettings.MonFromTime = db.SQLGetString(r, 0);
                                lSettings.MonToTime = db.SQLGetString(r, 1);
                                lSettings.MonClosed = db.SQLGetBoolean(r, 2);
                                lSettings.TueFromTime = db.SQLGetString(r, 3);
                                lSettings.TueToTime = db.SQLGetString(r, 4);
                                lSettings.TueClosed = db.SQLGetBoolean(r, 5);
                                lSettings.WedFromTime = db.SQLGetString(r, 6);
                                lSettings.WedToTime = db.SQLGetString(r, 7);
                                lSettings.WedClosed = db.SQLGetBoolean(r, 8);
                                lSettings.ThurFromTime = db.SQLGetString(r, 9);
                                lSettings.ThurToTime = db.SQLGetString(r, 10);
                                lSettings.ThurClosed = db.SQLGetBoolean(r, 11);
                                lSettings.FriFromTime = db.SQLGetString(r, 12);
                                lSettings.FriToTime = db.SQLGetString(r, 13);
                                lSettings.FriClosed = db.SQLGetBoolean(r, 14);
                                lSettings.SatFromTime = db.SQLGetString(r, 15);
                                lSettings.SatToTime = db.SQLGetString(r, 16);
                                lSettings.SatClosed = db.SQLGetBoolean(r, 17);
                                lSettings.SunFromTime = db.SQLGetString(r, 18);
                                lSettings.SunToTime = db.SQLGetString(r, 19);
                                lSettings.SunClosed = db.SQLGetBoolean(r, 20);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the caller receives the partly or wholly
                // unfilled hours object with no sign that reading failed.
                Utils.WriteLog(ex, Utils.LogType.Severe);
            }

            // On success every one of the 21 properties has been replaced from the row; after a
            // failure only those set before the exception are.
            return lSettings;
        }

        #endregion

        #region Private Staff

        /// <summary>
        /// Loads all the data of the Online Ordering settings table
        /// </summary>
        /// 

        private void load()
        {
            // Any exception is caught below, so a failed read leaves the object in a mix of loaded
            // values and defaults rather than throwing.
            try
            {
                // Each reader index below depends on the position of its column in this list, so
                // adding or moving a column here means renumbering the reads to match.
                string lCmd = "SELECT  S.SupportsDelivery,S.DeliveryFee,S.SupportsCollection,S.TerminalID,S.RateNameID,S.ResponsibleEmpID,S.SMSNotificationNumber,"
                    + "S.OnlineOrderingActive,S.OnlinePayment,S.CardOnDelivery,S.CashOnDelivery,"
                    + "S.PaymentOnCollection,S.DeliveryOrderMessage,S.CollectionOrderMessage,S.VenueClosedMessage,S.OnlineOrderingSetupID,S.EmailNotificationAddress,S.SMSNotificationDetailed"+
                    ",S.DisplayName,S.GroupID"+
                    ",S.DisplayTip"+
                ",S.ImageID"+
            ",S.Other"+
            ",S.MainScreenOption"+
            ",S.CustomerDetailsOption"+
            ",S.BackGroundImageID"+

                    "" + " FROM OnlineOrderingSetup AS S";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lCmd, null);

                    using (DbDataReader r = db.ExecuteReader())
                    {
                        // When the table is empty nothing below runs, the object keeps the
                        // defaults from initialise, and the supported areas are not loaded.
                        if (r.HasRows)
                        {
                            // check if the reader has results, if so proceed to load results
                            if (r.Read())
                            {
                                // Index 0 is SupportsDelivery, 1 DeliveryFee and 2
                                // SupportsCollection, following the SELECT list rather than the
                                // order of the fields.
                                mSupportsDelivery = db.SQLGetBoolean(r, 0);
                                mDeliveryFee = db.SQLGetDecimal(r, 1);
                                mSupportsCollection = db.SQLGetBoolean(r, 2);
                                mTerminalID = db.SQLGetId(r, 3);
                                mRateNameID = db.SQLGetId(r, 4);
                                mResponsibleEmpID = db.SQLGetId(r, 5);
                                mSMSNotificationNumber = db.SQLGetString(r, 6);
                                mOnlineOrderingActive = db.SQLGetBoolean(r, 7);
                                mOnlinePayment = db.SQLGetBoolean(r, 8);
                                mCardOnDelivery = db.SQLGetBoolean(r, 9);
                                mCashOnDelivery = db.SQLGetBoolean(r, 10);
                                mPaymentOnCollection = db.SQLGetBoolean(r, 11);
                                mDeliveryOrderMessage = db.SQLGetString(r, 12);
                                mCollectionOrderMessage = db.SQLGetString(r, 13);
                                mVenueClosedMessage = db.SQLGetString(r, 14);
                                // Column 15 carries the row id; it is what later makes save choose
                                // the update path for this object.
                                mOnlineOrderingSetupID = db.SQLGetId(r, 15);
                                mEmailNotificationAddress = db.SQLGetString(r, 16);
                                mSMSNotificationDetailed = db.SQLGetBoolean(r, 17);
                                mDisplayName = db.SQLGetString(r, 18);
                                mGroupID = db.SQLGetId(r, 19);
                                mDisplayTip = db.SQLGetBoolean(r, 20);

                                mImageID = db.SQLGetId(r, 21);

                                mOther = db.SQLGetBoolean(r, 22);

                                mMainScreenOption = db.SQLGetBoolean(r, 23);
                                mCustomerDetailsOption = db.SQLGetBoolean(r, 24);
                                mBackGroundImageID = db.SQLGetId(r, 25);
     
                                ImageID = mImageID;
                                BackGroundImageID = mBackGroundImageID;

                                // Runs only after the main row has been read, so the areas are
                                // loaded just when a setup row exists.
                                mSupportedAreas.Load();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown; Load and
                // LoadOnlineOrderingExistingSettings therefore return normally even when the
                // database cannot be reached.
                Utils.WriteLog(ex, Utils.LogType.Severe);
            }
        }

        /// <summary>
        /// Picks the write path from the id alone. A fresh object has id 0 and goes to insert; one
        /// loaded from a row with id 1 goes to update. Both paths throw on a database error, which
        /// the static Save catches.
        /// </summary>
        private bool save()
        {
            if (this.mOnlineOrderingSetupID > 0)
                return updateOnlineSetup();
            else
                return insertOnlineSetup();

        }

        /// <summary>
        /// The only public way to save the main settings. It returns true only when the chosen
        /// write affected a row (or an insert returned an id above 0); any exception from the write
        /// is logged here and turned into false.
        /// </summary>
        public static bool Save(OnlineOrderingSetup pSettings)
        {
            bool lResult = false;

            try
            {
                // A failure inside update or insert is logged there before it is rethrown, so it
                // reaches the log again here.
                lResult = (pSettings.save());
            }
            catch (Exception lexc)
            {
                Utils.WriteLog(lexc, Utils.LogType.Severe);
            }

            return (lResult);
        }


        /// <summary>
        /// The UPDATE has no WHERE clause and changes every row in the table, in line with the
        /// single-row model. Boolean and id values are written from ToString, so a bool goes out as
        /// "True"/"False" and DeliveryFee is formatted with the invariant culture.
        /// </summary>
        private  bool updateOnlineSetup()
        {
            // Stays false when the UPDATE touches no rows, which happens when the table is empty
            // even though the object holds a positive id.
            bool lResult = false;

            try
            {
                // Only the strings and SMSNotificationDetailed go through parameters; every other
                // value is built into the text between single quotes. The id columns receive
                // ToString of the int, so an unset id of -1 is written as '-1'.
                string lCmd = "UPDATE OnlineOrderingSetup SET  SupportsDelivery ='" + this.SupportsDelivery.ToString() + "',DeliveryFee ='" + this.DeliveryFee.ToString(CultureInfo.InvariantCulture)
                            + "',SupportsCollection ='" + this.SupportsCollection.ToString() + "',TerminalID ='" + this.TerminalID.ToString() + "',RateNameID ='" + this.RateNameID.ToString() + "',ResponsibleEmpID ='" + this.ResponsibleEmpID.ToString()
                            + "',SMSNotificationNumber = @SMSNotificationNumber,OnlineOrderingActive ='" + this.OnlineOrderingActive.ToString() + "',OnlinePayment ='" 
                            + this.OnlinePayment.ToString() + "',CardOnDelivery ='" + this.CardOnDelivery.ToString() + "',CashOnDelivery ='" 
                            + this.CashOnDelivery.ToString() + "',PaymentOnCollection ='" + this.PaymentOnCollection.ToString() + "',DeliveryOrderMessage = @DeliveryOrderMessage" 
                            + ",CollectionOrderMessage = @CollectionOrderMessage,VenueClosedMessage = @VenueClosedMessage" 
                            + ",EmailNotificationAddress = @EmailNotificationAddress,SMSNotificationDetailed = @SMSNotificationDetailed"+
                            ",DisplayName = @DisplayName"+
                            ",GroupID ='" + this.GroupID.ToString()+"'"+
                            ",DisplayTip='" + this.DisplayTip.ToString()+"'"+
                            ",Other='" + this.Other.ToString()+"'"+
                            ",MainScreenOption='" + this.MainScreenOption.ToString()+"'"+
                            ",CustomerDetailsOption='" + this.CustomerDetailsOption.ToString()+"'";


                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lCmd, null);
                    // Each name added here must match a placeholder in the SET list; there are
                    // seven placeholders and seven parameters.
                    db.AddParameter("@SMSNotificationNumber", DbType.String, mSMSNotificationNumber, ParameterDirection.Input);
                    db.AddParameter("@DeliveryOrderMessage", DbType.String, mDeliveryOrderMessage, ParameterDirection.Input);
                    db.AddParameter("@CollectionOrderMessage", DbType.String, mCollectionOrderMessage, ParameterDirection.Input);
                    db.AddParameter("@VenueClosedMessage", DbType.String, mVenueClosedMessage, ParameterDirection.Input);
                    db.AddParameter("@EmailNotificationAddress", DbType.String, mEmailNotificationAddress, ParameterDirection.Input);
                    db.AddParameter("@SMSNotificationDetailed", DbType.Boolean, mSMSNotificationDetailed, ParameterDirection.Input);


                    db.AddParameter("@DisplayName", DbType.String, mDisplayName, ParameterDirection.Input);
                    


                    // True when at least one row changed; because there is no WHERE, this counts
                    // every row in the table.
                    lResult = (db.ExecuteNonQuery() > 0);
                
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Severe);
                // Wraps the error with the object's id so the caller can tell which save failed,
                // after logging the original.
                throw new Exception("Could not Update OnlineOrderingSetupID " + this.OnlineOrderingSetupID.ToString(), ex);
            }


            // The supported areas are saved only when the main row was written, so a failed update
            // leaves them unsaved as well.
            if (lResult)
            {
                SupportedAreas.Save();
            }


            return (lResult);
        }

        /// <summary>
        /// Unlike the update, values here go through SQLBoolean and SQLSetIdStr, so the stored form
        /// can differ from what the update writes for the same setting. The new row's id is read
        /// back into OnlineOrderingSetupID, so a second save of this object updates that row.
        /// </summary>
        private  bool insertOnlineSetup()
        {
            // Becomes true only when the id returned by the OUTPUT clause is above 0.
            bool lResult = false;

            try
            {
                // The column list and the VALUES list must stay in the same order, with the first
                // VALUES item and the three ids (NULL when none is chosen) left unquoted while the
                // others are quoted.
                string lCmd = "INSERT INTO OnlineOrderingSetup (SupportsDelivery,DeliveryFee,SupportsCollection,TerminalID,RateNameID,ResponsibleEmpID,SMSNotificationNumber,OnlineOrderingActive,OnlinePayment,CardOnDelivery,CashOnDelivery,PaymentOnCollection,"
                               + "DeliveryOrderMessage,CollectionOrderMessage,VenueClosedMessage,EmailNotificationAddress,SMSNotificationDetailed"+

                                ",DisplayName"+

                               ",GroupID"+
                                ",DisplayTip"
                                +",Other"
                                +",MainScreenOption"
                                +",CustomerDetailsOption"
                                
                               +") OUTPUT inserted.OnlineOrderingSetupID" + " VALUES(" + DatabaseHandler.SQLBoolean(this.SupportsDelivery) + ",'" + this.DeliveryFee.ToString(CultureInfo.InvariantCulture) + "','" + DatabaseHandler.SQLBoolean(this.SupportsCollection) + "'," 
                               + Utils.SQLSetIdStr(this.TerminalID) + "," + Utils.SQLSetIdStr(this.RateNameID) + "," + Utils.SQLSetIdStr(this.ResponsibleEmpID) + ",@SMSNotificationNumber,'" + DatabaseHandler.SQLBoolean(this.OnlineOrderingActive) 
                               + "','" + DatabaseHandler.SQLBoolean(this.OnlinePayment) + "','" + DatabaseHandler.SQLBoolean(this.CardOnDelivery) + "','" + DatabaseHandler.SQLBoolean(this.CashOnDelivery) 
                               + "','" + DatabaseHandler.SQLBoolean(this.PaymentOnCollection) + "',@DeliveryOrderMessage,@CollectionOrderMessage,@VenueClosedMessage" 
                               + ",@EmailNotificationAddress,@SMSNotificationDetailed"+
                               ",@DisplayName"+
                               ",@GroupID"+
                                ",'" +  DatabaseHandler.SQLBoolean(this.DisplayTip) +"'"+
                                ",'" +  DatabaseHandler.SQLBoolean(this.Other) +"'"+
                                ",'" +  DatabaseHandler.SQLBoolean(this.MainScreenOption) +"'"+
                                ",'" +  DatabaseHandler.SQLBoolean(this.CustomerDetailsOption) +"'"+

                               ")";


                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lCmd, null);

                    db.AddParameter("@SMSNotificationNumber", DbType.String, mSMSNotificationNumber, ParameterDirection.Input);
                    db.AddParameter("@DeliveryOrderMessage", DbType.String, mDeliveryOrderMessage, ParameterDirection.Input);
                    db.AddParameter("@CollectionOrderMessage", DbType.String, mCollectionOrderMessage, ParameterDirection.Input);
                    db.AddParameter("@VenueClosedMessage", DbType.String, mVenueClosedMessage, ParameterDirection.Input);
                    db.AddParameter("@EmailNotificationAddress", DbType.String, mEmailNotificationAddress, ParameterDirection.Input);
                    db.AddParameter("@SMSNotificationDetailed", DbType.Boolean, mSMSNotificationDetailed, ParameterDirection.Input);
                    db.AddParameter("@DisplayName", DbType.String, mDisplayName, ParameterDirection.Input);
                    // GroupID is the one id passed as a typed Int32 parameter, so -1 is stored as
                    // -1 here rather than going through SQLSetIdStr like the other three ids.
                    db.AddParameter("@GroupID", DbType.Int32, GroupID, ParameterDirection.Input);
                    

                    // The OUTPUT clause makes the INSERT return the new id as a scalar. If no
                    // value comes back, Convert.ToInt32 of null gives 0, which makes the result
                    // false and keeps the next save on the insert path.
                    this.mOnlineOrderingSetupID = Convert.ToInt32(db.ExecuteScalar());
                    lResult = (this.mOnlineOrderingSetupID > 0);

                }

            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Severe);
                // Logged and wrapped before reaching the caller; the static Save then logs it
                // again and returns false.
                throw new Exception("Could not Insert OnlineOrderingSetupID ", ex);
            }

            // Saving the supported areas waits until the new id has been stored on this object, so
            // they are written only after the setup row exists.
            if (lResult)
            {
                SupportedAreas.Save();
            }
            return (lResult);
        }

        
        #region Static Section




       
        #endregion

        /// <summary>
        /// A value type, so each instance added to a list is a copy and changing lEmp afterwards
        /// would not alter what the list already holds.
        /// </summary>
        public struct DisplayEmployeesDropDownModel
        {
            public int UserID { get; set; }
            public string Firstname { get; set; }
            public string Lastname { get; set; }
            /// <summary>
            /// Holds the user's AuthApps column read as an id and cast to the enum, so its meaning
            /// follows Enums.ShAppTypes.
            /// </summary>
            public Enums.ShAppTypes AuthApps { get; set; }
        }

        /// <summary>
        /// Loads Employees' details into the Column/List Views drop down menus
        /// </summary>
        /// <param name="pIsActive">Boolean, True if Employee is Active</param>
        /// <returns>A list of DisplayEmployeesDropDownModel</returns>
        public static List<DisplayEmployeesDropDownModel> LoadEmployeesDropDown(bool pIsActive)
        {
            try
            {
                // Filters on the active flag through SQLBoolean and sorts by last name, so the
                // drop-down lists employees alphabetically by surname.
                string lStr = "SELECT UserID, Firstname, Lastname, AuthApps FROM SdUsers WHERE IsActive=" + DatabaseHandler.SQLBoolean(pIsActive) + " ORDER BY LastName";

                List<DisplayEmployeesDropDownModel> lList = new List<DisplayEmployeesDropDownModel>();
                // This first instance is never added; each row gets its own new value inside the
                // loop.
                DisplayEmployeesDropDownModel lEmp = new DisplayEmployeesDropDownModel();

                using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDb.CreateCommand(lStr, null);

                    using (DbDataReader lReader = lDb.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lEmp = new DisplayEmployeesDropDownModel();

                            lEmp.UserID = lDb.SQLGetId(lReader, 0);
                            // A NULL first or last name becomes an empty string, so the model
                            // never carries null names.
                            lEmp.Firstname = lReader.IsDBNull(1) ? "" : lReader.GetString(1);
                            lEmp.Lastname = lReader.IsDBNull(2) ? "" : lReader.GetString(2);
                            // The numeric value read by SQLGetId is cast straight to the enum, so
                            // a value with no named member is kept as a bare number.
                            lEmp.AuthApps = (Enums.ShAppTypes)lDb.SQLGetId(lReader, 3);
                            lList.Add(lEmp);
                        }
                    }
                }

                return lList;
            }
            catch (Exception ex)
            {
                // Unlike the other loaders this one does not log; it only wraps the exception and
                // rethrows it.
                throw new Exception("SdlUsers : Error in Users table, could not read all the Users' details...", ex);
            }
        }

        /// <summary>
        /// Builds the list of terminals that may be chosen for online orders from the terminal
        /// cache, without touching the database.
        /// </summary>
        public static List<SdhTerminal> OnlineOrderingSetupTerminalLoad()
          {
            List<SdhTerminal> lList = new List<SdhTerminal>();

            // A null cache gives an empty list rather than an exception.
            if (SdlCache.Terminals != null)
            {
                foreach (var item in SdlCache.Terminals)
                {
                    // Only active terminals are kept, and three names are left out regardless of
                    // case: "Terminal 1" upper-cases to "TERMINAL 1" and is excluded. Because
                    // ToUpper is called on TermName, every active terminal must have a non-null
                    // name.
                    if (item.IsActive && 
                       (item.TermName.ToUpper() != "TERMINAL 1" 
                        && item.TermName.ToUpper() != "TERMINAL 2" 
                        && item.TermName.ToUpper() != "POSADMIN"))
                    {
                      lList.Add(item);
                    }
                }
            }

            return lList;
          }

        /// <summary>
        /// Returns true only when the chosen write affected a row; an exception from either write
        /// is logged and reported as false.
        /// </summary>
        public static bool SaveOnlineOrderingOperatingHours(OnlineOrderingOperatingHours pHours)
        {
            bool lResult = false;
            
            try
            {
                // Any existing row means update, which rewrites all rows; only an empty hours
                // table gets an insert, so there is at most one insert per empty table.
                if (Utils.CountRows("OnlineOrderingOperatingHours", "") > 0)
                    lResult = (UpdateHours(pHours));
                else
                    lResult = (SaveHours(pHours));
              
            }
            catch (Exception lexc)
            {
                Utils.WriteLog(lexc, Utils.LogType.Severe);
            }

            return (lResult);
        }

        /// <summary>
        /// Rewrites every row of the hours table, since the statement has no WHERE clause.
        /// </summary>
        private static bool UpdateHours(OnlineOrderingOperatingHours pHours)
      {
            bool lResult = false;

            try
            {
                // The fourteen time strings are parameters, while the seven closed flags go into
                // the text through SQLBoolean inside quotes.
                string lCmd = "UPDATE OnlineOrderingOperatingHours SET  MonFromTime = @MonFromTime ,MonToTime = @MonToTime,MonClosed ='"
                    + DatabaseHandler.SQLBoolean(pHours.MonClosed) + "',TueFromTime = @TueFromTime,TueToTime = @TueToTime,"
                    + "TueClosed ='" + DatabaseHandler.SQLBoolean(pHours.TueClosed) + "',WedFromTime = @WedFromTime,WedToTime = @WedToTime,WedClosed ='"
                    + DatabaseHandler.SQLBoolean(pHours.WedClosed) + "',ThurFromTime = @ThurFromTime,ThurToTime = @ThurToTime,ThurClosed ='"
                    + DatabaseHandler.SQLBoolean(pHours.ThurClosed) + "',FriFromTime = @FriFromTime,FriToTime = @FriToTime,FriClosed = '"
                    + DatabaseHandler.SQLBoolean(pHours.FriClosed) + "',SatFromTime = @SatFromTime,SatToTime = @SatToTime,SatClosed ='"
                    + DatabaseHandler.SQLBoolean(pHours.SatClosed) + "',SunFromTime = @SunFromTime,SunToTime = @SunToTime,SunClosed ='"+ DatabaseHandler.SQLBoolean(pHours.SunClosed) + "'";


                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lCmd, null);
                    db.AddParameter("@MonFromTime", DbType.String, pHours.MonFromTime, ParameterDirection.Input);
                    db.AddParameter("@MonToTime", DbType.String, pHours.MonToTime, ParameterDirection.Input);
                    db.AddParameter("@TueFromTime", DbType.String, pHours.TueFromTime, ParameterDirection.Input);
                    db.AddParameter("@TueToTime", DbType.String, pHours.TueToTime, ParameterDirection.Input);
                    db.AddParameter("@WedFromTime", DbType.String, pHours.WedFromTime, ParameterDirection.Input);
                    db.AddParameter("@WedToTime", DbType.String, pHours.WedToTime, ParameterDirection.Input);
                    db.AddParameter("@ThurFromTime", DbType.String, pHours.ThurFromTime, ParameterDirection.Input);
                    db.AddParameter("@ThurToTime", DbType.String, pHours.ThurToTime, ParameterDirection.Input);
                    db.AddParameter("@FriFromTime", DbType.String, pHours.FriFromTime, ParameterDirection.Input);
                    db.AddParameter("@FriToTime", DbType.String, pHours.FriToTime, ParameterDirection.Input);
                    db.AddParameter("@SatFromTime", DbType.String, pHours.SatFromTime, ParameterDirection.Input);
                    db.AddParameter("@SatToTime", DbType.String, pHours.SatToTime, ParameterDirection.Input);
                    db.AddParameter("@SunFromTime", DbType.String, pHours.SunFromTime, ParameterDirection.Input);
                    db.AddParameter("@SunToTime", DbType.String, pHours.SunToTime, ParameterDirection.Input);


                    // True when at least one row was changed; SaveOnlineOrderingOperatingHours
                    // only calls this after confirming a row exists.
                    lResult = (db.ExecuteNonQuery() > 0);

                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Severe);
                throw new Exception("Could not Update OnlineOrderingOperatingHours ", ex);
            }

            return (lResult);
        }

        /// <summary>
        /// Reads just the display name, without building a full setup object.
        /// </summary>
        public static string LoadSetupDisplayName()
        {
            string lDisplayValue = "";

            try
            {
                // No filter or ordering, so the name comes from whichever row the database returns
                // first.
                string lCmd = "SELECT DisplayName FROM OnlineOrderingSetup";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lCmd, null);

                    using (DbDataReader r = db.ExecuteReader())
                    {

                        // check if the reader has results, if so proceed to load results
                        if (r.Read())
                        {
                            // Reached only when a row exists; an empty table leaves the result as
                            // an empty string.
                            lDisplayValue = db.SQLGetString(r, 0);
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                // Logged through the message-and-category overload and then rethrown, so callers
                // must handle the exception.
                Utils.WriteLog("Could not load Online Order DisplayName", ex, "Online Order");
                throw new Exception("Could not load Online Order DisplayName", ex);


            }

            // An empty string means either an empty table or a NULL DisplayName in the first row,
            // as far as SQLGetString maps NULL to empty.
            return (lDisplayValue);

        }


        /// <summary>
        /// Inserts the single hours row; it is called only when CountRows has found the table
        /// empty.
        /// </summary>
        private static bool SaveHours(OnlineOrderingOperatingHours pHours)
        {
            bool lResult = false;

            try
            {
                // The VALUES list follows the column list day by day, two time placeholders then a
                // quoted SQLBoolean for the closed flag, so the two lists must change together.
                string lCmd = "INSERT INTO OnlineOrderingOperatingHours (MonFromTime,MonToTime,MonClosed,"
                              + "TueFromTime,TueToTime,TueClosed,WedFromTime,WedToTime,WedClosed,"
                              + "ThurFromTime,ThurToTime,ThurClosed,FriFromTime,FriToTime,FriClosed,"
                              + "SatFromTime,SatToTime,SatClosed,SunFromTime,SunToTime,SunClosed"
                              + ") VALUES( @MonFromTime , @MonToTime,'" + DatabaseHandler.SQLBoolean(pHours.MonClosed) + "',"
                              + " @TueFromTime, @TueToTime,'" + DatabaseHandler.SQLBoolean(pHours.TueClosed) + "',"
                              + " @WedFromTime, @WedToTime,'" + DatabaseHandler.SQLBoolean(pHours.WedClosed) + "',"
                              + " @ThurFromTime, @ThurToTime,'" + DatabaseHandler.SQLBoolean(pHours.ThurClosed) + "',"
                              + " @FriFromTime, @FriToTime,'" + DatabaseHandler.SQLBoolean(pHours.FriClosed) + "',"
                              + " @SatFromTime, @SatToTime,'" + DatabaseHandler.SQLBoolean(pHours.SatClosed) + "',"
                              + " @SunFromTime, @SunToTime,'" + DatabaseHandler.SQLBoolean(pHours.SunClosed) + "')";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(lCmd, null);
                    db.AddParameter("@MonFromTime", DbType.String, pHours.MonFromTime, ParameterDirection.Input);
                    db.AddParameter("@MonToTime", DbType.String, pHours.MonToTime, ParameterDirection.Input);
                    db.AddParameter("@TueFromTime", DbType.String, pHours.TueFromTime, ParameterDirection.Input);
                    db.AddParameter("@TueToTime", DbType.String, pHours.TueToTime, ParameterDirection.Input);
                    db.AddParameter("@WedFromTime", DbType.String, pHours.WedFromTime, ParameterDirection.Input);
                    db.AddParameter("@WedToTime", DbType.String, pHours.WedToTime, ParameterDirection.Input);
                    db.AddParameter("@ThurFromTime", DbType.String, pHours.ThurFromTime, ParameterDirection.Input);
                    db.AddParameter("@ThurToTime", DbType.String, pHours.ThurToTime, ParameterDirection.Input);
                    db.AddParameter("@FriFromTime", DbType.String, pHours.FriFromTime, ParameterDirection.Input);
                    db.AddParameter("@FriToTime", DbType.String, pHours.FriToTime, ParameterDirection.Input);
                    db.AddParameter("@SatFromTime", DbType.String, pHours.SatFromTime, ParameterDirection.Input);
                    db.AddParameter("@SatToTime", DbType.String, pHours.SatToTime, ParameterDirection.Input);
                    db.AddParameter("@SunFromTime", DbType.String, pHours.SunFromTime, ParameterDirection.Input);
                    db.AddParameter("@SunToTime", DbType.String, pHours.SunToTime, ParameterDirection.Input);

                    // True when the row was inserted; no id is read back because nothing here
                    // needs it.
                    lResult = (db.ExecuteNonQuery() > 0);

                }

            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Severe);
                // Logged and wrapped; SaveOnlineOrderingOperatingHours catches it and returns
                // false.
                throw new Exception("Could not Insert OnlineOrderingSetupID ", ex);
            }

            return (lResult);
        }

        #endregion

        #region Online check

        /// <summary>
        /// Answers whether online ordering is open right now. The checks run in a fixed order and
        /// the first failing one decides the message: disabled flag, license, closed day, then
        /// outside today's window. If all pass, the default "Venue is Active" response is returned.
        /// </summary>
        public static Structs.ResponseStruct IsActiveOnline()
        {
            // Starts as the success answer; each check below only switches it to false and returns
            // at once.
            Structs.ResponseStruct lResponse = new Structs.ResponseStruct { Result = true, CaptionText = "", MessageText = "Venue is Active" };
            // Local machine time, so the opening window is judged in the time zone of the computer
            // running this code.
            DateTime CurrentTime = DateTime.Now;
            DayOfWeek currentDay = CurrentTime.DayOfWeek;

            // Both the setup and the hours are read from the database on every call; neither is
            // cached between calls.
            OnlineOrderingOperatingHours lOopHours = new OnlineOrderingOperatingHours();
            OnlineOrderingSetup lSetting = new OnlineOrderingSetup();
            lSetting.Load();
            lOopHours = LoadExistingOperatingHours();

            // The fourteen parses run before the try block, so an empty or unparsable stored time
            // throws its own FormatException or ArgumentNullException to the caller instead of the
            // wrapped offline error below. A time-only string such as "09:00" is parsed onto
            // today's date, which is what lets it be compared with the current moment.
            DateTime MondayFrom = DateTime.Parse(lOopHours.MonFromTime);
            DateTime MondayTo = DateTime.Parse(lOopHours.MonToTime);

            DateTime TuesdayFrom = DateTime.Parse(lOopHours.TueFromTime);
            DateTime TuesdayTo = DateTime.Parse(lOopHours.TueToTime);

            DateTime WednesdayFrom = DateTime.Parse(lOopHours.WedFromTime);
            DateTime WednesdayTo = DateTime.Parse(lOopHours.WedToTime);

            DateTime ThursdayFrom = DateTime.Parse(lOopHours.ThurFromTime);
            DateTime ThursdayTo = DateTime.Parse(lOopHours.ThurToTime);

            DateTime FridayFrom = DateTime.Parse(lOopHours.FriFromTime);
            DateTime FridayTo = DateTime.Parse(lOopHours.FriToTime);


            DateTime SaturdayFrom = DateTime.Parse(lOopHours.SatFromTime);
            DateTime SaturdayTo = DateTime.Parse(lOopHours.SatToTime);

            DateTime SundayFrom = DateTime.Parse(lOopHours.SunFromTime);
            DateTime SundayTo = DateTime.Parse(lOopHours.SunToTime);


            try
            {
                //Is online ordering disactivated?
                if (lSetting.OnlineOrderingActive == false)
                {
                    // Checked before the license and the hours, so a disabled setup reports this
                    // message even when the venue would be open.
                    lResponse.Result = false;
                    lResponse.MessageText = "Disabled Online Ordering";
                    return lResponse;
                }
                //Determine Feature License
                if (!SdlCache.IsLordaliaDevelopmentPC() && !Devices.MayExecuteApp(32768))
                {
                    // The license is checked only when the setup is active, and before the day's
                    // hours.
                    lResponse.Result = false;
                    lResponse.MessageText = "Not Authorised for Online Ordering";
                    return lResponse;
                }


                //is the venue open?

                if (currentDay == DayOfWeek.Monday)
                {
                    // A day marked closed wins over its times, whatever the from and to values
                    // are.
                    if (lOopHours.MonClosed)
                    {
                        lResponse.Result = false;
                        lResponse.MessageText = "Venue is closed";
                        return lResponse;
                    }

                    // The comparisons are strict, so both ends of the window count as open. With
                    // 09:00 to 17:00, 17:00 exactly is open and 17:30 returns this message. A
                    // window that passes midnight, such as 22:00 to 02:00, never passes this test,
                    // since every time is either before 22:00 or after 02:00.
                    if (CurrentTime < MondayFrom || CurrentTime > MondayTo)
                    {
                        lResponse.Result = false;
                        lResponse.MessageText = "Online ordering opens  from " + lOopHours.MonFromTime + " to " + lOopHours.MonToTime;
                        return lResponse;
                    }
                }


                // The same closed-then-window test is repeated for each remaining day, each using
                // its own closed flag and parsed times.
                if (currentDay == DayOfWeek.Tuesday)
                {
                    if (lOopHours.TueClosed)
                    {
                        lResponse.Result = false;
                        lResponse.MessageText = "Venue is closed";
                        return lResponse;
                    }
                    if (CurrentTime < TuesdayFrom || CurrentTime > TuesdayTo)
                    {
                        lResponse.Result = false;
                        lResponse.MessageText = "Online ordering opens from " + lOopHours.TueFromTime + " to " + lOopHours.TueToTime;
                        return lResponse;
                    }
                }

                // Wednesday uses the same pair of checks with the Wed columns.
                if (currentDay == DayOfWeek.Wednesday)
                {
                    if (lOopHours.WedClosed)
                    {
                        lResponse.Result = false;
                        lResponse.MessageText = "Venue is closed";
                        return lResponse;
                    }
                    if (CurrentTime < WednesdayFrom || CurrentTime > WednesdayTo)
                    {
                        lResponse.Result = false;
                        lResponse.MessageText = "Online ordering opens from " + lOopHours.WedFromTime + " to " + lOopHours.WedToTime;
                        return lResponse;
                    }
                }
                // Thursday uses the Thur columns in the same way.
                if (currentDay == DayOfWeek.Thursday)
                {
                    if (lOopHours.ThurClosed)
                    {
                        lResponse.Result = false;
                        lResponse.MessageText = "Venue is closed";
                        return lResponse;
                    }
                    if (CurrentTime < ThursdayFrom || CurrentTime > ThursdayTo)
                    {
                        lResponse.Result = false;
                        lResponse.MessageText = "Online ordering opens from " + lOopHours.ThurFromTime + " to " + lOopHours.ThurToTime;
                        return lResponse;
                    }
                }

                // Friday uses the Fri columns in the same way.
                if (currentDay == DayOfWeek.Friday)
                {
                    if (lOopHours.FriClosed)
                    {
                        lResponse.Result = false;
                        lResponse.MessageText = "Venue is closed";
                        return lResponse;
                    }
                    if (CurrentTime < FridayFrom || CurrentTime > FridayTo)
                    {
                        lResponse.Result = false;
                        lResponse.MessageText = "Online ordering opens from " + lOopHours.FriFromTime + " to " + lOopHours.FriToTime;
                        return lResponse;
                    }
                }

                // Saturday uses the Sat columns in the same way.
                if (currentDay == DayOfWeek.Saturday)
                {
                    if (lOopHours.SatClosed)
                    {
                        lResponse.Result = false;
                        lResponse.MessageText = "Venue is closed";
                        return lResponse;
                    }
                    if (CurrentTime < SaturdayFrom || CurrentTime > SaturdayTo)
                    {
                        lResponse.Result = false;
                        lResponse.MessageText = "Online ordering opens from " + lOopHours.SatFromTime + " to " + lOopHours.SatToTime;
                        return lResponse;
                    }
                }
                // Sunday uses the Sun columns in the same way.
                if (currentDay == DayOfWeek.Sunday)
                {
                    if (lOopHours.SunClosed)
                    {
                        lResponse.Result = false;
                        lResponse.MessageText = "Venue is closed";
                        return lResponse;
                    }
                    if (CurrentTime < SundayFrom || CurrentTime > SundayTo)
                    {
                        lResponse.Result = false;
                        lResponse.MessageText = "Online ordering opens from " + lOopHours.SunFromTime + " to " + lOopHours.SunToTime;
                        return lResponse;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches only errors raised inside the checks; the database reads and the time
                // parsing above run outside this block.
                Utils.WriteLog(ex, Utils.LogType.Severe);
                throw new Exception("The Online Website is offline", ex);
            }

            // Reached when every check passed, leaving the default true result and "Venue is
            // Active" message.
            return lResponse;
        }

        #endregion
    }

}
