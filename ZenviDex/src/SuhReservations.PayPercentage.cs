/*
 * Builds a spreadsheet report of reservations that compares the payments on each one with its
 * accommodation charge, and with its conference charge when IncConfResCheckBox is ticked. The
 * header row is written first, and the column numbers of the Accom, Conference and Payment columns
 * are recorded along the way. One SQL query then returns a row per reservation or group head
 * within mStartDate–mEndDate, and each result row is copied into the sheet with a Payment %
 * formula. A totals row follows at the end. The method shares the cursor fields mRow and mCol and
 * the mExcelView sheet with the rest of the form, and leaves mRow on the totals row or, if there
 * were no data rows, on the first empty row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;
using DorraVan;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class SuhReservations : FormTemplate
    {
        #region PayPercentage

        // -----------------------------------------------------------------
        // PayPercentage
        // -----------------------------------------------------------------
        private void PayPercentage()
        {
            // The column variables hold 1-based sheet columns recorded while the header is laid
            // out, so that row formulas can refer to the Accom, Conference and Payment cells by
            // position; iConfCol stays 0 when conference charges are off.
            int iFirstRow = 0;
            int iLastRow = 0;
            int iLastCol = 0;
            int iAccomCol = 0;
            int iConfCol = 0;
            int iPaymentCol = 0;
            string sNum, sDen;
            string formula;

            try
            {
                mExcelView.setPageOrientation(false);
                mCol = 1;
                // mRow is advanced before anything is written, so the header lands on the row
                // after whatever the caller last used.
                mRow++;

                mExcelView.setRowFontBold(mRow);

                mExcelView.setColWidth(mCol, 8);
                mExcelView.setCellValue(mRow, mCol, "Folio");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                mExcelView.setColWidth(mCol, 8);
                mExcelView.setCellValue(mRow, mCol, "Room");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                mExcelView.setColWidth(mCol, 10);
                mExcelView.setCellValue(mRow, mCol, "Room Type");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol, "Booked By");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, "Pay Responsebility");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                mExcelView.setColWidth(mCol, 20);
                mExcelView.setCellValue(mRow, mCol, "Guest");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, "Group"); 
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                mExcelView.setColWidth(mCol, 12);
                mExcelView.setCellValue(mRow, mCol, "Number of rooms");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, "Created");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                mExcelView.setColWidth(mCol, 13);
                mExcelView.setCellValue(mRow, mCol, "Arrival");
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                mExcelView.setColWidth(mCol, 13);
                mExcelView.setCellValue(mRow, mCol, "Departure");
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                mExcelView.setColWidth(mCol, 8);
                mExcelView.setCellValue(mRow, mCol, "Pax");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                // Accom Charge.
                iAccomCol = mCol;
                // Accom Charge becomes column 13 because twelve descriptive columns come before
                // it; the hard-coded start of the totals row depends on this.
                mExcelView.setColWidth(mCol, 13);
                mExcelView.setColFormat(mCol, "R0.00");
                mExcelView.setCellValue(mRow, mCol, "Accom Charge");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                // Conference Charge.
                if (IncConfResCheckBox.Checked)
                {
                    // The Conference column exists only when the checkbox is ticked, and it pushes
                    // Payment, Payment % and Remarks one column to the right; every later
                    // positional write checks the same checkbox so data cells stay under their
                    // headers.
                    iConfCol = mCol;
                    mExcelView.setColWidth(mCol, 13);
                    mExcelView.setColFormat(mCol, "R0.00");
                    mExcelView.setCellValue(mRow, mCol, "Conference Charge");
                    mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                }

                // Payment.

                iPaymentCol = mCol;
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColWidth(mCol, 13);
                mExcelView.setColFormat(mCol, "R0.00");
                mExcelView.setCellValue(mRow, mCol, "Payment");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                // Payment Col.
                mExcelView.setColWidth(mCol, 10);
                // The formulas put a fraction in this column, and the "0.00%" format shows 0.25 as
                // 25.00%.
                mExcelView.setColFormat(mCol, "0.00%");
                mExcelView.setCellValue(mRow, mCol, "Payment %");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                mExcelView.setColWidth(mCol, 30);
                mExcelView.setCellValue(mRow, mCol, "Remarks");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                // iLastCol is 16 without the conference column and 17 with it, and it bounds the
                // borders drawn under the header and under the last data row.
                iLastCol = mCol - 1;
                mExcelView.setBordersThin(mRow, 1, mRow, iLastCol, System.Drawing.Color.Black);

                // ------------------------------------------------------------

                mCol = 1;
                mRow++;
                var SQLStatement = new System.Text.StringBuilder();
                SQLStatement.Append(" SELECT SdReservations.ReservationID");
                SQLStatement.Append(",SdlProducts.Name");
                SQLStatement.Append(",case when SdReservations.IsConference = 1 then SdReservations.GroupName else SdlProductTypes.Description end");
                // Both account lookups return '< Guest >' when the reservation has no linked
                // account.
                SQLStatement.Append(",ISNULL((SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdReservations.Other_AccountID), '< Guest >')");
                SQLStatement.Append(",ISNULL((SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdReservations.Agent_AccountID),  '< Guest >')");
                SQLStatement.Append(",C1.FirstName + ' ' + C1.LastName");
                SQLStatement.Append(",SdReservations.GroupName");                
                // A group head that is also charge master counts every reservation whose
                // Group_ReservationID points at it, which includes itself; any other row counts as
                // one room.
                SQLStatement.Append(",case when (SdReservations.Group_ReservationID = SdReservations.ReservationID AND SdReservations.ChargeMaster = " + SdlDB.SQLBoolean(true) + ") then (SELECT COUNT (*) FROM SdReservations R (NOLOCK) WHERE R.Group_ReservationID = SdReservations.ReservationID) else 1 end ");                
                SQLStatement.Append(",SdReservations.DateCreated");
                SQLStatement.Append(",SdReservations.DateArrival");
                SQLStatement.Append(",SdReservations.DateDepart");
                // For a charge master in a group, Pax is the sum of adults and children across all
                // reservations sharing its Group_ReservationID; otherwise only the row's own
                // counts are added.
                SQLStatement.Append(",(CASE WHEN SdReservations.ChargeMaster = " + SdlDB.SQLBoolean(true) + " AND SdReservations.Group_ReservationID IS NOT NULL THEN (SELECT SUM(X.Adults + X.Child1 + X.Child2 + X.Child3) FROM " + SdlCache.GetSharedTableName("SdReservations") + " X WHERE X.Group_ReservationID = SdReservations.Group_ReservationID ) ELSE   (SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3) END)");
                // Accommodation total: uncancelled transactions that are neither payments nor
                // expenses and whose product type has ProductTypeType 0, plus any levy
                // transactions, with 0 when none match.
                SQLStatement.Append(",isnull((SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE SdTransactions.ReservationID = SdReservations.ReservationID AND SdTransactions.PaymentTypeID IS NULL AND SdTransactions.ExpenseTypeID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL AND (((SELECT SdlProducts.ProductTypeID FROM SdlProducts(NOLOCK) WHERE SdlProducts.ProductID = SdTransactions.ProductID) IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes(NOLOCK) WHERE SdlProductTypes.ProductTypeType = 0)) OR SdTransactions.LevyID IS NOT NULL)),0)");
                // Conference total uses the same rules but for ProductTypeType 2, and levies are
                // not added here.
                SQLStatement.Append(",isnull((SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE SdTransactions.ReservationID = SdReservations.ReservationID AND SdTransactions.PaymentTypeID IS NULL AND SdTransactions.ExpenseTypeID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL AND((SELECT SdlProducts.ProductTypeID FROM SdlProducts(NOLOCK) WHERE SdlProducts.ProductID = SdTransactions.ProductID) IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes(NOLOCK) WHERE SdlProductTypes.ProductTypeType = 2))),0)");
                // Payment total: every uncancelled transaction that has a PaymentTypeID, with 0
                // when there are none.
                SQLStatement.Append(", isnull((SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) WHERE SdTransactions.ReservationID = SdReservations.ReservationID AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.Cancel_TransactionID IS NULL),0)");
                SQLStatement.Append(",SdReservations.Remarks");
                SQLStatement.Append(" FROM SdReservations (NOLOCK)");
                SQLStatement.Append(" INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " C1 (NOLOCK) ON C1.ContactID = SdReservations.ContactID");
                SQLStatement.Append(" LEFT JOIN SdlProducts (NOLOCK) ON SdReservations.ProductID = SdlProducts.ProductID");
                SQLStatement.Append(" LEFT JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID = SdlProductTypes.ProductTypeID");
                // Only stays that lie wholly inside the date window are included; inactive
                // reservations, conference rooms and contacts with the last name 'Out of Service'
                // are left out.
                SQLStatement.Append(" WHERE SdReservations.DateArrival >= @StartDate AND SdReservations.DateDepart <= @EndDate AND SdReservations.IsActive = " + SdlDB.SQLBoolean(true) + " AND SdReservations.IsConfRoom = " + SdlDB.SQLBoolean(false) + " AND C1.Lastname != 'Out of Service' ");
                // Ungrouped reservations, group charge-master rows and rows of groups without a
                // charge master pass this filter. Each is one spreadsheet row.
                SQLStatement.Append(" AND ((SdReservations.Group_ReservationID IS NULL OR (SdReservations.ReservationID = SdReservations.Group_ReservationID AND SdReservations.ChargeMaster = " + SdlDB.SQLBoolean(true) + ")) OR (SdReservations.Group_ReservationID IS NOT NULL AND SdReservations.ChargeMaster = " + SdlDB.SQLBoolean(false) + " AND NOT EXISTS (SELECT 1 FROM SdReservations M (NOLOCK) WHERE M.ReservationID = SdReservations.Group_ReservationID AND M.ReservationID <> SdReservations.ReservationID AND M.ChargeMaster = " + SdlDB.SQLBoolean(true) + ")))");
                // A reservation linked to a conference is kept only if it is ungrouped or is its
                // own group head, so conference group members are not listed separately.
                SQLStatement.Append(" AND (SdReservations.Conf_ReservationID IS NULL OR SdReservations.Group_ReservationID IS NULL OR SdReservations.ReservationID = SdReservations.Group_ReservationID)");
                if (!IncConfResCheckBox.Checked)
                {
                    // With the checkbox cleared, conference reservations are dropped as well as
                    // the Conference column.
                    SQLStatement.Append(" AND SdReservations.IsConference = " + SdlDB.SQLBoolean(false));
                }
                // Ordering by ReservationID gives a stable folio order down the sheet.
                SQLStatement.Append(" ORDER BY SdReservations.ReservationID");

                List<DBParam> DBP = new List<DBParam>();
                DBParam DBVal = new DBParam();

                DBVal.Name = "@StartDate";
                DBVal.DBType = System.Data.DbType.DateTime;
                // Both dates are cut to midnight, so a departure stored with a time after midnight
                // on the end date falls outside the DateDepart <= @EndDate test.
                DBVal.Value = mStartDate.Date;
                DBP.Add(DBVal);

                DBVal = new DBParam();
                DBVal.Name = "@EndDate";
                DBVal.DBType = System.Data.DbType.DateTime;
                DBVal.Value = mEndDate.Date;
                DBP.Add(DBVal);

                // A null table skips all the rows and the totals, which leaves only the header.
                var dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(SQLStatement.ToString(), DBP));

                if (dt != null)
                {
                    // iFirstRow marks the first data row and is used both by the empty check and
                    // by the totals ranges.
                    iFirstRow = mRow;
                    foreach (System.Data.DataRow dr in dt.Rows)
                    {
                        mCol = 1;
                        // Query columns 0–12 go straight into sheet columns 1–13 in order, so the
                        // SELECT list and the header must keep the same order.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[0]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[1]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[2]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[3]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[4]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[5]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[6]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[7]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[8]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[9]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[10]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[11]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[12]));
                        if (IncConfResCheckBox.Checked)
                        {
                            // Query column 13 is written only when the Conference column exists,
                            // which keeps the later cells aligned.
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[13]));
                        }

                        // Query column 14 is the payment total, even though the variable name says
                        // accommodation.
                        var TotalAccomPaid = SdlDB.SQLGetDecimal(dr[14]);

                        // A zero payment is written as the text "0.00", and any other amount as
                        // its decimal string.
                        mExcelView.setCellValue(mRow, mCol++, TotalAccomPaid == 0 ? "0.00" : TotalAccomPaid.ToString());
                        sNum = mExcelView.getCellName(mRow, iPaymentCol);
                        sDen = mExcelView.getCellName(mRow, iAccomCol);
                        if (IncConfResCheckBox.Checked)
                        {
                            // With conference charges, the denominator is the sum of the
                            // Conference and Accom cells in brackets, so the division applies to
                            // their total.
                            sDen = "(" + mExcelView.getCellName(mRow, iConfCol) + "+" + mExcelView.getCellName(mRow, iAccomCol) + ")";
                        }
                        // The formula yields 0 when the payment or the denominator is zero, which
                        // avoids a division error; otherwise it divides payment by charge and
                        // negates the result, so a payment of -250 against a charge of 1000 gives
                        // 0.25, shown as 25.00%.
                        string guardFormula = "=IF(SUM(" + sNum + " = 0),0, IF(SUM(" + sDen + " = 0),0,SUM((" + (sNum + " / " + sDen) + ") * -1)))";
                        mExcelView.setCellSumFormula1(mRow, mCol++, guardFormula);
                        // Remarks from query column 15 go into the last header column.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[15]));
                        mExcelView.setCellValue(mRow, mCol++, "");
                        mExcelView.setCellValue(mRow, mCol++, "");

                        mRow++;
                    }

                    // When the query returned no rows, the method stops before drawing a bottom
                    // border or writing a totals row.
                    if (mRow == iFirstRow)
                        return;

                    iLastRow = mRow - 1;
                    // Borders the last data row, which iLastRow points at.
                    mExcelView.setBordersThin(mRow - 1, 1, mRow - 1, iLastCol, System.Drawing.Color.Black);

                    // mRow now sits on the row after the data and becomes the totals row; it is
                    // not advanced again, so the caller continues from this row.
                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                    mExcelView.setRowFontBold(mRow);

                    // The "Total" label goes in column 12 (Pax) so that the sums start at column
                    // 13, which equals iAccomCol; adding a column before Accom means changing this
                    // number.
                    mCol = 12;
                    mExcelView.setCellValue(mRow, mCol++, "Total");
                    // Sums the Accom Charge column from iFirstRow to iLastRow.
                    mExcelView.setCellSumFormula1(mRow, mCol, "=SUM(" + mExcelView.getCellName(iFirstRow, mCol) + ":" + mExcelView.getCellName(iLastRow, mCol) + ")");
                    mCol++;

                    if (IncConfResCheckBox.Checked)
                    {
                        // The Conference total is written only when that column exists, mirroring
                        // the data rows.
                        mExcelView.setCellSumFormula1(mRow, mCol, "=SUM(" + mExcelView.getCellName(iFirstRow, mCol) + ":" + mExcelView.getCellName(iLastRow, mCol) + ")");
                        mCol++;
                    }

                    // Sums the Payment column, which is iPaymentCol at this point.
                    mExcelView.setCellSumFormula1(mRow, mCol, "=SUM(" + mExcelView.getCellName(iFirstRow, mCol) + ":" + mExcelView.getCellName(iLastRow, mCol) + ")");
                    mCol++;
                    sNum = mExcelView.getCellName(mRow, iPaymentCol);
                    sDen = mExcelView.getCellName(mRow, iAccomCol);
                    if (IncConfResCheckBox.Checked)
                    {
                        sDen = "(" + mExcelView.getCellName(mRow, iConfCol) + "+" + mExcelView.getCellName(mRow, iAccomCol) + ")";
                    }
                    // The total percentage is worked out from the summed totals, not by averaging
                    // the row percentages: rows of 1000/-500 and 3000/-300 give totals of
                    // 4000/-800, which is 20%, while the row values are 50% and 10%.
                    formula = "=IF(" + sDen + "=0, 0, SUM(" + sNum + "/" + sDen + ") * -1)";
                    mExcelView.setCellSumFormula1(mRow, mCol, formula);                    
                }
            }
            catch (Exception ex)
            {
                // The exception is wrapped with the same message, and the original is kept as
                // InnerException for the caller.
                throw new Exception(ex.Message, ex);
            }
        }

        #endregion PayPercentage

    }
}
