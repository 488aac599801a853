/*
 * Represents a modifier rule applied to a product, joining the link table SxModifierRules (LinkID,
 * product, time window, weekdays, replacement values) with the rule definition in
 * SdlModifierRules, which supplies the description template. The instance itself serves as the row
 * buffer: each private load writes one row into this object's fields and adds a MemberwiseClone to
 * the result, so the static entry points create a throwaway instance first. Loading also expands
 * the description template with the row's values and the venue currency symbol. Save inserts or
 * updates the link row and logs the activity. CheckRuleExists builds a WHERE clause that finds an
 * active duplicate overlapping in time and weekdays.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex
{
    public class SdlModifierRules
    {
        private int mModifierRuleID;
        public int ModifierRuleID
        {
            get { return mModifierRuleID; }
            set { mModifierRuleID = value; }
        }

        /// <summary>
        /// Holds SxModifierRules.LinkID, the key of the link row, while ModifierRuleID identifies
        /// the rule definition that row points to.
        /// </summary>
        private int mActiveRuleID;
        public int ActiveRuleID
        {
            get { return mActiveRuleID; }
            set { mActiveRuleID = value; }
        }

        private int mProductID;
        public int ProductID
        {
            get { return mProductID; }
            set { mProductID = value; }
        }

        private string mValueFrom;
        public string ValueFrom
        {
            get { return mValueFrom; }
            set { mValueFrom = value; }
        }

        private string mValueTo;
        public string ValueTo
        {
            get { return mValueTo; }
            set { mValueTo = value; }
        }

        private string mReplaceValueX;
        public string ReplaceValueX
        {
            get { return mReplaceValueX; }
            set { mReplaceValueX = value; }
        }

        private string mReplaceValueY;
        public string ReplaceValueY
        {
            get { return mReplaceValueY; }
            set { mReplaceValueY = value; }
        }

        /// <summary>
        /// Comma-separated single-character flags, one per day, where "1" marks an included day;
        /// CheckRuleExists relies on flag i sitting at character i*2+1.
        /// </summary>
        private string mWeekDays;
        public string WeekDays
        {
            get { return mWeekDays; }
            set { mWeekDays = value; }
        }

        private bool mIsActive;
        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }

        private string mDescription;
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public SdlModifierRules()
        {
            initialise();
        }

        /// <summary>
        /// Defaults use -1 for unset IDs and empty strings for every text field, and the rule
        /// starts active.
        /// </summary>
        private void initialise()
        {
            ModifierRuleID = -1;
            ProductID = -1;
            ActiveRuleID = -1;
            ValueFrom = "";
            ValueTo = "";
            ReplaceValueX = "";
            ReplaceValueY = "";
            WeekDays = "";
            Description = "";
            IsActive = true;
        }

        /// <summary>
        /// Returns the rule for one LinkID, or a default object when the ID is 0 or below or no row
        /// matches.
        /// </summary>
        public static SdlModifierRules Load(int pActiveRuleID)
        {
            var modifierRule = new SdlModifierRules();
            return modifierRule.load(pActiveRuleID);
        }

        private SdlModifierRules load(int pActiveRuleID)
        {
            if (pActiveRuleID > 0)
            {
                // The list returned by load(string) is discarded; the call is made because it
                // leaves this object holding the last matched row.
                load(" WHERE SxModifierRules.LinkID =" + pActiveRuleID);
            }
            else
            {
                initialise();
            }
            return this;
        }

        public static List<SdlModifierRules> LoadAll(int pProductID, bool pInclInActive)
        {
            SdlModifierRules modifierRule = new SdlModifierRules();
            return modifierRule.loadAll(pProductID, pInclInActive);
        }

        private List<SdlModifierRules> loadAll(int pProductID, bool pInclInActive)
        {
            if (pProductID > 0)
            {
                // Example: product 12 with pInclInActive false filters on ProductID 12 and active
                // rows; a product of 0 or below drops the product filter, and including inactive
                // rows then leaves no WHERE clause at all.
                return load(" WHERE SxModifierRules.ProductID =" + pProductID + (pInclInActive ? "" : " AND IsActive = " + DatabaseHandler.SQLBoolean(true)));
            }
            return load(pInclInActive ? "" : " WHERE IsActive = " + DatabaseHandler.SQLBoolean(true));
        }

        private List<SdlModifierRules> load(string pWhere)
        {
            List<SdlModifierRules> aList = new List<SdlModifierRules>();
            try
            {
                // The currency symbol comes from a scalar subquery over venues whose VenueID is
                // above 0, repeated on every row; it is used only to expand the description.
                string sql =
                "SELECT SxModifierRules.LinkID" +
                ",SxModifierRules.ModifierRuleID" +
                ",ProductID" +
                ",ValueFrom,ValueTo" +
                ",ReplaceValueX,ReplaceValueY" +
                ",WeekDays,IsActive" +
                ",SdlModifierRules.RuleDescription" +
                ",(SELECT CurrencySymbol FROM SdVenues (NOLOCK) WHERE VenueID > 0)" +
                " FROM SxModifierRules (NOLOCK)" +
                " INNER JOIN SdlModifierRules (NOLOCK)" +
                " ON SdlModifierRules.ModifierRuleID = SxModifierRules.ModifierRuleID " +
                pWhere;

                using (IDatabase dbSdlModifierRules = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    dbSdlModifierRules.CreateCommand(sql, null);
                    using (DbDataReader dbReader = dbSdlModifierRules.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            // Fields are written on this instance for each row and then cloned, so
                            // after the loop the instance keeps the last row's values.
                            ActiveRuleID = dbSdlModifierRules.SQLGetId(dbReader, 0);
                            mModifierRuleID = dbSdlModifierRules.SQLGetId(dbReader, 1);
                            mProductID = dbSdlModifierRules.SQLGetId(dbReader, 2);
                            mValueFrom = dbSdlModifierRules.SQLGetString(dbReader, 3);
                            mValueTo = dbSdlModifierRules.SQLGetString(dbReader, 4);
                            mReplaceValueX = dbSdlModifierRules.SQLGetString(dbReader, 5);
                            // ReplaceValueY is read as a decimal and formatted to two places, e.g.
                            // 5 becomes "5.00"; ToString uses the current culture, so the
                            // separator follows that culture.
                            mReplaceValueY = dbSdlModifierRules.SQLGetDecimal(dbReader, 6).ToString("0.00");
                            mWeekDays = dbSdlModifierRules.SQLGetString(dbReader, 7);
                            mIsActive = dbSdlModifierRules.SQLGetBoolean(dbReader, 8);
                            mDescription = dbSdlModifierRules.SQLGetString(dbReader, 9);
                            var venueCurrencySymbol = dbSdlModifierRules.SQLGetString(dbReader, 10);

                            // Template expansion: with Y 10, From "08:00" and To "10:00", "Add
                            // (y%) between (From) and (To)" becomes "Add 10.00% between 08:00 and
                            // 10:00".
                            if (!String.IsNullOrEmpty(mDescription))
                            {
                                mDescription = mDescription.Replace("(x)", mReplaceValueX);

                                if (!String.IsNullOrEmpty(venueCurrencySymbol))
                                {
                                    venueCurrencySymbol = venueCurrencySymbol.Trim();
                                }
                                // "(R y)" becomes the trimmed currency symbol, a space and Y; with
                                // no symbol the result starts with the space alone.
                                mDescription = mDescription.Replace("(R y)", venueCurrencySymbol + " " + mReplaceValueY);
                                mDescription = mDescription.Replace("(y%)", mReplaceValueY + "%");

                                if (!String.IsNullOrEmpty(mValueFrom) && !String.IsNullOrEmpty(mValueTo))
                                {
                                    mDescription = mDescription.Replace("(From)", mValueFrom);
                                    mDescription = mDescription.Replace("(To)", mValueTo);
                                }
                                else
                                {
                                    // Without both times only the exact phrase "between (From) and
                                    // (To)" is replaced, so a template worded differently keeps
                                    // its placeholders.
                                    mDescription = mDescription.Replace("between (From) and (To)", "entire day");
                                }
                            }
                            // The clone is shallow, but every field is a value type or a string,
                            // so the clones share no changeable state with this buffer.
                            aList.Add((SdlModifierRules)this.MemberwiseClone());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, Utils.LogType.Errors);
                throw new Exception("Could not load modifier rules", ex);
            }
            return aList;
        }

        public bool Save(int pActiveUser)
        {
            bool sqlSuccess = false;
            try
            {
                string sql = string.Empty;
                // Captured before the sequence call below changes mActiveRuleID, so the activity
                // log can tell an add from an edit.
                bool mNew = (mActiveRuleID <= 0);
                if (mActiveRuleID <= 0)
                {
                    mActiveRuleID = SdlSequence.GetNextValue("SxModifierRules");
                    // The time, replacement and weekday values are formatted into the SQL text by
                    // Utils.SQLString with a true flag, while the IDs and the active flag are
                    // passed as parameters.
                    sql = "INSERT INTO SxModifierRules ( LinkID" +
                                ",ModifierRuleID" +
                                ",ProductID" +
                                ",ValueFrom,ValueTo" +
                                ",ReplaceValueX,ReplaceValueY" +
                                ",WeekDays,IsActive) VALUES ( @LinkID,@ModifierRuleID ,@ProductID" +
                                "," + Utils.SQLString(mValueFrom, true) +
                                "," + Utils.SQLString(mValueTo, true) +
                                "," + Utils.SQLString(mReplaceValueX, true) +
                                "," + Utils.SQLString(mReplaceValueY, true) +
                                "," + Utils.SQLString(mWeekDays, true) +
                                ",@IsActive)";
                }
                else
                {
                    sql = "UPDATE SxModifierRules SET " +
                    "ModifierRuleID=@ModifierRuleID" +
                    ",ProductID=@ProductID" +
                    ",ValueFrom=" + Utils.SQLString(mValueFrom, true) +
                    ",ValueTo=" + Utils.SQLString(mValueTo, true) +
                    ",ReplaceValueX=" + Utils.SQLString(mReplaceValueX, true) +
                    ",ReplaceValueY=" + Utils.SQLString(mReplaceValueY, true) +
                    ",WeekDays=" + Utils.SQLString(mWeekDays, true) +
                    ",IsActive=@IsActive WHERE LinkID = @LinkID";
                }

                using (IDatabase dbSdlModifierRules = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    dbSdlModifierRules.CreateCommand(sql, null);

                    // All four parameters are added for both statements; the INSERT uses @LinkID
                    // as the new key and the UPDATE uses it in the WHERE clause.
                    dbSdlModifierRules.AddParameter("@IsActive", DbType.Boolean, mIsActive, ParameterDirection.Input);
                    dbSdlModifierRules.AddParameter("@ModifierRuleID", DbType.Int32, mModifierRuleID, ParameterDirection.Input);
                    dbSdlModifierRules.AddParameter("@ProductID", DbType.Int32, mProductID, ParameterDirection.Input);
                    dbSdlModifierRules.AddParameter("@LinkID", DbType.Int32, mActiveRuleID, ParameterDirection.Input);
                    sqlSuccess = dbSdlModifierRules.ExecuteNonQuery() > 0;
                }

                //Activity Log
                if (sqlSuccess)
                {
                    // An edit of an active rule is logged as re-instated and an edit of an
                    // inactive rule as removed. mDescription is whatever the object holds, which
                    // is the expanded text when it came from load.
                    if (mNew)
                    {
                        SdlActivityLog.AddActivity("User added modifier rule (" + mDescription + ")", Enums.ActivityCategory.Stock, -1, pActiveUser);
                    }
                    else
                    {
                        if (mIsActive)
                        {
                            SdlActivityLog.AddActivity("User re-instated modifier rule (" + mDescription + ")", Enums.ActivityCategory.Stock, -1, pActiveUser);
                        }
                        else
                        {
                            SdlActivityLog.AddActivity("User removed modifier rule (" + mDescription + ")", Enums.ActivityCategory.Stock, -1, pActiveUser);
                        }
                    }

                }//End Activity Log
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Errors);
                throw new Exception("Could not save modifier rule", ex);
            }
            return sqlSuccess;
        }

        /// <summary>
        /// Lists every rule definition with only ModifierRuleID and the raw, unexpanded description
        /// set; the other fields keep the constructor defaults.
        /// </summary>
        public static List<SdlModifierRules> Load()
        {
            SdlModifierRules modifierRule = new SdlModifierRules();
            return modifierRule.load();
        }

        private List<SdlModifierRules> load()
        {
            List<SdlModifierRules> aList = new List<SdlModifierRules>();
            try
            {
                string sql = @"SELECT ModifierRuleID,RuleDescription FROM SdlModifierRules (NOLOCK)";

                using (IDatabase dbSdlModifierRules = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    dbSdlModifierRules.CreateCommand(sql, null);
                    using (DbDataReader dbReader = dbSdlModifierRules.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            mModifierRuleID = dbSdlModifierRules.SQLGetId(dbReader, 0);
                            mDescription = dbSdlModifierRules.SQLGetString(dbReader, 1);

                            aList.Add((SdlModifierRules)this.MemberwiseClone());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, Utils.LogType.Errors);
                throw new Exception("Could not load modifier rules", ex);
            }
            return aList;
        }

        /// <summary>
        /// Sets Result true with a message when an active link to the same rule already overlaps
        /// this one in time and weekdays and, when a product is set, has the same product. An
        /// exception also sets Result true, with an empty message, so a failed check reads the same
        /// as a clash.
        /// </summary>
        public Structs.ResponseStruct CheckRuleExists()
        {
            bool result = false;
            var ret = new Structs.ResponseStruct { Result = result, MessageText = string.Empty };
            try
            {
                var whereClause = "WHERE ModifierRuleID=" + ModifierRuleID + " AND IsActive=" + DatabaseHandler.SQLBoolean(true);

                if (ActiveRuleID > 0)
                {
                    // A saved link excludes its own row, so checking an edited rule does not match
                    // itself.
                    whereClause += " AND LinkID <> " + ActiveRuleID;
                }

                // When both times are set, a stored row clashes if either of its times is NULL or
                // its window overlaps, meaning the stored start is before the new end and the
                // stored end is after the new start. Each time is appended to today's date before
                // conversion; e.g. stored 09:00 to 11:00 overlaps new 10:00 to 12:00. Without both
                // times no time condition is added, so any weekday match clashes.
                if (!string.IsNullOrEmpty(ValueFrom) && !string.IsNullOrEmpty(ValueTo))
                {
                    whereClause += " AND ((ValueFrom IS NULL) OR (ValueTo IS NULL) OR";
                    whereClause += " ((ValueFrom IS NOT NULL) AND (ValueTo IS NOT NULL)";
                    whereClause += string.Format(" AND (CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100) + ValueFrom, 100) < CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100)  + '{0}', 100)", Utils.SQLStringPar(ValueTo, false));
                    whereClause += string.Format(" AND CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100) + ValueTo, 100) > CONVERT(DATETIME, Convert(varchar(12), GETDATE(),100)  + '{0}', 100))))", Utils.SQLStringPar(ValueFrom, false));
                }

                bool firstDay = false;
                var weekWeekDays = WeekDays.Split(',');
                whereClause += " AND (";
                for (int i = 0; i < weekWeekDays.Length; i++)
                {
                    if (weekWeekDays[i] == "1")
                    {
                        if (firstDay) whereClause += " OR ";
                        // Selected days are joined with OR, so sharing any one day is enough; e.g.
                        // for "0,1,0" only the flag at i = 1 is set, giving
                        // SUBSTRING(WeekDays,3,1) = '1'.
                        whereClause += string.Format("(SUBSTRING(WeekDays,{0},1) = '1')", i * 2 + 1);
                        firstDay = true;
                    }
                }
                whereClause += ")";

                if (ProductID > 0)
                {
                    // Without a product no product filter is added, so rows for any product count
                    // towards a clash.
                    whereClause = whereClause + " AND ProductID =" + ProductID;
                }

                if (Utils.CountRows("SxModifierRules", whereClause) > 0)
                {
                    // The message names the period and, when a product is set, the product name
                    // looked up through SdhProducts.
                    string message = "Rule has already been applied for period " + ValueFrom + " to " + ValueTo;
                    if (ProductID > 0)
                    {
                        message += " for " + SdhProducts.GetProductName(ProductID);
                    }
                    ret.MessageText = message + ". The same rule cannot be applied twice with the same replacement values.";
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Errors);
                result = true;
            }

            ret.Result = result;
            return ret;
        }
    }
}
