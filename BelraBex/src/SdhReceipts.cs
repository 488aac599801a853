/*
 * Holds one receipt row and moves it to and from the SdReceipts table. initialise gives a new
 * receipt the current local time and the active venue. load then fills it from a join with its
 * SdTransactions row, or Save writes it back. Save needs a TransactionID above zero, and it
 * inserts or updates depending on whether ReceiptID is above zero; new ids come from SdlSequence.
 * Each database method opens its own handler per call and wraps any failure in a new Exception
 * with the original as inner exception.
 */
using System;
using System.Data.Common;
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public class SdhReceipts
    {
        /// <summary>
        /// -1 marks a receipt not yet stored: Save inserts while this is zero or below and updates
        /// once it is positive.
        /// </summary>
        int mReceiptID = -1;
        int mTransactionID = -1;
        DateTime mDateCreated;
        int mUserID = -1;
        int mVenueID = -1;
        /// <summary>
        /// These three are filled only by load from the joined SdTransactions row, and Save writes
        /// none of them back.
        /// </summary>
        int mResID = -1;
        int mAccID = -1;
        decimal mAmount;
        string mComments = "";

        public int ReceiptID { get { return mReceiptID; } set { mReceiptID = value; } }
        public int TransactionID { get { return mTransactionID; } set { mTransactionID = value; } }
        public DateTime DateCreated { get { return mDateCreated; } set { mDateCreated = value; } }
        public int UserID { get { return mUserID; } set { mUserID = value; } }
        public int VenueID { get { return mVenueID; } set { mVenueID = value; } }
        public string Comments { get { return mComments; } set { mComments = value; } }

        #region Constructors

        public SdhReceipts()
        {
            initialise(-1);
        }

        public SdhReceipts(int pReceiptID)
        {
            initialise(pReceiptID);
        }

        /// <summary>
        /// Resets every field except the three transaction-derived ones to its new-record value. It
        /// reads SdlCache.ActiveVenue, so it depends on that cache holding a venue at construction
        /// time.
        /// </summary>
        public void initialise(int pReceiptID)
        {
            mReceiptID = pReceiptID;
            mTransactionID = -1;
            mDateCreated = DateTime.Now;
            mUserID = -1;
            mVenueID = SdlCache.ActiveVenue.VenueID;
            mComments = "";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the receipt with the given id joined to its transaction. If no row matches, the
        /// object keeps its previous values, including its old ReceiptID; if several rows came
        /// back, the last one read would win. A NULL comment becomes an empty string and a NULL
        /// amount becomes 0.
        /// </summary>
        public void load(int pReceiptID)
        {
            try
            {
                string sql = "SELECT SdReceipts.TransactionID,SdReceipts.DateCreated,SdReceipts.UserID,SdReceipts.VenueID," +
                             "SdReceipts.Comments,SdTransactions.ReservationID,SdTransactions.AccountID,SdTransactions.Amount " +
                             "FROM SdReceipts INNER JOIN SdTransactions ON SdReceipts.TransactionID=SdTransactions.TransactionID " +
                             "WHERE ReceiptID=" + pReceiptID.ToString();
                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(sql);
                    using (DbDataReader oReader = oDB.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            mReceiptID = pReceiptID;
                            mTransactionID = oDB.SQLGetId(oReader, 0);
                            mDateCreated = oReader.GetDateTime(1);
                            mUserID = oDB.SQLGetId(oReader, 2);
                            mVenueID = oDB.SQLGetId(oReader, 3);
                            mComments = oReader.IsDBNull(4) ? "" : oReader.GetString(4);

                            mResID = oDB.SQLGetId(oReader,5);
                            mAccID = oDB.SQLGetId(oReader,6);
                            mAmount = oReader.IsDBNull(7) ? 0 : oReader.GetDecimal(7);										
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load AR Transactions", e);
            }
        }

        /// <summary>
        /// Save the data back to the database
        /// </summary>
        /// <param name="pActiveUserID"></param>
        public void Save(int pActiveUserID)
        {
            // transaction must have been saved before we can save the receipt - check this
            if (mTransactionID <= 0)
            {   // cancel the save
                return;
            }
            int previousReceiptID = mReceiptID;
            try
            {
                string sql;
                // A positive id means the row already exists, so ReceiptID 42 gives an UPDATE with
                // WHERE ReceiptID=42; -1 or 0 falls through to the insert.
                if (mReceiptID > 0)
                {   // Update
                    // UserID and VenueID are written from pActiveUserID and the active venue, not
                    // from the object's UserID and VenueID properties, and those fields are left
                    // unchanged on the object afterwards.
                    sql = "UPDATE SdReceipts SET TransactionID=" + Utils.SQLSetIdStr(mTransactionID) + ",DateCreated=@DateCreated," +
                          "UserID=" + Utils.SQLSetIdStr(pActiveUserID) + ",VenueID=" + Utils.SQLSetIdStr(SdlCache.ActiveVenue.VenueID) + ",Comments=" + Utils.SQLString(mComments,true) + " " +
							"WHERE  ReceiptID=" + mReceiptID.ToString();
                }
                else
                {   // Create
                    // The id is assigned before the insert runs; if the insert then throws, the
                    // previous id is restored so the next Save takes the insert path again.
                    mReceiptID = SdlSequence.GetNextValue("SdReceipts");
                    sql = "INSERT INTO SdReceipts (ReceiptID,TransactionID,DateCreated,UserID,VenueID,Comments) VALUES (" + 
                        Utils.SQLSetIdStr(mReceiptID) + "," + Utils.SQLSetIdStr(mTransactionID) + ",@DateCreated," +
                        Utils.SQLSetIdStr(pActiveUserID) + "," + Utils.SQLSetIdStr(SdlCache.ActiveVenue.VenueID) + "," + Utils.SQLString(mComments,true) + ")";
                }
                // Both SQL forms contain the @DateCreated placeholder, so the parameter added
                // below is needed on either path.
                using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    oDB.CreateCommand(sql);
                    // pass the date creatdd straight through
                    // c# will convert to the default date format that sqlserver requires
                    // neither Sybase nor MSSQL supply the correct conversion method to use.
                    oDB.AddParameter("@DateCreated", System.Data.DbType.DateTime, mDateCreated, System.Data.ParameterDirection.Input);
                    oDB.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                mReceiptID = previousReceiptID;
                throw new Exception("Could not load AR Transactions", e);
            }
        }

        #endregion
    }
}
