/*
 * Builds a day-end management report as a spreadsheet for one reconciliation id and then displays
 * it. One aggregated query over that day end's transactions supplies every category section:
 * sales, expenses, receipts and payments, refunds, commission and credit notes. Each section scans
 * the same result rows, picks out its own rows by id, and writes them at a row cursor that only
 * moves forward. Shared decimal accumulators carry section totals into the grand total, the
 * closing balance and the management summary. Separate queries then add deposit and debtor figures
 * and a per-reservation list of active un-invoiced accounts before the sheet is shown.
 */
namespace ZenviDex {
    public partial class SuhDayEndAnalysis : JalvaVel.FormTemplate {
        private void doManagementReport(string pReconID) {
            try {
            // Round-tripping through Convert.ToInt32 makes the id plain integer text before it is
            // spliced into the SQL strings below, so "007" becomes "7". Text that is not a number
            // throws here, and the catch at the end rewraps the error.
            pReconID = System.Convert.ToInt32(pReconID).ToString();
            // Sign rule shared by the query below: a transaction posted in this day end counts as
            // it stands, and one reversed in this day end counts negated. For example, an Amount
            // of 100 reversed here contributes -100.
            string quantity = "CASE WHEN SalesReconID = " + pReconID + " THEN Quantity ELSE(Quantity * -1) END AS Quantity";
            // This one batch fills a temp table with the signed Amount, Tax1 and Quantity plus the
            // four category ids, including the product type looked up per product. It then groups
            // by all four ids and drops the table. Cash and petty-cash groups are sorted ahead of
            // every other group, and the receipts section relies on that order. ExclTax is derived
            // as Amount minus Tax1, so a group of 115 with 15 tax gives 100.
            string tableSql = "SELECT CASE WHEN SalesReconID = " + pReconID + " THEN Amount ELSE (Amount * -1) END AS Amount, " +
                "CASE WHEN SalesReconID = " + pReconID + " THEN Tax1 ELSE (Tax1 * -1) END AS Tax1, " + quantity +
                ", LevyID, PaymentTypeID, ExpenseTypeID, " +
                "(SELECT products.ProductTypeID FROM SdlProducts products WHERE products.ProductID = SdTransactions.ProductID) as ProductTypeID " +
                "INTO #TempInfo FROM SdTransactions WHERE (SalesReconID = " + pReconID + 
                " OR Reversed_SalesReconID = " + pReconID + ") " +
                "SELECT SUM(Amount) as Amount, SUM(Tax1) as Tax1, (SUM(Amount) - SUM(Tax1)) as ExclTax, SUM(Quantity) as Quantity, LevyID, PaymentTypeID, ExpenseTypeID, " +
                "ProductTypeID FROM #TempInfo GROUP BY PaymentTypeID,ExpenseTypeID,ProductTypeID,LevyID " +
                "ORDER BY " +
                "CASE WHEN (PaymentTypeID=" + ((int)JalvaVel.SdlCache.eSysPaymentTypeID.PayType_Cash).ToString() + 
                " OR PaymentTypeID=" + ((int)JalvaVel.SdlCache.eSysPaymentTypeID.PayType_Petty_Cash).ToString() +
                ") THEN 0 ELSE 1 END " +
                "DROP TABLE #TempInfo";

            // Every category loop below re-scans this same table. A grouped row whose levy,
            // product type, expense type and payment type keys are set in combination appears in
            // each section whose key it carries.
            System.Data.DataTable table = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(tableSql));

            // The row cursor starts at 1 and is advanced after each written row. colOffset is the
            // column cursor, and each section resets it to 1.
            int r = 1;
            int colOffset = 1;

            // Per-section accumulators, reset to zero after each section has written its total
            // row.
            decimal deptTotalInclNoTax = 0.00M;
            decimal deptTotalInclTax = 0.00M;
            decimal deptTotalIncl = 0.00M;

            // grandTotalIncl collects the incl totals of every section. The named totals keep the
            // individual section figures for the management summary.
            decimal grandTotalIncl = 0.00M;
            decimal grandTotalInclNoTax = 0.00M;
            decimal salesTotal = 0.00M;
            decimal expensesTotal = 0.00M;
            decimal refundsTotal = 0.00M;
            decimal commissionTotal = 0.00M;
            decimal creditNotesTotal = 0.00M;

            // mExcelView is a form-level field. It is recreated on each call, and showExcel at the
            // end of this method displays it.
            mExcelView = new DorraVan.ClosedXML("Management Report for Day-End");
            mExcelView.setPageOrientation(true);

            // Column 1 holds category labels and is wider. Columns 2 to 6 hold amounts.
            mExcelView.setColWidth(colOffset, 30);
            mExcelView.setColWidth(colOffset + 1, 15);
            mExcelView.setColWidth(colOffset + 2, 15);
            mExcelView.setColWidth(colOffset + 3, 15);
            mExcelView.setColWidth(colOffset + 4, 15);
            mExcelView.setColWidth(colOffset + 5, 15);

            // Columns 2 to 6 get the venue currency format. Most amounts below are written as
            // "0.00" strings, but some are written as decimals.
            mExcelView.setColFormat(2, mExcelView.getCurrencyFormat(JalvaVel.SdlCache.ActiveVenueCurrencySymbol));
            mExcelView.setColFormat(3, mExcelView.getCurrencyFormat(JalvaVel.SdlCache.ActiveVenueCurrencySymbol));
            mExcelView.setColFormat(4, mExcelView.getCurrencyFormat(JalvaVel.SdlCache.ActiveVenueCurrencySymbol));
            mExcelView.setColFormat(5, mExcelView.getCurrencyFormat(JalvaVel.SdlCache.ActiveVenueCurrencySymbol));
            mExcelView.setColFormat(6, mExcelView.getCurrencyFormat(JalvaVel.SdlCache.ActiveVenueCurrencySymbol));
            

            mExcelView.setColContentAlignment(colOffset + 1, System.Drawing.ContentAlignment.MiddleRight);
            mExcelView.setColContentAlignment(colOffset + 2, System.Drawing.ContentAlignment.MiddleRight);
            mExcelView.setColContentAlignment(colOffset + 3, System.Drawing.ContentAlignment.MiddleRight);
            mExcelView.setColContentAlignment(colOffset + 4, System.Drawing.ContentAlignment.MiddleRight);
            mExcelView.setColContentAlignment(colOffset + 5, System.Drawing.ContentAlignment.MiddleRight);
            

            // Row 1 holds the venue name. Rows 2 and 3 hold the day-end title and the generation
            // time.
            mExcelView.setRowFontBold(r);
            mExcelView.setRowFontSize(r, 10);
            mExcelView.setCellValue(r, colOffset, JalvaVel.SdlCache.ActiveVenueName);

            // Converted again from the already normalised id text. The result is stored in the
            // form field mReconDate and used in the title line.
            mReconDate = getDayEndDate(System.Convert.ToInt32(pReconID));
            r++;
            mExcelView.setRowFontBold(r);
            mExcelView.setRowFontSize(r, 8);
            mExcelView.setCellValue(r, colOffset, "Management Report for Day End no: " + pReconID.ToString() + " - " + mReconDate.ToString("dd/MM/yyyy  HH:mm:ss"));

            r++;
            mExcelView.setRowFontSize(r, 8);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset, "Generated on " + System.DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));

