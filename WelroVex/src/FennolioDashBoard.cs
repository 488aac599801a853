/*
 * Shows a daily dashboard of room, guest and money figures for one chosen date. The constructor
 * builds the controls, sets the date picker to today and calls loadData. loadData makes one server
 * call and copies the result into labels, red gauge bars and money boxes, and the Refresh button
 * repeats that call. The Load handler then hides the money fields and shortens the form when the
 * user lacks permission 312. The private get* helpers work out similar counts and sums from
 * SdlCache and from direct SQL on SdReservations and SdTransactions. Every query reads the date
 * picker and the complimentary checkbox as shared state.
 */
using System;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;
namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// A fixed-size dialog derived from JalvaVel.FormTemplate that shows the date picker, Refresh
    /// and Close buttons, a complimentary checkbox, a money area at the top, and Rooms and Guests
    /// group boxes at the bottom.
    /// </summary>
    public class FennolioDashBoard : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Dispose releases this container only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Label labelDate;
        /// <summary>
        /// Every query reads only the Date part of this value, so the time of day never changes a
        /// result.
        /// </summary>
        private System.Windows.Forms.DateTimePicker SelectedDateTimePicker;
        private System.Windows.Forms.GroupBox groupBoxRooms;
        /// <summary>
        /// The disabled white text boxes act as gauge tracks, and addProgressLabel puts one red
        /// child label inside each.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxRoomAvail;
        private System.Windows.Forms.TextBox textBoxRoomOutService;
        private System.Windows.Forms.TextBox textBoxRoomCheckOut;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label13;
        /// <summary>
        /// Its width sets the scale for every gauge bar on the form, in the Guests box as well as
        /// the Rooms box.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxRoomCheckIn;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxRoomInHouse;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBoxGuests;
        private System.Windows.Forms.TextBox textBoxGuestCheckOut;
        private System.Windows.Forms.TextBox textBoxGuestInHouse;
        private System.Windows.Forms.TextBox textBoxGuestCheckIn;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        /// <summary>
        /// loadData passes its state to the server, and getSelectedParametersString reads it when
        /// building its filter.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxInclCompTypes;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.Label labelRoomTotal;
        private System.Windows.Forms.Label labelRoomOccupancy;
        private System.Windows.Forms.Label labelRoomAvail;
        private System.Windows.Forms.Label labelRoomOutService;
        private System.Windows.Forms.Label labelRoomCheckOut;
        private System.Windows.Forms.Label labelRoomInHouse;
        private System.Windows.Forms.Label labelRoomCheckIn;
        private System.Windows.Forms.Label labelGuestMaximum;
        private System.Windows.Forms.Label labelGuestCheckIn;
        private System.Windows.Forms.Label labelGuestInHouse;
        private System.Windows.Forms.Label labelGuestOccupancy;
        private System.Windows.Forms.Label labelGuestCheckOut;
        private System.Windows.Forms.Label labelGuestAvail;
        private System.Windows.Forms.TextBox textBoxGuestAvail;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label AccomLabel;
        private System.Windows.Forms.TextBox textBoxAccom;
        private System.Windows.Forms.TextBox textBoxConf;
        private System.Windows.Forms.TextBox textBoxOtherSales;
        private System.Windows.Forms.TextBox textBoxTotSales;
        private System.Windows.Forms.TextBox textBoxExpenses;
        private System.Windows.Forms.TextBox textBoxCash;
        private System.Windows.Forms.TextBox textBoxCard;
        private System.Windows.Forms.TextBox textBoxForex;
        private System.Windows.Forms.TextBox textBoxOtherPayments;
        private System.Windows.Forms.TextBox textBoxTotPayments;
        private System.Windows.Forms.Label ConfLabel;
        private System.Windows.Forms.Label OtherSaleLabel;
        private System.Windows.Forms.Label TotSaleLabel;
        private System.Windows.Forms.Label ExpensLabel;
        private System.Windows.Forms.Label CashLabel;
        private System.Windows.Forms.Label CredCardLabel;
        private System.Windows.Forms.Label ForexLabel;
        private System.Windows.Forms.Label OtherPayLabel;
        private System.Windows.Forms.Label TotPayLabel;
        private System.Windows.Forms.Label ChangeLabel;
        private System.Windows.Forms.TextBox textBoxChange;

        /// <summary>
        /// Order matters here: the controls must exist before the date is set, and the date must be
        /// set before the first load.
        /// </summary>
        public FennolioDashBoard()
        {
            // Creates every control, so no control is touched before this call.
            InitializeComponent();
            // The date must be set before loadData, which reads it. Only the date part is used for
            // every query.
            SelectedDateTimePicker.Value = DateTime.Now;
            // Runs before the Load event, so the fields are filled even when the Load handler
            // later hides the money area.
            loadData();
        }

        #region Generic
        /// <summary>
        /// Closes the dashboard; it does not refresh or save anything first.
        /// </summary>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Draws a red bar inside a disabled text box to act as a percentage gauge. pPercentage is
        /// on a 0–100 scale.
        /// </summary>
        private void addProgressLabel(TextBox pTextBox, decimal pPercentage)
        {
            // The bar is a plain Label with no text, so only its colour and width show.
            Label newLabel;

            // Any earlier bar is removed first, so pressing Refresh repeatedly does not stack
            // labels.
            pTextBox.Controls.Clear();

            // A new Control sits at (0,0), so the bar starts at the top-left corner of its text
            // box.
            newLabel = new Label();
            newLabel.BackColor = System.Drawing.Color.Red;
            // The bar width scales with the width of textBoxRoomCheckIn, not pTextBox. For
            // example, a width of 124 at 25% gives 31 pixels, and the result is truncated toward
            // zero. A value over 100 gives a bar wider than the box.
            newLabel.Width = (int)((decimal)textBoxRoomCheckIn.Width * (pPercentage / 100));
            // Adding the bar as a child of the text box clips it to the box and moves it with the
            // box.
            pTextBox.Controls.Add(newLabel);
        }
        /// <summary>
        /// Fills every visible figure from one call to GetIncomeAnalysisDashboardData, which uses
        /// the date picker and the complimentary checkbox. The constructor and the Refresh button
        /// call it.
        /// </summary>
        private void loadData()
        {
            try
            {
                BelraBex.Dashboard.IncomeAnalysisModel data;

                // The -1 and the chosen date passed as both range ends ask the server for one
                // day's figures. Every label and bar below comes from this single result.
                data = SdlDB.DBServer.GetIncomeAnalysisDashboardData(-1, SelectedDateTimePicker.Value.Date, SelectedDateTimePicker.Value.Date, checkBoxInclCompTypes.Checked);

                // The counts are copied with a plain ToString and no formatting, so the labels
                // show exactly what the server returned.
                labelRoomTotal.Text = data.RoomsDetail.Total.ToString();
                labelRoomCheckIn.Text = data.RoomsDetail.CheckingIn.ToString();
                labelRoomInHouse.Text = data.RoomsDetail.InHouse.ToString();
                labelRoomCheckOut.Text = data.RoomsDetail.CheckingOut.ToString();
                labelRoomOutService.Text = data.RoomsDetail.OutOfService.ToString();
                labelRoomAvail.Text = data.RoomsDetail.Available.ToString();
                // Occupancy arrives as a number and is shown with a percent sign appended. It is
                // not reformatted.
                labelRoomOccupancy.Text = data.RoomsDetail.Occupancy.ToString()+"%";
    
                // Only the five status rows get a gauge; Total and Occupancy are text only. Each
                // percentage goes through addProgressLabel, so 50 draws a bar 62 pixels wide in a
                // 124-pixel box.
                addProgressLabel(textBoxRoomCheckIn, data.RoomsDetail.CheckingInPercentage);
                addProgressLabel(textBoxRoomInHouse, data.RoomsDetail.InHousePercentage);
                addProgressLabel(textBoxRoomCheckOut, data.RoomsDetail.CheckingOutPercentage);
                addProgressLabel(textBoxRoomOutService, data.RoomsDetail.OutOfServicePercentage);
                addProgressLabel(textBoxRoomAvail, data.RoomsDetail.AvailablePercentage);


                // The guest section follows the same pattern as the rooms, but it has four gauges
                // because no out-of-service row exists for beds.
                labelGuestMaximum.Text = data.GuestsDetail.MaximumBeds.ToString();
                labelGuestCheckIn.Text = data.GuestsDetail.CheckingIn.ToString();
                labelGuestInHouse.Text = data.GuestsDetail.InHouse.ToString();
                labelGuestCheckOut.Text = data.GuestsDetail.CheckingOut.ToString();
                labelGuestAvail.Text = data.GuestsDetail.AvailableBeds.ToString();
                labelGuestOccupancy.Text = data.GuestsDetail.Occupancy.ToString() + "%";

                addProgressLabel(textBoxGuestCheckIn, data.GuestsDetail.CheckingInPercentage);
                addProgressLabel(textBoxGuestInHouse, data.GuestsDetail.InHousePercentage);
                addProgressLabel(textBoxGuestCheckOut, data.GuestsDetail.CheckingOutPercentage);
                addProgressLabel(textBoxGuestAvail, data.GuestsDetail.AvailableBedsPercentage);
                
                // The format "0.00" always gives two decimal places and no thousands separator, so
                // 1234.5 shows as "1234.50". The decimal mark follows the current culture.
                textBoxAccom.Text       = data.Accommodation.ToString("0.00");
                textBoxConf.Text        = data.Conference.ToString("0.00");
                textBoxOtherSales.Text  = data.OtherSales.ToString("0.00");
                // The total is taken from the server result and is not added up here from the
                // three boxes above.
                textBoxTotSales.Text    = data.TotalSales.ToString("0.00");

                textBoxExpenses.Text    = data.Expenses.ToString("0.00");

                // Payment boxes are filled in the same order as the form's right-hand column, with
                // Change placed before Other Payments.
                textBoxCash.Text        = data.Cash.ToString("0.00");
                textBoxCard.Text        = data.CreditCard.ToString("0.00");
                textBoxForex.Text       = data.Forex.ToString("0.00");
                textBoxChange.Text      = data.Change.ToString("0.00");
                textBoxOtherPayments.Text = data.OtherPayments.ToString("0.00");
                textBoxTotPayments.Text   = data.TotalPayments.ToString("0.00");
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the original as InnerException. Because loadData
                // runs from the constructor, a failure there stops the form from being created.
                throw new Exception("Could not load data", ex);
            }
        }

        /// <summary>
        /// Counts active, visible products whose type is active, 24-hour and accommodation, and
        /// sums each type's MaxPax per room. For example, 3 rooms of a type with MaxPax 2 give
        /// totalRooms 3 and totalMaxPax 6. Both stay 0 if either cache is null.
        /// </summary>
        private void getTotalRooms(out int totalRooms, out int totalMaxPax)
        {
            totalRooms = 0;
            totalMaxPax = 0;
            if (JalvaVel.SdlCache.Products != null && JalvaVel.SdlCache.ProductTypes != null)
            {
                // The inner loop runs once for each qualifying type, so the work grows with types
                // times products.
                foreach (SdhProductType productType in JalvaVel.SdlCache.ProductTypes)
                {
                    if (productType.IsActive && productType.Is24Hours && productType.ProductTypeType == ProductTypeTypes.Accommodation)
                    {
                        // A product is counted once for each qualifying type whose ID matches it,
                        // so repeated type IDs in the cache would count it more than once.
                        foreach (SdhProduct product in JalvaVel.SdlCache.Products)
                            if (productType.ProductTypeID == product.ProductTypeID && product.IsActive && !product.IsHidden)
                            {
                                totalRooms += 1;
                                totalMaxPax += productType.MaxPax;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Counts rooms free for the chosen night. A product counts when the server returns 0 for
        /// it, it is active and visible, and its type is an active 24-hour accommodation type in
        /// SdlCache.ActiveVenueID. If the server returns null, rooms stays 0.
        /// </summary>
        private void getAvailStatistics(out int rooms)
        {
            rooms = 0;

            DateTime dateArrival;
            DateTime dateDepart;
            // Only the date part is used, so a picker time of 15:30 still starts the night at
            // midnight.
            dateArrival = SelectedDateTimePicker.Value.Date;
            // This checks a single night: midnight of the chosen day up to midnight of the next
            // day.
            dateDepart = dateArrival.AddDays(1);

            System.Collections.Generic.List<int> res;

            // The last argument is the product filter built with the table alias "R", and it
            // includes the complimentary setting.
            if ((res = SdlDB.DBServer.CountReservationsOnAllProducts1(dateArrival, dateDepart, "", "", -1, getSelectedParametersString("R"))) != null)
            {
                for (int i = 0; i < res.Count; i++)
                {
                    // The list returned here is matched to SdlCache.Products by index. Element i
                    // must describe Products[i], so both must come back in the same order and
                    // length. A zero count means the product has no reservation overlapping the
                    // chosen night.
                    if (res[i] == 0 && SdlCache.Products[i].IsActive && !SdlCache.Products[i].IsHidden)
                    {

                        // Searches the type list for this product's type; the break below ends the
                        // search once the type is found.
                        foreach (SdhProductType productType in SdlCache.ProductTypes)
                        {
                            if (productType.ProductTypeID == SdlCache.Products[i].ProductTypeID)
                            {
                                // Unlike getTotalRooms, this also requires the type to belong to
                                // the active venue.
                                if (productType.IsActive && productType.Is24Hours && productType.ProductTypeType == ProductTypeTypes.Accommodation && productType.VenueID == SdlCache.ActiveVenueID)
                                {
                                    rooms++;
                                }
                                // Product type IDs are taken as unique, so the scan stops at the
                                // first match whether or not that type qualifies.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads reservations that are active, non-conference, not no-show, not temp storage and
        /// 24-hour, and that cover the chosen night. Rows whose status is DepartedWithOutPayment
        /// are counted as blocked; all other rows are counted as reservations and guests.
        /// </summary>
        private void getBlockedStatistics(out int allResers, out int allGuests, out int blockedRoomsTotal, out int blockedGuestsTotal)
        {
            allResers = 0;
            allGuests = 0;
            blockedRoomsTotal = 0;
            blockedGuestsTotal = 0;
            // sql is declared outside the try block, but the catch block does not use it.
            string sql = "";

            try
            {
                // The range uses DateDepart > day, so a stay departing on the chosen day is
                // excluded here, unlike the checking-in query. Both parameters carry the same
                // midnight date.
                sql = "SELECT (Adults+Child1+Child2+Child3), ReservationStatusID, ProductID "
                + "FROM SdReservations "
                + "WHERE SdReservations.IsActive=" + SdlDB.SQLBoolean(true)
                + " AND SdReservations.IsConference=" + SdlDB.SQLBoolean(false)
                + " AND SdReservations.NoShow=" + SdlDB.SQLBoolean(false)
                + " AND SdReservations.TempStorage=" + SdlDB.SQLBoolean(false)
                + " AND SdReservations.DateArrival<=@DateArrival"
                + " AND SdReservations.DateDepart>@DateDepart"
                + " AND SdReservations.Is24Hours=" + SdlDB.SQLBoolean(true)
                + getSelectedParametersString("SdReservations");

                DBParam param;
                var paramList = new System.Collections.Generic.List<DBParam>();

                param = new DBParam();
                param.Name = "@DateArrival";
                param.DBType = DbType.DateTime;
                param.Value = SelectedDateTimePicker.Value.Date;
                paramList.Add(param);

                param = new DBParam();
                param.Name = "@DateDepart";
                param.DBType = DbType.DateTime;
                param.Value = SelectedDateTimePicker.Value.Date;
                paramList.Add(param);


                // The query text and the parameter list go to the server together, and the rows
                // come back as one table.
                foreach (DataRow row in (SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, paramList))).Rows)
                {
                    // Rows with status DepartedWithOutPayment do not add to the reservation
                    // counts. Each one blocks one room and adds the MaxPax of its product type,
                    // not the party size stored on the row.
                    if (SdlDB.SQLGetId(row[1])!=(int)ReservationStatusTypes.DepartedWithOutPayment)
                    {
                        allResers++;
                        // The guest total is used only when SQLGetId does not return -1 for the
                        // summed party column. Otherwise the row adds 0. Convert.ToInt16 limits a
                        // single row's party size to the Int16 range.
                        allGuests += SdlDB.SQLGetId(row[0]) != -1 ? Convert.ToInt16(row[0]) : 0;
                    }
                    else
                    {
                        blockedRoomsTotal++;
                        // The row's product ID is first mapped to its product type ID, and that
                        // type's MaxPax is then looked up. For example, a blocked row on a type
                        // with MaxPax 3 adds 3, whatever party size the row holds.
                        blockedGuestsTotal += SdlCache.GetMaxPax(SdlCache.GetProductTypeID(SdlDB.SQLGetId(row[2])));
                    }
                }
            }
            catch (Exception ex)
            {
                // The rethrow keeps the original message and wraps the original exception, so its
                // stack trace stays reachable through InnerException.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs one query and sorts each row into checking in, in house or checking out. For each
        /// group it counts reservations and adds up party sizes (adults plus the three child
        /// columns). Rows that fit no group are dropped.
        /// </summary>
        private void getReservedStatistics(out int checkINResers, out int checkINGuests, out int InHouseResers, out int InHouseGuests, out int checkOUTResers, out int checkOUTGuests)
        {
            // All six outputs start at zero, so a query with no rows returns zeros.
            checkINResers = checkINGuests = InHouseResers = InHouseGuests = checkOUTResers = checkOUTGuests = 0;

            // This variable is reused for every row and is overwritten at the top of each loop
            // pass.
            int reservationStatusID = -1;
            DateTime dateArrival, dateDepart;
            string sql = "";


            //Checking In Query
            try
            {
                // The range includes stays that depart on the chosen day (DateDepart >= day), so
                // that the loop below can classify them as checking out. Both parameters carry the
                // same date.
                sql = "SELECT (Adults+Child1+Child2+Child3), ReservationStatusID, DateArrival, DateDepart "
                + "FROM SdReservations "
                + "WHERE SdReservations.IsActive=" + SdlDB.SQLBoolean(true)
                + " AND SdReservations.IsConference=" + SdlDB.SQLBoolean(false)
                + " AND SdReservations.NoShow=" + SdlDB.SQLBoolean(false)
                + " AND SdReservations.TempStorage=" + SdlDB.SQLBoolean(false)
                + " AND SdReservations.DateArrival<=@DateArrival"
                + " AND SdReservations.DateDepart>=@DateDepart"
                + " AND SdReservations.Is24Hours=" + SdlDB.SQLBoolean(true)
                + getSelectedParametersString("SdReservations");

                DBParam param;
                var paramList = new System.Collections.Generic.List<DBParam>();

                param = new DBParam();
                param.Name = "@DateArrival";
                param.DBType = DbType.DateTime;
                param.Value = SelectedDateTimePicker.Value.Date;
                paramList.Add(param);

                param = new DBParam();
                param.Name = "@DateDepart";
                param.DBType = DbType.DateTime;
                param.Value = SelectedDateTimePicker.Value.Date;
                paramList.Add(param);

                foreach (DataRow row in (SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, paramList))).Rows)
                {
                    // The columns follow the SELECT order: 0 is the party size, 1 the status, 2
                    // the arrival date and 3 the departure date.
                    reservationStatusID = SdlDB.SQLGetId(row[1]);
                    dateArrival = SdlDB.SQLGetDateTime(row[2]);
                    dateDepart = SdlDB.SQLGetDateTime(row[3]);

                    // A reservation already checked in is split only by its departure date. If it
                    // departs on the chosen day it counts as checking out; otherwise it counts as
                    // in house, even when its stored departure date has already passed.
                    if (reservationStatusID == (int)ReservationStatusTypes.CheckedIn)//check out ... even if alot of supposed nights are left
                    {
                        // Only the date parts are compared. On day D, a checked-in stay departing
                        // on D counts as checking out, and one departing on D+2 counts as in
                        // house.
                        if (dateDepart.Date == SelectedDateTimePicker.Value.Date)//Checking Out
                        {
                            checkOUTResers++;
                            checkOUTGuests += SdlDB.SQLGetId(row[0]) != -1 ? Convert.ToInt16(row[0]) : 0;
                        }
                        else//InHouse
                        {
                            InHouseResers++;
                            InHouseGuests += SdlDB.SQLGetId(row[0]) != -1 ? Convert.ToInt16(row[0]) : 0;
                        }
                    }
                    else//Checking In
                    {
                        // Only rows arriving on the chosen day with a status below CheckedIn count
                        // as checking in. This relies on the numeric order of
                        // ReservationStatusTypes, so reordering that enum changes the count. Rows
                        // with any other status fall through and are not counted.
                        if (dateArrival.Date == SelectedDateTimePicker.Value.Date && reservationStatusID < (int)ReservationStatusTypes.CheckedIn)
                        {
                            checkINResers++;
                            // A checking-in party of 2 adults and 1 child adds 1 reservation and 3
                            // guests.
                            checkINGuests += SdlDB.SQLGetId(row[0]) != -1 ? Convert.ToInt16(row[0]) : 0;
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
        /// Builds a SQL fragment that starts with " AND ". It limits rows to active, visible
        /// accommodation or conference products and, unless complimentary is ticked, excludes the
        /// Complimentary reservation type. An empty or blank alias is used with no "." separator.
        /// </summary>
        private string getSelectedParametersString(string pTableAlias)
        {
            // Returns the fragment that the reservation queries append after their own WHERE
            // conditions.
            string sql = "";

            // A null alias throws here, because Trim is called on it before any check.
            if (!String.IsNullOrEmpty(pTableAlias.Trim()))
            {
                // The alias that is appended is not trimmed, so " R" becomes " R." in the SQL.
                pTableAlias = pTableAlias + ".";
            }

            // Unlike getTotalRooms, nothing here checks the cache for null, so a null product list
            // makes foreach throw.
            foreach (SdhProduct product in JalvaVel.SdlCache.Products)
            {
                if (product.IsActive && !product.IsHidden)
                {
                    if (JalvaVel.SdlCache.IsAccommodation(product.ProductID) || JalvaVel.SdlCache.IsConference(product.ProductID))
                    {
                        // Each qualifying product adds one equality test, so the fragment grows
                        // with the number of such products.
                        sql += pTableAlias + "ProductID = " + product.ProductID.ToString() + " OR ";
                    }
                }
            }

            if (!String.IsNullOrEmpty(sql.Trim()))
            {
                // This strips the trailing " OR ", which is 4 characters. For example,
                // "R.ProductID = 5 OR R.ProductID = 9 OR " becomes "R.ProductID = 5 OR R.ProductID
                // = 9".
                sql = sql.Substring(0, sql.Length - 4);
                // The parentheses keep the OR chain together; without them, the OR would override
                // the ANDs that come before this fragment in the WHERE clause.
                sql = " AND (" + sql + ")";
            }
            else
            {
                // When no product qualifies, the filter "ProductID IS NULL" is used instead of an
                // empty "AND ()", which would be invalid SQL.
                sql = " AND " + pTableAlias + "ProductID IS NULL";
            }

            // The checkbox starts ticked in the designer, so complimentary reservations are
            // counted by default.
            if (!checkBoxInclCompTypes.Checked)
            {
                // With the alias "SdReservations", this adds " AND
                // SdReservations.ReservationTypeID <>" and then the number of Complimentary.
                sql += " AND " + pTableAlias + "ReservationTypeID <>" + ((int)ReservationTypes.Complimentary).ToString();
            }

            return sql;
        }
        #endregion

        #region Financial Information
        /// <summary>
        /// Re-reads the current date and checkbox by calling loadData. Any exception from loadData
        /// is thrown out of this click handler.
        /// </summary>
        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            loadData();
        }
        private void getFinancialStats(out decimal accom, out decimal conf, out decimal otherSales, out decimal expenses, out decimal cash, out decimal card, out decimal forex, out decimal change, out decimal otherPayments)
        {
            accom = conf = otherSales = expenses = cash = card = forex = change = otherPayments = decimal.Zero;
            string sql = "";

            try
            {
                // The outer statement starts with no columns. Each block below adds one column,
                // and every block after the first begins with a comma.
                sql = "SELECT";
                //Rooms
                sql += " (SELECT SUM(SdTransactions.Amount) " +
                    " FROM SdTransactions AS SdTransactions " +
                    "INNER JOIN SdlProducts " +
                    "ON SdTransactions.ProductID=SdlProducts.ProductID " +
                    "INNER JOIN SdlProductTypes " +
                    "ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID " +
                    "WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND " +
                    "SdTransactions.Cancel_TransactionID IS NULL AND " +
                    "SdTransactions.ProductID IS NOT NULL AND " +
                    "SdTransactions.DateEffective = @DateSelected AND " +
                    "SdlProductTypes.ProductTypeType=" + ((int)ProductTypeTypes.Accommodation).ToString() + ")";

                //Conf
                sql += ",(SELECT isnull(SUM(SdTransactions.Amount), 0) " +
                    " FROM SdTransactions AS SdTransactions " +
                    "INNER JOIN SdlProducts " +
                    "ON SdTransactions.ProductID=SdlProducts.ProductID " +
                    "INNER JOIN SdlProductTypes " +
                    "ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID " +
                    "WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND " +
                    "SdTransactions.Cancel_TransactionID IS NULL AND " +
                    "SdTransactions.ProductID IS NOT NULL AND " +
                    "SdTransactions.DateEffective = @DateSelected AND " +
                    "SdlProductTypes.ProductTypeType=" + ((int)ProductTypeTypes.Conference).ToString() + ")";

                // This third column sums transactions on products of type Sales and fills
                // otherSales.
                sql += ",(SELECT isnull(SUM(SdTransactions.Amount), 0) " +
                    " FROM SdTransactions AS SdTransactions " +
                    "INNER JOIN SdlProducts " +
                    "ON SdTransactions.ProductID=SdlProducts.ProductID " +
                    "INNER JOIN SdlProductTypes " +
                    "ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID " +
                    "WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND " +
                    "SdTransactions.Cancel_TransactionID IS NULL AND " +
                    "SdTransactions.ProductID IS NOT NULL AND " +
                    "SdTransactions.DateEffective = @DateSelected AND " +
                    "SdlProductTypes.ProductTypeType=" + ((int)ProductTypeTypes.Sales).ToString() + ")";
                

                //Expenses
                sql += ",(SELECT isnull(SUM(SdTransactions.Amount), 0) " +
                    " FROM SdTransactions AS SdTransactions " +
                    "WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND " +
                    "SdTransactions.Cancel_TransactionID IS NULL AND " +
                    "SdTransactions.ExpenseTypeID IS NOT NULL AND " +
                    "SdTransactions.DateEffective = @DateSelected)";
                //Cash
                sql += ",(SELECT isnull(SUM(SdTransactions.Amount), 0) " +
                    " FROM SdTransactions AS SdTransactions " +
                    "WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND " +
                    "SdTransactions.Cancel_TransactionID IS NULL AND " +
                    "SdTransactions.PaymentTypeID IS NOT NULL AND " +
                    "SdTransactions.PaymentTypeID=" + ((int)PaymentTypes.Cash).ToString() + " AND " +
                    "SdTransactions.BankDate = @DateSelected)";

                //Card
                sql += ",(SELECT isnull(SUM(SdTransactions.Amount), 0) " +
                    " FROM SdTransactions AS SdTransactions " +
                    "WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND " +
                    "SdTransactions.Cancel_TransactionID IS NULL AND " +
                    "SdTransactions.PaymentTypeID IS NOT NULL AND " +
                    "SdTransactions.PaymentTypeID=" + ((int)PaymentTypes.CreditCard).ToString() + " AND " +
                    "SdTransactions.BankDate = @DateSelected)";
                //Forex
                sql += ",(SELECT isnull(SUM(SdTransactions.Amount), 0) " +
                    " FROM SdTransactions AS SdTransactions " +
                    "WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND " +
                    "SdTransactions.Cancel_TransactionID IS NULL AND " +
                    "SdTransactions.PaymentTypeID IS NOT NULL AND " +
                    "(SdTransactions.PaymentTypeID=" + ((int)PaymentTypes.VisaForex).ToString() + " OR SdTransactions.PaymentTypeID=" + ((int)PaymentTypes.MasterCardForex).ToString() + ") AND " +
                    "SdTransactions.BankDate = @DateSelected)";
                //Change
                sql += ",(SELECT isnull(SUM(SdTransactions.Amount), 0) " +
                    " FROM SdTransactions AS SdTransactions " +
                    "WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND " +
                    "SdTransactions.Cancel_TransactionID IS NULL AND " +
                    "SdTransactions.PaymentTypeID IS NOT NULL AND " +
                    "SdTransactions.PaymentTypeID=" + ((int)PaymentTypes.Change).ToString() + " AND " +
                    "SdTransactions.BankDate = @DateSelected)";
                //Other Payments
                sql += ",(SELECT isnull(SUM(SdTransactions.Amount), 0) " +
                    " FROM SdTransactions AS SdTransactions " +
                    "WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() + " AND " +
                    "SdTransactions.Cancel_TransactionID IS NULL AND " +
                    "SdTransactions.PaymentTypeID IS NOT NULL AND " +
                    "SdTransactions.PaymentTypeID<>" + ((int)PaymentTypes.Cash).ToString() + " AND " +
                    "SdTransactions.PaymentTypeID<>" + ((int)PaymentTypes.CreditCard).ToString() + " AND " +
                    "SdTransactions.PaymentTypeID<>" + ((int)PaymentTypes.VisaForex).ToString() + " AND " +
                    "SdTransactions.PaymentTypeID<>" + ((int)PaymentTypes.MasterCardForex).ToString() + " AND " +
                    "SdTransactions.PaymentTypeID<>" + ((int)PaymentTypes.Change).ToString() + " AND " +
                    "SdTransactions.BankDate = @DateSelected)";

                // The venue and type IDs are written into the SQL text, and only the date is
                // passed as a parameter.
                DBParam param;
                var paramList = new System.Collections.Generic.List<DBParam>();

                param = new DBParam();
                param.Name = "@DateSelected";
                param.DBType = DbType.DateTime;
                param.Value = SelectedDateTimePicker.Value.Date;
                paramList.Add(param);

                // The outer SELECT has no FROM, so it yields exactly one row. All nine outputs
                // stay at zero only if the query returns nothing.
                foreach (DataRow row in (SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, paramList))).Rows)
                {
                    // The column positions follow the order in which the subqueries were added, so
                    // adding or moving a subquery means renumbering these reads.
                    accom = SdlDB.SQLGetDecimal(row[0]);
                    conf = SdlDB.SQLGetDecimal(row[1]);
                    otherSales = SdlDB.SQLGetDecimal(row[2]);
                    expenses = SdlDB.SQLGetDecimal(row[3]);
                    cash = SdlDB.SQLGetDecimal(row[4]);
                    card = SdlDB.SQLGetDecimal(row[5]);
                    forex = SdlDB.SQLGetDecimal(row[6]);
                    change = SdlDB.SQLGetDecimal(row[7]);
                    otherPayments = SdlDB.SQLGetDecimal(row[8]);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        #endregion

        #region Construction
        /// <summary>
        /// Runs after the constructor has already loaded data, so it changes only what is shown and
        /// the form size, not the values.
        /// </summary>
        private void FennolioDashBoard_Load(object sender, EventArgs e)
        {
            // Users without this permission get all money fields hidden and a shorter form that
            // shows only the rooms and guests area. Data is still loaded and filled in either way.
            if (!SdlCache.ActiveUserMayExecute(312))
            {
                // In a chained assignment each target receives the value of the one to its right,
                // so every listed Visible property becomes false.
                AccomLabel.Visible = textBoxAccom.Visible =
                    ConfLabel.Visible = textBoxConf.Visible =
                    OtherSaleLabel.Visible = textBoxOtherSales.Visible =
                    TotSaleLabel.Visible = textBoxTotSales.Visible =
                    ExpensLabel.Visible = textBoxExpenses.Visible =
                    CashLabel.Visible = textBoxCash.Visible =
                    CredCardLabel.Visible = textBoxCard.Visible =
                    ForexLabel.Visible = textBoxForex.Visible =
                    OtherPayLabel.Visible = OtherPayLabel.Visible =
                    OtherPayLabel.Visible = textBoxOtherPayments.Visible =
                    ChangeLabel.Visible = textBoxChange.Visible =
                    TotPayLabel.Visible = textBoxTotPayments.Visible = false;

                // Size includes the window border and title bar, unlike the ClientSize set in
                // InitializeComponent. The width of 563 is the same in both branches, so only the
                // height changes.
                base.Size = new System.Drawing.Size(563, 283);
            }
            else
            {
                // The height of 443 leaves room for the financial block above the room and guest
                // boxes. The boxes are anchored to the bottom, so they move up when the form
                // shrinks to 283.
                base.Size = new System.Drawing.Size(563, 443);
            }
        }

        /// <summary>
        /// Disposes the container when called from Dispose(true), then lets the base form release
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control and places it on the form. The money fields sit between y=40 and
        /// y=190, and the Rooms and Guests group boxes start at y=218 with the Close button below
        /// them. SuspendLayout and ResumeLayout bracket the setup so the layout is computed once at
        /// the end. The gauge boxes are disabled, 124 pixels wide, with a white background, and the
        /// complimentary checkbox starts ticked.
        /// </summary>
        private void InitializeComponent()
        {
            this.CloseButton = new System.Windows.Forms.Button();
            this.labelDate = new System.Windows.Forms.Label();
            this.SelectedDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.groupBoxRooms = new System.Windows.Forms.GroupBox();
            this.labelRoomTotal = new System.Windows.Forms.Label();
            this.labelRoomOccupancy = new System.Windows.Forms.Label();
            this.labelRoomAvail = new System.Windows.Forms.Label();
            this.labelRoomOutService = new System.Windows.Forms.Label();
            this.labelRoomCheckOut = new System.Windows.Forms.Label();
            this.labelRoomInHouse = new System.Windows.Forms.Label();
            this.labelRoomCheckIn = new System.Windows.Forms.Label();
            this.textBoxRoomAvail = new System.Windows.Forms.TextBox();
            this.textBoxRoomOutService = new System.Windows.Forms.TextBox();
            this.textBoxRoomCheckOut = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.textBoxRoomCheckIn = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxRoomInHouse = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBoxGuests = new System.Windows.Forms.GroupBox();
            this.labelGuestAvail = new System.Windows.Forms.Label();
            this.textBoxGuestAvail = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.labelGuestMaximum = new System.Windows.Forms.Label();
            this.labelGuestCheckIn = new System.Windows.Forms.Label();
            this.labelGuestInHouse = new System.Windows.Forms.Label();
            this.labelGuestOccupancy = new System.Windows.Forms.Label();
            this.labelGuestCheckOut = new System.Windows.Forms.Label();
            this.textBoxGuestCheckOut = new System.Windows.Forms.TextBox();
            this.textBoxGuestInHouse = new System.Windows.Forms.TextBox();
            this.textBoxGuestCheckIn = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.checkBoxInclCompTypes = new System.Windows.Forms.CheckBox();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.AccomLabel = new System.Windows.Forms.Label();
            this.textBoxAccom = new System.Windows.Forms.TextBox();
            this.textBoxConf = new System.Windows.Forms.TextBox();
            this.textBoxOtherSales = new System.Windows.Forms.TextBox();
            this.textBoxTotSales = new System.Windows.Forms.TextBox();
            this.textBoxExpenses = new System.Windows.Forms.TextBox();
            this.textBoxCash = new System.Windows.Forms.TextBox();
            this.textBoxCard = new System.Windows.Forms.TextBox();
            this.textBoxForex = new System.Windows.Forms.TextBox();
            this.textBoxOtherPayments = new System.Windows.Forms.TextBox();
            this.textBoxTotPayments = new System.Windows.Forms.TextBox();
            this.ConfLabel = new System.Windows.Forms.Label();
            this.OtherSaleLabel = new System.Windows.Forms.Label();
            this.TotSaleLabel = new System.Windows.Forms.Label();
            this.ExpensLabel = new System.Windows.Forms.Label();
            this.CashLabel = new System.Windows.Forms.Label();
            this.CredCardLabel = new System.Windows.Forms.Label();
            this.ForexLabel = new System.Windows.Forms.Label();
            this.OtherPayLabel = new System.Windows.Forms.Label();
            this.TotPayLabel = new System.Windows.Forms.Label();
            this.ChangeLabel = new System.Windows.Forms.Label();
            this.textBoxChange = new System.Windows.Forms.TextBox();
            this.groupBoxRooms.SuspendLayout();
            this.groupBoxGuests.SuspendLayout();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new System.Drawing.Point(485, 398);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 25;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // labelDate
            // 
            this.labelDate.AutoSize = true;
            this.labelDate.Location = new System.Drawing.Point(12, 15);
            this.labelDate.Name = "labelDate";
            this.labelDate.Size = new System.Drawing.Size(36, 13);
            this.labelDate.TabIndex = 8;
            this.labelDate.Text = "Date :";
            // 
            // SelectedDateTimePicker
            // 
            this.SelectedDateTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SelectedDateTimePicker.Location = new System.Drawing.Point(54, 12);
            this.SelectedDateTimePicker.Name = "SelectedDateTimePicker";
            this.SelectedDateTimePicker.Size = new System.Drawing.Size(121, 20);
            this.SelectedDateTimePicker.TabIndex = 0;
            // 
            // groupBoxRooms
            // 
            this.groupBoxRooms.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxRooms.Controls.Add(this.labelRoomTotal);
            this.groupBoxRooms.Controls.Add(this.labelRoomOccupancy);
            this.groupBoxRooms.Controls.Add(this.labelRoomAvail);
            this.groupBoxRooms.Controls.Add(this.labelRoomOutService);
            this.groupBoxRooms.Controls.Add(this.labelRoomCheckOut);
            this.groupBoxRooms.Controls.Add(this.labelRoomInHouse);
            this.groupBoxRooms.Controls.Add(this.labelRoomCheckIn);
            this.groupBoxRooms.Controls.Add(this.textBoxRoomAvail);
            this.groupBoxRooms.Controls.Add(this.textBoxRoomOutService);
            this.groupBoxRooms.Controls.Add(this.textBoxRoomCheckOut);
            this.groupBoxRooms.Controls.Add(this.label16);
            this.groupBoxRooms.Controls.Add(this.label13);
            this.groupBoxRooms.Controls.Add(this.textBoxRoomCheckIn);
            this.groupBoxRooms.Controls.Add(this.label3);
            this.groupBoxRooms.Controls.Add(this.label1);
            this.groupBoxRooms.Controls.Add(this.label2);
            this.groupBoxRooms.Controls.Add(this.textBoxRoomInHouse);
            this.groupBoxRooms.Controls.Add(this.label7);
            this.groupBoxRooms.Controls.Add(this.label4);
            this.groupBoxRooms.Controls.Add(this.label6);
            this.groupBoxRooms.Controls.Add(this.label5);
            this.groupBoxRooms.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxRooms.Location = new System.Drawing.Point(12, 218);
            this.groupBoxRooms.Name = "groupBoxRooms";
            this.groupBoxRooms.Size = new System.Drawing.Size(260, 195);
            this.groupBoxRooms.TabIndex = 14;
            this.groupBoxRooms.TabStop = false;
            this.groupBoxRooms.Text = "Rooms";
            // 
            // labelRoomTotal
            // 
            this.labelRoomTotal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRoomTotal.Location = new System.Drawing.Point(93, 22);
            this.labelRoomTotal.Name = "labelRoomTotal";
            this.labelRoomTotal.Size = new System.Drawing.Size(31, 13);
            this.labelRoomTotal.TabIndex = 34;
            this.labelRoomTotal.Text = "0";
            // 
            // labelRoomOccupancy
            // 
            this.labelRoomOccupancy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRoomOccupancy.Location = new System.Drawing.Point(93, 174);
            this.labelRoomOccupancy.Name = "labelRoomOccupancy";
            this.labelRoomOccupancy.Size = new System.Drawing.Size(50, 13);
            this.labelRoomOccupancy.TabIndex = 33;
            this.labelRoomOccupancy.Text = "0";
            // 
            // labelRoomAvail
            // 
            this.labelRoomAvail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRoomAvail.Location = new System.Drawing.Point(93, 148);
            this.labelRoomAvail.Name = "labelRoomAvail";
            this.labelRoomAvail.Size = new System.Drawing.Size(31, 13);
            this.labelRoomAvail.TabIndex = 32;
            this.labelRoomAvail.Text = "0";
            // 
            // labelRoomOutService
            // 
            this.labelRoomOutService.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRoomOutService.Location = new System.Drawing.Point(93, 122);
            this.labelRoomOutService.Name = "labelRoomOutService";
            this.labelRoomOutService.Size = new System.Drawing.Size(31, 13);
            this.labelRoomOutService.TabIndex = 31;
            this.labelRoomOutService.Text = "0";
            // 
            // labelRoomCheckOut
            // 
            this.labelRoomCheckOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRoomCheckOut.Location = new System.Drawing.Point(93, 96);
            this.labelRoomCheckOut.Name = "labelRoomCheckOut";
            this.labelRoomCheckOut.Size = new System.Drawing.Size(31, 13);
            this.labelRoomCheckOut.TabIndex = 30;
            this.labelRoomCheckOut.Text = "0";
            // 
            // labelRoomInHouse
            // 
            this.labelRoomInHouse.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRoomInHouse.Location = new System.Drawing.Point(93, 70);
            this.labelRoomInHouse.Name = "labelRoomInHouse";
            this.labelRoomInHouse.Size = new System.Drawing.Size(31, 13);
            this.labelRoomInHouse.TabIndex = 29;
            this.labelRoomInHouse.Text = "0";
            // 
            // labelRoomCheckIn
            // 
            this.labelRoomCheckIn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRoomCheckIn.Location = new System.Drawing.Point(93, 44);
            this.labelRoomCheckIn.Name = "labelRoomCheckIn";
            this.labelRoomCheckIn.Size = new System.Drawing.Size(31, 13);
            this.labelRoomCheckIn.TabIndex = 14;
            this.labelRoomCheckIn.Text = "0";
            // 
            // textBoxRoomAvail
            // 
            this.textBoxRoomAvail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxRoomAvail.BackColor = System.Drawing.Color.White;
            this.textBoxRoomAvail.Enabled = false;
            this.textBoxRoomAvail.Location = new System.Drawing.Point(130, 145);
            this.textBoxRoomAvail.Name = "textBoxRoomAvail";
            this.textBoxRoomAvail.Size = new System.Drawing.Size(124, 20);
            this.textBoxRoomAvail.TabIndex = 19;
            // 
            // textBoxRoomOutService
            // 
            this.textBoxRoomOutService.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxRoomOutService.BackColor = System.Drawing.Color.White;
            this.textBoxRoomOutService.Enabled = false;
            this.textBoxRoomOutService.Location = new System.Drawing.Point(130, 119);
            this.textBoxRoomOutService.Name = "textBoxRoomOutService";
            this.textBoxRoomOutService.Size = new System.Drawing.Size(124, 20);
            this.textBoxRoomOutService.TabIndex = 18;
            // 
            // textBoxRoomCheckOut
            // 
            this.textBoxRoomCheckOut.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxRoomCheckOut.BackColor = System.Drawing.Color.White;
            this.textBoxRoomCheckOut.Enabled = false;
            this.textBoxRoomCheckOut.Location = new System.Drawing.Point(130, 93);
            this.textBoxRoomCheckOut.Name = "textBoxRoomCheckOut";
            this.textBoxRoomCheckOut.Size = new System.Drawing.Size(124, 20);
            this.textBoxRoomCheckOut.TabIndex = 17;
            // 
            // label16
            // 
            this.label16.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label16.Location = new System.Drawing.Point(218, 22);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(36, 13);
            this.label16.TabIndex = 25;
            this.label16.Text = "100 %";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label13.Location = new System.Drawing.Point(129, 22);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(24, 13);
            this.label13.TabIndex = 20;
            this.label13.Text = "0 %";
            // 
            // textBoxRoomCheckIn
            // 
            this.textBoxRoomCheckIn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxRoomCheckIn.BackColor = System.Drawing.Color.White;
            this.textBoxRoomCheckIn.Enabled = false;
            this.textBoxRoomCheckIn.Location = new System.Drawing.Point(130, 41);
            this.textBoxRoomCheckIn.Name = "textBoxRoomCheckIn";
            this.textBoxRoomCheckIn.Size = new System.Drawing.Size(124, 20);
            this.textBoxRoomCheckIn.TabIndex = 15;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(6, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(37, 13);
            this.label3.TabIndex = 13;
            this.label3.Text = "Total :";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(6, 148);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Available :";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(6, 122);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(81, 13);
            this.label2.TabIndex = 12;
            this.label2.Text = "Out of Service :";
            // 
            // textBoxRoomInHouse
            // 
            this.textBoxRoomInHouse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxRoomInHouse.BackColor = System.Drawing.Color.White;
            this.textBoxRoomInHouse.Enabled = false;
            this.textBoxRoomInHouse.Location = new System.Drawing.Point(130, 67);
            this.textBoxRoomInHouse.Name = "textBoxRoomInHouse";
            this.textBoxRoomInHouse.Size = new System.Drawing.Size(124, 20);
            this.textBoxRoomInHouse.TabIndex = 16;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(6, 174);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(68, 13);
            this.label7.TabIndex = 17;
            this.label7.Text = "Occupancy :";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(6, 44);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(70, 13);
            this.label4.TabIndex = 14;
            this.label4.Text = "Checking In :";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(6, 96);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(78, 13);
            this.label6.TabIndex = 16;
            this.label6.Text = "Checking Out :";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(6, 70);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(56, 13);
            this.label5.TabIndex = 15;
            this.label5.Text = "In House :";
            // 
            // groupBoxGuests
            // 
            this.groupBoxGuests.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxGuests.Controls.Add(this.labelGuestAvail);
            this.groupBoxGuests.Controls.Add(this.textBoxGuestAvail);
            this.groupBoxGuests.Controls.Add(this.label18);
            this.groupBoxGuests.Controls.Add(this.labelGuestMaximum);
            this.groupBoxGuests.Controls.Add(this.labelGuestCheckIn);
            this.groupBoxGuests.Controls.Add(this.labelGuestInHouse);
            this.groupBoxGuests.Controls.Add(this.labelGuestOccupancy);
            this.groupBoxGuests.Controls.Add(this.labelGuestCheckOut);
            this.groupBoxGuests.Controls.Add(this.textBoxGuestCheckOut);
            this.groupBoxGuests.Controls.Add(this.textBoxGuestInHouse);
            this.groupBoxGuests.Controls.Add(this.textBoxGuestCheckIn);
            this.groupBoxGuests.Controls.Add(this.label15);
            this.groupBoxGuests.Controls.Add(this.label14);
            this.groupBoxGuests.Controls.Add(this.label8);
            this.groupBoxGuests.Controls.Add(this.label12);
            this.groupBoxGuests.Controls.Add(this.label9);
            this.groupBoxGuests.Controls.Add(this.label11);
            this.groupBoxGuests.Controls.Add(this.label10);
            this.groupBoxGuests.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxGuests.Location = new System.Drawing.Point(308, 218);
            this.groupBoxGuests.Name = "groupBoxGuests";
            this.groupBoxGuests.Size = new System.Drawing.Size(257, 174);
            this.groupBoxGuests.TabIndex = 20;
            this.groupBoxGuests.TabStop = false;
            this.groupBoxGuests.Text = "Guests";
            // 
            // labelGuestAvail
            // 
            this.labelGuestAvail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelGuestAvail.Location = new System.Drawing.Point(90, 122);
            this.labelGuestAvail.Name = "labelGuestAvail";
            this.labelGuestAvail.Size = new System.Drawing.Size(31, 13);
            this.labelGuestAvail.TabIndex = 37;
            this.labelGuestAvail.Text = "0";
            // 
            // textBoxGuestAvail
            // 
            this.textBoxGuestAvail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxGuestAvail.BackColor = System.Drawing.Color.White;
            this.textBoxGuestAvail.Enabled = false;
            this.textBoxGuestAvail.Location = new System.Drawing.Point(127, 119);
            this.textBoxGuestAvail.Name = "textBoxGuestAvail";
            this.textBoxGuestAvail.Size = new System.Drawing.Size(124, 20);
            this.textBoxGuestAvail.TabIndex = 24;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label18.Location = new System.Drawing.Point(6, 122);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(83, 13);
            this.label18.TabIndex = 35;
            this.label18.Text = "Available Beds :";
            // 
            // labelGuestMaximum
            // 
            this.labelGuestMaximum.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelGuestMaximum.Location = new System.Drawing.Point(90, 22);
            this.labelGuestMaximum.Name = "labelGuestMaximum";
            this.labelGuestMaximum.Size = new System.Drawing.Size(31, 13);
            this.labelGuestMaximum.TabIndex = 34;
            this.labelGuestMaximum.Text = "0";
            // 
            // labelGuestCheckIn
            // 
            this.labelGuestCheckIn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelGuestCheckIn.Location = new System.Drawing.Point(90, 44);
            this.labelGuestCheckIn.Name = "labelGuestCheckIn";
            this.labelGuestCheckIn.Size = new System.Drawing.Size(31, 13);
            this.labelGuestCheckIn.TabIndex = 33;
            this.labelGuestCheckIn.Text = "0";
            // 
            // labelGuestInHouse
            // 
            this.labelGuestInHouse.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelGuestInHouse.Location = new System.Drawing.Point(90, 70);
            this.labelGuestInHouse.Name = "labelGuestInHouse";
            this.labelGuestInHouse.Size = new System.Drawing.Size(31, 13);
            this.labelGuestInHouse.TabIndex = 32;
            this.labelGuestInHouse.Text = "0";
            // 
            // labelGuestOccupancy
            // 
            this.labelGuestOccupancy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelGuestOccupancy.Location = new System.Drawing.Point(90, 148);
            this.labelGuestOccupancy.Name = "labelGuestOccupancy";
            this.labelGuestOccupancy.Size = new System.Drawing.Size(50, 13);
            this.labelGuestOccupancy.TabIndex = 31;
            this.labelGuestOccupancy.Text = "0";
            // 
            // labelGuestCheckOut
            // 
            this.labelGuestCheckOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelGuestCheckOut.Location = new System.Drawing.Point(90, 96);
            this.labelGuestCheckOut.Name = "labelGuestCheckOut";
            this.labelGuestCheckOut.Size = new System.Drawing.Size(31, 13);
            this.labelGuestCheckOut.TabIndex = 30;
            this.labelGuestCheckOut.Text = "0";
            // 
            // textBoxGuestCheckOut
            // 
            this.textBoxGuestCheckOut.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxGuestCheckOut.BackColor = System.Drawing.Color.White;
            this.textBoxGuestCheckOut.Enabled = false;
            this.textBoxGuestCheckOut.Location = new System.Drawing.Point(127, 93);
            this.textBoxGuestCheckOut.Name = "textBoxGuestCheckOut";
            this.textBoxGuestCheckOut.Size = new System.Drawing.Size(124, 20);
            this.textBoxGuestCheckOut.TabIndex = 23;
            // 
            // textBoxGuestInHouse
            // 
            this.textBoxGuestInHouse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxGuestInHouse.BackColor = System.Drawing.Color.White;
            this.textBoxGuestInHouse.Enabled = false;
            this.textBoxGuestInHouse.Location = new System.Drawing.Point(127, 67);
            this.textBoxGuestInHouse.Name = "textBoxGuestInHouse";
            this.textBoxGuestInHouse.Size = new System.Drawing.Size(124, 20);
            this.textBoxGuestInHouse.TabIndex = 22;
            // 
            // textBoxGuestCheckIn
            // 
            this.textBoxGuestCheckIn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxGuestCheckIn.BackColor = System.Drawing.Color.White;
            this.textBoxGuestCheckIn.Enabled = false;
            this.textBoxGuestCheckIn.Location = new System.Drawing.Point(127, 41);
            this.textBoxGuestCheckIn.Name = "textBoxGuestCheckIn";
            this.textBoxGuestCheckIn.Size = new System.Drawing.Size(124, 20);
            this.textBoxGuestCheckIn.TabIndex = 21;
            // 
            // label15
            // 
            this.label15.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label15.AutoSize = true;
            this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label15.Location = new System.Drawing.Point(215, 22);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(36, 13);
            this.label15.TabIndex = 24;
            this.label15.Text = "100 %";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label14.Location = new System.Drawing.Point(126, 22);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(24, 13);
            this.label14.TabIndex = 23;
            this.label14.Text = "0 %";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(6, 148);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(68, 13);
            this.label8.TabIndex = 22;
            this.label8.Text = "Occupancy :";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new System.Drawing.Point(6, 22);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(84, 13);
            this.label12.TabIndex = 18;
            this.label12.Text = "Maximum Beds :";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(6, 96);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(78, 13);
            this.label9.TabIndex = 21;
            this.label9.Text = "Checking Out :";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new System.Drawing.Point(6, 44);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(70, 13);
            this.label11.TabIndex = 19;
            this.label11.Text = "Checking In :";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(6, 70);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(56, 13);
            this.label10.TabIndex = 20;
            this.label10.Text = "In House :";
            // 
            // checkBoxInclCompTypes
            // 
            this.checkBoxInclCompTypes.AutoSize = true;
            this.checkBoxInclCompTypes.Checked = true;
            this.checkBoxInclCompTypes.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxInclCompTypes.Location = new System.Drawing.Point(288, 14);
            this.checkBoxInclCompTypes.Name = "checkBoxInclCompTypes";
            this.checkBoxInclCompTypes.Size = new System.Drawing.Size(132, 17);
            this.checkBoxInclCompTypes.TabIndex = 2;
            this.checkBoxInclCompTypes.Text = "Include Complimentary";
            this.checkBoxInclCompTypes.UseVisualStyleBackColor = true;
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new System.Drawing.Point(181, 9);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(80, 25);
            this.buttonRefresh.TabIndex = 1;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // AccomLabel
            // 
            this.AccomLabel.AutoSize = true;
            this.AccomLabel.Location = new System.Drawing.Point(13, 43);
            this.AccomLabel.Name = "AccomLabel";
            this.AccomLabel.Size = new System.Drawing.Size(89, 13);
            this.AccomLabel.TabIndex = 13;
            this.AccomLabel.Text = "Accommodation :";
            // 
            // textBoxAccom
            // 
            this.textBoxAccom.BackColor = System.Drawing.Color.White;
            this.textBoxAccom.ForeColor = System.Drawing.Color.Black;
            this.textBoxAccom.Location = new System.Drawing.Point(108, 40);
            this.textBoxAccom.Name = "textBoxAccom";
            this.textBoxAccom.ReadOnly = true;
            this.textBoxAccom.Size = new System.Drawing.Size(124, 20);
            this.textBoxAccom.TabIndex = 3;
            this.textBoxAccom.Text = "0.00";
            this.textBoxAccom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxConf
            // 
            this.textBoxConf.BackColor = System.Drawing.Color.White;
            this.textBoxConf.ForeColor = System.Drawing.Color.Black;
            this.textBoxConf.Location = new System.Drawing.Point(108, 66);
            this.textBoxConf.Name = "textBoxConf";
            this.textBoxConf.ReadOnly = true;
            this.textBoxConf.Size = new System.Drawing.Size(124, 20);
            this.textBoxConf.TabIndex = 4;
            this.textBoxConf.Text = "0.00";
            this.textBoxConf.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxOtherSales
            // 
            this.textBoxOtherSales.BackColor = System.Drawing.Color.White;
            this.textBoxOtherSales.ForeColor = System.Drawing.Color.Black;
            this.textBoxOtherSales.Location = new System.Drawing.Point(108, 92);
            this.textBoxOtherSales.Name = "textBoxOtherSales";
            this.textBoxOtherSales.ReadOnly = true;
            this.textBoxOtherSales.Size = new System.Drawing.Size(124, 20);
            this.textBoxOtherSales.TabIndex = 5;
            this.textBoxOtherSales.Text = "0.00";
            this.textBoxOtherSales.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxTotSales
            // 
            this.textBoxTotSales.BackColor = System.Drawing.Color.White;
            this.textBoxTotSales.ForeColor = System.Drawing.Color.Black;
            this.textBoxTotSales.Location = new System.Drawing.Point(108, 118);
            this.textBoxTotSales.Name = "textBoxTotSales";
            this.textBoxTotSales.ReadOnly = true;
            this.textBoxTotSales.Size = new System.Drawing.Size(124, 20);
            this.textBoxTotSales.TabIndex = 6;
            this.textBoxTotSales.Text = "0.00";
            this.textBoxTotSales.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxExpenses
            // 
            this.textBoxExpenses.BackColor = System.Drawing.Color.White;
            this.textBoxExpenses.ForeColor = System.Drawing.Color.Black;
            this.textBoxExpenses.Location = new System.Drawing.Point(108, 144);
            this.textBoxExpenses.Name = "textBoxExpenses";
            this.textBoxExpenses.ReadOnly = true;
            this.textBoxExpenses.Size = new System.Drawing.Size(124, 20);
            this.textBoxExpenses.TabIndex = 7;
            this.textBoxExpenses.Text = "0.00";
            this.textBoxExpenses.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxCash
            // 
            this.textBoxCash.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCash.BackColor = System.Drawing.Color.White;
            this.textBoxCash.ForeColor = System.Drawing.Color.Black;
            this.textBoxCash.Location = new System.Drawing.Point(441, 40);
            this.textBoxCash.Name = "textBoxCash";
            this.textBoxCash.ReadOnly = true;
            this.textBoxCash.Size = new System.Drawing.Size(124, 20);
            this.textBoxCash.TabIndex = 8;
            this.textBoxCash.Text = "0.00";
            this.textBoxCash.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxCard
            // 
            this.textBoxCard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCard.BackColor = System.Drawing.Color.White;
            this.textBoxCard.ForeColor = System.Drawing.Color.Black;
            this.textBoxCard.Location = new System.Drawing.Point(441, 66);
            this.textBoxCard.Name = "textBoxCard";
            this.textBoxCard.ReadOnly = true;
            this.textBoxCard.Size = new System.Drawing.Size(124, 20);
            this.textBoxCard.TabIndex = 9;
            this.textBoxCard.Text = "0.00";
            this.textBoxCard.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxForex
            // 
            this.textBoxForex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxForex.BackColor = System.Drawing.Color.White;
            this.textBoxForex.ForeColor = System.Drawing.Color.Black;
            this.textBoxForex.Location = new System.Drawing.Point(441, 92);
            this.textBoxForex.Name = "textBoxForex";
            this.textBoxForex.ReadOnly = true;
            this.textBoxForex.Size = new System.Drawing.Size(124, 20);
            this.textBoxForex.TabIndex = 10;
            this.textBoxForex.Text = "0.00";
            this.textBoxForex.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxOtherPayments
            // 
            this.textBoxOtherPayments.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxOtherPayments.BackColor = System.Drawing.Color.White;
            this.textBoxOtherPayments.ForeColor = System.Drawing.Color.Black;
            this.textBoxOtherPayments.Location = new System.Drawing.Point(441, 144);
            this.textBoxOtherPayments.Name = "textBoxOtherPayments";
            this.textBoxOtherPayments.ReadOnly = true;
            this.textBoxOtherPayments.Size = new System.Drawing.Size(124, 20);
            this.textBoxOtherPayments.TabIndex = 12;
            this.textBoxOtherPayments.Text = "0.00";
            this.textBoxOtherPayments.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxTotPayments
            // 
            this.textBoxTotPayments.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxTotPayments.BackColor = System.Drawing.Color.White;
            this.textBoxTotPayments.ForeColor = System.Drawing.Color.Black;
            this.textBoxTotPayments.Location = new System.Drawing.Point(441, 170);
            this.textBoxTotPayments.Name = "textBoxTotPayments";
            this.textBoxTotPayments.ReadOnly = true;
            this.textBoxTotPayments.Size = new System.Drawing.Size(124, 20);
            this.textBoxTotPayments.TabIndex = 13;
            this.textBoxTotPayments.Text = "0.00";
            this.textBoxTotPayments.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // ConfLabel
            // 
            this.ConfLabel.AutoSize = true;
            this.ConfLabel.Location = new System.Drawing.Point(13, 69);
            this.ConfLabel.Name = "ConfLabel";
            this.ConfLabel.Size = new System.Drawing.Size(68, 13);
            this.ConfLabel.TabIndex = 29;
            this.ConfLabel.Text = "Conference :";
            // 
            // OtherSaleLabel
            // 
            this.OtherSaleLabel.AutoSize = true;
            this.OtherSaleLabel.Location = new System.Drawing.Point(13, 95);
            this.OtherSaleLabel.Name = "OtherSaleLabel";
            this.OtherSaleLabel.Size = new System.Drawing.Size(68, 13);
            this.OtherSaleLabel.TabIndex = 30;
            this.OtherSaleLabel.Text = "Other Sales :";
            // 
            // TotSaleLabel
            // 
            this.TotSaleLabel.AutoSize = true;
            this.TotSaleLabel.Location = new System.Drawing.Point(13, 121);
            this.TotSaleLabel.Name = "TotSaleLabel";
            this.TotSaleLabel.Size = new System.Drawing.Size(66, 13);
            this.TotSaleLabel.TabIndex = 31;
            this.TotSaleLabel.Text = "Total Sales :";
            // 
            // ExpensLabel
            // 
            this.ExpensLabel.AutoSize = true;
            this.ExpensLabel.Location = new System.Drawing.Point(13, 147);
            this.ExpensLabel.Name = "ExpensLabel";
            this.ExpensLabel.Size = new System.Drawing.Size(90, 13);
            this.ExpensLabel.TabIndex = 32;
            this.ExpensLabel.Text = "Expenses (COS) :";
            // 
            // CashLabel
            // 
            this.CashLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CashLabel.AutoSize = true;
            this.CashLabel.Location = new System.Drawing.Point(347, 43);
            this.CashLabel.Name = "CashLabel";
            this.CashLabel.Size = new System.Drawing.Size(37, 13);
            this.CashLabel.TabIndex = 33;
            this.CashLabel.Text = "Cash :";
            // 
            // CredCardLabel
            // 
            this.CredCardLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CredCardLabel.AutoSize = true;
            this.CredCardLabel.Location = new System.Drawing.Point(347, 69);
            this.CredCardLabel.Name = "CredCardLabel";
            this.CredCardLabel.Size = new System.Drawing.Size(65, 13);
            this.CredCardLabel.TabIndex = 34;
            this.CredCardLabel.Text = "Credit Card :";
            // 
            // ForexLabel
            // 
            this.ForexLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ForexLabel.AutoSize = true;
            this.ForexLabel.Location = new System.Drawing.Point(347, 95);
            this.ForexLabel.Name = "ForexLabel";
            this.ForexLabel.Size = new System.Drawing.Size(39, 13);
            this.ForexLabel.TabIndex = 35;
            this.ForexLabel.Text = "Forex :";
            // 
            // OtherPayLabel
            // 
            this.OtherPayLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.OtherPayLabel.AutoSize = true;
            this.OtherPayLabel.Location = new System.Drawing.Point(347, 147);
            this.OtherPayLabel.Name = "OtherPayLabel";
            this.OtherPayLabel.Size = new System.Drawing.Size(88, 13);
            this.OtherPayLabel.TabIndex = 36;
            this.OtherPayLabel.Text = "Other Payments :";
            // 
            // TotPayLabel
            // 
            this.TotPayLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.TotPayLabel.AutoSize = true;
            this.TotPayLabel.Location = new System.Drawing.Point(347, 173);
            this.TotPayLabel.Name = "TotPayLabel";
            this.TotPayLabel.Size = new System.Drawing.Size(86, 13);
            this.TotPayLabel.TabIndex = 37;
            this.TotPayLabel.Text = "Total Payments :";
            // 
            // ChangeLabel
            // 
            this.ChangeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ChangeLabel.AutoSize = true;
            this.ChangeLabel.Location = new System.Drawing.Point(347, 121);
            this.ChangeLabel.Name = "ChangeLabel";
            this.ChangeLabel.Size = new System.Drawing.Size(50, 13);
            this.ChangeLabel.TabIndex = 39;
            this.ChangeLabel.Text = "Change :";
            // 
            // textBoxChange
            // 
            this.textBoxChange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxChange.BackColor = System.Drawing.Color.White;
            this.textBoxChange.ForeColor = System.Drawing.Color.Black;
            this.textBoxChange.Location = new System.Drawing.Point(441, 118);
            this.textBoxChange.Name = "textBoxChange";
            this.textBoxChange.ReadOnly = true;
            this.textBoxChange.Size = new System.Drawing.Size(124, 20);
            this.textBoxChange.TabIndex = 11;
            this.textBoxChange.Text = "0.00";
            this.textBoxChange.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // FennolioDashBoard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(577, 435);
            this.Controls.Add(this.ChangeLabel);
            this.Controls.Add(this.textBoxChange);
            this.Controls.Add(this.ForexLabel);
            this.Controls.Add(this.TotPayLabel);
            this.Controls.Add(this.OtherPayLabel);
            this.Controls.Add(this.CredCardLabel);
            this.Controls.Add(this.CashLabel);
            this.Controls.Add(this.textBoxTotPayments);
            this.Controls.Add(this.ExpensLabel);
            this.Controls.Add(this.textBoxOtherPayments);
            this.Controls.Add(this.TotSaleLabel);
            this.Controls.Add(this.OtherSaleLabel);
            this.Controls.Add(this.ConfLabel);
            this.Controls.Add(this.textBoxForex);
            this.Controls.Add(this.textBoxCard);
            this.Controls.Add(this.textBoxCash);
            this.Controls.Add(this.textBoxAccom);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.groupBoxGuests);
            this.Controls.Add(this.textBoxOtherSales);
            this.Controls.Add(this.textBoxExpenses);
            this.Controls.Add(this.textBoxTotSales);
            this.Controls.Add(this.textBoxConf);
            this.Controls.Add(this.checkBoxInclCompTypes);
            this.Controls.Add(this.AccomLabel);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.groupBoxRooms);
            this.Controls.Add(this.SelectedDateTimePicker);
            this.Controls.Add(this.labelDate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FennolioDashBoard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Daily Dashboard";
            this.Load += new System.EventHandler(this.FennolioDashBoard_Load);
            this.groupBoxRooms.ResumeLayout(false);
            this.groupBoxRooms.PerformLayout();
            this.groupBoxGuests.ResumeLayout(false);
            this.groupBoxGuests.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    }
}
