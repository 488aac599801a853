/*
 * Reads and writes rows of the SdlPOSComments table, which the error messages call modifiers. A
 * SellingOptions object holds one row. LoadAll reads every row, active or not, ordered by GroupID.
 * Save inserts or updates the object's row, then reloads the whole table into
 * GarletorCache.SellingOptions, so the cache reflects the write. The SQL is built by joining
 * strings, with helper methods formatting each value.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex
{
    public class SellingOptions
    {
        private int mCommentID;
        private string mComment;
        private bool mIsActive;
        private decimal mPrice;
        private decimal mQuantity;
        private int mGroupID;
        private int mProductID;
        private string mOnlineModifierDescription;

        public int CommentID
        {
            get { return mCommentID; }
            set { mCommentID = value; }
        }

        public string Comment
        {
            get { return mComment; }
            set { mComment = value; }
        }

        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }

        public decimal Price
        {
            get { return mPrice; }
            set { mPrice = value; }
        }
        public decimal Quantity
        {
            get { return mQuantity; }
            set { mQuantity = value; }
        }
        public int GroupID
        {
            get { return mGroupID; }
            set { mGroupID = value; }
        }
        public int ProductID
        {
            get { return mProductID; }
            set { mProductID = value; }
        }

        public string OnlineModifierDescription
        {
            get { return mOnlineModifierDescription; }
            set { mOnlineModifierDescription = value; }
        }

        public static List<SellingOptions> LoadAll()
        {
            string sql;
            List<SellingOptions> pList = new List<SellingOptions>();
            try
            {
                // Ordering by GroupID keeps rows of the same group next to each other in the list.
                // The column positions here are the indexes read below.
                sql = "SELECT POSCommentID,POSComment,IsActive,Price,Quantity,GroupID ,ProductID,OnlineModifierDescription FROM SdlPOSComments ORDER BY GroupID";
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sql, null);
                    using (DbDataReader dataReader = db.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            SellingOptions pSellingOptions = new SellingOptions();
                            pSellingOptions.CommentID = db.SQLGetId(dataReader, 0);
                            pSellingOptions.Comment = db.SQLGetString(dataReader, 1);
                            // IsActive and Quantity are read straight from the reader rather than
                            // through the db helpers. Quantity comes back as an int and is widened
                            // into the decimal property.
                            pSellingOptions.IsActive = dataReader.GetBoolean(2);
                            pSellingOptions.Price = db.SQLGetDecimal(dataReader, 3);
                            pSellingOptions.Quantity = dataReader.GetInt32(4);
                            pSellingOptions.GroupID = db.SQLGetId(dataReader, 5);
                            pSellingOptions.ProductID = db.SQLGetId(dataReader, 6);
                            pSellingOptions.OnlineModifierDescription = db.SQLGetString(dataReader, 7);
                            pList.Add(pSellingOptions);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                throw new Exception("Could not load Modifiers!", err);
            }
            return pList;
        }

        public bool Save()
        {
            bool retunValue = false;

            string sql;

            // A CommentID of zero or less means the row does not exist yet. A newly constructed
            // object has 0, because its fields are never set, so its first Save inserts.
            if (mCommentID <= 0)
            {
                // The new id is stored in mCommentID before the insert runs. A second Save on the
                // same object then takes the update branch.
                mCommentID = SdlSequence.GetNextValue("SdlPOSComments");

                // Price and Quantity are formatted with the invariant culture, so the decimal
                // separator is always a period. For example, 2.5 is written as 2.5, not as 2,5,
                // which would read as two separate values in the VALUES list.
                sql = "INSERT INTO SdlPOSComments (POSCommentID,POSComment,IsActive,Price,Quantity,GroupID,ProductID,OnlineModifierDescription) VALUES (" +
                      Utils.SQLSetIdStr(mCommentID) + "," +
                      Utils.SQLString(mComment) + "," +
                      DatabaseHandler.SQLBoolean(mIsActive) + "," +
                      mPrice.ToString(CultureInfo.InvariantCulture) + "," +
                      mQuantity.ToString(CultureInfo.InvariantCulture) + "," +
                      Utils.SQLSetIdStr(mGroupID) + "," +
                      Utils.SQLSetIdStr(mProductID) + "," +
                      Utils.SQLString(mOnlineModifierDescription) + ")";
            }
            else
            {
                // The update rewrites every column except the id, which is used only to find the
                // row.
                sql = "UPDATE SdlPOSComments SET " +
                      "POSComment=" + Utils.SQLString(mComment) + ",IsActive=" + DatabaseHandler.SQLBoolean(mIsActive) + ",Price=" + mPrice.ToString(CultureInfo.InvariantCulture) +",Quantity=" + mQuantity.ToString(CultureInfo.InvariantCulture) + ",GroupID=" + Utils.SQLSetIdStr(mGroupID) + "" +
                      ",ProductID=" + Utils.SQLSetIdStr(mProductID) + ",OnlineModifierDescription=" + Utils.SQLString(mOnlineModifierDescription) +
                      " WHERE POSCommentID=" + mCommentID.ToString();
            }

            try
            {
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sql, null);
                    // The result is true only when at least one row changed. An update whose id
                    // matches no row returns false without throwing.
                    retunValue = db.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception err)
            {
                // If the write fails, this exception leaves before the cache reload, so the cache
                // keeps its earlier contents.
                throw new Exception("Error saving Modifier!", err);
            }

            // The reload runs after any write that did not throw, even when the result is false.
            // If LoadAll throws here, the write has already been committed, but Save still ends
            // with that exception.
            GarletorCache.SellingOptions = LoadAll();

            return retunValue;
        }
    }
}
