/*
 * Builds the day-end reconciliation report for one recon ID as a spreadsheet, and also checks
 * whether any sales are still unprocessed. ReportButton_Click passes the recon ID from the
 * selected list item to doDayEnd. doDayEnd resets the running totals, asks whether to summarise,
 * writes the title rows and then calls the section writers in a fixed order before it writes the
 * grand-total row and opens the sheet. Every writer shares mRow and mCol as a cursor into
 * mExcelView, and each advances mRow itself. The section writers are followed by
 * printCashAndPayoutTotal, which reads mCashTotal and mPayoutsTotal, so those totals must be reset
 * before a run and filled before that call.
 */
using JalvaVel;
using static BelraBex.Enums;
using DorraVan;
using System;
using System.Windows.Forms;
using Enums = BelraBex.Enums;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class SuhDayEndAnalysis : FormTemplate
    {
        private bool hasUnprocessedSales()
        {           
            if (SdlDB.DBServer.CountRows1(
                   "SdTransactions T",
                   System.DateTime.Now,
                   " WHERE T.SalesReconID IS NULL AND T.Cancel_TransactionID IS NULL AND T.DateEffective <= @DateEffective AND T.StockUpdated=" + SdlDB.SQLBoolean(false) + 
                   " AND T.IsPOSPrinted=" + SdlDB.SQLBoolean(false) + " AND (SELECT SdlProducts.StockItem FROM SdlProducts WHERE SdlProducts.ProductID = T.ProductID)=" + SdlDB.SQLBoolean(true) +
                   " AND (SELECT SdlProductTypes.IsMiniBar FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType=" +
                   (int)Enums.ProductTypes.Mini_Bar + " AND SdlProductTypes.ProductTypeID=T.CategoryID)=" + SdlDB.SQLBoolean(false) +
                   " AND T.ProductID IN (SELECT SdlProducts.ProductID FROM SdlProducts WHERE SdlProducts.ProductTypeID IN " +
                   "(SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType=" +
                   (int)Enums.ProductTypes.Mini_Bar + "))",
                   "@DateEffective") > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs only while the database is active and exactly one day end is selected, because the
        /// selected item's Tag is cast to the recon ID. If zero or several items are selected, the
        /// button is disabled instead.
        /// </summary>
        private void ReportButton_Click(object sender, EventArgs e)
        {
            if (!SdlDB.Active)
                return;

            if (DayEndsListView.SelectedItems.Count == 1)
            {
                doDayEnd((int)DayEndsListView.SelectedItems[0].Tag);
            }
            else
            {
                ReportButton.Enabled = false;
            }
        }

        /// <summary>
        /// Treats the run as a reprint of an existing day end, so GenerateButton is switched on
        /// again afterwards.
        /// </summary>
        private void doDayEnd(int pReconID)
        {
           doDayEnd(pReconID, false);
        }

        /// <summary>
        /// Writes the whole report for pReconID. When pIsNew is true, GenerateButton is left
        /// disabled once the report is shown.
        /// </summary>
        private void doDayEnd(int pReconID, bool pIsNew)
        {
            // The cash and payout totals are cleared before the ID check, so even an early return
            // leaves them at zero.
            this.mPayoutsTotal = 0;
            this.mCashTotal = 0;
            try
            {
                // A non-positive ID returns here, before the cursor change and the button
                // disabling, so the form is left as it was.
                if (pReconID <= 0)
                    return;

                Cursor tempCurrWCursor = this.Cursor;
                this.Cursor = Cursors.WaitCursor;

                // Disables the form's actions while the report is built. Further down, only
                // CloseButton is turned back on, plus GenerateButton when pIsNew is false.
                this.btnManagementSum.Enabled = this.OpeningBalanceButton.Enabled = this.GenTransButton.Enabled = this.ReportButton.Enabled = this.PastelButton.Enabled = this.GenerateButton.Enabled = this.CloseButton.Enabled = false;
                SuhMonthEndAnalysis.CheckReversals();//Check the reversals before doing the day end for the selected time frame

                // mReconDate drives the title row, the Pastel export load and the period
                // calculation below.
                this.mReconDate = getDayEndDate(pReconID);

                // The answer picks one of two layouts: a five-column summary or a nineteen-column
                // transaction listing.
                bool tempIsSummarised = MessageBox.Show(this, "Would you like to summarise the report ?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;             
                this.mRow = 1;
                this.mCol = 1;

                this.mTotalQty = 0;
                mTotalExcl = mTotalTax = mTotal = 0.00M;

                this.mExport = SdlDB.DBServer.LoadPastelExport(pReconID, this.mReconDate, true);
                this.mExcelView = new DorraVan.ClosedXML("Day_End_No_" + pReconID.ToString());
               

                // Converts the calendar month into a period counted from the month after YearEnd.
                // With YearEnd 2, a January recon gives 1 + 12 - 2 = 11 and a May recon gives 5 -
                // 2 = 3. A month equal to YearEnd falls into this branch and gives 12.
                if (mReconDate.Month <= mActiveVenue.YearEnd)
                {
                    mPeriod = (mReconDate.Month) + 12 - mActiveVenue.YearEnd;
                }
                else
                {
                    mPeriod = mReconDate.Month - mActiveVenue.YearEnd;
                }

                // Title block: row 1 holds the venue name, row 2 the day end number and date, and
                // row 3 the generation time. Row 4 is left blank and row 5 is styled for the
                // column headers.
                this.mExcelView.setRowFontBold(this.mRow);
                this.mExcelView.setRowFontSize(this.mRow, 10);
                this.mExcelView.setCellValue(this.mRow, this.mCol, SdlCache.ActiveVenueName);
                this.mRow++;
                this.mExcelView.setRowFontBold(this.mRow);
                this.mExcelView.setRowFontSize(this.mRow, 8);
                this.mExcelView.setCellValue(this.mRow, this.mCol, "Day End no: " + pReconID.ToString() + " - " +
                 mReconDate.ToString("dd/MM/yyyy  HH:mm:ss"));
                this.mRow++;
                this.mExcelView.setRowFontSize(this.mRow, 8);
                this.mExcelView.setRowFontBold(this.mRow);
                this.mExcelView.setCellValue(this.mRow, this.mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
                this.mRow++;
                this.mRow++;
                this.mExcelView.setRowFontBold(this.mRow);
                this.mExcelView.setRowFontSize(this.mRow, 10);
                this.mExcelView.setRowHeight(this.mRow, 15);

    
                
                bool tempIsDataLoaded = true;
                
                if (tempIsSummarised)
                {
                    // Summary columns are Code, Qty, Amount Excl, Tax and Amount Incl, and the
                    // last three get the currency format. Each header advances mCol, so mCol is
                    // reset to 1 before the data rows.
                    this.mExcelView.setColWidth(this.mCol, 20);
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, "Code");
                    this.mExcelView.setColWidth(this.mCol, 15);
                    this.mExcelView.setColAlignment(this.mCol, System.Windows.Forms.HorizontalAlignment.Right);
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, "Qty");
                    this.mExcelView.setColWidth(this.mCol, 19);
                    this.mExcelView.setColAlignment(this.mCol, System.Windows.Forms.HorizontalAlignment.Right);
                    this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, "Amount Excl");
                    this.mExcelView.setColWidth(this.mCol, 15);
                    this.mExcelView.setColAlignment(this.mCol, System.Windows.Forms.HorizontalAlignment.Right);
                    this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, "Tax");
                    this.mExcelView.setColWidth(this.mCol, 19);
                    this.mExcelView.setColAlignment(this.mCol, System.Windows.Forms.HorizontalAlignment.Right);
                    this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, "Amount Incl");
                
                    this.mCol = 1;
                    this.mRow++;
                    getCharges(true, tempIsDataLoaded);

                    if (!tempIsDataLoaded)
                    {
                        getReversals(true, ReversalTypes.Charge);
                    }

                    // One blank row is left between sections.
                    mRow++;
                    getLevies(true, tempIsDataLoaded);

                    if (!tempIsDataLoaded)
                    {
                        getReversals(true, ReversalTypes.Levy);
                    }

                    mRow++;
                    getReturns(true, tempIsDataLoaded);

                    if (!tempIsDataLoaded)
                    {
                        getReversals(true, ReversalTypes.Charge);
                    }

                    mRow++;
                    getExpenses(true, tempIsDataLoaded);

                    if (!tempIsDataLoaded)
                    {
                        getReversals(true, ReversalTypes.Payment_Cash);
                    }

                    ++mRow;
                    ++mRow;

                    // Payment sub-header in columns 2 to 5. The post-decrement writes "Total" on
                    // the current row and then moves mRow back one. For example, a header on row
                    // 30 leaves mRow at 29.
                    this.mCol = 2;
                    mExcelView.setRowFontBold(mRow);
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, "Qty");
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, "Amount");
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, "Adjustment");
                    this.mExcelView.setCellValue(this.mRow--, this.mCol++, "Total");

                    // The payment sections run twice: first with the second argument false, then
                    // with it true. Each pass has its own sub-header.
                    getPayments(true, false);

                    ++mRow;

                    this.mCol = 1;

                    getPayments(false, false, true);

                    ++mRow;
                    ++mRow;

                    this.mCol = 2;
                    this.mExcelView.setRowFontBold(mRow);
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, "Qty");
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, "Amount");
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, "Adjustment");
                    this.mExcelView.setCellValue(this.mRow--, this.mCol++, "Total");
                    
                    getPayments(true, true);

                    ++mRow;

                    this.mCol = 1;

                    getPayments(false, true, true);

                    printCashAndPayoutTotal();                  
                }
                else
                {
                    // Sets widths for 19 columns, the widest header createHeader can produce: 12
                    // fixed columns, Forex Amount, Created By and the five reversal columns. mCol
                    // ends at 20 after these calls.
                    this.mExcelView.setColWidth(this.mCol++, 13); //1
                    this.mExcelView.setColWidth(this.mCol++, 20); //2
                    this.mExcelView.setColWidth(this.mCol++, 10); //3
                    this.mExcelView.setColWidth(this.mCol++, 10); //4
                    this.mExcelView.setColWidth(this.mCol++, 10); //5
                    this.mExcelView.setColWidth(this.mCol++, 8);//6
                    this.mExcelView.setColWidth(this.mCol++, 20);//7
                    this.mExcelView.setColWidth(this.mCol++, 20);//8
                    this.mExcelView.setColWidth(this.mCol++, 20);//9
                    this.mExcelView.setColWidth(this.mCol++, 10);//10
                    this.mExcelView.setColWidth(this.mCol++, 10);//11
                    this.mExcelView.setColWidth(this.mCol++, 15);//12
                    this.mExcelView.setColWidth(this.mCol++, 15);//13
                    this.mExcelView.setColWidth(this.mCol++, 18);//14
                    this.mExcelView.setColWidth(this.mCol++, 14);//15
                    this.mExcelView.setColWidth(this.mCol++, 14);//16
                    this.mExcelView.setColWidth(this.mCol++, 14);//17
                    this.mExcelView.setColWidth(this.mCol++, 20);//18
                    this.mExcelView.setColWidth(this.mCol++, 20);//19

                    getCharges(false, tempIsDataLoaded);
                    mRow++;

                    getLevies(false, tempIsDataLoaded);
                    mRow++;

                    getReturns(false, tempIsDataLoaded);
                    mRow++;

                    getExpenses(false, tempIsDataLoaded);
                    mRow++;

                    getPayments(false, false, tempIsDataLoaded);

                    mRow++;

                    getPayments(false, true, tempIsDataLoaded);

                    printCashAndPayoutTotal();

                    if (!tempIsDataLoaded)
                    {
                        mRow++;
                        getReversals(false);
                    }                                   
                }

                // The grand-total row sits three rows below the last section. Its label is in
                // column 9 and its values in columns 10 to 12, which line up with Amount Excl, Tax
                // and Amount in the detailed header.
                mRow++;
                mRow++;
                mRow++;
                this.mExcelView.setRowFontBold(this.mRow);
                this.mExcelView.setCellValue(this.mRow, 9, "Day End Total");
                this.mExcelView.setCellValue(this.mRow, 10, this.mTotalExcl);
                this.mExcelView.setCellValue(this.mRow, 11, this.mTotalTax);
                this.mExcelView.setCellValue(this.mRow, 12, this.mTotal);
                this.mExcelView.setPageOrientation(true);
                // The sheet is opened only after every section and the total row are written.
                this.mExcelView.showExcel();
                loadDayEnds(mRecordsFromSearchValue);//Update the day end grid to mark that that day end has already been printed before
                if (!pIsNew)
                {
                    GenerateButton.Enabled = true;
                }
               
                this.CloseButton.Enabled = true;
                // The cursor is restored only on the success path. An exception leaves the wait
                // cursor and the disabled buttons in place.
                this.Cursor = tempCurrWCursor;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with a fixed message, and the original exception is kept
                // as the inner exception.
                throw new Exception("Could not run Day End", ex);
            }
        }

        /// <summary>
        /// Writes three rows, each with its label in column 10 and its value in column 12, starting
        /// two rows below the current mRow. Cash Balance is a spreadsheet SUM over the Cash Total
        /// and Payout Total cells, so it recalculates if those cells are edited. For example,
        /// totals on rows 40 and 41 give a sum over those two cells in column 12. The method ends
        /// with mRow one row past the balance row.
        /// </summary>
        private void printCashAndPayoutTotal()
        {         
            int tempStartRow = 0;
            int tempEndRow = 0;
            int tempCol = 10;
            int tempValueCol = 12;

            mRow++;
            mRow++;

            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow, tempCol, "Cash Total");
            this.mExcelView.setCellValue(this.mRow, tempValueCol, mCashTotal);
            tempStartRow = mRow;

            mRow++;

            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow, tempCol, "Payout Total");
            this.mExcelView.setCellValue(this.mRow, tempValueCol, mPayoutsTotal);
            tempEndRow = mRow;

            mRow++;

            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow, tempCol, "Cash Balance");
            this.mExcelView.setCellSumFormula1(this.mRow, tempValueCol, "=Sum(" + mExcelView.getCellName(tempStartRow, tempValueCol) + ":" + mExcelView.getCellName(tempEndRow, tempValueCol) + ")");

            mRow++;           
        }           

        /// <summary>
        /// Writes a detail header on the current row without moving mRow. pIsPayments swaps
        /// "Effective" for "Bank Date" and adds Forex Amount, and pIsReversals appends five audit
        /// columns.
        /// </summary>
        private void createHeader(bool pIsPayments, bool pIsReversals)
        {
            this.mCol = 1;
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "TransactionID");
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Created");
            this.mExcelView.setCellValue(this.mRow, this.mCol++, pIsPayments? "Bank Date" : "Effective");
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Code");
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Comment");
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Folio");
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Guest");
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Group");
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Account");
            // Currency formatting is set on the column just before its header is written, here
            // columns 10 to 12.
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Amount Excl");
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Tax");
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Amount");

            if (pIsPayments)
            {
                this.mExcelView.setColAlignment(this.mCol, System.Windows.Forms.HorizontalAlignment.Right);
                // Forex Amount uses the currency format with an empty argument rather than the
                // default one used for the other amount columns.
                this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat(""));
                this.mExcelView.setColWidth(this.mCol, 13);
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Forex Amount");    
            }

            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Created By");
            
            if (pIsReversals)
            {
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Edit/Cancel By");
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Edit/Cancel Reason");
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Cancel LinkID");
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Day End No");
                this.mExcelView.setCellValue(this.mRow, this.mCol++, "Date Changed");
            }

            // Resets mCol to 1 so the following data rows start at the first column, whatever
            // headers were added.
            this.mCol = 1;
        }
    }
}
