/*
 * Holds one SxConferenceSetup row: a set of IDs (setup, setup type, conference reservation,
 * product, menu items and reservation) plus a quantity, start time text and description. Save only
 * ever inserts, and it skips any object whose LinkID is no longer -1. DeleteAllonProduct clears
 * the rows for a conference reservation and product in one statement. Because Save cannot update,
 * changing stored rows means deleting them and then saving new objects.
 */
using System;
using DatabaseHandlers.DatabaseInterface;
using BelraBex;
using System.Data.Common;

namespace BelraBex
{
    public class SdhSxConferenceSetup
    {
        /// <summary>
        /// -1 until Save assigns a sequence value. Any other value makes Save return false without
        /// writing.
        /// </summary>
        private int mLinkID = -1;

        private int mConferenceSetupID = -1;

        private int mConfResID = -1;

        private int mProductID = -1;

        private int mConferenceSetupTypeID = -1;

        private int mQTY = 1;

        private string mStartTime = "10:00";

        private string mDescription = "";

        private int mCateringMenuItemID = -1;

        private int mRunningOrderMenuItemID = -1;

        private int mRunningOrderConferenceSetupID = -1;

        /// <summary>
        /// DeleteAllonProduct treats a NULL ReservationID in the table as matching any reservation.
        /// </summary>
        private int mReservationID = -1;

        public int LinkID { get { return mLinkID; } set { mLinkID = value; } }

        public int ConferenceSetupID { get { return mConferenceSetupID; } set { mConferenceSetupID = value; } }

        public int ConfResID { get { return mConfResID; } set { mConfResID = value; } }

        public int ProductID { get { return mProductID; } set { mProductID = value; } }

        public int ConferenceSetupTypeID { get { return mConferenceSetupTypeID; } set { mConferenceSetupTypeID = value; } }

        public int QTY { get { return mQTY; } set { mQTY = value; } }

        public string StartTime { get { return mStartTime; } set { mStartTime = value; } }

        public string Description { get { return mDescription; } set { mDescription = value; } }

        public int CateringMenuItemID { get { return mCateringMenuItemID; } set { mCateringMenuItemID = value; } }

        public int RunningOrderMenuItemID { get { return mRunningOrderMenuItemID; } set { mRunningOrderMenuItemID = value; } }

        public int RunningOrderConferenceSetupID { get { return mRunningOrderConferenceSetupID; } set { mRunningOrderConferenceSetupID = value; } }

        public int ReservationID { get { return mReservationID; } set { mReservationID = value; } }
        
        
        public SdhSxConferenceSetup()
        {
            Initialise();
        }

        /// <summary>
        /// Resets every field to the same values as the field initialisers, so the object saves as
        /// a new row again.
        /// </summary>
        public void Initialise()
        {
            mLinkID = -1;
            mConferenceSetupID = -1;
            mProductID = -1;
            mConfResID = -1;
            mConferenceSetupTypeID = -1;
            mQTY = 1;
            mStartTime = "10:00";
            mDescription = "";
            mCateringMenuItemID = -1;
            mRunningOrderMenuItemID = -1;
            mRunningOrderConferenceSetupID = -1;
            mReservationID = -1;
        }

        /// <summary>
        /// Deletes every row for the conference reservation and product whose ReservationID equals
        /// the given value or is NULL. For example, pReservationID 5 removes rows with 5 and rows
        /// with no reservation but keeps rows with 6. Returns true when at least one row was
        /// removed.
        /// </summary>
        public static bool DeleteAllonProduct(int pConfID, int pProdID, int pReservationID)
        {
            bool res = false;

            try
            {
                string ts = "DELETE FROM SxConferenceSetup " +
                    "WHERE Conf_ReservationID=" + pConfID.ToString() + " AND ProductID=" + pProdID.ToString()
                    + " AND (ReservationID=" + pReservationID.ToString() + " OR ReservationID IS NULL)";

                using (IDatabase cnn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    cnn.CreateCommand(ts);
                    res = (cnn.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not delete Conference Setups", ex);
            }

            return res;
        }

        public bool Save()
        {
            bool res = false;

            if (mLinkID != -1)
                return res;

            // The ID is taken before the insert and stays set whatever the outcome, so calling
            // Save again on this object returns false until Initialise or the LinkID setter sets
            // it back to -1.
            mLinkID = SdlSequence.GetNextValue("SxConferenceSetup");

            // The column list and the VALUES list must stay in the same order.
            string ts = "INSERT INTO SxConferenceSetup (LinkID," +
                "ConferenceSetupID," +
                "Conf_ReservationID," +
                "ConferenceSetupTypeID," +
                "ProductID," +
                "QTY," +
                "StartTime," +
                "Description," +
                "CateringMenuItemID," +
                "RunningOrderMenuItemID," +
                "RunningOrderConferenceSetupID," +
                "ReservationID) " +
                "VALUES (" +
                SBase.Utils.SQLSetIdStr(mLinkID) + "," +
                SBase.Utils.SQLSetIdStr(mConferenceSetupID) + "," +
                SBase.Utils.SQLSetIdStr(mConfResID) + "," +
                SBase.Utils.SQLSetIdStr(mConferenceSetupTypeID) + "," +
                SBase.Utils.SQLSetIdStr(mProductID) + "," +
                SBase.Utils.SQLSetIdStr(mQTY) + "," +
                Tables.SQLString("SdlConferenceSetups", "StartTime", mStartTime, true) + "," +
                Tables.SQLString("SdlConferenceSetups", "Description", mDescription, false) + "," +
                SBase.Utils.SQLSetIdStr(mCateringMenuItemID) + "," +
                SBase.Utils.SQLSetIdStr(mRunningOrderMenuItemID) + "," +
                SBase.Utils.SQLSetIdStr(mRunningOrderConferenceSetupID) + "," +
                SBase.Utils.SQLSetIdStr(mReservationID) + ")";

            try
            {
                using (IDatabase cnn = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    cnn.CreateCommand(ts);
                    res = (cnn.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save ConferenceSetupID=" + mConferenceSetupID.ToString(), ex);
            }

            return res;
        }
    }
}
