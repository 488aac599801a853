/*
 * Keeps one rate-name record in memory and writes it to the SdlRateNames table. Save chooses
 * between insert and update by whether RateNameID is positive. It joins the product and
 * product-type ID lists into comma-separated text, builds one SQL statement and runs it. After
 * that it does three follow-up steps: a newly added package gets a tree node, an inactive rate is
 * removed from every account, and SdhRateNames is reloaded. A new record takes its ID from a
 * sequence and is forced active before the insert.
 */
using System;
using System.Collections.Generic;
using DatabaseHandlers;
using System.Data.OleDb;

namespace BelraBex
{
    #region SdhRateName
    public class SdhRateName
    {
        /// <summary>
        /// A value of zero or below marks a record that has not been inserted yet; Save replaces it
        /// with the next sequence value.
        /// </summary>
        private int mRateNameID;
        private int mVenueID;
        private bool mIsActive;
        private bool mIsPackage;
        private bool mIsInternet;
        private bool mHasChanged;
        private bool mIsMonthRate;
        private DateTime mLastDate;
        private String mName;
        private String mDescription;
        private Guid mWebGUID;
        private bool mConfOnlyRate;
        private String mPackageDetails;
        private int mLinkedRateID;
        private int mLinkedWithRuleID;
        private bool mIsChargeMonthlyRate;

        public int LinkedRateID
        {
            get { return mLinkedRateID; }
            set { mLinkedRateID = value; }
        }
        public int LinkedWithRuleID
        {
            get { return mLinkedWithRuleID; }
            set { mLinkedWithRuleID = value;  }
        }
        /// <summary>
        /// The constructor creates both ID lists; Save enumerates them, so setting either list to
        /// null makes Save throw a NullReferenceException.
        /// </summary>
        public List<int> ProductIDs { get; set; }
        public List<int> ProductTypeIDs { get; set; }
        public bool ConfOnlyRate
        {
            get { return mConfOnlyRate; }
            set { mConfOnlyRate = value; }
        }
        public int RateNameID
        {
            get { return mRateNameID; }
            set { mRateNameID = value; }
        }

        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }

        public bool IsPackage
        {
            get { return mIsPackage; }
            set { mIsPackage = value; }
        }

        public bool IsInternet
        {
            get { return mIsInternet; }
            set { mIsInternet = value; }
        }

        public bool HasChanged
        {
            get { return mHasChanged; }
            set { mHasChanged = value; }
        }

        public bool IsMonthRate
        {
            get { return mIsMonthRate; }
            set { mIsMonthRate = value; }
        }

        public DateTime LastDate
        {
            get { return mLastDate; }
            set { mLastDate = value; }
        }

        public String Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public String Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public Guid WebGUID
        {
            get { return mWebGUID; }
            set { mWebGUID = value; }
        }

        public String PackageDetails
        {
            get { return mPackageDetails; }
            set { mPackageDetails = value; }
        }
        /// <summary>
        /// This auto-property has no backing field, so Save reads the property itself rather than
        /// an m-prefixed field.
        /// </summary>
        public bool IsPackageInclusive { get; set; }
        public bool IsChargeMonthlyRate
        {
            get { return mIsChargeMonthlyRate; }
            set { mIsChargeMonthlyRate = value; }
        }

        public SdhRateName()
        {
            ProductIDs = new List<int>();
            ProductTypeIDs = new List<int>();
        }

