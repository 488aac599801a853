/*
 * Builds the text lines of a point-of-sale cash-up report, 40 characters wide, and fills a Totals
 * object with the same figures. SummaryReportForPOS drives the report: header, then sales,
 * postings to accounts and reservations, expenses, payments with pay-outs and float lines,
 * gratuities and commission. Each section comes from getSummaryReportNewDataTable or
 * getSummaryReportPayOuts as rows of id, name, description and summed amount. getTransactionFilter
 * adds the WHERE clause that splits transactions by where they were posted, and GetPosCashupLine
 * formats each labelled amount. A consolidated run prints mostly section totals; a detailed run
 * prints one line per product, levy, expense or payment type plus subtotals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SharedUtils
{
    public partial class SuhCashUp : JalvaVel.FormTemplate
    {
        #region Cashups

        /// <summary>
        /// Returns the report lines for one cash-up and passes the computed figures back through
        /// pTotals. pConsolidated switches between a compact block of section totals and a detailed
        /// listing. pDoHeader only matters in consolidated mode, where it decides whether the
        /// venue, title and date lines come before the cash-up identification lines.
        /// </summary>
        public List<string> SummaryReportForPOS(int pUserID, int pCashUpID, bool pConsolidated, out Totals pTotals, bool pDoHeader = true)
        {
            // pTotals is assigned first so that the early return below still hands back a fresh
            // object.
            pTotals = new Totals();
            List<string> result = new List<string>();

            // Outside the POS app, or with no terminal, the report is an empty list and pTotals
            // stays as freshly created.
            if ((SdlDB.CurrentApp != SdlDB.SdlApps.Pos) || (mPosTerm == null))
            {
                return result;
            }

            DataTable dt;
            // amt is reused as a scratch value by several sections, so each section resets or
            // overwrites it before use.
            decimal amt = 0, grossSales = 0, expTotal = 0;
            decimal paid, total = 0, totalSales = 0, totalForex = 0;
            decimal totalCash = 0, totalCreditCard = 0, totalBankTransfer = 0, totalOtherPayments = 0;
            decimal tmpAccPostAmt = 0, totalCommissionDue = 0;

            string headerStr = "";
            decimal floatReceived, floatCountedReceived;
            bool floatControlledPOSAssistant = false;
            bool cashBalanceAdded = false;
            bool payOutsAdded = false;
            int floatStatementIndex = 0;
            // The cash-up's date and time feed every header variant below, so it is read once
            // here.
            var CashupDateTime = getCashUpDate(pCashUpID, false);

            if (pConsolidated)
            {
                // With pDoHeader false only the ID, Nr and Time lines are printed, so several
                // consolidated cash-ups can share one venue header.
                if (pDoHeader)
                {
                    headerStr = SdlCache.ActiveVenueName + " " + SdlCache.ActiveVenueVATRegNo;
                    result.Add(SdlCache.WrapText(headerStr, 40));
                    result.Add(SdlCache.WrapText("Cash-Ups Report", 40));
                    result.Add(SdlCache.WrapText("Date:" + CashupDateTime.Date.ToString("dd MMM yyyy"), 40));
                    result.Add("\n");
                    result.Add(SdlCache.WrapText("ID:" + SdlCache.DisplayName(pUserID), 40));
                    result.Add(SdlCache.WrapText("Nr:" + pCashUpID.ToString(), 40));
                    result.Add(SdlCache.WrapText("Time:" + CashupDateTime.ToString("HH:mm:ss"), 40));
                }
                else
                {
                    result.Add(SdlCache.WrapText("ID:" + SdlCache.DisplayName(pUserID), 40));
                    result.Add(SdlCache.WrapText("Nr:" + pCashUpID.ToString(), 40));
                    result.Add(SdlCache.WrapText("Time:" + CashupDateTime.ToString("HH:mm:ss"), 40));
                }
            }
            else
            {
                // The detailed header fits on two lines: cash-up number and user name, then date
                // and time, followed by a blank gap.
                headerStr = "Cash Up " + pCashUpID.ToString() + ":" + SdlCache.DisplayName(pUserID);
                result.Add(SdlCache.WrapText(headerStr, 40));
                result.Add(SdlCache.WrapText(CashupDateTime.Date.ToString("dd MMM yyyy") + " " + CashupDateTime.ToString("HH:mm:ss"), 40));
                result.Add("\n\n");
            }

            // When ExcludeCheckBox is checked, the sales, postings and expenses sections are
            // skipped and their totals stay as new Totals left them; payments, gratuities and
            // commission are still reported.
            if (!ExcludeCheckBox.Checked)
            {
                // Product charges not posted to an account or reservation, summed per category,
                // and the levies below with the same filter, together make up grossSales.
                dt = getSummaryReportNewDataTable(summaryReportTransType.Charges, pUserID, pCashUpID, transFilter.ChargesNotPosted, true);
                foreach (DataRow row in dt.Rows)
                {
                    amt = SdlDB.SQLGetDecimal(row[3]);
                    grossSales += amt;
                    if (!pConsolidated)
                    {
                        result.Add(GetPosCashupLine(SdlDB.SQLGetString(row[1]), amt, false));
                    }
                }

                dt = getSummaryReportNewDataTable(summaryReportTransType.Levies, pUserID, pCashUpID, transFilter.ChargesNotPosted, false);
                foreach (DataRow row in dt.Rows)
                {
                    amt = SdlDB.SQLGetDecimal(row[3]);
                    grossSales += amt;
                    if (!pConsolidated)
                    {
                        result.Add(GetPosCashupLine(SdlDB.SQLGetString(row[1]), amt, false));
                    }
                }

                // Consolidated mode takes the sales figure from its own query rather than
                // grossSales. It filters on cash-up number only, not on pUserID, and keeps product
                // or levy rows that are not posted. As an aggregate without GROUP BY it yields one
                // row, so the loop below runs once.
                if (pConsolidated)
                {
                    string sql = "SELECT SUM(Amount) FROM SdTransactions TT " +
                        " WHERE CashUpNumber=" + pCashUpID.ToString() +
                        " AND (TT.ProductID IS NOT NULL OR TT.LevyID IS NOT NULL) " +
                        " AND  (TT.PosTabID IS NULL OR TT.ReservationID IS NULL) " +
                        " AND (TT.PosTabID IS NULL OR TT.AccountID IS NULL) " +
                        " AND ((SELECT SdPosTabs.ExternalReservationID " +
                        " FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NULL) " +
                        " AND ((SELECT SdPosTabs.ExternalAccountID " +
                        " FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NULL)";

                    DataTable dtTx = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                    if (dtTx.Rows != null)
                    {
                        foreach (DataRow dr in dtTx.Rows)
                        {
                            totalSales += SdlDB.SQLGetDecimal(dr.ItemArray[0]);
                            result.Add(GetPosCashupLine("Sales", totalSales, false));
                            pTotals.TotalSales += totalSales;
                        }
                    }
                }
                else
                {
                    // In detailed mode the sales figure is the sum of the per-category and
                    // per-levy lines just printed.
                    totalSales = grossSales;
                    result.Add(GetPosCashupLine("Total Sales", grossSales, true));
                }

                // amt still holds the last levy row from above, so it is cleared before it becomes
                // the running total of account postings.
                amt = 0m;
                dt = getSummaryReportNewDataTable(summaryReportTransType.Charges, pUserID, pCashUpID, transFilter.PostedToAccount, true);
                foreach (DataRow row in dt.Rows)
                {
                    amt += SdlDB.SQLGetDecimal(row[3]);
                    if (!pConsolidated)
                    {
                        result.Add(GetPosCashupLine(SdlDB.SQLGetString(row[1]), SdlDB.SQLGetDecimal(row[3]), false));
                    }
                }
                dt = getSummaryReportNewDataTable(summaryReportTransType.Levies, pUserID, pCashUpID, transFilter.PostedToAccount, false);
                foreach (DataRow row in dt.Rows)
                {
                    amt += SdlDB.SQLGetDecimal(row[3]);
                    if (!pConsolidated)
                    {
                        result.Add(GetPosCashupLine(SdlDB.SQLGetString(row[1]), SdlDB.SQLGetDecimal(row[3]), false));
                    }
                }

                // The account-postings subtotal appears only in detailed mode and only when
                // something was posted.
                if (amt != 0 && !pConsolidated)
                {
                    result.Add(GetPosCashupLine("Total Posted to Accounts", amt, true));
                }

                // The account total is saved before amt is reused for reservation postings.
                // tmpAccPostAmt later feeds "Sales + Postings + Levies", TotalSales, Balance and
                // Total.
                tmpAccPostAmt = amt;
                amt = 0m;
                dt = getSummaryReportNewDataTable(summaryReportTransType.Charges, pUserID, pCashUpID, transFilter.PostedToReservation, true);
                foreach (DataRow row in dt.Rows)
                {
                    amt += SdlDB.SQLGetDecimal(row[3]);
                    if (!pConsolidated)
                    {
                        result.Add(GetPosCashupLine(SdlDB.SQLGetString(row[1]), SdlDB.SQLGetDecimal(row[3]), false));
                    }
                }
                dt = getSummaryReportNewDataTable(summaryReportTransType.Levies, pUserID, pCashUpID, transFilter.PostedToReservation, false);
                foreach (DataRow row in dt.Rows)
                {
                    amt += SdlDB.SQLGetDecimal(row[3]);
                    if (!pConsolidated)
                    {
                        result.Add(GetPosCashupLine(SdlDB.SQLGetString(row[1]), SdlDB.SQLGetDecimal(row[3]), false));
                    }
                }

                // Reservation postings are fetched either way, but only added to tmpAccPostAmt and
                // printed when mShowPostingsToReservations is set. Example: accounts 100 and
                // reservations 40 give Total Postings 140 with the flag on, and tmpAccPostAmt
                // stays 100 with it off.
                if (mShowPostingsToReservations)
                {
                    tmpAccPostAmt += amt;
                    if (!pConsolidated && amt != 0) result.Add(GetPosCashupLine("Total Posted to Reservations", amt, true));
                    if (!pConsolidated && tmpAccPostAmt != 0) result.Add(GetPosCashupLine("Total Postings", tmpAccPostAmt, true));
                }

                // Consolidated mode prints the combined postings once, as a plain line, and only
                // when non-zero.
                if (pConsolidated && tmpAccPostAmt != 0) result.Add(GetPosCashupLine("Posting", tmpAccPostAmt, false));

                // This assignment replaces whatever the consolidated loop added earlier. In
                // non-consolidated mode totalSales holds the gross sales, so TotalSales here is
                // the printed "Sales + Postings + Levies".
                pTotals.TotalSales = totalSales + tmpAccPostAmt;
                // Example: grossSales 150 and postings 140 print "Sales + Postings + Levies" as
                // 290.
                if (!pConsolidated) result.Add(GetPosCashupLine("Sales + Postings + Levies", grossSales + tmpAccPostAmt, true));

                //Expenses
                dt = getSummaryReportNewDataTable(summaryReportTransType.Expenses, pUserID, pCashUpID, transFilter.All, false);
                // Each expense row's sum is printed in detailed mode and added to expTotal. The
                // query leaves out expense types that are treated as payments, and the gratuity
                // type, so those amounts are counted only in their own sections.
                foreach (DataRow row in dt.Rows)
                {
                    amt = SdlDB.SQLGetDecimal(row[3]);
                    expTotal += amt;
                    if (!pConsolidated)
                    {
                        result.Add(GetPosCashupLine(SdlDB.SQLGetString(row[1]), amt, false));
                    }
                }

                // Unlike postings, the consolidated Expenses line is printed even when expTotal is
                // zero.
                if (pConsolidated)
                {
                    result.Add(GetPosCashupLine("Expenses", expTotal, false));
                }

                if (!pConsolidated && expTotal != 0) result.Add(GetPosCashupLine("Total Expenses", expTotal, true));

                pTotals.TotalExpenses = expTotal;
            }

            // TotalRevenue combines sales-plus-postings with expenses; it is computed before the
            // payments section, which never changes either input.
            pTotals.TotalRevenue = pTotals.TotalSales + pTotals.TotalExpenses;

            // Payment rows are fetched before the float lines are added, but they are only walked
            // after the float check below.
            dt = getSummaryReportNewDataTable(summaryReportTransType.Payments, pUserID, pCashUpID, transFilter.All, false);
            floatReceived = 0m;
            floatCountedReceived = 0m;
            floatControlledPOSAssistant = false;
            // The float check looks up the logged-in user (SdlCache.ActiveUserID), not pUserID.
            // Without float control, or when the float amounts can't be read, the loop stops and
            // no float lines are printed.
            foreach (SdlUser user in SdlCache.Users)
            {
                if (user.UserID == SdlCache.ActiveUserID)
                {
                    if (!user.FloatControl) break;

                    floatControlledPOSAssistant = true;
                    if (!getCashupFloatAmounts(pCashUpID, out floatReceived, out floatCountedReceived)) break;

                    result.Add(GetPosCashupLine("Float Received", floatReceived, false));
                    // floatStatementIndex points just past "Float Received"; the payments loop may
                    // move it later, and Cash On Hand and Short / Over are inserted there at the
                    // end.
                    floatStatementIndex = result.Count;
                    break;
                }
            }

            // The query orders payment type IDs 1 and 20 first, so the pay-outs block and the
            // moved float index come right after the first of those rows.
            foreach (DataRow row in dt.Rows)
            {
                paid = SdlDB.SQLGetDecimal(row[3]);

                // Rows whose expense type (column 6) is 6 are counted as bank transfers whatever
                // their payment type. All other rows are bucketed by payment type ID (column 0),
                // and any unlisted ID falls into totalOtherPayments.
                if (SdlDB.SQLGetId(row[6]) == 6)
                {
                    totalBankTransfer += paid;
                }
                else
                {
                    switch (SdlDB.SQLGetId(row[0]))
                    {
                        case 20:
                            totalForex += paid;
                            break;
                        case 1:
                            totalCash += paid;
                            break;
                        case 2:
                            totalCreditCard += paid;
                            break;
                        case 4:
                        case 8:
                        case 9:
                            totalBankTransfer += paid;
                            break;
                        case 3:
                        case 5:
                        case 7:
                        case 14:
                        case 15:
                        case 16:
                            totalOtherPayments += paid;
                            break;
                        default:
                            totalOtherPayments += paid;
                            break;
                    }
                }

                // The "Cash Balance" line, totalForex plus totalCash so far, is printed at most
                // once: at the first row after which totalForex is positive. It comes before that
                // row's own line.
                if (!cashBalanceAdded && (totalForex > 0))
                {
                    cashBalanceAdded = true;
                    if (!pConsolidated)
                    {
                        result.Add(GetPosCashupLine("Cash Balance", totalForex + totalCash, true));
                    }
                }

                total += paid;
                // Consolidated mode leaves out payment rows with a zero sum; detailed mode prints
                // them all.
                if (!pConsolidated || (paid != 0))
                {
                    result.Add(GetPosCashupLine(SdlDB.SQLGetString(row[1]), paid, false));
                    var payMethodID = SdlDB.SQLGetId(row[0]);
                    if (payMethodID == 1 || payMethodID == 20)
                    {
                        // Pay-outs are fetched only for the first row with ID 1 or 20. Later
                        // matches get an empty table, so no pay-outs are repeated, but the float
                        // index still moves past that row. Reassigning dt here does not disturb
                        // the outer loop, because foreach already holds the enumerator of the
                        // original rows.
                        dt = payOutsAdded ? new DataTable() : getSummaryReportPayOuts(pUserID, pCashUpID);
                        payOutsAdded = true;
                        foreach (DataRow datarow in dt.Rows)
                        {
                            // paid is overwritten with each pay-out sum; it is added to totalForex
                            // but not to total, because total was updated before this block.
                            paid = SdlDB.SQLGetDecimal(datarow[3]);
                            totalForex += paid;
                            result.Add(GetPosCashupLine(SdlDB.SQLGetString(datarow[1]), paid, false));
                        }
                        floatStatementIndex = result.Count;
                    }
                }
            }

            // The two float lines are inserted only for a float-controlled user whose float
            // amounts were read. Example: float received 500 and counted 480 give Cash On Hand 480
            // and Short / Over 20.
            if (floatStatementIndex > 0 & floatControlledPOSAssistant)
            {
                result.Insert(floatStatementIndex, GetPosCashupLine("Cash On Hand", floatCountedReceived, false));
                result.Insert(floatStatementIndex + 1, GetPosCashupLine("Short / Over ", (floatReceived - floatCountedReceived), false));
            }

            // allReceipts adds totalForex (pay-outs and ID 20 payments) to total, the sum of all
            // payment rows. Example: total 600 and totalForex 30 give Total Receipts 630.
            decimal allReceipts = total + totalForex;

            if (!pConsolidated) result.Add(GetPosCashupLine("Total Receipts", allReceipts, true));

            pTotals.TotalCash = totalCash;
            pTotals.TotalCreditCard = totalCreditCard;
            pTotals.TotalBankTransfer = totalBankTransfer;
            // TotalPayOuts takes totalForex, which holds both pay-out rows and payment rows with
            // ID 20.
            pTotals.TotalPayOuts = totalForex;
            pTotals.TotalOtherPayments = totalOtherPayments;

            //Gratuities
            decimal tip = 0m;
            // Gratuities are rows of expense type 26 only, which the Expenses query leaves out, so
            // each amount shows up in just one section.
            dt = getSummaryReportNewDataTable(summaryReportTransType.Gratuities, pUserID, pCashUpID, transFilter.All, false);
            foreach (DataRow row in dt.Rows)
            {
                amt = SdlDB.SQLGetDecimal(row[3]);
                tip += amt;
                if (!pConsolidated)
                {
                    result.Add(GetPosCashupLine(SdlDB.SQLGetString(row[1]), amt, false));
                }
            }

            if (!pConsolidated)
            {
                // The detailed line labelled "Total Receipts - Gratuities" adds the tips to
                // allReceipts.
                result.Add(GetPosCashupLine("Total Receipts - Gratuities", allReceipts + tip, true));
            }
            if (pConsolidated && tip != 0)
            {
                result.Add(GetPosCashupLine("Gratuity", tip, false));
            }
            if (pConsolidated)
            {
                // The consolidated Balance is sales, postings, expenses, the four payment buckets
                // and tips, without totalForex. Example: sales 150, postings 140, expenses -20,
                // payments 300 and tips 10 give 580.
                result.Add(GetPosCashupLine("Balance", totalSales + tmpAccPostAmt + expTotal + (totalCash + totalCreditCard + totalBankTransfer + totalOtherPayments + tip), false));
            }

            // Commission is reported only when the user whose cash-up this is, not the logged-in
            // user, has a commission percentage above zero. It sums expense types 27, 28 and 29
            // for the whole cash-up, and the aggregate returns one row.
            if (SdlDB.DBServer.LoadUser(pUserID).CommPercOnPosSales > 0)
            {
                string sql = "SELECT SUM(Amount) FROM SdTransactions WHERE CashUpNumber=" + pCashUpID.ToString() +
                            " AND ExpenseTypeID " +
                            " IN (" +
                            27.ToString() +
                            "," +
                            29.ToString() +
                            "," +
                            28.ToString() +
                            ")";

                DataTable dtTx = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                if (dtTx.Rows != null)
                {
                    foreach (DataRow dr in dtTx.Rows)
                    {
                        totalCommissionDue += SdlDB.SQLGetDecimal(dr.ItemArray[0]);
                        result.Add(GetPosCashupLine("Commission Due", totalCommissionDue, false));
                        pTotals.TotalCommissionDue += totalCommissionDue;
                    }
                }
            }

            result.Add("\n\n");
            // The footer is indented by ten spaces ahead of its 19 characters.
            result.Add("".PadRight(10) + "-- End of Report --");

            pTotals.TotalGratuities = tip;
            // Unlike Balance, Total includes totalForex.
            pTotals.Total = totalSales + tmpAccPostAmt + expTotal + (totalCash + totalCreditCard + totalBankTransfer + totalOtherPayments + totalForex + tip);
            // GrandTotal adds TotalRevenue to Total, so sales, postings and expenses count in both
            // parts. Example: TotalRevenue 270 and Total 610 give 880.
            pTotals.GrandTotal = pTotals.TotalRevenue + pTotals.Total;

            return result;
        }


        public static string GetPosCashupLine(string pText, decimal pAmount, bool pIsTotal)
        {
            if (String.IsNullOrEmpty(pText))
                return string.Empty;

            // A total line is right-aligned: "Total Sales : $150.00" (with a symbol of "$") is
            // padded on the left to 40 and followed by two newlines. PadLeft never shortens, so
            // longer text stays as is.
            if (pIsTotal)
            {
                pText = pText + " : " + SdlCache.ActiveVenueCurrencySymbol + pAmount.ToString("0.00");
                pText = pText.PadLeft(40) + "\n\n";
            }
            else
            {
                // Labels are cut to 20 characters, and the symbol plus amount is right-aligned in
                // the next 20. Example: "Coffee" and 12.5 give "Coffee" padded to 20, then
                // "$12.50" padded to 20.
                if (pText.Length > 20)
                {
                    pText = pText.Substring(0, 20);
                }
                pText = pText.PadRight(20) + (SdlCache.ActiveVenueCurrencySymbol + pAmount.ToString("0.00")).PadLeft(20);
            }
            return pText;
        }

        /// <summary>
        /// Runs one summary query and returns its table. Every branch the report reads keeps column
        /// 1 as the name and column 3 as the summed amount, so callers can read row[1] and row[3]
        /// whatever pSelection is.
        /// </summary>
        private DataTable getSummaryReportNewDataTable(summaryReportTransType pSelection, int pUserID, int pCashUpID,
                                                                                                transFilter pTransFilter = transFilter.All, bool pSummariseChargesByCat = false)
        {
            // pCashUpID = -1 then include all unclosed cashups
            String sql = String.Empty;
            DataTable dt = new DataTable();

            switch (pSelection)
            {
                case summaryReportTransType.Charges:
                    // Grouping by category is only done in the POS app with a terminal, and only
                    // on request. Unlike the product branch, it filters by pUserID and always uses
                    // CashUpNumber equal to pCashUpID.
                    if (((SdlDB.CurrentApp == SdlDB.SdlApps.Pos) && (mPosTerm != null)) && pSummariseChargesByCat)
                    {
                        sql = "SELECT CategoryID, SdlProductTypes.Name, SdlProductTypes.Description, SUM(Amount) " +
                              "FROM SdTransactions " +
                              "LEFT JOIN SdlProductTypes ON SdlProductTypes.ProductTypeID=CategoryID " +
                              "WHERE SdTransactions.ProductID IS NOT NULL " +
                                  "AND SdTransactions.UserID=" + pUserID.ToString() +
                                  " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString() +
                                  " AND CategoryID IS NOT NULL" + getTransactionFilter(pTransFilter, "SdTransactions") +
                              " GROUP BY CategoryID, SdlProductTypes.Name, SdlProductTypes.Description";
                        dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

                        // Transactions with no CategoryID are grouped by their product's type
                        // instead, with CategoryID reported as -1.
                        sql = "SELECT -1 AS 'CategoryID', SdlProductTypes.Name, SdlProductTypes.Description, SUM(Amount) " +
                              "FROM SdTransactions " +
                              "LEFT JOIN SdlProducts ON SdlProducts.ProductID=SdTransactions.ProductID " +
                              "LEFT JOIN SdlProductTypes ON SdlProductTypes.ProductTypeID=SdlProducts.ProductTypeID " +
                              "WHERE SdTransactions.ProductID IS NOT NULL " +
                                  "AND SdTransactions.UserID=" + pUserID.ToString() +
                                  " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString() +
                                  " AND CategoryID IS NULL" + getTransactionFilter(pTransFilter, "SdTransactions") +
                              " GROUP BY SdlProductTypes.Name, SdlProductTypes.Description";
                        DataTable dtOthers = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                        // The uncategorised rows are merged into the category table; when the
                        // category query found nothing, the second table is used in its place.
                        if (dtOthers.Rows.Count > 0)
                        {
                            if (dt.Rows.Count > 0)
                                dt.Merge(dtOthers, true, MissingSchemaAction.Ignore);
                            else
                                dt = dtOthers;
                        }

                        // This branch returns here, so the shared query call at the end of the
                        // method is not reached.
                        return dt;
                    }
                    else
                    {
                        // The product branch restricts to the given cash-up when pCashUpID is
                        // positive; otherwise getNewCashupString supplies the cash-up condition
                        // for the user's active transactions. Levies, expenses, gratuities and
                        // payments follow the same choice.
                        sql = "SELECT SdTransactions.ProductID, SdlProducts.Name, SdlProducts.Description, SUM(SdTransactions.Amount) " +
                              "FROM SdTransactions " +
                              "INNER JOIN SdlProducts ON SdlProducts.ProductID=SdTransactions.ProductID " +
                              "WHERE SdTransactions.ProductID IS NOT NULL" + (pCashUpID > 0 ? " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString() :
                                                                                                                    getNewCashupString("AND", "SdTransactions", pUserID, TranType.Active));
                        sql = sql + getTransactionFilter(pTransFilter, "SdTransactions") + " GROUP BY SdTransactions.ProductID, SdlProducts.Name,SdlProducts.Description";
                    }
                    break;
                case summaryReportTransType.Levies:
                    sql = "SELECT SdlLevies.LevyID, SdlLevies.Name, SdlLevies.Description, SUM(SdTransactions.Amount) " +
                          "FROM SdTransactions " +
                          "INNER JOIN SdlLevies ON SdlLevies.LevyID=SdTransactions.LevyID " +
                          "WHERE SdTransactions.LevyID IS NOT NULL" + (pCashUpID > 0 ? " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString() :
                                                                                                                     getNewCashupString("AND", "SdTransactions", pUserID, TranType.Active));
                    sql = sql + getTransactionFilter(pTransFilter, "SdTransactions") + " GROUP BY SdlLevies.LevyID, SdlLevies.Name, SdlLevies.Description";
                    break;
                case summaryReportTransType.Expenses:
                    // Expense types returned by SdlCache.GetExpensePayments are left out here and
                    // included in the Payments query instead, and type 26 is left out for the
                    // Gratuities query.
                    sql = "SELECT SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description, SUM(SdTransactions.Amount) " +
                        "FROM SdTransactions " +
                        "INNER JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID " +
                        "WHERE SdTransactions.ExpenseTypeID IS NOT NULL" +
                        " AND SdTransactions.ExpenseTypeID NOT IN " +
                        SdlCache.GetExpensePayments() +
                        " AND SdTransactions.ExpenseTypeID <> " +
                        26.ToString() + mExcludeEmployeeCommissionStr +
                        (pCashUpID > 0 ? " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString() : getNewCashupString("AND", "SdTransactions", pUserID, TranType.Active));

                    sql = sql + getTransactionFilter(pTransFilter, "SdTransactions") + " GROUP BY SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description";
                    break;
                case summaryReportTransType.Gratuities:
                    sql = "SELECT SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description, SUM(SdTransactions.Amount) " +
                        "FROM SdTransactions " +
                        "INNER JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID " +
                        "WHERE SdTransactions.ExpenseTypeID=" + 26.ToString() +
                    (pCashUpID > 0 ? " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString() : getNewCashupString("AND", "SdTransactions", pUserID, TranType.Active));
                    sql = sql + getTransactionFilter(pTransFilter, "SdTransactions") + " GROUP BY SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description";
                    break;
                case summaryReportTransType.Payments:
                    // Payment rows combine payment types and expense types that count as payments,
                    // so name and description fall back from the payment-type table to the
                    // expense-type table. Column 3 re-sums amounts per payment type and forex
                    // currency, or per expense type. Column 4 sums forex amounts per currency.
                    // Columns 5 and 6 are ForexCurrencyID and ExpenseTypeID.
                    sql = "SELECT SdTransactions.PaymentTypeID " +
                            ",ISNULL(SdlPaymentTypes.Name,SdlExpenseTypes.Name) " +
                            ",ISNULL(SdlPaymentTypes.Description,SdlExpenseTypes.Description) " +
                        ",(SELECT SUM(T.Amount) FROM SdTransactions T " +
                        " WHERE ((T.PaymentTypeID IS NOT NULL AND T.PaymentTypeID=SdTransactions.PaymentTypeID" +
                        " AND ((T.ForexCurrencyID IS NULL AND SdTransactions.ForexCurrencyID IS NULL)" +
                        " OR (SdTransactions.ForexCurrencyID IS NOT NULL" +
                        " AND T.ForexCurrencyID=SdTransactions.ForexCurrencyID)))  " +
                        "OR (T.ExpenseTypeID IS NOT NULL AND T.ExpenseTypeID=SdTransactions.ExpenseTypeID)) " +
                        (pCashUpID > 0 ? " AND T.CashUpNumber=" + pCashUpID.ToString() :
                        getNewCashupString("AND", "T", pUserID, TranType.Active)) + getTransactionFilter(pTransFilter, "T") +
                        " ) " +
                               ",(SELECT SUM(T.ForexAmount) " +
                               "FROM SdTransactions T " +
                               "WHERE T.ForexCurrencyID IS NOT NULL " +
                               "AND T.ForexCurrencyID=SdTransactions.ForexCurrencyID " + (pCashUpID > 0 ? " AND T.CashUpNumber=" + pCashUpID.ToString() :
                                                                                            getNewCashupString("AND", "T", pUserID, TranType.Active)) +
                               getTransactionFilter(pTransFilter, "T") + ") " +
                              ",ForexCurrencyID " +
                              ",SdTransactions.ExpenseTypeID " +
                       "FROM SdTransactions " +
                       "LEFT JOIN SdlPaymentTypes ON SdlPaymentTypes.PaymentTypeID=SdTransactions.PaymentTypeID " +
                       "LEFT JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID " +
                       "WHERE ((SdTransactions.PaymentTypeID IS NOT NULL " +
                       "AND SdTransactions.PaymentTypeID<>" + 20.ToString() + ") " +
                        "OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN " +
                        SdlCache.GetExpensePayments() + "))" +
                       (pCashUpID > 0 ? " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString() : getNewCashupString("AND", "SdTransactions", pUserID, TranType.Active));
                       sql = sql + getTransactionFilter(pTransFilter, "SdTransactions") +
                       " GROUP BY SdTransactions.PaymentTypeID, SdlPaymentTypes.Name, SdlPaymentTypes.Description, SdTransactions.ExpenseTypeID, " +
                       "SdlExpenseTypes.Name,SdlExpenseTypes.Description, SdTransactions.ForexCurrencyID";
                    // Types 1 and 20 sort ahead of all others; the order among the remaining rows
                    // is left to the database.
                    sql = sql + " ORDER BY  CASE WHEN (SdTransactions.PaymentTypeID=" + 1.ToString() + " OR SdTransactions.PaymentTypeID=" + 20.ToString() + ") THEN 0 ELSE 1 END";
                    break;
                case summaryReportTransType.Reversed:
                    // Reversed rows are named after their product, levy, expense type or payment
                    // type, checked in that order, and have their sums negated. They are chosen by
                    // Reversed_CashUpNumber and Change_UserID, and pTransFilter does not apply.
                    sql = "SELECT 1," +
                                "case when SdTransactions.ProductID > 0 then P.Name else " +
                                        "(case when SdTransactions.LevyID > 0 then L.Name else " +
                                                    "(case when SdTransactions.ExpenseTypeID > 0 then E.Name else Pay.Name end) " +
                                        "end) " + 
                                "end," +
                                "case when SdTransactions.ProductID > 0 then P.Description else " +
                                        "(case when SdTransactions.LevyID > 0 then L.Description else " +
                                                    "(case when SdTransactions.ExpenseTypeID > 0 then E.Description else Pay.Description end) " +
                                        "end) " +
                                "end," +
                            "(SUM(SdTransactions.Amount) * -1) " +
                            "FROM SdTransactions " +
                            "LEFT JOIN SdlProducts P ON P.ProductID = SdTransactions.ProductID " +
                            "LEFT JOIN SdlLevies L ON L.LevyID = SdTransactions.LevyID " +
                            "LEFT JOIN SdlExpenseTypes E ON E.ExpenseTypeID = SdTransactions.ExpenseTypeID " +
                            "LEFT JOIN SdlPaymentTypes Pay ON Pay.PaymentTypeID = SdTransactions.PaymentTypeID " +
                            "WHERE SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.Reversed_CashUpNumber = " + pCashUpID.ToString() +
                            " AND SdTransactions.Change_UserID = " + pUserID.ToString() +
                        " GROUP BY SdTransactions.ProductID,SdTransactions.LevyID,SdTransactions.ExpenseTypeID,SdTransactions.PaymentTypeID,P.Name,L.Name,E.Name,Pay.Name,P.Description,L.Description,E.Description,Pay.Description " +
                        "ORDER BY SdTransactions.ProductID,SdTransactions.LevyID,SdTransactions.ExpenseTypeID,SdTransactions.PaymentTypeID";
                    break;
            }
            dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

            return dt;
        }

        /// <summary>
        /// Returns rows of payment type 20 in the same four-column layout as the other summaries,
        /// grouped so that there is one row per type.
        /// </summary>
        private DataTable getSummaryReportPayOuts(int pUserID, int pCashUpID)
        {
            String sql = String.Empty;
            DataTable dt = new DataTable();

            sql = "SELECT SdTransactions.PaymentTypeID, SdlPaymentTypes.Name, SdlPaymentTypes.Description, SUM(SdTransactions.Amount) " +
                  "FROM SdTransactions " +
                  "INNER JOIN SdlPaymentTypes ON SdlPaymentTypes.PaymentTypeID=SdTransactions.PaymentTypeID " +
                  "WHERE SdTransactions.PaymentTypeID = " + 20.ToString() +
                  (pCashUpID > 0 ? " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString() : getNewCashupString("AND", "SdTransactions", pUserID, TranType.Active));

                sql = sql + " GROUP BY SdTransactions.PaymentTypeID, SdlPaymentTypes.Name, SdlPaymentTypes.Description";

            return SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
        }

        /// <summary>
        /// Returns an SQL fragment that begins with " AND ", to be appended to a WHERE clause;
        /// pAsTableName qualifies the transaction columns. Any filter without a case, such as
        /// transFilter.All, adds no restriction.
        /// </summary>
        private string getTransactionFilter(transFilter pFilter, string pAsTableName = "SdTransactions")
        {
            switch (pFilter)
            {
                case transFilter.ChargesNotPosted:
                    // Charges not posted are those with no POS tab, or on a tab with no
                    // reservation, no account and no external reservation or account on the tab.
                    return
                    " AND (" +
                    pAsTableName + ".PosTabID IS NULL " +
                    "OR " +
                        "(" +
                        pAsTableName + ".PosTabID IS NOT NULL " +
                        "AND " +
                        pAsTableName + ".ReservationID IS NULL " +
                        "AND " +
                        "((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = " +
                        "SdTransactions.PosTabID) IS NULL) " +
                        "AND " +
                        "(((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = " +
                        "SdTransactions.PosTabID) IS NULL) " +
                            "AND " +
                        pAsTableName + ".AccountID IS NULL" + ")" + ")" + ")" ;
                case transFilter.PostedToAccount:
                    // Charges posted to an account are tab charges whose tab has an external
                    // account, or that carry an AccountID and no ReservationID.
                    return " AND (" + pAsTableName + ".PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (SdTransactions.AccountID IS NOT NULL AND " + pAsTableName + ".ReservationID IS NULL)))";

                case transFilter.PostedToReservation:
                    // Charges posted to a reservation are tab charges whose tab has an external
                    // reservation, or that carry a ReservationID.
                    return " AND (" + pAsTableName + ".PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (SdTransactions.PosTabID IS NOT NULL AND " + pAsTableName + ".ReservationID IS NOT NULL)))";
                case transFilter.POS:
                    // POS transactions are on a tab and tied to no reservation, conference
                    // reservation or account.
                    return " AND " + pAsTableName + ".PosTabID IS NOT NULL AND (" + pAsTableName + ".ReservationID IS NULL AND " + pAsTableName + ".Conf_ReservationID IS NULL AND " + pAsTableName + ".AccountID IS NULL)";
                case transFilter.Reservations:
                    // The reservations filter drops conference rows and keeps rows with a
                    // reservation, whether on a tab or not, plus rows with no tab, reservation or
                    // account.
                    return " AND " + pAsTableName + ".Conf_ReservationID IS NULL AND ((" + pAsTableName + ".PosTabID IS NULL AND " + pAsTableName + ".ReservationID IS NOT NULL) OR (" + pAsTableName + ".PosTabID IS NOT NULL AND " + pAsTableName + ".ReservationID IS NOT NULL) OR (" + pAsTableName + ".ReservationID IS NULL AND " + pAsTableName + ".PosTabID IS NULL AND " + pAsTableName + ".AccountID IS NULL))";
                case transFilter.Conference:
                    return " AND " + pAsTableName + ".Conf_ReservationID IS NOT NULL AND ((" + pAsTableName + ".PosTabID IS NULL AND " + pAsTableName + ".Conf_ReservationID IS NOT NULL) OR (" + pAsTableName + ".PosTabID IS NOT NULL AND " + pAsTableName + ".Conf_ReservationID IS NOT NULL))";
                case transFilter.Accounts:
                    // The accounts filter keeps rows with an account but no reservation or
                    // conference reservation.
                    return " AND " + pAsTableName + ".AccountID IS NOT NULL AND (" + pAsTableName + ".Conf_ReservationID IS NULL AND  " + pAsTableName + ".ReservationID IS NULL)";
                default:
                    return "";
            }
        }

        #endregion
    }
}
