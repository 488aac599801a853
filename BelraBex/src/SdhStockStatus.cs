/*
 * Records stock warnings and checks whether unprocessed stock transactions are waiting. Save takes
 * a fresh ID from the sequence and inserts one warning row. ProcessStockMessage runs three
 * counting queries in a fixed order, each built on the shared WHERE clause from getUnProcessedSQL.
 * It stops at the first query that finds rows and reports a message and the tab to open.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System;
using System.Data.Common;

namespace BelraBex
{
    public class SdhStockStatus
    {
        #region Properties

        public int StockWarningID { get; set; }
        public int ProductID { get; set; }
        public int ProductTypeID { get; set; }
        public string WarningMessage { get; set; }

        #endregion

        #region Save Changes

        /// <summary>
        /// Each call fetches a new StockWarningID and overwrites the property, so saving the same
        /// object twice inserts two rows. Returns true when a row was inserted. Any failure is
        /// wrapped in a new exception and rethrown, not logged.
        /// </summary>
        public bool Save()
        {
            bool retVal = false;

            try
            {
                using (IDatabase DBase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DBase.CreateCommand("INSERT INTO SdlStockWarnings (StockWarningID,ProductID,ProductTypeID,WarningMessage) " +
                        "VALUES (@StockWarningID,@ProductID,@ProductTypeID,@WarningMessage)", null);

                    StockWarningID = SdlSequence.GetNextValue("SdlStockWarnings");

                    DBase.AddParameter("@StockWarningID", System.Data.DbType.Int32, SBase.Utils.SQLSetIdParm(StockWarningID), System.Data.ParameterDirection.Input);
                    DBase.AddParameter("@ProductID", System.Data.DbType.Int32, SBase.Utils.SQLSetIdParm(ProductID), System.Data.ParameterDirection.Input);
                    DBase.AddParameter("@ProductTypeID", System.Data.DbType.Int32, SBase.Utils.SQLSetIdParm(ProductTypeID), System.Data.ParameterDirection.Input);

                    DBase.AddParameter("@WarningMessage", System.Data.DbType.String, SBase.Utils.SQLStringPar(WarningMessage, false), System.Data.ParameterDirection.Input);

                    retVal = DBase.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save StockWarnings", ex);
            }

            return retVal;

        }
        #endregion

        #region Check Stock

        /// <summary>
        /// Builds the shared WHERE clause: positive product ID and quantity, StockUpdated equal to
        /// pStockUpdated, a product that is a stock item, recipe or small product, and not excluded
        /// from stock. With pStorageArea, rows must have a storage area and be dated after the
        /// latest stock take of that product, or of the product whose small unit it is, in the same
        /// area. Without it, only rows with no storage area remain.
        /// </summary>
        private static string getUnProcessedSQL(bool pStockUpdated, bool pStorageArea)
        {

            var SQL = " WHERE (SdTransactions.ProductID > 0) AND (SdTransactions.Quantity > 0) AND " +
                "(SdTransactions.StockUpdated=" + DatabaseHandler.SQLBoolean(pStockUpdated) + ") AND " +
                "(SdTransactions.ProductID IN " +
                "(SELECT SdlProducts.ProductID FROM SdlProducts " +
                "WHERE SdlProducts.StockItem=" + DatabaseHandler.SQLBoolean(true) + " " +
                "OR SdlProducts.IsRecipe=" + DatabaseHandler.SQLBoolean(true) + " " +
                "OR SdlProducts.IsSmallProduct=" + DatabaseHandler.SQLBoolean(true) + ")) AND " +
                "(SdTransactions.StockExcluded=" + DatabaseHandler.SQLBoolean(false) + ")";

            if (pStorageArea)
            {
                // When there is no matching stock take, ISNULL substitutes a fixed early date, so
                // the area's transactions dated after it count.
                SQL += " AND (SdTransactions.DateEffective>(SELECT ISNULL(MAX(SdlStockTake.StockTakeDateTime),'2000/01/01') " +
                "FROM SdlStockTake WHERE ((SdlStockTake.ProductID=SdTransactions.ProductID) OR (SdlStockTake.ProductID=(SELECT ISNULL(ProductID,-1) FROM SdlProducts (NOLOCK) WHERE SmallUnitProductID=SdTransactions.ProductID))) AND " +
                "SdlStockTake.StorageAreaID=SdTransactions.StorageAreaID))";

                SQL += " AND (SdTransactions.StorageAreaID IS NOT NULL)";
            }
            else
            {
                SQL += " AND (SdTransactions.StorageAreaID IS NULL)";
            }

            return SQL;
        }
        /// <summary>
        /// Returns the first non-empty message, with pSelectTab set to 1, 2 or 3 for the check that
        /// matched. If none match, it returns an empty string with pSelectTab -1. Only
        /// ApplicationException is wrapped; other exceptions pass through unchanged.
        /// </summary>
        public static string ProcessStockMessage(out int pSelectTab)
        {

            var message = "";
            pSelectTab = -1;

            try
            {
                string SQL = getUnProcessedSQL(false, true) + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.DateEffective<=GETDATE()";

                message = SBase.Utils.CountRows("SdTransactions", SQL) > 0 ? "There is stock that needs to be processed!\nProceed to the processing screen?" : "";

                if (!string.IsNullOrEmpty(message))
                {
                    pSelectTab = 1;
                    return message;
                }

                // The second check finds rows already applied to stock that a higher-numbered
                // transaction later cancelled, with an effective date no later than the change
                // date.
                SQL = getUnProcessedSQL(true, true) + " AND (Cancel_TransactionID IS NOT NULL) AND (TransactionID < Cancel_TransactionID) AND (DateEffective<=DateChanged)";

                message = SBase.Utils.CountRows("SdTransactions", SQL) > 0 ? "There is reversed / cancelled stock that needs to be processed!\nProceed to the processing screen?" : "";

                if (!string.IsNullOrEmpty(message))
                {
                    pSelectTab = 2;
                    return message;
                }

                // The third check covers transactions that have no storage area, grouped by
                // product.
                SQL = getUnProcessedSQL(false, false) + " AND (SdTransactions.Cancel_TransactionID IS NULL) AND (SdTransactions.DateEffective<=GETDATE()) GROUP BY ProductID";

                message = SBase.Utils.CountRows("SdTransactions", SQL) > 0 ? "There is stock that needs to be processed under the No Storage Area section!\nProceed to the processing screen?" : "";

                if (!string.IsNullOrEmpty(message))
                {
                    pSelectTab = 3;
                    return message;
                }
            }
            catch (ApplicationException dbex)
            {
                throw new Exception("Could not get stock process message", dbex);
            }

            return message;
        }

        #endregion
    }
}
