/*
 * Manages stock-take schedules and their per-product count rows, which are held in the
 * SdlStockSchedule and SdlStockTake tables. SaveStockSchedule inserts a schedule and SaveStockList
 * marks who created its list. The list is filled with product rows by AddProductToStockList or the
 * bulk CreateStockList, and each row is counted with SaveStockTakeRecording. CompleteStockTake
 * closes the schedule and DeleteSchedule soft-deletes it. The read methods load schedules into
 * objects or a DataTable, report per-product recorded units and expected balances, and work out
 * which products a product picker leaves out. Database work opens a handler with
 * GetDatabaseHandler("") in a using block, so no handler opened here outlives its method, and most
 * methods wrap failures in an Exception carrying a short message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex
{
    /// <summary>
    /// Each instance carries one SdlStockSchedule row plus the area and user names looked up for
    /// it. The static methods hold all the query and update logic and need no instance. The one
    /// exception is SaveStockSchedule, which writes the instance's own values.
    /// </summary>
    public class StockTakeSchedule
    {
        #region Init
        public StockTakeSchedule()
        {
        }
        #endregion

        #region Fields
        /// <summary>
        /// -1 marks a schedule that has not been saved or loaded yet. SaveStockSchedule replaces it
        /// with the next sequence value, and LoadAll replaces it with the stored ID.
        /// </summary>
        private int mScheduleID = -1;
        /// <summary>
        /// Written to the schedule row by SaveStockSchedule and later copied into each product row
        /// by AddProductToStockList, so it must be set before saving.
        /// </summary>
        private int mStorageAreaID = -1;
        /// <summary>
        /// The only date SaveStockSchedule writes. The list, taken and updated dates are set by
        /// SaveStockList and CompleteStockTake, or stored elsewhere, and are only read back here.
        /// </summary>
        private DateTime mScheduleDate;
        private DateTime mStockListCreatedDate;
        private int mStockListUserID = -1;
        private DateTime mStockTakenDate;
        private int mStockTakenUserID = -1;
        private bool mIsActive;
        private bool mIsCompleted;
        /// <summary>
        /// Only filled by LoadAll; nothing in this class writes DateStockUpdated.
        /// </summary>
        private DateTime mDateStockUpdated;
        /// <summary>
        /// This field and the two employee names below are filled by LoadAll from subqueries on
        /// SdlStorageAreas and SdUsers (first name, a space, last name); SaveStockSchedule does not
        /// write them.
        /// </summary>
        private string mStorageArea;
        private string mStockListEmployee;
        private string mStockTakeEmployee;
        /// <summary>
        /// Read from one SdlStockTake row of the schedule whose BalanceAvailable differs from
        /// UnitsRecorded. It defaults to true when no row differs, which includes a schedule that
        /// has no rows.
        /// </summary>
        private bool mTransCreated;
        #endregion

        #region Properties
        public bool TransCreated
        {
            get
            {
                return mTransCreated;
            }

            set
            {
                mTransCreated = value;
            }
        }

        public string StockTakeEmployee
        {
            get
            {
                return mStockTakeEmployee;
            }

            set
            {
                mStockTakeEmployee = value;
            }
        }

        public string StockListEmployee
        {
            get
            {
                return mStockListEmployee;
            }

            set
            {
                mStockListEmployee = value;
            }
        }

        public string StorageArea
        {
            get
            {
                return mStorageArea;
            }

            set
            {
                mStorageArea = value;
            }
        }

        public DateTime DateStockUpdated
        {
            get
            {
                return mDateStockUpdated;
            }

            set
            {
                mDateStockUpdated = value;
            }
        }

        public bool IsActive
        {
            get
            {
                return mIsActive;
            }

            set
            {
                mIsActive = value;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return mIsCompleted;
            }

            set
            {
                mIsCompleted = value;
            }
        }

        public int ScheduleID
        {
            get
            {
                return mScheduleID;
            }

            set
            {
                mScheduleID = value;
            }
        }

        public int StorageAreaID
        {
            get
            {
                return mStorageAreaID;
            }

            set
            {
                mStorageAreaID = value;
            }
        }

        public DateTime ScheduleDate
        {
            get
            {
                return mScheduleDate;
            }

            set
            {
                mScheduleDate = value;
            }
        }

        public DateTime StockListCreatedDate
        {
            get
            {
                return mStockListCreatedDate;
            }

            set
            {
                mStockListCreatedDate = value;
            }
        }

        public int StockListUserID
        {
            get
            {
                return mStockListUserID;
            }

            set
            {
                mStockListUserID = value;
            }
        }

        public DateTime StockTakenDate
        {
            get
            {
                return mStockTakenDate;
            }

            set
            {
                mStockTakenDate = value;
            }
        }

        public int StockTakenUserID
        {
            get
            {
                return mStockTakenUserID;
            }

            set
            {
                mStockTakenUserID = value;
            }
        }
        #endregion

        #region Methods

        #region Public



        #region Stock Schedule

        /// <summary>
        /// Save / create a new stock take schedule
        /// </summary>
        public bool SaveStockSchedule()
        {
            // result only becomes true after the insert runs, and any failure throws instead. So
            // whenever the method returns normally, it returns true.
            bool result = false;
            string SQL = "";

            // The ID is drawn and stored on the instance before the insert. A failed insert
            // therefore still leaves the object holding the new ID, and that sequence value is
            // used up.
            ScheduleID = SdlSequence.GetNextValue("SdlStockSchedule");

            // Only ScheduleID, StorageAreaID, ScheduledDateTime and IsActive are written. A new
            // schedule is always inserted as active, and the list, taken and completion columns
            // are left for later updates.
            SQL = "INSERT INTO SdlStockSchedule" +
                " (ScheduleID" +
                ",StorageAreaID" +
                ",ScheduledDateTime" +
                ",IsActive)" +
                " VALUES (" + Utils.SQLSetIdStr(mScheduleID) +
                "," + Utils.SQLSetIdStr(mStorageAreaID) +
                ",@ScheduleDate" +
                "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                ")";

            try
            {
                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL, null);
                    OpenConn1.AddParameter("@ScheduleDate", DbType.DateTime, mScheduleDate, ParameterDirection.Input);
                    OpenConn1.ExecuteNonQuery();
                }
                result = true;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save Stock Take Schedule", ex);
            }

            return result;
        }

        public static bool SaveStockList(int pScheduleID, int pActiveUserID, int pProductTypeStoreageAreasID)
        {
            bool result = false;
            string SQL = "";

            // Stamps the list creator and the current local time on the schedule. No product rows
            // are touched; the list contents come from AddProductToStockList or CreateStockList.
            SQL = "UPDATE SdlStockSchedule" +
                " SET StockListCreatedDateTime=@CreatedDate" +
                ",StockListUserID=" + Utils.SQLSetIdStr(pActiveUserID) +
                " WHERE ScheduleID=" + Utils.SQLSetIdStr(pScheduleID);

            try
            {
                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL, null);
                    // DateTime.Now is the local clock of the machine running this code, not of the
                    // database.
                    OpenConn1.AddParameter("@CreatedDate", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                    OpenConn1.ExecuteNonQuery();
                }
                // The affected row count is not checked, so an unknown ScheduleID still returns
                // true.
                result = true;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save Stock Take List", ex);
            }

            return result;
        }

        public static bool RemoveProductsFromStockList(int pScheduleID, List<int> pProductIDs)
        {
            try
            {
                // Stops at the first product whose delete removes no row and returns false.
                // Products removed before it stay removed, because each delete runs on its own
                // connection. An empty list returns true without touching the database.
                foreach (int pProductID in pProductIDs)
                {
                    if (!RemoveProductFromStockList(pScheduleID, pProductID)) { return false; }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from RemoveProductFromStockList arrive here already wrapped, so the
                // caller sees two layers of message.
                throw new Exception("Could not remove products from Stock Take List", ex);
            }

            return true;
        }

        /// <summary>
        /// Remove product from stock list
        /// </summary>
        public static bool RemoveProductFromStockList(int pScheduleID, int pProductID)
        {
            bool success = false;
            // Deletes every row of this product on the schedule, so a product added twice is
            // removed in one call.
            string SQL = "DELETE FROM SdlStockTake WHERE ScheduleID=" + SBase.Utils.SQLSetIdParm(pScheduleID) + " AND ProductID=" + SBase.Utils.SQLSetIdParm(pProductID);

            try
            {
                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL, null);
                    // Success means at least one row was deleted; a product that is not on the
                    // list gives false rather than an exception.
                    success = OpenConn1.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not remove product from Stock Take List", ex);
            }

            return success;
        }

        public static bool AddProductsToStockList(int pScheduleID, int pActiveUserID, List<int> pProductIDs)
        {
            try
            {
                // Same early stop as in RemoveProductsFromStockList: the first false from
                // AddProductToStockList ends the loop, and rows already inserted for earlier
                // products remain.
                foreach (int pProductID in pProductIDs)
                {
                    if (!AddProductToStockList(pScheduleID, pActiveUserID, pProductID)) { return false; }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not add products to Stock Take List", ex);
            }

            return true;
        }

        /// <summary>
        /// Add product to stock list
        /// </summary>
        public static bool AddProductToStockList(int pScheduleID, int pActiveUserID, int pProductID)
        {
            bool result = false;

            // -1 is the not-found marker tested after the lookup. scheduleDate stays
            // DateTime.MinValue when no row is read.
            int storageAreaID = -1;
            DateTime scheduleDate = DateTime.MinValue;

            string SQL = "";

            // The new row copies the schedule's storage area and scheduled time, so the schedule
            // has to be read first.
            SQL = "SELECT StorageAreaID, ScheduledDateTime" +
                " FROM SdlStockSchedule " +
                " WHERE ScheduleID=" + SBase.Utils.SQLSetIdStr(pScheduleID);

            try
            {
                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL, null);
                    using (DbDataReader SQLReader1 = OpenConn1.ExecuteReader())
                    {
                        // Only the first row is read; ScheduleID is expected to match at most one
                        // schedule.
                        if (SQLReader1.HasRows)
                        {
                            SQLReader1.Read();
                            storageAreaID = OpenConn1.SQLGetId(SQLReader1, 0);
                            scheduleDate = OpenConn1.SQLGetDateTime(SQLReader1, 1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load details for schedule " + pScheduleID.ToString(), ex);
            }

            // An unknown schedule returns false before any sequence value is drawn or any insert
            // runs.
            if (storageAreaID == -1) { return false; }

            int stockTakeID = SdlSequence.GetNextValue("SdlStockTake");

            // Nothing checks whether the product is already on the list, so a second call for the
            // same product inserts a second row. BalanceAvailable is not set here, unlike in
            // CreateStockList. The SdhProducts lookups run while the text is built, which is
            // outside the try, so their exceptions are not wrapped.
            SQL = "INSERT INTO SdlStockTake (" +
                " StockTakeID" +
                ",ScheduleID" +
                ",StorageAreaID" +
                ",ScheduledDateTime" +
                ",ProductTypeID" +
                ",SubCategoryID" +
                ",ProductID" +
                ")" +
                "VALUES(" +
                Utils.SQLSetIdStr(stockTakeID) + "," +
                Utils.SQLSetIdStr(pScheduleID) + "," +
                Utils.SQLSetIdStr(storageAreaID) + "," +
                "@ScheduleDate," +
                Utils.SQLSetIdStr(SdhProducts.GetProductTypeID(pProductID)) + "," +
                SdhProducts.GetProduct(pProductID).SubCategoryID + "," +
                Utils.SQLSetIdStr(pProductID) + ")";

            try
            {
                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL, null);
                    // The scheduled time goes in as a parameter, while the IDs are spliced into
                    // the text.
                    OpenConn1.AddParameter("@ScheduleDate", DbType.DateTime, scheduleDate, ParameterDirection.Input);
                    OpenConn1.ExecuteNonQuery();
                }
                result = true;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not create Stock Take List", ex);
            }

            return result;
        }

        public static List<int> GetProductsInStockTake(int pScheduleID)
        {
            List<int> result = new List<int>();

            try
            {
                // Returns one product ID per SdlStockTake row, in the order the database yields
                // them, so duplicates are kept. An unknown schedule gives an empty list.
                string SQL = "SELECT ProductID FROM SdlStockTake WHERE ScheduleID=@ScheduleID";
                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL, null);
                    OpenConn1.AddParameter("@ScheduleID", DbType.Int32, pScheduleID, ParameterDirection.Input);
                    using (DbDataReader rs = OpenConn1.ExecuteReader())
                    {
                        while (rs.Read())
                        {
                            result.Add(OpenConn1.SQLGetId(rs, 0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get products in Stock Take List", ex);
            }

            return result;
        }

        public static List<int> GetProductsInStockTakesRange(int pScheduleID, int pScheduleOtherID)
        {
            List<int> result = new List<int>();

            // A non-positive first ID means there is no schedule, so an empty list is returned
            // without a query.
            if (pScheduleID <= 0)
            {
                return new List<int>();
            };

            // A missing second ID narrows the range to the single schedule.
            if (pScheduleOtherID <= 0)
            {
                pScheduleOtherID = pScheduleID;
            }

            try
            {
                // Orders the pair so BETWEEN gets the lower bound first. For example, (12, 9)
                // becomes 9 to 12 and covers schedules 9, 10, 11 and 12.
                if (pScheduleID > pScheduleOtherID)
                {
                    int temp = pScheduleID;
                    pScheduleID = pScheduleOtherID;
                    pScheduleOtherID = temp;
                }

                // DISTINCT collapses a product that appears in several schedules of the range into
                // one ID, and the list comes back sorted ascending. IsActive is not filtered, so
                // soft-deleted schedules inside the range count too.
                string SQL = "SELECT " +
                    "DISTINCT ProductID " +
                    "FROM SdlStockTake ";

                SQL = SQL + " WHERE ScheduleID BETWEEN @ScheduleID AND @ScheduleOtherID " +
                   " ORDER BY ProductID ASC";

                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL, null);
                    OpenConn1.AddParameter("@ScheduleID", DbType.Int32, pScheduleID, ParameterDirection.Input);
                    OpenConn1.AddParameter("@ScheduleOtherID", DbType.Int32, pScheduleOtherID, ParameterDirection.Input);
                    using (DbDataReader rs = OpenConn1.ExecuteReader())
                    {
                        while (rs.Read())
                        {
                            result.Add(OpenConn1.SQLGetId(rs, 0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get products in Stock Takes", ex);
            }

            return result;
        }

        public static bool CompleteStockTake(int pScheduleID, int pActiveUserID, DateTime? pStockTakenDate = null)
        {
            bool result = false;
            string SQL = "";

            // Sets the taken time, the counting user and IsCompleted in one update; IsActive is
            // left as it is.
            SQL = "UPDATE SdlStockSchedule" +
                " SET StockTakenDateTime=@TakenDate" +
               ",StockTakenUserID=" + Utils.SQLSetIdStr(pActiveUserID) +
                " ,IsCompleted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                " WHERE ScheduleID=" + Utils.SQLSetIdStr(pScheduleID);

            try
            {
                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL, null);
                    // A null pStockTakenDate falls back to the current local time.
                    OpenConn1.AddParameter("@TakenDate", DbType.DateTime, pStockTakenDate != null ? pStockTakenDate : DateTime.Now, ParameterDirection.Input);
                    OpenConn1.ExecuteNonQuery();

                }

                // As in SaveStockList, the row count is not checked, so an unknown schedule still
                // returns true.
                result = true;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save Stock Take", ex);
            }

            return result;
        }

        /// <summary>
        /// Load Stock Takes
        /// </summary>
        public static DataTable LoadStockTakes(bool pActive, string pSQLWhere = "", DateTime? pDate = null)
        {
            // Stays an empty table with no columns if the adapter yields no table.
            DataTable result = new DataTable();
                       
            try
            {
                StringBuilder SQL = new StringBuilder();

                SQL.Append("SELECT");
                // The subquery columns carry no alias, so the DataTable gives them names made up
                // by the adapter. The column order is: area name, scheduled time, list time, list
                // user name, taken time, taken user name, ScheduleID, IsCompleted, the
                // trans-created flag, StorageAreaID and DateStockUpdated.
                SQL.Append("(SELECT SdlStorageAreas.Name FROM SdlStorageAreas WHERE SdlStorageAreas.AreaID = SdlStockSchedule.StorageAreaID)");
                SQL.Append(",ScheduledDateTime");
                SQL.Append(",StockListCreatedDateTime");
                SQL.Append(",(SELECT SdUsers.Firstname + ' ' + SdUsers.Lastname FROM SdUsers WHERE SdUsers.UserID=SdlStockSchedule.StockListUserID)");
                SQL.Append(",StockTakenDateTime");
                SQL.Append(",(SELECT SdUsers.Firstname + ' ' + SdUsers.Lastname FROM SdUsers WHERE SdUsers.UserID=SdlStockSchedule.StockTakenUserID)");
                SQL.Append(",ScheduleID");
                SQL.Append(",IsCompleted");
                // Same rule as the TransCreated flag in LoadAll: one row whose BalanceAvailable
                // differs from UnitsRecorded, or true if there is none. Unlike LoadAll, this
                // version has no CAST to BIT. Rows where either value is NULL never count as
                // differing.
                SQL.Append(",ISNULL((SELECT TOP 1 IsTransCreated FROM SdlStockTake WHERE SdlStockTake.ScheduleID=SdlStockSchedule.ScheduleID AND BalanceAvailable <> UnitsRecorded),").Append(DatabaseHandlers.DatabaseHandler.SQLBoolean(true)).Append(")");
                SQL.Append(",SdlStockSchedule.StorageAreaID");
                SQL.Append(",SdlStockSchedule.DateStockUpdated");

                SQL.Append(" FROM SdlStockSchedule");
                // pSQLWhere is appended straight after the IsActive test, so it must begin with
                // AND or be empty.
                SQL.Append(" WHERE IsActive=").Append(DatabaseHandlers.DatabaseHandler.SQLBoolean(pActive));
                SQL.Append(pSQLWhere);

                SQL.Append(" ORDER BY ScheduleID DESC");

                using (DatabaseHandlers.DatabaseInterface.IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL.ToString(), null);
                    OpenConn1.SetCommandTimeout(0);
                    if (pDate != null)
                    {
                        // @Date is bound only when pDate has a value. The SQL built here never
                        // mentions @Date, so only text passed in pSQLWhere can use it.
                        OpenConn1.AddParameter("@Date", System.Data.DbType.DateTime, Convert.ToDateTime(pDate), System.Data.ParameterDirection.Input);
                    }

                    DataSet DataSet1 = new DataSet();

                    using (DbDataAdapter adapter = OpenConn1.CreateAdapter())
                    {
                        adapter.Fill(DataSet1);
                    }

                    // If the fill produced no table, the empty DataTable created above is
                    // returned.
                    if (DataSet1 != null && DataSet1.Tables != null && DataSet1.Tables.Count > 0)
                    {
                        result = DataSet1.Tables[0];
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Stock Take List", ex);
            }

            return result;
        }

        public static bool IsStockTakeCompleted(int pScheduleID)
        {
            bool result = false;
            string SQL = "SELECT IsCompleted FROM SdlStockSchedule WHERE ScheduleID=" + Utils.SQLSetIdStr(pScheduleID);
            try
            {
                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL, null);
                    using (DbDataReader rs = OpenConn1.ExecuteReader())
                    {
                        // An unknown schedule gives false. A NULL IsCompleted makes
                        // Convert.ToBoolean throw on DBNull, and that error is rewrapped below.
                        if (rs.Read()) { result = Convert.ToBoolean(rs[0]); }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not find Stock List #" + pScheduleID.ToString(), ex);
            }
            return result;
        }

        

        public static bool DeleteSchedule(int pScheduleID)
        {
            bool success = false;
            // The pre-count requires exactly one matching schedule, so an unknown ID returns false
            // before any update runs.
            if (Utils.CountRows("SdlStockSchedule", "WHERE ScheduleID=" + Utils.SQLSetIdStr(pScheduleID)) != 1) { return false; }
            // This is a soft delete: the row stays and only IsActive is cleared. LoadAll(false)
            // and LoadStockTakes(false) still find the schedule, while Load does not.
            string SQL = "UPDATE SdlStockSchedule SET IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " WHERE ScheduleID=" + Utils.SQLSetIdStr(pScheduleID);

            try
            {
                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL, null);
                    // True only when exactly one row changed.
                    success = OpenConn1.ExecuteNonQuery() == 1;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not delete Stock List", ex);
            }

            return success;
        }

        public static StockTakeSchedule Load(int pScheduleID)
        {
            // Asks LoadAll for active schedules only, so a soft-deleted or unknown ID returns
            // null. A non-positive ID drops the ID filter, and then the first active schedule in
            // unspecified order is returned, because LoadAll has no ORDER BY.
            return LoadAll(true, pScheduleID).FirstOrDefault();
        }

        public static List<StockTakeSchedule> LoadAll(bool pActive, int pScheduleID = -1)
        {
            List<StockTakeSchedule> result = new List<StockTakeSchedule>();

            // The reader below maps columns by position, so the select list and the index numbers
            // must change together. Indexes 0 to 9 are table columns and 10 to 12 are the area and
            // user names. Index 13 is the IsTransCreated of one differing product row, defaulting
            // to true and cast to BIT.
            string SQL = " SELECT ScheduleID,StorageAreaID,ScheduledDateTime,StockListCreatedDateTime,StockListUserID" +
                ",StockTakenDateTime,StockTakenUserID,IsActive,IsCompleted,DateStockUpdated" +
                ",(SELECT SA.Name FROM SdlStorageAreas SA WHERE SA.AreaID=SdlStockSchedule.StorageAreaID)" +
                ",(SELECT U.Firstname + ' ' + U.Lastname FROM SdUsers U WHERE U.UserID=SdlStockSchedule.StockListUserID)" +
                ",(SELECT U.Firstname + ' ' + U.Lastname FROM SdUsers U WHERE U.UserID=SdlStockSchedule.StockTakenUserID)" +
                ",CAST(ISNULL((SELECT TOP 1 IsTransCreated FROM SdlStockTake WHERE SdlStockTake.ScheduleID=SdlStockSchedule.ScheduleID AND BalanceAvailable <> UnitsRecorded)," + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ") AS BIT)" +
                " FROM SdlStockSchedule";

            SQL = SQL + " WHERE IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(pActive);
            // A non-positive pScheduleID loads every schedule with the given IsActive value.
            if (pScheduleID > 0)
            {
                SQL += " AND ScheduleID=@ScheduleID";
            }

            try
            {
                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL, null);
                    // @ScheduleID is bound even when the filter is not appended; the statement
                    // then simply leaves it unused.
                    OpenConn1.AddParameter("@ScheduleID", DbType.Int32, pScheduleID, ParameterDirection.Input);
                    using (DbDataReader rs = OpenConn1.ExecuteReader())
                    {
                        while (rs.Read())
                        {
                            StockTakeSchedule s = new StockTakeSchedule();
                            s.ScheduleID = OpenConn1.SQLGetId(rs, 0);
                            s.StorageAreaID = OpenConn1.SQLGetId(rs, 1);
                            s.ScheduleDate = OpenConn1.SQLGetDateTime(rs, 2);
                            s.StockListCreatedDate = OpenConn1.SQLGetDateTime(rs, 3);
                            s.StockListUserID = OpenConn1.SQLGetId(rs, 4);
                            s.StockTakenDate = OpenConn1.SQLGetDateTime(rs, 5);
                            s.StockTakenUserID = OpenConn1.SQLGetId(rs, 6);
                            s.IsActive = OpenConn1.SQLGetBoolean(rs, 7);
                            s.IsCompleted = OpenConn1.SQLGetBoolean(rs, 8);
                            s.DateStockUpdated = OpenConn1.SQLGetDateTime(rs, 9);
                            s.StorageArea = OpenConn1.SQLGetString(rs, 10);
                            s.StockListEmployee = OpenConn1.SQLGetString(rs, 11);
                            s.StockTakeEmployee = OpenConn1.SQLGetString(rs, 12);
                            s.TransCreated = OpenConn1.SQLGetBoolean(rs, 13);
                            result.Add(s);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load stock take schedules", ex);
            }

            return result;
        }

        #endregion

        #endregion

        #region Private

        private static bool CreateStockList(int pScheduleID, int pActiveUserID, int pStorageAreaID, DateTime pScheduleDate, int pProductTypeStoreageAreasID)
        {
            bool result = false;
            bool isInserted = false;

            string SQL = "";

            //Create stock list for products in Storage Area
            SQL = "INSERT INTO SdlStockTake (" +
                " StockTakeID" +
                ",ScheduleID" +
                ",StorageAreaID" +
                ",ScheduledDateTime" +
                ",ProductTypeID" +
                ",SubCategoryID" +
                ",ProductID" +
                ",BalanceAvailable" +
                ")";

            // Walks the cached product list in SdlCache, not the products table.
            foreach (SdhProduct p in SdlCache.Products)
            {
                if (p.IsActive && p.IsStockItem)
                {
                    // The product's own type is the default candidate; each set category below can
                    // replace it.
                    SdhProductType mProdType = SdhProductTypes.getProductType(p.ProductTypeID);

                    SdhProductType mProdType1 = new SdhProductType();
                    SdhProductType mProdType2 = new SdhProductType();
                    SdhProductType mProdType3 = new SdhProductType();
                    SdhProductType mProdType4 = new SdhProductType();

                    // Each of CategoryID2 to CategoryID5 that is set replaces the candidate type
                    // only when that category's first storage area is the target, so later
                    // categories win. For example, with the main type's first area 3,
                    // CategoryID3's first area 5 and target 5, mProdType becomes CategoryID3's
                    // type and the product is listed.
                    if (p.CategoryID2 > 0)
                    {
                        mProdType1 = SdhProductTypes.getProductType(p.CategoryID2);
                        // A category with no storage areas is skipped, leaving the earlier choice
                        // in place; only StorageAreas[0] of any type is ever compared.
                        if (mProdType1.StorageAreas.Count > 0)
                        {
                            if (mProdType1.StorageAreas[0] == pStorageAreaID)
                            {
                                mProdType = mProdType1;
                            }
                        }
                    }

                    if (p.CategoryID3 > 0)
                    {
                        mProdType2 = SdhProductTypes.getProductType(p.CategoryID3);
                        if (mProdType2.StorageAreas.Count > 0)
                        {
                            if (mProdType2.StorageAreas[0] == pStorageAreaID)
                            {
                                mProdType = mProdType2;
                            }
                        }
                    }

                    if (p.CategoryID4 > 0)
                    {
                        mProdType3 = SdhProductTypes.getProductType(p.CategoryID4);
                        if (mProdType3.StorageAreas.Count > 0)
                        {
                            if (mProdType3.StorageAreas[0] == pStorageAreaID)
                            {
                                mProdType = mProdType3;
                            }

                        }
                    }

                    if (p.CategoryID5 > 0)
                    {
                        mProdType4 = SdhProductTypes.getProductType(p.CategoryID5);
                        if (mProdType4.StorageAreas.Count > 0)
                        {
                            if (mProdType4.StorageAreas[0] == pStorageAreaID)
                            {
                                mProdType = mProdType4;
                            }
                        }
                    }

                    // The final test repeats the area check on the chosen type. A product is
                    // therefore listed when its main type, or any set category, has the target as
                    // its first area.
                    if (mProdType.StorageAreas.Count >= 1)
                    {
                        if (mProdType.StorageAreas[0] == pStorageAreaID)
                        {
                            // Each listed product draws its own sequence value while the SQL is
                            // being built, so those values are used up even if the insert later
                            // fails.
                            int stockTakeID = SdlSequence.GetNextValue("SdlStockTake");
                            // The expected balance is taken now, at list creation;
                            // SaveStockTakeRecording later overwrites it with the balance at count
                            // time. InvariantCulture keeps the decimal separator a dot whatever
                            // the thread culture.
                            decimal balance = SdhProducts.GetCurrentBalanceInStorageArea(p.ProductID, pStorageAreaID);
                            // The ProductTypeID stored is the product's own type, not the category
                            // chosen above.
                            SQL = SQL + " SELECT " +
                            Utils.SQLSetIdStr(stockTakeID) + "," +
                            Utils.SQLSetIdStr(pScheduleID) + "," +
                            Utils.SQLSetIdStr(pStorageAreaID) + "," +
                            "@ScheduleDate," +
                            Utils.SQLSetIdStr(p.ProductTypeID) + "," +
                            p.SubCategoryID + "," +
                            Utils.SQLSetIdStr(p.ProductID) + "," +
                            balance.ToString(CultureInfo.InvariantCulture) +
                            " UNION ALL ";


                            isInserted = true;
                        }
                    }
                }
            }
            // Cuts the 11 characters of the trailing " UNION ALL ". When no product qualified,
            // this cuts into the column list instead, but isInserted is then false and the text
            // never runs.
            SQL = SQL.Substring(0, SQL.Length - 11);
            if (isInserted)
            {
                try
                {
                    using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                    {

                        OpenConn1.CreateCommand(SQL, null);
                        OpenConn1.AddParameter("@ScheduleDate", DbType.DateTime, pScheduleDate, ParameterDirection.Input);
                        OpenConn1.ExecuteNonQuery();

                    }
                    result = true;
                }
                catch (Exception ex)
                {
                    throw new Exception("Could not create Stock Take List", ex);
                }
            }

            return result;
        }

        public static bool SaveStockTakeRecording(int pScheduleID, int pProductID, int pUserID, DateTime pDate, decimal pUnitsRecorded, int pStorageAreaID)
        {
            bool result = false;
            string SQL = "";

            // Only checks that the schedule has at least one stock-take row, not that this product
            // is on it. A product that is not on the list passes this test, then updates no row
            // and returns false.
            if (Utils.CountRows("SdlStockTake", "WHERE ScheduleID=" + Utils.SQLSetIdStr(pScheduleID)) <= 0)
            {
                return false;
            }

            // Read just before the update, so the stored expected balance reflects stock at the
            // moment of counting and replaces the balance stored when the list was built.
            decimal balanceAvailable = SdhProducts.GetCurrentBalanceInStorageArea(pProductID, pStorageAreaID);

            // Updates every row of this product on the schedule, whatever its storage area;
            // pStorageAreaID only feeds the balance lookup above.
            SQL = "UPDATE SdlStockTake SET StockTakeDateTime=@Date, " +
                "UserID=" + Utils.SQLSetIdStr(pUserID) + ", " +
                "UnitsRecorded=" + pUnitsRecorded.ToString(CultureInfo.InvariantCulture) + ", " +
                "BalanceAvailable=" + balanceAvailable.ToString(CultureInfo.InvariantCulture) +
                " WHERE ScheduleID=" + Utils.SQLSetIdStr(pScheduleID) +
                " AND ProductID=" + Utils.SQLSetIdStr(pProductID);

            try
            {
                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL, null);
                    OpenConn1.AddParameter("@Date", System.Data.DbType.DateTime, pDate, ParameterDirection.Input);
                    // True when at least one row was updated; the exclusion steps run only in that
                    // case.
                    result = OpenConn1.ExecuteNonQuery() > 0;

                    if(result)
                    {
                        // Exclusion failures are passed on to the caller, so the count is not
                        // reported as saved while its transactions stay unexcluded.

                        string andstock = " AND (SdTransactions.Quantity > 0) "
                                + " AND (SdTransactions.ProductID IN (SELECT SdlProducts.ProductID FROM SdlProducts WHERE SdlProducts.StockItem="
                                + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " OR SdlProducts.IsRecipe="
                                + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " OR SdlProducts.IsSmallProduct="
                                + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ")) "
                                + " AND (SdTransactions.StockExcluded=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ") "
                                + " AND (((SdTransactions.StockUpdated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ") AND (SdTransactions.Cancel_TransactionID IS NOT NULL)"
                                + " AND (SdTransactions.DateEffective<=DateChanged) AND (DateChanged<=@Date) AND (TransactionID < Cancel_TransactionID))"
                                + " OR ((SdTransactions.StockUpdated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ") AND (SdTransactions.Cancel_TransactionID IS NULL)"
                                + " AND (SdTransactions.DateEffective<=@Date)))";


                        // Excludes transactions for the counted product itself in the
                        // schedule's storage area. It also matches when the list row belongs
                        // to the product whose small unit is this product. When both list
                        // rows (or several such products) match, each of them is taken.
                        SQL = "UPDATE SdTransactions SET StockExcluded=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                " WHERE ((SdTransactions.ProductID=" + pProductID.ToString() + " AND SdTransactions.StorageAreaID IN (SELECT StorageAreaID FROM SdlStockTake (NOLOCK) WHERE ScheduleID=" +
                            pScheduleID.ToString() + " AND ((SdlStockTake.ProductID=" + pProductID.ToString() + ") OR (SdlStockTake.ProductID IN (SELECT ISNULL(ProductID,-1) FROM SdlProducts (NOLOCK) WHERE SmallUnitProductID=" + pProductID.ToString() + "))))))" + andstock;
                        // The shared andstock filter limits both exclusions to positive-quantity
                        // transactions of stock, recipe or small products that are not yet
                        // excluded. Each must be either uncancelled, not stock-updated and
                        // effective by @Date, or stock-updated and later cancelled with
                        // DateEffective <= DateChanged <= @Date and an ID below the cancelling
                        // one.
                        OpenConn1.CreateCommand(SQL, null);
                        // @Date is bound for this statement because the andstock filter reads it.
                        OpenConn1.AddParameter("@Date", System.Data.DbType.DateTime, pDate, ParameterDirection.Input);
                        // The row count is ignored; finding no transaction to exclude is not
                        // treated as a failure.
                        OpenConn1.ExecuteNonQuery();

                        // Covers the other direction: transactions of this product's small-unit
                        // product, in the storage areas where this product is on the schedule.
                        // ISNULL turns an empty SmallUnitProductID into -1 instead of NULL.
                        SQL = "UPDATE SdTransactions SET StockExcluded=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                " WHERE ((SdTransactions.ProductID=(SELECT ISNULL(SmallUnitProductID,-1) FROM SdlProducts (NOLOCK) WHERE ProductID=" + pProductID.ToString() + ") AND SdTransactions.StorageAreaID IN (SELECT StorageAreaID FROM SdlStockTake (NOLOCK) WHERE ScheduleID=" +
                            pScheduleID.ToString() + " AND ProductID=" + pProductID.ToString() + ")))" + andstock;
                        OpenConn1.CreateCommand(SQL, null);
                        OpenConn1.AddParameter("@Date", System.Data.DbType.DateTime, pDate, ParameterDirection.Input);
                        // No transaction wraps the three statements, so an exception here arrives
                        // after the recording update and the first exclusion have already
                        // executed.
                        OpenConn1.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save Stock Take Recording", ex);
            }

            return result;
        }

        public static List<int> GetStockScheduleIDs(DateTime pStartDate, DateTime pEndDate)
        {
            List<int> result = new List<int>();

            try
            {
                // Only schedules with a taken time are returned; IsCompleted and IsActive are not
                // tested.
                string SQL = "SELECT ScheduleID FROM SdlStockSchedule WHERE StockTakenDateTime IS NOT NULL AND StockTakenDateTime>=@StartDate AND StockTakenDateTime<=@EndDate ORDER BY ScheduleID";
                
                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL, null);
                    // The range covers whole days: it starts at midnight of pStartDate and ends at
                    // 23:59:59 of pEndDate. For example, a 3rd-to-5th request runs from 00:00:00
                    // on the 3rd to 23:59:59 on the 5th.
                    OpenConn1.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
                    OpenConn1.AddParameter("@EndDate", DbType.DateTime, pEndDate.Date.AddDays(1).AddSeconds(-1), ParameterDirection.Input);
                    using (DbDataReader rs = OpenConn1.ExecuteReader())
                    {
                        while (rs.Read())
                        {
                            result.Add(OpenConn1.SQLGetId(rs, 0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load schedule IDs", ex);
            }

            return result;
        }

        public static decimal GetStockRecordedForProduct(int pScheduleID, int pStorageAreaID, int pProductID)
        {
            decimal result = 0;

            try
            {
                // Converts each matching row's UnitsRecorded with dbo.GetStockBalanceAsUnits and
                // sums the results. A non-positive pStorageAreaID drops the area filter and sums
                // across all areas; no matching rows gives 0.
                string SQL = " SELECT " +
                    " dbo.GetStockBalanceAsUnits(T.ProductID, T.UnitsRecorded) AS UnitsRecorded " +
                    "FROM SdlStockTake T " +
                    " WHERE T.ScheduleID = @ScheduleID" +
                     (pStorageAreaID > 0 ? " AND T.StorageAreaID = @StorageAreaID" : "") +
                    " AND T.ProductID = @ProductID";
                
                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL.ToString(), null);
                    OpenConn1.SetCommandTimeout(0);

                    OpenConn1.AddParameter("@ScheduleID", DbType.Int32, pScheduleID, ParameterDirection.Input);
                    // Bound even when the area filter is left out; the parameter then goes unused.
                    OpenConn1.AddParameter("@StorageAreaID", DbType.Int32, pStorageAreaID, ParameterDirection.Input);
                    OpenConn1.AddParameter("@ProductID", DbType.Int32, pProductID, ParameterDirection.Input);

                    using (DbDataReader rs = OpenConn1.ExecuteReader())
                    {
                        while (rs.Read())
                        {
                            // Summing also adds up duplicate rows of the same product on the
                            // schedule.
                            result = result + OpenConn1.SQLGetDecimal(rs, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Product Stock Take Units Recorded", ex);
            }

            return result;
        }

        public static decimal GetStockOnHandForProduct(int pScheduleID, int pStorageAreaID, int pProductID)
        {
            decimal result = 0;

            try
            {
                // Same shape as GetStockRecordedForProduct, but over BalanceAvailable: the
                // expected balance stored at list creation or at the last recording.
                string SQL = " SELECT " +
                    " dbo.GetStockBalanceAsUnits(T.ProductID, T.BalanceAvailable) AS OnHand " +
                    "FROM SdlStockTake T " +
                    " WHERE T.ScheduleID = @ScheduleID" +
                     (pStorageAreaID > 0 ? " AND T.StorageAreaID = @StorageAreaID" : "") +
                    " AND T.ProductID = @ProductID";

                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL.ToString(), null);
                    OpenConn1.SetCommandTimeout(0);

                    OpenConn1.AddParameter("@ScheduleID", DbType.Int32, pScheduleID, ParameterDirection.Input);
                    OpenConn1.AddParameter("@StorageAreaID", DbType.Int32, pStorageAreaID, ParameterDirection.Input);
                    OpenConn1.AddParameter("@ProductID", DbType.Int32, pProductID, ParameterDirection.Input);

                    using (DbDataReader rs = OpenConn1.ExecuteReader())
                    {
                        while (rs.Read())
                        {
                            result = result + OpenConn1.SQLGetDecimal(rs, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Product Stock Take Balance Available", ex);
            }

            return result;
        }

        public static decimal GetStockOpenBalanceForProductsFirstAppearance(int pScheduleID, int pEndScheduleID, int pStorageAreaID, int pProductID)
        {
            decimal result = 0;

            // A missing end ID limits the range to the single schedule. Unlike
            // GetProductsInStockTakesRange, the IDs are not swapped, so a start above the end
            // matches no rows and gives 0.
            if (pEndScheduleID <= 0)
            {
                pEndScheduleID = pScheduleID;
            }

            try
            {
                // Takes the expected balance of the earliest counted row across the schedule
                // range, ordered by count time. Rows never counted have a NULL time and are
                // placed last.
                string SQL = " SELECT " +
                    " TOP 1 dbo.GetStockBalanceAsUnits(T.ProductID, T.BalanceAvailable) AS OnHand " +
                    "FROM SdlStockTake T " +
                    " WHERE T.ScheduleID BETWEEN @ScheduleID AND @OtherScheduleID" +
                     (pStorageAreaID > 0 ? " AND T.StorageAreaID = @StorageAreaID" : "") +
                    " AND T.ProductID = @ProductID ORDER BY CASE WHEN StockTakeDateTime IS NULL THEN 1 ELSE 0 END, StockTakeDateTime ASC";

                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL.ToString(), null);
                    OpenConn1.SetCommandTimeout(0);

                    OpenConn1.AddParameter("@ScheduleID", DbType.Int32, pScheduleID, ParameterDirection.Input);
                    OpenConn1.AddParameter("@OtherScheduleID", DbType.Int32, pEndScheduleID, ParameterDirection.Input);
                    OpenConn1.AddParameter("@StorageAreaID", DbType.Int32, pStorageAreaID, ParameterDirection.Input);
                    OpenConn1.AddParameter("@ProductID", DbType.Int32, pProductID, ParameterDirection.Input);

                    using (DbDataReader rs = OpenConn1.ExecuteReader())
                    {
                        // TOP 1 yields at most one row, so the loop either takes that row's value
                        // or leaves 0.
                        while (rs.Read())
                        {
                            result = result + OpenConn1.SQLGetDecimal(rs, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Product Stock Take First Appearance Balance Available", ex);
            }

            return result;
        }

        /// <summary>
        /// Works out which product IDs are left out of selection for this schedule and storage area
        /// by reading two result sets from one batch and subtracting the second from the first.
        /// </summary>
        public static List<int> GetProductExclusionsForProductSelect(int pScheduleID, int pStorageAreaID)
        {
            try
            {
                string SQL;
                List<int> pids = new List<int>();
                List<int> pids2 = new List<int>();

                // A category belongs to the area only through SxCategoryStorageArea.
                // whereWithCategories is true when the product's main type and all four extra
                // categories are unmapped; NULL categories are compared as 0.
                string notIn = "NOT IN (SELECT CategoryID FROM SxCategoryStorageArea S WHERE S.StorageAreaID=@StorageAreaID)";

                string whereWithCategories = " (ProductTypeID " + notIn + ") AND (ISNULL(CategoryID2,0) " +
                    notIn + ") AND (ISNULL(CategoryID3,0) " +
                    notIn + ") AND (ISNULL(CategoryID4,0) " +
                    notIn + ") AND (ISNULL(CategoryID5,0) " +
                    notIn + ")";

                // First result set: products already on this schedule, plus products with no
                // category mapped to the area.
                SQL = "SELECT ProductID FROM SdlProducts WHERE (ProductID IN (SELECT ProductID FROM SdlStockTake WHERE ScheduleID=@ScheduleID))" +
                    " OR (" + whereWithCategories + ");";

                // Second result set: products not on this schedule that hold a non-zero
                // SdlGoodsOnHand balance in the area despite having no mapped category.
                SQL += "SELECT ProductID FROM SdlProducts WHERE (ProductID NOT IN (SELECT ProductID FROM SdlStockTake WHERE ScheduleID=@ScheduleID))" +
                    " AND (ISNULL((SELECT SUM(G.BalanceAvail) FROM SdlGoodsOnHand G WHERE G.ProductID=SdlProducts.ProductID AND G.StorageAreaID=@StorageAreaID), 0) <> 0) " +
                    " AND (" + whereWithCategories + ");";

                using (IDatabase OpenConn1 = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    OpenConn1.CreateCommand(SQL, null);
                    // One binding of @StorageAreaID serves every NOT IN clause in both statements.
                    OpenConn1.AddParameter("@ScheduleID", DbType.Int32, pScheduleID, ParameterDirection.Input);
                    OpenConn1.AddParameter("@StorageAreaID", DbType.Int32, pStorageAreaID, ParameterDirection.Input);
                    using (DbDataReader rs = OpenConn1.ExecuteReader())
                    {
                        while (rs.Read())
                        {
                            pids.Add(OpenConn1.SQLGetId(rs, 0));
                        }

                        // If the second set is absent, pids2 stays empty and nothing is taken back
                        // out.
                        if(rs.NextResult())
                        {
                            while (rs.Read())
                            {
                                pids2.Add(OpenConn1.SQLGetId(rs, 0));
                            }
                        }
                    }
                }

                // Except removes the second set from the first and also drops duplicates. A
                // product on the list stays excluded, and so does an unmapped product with zero
                // balance. An unmapped product off the list with a balance of 4 is in both sets,
                // so it is removed and becomes selectable. A mapped product off the list is in
                // neither set and stays selectable.
                return pids.Except(pids2).ToList();
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get Product Exclusions for stock list", ex);
            }
        }

        #endregion

        #endregion
    }
}
