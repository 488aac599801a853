/*
 * Builds a spreadsheet report for one day-end reconciliation or for a date range. Transaction
 * amounts are grouped into income sections (Accommodation, Conference, Other, POS), then expenses,
 * payments received and payments made. The method runs top to bottom with one row cursor and one
 * column cursor that every cell write follows, so adding or removing a step moves everything
 * written after it. For each line item it builds an SQL condition string and passes it to
 * getTaxAmount, together with the reconciliation ID, the dates and the payment-date flag. The
 * three amounts come back through one reused struct and roll into per-section sums, which are then
 * folded into report-wide totals for the Total Income, Daily Total and Grand Total rows. The
 * finished workbook goes to showExcel, and any exception is rethrown wrapped.
 */
using System;
using System.Windows.Forms;
using System.Data;
using DorraVan;
using JalvaVel;
using BelraBex;
using Newtonsoft.Json;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhDayEndAnalysis : FormTemplate
    {
      /// <summary>
      /// The method is static, so it uses no instance state; its data comes from the parameters,
      /// SdlCache and the database. pReconID selects a reconciliation when it is above zero,
      /// otherwise pStart and pEnd set the period. All four parameters go unchanged into every
      /// getTaxAmount call, so the effect of pPayByEff on the amounts is decided there.
      /// </summary>
      private static void ManageByDept(int pReconID, DateTime pStart, DateTime pEnd, bool pPayByEff)
    {
        // One struct is reused for every line item. Each getTaxAmount call overwrites all three
        // fields through its out parameters, so values read after a call belong to that call's
        // filter.
        SuhExcelForm.TaxAmountStruct taxAmount = default(SuhExcelForm.TaxAmountStruct);
        try
        {
          // When both inputs are missing, the method returns before any workbook is created. A
          // positive ID with a MinValue start still goes ahead, and so does a zero ID with a real
          // start date.
          if (pReconID <= 0 && pStart == DateTime.MinValue)
          {
            return;
          }

          // Column layout used throughout: column 1 holds section headings, column 2 holds group
          // labels or accommodation and conference type names, column 3 holds item names and
          // column 4 holds the excluding-tax amount. Columns 5 and 6 are filled only on the Total
          // Income, Daily Total and Grand Total rows.
          int row = 1;
          int col = 1;
          // The section sums are reset to zero after each section's total row. The total sums are
          // never reset, so they collect every section, including expenses and payments.
          decimal sectionExcl = 0M;
          decimal sectionTax = 0M;
          decimal sectionIncl = 0M;
          decimal totalExcl = 0M;
          decimal totalTax = 0M;
          decimal totalIncl = 0M;
          // Reassigned before each getTaxAmount call. Every value starts with " AND " and adds a
          // condition on SdTransactions or SdlProducts columns.
          string filter;

          ClosedXML excel = null;
          excel = new ClosedXML("Manage by Department");
          excel.setPageOrientation(true);
          // row is still 1 here, so row + 1 through row + 5 address columns 2 to 6; with col this
          // gives columns 1 to 6 a width of 20. Changing row before this block would move these
          // widths.
          excel.setColWidth(col, 20);
          excel.setColWidth(row + 1, 20);
          excel.setColWidth(row + 2, 20);
          excel.setColWidth(row + 3, 20);
          excel.setColWidth(row + 4, 20);
          excel.setColWidth(row + 5, 20);
          // Columns 4 to 6 hold amounts, so they get the venue currency format and right
          // alignment. Columns 1 and 2 are made bold for headings and group labels.
          excel.setColFormat(4, excel.getCurrencyFormat(SdlCache.ActiveVenueCurrencySymbol));
          excel.setColFormat(5, excel.getCurrencyFormat(SdlCache.ActiveVenueCurrencySymbol));
          excel.setColFormat(6, excel.getCurrencyFormat(SdlCache.ActiveVenueCurrencySymbol));
          excel.setColAlignment(4, HorizontalAlignment.Right);
          excel.setColAlignment(5, HorizontalAlignment.Right);
          excel.setColAlignment(6, HorizontalAlignment.Right);
          excel.setColFontBold(1);
          excel.setColFontBold(2);
          excel.setRowFontBold(row);
          excel.setRowFontSize(row, 10);
          // Header layout: venue name on row 1, title on row 2, two description lines on rows 3
          // and 4, and the generation time on row 5. A row++ inside a call writes first and then
          // advances.
          excel.setCellValue(row, col, SdlCache.ActiveVenueName);
          row++;
          excel.setRowFontBold(row);
          excel.setRowFontSize(row, 8);
          // With a reconciliation ID the title names that ID; otherwise it shows pStart and pEnd
          // as day/month/year.
          if (pReconID > 0)
            excel.setCellValue(row++, col, "Manage by Department Report for Day End no: " + pReconID.ToString() + " ");
          else
            excel.setCellValue(row++, col, "Manage by Department Report for " + pStart.ToString("dd/MM/yyyy") + " to " + pEnd.ToString("dd/MM/yyyy"));
          // These two lines get no row font call of their own, so they keep the sheet's column
          // settings, which make column 1 bold.
          excel.setCellValue(row++, 1, "This report displays all income where the effective date of the transaction falls between the user specified period, and is summarised per category and split into Accommodation, Conference and POS sections.");
          excel.setCellValue(row++, 1, "Expenses are grouped by expense types. For payments, the option is given to generate according to Effective or Bank Dates of payments and these are grouped by payment types.");
          excel.setRowFontSize(row, 8);
          excel.setRowFontBold(row);
          // DateTime.Now gives local machine time, with two spaces between the date part and the
          // time part.
          string cellValue = "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss");
          excel.setCellValue(row++, col, cellValue);
          // After these two steps row is 8, which leaves rows 6 and 7 empty. Row 7 is written much
          // later with the Income summary, so this spacing and that fixed row number must change
          // together.
          row++;
          row++;

          // Stays zero for a date-range report, which makes the Grand Total equal the Daily Total
          // in that case.
          decimal openingBalance = 0M;
          if (pReconID > 0)
          {
            col = 1;
            string qry = "SELECT OpeningBalance FROM SdSalesRecon WHERE SalesReconID = " + pReconID.ToString();
            DataTable dataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry));
            // When no reconciliation row matches, openingBalance stays 0 and the Opening Balance
            // line still prints 0.00.
            if (dataTable.Rows.Count > 0)
              openingBalance = SdlDB.SQLGetDecimal(dataTable.Rows[0].ItemArray[0]);
            excel.setRowFontBold(row);
            // The label goes in column 1 and the value in column 2. Column 2 is not one of the
            // currency-formatted columns, so the cell gets its own currency format.
            excel.setCellValue(row, col++, "Opening Balance");
            excel.setCellFormat(row, col, excel.getCurrencyFormat(SdlCache.ActiveVenueCurrencySymbol));
            // The amount is written as a two-decimal string, as all amounts in this report are.
            excel.setCellValue(row++, col, openingBalance.ToString("0.00"));
          }

          // Header for the income sections: "Total Excl" in column 4, on row 9 for a date range or
          // row 10 for a reconciliation, after the opening balance line.
          col = 4;
          row++;
          excel.setRowFontBold(row);
          excel.setRowFontSize(row, 8);
          excel.setRowAlignment(row, HorizontalAlignment.Right);
          excel.setCellValue(row++, col++, "Total Excl");

          col = 1;
          // The section heading shares its row with the first nonzero product type written below
          // it.
          excel.setCellValue(row, col++, "Accommodation");
          // Each active accommodation type gets its own getTaxAmount call, so the number of
          // queries grows with the cached product type list.
          foreach (SdhProductType productType in SdlCache.ProductTypes)
          {
            // Inactive types are skipped entirely, so their amounts never reach the section or
            // report totals.
            if (productType.IsActive && productType.ProductTypeType == Enums.ProductTypeTypes.Accommodation)
            {
              col = 2;
              // A transaction matches the type in one of two ways. With no CategoryID, its
              // product's ProductTypeID must equal the type. With a CategoryID, that CategoryID
              // must equal the type's ID, so a set CategoryID overrides the product's own type. No
              // reservation condition is added, unlike the extras groups.
              filter = " AND (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + productType.ProductTypeID.ToString() + ")) OR ((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + productType.ProductTypeID.ToString() + ")))";
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              // A row is written and the cursor advanced only when the excluding-tax amount is
              // nonzero; zero-amount types leave no row.
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, productType.Name);
                // Skips column 3 so the amount still lands in column 4, even though the name sits
                // in column 2.
                ++col;
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              // These sums run even when nothing was printed. Tax or including-tax amounts from an
              // item whose excluding-tax amount is zero still reach the totals.
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          // If rows were written, row already points past the last one and this leaves a blank
          // line. If none were written, it just moves past the label row.
          ++row;
          // Group labels go in column 2 and item names in column 3, so the first nonzero item
          // shares the label's row.
          col = 2;
          excel.setCellValue(row, col++, "Extras(excl POS) ");
          foreach (SdhProductType productType in SdlCache.ProductTypes)
          {
            // Every extras group iterates the active types of kind Extra. The same cached types
            // are queried again and again with different filters, one call per type.
            if (productType.IsActive && productType.ProductTypeType == Enums.ProductTypeTypes.Extra)
            {
              col = 3;
              // Non-conference extras: TransferedFrom_ReservationID must belong to a reservation
              // with both IsConference and IsConfRoom false. ProductID 3 is left out here and
              // reported on its own under Cancellation Fees, and POS tab transactions are left to
              // the POS section.
              filter = " AND SdTransactions.TransferedFrom_ReservationID in (select R.ReservationID from SdReservations R where R.IsConference=" + SdlDB.SQLBoolean(false) + " And   R.IsConfRoom=" + SdlDB.SQLBoolean(false) + " ) AND SdTransactions.ProductID<>" + 3.ToString() + " AND SdTransactions.PosTabID IS NULL AND (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + productType.ProductTypeID.ToString() + ")) OR ((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + productType.ProductTypeID.ToString() + ")))";
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, productType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col++, "Swopped in POS");
          foreach (SdhProductType productType in SdlCache.ProductTypes)
          {
            if (productType.IsActive && productType.ProductTypeType == Enums.ProductTypeTypes.Extra)
            {
              col = 3;
              // Swopped items are transactions with ConsumedIndicator true on a non-conference
              // reservation, matched by ReservationID and checking only IsConference. No PosTabID
              // condition is applied.
              filter = " AND SdTransactions.ReservationID in (select R.ReservationID from SdReservations R where R.IsConference=" + SdlDB.SQLBoolean(false) + ") AND SdTransactions.ConsumedIndicator=" + SdlDB.SQLBoolean(true) + " AND (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + productType.ProductTypeID.ToString() + ")) OR ((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + productType.ProductTypeID.ToString() + ")))";
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, productType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col++, "Levies");
          // col++ followed by ++col moves from column 2 to column 4, so the single levy amount
          // sits on the label's row.
          ++col;
          // Levies are one total, not split by type: any transaction with a LevyID and no POS tab
          // on a non-conference reservation.
          filter = " AND SdTransactions.PosTabID IS NULL AND SdTransactions.ReservationID in (select R.ReservationID from SdReservations R where R.IsConference=" + SdlDB.SQLBoolean(false) + ") AND SdTransactions.LevyID is not null";
          SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
          if (taxAmount.ExclTax != 0M)
            excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
          sectionExcl += taxAmount.ExclTax;
          sectionTax += taxAmount.Tax;
          sectionIncl += taxAmount.InclTax;
          ++row;
          col = 2;
          // col is not advanced here; the item loop sets col to 3 itself.
          excel.setCellValue(row, col, "Gratuities");
          foreach (SdlExpenseType expenseType in SdlCache.ExpenseTypes)
          {
            // Only expense type 26 passes, so this loop makes at most one query, and none if type
            // 26 is inactive in the cache. The Expenses section further down leaves out the same
            // ID.
            if (expenseType.IsActive && expenseType.ExpenseTypeID == 26)
            {
              col = 3;
              filter = " AND SdTransactions.ReservationID in (select R.ReservationID from SdReservations R where R.IsConference=" + SdlDB.SQLBoolean(false) + ") AND SdTransactions.PosTabID IS NULL AND SdTransactions.ExpenseTypeID=" + expenseType.ExpenseTypeID.ToString();
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, expenseType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col++, "Cancellation Fees");
          ++col;
          // ProductID 3 on non-conference reservations; the extras groups leave this same ID out.
          filter = " AND SdTransactions.ReservationID in (select R.ReservationID from SdReservations R where R.IsConference=" + SdlDB.SQLBoolean(false) + ") AND SdTransactions.ProductID=" + 3.ToString();
          SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
          if (taxAmount.ExclTax != 0M)
            excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
          sectionExcl += taxAmount.ExclTax;
          sectionTax += taxAmount.Tax;
          sectionIncl += taxAmount.InclTax;
          ++row;
          col = 1;
          excel.setRowFontBold(row);
          // Section total row: the label goes in column 1, and the two ++col steps move the amount
          // to column 4.
          excel.setCellValue(row, col++, "Total Accommodation");
          ++col;
          ++col;
          excel.setCellValue(row++, col++, sectionExcl.ToString("0.00"));

          col = 1;
          // The section must be added into the report totals before the reset on the next line, or
          // its amounts would be lost.
          totalExcl += sectionExcl;
          totalTax += sectionTax;
          totalIncl += sectionIncl;
          sectionExcl = sectionTax = sectionIncl = 0M;

          ++row;
          // The Conference section repeats the Accommodation layout, using conference product
          // types and reservation conditions turned to the conference side.
          excel.setCellValue(row, col++, "Conference");
          foreach (SdhProductType productType in SdlCache.ProductTypes)
          {
            if (productType.IsActive && productType.ProductTypeType == Enums.ProductTypeTypes.Conference)
            {
              col = 2;
              // Same category-or-product rule as for accommodation types, with no reservation
              // condition, so a match depends only on the conference type.
              filter = " AND (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + productType.ProductTypeID.ToString() + ")) OR ((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + productType.ProductTypeID.ToString() + ")))";
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, productType.Name);
                ++col;
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col++, "Extras(excl POS) ");
          foreach (SdhProductType productType in SdlCache.ProductTypes)
          {
            if (productType.IsActive && productType.ProductTypeType == Enums.ProductTypeTypes.Extra)
            {
              col = 3;
              // Conference extras count when either IsConference or IsConfRoom is true. For
              // non-null flags this is the complement of the accommodation extras condition, so
              // each transferred extra lands in exactly one of the two groups.
              filter = " AND SdTransactions.TransferedFrom_ReservationID in (select R.ReservationID from SdReservations R where (R.IsConference=" + SdlDB.SQLBoolean(true) + " OR R.IsConfRoom=" + SdlDB.SQLBoolean(true) + " )) AND SdTransactions.ProductID<>" + 3.ToString() + " AND SdTransactions.PosTabID IS NULL AND (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + productType.ProductTypeID.ToString() + ")) OR ((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + productType.ProductTypeID.ToString() + ")))";
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, productType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col++, "Swopped in POS");
          foreach (SdhProductType productType in SdlCache.ProductTypes)
          {
            if (productType.IsActive && productType.ProductTypeType == Enums.ProductTypeTypes.Extra)
            {
              col = 3;
              // This filter, and the conference levies, gratuities and cancellation fee filters,
              // test only IsConference. A reservation with only IsConfRoom set therefore falls
              // into the accommodation versions of these groups.
              filter = " AND SdTransactions.ReservationID in (select R.ReservationID from SdReservations R where R.IsConference=" + SdlDB.SQLBoolean(true) + ") AND SdTransactions.ConsumedIndicator=" + SdlDB.SQLBoolean(true) + " AND (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + productType.ProductTypeID.ToString() + ")) OR ((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + productType.ProductTypeID.ToString() + ")))";
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, productType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col++, "Levies");
          ++col;
          // Same levy rule as in Accommodation, written with an unaliased subquery; the condition
          // is equivalent.
          filter = " AND SdTransactions.PosTabID IS NULL AND SdTransactions.ReservationID in (select ReservationID from SdReservations where IsConference=" + SdlDB.SQLBoolean(true) + ") AND SdTransactions.LevyID is not null";
          SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
          if (taxAmount.ExclTax != 0M)
            excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
          sectionExcl += taxAmount.ExclTax;
          sectionTax += taxAmount.Tax;
          sectionIncl += taxAmount.InclTax;
          ++row;
          col = 2;
          excel.setCellValue(row, col, "Gratuities");
          foreach (SdlExpenseType expenseType in SdlCache.ExpenseTypes)
          {
            if (expenseType.IsActive && expenseType.ExpenseTypeID == 26)
            {
              col = 3;
              // Conference gratuities: expense type 26, no POS tab, on a reservation with
              // IsConference true.
              filter = " AND SdTransactions.ReservationID in (select R.ReservationID from SdReservations R where R.IsConference=" + SdlDB.SQLBoolean(true) + ") AND SdTransactions.PosTabID IS NULL AND SdTransactions.ExpenseTypeID=" + expenseType.ExpenseTypeID.ToString();
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, expenseType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col++, "Cancellation Fees");
          ++col;
          // Conference cancellation fees: ProductID 3 on reservations with IsConference true.
          filter = " AND SdTransactions.ReservationID in (select R.ReservationID from SdReservations R where R.IsConference=" + SdlDB.SQLBoolean(true) + ") AND SdTransactions.ProductID=" + 3.ToString();
          SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
          if (taxAmount.ExclTax != 0M)
            excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
          sectionExcl += taxAmount.ExclTax;
          sectionTax += taxAmount.Tax;
          sectionIncl += taxAmount.InclTax;
          ++row;
          col = 1;
          excel.setRowFontBold(row);
          excel.setCellValue(row, col++, "Total Conferences");
          ++col;
          ++col;
          excel.setCellValue(row++, col++, sectionExcl.ToString("0.00"));

          col = 1;
          totalExcl += sectionExcl;
          totalTax += sectionTax;
          totalIncl += sectionIncl;
          sectionExcl = sectionTax = sectionIncl = 0M;

          ++row;
          // The Other section covers transactions with no reservation. The heading goes in column
          // 1 and the first group label in column 2, both on the same row.
          excel.setCellValue(row, col++, "Other");
          excel.setCellValue(row, col++, "Debtors (excl POS Postings)");
          foreach (SdhProductType productType in SdlCache.ProductTypes)
          {
            if (productType.IsActive && productType.ProductTypeType == Enums.ProductTypeTypes.Extra)
            {
              col = 3;
              // Debtors: no reservation, an account set, and no POS tab.
              filter = " AND SdTransactions.ReservationID is null AND SdTransactions.AccountID is not null AND SdTransactions.PosTabID IS NULL AND (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + productType.ProductTypeID.ToString() + ")) OR ((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + productType.ProductTypeID.ToString() + ")))";
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, productType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col++, "Casual Sales");
          foreach (SdhProductType productType in SdlCache.ProductTypes)
          {
            if (productType.IsActive && productType.ProductTypeType == Enums.ProductTypeTypes.Extra)
            {
              col = 3;
              // Casual sales: neither a reservation nor an account, and no POS tab.
              filter = " AND SdTransactions.ReservationID is null AND SdTransactions.AccountID is null AND SdTransactions.PosTabID IS NULL AND (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + productType.ProductTypeID.ToString() + ")) OR ((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + productType.ProductTypeID.ToString() + ")))";
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, productType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col++, "Levies");
          ++col;
          // Levies here have no AccountID condition, so they cover both debtor and casual
          // transactions without a reservation.
          filter = " AND SdTransactions.PosTabID IS NULL AND SdTransactions.ReservationID is null AND SdTransactions.LevyID is not null";
          SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
          if (taxAmount.ExclTax != 0M)
            excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
          sectionExcl += taxAmount.ExclTax;
          sectionTax += taxAmount.Tax;
          sectionIncl += taxAmount.InclTax;
          ++row;
          col = 2;
          excel.setCellValue(row, col, "Gratuities");
          foreach (SdlExpenseType expenseType in SdlCache.ExpenseTypes)
          {
            if (expenseType.IsActive && expenseType.ExpenseTypeID == 26)
            {
              col = 3;
              // Gratuities here also have no AccountID condition.
              filter = " AND SdTransactions.PosTabID IS NULL AND SdTransactions.ReservationID is null AND SdTransactions.ExpenseTypeID=" + expenseType.ExpenseTypeID.ToString();
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, expenseType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 1;
          excel.setRowFontBold(row);
          excel.setCellValue(row, col++, "Total Other");
          ++col;
          ++col;
          excel.setCellValue(row++, col++, sectionExcl.ToString("0.00"));

          col = 1;
          totalExcl += sectionExcl;
          totalTax += sectionTax;
          totalIncl += sectionIncl;
          sectionExcl = sectionTax = sectionIncl = 0M;

          ++row;
          // The POS heading has no group label: ++col leaves column 2 empty, and the item loop
          // writes names in column 3 starting on the heading row.
          excel.setCellValue(row, col++, "POS");
          ++col;
          foreach (SdhProductType productType in SdlCache.ProductTypes)
          {
            if (productType.IsActive && productType.ProductTypeType == Enums.ProductTypeTypes.Extra)
            {
              col = 3;
              // Direct POS sales: a POS tab set, with no reservation and no account.
              filter = " AND SdTransactions.ReservationID is null AND SdTransactions.AccountID is null AND SdTransactions.PosTabID IS NOT NULL AND (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + productType.ProductTypeID.ToString() + ")) OR ((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + productType.ProductTypeID.ToString() + ")))";
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, productType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          // POS tab postings onto non-conference reservations; product 3 is left out, as in the
          // extras groups.
          excel.setCellValue(row, col++, "POS Posting to Reservations");
          foreach (SdhProductType productType in SdlCache.ProductTypes)
          {
            if (productType.IsActive && productType.ProductTypeType == Enums.ProductTypeTypes.Extra)
            {
              col = 3;
              // Because of the parentheses, ConsumedIndicator = false applies only in the
              // CategoryID branch. A transaction matched through its product's type is included
              // whatever its ConsumedIndicator is. The ReservationID is not null test is already
              // implied by the IN condition.
              filter = " AND SdTransactions.ReservationID in (select R.ReservationID from SdReservations R where R.IsConference=" + SdlDB.SQLBoolean(false) + ") AND SdTransactions.ReservationID is not null AND SdTransactions.ProductID<>" + 3.ToString() + " AND SdTransactions.PosTabID IS NOT NULL AND (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + productType.ProductTypeID.ToString() + ")) OR ((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + productType.ProductTypeID.ToString() + ") AND ConsumedIndicator = " + SdlDB.SQLBoolean(false) + "))";
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, productType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col++, "POS Posting to Conference");
          foreach (SdhProductType productType in SdlCache.ProductTypes)
          {
            if (productType.IsActive && productType.ProductTypeType == Enums.ProductTypeTypes.Extra)
            {
              col = 3;
              // Same shape as the reservation postings above, for reservations with IsConference
              // true.
              filter = " AND SdTransactions.ReservationID in (select R.ReservationID from SdReservations R where R.IsConference=" + SdlDB.SQLBoolean(true) + ") AND SdTransactions.ReservationID is not null AND SdTransactions.ProductID<>" + 3.ToString() + " AND SdTransactions.PosTabID IS NOT NULL AND (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + productType.ProductTypeID.ToString() + ")) OR ((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + productType.ProductTypeID.ToString() + ") AND ConsumedIndicator = " + SdlDB.SQLBoolean(false) + "))";
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, productType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col++, "POS Posting to Accounts");
          foreach (SdhProductType productType in SdlCache.ProductTypes)
          {
            if (productType.IsActive && productType.ProductTypeType == Enums.ProductTypeTypes.Extra)
            {
              col = 3;
              // Postings to accounts: a POS tab set, no reservation, and an account.
              filter = " AND SdTransactions.ReservationID is null AND SdTransactions.AccountID is not null AND SdTransactions.PosTabID IS NOT NULL AND (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + productType.ProductTypeID.ToString() + ")) OR ((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + productType.ProductTypeID.ToString() + ")))";
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, productType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col++, "Levies");
          ++col;
          // POS levies: any transaction with both a POS tab and a LevyID, with no reservation or
          // account condition.
          filter = " AND SdTransactions.PosTabID IS NOT NULL AND SdTransactions.LevyID is not null";
          SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
          if (taxAmount.ExclTax != 0M)
            excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
          sectionExcl += taxAmount.ExclTax;
          sectionTax += taxAmount.Tax;
          sectionIncl += taxAmount.InclTax;
          ++row;
          col = 2;
          excel.setCellValue(row, col, "Gratuities");
          foreach (SdlExpenseType expenseType in SdlCache.ExpenseTypes)
          {
            if (expenseType.IsActive && expenseType.ExpenseTypeID == 26)
            {
              col = 3;
              // POS gratuities: expense type 26 with a POS tab, again with no reservation or
              // account condition.
              filter = " AND SdTransactions.PosTabID IS NOT NULL AND SdTransactions.ExpenseTypeID=" + expenseType.ExpenseTypeID.ToString();
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, expenseType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 1;
          excel.setRowFontBold(row);
          // After this row the POS section is folded into the totals, which completes the four
          // income sections.
          excel.setCellValue(row, col++, "Total POS");
          ++col;
          ++col;
          excel.setCellValue(row++, col++, sectionExcl.ToString("0.00"));

          totalExcl += sectionExcl;
          totalTax += sectionTax;
          totalIncl += sectionIncl;
          sectionExcl = sectionTax = sectionIncl = 0M;
          // A second header row, this time with all three amount columns, for the Total Income
          // line below.
          col = 4;
          ++row;
          excel.setRowFontBold(row);
          excel.setRowFontSize(row, 8);
          excel.setRowAlignment(row, HorizontalAlignment.Right);
          excel.setCellValue(row, col++, "Total Excl");
          excel.setCellValue(row, col++, "VAT");
          excel.setCellValue(row, col, "Total Incl");

          col = 1;
          ++row;
          excel.setRowFontBold(row);
          // At this point totalExcl, totalTax and totalIncl hold only the four income sections;
          // expenses and payments are added afterwards.
          excel.setCellValue(row, col++, "Total Income");
          ++col;
          ++col;
          excel.setCellValue(row, col++, totalExcl.ToString("0.00"));
          excel.setCellValue(row, col++, totalTax.ToString("0.00"));
          excel.setCellValue(row++, col++, totalIncl.ToString("0.00"));
          col = 1;
          // Fills row 7, left empty near the top, with total income including tax. For example,
          // section amounts including tax of 1000.00, 400.00, 50.00 and 250.00 put 1700.00 in row
          // 7, column 2. This has to happen before later sections change totalIncl.
          excel.setRowFontBold(7);
          excel.setCellValue(7, col++, "Income");
          excel.setCellFormat(7, col, excel.getCurrencyFormat(SdlCache.ActiveVenueCurrencySymbol));
          excel.setCellValue(7, col, totalIncl.ToString("0.00"));

          col = 1;
          ++row;
          excel.setRowFontBold(col);
          excel.setCellValue(row, col++, "Expenses");
          // Expense types shown here are active and not 26, 6, 12, 10, 11 or 7; 26 appears under
          // Gratuities and 6 under Commission Paid. The filter is the expense type alone, with no
          // reservation, POS or account condition. Items start in column 3 on the Expenses heading
          // row.
          foreach (SdlExpenseType expenseType in SdlCache.ExpenseTypes)
          {
            if (expenseType.IsActive && expenseType.ExpenseTypeID != 26 && expenseType.ExpenseTypeID != 6 && expenseType.ExpenseTypeID != 12 && expenseType.ExpenseTypeID != 10 && expenseType.ExpenseTypeID != 11 && expenseType.ExpenseTypeID != 7)
            {
              col = 3;
              filter = " AND SdTransactions.ExpenseTypeID=" + expenseType.ExpenseTypeID.ToString();
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, expenseType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 1;
          excel.setRowFontBold(row);
          // Items printed above this line all sit in column 3, so the total's amount lines up with
          // them in column 4.
          excel.setCellValue(row, col++, "Total Expenses");
          ++col;
          ++col;
          excel.setCellValue(row++, col++, sectionExcl.ToString("0.00"));
          // Expenses are added into the same report totals as income, with whatever sign
          // getTaxAmount returns.
          totalExcl += sectionExcl;
          totalTax += sectionTax;
          totalIncl += sectionIncl;
          sectionExcl = sectionTax = sectionIncl = 0M;
          ++row;
          col = 1;
          // Payments received are split by reservation kind and by whether the effective day comes
          // after the bank date.
          excel.setCellValue(row, col++, "Payments Received");
          excel.setCellValue(row, col++, "Deposit Accommodation");
          foreach (SdlPaymentType paymentType in SdlCache.Payments)
          {
            // Inactive payment types are skipped entirely, so their amounts are left out of this
            // section's total.
            if (paymentType.IsActive)
            {
              col = 3;
              // A deposit is a payment whose effective date, cut to midnight, is later than
              // BankDate. For example, an effective time of day 15 at 14:30 becomes day 15 at
              // 00:00. A bank date of day 12 makes it a deposit, while a bank date of day 15 at
              // midnight does not, so it goes to the Accommodation group. Deposit filters have no
              // PosTabID condition.
              filter = " AND SdTransactions.ReservationID in (select R.ReservationID from SdReservations R where R.IsConference=" + SdlDB.SQLBoolean(false) + ") AND DATEADD(dd, 0, DATEDIFF(dd, 0, SdTransactions.DateEffective)) > SdTransactions.BankDate AND SdTransactions.PaymentTypeID = " + paymentType.PaymentTypeID.ToString();
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, paymentType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col, "Deposit Conference");
          foreach (SdlPaymentType paymentType in SdlCache.Payments)
          {
            if (paymentType.IsActive)
            {
              col = 3;
              // Deposit Conference matches on Conf_ReservationID, while the Conference payment
              // group below matches on ReservationID.
              filter = " AND SdTransactions.Conf_ReservationID in (select R.ReservationID from SdReservations R where R.IsConference=" + SdlDB.SQLBoolean(true) + ") AND DATEADD(dd, 0, DATEDIFF(dd, 0, SdTransactions.DateEffective)) > SdTransactions.BankDate AND SdTransactions.PaymentTypeID = " + paymentType.PaymentTypeID.ToString();
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, paymentType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col, "Accommodation");
          foreach (SdlPaymentType paymentType in SdlCache.Payments)
          {
            if (paymentType.IsActive)
            {
              col = 3;
              // Non-deposit accommodation payments: effective day on or before BankDate, which is
              // the opposite comparison to the deposit filter, and no POS tab.
              filter = " AND SdTransactions.PosTabID IS NULL AND SdTransactions.ReservationID in (select R.ReservationID from SdReservations R where R.IsConference=" + SdlDB.SQLBoolean(false) + ") AND DATEADD(dd, 0, DATEDIFF(dd, 0, SdTransactions.DateEffective)) <= SdTransactions.BankDate AND SdTransactions.PaymentTypeID = " + paymentType.PaymentTypeID.ToString();
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, paymentType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col, "Conference");
          foreach (SdlPaymentType paymentType in SdlCache.Payments)
          {
            if (paymentType.IsActive)
            {
              col = 3;
              // Here DateEffective is compared by day only, the same day-truncated comparison
              // used for the other payment groups.
              filter = " AND SdTransactions.PosTabID IS NULL AND SdTransactions.ReservationID in (select R.ReservationID from SdReservations R where R.IsConference=" + SdlDB.SQLBoolean(true) + ") AND DATEADD(dd, 0, DATEDIFF(dd, 0, SdTransactions.DateEffective)) <= SdTransactions.BankDate AND SdTransactions.PaymentTypeID = " + paymentType.PaymentTypeID.ToString();
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, paymentType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col, "Debtors");
          foreach (SdlPaymentType paymentType in SdlCache.Payments)
          {
            if (paymentType.IsActive)
            {
              col = 3;
              // Debtor payments: no POS tab, no reservation, and an account set; no date
              // comparison is applied.
              filter = " AND SdTransactions.PosTabID IS NULL AND SdTransactions.ReservationID is null and SdTransactions.AccountID is not null AND SdTransactions.PaymentTypeID = " + paymentType.PaymentTypeID.ToString();
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, paymentType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col, "Casual Sales");
          foreach (SdlPaymentType paymentType in SdlCache.Payments)
          {
            if (paymentType.IsActive)
            {
              col = 3;
              // Casual payments: no POS tab and neither a reservation nor an account.
              filter = " AND SdTransactions.PosTabID IS NULL AND SdTransactions.ReservationID is null and SdTransactions.AccountID is null AND SdTransactions.PaymentTypeID = " + paymentType.PaymentTypeID.ToString();
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, paymentType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col, "POS Payments");
          foreach (SdlPaymentType paymentType in SdlCache.Payments)
          {
            if (paymentType.IsActive)
            {
              col = 3;
              // POS payments: any transaction with a POS tab and this payment type, whatever its
              // reservation or account.
              filter = " AND SdTransactions.PosTabID IS NOT NULL AND SdTransactions.PaymentTypeID = " + paymentType.PaymentTypeID.ToString();
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, paymentType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 1;
          excel.setRowFontBold(row);
          // Total Payments covers all six groups above, deposits included.
          excel.setCellValue(row, col++, "Total Payments");
          ++col;
          ++col;
          excel.setCellValue(row++, col++, sectionExcl.ToString("0.00"));

          totalExcl += sectionExcl;
          totalTax += sectionTax;
          totalIncl += sectionIncl;
          sectionExcl = sectionTax = sectionIncl = 0M;

          ++row;
          col = 1;
          // Payments Made collects refunds, commission and supplier payouts into one section.
          excel.setCellValue(row, col++, "Payments Made");
          excel.setCellValue(row, col, "Refund");
          foreach (SdlExpenseType expenseType in SdlCache.ExpenseTypes)
          {
            // Refund types are chosen by the ShowAsRefund flag rather than by ID, and the filter
            // matches on expense type alone.
            if (expenseType.IsActive && expenseType.ShowAsRefund)
            {
              col = 3;
              filter = " AND SdTransactions.ExpenseTypeID=" + expenseType.ExpenseTypeID.ToString();
              SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
              if (taxAmount.ExclTax != 0M)
              {
                excel.setCellValue(row, col++, expenseType.Name);
                excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
              }
              sectionExcl += taxAmount.ExclTax;
              sectionTax += taxAmount.Tax;
              sectionIncl += taxAmount.InclTax;
            }
          }
          ++row;
          col = 2;
          excel.setCellValue(row, col, "Commission Paid");
          col = 3;
          // Commission is expense type 6, the ID left out of the Expenses section. There is no
          // name cell: col goes from 3 to 4, so the amount sits in column 4 on the label's row,
          // and the row advances only for a nonzero amount.
          filter = " AND SdTransactions.ExpenseTypeID=" + 6.ToString();
          SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
          if (taxAmount.ExclTax != 0M)
          {
            ++col;
            excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
          }
          sectionExcl += taxAmount.ExclTax;
          sectionTax += taxAmount.Tax;
          sectionIncl += taxAmount.InclTax;
          ++row;
          col = 2;
          excel.setCellValue(row, col, "Payouts (Suppliers)");
          col = 3;
          // Supplier payouts are selected by payment type 20, not by expense type, with the same
          // single-amount layout as commission.
          filter = " AND SdTransactions.PaymentTypeID=" + 20.ToString();
          SuhDayEndAnalysis.getTaxAmount(pReconID, pPayByEff, pStart, pEnd, filter, out taxAmount.ExclTax, out taxAmount.Tax, out taxAmount.InclTax);
          if (taxAmount.ExclTax != 0M)
          {
            ++col;
            excel.setCellValue(row++, col++, taxAmount.ExclTax.ToString("0.00"));
          }
          sectionExcl += taxAmount.ExclTax;
          sectionTax += taxAmount.Tax;
          sectionIncl += taxAmount.InclTax;

          ++row;
          col = 1;
          excel.setRowFontBold(row);
          // This total covers refunds, commission and payouts only; the earlier payment groups are
          // already in the report totals.
          excel.setCellValue(row, col++, "Total Payments Made");
          ++col;
          ++col;
          excel.setCellValue(row++, col++, sectionExcl.ToString("0.00"));
          // This extra step leaves a blank line before the final header.
          ++row;

          totalExcl += sectionExcl;
          totalTax += sectionTax;
          totalIncl += sectionIncl;
          sectionExcl = sectionTax = sectionIncl = 0M;
          // The final header, with all three amount columns, sits directly above Daily Total.
          col = 4;
          excel.setRowFontBold(row);
          excel.setRowFontSize(row, 8);
          excel.setRowAlignment(row, HorizontalAlignment.Right);
          excel.setCellValue(row, col++, "Total Excl");
          excel.setCellValue(row, col++, "VAT");
          excel.setCellValue(row++, col++, "Total Incl");
          col = 1;
          excel.setRowFontBold(row);
          // Daily Total shows the report totals after every section: income, expenses, payments
          // received and payments made, each added as getTaxAmount returned it.
          excel.setCellValue(row, col++, "Daily Total");
          ++col;
          ++col;
          excel.setCellValue(row, col++, totalExcl.ToString("0.00"));
          excel.setCellValue(row, col++, totalTax.ToString("0.00"));
          excel.setCellValue(row++, col++, totalIncl.ToString("0.00"));
          ++row;
          col = 1;
          excel.setRowFontBold(row);
          excel.setCellValue(row, col++, "Grand Total");
          ++col;
          ++col;
          // The opening balance is added to the excluding-tax and including-tax totals but not to
          // VAT. For example, totalExcl 1000.00, totalIncl 1150.00 and an opening balance of
          // 200.00 give 1200.00 and 1350.00, with VAT unchanged. For a date range openingBalance
          // is 0, so this row repeats Daily Total.
          excel.setCellValue(row, col++, (totalExcl + openingBalance).ToString("0.00"));
          excel.setCellValue(row, col++, totalTax.ToString("0.00"));
          excel.setCellValue(row++, col++, (totalIncl + openingBalance).ToString("0.00"));

          // Called only after every cell is written. Nothing is returned, and this method does not
          // save a file itself.
          excel.showExcel();
        }
        catch (Exception ex)
        {
          // Any failure, including database errors from getTaxAmount or the opening balance query,
          // is wrapped in a plain Exception with the same message. Callers can reach the original
          // exception type only through InnerException.
          throw new Exception(ex.Message, ex);
        }
      }
    }
}
