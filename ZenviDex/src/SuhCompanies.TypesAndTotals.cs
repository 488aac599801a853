/*
 * Writes the grand-total rows at the foot of the spreadsheet reports built by this form, checks
 * whether an account has matching reservations in the local database or on a remote server, and
 * fills the province/state combo box when a country is picked. The total printers read the running
 * mTotal* fields and the current row mRow, which they advance. They place their cells from the
 * column that getTotalIndex picks for mReportName. Both reservation checks build the same SQL
 * condition from the date-mode radio buttons and the status filter, and bind mStartDate and
 * mEndDate to the date placeholders.
 */
using System;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;
using BelraBex;

namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using JalvaVel.LordaliaWCF;
    public partial class SuhCompanies : FormTemplate
    {
        /// <summary>
        /// ToString returns the trimmed description, which is the text a combo box or list shows
        /// for the item; a null mDesc makes ToString throw.
        /// </summary>
        public struct IDDescItem
        {
            public int mID;
            public string mDesc;

            public override string ToString()
            {
                return mDesc.Trim();
            }
        }
        /// <summary>
        /// Combo box entry with the same trimmed display text as IDDescItem plus a flag; the
        /// country handler below uses an mID of -1 for its "&lt; ALL &gt;" entry.
        /// </summary>
        public struct myComboBoxItem
        {
            public int mID;
            public string mDesc;
            public bool mIsAcc;

            public override string ToString()
            {
                return mDesc.Trim();
            }
        }
        private struct VenueNameID
        {
            public int VenueID;
            public string Name;
        }
        /// <summary>
        /// Selects the report layout; getTotalIndex and the total printers branch on it to pick
        /// starting columns and optional columns.
        /// </summary>
        public enum ReportName
        {
            ReservationType,
            BusinessSource,
            BookedBy,
            PayResponsibility,
            PayPercentage,
            Rate,
            Employee,
            Nationality,
            UserDefined,
            ReservationStatuses,
            Room,
            RoomType,
            ReservationList,
            RevenueList,
            RevenueListCustom,
            RevenueListCMS,
            RevenueListCMSCustom,
            ProvinceState,
            ReservationReason,
            Voucher,
            OwnWebsite
        }
        private enum dataType
        {
            Reservations,
            Accounts,
            CasualSale,
            // the names printTransactionListData uses
            Reservation = Reservations,
            /// <summary>
            /// Reservation is set equal to Reservations, so implicit numbering restarts from it:
            /// RoomUsage takes the value 1, like Accounts, and dtInvoice takes 2, like CasualSale.
            /// </summary>
            RoomUsage,
            dtInvoice
        }

        /// <summary>
        /// Writes one bold totals row for the custom revenue layouts: adults, a blank column, the
        /// money totals, then revenue excluding tax, tax and revenue. mRow is advanced before
        /// writing and again after, so the caller continues one row past the totals row.
        /// </summary>
        void printGrandTotalCustom()
        {
            mRow++;
            int lIdx = getTotalIndex();
            mExcelView.setRowFontBold(mRow);
            // Voucher reports start two columns to the right of the index from getTotalIndex.
            // Voucher falls to the default of 14 there, so its label lands in column 16.
            if ( mReportName == ReportName.Voucher)
            {
                lIdx++;
                lIdx++;
            }
            mExcelView.setCellValue(mRow, lIdx++, "Grand Total");
            mExcelView.setCellValue(mRow, lIdx++, mTotalAdults.ToString("0"));
            mExcelView.setCellValue(mRow, lIdx++, "");
            mExcelView.setCellValue(mRow, lIdx++, mTotalPackage);
            mExcelView.setCellValue(mRow, lIdx++, mTotalAccom);
            mExcelView.setCellValue(mRow, lIdx++, mTotalPackageExtras);
            mExcelView.setCellValue(mRow, lIdx++, mTotalConf);
            mExcelView.setCellValue(mRow, lIdx++, mTotalNonTaxCharges);
            mExcelView.setCellValue(mRow, lIdx++, mTotalCharges);
            mExcelView.setCellValue(mRow, lIdx++, mTotalExpenses);
            mExcelView.setCellValue(mRow, lIdx++, mTotalRefund);

            // Revenue excluding tax, e.g. a revenue total of 1150 with 150 tax gives 1000.
            mExcelView.setCellValue(mRow, lIdx++, mTotalRevenue - mTotalTax);
            mExcelView.setCellValue(mRow, lIdx++, mTotalTax);
            mExcelView.setCellValue(mRow, lIdx++, mTotalRevenue);
            mRow++;
        }
        /// <summary>
        /// Writes two bold rows: the full grand-total row of counts and money totals, then a "Grand
        /// Total Charges" row. mRow is advanced before the first row and between the rows but not
        /// after the second, so it ends on the charges row.
        /// </summary>
        void printGrandTotal()
        {
            mRow++;
            int lIdx = getTotalIndex();
            mExcelView.setRowFontBold(mRow);
            if (mReportName == ReportName.Voucher)
            {
                lIdx++;
                lIdx++;
            }
            mExcelView.setCellValue(mRow, lIdx++, "Grand Total");
            mExcelView.setCellValue(mRow, lIdx++, mTotalAdults.ToString("0"));
            mExcelView.setCellValue(mRow, lIdx++, mTotalChildren.ToString("0"));
            mExcelView.setCellValue(mRow, lIdx++, "");
            mExcelView.setCellValue(mRow, lIdx++, mTotalPackage);
            mExcelView.setCellValue(mRow, lIdx++, mTotalAccom);
            mExcelView.setCellValue(mRow, lIdx++, mTotalPackageExtras);
            mExcelView.setCellValue(mRow, lIdx++, mTotalConf);
            mExcelView.setCellValue(mRow, lIdx++, mTotalCharges);
            mExcelView.setCellValue(mRow, lIdx++, mTotalLevies);
            mExcelView.setCellValue(mRow, lIdx++, mTotalPayments);
            mExcelView.setCellValue(mRow, lIdx++, mTotalExpenses);
            mExcelView.setCellValue(mRow, lIdx++, mTotalRefund);
            mExcelView.setCellValue(mRow, lIdx++, mTotalCommissions); // this is commission
            // Overall total adds every money column written above, including payments and refunds,
            // but not the package total.
            mExcelView.setCellValue(mRow, lIdx++, mTotalAccom + mTotalConf + mTotalCharges + mTotalPayments + mTotalExpenses + mTotalLevies + mTotalCommissions + mTotalPackageExtras + mTotalRefund);
            // Second total leaves out payments, refunds and the package total, keeping
            // accommodation, conference, commissions, levies, expenses, charges and package
            // extras.
            mExcelView.setCellValue(mRow, lIdx++, mTotalAccom + mTotalConf + mTotalCommissions + mTotalLevies + mTotalExpenses + mTotalCharges + mTotalPackageExtras);
            // Beds and rooms are written for every layout except RevenueList and RevenueListCMS,
            // so for those two the row ends two columns earlier.
            if (mReportName != ReportName.RevenueList && mReportName != ReportName.RevenueListCMS)
            {
                mExcelView.setCellValue(mRow, lIdx++, mTotalBeds); // this is beds
                mExcelView.setCellValue(mRow, lIdx++, mTotalRooms); // this is Rooms
            }

            mRow++;

            lIdx = getTotalIndex();
            mExcelView.setRowFontBold(mRow);
            if (mReportName == ReportName.Voucher)
            {
                lIdx++;
                lIdx++;
            }
            mExcelView.setCellValue(mRow, lIdx++, "Grand Total Charges");
            lIdx += 2; //skip the levies and payments
            if (mReportName != ReportName.RevenueListCMSCustom || mReportName != ReportName.RevenueListCustom)
            {
                lIdx++; // extra for CMS
            }
            // With the label in column c, the steps above and this pre-increment put the charges
            // total (accommodation, conference, charges and package extras) in column c+5.
            mExcelView.setCellValue(mRow, ++lIdx, mTotalAccom + mTotalConf + mTotalCharges + mTotalPackageExtras); // Grand Total

        }
        void printRemoteServersGrandTotal()
        {
        }
        bool resersExistOnAccount(int pAcountID)
        {
            String lWhere = "";
            if (radioButtonArrival.Checked)
            {
                lWhere += " WHERE SdReservations.DateArrival>=@DateArrival AND SdReservations.DateArrival<=@DateDepart";
            }
            else if (radioButtonArrAndStayOver.Checked)
            {
                // Arrival-and-stay-over mode takes stays overlapping the range: departing after
                // its start and arriving by its end.
                lWhere += " WHERE SdReservations.DateDepart>@DateArrival AND SdReservations.DateArrival<=@DateDepart";
            }
            else if (radioButtonDeparture.Checked)
            {
                lWhere += " WHERE SdReservations.DateDepart>=@DateArrival AND SdReservations.DateDepart<=@DateDepart";
            }
            else if (radioButtonCaptureDate.Checked)
            {
                lWhere += " WHERE SdReservations.DateCreated>=@DateArrival AND SdReservations.DateCreated<=@DateDepart";
            }
            // Only active, non-conference, non-no-show, non-temporary reservations that are not
            // checked out are counted; getStatusWhereString appends the status filter.
            lWhere += " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) +
                " AND SdReservations.IsConfRoom=" + SdlDB.SQLBoolean(false) + " AND SdReservations.NoShow=" + SdlDB.SQLBoolean(false) +
                " AND SdReservations.TempStorage=" + SdlDB.SQLBoolean(false) + " AND SdReservations.ReservationStatusID <>" + ((int)ReservationStatus.CheckedOut).ToString() +" AND SdReservations.VenueID=" + SdlCache.ActiveVenueID.ToString() + getStatusWhereString() +
                " AND SdReservations.Other_AccountID = " + pAcountID.ToString();
            return SdlDB.DBServer.CountRows2("SdReservations", mStartDate, mEndDate, lWhere, "@DateArrival", "@DateDepart") > 0;

        }
        /// <summary>
        /// Same check against a remote server, with two differences: no VenueID condition is added,
        /// and the count also covers the same date span one year earlier.
        /// </summary>
        bool remoteResersExistOnAccount(ILordaliaServer server, int pAcountID)
        { //same but different!
            String lWhere = "";
            if (radioButtonArrival.Checked)
            {
                lWhere += " WHERE SdReservations.DateArrival>=@DateArrival AND SdReservations.DateArrival<=@DateDepart";
            }
            else if (radioButtonArrAndStayOver.Checked)
            {
                lWhere += " WHERE SdReservations.DateDepart>@DateArrival AND SdReservations.DateArrival<=@DateDepart";
            }
            else if (radioButtonDeparture.Checked)
            {
                lWhere += " WHERE SdReservations.DateDepart>=@DateArrival AND SdReservations.DateDepart<=@DateDepart";
            }
            else if (radioButtonCaptureDate.Checked)
            {
                lWhere += " WHERE SdReservations.DateCreated>=@DateArrival AND SdReservations.DateCreated<=@DateDepart";
            }
            lWhere += " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) +
                " AND SdReservations.IsConfRoom=" + SdlDB.SQLBoolean(false) + " AND SdReservations.NoShow=" + SdlDB.SQLBoolean(false) +
                " AND SdReservations.TempStorage=" + SdlDB.SQLBoolean(false) + " AND SdReservations.ReservationStatusID <>" + ((int)ReservationStatus.CheckedOut).ToString() + getStatusWhereString() +
                " AND SdReservations.Other_AccountID = " + pAcountID.ToString();
            int lCount = server.CountRows2("SdReservations", mStartDate, mEndDate, lWhere, "@DateArrival", "@DateDepart");
            // also look at the same period in the previous year
            DateTime lPrevStart = StartDateTimePicker.Value.Date.AddYears(-1);
            // The previous-year range runs from the picked start day to one second before midnight
            // after the picked end day, each moved back a year. It is read from the pickers
            // directly rather than from mStartDate and mEndDate.
            DateTime lPrevEnd = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1).AddYears(-1);
            // The two counts are summed before the comparison with zero, so a match in either
            // period gives true.
            return lCount + server.CountRows2("SdReservations", lPrevStart, lPrevEnd, lWhere, "@DateArrival", "@DateDepart") > 0;
        }
        /// <summary>
        /// Returns the column where the grand-total label starts. The sixteen layouts listed first
        /// use 16, RevenueListCMS uses 15, RevenueListCMSCustom 7, RevenueListCustom 8, and the
        /// remaining two, PayPercentage and Voucher, use 14.
        /// </summary>
        private int getTotalIndex()
        {
            if (mReportName == ReportName.OwnWebsite || mReportName == ReportName.Room || mReportName == ReportName.BookedBy
            || mReportName == ReportName.BusinessSource || mReportName == ReportName.Employee || mReportName == ReportName.Nationality
            || mReportName == ReportName.PayResponsibility || mReportName == ReportName.ProvinceState || mReportName == ReportName.Rate
            || mReportName == ReportName.ReservationReason || mReportName == ReportName.RoomType || mReportName == ReportName.ReservationType
            || mReportName == ReportName.UserDefined || mReportName == ReportName.ReservationList || mReportName == ReportName.RevenueList
            || mReportName == ReportName.ReservationStatuses)
            {
                return 16;
            }
            else if (mReportName == ReportName.RevenueListCMS)
            {
                return 15;
            }
            else if (mReportName == ReportName.RevenueListCMSCustom)
            {
                return 7;
            }
            else if (mReportName == ReportName.RevenueListCustom)
            {
                return 8;
            }
            else
                return 14;
        }

        /// <summary>
        /// Rebuilds MyComboBox with an "&lt; ALL &gt;" entry (ID -1, selected) followed by the
        /// divisions of the country whose ID matches the selected item. A null selection or a
        /// negative ID leaves the list untouched; a country without divisions leaves only "&lt; ALL
        /// &gt;".
        /// </summary>
        private void CountryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CountryComboBox.SelectedItem == null)
                return;
                int lSearchID = ((myComboBoxItem) CountryComboBox.SelectedItem).mID;
            myComboBoxItem lTemp = new myComboBoxItem();
            if (lSearchID >= 0)
            {
                // BeginUpdate and EndUpdate bracket the rebuild so the control repaints once
                // rather than after each added item.
                MyComboBox.BeginUpdate();
                MyComboBox.Items.Clear();
                lTemp.mID = -1;
                lTemp.mDesc = "< ALL >";
                MyComboBox.Items.Add(lTemp);
                MyComboBox.SelectedItem = MyComboBox.Items[0]; 
                
                foreach (SdlCountry lCountry in SdlCache.Countries)
                {
                    if (lCountry.ID == lSearchID)
                    {
                        if (lCountry.HasDivisions)
                        {
                            foreach (SdlDivision division in lCountry.divisions)
                            {
                                lTemp.mID = division.ID;
                                lTemp.mDesc = division.Name;
                                // lTemp is a struct, so each Add boxes a copy, and reusing the
                                // same variable does not change entries already added.
                                MyComboBox.Items.Add(lTemp);
                            }
                        }
                    }
                }
                MyComboBox.DisplayMember = "mDesc";
                MyComboBox.EndUpdate();
            }
        }

        private void MyTextBox_TextChanged(object sender, EventArgs e)
        {

        }
    }
}
