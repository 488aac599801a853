/*
 * Builds a meal-plan spreadsheet report on the form's mExcelView. It lays out 18 columns and a
 * bold header row, then queries meal-category transactions for the picked date range. Each result
 * row is loaded into a MealPlanData object, and those objects are collapsed into one summed object
 * per category, product, room and folio, with each transaction's amount split into adult, three
 * child and per-unit buckets. A second pass over the grouped list writes one detail line per group
 * under a coloured banner for each meal category. It keeps running category totals, flushes them
 * as a Totals row whenever the category changes and once more at the end, and finishes with a
 * Grand Total row. mRow and mCol are shared cursors that every write uses, and the row cursor only
 * moves forward.
 */
using System;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;
using ZenviDex;
using DorraVan;
using System.Drawing;
using System.Collections.Generic;

namespace ZenviDex {
    using JalvaVel.LordaliaWCF;
  public partial class SuhReservations : FormTemplate {
    /// <summary>
    /// Writes from whatever row mRow holds on entry and leaves mRow on the row after the Grand
    /// Total. The date range comes from StartDateTimePicker and EndDateTimePicker, and the date
    /// mode from TransactionDateButton or ReservationDateButton.
    /// </summary>
    void MealPlanCustomLayout() {
      var mealPlanList = new List<MealPlanData>();
      var mealPlanGrouped = new List<MealPlanData>();
      MealPlanData myMealPlanData = new MealPlanData();
      MealPlanData mealPlanDataSummed = new MealPlanData();
      var activeDate = DateTime.Today;

      // Per-transaction bucket amounts. They are zeroed before each use so that one row's bucket
      // never carries into the next row or group.
      decimal adultsMeal = 0;
      decimal child1Meal = 0;
      decimal child2Meal = 0;
      decimal child3Meal = 0;
      decimal perUnitMeal = 0;

      // Key of the group most recently summed. A row whose category, product, room or folio
      // differs from these values starts a new group. The query keeps only MealCategoryID > 0, so
      // the starting -1 guarantees that the first row differs.
      var mealPlanCategory = -1;
      var mealPlanProductId = -1;
      var mealPlanRoom = "";
      var mealPlanReservationId = -1;
      // Category of the banner most recently written. The output pass compares each group's
      // category with it to decide when to close one section and open the next.
      var firstMealPlanCategory = -1;

      // Stays true until the first banner is written, so the first category gets its banner
      // without a Totals row above it.
      var mealTotallingBool = true;
      // Grand totals across all categories. perUnitGrandTotal receives the adult category totals
      // and adultsGrandTotal receives the per-unit totals, and the Grand Total row writes them to
      // columns 14 and 18 respectively.
      decimal adultsGrandTotal = 0;
      decimal perUnitGrandTotal = 0;
      decimal child1GrandTotal = 0;
      decimal child2GrandTotal = 0;
      decimal child3GrandTotal = 0;
      // Running totals for the current category. They are written to its Totals row and zeroed
      // when the next category starts.
      decimal adultsMealTotal = 0;
      decimal perUnitMealTotal = 0;
      decimal child1MealTotal = 0;
      decimal child2MealTotal = 0;
      decimal child3MealTotal = 0;
      // Quantity summed per category and across the whole report, shown in the Qty column of the
      // Totals and Grand Total rows.
      var mealQuantity = 0;
      var mealQuantityGrandTotal = 0;

      mealTotallingBool = true;
      mExcelView.setPageOrientation(false);
      // Columns 1 to 18 in order: room, folio, first name, last name, arrival and departure dates,
      // adults and three child counts, rate name, product description, quantity, then four
      // person-type amounts and the per-unit amount in currency format. Each statement uses mCol
      // for width and format, and the alignment call advances it.
      mCol = 1;
      mExcelView.setColWidth(mCol, 15); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
      mExcelView.setColWidth(mCol, 10); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
      mExcelView.setColWidth(mCol, 25); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
      mExcelView.setColWidth(mCol, 25); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
      mExcelView.setColWidth(mCol, 12); mExcelView.setColFormat(mCol, "dd/MM/yyyy"); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
      mExcelView.setColWidth(mCol, 12); mExcelView.setColFormat(mCol, "dd/MM/yyyy"); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
      mExcelView.setColWidth(mCol, 5); mExcelView.setCellFormatText(mRow, mCol); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Center);
      mExcelView.setColWidth(mCol, 15); mExcelView.setCellFormatText(mRow, mCol); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Center);
      mExcelView.setColWidth(mCol, 15); mExcelView.setCellFormatText(mRow, mCol); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Center);
      mExcelView.setColWidth(mCol, 15); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Center);
      mExcelView.setColWidth(mCol, 20); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
      mExcelView.setColWidth(mCol, 20); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
      mExcelView.setColWidth(mCol, 12); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Center);
      mExcelView.setColWidth(mCol, 15); mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);
      mExcelView.setColWidth(mCol, 15); mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);
      mExcelView.setColWidth(mCol, 15); mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);
      mExcelView.setColWidth(mCol, 15); mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);
      mExcelView.setColWidth(mCol, 15); mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);
      // Leaves one row between the starting row and the header row.
      mRow++;

      //New Row
      mCol = 1;
      // Column titles must stay in the same order as the widths above and the detail writes below.
      // The three child titles come from SdlCache and carry a leading apostrophe, which the
      // spreadsheet treats as forcing a text cell.
      mExcelView.setRowFontBold(mRow); mExcelView.setCellValue(mRow, mCol++, "Room Number");
      mExcelView.setCellValue(mRow, mCol++, "Folio");
      mExcelView.setCellValue(mRow, mCol++, "First Name");
      mExcelView.setCellValue(mRow, mCol++, "Last Name");
      mExcelView.setCellValue(mRow, mCol++, "Arrival");
      mExcelView.setCellValue(mRow, mCol++, "Departure");
      mExcelView.setCellValue(mRow, mCol++, "Adults");
      mExcelView.setCellValue(mRow, mCol++, "'" + SdlCache.ActiveVenueChild1Text);
      mExcelView.setCellValue(mRow, mCol++, "'" + SdlCache.ActiveVenueChild2Text);
      mExcelView.setCellValue(mRow, mCol++, "'" + SdlCache.ActiveVenueChild3Text);
      mExcelView.setCellValue(mRow, mCol++, "Rate Name");
      mExcelView.setCellValue(mRow, mCol++, "Product Description");
      mExcelView.setCellValue(mRow, mCol++, "Qty");
      mExcelView.setCellValue(mRow, mCol++, "Adults Amount");
      // The amount titles for columns 15 to 17 reuse the same cached child labels with " Amount"
      // appended.
      mExcelView.setCellValue(mRow, mCol++, "'" + SdlCache.ActiveVenueChild1Text + " Amount");
      mExcelView.setCellValue(mRow, mCol++, "'" + SdlCache.ActiveVenueChild2Text + " Amount");
      mExcelView.setCellValue(mRow, mCol++, "'" + SdlCache.ActiveVenueChild3Text + " Amount");
      mExcelView.setCellValue(mRow, mCol++, "Per Unit Amount");
      mRow++;

      try {
        var tempWhere = "";
        // Transaction mode keeps transactions whose effective date falls inside the range.
        // Reservation mode keeps transactions of any reservation whose stay overlaps the range,
        // departing on or after the start and arriving on or before the end. Both modes reach the
        // reservation through TransferedFrom_ReservationID.
        if (TransactionDateButton.Checked) {
          tempWhere += " INNER JOIN SdReservations (NOLOCK) ON SdReservations.ReservationID = SdTransactions.TransferedFrom_ReservationID WHERE SdTransactions.DateEffective>=@DateArrival AND SdTransactions.DateEffective<=@DateDepart";
        } else if (ReservationDateButton.Checked) {
          tempWhere += " INNER JOIN SdReservations (NOLOCK) ON SdReservations.ReservationID = SdTransactions.TransferedFrom_ReservationID WHERE SdReservations.DateDepart >= @DateArrival AND SdReservations.DateArrival <= @DateDepart";
        }
        string sql = "";
        // Returns one row per effective date, product, reservation, POS tab and set of transaction
        // person counts, with Amount and Quantity summed within each row. The trailing AND clause
        // drops transactions with no product, cancelled transactions, and products without a meal
        // category. Rows come back ordered by category, product, room, folio and date, and both
        // the grouping pass and the sectioning rely on that order.
        sql =
          "SELECT " +
          "SdTransactions.ProductID," + //0
          "(SELECT MealCategoryID FROM SdlProducts (NOLOCK) WHERE SdTransactions.ProductID = SdlProducts.ProductID) AS mealCategory," + //1
          "SUM(SdTransactions.Amount) as Amount," + //2
          "SUM(SdTransactions.Quantity) as Quantity," + //3
          "(SELECT RM.Name FROM SdlProducts RM WHERE RM.ProductID=SdReservations.ProductID) as RoomNumber," + //4
          "SdReservations.ReservationID as Folio," + //5
          "SdTransactions.DateEffective as DateEffective," + //6
          "(SELECT SdContacts.Firstname FROM SdContacts (NOLOCK) WHERE SdContacts.ContactID=SdReservations.ContactID) as Firstname," + //7
          "SdReservations.Adults as Adults," + //8
          "SdReservations.Child1 as Child1," + //9
          "SdReservations.Child2 as Child2," + //10
          "SdReservations.Child3 as Child3," + //11
          "(SELECT SdlRateNames.Name FROM SdlRateNames WHERE SdlRateNames.RateNameID=SdReservations.RateNameID) as RateName," + //12
          "(SdTransactions.PosTabID)," + //13
          "SdReservations.DateArrival," + //14
          "SdReservations.DateDepart," + //15
          "SdTransactions.Adults," + //16
          "SdTransactions.Child1," + //17
          "SdTransactions.Child2," + //18
          "SdTransactions.Child3, " + //19
          "(SELECT SdContacts.Lastname FROM SdContacts (NOLOCK) WHERE SdContacts.ContactID=SdReservations.ContactID) as Lastname" + //20
          " FROM SdTransactions (NOLOCK) INNER JOIN SdlProducts (NOLOCK) ON (SdTransactions.ProductID = SdlProducts.ProductID)"
          + tempWhere
          + @" AND SdTransactions.ProductID IS NOT NULL AND SdTransactions.Cancel_TransactionID IS NULL AND SdlProducts.MealCategoryID > 0 GROUP BY SdTransactions.DateEffective, SdReservations.ProductID, SdTransactions.ProductID,SdReservations.ReservationID,SdTransactions.ReservationID,SdTransactions.PosTabID,SdReservations.Adults,SdReservations.Child1,SdReservations.Child2,SdReservations.Child3,SdReservations.ContactID,SdReservations.RateNameID,SdReservations.DateArrival,SdReservations.DateDepart,SdTransactions.Adults,SdTransactions.Child1,SdTransactions.Child2,SdTransactions.Child3 ORDER BY mealCategory, ProductID ASC, RoomNumber, Folio, SdTransactions.DateEffective";

        // The end day is stretched to its last second, so an end day D becomes D at 23:59:59 and
        // the <= comparisons include that whole day. The start stays at midnight of its day.
        mStartDate = StartDateTimePicker.Value.Date;
        mEndDate = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);
        // These two parameters are bound by name to @DateArrival and @DateDepart in the query
        // text. Both date modes use them as the lower and upper bounds.
        var dbParams = new List<DBParam>();
        var dbP = new DBParam();
        dbP.Name = "@DateArrival";
        dbP.DBType = DbType.DateTime;
        dbP.Value = mStartDate;
        dbParams.Add(dbP);
        dbP = new DBParam();
        dbP.Name = "@DateDepart";
        dbP.DBType = DbType.DateTime;
        dbP.Value = mEndDate;
        dbParams.Add(dbP);
        var dataSet = SdlDB.DBServer.GetDataSet2(sql, dbParams);
        var dataTable = SdlDB.GetDataSetTable(dataSet);
        // Each result row becomes one MealPlanData. Fields are read by a rising column index, so
        // they must stay in the exact order of the SELECT list, indexes 0 to 20.
        foreach (DataRow dataRow in dataTable.Rows) {
          myMealPlanData = new MealPlanData();
          var row = 0;
          myMealPlanData.Effectivedate = DateTime.Today;
          myMealPlanData.ProductID = SdlDB.SQLGetId(dataRow[row++]);
          myMealPlanData.CategoryID = SdlDB.SQLGetId(dataRow[row++]);
          myMealPlanData.Amount = SdlDB.SQLGetDecimal(dataRow[row++]);
          myMealPlanData.Quantity = SdlDB.SQLGetId(dataRow[row++]);
          myMealPlanData.RoomNumber = SdlDB.SQLGetString(dataRow[row++]);
          myMealPlanData.ReservationID = SdlDB.SQLGetId(dataRow[row++]);
          myMealPlanData.Effectivedate = SdlDB.SQLGetDateTime(dataRow[row++]);
          myMealPlanData.Firstname = SdlDB.SQLGetString(dataRow[row++]);
          myMealPlanData.Adults = SdlDB.SQLGetId(dataRow[row++]);
          myMealPlanData.Child1 = SdlDB.SQLGetId(dataRow[row++]);
          myMealPlanData.Child2 = SdlDB.SQLGetId(dataRow[row++]);
          myMealPlanData.Child3 = SdlDB.SQLGetId(dataRow[row++]);
          myMealPlanData.RateName = SdlDB.SQLGetString(dataRow[row++]);
          myMealPlanData.PosTabID = SdlDB.SQLGetId(dataRow[row++]);
          myMealPlanData.ArrivalDate = SdlDB.SQLGetDateTime(dataRow[row++]);
          myMealPlanData.DepartureDate = SdlDB.SQLGetDateTime(dataRow[row++]);
          myMealPlanData.TransAdults = SdlDB.SQLGetId(dataRow[row++]);
          myMealPlanData.TransChild1 = SdlDB.SQLGetId(dataRow[row++]);
          myMealPlanData.TransChild2 = SdlDB.SQLGetId(dataRow[row++]);
          myMealPlanData.TransChild3 = SdlDB.SQLGetId(dataRow[row++]);
          myMealPlanData.Lastname = SdlDB.SQLGetString(dataRow[row++]);
          mealPlanList.Add(myMealPlanData);
        }
        //Start Amounts routine
        mealPlanCategory = -1;
        // Grouping pass. Rows with equal category, product, room and folio are adjacent in the
        // sort, so only the first row of each run differs from the saved key. That row triggers a
        // scan of the whole list, which sums every matching row into one new MealPlanData, and the
        // later rows of the run are skipped.
        foreach (var plan in mealPlanList) {
          mealPlanDataSummed = new MealPlanData();

          if (plan.CategoryID != mealPlanCategory || plan.RoomNumber != mealPlanRoom || plan.ProductID != mealPlanProductId || plan.ReservationID != mealPlanReservationId) {
            foreach (var planX in mealPlanList) {
              if (plan.CategoryID == planX.CategoryID && plan.RoomNumber == planX.RoomNumber && plan.ProductID == planX.ProductID && plan.ReservationID == planX.ReservationID) {

                // Cleared per matching row, because each transaction contributes to at most one
                // bucket.
                adultsMeal = 0;
                child1Meal = 0;
                child2Meal = 0;
                child3Meal = 0;
                perUnitMeal = 0;

                // A transaction's full amount goes to a single bucket: the first of adults,
                // child1, child2 or child3 with a positive count, otherwise per-unit when
                // TransAdults is -2 or all four counts are zero. For example, a row with
                // TransAdults 2 and amount 50 plus a row with TransChild1 1 and amount 20 give the
                // group adult 50 and child1 20. A row matching none of these cases still adds to
                // Amount but to no bucket.
                if (planX.TransAdults > 0) {
                  adultsMeal = planX.Amount;
                } else if (planX.TransChild1 > 0) {
                  child1Meal = planX.Amount;
                } else if (planX.TransChild2 > 0) {
                  child2Meal = planX.Amount;
                } else if (planX.TransChild3 > 0) {
                  child3Meal = planX.Amount;
                } else if (planX.TransAdults == -2 || (planX.TransAdults == 0 && planX.TransChild1 == 0 && planX.TransChild2 == 0 && planX.TransChild3 == 0)) {
                  perUnitMeal = planX.Amount;
                }
                // Descriptive fields are overwritten on every match, so the group keeps the last
                // matching row's values, which by the sort is the row with the latest effective
                // date. Amount, Quantity, the transaction person counts and the bucket amounts
                // accumulate instead.
                mealPlanDataSummed.ProductID = planX.ProductID;
                mealPlanDataSummed.CategoryID = planX.CategoryID;
                mealPlanDataSummed.Amount += planX.Amount;
                mealPlanDataSummed.Quantity += planX.Quantity;
                mealPlanDataSummed.RoomNumber = planX.RoomNumber;
                mealPlanDataSummed.ReservationID = planX.ReservationID;
                mealPlanDataSummed.Effectivedate = planX.Effectivedate;
                mealPlanDataSummed.Firstname = planX.Firstname;
                mealPlanDataSummed.Adults = planX.Adults;
                mealPlanDataSummed.Child1 = planX.Child1;
                mealPlanDataSummed.Child2 = planX.Child2;
                mealPlanDataSummed.Child3 = planX.Child3;
                mealPlanDataSummed.RateName = planX.RateName;
                mealPlanDataSummed.PosTabID = planX.PosTabID;
                mealPlanDataSummed.ArrivalDate = planX.ArrivalDate;
                mealPlanDataSummed.DepartureDate = planX.DepartureDate;
                mealPlanDataSummed.TransAdults += planX.TransAdults;
                mealPlanDataSummed.TransChild1 += planX.TransChild1;
                mealPlanDataSummed.TransChild2 += planX.TransChild2;
                mealPlanDataSummed.TransChild3 += planX.TransChild3;
                mealPlanDataSummed.Lastname = planX.Lastname;
                mealPlanDataSummed.TransAdultAmount += adultsMeal;
                mealPlanDataSummed.TransChild1Amount += child1Meal;
                mealPlanDataSummed.TransChild2Amount += child2Meal;
                mealPlanDataSummed.TransChild3Amount += child3Meal;
                mealPlanDataSummed.PerUnitAmount += perUnitMeal;

                // Saving the key on a match makes the remaining rows of the same run fail the
                // outer test, so each group is added to mealPlanGrouped once.
                mealPlanCategory = plan.CategoryID;
                mealPlanProductId = plan.ProductID;
                mealPlanReservationId = plan.ReservationID;
                mealPlanRoom = plan.RoomNumber;
              }
            }
            // Added once per run after the scan finishes. The current row always matches itself,
            // so the summed object is never empty.
            mealPlanGrouped.Add(mealPlanDataSummed);

            adultsMeal = 0;
            child1Meal = 0;
            child2Meal = 0;
            child3Meal = 0;
            perUnitMeal = 0;
          }
        }
        // Output pass. Each grouped object becomes one detail line, with its bucket amounts copied
        // into the locals written to columns 14 to 18.
        foreach (var list in mealPlanGrouped) {
          adultsMeal = 0;
          child1Meal = 0;
          child2Meal = 0;
          child3Meal = 0;
          perUnitMeal = 0;

          adultsMeal = list.TransAdultAmount;
          child1Meal = list.TransChild1Amount;
          child2Meal = list.TransChild2Amount;
          child3Meal = list.TransChild3Amount;
          perUnitMeal = list.PerUnitAmount;

          // A change of category either opens the first section or closes the previous one and
          // opens the next. Because the grouped list follows the query's category order, each
          // category appears as a single section.
          if (list.CategoryID != firstMealPlanCategory) {
            if (mealTotallingBool) {
              mealTotallingBool = false;
              mExcelView.setRowFontBold(mRow);
              // The banner spans all 18 columns. Each cell is coloured separately, and the cell
              // holds the category's description from SdlCache.
              mExcelView.mergeAndCenter(mRow, 1, mRow, 18);

              mExcelView.setCellColor(mRow, 1, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 2, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 3, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 4, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 5, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 6, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 7, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 8, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 9, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 10, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 11, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 12, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 13, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 14, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 15, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 16, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 17, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 18, Color.DodgerBlue);

              mExcelView.setCellValue(mRow, 1, SdlCache.GetMealDescription(list.CategoryID));
              mRow++;
              firstMealPlanCategory = list.CategoryID;
            } else {
              // Closes the previous category. Its totals go in columns 12 to 18 and are folded
              // into the grand totals, the running totals are zeroed, and the new category's
              // banner follows on the next row.
              mExcelView.setRowFontBold(mRow);
              mExcelView.setCellValue(mRow, 12, "Totals");
              mExcelView.setCellValue(mRow, 13, mealQuantity.ToString("0.00"));
              mExcelView.setCellValue(mRow, 14, adultsMealTotal);
              mExcelView.setCellValue(mRow, 15, child1MealTotal);
              mExcelView.setCellValue(mRow, 16, child2MealTotal);
              mExcelView.setCellValue(mRow, 17, child3MealTotal);
              mExcelView.setCellValue(mRow, 18, perUnitMealTotal.ToString("0.00"));

              mExcelView.setRowFontBold(mRow);
              adultsGrandTotal += perUnitMealTotal;
              perUnitGrandTotal += adultsMealTotal;
              child1GrandTotal += child1MealTotal;
              child2GrandTotal += child2MealTotal;
              child3GrandTotal += child3MealTotal;
              mealQuantityGrandTotal += mealQuantity;
              mRow++;
              perUnitMealTotal = 0;
              adultsMealTotal = 0;
              child1MealTotal = 0;
              child2MealTotal = 0;
              child3MealTotal = 0;
              mealQuantity = 0;

              //New Header
              mExcelView.setRowFontBold(mRow);
              mExcelView.setCellColor(mRow, 1, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 2, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 3, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 4, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 5, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 6, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 7, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 8, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 9, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 10, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 11, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 12, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 13, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 14, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 15, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 16, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 17, Color.DodgerBlue);
              mExcelView.setCellColor(mRow, 18, Color.DodgerBlue);

              mExcelView.setCellValue(mRow, 1, SdlCache.GetMealDescription(list.CategoryID));
              mExcelView.mergeAndCenter(mRow, 1, mRow, 18);
              mRow++;
              firstMealPlanCategory = list.CategoryID;
            }
          }
          // The totals are added before the line is written, so the current group counts toward
          // its own category's Totals row.
          adultsMealTotal += list.TransAdultAmount;
          child1MealTotal += list.TransChild1Amount;
          child2MealTotal += list.TransChild2Amount;
          child3MealTotal += list.TransChild3Amount;
          perUnitMealTotal += list.PerUnitAmount;
          mealQuantity += list.Quantity;
          //New Line
          mCol = 1;
          mExcelView.setRowWrapText(mRow);
          mExcelView.setCellValue(mRow, mCol++, list.RoomNumber.Trim());
          // A folio of -1 and an adult count of -2 are shown as blank cells. Child counts are
          // always printed as they are.
          mExcelView.setCellValue(mRow, mCol++, list.ReservationID != -1 ? list.ReservationID.ToString() : "");
          mExcelView.setCellValue(mRow, mCol++, list.Firstname.Trim());
          mExcelView.setCellValue(mRow, mCol++, list.Lastname.Trim());
          mExcelView.setCellValue(mRow, mCol++, list.ArrivalDate.ToString("dd/MM/yyyy"));
          mExcelView.setCellValue(mRow, mCol++, list.DepartureDate.ToString("dd/MM/yyyy"));
          mExcelView.setCellValue(mRow, mCol++, list.Adults != -2 ? list.Adults.ToString() : "");
          mExcelView.setCellValue(mRow, mCol++, list.Child1.ToString());
          mExcelView.setCellValue(mRow, mCol++, list.Child2.ToString());
          mExcelView.setCellValue(mRow, mCol++, list.Child3.ToString());
          mExcelView.setCellValue(mRow, mCol++, list.RateName);
          // The product description is looked up from SdlCache by id rather than taken from the
          // query.
          mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductDescription(list.ProductID));
          mExcelView.setCellValue(mRow, mCol++, list.Quantity.ToString());
          mExcelView.setCellValue(mRow, mCol++, adultsMeal);
          mExcelView.setCellValue(mRow, mCol++, child1Meal);
          mExcelView.setCellValue(mRow, mCol++, child2Meal);
          mExcelView.setCellValue(mRow, mCol++, child3Meal);
          mExcelView.setCellValue(mRow, mCol++, perUnitMeal);
          mRow++;
        }
        // Final Totals row for the last category, which the loop never closes. When the query
        // returns no rows, this row still appears with zero values, with no banner above it.
        mExcelView.setRowFontBold(mRow);
        mExcelView.setCellValue(mRow, 12, "Totals");
        mExcelView.setCellValue(mRow, 13, mealQuantity);
        mExcelView.setCellValue(mRow, 14, adultsMealTotal);
        mExcelView.setCellValue(mRow, 15, child1MealTotal);
        mExcelView.setCellValue(mRow, 16, child2MealTotal);
        mExcelView.setCellValue(mRow, 17, child3MealTotal);
        mExcelView.setCellValue(mRow, 18, perUnitMealTotal);
        mRow++;
        // Folds the last category into the grand totals with the same pairing as inside the loop.
        // As a result, column 14 of the Grand Total shows the summed adult amounts and column 18
        // the summed per-unit amounts.
        adultsGrandTotal += perUnitMealTotal;
        perUnitGrandTotal += adultsMealTotal;
        child1GrandTotal += child1MealTotal;
        child2GrandTotal += child2MealTotal;
        child3GrandTotal += child3MealTotal;
        mealQuantityGrandTotal += mealQuantity;
        mExcelView.setRowFontBold(mRow);
        mExcelView.setCellValue(mRow, 12, "Grand Total");
        mExcelView.setCellValue(mRow, 13, mealQuantityGrandTotal);
        mExcelView.setCellValue(mRow, 14, perUnitGrandTotal);
        mExcelView.setCellValue(mRow, 15, child1GrandTotal);
        mExcelView.setCellValue(mRow, 16, child2GrandTotal);
        mExcelView.setCellValue(mRow, 17, child3GrandTotal);
        mExcelView.setCellValue(mRow, 18, adultsGrandTotal);
        mRow++;
      } catch (Exception ex) {
        // Any failure is rethrown as a new Exception with the same message and the original as its
        // inner exception. Rows already written to the sheet stay in place.
        throw new Exception(ex.Message, ex);
      }
    }
  }
}
