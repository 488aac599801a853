/*
 * Records stock closes and reads them back. CloseStock inserts a header row into
 * SdClosingStockList inside a database transaction and calls StockCloseOnHandDetails.Save with the
 * new list ID before committing. The other methods read close dates, the list of closes, whether
 * stock is closed for a date, and the units recorded in a close, filtered by storage area or
 * product.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DatabaseHandlers;
using SBase;

namespace BelraBex
{
    public class StockClose
    {
        /// <summary>
        /// Holds one close in the history list; CreatedUser is the name looked up from
        /// CreatedUserID.
        /// </summary>
        public struct StockCloseListItem
        {
            public int ClosingStockListID;
            public DateTime CloseDate;
            public int CreatedUserID;
            public string CreatedUser;
        }

        /// <summary>
        /// Returns every close, newest ID first, with no error wrapping. The creator's name is
        /// looked up once per row while the reader is still open.
        /// </summary>
        public static List<StockCloseListItem> GetClosingStockList()
        {
            List<StockCloseListItem> stockcloselist = new List<StockCloseListItem>();
            string sql = " SELECT ClosingStockListID,CloseDate,CreatedUserID FROM SdClosingStockList ORDER BY ClosingStockListID DESC";
            using (DatabaseInterface.IDatabase di = DatabaseHandler.GetDatabaseHandler(""))
            {
                di.CreateCommand(sql, null);
                using (DbDataReader rdr = di.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        StockCloseListItem scli = new StockCloseListItem() { ClosingStockListID = di.SQLGetId(rdr, 0), CloseDate = di.SQLGetDateTime(rdr, 1), CreatedUserID = di.SQLGetId(rdr, 2), CreatedUser = SdlUsers.getUserFirstLastName(di.SQLGetId(rdr, 2)) };
                        stockcloselist.Add(scli);
                    }
                }
            }
            return stockcloselist;
        }

        /// <summary>
        /// Returns true on success. Any failure rolls back the transaction if it was started, is
        /// logged as CRITICAL and is rethrown wrapped, so false is never returned. The timestamp is
        /// taken once, before the transaction, and is used for both the row and the activity log.
        /// </summary>
        public static bool CloseStock(int pActiveUserID, int pSalesReconID = -1)
        {
            DbTransaction dbt = null;
            int stocklistid = -1;
            DateTime closedate = DateTime.Now;
            using (DatabaseInterface.IDatabase di = DatabaseHandler.GetDatabaseHandler(""))
            {
                try
                {
                    dbt = di.BeginTransaction();
                    stocklistid = SdlSequence.GetNextValue("SdClosingStockList");
                    string sql = "INSERT INTO SdClosingStockList ( ClosingStockListID,CloseDate,CreatedUserID,SalesReconID) VALUES ( @ClosingStockListID,@CloseDate,@CreatedUserID,@SalesReconID)";
                    di.CreateCommand(sql, dbt);
                    di.AddParameter("@ClosingStockListID", System.Data.DbType.Int32, stocklistid, System.Data.ParameterDirection.Input);
                    di.AddParameter("@CloseDate", System.Data.DbType.DateTime, closedate, System.Data.ParameterDirection.Input);
                    di.AddParameter("@CreatedUserID", System.Data.DbType.Int32, pActiveUserID, System.Data.ParameterDirection.Input);
                    di.AddParameter("@SalesReconID", System.Data.DbType.Int32, Utils.SQLSetIdParm(pSalesReconID), System.Data.ParameterDirection.Input);
                    di.ExecuteNonQuery();
                    StockCloseOnHandDetails.Save(stocklistid);
                    // The commit happens only after both the header insert and the details save
                    // return without error.
                    dbt.Commit();
                }
                catch (Exception ex)
                {
                    if (dbt != null)
                    {
                        dbt.Rollback();
                    }
                    Utils.WriteLog(ex, Utils.LogType.CRITICAL);
                    throw new Exception("Could not Close Stock - ", ex);
                }
            }
            // Logged only after the commit, naming the day and month of the close.
            SdlActivityLog.AddActivity("User performed stock close for " + closedate.ToString("dd MMMM"), Enums.ActivityCategory.System, -1, pActiveUserID);
            return true;
        }

        /// <summary>
        /// Returns the date of the close with the highest ID, or DateTime.MinValue when no close
        /// exists.
        /// </summary>
        public static DateTime GetLastStockCloseDate()
        {
            DateTime closedate = DateTime.MinValue;
            try
            {
                string sql = "SELECT TOP 1 CloseDate FROM SdClosingStockList ORDER BY ClosingStockListID DESC";
                using (DatabaseInterface.IDatabase di = DatabaseHandler.GetDatabaseHandler(""))
                {
                    di.CreateCommand(sql, null);
                    di.SetCommandTimeout(0);
                    using (DbDataReader rdr = di.ExecuteReader())
                    {
                        if (rdr.Read())
                        {
                            closedate = di.SQLGetDateTime(rdr, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("BelraBex.StockClose : Error getting Last Stock Close Date...", ex);
            }
            return closedate;
        }

        /// <summary>
        /// Returns DateTime.MinValue for a non-positive ID or when no such close exists.
        /// </summary>
        public static DateTime GetStockCloseDate(int pClosingStockListID)
        {
            DateTime closedate = DateTime.MinValue;
            if (pClosingStockListID <= 0)
            {
                return closedate;
            }
            try
            {
                string sql = "SELECT CloseDate FROM SdClosingStockList WHERE ClosingStockListID=@ClosingStockListID";
                using (DatabaseInterface.IDatabase di = DatabaseHandler.GetDatabaseHandler(""))
                {
                    di.CreateCommand(sql, null);
                    di.SetCommandTimeout(0);
                    di.AddParameter("@ClosingStockListID", System.Data.DbType.Int32, pClosingStockListID, System.Data.ParameterDirection.Input);
                    using (DbDataReader rdr = di.ExecuteReader())
                    {
                        if (rdr.Read())
                        {
                            closedate = di.SQLGetDateTime(rdr, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("BelraBex.StockClose : Error getting Stock Close Date...", ex);
            }
            return closedate;
        }

        /// <summary>
        /// Returns true when Utils.CountRows reports at least one SdClosingStock row with
        /// DateClosed on or after pDate. It reads SdClosingStock, not the SdClosingStockList header
        /// table.
        /// </summary>
        public static bool StockIsClosedForDate(DateTime pDate)
        {
            bool stockclosed = false;
            try
            {
                stockclosed = Utils.CountRows("SdClosingStock", pDate, "WHERE DateClosed >=@SelectedDate", "@SelectedDate") > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not check if stock is closed for a date", ex);
            }
            return stockclosed;
        }

        /// <summary>
        /// Sums UnitsRecorded across the matching rows of one close and returns 0 when nothing
        /// matches. The storage area and product filters are added only when their IDs are
        /// positive, so 0 covers all areas or products, though all three parameters are bound
        /// regardless. Bulk products use TotalMasterAndSmallerUnits as stored; others are converted
        /// by dbo.GetStockBalanceAsUnits. Errors are not wrapped.
        /// </summary>
        public static decimal GetStockRecordedForProduct(int pClosingStockListID, int pStorageAreaID, int pProductID)
        {
            decimal units = 0;
            string sql = " SELECT (CASE WHEN ((SELECT IsBulkProduct FROM SdlProducts P WHERE P.ProductID = SdClosingStockOnHandData.ProductID) = " + DatabaseHandler.SQLBoolean(true) + ") THEN SdClosingStockOnHandData.TotalMasterAndSmallerUnits ELSE dbo.GetStockBalanceAsUnits(SdClosingStockOnHandData.ProductID, SdClosingStockOnHandData.TotalMasterAndSmallerUnits)  END) AS UnitsRecorded FROM SdClosingStockOnHandData WHERE ";
            sql += " ClosingStockListID=@ClosingStockListID";
            if (pStorageAreaID > 0)
            {
                sql += " AND StorageAreaID=@StorageAreaID";
            }
            if (pProductID > 0)
            {
                sql += " AND ProductID=@ProductID";
            }
            sql += " ORDER BY ClosingStockDataID";
            using (DatabaseInterface.IDatabase di = DatabaseHandler.GetDatabaseHandler(""))
            {
                di.CreateCommand(sql, null);
                di.AddParameter("@ClosingStockListID", System.Data.DbType.Int32, pClosingStockListID, System.Data.ParameterDirection.Input);
                di.AddParameter("@StorageAreaID", System.Data.DbType.Int32, pStorageAreaID, System.Data.ParameterDirection.Input);
                di.AddParameter("@ProductID", System.Data.DbType.Int32, pProductID, System.Data.ParameterDirection.Input);
                using (DbDataReader rdr = di.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        units += di.SQLGetDecimal(rdr, 0);
                    }
                }
            }
            return units;
        }
    }
}
