/*
 * Builds the row list for a tree-like list view in which a clicked header row is toggled between
 * collapsed and expanded. The method walks mItems in order and copies rows into a new list. Along
 * the way it flips the clicked header's "+"/"-" marker. When the header is expanding, it inserts
 * freshly built detail rows from the matching collection in mDisplayItems right after that header.
 * Rows that are existing details of the clicked header are dropped. A detail row is tied to its
 * header only by a tag Description of the form "header - TransactionID"; later calls use that
 * prefix to find and remove those rows. The caller receives the result through pItems, while
 * header text is edited in place on the ListViewItem objects that mItems already holds.
 */
using JalvaVel;
using System;
using System.Collections.Generic;

namespace SharedUtils
{
    public partial class SuhCashUp : FormTemplate
    {
        /// <summary>
        /// pItem is the row that was clicked, and its Tag must hold a TagStruct, because the cast
        /// and the later reads of Tag.Description depend on it. The result is the rows of mItems in
        /// their existing order, with detail rows inserted directly beneath an expanding header.
        /// Example: if mItems is [Sales "+", Expenses "-", Expenses - 7, Expenses - 9], clicking
        /// Sales yields [Sales "-", the sales details, Expenses "-", Expenses - 7, Expenses - 9].
        /// Clicking Expenses instead yields [Sales "+", Expenses "+"].
        /// </summary>
        private void printCashupData(System.Windows.Forms.ListViewItem pItem, out List<System.Windows.Forms.ListViewItem> pItems)
        {
            // The out parameter is assigned before anything else, so every path returns a list.
            // Each call creates a new list, and mItems itself is neither reordered nor resized
            // here.
            pItems = new List<System.Windows.Forms.ListViewItem>();
            // oItem points at the same ListViewItem object as the loop variable, not a copy. Any
            // text change made through it is therefore also visible in the row that mItems holds.
            System.Windows.Forms.ListViewItem oItem = null;
            // The clicked row's Description is the key that every row in mItems is compared
            // against. Its pType is also consulted by the Sales and charge-category sections.
            TagStruct Tag = (TagStruct)pItem.Tag;

            // Output order follows mItems exactly. The only new rows are detail rows, and they are
            // appended at the point where their header is reached.
            foreach (System.Windows.Forms.ListViewItem Item in mItems)
            {
                // Rows with a null Tag skip every comparison below and are copied to the output
                // unchanged, in their current position.
                if (Item.Tag != null)
                {
                    // Every non-null Tag in mItems has to be a TagStruct, otherwise this cast
                    // throws and no list is produced.
                    TagStruct ItemTag = (TagStruct)Item.Tag;
                    // Rows are matched by Description text alone. If several rows share the
                    // clicked row's Description, each one is toggled, and each expanding one gets
                    // its own copy of the detail rows.
                    if (ItemTag.Description == Tag.Description)
                    {
                        // A leading "+" marks a header whose details are not currently shown. It
                        // is turned into "-" and the details are built below. Any other
                        // first-column text takes the collapse branch further down.
                        if (Item.SubItems[0].Text.StartsWith("+"))
                        {
                            oItem = Item;
                            // string.Replace swaps every "+" in the first column, not only a
                            // leading one. For a plain marker, "+" simply becomes "-".
                            oItem.SubItems[0].Text = oItem.SubItems[0].Text.Replace("+", "-");
                            // The header is added before any detail row, so all details land
                            // directly under it in the output list.
                            pItems.Add(oItem);

                            // This block runs only when Sales has at least one item and the
                            // header's Description is exactly "Sales". Unlike the category loop
                            // below, it lists every sales item without filtering on Category.
                            if (mDisplayItems.Sales.Item != null && mDisplayItems.Sales.Item.Count > 0 && Tag.Description == "Sales")
                            {
                                // Items are visited in list order, so the detail rows keep the
                                // order of mDisplayItems.Sales.Item.
                                for (int iCount = 0; iCount < mDisplayItems.Sales.Item.Count; iCount++)
                                {
                                    // This test reads the header's tag, not the sales item.
                                    // Because of that, either every sales item is added or none
                                    // is, depending only on whether the header was tagged as
                                    // Charge.
                                    if (Tag.pType == CashupTranType.Charge)
                                    {
                                        // The two leading spaces indent the detail row under its
                                        // header in the first column, which holds CaptDate.
                                        System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.Sales.Item[iCount].CaptDate != "" ? mDisplayItems.Sales.Item[iCount].CaptDate : string.Empty));
                                        TagStruct cTag = new TagStruct();
                                        // The child Description is the header text, " - ", then
                                        // the TransactionID. For example, header "Sales" and
                                        // TransactionID 1042 give "Sales - 1042". The prefix test
                                        // at the end of the loop relies on this exact form to find
                                        // and drop these rows later.
                                        cTag.Description = Tag.Description + " - " + mDisplayItems.Sales.Item[iCount].TransactionID.ToString();
                                        // In this block pType stays Charge even for reversal
                                        // items. Only the ForeColor set below tells them apart.
                                        cTag.pType = CashupTranType.Charge;
                                        cTag.AccountID = mDisplayItems.Sales.Item[iCount].AccountID;
                                        cItem.Tag = cTag;
                                        // Every detail row shares the single font object held in
                                        // mFont.
                                        cItem.Font = mFont;
                                        // Sub-items are appended in a fixed column order after
                                        // CaptDate: EffDate, BankDate, ReservationID, Table,
                                        // Invoice, ProductName, DescriptionComments, Amount, forex
                                        // amount, Guest, UserName, OriginalUser. That makes
                                        // thirteen columns per row, and every section below has to
                                        // keep the same order to line up.
                                        cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].EffDate != "" ? mDisplayItems.Sales.Item[iCount].EffDate : string.Empty);
                                        cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].BankDate != "" ? mDisplayItems.Sales.Item[iCount].BankDate : string.Empty);
                                        cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].ReservationID != "" ? mDisplayItems.Sales.Item[iCount].ReservationID : string.Empty);
                                        cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].Table != "" ? mDisplayItems.Sales.Item[iCount].Table : string.Empty);
                                        cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].Invoice != "" ? mDisplayItems.Sales.Item[iCount].Invoice : string.Empty);
                                        cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].ProductName);
                                        cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].DescriptionComments);
                                        // The "0.00" format always prints two decimals; for
                                        // example, 7 becomes "7.00" and 12.5 becomes "12.50".
                                        cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].Amount.ToString("0.00"));
                                        // The currency symbol is prepended with no space, so
                                        // symbol "$" and 3.2 give "$3.20". A null symbol
                                        // concatenates as nothing and leaves only the number.
                                        cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].ForexCurrSymbol + mDisplayItems.Sales.Item[iCount].ForexAmount.ToString("0.00"));
                                        cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].Guest);
                                        cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].UserName);
                                        cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].OriginalUser);
                                        // Reversals are shown in red, and ordinary sales in dark
                                        // green.
                                        cItem.ForeColor = mDisplayItems.Sales.Item[iCount].IsReversal ? System.Drawing.Color.Red : System.Drawing.Color.DarkGreen;

                                        // Each sales item becomes exactly one detail row.
                                        pItems.Add(cItem);
                                    }
                                }
                            }

                            // A header whose Description equals one of the names in
                            // mChargesCategoriesNames, and whose tag is Charge, gets only the
                            // sales items of that category. Names that match no header add
                            // nothing.
                            foreach (string Category in mChargesCategoriesNames)
                            {
                                //Sales
                                if (mDisplayItems.Sales.Item != null && mDisplayItems.Sales.Item.Count > 0 && Tag.Description == Category && Tag.pType == CashupTranType.Charge)
                                {
                                    // Every sales item is scanned once for each category name, so
                                    // the work grows with the number of names times the number of
                                    // items.
                                    for (int iCount = 0; iCount < mDisplayItems.Sales.Item.Count; iCount++)
                                    {
                                        // The comparison uses ==, which is an exact,
                                        // case-sensitive match between the category name and the
                                        // item's Category.
                                        if (Category == mDisplayItems.Sales.Item[iCount].Category)
                                        {
                                            // The layout is the same as in the Sales block: an
                                            // indented CaptDate first, then the shared column
                                            // order.
                                            System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.Sales.Item[iCount].CaptDate != "" ? mDisplayItems.Sales.Item[iCount].CaptDate : string.Empty));
                                            TagStruct cTag = new TagStruct();
                                            // The "header - TransactionID" form is kept here too,
                                            // so collapsing this category header removes exactly
                                            // these rows.
                                            cTag.Description = Tag.Description + " - " + mDisplayItems.Sales.Item[iCount].TransactionID.ToString();
                                            // Unlike the Sales block, here pType follows the item.
                                            // Reversals are tagged Reversal and everything else is
                                            // tagged Charge.
                                            cTag.pType = mDisplayItems.Sales.Item[iCount].IsReversal ? CashupTranType.Reversal : CashupTranType.Charge;
                                            cTag.AccountID = mDisplayItems.Sales.Item[iCount].AccountID;
                                            cItem.Tag = cTag;
                                            cItem.Font = mFont;
                                            cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].EffDate != "" ? mDisplayItems.Sales.Item[iCount].EffDate : string.Empty);
                                            cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].BankDate != "" ? mDisplayItems.Sales.Item[iCount].BankDate : string.Empty);
                                            cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].ReservationID != "" ? mDisplayItems.Sales.Item[iCount].ReservationID : string.Empty);
                                            cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].Table != "" ? mDisplayItems.Sales.Item[iCount].Table : string.Empty);
                                            cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].Invoice != "" ? mDisplayItems.Sales.Item[iCount].Invoice : string.Empty);
                                            cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].ProductName);
                                            cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].DescriptionComments);
                                            cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].Amount.ToString("0.00"));
                                            cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].ForexCurrSymbol + mDisplayItems.Sales.Item[iCount].ForexAmount.ToString("0.00"));
                                            cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].Guest);
                                            cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].UserName);
                                            cItem.SubItems.Add(mDisplayItems.Sales.Item[iCount].OriginalUser);
                                            // Reversals are shown in red, and other category sales
                                            // in dark green.
                                            cItem.ForeColor = mDisplayItems.Sales.Item[iCount].IsReversal ? System.Drawing.Color.Red : System.Drawing.Color.DarkGreen;

                                            pItems.Add(cItem);
                                        }
                                    }
                                }
                            }

                            //Expenses
                            if (mDisplayItems.Expenses.Item != null && mDisplayItems.Expenses.Item.Count > 0 && Tag.Description == "Expenses")
                            {
                                // This block runs for the header "Expenses" only, and lists every
                                // expense item with no category filter.
                                for (int iCount = 0; iCount < mDisplayItems.Expenses.Item.Count; iCount++)
                                {
                                    // The indented CaptDate is followed by the same
                                    // thirteen-column layout used above.
                                    System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.Expenses.Item[iCount].CaptDate != "" ? mDisplayItems.Expenses.Item[iCount].CaptDate : string.Empty));
                                    TagStruct cTag = new TagStruct();
                                    cTag.Description = Tag.Description + " - " + mDisplayItems.Expenses.Item[iCount].TransactionID.ToString();
                                    // Expense rows are tagged Payment, or Reversal when the item
                                    // is a reversal.
                                    cTag.pType = mDisplayItems.Expenses.Item[iCount].IsReversal ? CashupTranType.Reversal : CashupTranType.Payment;
                                    cTag.AccountID = mDisplayItems.Expenses.Item[iCount].AccountID;
                                    cItem.Tag = cTag;
                                    cItem.Font = mFont;
                                    cItem.SubItems.Add(mDisplayItems.Expenses.Item[iCount].EffDate != "" ? mDisplayItems.Expenses.Item[iCount].EffDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Expenses.Item[iCount].BankDate != "" ? mDisplayItems.Expenses.Item[iCount].BankDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Expenses.Item[iCount].ReservationID != "" ? mDisplayItems.Expenses.Item[iCount].ReservationID : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Expenses.Item[iCount].Table != "" ? mDisplayItems.Expenses.Item[iCount].Table : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Expenses.Item[iCount].Invoice != "" ? mDisplayItems.Expenses.Item[iCount].Invoice : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Expenses.Item[iCount].ProductName);
                                    cItem.SubItems.Add(mDisplayItems.Expenses.Item[iCount].DescriptionComments);
                                    // Expense amounts keep the sign stored on the item; only the
                                    // posted sections further down negate them.
                                    cItem.SubItems.Add(mDisplayItems.Expenses.Item[iCount].Amount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.Expenses.Item[iCount].ForexCurrSymbol + mDisplayItems.Expenses.Item[iCount].ForexAmount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.Expenses.Item[iCount].Guest);
                                    cItem.SubItems.Add(mDisplayItems.Expenses.Item[iCount].UserName);
                                    cItem.SubItems.Add(mDisplayItems.Expenses.Item[iCount].OriginalUser);
                                    // Reversals are shown in red, and expenses in orange.
                                    cItem.ForeColor = mDisplayItems.Expenses.Item[iCount].IsReversal ? System.Drawing.Color.Red : System.Drawing.Color.Orange;

                                    pItems.Add(cItem);
                                }
                            }

                            //Returns
                            if (mDisplayItems.Returns.Item != null && mDisplayItems.Returns.Item.Count > 0 && Tag.Description == "Returns")
                            {
                                // This block runs for the header "Returns" and lists every return
                                // item.
                                for (int iCount = 0; iCount < mDisplayItems.Returns.Item.Count; iCount++)
                                {
                                    System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.Returns.Item[iCount].CaptDate != "" ? mDisplayItems.Returns.Item[iCount].CaptDate : string.Empty));
                                    TagStruct cTag = new TagStruct();
                                    cTag.Description = Tag.Description + " - " + mDisplayItems.Returns.Item[iCount].TransactionID.ToString();
                                    // Return rows get their own Return type, or Reversal for
                                    // reversed items.
                                    cTag.pType = mDisplayItems.Returns.Item[iCount].IsReversal ? CashupTranType.Reversal : CashupTranType.Return;
                                    cTag.AccountID = mDisplayItems.Returns.Item[iCount].AccountID;
                                    cItem.Tag = cTag;
                                    cItem.Font = mFont;
                                    cItem.SubItems.Add(mDisplayItems.Returns.Item[iCount].EffDate != "" ? mDisplayItems.Returns.Item[iCount].EffDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Returns.Item[iCount].BankDate != "" ? mDisplayItems.Returns.Item[iCount].BankDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Returns.Item[iCount].ReservationID != "" ? mDisplayItems.Returns.Item[iCount].ReservationID : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Returns.Item[iCount].Table != "" ? mDisplayItems.Returns.Item[iCount].Table : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Returns.Item[iCount].Invoice != "" ? mDisplayItems.Returns.Item[iCount].Invoice : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Returns.Item[iCount].ProductName);
                                    cItem.SubItems.Add(mDisplayItems.Returns.Item[iCount].DescriptionComments);
                                    cItem.SubItems.Add(mDisplayItems.Returns.Item[iCount].Amount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.Returns.Item[iCount].ForexCurrSymbol + mDisplayItems.Returns.Item[iCount].ForexAmount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.Returns.Item[iCount].Guest);
                                    cItem.SubItems.Add(mDisplayItems.Returns.Item[iCount].UserName);
                                    cItem.SubItems.Add(mDisplayItems.Returns.Item[iCount].OriginalUser);
                                    // Returns are the only section drawn in purple, with red
                                    // reserved for reversals.
                                    cItem.ForeColor = mDisplayItems.Returns.Item[iCount].IsReversal ? System.Drawing.Color.Red : System.Drawing.Color.Purple;

                                    pItems.Add(cItem);
                                }
                            }

                            //Gratuities
                            if (mDisplayItems.Gratuities.Item != null && mDisplayItems.Gratuities.Item.Count > 0 && Tag.Description == "Gratuities")
                            {
                                // This block runs for the header "Gratuities" and lists every
                                // gratuity item.
                                for (int iCount = 0; iCount < mDisplayItems.Gratuities.Item.Count; iCount++)
                                {
                                    System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.Gratuities.Item[iCount].CaptDate != "" ? mDisplayItems.Gratuities.Item[iCount].CaptDate : string.Empty));
                                    TagStruct cTag = new TagStruct();
                                    cTag.Description = Tag.Description + " - " + mDisplayItems.Gratuities.Item[iCount].TransactionID.ToString();
                                    // Gratuities are tagged Payment, the same as expenses, or
                                    // Reversal for reversed items.
                                    cTag.pType = mDisplayItems.Gratuities.Item[iCount].IsReversal ? CashupTranType.Reversal : CashupTranType.Payment;
                                    cTag.AccountID = mDisplayItems.Gratuities.Item[iCount].AccountID;
                                    cItem.Tag = cTag;
                                    cItem.Font = mFont;
                                    cItem.SubItems.Add(mDisplayItems.Gratuities.Item[iCount].EffDate != "" ? mDisplayItems.Gratuities.Item[iCount].EffDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Gratuities.Item[iCount].BankDate != "" ? mDisplayItems.Gratuities.Item[iCount].BankDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Gratuities.Item[iCount].ReservationID != "" ? mDisplayItems.Gratuities.Item[iCount].ReservationID : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Gratuities.Item[iCount].Table != "" ? mDisplayItems.Gratuities.Item[iCount].Table : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Gratuities.Item[iCount].Invoice != "" ? mDisplayItems.Gratuities.Item[iCount].Invoice : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Gratuities.Item[iCount].ProductName);
                                    cItem.SubItems.Add(mDisplayItems.Gratuities.Item[iCount].DescriptionComments);
                                    cItem.SubItems.Add(mDisplayItems.Gratuities.Item[iCount].Amount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.Gratuities.Item[iCount].ForexCurrSymbol + mDisplayItems.Gratuities.Item[iCount].ForexAmount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.Gratuities.Item[iCount].Guest);
                                    cItem.SubItems.Add(mDisplayItems.Gratuities.Item[iCount].UserName);
                                    cItem.SubItems.Add(mDisplayItems.Gratuities.Item[iCount].OriginalUser);
                                    // Gratuities share the orange colour with expenses and
                                    // commissions, and reversals stay red.
                                    cItem.ForeColor = mDisplayItems.Gratuities.Item[iCount].IsReversal ? System.Drawing.Color.Red : System.Drawing.Color.Orange;

                                    pItems.Add(cItem);
                                }
                            }

                            //Commisions
                            if (mDisplayItems.EmployeeCommissions.Item != null && mDisplayItems.EmployeeCommissions.Item.Count > 0 && Tag.Description == "Employee Commissions")
                            {
                                // The header text has to be exactly "Employee Commissions" for
                                // this block to run.
                                for (int iCount = 0; iCount < mDisplayItems.EmployeeCommissions.Item.Count; iCount++)
                                {
                                    System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.EmployeeCommissions.Item[iCount].CaptDate != "" ? mDisplayItems.EmployeeCommissions.Item[iCount].CaptDate : string.Empty));
                                    TagStruct cTag = new TagStruct();
                                    cTag.Description = Tag.Description + " - " + mDisplayItems.EmployeeCommissions.Item[iCount].TransactionID.ToString();
                                    // Commissions are tagged Payment, or Reversal for reversed
                                    // items.
                                    cTag.pType = mDisplayItems.EmployeeCommissions.Item[iCount].IsReversal ? CashupTranType.Reversal : CashupTranType.Payment;
                                    cTag.AccountID = mDisplayItems.EmployeeCommissions.Item[iCount].AccountID;
                                    cItem.Tag = cTag;
                                    cItem.Font = mFont;
                                    cItem.SubItems.Add(mDisplayItems.EmployeeCommissions.Item[iCount].EffDate != "" ? mDisplayItems.EmployeeCommissions.Item[iCount].EffDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.EmployeeCommissions.Item[iCount].BankDate != "" ? mDisplayItems.EmployeeCommissions.Item[iCount].BankDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.EmployeeCommissions.Item[iCount].ReservationID != "" ? mDisplayItems.EmployeeCommissions.Item[iCount].ReservationID : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.EmployeeCommissions.Item[iCount].Table != "" ? mDisplayItems.EmployeeCommissions.Item[iCount].Table : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.EmployeeCommissions.Item[iCount].Invoice != "" ? mDisplayItems.EmployeeCommissions.Item[iCount].Invoice : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.EmployeeCommissions.Item[iCount].ProductName);
                                    cItem.SubItems.Add(mDisplayItems.EmployeeCommissions.Item[iCount].DescriptionComments);
                                    cItem.SubItems.Add(mDisplayItems.EmployeeCommissions.Item[iCount].Amount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.EmployeeCommissions.Item[iCount].ForexCurrSymbol + mDisplayItems.EmployeeCommissions.Item[iCount].ForexAmount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.EmployeeCommissions.Item[iCount].Guest);
                                    cItem.SubItems.Add(mDisplayItems.EmployeeCommissions.Item[iCount].UserName);
                                    cItem.SubItems.Add(mDisplayItems.EmployeeCommissions.Item[iCount].OriginalUser);
                                    // Commissions are drawn in orange, and reversals in red.
                                    cItem.ForeColor = mDisplayItems.EmployeeCommissions.Item[iCount].IsReversal ? System.Drawing.Color.Red : System.Drawing.Color.Orange;

                                    pItems.Add(cItem);
                                }
                            }

                            // This loop works like the charge-category loop, but over
                            // mChargesPostedCategoriesNames and PostedSales. There is no pType
                            // test on the header here.
                            foreach (string Category in mChargesPostedCategoriesNames)
                            {
                                //Posted Sales
                                if (mDisplayItems.PostedSales.Item != null && mDisplayItems.PostedSales.Item.Count > 0 && Tag.Description == Category)
                                {
                                    // Remove(0, 7) drops the first seven characters before
                                    // comparing with item categories; for example, "Posted Food"
                                    // becomes "Food". A name shorter than seven characters makes
                                    // Remove throw ArgumentOutOfRangeException.
                                    string cCategory = Category.Remove(0, 7);
                                    for (int iCount = 0; iCount < mDisplayItems.PostedSales.Item.Count; iCount++)
                                    {
                                        // The stripped name has to equal the item's Category
                                        // exactly for the item to be listed.
                                        if (cCategory == mDisplayItems.PostedSales.Item[iCount].Category)
                                        {
                                            System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.PostedSales.Item[iCount].CaptDate != "" ? mDisplayItems.PostedSales.Item[iCount].CaptDate : string.Empty));
                                            TagStruct cTag = new TagStruct();
                                            // The Description uses the full header name, prefix
                                            // included, so the drop test finds these rows under
                                            // the same header.
                                            cTag.Description = Tag.Description + " - " + mDisplayItems.PostedSales.Item[iCount].TransactionID.ToString();
                                            // Posted sales are tagged Charge, or Reversal for
                                            // reversed items.
                                            cTag.pType = mDisplayItems.PostedSales.Item[iCount].IsReversal ? CashupTranType.Reversal : CashupTranType.Charge;
                                            cTag.AccountID = mDisplayItems.PostedSales.Item[iCount].AccountID;
                                            cItem.Tag = cTag;
                                            cItem.Font = mFont;
                                            cItem.SubItems.Add(mDisplayItems.PostedSales.Item[iCount].EffDate != "" ? mDisplayItems.PostedSales.Item[iCount].EffDate : string.Empty);
                                            cItem.SubItems.Add(mDisplayItems.PostedSales.Item[iCount].BankDate != "" ? mDisplayItems.PostedSales.Item[iCount].BankDate : string.Empty);
                                            cItem.SubItems.Add(mDisplayItems.PostedSales.Item[iCount].ReservationID != "" ? mDisplayItems.PostedSales.Item[iCount].ReservationID : string.Empty);
                                            cItem.SubItems.Add(mDisplayItems.PostedSales.Item[iCount].Table != "" ? mDisplayItems.PostedSales.Item[iCount].Table : string.Empty);
                                            cItem.SubItems.Add(mDisplayItems.PostedSales.Item[iCount].Invoice != "" ? mDisplayItems.PostedSales.Item[iCount].Invoice : string.Empty);
                                            cItem.SubItems.Add(mDisplayItems.PostedSales.Item[iCount].ProductName);
                                            cItem.SubItems.Add(mDisplayItems.PostedSales.Item[iCount].DescriptionComments);
                                            // Posted amounts are shown negated. A stored 25 prints
                                            // as "-25.00", and a stored -4 prints as "4.00".
                                            cItem.SubItems.Add((-mDisplayItems.PostedSales.Item[iCount].Amount).ToString("0.00"));
                                            // The forex amount is negated the same way, so both
                                            // money columns show the same sign.
                                            cItem.SubItems.Add(mDisplayItems.PostedSales.Item[iCount].ForexCurrSymbol + (-mDisplayItems.PostedSales.Item[iCount].ForexAmount).ToString("0.00"));
                                            cItem.SubItems.Add(mDisplayItems.PostedSales.Item[iCount].Guest);
                                            cItem.SubItems.Add(mDisplayItems.PostedSales.Item[iCount].UserName);
                                            cItem.SubItems.Add(mDisplayItems.PostedSales.Item[iCount].OriginalUser);
                                            // Posted sales use the same colours as ordinary sales:
                                            // dark green, or red for reversals.
                                            cItem.ForeColor = mDisplayItems.PostedSales.Item[iCount].IsReversal ? System.Drawing.Color.Red : System.Drawing.Color.DarkGreen;

                                            pItems.Add(cItem);
                                        }
                                    }
                                }
                            }

                            //Posted Expenses
                            if (mDisplayItems.PostedExpenses.Item != null && mDisplayItems.PostedExpenses.Item.Count > 0 && Tag.Description == "Posted Expenses")
                            {
                                // This block runs for the header "Posted Expenses" and lists every
                                // posted expense item.
                                for (int iCount = 0; iCount < mDisplayItems.PostedExpenses.Item.Count; iCount++)
                                {
                                    System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.PostedExpenses.Item[iCount].CaptDate != "" ? mDisplayItems.PostedExpenses.Item[iCount].CaptDate : string.Empty));
                                    TagStruct cTag = new TagStruct();
                                    cTag.Description = Tag.Description + " - " + mDisplayItems.PostedExpenses.Item[iCount].TransactionID.ToString();
                                    // AccountID is set before pType here. The two assignments are
                                    // independent of each other, so their order does not matter.
                                    cTag.AccountID = mDisplayItems.PostedExpenses.Item[iCount].AccountID;
                                    cTag.pType = mDisplayItems.PostedExpenses.Item[iCount].IsReversal ? CashupTranType.Reversal : CashupTranType.Payment;
                                    cItem.Tag = cTag;
                                    cItem.Font = mFont;
                                    cItem.SubItems.Add(mDisplayItems.PostedExpenses.Item[iCount].EffDate != "" ? mDisplayItems.PostedExpenses.Item[iCount].EffDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.PostedExpenses.Item[iCount].BankDate != "" ? mDisplayItems.PostedExpenses.Item[iCount].BankDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.PostedExpenses.Item[iCount].ReservationID != "" ? mDisplayItems.PostedExpenses.Item[iCount].ReservationID : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.PostedExpenses.Item[iCount].Table != "" ? mDisplayItems.PostedExpenses.Item[iCount].Table : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.PostedExpenses.Item[iCount].Invoice != "" ? mDisplayItems.PostedExpenses.Item[iCount].Invoice : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.PostedExpenses.Item[iCount].ProductName);
                                    cItem.SubItems.Add(mDisplayItems.PostedExpenses.Item[iCount].DescriptionComments);
                                    // As in every posted section, Amount and ForexAmount are
                                    // displayed with their sign flipped.
                                    cItem.SubItems.Add((-mDisplayItems.PostedExpenses.Item[iCount].Amount).ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.PostedExpenses.Item[iCount].ForexCurrSymbol + (-mDisplayItems.PostedExpenses.Item[iCount].ForexAmount).ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.PostedExpenses.Item[iCount].Guest);
                                    cItem.SubItems.Add(mDisplayItems.PostedExpenses.Item[iCount].UserName);
                                    cItem.SubItems.Add(mDisplayItems.PostedExpenses.Item[iCount].OriginalUser);
                                    // Posted expenses are drawn in orange, and reversals in red.
                                    cItem.ForeColor = mDisplayItems.PostedExpenses.Item[iCount].IsReversal ? System.Drawing.Color.Red : System.Drawing.Color.Orange;

                                    pItems.Add(cItem);
                                }
                            }

                            //Posted Payments
                            if (mDisplayItems.PostedPayments.Item != null && mDisplayItems.PostedPayments.Item.Count > 0 && Tag.Description == "Posted Payments")
                            {
                                // This block runs for the header "Posted Payments" and lists every
                                // posted payment item.
                                for (int iCount = 0; iCount < mDisplayItems.PostedPayments.Item.Count; iCount++)
                                {
                                    System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.PostedPayments.Item[iCount].CaptDate != "" ? mDisplayItems.PostedPayments.Item[iCount].CaptDate : string.Empty));
                                    TagStruct cTag = new TagStruct();
                                    cTag.Description = Tag.Description + " - " + mDisplayItems.PostedPayments.Item[iCount].TransactionID.ToString();
                                    // Posted payments are tagged Receipt, or Reversal for reversed
                                    // items.
                                    cTag.pType = mDisplayItems.PostedPayments.Item[iCount].IsReversal ? CashupTranType.Reversal : CashupTranType.Receipt;
                                    cTag.AccountID = mDisplayItems.PostedPayments.Item[iCount].AccountID;
                                    cItem.Tag = cTag;
                                    cItem.Font = mFont;
                                    cItem.SubItems.Add(mDisplayItems.PostedPayments.Item[iCount].EffDate != "" ? mDisplayItems.PostedPayments.Item[iCount].EffDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.PostedPayments.Item[iCount].BankDate != "" ? mDisplayItems.PostedPayments.Item[iCount].BankDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.PostedPayments.Item[iCount].ReservationID != "" ? mDisplayItems.PostedPayments.Item[iCount].ReservationID : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.PostedPayments.Item[iCount].Table != "" ? mDisplayItems.PostedPayments.Item[iCount].Table : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.PostedPayments.Item[iCount].Invoice != "" ? mDisplayItems.PostedPayments.Item[iCount].Invoice : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.PostedPayments.Item[iCount].ProductName);
                                    cItem.SubItems.Add(mDisplayItems.PostedPayments.Item[iCount].DescriptionComments);
                                    // The sign is flipped here as well: a stored 10 shows as
                                    // "-10.00".
                                    cItem.SubItems.Add((-mDisplayItems.PostedPayments.Item[iCount].Amount).ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.PostedPayments.Item[iCount].ForexCurrSymbol + ((-mDisplayItems.PostedPayments.Item[iCount].ForexAmount).ToString("0.00")));
                                    cItem.SubItems.Add(mDisplayItems.PostedPayments.Item[iCount].Guest);
                                    cItem.SubItems.Add(mDisplayItems.PostedPayments.Item[iCount].UserName);
                                    cItem.SubItems.Add(mDisplayItems.PostedPayments.Item[iCount].OriginalUser);
                                    // Payment-type rows are drawn in blue, and reversals in red.
                                    cItem.ForeColor = mDisplayItems.PostedPayments.Item[iCount].IsReversal ? System.Drawing.Color.Red : System.Drawing.Color.Blue;

                                    pItems.Add(cItem);
                                }
                            }

                            //Posted Gratuities
                            if (mDisplayItems.PostedGratuities.Item != null && mDisplayItems.PostedGratuities.Item.Count > 0 && Tag.Description == "Posted Gratuities")
                            {
                                // This block runs for the header "Posted Gratuities" and lists
                                // every posted gratuity item.
                                for (int iCount = 0; iCount < mDisplayItems.PostedGratuities.Item.Count; iCount++)
                                {
                                    System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.PostedGratuities.Item[iCount].CaptDate != "" ? mDisplayItems.PostedGratuities.Item[iCount].CaptDate : string.Empty));
                                    TagStruct cTag = new TagStruct();
                                    cTag.Description = Tag.Description + " - " + mDisplayItems.PostedGratuities.Item[iCount].TransactionID.ToString();
                                    // Posted gratuities are tagged Payment, matching the unposted
                                    // gratuities section.
                                    cTag.pType = mDisplayItems.PostedGratuities.Item[iCount].IsReversal ? CashupTranType.Reversal : CashupTranType.Payment;
                                    cTag.AccountID = mDisplayItems.PostedGratuities.Item[iCount].AccountID;
                                    cItem.Tag = cTag;
                                    cItem.Font = mFont;
                                    cItem.SubItems.Add(mDisplayItems.PostedGratuities.Item[iCount].EffDate != "" ? mDisplayItems.PostedGratuities.Item[iCount].EffDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.PostedGratuities.Item[iCount].BankDate != "" ? mDisplayItems.PostedGratuities.Item[iCount].BankDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.PostedGratuities.Item[iCount].ReservationID != "" ? mDisplayItems.PostedGratuities.Item[iCount].ReservationID : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.PostedGratuities.Item[iCount].Table != "" ? mDisplayItems.PostedGratuities.Item[iCount].Table : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.PostedGratuities.Item[iCount].Invoice != "" ? mDisplayItems.PostedGratuities.Item[iCount].Invoice : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.PostedGratuities.Item[iCount].ProductName);
                                    cItem.SubItems.Add(mDisplayItems.PostedGratuities.Item[iCount].DescriptionComments);
                                    // Both money columns are negated, as in the other posted
                                    // sections.
                                    cItem.SubItems.Add((-mDisplayItems.PostedGratuities.Item[iCount].Amount).ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.PostedGratuities.Item[iCount].ForexCurrSymbol + (-mDisplayItems.PostedGratuities.Item[iCount].ForexAmount).ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.PostedGratuities.Item[iCount].Guest);
                                    cItem.SubItems.Add(mDisplayItems.PostedGratuities.Item[iCount].UserName);
                                    cItem.SubItems.Add(mDisplayItems.PostedGratuities.Item[iCount].OriginalUser);
                                    // Posted gratuities are drawn in orange, and reversals in red.
                                    cItem.ForeColor = mDisplayItems.PostedGratuities.Item[iCount].IsReversal ? System.Drawing.Color.Red : System.Drawing.Color.Orange;

                                    pItems.Add(cItem);
                                }
                            }

                            //Cash
                            if (mDisplayItems.Cash.Item != null && mDisplayItems.Cash.Item.Count > 0 && Tag.Description == "Cash")
                            {
                                // This block runs for the header "Cash" and lists every cash item.
                                for (int iCount = 0; iCount < mDisplayItems.Cash.Item.Count; iCount++)
                                {
                                    System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.Cash.Item[iCount].CaptDate != "" ? mDisplayItems.Cash.Item[iCount].CaptDate : string.Empty));
                                    TagStruct cTag = new TagStruct();
                                    cTag.Description = Tag.Description + " - " + mDisplayItems.Cash.Item[iCount].TransactionID.ToString();
                                    // Cash rows are tagged Receipt, or Reversal for reversed
                                    // items.
                                    cTag.pType = mDisplayItems.Cash.Item[iCount].IsReversal ? CashupTranType.Reversal : CashupTranType.Receipt;
                                    cTag.AccountID = mDisplayItems.Cash.Item[iCount].AccountID;
                                    cItem.Tag = cTag;
                                    cItem.Font = mFont;
                                    cItem.SubItems.Add(mDisplayItems.Cash.Item[iCount].EffDate != "" ? mDisplayItems.Cash.Item[iCount].EffDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Cash.Item[iCount].BankDate != "" ? mDisplayItems.Cash.Item[iCount].BankDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Cash.Item[iCount].ReservationID != "" ? mDisplayItems.Cash.Item[iCount].ReservationID : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Cash.Item[iCount].Table != "" ? mDisplayItems.Cash.Item[iCount].Table : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Cash.Item[iCount].Invoice != "" ? mDisplayItems.Cash.Item[iCount].Invoice : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Cash.Item[iCount].ProductName);
                                    cItem.SubItems.Add(mDisplayItems.Cash.Item[iCount].DescriptionComments);
                                    // Cash amounts are printed with their stored sign, unlike the
                                    // posted sections.
                                    cItem.SubItems.Add(mDisplayItems.Cash.Item[iCount].Amount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.Cash.Item[iCount].ForexCurrSymbol + (mDisplayItems.Cash.Item[iCount].ForexAmount).ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.Cash.Item[iCount].Guest);
                                    cItem.SubItems.Add(mDisplayItems.Cash.Item[iCount].UserName);
                                    cItem.SubItems.Add(mDisplayItems.Cash.Item[iCount].OriginalUser);
                                    // Cash rows are drawn in blue, and reversals in red.
                                    cItem.ForeColor = mDisplayItems.Cash.Item[iCount].IsReversal ? System.Drawing.Color.Red : System.Drawing.Color.Blue;

                                    pItems.Add(cItem);
                                }
                            }

                            //Payout                            
                            if (mDisplayItems.Payout.Item != null && mDisplayItems.Payout.Item.Count > 0 && Tag.Description == "Payout")
                            {
                                // This block runs for the header "Payout" and lists every payout
                                // item.
                                for (int iCount = 0; iCount < mDisplayItems.Payout.Item.Count; iCount++)
                                {
                                    System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.Payout.Item[iCount].CaptDate != "" ? mDisplayItems.Payout.Item[iCount].CaptDate : string.Empty));
                                    TagStruct cTag = new TagStruct();
                                    cTag.Description = Tag.Description + " - " + mDisplayItems.Payout.Item[iCount].TransactionID.ToString();
                                    // Payout rows are tagged Receipt, the same as cash, or
                                    // Reversal for reversed items.
                                    cTag.pType = mDisplayItems.Payout.Item[iCount].IsReversal ? CashupTranType.Reversal : CashupTranType.Receipt;
                                    cTag.AccountID = mDisplayItems.Payout.Item[iCount].AccountID;
                                    cItem.Tag = cTag;
                                    cItem.Font = mFont;
                                    cItem.SubItems.Add(mDisplayItems.Payout.Item[iCount].EffDate != "" ? mDisplayItems.Payout.Item[iCount].EffDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Payout.Item[iCount].BankDate != "" ? mDisplayItems.Payout.Item[iCount].BankDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Payout.Item[iCount].ReservationID != "" ? mDisplayItems.Payout.Item[iCount].ReservationID : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Payout.Item[iCount].Table != "" ? mDisplayItems.Payout.Item[iCount].Table : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Payout.Item[iCount].Invoice != "" ? mDisplayItems.Payout.Item[iCount].Invoice : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Payout.Item[iCount].ProductName);
                                    cItem.SubItems.Add(mDisplayItems.Payout.Item[iCount].DescriptionComments);
                                    // The sign is kept as stored, as for cash.
                                    cItem.SubItems.Add(mDisplayItems.Payout.Item[iCount].Amount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.Payout.Item[iCount].ForexCurrSymbol + (mDisplayItems.Payout.Item[iCount].ForexAmount).ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.Payout.Item[iCount].Guest);
                                    cItem.SubItems.Add(mDisplayItems.Payout.Item[iCount].UserName);
                                    cItem.SubItems.Add(mDisplayItems.Payout.Item[iCount].OriginalUser);
                                    // Payout rows are drawn in blue, and reversals in red.
                                    cItem.ForeColor = mDisplayItems.Payout.Item[iCount].IsReversal ? System.Drawing.Color.Red : System.Drawing.Color.Blue;

                                    pItems.Add(cItem);
                                }
                            }

                            //Credit Card                            
                            if (mDisplayItems.CreditCard.Item != null && mDisplayItems.CreditCard.Item.Count > 0 && Tag.Description == "Credit Card")
                            {
                                // This block runs for the header "Credit Card" and lists every
                                // credit card item.
                                for (int iCount = 0; iCount < mDisplayItems.CreditCard.Item.Count; iCount++)
                                {
                                    System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.CreditCard.Item[iCount].CaptDate != "" ? mDisplayItems.CreditCard.Item[iCount].CaptDate : string.Empty));
                                    TagStruct cTag = new TagStruct();
                                    cTag.Description = Tag.Description + " - " + mDisplayItems.CreditCard.Item[iCount].TransactionID.ToString();
                                    cTag.AccountID = mDisplayItems.CreditCard.Item[iCount].AccountID;
                                    // Credit card rows are tagged Receipt, or Reversal for
                                    // reversed items.
                                    cTag.pType = mDisplayItems.CreditCard.Item[iCount].IsReversal ? CashupTranType.Reversal : CashupTranType.Receipt;
                                    cItem.Tag = cTag;
                                    cItem.Font = mFont;
                                    cItem.SubItems.Add(mDisplayItems.CreditCard.Item[iCount].EffDate != "" ? mDisplayItems.CreditCard.Item[iCount].EffDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.CreditCard.Item[iCount].BankDate != "" ? mDisplayItems.CreditCard.Item[iCount].BankDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.CreditCard.Item[iCount].ReservationID != "" ? mDisplayItems.CreditCard.Item[iCount].ReservationID : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.CreditCard.Item[iCount].Table != "" ? mDisplayItems.CreditCard.Item[iCount].Table : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.CreditCard.Item[iCount].Invoice != "" ? mDisplayItems.CreditCard.Item[iCount].Invoice : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.CreditCard.Item[iCount].ProductName);
                                    cItem.SubItems.Add(mDisplayItems.CreditCard.Item[iCount].DescriptionComments);
                                    // Amounts keep their stored sign.
                                    cItem.SubItems.Add(mDisplayItems.CreditCard.Item[iCount].Amount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.CreditCard.Item[iCount].ForexCurrSymbol + (mDisplayItems.CreditCard.Item[iCount].ForexAmount).ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.CreditCard.Item[iCount].Guest);
                                    cItem.SubItems.Add(mDisplayItems.CreditCard.Item[iCount].UserName);
                                    cItem.SubItems.Add(mDisplayItems.CreditCard.Item[iCount].OriginalUser);
                                    // Credit card rows are drawn in blue, and reversals in red.
                                    cItem.ForeColor = mDisplayItems.CreditCard.Item[iCount].IsReversal ? System.Drawing.Color.Red : System.Drawing.Color.Blue;

                                    pItems.Add(cItem);
                                }
                            }

                            //Transfer                            
                            if (mDisplayItems.Transfer.Item != null && mDisplayItems.Transfer.Item.Count > 0 && Tag.Description == "Transfer")
                            {
                                // This block runs for the header "Transfer" and lists every
                                // transfer item.
                                for (int iCount = 0; iCount < mDisplayItems.Transfer.Item.Count; iCount++)
                                {
                                    System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.Transfer.Item[iCount].CaptDate != "" ? mDisplayItems.Transfer.Item[iCount].CaptDate : string.Empty));
                                    TagStruct cTag = new TagStruct();
                                    cTag.Description = Tag.Description + " - " + mDisplayItems.Transfer.Item[iCount].TransactionID.ToString();
                                    cTag.AccountID = mDisplayItems.Transfer.Item[iCount].AccountID;
                                    // Transfer rows are tagged Receipt, or Reversal for reversed
                                    // items.
                                    cTag.pType = mDisplayItems.Transfer.Item[iCount].IsReversal ? CashupTranType.Reversal : CashupTranType.Receipt;
                                    cItem.Tag = cTag;
                                    cItem.Font = mFont;
                                    cItem.SubItems.Add(mDisplayItems.Transfer.Item[iCount].EffDate != "" ? mDisplayItems.Transfer.Item[iCount].EffDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Transfer.Item[iCount].BankDate != "" ? mDisplayItems.Transfer.Item[iCount].BankDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Transfer.Item[iCount].ReservationID != "" ? mDisplayItems.Transfer.Item[iCount].ReservationID : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Transfer.Item[iCount].Table != "" ? mDisplayItems.Transfer.Item[iCount].Table : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Transfer.Item[iCount].Invoice != "" ? mDisplayItems.Transfer.Item[iCount].Invoice : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.Transfer.Item[iCount].ProductName);
                                    cItem.SubItems.Add(mDisplayItems.Transfer.Item[iCount].DescriptionComments);
                                    // Amounts keep their stored sign.
                                    cItem.SubItems.Add(mDisplayItems.Transfer.Item[iCount].Amount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.Transfer.Item[iCount].ForexCurrSymbol + mDisplayItems.Transfer.Item[iCount].ForexAmount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.Transfer.Item[iCount].Guest);
                                    cItem.SubItems.Add(mDisplayItems.Transfer.Item[iCount].UserName);
                                    cItem.SubItems.Add(mDisplayItems.Transfer.Item[iCount].OriginalUser);
                                    // Transfer rows are drawn in blue, and reversals in red.
                                    cItem.ForeColor = mDisplayItems.Transfer.Item[iCount].IsReversal ? System.Drawing.Color.Red : System.Drawing.Color.Blue;

                                    pItems.Add(cItem);
                                }
                            }

                            //Other Payment Types
                            if (mDisplayItems.OtherTotalPayment.Item != null && mDisplayItems.OtherTotalPayment.Item.Count > 0 && Tag.Description == "Total Other Payments")
                            {
                                // The header text has to be exactly "Total Other Payments" for
                                // this block to run, and every item in OtherTotalPayment is
                                // listed.
                                for (int iCount = 0; iCount < mDisplayItems.OtherTotalPayment.Item.Count; iCount++)
                                {
                                    System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.OtherTotalPayment.Item[iCount].CaptDate != "" ? mDisplayItems.OtherTotalPayment.Item[iCount].CaptDate : string.Empty));
                                    TagStruct cTag = new TagStruct();
                                    cTag.Description = Tag.Description + " - " + mDisplayItems.OtherTotalPayment.Item[iCount].TransactionID.ToString();
                                    cTag.AccountID = mDisplayItems.OtherTotalPayment.Item[iCount].AccountID;
                                    // These rows are tagged Receipt, or Reversal for reversed
                                    // items.
                                    cTag.pType = mDisplayItems.OtherTotalPayment.Item[iCount].IsReversal ? CashupTranType.Reversal : CashupTranType.Receipt;
                                    cItem.Tag = cTag;
                                    cItem.Font = mFont;
                                    cItem.SubItems.Add(mDisplayItems.OtherTotalPayment.Item[iCount].EffDate != "" ? mDisplayItems.OtherTotalPayment.Item[iCount].EffDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.OtherTotalPayment.Item[iCount].BankDate != "" ? mDisplayItems.OtherTotalPayment.Item[iCount].BankDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.OtherTotalPayment.Item[iCount].ReservationID != "" ? mDisplayItems.OtherTotalPayment.Item[iCount].ReservationID : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.OtherTotalPayment.Item[iCount].Table != "" ? mDisplayItems.OtherTotalPayment.Item[iCount].Table : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.OtherTotalPayment.Item[iCount].Invoice != "" ? mDisplayItems.OtherTotalPayment.Item[iCount].Invoice : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.OtherTotalPayment.Item[iCount].ProductName);
                                    cItem.SubItems.Add(mDisplayItems.OtherTotalPayment.Item[iCount].DescriptionComments);
                                    // Amounts keep their stored sign.
                                    cItem.SubItems.Add(mDisplayItems.OtherTotalPayment.Item[iCount].Amount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.OtherTotalPayment.Item[iCount].ForexCurrSymbol + (mDisplayItems.OtherTotalPayment.Item[iCount].ForexAmount).ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.OtherTotalPayment.Item[iCount].Guest);
                                    cItem.SubItems.Add(mDisplayItems.OtherTotalPayment.Item[iCount].UserName);
                                    cItem.SubItems.Add(mDisplayItems.OtherTotalPayment.Item[iCount].OriginalUser);
                                    // These rows are drawn in blue, and reversals in red.
                                    cItem.ForeColor = mDisplayItems.OtherTotalPayment.Item[iCount].IsReversal ? System.Drawing.Color.Red : System.Drawing.Color.Blue;

                                    pItems.Add(cItem);
                                }
                            }

                            //Altered Transactions
                            if (mDisplayItems.AlteredTransactions.Item != null && mDisplayItems.AlteredTransactions.Item.Count > 0 && Tag.Description == "Altered Transactions by User")
                            {
                                // This block runs for the header "Altered Transactions by User"
                                // and lists every altered item.
                                for (int iCount = 0; iCount < mDisplayItems.AlteredTransactions.Item.Count; iCount++)
                                {
                                    System.Windows.Forms.ListViewItem cItem = new System.Windows.Forms.ListViewItem("  " + (mDisplayItems.AlteredTransactions.Item[iCount].CaptDate != "" ? mDisplayItems.AlteredTransactions.Item[iCount].CaptDate : string.Empty));
                                    TagStruct cTag = new TagStruct();
                                    cTag.Description = Tag.Description + " - " + mDisplayItems.AlteredTransactions.Item[iCount].TransactionID.ToString();
                                    cTag.AccountID = mDisplayItems.AlteredTransactions.Item[iCount].AccountID;
                                    // pType is always AlteredTransactions here, and IsReversal is
                                    // not consulted.
                                    cTag.pType = CashupTranType.AlteredTransactions;
                                    cItem.Tag = cTag;
                                    cItem.Font = mFont;
                                    cItem.SubItems.Add(mDisplayItems.AlteredTransactions.Item[iCount].EffDate != "" ? mDisplayItems.AlteredTransactions.Item[iCount].EffDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.AlteredTransactions.Item[iCount].BankDate != "" ? mDisplayItems.AlteredTransactions.Item[iCount].BankDate : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.AlteredTransactions.Item[iCount].ReservationID != "" ? mDisplayItems.AlteredTransactions.Item[iCount].ReservationID : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.AlteredTransactions.Item[iCount].Table != "" ? mDisplayItems.AlteredTransactions.Item[iCount].Table : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.AlteredTransactions.Item[iCount].Invoice != "" ? mDisplayItems.AlteredTransactions.Item[iCount].Invoice : string.Empty);
                                    cItem.SubItems.Add(mDisplayItems.AlteredTransactions.Item[iCount].ProductName);
                                    cItem.SubItems.Add(mDisplayItems.AlteredTransactions.Item[iCount].DescriptionComments);
                                    cItem.SubItems.Add(mDisplayItems.AlteredTransactions.Item[iCount].Amount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.AlteredTransactions.Item[iCount].ForexCurrSymbol + mDisplayItems.AlteredTransactions.Item[iCount].ForexAmount.ToString("0.00"));
                                    cItem.SubItems.Add(mDisplayItems.AlteredTransactions.Item[iCount].Guest);
                                    cItem.SubItems.Add(mDisplayItems.AlteredTransactions.Item[iCount].UserName);
                                    cItem.SubItems.Add(mDisplayItems.AlteredTransactions.Item[iCount].OriginalUser);
                                    // Every altered row is drawn in red, whatever its IsReversal
                                    // value.
                                    cItem.ForeColor = System.Drawing.Color.Red;

                                    // This is the last detail section. After it the expand branch
                                    // ends, and the loop moves on to the next row of mItems.
                                    pItems.Add(cItem);
                                }
                            }

                        }
                        else
                        {
                            // This branch handles a matching row whose first column does not start
                            // with "+", which usually means a "-" marker. The row is collapsed: it
                            // is added without details, and its existing detail rows are removed
                            // by the prefix test below.
                            oItem = Item;
                            // A null text would make Replace throw. Empty text has nothing to
                            // swap, so it is left as it is.
                            if (!string.IsNullOrEmpty(oItem.SubItems[0].Text))
                            {
                                // Every "-" in the text becomes "+", not only a leading one. A
                                // lone "-" marker becomes "+".
                                oItem.SubItems[0].Text = oItem.SubItems[0].Text.Replace("-", "+");
                            }

                            // The row is kept at its current position, and nothing is appended
                            // after it.
                            pItems.Add(oItem);
                        }
                    }
                    else if (!ItemTag.Description.StartsWith(Tag.Description + " - "))
                    {
                        // Rows belonging to other headers, including their detail rows, are passed
                        // through untouched.
                        pItems.Add(Item);
                    }
                }
                else
                {
                    // Rows with no tag are kept as they are, in their original position.
                    pItems.Add(Item);
                }
            }
        }
    }
}
