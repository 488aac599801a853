/*
 * Builds a two-part spreadsheet report for the date range chosen on the form: a list of bookings
 * and, below it, a list of cancelled bookings. Two SQL queries run first. Each filters on arrival
 * date when filterByArrivalCheckBox is ticked; otherwise the bookings query uses the creation date
 * and the cancellations query uses the cancellation date. The range is passed as whole-day
 * parameters. The rows are then written cell by cell into mExcelView. Bookings start from the
 * shared counter mRow, and cancellations start at mCancelledRow, which picks up where the bookings
 * end. Both queries return columns that are read back by position, so a SELECT list and the index
 * reads that use it must change together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;

namespace ZenviDex
{
	public partial class SuhReservations : FormTemplate
    {

        /// <summary>
        /// Both queries run before any cell is written, and both sit outside the try block below,
        /// so a database failure reaches the caller unwrapped and leaves the sheet untouched.
        /// Writing starts one row below the value mRow holds on entry.
        /// </summary>
        private void BookingsAndCancellations()
        {
            string cFrom = "";
            // Only the date parts of both picker values are used; the parameters below replace
            // their times.
            DateTime dStart = StartDateTimePicker.Value, dEnd = EndDateTimePicker.Value;

            string strSQL = "";
            // The names returned by SdlCache.GetSharedTableName for contacts and accounts are
            // concatenated straight into the SQL text, as is each enum value cast to int. Only the
            // dates travel as parameters.
            cFrom = SdlCache.GetSharedTableName("SdContacts");

            // Column positions in this SELECT are read back by index below, so they must stay in
            // this order. The two "guest" aliases are at positions 4 (last name) and 8 (guest-paid
            // total). 15 is the room total not cancelled. 16 is guest-nights. 17 is cancelled room
            // charges whose reason matches the booking's. 18 is IsActive. 19 is the conference
            // total, less cancelled charges for an active booking. 20 is cancelled room charges
            // from the linked conference reservation. 21 and 22 are restaurant totals, not
            // cancelled and cancelled.
            strSQL = "SELECT SdReservations.ReservationID,(SELECT Description from SdlProducts (NOLOCK) where ProductID = SdReservations.ProductID) as Description" +
                ",SdReservations.DateArrival" +
                ",SdReservations.DateDepart" +
                ",(SELECT ISNULL(" + cFrom + ".Lastname,'') FROM " + cFrom + " (NOLOCK) WHERE " + cFrom + ".Contactid=SdReservations.ContactID) AS guest" +
                ",SdReservations.Adults" +
                ",(SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3) AS children" +
                ",(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdReservations.Other_AccountID) AS account" +
                ",(SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.AccountID IS NULL) AS guest" +
                ",(SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.AccountID IS NOT NULL) AS comp" +
                ",(SELECT (ISNULL(SdUsers.Lastname,'') + ' ' + ISNULL(SdUsers.Firstname,'')) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID=SdReservations.Cancel_UserID) AS username" +
                ",SdlReferals.Name" +
                ",SdReservations.DateCreated" +
                ",CancelDate" +
                ",CancelReason" +
                ",(SELECT SUM(T.Amount) FROM SdTransactions T WHERE Cancel_TransactionID IS NULL AND T.ReservationID = SdReservations.ReservationID AND (((SELECT SdlProducts.ProductTypeID FROM SdlProducts(NOLOCK) WHERE SdlProducts.ProductID = T.ProductID) IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes(NOLOCK) WHERE SdlProductTypes.ProductTypeType = " + (int)ProductTypeTypes.IsAccommodation + "))))" +
                ",(SELECT SUM((DATEDIFF(D, BNResers.DateArrival, BNResers.DateDepart) * (BNResers.Adults + BNResers.Child1 + BNResers.Child2 + BNResers.Child3))) FROM SdReservations AS BNResers (NOLOCK) WHERE BNResers.ReservationID=SdReservations.ReservationID)" +
                ",(SELECT SUM(T.Amount) FROM SdTransactions T WHERE Cancel_TransactionID IS NOT NULL AND T.ReservationID = SdReservations.ReservationID AND ((T.ChangeReason = SdReservations.CancelReason) OR(T.ChangeReason = 'Reservation was Auto-canceled by system, based on auto cancel settings.' AND SdReservations.CancelReason = 'Auto-canceled by system, based on auto cancel settings.')) AND (((SELECT SdlProducts.ProductTypeID FROM SdlProducts(NOLOCK) WHERE SdlProducts.ProductID = T.ProductID) IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes(NOLOCK) WHERE SdlProductTypes.ProductTypeType = " + (int)ProductTypeTypes.IsAccommodation + "))))" +
                ",SdReservations.IsActive " +
                ",(SELECT SUM(T.Amount) FROM SdTransactions T WHERE (Cancel_TransactionID IS NULL OR SdReservations.IsActive = 0) AND T.ReservationID = SdReservations.ReservationID AND (((SELECT SdlProducts.ProductTypeID FROM SdlProducts(NOLOCK) WHERE SdlProducts.ProductID = T.ProductID) IN(SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes(NOLOCK) WHERE SdlProductTypes.ProductTypeType= " + (int)ProductTypeTypes.IsConference + ")))) " +
                ",(SELECT SUM(T.Amount) FROM SdTransactions T WHERE T.ReservationID = SdReservations.Conf_ReservationID AND T.ProductID = SdReservations.ProductID AND T.Cancel_TransactionID IS NOT NULL AND SdReservations.IsConfRoom = 0 AND SdReservations.IsConference = 0  AND (((SELECT SdlProducts.ProductTypeID FROM SdlProducts(NOLOCK) WHERE SdlProducts.ProductID = T.ProductID) IN(SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes(NOLOCK) WHERE SdlProductTypes.ProductTypeType= " + (int)ProductTypeTypes.IsAccommodation + "))))" +
                ",(SELECT SUM(T.Amount) FROM SdTransactions T WHERE Cancel_TransactionID IS NULL AND T.ReservationID = SdReservations.ReservationID AND (((SELECT SdlProducts.ProductTypeID FROM SdlProducts(NOLOCK) WHERE SdlProducts.ProductID = T.ProductID) IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes(NOLOCK) WHERE SdlProductTypes.ProductTypeType = " + (int)ProductTypeTypes.NonAccommodation + "))))" +
                ",(SELECT SUM(T.Amount) FROM SdTransactions T WHERE Cancel_TransactionID IS NOT NULL AND T.ReservationID = SdReservations.ReservationID AND (((SELECT SdlProducts.ProductTypeID FROM SdlProducts(NOLOCK) WHERE SdlProducts.ProductID = T.ProductID) IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes(NOLOCK) WHERE SdlProductTypes.ProductTypeType = " + (int)ProductTypeTypes.NonAccommodation + "))))" +
                " FROM SdReservations (NOLOCK) INNER JOIN SdlReferals (NOLOCK) ON SdlReferals.ReferalID=SdReservations.ReferalID WHERE ";

            // With the checkbox ticked, the bookings list is bounded by arrival date; otherwise it
            // is bounded by creation date. Both bounds are inclusive.
            if (filterByArrivalCheckBox.Checked)
                strSQL += "SdReservations.DateArrival>=@StartDate AND SdReservations.DateArrival<=@EndDate";
            else
                strSQL += "SdReservations.DateCreated>=@StartDate AND SdReservations.DateCreated<=@EndDate";

            // The filters and sort are added to a copy, so strSQL keeps only the SELECT and its
            // date clause.
            string tmpString = "";
            tmpString = strSQL;
            // IsActive is not tested here, so active and cancelled reservations both pass. A
            // cancelled booking in range can appear in this list and again in the cancelled list.
            // No-shows, conference-room reservations and waitlisted reservations are left out.
            tmpString += " AND SdReservations.NoShow =" + SdlDB.SQLBoolean(false) + " AND SdReservations.IsConfRoom =" + SdlDB.SQLBoolean(false) + " AND SdReservations.ReservationStatusID !=" + (int)ReservationStatus.Waitlist;
            // The sort key follows the same checkbox as the date filter, so rows come out in order
            // of the date that bounded them.
            if (filterByArrivalCheckBox.Checked)
                tmpString += " ORDER BY SdReservations.DateArrival ASC";
            else
                tmpString += " ORDER BY SdReservations.DateCreated ASC";

            // Each parameter name must match a placeholder in the WHERE clause above, and each
            // value is bound as a typed DateTime.
            List<BelraBex.Structs.DBParam> pArray = new List<BelraBex.Structs.DBParam>();
            BelraBex.Structs.DBParam dbParam;

            dbParam = new BelraBex.Structs.DBParam();
            dbParam.Name = "@StartDate";
            dbParam.DBType = DbType.DateTime;
            // The start is cut to midnight, so a booking at any time on the first day passes the
            // >= test.
            dbParam.Value = dStart.Date;
            pArray.Add(dbParam);


            dbParam = new BelraBex.Structs.DBParam();
            dbParam.Name = "@EndDate";
            dbParam.DBType = DbType.DateTime;
            // The end becomes the last whole second of the chosen day, so the <= test keeps the
            // whole day. An end picker value of 09:15 becomes 23:59:59 of that same day.
            dbParam.Value = dEnd.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            pArray.Add(dbParam);

            // GetDataSet2 runs the query with its parameters, and GetDataSetTable takes the table
            // whose rows the first loop below reads by index.
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(tmpString, pArray));

            string strSQL1 = "";
            strSQL1 = "";
            cFrom = SdlCache.GetSharedTableName("SdContacts");

            // Columns 0 to 14 match the first query, and from 15 on they differ. 15 is cancelled
            // room charges whose reason matches the booking's, and 16 is guest-nights. 17 is
            // cancelled conference charges with reason 'Conference Cancelled' or the auto-cancel
            // pair. 18 is cancelled room charges on the linked conference reservation. 19 is
            // cancelled non-accommodation charges matching the booking's reason, and 20 is those
            // with 'Conference Cancelled' or the auto-cancel pair. In that pair, the transaction
            // and booking reasons are worded differently and are matched together.
            strSQL1 = "SELECT SdReservations.ReservationID,(SELECT Description from SdlProducts (NOLOCK) where ProductID = SdReservations.ProductID) as Description" +
                            ",SdReservations.DateArrival" +
                            ",SdReservations.DateDepart" +
                            ",(SELECT ISNULL(" + cFrom + ".Lastname,'') FROM " + cFrom + " (NOLOCK) WHERE " + cFrom + ".Contactid=SdReservations.ContactID) AS guest" +
                            ",SdReservations.Adults" +
                            ",(SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3) AS children" +
                            ",(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdReservations.Other_AccountID) AS account" +
                            ",(SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.AccountID IS NULL) AS guest" +
                            ",(SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.AccountID IS NOT NULL) AS comp" +
                            ",(SELECT (ISNULL(SdUsers.Lastname,'') + ' ' + ISNULL(SdUsers.Firstname,'')) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID=SdReservations.Cancel_UserID) AS username" +
                            ",SdlReferals.Name" +
                            ",SdReservations.DateCreated" +
                            ",CancelDate" +
                            ",CancelReason" +
                            ",(SELECT SUM(T.Amount) FROM SdTransactions T WHERE Cancel_TransactionID IS NOT NULL AND T.ReservationID = SdReservations.ReservationID AND ((T.ChangeReason = SdReservations.CancelReason) OR(T.ChangeReason = 'Reservation was Auto-canceled by system, based on auto cancel settings.' AND SdReservations.CancelReason = 'Auto-canceled by system, based on auto cancel settings.')) AND (((SELECT SdlProducts.ProductTypeID FROM SdlProducts(NOLOCK) WHERE SdlProducts.ProductID = T.ProductID) IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes(NOLOCK) WHERE SdlProductTypes.ProductTypeType =" + (int)ProductTypeTypes.IsAccommodation + "))))" +
                            ",(SELECT SUM((DATEDIFF(D, BNResers.DateArrival, BNResers.DateDepart) * (BNResers.Adults + BNResers.Child1 + BNResers.Child2 + BNResers.Child3))) FROM SdReservations AS BNResers (NOLOCK) WHERE BNResers.ReservationID=SdReservations.ReservationID) " +
                            ",(SELECT SUM(T.Amount) FROM SdTransactions T WHERE Cancel_TransactionID IS NOT NULL AND T.ReservationID = SdReservations.ReservationID AND (" +
                            "(T.ChangeReason = 'Conference Cancelled') OR(T.ChangeReason = 'Reservation was Auto-canceled by system, based on auto cancel settings.' AND SdReservations.CancelReason = 'Auto-canceled by system, based on auto cancel settings.')) AND(((SELECT SdlProducts.ProductTypeID FROM SdlProducts(NOLOCK) WHERE SdlProducts.ProductID = T.ProductID) IN(SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes(NOLOCK) WHERE SdlProductTypes.ProductTypeType =" + (int)ProductTypeTypes.IsConference + ")))) " +
                            ",(SELECT SUM(T.Amount) FROM SdTransactions T WHERE T.ReservationID = SdReservations.Conf_ReservationID AND T.ProductID = SdReservations.ProductID AND T.Cancel_TransactionID IS NOT NULL AND SdReservations.IsConfRoom = 0 AND SdReservations.IsConference = 0  AND (((SELECT SdlProducts.ProductTypeID FROM SdlProducts(NOLOCK) WHERE SdlProducts.ProductID = T.ProductID) IN(SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes(NOLOCK) WHERE SdlProductTypes.ProductTypeType= " + (int)ProductTypeTypes.IsAccommodation + "))))" +
                            ",(SELECT SUM(T.Amount) FROM SdTransactions T WHERE Cancel_TransactionID IS NOT NULL AND T.ReservationID = SdReservations.ReservationID AND ((T.ChangeReason = SdReservations.CancelReason) OR(T.ChangeReason = 'Reservation was Auto-canceled by system, based on auto cancel settings.' AND SdReservations.CancelReason = 'Auto-canceled by system, based on auto cancel settings.')) AND (((SELECT SdlProducts.ProductTypeID FROM SdlProducts(NOLOCK) WHERE SdlProducts.ProductID = T.ProductID) IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes(NOLOCK) WHERE SdlProductTypes.ProductTypeType =" + (int)ProductTypeTypes.NonAccommodation + ")))) " +
                            ",(SELECT SUM(T.Amount) FROM SdTransactions T WHERE Cancel_TransactionID IS NOT NULL AND T.ReservationID = SdReservations.ReservationID AND ((T.ChangeReason = 'Conference Cancelled') OR(T.ChangeReason = 'Reservation was Auto-canceled by system, based on auto cancel settings.' AND SdReservations.CancelReason = 'Auto-canceled by system, based on auto cancel settings.')) AND (((SELECT SdlProducts.ProductTypeID FROM SdlProducts(NOLOCK) WHERE SdlProducts.ProductID = T.ProductID) IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes(NOLOCK) WHERE SdlProductTypes.ProductTypeType =" + (int)ProductTypeTypes.NonAccommodation + "))))" +
                            " FROM SdReservations (NOLOCK) INNER JOIN SdlReferals (NOLOCK) ON SdlReferals.ReferalID=SdReservations.ReferalID WHERE ";

            // In the cancelled list, the date filter falls back to the cancellation date rather
            // than the creation date. Both bounds are inclusive.
            if (filterByArrivalCheckBox.Checked)
                strSQL1 += "SdReservations.DateArrival>=@Start AND SdReservations.DateArrival<=@End";
            else
                strSQL1 += "SdReservations.CancelDate>=@Start AND SdReservations.CancelDate<=@End";

            tmpString = "";
            tmpString = strSQL1;
            // Only inactive reservations are kept here. The same no-show, conference-room and
            // waitlist exclusions as in the bookings list also apply.
            tmpString += " AND SdReservations.IsActive =" + SdlDB.SQLBoolean(false) + " AND SdReservations.NoShow = " + SdlDB.SQLBoolean(false) + " AND SdReservations.IsConfRoom =" + SdlDB.SQLBoolean(false) + " AND SdReservations.ReservationStatusID !=" + (int)ReservationStatus.Waitlist;
            if (filterByArrivalCheckBox.Checked)
                tmpString += " ORDER BY SdReservations.DateArrival ASC";
            else
                tmpString += " ORDER BY SdReservations.CancelDate ASC";

            // A fresh list is built because this query names its placeholders @Start and @End. The
            // values are the same whole-day bounds as before.
            pArray = new List<BelraBex.Structs.DBParam>();

            dbParam = new BelraBex.Structs.DBParam();
            dbParam.Name = "@Start";
            dbParam.DBType = DbType.DateTime;
            dbParam.Value = dStart.Date;
            pArray.Add(dbParam);


            dbParam = new BelraBex.Structs.DBParam();
            dbParam.Name = "@End";
            dbParam.DBType = DbType.DateTime;
            dbParam.Value = dEnd.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            pArray.Add(dbParam);

            DataTable dt1 = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(tmpString, pArray));

            // Any exception raised while cells are written is caught and rethrown below.
            try
            {
                // Moves past the row mRow points to on entry, so the first booking goes on the
                // next row.
                mRow++;
                foreach (DataRow dr in dt.Rows)
                {
                    // mCol restarts at column 1 for each row, and every setCellValue
                    // post-increments it. Each cell therefore lands one column right of the
                    // previous one, and inserting or removing a cell shifts every later column.
                    mCol = 1;

                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[0]));

                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[1]));

                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[2]).ToString());

                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[3]).ToString());

                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[4]));

                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Center);
                    // Adults (position 5) and children (position 6, the sum of three child counts)
                    // are written through SQLGetId and centred.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[5]));

                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Center);
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[6]));

                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                    // When the account name at position 7 reads as empty, the cell shows 'Guest'
                    // instead.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[7]) != "" ? SdlDB.SQLGetString(dr[7]) : "Guest");

                    // The currency format is set on the whole column on every row. Position 8 is
                    // the guest-paid total and position 9 the comp total. Both sum only
                    // uncancelled transactions, split by whether the transaction carries an
                    // account.
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[8]));
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[9]));


                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                    // Position 10 is the cancelling user's last name then first name, and position
                    // 11 is the referral name. Because of the inner join, a reservation without a
                    // matching referral row is returned by neither query.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[10]));

                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[11]));

                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                    // Position 12 is the creation date, which gets a dd/MM/yyyy cell format.
                    mExcelView.setCellFormat(mRow, mCol, "dd/MM/yyyy");
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[12]).ToString());

                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                    // The room column prefers position 20, the cancelled room charges on the
                    // linked conference reservation. When that is 0, an active booking shows its
                    // uncancelled room total (15) and an inactive one shows its cancelled room
                    // charges (17). For example, 20 = 0 on an active booking with 15 = 450 writes
                    // 450, while 20 = 120 writes 120 either way.
                    if (SdlDB.SQLGetDecimal(dr[20]) != 0)
                    {
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[20]));
                    }
                    else
                    {
                        if (SdlDB.SQLGetBoolean(dr[18]))
                        {
                            // if active
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[15]));
                        }
                        else
                        {
                            //if not active
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[17]));
                        }
                    }
                    // Position 16 is guest-nights: days from arrival to departure times adults
                    // plus children. A three-night stay for two adults and one child gives 3 × 3 =
                    // 9.
                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[16]));

                    // conference
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    // Position 19 already depends on IsActive. For an active booking it sums only
                    // uncancelled conference charges; for an inactive one it includes cancelled
                    // charges too.
                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[19]));

                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);

                    // The last column holds the non-accommodation total: uncancelled (21) for an
                    // active booking, cancelled (22) for an inactive one.
                    if (SdlDB.SQLGetBoolean(dr[18]))
                    {
                        // if active
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[21]));
                    }
                    else
                    {
                        //if not active
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[22]));
                    }
                    // Each booking takes exactly one row, so mRow ends one past the last booking.
                    mRow++;
                }
                // print header info for cancelled bookings
                mCancelledRow = mRow;
                // mCancelledRow is set to the row after the bookings before this call and moved
                // down one afterwards, so the first cancelled booking goes on the following row.
                printCancelledBookingsHeaderInfo();
                mCancelledRow++;
                // These rows come from the second query, whose positions from 15 on differ from
                // the first query's.
                foreach (DataRow dr in dt1.Rows)
                {
                    // Cancelled reservations whose reason reads as empty are skipped.
                    // mCancelledRow advances only for written rows, so the list has no gaps.
                    if (SdlDB.SQLGetString(dr[14]) != "")
                    {
                        // mCol restarts at column 1 per written row, as in the bookings loop.
                        mCol = 1;

                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetId(dr[0]));

                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetString(dr[1]));

                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetDateTime(dr[2]).ToString());

                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetDateTime(dr[3]).ToString());

                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetString(dr[4]));

                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Center);
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetId(dr[5]));

                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Center);
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetId(dr[6]));

                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetString(dr[7]) != "" ? SdlDB.SQLGetString(dr[7]) : "Guest");

                        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Right);
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetDecimal(dr[8]));
                        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Right);
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetDecimal(dr[9]));


                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetString(dr[10]));

                        // From here the column order differs from the bookings list. The
                        // cancellation date (13) and reason (14) follow the cancelling user, then
                        // come the referral (11) and creation date (12).
                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetDateTime(dr[13]).ToString());

                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetString(dr[14]));

                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetString(dr[11]));

                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Left);
                        mExcelView.setCellFormat(mCancelledRow, mCol, "dd/MM/yyyy");
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetDateTime(dr[12]).ToString());

                        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Right);
                        // Room charges prefer position 18, the cancelled room charges on the
                        // linked conference reservation, and fall back to position 15, the
                        // cancelled room charges matching the booking's reason. For example, 18 =
                        // 0 with 15 = 300 writes 300.
                        if (SdlDB.SQLGetDecimal(dr[18]) != 0)
                        {
                            mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetDecimal(dr[18]));
                        }
                        else
                        {
                            mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetDecimal(dr[15]));
                        }
                        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Right);
                        // Position 17 holds cancelled conference charges whose reason is
                        // 'Conference Cancelled' or the auto-cancel pair.
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetDecimal(dr[17]));

                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Left);
                        // Guest-nights come after the conference column here, one column later
                        // than in the bookings list.
                        mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetId(dr[16]));

                        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                        mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Right);
                        // Non-accommodation charges prefer position 20 ('Conference Cancelled' or
                        // auto-cancel) and fall back to 19, the charges matching the booking's own
                        // cancel reason.
                        if (SdlDB.SQLGetDecimal(dr[20]) != 0)
                        {
                            mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetDecimal(dr[20]));
                        }
                        else
                        {
                            mExcelView.setCellValue(mCancelledRow, mCol++, SdlDB.SQLGetDecimal(dr[19]));
                        }
                        // Only a written row moves the cursor down, so the next cancelled booking
                        // lands directly below.
                        mCancelledRow++;
                    }

                }
                
                // The sheet is shown only after both lists are written. An exception before this
                // point means this method never shows it.
                mExcelView.showExcel();
            }
            catch (Exception e)
            {
                // The rethrown exception is a plain Exception with the same message and the
                // original as its InnerException. Callers catching a specific type must inspect
                // InnerException.
                throw new Exception(e.Message, e);
            }
        }
    }
}
