/*
 * Turns the rows of the accounting summary list view into either a spreadsheet or a posted
 * accounting summary, and drives the post to the venue's accounting system. Both export paths
 * first copy the list view rows into the shared mItems array and read each row's sub-items by
 * fixed index 0 to 11, so the list view's column order is a contract for both. DoExportNew builds
 * AccountingLineItem records, flipping signs on some expense and payment rows unless the
 * accounting type is AccrualStandard, and sends them to the database server in one post. The post
 * button handler runs account and GL checks, then takes a Pastel, Xero or other path, and the
 * other path may call DoExportNew. The deposit, Xero connect and view buttons open dialogs driven
 * by the form's report data and reconciliation ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

using DorraVan;

using SharedUtils;
using Account = SharedUtils.FennolioXeroInterface.Account;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class AccountingSummaryExport : FormTemplate
    {
        /// <summary>
        /// Builds one AccountingLineItem per eligible list view row and posts them all with
        /// PostToSummary in a single call. It returns true only when that post reports success. Any
        /// exception while reading rows ends the whole export, for example column text that Convert
        /// cannot parse or a Tag that is not a TagStruct. In that case the exception is logged,
        /// nothing is posted and false is returned.
        /// </summary>
        public bool DoExportNew(bool pDetailed = true)
        {
            var posted = false;

            try
            {
                var taxes = SdlDB.DBServer.LoadAllTaxes();

                // mItems is the form-level row array shared with DoExport. It is refilled from the
                // list view on every call, and the list view itself is left in place here.
                mItems = new ListViewItem[ASEListView.Items.Count];
                ASEListView.Items.CopyTo(mItems, 0);
                expandALL(false);

                var lineItems = new List<AccountingLineItem>();

                for (var i = 0; i < mItems.Length; i++)
                {
                    // Rows drawn in orange, dark green or blue are never posted. Only the fore
                    // colour decides this, so changing those colours where rows are built changes
                    // what gets posted.
                    if (mItems[i].ForeColor == Color.Orange
                        || mItems[i].ForeColor == Color.DarkGreen
                        || mItems[i].ForeColor == Color.Blue)
                    {
                        continue;
                    }

                    // Every flag starts false and TransIds starts empty, so only the branch below
                    // that matches the row sets anything.
                    var lineItem = new AccountingLineItem
                    {
                        IsWriteOff = false,
                        IsPayment = false,
                        IsRefund = false,
                        IsCreditNote = false,
                        TransIds = new List<int>()
                    };

                    // A row with no GL code text in column 1 is skipped, so a blank or missing GL
                    // code never reaches the post.
                    if (mItems[i].SubItems.Count <= 1 || mItems[i].SubItems[1] == null ||
                        string.IsNullOrEmpty(mItems[i].SubItems[1].Text)) continue;

                    lineItem.GLCode = mItems[i].SubItems[1].Text;

                    // For the venue with ID 17358 only, a GL code of exactly Undefined is posted
                    // as Accommodation. This runs before the credit note test below, which then
                    // reads the changed code.
                    if (mActiveVenue.VenueID == 17358 && lineItem.GLCode == "Undefined")
                    {
                        lineItem.GLCode = "Accommodation";
                    }

                    // Each optional column is read only when the row has that many sub-items and
                    // the text is not empty, so a short row leaves the field at its default
                    // instead of failing. The numeric and date columns go through Convert, which
                    // uses the current culture and throws on text it cannot parse.
                    if (mItems[i].SubItems.Count > 2 &&
                        mItems[i].SubItems[2] != null &&
                        !string.IsNullOrEmpty(mItems[i].SubItems[2].Text))
                    {
                        lineItem.GLDescription = mItems[i].SubItems[2].Text;
                    }

                    if (mItems[i].SubItems.Count > 0 &&
                        mItems[i].SubItems[0] != null &&
                        !string.IsNullOrEmpty(mItems[i].SubItems[0].Text))
                    {
                        lineItem.Debtor = mItems[i].SubItems[0].Text;
                        // Only text that starts with + is changed, and then every + in it is
                        // removed, so '+A+B' becomes 'AB'. The test runs before Trim, so ' +A'
                        // keeps its plus and is only trimmed.
                        if (lineItem.Debtor.StartsWith("+"))
                        {
                            lineItem.Debtor = lineItem.Debtor.Replace("+", string.Empty);
                        }
                        lineItem.Debtor = lineItem.Debtor.Trim();
                    }

                    if (mItems[i].SubItems.Count > 9 &&
                        mItems[i].SubItems[9] != null &&
                        !string.IsNullOrEmpty(mItems[i].SubItems[9].Text))
                    {
                        // Column 9 holds the tax-inclusive amount, which is the value the zero
                        // checks and sign flips below act on.
                        lineItem.Amount = Convert.ToDecimal(mItems[i].SubItems[9].Text);
                    }

                    if (mItems[i].SubItems.Count > 3 &&
                        mItems[i].SubItems[3] != null &&
                        !string.IsNullOrEmpty(mItems[i].SubItems[3].Text))
                    {
                        lineItem.Folio = Convert.ToInt32(mItems[i].SubItems[3].Text);
                    }

                    if (mItems[i].SubItems.Count > 4 &&
                        mItems[i].SubItems[4] != null &&
                        !string.IsNullOrEmpty(mItems[i].SubItems[4].Text))
                    {
                        lineItem.EffectiveDate = Convert.ToDateTime(mItems[i].SubItems[4].Text);
                    }

                    if (mItems[i].SubItems.Count > 5 &&
                        mItems[i].SubItems[5] != null &&
                        !string.IsNullOrEmpty(mItems[i].SubItems[5].Text))
                    {
                        lineItem.BankDate = Convert.ToDateTime(mItems[i].SubItems[5].Text);
                    }

                    if (mItems[i].SubItems.Count > 6 &&
                        mItems[i].SubItems[6] != null &&
                        !string.IsNullOrEmpty(mItems[i].SubItems[6].Text))
                    {
                        lineItem.DateCreated = Convert.ToDateTime(mItems[i].SubItems[6].Text);
                    }

                    if (mItems[i].SubItems.Count > 7 &&
                        mItems[i].SubItems[7] != null &&
                        !string.IsNullOrEmpty(mItems[i].SubItems[7].Text))
                    {
                        lineItem.AmountExl = Convert.ToDecimal(mItems[i].SubItems[7].Text);
                    }

                    if (mItems[i].SubItems.Count > 8 &&
                        mItems[i].SubItems[8] != null &&
                        !string.IsNullOrEmpty(mItems[i].SubItems[8].Text))
                    {
                        lineItem.TaxAmount = Convert.ToDecimal(mItems[i].SubItems[8].Text);
                    }

                    if (mItems[i].SubItems.Count > 10 &&
                        mItems[i].SubItems[10] != null &&
                        !string.IsNullOrEmpty(mItems[i].SubItems[10].Text))
                    {
                        lineItem.TaxPerc = Convert.ToDouble(mItems[i].SubItems[10].Text);
                    }

                    if (mItems[i].SubItems.Count > 11 &&
                        mItems[i].SubItems[11] != null &&
                        !string.IsNullOrEmpty(mItems[i].SubItems[11].Text))
                    {
                        lineItem.TotalCredit = Convert.ToDecimal(mItems[i].SubItems[11].Text);
                    }

                    // TaxID is looked up only for a non-zero rate. The first loaded tax whose
                    // percentage or rule percentage equals TaxPerc exactly wins, and with no match
                    // TaxID keeps its default. Example: with two taxes at 15, a row rate of 15
                    // takes the first one's ID.
                    if (taxes != null && taxes.Count > 0 && lineItem.TaxPerc != 0d)
                    {
                        var taxesSub = taxes.Where(T => T.mPercentage == lineItem.TaxPerc
                                                        || T.mRulePercentage == lineItem.TaxPerc).ToList();

                        if (taxesSub.Count > 0)
                        {
                            lineItem.TaxID = taxesSub[0].mTaxID;
                        }
                    }

                    // A GL code containing ' (Credit Note)' marks a credit note without looking at
                    // the Tag. Its transaction IDs come from getCreditNoteTransactions, and the
                    // line is added whatever its amount.
                    if (lineItem.GLCode.Contains(" (Credit Note)"))
                    {
                        lineItem.TransIds.AddRange(getCreditNoteTransactions(lineItem).ToArray());
                        lineItem.IsCreditNote = true;
                        lineItems.Add(lineItem);
                    }
                    else if (mItems[i].Tag != null)
                    {
                        // Here the Tag must be a TagStruct. Its flags are tested in the order
                        // credit note, expense, payment, so a tag with more than one flag set
                        // takes the first branch that matches.
                        var tagStruct = (TagStruct)mItems[i].Tag;
                        if (tagStruct.IsCreditNote)
                        {
                            lineItem.TransIds.AddRange(getCreditNoteTransactions(lineItem).ToArray());
                            lineItem.IsCreditNote = true;
                            lineItems.Add(lineItem);
                        }
                        else if (tagStruct.IsExpense)
                        {
                            // An expense row is replaced by the item getExpenseBalances builds
                            // from the line and tag. An item with a zero Amount is dropped.
                            var expense = getExpenseBalances(lineItem, tagStruct);

                            if (expense.Amount != 0)
                            {
                                // Signs are flipped only for the listed types, and only when the
                                // accounting type is not AccrualStandard.
                                expense = adjustAmountNegative(expense);

								// IsPayment is set for refunds, for purchase, credit note,
								// commission and rental invoices, and for types that
								// SdlCache.IsRefund reports. Unlike the sign flip above, this
								// happens under every accounting type.
								if (expense.IsRefund || expense.ExpenseTypeID == (int)Enums.enumExpenseTypes.Purchase_Invoice || expense.ExpenseTypeID == (int)Enums.enumExpenseTypes.Credit_Note || (expense.ExpenseTypeID == (int)Enums.enumExpenseTypes.Commission_Invoice) || (expense.ExpenseTypeID == (int)Enums.enumExpenseTypes.Rental_Invoice) || SdlCache.IsRefund(expense.ExpenseTypeID))
								{
									expense.IsPayment = true;
								}

                                lineItems.Add(expense);
                            }
                        }
                        else if (tagStruct.IsPayment)
                        {
                            // A payment row is replaced by the item getPaymentBalances builds and
                            // marked as a customer payment rather than a supplier payment.
                            var payment = getPaymentBalances(lineItem, tagStruct);
                            payment.IsSupplierPayment = false;
                            payment.IsPayment = true;
                            // Outside AccrualStandard the payment amount is negated, so 250
                            // becomes -250. Only Amount is flipped here; AmountExl and TaxAmount
                            // keep their signs.
                            if (mAccountingType != ReportAccountingType.AccrualStandard)
                            {
                                payment.Amount = payment.Amount*-1;
                            }

                            // Zero payments are not posted. Negation leaves zero unchanged, so the
                            // flip above does not affect this test.
                            if (payment.Amount != 0)
                            {
                                lineItems.Add(payment);
                            }
                        }
                        else
                        {
                            // A row whose Tag is none of the three kinds is posted as read.
                            lineItems.Add(lineItem);
                        }
                    }
                    else
                    {
                        // A row without a Tag is also posted as read.
                        lineItems.Add(lineItem);
                    }
                }

                // ExportID ties the post to the current reconciliation. ExportDate is the report's
                // close date, not the current time.
                var postData = new AccountingPostData
                {
                    LineItems = lineItems,
                    ExportID = mReconID,
                    ExportDate = mReportData.Balances.CloseDate,
                    ReportAccountingType = mAccountingType
                };

                var ei = string.Empty;
                // ei receives the server's error text, and it is shown only when the post fails.
                // An exception goes to the log instead and shows no message.
                posted = SdlDB.DBServer.PostToSummary(ref ei, postData);

                if (!posted)
                {
                    MessageBox.Show(ei, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
            }

            return posted;
        }

        /// <summary>
        /// Negates Amount, AmountExl and TaxAmount when the accounting type is not AccrualStandard
        /// and the item is a refund or a purchase, credit note, commission or rental invoice. Every
        /// other item comes back unchanged. Example: a purchase invoice of 115, with 100 excluding
        /// tax and 15 tax, becomes -115, -100 and -15. The refund test runs first, so a refund
        /// whose type also matches is flipped only once. The caller's IsPayment test uses these
        /// same types plus SdlCache.IsRefund.
        /// </summary>
        private AccountingLineItem adjustAmountNegative(AccountingLineItem expense)
        {
            // Under AccrualStandard nothing is flipped.
            if (mAccountingType == ReportAccountingType.AccrualStandard) return expense;

            if (expense.IsRefund)
            {
                expense.Amount *= -1;
                expense.AmountExl *= -1;
                expense.TaxAmount *= -1;
                return expense;
            }

            if (expense.ExpenseTypeID == (int)Enums.enumExpenseTypes.Purchase_Invoice)
            {
                expense.Amount *= -1;
                expense.AmountExl *= -1;
                expense.TaxAmount *= -1;
                return expense;
            }

            if (expense.ExpenseTypeID == (int)Enums.enumExpenseTypes.Credit_Note)
            {
                expense.Amount *= -1;
                expense.AmountExl *= -1;
                expense.TaxAmount *= -1;
                return expense;
            }

            if (expense.ExpenseTypeID == (int)Enums.enumExpenseTypes.Commission_Invoice)
            {
                expense.Amount *= -1;
                expense.AmountExl *= -1;
                expense.TaxAmount *= -1;
                return expense;
            }

            if (expense.ExpenseTypeID == (int)Enums.enumExpenseTypes.Rental_Invoice)
            {
                expense.Amount *= -1;
                expense.AmountExl *= -1;
                expense.TaxAmount *= -1;
                return expense;
            }

            return expense;
        }

        /// <summary>
        /// Writes every row of the list view to a spreadsheet named from the report close date and
        /// hands it to showExcel. This includes the coloured rows that DoExportNew skips. It
        /// returns true once that completes. The list view is emptied and its painting suspended
        /// while rows are written. Rows whose debtor text starts with a minus sign open an outline
        /// group, which closes when a later row has a different GL code or opens its own group.
        /// </summary>
        public bool DoExport(bool pDetailed = true)
        {
            bool res = false;
            // suspended records whether BeginUpdate has run, so the catch only restores rows and
            // calls EndUpdate when the rows were actually removed.
            bool suspended = false;
            try
            {
                // The rows are copied out and the list is cleared while the export runs. They are
                // added back at the end of the export, or in the catch if an exception occurs.
                mItems = new ListViewItem[ASEListView.Items.Count];
                ASEListView.Items.CopyTo(mItems, 0);
                ASEListView.BeginUpdate();
                suspended = true;
                ASEListView.Items.Clear();//Gets rid of the NoteForePaint Methos streatching the header for wider columns. Items are added back to the list at the end of the export.
                // expandALL receives pDetailed while the list is empty. The rows written below
                // come from the copy taken before the clear.
                expandALL(pDetailed);
                ClosedXML theDoc;

                #region Excel File Name
                // The file name is ddMMyyyy, then Sales, then HHmmss from the close date, with
                // each part except the year padded to two digits by alterDate. Day 5 and month 3
                // give 0503 followed by the four-digit year, and a time of 9:07:03 ends the name
                // with Sales090703.
                string day  = alterDate(mReportData.Balances.CloseDate.Day);
                string mth  = alterDate(mReportData.Balances.CloseDate.Month);
                string year = mReportData.Balances.CloseDate.Year.ToString();

                string dt = day + mth + year;

                string hr = alterDate(mReportData.Balances.CloseDate.Hour);
                string min = alterDate(mReportData.Balances.CloseDate.Minute);
                string sec = alterDate(mReportData.Balances.CloseDate.Second);

                string tme = hr + min + sec;

                theDoc = new ClosedXML(dt.Trim() + "Sales" + tme.Trim());
                #endregion

                #region Write Headers
                // theExportRow is the 1-based sheet row being written, starting with the header
                // row. theSubRow is the first data row of the open outline group, or -1 when no
                // group is open.
                int theExportRow = 1;
                int theSubRow = -1;
                int theColumn = 1;
                theDoc.setCellValue(theExportRow, theColumn, DebtorHeader.Text);
                // Each column width is the list view header's pixel width divided by 9 with
                // integer division, so 180 pixels gives 20. Alignment copies the header's text
                // alignment. The twelve headers are written in the same order as sub-items 0 to 11
                // below, so the two must change together.
                theDoc.setColWidth(theColumn, DebtorHeader.Width / 9);
                theDoc.setColAlignment(theColumn++, DebtorHeader.TextAlign);
                theDoc.setCellValue(theExportRow, theColumn, SalesGLCodeHeader.Text);
                theDoc.setColWidth(theColumn, SalesGLCodeHeader.Width / 9);
                theDoc.setColAlignment(theColumn++, SalesGLCodeHeader.TextAlign);
                theDoc.setCellValue(theExportRow, theColumn, SalesGLDescHeader.Text);
                theDoc.setColWidth(theColumn, SalesGLDescHeader.Width / 9);
                theDoc.setColAlignment(theColumn++, SalesGLDescHeader.TextAlign);
                theDoc.setCellValue(theExportRow, theColumn, FolioColumnHeader.Text);
                theDoc.setColWidth(theColumn, FolioColumnHeader.Width / 9);
                theDoc.setColAlignment(theColumn++, FolioColumnHeader.TextAlign);
                theDoc.setCellValue(theExportRow, theColumn, DateEffective.Text);
                theDoc.setColWidth(theColumn, DateEffective.Width / 9);
                theDoc.setColAlignment(theColumn++, DateEffective.TextAlign);
                theDoc.setCellValue(theExportRow, theColumn, BankDateHeader.Text);
                theDoc.setColWidth(theColumn, BankDateHeader.Width / 9);
                theDoc.setColAlignment(theColumn++, BankDateHeader.TextAlign);
                theDoc.setCellValue(theExportRow, theColumn, CaptureDateHeader.Text);
                theDoc.setColWidth(theColumn, CaptureDateHeader.Width / 9);
                theDoc.setColAlignment(theColumn++, CaptureDateHeader.TextAlign);
                theDoc.setCellValue(theExportRow, theColumn, ExclTaxHeader.Text);
                theDoc.setColWidth(theColumn, ExclTaxHeader.Width / 9);
                theDoc.setColAlignment(theColumn++, ExclTaxHeader.TextAlign);
                theDoc.setCellValue(theExportRow, theColumn, TaxHeader.Text);
                theDoc.setColWidth(theColumn, TaxHeader.Width / 9);
                theDoc.setColAlignment(theColumn++, TaxHeader.TextAlign);
                theDoc.setCellValue(theExportRow, theColumn, InclTaxHeader.Text);
                theDoc.setColWidth(theColumn, InclTaxHeader.Width / 9);
                theDoc.setColAlignment(theColumn++, InclTaxHeader.TextAlign);
                theDoc.setCellValue(theExportRow, theColumn, TaxPercHeader.Text);
                theDoc.setColWidth(theColumn, TaxPercHeader.Width / 9);
                theDoc.setColAlignment(theColumn++, TaxPercHeader.TextAlign);
                theDoc.setCellValue(theExportRow, theColumn, TotalCreditHeader.Text);
                theDoc.setColWidth(theColumn, TotalCreditHeader.Width / 9);
                // The last header leaves theColumn as it is because no column follows it.
                theDoc.setColAlignment(theColumn, TotalCreditHeader.TextAlign);
                theExportRow++;
                #endregion

                // theGroupTag holds the tag of the row that opened the current group. An empty
                // GLCode means no group is being tracked.
                TagStruct theGroupTag = new TagStruct();

                for (int i = 0; i < mItems.Length; i++)
                {
                    theColumn = 1;

                    // This is a reference comparison, so it only matches rows given that exact
                    // Font instance, not an equal font.
                    if (mItems[i].Font == mFontBold)
                    {
                        theDoc.setRowFontBold(theExportRow);
                        theDoc.setRowFontSize(theExportRow, (int)mFontBold.SizeInPoints);
                    }

                    // While a group is open, a row whose Tag GLCode differs from the opening row's
                    // closes the group over rows theSubRow to the previous row. Example: a heading
                    // at sheet row 4 sets theSubRow to 5; if row 9 has a new GL code, rows 5 to 8
                    // are grouped. The cast needs each such row to carry a TagStruct.
                    if (theSubRow > 0 && !string.IsNullOrEmpty(theGroupTag.GLCode))
                    {
                        if (((TagStruct)mItems[i].Tag).GLCode != theGroupTag.GLCode)
                        {
                            theDoc.group(theSubRow, theExportRow - 1);
                            theSubRow = -1;
                            theGroupTag = new TagStruct();
                        }
                    }

                    // A debtor starting with - marks a group heading row. Any open group ends at
                    // the previous row, the new group starts on the next sheet row, and the
                    // heading row is made bold.
                    if (mItems[i].SubItems.Count > 0 && mItems[i].SubItems[0] != null &&
                        !string.IsNullOrEmpty(mItems[i].SubItems[0].Text) &&
                        mItems[i].SubItems[0].Text.StartsWith("-"))
                    {
                        if (theSubRow > 0)
                        {
                            theDoc.group(theSubRow, theExportRow - 1);
                        }

                        theSubRow = theExportRow + 1;
                        theGroupTag = (TagStruct)mItems[i].Tag;
                        theDoc.setRowFontBold(theExportRow);
                    }

                    // A leading minus is dropped and the rest trimmed, so '- Sales' becomes
                    // 'Sales'. Any other debtor text is written exactly as shown.
                    if (mItems[i].SubItems.Count > 0 && mItems[i].SubItems[0] != null)
                    {
                        string theDebtor = mItems[i].SubItems[0].Text;
                        if (!string.IsNullOrEmpty(theDebtor) && theDebtor.StartsWith("-"))
                        {
                            theDoc.setCellValue(theExportRow, theColumn, theDebtor.Substring(1).Trim());
                        }
                        else
                        {
                            theDoc.setCellValue(theExportRow, theColumn, theDebtor);
                        }
                    }
                    theColumn++;
                    // Each remaining sub-item goes to the next sheet column. A missing sub-item
                    // leaves its cell empty, but theColumn still advances so later values stay
                    // under their headers. Values are written as the list view's text, not
                    // converted to numbers or dates.
                    if (mItems[i].SubItems.Count > 1 && mItems[i].SubItems[1] != null)
                    {
                        theDoc.setCellValue(theExportRow, theColumn, mItems[i].SubItems[1].Text);
                    }
                    theColumn++;
                    if (mItems[i].SubItems.Count > 2 && mItems[i].SubItems[2] != null)
                    {
                        theDoc.setCellValue(theExportRow, theColumn, mItems[i].SubItems[2].Text);
                    }
                    theColumn++;
                    if (mItems[i].SubItems.Count > 3 && mItems[i].SubItems[3] != null)
                    {
                        theDoc.setCellValue(theExportRow, theColumn, mItems[i].SubItems[3].Text);
                    }
                    theColumn++;
                    if (mItems[i].SubItems.Count > 4 && mItems[i].SubItems[4] != null)
                    {
                        theDoc.setCellValue(theExportRow, theColumn, mItems[i].SubItems[4].Text);
                    }
                    theColumn++;
                    if (mItems[i].SubItems.Count > 5 && mItems[i].SubItems[5] != null)
                    {
                        theDoc.setCellValue(theExportRow, theColumn, mItems[i].SubItems[5].Text);
                    }
                    theColumn++;
                    if (mItems[i].SubItems.Count > 6 && mItems[i].SubItems[6] != null)
                    {
                        theDoc.setCellValue(theExportRow, theColumn, mItems[i].SubItems[6].Text);
                    }
                    theColumn++;
                    if (mItems[i].SubItems.Count > 7 && mItems[i].SubItems[7] != null)
                    {
                        theDoc.setCellValue(theExportRow, theColumn, mItems[i].SubItems[7].Text);
                    }
                    theColumn++;
                    if (mItems[i].SubItems.Count > 8 && mItems[i].SubItems[8] != null)
                    {
                        theDoc.setCellValue(theExportRow, theColumn, mItems[i].SubItems[8].Text);
                    }
                    theColumn++;
                    if (mItems[i].SubItems.Count > 9 && mItems[i].SubItems[9] != null)
                    {
                        theDoc.setCellValue(theExportRow, theColumn, mItems[i].SubItems[9].Text);
                    }
                    theColumn++;
                    if (mItems[i].SubItems.Count > 10 && mItems[i].SubItems[10] != null)
                    {
                        theDoc.setCellValue(theExportRow, theColumn, mItems[i].SubItems[10].Text);
                    }
                    theColumn++;
                    if (mItems[i].SubItems.Count > 11 && mItems[i].SubItems[11] != null)
                    {
                        theDoc.setCellValue(theExportRow, theColumn, mItems[i].SubItems[11].Text);
                    }


                    theExportRow++;
                }
                // Only after showExcel returns are the rows collapsed, put back, and painting
                // resumed.
                theDoc.showExcel();
                expandALL(false);
                ASEListView.Items.AddRange(mItems);
                ASEListView.EndUpdate();
                suspended = false;
                res = true;

            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                // The list is cleared before restoring so rows already added back before the
                // failure are not added twice.
                if (suspended)
                {
                    ASEListView.Items.Clear();
                    ASEListView.Items.AddRange(mItems);
                    ASEListView.EndUpdate();
                }
            }

            return res;
        }

        /// <summary>
        /// Pads a date or time part to two digits: 7 gives 07 and 23 stays 23. Only values below 10
        /// are padded, so longer values are returned as they are.
        /// </summary>
        private string alterDate(int pDte)
        {
            string theDt;

            if (pDte < 10)
            {
                theDt = "0" + pDte.ToString();
            }
            else
            {
                theDt = pDte.ToString();
            }

            return theDt;
        }

        /// <summary>
        /// Opens the deposits report for on-hand deposits as a modal dialog, using this form's
        /// report data, accounting type and reconciliation ID. Any error is logged, not shown.
        /// </summary>
        private void DepositsOnHandButton_Click(object sender, EventArgs e)
        {
            try
            {
                AccountingSummaryDeposits theView = new AccountingSummaryDeposits(mReportData, AccountingSummaryDeposits.ReportType.OnHand, mAccountingType, mReconID);
                theView.ShowDialog();
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
            }
        }

        /// <summary>
        /// Works like the on-hand handler, but opens the report for applied deposits.
        /// </summary>
        private void DepositsAppliedButton_Click(object sender, EventArgs e)
        {
            try
            {
                AccountingSummaryDeposits theView = new AccountingSummaryDeposits(mReportData, AccountingSummaryDeposits.ReportType.Applied, mAccountingType, mReconID);
                theView.ShowDialog();
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
            }
        }



        /// <summary>
        /// Works like the other deposit handlers, with the OnHandAll report type.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                AccountingSummaryDeposits theView = new AccountingSummaryDeposits(mReportData, AccountingSummaryDeposits.ReportType.OnHandAll, mAccountingType, mReconID);
                theView.ShowDialog();
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
            }
        }

        /// <summary>
        /// Posts the current reconciliation to the venue's accounting system after a chain of
        /// checks. Each check shows its message and returns early when it fails. The post button
        /// stays disabled while this runs, and the finally block decides its final state.
        /// </summary>
        private void buttonPostToAccSys_Click(object sender, EventArgs e)
        {
            try
            {
                string inValidAccountsMessage = string.Empty;
                // These account checks apply only when the venue uses Pastel and does
                // not post summaries. Blank account numbers stop the post; duplicate numbers only
                // warn and let the user choose to continue.
                if (this.mActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Pastel && !this.mActiveVenue.PostSummary)
                {
                    var inValidPastelAccounts = SdlDB.DBServer.GetInValidPastelAccounts(-1, true);
                    if (inValidPastelAccounts != null && inValidPastelAccounts.Count > 0)
                    {
                        inValidAccountsMessage = "Please fill in the Account No. for following accounts:\n";
                        // At most 20 names are listed. When the twentieth is reached (i == 19), '
                        // . . . ' is appended and the loop stops, even if exactly 20 exist. With
                        // 25 invalid accounts the message shows 20 names and the ellipsis.
                        for (int i = 0; i < inValidPastelAccounts.Count; i++)
                        {
                            inValidAccountsMessage = inValidAccountsMessage + "\n" + inValidPastelAccounts[i];
                            if (i == 19)
                            {
                                inValidAccountsMessage += " . . . ";
                                break;
                            }
                        }

                        MessageBox.Show(inValidAccountsMessage,
                                        SdlResources.getValue("strAccounts"),
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);

                        return;
                    }

                    var duplicateCodes = SdlDB.DBServer.GetDuplicateAccNumbers();
                    if (duplicateCodes != null && duplicateCodes.Count > 0)
                    {
                        inValidAccountsMessage = "The following accounts have duplicate account numbers:\n";
                        // Duplicate numbers are listed with the same 20-name limit, and the user's
                        // answer decides whether posting goes on.
                        for (int i = 0; i < duplicateCodes.Count; i++)
                        {
                            inValidAccountsMessage = inValidAccountsMessage + "\n" + duplicateCodes[i];
                            if (i == 19)
                            {
                                inValidAccountsMessage += " . . . ";
                                break;
                            }
                        }
                        inValidAccountsMessage += "\nWould you like to continue?";

                        if (MessageBox.Show(inValidAccountsMessage,
                                        SdlResources.getValue("strAccounts"),
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Warning) != DialogResult.Yes)
                            return;
                    }
                }
                                
                var success = false;
                string message = "";
                string errMessage = "";

                // A disabled button cannot fire another click while this post is running. Each
                // early return below enables it again.
                this.buttonPostToAccSys.Enabled = false;
                int reconciliationID = this.mReconID;

                inValidAccountsMessage = string.Empty;
                // CanExport, ValidateGLCodes and ValidateAccountData run in that order. Each stops
                // the post and shows the server's message from its ref string.
                if (!SdlDB.DBServer.CanExport(ref inValidAccountsMessage, this.mAccountingType, this.mReconID))
                {
                    MessageBox.Show(this,
                        inValidAccountsMessage,
                        "Semper",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    this.buttonPostToAccSys.Enabled = true;
                    return;
                }

                if (!SdlDB.DBServer.ValidateGLCodes(ref errMessage, reconciliationID, (int)this.mAccountingType))
                {
                    MessageBox.Show(this,
                        errMessage,
                        "Semper",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    this.buttonPostToAccSys.Enabled = true;
                    return;
                }

                // errMessage is cleared so the account check's message does not carry text over
                // from the GL check.
                errMessage = "";
                if (!SdlDB.DBServer.ValidateAccountData(ref errMessage))
                {
                    MessageBox.Show(this,
                        errMessage,
                        "Semper",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    this.buttonPostToAccSys.Enabled = true;
                    return;
                }

                // The user must answer Yes. Any other answer re-enables the button and stops.
                if (MessageBox.Show(this, "This action will post the selected transactions to your accounting system.\n\nDo you want to continue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    this.buttonPostToAccSys.Enabled = true;
                    return;
                }

                // Pastel is posted to only when PostSummaryTotals is off. When it is on,
                // nothing is posted and success stays false.
                if (this.mActiveVenue.AccountingSystem == (int)Enums.AccountingSystem.Pastel)
                {
                    // The wait dialog spans the Pastel post, including the case where
                    // PostSummaryTotals is set and nothing is posted.
                    FennolioWaitDiag theWaitDiag = new FennolioWaitDiag("Posting to Accounting System...", "Accounting");

                    if (!mActiveVenue.PostSummaryTotals)
                    {
                        success = SdlDB.DBServer.PostToPastel(reconciliationID);

                    }

                    theWaitDiag.kill();
                }
                else if (SdlCache.ActiveVenueAccountingSystem == (int)SdlDB.enumAccountingSypstem.Xero)
                {
                    // Xero posting requires CheckXeroIDsOnProducts to pass. The posting itself
                    // happens inside the FennolioXeroInterface dialog. success is set to true as
                    // soon as that dialog closes, and no result message is shown for Xero below.
                    if (!SdlDB.DBServer.CheckXeroIDsOnProducts())
                    {
                        MessageBox.Show(this, "There are products without Accounting IDs.\nPlease update the accounting tables first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.buttonPostToAccSys.Enabled = true;
                        return;
                    }

                    // Show the Xero view.
                    var xeroView = new FennolioXeroInterface(this.mAccountingType, reconciliationID, this.Name);
                    xeroView.ShowDialog();

                    success = true;
                }
                else
                {
                    // Any other accounting system takes this path. Products must have Pastel IDs
                    // and PastelCompanyID must not be negative before anything is posted.
                    if (!SdlDB.DBServer.CheckPastelIDsOnProducts())
                    {
                        MessageBox.Show(this, "There are products without Accounting IDs.\nPlease update the accounting tables first !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.buttonPostToAccSys.Enabled = true;
                        return;
                    }

                    if (mActiveVenue.PastelCompanyID < 0)
                    {
                        MessageBox.Show(this, "Please set your Pastel Company ID under Venue Settings before continuing.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.buttonPostToAccSys.Enabled = true;
                        return;
                    }

                    FennolioWaitDiag theWaitDiag = new FennolioWaitDiag("Posting to Accounting System...", "Accounting");

                    // With PostSummaryTotals set, the summarised lines from DoExportNew are
                    // posted. Otherwise PostToSage posts the reconciliation and fills message.
                    if (mActiveVenue.PostSummaryTotals)
                    {
                        success = DoExportNew();
                    }
                    else
                    {
                        success = SdlDB.DBServer.PostToSage(ref message, reconciliationID);
                    }

                    theWaitDiag.kill();

                }

                // The result box is skipped for Xero. message is only filled by PostToSage, so a
                // failure on the other paths shows the heading with no detail. DoExportNew also
                // shows its own error box when the server rejects its post.
                if (SdlCache.ActiveVenueAccountingSystem != (int)SdlDB.enumAccountingSypstem.Xero)
                {
                    if (success)
                    {
                        MessageBox.Show(this, "Posted to the Accounting System successfully.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show(this, "The following error occurred while posting to the Accounting System:\n\n" + message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            finally
            {
                // The cursor is reset on every exit path, including the early returns.
                Cursor.Current = Cursors.Default;
                // For Xero both buttons end up enabled only when the report has an export date and a
                // Xero organisation is connected; any other system gets its post button back. This
                // overrides any state set earlier in the handler, including on early returns.
                this.ViewOnAccSysButton.Enabled = this.buttonPostToAccSys.Enabled = this.mReportData.ExportDate > DateTime.MinValue && !string.IsNullOrEmpty(SdlCache.XeroOrganisation);
                this.buttonPostToAccSys.Enabled |= SdlCache.ActiveVenueAccountingSystem != (int)SdlDB.enumAccountingSypstem.Xero;
            }
        }

        /// <summary>
        /// Reads the Pastel internal IDs of all mappings that have a GL account. Returns false when
        /// there are none. Returns true only when SdlDB.SQLGetId gives an ID above zero for every
        /// row, so one unmapped row makes it false.
        /// </summary>
        private bool allProductsHavePastelIDs()
        {
            string sql = "SELECT Pastel_InternalID FROM SdlPastelMappings (NOLOCK) WHERE GLAccount IS NOT NULL";
            var dataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

            if (dataTable.Rows.Count <= 0) return false;

            return !dataTable.Rows.Cast<DataRow>().Any(D => SdlDB.SQLGetId(D[0]) <= 0);
        }

        /// <summary>
        /// Returns false when SdlPastelMappings is empty. Otherwise it returns true only when no
        /// row with a GL account lacks all three identifiers; a GUID counts as missing when it is
        /// null or equals Guid.Empty. A row with any one of GUID, code or Pastel ID passes.
        /// </summary>
        private bool allProductsHaveXeroIDs()
        {
            if (SdlDB.DBServer.CountRows("SdlPastelMappings", "") <= 0) return false;

            return SdlDB.DBServer.CountRows("SdlPastelMappings",
                " WHERE GLAccount IS NOT NULL" +
                " AND (((InternalGuID IS NULL) OR (InternalGuID = '" + Guid.Empty.ToString() + "'))" +
                " AND (InternalCode IS NULL)" +
                " AND (Pastel_InternalID IS NULL))") <= 0;
        }

        /// <summary>
        /// Opens the Xero connection dialog and tells it whether an organisation is already
        /// connected, judged by SdlCache.XeroOrganisation being non-empty.
        /// </summary>
        private void buttonConnectXero_Click(object sender, EventArgs e)
        {
            var theView = new FennolioXeroInterface(this.Name, !string.IsNullOrEmpty(SdlCache.XeroOrganisation), false);
            theView.ShowDialog();
        }

        /// <summary>
        /// Refreshes the form to match the current Xero connection. The connect button switches
        /// between connect and disconnect text, and the title shows the organisation name. The post
        /// button follows the connection alone, while the view button also needs a report export
        /// date later than DateTime.MinValue.
        /// </summary>
        public void UpdateForm(List<Account> pAccounts)
        {
            this.buttonConnectXero.Text = !string.IsNullOrEmpty(SdlCache.XeroOrganisation) ? "Disconnect from Xero" : "Connect to Xero";
            this.Text = !string.IsNullOrEmpty(SdlCache.XeroOrganisation) ? "Accounting Summary Export - Connected to Organisation : " + SdlCache.XeroOrganisation : "Accounting Summary Export";
            this.buttonPostToAccSys.Enabled = !string.IsNullOrEmpty(SdlCache.XeroOrganisation);
            this.ViewOnAccSysButton.Enabled = this.mReportData.ExportDate > DateTime.MinValue && !string.IsNullOrEmpty(SdlCache.XeroOrganisation);
        }

        private void ViewOnAccSysButton_Click(object sender, EventArgs e)
        {
            // Only venues on Xero get any action. For other systems the click does nothing.
            int accType = this.mActiveVenue.AccountingSystem;
            if (accType == (int)SdlDB.enumAccountingSypstem.Xero)
            {
                // The invoice number exported for this reconciliation is passed to the dialog.
                // After the dialog closes, the default browser opens the Xero invoice page built
                // from the dialog's ShortCode and that invoice number.
                var invoiceNum = SdlDB.DBServer.GetExportedTaxInvoiceNumber(this.mReconID, this.mActiveVenue.AccountingSystem);
                var xeroView = new FennolioXeroInterface(invoiceNum, this.Name);
                xeroView.ShowDialog();

                System.Diagnostics.Process.Start(@"https://go.xero.com/organisationlogin/default.aspx?shortcode=" + xeroView.ShortCode + "&redirecturl=/AccountsReceivable/View.aspx?InvoiceID=" + invoiceNum);

            }
        }

        /// <summary>
        /// Disposes the designer components container when called with disposing true, then lets
        /// the base form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
