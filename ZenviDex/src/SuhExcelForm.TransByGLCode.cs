/*
 * Builds a GL-code summary in a spreadsheet view and fills TransComboBox with expense or payment
 * types. For each of four transaction fields (ProductID, LevyID, ExpenseTypeID, PaymentTypeID),
 * the report gets the GL accounts mapped to that field in SdlGLCodes. It then writes a header, one
 * row per account with a nonzero amount, an "Unspecified" row and a totals row. The report methods
 * share the mRow/mCol cursor and the running totals, so a header must come before its rows and
 * printGLTotals must come after them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
  public partial class SuhExcelForm : FormTemplate
  {
    /// <summary>
    /// Clears and refills the combo with "&lt; ALL &gt;" (ID -1) first and selected, then expense
    /// types sorted by their "Name - Description" text, skipping IDs 28 and 29.
    /// </summary>
    private void loadExpenseTypesInCombo()
    {
      var aTransTypes = new List<SdlCache.ComboStruct>();
      var aCombo = new SdlCache.ComboStruct();

      // BeginUpdate holds repainting until EndUpdate, so the combo redraws once after all items
      // are added.
      TransComboBox.BeginUpdate();
      TransComboBox.Items.Clear();
      aCombo = new SdlCache.ComboStruct();
      aCombo.mDesc = "< ALL >";
      aCombo.mID = -1;
      TransComboBox.Items.Add(aCombo);
      TransComboBox.SelectedItem = aCombo;

      foreach (var aType in SdlCache.ExpenseTypes)
      {
        if (aType.ExpenseTypeID != 28 &&
            aType.ExpenseTypeID != 29)
        {
          aCombo = new SdlCache.ComboStruct();
          aCombo.mDesc = aType.Name + " - " + aType.Description;
          aCombo.mID = aType.ExpenseTypeID;
          aTransTypes.Add(aCombo);
        }
      }
      // Only the collected types are sorted, so "< ALL >" stays first because it was added to the
      // combo before this list.
      aTransTypes.Sort(delegate(SdlCache.ComboStruct x, SdlCache.ComboStruct y)
      {
        return x.mDesc.CompareTo(y.mDesc);
      });

      foreach (var aType in aTransTypes)
      {
        TransComboBox.Items.Add(aType);
      }
      TransComboBox.EndUpdate();
    }

    /// <summary>
    /// Same steps as the expense loader, but for payment types and with no IDs excluded.
    /// </summary>
    private void loadPaymentTypesInCombo()
    {
      var aTransTypes = new List<SdlCache.ComboStruct>();
      var aCombo = new SdlCache.ComboStruct();

      TransComboBox.BeginUpdate();
      TransComboBox.Items.Clear();
      aCombo = new SdlCache.ComboStruct();
      aCombo.mDesc = "< ALL >";
      aCombo.mID = -1;
      TransComboBox.Items.Add(aCombo);
      TransComboBox.SelectedItem = aCombo;

      foreach (var aType in SdlCache.Payments)
      {
        aCombo = new SdlCache.ComboStruct();
        aCombo.mDesc = aType.Name + " - " + aType.Description;
        aCombo.mID = aType.PaymentTypeID;
        aTransTypes.Add(aCombo);
      }
      aTransTypes.Sort(delegate(SdlCache.ComboStruct x, SdlCache.ComboStruct y)
      {
        return x.mDesc.CompareTo(y.mDesc);
      });
      foreach (var aType in aTransTypes)
      {
        TransComboBox.Items.Add(aType);
      }
      TransComboBox.EndUpdate();
    }

    /// <summary>
    /// A section is printed only when getDistinctGLArray returns non-null, which needs at least one
    /// mapped account. With no mapping there is no header, no "Unspecified" row and no totals row
    /// for that field.
    /// </summary>
    private void getTransByGLCode()
    {
      string[] aProductGLArray = getDistinctGLArray("ProductID");
      string[] aLevyGLArray = getDistinctGLArray("LevyID");
      string[] aExpenseGLArray = getDistinctGLArray("ExpenseTypeID");
      string[] aPaymentGLArray = getDistinctGLArray("PaymentTypeID");

      if (aProductGLArray != null)
      {
        printGLHeader("Products");
        for (int i = 0; i < aProductGLArray.Length; i++)
        {
          getString("ProductID", aProductGLArray[i], true);
        }
        // After the mapped accounts, one row sums transactions whose field value has no GL
        // mapping; it is written only if its amount is nonzero.
        getString("ProductID", "Unspecified", false);
        printGLTotals();
      }

      if (aLevyGLArray != null)
      {
        printGLHeader("Levies");
        for (int i = 0; i < aLevyGLArray.Length; i++)
        {
          getString("LevyID", aLevyGLArray[i], true);
        }
        getString("LevyID", "Unspecified", false);
        printGLTotals();
      }

      if (aExpenseGLArray != null)
      {
        printGLHeader("Expenses");
        for (int i = 0; i < aExpenseGLArray.Length; i++)
        {
          getString("ExpenseTypeID", aExpenseGLArray[i], true);
        }
        getString("ExpenseTypeID", "Unspecified", false);
        printGLTotals();
      }

      if (aPaymentGLArray != null)
      {
        printGLHeader("Payments");
        for (int i = 0; i < aPaymentGLArray.Length; i++)
        {
          getString("PaymentTypeID", aPaymentGLArray[i], true);
        }
        getString("PaymentTypeID", "Unspecified", false);
        printGLTotals();
      }
    }

    /// <summary>
    /// Writes the bold section name at mRow, then a bold row of column headings below it, leaving
    /// mRow on the first data row. Column formats and widths apply to columns 1 to 4 as whole
    /// columns (text, then three currency columns), so every section shares them.
    /// </summary>
    private void printGLHeader(string pName)
    {
      mCol = 1;
      mExcelView.setRowFontBold(mRow);
      mExcelView.setCellValue(mRow++, mCol, pName);

      mExcelView.setRowFontBold(mRow);
      mExcelView.setColFormat(mCol, "@");
      mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
      mExcelView.setColWidth(mCol, 20);
      mExcelView.setCellValue(mRow, mCol++, "GL Code");

      mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
      mExcelView.setColWidth(mCol, 14);
      mExcelView.setCellValue(mRow, mCol++, "Excluding Tax");

      mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
      mExcelView.setColWidth(mCol, 10);
      mExcelView.setCellValue(mRow, mCol++, "Tax");

      mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
      mExcelView.setColWidth(mCol, 14);
      mExcelView.setCellValue(mRow++, mCol++, "Amount");
    }

    private void printGLTotals()
    {
      // Excluding-tax total is derived from the other two; for example, an amount total of 110 and
      // a tax total of 10 give 100.
      decimal aAmount = mTotalAmount - mTotalTax;
      mCol = 1;
      mExcelView.setRowFontBold(mRow);
      mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
      mExcelView.setCellValue(mRow, mCol++, "Totals");
      mExcelView.setCellValue(mRow, mCol++, aAmount);
      mExcelView.setCellValue(mRow, mCol++, mTotalTax);
      mExcelView.setCellValue(mRow++, mCol++, mTotalAmount);

      // Second increment leaves one blank row before the next section's header.
      mRow++;
      // Only the amount and tax totals are reset here for the next section.
      mTotalAmount = mTotalTax = 0;
    }

    /// <summary>
    /// Sums Tax1 and Amount over transactions in the date range that are not cancelled and belong
    /// to the active venue. It writes one row when the amount is nonzero and adds the sums to the
    /// running totals either way.
    /// </summary>
    private void getString(string pFieldName, string pGLName, bool pIsSpecified)
    {
      decimal aAmount = 0;
      decimal aTax = 0;
      decimal aExclTax = 0;
      string aSql = "";
      string aSqlPredicate = "";

      if (pIsSpecified)
      {
        // Specified case matches transactions whose field value appears in any SdlGLCodes row for
        // the given account.
        aSqlPredicate = " SdTransactions. " + pFieldName + " IN  (SELECT SdlGLCodes." + pFieldName +
                        " FROM SdlGLCodes WITH (NOLOCK) WHERE SdlGLCodes.GLAccount = @GLAccount ) ";
      }
      else
      {
        // Unmapped case keeps values absent from every mapped row. Under SQL NOT IN rules, a
        // transaction whose field is NULL compares as unknown and is not counted.
        aSqlPredicate = " SdTransactions." + pFieldName + " NOT IN  (SELECT SdlGLCodes." + pFieldName +
                        " FROM SdlGLCodes WITH (NOLOCK) WHERE SdlGLCodes." + pFieldName + " is not null AND SdlGLCodes.GLAccount IS NOT NULL) ";
      }

      try
      {
        aSql = "SELECT SUM(Tax1), SUM(Amount)  FROM SdTransactions  WITH (NOLOCK) WHERE " + aSqlPredicate + " AND DateEffective >= @StartDate AND DateEffective <= @EndDate AND Cancel_TransactionID IS NULL AND VenueID=" + SdlCache.ActiveVenueID;
        var aParams = new List<DBParam>();
        var aParam = new DBParam();
        aParam.Name = "@StartDate";
        aParam.DBType = DbType.DateTime;
        // Start is cut to midnight of its day, while the end date is used with its time of day as
        // stored.
        aParam.Value = mStartDate.Date;
        aParams.Add(aParam);
        aParam = new DBParam();
        aParam.Name = "@EndDate";
        aParam.DBType = DbType.DateTime;
        aParam.Value = mEndDate;
        aParams.Add(aParam);
        // @GLAccount appears only in the specified predicate, so it is added only then.
        if (pIsSpecified)
        {
          aParam = new DBParam();
          aParam.Name = "@GLAccount";
          aParam.DBType = DbType.String;
          aParam.Value = pGLName;
          aParams.Add(aParam);
        }

        // With no GROUP BY, the aggregate query returns a single row of sums.
        foreach (DataRow aRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(aSql, aParams)).Rows)
        {
          mCol = 1;
          aTax = SdlDB.SQLGetDecimal(aRow[0]);
          aAmount = SdlDB.SQLGetDecimal(aRow[1]);
          aExclTax = aAmount - aTax;
          mTotalExclTax = mTotalExclTax + aExclTax;
          mTotalTax = mTotalTax + aTax;
          mTotalAmount = mTotalAmount + aAmount;

          // A zero amount adds nothing visible but is still summed. A row with nonzero tax and a
          // zero amount still adds its tax to the totals.
          if (aAmount != 0)
          {
            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, pGLName);
            mExcelView.setCellValue(mRow, mCol++, aExclTax);
            mExcelView.setCellValue(mRow, mCol++, aTax);
            mExcelView.setCellValue(mRow++, mCol++, aAmount);
          }
        }
      }
      catch (Exception e)
      {
        throw new Exception(e.Message, e);
      }
    }

    /// <summary>
    /// Runs two queries: first the count of distinct mapped accounts, which sizes the arrays, then
    /// the accounts in order. Returns null when the count is zero, and a trimmed account array
    /// otherwise. Descriptions are collected but not returned.
    /// </summary>
    private string[] getDistinctGLArray(string pFieldName)
    {
      string[] aGLCodeArray = null;
      string[] aLevyGLDescArray = null;
      int aCnt = 0;
      int aCount = 0;
      try
      {
        string aSql = " SELECT COUNT (DISTINCT  GLAccount) FROM SdlGLCodes  WITH (NOLOCK) WHERE " + pFieldName +
                      " IS NOT NULL AND GLAccount IS NOT NULL ";
        foreach (DataRow aRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(aSql)).Rows)
        {
          // Count is taken only when the value comes back as an int; any other type leaves aCount
          // at 0, so the method returns null.
          if (aRow[0].GetType() == typeof(int))
            aCount = (int)aRow[0];
        }
      }
      catch (Exception e)
      {
        throw new Exception(e.Message, e);
      }

      if (aCount > 0)
      {
        try
        {
          // Grouped by account alone, so one account with two descriptions still gives one row,
          // matching the count above.
          string aSql = " SELECT GLAccount, MIN(GLAccountDescription) FROM SdlGLCodes  WITH (NOLOCK) WHERE " + pFieldName + " IS NOT NULL AND GLAccount IS NOT NULL  GROUP BY GLAccount  ORDER BY GLAccount ";
          aGLCodeArray = new string[aCount];
          aLevyGLDescArray = new string[aCount];
          foreach (DataRow aRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(aSql)).Rows)
          {
            // Trimming keeps the code identical when it is passed back as @GLAccount and printed
            // in the first column.
            aGLCodeArray[aCnt] = SdlDB.SQLGetString(aRow[0]).Trim();
            aLevyGLDescArray[aCnt] = SdlDB.SQLGetString(aRow[1]).Trim();
            aCnt++;
          }
        }
        catch (Exception e)
        {
          throw new Exception(e.Message, e);
        }
      }
      return aGLCodeArray;
    }
  }
}