            r++;
            r++;

            string openingSql = "SELECT OpeningBalance FROM SdSalesRecon WHERE SalesReconID = " + pReconID;
            System.Data.DataTable openTable = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(openingSql));
            // Rows[0] assumes the recon row exists. With no matching row this throws, and the
            // catch below rewraps the error.
            decimal openingBalance = JalvaVel.SdlDB.SQLGetDecimal(openTable.Rows[0][0]);

            mExcelView.setCellValue(r, colOffset, "Opening Balance");
            // The opening balance value goes in column 2 beside its label.
            colOffset++;
            mExcelView.setCellValue(r, colOffset, openingBalance.ToString("0.00"));

            r++;
            r++;

            //SalesByCategory
            colOffset = 1;
            // Reset before the sales section, although these values are still zero at this point.
            deptTotalInclNoTax = 0.00M;
            deptTotalInclTax  = 0.00M;
            deptTotalIncl = 0.00M;

            mExcelView.setRowFontSize(r, 10);
            mExcelView.setRowFontBold(r);
            // The post-increment writes the heading on the current row and moves to the header
            // row. The four headers then fill columns 1 to 4 through colOffset++.
            mExcelView.setCellValue(r++, colOffset, "Sales by Category");
            mExcelView.setRowFontSize(r, 8);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset++, "Category");
            mExcelView.setCellValue(r, colOffset++, "Amount (excl)");
            mExcelView.setCellValue(r, colOffset++, "VAT");
            mExcelView.setCellValue(r++, colOffset++, "Amount (incl)");
            colOffset = 1;
            
            // Levy rows come first in the sales listing. Only rows whose LevyID reads as a
            // positive id are listed, each with excl, VAT and incl amounts that are also added to
            // the section totals.
            foreach (System.Data.DataRow row in table.Rows) {
                if (JalvaVel.SdlDB.SQLGetId(row["LevyID"]) > 0) {
                    // The direct (int) cast requires the column to hold a boxed int, which the
                    // positive-id check above implies for this row.
                    mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlCache.GetLevyName((int)row["LevyID"]));
                        mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row["ExclTax"]).ToString("0.00"));
                        deptTotalInclNoTax += JalvaVel.SdlDB.SQLGetDecimal(row["ExclTax"]);
                        mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row["Tax1"]).ToString("0.00"));
                        deptTotalInclTax += JalvaVel.SdlDB.SQLGetDecimal(row["Tax1"]);
                        mExcelView.setCellValue(r++, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]).ToString("0.00"));
                        deptTotalIncl += JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]);
                        colOffset = 1;
                    }
                }
            // Product-type rows follow the levy rows in the same table under the same "Total
            // Sales" figure. A grouped row carrying both a levy and a product type would be
            // counted in both loops.
            foreach (System.Data.DataRow row in table.Rows) {
                if (JalvaVel.SdlDB.SQLGetId(row["ProductTypeID"]) > 0) {
                    mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlCache.GetProductTypeDescription((int)row["ProductTypeID"]));
                        mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row["ExclTax"]).ToString("0.00"));
                        deptTotalInclNoTax += JalvaVel.SdlDB.SQLGetDecimal(row["ExclTax"]);
                        mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row["Tax1"]).ToString("0.00"));
                        deptTotalInclTax += JalvaVel.SdlDB.SQLGetDecimal(row["Tax1"]);
                        mExcelView.setCellValue(r++, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]).ToString("0.00"));
                        deptTotalIncl += JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]);
                        colOffset = 1;
                    }
                }

                // The sales total row uses the same columns 1 to 4 as the detail rows.
                mExcelView.setRowFontBold(r);
                mExcelView.setCellValue(r, colOffset++, "Total Sales");
                mExcelView.setCellValue(r, colOffset++, deptTotalInclNoTax.ToString("0.00"));
                mExcelView.setCellValue(r, colOffset++, deptTotalInclTax.ToString("0.00"));
                mExcelView.setCellValue(r++, colOffset++, deptTotalIncl.ToString("0.00"));

            // A blank row separates sections.
            r++;
            colOffset = 1;
            // Sales opens the grand total. salesTotal keeps the figure for the summary's Revenue
            // block.
            grandTotalIncl = deptTotalIncl;
            salesTotal = deptTotalIncl;
            deptTotalInclNoTax = deptTotalIncl = deptTotalInclTax = 0.00M;

            //EXPENSES BY CATEGORY
            mExcelView.setRowFontSize(r, 10);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r++, colOffset, "Expenses by Category");
            mExcelView.setRowFontSize(r, 8);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset++, "Category");
            mExcelView.setCellValue(r, colOffset++, "Amount (excl)");
            mExcelView.setCellValue(r, colOffset++, "VAT");
            mExcelView.setCellValue(r++, colOffset++, "Amount (incl)");
            colOffset = 1;

            foreach (System.Data.DataRow row in table.Rows) {
                // Refund, trade-date refund, member refund, credit note and commission types are
                // left out here because each has its own section further down. All other positive
                // expense types are listed.
                if (JalvaVel.SdlDB.SQLGetId(row["ExpenseTypeID"]) > 0 &&
                     (int)row["ExpenseTypeID"] != (int)JalvaVel.SdlCache.eSysExpenseTypeID.ExpType_Refund &&
                     (int)row["ExpenseTypeID"] != (int)JalvaVel.SdlCache.eSysExpenseTypeID.ExpType_Trade_Date_Refund &&
                     (int)row["ExpenseTypeID"] != (int)JalvaVel.SdlCache.eSysExpenseTypeID.ExpType_Member_Refund &&
                     (int)row["ExpenseTypeID"] != (int)JalvaVel.SdlCache.eSysExpenseTypeID.ExpType_Credit_Note &&
                     (int)row["ExpenseTypeID"] != (int)JalvaVel.SdlCache.eSysExpenseTypeID.ExpType_Commission
                    ) {
                    mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlCache.GetExpenseTypeName((int)row["ExpenseTypeID"]));
                    mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row["ExclTax"]).ToString("0.00"));
                    deptTotalInclNoTax += JalvaVel.SdlDB.SQLGetDecimal(row["ExclTax"]);
                    mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row["Tax1"]).ToString("0.00"));
                    deptTotalInclTax += JalvaVel.SdlDB.SQLGetDecimal(row["Tax1"]);
                    mExcelView.setCellValue(r++, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]).ToString("0.00"));
                    deptTotalIncl += JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]);
                    colOffset = 1;
                }
            }

            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset++, "Total Expenses");
            mExcelView.setCellValue(r, colOffset++, deptTotalInclNoTax.ToString("0.00"));
            mExcelView.setCellValue(r, colOffset++, deptTotalInclTax.ToString("0.00"));
            mExcelView.setCellValue(r++, colOffset++, deptTotalIncl.ToString("0.00"));

            // Expenses are added into the grand total and kept separately for the summary.
            r++;
            colOffset = 1;
            grandTotalIncl += deptTotalIncl;
            expensesTotal += deptTotalIncl;

            deptTotalInclNoTax = deptTotalIncl = deptTotalInclTax = 0.00M;

            mExcelView.setRowFontSize(r, 10);
            mExcelView.setRowFontBold(r);
            // Receipts and payments list only the incl amount in column 4. Columns 2 and 3 are
            // written as blanks.
            mExcelView.setCellValue(r++, colOffset, "Receipts & Payments by Category");
            mExcelView.setRowFontSize(r, 8);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset++, "Category");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r++, colOffset++, "Amount");
            colOffset = 1;
            // openBal sums petty-cash rows and purAmt sums cash rows, for the one-off Cash Balance
            // line.
            decimal openBal = 0.00M;
            decimal purAmt = 0.00M;
            bool cashBalAdded = false;
            // Because the main query orders cash and petty-cash groups first, both sums are
            // complete by the time the first other payment type is reached. That row then triggers
            // one bold Cash Balance line, only if the petty-cash sum is positive. Example: petty
            // 50, cash 200, then card 300 gives Cash Balance 250 in column 4, written just above
            // the card line.
            foreach (System.Data.DataRow row in table.Rows) {
                if (JalvaVel.SdlDB.SQLGetId(row["PaymentTypeID"]) > 0) {
                    if (JalvaVel.SdlDB.SQLGetId(row["PaymentTypeID"]) == (int)JalvaVel.SdlCache.eSysPaymentTypeID.PayType_Petty_Cash) {
                        openBal += JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]);
                    } else if(JalvaVel.SdlDB.SQLGetId(row["PaymentTypeID"]) == (int)JalvaVel.SdlCache.eSysPaymentTypeID.PayType_Cash){
                        purAmt += JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]);
                    } else if (!cashBalAdded && (openBal > 0)) {
                        cashBalAdded = true;
                        mExcelView.setRowFontBold(r);
                        mExcelView.setCellValue(r, 1, "Cash Balance");
                        // This value is written as a decimal, unlike the "0.00" strings used
                        // elsewhere in this section.
                        mExcelView.setCellValue(r++, 4, (openBal + purAmt));
                    }

                    // Every payment-type row is listed, cash and petty cash included, after any
                    // Cash Balance line.
                    mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlCache.GetPaymentTypeName((int)row["PaymentTypeID"]));
                    mExcelView.setCellValue(r, colOffset++, "");
                    mExcelView.setCellValue(r, colOffset++, "");
                    mExcelView.setCellValue(r++, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]).ToString("0.00"));
                    deptTotalIncl += JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]);
                    colOffset = 1;
                }
            }

            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset++, "Total Receipts");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r++, colOffset++, deptTotalIncl.ToString("0.00"));

            r++;
            colOffset = 1;
            // The receipts total joins the grand total. It has no separate named total and so does
            // not reach the management summary.
            grandTotalIncl += deptTotalIncl;
            deptTotalInclNoTax = deptTotalIncl = deptTotalInclTax = 0.00M;

            mExcelView.setRowFontSize(r, 10);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r++, colOffset, "Refunds Paid by Category");
            mExcelView.setRowFontSize(r, 8);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset++, "Category");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r++, colOffset++, "Amount");
            colOffset = 1;
            // Only the three refund expense types that the expenses section excluded are listed
            // here.
            foreach (System.Data.DataRow row in table.Rows) {
                if (JalvaVel.SdlDB.SQLGetId(row["ExpenseTypeID"]) > 0) {
                    if (((int)row["ExpenseTypeID"] == (int)JalvaVel.SdlCache.eSysExpenseTypeID.ExpType_Refund) ||
                        ((int)row["ExpenseTypeID"] == (int)JalvaVel.SdlCache.eSysExpenseTypeID.ExpType_Trade_Date_Refund) ||
                        ((int)row["ExpenseTypeID"] == ((int)JalvaVel.SdlCache.eSysExpenseTypeID.ExpType_Member_Refund))) {

                        mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlCache.GetExpenseTypeName((int)row["ExpenseTypeID"]));
                        mExcelView.setCellValue(r, colOffset++, "");
                        mExcelView.setCellValue(r, colOffset++, "");
                        mExcelView.setCellValue(r++, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]).ToString("0.00"));
                        deptTotalIncl += JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]);
                        colOffset = 1;
                    }
                }
            }

            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset++, "Total Refunds Paid");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r++, colOffset++, deptTotalIncl.ToString("0.00"));

            r++;
            colOffset = 1;
            grandTotalIncl += deptTotalIncl;
            // refundsTotal feeds the summary's Payments block and the debtors balance.
            refundsTotal += deptTotalIncl;

            deptTotalInclNoTax = deptTotalIncl = deptTotalInclTax = 0.00M;

            //COMMISSION PAID
            mExcelView.setRowFontSize(r, 10);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r++, colOffset, "Commission Paid");
            mExcelView.setRowFontSize(r, 8);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset++, "Category");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r++, colOffset++, "Amount");
            colOffset = 1;
            // Commission rows are the ones excluded from expenses above. Their total feeds the
            // grand total and the summary.
            foreach (System.Data.DataRow row in table.Rows) {
                if ((JalvaVel.SdlDB.SQLGetId(row["ExpenseTypeID"]) > 0) && ((int)row["ExpenseTypeID"] == (int)JalvaVel.SdlCache.eSysExpenseTypeID.ExpType_Commission)) {
                    mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlCache.GetExpenseTypeName((int)row["ExpenseTypeID"]));
                    mExcelView.setCellValue(r, colOffset++, "");
                    mExcelView.setCellValue(r, colOffset++, "");
                    mExcelView.setCellValue(r++, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]).ToString("0.00"));
                    deptTotalIncl += JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]);
                    colOffset = 1;
                }
            }

            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset++, "Total Commission Paid");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r++, colOffset++, deptTotalIncl.ToString("0.00"));

            r++;
            colOffset = 1;
            grandTotalIncl += deptTotalIncl;
            commissionTotal += deptTotalIncl;

            deptTotalInclNoTax = deptTotalIncl = deptTotalInclTax = 0.00M;

            mExcelView.setRowFontSize(r, 10);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r++, colOffset, "Credit Notes");
            mExcelView.setRowFontSize(r, 8);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset++, "Category");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r++, colOffset++, "Amount");
            colOffset = 1;
            // Credit-note rows are the last expense type excluded above. Their total is added into
            // the grand total and the revenue total.
            foreach (System.Data.DataRow row in table.Rows) {
                if ((JalvaVel.SdlDB.SQLGetId(row["ExpenseTypeID"]) > 0) && ((int)row["ExpenseTypeID"] == (int)JalvaVel.SdlCache.eSysExpenseTypeID.ExpType_Credit_Note)) {
                    mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlCache.GetExpenseTypeName((int)row["ExpenseTypeID"]));
                    mExcelView.setCellValue(r, colOffset++, "");
                    mExcelView.setCellValue(r, colOffset++, "");
                    mExcelView.setCellValue(r++, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]).ToString("0.00"));
                    deptTotalIncl += JalvaVel.SdlDB.SQLGetDecimal(row["Amount"]);
                    colOffset = 1;
                }
            }

            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset++, "Total Credit Notes");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r, colOffset++, "");
            mExcelView.setCellValue(r++, colOffset++, deptTotalIncl.ToString("0.00"));

            r++;
            colOffset = 1;
            grandTotalIncl += deptTotalIncl;
            creditNotesTotal += deptTotalIncl;

            deptTotalInclNoTax = deptTotalIncl = deptTotalInclTax = 0.00M;

            //SUMMARY GRAND TOTAL
            mExcelView.setRowFontSize(r, 10);
            mExcelView.setRowFontBold(r);
            // The label goes in column 1. The two extra increments move colOffset from 2 to 4, so
            // the amount lands in column 4 under the section amounts.
            mExcelView.setCellValue(r, colOffset++, "Grand Total");
            colOffset++;
            colOffset++;
            mExcelView.setCellValue(r++, colOffset, grandTotalIncl.ToString("0.00"));

            r++;
            colOffset = 1;

            // Resetting here, and again before the summary, leaves every accumulator at zero
            // between blocks.
            deptTotalInclNoTax = deptTotalIncl = deptTotalInclTax = 0.00M;

            //Closing Balance
            mExcelView.setRowFontSize(r, 10);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset++, "Closing Balance");
            colOffset++;
            colOffset++;
            // Closing balance equals the opening balance read earlier plus the grand total of all
            // sections. Example: 500 opening plus 1200 grand total gives 1700.
            mExcelView.setCellValue(r++, colOffset, (openingBalance + grandTotalIncl).ToString("0.00"));

            r++;
            colOffset = 1;



            ////SUMMARY
            deptTotalInclNoTax = deptTotalIncl = deptTotalInclTax = 0.00M;

            // curTotal receives each single-figure query result in turn. curStr holds the SQL for
            // that query.
            decimal curTotal = 0.00M;
            string curStr = "";

            mExcelView.setRowFontSize(r, 10);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r++, colOffset, "Management Summary");

            r++;
            mExcelView.setRowFontSize(r, 10);
            mExcelView.setRowFontBold(r);

            mExcelView.setCellValue(r, colOffset, "Revenue");
            r++;
            colOffset = 1;
            mExcelView.setCellValue(r, colOffset++, "Sales Total");
            colOffset++;
            // The amount column is reached in three steps: ++ gives 2 after the label, ++ gives 3,
            // and += 1 writes at 4. Each summary line below repeats this pattern.
            mExcelView.setCellValue(r++, colOffset+=1, salesTotal.ToString("0.00"));
            colOffset = 1;
            mExcelView.setCellValue(r, colOffset++, "Expenses Total");
            colOffset++;
            mExcelView.setCellValue(r++, colOffset+=1, expensesTotal.ToString("0.00"));
            colOffset = 1;
            mExcelView.setCellValue(r, colOffset++, "Credit Notes");
            colOffset++;
            mExcelView.setCellValue(r++, colOffset+=1, creditNotesTotal.ToString("0.00"));
            colOffset = 1;
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset++, "Revenue Total");
            colOffset++;
            // Revenue total is the plain sum of sales, expenses and credit notes as accumulated
            // above, with each figure carrying the sign it had there.
            mExcelView.setCellValue(r++, colOffset+=1, (salesTotal + expensesTotal + creditNotesTotal).ToString("0.00"));
            colOffset = 1;




            r++;
            mExcelView.setRowFontSize(r, 10);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset, "Receipts");
            r++;
            colOffset = 1;

            // Receipts sums the three deposit and debtor figures below for the accrued total and
            // the debtors balance.
            decimal Receipts = 0.00M;

            // Deposits received: payment rows of this day end, signed as in the main query, whose
            // DateEffective falls after this recon's SalesReconDate.
            curStr = "SELECT SUM(CASE WHEN trans.SalesReconID = " + pReconID + " THEN trans.Amount ELSE (trans.Amount * -1) END) AS Amount FROM SdTransactions trans " +
                "WHERE (trans.SalesReconID = " + pReconID + " OR trans.Reversed_SalesReconID = " + pReconID + ") AND trans.PaymentTypeID IS NOT NULL AND trans.DateEffective > " +
                "(SELECT SalesReconDate FROM SdSalesRecon WHERE SalesReconID = " + pReconID + ")";
            // Rows[0][0] is the single SUM. When no row matches, SUM returns NULL, and that value
            // goes through SQLGetDecimal.
            curTotal = JalvaVel.SdlDB.SQLGetDecimal(JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(curStr)).Rows[0][0]);
            Receipts += curTotal;
            mExcelView.setCellValue(r, colOffset++, "Deposits Received");
            colOffset++;
            mExcelView.setCellValue(r++, colOffset+=1, curTotal.ToString("0.00"));
            colOffset = 1;


            // Deposits applied: payment rows from earlier day ends whose effective date falls
            // after the recon numbered one less than this id and no later than this recon's date.
            // A row counts negated when its reversal belongs to an earlier day end. If no recon
            // has the id one less, that subquery yields NULL and the date comparison matches
            // nothing.
            curStr = "SELECT SUM(CASE WHEN trans.Reversed_SalesReconID < " + pReconID + " THEN (trans.Amount * -1) ELSE trans.Amount END) AS Amount FROM SdTransactions trans " +
                "WHERE(trans.SalesReconID < " + pReconID + " OR trans.Reversed_SalesReconID < " + pReconID + ") AND trans.PaymentTypeID IS NOT NULL AND trans.DateEffective > " +
                "(SELECT SalesReconDate FROM SdSalesRecon WHERE SalesReconID = " + (int.Parse(pReconID) - 1).ToString() + ") AND trans.DateEffective <= (SELECT SalesReconDate FROM SdSalesRecon WHERE SalesReconID = " + pReconID + ")";
            curTotal = JalvaVel.SdlDB.SQLGetDecimal(JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(curStr)).Rows[0][0]);
            Receipts += curTotal;
            mExcelView.setCellValue(r, colOffset++, "Deposits Applied");
            colOffset++;
            mExcelView.setCellValue(r++, colOffset+=1, curTotal.ToString("0.00"));
            colOffset = 1;


            // Debtor receipts use the same rows and signs as deposits received, but with
            // DateEffective on or before the recon date. Together the two figures split this day
            // end's payment rows by effective date.
            curStr = "SELECT SUM(CASE WHEN trans.SalesReconID = " + pReconID + " THEN trans.Amount ELSE (trans.Amount * -1) END) AS Amount FROM SdTransactions trans WHERE (trans.SalesReconID = " + pReconID + " OR trans.Reversed_SalesReconID = " + pReconID + ") " +
                "AND trans.PaymentTypeID IS NOT NULL AND trans.DateEffective <= (SELECT SalesReconDate FROM SdSalesRecon WHERE SalesReconID = " + pReconID + ")";
            curTotal = JalvaVel.SdlDB.SQLGetDecimal(JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(curStr)).Rows[0][0]);
            Receipts += curTotal;
            mExcelView.setCellValue(r, colOffset++, "Debtor Receipts");
            colOffset++;
            mExcelView.setCellValue(r++, colOffset+=1, curTotal.ToString("0.00"));
            colOffset = 1;

            mExcelView.setRowFontBold(r);
            // Total receipts accrued is the sum of the three figures just written.
            mExcelView.setCellValue(r, colOffset++, "Total Receipts Accrued");
            colOffset++;
            mExcelView.setCellValue(r++, colOffset+=1, Receipts.ToString("0.00"));
            colOffset = 1;

            r++;
            mExcelView.setRowFontSize(r, 10);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r++, colOffset, "Payments");

            mExcelView.setCellValue(r, colOffset++, "Total Refunds Paid");
            colOffset++;
            mExcelView.setCellValue(r++, colOffset+=1, refundsTotal.ToString("0.00"));
            colOffset = 1;
            mExcelView.setCellValue(r, colOffset++, "Total Commissions Paid");
            colOffset++;
            mExcelView.setCellValue(r++, colOffset += 1, commissionTotal.ToString("0.00"));
            colOffset = 1;

            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset++, "Total Payments");
            colOffset++;
            // Total payments adds refunds, commission and grandTotalInclNoTax. That variable is
            // assigned only at its declaration in this method.
            mExcelView.setCellValue(r++, colOffset+=1, (refundsTotal + commissionTotal + grandTotalInclNoTax).ToString("0.00"));
            colOffset = 1;

            r++;
            mExcelView.setRowFontSize(r, 10);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset++, "Debtors Balance");
            colOffset++;
            // Debtors balance adds sales, accrued receipts, refunds, commission,
            // grandTotalInclNoTax, credit notes and expenses together as signed figures.
            mExcelView.setCellValue(r++, colOffset+=1, (salesTotal + Receipts + refundsTotal + commissionTotal + grandTotalInclNoTax + creditNotesTotal + expensesTotal).ToString("0.00"));

            colOffset = 1;

            // IIH & Unpaid Active Reservations reporting
            System.DateTime pDate = System.DateTime.Now;

            // Get effective date for the current day-end ID:
            foreach (System.Data.DataRow row in JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1("SELECT SalesReconDate FROM SdSalesRecon WHERE SalesReconID = " + System.Convert.ToInt32(pReconID).ToString())).Rows) {
                // The loop keeps the last row's date. With no row, pDate stays at the current time
                // set just above.
                pDate = JalvaVel.SdlDB.SQLGetDateTime(row[0]);
            }

            // One row per reservation, in this order: folio, group folio (blank when null), guest
            // name, company name, excl, VAT and incl. The guest name comes from the reservation's
            // contact when the transaction has an account, and otherwise from the transaction's
            // contact. The company name is the account name, or 'Guest' when there is none.
            System.Text.StringBuilder curSql = new System.Text.StringBuilder();
            curSql.Append("SELECT T.ReservationID,");
            curSql.Append(" ISNULL(LTRIM(STR(R.Group_ReservationID)),''),");
            curSql.Append(" CASE WHEN T.AccountID IS NOT NULL");
            curSql.Append(" THEN (SELECT ISNULL(C.Firstname,'') + ' ' + ISNULL(C.Lastname,'') FROM " + JalvaVel.SdlCache.GetSharedTableName("SdContacts") + " C WHERE C.ContactID = R.ContactID)");
            curSql.Append(" ELSE (SELECT ISNULL(C.Firstname,'') + ' ' + ISNULL(C.Lastname,'') FROM " + JalvaVel.SdlCache.GetSharedTableName("SdContacts") + " C WHERE C.ContactID = T.ContactID)");
            curSql.Append(" END,");
            curSql.Append(" ISNULL((SELECT Name FROM " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + " A WHERE A.AccountID = T.AccountID),'Guest'),");
            // Amounts are signed by reversal: a transaction reversed at or before this day end
            // counts negated. Excl is the signed Amount sum minus the signed Tax1 sum.
            curSql.Append(" (SUM(CASE WHEN T.Reversed_SalesReconID <= @DayEndID THEN(T.Amount * -1) ELSE T.Amount END) - SUM(CASE WHEN T.Reversed_SalesReconID <= @DayEndID THEN(T.Tax1 * -1) ELSE T.Tax1 END)), SUM(CASE WHEN T.Reversed_SalesReconID <= @DayEndID THEN(T.Tax1 * -1) ELSE T.Tax1 END), SUM(CASE WHEN T.Reversed_SalesReconID <= @DayEndID THEN(T.Amount * -1) ELSE T.Amount END)");
            curSql.Append(" FROM SdTransactions T");
            curSql.Append(" INNER JOIN SdReservations R");
            curSql.Append(" ON T.ReservationID = R.ReservationID");
            // Filters applied: not cancelled, posted or reversed by this day end, the stay spans
            // the day-end date (arrived on or before and departing after it), and the transaction
            // is not on a non-cancelled invoice created by that date.
            curSql.Append(" WHERE T.Cancel_TransactionID IS NULL");
            curSql.Append(" AND ((T.SalesReconID IS NOT NULL AND T.SalesReconID <= @DayEndID)");
            curSql.Append(" OR (T.Reversed_SalesReconID IS NOT NULL AND T.Reversed_SalesReconID <= @DayEndID))");
            curSql.Append(" AND R.DateArrival <= @DayEndDate");
            curSql.Append(" AND R.DateDepart > @DayEndDate");
            curSql.Append(" AND T.TransactionID NOT IN (SELECT IT.TransactionID FROM SxInvoiceTransaction IT WHERE IT.IsCancelled = 0 AND IT.DateCreated <= @DayEndDate)");
            curSql.Append(" GROUP BY T.ReservationID,T.AccountID,T.ContactID,R.Group_ReservationID,R.ContactID");
            curSql.Append(" ORDER BY T.ReservationID");

            // This query takes its values as parameters. @DayEndDate is the recon date found
            // above, and @DayEndID is the id text declared as Int32.
            System.Collections.Generic.List<BelraBex.Structs.DBParam> dbParams = new System.Collections.Generic.List<BelraBex.Structs.DBParam>();
            BelraBex.Structs.DBParam dbParam;
            dbParam = new BelraBex.Structs.DBParam();
            dbParam.Name = "@DayEndDate";
            dbParam.DBType = System.Data.DbType.DateTime;
            dbParam.Value = pDate;
            dbParams.Add(dbParam);
            dbParam = new BelraBex.Structs.DBParam();
            dbParam.Name = "@DayEndID";
            dbParam.DBType = System.Data.DbType.Int32;
            dbParam.Value = pReconID;
            dbParams.Add(dbParam);
            System.Data.DataTable table2 = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet2(curSql.ToString(), dbParams));

            // Running totals for the reservation list's Grand Total row.
            decimal totalAmtNoTax = 0.000M;
            decimal totalAmtTax = 0.000M;
            decimal totalAmt = 0.000M;

            // The pre-increment leaves one blank row after the debtors balance before the heading.
            mExcelView.setRowFontSize(++r, 10);
            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r++, colOffset, "In-house and active-out un-invoiced reservation accounts");
            mExcelView.setRowFontSize(r, 8);
            mExcelView.setRowFontBold(r);
            // The four text columns are left-aligned, overriding the right alignment that columns
            // 2 to 5 received earlier. Columns 5 to 7 hold the amounts.
            mExcelView.setCellAlignment(r, colOffset, System.Windows.Forms.HorizontalAlignment.Left);
            mExcelView.setCellValue(r, colOffset++, "Folio #");
            mExcelView.setCellAlignment(r, colOffset, System.Windows.Forms.HorizontalAlignment.Left);
            mExcelView.setCellValue(r, colOffset++, "Group Folio #");
            mExcelView.setCellAlignment(r, colOffset, System.Windows.Forms.HorizontalAlignment.Left);
            mExcelView.setCellValue(r, colOffset++, "Guest Name");
            mExcelView.setCellAlignment(r, colOffset, System.Windows.Forms.HorizontalAlignment.Left);
            mExcelView.setCellValue(r, colOffset++, "Company Name");
            mExcelView.setCellValue(r, colOffset++, "Total Amount (Excl)");
            mExcelView.setCellValue(r, colOffset++, "VAT Amount");
            mExcelView.setCellValue(r, colOffset++, "Total Amount (Incl)");

            r++;
            colOffset = 1;
            // Each reservation fills columns 1 to 7. The three amounts are written as decimals and
            // added to the running totals.
            foreach (System.Data.DataRow row in table2.Rows) {
                mExcelView.setCellAlignment(r, colOffset, System.Windows.Forms.HorizontalAlignment.Left);
                mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlDB.SQLGetId(row[0]).ToString());
                mExcelView.setCellAlignment(r, colOffset, System.Windows.Forms.HorizontalAlignment.Left);
                // The "0" format on the text columns replaces the currency format that columns 2
                // to 4 received at the start.
                mExcelView.setCellFormat(r, colOffset, "0");
                mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlDB.SQLGetString(row[1]));
                mExcelView.setCellAlignment(r, colOffset, System.Windows.Forms.HorizontalAlignment.Left);
                mExcelView.setCellFormat(r, colOffset, "0");
                mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlDB.SQLGetString(row[2]));
                mExcelView.setCellAlignment(r, colOffset, System.Windows.Forms.HorizontalAlignment.Left);
                mExcelView.setCellFormat(r, colOffset, "0");
                mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlDB.SQLGetString(row[3]));
                mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row[4]));
                mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row[5]));
                mExcelView.setCellValue(r, colOffset++, JalvaVel.SdlDB.SQLGetDecimal(row[6]));
                totalAmtNoTax += JalvaVel.SdlDB.SQLGetDecimal(row[4]);
                totalAmtTax += JalvaVel.SdlDB.SQLGetDecimal(row[5]);
                totalAmt += JalvaVel.SdlDB.SQLGetDecimal(row[6]);
                colOffset = 1;
                r++;
            }

            mExcelView.setRowFontBold(r);
            mExcelView.setCellValue(r, colOffset, "Grand Total");
            // Jumping to column 5 places the totals under the excl, VAT and incl columns.
            colOffset = 5;
            mExcelView.setCellValue(r, colOffset++, totalAmtNoTax);
            mExcelView.setCellValue(r, colOffset++, totalAmtTax);
            mExcelView.setCellValue(r, colOffset, totalAmt);

            // The report is shown only after every section has been written. Any earlier failure
            // skips this call.
            mExcelView.showExcel();

            } catch (System.Exception Ex) {
                // Any failure in the report surfaces as this single exception, with the original
                // message text appended after a fixed prefix.
                throw new System.Exception("Could not generate the report.\n\nException Message:\n" + Ex.Message);
            }
        }
    }
}
