/*
 * Fills one block of a spreadsheet-style report, through mExcelView, with the active venue's
 * reservations that pass a fixed filter plus caller-supplied WHERE and ORDER BY text.
 * getReservations runs a single SELECT whose columns are read by position. It writes each
 * reservation at the shared cursor mRow/mCol, in one of three layouts chosen by mReportName, and
 * the form's check boxes switch many of the columns on or off. Guests are usually stacked one per
 * row, so the cursor moves down by the guest count. Running totals in tmpNights, tmpAdults and
 * tmpChildren end in a bold Totals row, and the caller positions mRow beforehand and finds it
 * advanced past everything written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Win32;
using JalvaVel;

namespace ZenviDex
{
    public partial class SuhHouseList : FormTemplate
    {

    private void getReservations(System.DateTime pDate1, System.DateTime pDate2, bool pIsActive, string pWhereStr, string pOrderByStr)
    {
        // The query text is assembled piece by piece and sent once; the per-row lookups further
        // down make their own separate calls.
        string sqlCommand = "";
        // startRow walks down one row per guest, endRow is where the next reservation begins, and
        // contactCol walks across the per-guest detail columns.
        int startRow;
        int contactCol;
        int endRow;
        // Only a true value here lets the Totals row be written, so an empty result leaves the
        // sheet and mRow untouched.
        bool rowsFound = false;

        // The three totals are fields reset on every call, so each block's Totals row counts only
        // this call's reservations; mRow is deliberately not reset.
        tmpNights = 0;

        mCol = 1;
        try
        {
            tmpAdults = tmpChildren = 0;

            // The reservationRow[n] indexes below depend on the order of this SELECT list. 0 ReservationID,
            // 1 ProductID, 3/4 arrival/departure, 5 adults, 6-8 children, 9/10 ETA/ETD, 11 rate,
            // 12/13 accounts, 14 group, 16-18 user fields, 19 postings, 20 remarks, 21/22
            // balances, 23 employee, 24 status, 25/26 category/reason, 29 created, 30-33 name,
            // cell, product, category. Add new columns at the end, or every index shifts.
            sqlCommand = sqlCommand + "SELECT SdReservations.ReservationID,";
            sqlCommand = sqlCommand + "SdReservations.ProductID,";
            sqlCommand = sqlCommand + "SdReservations.ContactID,";
            sqlCommand = sqlCommand + "SdReservations.DateArrival,";
            sqlCommand = sqlCommand + "SdReservations.DateDepart,";
            sqlCommand = sqlCommand + "SdReservations.Adults,";
            sqlCommand = sqlCommand + "SdReservations.Child1,";
            sqlCommand = sqlCommand + "SdReservations.Child2,";
            sqlCommand = sqlCommand + "SdReservations.Child3,";
            // For reservations flagged Is24Hours the ETA/ETD values are returned, otherwise
            // StartTime/EndTime, so columns 9 and 10 always hold the times that apply to that
            // booking type.
            sqlCommand = sqlCommand + "CASE WHEN Is24Hours=" + SdlDB.SQLBoolean(true) + " THEN ETA ELSE SdReservations.StartTime END,";
            sqlCommand = sqlCommand + "CASE WHEN Is24Hours=" + SdlDB.SQLBoolean(true) + " THEN ETD ELSE SdReservations.EndTime END,";
            sqlCommand = sqlCommand + "SdReservations.RateNameID,";
            sqlCommand = sqlCommand + "SdReservations.Other_AccountID,";
            sqlCommand = sqlCommand + "SdReservations.Agent_AccountID,";
            sqlCommand = sqlCommand + "SdReservations.GroupName,";
            sqlCommand = sqlCommand + "(SELECT TOP 1 " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SlCountries) + ".Name FROM " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SlCountries) + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SlCountries) + ".CountryID = (SELECT " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SdContacts) + ".CountryID FROM " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SdContacts) + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SdContacts) + ".ContactID = SdReservations.ContactID) )AS Country, ";
            sqlCommand = sqlCommand + "SdReservations.UserField1,";
            sqlCommand = sqlCommand + "(SELECT T.Name FROM SdlReservationText3s T (NOLOCK) WHERE T.ReservationText3ID=SdReservations.ReservationText3ID),";
            sqlCommand = sqlCommand + "SdReservations.UserField3,";
            sqlCommand = sqlCommand + "(Select TOP 1 Postings from SdlProducts (NOLOCK) where SdlProducts.ProductID = SdReservations.ProductID),";
            // A conference-room reservation shows the remarks of the conference reservation that
            // shares its Conf_ReservationID and has IsConference set; any other reservation shows
            // its own Remarks.
            sqlCommand = sqlCommand + "(case when IsConfRoom = 1 then(select remarks from SdReservations R1 where R1.Conf_ReservationID = SdReservations.Conf_ReservationID and IsConference = 1) else Remarks end),";
            sqlCommand = sqlCommand + "BalanceGuest AS gbalance,";
            sqlCommand = sqlCommand + "BalanceCompany AS cbalance,";
            sqlCommand = sqlCommand + "(SELECT TOP 1 (ISNULL(SdUsers.Firstname,'') + ' ' + ISNULL(SdUsers.Lastname,'')) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID = SdReservations.Responsible_UserID) AS RespEmp,";
            sqlCommand = sqlCommand + "(SELECT TOP 1 SdlReservationStatuses.Description FROM SdlReservationStatuses WHERE SdlReservationStatuses.ReservationStatusID = SdReservations.ReservationStatusID AND SdReservations.ReservationStatusID IS NOT NULL ) AS ReservationStatus, ";
            sqlCommand = sqlCommand + "(SELECT TOP 1 Name FROM SdlMarketCategories WHERE SdlMarketCategories.MarketCategoryID = SdReservations.MarketCategoryID AND SdReservations.MarketCategoryID IS NOT NULL ) AS MarketCat,";
            sqlCommand = sqlCommand + "(SELECT TOP 1 reason.Description FROM SdlReservationReasons AS reason WHERE reason.ReservationReasonID=SdReservations.ReservationReasonID) AS ResReason,";
            sqlCommand = sqlCommand + "(SELECT TOP 1 " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SdContacts) + ".EmailAddress FROM " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SdContacts) + " WHERE " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SdContacts) + ".ContactID = SdReservations.ContactID), ";
            // Counts the reservations linked to the main contact, leaving out those that are
            // inactive or marked no-show.
            sqlCommand = sqlCommand + "(SELECT COUNT(*) FROM SxReservationContacts (NOLOCK) WHERE SxReservationContacts.ContactID=SdReservations.ContactID AND SxReservationContacts.ReservationID NOT IN (SELECT ReservationID FROM SdReservations R (NOLOCK) WHERE R.IsActive=" + SdlDB.SQLBoolean(false) + " OR NoShow =" + SdlDB.SQLBoolean(true) + ")), ";
            sqlCommand = sqlCommand + "SdReservations.DateCreated, ";
            sqlCommand = sqlCommand + "(SELECT TOP 1 " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SdContacts) + ".Firstname + ' ' + " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SdContacts) + ".Lastname FROM " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SdContacts) + " WHERE " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SdContacts) + ".ContactID = SdReservations.ContactID), ";
            sqlCommand = sqlCommand + " (SELECT " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SdContacts) + ".TelNumberCell FROM " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SdContacts) + " WHERE " + SdlCache.GetSharedTableName(SdlCache.cTableNames.SdContacts) + ".ContactID = SdReservations.ContactID), ";
            sqlCommand = sqlCommand + " (Select Name FROM SdlProducts (NOLOCK) WHERE SdlProducts.ProductID = SdReservations.ProductID), ";
            sqlCommand = sqlCommand + "(Select MC.Name FROM SdlMarketCategories MC WHERE SdReservations.MarketCategoryID = MC.MarketCategoryID) ";
            sqlCommand = sqlCommand + "FROM ";
            sqlCommand = sqlCommand + "SdReservations (NOLOCK) ";
            sqlCommand = sqlCommand + " LEFT OUTER JOIN ";
            sqlCommand = sqlCommand + "SdlProducts (NOLOCK) ";
            sqlCommand = sqlCommand + "ON SdReservations.ProductID = SdlProducts.ProductID ";
            sqlCommand = sqlCommand + "WHERE ";
            // pIsActive chooses between active and inactive reservations, while no-shows, other
            // venues, Blocked reservations and rows without a product are always excluded.
            sqlCommand = sqlCommand + " SdReservations.IsActive= " + SdlDB.SQLBoolean(pIsActive);
            sqlCommand = sqlCommand + " AND SdReservations.NoShow= " + SdlDB.SQLBoolean(false);
            sqlCommand = sqlCommand + " AND SdReservations.VenueID= " + mActiveVenue.VenueID;
            sqlCommand = sqlCommand + " AND SdReservations.ReservationStatusID<>" + (int)BelraBex.Enums.ReservationStatusConsts.Blocked;
            sqlCommand = sqlCommand + " AND SdReservations.ProductID IS NOT NULL";
            // pWhereStr is appended straight after the last fixed condition, so it must start with
            // a space and AND, or be empty; pOrderByStr must likewise carry its own leading space
            // and ORDER BY.
            sqlCommand = sqlCommand + pWhereStr;
            sqlCommand = sqlCommand + pOrderByStr;

            List<BelraBex.Structs.DBParam> lParams = new List<BelraBex.Structs.DBParam>();

            // Only the date part is passed, so SQL text that compares against @Date1 or @Date2
            // compares against midnight of those days. The fixed text names neither parameter;
            // they matter only when pWhereStr or pOrderByStr uses them.
            lParams.Add(new BelraBex.Structs.DBParam { Name = "@Date1", DBType = System.Data.DbType.DateTime, Value = pDate1.Date });
            lParams.Add(new BelraBex.Structs.DBParam { Name = "@Date2", DBType = System.Data.DbType.DateTime, Value = pDate2.Date });
            foreach (DataRow reservationRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sqlCommand, lParams)).Rows)
            {
                rowsFound = true;

                // The reservation id drives the guest lookup and the optional folio column.
                int lReservationID = SdlDB.SQLGetId(reservationRow[0]);

                // Wrapping is set only on the reservation's first row, the row that holds its
                // single-value columns.
                mExcelView.setRowWrapText(mRow);

                if ((mReportName == ReportName.HouseListCustomTwo) || (mReportName == ReportName.ArrivalsDeparturesCustom))
                {
                    if (mReportName == ReportName.ArrivalsDeparturesCustom)
                    {
                        // This layout writes one row per reservation in a fixed order: arrival,
                        // departure, product name, guest name, cell, adults, children, group, user
                        // field 3, remarks, category.
                        mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetDateTime(reservationRow[3])).ToString("dd/MM/yyyy"));
                        mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetDateTime(reservationRow[4])).ToString("dd/MM/yyyy"));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[32]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[30]));
                        // The leading apostrophe makes the spreadsheet keep the cell number as
                        // text, so leading zeros survive.
                        mExcelView.setCellValue(mRow, mCol++, "'" + SdlDB.SQLGetString(reservationRow[31]));

                        mExcelView.setCellValue(mRow, mCol++, Convert.ToInt16(reservationRow[5]));
                        // lastCol marks the adults column; the Totals row later places its label,
                        // nights, adults and children relative to it.
                        lastCol = mCol - 1;
                        mExcelView.setCellValue(mRow, mCol++, Convert.ToInt16(reservationRow[6]) + Convert.ToInt16(reservationRow[7]) + Convert.ToInt16(reservationRow[8]));

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[14]));

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[18]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[20]));
                        // mRow is advanced here, so endRow and lastRow point to the row after this
                        // reservation.
                        mExcelView.setCellValue(mRow++, mCol++, SdlDB.SQLGetString(reservationRow[33]));

                        tmpAdults += Convert.ToInt16(reservationRow[5]);
                        tmpChildren += Convert.ToInt16(reservationRow[6]) + Convert.ToInt16(reservationRow[7]) + Convert.ToInt16(reservationRow[8]);

                        endRow = mRow;
                        lastRow = endRow;
                        mCol = 1;
                    }
                    else
                    {
                        // The House List layout starts with the product name, then stacks every
                        // guest's name down a single column.
                        mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductName(SdlDB.SQLGetId(reservationRow[1])));

                        //GuestName array.
                        startRow = mRow;
                        foreach (BelraBex.Structs.GuestInfo lReservationContact in SdlDB.DBServer.GetContactsArray(lReservationID))
                        {
                            mExcelView.setCellValue(startRow, mCol, lReservationContact.Name);
                            startRow++;
                        }
                        mCol++;

                        // endRow equals mRow plus the number of guests, so the next reservation
                        // starts below the last name.
                        endRow = startRow;
                        lastRow = startRow;

                        mExcelView.setCellValue(mRow, mCol++, Convert.ToInt16(reservationRow[5]));
                        lastCol = mCol - 1;

                        tmpAdults += Convert.ToInt16(reservationRow[5]);
                        tmpChildren += Convert.ToInt16(reservationRow[6]) + Convert.ToInt16(reservationRow[7]) + Convert.ToInt16(reservationRow[8]);

                        mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetDateTime(reservationRow[3])).ToString("dd/MM/yyyy"));
                        mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetDateTime(reservationRow[4])).ToString("dd/MM/yyyy"));
                        // Nights are whole days between the date parts, with times ignored:
                        // arriving on day 10 and leaving on day 13 gives 3.
                        int lNights = (SdlDB.SQLGetDateTime(reservationRow[4])).Date.Subtract((SdlDB.SQLGetDateTime(reservationRow[3])).Date).Days;
                        mExcelView.setCellValue(mRow, mCol++, lNights);

                        mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetString(reservationRow[20])).Trim());

                        int count = 0;
                        string dates = "";
                        DateTime lStartDate = SdlDB.SQLGetDateTime(reservationRow[3]);
                        DateTime lEndDate = SdlDB.SQLGetDateTime(reservationRow[4]);

                        // Lists up to two dates, taken every second night, that fall strictly
                        // between the report start date and departure. For example, arrival on day
                        // D, departure on D+7 and a report start of D give D+2 and D+4. The
                        // leading comma is then stripped, and if no date qualifies the cell stays
                        // empty.
                        for (int night = 1; night <= lNights; night++)
                        {
                            if (night % 2 == 0)
                            {
                                if (lStartDate.AddDays(night).Date < lEndDate.Date && lStartDate.AddDays(night).Date > mStartDate.Date)
                                {
                                    count++;
                                    dates = dates + "," + lStartDate.AddDays(night).ToString("dd/MM/yyyy");
                                    if (count == 2) { break; }
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(dates))
                        {
                            mExcelView.setCellValue(mRow, mCol++, dates.Substring(1));
                        }
                    }
                }
                else
                {
                    // Column 1
                    if (FolioCheckBox.Checked)
                        mExcelView.setCellValue(mRow, mCol++, lReservationID);
                    // Folio and product name are optional, so every later column position depends
                    // on these two check boxes.
                    if (ProdNameCheckBox.Checked)
                        mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductName(SdlDB.SQLGetId(reservationRow[1])));

                    mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductDescription(SdlDB.SQLGetId(reservationRow[1])));

                    //GuestName array.
                    startRow = mRow;

                    // Guests are fetched once and reused by three loops, so names, visit counts
                    // and contact details sit on the same rows.
                    List<BelraBex.Structs.GuestInfo> lReservationContacts = SdlDB.DBServer.GetContactsArray(lReservationID);

                    // Column 2
                    foreach (BelraBex.Structs.GuestInfo lReservationContact in lReservationContacts)
                    {
                        mExcelView.setCellValue(startRow, mCol, lReservationContact.Name);
                        // For the group report each phone and car column moves one further right,
                        // leaving the gap at mCol+1 for the group name.
                        mExcelView.setCellValue(startRow, mCol + ((mReportName == ReportName.GroupArrivalsDepartures) ? 2 : 1), lReservationContact.Cell);
                        mExcelView.setCellValue(startRow, mCol + ((mReportName == ReportName.GroupArrivalsDepartures) ? 3 : 2), lReservationContact.Tel);
                        mExcelView.setCellValue(startRow, mCol + ((mReportName == ReportName.GroupArrivalsDepartures) ? 4 : 3), lReservationContact.CarReg1No);
                        startRow++;
                    }

                    // Four columns are reserved for name, cell, telephone and car registration
                    // however many guests there are. With both check boxes off, names land in
                    // column 2 and car registrations in column 5, or column 6 for the group
                    // report.
                    mCol++;
                    mCol++;
                    mCol++;
                    mCol++;

                    endRow = startRow;

                    if (mReportName == ReportName.GroupArrivalsDepartures)
                    {
                        // mCol - 3 is the gap left beside the name column, so the group name
                        // appears once on the first row, and the extra increment makes room for
                        // the shifted car column.
                        mExcelView.setCellValue(mRow, mCol - 3, SdlDB.SQLGetString(reservationRow[14]).Trim());
                        mCol++;
                    }

                    // Column 4
                    if (mReportName == ReportName.ArrivalsDepartures)
                    {
                        // The creation date column appears only in the Arrivals/Departures report,
                        // ahead of arrival.
                        mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetDateTime(reservationRow[29])).ToString("dd/MM/yyyy"));
                    }

                    // Column 5
                    mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetDateTime(reservationRow[3])).ToString("dd/MM/yyyy"));

                    // Column 6
                    mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetDateTime(reservationRow[4])).ToString("dd/MM/yyyy"));

                    // Column 7
                    int lNights = (SdlDB.SQLGetDateTime(reservationRow[4])).Date.Subtract((SdlDB.SQLGetDateTime(reservationRow[3])).Date).Days;
                    // Only this default layout adds to tmpNights, so the other layouts show zero
                    // nights in their Totals row.
                    tmpNights += lNights;
                    mExcelView.setCellValue(mRow, mCol++, lNights);

                    // Column 8
                    mExcelView.setCellValue(mRow, mCol++, Convert.ToInt16(reservationRow[5]));

                    // startRow still points below the last guest here, so the Totals row goes
                    // directly under this reservation's block; each reservation overwrites this,
                    // leaving the final one.
                    lastRow = startRow;
                    lastCol = mCol - 1;

                    // Column 9
                    if (mCanPrintChildrenInfo)
                        mExcelView.setCellValue(mRow, mCol++, Convert.ToInt16(reservationRow[6]) + Convert.ToInt16(reservationRow[7]) + Convert.ToInt16(reservationRow[8]));

                    // Adults and children are added to the totals even when the children column is
                    // hidden. A null count makes Convert.ToInt16 throw, which ends the whole block
                    // in the catch below.
                    tmpAdults += Convert.ToInt16(reservationRow[5]);
                    tmpChildren += Convert.ToInt16(reservationRow[6]) + Convert.ToInt16(reservationRow[7]) + Convert.ToInt16(reservationRow[8]);

                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[26]));

                    //Contact visits array.
                    startRow = mRow;
                    // Visit counts line up with the names written earlier because both loops go
                    // through the same guest list from mRow.
                    foreach (BelraBex.Structs.GuestInfo lReservationContact in lReservationContacts)
                    {
                        mExcelView.setCellValue(startRow, mCol, lReservationContact.Visits);
                        startRow++;
                    }
                    mCol++;


                    // Column 10
                    if (ETACheckBox.Checked) mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[9]).Trim());

                    // Column 11
                    if (ETDCheckBox.Checked) mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[10]).Trim());

                    //Rate
                    if (RateCheckBox.Checked) mExcelView.setCellValue(mRow, mCol++, getRateName(SdlDB.SQLGetId(reservationRow[11])));

                    // Column 12
                    // Most of the time, we dont check this option, so skip the whole thing!
                    if (AccomValCheckBox.Checked)
                    {
                        // Sums accommodation for this reservation and product over the report's
                        // date range. The next column instead uses the reservation's own arrival
                        // and departure, which gives its full stay value.
                        mExcelView.setCellValue(mRow, mCol++, (SuhExcelForm.getAccomAmountSum(pDate1, pDate2,
                            " AND SdTransactions.ReservationID = " + SdlDB.SQLGetId(reservationRow[0]) + " AND SdTransactions.ProductID= " + SdlDB.SQLGetId(reservationRow[1]), true)).ToString("0.00"));
                    }

                    // Column 13
                    if (TotalAccValCheckBox.Checked)
                    {
                        mExcelView.setCellValue(mRow, mCol++, (SuhExcelForm.getAccomAmountSum(SdlDB.SQLGetDateTime(reservationRow[3]), SdlDB.SQLGetDateTime(reservationRow[4]),
                            " AND SdTransactions.ReservationID = " + SdlDB.SQLGetId(reservationRow[0]) + " AND SdTransactions.ProductID= " + SdlDB.SQLGetId(reservationRow[1]), true)).ToString("0.00"));
                    }

                    // Column 14
                    if (BookedByCheckBox.Checked)
                    {
                        // Account ids of -1 or lower are shown as Guest instead of being looked up
                        // by name.
                        if (SdlDB.SQLGetId(reservationRow[12]) <= -1) mExcelView.setCellValue(mRow, mCol++, "Guest");
                        else mExcelView.setCellValue(mRow, mCol++, SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(reservationRow[12])));
                    }

                    // Column 15
                    if (PayResponsCheckBox.Checked)
                    {
                        if (SdlDB.SQLGetId(reservationRow[13]) <= -1) mExcelView.setCellValue(mRow, mCol++, "Guest");
                        else mExcelView.setCellValue(mRow, mCol++, SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(reservationRow[13])));
                    }

                    // Column 16
                    if (GroupNameCheckBox.Checked && mReportName != ReportName.GroupArrivalsDepartures) mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[14]).Trim());

                    // Index 25 is the market category, shown under its own check box independently
                    // of the group name.
                    if (chkUserCat.Checked) mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[25]));

                    // Column 17
                    if (UserT1CheckBox.Checked) mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[16]).Trim());

                    // Column 18
                    if (UserT2CheckBox.Checked) mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[17]).Trim());

                    // Column 19
                    if (UserT3CheckBox.Checked) mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[18]).Trim());

                    // Column 20
                    if (TelExtCheckBox.Checked) mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[19]).Trim());

                    // Column 21
                    if (RespEmpCheckBox.Checked) mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[23]).Trim());

                    // Column 22
                    if (chbResStatus.Checked) mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[24]).Trim());

                    // Column 23
                    if (RemarksCheckBox.Checked) mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(reservationRow[20]).Trim());

                    // Column 24
                    if (GuestBalanceCheckBox.Checked) mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(reservationRow[21]));

                    // Column 25
                    if (CompanyBalanceCheckBox.Checked) mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(reservationRow[22]));

                    // Per-guest details restart at mRow, one row per guest, in the columns after
                    // the last reservation-level column.
                    startRow = mRow;

                    foreach (BelraBex.Structs.GuestInfo lReservationContact in lReservationContacts)
                    {
                        // contactCol restarts at mCol for each guest, so the same optional field
                        // falls in the same column on every guest row.
                        contactCol = mCol;

                        if (ContactText1CheckBox.Checked)
                        {
                            mExcelView.setCellValue(startRow, contactCol++, lReservationContact.ContactText1);
                        }

                        if (ContactText2CheckBox.Checked)
                        {
                            mExcelView.setCellValue(startRow, contactCol++, lReservationContact.ContactText2);
                        }

                        if (CarReg2CheckBox.Checked)
                        {
                            mExcelView.setCellValue(startRow, contactCol++, lReservationContact.CarReg2No);
                        }

                        if (NationalityCheckBox.Checked)
                        {
                            mExcelView.setCellValue(startRow, contactCol++, lReservationContact.Nationality);
                        }

                        if (EmailCheckBox.Checked)
                        {
                            mExcelView.setCellValue(startRow, contactCol++, lReservationContact.Email);
                        }

                        if (IDNumberCheckBox.Checked)
                        {
                            mExcelView.setCellValue(startRow, contactCol++, lReservationContact.IDNumber);
                        }

                        if (PassportCheckBox.Checked)
                        {
                            mExcelView.setCellValue(startRow, contactCol++, lReservationContact.Passport);
                        }

                        if (AddressCheckBox.Checked)
                        {
                            // Non-empty address parts are joined with " | ", with the postal code
                            // last and no separator after it: address A, city B, province C and
                            // code D give "A | B | C | D".
                            string HomeAddress = lReservationContact.AddressHomeAddress != "" ? lReservationContact.AddressHomeAddress + " | " : "";
                            string HomeCity = lReservationContact.AddressHomeCity != "" ? lReservationContact.AddressHomeCity + " | " : "";
                            string HomeProv = lReservationContact.AddressHomeProv != "" ? lReservationContact.AddressHomeProv + " | " : "";
                            string HomeCode = lReservationContact.AddressHomeCode != "" ? lReservationContact.AddressHomeCode : "";
                            mExcelView.setCellValue(startRow, contactCol++, HomeAddress + HomeCity + HomeProv + HomeCode);
                        }
                        startRow++;
                    }
                }

                // The next reservation starts at endRow, below its last guest row, and columns
                // restart at 1.
                mRow = endRow;
                mCol = 1;
            }

            if (rowsFound)
            {
                mExcelView.setRowFontBold(lastRow);
                // The label goes two columns left of adults and nights one column left, which
                // lines up with the nights and adults columns of the default layout; children go
                // one column right.
                mExcelView.setCellValue(lastRow, lastCol - 2, "Totals:");
                mExcelView.setCellValue(lastRow, lastCol - 1, tmpNights);
                mExcelView.setCellValue(lastRow, lastCol, tmpAdults);
                mExcelView.setCellValue(lastRow, lastCol + 1, tmpChildren);
                // Moves the cursor past the Totals row so whatever the caller writes next does not
                // overwrite it.
                mRow++;
            }
        }
        catch (Exception ex)
        {
            // Any failure, in the query or in a single row, stops the remaining rows and the
            // Totals row; it is logged and not rethrown.
            SdlDB.WriteLog(ex, SdlDB.LogType.Error);
        }
    }

    }
}
