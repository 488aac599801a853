/*
 * Builds the transaction and uninvoiced-transaction sheets of an Excel report by turning the
 * form's options into SQL filter fragments and writing headings, rows and totals through
 * mExcelView. Transactions chooses detailed or summary output, joins user and account filters to a
 * per-item filter and passes each combined fragment to getDetailsAmount or the print methods, then
 * writes the totals left in the mTotal fields. printUninvoicedTrans chooses a where, join and sort
 * by mReportName and prints one section for each checked category. mRow and mCol are a shared
 * write cursor that every step moves, so the calls must run in the order shown.
 */
namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    #region Using Directives

    using System;
    using System.Linq;

    using System.Windows.Forms;

    using System.ComponentModel;
    using System.Data;
    using System.Data.SqlClient;

    using DorraVan;

    using JalvaVel;
    using BelraBex;
    using SdlCache = JalvaVel.SdlCache;
    using static BelraBex.Structs;

    using SharedUtils;
    using LanteLio;
    #endregion Using Directives

    public partial class SuhExcelForm : FormTemplate
    {
        /// <summary>
        /// Writes the transaction report starting at the current cursor. In detailed mode each
        /// checked radio button is tested separately, and -1 in mTransComboBoxID means every cached
        /// item of that kind, each queried in turn. Any other value means that one ID. In summary
        /// mode the work goes to the summary print methods.
        /// </summary>
        private void Transactions()
        {
            string lProductID;
            string lWhere;
            // The totals are zeroed before any query runs, so the values printed in the total rows
            // below cover only this run and do not carry over from an earlier report.
            mTotalLevies = mTotalProducts = mTotalPayments = mTotalExpenses = Decimal.Zero;

            printEstHeaderInfo();
            printReportName("Transaction Report from " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
            // The first note is written at mRow and the cursor then moves down one row. The second
            // uses a post-increment and is followed by a further increment, which leaves one blank
            // row before the report body.
            mExcelView.setCellValue(mRow, mCol, "Enables the user to define what transaction information he or she would like to view.");
            mRow++;
            mExcelView.setCellValue(mRow++, mCol, "Use the option buttons and dropdown box to make a selection.");
            mRow++;

            // Every filter fragment starts with " AND ", so fragments can be joined in any order
            // and appended after an existing condition. The user filter is added only for a
            // positive ID, so 0 or -1 leaves the fragment empty.
            if (mUserComboBoxID > 0)
            {
                lWhere = " AND SdTransactions.UserID = " + mUserComboBoxID.ToString();
            }
            else
            {
                lWhere = "";
            }

            // The account filter is appended after the user filter, so with user 3 and account 8
            // the fragment reads " AND SdTransactions.UserID = 3 AND SdTransactions.AccountID =
            // 8".
            if (mAccountComboBoxID > 0)
            {
                lWhere = lWhere + " AND SdTransactions.AccountID = " + mAccountComboBoxID.ToString();
            }

            // Detailed mode calls getDetailsAmount once per filter and prints one total row per
            // selection. Summary mode, in the else branch, prints the tax header and calls one
            // summary method per checked option.
            if (DetailedCheckBox.Checked)
            {
                printTransDetailsHeader();
                if (ProductsRadioButton.Checked)
                {
                    // -1 selects every product in SdlCache.Products. The whole branch is skipped,
                    // total row included, when that cache is null.
                    if (mTransComboBoxID == -1)
                    {
                        if (SdlCache.Products != null)
                        {
                            mCol = 1;
                            foreach (var oProduct in SdlCache.Products)
                            {
                                lProductID = " AND SdTransactions.ProductID = " + oProduct.ProductID.ToString();
                                // With InactiveCheckBox clear, a correlated subquery limits the
                                // rows to transactions whose product is active, so inactive
                                // products add nothing to the output or the total.
                                if (InactiveCheckBox.Checked == false)
                                {
                                    lProductID = lProductID + " AND (SELECT IsActive FROM SdlProducts (NOLOCK) WHERE ProductID=SdTransactions.ProductID) =" + SdlDB.SQLBoolean(true);
                                }
                                // The user and account filters are appended last, after the
                                // product and active conditions, so the same lWhere is reused
                                // unchanged on every pass of the loop.
                                lProductID = lProductID + lWhere;
                                getDetailsAmount(mStartDate, mEndDate, lProductID);
                            }
                            #region Totals
                            // mCol is reset and then incremented, but the cells below are written
                            // at explicit columns. The label always goes in mTotalColNum.
                            mCol = 1;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mTotalColNum, "Total Products");
                            mCol++;
                            // Where the product total goes depends on the two check boxes. When
                            // both are checked it goes to mTotalColNum + 1. When exactly one is
                            // checked it goes to column 11, and when neither is checked it goes to
                            // column 10.
                            if (checkBoxArrival.Checked && checkBoxDeparture.Checked)
                            {
                                mExcelView.setCellValue(mRow, mTotalColNum + 1, mTotalProducts);
                            }
                            else if (checkBoxArrival.Checked && checkBoxDeparture.Checked == false)
                            {
                                mExcelView.setCellValue(mRow, 11, mTotalProducts);
                            }
                            else if (checkBoxArrival.Checked == false && checkBoxDeparture.Checked)
                            {
                                mExcelView.setCellValue(mRow, 11, mTotalProducts);
                            }
                            else
                            {
                                mExcelView.setCellValue(mRow, 10, mTotalProducts);
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        // A single product ID is placed in front of the user and account filters
                        // and reassigned to lWhere. This total row is always written at
                        // mTotalColNum + 1, whatever the arrival and departure boxes say.
                        lWhere = " AND SdTransactions.ProductID = " +
                            mTransComboBoxID.ToString() + lWhere;
                        getDetailsAmount(mStartDate, mEndDate, lWhere);
                        mCol = 1;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellValue(mRow, mTotalColNum, "Total ");
                        mCol++;
                        mExcelView.setCellValue(mRow, mTotalColNum + 1, mTotalProducts);
                    }
                }
                if (PayTypesRadioButton.Checked)
                {
                    if (mTransComboBoxID == -1)
                    {
                        if (SdlCache.Payments != null)
                        {
                            mCol = 1;
                            // Each payment type gets its own call, with the payment-type condition
                            // placed in front of the shared user and account filter. The one total
                            // row afterwards reads mTotalPayments.
                            foreach (var oPayment in SdlCache.Payments)
                            {
                                getDetailsAmount(mStartDate, mEndDate, " AND SdTransactions.PaymentTypeID = " + oPayment.PaymentTypeID.ToString() + lWhere);
                            }
                            #region Totals
                            mCol = 1;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mTotalColNum, "Total Payments");
                            mCol++;
                            mExcelView.setCellValue(mRow, mTotalColNum + 1, mTotalPayments);
                            #endregion
                        }
                    }
                    else
                    {
                        // For one payment type the fragment is built the same way as in the loop
                        // above. lWhere is overwritten here, but it is not used again for payments
                        // in this call.
                        lWhere = " AND SdTransactions.PaymentTypeID = " + mTransComboBoxID.ToString() + lWhere;
                        getDetailsAmount(mStartDate, mEndDate, lWhere);
                        #region Totals
                        mCol = 1;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellValue(mRow, mTotalColNum, "Total Payments");
                        mCol++;
                        mExcelView.setCellValue(mRow, mTotalColNum + 1, mTotalPayments);
                        #endregion
                    }
                }
                if (ProdTypesRadioButton.Checked)
                {
                    if (mTransComboBoxID == -1)
                    {
                        if (SdlCache.ProductTypes != null)
                        {
                            mCol = 1;
                            // For every product type, each cached product is checked, and only the
                            // products of that type are queried. Output is therefore grouped by
                            // type in the order of SdlCache.ProductTypes, and then by product
                            // order inside each type.
                            foreach (var oProdType in SdlCache.ProductTypes)
                            {
                                foreach (var oProduct in SdlCache.Products)
                                {
                                    if (oProdType.ProductTypeID == oProduct.ProductTypeID)
                                    {
                                        lProductID = " AND SdTransactions.ProductID = " + oProduct.ProductID.ToString();
                                        if (InactiveCheckBox.Checked == false)
                                        {
                                            lProductID = lProductID + " AND (SELECT SdlProducts.IsActive FROM SdlProducts WITH (NOLOCK) WHERE SdlProducts.ProductID=SdTransactions.ProductID) =" + SdlDB.SQLBoolean(true);
                                        }
                                        lProductID = lProductID + lWhere;
                                        getDetailsAmount(mStartDate, mEndDate, lProductID);
                                    }
                                }
                            }
                            #region Totals
                            mCol = 1;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mTotalColNum, "Total Products");
                            mCol++;

                            if (checkBoxArrival.Checked && checkBoxDeparture.Checked)
                            {
                                mExcelView.setCellValue(mRow, mTotalColNum + 1, mTotalProducts);
                            }
                            else if (checkBoxArrival.Checked && checkBoxDeparture.Checked == false)
                            {
                                mExcelView.setCellValue(mRow, 11, mTotalProducts);
                            }
                            else if (checkBoxArrival.Checked == false && checkBoxDeparture.Checked)
                            {
                                mExcelView.setCellValue(mRow, 11, mTotalProducts);
                            }
                            else
                            {
                                mExcelView.setCellValue(mRow, 10, mTotalProducts);
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        // For one product type every cached product is queried. The type condition
                        // inside the fragment decides which transactions actually match.
                        foreach (var oProduct in SdlCache.Products)
                        {
                            lProductID = " AND SdTransactions.ProductID = " + oProduct.ProductID.ToString();
                            // The main-category rule applies only when the check box is visible,
                            // enabled and checked. In that case a transaction matches only if its
                            // product's ProductTypeID equals the chosen ID.
                            if (UseMainCategoryCheckBox.Visible && UseMainCategoryCheckBox.Enabled && UseMainCategoryCheckBox.Checked)
                            {
                                lProductID = lProductID + " AND " + mTransComboBoxID.ToString()
                                    + " IN (SELECT ProductTypeID FROM SdlProducts WITH (NOLOCK) WHERE ProductID = " + oProduct.ProductID.ToString() + ")";
                            }
                            else
                            {
                                // Otherwise a non-null CategoryID on the transaction wins, and the
                                // product's type is used only when CategoryID is null. With the
                                // chosen ID 5, a row with CategoryID 5 matches even if its product
                                // has type 3. A row with a null CategoryID matches only if the
                                // product's type is 5.
                                lProductID = lProductID +
                                    " AND (((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + mTransComboBoxID.ToString() + ")) " +
                                    "OR ((SdTransactions.CategoryID IS NULL) AND " + mTransComboBoxID.ToString() +
                                    " IN (SELECT ProductTypeID FROM SdlProducts WITH (NOLOCK) WHERE ProductID = " +
                                    oProduct.ProductID.ToString() + ")))";
                            }
                            lProductID = lProductID + lWhere;
                            getDetailsAmount(mStartDate, mEndDate, lProductID);
                        }
                        #region Totals
                        mCol = 1;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellValue(mRow, mTotalColNum, "Total ");
                        mCol++;
                        if (checkBoxArrival.Checked && checkBoxDeparture.Checked)
                        {
                            mExcelView.setCellValue(mRow, mTotalColNum + 1, mTotalProducts);
                        }
                        else if (checkBoxArrival.Checked && checkBoxDeparture.Checked == false)
                        {
                            mExcelView.setCellValue(mRow, 11, mTotalProducts);
                        }
                        else if (checkBoxArrival.Checked == false && checkBoxDeparture.Checked)
                        {
                            mExcelView.setCellValue(mRow, 11, mTotalProducts);
                        }
                        else
                        {
                            mExcelView.setCellValue(mRow, 10, mTotalProducts);
                        }
                        #endregion
                    }
                }
                if (ExpenseTypesRadioButton.Checked)
                {
                    if (mTransComboBoxID == -1)
                    {
                        if (SdlCache.ExpenseTypes != null)
                        {
                            mCol = 1;
                            foreach (var oExpense in SdlCache.ExpenseTypes)
                            {
                                // Each cached expense type gets one call, and mTotalExpenses is
                                // printed once after the loop.
                                getDetailsAmount(mStartDate, mEndDate, " AND SdTransactions.ExpenseTypeID = " + oExpense.ExpenseTypeID.ToString() + lWhere);
                            }
                            #region Totals
                            mCol = 1;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mTotalColNum, "Total Expenses");
                            mCol++;
                            mExcelView.setCellValue(mRow, mTotalColNum + 1, mTotalExpenses);
                            #endregion
                        }
                    }
                    else
                    {
                        lWhere = " AND SdTransactions.ExpenseTypeID = " + mTransComboBoxID.ToString() + lWhere;
                        getDetailsAmount(mStartDate, mEndDate, lWhere);
                        #region Totals
                        mCol = 1;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellValue(mRow, mTotalColNum, "Total Expenses");
                        mCol++;
                        mExcelView.setCellValue(mRow, mTotalColNum + 1, mTotalExpenses);
                        #endregion
                    }
                }
                if (radioButtonLevies.Checked)
                {
                    if (mTransComboBoxID == -1)
                    {
                        if (SdlCache.Levies != null)
                        {
                            mCol = 1;
                            foreach (var oLevy in SdlCache.Levies)
                            {
                                // Levy IDs come from the mLevyID member of each cached levy. The
                                // levy condition goes in front of the shared user and account
                                // filter.
                                getDetailsAmount(mStartDate, mEndDate, " AND SdTransactions.LevyID = " + oLevy.mLevyID.ToString() + lWhere);
                            }
                            #region Totals
                            mCol = 1;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mTotalColNum, "Total Levies");
                            mCol++;
                            mExcelView.setCellValue(mRow, mTotalColNum + 1, mTotalLevies);
                            #endregion
                        }
                    }
                    else
                    {
                        lWhere = " AND SdTransactions.LevyID = " + mTransComboBoxID.ToString() + lWhere;
                        getDetailsAmount(mStartDate, mEndDate, lWhere);
                        #region Totals
                        mCol = 1;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellValue(mRow, mTotalColNum, "Total Levies");
                        mCol++;
                        mExcelView.setCellValue(mRow, mTotalColNum + 1, mTotalLevies);
                        #endregion
                    }
                }
                if (ModifiersRadioButton.Checked)
                {
                    if (mTransComboBoxID == -1)
                    {
                        // This branch needs both caches to be non-null. If either is null, neither
                        // the modifier rows nor the comment rows are printed.
                        if (SdlCache.SellingOptions != null && SdlCache.Products != null)
                        {
                            mCol = 1;
                            foreach (var oProduct in SdlCache.Products)
                            {
                                // Only products that have at least one selling option are queried.
                                // The fragment matches modifier rows whose parent transaction
                                // belongs to that product and which carry a PosTabID.
                                if (oProduct.SellingOptions != null && oProduct.SellingOptions.Count > 0)
                                {
                                    getDetailsAmount(mStartDate, mEndDate, " AND SdTransactions.Modifier_TransactionID IN (SELECT TransactionID FROM SdTransactions SO (NOLOCK) WHERE SO.ProductID = " + oProduct.ProductID + ") AND Modifier_TransactionID IS NOT NULL AND PosTabID IS NOT NULL" + lWhere);
                                }
                            }

                            mCol = 1;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mTotalColNum, "Total Modifiers");
                            mCol++;
                            // Modifier and comment totals are read from mTotalProducts. That value
                            // is cumulative, so the "Total Comments" row further down subtracts the
                            // modifier total printed above it.
                            mExcelView.setCellValue(mRow, mTotalColNum + 1, mTotalProducts);

                            mRow++;
                            mCol = 1;
                            // The modifier total is saved before the comment query runs. If
                            // mTotalProducts is 120 after the modifier loop and 150 after the
                            // comment call, the Total Comments row shows 30.
                            decimal lModifiersTotal = mTotalProducts;
                            // Comment rows are those with a POSComment and a PosTabID, restricted
                            // by the same user and account filter.
                            lWhere = " AND SdTransactions.POSComment IS NOT NULL AND PosTabID IS NOT NULL" + lWhere;
                            getDetailsAmount(mStartDate, mEndDate, lWhere);

                            mCol = 1;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mTotalColNum, "Total Comments");
                            mCol++;
                            mExcelView.setCellValue(mRow, mTotalColNum + 1, mTotalProducts - lModifiersTotal);
                        }
                    }
                    else
                    {
                        // For a single ID the first selling option whose CommentID matches is
                        // used. If none matches, nothing at all is printed for this selection.
                        var list = SdlCache.SellingOptions.Where(SO => SO.CommentID == mTransComboBoxID).ToList();
                        if(list != null && list.Count > 0)
                        {
                            // A null comment becomes an empty string. Single quotes are doubled so
                            // the text stays inside the SQL literal, so "Chef's" becomes "Chef''s"
                            // inside the LIKE pattern.
                            string lComment = (list[0].Comment ?? "").Replace("'", "''");
                            // A positive ProductID makes the search look at the Comments column of
                            // modifier rows. Otherwise it looks at POSComment, and the label
                            // written below follows the same test.
                            if(list[0].ProductID > 0)
                            {
                                lWhere = " AND SdTransactions.Comments LIKE '%" + lComment + "%' AND Modifier_TransactionID IS NOT NULL AND PosTabID IS NOT NULL" + lWhere;
                            }
                            else
                            {
                                lWhere = " AND SdTransactions.POSComment LIKE '%" + lComment + "%' AND PosTabID IS NOT NULL" + lWhere;
                            }
                            // This total is read from mTotalProducts with no subtraction, because
                            // only one query runs for this selection.
                            getDetailsAmount(mStartDate, mEndDate, lWhere);

                            mCol = 1;
                            mExcelView.setRowFontBold(mRow);
                            if(list[0].ProductID > 0)
                            {
                                mExcelView.setCellValue(mRow, mTotalColNum, "Total Modifiers");
                            }
                            else
                            {
                                mExcelView.setCellValue(mRow, mTotalColNum, "Total Comments");
                            }
                            mCol++;
                            mExcelView.setCellValue(mRow, mTotalColNum + 1, mTotalProducts);
                        }
                    }
                }

            }
            else
            {
                // In summary mode no totals are written here. Each checked option calls its own
                // summary print method with the same user and account filter.
                printTaxHeader();
                lWhere = lWhere + "";
                if (ProductsRadioButton.Checked)
                {
                    // When inactive products are hidden, the condition is written against
                    // SdlProducts.IsActive directly, not through the subquery used in detailed
                    // mode.
                    printProducts(lWhere + (InactiveCheckBox.Checked ? "" : " AND SdlProducts.IsActive =" + SdlDB.SQLBoolean(true)));
                }
                if (ProdTypesRadioButton.Checked)
                {
                    printProductTypes(lWhere + (InactiveCheckBox.Checked ? "" : " AND SdlProducts.IsActive =" + SdlDB.SQLBoolean(true)));
                }
                if (PayTypesRadioButton.Checked)
                {
                    printPaymentTypes(lWhere,true);
                }
                if (ExpenseTypesRadioButton.Checked)
                {
                    printExpenses(lWhere,true);
                }
                if (radioButtonLevies.Checked)
                {
                    printLevies(lWhere);
                }
            }
        }
        private string getDateString()
        {
            string tWhere = "";
            if (EffectiveRadioButton.Checked)
            {
                tWhere = " AND SdTransactions.DateEffective  >= @StartDate AND SdTransactions.DateEffective <= @EndDate ";
            }
            else
            {
                tWhere = " AND SdTransactions.DateCreated    >= @StartDate AND SdTransactions.DateCreated   <= @EndDate ";
            }
            return tWhere;
        }
        /// <summary>
        /// Returns false only when none of the charges, expenses or payments boxes is checked.
        /// printUninvoicedTrans prints one section per checked box, so in that case it would print
        /// nothing.
        /// </summary>
        private bool CanContinue()
        {
            bool lReturn = true;
            if (!ChargesCheckBox.Checked && !ExpensesCheckBox.Checked && !PaymentsCheckBox.Checked)
            {
                lReturn = false;
            }
            return lReturn;
        }
        #region UninvoicedTransactions
        /// <summary>
        /// Writes a bold title row and then a bold heading row of twelve columns, setting each
        /// column's width, format and alignment. Tax and Amount fall in columns 10 and 11, the
        /// columns printUninvoicedTotals writes to. The cursor is left at column 1 of the first
        /// data row.
        /// </summary>
        private void printUninvoicedHeader(string pString)
        {
            mCol = 1;
            mExcelView.setPageOrientation(true);
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, pString);
            // Columns 1 to 12 are set to font size 8 and left alignment first. Tax and Amount are
            // then switched to right alignment further down.
            for (int i = 1; i <= 12; i++)
            {
                mExcelView.setColFontSize(i, 8);
                mExcelView.setColAlignment(i, HorizontalAlignment.Left);

            }
            mExcelView.setRowFontBold(mRow);

            // Each heading step sets the column's properties and then writes the heading with
            // mCol++. The order of these blocks therefore fixes each column's position.
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Effective");

            mExcelView.setColWidth(mCol, 18);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy  HH:mm:ss");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Capture Date");

            mExcelView.setColWidth(mCol, 8);
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Folio");

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Arrival");

            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Departure");

            mExcelView.setColWidth(mCol, 15);
            // The "@" format makes the column text, so values such as names are shown exactly as
            // written.
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Guest");

            mExcelView.setColWidth(mCol, 25);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, pString);

            mExcelView.setColWidth(mCol, 25);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Description");

            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Company");

            // Tax and Amount use the currency format that mExcelView supplies, so the money
            // columns share one format.
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, "Tax");

            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, "Amount");

            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "User");

            mRow++;
            mCol = 1;
        }
        /// <summary>
        /// Writes the current section's tax total in column 10 and its amount total in column 11,
        /// then zeroes both. This way the next section's totals start again from 0. The two row
        /// increments leave one blank row after the totals.
        /// </summary>
        private void printUninvoicedTotals()
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, "Totals");
            mCol = 10;
            mExcelView.setCellValue(mRow, mCol++, mTotalUnInvTax);
            mExcelView.setCellValue(mRow++, mCol, mTotalUnInvAmount);
            mTotalUnInvAmount = 0M;
            mTotalUnInvTax = 0M;
            mCol = 1;
            mRow++;
        }
        /// <summary>
        /// Builds the report-specific filter, join and sort from mReportName. It then prints a
        /// Charges, then an Expenses, then a Payments section, one for each checked box, and all of
        /// them share that filter, join and sort.
        /// </summary>
        private void printUninvoicedTrans()
        {
            string lProductCols = "";
            string lWhere = "";
            string lJoin = "";
            string lSortBy = "";
            string lProducts = "";

            // Report names not listed here leave the where, join and sort fragments empty.
            switch (mReportName)
            {
                case SuhExcelForm.ReportName.UninvoicedTransAll:
                    lWhere = " AND (SdTransactions.AccountID IS NOT NULL OR SdTransactions.ReservationID IS NOT NULL) ";
                    lSortBy = " ORDER BY SdTransactions.DateEffective";
                    break;
                case SuhExcelForm.ReportName.UninvoicedTransGuest:
                    lWhere = " AND SdTransactions.AccountID IS NULL ";
                    lSortBy = " ORDER BY SdTransactions.DateEffective";
                    break;
                case SuhExcelForm.ReportName.UninvoicedTransAccount:
                    // The account report filters on columns of the shared accounts table, so it
                    // needs the join built next. Without that join, the where clause would name a
                    // table the query does not contain.
                    lWhere = " AND SdTransactions.AccountID IS NOT NULL " + " AND ( " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = 2" +
                        " OR " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID =7" + " ) ";
                    // GetSharedTableName supplies the accounts table name for the join, the where
                    // and the sort. All three must name the same table for the query to work.
                    lJoin = " LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID  = SdTransactions.AccountID " +
                        " LEFT OUTER JOIN SdlAccountTypes (NOLOCK) ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = SdlAccountTypes.AccountTypeID ";
                    lSortBy = " ORDER BY " + SdlCache.GetSharedTableName("SdAccounts") + ".Name";
                    break;
                case SuhExcelForm.ReportName.UninvoicedTransCompany:
                    // The company case keeps the account types that the account case selects
                    // against.
                    lWhere = " AND SdTransactions.AccountID IS NOT NULL " + " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> 2" +
                        " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <>  7";
                    lJoin = " LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SdAccounts") + "      (NOLOCK) ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID " +
                        " LEFT OUTER JOIN SdlAccountTypes (NOLOCK) ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = SdlAccountTypes.AccountTypeID ";
                    lSortBy = " ORDER BY " + SdlCache.GetSharedTableName("SdAccounts") + ".Name";
                    break;
            }

            // Each section puts a named subquery column in front of the shared columns. It also
            // adds a NOT NULL test on its own ID column, so charges, expenses and payments are
            // each reported apart.
            if (ChargesCheckBox.Checked)
            {
                lProductCols = "(SELECT (SdlProducts.Name + ' - ' + SdlProducts.Description) FROM SdlProducts WITH (NOLOCK) WHERE SdlProducts.ProductID = SdTransactions.ProductID) AS Product, ";
                lProducts = " AND SdTransactions.ProductID IS NOT NULL ";
                printUninvoicedHeader("Charges");
                // UninvoicedTransactions receives the combined where, join and sort. Totals are
                // printed only when it returns true. Otherwise a "No Values Returned" line takes
                // their place.
                if (UninvoicedTransactions(mStartDate, mEndDate, lProductCols, lWhere + lProducts, lJoin, lSortBy, false))
                {
                    printUninvoicedTotals();
                }
                else
                {
                    // The two row increments here leave the same blank-row gap as
                    // printUninvoicedTotals, so the next section starts at the same spacing either
                    // way.
                    mCol = 1;
                    mExcelView.setCellValue(mRow, mCol++, "No Values Returned");
                    mRow++;
                    mRow++;
                }
            }
            if (ExpensesCheckBox.Checked)
            {
                lProductCols = "(SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes WITH (NOLOCK) WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID) AS Expense, ";
                lProducts = " AND SdTransactions.ExpenseTypeID IS NOT NULL ";
                printUninvoicedHeader("Expenses");
                if (UninvoicedTransactions(mStartDate, mEndDate, lProductCols, lWhere + lProducts, lJoin, lSortBy, false))
                {
                    printUninvoicedTotals();
                }
                else
                {
                    mCol = 1;
                    mExcelView.setCellValue(mRow, mCol++, "No Values Returned");
                    mRow++;
                    mRow++;
                }
            }
            if (PaymentsCheckBox.Checked)
            {
                lProductCols = "(SELECT SdlPaymentTypes.Name FROM SdlPaymentTypes WITH (NOLOCK) WHERE SdlPaymentTypes.PaymentTypeID = SdTransactions.PaymentTypeID) AS Payment, ";
                lProducts = " AND SdTransactions.PaymentTypeID IS NOT NULL ";
                printUninvoicedHeader("Payments");
                if (UninvoicedTransactions(mStartDate, mEndDate, lProductCols, lWhere + lProducts, lJoin, lSortBy, false))
                {
                    printUninvoicedTotals();
                }
                else
                {
                    mCol = 1;
                    mExcelView.setCellValue(mRow, mCol++, "No Values Returned");
                    mRow++;
                    mRow++;
                }
            }
        }
        #endregion
    }
}
