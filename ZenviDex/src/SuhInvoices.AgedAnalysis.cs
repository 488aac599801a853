/*
 * Builds an aged debtor analysis in the spreadsheet view mExcelView. AgedAnalInvoices takes either
 * the single debtor from the combo box or the list from DBServer.GetDebtorAgeingAnalysis and
 * filters it by the guest/company radio buttons and a non-zero balance. For each remaining debtor
 * it loads the invoices and writes one row per invoice with a non-zero balance, placing that
 * balance in one of five age columns by invoice date. printAgedInvoicesHeader,
 * printAgedInvoicesTotals and printGrandAgedInvoiceTotals all write at the shared cursor
 * mRow/mCol. The per-debtor totals are added into the m* grand total fields, which are written
 * once at the end.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using BelraBex;
using static BelraBex.Structs;
using static JalvaVel.SdlDB;
using JalvaVel;
using DorraVan;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhInvoices : FormTemplate
    {
        /// <summary>
        /// This subroutine produces the debtor analysis report
        /// </summary>
        void AgedAnalInvoices()
        {
            bool include = true;
            // The grand total fields must be zeroed here because printAgedInvoicesTotals only adds
            // to them; without this, a second run on the same form would carry the earlier run's
            // amounts into its grand totals.
            mTotal = mAllocated = mBalance = mCurrentTotal = mDays30Total = mDays60Total = mDays90Total = mDays120Total = 0.00m;
            List<DebtorAgeing> debtors = new List<DebtorAgeing>();
            // This instance is used only by the single-debtor branch below; the loop replaces it
            // with each list entry.
            DebtorAgeing debtor = new DebtorAgeing();
            List<DebtorInvoice> debtorInvoices = null;
            bool isFirstTime = true;
            bool isPrintTotals = false;
            decimal debtorTotal = 0.00m;
            decimal debtorAllocated = 0.00m;
            decimal debtorBalance = 0.00m;
            decimal debtorCurrent = 0.00m;
            decimal debtor30Days = 0.00m;
            decimal debtor60Days = 0.00m;
            decimal debtor90Days = 0.00m;
            decimal debtor120Days = 0.00m;

            // If a single debtor, then get it's details 
            if (mMyComboBoxID > 0)
            {
                // Insert this for the data loop below
                debtor.accountID = mMyComboBoxID;
                debtor.debtorName = mMyComboBoxName;
                // reservationID is not set on this entry, so LoadDebtorInvoices1 receives whatever
                // default DebtorAgeing gives it.
                debtor.balance = 1.00m;     // this is to override the balances=0 check below
                debtors.Add(debtor);
            }
            else
            {
                // The first argument is true unless the company radio button is checked.
                debtors = DBServer.GetDebtorAgeingAnalysis(CompanyRadioButton.Checked ? false : true, DateTime.Now, true, false, true);
            }

            for (int i = 0; i < debtors.Count; i++)
            {
                debtor = debtors[i];
                include = true;
                // Guest mode keeps only entries with accountID <= 0, and company mode keeps only
                // those with accountID > 0. If neither button is checked, every entry passes. The
                // filter also applies to the single combo-box debtor, so a positive ID selected in
                // guest mode writes no rows.
                if (GuestRadioButton.Checked)
                {
                    include = (debtor.accountID <= 0) ? true : false;
                }
                else if (CompanyRadioButton.Checked)
                {
                    include = (debtor.accountID > 0) ? true : false;
                }
                // A zero balance excludes the debtor whatever the radio buttons allow, which is
                // why the single-debtor entry is given a balance of 1.00.
                if (SdlCache.IsZero(debtor.balance))
                {
                    include = false;
                }
                if (include)
                {
                    // A null result skips the debtor completely: no header, no rows and no totals
                    // are written for it.
                    debtorInvoices = DBServer.LoadDebtorInvoices1(debtor.accountID, debtor.reservationID, DateTime.Now);
                    if (debtorInvoices != null)
                    {
                        // The per-debtor flags and accumulators are reset for each debtor that has
                        // an invoice list, so amounts never leak from one debtor's totals row into
                        // the next.
                        isPrintTotals = false;
                        isFirstTime = true;
                        debtorTotal = 0.00m;
                        debtorAllocated = 0.00m;
                        debtorBalance = 0.00m;
                        debtorCurrent = 0.00m;
                        debtor30Days = 0.00m;
                        debtor60Days = 0.00m;
                        debtor90Days = 0.00m;
                        debtor120Days = 0.00m;
                        for (int j = 0; j < debtorInvoices.Count; j++)
                        {
                            // Invoices with a zero balance write no row and add nothing to any
                            // total. A debtor whose invoices all have zero balances therefore gets
                            // neither a header nor a totals row.
                            if (!SdlCache.IsZero(debtorInvoices[j].balance))
                            {
                                // The header is written lazily, only when the first qualifying
                                // invoice is found, so it lands directly above that invoice's row.
                                if (isFirstTime)
                                {
                                    // Make sure we print the totals
                                    isPrintTotals = true;

                                    // Print the header for this debtor
                                    isFirstTime = false;
                                    printAgedInvoicesHeader(debtor);
                                }
                                mCol = 1;
                                // The row layout matches the header columns: 1 issued date, 2
                                // folio, 3 invoice, 4 voucher, 5 description, 6 charges, 7
                                // allocated, 8 balance, 9 to 13 age buckets, 14 to 17 reservation
                                // details, then optional contact columns.
                                mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].mDate.ToString());

                                if (debtorInvoices[j].mReservationID > 0)
                                {
                                    mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].mReservationID.ToString());
                                }
                                else
                                {
                                    // Skipping the column instead of writing keeps the invoice
                                    // number in column 3 under its header.
                                    mCol++;
                                }
                                mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].mInvoiceID.ToString());
                                mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].mVoucher);
                                mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].mDescription);

                                // The three totals are built only from invoices that are written.
                                // The allocated amount is payments plus expenses, the same value
                                // shown in column 7.
                                debtorTotal += debtorInvoices[j].mCharges;
                                debtorAllocated += debtorInvoices[j].mPayments + debtorInvoices[j].mExpenses;
                                debtorBalance += debtorInvoices[j].balance;

                                mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].mCharges);
                                mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].mPayments + debtorInvoices[j].mExpenses);
                                mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].balance);
                                // The buckets use calendar months from AddMonths, not fixed day
                                // counts. For example, an invoice 45 days old is older than one
                                // month (28 to 31 days) but newer than two, so it lands in the 30
                                // Days column. Exactly one of columns 9 to 13 receives the
                                // balance, and the others get "0.00".
                                if (debtorInvoices[j].mDate >= DateTime.Now.AddMonths(-1))
                                {
                                    // 0 - 30
                                    debtorCurrent += debtorInvoices[j].balance;
                                    mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].balance);
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                }
                                else if (debtorInvoices[j].mDate >= DateTime.Now.AddMonths(-2))
                                {
                                    // 30 - 60
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].balance);
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    debtor30Days += debtorInvoices[j].balance;
                                }
                                else if (debtorInvoices[j].mDate >= DateTime.Now.AddMonths(-3))
                                {
                                    // 60 - 90
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].balance);
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    debtor60Days += debtorInvoices[j].balance;
                                }
                                else if (debtorInvoices[j].mDate >= DateTime.Now.AddMonths(-4))
                                {
                                    // 90 - 120
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].balance);
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    debtor90Days += debtorInvoices[j].balance;
                                }
                                else if (debtorInvoices[j].mDate < DateTime.Now.AddMonths(-4))
                                {
                                    // > 120
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, "0.00");
                                    mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].balance);
                                    debtor120Days += debtorInvoices[j].balance;
                                }
                                // The arrival, departure, pay-responsible and client columns are
                                // filled only for invoices linked to a reservation.
                                if (debtorInvoices[j].mReservationID > 0)
                                {
                                    mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].mArrivalDate.ToString());
                                    mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].mDateDeparture.ToString());
                                    // An empty pay-responsible value is shown as "<Guest>".
                                    mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].mPayResp == "" ? "<Guest>" : debtorInvoices[j].mPayResp);
                                    mExcelView.setCellValue(mRow, mCol++, debtorInvoices[j].mGuestName);
                                }
                                else
                                {
                                    // The four skipped columns keep any contact details that
                                    // follow in columns 18 to 21, under their headers.
                                    mCol++;
                                    mCol++;
                                    mCol++;
                                    mCol++;
                                }
                                // Contact columns are written only for reservation invoices. If
                                // the reservation has no booking contact, a single message cell is
                                // written in place of the four values. The contact is loaded into
                                // the shared mContact field.
                                if (ContactDetailsCheckBox.Checked)
                                {
                                    if (debtorInvoices[j].mReservationID > 0)
                                    {
                                        SdhReservation reservation = DBServer.LoadReservation1(debtorInvoices[j].mReservationID);
                                        if (reservation.BookedByContactID > 0)
                                        {
                                            mContact = DBServer.LoadContact(reservation.BookedByContactID);
                                            mExcelView.setCellValue(mRow, mCol++, SdlCache.DisplayName(mContact));
                                            mExcelView.setCellValue(mRow, mCol++, mContact.TelNumberWork);
                                            mExcelView.setCellValue(mRow, mCol++, mContact.FaxNumberWork);
                                            mExcelView.setCellValue(mRow, mCol++, mContact.EmailAddress);
                                        }
                                        else
                                        {
                                            mExcelView.setCellValue(mRow, mCol++, "No contact selected!");
                                        }
                                    }
                                }
                                // Each invoice row is passed to addAgedAnalInvoicesSortCol with
                                // code 3. The header rows use 1 and 2, the totals row uses 4, and
                                // the row after it uses 5.
                                addAgedAnalInvoicesSortCol(debtor, 3);
                                mRow++;
                            }
                        }
                        // isPrintTotals is true only if at least one invoice row was written for
                        // this debtor.
                        if (isPrintTotals)
                        {
                            // Print the total invoices for a debtor / reservtion
                            printAgedInvoicesTotals(debtorTotal, debtorAllocated, debtorBalance, debtorCurrent, debtor30Days, debtor60Days, debtor90Days, debtor120Days);
                            addAgedAnalInvoicesSortCol(debtor, 4);
                            // mRow is advanced twice, so the totals row is followed by one row
                            // that receives only the code-5 call.
                            mRow++;
                            addAgedAnalInvoicesSortCol(debtor, 5);
                            mRow++;
                        }
                    }
                }
            }
            // Print grand totals
            printGrandAgedInvoiceTotals();
        }

        /// <summary>
        /// Writes the debtor name line, optional account contact lines and the column title row. It
        /// leaves mRow on the first invoice row.
        /// </summary>
        void printAgedInvoicesHeader(DebtorAgeing pDebtor)
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontUnderline(mRow);
            // Invoice table header
            addAgedAnalInvoicesSortCol(pDebtor, 1);
            // Debtors with accountID <= 0 are shown with their reservationID in parentheses. The
            // post-increment writes on the current row and then moves to the next.
            mExcelView.setCellValue(mRow++, mCol, pDebtor.accountID <= 0 ? pDebtor.debtorName + " (" + pDebtor.reservationID.ToString() + ")" : pDebtor.debtorName);
            if (ContactDetailsCheckBox.Checked && pDebtor.accountID > 0)
            {
                // The account is loaded into the shared mAccount field, and only for debtors with
                // a positive accountID.
                DBServer.LoadAccount2(ref mAccount, pDebtor.accountID, false);
                addAgedAnalInvoicesSortCol(pDebtor, 1);
                mExcelView.setCellValue(mRow, mCol++, "Tel No. : ");
                // mCol-- after writing in column 2 moves back to column 1. For example, the label
                // goes in column 1 (mCol becomes 2), the value in column 2 (mCol returns to 1).
                // Each of the three lines therefore pairs columns 1 and 2.
                mExcelView.setCellValue(mRow++, mCol--, mAccount.telNo);
                addAgedAnalInvoicesSortCol(pDebtor, 1);
                mExcelView.setCellValue(mRow, mCol++, "Fax No. : ");
                mExcelView.setCellValue(mRow++, mCol--, mAccount.faxNo);
                addAgedAnalInvoicesSortCol(pDebtor, 1);
                mExcelView.setCellValue(mRow, mCol++, "Email : ");
                mExcelView.setCellValue(mRow++, mCol--, mAccount.emailAddress);
            }

            // The title row starts again at column 1, whatever the contact lines left in mCol.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowWrapText(mRow);
            mExcelView.setRowHeight(mRow, 23);
            // The date format is applied to column 1 (Issued). The same call before "Arrival"
            // formats column 14.
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setCellValue(mRow, mCol++, "Issued");
            mExcelView.setCellValue(mRow, mCol++, "Folio No.");
            mExcelView.setCellValue(mRow, mCol++, "Invoice No.");
            mExcelView.setCellValue(mRow, mCol++, "Voucher No.");
            // Left alignment is applied to column 5, the invoice description column.
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Invoice Description");
            mExcelView.setCellValue(mRow, mCol++, "Invoice Total");
            mExcelView.setCellValue(mRow, mCol++, "Payments Allocated");
            mExcelView.setCellValue(mRow, mCol++, "Invoice Balance");
            mExcelView.setCellValue(mRow, mCol++, "Current");
            mExcelView.setCellValue(mRow, mCol++, "30 Days");
            mExcelView.setCellValue(mRow, mCol++, "60 Days");
            mExcelView.setCellValue(mRow, mCol++, "90 Days");
            mExcelView.setCellValue(mRow, mCol++, "120+ Days");
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setCellValue(mRow, mCol++, "Arrival");
            mExcelView.setCellValue(mRow, mCol++, "Departure");
            mExcelView.setCellValue(mRow, mCol++, "Pay Resp.");
            mExcelView.setCellValue(mRow, mCol++, "Client");
            // These four titles head columns 18 to 21, which AgedAnalInvoices fills only for
            // reservation invoices.
            if (ContactDetailsCheckBox.Checked)
            {
                mExcelView.setCellValue(mRow, mCol++, "Contact Person");
                mExcelView.setCellValue(mRow, mCol++, "Work Tel No.");
                mExcelView.setCellValue(mRow, mCol++, "Work Fax No.");
                mExcelView.setCellValue(mRow, mCol++, "Email");
            }
            addAgedAnalInvoicesSortCol(pDebtor, 2);
            mRow++;
        }

        /// <summary>
        /// Each call adds its amounts to the grand totals, so it must run exactly once per debtor,
        /// or the grand totals would double-count.
        /// </summary>
        void printAgedInvoicesTotals(decimal pTotal, decimal pAllocated, decimal pBalance, decimal pCurrentTotal, decimal pDays30Total, decimal pDays60Total, decimal pDays90Total, decimal pDays120Total)
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            // Columns 1 to 4 are left empty, so "Totals" sits in column 5 and the amounts fall
            // under columns 6 to 13, as in the invoice rows.
            mCol++;
            mCol++;
            mCol++;
            mCol++;
            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Totals");

            mExcelView.setCellValue(mRow, mCol++, pTotal);
            mExcelView.setCellValue(mRow, mCol++, pAllocated);
            mExcelView.setCellValue(mRow, mCol++, pBalance);
            mExcelView.setCellValue(mRow, mCol++, pCurrentTotal);
            mExcelView.setCellValue(mRow, mCol++, pDays30Total);
            mExcelView.setCellValue(mRow, mCol++, pDays60Total);
            mExcelView.setCellValue(mRow, mCol++, pDays90Total);
            mExcelView.setCellValue(mRow, mCol++, pDays120Total);

            // Only debtors whose totals row is printed contribute to the grand totals. Invoices
            // with zero balances and filtered debtors are never counted.
            mTotal += pTotal;
            mAllocated += pAllocated;
            mBalance += pBalance;
            mCurrentTotal += pCurrentTotal;
            mDays30Total += pDays30Total;
            mDays60Total += pDays60Total;
            mDays90Total += pDays90Total;
            mDays120Total += pDays120Total;
        }
        /// <summary>
        /// Calls sortAgedAnalInvoices first, then writes the grand totals row with the same column
        /// layout as the per-debtor totals.
        /// </summary>
        void printGrandAgedInvoiceTotals()
        {
            sortAgedAnalInvoices();
            // Leaves one empty row between the last written row and the grand totals.
            mRow++;
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mCol++;
            mCol++;
            mCol++;
            mCol++;
            mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Grand Totals");
            // Each amount cell from column 6 to column 13 gets a black border set just before its
            // value is written.
            mExcelView.setCellBorders(mRow, mCol, Color.Black);
            mExcelView.setCellValue(mRow, mCol++, mTotal);
            mExcelView.setCellBorders(mRow, mCol, Color.Black);
            mExcelView.setCellValue(mRow, mCol++, mAllocated);
            mExcelView.setCellBorders(mRow, mCol, Color.Black);
            mExcelView.setCellValue(mRow, mCol++, mBalance);
            mExcelView.setCellBorders(mRow, mCol, Color.Black);
            mExcelView.setCellValue(mRow, mCol++, mCurrentTotal);
            mExcelView.setCellBorders(mRow, mCol, Color.Black);
            mExcelView.setCellValue(mRow, mCol++, mDays30Total);
            mExcelView.setCellBorders(mRow, mCol, Color.Black);
            mExcelView.setCellValue(mRow, mCol++, mDays60Total);
            mExcelView.setCellBorders(mRow, mCol, Color.Black);
            mExcelView.setCellValue(mRow, mCol++, mDays90Total);
            mExcelView.setCellBorders(mRow, mCol, Color.Black);
            mExcelView.setCellValue(mRow, mCol++, mDays120Total);
        }
    }
}
