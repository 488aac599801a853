/*
 * Writes a detailed cash-up report into a spreadsheet through mExcel, moving the shared row cursor
 * mRow forward as each row is written. detailedReportNewView copies the rows shown in
 * TransactionListView, colours and groups them, and then appends a cash control block that
 * compares user-entered cash with computed cash. It follows that with a table of declared and
 * computer amounts by payment type and, for consolidated cash-ups, a block of report totals taken
 * from mReportTotals. getLastRowsData loads the float and counted totals into mReportTotals,
 * getComputerUserValues supplies the user and computer cash and payout figures, and setLastRowData
 * writes one bold label-and-amount row. Exceptions in the report method are logged and not
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using JalvaVel.LordaliaWCF;
using BelraBex;
using DorraVan;
using JalvaVel;
using JalvaVel.Properties;

namespace SharedUtils
{
    using SdlCache = JalvaVel.SdlCache;

  /// <summary>
  /// Cash Up reports.
  /// </summary>
  public partial class SuhCashUp : FormTemplate
  {
    /// <summary>
    /// Builds the whole report from the current list view and database values; pIsConsolidated
    /// switches the title, skips the per-cash-up float lookup and adds the consolidated totals
    /// block at the end.
    /// </summary>
    private void detailedReportNewView(int pUserID, int pCashUpID, bool pIsConsolidated = false)
    {
      try
      {
        // The items are copied into mItems before the list is expanded, and the loop below walks
        // this array rather than the live list.
        mItems = new ListViewItem[TransactionListView.Items.Count];
        TransactionListView.Items.CopyTo(mItems, 0);

        // Paired with expandALL(false) as the last step of the try block; when an exception is
        // caught, that closing call does not run.
        expandALL(true);

        mRow = 1;
        int dataRow = -1;
        // mRow takes the value returned by setHeader, so the rows written next start wherever the
        // header ends. The consolidated flag is also passed to getCashUpDate.
        if (!pIsConsolidated) mRow = mExcel.setHeader("Cash Up " + pCashUpID.ToString() + " - " + getCashUpDate(pCashUpID, false).ToShortDateString() + " - " + SdlCache.DisplayName(pUserID));
        else mRow = mExcel.setHeader("Consolidated Cash Up " + pCashUpID.ToString() + " - " + getCashUpDate(pCashUpID, true).ToShortDateString() + " - " + SdlCache.DisplayName(pUserID));

        // The extra "User:" line is written only when exporting a non-consolidated report.
        if (FennolioExcelApplication1.mReportFormatType == ReportFormatTypes.Export && !pIsConsolidated)
        {
          mExcel.setCellValue(mRow, 1, "User: " + SdlCache.GetUserFirstLastName(pUserID));
          mRow++;
        }

        printCashupHeader();

        // Each list item becomes one spreadsheet row at mRow, and sub-item col goes to column col
        // + 1.
        for (int i = 0; i < mItems.Length; i++)
        {
          object tag = mItems[i].Tag;

          // The test is == against the mFontBold instance. For bold items whose tag description
          // exactly matches a section total (a case-sensitive match), columns 8 and 9 get a
          // section colour with white text. Other bold items keep the default colours.
          if (mItems[i].Font == mFontBold)
          {
            if (tag != null)
            {
              TagStruct ts = (TagStruct)tag;

              if (ts.Description == "Total Sales")
              {
                mExcel.setCellColor(mRow, 8, Color.Green);
                mExcel.setCellColor(mRow, 9, Color.Green);

                mExcel.setCellFontColor(mRow, 8, Color.White);
                mExcel.setCellFontColor(mRow, 9, Color.White);
              }
              else if (ts.Description == "Expenses Total")
              {
                mExcel.setCellColor(mRow, 8, Color.Orange);
                mExcel.setCellColor(mRow, 9, Color.Orange);

                mExcel.setCellFontColor(mRow, 8, Color.White);
                mExcel.setCellFontColor(mRow, 9, Color.White);
              }
              else if (ts.Description == "Total Payments")
              {
                mExcel.setCellColor(mRow, 8, Color.Blue);
                mExcel.setCellColor(mRow, 9, Color.Blue);

                mExcel.setCellFontColor(mRow, 8, Color.White);
                mExcel.setCellFontColor(mRow, 9, Color.White);
              }
              else if (ts.Description == "Posted Sales")
              {
                mExcel.setCellColor(mRow, 8, Color.Green);
                mExcel.setCellColor(mRow, 9, Color.Green);

                mExcel.setCellFontColor(mRow, 8, Color.White);
                mExcel.setCellFontColor(mRow, 9, Color.White);
              }
              else if (ts.Description == "Posted Gratuities")
              {
                mExcel.setCellColor(mRow, 8, Color.Orange);
                mExcel.setCellColor(mRow, 9, Color.Orange);

                mExcel.setCellFontColor(mRow, 8, Color.White);
                mExcel.setCellFontColor(mRow, 9, Color.White);
              }
              else if (ts.Description == "Posted Expenses")
              {
                mExcel.setCellColor(mRow, 8, Color.Orange);
                mExcel.setCellColor(mRow, 9, Color.Orange);

                mExcel.setCellFontColor(mRow, 8, Color.White);
                mExcel.setCellFontColor(mRow, 9, Color.White);
              }
              else if (ts.Description == "Posted Payments")
              {
                mExcel.setCellColor(mRow, 8, Color.Blue);
                mExcel.setCellColor(mRow, 9, Color.Blue);

                mExcel.setCellFontColor(mRow, 8, Color.White);
                mExcel.setCellFontColor(mRow, 9, Color.White);
              }
              else if (ts.Description == "Altered Transactions by User")
              {
                mExcel.setCellColor(mRow, 8, Color.Red);
                mExcel.setCellColor(mRow, 9, Color.Red);

                mExcel.setCellFontColor(mRow, 8, Color.White);
                mExcel.setCellFontColor(mRow, 9, Color.White);
              }
            }
          }
          else if (tag != null)
          {
            TagStruct ta = (TagStruct)tag;

            // Detail rows take a font colour from the type printCashupData tags them with: sales
            // (Charge), expenses (Payment), payments (Receipt), returns; altered transactions are red.
            if (ta.pType == CashupTranType.Charge)
            {
              mExcel.setRowFontColor(mRow, Color.DarkGreen);
            }
            else if (ta.pType == CashupTranType.Payment)
            {
              mExcel.setRowFontColor(mRow, Color.Orange);
            }
            else if (ta.pType == CashupTranType.Receipt)
            {
              mExcel.setRowFontColor(mRow, Color.Blue);
            }
            else if (ta.pType == CashupTranType.Return)
            {
              mExcel.setRowFontColor(mRow, Color.Purple);
            }

            // pType holds a single value, so this separate check never competes with the branches
            // above.
            if (ta.pType == CashupTranType.AlteredTransactions)
            {
              mExcel.setRowFontColor(mRow, Color.Red);
            }
          }

          // dataRow is the first row of the group being collected, and it starts at -1 so nothing
          // is grouped before the first boundary. At a boundary, rows dataRow to mRow - 1 are
          // grouped. A blank first column starts the next group two rows on, for example a blank
          // at row 10 gives a group start of 12. A row starting with "total" (any case) or "-"
          // starts the next group on the following row.
          if (String.IsNullOrEmpty(mItems[i].SubItems[0].Text))
          {
            if (dataRow > 0)
            {
              mExcel.group(dataRow, mRow - 1);
            }

            dataRow = mRow + 2;
          }
          else if (mItems[i].SubItems[0].Text.ToLower().StartsWith("total"))
          {
            if (dataRow > 0)
            {
              mExcel.group(dataRow, mRow - 1);
            }

            dataRow = mRow + 1;
            mExcel.setRowFontBold(mRow);
          }
          else if (mItems[i].Font == mFontBold)
          {
            mExcel.setRowFontBold(mRow);
            mExcel.setRowFontSize(mRow, (int)mFontBold.Size);
          }
          else if (mItems[i].SubItems[0].Text.StartsWith("-"))
          {
            if (dataRow > 0)
            {
              mExcel.group(dataRow, mRow - 1);
            }

            dataRow = mRow + 1;
            mExcel.setRowFontBold(mRow);
          }

          // Every sub-item's text is written, including the blank ones.
          for (int col = 0; col < mItems[i].SubItems.Count; col++)
          {
            mExcel.setCellValue(mRow, col + 1, mItems[i].SubItems[col].Text);
          }

          mRow++;
        }

        // Leaves one empty row between the list and the cash control section.
        mRow++;

        // Cleared so figures from an earlier report do not carry over; getLastRowsData may set
        // them again.
        mReportTotals.FloatReceived = 0;
        mReportTotals.CashDenomination = 0;

        // A consolidated number is not a cash-up number; its float and counted cash are summed
        // over its cash-ups below.
        if (pCashUpID > 0 && !pIsConsolidated)
        {
          getLastRowsData(pUserID, pCashUpID);
        }

        // If there is still no float, the "Float Amount" close total is used instead.
        if (mReportTotals.FloatReceived == 0)
        {
          // Open the float item and try to get the value from there.
          mReportTotals.FloatReceived = getClosedToAmount("Float Amount", pCashUpID, pIsConsolidated);
        }

        // With no float at all, both the Cash Control block and the per-payment-type table below
        // are left out.
        if (mReportTotals.FloatReceived != 0)
        {
          // Build the totals for the user declared vs computer declared amounts.
          mCol = 1;
          mExcel.setCellValue(mRow, 8, "Cash Control");
          mExcel.setRowFontBold(mRow);
          mRow++;

          // Setup Totals with the Float
          // First row for float is the amount recieved only.
          // Drawer float setup - Float Received
          if (mReportTotals.FloatReceived != 0)
          {
            setLastRowData("Float Received", mReportTotals.FloatReceived);
          }

          // Get the declared and computer amounts.
          decimal userCashAmount, userPayoutAmount, computerCashAmount, computerPayoutAmount;
          getComputerUserValues(pCashUpID, pIsConsolidated,
            out userCashAmount, out userPayoutAmount, out computerCashAmount, out computerPayoutAmount);

          // Values to calculate the cash on hand.
          decimal userCashOnHand = 0;
          // Cash on hand is cash plus payout, for example 500 plus -50 gives 450.
          if (userCashAmount != 0 || userPayoutAmount != 0)
            userCashOnHand = userCashAmount + userPayoutAmount;

          if (!SdlCache.IsZero(userCashAmount)) setLastRowData("Cash", userCashAmount);
          if (!SdlCache.IsZero(userPayoutAmount)) setLastRowData("Payout", userPayoutAmount);
          // The counted total is looked up separately only when getLastRowsData left it at zero.
          if (mReportTotals.CashDenomination == 0) mReportTotals.CashDenomination = getCashDenominations(pCashUpID, pIsConsolidated);

          // Cash on Hand
          if (userCashOnHand != 0) setLastRowData("Cash On Hand", userCashOnHand);

          // Value to calculate the short or over.
          decimal computedCashOnHand = 0;
          if (computerCashAmount != 0 || computerPayoutAmount != 0)
            computedCashOnHand = computerCashAmount + computerPayoutAmount;

          // Magnitudes are compared, so the sign convention of the stored amounts does not matter.
          // For example, user 450 against computed 500 gives -50, which is written as "Short:" 50.
          // User 520 against 500 gives 20, which is written as "Over:" -20.
          decimal shortOrOver = Math.Abs(userCashOnHand) - Math.Abs(computedCashOnHand);
          if (shortOrOver != 0)
          {
            if (shortOrOver < 0)
            {
              setLastRowData("Short:", -shortOrOver);
            }
            else if (shortOrOver > 0)
            {
              setLastRowData("Over:", -shortOrOver);
            }
          }

          mRow++;

          // Grab the user cash on hand amounts by payment type.
          mUserCashOnHand = SdlDB.DBServer.LoadUserCashPayments(Convert.ToInt32(pCashUpID), pIsConsolidated);
          if (mUserCashOnHand != null && !pIsConsolidated)
          {
            // Cash on Hand Header
            mCol = 1;
            // Columns 1 to 7 and 11 to 13 are blanked. Column 8 heads the payment names, and
            // columns 9 and 10 head the user and computer amounts.
            mExcel.setCellValue(mRow, mCol++, string.Empty);
            mExcel.setCellValue(mRow, mCol++, string.Empty);
            mExcel.setCellValue(mRow, mCol++, string.Empty);
            mExcel.setCellValue(mRow, mCol++, string.Empty);
            mExcel.setCellValue(mRow, mCol++, string.Empty);
            mExcel.setCellValue(mRow, mCol++, string.Empty);
            mExcel.setCellValue(mRow, mCol++, string.Empty);
            mExcel.setCellValue(mRow, mCol++, "Float Declared");
            mExcel.setCellValue(mRow, mCol++, "User Entered");
            mExcel.setCellValue(mRow, mCol++, "Computer");
            mExcel.setCellValue(mRow, mCol++, string.Empty);
            mExcel.setCellValue(mRow, mCol++, string.Empty);
            mExcel.setCellValue(mRow, mCol++, string.Empty);
            mExcel.setRowFontBold(mRow);
            mRow++;
            decimal finalTotal = 0;
            decimal finalComputerTotal = 0;
            decimal paymentAmount = 0;

            // Entries with a positive ID are matched in SdlCache.Payments and priced with
            // getPaymentAmount. Entries with a negative ID are close totals looked up by name. A
            // row appears only if either amount is non-zero. finalTotal still adds every entry's
            // declared amount, including ID 0, which gets no row.
            foreach (BelraBex.Structs.UserCashupPayments dp in mUserCashOnHand)
            {
              // Do not process the totals.  Get the computer value.
              if (dp.Name == "Total Cash on Hand")
                continue;

              // First do payment types.
              if (dp.PaymentTypeID > 0)
              {
                // Each cache entry with a matching ID writes its own row and adds its amount to
                // finalComputerTotal.
                foreach (SdlPaymentType p in SdlCache.Payments)
                {
                  if (dp.PaymentTypeID == p.PaymentTypeID)
                  {
                    paymentAmount = getPaymentAmount(p.PaymentTypeID, Convert.ToInt32(pCashUpID), pIsConsolidated);
                    if (!SdlCache.IsZero(paymentAmount) || !SdlCache.IsZero(dp.Amount))
                    {
                      mExcel.setCellValue(mRow, 8, dp.Name);
                      mExcel.setCellFormat(mRow, 9, mExcel.getCurrencyFormat());
                      mExcel.setCellValue(mRow, 9, dp.Amount);
                      mExcel.setCellFormat(mRow, 10, mExcel.getCurrencyFormat());
                      mExcel.setCellValue(mRow, 10, paymentAmount);
                      finalComputerTotal += paymentAmount;
                      mRow++;
                    }
                  }
                }
              }

              // These are close totals values.
              if (dp.PaymentTypeID < 0)
              {
                // For close totals the entry name is the lookup key, so the computer figure
                // depends on that exact text.
                paymentAmount = getClosedToAmount(dp.Name, Convert.ToInt32(pCashUpID), pIsConsolidated);
                if (!SdlCache.IsZero(paymentAmount) || !SdlCache.IsZero(dp.Amount))
                {
                  mExcel.setCellValue(mRow, 8, dp.Name);
                  mExcel.setCellFormat(mRow, 9, mExcel.getCurrencyFormat());
                  mExcel.setCellValue(mRow, 9, dp.Amount);
                  mExcel.setCellFormat(mRow, 10, mExcel.getCurrencyFormat());
                  mExcel.setCellValue(mRow, 10, paymentAmount);
                  finalComputerTotal += paymentAmount;
                  mRow++;
                }
              }

              finalTotal = finalTotal + dp.Amount;
            }

            // Cash on Hand Totals
            mExcel.setRowFontBold(mRow);
            mExcel.setCellFormat(mRow, 9, mExcel.getCurrencyFormat());
            mExcel.setCellFormat(mRow, 10, mExcel.getCurrencyFormat());
            mExcel.setCellValue(mRow, 8, "Total");
            mExcel.setCellValue(mRow, 9, finalTotal);
            mExcel.setCellValue(mRow, 10, finalComputerTotal);
            mRow++;

            // Cash on Hand - Cash Variance
            mExcel.setRowFontBold(mRow);
            mExcel.setCellFormat(mRow, 9, mExcel.getCurrencyFormat());
            mExcel.setCellValue(mRow, 8, "Difference");
            // Difference is declared minus computer, for example 1200 - 1150 = 50.
            mExcel.setCellValue(mRow, 9, finalTotal - finalComputerTotal);
            mRow++;
            mRow++;
          }
        }

        // Each total is printed only when non-zero. Posted amounts are shown negated, and mRow++
        // inserts blank rows between the groups.
        if (pIsConsolidated)
        {
          if (mReportTotals.TotalSales != 0) setLastRowData("Total Sales", mReportTotals.TotalSales);
          if (mReportTotals.TotalExpense != 0) setLastRowData("Total Expenses", mReportTotals.TotalExpense);
          if (mReportTotals.TotalRevenue != 0)
          {
            setLastRowData("Total Revenue", mReportTotals.TotalRevenue);
            mRow++;
          }

          if (mReportTotals.TotalPostedSales != 0) setLastRowData("Total Posted Sales", -mReportTotals.TotalPostedSales);
          if (mReportTotals.TotalPostedExpenses != 0)
          {
            setLastRowData("Total Posted Expenses", -mReportTotals.TotalPostedExpenses);
            mRow++;
          }

          if (mReportTotals.TotalCash != 0) setLastRowData("Total Cash", mReportTotals.TotalCash);
          if (mReportTotals.TotalCreditCard != 0) setLastRowData("Total Credit Card", mReportTotals.TotalCreditCard);
          if (mReportTotals.TotalOtherTotalPayment != 0) setLastRowData("Total Other Payments", mReportTotals.TotalOtherTotalPayment);
          if (mReportTotals.TotalTransfer != 0) setLastRowData("Total Bank Transfer", mReportTotals.TotalTransfer);
          if (mReportTotals.totalPayment != 0) setLastRowData("Total Payments", mReportTotals.totalPayment);
          if (mReportTotals.TotalPostedPayments != 0) setLastRowData("Total Posted Payments", -mReportTotals.TotalPostedPayments);

          mRow++;

          // Gratuities
          if (mReportTotals.TotalGratuities != 0) setLastRowData("Total Gratuities", mReportTotals.TotalGratuities);
          if (mReportTotals.TotalPostedGratuities != 0) setLastRowData("Total Posted Gratuities", -mReportTotals.TotalPostedGratuities);

          mRow++;

          // The row is shown only when GrandTotal is non-zero, but its amount is worked out here.
          // For example, revenue 1000 + payments 800 + gratuities 50 - posted (300 + 0 + 200 + 10)
          // = 1340.
          if (mReportTotals.GrandTotal != 0)
            setLastRowData("Total Balance", mReportTotals.TotalRevenue + mReportTotals.totalPayment + mReportTotals.TotalGratuities
              - (mReportTotals.TotalPostedSales + mReportTotals.TotalPostedExpenses + mReportTotals.TotalPostedPayments + mReportTotals.TotalPostedGratuities));

          mRow++;

          // Payout Rows
          if (mReportTotals.TotalPayout != 0) setLastRowData("Total Payouts", mReportTotals.TotalPayout);
          if (mReportTotals.TotalEmployeeCommissions != 0) setLastRowData("Total Commission Due", mReportTotals.TotalEmployeeCommissions);

          mRow++;

          // In the consolidated block this header is written even when no payment entries come
          // back.
          mCol = 1;
          mExcel.setCellValue(mRow, mCol++, string.Empty);
          mExcel.setCellValue(mRow, mCol++, string.Empty);
          mExcel.setCellValue(mRow, mCol++, string.Empty);
          mExcel.setCellValue(mRow, mCol++, string.Empty);
          mExcel.setCellValue(mRow, mCol++, string.Empty);
          mExcel.setCellValue(mRow, mCol++, string.Empty);
          mExcel.setCellValue(mRow, mCol++, string.Empty);
          mExcel.setCellValue(mRow, mCol++, "Float Declared");
          mExcel.setCellValue(mRow, mCol++, "User Entered");
          mExcel.setCellValue(mRow, mCol++, "Computer");
          mExcel.setCellValue(mRow, mCol++, string.Empty);
          mExcel.setCellValue(mRow, mCol++, string.Empty);
          mExcel.setCellValue(mRow, mCol++, string.Empty);
          mExcel.setRowFontBold(mRow);
          mRow++;
          decimal finalTotal = 0;
          decimal finalComputerTotal = 0;
          decimal paymentAmount = 0;

          // Same declared-against-computer table as above, built from the consolidated entries.
          mUserCashOnHand = SdlDB.DBServer.LoadUserCashPayments(Convert.ToInt32(pCashUpID), pIsConsolidated);
          if (mUserCashOnHand != null)
          {
            foreach (BelraBex.Structs.UserCashupPayments dp in mUserCashOnHand)
            {
              if (dp.Name == "Total Cash on Hand")
                continue;

              if (dp.PaymentTypeID > 0)
              {
                foreach (SdlPaymentType p in SdlCache.Payments)
                {
                  if (dp.PaymentTypeID == p.PaymentTypeID)
                  {
                    paymentAmount = getPaymentAmount(p.PaymentTypeID, Convert.ToInt32(pCashUpID), pIsConsolidated);
                    if (!SdlCache.IsZero(paymentAmount) || !SdlCache.IsZero(dp.Amount))
                    {
                      mExcel.setCellValue(mRow, 8, dp.Name);
                      mExcel.setCellFormat(mRow, 9, mExcel.getCurrencyFormat());
                      mExcel.setCellValue(mRow, 9, dp.Amount);
                      mExcel.setCellFormat(mRow, 10, mExcel.getCurrencyFormat());
                      mExcel.setCellValue(mRow, 10, paymentAmount);
                      finalComputerTotal = finalComputerTotal + paymentAmount;
                      mRow++;
                    }
                  }
                }
              }

              if (dp.PaymentTypeID < 0)
              {
                paymentAmount = getClosedToAmount(dp.Name, Convert.ToInt32(pCashUpID), pIsConsolidated);
                if (!SdlCache.IsZero(paymentAmount) || !SdlCache.IsZero(dp.Amount))
                {
                  mExcel.setCellValue(mRow, 8, dp.Name);
                  mExcel.setCellFormat(mRow, 9, mExcel.getCurrencyFormat());
                  mExcel.setCellValue(mRow, 9, dp.Amount);
                  mExcel.setCellFormat(mRow, 10, mExcel.getCurrencyFormat());
                  mExcel.setCellValue(mRow, 10, paymentAmount);
                  finalComputerTotal = finalComputerTotal + paymentAmount;
                  mRow++;
                }
              }

              finalTotal = finalTotal + dp.Amount;
            }

            //// Cash on Hand Totals
            mExcel.setRowFontBold(mRow);
            mExcel.setCellFormat(mRow, 9, mExcel.getCurrencyFormat());
            mExcel.setCellFormat(mRow, 10, mExcel.getCurrencyFormat());
            mExcel.setCellValue(mRow, 8, "Total");
            mExcel.setCellValue(mRow, 9, finalTotal);
            mExcel.setCellValue(mRow, 10, finalComputerTotal);
            mRow++;

            //// Cash on Hand - Cash Variance
            mExcel.setRowFontBold(mRow);
            mExcel.setCellFormat(mRow, 9, mExcel.getCurrencyFormat());
            mExcel.setCellValue(mRow, 8, "Difference");
            mExcel.setCellValue(mRow, 9, finalTotal - finalComputerTotal);
            mRow++;
            mRow++;
          }
        }

        // Collapses the groups made in the row loop, and expandALL(false) then restores the list.
        mExcel.collapseRows();
        expandALL(false);
      }
      catch (Exception ex)
      {
        // Errors are logged under CashUpErr and not rethrown, so the sheet keeps whatever rows
        // were already written.
        SdlDB.WriteLog(ex, SdlDB.LogType.CashUpErr);
      }
    }

    /// <summary>
    /// Calculate the total amounts that the computer and the end user have on the Cash Up report.
    /// </summary>
    private void getComputerUserValues(int pCashUpID, bool pIsConsolidated,
      out decimal userCashAmount, out decimal userPayoutAmount,
      out decimal computerCashAmount, out decimal computerPayoutAmount)
    {
      // All four outputs stay zero when no payment entries are returned; the computer figures are
      // fetched only when there is a list.
      userCashAmount = userPayoutAmount = computerCashAmount = computerPayoutAmount = 0;

      List<BelraBex.Structs.UserCashupPayments> ccl = SdlDB.DBServer.LoadUserCashPayments((Int32)pCashUpID, pIsConsolidated);
      if (ccl != null)
      {
        // Get the client entered data.
        userCashAmount = ccl.Sum(p => p.PaymentTypeID > 0 && p.PaymentTypeID == 1 ? p.Amount : 0);
        userPayoutAmount = ccl.Sum(p => p.PaymentTypeID > 0 && p.PaymentTypeID == 20 ? p.Amount : 0);
        // Get the calculated data.
        computerCashAmount = getPaymentAmount(1, Convert.ToInt32(pCashUpID), pIsConsolidated);
        computerPayoutAmount = getPaymentAmount(20, Convert.ToInt32(pCashUpID), pIsConsolidated);
      }
    }

    /// <summary>
    /// Get the Float value and the bill totals from the table of a cashup.
    /// </summary>
    /// <param name="pUserID">A user identifier.</param>
    /// <param name="pCashUpID">A cash up identifier.</param>
    private void getLastRowsData(int pUserID, int pCashUpID)
    {
      // A cash-up number of zero or less leaves the condition empty.
      string userWhere = string.Empty;

      if (pCashUpID > 0)
      {
        userWhere = " T.CashUpNumber=" + pCashUpID.ToString();
      }

      // Transactions are grouped by cash-up number and user. For each group, the subqueries sum
      // FloatReceived and Total from SXCashUps for that number as DECIMAL(19,4).
      string sql = @"SELECT UserID,CashUpNumber,(SELECT SUM(CAST(FloatReceived AS DECIMAL(19,4))) FROM SXCashUps (NOLOCK) WHERE CashUpNumber=T.CashUpNumber),(SELECT SUM(CAST(Total AS DECIMAL(19,4))) FROM SXCashUps (NOLOCK) WHERE CashUpNumber=T.CashUpNumber) FROM SdTransactions T WHERE " + userWhere + " GROUP BY CashUpNumber, UserID ORDER BY CashUpNumber";

      DataSet ds = SdlDB.DBServer.GetDataSet1(sql);
      DataTable dt = SdlDB.GetDataSetTable(ds);

      // Each row overwrites the previous values, so the last row in cash-up number order decides
      // the result. Rows for other users of the same number carry the same sums.
      foreach (DataRow dr in dt.Rows)
      {
        decimal fl = SdlDB.SQLGetDecimal(dr[2]);
        decimal cu = SdlDB.SQLGetDecimal(dr[3]);

        // A positive float is stored negated, for example 200 becomes -200, while zero and
        // negative values are kept as they are.
        if (fl > 0)
          fl = fl * -1;

        mReportTotals.FloatReceived = fl;
        mReportTotals.CashDenomination = cu;
      }
    }

    /// <summary>
    /// Set all the needed variables to setup a row.
    /// </summary>
    private void setLastRowData(string pDesc, decimal pAmount)
    {
      // Writes one bold row at mRow using mFontBold's size, then advances mRow so that repeated
      // calls stack rows.
      mExcel.setRowFontBold(mRow);
      mExcel.setRowFontSize(mRow, (int)mFontBold.Size);

      // Columns 1 to 7 and 10 to 13 are written as empty strings so that only the label and amount
      // show.
      mExcel.setCellValue(mRow, 1, string.Empty);
      mExcel.setCellValue(mRow, 2, string.Empty);
      mExcel.setCellValue(mRow, 3, string.Empty);
      mExcel.setCellValue(mRow, 4, string.Empty);
      mExcel.setCellValue(mRow, 5, string.Empty);
      mExcel.setCellValue(mRow, 6, string.Empty);
      mExcel.setCellValue(mRow, 7, string.Empty);

      mExcel.setCellValue(mRow, 8, pDesc);
      mExcel.setCellFormat(mRow, 9, mExcel.getCurrencyFormat());
      // The amount is written as text with two decimals, for example 1234.5 becomes "1234.50". The
      // decimal separator follows the current culture.
      mExcel.setCellValue(mRow, 9, pAmount.ToString("0.00"));

      mExcel.setCellValue(mRow, 10, string.Empty);
      mExcel.setCellValue(mRow, 11, string.Empty);
      mExcel.setCellValue(mRow, 12, string.Empty);
      mExcel.setCellValue(mRow, 13, string.Empty);

      mRow++;
    }

  }

}
