/*
 * Writes report sections onto a spreadsheet view through mExcelView, using mRow and mCol as a
 * shared cursor that each method reads, writes at and moves down. ProdPayExpTypeIncome writes a
 * title block and then calls the section printers in a fixed order, each leaving mRow below its
 * own block so the next section starts there. TurnOver builds a per-folio grid for the mStartDate
 * to mEndDate period. It collects folios and the distinct product, levy, payment-type and
 * expense-type IDs, writes one header column per ID, and fills a DataTable with one row per
 * reservation. It then copies that table to the sheet and adds a totals row.
 */
using System;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;
using LanteLio;
using BelraBex;
using Newtonsoft.Json.Linq;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhExcelForm : FormTemplate
    {
        /// <summary>
        /// Writes the income-per-product-type report: column 1 to 4 fonts, a title with the period
        /// and generation time, optional intro text, then each section in turn. When
        /// pHasDetailedProd is true the charges section lists single products through
        /// printProducts; otherwise it lists product types.
        /// </summary>
        private void ProdPayExpTypeIncome(bool pHasDetailedProd)
        {
            printEstHeaderInfo();
            for (int i = 1; i <= 4; i++ )
                mExcelView.setColFontSize(i, 8);
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, "Income per Product Type for Period " + this.mStartDate.ToString("dd/MM/yyyy") + " to " + this.mEndDate.ToString("dd/MM/yyyy"));
            mRow++;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            mRow++;

            // Starting at row r, this block leaves row r blank, writes the two intro lines at r+1
            // and r+2, and leaves mRow at r+4, so one blank row follows. The block below for
            // DepartmentalSumByProdType has the same layout and differs only in its wording.
            if (mReportName == ReportName.ProductPaymentExpenseTypeIncomeReport)
            {
                mRow++;
                mExcelView.setCellValue(mRow, mCol, "This report generates a list of all departmental income values  for products between and including the user specified time period.");
                mRow++;
                mExcelView.setCellValue(mRow++, mCol, "The report is summarised by products and includes Levies, Payments, Expenses and Deposits Applied and Received.");
                mRow++;
            }

            if (mReportName == ReportName.DepartmentalSumByProdType)
            {
                mRow++;
                mExcelView.setCellValue(mRow, mCol, "This report generates a list of all departmental income values  for products between and including the user specified time period.");
                mRow++;
                mExcelView.setCellValue(mRow++, mCol, "The report is summarised by product types and includes Levies,Payments, Expenses and Deposits Applied and Received.");
                mRow++;
            }
            // Each printer writes from the current mRow and leaves mRow below its own output, so
            // this call order is the top-to-bottom order of the sections on the sheet.
            printTaxHeader();
            if (!pHasDetailedProd)
                printProductTypes("");
            else
                printProducts("");
            printLevies("");
            printPaymentTypes("");
            printExpenses("");
            printDepositsApplied();
            printDepositsReceived();
            printInhouseDebtors();
        }

        /// <summary>
        /// Writes the in-house reservation balances as a label/value block in columns 1 and 2,
        /// followed by their sum as a variance line.
        /// </summary>
        private void printInhouseDebtors()
        {
            decimal tChargesBal = 0, tLeviesBal = 0, tPaymentsBal = 0, tExpensesBal = 0;

            // Only mEndDate is passed, so the balances cover everything up to that date rather
            // than just the report period.
            getInhouseDebtors(mEndDate, out tChargesBal, out tLeviesBal, out tPaymentsBal, out tExpensesBal);
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, "Inhouse Reservations up to and including " + mEndDate.ToString("dd/MM/yyyy"));
            // The post-increment passes column 1 for the label and moves mCol to 2 for the format
            // and the value. The post-decrement in the value call then passes column 2 and returns
            // mCol to 1, while mRow++ moves to the next row. Each pair keeps the label in column 1
            // and the amount in column 2.
            mExcelView.setCellValue(mRow, mCol++, "Charges");
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow++, mCol--, tChargesBal);
            mExcelView.setCellValue(mRow, mCol++, "Levies");
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow++, mCol--, tLeviesBal);
            mExcelView.setCellValue(mRow, mCol++, "Payments");
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow++, mCol--, tPaymentsBal);
            mExcelView.setCellValue(mRow, mCol++, "Expenses");
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow++, mCol--, tExpensesBal);
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Variance");
            mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
            // The variance is the plain sum of the four balances, so it is zero only when they
            // cancel each other out.
            mExcelView.setCellValue(mRow++, mCol--, tChargesBal + tLeviesBal + tPaymentsBal + tExpensesBal);
            // These two extra increments, on top of the one after the variance, leave two blank
            // rows before whatever is written next.
            mRow++;
            mRow++;
        }

        /// <summary>
        /// Builds the turnover grid. It writes 18 fixed columns followed by one column per product,
        /// levy, payment type and expense type, each group closed by a bold total column. It then
        /// writes one row per reservation found for the period's folios and a final row of column
        /// totals.
        /// </summary>
        private void TurnOver()
        {
            string[] tFolios;
            int i = 0, j = 0;
            int[] tProductIDs = null, tLevyIDs, tPaymentTypeIDs, tExpenseTypeIDs;
            string tStr;
            decimal tChargesTotal = 0, tLeviesTotal, tPaymentTotal, tExpenseTotal, tTotal;

            // The field is reset before the folio and ID lookups. Product columns are kept below
            // only if the field is positive after those calls.
            mNonAccomProductArraySize = 0;
            tFolios = this.getFoliosFromResTurnOver(this.mStartDate, this.mEndDate, true);
            // With no folios the method returns before writing anything, not even the header row.
            if (tFolios == null)
            {
                return;
            }
            tProductIDs = selectDistinctIDs("ProductID", tFolios);
            int[] tNewArray = null;
            // Copies only the product IDs greater than 0 into an array sized by
            // mNonAccomProductArraySize. That field must be at least the number of positive IDs,
            // and any slots beyond them stay 0.
            if (mNonAccomProductArraySize > 0)
            {
                tNewArray = new int[mNonAccomProductArraySize];
                for (int ctr = 0; ctr < tProductIDs.Length; ctr++)
                {
                    if (tProductIDs[ctr] > 0)
                    {
                        tNewArray[i] = tProductIDs[ctr];
                        i++;
                    }
                }
            }
            // When the field stayed 0, tNewArray is still null, so the report has no product
            // columns and no Total Charges column.
            tProductIDs = tNewArray;
            tLevyIDs = selectDistinctIDs("LevyID", tFolios);
            tPaymentTypeIDs = selectDistinctIDs("PaymentTypeID", tFolios);
            tExpenseTypeIDs = selectDistinctIDs("ExpenseTypeID", tFolios);
            // Each non-null group adds its ID count plus one for its total column. For example, 3
            // products, 2 levies, no payment types and 1 expense type give j = 4 + 3 + 0 + 2 = 9.
            if (tProductIDs != null)
            {
                j = j + tProductIDs.Length + 1;
            }
            if (tLevyIDs != null)
            {
                j = j + tLevyIDs.Length + 1;
            }
            if (tPaymentTypeIDs != null)
            {
                j = j + tPaymentTypeIDs.Length + 1;
            }
            if (tExpenseTypeIDs != null)
            {
                j = j + tExpenseTypeIDs.Length + 1;
            }
            // The header starts at the current mCol, while the data rows below are written from
            // column 1. The two line up only when mCol is 1 on entry.
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Arrival");
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Departure");
            // "@" is the Excel text format, so folio numbers and names are kept as text and not
            // reinterpreted as numbers or dates.
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 6);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Folio");
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Product");
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Product Desc");
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 25);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Guest");
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Nationality");
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Booked By");
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Rate");
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Reservation Type");
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Bus. Source");
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Res Status");
            // The head counts and nights use a whole-number format with no currency.
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColWidth(mCol, 6);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Adults");
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColWidth(mCol, 6);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Child1");
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColWidth(mCol, 6);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Child2");
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColWidth(mCol, 6);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Child3");
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColWidth(mCol, 6);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Nights");
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            // Acc is the 18th fixed column, matching the 18 in the data row size below.
            mExcelView.setCellValue(mRow, mCol++, "Acc");
            // The group headers are written in the same order and from the same arrays as the
            // amounts filled in per folio, which keeps each amount under its own heading.
            if (tProductIDs != null)
            {
                for (int i2 = 0; i2 < tProductIDs.Length; i2++)
                {
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductName(tProductIDs[i2]));
                }
                // The bold column after each group holds that group's per-folio total.
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColFontBold(mCol);
                mExcelView.setCellValue(mRow, mCol++, "Total Charges");
            }
            if (tLevyIDs != null)
            {
                for (int i2 = 0; i2 < tLevyIDs.Length; i2++)
                {
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, mCol++, SdlCache.GetLevyName(tLevyIDs[i2]));
                }
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColFontBold(mCol);
                mExcelView.setCellValue(mRow, mCol++, "Total Levies");
            }
            if (tPaymentTypeIDs != null)
            {
                for (int i2 = 0; i2 < tPaymentTypeIDs.Length; i2++)
                {
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, mCol++, SdlCache.GetPaymentTypeName(tPaymentTypeIDs[i2]));
                }
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColFontBold(mCol);
                mExcelView.setCellValue(mRow, mCol++, "Total Payments");
            }
            if (tExpenseTypeIDs != null)
            {
                for (int i2 = 0; i2 < tExpenseTypeIDs.Length; i2++)
                {
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, mCol++, SdlCache.GetExpenseTypeName(tExpenseTypeIDs[i2]));
                }
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColFontBold(mCol);
                mExcelView.setCellValue(mRow, mCol++, "Total Expenses");
            }
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 8);
            mRow++;
            mCol = 1;
            // The DataSet is a buffer: all rows are collected first, then copied to the sheet so
            // the column totals can be summed in one pass.
            mDataSet = new DataSet();
            mDataSet.Clear();
            mDataSet.Tables.Add("DataTable");
            // One slot per column: 18 fixed ones plus j. With j = 9 from the example above, a row
            // has 27 values.
            mDataRow = new object[j + 18];
            for (int i2 = 0; i2 < mDataRow.Length; i2++)
            {
                // Columns added without a type hold strings in ADO.NET, so every value, including
                // amounts and counts, is stored as text. The totals further down parse it back
                // with Convert.ToDecimal.
                mDataSet.Tables["DataTable"].Columns.Add();
            }
            DataTable dataTable;
            for (i = 0; i < tFolios.Length; i++)
            {
                // The group totals are reset for each folio, so each row's totals cover only that
                // reservation.
                tChargesTotal = 0;
                tLeviesTotal = 0;
                tPaymentTotal = 0;
                tExpenseTotal = 0;
                tTotal = 0;
                // The selected columns are read by position: 0 DateDepart, 1 ProductID, 2
                // ContactID, 3 Other_AccountID, 4 RateNameID, 5 ReservationTypeID, 6 ReferalID, 7
                // ReservationStatusID, 8 to 11 guest counts, 12 DateArrival.
                tStr = "SELECT DateDepart,ProductID,ContactID,Other_AccountID,RateNameID,ReservationTypeID,ReferalID,ReservationStatusID,Adults,Child1,Child2,Child3,DateArrival FROM SdReservations WITH (NOLOCK)  WHERE ReservationID = " + tFolios[i];
                try
                {
                    dataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(tStr));
                    // A folio with no matching reservation adds no row. Each matching row adds
                    // exactly one.
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        // mCol is reused here as a 0-based index into mDataRow, not as a sheet
                        // column. Every branch below advances it exactly once per field so that
                        // later values keep their positions.
                        mCol = 0;
                        // Arrival comes first although it is the last selected column, matching
                        // the header order of Arrival then Departure.
                        mDataRow[mCol] = SdlDB.SQLGetDateTime(dataRow[12]).ToString();
                        mCol++;
                        mDataRow[mCol] = SdlDB.SQLGetDateTime(dataRow[0]).ToString();
                        mCol++;
                        mDataRow[mCol] = tFolios[i];
                        mCol++;
                        mDataRow[mCol] = SdlCache.GetProductName(SdlDB.SQLGetId(dataRow[1]));
                        mCol++;
                        mDataRow[mCol] = SdlCache.GetProductDescription(SdlDB.SQLGetId(dataRow[1]));
                        mCol++;
                        mDataRow[mCol] = SdlDB.DBServer.GetContactNameSurname(SdlDB.SQLGetId(dataRow[2]));
                        mCol++;
                        mDataRow[mCol] = SdlCache.CountryGet(SdlDB.DBServer.LoadContact(SdlDB.SQLGetId(dataRow[2])).CountryID).Name;
                        mCol++;
                        // An Other_AccountID of -1 or less is shown as the guest booking; any
                        // other ID is looked up as an account name.
                        if (SdlDB.SQLGetId(dataRow[3]) <= -1)
                        {
                            mDataRow[mCol] = "Guest";
                            mCol++;
                        }
                        else
                        {
                            mDataRow[mCol] = SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(dataRow[3]));
                            mCol++;
                        }
                        // Rate name and referral need an ID above 0 before they are looked up. The
                        // reservation type below is looked up for any ID above -1, so a type ID of
                        // 0 is searched for in the cache.
                        if (SdlDB.SQLGetId(dataRow[4]) <= 0)
                        {
                            mDataRow[mCol] = "Unspecified";
                            mCol++;
                        }
                        else
                        {
                            // A rate name, reservation type or referral that the cache doesn't hold shows as
                            // unspecified, so that the later values stay in their columns.
                            mDataRow[mCol] = "Unspecified";
                            foreach (SdhRateName sdhRateName in SdlCache.RateNames)
                            {
                                if (sdhRateName.RateNameID == SdlDB.SQLGetId(dataRow[4]))
                                {
                                    mDataRow[mCol] = sdhRateName.Name;
                                    break;
                                }
                            }
                            mCol++;
                        }
                        if (SdlDB.SQLGetId(dataRow[5]) <= -1)
                        {
                            mDataRow[mCol] = "Unspecified";
                            mCol++;
                        }
                        else
                        {
                            mDataRow[mCol] = "Unspecified";
                            foreach (SdlReservationType sdlReservationType in SdlCache.ResTypes)
                            {
                                if (sdlReservationType.ReservationTypeID == SdlDB.SQLGetId(dataRow[5]))
                                {
                                    mDataRow[mCol] = sdlReservationType.Code;
                                    break;
                                }
                            }
                            mCol++;
                        }
                        if (SdlDB.SQLGetId(dataRow[6]) <= 0)
                        {
                            mDataRow[mCol] = "Unspecified";
                            mCol++;
                        }
                        else
                        {
                            mDataRow[mCol] = "Unspecified";
                            foreach (SdlReferal sdlReferal in SdlCache.Referals)
                            {
                                if (sdlReferal.ReferalID == SdlDB.SQLGetId(dataRow[6]))
                                {
                                    mDataRow[mCol] = sdlReferal.Name;
                                    break;
                                }
                            }
                            mCol++;
                        }
                        // The status description is read straight from the cached status for the
                        // ID.
                        SdlReservationStatus sdlReservationStatus = SdlCache.GetReservationStatus(SdlDB.SQLGetId(dataRow[7]));
                        mDataRow[mCol] = sdlReservationStatus.Description;
                        mCol++;
                        mDataRow[mCol] = Convert.ToInt16(dataRow[8]);
                        mCol++;
                        mDataRow[mCol] = Convert.ToInt16(dataRow[9]);
                        mCol++;
                        mDataRow[mCol] = Convert.ToInt16(dataRow[10]);
                        mCol++;
                        mDataRow[mCol] = Convert.ToInt16(dataRow[11]);
                        mCol++;
                        // Nights are whole days between the two dates with their times dropped.
                        // For example, arrival on the 3rd at 14:00 and departure on the 5th at
                        // 10:00 give 5 - 3 = 2.
                        mDataRow[mCol] = (SdlDB.SQLGetDateTime(dataRow[0]).Date - SdlDB.SQLGetDateTime(dataRow[12]).Date).Days;
                        mCol++;
                        // The Acc column holds the folio's amount for products whose type has
                        // ProductTypeType 0. The same value also seeds tChargesTotal, so Total
                        // Charges includes it.
                        mDataRow[mCol] = tChargesTotal = getAmount(tFolios[i], "ProductID IN (SELECT ProductID FROM SdlProducts WITH (NOLOCK) INNER JOIN SdlProductTypes WITH (NOLOCK) ON SdlProducts.ProductTypeID = SdlProductTypes.ProductTypeID WHERE SdlProductTypes.ProductTypeType = " + 0 + " )");
                        mCol++;
                        if (tProductIDs != null)
                        {
                            foreach (int pProductID in tProductIDs)
                            {
                                mDataRow[mCol] = getAmount(tFolios[i], "ProductID = " + pProductID);
                                // Each product amount is added to the seeded total. For example,
                                // Acc 500 with product columns of 20 and 30 gives a Total Charges
                                // of 550.
                                tChargesTotal += Convert.ToDecimal(mDataRow[mCol]);
                                mCol++;
                            }
                            mDataRow[mCol] = tChargesTotal;
                            mCol++;
                        }
                        if (tLevyIDs != null)
                        {
                            foreach (int pLevyID in tLevyIDs)
                            {
                                mDataRow[mCol] = getAmount(tFolios[i], "levyID = " + pLevyID);
                                tLeviesTotal += Convert.ToDecimal(mDataRow[mCol]);
                                mCol++;
                            }
                            mDataRow[mCol] = tLeviesTotal;
                            mCol++;
                        }
                        if (tPaymentTypeIDs != null)
                        {
                            foreach (int pPaymentID in tPaymentTypeIDs)
                            {
                                mDataRow[mCol] = getAmount(tFolios[i], "PaymentTypeID = " + pPaymentID);
                                tPaymentTotal += Convert.ToDecimal(mDataRow[mCol]);
                                mCol++;
                            }
                            mDataRow[mCol] = tPaymentTotal;
                            mCol++;
                        }
                        if (tExpenseTypeIDs != null)
                        {
                            foreach (int pExpenseID in tExpenseTypeIDs)
                            {
                                mDataRow[mCol] = getAmount(tFolios[i], "ExpenseTypeID = " + pExpenseID);
                                tExpenseTotal += Convert.ToDecimal(mDataRow[mCol]);
                                mCol++;
                            }
                            mDataRow[mCol] = tExpenseTotal;
                            mCol++;
                        }
                        mDataSet.Tables["DataTable"].NewRow();
                        // Rows.Add with an object array creates a new row from the values, so
                        // mDataRow can be overwritten for the next reservation.
                        mDataSet.Tables["DataTable"].Rows.Add(mDataRow);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is rethrown with its own message and kept as the inner
                    // exception, and the remaining folios are not processed.
                    throw new Exception(ex.Message, ex);
                }
            }
            // Holds one running total per table column, indexed from 0 while sheet columns count
            // from 1.
            decimal[] tTotalArray = new decimal[mDataSet.Tables["DataTable"].Columns.Count];
            for (int ctr = 0; ctr < mDataSet.Tables["DataTable"].Rows.Count; ctr++)
            {
                for (int ctr2 = 1; ctr2 <= mDataSet.Tables["DataTable"].Columns.Count; ctr2++)
                {
                    mExcelView.setCellValue(mRow, ctr2, mDataSet.Tables["DataTable"].Rows[ctr].ItemArray[ctr2 - 1]);
                    // Only sheet columns 13 onward are summed: Adults, the three child counts,
                    // Nights, Acc and every group column. The text and date columns 1 to 12 get no
                    // total.
                    if (ctr2 > 12 && mDataSet.Tables["DataTable"].Rows[ctr].ItemArray[ctr2 - 1] != null)
                        tTotalArray[ctr2 - 1] = tTotalArray[ctr2 - 1] + Convert.ToDecimal(mDataSet.Tables["DataTable"].Rows[ctr].ItemArray[ctr2 - 1]);
                }
                mExcelView.setRowFontSize(mRow, 8);
                mRow++;
            }
            for (int ctr = 1; ctr <= mDataSet.Tables["DataTable"].Columns.Count; ctr++)
            {
                // The totals row sits directly under the last data row and leaves columns 1 to 12
                // empty.
                if (ctr > 12)
                {
                    mExcelView.setCellValue(mRow, ctr, tTotalArray[ctr - 1]);
                    // Currency format is applied from column 18 (Acc) onward, so the head-count
                    // and nights totals in columns 13 to 17 stay plain numbers.
                    if (ctr > 17)
                        mExcelView.setColFormat(ctr, mExcelView.getCurrencyFormat());
                }
            }
            mExcelView.setRowFontSize(mRow, 8);
            mExcelView.setRowFontBold(mRow);
        }

        /// <summary>
        /// Writes one row per cached product that has a positive quantity in the period, with
        /// quantity, charges, levies and payments, then a bold totals row. pWhereStr is placed in
        /// front of the product filter.
        /// </summary>
        private void printProducts(string pWhereStr)
        {
            string tStr = "";
            int tQty = 0, tCtr = 0;
            decimal tChargesTotal = 0, tLeviesTotal = 0, tPaymentTotal = 0, tTotalCharges = 0, tTotalLevies = 0, tTotalPayments = 0;

            // When the product-type cache is null, nothing is written and mRow is left unchanged.
            if (SdlCache.ProductTypes == null)
                return;
            mCol = 1;
            foreach (SdhProduct tProduct in SdlCache.Products)
            {
                // With the empty pWhereStr that ProdPayExpTypeIncome passes, the filter begins
                // with " AND", for example " AND SdTransactions.ProductID = 5".
                tStr = pWhereStr + " AND SdTransactions.ProductID = " + tProduct.ProductID;
                getTaxAmount(mStartDate, mEndDate, tStr, out tQty, out tChargesTotal, out tLeviesTotal, out tPaymentTotal);
                // Products with no quantity in the period get no row and add nothing to the
                // totals.
                if (tQty <= 0)
                    continue;
                // Accommodation products show "name - description" so that entries sharing a name
                // can be told apart. All other products show the name only.
                if (SdlCache.IsAccommodation(tProduct.ProductID))
                    mExcelView.setCellValue(mRow, mCol++, tProduct.Name + " - " + tProduct.Description);
                else
                    mExcelView.setCellValue(mRow, mCol++, tProduct.Name);
                // The quantity is aligned left to sit under the label layout, not with the
                // right-aligned amounts.
                mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, tQty);
                mExcelView.setCellValue(mRow, mCol++, tChargesTotal);
                mExcelView.setCellValue(mRow, mCol++, tLeviesTotal);
                mExcelView.setCellValue(mRow, mCol++, tPaymentTotal);
                tTotalCharges += tChargesTotal;
                tTotalLevies += tLeviesTotal;
                tTotalPayments += tPaymentTotal;
                // tCtr sums the quantities, not the number of product rows written.
                tCtr += tQty;
                mCol = 1;
                mRow++;
            }
            // The totals row is written even when no product qualified, in which case it shows
            // zeros.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Total of Products");
            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, tCtr);
            mExcelView.setCellValue(mRow, mCol++, tTotalCharges);
            mExcelView.setCellValue(mRow, mCol++, tTotalLevies);
            mExcelView.setCellValue(mRow, mCol++, tTotalPayments);
            // Moves past the totals row and leaves one blank row before the next section.
            mRow++;
            mRow++;
        }
    }
}
