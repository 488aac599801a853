/*
 * Keeps one custom rate and its extra product rows in step with the SdCustomRates and
 * SdCustomProductRates tables. The positive-ID constructor calls Load, which reads the rate row
 * and then calls loadExtraProducts for the same ID. Save writes the rate row, as an UPDATE or as
 * an INSERT under a new sequence ID, and only then calls saveExtraProducts to replace the child
 * rows. mCustomRateID is the key for every child query, so it has to be set before either child
 * method runs. The static helpers work on an ID alone: two read one column of the rate, and three
 * delete it after clearing one kind of reference to it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using DatabaseHandlers;
using static BelraBex.Enums;
using SBase;

namespace BelraBex
{
    /// <summary>
    /// One SdCustomRates row with its SdCustomProductRates children; CustomRateID -1 or 0 means not
    /// yet saved.
    /// </summary>
    public class SdhCustomRate
    {
        /// <summary>
        /// -1 after initialise and 0 after the parameterless constructor; Save treats both as
        /// unsaved and inserts, and only a positive value updates.
        /// </summary>
        private int mCustomRateID;
        /// <summary>
        /// Held as a short but read back from the database as a byte, and it is Sliding after
        /// initialise or when the stored value is NULL.
        /// </summary>
        private short mRateType;
        /// <summary>
        /// Written by both Save branches and read by Load with GetBoolean, so it has no NULL
        /// fallback like RateType and Quantity have.
        /// </summary>
        private bool mIsPackage; //true=is a package
        /// <summary>
        /// Empty after initialise; on save it is passed through Utils.SQLString rather than
        /// inserted as raw text.
        /// </summary>
        private string mPackageName;
        
        /// <summary>
        /// Read as 0 when the Quantity column is NULL, and written without culture formatting
        /// because it is an int.
        /// </summary>
        private int mQuantity = 0; // Quantity if applies
        private decimal mAdult1;
        private decimal mAdult2;
        private decimal mAdult3;
        private decimal mAdult4;
        private decimal mAdult5;
        private decimal mAdult6;
        private decimal mAdult7;
        private decimal mAdult8;
        /// <summary>
        /// Prices for group sizes 1 to 8 and for 9 or more adults.
        /// </summary>
        private decimal mAdult9p;
        /// <summary>
        /// Child1 to Child3 and the per-person fields map one to one onto columns of the same
        /// names, which Load reads in SELECT order at positions 11 to 18.
        /// </summary>
        private decimal mChild1;
        private decimal mChild2;
        private decimal mChild3;
        private decimal mUnit; // meal rate or voucher amount
        private decimal mAdultpp; //price pp
        private decimal mChild1pp;
        private decimal mChild2pp;
        private decimal mChild3pp;

        // list exta product calculation
        private List<Structs.ExtraProduct> mExtraProducts;


        /// <summary>
        /// Like every property below, this one only passes the value through with no check, so
        /// setting a positive CustomRateID makes the next Save update that row instead of
        /// inserting.
        /// </summary>
        public int CustomRateID
        {
            get { return mCustomRateID; }
            set { mCustomRateID = value; }
        }

        public short RateType
        {
            get { return mRateType; }
            set { mRateType = value; }
        }

        public bool IsPackage
        {
            get { return mIsPackage; }
            set { mIsPackage = value; }
        }

        public string PackageName
        {
            get { return mPackageName; }
            set { mPackageName = value; }
        }

        public int Quantity
        {
            get { return mQuantity; }
            set { mQuantity = value; }
        }

        public decimal Adult1
        {
            get { return mAdult1; }
            set { mAdult1 = value; }
        }

        public decimal Adult2
        {
            get { return mAdult2; }
            set { mAdult2 = value; }
        }

        public decimal Adult3
        {
            get { return mAdult3; }
            set { mAdult3 = value; }
        }

        public decimal Adult4
        {
            get { return mAdult4; }
            set { mAdult4 = value; }
        }

        public decimal Adult5
        {
            get { return mAdult5; }
            set { mAdult5 = value; }
        }

        public decimal Adult6
        {
            get { return mAdult6; }
            set { mAdult6 = value; }
        }

        public decimal Adult7
        {
            get { return mAdult7; }
            set { mAdult7 = value; }
        }

        public decimal Adult8
        {
            get { return mAdult8; }
            set { mAdult8 = value; }
        }

        public decimal Adult9p
        {
            get { return mAdult9p; }
            set { mAdult9p = value; }
        }

        public decimal Child1
        {
            get { return mChild1; }
            set { mChild1 = value; }
        }

        public decimal Child2
        {
            get { return mChild2; }
            set { mChild2 = value; }
        }

        public decimal Child3
        {
            get { return mChild3; }
            set { mChild3 = value; }
        }

        public decimal Unit
        {
            get { return mUnit; }
            set { mUnit = value; }
        }

        public decimal Adultpp
        {
            get { return mAdultpp; }
            set { mAdultpp = value; }
        }

        public decimal Child1pp
        {
            get { return mChild1pp; }
            set { mChild1pp = value; }
        }

        public decimal Child2pp
        {
            get { return mChild2pp; }
            set { mChild2pp = value; }
        }

        public decimal Child3pp
        {
            get { return mChild3pp; }
            set { mChild3pp = value; }
        }


        /// <summary>
        /// Exposes the live list itself, so adding to or removing from it changes what
        /// saveExtraProducts writes; assigning null makes the next Save leave no child rows.
        /// </summary>
        public List<Structs.ExtraProduct> ExtraProducts
        {
            get { return mExtraProducts; }
            set { mExtraProducts = value; }
        }

        /// <summary>
        /// A positive ID loads that row; anything else gives a blank sliding rate with ID -1.
        /// </summary>
        public SdhCustomRate(int pCustomRateID)
        {
            // Zero and negative IDs both take the initialise branch, unlike Load, which queries an
            // ID of zero.
            if (pCustomRateID > 0)
                Load(pCustomRateID);
            else
                initialise();
        }

        /// <summary>
        /// Leaves every field at its language default, so ExtraProducts is null and CustomRateID is
        /// 0 until set.
        /// </summary>
        public SdhCustomRate() {}

        /// <summary>
        /// Resets every field to a blank sliding rate and gives ExtraProducts an empty list, so
        /// ProductExist and GetExtraProductRate have a list to scan.
        /// </summary>
        private void initialise()
        {
            mCustomRateID = -1;
            mRateType = (Int16) RateTypeConsts.Sliding;
            mIsPackage = false;
            mPackageName = "";
            mQuantity = 0;
            mAdult1 = 0;
            mAdult2 = 0;
            mAdult3 = 0;
            mAdult4 = 0;
            mAdult5 = 0;
            mAdult6 = 0;
            mAdult7 = 0;
            mAdult8 = 0;
            mAdult9p = 0;
            mChild1 = 0;
            mChild2 = 0;
            mChild3 = 0;
            mUnit = 0;
            mAdultpp = 0;
            mChild1pp = 0;
            mChild2pp = 0;
            mChild3pp = 0;
            mExtraProducts = new List<Structs.ExtraProduct>();
        }

        /// <summary>
        /// Returns true only when the rate row exists; otherwise the fields are blanked while the
        /// requested ID is kept, so the result must be checked to tell a real rate from an empty
        /// one.
        /// </summary>
        public bool Load(int pCustomRateID)
        {
            bool vSuccess = false;
            // Zero is not caught here and is queried like any other ID; only negatives reset the
            // object.
            if (pCustomRateID < 0)
            {
                initialise();
                return vSuccess;
            }

            // Column order here fixes the reader indexes used below: RateType is 0, IsPackage 1,
            // Adult1 to Adult9p 2 to 10, Child1 to Child3 11 to 13, Unit 14, the per-person prices
            // 15 to 18, Quantity 19 and PackageName 20.
            string vSql =
                "SELECT RateType,IsPackage,Adult1,Adult2,Adult3,Adult4,Adult5,Adult6,Adult7,Adult8,Adult9p,Child1,Child2,Child3,Unit,Adultpp,Child1pp,Child2pp,Child3pp,Quantity,PackageName " +
                "FROM SdCustomRates WHERE CustomRateID=@CustomRateID";

            try
            {
                using (DatabaseHandlers.DatabaseInterface.IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql);
                    // The ID is bound as a parameter here, unlike Save and delete, which build
                    // their SQL with the ID written in.
                    vDatabase.AddParameter("@CustomRateID", DbType.Int32, pCustomRateID, ParameterDirection.Input);
                    using (DbDataReader vReader = vDatabase.ExecuteReader())
                    {
                        if (vReader.Read())
                        {
                            // RateType is stored as a byte; NULL falls back to Sliding.
                            mRateType = vReader.IsDBNull(0) ? Convert.ToInt16((Int16) RateTypeConsts.Sliding) : Convert.ToInt16(vReader.GetByte(0));
                            // GetBoolean has no NULL check, so a NULL IsPackage throws and reaches
                            // the caller wrapped as the load exception.
                            mIsPackage = vReader.GetBoolean(1);
                            mAdult1 = vDatabase.SQLGetDecimal(vReader, 2);
                            mAdult2 = vDatabase.SQLGetDecimal(vReader, 3);
                            mAdult3 = vDatabase.SQLGetDecimal(vReader, 4);
                            mAdult4 = vDatabase.SQLGetDecimal(vReader, 5);
                            mAdult5 = vDatabase.SQLGetDecimal(vReader, 6);
                            mAdult6 = vDatabase.SQLGetDecimal(vReader, 7);
                            mAdult7 = vDatabase.SQLGetDecimal(vReader, 8);
                            mAdult8 = vDatabase.SQLGetDecimal(vReader, 9);
                            mAdult9p = vDatabase.SQLGetDecimal(vReader, 10);
                            mChild1 = vDatabase.SQLGetDecimal(vReader, 11);
                            mChild2 = vDatabase.SQLGetDecimal(vReader, 12);
                            mChild3 = vDatabase.SQLGetDecimal(vReader, 13);
                            mUnit = vDatabase.SQLGetDecimal(vReader, 14);
                            mAdultpp = vDatabase.SQLGetDecimal(vReader, 15);
                            mChild1pp = vDatabase.SQLGetDecimal(vReader, 16);
                            mChild2pp = vDatabase.SQLGetDecimal(vReader, 17);
                            mChild3pp = vDatabase.SQLGetDecimal(vReader, 18);
                            // Quantity is the only numeric column mapped by hand with an explicit
                            // NULL check; the decimals go through SQLGetDecimal.
                            mQuantity = (vReader.IsDBNull(19)) ? 0 : vReader.GetInt32(19);
                            mPackageName = vDatabase.SQLGetString(vReader, 20);

                            vSuccess = true;
                        }
                        else
                        {
                            // A missing row resets every field, yet the requested ID is still kept
                            // just after, so a later Save runs an UPDATE that matches no row.
                            initialise();
                        }
                        // Set after the reader branch and before loadExtraProducts, which queries
                        // child rows by mCustomRateID; moving this below that call would load the
                        // children of the old ID.
                        mCustomRateID = pCustomRateID;
                    }
                }
                // Runs whether or not the rate row was found, and replaces the extra product list
                // in both cases.
                loadExtraProducts();
            }
            catch (Exception e)
            {
                // Errors from both the rate read and the child read end up wrapped once under this
                // message.
                throw new Exception("Could not load the Rate", e);
            }
            return vSuccess;
        }

        public bool Save()
        {
            bool vSuccess = false;
            try
            {
                string vSql;
                // Only a positive ID updates; 0 and -1 both insert with a new ID from the
                // sequence.
                if (mCustomRateID > 0)
                {
                    // The decimals are formatted with the invariant culture, so 12.5 is written as
                    // 12.5 and not 12,5 under a comma-decimal culture, where the comma would break
                    // the SET list.
                    vSql = "UPDATE SdCustomRates SET " +
                           "RateType=" + mRateType.ToString() + "," +
                           "IsPackage=" + DatabaseHandler.SQLBoolean(mIsPackage) + "," +
                           "Adult1=" + mAdult1.ToString(CultureInfo.InvariantCulture) + "," +
                           "Adult2=" + mAdult2.ToString(CultureInfo.InvariantCulture) + "," +
                           "Adult3=" + mAdult3.ToString(CultureInfo.InvariantCulture) + "," +
                           "Adult4=" + mAdult4.ToString(CultureInfo.InvariantCulture) + "," +
                           "Adult5=" + mAdult5.ToString(CultureInfo.InvariantCulture) + "," +
                           "Adult6=" + mAdult6.ToString(CultureInfo.InvariantCulture) + "," +
                           "Adult7=" + mAdult7.ToString(CultureInfo.InvariantCulture) + "," +
                           "Adult8=" + mAdult8.ToString(CultureInfo.InvariantCulture) + "," +
                           "Adult9p=" + mAdult9p.ToString(CultureInfo.InvariantCulture) + "," +
                           "Child1=" + mChild1.ToString(CultureInfo.InvariantCulture) + "," +
                           "Child2=" + mChild2.ToString(CultureInfo.InvariantCulture) + "," +
                           "Child3=" + mChild3.ToString(CultureInfo.InvariantCulture) + "," +
                           "Unit=" + mUnit.ToString(CultureInfo.InvariantCulture) + "," +
                           "Adultpp=" + mAdultpp.ToString(CultureInfo.InvariantCulture) + "," +
                           "Child1pp=" + mChild1pp.ToString(CultureInfo.InvariantCulture) + "," +
                           "Child2pp=" + mChild2pp.ToString(CultureInfo.InvariantCulture) + "," +
                           "Child3pp=" + mChild3pp.ToString(CultureInfo.InvariantCulture) + "," +
                           "Quantity=" + mQuantity.ToString() + "," +
                           "PackageName=" + Utils.SQLString(mPackageName, true) +
                           " WHERE CustomRateID=" + mCustomRateID.ToString();
                }
                else
                {
                    // The ID is taken before the insert, so a failed insert still leaves the
                    // object with a new ID that has no row.
                    mCustomRateID = SdlSequence.GetNextValue("SdCustomRates");

                    // The column list and the VALUES list must stay in the same order;
                    // CustomRateID comes last in both, and it uses the sequence value taken just
                    // above.
                    vSql = "INSERT INTO SdCustomRates ( " +
                           "RateType" +
                           ",IsPackage" +
                           ",Adult1" +
                           ",Adult2" +
                           ",Adult3" +
                           ",Adult4" +
                           ",Adult5" +
                           ",Adult6" +
                           ",Adult7" +
                           ",Adult8" +
                           ",Adult9p" +
                           ",Child1" +
                           ",Child2" +
                           ",Child3" +
                           ",Unit" +
                           ",Adultpp" +
                           ",Child1pp" +
                           ",Child2pp" +
                           ",Child3pp" +
                           ",Quantity" +
                           ",PackageName" +
                           ",CustomRateID" +
                           ") VALUES (" +
                           Utils.SQLSetIdStr(mRateType) + "," +
                           DatabaseHandler.SQLBoolean(mIsPackage) + "," +
                           mAdult1.ToString(CultureInfo.InvariantCulture) + "," +
                           mAdult2.ToString(CultureInfo.InvariantCulture) + "," +
                           mAdult3.ToString(CultureInfo.InvariantCulture) + "," +
                           mAdult4.ToString(CultureInfo.InvariantCulture) + "," +
                           mAdult5.ToString(CultureInfo.InvariantCulture) + "," +
                           mAdult6.ToString(CultureInfo.InvariantCulture) + "," +
                           mAdult7.ToString(CultureInfo.InvariantCulture) + "," +
                           mAdult8.ToString(CultureInfo.InvariantCulture) + "," +
                           mAdult9p.ToString(CultureInfo.InvariantCulture) + "," +
                           mChild1.ToString(CultureInfo.InvariantCulture) + "," +
                           mChild2.ToString(CultureInfo.InvariantCulture) + "," +
                           mChild3.ToString(CultureInfo.InvariantCulture) + "," +
                           mUnit.ToString(CultureInfo.InvariantCulture) + "," +
                           mAdultpp.ToString(CultureInfo.InvariantCulture) + "," +
                           mChild1pp.ToString(CultureInfo.InvariantCulture) + "," +
                           mChild2pp.ToString(CultureInfo.InvariantCulture) + "," +
                           mChild3pp.ToString(CultureInfo.InvariantCulture) + "," +
                           mQuantity.ToString() + "," +
                           Utils.SQLString(mPackageName, true) + "," +
                           Utils.SQLSetIdStr(mCustomRateID) +
                           ")";
                }
                // The rate row is written on its own connection, and saveExtraProducts opens
                // another one after this block has closed.
                using (DatabaseHandlers.DatabaseInterface.IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql);
                    // The extra products are rewritten only after the rate row was written
                    // successfully.
                    vSuccess = vDatabase.ExecuteNonQuery() > 0;
                }
                // A zero row count, for example an UPDATE whose ID has no row, returns false and
                // leaves the child rows as they were.
                if (vSuccess)
                {
                    saveExtraProducts();
                }
            }
            catch (Exception e)
            {
                // Exceptions from the sequence call, the rate write and the child rewrite are all
                // wrapped under this one message.
                throw new Exception("Could not save custom rate", e);
            }

            // True means only that the rate row statement affected at least one row; the child
            // rewrite itself reports nothing.
            return vSuccess;
        }

        private void loadExtraProducts()
        {
            // A new list replaces the old one before the query, so entries left from earlier are
            // dropped even when no child rows are found.
            mExtraProducts = new List<Structs.ExtraProduct>();
            Structs.ExtraProduct vExtra;
            string vSql =
                "SELECT ProductID, Unit, ChildrenAmount, Selected " +
                "FROM SdCustomProductRates WHERE CustomRateID=@CustomRateID";

            try
            {
                using (DatabaseHandlers.DatabaseInterface.IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql);
                    // Uses the field, not a method argument, so callers must set mCustomRateID
                    // first, as Load does just before calling this.
                    vDatabase.AddParameter("@CustomRateID", DbType.Int32, mCustomRateID, ParameterDirection.Input);

                    using (DbDataReader vReader = vDatabase.ExecuteReader())
                    {
                        while (vReader.Read())
                        {
                            // ExtraProduct is a struct, so each Add stores a copy and reusing
                            // vExtra across rows is harmless.
                            vExtra.ProductID = vDatabase.SQLGetId(vReader, 0);
                            vExtra.Unit = vDatabase.SQLGetDecimal(vReader, 1);
                            vExtra.ChildrenAmount = vDatabase.SQLGetDecimal(vReader, 2);
                            vExtra.Selected = vDatabase.SQLGetBoolean(vReader, 3);
                            // Rows are added in whatever order the database returns them, since
                            // the query has no ORDER BY.
                            mExtraProducts.Add(vExtra);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load the Product Rate", e);
            }
        }

        private void saveExtraProducts()
        {
            // Stays 0 when the list is null or empty, because no sequence value is taken then.
            int vNewCustomProductRateID = 0;
            try
            {
                // Replaces all child rows: delete every one, then reinsert from the list. A null
                // list leaves the rate with none, and a failure part way leaves only the rows
                // written so far.
                string vSql = "DELETE FROM SdCustomProductRates WHERE CustomRateID = " + mCustomRateID.ToString();
                // The delete and every insert share this one connection, opened once for the whole
                // rewrite.
                using (DatabaseHandlers.DatabaseInterface.IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql);
                    vDatabase.ExecuteNonQuery();

                    // An empty list and a null list give the same result in the table: no child
                    // rows for this rate.
                    if (mExtraProducts != null)
                    {
                        foreach (var product in mExtraProducts)
                        {
                            // Each child row takes its own sequence value, one round trip per
                            // product.
                            vNewCustomProductRateID = SdlSequence.GetNextValue("SdCustomProductRates");
                            // ProductID goes through SQLSetIdStr like the two IDs, and Selected
                            // through SQLBoolean, so all four struct fields are written back.
                            vSql = "INSERT INTO SdCustomProductRates ( " +
                                   "CustomProductRateID" +
                                   ",CustomRateID" +
                                   ",ProductID" +
                                   ",Unit" +
                                   ",ChildrenAmount" +
                                   ",Selected) VALUES (" +
                                   Utils.SQLSetIdStr(vNewCustomProductRateID) + "," +
                                   Utils.SQLSetIdStr(mCustomRateID) + "," +
                                   Utils.SQLSetIdStr(product.ProductID) + "," +
                                   product.Unit.ToString(CultureInfo.InvariantCulture) + "," +
                                   product.ChildrenAmount.ToString(CultureInfo.InvariantCulture) + "," +
                                   DatabaseHandler.SQLBoolean(product.Selected) + ")";

                            vDatabase.CreateCommand(vSql);
                            vDatabase.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not save Product Rate", e);
            }
        }

        /// <summary>
        /// True if any extra product carries this ProductID; a null list gives false.
        /// </summary>
        public bool ProductExist(int pProductID)
        {
            if (mExtraProducts == null)
                return false;

            // A linear scan over the list; duplicates do not change the result, since the first
            // match returns.
            foreach (var product in mExtraProducts)
            {
                if (product.ProductID == pProductID)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the Unit of the first matching product, or 0 when none matches, which cannot be
        /// told apart from a stored zero.
        /// </summary>
        public decimal GetExtraProductRate(int pExtraProductID)
        {
            decimal vRate = 0;
            if(mExtraProducts == null)
                return vRate;

            foreach (var product in mExtraProducts)
            {
                if (product.ProductID == pExtraProductID)
                {
                    vRate = product.Unit;
                    // The break makes the first matching entry win, so a later duplicate of the
                    // same ProductID is never read.
                    break;
                }
            }
            return vRate;
        }

        public static string GetPackageName(int pCustomRateID)
        {
            // Negative IDs and missing rows both return this default text; a found row returns its
            // stored name.
            string vName = "Custom Package";
            // Zero is not caught here and is queried, so it returns the default only when no row
            // has that ID.
            if(pCustomRateID < 0)
                return vName;
            try
            {
                string vSql = "SELECT PackageName FROM SdCustomRates WHERE CustomRateID=@CustomRateID";

                using (DatabaseHandlers.DatabaseInterface.IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql);
                    vDatabase.AddParameter("@CustomRateID", DbType.Int32, pCustomRateID, ParameterDirection.Input);
                    using (DbDataReader vReader = vDatabase.ExecuteReader())
                    {
                        if (vReader.Read())
                        {
                            // Replaces the default with whatever SQLGetString gives for the stored
                            // column, so a found row never returns the default text unless it
                            // holds it.
                            vName = vDatabase.SQLGetString(vReader, 0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load the package name", e);
            }
            return vName;
        }

        public static bool IsCustomPackage(int pCustomRateID)
        {
            // False for negative IDs and for IDs with no row.
            bool vRes = false;
            if (pCustomRateID < 0)
                return vRes;
            try
            {
                string vSql = "SELECT IsPackage FROM SdCustomRates WHERE CustomRateID=@CustomRateID";

                using (DatabaseHandlers.DatabaseInterface.IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    vDatabase.CreateCommand(vSql);
                    vDatabase.AddParameter("@CustomRateID", DbType.Int32, pCustomRateID, ParameterDirection.Input);
                    using (DbDataReader vReader = vDatabase.ExecuteReader())
                    {
                        if (vReader.Read())
                        {
                            // Read with GetBoolean and no NULL check, so a NULL IsPackage throws
                            // and comes back wrapped under the package info message.
                            vRes = vReader.GetBoolean(0);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load the package info", e);
            }
            return vRes;
        }


        /// <summary>
        /// Delete a custom rate from the database
        /// </summary>
        /// <param name="pCustomRateID"></param>
        /// <returns></returns>
        public static bool Delete(int pCustomRateID)
        {
            // Clears only SdReservations.CustomRateID references before deleting the rate.
            return delete(pCustomRateID, deleteType.Reservation);
        }

        /// <summary>
        /// Clears only SdQuotes.CustomRateID references before deleting the rate.
        /// </summary>
        public static bool DeleteQuote(int pCustomRateID)
        {
            return delete(pCustomRateID, deleteType.Quote);
        }
        /// <summary>
        /// Clears only SdQuotes.ConfCustomRateID references before deleting the rate.
        /// </summary>
        public static bool DeleteQuoteConf(int pCustomRateID)
        {
            return delete(pCustomRateID, deleteType.QuoteConf);
        }
        /// <summary>
        /// Order matters: references in quotes or reservations are cleared first, then child
        /// product rates, then the rate, so no row is left pointing at a deleted rate.
        /// </summary>
        private static bool delete(int pCustomRateID, deleteType pTypeDelete)
        {
            bool vSuccess = false;
            // Zero and negative IDs return false before any SQL is run.
            if (pCustomRateID <= 0)
                return false;

            string vSql;
            // Each delete kind clears only one referencing column; rows pointing at the rate
            // through the other columns are not touched before the rate is deleted.
            if (pTypeDelete == deleteType.Quote)
                vSql = "UPDATE SdQuotes SET CustomRateID = @CustomRateID WHERE CustomRateID = " + pCustomRateID.ToString();
            else if (pTypeDelete == deleteType.QuoteConf)
                vSql = "UPDATE SdQuotes SET ConfCustomRateID = @CustomRateID WHERE ConfCustomRateID = " + pCustomRateID.ToString();
            else if (pTypeDelete == deleteType.Reservation)
                vSql = "UPDATE SdReservations SET CustomRateID = @CustomRateID WHERE CustomRateID = " + pCustomRateID.ToString();
            else
                return vSuccess;

            try
            {
                using (DatabaseHandlers.DatabaseInterface.IDatabase vDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    // The ID to match is written into the WHERE text, while @CustomRateID is bound
                    // only as the new value of the column.
                    vDatabase.CreateCommand(vSql);
                    // The parameter is set to NULL, so the UPDATE clears the reference instead of
                    // copying an ID.
                    vDatabase.AddParameter("@CustomRateID", DbType.Int32, DBNull.Value, ParameterDirection.Input);
                    vDatabase.ExecuteNonQuery();

                    // Delete extra product rates
                    vSql = "DELETE FROM SdCustomProductRates WHERE CustomRateID = " + pCustomRateID.ToString();
                    // Reuses the connection opened above, with a new command for each of the three
                    // statements in turn.
                    vDatabase.CreateCommand(vSql);
                    vDatabase.ExecuteNonQuery();

                    // Delete rate
                    vSql = "DELETE FROM SdCustomRates WHERE CustomRateID = " + pCustomRateID.ToString();
                    vDatabase.CreateCommand(vSql);
                    // Success is judged only by the final delete; the earlier statements run
                    // whether or not the rate row exists.
                    vSuccess = vDatabase.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception e)
            {
                // A failure at any of the three steps is wrapped here, and steps that already ran
                // are not undone by this method.
                throw new Exception("Could not delete custom rate", e);
            }
            return vSuccess;
        }
    }
}
