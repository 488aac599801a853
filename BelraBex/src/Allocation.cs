/*
 * Holds one room allocation row from SdAllocations and writes it back to the database. Save picks
 * INSERT or UPDATE from the current ID, drawing a new ID from the sequence when inserting, and
 * binds every stored field as a typed parameter. Delete removes the row that matches both the ID
 * and the venue. Both methods log any exception and rethrow it wrapped with the allocation ID, so
 * a false return means only that no row was affected.
 */
using System;
using System.Linq;

using System.Data;
using System.Data.Common;
using SBase;

using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;


namespace BelraBex
{
    public class Allocation
    {
        private int mAllocationID;
        private int mProductID;
        private string mName;
        private string mDescription;
        private DateTime mFromDate;
        private DateTime mToDate;
        private int mVenueID;
        private int mAllocationDays;
        private int mAccountID;
        private string mAccountName;
        private bool mLocked;

        #region " Properties "
        public int AllocationID
        {
            get { return mAllocationID; }
            set { mAllocationID = value; }
        }

        public int ProductID
        {
            get { return mProductID; }
            set { mProductID = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public DateTime FromDate
        {
            get { return mFromDate; }
            set { mFromDate = value; }
        }

        public DateTime ToDate
        {
            get { return mToDate; }
            set { mToDate = value; }
        }

        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        public int AllocationDays
        {
            get { return mAllocationDays; }
            set { mAllocationDays = value; }
        }

        public int AccountID
        {
            get { return mAccountID; }
            set { mAccountID = value; }
        }

        public string AccountName
        {
            get { return mAccountName; }
            set { mAccountName = value; }
        }

        public bool Locked
        {
            get { return mLocked; }
            set { mLocked = value; }
        }
        #endregion Properties

        /// <summary>
        /// Default Constructor. Sets up a blank item.
        /// </summary>
        public Allocation()
        {
            // -1 marks an unsaved record, because Save treats any AllocationID of 0 or less as
            // new. VenueID is not set here and stays 0 until assigned.
            mAllocationID = -1;
            mProductID = -1;
            mName = string.Empty;
            mDescription = string.Empty;
            mFromDate = new DateTime();
            mToDate = new DateTime();
            mAllocationDays = 0;
            mAccountID = -1;
            mAccountName = "";
            mLocked = false;
        }

        /// <summary>
        /// Saves the Allocation - If the AllocationID is invalid (current 0 or less) then 
        /// a new Alloccaion Record will be inserted otherwise the Allocation record
        /// with the current AllocationID will be updated.
        /// </summary>        
        /// <returns></returns>
        public bool Save(int pActiveUserID)
        {
            bool insert = false;
            bool success = false;
            string sqlString;
            try
            {
                if (mAllocationID <= 0)
                {
                    // The new ID is stored on the object before the insert runs. It stays there
                    // even if the insert throws, so a later Save on the same object takes the
                    // UPDATE path.
                    mAllocationID = SdlSequence.GetNextValue("SdAllocations");
                    insert = true;
                    sqlString = "INSERT INTO SdAllocations ( AllocationID,VenueID,ProductID,FromDate,ToDate,AllocationDays,AccountID,Locked) VALUES ( @AllocationID,@VenueID,@ProductID,@FromDate,@ToDate,@AllocationDays,@AccountID,@Locked)";
                }
                else
                {
                    // The UPDATE rewrites every stored column, including AllocationID with its own
                    // value. Name, Description and AccountName are not written by either
                    // statement; they are filled only when allocations are read back.
                    sqlString = "UPDATE SdAllocations SET AllocationID=@AllocationID,VenueID=@VenueID,ProductID=@ProductID,FromDate=@FromDate,ToDate=@ToDate,AllocationDays=@AllocationDays,AccountID=@AccountID,Locked=@Locked WHERE AllocationID=@AllocationID";
                }

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sqlString, null);
                    // The same eight parameters serve both statements. A column added to one SQL
                    // string needs its parameter added here and a matching place in the other
                    // string.
                    db.AddParameter("@AllocationID", DbType.Int32, Utils.SQLSetIdParm(mAllocationID), ParameterDirection.Input);
                    db.AddParameter("@VenueID", DbType.Int32, Utils.SQLSetIdParm(mVenueID), ParameterDirection.Input);
                    db.AddParameter("@ProductID", DbType.Int32, Utils.SQLSetIdParm(mProductID), ParameterDirection.Input);
                    db.AddParameter("@FromDate", DbType.DateTime, Utils.SQLSetDateTimeParm(mFromDate), ParameterDirection.Input);
                    db.AddParameter("@ToDate", DbType.DateTime, Utils.SQLSetDateTimeParm(mToDate), ParameterDirection.Input);
                    db.AddParameter("@AllocationDays", DbType.Int32, Utils.SQLSetIdParm(mAllocationDays), ParameterDirection.Input);
                    db.AddParameter("@AccountID", DbType.Int32, Utils.SQLSetIdParm(mAccountID), ParameterDirection.Input);
                    db.AddParameter("@Locked", DbType.Boolean, Utils.SQLGetObjectBoolean(mLocked), ParameterDirection.Input);
                    // success is true when at least one row was inserted or updated.
                    success = (db.ExecuteNonQuery() > 0);
                }

                // The activity entry is written only after a successful update; an insert logs
                // nothing. If the log call fails, the error reaches the catch below and is
                // reported as a save error, even though the row has already been written.
                if (!insert && success)
                {
                    SdlActivityLog.AddActivity("User added room(s) to allocated list from " + mFromDate.ToShortDateString() + " to " + mToDate.ToShortDateString(), Enums.ActivityCategory.System, -1, pActiveUserID);
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw new Exception("Error saving allocation ID " + mAllocationID.ToString(), ex);
            }
            return success;
        }
        
        /// <summary>
        /// Deletes an Allocation from the database
        /// </summary>        
        public bool Delete(int pActiveUserID)
        {
            try
            {
                // Matching on VenueID as well means an object whose VenueID differs from the
                // stored row deletes nothing and returns false.
                string sqlString = "DELETE FROM SdAllocations WHERE AllocationID=@AllocationID AND VenueID=@VenueID";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sqlString, null);
                    db.AddParameter("@AllocationID", DbType.Int32, Utils.SQLSetIdParm(mAllocationID), ParameterDirection.Input);
                    db.AddParameter("@VenueID", DbType.Int32, Utils.SQLSetIdParm(mVenueID), ParameterDirection.Input);
                    // Returning inside the using block still disposes the database handler before
                    // the value reaches the caller.
                    return (db.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw new Exception("Error removing allocation ID " + mAllocationID.ToString(), ex);
            }
        }        
    }
}
