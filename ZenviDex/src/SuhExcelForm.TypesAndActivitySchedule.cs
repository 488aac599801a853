/*
 * Declares the report-name enum and the small record structs used by the form's reports, and
 * writes two kinds of spreadsheet output through the shared mExcelView. ActivitySchedule sends one
 * SQL query that expands the chosen date range into one row per day and joins each day to the
 * reservations in house on it. It then walks the sorted result, starting a new worksheet named
 * after the day whenever the day changes and a bold heading whenever the product type changes.
 * packManagementStatsData writes one section of management statistics rows. Both methods read and
 * move the shared cursor fields mRow and mCol, so the caller's cursor position decides where their
 * output lands.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VerticalAlignment = System.Windows.Forms.VisualStyles.VerticalAlignment;

using JalvaVel;
using BelraBex;
using static BelraBex.Structs;

using DorraVan;
using SharedUtils;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhExcelForm : FormTemplate
    {
        #region Properties

        /// <summary>
        /// Report identifiers. Members without an explicit value count up from the one before them.
        /// </summary>
        public enum ReportName
        {
            DepartmentalSumByProd,
            DepartmentalSumByProdType,
            DepartmentalPerDayByProduct,
            DepartmentalPerDayByProductType,
            DepartmentalPerYearByProduct,
            DepartmentalPerYearByProductType,
            KeyStatisticsCheckBox,
            KeyStatisticsYearly,
            DayEnd,
            DepositsAppliedReceived,
            Transactions,
            CasualSales,
            /// <summary>
            /// Covers is fixed at 216, and the count does not continue from it, because the next
            /// member sets its own value.
            /// </summary>
            Covers = 216,
            /// <summary>
            /// Numbering resumes at 12 right after CasualSales (11). TurnOver is therefore 13 and
            /// the last member, ProductPaymentExpenseTypeIncomeReport, is 53, so none of them
            /// reaches Covers' 216.
            /// </summary>
            ReversedTransactions = 12,
            TurnOver,
            DepositsOutstanding,
            AccomIncomePerProduct,
            AccomIncomePerProductSum,
            MonthlyDeposits,
            AccountsPaymentsReceived,
            CompaniesPaymentsReceived,
            AccountDepositReceived,
            CompanyDepositReceived,
            AccountDepositApplied,
            CompanyDepositApplied,
            UninvoicedTransAll,
            UninvoicedTransGuest,
            UninvoicedTransAccount,
            UninvoicedTransCompany,
            TransByGLCode,
            DepositsHeld,
            KeyStatisticsOption,
            ActiveOutUninvoicedTransactions,
            RevenueByProd,
            RevenueByProdType,
            ResersTrial,
            ResersTrailDept,
            InhouseDebDetailed,
            IncomeComparisonByProd,
            IncomeComparisonByProdType,
            MonthlyDepositsNoRefunds,
            IncomeComparisonByProdTypeYearly,
            KeyStatisticsYearlyPerMonth,
            PostedToReservations,
            PostedToAccounts,
            PayPercentage,
            ManagementStatistics,
            IncomeComparisonByProdMonthly,
            IncomeComparisonByProdTypeMonthly,
            TopTourOperators,
            ActivitySchedule,
            ReservationsRevenue,
            CRM,
            RetainedCredits,
            ProductPaymentExpenseTypeIncomeReport
        }

        /// <summary>
        /// Pairs a type id with an amount. The two structs below use the same shape for product ids
        /// and product-type ids.
        /// </summary>
        public struct HasTypeAmounts
        {
            public int TypesID;
            public decimal Amount;
        }

        public struct HasProductAmounts
        {
            public int ProdID;
            public decimal Amount;
        }

        public struct HasProductTypeAmounts
        {
            public int ProdTypeID;
            public decimal Amount;
        }

        struct CountryStruct
        {
            public int CountryID;
            public string CountryName;
        }

        /// <summary>
        /// One reservation's figures on a report row. Because it is a struct, assigning it copies
        /// the fields, but the copy still points at the same Payments and Expenses lists as the
        /// original.
        /// </summary>
        [Serializable]
        struct ReportRowStruct
        {
            public int ResID;
            public string BookedBy;
            public string Guest;
            public string BookedByAgent;
            public DateTime DateArrival;
            public DateTime DateDepart;
            public int Pax;
            public int BedsSold;
            public int RoomsSold;
            public decimal AccomTotal;
            public decimal Rate;
            public string RateName;
            public string Invoice;
            public decimal Levies;
            public decimal VAT;
            public decimal Comms;
            public decimal SubStantialLevies;
            public decimal ExternalTransfers;
            public decimal Extras;
            public decimal Total;
            public string PaymentDate;
            public List<Payment> Payments;
            public List<Expense> Expenses;
            public decimal TotalOutstanding;
            public int ResponsibleEmployee;
        }

        [Serializable]
        struct Payment
        {
            public int PaymentTypeID;
            public decimal Amount;
        }

        [Serializable]
        struct Expense
        {
            public int ExpenseTypeID;
            public decimal Amount;
        }

        public struct TaxAmountStruct
        {
            public int Quantity;
            public decimal ExclTax;
            public decimal InclTax;
            public decimal Tax;
        }

        /// <summary>
        /// Selects how packManagementStatsData lays out and filters the rows it is given.
        /// </summary>
        enum ManagementStatsReportSections
        {
            Invoices,
            CashPayments,
            CreditCardPayments,
            Stats
        }

        /// <summary>
        /// CRM report row. It uses auto-properties rather than fields, and NoOfRes is held as a
        /// string while RoomNights is an int.
        /// </summary>
        public struct CRMReportData
        {
            public string Firstname { get; set; }
            public string Lastname { get; set; }
            public string Email { get; set; }
            public string Bookedby { get; set; }
            public int RoomNights { get; set; }
            public string NoOfRes { get; set; }
            public decimal TotalSpent { get; set; }
            public DateTime DateArrival { get; set; }
            public DateTime DateDepart { get; set; }
            public int ContactID { get; set; }
        }

        struct TopTourOperatorStruct
        {
            public string CompanyName;
            public string AgentName;
            public int Pax;
            public int Beds;
            public int Rooms;
            public decimal Revenue;
            public decimal Yield;
        }

        /// <summary>
        /// A retained-credit transaction together with the id of the transaction it came from.
        /// IsGuest marks whether it belongs to a guest.
        /// </summary>
        struct UnprocessedRetainedCredits
        {
            public int TransactionID;
            public int RetainedCreditSrcTransID;
            public DateTime Date;
            public string Description;
            public string Guest;
            public decimal Amount;
            public bool IsGuest;
        }

        #endregion

        #region Activity Schedule Report

        /// <summary>
        /// Builds the Activity Schedule workbook, with one worksheet per day of the period and one
        /// row per in-house reservation, grouped under product-type headings. It reads mStartDate
        /// and mEndDate, may shorten mEndDate, and writes from the current mExcelView onward. Any
        /// exception is logged and swallowed, so whatever sheets were written before the failure
        /// stay in the workbook.
        /// </summary>
        private void ActivitySchedule()
        {
            try
            {
                List<DBParam> lParam = new List<DBParam>();

                var lStartDate = new DBParam
                {
                    Name = "@StartDate",
                    DBType = DbType.DateTime,
                    Value = mStartDate.Date
                };
                lParam.Add(lStartDate);

                // Caps the range at start plus 255 days, so at most 256 day sheets are produced.
                // For example, an end 300 days after the start is cut back to start plus 255.
                // mEndDate itself is overwritten, so the report title on each sheet shows the
                // capped date.
                if (mEndDate.Date > mStartDate.AddDays(255).Date)
                {
                    mEndDate = mStartDate.AddDays(255);
                }

                var lEndDate = new DBParam
                {
                    Name = "@EndDate",
                    DBType = DbType.DateTime,
                    Value = mEndDate.Date
                };
                lParam.Add(lEndDate);

                string lContactName = SdlCache.GetSharedTableName("SdContacts");
                string lAccountName = SdlCache.GetSharedTableName("SdAccounts");
                // Shared FROM/WHERE tail for the two guest sub-queries below. It is correlated to
                // R, so it picks only the contacts linked to the current reservation, and ordering
                // by ContactID keeps the guest names and nationalities in the same order.
                string lCompName = " INNER JOIN SxReservationContacts X ON " + lContactName + ".ContactID=X.ContactID WHERE X.ReservationID=R.ReservationID ORDER BY X.ContactID";

                // The recursive CTE yields every day from @StartDate to @EndDate inclusive. Each
                // day is joined to the reservations where DateArrival <= day < DateDepart, so the
                // departure day is excluded. The WHERE tests on R columns discard the day rows
                // that found no reservation, so such a day produces no rows and gets no sheet.
                // Guest names and nationalities are each joined into one string as a
                // newline-prefixed item per contact using FOR XML PATH('').
                string lQuery = " WITH mycte AS (" +
                "\tSELECT CAST(@StartDate AS DATETIME) DateValue " +
                "UNION ALL " +
                "SELECT DATEADD(DAY,1,DateValue) " +
                "FROM mycte " +
                "WHERE DATEADD(DAY,1,DateValue) <= @EndDate" +
                ") " +
                "SELECT " +
                //1 Type
                "(SELECT P.Name FROM SdlProductTypes P WITH (NOLOCK) WHERE P.ProductTypeID=(SELECT P.ProductTypeID FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductID=R.ProductID))," +
                //2 Product
                "(SELECT P.Name FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductID=R.ProductID)," +
                //3 Guest Name
                "(SELECT '\n' + ISNULL(FirstName,'') + ' ' + ISNULL(LastName,'') FROM " + lContactName + " WITH (NOLOCK) " + lCompName + " FOR XML PATH (''))," +
                //4 Agent
                "(SELECT " + lAccountName + ".Name FROM " + lAccountName + " WITH (NOLOCK) WHERE " + lAccountName + ".AccountID=R.Other_AccountID)," +
                //5 Guest IN
                "R.DateArrival," +
                //6 Guest OUT
                "R.DateDepart," +
                "R.UserField1," +
                //8 Notes 
                "R.Remarks," +
                "(SELECT SdlReservationText3s.Name FROM SdlReservationText3s WITH (NOLOCK) WHERE SdlReservationText3s.ReservationText3ID=R.ReservationText3ID),"+
                //10 Nationality 
                "(SELECT '\n' + SlCountries.Name FROM SlCountries WITH (NOLOCK) INNER JOIN " + lContactName + " ON SlCountries.CountryID = "+ lContactName +".CountryID " + lCompName + " FOR XML PATH ('')),"+
                //11 Date Value
                "DateValue," +
                //12 Pax Total
                "(CASE WHEN ((R.DateArrival <= DateValue) AND (R.DateDepart > DateValue)) THEN (SELECT (R.Adults + R.Child1 + R.Child2 + R.Child3)) ELSE (SELECT 0) END)," +
                "R.UserField3 " +
                //Values and Filters
                "FROM mycte " +
                "LEFT OUTER JOIN SdReservations R ON R.DateArrival <= DateValue AND R.DateDepart > DateValue " +
                "WHERE R.IsActive=" + SdlDB.SQLBoolean(true) + " " +
                "AND R.NoShow=" + SdlDB.SQLBoolean(false) + " " +
                "AND " +
                "(SELECT P.ProductTypeID FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductID=R.ProductID) IN (";

                // Appends the accepted product-type ids as the IN list, separated by " , ". For
                // example, ids 3 and 7 give "IN (3 , 7)".
                if (!SdlCache.ListIsNullOrEmpty(AccProductTypes.AccProductTypes))
                {
                    for (int i = 0; i < AccProductTypes.AccProductTypes.Count; i++)
                    {
                        if (i > 0)
                            lQuery = lQuery + " , ";
                        lQuery = lQuery + AccProductTypes.AccProductTypes[i];
                    }
                }

                // The sort by day, then product type, is what the loop below relies on. Each day's
                // rows must be contiguous to share one sheet, and each type's rows must be
                // contiguous to share one heading. MAXRECURSION 0 lifts SQL Server's default limit
                // of 100 recursions, which a range of up to 256 days would exceed.
                lQuery = lQuery + ") ORDER BY DateValue,(SELECT P.ProductTypeID FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductID=R.ProductID) OPTION (MAXRECURSION 0)";

                DataTable lDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lQuery, lParam));

                // Loop state: the current product type, the day of the current sheet, the sheet
                // count, the running pax sum for the sheet, and the row where that sum is shown.
                String lProdType = "";
                DateTime lDateTime = DateTime.MinValue;
                int lSheetNr = 0;
                int lPaxinSheet = 0;
                int lPaxtotinSheet = 0;
                foreach (DataRow lRow1 in lDataTable.Rows)
                {
                    // A change in column 10 (DateValue) from lDateTime starts a new sheet.
                    // lDateTime is only advanced inside the row-writing branch further down.
                    mCol = 1;
                    //new sheetname
                    if (lDateTime != SdlDB.SQLGetDateTime(lRow1[10]))
                    { 
                        lSheetNr++;
                        // The first day renames the workbook's existing active sheet instead of
                        // adding one.
                        if (lSheetNr == 1)
                        {
                            mExcelView.setActiveSheetName(SdlDB.SQLGetDateTime(lRow1[10]).ToString("dd/MM/yyyy"));
                        }
                        else
                        {
                            // Before leaving a sheet, writes its final pax sum into column 2 of
                            // its TOTAL PAX row, then resets the sum for the new sheet.
                            mExcelView.setCellValue(lPaxtotinSheet, 2, lPaxinSheet);
                            lPaxinSheet = 0;
                            mExcelView.setCellAlignment(lPaxtotinSheet, 2, HorizontalAlignment.Center);                            
                            mExcelView.addSheet(SdlDB.SQLGetDateTime(lRow1[10]).ToString("dd/MM/yyyy"));
                            mExcelView.setActiveSheet(lSheetNr);
                        }
                        
                        lProdType = SdlDB.SQLGetString(lRow1[0]);
                        mRow = 1;
                        mCol = 1;

                        printEstHeaderInfo();

                        printReportName("Activity Schedule for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));

                        mExcelView.setCellValue(mRow, mCol, "This report selects all reservations that fall within the period selected and are related to reservations only. Both dates are inclusive."); mRow++;
                        mExcelView.setCellValue(mRow, mCol, "There will be a separate spread sheet for each day the report is generated for. Reservations will not display on their date of departure."); mRow++;
                        mExcelView.setCellValue(mRow, mCol, "Example: If a reservation arrives on 01-04-2020 and departs on the 04-06-2020, then the reservation will not show on the spreadsheet for 04-06-2020."); mRow++;

                        mRow++;
                        mCol = 1;

                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setColWidth(mCol, 19.71);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol, "TOTAL PAX IN-HOUSE");
                        // Remembers the TOTAL PAX row so its column-2 value can be rewritten after
                        // every data row.
                        lPaxtotinSheet = mRow;

                        mRow++;
                        mRow++;

                        mExcelView.setRowFontBold(mRow);

                        // From here on, mCol++ leaves mCol on the next column, so each width and
                        // alignment set after a header belongs to the header that follows it. For
                        // example, width 16 applies to column 2, "Guest Name". The nineteen
                        // headers line up one-for-one with the nineteen cells written per data
                        // row.
                        mExcelView.setCellValue(mRow, mCol++, "Tent #");
                        mExcelView.setColWidth(mCol, 16);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Guest Name");
                        mExcelView.setColWidth(mCol, 23);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Agent");
                        mExcelView.setColWidth(mCol, 9);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Date In");
                        mExcelView.setColWidth(mCol, 9);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Date Out");
                        mExcelView.setColWidth(mCol, 5);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                        mExcelView.setCellValue(mRow, mCol++, "Nights");
                        mExcelView.setColWidth(mCol, 20);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueReservationText2);
                        mExcelView.setColWidth(mCol, 25);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Notes");
                        mExcelView.setColWidth(mCol, 5);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Pickup");
                        mExcelView.setColWidth(mCol, 15);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueReservationText3);
                        mExcelView.setColWidth(mCol, 16);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);                        
                        mExcelView.setCellValue(mRow, mCol++, "Nationality");
                        mExcelView.setColWidth(mCol, 5);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);                        
                        mExcelView.setCellValue(mRow, mCol++, "Menu");
                        mExcelView.setColWidth(mCol, 5);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Waiter");
                        mExcelView.setColWidth(mCol, 5);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Lunch");
                        mExcelView.setColWidth(mCol, 8);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Game Drive");
                        mExcelView.setColWidth(mCol, 8);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Boat Cruise");
                        mExcelView.setColWidth(mCol, 8);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Game Walk");
                        mExcelView.setColWidth(mCol, 8);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                        mExcelView.setCellValue(mRow, mCol++, "PAX"); //Adult+Child
                        mExcelView.setColWidth(mCol, 8);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, mActiveVenue.ReservationText4);

                        mRow++;
                        mCol = 1;
                        mExcelView.setRowFontBold(mRow);
                        
                        // The first product-type heading of a new sheet goes straight under the
                        // column headers.
                        mExcelView.setCellValue(mRow++, mCol, SdlDB.SQLGetString(lRow1[0]));
                    }
                    else if (lProdType != SdlDB.SQLGetString(lRow1[0]))
                    {
                        // Within the same day, a new product type gets a blank row and then a bold
                        // heading.
                        mRow++;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellValue(mRow++, mCol, SdlDB.SQLGetString(lRow1[0]));
                    }
                    mCol = 1;
                    lProdType = SdlDB.SQLGetString(lRow1[0]);
                    string lProd = SdlDB.SQLGetString(lRow1[1]);
                    // Rows with no product name write no cells, add nothing to the pax sum and
                    // leave lDateTime unchanged, but they still advance mRow below.
                    if(!String.IsNullOrEmpty(lProd))
                    {
                        mExcelView.setRowAlignmentVertical(mRow, VerticalAlignment.Top);                        

                        //Product
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow1[1]));
                        // Wrap is set on the column mCol now points to, which is the next cell to
                        // be written. Here that is column 2, the multi-line guest names; the two
                        // calls further down do the same for Notes (column 8) and Nationality
                        // (column 11). TrimStart drops the separator that leads the joined guest
                        // list. For nationality, the &lt; and &gt; entities that FOR XML adds are
                        // turned back into < and >.
                        mExcelView.setCellWrapText(mRow, mCol);

                        //Guest Name
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow1[2]).TrimStart('\n'));

                        //Agent
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow1[3]));

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(lRow1[4]).ToString("dd/MM/yyyy"));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(lRow1[5]).ToString("dd/MM/yyyy"));
                        // Nights is the whole-day difference, so arriving on day 1 and departing
                        // on day 4 gives 3.
                        mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetDateTime(lRow1[5]) - SdlDB.SQLGetDateTime(lRow1[4])).Days);

                        // Column 7 holds R.UserField1 under the header taken from
                        // ActiveVenueReservationText2. Column 10 below holds the ReservationText3
                        // name.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow1[6]));
                        mExcelView.setCellWrapText(mRow, mCol);

                        //Notes
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow1[7]));

                        //Pickup
                        mExcelView.setCellValue(mRow, mCol++, "");

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow1[8]));
                        mExcelView.setCellWrapText(mRow, mCol);

                        //Nationality
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow1[9]).TrimStart('\n').Replace("&lt;", "<").Replace("&gt;", ">"));

                        lDateTime = SdlDB.SQLGetDateTime(lRow1[10]);

                        // PAX is Adults + Child1 + Child2 + Child3. The query's CASE repeats the
                        // join's date test and yields 0 when it fails.
                        int lPaxTotal = SdlDB.SQLGetZeroId(lRow1[11]);

                        // Blank cells for the Menu, Waiter, Lunch, Game Drive, Boat Cruise and
                        // Game Walk columns, to be filled in by hand. PAX follows in column 18 and
                        // UserField3 in column 19.
                        mExcelView.setCellValue(mRow, mCol++, "");
                        mExcelView.setCellValue(mRow, mCol++, "");
                        mExcelView.setCellValue(mRow, mCol++, "");
                        mExcelView.setCellValue(mRow, mCol++, "");
                        mExcelView.setCellValue(mRow, mCol++, "");
                        mExcelView.setCellValue(mRow, mCol++, "");

                        mExcelView.setCellValue(mRow, mCol++, lPaxTotal.ToString()); //PAX = Adul+Child

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow1[12]));
                        
                        lPaxinSheet = lPaxinSheet + lPaxTotal;
                    }
                    // Rewrites the sheet total after every row. This is the only place the last
                    // sheet's total is written, since no later day change triggers the write in
                    // the new-sheet branch.
                    mExcelView.setCellValue(lPaxtotinSheet, 2, lPaxinSheet);
                    mExcelView.setCellAlignment(lPaxtotinSheet, 2, HorizontalAlignment.Center);
                    mRow++;
                }

            }
            catch (Exception ex)
            {
                // Errors, including query failures, end the report at this point, and the workbook
                // keeps whatever was already written.
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
            }
        }

        #endregion


        /// <summary>
        /// Writes one management statistics section at the current mRow. A null table writes
        /// nothing. For Invoices, payment and card sections, columns 0 to 6 of each row go into
        /// sheet columns 1 to 7, one sheet row per kept data row.
        /// </summary>
        private void packManagementStatsData(DataTable pDataTable, ManagementStatsReportSections pSection)
        {
            if (pDataTable != null)
            {
                foreach (DataRow lDataRow in pDataTable.Rows)
                {
                    mCol = 1;

                    if (pSection == ManagementStatsReportSections.Stats)
                    {
                        mCol = 4;
                        // Stats rows go back up three rows and fill column 4 of the three rows
                        // already written, leaving mRow where it started. For example, at mRow 20
                        // the values land in rows 17, 18 and 19 and mRow ends at 20 again. A
                        // second Stats row would overwrite the same three cells.
                        mRow = mRow - 3;
                        mExcelView.setCellValue(mRow++, mCol, SdlDB.SQLGetId(lDataRow[0]).ToString());
                        mExcelView.setCellValue(mRow++, mCol, SdlDB.SQLGetString(lDataRow[1]));
                        mExcelView.setCellValue(mRow++, mCol, SdlDB.SQLGetDecimal(lDataRow[2]));
                    }
                    else
                    {
                        // Data column 7 filters the rows: CashPayments keeps only rows where it is
                        // 1 and CreditCardPayments only rows where it is 2. Invoices keeps every
                        // row.
                        if (pSection != ManagementStatsReportSections.CashPayments || SdlDB.SQLGetId(lDataRow[7]) == 1)
                        {
                            if (pSection != ManagementStatsReportSections.CreditCardPayments || SdlDB.SQLGetId(lDataRow[7]) == 2)
                            {
                                mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(lDataRow[0]));
                                mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[1]));
                                mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[2]));
                                mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lDataRow[3]));
                                mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(lDataRow[4]));
                                mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(lDataRow[5]));
                                mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(lDataRow[6]));
                                mRow++;
                            }
                        }
                    }

                }
            }
        }
    }
}
