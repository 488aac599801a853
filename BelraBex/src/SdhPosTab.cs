/*
 * Reads and writes point-of-sale tables stored in SdPosTabs and handles the work around them:
 * listing tables with unsettled totals, closing and holding them, invoicing and crediting their
 * lines, posting telephone and POS interface charges to reservations or debtor accounts, moving
 * stock for printed POS lines, and opening a cash drawer by raw printing. An instance holds one
 * table row. Load fills it by ID, and Save inserts it when PosTabID is zero or less, or otherwise
 * rewrites every stored column from its fields. Most static members that touch the database open
 * and dispose their own handle per call. The static mStockBusy flag keeps stock runs from
 * overlapping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using BelraBex;
using SBase;
using LanteLio;
using System.Linq;
using CurrencyCodes;
using System.Threading;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace BelraBex
{
    /// <summary>
    /// An instance mirrors one SdPosTabs row through its m-prefixed fields and properties. The list
    /// loaders build instances with object initializers, so for every field a loader does not name,
    /// the defaults set by Initialise remain.
    /// </summary>
    public class SdhPosTab
    {
        /// <summary>
        /// Each private printing wrapper forwards straight to Winspool.RawPrinting and widens its
        /// status to long. OpenCashDrawer calls them in a fixed order and does not inspect these
        /// statuses, so only an exception reaches its catch block.
        /// </summary>
        private static long OpenPrinter(string pPrinterName, ref IntPtr phPrinter, int pDefault) { return Winspool.RawPrinting.OpenPrinter(pPrinterName, ref phPrinter, pDefault); }

        // StartDocPrinter

        private static long StartDocPrinter(IntPtr hPrinter, Int32 Level, ref DOCINFO pDocInfo) { return Winspool.RawPrinting.StartDocPrinter(hPrinter, Level, pDocInfo.pDocName, pDocInfo.pDataType); }


        // StartPagePrinter

        private static long StartPagePrinter(IntPtr hPrinter) { return Winspool.RawPrinting.StartPagePrinter(hPrinter); }


        // WritePrinter

        private static long WritePrinter(IntPtr hPrinter, string data, Int32 buf, ref Int32 pcWritten) { return Winspool.RawPrinting.WritePrinter(hPrinter, data, buf, ref pcWritten); }

        /// <summary>
        /// This public overload takes an unmanaged byte buffer and a byte count instead of a
        /// string. It is the form OpenCashDrawer uses to send the drawer bytes, and dwWritten
        /// receives the count the spooler reports as written.
        /// </summary>
        public static bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, int dwCount, out int dwWritten) { return Winspool.RawPrinting.WritePrinter(hPrinter, pBytes, dwCount, out dwWritten); }

        // EndPagePrinter

        private static long EndPagePrinter(IntPtr hPrinter) { return Winspool.RawPrinting.EndPagePrinter(hPrinter); }


        // EndDocPrinter

        private static long EndDocPrinter(IntPtr hPrinter) { return Winspool.RawPrinting.EndDocPrinter(hPrinter); }


        // ClosePrinter

        private static long ClosePrinter(IntPtr hPrinter) { return Winspool.RawPrinting.ClosePrinter(hPrinter); }

        // Structure and API declarions:

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DOCINFO

        {
            /// <summary>
            /// The structure is marshalled sequentially with Unicode wide-string fields. The
            /// StartDocPrinter wrapper reads only pDocName and pDataType from it.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDocName;
            /// <summary>
            /// The StartDocPrinter wrapper does not pass this field on, and OpenCashDrawer leaves
            /// it null.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)] public string pOutputFile;
            /// <summary>
            /// OpenCashDrawer sets this to RAW before the document is started on the spooler.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)] public string pDataType;
        }


        /// <summary>
        /// orderByView compares this for exact equality with the text of each on-screen list row. A
        /// single row with this text is enough to make it reorder the transactions.
        /// </summary>
        private const string mSeparatorText = "--------------------";
        private const string mCategorySeperatorStr = "__________________";
        /// <summary>
        /// This is -1 until a row is stored. Save treats any value of zero or less as a new table,
        /// takes the next sequence value and inserts; a positive value makes Save update the row
        /// with that key.
        /// </summary>
        private int mPosTabID;
        private int mUserID;
        private int mClosed_UserID;
        private DateTime mClosed_Date;
        private DateTime mDateCreated;
        private string mName;
        private string mOpenTerminalID;
        /// <summary>
        /// Room numbers are held as integers. Save joins them into the RoomName column as
        /// comma-separated text, and Load and the list loaders split that text back into integers.
        /// </summary>
        private List<int> mRooms;
        private bool mClosed;
        private int mCovers;
        private int mContactID;
        private int mAccountID;
        /// <summary>
        /// Save does not store this and Load does not read it. LoadPosTabs and LoadPosTables fill
        /// it with the sum of the table's unsettled transaction amounts.
        /// </summary>
        private Decimal mTotal;
        private bool mIsDeleted;
        /// <summary>
        /// Load and the list loaders read this, but Save has no DocketPrintCount column in its
        /// insert or update, so the stored count is left as it is.
        /// </summary>
        private int mDocketPrintCount;
        /// <summary>
        /// A value of -1 means no user holds the table. CloseTable and UpdateHeldByUserID write the
        /// stored column directly, without going through this field.
        /// </summary>
        private int mHeldByUserID;
        /// <summary>
        /// Save reads this when it names a new table: 2 appends the new ID, 3 counts today's
        /// take-outs and 4 counts today's deliveries. Any other value, including the default 0,
        /// leaves the name unchanged.
        /// </summary>
        private int mTableTypeID;
        /// <summary>
        /// The reservation the table is tied to. On update, Save writes a value of zero or less as
        /// -1; on insert, the value is written as held.
        /// </summary>
        private int mExternalReservationID;
        private int mExternalResContactID;
        private int mExternalResAccountID;
        private int mExternalAccountID;
        /// <summary>
        /// Whenever Closed is true, Save overwrites this with the current meal period, so a value
        /// set by a caller is kept only while the table is open.
        /// </summary>
        private int mClosedMealCategoryTimeID;
        /// <summary>
        /// Used only when Save names a new take-out table. It has no column of its own and Load
        /// never fills it, so once saved it survives only as part of the name text.
        /// </summary>
        private string mTakeOutContactDetails;
        private int mOnlineOrderID;
        /// <summary>
        /// Because the flag is static, one flag covers every instance and every thread.
        /// doGOHBackgroundWork sets it while a stock run is in progress and clears it in its
        /// finally block.
        /// </summary>
        private static bool mStockBusy = false;

        public int ClosedMealCategoryTimeID { get { return mClosedMealCategoryTimeID; } set { mClosedMealCategoryTimeID = value; } }
        public Decimal Total { get { return mTotal; } set { mTotal = value; } }
        public int Closed_UserID { get { return mClosed_UserID; } set { mClosed_UserID = value; } }
        public DateTime Closed_Date { get { return mClosed_Date; } set { mClosed_Date = value; } }
        public DateTime DateCreated { get { return mDateCreated; } set { mDateCreated = value; } }
        public int ContactID { get { return mContactID; } set { mContactID = value; } }
        public int AccountID { get { return mAccountID; } set { mAccountID = value; } }
        public int PosTabID { get { return mPosTabID; } set { mPosTabID = value; } }
        public int UserID { get { return mUserID; } set { mUserID = value; } }
        public string Name { get { return mName; } set { mName = value; } }
        public string OpenTerminalID { get { return mOpenTerminalID; } set { mOpenTerminalID = value; } }
        public List<int> Rooms { get { return mRooms; } set { mRooms = value; } }
        /// <summary>
        /// Initialise does not set this, so it is null on a new object until Load or LoadPosTabs
        /// assigns it. Save stores a null list and an empty list alike as empty text.
        /// </summary>
        public List<int> SeparatorIndexes { get; set; }
        public bool Closed { get { return mClosed; } set { mClosed = value; } }
        public bool IsDeleted { get { return mIsDeleted; } set { mIsDeleted = value; } }
        public int Covers { get { return mCovers; } set { mCovers = value; } }
        public int DocketPrintCount { get { return mDocketPrintCount; } set { mDocketPrintCount = value; } }
        public int HeldByUserID { get { return mHeldByUserID; } set { mHeldByUserID = value; } }
        public int TableTypeID { get { return mTableTypeID; } set { mTableTypeID = value; } }
        public int ExternalReservationID { get { return mExternalReservationID; } set { mExternalReservationID = value; } }
        public int ExternalResContactID { get { return mExternalResContactID; } set { mExternalResContactID = value; } }
        public int ExternalResAccountID { get { return mExternalResAccountID; } set { mExternalResAccountID = value; } }
        public int ExternalAccountID { get { return mExternalAccountID; } set { mExternalAccountID = value; } }
        public string TakeOutContactDetails { get { return mTakeOutContactDetails; } set { mTakeOutContactDetails = value; } }
        public int OnlineOrderID { get { return mOnlineOrderID; } set { mOnlineOrderID = value; } }
        /// <summary>
        /// Only LoadPosTabs fills this, with the opening user's first and last names joined by a
        /// space and trimmed. Other loaders leave it null.
        /// </summary>
        public string UserDisplayName { get; set; }
        public string ClosedUserDisplayName { get; set; }
        /// <summary>
        /// Only LoadPosTabs sets this. It is true when the table has at least one printed, unplated
        /// and uncancelled product line in a plate-controlled category.
        /// </summary>
        public bool PlateControlled { get; set; }
        /// <summary>
        /// The buyer fields are stored with the table and copied onto the credit-note invoice by
        /// GeneratePOSCreditNote.
        /// </summary>
        public string BuyerLPONumber { get; set; }
        public string BuyerTPIN { get; set; }
        public string BuyerRegName { get; set; }
        public string BuyerTaxAccName { get; set; }
        public string BuyerAddress { get; set; }
        /// <summary>
        /// Links a credit-note table to the table it credits, and is -1 when there is none.
        /// GetPosReturnDetails follows this link to find the original invoice's fiscal details.
        /// </summary>
        public int CNOrigPosTabID { get; set; }
        /// <summary>
        /// Load and the list loaders read this, and only UpdatePostFailed writes it. Save leaves it
        /// out of both its insert and its update.
        /// </summary>
        public bool PostFailed { get; set; }

        /// <summary>
        /// Initialise runs first, so every field holds its unset value before a caller or an object
        /// initializer assigns anything.
        /// </summary>
        public SdhPosTab()
        {
            Initialise();
        }

        /// <summary>
        /// IDs default to -1, meaning unset. TableTypeID and the counters default to 0. Closed_Date
        /// starts at the SQL minimum date so it can be stored in the date column.
        /// </summary>
        public void Initialise()
        {
            // -1 is the unset marker used by the ID checks throughout: Save inserts when PosTabID
            // is zero or less, and most static lookups return early for such IDs.
            mPosTabID = -1;
            mUserID = -1;
            mClosed_UserID = -1;
            mClosed_Date = SqlDateTime.MinValue.Value;
            // Local time at construction. Load replaces it with the stored value, and for a new
            // table it becomes the creation time the insert writes.
            mDateCreated = DateTime.Now;
            mName = "";
            mOpenTerminalID = "";
            // Rooms is never null after this call, so Save and callers can enumerate it without a
            // check until something assigns null through the property.
            mRooms = new List<int>();
            mClosed = false;
            mCovers = 0;
            mContactID = -1;
            mAccountID = -1;
            mTotal = 0.0m;
            mIsDeleted = false;
            mDocketPrintCount = 0;
            mHeldByUserID = -1;
            // The default 0 matches none of the name-numbering types (2, 3 and 4) that Save
            // checks.
            mTableTypeID = 0;
            mExternalReservationID = -1;
            mExternalResContactID = -1;
            mExternalResAccountID = -1;
            mExternalAccountID = -1;
            mClosedMealCategoryTimeID = -1;
            mTakeOutContactDetails = String.Empty;
            mOnlineOrderID = -1;
            BuyerLPONumber = String.Empty;
            BuyerTPIN = String.Empty;
            BuyerRegName = String.Empty;
            BuyerTaxAccName = String.Empty;
            BuyerAddress = String.Empty;
            CNOrigPosTabID = -1;
        }

        /// <summary>
        /// Zero or negative IDs return false without a query. Read errors are rethrown, wrapped.
        /// </summary>
        public bool Load(int pPosTabID)
        {
            string[] rooms;
            // Stays false unless a row is read, which is how Load tells a missing ID apart from a
            // table that was found.
            bool isLoaded = false;

            if (pPosTabID <= 0)
                return false;

            // mPosTabID is reset to -1 before reading. If no row is found, the object no longer
            // refers to the old table, and Load returns false.
            mPosTabID = -1;
            try
            {
                // The reader below indexes columns by position, so the order of names in this text
                // must match the ordinal used for each field. A new column is safest appended at
                // the end.
                string cmdText = "SELECT PosTabID,UserID,Name,Closed,Covers,RoomName,Closed_UserID,Closed_Date,DateCreated,ContactID,AccountID";
                    cmdText += ",IsDeleted,SeparatorIndexes,Open_POSTerminalID,DocketPrintCount,HeldByUserID,TableTypeID,ExternalReservationID";
                    cmdText += ",ExternalAccountID,OnlineOrderID,BuyerLPONumber,BuyerTPIN,BuyerRegName,BuyerTaxAccName,BuyerAddress,CNOrigPosTabID";
                    cmdText += ",PostFailed,ExternalResContactID,ExternalResAccountID";
                    // The ID is appended as integer text. It is already known to be positive at
                    // this point.
                    cmdText += " FROM SdPosTabs WHERE PosTabID=" + pPosTabID.ToString();
                // The handle is disposed when the using block ends, so the reader must be finished
                // before then.
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        // Only the first row is read, since PosTabID identifies a single table.
                        // When no row comes back, every field except mPosTabID keeps its earlier
                        // value.
                        if (dr.Read())
                        {
                            isLoaded = true;
                            mPosTabID = dr.GetInt32(0);
                            mUserID = dr.GetInt32(1);
                            // A NULL name becomes an empty string, so later string work such as
                            // the EndsWith test in Save never meets null.
                            if (dr.IsDBNull(2)) mName = ""; else mName = dr.GetString(2);
                            mClosed = dr.GetBoolean(3);
                            mCovers = dr.GetInt32(4);
                            // A fresh list replaces whatever Rooms held before, so a reload does
                            // not merge old room numbers with the stored ones.
                            mRooms = new List<int>();
                            if (!dr.IsDBNull(5))
                            {
                                // RoomName is a comma list of integers. Empty entries are skipped,
                                // but any entry that is not a number makes Convert throw, and the
                                // load fails.
                                rooms = dr.GetString(5).Split(',');
                                if (rooms != null)
                                {
                                    foreach (var room in rooms)
                                    {
                                        // For example, "4,,9" gives rooms 4 and 9, while "4,a"
                                        // makes the load fail.
                                        if (!String.IsNullOrEmpty(room))
                                            mRooms.Add(Convert.ToInt32(room));
                                    }
                                }
                            }
                            // The remaining ID and date columns go through the handler's SQLGetId
                            // and SQLGetDateTime helpers instead of the reader's typed getters.
                            mClosed_UserID = db.SQLGetId(dr, 6);
                            mClosed_Date = db.SQLGetDateTime(dr, 7);
                            mDateCreated = db.SQLGetDateTime(dr, 8);
                            mContactID = db.SQLGetId(dr, 9);
                            mAccountID = db.SQLGetId(dr, 10);
                            mIsDeleted = dr.GetBoolean(11);
                            // The separator list is rebuilt on each load and parsed like RoomName:
                            // comma-separated integers with empty entries skipped, so "3,7," gives
                            // 3 and 7.
                            SeparatorIndexes = new List<int>();
                            if (!dr.IsDBNull(12))
                            {
                                rooms = dr.GetString(12).Split(',');
                                foreach (var room in rooms)
                                {
                                    if (!String.IsNullOrEmpty(room))
                                        SeparatorIndexes.Add(Convert.ToInt32(room));
                                }
                            }

                            // A NULL terminal becomes an empty string and a NULL print count
                            // becomes 0.
                            mOpenTerminalID = dr.IsDBNull(13) ? "" : dr.GetString(13);
                            mDocketPrintCount = dr.IsDBNull(14) ? 0 : dr.GetInt32(14);
                            // When NULL, HeldByUserID falls back to -1 and TableTypeID to 0,
                            // matching the defaults Initialise sets.
                            mHeldByUserID = dr.IsDBNull(15) ? -1 : db.SQLGetId(dr, 15);
                            mTableTypeID = dr.IsDBNull(16) ? 0 : db.SQLGetId(dr, 16);
                            mExternalReservationID = dr.IsDBNull(16) ? -1 : db.SQLGetId(dr, 17);
                            mExternalAccountID = db.SQLGetId(dr, 18);
                            mOnlineOrderID = db.SQLGetId(dr, 19);
                            // Each buyer text field becomes an empty string when NULL, which keeps
                            // the later copies onto a credit-note invoice free of nulls.
                            BuyerLPONumber = dr.IsDBNull(20) ? "" : dr.GetString(20);
                            BuyerTPIN = dr.IsDBNull(21) ? "" : dr.GetString(21);
                            BuyerRegName = dr.IsDBNull(22) ? "" : dr.GetString(22);
                            BuyerTaxAccName = dr.IsDBNull(23) ? "" : dr.GetString(23);
                            BuyerAddress = dr.IsDBNull(24) ? "" : dr.GetString(24);
                            // A NULL original-table link gives -1, meaning this table is not a
                            // credit note of another.
                            CNOrigPosTabID = dr.IsDBNull(25) ? -1 : db.SQLGetId(dr, 25);
                            PostFailed = db.SQLGetBoolean(dr,26);
                            mExternalResContactID = dr.IsDBNull(27) ? -1 : db.SQLGetId(dr, 27);
                            mExternalResAccountID = dr.IsDBNull(28) ? -1 : db.SQLGetId(dr, 28);
                        }
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Error loading Pos Tabs", ex); }
            // If a read step throws, the exception is wrapped, and fields assigned before the
            // failure stay changed on this object.
            return isLoaded;
        }

        /// <summary>
        /// Updates the stored row by ID only. No SdhPosTab instance is loaded or changed, so an
        /// object already in memory keeps its old Closed value until it is reloaded.
        /// </summary>
        public static bool CloseTable(int pPosTabID, int pActiveUserID, bool pIsDeleted)
        {
            var isClosed = false;
            try
            {
                // Closing also clears the hold on the table and stamps the closing user and the
                // current time. True is returned only when exactly one row changed.
                var cmdText = "UPDATE SdPosTabs SET  Closed_UserID=@Closed_UserID,Closed_Date=@Closed_Date,Closed=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);
                    // pIsDeleted lets the same update close a table either normally or as deleted.
                    // Closed is always set to true in the text.
                    cmdText += ",IsDeleted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(pIsDeleted);
                    cmdText +=",HeldByUserID=@HeldByUserID WHERE PosTabID=@PosTabID";
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {

                    db.CreateCommand(cmdText, null);
                    db.AddParameter("@Closed_UserID", DbType.Int32, pActiveUserID, ParameterDirection.Input);
                    // The closing time is the local clock at the moment of the update, not a time
                    // supplied by the caller.
                    db.AddParameter("@Closed_Date", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                    db.AddParameter("@HeldByUserID", DbType.Int32, -1, ParameterDirection.Input);
                    db.AddParameter("@PosTabID", DbType.Int32, pPosTabID, ParameterDirection.Input);
                    // An unknown ID changes no rows, so the method returns false instead of
                    // throwing.
                    isClosed = db.ExecuteNonQuery() == 1;
                }

                return isClosed;
            }
            catch (Exception ex) { throw new Exception("Error closing Pos Tabs", ex); }
        }

        /// <summary>
        /// Returns the revenue centre's name, or an empty string when no row matches or the name is
        /// NULL. Database errors are wrapped and rethrown.
        /// </summary>
        public static string GetPosRevenueCenterName(int pPOSRevenueID)
        {
            var posRevenueName = string.Empty;

            try
            {
                // The ID is appended as integer text. No range check is made, so a non-positive ID
                // simply finds nothing.
                var cmdText = "SELECT Name FROM SdlPOSRevenueCentres WHERE POSRevenueID=" + pPOSRevenueID.ToString();
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        // A missing row and a NULL name both leave the empty default in place.
                        if (dr.Read() && !dr.IsDBNull(0))
                            posRevenueName = dr.GetString(0);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Error Getting Revenue Centre Name", ex);
            }

            return posRevenueName;

        }

        /// <summary>
        /// Returns [saved, PosTabID]. saved is true only when exactly one row was written.
        /// </summary>
        public List<object> Save()
        {
            string cmdText;
            // Starts as [false, current ID], so an update hands back the ID the object already
            // had.
            var result = new List<object> {false, mPosTabID};

            try
            {

                string vals = string.Empty;
                string separatorIndexes = string.Empty;

                // Rooms are stored as one comma-separated string with no trailing comma. For
                // example, rooms 12 and 15 are saved as "12,15", and an empty list is saved as "".
                if (mRooms != null)
                {
                    foreach (var room in mRooms)
                        vals += room + ",";

                    if (!string.IsNullOrEmpty(vals))
                        vals = vals.Remove(vals.Length - 1);
                }

                // Separator positions are joined the same way as rooms, so a null list and an
                // empty list both store an empty string.
                separatorIndexes = string.Empty;
                if (SeparatorIndexes != null)
                {
                    foreach (int sepVal in SeparatorIndexes) separatorIndexes += sepVal + ",";
                    if (!string.IsNullOrEmpty(separatorIndexes)) separatorIndexes = separatorIndexes.Remove(separatorIndexes.Length - 1);
                }
                // Closing a table stamps the meal period that is current when Save runs, not the
                // period in which the table was opened.
                if (Closed)
                {
                    // The meal period is fetched again on every save of a closed table, so saving
                    // it again later can move it to a different period.
                    ClosedMealCategoryTimeID = SdhTransaction.GetMealCategoryEnum();
                }

                // A new table gets its ID from the sequence before the insert. result[1] hands
                // that ID back to the caller even if the insert then fails.
                if (mPosTabID <= 0)
                {
                    // The ID comes from the shared SdPosTabs sequence before the row exists, so
                    // the insert carries its own key.
                    mPosTabID = SdlSequence.GetNextValue("SdPosTabs");
                    // mPosTabID keeps this new ID even if the insert affects no row, so calling
                    // Save again on the same object takes the update path.
                    result[1] = mPosTabID;
                    // Credit-note tables (names ending "(CN)") keep their name unchanged, and no
                    // number is appended.
                    if (!mName.EndsWith("(CN)"))
                    {
                        // Type 2 appends the table's own ID to the name. For example, "Sale"
                        // becomes "Sale 1234".
                        if (TableTypeID == 2)
                            mName = mName + " " + mPosTabID;
                        else if (TableTypeID == 3)
                        {
                            // Take-outs are numbered by counting today's take-out tables and
                            // adding 1, so the third take-out of the day is named with 3. The
                            // contact details, when present, follow after " - ".
                            var noOfMatches = SBase.Utils.CountRows("SdPosTabs", DateTime.Today.Date.AddSeconds(1), "WHERE TableTypeID=" + ((int)Enums.PosTabTypeID.TakeOut).ToString() + " AND DateCreated >= @Date", "@Date") + 1;
                            // For example, with two take-outs already created today and contact
                            // details set, "Take Out" becomes "Take Out 3 - " followed by the
                            // details. Without details, it becomes "Take Out 3".
                            var takeOutName = !string.IsNullOrEmpty(mTakeOutContactDetails) ? " - " + mTakeOutContactDetails : ""; 
                            mName = mName + " " + noOfMatches + takeOutName;
                        }
                        else if (TableTypeID == 4)
                        {
                            // Deliveries are numbered by counting today's rows whose name starts
                            // with "Delivery", whatever their TableTypeID.
                            var noOfMatches = SBase.Utils.CountRows("SdPosTabs", DateTime.Today.Date.AddSeconds(1), "WHERE Name LIKE 'Delivery%' AND DateCreated >= @Date", "@Date") + 1;
                            // For example, with four rows named "Delivery..." already created
                            // today, "Delivery" becomes "Delivery 5".
                            mName = mName + " " + noOfMatches;
                        }
                    }

                    // Only the two dates are sent as parameters. Every other value goes into the
                    // text through the ID, string and boolean helpers. ExternalReservationID and
                    // ExternalAccountID are written as held, while the two reservation-contact IDs
                    // become -1 when zero or less.
                    cmdText = @"INSERT INTO SdPosTabs (PosTabID,UserID,Name,Closed,Covers,RoomName,Closed_UserID,Closed_Date,DateCreated,ContactID,AccountID
                          ,IsDeleted,SeparatorIndexes,Open_POSTerminalID,HeldByUserID,TableTypeID,ExternalReservationID
                          ,ExternalAccountID,ClosedMealCategoryTimeID,OnlineOrderID,BuyerLPONumber,BuyerTPIN,BuyerRegName,BuyerTaxAccName,BuyerAddress,CNOrigPosTabID,ExternalResContactID,ExternalResAccountID) 
                          VALUES (" +  
                          SBase.Utils.SQLSetIdStr(mPosTabID) + "," + SBase.Utils.SQLSetIdStr(mUserID) + "," +
                          Tables.SQLString("SdPosTabs", "Name", mName, false) + "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mClosed) + "," +
                          SBase.Utils.SQLSetIdStr(mCovers) + "," + Tables.SQLString("SdPosTabs", "RoomName", vals, true) + ","  +
                          SBase.Utils.SQLSetIdStr(mClosed_UserID) + ",@Closed_Date,@DateCreated,"  + SBase.Utils.SQLSetIdStr(mContactID) + "," + 
                          SBase.Utils.SQLSetIdStr(mAccountID) + "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsDeleted) + "," + 
                          Tables.SQLString("SdPosTabs", "SeparatorIndexes", separatorIndexes, true) + "," + Tables.SQLString("SdPosTabs", "Open_POSTerminalID", mOpenTerminalID, true) + "," +
                          SBase.Utils.SQLSetIdStr(mHeldByUserID) + "," + SBase.Utils.SQLSetIdStr(mTableTypeID) + "," + SBase.Utils.SQLSetIdStr(mExternalReservationID) + "," + 
                          SBase.Utils.SQLSetIdStr(mExternalAccountID) + "," + SBase.Utils.SQLSetIdStr(mClosedMealCategoryTimeID) + "," + SBase.Utils.SQLSetIdStr(mOnlineOrderID) + "," + 
                          Tables.SQLString("SdPosTabs", "BuyerLPONumber", BuyerLPONumber, true) + "," + Tables.SQLString("SdPosTabs", "BuyerTPIN", BuyerTPIN, true) + "," +
                          Tables.SQLString("SdPosTabs", "BuyerRegName", BuyerRegName, true) + "," + Tables.SQLString("SdPosTabs", "BuyerTaxAccName", BuyerTaxAccName, true) + "," +
                          Tables.SQLString("SdPosTabs", "BuyerAddress", BuyerAddress, true) + "," +
                          SBase.Utils.SQLSetIdStr(CNOrigPosTabID) + "," + SBase.Utils.SQLSetIdStr(mExternalResContactID <= 0 ? -1 : mExternalResContactID) + "," +
                          SBase.Utils.SQLSetIdStr(mExternalResAccountID <= 0 ? -1 : mExternalResAccountID) + ")";   //Posttabs are never posted so we are able to add the reservation and account to postabs
                }
                else
                {
                    // Every column listed here is rewritten from this object's fields, so the
                    // object should come from Load before an update, or defaults such as an empty
                    // name replace stored values. DocketPrintCount and PostFailed are not listed
                    // and keep their stored values.
                    cmdText = "UPDATE SdPosTabs SET UserID=" + Utils.SQLSetIdStr(mUserID);
                    cmdText += ",Name=" + Tables.SQLString("SdPosTabs", "Name", mName, false);
                    cmdText += ",Closed=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mClosed);
                    cmdText += ",Covers=" + Utils.SQLSetIdStr(mCovers);
                    cmdText += ",RoomName=" + Tables.SQLString("SdPosTabs", "RoomName", vals, true);
                    cmdText += ",Closed_UserID=" + Utils.SQLSetIdStr(mClosed_UserID);
                    cmdText += ",Closed_Date=@Closed_Date";
                    cmdText += ",DateCreated=@DateCreated";
                    cmdText += ",ContactID=" + Utils.SQLSetIdStr(mContactID);
                    cmdText += ",AccountID=" + Utils.SQLSetIdStr(mAccountID);
                    cmdText += ",IsDeleted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsDeleted);
                    cmdText += ",SeparatorIndexes=" + Tables.SQLString("SdPosTabs", "SeparatorIndexes", separatorIndexes, true);
                    cmdText += ",Open_POSTerminalID=" + Tables.SQLString("SdPosTabs", "Open_POSTerminalID", mOpenTerminalID, true);
                    cmdText += ",HeldByUserID=" + Utils.SQLSetIdStr(mHeldByUserID);
                    cmdText += ",TableTypeID=" + Utils.SQLSetIdStr(mTableTypeID);
                    cmdText += ",ClosedMealCategoryTimeID=" + Utils.SQLSetIdStr(mClosedMealCategoryTimeID);
                    cmdText += ",OnlineOrderID=" + Utils.SQLSetIdStr(mOnlineOrderID);
                    cmdText += ",BuyerLPONumber=" + Tables.SQLString("SdPosTabs", "BuyerLPONumber", BuyerLPONumber, true);
                    cmdText += ",BuyerTPIN=" + Tables.SQLString("SdPosTabs", "BuyerTPIN", BuyerTPIN, true);
                    cmdText += ",BuyerRegName=" + Tables.SQLString("SdPosTabs", "BuyerRegName", BuyerRegName, true);
                    cmdText += ",BuyerTaxAccName=" + Tables.SQLString("SdPosTabs", "BuyerTaxAccName", BuyerTaxAccName, true);
                    cmdText += ",BuyerAddress=" + Tables.SQLString("SdPosTabs", "BuyerAddress", BuyerAddress, true);
                    cmdText += ",CNOrigPosTabID=" + Utils.SQLSetIdStr(CNOrigPosTabID);
                    // Reservation and account IDs of zero or less are always written as -1.
                    cmdText += ",ExternalReservationID=" + Utils.SQLSetIdStr(mExternalReservationID <= 0 ? -1 : mExternalReservationID); //Posttabs are never posted so we are able to add the reservation and account to postabs
                    cmdText += ",ExternalAccountID=" + Utils.SQLSetIdStr(mExternalAccountID <= 0 ? -1 : mExternalAccountID);   //Posttabs are never posted so we are able to add the reservation and account to postabs
                    cmdText += ",ExternalResContactID=" + Utils.SQLSetIdStr(mExternalResContactID <= 0 ? -1 : mExternalResContactID);
                    cmdText += ",ExternalResAccountID=" + Utils.SQLSetIdStr(mExternalResAccountID <= 0 ? -1 : mExternalResAccountID);
                    // The key comes from the object, so the update touches only this table's row.
                    cmdText += " WHERE PosTabID=" + mPosTabID.ToString();

                }

                // A fresh handle runs whichever text was built. The same two date parameters serve
                // both the insert and the update.
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    // Closed_Date starts at the SQL minimum in Initialise, so an open table always
                    // has a storable date here.
                    db.AddParameter("@Closed_Date", DbType.DateTime, mClosed_Date, ParameterDirection.Input);
                    db.AddParameter("@DateCreated", DbType.DateTime, mDateCreated, ParameterDirection.Input);
                    // Exactly one affected row counts as success. Zero rows, as when an updated ID
                    // no longer exists, gives false without an exception. If the command throws,
                    // the wrapped exception leaves Save before the selling-options cache is
                    // reloaded.
                    result[0] = db.ExecuteNonQuery() == 1;
                }
            }
            catch (Exception ex) { throw new Exception("Error saving Pos Tabs", ex); }

            // The selling-options cache is reloaded after every save, including a save that
            // changed no rows.
            SdlCache.SellingOptions = SellingOptions.LoadAll();    

            return result;
        }

        /// <summary>
        /// Returns the stored name, or an empty string for an ID of zero or less, a missing row or
        /// a NULL name. Database errors are wrapped and rethrown.
        /// </summary>
        public static string GetName(int pPosTabID)
        {
            string name = "";

            if (pPosTabID <= 0)
                return name;

            try
            {
                string cmdText = "SELECT Name FROM SdPosTabs WHERE PosTabID=" + pPosTabID.ToString();
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr.Read() && !dr.IsDBNull(0))
                            name = dr.GetString(0);
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Error loading Pos Tab", ex); }
            return name;
        }

        /// <summary>
        /// Lists the IDs of every open table, highest ID first. Errors are logged and then
        /// rethrown, wrapped with the original message appended.
        /// </summary>
        public static List<int> GetOpenPostabIDs()
        {
            var postabIDs = new List<int>();
            try
            {
                string cmdText = "SELECT PosTabID FROM SdPosTabs WHERE Closed=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " ORDER BY PosTabID DESC";
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            var posTabID = db.SQLGetId(dr, 0);
                            // IDs of zero or less from the helper are dropped, so the list holds
                            // only usable keys.
                            if (posTabID > 0)
                                postabIDs.Add(posTabID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Exception);
                throw new Exception("Error loading Pos Table Ids: " + ex.Message, ex);
            }
            return postabIDs;
        }

        /// <summary>
        /// Builds summary objects for a table-list screen. pShowDeletedTables selects closed
        /// tables, pCreatedOn chooses whether the date range applies to the creation or the closing
        /// date, and a positive pActiveUserID limits the list to tables that user opened.
        /// </summary>
        public static List<SdhPosTab> LoadPosTabs(bool pShowDeletedTables, bool pCreatedOn, DateTime pStartDate, DateTime pEndDate, int pActiveUserID)
        {
            var list = new List<SdhPosTab>();
            SdhPosTab record;
            try
            {
                // Reader ordinals 0 to 20 follow this select list, including the three computed
                // columns, so inserting a column shifts every later index used in the initializer
                // below.
                string cmdText = "SELECT Name,PosTabID,UserID,Closed_UserID,DateCreated,Closed_Date,RoomName";
                // A missing first or last name becomes empty text, so a user with neither gives a
                // single space, which Trim later turns into an empty string.
                cmdText += ",(SELECT ISNULL(SdUsers.Firstname,'') + ' ' + ISNULL(SdUsers.Lastname,'') FROM SdUsers WITH (NOLOCK) WHERE SdUsers.UserID = SdPosTabs.UserID) AS UserDisplayName";
                cmdText += ",(SELECT ISNULL(SdUsers.Firstname,'') + ' ' + ISNULL(SdUsers.Lastname,'') FROM SdUsers WITH (NOLOCK) WHERE SdUsers.UserID = SdPosTabs.Closed_UserID) AS ClosedUserDisplayName";
                // PlateControlled holds the ID of any printed, unplated, uncancelled product line
                // in a plate-controlled category. Comment text containing "*" excludes a line. Any
                // positive ID means the table still has plating outstanding.
                cmdText += ",(SELECT TOP 1 T.TransactionID FROM SdTransactions T WITH (NOLOCK) WHERE T.PosTabID=SdPosTabs.PosTabID AND ((SELECT PlateControl FROM SdlProductTypes WITH (NOLOCK) WHERE SdlProductTypes.ProductTypeID = T.CategoryID)=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ") AND T.HasBeenPlated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND T.IsPOSPrinted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND T.Cancel_TransactionID IS NULL AND T.ProductID IS NOT NULL AND T.Comments NOT LIKE '%*%') AS PlateControlled";
                cmdText += ",SdPosTabs.ExternalAccountID,SdPosTabs.ExternalReservationID,SdPosTabs.PostFailed,SdPosTabs.TableTypeID,SdPosTabs.AccountID,SdPosTabs.SeparatorIndexes,SdPosTabs.ExternalResContactID,SdPosTabs.ExternalResAccountID";
                // With pShowDeletedTables the query lists closed tables filtered by date; without
                // it, it lists open tables and ignores the dates. The date parameters are always
                // added, even when the text does not use them.
                cmdText += ",SdPosTabs.DocketPrintCount,SdPosTabs.ContactID,SdPosTabs.Covers FROM SdPosTabs WITH (NOLOCK) WHERE Closed=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(pShowDeletedTables);

                // Both ends of the range are inclusive, whether it applies to the creation date or
                // the closing date.
                if (pShowDeletedTables)
                {
                    if (pCreatedOn)
                        cmdText += " AND (DateCreated>=@StartDate AND DateCreated<=@EndDate)";
                    else
                        cmdText += " AND (Closed_Date>=@StartDate AND Closed_Date<=@EndDate)";
                }

                // The user ID is appended as integer text. A value of zero or less lists every
                // user's tables.
                if (pActiveUserID > 0)
                    cmdText += " AND UserID=" + pActiveUserID.ToString();

                // Rows are sorted by table name, and the totals pass below keeps that order.
                cmdText += " ORDER BY Name";

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    // Both dates pass through SQLSetDateTimeParm before they are bound.
                    db.AddParameter("@StartDate", System.Data.DbType.DateTime, Utils.SQLSetDateTimeParm(pStartDate), ParameterDirection.Input);
                    db.AddParameter("@EndDate", System.Data.DbType.DateTime, Utils.SQLSetDateTimeParm(pEndDate), ParameterDirection.Input);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // Rooms and separator positions are parsed per row into new lists, so
                            // no two records share a list.
                            var rooms = new List<int>();
                            List<int> separatorIndexes;
                            if (dr.IsDBNull(6)) { rooms = new List<int>(); }
                            else
                            {
                                // Parsing works as in Load: empty entries are skipped, and a
                                // non-numeric entry throws and fails the whole list.
                                var roomsStr = dr.GetString(6).Split(',');
                                rooms = new List<int>();
                                foreach (var room in roomsStr)
                                {
                                    if (!String.IsNullOrEmpty(room)) { rooms.Add(Convert.ToInt32(room)); }
                                }
                            }

                            separatorIndexes = new List<int>();
                            if (!dr.IsDBNull(15))
                            {
                                foreach (var room in dr.GetString(15).Split(','))
                                {
                                    if (!String.IsNullOrEmpty(room)) { separatorIndexes.Add(Convert.ToInt32(room)); }
                                }
                            }
                            // The constructor runs Initialise before this initializer, so fields
                            // not named here, such as OpenTerminalID and the buyer details, keep
                            // their default values.
                            record = new SdhPosTab
                            {
                                Name = db.SQLGetString(dr, 0),
                                PosTabID = db.SQLGetId(dr, 1),
                                UserID = db.SQLGetId(dr, 2),
                                Closed_UserID = db.SQLGetId(dr, 3),
                                DateCreated = !dr.IsDBNull(4) ? dr.GetDateTime(4) : default(DateTime),
                                Closed_Date = !dr.IsDBNull(5) ? dr.GetDateTime(5) : default(DateTime),
                                Rooms = rooms,
                                UserDisplayName = db.SQLGetString(dr, 7).Trim(),
                                ClosedUserDisplayName = db.SQLGetString(dr, 8).Trim(),
                                PlateControlled = db.SQLGetId(dr, 9) > 0,
                                ExternalAccountID   = db.SQLGetId(dr, 10),
                                ExternalReservationID = db.SQLGetId(dr, 11),
                                PostFailed = db.SQLGetBoolean(dr, 12),TableTypeID = db.SQLGetId(dr, 13),AccountID = db.SQLGetId(dr, 14),
                                SeparatorIndexes = separatorIndexes,ExternalResContactID = db.SQLGetId(dr, 16),ExternalResAccountID = db.SQLGetId(dr, 17),
                                DocketPrintCount = db.SQLGetId(dr, 18),ContactID = db.SQLGetId(dr, 19),Covers = db.SQLGetId(dr, 20)
                            };
                            list.Add(record);
                        }
                    }

                    // Totals are fetched only after the row reader is disposed, because each SUM
                    // query reuses the same handle. This costs one query per listed table.
                    if (!SdlCache.ListIsNullOrEmpty(list))
                    {
                        for (var i = 0; i < list.Count; i++)
                        {
                            // cmdText is cleared for each table, so every SUM query is built from
                            // scratch and never carries text from the previous table.
                            cmdText = "";
                            // Closed tables that were posted to a reservation or external account
                            // get no total, so Total stays 0. Open tables always get one.
                            if (!pShowDeletedTables || (list[i].ExternalAccountID <= 0 && list[i].ExternalReservationID <= 0))
                            {
                                // The total excludes cancelled lines and lines charged to a
                                // reservation or an account, so it is the amount still to be
                                // settled at the table.
                                cmdText += "SELECT SUM(Amount) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.PosTabID = " + list[i].PosTabID + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ReservationID IS NULL AND SdTransactions.AccountID IS NULL";
                                // For example, lines of 50.00 and 30.00, a cancelled line of 20.00
                                // and a line charged to a reservation give a total of 80.00.
                                db.CreateCommand(cmdText, null);

                                using (DbDataReader dr = db.ExecuteReader())
                                {
                                    // The SUM has no GROUP BY, so one row comes back, and the
                                    // decimal helper reads it into the record's Total.
                                    if (dr.Read())
                                        list[i].Total = db.SQLGetDecimal(dr, 0);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Exception);
                throw new Exception("Error loading Pos Tables: " + ex.Message, ex);
            }

            return list;
        }

        /// <summary>
        /// Returns up to 100 tables that are either all open or all closed. Each total is computed
        /// inside the same query, so no follow-up queries are needed.
        /// </summary>
        public static List<SdhPosTab> LoadPosTables(bool pShowClosedTables)
        {
            var list = new List<SdhPosTab>();
            // The variable is reassigned to a fresh list on every row, so each record gets its own
            // rooms list even though the variable lives outside the loop.
            var rooms = new List<int>();
            SdhPosTab record = new SdhPosTab();
            try
            {
                // Only 100 rows are returned, newest closing date first.
                string cmdText = "SELECT TOP 100 Name,PosTabID,UserID,Closed_UserID,DateCreated,Closed_Date,RoomName,ContactID";
                // The correlated SUM uses the same unsettled-line conditions as LoadPosTabs. Here
                // it is computed for every row, including closed tables that were posted to a
                // reservation or account.
                cmdText += ",AccountID,Covers,Closed,(SELECT SUM(Amount) FROM SdTransactions WHERE PosTabID = SdPosTabs.PosTabID AND Cancel_TransactionID IS NULL " +
                           " AND SdTransactions.ReservationID IS NULL AND SdTransactions.AccountID IS NULL) AS TotalAmount,Open_POSTerminalID,HeldByUserID,TableTypeID,ExternalReservationID,ExternalAccountID,PostFailed,ClosedMealCategoryTimeID,ExternalResContactID,ExternalResAccountID FROM SdPosTabs WHERE Closed=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(pShowClosedTables);
                // Rows are sorted by closing date, newest first, and this order decides which 100
                // rows are kept.
                cmdText += " ORDER BY Closed_Date DESC";

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            if (dr.IsDBNull(6)) { rooms = new List<int>(); }
                            else
                            {
                                var roomsStr = dr.GetString(6).Split(',');
                                rooms = new List<int>();
                                foreach (var room in roomsStr)
                                {
                                    if (!String.IsNullOrEmpty(room)) { rooms.Add(Convert.ToInt32(room)); }
                                }

                            }
                            record = new SdhPosTab
                            {
                                Name = db.SQLGetString(dr, 0),
                                PosTabID = db.SQLGetId(dr, 1),
                                UserID = db.SQLGetId(dr, 2),
                                Closed_UserID = db.SQLGetId(dr, 3),
                                DateCreated = !dr.IsDBNull(4) ? dr.GetDateTime(4) : default(DateTime),
                                Closed_Date = !dr.IsDBNull(5) ? dr.GetDateTime(5) : default(DateTime),
                                Rooms = rooms,
                                ContactID = db.SQLGetId(dr, 7),
                                AccountID = db.SQLGetId(dr, 8),
                                Covers = db.SQLGetId(dr, 9),
                                Closed = dr.GetBoolean(10),
                                Total = db.SQLGetDecimal(dr, 11),
                                OpenTerminalID = db.SQLGetString(dr, 12),
                                HeldByUserID = db.SQLGetId(dr, 13),
                                TableTypeID = db.SQLGetId(dr, 14),
                                ExternalReservationID = db.SQLGetId(dr, 15),
                                ExternalAccountID = db.SQLGetId(dr, 16),
                                PostFailed = db.SQLGetBoolean(dr, 17),
                                ClosedMealCategoryTimeID = db.SQLGetId(dr, 18),
                                ExternalResContactID = db.SQLGetId(dr, 19),
                                ExternalResAccountID = db.SQLGetId(dr, 20)
                            };
                            list.Add(record);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Exception);
                throw new Exception("Error loading Pos Tables: " + ex.Message, ex);
            }


            return list;

        }

        /// <summary>
        /// Fills the original fiscal invoice code and number and the return reason for a table.
        /// Each output stays empty when its query finds nothing. Errors are logged and swallowed,
        /// so the outputs keep whatever was read before the failure.
        /// </summary>
        public static void GetPosReturnDetails(int pPosTabID, out string pOrigInvCode, out string pOrigInvNumber, out string pReason)
        {
            // All three outputs are set first, so they are defined on every path, including the
            // one where an error is swallowed.
            pOrigInvCode = pOrigInvNumber = pReason = string.Empty;

            try
            {
                // A credit-note table refers back to its original through CNOrigPosTabID. When
                // that value is NULL, ISNULL falls back to the table itself, so the invoice of the
                // table being credited is found either way.
                string cmdText = "SELECT ESDInvoiceCode,ESDInvoiceNumber FROM SdInvoices with (NOLOCK) WHERE InvoiceID = (SELECT TOP 1 X.InvoiceID from " +
                        "SdTransactions T WITH (NOLOCK) INNER JOIN SxInvoiceTransaction X WITH (NOLOCK) ON X.TransactionID = T.TransactionID WHERE " +
                        "T.PosTabID = ISNULL((SELECT P.CNOrigPosTabID FROM SdPosTabs P (NOLOCK) WHERE P.PosTabID =" + pPosTabID.ToString() + ")," + pPosTabID.ToString() +
                        ") AND T.Cancel_TransactionID IS NULL AND X.IsCancelled = 0)";

                // Each lookup takes one invoice through TOP 1 from the table's uncancelled invoice
                // links, and reads only the first row returned.
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            // The code and number come from the same invoice row, so they always
                            // belong together.
                            pOrigInvCode = db.SQLGetString(dr, 0);
                            pOrigInvNumber = db.SQLGetString(dr, 1);
                        }
                    }
                }

                // The reason is read from the invoice on this table's own lines, not on the
                // original table's lines.
                cmdText = "SELECT Comments FROM SdInvoices with (NOLOCK) WHERE InvoiceID = (SELECT TOP 1 X.InvoiceID from " +
                        "SdTransactions T WITH (NOLOCK) INNER JOIN SxInvoiceTransaction X WITH (NOLOCK) ON X.TransactionID = T.TransactionID WHERE " +
                        "T.PosTabID = " + pPosTabID.ToString() + " AND T.Cancel_TransactionID IS NULL AND X.IsCancelled = 0)";
                // A second handle is opened for the reason query after the first one has been
                // disposed.
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            pReason = db.SQLGetString(dr, 0);
                        }
                    }
                }
            }
            catch (Exception ex) { Utils.WriteLog(ex, Utils.LogType.Exception); }
        }

        /// <summary>
        /// PostFailed is stored as the opposite of pPosted. Errors are logged and return false.
        /// </summary>
        public static bool UpdatePostFailed(int pPosTabID, bool pPosted)
        {
            var isPosted = false;
            try
            {
                // A non-positive ID skips the update and returns false without any database work.
                if (pPosTabID > 0)
                {
                    using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                    {
                        db.CreateCommand("UPDATE SdPosTabs SET PostFailed=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(!pPosted) + " WHERE PosTabID=" + pPosTabID.ToString(), null);
                        // Any affected row counts as updated, so an unknown ID returns false.
                        isPosted = db.ExecuteNonQuery() > 0;
                    }
                }                
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Exception);
                return false;
            }
            return isPosted;
        }
        
        /// <summary>
        /// Builds one summary line per LevyID. Quantity is the number of lines with that levy, and
        /// Amount and Tax1 are their sums. Lines without a levy are skipped.
        /// </summary>
        public static List<SdhTransaction> SummariseLevyTrans(List<SdhTransaction> pTrans, ref List<SdhTransaction> summarisedLevyList)
        {
            decimal dAmt;
            decimal dTax;
            short iCnt;
            var mCurrentLevyID = -1;
            var levyName = "";
            // Levy IDs that have already been summarised. A line whose levy is listed here is
            // skipped, so each levy yields exactly one record, built at its first line in list
            // order.
            List<int> containedLevyIDs = new List<int>();
            SdhTransaction record = null;

            // Each line is visited once in the outer loop. For a levy not yet seen, the inner loop
            // scans the whole list again, so the work grows with the square of the list length.
            foreach (SdhTransaction item in pTrans)
            {
                dAmt = 0;
                dTax = 0;
                iCnt = 0;
                // Lines with a LevyID of zero or less never start a summary and are never counted
                // into one.
                if (item.LevyID > 0 && !(containedLevyIDs.Contains(item.LevyID)))
                {                    
                    mCurrentLevyID = item.LevyID;
                    dAmt = dAmt + item.Amount;
                    dTax = dTax + item.Tax1;
                    // The levy name is the comment text before the first "(". Comments without "("
                    // make Substring throw.
                    levyName = item.Comments.Substring(0, item.Comments.IndexOf("(")).Trim();
                    containedLevyIDs.Add(item.LevyID);                    
                    iCnt++;
                    // The inner pass adds every other line with the same LevyID and skips the
                    // first line by its TransactionID. Lines that share a TransactionID are
                    // counted once.
                    foreach (SdhTransaction otherTran in pTrans)
                    {
                        if (item.LevyID == otherTran.LevyID && item.TransactionID != otherTran.TransactionID)
                        {
                            dAmt = dAmt + otherTran.Amount;
                            dTax = dTax + otherTran.Tax1;
                            iCnt++;
                        }
                    }

                    // For levy 5 on lines of 10.00 (tax 1.50) and 15.00 (tax 2.25), the record has
                    // Quantity 2, Amount 25.00 and Tax1 3.75, and is named from the first line's
                    // comment.
                    record = new SdhTransaction();
                    record.Quantity = iCnt;
                    record.Amount = dAmt;
                    record.Tax1 = dTax;
                    record.Comments = levyName;
                    record.LevyID = mCurrentLevyID;
                    summarisedLevyList.Add(record);
                }
            }

            // Records are appended to the list passed by ref, and that same list is returned, so
            // any records already in it stay ahead of the new ones.
            return summarisedLevyList;
        }        

        /// <summary>
        /// Starts a stock run for printed POS lines. It runs on a new background thread by default,
        /// or on the caller's thread when pAsync is false; that path blocks until no unprocessed
        /// line remains, unless another run already holds mStockBusy.
        /// </summary>
        public static void UpdateGoodsOnHandForPosOrders(bool pAsync = true)
        {
            if (pAsync)
            {
                // The background thread does not keep the process alive. Work in progress is
                // dropped when the application exits.
                var t = new System.Threading.Thread(doGOHBackgroundWork)
                {
                    Priority = System.Threading.ThreadPriority.Normal,
                    IsBackground = true
                };
                // Start returns at once. The caller gets no signal when the run ends, and any
                // error in it is only logged.
                t.Start();
            }
            else
                doGOHBackgroundWork();
        }

        /// <summary>
        /// Processes qualifying transactions one at a time. Each is flagged as processed, its stock
        /// is moved against the storage area resolved for its terminal and category, and its cost
        /// and storage area are written back.
        /// </summary>
        private static void doGOHBackgroundWork()
        {
            // Re-entry guard. A second call that arrives while a run is in progress returns at
            // once. The flag is static, so it covers every thread in the process, and the finally
            // block always clears it.
            if (mStockBusy) return;
            try
            {
                // One handle is opened for the whole run and reused for each flag and write-back.
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    // The flag is set only after the handle is obtained. If getting the handle
                    // throws, the finally block still clears it.
                    mStockBusy = true;
                    decimal cost = 0;
                    // Terminals are loaded once per run and matched in memory for each line.
                    var allPOSTerminals = SdhTerminals.LoadAll();
                    // Returning here still passes through the finally block, so the busy flag is
                    // cleared.
                    if (allPOSTerminals == null) { Utils.WriteLog("Could not load POS terminals", Utils.LogType.Error); return; }

                    SdhTerminal terminal;
                    // A qualifying line belongs to a table, names a product and a category, was
                    // printed, carries terminal IDs, is not yet stock-processed and is not a
                    // void-stock return.
                    var where = "WHERE PosTabID IS NOT NULL";
                    where += " AND ProductID IS NOT NULL";
                    where += " AND CategoryID IS NOT NULL";
                    where += " AND IsPOSPrinted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);
                    where += " AND POSTerminalIDs IS NOT NULL";
                    where += " AND IsStockProcessed = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
                    where += " AND ReturnedType !=" + Convert.ToInt32(Enums.ReturnedTypes.VoidStock).ToString();

                    // Transactions are taken one at a time (the second argument is 1) until the
                    // query returns none. Each pass must mark its row as processed, or the same
                    // row would be loaded forever.
                    var trans = new SdhTransaction(Enums.TransactionTypes.Income);
                    // The second argument limits the load to a single row, so one line is handled
                    // per pass.
                    var lst = trans.LoadTransactions(where, 1);
                    // The loop stops when the loader returns null or an empty list.
                    while (lst != null && lst.Count > 0)
                    {
                        // The row is flagged IsStockProcessed before stock is moved. A row that
                        // throws while its stock is being moved is still not picked up again on
                        // the next pass.
                        setStockUpdated(lst, db);
                        // Only the first loaded line is handled, matching the single-row load.
                        var t = lst[0];
                        cost = 0;
                        // The terminal is matched on its trimmed number. When no terminal matches,
                        // the row is logged and still marked processed, so it is not retried.
                        terminal = allPOSTerminals.FirstOrDefault(p => p.TermNo.Trim() == t.POSTerminalID.Trim());

                        // A terminal with a non-positive ID is treated like a missing one: the
                        // line is logged and still written back.
                        if (terminal != null && terminal.PosTerminalID > 0)
                        {
                            // The product is looked up in the cached product list. When it is
                            // missing, no stock moves and the cost stays 0, yet the line is still
                            // written back below.
                            var prod = SdlCache.Products.Find(a => a.ProductID == t.ProductID);
                            if (prod != null)
                            {
                                // The storage area mapped to the transaction's category on its
                                // terminal overrides the area stored on the transaction. When
                                // nothing is mapped (StorageAreaID is 0 or less), the stored value
                                // is kept.
                                var cspStruct = terminal.CategoryStoragePrinterList.FirstOrDefault(a => a.CategoryID == t.CategoryID);
                                if (cspStruct.StorageAreaID > 0)
                                    t.StorageAreaID = cspStruct.StorageAreaID;

                                // No stock moves when neither the category mapping nor the
                                // transaction gives a positive storage area.
                                if (t.StorageAreaID > 0)
                                {
                                    // Recipes move stock through their ingredients, and the cost
                                    // comes from that call with no fallback to a last or cost
                                    // price.
                                    if (prod.IsRecipe)
                                        cost = SdhProduct.UpdateRecipeStockOnHand(t.StorageAreaID, t.Quantity, prod.ProductID, true, terminal, t.UserID, t.TransactionID, t.RecipeExclusions);
                                    else
                                    {
                                        // Empties add their quantity back to stock, and every
                                        // other sale subtracts it. For example, a quantity of 3
                                        // becomes -3, or +3 for an empty.
                                        cost = SdhProduct.UpdateStockOnHand(t.ProductID, t.StorageAreaID, (t.ReturnedType == Enums.ReturnedTypes.Empties ? t.Quantity : t.Quantity * -1), t.Quantity
                                                                            , false, t.UserID, 0.0M, "", t.Barcode, t.TransactionID);
                                        // When stock movement returns no cost, the cost falls back
                                        // to the product's last price, then to its cost price.
                                        if (cost <= 0) { cost = SdhProduct.GetProductLastPrice(prod.ProductID); if (cost <= 0) { cost = prod.CostPrice; } }
                                    }
                                }
                            }
                        }
                        else
                        {
                            Utils.WriteLog("Could not load POS terminal for " + t.POSTerminalID.Trim(), Utils.LogType.Error);

                        }
                        // The SET clause starts with a no-op assignment so the optional columns
                        // can always be appended with a leading comma. All three parameters are
                        // always added, even when the text does not use them.
                        var cmdText = "UPDATE SdTransactions SET IsStockProcessed=IsStockProcessed";
                        // Cost and storage area are written only when positive. With neither, the
                        // update changes no column, and the processed flag already set by
                        // setStockUpdated stays as it is.
                        if (cost > 0)
                            cmdText += ",CostPrice=@CostPrice";
                        if (t.StorageAreaID > 0)
                            cmdText += ",StorageAreaID=@StorageAreaID";
                        cmdText += " WHERE TransactionID=@TransactionID";
                        db.CreateCommand(cmdText, null);
                        db.AddParameter("@CostPrice", DbType.Decimal, cost, System.Data.ParameterDirection.Input);
                        db.AddParameter("@StorageAreaID", DbType.Int32, t.StorageAreaID, System.Data.ParameterDirection.Input);
                        db.AddParameter("@TransactionID", DbType.Int32, t.TransactionID, System.Data.ParameterDirection.Input);
                        db.ExecuteNonQuery();
                        // The same filter is loaded again. Because the handled line is now
                        // flagged, the next pass gets the following line or an empty list.
                        lst = trans.LoadTransactions(where, 1);
                    }
                }
            }
            catch (Exception ex) { Utils.WriteLog(ex, Utils.LogType.Error); }
            finally { mStockBusy = false; }
        }


        /// <summary>
        /// Flags every transaction in the list as stock-processed through the caller's handle, one
        /// update per line, and always returns true. A null or empty list does nothing.
        /// </summary>
        private static bool setStockUpdated(List<SdhTransaction> pFilteredTrans, DatabaseHandlers.DatabaseInterface.IDatabase pDB)
        {
            if (pFilteredTrans != null && pFilteredTrans.Count > 0)
            {
                foreach (SdhTransaction pos in pFilteredTrans)
                {
                    var cmdText = "UPDATE SdTransactions SET IsStockProcessed=@IsStockProcessed";
                    cmdText += " WHERE TransactionID=@TransactionID";
                    pDB.CreateCommand(cmdText, null);
                    pDB.AddParameter("@IsStockProcessed", DbType.Boolean, true, System.Data.ParameterDirection.Input);
                    pDB.AddParameter("@TransactionID", DbType.Int32, pos.TransactionID, System.Data.ParameterDirection.Input);
                    pDB.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the transaction list in on-screen order when the screen holds a separator row,
        /// and replaces the caller's list through ref.
        /// </summary>
        private static void orderByView(ref List<SdhTransaction> pTrans, List<Structs.PosTransactionListViewDetails> pTransactionListViewDetails)
        {
            var containsSeparator = false;

            // Reordering only happens when the on-screen list holds a separator row.
            for (var i = 0; i < pTransactionListViewDetails.Count; i++)
            {
                if (pTransactionListViewDetails[i].Text == mSeparatorText)
                {
                    containsSeparator = true;
                    break;
                }
            }

            if (!containsSeparator) return;

            var trans = new List<SdhTransaction>();
            foreach (var item in pTransactionListViewDetails)
            {
                if (item.IsProcessed) continue;

                // Transactions are collected in screen order. Lines without a product or ID, and
                // screen rows already processed, are left out.
                foreach (var t in pTrans)
                {
                    // A transaction is added once for each unprocessed screen row that carries its
                    // ID, so duplicate rows on screen give duplicates here.
                    if (t.TransactionID > 0 && item.TransactionId > 0 && t.ProductID > 0 && t.TransactionID == item.TransactionId)
                        trans.Add(t);
                }
            }

            // The original list is kept when nothing matched, so the caller is never handed an
            // empty list.
            if (trans.Count > 0) pTrans = trans;
        }

        /// <summary>
        /// Creates and saves an invoice for a closed table whose unsettled lines balance to zero.
        /// Returns the invoice ID, or -1 when any condition fails.
        /// </summary>
        public static int CreateInvoiceForPOSApp(int pPosTabID, int pActiveUserID)
        {
            // A non-positive ID returns -1 before any database work.
            if (pPosTabID <= 0) return -1;

            var posTab = new SdhPosTab();
            // The load result is not checked: a missing table leaves Closed false, so the next
            // test returns -1.
            posTab.Load(pPosTabID);
            // Only closed tables are invoiced. Closed is cleared on the in-memory copy only,
            // because the table is not saved here.
            if (!posTab.Closed) return -1;

            posTab.Closed = false;

            var transIDs = new List<int>();
            decimal balance = 0;
            
            try
            {
                // Uses the same unsettled-line filter as the list totals, so the balance here
                // equals the total those lists show.
                var cmdText = "SELECT TransactionID, Amount FROM SdTransactions WHERE PosTabID=" + pPosTabID.ToString();
                cmdText += " AND Cancel_TransactionID IS NULL AND SdTransactions.ReservationID IS NULL AND SdTransactions.AccountID IS NULL";

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        // An empty result leaves the list empty and the balance 0, and the count
                        // check below then blocks the invoice.
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                transIDs.Add(db.SQLGetId(dr, 0));
                                // For example, lines of 80.00, 20.00 and -100.00 sum to 0, so the
                                // invoice is made over all three lines.
                                balance += db.SQLGetDecimal(dr, 1);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Exception);
            }

            // An invoice is made only when the unsettled lines sum to zero, that is, when the
            // table has been fully paid. A read error leaves the list empty, so no invoice is
            // made.
            if (SdlCache.IsZero(balance) && transIDs.Count > 0)
            {
                var invoice = new SdhInvoice();
                foreach (int transactionID in transIDs)
                {                    
                    // Non-positive IDs read from the database are skipped and never added to the
                    // invoice.
                    if (transactionID > 0)
                        invoice.AddTransaction(transactionID);
                }

                // Only an invoice that holds at least one transaction after the adds is saved.
                if (invoice.Transactions != null && invoice.Transactions.Count > 0)
                {
                    // The invoice comment is the table's trimmed name, prefixed with "Sale : ".
                    invoice.Comments = "Sale : " + posTab.Name.Trim();
                    string msg;
                    // The save message is not passed back. A failed save falls through to -1.
                    if (invoice.SaveInvoice(pActiveUserID, out msg))
                    {
                        //We should send details through for confirming Sale is complete
                        var ps = new PosSocketAPI();
                        if (ps.CanBeUsed)
                        {                            
                            string errMsg;                            
                            // The table is sent with its in-memory Closed set to false, and any
                            // error message returned is discarded.
                            ps.PostTable(posTab, -1, "", out errMsg);
                        }
                        // The invoice ID is returned even if notifying the socket API does not
                        // succeed.
                        return invoice.InvoiceID;
                    }
                }
            }


            return -1;
        }

#region "Posting"

        /// <summary>
        /// Posts one telephone or POS interface charge to a reservation. The charge row is read by
        /// its ID, and an income transaction is built with the first active tax of the matching
        /// product type. It is saved against the reservation, and the interface row is then marked
        /// as posted. Returns whether the transaction was saved.
        /// </summary>
        public static bool PostInterfaceReservation(bool pIsTelephone, int pTag, int pPosTelID, int pActiveUserID)
        {
            var reservationID = -1;
            var transID = -1;

            var prodTypeID = -1;
            Decimal cost = 0;
            var postSuccess = false;
            var commentsStr = "";
            var sql = "";
            // Defaults to now and is replaced by the charge's effective date when one is stored.
            var DateEffective = DateTime.Now;

            // pTag is the reservation that receives the charge.
            reservationID = pTag;

            try
            {
                // Telephone and POS charges live in separate tables with matching columns, so one
                // reader layout serves both.
                if (pIsTelephone)
                    sql = "SELECT TelTransactionID,Description,Cost,TaxAmount,EffDate FROM SdTelTransactions WHERE TelTransactionID=" + pPosTelID.ToString();
                else
                    sql = "SELECT PosTransactionID,Description,Cost,TaxAmount,EffDate FROM SdPosTransactions WHERE PosTransactionID=" + pPosTelID.ToString();

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(sql, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            if (dr.Read())
                            {
                                // A missing charge row leaves transID at -1, so nothing is posted
                                // and false is returned.
                                transID = db.SQLGetId(dr, 0);
                                commentsStr = db.SQLGetString(dr, 1).Trim();
                                cost = db.SQLGetDecimal(dr, 2);
                                // When the effective date is SqlDateTime.MinValue, it is replaced
                                // by the current time.
                                DateEffective = db.SQLGetDateTime(dr, 4) != SqlDateTime.MinValue ? db.SQLGetDateTime(dr, 4) : DateTime.Now;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not find transaction", ex);
            }

            if (transID > 0)
            {
                var trans = new SdhTransaction();

                trans.Initialise(Enums.TransactionTypes.Income);

                // The transaction is stamped with the active venue's current session.
                trans.SessionTransID = SdlCache.ActiveVenue.ActiveSessionTransID;
                trans.UserID = pActiveUserID;
                trans.DateEffective = DateEffective;
                trans.Comments = commentsStr.Trim();
                trans.Amount = cost;

                // The product is the generic telephone or POS charge product, and its product type
                // decides which taxes apply.
                if (pIsTelephone)
                    prodTypeID = SdhProduct.GetTELProductID();
                else
                    prodTypeID = SdhProduct.GetPOSProductID();

                var taxes = SdhTaxes.GetTaxInfos(SdlCache.GetProductTypeID(prodTypeID), -1);
                if (taxes != null)
                {
                    // Only the first tax for the product type is applied, and only when it is
                    // active. Any further taxes are ignored.
                    for (var i = 0; i < taxes.Count; i++)
                    {
                        if (taxes[i].mIsActive && i == 0 && taxes[i].mIsActive)
                        {
                            // The tax ID, amount, label and percentage all come from this single
                            // tax entry.
                            trans.Tax1ID = taxes[i].mTaxID;
                            var lblStr = trans.TaxLabel;
                            bool passThru;
                            // Tax is calculated on the charge amount at the current time and for
                            // the transaction's quantity, and the label comes back through ref.
                            trans.Tax1 = SdlCache.CalculateTax(out passThru, trans.Amount, taxes[i].mTaxID, -1, DateTime.Now, ref lblStr, trans.Quantity);
                            trans.TaxLabel = lblStr;
                            trans.Tax1Perc = taxes[i].mPercentage;
                        }
                    }
                }

                var guestID = -1;

                // The reservation is loaded by ID. Its agent and conference details shape how the
                // charge is saved.
                var res = new SdhReservation(reservationID);
                if (res != null)
                {
                    // POS charges are saved against the reservation's agent. Telephone charges
                    // keep guestID at -1.
                    if (!pIsTelephone)
                        guestID = res.AgentID;

                    // Conference reservations also link the charge to the conference reservation
                    // ID.
                    if (res.IsConference)
                        trans.ConfResID = res.ConfResID;
                }

                var success = false;

                //If CC, do this : Modify via socket
                if (trans.PaymentDeviceID > 0 && trans.PaymentTypeID > 0)
                {
                    // Payment device type 2 is saved directly. Any other device must take the
                    // amount over its socket first, and the saved amount is the one the device
                    // returns.
                    if (SdlCache.GetPaymentDeviceType(trans.PaymentDeviceID) == 2)
                        success = trans.SaveNew(guestID, reservationID, prodTypeID, -1, false, pActiveUserID);
                    else
                    {
                        var ccRef = string.Empty;
                        // With no socket connections, the charge is not saved and false is
                        // returned.
                        if (SdlCache.SocketConnections != null && SdlCache.SocketConnections.Count > 0)
                        {
                            // Every socket connection whose device ID matches is tried in turn.
                            for (var i = 0; i < SdlCache.SocketConnections.Count; i++)
                            {
                                if (SdlCache.SocketConnections[i].DeviceID == trans.PaymentDeviceID)
                                {
                                    // A disconnected handler is restarted for the next attempt,
                                    // but this charge is not saved, so the method returns false.
                                    if (SdlCache.SocketConnections[i].Handler.Connected)
                                    {
                                        // A payment interface is created around the connected
                                        // socket for this one sale.
                                        var iface = new SuhPayBayInterface(SdlCache.SocketConnections[i].Handler);
                                        decimal amount;
                                        decimal gratuityAmt;
                                        if (iface.startTransaction(Enums.PayBayTransactionType.Sale, trans, out ccRef, out amount, out gratuityAmt))
                                        {
                                            // The amount the device approved replaces the charge
                                            // amount before the save, and the device's card
                                            // reference is stored with it.
                                            trans.Amount = amount;

                                            trans.CreditCardReference = ccRef;

                                            // A gratuity returned by the device is added only
                                            // after the charge has saved.
                                            success = trans.SaveNew(guestID, reservationID, prodTypeID, -1, false, pActiveUserID);

                                            //Save gratuity if any.
                                            if (success && gratuityAmt > 0)
                                                SdhTransaction.AddGratuity(trans, gratuityAmt);
                                        }
                                        else
                                        {
                                            SBase.Utils.WriteLog("Trans Failed", Utils.LogType.ConnectionSocket);
                                            if (!iface.Handler.Connected)
                                                SdlCache.RestartSocketConection(SdlCache.SocketConnections[i]);
                                        }
                                    }
                                    else
                                    {
                                        SBase.Utils.WriteLog("Handler NOT Connected", Utils.LogType.ConnectionSocket);
                                        SdlCache.RestartSocketConection(SdlCache.SocketConnections[i]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            SBase.Utils.WriteLog("NO Socket Connections", Utils.LogType.ConnectionSocket);
                        }                        
                    }
                }
                else
                {
                    trans.CreditCardReference = string.Empty;
                    // Without a payment device and type, no card reference is stored and the
                    // charge is saved directly.
                    success = trans.SaveNew(guestID, reservationID, prodTypeID, -1, false, pActiveUserID);
                }

                if (success)
                    postSuccess = true;
                else
                    postSuccess = false;

                if (postSuccess)
                {
                    try
                    {
                        // After a successful post, the interface row is linked to the reservation
                        // and marked posted, so it drops out of the unposted list.
                        if (pIsTelephone)
                            sql = "UPDATE SdTelTransactions SET AccountID=" + Utils.SQLSetIdStr(-1)
                                    + ",ReservationID=" + Utils.SQLSetIdStr(reservationID)
                                    + ",IsPosted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true)
                                    + " WHERE TelTransactionID=" + transID.ToString();
                        else
                            sql = "UPDATE SdPosTransactions SET AccountID=" + Utils.SQLSetIdStr(-1)
                                    + ",ReservationID=" + Utils.SQLSetIdStr(reservationID)
                                    + ",IsPosted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true)
                                    + " WHERE PosTransactionID=" + transID.ToString();

                        // The update runs through ExecuteReader. An UPDATE returns no rows, so the
                        // read below finds nothing.
                        using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                        {
                            db.CreateCommand(sql, null);
                            using (DbDataReader dr = db.ExecuteReader())
                            {
                                if (dr != null && dr.HasRows)
                                {
                                    dr.Read();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The charge has already been saved when this throws, so the caller sees
                        // an exception for a charge that is posted but not marked on its interface
                        // row.
                        throw new Exception("Could not delete values", ex);
                    }
                }
            }
            return postSuccess;
        }

        /// <summary>
        /// Works like PostInterfaceReservation but saves the charge against a debtor account with
        /// no reservation. It then marks the interface row with the account and a reservation of
        /// -1.
        /// </summary>
        public static bool PostInterfaceAccount(bool pIsTelephone, int pTag, int pPosTelID, int pActiveUserID)
        {
            var accountID = -1;
            var transID = -1;

            var prodTypeID = -1;
            Decimal cost = 0;
            var postSuccess = false;
            var commentsStr = "";
            var sql = "";
            var DateEffective = DateTime.Now;

            // pTag is the debtor account that receives the charge.
            accountID = pTag;

            try
            {
                if (pIsTelephone)
                    sql = "SELECT TelTransactionID,Description,Cost,TaxAmount,EffDate FROM SdTelTransactions WHERE TelTransactionID=" + pPosTelID.ToString();
                else
                    sql = "SELECT PosTransactionID,Description,Cost,TaxAmount,EffDate FROM SdPosTransactions WHERE PosTransactionID=" + pPosTelID.ToString();

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(sql, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            // All rows are read, so the last row's values are the ones used. The
                            // filter is on the key column, so at most one row is expected.
                            while (dr.Read())
                            {
                                transID = db.SQLGetId(dr, 0);
                                // The description is trimmed later, when it becomes the
                                // transaction's comments.
                                commentsStr = db.SQLGetString(dr, 1);
                                cost = db.SQLGetDecimal(dr, 2);
                                // A stored minimum date is replaced by the current time, as in the
                                // reservation path.
                                DateEffective = db.SQLGetDateTime(dr, 4) != SqlDateTime.MinValue ? db.SQLGetDateTime(dr, 4) : DateTime.Now;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not find transaction", ex);
            }

            // With no charge row, nothing is saved and false is returned without an exception.
            if (transID > 0)
            {
                var trans = new SdhTransaction();

                trans.Initialise(Enums.TransactionTypes.Income);

                trans.SessionTransID = SdlCache.ActiveVenue.ActiveSessionTransID;
                trans.UserID = pActiveUserID;
                trans.DateEffective = DateEffective;
                trans.Comments = commentsStr.Trim();
                trans.Amount = cost;

                if (pIsTelephone)
                    prodTypeID = SdhProduct.GetTELProductID();
                else
                    prodTypeID = SdhProduct.GetPOSProductID();

                // The same tax rule as for reservations applies: only the first tax of the product
                // type is used, and only when it is active.
                var taxes = SdhTaxes.GetTaxInfos(SdlCache.GetProductTypeID(prodTypeID), -1);

                if (taxes != null)
                {
                    for (var i = 0; i < taxes.Count; i++)
                    {
                        if (taxes[i].mIsActive && i == 0 && taxes[i].mIsActive)
                        {
                            trans.Tax1ID = taxes[i].mTaxID;
                            var lblStr = trans.TaxLabel;
                            bool passThru;
                            trans.Tax1 = SdlCache.CalculateTax(out passThru, trans.Amount, taxes[i].mTaxID, -1, DateTime.Now, ref lblStr, trans.Quantity);
                            trans.TaxLabel = lblStr;
                            trans.Tax1Perc = taxes[i].mPercentage;
                        }
                    }
                }

                var success = false;

                //If CC, do this : Modify via socket
                if (trans.PaymentDeviceID > 0 && trans.PaymentTypeID > 0)
                {
                    if (SdlCache.GetPaymentDeviceType(trans.PaymentDeviceID) == 2)
                        success = trans.SaveNew(accountID, -1, prodTypeID, -1, false, pActiveUserID);
                    else
                    {
                        var ccRef = string.Empty;
                        if (SdlCache.SocketConnections != null && SdlCache.SocketConnections.Count > 0)
                        {
                            for (var i = 0; i < SdlCache.SocketConnections.Count; i++)
                            {
                                if (SdlCache.SocketConnections[i].DeviceID == trans.PaymentDeviceID)
                                {
                                    if (SdlCache.SocketConnections[i].Handler.Connected)
                                    {
                                        var iface = new SuhPayBayInterface(SdlCache.SocketConnections[i].Handler);
                                        decimal amount;
                                        decimal gratuityAmt;
                                        if (iface.startTransaction(Enums.PayBayTransactionType.Sale, trans, out ccRef, out amount, out gratuityAmt))
                                        {
                                            trans.Amount = amount;

                                            trans.CreditCardReference = ccRef;

                                            success = trans.SaveNew(accountID, -1, prodTypeID, -1, false, pActiveUserID);

                                            //Save gratuity if any.
                                            if (success && gratuityAmt > 0)
                                                SdhTransaction.AddGratuity(trans, gratuityAmt);
                                        }
                                        else
                                        {
                                            SBase.Utils.WriteLog("Trans Failed", Utils.LogType.ConnectionSocket);
                                            if(!iface.Handler.Connected)
                                                SdlCache.RestartSocketConection(SdlCache.SocketConnections[i]);
                                        }
                                    }
                                    else
                                    {
                                        SBase.Utils.WriteLog("Handler NOT Connected", Utils.LogType.ConnectionSocket);
                                        SdlCache.RestartSocketConection(SdlCache.SocketConnections[i]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            SBase.Utils.WriteLog("NO Socket Connections", Utils.LogType.ConnectionSocket);
                        }
                    }
                }
                else
                {
                    trans.CreditCardReference = string.Empty;
                    // No guest or agent is involved here. The account ID is passed as the first
                    // argument and the reservation as -1.
                    success = trans.SaveNew(accountID, -1, prodTypeID, -1, false, pActiveUserID);
                }

                if (success)
                    postSuccess = true;
                else
                    postSuccess = false;

                if (postSuccess)
                {
                    try
                    {
                        // The posted row is linked to the account, and its reservation is cleared
                        // to -1.
                        if (pIsTelephone)
                            sql = "UPDATE SdTelTransactions SET AccountID=" + Utils.SQLSetIdStr(accountID)
                                    + ",ReservationID=" + Utils.SQLSetIdStr(-1)
                                    + ",IsPosted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true)
                                    + " WHERE TelTransactionID=" + transID.ToString();
                        else
                            sql = "UPDATE SdPosTransactions SET AccountID=" + Utils.SQLSetIdStr(accountID)
                                    + ",ReservationID=" + Utils.SQLSetIdStr(-1)
                                    + ",IsPosted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true)
                                    + " WHERE PosTransactionID=" + transID.ToString();

                        using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                        {
                            db.CreateCommand(sql, null);
                            using (DbDataReader dr = db.ExecuteReader())
                            {
                                if (dr != null && dr.HasRows)
                                {
                                    dr.Read();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // As with reservations, this is thrown after the charge has already been
                        // saved.
                        throw new Exception("Could not delete values", ex);
                    }
                }
            }
            return postSuccess;
        }


#endregion


        /// <summary>
        /// Lists the reservations a given interface charge could be posted to, chosen around the
        /// charge's effective date. An unknown charge gives an empty list.
        /// </summary>
        public static List<Structs.InterfaceResersPostStruct> GetInterfacePostResersList(bool pIsTelephone, int pPosTelID)
        {
            string cmdText;
            var found = false;
            var fromDate = DateTime.Now;
            var reservationList = new List<Structs.InterfaceResersPostStruct>();

            try
            {
                if (pIsTelephone)
                    cmdText = "SELECT EffDate FROM SdTelTransactions WHERE TelTransactionID=" + pPosTelID.ToString();
                else
                    cmdText = "SELECT EffDate FROM SdPosTransactions WHERE PosTransactionID=" + pPosTelID.ToString();

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            if (dr.Read())
                            {
                                found = true;
                                // The charge date is the centre of the week-either-side window
                                // used below.
                                fromDate = db.SQLGetDateTime(dr, 0);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not find transaction", ex);
            }

            if (found)
            {
                try
                {
                    cmdText = "SELECT ReservationID,Firstname,Lastname,Name,DateArrival,DateDepart,GroupName FROM SdReservations";
                    // Contacts come from the shared contacts table, whose name SdlCache resolves.
                    cmdText += " INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") +
                               " ON SdReservations.ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID";
                    // The full outer join keeps reservations that have no product, which is why
                    // the group-name fallback below is needed.
                    cmdText += " FULL OUTER JOIN SdlProducts ON SdlProducts.ProductID=SdReservations.ProductID";
                    // The guests offered are those in house within a week either side of the
                    // charge date. For example, a charge on the 10th lists stays that arrive by
                    // the 17th and depart after the 3rd.
                    cmdText += " WHERE DateArrival<=@DateArrival AND DateDepart>@DateDepart";
                    // Only active reservations that are not conference rooms are offered, sorted
                    // by last name.
                    cmdText += " AND SdReservations.IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);
                    cmdText += " AND SdReservations.IsConfRoom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
                    cmdText += " ORDER BY Lastname";

                    using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                    {
                        db.CreateCommand(cmdText, null);
                        // Both bounds are cut to midnight by Date, so the window covers whole
                        // days.
                        db.AddParameter("@DateArrival", System.Data.DbType.DateTime, fromDate.AddDays(7).Date, ParameterDirection.Input);
                        db.AddParameter("@DateDepart", System.Data.DbType.DateTime, fromDate.AddDays(-7).Date, ParameterDirection.Input);

                        using (DbDataReader dr = db.ExecuteReader())
                        {
                            if (dr != null && dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    var roomName = "";
                                    var resData = new Structs.InterfaceResersPostStruct();
                                    // When a reservation has no product name, the group name is
                                    // shown instead.
                                    if (db.SQLGetString(dr, 3) == "") roomName = db.SQLGetString(dr, 6).Trim(); else roomName = db.SQLGetString(dr, 3).Trim();
                                    resData.ReservationID = db.SQLGetId(dr, 0);
                                    resData.Firstname = db.SQLGetString(dr, 1).Trim();
                                    resData.Lastname = db.SQLGetString(dr, 2).Trim();
                                    resData.Name = roomName;
                                    resData.DateArrival = db.SQLGetDateTime(dr, 4);
                                    resData.DateDepart = db.SQLGetDateTime(dr, 5);
                                    reservationList.Add(resData);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Could not read from database", ex);
                }
            }
            return reservationList;
        }

        /// <summary>
        /// Once the given charge is found to exist, lists the active debtor accounts not blocked
        /// from POS, sorted by name. Otherwise returns an empty list.
        /// </summary>
        public static List<Structs.InterfaceAccountsPostStruct> GetInterfacePostAccountList(bool pIsTelephone, int pPosTelID)
        {            
            var found = false;
            var accList = new List<Structs.InterfaceAccountsPostStruct>();
            string cmdText;
            try
            {
                if (pIsTelephone)
                    cmdText = "SELECT TelTransactionID FROM SdTelTransactions WHERE TelTransactionID=" + pPosTelID.ToString();
                else
                    cmdText = "SELECT PosTransactionID FROM SdPosTransactions WHERE PosTransactionID=" + pPosTelID.ToString();

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        // The transaction only has to exist. When it does, every active, unblocked
                        // debtor account is listed.
                        if (dr != null && dr.HasRows)
                        {
                            found = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not find transaction", ex);
            }

            if (found)
            {
                try
                {
                    // Accounts are read from the shared accounts table, whose name SdlCache
                    // resolves.
                    cmdText = "SELECT AccountNumber,Name,AccountID FROM  " + SdlCache.GetSharedTableName("SdAccounts");
                    cmdText += " WHERE BlockPos=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
                    cmdText += " AND IsDebtor=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);
                    cmdText += " AND IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);
                    // Sorted by account name.
                    cmdText += " ORDER BY Name";

                    using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                    {
                        db.CreateCommand(cmdText, null);
                        using (DbDataReader dr = db.ExecuteReader())
                        {
                            if (dr != null && dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    var accData = new Structs.InterfaceAccountsPostStruct();
                                    accData.AccountNumber = db.SQLGetString(dr, 0).Trim();
                                    // Account numbers are trimmed, and names are returned as
                                    // stored.
                                    accData.Name = db.SQLGetString(dr, 1);
                                    accData.AccountID = db.SQLGetId(dr, 2);
                                    accList.Add(accData);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Could not read from database", ex);
                }
            }
            return accList;
        }

        /// <summary>
        /// Lists telephone charges for the interface screen. Without pUnpostedChecked it lists
        /// charges from the filter date onward; with it, every unposted charge plus posted ones
        /// from that date.
        /// </summary>
        public static List<Structs.TELInterfaceStruct> GetTELInterfaceList(DateTime pFilterDate, bool pUnpostedChecked)
        {
            
            var telInterfaceList = new List<Structs.TELInterfaceStruct>();
            string cmdText;
            try
            {
                if (pUnpostedChecked)
                {
                    cmdText = "SELECT EffDate,ReservationID,AccountID,Extention,Description,Cost,PosName,IsPosted,TelTransactionID FROM SdTelTransactions";
                    cmdText += " WHERE IsPosted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
                    // Unposted rows are always included, whatever their date. Posted rows are
                    // included only from the filter date onward.
                    cmdText += " OR (EffDate>=@EffDate AND IsPosted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ")";
                }
                else
                {
                    cmdText = "SELECT EffDate,ReservationID,AccountID,Extention,Description,Cost,PosName,IsPosted,TelTransactionID FROM SdTelTransactions";
                    cmdText += " WHERE EffDate>=@EffDate";
                }

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    // The date is bound once and is used by whichever filter was built.
                    db.AddParameter("@EffDate", System.Data.DbType.DateTime, pFilterDate, ParameterDirection.Input);

                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                var telInterface = new Structs.TELInterfaceStruct();

                                telInterface.DateEffective = db.SQLGetDateTime(dr, 0);
                                telInterface.ReservationID = db.SQLGetId(dr, 1);
                                telInterface.AccountID = db.SQLGetId(dr, 2);
                                // The posted-to text prefers the reservation, shown as "Folio - "
                                // and its ID, then the account name, and otherwise a single space.
                                if (telInterface.ReservationID > 0)
                                    telInterface.PostedToStr = "Folio - " + telInterface.ReservationID;
                                else
                                    if (telInterface.AccountID > 0)
                                    telInterface.PostedToStr = GarletorAccount.GetName(telInterface.AccountID);
                                else
                                    telInterface.PostedToStr = " ";
                                // The extension is read as a numeric ID and shown as text.
                                telInterface.From = db.SQLGetId(dr, 3).ToString();
                                telInterface.Comments = db.SQLGetString(dr, 4);
                                telInterface.Amount = db.SQLGetDecimal(dr, 5);
                                telInterface.PosName = db.SQLGetString(dr, 6);
                                telInterface.IsPosted = dr.GetBoolean(7);
                                // The telephone charge's own ID is stored in the struct's
                                // PosTransactionID field.
                                telInterface.PosTransactionID = db.SQLGetId(dr, 8);
                                // Tag -1 marks a row that is already posted. Any other Tag is the
                                // row's ID, used to post it.
                                if (telInterface.IsPosted)
                                    telInterface.Tag = -1;
                                else
                                    telInterface.Tag = telInterface.PosTransactionID;
                                telInterfaceList.Add(telInterface);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not read from database", ex);
            }
            return telInterfaceList;
        }

        /// <summary>
        /// Lists POS charges for the interface screen from one of two sources, chosen by
        /// pPOSSocketInterface.
        /// </summary>
        public static List<Structs.POSInterfaceStruct> GetPOSInterfaceList(DateTime pFilterDate, bool pPOSSocketInterface, bool pUnpostedChecked)
        {
            string cmdText;
            var posInterfaceList = new List<Structs.POSInterfaceStruct>();

            try
            {
                if (!pPOSSocketInterface)
                {
                    // File mode reads SdPosTransactions with the same posted and date rules as the
                    // telephone list.
                    cmdText = "SELECT EffDate,ReservationID,AccountID,Reference,Description,Cost,PosName,IsPosted,PosTransactionID FROM SdPosTransactions";
                    if (pUnpostedChecked)
                    {
                        cmdText += " WHERE IsPosted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
                        cmdText += " OR (EffDate>=@EffDate AND IsPosted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ")";
                    }
                    else { cmdText += " WHERE EffDate>=@EffDate"; }

                    using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                    {
                        db.CreateCommand(cmdText, null);
                        db.AddParameter("@EffDate", System.Data.DbType.DateTime, pFilterDate, ParameterDirection.Input);
                        using (DbDataReader dr = db.ExecuteReader())
                        {
                            if (dr != null && dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    var POSInterface = new Structs.POSInterfaceStruct();
                                    POSInterface.DateEffective = db.SQLGetDateTime(dr, 0);
                                    POSInterface.ReservationID = db.SQLGetId(dr, 1);
                                    POSInterface.AccountID = db.SQLGetId(dr, 2);
                                    if (POSInterface.ReservationID > 0)
                                        POSInterface.PostedToStr = "Folio - " + POSInterface.ReservationID;
                                    else
                                        if (POSInterface.AccountID > 0)
                                        POSInterface.PostedToStr = GarletorAccount.GetName(POSInterface.AccountID);
                                    else
                                        POSInterface.PostedToStr = " ";
                                    // The POS reference is shown as the source of the charge.
                                    POSInterface.From = db.SQLGetString(dr, 3);
                                    POSInterface.Comments = db.SQLGetString(dr, 4);
                                    POSInterface.Amount = db.SQLGetDecimal(dr, 5);
                                    POSInterface.PosName = db.SQLGetString(dr, 6);
                                    POSInterface.IsPosted = dr.GetBoolean(7);
                                    POSInterface.PosTransactionID = db.SQLGetId(dr, 8);

                                    // Posted rows get Tag -1, and unposted rows carry their own
                                    // ID, as in the telephone list.
                                    if (POSInterface.IsPosted)
                                        POSInterface.Tag = -1;
                                    else
                                        POSInterface.Tag = POSInterface.PosTransactionID;
                                    posInterfaceList.Add(POSInterface);
                                }
                            }
                        }
                    }
                }
                else
                {

                    // Socket interfaces have no interface table, so charges are read from
                    // transactions against the POS product. They are always shown as posted (Tag
                    // -1).
                    int pProductID = SdhProduct.GetPOSProductID();

                    cmdText = "SELECT DateEffective,ReservationID,AccountID,Comments,Amount FROM SdTransactions";
                    // Charges are matched on the generic POS product from the filter date onward.
                    // The product ID is appended as integer text.
                    cmdText += " WHERE DateEffective>=@DateEffective AND ProductID=" + pProductID;

                    using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                    {
                        db.CreateCommand(cmdText, null);
                        db.AddParameter("@DateEffective", System.Data.DbType.DateTime, pFilterDate, ParameterDirection.Input);
                        using (DbDataReader dr = db.ExecuteReader())
                        {
                            if (dr != null && dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    var POSInterface = new Structs.POSInterfaceStruct();
                                    POSInterface.DateEffective = db.SQLGetDateTime(dr, 0);
                                    POSInterface.ReservationID = db.SQLGetId(dr, 1);
                                    POSInterface.AccountID = db.SQLGetId(dr, 2);
                                    if (POSInterface.ReservationID > 0)
                                        POSInterface.PostedToStr = "Folio - " + POSInterface.ReservationID;
                                    else
                                        if (POSInterface.AccountID > 0)
                                        POSInterface.PostedToStr = GarletorAccount.GetName(POSInterface.AccountID);
                                    else
                                        POSInterface.PostedToStr = " ";
                                    // Socket rows have no source, POS name or posted flag, so From
                                    // is a single space and the other fields keep their defaults.
                                    POSInterface.From = " ";
                                    POSInterface.Comments = db.SQLGetString(dr, 3);
                                    POSInterface.Amount = db.SQLGetDecimal(dr, 4);

                                    POSInterface.Tag = -1;
                                    posInterfaceList.Add(POSInterface);
                                }
                            }
                        }
                    }   
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not read from database", ex);
            }

            return posInterfaceList;
        }

        /// <summary>
        /// Archives old, emptied interface folders under a History folder inside the POS directory,
        /// and creates History when it is missing. Returns true, or rethrows any file error with
        /// its own message.
        /// </summary>
        public static bool ClearPOSInterfaceFiles()
        {
            try
            {
                var posFolder = SdhProduct.GetPOSDirectory();
                // Paths are built by plain concatenation, so the directory must already end with a
                // separator for History to sit inside it.
                if (posFolder != null && Directory.Exists(posFolder))
                {
                    // History is created only once. Later calls find it and move on.
                    var contains = Directory.Exists(posFolder + "History");
                    if (!contains)
                    {
                        Directory.CreateDirectory(posFolder + "History");
                    }
                    var dInfo = new DirectoryInfo(posFolder);
                    // Only direct subfolders are examined, and History itself is skipped.
                    var dirctory = dInfo.GetDirectories();
                    foreach (var item in dirctory)
                    {
                        if (item.Name != "History")
                        {
                            // Only folders that are older than yesterday and hold no .txt files
                            // are archived.
                            if ((item.CreationTime.Date < DateTime.Today.Date.AddDays(-1)))
                            {
                                // Only .txt files in the folder's top level are checked.
                                // Subfolders are not searched.
                                var fInfo = item.GetFiles("*.txt");
                                // For example, a folder created three days ago that still holds
                                // one .txt file stays where it is.
                                if (fInfo == null || fInfo.Length == 0)
                                {
                                    // The folder's .fol file is moved first, and only when History
                                    // has no file of that name yet. An existing archive is never
                                    // overwritten.
                                    if (File.Exists(posFolder + item.Name + ".fol") && !(File.Exists(posFolder + "History\\" + item.Name + ".fol")))
                                        File.Move(posFolder + item.Name + ".fol", posFolder + "History\\" + item.Name + ".fol");

                                    // A folder whose name already exists inside History stays
                                    // where it is.
                                    if (!Directory.Exists(posFolder + "History\\" + item.Name))
                                        item.MoveTo(posFolder + "History\\" + item.Name);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            return true;
        }

        /// <summary>
        /// Reports whether the active venue's POS setup uses a socket instead of files. Errors are
        /// rethrown with the same message.
        /// </summary>
        public static bool IsPosSocket()
        {
            var isSocket = false;
            try
            {
                // The venue ID comes from the active venue in SdlCache.
                var cmdText = "SELECT PosFileType FROM SdPosSetup WHERE VenueID=" + SdlCache.ActiveVenue.VenueID.ToString();
                
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                // PosFileType 1 means socket mode. Any other value, or no setup
                                // row for the venue, means file mode.
                                isSocket = db.SQLGetId(dr, 0) == 1;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
            return isSocket;
        }

        /// <summary>
        /// A missing row or a NULL value counts as not closed.
        /// </summary>
        public static bool IsClosed(int pPosTabID)
        {
            if (pPosTabID <= 0)
                return false;

            var isClosed = false;
            try
            {
                var cmdText = "SELECT Closed FROM SdPosTabs WHERE PosTabID=" + pPosTabID.ToString();
                
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                isClosed = !dr.IsDBNull(0) ? dr.GetBoolean(0) : false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { Utils.WriteLog(ex, Utils.LogType.Exception); throw new Exception("Error checking if PosTabID : " + pPosTabID.ToString() + ", is closed", ex); }
            return isClosed;
        }

        /// <summary>
        /// Takes or releases the hold on a table and returns whether the row changed. Errors inside
        /// the try are logged and give false.
        /// </summary>
        public static bool UpdateHeldByUserID(int pPosTabID, bool pTakeHold, int pActiveUserID)
        {
            var isUpdated = false;
            var heldByUserID = -1;
            // The previous holder is read before the update. The activity log is only written when
            // the hold passes from another user to this one.
            var prevHolderUserID = GetHeldByUserID(pPosTabID);

            // The previous-holder lookup above runs outside the try block, so a database error in
            // it escapes as an exception instead of giving false.
            if (pPosTabID <= 0 || pActiveUserID <= 0)
                return false;

            // Releasing a hold writes -1. Taking a hold writes the active user.
            if (pTakeHold)
            {
                if (pActiveUserID <= 0)
                    return false;

                heldByUserID = pActiveUserID;
            }

            try
            {
                if (pPosTabID > 0)
                {                    
                    using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                    {
                        // The update is unconditional: taking a hold replaces any existing holder
                        // instead of failing when another user holds the table.
                        db.CreateCommand("UPDATE SdPosTabs SET HeldByUserID=" + Utils.SQLSetIdStr(heldByUserID) + " WHERE PosTabID=" + pPosTabID.ToString(), null);
                        isUpdated = db.ExecuteNonQuery() > 0;

                        //Update table log
                        if (isUpdated & pTakeHold && prevHolderUserID > 0)
                        {
                            // The entry names the table and the active user, and is tagged with
                            // the table ID and that user.
                            SdlActivityLog.AddActivity("Table : " + GetName(pPosTabID) + " - User, " + SdlUsers.getUserFirstLastName(pActiveUserID) + ", has taken hold of this table.", Enums.ActivityCategory.POS, pTag: pPosTabID, pUserID: pActiveUserID);
                        }
                    }
                }
            }
            catch (Exception ex) 
            { 
                Utils.WriteLog(ex, Utils.LogType.Exception); 
                return false; 
            }
            return isUpdated;
        }

        /// <summary>
        /// A missing row or an ID of zero or less returns -1.
        /// </summary>
        public static int GetHeldByUserID(int pPosTabID)
        {
            if (pPosTabID <= 0)
                return -1;

            var heldByUserID = -1;
            try
            {
                var cmdText = "SELECT HeldByUserID FROM SdPosTabs WHERE PosTabID=" + pPosTabID.ToString();

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                // Only the first row is read, through SQLGetId. Errors are logged,
                                // then rethrown wrapped.
                                heldByUserID = db.SQLGetId(dr, 0);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { Utils.WriteLog(ex, Utils.LogType.Exception); throw new Exception("Error getting Held By User ID", ex); }
            return heldByUserID;
        }

        /// <summary>
        /// Returns the full name of the user who opened the table, or an empty string for a
        /// non-positive ID, a missing row or a NULL user. Errors are wrapped and rethrown.
        /// </summary>
        internal static string GetTableOwnerName(int pPosTabID)
        {
            var stringName = string.Empty;
            if (pPosTabID <= 0)
                return stringName;

            try
            {
                var cmdText = "SELECT UserID FROM SdPosTabs (NOLOCK) WHERE PosTabID=" + pPosTabID.ToString();
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdText, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows && dr.Read() && !dr.IsDBNull(0))
                        {
                            stringName = SdlUsers.getUserFirstLastName(dr.GetInt32(0));
                        }
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Error loading PosTab Owners Name", ex); }
            return stringName;
        }

        /// <summary>
        /// Returns the IDs of active product types with plate control switched on, leaving out
        /// non-positive IDs. Errors are wrapped and rethrown.
        /// </summary>
        public static List<int> GetPlateControlCategories()
        {
            var pCategoiresInPlateControl = new List<int>();
            try
            {
                var cmdText = "SELECT ProductTypeID FROM SdlProductTypes WHERE PlateControl=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true)
                                + " AND IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {

                    db.CreateCommand(cmdText, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            while (dr.Read())
                            {                          
                                if (db.SQLGetId(dr, 0) > 0)
                                {
                                    pCategoiresInPlateControl.Add(db.SQLGetId(dr, 0));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not Get Plate Control Categories", ex);
            }
            return pCategoiresInPlateControl;
        }

        /// <summary>
        /// Applies the same line filter as the PlateControlled column in LoadPosTabs, except that
        /// categories are matched through IN instead of a per-line lookup. There is no ID guard,
        /// and database errors are not wrapped.
        /// </summary>
        public static bool PosTabHasPlateControlItem (int pPosTabID)
        {
            var cmdText = "SELECT TOP 1 TransactionID FROM SdTransactions WHERE PosTabID=" + pPosTabID.ToString() + " AND CategoryID " +
						  "IN (SELECT ProductTypeID FROM SdlProductTypes WHERE PlateControl=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ") " +
						  "AND HasBeenPlated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " " +
						  "AND IsPOSPrinted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " " +
						  "AND Cancel_TransactionID IS NULL AND ProductID IS NOT NULL  AND Comments NOT LIKE '%*%'";

            using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
            {
                db.CreateCommand(cmdText, null);
                using (DbDataReader dr = db.ExecuteReader())
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Returns on the first row, so the answer is whether any qualifying
                            // line exists.
                            return db.SQLGetId(dr, 0) > 0;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a SQL fragment that starts with a comma, to be appended to a select list whose
        /// FROM joins SdReservations and SxReservationContacts, since the subqueries refer to both.
        /// A line with no stock take in its storage area is compared with 2000/01/01, and a stock
        /// take on the product whose small unit is this product also counts.
        /// </summary>
        public static string getCountProductString()
        {
            // These fragments count unconsumed POS product quantities. Lines must be dated after
            // the latest stock take of their storage area and before the end of today, must have
            // no table, and must not be stock-updated or excluded.
            var cmdStrResersion = " FROM SdTransactions WHERE (SdTransactions.ProductID > 0) AND (SdTransactions.Quantity > 0) AND (SdTransactions.StockUpdated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                                  ") AND (SdTransactions.StockExcluded=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                                  ") AND (SdTransactions.DateEffective>(SELECT ISNULL(MAX(SdlStockTake.StockTakeDateTime),'2000/01/01') FROM SdlStockTake WHERE ((SdlStockTake.ProductID=SdTransactions.ProductID) OR (SdlStockTake.ProductID=(SELECT ISNULL(ProductID,-1) FROM SdlProducts (NOLOCK) WHERE SmallUnitProductID=SdTransactions.ProductID))) AND SdlStockTake.StorageAreaID=SdTransactions.StorageAreaID)) AND (SdTransactions.Cancel_TransactionID IS NULL) AND (SdTransactions.DateEffective<DATEADD(ms, -3, DATEDIFF(dd, 0, getdate()) + 1)) " +
                                  "AND PosTabID IS NULL AND (SdTransactions.ProductId IN (SELECT P.ProductId FROM SdlProducts P WHERE P.ProductTypeId IN (SELECT PT.ProductTypeId FROM SdlProductTypes PT WHERE PT.ProductTypeType=" + ((int)(Enums.ProductTypeType.POS)).ToString() + ")))";

            // There are four sums: one for the guest's contact and one for each of the agent,
            // other and second agent accounts of the reservation.
            return ",(SELECT SUM(Quantity)" + cmdStrResersion + " AND SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.ContactID=SxReservationContacts.ContactID)" +
                   ",(SELECT SUM(Quantity)" + cmdStrResersion + " AND SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.AccountID=SdReservations.Agent_AccountID)" +
                   ",(SELECT SUM(Quantity)" + cmdStrResersion + " AND SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.AccountID=SdReservations.Other_AccountID)" +
                   ",(SELECT SUM(Quantity)" + cmdStrResersion + " AND SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.AccountID=SdReservations.Agent2_AccountID)";
        }

        /// <summary>
        /// Builds the list of in-house guests and accounts that POS charges may be tagged to, one
        /// entry per chargeable account or contact. Entries come from the local database, or from
        /// the remote reservation socket when an address and port are set.
        /// </summary>
        public static List<Structs.ReserTagInfo> LoadInHouseReservations()
        {
            var tagInfoList = new List<Structs.ReserTagInfo>();
            // Reservation IDs already expanded. The join returns a reservation once per contact,
            // so this list decides which row builds the full set.
            var cachedRIDs = new List<Int32>();            
            var cmdText = string.Empty;

            // Reader ordinals: 0 ID, 1 conference flag, 2 and 3 room name and description, 4 and 5
            // dates, 6 contact, 7 other, 8 agent and 9 second-agent account, 10 group name, 11 and
            // 12 contact names, and 13 to 16 the POS block flags for other, agent, second agent
            // and reservation contact.
            cmdText = "SELECT SdReservations.ReservationID,SdReservations.IsConference,SdlProducts.Name,SdlProducts.Description,SdReservations.DateArrival,SdReservations.DateDepart" +
                                ",SxReservationContacts.ContactID,SdReservations.Other_AccountID,SdReservations.Agent_AccountID,SdReservations.Agent2_AccountID,SdReservations.GroupName" +
                                ",(SELECT " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname FROM " + SdlCache.GetSharedTableName("SdContacts") +
                                " WHERE " + SdlCache.GetSharedTableName("SdContacts")+ ".ContactID=SxReservationContacts.ContactID),(SELECT " +
                                SdlCache.GetSharedTableName("SdContacts") + ".Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") +
                                " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SxReservationContacts.ContactID)" +
                                ",isnull((SELECT BlockPOS FROM SdAccounts WHERE AccountID = SdReservations.Other_AccountID),0) AS BlockOtherFromPOS" +
                                ",isnull((SELECT BlockPOS FROM SdAccounts WHERE AccountID = SdReservations.Agent_AccountID),0) AS BlockAgentFromPOS" +
                                ",isnull((SELECT BlockPOS FROM SdAccounts WHERE AccountID = SdReservations.Agent2_AccountID),0) AS BlockAgent2FromPOS" +
                                ",isnull((SELECT BlockFromPOS FROM SdContacts WHERE ContactID = SdReservations.ContactID),0) AS BlockContactFromPOS" +
                                ",SdReservations.Account_ContactID " +
                                " FROM SdReservations";                    
                    // Each reservation contact gives its own row.
                    cmdText += " INNER JOIN SxReservationContacts ON SxReservationContacts.ReservationID=SdReservations.ReservationID";
                    cmdText += " FULL OUTER JOIN SdlProducts ON SdlProducts.ProductID=SdReservations.ProductID";
                    cmdText += " WHERE SdReservations.IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);
                    cmdText += " AND SdReservations.IsConfRoom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
                    // Reservations blocked from POS and tentative bookings are left out.
                    cmdText += " AND SdReservations.POSBlock=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
                    cmdText += " AND SdReservations.IsTentative=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
					// Conference reservations are always included. Other reservations come in only
					// through contacts marked as having an account.
					cmdText += " AND (SdReservations.IsConference=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);
					cmdText += " OR (SdReservations.IsConference=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
					cmdText += " AND SxReservationContacts.HaveAccount=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + "))";
                // Guests who have checked out are only included when the venue allows outs in POS.
                if (SdlCache.ActiveVenue.ActiveOutsInPOS)
                    cmdText += " AND (SdReservations.ReservationStatusID=" + ((int)Enums.ReservationStatus.RoomsOccupied).ToString() + " OR SdReservations.ReservationStatusID=" + ((int)Enums.ReservationStatus.Out).ToString() + ")";
                else
                    cmdText += " AND SdReservations.ReservationStatusID=" + ((int)Enums.ReservationStatus.RoomsOccupied).ToString();
                
                // No-show reservations are excluded.
                cmdText += " AND SdReservations.NoShow =" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
                // Numeric room names are padded with zeros to 21 characters so they sort by value,
                // for example "9" before "10".
                cmdText += "  ORDER BY Case When IsNumeric(SdlProducts.Name) = 1 then Right(Replicate('0',21) + SdlProducts.Name, 21) When IsNumeric(SdlProducts.Name) = 0 then Left(SdlProducts.Name + Replicate('',21), 21) Else SdlProducts.Name End";

            // Per-row values, overwritten on each row read.
            int reservationID;
            bool isConference;
            string room;
            DateTime arrival;
            DateTime departure;

            try
            {                
                // Reservations come from the local database unless a remote reservation address
                // and port are set. In that case, in-house guests are fetched over the socket API.
                if (string.IsNullOrEmpty(SdlCache.ActiveVenue.POSRemoteRes.IPAddressString) || SdlCache.ActiveVenue.POSRemoteRes.IPPort <= 0)
                {
                    using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                    {
                        db.CreateCommand(cmdText, null);                        
                        using (DbDataReader dr = db.ExecuteReader())
                        {
                            if (dr != null && dr.HasRows)
                            {
                                while (dr.Read())
                                {                                    
                                    reservationID = db.SQLGetId(dr, 0);
                                    isConference = dr.GetBoolean(1);
                                    // The room text is the product name and description joined by
                                    // " - ".
                                    room = db.SQLGetString(dr, 2).Trim() + " - " + db.SQLGetString(dr, 3).Trim();
                                    arrival = db.SQLGetDateTime(dr, 4);
                                    departure = db.SQLGetDateTime(dr, 5);

                                    // The join yields one row per reservation contact. The first
                                    // row builds the account and contact entries. Later rows of
                                    // the same reservation add only that contact, with no account.
                                    if (!cachedRIDs.Contains(reservationID))
                                    {
                                        // Recorded before the entries are built, so later rows of
                                        // this reservation take the contact-only branch.
                                        cachedRIDs.Add(reservationID);

                                        if (isConference)
                                        {
                                            // In the conference branch, every entry uses the Room
                                            // text "Conference" instead of the room product.
                                            var contactID = db.SQLGetId(dr, 6);
                                            var otherAccID = db.SQLGetId(dr, 7);
                                            var agentAccID = db.SQLGetId(dr, 8);

                                            // Each entry is added only when its account or contact
                                            // is not blocked from POS. A blocked flag of NULL
                                            // counts as not blocked.
                                            if ((dr.IsDBNull(14) || !dr.GetBoolean(14)) && agentAccID > 0)
                                            {
                                                var tagInfo = new Structs.ReserTagInfo
                                                {
                                                    ResID = reservationID,
                                                    IsConference = isConference,
                                                    Room = "Conference",
                                                    Arrival = arrival,
                                                    Departure = departure,
                                                    ContactID = contactID,
                                                    AccountID = agentAccID,
                                                    Name = GarletorAccount.GetName(agentAccID).Trim()
                                                };

                                                tagInfoList.Add(tagInfo);
                                            }

                                            //Add other account if exists and isnt the same as the agent
                                            if ((dr.IsDBNull(13) || !dr.GetBoolean(13)) && otherAccID > 0 && otherAccID != agentAccID)
                                            {
                                                var tagInfo = new Structs.ReserTagInfo
                                                {
                                                    ResID = reservationID,
                                                    IsConference = isConference,
                                                    Room = "Conference",
                                                    Arrival = arrival,
                                                    Departure = departure,
                                                    ContactID = contactID,
                                                    AccountID = otherAccID,
                                                    Name = GarletorAccount.GetName(otherAccID).Trim()
                                                };

                                                tagInfoList.Add(tagInfo);
                                            }

                                            //Add Res' contact if exists
                                            if ((dr.IsDBNull(16) || !dr.GetBoolean(16)) && contactID > 0)
                                            {
                                                var tagInfo = new Structs.ReserTagInfo
                                                {
                                                    ResID = reservationID,
                                                    IsConference = isConference,
                                                    Room = "Conference",
                                                    Arrival = arrival,
                                                    Departure = departure,
                                                    ContactID = contactID,
                                                    AccountID = -1,
                                                    Name = db.SQLGetString(dr, 11).Trim() + " " + db.SQLGetString(dr, 12).Trim()
                                                };

                                                tagInfoList.Add(tagInfo);
                                            }

                                            //Add other BillTo Accounts

                                            var cmd = "SELECT S.ContactID, S.AccountID FROM SxReservationBillAccounts S ";
                                            // A bill-to row is kept when its contact or its
                                            // account is not blocked from POS.
                                            cmd += "WHERE S.ReservationID=" + SBase.Utils.SQLSetIdParm(reservationID);
                                            cmd += " AND (S.ContactID IN (SELECT ContactID FROM SdContacts C WHERE C.ContactID=S.ContactID";
                                            cmd += " AND BlockFromPOS=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
                                            cmd += ") OR S.AccountID IN (SELECT AccountID FROM SdAccounts A WHERE A.AccountID=S.AccountID";
                                            cmd += " AND BlockPOS=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
                                            cmd += "))";

                                            try
                                            {
                                                // The bill-to query runs on the same connection
                                                // while the outer reader is still open, so the
                                                // connection must allow more than one active reader.
                                                db.CreateCommand(cmd, null);
                                                using (DbDataReader dr2 = db.ExecuteReader())
                                                {
                                                    if (dr2 != null && dr2.HasRows)
                                                    {
                                                        while (dr2.Read())
                                                        {
                                                            var tagInfo = new Structs.ReserTagInfo()
                                                            {
                                                                ResID = reservationID,
                                                                IsConference = isConference,
                                                                Room = "Conference",
                                                                Arrival = arrival,
                                                                Departure = departure,
                                                                ContactID = db.SQLGetId(dr2, 0),
                                                                AccountID = db.SQLGetId(dr2, 1)
                                                            };

                                                            // The account name is preferred. A contact-only
                                                            // entry is named first and last name joined by " -
                                                            // ", and an entry with neither has no name.
                                                            if (tagInfo.AccountID > 0)
                                                                tagInfo.Name = GarletorAccount.GetName(tagInfo.AccountID).Trim();
                                                            else if (tagInfo.ContactID > 0)
                                                            {
                                                                // The contact is loaded by ID only when the entry
                                                                // has no account.
                                                                var con = SdlContact.getContact(tagInfo.ContactID);
                                                                if (con != null)
                                                                    tagInfo.Name = con.Firstname + " - " + con.Lastname;
                                                            }

                                                            tagInfoList.Add(tagInfo);
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                Utils.WriteLog(ex, Utils.LogType.Exception);
                                                // A failure here is logged, wrapped and then caught
                                                // again by the outer handler, which logs and wraps
                                                // it once more.
                                                throw new Exception("Could not get other accounts on Conference", ex);
                                            }
                                        }
                                        else
                                        {
                                            // The other account is added first, then the agent
                                            // when it differs from the other, then the second
                                            // agent when it differs from both, each only when
                                            // unblocked.
                                            if (db.SQLGetId(dr, 7) > 0 && !dr.GetBoolean(13))
                                            {
                                                var tagInfo = new Structs.ReserTagInfo
                                                {
                                                    ResID = reservationID,
                                                    IsConference = isConference,
                                                    Room = room,
                                                    Arrival = arrival,
                                                    Departure = departure,
                                                    ContactID = -1,
                                                    AccountID = db.SQLGetId(dr, 7),
                                                    Name = GarletorAccount.GetName(db.SQLGetId(dr, 7)).Trim()
                                                };

                                                tagInfoList.Add(tagInfo);
                                            }

                                            if (db.SQLGetId(dr, 8) > 0 && db.SQLGetId(dr, 7) != db.SQLGetId(dr, 8) && !dr.GetBoolean(14))
                                            {
                                                var tagInfo = new Structs.ReserTagInfo
                                                {
                                                    ResID = reservationID,
                                                    IsConference = isConference,
                                                    Room = room,
                                                    Arrival = arrival,
                                                    Departure = departure,
                                                    ContactID = -1,
                                                    AccountID = db.SQLGetId(dr, 8),
                                                    Name = GarletorAccount.GetName(db.SQLGetId(dr, 8)).Trim()
                                                };

                                                tagInfoList.Add(tagInfo);
                                            }

                                            // The second agent is added only when it differs from
                                            // both the other and agent accounts.
                                            if (db.SQLGetId(dr, 9) > 0 && db.SQLGetId(dr, 9) != db.SQLGetId(dr, 7) && db.SQLGetId(dr, 9) != db.SQLGetId(dr, 8) && !dr.GetBoolean(15))
                                            {
                                                var tagInfo = new Structs.ReserTagInfo
                                                {
                                                    ResID = reservationID,
                                                    IsConference = isConference,
                                                    Room = room,
                                                    Arrival = arrival,
                                                    Departure = departure,
                                                    ContactID = -1,
                                                    AccountID = db.SQLGetId(dr, 9),
                                                    Name = GarletorAccount.GetName(db.SQLGetId(dr, 9)).Trim()
                                                };

                                                tagInfoList.Add(tagInfo);
                                            }

                                            // The reservation contact is added whenever its block
                                            // flag is off. Unlike the conference branch, this
                                            // branch does not check that the contact ID is
                                            // positive.
                                            if (!dr.GetBoolean(16))
                                            {
                                                var tagInfo = new Structs.ReserTagInfo
                                                {
                                                    ResID = reservationID,
                                                    IsConference = isConference,
                                                    Room = room,
                                                    Arrival = arrival,
                                                    Departure = departure,
                                                    ContactID = db.SQLGetId(dr, 6),
                                                    AccountID = -1,
                                                    Name = db.SQLGetString(dr, 11).Trim() + " " + db.SQLGetString(dr, 12).Trim()
                                                };

                                                tagInfoList.Add(tagInfo);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Repeat rows add only their contact, named from the
                                        // contact's first and last names.
                                        var tagInfo = new Structs.ReserTagInfo
                                        {
                                            ResID = reservationID,
                                            IsConference = isConference,
                                            Room = room,
                                            Arrival = arrival,
                                            Departure = departure,                                            
                                            ContactID = db.SQLGetId(dr, 6),
                                            AccountID = -1
                                        };

                                        if (isConference)
                                            tagInfo.Room = "Conference";

                                        tagInfo.Name = db.SQLGetString(dr, 11).Trim() + " " + db.SQLGetString(dr, 12).Trim();
                                        tagInfoList.Add(tagInfo);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A socket that cannot be used leaves the list empty instead of failing.
                    var data = new List<Structs.POSRemoteResInHouseGuests>();
                    var ps = new PosSocketAPI();
                    if (ps.CanBeUsed) data = ps.GetInHouseGuests();

                    foreach (var item in data)
                    {
                        // Remote guests carry no contact or account, are named by last name only,
                        // and get ProductCount -1.
                        tagInfoList.Add(new Structs.ReserTagInfo { ResID = item.ReservationID, 
                            ContactID = -1, AccountID = -1, Name = item.LastName,
                            Room = item.RoomName, IsConference = false, Arrival = item.DateArrival,
                            Departure = item.DateDepart, ProductCount = -1 
                        });
                    }
                }
                
            }
            catch (Exception ex)
            {                
                Utils.WriteLog(ex, Utils.LogType.Exception);
                throw new Exception("Could not find reservations", ex);
            }

            return tagInfoList;
        }

        /// <summary>
        /// Lists the reservation's unconsumed, uninvoiced POS product lines that may be swapped in
        /// POS. It filters by account when pAccID is positive, otherwise by contact when pContactID
        /// is positive. A non-positive reservation ID returns an empty list.
        /// </summary>
        public static List<Structs.ReservationProductDetails> GetResUnProcessedProducts(int pResID, int pAccID, int pContactID)
        {
            var retVal = new List<Structs.ReservationProductDetails>();
            if (pResID <= 0) return retVal;

            // The line filters match getCountProductString, with an added test that no invoice
            // links to the line.
            var cmdStrResersion = "SELECT ProductID,Quantity,TransactionID,UnitPrice,Amount,DateEffective " +
                                  ",(SELECT Name FROM SdlProducts P WHERE P.ProductId=SdTransactions.ProductId) " +
                                  ",(SELECT BlockPOS FROM SdlProducts P, SdlProductTypes PT WHERE (P.ProductTypeID=PT.ProductTypeID AND P.ProductId=SdTransactions.ProductId)) AS BlockedPOS " +
                                  ",(SELECT PT.Name FROM SdlProducts P, SdlProductTypes PT WHERE (P.ProductTypeID=PT.ProductTypeID AND P.ProductId=SdTransactions.ProductId)) AS ProductTypeName " +
                                  ",ConsumedIndicator " +
                                  ",(SELECT MaySwopInPOS FROM SdlProducts P WHERE P.ProductId=SdTransactions.ProductId) AS MaySwopInPOS" +
                                  ",(SELECT (ISNULL(P.Name,'') + ' - ' + ISNULL(P.Description,'')) FROM SdlProducts P WHERE P.ProductId = " +
                                  "(SELECT R.ProductId FROM SdReservations R WHERE R.ReservationId=" + SBase.Utils.SQLSetIdStr(pResID) + ")) AS RoomName" +
                                  " FROM SdTransactions WHERE (SdTransactions.ProductID > 0) AND (SdTransactions.Quantity > 0) AND " +
                                  "(SdTransactions.StockUpdated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ") AND (SdTransactions.StockExcluded=" +
                                  DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ") AND (SdTransactions.DateEffective>(SELECT ISNULL(MAX(SdlStockTake.StockTakeDateTime),'2000/01/01') " +
                                  "FROM SdlStockTake WHERE ((SdlStockTake.ProductID=SdTransactions.ProductID) OR (SdlStockTake.ProductID=(SELECT ISNULL(ProductID,-1) FROM SdlProducts (NOLOCK) WHERE SmallUnitProductID=SdTransactions.ProductID))) AND SdlStockTake.StorageAreaID=SdTransactions.StorageAreaID)) AND (SdTransactions.Cancel_TransactionID IS NULL) AND (SdTransactions.DateEffective<DATEADD(ms, -3, DATEDIFF(dd, 0, getdate()) + 1)) " +
                                  "AND PosTabID IS NULL AND (SdTransactions.ProductId IN (SELECT P.ProductId FROM SdlProducts P WHERE P.ProductTypeId IN (SELECT PT.ProductTypeId FROM SdlProductTypes PT WHERE PT.ProductTypeType=" + ((int)(Enums.ProductTypeType.POS)).ToString() + ")))"
                                  + " AND (SELECT Max(InvoiceID) FROM SxInvoiceTransaction WHERE TransactionID=SdTransactions.TransactionID) IS NULL " +
                                  "AND ReservationID=" + SBase.Utils.SQLSetIdStr(pResID) + (pAccID > 0 ? " AND AccountID=" + pAccID.ToString() : "") +
                                  (pAccID <= 0 && pContactID > 0 ? " AND ContactID=" + pContactID.ToString() : "");
            try
            {
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {

                    db.CreateCommand(cmdStrResersion, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr != null && dr.HasRows)
                        {
                            while (dr.Read())
                            {
                                var tabReservationDetails = new Structs.ReservationProductDetails();
                                tabReservationDetails.ProductID = db.SQLGetId(dr, 0);
                                // Products with an ID below 1000 are skipped.
                                if (tabReservationDetails.ProductID >= 1000)
                                {
                                    // Quantity is read as a generic value and converted to int, so
                                    // a decimal column is accepted. 2.5 becomes 2 under Convert's
                                    // rounding to even, and NULL gives 0.
                                    var qty = dr.IsDBNull(1) ? (object)0 : dr.GetValue(1);
                                    tabReservationDetails.Quantity = Convert.ToInt32(qty);

                                    tabReservationDetails.TransactionID = db.SQLGetId(dr, 2);
                                    tabReservationDetails.UnitPrice = db.SQLGetDecimal(dr, 3);
                                    tabReservationDetails.TotalPrice = db.SQLGetDecimal(dr, 4);
                                    tabReservationDetails.EffectiveDate = db.SQLGetDateTime(dr, 5);
                                    tabReservationDetails.ProductName = db.SQLGetString(dr, 6);
                                    tabReservationDetails.BlockPOS = db.SQLGetBoolean(dr, 7);
                                    tabReservationDetails.ProductTypeName = db.SQLGetString(dr, 8);
                                    tabReservationDetails.AlreadyConsumed = db.SQLGetBoolean(dr, 9);
                                    tabReservationDetails.MaySwopInPos = db.SQLGetBoolean(dr, 10);
                                    tabReservationDetails.RoomName = db.SQLGetString(dr, 11);
                                    // The request's own IDs are copied onto every row, so the
                                    // caller can tell which filter produced it.
                                    tabReservationDetails.ReservationID = pResID;
                                    tabReservationDetails.AccountID = pAccID;
                                    tabReservationDetails.ContactID = pContactID;
                                    // Only products that may be swapped in POS, are not yet
                                    // consumed, and are not blocked are returned. The list is
                                    // sorted by name at the end.
                                    if (tabReservationDetails.MaySwopInPos && !tabReservationDetails.AlreadyConsumed && !tabReservationDetails.BlockPOS)
                                    {
                                        retVal.Add(tabReservationDetails);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are logged, then rethrown with the same message.
                Utils.WriteLog(ex, Utils.LogType.Exception);
                throw new Exception(ex.Message, ex);
            }
            
            // Sorted by product name once all rows have been read.
            retVal = retVal.OrderBy(a => a.ProductName).ToList(); 
            return retVal;
        }

        /// <summary>
        /// Sends a raw byte sequence to the named printer to open its cash drawer. Returns true
        /// when no step threw.
        /// </summary>
        public static bool OpenCashDrawer(string pPrinterName)
        {
            // Returns false without touching the printer when no printer name is given.
            if (String.IsNullOrEmpty(pPrinterName)) return false;
            // The handle starts at zero, so the catch can call ClosePrinter even when OpenPrinter
            // never ran.
            IntPtr hPrinter = new IntPtr(0);
            try
            {
                // The default comma-separated byte list, used when no override file exists.
                var drawerCodes = "27, 112, 48, 25, 250";

                // A postill.txt file in the application folder replaces the default byte sequence.
                // When its first line is empty, the drawer is not opened.
                if (File.Exists(Application.StartupPath + "\\postill.txt"))
                {
                    // Only the first line of the file is read.
                    using (var sr = new StreamReader(Application.StartupPath + "\\postill.txt"))
                    {
                        drawerCodes = sr.ReadLine();
                        if (drawerCodes == null || drawerCodes.Trim() == "") return false;
                    }
                }

                
                // The text is parsed as comma-separated decimal bytes. Each entry must fit 0 to
                // 255, or byte.Parse throws and false is returned.
                var sa = drawerCodes.Split(',');
                // One byte is made per entry, so "1, 2" gives two bytes. byte.Parse accepts spaces
                // around each number.
                var pBytes = new byte[sa.Length];

                for (var i = 0; i < sa.Length; i++)
                    pBytes[i] = byte.Parse(sa[i]);
                
                if (pBytes == null || pBytes.Length == 0) return false;
                
                var pUnmanagedBytes = new IntPtr(0);

                // The unmanaged buffer holds exactly one byte per entry.
                pUnmanagedBytes = Marshal.AllocCoTaskMem(sa.Length);

                Marshal.Copy(pBytes, 0, pUnmanagedBytes, sa.Length);


                int dwWritten = 0;
                var di = new DOCINFO();

                // No document name is given to the spooler.
                di.pDocName = "";
                // RAW data type sends the bytes to the printer unchanged, bypassing the driver's
                // rendering.
                di.pDataType = "RAW";
                // The spooler calls run in order: open, start document, start page, write, end
                // page, end document, close. Each later call uses the handle the first call fills.
                OpenPrinter(pPrinterName, ref hPrinter, 0);

                StartDocPrinter(hPrinter, 1, ref di);

                StartPagePrinter(hPrinter);

                WritePrinter(hPrinter, pUnmanagedBytes, pBytes.Length, out dwWritten);

                EndPagePrinter(hPrinter);

                EndDocPrinter(hPrinter);

                ClosePrinter(hPrinter);
                Marshal.FreeCoTaskMem(pUnmanagedBytes);
            }
            catch
            {
                // On failure the handle is closed and false is returned. The unmanaged buffer is
                // only freed on the success path.
                ClosePrinter(hPrinter);
                return false;
            }

            // True means every call completed without throwing, not that the spooler confirmed
            // each step.
            return true;
        }

        /// <summary>
        /// Credits chosen transactions of a table. It reverses them onto pPosTab and saves a credit
        /// invoice carrying the original fiscal references and the buyer details. It then records a
        /// matching credit-note expense with a payment allocation and prints to the fiscal device
        /// in the background. Errors are logged and give false.
        /// </summary>
        public static bool GeneratePOSCreditNote(SdhPosTab pPosTab, List<int> pTransIDs, int pActiveUserID, String pReason, out SdhInvoice pInvoice, out String pMessage)
        {
            // Stays false. True is returned only from inside the success branch.
            Boolean retVal = false;
            pMessage = String.Empty;
            pInvoice = null;
            try
            {
                // Nothing is written before the fiscal device answers. When it is not connected,
                // the method returns false with a message and no transactions or invoice are
                // created.
                if (!InspurESDInterface.IsESDConnected())
                {
                    pMessage = "ESD Device not connected !";
                    return retVal;
                }

                // A helper transaction is created only to call LoadTransactions.
                var trans = new SdhTransaction(Enums.TransactionTypes.Income);

                // The IDs are joined into an IN list. An empty pTransIDs produces "IN ()", which
                // the database rejects, and the exception is logged by the catch below.
                var transList = trans.LoadTransactions("WHERE SdTransactions.TransactionID IN (" 
                    + String.Join(",", pTransIDs.Select(x => x.ToString()).ToArray()) + ")", 0);

                decimal amt = 0;
                decimal tax = 0;
                // The invoice is created before any transaction is written, so pInvoice is
                // non-null once the device check passes.
                pInvoice = new SdhInvoice();
                pInvoice.Transactions = new List<SdhTransaction>();

                pInvoice.InvoiceID = -1;
                pInvoice.ESDPrinted = true;
                // The buyer details are copied from the table, so the credit invoice names the
                // same buyer.
                pInvoice.BuyerAddress = pPosTab.BuyerAddress;
                pInvoice.BuyerLPONumber = pPosTab.BuyerLPONumber;
                pInvoice.BuyerRegName = pPosTab.BuyerRegName;
                pInvoice.BuyerTaxAccName = pPosTab.BuyerTaxAccName;
                pInvoice.BuyerTPIN = pPosTab.BuyerTPIN;
                // Account, contact and reservation start from the table's own values.
                var newAccID = pPosTab.AccountID;
                var newContactID = pPosTab.ContactID;
                var newResID = pPosTab.ExternalReservationID;


                string origInvCode, origInvNumber, reason;
                // The fiscal code and number of the invoice being credited are copied onto the
                // credit note, so the device can link the two.
                GetPosReturnDetails(pPosTab.PosTabID, out origInvCode, out origInvNumber, out reason);

                pInvoice.ESDInvoiceCode = origInvCode;
                pInvoice.ESDInvoiceNumber = origInvNumber;

                int taxID = -1;
                bool bMultiTaxes = false;
                // Each loaded transaction is reused as its own reversal. Resetting TransactionID
                // to -1 makes SaveNew insert a new row, and negating Amount and Tax1 turns it into
                // the credit line. For example, a sale of 100.00 with 16.00 tax is saved again as
                // -100.00 with -16.00 tax on this table.
                foreach (SdhTransaction t in transList)
                {
                    t.TransactionID = -1;
                    // The reversal is dated now, not at the time of the original sale.
                    t.DateCreated = DateTime.Now;
                    t.Amount = -1.0M * t.Amount;
                    t.Tax1 = -1.0M * t.Tax1;
                    // The reversal belongs to the credit-note table, not to the table it credits.
                    t.PosTabID = pPosTab.PosTabID;
                    // Tracks whether the reversed lines carry more than one tax. The first line
                    // only records its TaxID; any later line with a different TaxID sets
                    // bMultiTaxes.
                    if (taxID > 0 && taxID != t.Tax1ID)
                    {
                        bMultiTaxes = true;
                    }
                    // For example, tax IDs 4, 4 and 6 across three lines set bMultiTaxes at the
                    // third line.
                    taxID = t.Tax1ID;
                    // Each reversal keeps the original line's account, reservation, product,
                    // payment type and cash-sale setting.
                    t.SaveNew(t.AccountID, t.ReservationID, t.ProductID, t.PaymentTypeID, t.IsCashSale, pActiveUserID);
                    pInvoice.Transactions.Add(t);
                    // amt and tax add up the negated values, so both end at zero or below when the
                    // original lines were positive.
                    amt += t.Amount;
                    tax += t.Tax1;
                    // Account, contact and reservation come from the table first. Each falls back
                    // to the first reversed line that has a positive ID, and later lines do not
                    // override it.
                    if (newAccID <= 0)
                        newAccID = t.AccountID;

                    if (newContactID <= 0)
                        newContactID = t.ContactID;

                    if (newResID <= 0)
                        newResID = t.ReservationID;
                }
                // With mixed taxes, the single expense line below cannot carry one line's TaxID,
                // so it uses the default tax instead.
                if (bMultiTaxes)
                {
                    taxID = SdlCache.GetDefaultTaxID();
                }

                // The caller's reason becomes the invoice comment, which GetPosReturnDetails later
                // reads back as the reason.
                pInvoice.Comments = pReason;
                // The expense transaction and the payment allocation are only created after the
                // credit invoice saves. If either later step fails, the method returns false, but
                // the negated lines and the invoice already saved stay in place.
                if (pInvoice.SaveInvoice(pActiveUserID, out pMessage))
                {
                    var expMgmtTrans = new SdhTransaction(Enums.TransactionTypes.Expense);

                    expMgmtTrans.VenueID = SdlCache.ActiveVenue.VenueID;
                    // Booked under the credit-notes bill type for the active venue.
                    expMgmtTrans.ExpenseTypeID = (int)Enums.BillType.CreditNotes;
                    expMgmtTrans.Comments = "Credit Note (PosTab - " + pPosTab.PosTabID.ToString() + ")";
                    // amt and tax are sums of negated values, so multiplying by -1 gives the
                    // expense a positive amount. For example, a credit of -116.00 becomes an
                    // expense of 116.00.
                    expMgmtTrans.Amount = amt * -1.00M;
                    expMgmtTrans.Tax1 = tax * -1.00M;
                    // The tax ID is the one the lines shared, or the default tax when they
                    // differed.
                    expMgmtTrans.Tax1ID = taxID;
                    expMgmtTrans.UserID = pActiveUserID;
                    expMgmtTrans.AccountID = newAccID;
                    expMgmtTrans.ContactID = newContactID;
                    // The created and effective dates are the same moment.
                    expMgmtTrans.DateEffective = expMgmtTrans.DateCreated = DateTime.Now;
                    // Links the expense to the credit invoice it settles.
                    expMgmtTrans.CreditNote_InvoiceID = pInvoice.InvoiceID;
                    expMgmtTrans.PosTabID = pPosTab.PosTabID;
                    // The expense carries the terminal the table was opened on.
                    expMgmtTrans.POSTerminalID = pPosTab.OpenTerminalID;

                    expMgmtTrans.ReservationID = newResID;

                    expMgmtTrans.IsPOSPrinted = true;

                    // The cash-sale flag passed here is true only when no account, contact or
                    // reservation was found for the credit note.
                    if (expMgmtTrans.SaveNew(expMgmtTrans.AccountID, expMgmtTrans.ReservationID, expMgmtTrans.ProductID, expMgmtTrans.PaymentTypeID, (newAccID <= 0 && newContactID <= 0 && !(newResID > 0)), pActiveUserID))
                    {
                        // The allocation applies the positive expense amount against the credit
                        // invoice.
                        if (SdhAccReceivable.SavePaymentAllocation(expMgmtTrans.TransactionID, pInvoice.InvoiceID, expMgmtTrans.Amount, DateTime.Now))
                        {
                            // These values are copied into locals so the background thread keeps
                            // them after this method returns.
                            int invId = expMgmtTrans.TransactionID;
                            SdhInvoice inv = pInvoice;
                            // Printing to the fiscal device runs on a below-normal background
                            // thread, so the caller does not wait for the device. A print failure
                            // does not change the true returned here.
                            var ps = new Thread(() =>
                            {
                                // These are set from inside the thread, before printing. Start has
                                // already run by then.
                                Thread.CurrentThread.IsBackground = true;
                                Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
                                inv.PrintToESD(pActiveUserID, invId);
                            });
                            ps.Start();

                            return true;
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Exception);
            }

            return retVal;
        }

        /// <summary>
        /// Strips tax from every line of a table when the configured fiscal device needs it, saving
        /// each change through EditTransaction. Returns false only when an error is logged.
        /// </summary>
        public static bool UpdatePOSTransLPOTax(int pPosTabID, int pActiveUserID)
        {
            // Only fiscal device type 2 needs the tax removed. Every other device returns true
            // without touching the transactions.
            if (SdlCache.Interfaces.ESDDeviceID != (int)Enums.ESDDevice.InspurIS100)
            {
                return true;
            }

            try
            {
                // Lines are loaded for the table and changed one by one, so a failure partway
                // leaves the earlier lines already edited.
                var transList = SdhTransaction.LoadPosTableTransactions(pPosTabID);
                for (var i = 0; i < transList.Count; i++)
                {
                    // Lines that already have label C2 are skipped, so running this twice does not
                    // subtract the tax a second time.
                    if (transList[i].TaxLabel != Enums.TaxLabels.C2.ToString())
                    {
                        // Tax is taken out of the gross amount and the line is relabelled. For
                        // example, an amount of 116.00 with Tax1 of 16.00 becomes 100.00 with no
                        // tax.
                        transList[i].Amount -= transList[i].Tax1;
                        transList[i].Tax1 = 0;
                        transList[i].Tax1Perc = 0.00;
                        transList[i].TaxLabel = Enums.TaxLabels.C2.ToString();
                        // Each edit is saved with the same note and the active user.
                        transList[i].EditTransaction("LPO Tax changed", pActiveUserID);
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Exception);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the stored cover count for a table.
        /// </summary>
        public static Int32 GetPOSCovers(Int32 pPosTabID)
        {
            Int32 retVal = -1;

            // The query assumes the table exists. With no row, Rows[0] throws. A NULL value gives
            // -1.
            DataTable dt = SdlCache.GetDataTable(SdlCache.GetDataSet("SELECT Covers FROM SdPosTabs WHERE PosTabID = " + pPosTabID.ToString()));

            // The value's text form is tested, so NULL, whose text is empty, gives -1.
            if (!string.IsNullOrEmpty(dt.Rows[0]["Covers"].ToString()))
                retVal = Convert.ToInt32(dt.Rows[0]["Covers"]);

            return retVal;
        }

        /// <summary>
        /// Turns a stored table name into display text with a label for its kind.
        /// </summary>
        public static string GetPOSTableName(string pTableName)
        {
            var displayText = string.Empty;

            if (!string.IsNullOrEmpty(pTableName))
            {
                // For example, "Sale 1234" becomes a newline then "Sale :  1234", with two spaces
                // because the name's own space remains. "Delivery 2, extra" becomes "Delivery 2",
                // and "Table 5" becomes "Sit Down : Table 5".
                displayText = pTableName;
                // Only the first matching keyword is used, in the order Take Out, Sale, Delivery.
                // Any other name is prefixed "Sit Down : ".
                if (displayText.IndexOf("Take Out", StringComparison.OrdinalIgnoreCase) >= 0)
                    displayText = displayText.Replace("Take Out", "Take Out : ");
                else if (displayText.IndexOf("Sale", StringComparison.OrdinalIgnoreCase) >= 0)
                    displayText = displayText.Replace("Sale", "Sale : ");
                else if (displayText.IndexOf("Delivery", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // Delivery names are cut at the first comma.
                    if (displayText.Contains(","))
                        displayText = displayText.Substring(0, displayText.IndexOf(","));
                }
                else
                    displayText = "Sit Down : " + displayText;

                // A newline is added before the display text. An empty name returns an empty
                // string, with no newline.
                displayText = "\n" + displayText;
            }

            return displayText;
        }
    }
}
