/*
 * Keeps product tree nodes and saved tree layouts in the SdTreeNodes and SdTreeLayouts tables.
 * appendNew fills the node fields and picks an image index. It looks up a parent node, either the
 * tree's top-level node or the node for the product's type, and when one is found calls Append to
 * insert the row under a new id from SdlSequence. SdhTreeLayouts loads one layout per venue and
 * layout number. Its Save replaces a layout by deleting the stored row and then inserting the
 * current values. Each statement is built as SQL text and runs on its own database handle.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;

using SBase;

using DatabaseHandlers;
using System.Data.Common;
using System.Data.SqlClient;

namespace BelraBex
{
    /// <summary>
    /// As a struct, appendNew and Append change only the copy they are called on, so a caller must
    /// keep that same variable to see the new id and parent.
    /// </summary>
    [Serializable]
    public struct SdlTreeNode
    {
        public int mTreeNodeID;
        public int mVenueID;
        public string mName;
        public string mDescription;
        public int mParentNode;
        public int mChildNode;
        public bool mError;
        public int mSeq;
        public int mProductTypeID;
        public int mProductID;
        public int mPackageRateNameID;
        public short mImageIndex;
        public short mHoldImageIndex;
        public int mAppsNotAllowed;
        public char mPruneValue; // Used to mark if Prune should Prune
        /// <summary>
        /// The -1 values mark the parent, product type, product and package ids as not set; these
        /// are what Append passes to Utils.SQLSetIdStr when nothing else is assigned.
        /// </summary>
        public SdlTreeNode(int venueID)
        {
            mVenueID = venueID;
            mTreeNodeID = 0;
            mName = "";
            mDescription = "";
            mParentNode = -1;
            mChildNode = 0;
            mProductTypeID = -1;
            mProductID = -1;
            mPackageRateNameID = -1;     //Not the rate name but the package ID, just saves saving more than 1 rate for the 1 package
            mImageIndex = 0;
            mHoldImageIndex = 0;
            mAppsNotAllowed = 0;
            mError = false;
            mSeq = 0;
            mPruneValue = '1';
        }

        /// <summary>
        /// Returns true only when a parent node is found and the insert affects exactly one row.
        /// When no parent matches, nothing is inserted, mParentNode stays -1 and the result is
        /// false.
        /// </summary>
        public bool appendNew(int treeID, int venueID, int productTypeID, int productID, int packageRateNameID, string name, string descrip)
        {
            int lNewID;
            bool success = false;

            mVenueID = venueID;
            mName = name.Trim();
            if (descrip != null)
            {
                mDescription = descrip.Trim();
            }
            mParentNode = -1; //set it to be appended to the root node

            mProductID = productID;
            mProductTypeID = productTypeID;
            mPackageRateNameID = packageRateNameID;

            // A package-only node (positive package id, no product type and no product) gets 3 and
            // any other node without a product gets 2; for example package 5 with type -1 and
            // product -1 gives 3, while type 4 with product -1 gives 2.
            if (mPackageRateNameID > 0 && mProductTypeID <= 0 && mProductID <= 0)
            {
                mImageIndex = 3;   //Packages
            }
            else if (mProductID <= 0) mImageIndex = 2;
            else mImageIndex = 0;

            try
            {
                // The id is drawn from the sequence before the parent lookup, so it is consumed
                // even when no row is inserted.
                lNewID = SdlSequence.GetNextValue("SdTreeNodes");
                mTreeNodeID = lNewID;
                object parentNodeID;
                string lSql;
                // Package and product-type nodes go under the tree's top-level node for the venue
                // (ParentNode -1), and product nodes go under the node for their product type that
                // carries no product.
                if (mPackageRateNameID > 0 && mProductTypeID <= 0 && mProductID <= 0)
                {
                    lSql = "SELECT TOP 1 TreeNodeID FROM SdTreeNodes WHERE TreeNumber=" + treeID.ToString() +
                       " AND VenueID=" + venueID.ToString() +
                       " AND ParentNode=-1";
                }
                else if (mProductID <= 0)
                {
                    lSql = "SELECT TOP 1 TreeNodeID FROM SdTreeNodes WHERE TreeNumber=" + treeID.ToString() +
                        " AND VenueID=" + venueID.ToString() +
                        " AND ParentNode=-1"; //Adds to root
                }
                else
                {
                    lSql = "SELECT TOP 1 TreeNodeID FROM SdTreeNodes WHERE TreeNumber=" + treeID.ToString() +
                       " AND VenueID=" + venueID.ToString() +
                       " AND ProductID IS NULL AND ProductTypeID=" + mProductTypeID.ToString();
                }

                using (DatabaseInterface.IDatabase lDb = DatabaseHandler.GetDatabaseHandler(""))
                {

                    lDb.CreateCommand(lSql, null);

                    parentNodeID = lDb.ExecuteScalar();

                    if (parentNodeID == null || parentNodeID == DBNull.Value)
                    {
                        mParentNode = -1;  //Root
                    }
                    else
                    {
                        mParentNode = (int)parentNodeID;
                        // The new id is passed as both node id and sequence, so a new node's
                        // Sequence equals its TreeNodeID.
                        success = this.Append(treeID, lNewID, lNewID);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error appending to the TreeView(" + treeID.ToString() + ") VenueID(" + venueID.ToString() + ") Name("+ name + ")", ex);
            }
            return success;
        }



        /// <summary>
        /// Stores the given id and sequence on the struct, then inserts the current fields as one
        /// SdTreeNodes row; success means exactly one row was affected.
        /// </summary>
        public bool Append(int treeID, int newNodeID, int newNodeSeq)
        {
            bool success = false;

            mTreeNodeID = newNodeID;
            mSeq = newNodeSeq;

            string lSql = "INSERT INTO SdTreeNodes" +
                            " (TreeNumber,TreeNodeID,VenueID,ParentNode,Sequence,ProductTypeID,ProductID,Package_RateNameID,ImageIndex," +
                            "AppsNotAllowed,Name,Description)" +
                             " VALUES (" + treeID.ToString() + "," + mTreeNodeID.ToString() + "," + mVenueID.ToString() + "," +
                                mParentNode.ToString() + "," + mSeq.ToString() + "," + Utils.SQLSetIdStr(mProductTypeID) + "," +
                                Utils.SQLSetIdStr(mProductID) + "," + Utils.SQLSetIdStr(mPackageRateNameID) + "," +
                                mImageIndex.ToString() + "," + mAppsNotAllowed.ToString() + "," + Tables.SQLString("SdTreeNodes", "Name", mName, false) +
                                "," + Tables.SQLString("SdTreeNodes", "Description", mDescription, true) + ")";

            try
            {

                using (DatabaseInterface.IDatabase lDb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDb.CreateCommand(lSql, null);
                    success = (lDb.ExecuteNonQuery() == 1); //Should only affect 1 row
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error saving TreeView(" + treeID.ToString() + ") NodeID(" + newNodeID.ToString() + ")", ex);
            }

            return success;
        }
    }



    public class SdhTreeLayouts
    {
        /// <summary>
        /// Stays -1 until a row is loaded or a new one is inserted.
        /// </summary>
        private int mTreeLayoutID = -1;
        private string mDescription = "";
        private string mLayoutString = "";

        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public string LayoutString
        {
            get { return mLayoutString; }
            set { mLayoutString = value; }
        }

        public SdhTreeLayouts()
        {
            mTreeLayoutID = -1;
            mDescription = "";
            mLayoutString = "";
        }



        /// <summary>
        /// The Load result is discarded; a layout that is not found leaves empty description and
        /// layout text.
        /// </summary>
        public SdhTreeLayouts(int pVenueID, int pLayoutNum)
        {
            Load(pVenueID, pLayoutNum);
        }

        /// <summary>
        /// Fields are reset first, so a miss leaves the defaults and returns false. On a hit, null
        /// columns become empty strings and the text is trimmed.
        /// </summary>
        public bool Load(int pVenueID, int pLayoutNum)
        {
            bool result = false;
            mTreeLayoutID = -1;
            mDescription = "";
            mLayoutString = "";

            try
            {
                string lSql = "SELECT TOP 1 TreeLayoutID,Description,LayoutStr FROM SdTreeLayouts" +
                                " WHERE VenueID=" + pVenueID.ToString() + " AND LayoutNum=" + pLayoutNum.ToString();
                using (DatabaseInterface.IDatabase lDb = DatabaseHandler.GetDatabaseHandler(""))
                {

                    lDb.CreateCommand(lSql, null);

                    using (DbDataReader lReader = lDb.ExecuteReader())
                    {
                        if (lReader.Read())
                        {
                            result = true;
                            mTreeLayoutID = lReader.GetInt32(0);
                            if (lReader.IsDBNull(1))
                            {
                                mDescription = "";
                            }
                            else
                            {
                                mDescription = lReader.GetString(1).Trim();
                            }
                            if (lReader.IsDBNull(2))
                            {
                                mLayoutString = "";
                            }
                            else
                            {
                                mLayoutString = lReader.GetString(2).Trim();
                            }
                        }
                    }
                }
            }
            catch(Exception lEx)
            {
                throw new Exception("Error loading TreeLayout(" + pLayoutNum.ToString() + ") for VenueID("
                    + pVenueID.ToString() + ")", lEx);
            }

            return result;
        }

        /// <summary>
        /// Saves the layout for this venue and number by deleting any stored row and then inserting
        /// the current values. An exception from the delete is discarded, and an empty layout
        /// string stops after the delete and returns true.
        /// </summary>
        public bool Save(int pVenueID, int pLayoutNum)
        {
            bool result = false;

            string lSql = "DELETE FROM SdTreeLayouts WHERE LayoutNum=" + pLayoutNum.ToString() +
                                " AND VenueID=" + pVenueID.ToString();

            try
            {
                using (DatabaseInterface.IDatabase lDb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDb.CreateCommand(lSql, null);
                    lDb.ExecuteNonQuery();
                }
            }
            catch{}

            //If there is no string to edit then this wont return anything - 
            //anything calling this will have to deal with that.
            if (mLayoutString.Length <= 0)
            {
                return true;
            }

            // Each save draws a fresh id, so the reinserted layout never keeps its earlier
            // TreeLayoutID.
            mTreeLayoutID = SdlSequence.GetNextValue("SdTreeLayouts");

            lSql = "INSERT INTO SdTreeLayouts" +
                           " (TreeLayoutID,VenueID,LayoutNum,Description,LayoutStr)" +
                           " VALUES (" + mTreeLayoutID.ToString() + "," + Utils.SQLSetIdStr(pVenueID) + "," +
                           pLayoutNum.ToString() + "," + Tables.SQLString("SdTreeLayouts", "Description", mDescription, true) +
                           "," + Tables.SQLString("SdTreeLayouts", "LayoutStr", mLayoutString, true) + ")";

            try
            {
                using (DatabaseInterface.IDatabase lDb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDb.CreateCommand(lSql, null);
                    // True only when exactly one row was inserted.
                    result = (lDb.ExecuteNonQuery() == 1); //Should this affect one row
                }
            }
            catch(Exception lEx)
            {
                throw new Exception("Error saving TreeLayout(" + pLayoutNum.ToString() + ") for VenueID(" +
                    pVenueID.ToString() + ")", lEx);
            }

            return result;
        }

            
    }
}
