/*
 * Finds charge transactions whose product has no active reservation covering their effective date,
 * lets the user export them to a spreadsheet, and then cancels them. The constructor counts the
 * matching rows and enables the report button only when there are any. ReportButton_Click builds
 * the sheet through printEstHeaderInfo, printReport, printTrans, printTransDetailsHeader and
 * printDetailedInfo. These steps share mRow and mCol as a write cursor and accumulate mTotalTax
 * and mTotalProducts. The fix button is enabled only after a report has been shown.
 * FixTransButton_Click then cancels every matching transaction and closes the form.
 */
using System;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using DorraVan;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    using ClosedXML = DorraVan.ClosedXML;
    public class SuhCheckCharges : FormTemplate
    {
        private Button Close_Button;
        private Label DescriptionLabel;
        private Button ReportButton;
        private Button FixTransButton;

        /// <summary>
        /// Holds the reservation for the report row being written; printDetailedInfo replaces it
        /// for each row with a positive reservation ID, and the guest column reads its ContactID.
        /// </summary>
        private SdhReservation mReservation = SdlDB.DBServer.LoadReservation();

        /// <summary>
        /// Spreadsheet being filled; a fresh one is created on each report click.
        /// </summary>
        private ClosedXML mExcelView;
        /// <summary>
        /// Write cursor shared by the print methods: each method leaves mRow on the next free row
        /// and resets mCol to 1 when a row is finished.
        /// </summary>
        private int mRow;
        private int mCol;
        /// <summary>
        /// Running sum of the Amount column, printed in the totals row.
        /// </summary>
        private decimal mTotalProducts;
        /// <summary>
        /// Running sum of the Tax column, printed in the totals row.
        /// </summary>
        private decimal mTotalTax;

        private System.ComponentModel.Container components = null;
        public SuhCheckCharges()
        {
            InitializeComponent();

            // A row matches when it is not cancelled, has a product and a reservation ID, and its
            // product's type has ProductTypeType 0. It must also have no active reservation of
            // that product with DateArrival <= DateEffective < DateDepart. Example: a charge
            // effective on the 5th against a stay arriving the 3rd and departing the 5th still
            // matches, because 5 > 5 is false. The same filter is repeated in FixTransButton_Click
            // and printTrans, so the count, report and fix cover the same rows.
            string strSQL = "WHERE (Cancel_TransactionID IS NULL) AND (ProductID IS NOT NULL) AND "
               + "(ProductID NOT IN (SELECT ProductID FROM " + "SdReservations" + " WHERE (IsActive = "
               + SdlDB.SQLBoolean(true) + ") AND " + "(SdTransactions" + ".ProductID = ProductID) AND "
               + "(DateArrival <= " + "SdTransactions" + ".DateEffective) AND (DateDepart > " + "SdTransactions" + ".DateEffective))) AND "
               + "(ReservationID IS NOT NULL) AND (ProductID IN (SELECT " + "SdlProducts" + ".ProductID FROM "
               + "SdlProducts" + " INNER JOIN " + "SdlProductTypes" + " ON " + "SdlProducts" + ".ProductTypeID = "
               + "SdlProductTypes" + ".ProductTypeID WHERE (" + "SdlProductTypes" + ".ProductTypeType = "
               + 0.ToString() + ")))";

            int iCount = SdlDB.DBServer.CountRows("SdTransactions", strSQL);

            // With no matches the report button keeps its designer state, so the export and fix
            // steps are not offered from here.
            if (iCount > 0)
            {
                DescriptionLabel.Text = "There are " + iCount.ToString() + " transactions without reservations.\n\n" +
                    "Please click the Generate Report button to print out the erroneous transactions, then " +
                    "click the Fix Transactions button.";
                ReportButton.Enabled = true;
            }
            else
                DescriptionLabel.Text = "There are 0 transactions without reservations.";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhCheckCharges));
            this.DescriptionLabel = new System.Windows.Forms.Label();
            this.Close_Button = new System.Windows.Forms.Button();
            this.ReportButton = new System.Windows.Forms.Button();
            this.FixTransButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // DescriptionLabel
            // 
            resources.ApplyResources(this.DescriptionLabel, "DescriptionLabel");
            this.DescriptionLabel.Name = "DescriptionLabel";
            // 
            // Close_Button
            // 
            resources.ApplyResources(this.Close_Button, "Close_Button");
            this.Close_Button.Name = "Close_Button";
            this.Close_Button.Click += new System.EventHandler(this.Close_Button_Click);
            // 
            // ReportButton
            // 
            resources.ApplyResources(this.ReportButton, "ReportButton");
            this.ReportButton.Name = "ReportButton";
            this.ReportButton.Click += new System.EventHandler(this.ReportButton_Click);
            // 
            // FixTransButton
            // 
            resources.ApplyResources(this.FixTransButton, "FixTransButton");
            this.FixTransButton.Name = "FixTransButton";
            this.FixTransButton.Click += new System.EventHandler(this.FixTransButton_Click);
            // 
            // SuhCheckCharges
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.FixTransButton);
            this.Controls.Add(this.ReportButton);
            this.Controls.Add(this.Close_Button);
            this.Controls.Add(this.DescriptionLabel);
            this.Name = "SuhCheckCharges";
            this.ResumeLayout(false);

        }

        private void Close_Button_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ReportButton_Click(object sender, EventArgs e)
        {
            // When the database is not active, nothing is exported and the fix button stays as it
            // was.
            if(!SdlDB.Active)
                return;

            Cursor oldCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            mExcelView = new ClosedXML("Transactions without reservations");
            // The header writes the venue name on the current row and advances; the title then
            // goes on the following row, with mCol still 1.
            printEstHeaderInfo();
            mExcelView.setCellValue(mRow++, mCol, "Transactions without reservations");

            mCol = 1;
            printReport();
            mExcelView.showExcel();

            this.Cursor = oldCursor;

            // Enabling the fix step here means cancellation is offered only after the erroneous
            // rows have been exported.
            FixTransButton.Enabled = true;
        }

        private void FixTransButton_Click(object sender, EventArgs e)
        {
            if(!SdlDB.Active)
                return;

            string strSQL;

            // A transaction object that LoadTransaction1 refills by ref for each ID, so one
            // instance is reused across the loop.
            SdhTransaction tran = SdlDB.DBServer.LoadTransaction(Enums.TransactionTypes.Normal);

            try
            {
                // Selects only the IDs, using the same filter as the count and the report.
                strSQL = "SELECT TransactionID FROM SdTransactions WHERE (Cancel_TransactionID IS NULL) AND (ProductID IS NOT NULL) AND "
                    + "(ProductID NOT IN (SELECT ProductID FROM " + "SdReservations" + " WHERE (IsActive = "
                    + SdlDB.SQLBoolean(true) + ") AND " + "(SdTransactions" + ".ProductID = ProductID) AND "
                    + "(DateArrival <= " + "SdTransactions" + ".DateEffective) AND (DateDepart > " + "SdTransactions" + ".DateEffective))) AND "
                    + "(ReservationID IS NOT NULL) AND (ProductID IN (SELECT " + "SdlProducts" + ".ProductID FROM " + "SdlProducts" + " INNER JOIN " + "SdlProductTypes"
                    + " ON " + "SdlProducts" + ".ProductTypeID = " + "SdlProductTypes" + ".ProductTypeID WHERE (" + "SdlProductTypes" + ".ProductTypeType = "
                    + 0.ToString() + ")))";

                strSQL += " ORDER BY ReservationID";

                System.Data.DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(strSQL));
                foreach(System.Data.DataRow dr in dt.Rows)
                {
                    // Rows whose transaction cannot be loaded are skipped rather than treated as
                    // errors.
                    if(SdlDB.DBServer.LoadTransaction1(ref tran, SdlDB.SQLGetId(dr[0])))
                        SdlDB.DBServer.CancelTransaction(tran, "Invalid Transaction", SdlCache.ActiveUserID);
                }
            }
            catch(Exception ex)
            {
                // On any failure the exception propagates, wrapped, so the success message and
                // Close are not reached.
                throw new Exception("Could not fix active transactions", ex);
            }

            MessageBox.Show(this, SdlResources.getValue("strSuccessFixTrans"), SdlResources.getValue("strHFixTrans"),
                MessageBoxButtons.OK, MessageBoxIcon.Information);

            this.Close();
        }

        private void printEstHeaderInfo()
        {
            // Starts at column 1 on the current mRow, whatever state an earlier report left.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);

            mRow++;
        }

        private void printReport()
        {
            // Resets the totals so a second report click does not add to the first run's sums.
            mTotalProducts = mTotalTax = 0;
            printTrans();
        }

        private void printTransDetailsHeader()
        {
            mExcelView.setPageOrientation(true);

            mExcelView.setRowFontBold(mRow);

            // "@" is the spreadsheet text format, which keeps the folio number from being
            // reformatted as a number.
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 9);
            // Columns are laid out left to right as Folio, Effective, Capture, Arrival, Departure,
            // Name, Description, Tax, Amount, Account, Guest and User, that is columns 1 to 12.
            // printDetailedInfo writes values in this exact order, and the totals row relies on
            // Tax being column 8 and Amount column 9.
            mExcelView.setCellValue(mRow, mCol++, "Folio");

            mExcelView.setColFormat(mCol, "dd MMMM yy");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 14);
            mExcelView.setCellValue(mRow, mCol++, "Effective");

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 14);
            mExcelView.setCellValue(mRow, mCol++, "Capture");

            mExcelView.setColFormat(mCol, "dd MMMM yy");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 14);
            mExcelView.setCellValue(mRow, mCol++, "Arrival");

            mExcelView.setColFormat(mCol, "dd MMMM yy");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 14);
            mExcelView.setCellValue(mRow, mCol++, "Departure");

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, "Name");

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setCellValue(mRow, mCol++, "Description");

            mExcelView.setColFormat(mCol, "0.00");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, "Tax");

            mExcelView.setColFormat(mCol, "0.00");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, "Amount");

            mExcelView.setColFormat(mCol, "0.00");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setCellValue(mRow, mCol++, "Account");

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setCellValue(mRow, mCol++, "Guest");

            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setCellValue(mRow, mCol++, "User");

            // Leaves the cursor at column 1 of the first data row.
            mRow++;
            mCol = 1;
        }

        private void printTrans()
        {
            printTransDetailsHeader();

            mCol = 1;

            try
            {
                // Selects ReservationID, DateEffective, DateCreated, ProductID, Comments,
                // AccountID, IsCashSale, Tax1, Amount and UserID. printDetailedInfo reads these by
                // position as row[0] to row[9], so their order must not change. The rows are
                // sorted by ReservationID.
                string strSQL = "SELECT  ReservationID, DateEffective, DateCreated, ProductID, " +
                    "Comments, AccountID, IsCashSale, (Tax1),  Amount, UserID FROM SdTransactions WHERE (Cancel_TransactionID IS NULL) AND (ProductID IS NOT NULL) AND ";

                strSQL += "(ProductID NOT IN (SELECT ProductID FROM " + "SdReservations" + " WHERE (IsActive = "
                    + SdlDB.SQLBoolean(true) + ") AND " + "(SdTransactions" + ".ProductID = ProductID) AND "
                    + "(DateArrival <= " + "SdTransactions" + ".DateEffective) AND (DateDepart > " + "SdTransactions" + ".DateEffective))) AND "
                    + "(ReservationID IS NOT NULL) AND (ProductID IN (SELECT " + "SdlProducts" + ".ProductID FROM " + "SdlProducts" + " INNER JOIN " + "SdlProductTypes"
                    + " ON " + "SdlProducts" + ".ProductTypeID = " + "SdlProductTypes" + ".ProductTypeID WHERE (" + "SdlProductTypes" + ".ProductTypeType = "
                    + 0.ToString() + "))) ORDER BY ReservationID";

                System.Data.DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(strSQL));
                printDetailedInfo(dt);
            }
            catch(Exception ex)
            {
                // Rethrows with the same message, keeping the original as the inner exception.
                throw new Exception(ex.Message, ex);
            }
        }

        private void printDetailedInfo(System.Data.DataTable dt)
        {
            foreach(System.Data.DataRow row in dt.Rows)
            {

                // A folio is written only for a positive reservation ID. Otherwise the cell is
                // left blank, but mCol still advances so the later columns stay aligned with the
                // header.
                if(SdlDB.SQLGetId(row[0]) > 0)
                {
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetId(row[0]));
                    mCol++;
                }
                else
                    mCol++;

                // The effective date goes in as a short date string, while the capture date below
                // is written as a DateTime value.
                mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(row[1]).ToShortDateString());
                mCol++;

                mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDateTime(row[2]));
                mCol++;

                // Without a positive reservation ID there is no reservation to load, so the
                // Arrival and Departure columns are skipped as a pair.
                if(SdlDB.SQLGetId(row[0]) <= 0)
                {
                    mCol++;
                    mCol++;
                }
                else
                {
                    // This is one database load per report row. The reservation loaded here also
                    // supplies the guest contact further down.
                    mReservation = SdlDB.DBServer.LoadReservation1(SdlDB.SQLGetId(row[0]));
                    mExcelView.setCellValue(mRow, mCol, mReservation.DateArrival.Date.ToShortDateString());
                    mCol++;

                    mExcelView.setCellValue(mRow, mCol, mReservation.DateDeparture.Date.ToShortDateString());
                    mCol++;
                }

                // The product name comes from SdlCache by product ID rather than from the query.
                mExcelView.setCellValue(mRow, mCol, SdlCache.GetProductName(SdlDB.SQLGetId(row[3])));
                mCol++;

                mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(row[4]).Trim());
                mCol++;
                // Each tax and amount value is added to the running totals as it is written. For
                // example, two rows with tax 1.50 and 2.25 give a Tax total of 3.75.
                mTotalTax += SdlDB.SQLGetDecimal(row[7]);
                mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDecimal(row[7]));
                mCol++;

                mTotalProducts += SdlDB.SQLGetDecimal(row[8]);
                mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetDecimal(row[8]));
                mCol++;

                // The account name is looked up only for a positive AccountID; otherwise the
                // Account cell is blank.
                if(SdlDB.SQLGetId(row[5]) > 0)
                {
                    mExcelView.setCellValue(mRow, mCol, SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(row[5])));
                    mCol++;
                }
                else
                    mCol++;

                // Cash sales are labelled "Casual Sales" in the Guest column. Other rows with a
                // non-negative reservation ID show the title and surname of mReservation's
                // contact.
                if(Convert.ToBoolean(row[6]))
                {
                    mExcelView.setCellValue(mRow, mCol, "Casual Sales");
                    mCol++;
                }
                else if(SdlDB.SQLGetId(row[0]) >= 0)
                {
                    mExcelView.setCellValue(mRow, mCol, SdlDB.DBServer.GetContactTitleSurname(mReservation.ContactID));
                    mCol++;
                }
                else
                    mCol++;

                // The User column shows the display name of the UserID that recorded the
                // transaction.
                mExcelView.setCellValue(mRow, mCol, SdlCache.DisplayName(SdlDB.SQLGetId(row[9])));
                mCol++;

                mRow++;
                mCol = 1;
            }

            // The totals row goes on the row after the last transaction. It is written at fixed
            // columns 8 and 9, which match Tax and Amount in the header, as strings formatted with
            // two decimals.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, 1, "Totals");
            mExcelView.setCellValue(mRow, 8, mTotalTax.ToString("0.00"));
            mExcelView.setCellValue(mRow, 9, mTotalProducts.ToString("0.00"));

        }
    }
}
