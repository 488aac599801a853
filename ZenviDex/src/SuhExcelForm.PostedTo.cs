using System;
using System.Collections.Generic;
using System.Data;
using JalvaVel;
using static BelraBex.Structs;

namespace ZenviDex
{
    public partial class SuhExcelForm
    {
        /// <summary>Transactions posted to reservations in the period (by capture date), by the user chosen (all when none).</summary>
        private void printPostedToReservations()
        {
            printPostedTo("SdTransactions.ReservationID IS NOT NULL", "Reservation");
        }

        /// <summary>Transactions posted to accounts (not to a reservation) in the period, by the user chosen (all when none).</summary>
        private void printPostedToAccounts()
        {
            printPostedTo("SdTransactions.ReservationID IS NULL AND SdTransactions.AccountID IS NOT NULL", "Account");
        }

        /// <summary>
        /// One row per transaction (not cancelled, active venue) captured from mStartDate to mEndDate (whole days) that
        /// matches pWhere: date, folio, reservation / account, description, user and amount, then the total.
        /// </summary>
        private void printPostedTo(string pWhere, string pFolioHeader)
        {
            int lUserID = UsersComboBox.SelectedItem is SdlCache.ComboStruct ? ((SdlCache.ComboStruct)UsersComboBox.SelectedItem).mID : -1;
            List<DBParam> lParams = new List<DBParam>();
            lParams.Add(new DBParam { Name = "@StartDate", DBType = DbType.DateTime, Value = mStartDate.Date });
            lParams.Add(new DBParam { Name = "@EndDate", DBType = DbType.DateTime, Value = mEndDate.Date.AddDays(1).AddSeconds(-1) });
            lParams.Add(new DBParam { Name = "@VenueID", DBType = DbType.Int32, Value = SdlCache.ActiveVenueID });
            string lSql = "SELECT SdTransactions.DateCreated, ISNULL(SdTransactions.ReservationID, SdTransactions.AccountID), SdTransactions.ProductID, SdTransactions.PaymentTypeID, SdTransactions.ExpenseTypeID," +
                           " SdTransactions.UserID, SdTransactions.Amount FROM SdTransactions WITH (NOLOCK)" +
                          " WHERE SdTransactions.DateCreated >= @StartDate AND SdTransactions.DateCreated <= @EndDate" +
                          " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID=@VenueID AND " + pWhere;
            if (lUserID > 0)
            {
                lSql += " AND SdTransactions.UserID=@UserID";
                lParams.Add(new DBParam { Name = "@UserID", DBType = DbType.Int32, Value = lUserID });
            }
            lSql += " ORDER BY SdTransactions.DateCreated";

            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Date");
            mExcelView.setCellValue(mRow, mCol++, pFolioHeader);
            mExcelView.setCellValue(mRow, mCol++, "Description");
            mExcelView.setCellValue(mRow, mCol++, "User");
            mExcelView.setCellValue(mRow, mCol++, "Amount");
            mRow++;

            decimal lTotal = 0;
            foreach (DataRow lRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSql, lParams)).Rows)
            {
                mCol = 1;
                mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(lRow[0]).ToString("dd/MM/yyyy HH:mm"));
                mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(lRow[1]));
                // what was posted: the product, payment type or expense type by name
                int lProductID = SdlDB.SQLGetId(lRow[2]), lPaymentTypeID = SdlDB.SQLGetId(lRow[3]);
                mExcelView.setCellValue(mRow, mCol++, lProductID > 0 ? SdlCache.GetProductName(lProductID) : lPaymentTypeID > 0 ? SdlCache.GetPaymentTypeName(lPaymentTypeID) : SdlCache.GetExpenseTypeName(SdlDB.SQLGetId(lRow[4])));
                mExcelView.setCellValue(mRow, mCol++, SdlCache.DisplayName(SdlDB.SQLGetId(lRow[5])));
                decimal lAmount = SdlDB.SQLGetDecimal(lRow[6]);
                mExcelView.setCellValue(mRow, mCol++, lAmount);
                lTotal += lAmount;
                mRow++;
            }

            mCol = 4;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Total");
            mExcelView.setCellValue(mRow, mCol++, lTotal);
            mRow++;
        }
    }
}