        public bool Save()
        {
            bool wAdded = false;
            bool wCompleted = false;
            String wStr;
            String wProductIDs = "";
            String wProductTypeIDs = "";

            // Each ID is added with a leading comma, so the list [4,7,9] gives ",4,7,9".
            foreach (int wProd in ProductIDs)
            {
                wProductIDs = wProductIDs + "," + wProd.ToString();
            }

            foreach (int wProd in ProductTypeIDs)
            {
                wProductTypeIDs = wProductTypeIDs + "," + wProd.ToString();
            }

            // An empty list leaves an empty string, and Substring(1) is skipped; ",4,7,9" becomes
            // "4,7,9".
            if (!String.IsNullOrEmpty(wProductIDs))
            {
                wProductIDs = wProductIDs.Substring(1);
            }

            if (!String.IsNullOrEmpty(wProductTypeIDs))
            {
                wProductTypeIDs = wProductTypeIDs.Substring(1);
            }

            if (mRateNameID <= 0)
            {
                wAdded = true;
                // Inserts are always written as active, whatever the caller set, so the later
                // IsActive check never removes a rate that was just added.
                mIsActive = true;
                

                // The ID is assigned before the statement is built, so the VALUES list, the tree
                // node and the error message all use it. If the insert then fails, the object
                // keeps this ID and the next Save takes the update path.
                mRateNameID = SdlSequence.GetNextValue("SdlRateNames");
                // The column order here must match the order of the values appended below, and
                // every column must also appear in the UPDATE branch.
                wStr = "INSERT INTO SdlRateNames (RateNameID,VenueID,IsActive,Name,Description,IsPackage,IsInternet,HasChanged,WebGUIDno,IsMonthRate,ConfOnlyRate,ProductIDs,ProductTypeIDs,PackageDetails,LinkedRateID,LinkedWithRuleID,IsPackageInclusive,IsChargeMonthlyRate";
                wStr = wStr + ") VALUES (";
                wStr = wStr + mRateNameID.ToString();
                wStr = wStr + "," + mVenueID.ToString();
                wStr = wStr + "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsActive);
                wStr = wStr + "," + SBase.Utils.SQLString(mName, false);
                wStr = wStr + "," + SBase.Utils.SQLString(mDescription, true);
                wStr = wStr + "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsPackage);
                wStr = wStr + "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsInternet);
                wStr = wStr + "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mHasChanged);
                // The GUID is quoted by hand: the opening quote is on this line and the closing
                // quote begins the next line's concatenation.
                wStr = wStr + "," + "'" + mWebGUID.ToString();
                wStr = wStr + "'" + "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsMonthRate);
                wStr = wStr + "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mConfOnlyRate);
                wStr = wStr + "," + SBase.Utils.SQLString(wProductIDs, true);
                wStr = wStr + "," + SBase.Utils.SQLString(wProductTypeIDs, true);
                wStr = wStr + "," + SBase.Utils.SQLString(mPackageDetails, true);
                wStr = wStr + "," + SBase.Utils.SQLSetIdStr(mLinkedRateID);
                wStr = wStr + "," + SBase.Utils.SQLSetIdStr(mLinkedWithRuleID);
                wStr = wStr + "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(IsPackageInclusive);
                wStr = wStr + "," + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsChargeMonthlyRate);
                wStr = wStr + ")";
            }
            else
            {                
                // Every column except RateNameID is rewritten from the object's current state, so
                // any field the caller has not loaded is written back with its default.
                wStr = "UPDATE SdlRateNames SET ";
                wStr = wStr + " VenueID=" + mVenueID.ToString();
                wStr = wStr + ",IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsActive);
                wStr = wStr + ",Name=" + SBase.Utils.SQLString(mName, false);
                wStr = wStr + ",Description=" + SBase.Utils.SQLString(mDescription, true);
                wStr = wStr + ",IsPackage=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsPackage);
                wStr = wStr + ",IsInternet=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsInternet);
                wStr = wStr + ",HasChanged=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mHasChanged);
                wStr = wStr + ",WebGUIDno='" + mWebGUID.ToString();
                wStr = wStr + "'" + ",IsMonthRate=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsMonthRate);
                wStr = wStr + ",ConfOnlyRate=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mConfOnlyRate);
                wStr = wStr + ",ProductIDs=" + SBase.Utils.SQLString(wProductIDs, true);
                wStr = wStr + ",ProductTypeIDs=" + SBase.Utils.SQLString(wProductTypeIDs, true);
                wStr = wStr + ",PackageDetails=" + SBase.Utils.SQLString(mPackageDetails, true);
                wStr = wStr + ",LinkedRateID=" + SBase.Utils.SQLSetIdStr(mLinkedRateID);
                wStr = wStr + ",LinkedWithRuleID=" + SBase.Utils.SQLSetIdStr(mLinkedWithRuleID);
                wStr = wStr + ",IsPackageInclusive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(IsPackageInclusive);
                wStr = wStr + ",IsChargeMonthlyRate=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsChargeMonthlyRate);
                // If no row has this ID, ExecuteNonQuery returns 0 and Save returns false without
                // throwing.
                wStr = wStr + " WHERE RateNameID=" + mRateNameID.ToString();
            }

            try
            {
                // The handler is disposed when the using block ends, before the follow-up steps
                // below run.
                using (DatabaseInterface.IDatabase wDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    wDB.CreateCommand(wStr, null);
                    // Save reports success only when at least one row was affected.
                    wCompleted = wDB.ExecuteNonQuery() > 0;
                }

                // Only a package that was inserted in this call gets a tree node, so saving an
                // existing package again does not add a second node.
                if (wAdded && mIsPackage)
                {
                    SdlTreeNode wTreeNode = new SdlTreeNode(mVenueID);
                    wTreeNode.appendNew(0, mVenueID, -1, -1, mRateNameID, mName, mDescription);
                }
                // In practice this runs only for updates, because inserts are forced active. It
                // runs on every save of an inactive rate, not only the save that deactivates it.
                if (!IsActive)
                {
                    SdhAccountRates.DeleteRateFromAllAccounts(RateNameID);                                        
                }
                // The reload runs after every statement that does not throw, including one that
                // affected no rows.
                SdhRateNames.Reload();

            }
            catch (Exception ex)
            {
                // Any failure, whether in the statement or in a follow-up step, is wrapped with
                // the ID. There is no space before the number, so the message reads "Error saving
                // RateNameID42".
                throw new Exception("Error saving RateNameID" + mRateNameID.ToString(), ex);
            }
            // If the statement succeeded but a later step threw, the exception propagates and this
            // value is never returned.
            return wCompleted;
        }

    }

    #endregion


}
