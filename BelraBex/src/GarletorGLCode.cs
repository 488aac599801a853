/*
 * Maps rows of the SdlGLCodes table to objects and provides static helpers that read single
 * columns by GLCodeID, rebuild the table inside a transaction, and check for items still lacking a
 * GL code. Loading reuses the instance itself: loadall resets it, fills its fields from each row,
 * and adds a shallow copy of it to the returned list, so afterwards the instance holds the last
 * row read. Load picks one filter from its arguments and reports only whether anything matched.
 * SaveAll and SaveRevenueCentreCodes each delete their share of the table, split by whether
 * PosRevenueID is set, then insert rows built by GetInsertString under ids taken from SdlSequence.
 * Creating an instance, saving, and EmptyCodesExist all read GarletorCache.ActiveVenue.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Data.Common;
using static BelraBex.Structs;
namespace BelraBex
{
    /// <summary>
    /// One general-ledger code row from GarletorGLCodes, tied to at most one product, category,
    /// levy, payment type, expense type or revenue centre. Id fields use -1 for "not set".
    /// GLPastelID and InternalGUID are filled only when loading, from open GarletorPastelMappings
    /// rows. GetInsertString never writes them, and never writes Created.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Name = "SdlGLCode", Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class GarletorGLCode
    {
        /// <summary>
        /// -1 marks a new code. loadall sets it to 0 before reading, and SaveAll and
        /// SaveRevenueCentreCodes overwrite it with a sequence value just before inserting.
        /// </summary>
        private int mGLCodeID;
        private string mGLAccount;
        private string mGLAccountDescription;
        /// <summary>
        /// GetInsertString writes this as a plain number, while the other id fields go through
        /// SBase.Utils.SQLSetIdStr.
        /// </summary>
        private int mVenueID;
        private int mProductID;
        private int mLevyID;
        private int mPaymentTypeID;
        private int mExpenseTypeID;
        private string mDefaultAccount;
        private string mReverseAccount;
        private bool mGenerateReversal;
        private string mAccountingSystem;
        /// <summary>
        /// Two different "no date" values can appear here: the constructor sets 0001-01-01, and
        /// loadall uses SqlDateTime.MinValue (1753-01-01) for a null column. A check for an unset
        /// date must allow for both.
        /// </summary>
        private DateTime mCreated;
        /// <summary>
        /// Filled from the first correlated subquery in loadall (column 13), not from a column of
        /// SdlGLCodes itself.
        /// </summary>
        private int mGLPastelID;
        /// <summary>
        /// Filled from the second correlated subquery in loadall (column 14). That subquery runs
        /// apart from the one for GLPastelID, so the two values can come from different mapping
        /// rows.
        /// </summary>
        private Guid mInternalGUID;
        private int mPurchase_ProductID;

        [System.Runtime.Serialization.DataMember]
        public int GLCodeID
        {
            get { return mGLCodeID; }
            set { mGLCodeID = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public string GLAccount
        {
            get { return mGLAccount; }
            set { mGLAccount = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public string GLAccountDescription
        {
            get { return mGLAccountDescription; }
            set { mGLAccountDescription = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public string DefaultAccount
        {
            get { return mDefaultAccount; }
            set { mDefaultAccount = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public string ReverseAccount
        {
            get { return mReverseAccount; }
            set { mReverseAccount = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public bool GenerateReversal
        {
            get { return mGenerateReversal; }
            set { mGenerateReversal = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public int ProductID
        {
            get { return mProductID; }
            set { mProductID = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public int LevyID
        {
            get { return mLevyID; }
            set { mLevyID = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public int PaymentTypeID
        {
            get { return mPaymentTypeID; }
            set { mPaymentTypeID = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public int ExpenseTypeID
        {
            get { return mExpenseTypeID; }
            set { mExpenseTypeID = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public string AccountingSystem
        {
            get { return mAccountingSystem; }
            set { mAccountingSystem = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public DateTime Created
        {
            get { return mCreated; }
            set { mCreated = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public int GLPastelID
        {
            get { return mGLPastelID; }
            set { mGLPastelID = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public Guid InternalGUID
        {
            get { return mInternalGUID; }
            set { mInternalGUID = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public int Purchase_ProductID
        {
            get { return mPurchase_ProductID; }
            set { mPurchase_ProductID = value; }
        }
        [System.Runtime.Serialization.DataMember]
        public string RCProdName
        {
            get;
            set;
        }
        [System.Runtime.Serialization.DataMember]
        public string RevCentreName
        {
            // RevCentreName and IsNonAccom are set only by GetRevCentreGLCodes. Initialise does
            // not reset them, loadall does not read them, and GetInsertString does not write them.
            get;
            set;
        }
        [System.Runtime.Serialization.DataMember]
        public int PosRevenueID
        {
            // Decides which save method owns a row. SaveRevenueCentreCodes deletes and rewrites
            // rows where this is set. SaveAll, when the venue maps revenue centres, deletes only
            // rows where it is NULL.
            get;
            set;
        }
        [System.Runtime.Serialization.DataMember]
        public bool IsNonAccom
        {
            get;
            set;
        }
        [System.Runtime.Serialization.DataMember]
        public int CategoryID
        {
            // In loadall's mapping lookup, this value is compared with SdlProducts.ProductTypeID.
            // It is not compared with any category column of SdlPastelMappings.
            get;
            set;
        }
        [System.Runtime.Serialization.DataMember]
        public int Purchase_CategoryID
        {
            get;
            set;
        }
        [System.Runtime.Serialization.DataMember]
        public int Purchase_SubCategoryID
        {
            get;
            set;
        }
        [System.Runtime.Serialization.DataMember]
        public int SubCategoryID
        {
            // In loadall's mapping lookup, this matches mapped products through
            // SdlProducts.SubCategoryID.
            get;
            set;
        }
        [System.Runtime.Serialization.DataMember]
        public string GLAccountType
        {
            // loadall reads this through db.SQLGetString and then trims it. GetInsertString writes
            // it through SBase.Utils.SQLString.
            get;
            set;
        }
        [System.Runtime.Serialization.DataMember]
        public int GLAccountTypeID
        {
            get;
            set;
        }

        /// <summary>
        /// Fields are first set to their defaults, then Initialise sets them again and takes
        /// VenueID from GarletorCache.ActiveVenue. So creating an instance needs an active venue in
        /// the cache. Created is set only here, because Initialise leaves it alone.
        /// </summary>
        public GarletorGLCode()
        {
            mGLCodeID = -1;
            mGLAccount = "";
            mGLAccountDescription = "";
            mVenueID = -1;
            mProductID = -1;
            mLevyID = -1;
            mPaymentTypeID = -1;
            mExpenseTypeID = -1;
            mDefaultAccount = "";
            mReverseAccount = "";
            mAccountingSystem = "";
            mCreated = DateTime.MinValue.Date;
            mGLPastelID = -1;
            mInternalGUID = Guid.Empty;
            mPurchase_ProductID = -1;
            Initialise();
        }

        /// <summary>
        /// Resets the data fields to their "not set" values, with -1 for ids and empty strings for
        /// text. It does not touch Created, RevCentreName or IsNonAccom. loadall calls it before
        /// reading so that a load never starts from leftover values.
        /// </summary>
        public void Initialise()
        {
            mGLCodeID = -1;
            mGLAccount = "";
            mGLAccountDescription = "";
            // The only default not fixed in the code: a new code takes the active venue's id.
            // GetInsertString writes it unchanged unless a caller overwrites it.
            mVenueID = GarletorCache.ActiveVenue.VenueID;
            mProductID = -1;
            mLevyID = -1;
            mPaymentTypeID = -1;
            mExpenseTypeID = -1;
            mDefaultAccount = "";
            mReverseAccount = "";
            mGenerateReversal = false;
            mAccountingSystem = "";
            mGLPastelID = -1;
            mInternalGUID = Guid.Empty;
            mPurchase_ProductID = -1;
            RCProdName = "";
            PosRevenueID = -1;
            CategoryID = -1;
            SubCategoryID = -1;
            Purchase_CategoryID = -1;
            Purchase_SubCategoryID = -1;
            GLAccountType = "";
            GLAccountTypeID = -1;
        }

        /// <summary>
        /// Only the first positive argument, in the order product, payment, expense, levy, becomes
        /// the filter. For example, Load(0, 7, 3, -1) loads rows with PaymentTypeID=7 and ignores
        /// the expense id. It returns true when at least one row matched.
        /// </summary>
        public bool Load(int productID, int paymentID, int expenseID, int levyID)
        {
            return load(-1, productID, paymentID, expenseID, levyID);
        }
        /// <summary>
        /// Loads by primary key. A zero or negative id returns false without any query.
        /// </summary>
        public bool Load(int pGLCodeID)
        {
            return load(pGLCodeID, -1, -1, -1, -1);
        }

        private bool load(int pGLCodeID, int pProductID, int pPaymentID, int pExpenseID, int pLevyID)
        {
            // With no positive argument there is no filter to build. Returning here keeps loadall
            // from running with an empty WHERE, which would read every row.
            if (pGLCodeID <= 0 && pProductID <= 0 && pPaymentID <= 0 && pExpenseID <= 0 && pLevyID <= 0)
                return false;

            bool bRet = false;
            string wordy = string.Empty;

            try
            {
                if (pGLCodeID > 0)
                {
                    wordy = wordy + " WHERE GLCodeID=" + pGLCodeID.ToString();
                }
                else if (pProductID > 0)
                {
                    wordy = wordy + " WHERE ProductID=" + pProductID.ToString();
                }
                else if (pPaymentID > 0)
                {
                    wordy = wordy + " WHERE PaymentTypeID=" + pPaymentID.ToString();
                }
                else if (pExpenseID > 0)
                {
                    wordy = wordy + " WHERE ExpenseTypeID=" + pExpenseID.ToString();
                }
                else if(pLevyID > 0)
                {
                    wordy = wordy + " WHERE LevyID=" + pLevyID.ToString();
                }

                // loadall fills this instance as a side effect. Only whether its list has rows is
                // kept here, as the negation of GarletorCache.ListIsNullOrEmpty.
                bRet = !(GarletorCache.ListIsNullOrEmpty(loadall(wordy)));
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so callers get false both for "no match"
                // and for a database error. The instance may then hold the reset values or a
                // partly read row.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
            }
            return bRet;
        }

        /// <summary>
        /// pWhere is appended verbatim after the FROM clause, so it must be empty or begin with a
        /// space and a clause. Load builds it as " WHERE Column=value". Each row read overwrites
        /// this instance and is then copied into the list. If nothing matches, the list is empty
        /// and the instance keeps the reset state with GLCodeID 0.
        /// </summary>
        public List<GarletorGLCode> loadall(string pWhere)
        {
            List<GarletorGLCode> glCodes = new List<GarletorGLCode>();

            this.Initialise();
            // Set to 0 rather than Initialise's -1. When no row matches, the instance is left with
            // GLCodeID 0.
            mGLCodeID = 0;
            // Any failure inside, including a null in a column read without a null check, reaches
            // callers as an Exception wrapping the original error.
            try
            {
                // Columns 13 and 14 are correlated subqueries on SdlPastelMappings. Each one takes
                // an open mapping (CloseID IS NULL) that has a non-null value and links to this
                // code through any of nine conditions: product, category, subcategory, purchase
                // product, purchase category, purchase subcategory, levy, payment type and expense
                // type. TOP 1 has no ORDER BY, so when several mappings match, the query does not
                // fix which one is returned. NOLOCK lets these reads see uncommitted rows.
                string wordy = "SELECT " +
                    " GLCodeID,GLAccount,GLAccountDescription,DefaultAccount,VenueID,ExpenseTypeID,ProductID,LevyID,PaymentTypeID," +
                    "ReverseAccount,GenerateReversal,AccountingSystem,Created,(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM " +
                    "SdlPastelMappings WITH (NOLOCK) WHERE SdlPastelMappings.CloseID IS NULL AND SdlPastelMappings.Pastel_InternalID " +
                    "IS NOT NULL AND (" + getSelectGLaccountString("ProductID", "CategoryID") + " OR " + getSelectGLaccountString("ProductID", "SubCategoryID") + " OR " + 
                    getSelectGLaccountString("ProductID") + " OR " + getSelectGLaccountString("Purchase_ProductID", "Purchase_CategoryID") + " OR " +
                    getSelectGLaccountString("Purchase_ProductID","Purchase_SubCategoryID") + " OR " +
                    getSelectGLaccountString("Purchase_ProductID") + " OR " +
                    getSelectGLaccountString("LevyID") + " OR " + getSelectGLaccountString("PaymentTypeID") + " OR " + getSelectGLaccountString("ExpenseTypeID") + ")),(SELECT TOP 1 SdlPastelMappings.InternalGUID FROM " +
                    "SdlPastelMappings WITH (NOLOCK) WHERE SdlPastelMappings.CloseID IS NULL AND SdlPastelMappings.InternalGUID " +
                    "IS NOT NULL AND (" + getSelectGLaccountString("ProductID", "CategoryID") + " OR " + getSelectGLaccountString("ProductID", "SubCategoryID") + " OR " +
                    getSelectGLaccountString("ProductID") + " OR " + getSelectGLaccountString("Purchase_ProductID", "Purchase_CategoryID") + " OR " +
                    getSelectGLaccountString("Purchase_ProductID","Purchase_SubCategoryID") + " OR " +
                    getSelectGLaccountString("Purchase_ProductID") + " OR " +
                    getSelectGLaccountString("LevyID") + " OR " + getSelectGLaccountString("PaymentTypeID") + " OR " + getSelectGLaccountString("ExpenseTypeID") + ")),Purchase_ProductID,PosRevenueID,CategoryID,SubCategoryID,GLAccountType,GLAccountTypeID,Purchase_CategoryID,Purchase_SubCategoryID FROM SdlGLCodes WITH (NOLOCK) " + pWhere;

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // A null transaction means the read runs outside any transaction.
                    db.CreateCommand(wordy, null);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The ordinals follow the SELECT list above. Adding, removing or
                            // reordering a column there means shifting every index below it.
                            mGLCodeID = reader.GetInt32(0);
                            // GLAccount, and GenerateReversal at ordinal 10, are read without an
                            // IsDBNull check. A null in either makes the read throw, and the whole
                            // load fails with "Could not load the GL Code".
                            mGLAccount = reader.GetString(1);
                            if (reader.IsDBNull(2))
                                mGLAccountDescription = "";
                            else
                                mGLAccountDescription = reader.GetString(2).Trim();
                            if (reader.IsDBNull(3))
                                mDefaultAccount = "";
                            else
                                mDefaultAccount = reader.GetString(3).Trim();
                            mVenueID = db.SQLGetId(reader, 4);
                            mExpenseTypeID = db.SQLGetId(reader, 5);
                            mProductID = db.SQLGetId(reader, 6);
                            mLevyID = db.SQLGetId(reader, 7);
                            mPaymentTypeID = db.SQLGetId(reader, 8);
                            if (reader.IsDBNull(9))
                                mReverseAccount = "";
                            else
                                mReverseAccount = reader.GetString(9).Trim();
                            mGenerateReversal = reader.GetBoolean(10);
                            if (reader.IsDBNull(11))
                                mAccountingSystem = "";
                            else
                                mAccountingSystem = reader.GetString(11).Trim();
                            // A null Created becomes SqlDateTime.MinValue, which is 1753-01-01 and
                            // not the constructor's 0001-01-01.
                            mCreated = (reader.IsDBNull(12) ? SqlDateTime.MinValue.Value : reader.GetDateTime(12));
                            mGLPastelID = db.SQLGetId(reader, 13);
                            mInternalGUID = (reader.IsDBNull(14) ? Guid.Empty : reader.GetGuid(14));
                            mPurchase_ProductID = db.SQLGetId(reader, 15);
                            PosRevenueID = db.SQLGetId(reader, 16);
                            CategoryID = db.SQLGetId(reader, 17);
                            SubCategoryID = db.SQLGetId(reader, 18);
                            GLAccountType = db.SQLGetString(reader, 19).Trim();
                            GLAccountTypeID = db.SQLGetId(reader, 20);
                            Purchase_CategoryID = db.SQLGetId(reader, 21);
                            Purchase_SubCategoryID = db.SQLGetId(reader, 22);
                            // MemberwiseClone makes a shallow copy. Every field is a value type or
                            // an immutable string, so each list item is independent of this
                            // instance and of the other items.
                            glCodes.Add((GarletorGLCode)MemberwiseClone());
                        }
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not load the GL Code", ex); }
            return glCodes;
        }

        /// <summary>
        /// Builds unsaved codes, one for each product and revenue-centre pair reached through
        /// product type, SxCategoryStorageArea, terminal and revenue centre. GLCodeID stays -1 and
        /// GLAccount stays empty. The query has no DISTINCT, so the same pair can appear more than
        /// once. For example, two terminals of one revenue centre linked to the product's type give
        /// two entries.
        /// </summary>
        public static List<GarletorGLCode> GetRevCentreGLCodes()
        {
            List<GarletorGLCode> ret = new List<GarletorGLCode>();
            try
            {
                string wordy = "SELECT";
                wordy += " SdlProducts.ProductID";
                // Builds the display name. A product "Beer" in a centre named "Bar" gives "Beer
                // (RC Bar)".
                wordy += ",SdlProducts.Name + ' (RC ' + SdlPOSRevenueCentres.Name + ')'";
                wordy += ",SdlPOSRevenueCentres.PosRevenueID";
                wordy += ",SdlPOSRevenueCentres.Name";
                wordy += " FROM SdlProducts";
                wordy += " INNER JOIN SdlProductTypes ON SdlProductTypes.ProductTypeID = SdlProducts.ProductTypeID";
                // The product type id is joined to SxCategoryStorageArea.CategoryID. This is the
                // same type-as-category link that getSelectGLaccountString uses.
                wordy += " INNER JOIN SxCategoryStorageArea ON SdlProductTypes.ProductTypeID = SxCategoryStorageArea.CategoryID";
                wordy += " INNER JOIN SdPosTerminals ON SdPosTerminals.PosTerminalID = SxCategoryStorageArea.TerminalID";
                wordy += " INNER JOIN SdlPOSRevenueCentres ON SdPosTerminals.RevGroup = SdlPOSRevenueCentres.POSRevenueID";
                // A pair is included when the product, its type, the terminal and the centre are
                // all active and the product is not flagged NeverSold. It is also included when at
                // least one uncancelled transaction exists for that product on that terminal,
                // whatever the active flags say.
                wordy += " WHERE ((SdlProducts.IsActive = 1 AND SdlProductTypes.IsActive = 1 AND SdPosTerminals.IsActive = 1 AND SdlPOSRevenueCentres.IsActive = 1 AND SdlProducts.NeverSold = 0)";
                // Transactions are matched to the terminal by comparing POSTerminalIDs with the
                // trimmed TerminalNo text.
                wordy += " OR ((SELECT COUNT(*) FROM SdTransactions T WITH (NOLOCK) WHERE T.ProductID = SdlProducts.ProductID AND T.Cancel_TransactionID IS NULL AND T.POSTerminalIDs = TRIM(SdPosTerminals.TerminalNo)) > 0))";
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(wordy, null);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The constructor needs GarletorCache.ActiveVenue, because Initialise
                            // reads it.
                            GarletorGLCode gl = new GarletorGLCode();
                            gl.ProductID = db.SQLGetId(reader, 0);
                            gl.RCProdName = db.SQLGetString(reader, 1);
                            gl.PosRevenueID = db.SQLGetId(reader, 2);
                            gl.RevCentreName = db.SQLGetString(reader, 3);
                            ret.Add(gl);
                        }
                    }
                }
                // Runs after the handler has been disposed. Entries whose ProductID is zero or
                // negative keep IsNonAccom false.
                for (int i=0;i<ret.Count;i++)
                {
                    if (ret[i].ProductID > 0)
                        ret[i].IsNonAccom = GarletorCache.IsNonAccommodation(ret[i].ProductID);
                }
            }
            catch (Exception ex) { throw new Exception("Could not check value", ex); }
            return ret;
        }

        /// <summary>
        /// The single-column form compares the mapping column with the GLCodes column of the same
        /// name. For example, "LevyID" gives (GarletorPastelMappings.LevyID IS NOT NULL AND
        /// GarletorPastelMappings.LevyID=GarletorGLCodes.LevyID).
        /// </summary>
        private string getSelectGLaccountString(string pFieldName)
        {
            return getSelectGLaccountString(pFieldName, pFieldName);
        }

        /// <summary>
        /// Builds one parenthesised condition that links a mapping row to the outer GarletorGLCodes
        /// row. The category and subcategory forms match mapped products whose ProductTypeID or
        /// SubCategoryID equals the code's column.
        /// </summary>
        private string getSelectGLaccountString(string pFieldName, string pField2Name)
        {
            string ret;
            // The order of the EndsWith checks matters. "SubCategoryID" and
            // "Purchase_SubCategoryID" also end with "CategoryID", so the first branch must
            // exclude them. For example, ("ProductID", "CategoryID") gives
            // (SdlPastelMappings.ProductID IS NOT NULL AND SdlPastelMappings.ProductID IN (SELECT
            // P.ProductID FROM SdlProducts P WITH (NOLOCK) WHERE
            // P.ProductTypeID=SdlGLCodes.CategoryID)).
            if (pField2Name.EndsWith("CategoryID") && !pField2Name.EndsWith("SubCategoryID"))
                ret = "(SdlPastelMappings." + pFieldName + " IS NOT NULL AND SdlPastelMappings." + pFieldName + " IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductTypeID=SdlGLCodes." + pField2Name + ")";
            else if (pField2Name.EndsWith("SubCategoryID"))//mappings only work on productid and category so this is a catch-all
                ret = "(SdlPastelMappings." + pFieldName + " IS NOT NULL AND SdlPastelMappings." + pFieldName + " IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) WHERE P.SubCategoryID=SdlGLCodes." + pField2Name + ")";
            else
                ret = "(SdlPastelMappings." + pFieldName + " IS NOT NULL AND SdlPastelMappings." + pFieldName + "=SdlGLCodes." + pField2Name;
            // Each branch opens a parenthesis that stays unclosed so that this one line can close
            // it for all three branches.
            ret += ")";
            return ret;
        }

        /// <summary>
        /// Uses the same order as Load: the first positive of product, payment, expense and levy.
        /// If none is positive, no WHERE is added and the first row the database returns from the
        /// whole table is used. If no row comes back, the result is -1.
        /// </summary>
        public static int GetGLCodeID(int productID, int paymentID, int expenseID, int levyID)
        {
            int ret = -1;
            try
            {
                string wordy = "SELECT GLCodeID FROM SdlGLCodes";
                if (productID > 0)
                {
                    wordy = wordy + " WHERE ProductID=" + productID.ToString();
                }
                else if (paymentID > 0)
                {
                    wordy = wordy + " WHERE PaymentTypeID=" + paymentID.ToString();
                }
                else if (expenseID > 0)
                {
                    wordy = wordy + " WHERE ExpenseTypeID=" + expenseID.ToString();
                }
                else if (levyID > 0)
                {
                    wordy = wordy + " WHERE LevyID=" + levyID.ToString();
                }

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(wordy, null);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read()) ret = reader.GetInt32(0);
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not check value", ex); }
            return ret;
        }

        /// <summary>
        /// Returns "" when no row has this id. This getter has no IsDBNull check, unlike
        /// GetGLAccountDescription.
        /// </summary>
        public static string GetGLAccount(int pGLCodeID)
        {
            string wordy;
            string ret = "";

            try
            {
                wordy = "SELECT GLAccount FROM SdlGLCodes WHERE GLCodeID=" + pGLCodeID.ToString();

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(wordy, null);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read()) ret = reader.GetString(0).Trim();
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not check value", ex); }
            return ret;
        }

        /// <summary>
        /// Opens its own handler for one column. It returns "" both when the id has no row and when
        /// the column is null, and it trims any value found.
        /// </summary>
        public static string GetGLAccountDescription(int pGLCodeID)
        {
            string wordy;
            string ret = "";

            try
            {
                wordy = "SELECT GLAccountDescription FROM SdlGLCodes WHERE GLCodeID=" + pGLCodeID.ToString();

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(wordy, null);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            if (reader.IsDBNull(0))
                                ret = "";
                            else
                                ret = reader.GetString(0).Trim();
                        }
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not check value", ex); }
            return ret;
        }

        /// <summary>
        /// Uses the same pattern as GetGLAccountDescription: "" for a missing row or a null column,
        /// and otherwise the trimmed DefaultAccount.
        /// </summary>
        public static string GetDefaultAccount(int pCodeID)
        {
            string wordy;
            string ret = "";

            try
            {
                wordy = "SELECT DefaultAccount FROM SdlGLCodes WHERE GLCodeID=" + pCodeID.ToString();

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(wordy, null);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            if (reader.IsDBNull(0))
                                ret = "";
                            else
                                ret = reader.GetString(0).Trim();
                        }
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not check value", ex); }
            return ret;
        }

        /// <summary>
        /// Uses the same pattern as GetGLAccountDescription: "" for a missing row or a null column,
        /// and otherwise the trimmed ReverseAccount.
        /// </summary>
        public static string GetReverseAccount(int pCodeID)
        {
            string wordy;
            string ret = "";

            try
            {
                wordy = "SELECT ReverseAccount FROM SdlGLCodes WHERE GLCodeID=" + pCodeID.ToString();

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(wordy, null);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            if (reader.IsDBNull(0))
                                ret = "";
                            else
                                ret = reader.GetString(0).Trim();
                        }
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not check value", ex); }
            return ret;
        }

        /// <summary>
        /// Looks the mapping up by account text. A null account is treated as "", and single quotes
        /// are doubled, so "Bar's" becomes 'Bar''s'. This query has no CloseID filter, unlike
        /// loadall's subqueries. It returns -1 when there is no row or the value is null.
        /// </summary>
        public static int GetGLPastelID(string pGLAccount)
        {
            int ret = -1;

            try
            {
                string wordy = "SELECT Pastel_InternalID FROM SdlPastelMappings WHERE GLAccount='" + (pGLAccount ?? "").Replace("'", "''") + "'";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(wordy, null);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read()) ret = (reader.IsDBNull(0) ? -1 : reader.GetInt32(0));
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not check value", ex); }
            return ret;
        }

        /// <summary>
        /// The time part is dropped. A missing row or a null column gives 0001-01-01, while loadall
        /// uses 1753-01-01 for a null Created.
        /// </summary>
        public static DateTime GetGLCreatedDate(int pGLCodeID)
        {
            DateTime ret = DateTime.MinValue.Date;
            try
            {
                string wordy = "SELECT Created FROM SdlGLCodes WHERE GLCodeID=" + pGLCodeID.ToString();

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(wordy, null);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read() && !reader.IsDBNull(0)) ret = reader.GetDateTime(0).Date;
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not check value", ex); }
            return ret;
        }

        /// <summary>
        /// Returns false when no row has this id.
        /// </summary>
        public static bool GetGenerateReversal(int pCodeID)
        {
            bool ret = false;
            try
            {
                string wordy = "SELECT GenerateReversal FROM SdlGLCodes WHERE GLCodeID=" + pCodeID.ToString();

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(wordy, null);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read()) ret = reader.GetBoolean(0);
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not check value", ex); }
            return ret;
        }

        /// <summary>
        /// Rebuilds the table in one transaction: it deletes first, then inserts every code whose
        /// GLAccount is not blank, each under a fresh id. Codes with a blank GLAccount are dropped
        /// from the table but stay in the list with their old id. Any failure is logged, rolled
        /// back and rethrown, so the table keeps its earlier rows. The method never assigns
        /// pGLCodes itself; ids change through the list's items.
        /// </summary>
        public static void SaveAll(ref List<GarletorGLCode> pGLCodes)
        {
            string wordy;
            IDatabase db = DatabaseHandler.GetDatabaseHandler("");
            try
            {
                DbTransaction trans = null;
                try
                {
                    trans = db.BeginTransaction();
                    try
                    {
                        wordy = "DELETE FROM SdlGLCodes";
                        // When the active venue maps revenue centres, rows written by
                        // SaveRevenueCentreCodes (PosRevenueID set) survive. Otherwise every row
                        // is deleted, those included.
                        if (GarletorCache.ActiveVenue.MapRevCentres)
                            wordy += " WHERE PosRevenueID IS NULL";
                        db.CreateCommand(wordy, trans);
                        db.ExecuteNonQuery();
                    }
                    catch (Exception ex) { throw new Exception("Could not delete GLCodes", ex); }
                    // A null or empty list still commits the delete, leaving that part of the
                    // table empty.
                    if (pGLCodes != null && pGLCodes.Count > 0)
                    {
                        for (int i = 0; i < pGLCodes.Count; i++)
                        {
                            if (pGLCodes[i].GLAccount != null && pGLCodes[i].GLAccount.Trim() != "")
                            {
                                // Every saved code gets a new id from GarletorSequence, and the
                                // caller's objects are updated through the list. Ids held from
                                // before the save no longer match the table.
                                pGLCodes[i].mGLCodeID = SdlSequence.GetNextValue("SdlGLCodes");
                                wordy = GetInsertString(pGLCodes[i]);
                                try
                                {
                                    db.CreateCommand(wordy, trans);
                                    db.ExecuteNonQuery();
                                }
                                catch (Exception ex) { throw new Exception("Could not save GLCodeID=" + pGLCodes[i].mGLCodeID.ToString(), ex); }
                            }
                        }
                    }
                    // The commit happens only after every insert has succeeded.
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                    // trans is still null if BeginTransaction itself threw, in which case there is
                    // nothing to roll back.
                    if (trans != null) trans.Rollback();
                    throw ex;
                }
            }
            finally
            {
                // The handler is disposed whether the save committed or threw.
                if (db != null) db.Dispose();
            }
        }

        /// <summary>
        /// Rebuilds only the revenue-centre rows. It deletes every row with a PosRevenueID, then
        /// inserts one row for each category with a non-blank Description, using Description as
        /// GLAccount together with the category's PosRevenueID. All other fields keep Initialise's
        /// defaults, so VenueID is the active venue. A null pCategories throws at Count inside the
        /// transaction, and that is logged, rolled back and rethrown.
        /// </summary>
        public static void SaveRevenueCentreCodes(List<AnalysisCategory> pCategories)
        {
            string wordy;
            IDatabase db = DatabaseHandler.GetDatabaseHandler("");
            try
            {
                DbTransaction trans = null;
                try
                {
                    trans = db.BeginTransaction();
                    try
                    {
                        wordy = "DELETE FROM SdlGLCodes WHERE PosRevenueID IS NOT NULL";
                        db.CreateCommand(wordy, trans);
                        db.ExecuteNonQuery();
                    }
                    catch (Exception ex) { throw new Exception("Could not delete GLCodes", ex); }
                    for (int i = 0; i < pCategories.Count; i++)
                    {
                        // The second check rejects descriptions made only of whitespace, such as "
                        // ", which the first check lets through.
                        if (!string.IsNullOrEmpty(pCategories[i].Description) && !string.IsNullOrEmpty(pCategories[i].Description.Trim()))
                        {
                            // The constructor reads GarletorCache.ActiveVenue, so this needs an
                            // active venue for every category saved.
                            GarletorGLCode gl = new GarletorGLCode();
                            gl.GLAccount = pCategories[i].Description;
                            gl.PosRevenueID = pCategories[i].PosRevenueID;
                            gl.mGLCodeID = SdlSequence.GetNextValue("SdlGLCodes");
                            wordy = GetInsertString(gl);
                            try
                            {
                                db.CreateCommand(wordy, trans);
                                db.ExecuteNonQuery();
                            }
                            catch (Exception ex) { throw new Exception("Could not save GLCodeID=" + gl.mGLCodeID.ToString(), ex); }
                        }
                    }
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                    if (trans != null) trans.Rollback();
                    throw ex;
                }
            }
            finally
            {
                if (db != null) db.Dispose();
            }
        }

        /// <summary>
        /// The column list and the VALUES list are matched by position, 20 each. Any column added
        /// to one must go into the other at the same place. RCProdName, RevCentreName and
        /// IsNonAccom are not written. ReverseAccount is built inline: a blank value becomes NULL,
        /// and anything else is trimmed with quotes doubled, so " 4000's " becomes '4000''s'.
        /// </summary>
        public static string GetInsertString(GarletorGLCode pGLCode)
        {
            return "INSERT INTO SdlGLCodes (GLCodeID,GLAccount,GLAccountDescription,DefaultAccount,VenueID,ExpenseTypeID,ProductID,LevyID,PaymentTypeID,"
                + "ReverseAccount,GenerateReversal,AccountingSystem,Purchase_ProductID,PosRevenueID,CategoryID,SubCategoryID,GLAccountType,GLAccountTypeID," +
                "Purchase_CategoryID,Purchase_SubCategoryID) VALUES ("
                + SBase.Utils.SQLSetIdStr(pGLCode.mGLCodeID) + ","
                + SBase.Utils.SQLString(pGLCode.mGLAccount, true) + ","
                + SBase.Utils.SQLString(pGLCode.mGLAccountDescription, true) + ","
                + SBase.Utils.SQLString(pGLCode.mDefaultAccount, true) + ","
                + pGLCode.mVenueID.ToString() + ","
                + SBase.Utils.SQLSetIdStr(pGLCode.mExpenseTypeID) + ","
                + SBase.Utils.SQLSetIdStr(pGLCode.mProductID) + ","
                + SBase.Utils.SQLSetIdStr(pGLCode.mLevyID) + ","
                + SBase.Utils.SQLSetIdStr(pGLCode.mPaymentTypeID) + ","
                + ((pGLCode.mReverseAccount == null) || (pGLCode.mReverseAccount.Trim().Length == 0) ? "NULL" : "'" + pGLCode.mReverseAccount.Trim().Replace("'", "''") + "'") + ","
                + DatabaseHandler.SQLBoolean(pGLCode.mGenerateReversal) + ","
                + SBase.Utils.SQLString(pGLCode.mAccountingSystem, true) + ","
                + SBase.Utils.SQLSetIdStr(pGLCode.mPurchase_ProductID) + ","
                + SBase.Utils.SQLSetIdStr(pGLCode.PosRevenueID) + ","
                + SBase.Utils.SQLSetIdStr(pGLCode.CategoryID) + ","
                + SBase.Utils.SQLSetIdStr(pGLCode.SubCategoryID) + ","
                + SBase.Utils.SQLString(pGLCode.GLAccountType, true) + ","
                + SBase.Utils.SQLSetIdStr(pGLCode.GLAccountTypeID) + ","
                + SBase.Utils.SQLSetIdStr(pGLCode.Purchase_CategoryID) + ","
                + SBase.Utils.SQLSetIdStr(pGLCode.Purchase_SubCategoryID) + ")";
        }

        /// <summary>
        /// Returns true when something still needs GL setup. That is the case when an active
        /// payment type, an active product not flagged NeverSold, an active levy or an active
        /// expense type has no row in SdlGLCodes, when a code row has a null account or
        /// description, or when the table is empty. For example, two unmapped products and nothing
        /// else give a count of 2, so the result is true.
        /// </summary>
        public static bool EmptyCodesExist()
        {
            int count = 0;
            try
            {
                // Each scalar subquery is repeated on every row of GarletorGLCodes, and DISTINCT
                // collapses them to one row. On an empty table this returns no row at all, which
                // the later count check covers.
                string wordy = "SELECT DISTINCT " +
                                     "(SELECT COUNT(*) AS Expr1 FROM SdlPaymentTypes WHERE (PaymentTypeID NOT IN " +
                                     "(SELECT PaymentTypeID FROM SdlGLCodes AS SdlGLCodes_1 WHERE (PaymentTypeID = SdlPaymentTypes.PaymentTypeID))) " +
                                     "AND (IsActive =" + DatabaseHandler.SQLBoolean(true) + ")) AS Expr1, (SELECT COUNT(*) AS Expr1 FROM SdlProducts WHERE NeverSold = " + DatabaseHandler.SQLBoolean(false) + " " +
                                     "AND (ProductID NOT IN (SELECT ProductID FROM SdlGLCodes AS SdlGLCodes_2 WHERE (ProductID = SdlProducts.ProductID))) " +
                                     "AND (IsActive = " + DatabaseHandler.SQLBoolean(true) + ")) AS Expr2, (SELECT COUNT(*) AS Expr1 FROM SdlLevies WHERE (LevyID NOT IN (SELECT LevyID FROM SdlGLCodes AS SdlGLCodes_3 " +
                                     "WHERE (LevyID = SdlLevies.LevyID))) AND (IsActive = " + DatabaseHandler.SQLBoolean(true) + ")) AS Expr3, (SELECT COUNT(*) AS Expr1 FROM SdlExpenseTypes WHERE (ExpenseTypeID NOT IN (SELECT ExpenseTypeID FROM " +
                                     "SdlGLCodes AS SdlGLCodes_4 WHERE (ExpenseTypeID = SdlExpenseTypes.ExpenseTypeID))) AND (IsActive = " + DatabaseHandler.SQLBoolean(true) + ")) AS Expr4 FROM SdlGLCodes";
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(wordy, null);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // Payment types are left out of the count when the venue has
                            // PastelExcludePayments set.
                            if (!GarletorCache.ActiveVenue.PastelExcludePayments)
                                count += reader.GetInt32(0);
                            count += reader.GetInt32(1);
                            count += reader.GetInt32(2);
                            count += reader.GetInt32(3);
                        }
                    }
                    // Only NULL values are counted here, so an account or description stored as ""
                    // does not count.
                    wordy = "SELECT COUNT(*) FROM SdlGLCodes WHERE GLAccount IS NULL OR GLAccountDescription IS NULL";
                    db.CreateCommand(wordy, null);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                            count += reader.GetInt32(0);
                    }

                    wordy = "SELECT COUNT(*) FROM SdlGLCodes";
                    db.CreateCommand(wordy, null);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // This assigns 1 rather than adding to count. Any positive count gives
                            // true, so an empty table always reports codes as missing.
                            if (reader.GetInt32(0) == 0)
                                count = 1;
                        }
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not check values", ex); }
            return (count > 0);
        }
    }


}
