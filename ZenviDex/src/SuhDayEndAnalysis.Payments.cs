/*
 * Builds the receipts-and-payments section of a day-end spreadsheet, either as one line per
 * payment type or as one line per transaction. getPayments builds a SQL query from the payment and
 * reversal filters that SdlDB.DBServer returns for the current mExport, runs it, and writes each
 * result row into mExcelView. It moves the shared mRow and mCol cursors as it writes, so mRow ends
 * on the last row it wrote. Payment type 20 is split between a general section and a
 * supplier-payment section by whether the transaction has a row in SxInvoiceTransaction. The
 * detailed layout also adds its totals into the form-level running totals.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;
using BelraBex;
using static BelraBex.Enums;
using Newtonsoft.Json.Linq;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhDayEndAnalysis : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Writes the section starting on the row after mRow. pSummarised chooses the grouped
        /// layout (name, quantity, amount, reversals and net per payment type) or the
        /// per-transaction layout with subtotals. pIsSupplierPayment true keeps only type 20 rows
        /// with no linked invoice; false keeps every other type plus type 20 rows that have one.
        /// pInclReversals is used only by the detailed layout, where it also brings in the rows
        /// matched by the reversals filter.
        /// </summary>
        private void getPayments(bool pSummarised, bool pIsSupplierPayment, bool pInclReversals)
        {
            // Holds the forex symbol of the current detailed row and is used only to build that
            // row's number format.
            string mCurr = "";

            // The summarised layout uses mQty and mGtotal as section totals. The detailed layout
            // uses xTotal, mTax and mGtotal as the totals of its three amount columns. mCash and
            // mPayouts feed the one-off Cash Balance row.
            decimal xTotal = 0;
            int mQty = 0;
            decimal mExcl = decimal.Zero;
            decimal mTax = decimal.Zero;
            decimal mGtotal = decimal.Zero;
            decimal mCash = decimal.Zero;
            decimal mPayouts = decimal.Zero;
            // Set once the Cash Balance row has been written, so that row appears at most once.
            bool noCashBal = false;

            try
            {
                string mSql;
                if (pSummarised)
                {
                        // Column 3 is a correlated subquery that rewrites the reversals filter
                        // onto alias T, limits it to the same payment type, sums it and negates
                        // it. The ORDER BY puts types 1 and 20 ahead of all others, and the Cash
                        // Balance step below depends on both being summed before any other type
                        // arrives.
                        mSql = "SELECT  (SELECT SdlPaymentTypes.Name FROM SdlPaymentTypes WHERE SdlPaymentTypes.PaymentTypeID = SdTransactions.PaymentTypeID AND SdTransactions.PaymentTypeID IS NOT NULL) AS Payment," +
                            "ISNULL(SUM(SdTransactions.Quantity), 0),SUM(SdTransactions.Amount),(SELECT (SUM(T.Amount) * -1) FROM SdTransactions T" +
                                SdlDB.DBServer.GetReversalsSQL(mExport).Replace("SdTransactions","T") + " AND T.PaymentTypeID IS NOT NULL AND " +
                                    "T.PaymentTypeID=SdTransactions.PaymentTypeID),SdTransactions.PaymentTypeID " +
                             " FROM SdTransactions" + SdlDB.DBServer.GetPaymentsSQL(mExport) + (!pIsSupplierPayment ? " AND  ((SdTransactions.PaymentTypeID <> " + 20 +
                             ") OR ((SdTransactions.PaymentTypeID = " + 20 + ") AND ((SELECT TOP 1 X.InvoiceID FROM SxInvoiceTransaction X WHERE X." +
                             "TransactionID = SdTransactions.TransactionID) IS NOT NULL)))" : " AND  ((SdTransactions.PaymentTypeID = " + 20 + ") AND ((SELECT TOP 1 X.InvoiceID FROM SxInvoiceTransaction X WHERE X." +
                             "TransactionID = SdTransactions.TransactionID) IS NULL))") + " GROUP BY SdTransactions.PaymentTypeID " + " ORDER BY " +
                             " CASE WHEN (SdTransactions.PaymentTypeID=" + 1 + " OR SdTransactions.PaymentTypeID=" + 20 +
                             ") THEN 0 ELSE 1 END,SdTransactions.PaymentTypeID";

                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow,1, (!pIsSupplierPayment ? "Receipts & Payments" : "Receipts & Supplier Payments"));

                    foreach (DataRow r in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mSql)).Rows)
                    {
                        // The net for a type is its amount plus the negated reversals. For
                        // example, 500 taken and 50 reversed give 500 + (-50) = 450.
                        mExcl = SdlDB.SQLGetDecimal(r[2]) + SdlDB.SQLGetDecimal(r[3]);

                        if (SdlDB.SQLGetId(r[4]) == 20)
                        {
                            mPayouts = mPayouts + mExcl;
                        }
                        else if (SdlDB.SQLGetId(r[4]) == 1)
                        {
                            mCash = mCash + mExcl;
                        }
                        else if (!noCashBal && mPayouts > decimal.Zero)
                        {
                            // Reached on the first type other than 1 and 20, and only when payouts
                            // sum above zero. The balance row goes above that type's line and
                            // holds cash plus payouts, so cash 1000 and payouts 200 give 1200.
                            // With no positive payouts, no balance row is written.
                            noCashBal = true;
                            mRow++;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, 3, "Cash Balance");
                            mExcelView.setCellValue(mRow, 5, (mPayouts + mCash));
                        }

                        mRow++;
                        mCol = 1;
                        // Columns 1 to 5 hold the name, the quantity, the raw amount, the negated
                        // reversals and the net.
                        mExcelView.setCellValue(mRow,mCol++ ,SdlDB.SQLGetString(r[0]).Trim());
                        mExcelView.setCellValue(mRow,mCol++ ,SdlDB.SQLGetId(r[1]));
                        mExcelView.setCellValue(mRow,mCol++ , SdlDB.SQLGetDecimal(r[2]));
                        mExcelView.setCellValue(mRow,mCol++ , SdlDB.SQLGetDecimal(r[3]));
                        mExcelView.setCellValue(mRow,mCol++ , mExcl);

                        // In this layout the quantity and net are kept only for the Total Receipts
                        // row; the form-level totals are not updated.
                        mQty = mQty + SdlDB.SQLGetId(r[1]);
                        mGtotal = mGtotal + mExcl;
                    }

                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 1, "Total Receipts");
                    mExcelView.setCellValue(mRow, 2, mQty);
                    mExcelView.setCellValue(mRow, 5, mGtotal);
                }
                else
                {
                    // By index, the detailed query returns Tax1 at 9, Amount at 10, ForexAmount at
                    // 11, ForexSymbol at 12, the creating user's name at 13, Cancel_TransactionID
                    // at 16, PaymentTypeID at 17, Reversed_SalesReconID at 18, Amount minus Tax1
                    // at 19, the cancelled transaction's SalesReconID at 20 and DateChanged at 21.
                    // With pInclReversals, the WHERE keyword is stripped from both filters so they
                    // can be joined with OR under one WHERE, and the supplier clause then applies
                    // to both.
                    mSql = "SELECT  SdTransactions.TransactionID,SdTransactions.DateCreated,SdTransactions.BankDate,(SELECT SdlPaymentTypes.Name FROM SdlPaymentTypes WHERE " +
                            "SdlPaymentTypes.PaymentTypeID = SdTransactions.PaymentTypeID AND SdTransactions.PaymentTypeID IS NOT NULL) AS Payment," +
                            "CASE WHEN (SdTransactions.PaymentTypeID=" + 20 + ") THEN SdTransactions.PayoutReason ELSE SdTransactions.Comments END," +
                            "SdTransactions.ReservationID,(SELECT (C.Lastname + ' ' + C.Firstname) FROM " + SdlCache.GetSharedTableName("SdContacts") +
                            " C INNER JOIN SdReservations ON C.ContactID = SdReservations.ContactID WHERE SdReservations.ReservationID" +
                            " = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Guest,(SELECT GroupName FROM SdReservations WHERE" +
                            " SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Grp,(SELECT A.Name" +
                            " FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A WHERE A.AccountID = SdTransactions.AccountID AND SdTransactions.AccountID" +
                            " IS NOT NULL ) AS Account,SdTransactions.Tax1,SdTransactions.Amount,SdTransactions.ForexAmount,SdTransactions.ForexSymbol,(SELECT" +
                            " (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.UserID) AS UserName,(SELECT" +
                            " (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.Change_UserID AND SdTransactions.Change_UserID" +
                            " IS NOT NULL) AS EditUser,SdTransactions.ChangeReason,SdTransactions.Cancel_TransactionID,SdTransactions.PaymentTypeID,SdTransactions.Reversed_SalesReconID" +
                        ",(SdTransactions.Amount - SdTransactions.Tax1),(SELECT R.SalesReconID FROM SdTransactions R WHERE R.TransactionID = SdTransactions.Cancel_TransactionID),DateChanged FROM SdTransactions" +
                            (pInclReversals ? " WHERE ((" + SdlDB.DBServer.GetPaymentsSQL(mExport).Replace("WHERE", "") +") OR (SdTransactions.PaymentTypeID IS NOT NULL AND " +
                            SdlDB.DBServer.GetReversalsSQL(mExport).Replace("WHERE","") + "))" : SdlDB.DBServer.GetPaymentsSQL(mExport))
                            + (!pIsSupplierPayment ? " AND  ((SdTransactions.PaymentTypeID <> " + 20 + ") OR ((SdTransactions.PaymentTypeID = "
                            + 20 + ") AND ((SELECT TOP 1 X.InvoiceID FROM SxInvoiceTransaction X WHERE X.TransactionID = SdTransactions." +
                            "TransactionID) IS NOT NULL)))" : " AND  ((SdTransactions.PaymentTypeID = " + 20 + ") AND ((SELECT TOP 1 X.InvoiceID" +
                            " FROM SxInvoiceTransaction X WHERE X.TransactionID = SdTransactions." + "TransactionID) IS NULL))") +
                            " ORDER BY SdTransactions.UserID, SdTransactions.ReservationID, SdTransactions.PaymentTypeID";

                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    // Writes the title and moves past it so createHeader starts on the next row.
                    // pInclReversals is passed along because reversal rows get an extra column.
                    mExcelView.setCellValue(mRow++, 1, (!pIsSupplierPayment ? "Receipts & Payments" : "Receipts & Supplier Payments"));

                    createHeader(true, pInclReversals);

                    // These names do not match their contents: mAmount reads column 9 (Tax1),
                    // mTax1 reads column 10 (Amount), and mForex reads column 19 (Amount minus
                    // Tax1).
                    decimal mTax1 = decimal.Zero;
                    decimal mAmount = decimal.Zero;
                    decimal mForex = decimal.Zero;
                    decimal mCashTot = decimal.Zero;
                    decimal mPayout = decimal.Zero;
                    decimal mPaymentTypeTot = decimal.Zero;
                    decimal mPaymentTypeTax = decimal.Zero;
                    decimal mPaymentTypeExcl = decimal.Zero;

                    string mPaymentType = "";
                    string mPaymentTypeCode = "";
                    bool mFirstPaymentType = true;
                    // The first sheet row of the current outline group, passed to mExcelView.group
                    // when the group closes.
                    int groupRowStart = 0;

                    mExcelView.setColWidth(10,12);
                    mExcelView.setColWidth(11,12);
                    mExcelView.setColWidth(12,12);

                    foreach (DataRow r in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mSql)).Rows)
                    {
                        mRow++;
                        mCol = 1;

                        // The group key is column 13, the creating user's name. Because the query
                        // orders by UserID first, each user's rows arrive together and form one
                        // group.
                        mPaymentTypeCode = SdlDB.SQLGetString(r[13]).Trim();

                        // The first row only opens a group; no subtotal is written yet.
                        if (mFirstPaymentType)
                        {
                            groupRowStart = mRow;
                            mPaymentType = mPaymentTypeCode;
                            mFirstPaymentType = false;
                        }
                        else if (mPaymentType != mPaymentTypeCode)
                        {
                            // The subtotal goes on the row already reserved for the current
                            // record, before that record's values are added, so it covers only the
                            // previous group. For example, with a group on rows 5 and 6 and a new
                            // key at mRow 7, the subtotal lands on 7, the cash or payout total on
                            // 9, group(5,9) runs, and the new record goes on 11.
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, 10, mPaymentTypeTot);
                            mExcelView.setCellValue(mRow, 11, mPaymentTypeExcl);
                            mExcelView.setCellValue(mRow, 12, mPaymentTypeTax);
                            mExcelView.setCellValue(mRow, 14, mPaymentType);

                            // Non-supplier sections show a Cash Total and add it to mCashTotal;
                            // supplier sections show a Payout Total and add it to mPayoutsTotal.
                            if (!pIsSupplierPayment)
                            {
                                mRow = mRow + 1;
                                mRow = mRow + 1;
                                mExcelView.setRowFontBold(mRow);
                                mExcelView.setCellValue(mRow, 10, "Cash Total");
                                mExcelView.setCellValue(mRow++, 12, mCashTot);
                                mCashTotal = mCashTotal + mCashTot;
                            }
                            else
                            {
                                mRow = mRow + 1;
                                mRow = mRow + 1;
                                mExcelView.setRowFontBold(mRow);
                                mExcelView.setCellValue(mRow, 10, "Payout Total");
                                mExcelView.setCellValue(mRow++, 12, mPayout);
                                mPayoutsTotal = mPayoutsTotal + mPayout;
                            }

                            mExcelView.group(groupRowStart, mRow - 1);

                            groupRowStart = mRow + 1;
                            mRow = mRow + 1;

                            // Clears the group accumulators so the new group starts from zero
                            // before the current row is added below.
                            mPaymentTypeTax = decimal.Zero;
                            mPaymentTypeTot = decimal.Zero;
                            mPaymentTypeExcl = decimal.Zero;
                            mCashTot = decimal.Zero;
                            mPayout = decimal.Zero;
                            mPaymentType = mPaymentTypeCode;
                        }

                        mAmount = SdlDB.SQLGetDecimal(r[9]);
                        mTax1 = SdlDB.SQLGetDecimal(r[10]);
                        mForex = SdlDB.SQLGetDecimal(r[19]);

                        int mReconId = SdlDB.SQLGetId(r[18]);
                        // Rows whose Reversed_SalesReconID equals mExport.RecondID have all three
                        // amounts negated before any totals are taken, so they subtract from every
                        // sum.
                        if (mReconId == mExport.RecondID)
                        {
                            mAmount = mAmount * decimal.MinusOne;
                            mTax1 = mTax1 * decimal.MinusOne;
                            mForex = mForex * decimal.MinusOne;
                        }
                 
                        // The column 10 subtotal sums mForex, column 11 sums mAmount and column 12
                        // sums mTax1, matching where each row writes these values.
                        mPaymentTypeTax = mPaymentTypeTax + mTax1;
                        mPaymentTypeExcl = mPaymentTypeExcl + mAmount;
                        mPaymentTypeTot = mPaymentTypeTot + mForex; 

                        mExcelView.setCellValue(mRow,mCol++ , SdlDB.SQLGetId(r[0]));
                        mExcelView.setCellValue(mRow,mCol++ , (SdlDB.SQLGetDateTime(r[1])).ToString());
                        // The date format is set on column 3 before BankDate is written there as a
                        // dd/MM/yyyy string, while DateCreated uses the default ToString.
                        mExcelView.setCellFormat(mRow, mCol, "dd/MM/yyyy");
                        mExcelView.setCellValue(mRow,mCol++ ,(SdlDB.SQLGetDateTime(r[2])).ToString("dd/MM/yyyy"));
                        mExcelView.setCellValue(mRow,mCol++ ,SdlDB.SQLGetString(r[3]).Trim());
                        mExcelView.setCellValue(mRow,mCol++ ,SdlDB.SQLGetString(r[4]).Trim());
                        // A value of -1 from SQLGetId is shown as an empty cell; columns 17 and 18
                        // follow the same rule.
                        mExcelView.setCellValue(mRow,mCol++ , SdlDB.SQLGetId(r[5]) != -1 ? SdlDB.SQLGetId(r[5]).ToString() : "");
                        mExcelView.setCellValue(mRow,mCol++ , SdlDB.SQLGetString(r[6]).Trim());
                        mExcelView.setCellValue(mRow,mCol++ , SdlDB.SQLGetString(r[7]).Trim());
                        mExcelView.setCellValue(mRow,mCol++ , SdlDB.SQLGetString(r[8]).Trim());
                        mExcelView.setCellValue(mRow,mCol++ , mForex);
                        mExcelView.setCellValue(mRow,mCol++ , mAmount);
                        mExcelView.setCellValue(mRow,mCol++ , mTax1);
                        mCurr = SdlDB.SQLGetString(r[12]);
                        // The symbol becomes part of a custom numeric format ahead of " 0.00", so
                        // the cell holds text showing the forex amount with two decimals after the
                        // symbol.
                        mExcelView.setCellValue(mRow,mCol++ , SdlDB.SQLGetDecimal(r[11]).ToString(mCurr + " 0.00"));
                        mExcelView.setCellValue(mRow,mCol++ , mPaymentTypeCode);
                        mExcelView.setCellValue(mRow,mCol++ , SdlDB.SQLGetString(r[14]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetString(r[15])).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(r[16]) != -1 ? SdlDB.SQLGetId(r[16]).ToString() : "");
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(r[20]) != -1 ? SdlDB.SQLGetId(r[20]).ToString() : "");
                       
                        // The extra column is written only for rows negated above, and only when
                        // reversals are included.
                        if (pInclReversals && mReconId == mExport.RecondID)
                        {
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(r[21]) != SqlDateTime.MinValue ? SdlDB.SQLGetDateTime(r[21]).ToString() : "");
                        }

                        // Rows that cancel another transaction are shown in red.
                        if (SdlDB.SQLGetId(r[16]) > 0)
                        {
                            mExcelView.setRowFontColor(mRow, Color.Red);
                        }

                        // The payout and cash totals both add mTax1, which is the Amount column,
                        // for types 20 and 1 respectively.
                        if (SdlDB.SQLGetId(r[17]) == 20)
                        {
                            mPayout = mPayout + mTax1;
                        }

                        if (SdlDB.SQLGetId(r[17]) == 1)
                        {
                            mCashTot = mCashTot + mTax1;
                        }

                        // The grand totals follow the same column mapping as the subtotals: xTotal
                        // from mForex, mTax from mAmount and mGtotal from mTax1.
                        xTotal = xTotal + mForex;
                        mTax = mTax + mAmount;
                        mGtotal = mGtotal + mTax1;
                    }

                    // Closes the last group. If the query returned no rows, there is no group to
                    // close and this block is skipped.
                    if (!mFirstPaymentType)
                    {
                    // Closes the last group the same way as the in-loop closing, writing the
                    // subtotal, then the cash or payout total, then the outline group.
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 10, mPaymentTypeTot);
                    mExcelView.setCellValue(mRow, 11, mPaymentTypeExcl);
                    mExcelView.setCellValue(mRow, 12, mPaymentTypeTax);
                    mExcelView.setCellValue(mRow, 14, mPaymentType);

                    if (!pIsSupplierPayment)
                    {
                        mRow = mRow + 1;
                        mRow = mRow + 1;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellValue(mRow, 10, "Cash Total");
                        mExcelView.setCellValue(mRow++, 12, mCashTot);
                        mCashTotal = mCashTotal + mCashTot;
                    }
                    else
                    {
                        mRow = mRow + 1;
                        mRow = mRow + 1;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellValue(mRow, 10, "Payout Total");
                        mExcelView.setCellValue(mRow++, 12, mPayout);
                        mPayoutsTotal = mPayoutsTotal + mPayout;
                    }

                    mExcelView.group(groupRowStart, mRow - 1);
                    }

                    // The grand total row is written even when the query returns no rows, in which
                    // case it shows zeros.
                    mRow = mRow + 1;

                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setColWidth(9,15);
                    mExcelView.setCellValue(mRow, 9, "Total Receipts");
                    mExcelView.setCellValue(mRow, 10, xTotal);
                    mExcelView.setCellValue(mRow, 11, mTax);
                    mExcelView.setCellValue(mRow, 12, mGtotal);

                    // mQty is never increased in this layout, so mTotalQty is unchanged; the three
                    // amount totals go into mTotalExcl, mTotalTax and mTotal.
                    mTotalQty = mTotalQty + mQty;
                    mTotalExcl = mTotalExcl + xTotal;
                    mTotalTax = mTotalTax + mTax;
                    mTotal = mTotal + mGtotal;
                }
            }
            catch (Exception ex)
            {
                // Any failure while querying or writing is rethrown with this message, keeping the
                // original exception as the inner exception.
                throw new Exception("Could not get transactions", ex);
            }
        }

        /// <summary>
        /// Delegates to the two-argument overload, passing ReversalTypes.None.
        /// </summary>
        private void getReversals(bool pSummarised)
        {
            getReversals(pSummarised, ReversalTypes.None);
        }

    }
}
