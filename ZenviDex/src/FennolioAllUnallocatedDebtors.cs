/*
 * Builds an Excel sheet that lists every unallocated debtor payment or expense returned by the
 * database, one row per record, and ends with a bold totals row. RunReport drives the whole
 * layout, and printEstHeaderInfo writes the venue line at the top. Both methods share mRow and
 * mCol as a write cursor, so each step starts where the previous one stopped. The workbook must
 * exist before printEstHeaderInfo runs, and the sheet is shown only after the totals row is
 * written.
 */
using System.Collections.Generic;
using System;
using JalvaVel;
using DorraVan;
using static BelraBex.Structs;


/*
description:
   generate an excel with the debtor's allocation based on the account.
*/

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
   class FennolioAllUnallocatedDebtors
   {
      /// <summary>
      /// Sheet being built; it is replaced by a new workbook on each RunReport call.
      /// </summary>
      private ClosedXML mExcelView;
      /// <summary>
      /// Shared write cursor: mCol is the current column, mRow the next row to write; both start at
      /// 1.
      /// </summary>
      private int mCol;
      private int mRow;

      /// <summary>
      /// Row layout, traced: venue on row 1, title on row 2, timestamp on row 3, description on row
      /// 5 and column headers on row 7, so data starts on row 8.
      /// </summary>
      public

      void RunReport()
      {
         // Get the recordSet
         List<DebtorsUnallocatedStruct> result = SdlDB.DBServer.GetUnallocatedPaymentsOrExpenses();

         // Running sums of the two amount columns, used for the totals row.
         decimal UnallocatedAmountTotal = 0.0m;
         decimal TotalAmountReceivedTotal = 0.0m;

         // Create Excel sheet
         mExcelView = new ClosedXML("All Outstanding Debtor Allocations");
         mCol = mRow = 1;

         printEstHeaderInfo();
         mExcelView.setRowFontBold(mRow);
         mExcelView.setCellValue(mRow++, 1, "All Outstanding Debtor Allocations");

         mExcelView.setRowFontBold(mRow);
         mExcelView.setCellValue(mRow++, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
         mRow++;
         mExcelView.setCellValue(mRow++, mCol, "This report will display all payments and expenses that have been recorded on a debtor account and not allocated to invoices.");
         mRow++;
         mExcelView.setRowFontBold(mRow);
         // Each column gets its cell format and width while its header cell is written, so the
         // data rows below pick up that formatting.
         mExcelView.setColFormat(mCol, "@");
         mExcelView.setColWidth(mCol, 15);
         mExcelView.setCellValue(mRow, mCol++, "Company Name");

         mExcelView.setColFormat(mCol, "dd/MM/yyyy");
         mExcelView.setColWidth(mCol, 15);
         mExcelView.setCellValue(mRow, mCol++, "Bank Date");

         mExcelView.setColFormat(mCol, "dd/MM/yyyy");
         mExcelView.setColWidth(mCol, 15);
         mExcelView.setCellValue(mRow, mCol++, "Date Effective");

         mExcelView.setColFormat(mCol, "dd/MM/yyyy");
         mExcelView.setColWidth(mCol, 15);
         mExcelView.setCellValue(mRow, mCol++, "Date Created");

         mExcelView.setColFormat(mCol, "@");
         mExcelView.setColWidth(mCol, 35);
         mExcelView.setCellValue(mRow, mCol++, "Comments");

         mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
         mExcelView.setColWidth(mCol, 20);
         mExcelView.setCellValue(mRow, mCol++, "Unallocated Amount");
         mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
         mExcelView.setColWidth(mCol, 20);
         mExcelView.setCellValue(mRow, mCol++, "Total Amount Received");

         mRow++;
         foreach (DebtorsUnallocatedStruct details in result)
         {
            mCol = 1;

            mExcelView.setCellValue(mRow, mCol++, details.CompanyName);
            // The dates are written as the text of ToString(), not as date values.
            mExcelView.setCellValue(mRow, mCol++, details.BankDate.ToString());
            mExcelView.setCellValue(mRow, mCol++, details.DateEffective.ToString());
            mExcelView.setCellValue(mRow, mCol++, details.DateCreated.ToString());
            mExcelView.setCellValue(mRow, mCol++, details.Comments);
            mExcelView.setCellValue(mRow, mCol++, details.UnallocatedAmount);
            mExcelView.setCellValue(mRow, mCol++, details.TotalAmountReceived);

            UnallocatedAmountTotal += details.UnallocatedAmount;
            TotalAmountReceivedTotal += details.TotalAmountReceived;

            mRow++;
         }

         // Column 5 holds the "Comments" header, so the label sits just left of the two amount
         // columns (6 and 7) and each total lines up under its column. With no records, this row
         // falls directly under the headers and both totals are 0.
         mCol = 5;
         mExcelView.setRowFontBold(mRow);
         mExcelView.setCellValue(mRow, mCol++, "Totals :");
         mExcelView.setCellValue(mRow, mCol++, UnallocatedAmountTotal );
         mExcelView.setCellValue(mRow, mCol++, TotalAmountReceivedTotal);

         mExcelView.showExcel();
      }

      /// <summary>
      /// Writes the venue name in bold 10-point on the current row, resets mCol to 1 and moves mRow
      /// down one.
      /// </summary>
      void printEstHeaderInfo()
      {
         mCol = 1;
         mExcelView.setRowFontBold(mRow);
         mExcelView.setRowFontSize(mRow, 10);
         mExcelView.setCellValue(mRow++, mCol, SdlCache.ActiveVenueName);
      }
   }
}
