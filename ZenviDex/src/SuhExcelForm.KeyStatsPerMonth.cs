/*
 * Produces key operating statistics worksheets in the form's Excel view, using row and column
 * cursors (mRow, mCol), the report dates and running totals that are shared across the methods.
 * KeyStatsCheckBoxes writes one section per ticked category. Each section lists its rows through a
 * category printer that calls printSource, and then printKeyStatTotals writes and clears the
 * totals. KeyStatsYearlyPerMonth instead runs a single query over twelve months from the first of
 * the start month and lays out, per group, an amount and a percentage column for each month,
 * followed by total columns and a row of SUM formulas. getSelectedParametersString supplies the
 * product and complimentary-type filter that both paths add to their SQL.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using System.Net.Sockets;
using JalvaVel;
using DorraVan;
using SharedUtils;
using SdlDB = JalvaVel.SdlDB;
using static BelraBex.Enums;

#endregion

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    public partial class SuhExcelForm : FormTemplate
    {
        #region mMethods
        private string getReturnBNSQLStr(string pWhere)
        {
            // Overlap test: a reservation counts if it departs after the period start and arrives
            // on or before the period end. For example, a stay that departs on the period's first
            // day gives DateDepart > @DateArrival false, so it is excluded.
            string mWhereStr = " WHERE R.IsActive=" + SdlDB.SQLBoolean(true) + " AND R.ReservationStatusID <> " + ((int)ReservationStatus.Cancelled).ToString() + " AND R.VenueID=" + SdlCache.ActiveVenueID.ToString() + " " +
                             "AND R.DateDepart > @DateArrival AND R.DateArrival <= @DateDepart " + pWhere.Replace("SdReservations.", "R.");
            // The correlated subquery counts every SxReservationContacts link of the same contact,
            // with no venue or date limit, so being linked to any second reservation in that table
            // is enough to count.
            return "SELECT COUNT(*) FROM SxReservationContacts RC WITH (NOLOCK) INNER JOIN SdReservations R ON R.ReservationID = RC.ReservationID" + mWhereStr + " " +
                   "AND ((SELECT COUNT(*) FROM SxReservationContacts WHERE SxReservationContacts.ContactID=RC.ContactID) > 1)";    
        }

        /// <summary>
        /// Lowers the amount in place by the tax that SdlCache.CalculateTax gives for the first
        /// entry of the expense tax list for argument 2. Entries after index 0 are never used. If
        /// the list is null or empty, or its first entry is inactive, the amount is left unchanged.
        /// </summary>
        private void returnAmountExclVat(ref decimal pAmountInclVat)
        {
            List<BelraBex.Structs.TaxInfo> mTaxInfList = SdlCache.GetExpenseTaxInfos(2);
            decimal mTax = 0;
            if (mTaxInfList != null)
            {
                for (int i = 0; i < mTaxInfList.Count; i++)
                {
                    if (mTaxInfList[i].mIsActive && i == 0)
                    {
                        if (mTaxInfList[i].mIsActive)
                        {
                            mTax = SdlCache.CalculateTax(pAmountInclVat, mTaxInfList[i].mTaxID);
                        }
                    }
                }
            }    
            // mTax is still 0 when no active first tax entry was found, so the amount passes
            // through unchanged.
            pAmountInclVat = pAmountInclVat - mTax;
        }

        /// <summary>
        /// Returns the distinct non-null values of pFieldName over active, non-cancelled
        /// reservations at the active venue that overlap the date range. pFieldName is pasted into
        /// the SQL text, so it must be a column expression valid against SdReservations. Both dates
        /// are cut to midnight before they are bound.
        /// </summary>
        private int[] getDistinctIDs(DateTime pDate1, DateTime pDate2, string pFieldName)
        {
            List<int> returnList = new List<int>();

            string mSQLStr = "";
            mSQLStr = "SELECT  DISTINCT " + pFieldName + " " +
                     "FROM SdReservations  WITH (NOLOCK) WHERE SdReservations.VenueID=" + SdlCache.ActiveVenueID.ToString() + "   " +
                     "AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + "   " +
                     "AND SdReservations.DateDepart > @DateArrival AND SdReservations.DateArrival <= @DateDepart   " +
                     "AND SdReservations.ReservationStatusID <> " + ((int)ReservationStatus.Cancelled).ToString() + "   " +
                     "AND " + pFieldName + " IS NOT NULL";

            try
            {
                List<BelraBex.Structs.DBParam> mParamList = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam mParam = new BelraBex.Structs.DBParam();
                mParam.Name = "@DateArrival";
                mParam.DBType = System.Data.DbType.DateTime;
                mParam.Value = pDate1.Date;
                mParamList.Add(mParam);

                mParam = new BelraBex.Structs.DBParam();
                mParam.Name = "@DateDepart";
                mParam.DBType = System.Data.DbType.DateTime;
                mParam.Value = pDate2.Date;
                mParamList.Add(mParam);

                DataSet mDS = SdlDB.DBServer.GetDataSet2(mSQLStr, mParamList);
                DataTable mDT = SdlDB.GetDataSetTable(mDS);
                foreach (DataRow mRow in mDT.Rows)
                {
                    // Only cells whose runtime type is exactly int are kept, so values of any
                    // other type are left out of the result.
                    if (mRow[0].GetType() == typeof(int))
                    {
                        returnList.Add(SdlDB.SQLGetId(mRow[0]));
                    }
                }
            }
            catch (Exception oErr)
            {
                // Wraps the error with the same message and keeps the original as the inner
                // exception.
                throw new Exception(oErr.Message, oErr);
            }
            return returnList.ToArray();
        }

        /// <summary>
        /// Resets the cursor to the top-left, writes the header, the report title and the period
        /// dates, and then writes one section per ticked checkbox in a fixed order. Each section
        /// consists of a header, its rows and a totals row. printKeyStatTotals moves down two rows
        /// and the extra mRow++ after it adds one more, which separates the sections.
        /// </summary>
        private void KeyStatsCheckBoxes()
        {
            mCol = 1; mRow = 1;

            printEstHeaderInfo();
            printReportName("Key Operating Statistics for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
            // Sets mStartDate, mEndDate, mPeriod and mDateArray for the period before any section
            // is printed.
            getDates(mStartDate, mEndDate);
            // Only the KeyStatisticsCheckBox variant gets the four explanatory lines and the blank
            // line after them.
            if (mReportName == ReportName.KeyStatisticsCheckBox)
            {
                mExcelView.setCellValue(mRow++, mCol, "This reports selects all reservations where any part of the reservation falls within the start and end date to determine if it is included in the statistics");
                mExcelView.setCellValue(mRow++, mCol, "The bed nights is calculated by the number of adults + number of children * the number of nights of the reservation. Only those days that fall within the period selected will be calculated");
                mExcelView.setCellValue(mRow++, mCol, "The Return Guests column gets calculated by adding the bed nights for all reservations where the main guest has visited the venue on at least one previous occasion.");
                mExcelView.setCellValue(mRow++, mCol, "The accommodation total displayed can either be displayed inclusive (default) or exclusive of tax depending whether the tax inclusive is selected or not.");
                mRow++;//one extra line
            }
            // The filter is built once, by the first ticked section, and reused.
            // getSelectedParametersString depends only on form state, so every section gets the
            // same text.
            string mWhere = string.Empty;

            if (NationalityCheckBox.Checked)
            {
                if (string.IsNullOrEmpty(mWhere))
                {
                    mWhere = getSelectedParametersString("SdReservations");
                }
                mCol = 1;
                printStatsDetailedHeader("Nationality");
                printNationality(mWhere);
                printKeyStatTotals();
                mRow++; mCol = 1;
            }
            if (BusinessCeckBox.Checked)
            {
                if (string.IsNullOrEmpty(mWhere))
                {
                    mWhere = getSelectedParametersString("SdReservations");
                }
                mCol = 1;
                printStatsDetailedHeader("Business Source");
                printReferal(mWhere);
                printKeyStatTotals();
                mRow++; mCol = 1;
            }
            if (ResTypeCheckBox.Checked)
            {
                if (string.IsNullOrEmpty(mWhere))
                {
                    mWhere = getSelectedParametersString("SdReservations");
                }
                printStatsDetailedHeader("Reservation Types");
                printReservationType(mWhere);
                printKeyStatTotals();
                mRow++; mCol = 1;
            }
            if (ResPaxCheckBox.Checked)
            {
                if (string.IsNullOrEmpty(mWhere))
                {
                    mWhere = getSelectedParametersString("SdReservations");
                }
                printStatsDetailedHeader("Reservation Adult Pax");
                printReservationPax(mWhere);
                printKeyStatTotals();
                mRow++; mCol = 1;
            }
            if (BookedByCheckBox.Checked)
            {
                if (string.IsNullOrEmpty(mWhere))
                {
                    mWhere = getSelectedParametersString("SdReservations");
                }
                printStatsDetailedHeader("Booked By");
                printBookedBy(mWhere);
                printKeyStatTotals();
                mRow++; mCol = 1;
            }
            if (RespCheckBox.Checked)
            {
                if (string.IsNullOrEmpty(mWhere))
                {
                    mWhere = getSelectedParametersString("SdReservations");
                }
                printStatsDetailedHeader("Payment Responsibility");
                printPayResponsibility(mWhere);
                printKeyStatTotals();
                mRow++; mCol = 1;
            }
            if (UserCatCheckBox.Checked)
            {
                if (string.IsNullOrEmpty(mWhere))
                {
                    mWhere = getSelectedParametersString("SdReservations");
                }
                // The heading comes from the venue's ReservationText1, the same label the yearly
                // report uses as its title and sheet name.
                printStatsDetailedHeader(mActiveVenue.ReservationText1);
                printUserCats(mWhere);
                printKeyStatTotals();
                mRow++; mCol = 1;
            }
        }

        /// <summary>
        /// Builds a SQL fragment beginning with " AND ". It matches the selected accommodation
        /// product types, plus conference types when mIncludeConf is set, over active products
        /// only. For alias "Z" and matching products 4 and 7, the result is " AND (Z.ProductID = 4
        /// OR Z.ProductID = 7)", followed by a complimentary-type exclusion unless
        /// checkBoxInclCompTypes is ticked. If nothing matches, the fragment becomes "ProductID IS
        /// NULL".
        /// </summary>
        private string getSelectedParametersString(string pTableAlias)
        {
            string returnString = "";
            // A blank alias gets no dot, so the column names are left unqualified.
            if (!string.IsNullOrEmpty(pTableAlias.Trim()))
            {
                pTableAlias = pTableAlias + ".";
            }
            if (AccProductTypes.AccProductTypes.Count > 0)
            {
                foreach (BelraBex.SdhProduct mProd in SdlCache.Products)
                {
                    if (!mProd.IsActive)
                    {
                        continue;
                    }
                    // Skips products that are neither accommodation nor, when conferences are
                    // included, conference.
                    if (!SdlCache.IsTypeAccommodation(mProd.ProductTypeID) && !(mIncludeConf && SdlCache.IsTypeConference(mProd.ProductTypeID)))
                    {
                        continue;
                    }
                    if (AccProductTypes.AccProductTypes.Contains(mProd.ProductTypeID))
                    {
                        returnString += pTableAlias + "ProductID = " + mProd.ProductID.ToString() + " OR ";
                    }
                }
            }
            if (!string.IsNullOrEmpty(returnString.Trim()))
            {
                // Strips the trailing " OR " (four characters) left by the loop.
                returnString = returnString.Substring(0, returnString.Length - 4);
                returnString = " AND (" + returnString + ")";
            }
            else
            {
                // When no types are selected or none match, only reservations without a product
                // qualify.
                returnString = " AND " + pTableAlias + "ProductID IS NULL";
            }
            // Aliases that contain "SdTransactions" get no ReservationTypeID condition.
            if (!checkBoxInclCompTypes.Checked && !pTableAlias.Contains("SdTransactions"))
            {
                returnString = returnString + " AND " + pTableAlias + "ReservationTypeID <>" + ((int)ReservationType.Complimentary).ToString();
            }
            return returnString;
        }

        /// <summary>
        /// Writes one month block. The label goes in the row above the cursor and is merged across
        /// two columns. Under it come "Amount" (currency, width 9) and "% C." (integer format,
        /// width 5), and mCol advances by two. Twelve calls starting at column 2 fill columns 2 to
        /// 25, which is why the totals sit at column 26.
        /// </summary>
        private void printKeyStatsYearlyPerMonthHeader(string pSourceHeader)
        {
            mExcelView.setCellValue(mRow - 1, mCol, pSourceHeader);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.mergeAndCenter(mRow - 1, mCol, mRow - 1, mCol + 1);

            mExcelView.setColWidth(mCol, 9);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, "Amount");

            mExcelView.setColWidth(mCol, 5);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setCellValue(mRow, mCol++, "% C.");
        }

        /// <summary>
        /// Writes pSourceHeader at the cursor, centre-aligns the cell in row 8 of that column and
        /// advances mCol by one.
        /// </summary>
        private void printIncomeComparisonByMonthsHeaders(string pSourceHeader)
        {
            int tempCol = mCol;
            mCol = tempCol;
            mExcelView.setCellAlignment(8, mCol, HorizontalAlignment.Center);
            mExcelView.setCellValue(mRow, mCol++, pSourceHeader.ToString());

            tempCol = mCol;
        }

        /// <summary>
        /// Builds the twelve-month breakdown grouped by the chosen radio button. Column 1 holds the
        /// group name. Month i uses column 2+2i for the amount and 3+2i for the group's share of
        /// that month's total. Columns 26 and 27 hold the group's total and its share of the
        /// twelve-month total. A final Total row sums every column with formulas, and the data rows
        /// are then sorted on column 26.
        /// </summary>
        private void KeyStatsYearlyPerMonth()
        {
            string mSQlSelect = "";
            string mSQlSelectId = "";
            string mSQlSelectDisplayName = "";

            mCol = 1; mRow = 1;

            printEstHeaderInfo();
            // The window always starts on the first of a month. A start date on the 17th of March
            // becomes the 1st of March, and the report covers March through the following
            // February.
            mStartDate = new DateTime(mStartDate.Year, mStartDate.Month, 1);

            // Each branch sets the report title, the column to group on (read back as field 2) and
            // a subquery for the display name, which maps a null group to 'Unspecified', or to
            // 'Guest' for the account groupings.
            if (NationalityRadioButton.Checked)
            {
                mSQlSelect = "Nationality";
                // Nationality groups on the contact table's CountryID rather than on reservation
                // alias X. The Replace calls further down turn this prefix into C. for the
                // correlated subquery.
                mSQlSelectId = SdlCache.GetSharedTableName("SdContacts") + ".CountryID";
                mSQlSelectDisplayName = "isnull((select name from slcountries WITH (NOLOCK) where CountryID=" + SdlCache.GetSharedTableName("SdContacts") + ".CountryID), 'Unspecified')";
            }
            else if (BSourceRadioButton.Checked)
            {
                mSQlSelect = "Business Source";
                mSQlSelectId = "X.ReferalID";
                mSQlSelectDisplayName = "isnull((select name from SdlReferals WITH (NOLOCK) where ReferalID=X.ReferalID), 'Unspecified')";
            }
            else if (ResTypeRadioButton.Checked)
            {
                mSQlSelect = "Reservation Types";
                mSQlSelectId = "X.ReservationTypeID";
                mSQlSelectDisplayName = "isnull((select Code from SdlReservationTypes WITH (NOLOCK) where ReservationTypeID=X.ReservationTypeID), 'Unspecified')";
            }
            else if (BookedByRadioButton.Checked)
            {
                mSQlSelect = "Booked By";
                mSQlSelectId = "X.Other_AccountID";
                mSQlSelectDisplayName = "isnull((select name from " + SdlCache.GetSharedTableName("SdAccounts") + " WITH (NOLOCK) where accountID=X.Other_AccountID), 'Guest')";
            }
            else if (PayRespRadioButton.Checked)
            {
                mSQlSelect = "Payment Responsibility";
                mSQlSelectId = "X.Agent_AccountID";
                mSQlSelectDisplayName = "isnull((select name from " + SdlCache.GetSharedTableName("SdAccounts") + " WITH (NOLOCK) where accountID=X.Agent_AccountID), 'Guest')";
            }
            else if (UserCatRadioButton.Checked)
            {
                mSQlSelect = mActiveVenue.ReservationText1.Trim();
                mSQlSelectId = "X.MarketCategoryID";
                mSQlSelectDisplayName = "isnull((select Name from SdlMarketCategories WITH (NOLOCK) where MarketCategoryID=X.MarketCategoryID), 'Unspecified')";
            }

            printReportName(mSQlSelect + " from " + mStartDate.ToString("MMMM yyyy") + " to " + mStartDate.AddMonths(11).ToString("MMMM yyyy"));
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFormatText(mRow++);

            mExcelView.setRowFormatText(mRow);
            mExcelView.setRowFontBold(mRow);

            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFontBold(mCol);
            mExcelView.setColFormatText(mCol++);

            // One two-column header block per month, starting from the first of the start month.
            for (int i = 0; i < 12; i++)
            {
                printKeyStatsYearlyPerMonthHeader(mStartDate.AddMonths(i).ToString("MMMM yyyy"));
            }

            decimal mCurrentTotal = 0, mTotalTotalAmount, mMonthTotalAmount, mTempAmount;
            decimal mTotalPC;
            int mCurrentMonth = 0, mCurrentYear = 0, mCurrAccountId, mColInc, mDetailDataCol;
            DateTime mTempDate;
            int mTotalTotalPCCol;
            int mTotalHeaderNameRow;
            int mDetailHeaderDataRow;
            int mDetailNameCol;

            // 26 is one name column plus twelve month pairs plus one. Rows 6 and 7 are fixed
            // positions for the total headers and the first data row, so they must match where the
            // month headers land above. If the height of the header block changes, the total
            // headings and the SUM ranges point at the wrong rows.
            mTotalTotalPCCol = 26;
            mTotalTotalAmount = 0;
            mTotalPC = 0;
            mCurrAccountId = 0;
            mTotalHeaderNameRow = 6;
            mDetailHeaderDataRow = 7;

            mColInc = 2;
            // mDetailNameCol holds the group id of the worksheet row being filled. -2 means no row
            // has been started, so the first group does not write totals for a previous row.
            mDetailNameCol = -2;

            // These expressions take the year and month of the current CTE row and are reused in
            // every per-month subquery.
            const string cInsideCTESql = "(YEAR(mycte.DateValue))";
            const string cInsideCTESql2 = "(MONTH(mycte.DateValue))";

            // The recursive CTE yields twelve month starts from @Date. It adds a month while the
            // next one is earlier than @Date plus twelve months, so month 0 through month 11.
            // Field 0 is the total for that CTE month and field 1 the twelve-month total. Both
            // cover service transactions that were transferred from an active, non-no-show,
            // non-cancelled, non-conference reservation matching the product filter, that are not
            // cancelled and not themselves transferred, and whose ProductID is above 1. Fields 2,
            // 3 and 4 are the group id, the month and the year.
            string mSQL2 = "WITH mycte AS (\t" +
                                "SELECT CAST(@Date AS DATETIME) DateValue " +
                                "UNION ALL " +
                                "SELECT DATEADD(MONTH,1,DateValue) " +
                                "FROM mycte WHERE DATEADD(MONTH,1,DateValue) < DATEADD(MONTH,12,@Date)) " +
                                "select " +
                                "(SELECT SUM(Amount) FROM SdTransactions WITH (NOLOCK)  INNER JOIN SdlProducts WITH (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID " +
                                           "INNER JOIN SdlProductTypes WITH (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID " +
                                           "WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdlProductTypes.ProductTypeType = " + ((int)ProductTypeTypes.Service).ToString() + " " +
                                           "AND SdTransactions.TransferedFrom_ReservationID IS NOT NULL " +
                                           "AND SdTransactions.ProductID IS NOT NULL " +
                                           "AND SdTransactions.ProductID>1 " +
                                           "AND SdTransactions.IsTransferred=" + SdlDB.SQLBoolean(false) + " " +
                                           "AND SdTransactions.TransferedFrom_ReservationID " +
                                               "in (select Z.reservationid from sdreservations Z WITH (NOLOCK) " +
                                               "INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " C WITH (NOLOCK) ON C.ContactID = Z.ContactID " +
                                               "where Z.IsActive=" + SdlDB.SQLBoolean(true) + " AND Z.NoShow=" + LANREVO.SdlDB.SQLBoolean(false) + " " +
                                               "and Z.ReservationStatusID<>" + ((int)ReservationStatus.Cancelled).ToString() + " and Z.IsConference=" + SdlDB.SQLBoolean(false) + getSelectedParametersString("Z") +
                                               " AND SdTransactions.DateEffective >= CONVERT(DATETIME, CONVERT(VARCHAR, " + cInsideCTESql + ") + '-' +" +
                                               " CONVERT(VARCHAR, " + cInsideCTESql2 + ") + '-1') " +
                                               "AND SdTransactions.DateEffective <= DATEADD(DAY, -1, DATEADD(MONTH, 1, (CONVERT(DATETIME, CONVERT(VARCHAR, " + cInsideCTESql + ") + '-' +" +
                                               " CONVERT(VARCHAR, " + cInsideCTESql2 + ") + '-1')))))" +
                                           "),(SELECT SUM(Amount) FROM SdTransactions WITH (NOLOCK)  INNER JOIN SdlProducts WITH (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID " +
                                           "INNER JOIN SdlProductTypes WITH (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID " +
                                           "WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdlProductTypes.ProductTypeType = " + ((int)
                                                ProductTypeTypes.Service).ToString() + " " +
                                           "AND SdTransactions.TransferedFrom_ReservationID IS NOT NULL " +
                                           "AND SdTransactions.ProductID IS NOT NULL " +
                                           "AND SdTransactions.ProductID>1 " +
                                           "AND SdTransactions.IsTransferred=" + SdlDB.SQLBoolean(false) + " " +
                                           "AND SdTransactions.TransferedFrom_ReservationID " +
                                               "in (select Z.reservationid from sdreservations Z WITH (NOLOCK) " +
                                               "INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " C WITH (NOLOCK) ON C.ContactID = Z.ContactID " +
                                               "where Z.IsActive=" + SdlDB.SQLBoolean(true) + " AND Z.NoShow=" + LANREVO.SdlDB.SQLBoolean(false) + " " +
                                               "and Z.ReservationStatusID<>" + ((int)ReservationStatus.Cancelled).ToString() + " and Z.IsConference=" + SdlDB.SQLBoolean(false) + getSelectedParametersString("Z") +
                                               ") AND SdTransactions.DateEffective >= @Date" +
                                               " AND SdTransactions.DateEffective < DATEADD(MONTH,12,@Date))," +
                                mSQlSelectId + "," + cInsideCTESql2 + " as MonthVal," + cInsideCTESql + " as YearVal";

            // Field 5 is the group's amount for the CTE month. It ties the source reservation Z
            // (or its contact C) back to the outer row X by the grouping column, and it treats
            // null on both sides as a match so the 'Unspecified' or 'Guest' group still gets its
            // amount. Each month window runs from day 1 to the day before the next month's first,
            // so for a 30-day month that is day 1 to day 30.
            mSQL2 = mSQL2 + ",(SELECT SUM(Amount) FROM SdTransactions WITH (NOLOCK)  INNER JOIN SdlProducts WITH (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID " +
                    "INNER JOIN SdlProductTypes WITH (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID " +
                    "WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdlProductTypes.ProductTypeType = " + ((int)ProductTypeTypes.Service).ToString() + " " +
                    "AND SdTransactions.TransferedFrom_ReservationID IS NOT NULL " +
                    "AND SdTransactions.ProductID IS NOT NULL " +
                    "AND SdTransactions.ProductID>1 " +
                    "AND SdTransactions.IsTransferred=" + SdlDB.SQLBoolean(false) + " " +
                    "AND SdTransactions.TransferedFrom_ReservationID " +
                        "in (select Z.reservationid from sdreservations Z WITH (NOLOCK) " +
                        "INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " C WITH (NOLOCK) ON C.ContactID = Z.ContactID " +
                        "where Z.IsActive=" + SdlDB.SQLBoolean(true) + " AND Z.NoShow=" + LANREVO.SdlDB.SQLBoolean(false) + " " +
                        "and Z.ReservationStatusID<>" + ((int)ReservationStatus.Cancelled).ToString() + " and Z.IsConference=" + SdlDB.SQLBoolean(false) + getSelectedParametersString("Z") +
                            " AND SdTransactions.DateEffective >= CONVERT(DATETIME, CONVERT(VARCHAR, " + cInsideCTESql + ") + '-' +" +
                                           " CONVERT(VARCHAR, " + cInsideCTESql2 + ") + '-1') " +
                                           "AND SdTransactions.DateEffective <= DATEADD(DAY, -1, DATEADD(MONTH, 1, (CONVERT(DATETIME, CONVERT(VARCHAR, " + cInsideCTESql + ") + '-' +" +
                                           " CONVERT(VARCHAR, " + cInsideCTESql2 + ") + '-1')))) and ((" + mSQlSelectId.Replace(SdlCache.GetSharedTableName("SdContacts") + ".", "C.").Replace("X.", "Z.") + " is null and " +
                                         mSQlSelectId + " is null)" + " or (" + mSQlSelectId.Replace(SdlCache.GetSharedTableName("SdContacts") + ".", "C.").Replace("X.", "Z.") + " is not null and " +
                                         mSQlSelectId + " is not null and " + mSQlSelectId.Replace(SdlCache.GetSharedTableName("SdContacts") + ".", "C.").Replace("X.", "Z.") + "=" + mSQlSelectId + ")))";

            mSQL2 = mSQL2 + "),";
            // Rows of T are used only to list which group, year and month combinations exist; the
            // amounts come from the subqueries. The CASE expressions map an earlier transaction
            // month or year onto @Date's month or year. Because T.DateEffective is in the GROUP
            // BY, one combination can return several identical rows. Ordering by group, then year
            // and month, keeps each group's rows together, which the loop needs in order to fill
            // one worksheet row per group.
            mSQL2 = mSQL2 + mSQlSelectDisplayName + " FROM mycte INNER JOIN SdTransactions T WITH (NOLOCK) ON ((MONTH(mycte.DateValue)=" +
                    "(CASE WHEN ((MONTH(T.DateEffective) < MONTH(@Date)) AND (YEAR(T.DateEffective) = YEAR(@Date))) THEN MONTH(@Date) ELSE MONTH(T.DateEffective) END)) AND " +
                    "(YEAR(mycte.DateValue)=(CASE WHEN YEAR(T.DateEffective) < YEAR(@Date) THEN YEAR(@Date) ELSE YEAR(T.DateEffective) END))" +
                    ") INNER JOIN SdReservations X WITH (NOLOCK) ON X.ReservationID=T.ReservationID " +
                    "INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " WITH (NOLOCK) ON " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = X.ContactID " +
                    "where X.IsActive=" + SdlDB.SQLBoolean(true) + " AND X.NoShow=" + LANREVO.SdlDB.SQLBoolean(false) + " " +
                    "and X.ReservationStatusID<>" + ((int)ReservationStatus.Cancelled).ToString() + " and X.IsConference=" + SdlDB.SQLBoolean(false) + " " +
                    "and T.DateEffective <= DATEADD(YEAR, 1, @Date) " +
                    "and T.DateEffective >= @Date " + getSelectedParametersString("X") + " " +
                    "group by " + mSQlSelectId + ", YEAR(T.DateEffective), MONTH(T.DateEffective), YEAR(mycte.DateValue), MONTH(mycte.DateValue), T.DateEffective " +
                    "order by " + mSQlSelectId + ", YearVal, MonthVal";

            try
            {
                List<BelraBex.Structs.DBParam> mParamList = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam mParam = new BelraBex.Structs.DBParam();

                mParam = new BelraBex.Structs.DBParam();
                mParam.Name = "@Date";
                mParam.DBType = System.Data.DbType.DateTime;
                mParam.Value = mStartDate.Date;
                mParamList.Add(mParam);

                DataSet mDS = SdlDB.DBServer.GetDataSet2(mSQL2, mParamList);
                DataTable mDT = SdlDB.GetDataSetTable(mDS);
                foreach (DataRow mDataRow in mDT.Rows)
                {
                    mCol = 1;
                    // A row is handled only when its month, year or group differs from the
                    // previous one. This skips the repeated rows that grouping by T.DateEffective
                    // produces.
                    if (mCurrentMonth == 0 || mCurrentMonth != Convert.ToInt32(mDataRow[3]) || mCurrentYear == 0 || mCurrentYear != Convert.ToInt32(mDataRow[4]) || mDetailNameCol != SdlDB.SQLGetId(mDataRow[2]))
                    {
                        // Field 1 does not depend on the group or the month, so it holds the same
                        // twelve-month total on every row.
                        mTotalTotalAmount = SdlDB.SQLGetDecimal(mDataRow[1]);
                        mMonthTotalAmount = SdlDB.SQLGetDecimal(mDataRow[0]);
                        mCurrAccountId = SdlDB.SQLGetId(mDataRow[2]);
                        mCurrentMonth = Convert.ToInt32(mDataRow[3]);
                        mCurrentYear = Convert.ToInt32(mDataRow[4]);
                        mTempAmount = SdlDB.SQLGetDecimal(mDataRow[5]);


                        // When a new group starts, the previous row is finished with its total and
                        // share, the sums are reset, the cursor moves down one row and the new
                        // group's name is written.
                        if (mDetailNameCol != mCurrAccountId)
                        {
                            if (mDetailNameCol != -2)
                            {
                                mExcelView.setCellValue(mRow, mTotalTotalPCCol, mCurrentTotal);
                                // A total of zero or less divides by 1 instead. Otherwise, 500 out
                                // of 2000 gives 25.
                                mExcelView.setCellValue(mRow, mTotalTotalPCCol + 1, mCurrentTotal / (mTotalTotalAmount <= 0 ? 1 : mTotalTotalAmount) * 100);
                            }
                            mCurrentTotal = 0;
                            mTotalPC = 0;
                            mRow++;

                            mDetailNameCol = mCurrAccountId;
                            mExcelView.setCellValue(mRow, 1, SdlDB.SQLGetString(mDataRow[6]));
                        }
                        mTempDate = new DateTime(mCurrentYear, mCurrentMonth, 1);

                        if (mStartDate.Year == mTempDate.Year)
                        {
                            // With a March start, May of the same year maps to 2 + (5-3)*2 = 6.
                            // That puts the amount in column 6 and the share in column 7, under
                            // the May header.
                            mDetailDataCol = mColInc + (mTempDate.Month - mStartDate.Month) * 2;
                        }
                        else
                        {
                            // A month in the following year continues on from December. With a
                            // March start, January maps to 2 + (12-3+1)*2 = 22, the eleventh month
                            // block.
                            mDetailDataCol = mColInc + (12 - mStartDate.Month + mTempDate.Month) * 2;
                        }

                        mCurrentTotal += mTempAmount;

                        mExcelView.setCellValue(mRow, mDetailDataCol++, mTempAmount);
                        // The share of the month's total: 300 out of 1200 gives 25. A month total
                        // of zero or less uses 1 as the divisor.
                        mTempAmount = mTempAmount / (mMonthTotalAmount <= 0 ? 1 : mMonthTotalAmount) * 100;
                        mTotalPC += mTempAmount;

                        mExcelView.setCellValue(mRow, mDetailDataCol, mTempAmount);
                    }
                }

                // The last group's totals are written here, because the loop only writes totals
                // when the next group starts.
                mExcelView.setCellValue(mRow, mTotalTotalPCCol, mCurrentTotal);
                mExcelView.setCellValue(mRow, mTotalTotalPCCol + 1, mCurrentTotal / (mTotalTotalAmount <= 0 ? 1 : mTotalTotalAmount) * 100);

                mRow++;

                mExcelView.setCellValue(mRow, 1, "Total");

                mExcelView.setColWidth(mTotalTotalPCCol, 11);
                mExcelView.setColWidth(mTotalTotalPCCol + 1, 7);

                mExcelView.setCellValue(mTotalHeaderNameRow, mTotalTotalPCCol, "Total Amount");
                mExcelView.setCellValue(mTotalHeaderNameRow, mTotalTotalPCCol + 1, "Total % C");
                mExcelView.setColAlignment(mTotalTotalPCCol, HorizontalAlignment.Right);
                mExcelView.setColAlignment(mTotalTotalPCCol + 1, HorizontalAlignment.Right);
                mExcelView.setColFormat(mTotalTotalPCCol, mExcelView.getCurrencyFormat());
                mExcelView.setColFormat(mTotalTotalPCCol + 1, "0");

                // Thirteen passes, two columns each, cover columns 2 to 27. That is every month
                // pair plus the total pair, each summed from row 7 to the last data row, so the
                // share columns are summed too.
                mCol = 2;
                for (int j = 0; j < 13; j++)
                {
                    mExcelView.setCellFormula1(mRow, mCol, "=Sum(" + mExcelView.getCellName(mDetailHeaderDataRow, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol++) + ")");
                    mExcelView.setCellFormula1(mRow, mCol, "=Sum(" + mExcelView.getCellName(mDetailHeaderDataRow, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol++) + ")");
                }
                mExcelView.setPageOrientation(true);
                mExcelView.setActiveSheetName(mSQlSelect);
                // The sort range stops at mRow - 1, so the Total row stays at the bottom and its
                // formulas keep their ranges.
                mExcelView.Sort(mDetailHeaderDataRow, 1, mRow - 1, mTotalTotalPCCol + 1, mTotalTotalPCCol, false);
                mExcelView.setBordersThin(mDetailHeaderDataRow, 1, mRow, mTotalTotalPCCol + 1, Color.Black, ClosedXML.BorderSide.All);
                mExcelView.FitToPage();
            }
            catch (Exception oErr)
            {
                throw new Exception(oErr.Message, oErr);
            }
        }

        /// <summary>
        /// Stores the period and counts its days inclusively as end minus (start minus one day):
        /// the 1st to the 3rd gives 3. For a positive count, mDateArray holds each day and
        /// mDateArrayString lists them quoted in the current culture's short date format. A count
        /// of 0 (end is the day before start) stores the start date alone. A negative count leaves
        /// mDateArray as it was and the string empty.
        /// </summary>
        private void getDates(DateTime pStartDate, DateTime pEndDate)
        {
            mDateArrayString = "";
            mStartDate = pStartDate;
            mEndDate = pEndDate;
            mPeriod = (mEndDate.Date - mStartDate.AddDays(-1.0).Date).Days;
            if (mPeriod >= 0)
            {
                if (mPeriod == 0)                   
                {
                    mDateArray = new DateTime[1];
                    mDateArray[0] = mStartDate.Date;
                    mDateArrayString = mStartDate.ToString("dd/MM/yyyy");
                }
                else
                {
                    mDateArray = new DateTime[mPeriod];
                    for (int i = 0; i < mPeriod; i++)
                    {
                        mDateArray[i] = mStartDate.AddDays(i).Date;
                        mDateArrayString = mDateArrayString + "'" + mDateArray[i].ToShortDateString() + "',";
                    }
                }
            }
            if (mDateArrayString.Length > 1)
            {
                mDateArrayString = mDateArrayString.Remove(mDateArrayString.Length - 1, 1);
            }
        }
        #endregion
        #region Keystat Methods
        /// <summary>
        /// Writes the eight running totals in bold across columns 3 to 10 of the current row: room
        /// nights, bed nights, adults, the three child counts, returning-guest bed nights and
        /// amount. It then zeroes them so the next section starts from nothing, and moves two rows
        /// down to column 1.
        /// </summary>
        private void printKeyStatTotals()
        {
            mCol = 3;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, mTotalRoomNights);
            mCol++;
            mExcelView.setCellValue(mRow, mCol, mTotalBedNights);
            mCol++;
            mExcelView.setCellValue(mRow, mCol, mTotalAdults);
            mCol++;
            mExcelView.setCellValue(mRow, mCol, mTotalChild1);
            mCol++;
            mExcelView.setCellValue(mRow, mCol, mTotalChild2);
            mCol++;
            mExcelView.setCellValue(mRow, mCol, mTotalChild3);
            mCol++;
            mExcelView.setCellValue(mRow, mCol, mTotalReturnBN);
            mCol++;
            mExcelView.setCellValue(mRow, mCol, mTotalStatsAmount);
            mCol++;
            mTotalBedNights = 0; mTotalRoomNights = 0; mTotalAdults = 0; mTotalChild1 = 0; mTotalChild2 = 0; mTotalChild3 = 0; mTotalReturnBN = 0; mTotalStatsAmount = 0;
            mRow++; mRow++;
            mCol = 1;
        }

        /// <summary>
        /// One printSource row per cached referral, filtering on its ReferalID.
        /// </summary>
        private void printReferal(string pSelectedParametersString)
        {
            foreach (BelraBex.SdlReferal mRef in SdlCache.Referals)
            {
                printSource(false, mRef.ReferalID.ToString(), "ReferalID", mRef.Name, "", "", pSelectedParametersString);
            }
        }

        /// <summary>
        /// One printSource row per cached reservation type, labelled with its Code.
        /// </summary>
        private void printReservationType(string pSelectedParametersString)
        {
            foreach (BelraBex.SdlReservationType mRT in SdlCache.ResTypes)
            {
                printSource(false, mRT.ReservationTypeID.ToString(), "ReservationTypeID", mRT.Code, "", "", pSelectedParametersString);
            }
        }

        /// <summary>
        /// Seven rows: total occupants (adults plus the three child counts) equal to 0 through 5,
        /// then 6 or more. After the loop i is 6, which gives the final "&gt;= 6" row. The same
        /// fragment is passed in both of printSource's extra-filter positions.
        /// </summary>
        private void printReservationPax(string pSelectedParametersString)
        {
            int i;
            const string cPart = " AND (SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3)";
            for (i = 0; i < 6; i++)
            {
                printSource(false, "", "", "Pax per Room = " + i.ToString(), cPart + " = " + i.ToString(), cPart + " = " + i.ToString(), pSelectedParametersString);
            }
            printSource(false, "", "", "Pax per Room >= " + i.ToString(), cPart + " >= " + i.ToString(), cPart + " >= " + i.ToString(), pSelectedParametersString);
        }

        private void printPayResponsibility(string pSelectedParametersString)
        {
            // The first row, labelled Guest, covers reservations with no agent account. It passes
            // " IS NULL " as the value and an empty string where the other rows pass
            // pSelectedParametersString. Only accounts with an id above zero get their own row.
            printSource(false, " IS NULL ", "Agent_AccountID", "Guest", "AND SdReservations.Agent_AccountID IS NULL", "AND SdReservations.Agent_AccountID IS NULL", "");
            for (int i = 0; i < SdlCache.Accounts.Count; i++)
            {
                if (SdlCache.Accounts[i].mAccountID > 0)
                {
                    printSource(false, SdlCache.Accounts[i].mAccountID.ToString(), "Agent_AccountID", SdlCache.Accounts[i].mName, "", "", pSelectedParametersString);
                }
            }
        }

        private void printBookedBy(string pSelectedParametersString)
        {
            // Same pattern as printPayResponsibility, keyed on Other_AccountID instead of
            // Agent_AccountID.
            printSource(false, " IS NULL ", "Other_AccountID", "Guest", "AND SdReservations.Other_AccountID IS NULL", "AND SdReservations.Other_AccountID IS NULL", "");
            for (int i = 0; i < SdlCache.Accounts.Count; i++)
            {
                if (SdlCache.Accounts[i].mAccountID > 0)
                {
                    printSource(false, SdlCache.Accounts[i].mAccountID.ToString(), "Other_AccountID", SdlCache.Accounts[i].mName, "", "", pSelectedParametersString);
                }
            }
        }

        /// <summary>
        /// For each distinct country in the period, builds a filter on the contact's CountryID plus
        /// the selected parameters, which are rebuilt if the caller passed none. It then collects
        /// the matching reservation ids through getFoliosFromRes and prints one row filtered by
        /// ReservationID IN (...). Countries with no matching reservations get no row. The argument
        /// order differs from the other printers: pSelectedParametersString goes in the sixth
        /// position and the last argument is empty.
        /// </summary>
        private void printNationality(string pSelectedParametersString)
        {
            string mWhere = "";
            List<int> mFolios = null;
            string mFoliosIdStr = "";
            CountryStruct[] mCountriesAverageAmount = selectDistinctCountries(mStartDate, mEndDate);
            for (int i = 0; i < mCountriesAverageAmount.Length; i++)
            {
                mFolios = null;
                mFoliosIdStr = "";
                mWhere = " AND " + SdlCache.GetSharedTableName("SdContacts") + ".CountryID = " + mCountriesAverageAmount[i].CountryID.ToString() + 
                         (string.IsNullOrEmpty(pSelectedParametersString) ? getSelectedParametersString("SdReservations") : pSelectedParametersString);
                mFolios = getFoliosFromRes(mStartDate, mEndDate, true, mWhere, false);
                if (mFolios != null)
                {
                    foreach (int mFolioId in mFolios)
                    {
                        mFoliosIdStr = mFoliosIdStr + mFolioId.ToString() + ",";
                    }
                }
                if (!string.IsNullOrEmpty(mFoliosIdStr.Trim()))
                {
                    // Drops the trailing comma, so "12,15," becomes "12,15".
                    mFoliosIdStr = mFoliosIdStr.Remove(mFoliosIdStr.Length - 1, 1);
                    printSource(false, "", "", 
                                mCountriesAverageAmount[i].CountryName, " AND SdReservations.ReservationID in ( " + mFoliosIdStr + " )", pSelectedParametersString, "");
                }
            }
        }

        /// <summary>
        /// One row per market category. If the cached list is null, the section has no rows, but
        /// its header and totals are still written by the caller.
        /// </summary>
        private void printUserCats(string pSelectedParametersString)
        {
            if (SdlCache.MarketCategories != null)
            {
                foreach (BelraBex.SdlMarketCategory mRef in SdlCache.MarketCategories)
                {
                    printSource(false, mRef.MarketCategoryID.ToString(), "MarketCategoryID", mRef.Name, "", "", pSelectedParametersString);
                }
            }
        }
        #endregion
    }
}
