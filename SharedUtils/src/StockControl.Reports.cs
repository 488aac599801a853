/*
 * Builds the Excel reports of the stock-control form. generateReport picks a report method from
 * mReportType. That method reads the form's filter controls and queries the server through
 * getTable, with parameters built by newParam and dateParams. It then turns ids into names through
 * SdlCache and writes rows into a sheet. The shared fields excelView and mRow are the sheet and
 * its row cursor: newSheet creates the sheet and leaves mRow on the first data row, and writeRow,
 * writeTotals and writeRowAt each fill the row at mRow and move it on. Every report ends with
 * showExcel. The stock movement reports merge a table of movement kinds from stockMovementKinds;
 * each kind is a query plus rules for sign and units.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;
using BelraBex;
using SemperWCF = BelraBex;

namespace SharedUtils
{
    using SdlCache = JalvaVel.SdlCache;
    using ClosedXML = DorraVan.ClosedXML;
    using DBParam = BelraBex.Structs.DBParam;

    /// <summary>
    /// The report bodies of the stock-control form: each report reads the filters its constructor
    /// case shows (dates, users, storage areas, categories, sort options), queries the stock and
    /// sales tables through the server and writes an Excel sheet.
    /// </summary>
    public partial class StockControl
    {
        // Sales are POS lines that have not been cancelled, as the server's stock movement reports
        // count them (GoodsOnHand).
        private const string cSalesWhere = " T.PosTabID IS NOT NULL AND T.Cancel_TransactionID IS NULL AND T.ProductID IS NOT NULL";

        /// <summary>
        /// Several report types share one method, which then tells them apart by reading
        /// mReportType itself; the four issued-stock variants are an example. Top 20 reuses
        /// reportSales with a fixed count of 20, ranked by quantity. Gross Profit passes a count of
        /// 0, which reportSales takes as no limit.
        /// </summary>
        private void generateReport()
        {
            switch (mReportType)
            {
                case reportType.GrossProfit: reportSales(0, false); break;
                case reportType.Top20: reportSales(20, true); break;
                // Bottom Movers and Highest Profit Items read their count from NumberTextBox, so
                // they run only when inputOK returns true. The other reports run without that
                // check.
                case reportType.BottomMovers: if (inputOK()) { reportBottomMovers(); } break;
                // Highest Profit Items ranks by gross profit instead of quantity and keeps the
                // first n rows, where n is the number typed.
                case reportType.HighestProfitItems: if (inputOK()) { reportSales(Convert.ToInt32(NumberTextBox.Text), false); } break;
                case reportType.StockProfitCalculator: reportStockProfitCalculator(); break;
                case reportType.IssuedStock:
                case reportType.IssuedStockPerUsers:
                case reportType.IssuedStockByReason:
                case reportType.IssuedStockByStorageArea: reportIssuedStock(); break;
                case reportType.GoodsReceived: reportGoodsReceived(); break;
                case reportType.GoodsReceivedPerSupplier: reportGoodsReceivedPerSupplier(); break;
                case reportType.GoodsReceivedPerCategory: reportGoodsReceivedPerCategory(); break;
                case reportType.IncomeAnalysisByCategory:
                case reportType.IncomeAnalysis: reportIncomeAnalysis(); break;
                case reportType.PrepSheet: reportPrepSheet(); break;
                case reportType.StockLoss: reportStockLoss(); break;
                case reportType.VoidTrans: reportVoidTrans(); break;
                case reportType.StockOnHand:
                case reportType.StockOnHandDetailed:
                case reportType.StockOnHandPerProduct: reportStockOnHand(); break;
                case reportType.StockTakeStorageAreaVariance: reportStockTakeStorageAreaVariance(); break;
                case reportType.RecordStockTake: reportStockList(false); break;
                case reportType.StockListReport: reportStockList(true); break;
                case reportType.StockTransfer: reportStockTransfer(); break;
                case reportType.StockTakeVariance:
                    // This report needs a stock take picked in StockTakeListView; with nothing
                    // selected, nothing happens. The item's Tag is cast to int, so the list must
                    // be filled with boxed int schedule ids.
                    if (StockTakeListView.SelectedItems.Count > 0)
                    {
                        RunStockTakeVarianceReport((int)StockTakeListView.SelectedItems[0].Tag, checkBoxInclZeroVariances.Checked);
                    }
                    break;
                case reportType.StockMargins: reportStockMargins(); break;
                // Not a report: it stores the chosen sort order in GetOrderByType and closes the
                // form, so the choice is left there for whatever reads it after the form has
                // closed.
                case reportType.GetOrderBy:
                    // "Product" is the first choice; None is left for a dialog closed without a choice.
                    GetOrderByType = CatSubRadioButton.Checked ? OrderByType.CategorySubCategory
                        : CatRadioButton.Checked ? OrderByType.Category : OrderByType.Product;
                    this.Close();
                    break;
                case reportType.GoodsReturned: reportGoodsReturned(); break;
                case reportType.RecipeProducts: reportRecipeProducts(); break;
                case reportType.Pricelist: reportPricelist(); break;
                case reportType.IncomeByType: reportIncomeByType(); break;
                case reportType.PromotionalLoss: reportPromotionalLoss(); break;
                case reportType.ProductList: reportProductList(); break;
                case reportType.StockHistory:
                case reportType.StockMovementHistory:
                case reportType.StockTransactions:
                case reportType.StockLineItemMovement:
                case reportType.StockLineItemMovementRestricted:
                // The first group lists every movement line by line (pSummary false). The second
                // sums the movements per storage area and product. reportStockMovements decides
                // from mReportType which movement kinds and which signs to use.
                case reportType.StockSpecificLineItemMovement: reportStockMovements(false); break;
                case reportType.StockMovementSummary:
                case reportType.StockMovementSummaryRestricted:
                case reportType.StockPeriodUsage:
                case reportType.StockUsage:
                case reportType.StockGuestMovementsSummary: reportStockMovements(true); break;
            }
        }

        /// <summary>
        /// Builds one named, typed query parameter. Filter values reach the SQL only through these;
        /// the only things pasted into the SQL text are fixed column names and the boolean literals
        /// from SdlDB.SQLBoolean.
        /// </summary>
        private static DBParam newParam(string pName, DbType pType, object pValue)
        {
            return new DBParam { Name = pName, DBType = pType, Value = pValue };
        }

        /// <summary>
        /// Runs a SELECT on the server through GetDataSet2 and turns the returned data set into a
        /// DataTable. Because of params, callers may pass no parameters at all; ToList hands them
        /// over as the list that GetDataSet2 takes. Every report query goes through here.
        /// </summary>
        private static DataTable getTable(string pSQLstr, params DBParam[] pParms)
        {
            return SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(pSQLstr, pParms.ToList()));
        }

        /// <summary>
        /// The picked period: pickers showing a time are taken as they are, date-only pickers cover
        /// whole days (start 00:00, end 23:59:59).
        /// </summary>
        private DateTime fromDate()
        {
            // Whether the time part counts depends on the picker's CustomFormat. A format
            // containing "HH" shows hours, so the picked time is kept as it is. Otherwise,
            // including a null CustomFormat, only the date is used: 5 March 14:30 picked with
            // "dd/MM/yyyy" gives 5 March 00:00.
            return StartDatePicker.CustomFormat != null && StartDatePicker.CustomFormat.Contains("HH") ? StartDatePicker.Value : StartDatePicker.Value.Date;
        }

        private DateTime toDate()
        {
            // For a date-only picker the end is the last second of the picked day. 5 March becomes
            // 6 March 00:00 less one second, which is 5 March 23:59:59. The queries' "<= @ToDate"
            // then covers the whole day.
            return EndDatePicker.CustomFormat != null && EndDatePicker.CustomFormat.Contains("HH") ? EndDatePicker.Value : EndDatePicker.Value.Date.AddDays(1).AddSeconds(-1);
        }

        private DBParam[] dateParams()
        {
            // The @FromDate/@ToDate pair that most queries use. It returns a new array on each
            // call, so callers can turn it into a list and add their own parameters.
            return new DBParam[] { newParam("@FromDate", DbType.DateTime, fromDate()), newParam("@ToDate", DbType.DateTime, toDate()) };
        }

        private static int selectedID(ComboBox pComboBox)
        {
            // Anything other than a SdlCache.ComboStruct, including no selection, gives -1.
            // Callers treat any value not above 0 as "no filter", so an item whose mID is 0 also
            // means no filter.
            return pComboBox.SelectedItem is SdlCache.ComboStruct ? ((SdlCache.ComboStruct)pComboBox.SelectedItem).mID : -1;
        }

        private string periodText()
        {
            // Text for the description line of each sheet. It always shows hours and minutes, even
            // for date-only pickers: "05/03/… 00:00 to 05/03/… 23:59".
            return fromDate().ToString("dd/MM/yyyy HH:mm") + " to " + toDate().ToString("dd/MM/yyyy HH:mm");
        }

        /// <summary>
        /// Opens a sheet with the venue header and the description, writes the bold header row and
        /// returns the first data row.
        /// </summary>
        private ClosedXML newSheet(string pTitle, string pDescription, params string[] pHeaders)
        {
            // Each report gets a new sheet object in excelView; the sheet of the previous report
            // is not reused.
            excelView = new ClosedXML(pTitle);
            // setHeader writes the title block; the row it returns is where the description goes.
            mRow = excelView.setHeader(pTitle);
            excelView.setCellValue(mRow++, 1, pDescription);
            // Leaves one empty row between the description and the grey header row.
            mRow++;
            excelView.setRowFontBold(mRow);
            for (int i = 0; i < pHeaders.Length; i++)
            {
                // The first column is 25 wide for product or date text, and every other column is
                // 14.
                excelView.setColWidth(i + 1, i == 0 ? 25 : 14);
                excelView.setColFontSize(i + 1, 8);
                excelView.setCellColor(mRow, i + 1, Color.LightGray);
                excelView.setCellValue(mRow, i + 1, pHeaders[i]);
            }
            // mRow now points to the first data row. The returned object is excelView itself, so
            // callers that keep it in a local write to the same sheet.
            mRow++;
            return excelView;
        }

        /// <summary>
        /// Writes the values from column 1 onwards on row mRow and then advances mRow. Only decimal
        /// values get the "0.00" format; ints and strings keep the sheet's default. For example,
        /// writeRow("Tea", 3m) puts Tea in column 1 and 3.00 in column 2.
        /// </summary>
        private void writeRow(params object[] pValues)
        {
            for (int i = 0; i < pValues.Length; i++)
            {
                if (pValues[i] is decimal)
                {
                    excelView.setCellFormat(mRow, i + 1, "0.00");
                }
                excelView.setCellValue(mRow, i + 1, pValues[i]);
            }
            mRow++;
        }

        /// <summary>
        /// The "Totals :" label goes one column to the left of the first total, so pCol must be at
        /// least 2. For example, writeTotals(4, a, b) labels column 3, puts a and b in columns 4
        /// and 5, and writeRowAt then advances mRow.
        /// </summary>
        private void writeTotals(int pCol, params decimal[] pTotals)
        {
            excelView.setRowFontBold(mRow);
            excelView.setCellValue(mRow, pCol - 1, "Totals :");
            writeRowAt(pCol, pTotals.Cast<object>().ToArray());
        }

        /// <summary>
        /// Like writeRow, but starts at column pCol and gives every cell the "0.00" format whatever
        /// its type, integer counts included.
        /// </summary>
        private void writeRowAt(int pCol, object[] pValues)
        {
            for (int i = 0; i < pValues.Length; i++)
            {
                excelView.setCellFormat(mRow, pCol + i, "0.00");
                excelView.setCellValue(mRow, pCol + i, pValues[i]);
            }
            mRow++;
        }

        /// <summary>
        /// A null product gives an empty name instead of failing. The reports also use this as a
        /// sort key, so sorting by category needs no null checks.
        /// </summary>
        private static string categoryName(SdhProduct pProduct)
        {
            return pProduct == null ? "" : SdlCache.GetProductTypeDescription(pProduct.ProductTypeID);
        }

        /// <summary>
        /// Gross profit (all products), Top 20 (by quantity) and Highest Profit Items (the first n
        /// by profit) read the same sales; the date is the created or the effective date.
        /// </summary>
        private void reportSales(int pTop, bool pByQuantity)
        {
            // The radio button chooses which transaction date column bounds the period, for both
            // the query and its GROUP BY.
            string tDateField = EffectiveRadioButton.Checked ? "T.DateEffective" : "T.DateCreated";
            // Gives one row per product with the summed quantity, amount (incl. tax), tax and cost
            // price. ISNULL turns missing tax or cost into 0, so a product with no tax recorded
            // sums to 0 instead of NULL.
            DataTable tTable = getTable("SELECT T.ProductID,SUM(T.Quantity),SUM(T.Amount),SUM(ISNULL(T.Tax,0)),SUM(ISNULL(T.CostPrice,0)) FROM SdTransactions T WHERE" + cSalesWhere +
                " AND " + tDateField + " >= @FromDate AND " + tDateField + " <= @ToDate GROUP BY T.ProductID", dateParams());
            // Sales excl. is the amount less the tax; an amount of 115 with 15 tax gives 100. Rows
            // whose product is not in SdlCache are dropped, so the later loop can use tRow.Product
            // without a null check.
            var tRows = tTable.Rows.Cast<DataRow>().Select(r => new
            {
                Product = SdlCache.GetProduct(SdlDB.SQLGetId(r[0])),
                Quantity = SdlDB.SQLGetDecimal(r[1]),
                SalesIncl = SdlDB.SQLGetDecimal(r[2]),
                SalesExcl = SdlDB.SQLGetDecimal(r[2]) - SdlDB.SQLGetDecimal(r[3]),
                Cost = SdlDB.SQLGetDecimal(r[4])
            }).Where(r => r.Product != null);
            // Top 20 orders by quantity sold. The other reports order by gross profit, which is
            // sales excl. less cost. The query is only built here; it runs in the foreach below.
            tRows = pByQuantity ? tRows.OrderByDescending(r => r.Quantity) : tRows.OrderByDescending(r => r.SalesExcl - r.Cost);
            // A pTop of 0 keeps every row; that is the Gross Profit case.
            if (pTop > 0)
            {
                tRows = tRows.Take(pTop);
            }
            newSheet(ReportNameLabel.Text, "Sales from " + periodText() + ".",
                "Product", "Category", "Quantity Sold", "Sales (Incl.)", "Sales (Excl.)", "Cost (Excl.)", "Gross Profit", "GP %");
            decimal tIncl = 0, tExcl = 0, tCost = 0;
            foreach (var tRow in tRows)
            {
                tIncl += tRow.SalesIncl;
                tExcl += tRow.SalesExcl;
                tCost += tRow.Cost;
                // GP % is profit over sales excl. times 100, rounded to 2 places. Sales excl. of
                // 100 with a cost of 60 gives a profit of 40 and 40.00 %. Zero sales gives 0
                // instead of dividing by zero.
                writeRow(tRow.Product.Name, categoryName(tRow.Product), tRow.Quantity, tRow.SalesIncl, tRow.SalesExcl, tRow.Cost,
                    tRow.SalesExcl - tRow.Cost, tRow.SalesExcl != 0 ? Math.Round((tRow.SalesExcl - tRow.Cost) / tRow.SalesExcl * 100, 2) : 0);
            }
            // The totals sit under the Sales Incl., Sales Excl., Cost and Gross Profit columns (4
            // to 7), with the label in column 3. The GP % column has no total.
            writeTotals(4, tIncl, tExcl, tCost, tExcl - tCost);
            excelView.showExcel();
        }

        /// <summary>
        /// The n active saleable products with the fewest units sold in the period, unsold ones
        /// first.
        /// </summary>
        private void reportBottomMovers()
        {
            string tDateField = EffectiveRadioButton.Checked ? "T.DateEffective" : "T.DateCreated";
            // Units sold per product, keyed by ProductID. cSalesWhere excludes a null ProductID
            // and the GROUP BY gives one row per product, so ToDictionary meets no duplicate keys.
            Dictionary<int, decimal> tSold = getTable("SELECT T.ProductID,SUM(T.Quantity) FROM SdTransactions T WHERE" + cSalesWhere +
                " AND " + tDateField + " >= @FromDate AND " + tDateField + " <= @ToDate GROUP BY T.ProductID", dateParams())
                .Rows.Cast<DataRow>().ToDictionary(r => SdlDB.SQLGetId(r[0]), r => SdlDB.SQLGetDecimal(r[1]));
            newSheet(ReportNameLabel.Text, "Products sold least from " + periodText() + ".", "Product", "Category", "Quantity Sold");
            // The candidates come from the cache, not from the sales, so products never sold in
            // the period appear with 0 and sort first. Accommodation and conference products,
            // inactive products and products marked never sold are left out. OrderBy is stable, so
            // ties keep the cache's order.
            foreach (SdhProduct tProduct in SdlCache.Products.Where(p => p.IsActive && !p.NeverSold && !SdlCache.IsAccommodation(p.ProductID) && !SdlCache.IsConference(p.ProductID))
                .OrderBy(p => tSold.ContainsKey(p.ProductID) ? tSold[p.ProductID] : 0).Take(Convert.ToInt32(NumberTextBox.Text)))
            {
                writeRow(tProduct.Name, categoryName(tProduct), tSold.ContainsKey(tProduct.ProductID) ? tSold[tProduct.ProductID] : 0m);
            }
            excelView.showExcel();
        }

        /// <summary>
        /// Per product sold in the period: the average selling price (excl.) against the last cost
        /// price, and the profit per unit and in total.
        /// </summary>
        private void reportStockProfitCalculator()
        {
            // Always bounded by the created date; this report does not read the Effective radio
            // button.
            DataTable tTable = getTable("SELECT T.ProductID,SUM(T.Quantity),SUM(T.Amount),SUM(ISNULL(T.Tax,0)) FROM SdTransactions T WHERE" + cSalesWhere +
                " AND T.DateCreated >= @FromDate AND T.DateCreated <= @ToDate GROUP BY T.ProductID", dateParams());
            newSheet("Stock Profit Calculator", "Sales from " + periodText() + " against the last cost price.",
                "Product", "Quantity Sold", "Avg. Price (Excl.)", "Last Cost (Excl.)", "Profit per Unit", "Total Profit");
            decimal tTotal = 0;
            foreach (DataRow tDataRow in tTable.Rows)
            {
                SdhProduct tProduct = SdlCache.GetProduct(SdlDB.SQLGetId(tDataRow[0]));
                decimal tQuantity = SdlDB.SQLGetDecimal(tDataRow[1]);
                // Skips products no longer cached and zero quantities; a zero quantity would
                // divide by zero in the next step.
                if (tProduct == null || tQuantity == 0)
                {
                    continue;
                }
                // The average selling price excl. tax is (amount − tax) / quantity. An amount of
                // 230 with 30 tax over 4 units gives 50.
                decimal tPrice = (SdlDB.SQLGetDecimal(tDataRow[2]) - SdlDB.SQLGetDecimal(tDataRow[3])) / tQuantity;
                // A recipe's cost is the total cost of its current recipe from
                // recipeTotalCostPrice, which means a server call per recipe row. Any other
                // product uses getLastCostPrice.
                decimal tCost = tProduct.IsRecipe ? recipeTotalCostPrice(SdlDB.DBServer.LoadRecipe(tProduct.ProductID, DateTime.Now)) : getLastCostPrice(tProduct);
                tTotal += (tPrice - tCost) * tQuantity;
                writeRow(tProduct.Name, tQuantity, tPrice, tCost, tPrice - tCost, (tPrice - tCost) * tQuantity);
            }
            // The total profit goes under the Total Profit column (6), with the label in column 5.
            writeTotals(6, tTotal);
            excelView.showExcel();
        }

        /// <summary>
        /// Issued stock in the period, filtered by receiving user, reason or storage area as the
        /// report's combo offers, or summed per user.
        /// </summary>
        private void reportIssuedStock()
        {
            List<DBParam> tParms = dateParams().ToList();
            string tSQLstr = "SELECT DateIssued,ProductID,Quantity,Measurement,CostPrice,Reason,ReceivingUserID,StorageAreaID FROM SdlIssuedStock WHERE DateIssued >= @FromDate AND DateIssued <= @ToDate";
            // UsersComboBox is the filter for three variants. IssuedStock filters on a receiving
            // user id, IssuedStockByStorageArea on a storage area id, and IssuedStockByReason on
            // the reason text. IssuedStockPerUsers has no filter.
            if (mReportType == reportType.IssuedStock && selectedID(UsersComboBox) > 0)
            {
                tSQLstr += " AND ReceivingUserID=@ID";
                tParms.Add(newParam("@ID", DbType.Int32, selectedID(UsersComboBox)));
            }
            else if (mReportType == reportType.IssuedStockByStorageArea && selectedID(UsersComboBox) > 0)
            {
                tSQLstr += " AND StorageAreaID=@ID";
                tParms.Add(newParam("@ID", DbType.Int32, selectedID(UsersComboBox)));
            }
            else if (mReportType == reportType.IssuedStockByReason && UsersComboBox.Text != "< ALL >")
            {
                tSQLstr += " AND Reason=@Reason";
                tParms.Add(newParam("@Reason", DbType.String, UsersComboBox.Text));
            }
            // The ORDER BY is chosen by variant so that each group's rows come together, with date
            // order inside the group.
            tSQLstr += mReportType == reportType.IssuedStockPerUsers ? " ORDER BY ReceivingUserID,DateIssued"
                : mReportType == reportType.IssuedStockByReason ? " ORDER BY Reason,DateIssued"
                : mReportType == reportType.IssuedStockByStorageArea ? " ORDER BY StorageAreaID,DateIssued" : " ORDER BY DateIssued";
            DataTable tTable = getTable(tSQLstr, tParms.ToArray());
            newSheet(ReportNameLabel.Text, "Stock issued from " + periodText() + ".",
                "Product", "Date Issued", "Quantity", "Measurement", "Cost Price", "Reason", "Issued To", "Storage Area");
            decimal tTotal = 0, tGroupTotal = 0;
            string tGroup = null;
            foreach (DataRow tDataRow in tTable.Rows)
            {
                // Only the per-user report has groups. For the others tRowGroup is always null, so
                // no subtotals are written.
                string tRowGroup = mReportType == reportType.IssuedStockPerUsers ? SdlCache.DisplayName(SdlDB.SQLGetId(tDataRow[6])) : null;
                // When the user changes, the previous user's subtotal is written before the
                // current row. Rows for users A, A, B give a subtotal after the second A, and the
                // total then starts again from zero.
                if (tRowGroup != tGroup && tGroup != null)
                {
                    writeTotals(5, tGroupTotal);
                    tGroupTotal = 0;
                }
                tGroup = tRowGroup;
                decimal tCost = SdlDB.SQLGetDecimal(tDataRow[4]);
                // Each row's cost is added both to the grand total and to the current group's
                // subtotal.
                tTotal += tCost;
                tGroupTotal += tCost;
                writeRow(SdlCache.GetProductName(SdlDB.SQLGetId(tDataRow[1])), SdlDB.SQLGetDateTime(tDataRow[0]).ToString("dd/MM/yyyy HH:mm"),
                    SdlDB.SQLGetDecimal(tDataRow[2]), SdlDB.SQLGetString(tDataRow[3]), tCost, SdlDB.SQLGetString(tDataRow[5]),
                    SdlCache.DisplayName(SdlDB.SQLGetId(tDataRow[6])), SdlCache.GetStorageAreaName(SdlDB.SQLGetId(tDataRow[7])));
            }
            // Writes the last group's subtotal and leaves an empty row before the grand total.
            // tGroup is non-null only for the per-user report when it has rows.
            if (tGroup != null)
            {
                writeTotals(5, tGroupTotal);
                mRow++;
            }
            // The grand total goes under Cost Price (column 5), with the label in column 4.
            writeTotals(5, tTotal);
            excelView.showExcel();
        }

        /// <summary>
        /// The goods-received headers of the period. Without "Include Semper Variance" the
        /// receipts booked against the venue's own account (stock-take variances) are left out.
        /// </summary>
        private DataTable loadGoodsReceived(string pExtraWhere, string pOrderBy, params DBParam[] pExtraParms)
        {
            // Callers read the result by column index 0 to 14, so the order of the SELECT list
            // must stay as it is. pExtraWhere must start with " AND".
            List<DBParam> tParms = dateParams().ToList();
            tParms.AddRange(pExtraParms);
            string tSQLstr = "SELECT H.DateTimeReceived,H.OrderNumber,H.InvoiceNumber,H.SupplierID,H.StorageAreaID,H.ReceivingUserID,H.InvoiceAmount,H.InvTaxTotal,H.InvoiceInclTax," +
                "H.CurrencyNumber,H.ForeignRate,H.DiscountAmount,H.DiscountIncTax,H.DeliveryCost,H.DeliveryCostInclTax FROM SdlGoodsReceivedHeader H WHERE H.DateTimeReceived >= @FromDate AND H.DateTimeReceived <= @ToDate" + pExtraWhere;
            // Receipts booked against the venue's own account are dropped. SupplierID IS NULL is
            // kept explicitly because in SQL a NULL compared with <> is unknown, which would drop
            // those rows too.
            if (!checkBoxIncludeSemperVariance.Checked)
            {
                tSQLstr += " AND (H.SupplierID IS NULL OR H.SupplierID<>@VenueAccountID)";
                tParms.Add(newParam("@VenueAccountID", DbType.Int32, SdlCache.ActiveVenueAccountID));
            }
            // pOrderBy is appended after every filter, so it must be a complete " ORDER BY" clause
            // or empty.
            return getTable(tSQLstr + pOrderBy, tParms.ToArray());
        }

        private static decimal grvTotalIncl(DataRow pDataRow)
        {
            // Column 8 is the InvoiceInclTax flag. When it is set, InvoiceAmount already includes
            // tax and is used as it is. Otherwise InvTaxTotal is added: 100 plus 15 gives 115.
            return SdlDB.SQLGetBoolean(pDataRow[8]) ? SdlDB.SQLGetDecimal(pDataRow[6]) : SdlDB.SQLGetDecimal(pDataRow[6]) + SdlDB.SQLGetDecimal(pDataRow[7]);
        }

        private void reportGoodsReceived()
        {
            int tUserID = selectedID(UsersComboBox);
            // @UserID is always passed. When no user is chosen it holds -1, but no clause refers
            // to it.
            DataTable tTable = loadGoodsReceived(tUserID > 0 ? " AND H.ReceivingUserID=@UserID" : "",
                SupplierSortRadioButton.Checked ? " ORDER BY H.SupplierID,H.DateTimeReceived" : " ORDER BY H.DateTimeReceived",
                newParam("@UserID", DbType.Int32, tUserID));
            newSheet("Goods Received", "Goods received from " + periodText() + ".",
                "Date Received", "Order Number", "Invoice Number", "Supplier", "Storage Area", "Receiving User", "Invoice Total (Excl.)", "Tax Amount", "Invoice Total (Incl.)");
            decimal tExcl = 0, tTax = 0, tIncl = 0;
            foreach (DataRow tDataRow in tTable.Rows)
            {
                decimal tTotalIncl = grvTotalIncl(tDataRow), tTaxAmount = SdlDB.SQLGetDecimal(tDataRow[7]);
                // The excl. total is worked back as incl. less tax, so the three columns always
                // add up across.
                tExcl += tTotalIncl - tTaxAmount;
                tTax += tTaxAmount;
                tIncl += tTotalIncl;
                writeRow(SdlDB.SQLGetDateTime(tDataRow[0]).ToString("dd/MM/yyyy HH:mm"), SdlDB.SQLGetString(tDataRow[1]), SdlDB.SQLGetString(tDataRow[2]),
                    SdlCache.GetAccountName(SdlDB.SQLGetId(tDataRow[3])), SdlCache.GetStorageAreaName(SdlDB.SQLGetId(tDataRow[4])),
                    SdlCache.DisplayName(SdlDB.SQLGetId(tDataRow[5])), tTotalIncl - tTaxAmount, tTaxAmount, tTotalIncl);
            }
            // The totals go under Invoice Total Excl., Tax Amount and Invoice Total Incl. (columns
            // 7 to 9).
            writeTotals(7, tExcl, tTax, tIncl);
            excelView.showExcel();
        }

        /// <summary>
        /// One block per supplier (printSupplier), with a column per foreign currency used.
        /// </summary>
        private void reportGoodsReceivedPerSupplier()
        {
            // The supplier filter is read from UsersComboBox.
            int tSupplierID = selectedID(UsersComboBox);
            DataTable tTable = loadGoodsReceived(tSupplierID > 0 ? " AND H.SupplierID=@SupplierID" : "", " ORDER BY H.SupplierID,H.DateTimeReceived",
                newParam("@SupplierID", DbType.Int32, tSupplierID));
            // Both lists start null and are passed by ref to getCurrencySymbol, which may fill
            // them. They are shared across all suppliers of the report.
            List<SdhCurrency> tCurrencies = null;
            List<CurrencyCode> tCodes = null;
            // No headers are written here; printSupplier writes each block, and tRow is the cursor
            // it moves by ref, so mRow is not used after this.
            ClosedXML tExcelView = newSheet("Goods Received Per Supplier", "Goods received from " + periodText() + ".");
            int tRow = mRow;
            // Groups by SupplierID. The query is ordered by supplier and then date, so each
            // group's rows are already in date order.
            foreach (var tGroup in tTable.Rows.Cast<DataRow>().GroupBy(r => SdlDB.SQLGetId(r[3])))
            {
                GRVSupplier tSupplier = new GRVSupplier { Rows = new List<GRVSupplierRow>(), Headers = new List<GRVSupplierHeader>() };
                foreach (DataRow tDataRow in tGroup)
                {
                    GRVSupplierRow tRowData = new GRVSupplierRow
                    {
                        DateReceived = SdlDB.SQLGetDateTime(tDataRow[0]),
                        OrderNumber = SdlDB.SQLGetString(tDataRow[1]),
                        InvoiceNumber = SdlDB.SQLGetString(tDataRow[2]),
                        SupplierName = SdlCache.GetAccountName(tGroup.Key),
                        StorageArea = SdlCache.GetStorageAreaName(SdlDB.SQLGetId(tDataRow[4])),
                        ReceivingUser = SdlCache.DisplayName(SdlDB.SQLGetId(tDataRow[5])),
                        TotalIncl = grvTotalIncl(tDataRow),
                        Tax = SdlDB.SQLGetDecimal(tDataRow[7]),
                        CurrencyNumber = SdlDB.SQLGetZeroId(tDataRow[9]),
                        ForeignRate = SdlDB.SQLGetDecimal(tDataRow[10]),
                        DiscountAmount = SdlDB.SQLGetDecimal(tDataRow[11]),
                        DiscountTaxIncl = SdlDB.SQLGetBoolean(tDataRow[12]),
                        DeliveryCharges = SdlDB.SQLGetDecimal(tDataRow[13]),
                        DeliveryTaxIncl = SdlDB.SQLGetBoolean(tDataRow[14])
                    };
                    tRowData.TotalExcl = tRowData.TotalIncl - tRowData.Tax;
                    tSupplier.Rows.Add(tRowData);
                    tSupplier.TotalIncl += tRowData.TotalIncl;
                    tSupplier.TotalTax += tRowData.Tax;
                    // A row with CurrencyNumber 0 or less gets no currency column.
                    if (tRowData.CurrencyNumber > 0)
                    {
                        // One currency header per distinct currency per supplier, added in the
                        // order the currencies first appear.
                        int tIndex = tSupplier.Headers.FindIndex(h => h.CurrencyNumber == tRowData.CurrencyNumber);
                        if (tIndex < 0)
                        {
                            tSupplier.Headers.Add(new GRVSupplierHeader { CurrencyNumber = tRowData.CurrencyNumber, Symbol = getCurrencySymbol(ref tCurrencies, ref tCodes, tRowData.CurrencyNumber) });
                            tIndex = tSupplier.Headers.Count - 1;
                        }
                        // The header is copied into a local, updated and stored back, so the total
                        // is kept whether GRVSupplierHeader is a value type or a reference type.
                        GRVSupplierHeader tHeader = tSupplier.Headers[tIndex];
                        // The foreign total is incl. × ForeignRate: 115 at a rate of 0.5 adds
                        // 57.5.
                        tHeader.Total += tRowData.TotalIncl * tRowData.ForeignRate;
                        tSupplier.Headers[tIndex] = tHeader;
                    }
                }
                printSupplier(ref tExcelView, ref tRow, tSupplier, SdlCache.GetAccountName(tGroup.Key));
            }
            tExcelView.showExcel();
        }

        /// <summary>
        /// One block per category (printCategory): each received order's lines of that category,
        /// (units received less returned) times the unit price less discount, with the line tax.
        /// </summary>
        private void reportGoodsReceivedPerCategory()
        {
            int tCategoryID = selectedID(UsersComboBox);
            List<DBParam> tParms = dateParams().ToList();
            // For each order and category: the sum over detail lines of (received − returned) ×
            // unit price − discount, and that amount × TaxPerc / 100 as tax. 10 received, 2
            // returned, price 5 and discount 4 give 36; at 15 % that is 5.40 tax. A null TaxPerc
            // counts as 0.
            string tSQLstr = "SELECT H.DateTimeReceived,H.OrderNumber,H.InvoiceNumber,H.SupplierID,H.StorageAreaID,H.ReceivingUserID,P.ProductTypeID,H.CurrencyNumber,H.ForeignRate," +
                "SUM((D.NumUnitsReceived-D.NumUnitsReturned)*D.UnitPrice-D.Discount),SUM(((D.NumUnitsReceived-D.NumUnitsReturned)*D.UnitPrice-D.Discount)*ISNULL(D.TaxPerc,0)/100) " +
                "FROM SdlGoodsReceivedHeader H INNER JOIN SdlGoodsReceivedDetail D ON D.OrderNumber=H.OrderNumber INNER JOIN SdlProducts P ON P.ProductID=D.ProductID " +
                "WHERE H.DateTimeReceived >= @FromDate AND H.DateTimeReceived <= @ToDate";
            if (tCategoryID > 0)
            {
                tSQLstr += " AND P.ProductTypeID=@CategoryID";
                tParms.Add(newParam("@CategoryID", DbType.Int32, tCategoryID));
            }
            // Leaves out the venue's own account in the same way as loadGoodsReceived, keeping
            // receipts with no supplier.
            if (!checkBoxIncludeSemperVariance.Checked)
            {
                tSQLstr += " AND (H.SupplierID IS NULL OR H.SupplierID<>@VenueAccountID)";
                tParms.Add(newParam("@VenueAccountID", DbType.Int32, SdlCache.ActiveVenueAccountID));
            }
            // Grouping by category together with the header fields gives an order that spans
            // categories one row per category. Ordering by category keeps each category's rows
            // together.
            tSQLstr += " GROUP BY P.ProductTypeID,H.DateTimeReceived,H.OrderNumber,H.InvoiceNumber,H.SupplierID,H.StorageAreaID,H.ReceivingUserID,H.CurrencyNumber,H.ForeignRate ORDER BY P.ProductTypeID,H.DateTimeReceived";
            DataTable tTable = getTable(tSQLstr, tParms.ToArray());
            List<SdhCurrency> tCurrencies = null;
            List<CurrencyCode> tCodes = null;
            ClosedXML tExcelView = newSheet("Goods Received Per Category", "Goods received from " + periodText() + ".");
            int tRow = mRow;
            foreach (var tGroup in tTable.Rows.Cast<DataRow>().GroupBy(r => SdlDB.SQLGetId(r[6])))
            {
                GRVCategory tCategory = new GRVCategory { Rows = new List<GRVCategoryRow>(), Headers = new List<GRVCategoryHeader>() };
                foreach (DataRow tDataRow in tGroup)
                {
                    GRVCategoryRow tRowData = new GRVCategoryRow
                    {
                        DateReceived = SdlDB.SQLGetDateTime(tDataRow[0]),
                        OrderNumber = SdlDB.SQLGetString(tDataRow[1]),
                        InvoiceNumber = SdlDB.SQLGetString(tDataRow[2]),
                        Supplier = SdlCache.GetAccountName(SdlDB.SQLGetId(tDataRow[3])),
                        StorageArea = SdlCache.GetStorageAreaName(SdlDB.SQLGetId(tDataRow[4])),
                        UserName = SdlCache.DisplayName(SdlDB.SQLGetId(tDataRow[5])),
                        CurrencyNumber = SdlDB.SQLGetZeroId(tDataRow[7]),
                        ForeignRate = SdlDB.SQLGetDecimal(tDataRow[8]),
                        TotalExcl = Math.Round(SdlDB.SQLGetDecimal(tDataRow[9]), 2),
                        UnitsReturnedTax = Math.Round(SdlDB.SQLGetDecimal(tDataRow[10]), 2)
                    };
                    // The incl. total is the rounded excl. amount plus the rounded tax, which is
                    // held in UnitsReturnedTax.
                    tRowData.TotalIncl = tRowData.TotalExcl + tRowData.UnitsReturnedTax;
                    tCategory.Rows.Add(tRowData);
                    if (tRowData.CurrencyNumber > 0)
                    {
                        int tIndex = tCategory.Headers.FindIndex(h => h.CurrencyNumber == tRowData.CurrencyNumber);
                        if (tIndex < 0)
                        {
                            tCategory.Headers.Add(new GRVCategoryHeader { CurrencyNumber = tRowData.CurrencyNumber, Symbol = getCurrencySymbol(ref tCurrencies, ref tCodes, tRowData.CurrencyNumber) });
                            tIndex = tCategory.Headers.Count - 1;
                        }
                        GRVCategoryHeader tHeader = tCategory.Headers[tIndex];
                        tHeader.Total += tRowData.TotalIncl * tRowData.ForeignRate;
                        tCategory.Headers[tIndex] = tHeader;
                    }
                }
                // Each block is titled with the category description of its ProductTypeID.
                printCategory(ref tExcelView, ref tRow, tCategory, SdlCache.GetProductTypeDescription(tGroup.Key));
            }
            tExcelView.showExcel();
        }

        /// <summary>
        /// Sales per category (by category report), or per product filtered by category and sub
        /// category, grouped by category with subtotals when "Category" is chosen.
        /// </summary>
        private void reportIncomeAnalysis()
        {
            bool tByCategory = mReportType == reportType.IncomeAnalysisByCategory;
            List<DBParam> tParms = dateParams().ToList();
            // For the by-category report the product column is the constant 0, so rows group by
            // category alone.
            string tSQLstr = "SELECT T.CategoryID," + (tByCategory ? "0" : "T.ProductID") + ",SUM(T.Quantity),SUM(T.Amount),SUM(ISNULL(T.Tax,0)) FROM SdTransactions T WHERE" + cSalesWhere +
                " AND T.DateCreated >= @FromDate AND T.DateCreated <= @ToDate";
            // The category and sub category filters apply only to the per-product report.
            if (!tByCategory && selectedID(CategoryComboBox) > 0)
            {
                tSQLstr += " AND T.CategoryID=@CategoryID";
                tParms.Add(newParam("@CategoryID", DbType.Int32, selectedID(CategoryComboBox)));
            }
            if (!tByCategory && selectedID(SubCategoryComboBox) > 0)
            {
                tSQLstr += " AND T.SubCategoryID=@SubCategoryID";
                tParms.Add(newParam("@SubCategoryID", DbType.Int32, selectedID(SubCategoryComboBox)));
            }
            // The per-product report is ordered by CategoryID so the grouping below meets each
            // category once. The by-category report needs no order.
            tSQLstr += tByCategory ? " GROUP BY T.CategoryID" : " GROUP BY T.CategoryID,T.ProductID ORDER BY T.CategoryID";
            DataTable tTable = getTable(tSQLstr, tParms.ToArray());
            newSheet(ReportNameLabel.Text, "Income from " + periodText() + ".",
                tByCategory ? "Category" : "Product", tByCategory ? "" : "Category", "Quantity", "Sales (Incl.)", "Tax", "Sales (Excl.)");
            // Category headings and subtotals appear only on the per-product report, and only when
            // "Category" is chosen.
            bool tGroup = !tByCategory && CatRadioButton.Checked;
            decimal tIncl = 0, tTax = 0, tGroupIncl = 0, tGroupTax = 0;
            // int.MinValue marks that no category heading has been written yet, so the first
            // heading gets no subtotal before it.
            int tLastCategory = int.MinValue;
            foreach (DataRow tDataRow in tTable.Rows)
            {
                int tCategoryID = SdlDB.SQLGetZeroId(tDataRow[0]);
                // At each new category: the previous category's subtotal, an empty row, the bold
                // category name, and subtotals started again from zero.
                if (tGroup && tCategoryID != tLastCategory)
                {
                    if (tLastCategory != int.MinValue)
                    {
                        writeTotals(4, tGroupIncl, tGroupTax, tGroupIncl - tGroupTax);
                    }
                    excelView.setRowFontBold(++mRow);
                    excelView.setCellValue(mRow++, 1, SdlCache.GetProductTypeDescription(tCategoryID));
                    tGroupIncl = tGroupTax = 0;
                    tLastCategory = tCategoryID;
                }
                decimal tSalesIncl = SdlDB.SQLGetDecimal(tDataRow[3]), tSalesTax = SdlDB.SQLGetDecimal(tDataRow[4]);
                tIncl += tSalesIncl;
                tTax += tSalesTax;
                tGroupIncl += tSalesIncl;
                tGroupTax += tSalesTax;
                writeRow(tByCategory ? SdlCache.GetProductTypeDescription(tCategoryID) : SdlCache.GetProductName(SdlDB.SQLGetId(tDataRow[1])),
                    tByCategory ? "" : SdlCache.GetProductTypeDescription(tCategoryID), SdlDB.SQLGetDecimal(tDataRow[2]), tSalesIncl, tSalesTax, tSalesIncl - tSalesTax);
            }
            // Writes the last category's subtotal and an empty row before the grand total.
            if (tGroup && tLastCategory != int.MinValue)
            {
                writeTotals(4, tGroupIncl, tGroupTax, tGroupIncl - tGroupTax);
                mRow++;
            }
            // The totals are incl., tax and excl. from column 4, with the label in the Quantity
            // column.
            writeTotals(4, tIncl, tTax, tIncl - tTax);
            excelView.showExcel();
        }

        /// <summary>
        /// The recipes sold on the chosen day with the ingredient quantities they took, so the
        /// kitchen can prepare them.
        /// </summary>
        private void reportPrepSheet()
        {
            // Only the start picker's day is used, and it is always the whole day from 00:00 to
            // 23:59:59, whatever the pickers' formats.
            DateTime tDay = StartDatePicker.Value.Date;
            DataTable tTable = getTable("SELECT T.ProductID,SUM(T.Quantity) FROM SdTransactions T INNER JOIN SdlProducts P ON P.ProductID=T.ProductID WHERE" + cSalesWhere +
                " AND P.IsRecipe=" + SdlDB.SQLBoolean(true) + " AND T.DateCreated >= @FromDate AND T.DateCreated <= @ToDate GROUP BY T.ProductID",
                newParam("@FromDate", DbType.DateTime, tDay), newParam("@ToDate", DbType.DateTime, tDay.AddDays(1).AddSeconds(-1)));
            newSheet("Daily Prep Sheet", "Recipes sold on " + tDay.ToString("dd MMMM yyyy") + " and their ingredients.",
                "Recipe", "Quantity Sold", "Ingredient", "Quantity", "Measurement");
            foreach (DataRow tDataRow in tTable.Rows)
            {
                int tRecipeID = SdlDB.SQLGetId(tDataRow[0]);
                decimal tSold = SdlDB.SQLGetDecimal(tDataRow[1]);
                excelView.setRowFontBold(mRow);
                // The recipe line is bold and shows the recipe name and the units sold. Its
                // ingredient lines follow it without bold.
                writeRow(SdlCache.GetProductName(tRecipeID), tSold);
                // The recipe is loaded as it stood on the report day, once per recipe sold.
                SemperWCF.Structs.RecipeStruct tRecipe = SdlDB.DBServer.LoadRecipe(tRecipeID, tDay);
                // A null ingredient list is treated as empty.
                foreach (SemperWCF.Structs.RecipeProductDetails tIngredient in tRecipe.Products ?? new List<SemperWCF.Structs.RecipeProductDetails>())
                {
                    // The ingredient quantity is the units per recipe × the recipes sold: 0.2 kg ×
                    // 15 sold gives 3 kg.
                    writeRow("", "", SdlCache.GetProductName(tIngredient.ProductId), tIngredient.Units * tSold, tIngredient.Measurement);
                }
            }
            excelView.showExcel();
        }

        private void reportStockLoss()
        {
            DataTable tTable = getTable("SELECT DateCreated,ProductID,StorageAreaID,Quantity,Reason FROM SdlStockLoss WHERE DateCreated >= @FromDate AND DateCreated <= @ToDate ORDER BY DateCreated", dateParams());
            newSheet("Stock Loss", "Stock lost from " + periodText() + ".", "Product", "Date", "Storage Area", "Quantity", "Measurement", "Reason");
            foreach (DataRow tDataRow in tTable.Rows)
            {
                SdhProduct tProduct = SdlCache.GetProduct(SdlDB.SQLGetId(tDataRow[1]));
                // A product missing from the cache gives blank name and measurement cells instead
                // of an error.
                writeRow(tProduct == null ? "" : tProduct.Name, SdlDB.SQLGetDateTime(tDataRow[0]).ToString("dd/MM/yyyy HH:mm"), SdlCache.GetStorageAreaName(SdlDB.SQLGetId(tDataRow[2])),
                    SdlDB.SQLGetDecimal(tDataRow[3]), tProduct == null ? "" : SdlCache.GetProductMeasurementString(tProduct), SdlDB.SQLGetString(tDataRow[4]));
            }
            excelView.showExcel();
        }

        /// <summary>
        /// POS lines cancelled (a cancel line) or changed in the period, with who and why.
        /// </summary>
        private void reportVoidTrans()
        {
            // Keeps POS lines that have a cancel link or a change link, bounded by their created
            // date.
            DataTable tTable = getTable("SELECT T.DateCreated,T.PosTabID,T.ProductID,T.Quantity,T.Amount,T.Cancel_TransactionID,T.Change_UserID,T.ChangeReason,T.DateChanged,T.UserID FROM SdTransactions T " +
                "WHERE T.PosTabID IS NOT NULL AND (T.Cancel_TransactionID IS NOT NULL OR T.Change_TransactionID IS NOT NULL) AND T.DateCreated >= @FromDate AND T.DateCreated <= @ToDate ORDER BY T.DateCreated", dateParams());
            newSheet("Voided / Changed POS Transactions", "POS lines voided or changed from " + periodText() + ".",
                "Product", "Date", "Tab", "Quantity", "Amount", "Action", "User", "Changed By", "Date Changed", "Reason");
            foreach (DataRow tDataRow in tTable.Rows)
            {
                // The query requires one of the two links, so a line without a cancel link was
                // changed.
                bool tVoided = tDataRow[5] != DBNull.Value;
                writeRow(SdlCache.GetProductName(SdlDB.SQLGetId(tDataRow[2])), SdlDB.SQLGetDateTime(tDataRow[0]).ToString("dd/MM/yyyy HH:mm"), SdlDB.SQLGetId(tDataRow[1]),
                    SdlDB.SQLGetDecimal(tDataRow[3]), SdlDB.SQLGetDecimal(tDataRow[4]), tVoided ? "Voided" : "Changed", SdlCache.DisplayName(SdlDB.SQLGetId(tDataRow[9])),
                    tDataRow[6] == DBNull.Value ? "" : SdlCache.DisplayName(SdlDB.SQLGetId(tDataRow[6])),
                    tDataRow[8] == DBNull.Value ? "" : SdlDB.SQLGetDateTime(tDataRow[8]).ToString("dd/MM/yyyy HH:mm"), SdlDB.SQLGetString(tDataRow[7]));
            }
            excelView.showExcel();
        }

        /// <summary>
        /// Stock on hand per storage area (insertValues): units sold today, the units available
        /// and the re-order flag; an area lists the products whose category a terminal links to it
        /// and those with units in it. The detailed report filters by area, category and sub category;
        /// the per-product report takes the product ids in the filter string (comma separated).
        /// Recipes list their ingredients as indented lines.
        /// </summary>
        private void reportStockOnHand()
        {
            // The area, category and sub category filters apply only to the detailed report opened
            // with mShowStockOnHandForm. The area comes from ProductsComboBox. -1 means all.
            int tAreaID = mReportType == reportType.StockOnHandDetailed && mShowStockOnHandForm ? selectedID(ProductsComboBox) : -1;
            int tCategoryID = mReportType == reportType.StockOnHandDetailed && mShowStockOnHandForm ? selectedID(CategoryComboBox) : -1;
            int tSubCategoryID = mReportType == reportType.StockOnHandDetailed && mShowStockOnHandForm ? selectedID(SubCategoryComboBox) : -1;
            // mFilterStr holds product ids separated by commas, such as "12, 15,18", which gives
            // [12, 15, 18]. Every part must be an integer for Convert.ToInt32.
            List<int> tProductIDs = mReportType == reportType.StockOnHandPerProduct && !string.IsNullOrEmpty(mFilterStr)
                ? mFilterStr.Split(',').Select(s => Convert.ToInt32(s.Trim())).ToList() : null;
            // Units sold today count only lines since midnight that updated stock. They are keyed
            // "productID,areaID", such as "12,3", to match the key built per product and area
            // below.
            Dictionary<string, decimal> tSoldToday = getTable("SELECT T.ProductID,T.StorageAreaID,SUM(T.Quantity) FROM SdTransactions T WHERE" + cSalesWhere +
                " AND T.StockUpdated=" + SdlDB.SQLBoolean(true) + " AND T.DateCreated >= @FromDate GROUP BY T.ProductID,T.StorageAreaID", newParam("@FromDate", DbType.DateTime, DateTime.Today))
                .Rows.Cast<DataRow>().ToDictionary(r => SdlDB.SQLGetZeroId(r[0]) + "," + SdlDB.SQLGetZeroId(r[1]), r => SdlDB.SQLGetDecimal(r[2]));
            newSheet("Stock On Hand", "Stock on hand at " + DateTime.Now.ToString("dd/MM/yyyy HH:mm") + ".",
                "Product", "Price", "Sold Today", "Measurement", "Units Available", "Measurement", "Re-Order Level", "");
            // A two-column scratch table. NewRow gives a row with its schema holding product id
            // and price for insertValues; the rows are never added to the table.
            DataTable tPrice = new DataTable();
            tPrice.Columns.Add();
            tPrice.Columns.Add();
            foreach (SemperWCF.StorageArea tArea in SdlCache.StorageAreas.Where(a => a.IsActive && (tAreaID <= 0 || a.AreaID == tAreaID)))
            {
                // An empty row, then the area name in bold, before that area's products.
                excelView.setRowFontBold(++mRow);
                excelView.setCellValue(mRow++, 1, tArea.Name);
                // A product is listed in an area when it is an active stock item or recipe, passes
                // the filters, and either has its category linked to the area through a terminal
                // or has non-zero units there, negative ones included.
                foreach (SdhProduct tProduct in SdlCache.Products.Where(p => p.IsActive && (p.IsStockItem || p.IsRecipe) && !SdlCache.IsAccommodation(p.ProductID) && !SdlCache.IsConference(p.ProductID)
                    && (tProductIDs == null || tProductIDs.Contains(p.ProductID)) && (tCategoryID <= 0 || p.ProductTypeID == tCategoryID) && (tSubCategoryID <= 0 || p.SubCategoryID == tSubCategoryID)
                    && (SdlCache.IsCategoryAndStorageLinkedToTerminal(p.ProductTypeID, tArea.AreaID) || SdlCache.getUnitsAvailableInStorageArea(p, tArea.AreaID) != 0)).OrderBy(p => p.Name))
                {
                    string tKey = tProduct.ProductID + "," + tArea.AreaID;
                    DataRow tDataRow = tPrice.NewRow();
                    tDataRow[0] = tProduct.ProductID;
                    tDataRow[1] = tProduct.Price;
                    // Writes the product's line at mRow and moves mRow on through the ref.
                    insertValues(ref mRow, tDataRow, tProduct, tSoldToday.ContainsKey(tKey) ? tSoldToday[tKey] : 0, 0, tProduct.ProductID, tArea.AreaID);
                    if (tProduct.IsRecipe)
                    {
                        // Recipes are loaded from the server for each recipe product in each area.
                        // The ingredient lines pass a null row and their own units sold today.
                        SemperWCF.Structs.RecipeStruct tRecipe = SdlDB.DBServer.LoadRecipe(tProduct.ProductID, DateTime.Now);
                        foreach (SemperWCF.Structs.RecipeProductDetails tIngredient in tRecipe.Products ?? new List<SemperWCF.Structs.RecipeProductDetails>())
                        {
                            SdhProduct tIngredientProduct = SdlCache.GetProduct(tIngredient.ProductId);
                            if (tIngredientProduct != null)
                            {
                                string tIngredientKey = tIngredient.ProductId + "," + tArea.AreaID;
                                insertValues(ref mRow, null, tIngredientProduct, tSoldToday.ContainsKey(tIngredientKey) ? tSoldToday[tIngredientKey] : 0, 0, tIngredient.ProductId, tArea.AreaID);
                            }
                        }
                    }
                }
            }
            excelView.showExcel();
        }

        /// <summary>
        /// The recorded counts of the stock takes completed in the period, per schedule, sorted by
        /// category or product.
        /// </summary>
        private void reportStockTakeStorageAreaVariance()
        {
            // Only completed schedules whose stock-taken time falls in the period are included.
            DataTable tTable = getTable("SELECT T.ScheduleID,T.ProductID,T.ProductTypeID,T.SubCategoryID,T.StorageAreaID,T.BalanceAvailable,T.UnitsRecorded FROM SdlStockTake T " +
                "INNER JOIN SdlStockSchedule S ON S.ScheduleID=T.ScheduleID WHERE S.IsCompleted=" + SdlDB.SQLBoolean(true) +
                " AND S.StockTakenDateTime >= @FromDate AND S.StockTakenDateTime <= @ToDate ORDER BY T.ScheduleID", dateParams());
            // The sheet is built by hand instead of with newSheet, because printStockTakeHeaders
            // writes the header row.
            excelView = new ClosedXML("Stock Take");
            mRow = excelView.setHeader("Stock Take");
            excelView.setCellValue(mRow++, 1, "Stock takes completed from " + periodText() + ".");
            mRow++;
            printStockTakeHeaders(mRow++, 1);
            var tRows = tTable.Rows.Cast<DataRow>().Select(r => new { Row = r, Product = SdlCache.GetProduct(SdlDB.SQLGetId(r[1])) }).Where(r => r.Product != null);
            // Always sorted by schedule first, then by category description and name, or by name
            // alone.
            tRows = radioButtonCategorySort.Checked
                ? tRows.OrderBy(r => SdlDB.SQLGetId(r.Row[0])).ThenBy(r => SdlCache.GetProductTypeDescription(SdlDB.SQLGetZeroId(r.Row[2]))).ThenBy(r => r.Product.Name)
                : tRows.OrderBy(r => SdlDB.SQLGetId(r.Row[0])).ThenBy(r => r.Product.Name);
            foreach (var tRow in tRows)
            {
                // Stored units are divided by SalesQuantity to show them in the product's
                // measurement. A SalesQuantity of 0 or less counts as 1. A balance of 24 with a
                // SalesQuantity of 12 shows as 2.
                decimal tDivisor = tRow.Product.SalesQuantity > 0 ? tRow.Product.SalesQuantity : 1;
                decimal tBalance = SdlDB.SQLGetDecimal(tRow.Row[5]) / tDivisor, tRecorded = SdlDB.SQLGetDecimal(tRow.Row[6]) / tDivisor;
                SubCategory tSubCategory = SdlCache.GetSubCategory(SdlDB.SQLGetZeroId(tRow.Row[3]));
                // The variance is recorded minus balance, rounded to 4 places, so a positive value
                // means more was counted than expected.
                writeRow(SdlDB.SQLGetId(tRow.Row[0]), tRow.Product.Name, SdlCache.GetProductTypeDescription(SdlDB.SQLGetZeroId(tRow.Row[2])),
                    tSubCategory == null ? "" : tSubCategory.Name, SdlCache.GetStorageAreaName(SdlDB.SQLGetId(tRow.Row[4])),
                    Math.Round(tBalance, 4), Math.Round(tRecorded, 4), Math.Round(tRecorded - tBalance, 4), SdlCache.GetProductMeasurementString(tRow.Product));
            }
            excelView.showExcel();
        }

        /// <summary>
        /// Stock list (StockListReport): adds the storage area's products, or all stock products,
        /// to the schedule and stamps the list on it. Both reports then print the schedule's list
        /// with an empty column for the count, alphabetically or by category.
        /// </summary>
        private void reportStockList(bool pCreateList)
        {
            if (pCreateList)
            {
                // EffectiveRadioButton here means all active stock products that are not recipes.
                // Without it, only products whose category is linked to the schedule's area
                // mProductTypeStorageAreaID are added.
                foreach (SdhProduct tProduct in SdlCache.Products.Where(p => p.IsActive && p.IsStockItem && !p.IsRecipe
                    && (EffectiveRadioButton.Checked || SdlCache.IsCategoryAndStorageLinkedToTerminal(p.ProductTypeID, mProductTypeStorageAreaID))))
                {
                    // One server call per product adds it to the schedule.
                    SdlDB.DBServer.AddProductToStockList(mScheduleID, SdlCache.ActiveUserID, tProduct.ProductID);
                }
                SdlDB.DBServer.SaveStockTakeList(mScheduleID, SdlCache.ActiveUserID, mProductTypeStorageAreaID);
            }
            // The printed list is whatever SdlStockTake holds for the schedule, so the record
            // report shows a list built earlier as well.
            DataTable tTable = getTable("SELECT ProductID FROM SdlStockTake WHERE ScheduleID=@ScheduleID", newParam("@ScheduleID", DbType.Int32, mScheduleID));
            var tProducts = tTable.Rows.Cast<DataRow>().Select(r => SdlCache.GetProduct(SdlDB.SQLGetId(r[0]))).Where(p => p != null);
            // The record form names its first option "Alphabetical" and the second "Product Type".
            bool tByCategory = pCreateList ? radioButtonCategorySort.Checked : radioButtonProductSort.Checked;
            tProducts = tByCategory ? tProducts.OrderBy(p => categoryName(p)).ThenBy(p => p.Name) : tProducts.OrderBy(p => p.Name);
            newSheet(pCreateList ? "Stock List" : "Record Stock Take", "Stock list of " + SdlCache.GetStorageAreaName(mProductTypeStorageAreaID) + " (schedule " + mScheduleID + ").",
                "Product", "Category", "Measurement", "Units Counted");
            foreach (SdhProduct tProduct in tProducts)
            {
                // The last column is left empty for the count written by hand.
                writeRow(tProduct.Name, categoryName(tProduct), SdlCache.GetProductMeasurementString(tProduct), "");
            }
            excelView.showExcel();
            // Creating the list ends the form's work, so the form closes once the sheet is shown.
            if (pCreateList)
            {
                this.Close();
            }
        }

        private void reportStockTransfer()
        {
            List<DBParam> tParms = dateParams().ToList();
            string tSQLstr = "SELECT S.TransferDate,S.ProductID,S.FromStorageAreaID,S.ToStorageAreaID,S.Units,S.UserID FROM SdlStockTransfer S INNER JOIN SdlProducts P ON P.ProductID=S.ProductID " +
                "WHERE S.TransferDate >= @FromDate AND S.TransferDate <= @ToDate";
            // Parallel arrays: combo i filters column tFilters[i] through the parameter @Filter i.
            // With only a category chosen, " AND P.ProductTypeID=@Filter3" is added.
            string[] tFilters = { "S.FromStorageAreaID", "S.ToStorageAreaID", "S.ProductID", "P.ProductTypeID", "P.SubCategoryID" };
            ComboBox[] tComboBoxes = { FromStorageComboBox, ToStorageComboBox, ProductsComboBox, CategoryComboBox, SubCategoryComboBox };
            for (int i = 0; i < tFilters.Length; i++)
            {
                if (selectedID(tComboBoxes[i]) > 0)
                {
                    tSQLstr += " AND " + tFilters[i] + "=@Filter" + i;
                    tParms.Add(newParam("@Filter" + i, DbType.Int32, selectedID(tComboBoxes[i])));
                }
            }
            DataTable tTable = getTable(tSQLstr + " ORDER BY S.TransferDate", tParms.ToArray());
            newSheet("Stock Transfer", "Stock transferred from " + periodText() + ".", "Product", "Date", "From", "To", "Units", "Measurement", "User");
            foreach (DataRow tDataRow in tTable.Rows)
            {
                SdhProduct tProduct = SdlCache.GetProduct(SdlDB.SQLGetId(tDataRow[1]));
                // Transfer units are stored in the smaller unit and divided by SalesQuantity; a
                // SalesQuantity of 0 or less counts as 1.
                decimal tUnits = SdlDB.SQLGetDecimal(tDataRow[4]) / (tProduct != null && tProduct.SalesQuantity > 0 ? tProduct.SalesQuantity : 1);
                writeRow(tProduct == null ? "" : tProduct.Name, SdlDB.SQLGetDateTime(tDataRow[0]).ToString("dd/MM/yyyy HH:mm"), SdlCache.GetStorageAreaName(SdlDB.SQLGetId(tDataRow[2])),
                    SdlCache.GetStorageAreaName(SdlDB.SQLGetId(tDataRow[3])), Math.Round(tUnits, 4), tProduct == null ? "" : SdlCache.GetProductMeasurementString(tProduct), SdlCache.DisplayName(SdlDB.SQLGetId(tDataRow[5])));
            }
            excelView.showExcel();
        }

        /// <summary>
        /// Today's selling price of a product on a rate: the day's entry of the month's rate row,
        /// as the variance report reads it.
        /// </summary>
        private static decimal getSellingPrice(int pProductID, int pRateNameID)
        {
            // Unit holds the month's daily prices separated by commas. Day d reads index d − 1, so
            // day 3 of "10,10,12" gives 12. A list shorter than today's day number gives 0. When
            // several rows match, the last one wins.
            decimal tSellingPrice = 0;
            foreach (DataRow tRateRow in getTable("SELECT Unit FROM SdMonthRates WHERE ProductID=@ProductID AND MonthVal=@Month AND YearVal=@Year AND RateNameID=@RateNameID AND IsActive=" + SdlDB.SQLBoolean(true),
                newParam("@ProductID", DbType.Int32, pProductID), newParam("@Month", DbType.Int32, DateTime.Now.Month), newParam("@Year", DbType.Int32, DateTime.Now.Year),
                newParam("@RateNameID", DbType.Int32, pRateNameID)).Rows)
            {
                string[] tPrices = SdlDB.SQLGetString(tRateRow[0]).Split(',');
                tSellingPrice = tPrices.Length >= DateTime.Now.Day ? Convert.ToDecimal(tPrices[DateTime.Now.Day - 1]) : 0;
            }
            return tSellingPrice;
        }

        /// <summary>
        /// Cost against selling price (default rate, excl. tax) per product of the chosen area and
        /// category, stock products only or all.
        /// </summary>
        private void reportStockMargins()
        {
            // Either combo at -1 or 0 means no filter on that field.
            int tAreaID = selectedID(StorageAreaGMComboBox), tCategoryID = selectedID(CategoryGMComboBox);
            newSheet("Stock Margins", "Margins at " + DateTime.Now.ToString("dd/MM/yyyy") + " on the default rate.",
                "Product", "Category", "Cost (Excl.)", "Selling Price (Incl.)", "Selling Price (Excl.)", "Margin", "Margin %");
            // With OnlyStockRadioButton, only stock items are listed. The area filter keeps
            // categories linked to that area through a terminal.
            foreach (SdhProduct tProduct in SdlCache.Products.Where(p => p.IsActive && !p.NeverSold && (!OnlyStockRadioButton.Checked || p.IsStockItem)
                && !SdlCache.IsAccommodation(p.ProductID) && !SdlCache.IsConference(p.ProductID) && (tCategoryID <= 0 || p.ProductTypeID == tCategoryID)
                && (tAreaID <= 0 || SdlCache.IsCategoryAndStorageLinkedToTerminal(p.ProductTypeID, tAreaID))).OrderBy(p => categoryName(p)).ThenBy(p => p.Name))
            {
                decimal tCost = tProduct.IsRecipe ? recipeTotalCostPrice(SdlDB.DBServer.LoadRecipe(tProduct.ProductID, DateTime.Now)) : getLastCostPrice(tProduct);
                decimal tPrice = getSellingPrice(tProduct.ProductID, SdlCache.ActiveVenueDefaultRateNameID);
                // Tax is taken off the price with the category's tax percent, and the result is
                // rounded to 2 places.
                decimal tPriceExcl = Math.Round(removeTax(tPrice, getTaxPercent(tProduct.ProductTypeID)), 2);
                // Margin % is (excl. − cost) / excl. × 100. An excl. price of 50 and a cost of 30
                // give 20 and 40.00. A zero price gives 0 %.
                writeRow(tProduct.Name, categoryName(tProduct), tCost, tPrice, tPriceExcl, tPriceExcl - tCost,
                    tPriceExcl != 0 ? Math.Round((tPriceExcl - tCost) / tPriceExcl * 100, 2) : 0m);
            }
            excelView.showExcel();
        }

        /// <summary>
        /// Goods returned in the period with the order's supplier and receiving user; sorted by
        /// date or supplier, filtered by the receiving user.
        /// </summary>
        private void reportGoodsReturned()
        {
            List<DBParam> tParms = dateParams().ToList();
            // The LEFT JOIN keeps returns whose order has no received header; their supplier and
            // user cells are then blank. A user filter on H drops such rows.
            string tSQLstr = "SELECT R.DateReturned,R.OrderNumber,R.ProductID,R.NumUnitsReturned,R.UnitPrice,R.TaxPerc,R.StorageAreaID,H.SupplierID,H.ReceivingUserID FROM SdlGoodsReturnedDetail R " +
                "LEFT JOIN SdlGoodsReceivedHeader H ON H.OrderNumber=R.OrderNumber WHERE R.DateReturned >= @FromDate AND R.DateReturned <= @ToDate";
            if (selectedID(UsersComboBox) > 0)
            {
                tSQLstr += " AND H.ReceivingUserID=@UserID";
                tParms.Add(newParam("@UserID", DbType.Int32, selectedID(UsersComboBox)));
            }
            DataTable tTable = getTable(tSQLstr + (SupplierSortRadioButton.Checked ? " ORDER BY H.SupplierID,R.DateReturned" : " ORDER BY R.DateReturned"), tParms.ToArray());
            newSheet("Goods Returned", "Goods returned from " + periodText() + ".",
                "Product", "Date Returned", "Order Number", "Supplier", "Storage Area", "Receiving User", "Units Returned", "Unit Price", "Total (Excl.)", "Tax", "Total (Incl.)");
            decimal tExcl = 0, tTax = 0;
            foreach (DataRow tDataRow in tTable.Rows)
            {
                decimal tUnits = SdlDB.SQLGetDecimal(tDataRow[3]), tUnitPrice = SdlDB.SQLGetDecimal(tDataRow[4]);
                // Tax is rounded per line: 3 units × 20 is 60, and at 15 % gives 9.00.
                decimal tLineExcl = tUnits * tUnitPrice, tLineTax = Math.Round(tLineExcl * SdlDB.SQLGetDecimal(tDataRow[5]) / 100, 2);
                tExcl += tLineExcl;
                tTax += tLineTax;
                writeRow(SdlCache.GetProductName(SdlDB.SQLGetId(tDataRow[2])), SdlDB.SQLGetDateTime(tDataRow[0]).ToString("dd/MM/yyyy HH:mm"), SdlDB.SQLGetString(tDataRow[1]),
                    SdlCache.GetAccountName(SdlDB.SQLGetId(tDataRow[7])), SdlCache.GetStorageAreaName(SdlDB.SQLGetId(tDataRow[6])), SdlCache.DisplayName(SdlDB.SQLGetId(tDataRow[8])),
                    tUnits, tUnitPrice, tLineExcl, tLineTax, tLineExcl + tLineTax);
            }
            // The totals go under the Total Excl., Tax and Total Incl. columns (9 to 11).
            writeTotals(9, tExcl, tTax, tExcl + tTax);
            excelView.showExcel();
        }

        private void reportRecipeProducts()
        {
            newSheet("Recipe Products", "Active recipes and their ingredients at " + DateTime.Now.ToString("dd/MM/yyyy") + ".",
                "Recipe", "Ingredient", "Units", "Measurement", "Cost Price", "Recipe Cost");
            // Recipes are sorted by name; each gets a bold line with its total cost in the last
            // column, then one line per ingredient.
            foreach (SemperWCF.Structs.RecipeStruct tRecipe in SdlDB.DBServer.LoadRecipes(true, DateTime.Now).OrderBy(r => r.Name))
            {
                excelView.setRowFontBold(mRow);
                writeRow(tRecipe.Name, "", "", "", "", recipeTotalCostPrice(tRecipe));
                foreach (SemperWCF.Structs.RecipeProductDetails tIngredient in tRecipe.Products)
                {
                    writeRow("", SdlCache.GetProductName(tIngredient.ProductId), tIngredient.Units, tIngredient.Measurement, tIngredient.CostPrice);
                }
            }
            excelView.showExcel();
        }

        /// <summary>
        /// Today's prices on the chosen rate per category; "Stock on Hand Only" keeps the stock
        /// products with units available.
        /// </summary>
        private void reportPricelist()
        {
            int tRateNameID = selectedID(rateComboBox);
            newSheet("Pricelist", "Prices on " + rateComboBox.Text + " at " + DateTime.Now.ToString("dd/MM/yyyy") + ".", "Product", "Category", "Description", "Price (Incl.)");
            foreach (SdhProduct tProduct in SdlCache.Products.Where(p => p.IsActive && !p.NeverSold && !SdlCache.IsAccommodation(p.ProductID) && !SdlCache.IsConference(p.ProductID))
                .OrderBy(p => categoryName(p)).ThenBy(p => p.Name))
            {
                // "Stock on Hand Only" skips products that are not stock items and those whose
                // units across all active areas add up to 0 or less.
                if (pricelistCbx.Checked && (!tProduct.IsStockItem || SdlCache.StorageAreas.Where(a => a.IsActive).Sum(a => SdlCache.getUnitsAvailableInStorageArea(tProduct, a.AreaID)) <= 0))
                {
                    continue;
                }
                // The price is read with one server query per listed product.
                writeRow(tProduct.Name, categoryName(tProduct), tProduct.Description, getSellingPrice(tProduct.ProductID, tRateNameID));
            }
            excelView.showExcel();
        }

        /// <summary>
        /// POS income per table type (printIncomeByTypeData), orders first, then the grand totals.
        /// </summary>
        private void reportIncomeByType()
        {
            // Per tab: product sales and their tax, expenses and payments, each summed by which id
            // column a line carries. The join leaves out cancelled lines, and deleted tabs are
            // left out. printIncomeByTypeData supplies @TableTypeID.
            string tSQLstr = "SELECT PT.Name,PT.DateCreated,PT.Covers,PT.RoomName," +
                "SUM(CASE WHEN T.ProductID IS NOT NULL THEN T.Amount ELSE 0 END),SUM(CASE WHEN T.ProductID IS NOT NULL THEN ISNULL(T.Tax,0) ELSE 0 END)," +
                "SUM(CASE WHEN T.ExpenseTypeID IS NOT NULL THEN T.Amount ELSE 0 END),SUM(CASE WHEN T.PaymentTypeID IS NOT NULL THEN T.Amount ELSE 0 END) " +
                "FROM SdPosTabs PT INNER JOIN SdTransactions T ON T.PosTabID=PT.PosTabID AND T.Cancel_TransactionID IS NULL " +
                "WHERE PT.TableTypeID=@TableTypeID AND PT.IsDeleted=" + SdlDB.SQLBoolean(false) + " AND PT.DateCreated >= @FromDate AND PT.DateCreated <= @ToDate " +
                "GROUP BY PT.PosTabID,PT.Name,PT.DateCreated,PT.Covers,PT.RoomName ORDER BY PT.DateCreated";
            newSheet("Income by Type", "POS income from " + periodText() + ".", "Tab", "Room", "Date", "Covers", "Sales (Incl.)", "Sales (Excl.)", "Expenses", "Payments");
            // Steps mRow back one row before the blocks are written.
            mRow--;
            // The totals are passed by ref, so they add up over every table-type block.
            IncomeByTypeTotals tTotals = new IncomeByTypeTotals();
            List<DBParam> tParms = dateParams().ToList();
            // Orders are written first, then every other table type in enum order, skipping
            // PosOrders so it appears once.
            printIncomeByTypeData(tParms, tSQLstr, SemperWCF.Enums.PosTableType.PosOrders, ref tTotals);
            foreach (SemperWCF.Enums.PosTableType tType in Enum.GetValues(typeof(SemperWCF.Enums.PosTableType)))
            {
                if (tType != SemperWCF.Enums.PosTableType.PosOrders)
                {
                    printIncomeByTypeData(tParms, tSQLstr, tType, ref tTotals);
                }
            }
            // Two rows after the last block: the label in column 3, and covers, sales incl., sales
            // excl., expenses and payments from column 4, each formatted "0.00".
            mRow += 2;
            excelView.setRowFontBold(mRow);
            excelView.setCellValue(mRow, 3, "Grand Totals:");
            writeRowAt(4, new object[] { tTotals.Covers, tTotals.SalesIncl, tTotals.SalesExcl, tTotals.Expenses, tTotals.Payments });
            excelView.showExcel();
        }

        private void reportPromotionalLoss()
        {
            List<DBParam> tParms = dateParams().ToList();
            // Keeps sales lines with a non-zero promotional value; the category and product
            // filters are optional.
            string tSQLstr = "SELECT T.DateCreated,T.ProductID,T.Quantity,T.Amount,T.PromotionalValue,T.UserID FROM SdTransactions T WHERE" + cSalesWhere +
                " AND T.PromotionalValue <> 0 AND T.DateCreated >= @FromDate AND T.DateCreated <= @ToDate";
            if (selectedID(CategoryComboBox) > 0)
            {
                tSQLstr += " AND T.CategoryID=@CategoryID";
                tParms.Add(newParam("@CategoryID", DbType.Int32, selectedID(CategoryComboBox)));
            }
            if (selectedID(ProductsComboBox) > 0)
            {
                tSQLstr += " AND T.ProductID=@ProductID";
                tParms.Add(newParam("@ProductID", DbType.Int32, selectedID(ProductsComboBox)));
            }
            DataTable tTable = getTable(tSQLstr + " ORDER BY T.DateCreated", tParms.ToArray());
            newSheet("Promotional Loss", "Promotions given from " + periodText() + ".", "Product", "Date", "Quantity", "Amount Charged", "Promotional Value", "User");
            decimal tTotal = 0;
            foreach (DataRow tDataRow in tTable.Rows)
            {
                tTotal += SdlDB.SQLGetDecimal(tDataRow[4]);
                writeRow(SdlCache.GetProductName(SdlDB.SQLGetId(tDataRow[1])), SdlDB.SQLGetDateTime(tDataRow[0]).ToString("dd/MM/yyyy HH:mm"), SdlDB.SQLGetDecimal(tDataRow[2]),
                    SdlDB.SQLGetDecimal(tDataRow[3]), SdlDB.SQLGetDecimal(tDataRow[4]), SdlCache.DisplayName(SdlDB.SQLGetId(tDataRow[5])));
            }
            // The total promotional value goes under column 5.
            writeTotals(5, tTotal);
            excelView.showExcel();
        }

        /// <summary>
        /// The product list with a Yes/No column for each property ticked under "Include";
        /// inactive products only when asked.
        /// </summary>
        private void reportProductList()
        {
            // Each pair couples a checkbox with the test for its column. Only ticked boxes become
            // Yes/No columns, in this order, headed by the checkbox text.
            var tColumns = new List<KeyValuePair<CheckBox, Func<SdhProduct, bool>>>
            {
                new KeyValuePair<CheckBox, Func<SdhProduct, bool>>(checkBoxStockControl, p => p.IsStockItem),
                new KeyValuePair<CheckBox, Func<SdhProduct, bool>>(checkBoxCanBeSold, p => !p.NeverSold),
                new KeyValuePair<CheckBox, Func<SdhProduct, bool>>(checkBoxCanBeIssued, p => !p.NeverIssued),
                new KeyValuePair<CheckBox, Func<SdhProduct, bool>>(checkBoxCanBePurchased, p => p.CanBePurchased),
                new KeyValuePair<CheckBox, Func<SdhProduct, bool>>(checkBoxBulkProduct, p => p.IsBulkProduct),
                new KeyValuePair<CheckBox, Func<SdhProduct, bool>>(checkBoxCanBeSoldDbl, p => p.CanBeSoldAsDouble),
                new KeyValuePair<CheckBox, Func<SdhProduct, bool>>(checkBoxRecipeProduct, p => p.IsRecipe),
                new KeyValuePair<CheckBox, Func<SdhProduct, bool>>(checkBoxSmallerUnit, p => p.IsSmallProduct),
                new KeyValuePair<CheckBox, Func<SdhProduct, bool>>(checkBoxPermitInOtherRecipe, p => p.PermitWithinRecipe),
                new KeyValuePair<CheckBox, Func<SdhProduct, bool>>(checkBoxSoldviaScale, p => p.SoldViaScale)
            }.Where(c => c.Key.Checked).ToList();
            List<string> tHeaders = new List<string> { "Product", "Description", "Category", "Measurement", "Active" };
            tHeaders.AddRange(tColumns.Select(c => c.Key.Text));
            newSheet("Product List", "Products at " + DateTime.Now.ToString("dd/MM/yyyy") + ".", tHeaders.ToArray());
            // Inactive products are added only when checkBoxIncludeInactiveProds is ticked.
            // Accommodation and conference products are always left out.
            foreach (SdhProduct tProduct in SdlCache.Products.Where(p => (p.IsActive || checkBoxIncludeInactiveProds.Checked) && !SdlCache.IsAccommodation(p.ProductID) && !SdlCache.IsConference(p.ProductID))
                .OrderBy(p => categoryName(p)).ThenBy(p => p.Name))
            {
                List<object> tValues = new List<object> { tProduct.Name, tProduct.Description, categoryName(tProduct), SdlCache.GetProductMeasurementString(tProduct), tProduct.IsActive ? "Yes" : "No" };
                tValues.AddRange(tColumns.Select(c => (object)(c.Value(tProduct) ? "Yes" : "No")));
                writeRow(tValues.ToArray());
            }
            excelView.showExcel();
        }
    

        /// <summary>
        /// One kind of stock movement: the query giving date, product, storage area, units and
        /// reference of each movement in the period, the sign of its units (in +, out -), whether
        /// it is stock used up (sold, issued, lost), and whether its units are kept in the
        /// measurement and divided by SalesQuantity, as the transfer and stock take reports do.
        /// </summary>
        private class StockMovementKind
        {
            public string Name, SQL;
            public int Sign;
            public bool Used, InMeasurement;
            /// <summary>
            /// Turns the fifth query column into the Reference text. The default reads it as a
            /// string; the transfers show the name of the other storage area instead.
            /// </summary>
            public Func<object, string> Reference = SdlDB.SQLGetString;
        }

        /// <summary>
        /// With pGuests set, the only kind is charges to reservations. Otherwise the list order is
        /// also the order of the summary columns.
        /// </summary>
        private static List<StockMovementKind> stockMovementKinds(bool pGuests)
        {
            if (pGuests)
            {
                // Products charged to a guest's reservation, at the POS or posted to the folio.
                return new List<StockMovementKind> { new StockMovementKind { Name = "Charged to Guests", Sign = -1, Used = true,
                    SQL = "SELECT T.DateCreated,T.ProductID,T.StorageAreaID,T.Quantity,T.ReservationID FROM SdTransactions T WHERE T.ReservationID IS NOT NULL AND T.ProductID IS NOT NULL AND T.Cancel_TransactionID IS NULL AND T.DateCreated >= @FromDate AND T.DateCreated <= @ToDate" } };
            }
            Func<object, string> tAreaName = r => SdlCache.GetStorageAreaName(SdlDB.SQLGetId(r));
            // Transfers appear twice from the same rows: Transferred In puts the units on the
            // receiving area, and Transferred Out takes them off the sending area.
            return new List<StockMovementKind>
            {
                new StockMovementKind { Name = "Received", Sign = 1, SQL = "SELECT H.DateTimeReceived,D.ProductID,H.StorageAreaID,D.NumUnitsReceived,H.OrderNumber FROM SdlGoodsReceivedDetail D " +
                    "INNER JOIN SdlGoodsReceivedHeader H ON H.OrderNumber=D.OrderNumber WHERE H.DateTimeReceived >= @FromDate AND H.DateTimeReceived <= @ToDate" },
                new StockMovementKind { Name = "Returned", Sign = -1, SQL = "SELECT DateReturned,ProductID,StorageAreaID,NumUnitsReturned,OrderNumber FROM SdlGoodsReturnedDetail WHERE DateReturned >= @FromDate AND DateReturned <= @ToDate" },
                new StockMovementKind { Name = "Transferred In", Sign = 1, InMeasurement = true, Reference = tAreaName,
                    SQL = "SELECT TransferDate,ProductID,ToStorageAreaID,Units,FromStorageAreaID FROM SdlStockTransfer WHERE TransferDate >= @FromDate AND TransferDate <= @ToDate" },
                new StockMovementKind { Name = "Transferred Out", Sign = -1, InMeasurement = true, Reference = tAreaName,
                    SQL = "SELECT TransferDate,ProductID,FromStorageAreaID,Units,ToStorageAreaID FROM SdlStockTransfer WHERE TransferDate >= @FromDate AND TransferDate <= @ToDate" },
                new StockMovementKind { Name = "Sold", Sign = -1, Used = true, SQL = "SELECT T.DateCreated,T.ProductID,T.StorageAreaID,T.Quantity,T.PosTabID FROM SdTransactions T WHERE" + cSalesWhere +
                    " AND T.StockUpdated=" + SdlDB.SQLBoolean(true) + " AND T.DateCreated >= @FromDate AND T.DateCreated <= @ToDate" },
                new StockMovementKind { Name = "Issued", Sign = -1, Used = true, SQL = "SELECT DateIssued,ProductID,StorageAreaID,Quantity,Reason FROM SdlIssuedStock WHERE DateIssued >= @FromDate AND DateIssued <= @ToDate" },
                new StockMovementKind { Name = "Lost", Sign = -1, Used = true, SQL = "SELECT DateCreated,ProductID,StorageAreaID,Quantity,Reason FROM SdlStockLoss WHERE DateCreated >= @FromDate AND DateCreated <= @ToDate" },
                new StockMovementKind { Name = "Stock Take Variance", Sign = 1, InMeasurement = true, SQL = "SELECT S.DateStockUpdated,T.ProductID,S.StorageAreaID,T.UnitsRecorded-T.BalanceAvailable,T.Reason " +
                    "FROM SdlStockSchedule S INNER JOIN SdlStockTake T ON T.ScheduleID=S.ScheduleID WHERE S.DateStockUpdated >= @FromDate AND S.DateStockUpdated <= @ToDate" }
            };
        }

        /// <summary>
        /// The stock movements of the period (goods received and returned, transfers in and out,
        /// sales, issues, losses and stock take variances) of the products the filter keeps:
        /// line by line in date order, or summed per storage area and product with a column per
        /// kind. The usage reports keep the stock used up (sold, issued, lost) and the guest
        /// summary the products charged to guests, both counted as positive units.
        /// </summary>
        private void reportStockMovements(bool pSummary)
        {
            bool tGuests = mReportType == reportType.StockGuestMovementsSummary;
            // The usage reports are the guest summary, Stock Usage and Stock Period Usage.
            bool tUsage = tGuests || mReportType == reportType.StockUsage || mReportType == reportType.StockPeriodUsage;
            int tProductID = selectedID(ProductsComboBox), tCategoryID = selectedID(CategoryComboBox), tSubCategoryID = selectedID(SubCategoryComboBox);
            // The usage reports keep only kinds marked Used.
            List<StockMovementKind> tKinds = stockMovementKinds(tGuests).Where(k => !tUsage || k.Used).ToList();
            // Each kind runs its own query with new date parameters, and the rows are merged. The
            // product, category and sub category filters are applied in memory afterwards.
            var tMovements = tKinds.SelectMany(k => getTable(k.SQL, dateParams()).Rows.Cast<DataRow>().Select(r => new
            {
                Kind = k,
                Date = SdlDB.SQLGetDateTime(r[0]),
                Product = SdlCache.GetProduct(SdlDB.SQLGetId(r[1])),
                AreaID = SdlDB.SQLGetId(r[2]),
                Units = SdlDB.SQLGetDecimal(r[3]),
                Reference = k.Reference(r[4])
            })).Where(m => m.Product != null && (tProductID <= 0 || m.Product.ProductID == tProductID) && (tCategoryID <= 0 || m.Product.ProductTypeID == tCategoryID)
                && (tSubCategoryID <= 0 || m.Product.SubCategoryID == tSubCategoryID)).Select(m => new
                {
                    m.Kind, m.Date, m.Product, m.AreaID, m.Reference,
                    Units = Math.Round((tUsage ? -1 : 1) * m.Kind.Sign * m.Units / (m.Kind.InMeasurement && m.Product.SalesQuantity > 0 ? m.Product.SalesQuantity : 1), 4)
                }).ToList();
            if (!pSummary)
            {
                newSheet(ReportNameLabel.Text, "Stock movements from " + periodText() + ".", "Product", "Date", "Storage Area", "Movement", "Units", "Measurement", "Reference");
                // The detail list is ordered by date and then product name.
                foreach (var tMovement in tMovements.OrderBy(m => m.Date).ThenBy(m => m.Product.Name))
                {
                    writeRow(tMovement.Product.Name, tMovement.Date.ToString("dd/MM/yyyy HH:mm"), SdlCache.GetStorageAreaName(tMovement.AreaID), tMovement.Kind.Name,
                        tMovement.Units, SdlCache.GetProductMeasurementString(tMovement.Product), tMovement.Reference);
                }
                excelView.showExcel();
                return;
            }
            // The summary columns are product, area, one column per kind, the total and the
            // measurement.
            List<string> tHeaders = new List<string> { "Product", "Storage Area" };
            tHeaders.AddRange(tKinds.Select(k => k.Name));
            tHeaders.Add(tUsage ? "Total Used" : "Net Movement");
            tHeaders.Add("Measurement");
            newSheet(ReportNameLabel.Text, (tUsage ? "Stock used from " : "Stock movements from ") + periodText() + ".", tHeaders.ToArray());
            // One line per storage area and product, sorted by area name and then product name.
            foreach (var tGroup in tMovements.GroupBy(m => new { m.AreaID, m.Product.ProductID })
                .OrderBy(g => SdlCache.GetStorageAreaName(g.Key.AreaID)).ThenBy(g => g.First().Product.Name))
            {
                List<object> tValues = new List<object> { tGroup.First().Product.Name, SdlCache.GetStorageAreaName(tGroup.Key.AreaID) };
                // A kind with no movement for this product and area gives 0, the sum of an empty
                // set.
                tValues.AddRange(tKinds.Select(k => (object)tGroup.Where(m => m.Kind == k).Sum(m => m.Units)));
                // The total is the net of all kinds; for usage it is the units used.
                tValues.Add(tGroup.Sum(m => m.Units));
                tValues.Add(SdlCache.GetProductMeasurementString(tGroup.First().Product));
                writeRow(tValues.ToArray());
            }
            excelView.showExcel();
        }
    }
}
