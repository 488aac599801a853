/*
 * Keeps payment types in a cached list and stores them in the SdlPaymentTypes table. The three
 * lookups scan SdlCache.PaymentTypes for a matching ID. LoadAll rebuilds the whole list from the
 * database and can also count each type's transactions that fall in a period not yet exported to
 * accounting. SdlPaymentType.Save inserts or updates one row and then replaces
 * SdlCache.PaymentTypes with a fresh LoadAll result, so the lookups see the change at once.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    #region SdlPaymentTypes

    public class SdlPaymentTypes
    {
        public SdlPaymentTypes()
        {
        }

        /// <summary>
        /// Does no work and always returns true; in this code the cache is refreshed by Save
        /// assigning LoadAll's result.
        /// </summary>
        public static bool Reload()
        {
            return true;
        }

        /// <summary>
        /// Linear scan of the cache where the first entry with the ID wins. An unset cache, or an
        /// ID of zero or below (new objects carry -1), returns null without scanning.
        /// </summary>
        public static SdlPaymentType GetPaymentType(int pPayTypeID)
        {
            if ((SdlCache.PaymentTypes != null) && (pPayTypeID > 0))
            {
                foreach (SdlPaymentType paymentType in SdlCache.PaymentTypes)
                {
                    if (pPayTypeID == paymentType.PaymentTypeID)
                        return paymentType;
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan as GetPaymentType but yields the Name, with an empty string for an unset
        /// cache, a non-positive ID or no match.
        /// </summary>
        public static string GetPaymentTypeName(int pPayTypeID)
        {
            if ((SdlCache.PaymentTypes != null) && (pPayTypeID > 0))
            {
                foreach (SdlPaymentType paymentType in SdlCache.PaymentTypes)
                {
                    if (pPayTypeID == paymentType.PaymentTypeID)
                        return paymentType.Name;
                }
            }
            return "";
        }

        /// <summary>
        /// Same scan as GetPaymentType but yields the Description, with an empty string for an
        /// unset cache, a non-positive ID or no match.
        /// </summary>
        public static string GetPaymentTypeDescription(int pPayTypeID)
        {
            if ((SdlCache.PaymentTypes != null) && (pPayTypeID > 0))
            {
                foreach (SdlPaymentType paymentType in SdlCache.PaymentTypes)
                {
                    if (pPayTypeID == paymentType.PaymentTypeID)
                        return paymentType.Description;
                }
            }
            return "";
        }

        //Display the current payment type in sales view even those the types are not activated
        public static List<SdlPaymentType> LoadAll(Boolean pCheckTransExist = false)
        {
            List<SdlPaymentType> paymentTypes = new List<SdlPaymentType>();
            string cmdText;
            try
            {
                // True when the active venue uses one of the three listed accounting systems. In
                // that case the three predicates below only require the transaction to carry the
                // period ID. Otherwise they also require the ID to be later than the last exported
                // batch. For example, if the newest exported SalesReconID is 7, the recon check
                // admits IDs of 8 and up. If none is exported, the subquery gives NULL, NULL + 1
                // stays NULL, and ISNULL turns it into -2, so any non-null ID passes. Each
                // predicate also demands that no batch of the other two kinds has been exported.
                Boolean lAccountingExported = ((SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.AX2009) ||
                                               (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.MicrosDGFile) ||
                                               (SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Pastel));
                //Added 09-Jul-2014: accounting interfaces
                String lAccountCheckIfSalesRecon = "(SdTransactions.SalesReconID IS NOT NULL" + (lAccountingExported ? "" : " AND SdTransactions.SalesReconID >= ISNULL((SELECT TOP 1 D.SalesReconID FROM SdSalesRecon D WITH (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY D.SalesReconID DESC) + 1,-2)") + " AND ((SELECT COUNT(M.MonthEndID) FROM SdlMonthEnds M WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0) AND ((SELECT COUNT(A.AccountingExportID) FROM SdlAccountingExports A WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0))";
                // Month-end counterpart of the recon check: MonthEndID must exceed the newest
                // exported MonthEndID, or 0 when none is exported, and no recon or accounting
                // export may be exported.
                String lAccountCheckIfMonthEnd = "(SdTransactions.MonthEndID IS NOT NULL" + (lAccountingExported ? "" : " AND SdTransactions.MonthEndID > ISNULL((SELECT TOP 1 M.MonthEndID FROM SdlMonthEnds M WITH (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY M.MonthEndID DESC),0)") + " AND ((SELECT COUNT(D.SalesReconID) FROM SdSalesRecon D WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0) AND ((SELECT COUNT(A.AccountingExportID) FROM SdlAccountingExports A WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0))";
                // Accounting-export counterpart: Pastel_ExportID is compared with the newest
                // exported AccountingExportID, and no recon or month-end may be exported.
                String lAccountCheckIfExportedAccount = "(SdTransactions.Pastel_ExportID IS NOT NULL" + (lAccountingExported ? "" : " AND SdTransactions.Pastel_ExportID > ISNULL((SELECT TOP 1 A.AccountingExportID FROM SdlAccountingExports A WITH (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY A.AccountingExportID DESC),0)") + " AND ((SELECT COUNT(D.SalesReconID) FROM SdSalesRecon D WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0) AND ((SELECT COUNT(M.MonthEndID) FROM SdlMonthEnds M WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0))";

                // Column 5 is either the correlated count of matching transactions for each type
                // or the constant 0. Rows are ordered by ID and then by name.
                using (DatabaseInterface.IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    //Display the current payment type in sales view even those the types are not activated
                    cmdText = " SELECT " +
                              " SdlPaymentTypes.PaymentTypeID," +
                              " SdlPaymentTypes.Name," +
                              " SdlPaymentTypes.Description," +
                              " SdlPaymentTypes.IsActive," +
                              " SdlPaymentTypes.DispSelection" + ((pCheckTransExist) ? 
                                                                  ", (SELECT COUNT(SdTransactions.TransactionID) FROM SdTransactions WITH (NOLOCK) WHERE (" + lAccountCheckIfExportedAccount + " OR " + lAccountCheckIfSalesRecon + " OR " + lAccountCheckIfMonthEnd + ") AND SdTransactions.PaymentTypeID=SdlPaymentTypes.PaymentTypeID) AS TransExist" : 
                                                                  ", (SELECT 0)") + //Added 09-Jul-2014: accounting interfaces
                              " ,SdlPaymentTypes.PosSelectable" + //Added 20/09/2015
                              " FROM SdlPaymentTypes " +
                              " ORDER BY PaymentTypeID,Name";

                    // No parameters are added because the query text is complete.
                    dbInterface.CreateCommand(cmdText, null);
                    // The per-type counts can scan the whole transaction table. ADO.NET's
                    // CommandTimeout reads 0 as waiting without limit.
                    dbInterface.SetCommandTimeout(0); //Added 09-Jul-2014: accounting interfaces
                    using (DbDataReader reader = dbInterface.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            SdlPaymentType paymentType = new SdlPaymentType();
                            // Columns are read by position, so they must stay in SELECT order.
                            // Column 5 turns into TransExist only when greater than zero, so every
                            // type gets TransExist false when pCheckTransExist is false.
                            paymentType.PaymentTypeID = dbInterface.SQLGetId(reader, 0);
                            paymentType.Name = reader.GetString(1).Trim();
                            // A NULL description becomes an empty string, which matches the
                            // object's default.
                            paymentType.Description = reader.IsDBNull(2) ? "" : reader.GetString(2).Trim();
                            paymentType.IsActive = reader.GetBoolean(3);
                            paymentType.DispSelection = reader.GetBoolean(4);
                            //Display the current payment type in sales view even those the types are not activated
                            paymentType.TransExist = (dbInterface.SQLGetId(reader, 5) > 0);
                            paymentType.PosSelectable = reader.GetBoolean(6);
                            paymentTypes.Add(paymentType);
                        }
                    } //using
                } //using
            }
            catch (Exception ex)
            {
                // The error is logged here, then rethrown wrapped so callers get a fixed message
                // with the original as inner exception.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                throw (new Exception("Could not load all the Payment Types", ex));
            }
            return paymentTypes;
        }
    }

    /// <summary>
    /// One payment-type row. A PaymentTypeID of zero or below marks an object not yet stored, and
    /// Save uses this to choose INSERT over UPDATE.
    /// </summary>
    public class SdlPaymentType
    {
        #region Object Properties
        private int mPaymentTypeID = -1;
        private string mName = "";
        private string mDescription = "";
        private bool mIsActive = true;
        private bool mDispSelection = true; //Display the current payment type in sales view even those the types are not activated
        private bool mPosSelectable = false; //Added 20/09/2015 which Payment Types are Selectable at POS during Tender process
        /// <summary>
        /// Defaults to true and the constructor leaves it alone, so only LoadAll sets a computed
        /// value; Save never writes it to the table.
        /// </summary>
        private bool mTransExist = true;

        public int PaymentTypeID
        {
            get { return this.mPaymentTypeID; }
            set { this.mPaymentTypeID = value; }
        }

        public string Name
        {
            get { return this.mName; }
            set { this.mName = value; }
        }

        public string Description
        {
            get { return this.mDescription; }
            set { this.mDescription = value; }
        }

        public bool IsActive
        {
            get { return this.mIsActive; }
            set { this.mIsActive = value; }
        }

        public bool TransExist
        {
            get { return this.mTransExist; }
            set { this.mTransExist = value; }
        }

        //Display the current payment type in sales view even those the types are not activated
        public bool DispSelection
        {
            get { return this.mDispSelection; }
            set { this.mDispSelection = value; }
        }

        //Defines which Payment Types are Selectable at POS during Tender process
        public bool PosSelectable
        {
            get { return this.mPosSelectable; }
            set { this.mPosSelectable = value; }
        }
        #endregion Object Properties

        /// <summary>
        /// Repeats the field initializers; mTransExist is not reset here.
        /// </summary>
        public SdlPaymentType()
        {
            this.mPaymentTypeID = -1;
            this.mName = "";
            this.mDescription = "";
            this.mIsActive = true;
            this.mDispSelection = true; //Display the current payment type in sales view even those the types are not activated
            this.mPosSelectable = false;
        }

        /// <summary>
        /// Returns true only when exactly one row is affected. Any database failure, including the
        /// cache reload, is rethrown wrapped with the ID in the message.
        /// </summary>
        public bool Save()
        {
            Boolean lRetVal = false;
            string sqlStmt;
            string lName;
            // A null, empty or whitespace-only description is stored as NULL; anything else is
            // stored trimmed.
            object lDescription = (mDescription == null || mDescription.Trim().Length == 0) ? (object)DBNull.Value : mDescription.Trim();

            // The new ID is written to the object before the INSERT runs. If the insert then
            // fails, the object keeps that ID and its next Save issues an UPDATE.
            if (mPaymentTypeID <= 0)
            {
                mPaymentTypeID = SdlSequence.GetNextValue("SdlPaymentTypes");
                // Inserts store the trimmed name, while updates store it as is, with null mapped
                // to an empty string.
                lName = mName.Trim();

                // The ID and the three flags are written into the SQL text through SQLBoolean,
                // while name and description go in as parameters.
                sqlStmt = "INSERT INTO SdlPaymentTypes " +
                          "(PaymentTypeID,Name,Description,IsActive,DispSelection,PosSelectable) " + //Display the current payment type in sales view even those the types are not activated
                          "VALUES (" + mPaymentTypeID.ToString() + "," +
                          "@Name," +
                          "@Description," +
                          DatabaseHandler.SQLBoolean(mIsActive) + "," +
                          DatabaseHandler.SQLBoolean(mDispSelection) + "," + //Display the current payment type in sales view even those the types are not activated
                          DatabaseHandler.SQLBoolean(mPosSelectable) + //Added 20/09/2015
                          ")";
            }
            else
            {
                lName = mName ?? "";

                sqlStmt = "UPDATE SdlPaymentTypes SET " +
                          "Name=@Name," +
                          "Description=@Description," +
                          "IsActive=" + DatabaseHandler.SQLBoolean(mIsActive) + "," +
                          "DispSelection=" + DatabaseHandler.SQLBoolean(mDispSelection) + "," + //Display the current payment type in sales view even those the types are not activated
                          "PosSelectable=" + DatabaseHandler.SQLBoolean(mPosSelectable) + //Added 20/09/2015
                          " WHERE PaymentTypeID=" + mPaymentTypeID.ToString();
            }
            try
            {
                using (DatabaseInterface.IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    dbInterface.CreateCommand(sqlStmt, null);
                    dbInterface.AddParameter("@Name", DbType.String, lName, ParameterDirection.Input);
                    dbInterface.AddParameter("@Description", DbType.String, lDescription, ParameterDirection.Input);
                    lRetVal = (dbInterface.ExecuteNonQuery() == 1);
                }

                // Reloads with pCheckTransExist false, so every cached entry has TransExist false
                // afterwards. If the write succeeded but the reload throws, Save still throws.
                SdlCache.PaymentTypes = SdlPaymentTypes.LoadAll();
            }
            catch (Exception ex)
            {
                // Not logged here, unlike LoadAll, which logs its own failure before this catch
                // wraps it again.
                throw new Exception("Could not save PaymentTypeID=" + mPaymentTypeID.ToString(), ex);
            }
            return lRetVal;
        }
    }    

    #endregion SdlPaymentTypes
}
