/*
 * Builds the statistics part of a spreadsheet report on SuhExcelForm. It writes the row labels and
 * a month-by-month SQL batch for yearly income, and provides helpers that count rooms, free
 * room-nights, reservations and guests. The counting helpers share the form's filter state
 * (mStartDate or mSelectedStartMonth, mIncludeConf, AccProductTypes and
 * getSelectedParametersString) and read product and type lists from SdlCache, so these must be set
 * before any helper is called. The per-day helpers walk totDays days and add up each day's result,
 * keeping three slots: the period from mStartDate, the same days one month earlier, and the same
 * days one year earlier. Layout writes go through mExcelView at the shared mRow/mCol cursor, and
 * setFormats later uses mRow as its row bound.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security;
using System.Windows.Forms;
using BelraBex;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhExcelForm : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Writes the label column of the yearly statistics block, then sends one SQL batch that
        /// repeats the per-month income and payment queries twelve times, seeded from mStartDate.
        /// </summary>
        private void IncomeComparisonByTypeYearly()
        {
            string sql = "";
            int totalRooms = 0;
            int totalMaxPax = 0;
            // Counts rooms and their combined maximum pax from the cached product lists before any
            // row is written.
            getTotalRooms(out totalRooms, out totalMaxPax);
            // The block starts at column 1, row 5. mRow is a shared field, so each setCellValue
            // with mRow++ moves the cursor down, and later writers and setFormats see where this
            // block ended.
            mCol = 1;
            mRow = 5;
            // Only the header row is bold; the post-increment on the next line writes the header
            // to that same row before moving on.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, "Statistics");
            mExcelView.setCellValue(mRow++, mCol, "Number of days");
            mExcelView.setCellValue(mRow++, mCol, "Total rooms");
            mExcelView.setCellValue(mRow++, mCol, "Number of room reservations");
            mExcelView.setCellValue(mRow++, mCol, "Number of available rooms");
            // Skipping a row leaves a blank separator between the room counts and the bed counts;
            // the same is done before the rate rows.
            mRow++;
            mExcelView.setCellValue(mRow++, mCol, "Total beds");
            mExcelView.setCellValue(mRow++, mCol, "Number of guest");
            mExcelView.setCellValue(mRow++, mCol, "Number of available beds in existing reservations");
            mExcelView.setCellValue(mRow++, mCol, "Number of available beds");
            mRow++;
            mExcelView.setCellValue(mRow++, mCol, "Average room rate");
            mExcelView.setCellValue(mRow++, mCol, "Revpar (Income per available room) - rooms only");
            mExcelView.setCellValue(mRow++, mCol, "Revpar (Income per available room) - all income");
            mExcelView.setCellValue(mRow++, mCol, "Revpor (Revenue per occupied room) - rooms only");
            mExcelView.setCellValue(mRow++, mCol, "Revpor (Revenue per occupied room) - all income");
            mExcelView.setCellValue(mRow++, mCol, "Income per guest - rooms only");
            mExcelView.setCellValue(mRow++, mCol, "Income per guest - All income");
            mExcelView.setCellValue(mRow++, mCol, "Room Occupancy %");
            mExcelView.setCellValue(mRow++, mCol, "Bed Occupancy %");
            // One extra label per selected accommodation product type follows the fixed rows, in
            // the order AccProductTypes holds them. With none selected, the block ends at the bed
            // occupancy row.
            if (this.AccProductTypes.AccProductTypes.Count > 0)
            {
                foreach (int ptType in this.AccProductTypes.AccProductTypes)
                {
                    // The label joins the cached type name and its description with " - ".
                    mExcelView.setCellValue(mRow++, mCol, JalvaVel.SdlCache.GetProductTypesName(ptType) + " - " + JalvaVel.SdlCache.GetProductTypeDescription(ptType));
                }
            }
            try
            {
                // The batch declares @PeriodEnd and the counter; @PeriodStart arrives only as a
                // parameter. Each of the twelve passes first moves @PeriodStart one month forward,
                // so pass one covers the month after mStartDate, and sets @PeriodEnd two seconds
                // before the next month. Each pass returns room, service, levy and expense sums
                // grouped by ProductTypeID (a scalar subquery yields NULL when a transaction
                // misses its category, and SUM skips NULL), then three payment-type results from
                // the same text. Reservations count when their stay overlaps the period and they
                // pass the flags and the getSelectedParametersString condition.
                sql = "DECLARE @PeriodEnd AS DateTime, @DateAdd AS int " + 
                      "SET @DateAdd = 0; " + 
                      "WHILE (@DateAdd < 12) " + 
                      "BEGIN " + 
                          "SET @PeriodStart = DATEADD(MONTH, 1, @PeriodStart); " + 
                          "SET @PeriodEnd = DATEADD(SECOND,-1,DATEADD(SECOND,-1,DATEADD(MONTH,1,@PeriodStart))); " + 
                          "SELECT @PeriodStart As CurrentDateStart, @PeriodEnd As CurrentDateEnd, " + 
                          "Res.ProductTypeID, SUM(SubTrans.AccomTrans), SUM(SubTrans.ExtraTrans), SUM(SubTrans.LevyTrans), SUM(SubTrans.ExpenseTrans), COUNT(Res.ReservationID), SUM(Res.Guests) " +
                          "FROM SdTransactions AS Trans " +
                          "INNER JOIN " +
                          "(SELECT (SELECT ISNULL((accom.Amount),0) FROM SdTransactions as accom WITH (NOLOCK) " +
                          "WHERE accom.TransactionID = subTrans.TransactionID AND accom.ProductID IS NOT NULL AND accom.ProductID IN (SELECT prod.ProductID FROM SdlProducts AS prod WITH (NOLOCK) " +
                          "WHERE prod.ProductTypeID IN (SELECT pt.ProductTypeID FROM SdlProductTypes as pt WITH (NOLOCK) WHERE pt.ProductTypeType = " + (int)BelraBex.Enums.ProductTypeTypes.Rooms + " OR pt.ProductTypeType = " + (int)BelraBex.Enums.ProductTypeTypes.ConferenceRooms + ")) " +
                          ") AS AccomTrans, " +
                          "(SELECT ISNULL((extra.Amount),0) FROM SdTransactions as extra WITH (NOLOCK) " +
                          "WHERE extra.TransactionID = subTrans.TransactionID AND extra.ProductID IS NOT NULL AND extra.ExpenseTypeID IS NULL AND extra.PaymentTypeID IS NULL AND extra.LevyID IS NULL " +
                          "AND extra.ProductID IN (SELECT prod.ProductID FROM SdlProducts AS prod WITH (NOLOCK) " +
                          "WHERE prod.ProductTypeID IN (SELECT pt.ProductTypeID FROM SdlProductTypes as pt WITH (NOLOCK) WHERE pt.ProductTypeType = " + (int)BelraBex.Enums.ProductTypeTypes.Services + ")) " + 
                          ") AS ExtraTrans, " +
                          "(SELECT ISNULL((levy.Amount),0) FROM SdTransactions as levy WITH (NOLOCK) " +
                          "WHERE levy.TransactionID = subTrans.TransactionID AND levy.ExpenseTypeID IS NULL AND levy.PaymentTypeID IS NULL AND levy.LevyID IS NOT NULL) " + 
                          "AS LevyTrans, (SELECT ISNULL((expense.Amount),0) FROM SdTransactions as expense WITH (NOLOCK) " +
                          "WHERE expense.TransactionID = subTrans.TransactionID AND expense.ExpenseTypeID IS NOT NULL AND expense.PaymentTypeID IS NULL AND expense.LevyID IS NULL) " +
                          "AS ExpenseTrans, subTrans.TransactionID " +
                          "FROM SdTransactions AS subTrans " +
                          "WHERE subTrans.Cancel_TransactionID IS NULL" +
                          ")" +
                          " AS SubTrans ON SubTrans.TransactionID = Trans.TransactionID " +
                          "INNER JOIN " +
                          "(" +
                          "SELECT subRes.ReservationID, (subRes.Adults + subRes.Child1 + subRes.Child2 + subRes.Child3) AS Guests, (SELECT pt.ProductTypeID FROM SdlProducts AS pt WITH (NOLOCK) WHERE pt.ProductID = subRes.ProductID) AS ProductTypeID " +
                          "FROM SdReservations as subRes WITH (NOLOCK) " +
                          "WHERE subRes.DateArrival <= @PeriodEnd AND subRes.DateDepart > @PeriodStart  " +
                          "AND subRes.IsActive=" + JalvaVel.SdlDB.SQLBoolean(true) + " AND subRes.IsConference=" + JalvaVel.SdlDB.SQLBoolean(false) +
                          " AND subRes.NoShow=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND subRes.TempStorage=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND subRes.Is24Hours=" + JalvaVel.SdlDB.SQLBoolean(true) + getSelectedParametersString("subRes") +
                          " ) " +
                          "AS Res ON Res.ReservationID = Trans.ReservationID " +
                          "GROUP BY Res.ProductTypeID; " +
                          // Alle PaymentTyoper
                          "SELECT  SubTrans.PaymentTypeID, SUM(SubTrans.PaymentTrans) " +
                          "FROM SdTransactions AS Trans WITH (NOLOCK) INNER JOIN " +
                          "(" +
                          "SELECT (SELECT ISNULL((payment.Amount),0) FROM SdTransactions as payment WITH (NOLOCK) " +
                          "WHERE payment.TransactionID = subTrans.TransactionID AND payment.ExpenseTypeID IS NULL AND payment.PaymentTypeID IS NOT NULL AND payment.LevyID IS NULL) " +
                          "AS PaymentTrans, subTrans.PaymentTypeID, subTrans.TransactionID " +
                          "FROM SdTransactions AS subTrans " +
                          "WHERE subTrans.Cancel_TransactionID IS NULL) AS SubTrans ON SubTrans.TransactionID = Trans.TransactionID " +
                          "INNER JOIN (SELECT subRes.ReservationID, (subRes.Adults + subRes.Child1 + subRes.Child2 + subRes.Child3) AS Guests, " +
                          "(SELECT pt.ProductTypeID FROM SdlProducts AS pt WITH (NOLOCK) WHERE pt.ProductID = subRes.ProductID) AS ProductTypeID " +
                          "FROM SdReservations as subRes WITH (NOLOCK) WHERE subRes.DateArrival <= @PeriodEnd AND subRes.DateDepart > @PeriodStart  " +
                          "AND subRes.IsActive=" + JalvaVel.SdlDB.SQLBoolean(true) + " AND subRes.IsConference=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND subRes.NoShow=" + JalvaVel.SdlDB.SQLBoolean(false) +
                          " AND subRes.TempStorage=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND subRes.Is24Hours=" + JalvaVel.SdlDB.SQLBoolean(true) + getSelectedParametersString("subRes") +
                          " ) AS Res ON Res.ReservationID = Trans.ReservationID " +
                          "GROUP BY SubTrans.PaymentTypeID; " +
                          "SELECT  SubTrans.PaymentTypeID, SUM(SubTrans.PaymentTrans) "+
                          "FROM SdTransactions AS Trans WITH (NOLOCK) INNER JOIN "+
                          "("+
                          "SELECT (SELECT ISNULL((payment.Amount),0) FROM SdTransactions as payment WITH (NOLOCK) "+
                          "WHERE payment.TransactionID = subTrans.TransactionID AND payment.ExpenseTypeID IS NULL AND payment.PaymentTypeID IS NOT NULL AND payment.LevyID IS NULL) "+
                          "AS PaymentTrans, subTrans.PaymentTypeID, subTrans.TransactionID "+
                          "FROM SdTransactions AS subTrans "+
                          "WHERE subTrans.Cancel_TransactionID IS NULL) AS SubTrans ON SubTrans.TransactionID = Trans.TransactionID "+
                          "INNER JOIN (SELECT subRes.ReservationID, (subRes.Adults + subRes.Child1 + subRes.Child2 + subRes.Child3) AS Guests, "+
                          "(SELECT pt.ProductTypeID FROM SdlProducts AS pt WITH (NOLOCK) WHERE pt.ProductID = subRes.ProductID) AS ProductTypeID "+
                          "FROM SdReservations as subRes WITH (NOLOCK) WHERE subRes.DateArrival <= @PeriodEnd AND subRes.DateDepart > @PeriodStart  "+
                          "AND subRes.IsActive=" + JalvaVel.SdlDB.SQLBoolean(true) + " AND subRes.IsConference=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND subRes.NoShow=" + JalvaVel.SdlDB.SQLBoolean(false) +
                          " AND subRes.TempStorage=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND subRes.Is24Hours=" + JalvaVel.SdlDB.SQLBoolean(true) + getSelectedParametersString("subRes") +
                          " ) AS Res ON Res.ReservationID = Trans.ReservationID "+
                          "GROUP BY SubTrans.PaymentTypeID; "+
                          "SELECT  SubTrans.PaymentTypeID, SUM(SubTrans.PaymentTrans) "+
                          "FROM SdTransactions AS Trans WITH (NOLOCK) INNER JOIN "+
                          "("+
                          "SELECT (SELECT ISNULL((payment.Amount),0) FROM SdTransactions as payment WITH (NOLOCK) "+
                          "WHERE payment.TransactionID = subTrans.TransactionID AND payment.ExpenseTypeID IS NULL AND payment.PaymentTypeID IS NOT NULL AND payment.LevyID IS NULL) "+
                          "AS PaymentTrans, subTrans.PaymentTypeID, subTrans.TransactionID "+
                          "FROM SdTransactions AS subTrans "+
                          "WHERE subTrans.Cancel_TransactionID IS NULL) AS SubTrans ON SubTrans.TransactionID = Trans.TransactionID "+
                          "INNER JOIN (SELECT subRes.ReservationID, (subRes.Adults + subRes.Child1 + subRes.Child2 + subRes.Child3) AS Guests, "+
                          "(SELECT pt.ProductTypeID FROM SdlProducts AS pt WITH (NOLOCK) WHERE pt.ProductID = subRes.ProductID) AS ProductTypeID "+
                          "FROM SdReservations as subRes WITH (NOLOCK) WHERE subRes.DateArrival <= @PeriodEnd AND subRes.DateDepart > @PeriodStart  "+
                          "AND subRes.IsActive=" + JalvaVel.SdlDB.SQLBoolean(true) + " AND subRes.IsConference=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND subRes.NoShow=" + JalvaVel.SdlDB.SQLBoolean(false) +
                          " AND subRes.TempStorage=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND subRes.Is24Hours=" + JalvaVel.SdlDB.SQLBoolean(true) + getSelectedParametersString("subRes") +
                          " ) AS Res ON Res.ReservationID = Trans.ReservationID "+
                          "GROUP BY SubTrans.PaymentTypeID; "+
                          "SET @DateAdd = (@DateAdd + 1); "+
                      "END";
                // @PeriodStart is the only bound parameter of the batch; every month boundary
                // inside is derived from it on the server.
                List<BelraBex.Structs.DBParam> sqlPars = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam par = new BelraBex.Structs.DBParam();
                // Typed as DateTime so that DATEADD in the batch works on a date value rather than
                // on text.
                par.Name = "@PeriodStart"; par.DBType = System.Data.DbType.DateTime; par.Value = mStartDate;
                sqlPars.Add(par);
                // GetDataSet2 runs the whole twelve-pass batch in one call, and GetDataSetTable
                // turns the returned set into the DataTable read below.
                DataTable tblData = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet2(sql, sqlPars));
                foreach (DataRow r in tblData.Rows)
                {
                }
            }
            catch (Exception ex)
            {
                // Wraps the failure in a plain Exception with the same message, keeping the
                // original as InnerException, so callers catching a specific exception type will
                // not match at this level.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Gives each listed column the sheet's currency format, then sets cell format "0" on every
        /// cell in those columns from row 1 up to mRow - 1. For pCols {2, 3} with mRow at 30, rows
        /// 1 to 29 of columns 2 and 3 are set. Call it after the rows are written, because mRow
        /// fixes the range.
        /// </summary>
        private void setFormats(int[] pCols)
        {
            foreach (int c in pCols)
            {
                mExcelView.setColFormat(c, mExcelView.getCurrencyFormat());
            }
            // Rows start at 1 and stop before mRow, the next free row, so with mRow at 1 no cell
            // format is set.
            for (int i = 1; i < mRow; i++)
            {
                foreach (int c in pCols)
                {
                    mExcelView.setCellFormat(i, c, "0");
                }
            }
        }

        /// <summary>
        /// Counts sellable rooms from the cache. A product counts if it is active, not hidden, and
        /// in a selected accommodation type, and its type is active, 24-hour, and Rooms (or
        /// ConferenceRooms when mIncludeConf is set). No venue check is made here, unlike in the
        /// availability helpers.
        /// </summary>
        private void getTotalRooms(out int totalRooms, out int totalMaxPax)
        {
            // Both outputs start at zero, so if either cache list is null the method returns 0 and
            // 0.
            totalRooms = 0;
            totalMaxPax = 0;
            if ((JalvaVel.SdlCache.Products != null) && (JalvaVel.SdlCache.ProductTypes != null))
            {
                foreach (BelraBex.SdhProductType pType in JalvaVel.SdlCache.ProductTypes)
                {
                    if (pType.IsActive && pType.Is24Hours)
                    {
                        if ((pType.ProductTypeType == BelraBex.Enums.ProductTypeTypes.Rooms) ||
                            (this.mIncludeConf && (pType.ProductTypeType == BelraBex.Enums.ProductTypeTypes.ConferenceRooms)))
                        {
                            // Products are scanned again for every qualifying type, so the cost
                            // grows with types times products.
                            foreach (BelraBex.SdhProduct prod in JalvaVel.SdlCache.Products)
                            {
                                if ((pType.ProductTypeID == prod.ProductTypeID) &&
                                    (prod.IsActive && !prod.IsHidden && this.AccProductTypes.AccProductTypes.Contains(prod.ProductTypeID)))
                                {
                                    totalRooms++;
                                    // Capacity comes from the product type, not the product. For
                                    // example, three products of a type with MaxPax 2 give
                                    // totalRooms 3 and totalMaxPax 6.
                                    totalMaxPax += pType.MaxPax;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts free room-nights over totDays days in three slots: [0] the days from mStartDate,
        /// [1] the same offsets from one month earlier, and [2] from one year earlier. A product
        /// adds one for a day when its reservation count is zero, it is active and visible, and its
        /// type is active, 24-hour, Rooms or (with mIncludeConf) ConferenceRooms, in the active
        /// venue and among the selected types. For example, 10 free qualifying rooms on each of 7
        /// days give rooms[0] = 70.
        /// </summary>
        private void getAvailStatistics(int totDays, out int[] rooms)
        {
            // New int arrays already hold zeros; the slot order is current, previous month,
            // previous year.
            rooms = new int[3];
            rooms[0] = rooms[1] = rooms[2] = 0;
            List<int> roomCount = null;
            // These starting values are overwritten in the switch before they are first used.
            DateTime dayStart = this.mStartDate;
            DateTime dayEnd = this.mStartDate.AddDays(1);

            for (int i = 0; i < totDays; i++)
            {
                // Each day is queried once per slot, so totDays × 3 database calls are made in
                // all.
                for (int y = 0; y < 3; y++)
                {
                    switch (y)
                    {
                        case 0:
                            dayStart = mStartDate.AddDays(i);
                            dayEnd = mStartDate.AddDays(i+1);
                            break;
                        case 1:
                            // The month shift is applied before the day offset. AddMonths clamps
                            // to the last valid day, so a start on the 31st lands on the 30th or
                            // earlier in a shorter month, and every offset in slot 1 follows from
                            // that clamped day.
                            dayStart = mStartDate.AddMonths(-1).AddDays(i);
                            dayEnd = mStartDate.AddMonths(-1).AddDays(i+1);
                            break;
                        case 2:
                            // Likewise, a leap-day start moves to the 28th of February in the
                            // previous year before the offsets are added.
                            dayStart = mStartDate.AddYears(-1).AddDays(i);
                            dayEnd = mStartDate.AddYears(-1).AddDays(i+1);
                            break;
                    }
                    // Returns one count per product for the one-day window, or null. A null result
                    // adds nothing for that day and slot. The filter string is built for the alias
                    // R.
                    roomCount = JalvaVel.SdlDB.DBServer.CountReservationsOnAllProducts1(dayStart, dayEnd, "", "", -1, this.getSelectedParametersString("R"));
                    if (roomCount != null)
                    {
                        // Each list position is used as an index into SdlCache.Products, so it is
                        // taken to match the product at the same position in the cache.
                        for (int count = 0; count < roomCount.Count; count++)
                        {
                            if ((roomCount[count] == 0) && (JalvaVel.SdlCache.Products[count].IsActive == true) && (JalvaVel.SdlCache.Products[count].IsHidden == false))
                            {
                                // Finds the product's type by a linear scan. The break stops at
                                // the first type with a matching ID whether or not it qualifies,
                                // so a product adds at most one per day and slot.
                                foreach (BelraBex.SdhProductType pType in JalvaVel.SdlCache.ProductTypes)
                                {
                                    if (pType.ProductTypeID == JalvaVel.SdlCache.Products[count].ProductTypeID)
                                    {
                                        if ((pType.IsActive == true) && (pType.Is24Hours == true) &&
                                            ((pType.ProductTypeType == BelraBex.Enums.ProductTypeTypes.Rooms) || (this.mIncludeConf == true && pType.ProductTypeType == BelraBex.Enums.ProductTypeTypes.ConferenceRooms)) &&
                                            ((pType.VenueID == JalvaVel.SdlCache.ActiveVenueID) && (this.AccProductTypes.AccProductTypes.Contains(pType.ProductTypeID)))
                                           )
                                        {
                                            rooms[y]++;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts the reservations in house on each day over totDays, in the same three slots as
        /// getAvailStatistics. Non-blocked rows add to resers, guests and PaxAvailableInReservation
        /// (the MaxPax of the booked product's type). BlockedRoom rows add to blockedRoomsTotal and
        /// blockedGuestsTotal. A reservation covering three counted days adds three, so the totals
        /// are room-nights and guest-nights.
        /// </summary>
        private void getReservedStatistics(int totDays, out int[] resers, out int[] guests, out int[] blockedRoomsTotal, out int[] blockedGuestsTotal, out int[] PaxAvailableInReservation)
        {
            // New int arrays start at zero; the slot order is current, previous month, previous
            // year.
            resers = new int[3];
            guests = new int[3];
            blockedRoomsTotal = new int[3];
            blockedGuestsTotal = new int[3];
            PaxAvailableInReservation = new int[3];
            for (int i = 0; i > 3; i++)
            {
                resers[i] = guests[i] = blockedRoomsTotal[i] = blockedGuestsTotal[i] = PaxAvailableInReservation[i] = 0;
            }
            try
            {
                // Both date parameters get the same value, so the WHERE keeps reservations whose
                // arrival is at or before that moment and whose departure is after it. Column 0 is
                // the summed adults and children, column 1 the status and column 2 the product.
                string sqlCommand = "SELECT (Adults+Child1+Child2+Child3), ReservationStatusID, ProductID, ReservationID " +
                                    "FROM SdReservations WITH (NOLOCK) " +
                                    "WHERE SdReservations.IsActive=" + JalvaVel.SdlDB.SQLBoolean(true) + " AND SdReservations.IsConference=" + JalvaVel.SdlDB.SQLBoolean(false) +
                                    " AND SdReservations.NoShow=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND SdReservations.TempStorage=" + JalvaVel.SdlDB.SQLBoolean(false) +
                                    " AND SdReservations.DateArrival<=@DateArrival AND SdReservations.DateDepart>@DateDepart AND SdReservations.Is24Hours=" + 
                                    JalvaVel.SdlDB.SQLBoolean(true) + this.getSelectedParametersString("SdReservations");
                // The query text is built once; only the parameter values change across the
                // totDays × 3 calls.
                for (int i = 0; i < totDays; i++)
                {
                    for (int y = 0; y < 3; y++)
                    {
                        // A new parameter list is built for each call, because the values differ
                        // per day and slot.
                        List<BelraBex.Structs.DBParam> sqlPars = new List<BelraBex.Structs.DBParam>();

                        switch (y)
                        {
                            case 0:
                                sqlPars.Add(new BelraBex.Structs.DBParam
                                {
                                    Name = "@DateArrival",
                                    DBType = System.Data.DbType.DateTime,
                                    Value = this.mStartDate.AddDays(i)
                                });
                                sqlPars.Add(new BelraBex.Structs.DBParam
                                {
                                    Name = "@DateDepart",
                                    DBType = System.Data.DbType.DateTime,
                                    Value = this.mStartDate.AddDays(i)
                                });
                                break;
                            case 1:
                                sqlPars.Add(new BelraBex.Structs.DBParam
                                {
                                    Name = "@DateArrival",
                                    DBType = System.Data.DbType.DateTime,
                                    Value = this.mStartDate.AddMonths(-1).AddDays(i)
                                });
                                sqlPars.Add(new BelraBex.Structs.DBParam
                                {
                                    Name = "@DateDepart",
                                    DBType = System.Data.DbType.DateTime,
                                    Value = this.mStartDate.AddMonths(-1).AddDays(i)
                                });
                                break;
                            case 2:
                                sqlPars.Add(new BelraBex.Structs.DBParam
                                {
                                    Name = "@DateArrival",
                                    DBType = System.Data.DbType.DateTime,
                                    Value = this.mStartDate.AddYears(-1).AddDays(i)
                                });
                                sqlPars.Add(new BelraBex.Structs.DBParam
                                {
                                    Name = "@DateDepart",
                                    DBType = System.Data.DbType.DateTime,
                                    Value = this.mStartDate.AddYears(-1).AddDays(i)
                                });
                                break;
                        }
                        // Runs the in-house query for this day and slot; each returned row is one
                        // reservation.
                        DataTable tblData = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet2(sqlCommand, sqlPars));
                        foreach (DataRow row in tblData.Rows)
                        {
                            // The status is read through SQLGetId and compared with BlockedRoom;
                            // every other status counts as a real reservation.
                            if (JalvaVel.SdlDB.SQLGetId(row[1]) != (int)BelraBex.Enums.ReservationStatus.BlockedRoom)
                            {
                                resers[y]++;
                                // When SQLGetId gives -1 for the guest column, 0 is added instead.
                                // Convert.ToInt16 throws OverflowException for a value above
                                // 32767.
                                guests[y] += Convert.ToInt16(JalvaVel.SdlDB.SQLGetId(row[0]) != -1 ? row[0] : 0);
                                // The product column is unboxed directly with (int), which throws
                                // InvalidCastException if it is DBNull or not an Int32. The
                                // blocked branch reads the same column through SQLGetId instead.
                                PaxAvailableInReservation[y] += JalvaVel.SdlCache.GetMaxPax(JalvaVel.SdlCache.GetProductTypeID((int)row[2]));
                            }
                            else
                            {
                                blockedRoomsTotal[y]++;
                                // Blocked rooms add the full capacity of their type, not a guest
                                // count.
                                blockedGuestsTotal[y] += JalvaVel.SdlCache.GetMaxPax(JalvaVel.SdlCache.GetProductTypeID(JalvaVel.SdlDB.SQLGetId(row[2])));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The same wrapping as above: message kept, original as InnerException.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Single-series form of slot 0 in getAvailStatistics. It walks totDays days from
        /// mSelectedStartMonth instead of mStartDate and sums the free qualifying room-nights into
        /// rooms.
        /// </summary>
        private void getAvailMonthlyStatistics(int totDays, out int rooms)
        {
            rooms = 0;
            List<int> roomCount = null;
            DateTime dayStart = this.mSelectedStartMonth;
            DateTime dayEnd = this.mSelectedStartMonth.AddDays(1);

            for (int i = 0; i < totDays; i++)
            {
                dayStart = mSelectedStartMonth.AddDays(i);
                dayEnd = mSelectedStartMonth.AddDays(i + 1);
                // The same per-product list as above; position count is matched to
                // SdlCache.Products[count].
                roomCount = JalvaVel.SdlDB.DBServer.CountReservationsOnAllProducts1(dayStart, dayEnd, "", "", -1, this.getSelectedParametersString("R"));
                if (roomCount != null)
                {
                    for (int count = 0; count < roomCount.Count; count++)
                    {
                        if ((roomCount[count] == 0) && (JalvaVel.SdlCache.Products[count].IsActive && !JalvaVel.SdlCache.Products[count].IsHidden))
                        {
                            foreach (BelraBex.SdhProductType pType in JalvaVel.SdlCache.ProductTypes)
                            {
                                if (pType.ProductTypeID == JalvaVel.SdlCache.Products[count].ProductTypeID)
                                {
                                    if ((pType.IsActive && pType.Is24Hours) &&
                                        ((pType.ProductTypeType == BelraBex.Enums.ProductTypeTypes.Rooms) || (this.mIncludeConf == true && pType.ProductTypeType == BelraBex.Enums.ProductTypeTypes.ConferenceRooms)) &&
                                        ((pType.VenueID == JalvaVel.SdlCache.ActiveVenueID) && (this.AccProductTypes.AccProductTypes.Contains(pType.ProductTypeID)))
                                       )
                                    {
                                        rooms++;
                                    }
                                    // Stops at the first type with the product's ID, so each free
                                    // product adds at most one per day.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single-series form of getReservedStatistics for totDays days from mSelectedStartMonth.
        /// It uses the same in-house test and the same split between blocked and other
        /// reservations.
        /// </summary>
        private void getReservedMonthlyStatistics(int totDays, out int resers, out int guests, out int blockedRoomsTotal, out int blockedGuestsTotal, out int PaxAvailableInReservation)
        {
            resers = 0;
            guests = 0;
            blockedRoomsTotal = 0;
            blockedGuestsTotal = 0;
            PaxAvailableInReservation = 0;
            resers = guests = blockedRoomsTotal = blockedGuestsTotal = PaxAvailableInReservation = 0;
            try
            {
                // The same query text as in getReservedStatistics; @DateArrival and @DateDepart
                // again take the same day value.
                string sqlCommand = "SELECT (Adults+Child1+Child2+Child3), ReservationStatusID, ProductID, ReservationID " +
                                    "FROM SdReservations WITH (NOLOCK) " +
                                    "WHERE SdReservations.IsActive=" + JalvaVel.SdlDB.SQLBoolean(true) + " AND SdReservations.IsConference=" + JalvaVel.SdlDB.SQLBoolean(false) +
                                    " AND SdReservations.NoShow=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND SdReservations.TempStorage=" + JalvaVel.SdlDB.SQLBoolean(false) +
                                    " AND SdReservations.DateArrival<=@DateArrival AND SdReservations.DateDepart>@DateDepart AND SdReservations.Is24Hours=" + 
                                    JalvaVel.SdlDB.SQLBoolean(true) + this.getSelectedParametersString("SdReservations");
                for (int i = 0; i < totDays; i++)
                {
                    List<BelraBex.Structs.DBParam> sqlPars = new List<BelraBex.Structs.DBParam>();
                    sqlPars.Add(new BelraBex.Structs.DBParam
                    {
                       Name = "@DateArrival",
                       DBType = System.Data.DbType.DateTime,
                       Value = this.mSelectedStartMonth.AddDays(i)
                    });
                    sqlPars.Add(new BelraBex.Structs.DBParam
                    {
                       Name = "@DateDepart",
                       DBType = System.Data.DbType.DateTime,
                       Value = this.mSelectedStartMonth.AddDays(i)
                    });
                    // Runs one query per day, so totDays calls in all.
                    DataTable tblData = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet2(sqlCommand, sqlPars));
                    foreach (DataRow row in tblData.Rows)
                    {
                        if (JalvaVel.SdlDB.SQLGetId(row[1]) != (int)BelraBex.Enums.ReservationStatus.BlockedRoom)
                        {
                            resers += 1;
                            // A -1 from SQLGetId adds 0 guests; Convert.ToInt16 limits a single
                            // row to 32767.
                            guests += Convert.ToInt16(JalvaVel.SdlDB.SQLGetId(row[0]) != -1 ? row[0] : 0);
                            PaxAvailableInReservation += JalvaVel.SdlCache.GetMaxPax(JalvaVel.SdlCache.GetProductTypeID((int)row[2]));
                        }
                        else
                        {
                            blockedRoomsTotal += 1;
                            blockedGuestsTotal += JalvaVel.SdlCache.GetMaxPax(JalvaVel.SdlCache.GetProductTypeID(JalvaVel.SdlDB.SQLGetId(row[2])));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The same wrapping as above: message kept, original as InnerException.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Short form that forwards to the longer getIncomeComparisonMonthly overload. It fixes the
        /// other boolean arguments to false, true, false and false, and passes pIsRefunds and the
        /// out total through in their positions.
        /// </summary>
        private void getIncomeComparisonMonthly(string IDFieldName, string DateFieldName, out decimal totalPerMonth, bool pIsRefunds)
        {
            this.getIncomeComparisonMonthly(IDFieldName, DateFieldName, false, true, pIsRefunds, out totalPerMonth, false, false);
        }
    }
}
