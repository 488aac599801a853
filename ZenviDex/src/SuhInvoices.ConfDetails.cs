/*
 * Builds a spreadsheet report of invoiced reservations that arrive in a date range, either
 * conference bookings or plain non-conference bookings, through the form's shared mExcelView
 * writer. printConfDetails first asks getDistinctNonAccConfProdIDs for the other products sold in
 * the range, which are neither accommodation nor conference types, so the header and each row's
 * extra amount columns use the same ID list. It then queries the reservations and writes one row
 * per booking with counts, values and Excel formulas. It reads and advances the shared mRow and
 * mCol cursors, and ends with a totals row and an occupancy row below the data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Linq;

using JalvaVel;
using static BelraBex.Structs;


using DorraVan;
using static BelraBex.Enums;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class SuhInvoices : FormTemplate
    {
        /// <summary>
        /// Writes the header, one row per reservation, then totals and occupancy rows. isConf
        /// switches every part of the layout: the reservation filter, the optional ConfType, rooms
        /// and conference value columns, and which product family is counted.
        /// </summary>
        private void printConfDetails(bool isConf, DateTime pStartDate, DateTime pEndDate)
        {
            // The product IDs come back in database order, and this array is passed to both the
            // header and getAmounts. The per-row amount cells therefore follow whatever order
            // those two methods agree on.
            int[] confIDs = getDistinctNonAccConfProdIDs(isConf, pStartDate, pEndDate, true);

            // Each entry pairs a reservation (mFunctionID) with a product. Rows later count
            // matching pairs, so a null list means no product count columns are written at all.
            List<FunctionIDProductID> mFunctionIDProductIDs = getAccConfProdDetails(isConf, pStartDate, pEndDate);
            FunctionIDProductID functionIDProductID = new FunctionIDProductID();

            // One running sum per extra product column, indexed by totalCol, which restarts at 0
            // for every row.
            decimal[] amounts = new decimal[confIDs.Length];

            decimal levyTotal = 0;
            decimal accTotal = 0;
            decimal totalAmount = 0;

            //totals
            int rmCount = 0;
            int totalCol = 0;
            int confCount = 0;
            // prodCol serves as a column for the no-results message and as the first row of the
            // SUM ranges in the totals row.
            int prodCol = 8;
            // This is a row number. Cost-of-sales formulas multiply by the cell in this row of the
            // same column.
            int numConfProd = 5;

            int startProdCol = 0;
            int endProdCoL = 0;

            string levyCostRef = "";
            string accCostRef = "";
            string confCostRef = "";
            string totalFormula = "=(";
            string cosFormula = "=(";

            // A single struct is reused for every row. Every field it writes is reassigned inside
            // the loop, and ConfType and NoAccRooms are reset before the isConf branch, so no
            // value from an earlier row leaks into the next.
            ConfStruct confStructObject = new ConfStruct();

            string query = "";
            int startRow = 0;
            int currRecord = 0;
            // The header is written before any rows so that the data starts at whatever row mRow
            // holds once this call returns.
            printConfDetailsHeader(isConf, confIDs);
            
            foreach (var product in SdlCache.Products)
            {
                if (product.IsActive && SdlCache.IsConference(product.ProductID))
                    confCount++;
            }

            try
            {
                // Conference rows must have a Conf_ReservationID, and that linked reservation must
                // carry a non-cancelled invoice. Result column order (0 ID, 1 arrival, 2
                // departure, 3 group, 4 pax, 5 BookedBy, 6 RateName, 7 status, 8 user, 9 ConfType,
                // 10 contact) is read by index below, so it must not change.
                if (isConf)
                {
                    query = "SELECT " +
                    "SdReservations.ReservationID, " +
                    "SdReservations.DateArrival, " +
                    "SdReservations.DateDepart, " +
                    "SdReservations.GroupName," +
                    "SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3, " +
                    "(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name " +
                    "FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) " +
                    "WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdReservations.Other_AccountID) AS BookedBy, " +
                    "(SELECT SdlRateNames.Name FROM SdlRateNames (NOLOCK) WHERE SdlRateNames.RateNameID= SdReservations.RateNameID ) AS RateName, " +
                    "(SELECT SdlReservationStatuses.Description FROM SdlReservationStatuses (NOLOCK) WHERE SdlReservationStatuses.ReservationStatusID = SdReservations.ReservationStatusID ) AS ReservationStatus, " +
                    "(SELECT SdUsers.Firstname FROM SdUsers (NOLOCK) WHERE SdUsers.UserID=SdReservations.Responsible_UserID) AS UserName, " +
                    " (SELECT SdlConferenceTypes.Name FROM SdlConferenceTypes (NOLOCK) WHERE SdlConferenceTypes.ConferenceTypeID = SdReservations.ConferenceTypeID) AS ConfType, " +
                    " SdReservations.Account_ContactID " +
                    " FROM SdReservations (NOLOCK) " +
                    " WHERE (SdReservations.DateArrival >= @StartDate AND SdReservations.DateArrival <= @EndDate )" +
                    " AND SdReservations.IsActive = " + SdlDB.SQLBoolean(true) +
                    " AND SdReservations.VenueID = " + SdlCache.ActiveVenueID.ToString() +
                    " AND SdReservations.IsConference = " + SdlDB.SQLBoolean(true) +
                    " AND SdReservations.Conf_ReservationID IS NOT NULL " +
                    " AND SdReservations.ReservationStatusID <> " + ((int)ReservationStatus.Cancelled).ToString() +
                    " AND SdReservations.Conf_ReservationID IN (SELECT SdInvoices.ReservationID FROM SdInvoices WHERE SdInvoices.IsCancelled=" + SdlDB.SQLBoolean(false) + ") " +
                    "ORDER BY SdReservations.DateArrival";
                }
                else
                {
                    // Non-conference rows have no Conf_ReservationID, and their own ReservationID
                    // must have a non-cancelled invoice. The column order matches the conference
                    // query, so the same index reads apply.
                    query = "SELECT " +
                    "SdReservations.ReservationID, " +
                    "SdReservations.DateArrival, " +
                    "SdReservations.DateDepart, " +
                    "SdReservations.GroupName," +
                    "SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3, " +
                    "(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name " +
                    "FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) " +
                    "WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdReservations.Other_AccountID) AS BookedBy, " +
                    "(SELECT SdlRateNames.Name FROM SdlRateNames (NOLOCK) WHERE SdlRateNames.RateNameID = SdReservations. RateNameID ) AS RateName, " +
                    "(SELECT SdlReservationStatuses.Description FROM SdlReservationStatuses (NOLOCK) WHERE SdlReservationStatuses.ReservationStatusID = SdReservations.ReservationStatusID ) AS ReservationStatus, " +
                    "(SELECT SdUsers.Firstname FROM SdUsers (NOLOCK) WHERE SdUsers.UserID=SdReservations.Responsible_UserID) AS UserName, " +
                    " (SELECT SdlConferenceTypes.Name FROM SdlConferenceTypes (NOLOCK) WHERE SdlConferenceTypes.ConferenceTypeID = SdReservations.ConferenceTypeID) AS ConfType, " +
                    " SdReservations.Account_ContactID " +
                    " FROM SdReservations (NOLOCK) " +
                    " WHERE (SdReservations.DateArrival >= @StartDate AND SdReservations.DateArrival <= @EndDate )" +
                    " AND SdReservations.IsActive = " + SdlDB.SQLBoolean(true) +
                    " AND SdReservations.VenueID = " + SdlCache.ActiveVenueID.ToString() +
                    " AND SdReservations.IsConference = " + SdlDB.SQLBoolean(false) +
                    " AND SdReservations.Conf_ReservationID IS NULL " +
                    " AND SdReservations.ReservationStatusID <> " + ((int)ReservationStatus.Cancelled).ToString() +
                    " AND SdReservations.ReservationID IN (SELECT SdInvoices.ReservationID FROM SdInvoices (NOLOCK) WHERE SdInvoices.IsCancelled=" + SdlDB.SQLBoolean(false) + ") " +
                    "ORDER BY SdReservations.DateArrival";
                }
                List<DBParam> pParams = new List<DBParam>();
                DBParam Param = new DBParam();

                Param.Name = "@StartDate";
                Param.DBType = System.Data.DbType.DateTime;
                // The start is cut to midnight, so any arrival on the start day qualifies. The end
                // is used as given, so on the last day only arrivals up to its time of day are
                // included.
                Param.Value = pStartDate.Date;
                pParams.Add(Param);

                Param = new DBParam();
                Param.Name = "@EndDate";
                Param.DBType = System.Data.DbType.DateTime;
                Param.Value = pEndDate;
                pParams.Add(Param);

                DataTable dr = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(query, pParams));

                // startRow is kept so that an empty result can be detected after the loop by
                // comparing it with mRow.
                startRow = mRow;
                foreach (DataRow r in dr.Rows)
                {
                    totalCol = 0;
                    totalAmount = 0;

                    confStructObject.ReservationID = SdlDB.SQLGetId(r[0]);

                    confStructObject.DateArrival = SdlDB.SQLGetDateTime(r[1]);
                    confStructObject.DateDepart = SdlDB.SQLGetDateTime(r[2]);
                    confStructObject.GroupName = SdlDB.SQLGetString(r[3]).Trim();
                    confStructObject.ConfPax = Convert.ToInt16(r[4]);
                    confStructObject.BookedBy = SdlDB.SQLGetString(r[5]).Trim();
                    // An ID of -1 from SQLGetId is mapped to 0, which skips the contact lookup
                    // below and leaves the three contact cells empty.
                    int contactID = SdlDB.SQLGetId(r[10]) == -1 ? 0 : Convert.ToInt32(r[10]);

                    if (contactID > 0)
                    {
                        mContact = SdlCache.GetContact(Convert.ToInt32(r[10]));
                        confStructObject.BBContact = SdlCache.DisplayName(mContact);
                        confStructObject.BBWorkTel = mContact.TelNumberWork;
                        confStructObject.BBEmail = mContact.EmailAddress;

                    }
                    else
                    {
                        // All three contact fields must be cleared here because the struct still
                        // holds the previous row's contact.
                        confStructObject.BBContact = confStructObject.BBWorkTel = confStructObject.BBEmail = "";
                    }


                    confStructObject.RateName = SdlDB.SQLGetString(r[6]).Trim();
                    confStructObject.ConfStatus = SdlDB.SQLGetString(r[7]).Trim();
                    confStructObject.UserName = SdlDB.SQLGetString(r[8]).Trim();
                    confStructObject.ConfType = "";
                    confStructObject.NoAccRooms = 0;
                    if (isConf)
                    {
                        // An empty conference type is shown as "None". The room count is fetched
                        // only for conference bookings and stays 0 otherwise.
                        confStructObject.ConfType = SdlDB.SQLGetString(r[9]) == "" ? "None" : SdlDB.SQLGetString(r[9]).Trim();
                        confStructObject.NoAccRooms = getNoAccRooms(confStructObject.ReservationID);

                    }
                    //data
                    confStructObject.AccValue = getAccValue(isConf, confStructObject.ReservationID, false);
                    if (isConf)
                    {
                        // For conference bookings getAccValue is called a second time with true to
                        // get the conference value. Non-conference rows always carry 0.
                        confStructObject.ConfValue = getAccValue(isConf, confStructObject.ReservationID, true);

                    }
                    else
                    {
                        confStructObject.ConfValue = 0;
                    }
                    confStructObject.LevyValue = getLevyValue(isConf, confStructObject.ReservationID);

                    // Columns 1 to 8 are fixed: arrival, departure, ID, group, booker, contact,
                    // work phone and email. The ConfType cell then shifts status and user one
                    // column right for conference reports.
                    mCol = 1;
                    mExcelView.setCellValue(mRow, mCol++, confStructObject.DateArrival.ToString());
                    mExcelView.setCellValue(mRow, mCol++, confStructObject.DateDepart.ToString());
                    mExcelView.setCellValue(mRow, mCol++, confStructObject.ReservationID);
                    mExcelView.setCellValue(mRow, mCol++, confStructObject.GroupName);
                    // An empty booker name is shown as "<Guest>".
                    mExcelView.setCellValue(mRow, mCol++, string.IsNullOrEmpty(confStructObject.BookedBy) ? "<Guest>" : confStructObject.BookedBy );
                    
                    mExcelView.setCellValue(mRow, mCol++, confStructObject.BBContact);
                    mExcelView.setCellValue(mRow, mCol++, confStructObject.BBWorkTel);
                    mExcelView.setCellValue(mRow, mCol++, confStructObject.BBEmail);



                    if (isConf)
                    {
                        mExcelView.setCellValue(mRow, mCol++, confStructObject.ConfType);
                    }
                    mExcelView.setCellValue(mRow, mCol++, confStructObject.ConfStatus);
                    mExcelView.setCellValue(mRow, mCol++, confStructObject.UserName);

                    // The first product count column is 12 for conference reports and 11
                    // otherwise. It is remembered for the totals and occupancy rows.
                    startProdCol = mCol;
                    if (mFunctionIDProductIDs != null)
                    {
                        //for each acc product fetch if the confStructObject.ReservationID matches the mFunctionID, then sum
                        foreach (var product in SdlCache.Products)
                        {
                            if (isConf)
                            {
                                if (product.IsActive && SdlCache.IsConference(product.ProductID))
                                {
                                    currRecord = 0;
                                    // Each cell holds how many list entries match both this
                                    // product and this reservation, not a quantity sum. For
                                    // example, three pairs for reservation 42 and product 7 write
                                    // 3.
                                    for (int j = 0; j < mFunctionIDProductIDs.Count; j++)
                                    {
                                        functionIDProductID = mFunctionIDProductIDs[j];
                                        if (functionIDProductID.mProductID == product.ProductID &&
                                        functionIDProductID.mFunctionID == confStructObject.ReservationID
                                        )
                                        {
                                            currRecord++;
                                        }
                                    }
                                    mExcelView.setCellValue(mRow, mCol++, currRecord);
                                }
                            }
                            else
                            {
                                // The non-conference branch counts active accommodation products
                                // instead. Because it walks SdlCache.Products in the same order,
                                // the header columns must follow that order too.
                                if (product.IsActive && SdlCache.IsAccommodation(product.ProductID))
                                {
                                    currRecord = 0;
                                    for (int j = 0; j < mFunctionIDProductIDs.Count; j++)
                                    {
                                        functionIDProductID = mFunctionIDProductIDs[j];
                                        if (functionIDProductID.mProductID == product.ProductID &&
                                        functionIDProductID.mFunctionID == confStructObject.ReservationID
                                        )
                                        {
                                            currRecord++;
                                        }
                                    }
                                    mExcelView.setCellValue(mRow, mCol++, currRecord);
                                }
                            }
                        }
                    }

                    // endProdCoL is the last product count column. When no product columns were
                    // written it ends one left of startProdCol, which makes the occupancy loop
                    // below run zero times.
                    endProdCoL = mCol - 1;
                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, mCol++, confStructObject.ConfPax); //day pax
                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                    // Nights are the whole-day difference between the dates with the time ignored.
                    // For example, arriving on the 3rd and departing on the 5th gives 2.
                    mExcelView.setCellValue(mRow, mCol++, (confStructObject.DateDepart.Date - confStructObject.DateArrival.Date).Days);
                    if (isConf)
                    {
                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, confStructObject.NoAccRooms);
                    }

                    //this is for the invoice tab, "Conf" is "conference"

                    totalFormula = "=(";

                    // totalFormula collects cell references with a trailing '+' after each one.
                    // The cells are the conference value (conference only), levy, accommodation
                    // and each extra product amount.
                    if (isConf)
                    {

                        confCostRef = mExcelView.getCellName(mRow, mCol) + "+";
                        totalFormula += confCostRef;
                        mExcelView.setCellValue(mRow, mCol++, confStructObject.ConfValue);
                    }

                    // levyCostRef is kept because the cost-of-sales formula also starts with the
                    // levy cell.
                    levyCostRef = mExcelView.getCellName(mRow, mCol) + "+";
                    totalFormula += levyCostRef;

                    mExcelView.setCellValue(mRow, mCol++, confStructObject.LevyValue);

                    // The reference is taken before the write so that it points at the cell that
                    // receives AccValue.
                    totalFormula += ( mExcelView.getCellName(mRow, mCol) + "+");

                    mExcelView.setCellValue(mRow, mCol++, confStructObject.AccValue);
                    

                    // With cost of sales on, a cost cell follows the accommodation value. Its
                    // value is row 5 of its own column times the value cell to its left.
                    if (chbCostOfSales.Checked)
                    {
                        cosFormula = "=(";
                        cosFormula += levyCostRef;

                        //take the col above
                        accCostRef = mExcelView.getCellName(mRow, mCol);
                        // The cost cell is the value in row numConfProd (5) of this same column,
                        // multiplied by the accommodation amount cell just to the left.
                        mExcelView.setCellFormula(mRow, mCol, numConfProd, mCol, "*", mRow, mCol - 1);
                        // The cost cell uses up a column, so every later cell moves one to the
                        // right when the option is checked.
                        mCol++;

                        cosFormula += accCostRef + "+";
                    }

                    rmCount += confStructObject.NoAccRooms;
                    accTotal += confStructObject.AccValue;
                    levyTotal += confStructObject.LevyValue;
                    totalAmount = confStructObject.AccValue + confStructObject.LevyValue;
                    // The amounts are looked up by reservation ID as a string. One cell is written
                    // for each returned element and added both to the row total formula and to the
                    // amounts array.
                    if (confIDs != null && confIDs.Length > 0)
                    {
                        decimal[] productAmounts = getAmounts(confStructObject.ReservationID.ToString(), confIDs);

                        for (int i = 0; i < productAmounts.Length; i++)
                        {
                            decimal amount = productAmounts[i];

                            totalFormula += mExcelView.getCellName(mRow, mCol) + "+";
                            mExcelView.setCellValue(mRow, mCol++, amount);

                            totalAmount += amount;
                            amounts[totalCol++] += amount;

                            if (chbCostOfSales.Checked)
                            {
                                accCostRef = mExcelView.getCellName(mRow, mCol);
                                // C# evaluates arguments left to right, so the cost cell at column
                                // c gets row 5 of column c times column c-1, the amount just
                                // written. The --mCol then leaves mCol at c-1, and the two
                                // increments move it to c+1.
                                mExcelView.setCellFormula(mRow, mCol, numConfProd, mCol, "*", mRow, --mCol);
                                mCol++;
                                mCol++;
                                cosFormula += accCostRef + "+";
                            }
                        }
                    }

                    // Only the last trailing '+' is dropped before closing. For example
                    // "=(L5+M5+N5+" becomes "=(L5+M5+N5)".
                    totalFormula = totalFormula.Remove(totalFormula.Length - 1, 1); //Remove last '+'
                    totalFormula += ")";
                    mExcelView.setCellFormula1(mRow, mCol++, totalFormula);

                    // Three more columns follow the total at column t: cost at t+1 built from the
                    // collected cost references, profit at t+2 as total minus cost, then a margin
                    // percentage.
                    if (chbCostOfSales.Checked)
                    {
                        cosFormula = cosFormula.Remove(cosFormula.Length - 1, 1);
                        cosFormula += ")";
                        mExcelView.setCellFormula1(mRow, mCol++, cosFormula);
                        // At this point mCol is t+2, so mCol-2 is the total and mCol-1 is the
                        // cost.
                        mExcelView.setCellFormula(mRow, mCol, mRow, mCol - 2, "-", mRow, mCol - 1);
                        mCol++;

                        // The margin is profit/total*100, and it is forced to 0 when the total is
                        // zero or negative so that no division by zero happens. For example, a
                        // total of 200 and profit of 50 gives 25.
                        mExcelView.setCellFormulaR1C1(mRow, mCol, "=IF(" + mExcelView.getCellName(mRow, mCol - 3) + "<=0,0,(" + mExcelView.getCellName(mRow, mCol - 1) + "/" + mExcelView.getCellName(mRow, mCol - 3) + " * 100))");
                        mCol++;


                    }


                    
                    // Each reservation gets exactly one row. mRow advances only here inside the
                    // loop.
                    mRow++;
                }


                // An unchanged mRow means the query returned no rows. The message then goes in
                // column 8 of the current row, and no totals are written.
                if (startRow == mRow)
                {
                    mCol = prodCol;
                    mExcelView.setCellValue(mRow, mCol++, "No results were found!");
                }
                else
                {
                    mCol = 1;
                    mExcelView.setRowFontBold(mRow);
                    // The label goes in the column just left of the first product column, which is
                    // the user name column.
                    mExcelView.setCellValue(mRow, startProdCol - 1, "Totals");
                    

                    for (int i = startProdCol; i <= endProdCoL + 2; i++)
                    {
                        // Sums run from row prodCol (8) to the last data row. The range covers
                        // every product count column plus the pax and nights columns, which are
                        // the two after endProdCoL.
                        mExcelView.setCellSumFormula(mRow, i, prodCol, i, mRow - 1, i, 0);
                    }

                    mRow++;
                    mCol = 1;
                    mExcelView.setRowFontBold(mRow);

                    mExcelView.setCellValue(mRow, mCol++, "Occupancy Days");

                    mExcelView.setCellFormat(mRow, 2, "0.00");
                    // Occupancy days count both end dates of the form's mStartDate and mEndDate
                    // fields. For example, the 1st to the 30th gives 30. Column 2 holds this
                    // value, and the formulas below divide by it.
                    mExcelView.setCellValue(mRow, 2, (mEndDate.Date - mStartDate.Date).Days + 1);
                    mCol = startProdCol;                    
                    // The note is attached to the label column of the occupancy row, matching
                    // where "Totals" sits above.
                    mExcelView.addComments(mRow, mCol - 1, "Calculation: Totals/OccupancyDays*100");

                    for (int j = startProdCol; j <= endProdCoL; j++)
                    {
                        mExcelView.setCellFormat(mRow, j, "0.00");
                        // Each product column's total is turned into a percentage of the occupancy
                        // days. For example, 15 room counts over 30 days gives 50.00. Pax and
                        // nights get no percentage.
                        mExcelView.setCellFormulaR1C1(mRow, j, "=(" + mExcelView.getCellName(mRow - 1, j) + "/" + mExcelView.getCellName(mRow, 2) + " * 100)");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the same message and the original as inner
                // exception. Rows already written stay in the sheet.
                throw new Exception(ex.Message, ex);
            }
        }


        /// <summary>
        /// Returns the distinct product IDs with a positive, uncancelled transaction at the active
        /// venue, on an uncancelled invoice, for an active, non-cancelled reservation arriving in
        /// the range. Accommodation and conference product types are excluded. An empty array is
        /// returned when nothing matches.
        /// </summary>
        private int[] getDistinctNonAccConfProdIDs(bool isConf, DateTime pStartDate, DateTime pEndDate, bool pIsActive)
        {

            List<int> productIDs = new List<int>();
            string query = "";

            // isConf picks reservations with a Conf_ReservationID, otherwise those without one. In
            // both cases the invoice is matched on the reservation's own ReservationID.
            if (isConf)
            {
                query = "SELECT " +
        "DISTINCT SdTransactions.ProductID " +
        "FROM " +
        "SdTransactions (NOLOCK) " +
        "INNER JOIN SxInvoiceTransaction (NOLOCK) ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID " +
        "INNER JOIN SdInvoices (NOLOCK) ON SdInvoices.InvoiceID               = SxInvoiceTransaction.InvoiceID " +
        "WHERE " +
        " SdInvoices.IsCancelled =  " + SdlDB.SQLBoolean(false) +
        " AND SdInvoices.ReservationID IN " +
        "( " +
        "SELECT SdReservations.ReservationID " +
        "FROM SdReservations (NOLOCK) " +
        " WHERE (SdReservations.DateArrival >= @StartDate AND SdReservations.DateArrival <= @EndDate )" +
        " AND SdReservations.IsActive = " + SdlDB.SQLBoolean(true) +
        " AND SdReservations.Conf_ReservationID IS NOT NULL " +
        " AND SdReservations.ReservationStatusID <> " + ((int)ReservationStatus.Cancelled).ToString() +
        " ) " +
        " AND SdTransactions.Cancel_TransactionID IS NULL" +
        " AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID.ToString() +
        " AND SdTransactions.Amount > 0 " +
        " AND SdTransactions.ProductID NOT IN " +
        "(SELECT ProductID FROM SdlProducts (NOLOCK) INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID = SdlProductTypes.ProductTypeID WHERE " +
        " (SdlProductTypes.ProductTypeType = " + ((int)ProductTypeType.Accommodation).ToString() + ")" +
        " OR (SdlProductTypes.ProductTypeType = " + ((int)ProductTypeType.Conference).ToString() + ")" +
        ")";
            }
            else
            {
                // This query matches the conference branch except that it requires
                // Conf_ReservationID IS NULL.
                query = "SELECT " +
   "DISTINCT SdTransactions.ProductID " +
   "FROM " +
   "SdTransactions (NOLOCK) " +
   "INNER JOIN SxInvoiceTransaction (NOLOCK) ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID " +
   "INNER JOIN SdInvoices           (NOLOCK) ON SdInvoices.InvoiceID               = SxInvoiceTransaction.InvoiceID " +
   "WHERE " +
   " SdInvoices.IsCancelled =  " + SdlDB.SQLBoolean(false) +
   " AND SdInvoices.ReservationID IN " +
   "( " +
   "SELECT SdReservations.ReservationID " +
   "FROM SdReservations (NOLOCK) " +
   " WHERE (SdReservations.DateArrival >= @StartDate AND SdReservations.DateArrival <= @EndDate )" +
   " AND SdReservations.IsActive = " + SdlDB.SQLBoolean(true) +
   " AND SdReservations.Conf_ReservationID IS NULL " +
   " AND SdReservations.ReservationStatusID <> " + ((int)ReservationStatus.Cancelled).ToString() +
   " ) " +
   " AND SdTransactions.Cancel_TransactionID IS NULL" +
   " AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID.ToString() +
   " AND SdTransactions.Amount > 0 " +
   " AND SdTransactions.ProductID NOT IN " +
   "(SELECT ProductID FROM SdlProducts (NOLOCK) INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID = SdlProductTypes.ProductTypeID WHERE " +
   " (SdlProductTypes.ProductTypeType = " + ((int)ProductTypeType.Accommodation).ToString() + ")" +
   " OR (SdlProductTypes.ProductTypeType = " + ((int)ProductTypeType.Conference).ToString() + ")" +
   ")";
            }
           
            try
            {
                List<DBParam> pParams = new List<DBParam>();
                DBParam Param = new DBParam();

                Param.Name = "@StartDate";
                Param.DBType = System.Data.DbType.DateTime;
                // Both dates are passed unchanged, so the start keeps its time of day, unlike the
                // reservation query in printConfDetails.
                Param.Value = pStartDate;
                pParams.Add(Param);

                Param = new DBParam();
                Param.Name = "@EndDate";
                Param.DBType = System.Data.DbType.DateTime;
                Param.Value = pEndDate;
                pParams.Add(Param);

                DataTable dr = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(query, pParams));

                // A null or empty table leaves the list empty, so callers get a zero-length array
                // rather than null.
                if (dr != null && dr.Rows.Count > 0)
                {
                    foreach (DataRow r in dr.Rows)
                    {
                        productIDs.Add(SdlDB.SQLGetId(r[0]));
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            // Each value comes from SQLGetId, and the order is whatever the DISTINCT query
            // returns.
            return productIDs.ToArray();
        }


    }
}
