/*
 * Builds grouped SQL sums over non-cancelled transactions and writes one spreadsheet row per group
 * into mExcelView for the income comparison reports. The two query builders have the same shape.
 * Each picks a grouping column, which is either the given ID field or the product's type. It adds
 * one correlated SUM subquery per date window, the product joins, the reservation filter taken
 * from the selected parameters, the product-type or expense-type restriction, and GROUP BY. It
 * then binds the window dates and writes the rows. Both advance the shared mRow cursor and return
 * running totals through out parameters, and the mayNotShow helpers decide which zero rows stay
 * hidden.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DorraVan;
using JalvaVel;
using System.Linq;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class SuhExcelForm : FormTemplate
    {
        /// <summary>
        /// Fills one month column (mCol) of a monthly comparison with one summed amount per group,
        /// writes a SUM formula across the month columns in the last column, and adds every group's
        /// amount to totalPerMonth. When mIsLastCol is set, it also deletes rows whose row total
        /// shows as zero or empty. IDFieldName is pasted into the SQL as a column of
        /// SdTransactions, so it must be a real column name such as ProductID, LevyID,
        /// ExpenseTypeID or PaymentTypeID.
        /// </summary>
        private void getIncomeComparisonMonthly(string IDFieldName, string DateFieldName, bool onlyAccom, bool pIsByProduct, bool pIsRefunds, out decimal totalPerMonth, bool ExcludeConferences = false, bool onlyExstra = false)
        {
            Int32 vId = -1;
            Int32 vTypeId = -1;
            decimal vAmount = 0M;
            string vSelect = "";
            string vSql = "";
            totalPerMonth = 0;

            try
            {
                // Grouping by product type happens only when the field is the product ID and
                // pIsByProduct is false; every other combination groups by IDFieldName itself.
                if (IDFieldName.ToLower() == "productid" && !pIsByProduct)
                {
                    // The correlated subquery adds up every non-cancelled transaction whose
                    // product has the same ProductTypeID as the outer row's product. The outer
                    // query needs the SdlProducts join added further down for this to resolve.
                    vSelect = "SELECT SUM(sumTrans.Amount) FROM SdTransactions AS sumTrans WITH (NOLOCK) WHERE sumTrans.Cancel_TransactionID IS NULL AND (SELECT ProdSum.ProductTypeID FROM SdlProducts AS ProdSum WITH (NOLOCK) WHERE sumTrans.ProductID = ProdSum.ProductID) = SdlProducts.ProductTypeID";
                }
                else
                {
                    // Sums every non-cancelled transaction that shares the outer row's value of
                    // the grouping column. The date window is appended to this text later.
                    vSelect = "SELECT SUM(sumTrans.Amount) FROM SdTransactions AS sumTrans WITH (NOLOCK) WHERE sumTrans.Cancel_TransactionID IS NULL AND sumTrans." + IDFieldName + " = SdTransactions_1." + IDFieldName;
                }

                if (IDFieldName.ToLower() == "productid" && !pIsByProduct)
                {
                    vSql = "SELECT SdlProducts.ProductTypeID,";
                }
                else
                {
                    vSql = "SELECT SdTransactions_1." + IDFieldName + ",";
                }

                // Only the two monthly report names get the sum column, which is bounded by the
                // selected month, together with the FROM clause.
                if (mReportName == ReportName.IncomeComparisonByProdMonthly || mReportName == ReportName.IncomeComparisonByProdTypeMonthly)
                    vSql += "(" + vSelect + " AND sumTrans." + DateFieldName + " >= @mSelectedStartMonth AND sumTrans." + DateFieldName + " <= @mSelectedEndMonth) FROM SdTransactions AS SdTransactions_1 WITH (NOLOCK)";

                // The joins give access to SdlProducts.ProductTypeID for grouping and to
                // SdlProductTypes.ProductTypeType for the accommodation, extra and other
                // restrictions below.
                if (IDFieldName.ToLower() == "productid")
                {
                    vSql += " INNER JOIN SdlProducts WITH (NOLOCK) ON SdTransactions_1.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes WITH (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID";
                }

                // Rows with a null grouping value are dropped, so transactions without, for
                // example, a levy never form a group of their own.
                vSql += " WHERE SdTransactions_1.Cancel_TransactionID IS NULL AND SdTransactions_1." + IDFieldName + " IS NOT NULL";

                // The selected parameters are written against SdTransactions_1 when onlyAccom is
                // set or conferences are kept. Otherwise they are written against R, which makes
                // them test the reservation row inside the subquery below.
                string vGetParams = getSelectedParametersString(onlyAccom || !ExcludeConferences ? "SdTransactions_1" : "R");
                if (!String.IsNullOrEmpty(vGetParams.Trim()))
                {
                    // The first four characters are removed so that the remaining condition can
                    // follow an OR here and a literal " AND" further down.
                    vGetParams = vGetParams.Substring(4, vGetParams.Length - 4);
                    // Transactions with no reservation always pass. Transactions with a
                    // reservation pass if it is a conference, if it is a payment or expense row,
                    // or if it meets the selected parameters. Parameters on SdTransactions_1 test
                    // the row's own product, which a levy row lacks, so with that alias every row
                    // of a reservation passes here and product rows are filtered further down.
                    vSql += " AND (SdTransactions_1.ReservationID IS NULL OR (SdTransactions_1.ReservationID IS NOT NULL AND SdTransactions_1.ReservationID IN (SELECT R.ReservationID FROM SdReservations R WITH (NOLOCK) WHERE R.IsConference="+SdlDB.SQLBoolean(true) +" OR  (" + (onlyAccom || !ExcludeConferences ? "R.ReservationID = SdTransactions_1.ReservationID OR " : "") + "SdTransactions_1.PaymentTypeID IS NOT NULL OR SdTransactions_1.ExpenseTypeID IS NOT NULL) OR " + vGetParams + ")))";
                }

                // Picks at most one product-type restriction. Because && binds tighter than ||,
                // ExcludeConferences only gates the IncomeComparisonByProdType case, while the
                // other three report names always get the Other restriction when neither flag is
                // set.
                if (IDFieldName.ToLower() == "productid")
                {
                    if (onlyAccom)
                    {
                        // For accommodation the parameter condition is applied again directly to
                        // the product row, so it filters accommodation lines and not only their
                        // reservations.
                        vSql += " AND (SdlProductTypes.ProductTypeType = " + ((int)ProductTypeTypes.IsAccommodation).ToString() + ")";
                        if (!String.IsNullOrEmpty(vGetParams.Trim()))
                            vSql += " AND" + vGetParams;
                    }
                    else if (onlyExstra){
                        // Extra items are limited to non-accommodation types, and no parameter
                        // condition is added to the product row.
                        vSql += " AND (SdlProductTypes.ProductTypeType = " + ((int)ProductTypeTypes.NonAccommodation).ToString() + ")";
                    }
                    else if (!ExcludeConferences && mReportName == ReportName.IncomeComparisonByProdType || mReportName == ReportName.IncomeComparisonByProd|| mReportName == ReportName.IncomeComparisonByProdMonthly|| mReportName == ReportName.IncomeComparisonByProdTypeMonthly)
                    {
                        // This is the Other-type branch. The parameter condition is repeated on
                        // the product row in the same way as for accommodation.
                        vSql += " AND (SdlProductTypes.ProductTypeType = " + ((int)ProductTypeTypes.Other).ToString() + ")";
                        if (!String.IsNullOrEmpty(vGetParams.Trim()))
                            vSql += " AND" + vGetParams;
                    }
                }
                // Expense types are split into refunds and non-refunds. The same four enum values
                // and the ShowRefund list are used in both branches, so one set is the complement
                // of the other.
                if (IDFieldName.ToLower() == "expensetypeid")
                {
                    if (pIsRefunds)
                    {
                        // Refunds are the three refunded payment kinds, the product cancellation
                        // fee, and any expense type flagged ShowRefund.
                        vSql += " AND ((SdTransactions_1.ExpenseTypeID = " + ((int)ExpenseTypes.CreditCardRefunded).ToString() + ") OR (SdTransactions_1.ExpenseTypeID = " + ((int)ExpenseTypes.CashRefunded).ToString() + ") OR (SdTransactions_1.ExpenseTypeID = " + ((int)ExpenseTypes.EFTPOSRefunded).ToString() + ") OR (SdTransactions_1.ExpenseTypeID = " + ((int)ExpenseTypes.ProductCancellationFee).ToString() + ") OR (SdTransactions_1.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WITH (NOLOCK) WHERE ShowRefund=" + SdlDB.SQLBoolean(true) + ")))";
                    }
                    else
                    {
                        // Non-refunds exclude the same set. Rows with a null ExpenseTypeID already
                        // fail the IS NOT NULL test above, so the <> comparisons only ever see
                        // real IDs.
                        vSql += " AND ((SdTransactions_1.ExpenseTypeID <> " + ((int)ExpenseTypes.CreditCardRefunded).ToString() + ") AND (SdTransactions_1.ExpenseTypeID <> " + ((int)ExpenseTypes.CashRefunded).ToString() + ") AND (SdTransactions_1.ExpenseTypeID <> " + ((int)ExpenseTypes.EFTPOSRefunded).ToString() + ") AND (SdTransactions_1.ExpenseTypeID <> " + ((int)ExpenseTypes.ProductCancellationFee).ToString() + ") AND (SdTransactions_1.ExpenseTypeID NOT IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WITH (NOLOCK) WHERE ShowRefund=" + SdlDB.SQLBoolean(true) + ")))";
                    }
                }

                // The GROUP BY column must be the same column as the one selected first, otherwise
                // the query would not match its select list.
                if (IDFieldName.ToLower() == "productid" && !pIsByProduct)
                {
                    vSql += " GROUP BY SdlProducts.ProductTypeID ORDER BY SdlProducts.ProductTypeID";
                }
                else
                {
                    vSql += " GROUP BY SdTransactions_1." + IDFieldName + " ORDER BY SdTransactions_1." + IDFieldName;
                }

                DBParam p;
                List<DBParam> ps = new List<DBParam>();

                // Lower bound of the month window; the comparison against it is inclusive (>=).
                p = new DBParam();
                p.Name = "@mSelectedStartMonth";
                p.DBType = DbType.DateTime;
                p.Value = mSelectedStartMonth;
                ps.Add(p);

                // The upper comparison is inclusive (<=), so the bound is taken two seconds before
                // mSelectedEndMonth. For example, if that value is midnight at the start of the
                // next month, rows up to 23:59:58 of the last day are counted and rows stamped at
                // that midnight are not.
                p = new DBParam();
                p.Name = "@mSelectedEndMonth";
                p.DBType = DbType.DateTime;
                p.Value = mSelectedEndMonth.AddSeconds(-2);
                ps.Add(p);

                // lstProducts collects the sheet rows written for products, so the last-column
                // pass can find the block of rows to trim.
                List<Int32> lstProducts = new List<Int32>();
                HasProductAmounts _HasProductAmounts = new HasProductAmounts();
                List<HasProductAmounts> lstProductAmounts = new List<HasProductAmounts>();

                HasProductTypeAmounts _HasProductTypeAmounts = new HasProductTypeAmounts();
                List<HasProductTypeAmounts> lstProductTypeAmounts = new List<HasProductTypeAmounts>();

                HasTypeAmounts _HasTypeAmounts = new HasTypeAmounts();
                List<HasTypeAmounts> lstTypeIdsAmounts = new List<HasTypeAmounts>();
                
                // Each result row holds the group ID in column 0 and the windowed sum in column 1.
                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(vSql, ps));

                // Column 1 holds the name, columns 2 to mMonths+1 hold the months, and the next
                // column holds the row total. For example, with mMonths = 12 the total goes in
                // column 14 and sums columns 2 through 13.
                int vLastColumn = mMonths + 2;
                int i = 0;

                lstProductAmounts.Clear();
                lstProductTypeAmounts.Clear();
                lstTypeIdsAmounts.Clear();

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        i++;

                        // These tests compare the exact string "ProductID", while the SQL-building
                        // tests above compare a lower-cased copy.
                        if(IDFieldName == "ProductID")
                        {
                            if(pIsByProduct)
                            {
                                vId = SdlDB.SQLGetId(dr[0]);
                                vAmount = SdlDB.SQLGetDecimal(dr[1]);

                                _HasProductAmounts.ProdID = vId;
                                _HasProductAmounts.Amount = vAmount;

                                lstProductAmounts.Add(_HasProductAmounts);
                            }
                            else
                            {
                                vTypeId = SdlDB.SQLGetId(dr[0]);
                                vAmount = SdlDB.SQLGetDecimal(dr[1]);

                                _HasProductTypeAmounts.ProdTypeID = vTypeId;
                                _HasProductTypeAmounts.Amount = vAmount;

                                lstProductTypeAmounts.Add(_HasProductTypeAmounts);
                            }
                        }
                        else
                        {
                            vId = SdlDB.SQLGetId(dr[0]);
                            vAmount = SdlDB.SQLGetDecimal(dr[1]);

                            _HasTypeAmounts.TypesID = vId;
                            _HasTypeAmounts.Amount = vAmount;

                            lstTypeIdsAmounts.Add(_HasTypeAmounts);
                        }
                    }
                }

                // Writes the collected amounts. Each group gets a new row under mRow with its
                // name, its amount in column mCol, and a row-total formula.
                if (IDFieldName == "ProductID")
                {
                    if (pIsByProduct)
                    {
                        if (lstProductAmounts != null)
                        {
                            foreach (HasProductAmounts prodAm in lstProductAmounts)
                            {
                                // A positive amount is written as a number. A zero or negative
                                // amount is written as the text "0.00", yet its real value is
                                // still added to totalPerMonth below.
                                if (prodAm.Amount > 0M)
                                {
                                    mRow = mRow + 1;
                                    mExcelView.setCellValue(mRow, 1, SdlCache.GetProductName(prodAm.ProdID) + " - " + SdlCache.GetProductDescription(prodAm.ProdID));
                                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                                    mExcelView.setCellValue(mRow, mCol, prodAm.Amount);
                                    // The formula adds up the month cells of this row, from column
                                    // 2 up to the column just before vLastColumn.
                                    mExcelView.setCellSumFormula1(mRow, vLastColumn, ("=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + mExcelView.getCellName(mRow, vLastColumn - 1) + ")").ToString());
                                    mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                                    mExcelView.setCellWrapText(mRow, vLastColumn);
                                }
                                else
                                {
                                    mRow = mRow + 1;
                                    mExcelView.setCellValue(mRow, 1, SdlCache.GetProductName(prodAm.ProdID) + " - " + SdlCache.GetProductDescription(prodAm.ProdID));
                                    mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                                    mExcelView.setCellValue(mRow, mCol, "0.00");
                                    mExcelView.setCellSumFormula1(mRow, vLastColumn, ("=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + mExcelView.getCellName(mRow, vLastColumn - 1) + ")").ToString());
                                }

                                // The row number is recorded so the trim pass below knows which
                                // rows belong to this product block.
                                lstProducts.Add(mRow);

                                totalPerMonth = totalPerMonth + prodAm.Amount;
                            }

                            // The trim runs only once the final month column has been written,
                            // because only then does the row total show the full range.
                            if (mIsLastCol && lstProducts.Count > 0)
                            {
                                int firstRow = lstProducts.Min();
                                int lastRow = lstProducts.Max();
                                try
                                {
                                    // The loop walks upward from the last product row and stops
                                    // before the first one, so the topmost row is never checked.
                                    // Going bottom-up means a deletion never shifts a row that has
                                    // not been visited yet.
                                    for (var r = lstProducts.Min(); r < lastRow; lastRow--)
                                    {
                                        string value = mExcelView.getCellText(lastRow, vLastColumn);

                                        // The total cell's text counts as zero when it is empty,
                                        // "0.00" or "0". Any other text, including a negative
                                        // total, keeps the row.
                                        if (string.IsNullOrEmpty(value) || value == "0.00" || value == "0")
                                        {
                                            // mRow is decreased with each deletion so that the
                                            // next write still lands directly under the remaining
                                            // rows.
                                            mExcelView.DeleteRow(lastRow);
                                            mRow--;
                                            
                                        }
                                    }
                                }
                                catch (Exception) { }
                            }
                        }
                    }
                    else
                    {
                        if (lstProductTypeAmounts != null)
                        {
                            foreach (HasProductTypeAmounts prodTypeAm in lstProductTypeAmounts)
                            {
                                // A product-type row is written in full when onlyAccom is set or
                                // when its amount rounds to something other than zero.
                                if (onlyAccom || !mayNotShowMonthly(prodTypeAm.Amount))
                                {
                                    mRow = mRow + 1;
                                    mExcelView.setCellValue(mRow, 1, SdlCache.GetProductTypesName(prodTypeAm.ProdTypeID) + " - " + SdlCache.GetProductTypeDescription(prodTypeAm.ProdTypeID));
                                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                                    mExcelView.setCellValue(mRow, mCol, prodTypeAm.Amount);
                                    mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                                    mExcelView.setCellSumFormula1(mRow, vLastColumn, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + mExcelView.getCellName(mRow, vLastColumn - 1) + ")");
                                }
                                else
                                {
                                    // The zero path writes the text "0.00" and no row-total
                                    // formula. In the last column, a row whose total cell is still
                                    // empty is deleted again, and continue skips the total update
                                    // for it.
                                    mRow = mRow + 1;
                                    mExcelView.setCellValue(mRow, 1, SdlCache.GetProductTypesName(prodTypeAm.ProdTypeID) + " - " + SdlCache.GetProductTypeDescription(prodTypeAm.ProdTypeID));
                                    mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                                    mExcelView.setCellValue(mRow, mCol, "0.00");
                                    if (mIsLastCol && mExcelView.getCellText(mRow, vLastColumn) == "")
                                    {
                                        mExcelView.DeleteRow(mRow);
                                        mRow--;
                                        continue;
                                    }
                                }

                                // The amount is added to totalPerMonth only for rows that were
                                // written in full or kept in the zero path.
                                totalPerMonth = totalPerMonth + prodTypeAm.Amount;
                            }
                        }
                    }
                }
                else
                {
                    // Levies, expense types and payment types fill the row name from their own
                    // cache lookups; apart from that, the three branches write the same cells.
                    if (lstTypeIdsAmounts != null)
                    {
                        foreach (HasTypeAmounts vRow in lstTypeIdsAmounts)
                        {
                            if (IDFieldName == "LevyID")
                            {
                                mRow = mRow + 1;
                                mExcelView.setCellValue(mRow, 1, SdlCache.GetLevyName(vRow.TypesID) + " - " + SdlCache.GetLevyDescription(vRow.TypesID));
                                mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                                mExcelView.setCellValue(mRow, mCol, vRow.Amount);
                                mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                                mExcelView.setCellSumFormula1(mRow, vLastColumn, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + mExcelView.getCellName(mRow, vLastColumn - 1) + ")");
                            }
                            else if (IDFieldName == "ExpenseTypeID")
                            {
                                mRow = mRow + 1;
                                mExcelView.setCellValue(mRow, 1, SdlCache.GetExpenseTypeName(vRow.TypesID) + " - " + SdlCache.GetExpenseTypeDescription(vRow.TypesID));
                                mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                                mExcelView.setCellValue(mRow, mCol, vRow.Amount);
                                mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                                mExcelView.setCellSumFormula1(mRow, vLastColumn, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + mExcelView.getCellName(mRow, vLastColumn - 1) + ")");
                            }
                            else if (IDFieldName == "PaymentTypeID")
                            {
                                mRow = mRow + 1;
                                mExcelView.setCellValue(mRow, 1, SdlCache.GetPaymentTypeName(vRow.TypesID) + " - " + SdlCache.GetPaymentTypeDescription(vRow.TypesID));
                                mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                                mExcelView.setCellValue(mRow, mCol, vRow.Amount);
                                mExcelView.setRowFormat(mRow, mExcelView.getCurrencyFormat());
                                mExcelView.setCellSumFormula1(mRow, vLastColumn, "=SUM(" + mExcelView.getCellName(mRow, 2) + ":" + mExcelView.getCellName(mRow, vLastColumn - 1) + ")");
                            }
                            else
                            {
                                // Any other field name does not advance mRow; it only blanks the
                                // name cell of the current row. The amount is still added to the
                                // total.
                                mExcelView.setCellValue(mRow, 1, "");
                            }

                            totalPerMonth = totalPerMonth + vRow.Amount;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is wrapped with the same message, keeping the original as the
                // inner exception.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Shorthand for the per-product layout without the accommodation, extra or conference
        /// options.
        /// </summary>
        private void getIncomeComparison(string IDFieldName, string DateFieldName, out decimal totalPeriod, out decimal totalLastMonth, out decimal totalLastYear, bool pIsRefunds)
        {
            getIncomeComparison(IDFieldName, DateFieldName, false, true, pIsRefunds, out totalPeriod, out totalLastMonth, out totalLastYear);
        }

        /// <summary>
        /// Writes one sheet row per group with three sums: the selected period in column 2, the
        /// same dates one month earlier in column 3, and one year earlier in column 4. It adds the
        /// written values to the three out totals. The query is built with the same filters as the
        /// monthly version, but it always selects all three windows and does not depend on the
        /// report name.
        /// </summary>
        private void getIncomeComparison(string IDFieldName, string DateFieldName, bool onlyAccom, bool pIsByProduct, bool pIsRefunds, out decimal totalPeriod, out decimal totalLastMonth, out decimal totalLastYear, bool ExcludeConferences = false, bool onlyExstra=false)
        {
            Int32 vId = -1;
            Int32 vTypeId = -1;
            decimal vPeriod = 0;
            decimal vLastMonth = 0;
            decimal vLastYear = 0;
            string vSelect = "";
            string vSql = "";
            totalPeriod = totalLastMonth = totalLastYear = 0;

            try
            {
                // The grouping choice and the correlated sum are the same as in the monthly query.
                if (IDFieldName.ToLower() == "productid" && !pIsByProduct)
                {
                    vSelect = "SELECT SUM(sumTrans.Amount) FROM SdTransactions AS sumTrans WITH (NOLOCK) WHERE sumTrans.Cancel_TransactionID IS NULL AND (SELECT ProdSum.ProductTypeID FROM SdlProducts AS ProdSum WITH (NOLOCK) WHERE sumTrans.ProductID = ProdSum.ProductID) = SdlProducts.ProductTypeID";
                }
                else
                {
                    vSelect = "SELECT SUM(sumTrans.Amount) FROM SdTransactions AS sumTrans WITH (NOLOCK) WHERE sumTrans.Cancel_TransactionID IS NULL AND sumTrans." + IDFieldName + " = SdTransactions_1."  + IDFieldName;
                }

                if (IDFieldName.ToLower() == "productid" && !pIsByProduct)
                {
                    vSql = "SELECT SdlProducts.ProductTypeID,";
                }
                else
                {
                    vSql = "SELECT SdTransactions_1." + IDFieldName + ",";
                }

                // vSelect is repeated three times with different date bounds, giving columns 1 to
                // 3 of the result in the order period, last month, last year. Both bounds of each
                // window are inclusive.
                vSql += "(" + vSelect + " AND sumTrans." + DateFieldName + " >= @PeriodStart AND sumTrans." + DateFieldName + " <= @PeriodEnd),(" + vSelect + " AND sumTrans." + DateFieldName + " >= @LastMonthStart AND sumTrans." + DateFieldName + " <= @LastMonthEnd),(" + vSelect + " AND sumTrans." + DateFieldName + " >= @LastYearStart AND sumTrans." + DateFieldName + " <= @LastYearEnd) FROM SdTransactions AS SdTransactions_1 WITH (NOLOCK)";

                if (IDFieldName.ToLower() == "productid")
                {
                    vSql += " INNER JOIN SdlProducts WITH (NOLOCK) ON SdTransactions_1.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes WITH (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID";
                }

                // Cancelled transactions and rows with no grouping value are excluded, as in the
                // monthly query.
                vSql += " WHERE SdTransactions_1.Cancel_TransactionID IS NULL AND SdTransactions_1."+IDFieldName +" IS NOT NULL";

                // The alias choice and the first-four-character trim follow the same rules as in
                // the monthly query.
                string vGetParams = getSelectedParametersString(onlyAccom || !ExcludeConferences ? "SdTransactions_1" : "R");
                if (!String.IsNullOrEmpty(vGetParams.Trim()))
                {
                    vGetParams = vGetParams.Substring(4, vGetParams.Length - 4);
                    // The reservation filter is identical to the monthly one, including the OR
                    // that lets conference, payment and expense rows through.
                    vSql += " AND (SdTransactions_1.ReservationID IS NULL OR (SdTransactions_1.ReservationID IS NOT NULL AND SdTransactions_1.ReservationID IN (SELECT R.ReservationID FROM SdReservations R WITH (NOLOCK) WHERE R.IsConference="+SdlDB.SQLBoolean(true) +" OR  (" + (onlyAccom || !ExcludeConferences ? "R.ReservationID = SdTransactions_1.ReservationID OR " : "") + "SdTransactions_1.PaymentTypeID IS NOT NULL OR SdTransactions_1.ExpenseTypeID IS NOT NULL) OR " + vGetParams + ")))";
                }

                // Accommodation, extra and Other restrictions follow the same precedence as in the
                // monthly query.
                if (IDFieldName.ToLower() == "productid")
                {
                    if (onlyAccom)
                    {
                        vSql += " AND (SdlProductTypes.ProductTypeType = " + ((int)ProductTypeTypes.IsAccommodation).ToString() + ")";
                        if(!String.IsNullOrEmpty(vGetParams.Trim()))
                            vSql += " AND" + vGetParams;
                    }
                    else if (onlyExstra)
                    {
                        vSql += " AND (SdlProductTypes.ProductTypeType = " + ((int)ProductTypeTypes.NonAccommodation).ToString() + ")";
                    }
                    else if (!ExcludeConferences && mReportName == ReportName.IncomeComparisonByProdType || mReportName == ReportName.IncomeComparisonByProd|| mReportName == ReportName.IncomeComparisonByProdMonthly|| mReportName == ReportName.IncomeComparisonByProdTypeMonthly)
                    {
                        vSql += " AND (SdlProductTypes.ProductTypeType = " + ((int)ProductTypeTypes.Other).ToString() + ")";
                        if (!String.IsNullOrEmpty(vGetParams.Trim()))
                            vSql += " AND" + vGetParams;
                    }
                }
                if (IDFieldName.ToLower() == "expensetypeid")
                {
                    if (pIsRefunds)
                    {
                        vSql += " AND ((SdTransactions_1.ExpenseTypeID = " + ((int)ExpenseTypes.CreditCardRefunded).ToString() + ") OR (SdTransactions_1.ExpenseTypeID = " + ((int)ExpenseTypes.CashRefunded).ToString() + ") OR (SdTransactions_1.ExpenseTypeID = " + ((int)ExpenseTypes.EFTPOSRefunded).ToString() + ") OR (SdTransactions_1.ExpenseTypeID = " + ((int)ExpenseTypes.ProductCancellationFee).ToString() + ") OR (SdTransactions_1.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WITH (NOLOCK) WHERE ShowRefund=" + SdlDB.SQLBoolean(true) + ")))";
                    }
                    else
                    {
                        vSql += " AND ((SdTransactions_1.ExpenseTypeID <> " + ((int)ExpenseTypes.CreditCardRefunded).ToString() + ") AND (SdTransactions_1.ExpenseTypeID <> " + ((int)ExpenseTypes.CashRefunded).ToString() + ") AND (SdTransactions_1.ExpenseTypeID <> " + ((int)ExpenseTypes.EFTPOSRefunded).ToString() + ") AND (SdTransactions_1.ExpenseTypeID <> " + ((int)ExpenseTypes.ProductCancellationFee).ToString() + ") AND (SdTransactions_1.ExpenseTypeID NOT IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WITH (NOLOCK) WHERE ShowRefund=" + SdlDB.SQLBoolean(true) + ")))";
                    }
                }
                // The GROUP BY column must match the first selected column.
                if (IDFieldName.ToLower() == "productid" && !pIsByProduct)
                {
                    vSql += " GROUP BY SdlProducts.ProductTypeID ORDER BY SdlProducts.ProductTypeID";
                }
                else
                {
                    vSql += " GROUP BY SdTransactions_1."+IDFieldName+" ORDER BY SdTransactions_1."+IDFieldName;
                }

                DBParam p;
                List<DBParam> ps = new List<DBParam>();

                // Unlike the monthly query, the period end is used as given, with no seconds taken
                // off.
                p = new DBParam();
                p.Name = "@PeriodStart";
                p.DBType = DbType.DateTime;
                p.Value = mStartDate;
                ps.Add(p);

                p = new DBParam();
                p.Name = "@PeriodEnd";
                p.DBType = DbType.DateTime;
                p.Value = mEndDate;
                ps.Add(p);

                // DateTime.AddMonths clamps the day to the target month's length. For example, a
                // period from 1 to 31 March gives a last-month window from 1 to 28 February, or 29
                // February in a leap year.
                p = new DBParam();
                p.Name = "@LastMonthStart";
                p.DBType = DbType.DateTime;
                p.Value = mStartDate.AddMonths(-1);
                ps.Add(p);

                p = new DBParam();
                p.Name = "@LastMonthEnd";
                p.DBType = DbType.DateTime;
                p.Value = mEndDate.AddMonths(-1);
                ps.Add(p);

                // AddYears clamps in the same way, so 29 February becomes 28 February of the year
                // before.
                p = new DBParam();
                p.Name = "@LastYearStart";
                p.DBType = DbType.DateTime;
                p.Value = mStartDate.AddYears(-1);
                ps.Add(p);

                p = new DBParam();
                p.Name = "@LastYearEnd";
                p.DBType = DbType.DateTime;
                p.Value = mEndDate.AddYears(-1);
                ps.Add(p);

                // The result columns are 0 for the group ID, then 1, 2 and 3 for the period,
                // last-month and last-year sums.
                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(vSql, ps));
                foreach (DataRow row in dt.Rows)
                { 
                    if(IDFieldName == "ProductID")
                    {
                        if(pIsByProduct)
                        {
                            vId = SdlDB.SQLGetId(row[0]);
                            vPeriod = SdlDB.SQLGetDecimal(row[1]);
                            vLastMonth = SdlDB.SQLGetDecimal(row[2]);
                            vLastYear = SdlDB.SQLGetDecimal(row[3]);
                            // For products, a row whose three sums all round to zero is hidden
                            // unless onlyAccom is set. Only written rows add to the totals.
                            if (!mayNotShow(vPeriod, vLastMonth, vLastYear)||onlyAccom)
                            {
                                mRow = mRow + 1;
                                mExcelView.setCellValue(mRow, 1, SdlCache.GetProductName(vId) + " - " + SdlCache.GetProductDescription(vId));
                                mExcelView.setCellValue(mRow, 2, vPeriod);
                                mExcelView.setCellValue(mRow, 3, vLastMonth);
                                mExcelView.setCellValue(mRow, 4, vLastYear);

                                totalPeriod = totalPeriod + vPeriod;
                                totalLastMonth = totalLastMonth + vLastMonth;
                                totalLastYear = totalLastYear + vLastYear;
                            }
                        }
                        else
                        {
                            vTypeId = SdlDB.SQLGetId(row[0]);
                            vPeriod = SdlDB.SQLGetDecimal(row[1]);
                            vLastMonth = SdlDB.SQLGetDecimal(row[2]);
                            vLastYear = SdlDB.SQLGetDecimal(row[3]);
                            // Product types use the same rule, with the name taken from the type
                            // lookup.
                            if (onlyAccom || !mayNotShow(vPeriod, vLastMonth, vLastYear))
                            {
                                mRow = mRow + 1;
                                mExcelView.setCellValue(mRow, 1, SdlCache.GetProductTypeNameFromProductTypeID(vTypeId) + " - " + SdlCache.GetProductTypeDescription(vTypeId));
                                mExcelView.setCellValue(mRow, 2, vPeriod);
                                mExcelView.setCellValue(mRow, 3, vLastMonth);
                                mExcelView.setCellValue(mRow, 4, vLastYear);

                                totalPeriod = totalPeriod + vPeriod;
                                totalLastMonth = totalLastMonth + vLastMonth;
                                totalLastYear = totalLastYear + vLastYear;
                            }
                        }
                    }
                    else{
                        vId = SdlDB.SQLGetId(row[0]);
                        vPeriod = SdlDB.SQLGetDecimal(row[1]);
                        vLastMonth = SdlDB.SQLGetDecimal(row[2]);
                        vLastYear = SdlDB.SQLGetDecimal(row[3]);
                        // Levy, expense and payment rows have no onlyAccom override, so they
                        // appear only when at least one window is non-zero.
                        if (!mayNotShow(vPeriod, vLastMonth, vLastYear))
                        {
                            mRow = mRow + 1;
                            // The name source depends on the field. Any unknown field still gets a
                            // row, but with an empty name.
                            if (IDFieldName == "LevyID")
                            {
                                mExcelView.setCellValue(mRow, 1, SdlCache.GetLevyName(vId) + " - " + SdlCache.GetLevyDescription(vId));
                            }
                            else if (IDFieldName == "ExpenseTypeID")
                            {
                                mExcelView.setCellValue(mRow, 1, SdlCache.GetExpenseTypeName(vId) + " - " + SdlCache.GetExpenseTypeDescription(vId));
                            }
                            else if (IDFieldName == "PaymentTypeID")
                            {
                                mExcelView.setCellValue(mRow, 1, SdlCache.GetPaymentTypeName(vId) + " - " + SdlCache.GetPaymentTypeDescription(vId));
                            }
                            else
                            {
                                mExcelView.setCellValue(mRow, 1, "");
                            }
                            mExcelView.setCellValue(mRow, 2, vPeriod);
                            mExcelView.setCellValue(mRow, 3, vLastMonth);
                            mExcelView.setCellValue(mRow, 4, vLastYear);

                            totalPeriod = totalPeriod + vPeriod;
                            totalLastMonth = totalLastMonth + vLastMonth;
                            totalLastYear = totalLastYear + vLastYear;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// A row counts as empty when all three values round to zero at two decimals. decimal.Round
        /// rounds halves to even, so 0.004 and 0.005 both count as zero, while 0.015 becomes 0.02
        /// and shows.
        /// </summary>
        private bool mayNotShow(decimal pPeriod, decimal pLastMonth, decimal pLastYear)
        {
            return (decimal.Round(pPeriod, 2) == 0 && decimal.Round(pLastMonth, 2) == 0 && decimal.Round(pLastYear, 2) == 0);
        }

        /// <summary>
        /// This is the single-value form used by the monthly product-type rows, with the same
        /// two-decimal rounding.
        /// </summary>
        private bool mayNotShowMonthly(decimal pPeriod){
            return (decimal.Round(pPeriod, 2) == 0);
        }

        /// <summary>
        /// Writes a bold title row and then a bold column-header row starting at mRow, and leaves
        /// mRow on the first data row. mCol ends one past the last header, at 12.
        /// </summary>
        private void printRevenueHeader(string pItemsDescription)
        {

            mCol = 1;
            mExcelView.setPageOrientation(true);
            mExcelView.setRowFontBold(mRow);

            // The title goes in column 1 of the current row, and the post-increment moves mRow to
            // the header row.
            mExcelView.setCellValue(mRow++, mCol++, pItemsDescription);
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            // The Name and Description columns are left-aligned and formatted as text with "@", so
            // values that look like numbers stay as typed.
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setCellValue(mRow, mCol++, "Name");
            
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setCellValue(mRow, mCol++, "Description");
            // The nine amount headers fill columns 3 through 11.
            mExcelView.setCellValue(mRow, mCol++, "D Excl. Tax");
            mExcelView.setCellValue(mRow, mCol++, "D Tax");
            mExcelView.setCellValue(mRow, mCol++, "D Incl.Tax");
            mExcelView.setCellValue(mRow, mCol++, "LYD Incl.Tax");
            mExcelView.setCellValue(mRow, mCol++, "MTD Excl. Tax");
            mExcelView.setCellValue(mRow, mCol++, "MTD Tax");
            mExcelView.setCellValue(mRow, mCol++, "MTD Incl.Tax");
            mExcelView.setCellValue(mRow, mCol++, "YTD Incl.Tax");
            mExcelView.setCellValue(mRow, mCol++, "LYTD Incl.Tax");
            // Columns 3 through 11 are formatted as currency and right-aligned. The width is set
            // twice, so the later value of 12 is the one kept.
            for (int i = 3; i < mCol; i++)
            {
                mExcelView.setColFormat(i, mExcelView.getCurrencyFormat());
                mExcelView.setColWidth(i, 10);
                mExcelView.setColAlignment(i, HorizontalAlignment.Right);
                mExcelView.setColWidth(i, 12);
            }

            // mRow moves past the header row so the first data row is written below it.
            mRow = mRow + 1;
        }

    }
}
