/*
 * Builds a price-change spreadsheet for one goods-received (GRV) order and shows it. The
 * constructor asks whether to compare only against GRVs from the same supplier. It then fills
 * mReportRows through getReportData and writes those rows through generateReport, which must run
 * second because it only reads that list. Both methods share the mRow and mCol cursor fields.
 * Cancelling the dialog returns before any of this, so no report is created.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;

namespace ZenviDex {
    using ClosedXML = DorraVan.ClosedXML;

    public class GRVPriceComparison {

        /// <summary>
        /// One report line: a product on this GRV and the single earlier GRV line chosen for it,
        /// whose price, date, order number and supplier fill the Previous fields.
        /// </summary>
        private struct ProductDetails {

            public Int32    ProductID;
            public Decimal  UnitPriceVatExcl;
            public Decimal  PreviousUnitPriceVatExcl;
            public DateTime PreviousGrvDateTime;
            public String   PreviousGrvOrderNumber;
            public Int32    PreviousGrvSupplierID;
        }

        private DateTime                mGrvDate            = DateTime.MinValue;
        private String                  mOrderNumber        = String.Empty;
        private String                  mSupplierName       = String.Empty;
        private ClosedXML               mExcelView;
        /// <summary>
        /// 1-based row and column cursor into the sheet, advanced by each write in generateReport.
        /// </summary>
        private Int32                   mRow;
        private Int32                   mCol;
        private List<ProductDetails>    mReportRows;
        /// <summary>
        /// True when the user answered "Yes", which limits past GRV lines to this GRV's supplier.
        /// </summary>
        private Boolean                 mForSupplier;

        
        public GRVPriceComparison(String pGRVOrderNumber, DateTime pDateTimeRecieved, String pSupplierName) {

            LordaliaMessageBox mb = new LordaliaMessageBox("Would you like to Compare the GRV by the Supplier?", "Semper", "Yes", "No", "Cancel");
            mb.ShowDialog();

            // On Cancel or an empty result the object stays unfinished: mReportRows stays null and
            // no sheet is built.
            if (mb.Result == "Cancel" || mb.Result == String.Empty) { return; }

            mForSupplier = (mb.Result == "Yes");

            mReportRows = new List<ProductDetails>();

            this.mOrderNumber   = pGRVOrderNumber;
            this.mSupplierName  = pSupplierName;
            this.mGrvDate       = pDateTimeRecieved;

            this.mExcelView     = new ClosedXML("Price Comparison");

            getReportData();
            generateReport();

            this.mExcelView.showExcel();
        }

        private void getReportData() {

            // Every row of the first query carries the same subquery value, so reading it from row
            // 0 is enough.
            Int32 supplierID = 0;

            DataTable GrvProducts       = new DataTable();
            DataTable previousProductGRV= new DataTable();

            String queryString = String.Empty;

            // Lines whose received units were all returned are left out, both here and in the
            // past-GRV query.
            queryString = "SELECT ProductID ,UnitPrice ,(SELECT SupplierID FROM SdlGoodsReceivedHeader WHERE OrderNumber="
                            + SdlDB.SQLString(mOrderNumber, false) + ") FROM SdlGoodsReceivedDetail WHERE OrderNumber=" 
                            + SdlDB.SQLString(mOrderNumber, false) + " AND NumUnitsReturned < NumUnitsReceived";

            GrvProducts = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(queryString));

            if (GrvProducts.Rows.Count > 0) {
                supplierID = Convert.ToInt32(GrvProducts.Rows[0].ItemArray[2]);
            } else {
                // With no lines on this GRV, the loop at 92 is skipped, so the -1 only ever
                // reaches the SQL filter.
                supplierID = -1;
            }

            // Past lines are those received at or before this GRV's time, excluding this order and
            // any order starting with 'SEMPER VARIANCE'.
            queryString = "SELECT detail.ProductID ,detail.UnitPrice ,header.DateTimeReceived ,header.OrderNumber ,header.SupplierID "
                            + "FROM SdlGoodsReceivedDetail AS detail INNER JOIN SdlGoodsReceivedHeader AS header ON header.OrderNumber = detail.OrderNumber "
                            + "WHERE header.DateTimeReceived <= (SELECT DateTimeReceived FROM SdlGoodsReceivedHeader WHERE OrderNumber="
                            + SdlDB.SQLString(mOrderNumber, false) + ") AND header.OrderNumber NOT LIKE 'SEMPER VARIANCE%' AND header.OrderNumber !=" + SdlDB.SQLString(mOrderNumber, false);

            if (mForSupplier) {
                queryString += " AND header.SupplierID=" + supplierID.ToString();
            }

            // Newest first, then highest price first, so the first matching row per product is the
            // latest, and the dearest among rows with the same time.
            queryString += " AND detail.NumUnitsReturned < detail.NumUnitsReceived ORDER BY header.DateTimeReceived DESC, detail.UnitPrice DESC, detail.ProductID";

            previousProductGRV = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(queryString));

            if (previousProductGRV.Rows.Count > 0 && GrvProducts.Rows.Count > 0) {

                Int32 pid = 0;

                foreach (DataRow row in GrvProducts.Rows) {

                    // Rows whose product ID does not come back as a positive value are ignored.
                    pid = SdlDB.SQLGetId(row.ItemArray[0]);

                    if (pid > 0) {

                        // Nested scan over all past lines for each product; cost grows with the
                        // product of the two row counts.
                        foreach (DataRow previousProduct in previousProductGRV.Rows) {

                            if (SdlDB.SQLGetId(previousProduct.ItemArray[0]) == pid) {

                                // Only a differing, positive previous price is recorded; a match
                                // with the same price ends the scan for that product, while a
                                // zero price is skipped and the scan moves on to older rows.
                                if (SdlDB.SQLGetDecimal(row.ItemArray[1]) != SdlDB.SQLGetDecimal(previousProduct.ItemArray[1]) && (SdlDB.SQLGetDecimal(previousProduct.ItemArray[1]) > 0.0M)) {

                                    // Example: current 10.00, past rows newest first 0.00, 12.00
                                    // gives one entry with previous 12.00; past rows 10.00, 8.00
                                    // give nothing.
                                    mReportRows.Add(new ProductDetails {
                                        ProductID                   = pid
                                        , UnitPriceVatExcl          = SdlDB.SQLGetDecimal(row.ItemArray[1])
                                        , PreviousUnitPriceVatExcl  = SdlDB.SQLGetDecimal(previousProduct.ItemArray[1])
                                        , PreviousGrvDateTime       = SdlDB.SQLGetDateTime(previousProduct.ItemArray[2])
                                        , PreviousGrvOrderNumber    = SdlDB.SQLGetString(previousProduct.ItemArray[3])
                                        , PreviousGrvSupplierID     = SdlDB.SQLGetId(previousProduct.ItemArray[4])
                                    });

                                    // Leaving here keeps at most one entry per product.
                                    break;
                                }
                                else if (SdlDB.SQLGetDecimal(row.ItemArray[1]) == SdlDB.SQLGetDecimal(previousProduct.ItemArray[1])) {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void generateReport() {

            // Header rows 1–4 are written below, then a blank row, so mRow is 6 afterwards.
            mRow = mCol = 1;

            Int32 i = 0;

            this.mExcelView.setCellValue(mRow++, mCol, SdlCache.ActiveVenueName);
            this.mExcelView.setCellValue(mRow++, mCol, "Price fluctuation report for " + mSupplierName );
            this.mExcelView.setCellValue(mRow++, mCol, "Ref: '" + mOrderNumber + "',  GRV Received: '" + mGrvDate.ToString("dd/MM/yyyy  HH:mm:ss") + "'");
            this.mExcelView.setCellValue(mRow++, mCol, "Report generated on the " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            mRow++;

            // Styles rows 1 to 5, the four heading rows plus the blank one.
            for (i = 1; i < mRow; i++) {
                this.mExcelView.setRowFontBold(i);
                this.mExcelView.setRowFontSize(i, 10);
            }

            this.mExcelView.setCellValue(mRow, mCol, "This Report Compares all the products on the selected GRV to the latest matching product on any past GRV. Taking the higher priced product, if there are more than one, on a past GRV.");
            mRow++;
            // The note sits on row 6 and the column headings on row 8.
            mRow++;

            this.mExcelView.setRowWrapText(mRow);
            this.mExcelView.setRowFontBold(mRow);
            this.mExcelView.setRowFontSize(mRow, 10);

            this.mExcelView.setCellValue(mRow, mCol++, "Product code");
            this.mExcelView.setCellValue(mRow, mCol++, "Description");
            this.mExcelView.setCellValue(mRow, mCol++, "Price (Vat excl.)");
            this.mExcelView.setCellValue(mRow, mCol++, "Previous Price (Vat excl.)");
            this.mExcelView.setCellValue(mRow, mCol++, "Difference");
            this.mExcelView.setCellValue(mRow, mCol++, "Difference %");
            this.mExcelView.setCellValue(mRow, mCol++, "Previous GRV Date");
            this.mExcelView.setCellValue(mRow, mCol++, "Previous GRV Ref");
            this.mExcelView.setCellValue(mRow, mCol++, "Previous GRV Supplier");
            mRow++;

            // After nine headings mCol is 10, so columns 1 through 9 get width 15.
            for (i = 1; i < mCol; i++) {
                this.mExcelView.setColWidth(i, 15);
            }

            // Written in the first data row. The first product's name overwrites this cell, so the
            // text only remains when mReportRows is empty.
            this.mExcelView.setCellValue(mRow, 1, "No Matching Products!");


            foreach (ProductDetails product in mReportRows) {

                // Each product row restarts at column 1. Each format call targets the column that
                // the next value call fills before advancing mCol.
                mCol = 1;

                this.mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductName(product.ProductID));
                this.mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductDescription(product.ProductID));

                this.mExcelView.setCellFormat(mRow, mCol, this.mExcelView.getCurrencyFormat());
                this.mExcelView.setCellValue(mRow, mCol++, product.UnitPriceVatExcl);
                this.mExcelView.setCellFormat(mRow, mCol, this.mExcelView.getCurrencyFormat());
                this.mExcelView.setCellValue(mRow, mCol++, product.PreviousUnitPriceVatExcl);
                // Currency format for the difference column, whose value is current minus
                // previous, so a rise is positive.
                this.mExcelView.setCellFormat(mRow, mCol, this.mExcelView.getCurrencyFormat());

                this.mExcelView.setCellValue(mRow, mCol++, (product.UnitPriceVatExcl - product.PreviousUnitPriceVatExcl));

                this.mExcelView.setCellFormat(mRow, mCol, "0.00%");

                // The change is taken relative to the current price, not the previous one.
                // Example: current 12, previous 10 gives 2/12 = 0.1667, shown as 16.67%.
                if (product.UnitPriceVatExcl > 0.0M) {

                    this.mExcelView.setCellValue(mRow, mCol++, ( ( product.UnitPriceVatExcl - product.PreviousUnitPriceVatExcl ) / product.UnitPriceVatExcl ) );
                }
                else if (product.UnitPriceVatExcl + product.PreviousUnitPriceVatExcl == 0.0M) {

                    this.mExcelView.setCellValue(mRow, mCol++, 0);
                }
                else {
                    this.mExcelView.setCellValue(mRow, mCol++, 1);
                }

                // The date is written as a preformatted string rather than a date value.
                this.mExcelView.setCellValue(mRow, mCol++, product.PreviousGrvDateTime.ToString("dd/MM/yyyy HH:mm:ss"));
                // The reference cell gets a text format before its value is written.
                this.mExcelView.setCellFormatText(mRow, mCol);
                this.mExcelView.setCellValue(mRow, mCol++, product.PreviousGrvOrderNumber);
                this.mExcelView.setCellValue(mRow, mCol++, SdlCache.GetAccountName(product.PreviousGrvSupplierID));

                mRow++;
            }

            // Applied after all writes so that the alignment covers every filled cell.
            this.mExcelView.setAllContentAlignment(ContentAlignment.MiddleLeft);

        }

    }
}
