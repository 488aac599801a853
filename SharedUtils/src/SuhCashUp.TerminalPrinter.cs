/*
 * Builds a point-of-sale cash-up report as a list of text lines for a terminal printer.
 * TerminalPrinterCashup reads each row of a ListView whose Tag holds a cash-up number and a user
 * ID. It turns each sub-item, chosen by its position, into a labelled report line and keeps
 * running totals as it goes. Category breakdowns come from mDisplayItems. Other-payment and float
 * figures come from database queries in the private helpers, which cover either one cash-up or
 * every cash-up that getConsCashUpIDs groups with it. The method also writes shared fields
 * (mUserID, mFloatAmount, mUserCashOnHand and the category-name lists) that later steps of the
 * same call read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Printing;
using JalvaVel;
using static BelraBex.Structs;
using JalvaVel.LordaliaWCF;
using System.Windows.Forms;
using System.Data;

namespace SharedUtils
{
    public partial class SuhCashUp: JalvaVel.FormTemplate
    {
         #region Public Members

        /// <summary>
        /// Returns the printable lines for the rows of pIncomingList. When pIsConsolidated is set,
        /// the lookups cover every cash-up grouped with each row's number, and a grand-total block
        /// and a float comparison follow the rows. Every report that passes the first check ends
        /// with the end-of-report marker.
        /// </summary>
        public List<string> TerminalPrinterCashup(ListView pIncomingList = null, bool pIsConsolidated = false)
        {
            // Each report line is appended here in order, so the order of the Add calls is the
            // layout of the report.
            var mReport = new List<string>();

            // Only the POS application with a loaded terminal gets a report. In any other case an
            // empty list is returned, without even the end marker.
            if (SdlDB.CurrentApp != SdlDB.SdlApps.Pos ||
                mPosTerm == null)
                return mReport;

            // A null list becomes an empty ListView, so the row loop simply runs zero times.
            if (pIncomingList == null)
                pIncomingList = new ListView();

            // These are running totals across all rows, which the consolidated block prints. The
            // posted totals add up the raw positive cell values and are negated when printed or
            // subtracted in the balance.
            decimal TotSales = 0;
            decimal TotExpense = 0;
            decimal TotRevenue = 0;
            decimal TotCash = 0;
            decimal TotCreditCard = 0;
            decimal TotPayout = 0;
            decimal TotPayment = 0;
            decimal TotBalance = 0;
            decimal TotGratuity = 0;
            decimal TotCommDues = 0;
            decimal TotPostedSales = 0;
            decimal TotPostedGratuities = 0;
            decimal TotPostedPayments = 0;
            decimal TotPostedExpenses = 0;
            decimal TotOtherPayments = 0;
            decimal TotBankTransfers = 0;
            decimal TotCashOnHand = 0;

            string PrintLine = "";
            // After the loop, CashUpNumber holds the last row's number, and the float and
            // consolidated sections below query with it.
            string CashUpNumber = "";
            DateTime CashupDate;
            int fIndex;

            foreach (ListViewItem currLine in pIncomingList.Items)
            {
                CashUpNumber = "";

                // Each row's Tag must be a KeyValuePair<int,int>, or the cast throws
                // InvalidCastException. The key is the cash-up number and the value is the user
                // shown at the top of the row. mUserID is a field, so case 9 and later readers see
                // this row's user.
                var keyValuePair = (KeyValuePair<int, int>)currLine.Tag;
                fIndex = keyValuePair.Key;
                CashUpNumber = fIndex.ToString();
                mUserID = keyValuePair.Value;

                // This date feeds both the date header and the time line in column 2.
                CashupDate = getCashUpDate(fIndex, pIsConsolidated);

                // When there is more than one row, every block, including the first, starts with
                // blank lines so the cash-ups stay apart on paper.
                if (pIncomingList.Items.Count > 1)
                    mReport.Add("\n\n");
                PrintLine = SdlCache.ActiveVenueName +
                           " " + SdlCache.ActiveVenueVATRegNo;

                // Header lines are wrapped at a width of 40 by SdlCache.WrapText. Figure lines go
                // through getPOSTotalCashupLine instead.
                mReport.Add(SdlCache.WrapText(PrintLine, 40));
                mReport.Add(SdlCache.WrapText("Cash-Ups Report", 40));
                mReport.Add(SdlCache.WrapText("Date:" + CashupDate.Date.ToString("dd MMM yyyy"), 40));

                // fIndex is reused here as the sub-item position. Each case below reads the column
                // at that position, so the column order of the ListView must match these case
                // numbers exactly.
                fIndex = 0;
                foreach (ListViewItem.ListViewSubItem currCell in currLine.SubItems)
                {
                    // Numeric columns are parsed with Convert.ToDecimal, so a cell holding empty
                    // or non-numeric text throws FormatException and stops the whole report. Most
                    // cases print a line only when the value is non-zero but still add it to the
                    // total.
                    switch (fIndex)
                    {
                        case 0:
                            // The text of column 0 is not used. This line shows the display name
                            // of the user taken from the Tag.
                            mReport.Add(SdlCache.WrapText("ID:" + SdlCache.DisplayName(mUserID), 40));
                            break;

                        case 1:
                            mReport.Add(SdlCache.WrapText("Nr:" + CashUpNumber, 40));
                            break;

                        case 2:
                            mReport.Add(SdlCache.WrapText("Time:" + CashupDate.ToString("HH:mm:ss"),40));
                            break;

                        case 3:
                            // Before the total-sales line, the sales items are broken down by
                            // category. postedCategories sums Amount per category, with null
                            // folded into "". For example, items Food 10, Food 5 and Drinks 7 give
                            // Food 15 and Drinks 7.
                            mChargesCategoriesNames = new List<string>();
                            var postedCategories =
                          mDisplayItems.Sales.Item.GroupBy(i => i.Category ?? "")
                          .ToDictionary(i => i.Key, i => i.Sum(categories => categories.Amount));
                            // mChargesCategoriesNames records the categories already handled, so
                            // each category prints once even though the loop visits every item.
                            foreach (var posted in mDisplayItems.Sales.Item)
                            {
                                if ((!string.IsNullOrEmpty(posted.Category) &&
                                    posted.Category != "Levies"))
                                {
                                    if (!mChargesCategoriesNames.Contains(posted.Category))
                                    {
                                        // Single succeeds because the dictionary keys are distinct
                                        // and this non-empty category came from the same items. A
                                        // category whose sum is zero prints nothing but is still
                                        // marked as seen.
                                        decimal amount =
                                    postedCategories.Where(g => g.Key == posted.Category)
                                    .Select(g => g.Value)
                                    .Single();
                                        if (amount != 0)
                                            mReport.Add(getPOSTotalCashupLine("- " + posted.Category, amount));
                                        mChargesCategoriesNames.Add(posted.Category);
                                    }
                                }
                                else
                                {
                                    // Items with a null or empty category, and "Levies" items,
                                    // land here and print the "Levies" sum. SingleOrDefault gives
                                    // 0 when there is no Levies key, so nothing is printed then.
                                    // The seen-check uses the item's own category value, not
                                    // "Levies".
                                    if (!mChargesCategoriesNames.Contains(posted.Category))
                                    {
                                        decimal leviesAmount =
                                    postedCategories.Where(g => g.Key == "Levies")
                                    .Select(g => g.Value)
                                    .SingleOrDefault();
                                        if (leviesAmount != 0)
                                            mReport.Add(getPOSTotalCashupLine("- Levies", leviesAmount));
                                        mChargesCategoriesNames.Add(posted.Category);
                                    }
                                }
                            }
                            // The cell holds the row's total sales, printed as a positive figure
                            // after its breakdown.
                            if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                                mReport.Add(getPOSTotalCashupLine("Total Sales", Convert.ToDecimal(currCell.Text.Trim())));
                            TotSales += Convert.ToDecimal(currCell.Text.Trim());
                            break;

                        case 4:
                            if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                                mReport.Add(getPOSTotalCashupLine("Expenses", Convert.ToDecimal(currCell.Text.Trim())));
                            TotExpense += Convert.ToDecimal(currCell.Text.Trim());
                            break;

                        case 5:
                            if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                            {
                                mReport.Add(getPOSTotalCashupLine("Revenue", Convert.ToDecimal(currCell.Text.Trim())));
                                // Revenue is added only when non-zero, which gives the same sum.
                                // The blank line closes the sales group.
                                TotRevenue += Convert.ToDecimal(currCell.Text.Trim());
                                mReport.Add("\n");
                            }
                            break;

                        case 6:
                            // Posted sales get the same per-category breakdown as column 3, taken
                            // from mDisplayItems.PostedSales. Seen names carry a "Posted " prefix,
                            // and each posted amount prints negated, so a posted Food sum of 20
                            // prints as -20.
                            mChargesPostedCategoriesNames = new List<string>();
                            var postedSalesCategories =
                          mDisplayItems.PostedSales.Item.GroupBy(i => i.Category ?? "")
                          .ToDictionary(i => i.Key, i => i.Sum(categories => categories.Amount));
                            foreach (var posted in mDisplayItems.PostedSales.Item)
                            {
                                if ((!string.IsNullOrEmpty(posted.Category) &&
                                    (posted.Category != "Levies")))
                                {
                                    if (!mChargesPostedCategoriesNames.Contains("Posted " + posted.Category))
                                    {
                                        decimal amount =
                                    postedSalesCategories.Where(g => g.Key == posted.Category)
                                    .Select(g => g.Value)
                                    .Single();
                                        if (amount != 0)
                                            mReport.Add(getPOSTotalCashupLine("- " + posted.Category, -amount));
                                        mChargesPostedCategoriesNames.Add("Posted " + posted.Category);
                                    }
                                }
                                else
                                {
                                    if (!mChargesPostedCategoriesNames.Contains("Posted " + posted.Category))
                                    {
                                        // This lookup uses the item's own category (null folded
                                        // into ""), not "Levies", with Single. The key is always
                                        // present, because the dictionary was built from these
                                        // same items.
                                        decimal leviesAmount =
                                    postedSalesCategories.Where(g => g.Key == (posted.Category ?? ""))
                                    .Select(g => g.Value)
                                    .Single();
                                        if (leviesAmount != 0)
                                            mReport.Add(getPOSTotalCashupLine("- Levies", -leviesAmount));
                                        mChargesPostedCategoriesNames.Add("Posted " + posted.Category);
                                    }
                                }
                            }
                            // The column total prints negated, but TotPostedSales keeps the
                            // positive value. The consolidated block negates it again for output.
                            if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                                mReport.Add(getPOSTotalCashupLine("Total Posted Sales", -Convert.ToDecimal(currCell.Text.Trim())));
                            TotPostedSales += Convert.ToDecimal(currCell.Text.Trim());
                            break;

                        case 7:
                            if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                            {
                                // Posted expenses, like the other posted columns, print negated.
                                // The blank line after them is added only when the value is
                                // non-zero.
                                mReport.Add(getPOSTotalCashupLine("Posted Expenses", -Convert.ToDecimal(currCell.Text.Trim())));
                                TotPostedExpenses += Convert.ToDecimal(currCell.Text.Trim());
                                mReport.Add("\n");
                            }
                            break;

                        case 8:
                            if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                                mReport.Add(getPOSTotalCashupLine("Cash", Convert.ToDecimal(currCell.Text.Trim())));
                            TotCash += Convert.ToDecimal(currCell.Text.Trim());
                            break;

                        case 9:
                            // This column's payout is shown and totalled only for users without
                            // float control. For float-controlled users, column 21 supplies the
                            // payout instead.
                            if (SdlCache.GetUserFromUserID(mUserID).FloatControl == false)
                            {
                                if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                                    mReport.Add(getPOSTotalCashupLine("Payout",
                                    Convert.ToDecimal(currCell.Text.Trim())));
                                TotPayout += Convert.ToDecimal(currCell.Text.Trim());
                            }
                            break;

                        case 10:
                            if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                                mReport.Add(getPOSTotalCashupLine("Credit Card",
                                Convert.ToDecimal(currCell.Text.Trim())));
                            TotCreditCard += Convert.ToDecimal(currCell.Text.Trim());

                            break;

                        case 11:
                            if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                                mReport.Add(getPOSTotalCashupLine("Transfer",
                                Convert.ToDecimal(currCell.Text.Trim())));
                            TotBankTransfers += Convert.ToDecimal(currCell.Text.Trim());
                            break;

                        // Column 12 is a combined other-payments figure. When it is non-zero, it
                        // is itemised from getAllOtherPayments for this row's cash-up, and the
                        // cell value, not the itemised sum, goes into the total.
                        case 12:
                            if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                            {
                                var otherPayments = new List<OtherPayments>();
                                otherPayments = getAllOtherPayments(keyValuePair.Key, pIsConsolidated);
                                if (otherPayments != null)
                                {
                                    foreach (var otherPayment in otherPayments)
                                    {
                                        // An itemised line prints once for each entry in
                                        // SdlCache.Payments with the same ID. Payment types absent
                                        // from the cache are not printed.
                                        foreach (var paymentType in SdlCache.Payments)
                                        {
                                            if (otherPayment.PaymentID == paymentType.PaymentTypeID)
                                            {
                                                mReport.Add(getPOSTotalCashupLine(
                                                otherPayment.Description, otherPayment.Amount));
                                            }
                                        }
                                    }
                                }
                                TotOtherPayments += Convert.ToDecimal(currCell.Text.Trim());
                            }
                            break;

                        case 13:
                            if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                                mReport.Add(getPOSTotalCashupLine("Total Payments", Convert.ToDecimal(currCell.Text.Trim())));
                            // Column 13 is the row's total payments. The consolidated Total
                            // Balance uses its sum.
                            TotPayment += Convert.ToDecimal(currCell.Text.Trim());
                            break;

                        case 14:
                            if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                            {
                                mReport.Add(getPOSTotalCashupLine("Posted Payments", -Convert.ToDecimal(currCell.Text.Trim())));
                                TotPostedPayments += Convert.ToDecimal(currCell.Text.Trim());
                                mReport.Add("\n");
                            }
                            break;

                        case 15:
                            if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                            {
                                mReport.Add(getPOSTotalCashupLine("Gratuities", Convert.ToDecimal(currCell.Text.Trim())));
                            }
                            TotGratuity += Convert.ToDecimal(currCell.Text.Trim());
                            break;

                        case 16:
                            if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                            {
                                mReport.Add(getPOSTotalCashupLine("Posted Gratuities",
                                    -Convert.ToDecimal(currCell.Text.Trim())));
                                TotPostedGratuities += Convert.ToDecimal(currCell.Text.Trim());
                                mReport.Add("\n");
                            }
                            break;

                        case 17:
                            // Balance is always printed, zero included, and closes the payments
                            // group.
                            mReport.Add(getPOSTotalCashupLine("Balance", Convert.ToDecimal(currCell.Text.Trim())));
                            TotBalance += Convert.ToDecimal(currCell.Text.Trim());
                            mReport.Add("\n");
                            break;

                        case 18:
                            if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                            {
                                // Commission is printed and totalled only when non-zero, followed
                                // by its own blank line.
                                mReport.Add(getPOSTotalCashupLine("Employee Commissions", Convert.ToDecimal(currCell.Text.Trim())));
                                TotCommDues += Convert.ToDecimal(currCell.Text.Trim());
                                mReport.Add("\n");
                            }
                            break;

                        case 19:
                            if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                            {
                                // Column 19 is the float received. A non-zero value opens the
                                // cash-control section and sets mFloatAmount, which gates columns
                                // 20 to 23 and the float-declared table after the loop. When the
                                // cell is zero, mFloatAmount keeps the value it already held.
                                mReport.Add(getPOSFloatCashupLine("Cash Control", "", ""));
                                if (Convert.ToDecimal(currCell.Text.Trim()) != 0)
                                    mReport.Add(getPOSTotalCashupLine("Float Received",
                                    Convert.ToDecimal(currCell.Text.Trim())));
                                mFloatAmount = Convert.ToDecimal(currCell.Text.Trim());
                            }
                            break;

                        case 20:
                            // Cash under float control prints only inside the cash-control section
                            // and is not added to any total.
                            if (mFloatAmount != 0 &&
                                Convert.ToDecimal(currCell.Text.Trim()) != 0)
                                mReport.Add(getPOSTotalCashupLine("Cash",
                                    Convert.ToDecimal(currCell.Text.Trim())));
                            break;

                        case 21:
                            if (mFloatAmount != 0 &&
                                Convert.ToDecimal(currCell.Text.Trim()) != 0)
                                mReport.Add(getPOSTotalCashupLine("Payout",
                                    Convert.ToDecimal(currCell.Text.Trim())));
                            // The payout is added to TotPayout whatever the value of mFloatAmount,
                            // so it joins any column-9 payouts in the consolidated total.
                            TotPayout += Convert.ToDecimal(currCell.Text.Trim());
                            break;

                        case 22:
                            if (mFloatAmount != 0 &&
                                Convert.ToDecimal(currCell.Text.Trim()) != 0)
                                mReport.Add(getPOSTotalCashupLine("Cash On Hand",
                                Convert.ToDecimal(currCell.Text.Trim())));
                            // Cash on hand is added to its total even when no float was received.
                            TotCashOnHand += Convert.ToDecimal(currCell.Text.Trim());

                            break;

                        case 23:
                            if (mFloatAmount != 0)
                            {
                                // The sign is flipped for display. A cell of -12.50 prints
                                // "Short:" 12.50, a cell of 5.00 prints "Over:" -5.00, and zero
                                // prints nothing.
                                if (Convert.ToDecimal(currCell.Text) < 0)
                                    mReport.Add(getPOSTotalCashupLine("Short:",
                                    -Convert.ToDecimal(currCell.Text.Trim())));
                                else if (Convert.ToDecimal(currCell.Text) > 0)
                                    mReport.Add(getPOSTotalCashupLine("Over:",
                                    -Convert.ToDecimal(currCell.Text.Trim())));
                            }
                            break;
                    }
                    // This moves to the next column. Columns past 23 match no case and are
                    // ignored.
                    fIndex++;
                }
            }

            // After all rows, a non-zero float leads to a table comparing what the user declared
            // with the system's figures, using the last row's cash-up number. For consolidated
            // reports the data is loaded here, but the table is printed only in the consolidated
            // block.
            if (mFloatAmount != 0)
            {
                mUserCashOnHand = SdlDB.DBServer.LoadUserCashPayments(
                Convert.ToInt32(CashUpNumber), pIsConsolidated);
                if (mUserCashOnHand != null && !pIsConsolidated)
                {
                    mReport.Add("\n");
                    // cashDown sums every declared amount except the "Total Cash on Hand" line.
                    // systemTotals sums only the computer amounts of lines that are printed.
                    decimal cashDown = 0;
                    decimal systemTotals = 0;
                    decimal amount = 0;

                    // The header names the two figure columns: the amount entered by the user and
                    // the amount computed by the system.
                    mReport.Add(getPOSFloatCashupLine("Float Declared", "User Entered", "Computer"));
                    foreach (var line in mUserCashOnHand)
                    {
                        if (line.Name != "Total Cash on Hand")
                        {
                            // A positive PaymentTypeID takes its computer amount from
                            // getPaymentAmount for that type. A negative ID is looked up by name
                            // through getClosedToAmount. An ID of zero adds only its declared
                            // amount to cashDown.
                            if (line.PaymentTypeID > 0)
                            {
                                foreach (var paymentType in SdlCache.Payments)
                                {
                                    if (line.PaymentTypeID == paymentType.PaymentTypeID)
                                    {
                                        amount = getPaymentAmount(paymentType.PaymentTypeID, Convert.ToInt32(CashUpNumber),
                                                                  pIsConsolidated);
                                        // A line is printed when either the computed or the
                                        // declared amount is non-zero, as judged by
                                        // SdlCache.IsZero.
                                        if (!(SdlCache.IsZero(amount)) ||
                                            !SdlCache.IsZero(line.Amount))

                                        {
                                            mReport.Add(getPOSFloatCashupLine(line.Name,
                                                        line.Amount.ToString("0.00"),
                                                        amount.ToString("0.00")));
                                            systemTotals += amount;
                                        }
                                    }
                                }
                            }
                            if (line.PaymentTypeID < 0)
                            {
                                amount = getClosedToAmount(line.Name, Convert.ToInt32(CashUpNumber), pIsConsolidated);
                                if (!SdlCache.IsZero(amount) ||
                                            !SdlCache.IsZero(line.Amount))

                                {
                                    mReport.Add(getPOSFloatCashupLine(line.Name,
                                                line.Amount.ToString("0.00"),
                                                amount.ToString("0.00")));
                                    systemTotals += amount;
                                }
                            }
                            cashDown += line.Amount;
                        }
                    }
                    mReport.Add(getPOSFloatCashupLine("Total",
                            cashDown.ToString("0.00"),
                            systemTotals.ToString("0.00")));
                    // Difference is declared minus computed. For example, declared 100.00 against
                    // computer 95.50 prints 4.50, and a negative result means less was declared
                    // than the system recorded.
                    mReport.Add(getPOSFloatCashupLine("Difference",
                            (cashDown - systemTotals).ToString("0.00"), ""));
                    mReport.Add("\n\n");
                }
            }


            // Consolidated reports end with grand totals over all rows, each printed only when
            // non-zero, followed by the float comparison.
            if (pIsConsolidated)
            {
                mReport.Add("\n");
                
                if (TotSales != 0)
                    mReport.Add(getPOSTotalCashupLine("Total Sales", TotSales));
                if (TotExpense != 0)
                    mReport.Add(getPOSTotalCashupLine("Total Expenses", TotExpense));
                if (TotRevenue != 0)
                    mReport.Add(getPOSTotalCashupLine("Total Revenue", TotRevenue));
                if (TotPostedSales != 0)
                    mReport.Add(getPOSTotalCashupLine("Total Posted Sales", -TotPostedSales));
                if (TotPostedExpenses != 0)
                    mReport.Add(getPOSTotalCashupLine("Total Posted Expenses", -TotPostedExpenses));
                if (TotCash != 0)
                    mReport.Add(getPOSTotalCashupLine("Total Cash", TotCash));
                if (TotCreditCard != 0)
                    mReport.Add(getPOSTotalCashupLine("Total Credit Card", TotCreditCard));
                if (TotOtherPayments != 0)
                    mReport.Add(getPOSTotalCashupLine("Total Other Payments", TotOtherPayments));
                if (TotBankTransfers != 0)
                    mReport.Add(getPOSTotalCashupLine("Total Bank Transfer", TotBankTransfers));
                if (TotPayment != 0)
                    mReport.Add(getPOSTotalCashupLine("Total Payments", TotPayment));
                if (TotPostedPayments != 0)
                    mReport.Add(getPOSTotalCashupLine("Total Posted Payments", -TotPostedPayments));
                if (TotGratuity != 0)
                    mReport.Add(getPOSTotalCashupLine("Total Gratuities", TotGratuity));
                if (TotPostedGratuities != 0)
                    mReport.Add(getPOSTotalCashupLine("Total Posted Grat", -TotPostedGratuities));
                // Total Balance is always printed and is recomputed here rather than summed from
                // column 17. For example, revenue 100, payments 50 and gratuities 10, less posted
                // sales 20 and posted payments 5, give 160 - 25 = 135.
                mReport.Add(getPOSTotalCashupLine("Total Balance",
                    (TotRevenue + TotPayment + TotGratuity)
                    - (TotPostedSales + TotPostedExpenses + TotPostedPayments + TotPostedGratuities)));

                if (TotPayout != 0)
                    mReport.Add(getPOSTotalCashupLine("Total Payouts", TotPayout));
                if (TotCommDues != 0)
                    mReport.Add(getPOSTotalCashupLine("Total Commission Due", TotCommDues));
                // With no rows, CashUpNumber stays empty and the lookup is skipped, so
                // Convert.ToInt32 never sees an empty string.
                mUserCashOnHand = CashUpNumber == "" ? null : SdlDB.DBServer.LoadUserCashPayments(
                    Convert.ToInt32(CashUpNumber), pIsConsolidated);
                // This is the same declared-versus-computer table as in the single cash-up case.
                // Here the lookups cover every grouped cash-up.
                if (mUserCashOnHand != null)
                {
                    mReport.Add("\n");
                    decimal cashDown = 0;
                    decimal systemTotals = 0;
                    decimal amount = 0;

                    mReport.Add(getPOSFloatCashupLine("Float Declared", "User Entered", "Computer"));
                    foreach (var line in mUserCashOnHand)
                    {
                        if (line.Name != "Total Cash on Hand")
                        {
                            if (line.PaymentTypeID > 0)
                            {
                                foreach (var paymentType in SdlCache.Payments)
                                {
                                    if (line.PaymentTypeID == paymentType.PaymentTypeID)
                                    {
                                        amount = getPaymentAmount(paymentType.PaymentTypeID, Convert.ToInt32(CashUpNumber),
                                                                  pIsConsolidated);
                                        if (!(SdlCache.IsZero(amount)) ||
                                            !SdlCache.IsZero(line.Amount))
                                        {
                                            mReport.Add(getPOSFloatCashupLine(line.Name,
                                                        line.Amount.ToString("0.00"),
                                                        amount.ToString("0.00")));
                                            systemTotals += amount;
                                        }
                                    }
                                }
                            }
                            if (line.PaymentTypeID < 0)
                            {
                                amount = getClosedToAmount(line.Name, Convert.ToInt32(CashUpNumber), pIsConsolidated);
                                if (!SdlCache.IsZero(amount) ||
                                            !SdlCache.IsZero(line.Amount))
                                {
                                    mReport.Add(getPOSFloatCashupLine(line.Name,
                                                line.Amount.ToString("0.00"),
                                                amount.ToString("0.00")));
                                    systemTotals += amount;
                                }
                            }
                            cashDown += line.Amount;
                        }
                    }
                    mReport.Add(getPOSFloatCashupLine("Total",
                            cashDown.ToString("0.00"),
                            systemTotals.ToString("0.00")));
                    mReport.Add(getPOSFloatCashupLine("Difference",
                            (cashDown - systemTotals).ToString("0.00"), ""));
                }
                mReport.Add("\n\n");
            }
            // Ten spaces of padding indent the closing marker.
            mReport.Add("".PadRight(10) + "-- End of Report --");
            return mReport;
        }
        #endregion
        #region Private Methods


        /// <summary>
        /// Sums the transactions of one payment type made by float-controlled users. It covers one
        /// cash-up, or every cash-up grouped with it when pConsolidated is set.
        /// </summary>
        private decimal getPaymentAmount(int payTypeID, int cashupID, bool pConsolidated = false)
        {
            string lCashupIDs = "";
            // getConsCashUpIDs gives the grouped cash-up numbers, and GetCashupString turns them
            // into the text placed inside the IN clause.
            if (pConsolidated)
                lCashupIDs = GetCashupString(getConsCashUpIDs(cashupID));

            decimal amount = 0;
            string sql = "SELECT SUM (Amount) FROM SdTransactions WHERE " +
                          "PaymentTypeID=" + payTypeID.ToString() +
                          " AND UserID IN (SELECT UserID FROM SdUsers" +
                          " (NOLOCK) WHERE FloatControl=" + SdlDB.SQLBoolean(true) + ")";
            if (pConsolidated)
                sql += " AND CashUpNumber in (" + lCashupIDs + " )";
            else
                sql += " AND CashUpNumber=" + cashupID.ToString();

            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
            // The SUM query returns one row, and the loop keeps the value read from it. If no row
            // comes back, amount stays 0.
            foreach (DataRow dr in dt.Rows)
            {
                amount = SdlDB.SQLGetDecimal(dr[0]);
            }
            // A positive sum is returned negated for every type except 20, so 150.00 comes back as
            // -150.00. Negative sums and type 20 are returned unchanged.
            if (amount > 0 && payTypeID != 20)
                amount *= -1;

            return amount;
        }

        /// <summary>
        /// Returns one OtherPayments for each payment type used in the cash-up or consolidated set,
        /// excluding the listed types. Each entry carries the summed amount and the type's name.
        /// </summary>
        private List<OtherPayments> getAllOtherPayments(int pCashupID, bool pIsConsolidated)
        {
            var lOtherPayments = new List<OtherPayments>();
            int lPaymentID;
            decimal lAmount;
            string lDesc;

            // The name comes from a correlated subquery keyed on PaymentTypeID, so grouping by
            // that column alone is enough.
            string sql = "SELECT PaymentTypeID, SUM(Amount), " +
                                  "(SELECT Name FROM SdlPaymentTypes PT WHERE T.PaymentTypeID = PT.PaymentTypeID) " +
                                  "FROM SdTransactions T WITH " +
                                  " (NOLOCK) WHERE ";
            if (pIsConsolidated)
            {
                string lCashupIDs = GetCashupString(getConsCashUpIDs(pCashupID));
                sql += " CashUpNumber IN (" + lCashupIDs + " )";
            }
            else
                sql += " CashUpNumber = " + pCashupID.ToString();

            // Types in this list are never itemised. The rows come back one per remaining type,
            // ordered by PaymentTypeID.
            sql += " AND PaymentTypeID NOT IN " +
                                 "(" + 1.ToString() + "," + 2.ToString() + "," + 17.ToString() + "," +
                                 4.ToString() + ","
                                 + 8.ToString() + ","
                                 + 9.ToString() + ","
                                 + 20.ToString() + ") "
                                 + "GROUP BY PaymentTypeID ORDER BY PaymentTypeID";

            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
            foreach (DataRow dr in dt.Rows)
            {
                lPaymentID = SdlDB.SQLGetId(dr[0]);
                lAmount = SdlDB.SQLGetDecimal(dr[1]);
                lDesc = SdlDB.SQLGetString(dr[2]);
                // Each row becomes a new OtherPayments with no filtering here. The report itself
                // later keeps only types found in SdlCache.Payments.
                var objOtherPayment = new OtherPayments()
                {
                    PaymentID = lPaymentID,
                    Amount = lAmount,
                    Description = lDesc
                };

                lOtherPayments.Add(objOtherPayment);
            }
            return lOtherPayments;
        }

        /// <summary>
        /// Returns the sum of the Total column of SXCashUps for one cash-up or for the consolidated
        /// set, built in the same way as the other lookups. It returns 0 when no row comes back.
        /// </summary>
        private decimal getCashDenominations(int pCashUpID, bool pIsConsolidated)
        {
            string lCashupIDs = "";
            if (pIsConsolidated)
                lCashupIDs = GetCashupString(getConsCashUpIDs(pCashUpID));

            decimal amount = 0;
            string sql = "";

            sql = "SELECT SUM(Total) FROM SXCashUps ";
            if (pIsConsolidated)
                sql += " WHERE CashUpNumber in (" + lCashupIDs + " )";
            else
                sql += " WHERE CashUpNumber=" + pCashUpID.ToString();

            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
            foreach (DataRow dr in dt.Rows)
            {
                amount = SdlDB.SQLGetDecimal(dr[0]);
            }
            return amount;
        }
        #endregion
    }
}
