/*
 * Builds two spreadsheet reports on the shared mExcelView: a quote listing that ends with a summed
 * amount row, and a guest contact listing for reservations that overlap a date range. Both methods
 * follow the same path: write a bold header row, assemble a SQL query with @StartDate and @EndDate
 * parameters, fetch a DataTable through SdlDB.DBServer.GetDataSet2, and write one spreadsheet row
 * per data row. They share the form fields mRow, mCol, mStartDate and mEndDate, and mRow only
 * moves forward, so each report is appended below whatever row mRow held. Quotes refreshes
 * mStartDate from the start date picker; ReservationContact reads it as stored.
 */
using System;
using System.Collections.Generic;
using JalvaVel;
using System.Data;
using System.Windows.Forms;
using DorraVan;
using System.Data.SqlClient;
using static BelraBex.Structs;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class SuhReservations : JalvaVel.FormTemplate
    {
        // quotes
        private void Quotes()
        {
            // Lists quotes that lie wholly inside the date range, with nine columns and a total
            // under Amount; the checkbox chooses whether active or inactive quotes are listed.
            try
            {
                mExcelView.setPageOrientation(false);
                mCol = 1;
                //first row
                mRow++;
                // The header goes on the row after the current mRow, so a first call with mRow at
                // 0 writes its header on row 1.
                mExcelView.setRowFontBold(mRow);
                // quote no.
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setCellValue(mRow, mCol, "Quote #");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // contact
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, "Contact");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // booked by
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, "Booked By");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // booked by contact
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, "Booked by Contact");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // arrival
                mExcelView.setColWidth(mCol, 17);
                mExcelView.setCellValue(mRow, mCol, "Arrival Date");
                // The dd/MM/yyyy format is set on the whole column, including the data rows
                // written further down.
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // departure
                mExcelView.setColWidth(mCol, 17);
                mExcelView.setCellValue(mRow, mCol, "Departure Date");
                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // created by
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, "Created By");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // amount
                mExcelView.setColWidth(mCol, 15);
                // The currency format covers the whole column, so both the per-quote amounts and
                // the total in column 8 use it.
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow, mCol, "Amount");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // remarks
                mExcelView.setColWidth(mCol, 25);
                mExcelView.setCellValue(mRow, mCol, "Remarks");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                // mRow now points at the first data row, directly under the header.
                mRow++;

                // build sql
                var strSQL = new System.Text.StringBuilder();
                strSQL.Append("SELECT Q.QuoteID");
                // The ISNULLs keep a missing name part from blanking the whole name: FirstName
                // 'Ann' with a NULL LastName gives 'Ann '. If no contact matches, the subquery
                // yields NULL. More than one match makes SQL Server raise an error, so ContactID
                // has to be unique.
                strSQL.Append(",(SELECT ISNULL(C.FirstName, '') + ' ' + ISNULL(C.LastName, '') FROM " + SdlCache.GetSharedTableName("SdContacts") + " C (NOLOCK) WHERE Q.ContactID = C.ContactID)");
                // Quote OtherAccID
                strSQL.Append(",ISNULL((SELECT A.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A WHERE Q.OtherAccID = A.AccountID),'')");
                // Built the same way as the contact name, but from BookedByContactID; it fills the
                // Booked by Contact column.
                strSQL.Append(",(SELECT ISNULL(D.FirstName, '') + ' ' + ISNULL(D.LastName, '') FROM " + SdlCache.GetSharedTableName("SdContacts") + " D (NOLOCK) WHERE Q.BookedByContactID = D.ContactID)");
                strSQL.Append(",DateArrival");
                strSQL.Append(",DateDeparture");
                // User ID/ currently users firstname
                strSQL.Append(",(SELECT ISNULL(U.FirstName, '') + ' ' + ISNULL(U.LastName, '') FROM SdUsers U (NOLOCK) WHERE Q.UserID = U.UserId)");

                // Amount
                strSQL.Append(",(SELECT SUM(QT.Amount) FROM SdQuoteTransactions QT (NOLOCK) WHERE Q.QuoteID = QT.QuoteID)");
                strSQL.Append(",ISNULL(Q.Remarks, '')");
                strSQL.Append(" FROM SdQuotes Q (NOLOCK)");
                // Only quotes wholly inside the range match. With a range from the 1st to the
                // 10th, a quote from the 3rd to the 10th is listed, but one from the 9th to the
                // 11th is not.
                strSQL.Append(" WHERE Q.DateArrival >= @StartDate AND Q.DateDeparture <= @EndDate");
                // Waitlist quotes are always left out, whatever the checkbox state.
                strSQL.Append(" AND Q.IsWaitlist = " + SdlDB.SQLBoolean(false));
                // active status
                if (checkboxInactive.Checked)
                {
                    // When the box is checked, only inactive quotes are listed. Active and
                    // inactive quotes never appear in the same report.
                    strSQL.Append(" AND Q.IsActive = " + SdlDB.SQLBoolean(false));
                }
                else
                {
                    strSQL.Append(" AND Q.IsActive = " + SdlDB.SQLBoolean(true));
                }
                strSQL.Append(" ORDER BY Q.DateArrival ASC");

                // The picker date is stored in the shared mStartDate, which ReservationContact
                // later reads. mEndDate is not set here, so it keeps the value it already held.
                mStartDate = this.StartDateTimePicker.Value.Date;

                // Running sum of column 7 of the result set, written in the Total row after the
                // loop.
                decimal totalAmount = 0;
                List<DBParam> listParams = new List<DBParam>();
                DBParam dbp = new DBParam();
                // date range
                dbp.Name = "@StartDate";
                dbp.DBType = DbType.DateTime;
                dbp.Value = mStartDate;
                listParams.Add(dbp);
                dbp = new DBParam();
                dbp.Name = "@EndDate";
                dbp.DBType = DbType.DateTime;
                dbp.Value = mEndDate;
                listParams.Add(dbp);
                // The SELECT order fixes the dr indices below. Moving or adding a column in the
                // query shifts every later index.
                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(strSQL.ToString(), listParams));
                // A null table writes neither data rows nor a Total row. An empty table still
                // writes a Total of 0.
                if (dt != null)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        mCol = 1;
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[0]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[1]));
                        // The Booked By column receives the account name from OtherAccID, or ''
                        // when no account matches.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[2]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[3]));
                        // DateTime.ToString() without a format includes the time part, so the cell
                        // text holds the date and the time.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[4]).ToString());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[5]).ToString());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[6]));
                        // Passed as a decimal rather than a string, so the column's currency
                        // format can apply to it.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[7]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[8]));

                        // The value is converted a second time for the total, so the total matches
                        // the written cells. For three quotes of 100, 250 and 50, the total is
                        // 400.
                        totalAmount += SdlDB.SQLGetDecimal(dr[7]);

                        // After the last row, mRow points at the first empty row below the data.
                        mRow++;
                    }
                    // add total
                    mRow++;
                    mExcelView.setRowFontBold(mRow); // bold to title
                    // The label sits in column 7 (Created By) so that the sum lands directly under
                    // Amount in column 8.
                    mExcelView.setCellValue(mRow, 7, "Total");
                    mExcelView.setCellValue(mRow, 8, totalAmount);
                }


            }
            catch (Exception ex)
            {
                // Rethrowing wraps the failure in a plain Exception with the same message and the
                // original as InnerException, so callers that catch specific exception types will
                // not match it.
                throw new Exception(ex.Message, ex);
            }
        }

        // ReservationContact
        private void ReservationContact()
        {
            // Lists every active reservation that overlaps the stored date range, with guest
            // contact details and the venue's user-defined fields across fourteen columns. No
            // total row is written.
            try
            {
                mExcelView.setPageOrientation(false);
                mCol = 1;
                //first row
                mRow++;
                mExcelView.setRowFontBold(mRow);
                // reservation no.
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setCellValue(mRow, mCol, "Folio");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // dates
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, "Arrival Date");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, "Departure Date");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // firstname
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, "Guest Name");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // lastname
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, "Guest Surname");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // mobildel
                mExcelView.setColWidth(mCol, 15);
                // The mobile column is set to text format before its header is written, so the
                // setting covers every number written below it.
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol, "Mobile Number");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // email
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, "Email Address");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // city
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, "City/Town");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // contact UF1
                mExcelView.setColWidth(mCol, 15);
                // The four contact and reservation field headers take their captions from the
                // active venue settings in SdlCache, so their text differs between venues.
                mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueContactText1);
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // contact UF2
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueContactText2);
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // res UF1
                mExcelView.setColWidth(mCol, 15);
                // The four reservation field columns receive, in order, the market category name,
                // UserField1, the ReservationText3 name and UserField3, as shown in the row loop.
                mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueReservationText1);
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // res UF2
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueReservationText2);
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // res UF3
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueReservationText3);
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                // res UF4
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueReservationText4);
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                mRow++;
                // build sql
                var strSQL = new System.Text.StringBuilder();
                strSQL.Append("SELECT R.ReservationID");
                strSQL.Append(",C.FirstName");
                strSQL.Append(",C.LastName");
                strSQL.Append(",C.TelNumberCell");
                strSQL.Append(",C.EmailAddress");
                // Falls back to the home city only when the postal city is NULL. An empty postal
                // city is kept and shows as a blank cell.
                strSQL.Append(",ISNULL(C.AddressPostalCity, C.AddressHomeCity)");
                // contact UF1
                strSQL.Append(",(SELECT T.Name FROM " + SdlCache.GetSharedTableName("SdlContactText1s") + " T (NOLOCK) WHERE T.ContactText1ID=C.ContactText1ID)");
                // market seg
                strSQL.Append(",(SELECT M.Name FROM " + SdlCache.GetSharedTableName("SdlMarketCategories") + " M (NOLOCK) WHERE M.MarketCategoryID=R.MarketCategoryID)");
                // UF1
                strSQL.Append(",R.UserField1");
                // UF2
                strSQL.Append(",(SELECT T.Name FROM SdlReservationText3s T (NOLOCK) WHERE T.ReservationText3ID=R.ReservationText3ID)");
                // UF3
                strSQL.Append(",R.UserField3");
                // dates
                strSQL.Append(",R.DateArrival");
                // DateArrival and DateDepart are selected after the user fields, so they come back
                // as dr[11] and dr[12], even though they are written as columns 2 and 3.
                strSQL.Append(",R.DateDepart");
                // contact UF2
                strSQL.Append(",(SELECT T.Name FROM " + SdlCache.GetSharedTableName("SdlContactText2s") + " T (NOLOCK) WHERE T.ContactText2ID=C.ContactText2ID)");
                strSQL.Append(" FROM SdReservations R (NOLOCK)");
                // Because of the inner join, a reservation whose ContactID has no contact row is
                // not listed.
                strSQL.Append(" INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " C ON C.ContactID = R.ContactID");
                // Any stay that overlaps the range is listed. With a range from the 1st to the
                // 10th, a stay from the 28th to the 2nd is included, one departing on the 1st is
                // not, and one arriving on the 10th is not, because both comparisons are strict.
                strSQL.Append(" WHERE R.DateDepart > @StartDate AND R.DateArrival < @EndDate");
                strSQL.Append(" AND R.IsActive = " + SdlDB.SQLBoolean(true));
                // ignore service reservations/contacts
                strSQL.Append(" AND C.Lastname != 'Out of Service'");
                strSQL.Append(" ORDER BY R.ReservationID");

                List<DBParam> listParams = new List<DBParam>();
                DBParam dbp = new DBParam();
                // date range
                dbp.Name = "@StartDate";
                dbp.DBType = DbType.DateTime;
                // .Date strips the time part, so both bounds are midnight. mStartDate is read as
                // stored and is not refreshed from the picker here.
                dbp.Value = mStartDate.Date;
                listParams.Add(dbp);
                dbp = new DBParam();
                dbp.Name = "@EndDate";
                dbp.DBType = DbType.DateTime;
                dbp.Value = mEndDate.Date;
                listParams.Add(dbp);
                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(strSQL.ToString(), listParams));
                if (dt != null)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        mCol = 1;
                        // The folio is the reservation ID, read with SQLGetId rather than as a
                        // string.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[0]));
                        // ToShortDateString writes only the date, in the current culture's short
                        // pattern, unlike the full DateTime text written by Quotes.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[11]).ToShortDateString());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[12]).ToShortDateString());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[1]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[2]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[3]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[4]));   // email
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[5]));   // postal city
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[6]));   // contact UF1
                        // dr[13] is the last selected column but is written in the tenth
                        // spreadsheet column, next to the contact UF1 column.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[13]));  // contact UF2
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[7]));   // market category
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[8]));   // res UF1
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[9]));   // res UF2
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[10]));  // res UF3

                        // Each reservation takes exactly one row, and no blank or total row
                        // follows the last one.
                        mRow++;
                    }
                }

            }
            catch (Exception ex)
            {
                // Wrapped the same way as in Quotes: a plain Exception with the original as
                // InnerException.
                throw new Exception(ex.Message, ex);
            }
        }
    }
}
