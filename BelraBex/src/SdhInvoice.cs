/*
 * Keeps one SdInvoices row in memory and moves it to and from the database. It also holds the
 * transactions linked to that row through SxInvoiceTransaction rows and the credit notes recorded
 * against it. A caller gets an invoice from the int constructor, Load or LoadAll, or starts from
 * Initialise plus AddTransaction(s), and then calls SaveInvoice. SaveInvoice checks the
 * transaction list, inserts or updates the row, writes one link row per accepted transaction and,
 * for a new invoice, starts a background PrintToESD. PrintToESD either hands the invoice to a
 * device interface or builds a 40-column receipt text that doFiscalESD passes to an external
 * program before UpdateInvoice records the print. The static methods work on invoice IDs directly:
 * they count, total, cancel, move, credit and allocate through SQL against SdInvoices,
 * SxInvoiceTransaction and SdTransactions, with venue and device settings read from SdlCache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using static BelraBex.Enums;

namespace BelraBex
{
    /// <summary>
    /// Instances are mutable and not synchronised. A new-invoice save can start a thread that runs
    /// PrintToESD on this same instance, so fields such as mESDPrinted and the transaction comments
    /// can still change after SaveInvoice has returned to its caller.
    /// </summary>
    public class SdhInvoice
    {
        #region Invoice Properties
        /// <summary>
        /// Invoice ID
        /// </summary>
        private int mInvoiceID;
        /// <summary>
        /// Invoice ID
        /// </summary>
        public int InvoiceID
        {
            // A value of -1 (set by Initialise) or 0 (left by Load when no row matched) means
            // there is no saved row. SaveInvoice inserts in that case and takes a new ID from
            // SdlSequence. It updates when the value is positive.
            get { return mInvoiceID; }
            set { mInvoiceID = value; }
        }
        /// <summary>
        /// Reservation ID
        /// </summary>
        private int mReservationID;
        /// <summary>
        /// Reservation ID
        /// </summary>
        public int ReservationID
        {
            // When this is positive, SaveInvoice requires a contact or an account, clamps a new
            // invoice's issue date against the reservation's departure date, and
            // ReAllocateTransactions moves mismatched transactions onto this reservation.
            get { return mReservationID; }
            set { mReservationID = value; }
        }
        /// <summary>
        /// Contact ID
        /// </summary>
        private int mContactID;
        /// <summary>
        /// Contact ID
        /// </summary>
        public int ContactID
        {
            get { return mContactID; }
            set { mContactID = value; }
        }
        /// <summary>
        /// Account ID 
        /// </summary>
        private int mAccountID;
        /// <summary>
        /// When this is positive on a new save with the InspurESD device setting, the buyer fields
        /// come from GarletorAccount. saveSXTableInfo then links only transactions that carry this
        /// same account.
        /// </summary>
        public int AccountID
        {
            get { return mAccountID; }
            set { mAccountID = value; }
        }
        /// <summary>
        /// conference reservation number
        /// </summary>
        private int mConfResID;
        /// <summary>
        /// A positive value makes SaveInvoice write a second creation entry under the conference
        /// activity category, keyed by this ID.
        /// </summary>
        public int ConfResID
        {
            get { return mConfResID; }
            set { mConfResID = value; }
        }
        /// <summary>
        /// User ID 
        /// </summary>
        private int mUserID;
        /// <summary>
        /// SaveInvoice overwrites this with the active user's ID on every call, updates included. A
        /// loaded value therefore only survives until the next save.
        /// </summary>
        public int UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
        /// <summary>
        /// Venue ID 
        /// </summary>
        private int mVenueID;
        /// <summary>
        /// Initialise takes the active venue from SdlCache. Load and LoadAll then replace it with
        /// the stored value, so a loaded invoice keeps its own venue.
        /// </summary>
        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }
        /// <summary>
        /// Invoice Comments 
        /// </summary>
        private string mComments;
        /// <summary>
        /// The ESD connection check in SaveInvoice treats comments that begin with "Sale : "
        /// differently. InvoiceAllDebtors fills this with the debtor's name.
        /// </summary>
        public string Comments
        {
            get { return mComments; }
            set { mComments = value; }
        }
        /// <summary>
        /// Issue Date 
        /// </summary>
        private DateTime mIssueDate;
        /// <summary>
        /// For a new invoice, SaveInvoice replaces this with the clamped insert date. The
        /// two-argument SaveInvoice passes this value in as that requested date.
        /// </summary>
        public DateTime IssueDate
        {
            get { return mIssueDate; }
            set { mIssueDate = value; }
        }
        /// <summary>
        /// Date Created 
        /// </summary>
        private DateTime mDateCreated;
        /// <summary>
        /// SaveInvoice sets this to the current time only on insert. An update writes back whatever
        /// value the instance holds.
        /// </summary>
        public DateTime DateCreated
        {
            get { return mDateCreated; }
            set { mDateCreated = value; }
        }
        /// <summary>
        /// Is Cancelled 
        /// </summary>
        private bool mIsCancelled;
        /// <summary>
        /// Cancel Date 
        /// </summary>
        private DateTime mCancelDate;
        /// <summary>
        /// Load and LoadAll substitute the current time when the column is NULL. On a
        /// never-cancelled invoice this value therefore shows when the invoice was loaded.
        /// </summary>
        public DateTime CancelDate
        {
            get { return mCancelDate; }
            set { mCancelDate = value; }
        }
        /// <summary>
        /// VoidInvoice marks the database row cancelled without changing this field on the
        /// instance. A caller that keeps the object must reload it to see the change.
        /// </summary>
        public bool IsCancelled
        {
            get { return mIsCancelled; }
            set { mIsCancelled = value; }
        }
        /// <summary>
        /// Cancel Comments 
        /// </summary>
        private string mCancelReason;
        /// <summary>
        /// Cancel UserID 
        /// </summary>
        private int mCancelByUserID;
        /// <summary>
        /// Use Group Pax - If false then use reservation pax. 
        /// </summary>
        private bool mUseGroupPax;
        public bool UseGroupPax
        {
            get { return mUseGroupPax; }
            set { mUseGroupPax = value; }
        }

        /// ESD Properties
        /// <summary>
        /// ESD Printed
        /// </summary>
        private bool mESDPrinted;
        /// <summary>
        /// SaveInvoice starts the background print only while this is false. doFiscalESD sets it to
        /// true as soon as the external program has been started.
        /// </summary>
        public bool ESDPrinted
        {
            get { return mESDPrinted; }
            set { mESDPrinted = value; }
        }
        /// <summary>
        /// The four ESD code strings are read by Load and LoadAll and written in full by
        /// SaveInvoice. UpdateESDConfirmation sets them directly in the database once a device
        /// signs the invoice. UpdateInvoice writes back only the verification code.
        /// </summary>
        public string ESDVerificationCode { get; set; }
        public string FiscalCode { get; set; }
        public string ESDInvoiceCode { get; set; }
        public string ESDInvoiceNumber { get; set; }
        /// <summary>
        /// For a new invoice under the InspurESD device setting, SaveInvoice overwrites these five
        /// buyer fields from the account, or from the contact when there is no account.
        /// </summary>
        public string BuyerLPONumber { get; set; }
        public string BuyerTPIN { get; set; }
        public string BuyerRegName { get; set; }
        public string BuyerTaxAccName { get; set; }
        public string BuyerAddress { get; set; }
        /// <summary>
        /// Only Load reads this column. LoadAll and a fresh instance leave it at 0, and no save
        /// method writes it; UpdatePrintCount and GetPrintCount change the stored value directly.
        /// </summary>
        public int PrintCount { get; set; }
        /// ESD Properties End
        /// <summary>
        /// Invoice transactions
        /// </summary>
        private List<SdhTransaction> mTransactions;
        /// <summary>
        /// Filled by getTransactions on load and extended by AddTransaction(s). After a save,
        /// saveSXTableInfo replaces it with only the transactions it managed to link.
        /// </summary>
        public List<SdhTransaction> Transactions
        {
            get { return mTransactions; }
            set { mTransactions = value; }
        }
        /// <summary>
        /// Credit Notes for the invoice
        /// </summary>
        private List<SdhCreditNote> mCreditNotes;
        /// <summary>
        /// Holds null rather than an empty list when the invoice has no credit notes, because
        /// getCreditNotes turns an empty result into null.
        /// </summary>
        public List<SdhCreditNote> CreditNotes
        {
            get { return mCreditNotes; }
            set { mCreditNotes = value; }
        }
        /// <summary>
        /// useful for invoices from payments - pass list of allocated invoices to this list.
        /// </summary>
        private List<int> mTransIDs;
        public List<int> TransIDs
        {
            get { return mTransIDs; }
            set { mTransIDs = value; }
        }
        #endregion
        /// <summary>
        /// Invoice List to record invoices and date of invoice
        /// </summary>
        private List<Structs.InvoiceList> mInvoiceList;
        /// <summary>
        /// Filled by GetInvoiceList, which replaces the list each time it is called.
        /// </summary>
        public List<Structs.InvoiceList> Invoices
        {
            get { return mInvoiceList; }
            set { mInvoiceList = value; }
        }
        public SdhInvoice()
        {
            // Initialise reads SdlCache.ActiveVenue, so the cache must already hold an active
            // venue before any invoice is constructed this way, including inside LoadAll.
            Initialise();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pInvoiceID">Invoice ID to load</param>
        public SdhInvoice(int pInvoiceID)
        {
            // A positive ID goes straight to Load without Initialise. Fields that the row doesn't
            // supply therefore keep language defaults rather than Initialise's -1 and empty-string
            // values.
            if (pInvoiceID > 0)
                Load(pInvoiceID);
            else 
                Initialise();
        }

        /// <summary>
        /// Initialise structure
        /// </summary>
        public void Initialise()
        {
            // -1 marks every ID as unset. SaveInvoice inserts while InvoiceID is 0 or less and
            // writes the other -1 values through SQLSetIdStr.
            mInvoiceID = -1;
            mReservationID = -1;
            mContactID = -1;
            mAccountID = -1;
            mConfResID = -1;
            mUserID = -1;
            mVenueID = SdlCache.ActiveVenue.VenueID;
            mComments = "";
            // Issue, creation and cancel dates all start at the current time. A new save then
            // replaces IssueDate and DateCreated.
            mIssueDate = DateTime.Now;
            mDateCreated = DateTime.Now;
            mIsCancelled = false;
            mCancelDate = DateTime.Now;
            mCancelReason = "";
            mCancelByUserID = -1;
            // With the list null, SaveInvoice refuses to save until AddTransaction(s) has supplied
            // at least one transaction. mCreditNotes, PrintCount and the invoice list are not
            // reset here.
            mTransactions = null;
            mUseGroupPax = true;
            ESDPrinted = false;
            this.ESDVerificationCode = string.Empty;
            this.ESDInvoiceCode = string.Empty;
            this.FiscalCode = string.Empty;
            this.ESDInvoiceNumber = string.Empty;
            this.BuyerLPONumber = string.Empty;
            this.BuyerTPIN = string.Empty;
            this.BuyerRegName = string.Empty;
            this.BuyerTaxAccName = string.Empty;
            this.BuyerAddress = string.Empty;
        }

        /// <summary>
        /// Load Invoice from database
        /// </summary>
        /// <param name="pInvID">Invoice ID</param>
        /// <returns>True if success else false</returns>
        public bool Load(int pInvID)
        {
            bool result = false;

            // An ID of zero or less returns false at once, without touching any field of the
            // instance.
            if (pInvID <= 0)
                return false;

            // Reset to 0 so that, if no row matches, getTransactions(0) below clears the
            // transaction list and returns false, and no credit notes are loaded.
            mInvoiceID = 0;

            try
            {
                // The SELECT column order fixes the reader indexes 0–25 used below. A column added
                // to the query must be read at its own position, or every later index shifts.
                string sql = "SELECT TOP 1 InvoiceID,ReservationID,ContactID,AccountID,Conf_ReservationID,UserID,VenueID,"
                         + "Comments,IssueDate,DateCreated,IsCancelled,CancelDate,CancelReason,Cancel_UserID,UseGroupPax,ESD_Printed,"
                         + "ESDVerificationCode,ESDInvoiceCode,ESDInvoiceNumber,FiscalCode,BuyerLPONumber,BuyerTPIN,BuyerRegName,BuyerTaxAccName,BuyerAddress,PrintCount "
                         + "FROM SdInvoices WHERE InvoiceID=" + pInvID.ToString();

                // The empty string passed to GetDatabaseHandler is used the same way by every
                // method here. The using block disposes each handler after its query.
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);

                    using (var mReader = mDB.ExecuteReader())
                    {
                        // When no row matches, result stays false and the fields keep what they
                        // held. After the int constructor that means language defaults such as 0
                        // IDs and null strings.
                        if (mReader.Read())
                        {
                            result = true;
                            mInvoiceID = mDB.SQLGetId(mReader, 0);
                            mReservationID = mDB.SQLGetId(mReader, 1);
                            mContactID = mDB.SQLGetId(mReader, 2);
                            mAccountID = mDB.SQLGetId(mReader, 3);
                            mConfResID = mDB.SQLGetId(mReader, 4);
                            mUserID = mDB.SQLGetId(mReader, 5);
                            mVenueID = mDB.SQLGetId(mReader, 6);
                            // Comments are trimmed here, while the buyer strings below are kept
                            // exactly as stored.
                            mComments = (mReader.IsDBNull(7)) ? "" : mReader.GetString(7).Trim();
                            mIssueDate = mReader.GetDateTime(8);
                            mDateCreated = mReader.GetDateTime(9);
                            mIsCancelled = mReader.GetBoolean(10);
                            // A NULL CancelDate becomes the current time, so uncancelled invoices
                            // show their load time here.
                            mCancelDate = (mReader.IsDBNull(11)) ? DateTime.Now : mReader.GetDateTime(11);
                            mCancelReason = mDB.SQLGetString(mReader, 12);
                            mCancelByUserID = mDB.SQLGetId(mReader, 13);
                            mUseGroupPax = mReader.GetBoolean(14);
                            this.mESDPrinted = mReader.GetBoolean(15);
                            this.ESDVerificationCode = mDB.SQLGetString(mReader, 16);
                            this.ESDInvoiceCode = mDB.SQLGetString(mReader, 17);
                            this.ESDInvoiceNumber = mDB.SQLGetString(mReader, 18);
                            this.FiscalCode = mDB.SQLGetString(mReader, 19);
                            this.BuyerLPONumber = (mReader.IsDBNull(20)) ? "" : mReader.GetString(20);
                            this.BuyerTPIN = (mReader.IsDBNull(21)) ? "" : mReader.GetString(21);
                            this.BuyerRegName = (mReader.IsDBNull(22)) ? "" : mReader.GetString(22);
                            this.BuyerTaxAccName = (mReader.IsDBNull(23)) ? "" : mReader.GetString(23);
                            this.BuyerAddress = (mReader.IsDBNull(24)) ? "" : mReader.GetString(24);
                            this.PrintCount = mDB.SQLGetId(mReader, 25);
                        }
                    }
                }
                // Credit notes load only when getTransactions returns true, which it does for any
                // non-zero ID that loads without an exception.
                if (this.getTransactions(mInvoiceID))
                    this.getCreditNotes(mInvoiceID);
            }
            catch (Exception ex)
            {
                // Any failure is wrapped with the original exception as InnerException, including
                // failures while loading transactions or credit notes.
                throw new Exception("Could not load the invoices", ex);
            }

            return result;
        }

        /// <summary>
        /// Load Invoice from database
        /// </summary>
        /// <param name="pInvID">Invoice ID</param>
        /// <returns>The loaded invoice, or a new invoice if not found</returns>
        public SdhInvoice LoadInvoice1(int pInvID) 
        {
            // This is an instance method that never uses this object. A non-positive ID, or an ID
            // with no row, yields a fresh Initialise'd invoice with InvoiceID -1.
            if (pInvID <= 0)
                return new SdhInvoice();

            // Goes through LoadAll, so PrintCount is not read and stays 0 on the result, unlike
            // Load.
            List<SdhInvoice> lInvoices = LoadAll(" WHERE InvoiceID=" + pInvID.ToString());

            if (SdlCache.ListIsNullOrEmpty(lInvoices))
                return new SdhInvoice();

            // LoadAll has no ORDER BY, so this is simply the first row the database returned.
            return lInvoices[0];
        }

        /// <summary>
        /// Load Invoices from database
        /// </summary>
        /// <param name="pWhere">Where clause</param>
        /// <param name="pParms">Query parameters</param>
        /// <returns>List of invoices</returns>
        public static List<SdhInvoice> LoadAll(string pWhere, List<Structs.DBParam> pParms = null)
        {
            List<SdhInvoice> lInvoices = new List<SdhInvoice>();

            try
            {
                // pWhere is appended verbatim after the table name, so it must start with WHERE.
                // Callers pass either literal IDs or @-names whose values come through pParms.
                // WITH (NOLOCK) reads without shared locks, and PrintCount is not among the
                // columns.
                string sql = "SELECT InvoiceID,ReservationID,ContactID,AccountID,Conf_ReservationID,UserID,VenueID,"
                    + "Comments,IssueDate,DateCreated,IsCancelled,CancelDate,CancelReason,Cancel_UserID,UseGroupPax,ESD_Printed,"
                    + "ESDVerificationCode,ESDInvoiceCode,ESDInvoiceNumber,FiscalCode,BuyerLPONumber,BuyerTPIN,BuyerRegName,BuyerTaxAccName,BuyerAddress "
                    + "FROM SdInvoices WITH (NOLOCK) " + pWhere;

                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);

                    // Each DBParam is added by name, type and value in list order. A null or empty
                    // list adds nothing.
                    if (!SdlCache.ListIsNullOrEmpty(pParms))
                        foreach (Structs.DBParam mParm in pParms)
                            mDB.AddParameter(mParm.Name, mParm.DBType, mParm.Value);

                    using (var mReader = mDB.ExecuteReader())
                    {
                        while (mReader.Read())
                        {
                            // Each row starts from a new SdhInvoice. Its constructor runs
                            // Initialise and reads SdlCache.ActiveVenue before the stored values
                            // overwrite the fields.
                            SdhInvoice lInvoice = new SdhInvoice();
                            lInvoice.InvoiceID = mDB.SQLGetId(mReader, 0);
                            lInvoice.ReservationID = mDB.SQLGetId(mReader, 1);
                            lInvoice.ContactID = mDB.SQLGetId(mReader, 2);
                            lInvoice.AccountID = mDB.SQLGetId(mReader, 3);
                            lInvoice.ConfResID = mDB.SQLGetId(mReader, 4);
                            lInvoice.UserID = mDB.SQLGetId(mReader, 5);
                            lInvoice.VenueID = mDB.SQLGetId(mReader, 6);
                            lInvoice.Comments = (mReader.IsDBNull(7)) ? "" : mReader.GetString(7).Trim();
                            lInvoice.IssueDate = mReader.GetDateTime(8);
                            lInvoice.DateCreated = mReader.GetDateTime(9);
                            lInvoice.IsCancelled = mReader.GetBoolean(10);
                            // The cancel reason and user have no public property, so the private
                            // fields are assigned directly. Code in the class can do this on
                            // another instance.
                            lInvoice.mCancelDate = (mReader.IsDBNull(11)) ? DateTime.Now : mReader.GetDateTime(11);
                            lInvoice.mCancelReason = mDB.SQLGetString(mReader,12);
                            lInvoice.mCancelByUserID = mDB.SQLGetId(mReader,13);
                            lInvoice.UseGroupPax = mReader.GetBoolean(14);
                            lInvoice.ESDPrinted = mReader.GetBoolean(15);
                            lInvoice.ESDVerificationCode = mDB.SQLGetString(mReader, 16);
                            lInvoice.ESDInvoiceCode = mDB.SQLGetString(mReader, 17);
                            lInvoice.ESDInvoiceNumber = mDB.SQLGetString(mReader, 18);
                            lInvoice.FiscalCode = mDB.SQLGetString(mReader, 19);
                            lInvoice.BuyerLPONumber = (mReader.IsDBNull(20)) ? "" : mReader.GetString(20);
                            lInvoice.BuyerTPIN = (mReader.IsDBNull(21)) ? "" : mReader.GetString(21);
                            lInvoice.BuyerRegName = (mReader.IsDBNull(22)) ? "" : mReader.GetString(22);
                            lInvoice.BuyerTaxAccName = (mReader.IsDBNull(23)) ? "" : mReader.GetString(23);
                            lInvoice.BuyerAddress = (mReader.IsDBNull(24)) ? "" : mReader.GetString(24);
                            // A shallow copy is stored. Its list fields are shared references, but
                            // mTransactions and mCreditNotes are still null at this point and are
                            // filled on the copy further down.
                            lInvoices.Add((SdhInvoice)lInvoice.MemberwiseClone());
                        }
                    }
                }

                // Transactions and credit notes load per invoice after the reader has closed. Each
                // invoice returned therefore costs two more queries.
                if (!SdlCache.ListIsNullOrEmpty(lInvoices))
                    for (int i = 0; i < lInvoices.Count; i++)
                        if (lInvoices[i].getTransactions(lInvoices[i].InvoiceID))
                            lInvoices[i].getCreditNotes(lInvoices[i].InvoiceID);
            }
            catch (Exception ex)
            {
                // Wraps any failure, either from the main query or from a per-invoice load.
                throw new Exception("Could not load the invoices", ex);
            }

            return lInvoices;
        }

        /// <summary>
        /// Save Invoice data to database
        /// Fails if no transactions exist
        /// </summary>
        /// <param name="pActiveUserID">Active UserID</param>
        /// <param name="pMessage">Message describing why the save failed</param>
        /// <returns>True if success else false</returns>
        public bool SaveInvoice(int pActiveUserID, out string pMessage)
        {
            // Passes the current mIssueDate as the requested date. For a new invoice, the
            // three-argument overload still clamps it by the reservation rules.
            return SaveInvoice(pActiveUserID, mIssueDate, out pMessage);
        }

        /// <summary>
        /// Save Invoice data to database
        /// Fails if no transactions exist, 
        /// </summary>
        /// <param name="pActiveUserID">Active UserID</param>
        /// <param name="pInsertDate">Date selected on the screen</param>
        /// <param name="pMessage">Message describing why the save failed</param>
        /// <returns>True if success else false</returns>
        public bool SaveInvoice(int pActiveUserID, DateTime pInsertDate, out string pMessage)
        {
            bool success = false;
            // pMessage stays empty on success and on the exception path. Each early return sets a
            // reason meant for the user.
            pMessage = "";

            // Only reservation invoices need a contact or an account here. ContactID and AccountID
            // both at -1 or 0 fail the save.
            if (mReservationID > 0)
                // Remember ContactID=-1 as well
                if (mContactID <= 0 && mAccountID <= 0)
                {
                    pMessage = "No account exist!";
                    return false;
				}

            //don't save the invoice if there are no transactions selected...
            if (mTransactions == null)
            {
                pMessage = "No transactions exist!";
                return false;
            }
            // A null list and an empty list give the same message. Initialise leaves the list null
            // until AddTransaction(s) is called.
            if (mTransactions.Count == 0)
            {
                pMessage = "No transactions exist!";
                return false;
            }
            // if all the transactions are payments we want to return a message
            if (mTransactions.All((T) => {return T.PaymentTypeID > 0;}))
            {
                // All is true only when every transaction has a positive PaymentTypeID, for
                // example two receipts and no sale. A single charge among them lets the save
                // continue.
                pMessage = "Payments (Receipts) may not be invoiced on their own. At least one sale or expense transaction must be present !";
                return false;
            }

            /// Check ESD valid
            if (!ESDPrinted && SdlCache.Interfaces.ESDDeviceID == (int)Enums.ESiDevices.InspurESD)
            {
                // The device must be connected unless both conditions hold: Comments begins with
                // "Sale : " and every transaction has a positive PosTabID. For example, "Sale :
                // 12" with all lines linked to tabs skips IsESDConnected, but one transaction with
                // PosTabID 0 forces the check.
                if(!Comments.StartsWith("Sale : ") || mTransactions.Any((T)=>{return T.PosTabID <=0;}))
                    if (!InspurESDInterface.IsESDConnected())
                    {
                        pMessage = "ESD Device not connected !";
                        return false;
                    }
            }

            // sql is assigned in either the insert branch or the update branch below.
            string sql;
            // A single credit-note or write-off expense line rejects the whole invoice, even among
            // valid charges. Other expense types pass this loop.
            foreach (SdhTransaction lTran in mTransactions)
            {
                if (lTran.ExpenseTypeID > 0)
                {
                    if (lTran.ExpenseTypeID == (int)ExpenseTypes.CreditNote)
                    {
                        pMessage = "Credit Note Sales may not be invoiced !";
                        return false;
                    }
                    else if (lTran.ExpenseTypeID == (int)ExpenseTypes.Writeoff)
                    {
                        pMessage = "Write off may not be invoiced.\n\nPlease allocate the write off to an invoice !";
                        return false;
                    }
                }
            }

            //Sets the UserID and Venue ID for this invoice
            mUserID = pActiveUserID;
            // The user ID above is set before the try, so it stays changed on the instance even
            // when the save later fails.
            try
            {
                // Captured before the insert branch changes mInvoiceID, so the post-save steps can
                // still tell a new invoice from an update.
                int lExistingInvID = mInvoiceID;
                //If this is a NEW INVOICE save as such
                if (lExistingInvID <= 0)
                {
                    //check if account id is set, because we need to add the details.
                    if (SdlCache.Interfaces.ESDDeviceID == (int)Enums.ESiDevices.InspurESD)
                    {
                        // Account details take priority, and contact details are used only when
                        // there is no account. An existing invoice never has its buyer fields
                        // refreshed here.
                        if (AccountID > 0)
                        {
                            GarletorAccount lAcc = new GarletorAccount(AccountID);
                            this.BuyerAddress = lAcc.BuyerAddress;
                            this.BuyerLPONumber = lAcc.BuyerLPONumber;
                            this.BuyerRegName = lAcc.BuyerRegName;
                            this.BuyerTaxAccName = lAcc.BuyerTaxAccName;
                            this.BuyerTPIN = lAcc.BuyerTPIN;
						}
                        else if (ContactID > 0)
                        {
                            SdlContact mCont = new SdlContact(ContactID);
                            this.BuyerAddress = mCont.BuyerAddress;
                            this.BuyerLPONumber = mCont.BuyerLPONumber;
                            this.BuyerRegName = mCont.BuyerRegName;
                            this.BuyerTaxAccName = mCont.BuyerTaxAccName;
                            this.BuyerTPIN = mCont.BuyerTPIN;
                        }
                    }
                    /**
                     * Even if this invoice was created for a reservation to be printed as part
                     * of a group or conference then we should use the departure date of the
                     * reservation, otherwise the conference/group invoices only work one day 
                     * before departure date 
                     */
                    if (mReservationID > 0)
                    {
                        // Worked example with today the 5th: a departure on the 10th and an insert
                        // date of the 12th gives the 10th. A departure on the 3rd with the same
                        // insert date gives the 3rd, which the back-dating check then raises to
                        // the 5th.
                        DateTime lDepartDate = SdhReservation.GetDepartureDate(mReservationID);
                        if (pInsertDate.Date > lDepartDate.Date)
                            pInsertDate = lDepartDate.Date;

                        //Invoice date cannot be back dated
                        if (pInsertDate.Date < DateTime.Today.Date)
                            pInsertDate = DateTime.Today.Date;
                        
                        /**
                         * Take care of the cases when user comes from an invoice close on res_close screen
                         * and the departure date is when the system is prompting.
                         * It also can happen where a res is created backdated and they access the invoice screen
                         * directly after create to create an invoice for the reservation.
                         **/
                        if (lDepartDate.Date > DateTime.Now)
                        {
                            // A departure later than now replaces the clamped date again, so a
                            // reservation still to depart gets its departure day, the 10th in the
                            // example above. A departure today is at midnight, not later than now,
                            // so the earlier value stands.
                            pInsertDate = lDepartDate.Date;
                            ///Since it is a cancelled reservation and lDepartDate > Now, the invoice date is today.
                            if (SdhReservation.IsCancelled(mReservationID))
                                pInsertDate = DateTime.Today.Date;
                        }
                    }


                    // pInsertDate only affects new invoices. The update branch writes the existing
                    // mIssueDate unchanged.
                    mIssueDate = pInsertDate;
                    mDateCreated = DateTime.Now;
                    // The ID is drawn from the sequence before the INSERT runs. mInvoiceID keeps
                    // this value even if the INSERT affects no rows or throws.
                    mInvoiceID = SdlSequence.GetNextValue("SdInvoices");

                    // The column list must match the VALUES list position for position. The three
                    // dates go in as @-parameters added after CreateCommand, while every other
                    // value is formatted inline by the SQLSetIdStr, SQLString and SQLBoolean
                    // helpers.
                    sql = "INSERT INTO SdInvoices (InvoiceID,ReservationID,ContactID,AccountID,Conf_ReservationID,UserID,VenueID,"
                        + "Comments,IssueDate,DateCreated,IsCancelled,CancelDate,CancelReason,Cancel_UserID,UseGroupPax,ESD_Printed,"
                        + "ESDVerificationCode,ESDInvoiceCode,ESDInvoiceNumber,FiscalCode,BuyerLPONumber,BuyerTPIN,BuyerRegName,BuyerTaxAccName,BuyerAddress) "
                        + "VALUES (" + mInvoiceID.SQLSetIdStr() + "," + mReservationID.SQLSetIdStr() + "," + mContactID.SQLSetIdStr() + "," + mAccountID.SQLSetIdStr() + ","
                        + mConfResID.SQLSetIdStr() + "," + mUserID.SQLSetIdStr() + "," + mVenueID.SQLSetIdStr() + "," + mComments.SQLString(true) + ",@IssueDate,@DateCreated," + mIsCancelled.SQLBoolean()
                        + ",@CancelDate," + mCancelReason.SQLString(true) + "," + mCancelByUserID.SQLSetIdStr() + "," + mUseGroupPax.SQLBoolean()
                        + "," + mESDPrinted.SQLBoolean() + "," + ESDVerificationCode.SQLString(true) + "," + ESDInvoiceCode.SQLString(true) + "," + ESDInvoiceNumber.SQLString(true)
                        + "," + FiscalCode.SQLString(true) + "," + BuyerLPONumber.SQLString(true) + "," + BuyerTPIN.SQLString(true) + "," + BuyerRegName.SQLString(true)
                        + "," + BuyerTaxAccName.SQLString(true) + "," + BuyerAddress.SQLString(true) + ")";
                }
                else //...otherwise update the existing invoice 
                {
                    // Rewrites every column, InvoiceID included, from the instance. Loaded fields
                    // are written back as they were loaded, except UserID, which was just
                    // overwritten.
                    sql = "UPDATE SdInvoices SET InvoiceID=" + mInvoiceID.SQLSetIdStr() + ",ReservationID=" + mReservationID.SQLSetIdStr() + ",ContactID=" + mContactID.SQLSetIdStr()
                        + ",AccountID=" + mAccountID.SQLSetIdStr() + ",Conf_ReservationID=" + mConfResID.SQLSetIdStr() + ",UserID=" + mUserID.SQLSetIdStr() + ",VenueID=" + mVenueID.SQLSetIdStr()
                        + ",Comments=" + mComments.SQLString(true) + ",IssueDate=@IssueDate,DateCreated=@DateCreated,IsCancelled=" + mIsCancelled.SQLBoolean()
                        + ",CancelDate=@CancelDate,CancelReason=" + mCancelReason.SQLString(true)
                        + ",Cancel_UserID=" + mCancelByUserID.SQLSetIdStr() + ",UseGroupPax=" + mUseGroupPax.SQLBoolean() + ",ESD_Printed=" + mESDPrinted.SQLBoolean()
                        + ",ESDVerificationCode=" + ESDVerificationCode.SQLString(true) + ",ESDInvoiceCode=" + ESDInvoiceCode.SQLString(true) + ",ESDInvoiceNumber=" + ESDInvoiceNumber.SQLString(true)
                        + ",FiscalCode=" + FiscalCode.SQLString(true) + ",BuyerLPONumber=" + BuyerLPONumber.SQLString(true) + ",BuyerTPIN=" + BuyerTPIN.SQLString(true) + ",BuyerRegName=" + BuyerRegName.SQLString(true)
                        + ",BuyerTaxAccName=" + BuyerTaxAccName.SQLString(true) + ",BuyerAddress=" + BuyerAddress.SQLString(true)
                        + " WHERE InvoiceID=" + mInvoiceID.ToString();
                }
                
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);

                    // One set of three parameters serves both statements, because both refer to
                    // @IssueDate, @DateCreated and @CancelDate.
                    mDB.AddParameter("@IssueDate", DbType.DateTime, mIssueDate);
                    mDB.AddParameter("@DateCreated", DbType.DateTime, mDateCreated);
                    mDB.AddParameter("@CancelDate", DbType.DateTime, mCancelDate);
                    
                    // Success means at least one row was affected. An UPDATE for an ID that has no
                    // row returns false without an exception.
                    success = mDB.ExecuteNonQuery() > 0;
                }

                // Logging and printing run only for inserts. saveSXTableInfo below runs after any
                // successful save, so an update also inserts a fresh link row for every
                // transaction it keeps.
                if (success && lExistingInvID <= 0) {
                    
                    // Write the New Invoice Created to the Activity Log.
                    SdlActivityLog.AddActivity("User created invoice #" + this.InvoiceID, Enums.ActivityCategory.Invoice, mInvoiceID, pActiveUserID);
                    // Also write the New Invoice Created to the Conference Info
                    if(this.mConfResID > 0)
                        SdlActivityLog.AddActivity("User created invoice #" + this.InvoiceID, Enums.ActivityCategory.Conference, mConfResID, pActiveUserID);
                    /******
                     * PRINT TO ESD 
                     ******/
                    if (SdlCache.Interfaces.ESDActive && !ESDPrinted)
                    {
                        // PrintToESD runs on its own thread so the save returns without waiting
                        // for the device. The thread marks itself as background, so it won't keep
                        // the process alive, and lowers its priority while it works on this same
                        // instance.
                        Thread lT = new Thread(() =>
                        {
                            Thread.CurrentThread.IsBackground = true;
                            Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
                            this.PrintToESD(pActiveUserID);
                        });
                        lT.Start();
                    }
                }

                // update any table(s) if necessary that use invoice ID as a foriegn key
                if (success)
                    saveSXTableInfo();
            }
            catch (Exception ex)
            {
                // The error is logged before being wrapped, so it is recorded even if the caller
                // swallows the rethrown exception.
                Utils.WriteLog(ex, Utils.LogType.TODAY);
                throw new Exception("Error saving invoices", ex);
            }

            return success;
        }

        /// <summary>
        /// Update the Invoice with the ESD response.
        /// </summary>
        /// <param name="pInvoiceID"></param>
        /// <param name="pESDVerificationCode"></param>
        /// <param name="pESDInvoiceCode"></param>
        /// <param name="pESDInvoiceNumber"></param>
        /// <param name="pFiscalCode"></param>
        /// <param name="pIsCreditNote"></param>
        /// <param name="pWriteOffTranID"></param>
        /// <returns></returns>
        public static bool UpdateESDConfirmation(int pInvoiceID, string pESDVerificationCode, string pESDInvoiceCode,
            string pESDInvoiceNumber, string pFiscalCode, bool pIsCreditNote, int pWriteOffTranID)
        {
            try
            {
                string sql = string.Empty;
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // For a credit note or write-off confirmation, only the verification code is
                    // stored, on the SdTransactions rows matched by CreditNote_InvoiceID or
                    // WriteOff_InvoiceID. pWriteOffTranID acts only as a flag, and pIsCreditNote
                    // wins when both are set. Otherwise the invoice row gets all four codes and
                    // ESD_Printed true.
                    if (pIsCreditNote)
                        sql = "UPDATE SdTransactions SET ESDVerificationCode=" + pESDVerificationCode.SQLString(true) + " WHERE CreditNote_InvoiceID=" + pInvoiceID.ToString();
                    else if (pWriteOffTranID > 0)
                        sql = "UPDATE SdTransactions SET ESDVerificationCode=" + pESDVerificationCode.SQLString(true) + " WHERE WriteOff_InvoiceID=" + pInvoiceID.ToString();
                    else
                        sql = "UPDATE SdInvoices SET ESD_Printed=" + DatabaseHandler.SQLBoolean(true) + ",ESDVerificationCode=" + pESDVerificationCode.SQLString(true) + ",ESDInvoiceCode=" + pESDInvoiceCode.SQLString(true)
                            + ",ESDInvoiceNumber=" + pESDInvoiceNumber.SQLString(true) + ",FiscalCode=" + pFiscalCode.SQLString(true) + " WHERE InvoiceID=" + pInvoiceID.ToString();

                    mDB.CreateCommand(sql);
                    // True when at least one row changed. A credit-note confirmation for an
                    // invoice with no credit-note transactions returns false.
                    return mDB.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception mEx)
            {
                // Errors are logged and reported as a false result rather than thrown to the
                // caller.
                Utils.WriteLog(mEx, Utils.LogType.TODAY);
            }
            return false;
        }

        /// <summary>
        /// Get a list of all invoices with ESD_Printed set to FALSE
        /// </summary>
        /// <param name="pESDStartDate"></param>
        /// <returns></returns>
        public static List<SdhInvoice> getUnsignedESDInvoices(DateTime pESDStartDate) 
        {

            List<Structs.DBParam> lParms = new List<Structs.DBParam>() { new Structs.DBParam() { DBType = DbType.DateTime, Name = "@ESDStartDate", Value = pESDStartDate } };

            // Goes through LoadAll, so each unsigned invoice also loads its transactions and
            // credit notes. The start date is bound as @ESDStartDate.
            return LoadAll(" WHERE IssueDate>=@ESDStartDate AND ESD_Printed=" + DatabaseHandler.SQLBoolean(false),lParms);
        }

        /// <summary>
        /// Get a list of all credit notes with ESD_Printed set to FALSE
        /// </summary>
        /// <param name="pESDStartDate"></param>
        /// <returns></returns>
        public static List<SdhInvoice> getUnsignedESDCredNotes(DateTime pESDStartDate)
        {

            List<Structs.DBParam> lParms = new List<Structs.DBParam>() { new Structs.DBParam() { DBType = DbType.DateTime, Name = "@ESDStartDate", Value = pESDStartDate } };

            // Selects invoices that are already signed (ESD_Printed true with both codes present)
            // and have a credit-note transaction created since the start date that still lacks a
            // verification code. The same parameter serves both the subquery and the outer filter.
            return LoadAll(" WHERE InvoiceID IN (SELECT CreditNote_InvoiceID FROM SdTransactions WITH (NOLOCK) WHERE DateCreated>=@ESDStartDate AND (ESDVerificationCode IS NULL OR ESDVerificationCode = ''))" 
                            + " AND IssueDate>=@ESDStartDate AND ESD_Printed=" + DatabaseHandler.SQLBoolean(true)
                            + " AND ESDInvoiceCode IS NOT NULL AND ESDInvoiceNumber IS NOT NULL",lParms);
        }

        /// <summary>
        /// Get a list of all Write offs with No confirmation
        /// </summary>
        /// <param name="pESDStartDate"></param>
        /// <returns></returns>
        public static List<SdhTransaction> getUnsignedESDWriteOffs(DateTime pESDStartDate)
        {
            SdhTransaction lTran = new SdhTransaction();

            List<Structs.DBParam> lParms = new List<Structs.DBParam>() { new Structs.DBParam() { DBType = DbType.DateTime, Name = "@ESDStartDate", Value = pESDStartDate } };

            // Write-offs come back as transactions, not invoices. Each was created since the start
            // date, has no verification code yet, and points at an invoice signed since that date.
            string lWhere = " WHERE DateCreated>=@ESDStartDate AND (ESDVerificationCode IS NULL OR ESDVerificationCode = '')";
            lWhere += " AND WriteOff_InvoiceID IS NOT NULL AND WriteOff_InvoiceID IN (SELECT InvoiceID FROM SdInvoices WITH (NOLOCK) WHERE IssueDate>=@ESDStartDate AND ESD_Printed=" + DatabaseHandler.SQLBoolean(true);
            lWhere += " AND ESDInvoiceCode IS NOT NULL AND ESDInvoiceNumber IS NOT NULL)";

            return lTran.LoadTransactions(lWhere, lParms);
        }

        /// <summary>
        /// Check whether an invoice has been exported to Pastel.
        /// </summary>
        /// <param name="pInvID">Invoice ID</param>
        /// <returns>The number of transactions already exported</returns>
        public static int GetInvoiceExported(int pInvID) 
        { 
            // Counts the SdInvoices row for the ID when its export ID is NULL or non-zero. Only a
            // stored 0, or a missing row, gives 0.
            return SBase.Utils.CountRows("SdInvoices", "WHERE InvoiceID = " + pInvID.ToString() + " AND (Pastel_ExportID IS NULL OR (Pastel_ExportID IS NOT NULL AND Pastel_ExportID <> 0))");
        }

        public static int GetResOnInvoice(int pReservationID)
        {
            // Counts the reservation's non-cancelled invoices, so 0 means the reservation has
            // none.
            return SBase.Utils.CountRows("SdInvoices", " WHERE IsCancelled="+DatabaseHandler.SQLBoolean(false)+" AND ReservationID="+pReservationID.ToString());
        }

        /// <summary>
        /// Print Invoice Transactions To ESD device
        /// </summary>
        /// <param name="pActiveUserID"></param>
        /// <param name="pExpTransID"></param>
        /// <param name="pTran"></param>
        public void PrintToESD(int pActiveUserID, int pExpTransID = -1, SdhTransaction pTran = null)
        {
            try
            {
                // The device-specific branches return straight out of the try, which also skips
                // the thread abort at the end. Only the legacy text path and the exception path
                // ever reach that abort.
                SdlVenueInfo lVenue = SdlCache.ActiveVenue;
                switch (SdlCache.Interfaces.ESDDeviceID)
                {
                    case (int)Enums.ESiDevices.InspurESD:

                        // The InspurESD interface receives the whole invoice together with the
                        // optional expense transaction and the active venue.
                        InspurESDInterface.SignInvoice(this, pExpTransID, pTran, lVenue);
                        return;
                    case (int)Enums.ESiDevices.DateCSESD:
                        /*
                         * DateCS device just supports Invoices, so expense transactions
                         * are not signed here.
                         */
                        if (pExpTransID <= 0 && pTran == null)
                            DateCSESDInterface.SignInvoice(this);
                        return;
                    // This device does nothing here and returns at once.
                    case (int)Enums.ESiDevices.IT4ESD:
                        return;
                    // Any other device ID falls through to the legacy text receipt below.
                    default:
                        break;
                }
                
                /* Legacy ESD Implementation
                 * 
                 * This code Now ONLY Handles the Pastel/Legacy ESD interface.
                 * 
                 * *****************************************************************************
                 */

                string lText = centerText(lVenue.Name, false);
                // Footer totals. lChargeAmount holds product, levy and package lines; lTotalAmount
                // holds every printed line; lVatAmount comes from Tax1. lCashamount holds payments
                // and non-gratuity expenses, lChangeAmt holds cash change, and lTotalCharges holds
                // gratuity lines.
                decimal lChargeAmount = 0;
                decimal lTotalAmount = 0;
                decimal lVatAmount = 0;
                decimal lCashamount = 0;
                decimal lChangeAmt = 0;
                decimal lTotalCharges = 0;
                string lTempStr = string.Empty;
                // Uses the invoice's own transaction objects, so the description rewrite further
                // down changes them on the invoice too.
                List<SdhTransaction> lTransactions = this.mTransactions;
                // A local copy, so falling back to a transaction's invoice ID below leaves
                // mInvoiceID unchanged.
                int lInvID = this.mInvoiceID;
                /**
                 * Identification
                 */
                lTempStr = centerText("Reg# : " + lVenue.CompanyRegNumber, true);
                lText += lTempStr;
                // The label comes from the default tax's name; for a tax named VAT the line reads
                // "VAT# : " followed by the venue's VAT number.
                lTempStr = centerText(SdlCache.GetTaxInfo(SdlCache.GetDefaultTaxID()).mName + "# : " + lVenue.VATRegNo, true);
                lText += lTempStr;
                // centerText drops a "Tel : " or "Fax : " line whose value is empty. For "Tel : ",
                // LastIndexOf(" : ") is 3 and nothing follows it, so the null branch and an empty
                // number both add nothing.
                if (lVenue.TelBusiness != null)
                {
                    lTempStr = centerText("Tel : " + lVenue.TelBusiness, true);
                    lText += lTempStr;
                }
                else
                {
                    lTempStr = centerText("Tel : ", true);
                    lText += lTempStr;
                }
                if (lVenue.TelFax != null)
                {
                    lTempStr = centerText("Fax : " + lVenue.TelFax, true);
                    lText += lTempStr;
                }
                else
                {
                    lTempStr = centerText("Fax : ", true);
                    lText += lTempStr;
                }
                lTempStr = centerText("Email : " + lVenue.EmailManager, true);
                lText += lTempStr;
                lTempStr = centerText("Website : " + lVenue.WebSite, true);
                lText += lTempStr;

                // The printed date is the moment of printing, not the invoice's IssueDate.
                lText += "\nDate : " + DateTime.Now.ToString("dddd dd MMMM yyyy HH:mm:ss");

                //find the first available invoice id
                if (lInvID <= 0)
                    foreach (SdhTransaction lTran in lTransactions)
                        if (lTran.InvoiceID > 0)
                        {
                            // Without its own ID (a pro-forma print), the invoice takes its number
                            // from the first transaction that is already on an invoice.
                            lInvID = lTran.InvoiceID;
                            break;
                        }

                lText += "\n\n";
                // A positive ID prints the venue's invoice header and the invoice number.
                // Otherwise the receipt is headed Pro-Forma Invoice.
                if (lInvID > 0)
                {
                    lText += centerText(lVenue.InvoiceHeader, false);
                    lTempStr = centerText("Invoice# : " + lInvID.ToString(), true);
                    lText += lTempStr;
                }
                else
                    lText += centerText("Pro-Forma Invoice", false);

                DateTime lPosCloseDate = DateTime.MinValue;

                if (lInvID > 0)
                {
                    // Reads the tab of the first transaction, so this path needs at least one
                    // transaction. With an empty list the indexer throws, the outer catch logs it,
                    // and nothing is printed.
                    string lSql = "SELECT Closed_UserID, Closed_Date FROM SdPosTabs WHERE PosTabID = " + lTransactions[0].PosTabID;
                    DataTable lresTable = SdlCache.GetDataTable(SdlCache.GetDataSet(lSql));
                    // get the closing user
                    if (lresTable.Rows != null && lresTable.Rows.Count > 0 && lresTable.Rows[0] !=null && !string.IsNullOrEmpty(lresTable.Rows[0][0].ToString()))
                    {
                        int lCloseID = Convert.ToInt32(lresTable.Rows[0][0]);
                    }
                    // get the closing date
                    if (lresTable.Rows != null && lresTable.Rows.Count > 0 && lresTable.Rows[0] != null && !string.IsNullOrEmpty(lresTable.Rows[0][1].ToString()))
                    {
                        DateTime.TryParse(lresTable.Rows[0][1].ToString(), out lPosCloseDate);
                    }
                }

                // Column header: QTY takes 3 characters, ITEM is padded to 17, and UNIT and TOTAL
                // are right-aligned in 10 each, 40 in all. The rule below is a newline plus 40
                // dashes, because PadRight(41) counts the newline.
                lText += "\n\nQTY";
                lText += " ITEM".PadRight(17, ' ');
                lText += " UNIT".PadLeft(10, ' ');
                lText += " TOTAL".PadLeft(10, ' ');
                lText += "\n".PadRight(41, '-');

                // Holds the IDs of transactions already folded into a printed line, so none is
                // printed twice.
                List<int> lTransDone = new List<int>();
                List<SdhTransaction> lTransLines = new List<SdhTransaction>();

                /**
                 * Need to calculate change amount of the bill
                 * for display in with payments
                 */
                for (int i = 0; i < lTransactions.Count; i++)
                    if (lTransactions[i].PaymentTypeID > 0 && lTransactions[i].CashChangeAmount > 0)
                        lChangeAmt += lTransactions[i].CashChangeAmount;

                // SummariseLevyTrans fills lTransLevies, and these summary entries stand in for
                // the individual levy transactions on the receipt. lChangeAmt above sums
                // CashChangeAmount over payment lines only.
                List<SdhTransaction> lTransLevies = new List<SdhTransaction>();
                SdhPosTab.SummariseLevyTrans(lTransactions, ref lTransLevies);
                // Guards pass 1 so the levy summaries are added only once.
                bool lAddedLevies = false;
                /**
                 * Add Charges, levies, (expenses, payments), for any unmatching non other entries.
                 */
                for (int i = 0; i < 5; i++)
                    foreach (SdhTransaction lTran in lTransactions)
                    {
                        // Five passes fix the print order: 0 products other than ID 2 and
                        // packages, 1 levy summaries, 2 expenses, 3 ProductID 2, 4 payments. A
                        // transaction with none of these IDs is left off the receipt. In pass 1
                        // the first transaction adds the levies and the second one breaks out of
                        // the loop.
                        if (lAddedLevies && i == 1)
                            break;
                        switch (i)
                        {
                            // add everthing that refers to a charge
                            case 0:
                                if ((lTran.ProductID > 0 && lTran.ProductID != 2) || lTran.PackageID > 0)
                                    lTransLines.Add(lTran);
                                break;
                            // add levies, if not alredy added
                            case 1:
                                if (lAddedLevies) break;
                                foreach (SdhTransaction lTranL in lTransLevies)
                                    lTransLines.Add(lTranL);
                                lAddedLevies = true;
                                break;
                            // add expenses
                            case 2:
                                if (lTran.ExpenseTypeID > 0)
                                    lTransLines.Add(lTran);
                                break;
                            // add Gratuity
                            case 3:
                                if (lTran.ProductID == 2)
                                    lTransLines.Add(lTran);
                                break;
                            // add Payments
                            case 4:
                                if (lTran.PaymentTypeID > 0)
                                    lTransLines.Add(lTran);
                                break;
                        }
                    }
                 // sorted list, to show charges first.
                lTransactions = lTransLines;
                /**
                 * Print invoice lines
                 */
                foreach (SdhTransaction lTran in lTransactions)
                {
                    // Each transaction not yet printed gathers every line of the same ID kind and
                    // unit price. For example, two charges for ProductID 5 at 100.00 print as one
                    // line with QTY 2 and TOTAL 200.00, while a third at 120.00 prints on its own
                    // line.
                    if (!lTransDone.Contains((int)lTran.TransactionID))
                    {
                        int lQty = 0;
                        decimal lAmount = 0;
                        decimal lVatTmp = 0;

                        foreach (SdhTransaction lTran1 in lTransactions)
                        {
                            if ((lTran1.ProductID > 0 && lTran.ProductID == lTran1.ProductID && lTran.UnitPrice == lTran1.UnitPrice) ||
                            (lTran1.ExpenseTypeID > 0 && lTran.ExpenseTypeID == lTran1.ExpenseTypeID && lTran.UnitPrice == lTran1.UnitPrice) ||
                            (lTran1.PaymentTypeID > 0 && lTran.PaymentTypeID == lTran1.PaymentTypeID && lTran.UnitPrice == lTran1.UnitPrice) ||
                            (lTran1.LevyID > 0 && lTran.LevyID == lTran1.LevyID && lTran.UnitPrice == lTran1.UnitPrice))
                            {
                                lQty += lTran1.Quantity;
                                lAmount += lTran1.Amount;
                                lVatTmp += lTran1.Tax1;
                                // The outer transaction matches itself, so it is marked done in
                                // this same loop.
                                lTransDone.Add(lTran1.TransactionID);
                            }
                        }
                        // force only 3 numbers... since quantity isn't really a double...
                        if (lQty.ToString().Trim().Length > 3)
                            lText += "\n" + lQty.ToString().Trim().Substring(0,3);
                        else
                            lText += "\n" + lQty.ToString().Trim().PadRight(3, ' ');
                        // The quantity above is cut to its first three characters or padded to
                        // three; 1234 prints as 123 and 7 as 7 plus two spaces. This space then
                        // separates it from the description.
                        lText += " ";
                        /**
                         * Main expense type had to be re-written
                         */
                        if (lTran.ExpenseTypeID == (int)ExpenseTypes.RoomAssetSale)
                        {
                            /**
                             * For Main Expense, the description is replaced by the expense type name
                             */
                            lTran.Comments = SdlExpenseTypes.GetExpenseTypeName((int)ExpenseTypes.RoomAssetSale);
                        }
                        {
                            // For RoomAssetSale lines, the transaction's own Comments was just
                            // replaced, so the new text stays on the invoice. A description that
                            // starts with * and contains ( loses everything from the last (
                            // onward: "*Breakfast (2 pax)" becomes "*Breakfast ".
                            string lDescription = lTran.Comments.Trim();
                            if (lDescription.StartsWith("*"))
                                if (lDescription.Contains('('))
                                    lDescription = lDescription.Substring(0, lDescription.LastIndexOf('('));
                            // Descriptions are cut or padded to exactly 16 characters.
                            if (lDescription.Length > 16)
                                lText += lDescription.Substring(0, 16);
                            else
                                lText += lDescription.PadRight(16, ' ');
                            lText += " ";
                            // Unit price and amount are each right-aligned in 9 characters with
                            // two decimals. When pExpTransID is positive, both are multiplied by
                            // SBase.Utils.intNegOne, and so are the footer figures except VAT.
                            lText += ((pExpTransID > 0) ? lTran.UnitPrice * SBase.Utils.intNegOne : lTran.UnitPrice).ToString("0.00").PadLeft(9, ' ');
                            lText += " ";
                            lText += ((pExpTransID > 0) ? lAmount * SBase.Utils.intNegOne : lAmount).ToString("0.00").PadLeft(9, ' ');

                            // Charges take product, levy and package lines, plus any line that has
                            // none of the product, levy, expense or payment IDs.
                            if (lTran.ProductID > 0 || lTran.LevyID > 0 || lTran.PackageID > 0)
                                lChargeAmount += lAmount;
                            else if (lTran.ProductID <= 0 && lTran.LevyID <= 0 && lTran.ExpenseTypeID <= 0 && lTran.PaymentTypeID <= 0)
                                lChargeAmount += lAmount;

                            lTotalAmount += lAmount;
                            lVatAmount += lVatTmp;

                            // Payments and every expense except gratuity go into lCashamount.
                            // Gratuity products and expenses go into lTotalCharges, which prints
                            // on the Gratuity line.
                            if (lTran.PaymentTypeID > 0 || (lTran.ExpenseTypeID > 0 && lTran.ProductID != (int)ProductType.Gratuity && lTran.ExpenseTypeID != (int)ExpenseTypes.Gratuity))
                                lCashamount += lAmount;
                            if (lTran.ProductID == (int)ProductType.Gratuity || lTran.ExpenseTypeID == (int)ExpenseTypes.Gratuity) lTotalCharges += lAmount;
                        }
                    }
                }
                // Each footer label is padded to 31 characters and its value right-aligned in 9,
                // giving 40. For example, "Charges" is 7 characters plus 24 spaces.
                lText += "\nCharges" + string.Empty.PadRight(24) + ((pExpTransID > 0) ? lChargeAmount * SBase.Utils.intNegOne : lChargeAmount).ToString("0.00").PadLeft(9);
                lText += "\nVAT" + string.Empty.PadRight(28) + lVatAmount.ToString("0.00").PadLeft(9);
                lText += "\nGratuity" + string.Empty.PadRight(23) + ((pExpTransID > 0) ? lTotalCharges * SBase.Utils.intNegOne : lTotalCharges).ToString("0.00").PadLeft(9);
                // Payments are shown net of change: 250.00 received with 50.00 given back prints
                // as 200.00.
                lText += "\nPayments" + string.Empty.PadRight(23) + ((pExpTransID > 0) ? (lCashamount - lChangeAmt) * SBase.Utils.intNegOne : (lCashamount - lChangeAmt)).ToString("0.00").PadLeft(9);
                if (lChangeAmt > 0)
                    lText += "\nChange" + string.Empty.PadRight(25) + ((pExpTransID > 0) ? lChangeAmt * SBase.Utils.intNegOne : lChangeAmt).ToString("0.00").PadLeft(9);
                // The format string puts the venue's currency symbol before the number. When the
                // venue has foreign currency on, a second total follows in the alternative
                // currency.
                lText += "\nTotal (incl.)" + string.Empty.PadRight(18) + ((pExpTransID > 0) ? lTotalAmount * SBase.Utils.intNegOne : lTotalAmount).ToString(SdlCache.ActiveVenue.CurrencySymbol + "0.00").PadLeft(9);
                if (SdlCache.ActiveVenue.ActivateForeignCurrency)
                    lText += "\nTotal (incl.)" + string.Empty.PadRight(18) + SdhCurrencies.GetAltCurr((pExpTransID > 0) ? lTotalAmount * SBase.Utils.intNegOne : lTotalAmount, true).PadLeft(9);

                // doFiscalESD logs its own errors and never throws, so the activity entry below
                // says exported successfully even when the file or program step failed.
                this.doFiscalESD(lText);
                string lDesc = "Invoice #";
                lDesc += InvoiceID.ToString();
                lDesc += " (" + lTotalAmount.ToString(SdlCache.ActiveVenue.CurrencySymbol + "0.00") + ")";
                if (mReservationID > 0)
                {
                    lDesc += ", for reservation #" + mReservationID.ToString() + ",";
                }
                else if (AccountID > 0 && SdlCache.Accounts != null && SdlCache.Accounts.Count > 0)
                {
                    // The account name comes from the cached account list. When no entry matches,
                    // the description simply leaves the name out.
                    foreach (Structs.AccountsStruct lAcc in SdlCache.Accounts)
                    {
                        if (lAcc.mAccountID == AccountID)
                        {
                            lDesc += ", for account " + lAcc.mName + ",";
                            break;
                        }
                    }
                }
                lDesc += " exported successfully";
                // The entry is logged against InvoiceID, which is the instance's own ID even when
                // the receipt number came from a transaction.
                SdlActivityLog.AddActivity(lDesc, Enums.ActivityCategory.Invoice, InvoiceID, pActiveUserID);
            }
            catch (Exception mEx)
            { SBase.Utils.WriteLog(mEx, Utils.LogType.TODAY); }
            // Aborts the thread this method is running on. On the thread started by SaveInvoice,
            // this ends the print job. ThreadAbortException is caught here, and any other error
            // raised by Abort is logged.
            try { System.Threading.Thread.CurrentThread.Abort(); }
            catch (ThreadAbortException) { }
            catch (Exception mEx1) { SBase.Utils.WriteLog(mEx1, Utils.LogType.TODAY); }
        }

        /// <summary>
        /// Prints the ESD to the Pastel/CRS/ARI interface.
        /// 
        /// This function recreates the invoice output file for the
        /// fiscal interface (and all other devices who can implement the same 
        /// interface without needed any changes in their code).
        /// </summary>
        /// <param name="pStrText"></param>
        private void doFiscalESD(string pStrText)
        {
            try
            {
                // The Fiscal folder under the application's base directory holds the external
                // program, an abc subfolder, the generated inv.txt and the program's out.txt.
                string lPath = AppDomain.CurrentDomain.BaseDirectory + @"\Fiscal\";
                string lInvPath = lPath + "inv.txt";
                string fExEdgeFiscalPrinter = "txtcomlinekennew.exe";
                if (!System.IO.Directory.Exists(lPath))
                {
                    System.IO.Directory.CreateDirectory(lPath);
                }
                // If the program is missing, the method throws into its own catch and logs the
                // error. ESDPrinted then stays false, so the invoice still appears among the
                // unsigned ones.
                if (!System.IO.File.Exists(lPath + fExEdgeFiscalPrinter))
                {
                    throw new System.Exception(lPath + fExEdgeFiscalPrinter + " does not exist!");
                }
                if (!System.IO.Directory.Exists(lPath + "abc"))
                {
                    System.IO.Directory.CreateDirectory(lPath + "abc");
                }

                // Any earlier inv.txt is removed first, so the program reads only this receipt.
                if (System.IO.File.Exists(lInvPath))
                {
                    System.IO.File.Delete(lInvPath);
                }

                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(lInvPath))
                {
                    // Splitting on \n and writing each piece with WriteLine turns the receipt's
                    // line feeds into the platform's line endings.
                    foreach (string oLine in pStrText.Split('\n'))
                    {
                        sw.WriteLine(oLine);
                    }
                }

                // The program receives the input path and the name out.txt, which is resolved
                // against the working directory set below.
                string args = lInvPath + " " + "out.txt";
                System.Diagnostics.ProcessStartInfo p = new System.Diagnostics.ProcessStartInfo(lPath + fExEdgeFiscalPrinter);
                p.Arguments = args;
                p.WorkingDirectory = lPath;
                p.CreateNoWindow = true;
                p.UseShellExecute = false;
                System.Diagnostics.Process proc = System.Diagnostics.Process.Start(p);
                // Close releases the process handle without waiting for the program to finish. The
                // invoice is therefore marked printed once the program has started, whatever its
                // outcome.
                proc.Close();

                // Update the Invoice that we have done a print.
                this.mESDPrinted = true;
                // ESD_Printed is saved through UpdateInvoice, which also writes the other header
                // fields this instance holds.
                this.UpdateInvoice();

            }
            catch (Exception mEx)
            { SBase.Utils.WriteLog(mEx, Utils.LogType.TODAY); }
        }

        /// <summary>
        /// Load the number of exports done to Pastel for this particular invoice.
        /// </summary>
        /// <param name="pInvID">Invoice id</param>
        /// <returns>The number of exports done to Pastel for this invoice</returns>
        public static int GetInvoiceExportedCount(int pInvID) 
        { 
            // Counts the invoice row only when its export ID is set. A NULL export ID, or no row
            // for the ID, gives 0.
            return SBase.Utils.CountRows("SdInvoices", "WHERE Pastel_ExportID IS NOT NULL AND InvoiceID=" + pInvID.ToString()); 
        }

        /// <summary>
        /// Get amounts already Write-off on this invoice
        /// </summary>
        /// <param name="pInvID">Invoice id</param>
        /// <returns>List of previous write off amounts per tax percentage</returns>

        public static List<Structs.WriteOff> GetPrevWriteOffAmountStruct(int pInvID)
        {
            string sql;
            List<Structs.WriteOff> lReturnItems = new List<Structs.WriteOff>();

            // Reads the invoice's non-cancelled write-off transactions, one row per transaction.
            sql = "SELECT Amount,Tax1Perc FROM SdTransactions WHERE WriteOff_InvoiceID=" + pInvID.ToString() + " AND Cancel_TransactionID IS NULL";
            
            using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
            {
                mDB.CreateCommand(sql);

                using (var mReader = mDB.ExecuteReader())
                {
                    while (mReader.Read())
                    {
                        bool lUpdateItem = false;
                        decimal lAmount = Convert.ToDecimal(mDB.SQLGetDecimal(mReader, 0));
                        double lTaxPerc = Convert.ToDouble(SBase.Utils.SQLGetDouble(mReader[1]));

                        // Amounts are merged per tax percentage using exact double equality. For
                        // example, rows (10, 15), (5, 15) and (3, 0) give two entries, 15 at 15
                        // percent and 3 at 0 percent, in first-seen order.
                        if (lReturnItems != null && lReturnItems.Count > 0)
                            for (int i = 0; i < lReturnItems.Count; i++)
                            {
                                if (lReturnItems[i].TaxPerc == lTaxPerc)
                                {
                                    lUpdateItem = true;
                                    // The element is copied, updated and written back at index i.
                                    // The list then holds the new total whether WriteOff is a
                                    // struct or a class.
                                    Structs.WriteOff mItem = lReturnItems[i];
                                    mItem.Amount += lAmount;
                                    lReturnItems[i] = mItem;
                                    break;
                                }
                            }
                        if (!lUpdateItem)
                        {
                            Structs.WriteOff lItem = new Structs.WriteOff();
                            lItem.Amount = lAmount;
                            lItem.TaxPerc = lTaxPerc;
                            lReturnItems.Add(lItem);
                        }
                    }
                }
            }
            // This method has no try block, so database errors reach the caller unwrapped.
            return lReturnItems;
        }

        public static double GetPrevWriteOffAmount(int pInvID)
        {
            string sql;

            double lWriteOffAmount = 0;

            try
            {
                // Returns one row with the SUM of non-cancelled write-offs. SUM yields NULL when
                // there are none, and SQLGetDouble converts whatever the reader returns.
                sql = "SELECT SUM(Amount) FROM SdTransactions WHERE WriteOff_InvoiceID=" + pInvID.ToString() + " AND Cancel_TransactionID IS NULL";
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);
                    using (var mReader = mDB.ExecuteReader())
                    {
                        if (mReader.Read())
                        {
                            lWriteOffAmount = SBase.Utils.SQLGetDouble(mReader[0]);
                        }
                    }
                }
            }
            catch (Exception mEx)
            {
                throw new Exception("Could not get invoice ID", mEx);
            }

            return lWriteOffAmount;
        }

        /// <summary>
        /// Check if payment already fixed on this invoice and cannot be changed
        /// </summary>
        /// <param name="pTransactionID">Transaction ID.</param>
        /// <param name="pInvID">Invoice ID.</param>
        /// <returns>Number of allocations already exported to Pastel</returns>
        public static int GetPaymentAllocatedCount(int pTransactionID, int pInvID)
        {
            // Counts live, allocated links between this transaction and this invoice that have
            // already been exported. A positive result means the allocation can no longer be
            // changed.
            return SBase.Utils.CountRows("SxInvoiceTransaction", "WHERE Pastel_ExportID IS NOT NULL AND TransactionID = " + pTransactionID.ToString()
                + " AND InvoiceID = " + pInvID.ToString() + " AND IsCancelled = " + DatabaseHandler.SQLBoolean(false)
                + " AND IsAllocated = " + DatabaseHandler.SQLBoolean(true));
        }

        /// <summary>
        /// Update Sx invoice table for Invoice Date, after date is change on AR summary screen
        /// </summary>
        /// <param name="pTransactionID"></param>
        /// <param name="pInvID"></param>
        /// <param name="pNewInvDate"></param>
        /// <returns></returns>
        public static bool UpdateInvoicePayment(int pTransactionID, int pInvID, DateTime pNewInvDate)
        {
            int lAck;

            lAck = 0;

            // Only unexported, live, allocated links get the new date; exported links keep the
            // date they had.
            string sql = "UPDATE SxInvoiceTransaction SET DateCreated =@Date WHERE Pastel_ExportID IS NULL AND TransactionID = " + pTransactionID.ToString()
                + " AND InvoiceID = " + pInvID.ToString() + " AND IsCancelled = " + DatabaseHandler.SQLBoolean(false)
                + " AND IsAllocated = " + DatabaseHandler.SQLBoolean(true);

            Structs.DBParam lParam;
            List<Structs.DBParam> lParams = new List<Structs.DBParam>();
            lParam = new Structs.DBParam();
            lParam.Name = "@Date";
            lParam.DBType = DbType.DateTime;
            lParam.Value = pNewInvDate;
            
            
            lParams.Add(lParam);
            
            using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
            {
                // SetCommandTimeout is called before CreateCommand, so the timeout applies to this
                // update.
                mDB.SetCommandTimeout(0);
                mDB.CreateCommand(sql);

                foreach (Structs.DBParam lParameter in lParams)
                    mDB.AddParameter(lParameter.Name, lParameter.DBType, lParameter.Value);

                lAck= mDB.ExecuteNonQuery();
            }
            // False when no link row matched, for instance because the allocation had already been
            // exported.
            if (lAck <= 0) return false;
            return true;
        }

        /// <summary>
        /// Runs through all debtors and creates an invoice (not proforma)
        /// This Will include transactions that were not recorded prior to Month End
        /// </summary>
        /// <param name="pActiveUserID">ID of active user regquesting the screen</param>
        /// <returns></returns>
        public static bool InvoiceAllDebtors(int pActiveUserID)
        {
            List<Structs.DebtorAgeing> lDebtors = new List<Structs.DebtorAgeing>();
            // Walks every debtor in the ageing list. Debtors without a positive account ID are
            // skipped entirely.
            lDebtors = SdhDebtor.GetDebtorAgeingDebtors();
            if (lDebtors != null)
            {
                foreach (Structs.DebtorAgeing lDebtor in lDebtors)
                {
                    if (lDebtor.accountID > 0)
                    {
                        // Loads the debtor's transactions as of now.
                        SdhDebtor lDebt = new SdhDebtor(lDebtor.accountID, DateTime.Now);
                        SdhInvoice lInv = new SdhInvoice();
                        List<int> lTransIDs = new List<int>();

                        if (lDebt.DebtorTransactions != null )
                        {
                            for (int i = 0; i < lDebt.DebtorTransactions.Count; i++)
                            {
                                Structs.DebtorTrans mTran = lDebt.DebtorTransactions[i];
                                // Picks transactions that are not on an invoice and have no
                                // expense type. The header fields are set inside the loop, so they
                                // are set only when at least one transaction qualifies, and every
                                // later set writes the same values.
                                if ((mTran.mInvoiceID <= 0) && (mTran.mExpenseTypeID <= 0)) // not already on an invoice
                                {
                                    lTransIDs.Add(mTran.mTransactionID);
                                    lInv.AccountID = lDebtor.accountID;
                                    lInv.ReservationID = -1; // reservation ID not needed for account invoice
                                    lInv.ContactID = (lDebtor.contactID > 0) ? lDebtor.contactID : -1;
                                    lInv.VenueID = SdlCache.ActiveVenue.VenueID;
                                    lInv.Comments = lDebtor.debtorName;
                                }

                            }
                            // AddTransactions reloads by ID and drops any transaction that already
                            // has a live link, so the invoice can end up with fewer lines than
                            // were collected.
                            if (lTransIDs.Count > 0)
                                lInv.AddTransactions(lTransIDs);
                            if (lInv.Transactions != null && lInv.Transactions.Count > 0)
                                lInv.IssueDate = DateTime.Now;
                            
                            string strInvMsg = "";
                            // A debtor whose transaction list exists but yields no lines reaches
                            // SaveInvoice with no transactions, which fails. The method then
                            // returns false at once, and invoices saved for earlier debtors stay
                            // saved.
                            if (!lInv.SaveInvoice(pActiveUserID, out strInvMsg))
                                return false;

                            // Add this invoice to the Activity log...
                            SdlActivityLog.AddActivity("User invoiced debtor: " + lDebtor.debtorName, Enums.ActivityCategory.Invoice, lInv.InvoiceID, pActiveUserID);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Save Invoice data to database
        /// </summary>
        /// <returns>true if update successfull</returns>
        public bool UpdateInvoice()
        {
            bool success = false;

            try
            {
                // Only existing invoices are updated. An InvoiceID of 0 or less returns false
                // without touching the database.
                if (mInvoiceID > 0)
                {
                    // Writes only part of the row: reservation, contact, account, comments, issue
                    // and cancel data, UseGroupPax, ESD_Printed and the verification code. UserID,
                    // VenueID, DateCreated, the other ESD codes and the buyer fields keep their
                    // stored values.
                    string sql = "UPDATE SdInvoices SET ReservationID=" + mReservationID.SQLSetIdStr()
                                                     + ",ContactID=" + mContactID.SQLSetIdStr()
                                                     + ",AccountID=" + mAccountID.SQLSetIdStr()
                                                     + ",Comments=" + mComments.SQLString(true)
                                                     + ",IssueDate=@IssueDate,IsCancelled=" + mIsCancelled.SQLBoolean()
                                                     + ",CancelDate=@CancelDate,CancelReason=" + mCancelReason.SQLString(true)
                                                     + ",Cancel_UserID=" + mCancelByUserID.SQLSetIdStr()
                                                     + ",UseGroupPax=" + mUseGroupPax.SQLBoolean()
                                                     + ",ESD_Printed=" + mESDPrinted.SQLBoolean()
                                                     + ",ESDVerificationCode=" + ESDVerificationCode.SQLString(true)
                                                     + " WHERE InvoiceID=" + mInvoiceID.ToString();


                    using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        mDB.CreateCommand(sql);

                        mDB.AddParameter("@IssueDate", DbType.DateTime, mIssueDate);
                        mDB.AddParameter("@CancelDate", DbType.DateTime, mCancelDate);
                        // True when at least one row was updated.
                        success = mDB.ExecuteNonQuery() > 0;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error saving invoices", ex);
            }

            return success;
        }

        /// <summary>
        /// Change transaction ids on invoice
        /// </summary>
        /// <param name="pOldTranID">Old Transaction Id</param>
        /// <param name="pNewTranID">New Transaction Id</param>
        /// <returns></returns>
        public static bool ChangeInvoiceTransaction(int pOldTranID, int pNewTranID) 
        {
            bool success = false;

            try
            {
                // Both IDs must be positive, otherwise the method returns false. Every link row of
                // the old transaction, on any invoice and whether cancelled or not, is repointed
                // and stamped with the current time.
                if (pOldTranID > 0 && pNewTranID > 0)
                {
                    string sql = "UPDATE SxInvoiceTransaction SET TransactionID=" + pNewTranID.SQLSetIdStr()
                                                     + ",DateCreated=@DateCreated"
                                                     + " WHERE TransactionID=" + pOldTranID.ToString();


                    using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        mDB.CreateCommand(sql);

                        mDB.AddParameter("@DateCreated", DbType.DateTime, DateTime.Now);
                        success = mDB.ExecuteNonQuery() > 0;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error saving invoice transaction", ex);
            }

            return success;
        }


        #region Open from SQL
        /// <summary>
        /// Load Invoice Transactions
        /// </summary>
        /// <param name="pInvID">Invoice ID</param>
        /// <returns>True if success else false</returns>
        private bool getTransactions(int pInvID)
        {
            // Only 0 counts as no invoice here; any other value, negative ones included, runs the
            // query.
            if (pInvID == 0)
            {
                mTransactions = null;
                return false;
            }

            try
            {
                mTransactions = new List<SdhTransaction>();


                // Invoice lines are the links with IsAllocated false. Allocated links are read
                // separately by getAllocations.
                string whereClause = " WHERE SdTransactions.TransactionID IN (SELECT TransactionID FROM SxInvoiceTransaction WHERE InvoiceID=" + pInvID.ToString()
                                   + " AND IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ")";
                SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income);
                // Lines are ordered by reservation, then account, then product, levy, payment and
                // expense IDs descending, then effective date. PrintToESD sorts them again for
                // printing.
                string lOrder = "ORDER BY SdTransactions.ReservationID,SdTransactions.AccountID,SdTransactions.ProductID DESC,SdTransactions.LevyID DESC,SdTransactions.PaymentTypeID DESC,SdTransactions.ExpenseTypeID DESC,SdTransactions.DateEffective";
                mTransactions = lTran.LoadTransactions(whereClause, lOrder);

                // A null or empty result becomes an empty list, so from here on mTransactions is
                // never null and the method returns true.
                if (mTransactions == null || mTransactions.Count <= 0)
                    mTransactions = new List<SdhTransaction>();
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load the invoice transactions", ex);
            }

            if (mTransactions != null) return true;

            return false;
        }

        /// <summary>
        /// Get InvoiceCreditNotes
        /// </summary>
        /// <param name="pInvID">Invoice ID</param>
        /// <returns>True if success else false</returns>
        private bool getCreditNotes(int pInvID)
        {
            if (pInvID == 0)
            {
                mCreditNotes = null;
                return false;
            }

            try
            {
                mCreditNotes = new List<SdhCreditNote>();
                SdhCreditNote mCredNot = new SdhCreditNote();
                // Credit notes are looked up by InvoiceID through SdhCreditNote.
                mCreditNotes = mCredNot.loadCreditNotes("WHERE InvoiceID="+pInvID);

                // An empty result is stored as null, so callers test for null rather than for
                // count.
                if (mCreditNotes.Count <= 0)
                    mCreditNotes = null;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load the invoice credit notes", ex);
            }

            if (mCreditNotes != null) return true;

            return false;
        }

        /// <summary>
        /// Add a Transaction to the Transactions List
        /// </summary>
        /// <param name="pTranID">Transaction ID to add</param>
        /// <returns>True if success else false</returns>
        public bool AddTransaction(int pTranID)
        {
            // Refuses a transaction that SdhTransaction.IsAnyOnInvoice reports as already linked
            // to an invoice.
            if (isOnInvoice(pTranID)) return false;

            SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income);
            lTran.Load(pTranID);

            return AddTransaction(lTran);
        }

        /// <summary>
        /// Add Transaction IDs to the Invoice Transactions list
        /// </summary>
        /// <param name="pTranIDs">List of transaction IDs</param>
        /// <returns>True if success else false</returns>
        public bool AddTransactions(List<int> pTranIDs)
        {
            SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income);
            // The IDs are joined into an IN list, so [12, 15] gives IN (12, 15). Transactions with
            // any non-cancelled link are filtered out by the query. Callers pass a non-empty list;
            // InvoiceAllDebtors checks the count first.
            List<SdhTransaction> lTrans = lTran.LoadTransactions("WHERE SdTransactions.TransactionID IN (" + String.Join(", ", pTranIDs.Select(T => T.ToString()).ToArray()) + ") AND TransactionID NOT IN "
                                        + "(SELECT X.TransactionID FROM SxInvoiceTransaction X WHERE X.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")", 0, null);
            return AddTransactions(lTrans);
        }

        /// <summary>
        /// Return list of sdhtransaction from the provided list of transaction IDs
        /// </summary>
        /// <param name="pTranIDs">List of transaction IDs</param>
        /// <returns>List of sdhtransactions</returns>
        public static List<SdhTransaction> GetTransactionList(List<int> pTranIDs)
        {
            SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income);
            // Runs the same query as AddTransactions(List<int>) but returns the list without
            // touching any invoice.
            return lTran.LoadTransactions("WHERE SdTransactions.TransactionID IN (" + String.Join(", ", pTranIDs.Select(T => T.ToString()).ToArray()) + ") AND TransactionID NOT IN "
                                        + "(SELECT X.TransactionID FROM SxInvoiceTransaction X WHERE X.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")", 0, null);
        }

        /// <summary>
        /// Add a sdhtransaction to the Transactions List
        /// </summary>
        /// <param name="pTran">SdhTransaction object to add</param>
        /// <returns>True if success else false</returns>
        public bool AddTransaction(SdhTransaction pTran)
        {
            // Wraps the single transaction so that both overloads share one append routine.
            return AddTransactions(new List<SdhTransaction>() { pTran });
        }

        /// <summary>
        /// Add SdhTransactions to the Transactions List
        /// </summary>
        /// <param name="pTrans">List of SdhTransaction object to add</param>
        /// <returns>True if success else false</returns>
        public bool AddTransactions(List<SdhTransaction> pTrans)
        {

            List<SdhTransaction> lTrans = null;

            // Appends to the existing list object when there is one, so any reference held
            // elsewhere sees the new lines. There is no duplicate check, the method always returns
            // true, and AddRange throws ArgumentNullException if pTrans is null.
            if (this.mTransactions == null)
                lTrans = new List<SdhTransaction>();
            else
                lTrans = this.mTransactions;

            lTrans.AddRange(pTrans);

            this.mTransactions = lTrans;

            return true;
        }

        /// <summary>
        /// Checks if transaction is already allocated to another invoice
        /// </summary>
        /// <param name="pTranID">Transaction ID to validate</param>
        /// <returns>Returns true if transaction is in use otherwise false</returns>
        private bool isOnInvoice(int pTranID)
        {
            return isAnyOnInvoice(new List<int>() { pTranID });
        }

        /// <summary>
        /// Check if any transaction ID is allocated to an Invoice
        /// </summary>
        /// <param name="pTranIDs">List of transaction IDs to validate</param>
        /// <returns>True if any transaction in use else False</returns>
        private bool isAnyOnInvoice(List<int> pTranIDs)
        {
            return SdhTransaction.IsAnyOnInvoice(pTranIDs);
        }

        /// <summary>
        /// Checks if transaction is already cancelled
        /// </summary>
        /// <param name="pTranID">Transaction ID to validate</param>
        /// <returns>Returns true if transaction is not cancelled</returns>
        public static bool IsValidTransaction(int pTranID)
        {
            // True when no row matches the ID together with the condition from
            // SdhTransaction.CheckTransactionQuery, because the RowsExist result is inverted.
            return !SBase.Utils.RowsExist("SdTransactions", "TransactionID", " WHERE TransactionID=" + pTranID.ToString() + SdhTransaction.CheckTransactionQuery());
        }

        /// <summary>
        /// Save Link details of invoice
        /// </summary>
        private void saveSXTableInfo()
        {
            // A null list writes nothing. SaveInvoice has already rejected null and empty lists
            // before it calls this method.
            if (mTransactions == null) return;

            try
            {
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // attempt to save all the transactions against this.mInvoiceID...
                    bool lIsConfRes = ((this.ReservationID > 0) && SdhReservation.IsConferenceReservation(ReservationID));
                    // lSaveList collects only transactions whose link insert affected exactly one
                    // row, and it replaces mTransactions at the end.
                    List<SdhTransaction> lSaveList = new List<SdhTransaction>();
                    foreach (SdhTransaction lTran in mTransactions)
                    {
                        // Throws on the first unsaved transaction. Links already inserted for
                        // earlier transactions in this loop are not removed.
                        if (lTran.TransactionID <= 0)
                        {
                            throw new Exception("Error updating Invoice Link : TransactionID was -1 for invoice ID " + mInvoiceID.ToString());
                        }
                        // Credit-note and write-off transactions never get an invoice-line link.
                        if (lTran.ExpenseTypeID == (int)ExpenseTypes.CreditNote || lTran.ExpenseTypeID == (int)ExpenseTypes.Writeoff)
                            continue; // skip
                        // Outside conference reservations, a transaction for a different contact
                        // is skipped when the invoice has a contact; expense type 2 is always
                        // kept. For example, with invoice contact 7, a charge for contact 9 is not
                        // linked and drops out of the in-memory invoice.
                        if (!lIsConfRes && (lTran.ExpenseTypeID <= 0 || lTran.ExpenseTypeID != 2))
                            if (mContactID > 0 && lTran.ContactID != mContactID)
                                continue; // skip trans not linked to contact param... but not for commissions
                        // On account invoices, transactions that belong to another account are
                        // skipped.
                        if (mAccountID > 0 && lTran.AccountID != mAccountID && lTran.AccountID != mAccountID)
                            continue; // skip trans not linked to account param
                        // Save 
                        int lID = SdlSequence.GetNextValue("SxInvoiceTransaction");
                        // Each link row gets its own sequence ID and a fresh command on the shared
                        // handler, with every value passed as a parameter.
                        string lSql = "INSERT INTO SxInvoiceTransaction (LinkID,InvoiceID,TransactionID,Amount,IsPayment,IsAllocated,IsCancelled,DateCreated) "
                                    + "VALUES (@LinkID,@InvoiceID,@TransactionID,@Amount,@IsPayment,@IsAllocated,@IsCancelled,@DateCreated)";
                        mDB.CreateCommand(lSql);
                        mDB.AddParameter("@LinkID", DbType.Int32, lID);
                        mDB.AddParameter("@InvoiceID", DbType.Int32, mInvoiceID);
                        mDB.AddParameter("@TransactionID", DbType.Int32, lTran.TransactionID);
                        mDB.AddParameter("@Amount", DbType.Decimal, lTran.Amount);


                        // IsPayment is false for product and levy lines, true for payment or
                        // expense lines, and false for open balances; the first test that matches
                        // wins. A transaction that matches none of them gets no @IsPayment
                        // parameter.
                        if (lTran.ProductID > 0 || lTran.LevyID > 0)
                            mDB.AddParameter("@IsPayment", DbType.Boolean, false);
                        else if (lTran.PaymentTypeID > 0 || lTran.ExpenseTypeID > 0)
                            mDB.AddParameter("@IsPayment", DbType.Boolean, true);
                        else if (lTran.IsOpenBalance)
                            mDB.AddParameter("@IsPayment", DbType.Boolean, false);

                        // New links are invoice lines rather than allocations, and they start
                        // live.
                        mDB.AddParameter("@IsAllocated", DbType.Boolean, false);
                        mDB.AddParameter("@IsCancelled", DbType.Boolean, false);
                        mDB.AddParameter("@DateCreated", DbType.DateTime, DateTime.Now);


                        if (mDB.ExecuteNonQuery() == 1)
                            lSaveList.Add(lTran);
                    }
                    // Only save a matching list...
                    mTransactions = lSaveList;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error updating Invoice Link" + mInvoiceID.ToString(), ex);
            }
        }


        /// <summary>
        /// Links one transaction to invoice invID as a payment-type line, but only on account
        /// invoices whose transaction list is loaded. Nothing is added to mTransactions.
        /// </summary>
        private void addCommissionTranToInvoice(int invID, SdhTransaction trans)
        {
            // Only do for account invoices
            if (this.AccountID <= 0) return;
            if (mTransactions == null) return;

            try
            {
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    int lID = SdlSequence.GetNextValue("SxInvoiceTransaction");
                    string sql = "INSERT INTO SxInvoiceTransaction (LinkID,InvoiceID,TransactionID,Amount,IsPayment,IsAllocated,IsCancelled,DateCreated) "
                                + "VALUES (@LinkID,@InvoiceID,@TransactionID,@Amount,@IsPayment,@IsAllocated,@IsCancelled,@DateCreated)";
                    mDB.CreateCommand(sql);
                    mDB.AddParameter("@LinkID", DbType.Int32, lID);
                    mDB.AddParameter("@InvoiceID", DbType.Int32, invID);
                    mDB.AddParameter("@TransactionID", DbType.Int32, trans.TransactionID);
                    mDB.AddParameter("@Amount", DbType.Decimal, trans.Amount);
                    mDB.AddParameter("@IsPayment", DbType.Boolean, true);
                    mDB.AddParameter("@IsAllocated", DbType.Boolean, false);
                    mDB.AddParameter("@IsCancelled", DbType.Boolean, false);
                    mDB.AddParameter("@DateCreated", DbType.DateTime, DateTime.Now);
                    mDB.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error updating Invoice Link" + invID.ToString(), ex);
            }
        }
        #endregion

        /// <summary>
        /// Get Invoice Amount
        /// </summary>
        /// <param name="pInvID">Invoice Number</param>
        /// <param name="pIsCreditNote">Is Credit Note</param>
        /// <returns>Total Amount, Tax Amount and Tax ID</returns>
        public static Structs.InvoiceAmount GetInvoiceAmountStruct(int pInvID, bool pIsCreditNote)
        {
            // Packs GetInvoiceAmount's total, tax and tax ID into one struct, wrapping any error a
            // second time.
            Structs.InvoiceAmount pResult = new Structs.InvoiceAmount();
            try
            {
                decimal pTaxAmount;
                int pTaxID;
                decimal lTotAmount = GetInvoiceAmount(pInvID, pIsCreditNote, out pTaxAmount, out pTaxID);
                pResult.Amount = lTotAmount;
                pResult.TaxAmount = pTaxAmount;
                pResult.TaxID = pTaxID;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get Invoice Amount", ex);
            }

            return pResult;
        }

        /// <summary>
        /// Get Invoice Amount
        /// </summary>
        /// <param name="pInvID">Invoice Number</param>
        /// <param name="pIsCreditNote">Is Credit Note</param>
        /// <param name="pTaxAmount">Tax Amount out</param>
        /// <param name="pTaxID">Tax ID out</param>
        /// <returns>Total Amount</returns>
        public static decimal GetInvoiceAmount(int pInvID, bool pIsCreditNote, out decimal pTaxAmount, out int pTaxID)
         {
            string sql;
            decimal lTotAmount;

            /*
             * Returns the total amount including all the taxes on the transactions, and the tax ID applied.
             * If the transactions carry mixed tax IDs the default tax ID is returned.
             */
        
            lTotAmount = 0;
            pTaxAmount = 0;
            pTaxID = -1;

            try
            {
                // Sums amount and Tax1 over every transaction with a live link to the invoice,
                // lines and allocations alike, unless pIsCreditNote narrows the set.
                sql = "SELECT SdTransactions.Amount,SdTransactions.Tax1,SdTransactions.Tax1_TaxID FROM SdTransactions (NOLOCK) "
                    + "INNER JOIN SxInvoiceTransaction (NOLOCK) ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID "
                    + "WHERE SxInvoiceTransaction.InvoiceID=" + pInvID.ToString() + " AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false);
                // For a credit note only charge-type lines count. Payments, the listed write-off
                // and credit-note expense types, and expense type 6 are left out.
                if (pIsCreditNote)
                {
                    //-- Exclude payments, credit notes, write-offs and discounts
                    sql += " AND SdTransactions.PaymentTypeID IS NULL AND (SdTransactions.ExpenseTypeID IS NULL OR " 
                        + "(SdTransactions.ExpenseTypeID<>" + (int)ExpenseTypes.CreditNote + " AND SdTransactions.ExpenseTypeID<>" + (int)ExpenseTypes.Writeoff 
                        + " AND SdTransactions.ExpenseTypeID<>" + (int)ExpenseTypes.WriteOnCollection + " AND SdTransactions.ExpenseTypeID<>" + (int)ExpenseTypes.WriteoffAutoInv
                        + " AND SdTransactions.ExpenseTypeID<>" + (int)ExpenseTypes.WriteoffSale + " AND SdTransactions.ExpenseTypeID<>6))";
                }
                bool lFixTaxID = false;
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);
                    using (var mReader = mDB.ExecuteReader())
                    {
                        while (mReader.Read())
                        {   
                            lTotAmount += mReader.GetDecimal(0);
                            pTaxAmount += mReader.GetDecimal(1);
                            // The tax ID is the last row's ID, unless a row differs from an
                            // earlier positive ID, in which case the default tax ID is used. IDs
                            // 3, 3 give 3; 3 then 4 gives the default; a non-positive first ID
                            // then 3 gives 3, because the first is never tested.
                            if (pTaxID > 0 && pTaxID != mDB.SQLGetId(mReader, 2))
                                lFixTaxID = true;
                            pTaxID = mDB.SQLGetId(mReader, 2);
                        }
                    }
                }
                if (lFixTaxID)
                    pTaxID = SdlCache.GetDefaultTaxID();
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get Invoice Amount", ex);
            }

            return lTotAmount;
        }

        /// <summary>
        /// Compares all transactions for the ReservationID against those that are already invoiced
        /// If all transactions are not invoiced it will return false, otherwise true
        /// </summary>
        /// <param name="pResID">Reservation Id to compare</param>
        /// <returns>false if any transactions are not invoiced</returns>
        public static bool IsAllTransactionsInvoiced(int pResID)
        {
            // This overload applies no account or contact filter.
            return IsAllTransactionsInvoiced(pResID, -1, -1);
        }

        /// <summary>
        /// Compares all transactions for the ReservationID against those that are already invoiced
        /// If all transactions are not invoiced it will return false, otherwise true
        /// </summary>
        /// <param name="pResID"></param>
        /// <param name="pAccID"></param>
        /// <param name="pContactID"></param>
        /// <returns></returns>
        public static bool IsAllTransactionsInvoiced(int pResID, int pAccID, int pContactID)
        {
            bool result = false;

            // Non-positive reservation IDs return false, which callers read as not all invoiced.
            if (pResID <= 0)
                return false;

            // Counts the reservation's non-cancelled transactions that have no live invoice link,
            // leaving out expense types 2 and 6; a count of zero means all are invoiced. The
            // account and contact filters are added only when their IDs are positive.
            string lFilterOU = " WHERE SdTransactions.ReservationID=" + pResID.ToString() + " AND SdTransactions.Cancel_TransactionID IS NULL";
            if (pAccID > 0)
                lFilterOU += " AND SdTransactions.AccountID=" + pAccID.ToString();
            if (pContactID > 0)
                lFilterOU += " AND SdTransactions.ContactID=" + pContactID.ToString();

            // Ignore transactions on reservation ledger and transfered from event ledger
            lFilterOU += " AND (ExpenseTypeID IS NULL OR (ExpenseTypeID IS NOT NULL AND ((ExpenseTypeID<>2) AND (ExpenseTypeID<>6))))";
            lFilterOU += " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")";


            if (SBase.Utils.CountRows("SdTransactions", lFilterOU) <= 0)
                result = true;
            else
                result = false;

            return result;
        }

        /// <summary>
        /// Compares all conference transactions for the ConfResID against those that are already invoiced
        /// If all transactions are not invoiced it will return false, otherwise true
        /// </summary>
        /// <param name="pConfResID">Reservation Id to compare</param>
        /// <returns>false if any transactions are not invoiced</returns>
        public static bool IsAllConfTransactionsInvoiced(int pConfResID)
        {
            bool result = false;

            if (pConfResID <= 0)
                return false;

            // The same test, keyed on Conf_ReservationID and without account or contact filters.
            string lFilterOU = " WHERE SdTransactions.Conf_ReservationID="+pConfResID.ToString() + " AND SdTransactions.Cancel_TransactionID IS NULL";
            // Ignore transactions on reservation ledger and transfered from event ledger
            lFilterOU += " AND (ExpenseTypeID IS NULL OR (ExpenseTypeID IS NOT NULL AND ((ExpenseTypeID<>2) AND (ExpenseTypeID<>6))))";
            lFilterOU += " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")";

            if (SBase.Utils.CountRows("SdTransactions", lFilterOU) <= 0)
                result = true;
            else
                result = false;

            return result;
        }


        #region Pro-Forma FUnctions
        /// <summary>
        /// Returns true if ReservationID has Pro-Forma invoices
        /// </summary>
        /// <param name="pResID">Reservation ID</param>
        /// <returns>True or False</returns>
        public static bool ProFormaInvoices(int pResID)
        {
            bool lPF = false;

            // Counts the reservation's invoices flagged IsProforma in the active venue.
            string sql = "WHERE ReservationID=" + pResID.ToString() + " AND IsProforma=" + DatabaseHandler.SQLBoolean(true) + " AND VenueID="+SdlCache.ActiveVenue.VenueID.ToString();

            if (SBase.Utils.CountRows("SdInvoices", sql) > 0)
                lPF = true;
        
            return lPF;  
        }

        #endregion
 
        /// <summary>
        /// Load the list of all invoices
        /// These are listed on the remittance advice screen
        /// </summary>
        public void GetInvoiceList()
        {
            string sql;
            
            // Selects the active venue's non-cancelled invoices, in no set order.
            string whereClause = " WHERE VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() + " AND IsCancelled=" + DatabaseHandler.SQLBoolean(false);

            // The list is replaced before the query runs, so after a failure Invoices is empty or
            // only partly filled.
            mInvoiceList = new List<Structs.InvoiceList>();

            try
            {
                sql = "SELECT InvoiceID,IssueDate,Comments FROM SdInvoices"
                    + whereClause;

                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);
                    using (var mReader = mDB.ExecuteReader())
                    {
                        while (mReader.Read())
                        {
                            Structs.InvoiceList mItem = new Structs.InvoiceList();
                            mItem.mInvoiceID = mDB.SQLGetId(mReader, 0);
                            mItem.mDate = mReader.GetDateTime(1);
                            mItem.mDescription = (mReader.IsDBNull(2)) ? "" : mReader.GetString(2);
                            mInvoiceList.Add(mItem);
                        }
                    }
                }
            }
            catch (Exception mex)
            {
                // Rethrows with the same message, keeping the original exception as
                // InnerException.
                throw new Exception(mex.Message, mex);
            }
        }

        /// <summary>
        /// If the invoice is reallocated to another reservation or account then
        /// all the transaction invoice id in table necessary to change
        /// </summary>
        /// <param name="pInvoice">Invoice</param>
        /// <returns>Updated transaction list</returns>
        public static List<SdhTransaction> ReAllocateTransactions(SdhInvoice pInvoice, int pActiveUserID)
        {
            if (pInvoice.Transactions != null)
            {
                // The checks run in order on the same element, each seeing what the earlier
                // updates stored back. A reservation mismatch and a contact mismatch both go
                // through UpdateReservationID.
                for (int i = 0; i < pInvoice.Transactions.Count; i++)
                {
                    if (pInvoice.Transactions[i].ReservationID != pInvoice.ReservationID)
                    {
                        SdhTransaction lTran = pInvoice.Transactions[i];

                        // we may need to deal with setting up a transation levies, etc
                        int lContactID = (pInvoice.ContactID <= 0) ? SdhReservation.GetContactID(pInvoice.ReservationID) : pInvoice.ContactID;
                        // When the invoice has no contact, the reservation's contact is used
                        // instead.
                        lTran.UpdateReservationID(pInvoice.ReservationID,lContactID,pActiveUserID);
                        pInvoice.Transactions[i] = lTran;
                    }
                    if (pInvoice.Transactions[i].AccountID != pInvoice.AccountID)
                    {
                        SdhTransaction lTran = pInvoice.Transactions[i];

                        // Shouldnt need to add levies here, but run in case we nned to fix data
                        lTran.UpdateAccountID(pInvoice.AccountID,pActiveUserID);
                        pInvoice.Transactions[i] = lTran;
                    }
                    if (pInvoice.Transactions[i].ContactID != pInvoice.ContactID)
                    {
                        SdhTransaction lTran = pInvoice.Transactions[i];

                        // may need to deal with setting up a transation levies, etc
                        int lContactID = (pInvoice.ContactID <= 0) ? SdhReservation.GetContactID(pInvoice.ReservationID) : pInvoice.ContactID;
                        lTran.UpdateReservationID(pInvoice.ReservationID, lContactID,pActiveUserID);
                        pInvoice.Transactions[i] = lTran;
                    }
                }
            }
            // Returns the invoice's own list, changed in place, or null when it had none.
            return pInvoice.Transactions;
        }

        /// <summary>
        /// Get total payment allocated against invoice
        /// </summary>
        /// <param name="pInvoiceID">Invoice ID</param>
        /// <returns>Total Payment</returns>
        public static decimal GetInvoicePayments(int pInvoiceID)
        {
            string sql;

            decimal lPayment;

            lPayment = 0;

            try
            {
                // Sums the amounts of links flagged IsPayment whose transaction is a non-cancelled
                // payment. Expense lines flagged as payments are left out by the PaymentTypeID
                // test.
                sql = "SELECT SxInvoiceTransaction.Amount FROM SxInvoiceTransaction INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID "
                    + "WHERE InvoiceID="+pInvoiceID.ToString()+" AND IsPayment=" + DatabaseHandler.SQLBoolean(true)
                    + " AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.Cancel_TransactionID IS NULL";
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);
                    using (var mReader = mDB.ExecuteReader())
                    {
                        while (mReader.Read())
                        {
                            // NULL amounts count as 0.
                            lPayment += mReader.IsDBNull(0) ? 0 : mReader.GetDecimal(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }

            return lPayment;
        }

        /// <summary>
        /// Cancel the invoice
        /// </summary>
        /// <param name="invoiceID">Invoice ID</param>
        /// <param name="reason">Reason for Cancelling</param>
        /// <returns>True if success else false</returns>
        public bool VoidInvoice(int invoiceID, string reason, int pActiveUserID, bool pCancelPosTrans = true)
        {
            // VoidInvoice is used to Void invoices both on Conferences and Reservations
            bool success = false;

            try
            {
                // Marks the invoice cancelled with the current time and the acting user. The
                // instance's own IsCancelled field is not changed.
                string sql = "UPDATE SdInvoices SET IsCancelled=" + DatabaseHandler.SQLBoolean(true)
                                                 + ",CancelDate=@CancelDate,CancelReason=" + reason.SQLString(true)
                                                 + ",Cancel_UserID=" + pActiveUserID.SQLSetIdStr()
                                                 + " WHERE InvoiceID=" + invoiceID.ToString();

                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);

                    mDB.AddParameter("@CancelDate", DbType.DateTime, DateTime.Now);

                    // Links are cancelled only when the invoice row was found and updated.
                    if (mDB.ExecuteNonQuery() > 0)
                    {
                        sql = "UPDATE SxInvoiceTransaction SET IsCancelled=" + DatabaseHandler.SQLBoolean(true) + " WHERE InvoiceID=" + invoiceID.ToString();
                        mDB.CreateCommand(sql);

                        // success reflects the link update. An invoice with no links is cancelled
                        // in the database, yet the method returns false.
                        success = (mDB.ExecuteNonQuery() > 0) ? true : false;

                        // These tests read this instance's reservation, account and transactions,
                        // not the row for invoiceID. Transactions are cancelled only when the
                        // instance has neither reservation nor account and pCancelPosTrans is
                        // true.
                        if (pCancelPosTrans && mReservationID <= 0 && mAccountID <= 0 && mTransactions != null)
                            for (int i = 0; i < mTransactions.Count; i++)
                                mTransactions[i].CancelTransaction(reason, pActiveUserID, true);

                        // Write-offs are reversed whenever the invoice row was updated, whatever
                        // the result of the link update.
                        reverseInvoiceWriteOffs(invoiceID, pActiveUserID);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not cancel Invoice", ex);
            }

            return success;
        }

        /// <summary>
        /// Cancel all write off transactions on the invoice
        /// </summary>
        /// <param name="pInvoiceID">Invoice ID</param>
        private void reverseInvoiceWriteOffs(int pInvoiceID, int pActiveUserID)
        {
            try
            {
                // Finds the invoice's live write-off transactions. Each is loaded and cancelled
                // while the reader is still open.
                string sql = "SELECT TransactionID FROM SdTransactions WHERE ExpenseTypeID = " + (int)ExpenseTypes.Writeoff
                           + " AND Cancel_TransactionID IS NULL AND WriteOff_InvoiceID =" + pInvoiceID.ToString();
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);
                    using (var reader = mDB.ExecuteReader())
                        while (reader.Read())
                        {
                            SdhTransaction lCancelTran = new SdhTransaction();
                            if (lCancelTran.Load(mDB.SQLGetId(reader, 0)))
                                lCancelTran.CancelTransaction("Cancel Invoice", pActiveUserID, -1);
                        }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not reverse write offs on invoice", ex);
            }
        }

        /// <summary>
        /// Checks whether commission has been invoiced with the current reservation(OR function)
        /// </summary>
        /// <returns>Invoice ID or -1</returns>
        public static int CommissionInvoiced(int pOtherAccID, int pRateNameID, int pReservationID)
        {
            int lTransactionID = -1;
            
            // Returns -1 at once when commission is not deducted for this account and rate name.
            if (!SdhAccountRates.GetCommDeducted(pOtherAccID, pRateNameID)) return lTransactionID;
            try
            {
                // Finds the first invoice of the reservation with a live link to a non-cancelled
                // transaction of expense type 21, 2 or 6. lTransactionID receives that invoice's
                // ID.
                string sql = "  SELECT top 1 SdInvoices.InvoiceID FROM SdInvoices "
                    +" INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID"
                    +" WHERE SxInvoiceTransaction.TransactionID in (select TransactionID from SdTransactions where Cancel_TransactionID is null AND (ExpenseTypeID=21"
                    +" OR ExpenseTypeID=2"
                    +" OR ExpenseTypeID=6))"
                    +" AND SxInvoiceTransaction.InvoiceID in (select InvoiceID from SdInvoices where ReservationID="+pReservationID+")" 
                    +" AND SxInvoiceTransaction.IsCancelled="+DatabaseHandler.SQLBoolean(false);
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);
                    using (var mReader = mDB.ExecuteReader())
                    {
                        if (mReader.Read())
                        {
                            lTransactionID = mDB.SQLGetId(mReader,0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not check Invoice", ex);
            }

            return lTransactionID;
        }

        /// <summary>
        /// Move cancelled reservation Accounts to Debtors.
        /// ReservationID and ConferenceID which would be set to NULL on the SDInvoice, and ReservationID set to NULL on the Transaction.
        /// Since the Invoice was deal with in the previous step, no AR report would be generated for future debtors.
        /// </summary>
        /// <param name="invoiceID">Invoice ID</param>
        /// <returns>True if success else false</returns>
        public static bool MoveInvoice(int invoiceID, int pActiveUserID)
        {
            bool lAck = false;
            string sql;

            System.Data.Common.DbTransaction lDbTran = null;

            using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
            {
                try
                {
                    // we dont need to move the transactions... they're already there

                    //Update the Invoice
                    sql = "UPDATE SdInvoices SET ReservationID=" + SBase.Utils.SQLSetIdStr(-1) + ",Conf_ReservationID=" + SBase.Utils.SQLSetIdStr(-1) + " WHERE InvoiceID=" + invoiceID.ToString();
                    // Both updates run in one database transaction, so the invoice and its
                    // transactions move together or not at all.
                    lDbTran =  mDB.BeginTransaction();
                    mDB.CreateCommand(sql, lDbTran);

                    // run the statement immediately... because we may need to check results on the first
                    // statement before the rest of the sql processes
                    if (mDB.ExecuteNonQuery() > 0)
                    {

                        // Clears the reservation and the transferred-from reservation on the
                        // invoice's live linked transactions.
                        sql = "UPDATE SdTransactions SET ReservationID=NULL, TransferedFrom_ReservationID=NULL WHERE SdTransactions.TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.InvoiceID="
                            + invoiceID.ToString() + " AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")";

                        mDB.CreateCommand(sql,lDbTran);
                        lAck = (mDB.ExecuteNonQuery() > 0) ? true : false;
                    }

                    // Commit changes to table or Rollback on failures
                    if (lAck)
                    {
                        // Commit needs both updates to affect rows. An invoice with no live links
                        // rolls back and keeps its reservation.
                        if (lDbTran != null)
                            lDbTran.Commit();
                        
                        // The move is logged only after the commit.
                        SdlActivityLog.AddActivity("User moved invoice to debtors", Enums.ActivityCategory.Invoice, invoiceID, pActiveUserID);
                    }
                    else
                    {
                        if (lDbTran != null)
                            lDbTran.Rollback();
                    }

                }
                catch (Exception ex)
                {
                    // Any failure rolls back before the exception is wrapped.
                    if (lDbTran != null)
                        lDbTran.Rollback();

                    throw new Exception("Could not move Invoice", ex);
                }
            }
            return lAck;
        }

        /// <summary>
        /// Cancel reservation or conference Invoice
        /// </summary>
        /// <param name="resID">Reservation or Conference ID</param>
        public void CancelResInvoices(int resID, int pActiveUserID)
        {
            // Supplies the default reason text for the other overload.
            string lDefaultCancelMessage = "Invoice Cancelled";
            CancelResInvoices(resID, lDefaultCancelMessage, pActiveUserID);
        }

        /// <summary>
        /// Cancel reservation or conference Invoice
        /// </summary>
        /// <param name="resID">Reservation or Conference ID</param>
        public void CancelResInvoices(int resID, string pCancelReason, int pActiveUserID)
        {
            string sql;

            try
            {
                //Unallocated reservation or Conference Invoice ID
                sql = "SELECT InvoiceID FROM SdInvoices WHERE IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND ReservationID=" + resID.ToString();

                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);

                    using (var mReader = mDB.ExecuteReader())
                    {
                        while (mReader.Read())
                        {
                            // The reader stays open while each invoice is checked and voided, and
                            // those calls open their own handlers. The query selects by
                            // ReservationID only, and invoices that fail allowedToCancelResInvoice
                            // are skipped silently.
                            int lCancelInvoiceID = mDB.SQLGetId(mReader, 0);

                            if (allowedToCancelResInvoice(lCancelInvoiceID,resID,pActiveUserID))
                                VoidInvoice(lCancelInvoiceID, pCancelReason, pActiveUserID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not cancel Invoice", ex);
            }
        }

        /// <summary>
        /// Determines if checkin user may cancel this invoice
        /// </summary>
        /// <param name="pInvoiceID"></param>
        /// <param name="pResID"></param>
        /// <returns></returns>
        private bool allowedToCancelResInvoice(int pInvoiceID, int pResID, int pActiveUserID)
        {
            // Check security - do we have the right to delete the invoice?
            if (!SdhUserSecurity.UserMayExecute(pActiveUserID, (int)ResMenus.CheckInInvoice))
                return false;

            // Check ESD.  Do Not Allow Invoices Cancelled if Fiscal enabled
            if (SdlCache.Interfaces.ESDActive)
                 return false;

            // Check venue setting for invoice cancellation
            if (!SdlCache.ActiveVenue.AllowInvoiceCancel)
                return false;
	
            // we cannot allow cancellation if the reservation status is past CheckedIn
	        if (SdhReservation.GetReservationStatusID(pResID) > (int)Enums.ReservationStatusConsts.InHouse)
                return false;

            // The cheap settings checks come first; only after them is the full invoice loaded
            // with its transactions and credit notes. The later checks reject cancelled invoices,
            // live credit notes, allocations on finalised month ends and exported invoices.
            SdhInvoice lInv = new SdhInvoice(pInvoiceID);
            // Check if Invoice is already cancelled
            if (lInv.IsCancelled)
                return false;

            //Check for credit notes linked to this invoice 
            if (SBase.Utils.CountRows("SdTransactions","WHERE Cancel_TransactionID IS NULL AND CreditNote_InvoiceID = "+lInv.InvoiceID.ToString()) > 0)
                return false;

            //Check for open allocations for the invoice
            if (!AllowCancel(lInv.InvoiceID))
               return false;

            //Check for pastel export
            if(SBase.Utils.CountRows("SdInvoices", "WHERE Pastel_ExportID IS NOT NULL AND InvoiceID=" + lInv.InvoiceID.ToString()) > 0)
                return false;
                   
            return true;
        }

        /// <summary>
        /// Cancel reservation account or contact Invoices
        /// </summary>
        /// <param name="pResID">Reservation ID</param>
        public void cancelAccountInvoices(int pResID, int pAccountID, int pContactID, int pActiveUserID)
        {
            string pCancelReason = "Invoice Cancelled";
            cancelAccountInvoices(pResID, pAccountID, pContactID, pCancelReason, pActiveUserID);
        }

        /// <summary>
        /// Cancel reservation account or contact Invoices
        /// </summary>
        /// <param name="pResID">Reservation ID</param>
        public void cancelAccountInvoices(int pResID, int pAccountID, int pContactID, string pCancelReason, int pActiveUserID)
        {
            string sql;

            try
            {
                //Unallocated reservation or Conference Invoice ID
                sql = "SELECT InvoiceID FROM SdInvoices WHERE IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND ReservationID=" + pResID.ToString();
                // The account filter wins over the contact filter; with neither, every live
                // invoice of the reservation is voided. Unlike CancelResInvoices, no permission,
                // ESD or export checks run here.
                if (pAccountID > 0)
                    sql += " AND AccountID=" + pAccountID.ToString();
                else if (pContactID > 0)
                    sql += " AND ContactID=" + pContactID.ToString();


                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);

                    using (var mReader = mDB.ExecuteReader())
                    {
                        while (mReader.Read())
                        {
                            int lCancelInvoiceID = mDB.SQLGetId(mReader, 0);
                            VoidInvoice(lCancelInvoiceID, pCancelReason, pActiveUserID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not cancel Invoice", ex);
            }
        }

        /// <summary>
        /// Load the Invoice ID of a transaction
        /// </summary>
        /// <param name="tranID">Transaction ID</param>
        /// <returns>Invoice ID or -1</returns>
        public static int GetTranInvoiceID(int tranID)
        {
            string sql;
            object temp;
            int lInvoiceID = -1;

            try
            {
                sql = "SELECT InvoiceID FROM SxInvoiceTransaction WHERE TransactionID=" + tranID + " AND IsCancelled=" + DatabaseHandler.SQLBoolean(false);

                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);

                    // ExecuteScalar yields the first column of the first row, so with several live
                    // links only one invoice ID comes back. The unboxing cast requires the column
                    // to be an int.
                    temp = mDB.ExecuteScalar();

                    if (temp != DBNull.Value && temp != null)
                        lInvoiceID = (int)temp;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not cancel Invoice", ex);
            }

            return lInvoiceID;
        }

        /// <summary>
        /// Get Invoice Total from invoice you have
        /// </summary>
        /// <param name="invoiceID">Invoice ID</param>
        /// <returns></returns>
        public static decimal InvoiceTotal(int invoiceID)
        {
            string sql;
            object temp;

            decimal ltotal = 0;

            try
            {
                // Sums every link row of the invoice with no filter on IsCancelled or IsAllocated.
                // With no rows the SUM is NULL and the total stays 0.
                sql = "SELECT SUM(Amount) FROM SxInvoiceTransaction WHERE InvoiceID=" + invoiceID.ToString();

                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);
                    temp = mDB.ExecuteScalar();
                    if (temp != DBNull.Value && temp != null)
                        ltotal = Convert.ToDecimal(temp);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not cancel Invoice", ex);
            }

            return ltotal;
        }

        /// <summary>
        /// Check if guest has Invoices on reservation
        /// </summary>
        /// <param name="pResID">Reservation ID</param>
        /// <returns>Number of invoices</returns>
        public static int CountGuestInvoicesOnReservation(int pResID)
        {
            return countInvoicesOnReservation(pResID, false);
        }

        /// <summary>
        /// Check if Account has Invoices on reservation
        /// </summary>
        /// <param name="pResID">Reservation ID</param>
        /// <returns>Number of invoices</returns>
        public static int CountAccountInvoicesOnReservation(int pResID)
        {
            return countInvoicesOnReservation(pResID, true);
        }

        /// <summary>
        /// Count the non cancelled account or guest invoices on a reservation
        /// </summary>
        /// <param name="pResID">Reservation ID</param>
        /// <param name="pOnAccount">If counting Account invoices</param>
        /// <returns>Number of invoices</returns>
        private static int countInvoicesOnReservation(int pResID, bool pOnAccount)
        {
            string lWhere = string.Empty;

            // Account invoices are counted by AccountID being set and guest invoices by ContactID
            // being set, so an invoice with both counts in each. GetInvoiceIDOnReservation tells
            // guest invoices apart by AccountID IS NULL instead.
            if (pOnAccount)
                lWhere = " WHERE IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND ReservationID=" + pResID.ToString() + " AND AccountID IS NOT NULL";
            else
                lWhere = " WHERE IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND ReservationID=" + pResID.ToString() + " AND ContactID IS NOT NULL";

            return SBase.Utils.CountRows("SdInvoices", lWhere);
        }

        /// <summary>
        /// Get the Reservation InvoiceID for Conference
        /// </summary>
        /// <returns>Returns the invoice id or -1</returns>
        public static int GetInvoiceIDOnConference(int pConfResID)
        {
            string sql;
            int lInvoiceID = -1;
            
            try
            {
                // When several live invoices match, the first row returned is used; there is no
                // ORDER BY.
                sql = "SELECT InvoiceID FROM SdInvoices WHERE IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND Conf_ReservationID=" + pConfResID.ToString();
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);

                    using (var mReader = mDB.ExecuteReader())
                    {
                        if (mReader.Read())
                            lInvoiceID = mDB.SQLGetId(mReader, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get invoice ID", ex);
            }

            return lInvoiceID;
        }


        /// <summary>
        /// Get the Reservation InvoiceID for Guests and Account seperately
        /// </summary>
        /// <param name="pResID">Reservation ID</param>
        /// <param name="pOnAccount">If looking for Account invoice id</param>
        /// <returns>Returns the invoice id or -1</returns>
        public static int GetInvoiceIDOnReservation(int pResID, bool pOnAccount)
        {
            string sql;
            int lInvoiceID = -1;
            
            try
            {
                sql = "SELECT InvoiceID FROM SdInvoices";
                // Account and guest invoices are told apart only by whether AccountID is set.
                if (pOnAccount)
                    sql += " WHERE IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND ReservationID=" + pResID.ToString() + " AND AccountID IS NOT NULL";
                else
                    sql += " WHERE IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND ReservationID=" + pResID.ToString() + " AND AccountID IS NULL";

                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);
                    
                    using (var mReader = mDB.ExecuteReader())
                    {
                        if (mReader.Read())
                            lInvoiceID = mDB.SQLGetId(mReader, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get invoice ID", ex);
            }

            return lInvoiceID;
        }

        /// <summary>
        /// Check if assigned reservation transactions has any invoices - guest or account
        /// </summary>
        /// <param name="pReservationID">Reservation ID</param>
        /// <param name="pGroupReservationFolio">Group Reservation Folio</param>
        /// <param name="pConfResID">Conference Reservation ID</param>
        /// <returns>True or False</returns>
        public static bool IsResTransInvoiced(int pReservationID, int pGroupReservationFolio, int pConfResID)
        {
            return IsResTransInvoiced(pReservationID, pGroupReservationFolio, pConfResID, DateTime.MinValue, DateTime.MinValue);
        }

        /// <summary>
        /// Check is there are any invoices assigned to reservation transactions - guest or account
        /// </summary>
        /// <param name="pReservationID">Reservation ID</param>
        /// <param name="pGroupReservationFolio">Group Reservation Folio</param>
        /// <param name="pConfResID">Conference Reservation ID</param>
        /// <param name="pDateArrival">Reservation Arrival Date</param>
        /// <param name="pDateDeparture">Reservation Departure Date</param>
        /// <returns>True or False</returns>
        public static bool IsResTransInvoiced(int pReservationID, int pGroupReservationFolio, int pConfResID, DateTime pDateArrival, DateTime pDateDeparture)
        {
            List<SdhTransaction> lTransactions = null;
            SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income);
            // Conference reservations and single reservations load by reservation ID. A positive
            // group folio loads the whole group's transactions instead.
            if (pConfResID > 0)
            {
                lTransactions = SdhTransaction.GetResGroupTrans(pReservationID, false);
            }
            else if (pGroupReservationFolio > 0)
            {
                lTransactions = SdhTransaction.GetResGroupTrans(pGroupReservationFolio, true);
            }
            else 
                lTransactions = SdhTransaction.GetResGroupTrans(pReservationID, false);

            if (lTransactions != null)
            {
                //Incase more than one transaction exists with the same reservationID
                for (int i = 0; i < lTransactions.Count; i++)
                {
                    //handle non Accommodation products by comparing with OriginalReservationID since 
                    //their ReservationID is not the same as their OriginalReservationID.
                    //Products and expenses can have a different reservation ID as accommodation.
                    if (lTransactions[i].ReservationID == pReservationID
                        || (!SdhProducts.IsNonAccommodation(lTransactions[i].ProductID)
                            && lTransactions[i].OriginalReservationID == pReservationID))
                    {
                        // A transaction counts when its reservation matches, or when its original
                        // reservation matches and SdhProducts.IsNonAccommodation is false for its
                        // product.
                        if (SdhTransaction.IsInvoiced(lTransactions[i].TransactionID))
                        {
                            // Without both dates, any invoiced match returns true. With both, only
                            // effective dates from arrival up to but not including departure
                            // count, so arrival on the 1st and departure on the 4th cover the 1st
                            // to the 3rd.
                            if (pDateArrival == DateTime.MinValue || pDateDeparture == DateTime.MinValue)
                            {
                                return true;
                            }
                            else if (pDateArrival <= lTransactions[i].DateEffective
                                && pDateDeparture > lTransactions[i].DateEffective)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Create Credit Notes on Invoice
        /// </summary>
        /// <param name="pInvID">Invoice ID</param>
        /// <returns>True or False</returns>
        public static Structs.ResponseStruct CreateCreditNoteOnInvoice(int pInvID, int pActiveUserID)
        {
            Structs.ResponseStruct lResponse;
            try
            {
                SdhInvoice lInv;
                SdhTransaction lCreditNote;
                decimal lSaleAmount, lTaxAmount;
                int lTaxID;

                lResponse = new Structs.ResponseStruct()
                {
                    ID = pInvID,
                    Result = true,
                    MessageText = string.Empty,
                    CaptionText = string.Empty
                };

                //Get the invoice
                lInv = new SdhInvoice(pInvID);

                //Create credit note sale
                lCreditNote = new SdhTransaction(Enums.TransactionTypes.Expense);

                // Get the Invoice Amount
                lSaleAmount = 0;
                // The amount leaves out payments, write-offs and credit notes. The credit note
                // carries that amount and its tax multiplied by SBase.Utils.intNegOne, with the
                // tax ID the lines share or the default one.
                lSaleAmount = SdhInvoice.GetInvoiceAmount(lInv.InvoiceID, true, out lTaxAmount, out lTaxID);

                //Credit note Details
                lCreditNote.VenueID = lInv.VenueID;

                lCreditNote.ExpenseTypeID = (int)ExpenseTypes.CreditNote;
                lCreditNote.Comments = "Credit Note (" + lInv.InvoiceID.ToString() + ")";
                lCreditNote.Amount = lSaleAmount * SBase.Utils.intNegOne;
                lCreditNote.Tax1 = lTaxAmount * SBase.Utils.intNegOne;
                lCreditNote.Tax1ID = lTaxID;

                lCreditNote.UserID = pActiveUserID;



                lCreditNote.AccountID = lInv.AccountID;
                lCreditNote.DateEffective = lCreditNote.DateCreated = DateTime.Now;

                //set up the credit note link to the invoice
                lCreditNote.CreditNote_InvoiceID = lInv.InvoiceID;
                lCreditNote.ReservationID = lInv.ReservationID;
                // An account credit note stays on the account. Otherwise the conference and
                // contact are copied from the invoice.
                if (lCreditNote.AccountID <= 0)
                {
                    /**
                     * Credit notes should not be created on events, but conference IDs are still passed in
                     */
                    lCreditNote.ConfResID = lInv.ConfResID;
                    //We got to use sdTrans.ContactID for reservation, because for events and account is not working.
                    lCreditNote.ContactID = lInv.ContactID;
                };


                //Save Credit Note.  CreditNote InvoiceID is set as well.
                if (!SdhTransaction.SaveReservationTransaction(ref  lCreditNote, pActiveUserID))
                {
                    // Nothing else has been written when this save fails, so the method can return
                    // without cleanup.
                    lResponse.MessageText = "Error generating the Credit Note !";
                    lResponse.Result = false;
                    return lResponse;

                }

                //Credit Note Sales allocated to Invoice ( Reverse Receipt + Credit Note Allocated to Invoice together)
                if (!SdhAccReceivable.SavePaymentAllocation(lCreditNote.TransactionID, lInv.InvoiceID, lCreditNote.Amount, DateTime.Now))
                {
                    // The credit note is already saved when this allocation fails, and it is not
                    // removed.
                    lResponse.Result = false;
                    lResponse.MessageText = "Could not allocate payment !";
                    return lResponse;
                }

                lResponse.Result = true;
                lResponse.MessageText = "The Credit Note was successfully processed !";
                lResponse.CaptionText = "Success";

                // Result is always true at this point, so the activity is always logged.
                if (lResponse.Result)
                    SdlActivityLog.AddActivity("User generated Write Off", Enums.ActivityCategory.Invoice, lInv.InvoiceID, pActiveUserID);
            }
            catch (Exception ex)
            {
                throw new Exception("Could not generate Credit Note\n" + ex.Message, ex);
            }

            return lResponse;


        }

        /// <summary>
        /// Remove all allocations from the invoice.
        /// </summary>
        /// <param name="pInvoiceID">Invoice ID</param>
        /// <returns>True or False</returns>
        public static Structs.ResponseStruct RemoveAllocationOnInvoice(int pInvoiceID)
        {
            try
            {
                Structs.ResponseStruct lResponse = new Structs.ResponseStruct()
                {
                    ID = pInvoiceID,
                    Result = true,
                    MessageText = string.Empty,
                    CaptionText = string.Empty
                };

                /**
                 * Check if there are any monthends closed since this invoice, otherwise the 
                 * remove must say no as a remove will cause A/R adjustments.
                 */
                if (SBase.Utils.CountRows("SxInvoiceTransaction"," WHERE InvoiceID=" + pInvoiceID.ToString() + " AND IsCancelled=" + DatabaseHandler.SQLBoolean(false)
                + " AND IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " AND Pastel_ExportID > 0") > 0)
                {
                    // The removal is refused when any live allocation of the invoice has a
                    // positive export ID.
                    lResponse.MessageText = "The allocations for these invoices have already been closed for export and cannot be removed";
                    lResponse.Result = false;
                    return lResponse;
                }

                /**
                 * Set all allocations to CANCELLED
                 */

                DataTable tb = SdlCache.GetDataTable(SdlCache.GetDataSet(
                               "UPDATE SxInvoiceTransaction SET IsCancelled=" + DatabaseHandler.SQLBoolean(true) + " WHERE InvoiceID=" + pInvoiceID.ToString() 
                                        + " AND IsAllocated=" + DatabaseHandler.SQLBoolean(true)
                                        + " AND TransactionID IN (SELECT TransactionID FROM SdTransactions WHERE ExpenseTypeID IS NULL OR ExpenseTypeID NOT IN (" 
                                        + (int)ExpenseTypes.Writeoff + "," + (int)ExpenseTypes.CreditNote 
                                        + ")) SELECT @@ROWCOUNT"));

                // The UPDATE goes through GetDataSet with a trailing SELECT @@ROWCOUNT, which
                // returns the number of links cancelled as a one-cell table. Write-off and
                // credit-note allocations stay live. For example, three allocations of which one
                // is a credit note cancel two and report success.
                if (tb != null && tb.Rows != null && tb.Rows.Count > 0 && tb.Rows[0] != null && tb.Rows[0].ItemArray != null && tb.Rows[0].ItemArray.Length > 0 && Convert.ToInt32(tb.Rows[0].ItemArray[0])>0) 
                    // some rows updated currently
                    { lResponse.MessageText = "All allocations have been removed from invoice #" + pInvoiceID.ToString()+"."; lResponse.Result = true; }
                else 
                    // no rows updated
                    { lResponse.MessageText = "No allocations have been removed from invoice #" + pInvoiceID.ToString() + "."; lResponse.Result = false; return lResponse; }

                return lResponse;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not generate Credit Note\n" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Load a list of Invoice tranasctions and allocations details.
        /// </summary>
        /// <param name="pInvoice">SdhInvoice object</param>
        /// <returns>List of transaction or allocation details</returns>
        public static List<Structs.AllocInvoiceTransDetail> LoadTransInvoicesView(SdhInvoice pInvoice, bool pCheckShowAllocations)
        {
            List<Structs.AllocInvoiceTransDetail> mList = new List<Structs.AllocInvoiceTransDetail>();

            try
            {
                /**
                 * If the allocations are being shown on the transactions screen, then we dont want to show transactions
                 * but rather allocations. so these are the re-assigned from the invoice table to a new list.
                 */
                if (pInvoice.Transactions != null)
                {
                    /** if we are seperating transactions and allocations, then this function needs to get a lits of all allocations
                     * for a particular invoice and view them to the user.
                     **/
                    if (pCheckShowAllocations)
                    {
                        // Both modes need pInvoice.Transactions to be non-null, including this
                        // mode, which lists allocations read from the database. Each allocation
                        // loads its transaction and, for account transactions, the account name,
                        // so every row costs two lookups.
                        List<Structs.AllocDetail> mAllocs = getAllocations(pInvoice.InvoiceID);
                        foreach (Structs.AllocDetail lAlloc in mAllocs)
                        {
                            SdhTransaction mtran = new SdhTransaction();
                            mtran.Load(lAlloc.TransactionID);
                            Structs.AllocInvoiceTransDetail mAccItem = new Structs.AllocInvoiceTransDetail();
                            mAccItem.DateCreated = Convert.ToDateTime(lAlloc.DateCreated).ToString("dd MMMM yy");
                            mAccItem.Description = mtran.Comments;
                            mAccItem.ReservationID = mtran.ReservationID.ToString();
                            mAccItem.TransactionID = mtran.TransactionID;
                            mAccItem.accountID = (mtran.AccountID > 0) ? GarletorAccount.GetName(mtran.AccountID) : "Guest";
                            mAccItem.Amount = lAlloc.Amount;
                            mAccItem.InvoiceID = mtran.InvoiceID;
                            // A row is flagged as a payment, else as an expense, else as a charge.
                            if (mtran.PaymentTypeID > 0)
                                mAccItem.Payment = true;
                            else if (mtran.ExpenseTypeID > 0)
                                mAccItem.Expense = true;
                            else
                                mAccItem.Charge = true;
                            mList.Add(mAccItem);
                        }
                    }
                    else
                    {
                        // In invoice-line mode there is one entry per loaded transaction, dated by
                        // its effective date rather than the link date.
                        foreach (SdhTransaction lTran in pInvoice.Transactions)
                        {
                            Structs.AllocInvoiceTransDetail mAccItem = new Structs.AllocInvoiceTransDetail();
                            mAccItem.DateCreated = Convert.ToDateTime(lTran.DateEffective).ToString("dd MMMM yy");
                            mAccItem.Description = lTran.Comments;
                            mAccItem.ReservationID = lTran.ReservationID.ToString();
                            mAccItem.TransactionID = lTran.TransactionID;
                            mAccItem.accountID = (lTran.AccountID > 0) ? GarletorAccount.GetName(lTran.AccountID) : "Guest";
                            mAccItem.Amount = lTran.Amount;
                            mAccItem.InvoiceID = lTran.InvoiceID;
                            if (lTran.PaymentTypeID > 0)
                                mAccItem.Payment = true;
                            else if (lTran.ExpenseTypeID > 0)
                                mAccItem.Expense = true;
                            else
                                mAccItem.Charge = true;
                            mList.Add(mAccItem);
                        }
                    }
                }


            }

            catch (Exception)
            {
                // Rethrows unchanged, keeping the original stack trace.
                throw;
            }
            return mList;

        }

        /// <summary>
        /// Load invoice allocations to a specific transaction.
        /// </summary>
        /// <param name="pinvoiceID">Invoice ID</param>
        /// <returns>List of allocations</returns>
        public static List<Structs.AllocDetail> getAllocations(int pinvoiceID)
        {
            List<Structs.AllocDetail> mList = new List<Structs.AllocDetail>();

            try
            {
                // Reads live allocated links. The transaction's comments (empty when NULL) and
                // expense type come from correlated subqueries.
                string sql = "SELECT TransactionID, Amount, DateCreated, (SELECT ISNULL(Comments,'') FROM SdTransactions (NOLOCK) WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID), (SELECT ExpenseTypeID FROM SdTransactions (NOLOCK) WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID) FROM SxInvoiceTransaction with(NoLock) where InvoiceID ="
                          + pinvoiceID.ToString() + " AND IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND IsAllocated =" + DatabaseHandler.SQLBoolean(true);
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);

                    using (var mReader = mDB.ExecuteReader())
                    {
                        while (mReader.Read())
                        {
                            Structs.AllocDetail lAlloc = new Structs.AllocDetail()
                            {
                                TransactionID = mDB.SQLGetId(mReader, 0),
                                Amount = mDB.SQLGetDecimal(mReader, 1),
                                DateCreated = mDB.SQLGetDateTime(mReader, 2),
                                Description = mDB.SQLGetString(mReader, 3),
                                ExpenseTypeID = mDB.SQLGetId(mReader, 4)
                            };
                            mList.Add(lAlloc);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not find Allocations" + ex.Message, ex);
            }
            return mList;
        }

        /// <summary>
        /// Change Transaction Date from a list of Transactions.
        /// </summary>
        /// <param name="pData">UpdateInvoiceTransactionDate object</param>
        /// <returns>Returns a ResponseStruc object</returns>
        public static Structs.ResponseStruct InvoiceTransViewDateChange(Structs.UpdateInvoiceTransactionDate pData)
        {
            // The response ID reports the transaction, not the invoice.
            Structs.ResponseStruct pRes = new Structs.ResponseStruct()
            {
                ID = pData.Invoice.TransactionID,
                Result = true,
                MessageText = string.Empty,
                CaptionText = string.Empty
            };

            try
            {
                List<Structs.AllocInvoiceTransDetail> mSelectedTrans = new List<Structs.AllocInvoiceTransDetail>();
                Structs.AllocInvoiceTransDetail mitem = new Structs.AllocInvoiceTransDetail();
                mitem = pData.Invoice;
                bool lResult = false;
                string lSql = "";

                mSelectedTrans.Add(mitem);

                // The list always holds only pData.Invoice. An exported allocation adds no SQL. In
                // that case lSql stays empty and no command is run.
                for (int i = 0; i < mSelectedTrans.Count; i++)
                {
                    mitem = mSelectedTrans[i];
                    if (SBase.Utils.CountRows("SxInvoiceTransaction", "WHERE Pastel_ExportID IS NOT NULL AND TransactionID = " + mitem.TransactionID.ToString()
                        + " AND InvoiceID = " + pData.Invoice.InvoiceID.ToString() + " AND IsCancelled = " + DatabaseHandler.SQLBoolean(false)
                        + " AND IsAllocated = " + DatabaseHandler.SQLBoolean(true)) > 0)
                    {
                        lResult = true;
                    }
                    else
                    {
                        // The statement is appended after a leading space and bound to the single
                        // @Date parameter added below.
                        lSql = lSql + " UPDATE SxInvoiceTransaction SET DateCreated=@Date WHERE Pastel_ExportID IS NULL AND TransactionID = " + mitem.TransactionID.ToString()
                    + " AND InvoiceID = " + pData.Invoice.InvoiceID.ToString() + " AND IsCancelled = " + DatabaseHandler.SQLBoolean(false)
                    + " AND IsAllocated = " + DatabaseHandler.SQLBoolean(true);
                    }
                }

                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(lSql);

                    mDB.AddParameter("@Date", DbType.DateTime, pData.Date);
                    // CreateCommand has already run even for an empty statement, but only a
                    // non-empty one is executed.
                    if (lSql != "")
                        mDB.ExecuteNonQuery();

                    // An exported allocation is reported as a failure, and its date is not
                    // changed.
                    if (lResult)
                    {
                        lResult = true;
                        pRes.Result = false;
                        pRes.MessageText = "One or more dates may not be altered. The invoice has already been exported to your accounting system.";
                    }
                    else
                        pRes.Result = true;


                }
            }
            catch (Exception ex)
            {
                throw new Exception("Transaction  date could not be changed" + ex.Message, ex);
            }
            return pRes;
        }

        /// <summary>
        /// Remove a list of allocations from an invoice.
        /// </summary>
        /// <param name="pInvoice">Invoice object</param>
        /// <returns></returns>
        public static Structs.ResponseStruct RemoveAllocationViewInvoiceTrans(SdhInvoice pInvoice)
        {

            Structs.ResponseStruct pRes = new Structs.ResponseStruct()
            {
                ID = pInvoice.InvoiceID,
                Result = true,
                MessageText = string.Empty,
                CaptionText = string.Empty
            };

            // Any exported live allocation blocks the whole removal.
            if (SBase.Utils.CountRows("SxInvoiceTransaction", " WHERE InvoiceID=" + pInvoice.InvoiceID.ToString() + " AND IsCancelled=" + DatabaseHandler.SQLBoolean(false)
            + " AND IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " AND Pastel_ExportID > 0") > 0)
            {
                pRes.MessageText = "One or more dates may not be altered. The invoice has already been exported to your accounting system.";
                pRes.Result = false;
                return pRes;
            }

            // Each allocation reloads its transaction to get the current comments and expense
            // type, while the amount comes from the link.
            List<Structs.AllocDetail> mAllocs = getAllocations(pInvoice.InvoiceID);
            List<Structs.AllocDetail> lItemsChecked = new List<Structs.AllocDetail>();
            foreach (Structs.AllocDetail lAlloc in mAllocs)
            {
                SdhTransaction mtran = new SdhTransaction();
                mtran.Load(lAlloc.TransactionID);
                Structs.AllocDetail lViewitem = new Structs.AllocDetail();
                lViewitem.Description = mtran.Comments;
                lViewitem.TransactionID = mtran.TransactionID;
                lViewitem.ExpenseTypeID = mtran.ExpenseTypeID;
                lViewitem.Amount = lAlloc.Amount;
                lItemsChecked.Add(lViewitem);
            }

            // Determine if a month end was ever done for the venue... if so, allocations
            // recorded on a month end cannot be reversed.
            bool lMonthendDone = SBase.Utils.CountRows("SdlMonthEnds", " WHERE GLDateCreated IS NOT NULL") > 0;

            // When no month end has ever been finalised, the MonthEndID check for each transaction
            // is skipped.
            List<string> lWarning = new List<string>();
            // create a list of eligible transactions and return the warning messages.
            for (int i = 0; i < lItemsChecked.Count; i++)
            {
                // get some flags, plus the amount
                Structs.AllocDetail lAlloc = lItemsChecked[i];

                // Write-offs, credit notes and transactions on a finalised month end produce
                // warnings and stay allocated; every other allocation is reversed one at a time.
                if (lAlloc.ExpenseTypeID == (int)Enums.ExpenseTypes.Writeoff)
                { lWarning.Add(lAlloc.Description + " is a write-off"); continue; }
                if (lAlloc.ExpenseTypeID == (int)Enums.ExpenseTypes.CreditNote)
                { lWarning.Add(lAlloc.Description + " is a credit note"); continue; }
                if (lMonthendDone)
                    if (SBase.Utils.CountRows("SdTransactions", " WHERE MonthEndID IS NOT NULL AND TransactionID=" + lAlloc.TransactionID.ToString()) > 0)
                    { lWarning.Add(lAlloc.Description + " has been recorded on your Month-end finalized figures"); continue; }

                // if this point is reached then all the flags are OK
                if (!SdhInvoice.ReversePaymentAllocation(lAlloc.TransactionID, pInvoice.InvoiceID))
                {
                    // A failed reversal returns at once, and allocations already reversed in this
                    // loop stay reversed.
                    pRes.MessageText = "Could not correct allocation";
                    pRes.Result = false;
                    return pRes;
                }

                // Reservation balances are recalculated after each reversal.
                if (pInvoice.ReservationID > 0)
                    SdhTransaction.UpdateBalances(pInvoice.ReservationID);
            }


            // Format and return the warnings if any.
            if (lWarning != null && lWarning.Count > 0)
            {
                string strMessage = "";
                for (int i = 0; i < lWarning.Count; i++)
                {
                    if (i > 0) strMessage += "\n";
                    strMessage += lWarning[i];
                    // At most 21 warnings are listed: once the item at index 20 is added, "..." is
                    // appended and the loop stops. With 25 warnings, the first 21 are shown.
                    if (i >= 20)
                    {
                        strMessage += "\n...";
                        break;
                    }
                }
                strMessage += "\n\nand can not be reversed.";
                pRes.MessageText = strMessage;
                // Any warning makes the result false, even though the other allocations were
                // reversed.
                pRes.Result = false;

                return pRes;
            }

            pRes.MessageText = "Allocations have been removed from invoice #" + pInvoice.InvoiceID.ToString() + " .";
            pRes.Result = true;
            return pRes;

        }

        /// <summary>
        /// Check if invoice allocation can be cancelled
        /// </summary>
        /// <param name="pInvoiceID">Invoice ID</param>
        /// <returns>True or False</returns>
        public static bool AllowCancel(int pInvoiceID)
        {
            bool pResult = true;
            try
            {
                // For each live allocation of the invoice, reads its transaction's MonthEndID. The
                // first positive ID makes the answer false, and an invoice with no allocations can
                // be cancelled.
                string sql = "SELECT (SELECT trans.MonthEndID FROM SdTransactions as trans WHERE trans.TransactionID=sx.TransactionID) FROM SxInvoiceTransaction as sx WHERE sx.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND sx.IsAllocated=" + DatabaseHandler.SQLBoolean(true)
                            + " AND sx.InvoiceID=" + pInvoiceID.ToString();
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);

                    using (var mReader = mDB.ExecuteReader())
                        while (mReader.Read())
                            if (mDB.SQLGetId(mReader, 0) > 0)
                            {
                                pResult = false;
                                break;
                            }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not check allocation !", ex);

            }

            return pResult;

        }

        /// <summary>
        /// Reverse the payment allocation
        /// </summary>
        /// <param name="pTransactionID">Transactions ID</param>
        /// <param name="pInvoiceID">Invoice ID</param>
        /// <returns>True or False</returns>
        public static bool ReversePaymentAllocation(int pTransactionID, int pInvoiceID = -1)
        {
            bool lResult = false;
            // Non-positive transaction IDs return false.
            if (pTransactionID <= 0)
                return lResult;
            try
            {
                /*
                 * This unallocation sets the allocation to cancelled, which removes the payment from the invoice.
                 * If the transaction is a credit note, it is cancelled as well.
                 */

                string sql = "UPDATE SxInvoiceTransaction SET IsCancelled=" + DatabaseHandler.SQLBoolean(true) + " WHERE TransactionID=" + pTransactionID.ToString();

                // if invoice ID is given, then only the allocation on that invoice is reversed.
                if (pInvoiceID > 0)
                    sql += " AND InvoiceID=" + pInvoiceID.ToString();

                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);
                    // With the default pInvoiceID of -1, the transaction's links on every invoice
                    // are cancelled, lines and allocations alike.
                    lResult = mDB.ExecuteNonQuery() > 0;
                }

                // if the unallocation was made, then we need to determine here whether the transaction is a credit note
                if (lResult)
                    if(SBase.Utils.CountRows("SdTransactions","WHERE ExpenseTypeID = "+(int)ExpenseTypes.CreditNote+" AND TransactionID="+pTransactionID.ToString()) > 0)
                    {
                        // cancel the credit note so that it will not be returned again
                        SdhTransaction lTran = new SdhTransaction();
                        lTran.Load(pTransactionID);
                        // Credit-note transactions are cancelled in the name of the venue's
                        // interface user, not the caller.
                        lTran.CancelTransaction("Allocation Reversed",SdlCache.ActiveVenue.InterfaceUserID, -1);


                    }



            }
            catch (Exception ex)
            {
                throw new Exception("Could not correct allocation", ex);
            }
            return lResult;
        }

        /// <summary>
        /// Check if selected invoice date is valid or not
        /// </summary>
        /// <param name="pDate">Invoice Date</param>
        /// <returns>True or False</returns>
        public static bool IsValidInvoiceDate(DateTime pDate)
        {
            try
            {
                // A date is invalid when any accounting export closed after it. With an export
                // closed on the 31st, the 15th is refused and the 31st itself is accepted.
                if (SBase.Utils.CountRows("SdlAccountingExports", pDate, "WHERE DateClosed > @Date", "@Date") > 0)
                    return false;
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, Utils.LogType.TODAY);
                throw new Exception("Could not validate invoice date", ex);
            }

            return true;
        }

        /// <summary>
        /// Check if any invoice date is outside the reservation dates
        /// </summary>
        /// <param name="pConfResID">Conference ID</param>
        /// <param name="pReservationID">Reservation ID</param>
        /// <param name="pArrivalDate">Reservation Arrival Date</param>
        /// <param name="pDepartDate">Reservation Departure Date</param>
        /// <returns>True or False</returns>
        public static bool GetInvoiceBetweenDates(int pConfResID, int pReservationID, DateTime pArrivalDate, DateTime pDepartDate)
        {
            string sql = string.Empty;
            DateTime lInvoiceDate;
            bool lResult = false;
            try
            {
                // An invoice matches when either the conference ID or the reservation ID matches,
                // and it must not be cancelled.
                sql = "SELECT SdInvoices.IssueDate FROM SdInvoices (NOLOCK) WHERE (SdInvoices.Conf_ReservationID=" + pConfResID.ToString() + " OR SdInvoices.ReservationID = " + pReservationID.ToString() + ") AND SdInvoices.IsCancelled = " + DatabaseHandler.SQLBoolean(false);
                
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);

                    using (IDataReader mReader = mDB.ExecuteReader())
                    {
                        if (mReader != null && ((System.Data.Common.DbDataReader)mReader).HasRows)
                        {
                            while (mReader.Read())
                            {
                                lInvoiceDate = mDB.SQLGetDateTime((System.Data.Common.DbDataReader)mReader, 0);
                                // The bounds are inclusive and compare full date-times. An invoice
                                // issued at 10:00 on the departure date counts as outside if
                                // pDepartDate holds midnight of that date.
                                if (pArrivalDate > lInvoiceDate || pDepartDate < lInvoiceDate)
                                {
                                    lResult = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get invoices between dates", ex);
            }

            return lResult;
        }

        /// <summary>
        /// Load from the SdInvoices the Invoice details for the given ConfResID/ResID/AccountID
        /// </summary>
        /// <param name="pID">ConfResID or ResID or AccountID</param>
        /// <param name="pIsAccount">If checking Accounts Invoices</param>
        /// <param name="pIsGroup">If checking Conference Reservations</param>
        /// <param name="pShowCancel">Is showing Cancelled invoices</param>
        /// <returns>List of invoices</returns>
        public static List<Structs.InvoiceViewStruct> LoadInvoicesView(int pID, bool pIsAccount, bool pIsGroup, bool pShowCancel)
        {
            List<Structs.InvoiceViewStruct> mList = new List<Structs.InvoiceViewStruct>();
            // This subquery gives the invoice's own ID when it has a non-cancelled credit-note
            // transaction, and NULL otherwise.
            string lIsCreditNote = ",(SELECT TOP 1 SdTransactions.CreditNote_InvoiceID FROM SdTransactions (nolock) WHERE SdTransactions.CreditNote_InvoiceID = SdInvoices.InvoiceID AND Cancel_TransactionID IS NULL) AS CreditNoteInvoiceID";
            // Columns 0–7 are shared by all modes. The mode branches append the amount at 8, the
            // write-off total at 9 and, where lIsCreditNote is added, the credit-note column at
            // 10.
            string sql = "SELECT SdInvoices.InvoiceID,SdInvoices.ReservationID,(SELECT ISNULL(FirstName,'') + ' ' + ISNULL(LastName,'') FROM SdContacts (NOLOCK) WHERE SdContacts.ContactID = SdInvoices.ContactID),(SELECT Name FROM SdAccounts (NOLOCK) WHERE SdAccounts.AccountID = SdInvoices.AccountID),IssueDate,SdInvoices.Comments,SdInvoices.UserID,SdInvoices.IsCancelled";
            if (pIsGroup)
            {
                // Group mode lists invoices of reservations in group pID, with the amount summed
                // over the join's line links.
                sql = sql + ",SUM(SxInvoiceTransaction.Amount)," + "(SELECT SUM(Amount) FROM SdTransactions (nolock) WHERE WriteOff_InvoiceID=SdInvoices.InvoiceID AND Cancel_TransactionID IS NULL)" + lIsCreditNote
                        + " FROM SdInvoices (nolock) INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID INNER JOIN SdReservations "
                        + " ON SdInvoices.ReservationID=SdReservations.ReservationID WHERE SdReservations.Group_ReservationID=" + pID.ToString()
                        + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false);
            }
            else if (pIsAccount)
            {
                // Account mode lists invoices of account pID, with the amount summed from line
                // links.
                sql = sql + ",SUM(SxInvoiceTransaction.Amount),(SELECT SUM(Amount) FROM SdTransactions (nolock) WHERE WriteOff_InvoiceID=SdInvoices.InvoiceID AND Cancel_TransactionID IS NULL)" 
                        + " FROM SdInvoices (nolock) INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID"
                        + " WHERE AccountID=" + pID.ToString() + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false);
            }
            else
            {
                // Reservation mode takes the amount as the sum of non-cancelled line transactions
                // from SdTransactions rather than from the link rows.
                sql = sql + ",(SELECT SUM(SdTransactions.Amount) FROM SdTransactions (nolock) WHERE SdTransactions.TransactionID IN "
                        + "(SELECT TransactionID FROM SxInvoiceTransaction WHERE InvoiceID=SdInvoices.InvoiceID AND IsAllocated=" + DatabaseHandler.SQLBoolean(false)
                        + ") AND SdTransactions.Cancel_TransactionID IS NULL),(SELECT SUM(Amount) FROM SdTransactions (nolock) WHERE WriteOff_InvoiceID=SdInvoices.InvoiceID AND Cancel_TransactionID IS NULL)" + lIsCreditNote
                        + " FROM SdInvoices (nolock) "
                        + "INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID WHERE SdInvoices.ReservationID=" + pID.ToString()
                        + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false);
            }

            if (!pShowCancel)
                sql = sql + " AND SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false);
            // The GROUP BY names every non-aggregated column, so summing over the joined link rows
            // yields one row per invoice.
            sql += " GROUP BY SdInvoices.InvoiceID,SdInvoices.ReservationID,SdInvoices.ContactID,SdInvoices.AccountID,IssueDate,SdInvoices.Comments,SdInvoices.UserID,SdInvoices.IsCancelled";

            try
            {
                int lInvID = -1, lResID = -1;
                decimal lBalance, lAllocations;
                lBalance = 0;
                lAllocations = 0;
                List<Structs.InvoiceDetailsStruct> lInvoices = new List<Structs.InvoiceDetailsStruct>();
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);
                    using (var mReader = mDB.ExecuteReader())
                    {
                        if (mReader != null && mReader.HasRows)
                        {
                            while (mReader.Read())
                            {
                                Structs.InvoiceViewStruct item = new Structs.InvoiceViewStruct();

                                lInvID = mDB.SQLGetId(mReader, 0);
                                lResID = mDB.SQLGetId(mReader, 1);
                                string lContact = mDB.SQLGetString(mReader, 2);
                                string lAccount = mDB.SQLGetString(mReader, 3);
                                item.InvoiceID = lInvID;
                                item.IssueDate = mDB.SQLGetDateTime(mReader, 4).ToString("dd MMMM yy");
                                item.Comments = mDB.SQLGetString(mReader, 5);
                                // Invoices to an account show the account name; otherwise they
                                // show the contact's first and last name.
                                if (!string.IsNullOrEmpty(lAccount))
                                    item.InvoiceTo = lAccount;
                                else
                                    item.InvoiceTo = lContact;
                                item.IsCancelled = mDB.SQLGetBoolean(mReader, 7);
                                item.Amount = mDB.SQLGetDecimal(mReader, 8);
                                item.WriteOff = mDB.SQLGetDecimal(mReader, 9);
                                
                                // An invoice with a live credit note shows its amount multiplied
                                // by SBase.Utils.intNegOne as the credit note.
                                if (mDB.SQLGetId(mReader, 10) > 0) //CreditInvoiceID
                                    item.CreditNote = item.Amount * SBase.Utils.intNegOne;
                                else
                                    item.CreditNote = 0;

                                // Loads debtor invoice details: by account (-1) in account mode,
                                // by the row's reservation in group mode, and by pID otherwise.
                                // lInvoices is passed by ref and then searched for this row's
                                // invoice.
                                SdhDebtor.LoadInvoiceDetailsForGuestOrAcc(((pIsAccount) ? -1 : ((pIsGroup) ? lResID : pID)), -1, pIsAccount, ref lInvoices, true,false);
                                foreach (var x in lInvoices)
                                {
                                    if (x.InvoiceID == lInvID)
                                    {
                                        lAllocations = ((x.Payments * SBase.Utils.intNegOne) +
                                        ((x.Expenses < 0) ? (x.Expenses * SBase.Utils.intNegOne) : x.Expenses));
                                        // For a positive total, the balance is total minus
                                        // allocations plus write-off, so 500.00 - 200.00 + 0 =
                                        // 300.00. For a negative total, the allocations are added
                                        // instead.
                                        lBalance = ((x.Total < 0) ? (x.Total + lAllocations + item.WriteOff) : (x.Total - lAllocations + item.WriteOff));
                                    }
                                }
                                item.Allocations = lAllocations;
                                item.Balance = lBalance;
                                mList.Add(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }

            return mList;
        }

        /// <summary>
        /// Can we create a credit note on the invoice
        /// </summary>
        /// <param name="pInvoiceID">Invoice ID</param>
        /// <param name="pActiveUserID">User ID</param>
        /// <returns>True or False</returns>
        public static bool MayCreditNoteInvoice(int pInvoiceID, int pActiveUserID)
        {
            string sql;
            bool lInvCancelled = false;
            bool lWriteOffTrans = false;
            bool lHasCreditNote = false;
            bool lInvExported = false;
            DataSet lDS=new DataSet();

            if (pInvoiceID <= 0)
                return false;

            try
            {
                //checked if write-off, credit notes etc.
                sql = "SELECT IsCancelled FROM SdInvoices(NOLOCK) WHERE InvoiceID=@InvoiceID;";
                sql += "SELECT SUM(Amount) FROM SdTransactions(NOLOCK) WHERE WriteOff_InvoiceID=@InvoiceID AND Cancel_TransactionID IS NULL;";

                sql += "SELECT COUNT(TransactionID) FROM SdTransactions WITH (NOLOCK) WHERE Cancel_TransactionID IS NULL AND CreditNote_InvoiceID=@InvoiceID;";
                sql += "SELECT COUNT(InvoiceID) FROM SdInvoices WITH (NOLOCK) WHERE IsCancelled=0 AND InvoiceID=@InvoiceID AND (Pastel_ExportID IS NULL OR (Pastel_ExportID IS NOT NULL AND Pastel_ExportID <> 0));";
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // Four SELECTs run as one batch sharing @InvoiceID, and the adapter fills one
                    // table per result, numbered 0–3 in statement order.
                    mDB.CreateCommand(sql);
                    mDB.AddParameter("@InvoiceID", DbType.Int32, pInvoiceID);

                    using (var mDA = mDB.CreateAdapter())
                    {
                        mDA.Fill(lDS);
                    }
                }

                if (lDS != null && lDS.Tables != null && lDS.Tables.Count > 0)
                {
                    DataRow mDataRow = lDS.Tables[0].Rows[0];
                    // A NULL flag counts as cancelled. An ID with no invoice row has no Rows[0],
                    // so the lookup fails inside the try and surfaces as the wrapped exception.
                    lInvCancelled = (mDataRow[0] != null && mDataRow[0] != DBNull.Value) ? Convert.ToBoolean(mDataRow[0]) : true;

                    mDataRow = lDS.Tables[1].Rows[0];
                    lWriteOffTrans = (mDataRow[0] != null && mDataRow[0] != DBNull.Value) ? Convert.ToDecimal(mDataRow[0]) > 0 : false;

                    mDataRow = lDS.Tables[2].Rows[0];
                    lHasCreditNote = (mDataRow[0] != null && mDataRow[0] != DBNull.Value) ? Convert.ToInt32(mDataRow[0]) > 0 : false;

                    mDataRow = lDS.Tables[3].Rows[0];
                    // The count from the fourth query converts to true when non-zero, that is,
                    // when the invoice is live and its export ID is NULL or non-zero.
                    lInvExported = (mDataRow[0] != null && mDataRow[0] != DBNull.Value) ? Convert.ToBoolean(mDataRow[0]) : true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get invoices between dates", ex);
            }

            // Allowed only for users with the check-in invoice right, on a live invoice with no
            // write-offs and no live credit notes that passes the export test.
            return (SdhUserSecurity.UserMayExecute(pActiveUserID, (int)Enums.ResMenus.CheckInInvoice) && !lInvCancelled && !lWriteOffTrans && !lHasCreditNote) && lInvExported;
        }

        /// <summary>
        /// Update the invoices print count
        /// </summary>
        /// <param name="pInvoiceID">Invoice ID</param>
        /// <param name="pResetCount">True to reset count</param>
        /// <returns>true if success false otherwise</returns>
        public static bool UpdatePrintCount(int pInvoiceID, bool pResetCount = false)
        {
            bool lResult = false;
            try
            {
                if (pInvoiceID > 0)
                {
                    using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        // The increment happens in SQL, so concurrent prints each add one.
                        // pResetCount sets the count to 0 instead.
                        mDB.CreateCommand("UPDATE SdInvoices SET PrintCount=" + ((pResetCount) ? "0" : "(PrintCount + 1)") + " WHERE InvoiceID=" + pInvoiceID.ToString());
                        lResult = (mDB.ExecuteNonQuery() > 0);
                    }
                }
            }
            catch(Exception ex)
            {
                SBase.Utils.WriteLog(ex, Utils.LogType.TODAY);
                // Errors are logged and reported as false.
                return false;
            }

            return lResult;
        }


        /// <summary>
        /// Get the current Print Count
        /// </summary>
        /// <param name="pInvoiceID">Invoice ID</param>
        /// <returns>The print count</returns>
        public static int GetPrintCount(int pInvoiceID)
        {
            int lResult = 0;
            try
            {
                if (pInvoiceID > 0)
                {
                    using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        // Returns the count as read and then increments it, so a stored 2 returns
                        // 2 and leaves 3 behind.
                        string lSql = "SELECT PrintCount FROM SdInvoices WITH (NOLOCK) WHERE InvoiceID=" + pInvoiceID.ToString();

                        mDB.CreateCommand(lSql);
                        using (var mReader = mDB.ExecuteReader())
                        {
                            if (mReader.Read())
                            { lResult = mDB.SQLGetId(mReader,0); }
                        }
                    }
                    // update the print count
                    UpdatePrintCount(pInvoiceID);
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, Utils.LogType.TODAY);
            }

            return lResult;
        }


        /// <summary>
        /// Alocate Payment to one or more Invoices
        /// </summary>
        /// <param name="pData">AllocatePaymentToInvoice</param>
        /// <returns>Response</returns>
        public static Structs.ResponseStruct AllocatePaymentToInvoices(Structs.AllocatePaymentToInvoiceStruct pData, int pActiveUserID)
        {
            Structs.ResponseStruct pRes = new Structs.ResponseStruct()
            {
                ID = 0,
                Result = false,
                MessageText = "",
                CaptionText = SBase.SdlResources.getValue("strAllocate")
            };

            if (pData.Invoices == null || pData.Invoices.Count <= 0)
            {
                pRes.Result = false;
                pRes.MessageText = "No Invoices to allocate to";
                return pRes;
            }

            // A zero payment balance leaves nothing to allocate.
            if (SdlCache.IsZero(pData.Balance))
            {
                pRes.Result = false;
                pRes.MessageText = SBase.SdlResources.getValue("strNotAllMore");
                return pRes;
            }


            
            decimal lTotalInvoiceBalance = 0;

            // Payment and invoice balances must have opposite signs. The first invoice that breaks
            // this resets the running total to 0 and stops the loop, which makes the method return
            // false further down.
            foreach (Structs.Invoice lInv in pData.Invoices)
            {
                if (pData.Balance > 0 && lInv.Balance > 0)
                {
                    lTotalInvoiceBalance = 0;
                    pRes.MessageText = "Cannot allocate positive value to positive balanced invoice";
                    break;
                }
                if (pData.Balance < 0 && lInv.Balance < 0)
                {
                    lTotalInvoiceBalance = 0;
                    pRes.MessageText = "Cannot allocate negative value to negative balanced invoice";
                    break;
                }
                lTotalInvoiceBalance += lInv.Balance;
            }

            decimal lAllocationAmount = 0;
            // Both sides are compared as absolute values. For example, a payment balance of
            // -300.00 with invoices of 100.00 and 150.00 gives a total of 250.00; 250.00 to
            // allocate passes, 260.00 is refused.
            decimal lPassedPayment = Math.Abs(pData.Balance);           
            lTotalInvoiceBalance = Math.Abs(lTotalInvoiceBalance);

            if (pData.AmountToAllocate > lPassedPayment || pData.AmountToAllocate > lTotalInvoiceBalance)
            {
                pRes.MessageText = "You cannot allocate an amount that is more than the balance of the invoice(s) selected";
                pRes.Result = false;
                return pRes;
            }
            if (pData.Invoices.Count > 1)
            {
                if (pData.AmountToAllocate > lPassedPayment || pData.AmountToAllocate > lTotalInvoiceBalance)
                {
                    lAllocationAmount = 0;
                    pRes.MessageText = SBase.SdlResources.getValue("strNotAllMore");
                }
                else
                    lAllocationAmount = pData.AmountToAllocate;
            }
            else
                lAllocationAmount = pData.AmountToAllocate;

            if (lTotalInvoiceBalance == 0 || lAllocationAmount == 0)
            {
                pRes.Result = false;
                return pRes;
            }

            // The sign of each allocation follows the payment: negative when SdhAccReceivable
            // reports a negative amount, positive otherwise.
            bool lIsNegPayment = SdhAccReceivable.IsNegativeAmount(pData.TransactionID);


            int lInvNumberCount = pData.Invoices.Count;
            decimal lAllocateAmount = 0;
            decimal lPayment = 0;
            foreach (Structs.Invoice mInv in pData.Invoices)
            {
                // With several invoices, each one gets its own full balance (100.00 and 150.00
                // above), so AmountToAllocate only serves the checks. A single invoice gets
                // AmountToAllocate.
                if(lInvNumberCount > 1)
                {
                    lPayment = Math.Abs(mInv.Balance);
                }
                else
                {
                    lPayment = Math.Abs(pData.AmountToAllocate);
                }
                
                if(lIsNegPayment)
                    lAllocateAmount = ((lPayment < 0) ? lPayment : lPayment * SBase.Utils.intNegOne);
                else
                    lAllocateAmount = ((lPayment < 0) ? lPayment * SBase.Utils.intNegOne : lPayment);

                if (SdhAccReceivable.SavePaymentAllocation(pData.TransactionID, mInv.ID, lAllocateAmount, pData.DateCreated))
                {   
                    // Each successful allocation is logged, and the reservation's balances are
                    // recalculated using the invoice's own reservation when the request has none.
                    SdlActivityLog.AddActivity("User allocated payment(s)", Enums.ActivityCategory.Invoice, mInv.ID, pActiveUserID);

                    if (pData.ReservationID > 0)
                        SdhTransaction.UpdateBalances(pData.ReservationID);
                    else
                    {
                        int lResID = GetInvoiceReservationID(mInv.ID);
                        if (lResID > 0)
                            SdhTransaction.UpdateBalances(lResID);
                    }
                }
            }

            // The reported count is the number of invoices requested.
            pRes.Result = true;
            pRes.MessageText = string.Format("Succesfully allocated the payment to {0} invoices", pData.Invoices.Count);

            return pRes;
        }

        /// <summary>
        /// Get reservation ID for a invoice ID
        /// </summary>
        /// <param name="pInvoiceID">Invoice ID</param>
        /// <returns>Reservation ID</returns>
        public static int GetInvoiceReservationID(int pInvoiceID)
        {
            int lResID = -1;
            try
            {
                // A parameterised lookup that returns -1 when there is no row, or on an error,
                // which is logged.
                string sql = "SELECT ReservationID FROM SdInvoices WHERE InvoiceID=@InvoiceID";
                using (IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(sql);
                    mDB.AddParameter("@InvoiceID", DbType.Int32, pInvoiceID);

                    using (var mReader = mDB.ExecuteReader())
                    {
                        if (mReader.Read())
                            lResID = mDB.SQLGetId(mReader, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, Utils.LogType.TODAY);
            }
            return lResID;
        }
        /// <summary>
        /// Center's the Text on the Invoice for SPMS2
        /// </summary>
        /// <param name="pText"></param>
        /// <param name="pNewLine"></param>
        /// <returns></returns>
        private static string centerText(string pText, bool pNewLine, int pCharWidth = 40)
        {
            // Null or empty text prints nothing.
            if (string.IsNullOrEmpty(pText))
                return "";

            int lNamePos = pText.LastIndexOf(" : ");
            // A "Label : " line with nothing after the separator is dropped, so "Fax : " returns
            // an empty string. The separator must not start the text.
            if (lNamePos > 0 && string.IsNullOrEmpty(pText.Substring(lNamePos + 3))) return "";

            int lTextWidth = pCharWidth;
            // Padding is split evenly. "Reg# : 123" (10 characters) gets 15 spaces on each side to
            // make 40, while a 9-character text also gets 15 each side and makes 39, because the
            // odd space is dropped. Text of 40 or more is left as it is.
            int lPadChar = lTextWidth - pText.Length;
            if (lPadChar > 0)
            {
                int lPad = lPadChar / 2;
                pText = pText.PadLeft(pText.Length + lPad);
                pText = pText.PadRight(pText.Length + lPad);
            }
            if (!pNewLine) return pText;
            // The newline goes before the text, so each centred line starts a new line on the
            // receipt.
            return "\n" + pText;
        }
    }
}
