/*
 * Writes reservation rows for the picked date range into the shared sheet mExcelView, at the
 * positions held in mRow and mCol. When ReportServersCheckBox is ticked and the venue lists report
 * servers, it queries this host and each listed server for the range and for the same range a year
 * earlier, then writes four summary cells per server side by side on one row. Otherwise it queries
 * the active venue once and writes one detailed row per reservation, whose columns depend on the
 * report name and the ticked check boxes. A bold total row follows, and the group's sums are added
 * into the form's running totals.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Linq;
using Newtonsoft.Json;

using JalvaVel;
using SharedUtils;
using System.Security.Principal;
using DorraVan;
using BelraBex;
using static BelraBex.Structs;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhCompanies : FormTemplate
    {
        /// <summary>
        /// pFilterSQL is appended after the status filter. pOrderBy goes to whereString and, when
        /// not empty, also into an ORDER BY. pGroupName labels the group's rows.
        /// </summary>
        private void printReservationListData(string pFilterSQL, string pOrderBy, string pGroupName)
        {
            int lDayUseResID = -1;
            int lPropertyInvProdCatID = -1;
            int lAdults = 0, lChildren = 0;
            int lBedNum = 0, lDays = 0;
            int lPackageAdults = 0;
            int lPackageChildren = 0;
            string lResID = "";
            string lBookedAcName = "";
            string lResponsible = "";
            string lBookedByName = "";
            string lBookedByContactName = "";
            DateTime lArrivalDate, lDepartDate, lArrivalTime;
            bool lDayUse = false;
            // In the detailed branch the per-reservation totals hold one row's figures and are
            // summed into the lSum values. The multi-server branch reuses lRoomsTotal and
            // lPackageTotal for the current range's bednights and amount, and lBedsTotal and
            // lConfTotal for the year-earlier ones.
            decimal lPackageTotal = 0;
            decimal lConfTotal = 0;
            decimal lExtrasTotal = 0;
            decimal lAccomTotal = 0;
            decimal lConsChargesTotal = 0;
            decimal lConsPaymentsTotal = 0;
            decimal lConsExpenseTotal = 0;
            decimal lRefundTotal = 0;
            decimal lLevy1Total = 0;
            decimal lCommTotal = 0;
            decimal lBedsTotal = 0;
            decimal lRoomsTotal = 0;
            decimal lSumPackage = 0;
            decimal lSumExtras = 0;
            decimal lSumAccom = 0;
            decimal lSumConf = 0;
            decimal lSumCharges = 0;
            decimal lSumPayments = 0;
            decimal lSumExpenses = 0;
            decimal lSumRefund = 0;
            decimal lSumLevies = 0;
            decimal lSumCommissions = 0;
            int lTotalAdultsBreakdown = 0;
            int lTotalChildrenBreakdown = 0;
            string lSQL = "";


            try
            {
                mStartDate = StartDateTimePicker.Value.Date;
                // Adding a day and taking a second off makes the end the last second of the end
                // day, so reservations on that day still fall in the range.
                mEndDate = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);

                // Params carries the current range and is used only by the single-venue query.
                var Params = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam lDBParam = new BelraBex.Structs.DBParam();
                lDBParam.Name = "@DateArrival";
                lDBParam.DBType = System.Data.DbType.DateTime;
                lDBParam.Value = mStartDate;
                Params.Add(lDBParam);
                lDBParam = new BelraBex.Structs.DBParam();
                lDBParam.Name = "@DateDepart";
                lDBParam.DBType = System.Data.DbType.DateTime;
                lDBParam.Value = mEndDate;
                Params.Add(lDBParam);

                if (ReportServersCheckBox.Checked && !string.IsNullOrEmpty(mActiveVenue.ReportServers))
                {
                    // This host comes first, then each comma-separated entry of ReportServers,
                    // trimmed. This order fixes the left-to-right order of the server blocks.
                    List<string> lListOfServers = (new List<string>() { SdlDB.getHostAddress(), }).Concat(mActiveVenue.ReportServers.Split(',').Select(sValue => sValue.Trim()).ToList()).ToList();

                    // Column 1 holds the group and report names, so the server blocks start at
                    // column 2 and take four columns each.
                    mCol = 2;
                    // lData turns true at the first row from any server and is never reset inside
                    // the loop.
                    bool lData = false;

                    // ParamsLY carries the current range and Params2 the range one year earlier;
                    // each server is queried once with each.
                    var ParamsLY = new List<BelraBex.Structs.DBParam>();
                    var lParams = new BelraBex.Structs.DBParam();
                    lParams.Name = "@DateArrival";
                    lParams.DBType = System.Data.DbType.DateTime;
                    lParams.Value = mStartDate;
                    ParamsLY.Add(lParams);
                    lParams = new BelraBex.Structs.DBParam();
                    lParams.Name = "@DateDepart";
                    lParams.DBType = System.Data.DbType.DateTime;
                    lParams.Value = mEndDate;
                    ParamsLY.Add(lParams);

                    DateTime lStartDateLY = StartDateTimePicker.Value.Date.AddYears(-1);
                    // The year-earlier end is built the same way as mEndDate and then moved back a
                    // year, so it is also the last second of its day.
                    DateTime lEndDateLY = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1).AddYears(-1);

                    var Params2 = new List<BelraBex.Structs.DBParam>();
                    var lDBParam2 = new BelraBex.Structs.DBParam();
                    lDBParam2.Name = "@DateArrival";
                    lDBParam2.DBType = System.Data.DbType.DateTime;
                    lDBParam2.Value = lStartDateLY;
                    Params2.Add(lDBParam2);
                    lDBParam2 = new BelraBex.Structs.DBParam();
                    lDBParam2.Name = "@DateDepart";
                    lDBParam2.DBType = System.Data.DbType.DateTime;
                    lDBParam2.Value = lEndDateLY;
                    Params2.Add(lDBParam2);

                    foreach (string lIpAddress in lListOfServers)
                    {
                        ILordaliaServer lDBServer;
                        // This host reuses the existing SdlDB.DBServer; any other address gets its
                        // own server object from GetDBServer.
                        if (lIpAddress == SdlDB.getHostAddress())
                        {
                            lDBServer = SdlDB.DBServer;
                        }
                        else
                        {
                            lDBServer = SdlDB.GetDBServer(lIpAddress);
                        }

                        // The SQL is rebuilt for each server because the venue id, and below it
                        // the table names, come from that server.
                        lSQL = whereString(lDBServer.GetVenueId(), pOrderBy) + getStatusWhereString() + pFilterSQL;
                        if (pOrderBy != "") lSQL = lSQL + " ORDER BY " + pOrderBy;
                        mStartDate = StartDateTimePicker.Value.Date;
                        mEndDate = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);

                        // Rows 9 to 11 hold the server headers written below, so a row counter
                        // still at 8 is moved to 12 to start the data beneath them.
                        if (mRow == 8)
                        {
                            mRow = 12;
                        }

                        // Every occurrence of these table names in the SQL is replaced by the
                        // names that server reports.
                        lSQL = lSQL.Replace("SdAccounts", lDBServer.GetAccountTableName());
                        lSQL = lSQL.Replace("SdContacts", lDBServer.GetContactTableName());

                        // Columns 14 and 15 are adults and children, 16 is the rooms-only flag and
                        // 19 is the amount. In the single-venue layout without a contact column, 7
                        // is the column read there as lArrivalTime and 19 the one read as
                        // lAccomTotal. For example, 2 adults and 1 child staying 3 nights add 9
                        // bednights; a rooms-only row adds none, but its amount still counts.
                        DataTable lDayUseDT = SdlDB.GetDataSetTable(lDBServer.GetDataSet2(lSQL, ParamsLY));
                        // These are reset for each server, so each block shows only that server's
                        // figures.
                        lRoomsTotal = 0;
                        lPackageTotal = 0;
                        foreach (DataRow lDataRow in lDayUseDT.Rows)
                        {
                            lPackageAdults = Convert.ToInt16(lDataRow[14]);
                            lPackageChildren = Convert.ToInt16(lDataRow[15]);
                            lArrivalDate = SdlDB.SQLGetDateTime(lDataRow[7]);
                            lDepartDate = SdlDB.SQLGetDateTime(lDataRow[8]);
                            if (Convert.ToBoolean(lDataRow[16]) == false)
                            {
                                lDays = (lDepartDate.Date - lArrivalDate.Date).Days;
                                lRoomsTotal = lRoomsTotal + ((lPackageAdults + lPackageChildren) * lDays);
                            }
                            lPackageTotal = lPackageTotal + SdlDB.SQLGetDecimal(lDataRow[19]);

                            lData = true;
                        }

                        DataTable lDayUseDT2 = SdlDB.GetDataSetTable(lDBServer.GetDataSet2(lSQL, Params2));
                        lBedsTotal = 0;
                        lConfTotal = 0;
                        foreach (DataRow lDataRow in lDayUseDT2.Rows)
                        {
                            lPackageAdults = Convert.ToInt16(lDataRow[14]);
                            lPackageChildren = Convert.ToInt16(lDataRow[15]);
                            lArrivalDate = SdlDB.SQLGetDateTime(lDataRow[7]);
                            lDepartDate = SdlDB.SQLGetDateTime(lDataRow[8]);
                            if (Convert.ToBoolean(lDataRow[16]) == false)
                            {
                                lDays = (lDepartDate.Date - lArrivalDate.Date).Days;
                                lBedsTotal = lBedsTotal + ((lPackageAdults + lPackageChildren) * lDays);
                            }
                            lConfTotal = lConfTotal + SdlDB.SQLGetDecimal(lDataRow[19]);

                            lData = true;
                        }

                        if (lData)
                        {
                            // The header writes below advance mCol, so it is put back to the
                            // block's first column before the figures are written.
                            int lTempCol = mCol;
                            mExcelView.setCellValue(11, 1, mReportName);
                            mExcelView.setColWidth(1, 15);
                            if(pGroupName.Trim() != "") mExcelView.setCellValue(mRow, 1, pGroupName);
                            // Row 9 gets the server's venue name merged over the block's four
                            // columns, row 10 the two date ranges merged over two columns each,
                            // and row 11 the column labels. These are written again for every
                            // server once any server has returned rows.
                            mExcelView.setRowFontBold(9);
                            mExcelView.setCellValue(9, mCol, lDBServer.GetActiveVenue().Name);
                            mExcelView.setBordersThin(9, mCol, 9, mCol + 3, Color.Black, DorraVan.ClosedXML.BorderSide.bottom);
                            mExcelView.mergeAndCenter(9, mCol, 9, mCol + 3);

                            mExcelView.setCellValue(10, mCol, "Start: " + mStartDate.ToString("dd/MM/yyyy") + " End: " + mEndDate.ToString("dd/MM/yyyy"));
                            mExcelView.mergeAndCenter(10, mCol, 10, mCol + 1);

                            mExcelView.setCellValue(11, mCol, "No of Bednights");
                            mExcelView.setColWidth(mCol++, 15);
                            mExcelView.setCellValue(11, mCol, "Amount exc VAT");
                            mExcelView.setColWidth(mCol++, 15);

                            mExcelView.setCellValue(10, mCol, "Start: " + lStartDateLY.ToString("dd/MM/yyyy") + " End: " + lEndDateLY.ToString("dd/MM/yyyy"));
                            mExcelView.mergeAndCenter(10, mCol, 10, mCol + 1);

                            mExcelView.setCellValue(11, mCol, "No of Bednights");
                            mExcelView.setColWidth(mCol++, 15);
                            mExcelView.setCellValue(11, mCol, "Amount exc VAT");
                            mExcelView.setColWidth(mCol++, 15);

                            mCol = lTempCol;

                            // When both bednight counts are zero, the four cells stay empty even
                            // if the amounts are not, as for a server whose reservations are all
                            // rooms-only. The figures are written as their ToString text.
                            if (lRoomsTotal > 0 || lBedsTotal > 0)
                            {
                                mExcelView.setCellValue(mRow, mCol++, lRoomsTotal.ToString());
                                mExcelView.setCellValue(mRow, mCol++, lPackageTotal.ToString());
                                mExcelView.setCellValue(mRow, mCol++, lBedsTotal.ToString());
                                mExcelView.setCellValue(mRow, mCol++, lConfTotal.ToString());
                            }
                            else
                            {
                                mCol++;
                                mCol++;
                                mCol++;
                                mCol++;
                            }
                        }
                        
                        // Every server, with or without data, moves mCol on by exactly four, so
                        // later blocks keep their columns.
                        if (!lData) mCol = mCol + 4;
                    }
                    // All servers share one row for the group. The row advances once after the
                    // loop, and not at all when no server returned rows.
                    if (lData) mRow = mRow + 1;
                }
                else
                {
                    // The single-venue query uses the active venue id and the default server, with
                    // no table-name replacement.
                    lSQL = whereString(SdlCache.ActiveVenueID, pOrderBy) + getStatusWhereString() + pFilterSQL;
                    if (pOrderBy != "") lSQL = lSQL + " ORDER BY " + pOrderBy;

                    DataTable lDayUseDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQL, Params));

                    foreach (DataRow lDataRow in lDayUseDT.Rows)
                    {
                        // Each reservation row starts at column 1, and lBedNum, the read position
                        // in lDataRow, restarts at 0. Every read must advance it in the same order
                        // as the SELECT's columns.
                        mCol = 1;
                        lBedNum = 0;
                        // The first row moves down one row and writes the column headers through
                        // printReportHeader. A range with no reservations writes neither of these,
                        // and no total row.
                        if (lDayUse == false)
                        {
                            mRow = mRow + 1;
                            lDayUse = true;
                            printReportHeader(pGroupName, dataType.Reservations);
                        }
                        mExcelView.setRowWrapText(mRow);

                        // Columns 0 to 8 are fixed: two ids, the reservation number, three account
                        // ids turned into names through the server, then three dates.
                        lDayUseResID = SdlDB.SQLGetId(lDataRow[lBedNum++]);
                        lPropertyInvProdCatID = SdlDB.SQLGetId(lDataRow[lBedNum++]);
                        lResID = SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim();
                        lBookedAcName = SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(lDataRow[lBedNum++]));
                        lResponsible = SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(lDataRow[lBedNum++]));
                        lBookedByName = SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(lDataRow[lBedNum++]));
                        lArrivalDate = SdlDB.SQLGetDateTime(lDataRow[lBedNum++]);
                        lArrivalTime = SdlDB.SQLGetDateTime(lDataRow[lBedNum++]);
                        lDepartDate = SdlDB.SQLGetDateTime(lDataRow[lBedNum++]);
                        // The contact column is read only for the BookedBy report with its check
                        // box ticked. The SQL must hold it in exactly that case, or every later
                        // read shifts.
                        if (mReportName == ReportName.BookedBy) 
                        {
                            if (BookedByContactCheckBox.Checked)
                            {
                                lBookedByContactName = SdlDB.SQLGetString(lDataRow[lBedNum++]);
                            }
                        }

                        mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductName(lPropertyInvProdCatID));
                        mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductDescription(lPropertyInvProdCatID));
                        mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductTypeNameFromProductID(lPropertyInvProdCatID));
                        mExcelView.setCellValue(mRow, mCol++, lResID);
                        // Empty names print as <Guest> here and for the responsible account, and
                        // as <Unspecified> for the booked-by name.
                        mExcelView.setCellValue(mRow, mCol++, lBookedAcName == "" ? "<Guest>" : lBookedAcName);
                        // The contact cell appears only in the same case as the read above. A
                        // missing contact shows <None> for an account booking and <Guest> for a
                        // guest booking.
                        if (mReportName == ReportName.BookedBy && BookedByContactCheckBox.Checked && lBookedAcName != "") mExcelView.setCellValue(mRow, mCol++, lBookedByContactName == "" ? "<None>" : lBookedByContactName);
                        else if (mReportName == ReportName.BookedBy && BookedByContactCheckBox.Checked && lBookedAcName == "") mExcelView.setCellValue(mRow, mCol++, lBookedByContactName == "" ? "<Guest>" : lBookedByContactName);
                        mExcelView.setCellValue(mRow, mCol++, lResponsible == "" ? "<Guest>" : lResponsible);
                        mExcelView.setCellValue(mRow, mCol++, lBookedByName == "" ? "<Unspecified>" : lBookedByName);
                        mExcelView.setCellValue(mRow, mCol++, lDayUseResID);
                        mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                        mExcelView.setCellValue(mRow, mCol++, lArrivalDate.ToString());
                        mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                        mExcelView.setCellValue(mRow, mCol++, lArrivalTime.ToString());
                        mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                        mExcelView.setCellValue(mRow, mCol++, lDepartDate.ToString());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());
                        mExcelView.setColFormatText(mCol);
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());
                        mExcelView.setColFormatText(mCol);
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());

                        // The assignment inside the sum keeps this row's adults and children in
                        // lAdults and lChildren while adding them to the group counts.
                        lTotalAdultsBreakdown = lTotalAdultsBreakdown + (lAdults = Convert.ToInt16(lDataRow[lBedNum++]));
                        lTotalChildrenBreakdown = lTotalChildrenBreakdown + (lChildren = Convert.ToInt16(lDataRow[lBedNum++]));

                        bool lRoomsOnly = Convert.ToBoolean(lDataRow[lBedNum++]);

                        mExcelView.setCellValue(mRow, mCol++, lAdults);
                        mExcelView.setCellValue(mRow, mCol++, lChildren);
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());

                        // The ten amounts are read in the SELECT's order (package, accommodation,
                        // conference, charges, payments, expenses, refund, levy, commission,
                        // extras). They are written below in a different order, with extras third
                        // and levy before payments.
                        lPackageTotal = SdlDB.SQLGetDecimal(lDataRow[lBedNum++]);
                        lAccomTotal = SdlDB.SQLGetDecimal(lDataRow[lBedNum++]);
                        lConfTotal = SdlDB.SQLGetDecimal(lDataRow[lBedNum++]);
                        lConsChargesTotal = SdlDB.SQLGetDecimal(lDataRow[lBedNum++]);
                        lConsPaymentsTotal = SdlDB.SQLGetDecimal(lDataRow[lBedNum++]);
                        lConsExpenseTotal = SdlDB.SQLGetDecimal(lDataRow[lBedNum++]);
                        lRefundTotal = SdlDB.SQLGetDecimal(lDataRow[lBedNum++]);
                        lLevy1Total = SdlDB.SQLGetDecimal(lDataRow[lBedNum++]);
                        lCommTotal = SdlDB.SQLGetDecimal(lDataRow[lBedNum++]);
                        lExtrasTotal = SdlDB.SQLGetDecimal(lDataRow[lBedNum++]);

                        lSumPackage = lSumPackage + lPackageTotal;
                        lSumExtras = lSumExtras + lExtrasTotal;
                        lSumAccom = lSumAccom + lAccomTotal;
                        lSumConf = lSumConf + lConfTotal;
                        lSumCharges = lSumCharges + lConsChargesTotal;
                        lSumPayments = lSumPayments + lConsPaymentsTotal;
                        lSumExpenses = lSumExpenses + lConsExpenseTotal;
                        lSumRefund = lSumRefund + lRefundTotal;
                        lSumLevies = lSumLevies + lLevy1Total;
                        lSumCommissions = lSumCommissions + lCommTotal;

                        mExcelView.setCellValue(mRow, mCol++, lPackageTotal);
                        mExcelView.setCellValue(mRow, mCol++, lAccomTotal);
                        mExcelView.setCellValue(mRow, mCol++, lExtrasTotal);
                        mExcelView.setCellValue(mRow, mCol++, lConfTotal);
                        mExcelView.setCellValue(mRow, mCol++, lConsChargesTotal);
                        mExcelView.setCellValue(mRow, mCol++, lLevy1Total);
                        mExcelView.setCellValue(mRow, mCol++, lConsPaymentsTotal);
                        mExcelView.setCellValue(mRow, mCol++, lConsExpenseTotal);
                        mExcelView.setCellValue(mRow, mCol++, lRefundTotal);
                        mExcelView.setCellValue(mRow, mCol++, lCommTotal);
                        // The first total adds the nine amounts other than package; the second
                        // also leaves out payments and refund. For example, accommodation 1000,
                        // charges 200, payments 300 and the rest zero give 1500 and 1200.
                        mExcelView.setCellValue(mRow, mCol++, lAccomTotal + lConfTotal + lConsChargesTotal + lConsPaymentsTotal + lConsExpenseTotal + lLevy1Total + lCommTotal + lExtrasTotal + lRefundTotal);
                        mExcelView.setCellValue(mRow, mCol++, lAccomTotal + lConfTotal + lCommTotal + lConsChargesTotal + lExtrasTotal + lLevy1Total + lConsExpenseTotal);

                        // Bednights are people times nights, with nights counted from the
                        // lArrivalTime date to the depart date. For example, 2 adults and 1 child
                        // over 4 nights give 12, and lRoomsTotal gains the 4 nights. Rooms-only
                        // reservations get blank cells and add nothing to either.
                        if (lRoomsOnly == false)
                        {
                            lDays = (lDepartDate.Date - lArrivalTime.Date).Days;
                            mExcelView.setCellValue(mRow, mCol++, ((lAdults + lChildren) * lDays).ToString());
                            mExcelView.setCellValue(mRow, mCol++, lDays.ToString());
                            lBedsTotal = lBedsTotal + ((lAdults + lChildren) * lDays);
                            lRoomsTotal = lRoomsTotal + lDays;
                        }
                        else
                        {
                            mExcelView.setCellValue(mRow, mCol++, "");
                            mExcelView.setCellValue(mRow, mCol++, "");
                        }
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());

                        // The row holds an invoice column in every report; other reports skip past
                        // it so that the optional columns below keep their positions.
                        if (mReportName == ReportName.Voucher)
                        {
                            string lInvoiceNum = SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim();
                            mExcelView.setCellValue(mRow, mCol++, lInvoiceNum);
                        }
                        else
                        {
                            lBedNum++;
                        }

                        // Each optional column is read only when its check box is ticked, so these
                        // checks must stay in the same order as the columns the SQL adds for them.
                        if (NationalityCheckBox.Checked == true)
                        {
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());
                        }

                        if (BusinessCheckBox.Checked == true)
                        {
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());
                        }

                        if (ProvinceStateCheckBox.Checked == true)
                        {
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());
                        }

                        // Two columns make up this cell: the first, then ', ' and the second when
                        // the second is not null, so 'A' and 'B' give 'A, B'. lBedNum is then
                        // advanced past the second column.
                        if (CarRegCheckBox.Checked == true)
                        {
                            string lCarAndReg = SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim();
                            lCarAndReg = lCarAndReg + (lDataRow.IsNull(lBedNum) ? "" : ", " + SdlDB.SQLGetString(lDataRow[lBedNum]).Trim());
                            mExcelView.setCellValue(mRow, mCol++, lCarAndReg);
                            lBedNum++;
                        }

                        if (BookedByCheckBox.Checked == true)
                        {
                            // A null booked-by or responsible value prints as Guest.
                            mExcelView.setCellValue(mRow, mCol++, lDataRow.IsNull(lBedNum) ? "Guest" : SdlDB.SQLGetString(lDataRow[lBedNum]).Trim());
                            lBedNum++;
                        }

                        if (RespCheckBox.Checked == true)
                        {
                            mExcelView.setCellValue(mRow, mCol++, lDataRow.IsNull(lBedNum) ? "Guest" : SdlDB.SQLGetString(lDataRow[lBedNum]).Trim());
                            lBedNum++;
                        }

                        if (UserCatCheckBox.Checked == true)
                        {
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());
                        }

                        if (UserCat2CheckBox.Checked == true)
                        {
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());
                        }

                        if (ResTypeCheckBox.Checked == true)
                        {
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());
                        }

                        if (ResStatusCheckBox.Checked == true)
                        {
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());
                        }

                        if (RemarksCheckBox.Checked == true)
                        {
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());
                        }

                        if (DiscountCheckBox.Checked == true)
                        {
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());
                        }

                        if (ETACheckBox.Checked == true)
                        {
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());
                        }

                        if (ETDCheckBox.Checked == true)
                        {
                            mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[lBedNum++]).Trim());
                        }

                        mRow = mRow + 1;
                    }

                    // Group sums, bednights, nights and people counts are added to the form's
                    // running totals only when at least one row was printed.
                    if (lDayUse == true)
                    {
                        mTotalPackage = mTotalPackage + lSumPackage;
                        mTotalAccom = mTotalAccom + lSumAccom;
                        mTotalPackageExtras = mTotalPackageExtras + lSumExtras;
                        mTotalConf = mTotalConf + lSumConf;
                        mTotalCharges = mTotalCharges + lSumCharges;
                        mTotalPayments = mTotalPayments + lSumPayments;
                        mTotalExpenses = mTotalExpenses + lSumExpenses;
                        mTotalRefund = mTotalRefund + lSumRefund;
                        mTotalLevies = mTotalLevies + lSumLevies;
                        mTotalCommissions = mTotalCommissions + lSumCommissions;
                        mTotalBeds = mTotalBeds + lBedsTotal;
                        mTotalRooms = mTotalRooms + lRoomsTotal;
                        mTotalAdults = mTotalAdults + lTotalAdultsBreakdown;
                        mTotalChildren = mTotalChildren + lTotalChildrenBreakdown;

                        mExcelView.setRowFontBold(mRow);
                        // getTotalIndex gives the column of the Total label; for Voucher the label
                        // starts two columns further right.
                        lBedNum = getTotalIndex();
                        if (mReportName == ReportName.Voucher)
                        {
                            lBedNum++;
                            lBedNum++;
                        }
                        // The total row follows the same sequence as the detail row from adults
                        // on: the two counts, a blank for the string column, the ten amounts in
                        // their written order, both combined totals, then bednights and nights.
                        mExcelView.setCellValue(mRow, lBedNum++, "Total");
                        mExcelView.setCellValue(mRow, lBedNum++, lTotalAdultsBreakdown.ToString("0"));
                        mExcelView.setCellValue(mRow, lBedNum++, lTotalChildrenBreakdown.ToString("0"));
                        mExcelView.setCellValue(mRow, lBedNum++, "");
                        mExcelView.setCellValue(mRow, lBedNum++, lSumPackage);
                        mExcelView.setCellValue(mRow, lBedNum++, lSumAccom);
                        mExcelView.setCellValue(mRow, lBedNum++, lSumExtras);
                        mExcelView.setCellValue(mRow, lBedNum++, lSumConf);
                        mExcelView.setCellValue(mRow, lBedNum++, lSumCharges);
                        mExcelView.setCellValue(mRow, lBedNum++, lSumLevies);
                        mExcelView.setCellValue(mRow, lBedNum++, lSumPayments);
                        mExcelView.setCellValue(mRow, lBedNum++, lSumExpenses);
                        mExcelView.setCellValue(mRow, lBedNum++, lSumRefund);
                        mExcelView.setCellValue(mRow, lBedNum++, lSumCommissions);
                        mExcelView.setCellValue(mRow, lBedNum++, lSumAccom + lSumConf + lSumCharges + lSumPayments + lSumExpenses + lSumLevies + lSumCommissions + lSumExtras + lSumRefund);
                        mExcelView.setCellValue(mRow, lBedNum++, lSumAccom + lSumConf + lSumCharges + lSumCommissions + lSumLevies + lSumExpenses + lSumExtras);
                        // These count only reservations that are not rooms-only.
                        mExcelView.setCellValue(mRow, lBedNum++, lBedsTotal);
                        mExcelView.setCellValue(mRow, lBedNum++, lRoomsTotal);

                        mRow = mRow + 1;
                    }
                }


            }
            catch (Exception ex)
            {
                // The rethrow keeps the message and carries the original exception, with its
                // stack, as InnerException.
                throw new Exception(ex.Message, ex);
            }
        }
    }
}
