/*
 * Builds a spreadsheet report of reservations that arrive within a chosen date range at the active
 * venue. Each reservation gets one row with guest counts, nights, the rate-table forecast and
 * transaction sums by kind, and a totals row follows. Clicking Generate writes a title block and a
 * fixed 25-column header, then runs one SQL query. The tail of that query's filter comes from
 * getSelectedParametersString, built from the ticked product types and the complimentary checkbox.
 * The code reads the result rows by column position, keeps running totals, and shows the
 * spreadsheet only if the whole run finishes without an exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlTypes;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    /// <summary>
    /// Revenue forecast report, a table with column totals.
    /// </summary>
    public class SuhRevenueForecast : FormTemplate
    {
        /// <summary>
        /// Designer component container; Dispose releases it only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The start and end pickers share one ValueChanged handler. Their date parts, without the
        /// time, become the inclusive arrival-date bounds of the query.
        /// </summary>
        private DateTimePicker dateTimePickerStartDate;
        private DateTimePicker dateTimePickerEndDate;
        private Label labelStartDate;
        private Label labelEndDate;
        private Button buttonGenerate;
        private Button buttonClose;
        /// <summary>
        /// Starts checked, so complimentary reservations are included by default; unchecking it
        /// adds a ReservationTypeID exclusion to the product filter.
        /// </summary>
        private CheckBox checkBoxInclCompTypes;
        /// <summary>
        /// getSelectedParametersString reads the product type ids held in this control's
        /// AccProductTypes collection; an empty collection makes the report match no accommodation
        /// product.
        /// </summary>
        private FennolioProductTypeList AccProductTypes;
        private GroupBox groupBox1;
        private Label label1;

        /// <summary>
        /// Create a new instance of SuhRevenueForecast.
        /// </summary>
        public SuhRevenueForecast()
        {
            // Must run first: it creates the pickers and the product type list, and the next two
            // lines would dereference null fields without it.
            InitializeComponent();
            // Setting the start date raises ValueChanged, which can push the end date to tomorrow.
            dateTimePickerStartDate.Value = DateTime.Now.Date;
            // The argument passed to LoadTypes is used as it stands here.
            this.AccProductTypes.LoadTypes(true);
        }

        /// <summary>
        /// Row layout, traced through the increments: venue on row 1, title on 2, generation time
        /// on 3, row 4 blank, explanatory text on rows 5 to 9, row 10 blank, header on row 11 and
        /// data from row 12 on. With no matching reservations, the totals row lands directly under
        /// the header and shows zeros.
        /// </summary>
        private void buttonGenerate_Click(object sender, EventArgs e)
        {
            // One workbook object is created per click and receives every cell and column setting
            // until showExcel at the end.
            DorraVan.ClosedXML lClosedXML = new DorraVan.ClosedXML("Revenue Forecast");
            int lStartRow = 1;
            int lCol = 1;
            lClosedXML.setPageOrientation(true);
            lCol = 1;
            // Row 1 is bold at size 10 and holds only the active venue name in column 1.
            lClosedXML.setRowFontBold(lStartRow);
            lClosedXML.setRowFontSize(lStartRow, 10);
            lClosedXML.setCellValue(lStartRow, lCol, SdlCache.ActiveVenueName);
            ++lStartRow;
            lCol = 1;
            lClosedXML.setRowFontBold(lStartRow);
            // The post-increment moves to the next row after this cell is written.
            lClosedXML.setCellValue(lStartRow++, lCol, "Revenue Forecast Report for " + dateTimePickerStartDate.Value.ToString("dd/MM/yyyy") + " - " + dateTimePickerEndDate.Value.ToString("dd/MM/yyyy"));
            lClosedXML.setRowFontBold(lStartRow);
            lClosedXML.setCellValue(lStartRow++, lCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            ++lStartRow;
            // These five fixed description lines go on consecutive rows in column 1, one row each.
            lClosedXML.setCellValue(lStartRow, lCol, "This report is a forecast of accommodation and conference revenue for the period selected.");
            ++lStartRow;
            lClosedXML.setCellValue(lStartRow, lCol, "It calculates the forecast based on the rate table (or custom rate) associated with each reservation.");
            ++lStartRow;
            lClosedXML.setCellValue(lStartRow, lCol, "The full value of the reservation is included in the forecast if the arrival date of the reservations falls within the period selected (both dates inclusive)");
            ++lStartRow;
            lClosedXML.setCellValue(lStartRow, lCol, "The forecast is based on the rate table and a separate column is included which displays any accommodation transactions that may have been generated.");
            ++lStartRow;
            // Together with the increment below, this leaves one blank row before the header.
            lClosedXML.setCellValue(lStartRow++, lCol, "Separate columns display totals for extras, expenses, levies and payments if they were recorded as transactions.");
            ++lStartRow;
            // The header row is bold; the cell values written below it carry no explicit row
            // formatting.
            lClosedXML.setRowFontBold(lStartRow);
            lCol = 1;
            // Each column follows the same pattern: format, width, alignment, then header text,
            // with lCol++ moving to the next column. The order of these blocks therefore fixes the
            // column numbers that the row loop and the totals row depend on.
            lClosedXML.setColFormat(lCol, "@");
            lClosedXML.setColWidth(lCol, 12d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Folio");
            lClosedXML.setColFormat(lCol, "@");
            lClosedXML.setColWidth(lCol, 12d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Room");
            lClosedXML.setColFormat(lCol, "@");
            lClosedXML.setColWidth(lCol, 12d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Room Type");
            lClosedXML.setColFormat(lCol, "@");
            lClosedXML.setColWidth(lCol, 12d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Booked By");
            lClosedXML.setColFormat(lCol, "@");
            lClosedXML.setColWidth(lCol, 12d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Payment Resp");
            lClosedXML.setColFormat(lCol, "@");
            lClosedXML.setColWidth(lCol, 12d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Guest");
            lClosedXML.setColFormat(lCol, "@");
            lClosedXML.setColWidth(lCol, 12d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Group");
            // Columns 8 to 10 (Created, Arrival, Departure) get a day/month/year format, while the
            // row loop writes these values as already formatted text.
            lClosedXML.setColFormat(lCol, "dd/MM/yyyy");
            lClosedXML.setColWidth(lCol, 12d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Created");
            lClosedXML.setColFormat(lCol, "dd/MM/yyyy");
            lClosedXML.setColWidth(lCol, 12d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Arrival");
            lClosedXML.setColFormat(lCol, "dd/MM/yyyy");
            lClosedXML.setColWidth(lCol, 12d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Departure");
            // Columns 11 to 14 hold whole-number counts: adults, children, bed nights and room
            // nights, each 10 wide.
            lClosedXML.setColFormat(lCol, "0");
            lClosedXML.setColWidth(lCol, 10d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Adult");
            lClosedXML.setColFormat(lCol, "0");
            lClosedXML.setColWidth(lCol, 10d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Child");
            lClosedXML.setColFormat(lCol, "0");
            lClosedXML.setColWidth(lCol, 10d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Bed Nights");
            lClosedXML.setColFormat(lCol, "0");
            lClosedXML.setColWidth(lCol, 10d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Room Nights");
            // Columns 15 to 22 are the eight money columns, 17 wide, right-aligned and formatted
            // with the workbook's currency format string.
            lClosedXML.setColFormat(lCol, lClosedXML.getCurrencyFormat());
            lClosedXML.setColWidth(lCol, 17d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Right);
            lClosedXML.setCellValue(lStartRow, lCol++, "Accom Rate Forecast");
            lClosedXML.setColFormat(lCol, lClosedXML.getCurrencyFormat());
            lClosedXML.setColWidth(lCol, 17d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Right);
            lClosedXML.setCellValue(lStartRow, lCol++, "Actual Accom Charges");
            lClosedXML.setColFormat(lCol, lClosedXML.getCurrencyFormat());
            lClosedXML.setColWidth(lCol, 17d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Right);
            lClosedXML.setCellValue(lStartRow, lCol++, "Other Charges");
            lClosedXML.setColFormat(lCol, lClosedXML.getCurrencyFormat());
            lClosedXML.setColWidth(lCol, 17d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Right);
            lClosedXML.setCellValue(lStartRow, lCol++, "Levies");
            lClosedXML.setColFormat(lCol, lClosedXML.getCurrencyFormat());
            lClosedXML.setColWidth(lCol, 17d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Right);
            lClosedXML.setCellValue(lStartRow, lCol++, "Total");
            lClosedXML.setColFormat(lCol, lClosedXML.getCurrencyFormat());
            lClosedXML.setColWidth(lCol, 17d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Right);
            lClosedXML.setCellValue(lStartRow, lCol++, "Payments");
            lClosedXML.setColFormat(lCol, lClosedXML.getCurrencyFormat());
            lClosedXML.setColWidth(lCol, 17d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Right);
            lClosedXML.setCellValue(lStartRow, lCol++, "Expenses");
            lClosedXML.setColFormat(lCol, lClosedXML.getCurrencyFormat());
            lClosedXML.setColWidth(lCol, 17d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Right);
            lClosedXML.setCellValue(lStartRow, lCol++, "Outstanding");
            // Columns 23 to 25 are text: rate name, user name and reservation status, the last one
            // slightly wider at 15.
            lClosedXML.setColFormat(lCol, "@");
            lClosedXML.setColWidth(lCol, 12d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Rate");
            lClosedXML.setColFormat(lCol, "@");
            lClosedXML.setColWidth(lCol, 12d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Username");
            lClosedXML.setColFormat(lCol, "@");
            lClosedXML.setColWidth(lCol, 15d);
            lClosedXML.setColAlignment(lCol, System.Windows.Forms.HorizontalAlignment.Left);
            lClosedXML.setCellValue(lStartRow, lCol++, "Reservation Status");
            // Data rows start on the row after the header row.
            ++lStartRow;
            // Everything from building the query to writing the totals row sits inside this try,
            // so a failure anywhere skips showExcel.
            try
            {
                // Per-row holders are declared outside the loop and overwritten at the start of
                // every row, so no value carries from one reservation to the next.
                int lProductID = -1;
                String lGuestName = "";
                String lBookerName = "";
                // SqlDateTime.MinValue is only an initial value. Each row overwrites it before it
                // is used.
                DateTime lInvoicaDate = SqlDateTime.MinValue.Value;
                DateTime lArrivalDate = SqlDateTime.MinValue.Value;
                DateTime lDepartureDate = SqlDateTime.MinValue.Value;
                int lAdults = 0;
                int lChildren = 0;
                int lBedNights = 0;
                int lRoomNights = 0;
                int lRateType = 0;
                int lUserID = 0;
                // Running totals start at zero and only grow inside the loop; they feed the totals
                // row after the last reservation.
                int lTotalAccomTally = 0;
                int lTotalConTally = 0;
                int lTotalBedNights = 0;
                int lTotalRoomNights = 0;
                // Decimal totals for the money columns. Like the per-row variables, each one is
                // named differently from the column it feeds.
                decimal lTotalAccomRateTally = 0m;
                decimal lTotalPayments = 0m;
                decimal lTotalOutstandingTally = 0m;
                decimal lTotalExpenseTally = 0m;
                decimal lTotalTally = 0m;
                decimal lTotalExpenses = 0m;
                decimal lTotalAccomRate = 0m;
                decimal lTotal = 0m;
                decimal lCharges = 0m;
                decimal lExpenses = 0m;
                decimal lLevies = 0m;
                decimal lOutstanding = 0m;
                // Filled once the SELECT list and the product filter have been concatenated; the
                // date bounds are passed as parameters, not inlined.
                string lSQL = "";
                // Transactions count toward a reservation through TransferedFrom_ReservationID
                // when it is set, otherwise through ReservationID, so a transferred charge stays
                // with the reservation it came from. Cancelled transactions (Cancel_TransactionID
                // set) are left out. This sum covers products whose type is Accommodation or
                // AccessoryWithStay.
                string lAccomSQL = @" (ISNULL((SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE ((SdTransactions.TransferedFrom_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.TransferedFrom_ReservationID IS NOT NULL AND SdTransactions.TransferedFrom_ReservationID = SdReservations.ReservationID))  AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ProductID IN (SELECT SdlProducts.ProductID FROM SdlProducts (NOLOCK) WHERE SdlProducts.ProductTypeID IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes (NOLOCK) WHERE ProductTypeType = " + ((int)ProductTypeTypes.IsAccommodation).ToString() + " OR ProductTypeType = " + ((int)ProductTypeType.AccessoryWithStay).ToString() + "))),0))";
                // Same attribution rules as the accommodation sum, but only for Extras product
                // types. ISNULL turns a reservation with no such transactions into 0.
                string lCharges2 = @" (ISNULL((SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE ((SdTransactions.TransferedFrom_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.TransferedFrom_ReservationID IS NOT NULL AND SdTransactions.TransferedFrom_ReservationID = SdReservations.ReservationID))  AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ProductID IN (SELECT SdlProducts.ProductID FROM SdlProducts (NOLOCK) WHERE SdlProducts.ProductTypeID IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes (NOLOCK) WHERE ProductTypeType = " + ((int)ProductTypeTypes.NonAccommodation).ToString() + "))),0))";
                // Unlike the charges and expenses sums, this and the payments sum have no ISNULL,
                // so a reservation with no levy or payment transactions returns NULL here.
                string lLevies2 = "(SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE ((SdTransactions.TransferedFrom_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.TransferedFrom_ReservationID IS NOT NULL AND SdTransactions.TransferedFrom_ReservationID = SdReservations.ReservationID))  AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.LevyID IS NOT NULL)";
                string lPayments = "(SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE ((SdTransactions.TransferedFrom_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.TransferedFrom_ReservationID IS NOT NULL AND SdTransactions.TransferedFrom_ReservationID = SdReservations.ReservationID))  AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PaymentTypeID IS NOT NULL)";
                // Expense transactions are those with an ExpenseTypeID. They use the same
                // attribution and cancellation rules, and ISNULL returns 0 when none exist.
                string lExpenses2 = @" (ISNULL((SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE ((SdTransactions.TransferedFrom_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.TransferedFrom_ReservationID IS NOT NULL AND SdTransactions.TransferedFrom_ReservationID = SdReservations.ReservationID))  AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL),0))";
                // The forecast column reads RateTotal stored on the reservation itself,
                // independent of any transactions.
                string lAccomRate = "SdReservations.RateTotal";
                // DATEDIFF(D, ...) counts day boundaries crossed, so nights times all guests.
                // Example: arriving on the 1st and departing on the 4th with 2 adults and 1 child
                // gives 3 * 3 = 9 bed nights.
                string lBedNights2 = "(SELECT SUM((DATEDIFF(D, BNResers.DateArrival, BNResers.DateDepart) * (BNResers.Adults + BNResers.Child1 + BNResers.Child2 + BNResers.Child3))) FROM SdReservations AS BNResers (NOLOCK) WHERE BNResers.ReservationID=SdReservations.ReservationID)";
                // Nights only, without the guest count. The example above gives 3 room nights.
                string lRoomNights2 = "(SELECT SUM(DATEDIFF(D, RNResers.DateArrival, RNResers.DateDepart)) FROM SdReservations AS RNResers (NOLOCK) WHERE RNResers.ReservationID=SdReservations.ReservationID)";
                // Each of these per-reservation subqueries is correlated on ReservationID with the
                // outer row and uses its own table alias so it does not clash with the outer
                // SdReservations.
                string lAdults2 = "(SELECT SUM(adultResers.Adults) FROM SdReservations AS adultResers (NOLOCK) WHERE adultResers.ReservationID=SdReservations.ReservationID)";
                // Children are counted across the three child columns together; the row reports
                // them in one "Child" column.
                string lChildren2 = "(SELECT SUM(childResers.Child1 + childResers.Child2 + childResers.Child3) FROM SdReservations AS childResers (NOLOCK) WHERE childResers.ReservationID=SdReservations.ReservationID)";
                // The SELECT list is read back by position (dr[0] to dr[23]), so adding, removing
                // or reordering any expression here shifts every index used in the row loop below.
                lSQL = @" SELECT " +
                        "SdReservations.ReservationID," +
                        "SdReservations.ProductID," +
                        "SdReservations.Other_AccountID," +
                        "SdReservations.Agent_AccountID," +
                        "(SELECT FirstName + ' ' + LastName FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SdReservations.ContactID)," +
                        "SdReservations.GroupName," +
                        "SdReservations.DateCreated," +
                        "SdReservations.DateArrival," +
                        "SdReservations.DateDepart," +
                        lAdults2 + "," +
                        lChildren2 + "," +
                        lAccomRate + "," +
                        lAccomSQL + "," +
                        lCharges2 + "," +
                        lLevies2 + "," +
                        lPayments + "," +
                        lExpenses2 + "," +
                        lBedNights2 + "," +
                        lRoomNights2 + "," +
                        "SdReservations.RateNameID," +
                        "SdReservations.CustomRateID," +
                        "SdReservations.UserID," +
                        "(SELECT SdlReservationStatuses.Description FROM SdlReservationStatuses (NOLOCK) WHERE SdlReservationStatuses.ReservationStatusID = SdReservations.ReservationStatusID AND SdReservations.ReservationStatusID IS NOT NULL ) ," +
                        "SdReservations.IsTentative " +
                        "FROM SdReservations (NOLOCK) " +
                        "WHERE SdReservations.DateArrival >= @StartDate AND SdReservations.DateArrival <= @EndDate AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.ReservationStatusID<>" + ((int)ReservationStatus.Cancelled).ToString() + " AND SdReservations.NoShow=" + SdlDB.SQLBoolean(false) + " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID.ToString();
                //Parameters
                //Apply Accom selection Product selection parameters to SQL
                lSQL = lSQL + " AND ((SdReservations.ProductID IN (SELECT DISTINCT SdlProducts.ProductID FROM SdlProducts (NOLOCK) WHERE SdlProducts.IsHidden=" + SdlDB.SQLBoolean(false) + " AND SdlProducts.ProductTypeID IN (SELECT DISTINCT SdlProductTypes.ProductTypeID FROM SdlProductTypes (NOLOCK) WHERE (SdlProductTypes.ProductTypeType=" + ((int)ProductTypeTypes.IsAccommodation).ToString() + " OR SdlProductTypes.ProductTypeType=" + ((int)ProductTypeType.AccessoryWithStay).ToString() + ")))" + this.getSelectedParametersString("SdReservations");
                //Apply parameters
                List<DBParam> lParams = new List<DBParam>();
                // Parameter names must match the @StartDate and @EndDate placeholders in the WHERE
                // clause exactly.
                DBParam lStartDate = new DBParam();
                lStartDate.Name = "@StartDate";
                lStartDate.DBType = DbType.DateTime;
                // Both ends are inclusive: the start bound is midnight of the start day and the end
                // bound the last second of the end day, so an arrival that carries a time on the
                // end day is matched.
                lStartDate.Value = dateTimePickerStartDate.Value.Date;
                lParams.Add(lStartDate);
                DBParam lEndDate = new DBParam();
                lEndDate.Name = "@EndDate";
                lEndDate.DBType = DbType.DateTime;
                lEndDate.Value = dateTimePickerEndDate.Value.Date.AddDays(1).AddSeconds(-1);
                lParams.Add(lEndDate);
                // The query runs once and the loop walks every returned row in result order,
                // writing one spreadsheet row per reservation.
                foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQL, lParams)).Rows)
                {
                    // Reset to column 1 so each reservation's cells line up under the header.
                    lCol = 1;
                    // The product id drives both the Room and the Room Type columns through the
                    // product cache.
                    lProductID = SdlDB.SQLGetId(dr[1]);
                    // Other_AccountID and Agent_AccountID are resolved to names here. The first
                    // fills the "Booked By" column and the second fills "Payment Resp".
                    lGuestName = (SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(dr[2])));
                    lBookerName = (SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(dr[3])));
                    // The created, arrival and departure dates are read once per row and written
                    // later as day/month/year text.
                    lInvoicaDate = SdlDB.SQLGetDateTime(dr[6]);
                    lArrivalDate = SdlDB.SQLGetDateTime(dr[7]);
                    lDepartureDate = SdlDB.SQLGetDateTime(dr[8]);
                    // Each line stores the row value and adds it to its running total in one step.
                    // Go by the dr index, not the variable name: lExpenses holds dr[13] (extras),
                    // lLevies holds dr[14] (levies), lOutstanding holds dr[15] (payments) and
                    // lTotal holds dr[16] (expenses).
                    lTotalAccomTally += lAdults = Convert.ToInt32(dr[9]);
                    lTotalConTally += lChildren = Convert.ToInt32(dr[10]);
                    lTotalBedNights += lBedNights = Convert.ToInt32(dr[17]);
                    lTotalRoomNights += lRoomNights = Convert.ToInt32(dr[18]);
                    // lTotalAccomRate holds the per-row RateTotal forecast (dr[11]). lCharges
                    // holds the accommodation transaction sum (dr[12]).
                    lTotalTally += lTotalAccomRate = SdlDB.SQLGetDecimal(dr[11]);
                    lTotalAccomRateTally += lCharges = SdlDB.SQLGetDecimal(dr[12]);
                    lTotalExpenses += lExpenses = SdlDB.SQLGetDecimal(dr[13]);
                    lTotalExpenseTally += lLevies = SdlDB.SQLGetDecimal(dr[14]);
                    lTotalPayments += lOutstanding = SdlDB.SQLGetDecimal(dr[15]);
                    lTotalOutstandingTally += lTotal = SdlDB.SQLGetDecimal(dr[16]);
                    // RateNameID selects the rate name printed in the Rate column.
                    lRateType = SdlDB.SQLGetId(dr[19]);
                    lUserID = SdlDB.SQLGetId(dr[21]);
                    // Column 1 (Folio) shows the ReservationID.
                    lClosedXML.setCellValue(lStartRow, lCol++, SdlDB.SQLGetId(dr[0]));
                    lClosedXML.setCellValue(lStartRow, lCol++, SdlCache.GetProductName(lProductID));
                    // Column 3 (Room Type) is the product's description from the cache.
                    lClosedXML.setCellValue(lStartRow, lCol++, SdlCache.GetProductDescription(lProductID));
                    // An empty account name is shown as "Guest". The booked-by column below does
                    // the same.
                    lClosedXML.setCellValue(lStartRow, lCol++, ((string.IsNullOrEmpty(lGuestName)) ? "Guest" : lGuestName));
                    lClosedXML.setCellValue(lStartRow, lCol++, ((string.IsNullOrEmpty(lBookerName)) ? "Guest" : lBookerName));
                    // Column 6 (Guest) is the contact's first and last name from dr[4], and column
                    // 7 is the group name.
                    lClosedXML.setCellValue(lStartRow, lCol++, SdlDB.SQLGetString(dr[4]));
                    lClosedXML.setCellValue(lStartRow, lCol++, SdlDB.SQLGetString(dr[5]));
                    lClosedXML.setCellValue(lStartRow, lCol++, lInvoicaDate.ToString("dd/MM/yyyy"));
                    lClosedXML.setCellValue(lStartRow, lCol++, lArrivalDate.ToString("dd/MM/yyyy"));
                    lClosedXML.setCellValue(lStartRow, lCol++, lDepartureDate.ToString("dd/MM/yyyy"));
                    // Counts go in columns 11 to 14 as integers. If any count comes back as
                    // DBNull, Convert.ToInt32 throws and the catch below stops the report.
                    lClosedXML.setCellValue(lStartRow, lCol++, lAdults);
                    lClosedXML.setCellValue(lStartRow, lCol++, lChildren);
                    lClosedXML.setCellValue(lStartRow, lCol++, lBedNights);
                    lClosedXML.setCellValue(lStartRow, lCol++, lRoomNights);
                    // Column 15 is the rate-table forecast. Columns 16 to 18 are the
                    // accommodation, extras and levy transaction sums.
                    lClosedXML.setCellValue(lStartRow, lCol++, lTotalAccomRate);
                    lClosedXML.setCellValue(lStartRow, lCol++, lCharges);
                    lClosedXML.setCellValue(lStartRow, lCol++, lExpenses);
                    lClosedXML.setCellValue(lStartRow, lCol++, lLevies);
                    // The "Total" column adds accommodation transactions, extras and levies. The
                    // rate forecast is not part of it.
                    lClosedXML.setCellValue(lStartRow, lCol++, lCharges + lExpenses + lLevies);
                    // Column 20 shows payments (dr[15]) and column 21 shows expenses (dr[16]).
                    // Example for the next two columns: accommodation 1000, extras 200, levies 50,
                    // payments -1000 and expenses 0 give Total 1250 and Outstanding 250.
                    lClosedXML.setCellValue(lStartRow, lCol++, lOutstanding);
                    lClosedXML.setCellValue(lStartRow, lCol++, lTotal);
                    // The "Outstanding" column adds the three charge sums plus payments and
                    // expenses, exactly as stored on the transactions.
                    lClosedXML.setCellValue(lStartRow, lCol++, lCharges + lExpenses + lLevies + lOutstanding + lTotal);
                    // A rate id of 1 is printed as "Custom Rate" instead of being looked up by
                    // name.
                    lClosedXML.setCellValue(lStartRow, lCol++, ((lRateType == 1) ? "Custom Rate" : SdlCache.GetRateName(lRateType)));
                    // The user stored on the reservation is shown by first and last name.
                    lClosedXML.setCellValue(lStartRow, lCol++, SdlCache.GetUserFirstLastName(lUserID));
                    //Tentative note
                    if (SdlDB.SQLGetBoolean(dr[23]))
                        lClosedXML.setCellValue(lStartRow, lCol++, SdlDB.SQLGetString(dr[22]) + " (" + SdlCache.ActiveVenueTentativeText + ")");
                    else
                        lClosedXML.setCellValue(lStartRow, lCol++, SdlDB.SQLGetString(dr[22]));

                    // Moves to the next spreadsheet row. After the last reservation, lStartRow
                    // points at the row that receives the totals.
                    ++lStartRow;
                }
                // The totals row puts its label in column 10 and its values in columns 11 to 22,
                // matching the header order from "Adult" to "Outstanding". Reordering the header
                // columns means updating these fixed numbers.
                lClosedXML.setRowFontBold(lStartRow);
                // Column 10 is set to text format so the label is stored as text in a column
                // formatted for dates.
                lClosedXML.setCellFormat(lStartRow, 10, "@");
                lClosedXML.setCellValue(lStartRow, 10, "Totals :");
                lClosedXML.setCellValue(lStartRow, 11, lTotalAccomTally);
                lClosedXML.setCellValue(lStartRow, 12, lTotalConTally);
                lClosedXML.setCellValue(lStartRow, 13, lTotalBedNights);
                lClosedXML.setCellValue(lStartRow, 14, lTotalRoomNights);
                // Columns 15 to 18 take the sums of RateTotal, accommodation transactions, extras
                // and levies, in that order.
                lClosedXML.setCellValue(lStartRow, 15, lTotalTally);
                lClosedXML.setCellValue(lStartRow, 16, lTotalAccomRateTally);
                lClosedXML.setCellValue(lStartRow, 17, lTotalExpenses);
                lClosedXML.setCellValue(lStartRow, 18, lTotalExpenseTally);
                // Built from the same totals as the per-row "Total" column, so the totals row
                // stays consistent with the rows above it.
                lClosedXML.setCellValue(lStartRow, 19, lTotalAccomRateTally + lTotalExpenses + lTotalExpenseTally);
                // Column 20 takes the payment sum and column 21 the expense sum.
                lClosedXML.setCellValue(lStartRow, 20, lTotalPayments);
                lClosedXML.setCellValue(lStartRow, 21, lTotalOutstandingTally);
                // Repeats the per-row Outstanding formula on the totals, so it equals the sum of
                // the Outstanding column above it.
                lClosedXML.setCellValue(lStartRow, 22, lTotalAccomRateTally + lTotalExpenses + lTotalExpenseTally + lTotalPayments + lTotalOutstandingTally);
            }
            catch (Exception e1)
            {
                // Rethrows with the original exception kept as the inner exception. The
                // spreadsheet is then never shown.
                throw new Exception(e1.Message, e1);
            }
            // Only reached when the query and every row have been written.
            lClosedXML.showExcel();
        }

        /// <summary>
        /// Also runs when the constructor sets the start date, which happens before the form is
        /// shown.
        /// </summary>
        private void dateTimePickerStartDate_ValueChanged(object sender, EventArgs e)
        {
            // This handler is wired to both pickers. It keeps the end date at least one day after
            // the start date, so an end date picked on or before the start is reset to start + 1.
            if (this.dateTimePickerEndDate.Value.Date <= dateTimePickerStartDate.Value.Date)
            {
                // Setting the end date raises ValueChanged again and re-enters this handler. On
                // that second pass the end is after the start, so nothing changes. Example: start
                // on the 10th and end on the 8th gives an end on the 11th.
                dateTimePickerEndDate.Value = dateTimePickerStartDate.Value.AddDays(1);
            }

        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Closes the form; no report state is kept between openings.
            this.Close();
        }

        /// <summary>
        /// Builds the tail of the WHERE clause. The string it returns ends with two ")" that close
        /// the "AND ((" the caller opens just before appending it, so it has to be appended
        /// straight after that text.
        /// </summary>
        private string getSelectedParametersString(string pTableAlias)
        {
            // Set when any selected product counts as a conference; it controls whether the
            // isconference branch is added.
            bool lHasConferences = false;
            string lCustomString = "";
            // pTableAlias must not be null, because Trim on null throws. A blank alias leaves the
            // column names unqualified.
            if (!string.IsNullOrEmpty(pTableAlias.Trim()))
                pTableAlias = pTableAlias + ".";

            //Apply Accom selection Product selection parameters to SQL
            if (AccProductTypes.AccProductTypes.Count > 0)
            {
                // Only active products that are accommodation or conference and whose type is
                // ticked in the list become "ProductID = n OR " terms.
                foreach (SdhProduct lProduct in SdlCache.Products)
                {
                    // Inactive products are skipped, so reservations on them do not pass this
                    // filter.
                    if (lProduct.IsActive)
                    {
                        // These ProductID terms are ANDed with the caller's accommodation-type
                        // subquery, so a product listed here still has to pass that subquery as
                        // well.
                        if (SdlCache.IsAccommodation(lProduct.ProductID) || SdlCache.IsConference(lProduct.ProductID))
                        {
                            // Only products whose type id is in the control's collection become
                            // terms; several products of one ticked type each add their own term.
                            if (AccProductTypes.AccProductTypes.Contains(lProduct.ProductTypeID))
                            {
                                // Each term ends with " OR ", and the trailing one is removed
                                // after the loop.
                                lCustomString += pTableAlias + "ProductID = " + lProduct.ProductID.ToString() + " OR ";
                                // One conference product is enough to add the conference branch.
                                if (SdlCache.IsConference(lProduct.ProductID))
                                    lHasConferences = true;
                            }
                        }
                    }
                }
            }
            // If no type is ticked, or no product qualifies, the filter becomes "ProductID IS
            // NULL".
            if (!string.IsNullOrEmpty(lCustomString.Trim()))
            {
                // Drops the trailing " OR " (4 characters). Example: "R.ProductID = 5 OR
                // R.ProductID = 7 OR " becomes "R.ProductID = 5 OR R.ProductID = 7".
                lCustomString = lCustomString.Substring(0, lCustomString.Length - 4);
                lCustomString = " AND (" + lCustomString + ")";
            }
            else
                lCustomString = " AND " + pTableAlias + "ProductID IS NULL";
            //Apply complimentary Reservation type exclusions
            if (!this.checkBoxInclCompTypes.Checked)
            {
                // The complimentary exclusion sits inside the same parentheses as the product
                // filter, so it does not apply to the conference branch added below.
                lCustomString = lCustomString + " AND " + pTableAlias + "ReservationTypeID <>" + ((int)ReservationType.Complimentary).ToString();
            }
            // Closes the inner group opened by the caller before the conference OR is added.
            lCustomString = lCustomString + ")";
            //Include conferences when conference products are selected
            if (lHasConferences)
                lCustomString = lCustomString + " OR (sdreservations.isconference=" + SdlDB.SQLBoolean(true) + ")";
            // Closes the outer group, so the OR cannot escape the date, venue, status and no-show
            // conditions.
            lCustomString = lCustomString + ")";
            // Example with alias "SdReservations", products 5 and 7, comps excluded and a
            // conference selected: " AND (SdReservations.ProductID = 5 OR SdReservations.ProductID
            // = 7) AND SdReservations.ReservationTypeID <>n) OR
            // (sdreservations.isconference=...))", where n is the complimentary type value.
            return lCustomString;
        }

        /// <summary>
        /// Wired to Load in InitializeComponent. By the time it runs, the constructor has already
        /// set the start date and loaded the product types.
        /// </summary>
        private void SuhRevenueForecast_Load(object sender, EventArgs e)
        {

        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Dispose of all resources that are being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is true on an explicit Dispose call; only then are the managed components
            // released.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base form is disposed in every case, whatever disposing is.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Creates and places every control. Both pickers are wired to the same ValueChanged
        /// handler, and Generate is the AcceptButton, so Enter runs the report. The form is a fixed
        /// 355 by 595 dialog with maximize and minimize disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.dateTimePickerStartDate = new System.Windows.Forms.DateTimePicker();
            this.dateTimePickerEndDate = new System.Windows.Forms.DateTimePicker();
            this.labelStartDate = new System.Windows.Forms.Label();
            this.labelEndDate = new System.Windows.Forms.Label();
            this.buttonGenerate = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.checkBoxInclCompTypes = new System.Windows.Forms.CheckBox();
            this.AccProductTypes = new FennolioProductTypeList();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dateTimePickerStartDate
            // 
            this.dateTimePickerStartDate.CustomFormat = "dd MMMM yyyy";
            this.dateTimePickerStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerStartDate.Location = new System.Drawing.Point(76, 92);
            this.dateTimePickerStartDate.Name = "dateTimePickerStartDate";
            this.dateTimePickerStartDate.Size = new System.Drawing.Size(156, 20);
            this.dateTimePickerStartDate.TabIndex = 0;
            this.dateTimePickerStartDate.ValueChanged += new System.EventHandler(this.dateTimePickerStartDate_ValueChanged);
            // 
            // dateTimePickerEndDate
            // 
            this.dateTimePickerEndDate.CustomFormat = "dd MMMM yyyy";
            this.dateTimePickerEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerEndDate.Location = new System.Drawing.Point(76, 118);
            this.dateTimePickerEndDate.Name = "dateTimePickerEndDate";
            this.dateTimePickerEndDate.Size = new System.Drawing.Size(156, 20);
            this.dateTimePickerEndDate.TabIndex = 1;
            this.dateTimePickerEndDate.ValueChanged += new System.EventHandler(this.dateTimePickerStartDate_ValueChanged);
            // 
            // labelStartDate
            // 
            this.labelStartDate.AutoSize = true;
            this.labelStartDate.Location = new System.Drawing.Point(9, 96);
            this.labelStartDate.Name = "labelStartDate";
            this.labelStartDate.Size = new System.Drawing.Size(61, 13);
            this.labelStartDate.TabIndex = 2;
            this.labelStartDate.Text = "Start Date :";
            // 
            // labelEndDate
            // 
            this.labelEndDate.AutoSize = true;
            this.labelEndDate.Location = new System.Drawing.Point(12, 122);
            this.labelEndDate.Name = "labelEndDate";
            this.labelEndDate.Size = new System.Drawing.Size(58, 13);
            this.labelEndDate.TabIndex = 3;
            this.labelEndDate.Text = "End Date :";
            // 
            // buttonGenerate
            // 
            this.buttonGenerate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonGenerate.Location = new System.Drawing.Point(155, 525);
            this.buttonGenerate.Name = "buttonGenerate";
            this.buttonGenerate.Size = new System.Drawing.Size(80, 25);
            this.buttonGenerate.TabIndex = 4;
            this.buttonGenerate.Text = "Generate";
            this.buttonGenerate.UseVisualStyleBackColor = true;
            this.buttonGenerate.Click += new System.EventHandler(this.buttonGenerate_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Location = new System.Drawing.Point(241, 525);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(80, 25);
            this.buttonClose.TabIndex = 5;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // checkBoxInclCompTypes
            // 
            this.checkBoxInclCompTypes.Checked = true;
            this.checkBoxInclCompTypes.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxInclCompTypes.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxInclCompTypes.Location = new System.Drawing.Point(12, 145);
            this.checkBoxInclCompTypes.Name = "checkBoxInclCompTypes";
            this.checkBoxInclCompTypes.Size = new System.Drawing.Size(174, 25);
            this.checkBoxInclCompTypes.TabIndex = 2;
            this.checkBoxInclCompTypes.Text = "Include Complimentary Types";
            // 
            // AccProductTypes
            // 
            this.AccProductTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.AccProductTypes.Location = new System.Drawing.Point(12, 176);
            this.AccProductTypes.Name = "AccProductTypes";
            this.AccProductTypes.Size = new System.Drawing.Size(313, 348);
            this.AccProductTypes.TabIndex = 3;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(313, 62);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(15, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(279, 39);
            this.label1.TabIndex = 0;
            this.label1.Text = "Revenue Forecast Report";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SuhRevenueForecast
            // 
            this.AcceptButton = this.buttonGenerate;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(349, 567);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.AccProductTypes);
            this.Controls.Add(this.checkBoxInclCompTypes);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonGenerate);
            this.Controls.Add(this.labelEndDate);
            this.Controls.Add(this.labelStartDate);
            this.Controls.Add(this.dateTimePickerEndDate);
            this.Controls.Add(this.dateTimePickerStartDate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(355, 595);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(355, 595);
            this.Name = "SuhRevenueForecast";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report";
            this.Load += new System.EventHandler(this.SuhRevenueForecast_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
