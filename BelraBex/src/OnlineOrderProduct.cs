/*
 * Maps one row of the OnlineOrderProducts table to an object and back: a product line on an order,
 * with its price, quantity, special instruction and modifier IDs. The two-argument constructor
 * reads the row for an order and product pair through load. save writes one line in its own
 * transaction, SaveProducts writes a whole list in one transaction, and LoadProducts reads every
 * line of an order. An ID of -1 marks a line not yet stored, so both save paths run UPDATE for a
 * positive ID and INSERT with a new sequence value otherwise. Modifier IDs are stored as one
 * comma-separated string and split back into integers when read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraBex
{
    public class OnlineOrderProduct
    {
        /// <summary>
        /// Row key. It is -1 until an insert gives it a value, and its sign decides whether UPDATE
        /// or INSERT runs.
        /// </summary>
        private int mOnlineOrderProductID;
        private int mOrderID;
        private int mProductID;
        private decimal mPrice;
        private int mQuantity;
        /// <summary>
        /// Kept in order. It is saved as a comma-joined string, so [3, 7] becomes "3,7" and an
        /// empty list becomes an empty string.
        /// </summary>
        private List<int> mModifierIDs;
        private string mSpecialInstruction;

        public int OnlineOrderProductID
        {
            get
            {
                return mOnlineOrderProductID;
            }
            set
            {
                mOnlineOrderProductID = value;
            }
        }

        public int OrderID
        {
            get
            {
                return mOrderID;
            }
            set
            {
                mOrderID = value;
            }
        }

        public int ProductID
        {
            get
            {
                return mProductID;
            }
            set
            {
                mProductID = value;
            }
        }

        public decimal Price
        {
            get
            {
                return mPrice;
            }
            set
            {
                mPrice = value;
            }
        }

        public int Quantity
        {
            get
            {
                return mQuantity;
            }
            set
            {
                mQuantity = value;
            }
        }

        /// <summary>
        /// The getter returns the object's own list, so a caller that changes it changes what the
        /// next save writes. Setting it to null makes the next save throw when it joins the IDs,
        /// and that error is rolled back and rethrown wrapped.
        /// </summary>
        public List<int> Modifiers
        {
            get
            {
                return mModifierIDs;
            }
            set
            {
                mModifierIDs = value;
            }
        }

        public string SpecialInstruction
        {
            get
            {
                return mSpecialInstruction;
            }
            set
            {
                mSpecialInstruction = value;
            }
        }

        /// <summary>
        /// Creates an unsaved line with the defaults from initialise.
        /// </summary>
        public OnlineOrderProduct()
        {
            initialise();
        }

        /// <summary>
        /// Reads the stored line only when both IDs are positive. Otherwise, or when no row
        /// matches, the object keeps its defaults. The product ID comes first here, but load takes
        /// the order ID first.
        /// </summary>
        public OnlineOrderProduct(int pProductID, int pOrderID)
        {
            initialise();

            if ((pProductID > 0) && (pOrderID > 0))
            {
                load(pOrderID, pProductID);
            }
        }

        /// <summary>
        /// Defaults that mark an unsaved line: -1 IDs, zero price and quantity, an empty modifier
        /// list and an empty instruction. Neither is null, so save can join and bind them without
        /// checks.
        /// </summary>
        private void initialise()
        {
            mOnlineOrderProductID = -1;
            mOrderID = -1;
            mProductID = -1;
            mPrice = 0.0M;
            mQuantity = 0;
            mModifierIDs = new List<int>();
            mSpecialInstruction = string.Empty;
        }

        /// <summary>
        /// Writes this line and returns true only when the statement affects at least one row. It
        /// returns false without opening a database handler when the order or product ID is not
        /// positive. Any exception rolls back an open transaction, is logged, and is rethrown
        /// wrapped in a new Exception.
        /// </summary>
        public bool save()
        {
            if ((mOrderID <= 0) || (mProductID <= 0))
            {
                return false;
            }

            bool lsaved = false;

            string lSQL = string.Empty;
            int lID = mOnlineOrderProductID;

            System.Data.Common.DbTransaction transaction = null;

            using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
            {
                try
                {
                    // A positive ID means the row already exists, so it is updated by its key. The
                    // order and product columns are overwritten as well.
                    if (mOnlineOrderProductID > 0)
                    {
                        lSQL = "UPDATE OnlineOrderProducts SET " +
                               " OrderID=@OrderID," +
                               "ProductID=@ProductID," +
                               "Price=@Price," +
                               "Quantity=@Quantity," +
                               "SpecialInstruction=@SpecialInstruction," +
                               "Modifiers=@Modifiers" +
                               " WHERE OnlineOrderProductID=@OnlineOrderProductID";                        
                    }
                    else
                    {
                        // The new ID is taken from the sequence and kept on the object only once
                        // the insert is committed, so a retry after a failed insert inserts again.
                        lID = SdlSequence.GetNextValue("OnlineOrderProducts");
                        lSQL = "INSERT INTO OnlineOrderProducts " +
                               "(OnlineOrderProductID, " +
                               "OrderID, " +
                               "ProductID, " +
                               "Price, " +
                               "Quantity, " +
                               "SpecialInstruction, " +
                               "Modifiers) " +
                               "VALUES " +
                               "( " +
                               "@OnlineOrderProductID," +
                               "@OrderID," +
                               "@ProductID," +
                               "@Price," +
                               "@Quantity," +
                               "@SpecialInstruction," +
                               "@Modifiers)";

                    }

                    transaction = db.BeginTransaction();
                    db.CreateCommand(lSQL, transaction);
                    // Both statements bind this parameter. The UPDATE uses it in its WHERE clause,
                    // and the INSERT stores it as the new key.
                    db.AddParameter("@OnlineOrderProductID", System.Data.DbType.Int32, lID, System.Data.ParameterDirection.Input);
                    db.AddParameter("@OrderID", System.Data.DbType.Int32, mOrderID, System.Data.ParameterDirection.Input);
                    db.AddParameter("@ProductID", System.Data.DbType.Int32, mProductID, System.Data.ParameterDirection.Input);
                    db.AddParameter("@Price", System.Data.DbType.Decimal, mPrice, System.Data.ParameterDirection.Input);
                    db.AddParameter("@Quantity", System.Data.DbType.Int32, mQuantity, System.Data.ParameterDirection.Input);
                    db.AddParameter("@SpecialInstruction", System.Data.DbType.String, mSpecialInstruction, System.Data.ParameterDirection.Input);
                    // Example: modifiers [12, 5] are written as "12,5", and load splits that back
                    // into the same list.
                    string pModifierIDs = string.Join(",", mModifierIDs.Select(x => x.ToString()).ToArray());
                    db.AddParameter("@Modifiers", System.Data.DbType.String, pModifierIDs, System.Data.ParameterDirection.Input);

                    // An UPDATE whose ID matches no row affects zero rows. lsaved then stays false
                    // and this method neither commits nor rolls back the transaction.
                    lsaved = db.ExecuteNonQuery() > 0;

                    if (lsaved)
                    {
                        transaction.Commit();
                        // Only a committed insert changes the object's ID. For an update, lID
                        // already equals the existing ID.
                        mOnlineOrderProductID = lID;
                    }
                }
                catch (Exception ex)
                {
                    // The transaction is null when the failure comes before BeginTransaction, for
                    // example in the sequence call.
                    if (transaction != null)
                    {
                        transaction.Rollback();
                    }
                    SBase.Utils.WriteLog(@"Could not save Online Order Product", ex, "Online Order");
                    throw new Exception(@"Could not save Online Order Product", ex);
                }
            }

            return lsaved;
        }

        /// <summary>
        /// Fills the fields from the first row that matches both the order and the product. If no
        /// row matches, the fields keep their defaults. If several rows match, only the first one
        /// the reader returns is used.
        /// </summary>
        private void load(int pOrderID, int pProductID)
        {
            try
            {
                string lSQL = "SELECT OnlineOrderProductID,OrderID,ProductID,Price,Quantity,SpecialInstruction,Modifiers" +
                              " FROM OnlineOrderProducts" +
                              " WHERE OrderID=@OrderID" +
                              " AND ProductID=@ProductID";

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(lSQL, null);
                    db.AddParameter("@OrderID", System.Data.DbType.Int32, pOrderID, System.Data.ParameterDirection.Input);
                    db.AddParameter("@ProductID", System.Data.DbType.Int32, pProductID, System.Data.ParameterDirection.Input);

                    using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            // Columns are read by position, so these indexes must follow the order
                            // of the SELECT list.
                            mOnlineOrderProductID = db.SQLGetId(dr, 0);
                            mOrderID = db.SQLGetId(dr, 1);
                            mProductID = db.SQLGetId(dr, 2);
                            mPrice = db.SQLGetDecimal(dr, 3);
                            mQuantity = db.SQLGetId(dr, 4);
                            mSpecialInstruction = db.SQLGetString(dr, 5);
                            string pModifierIDs = db.SQLGetString(dr, 6);
                            // A null or empty stored string keeps the empty list from initialise.
                            // A non-numeric entry, including the empty piece in "3,,4", makes
                            // int.Parse throw, and that is logged and rethrown wrapped.
                            if (!string.IsNullOrEmpty(pModifierIDs))
                            {
                                mModifierIDs = pModifierIDs.Split(',').Select(int.Parse).ToList();
                            }

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(@"Could not load Online Order Product", ex, "Online Order");
                throw new Exception(@"Could not load Online Order Product", ex);
            }
        }

        /// <summary>
        /// Writes every line in the list under pOrderID in one transaction, all or nothing. A line
        /// that affects no row throws, which rolls back the writes of every earlier line. The
        /// OrderID field of each object is ignored for the write and is not updated to pOrderID. A
        /// null or empty list returns false without opening a database handler.
        /// </summary>
        public static bool SaveProducts(List<OnlineOrderProduct> pProducts, int pOrderID)
        {

            if ((pProducts == null) || (pProducts.Count <= 0))
            {
                return false;
            }

            bool lsaved = false;

            string lSQL = string.Empty;
            // Collects the lines that got a new ID in this call, so the catch can reset only
            // those. Updated lines keep their existing IDs.
            List<OnlineOrderProduct> lInserted = new List<OnlineOrderProduct>();

            System.Data.Common.DbTransaction transaction = null;

            using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
            {
                try
                {
                    // One transaction spans every line, and every command in the loop is created
                    // on it.
                    transaction = db.BeginTransaction();

                    foreach (var product in pProducts)
                    {
                        // The check runs per line, so one call can mix updates of stored lines
                        // with inserts of new ones.
                        if (product.mOnlineOrderProductID > 0)
                        {
                            lSQL = "UPDATE OnlineOrderProducts SET " +
                                   " OrderID=@OrderID," +
                                   "ProductID=@ProductID," +
                                   "Price=@Price," +
                                   "Quantity=@Quantity," +
                                   "SpecialInstruction=@SpecialInstruction," +
                                   "Modifiers=@Modifiers" +
                                   " WHERE OnlineOrderProductID=@OnlineOrderProductID";
                        }
                        else
                        {
                            // The sequence value is assigned to the line before its insert. On
                            // rollback, the lines given new IDs here are set back to -1, so a
                            // retry inserts them again.
                            product.mOnlineOrderProductID = SdlSequence.GetNextValue("OnlineOrderProducts");
                            lInserted.Add(product);

                            lSQL = "INSERT INTO OnlineOrderProducts " +
                                   "(OnlineOrderProductID, " +
                                   "OrderID, " +
                                   "ProductID, " +
                                   "Price, " +
                                   "Quantity, " +
                                   "SpecialInstruction, " +
                                   "Modifiers) " +
                                   "VALUES " +
                                   "( " +
                                   "@OnlineOrderProductID," +
                                   "@OrderID," +
                                   "@ProductID," +
                                   "@Price," +
                                   "@Quantity," +
                                   "@SpecialInstruction," +
                                   "@Modifiers)";

                        }

                        db.CreateCommand(lSQL, transaction);
                        // The line's own key is bound for both statements. For an insert it is the
                        // sequence value assigned just above.
                        db.AddParameter("@OnlineOrderProductID", System.Data.DbType.Int32, product.mOnlineOrderProductID, System.Data.ParameterDirection.Input);
                        db.AddParameter("@OrderID", System.Data.DbType.Int32, pOrderID, System.Data.ParameterDirection.Input);
                        db.AddParameter("@ProductID", System.Data.DbType.Int32, product.mProductID, System.Data.ParameterDirection.Input);
                        db.AddParameter("@Price", System.Data.DbType.Decimal, product.mPrice, System.Data.ParameterDirection.Input);
                        db.AddParameter("@Quantity", System.Data.DbType.Int32, product.mQuantity, System.Data.ParameterDirection.Input);
                        db.AddParameter("@SpecialInstruction", System.Data.DbType.String, product.mSpecialInstruction, System.Data.ParameterDirection.Input);
                        string pModifierIDs = string.Join(",", product.mModifierIDs.Select(x => x.ToString()).ToArray());
                        db.AddParameter("@Modifiers", System.Data.DbType.String, pModifierIDs, System.Data.ParameterDirection.Input);

                        // Example: with three lines where the second is an update that matches no
                        // row, the throw below also rolls back the first line's write. The
                        // exception is wrapped and rethrown, so a failed batch never comes back as
                        // a false return.
                        lsaved = db.ExecuteNonQuery() > 0;

                        if (!lsaved)
                        {
                            lsaved = false;
                            throw new Exception("Could not save all products on order, rolling back database table");
                        }
                    }

                    // This is reached only after every line has affected a row, so the method
                    // returns true from here.
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    lInserted.ForEach(p => p.mOnlineOrderProductID = -1);
                    if (transaction != null)
                    {
                        transaction.Rollback();
                    }
                    SBase.Utils.WriteLog(@"Could not save Online Order Product", ex, "Online Order");
                    throw new Exception(@"Could not save Online Order Product", ex);
                }
            }

            return lsaved;
        }

        /// <summary>
        /// Returns every line stored for the order, in the order the reader yields them, since the
        /// query has no ORDER BY. An order with no lines gives an empty list. Each item is built
        /// with the default constructor and public setters, using the same column positions and
        /// modifier parsing as load. Errors are logged and rethrown wrapped.
        /// </summary>
        public static List<OnlineOrderProduct> LoadProducts(int pOrderID)
        {
            List<OnlineOrderProduct> products = new List<OnlineOrderProduct>();

            try
            {
                string lSQL = "SELECT OnlineOrderProductID,OrderID,ProductID,Price,Quantity,SpecialInstruction,Modifiers" +
                              " FROM OnlineOrderProducts" +
                              " WHERE OrderID=@OrderID";

                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(lSQL, null);
                    db.AddParameter("@OrderID", System.Data.DbType.Int32, pOrderID, System.Data.ParameterDirection.Input);

                    using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            OnlineOrderProduct item = new OnlineOrderProduct();
                            item.OnlineOrderProductID = db.SQLGetId(dr, 0);
                            item.OrderID = db.SQLGetId(dr, 1);
                            item.ProductID = db.SQLGetId(dr, 2);
                            item.Price = db.SQLGetDecimal(dr, 3);
                            item.Quantity = db.SQLGetId(dr, 4);
                            item.SpecialInstruction = db.SQLGetString(dr, 5);
                            string pModifierIDs = db.SQLGetString(dr, 6);
                            if (!string.IsNullOrEmpty(pModifierIDs))
                            {
                                // This replaces the empty list the constructor made. A null or
                                // empty stored string keeps that empty list.
                                item.Modifiers = pModifierIDs.Split(',').Select(int.Parse).ToList();
                            }
                            products.Add(item);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(@"Could not load Online Order Product", ex, "Online Order");
                throw new Exception(@"Could not load Online Order Product", ex);
            }

            return products;
        }
    }
}
