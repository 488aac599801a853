/*
 * Writes the Sales (Charges) section of the day-end analysis into mExcelView, either as one row
 * per product or as one row per transaction. The SQL is built as a string from the charge filter,
 * and optionally the reversal filter, that SdlDB.DBServer returns for mExport; it is run once and
 * each result row is written at the shared mRow/mCol cursor. Transactions whose
 * Reversed_SalesReconID equals mExport.RecondID have their money (and, when summarised, quantity)
 * negated so they net off. A bold total row ends the section, and its totals are added to the
 * running mTotalQty, mTotalExcl, mTotalTax and mTotal fields, starting from wherever earlier
 * sections left mRow.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Drawing;
using System.Windows.Forms;

using JalvaVel;

namespace ZenviDex
{
  public partial class SuhDayEndAnalysis : FormTemplate
  {
    /// <summary>
    /// pSummarised picks the per-product layout or the per-transaction layout. pInclReversals
    /// widens the filter to rows reversed by this reconciliation, and in the detail layout it also
    /// allows the DateChanged column.
    /// </summary>
    private void getCharges(bool pSummarised, bool pInclReversals)
    {
      // These hold the section totals only; they are added to the m-prefixed running totals after
      // the total row is written.
      int iTotalQty = 0;
      decimal iTotalExcl = 0;
      decimal iTotalTax = 0;
      decimal iTotal = 0;
      try
      {
        String iSQL;
        if (pSummarised)
        {
          // ISNULL turns a group with no non-null quantities into 0 rather than NULL. Because the
          // CASE is only emitted when pInclReversals is true, quantities are negated only in that
          // case.
          iSQL = "SELECT " +
          " (SELECT (SdlProducts.Name + ' ' + SdlProducts.Description) " +
          " FROM SdlProducts WHERE SdlProducts.ProductID = SdTransactions.ProductID " +
          " AND SdTransactions.ProductID IS NOT NULL) AS Product, " +
          " ISNULL(SUM(" + (pInclReversals ? "CASE WHEN SdTransactions.Reversed_SalesReconID=" + mExport.RecondID + " THEN (SdTransactions.Quantity * -1) ELSE SdTransactions.Quantity END" : "SdTransactions.Quantity") + "), 0) ";

          if (pInclReversals)
          {
            // A row reversed by this reconciliation is subtracted. For example, Amount 115 and
            // Tax1 15 give Excl -100, Tax -15 and Incl -115. Quantity is subtracted in the same
            // way.
            iSQL += ", SUM(CASE WHEN SdTransactions.Reversed_SalesReconID=" + mExport.RecondID + " THEN ((SdTransactions.Amount - SdTransactions.Tax1) * -1) ELSE (SdTransactions.Amount - SdTransactions.Tax1) END) AS Excl" +
                    ", SUM(CASE WHEN SdTransactions.Reversed_SalesReconID=" + mExport.RecondID + " THEN (SdTransactions.Tax1 * -1) ELSE SdTransactions.Tax1 END) AS Tax" +
                    ", SUM(CASE WHEN SdTransactions.Reversed_SalesReconID=" + mExport.RecondID + " THEN (SdTransactions.Amount * -1) ELSE SdTransactions.Amount END) AS Incl" + " FROM SdTransactions";

            // Stripping "WHERE" from both returned clauses lets them be ORed inside one WHERE.
            // Replace removes every occurrence of that text, not only the leading keyword. The
            // ReturnedDate test keeps rows whose ReturnedDate is no later than 1753-01-01, the
            // smallest SQL Server DATETIME.
            iSQL += " WHERE ((" + SdlDB.DBServer.GetChargesSQL(mExport).Replace("WHERE", "") + ")" +
                    "  OR (SdTransactions.ProductID IS NOT NULL AND " +
                    SdlDB.DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + "))" +
                    " AND SdTransactions.ReturnedDate <= CAST('1753-1-1' AS DATETIME)";

          }
          else
          {
            // These three sums are unnamed, so they are read back by position (2, 3, 4) like the
            // aliased ones in the other branch.
            iSQL += ", SUM(SdTransactions.Amount - SdTransactions.Tax1), SUM(SdTransactions.Tax1), SUM(SdTransactions.Amount)" +
                    " FROM SdTransactions";

            // The charge clause is appended unchanged here, so it must already start with WHERE
            // for the following AND to be valid.
            iSQL += SdlDB.DBServer.GetChargesSQL(mExport) +
                    " AND SdTransactions.ReturnedDate <= CAST('1753-1-1' AS DATETIME)";
          }

          // Grouping by ProductID lets the correlated Product subquery refer to it. Rows come out
          // in ProductID order, not product name order.
          iSQL += " GROUP BY SdTransactions.ProductID ORDER BY SdTransactions.ProductID";

          DataTable iDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(iSQL));

          // The bold heading goes on a new row, and each product row then takes the next row after
          // it.
          mRow++;
          mExcelView.setRowFontBold(mRow);
          mExcelView.setCellValue(mRow, 1, "Sales (Charges)");

          foreach (DataRow iRow in iDataTable.Rows)
          {
            String iProduct = SdlDB.SQLGetString(iRow[0]).Trim();
            // The grouped quantity is read with SQLGetId, so it is treated as an integer.
            int iQty = SdlDB.SQLGetId(iRow[1]);
            decimal iExcl = SdlDB.SQLGetDecimal(iRow[2]);
            decimal iTax = SdlDB.SQLGetDecimal(iRow[3]);
            decimal iIncl = SdlDB.SQLGetDecimal(iRow[4]);
            
            mRow++;
            // The column cursor restarts at 1 for each row, giving Product, Qty, Excl, Tax, Incl
            // in columns 1 to 5.
            mCol = 1;
            mExcelView.setCellValue(mRow, mCol++, iProduct);
            mExcelView.setCellValue(mRow, mCol++, iQty);
            mExcelView.setCellValue(mRow, mCol++, iExcl);
            mExcelView.setCellValue(mRow, mCol++, iTax);
            mExcelView.setCellValue(mRow, mCol++, iIncl);

            iTotalQty += iQty;
            iTotalExcl += iExcl;
            iTotalTax += iTax;
            iTotal += iIncl;
          }

          mRow++;
          mExcelView.setRowFontBold(mRow);
          mExcelView.setCellValue(mRow, 1, "Total Sales (Charges)");
          mExcelView.setCellValue(mRow, 2, iTotalQty);
          mExcelView.setCellValue(mRow, 3, iTotalExcl);
          mExcelView.setCellValue(mRow, 4, iTotalTax);
          mExcelView.setCellValue(mRow, 5, iTotal);

          // The summarised section contributes quantity as well as money to the running totals.
          mTotalQty += iTotalQty;
          mTotalExcl += iTotalExcl;
          mTotalTax += iTotalTax;
          mTotal += iTotal;
        }
        else
        {
          // Result column positions used below: 0 TransactionID, 1 DateCreated, 2 DateEffective, 3
          // Product, 4 Comments, 5 ReservationID, 6 Guest, 7 Grp, 8 Account, 9 Tax1, 10 Amount, 11
          // UserName, 12 EditUser, 13 ChangeReason, 14 Cancel_TransactionID, 15 Amount minus Tax1,
          // 16 the cancelled transaction's SalesReconID, 17 DateChanged, 18 Reversed_SalesReconID.
          iSQL = "SELECT " +
          " SdTransactions.TransactionID, " +
          " SdTransactions.DateCreated, " +
          " SdTransactions.DateEffective, " +
          " (SELECT (SdlProducts.Name + ' ' + SdlProducts.Description) FROM SdlProducts WHERE SdlProducts.ProductID = SdTransactions.ProductID AND SdTransactions.ProductID IS NOT NULL) AS Product, " +
          " SdTransactions.Comments, " +
          " SdTransactions.ReservationID, " +
          // Guest name
          " (SELECT (" + SdlCache.GetSharedTableName("SdContacts") + ".Lastname + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname)" +
          " FROM " + SdlCache.GetSharedTableName("SdContacts") +
          " INNER JOIN SdReservations ON " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID" +
          " WHERE SdReservations.ReservationID = SdTransactions.ReservationID" +
          " AND SdTransactions.ReservationID IS NOT NULL) AS Guest," +
          " (SELECT GroupName FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Grp, " +
          // Account
          " (SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name" +
          " FROM " + SdlCache.GetSharedTableName("SdAccounts") +
          " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID" +
          " AND SdTransactions.AccountID IS NOT NULL ) AS Account," +
          " (SdTransactions.Tax1), " +
          " SdTransactions.Amount, " +
          " (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.UserID) AS UserName," +
          // Edit User name
          " (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.Change_UserID AND SdTransactions.Change_UserID IS NOT NULL) AS EditUser, " +
          " SdTransactions.ChangeReason, " +
          " SdTransactions.Cancel_TransactionID, (SdTransactions.Amount - SdTransactions.Tax1), " +
          " (SELECT R.SalesReconID FROM SdTransactions R WHERE R.TransactionID = SdTransactions.Cancel_TransactionID)," +
          "DateChanged,SdTransactions.Reversed_SalesReconID" +
          " FROM SdTransactions";

          // The filter matches the summarised branch, so both layouts select the same transactions
          // for the same flags.
          if (pInclReversals)
          {
            iSQL += " WHERE ((" + SdlDB.DBServer.GetChargesSQL(mExport).Replace("WHERE", "") + ")" +
                    "  OR (SdTransactions.ProductID IS NOT NULL AND " +
                    SdlDB.DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + "))" +
                    " AND SdTransactions.ReturnedDate <= CAST('1753-1-1' AS DATETIME)";
          }
          else
          {
            iSQL += SdlDB.DBServer.GetChargesSQL(mExport) +
                    " AND SdTransactions.ReturnedDate <= CAST('1753-1-1' AS DATETIME)";
          }

          iSQL += " ORDER BY SdTransactions.DateCreated";

          DataTable iDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(iSQL));

          mRow++;

          mExcelView.setRowFontBold(mRow);
          // The post-increment writes the title and then moves mRow on, so createHeader is called
          // with mRow on the row after the title.
          mExcelView.setCellValue(mRow++, 1, "Sales (Charges)");

          createHeader(false, pInclReversals);

          foreach (DataRow iRow in iDataTable.Rows)
          {
            mRow++;
            mCol = 1;

            // iAmount takes column 15 (Amount minus Tax1), iExcl takes column 9 (Tax1) and iTax
            // takes column 10 (Amount). They are written in that order to sheet columns 10, 11 and
            // 12, and totalled in the same order.
            decimal iAmount = SdlDB.SQLGetDecimal(iRow[15]);
            decimal iExcl = SdlDB.SQLGetDecimal(iRow[9]);
            decimal iTax = SdlDB.SQLGetDecimal(iRow[10]);

            int transID = SdlDB.SQLGetId(iRow[14]);
            int salesRecon = SdlDB.SQLGetId(iRow[18]);

            // Nett off amts if reversed by current sales recon
            if (salesRecon == mExport.RecondID)
            {
              iAmount *= -1;
              iExcl *= -1;
              iTax *= -1;
            }

            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(iRow[0])); // Transaction ID
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(iRow[1]).ToString());
            mExcelView.setCellFormat(mRow, mCol, "dd/MM/yyyy");
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(iRow[2]).ToString("dd/MM/yyyy"));
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(iRow[3]).Trim()); // Product
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(iRow[4]).Trim()); // Comments
            // SQLGetId yields -1 here for a missing reservation, which is shown as an empty cell
            // instead of -1.
            mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetId(iRow[5]) != -1) ? SdlDB.SQLGetId(iRow[5]).ToString() : ""); // Reservation ID
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(iRow[6]).Trim()); // Guest Name
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(iRow[7]).Trim()); // Group
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(iRow[8]).Trim()); // Account
            mExcelView.setCellValue(mRow, mCol++, iAmount);
            mExcelView.setCellValue(mRow, mCol++, iExcl);
            mExcelView.setCellValue(mRow, mCol++, iTax);
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(iRow[11]).Trim()); // UserName
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(iRow[12]).Trim()); // EditUserName
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(iRow[13]).Trim()); // ChangeReason
            mExcelView.setCellValue(mRow, mCol++, (transID != -1) ? transID.ToString() : ""); // Cancel_TransactionID
            mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetId(iRow[16]) != -1) ? SdlDB.SQLGetId(iRow[16]).ToString() : ""); // Cancel_SalesReconID

            // DateChanged is only written for rows reversed by this reconciliation when reversals
            // are included, so only those rows get this extra column. A minimum SqlDateTime value
            // is shown as blank.
            if (pInclReversals && salesRecon == mExport.RecondID)
            {
              mExcelView.setCellValue(mRow, mCol++, ((SqlDateTime)SdlDB.SQLGetDateTime(iRow[17]) != SqlDateTime.MinValue) ? SdlDB.SQLGetDateTime(iRow[17]).ToString() : ""); // DateChanged
            }

            // A row that points at a cancelled transaction (Cancel_TransactionID above 0) is
            // coloured red.
            if (transID > 0)
              mExcelView.setRowFontColor(mRow, Color.Red);

            // Because values were negated above, reversed rows reduce these totals. For example, a
            // charge of 115 plus its reversal of -115 adds 0 to iTotal.
            iTotalExcl += iAmount;
            iTotalTax += iExcl;
            iTotal += iTax;
          }

          mRow++;
          mExcelView.setRowFontBold(mRow);
          // The label sits in column 9, so the three totals line up under the money columns 10 to
          // 12.
          mExcelView.setCellValue(mRow, 9, "Total Sales (Charges)");
          mExcelView.setCellValue(mRow, 10, iTotalExcl);
          mExcelView.setCellValue(mRow,11, iTotalTax);
          mExcelView.setCellValue(mRow,12, iTotal);

          // Quantity is not read in this layout, so iTotalQty is still 0 and adds nothing to
          // mTotalQty.
          mTotalQty += iTotalQty;
          mTotalExcl += iTotalExcl;
          mTotalTax += iTotalTax;
          mTotal += iTotal;
        }
      }
      catch (Exception iException)
      {
        // Any failure while building, running or writing is rethrown with this message, and the
        // original exception is kept as the inner exception.
        throw new Exception("Could not get transactions", iException);
      }
    }
  }
}
