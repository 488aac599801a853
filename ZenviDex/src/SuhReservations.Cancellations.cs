/*
 * Builds the cancelled-reservation and cancelled-transaction reports of a reservations report form
 * by writing rows into the spreadsheet view mExcelView, and handles the form's date, year and
 * rate-option controls. Every writer shares the cursor fields mRow and mCol. Header and title
 * writers finish with mRow moved past what they wrote, so calling them before a data method puts
 * the data rows underneath. The two data methods build SQL text limited to the active venue, add a
 * where-suffix supplied by the caller, and write one spreadsheet row per returned record. Their
 * column order must match the header methods that label those columns.
 */
using System;
using JalvaVel;
using System.Windows.Forms;
using DorraVan;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Data;
using SharedUtils;
using BelraBex;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhReservations : FormTemplate
    {
        #region Data Structures

        /// <summary>
        /// Groups a reservation's product, guest, occupancy and amount values in one record;
        /// because it is a struct, assigning it copies every field, so changing a copy leaves the
        /// original unchanged.
        /// </summary>
        public struct MealPlanData
        {
            public int ProductID { get; set; }

            public int CategoryID { get; set; }

            public decimal Amount { get; set; }

            public int Quantity { get; set; }

            public string RoomNumber { get; set; }

            public string Firstname { get; set; }

            public string Lastname { get; set; }

            public int ReservationID { get; set; }

            public DateTime Effectivedate { get; set; }

            public int Adults { get; set; }

            public int Child1 { get; set; }

            public int Child2 { get; set; }

            public int Child3 { get; set; }

            public string RateName { get; set; }

            public int PosTabID { get; set; }

            public DateTime ArrivalDate { get; set; }

            public DateTime DepartureDate { get; set; }

            /// <summary>
            /// These counts and the amounts below follow the same Adults, Child1, Child2 and Child3
            /// split as the occupancy fields above.
            /// </summary>
            public int TransAdults { get; set; }
            public int TransChild1 { get; set; }
            public int TransChild2 { get; set; }
            public int TransChild3 { get; set; }

            public Decimal TransAdultAmount { get; set; }
            public Decimal TransChild1Amount { get; set; }
            public Decimal TransChild2Amount { get; set; }
            public Decimal TransChild3Amount { get; set; }

            public Decimal PerUnitAmount { get; set; }

        }
        #endregion
        /// <summary>
        /// Values start at 1, so default(RoomType), which is 0, matches none of the named members.
        /// </summary>
        private enum RoomType
        {
            Arrive = 1,
            Depart = 2,
            StayOver = 3,
            InHouse = 4,
        }
        struct availStruct
        {
            public int oldVal;
            public int newVal;
        }
        /// <summary>
        /// One entry per CurrentDate and GroupName, with its Pax and RN counts.
        /// </summary>
        struct groupPaxDetails
        {
            public DateTime CurrentDate;
            public string GroupName;
            public int Pax;
            public int RN;
        }

        #region Methods

        /// <summary>
        /// Selects reservations by the IsActive flag and the active venue, then appends pWhereStr
        /// unchanged after the venue ID, so any extra filter it carries must begin with a connector
        /// such as " AND ". It writes 13 columns per row in the order printCancReserHeader labels
        /// them, starting at the current mRow.
        /// </summary>
        void getCancReservation(DateTime pDate1, DateTime pDate2, bool pIsActive, string pWhereStr)
        {
            // Resets the column cursor because an earlier writer may have left it past column 1.
            mCol = 1;

            try
            {
                string lstrsql;

                // The contact table name comes from SdlCache and is placed into every reference to
                // that table in the query below.
                string lstrContactTable = SdlCache.GetSharedTableName("SdContacts");

                // Rows are read back by position, so this select list must stay in order: 0 ID, 1
                // product, 2 guest as "Lastname Firstname", 3 arrival, 4 departure, 5 adults, 6
                // the three child counts added together, 7 rate, 8 booked-by account, 9 paying
                // account, 10 cancelling user, 11 cancel date, 12 reason.
                lstrsql = "SELECT " +
                    "SdReservations.ReservationID," +
                    "(SELECT (SdlProducts.Description) " +
                    "FROM SdlProducts (NOLOCK) " +
                    "WHERE SdReservations.ProductID = SdlProducts.ProductID " +
                    "AND SdReservations.ProductID IS NOT NULL ) AS Product," +
                    "(SELECT (ISNULL(" + lstrContactTable + ".Lastname,'') + ' ' + ISNULL(" + lstrContactTable + ".Firstname,'')) " +
                    "FROM " + lstrContactTable + " (NOLOCK) " +
                    "WHERE " + lstrContactTable + ".Contactid=SdReservations.ContactID) AS Guest ," +
                    "SdReservations.DateArrival,SdReservations.DateDepart,SdReservations.Adults," +
                    "(SdReservations.Child1 +  SdReservations.Child2 +  SdReservations.Child3 )," +
                    "(SELECT SdlRateNames.Name FROM SdlRateNames (NOLOCK) " +
                    "WHERE SdlRateNames.RateNameID = SdReservations.RateNameID " +
                    "AND SdReservations.RateNameID IS NOT NULL)AS Ratename, " +
                    "(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name " +
                    "FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) " +
                    "WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdReservations.Other_AccountID) AS BookedBy ," +
                    "(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name " +
                    "FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) " +
                    "WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdReservations.Agent_AccountID) AS PayResp ," +
                    "(SELECT (ISNULL(SdUsers.Lastname,'') + ' ' + ISNULL(SdUsers.Firstname,'')) " +
                    "FROM SdUsers (NOLOCK) " +
                    "WHERE SdUsers.UserID=SdReservations.Cancel_UserID) AS UserName," +
                    "SdReservations.CancelDate,SdReservations.CancelReason " +
                    "FROM SdReservations (NOLOCK)  " +
                    "LEFT OUTER JOIN SdlProducts (NOLOCK) ON SdReservations.ProductID = SdlProducts.ProductID " +
                    "WHERE  SdReservations.IsActive= " + SdlDB.SQLBoolean(pIsActive) +
                    " AND SdReservations.VenueID= " + SdlCache.ActiveVenueID +
                    pWhereStr;

                // An empty result writes nothing and leaves mRow where it was.
                foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lstrsql)).Rows)
                {
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[0]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[1]).Trim());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[2]).Trim());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[3]).ToString());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[4]).ToString());
                    // Convert.ToInt16 narrows the counts to a short, so a value above 32767 throws
                    // an OverflowException.
                    mExcelView.setCellValue(mRow, mCol++, Convert.ToInt16(dr[5]));
                    mExcelView.setCellValue(mRow, mCol++, Convert.ToInt16(dr[6]));
                    // When the rate name is empty, the cell shows "Unspecified" so the column is
                    // never blank.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[7]) != "" ? SdlDB.SQLGetString(dr[7]).Trim() : "Unspecified");
                    // When no account is linked, the cell shows "Guest" instead of an empty name;
                    // the paying-account column below works the same way.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[8]) != "" ? SdlDB.SQLGetString(dr[8]).Trim() : "Guest");
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[9]) != "" ? SdlDB.SQLGetString(dr[9]).Trim() : "Guest");
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[10]).Trim());
                    // A cancel date equal to SqlDateTime.MinValue is written as an empty cell, not
                    // as that placeholder date.
                    mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetDateTime(dr[11]) != System.Data.SqlTypes.SqlDateTime.MinValue) ? SdlDB.SQLGetDateTime(dr[11]).ToString() : "");
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[12]).Trim());

                    // Moves to the next row and returns to column 1 so the next record starts at
                    // the left edge.
                    mRow++;
                    mCol = 1;
                }
            }
            catch (Exception e)
            {
                // Rethrows with the same message and keeps the original exception as
                // InnerException, so its stack trace is not lost.
                throw new Exception(e.Message,e);
            }
        }

        /// <summary>
        /// Lists transactions whose Cancel_TransactionID is set, for the active venue, with
        /// pWhereStr appended before the ORDER BY. Sorting by product, levy, payment and expense
        /// name groups rows that have the same code next to each other.
        /// </summary>
        void getResTransDetails(string pWhereStr)
        {
            try
            {
                string lstrsql;

                lstrsql = "SELECT  SdTransactions.ReservationID, SdTransactions.DateEffective, " +
                    "SdTransactions.DateCreated, " +
                    "(SELECT (SdlProducts.Name + ' '" +
                    " + SdlProducts.Description) " +
                    "FROM SdlProducts     (NOLOCK) " +
                    "WHERE SdTransactions.ProductID = SdlProducts.ProductID" +
                    " AND SdTransactions.ProductID IS NOT NULL ) AS Product, " +
                    "(SELECT SdlLevies.Name            FROM SdlLevies       (NOLOCK) " +
                    "WHERE SdlLevies.LevyID = SdTransactions.LevyID" +
                    " AND SdTransactions.LevyID IS NOT NULL ) AS Levy, " +
                    "(SELECT SdlPaymentTypes.Name      FROM SdlPaymentTypes (NOLOCK) " +
                    "WHERE SdlPaymentTypes.PaymentTypeID = SdTransactions.PaymentTypeID " +
                    "AND SdTransactions.PaymentTypeID IS NOT NULL) AS Payment, " +
                    "(SELECT SdlExpenseTypes.Name      FROM SdlExpenseTypes (NOLOCK) " +
                    "WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID " +
                    "AND SdTransactions.ExpenseTypeID IS NOT NULL) AS Expense, " +
                    "SdTransactions.Comments, " +
                    "(SdTransactions.Tax1),  SdTransactions.Amount, " +
                    "(SELECT (ISNULL(SdUsers.Lastname,'') + ' ' + ISNULL(SdUsers.Firstname,''))" +
                    " FROM SdUsers (NOLOCK)" +
                    " WHERE SdUsers.UserID = SdTransactions.UserID " +
                    " ) AS UserName " +
                    "FROM SdTransactions " +
                    "LEFT OUTER JOIN SdlProducts (NOLOCK) ON SdTransactions.ProductID = SdlProducts.ProductID " +
                    "WHERE SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID +
                    pWhereStr +
                    " ORDER BY Product,Levy,Payment,Expense ";

                foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lstrsql)).Rows)
                {
                    // The column cursor is reset at the start of each row here, while
                    // getCancReservation resets it after each row.
                    mCol = 1;
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[0]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[1]).ToString());
                    // The capture date is passed as a DateTime value, while the effective date
                    // above is passed as text.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[2]));

                    // Only non-empty names among product, levy, payment and expense are written,
                    // so the columns after them shift. Example: with exactly one name present the
                    // row fills 3 + 1 + 4 = 8 columns, matching the 8 headings of
                    // printCancTransHeader. With none present, the comment moves left into the
                    // Code column. With two present, every later value moves one column right.
                    if (SdlDB.SQLGetString(dr[3]) != "")
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[3]).Trim());

                    if (SdlDB.SQLGetString(dr[4]) != "")
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[4]).Trim());

                    if (SdlDB.SQLGetString(dr[5]) != "")
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[5]).Trim());

                    if (SdlDB.SQLGetString(dr[6]) != "")
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[6]).Trim());

                    // Columns 7 to 10 of the select list are the comment, Tax1, the amount and the
                    // user name.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[7]).Trim());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[8]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[9]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[10]).Trim());

                    mRow++;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message,e);
            }
        }

        /// <summary>
        /// Writes a bold heading row whose eight labels match the columns getResTransDetails writes
        /// when exactly one code name is present, then moves mRow down one and sets mCol back to 1.
        /// </summary>
        void printCancTransHeader()
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);

            mExcelView.setCellValue(mRow, mCol++, "Folio");
            mExcelView.setCellValue(mRow, mCol++, "Effective");
            mExcelView.setCellValue(mRow, mCol++, "Captured");
            mExcelView.setCellValue(mRow, mCol++, "Code");
            mExcelView.setCellValue(mRow, mCol++, "Comment");
            mExcelView.setCellValue(mRow, mCol++, "Tax");
            mExcelView.setCellValue(mRow, mCol++, "Amount Incl. Tax");
            mExcelView.setCellValue(mRow, mCol++, "User");

            mRow++;
            mCol = 1;
        }

        /// <summary>
        /// Writes a bold heading row of 13 labels in the same order as the cells getCancReservation
        /// writes, then moves mRow down one.
        /// </summary>
        void printCancReserHeader()
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);

            mExcelView.setCellValue(mRow, mCol++, "Folio");
            mExcelView.setCellValue(mRow, mCol++, "Product");
            mExcelView.setCellValue(mRow, mCol++, "Guest");
            mExcelView.setCellValue(mRow, mCol++, "Arrival");
            mExcelView.setCellValue(mRow, mCol++, "Departure");
            mExcelView.setCellValue(mRow, mCol++, "Adults");
            mExcelView.setCellValue(mRow, mCol++, "Children");
            mExcelView.setCellValue(mRow, mCol++, "Rate");
            mExcelView.setCellValue(mRow, mCol++, "Booked By");
            mExcelView.setCellValue(mRow, mCol++, "Payment Resp.");
            mExcelView.setCellValue(mRow, mCol++, "User");
            mExcelView.setCellValue(mRow, mCol++, "Cancel Date");
            mExcelView.setCellValue(mRow, mCol++, "Cancel Reason");

            mRow++;
            mCol = 1;
        }

        /// <summary>
        /// Writes the active venue name in bold 10-point type in column 1 and moves down one row;
        /// mCol stays at 1.
        /// </summary>
        void printEstHeaderInfo()
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
            mRow++;
        }

        /// <summary>
        /// Writes the title and a generation timestamp on two rows. For the CancelledReservation
        /// type it also writes a date-range line, a spacer row and two description lines, so mRow
        /// moves down either 2 or 6 rows in total.
        /// </summary>
        void printReportName(string pReportString)
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 8);
            // The alignment is set on column 1 as a whole, not just on this cell.
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, pReportString);
            mRow++;

            mExcelView.setRowFontSize(mRow, 8);
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            // The timestamp uses local time in day/month/year order, with two spaces before the
            // time.
            mExcelView.setCellValue(mRow, mCol, "Generated on: " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            mRow++;

            if (mRepType == Enums.repType.CancelledReservation)
            {

                mExcelView.setRowFontBold(mRow);
                // The range shown comes from the mStartDate and mEndDate fields, not directly from
                // the date pickers.
                mExcelView.setCellValue(mRow, mCol, "Cancelled Reservations for " + mStartDate.ToString("dd/MM/yyyy") +
                    " to " + mEndDate.ToString("dd/MM/yyyy"));
                mRow++;
                // A single space keeps this spacer row from being fully empty.
                mExcelView.setCellValue(mRow, mCol, " ");
                mRow++;
                mExcelView.setCellValue(mRow, mCol, "All reservations cancelled between the " +
                    "user specified dates including the transactions of those cancelled reservations.");
                mRow++;
                mExcelView.setCellValue(mRow, mCol, "User has the option to select whether " +
                    "cancelled reservations must be displayed on the report " +
                    "where the arrival date of the reservation falls within the specified user period " +
                    "or where the cancellation date falls within the user specified period.");
                mRow++;
            }
        }
        #endregion

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Adds one year to the forecast year with no upper limit, shows the new value in
        /// YearTextBox and moves focus to the Generate button.
        /// </summary>
        private void YearButton1_Click(object sender, EventArgs e)
        {
            mThreeMonthForcastYear++;
            YearTextBox.Text = mThreeMonthForcastYear.ToString();
            GenerateButton.Focus();
        }

        /// <summary>
        /// Both radio buttons are set in code, so exactly one of them stays checked whatever
        /// container holds them.
        /// </summary>
        private void OnNetRoomRateRadioButtonClick(object sender, EventArgs e)
        {
            NetRoomRateRadioButton.Checked = true;
            PackageRateRadioButton.Checked = false;
        }

        private void OnPackageRateRadioButtonClick(object sender, EventArgs e)
        {
            NetRoomRateRadioButton.Checked = false;
            PackageRateRadioButton.Checked = true;
        }

        private void YearButton2_Click(object sender, EventArgs e)
        {
            mThreeMonthForcastYear--;
            YearTextBox.Text = mThreeMonthForcastYear.ToString();
            GenerateButton.Focus();
        }

        private void StartDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            CheckDates();
        }

        /// <summary>
        /// Keeps the end date from being earlier than the start date; equal dates are allowed.
        /// Example: start 10 March and end 5 March makes end 10 March, so moving the end picker
        /// before the start pulls it back up to the start date. Setting a picker's Value can raise
        /// its ValueChanged event, which calls this method again.
        /// </summary>
        void CheckDates()
        {
            if (StartDateTimePicker.Value >= EndDateTimePicker.Value)
            {
                EndDateTimePicker.Value = StartDateTimePicker.Value;
            }

            if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
            {
                StartDateTimePicker.Value = EndDateTimePicker.Value;
            }
        }

        private void EndDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            CheckDates();
        }

        /// <summary>
        /// Opens with a one-day range from today to tomorrow; the end is set after the start, so
        /// CheckDates sees start earlier than end and changes nothing.
        /// </summary>
        private void SuhReservations_Load(object sender, EventArgs e)
        {
            StartDateTimePicker.Value = DateTime.Today;
            EndDateTimePicker.Value = StartDateTimePicker.Value.AddDays(1);
        }
    }
}
