/*
 * Fills a Word template's bookmarks with message text and transaction tables, using the single
 * shared Selection as a cursor. Each handler selects its own bookmark, appends text with
 * InsertAfter and steps through table cells with MoveRight, so every value lands in a cell by
 * counting moves rather than by addressing the cell. The loop picks a handler by the bookmark's
 * exact name. The table handlers write taxed, untaxed or all transactions, with product and levy
 * rows first and payment and expense rows after them. Venue settings in mActiveVenue choose the
 * message texts, the banking lines, the cancellation policy and whether package contents are
 * itemised, and once every bookmark has been visited a balance from the same transactions goes to
 * addHyperlinks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Word;

namespace DorraVan
{
    public partial class BookmarkClass
    {
        /// <summary>
        /// Writes every recognised bookmark in the active document and then adds hyperlinks; the
        /// same Word application is returned. The running totals declared at the top live across
        /// bookmarks, so TranSummary shows only what the transaction bookmarks before it in
        /// document order have already added up.
        /// </summary>
        public Application LoadVer6WordBookMarks(Application pWordApp, List<BelraBex.SdhTransaction.sTransDispInfo> pTrans, string pDocName, int pReportProductID, BelraBex.SdhReservation pRes, BelraBex.Enums.HTMLDocType pHTMLDocType, int pAccountID, int pContactID)
        {
            int levyRowCount = 0;
            // The three table bookmarks (TransactionsExclVate, TransactionsInclVat and
            // Transactions) add into amountTotal, taxTotal, paymentsTotal, leviesTotal, salesExcl
            // and salesAndExpensesTax. expensesExcl is added to only by TranSummary, which also
            // adds expense tax into salesAndExpensesTax. TotalsForZim keeps its own local sums and
            // touches none of these.
            decimal salesExcl = 0m;
            decimal paymentsTotal = 0m;
            decimal leviesTotal = 0m;
            decimal taxTotal = 0m;
            decimal amountTotal = 0m;
            decimal salesAndExpensesTax = 0m;
            decimal expensesExcl = 0m;
            // Row flags shared by the table handlers. hadToInsertRows means a row has been
            // written, so the next row must first get a new table row. hadExpRows means the
            // payment and expense pass wrote at least one row. The two tax-split tables reset both
            // flags when they start, but the Transactions handler does not, so a true value left
            // by an earlier table carries into its first row.
            bool hadToInsertRows = false;
            bool hadExpRows = false;
            // Word's interop methods take their arguments as ref object, so these values are boxed
            // once and reused. start is passed as the Count of every move (one unit), and count is
            // the number of rows InsertRowsBelow adds (one). lineUnit and cellUnit are the units
            // for MoveDown and for MoveRight/MoveLeft. rowUnit holds wdMove as the Extend
            // argument, so each move collapses the selection instead of stretching it.
            object start = 1;
            object count = 1;
            object lineUnit = WdUnits.wdLine;
            object cellUnit = WdUnits.wdCell;
            object rowUnit = WdMovementType.wdMove;
            // alreadyhit records that the Messages handler has written a section, so each later
            // section is first parted from it by two paragraph marks. The first section written
            // gets no leading marks.
            bool alreadyhit = false;
            // The two itemise flags exclude each other: this one needs the Conference app and the
            // next one needs any other app. This flag is true only when a ConfInvoiceSetup exists
            // with ConfPackagesSummariseBy below zero, and only the TRans2 and Transactions
            // handlers read it.
            bool conferenceItemisesPackages = mActiveVenue.ConfInvoiceSetup != null && mActiveVenue.ConfInvoiceSetup.ConfPackagesSummariseBy < 0 && JalvaVel.SdlDB.CurrentApp == JalvaVel.SdlDB.SdlApps.Conference;
            // itemisePackages is true outside Conference when the venue does not summarise
            // packages. It sends rows down the itemised description path in every table handler.
            bool itemisePackages = !mActiveVenue.InvoiceSummarisePackages && JalvaVel.SdlDB.CurrentApp != JalvaVel.SdlDB.SdlApps.Conference;
            // Each handler starts by selecting its own bookmark, so where the previous handler
            // left the selection does not matter. Inside a handler, position is everything: each
            // write lands wherever the moves before it left the selection.
            foreach (Bookmark bookmark in pWordApp.ActiveDocument.Bookmarks)
            {
                string bookmarkName;
                if ((bookmarkName = bookmark.Name) == null)
                {
                    continue;
                }

                // The names are tested as a chain of negated checks, so each handler sits in the
                // else path of the check before it. Messages, TransactionsExclVate, TranSummary
                // and TRans2 run inside the chain. TotalsForZim runs below it, TransactionsInclVat
                // below that, and Transactions at the very end of the loop body. Matching is exact
                // and case-sensitive. A name that matches none of them reaches the continue after
                // TRans2 and changes nothing.
                if (!(bookmarkName == "Transactions"))
                {
                    // Messages writes up to four things in this order: the message for the
                    // document type, banking details, the cancellation policy and, for
                    // Template6.doc documents of two pages or fewer, a form feed. Each section
                    // after the first is separated from the previous one by a blank paragraph.
                    if (bookmarkName == "Messages")
                    {
                        // With the bookmark selected, each InsertAfter adds text at the end of the
                        // selection and Word widens the selection over the new text. Successive
                        // inserts therefore follow one another in the order they are written.
                        bookmark.Select();
                        // Only the listed document types get a message; any other type goes
                        // straight on to banking details. A null venue text writes nothing and
                        // leaves alreadyhit unchanged, while an empty text still counts as a
                        // section and sets alreadyhit.
                        switch (pHTMLDocType)
                        {
                            case BelraBex.Enums.HTMLDocType.PaymentCard:
                            case BelraBex.Enums.HTMLDocType.Tax:
                                if (mActiveVenue.InvoiceMessage != null)
                                {
                                    if (alreadyhit)
                                    {
                                        // Character 13 is Word's paragraph mark, so the two
                                        // inserts leave an empty paragraph between the previous
                                        // section and this one.
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }

                                    // alreadyhit is set only after the separator check, so the
                                    // first section written is never preceded by blank paragraphs.
                                    alreadyhit = true;
                                    pWordApp.Selection.InsertAfter(mActiveVenue.InvoiceMessage);
                                }

                                break;
                            case BelraBex.Enums.HTMLDocType.Account:
                            case BelraBex.Enums.HTMLDocType.Statement:
                                if (mActiveVenue.ProFormaMessage != null)
                                {
                                    if (alreadyhit)
                                    {
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }

                                    alreadyhit = true;
                                    pWordApp.Selection.InsertAfter(mActiveVenue.ProFormaMessage);
                                }

                                break;
                            case BelraBex.Enums.HTMLDocType.Deposit:
                                if (mActiveVenue.DepositMessage != null)
                                {
                                    // The deposit message is a template: #amount# is replaced with
                                    // the reservation's deposit amount and #date# with its deposit
                                    // date. A message without these placeholders is written
                                    // unchanged, and a placeholder that appears more than once is
                                    // replaced every time.
                                    decimal depositAmount = pRes.DepositAmount;
                                    DateTime depositDate = pRes.DepositDate;
                                    string depositMessage = mActiveVenue.DepositMessage;
                                    // The currency symbol is joined to a custom numeric format, so
                                    // an amount of 1500 with a symbol of $ comes out as "$
                                    // 1500.00", using the current culture's decimal separator.
                                    // This format has a space after the symbol and no group
                                    // separator, unlike the money columns of the tables.
                                    depositMessage = depositMessage.Replace("#amount#", depositAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + " 0.00"));
                                    // The date pattern gives the full weekday name, a two-digit
                                    // day, the full month name and a four-digit year, using the
                                    // current culture's names.
                                    depositMessage = depositMessage.Replace("#date#", depositDate.ToString("dddd dd MMMM yyyy"));
                                    if (alreadyhit)
                                    {
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }

                                    alreadyhit = true;
                                    pWordApp.Selection.InsertAfter(depositMessage);
                                }

                                break;
                            case BelraBex.Enums.HTMLDocType.Waitlist:
                                if (mActiveVenue.WaitlistMessage != null)
                                {
                                    if (alreadyhit)
                                    {
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }

                                    alreadyhit = true;
                                    pWordApp.Selection.InsertAfter(mActiveVenue.WaitlistMessage);
                                }

                                break;
                            case BelraBex.Enums.HTMLDocType.Quotation:
                                if (mActiveVenue.QuotationMessage != null)
                                {
                                    if (alreadyhit)
                                    {
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }

                                    alreadyhit = true;
                                    pWordApp.Selection.InsertAfter(mActiveVenue.QuotationMessage);
                                }

                                break;
                        }

                        // Banking details are tried for any document type that
                        // mayShowBankingDetails allows, whether or not a message was written. The
                        // separating marks are added and alreadyhit is set before it is known
                        // whether any bank field is filled.
                        if (mayShowBankingDetails(pHTMLDocType))
                        {
                            if (alreadyhit)
                            {
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                            }

                            alreadyhit = true;
                            // The text starts with a heading and grows by one line per filled bank
                            // field, each line being a label, a tab and the value. Null or empty
                            // fields add no line, and the order of the lines is fixed by the order
                            // of these checks.
                            string bankingDetails = "Banking Details";
                            if (!string.IsNullOrEmpty(mActiveVenue.BankAccountHolder))
                            {
                                bankingDetails = bankingDetails + "\nAccount Holder :\t" + mActiveVenue.BankAccountHolder;
                            }

                            if (!string.IsNullOrEmpty(mActiveVenue.BankName))
                            {
                                bankingDetails = bankingDetails + "\nBank Name :\t" + mActiveVenue.BankName;
                            }

                            if (!string.IsNullOrEmpty(mActiveVenue.BankBranchName))
                            {
                                bankingDetails = bankingDetails + "\nBranch :\t" + mActiveVenue.BankBranchName;
                            }

                            if (!string.IsNullOrEmpty(mActiveVenue.BankBranchCode))
                            {
                                bankingDetails = bankingDetails + "\nBranch Code :\t" + mActiveVenue.BankBranchCode;
                            }

                            if (!string.IsNullOrEmpty(mActiveVenue.BankAccountNumber))
                            {
                                bankingDetails = bankingDetails + "\nAccount Number :\t" + mActiveVenue.BankAccountNumber;
                            }

                            if (!string.IsNullOrEmpty(mActiveVenue.BankSwiftCode))
                            {
                                bankingDetails = bankingDetails + "\nSwift Code :\t" + mActiveVenue.BankSwiftCode;
                            }

                            // The heading is never written alone. When no bank field added a line,
                            // an empty string is inserted instead, so only the separating marks
                            // (if any) are left.
                            if (bankingDetails != null && bankingDetails != "Banking Details")
                            {
                                pWordApp.Selection.InsertAfter(bankingDetails);
                            }
                            else
                            {
                                pWordApp.Selection.InsertAfter("");
                            }
                        }

                        // The cancellation policy follows banking details. Conference uses
                        // CancellationPolicyConference and every other app uses
                        // CancellationPolicy. A null policy for the running app writes nothing,
                        // even if the other policy is set.
                        if (mayShowCancellationPolicy(pHTMLDocType))
                        {
                            if (JalvaVel.SdlDB.CurrentApp == JalvaVel.SdlDB.SdlApps.Conference)
                            {
                                if (mActiveVenue.CancellationPolicyConference != null)
                                {
                                    if (alreadyhit)
                                    {
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }

                                    alreadyhit = true;
                                    // The policy goes under a heading line of its own, with the
                                    // policy text starting on the next line.
                                    pWordApp.Selection.InsertAfter("Cancellation Policy\n" + mActiveVenue.CancellationPolicyConference);
                                }
                            }
                            else if (mActiveVenue.CancellationPolicy != null)
                            {
                                if (alreadyhit)
                                {
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }

                                alreadyhit = true;
                                pWordApp.Selection.InsertAfter("Cancellation Policy\n" + mActiveVenue.CancellationPolicy);
                            }
                        }

                        // For Template6.doc a form feed is typed when the document is two pages or
                        // fewer. The false argument leaves footnotes and endnotes out of the page
                        // count. The count is taken after the sections above have been inserted,
                        // so their length can push the document past the limit and stop the form
                        // feed.
                        Document activeDocument = pWordApp.ActiveDocument;
                        object countingPages = false;
                        if (activeDocument.ComputeStatistics(WdStatistic.wdStatisticPages, ref countingPages) <= 2 && pDocName == "Template6.doc")
                        {
                            // The bookmark is selected again so TypeText works from the bookmark's
                            // range rather than from the selection that the inserts above widened.
                            bookmark.Select();
                            pWordApp.Selection.TypeText("\f");
                        }

                        continue;
                    }

                    if (bookmarkName != "TransactionsInclVat")
                    {
                        // TransactionsExclVate lists only transactions whose tax is exactly zero,
                        // in two passes over the same list. The first pass writes product and levy
                        // rows and adds zero-tax payment, expense, product and levy rows into the
                        // running totals. The second pass writes the payment and expense rows
                        // after them. A table total is written after both passes.
                        if (bookmarkName == "TransactionsExclVate")
                        {
                            bookmark.Select();
                            if (pTrans != null)
                            {
                                // One rates object serves the whole table. It is reloaded from the
                                // database only when a packaged row's package id differs from that
                                // of the first loaded rate value, so a run of rows from one
                                // package shares a single load.
                                BelraBex.SdhMonthRates sdhMonthRates = new BelraBex.SdhMonthRates();
                                // Both flags start false for this table, so state from an earlier
                                // table bookmark does not decide whether the first payment or
                                // expense row gets a new table row.
                                hadExpRows = false;
                                hadToInsertRows = false;
                                // exclVatTableTotal is local to this table. It feeds only the
                                // total cell written after both passes, never the running totals.
                                decimal exclVatTableTotal = 0m;
                                foreach (BelraBex.SdhTransaction.sTransDispInfo T in pTrans)
                                {
                                    if (!(T.mTax != 0m))
                                    {
                                        // The branches are exclusive and tried in this order, so a
                                        // row is classed by the first id that is positive. A row
                                        // with both a payment type and a product counts only as
                                        // payment or expense, and a row with both a product and a
                                        // levy counts as a product.
                                        if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                                        {
                                            taxTotal += T.mTax;
                                            amountTotal += T.mAmount;
                                            // Each amount is rounded to two places with
                                            // AwayFromZero before it joins the table total, so
                                            // 10.005 adds 10.01, whereas the default banker's
                                            // rounding would give 10.00. The running amountTotal
                                            // keeps the unrounded value.
                                            exclVatTableTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                            if (T.mPaymentTypeID > 0)
                                            {
                                                // Payments go into amountTotal as well as into
                                                // paymentsTotal, so gross figures built from
                                                // amountTotal include them.
                                                paymentsTotal += T.mAmount;
                                            }
                                        }
                                        else if (T.mProductID > 0)
                                        {
                                            // A product row adds its own mLevies, kept apart from
                                            // its amount, into leviesTotal. That is how levies
                                            // reach the summary's levy and gross figures.
                                            leviesTotal += T.mLevies;
                                            taxTotal += T.mTax;
                                            amountTotal += T.mAmount;
                                            exclVatTableTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                            // The net of sales and the tax add into salesExcl and salesAndExpensesTax
                                            // across tables, and TranSummary reads them later.
                                            salesExcl += T.mAmount - T.mTax;
                                            salesAndExpensesTax += T.mTax;
                                        }
                                        else if (T.mLevyID > 0)
                                        {
                                            // Levy rows count in the amount and tax totals and add
                                            // their mLevies, but they stay out of salesExcl and
                                            // salesAndExpensesTax. They therefore do not reach the
                                            // Sales Excl line or the tax line of TranSummary.
                                            taxTotal += T.mTax;
                                            amountTotal += T.mAmount;
                                            exclVatTableTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                            leviesTotal += T.mLevies;
                                        }

                                        // Only product and levy rows are written in this pass;
                                        // payment and expense rows wait for the second pass. A row
                                        // with none of the four ids is neither counted nor shown.
                                        if (T.mProductID > 0 || T.mLevyID > 0)
                                        {
                                            // Each row is written across six cells (date,
                                            // description, quantity, unit price, tax and amount)
                                            // with a MoveRight between them. Each cell is set to
                                            // top vertical alignment as it is reached.
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            // The itemised path is taken when the row has a
                                            // negative package id or the venue itemises packages.
                                            // A row with package id 0 and no itemising goes to the
                                            // rate-name path instead. On this path, an id of 0 or
                                            // less prints only the description.
                                            if (T.mPackageID < 0 | itemisePackages)
                                            {
                                                // A positive package id reaches this point only
                                                // through itemisePackages.
                                                if (T.mPackageID > 0)
                                                {
                                                    // The product type decides below whether the package
                                                    // description is matched by product or by product
                                                    // type.
                                                    int productTypeID = JalvaVel.SdlCache.GetProductTypeID(T.mProductID);
                                                    // The reload check reads only the first rate value's
                                                    // rate name id, so month and year play no part in
                                                    // it. The rates loaded for the first row of a
                                                    // package, with that row's month and year, serve the
                                                    // following rows of the same package. A null
                                                    // mRateVals always triggers a load.
                                                    if (sdhMonthRates.mRateVals == null || sdhMonthRates.mRateVals[0].mRateNameID != T.mPackageID)
                                                    {
                                                        JalvaVel.SdlDB.DBServer.LoadMonthRates(ref sdhMonthRates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                                    }

                                                    string packageDescription = "";
                                                    // A package description needs mayShowPackageDetails
                                                    // to allow it for this document type, and the row
                                                    // must not be a levy row.
                                                    if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                                    {
                                                        // Non-accommodation products match a rate value by
                                                        // product id. Accommodation products take the first
                                                        // rate value of the same product type. With no match
                                                        // the package description stays empty and only the
                                                        // row description is written.
                                                        if (JalvaVel.SdlCache.IsTypeNonAccommodation(productTypeID))
                                                        {
                                                            BelraBex.SdhMonthRates.kRateVals kRateVals = sdhMonthRates.mRateVals.FirstOrDefault((BelraBex.SdhMonthRates.kRateVals p) => p.mProductID == T.mProductID);
                                                            if (kRateVals != null)
                                                            {
                                                                packageDescription = kRateVals.mInvoiceDescription;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            BelraBex.SdhMonthRates.kRateVals kRateVals = sdhMonthRates.mRateVals.FirstOrDefault((BelraBex.SdhMonthRates.kRateVals p) => p.mProductTypeID == productTypeID);
                                                            if (kRateVals != null)
                                                            {
                                                                packageDescription = kRateVals.mInvoiceDescription;
                                                            }
                                                        }
                                                    }

                                                    // Word's Font.Bold takes -1 for true and 0 for
                                                    // false. The row description is set up plain and
                                                    // ends with a line break, and the package
                                                    // description follows it in bold.
                                                    if (!string.IsNullOrEmpty(packageDescription))
                                                    {
                                                        pWordApp.Selection.Font.Bold = 0;
                                                        pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                                        pWordApp.Selection.Font.Bold = -1;
                                                        pWordApp.Selection.InsertAfter(packageDescription);
                                                    }
                                                    else
                                                    {
                                                        pWordApp.Selection.Font.Bold = 0;
                                                        pWordApp.Selection.InsertAfter(T.mDescription);
                                                    }
                                                }
                                                else
                                                {
                                                    pWordApp.Selection.Font.Bold = 0;
                                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                                }
                                            }
                                            else
                                            {
                                                // The rate-name path scans the cached RateNames for
                                                // the row's rate name id. The first entry that is a
                                                // package and has non-empty PackageDetails supplies
                                                // the text. With no cache, no match, a levy row or a
                                                // document type that hides package details, the
                                                // plain description is written.
                                                string packageDetails = "";
                                                if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0 && JalvaVel.SdlCache.RateNames != null)
                                                {
                                                    foreach (BelraBex.SdhRateName rN in JalvaVel.SdlCache.RateNames)
                                                    {
                                                        if (rN.RateNameID == T.mRateNameID && rN.IsPackage && !string.IsNullOrEmpty(rN.PackageDetails))
                                                        {
                                                            packageDetails = rN.PackageDetails;
                                                            break;
                                                        }
                                                    }
                                                }

                                                // When details are found, the description is written
                                                // bold with a trailing line break. The selection
                                                // then moves down one line and the details are
                                                // inserted there, after which bold is switched off.
                                                if (packageDetails.Length > 0)
                                                {
                                                    pWordApp.Selection.Font.Bold = -1;
                                                    pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                                    pWordApp.Selection.Font.Bold = -1;
                                                    pWordApp.Selection.MoveDown(ref lineUnit, ref start, ref rowUnit);
                                                    pWordApp.Selection.InsertAfter(packageDetails);
                                                    pWordApp.Selection.Font.Bold = 0;
                                                }
                                                else
                                                {
                                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                                }
                                            }

                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            // The unit price shown is net per unit, (amount − tax)
                                            // / quantity. In this table tax is zero, so an amount
                                            // of 90 over a quantity of 3 shows 30.00 after the
                                            // currency symbol. A quantity of zero makes the
                                            // decimal division throw.
                                            pWordApp.Selection.InsertAfter(((T.mAmount - T.mTax) / T.mQuantity).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            // The money format puts the currency symbol straight
                                            // before a grouped number with two decimals, so 1234.5
                                            // shows as 1,234.50 after the symbol, with the current
                                            // culture's separators.
                                            pWordApp.Selection.InsertAfter(T.mTax.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(T.mAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            // After the amount cell, a row is added beneath and
                                            // one cell move follows. The next product or levy
                                            // row's date is written straight after that move.
                                            pWordApp.Selection.InsertRowsBelow(ref count);
                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            hadToInsertRows = true;
                                        }
                                    }
                                }

                                // The second pass goes over the same list, again for zero-tax rows
                                // only, and writes the payment and expense rows after all product
                                // and levy rows. Their totals were added in the first pass, so
                                // nothing is summed here.
                                foreach (BelraBex.SdhTransaction.sTransDispInfo T in pTrans)
                                {
                                    if (!(T.mTax != 0m))
                                    {
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                                        {
                                            // A new table row is added before writing whenever the
                                            // flag is already true, either because the first pass
                                            // wrote rows or because an earlier zero-tax row was
                                            // visited in this pass. Otherwise the row goes
                                            // straight into the cell the selection is in.
                                            if (hadToInsertRows)
                                            {
                                                pWordApp.Selection.InsertRowsBelow(ref count);
                                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            }

                                            if (T.mPaymentTypeID > 0)
                                            {
                                                // Payments show their bank date; expenses, in the
                                                // else branch, show their effective date.
                                                pWordApp.Selection.InsertAfter(T.mBankDateShort);
                                            }
                                            else
                                            {
                                                pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                            }

                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            // The description is built by the same rules as in the
                                            // first pass, including the package-id cache check and
                                            // the rate-name lookup.
                                            if (T.mPackageID < 0 | itemisePackages)
                                            {
                                                if (T.mPackageID > 0)
                                                {
                                                    int productTypeID = JalvaVel.SdlCache.GetProductTypeID(T.mProductID);
                                                    if (sdhMonthRates.mRateVals == null || sdhMonthRates.mRateVals[0].mRateNameID != T.mPackageID)
                                                    {
                                                        JalvaVel.SdlDB.DBServer.LoadMonthRates(ref sdhMonthRates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                                    }

                                                    string packageDescription = "";
                                                    if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                                    {
                                                        if (JalvaVel.SdlCache.IsTypeNonAccommodation(productTypeID))
                                                        {
                                                            // Here the package text is read through a
                                                            // null-conditional, so a missing rate value leaves
                                                            // packageDescription null, which IsNullOrEmpty
                                                            // treats the same as empty.
                                                            packageDescription = sdhMonthRates.mRateVals.FirstOrDefault((BelraBex.SdhMonthRates.kRateVals p) => p.mProductID == T.mProductID)?.mInvoiceDescription;
                                                        }
                                                        else
                                                        {
                                                            packageDescription = sdhMonthRates.mRateVals.FirstOrDefault((BelraBex.SdhMonthRates.kRateVals p) => p.mProductTypeID == productTypeID)?.mInvoiceDescription;
                                                        }
                                                    }

                                                    if (!string.IsNullOrEmpty(packageDescription))
                                                    {
                                                        pWordApp.Selection.Font.Bold = 0;
                                                        pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                                        pWordApp.Selection.Font.Bold = -1;
                                                        pWordApp.Selection.InsertAfter(packageDescription);
                                                    }
                                                    else
                                                    {
                                                        pWordApp.Selection.Font.Bold = 0;
                                                        pWordApp.Selection.InsertAfter(T.mDescription);
                                                    }
                                                }
                                                else
                                                {
                                                    pWordApp.Selection.Font.Bold = 0;
                                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                                }
                                            }
                                            else
                                            {
                                                string packageDetails = "";
                                                if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0 && JalvaVel.SdlCache.RateNames != null)
                                                {
                                                    foreach (BelraBex.SdhRateName rN in JalvaVel.SdlCache.RateNames)
                                                    {
                                                        if (rN.RateNameID == T.mRateNameID && rN.IsPackage && !string.IsNullOrEmpty(rN.PackageDetails))
                                                        {
                                                            packageDetails = rN.PackageDetails;
                                                            break;
                                                        }
                                                    }
                                                }

                                                if (packageDetails.Length > 0)
                                                {
                                                    pWordApp.Selection.Font.Bold = -1;
                                                    pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                                    pWordApp.Selection.Font.Bold = -1;
                                                    pWordApp.Selection.MoveDown(ref lineUnit, ref start, ref rowUnit);
                                                    pWordApp.Selection.InsertAfter(packageDetails);
                                                    pWordApp.Selection.Font.Bold = 0;
                                                }
                                                else
                                                {
                                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                                }
                                            }

                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(((T.mAmount - T.mTax) / T.mQuantity).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(T.mTax.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(T.mAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            // hadExpRows records that at least one payment or
                                            // expense row was written, which decides the padding
                                            // moves before the table total.
                                            hadExpRows = true;
                                        }

                                        // The flag turns true for every zero-tax row this pass
                                        // visits, written or not. Once any zero-tax row has been
                                        // seen, the next payment or expense row gets a fresh table
                                        // row.
                                        hadToInsertRows = true;
                                    }
                                }

                                // An expense row ends five cell moves past its date cell (date to
                                // amount). When none was written, the same five moves are made
                                // here, so the moves below reach the same total cell in either
                                // case.
                                if (!hadExpRows)
                                {
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                }

                                // Three more moves lead from there to the total cell. The total is
                                // the sum of the rounded amounts of every zero-tax payment,
                                // expense, product and levy row, payments included.
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.InsertAfter(exclVatTableTotal.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                            }

                            continue;
                        }

                        // This test is inverted: TotalsForZim is handled after this block,
                        // TranSummary and TRans2 are handled inside it, and any other name falls
                        // through to the block's continue.
                        if (bookmarkName != "TotalsForZim")
                        {
                            if (bookmarkName == "TranSummary")
                            {
                                bookmark.Select();
                                // When pTrans is null the expense loop is skipped, but the summary
                                // cells are still written from the running totals.
                                if (pTrans != null)
                                {
                                    // Expenses of every tax rate add into the expense net (expensesExcl)
                                    // and into the tax total (salesAndExpensesTax).
                                    foreach (BelraBex.SdhTransaction.sTransDispInfo T in pTrans)
                                    {
                                        // Expenses are taken from the whole list here, taxed or
                                        // not, whichever table bookmarks came before. They are
                                        // added again each time a TranSummary bookmark is met.
                                        if (T.mExpenseTypeID > 0)
                                        {
                                            expensesExcl += T.mAmount - T.mTax;
                                            salesAndExpensesTax += T.mTax;
                                        }
                                    }
                                }

                                // The header cells show net, levies, tax and gross. Gross is amountTotal
                                // + leviesTotal, so levies are added on top of the amounts gathered so
                                // far.
                                pWordApp.Selection.InsertAfter(getAmountString(amountTotal - taxTotal));
                                // The four header values go into neighbouring cells of one row,
                                // one MoveRight apart.
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.InsertAfter(getAmountString(leviesTotal));
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.InsertAfter(getAmountString(taxTotal));
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.InsertAfter(getAmountString(amountTotal + leviesTotal));
                                // MoveDown by one line and then MoveLeft by one cell put the
                                // selection in the cell where the label is written, and a
                                // MoveRight reaches its value cell. The Expenses Excl line repeats
                                // the same moves from the Sales Excl value.
                                pWordApp.Selection.MoveDown(ref lineUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveLeft(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.InsertAfter("Sales Excl");
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.InsertAfter(getAmountString(salesExcl));
                                pWordApp.Selection.MoveDown(ref lineUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveLeft(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.InsertAfter("Expenses Excl");
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.InsertAfter(getAmountString(expensesExcl));
                                if (pTrans != null)
                                {
                                    // summarisedLevyIDs lets each levy id add to at most one line.
                                    // Lines follow the order in which levy ids first appear as the
                                    // transactions and their mTransacts are walked.
                                    List<int> summarisedLevyIDs = new List<int>();
                                    foreach (BelraBex.SdhTransaction.sTransDispInfo T in pTrans)
                                    {
                                        int levyID = -1;
                                        decimal levyAmount = 0m;
                                        foreach (BelraBex.SdhTransaction transact in T.mTransacts)
                                        {
                                            // Sub-transactions with a levy id of zero or less, or
                                            // with a levy that has already been summarised, are
                                            // skipped.
                                            if (transact.LevyID <= 0 || summarisedLevyIDs.Contains(transact.LevyID))
                                            {
                                                continue;
                                            }

                                            // When one transaction brings more than one new levy,
                                            // levyAmount collects all of them and the row is labelled
                                            // with the last levy id.
                                            levyID = transact.LevyID;
                                            summarisedLevyIDs.Add(transact.LevyID);
                                            // The levy's amount is summed over every
                                            // sub-transaction of every transaction in the list,
                                            // not just this one, so a levy charged at 5 on three
                                            // transactions shows 15 on its single line. This scan
                                            // repeats the whole list once for each new levy id.
                                            foreach (BelraBex.SdhTransaction.sTransDispInfo otherTran in pTrans)
                                            {
                                                foreach (BelraBex.SdhTransaction otherTransact in otherTran.mTransacts)
                                                {
                                                    if (otherTransact.LevyID == transact.LevyID)
                                                    {
                                                        levyAmount += otherTransact.Amount;
                                                    }
                                                }
                                            }
                                        }

                                        // Only a positive sum gets a line. A levy whose amounts
                                        // net to zero or less still counts as summarised and is
                                        // never shown.
                                        if (levyAmount > 0m)
                                        {
                                            levyRowCount++;
                                            // A new row is inserted under the current one. A
                                            // MoveLeft followed by four MoveRight calls places the
                                            // selection in the cell for the label, and the amount
                                            // goes one cell further right.
                                            pWordApp.Selection.InsertRowsBelow(ref count);
                                            pWordApp.Selection.MoveLeft(ref cellUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.InsertAfter(JalvaVel.SdlCache.GetLevyName(levyID));
                                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.InsertAfter(getAmountString(levyAmount));
                                        }
                                    }
                                }

                                // The tax line is labelled with the default tax name and shows
                                // salesAndExpensesTax. That holds product tax from the tables
                                // handled earlier plus all expense tax added above. Each remaining
                                // line uses the same insert-row, MoveLeft and four-MoveRight
                                // pattern.
                                pWordApp.Selection.InsertRowsBelow(ref count);
                                pWordApp.Selection.MoveLeft(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.InsertAfter(JalvaVel.SdlCache.GetDefaultTaxName());
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.InsertAfter(getAmountString(salesAndExpensesTax));
                                pWordApp.Selection.InsertRowsBelow(ref count);
                                pWordApp.Selection.MoveLeft(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.InsertAfter("Sub - Total");
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                // Sub-Total equals product amounts plus expense amounts plus
                                // leviesTotal. For example, a product of 115 with 15 tax and 2 in
                                // levies, and an expense of 46 with 6 tax, give 100 + 40 + 21 + 2
                                // = 163.
                                pWordApp.Selection.InsertAfter(getAmountString(salesExcl + expensesExcl + salesAndExpensesTax + leviesTotal));
                                pWordApp.Selection.InsertRowsBelow(ref count);
                                pWordApp.Selection.MoveLeft(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                // Payments shows paymentsTotal, the sum of the payment amounts
                                // that table bookmarks handled earlier added.
                                pWordApp.Selection.InsertAfter("Payments");
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.InsertAfter(getAmountString(paymentsTotal));
                                pWordApp.Selection.InsertRowsBelow(ref count);
                                pWordApp.Selection.MoveLeft(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                // Take the Sub-Total example with its rows counted by an earlier
                                // table, plus a payment row of 50. amountTotal is then 211 and
                                // Balance shows 213, while Sub-Total stays 163, because payment
                                // amounts sit inside amountTotal.
                                pWordApp.Selection.InsertAfter("Balance");
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                // The balance shows amountTotal + leviesTotal, the same gross figure as the
                                // header, and it does not subtract payments.
                                pWordApp.Selection.InsertAfter(getAmountString(amountTotal + leviesTotal));
                            }
                            else if (bookmarkName == "TRans2")
                            {
                                // TRans2 lists every transaction in the list, with no tax or type
                                // filter, and adds nothing to the running totals. Each row fills
                                // five cells: date, description, quantity, unit price and amount.
                                bookmark.Select();
                                if (pTrans != null)
                                {
                                    // This table has its own rates object, reloaded by the same
                                    // package-id check as the other tables.
                                    BelraBex.SdhMonthRates sdhMonthRates = new BelraBex.SdhMonthRates();
                                    foreach (BelraBex.SdhTransaction.sTransDispInfo T in pTrans)
                                    {
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                        pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                        // TRans2 also itemises when Conference is set to itemise
                                        // packages, a setting the two tax-split tables ignore.
                                        if (T.mPackageID < 0 | itemisePackages | conferenceItemisesPackages)
                                        {
                                            if (T.mPackageID > 0)
                                            {
                                                int productTypeID = JalvaVel.SdlCache.GetProductTypeID(T.mProductID);
                                                // The rates are kept while rows share a package id,
                                                // whatever their month.
                                                if (sdhMonthRates.mRateVals == null || sdhMonthRates.mRateVals[0].mRateNameID != T.mPackageID)
                                                {
                                                    JalvaVel.SdlDB.DBServer.LoadMonthRates(ref sdhMonthRates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                                }

                                                string packageDescription = "";
                                                // Package descriptions follow the same document-type
                                                // and non-levy rules as elsewhere.
                                                if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                                {
                                                    if (JalvaVel.SdlCache.IsTypeNonAccommodation(productTypeID))
                                                    {
                                                        packageDescription = sdhMonthRates.mRateVals.FirstOrDefault((BelraBex.SdhMonthRates.kRateVals p) => p.mProductID == T.mProductID)?.mInvoiceDescription;
                                                    }
                                                    else
                                                    {
                                                        packageDescription = sdhMonthRates.mRateVals.FirstOrDefault((BelraBex.SdhMonthRates.kRateVals p) => p.mProductTypeID == productTypeID)?.mInvoiceDescription;
                                                    }
                                                }

                                                if (!string.IsNullOrEmpty(packageDescription))
                                                {
                                                    pWordApp.Selection.Font.Bold = 0;
                                                    pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                                    pWordApp.Selection.Font.Bold = -1;
                                                    pWordApp.Selection.InsertAfter(packageDescription);
                                                }
                                                else
                                                {
                                                    pWordApp.Selection.Font.Bold = 0;
                                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                                }
                                            }
                                            else
                                            {
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(T.mDescription);
                                            }
                                        }
                                        else
                                        {
                                            string packageDetails = "";
                                            // The rate-name lookup is the same as in the other
                                            // tables: the first matching package rate name with
                                            // details wins.
                                            if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0 && JalvaVel.SdlCache.RateNames != null)
                                            {
                                                foreach (BelraBex.SdhRateName rN in JalvaVel.SdlCache.RateNames)
                                                {
                                                    if (rN.RateNameID == T.mRateNameID && rN.IsPackage && !string.IsNullOrEmpty(rN.PackageDetails))
                                                    {
                                                        packageDetails = rN.PackageDetails;
                                                        break;
                                                    }
                                                }
                                            }

                                            if (packageDetails.Length > 0)
                                            {
                                                pWordApp.Selection.Font.Bold = -1;
                                                pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                                pWordApp.Selection.Font.Bold = -1;
                                                pWordApp.Selection.MoveDown(ref lineUnit, ref start, ref rowUnit);
                                                pWordApp.Selection.InsertAfter(packageDetails);
                                                pWordApp.Selection.Font.Bold = 0;
                                            }
                                            else
                                            {
                                                pWordApp.Selection.InsertAfter(T.mDescription);
                                            }
                                        }

                                        pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.InsertAfter(T.mQuantity.ToString());
                                        pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        // Each money value in this table is preceded by an
                                        // inserted tab character.
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        // The unit price here is gross, amount / quantity, with
                                        // the tax left in. An amount of 115 with 15 tax and a
                                        // quantity of 1 shows 115.00, where the tax-split tables
                                        // would show the net 100.00. A zero quantity makes the
                                        // division throw.
                                        pWordApp.Selection.InsertAfter((T.mAmount / T.mQuantity).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                        pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter(T.mAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                        // A row is added after every transaction, the last one
                                        // included, followed by one cell move before the next date
                                        // is written.
                                        pWordApp.Selection.InsertRowsBelow(ref count);
                                        pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    }
                                }
                            }

                            continue;
                        }

                        // TotalsForZim works only from the transaction list passed in, with sums
                        // local to this bookmark. It neither reads nor changes the running totals,
                        // and every amount is rounded to two places AwayFromZero before it is
                        // added.
                        bookmark.Select();
                        decimal roundedLevies = 0m;
                        decimal roundedUntaxed = 0m;
                        decimal taxedGross = 0m;
                        decimal taxedNet = 0m;
                        decimal taxAmount = 0m;
                        decimal totalBeforeLevies = 0m;
                        decimal grandTotal = 0m;
                        // With a null list nothing is written, not even zeros.
                        if (pTrans != null)
                        {
                            foreach (BelraBex.SdhTransaction.sTransDispInfo T in pTrans)
                            {
                                // Levy rows add into roundedLevies. A levy row that also has no tax is
                                // counted in roundedUntaxed as well, and the subtraction after the loop takes roundedLevies back out.
                                if (T.mLevyID > 0)
                                {
                                    // Any positive mLevyID marks a levy row here, whatever its
                                    // tax.
                                    roundedLevies += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                }

                                // A row counts as untaxed only when both its own tax and its levy
                                // taxes are zero or less. A row with levy taxes but no tax of its
                                // own lands in neither the untaxed nor the taxed sums.
                                if (T.mTax <= 0m && T.mLevyTaxes <= 0m)
                                {
                                    roundedUntaxed += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                }

                                // Only a tax above zero puts a row into the taxed sums, so a row
                                // with negative tax and no levy taxes counts as untaxed.
                                if (T.mTax > 0m)
                                {
                                    taxedGross += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                    // Net of taxed rows is rounded amount minus rounded tax, so
                                    // the shown tax (taxAmount) equals the gap between the shown gross and
                                    // net.
                                    taxedNet += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero) - Math.Round(T.mTax, 2, MidpointRounding.AwayFromZero);
                                }
                            }

                            roundedUntaxed -= roundedLevies;
                            // Example: a taxed row of 115 with 15 tax, an untaxed row of 40 and a
                            // levy of 10 give taxedNet 100, taxAmount 15, taxedGross 115, roundedUntaxed 40, totalBeforeLevies 155 and
                            // grandTotal 165.
                            grandTotal = taxedGross + roundedUntaxed + roundedLevies;
                            // Because taxedNet is built from rounded amounts minus rounded taxes,
                            // taxAmount comes out as the sum of the taxed rows' rounded taxes.
                            taxAmount = taxedGross - taxedNet;
                            // Only tax, payment-card, account and statement documents get totals;
                            // for any other type the bookmark is selected and left empty. Both
                            // cases write the same seven values.
                            switch (pHTMLDocType)
                            {
                                case BelraBex.Enums.HTMLDocType.PaymentCard:
                                case BelraBex.Enums.HTMLDocType.Tax:
                                    // Each value is followed by three cell moves, so the seven
                                    // figures fill every third cell from the bookmark onward:
                                    // taxed net, tax, taxed gross, untaxed, total before levies,
                                    // levies and grand total.
                                    pWordApp.Selection.InsertAfter(taxedNet.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.InsertAfter(taxAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.InsertAfter(taxedGross.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.InsertAfter(roundedUntaxed.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    // totalBeforeLevies works out to taxedGross + roundedUntaxed,
                                    // since grandTotal added roundedLevies to those two.
                                    totalBeforeLevies = grandTotal - roundedLevies;
                                    pWordApp.Selection.InsertAfter(totalBeforeLevies.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.InsertAfter(roundedLevies.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.InsertAfter(grandTotal.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    break;
                                // Account and statement documents get the same figures in the same
                                // cells as the tax case.
                                case BelraBex.Enums.HTMLDocType.Account:
                                case BelraBex.Enums.HTMLDocType.Statement:
                                    pWordApp.Selection.InsertAfter(taxedNet.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.InsertAfter(taxAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.InsertAfter(taxedGross.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.InsertAfter(roundedUntaxed.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    totalBeforeLevies = grandTotal - roundedLevies;
                                    pWordApp.Selection.InsertAfter(totalBeforeLevies.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.InsertAfter(roundedLevies.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.InsertAfter(grandTotal.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    break;
                            }
                        }

                        continue;
                    }

                    // TransactionsInclVat mirrors TransactionsExclVate for rows whose tax is not
                    // zero. It uses the same two passes, total rules, flags and row writing, and
                    // differs only in the filter and in the cell moves before the table total.
                    bookmark.Select();
                    if (pTrans != null)
                    {
                        BelraBex.SdhMonthRates sdhMonthRates = new BelraBex.SdhMonthRates();
                        hadExpRows = false;
                        hadToInsertRows = false;
                        // inclVatTableTotal sums the rounded amounts of the non-zero-tax payment,
                        // expense, product and levy rows, payments included.
                        decimal inclVatTableTotal = 0m;
                        foreach (BelraBex.SdhTransaction.sTransDispInfo T in pTrans)
                        {
                            // This is the complement of the exclusive table's filter, so a row
                            // belongs to exactly one of the two tax-split tables. With both
                            // bookmarks present, each classed row is added to the running totals
                            // once between them.
                            if (!(T.mTax == 0m))
                            {
                                if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                                {
                                    // Payment and expense amounts join the totals here and are
                                    // written only in the second pass.
                                    taxTotal += T.mTax;
                                    amountTotal += T.mAmount;
                                    inclVatTableTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                    if (T.mPaymentTypeID > 0)
                                    {
                                        paymentsTotal += T.mAmount;
                                    }
                                }
                                else if (T.mProductID > 0)
                                {
                                    leviesTotal += T.mLevies;
                                    taxTotal += T.mTax;
                                    amountTotal += T.mAmount;
                                    inclVatTableTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                    salesExcl += T.mAmount - T.mTax;
                                    salesAndExpensesTax += T.mTax;
                                }
                                else if (T.mLevyID > 0)
                                {
                                    taxTotal += T.mTax;
                                    amountTotal += T.mAmount;
                                    inclVatTableTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                    leviesTotal += T.mLevies;
                                }

                                // As in the exclusive table, only product and levy rows are
                                // written in this pass.
                                if (T.mProductID > 0 || T.mLevyID > 0)
                                {
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    // The description follows the same itemised and rate-name
                                    // paths, using only itemisePackages and not the Conference
                                    // flag.
                                    if (T.mPackageID < 0 | itemisePackages)
                                    {
                                        if (T.mPackageID > 0)
                                        {
                                            int productTypeID = JalvaVel.SdlCache.GetProductTypeID(T.mProductID);
                                            // This table has its own rates object, so the first
                                            // packaged row here always loads rates, even if an
                                            // earlier table loaded the same package.
                                            if (sdhMonthRates.mRateVals == null || sdhMonthRates.mRateVals[0].mRateNameID != T.mPackageID)
                                            {
                                                JalvaVel.SdlDB.DBServer.LoadMonthRates(ref sdhMonthRates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                            }

                                            string packageDescription = "";
                                            if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                            {
                                                if (JalvaVel.SdlCache.IsTypeNonAccommodation(productTypeID))
                                                {
                                                    // A null-conditional read leaves the package
                                                    // description null when no rate value matches, and
                                                    // only the plain description is written.
                                                    packageDescription = sdhMonthRates.mRateVals.FirstOrDefault((BelraBex.SdhMonthRates.kRateVals p) => p.mProductID == T.mProductID)?.mInvoiceDescription;
                                                }
                                                else
                                                {
                                                    packageDescription = sdhMonthRates.mRateVals.FirstOrDefault((BelraBex.SdhMonthRates.kRateVals p) => p.mProductTypeID == productTypeID)?.mInvoiceDescription;
                                                }
                                            }

                                            if (!string.IsNullOrEmpty(packageDescription))
                                            {
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                                pWordApp.Selection.Font.Bold = -1;
                                                pWordApp.Selection.InsertAfter(packageDescription);
                                            }
                                            else
                                            {
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(T.mDescription);
                                            }
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }
                                    else
                                    {
                                        string packageDetails = "";
                                        // The first cached rate name with this row's rate name id
                                        // that is a package with details supplies the second line.
                                        if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0 && JalvaVel.SdlCache.RateNames != null)
                                        {
                                            foreach (BelraBex.SdhRateName rN in JalvaVel.SdlCache.RateNames)
                                            {
                                                if (rN.RateNameID == T.mRateNameID && rN.IsPackage && !string.IsNullOrEmpty(rN.PackageDetails))
                                                {
                                                    packageDetails = rN.PackageDetails;
                                                    break;
                                                }
                                            }
                                        }

                                        if (packageDetails.Length > 0)
                                        {
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.MoveDown(ref lineUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.InsertAfter(packageDetails);
                                            pWordApp.Selection.Font.Bold = 0;
                                        }
                                        else
                                        {
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }

                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    // Net unit price again: an amount of 115 with 15 tax and a
                                    // quantity of 2 shows 50.00, while the tax and amount cells
                                    // show 15.00 and 115.00.
                                    pWordApp.Selection.InsertAfter(((T.mAmount - T.mTax) / T.mQuantity).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mTax.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    // A row is added after each written row, and the following
                                    // cell move brings the selection to where the next date goes.
                                    pWordApp.Selection.InsertRowsBelow(ref count);
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    hadToInsertRows = true;
                                }
                            }
                        }

                        // Payment and expense rows with non-zero tax are written in this pass,
                        // under the same flag rules as the exclusive table's second pass.
                        foreach (BelraBex.SdhTransaction.sTransDispInfo T in pTrans)
                        {
                            if (!(T.mTax == 0m))
                            {
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                                {
                                    // Here the new row is added and the cell move made before the
                                    // alignment is set, and the row is then written.
                                    if (hadToInsertRows)
                                    {
                                        pWordApp.Selection.InsertRowsBelow(ref count);
                                        pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    }

                                    if (T.mPaymentTypeID > 0)
                                    {
                                        pWordApp.Selection.InsertAfter(T.mBankDateShort);
                                    }
                                    else
                                    {
                                        pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    }

                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    if (T.mPackageID < 0 | itemisePackages)
                                    {
                                        if (T.mPackageID > 0)
                                        {
                                            int productTypeID = JalvaVel.SdlCache.GetProductTypeID(T.mProductID);
                                            if (sdhMonthRates.mRateVals == null || sdhMonthRates.mRateVals[0].mRateNameID != T.mPackageID)
                                            {
                                                JalvaVel.SdlDB.DBServer.LoadMonthRates(ref sdhMonthRates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                            }

                                            string packageDescription = "";
                                            if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                            {
                                                if (JalvaVel.SdlCache.IsTypeNonAccommodation(productTypeID))
                                                {
                                                    packageDescription = sdhMonthRates.mRateVals.FirstOrDefault((BelraBex.SdhMonthRates.kRateVals p) => p.mProductID == T.mProductID)?.mInvoiceDescription;
                                                }
                                                else
                                                {
                                                    packageDescription = sdhMonthRates.mRateVals.FirstOrDefault((BelraBex.SdhMonthRates.kRateVals p) => p.mProductTypeID == productTypeID)?.mInvoiceDescription;
                                                }
                                            }

                                            if (!string.IsNullOrEmpty(packageDescription))
                                            {
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                                pWordApp.Selection.Font.Bold = -1;
                                                pWordApp.Selection.InsertAfter(packageDescription);
                                            }
                                            else
                                            {
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(T.mDescription);
                                            }
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }
                                    else
                                    {
                                        string packageDetails = "";
                                        if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0 && JalvaVel.SdlCache.RateNames != null)
                                        {
                                            foreach (BelraBex.SdhRateName rN in JalvaVel.SdlCache.RateNames)
                                            {
                                                if (rN.RateNameID == T.mRateNameID && rN.IsPackage && !string.IsNullOrEmpty(rN.PackageDetails))
                                                {
                                                    packageDetails = rN.PackageDetails;
                                                    break;
                                                }
                                            }
                                        }

                                        if (packageDetails.Length > 0)
                                        {
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.MoveDown(ref lineUnit, ref start, ref rowUnit);
                                            pWordApp.Selection.InsertAfter(packageDetails);
                                            pWordApp.Selection.Font.Bold = 0;
                                        }
                                        else
                                        {
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }

                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(((T.mAmount - T.mTax) / T.mQuantity).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mTax.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    hadExpRows = true;
                                }

                                hadToInsertRows = true;
                            }
                        }

                        // The same five-move padding as in the exclusive table stands in for the
                        // moves of an unwritten expense row.
                        if (!hadExpRows)
                        {
                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                        }

                        // Six moves lead from there to this table's total cell, not three as in
                        // the exclusive table, so the two totals sit at different cell offsets
                        // from the last row.
                        pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                        pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                        pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                        pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                        pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                        pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                        pWordApp.Selection.InsertAfter(inclVatTableTotal.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                    }

                    continue;
                }

                // Transactions lists every transaction in one table with no tax split: product and
                // levy rows first, then payment and expense rows. Its column layout depends on the
                // template file name in pDocName. It adds into the running totals like the
                // tax-split tables but writes no table total.
                bookmark.Select();
                if (pTrans != null)
                {
                    // This table has its own rates object, checked per row by package id as in the
                    // other tables.
                    BelraBex.SdhMonthRates sdhMonthRates = new BelraBex.SdhMonthRates();
                    foreach (BelraBex.SdhTransaction.sTransDispInfo T in pTrans)
                    {
                        // There is no levy branch here: a levy row adds nothing to the running
                        // totals, although it is still written as a row unless the template is
                        // Template4.doc.
                        if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                        {
                            taxTotal += T.mTax;
                            amountTotal += T.mAmount;
                            if (T.mPaymentTypeID > 0)
                            {
                                paymentsTotal += T.mAmount;
                            }
                        }
                        else if (T.mProductID > 0)
                        {
                            leviesTotal += T.mLevies;
                            taxTotal += T.mTax;
                            amountTotal += T.mAmount;
                            // Product net and tax feed salesExcl and salesAndExpensesTax, as in
                            // the tax-split tables.
                            salesExcl += T.mAmount - T.mTax;
                            salesAndExpensesTax += T.mTax;
                        }

                        // Template4.doc shows product rows only; the other templates show product
                        // and levy rows. Payment and expense rows are written in the next loop.
                        if ((pDocName != "Template4.doc" || T.mProductID > 0) && (T.mProductID > 0 || T.mLevyID > 0))
                        {
                            // Unlike the tax-split tables, this table adds a row before writing
                            // instead of after, once any row has been written. The flag is not
                            // reset when this handler starts.
                            if (hadToInsertRows)
                            {
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertRowsBelow(ref count);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                            }

                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                            pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                            // The Conference itemise flag also counts here, as in TRans2.
                            if (T.mPackageID < 0 | itemisePackages | conferenceItemisesPackages)
                            {
                                if (T.mPackageID > 0)
                                {
                                    int productTypeID = JalvaVel.SdlCache.GetProductTypeID(T.mProductID);
                                    // The rates reload only when the package id changes from that
                                    // of the first loaded rate value.
                                    if (sdhMonthRates.mRateVals == null || sdhMonthRates.mRateVals[0].mRateNameID != T.mPackageID)
                                    {
                                        JalvaVel.SdlDB.DBServer.LoadMonthRates(ref sdhMonthRates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                    }

                                    string packageDescription = "";
                                    // Only package ids above 1 look up a package description here.
                                    // A row with package id 1 still loads rates but shows just its
                                    // description.
                                    if (T.mPackageID > 1 && mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                    {
                                        if (JalvaVel.SdlCache.IsTypeNonAccommodation(productTypeID))
                                        {
                                            BelraBex.SdhMonthRates.kRateVals kRateVals = sdhMonthRates.mRateVals.FirstOrDefault((BelraBex.SdhMonthRates.kRateVals p) => p.mProductID == T.mProductID);
                                            if (kRateVals != null)
                                            {
                                                packageDescription = kRateVals.mInvoiceDescription;
                                            }
                                        }
                                        else
                                        {
                                            BelraBex.SdhMonthRates.kRateVals kRateVals = sdhMonthRates.mRateVals.FirstOrDefault((BelraBex.SdhMonthRates.kRateVals p) => p.mProductTypeID == productTypeID);
                                            if (kRateVals != null)
                                            {
                                                packageDescription = kRateVals.mInvoiceDescription;
                                            }
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(packageDescription))
                                    {
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.Font.Bold = 0;
                                        pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                        pWordApp.Selection.Font.Bold = -1;
                                        pWordApp.Selection.InsertAfter(packageDescription);
                                    }
                                    else
                                    {
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.Font.Bold = 0;
                                        pWordApp.Selection.InsertAfter(T.mDescription);
                                    }
                                }
                                else
                                {
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.Font.Bold = 0;
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                }
                            }
                            else
                            {
                                string packageDetails = "";
                                // The rate-name lookup needs a document type that allows package
                                // details, a non-levy row and a loaded RateNames cache.
                                if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0 && JalvaVel.SdlCache.RateNames != null)
                                {
                                    foreach (BelraBex.SdhRateName rN in JalvaVel.SdlCache.RateNames)
                                    {
                                        if (rN.RateNameID == T.mRateNameID && rN.IsPackage && !string.IsNullOrEmpty(rN.PackageDetails))
                                        {
                                            packageDetails = rN.PackageDetails;
                                            break;
                                        }
                                    }
                                }

                                if (packageDetails.Length > 0)
                                {
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.Font.Bold = -1;
                                    pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                    pWordApp.Selection.Font.Bold = -1;
                                    // The bold description ends with a line break; the selection
                                    // moves down a line so the package details are written beneath
                                    // it.
                                    pWordApp.Selection.MoveDown(ref lineUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(packageDetails);
                                    pWordApp.Selection.Font.Bold = 0;
                                }
                                else
                                {
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                }
                            }

                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                            // Template4.doc columns after the description are net amount, the
                            // row's levies, tax and gross with levies added. A product of 230 with
                            // 30 tax and 4 in levies shows 200.00, 4.00, 30.00 and 234.00.
                            if (pDocName == "Template4.doc")
                            {
                                pWordApp.Selection.InsertAfter((T.mAmount - T.mTax).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mLevies.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mTax.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter((T.mAmount + T.mLevies).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                            }
                            else if (pDocName == "Template5.doc" || pDocName == "Template6.doc")
                            {
                                // Template5.doc and Template6.doc use quantity, net unit price and
                                // amount, with no tax column.
                                pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(((T.mAmount - T.mTax) / T.mQuantity).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                            }
                            else
                            {
                                // For the other templates, when the venue's standard summary is
                                // on, accommodation products leave the quantity cell empty. The
                                // move past the cell still happens, so later values stay in their
                                // columns.
                                if (mActiveVenue.InvoiceStandardSummary && JalvaVel.SdlCache.IsAccommodation(T.mProductID))
                                {
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                }
                                else
                                {
                                    pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                }

                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                // Template3.doc shows net unit price and net line total in place
                                // of the unit price: 230 with 30 tax over a quantity of 2 gives
                                // 100.00 and 200.00. Template3 fills these cells even for
                                // summarised accommodation.
                                if (pDocName == "Template3.doc")
                                {
                                    pWordApp.Selection.InsertAfter(((T.mAmount - T.mTax) / T.mQuantity).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter((T.mAmount - T.mTax).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                }
                                else
                                {
                                    // Outside Template3.doc, summarised accommodation also leaves
                                    // the unit price cell empty, stepping over it.
                                    if (mActiveVenue.InvoiceStandardSummary && JalvaVel.SdlCache.IsAccommodation(T.mProductID))
                                    {
                                        pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    }
                                    else
                                    {
                                        // The other templates show the row's own mUnitPrice rather
                                        // than a value worked out from amount and tax.
                                        pWordApp.Selection.InsertAfter(T.mUnitPrice.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                        pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    }

                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                }

                                // Tax and amount close the row for every template except
                                // Template4, 5 and 6.
                                pWordApp.Selection.InsertAfter(T.mTax.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                            }

                            hadToInsertRows = true;
                        }
                    }

                    // When product or levy rows were written, one row is added under the last of
                    // them before the payment loop starts, and each payment or expense row then
                    // adds another before it is written.
                    if (hadToInsertRows)
                    {
                        pWordApp.Selection.InsertRowsBelow(ref count);
                    }

                    // All payment and expense rows, whatever their tax, are written here; their
                    // totals were added in the loop above.
                    foreach (BelraBex.SdhTransaction.sTransDispInfo T in pTrans)
                    {
                        if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                        {
                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                            if (hadToInsertRows)
                            {
                                pWordApp.Selection.InsertRowsBelow(ref count);
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                            }

                            if (T.mPaymentTypeID > 0)
                            {
                                // Payments show their bank date; expenses, in the else branch,
                                // show their effective date.
                                pWordApp.Selection.InsertAfter(T.mBankDateShort);
                            }
                            else
                            {
                                pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                            }

                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                            // Any positive package id can get a package description here; the
                            // above-1 check applies only to the product rows.
                            if (T.mPackageID < 0 | itemisePackages | conferenceItemisesPackages)
                            {
                                if (T.mPackageID > 0)
                                {
                                    int productTypeID = JalvaVel.SdlCache.GetProductTypeID(T.mProductID);
                                    // The rates object is shared with the product loop, so a
                                    // package already loaded there is not reloaded for a payment
                                    // row.
                                    if (sdhMonthRates.mRateVals == null || sdhMonthRates.mRateVals[0].mRateNameID != T.mPackageID)
                                    {
                                        JalvaVel.SdlDB.DBServer.LoadMonthRates(ref sdhMonthRates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                    }

                                    string packageDescription = "";
                                    if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                    {
                                        if (JalvaVel.SdlCache.IsTypeNonAccommodation(productTypeID))
                                        {
                                            packageDescription = sdhMonthRates.mRateVals.FirstOrDefault((BelraBex.SdhMonthRates.kRateVals p) => p.mProductID == T.mProductID)?.mInvoiceDescription;
                                        }
                                        else
                                        {
                                            packageDescription = sdhMonthRates.mRateVals.FirstOrDefault((BelraBex.SdhMonthRates.kRateVals p) => p.mProductTypeID == productTypeID)?.mInvoiceDescription;
                                        }
                                    }

                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    if (!string.IsNullOrEmpty(packageDescription))
                                    {
                                        pWordApp.Selection.Font.Bold = 0;
                                        pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                        pWordApp.Selection.Font.Bold = -1;
                                        pWordApp.Selection.InsertAfter(packageDescription);
                                    }
                                    else
                                    {
                                        pWordApp.Selection.Font.Bold = 0;
                                        pWordApp.Selection.InsertAfter(T.mDescription);
                                    }
                                }
                                else
                                {
                                    pWordApp.Selection.Font.Bold = 0;
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                }
                            }
                            else
                            {
                                string packageDetails = "";
                                // The same rate-name lookup supplies bold package details for
                                // payment and expense rows too.
                                if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0 && JalvaVel.SdlCache.RateNames != null)
                                {
                                    foreach (BelraBex.SdhRateName rN in JalvaVel.SdlCache.RateNames)
                                    {
                                        if (rN.RateNameID == T.mRateNameID && rN.IsPackage && !string.IsNullOrEmpty(rN.PackageDetails))
                                        {
                                            packageDetails = rN.PackageDetails;
                                            break;
                                        }
                                    }
                                }

                                if (packageDetails.Length > 0)
                                {
                                    pWordApp.Selection.Font.Bold = -1;
                                    pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                    pWordApp.Selection.Font.Bold = -1;
                                    pWordApp.Selection.MoveDown(ref lineUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.InsertAfter(packageDetails);
                                    pWordApp.Selection.Font.Bold = 0;
                                }
                                else
                                {
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                }
                            }

                            pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                            // Template4.doc payment and expense rows step over the levies cell,
                            // leaving it empty, so their tax and amount fall under the product
                            // rows' tax and gross columns.
                            if (pDocName == "Template4.doc")
                            {
                                pWordApp.Selection.InsertAfter((T.mAmount - T.mTax).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.InsertAfter(T.mTax.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                            }
                            else if (pDocName == "Template5.doc" || pDocName == "Template6.doc")
                            {
                                // For Template5.doc and Template6.doc, payment and expense rows
                                // use the same three columns as product rows.
                                pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(((T.mAmount - T.mTax) / T.mQuantity).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                            }
                            else
                            {
                                // In the other templates the quantity is always written for these
                                // rows, with no standard-summary skip. Template3.doc again shows
                                // net unit price and net total, and the rest show mUnitPrice.
                                pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                if (pDocName == "Template3.doc")
                                {
                                    pWordApp.Selection.InsertAfter(((T.mAmount - T.mTax) / T.mQuantity).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter((T.mAmount - T.mTax).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                }
                                else
                                {
                                    pWordApp.Selection.InsertAfter(T.mUnitPrice.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                }

                                pWordApp.Selection.InsertAfter(T.mTax.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref cellUnit, ref start, ref rowUnit);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                            }

                            // After the first payment or expense row the flag is true, so each
                            // later one starts by adding a row.
                            hadToInsertRows = true;
                        }
                    }
                }
            }

            // After all bookmarks, getBalance is given the full transaction list, and its result
            // goes with the reservation and the account and contact ids to addHyperlinks.
            addHyperlinks(pWordApp, pRes, getBalance(pTrans), pAccountID, pContactID);
            // The Application passed in is returned, holding the active document as the bookmark
            // handlers left it.
            return pWordApp;
        }
    }
}
