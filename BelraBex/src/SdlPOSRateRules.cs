/*
 * Loads, saves and applies POS rate rules. Each object is one row of SxPOSRateRules joined to its
 * rule kind in SdlPOSRateRules, and the kind number in POSRateRuleID picks the behaviour in every
 * switch below. Reading goes through private instance methods that reuse the object as a row
 * buffer and add a MemberwiseClone per row, so the public static wrappers create a fresh instance
 * for each call. CheckRuleExist counts active rows of the same kind that overlap a rule, and Save
 * inserts or updates depending on whether ActiveRuleID is set. At the till, CheckPosRateRuleValid
 * and PosRateRuleValid decide whether a rule applies, and the latter first reads the tab through
 * GetPosRulesTabDetails and may cancel discounts that are no longer owed. ChargePosRateRule then
 * reads the tab again for each rule, flags the rows it considered and posts or edits discount
 * transactions of ExpenseTypeID 5, which the tab queries later find by that type and the kind
 * number.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using SBase;
using Base;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System.Security.Cryptography;
using System.Collections.Generic;

namespace BelraBex
{
    /// <summary>
    /// One rule row plus the display names joined to it. Instance methods overwrite the fields row
    /// by row while reading, so an instance that has been used for a list load holds only the
    /// values of the last row read.
    /// </summary>
    public class SdlPOSRateRules
    {
        #region Memeber Variables

        /// <summary>
        /// Rule kind number read from column 1. The switches in this class handle kinds 1 to 9, and
        /// any other value falls to a default branch or to the day check.
        /// </summary>
        private int mPOSRateRuleID;
        /// <summary>
        /// LinkID of the SxPOSRateRules row. A value of 0 or below means the rule is not stored
        /// yet, and Save then takes a new key from the sequence and inserts.
        /// </summary>
        private int mActiveRuleID;
        /// <summary>
        /// Matched against SdlRateNames.RateNameID when loading, to fill the "(Rate)" placeholder
        /// of the description.
        /// </summary>
        private int mRateID;
        /// <summary>
        /// Product the rule is tied to. initialise sets it to -1, and CheckRuleExist and
        /// CheckPosRateRuleValid treat 0 or below as "no product".
        /// </summary>
        private int mProductID;
        /// <summary>
        /// Category of the rule. It is compared with CategoryID and PosRuleCategoryID of tab
        /// transactions and with the caller's CategoryIDs list.
        /// </summary>
        private int mProductTypeID;
        /// <summary>
        /// Optional subcategory. The validity checks look at it only when it is above 0.
        /// </summary>
        private int mSubCategoryID;
        /// <summary>
        /// Start of the time window as text that DateTime.TryParse and the SQL style-100 conversion
        /// can read. The window counts only when ValueTo is non-empty as well.
        /// </summary>
        private string mValueFrom;
        /// <summary>
        /// End of the time window. It pairs with mValueFrom, and only the hour and minute of the
        /// parsed value are used.
        /// </summary>
        private string mValueTo;
        /// <summary>
        /// Parameter read as an integer by Convert.ToInt32 for the grouped kinds, where it is the
        /// number of units in a set.
        /// </summary>
        private string mReplaceValue1;
        /// <summary>
        /// Second parameter. For kind 2 it is the number of free units given per full set of
        /// ReplaceValue1 charged units.
        /// </summary>
        private string mReplaceValue2;
        /// <summary>
        /// Numeric parameter whose meaning depends on the kind: an amount threshold for kinds 3 and
        /// 4, a percentage for kinds 5 and 7, a fixed discount for kind 6 and a set price for kind
        /// 9.
        /// </summary>
        private decimal mReplaceValue3;
        /// <summary>
        /// Fixed discount amount that kind 3 books once the threshold in ReplaceValue3 is reached.
        /// </summary>
        private decimal mReplaceValue4;
        /// <summary>
        /// Seven comma-separated "0"/"1" flags, one per day of the week.
        /// </summary>
        private string mWeekDays;
        /// <summary>
        /// After a load this holds the kind's template with its placeholders filled in, not the raw
        /// template. Save does not write it back.
        /// </summary>
        private string mDescription;
        private string mProductName;
        private string mCategoryName;
        private string mSubCategoryName;
        /// <summary>
        /// Inactive rows are left out by CheckRuleExist and, unless asked for, by LoadAll.
        /// </summary>
        private bool mIsActive;
        /// <summary>
        /// Empty or NULL means the rule is not bound to any terminal.
        /// </summary>
        private string mTerminalNo;

        #endregion

        #region Properties

        /// <summary>
        /// Plain pass-through. load writes the backing field directly, so any logic added to this
        /// setter would not run for loaded rows.
        /// </summary>
        public int POSRateRuleID
        {
            get { return mPOSRateRuleID; }
            set { mPOSRateRuleID = value; }
        }
        /// <summary>
        /// load sets this property through its setter for column 0, and it writes the other fields
        /// directly.
        /// </summary>
        public int ActiveRuleID
        {
            get { return mActiveRuleID; }
            set { mActiveRuleID = value; }
        }
        public int RateID
        {
            get { return mRateID; }
            set { mRateID = value; }
        }
        public int ProductID
        {
            get { return mProductID; }
            set { mProductID = value; }
        }
        public int ProductTypeID
        {
            get { return mProductTypeID; }
            set { mProductTypeID = value; }
        }
        public int SubCategoryID
        {
            get { return mSubCategoryID; }
            set { mSubCategoryID = value; }
        }
        public string ValueFrom
        {
            get { return mValueFrom; }
            set { mValueFrom = value; }
        }
        public string ValueTo
        {
            get { return mValueTo; }
            set { mValueTo = value; }
        }
        public string ReplaceValue1
        {
            get { return mReplaceValue1; }
            set { mReplaceValue1 = value; }
        }
        public string ReplaceValue2
        {
            get { return mReplaceValue2; }
            set { mReplaceValue2 = value; }
        }
        public decimal ReplaceValue3
        {
            get { return mReplaceValue3; }
            set { mReplaceValue3 = value; }
        }
        public decimal ReplaceValue4
        {
            get { return mReplaceValue4; }
            set { mReplaceValue4 = value; }
        }
        public string WeekDays
        {
            get { return mWeekDays; }
            set { mWeekDays = value; }
        }
        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }
        public string ProductName
        {
            get { return mProductName; }
            set { mProductName = value; }
        }
        public string CategoryName
        {
            get { return mCategoryName; }
            set { mCategoryName = value; }
        }
        public string SubCategoryName
        {
            get { return mSubCategoryName; }
            set { mSubCategoryName = value; }
        }
        public string TerminalNo
        {
            get { return mTerminalNo; }
            set { mTerminalNo = value; }
        }
        #endregion

        /// <summary>
        /// A new instance starts from the defaults set by initialise, so the string fields are
        /// empty rather than null.
        /// </summary>
        public SdlPOSRateRules()
        {
            initialise();
        }

        /// <summary>
        /// ProductTypeID, SubCategoryID and RateID are not reset and stay 0, while ProductID and
        /// ActiveRuleID use -1 as "none".
        /// </summary>
        private void initialise()
        {
            // -1 marks a rule that does not come from the database.
            POSRateRuleID = -1;
            ProductID = -1;
            ActiveRuleID = -1;
            ValueFrom = "";
            ValueTo = "";
            ReplaceValue1 = "";
            ReplaceValue2 = "";
            WeekDays = "";
            Description = "";
            ProductName = "";
            CategoryName = "";
            SubCategoryName = "";
            // New rules start active.
            IsActive = true;
            // An empty terminal number leaves the rule bound to no terminal.
            TerminalNo = "";
        }
        /// <summary>
        /// An ID &lt;= 0 gives a rule with default values and no database access.
        /// </summary>
        public static SdlPOSRateRules Load(int pActiveRuleID)
        {
            // A fresh instance is used so that the clones made during loading start from defaults.
            SdlPOSRateRules lTmp = new SdlPOSRateRules();
            return lTmp.load(pActiveRuleID);
        }

        /// <summary>
        /// The list returned by load(string) is discarded. This instance keeps the field values of
        /// the last row read, so an unmatched ID leaves the defaults from initialise in place.
        /// </summary>
        private SdlPOSRateRules load(int pActiveRuleID)
        {
            // The ID is a number, so concatenating it into the WHERE text needs no quoting.
            if (pActiveRuleID > 0)
            {
                // LinkID is the per-row key (ActiveRuleID). POSRateRuleID is the rule kind shared
                // by many rows.
                load(" WHERE SxPOSRateRules.LinkID =" + pActiveRuleID.ToString());
            }
            else
            {
                // Resetting here makes load(int) with an ID of 0 or below return defaults even on
                // an instance that already holds a loaded row.
                initialise();
            }
            // The caller gets this instance, not one of the clones that load(string) built.
            return this;
        }

        /// <summary>
        /// Returns the rule rows for a product or category, optionally only active ones, restricted
        /// to a terminal plus the terminal-free rules.
        /// </summary>
        public static List<SdlPOSRateRules> LoadAll(int pProductID, bool pIsCatogary, bool pInclInActive, string pTerminalNo)
        {
            // Each call works on its own instance, because loadAll overwrites the instance fields
            // for every row.
            SdlPOSRateRules lTmp = new SdlPOSRateRules();
            return lTmp.loadAll(pProductID, pIsCatogary, pInclInActive, pTerminalNo);
        }

        private List<SdlPOSRateRules> loadAll(int pProductID, bool pIsCatogary, bool pInclInActive, string pTerminalNo)
        {
            // load(string) appends this text right after the JOIN, so an empty string means no
            // WHERE clause at all.
            string lWhere = string.Empty;
            // Each optional filter either opens the WHERE or is appended with AND. Without any
            // filter every row of SxPOSRateRules is returned.
            if (!pInclInActive)
            {
                // Example: pInclInActive false, pProductID 12 and pIsCatogary false give "WHERE
                // IsActive = " plus the SQLBoolean literal, followed by " AND
                // SxPOSRateRules.ProductID =12".
                lWhere = "WHERE IsActive = " + DatabaseHandler.SQLBoolean(true);
            }
            // A pProductID of 0 or below adds no product or category filter.
            if (pProductID > 0)
            {
                // The keyword "WHERE" is written only by the first filter that is actually added.
                if (string.IsNullOrEmpty(lWhere))
                {
                    lWhere = "WHERE";
                }
                else
                {
                    lWhere += " AND";
                }
                // pIsCatogary decides whether pProductID is matched against ProductTypeID or
                // ProductID.
                if (pIsCatogary)
                {
                    // Category mode compares with ProductTypeID, the same column that the
                    // category-based kinds use for CategoryID on tab rows.
                    lWhere += " SxPOSRateRules.ProductTypeID =" + pProductID.ToString();
                }
                else
                {
                    lWhere += " SxPOSRateRules.ProductID =" + pProductID.ToString();
                }
            }

            // The terminal number is trimmed and passed through Utils.SQLString before it is put
            // into the SQL text.
            if (!string.IsNullOrEmpty(pTerminalNo))
            {
                if (string.IsNullOrEmpty(lWhere))
                {
                    lWhere = "WHERE";
                }
                else
                {
                    lWhere += " AND";
                }
                // A NULL or empty TerminalNo means the rule applies on every terminal, so those
                // rows are always included next to the exact terminal match.
                lWhere += " (SxPOSRateRules.TerminalNo IS NULL OR " +
                          " SxPOSRateRules.TerminalNo = '' OR " +
                          "SxPOSRateRules.TerminalNo =" + Utils.SQLString(pTerminalNo.Trim(), true) + ")";
            }
            // The list of clones comes back unchanged from load(string).
            return load(lWhere);
        }

        /// <summary>
        /// Runs the joined SELECT with the given WHERE text and returns one clone per row. Reader
        /// column positions 0 to 20 are fixed by the SELECT below, so adding or moving a column
        /// there means renumbering every SQLGet call in the loop.
        /// </summary>
        private List<SdlPOSRateRules> load(string pWhere)
        {
            // An empty list is returned when no row matches.
            List<SdlPOSRateRules> lList = new List<SdlPOSRateRules>();
            try
            {
                // Columns 0 to 12 come from the link row, and column 13 is the template of the
                // joined kind. Columns 14 to 17 are the currency symbol, product name, category
                // name and rate name, 18 and 19 are TerminalNo and SubCategoryID, and 20 is the
                // subcategory name. Because of the INNER JOIN, link rows whose POSRateRuleID has
                // no kind row are not returned.
                string lSQLSelect = "SELECT SxPOSRateRules.LinkID " +
                                    ",SxPOSRateRules.POSRateRuleID " +
                                    ",RateID" +
                                    ",ProductID" +
                                    ",ProductTypeID" +
                                    ",ValueFrom" +
                                    ",ValueTo" +
                                    ",ReplaceValue1" +
                                    ",ReplaceValue2" +
                                    ",ReplaceValue3" +
                                    ",ReplaceValue4" +
                                    ",WeekDays" +
                                    ",IsActive" +
                                    ",SdlPOSRateRules.RuleDescription" +
                                    ",(SELECT CurrencySymbol FROM SdVenues (NOLOCK) WHERE VenueID > 0) " +
                                    ",(SELECT SdlProducts.Name FROM SdlProducts (NOLOCK) WHERE SdlProducts.ProductID = SxPOSRateRules.ProductID)" +
                                    ",(SELECT SdlProductTypes.Name FROM SdlProductTypes (NOLOCK) WHERE SdlProductTypes.ProductTypeID = SxPOSRateRules.ProductTypeID)" +
                                    ",(SELECT SdlRateNames.Name FROM SdlRateNames (NOLOCK) WHERE SdlRateNames.RateNameID = SxPOSRateRules.RateID)" +
                                    ",TerminalNo" +
                                    ",SubCategoryID" +
                                    ",(SELECT SdlSubCategories.Name FROM SdlSubCategories (NOLOCK) WHERE SdlSubCategories.SubCategoryID = SxPOSRateRules.SubCategoryID) " +
                                    "FROM SxPOSRateRules (NOLOCK) " +
                                    "INNER JOIN SdlPOSRateRules (NOLOCK) ON SdlPOSRateRules.POSRateRuleID = SxPOSRateRules.POSRateRuleID " + pWhere;

                // The handler and the reader are disposed by the using blocks, and this happens
                // before the list is returned.
                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQLSelect);

                    using (DbDataReader lDbRdr = lDB.ExecuteReader())
                    {
                        while (lDbRdr.Read())
                        {
                            // This instance is reused for every row and a MemberwiseClone is added
                            // per row. Each field must be assigned on every row, or the previous
                            // row's value leaks into the next clone.
                            ActiveRuleID = lDB.SQLGetId(lDbRdr, 0);
                            // Fields are written directly here, so the property setters do not
                            // run.
                            mPOSRateRuleID = lDB.SQLGetId(lDbRdr, 1);
                            mRateID = lDB.SQLGetId(lDbRdr, 2);
                            mProductID = lDB.SQLGetId(lDbRdr, 3);
                            mProductTypeID = lDB.SQLGetId(lDbRdr, 4);
                            mValueFrom = lDB.SQLGetString(lDbRdr, 5);
                            mValueTo = lDB.SQLGetString(lDbRdr, 6);
                            mReplaceValue1 = lDB.SQLGetString(lDbRdr, 7);
                            mReplaceValue2 = lDB.SQLGetString(lDbRdr, 8);
                            mReplaceValue3 = lDB.SQLGetDecimal(lDbRdr, 9);
                            mReplaceValue4 = lDB.SQLGetDecimal(lDbRdr, 10);
                            mWeekDays = lDB.SQLGetString(lDbRdr, 11);
                            // mIsActive comes from the link row, so a kind row has no say in
                            // whether a rule is active.
                            mIsActive = lDB.SQLGetBoolean(lDbRdr, 12);
                            mDescription = lDB.SQLGetString(lDbRdr, 13);
                            // The currency symbol comes from a subquery over SdVenues with VenueID
                            // > 0, so the same symbol is repeated on every row.
                            string lCurrencySymbol = lDB.SQLGetString(lDbRdr, 14);
                            // Trimming only non-empty values keeps a null symbol null. String
                            // concatenation treats null as empty, so a missing symbol adds nothing
                            // to the money placeholders below.
                            if (!string.IsNullOrEmpty(lCurrencySymbol))
                            {
                                lCurrencySymbol = lCurrencySymbol.Trim();
                            }
                            mProductName = lDB.SQLGetString(lDbRdr, 15);
                            mCategoryName = lDB.SQLGetString(lDbRdr, 16);
                            // Column 20 is the subcategory name, the last column of the SELECT.
                            // Columns 18 and 19 are read further down, after the description has
                            // been built.
                            mSubCategoryName = lDB.SQLGetString(lDbRdr, 20);
                            // The rate name is kept in a local, because it is needed only to fill
                            // the "(Rate)" placeholder.
                            string lRateName = lDB.SQLGetString(lDbRdr, 17);
                            // Set descriptions
                            if (!string.IsNullOrEmpty(mDescription))
                            {
                                // Placeholders are replaced only when a description template is
                                // present. The order matters because "(ReplaceValue3)" must still
                                // be intact for the " %" test below.
                                mDescription = mDescription.Replace("(Rate)", lRateName);
                                // String.Replace changes every occurrence, so a template may use a
                                // placeholder more than once.
                                mDescription = mDescription.Replace("(Product)", mProductName);
                                mDescription = mDescription.Replace("(Category)", mCategoryName);
                                mDescription = mDescription.Replace("(SubCategory)", mSubCategoryName);
                                // ReplaceValue1 and ReplaceValue2 are inserted as the raw stored
                                // text, with no number formatting.
                                mDescription = mDescription.Replace("(ReplaceValue1)", mReplaceValue1);
                                mDescription = mDescription.Replace("(ReplaceValue2)", mReplaceValue2);
                                // When the placeholder is followed by " %", the value is shown as
                                // a plain number with two decimals, e.g. 10 gives "10.00 %".
                                // Otherwise it is prefixed with the currency symbol and printed
                                // with default formatting.
                                if (mDescription.Contains("(ReplaceValue3) %"))
                                {
                                    // Only the placeholder itself is replaced. The " %" stays from
                                    // the template, e.g. 12.5 and "(ReplaceValue3) %" give "12.50
                                    // %". The "0.00" format uses the current culture's decimal
                                    // separator.
                                    mDescription = mDescription.Replace("(ReplaceValue3)", mReplaceValue3.ToString("0.00"));

                                }
                                else if (mDescription.Contains("(ReplaceValue3)"))
                                {
                                    // A decimal's default ToString keeps the scale the value was
                                    // read with, so a value read as 7.50 prints as "7.50" after
                                    // the symbol.
                                    mDescription = mDescription.Replace("(ReplaceValue3)", lCurrencySymbol + mReplaceValue3.ToString());

                                }
                                // ReplaceValue4 is always shown as money: currency symbol plus two
                                // decimals, e.g. 5 gives the symbol followed by "5.00".
                                mDescription = mDescription.Replace("(ReplaceValue4)", lCurrencySymbol + mReplaceValue4.ToString("0.00"));
                                // A time window exists only when both ends are non-empty. The
                                // validity checks and GetPosRulesTabDetails treat a half-filled
                                // window the same way, as no window.
                                if (!string.IsNullOrEmpty(mValueFrom) && !string.IsNullOrEmpty(mValueTo))
                                {
                                    // The window ends go into the text as stored, with no time
                                    // formatting.
                                    mDescription = mDescription.Replace("(From)", mValueFrom);
                                    mDescription = mDescription.Replace("(To)", mValueTo);
                                }
                                else
                                {
                                    // Only the exact phrase "between (From) and (To)" is replaced.
                                    // Any other wording that uses (From) or (To) keeps the raw
                                    // placeholders when the window is empty.
                                    mDescription = mDescription.Replace("between (From) and (To)", "entire day");

                                }
                            }
                            // These two columns have no placeholder, so reading them after the
                            // description is built does not change the text.
                            mTerminalNo = lDB.SQLGetString(lDbRdr, 18);
                            mSubCategoryID = lDB.SQLGetId(lDbRdr, 19);
                            // MemberwiseClone is a shallow copy. Every field here is a value type
                            // or an immutable string, so each list entry is independent.
                            lList.Add((SdlPOSRateRules)this.MemberwiseClone());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The partial list is discarded, and the caller gets a new exception that wraps
                // the original one.
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw new Exception("Could not load POS rate rules", ex);
            }
            return lList;
        }

        /// <summary>
        /// Returns true when the INSERT or UPDATE affected at least one row. pActiveUser is used
        /// only for the activity log entry.
        /// </summary>
        public bool Save(int pActiveUser)
        {
            // Rtn stays false if the statement affects no rows, and in that case no activity entry
            // is written.
            bool Rtn = false;
            try
            {
                string lSql = string.Empty;
                // The insert or update choice is captured before the sequence value is assigned,
                // because mActiveRuleID stops being <= 0 straight after.
                bool lNewRule = (mActiveRuleID <= 0);
                // A rule loaded with ActiveRuleID 0 or below, including one fresh from Load(0), is
                // inserted, not updated.
                if (mActiveRuleID <= 0)
                {
                    // The new LinkID is taken from the sequence before the insert and kept in
                    // mActiveRuleID. If the insert does not succeed, the field keeps that number
                    // while no row has it.
                    mActiveRuleID = SdlSequence.GetNextValue("SxPOSRateRules");
                    // String columns are put into the SQL text through Utils.SQLString, while the
                    // numbers, decimals and the boolean go in as parameters. RuleDescription is
                    // not among the columns, so the description is not stored with the link row.
                    lSql = "INSERT INTO SxPOSRateRules ( " +
                                "LinkID " +
                                ",POSRateRuleID " +
                                ",RateID" +
                                ",ProductID" +
                                ",ProductTypeID" +
                                ",ValueFrom" +
                                ",ValueTo" +
                                ",ReplaceValue1" +
                                ",ReplaceValue2" +
                                ",ReplaceValue3" +
                                ",ReplaceValue4" +
                                ",WeekDays" +
                                ",IsActive" +
                                ",TerminalNo" +
                                ",SubCategoryID" +
                                ") VALUES ( " +
                                "@LinkID " +
                                ",@POSRateRuleID " +
                                ",@RateID" +
                                ",@ProductID" +
                                ",@ProductTypeID" +
                                "," + Utils.SQLString(mValueFrom, true) +
                                "," + Utils.SQLString(mValueTo, true) +
                                "," + Utils.SQLString(mReplaceValue1, true) +
                                "," + Utils.SQLString(mReplaceValue2, true) +
                                ",@ReplaceValue3" +
                                ",@ReplaceValue4" +
                                "," + Utils.SQLString(mWeekDays, true) +
                                ",@IsActive" +
                                "," + Utils.SQLString(mTerminalNo, true) +
                                ",@SubCategoryID)";

                }
                else
                {
                    // The UPDATE writes ReplaceValue3 and ReplaceValue4 along with the other
                    // editable columns.
                    lSql = "UPDATE SxPOSRateRules " +
                                    "SET " +
                                    " POSRateRuleID=@POSRateRuleID " +
                                    ",RateID=@RateID" +
                                    ",ProductID=@ProductID" +
                                    ",ProductTypeID=@ProductTypeID" +
                                    ",ValueFrom=" + Utils.SQLString(mValueFrom, true) +
                                    ",ValueTo=" + Utils.SQLString(mValueTo, true) +
                                    ",ReplaceValue1=" + Utils.SQLString(mReplaceValue1, true) +
                                    ",ReplaceValue2=" + Utils.SQLString(mReplaceValue2, true) +
                                    ",ReplaceValue3=@ReplaceValue3" +
                                    ",ReplaceValue4=@ReplaceValue4" +
                                    ",WeekDays=" + Utils.SQLString(mWeekDays, true) +
                                    ",IsActive=@IsActive" +
                                    ",TerminalNo=" + Utils.SQLString(mTerminalNo, true) +
                                    ",SubCategoryID=@SubCategoryID " +
                                    " WHERE LinkID = @LinkID";
                }

                // One parameter set serves both statements. Every parameter is added whichever SQL
                // runs, and @LinkID carries the new sequence value on insert and the existing key
                // on update.
                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSql);
                    lDB.AddParameter("@IsActive", DbType.Boolean, mIsActive, ParameterDirection.Input);
                    lDB.AddParameter("@POSRateRuleID", DbType.Int32, mPOSRateRuleID, ParameterDirection.Input);
                    lDB.AddParameter("@RateID", DbType.Int32, mRateID, ParameterDirection.Input);
                    lDB.AddParameter("@ProductID", DbType.Int32, mProductID, ParameterDirection.Input);
                    lDB.AddParameter("@ProductTypeID", DbType.Int32, mProductTypeID, ParameterDirection.Input);
                    lDB.AddParameter("@SubCategoryID", DbType.Int32, mSubCategoryID, ParameterDirection.Input);
                    lDB.AddParameter("@ReplaceValue3", DbType.Decimal, mReplaceValue3, ParameterDirection.Input);
                    lDB.AddParameter("@ReplaceValue4", DbType.Decimal, mReplaceValue4, ParameterDirection.Input);
                    // mActiveRuleID is read here, after the sequence assignment, so the insert
                    // uses the new key.
                    lDB.AddParameter("@LinkID", DbType.Int32, mActiveRuleID, ParameterDirection.Input);

                    // An UPDATE whose LinkID matches no row affects nothing, so Save returns false
                    // and writes no log entry.
                    Rtn = lDB.ExecuteNonQuery() > 0;
                }
                // Activity is logged only when at least one row was affected. A new rule logs
                // "added". An existing rule logs "re-instated" when active and "removed" when
                // inactive, regardless of which other fields changed.
                if (Rtn)
                {
                    // lNewRule was captured before the sequence call, so it still tells an insert
                    // apart from an update here.
                    if (lNewRule)
                    {
                        // mDescription here is whatever the caller set or load produced, so it may
                        // already have its placeholders filled in.
                        SdlActivityLog.AddActivity("User added POS rate rule (" + mDescription + ")", Enums.ActivityCategory.Stock, -1, pActiveUser);
                    }
                    else if (mIsActive)
                    {
                        // Category Stock and -1 are passed to every activity entry this method
                        // writes.
                        SdlActivityLog.AddActivity("User re-instated POS rate rule (" + mDescription + ")", Enums.ActivityCategory.Stock, -1, pActiveUser);
                    }
                    else
                    {
                        SdlActivityLog.AddActivity("User removed POS rate rule (" + mDescription + ")", Enums.ActivityCategory.Stock, -1, pActiveUser);
                    }
                }
            }
            catch (Exception ex)
            {
                // The activity log calls are inside the try as well. A failure there is rethrown
                // as a save failure even though the row was already written.
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw new Exception("Could not save POS rate rule", ex);
            }
            // false here means the statement ran but affected no row.
            return Rtn;
        }

        /// <summary>
        /// Lists the rule kinds from SdlPOSRateRules with only the kind ID and its description
        /// filled in.
        /// </summary>
        public static List<SdlPOSRateRules> Load()
        {
            // A fresh instance is needed, because load() overwrites its fields for each row.
            SdlPOSRateRules lTmp = new SdlPOSRateRules();
            return lTmp.load();
        }

        /// <summary>
        /// Every kind row is returned, because the SELECT has no WHERE. Fields other than
        /// POSRateRuleID and Description keep the initialise defaults in each clone.
        /// </summary>
        private List<SdlPOSRateRules> load()
        {
            List<SdlPOSRateRules> lList = new List<SdlPOSRateRules>();
            try
            {
                // This reads the kind table itself, not the link rows, so ActiveRuleID stays -1 on
                // every entry.
                string lSQLSelect = "SELECT " +
                                    "POSRateRuleID " +
                                    ",RuleDescription " +
                                    "FROM SdlPOSRateRules (NOLOCK)";

                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQLSelect);

                    using (DbDataReader lDbRdr = lDB.ExecuteReader())
                    {
                        while (lDbRdr.Read())
                        {
                            // Only these two fields change between rows, so every other field in
                            // the clones is identical.
                            mPOSRateRuleID = lDB.SQLGetId(lDbRdr, 0);
                            mDescription = lDB.SQLGetString(lDbRdr, 1);
                            // Each row adds a shallow copy, so the entries are independent of this
                            // instance.
                            lList.Add((SdlPOSRateRules)this.MemberwiseClone());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                // The message is the same as the one used by load(string), so the inner exception
                // is what tells the two apart.
                throw new Exception("Could not load POS rate rules", ex);
            }
            return lList;
        }

        /// <summary>
        /// Looks for active rows of the same rule kind that overlap in time, day, product, category
        /// and terminal.
        /// </summary>
        public static bool CheckRuleExist(SdlPOSRateRules pRule)
        {
            // The catch below turns any failure during the check into a reported clash.
            try
            {
                // The clause is passed with the table name SxPOSRateRules to Utils.CountRows, so
                // it may only refer to that table's columns.
                StringBuilder lAppend = new StringBuilder();
                // Only rows of the same kind are compared, so rules of different kinds never clash
                // with each other.
                lAppend.Append("WHERE POSRateRuleID=" + pRule.POSRateRuleID.ToString());
                // Inactive stored rows are ignored, so deactivating a rule frees its slot.
                lAppend.Append(" AND IsActive=" + DatabaseHandler.SQLBoolean(true));
                // For a new rule, ActiveRuleID is 0 or below and every active row of the kind is a
                // candidate.
                if (pRule.ActiveRuleID > 0)
                {
                    // The rule's own row is excluded when it is being edited, so it is never
                    // counted as a clash with itself.
                    lAppend.Append(" AND LinkID <> " + pRule.ActiveRuleID.ToString());
                }
                // When the new rule has no full window, no time condition is added, so it clashes
                // with every stored row that shares a day, timed or not.
                if (!string.IsNullOrEmpty(pRule.ValueFrom) && !string.IsNullOrEmpty(pRule.ValueTo))
                {
                    // Stored rows with a missing From or To count as whole-day rules, so they
                    // clash with any timed rule.
                    lAppend.Append(" AND ((ValueFrom IS NULL) OR (ValueTo IS NULL) OR");
                    // The first twelve characters of a style-100 date are the month, day and year,
                    // so appending the time text gives a full date-time string that converts back
                    // with the same style.
                    lAppend.Append(" ((ValueFrom IS NOT NULL) AND (ValueTo IS NOT NULL)");
                    // The existing and new windows overlap when the existing start is before the
                    // new end and the existing end is after the new start. Both sides are put on
                    // today's date through style-100 conversion. Example: an existing 10:00-12:00
                    // and a new 11:00-13:00 overlap. An existing 12:00-13:00 and a new 10:00-12:00
                    // do not.
                    lAppend.Append(" AND (CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100) + ValueFrom, 100) < CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100)  + '" + pRule.ValueTo.Replace("'", "''") + "', 100)");
                    // Single quotes in the new times are doubled before being embedded in the SQL
                    // literal. The strict < and > make windows that only touch at one minute count
                    // as separate.
                    lAppend.Append(" AND CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100) + ValueTo, 100) > CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100)  + '" + pRule.ValueFrom.Replace("'", "''") + "', 100))))");
                }
                // The flags are split on commas only, so surrounding spaces stay part of each
                // entry.
                string[] lSpecialDays = pRule.WeekDays.Split(',');
                // The day conditions are wrapped in one group, so their ORs do not mix with the
                // ANDs around them.
                lAppend.Append(" AND (");
                // Records whether a day condition has been written, so that " OR " goes only
                // between conditions.
                bool pNewExist = false;

                // A stored rule clashes when it shares at least one flagged day with the new rule.
                for (int i = 0; i < lSpecialDays.Length; i++)
                {
                    // Only an entry that is exactly "1" counts here. CheckPosRateRuleValid trims
                    // each entry before comparing.
                    if (lSpecialDays[i] == "1")
                    {
                        if (pNewExist)
                        {
                            lAppend.Append(" OR ");
                        }
                        // WeekDays is stored as comma-separated flags, one character plus a comma
                        // per day. Day i therefore sits at SQL position i*2+1, e.g. day 2 is
                        // character 5 of "0,1,1,0,0,0,0".
                        lAppend.Append("(SUBSTRING(WeekDays," + ((i * 2) + 1).ToString() + ",1) = '1')");
                        // Example: WeekDays "0,1,0,0,0,0,1" gives (SUBSTRING(WeekDays,3,1) = '1')
                        // OR (SUBSTRING(WeekDays,13,1) = '1').
                        pNewExist = true;
                    }
                }
                lAppend.Append(")");
                // A rule without a product adds no product filter, so it is compared with stored
                // rows of every product.
                if (pRule.ProductID > 0)
                {
                    lAppend.Append(" AND ProductID =" + pRule.ProductID.ToString());
                }
                // The category filter works the same way: it applies only when the rule has a
                // category.
                if (pRule.ProductTypeID > 0)
                {
                    lAppend.Append(" AND ProductTypeID =" + pRule.ProductTypeID.ToString());
                }

                // Rules bound to no terminal match every terminal, the same as in loadAll.
                if (!string.IsNullOrEmpty(pRule.TerminalNo))
                {
                    // A rule with a terminal clashes with rows for that terminal and with
                    // terminal-free rows. A rule without a terminal adds no filter and is compared
                    // with all terminals.
                    lAppend.Append(" AND (TerminalNo IS NULL OR " +
                                    "TerminalNo = '' OR " +
                                    "TerminalNo = " + Utils.SQLString(pRule.TerminalNo.Trim(), true) + ")");
                }

                // A single matching row is enough to report a clash.
                if (Utils.CountRows("SxPOSRateRules", lAppend.ToString()) > 0)
                {
                    string lError = "Rule has already been applied " +
                                    "for period " +
                                    pRule.ValueFrom + " to " + pRule.ValueTo;
                    if (pRule.ProductID > 0 && pRule.ProductTypeID > 0)
                    {
                        lError += " for " + pRule.ProductName +
                                  " in " + pRule.CategoryName ;
                    }
                    // true means "a clash exists", so callers should refuse to save on true.
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any failure while checking is logged and reported as true.
                Utils.WriteLog(ex, Utils.LogType.Error);
                // A failed check blocks the save in the same way a real clash does.
                return true;
            }
            // false is returned only when the count ran and found no clash.
            return false;
        }
        /// <summary>
        /// True when ChargePosRateRule posted or edited-and-returned at least one discount
        /// transaction.
        /// </summary>
        public static bool ChargePosRateRule1(Structs.PosRateRulesStruct pPosRateRulesStruct)
        {
            // Only transactions newly saved by ChargePosRateRule are counted. An edit alone, which
            // kinds 8 and 9 can make, adds nothing to that list, so it gives false.
            if (ChargePosRateRule(pPosRateRulesStruct).Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For each rule in the struct, reads the current tab state and posts the discount entries
        /// that rule is owed. Every product row considered is flagged with
        /// UpdateProductRateRuleApplied. The result lists only the newly saved transactions.
        /// </summary>
        public static List<SdhTransaction> ChargePosRateRule(Structs.PosRateRulesStruct pPosRateRulesStruct)
        {
            // Collects the discounts that were saved successfully, across all rules of the struct.
            List<SdhTransaction> lIDs = new List<SdhTransaction>();
            try
            {
                // A null or empty rule list returns an empty list without any database access.
                if (pPosRateRulesStruct.PosRateRules != null && pPosRateRulesStruct.PosRateRules.Count > 0)
                {
                    // Rules are handled in list order, and the tab is read again for each rule,
                    // after any transactions the earlier rules saved.
                    for (int i = 0; i < pPosRateRulesStruct.PosRateRules.Count; i++)
                    {
                        // The struct's DateEffective is passed as the charge date. Of the tab
                        // queries, only the kind 3 query uses it.
                        Structs.PosRulesTabDetails lPosRulesTabDetails = GetPosRulesTabDetails(pPosRateRulesStruct.PosRateRules[i],
                                                                                                pPosRateRulesStruct.PosTabID,
                                                                                                pPosRateRulesStruct.DateEffective);
                        // ReplaceValue1 holds the group size for the grouped rules. An empty value
                        // gives 0. A non-numeric value throws and ends the whole call through the
                        // catch below.
                        int lFreeQty = string.IsNullOrEmpty(pPosRateRulesStruct.PosRateRules[i].ReplaceValue1) ?
                                       0 : Convert.ToInt32(pPosRateRulesStruct.PosRateRules[i].ReplaceValue1);

                        // lQty counts units, not rows. A row with quantity 3 counts 3.
                        int lQty = lPosRulesTabDetails.ChargedProducts.Sum(C => C.Quantity);
                        // Only kind 9 reads this flag. It chooses between editing the existing
                        // discount and cancelling and reposting.
                        bool lConsolidate = false;

                        // Kinds 1, 2 and 4 reach the default branch and post nothing here.
                        switch (pPosRateRulesStruct.PosRateRules[i].POSRateRuleID)
                        {
                            #region Full amount exceeds
                            case 3:
                                // Every row the kind 3 query returned is flagged before the
                                // threshold test, whether or not a discount follows. Flagged rows
                                // drop out of later tab reads, which filter on PosRateRuleApplied
                                // false.
                                for (int j = 0; j < lPosRulesTabDetails.ChargedProducts.Count; j++)
                                {
                                    SdhTransaction.UpdateProductRateRuleApplied(lPosRulesTabDetails.ChargedProducts[j].TransactionID,
                                                                                lPosRulesTabDetails.ChargedProducts[j].ProductID);
                                }
                                // This kind yields at most one discount per tab: 1 once the tab
                                // amount reaches ReplaceValue3, otherwise 0. Only the shortfall
                                // against discounts already applied is posted.
                                int lTotalDiscounts = lPosRulesTabDetails.Amount >= pPosRateRulesStruct.PosRateRules[i].ReplaceValue3 ? 1 : 0;

                                // lTotalDiscounts is 0 or 1, so at most one discount is posted
                                // here, and none when one already exists.
                                if (lTotalDiscounts > lPosRulesTabDetails.DiscountsApplied.Count)
                                {
                                    for (int j = lPosRulesTabDetails.DiscountsApplied.Count; j < lTotalDiscounts; j++)
                                    {
                                        SdhTransaction lTransaction = new SdhTransaction(Enums.TransactionTypes.Expense);
                                        // ExpenseTypeID 5 is the value the tab queries and
                                        // getTableRateRuleDiscount use to recognise discounts, so
                                        // it has to match them.
                                        lTransaction.ExpenseTypeID = 5;
                                        lTransaction.DateEffective = pPosRateRulesStruct.DateEffective;
                                        lTransaction.Comments = "Discount";
                                        // The kind and the link ID are stored on the discount, so
                                        // that later tab reads can count it for this kind and this
                                        // rule row.
                                        lTransaction.POSRateRuleID = pPosRateRulesStruct.PosRateRules[i].POSRateRuleID;
                                        lTransaction.POSRateRuleLinkID = pPosRateRulesStruct.PosRateRules[i].ActiveRuleID;
                                        lTransaction.PosTabID = pPosRateRulesStruct.PosTabID;
                                        lTransaction.POSTerminalID = pPosRateRulesStruct.POSTerminalID;
                                        // The discount is marked as printed when it is created.
                                        lTransaction.IsPOSPrinted = true;
                                        lTransaction.Quantity = 1;
                                        // The discount is the fixed amount ReplaceValue4, booked
                                        // as a negative amount. PromotionalValue holds its
                                        // positive size.
                                        lTransaction.Amount = decimal.MinusOne * pPosRateRulesStruct.PosRateRules[i].ReplaceValue4;
                                        lTransaction.PromotionalValue = Math.Abs(lTransaction.Amount);
                                        // AmountInclLevies matches Amount, so no levy is added to
                                        // the discount.
                                        lTransaction.AmountInclLevies = lTransaction.Amount;

                                        // Tax is set up only for a non-zero amount and only when
                                        // the expense types are cached. Otherwise the tax fields
                                        // keep whatever the new transaction starts with.
                                        if (lTransaction.Amount != 0
                                            && SdlCache.ExpenseTypes != null)
                                        {
                                            // Tax entries are looked up for ExpenseTypeID 5, the
                                            // type set above.
                                            List<Structs.TaxInfo> lTaxInfos = SdlCache.GetExpenseTaxInfos(lTransaction.ExpenseTypeID);
                                            if (lTaxInfos != null)
                                            {
                                                // Only the first active tax entry is considered, and
                                                // only if it is the first entry in the list. If the
                                                // first entry is inactive, the loop stops at a later
                                                // active one without setting any tax.
                                                for (int k = 0; k < lTaxInfos.Count; k++)
                                                {
                                                    if (lTaxInfos[k].mIsActive)
                                                    {
                                                        if (k == 0)
                                                        {
                                                            lTransaction.Tax1ID = lTaxInfos[k].mTaxID;
                                                            // SdlCache.CalculateTax gets the negative amount, so
                                                            // the tax it returns is worked out on the discount
                                                            // as booked.
                                                            lTransaction.Tax1 = SdlCache.CalculateTax(lTransaction.Amount, lTaxInfos[k].mTaxID);
                                                            lTransaction.Tax1Perc = lTaxInfos[k].mPercentage;
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        // A SaveNew that returns false is not retried. The loop
                                        // goes on, and the unsaved discount is simply not listed.
                                        if (lTransaction.SaveNew(pPosRateRulesStruct.AccountID,
                                                                 pPosRateRulesStruct.ReservationID,
                                                                 -1,
                                                                 -1,
                                                                 pPosRateRulesStruct.IsCashSale,
                                                                 pPosRateRulesStruct.ActiveUserID))
                                        {
                                            lIDs.Add(lTransaction);
                                        }
                                    }
                                }
                                // break leaves only the switch, so the next rule in the list is
                                // still processed.
                                break;
                            #endregion Full amount exceeds
                            case 5:
                            #region Each item will exceeds
                                // lPNQty counts units in the current set, lNMltp counts the sets
                                // with a positive total so far, and lMinAmt is the running total
                                // of the current set.
                                int lPNQty = 0;
                                int lNMltp = 0;
                                decimal lMinAmt = 0;
                                for (int j = 0; j < lPosRulesTabDetails.ChargedProducts.Count; j++)
                                {
                                    // Every row the kind 5 query returned as a charged product is
                                    // flagged, including rows whose units end up in a trailing
                                    // partial set.
                                    SdhTransaction.UpdateProductRateRuleApplied(lPosRulesTabDetails.ChargedProducts[j].TransactionID,
                                                                                lPosRulesTabDetails.ChargedProducts[j].ProductID);
                                    // Units are walked one by one in tab order and grouped into
                                    // sets of lFreeQty. Each full set with a positive total earns
                                    // one discount of ReplaceValue3 percent of that set. Example:
                                    // lFreeQty 3, unit prices 10, 10, 10 and ReplaceValue3 20 give
                                    // -6.00. A trailing partial set earns nothing.
                                    for (int k = 0; k < lPosRulesTabDetails.ChargedProducts[j].Quantity; k++)
                                    {
                                        // A row with quantity 0 never enters this loop, so the
                                        // per-unit division below cannot divide by zero.
                                        lPNQty++;
                                        // The per-unit price is the row amount, already adjusted
                                        // by its modifiers in the kind 5 query, divided by the row
                                        // quantity. Example: amount 9 and quantity 2 give 4.5 per
                                        // unit.
                                        lMinAmt += (lPosRulesTabDetails.ChargedProducts[j].Amount / lPosRulesTabDetails.ChargedProducts[j].Quantity);
                                        // With lFreeQty 0 or 1, every single unit completes a set
                                        // at once.
                                        if (lPNQty >= lFreeQty)
                                        {
                                            // A set with a total of 0 or less is not numbered, so
                                            // later positive sets move down one position.
                                            if (lMinAmt > 0)
                                            {
                                                // lNMltp numbers the positive sets in DateCreated
                                                // order, the order in which the kind 5 query returns
                                                // rows.
                                                lNMltp++;
                                                // Sets already covered by an existing discount are
                                                // skipped by position. Only sets numbered past
                                                // DiscountsApplied.Count are posted.
                                                if (lPosRulesTabDetails.DiscountsApplied.Count < lNMltp)
                                                {
                                                    SdhTransaction lTransaction = new SdhTransaction(Enums.TransactionTypes.Expense);
                                                    lTransaction.ExpenseTypeID = 5;
                                                    lTransaction.DateEffective = pPosRateRulesStruct.DateEffective;
                                                    // The category name is copied into the comment text.
                                                    lTransaction.Comments = "Discount on category (" + pPosRateRulesStruct.PosRateRules[i].CategoryName + ")";
                                                    lTransaction.POSRateRuleID = pPosRateRulesStruct.PosRateRules[i].POSRateRuleID;
                                                    lTransaction.POSRateRuleLinkID = pPosRateRulesStruct.PosRateRules[i].ActiveRuleID;
                                                    lTransaction.PosTabID = pPosRateRulesStruct.PosTabID;
                                                    lTransaction.POSTerminalID = pPosRateRulesStruct.POSTerminalID;
                                                    // PosRuleCategoryID is what the kind 5, 6, 7, 8 and
                                                    // 9 queries filter discounts on, so it must carry
                                                    // the rule's category.
                                                    lTransaction.PosRuleCategoryID = pPosRateRulesStruct.PosRateRules[i].ProductTypeID;
                                                    lTransaction.IsPOSPrinted = true;
                                                    lTransaction.Quantity = 1;
                                                    // Worked: ReplaceValue3 15 and a set total of 23.30
                                                    // give -(15 * 23.30) / 100 = -3.495, and the
                                                    // rounding below turns it into -3.50.
                                                    lTransaction.Amount = decimal.MinusOne * (pPosRateRulesStruct.PosRateRules[i].ReplaceValue3 * lMinAmt) / 100;
                                                    // Rounded to cents with halves away from zero, e.g.
                                                    // -2.345 becomes -2.35. This must match the
                                                    // two-decimal comparison in PosRateRuleValid, or
                                                    // every check would see a mismatch and cancel the
                                                    // discount.
                                                    lTransaction.Amount = Math.Round(lTransaction.Amount, 2, MidpointRounding.AwayFromZero);
                                                    // PromotionalValue is the positive size of the
                                                    // rounded discount.
                                                    lTransaction.PromotionalValue = Math.Abs(lTransaction.Amount);
                                                    lTransaction.AmountInclLevies = lTransaction.Amount;

                                                    if (lTransaction.Amount != 0
                                                        && SdlCache.ExpenseTypes != null)
                                                    {
                                                        List<Structs.TaxInfo> lTaxInfos = SdlCache.GetExpenseTaxInfos(lTransaction.ExpenseTypeID);
                                                        if (lTaxInfos != null)
                                                        {
                                                            for (int n = 0; n < lTaxInfos.Count; n++)
                                                            {
                                                                if (lTaxInfos[n].mIsActive)
                                                                {
                                                                    if (n == 0)
                                                                    {
                                                                        lTransaction.Tax1ID = lTaxInfos[n].mTaxID;
                                                                        lTransaction.Tax1 = SdlCache.CalculateTax(lTransaction.Amount, lTaxInfos[n].mTaxID);
                                                                        lTransaction.Tax1Perc = lTaxInfos[n].mPercentage;
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }

                                                    if (lTransaction.SaveNew(pPosRateRulesStruct.AccountID,
                                                                             pPosRateRulesStruct.ReservationID,
                                                                             -1,
                                                                             -1,
                                                                             pPosRateRulesStruct.IsCashSale,
                                                                             pPosRateRulesStruct.ActiveUserID))
                                                    {
                                                        lIDs.Add(lTransaction);
                                                    }
                                                }
                                            }
                                            // Counters reset after every full set, including a set
                                            // whose total was not positive.
                                            lPNQty = 0;
                                            // The running total is cleared together with the unit
                                            // counter, so no amount carries over into the next
                                            // set.
                                            lMinAmt = 0;
                                        }
                                    }
                                }
                                break;
                            #endregion Each item will exceeds
                            case 6:
                            #region Buy and get one for free
                                // Each charged row of the category is flagged before the owed
                                // count is worked out.
                                for (int j = 0; j < lPosRulesTabDetails.ChargedProducts.Count; j++)
                                {
                                    SdhTransaction.UpdateProductRateRuleApplied(lPosRulesTabDetails.ChargedProducts[j].TransactionID,
                                                                                lPosRulesTabDetails.ChargedProducts[j].ProductID);
                                }
                                // This parse has no guard for an empty value, unlike lFreeQty
                                // above. A non-numeric value throws, and the catch returns an
                                // empty list.
                                int lMinQty = Convert.ToInt32(pPosRateRulesStruct.PosRateRules[i].ReplaceValue1);
                                // Owed discounts equal charged units divided by the set size
                                // (integer division) minus the discounts already posted. Example:
                                // 7 charged units, ReplaceValue1 3 and 1 existing discount give
                                // 7/3 - 1 = 1 new discount. A set size of 0 throws and is caught
                                // below.
                                int lDQty = lPosRulesTabDetails.CountChargedProducts / lMinQty - lPosRulesTabDetails.CountDiscounts;
                                // A count of 0 or below means enough discounts are already posted.
                                // This method does not cancel any surplus.
                                if (lDQty > 0)
                                {
                                    // One discount transaction is posted for each owed set.
                                    for (int j = 0; j < lDQty; j++)
                                    {
                                        SdhTransaction lTransaction = new SdhTransaction(Enums.TransactionTypes.Expense);
                                        lTransaction.ExpenseTypeID = 5;
                                        lTransaction.DateEffective = pPosRateRulesStruct.DateEffective;
                                        // The comment names the rule's category, the same text
                                        // kinds 5, 7, 8 and 9 use.
                                        lTransaction.Comments = "Discount on category (" + pPosRateRulesStruct.PosRateRules[i].CategoryName + ")";
                                        lTransaction.POSRateRuleID = pPosRateRulesStruct.PosRateRules[i].POSRateRuleID;
                                        lTransaction.POSRateRuleLinkID = pPosRateRulesStruct.PosRateRules[i].ActiveRuleID;
                                        lTransaction.PosTabID = pPosRateRulesStruct.PosTabID;
                                        lTransaction.POSTerminalID = pPosRateRulesStruct.POSTerminalID;
                                        lTransaction.PosRuleCategoryID = pPosRateRulesStruct.PosRateRules[i].ProductTypeID;
                                        lTransaction.IsPOSPrinted = true;
                                        lTransaction.Quantity = 1;
                                        // The amount is the fixed ReplaceValue3 as a negative
                                        // value, and AmountInclLevies matches it.
                                        lTransaction.Amount = decimal.MinusOne * pPosRateRulesStruct.PosRateRules[i].ReplaceValue3;
                                        // The fixed amount does not depend on which products make
                                        // up the set.
                                        lTransaction.PromotionalValue = Math.Abs(lTransaction.Amount);
                                        lTransaction.AmountInclLevies = lTransaction.Amount;

                                        if (lTransaction.Amount != 0
                                            && SdlCache.ExpenseTypes != null)
                                        {
                                            List<Structs.TaxInfo> lTaxInfos = SdlCache.GetExpenseTaxInfos(lTransaction.ExpenseTypeID);
                                            if (lTaxInfos != null)
                                            {
                                                for (int k = 0; k < lTaxInfos.Count; k++)
                                                {
                                                    if (lTaxInfos[k].mIsActive)
                                                    {
                                                        if (k == 0)
                                                        {
                                                            lTransaction.Tax1ID = lTaxInfos[k].mTaxID;
                                                            lTransaction.Tax1 = SdlCache.CalculateTax(lTransaction.Amount, lTaxInfos[k].mTaxID);
                                                            lTransaction.Tax1Perc = lTaxInfos[k].mPercentage;
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        if (lTransaction.SaveNew(pPosRateRulesStruct.AccountID,
                                                                 pPosRateRulesStruct.ReservationID,
                                                                 -1,
                                                                 -1,
                                                                 pPosRateRulesStruct.IsCashSale,
                                                                 pPosRateRulesStruct.ActiveUserID))
                                        {
                                            // Each saved discount is listed as soon as it is
                                            // saved, so a later failure in the loop still leaves
                                            // the earlier ones saved in the database.
                                            lIDs.Add(lTransaction);
                                        }
                                    }
                                }
                                break;
                            #endregion Buy and get one for free
                            case 7:
                            #region Full amount category with exceed
                                // With no charged rows in the category, nothing is cancelled or
                                // posted here. PosRateRuleValid kind 7 is the path that cancels
                                // discounts when the products are gone.
                                if (lPosRulesTabDetails.ChargedProducts.Count > 0)
                                {
                                    decimal lAmount = 0;
                                    for (int j = 0; j < lPosRulesTabDetails.ChargedProducts.Count; j++)
                                    {
                                        // Plain row amounts are summed here, because the kind 7
                                        // query reads Amount without adding modifier rows.
                                        lAmount += lPosRulesTabDetails.ChargedProducts[j].Amount;
                                        SdhTransaction.UpdateProductRateRuleApplied(lPosRulesTabDetails.ChargedProducts[j].TransactionID,
                                                                                    lPosRulesTabDetails.ChargedProducts[j].ProductID);
                                    }
                                    // The discount is ReplaceValue3 percent of the category total,
                                    // rounded to cents. Example: total 45.50 and 10 give -4.55.
                                    decimal lDiscountAmount = decimal.MinusOne * pPosRateRulesStruct.PosRateRules[i].ReplaceValue3 * lAmount / 100;
                                    lDiscountAmount = Math.Round(lDiscountAmount, 2, MidpointRounding.AwayFromZero);
                                    // An existing discount of a different amount is cancelled
                                    // before the new one is posted. If the cancel fails, the
                                    // method returns at once with whatever was posted for earlier
                                    // rules, and later rules in the list are skipped.
                                    if (lPosRulesTabDetails.DiscountsApplied.Count > 0 &&
                                        lDiscountAmount != lPosRulesTabDetails.DiscountsApplied[0].Amount)
                                    {
                                        SdhTransaction lTransaction = new SdhTransaction(Enums.TransactionTypes.Expense);
                                        // Only the first discount is compared and replaced. The
                                        // kind 7 query returns rows in DateCreated order, so this
                                        // is the oldest live one.
                                        lTransaction.Load(lPosRulesTabDetails.DiscountsApplied[0].TransactionID);

                                        // A cancel is made with the reason text "Special no longer
                                        // applies", the same text used by every other cancel in
                                        // this class.
                                        if (!lTransaction.CancelTransaction("Special no longer applies", pPosRateRulesStruct.ActiveUserID, -1))
                                        {
                                            // Returning here skips the remaining rules and the new
                                            // discount for this one. Transactions already
                                            // collected are still returned.
                                            return lIDs;
                                        }
                                    }
                                    else if (lPosRulesTabDetails.DiscountsApplied.Count > 0 &&
                                             lDiscountAmount == lPosRulesTabDetails.DiscountsApplied[0].Amount)
                                    {
                                        // An existing discount with exactly the right amount means
                                        // there is nothing to do for this rule.
                                        break;
                                    }

                                    // A zero discount, such as a category total of 0, posts
                                    // nothing, even when an old discount was just cancelled.
                                    if (lDiscountAmount != 0)
                                    {
                                        SdhTransaction lTransaction = new SdhTransaction(Enums.TransactionTypes.Expense);
                                        lTransaction.ExpenseTypeID = 5;
                                        lTransaction.DateEffective = pPosRateRulesStruct.DateEffective;
                                        lTransaction.Comments = "Discount on category (" + pPosRateRulesStruct.PosRateRules[i].CategoryName + ")";
                                        lTransaction.POSRateRuleID = pPosRateRulesStruct.PosRateRules[i].POSRateRuleID;
                                        lTransaction.POSRateRuleLinkID = pPosRateRulesStruct.PosRateRules[i].ActiveRuleID;
                                        lTransaction.PosTabID = pPosRateRulesStruct.PosTabID;
                                        lTransaction.POSTerminalID = pPosRateRulesStruct.POSTerminalID;
                                        lTransaction.PosRuleCategoryID = pPosRateRulesStruct.PosRateRules[i].ProductTypeID;
                                        lTransaction.IsPOSPrinted = true;
                                        lTransaction.Quantity = 1;
                                        // lDiscountAmount is already negative and rounded to
                                        // cents, so it is used as it is.
                                        lTransaction.Amount = lDiscountAmount;
                                        lTransaction.PromotionalValue = Math.Abs(lTransaction.Amount);
                                        lTransaction.AmountInclLevies = lDiscountAmount;

                                        if (lTransaction.Amount != 0
                                            && SdlCache.ExpenseTypes != null)
                                        {
                                            List<Structs.TaxInfo> lTaxInfos = SdlCache.GetExpenseTaxInfos(lTransaction.ExpenseTypeID);
                                            if (lTaxInfos != null)
                                            {
                                                for (int k = 0; k < lTaxInfos.Count; k++)
                                                {
                                                    if (lTaxInfos[k].mIsActive)
                                                    {
                                                        if (k == 0)
                                                        {
                                                            lTransaction.Tax1ID = lTaxInfos[k].mTaxID;
                                                            lTransaction.Tax1 = SdlCache.CalculateTax(lTransaction.Amount, lTaxInfos[k].mTaxID);
                                                            lTransaction.Tax1Perc = lTaxInfos[k].mPercentage;
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        if (lTransaction.SaveNew(pPosRateRulesStruct.AccountID,
                                                                 pPosRateRulesStruct.ReservationID,
                                                                 -1,
                                                                 -1,
                                                                 pPosRateRulesStruct.IsCashSale,
                                                                 pPosRateRulesStruct.ActiveUserID))
                                        {
                                            lIDs.Add(lTransaction);
                                        }
                                    }
                                }
                                break;
                            #endregion Full amount category with exceed
                            case 8:
                            #region All items with Exceed but each item should not have discounts
                                // With no charged rows, kind 8 changes nothing on the tab.
                                if (lPosRulesTabDetails.ChargedProducts.Count > 0)
                                {
                                    // lDiscountAmount2 holds the current unit price, lDiscount2
                                    // the running discount, and lFirst2 marks the first unit of
                                    // the minimum search.
                                    decimal lDiscountAmount2 = 0;
                                    decimal lDiscount2 = 0;
                                    bool lFirst2 = true;
                                    // If no live discount exists, the returned transaction has no
                                    // positive TransactionID, and the edit path below is skipped.
                                    SdhTransaction lExistingDiscount = getTableRateRuleDiscount(pPosRateRulesStruct.PosRateRules[i].POSRateRuleID,
                                                                                                pPosRateRulesStruct.PosTabID);
                                    // With a live discount and more units than the set size, the
                                    // existing discount is edited in place instead of being
                                    // cancelled and reposted.
                                    if (lQty > lFreeQty &&
                                        lExistingDiscount.TransactionID > 0 &&
                                        lExistingDiscount.ExpenseTypeID > 0)
                                    {
                                        // Rows are expanded into one entry per unit at the row's
                                        // unit price. The kind 8 query returns rows in
                                        // TransactionID descending order, so sets are formed
                                        // newest first.
                                        List<Structs.PosRateRuleRechargeStruct> lPosItems = new List<Structs.PosRateRuleRechargeStruct>();
                                        for (int j = 0; j < lPosRulesTabDetails.ChargedProducts.Count; j++)
                                        {
                                            for (int k = 0; k < lPosRulesTabDetails.ChargedProducts[j].Quantity; k++)
                                            {
                                                Structs.PosRateRuleRechargeStruct lPosRateRuleRecharge = new Structs.PosRateRuleRechargeStruct();
                                                lPosRateRuleRecharge.Amount = lPosRulesTabDetails.ChargedProducts[j].Amount / lPosRulesTabDetails.ChargedProducts[j].Quantity;
                                                lPosRateRuleRecharge.TransactionID = lPosRulesTabDetails.ChargedProducts[j].TransactionID;
                                                lPosRateRuleRecharge.Qty = 1;
                                                lPosRateRuleRecharge.ProductID = lPosRulesTabDetails.ChargedProducts[j].ProductID;
                                                lPosItems.Add(lPosRateRuleRecharge);
                                            }
                                        }
                                        int lCount = 0;

                                        List<decimal> lAmtList = new List<decimal>();
                                        foreach (var lPosItem in lPosItems)
                                        {
                                            lAmtList.Add(lPosItem.Amount);
                                            // lCount is never reset, so the modulo test below
                                            // closes a set at every lFreeQty-th unit overall.
                                            lCount++;
                                            // At every lFreeQty-th unit, the cheapest price in that
                                            // set is added to the discount. Example: lFreeQty 2 and unit
                                            // prices 5, 3, 8, 4 give 3 + 4 = -7. A set size of 0
                                            // makes the modulo throw, and the catch returns an
                                            // empty list.
                                            if (lCount % lFreeQty == 0)
                                            {
                                                // Min over the units collected since the last set
                                                // closed gives the cheapest unit of this set.
                                                lDiscountAmount2 = lAmtList.Min(P => P);
                                                lDiscount2 += lDiscountAmount2;
                                                // A new list is started, so the next set does not
                                                // include units from this one.
                                                lAmtList = new List<decimal>();
                                            }
                                            // A row with several units is flagged once per unit,
                                            // so the same TransactionID is passed more than once.
                                            SdhTransaction.UpdateProductRateRuleApplied(lPosItem.TransactionID,
                                                                                        lPosItem.ProductID);
                                        }
                                        // Units after the last full set add nothing, because a
                                        // partial set never reaches the Min step.
                                        lDiscount2 = decimal.MinusOne * lDiscount2;
                                        lExistingDiscount.Quantity = 1;
                                        lExistingDiscount.Amount = lDiscount2;
                                        lExistingDiscount.PromotionalValue = Math.Abs(lExistingDiscount.Amount);
                                        // The edited discount keeps its original comments,
                                        // category and link ID. Only the quantity and amounts
                                        // change.
                                        lExistingDiscount.AmountInclLevies = lDiscount2;
                                        // The edited transaction is not added to the returned
                                        // list. Only newly saved entries are reported.
                                        lExistingDiscount.EditTransaction("Discount Applying on same rule more than once", pPosRateRulesStruct.ActiveUserID);
                                        // The break skips the cancel-and-post path below, so the
                                        // edited discount is the only change for this rule.
                                        break;
                                    }

                                    // Without an existing discount to edit, the discount is the
                                    // single cheapest unit price on the tab. Example: unit prices
                                    // 5, 3, 8 give -3.
                                    for (int j = 0; j < lPosRulesTabDetails.ChargedProducts.Count; j++)
                                    {
                                        // Every unit is visited, but only the lowest unit price is
                                        // kept.
                                        for (int k = 0; k < lPosRulesTabDetails.ChargedProducts[j].Quantity; k++)
                                        {
                                            lDiscountAmount2 = lPosRulesTabDetails.ChargedProducts[j].Amount / lPosRulesTabDetails.ChargedProducts[j].Quantity;
                                            if (lFirst2)
                                            {
                                                lDiscount2 = lDiscountAmount2;
                                                lFirst2 = false;
                                            }
                                            // Using <= means that among equal prices the later
                                            // unit's price is kept, which gives the same value.
                                            if (lDiscountAmount2 <= lDiscount2)
                                            {
                                                lDiscount2 = lDiscountAmount2;
                                            }
                                        }
                                        // This path flags each row once, unlike the edit path,
                                        // which flags once per unit.
                                        SdhTransaction.UpdateProductRateRuleApplied(lPosRulesTabDetails.ChargedProducts[j].TransactionID,
                                                                                    lPosRulesTabDetails.ChargedProducts[j].ProductID);
                                    }
                                    // A tab whose cheapest unit costs 0 gives a discount of 0, and
                                    // no transaction is posted for it.
                                    lDiscount2 = decimal.MinusOne * lDiscount2;
                                    // Any live discount for this kind on the tab is cancelled
                                    // before the replacement is posted. The cancel result is not
                                    // checked.
                                    if (lPosRulesTabDetails.CountDiscounts > 0)
                                    {
                                        // getTableRateRuleDiscount returns the first live discount
                                        // of this kind on the tab that the database hands back.
                                        SdhTransaction lTransaction = getTableRateRuleDiscount(pPosRateRulesStruct.PosRateRules[i].POSRateRuleID,
                                                                                               pPosRateRulesStruct.PosTabID);
                                        lTransaction.CancelTransaction("Special no longer applies", pPosRateRulesStruct.ActiveUserID, -1);
                                    }

                                    // lDiscount2 can be non-zero even when it was computed from a
                                    // single unit, so this path posts a discount whenever a priced
                                    // unit exists.
                                    if (lDiscount2 != 0)
                                    {
                                        SdhTransaction lTransaction = new SdhTransaction(Enums.TransactionTypes.Expense);
                                        lTransaction.ExpenseTypeID = 5;
                                        lTransaction.DateEffective = pPosRateRulesStruct.DateEffective;
                                        lTransaction.Comments = "Discount on category (" + pPosRateRulesStruct.PosRateRules[i].CategoryName + ")";
                                        // POSRateRuleID is set here, so getTableRateRuleDiscount
                                        // can find this discount on a later call and take the edit
                                        // path.
                                        lTransaction.POSRateRuleID = pPosRateRulesStruct.PosRateRules[i].POSRateRuleID;
                                        lTransaction.POSRateRuleLinkID = pPosRateRulesStruct.PosRateRules[i].ActiveRuleID;
                                        lTransaction.PosTabID = pPosRateRulesStruct.PosTabID;
                                        lTransaction.POSTerminalID = pPosRateRulesStruct.POSTerminalID;
                                        lTransaction.PosRuleCategoryID = pPosRateRulesStruct.PosRateRules[i].ProductTypeID;
                                        lTransaction.IsPOSPrinted = true;
                                        lTransaction.Quantity = 1;
                                        lTransaction.Amount = lDiscount2;
                                        lTransaction.PromotionalValue = Math.Abs(lTransaction.Amount);
                                        lTransaction.AmountInclLevies = lDiscount2;

                                        if (lTransaction.Amount != 0
                                            && SdlCache.ExpenseTypes != null)
                                        {
                                            List<Structs.TaxInfo> lTaxInfos = SdlCache.GetExpenseTaxInfos(lTransaction.ExpenseTypeID);
                                            if (lTaxInfos != null)
                                            {
                                                for (int k = 0; k < lTaxInfos.Count; k++)
                                                {
                                                    if (lTaxInfos[k].mIsActive)
                                                    {
                                                        if (k == 0)
                                                        {
                                                            lTransaction.Tax1ID = lTaxInfos[k].mTaxID;
                                                            lTransaction.Tax1 = SdlCache.CalculateTax(lTransaction.Amount, lTaxInfos[k].mTaxID);
                                                            lTransaction.Tax1Perc = lTaxInfos[k].mPercentage;
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        if (lTransaction.SaveNew(pPosRateRulesStruct.AccountID,
                                                                 pPosRateRulesStruct.ReservationID,
                                                                 -1,
                                                                 -1,
                                                                 pPosRateRulesStruct.IsCashSale,
                                                                 pPosRateRulesStruct.ActiveUserID))
                                        {
                                            lIDs.Add(lTransaction);
                                        }
                                    }
                                }
                                break;
                            #endregion All items with Exceed but each item should not have discounts
                            case 9:
                            #region Each item exceeds
                                {
                                    // lSetTotal is the running total and lSetDiscount is the final
                                    // negative amount, and both start at 0 for every rule.
                                    decimal lSetTotal = 0;
                                    decimal lSetDiscount = 0;
                                    // With more units than the set size and a live discount, the
                                    // discount is rebuilt unit by unit. The running total drops by
                                    // the set price ReplaceValue3 each time a set completes.
                                    // Example: lFreeQty 2, unit prices 10, 10, 10 and
                                    // ReplaceValue3 15 give 10 + 10 - 15 + 10 = 15, stored as -15.
                                    if (lQty > lFreeQty)
                                    {
                                        // The per-unit list is built only when an existing
                                        // discount was found to edit.
                                        List<Structs.PosRateRuleRechargeStruct> lPosItems = new List<Structs.PosRateRuleRechargeStruct>();
                                        SdhTransaction lTransaction = getTableRateRuleDiscount(pPosRateRulesStruct.PosRateRules[i].POSRateRuleID,
                                                                                               pPosRateRulesStruct.PosTabID);
                                        // A fresh, unloaded transaction from the lookup has no
                                        // positive IDs, and in that case control falls back to the
                                        // consolidate path.
                                        if (lTransaction.TransactionID > 0 &&
                                            lTransaction.ExpenseTypeID > 0)
                                        {
                                            lConsolidate = false;
                                            for (int j = 0; j < lPosRulesTabDetails.ChargedProducts.Count; j++)
                                            {
                                                for (int k = 0; k < lPosRulesTabDetails.ChargedProducts[j].Quantity; k++)
                                                {
                                                    Structs.PosRateRuleRechargeStruct lPosRateRuleRecharge = new Structs.PosRateRuleRechargeStruct();
                                                    // Each unit carries its row's amount divided by the
                                                    // row quantity. The kind 9 query returns only the
                                                    // rule's product within its category.
                                                    lPosRateRuleRecharge.Amount = lPosRulesTabDetails.ChargedProducts[j].Amount / lPosRulesTabDetails.ChargedProducts[j].Quantity;
                                                    lPosRateRuleRecharge.TransactionID = lPosRulesTabDetails.ChargedProducts[j].TransactionID;
                                                    lPosRateRuleRecharge.Qty = 1;
                                                    lPosRateRuleRecharge.ProductID = lPosRulesTabDetails.ChargedProducts[j].ProductID;
                                                    lPosItems.Add(lPosRateRuleRecharge);
                                                }
                                            }
                                            int lCount = 0;

                                            foreach (var lPosItem in lPosItems)
                                            {
                                                lCount++;
                                                // Every unit adds its price to the running total
                                                // before the set test below.
                                                lSetTotal += lPosItem.Amount;
                                                // The count is compared with ==, so a set size of 0
                                                // never completes a set and the whole total becomes
                                                // the discount.
                                                if (lCount == lFreeQty)
                                                {
                                                    // Completing a set swaps the set's unit prices for
                                                    // the fixed set price, so the total ends as full
                                                    // sets at the set price plus loose units at their
                                                    // own prices.
                                                    lSetTotal -= pPosRateRulesStruct.PosRateRules[i].ReplaceValue3;
                                                    // The counter restarts after each set, so the next
                                                    // set starts counting from zero.
                                                    lCount = 0;
                                                }
                                                SdhTransaction.UpdateProductRateRuleApplied(lPosItem.TransactionID,
                                                                                            lPosItem.ProductID);
                                            }
                                            // The discount is the negative of the total worked out
                                            // above, so a total of 0 stores a discount of 0.
                                            lSetDiscount = decimal.MinusOne * lSetTotal;
                                            lTransaction.Amount = lSetDiscount;
                                            lTransaction.PromotionalValue = Math.Abs(lTransaction.Amount);
                                            lTransaction.AmountInclLevies = lSetDiscount;
                                            // The edit reason text "Discount Applying on same rule
                                            // more than once" is the same one kind 8 uses.
                                            lTransaction.EditTransaction("Discount Applying on same rule more than once", pPosRateRulesStruct.ActiveUserID);
                                        }
                                        else
                                        {
                                            // A live discount was not found, so the discount is
                                            // rebuilt from scratch by the consolidate path.
                                            lConsolidate = true;
                                        }
                                    }
                                    else
                                    {
                                        // At or below one set's worth of units, the whole category
                                        // total is compared with a single set price.
                                        lConsolidate = true;
                                    }

                                    // Otherwise the whole category total is compared with the set
                                    // price, and the difference is the discount. Example: total 25
                                    // and ReplaceValue3 20 give -5.
                                    if (lConsolidate)
                                    {
                                        for (int j = 0; j < lPosRulesTabDetails.ChargedProducts.Count; j++)
                                        {
                                            // lSetTotal is still 0 when this branch runs, because
                                            // only the edit path changes it.
                                            lSetTotal += lPosRulesTabDetails.ChargedProducts[j].Amount;
                                            SdhTransaction.UpdateProductRateRuleApplied(lPosRulesTabDetails.ChargedProducts[j].TransactionID,
                                                                                        lPosRulesTabDetails.ChargedProducts[j].ProductID);
                                        }

                                        // With no charged rows, the total is 0 and the result is
                                        // ReplaceValue3 itself. It is positive for a positive set
                                        // price, so nothing is posted.
                                        lSetDiscount = decimal.MinusOne * (lSetTotal - pPosRateRulesStruct.PosRateRules[i].ReplaceValue3);
                                        // CountDiscounts comes from column 3 of the kind 9 query,
                                        // and each row carries the same count.
                                        if (lPosRulesTabDetails.CountDiscounts > 0)
                                        {
                                            SdhTransaction lTransaction = getTableRateRuleDiscount(pPosRateRulesStruct.PosRateRules[i].POSRateRuleID,
                                                                                                   pPosRateRulesStruct.PosTabID);
                                            // The first live discount of this kind on the tab is
                                            // cancelled without checking the result, and posting
                                            // goes on either way.
                                            lTransaction.CancelTransaction("Special no longer applies", pPosRateRulesStruct.ActiveUserID, -1);
                                        }

                                        // A discount is posted only when the total is above the
                                        // set price. A total at or below it leaves no discount,
                                        // even after the old one was cancelled.
                                        if (lSetDiscount < 0)
                                        {
                                            SdhTransaction lTransaction = new SdhTransaction(Enums.TransactionTypes.Expense);
                                            lTransaction.ExpenseTypeID = 5;
                                            lTransaction.DateEffective = pPosRateRulesStruct.DateEffective;
                                            lTransaction.Comments = "Discount on category (" + pPosRateRulesStruct.PosRateRules[i].CategoryName + ")";
                                            lTransaction.POSRateRuleID = pPosRateRulesStruct.PosRateRules[i].POSRateRuleID;
                                            lTransaction.POSRateRuleLinkID = pPosRateRulesStruct.PosRateRules[i].ActiveRuleID;
                                            lTransaction.PosTabID = pPosRateRulesStruct.PosTabID;
                                            lTransaction.POSTerminalID = pPosRateRulesStruct.POSTerminalID;
                                            lTransaction.PosRuleCategoryID = pPosRateRulesStruct.PosRateRules[i].ProductTypeID;
                                            lTransaction.IsPOSPrinted = true;
                                            lTransaction.Quantity = 1;
                                            lTransaction.Amount = lSetDiscount;
                                            lTransaction.PromotionalValue = Math.Abs(lTransaction.Amount);
                                            lTransaction.AmountInclLevies = lSetDiscount;

                                            if (lTransaction.Amount != 0
                                                && SdlCache.ExpenseTypes != null)
                                            {
                                                List<Structs.TaxInfo> lTaxInfos = SdlCache.GetExpenseTaxInfos(lTransaction.ExpenseTypeID);
                                                if (lTaxInfos != null)
                                                {
                                                    for (int k = 0; k < lTaxInfos.Count; k++)
                                                    {
                                                        if (lTaxInfos[k].mIsActive)
                                                        {
                                                            if (k == 0)
                                                            {
                                                                lTransaction.Tax1ID = lTaxInfos[k].mTaxID;
                                                                lTransaction.Tax1 = SdlCache.CalculateTax(lTransaction.Amount, lTaxInfos[k].mTaxID);
                                                                lTransaction.Tax1Perc = lTaxInfos[k].mPercentage;
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                            }

                                            if (lTransaction.SaveNew(pPosRateRulesStruct.AccountID,
                                                                     pPosRateRulesStruct.ReservationID,
                                                                     -1,
                                                                     -1,
                                                                     pPosRateRulesStruct.IsCashSale,
                                                                     pPosRateRulesStruct.ActiveUserID))
                                            {
                                                lIDs.Add(lTransaction);
                                            }
                                        }
                                    }
                                }
                                break;
                            #endregion Each item exceeds
                            // Unhandled kinds post nothing and leave the tab rows unflagged.
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception returns an empty list, even when earlier SaveNew calls in this
                // call already succeeded.
                Utils.WriteLog(ex, Utils.LogType.Error);
                // Rows flagged and transactions saved before the failure stay in the database, but
                // the caller gets no list of them.
                return new List<SdhTransaction>();
            }
            // Only discounts saved successfully are listed. Edits and cancels leave no entry.
            return lIDs;
        }

        /// <summary>
        /// Decides whether a rule may be offered for the given terminal, category, day and time.
        /// Unlike PosRateRuleValid it never looks at the tab.
        /// </summary>
        public static bool CheckPosRateRuleValid(SdlPOSRateRules pPOSRateRule, Structs.PosRateRulesStruct pPosRateRulesStruct)
        {
            // The catch falls through to return lValidDay as it stood, so a failure before the day
            // check gives false.
            bool lValidDay = false;
            try
            {
                // A terminal mismatch excludes the rule only when both the rule and the caller
                // name a terminal.
                if (!string.IsNullOrEmpty(pPOSRateRule.TerminalNo) && !string.IsNullOrEmpty(pPosRateRulesStruct.POSTerminalID))
                {
                    // Terminal numbers are compared after trimming, with ordinary case-sensitive
                    // string equality.
                    if (pPOSRateRule.TerminalNo.Trim() != pPosRateRulesStruct.POSTerminalID.Trim())
                    {
                        return false;
                    }
                }

                // Kinds 1, 3 and 4 skip the category shortcut and always go through the weekday
                // and time checks.
                if ((pPOSRateRule.POSRateRuleID == 2)
                    || (pPOSRateRule.POSRateRuleID == 5)
                    || (pPOSRateRule.POSRateRuleID == 6)
                    || (pPOSRateRule.POSRateRuleID == 7)
                    || (pPOSRateRule.POSRateRuleID == 8)
                    || (pPOSRateRule.POSRateRuleID == 9))
                {
                    // For the category-based kinds, a matching category or subcategory returns
                    // true at once, skipping the weekday and time checks below.
                    if (pPosRateRulesStruct.CategoryIDs != null &&
                        pPosRateRulesStruct.CategoryIDs.Contains(pPOSRateRule.ProductTypeID))
                    {
                        return true;
                    }
                    // The subcategory shortcut is tried only for rules that set a subcategory.
                    if (pPOSRateRule.SubCategoryID > 0 &&
                        pPosRateRulesStruct.SubCategoryIDs != null &&
                        pPosRateRulesStruct.SubCategoryIDs.Contains(pPOSRateRule.SubCategoryID))
                    {
                        return true;
                    }
                }
                // A DateEffective left at MinValue means "now".
                DateTime lTardis = pPosRateRulesStruct.DateEffective == DateTime.MinValue ? DateTime.Now
                                                                                     : pPosRateRulesStruct.DateEffective;
                // These two get the parsed From and To times through TryParse below. Only their
                // hour and minute are used.
                DateTime lTime = DateTime.Today.Date;
                DateTime lToday = DateTime.Today.Date;

                // An empty WeekDays means the rule is never valid here.
                if (!string.IsNullOrEmpty(pPOSRateRule.WeekDays))
                {
                    // Casting DayOfWeek gives a number from 0 to 6 that indexes the weekday flags.
                    int now = (int)lTardis.DayOfWeek;
                    // Sunday = 0, Saturday = 6
                    if (now >= 0)
                    {
                        // Splitting "0,1,1,1,1,1,0" gives seven entries. A string with a different
                        // number of entries makes the rule invalid on every day.
                        string[] lDays = pPOSRateRule.WeekDays.Split(',');
                        // WeekDays needs exactly seven flags, indexed by DayOfWeek, so Sunday is
                        // index 0. Example: "0,1,1,1,1,1,0" is weekdays only.
                        if (lDays != null && lDays.Length == 7 && lDays[now].Trim() == "1")
                        {
                            // A window needs both ends, and a one-sided window is treated as no
                            // window.
                            if (!string.IsNullOrEmpty(pPOSRateRule.ValueFrom) && !string.IsNullOrEmpty(pPOSRateRule.ValueTo))
                            {
                                // Both ends of the window are inclusive to the minute, and seconds
                                // are ignored. A window whose start is later than its end, such as
                                // 22:00-02:00, never matches.
                                if (DateTime.TryParse(pPOSRateRule.ValueFrom, out lTime) &&
                                    DateTime.TryParse(pPOSRateRule.ValueTo, out lToday) &&
                                   (lTardis.Hour > lTime.Hour || lTardis.Hour == lTime.Hour && lTardis.Minute >= lTime.Minute) &&
                                   (lTardis.Hour < lToday.Hour || lTardis.Hour == lToday.Hour && lTardis.Minute <= lToday.Minute))
                                {
                                    // Example: a window of 09:00-17:30 accepts 09:00 and 17:30,
                                    // and rejects 17:31.
                                    lValidDay = true;
                                }
                            }
                            else
                            {
                                // Without a window, any time on a flagged day is accepted.
                                lValidDay = true;
                            }
                        }
                    }
                }

                // Every kind needs a valid day and time to pass this point.
                if (!lValidDay)
                {
                    return lValidDay;
                }

                // Kind 1 has no product or category requirement.
                if (pPOSRateRule.POSRateRuleID == 1)
                {
                    return lValidDay;
                }

                // Kind 2 needs a product and a category to be set.
                if (pPOSRateRule.POSRateRuleID == 2)
                {
                    // The product-based kind also needs both a product and a category.
                    if (pPOSRateRule.ProductID <= 0 ||
                        pPOSRateRule.ProductTypeID <= 0)
                    {
                        return false;
                    }
                }

                // The category kinds reach here only when the category shortcut above found no
                // match, and they still need a category set on the rule.
                if ((pPOSRateRule.POSRateRuleID == 5)
                    || (pPOSRateRule.POSRateRuleID == 6)
                    || (pPOSRateRule.POSRateRuleID == 7)
                    || (pPOSRateRule.POSRateRuleID == 8)
                    || (pPOSRateRule.POSRateRuleID == 9))
                {
                    if (pPOSRateRule.ProductTypeID <= 0)
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }

            // Kinds 3 and 4, and any unlisted kind, pass with the day and time result alone.
            return lValidDay;

        }

        /// <summary>
        /// Finds the first live discount of this rule kind on the tab. If none is found, or the
        /// lookup fails, the caller gets a fresh, unloaded Expense transaction, and callers test
        /// TransactionID &gt; 0 to tell the two apart.
        /// </summary>
        private static SdhTransaction getTableRateRuleDiscount(int pRateRuleID, int pPosTabID)
        {
            // Callers get this unloaded Expense transaction when no row matches or the query
            // fails.
            SdhTransaction lTransaction = new SdhTransaction(Enums.TransactionTypes.Expense);
            try
            {
                // Only live, uncancelled discount rows of this kind on the tab match. With no
                // ORDER BY, the database decides which one comes first when there are several.
                string lSQLSelect = "SELECT TransactionID " +
                                      "FROM SdTransactions (NOLOCK) WHERE POSRateRuleID = " + pRateRuleID.ToString() +
                                      " AND ExpenseTypeID = 5" +
                                      " AND PosTabID = " + pPosTabID.ToString() +
                                      " AND Cancel_TransactionID IS NULL";

                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQLSelect);

                    using (DbDataReader lDbRdr = lDB.ExecuteReader())
                    {
                        // Only the first matching row is used.
                        if (lDbRdr.Read())
                        {
                            int lTransactionID = lDB.SQLGetId(lDbRdr, 0);
                            // The return value of Load is not checked. Callers test TransactionID
                            // and ExpenseTypeID on the result.
                            lTransaction.Load(lTransactionID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and not rethrown, so the caller cannot tell a failed lookup
                // from "no discount".
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return lTransaction;
        }
        /// <summary>
        /// Like CheckPosRateRuleValid, but the category must match, and the subcategory too when
        /// one is set. The tab state is inspected first and may cancel discounts that are no longer
        /// owed. Many branches return before the day and time check runs.
        /// </summary>
        public static bool PosRateRuleValid(SdlPOSRateRules pPOSRateRule, Structs.PosRateRulesStruct pPosRateRulesStruct)
        {
            // The catch falls through to return this value, so an exception gives false unless the
            // day check had already passed.
            bool lValidDay = false;
            try
            {
                if (!string.IsNullOrEmpty(pPOSRateRule.TerminalNo) && !string.IsNullOrEmpty(pPosRateRulesStruct.POSTerminalID))
                {
                    if (pPOSRateRule.TerminalNo.Trim() != pPosRateRulesStruct.POSTerminalID.Trim())
                    {
                        // A terminal mismatch rejects the rule before any tab read or cancel
                        // happens.
                        return lValidDay;
                    }
                }

                if ((pPOSRateRule.POSRateRuleID == 2)
                    || (pPOSRateRule.POSRateRuleID == 5)
                    || (pPOSRateRule.POSRateRuleID == 6)
                    || (pPOSRateRule.POSRateRuleID == 7)
                    || (pPOSRateRule.POSRateRuleID == 8)
                    || (pPOSRateRule.POSRateRuleID == 9))
                {
                    // Here a missing CategoryIDs list rejects every category kind, while
                    // CheckPosRateRuleValid goes on to the day check in that case.
                    if (pPosRateRulesStruct.CategoryIDs == null ||
                        !pPosRateRulesStruct.CategoryIDs.Contains(pPOSRateRule.ProductTypeID))
                    {
                        return lValidDay;
                    }
                    // A rule without a subcategory passes on its category alone.
                    if (pPOSRateRule.SubCategoryID > 0)
                    {
                        if (pPosRateRulesStruct.SubCategoryIDs == null ||
                            !pPosRateRulesStruct.SubCategoryIDs.Contains(pPOSRateRule.SubCategoryID))
                        {
                            return lValidDay;
                        }
                    }
                }
                // lTardis is used only by the day and time check further down.
                DateTime lTardis = pPosRateRulesStruct.DateEffective == DateTime.MinValue ? DateTime.Now
                                                                                   : pPosRateRulesStruct.DateEffective;
                DateTime lTime = DateTime.Today.Date;
                DateTime lToday = DateTime.Today.Date;

                // Kind 1 has no tab state, so it goes straight to the day and time check.
                if (pPOSRateRule.POSRateRuleID != 1)
                {
                    // The struct's DateEffective is passed as it is, even when it is MinValue,
                    // unlike lTardis above.
                    Structs.PosRulesTabDetails lTabDetails = GetPosRulesTabDetails(pPOSRateRule, pPosRateRulesStruct.PosTabID,
                                                                                   pPosRateRulesStruct.DateEffective);

                    switch (pPOSRateRule.POSRateRuleID)
                    {
                        case 2:
                            // GetPosRulesTabDetails already clamps these counts, so these lines
                            // matter only if its reading changes.
                            if (lTabDetails.CountFreeProducts < 0)
                            {
                                lTabDetails.CountFreeProducts = 0;
                            }
                            if (lTabDetails.CountChargedProducts < 0)
                            {
                                lTabDetails.CountChargedProducts = 0;
                            }
                            // Free units owed equal ReplaceValue2 for every full ReplaceValue1
                            // charged units. The method returns true only when more free units
                            // exist than are owed. Example: ReplaceValue1 2, ReplaceValue2 1, 5
                            // charged and 3 free give 3 - 1*(5/2) = 1, so true.
                            int lTotalFreeItems = Convert.ToInt32(pPOSRateRule.ReplaceValue2) * (lTabDetails.CountChargedProducts / Convert.ToInt32(pPOSRateRule.ReplaceValue1));
                            // Convert.ToInt32 on an empty or non-numeric ReplaceValue1 or
                            // ReplaceValue2, or a ReplaceValue1 of 0, throws. The catch logs it
                            // and the method returns false.
                            lTotalFreeItems = lTabDetails.CountFreeProducts - lTotalFreeItems;
                            if (lTotalFreeItems > 0)
                            {
                                return true;
                            }
                            else if (lTotalFreeItems == 0)
                            {
                                // Exactly the owed number of free units means nothing more is due.
                                return false;
                            }
                            // Fewer free units than owed falls through to the day and time check,
                            // which then decides.
                            break;
                        case 3:
                        case 4:
                            // For kind 3 the discounts are the tab's live kind 3 discounts, plus
                            // any cancelled after the charge date. For kind 4 they are the free
                            // zero-amount rows of the rule's product.
                            if (lTabDetails.DiscountsApplied.Count > 0)
                            {
                                // The same one-discount-once-threshold-is-reached rule as in
                                // ChargePosRateRule. Kind 4 reports true on a surplus. Kind 3
                                // voids each surplus discount together with its linked rows.
                                int lTotalDiscounts = lTabDetails.Amount >= pPOSRateRule.ReplaceValue3 ? 1 : 0;

                                // More discounts than the 0 or 1 owed counts as a surplus.
                                if (lTotalDiscounts < lTabDetails.DiscountsApplied.Count)
                                {
                                    if (pPOSRateRule.POSRateRuleID == 4)
                                    {
                                        // Kind 4 reports a surplus as true and cancels nothing.
                                        return true;
                                    }

                                    // Starting at lTotalDiscounts voids every discount when the
                                    // tab is below the threshold, and every one but the first when
                                    // it is at or above it.
                                    for (int i = lTotalDiscounts; i < lTabDetails.DiscountsApplied.Count; i++)
                                    {
                                        // The voidSpecial result is not checked, so the loop goes
                                        // on after a failed void.
                                        voidSpecial(lTabDetails.DiscountsApplied[i].TransactionID, pPosRateRulesStruct.PosTabID, pPosRateRulesStruct.ActiveUserID);
                                    }
                                    return false;
                                }
                                else if (lTotalDiscounts == lTabDetails.DiscountsApplied.Count)
                                {
                                    // The owed discount is already on the tab, so there is nothing
                                    // to add.
                                    return false;
                                }
                            }
                            else if (lTabDetails.Amount < pPOSRateRule.ReplaceValue3)
                            {
                                // Below the threshold with no discount, nothing is owed.
                                return false;
                            }
                            // At or above the threshold with no discount, the rule goes on to the
                            // day and time check.
                            break;
                        case 5:
                            {
                                int lMultiples = 0;
                                // ReplaceValue1 must be numeric. An empty or non-numeric value
                                // throws and the method returns false.
                                int lMinQty = Convert.ToInt32(pPOSRateRule.ReplaceValue1);
                                // lDiscountQty is reduced for each discount cancelled below, so
                                // the final comparison counts only the ones still live.
                                int lDiscountQty = lTabDetails.DiscountsApplied.Count;
                                if (lTabDetails.ChargedProducts.Count > 0)
                                {
                                    int lItmQty = 0;
                                    decimal lMinAmt = 0;
                                    for (int i = 0; i < lTabDetails.ChargedProducts.Count; i++)
                                    {
                                        // Units are walked in DateCreated order, the same order
                                        // that ChargePosRateRule kind 5 groups them in.
                                        for (int j = 0; j < lTabDetails.ChargedProducts[i].Quantity; j++)
                                        {
                                            lItmQty++;
                                            lMinAmt += (lTabDetails.ChargedProducts[i].Amount / lTabDetails.ChargedProducts[i].Quantity);
                                            // This rebuilds the same sets as ChargePosRateRule
                                            // kind 5 and compares each existing discount with the
                                            // recomputed one at two decimals. A mismatched
                                            // discount is cancelled and no longer counted.
                                            if (lItmQty >= lMinQty)
                                            {

                                                if (lMinAmt > 0)
                                                {
                                                    if (lMultiples < lTabDetails.DiscountsApplied.Count)
                                                    {
                                                        // Discount positions follow the query order, so
                                                        // discount n is compared with positive set n.
                                                        Structs.PosRulesTransDetails lDiscDetails = lTabDetails.DiscountsApplied[lMultiples];
                                                        decimal lExtDisc = Convert.ToDecimal(lDiscDetails.Amount.ToString("0.00"));
                                                        // Both sides go through "0.00" text, so differences
                                                        // below a cent do not count as a mismatch.
                                                        decimal lCurDisc = Convert.ToDecimal(Convert.ToDecimal((decimal.MinusOne) * pPOSRateRule.ReplaceValue3 * lMinAmt / 100).ToString("0.00"));
                                                        if (lExtDisc != lCurDisc)
                                                        {
                                                            SdhTransaction lTransaction = new SdhTransaction(Enums.TransactionTypes.Expense);
                                                            lTransaction.Load(lTabDetails.DiscountsApplied[lMultiples].TransactionID);
                                                            if (!lTransaction.CancelTransaction("Special no longer applies", pPosRateRulesStruct.ActiveUserID, -1))
                                                            {
                                                                // A failed cancel stops the check at once with
                                                                // false.
                                                                return false;
                                                            }
                                                            else
                                                            {
                                                                lDiscountQty--;
                                                            }
                                                        }
                                                    }
                                                    // lMultiples counts positive sets, in the same way
                                                    // as lNMltp in ChargePosRateRule.
                                                    lMultiples++;
                                                }

                                                // Reset Counters
                                                lItmQty = 0;
                                                lMinAmt = 0;
                                            }
                                        }
                                    }
                                }
                                else if (lTabDetails.DiscountsApplied.Count > 0)
                                {
                                    // With no charged products left in the category, every
                                    // discount of this kind is cancelled. One instance is reloaded
                                    // for each discount.
                                    SdhTransaction lTransaction = new SdhTransaction(Enums.TransactionTypes.Expense);

                                    for (int i = 0; i < lTabDetails.DiscountsApplied.Count; i++)
                                    {
                                        lTransaction.Load(lTabDetails.DiscountsApplied[i].TransactionID);
                                        if (!lTransaction.CancelTransaction("Special no longer applies", pPosRateRulesStruct.ActiveUserID, -1))
                                        {
                                            return false;
                                        }
                                    }
                                }

                                // Discounts beyond the number of sets are cancelled. Reaching
                                // either this or an exact match returns false, so only a shortfall
                                // goes on to the day check.
                                if (lMultiples < lDiscountQty)
                                {
                                    SdhTransaction lTransaction = new SdhTransaction(Enums.TransactionTypes.Expense);

                                    // Discounts are cancelled from position lMultiples to the end
                                    // of the list that was read, which is more than the number of
                                    // positive sets.
                                    for (int i = lMultiples; i < lTabDetails.DiscountsApplied.Count; i++)
                                    {
                                        lTransaction.Load(lTabDetails.DiscountsApplied[i].TransactionID);
                                        if (!lTransaction.CancelTransaction("Special no longer applies", pPosRateRulesStruct.ActiveUserID, -1))
                                        {
                                            return false;
                                        }
                                    }

                                    // After surplus discounts are cancelled, the rule is not
                                    // offered again.
                                    return false;
                                }
                                else if (lMultiples == lDiscountQty)
                                {
                                    // Exactly one discount per positive set means nothing is owed.
                                    return false;
                                }
                            }

                            // Fewer discounts than positive sets falls through to the day and time
                            // check.
                            break;
                        case 6:
                            {
                                // The surplus of discounts over owed sets (charged units /
                                // ReplaceValue1). On a surplus, live discounts are cancelled
                                // newest first, following the DESC order of the query.
                                int lDiscQty = lTabDetails.CountDiscounts - (lTabDetails.CountChargedProducts / Convert.ToInt32(pPOSRateRule.ReplaceValue1));
                                // Example: 4 live discounts, 7 charged units and ReplaceValue1 3
                                // give 4 - 2 = 2 to cancel.
                                if (lDiscQty > 0)
                                {
                                    SdhTransaction lTransaction = new SdhTransaction(Enums.TransactionTypes.Income);
                                    // The same filter as getTableRateRuleDiscount, with
                                    // newest-first ordering added.
                                    string lWhere = " WHERE POSRateRuleID = " + pPOSRateRule.POSRateRuleID.ToString() +
                                                    " AND ExpenseTypeID = 5" +
                                                    " AND PosTabID = " + pPosRateRulesStruct.PosTabID.ToString() +
                                                    " AND Cancel_TransactionID IS NULL ORDER BY DateCreated DESC";
                                    List<SdhTransaction> lExpenseDisc = lTransaction.LoadTransactions(lWhere, 0, null);
                                    if (lExpenseDisc != null && lExpenseDisc.Count > 0)
                                    {
                                        for (int i = 0; i < lExpenseDisc.Count; i++)
                                        {
                                            // The loop stops after lDiscQty cancels, or at the
                                            // first cancel that fails.
                                            if ((i + 1) > lDiscQty ||
                                                !lExpenseDisc[i].CancelTransaction("Special no longer applies", pPosRateRulesStruct.ActiveUserID, -1))
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    // After a surplus, the rule is not offered, whether or not
                                    // every cancel succeeded.
                                    return false;
                                }
                                else if (lDiscQty == 0)
                                {
                                    // An exact match of discounts to sets means nothing is owed.
                                    return false;
                                }
                            }
                            // A shortfall of discounts falls through to the day and time check.
                            break;
                        case 7:
                            // The kind 7 query splits rows into charged products and discounts by
                            // ExpenseTypeID.
                            if (lTabDetails.ChargedProducts.Count > 0)
                            {
                                if (lTabDetails.DiscountsApplied.Count > 0)
                                {
                                    decimal lAmount = 0;

                                    for (int i = 0; i < lTabDetails.ChargedProducts.Count; i++)
                                    {
                                        // Plain row amounts are summed here, the same as
                                        // ChargePosRateRule kind 7.
                                        lAmount += lTabDetails.ChargedProducts[i].Amount;
                                    }
                                    // This compares unrounded, while ChargePosRateRule stores a
                                    // rounded amount. A total whose percentage has more than two
                                    // decimals therefore never counts as equal here.
                                    if (decimal.MinusOne * pPOSRateRule.ReplaceValue3 * lAmount / 100 == lTabDetails.DiscountsApplied[0].Amount)
                                    {
                                        // The discount already on the tab matches, so there is
                                        // nothing to change.
                                        return false;
                                    }
                                }
                            }
                            else if (lTabDetails.DiscountsApplied.Count > 0)
                            {
                                // With the category's products gone, every discount of this kind
                                // is cancelled and the rule is not offered.
                                SdhTransaction lTransaction = new SdhTransaction(Enums.TransactionTypes.Expense);

                                for (int i = 0; i < lTabDetails.DiscountsApplied.Count; i++)
                                {
                                    lTransaction.Load(lTabDetails.DiscountsApplied[i].TransactionID);
                                    if (!lTransaction.CancelTransaction("Special no longer applies", pPosRateRulesStruct.ActiveUserID, -1))
                                    {
                                        return false;
                                    }
                                }
                                return false;
                            }
                            else
                            {
                                // With neither products nor discounts in the category, the rule
                                // does not apply.
                                return false;
                            }
                            // Charged products with no discount, or with a discount of a different
                            // amount, go on to the day and time check.
                            break;
                        case 8:
                        case 9:
                            {
                                // ReplaceValue1 is the unit limit for both kinds. A non-numeric
                                // value throws and the method returns false.
                                int lNumLimit = Convert.ToInt32(pPOSRateRule.ReplaceValue1);
                                if (lTabDetails.ChargedProducts.Count > 0)
                                {
                                    // The limit is counted in units. Below it the rule does not
                                    // apply. At or above it with no discount the rule applies.
                                    // With discounts, it applies while at least one full set
                                    // exists.
                                    int lProdCount = lTabDetails.ChargedProducts.Sum(P => P.Quantity);
                                    // Example: ReplaceValue1 3 with rows of quantity 1 and 1 gives
                                    // 2 units, below the limit.
                                    if (lProdCount < lNumLimit)
                                    {
                                        return false;
                                    }
                                    else if (lTabDetails.CountDiscounts <= 0 && lProdCount >= lNumLimit)
                                    {
                                        // With no discount yet and enough units, the rule applies,
                                        // and the day and time check is skipped.
                                        return true;
                                    }
                                    else if (lTabDetails.CountDiscounts > 0)
                                    {
                                        // A limit of 0 reaches this division only when discounts
                                        // exist. It throws there, and the method returns false.
                                        int lCements = lProdCount / lNumLimit;
                                        if (lCements > 0)
                                        {
                                            return true;
                                        }
                                        else if (lCements == 0)
                                        {
                                            return false;
                                        }
                                        break;
                                    }
                                    return false;
                                }
                                // With no charged rows in the window, kinds 8 and 9 do not apply.
                                return false;
                            }
                    }
                }

                // Only reached when the tab branch above did not return. The rules are the same as
                // in CheckPosRateRuleValid: seven flags, Sunday at index 0, and an inclusive
                // window to the minute.
                if (!string.IsNullOrEmpty(pPOSRateRule.WeekDays))
                {
                    // lTardis is the struct's DateEffective, or the current time when that is
                    // MinValue.
                    int now = (int)lTardis.DayOfWeek;
                    // Sunday = 0, Saturday = 6
                    if (now >= 0)
                    {
                        // Same layout as in CheckPosRateRuleValid: seven comma-separated flags,
                        // indexed by DayOfWeek.
                        string[] lDays = pPOSRateRule.WeekDays.Split(',');
                        if (lDays != null && lDays.Length == 7 && lDays[now].Trim() == "1")
                        {
                            if (!string.IsNullOrEmpty(pPOSRateRule.ValueFrom) && !string.IsNullOrEmpty(pPOSRateRule.ValueTo))
                            {
                                if (DateTime.TryParse(pPOSRateRule.ValueFrom, out lTime) &&
                                    DateTime.TryParse(pPOSRateRule.ValueTo, out lToday) &&
                                   (lTardis.Hour > lTime.Hour || lTardis.Hour == lTime.Hour && lTardis.Minute >= lTime.Minute) &&
                                   (lTardis.Hour < lToday.Hour || lTardis.Hour == lToday.Hour && lTardis.Minute <= lToday.Minute))
                                {
                                    // Both window ends are inclusive to the minute, and seconds
                                    // are ignored.
                                    lValidDay = true;
                                }
                            }
                            else
                            {
                                // A day flag without a full window accepts any time of that day.
                                lValidDay = true;
                            }
                        }
                    }
                }

                if (!lValidDay)
                {
                    return lValidDay;
                }

                // Kind 1 passes on the day and time alone.
                if (pPOSRateRule.POSRateRuleID == 1)
                {
                    return lValidDay;
                }

                // The product and category requirement for kind 2 is the same as in
                // CheckPosRateRuleValid.
                if (pPOSRateRule.POSRateRuleID == 2)
                {
                    if (pPOSRateRule.ProductID <= 0 ||
                        pPOSRateRule.ProductTypeID <= 0)
                    {
                        return false;
                    }
                }

                if ((pPOSRateRule.POSRateRuleID == 5)
                    || (pPOSRateRule.POSRateRuleID == 6)
                    || (pPOSRateRule.POSRateRuleID == 7)
                    || (pPOSRateRule.POSRateRuleID == 8)
                    || (pPOSRateRule.POSRateRuleID == 9))
                {
                    // A category kind can pass the category check with ProductTypeID 0 only if
                    // CategoryIDs contains 0, and it is then rejected here.
                    if (pPOSRateRule.ProductTypeID <= 0)
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            // Kinds 3, 4 and 5, and shortfall cases, return the day and time result.
            return lValidDay;
        }

        /// <summary>
        /// Cancels the discount and then every live row on the tab linked to it through
        /// Modifier_TransactionID or ModifierExpenseTranID. It stops and returns false at the first
        /// cancel that fails, so rows already cancelled stay cancelled.
        /// </summary>
        private static bool voidSpecial(int transID, int pSelectedPosTabID, int pActiveUserID)
        {
            // Load returns false when the transaction cannot be loaded, and voidSpecial then
            // returns false without cancelling anything.
            SdhTransaction lTransaction = new SdhTransaction(Enums.TransactionTypes.Income);
            if (lTransaction.Load(transID))
            {
                // Linked rows are looked up only after the discount itself has been cancelled.
                if (lTransaction.CancelTransaction("Special no longer applies", pActiveUserID, -1))
                {
                    lTransaction = new SdhTransaction(Enums.TransactionTypes.Income);
                    // Only uncancelled rows on the same tab that point at the discount through
                    // either modifier column are picked up.
                    string lWhere = " WHERE PosTabID = " + pSelectedPosTabID.ToString() +
                                    " AND Cancel_TransactionID IS NULL AND (Modifier_TransactionID = " + transID.ToString() +
                                    " OR ModifierExpenseTranID = " + transID.ToString() + ")";
                    List<SdhTransaction> lTransactions = lTransaction.LoadTransactions(lWhere, 0, null);
                    // A discount with no linked rows still counts as voided.
                    if (lTransactions != null && lTransactions.Count > 0)
                    {
                        for (int i = 0; i < lTransactions.Count; i++)
                        {
                            // The linked rows are cancelled one by one, and the first failure
                            // stops the loop.
                            if (!lTransactions[i].CancelTransaction("Special no longer applies", pActiveUserID, -1))
                            {
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            // true means the discount and all its linked rows were cancelled.
            return true;
        }

        /// <summary>
        /// Reads the tab rows that a rule kind looks at. Each kind uses its own SELECT and column
        /// layout, and the reader switch below must stay in step with it. Failures are logged and
        /// give whatever was collected up to that point.
        /// </summary>
        public static Structs.PosRulesTabDetails GetPosRulesTabDetails(SdlPOSRateRules pPOSRateRule, int pSelectedPosTabID, DateTime pChargeDate)
        {
            // The lists are created up front, so callers can read Count even for kind 1 or after a
            // failure.
            Structs.PosRulesTabDetails lTabDetails = new Structs.PosRulesTabDetails();
            lTabDetails.DiscountsApplied = new List<Structs.PosRulesTransDetails>();
            lTabDetails.ChargedProducts = new List<Structs.PosRulesTransDetails>();
            try
            {
                // Each kind either appends its columns to "SELECT" or replaces the whole text, as
                // kinds 5, 7, 8 and 9 do.
                String lSqlSelect = "SELECT";
                switch (pPOSRateRule.POSRateRuleID)
                {
                    // Kind 1 reads nothing and returns empty lists.
                    case 1:
                        // Kind 1 returns before any query, with empty lists and default counts.
                        return lTabDetails;
                    case 2:
                        #region BuyOneGetOneFree
                        // Kind 2 returns one aggregate row per tab row: free units of the product
                        // (zero amount, tagged with this kind), the tab amount inside the window,
                        // and charged units of the product.
                        lSqlSelect += " (SELECT SUM(Quantity) " +
                                      "FROM SdTransactions (NOLOCK) " +
                                      "WHERE PosTabID = " + pSelectedPosTabID.ToString() +
                                      " AND Amount = 0.00 " +
                                      " AND Cancel_TransactionID IS NULL " +
                                      " AND ProductID =" + pPOSRateRule.ProductID.ToString() +
                                      " AND POSRateRuleID = " + pPOSRateRule.POSRateRuleID.ToString() +
                                      " AND ReturnedType =0)";
                        // The tab amount counts live rows without a payment type, dated inside the
                        // window.
                        lSqlSelect += ",(SELECT SUM(Amount) " +
                                      "FROM SdTransactions (NOLOCK) " +
                                      "WHERE PosTabID=" + pSelectedPosTabID.ToString() +
                                      " AND PaymentTypeID IS NULL AND Cancel_TransactionID IS NULL AND DateEffective >= @StartDate " +
                                      "AND DateEffective <= @EndDate " +
                                      " AND ReturnedType =0)";
                        // Charged units of the rule's product are the live, non-returned rows with
                        // a non-zero amount.
                        lSqlSelect += ",(SELECT SUM(Quantity)";
                        lSqlSelect += " FROM SdTransactions T1 (NOLOCK)";
                        lSqlSelect += " WHERE T1.PosTabID = T2.PosTabID AND Amount <> 0.00 AND Cancel_TransactionID IS NULL AND ReturnedType =0 AND ProductID =" + pPOSRateRule.ProductID.ToString() + ")";
                        // The outer query yields one row per live tab row, each carrying the same
                        // three aggregates.
                        lSqlSelect += " FROM SdTransactions T2 (NOLOCK)";
                        // With no live rows on the tab, the reader loop never runs, and the counts
                        // keep their initial values.
                        lSqlSelect += " WHERE PosTabID=" + pSelectedPosTabID.ToString();
                        lSqlSelect += " AND Cancel_TransactionID IS NULL AND ReturnedType =0";
                        #endregion BuyOneGetOneFree
                        break;
                    case 3:
                        // Columns: 0 TransactionID, 1 ProductID, 2 this kind's discount ID or
                        // NULL, and 3 the tab amount in the window. The amount excludes rows
                        // tagged with this kind, so kind 3 discounts do not reduce it.
                        lSqlSelect += " TransactionID" +
                                     ", ProductID" +
                                      ",(CASE WHEN (POSRateRuleID = " + pPOSRateRule.POSRateRuleID.ToString() + " AND ExpenseTypeID = 5 ) " +
                                      "THEN (TransactionID) ELSE (NULL) END)" +
                                      ",(SELECT SUM(Amount) " +
                                      "FROM SdTransactions T1 (NOLOCK) " +
                                      "WHERE T1.PosTabID=" + pSelectedPosTabID.ToString() +
                                      " AND T1.PaymentTypeID IS NULL AND T1.Cancel_TransactionID IS NULL AND T1.DateEffective >= @StartDate" +
                                      " AND T1.DateEffective <= @EndDate" +
                                      " AND (POSRateRuleID IS NULL" +
                                      " OR POSRateRuleID <> " + pPOSRateRule.POSRateRuleID.ToString() + "))" +
                                      " FROM SdTransactions (NOLOCK) " +
                                      "WHERE PosTabID = " + pSelectedPosTabID.ToString() +
                                      " AND ((Cancel_TransactionID IS NULL)" +
                                      " OR ((Cancel_TransactionID > 0)" +
                                      " AND (POSRateRuleID = " + pPOSRateRule.POSRateRuleID.ToString() + " AND ExpenseTypeID = 5 ) AND (DateChanged > @ChargeDate)))" +
                                      " AND DateEffective >= @StartDate" +
                                      " AND DateEffective <= @EndDate" +
                                      " AND ReturnedType =0" +
                                      " AND PosRateRuleApplied=" + DatabaseHandler.SQLBoolean(false);

                        // Kind 3 discount rows cancelled after @ChargeDate are still returned.
                        // Every other row must be live, inside the window and not yet flagged as
                        // applied.
                        break;
                    case 4:
                        // Column 0 holds a TransactionID only on free zero-amount rows of this
                        // kind for the rule's product, and column 1 is the tab amount. Kind 4
                        // fills no ChargedProducts.
                        lSqlSelect += " (CASE WHEN (POSRateRuleID = " + pPOSRateRule.POSRateRuleID.ToString() + " AND ProductID = " + pPOSRateRule.ProductID.ToString() + " AND Amount = 0.00 ) " +
                                      "THEN (TransactionID) ELSE (NULL) END)" +
                                      ",(SELECT SUM(Amount) " +
                                      "FROM SdTransactions (NOLOCK) " +
                                      "WHERE PosTabID=" + pSelectedPosTabID.ToString() +
                                      " AND PaymentTypeID IS NULL AND Cancel_TransactionID IS NULL AND DateEffective >= @StartDate " +
                                      "AND DateEffective <= @EndDate" +
                                      ") FROM SdTransactions (NOLOCK) " +
                                      "WHERE PosTabID = " + pSelectedPosTabID.ToString() + " " +
                                      "AND Cancel_TransactionID IS NULL " +
                                      "AND DateEffective >= @StartDate " +
                                      "AND DateEffective <= @EndDate" +
                                      " AND ReturnedType =0" +
                                      " AND PosRateRuleApplied=" + DatabaseHandler.SQLBoolean(false);
                        break;
                    // Returns, in DateCreated order, this kind's discounts for the category and
                    // the category's priced products, both limited to rows in the window that are
                    // not yet flagged as applied.
                    case 5:
                        #region Each item exceeds
                        // Column 3 is the row amount plus every modifier row pointing at it, so a
                        // product reduced to zero by modifiers drops out of the charged set.
                        lSqlSelect = "SELECT TransactionID, Quantity, ExpenseTypeID" +
                                     ", (Amount + ISNULL((SELECT SUM(AMOUNT) FROM SdTransactions T (NOLOCK) WHERE T.Modifier_TransactionID = SdTransactions.TransactionID),0)), ProductID" +
                                      " FROM SdTransactions (NOLOCK) " +
                                      "WHERE PosTabID = " + pSelectedPosTabID.ToString() +
                                      " AND ((POSRateRuleID = " + pPOSRateRule.POSRateRuleID.ToString() +
                                       " AND ExpenseTypeID = 5 AND PosRuleCategoryID =" + pPOSRateRule.ProductTypeID.ToString() + ")" +
                                       " OR (((Amount + ISNULL((SELECT SUM(AMOUNT) FROM SdTransactions T (NOLOCK) WHERE T.Modifier_TransactionID = SdTransactions.TransactionID),0)) <> 0.00)" +
                                       " AND CategoryID =" + pPOSRateRule.ProductTypeID.ToString() +
                                       " AND ExpenseTypeID IS NULL))" +
                                      " AND Cancel_TransactionID IS NULL " +
                                      "AND DateEffective >= @StartDate " +
                                      "AND DateEffective <= @EndDate" +
                                      " AND ReturnedType =0" +
                                      " AND PosRateRuleApplied=" + DatabaseHandler.SQLBoolean(false) +
                                      " ORDER BY DateCreated ASC";
                        // Modifier rows have ExpenseTypeID NULL too, but they only show up as
                        // charged products if their own CategoryID matches and their adjusted
                        // amount is non-zero.
                        break;
                    #endregion Each item exceeds
                    case 6:
                        #region Buy and get one for free
                        // Columns 0 and 1 are the product row's TransactionID and ProductID.
                        lSqlSelect += " TransactionID, ProductID ";
                        // Column 2 counts live kind 6 discounts for this category in the window.
                        lSqlSelect += ",(SELECT COUNT(TransactionID) "+
                                      "FROM SdTransactions (NOLOCK) " +
                                      "WHERE POSRateRuleID = " + pPOSRateRule.POSRateRuleID.ToString() +
                                      " AND ExpenseTypeID = 5" +
                                      " AND PosRuleCategoryID = " + pPOSRateRule.ProductTypeID.ToString() +
                                      " AND PosTabID = " + pSelectedPosTabID.ToString() + " AND Cancel_TransactionID IS NULL " +
                                      "AND DateEffective >= @StartDate " +
                                      "AND DateEffective <= @EndDate" +
                                      " AND ReturnedType =0" +
                                      " AND PosRateRuleApplied=" + DatabaseHandler.SQLBoolean(false)+")";
                        // Column 3 sums the units of the category's rows whose modifier-adjusted
                        // amount is not zero.
                        lSqlSelect += ",(SELECT SUM(Quantity) " +
                                      "FROM SdTransactions (NOLOCK) " +
                                      "WHERE PosTabID = " + pSelectedPosTabID.ToString() +
                                      " AND ((Amount + ISNULL((SELECT SUM(AMOUNT) FROM SdTransactions T (NOLOCK) WHERE T.Modifier_TransactionID = SdTransactions.TransactionID),0)) <> 0.00)" +
                                      " AND Cancel_TransactionID IS NULL" +
                                      " AND CategoryID =" + pPOSRateRule.ProductTypeID.ToString() +
                                      " AND DateEffective >= @StartDate" +
                                      " AND DateEffective <= @EndDate" +
                                      " AND ReturnedType =0" +
                                      " AND PosRateRuleApplied=" + DatabaseHandler.SQLBoolean(false)+")";


                        // The outer rows are the same charged rows that column 3 sums, one per
                        // transaction.
                        lSqlSelect += " FROM SdTransactions (NOLOCK) " +
                                      "WHERE PosTabID = " + pSelectedPosTabID.ToString() +
                                      " AND ((Amount + ISNULL((SELECT SUM(AMOUNT) FROM SdTransactions T (NOLOCK) WHERE T.Modifier_TransactionID = SdTransactions.TransactionID),0)) <> 0.00)" +
                                      " AND Cancel_TransactionID IS NULL" +
                                      " AND CategoryID =" + pPOSRateRule.ProductTypeID.ToString() +
                                      " AND DateEffective >= @StartDate" +
                                      " AND DateEffective <= @EndDate" +
                                      " AND ReturnedType =0" +
                                      " AND PosRateRuleApplied=" + DatabaseHandler.SQLBoolean(false);
                          #endregion Buy and get one for free
                        break;
                    case 7:
                        #region Full amount category with exceed
                        // Plain Amount is read, with no modifier adjustment, so kind 7 totals
                        // differ from kind 5 totals on rows that have modifiers.
                        lSqlSelect = "SELECT TransactionID, Quantity, ExpenseTypeID, Amount, ProductID" +
                                      " FROM SdTransactions (NOLOCK) " +
                                      "WHERE PosTabID = " + pSelectedPosTabID.ToString() +
                                      " AND ((POSRateRuleID = " + pPOSRateRule.POSRateRuleID.ToString() +
                                      " AND ExpenseTypeID = 5" +
                                      " AND PosRuleCategoryID = " + pPOSRateRule.ProductTypeID.ToString() + ")" +
                                      " OR (Amount <> 0.00" +
                                      " AND CategoryID =" + pPOSRateRule.ProductTypeID.ToString() +
                                      " AND ExpenseTypeID IS NULL))" +
                                      " AND Cancel_TransactionID IS NULL" +
                                      " AND DateEffective >= @StartDate" +
                                      " AND DateEffective <= @EndDate" +
                                      " AND ReturnedType =0" +
                                      " AND PosRateRuleApplied=" + DatabaseHandler.SQLBoolean(false) +
                                      " ORDER BY DateCreated ASC";
                        break;
                    #endregion Full amount category with exceed
                    case 8:
                        #region All items with Exceed
                        // Columns: 0 TransactionID, 1 Quantity, 2 Amount, 3 discount count, 4
                        // ProductID.
                        lSqlSelect = "SELECT TransactionID,Quantity,Amount";
                        // The discount count for kind 8 has no ReturnedType or PosRateRuleApplied
                        // filter, unlike its product rows.
                        lSqlSelect += " ,(SELECT COUNT(TransactionID) "+
                                      "FROM SdTransactions (NOLOCK) " +
                                      "WHERE POSRateRuleID = " + pPOSRateRule.POSRateRuleID.ToString() +
                                      " AND ExpenseTypeID = 5" +
                                      " AND PosRuleCategoryID = " + pPOSRateRule.ProductTypeID.ToString() +
                                      " AND PosTabID = " + pSelectedPosTabID.ToString() + " AND Cancel_TransactionID IS NULL " +
                                      "AND DateEffective >= @StartDate " +
                                      "AND DateEffective <= @EndDate)"+
                                      ",ProductID FROM SdTransactions (NOLOCK) " +
                                      "WHERE PosTabID = " + pSelectedPosTabID.ToString() +
                                      " AND Cancel_TransactionID IS NULL" +
                                      " AND CategoryID =" + pPOSRateRule.ProductTypeID.ToString() +
                                      " AND DateEffective >= @StartDate" +
                                      " AND DateEffective <= @EndDate" +
                                      " AND ReturnedType =0" +
                                      " AND PosRateRuleApplied=" + DatabaseHandler.SQLBoolean(false)+
                                      " AND ProductID not in (SELECT P.ProductID from SdlPOSComments P WHERE P.ProductID = ProductID) ORDER BY TransactionID Desc;";
                        #endregion All items with Exceed
                        // Products listed in SdlPOSComments are left out, and rows come back
                        // newest TransactionID first.
                        break;
                    case 9:
                        #region Each items with Exceed
                        // Columns: 0 TransactionID, 1 Quantity, 2 Amount, 3 discount count. There
                        // is no ProductID column.
                        lSqlSelect = "SELECT TransactionID,Quantity,Amount";
                        lSqlSelect += " ,(SELECT COUNT(TransactionID) "+
                                      "FROM SdTransactions (NOLOCK) " +
                                      "WHERE POSRateRuleID = " + pPOSRateRule.POSRateRuleID.ToString() +
                                      " AND ExpenseTypeID = 5" +
                                      " AND PosRuleCategoryID = " + pPOSRateRule.ProductTypeID.ToString() +
                                      " AND PosTabID = " + pSelectedPosTabID.ToString() + " AND Cancel_TransactionID IS NULL " +
                                      "AND DateEffective >= @StartDate " +
                                      "AND DateEffective <= @EndDate" +
                                      " AND ReturnedType =0)"+
                                      " FROM SdTransactions (NOLOCK) " +
                                      "WHERE PosTabID = " + pSelectedPosTabID.ToString() +
                                      " AND Cancel_TransactionID IS NULL" +
                                      " AND CategoryID =" + pPOSRateRule.ProductTypeID.ToString() +
                                      " AND ProductID = " + pPOSRateRule.ProductID.ToString() +
                                      " AND DateEffective >= @StartDate" +
                                      " AND DateEffective <= @EndDate" +
                                      " AND ReturnedType =0" +
                                      " AND PosRateRuleApplied=" + DatabaseHandler.SQLBoolean(false);
                        // Kind 9 also filters on the rule's ProductID, so only that product's rows
                        // within the category count.
                        break;
                        #endregion Each items with Exceed
                }

                // lTime becomes the window start and lToday the window end, both on today's date.
                DateTime lTime = DateTime.Today.Date;
                DateTime lToday = DateTime.Today.Date;

                // The window is today's date at the From and To times. Without a window it runs
                // from midnight to 23:59:59. Example: "09:30" and "17:00" give today 09:30 to
                // today 17:00. If either end does not parse, both stay at midnight, and only rows
                // stamped exactly at midnight match.
                if (!string.IsNullOrEmpty(pPOSRateRule.ValueFrom) && !string.IsNullOrEmpty(pPOSRateRule.ValueTo))
                {
                    DateTime lTempStart = DateTime.Today.Date;
                    DateTime lTempEnd = DateTime.Today.Date;
                    if (DateTime.TryParse(pPOSRateRule.ValueFrom, out lTempStart) && DateTime.TryParse(pPOSRateRule.ValueTo, out lTempEnd))
                    {
                        // Only the hour and minute are taken, so any date or seconds in the stored
                        // text are dropped.
                        lTime = lTime.AddHours(lTempStart.Hour).AddMinutes(lTempStart.Minute);
                        lToday = lToday.AddHours(lTempEnd.Hour).AddMinutes(lTempEnd.Minute);
                    }
                }
                else
                {
                    // Example: with no window, the range runs from today 00:00:00 to today
                    // 23:59:59.
                    lToday = lToday.AddDays(1).AddSeconds(-1);
                }


                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSqlSelect);
                    // All three parameters are added for every kind, even though only the kind 3
                    // query uses @ChargeDate.
                    lDB.AddParameter("@StartDate", DbType.DateTime, Utils.SQLSetDateTimeParm(lTime), ParameterDirection.Input);
                    lDB.AddParameter("@EndDate", DbType.DateTime, Utils.SQLSetDateTimeParm(lToday), ParameterDirection.Input);
                    lDB.AddParameter("@ChargeDate", DbType.DateTime, Utils.SQLSetDateTimeParm(pChargeDate), ParameterDirection.Input);

                    using (DbDataReader lDbRdr = lDB.ExecuteReader())
                    {
                        // Each row is sorted into the lists or counts according to the same kind
                        // switch as the SELECT above.
                        while (lDbRdr.Read())
                        {
                            // A new details value is made for every row before its fields are set.
                            Structs.PosRulesTransDetails lPosRulesTransDetails = new Structs.PosRulesTransDetails();
                            switch (pPOSRateRule.POSRateRuleID)
                            {
                                case 2:
                                    #region Buy one Get one Free
                                    lTabDetails.CountFreeProducts = lDB.SQLGetId(lDbRdr, 0);
                                    // For kind 2 the last row read decides the values, because
                                    // every row carries the same aggregates.
                                    lTabDetails.Amount = lDB.SQLGetDecimal(lDbRdr, 1);
                                    lTabDetails.CountChargedProducts = lDB.SQLGetId(lDbRdr, 2);
                                    // SUM over no rows is NULL. Negative results are clamped to 0
                                    // so that the later divisions and comparisons start from zero.
                                    if (lTabDetails.CountChargedProducts < 0)
                                    {
                                        lTabDetails.CountChargedProducts = 0;
                                    }
                                    if (lTabDetails.CountFreeProducts < 0)
                                    {
                                        lTabDetails.CountFreeProducts = 0;
                                    }
                                    #endregion Buy one Get one Free
                                    break;
                                case 3:
                                    #region Full amount exceeds
                                    // Column 2 holds the discount's own TransactionID only on
                                    // discount rows. Such a row is added as a discount and then
                                    // overwritten and added again as a charged product.
                                    lPosRulesTransDetails.TransactionID = lDB.SQLGetId(lDbRdr, 2);
                                    if (lPosRulesTransDetails.TransactionID > 0)
                                    {
                                        lTabDetails.DiscountsApplied.Add(lPosRulesTransDetails);
                                    }
                                    // TransactionID is overwritten with the row's own ID before
                                    // the entry is added as a charged product.
                                    lPosRulesTransDetails.TransactionID = lDB.SQLGetId(lDbRdr, 0);
                                    lPosRulesTransDetails.ProductID = lDB.SQLGetId(lDbRdr, 1);
                                    lTabDetails.ChargedProducts.Add(lPosRulesTransDetails);
                                    // The tab amount is the same on every row, so the last row's
                                    // value stands.
                                    lTabDetails.Amount = lDB.SQLGetDecimal(lDbRdr, 3);
                                    #endregion Full amount exceeds
                                    break;
                                case 4:
                                    // Rows whose column 0 is NULL add nothing. Only free
                                    // zero-amount product rows become discounts.
                                    lPosRulesTransDetails.TransactionID = lDB.SQLGetId(lDbRdr, 0);
                                    if (lPosRulesTransDetails.TransactionID > 0)
                                    {
                                        lTabDetails.DiscountsApplied.Add(lPosRulesTransDetails);
                                    }
                                    lTabDetails.Amount = lDB.SQLGetDecimal(lDbRdr, 1);
                                    break;
                                case 5:
                                    #region Each items with Exceed
                                    lPosRulesTransDetails.TransactionID = lDB.SQLGetId(lDbRdr, 0);
                                    // A NULL quantity is read as 0, which makes the per-unit loops
                                    // in the callers skip that row.
                                    lPosRulesTransDetails.Quantity = lDbRdr.IsDBNull(1) ? (short)0 : Convert.ToInt16(lDbRdr[1]);
                                    // Column 3 is the modifier-adjusted amount, not the raw
                                    // Amount.
                                    lPosRulesTransDetails.Amount = lDB.SQLGetDecimal(lDbRdr, 3);
                                    lPosRulesTransDetails.ProductID = lDB.SQLGetId(lDbRdr, 4);
                                    // A row carrying an ExpenseTypeID is a discount. All others
                                    // are charged products.
                                    if (lDB.SQLGetId(lDbRdr, 2) > 0)
                                    {
                                        lTabDetails.DiscountsApplied.Add(lPosRulesTransDetails);
                                    }
                                    else
                                    {
                                        lTabDetails.ChargedProducts.Add(lPosRulesTransDetails);
                                    }
                                    #endregion Each items with Exceed
                                    break;
                                case 6:
                                    #region Buy and get one for free
                                    lPosRulesTransDetails.TransactionID = lDB.SQLGetId(lDbRdr, 0);
                                    lPosRulesTransDetails.ProductID = lDB.SQLGetId(lDbRdr, 1);
                                    // The two counts are repeated on every row, so the last row
                                    // read sets them.
                                    lTabDetails.CountDiscounts = lDB.SQLGetId(lDbRdr, 2);
                                    lTabDetails.CountChargedProducts = lDB.SQLGetId(lDbRdr, 3);
                                    // Every row is a charged product, because the kind 6 query
                                    // returns no discount rows.
                                    lTabDetails.ChargedProducts.Add(lPosRulesTransDetails);
                                    if (lTabDetails.CountChargedProducts < 0)
                                    {
                                        lTabDetails.CountChargedProducts = 0;
                                    }
                                    if (lTabDetails.CountDiscounts < 0)
                                    {
                                        lTabDetails.CountDiscounts = 0;
                                    }
                                    #endregion Buy and get one for free
                                    break;
                                case 7:
                                    #region Full amount category with exceed
                                    lPosRulesTransDetails.TransactionID = lDB.SQLGetId(lDbRdr, 0);
                                    lPosRulesTransDetails.Quantity = lDbRdr.IsDBNull(1) ? (short)0 : Convert.ToInt16(lDbRdr[1]);
                                    // Column 2 decides between discount and product, and discounts
                                    // carry ExpenseTypeID 5.
                                    int lExpenceTypeID = lDB.SQLGetId(lDbRdr, 2);
                                    lPosRulesTransDetails.Amount = lDB.SQLGetDecimal(lDbRdr, 3);
                                    lPosRulesTransDetails.ProductID = lDB.SQLGetId(lDbRdr, 4);
                                    if (lExpenceTypeID > 0)
                                    {
                                        lTabDetails.DiscountsApplied.Add(lPosRulesTransDetails);
                                    }
                                    else
                                    {
                                        lTabDetails.ChargedProducts.Add(lPosRulesTransDetails);
                                    }
                                    #endregion Full amount category with exceed
                                    break;
                                case 8:
                                    #region All items with Exceed but each item should not have discounts
                                    lPosRulesTransDetails.TransactionID = lDB.SQLGetId(lDbRdr, 0);
                                    lPosRulesTransDetails.Quantity = lDbRdr.IsDBNull(1) ? (short)0 : Convert.ToInt16(lDbRdr[1]);
                                    lPosRulesTransDetails.Amount = lDB.SQLGetDecimal(lDbRdr, 2);
                                    lPosRulesTransDetails.ProductID = lDB.SQLGetId(lDbRdr,4);
                                    // The discount count is repeated on every row, so the last row
                                    // read sets it.
                                    lTabDetails.CountDiscounts =lDB.SQLGetId(lDbRdr, 3);
                                    lTabDetails.ChargedProducts.Add(lPosRulesTransDetails);
                                    #endregion All items with Exceed but each item should not have discounts
                                    break;
                                case 9:
                                    #region Each items with Exceed but each item should not have discounts
                                    lPosRulesTransDetails.TransactionID = lDB.SQLGetId(lDbRdr, 0);
                                    lPosRulesTransDetails.Quantity = lDbRdr.IsDBNull(1) ? (short)0 : Convert.ToInt16(lDbRdr[1]);
                                    lPosRulesTransDetails.Amount = lDB.SQLGetDecimal(lDbRdr, 2);
                                    // The product comes from the rule, because the SELECT for kind
                                    // 9 filters to that product and returns no ProductID column.
                                    lPosRulesTransDetails.ProductID = pPOSRateRule.ProductID;
                                    // CountDiscounts comes from column 3, which counts live kind 9
                                    // discounts in the window, returned or not.
                                    lTabDetails.CountDiscounts = lDB.SQLGetId(lDbRdr, 3);
                                    lTabDetails.ChargedProducts.Add(lPosRulesTransDetails);
                                    #endregion Each items with Exceed but each item should not have discounts
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            // On failure, the rows and counts read before the error are returned.
            return lTabDetails;
        }
    }
}
