/*
 * Writes the quoted CSV files of one accounting export (debtors, sales, receipts, suppliers,
 * supplier invoices) and hands them out as zip bytes. DoExport writes detail rows straight from
 * SdlAccountingExports queries. DoExportSummary first builds summary totals and a code mapping
 * and, for AccountingSystem 3, adds balancing rows against control accounts. Both run
 * createWriters, then addCustomer and addTransaction, which fill a shared cursor struct and write
 * one row to the writer chosen by TranType, then closeWriters, and call SavePostingDate only if
 * the export had no DateExported. AccountingSystem 3 changes the row layouts and drops the debtors
 * file; PastelExludeSuppliersGRVs drops both supplier files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SBase;

namespace BelraBex
{
    /// <summary>
    /// One instance serves one export ID. Its writers and cursor structs are shared by every add
    /// method, so a single export run must finish, through closeWriters, before another run starts
    /// on the same instance.
    /// </summary>
    public class GarletorPastelSageExport
    {
        /// <summary>
        /// The export ID is passed as both the start and the end ID to every SdlAccountingExports
        /// query, so each query covers just this one export. It is also used as the reference text
        /// on the system 3 receipt balancing rows.
        /// </summary>
        private int mExportID;
        /// <summary>
        /// This is cast to Enums.ReportAccountingType in DoExportSummary, where 1 reads month-end
        /// data and 2 reads day-end data. Only the two-argument constructor sets it; the
        /// one-argument constructor leaves it at 0.
        /// </summary>
        private int mAccountingType;
        /// <summary>
        /// The closed accounting date drives the file names, the period column of every transaction
        /// row, deposit detection in DoExport and the date of the system 3 receipt balancing rows.
        /// </summary>
        private DateTime mExportDate;
        private GarletorGLCode mGLCode = new GarletorGLCode();
        private SdlContact mCustomer = new SdlContact(-1);
        private GarletorAccount mAccount = new GarletorAccount();
        /// <summary>
        /// The file handler supplies the export directory, deletes earlier export files and packs
        /// the result as zip bytes.
        /// </summary>
        private PastelSageFileHandler mExportFileHandler = new PastelSageFileHandler();

        /// <summary>
        /// These writers are opened in createWriters and closed in closeWriters. mCustomerSR is
        /// never created when AccountingSystem is 3, and the two supplier writers are never created
        /// when PastelExludeSuppliersGRVs is set. Every write path checks the same settings before
        /// it touches them.
        /// </summary>
        private StreamWriter mCustomerSR;
        private StreamWriter mSupplierSR;
        private StreamWriter mChargeSR;
        private StreamWriter mPaymentSR;
        private StreamWriter mSupplierInvoiceSR;

        /// <summary>
        /// This is a single reused row buffer. addCustomer assigns every field before writing, so
        /// no value leaks from one debtor or supplier row into the next.
        /// </summary>
        private CustomerStruct mCustomerCursor;
        /// <summary>
        /// This is a reused row buffer for addTransaction. Every field except tInfo03 is reassigned
        /// on each call; tInfo03 is set only for Sale, Receipt and Supplier, so any other TranType
        /// would keep the previous row's code.
        /// </summary>
        private TransactionStruct mTransactionCursor;

        /// <summary>
        /// writeCustomerFile emits these fields in declaration order, one quoted column each: 54
        /// columns per debtor or supplier row.
        /// </summary>
        private struct CustomerStruct
        {
            public string tInfo01;
            public string tInfo02;
            public string tInfo031;
            public string tInfo032;
            public string tInfo033;
            public string tInfo034;
            public string tInfo035;
            public string tInfo04;
            public string tInfo05;
            public string tInfo06;
            public string tInfo07;
            public string tInfo08;
            public string tInfo09;
            public string tInfo10;
            public string tInfo111;
            public string tInfo112;
            public string tInfo113;
            public string tInfo114;
            public string tInfo115;
            public string tInfo12;
            public string tInfo13;
            public string tInfo14;
            public string tInfo15;
            public string tInfo16;
            public string tInfo17;
            public string tInfo18;
            public string tInfo19;
            public string tInfo20;
            public string tInfo211;
            public string tInfo212;
            public string tInfo213;
            public string tInfo214;
            public string tInfo215;
            public string tInfo22;
            public string tInfo23;
            public string tInfo24;
            public string tInfo25;
            public string tInfo26;
            public string tInfo27;
            public string tInfo28;
            public string tInfo29;
            public string tInfo30;
            public string tInfo31;
            public string tInfo32;
            public string tInfo33;
            public string tInfo34;
            public string tInfo35;
            public string tInfo36;
            public string tInfo37;
            public string tInfo38;
            public string tInfo39;
            public string tInfo40;
            public string tInfo41;
            public string tInfo42;
        }

        /// <summary>
        /// Which fields reach the file depends on the layout. The system 3 layout writes a subset
        /// in its own order, including tInfo19 and tInfo20. The other layout writes tInfo01 through
        /// tInfo18 in sequence.
        /// </summary>
        private struct TransactionStruct
        {
            public int tInfo01;
            public string tInfo02;
            public string tInfo03;
            public string tInfo04;
            public string tInfo05;
            public string tInfo06;
            public decimal tInfo07;
            public int tInfo08;
            public decimal tInfo09;
            public string tInfo10;
            public string tInfo11;
            public string tInfo12;
            public decimal tInfo13;
            public decimal tInfo14;
            public int tInfo15;
            public int tInfo16;
            public decimal tInfo17;
            public decimal tInfo18;
            public string tInfo19;
            public string tInfo20;
        }

        /// <summary>
        /// The type selects the target writer in addCustomer and addTransaction, the tInfo03 code,
        /// and whether amounts are negated (Supplier only). Debtor is passed only to addCustomer.
        /// </summary>
        private enum TranType
        {
            Debtor = 0,
            Sale = 1,
            Receipt = 2,
            Supplier = 3
        }

        /// <summary>
        /// This overload reads the closed date with accounting type 3 but leaves mAccountingType at
        /// 0. With 0, DoExportSummary takes neither the type-3 load nor a switch case.
        /// </summary>
        public GarletorPastelSageExport(int pExportID)
        {
            mExportID = pExportID;
            mExportDate = SdlAccountingExports.GetClosedAccountingDate(pExportID, 3);
            if (mCustomer == null) mCustomer = new SdlContact(-1);
            if (mAccount == null) mAccount = new GarletorAccount();
            if (mGLCode == null) mGLCode = new GarletorGLCode();
        }
        
        /// <summary>
        /// Stores the accounting type and reads the closed date for that type. DoExportSummary
        /// later uses the same value for loading data, supplier queries and SavePostingDate.
        /// </summary>
        public GarletorPastelSageExport(int pExportID, int pAccountingType)
        {
            mExportID = pExportID;
            mAccountingType = pAccountingType;
            mExportDate = SdlAccountingExports.GetClosedAccountingDate(pExportID, pAccountingType);
            if (mCustomer == null) mCustomer = new SdlContact(-1);
            if (mAccount == null) mAccount = new GarletorAccount();
            if (mGLCode == null) mGLCode = new GarletorGLCode();
        }

        /// <summary>
        /// Each file is named ddMMyyyy + kind + HHmmss + ".csv", all taken from mExportDate. For
        /// day 5 and month 3 the name starts with 0503, and hour 14, minute 7, second 9 end it with
        /// 140709, for example ...Sales140709.csv. Old export files are removed before any writer
        /// opens.
        /// </summary>
        private void createWriters()
        {
            string vExportPath = mExportFileHandler.GetExportPath();
            // Creates the export directory on first use so the StreamWriter constructors below do
            // not fail on a missing path.
            if (!Directory.Exists(vExportPath)) Directory.CreateDirectory(vExportPath);

            //get date and time
            string vDtPt1, vDtPt2, vDtPt3;
            // alterDate pads day and month to two digits so the file name keeps a fixed width; the
            // year is written as is.
            vDtPt1 = alterDate(mExportDate.Day);
            vDtPt2 = alterDate(mExportDate.Month);
            vDtPt3 = (mExportDate.Year).ToString();
            string vDate = vDtPt1 + vDtPt2 + vDtPt3;

            string vTPt1, vTPt2, vTPt3;
            // The time portion comes from mExportDate as well, not from the clock, so a rerun of
            // the same export produces the same file names.
            vTPt1 = alterDate(mExportDate.Hour);
            vTPt2 = alterDate(mExportDate.Minute);
            vTPt3 = alterDate(mExportDate.Second);
            string vTime = vTPt1 + vTPt2 + vTPt3;

            //delete files
            mExportFileHandler.DeleteExportFiles();
            
            // System 3 gets no debtors file, so addCustomer writes no debtor rows for it.
            if(GarletorCache.ActiveVenue.AccountingSystem != 3)
                mCustomerSR = new StreamWriter(vExportPath + vDate.Trim() + "Debtors" + vTime.Trim() + ".csv", true);
            // With append set to true, a file of the same name that is still in the directory
            // would be extended rather than replaced.
            mChargeSR = new StreamWriter(vExportPath + vDate.Trim() + "Sales" + vTime.Trim() + ".csv", true);
            mPaymentSR = new StreamWriter(vExportPath + vDate.Trim() + "Receipts" + vTime.Trim() + ".csv", true);

            // When supplier GRVs are excluded, the supplier writers stay null. DoExport,
            // DoExportSummary and closeWriters check the same setting, so it must not change
            // between createWriters and closeWriters.
            if (GarletorCache.ActiveVenue.PastelExludeSuppliersGRVs)
                return;
            mSupplierSR = new StreamWriter(vExportPath + vDate.Trim() + "Suppliers" + vTime.Trim() + ".csv", true);
            mSupplierInvoiceSR = new StreamWriter(vExportPath + vDate.Trim() + "SupplierInvoices" + vTime.Trim() + ".csv", true);
        }

        /// <summary>
        /// Closing flushes the buffered rows to disk, so the files are complete only after this
        /// runs. The checks read GarletorCache.ActiveVenue again and must match what createWriters
        /// saw, or a writer that was never created would be closed.
        /// </summary>
        private void closeWriters()
        {
            if(GarletorCache.ActiveVenue.AccountingSystem != 3)
                mCustomerSR.Close();
            mChargeSR.Close();
            mPaymentSR.Close();

            if (GarletorCache.ActiveVenue.PastelExludeSuppliersGRVs)
                return;
            mSupplierSR.Close();
            mSupplierInvoiceSR.Close();
        }

        /// <summary>
        /// The detail export writes, in order: debtors, tax invoice lines, retained credits, credit
        /// note lines and their payments, payments, expense allocations, and then suppliers and
        /// supplier invoice lines unless they are excluded. It never returns false; any failure
        /// throws a wrapped exception.
        /// </summary>
        public bool DoExport()
        {
            string vMessage = "";
            try
            {
                // This is read before anything is written, so the posting date is saved only on
                // the first export of this ID and a re-export leaves the existing date untouched.
                bool vPosted = Utils.CountRows("SdlAccountingExports", "WHERE DateExported IS NOT NULL AND AccountingExportID=" + mExportID.ToString()) > 0;

                createWriters();
                List<JObject> vData = new List<JObject>();
                // Each query refills a fresh list and reports success through its return value. A
                // failed query skips that section silently; vMessage is overwritten by the next
                // query.
                if (SdlAccountingExports.Debtors(false, ref vData, mExportID, mExportID, out vMessage))
                {
                    foreach (JObject vCustomer in vData)
                    {
                        // Debtor rows are written only when AccountingSystem is not 3 (see
                        // addCustomer). For system 3 the call still fills the cursor but writes
                        // nothing.
                        addCustomer(TranType.Debtor, vCustomer["AccountNumber"].ToString(), vCustomer["Name"].ToString(),
                            vCustomer["PostalAddress01"].ToString(), vCustomer["PostalAddress02"].ToString(), vCustomer["PostalAddress03"].ToString(), vCustomer["PostalAddress04"].ToString(), vCustomer["PostalAddress05"].ToString(),
                            vCustomer["Telephone"].ToString(), vCustomer["Fax"].ToString(), vCustomer["TaxReference"].ToString(), vCustomer["Mobile"].ToString(), vCustomer["Email"].ToString(), true);
                    }
                }

                vData = new List<JObject>();
                // Each invoice line becomes one row: a Sale when IsCharge is true, otherwise a
                // Receipt. The row is dated with the invoice DueDate and uses the line Code as GL
                // account.
                if (SdlAccountingExports.TaxInvoices(false, ref vData, false, mExportID, mExportID, out vMessage, -1))
                {
                    foreach (JObject vInvoice in vData)
                    {
                        // A non-positive AccID means no linked account, so the row is booked to
                        // PastelGuestControlAccount instead of the invoice AccountNumber.
                        var vResID = Convert.ToInt32(vInvoice["ResID"]);
                        var vAccID = Convert.ToInt32(vInvoice["AccID"]);

                        foreach (var vLine in vInvoice["Lines"])
                        {
                            // A positive ResID prefixes the description. For example, ResID 1234
                            // and description "Room" give "1234 - Room", which addTransaction then
                            // cuts to 36 characters.
                            addTransaction(Convert.ToBoolean(vLine["IsCharge"]) ? TranType.Sale : TranType.Receipt, Convert.ToDateTime(vInvoice["DueDate"]),
                                vAccID > 0 ? vInvoice["AccountNumber"].ToString() : GarletorCache.ActiveVenue.PastelGuestControlAccount, vInvoice["InvoiceID"].ToString(), (vResID > 0 ? vResID + " - " : "") + vLine["Description"]?.ToString(), Convert.ToDecimal(vLine["Total"]), Convert.ToInt32(vLine["TaxID"]), Convert.ToDouble(vLine["TaxPercentageNonDivided"]), Convert.ToDecimal(vLine["Tax"]), vLine["Code"].ToString(), Convert.ToBoolean(vLine["pIsAccom"]),
                                false, vLine["RevCentre"].GetValue<string>());
                        }
                    }

                }

                vData = new List<JObject>();
                // Retained credits are written as Sale rows using ReportTotal and ReportTax. They
                // are never flagged as accommodation, so they get the standard tax-code rule.
                if (SdlAccountingExports.RetainedCredits(false, ref vData, mExportID, mExportID, out vMessage, -1))
                {
                    foreach (JObject vCredit in vData)
                    {
                        var vResID = Convert.ToInt32(vCredit["ResID"]);
                        var vAccID = Convert.ToInt32(vCredit["AccID"]);

                        addTransaction(TranType.Sale, Convert.ToDateTime(vCredit["Date"]),
                                vAccID > 0 ? vCredit["AccountNumber"].ToString() : GarletorCache.ActiveVenue.PastelGuestControlAccount, vCredit["InvoiceID"].ToString(), (vResID > 0 ? vResID + " - " : "") + vCredit["Description"]?.ToString(), Convert.ToDecimal(vCredit["ReportTotal"]), Convert.ToInt32(vCredit["TaxID"]), Convert.ToDouble(vCredit["TaxPercentageNonDivided"]), Convert.ToDecimal(vCredit["ReportTax"]), vCredit["GLCode"].ToString(), false,
                                false, vCredit["RevCentre"].GetValue<string>());
                    }
                }

                vData = new List<JObject>();
                List<JObject> vPayments = new List<JObject>();
                // CreditNotes fills two lists: note lines in vData and their refunds in vPayments.
                // Both are written with amounts negated.
                if (SdlAccountingExports.CreditNotes(false, ref vData, ref vPayments, false, mExportID, mExportID, out vMessage, -1))
                {
                    foreach (JObject vCreditNote in vData)
                    {
                        var vResID = Convert.ToInt32(vCreditNote["ResID"]);
                        var vAccID = Convert.ToInt32(vCreditNote["AccID"]);

                        foreach (var vLine in vCreditNote["Lines"])
                        {
                            // Total and Tax are negated, so a credit line with Total 100 and Tax
                            // 15 goes out as -100 and -15. The revenue centre comes from the
                            // credit note itself, not from the line.
                            addTransaction(Convert.ToBoolean(vLine["IsCharge"]) ? TranType.Sale : TranType.Receipt, Convert.ToDateTime(vCreditNote["DueDate"]),
                                vAccID > 0 ? vCreditNote["AccountNumber"].ToString() : GarletorCache.ActiveVenue.PastelGuestControlAccount, vCreditNote["InvoiceID"].ToString(), (vResID > 0 ? vResID + " - " : "") + vLine["Description"]?.ToString(), Convert.ToDecimal(vLine["Total"]) * -1, Convert.ToInt32(vLine["TaxID"]), Convert.ToDouble(vLine["TaxPercentageNonDivided"]), Convert.ToDecimal(vLine["Tax"]) * -1, vLine["Code"].ToString(), Convert.ToBoolean(vLine["pIsAccom"]),
                                false, vCreditNote["RevCentre"].ToString());
                        }
                    }

                    foreach (JObject vCreditNote in vPayments)
                    {
                        var vResID = Convert.ToInt32(vCreditNote["ResID"]);
                        var vAccID = Convert.ToInt32(vCreditNote["AccID"]);

                        // Credit note payments carry no tax (VAT ID -1, rate 0, amount 0), so
                        // addTransaction gives them the zero-rated tax code.
                        addTransaction(TranType.Receipt, Convert.ToDateTime(vCreditNote["Date"]),
                            vAccID > 0 ? vCreditNote["AccountNumber"].ToString() : GarletorCache.ActiveVenue.PastelGuestControlAccount, vCreditNote["InvoiceID"].ToString(), (vResID > 0 ? vResID + " - " : "") + vCreditNote["GLDesc"]?.ToString(), Convert.ToDecimal(vCreditNote["Total"]) * -1, -1, 0, 0, vCreditNote["GLCode"].ToString(), false,
                            false, vCreditNote["RevCentre"].ToString());
                    }
                }

                vData = new List<JObject>();
                // Payments are always Receipt rows with the total negated and no tax. The
                // reference is the ResID, or an empty string when there is none.
                if (SdlAccountingExports.Payments(false, ref vData, mExportID, mExportID, out vMessage, -1))
                {
                    foreach (JObject vPayment in vData)
                    {
                        var vResID = Convert.ToInt32(vPayment["ResID"]);
                        var vAccID = Convert.ToInt32(vPayment["AccID"]);
                        var vGLCode = vPayment["GLCode"].ToString();
                        var vGLDesc = vPayment["GLDesc"].ToString();
                        var vDebtor = vAccID > 0 ? vPayment["AccountNumber"].ToString() : GarletorCache.ActiveVenue.PastelGuestControlAccount;
                        // A payment whose DateEffective falls after the closed export date counts
                        // as a deposit. Its description is replaced by PastelDepositDescription,
                        // and its account by PastelDepositCode, whenever those settings are
                        // non-empty.
                        if (Convert.ToDateTime(vPayment["DateEffective"]) > mExportDate)
                        {
                            vGLDesc = string.IsNullOrEmpty(GarletorCache.ActiveVenue.PastelDepositDescription) ? vGLDesc : GarletorCache.ActiveVenue.PastelDepositDescription;
                            if (!string.IsNullOrEmpty(GarletorCache.ActiveVenue.PastelDepositCode))
                            {
                                // Setting the debtor to the deposit code is also what makes
                                // addTransaction give this receipt the "G" type code instead of
                                // "D".
                                vDebtor = GarletorCache.ActiveVenue.PastelDepositCode;
                            }
                        }
                        addTransaction(TranType.Receipt, Convert.ToDateTime(vPayment["Date"]), vDebtor,
                            vResID > 0 ? vResID.ToString() : "", vGLDesc, Convert.ToDecimal(vPayment["Total"]) * -1, -1, 0, 0, vGLCode, false, false);
                    }
                }

                vData = new List<JObject>();
                // Expense allocations are written as Sale rows with their own tax and positive
                // totals, booked like invoices to the account number or the guest control account.
                if (SdlAccountingExports.ExpenseAllocations(false, ref vData, mExportID, mExportID, out vMessage, -1))
                {
                    foreach (JObject vAlloc in vData)
                    {
                        var vResID = Convert.ToInt32(vAlloc["ResID"]);
                        var vAccID = Convert.ToInt32(vAlloc["AccID"]);
                        var vDebtor = vAccID > 0 ? vAlloc["AccountNumber"].ToString() : GarletorCache.ActiveVenue.PastelGuestControlAccount;

                        addTransaction(TranType.Sale, Convert.ToDateTime(vAlloc["Date"]), vDebtor,
                            vResID > 0 ? vResID.ToString() : "", vAlloc["GLDesc"].ToString(), Convert.ToDecimal(vAlloc["Total"]), Convert.ToInt32(vAlloc["TaxID"]), Convert.ToDouble(vAlloc["TaxPercentageNonDivided"]), Convert.ToDecimal(vAlloc["Tax"]), vAlloc["GLCode"].ToString(), false, false);
                    }
                }

                // This must match the check in createWriters. The supplier writers exist only when
                // this setting is off.
                if (!GarletorCache.ActiveVenue.PastelExludeSuppliersGRVs)
                {
                    vData = new List<JObject>();
                    // The detail export always asks for supplier data as CloseAndPost, whatever
                    // accounting type the instance holds.
                    if (SdlAccountingExports.Suppliers(false, ref vData, mExportID, mExportID, out vMessage, Enums.ReportAccountingType.CloseAndPost))
                    {
                        foreach (JObject vSupplier in vData)
                        {
                            addCustomer(TranType.Supplier, vSupplier["AccountNumber"].ToString(), vSupplier["Name"].ToString(),
                                vSupplier["PostalAddress01"].ToString(), vSupplier["PostalAddress02"].ToString(), vSupplier["PostalAddress03"].ToString(), vSupplier["PostalAddress04"].ToString(), vSupplier["PostalAddress05"].ToString(),
                                vSupplier["Telephone"].ToString(), vSupplier["Fax"].ToString(), vSupplier["TaxReference"].ToString(), vSupplier["Mobile"].ToString(), vSupplier["Email"].ToString(), true);
                        }
                    }

                    vData = new List<JObject>();
                    // Each supplier invoice line becomes a Supplier row. The supplier name is used
                    // as the account field, so addTransaction upper-cases it and cuts it to 6
                    // characters, and the order number is cut to 8.
                    if (SdlAccountingExports.SupplierInvoices(false, ref vData, mExportID, mExportID, out vMessage, -1))
                    {
                        foreach (JObject vInvoice in vData)
                        {
                            //Line Items
                            foreach (var vLine in vInvoice["Lines"])
                            {
                                // The tax ID comes from the venue's PastelSupplierTaxID setting
                                // rather than from the line, so every supplier line follows that
                                // tax ID's rule.
                                addTransaction(TranType.Supplier, Convert.ToDateTime(vInvoice["Date"]), vInvoice["SupplierName"].ToString(), vInvoice["OrderNumber"].ToString(), vLine["Description"].ToString(), Convert.ToDecimal(vLine["Total"]), GarletorCache.ActiveVenue.PastelSupplierTaxID, Convert.ToDouble(vLine["TaxPercentageNonDivided"]), Convert.ToDecimal(vLine["Tax"]), vLine["Code"].ToString(), false,
                                    false);
                            }
                        }
                    }
                }

                // Writers are closed before the posting date is saved, so SavePostingDate runs
                // only after every section has been written without an exception.
                closeWriters();
                if (!vPosted)
                {
                    SdlAccountingExports.SavePostingDate(mExportID, Enums.ReportAccountingType.CloseAndPost);
                }
            }
            catch (Exception ex)
            {
                // Any failure in any section, including a missing JSON key, is logged and rethrown
                // with the original exception as InnerException, and SavePostingDate is not
                // reached.
                Utils.WriteLog(ex, Utils.LogType.WebSite);
                throw new Exception("Could not export details!", ex);
            }

            return true;
        }
        
        /// <summary>
        /// The summary export returns false when PostSummaryTotals is off, when the mapping is
        /// missing, or when system 3 tax setup fails. It returns true after writing everything, and
        /// throws on any other error.
        /// </summary>
        public bool DoExportSummary()
        {
            // This check comes before createWriters, so with summary totals switched off no file
            // is deleted or created.
            if(!GarletorCache.ActiveVenue.PostSummaryTotals)
                return false;

            string vMessage = "";
            try
            {
                // As in DoExport, this is read up front so a re-export keeps its first posting
                // date.
                bool vPosted = Utils.CountRows("SdlAccountingExports", "WHERE DateExported IS NOT NULL AND AccountingExportID=" + mExportID.ToString()) > 0;

                createWriters();

                Structs.AccountingExportStruct vAccExportStruct = new Structs.AccountingExportStruct();
                // Type 3 loads the closing export data, while types 1 and 2 load month-end or
                // day-end summaries in the switch. Any other value keeps a new, empty
                // AccountingExportStruct.
                if (mAccountingType == 3)
                {
                    vAccExportStruct = SdlAccountingExports.GetAccountingExportData(mExportID, out JObject vExportData);
                }
                switch (mAccountingType)
                {
                    case 1:
                        vAccExportStruct = SdlMonthEnds.GetAcountingSummaryData(Enums.ReportAccountingType.MonthEnd, mExportID);
                        break;
                    case 2:
                        vAccExportStruct = SdlMonthEnds.GetAcountingSummaryData(Enums.ReportAccountingType.DayEnd, mExportID);
                        break;
                    default:
                        // CloseAndPost
                        break;
                }

                // The post data takes its date from the loaded balances' CloseDate, not from
                // mExportDate. The rows below therefore carry dates from the SdlAccountingExports
                // results while the period column still uses mExportDate.
                Structs.AccountingPostData vAccPostData = new Structs.AccountingPostData
                {
                    ExportID = mExportID,
                    ExportDate = vAccExportStruct.Balances.CloseDate,
                    ReportAccountingType = (Enums.ReportAccountingType)mAccountingType
                };

                // DoSummaryTotals turns the loaded figures into the line items that the
                // TaxInvoicesNew, CreditNotesNew, PaymentsNew and SupplierInvoicesNew calls below
                // map into rows.
                vAccPostData.LineItems = SdlAccountingExports.DoSummaryTotals(vAccExportStruct, (Enums.ReportAccountingType)mAccountingType, mExportID);

                List<SdlAccountingExports.PastelMapping> vMapping = SdlAccountingExports.GetMapping(out vMessage);
                // Without mapping codes no summary row can be mapped, so the export stops here and
                // returns false. vMessage falls back to a default text when GetMapping left it
                // empty.
                if (vMapping == null || vMapping.Count <= 0)
                {
                    if (string.IsNullOrEmpty(vMessage))
                        vMessage = "Error loading mapping codes";
                    return false;
                }

                // The inner try keeps a tax setup failure from reaching the outer catch. It is
                // logged and reported as false instead of being rethrown.
                try
                {
                    if (GarletorCache.ActiveVenue.AccountingSystem == 3)
                    {
                        JArray vTaxesArray = new JArray();
                        // For system 3, SetTaxTypeID updates vAccPostData through its ref
                        // parameter before any invoice mapping is done. A false result is turned
                        // into an exception carrying the message.
                        if (!SdlAccountingExports.SetTaxTypeID(ref vAccPostData, true, ref vTaxesArray, ref vMessage, false))
                        {
                            throw new Exception("Could not save taxes" + (string.IsNullOrEmpty(vMessage) ? "" : "\n" + vMessage));
                        }
                    }
                }
                catch (Exception e)
                {
                    vMessage = e.Message;
                    Utils.WriteLog(e, Utils.LogType.WebSite);
                    return false;
                }

                List<JObject> vData = new List<JObject>();
                if (SdlAccountingExports.Debtors(false, ref vData, mExportID, mExportID, out vMessage))
                {
                    // Unlike DoExport, each section checks for an empty list before looping, so an
                    // empty result writes nothing and raises no error.
                    if (!GarletorCache.ListIsNullOrEmpty(vData))
                    {
                        foreach (JObject vCustomer in vData)
                        {
                            addCustomer(TranType.Debtor, vCustomer["AccountNumber"].ToString(), vCustomer["Name"].ToString(),
                                vCustomer["PostalAddress01"].ToString(), vCustomer["PostalAddress02"].ToString(), vCustomer["PostalAddress03"].ToString(), vCustomer["PostalAddress04"].ToString(), vCustomer["PostalAddress05"].ToString(),
                                vCustomer["Telephone"].ToString(), vCustomer["Fax"].ToString(), vCustomer["TaxReference"].ToString(), vCustomer["Mobile"].ToString(), vCustomer["Email"].ToString(), true);
                        }
                    }
                }
                
                vData = new List<JObject>();
                JObject vPostedChargesData = new JObject();
                // TaxInvoicesNew fills one JObject for all charges. It holds Lines plus header
                // values (DueDate, Debtor, InvoiceID, Total, TotalTax), which the system 3
                // balancing row below reads again.
                if (SdlAccountingExports.TaxInvoicesNew(vAccPostData, vMapping, ref vPostedChargesData, out vMessage, false))
                {
                    if (!vPostedChargesData.IsNullOrEmpty() && !vPostedChargesData["Lines"].IsNullOrEmpty())
                    {
                        foreach (var vLine in vPostedChargesData["Lines"])
                        {
                            // The line's TaxTypeCode is passed as the tax account text, which only
                            // the system 3 layout writes out.
                            addTransaction(Convert.ToBoolean(vLine["IsCharge"]) ? TranType.Sale : TranType.Receipt, Convert.ToDateTime(vPostedChargesData["DueDate"]),
                                vPostedChargesData["Debtor"].ToString(), vPostedChargesData["InvoiceID"].ToString(), vLine["Description"].ToString(), Convert.ToDecimal(vLine["Total"]), Convert.ToInt32(vLine["TaxID"]), Convert.ToDouble(vLine["TaxPercentageNonDivided"]), Convert.ToDecimal(vLine["Tax"]), vLine["Code"].ToString(), Convert.ToBoolean(vLine["pIsAccom"]),
                                false, vLine["RevCentre"].GetValue<string>(), vLine["TaxTypeCode"].GetValue<string>());
                        }
                    }
                }

                vData = new List<JObject>();
                List<JObject> vPostedCreditsData = new List<JObject>();
                // vPostedCreditsData is not filled; the credit notes come back in vData.
                if (SdlAccountingExports.CreditNotesNew(vAccPostData, vMapping, ref vData, out vMessage, false))
                {
                    if (!GarletorCache.ListIsNullOrEmpty(vData))
                    {
                        foreach (JObject vCreditNote in vData)
                        {
                            if (!vCreditNote.IsNullOrEmpty() && !vCreditNote["Lines"].IsNullOrEmpty())
                            {
                                // The running totals are seeded from vPostedChargesData for each
                                // credit note and written back after it, so they accumulate across
                                // notes. For example, charges Total 1000 and tax 150 less a credit
                                // charge line of 100 and tax 15 leave 900 and 135.
                                decimal vChargeTotal = vPostedChargesData != null ? Convert.ToDecimal(vPostedChargesData["Total"]) : 0;
                                decimal vChargeTotalTax = vPostedChargesData != null ? Convert.ToDecimal(vPostedChargesData["TotalTax"]) : 0;
                                foreach (var vLine in vCreditNote["Lines"])
                                {
                                    addTransaction(Convert.ToBoolean(vLine["IsCharge"]) ? TranType.Sale : TranType.Receipt, Convert.ToDateTime(vCreditNote["DueDate"]),
                                        vCreditNote["Debtor"].ToString(), vCreditNote["Reference"].ToString(), vLine["Description"].ToString(), Convert.ToDecimal(vLine["Total"]) * -1, Convert.ToInt32(vLine["TaxID"]), Convert.ToDouble(vLine["TaxPercentageNonDivided"]), Convert.ToDecimal(vLine["Tax"]) * -1, vLine["Code"].ToString(), Convert.ToBoolean(vLine["pIsAccom"]),
                                        false, vLine["RevCentre"].GetValue<string>(), vLine["TaxTypeCode"].GetValue<string>());
                                    // Only charge lines reduce the totals used for the system 3
                                    // balancing row; credit lines that are not charges do not
                                    // change it.
                                    if(GarletorCache.ActiveVenue.AccountingSystem == 3)
                                    {
                                        if (Convert.ToBoolean(vLine["IsCharge"]))
                                        {
                                            vChargeTotal += (Convert.ToDecimal(vLine["Total"]) * -1);
                                            vChargeTotalTax += (Convert.ToDecimal(vLine["Tax"]) * -1);
                                        }
                                    }
                                }

                                if (GarletorCache.ActiveVenue.AccountingSystem == 3 && vPostedChargesData != null)
                                {
                                    // Writing the reduced figures back into vPostedChargesData is
                                    // what the next note's seed and the balancing row below rely
                                    // on.
                                    vPostedChargesData["Total"] = vChargeTotal;
                                    vPostedChargesData["TotalTax"] = vChargeTotalTax;
                                }
                            }
                        }
                    }
                }

                // For system 3, one extra Sale row balances all charges against
                // PastelDebtorControlAccount, which is used as both description and GL account.
                // addTransaction detects that pairing when it sets the tInfo20 flag. The row is
                // skipped when the invoice data has no Debtor.
                if (GarletorCache.ActiveVenue.AccountingSystem == 3 && vPostedChargesData != null && vPostedChargesData["Debtor"] != null)
                {
                    string vTaxAcc = "";
                    int vTaxID = -1;
                    double vTaxID_Percentage = 0.0;
                    // The default tax ID is used only when there is tax to post. With zero tax,
                    // the ID stays -1 and the rate 0, so the row gets the zero-rated tax code.
                    if (Convert.ToDecimal(vPostedChargesData["TotalTax"]) != 0)
                    {
                        vTaxID = GarletorCache.GetDefaultTaxID();
                        var vTaxInfo = GarletorCache.GetTaxInfo(vTaxID);
                        if (!string.IsNullOrEmpty(vTaxInfo.mName))
                        {
                            // The tax account text is the tax name and percentage, for example a
                            // name "X" at 15 gives "X - 15". It stays empty when the tax has no
                            // name.
                            vTaxAcc = vTaxInfo.mName + " - " + vTaxInfo.mPercentage;
                        }
                        vTaxID_Percentage = vTaxInfo.mPercentage;
                    }
                    // The amount is the charge total after credit note reductions, and its
                    // reference is the charges' InvoiceID.
                    addTransaction(TranType.Sale, Convert.ToDateTime(vPostedChargesData["DueDate"]),
                        vPostedChargesData["Debtor"].ToString(), vPostedChargesData["InvoiceID"].ToString(), GarletorCache.ActiveVenue.PastelDebtorControlAccount, Convert.ToDecimal(vPostedChargesData["Total"]),
                        vTaxID, vTaxID_Percentage, Convert.ToDecimal(vPostedChargesData["TotalTax"]), GarletorCache.ActiveVenue.PastelDebtorControlAccount, false,
                        false, "", vTaxAcc);
                }

                vData = new List<JObject>();
                if (SdlAccountingExports.PaymentsNew(vAccPostData, vMapping, ref vData, out vMessage, false))
                {
                    if (!GarletorCache.ListIsNullOrEmpty(vData))
                    {
                        decimal vTotalOthers = 0, vTotalDeposits = 0;
                        foreach (JObject vPayment in vData)
                        {
                            string vGLCode = vPayment["GLCode"].ToString();
                            string vGLDesc = vPayment["GLDesc"].ToString();
                            string vDebtor = vPayment["Debtor"].ToString();
                            // Payment totals are negated before both writing and summing, so the
                            // balancing totals below carry the same sign as the rows they balance.
                            var vPostedTotal = Convert.ToDecimal(vPayment["Total"]) * -1;
                            // Here the IsDeposit flag from PaymentsNew decides deposit handling,
                            // not the DateEffective comparison used by DoExport. The description
                            // and account overrides apply only when the settings are non-empty.
                            if (Convert.ToBoolean(vPayment["IsDeposit"]))
                            {
                                vGLDesc = string.IsNullOrEmpty(GarletorCache.ActiveVenue.PastelDepositDescription) ? vGLDesc : GarletorCache.ActiveVenue.PastelDepositDescription;
                                if (!string.IsNullOrEmpty(GarletorCache.ActiveVenue.PastelDepositCode))
                                {
                                    vDebtor = GarletorCache.ActiveVenue.PastelDepositCode;
                                }
                                vTotalDeposits += vPostedTotal;
                            }
                            else
                            {
                                vTotalOthers += vPostedTotal;
                            }

                            addTransaction(TranType.Receipt, Convert.ToDateTime(vPayment["Date"]),
                                vDebtor, vPayment["InvoiceID"].ToString(), vGLDesc, vPostedTotal, -1, 0, 0, vGLCode, false, false);
                        }

                        // For system 3, payments are balanced by up to two Receipt rows: one
                        // against PastelDebtorControlAccount for ordinary payments and one against
                        // PastelDepositCode for deposits. Each is written only when its total is
                        // non-zero. For example, posted totals -500 and -200 give one row of each.
                        if (GarletorCache.ActiveVenue.AccountingSystem == 3)
                        {
                            if (vTotalOthers != 0)
                            {
                                // These rows are dated mExportDate and referenced by the export
                                // ID. The account used as debtor, description and GL account lets
                                // addTransaction treat them as balancing rows.
                                addTransaction(TranType.Receipt, mExportDate,
                                    GarletorCache.ActiveVenue.PastelDebtorControlAccount, mExportID.ToString(), GarletorCache.ActiveVenue.PastelDebtorControlAccount, vTotalOthers, -1, 0, 0, GarletorCache.ActiveVenue.PastelDebtorControlAccount, false, false);
                            }
                            if (vTotalDeposits != 0)
                            {
                                addTransaction(TranType.Receipt, mExportDate,
                                    GarletorCache.ActiveVenue.PastelDepositCode, mExportID.ToString(), GarletorCache.ActiveVenue.PastelDepositCode, vTotalDeposits, -1, 0, 0, GarletorCache.ActiveVenue.PastelDepositCode, false, false);
                            }
                        }
                    }
                }

                if (!GarletorCache.ActiveVenue.PastelExludeSuppliersGRVs)
                {
                    vData = new List<JObject>();
                    // Unlike DoExport, supplier data is requested with this instance's accounting
                    // type.
                    if (SdlAccountingExports.Suppliers(false, ref vData, mExportID, mExportID, out vMessage, (Enums.ReportAccountingType)mAccountingType))
                    {
                        if (!GarletorCache.ListIsNullOrEmpty(vData))
                        {
                            foreach (JObject vSupplier in vData)
                            {
                                addCustomer(TranType.Supplier, vSupplier["AccountNumber"].ToString(), vSupplier["Name"].ToString(),
                                    vSupplier["PostalAddress01"].ToString(), vSupplier["PostalAddress02"].ToString(), vSupplier["PostalAddress03"].ToString(), vSupplier["PostalAddress04"].ToString(), vSupplier["PostalAddress05"].ToString(),
                                    vSupplier["Telephone"].ToString(), vSupplier["Fax"].ToString(), vSupplier["TaxReference"].ToString(), vSupplier["Mobile"].ToString(), vSupplier["Email"].ToString(), true);
                            }
                        }
                    }

                    vData = new List<JObject>();
                    // SupplierInvoicesNew also takes the loaded export struct. The lines it
                    // returns carry their own TaxID and a GLAccount key, used here instead of the
                    // venue supplier tax ID and Code.
                    if (SdlAccountingExports.SupplierInvoicesNew(vAccPostData, vMapping, vAccExportStruct, ref vData, out vMessage, false))
                    {
                        if (!GarletorCache.ListIsNullOrEmpty(vData))
                        {
                            foreach (JObject vInvoice in vData)
                            {
                                if (!vInvoice.IsNullOrEmpty() && !vInvoice["Lines"].IsNullOrEmpty())
                                {
                                    //Line Items
                                    foreach (var vLine in vInvoice["Lines"])
                                    {
                                        addTransaction((TranType.Supplier), Convert.ToDateTime(vInvoice["Date"]), vInvoice["SupplierName"].ToString(), vInvoice["OrderNumber"].ToString(), vLine["Description"].ToString(), Convert.ToDecimal(vLine["Total"]), Convert.ToInt32(vLine["TaxID"]), Convert.ToDouble(vLine["TaxPercentageNonDivided"]), Convert.ToDecimal(vLine["Tax"]), vLine["GLAccount"].ToString(), false,
                                            false, vLine["TaxTypeCode"].GetValue<string>());
                                    }
                                }
                            }
                        }
                    }
                }

                // As in DoExport, the files are flushed before the posting date is saved, and the
                // date is saved under this instance's accounting type.
                closeWriters();
                if (!vPosted)
                {
                    SdlAccountingExports.SavePostingDate(mExportID, (Enums.ReportAccountingType)mAccountingType);
                }
            }
            catch (Exception ex)
            {
                // Errors outside the tax-setup block are logged and rethrown wrapped, so only the
                // early checks above produce a false result.
                Utils.WriteLog(ex, Utils.LogType.WebSite);
                throw new Exception("Could not export details!", ex);
            }

            return true;
        }
        
        /// <summary>
        /// Builds one 54-column row and writes it to the debtors file (Debtor, when
        /// AccountingSystem is not 3) or the suppliers file (Supplier). Any other case fills the
        /// cursor without writing. Every string argument must be non-null, because getSubstring
        /// calls Trim on it.
        /// </summary>
        private void addCustomer(TranType pTranType, string mFolio,string mCustDetails,
                string mAddress1, string mAddress2, string mAddress3, string mAddress4, string mAddress5,
                string mTelNo, string mFaxNo, string mVatno, string mCelno, string mEmail, bool pIsCompany)
        {
            // The account number is upper-cased and cut to 6 characters. addTransaction applies
            // the same rule to its debtor field, so account codes match between the customer and
            // transaction files.
            mCustomerCursor.tInfo01 = getSubstring(mFolio.ToUpper(),6);
            // Commas in the name become spaces before it is cut to 40 characters, so "A, B" is
            // written as "A  B". The address and contact fields keep their commas inside the
            // quoted columns.
            mCustomerCursor.tInfo02 = getSubstring(mCustDetails.Replace(",", " "),40);
            mCustomerCursor.tInfo031 = getSubstring(mAddress1, 30);
            mCustomerCursor.tInfo032 = getSubstring(mAddress2 ,30);
            mCustomerCursor.tInfo033 = getSubstring(mAddress3, 30);
            mCustomerCursor.tInfo034 = getSubstring(mAddress4, 30);
            mCustomerCursor.tInfo035 = getSubstring(mAddress5, 30);

            mCustomerCursor.tInfo04 = getSubstring(mTelNo, 16);
            mCustomerCursor.tInfo05 = getSubstring(mFaxNo, 16);
            mCustomerCursor.tInfo06 = "";
            mCustomerCursor.tInfo07 = "0";
            mCustomerCursor.tInfo08 = "00";
            mCustomerCursor.tInfo09 = "1";
            mCustomerCursor.tInfo10 = "";
            mCustomerCursor.tInfo111 = "";
            mCustomerCursor.tInfo112 = "";
            mCustomerCursor.tInfo113 = "";
            mCustomerCursor.tInfo114 = "";
            mCustomerCursor.tInfo115 = "";
            mCustomerCursor.tInfo12 = "N";
            mCustomerCursor.tInfo13 = "0";
            mCustomerCursor.tInfo14 = "Y";
            mCustomerCursor.tInfo15 = "1";
            mCustomerCursor.tInfo16 = "Y";
            // The venue's PastelCategory is written as text cut to 2 characters.
            mCustomerCursor.tInfo17 = getSubstring(GarletorCache.ActiveVenue.PastelCategory.ToString(), 2);
            mCustomerCursor.tInfo18 = "00";
            mCustomerCursor.tInfo19 = "30";
            mCustomerCursor.tInfo20 = "999000";
            mCustomerCursor.tInfo211 = "";
            mCustomerCursor.tInfo212 = "";
            mCustomerCursor.tInfo213 = "";
            mCustomerCursor.tInfo214 = "";
            mCustomerCursor.tInfo215 = "";
            mCustomerCursor.tInfo22 = getSubstring(mVatno, 20);
            mCustomerCursor.tInfo23 = "N";
            mCustomerCursor.tInfo24 = getSubstring(mCelno, 16);
            mCustomerCursor.tInfo25 = getSubstring(mEmail, 52);
            mCustomerCursor.tInfo26 = "3";
            mCustomerCursor.tInfo27 = "1";
            mCustomerCursor.tInfo28 = "";
            mCustomerCursor.tInfo29 = "";
            mCustomerCursor.tInfo30 = "";
            mCustomerCursor.tInfo31 = "0";
            mCustomerCursor.tInfo32 = "N";
            mCustomerCursor.tInfo33 = "N";
            mCustomerCursor.tInfo34 = "";
            mCustomerCursor.tInfo35 = "";
            mCustomerCursor.tInfo36 = "";
            mCustomerCursor.tInfo37 = "";
            // A company gets "N" here and anything else "Y"; every call in this class passes true.
            mCustomerCursor.tInfo38 = (pIsCompany ? "N" : "Y");
            mCustomerCursor.tInfo39 = "";
            mCustomerCursor.tInfo40 = "";
            mCustomerCursor.tInfo41 = "";
            mCustomerCursor.tInfo42 = "";

            // System 3 has no debtors writer (see createWriters), so debtor rows are dropped here
            // rather than written to a null writer.
            if (pTranType == TranType.Debtor && GarletorCache.ActiveVenue.AccountingSystem != 3)
            {
                writeCustomerFile(mCustomerSR);
            }
            else if(pTranType == TranType.Supplier)
            {
                writeCustomerFile(mSupplierSR);
            }
        }

        /// <summary>
        /// Converts a calendar month into a financial period counted from the month after YearEnd.
        /// With YearEnd 2, January gives 1+12-2 = 11, February gives 12 and March gives 1. With
        /// YearEnd 12, every month keeps its own number. For YearEnd values from 1 to 12 the result
        /// stays between 1 and 12.
        /// </summary>
        private int getPeriod(DateTime pEffDate)
        {
            int vper;
            if (pEffDate.Month <= GarletorCache.ActiveVenue.YearEnd)
            {
                vper = pEffDate.Month + 12 - GarletorCache.ActiveVenue.YearEnd;
            }
            else
            {
                vper = pEffDate.Month - GarletorCache.ActiveVenue.YearEnd;
            }
            return vper;
        }

        /// <summary>
        /// Builds one transaction row in mTransactionCursor and writes it to the sales, receipts or
        /// supplier invoices writer, according to pTranType. pAmount and pVatAmount are gross and
        /// tax as the caller passes them. Supplier amounts are negated here, while callers negate
        /// credit notes and payments themselves.
        /// </summary>
        private void addTransaction(TranType pTranType, DateTime pDate, string pDebtor, string pInvResID,
            string pDescription, decimal pAmount, int pVatID, double pVatPerc, decimal pVatAmount, 
            string pGLAccount, bool pIsAccom, bool pIsWriteOff, string pRevCentre = "", string pTaxAccount = "")
        {
            // The period always comes from the export date, not from pDate, so every row of one
            // run carries the same period even when its own date falls in another month.
            mTransactionCursor.tInfo01 = getPeriod(mExportDate);

            // The row date is written as dd/MM/yyyy with zero-padded day and month.
            mTransactionCursor.tInfo02 = alterDate(pDate.Day) + "/" + alterDate(pDate.Month) + "/" + pDate.Year.ToString();
            // Sales get "D", suppliers "C", and receipts "D" unless the account equals a non-empty
            // PastelDepositCode, in which case they get "G".
            if (pTranType == TranType.Sale)
                mTransactionCursor.tInfo03 = "D";
            else if (pTranType == TranType.Receipt)
                mTransactionCursor.tInfo03 = string.IsNullOrEmpty(GarletorCache.ActiveVenue.PastelDepositCode) || pDebtor != GarletorCache.ActiveVenue.PastelDepositCode ? "D" : "G";
            else if (pTranType == TranType.Supplier)
                mTransactionCursor.tInfo03 = "C";

            // The net amount is gross minus tax, for example 115 with tax 15 gives 100. Only the
            // system 3 layout writes net in tInfo07; the other layout writes gross. Both negate
            // supplier rows, so a supplier line of 115 becomes -115.
            var pAmountOverride = pAmount - pVatAmount;
            // Field widths are enforced here: account 6, reference 8 and description 36
            // characters, each trimmed first.
            mTransactionCursor.tInfo04 = getSubstring(pDebtor.ToUpper(), 6);
            mTransactionCursor.tInfo05 = getSubstring(pInvResID, 8);
            mTransactionCursor.tInfo06 = getSubstring(pDescription, 36);
            if (GarletorCache.ActiveVenue.AccountingSystem == 3)
            {
                mTransactionCursor.tInfo07 = pTranType == TranType.Supplier ? (-1) * pAmountOverride : pAmountOverride;
            }
            else
            {
                mTransactionCursor.tInfo07 = pTranType == TranType.Supplier ? (-1) * pAmount : pAmount;
            }

            // Rows with no tax ID (pVatID of 0 or less, as payments pass -1) keep the venue's
            // zero-rated tax code.
            int vTaxCode = GarletorCache.ActiveVenue.ZeroRatedTaxCode;

            if (pVatID > 0)
            {
                Structs.TaxInfo vTax = SdhTaxes.GetTaxInfo(pVatID);
                // Accommodation rows use the standard accommodation code and switch to the
                // long-stay code when the passed rate equals the tax rule's percentage or is
                // exactly 8.4. Both comparisons test double values for exact equality.
                if (pIsAccom)
                {
                    vTaxCode = GarletorCache.ActiveVenue.StandardAccommodationTaxCode;
                    if (vTax.mRulePercentage == pVatPerc || pVatPerc == 8.4)
                    {
                        vTaxCode = GarletorCache.ActiveVenue.LongStayTaxCode;
                    }
                }
                else if (pIsWriteOff)
                {
                    vTaxCode = GarletorCache.ActiveVenue.BadDebtTaxCode;
                }
                else
                {
                    // A non-accommodation row uses the tax's own rule reference number only when
                    // the passed rate matches the rule percentage exactly and that number is
                    // positive. Otherwise it falls back to PrimaryTaxCode.
                    if (vTax.mRulePercentage == pVatPerc && vTax.mRuleRefNumber > 0)
                    {
                        vTaxCode = vTax.mRuleRefNumber;
                    }
                    else
                    {
                        vTaxCode = GarletorCache.ActiveVenue.PrimaryTaxCode;
                    }
                }
            }

            mTransactionCursor.tInfo08 = vTaxCode;
            // Tax follows the same sign rule as the amount: negated for suppliers, unchanged for
            // every other type.
            mTransactionCursor.tInfo09 = pTranType == TranType.Supplier ? (-1) * pVatAmount : pVatAmount;

            mTransactionCursor.tInfo10 = "";
            mTransactionCursor.tInfo11 = pRevCentre;

            // The GL account is cut to 7 characters after trimming.
            mTransactionCursor.tInfo12 = getSubstring(pGLAccount, 7);

            mTransactionCursor.tInfo13 = 1;
            mTransactionCursor.tInfo14 = 1;
            mTransactionCursor.tInfo15 = 0;
            mTransactionCursor.tInfo16 = 0;
            mTransactionCursor.tInfo17 = 0;
            // tInfo18 always holds the gross amount, with the supplier sign flip, whatever the
            // accounting system.
            mTransactionCursor.tInfo18 = pTranType == TranType.Supplier ? (-1) * pAmount : pAmount;
            mTransactionCursor.tInfo19 = pTaxAccount;
            // Balancing rows, whose GL account and description both equal the debtor control
            // account or both equal the deposit code, get "Y" for a positive amount. Every other
            // row gets the opposite. Suppliers test for a negative amount instead. For example, a
            // sale line of 100 gives "N", a credit line of -100 gives "Y" and a receipt balancing
            // row of -500 gives "N".
            if ((pGLAccount == GarletorCache.ActiveVenue.PastelDebtorControlAccount && pDescription == GarletorCache.ActiveVenue.PastelDebtorControlAccount) || (pGLAccount == GarletorCache.ActiveVenue.PastelDepositCode && pDescription == GarletorCache.ActiveVenue.PastelDepositCode))
                mTransactionCursor.tInfo20 = (pTranType == TranType.Supplier ? pAmount < 0 : pAmount > 0) ? "Y" : "N";
            else
                mTransactionCursor.tInfo20 = (pTranType == TranType.Supplier ? pAmount < 0 : pAmount > 0) ? "N" : "Y";

            if (pTranType == TranType.Sale)
            {
                writeTransactionFile(mChargeSR);
            }
            else if (pTranType == TranType.Receipt)
            {
                writeTransactionFile(mPaymentSR);
            }
            else if (pTranType == TranType.Supplier)
            {
                // System 3 supplier rows skip writeTransactionFile and use a GRV layout: literal
                // GRV, account, description, date, 1, reference, GL account, 1, net amount, an
                // empty column and the tax code. This net amount is pAmount - pVatAmount without
                // the supplier sign flip applied to tInfo07.
                if (GarletorCache.ActiveVenue.AccountingSystem == 3)
                {
                    mSupplierInvoiceSR.WriteLine("\"" + "GRV" + stringQuotes() + mTransactionCursor.tInfo04 + stringQuotes() + mTransactionCursor.tInfo06 + stringQuotes() + mTransactionCursor.tInfo02 + stringQuotes() + "1" + stringQuotes() + mTransactionCursor.tInfo05 + stringQuotes() + mTransactionCursor.tInfo12 + stringQuotes() + "1" + stringQuotes() + (pAmount - pVatAmount).ToString() + stringQuotes() + stringQuotes() + mTransactionCursor.tInfo08.ToString() + "\"");
                }
                else
                {
                    writeTransactionFile(mSupplierInvoiceSR);
                }
            }
        }

        /// <summary>
        /// Writes every cursor field as a double-quoted column joined by stringQuotes. Embedded
        /// double quotes are written as they are.
        /// </summary>
        private void writeCustomerFile(StreamWriter sr)
        {
            sr.WriteLine("\"" + mCustomerCursor.tInfo01 + stringQuotes() +
                         mCustomerCursor.tInfo02 + stringQuotes() +
                         stringNA(mCustomerCursor.tInfo031) + stringQuotes() +
                         stringNA(mCustomerCursor.tInfo032) + stringQuotes() +
                         stringNA(mCustomerCursor.tInfo033) + stringQuotes() +
                         stringNA(mCustomerCursor.tInfo034) + stringQuotes() +
                         stringNA(mCustomerCursor.tInfo035) + stringQuotes() +
                         stringNA(mCustomerCursor.tInfo04) + stringQuotes() +
                         stringNA(mCustomerCursor.tInfo05) + stringQuotes() +
                         stringNA(mCustomerCursor.tInfo06) + stringQuotes() +
                         mCustomerCursor.tInfo07 + stringQuotes() +
                         mCustomerCursor.tInfo08 + stringQuotes() +
                         mCustomerCursor.tInfo09 + stringQuotes() +
                         mCustomerCursor.tInfo10 + stringQuotes() +
                         mCustomerCursor.tInfo111 + stringQuotes() +
                         mCustomerCursor.tInfo112 + stringQuotes() +
                         mCustomerCursor.tInfo113 + stringQuotes() +
                         mCustomerCursor.tInfo114 + stringQuotes() +
                         mCustomerCursor.tInfo115 + stringQuotes() +
                         mCustomerCursor.tInfo12 + stringQuotes() +
                         mCustomerCursor.tInfo13 + stringQuotes() +
                         mCustomerCursor.tInfo14 + stringQuotes() +
                         mCustomerCursor.tInfo15 + stringQuotes() +
                         mCustomerCursor.tInfo16 + stringQuotes() +
                         mCustomerCursor.tInfo17 + stringQuotes() +
                         mCustomerCursor.tInfo18 + stringQuotes() +
                         mCustomerCursor.tInfo19 + stringQuotes() +
                         mCustomerCursor.tInfo20 + stringQuotes() +
                         mCustomerCursor.tInfo211 + stringQuotes() +
                         mCustomerCursor.tInfo212 + stringQuotes() +
                         mCustomerCursor.tInfo213 + stringQuotes() +
                         mCustomerCursor.tInfo214 + stringQuotes() +
                         mCustomerCursor.tInfo215 + stringQuotes() +
                         mCustomerCursor.tInfo22 + stringQuotes() +
                         mCustomerCursor.tInfo23 + stringQuotes() +
                         mCustomerCursor.tInfo24 + stringQuotes() +
                         mCustomerCursor.tInfo25 + stringQuotes() +
                         mCustomerCursor.tInfo26 + stringQuotes() +
                         mCustomerCursor.tInfo27 + stringQuotes() +
                         mCustomerCursor.tInfo28 + stringQuotes() +
                         mCustomerCursor.tInfo29 + stringQuotes() +
                         mCustomerCursor.tInfo30 + stringQuotes() +
                         mCustomerCursor.tInfo31 + stringQuotes() +
                         mCustomerCursor.tInfo32 + stringQuotes() +
                         mCustomerCursor.tInfo33 + stringQuotes() +
                         mCustomerCursor.tInfo34 + stringQuotes() +
                         mCustomerCursor.tInfo35 + stringQuotes() +
                         mCustomerCursor.tInfo36 + stringQuotes() +
                         mCustomerCursor.tInfo37 + stringQuotes() +
                         mCustomerCursor.tInfo38 + stringQuotes() +
                         mCustomerCursor.tInfo39 + stringQuotes() +
                         mCustomerCursor.tInfo40 + stringQuotes() +
                         mCustomerCursor.tInfo41 + stringQuotes() +
                         mCustomerCursor.tInfo42 + "\"");
        }

        /// <summary>
        /// System 3 rows hold date, description, reference, amount, a flag that is "N" when the tax
        /// code equals the zero-rated code and "Y" otherwise, tax code, tax account, tax, revenue
        /// centre, GL account and the tInfo20 flag. The other layout writes tInfo01 to tInfo18 in
        /// order. Decimals are formatted with ToString(), so they follow the current culture.
        /// </summary>
        private void writeTransactionFile(StreamWriter sr)
        {
            if (GarletorCache.ActiveVenue.AccountingSystem == 3)
            {
                sr.WriteLine("\"" + mTransactionCursor.tInfo02 + stringQuotes() +
                             mTransactionCursor.tInfo06 + stringQuotes() +
                             mTransactionCursor.tInfo05 + stringQuotes() +
                             mTransactionCursor.tInfo07.ToString() + stringQuotes() +
                             (mTransactionCursor.tInfo08 == GarletorCache.ActiveVenue.ZeroRatedTaxCode ? "N" : "Y") + stringQuotes() +
                             mTransactionCursor.tInfo08.ToString() + stringQuotes() +
                             mTransactionCursor.tInfo19 + stringQuotes() +
                             mTransactionCursor.tInfo09.ToString() + stringQuotes() +
                             mTransactionCursor.tInfo11 + stringQuotes() +
                             mTransactionCursor.tInfo12 + stringQuotes() +
                             mTransactionCursor.tInfo20 + stringQuotes() + "\"");
            }
            else
            {
                sr.WriteLine("\"" + mTransactionCursor.tInfo01.ToString() + stringQuotes() +
                             mTransactionCursor.tInfo02 + stringQuotes() +
                             mTransactionCursor.tInfo03 + stringQuotes() +
                             mTransactionCursor.tInfo04 + stringQuotes() +
                             mTransactionCursor.tInfo05 + stringQuotes() +
                             mTransactionCursor.tInfo06 + stringQuotes() +
                             mTransactionCursor.tInfo07.ToString() + stringQuotes() +
                             mTransactionCursor.tInfo08.ToString() + stringQuotes() +
                             mTransactionCursor.tInfo09.ToString() + stringQuotes() +
                             mTransactionCursor.tInfo10 + stringQuotes() +
                             mTransactionCursor.tInfo11 + stringQuotes() +
                             mTransactionCursor.tInfo12 + stringQuotes() +
                             mTransactionCursor.tInfo13.ToString() + stringQuotes() +
                             mTransactionCursor.tInfo14.ToString() + stringQuotes() +
                             mTransactionCursor.tInfo15.ToString() + stringQuotes() +
                             mTransactionCursor.tInfo16.ToString() + stringQuotes() +
                             mTransactionCursor.tInfo17.ToString() + stringQuotes() +
                             mTransactionCursor.tInfo18.ToString() + "\"");
            }
        }

        /// <summary>
        /// Trims the input, then cuts it to at most the given length and trims again, because a cut
        /// can end on a space. For example, "AB CD" cut to 3 gives "AB " and then "AB". A null
        /// input throws, since Trim is called on it.
        /// </summary>
        private string getSubstring(string tStr, int lenght)
        {
            string x;
            //Trim leading spaces..
            if (tStr.Trim().Length > lenght)
            {
                x = tStr.Trim().Substring(0, lenght);
            }
            else
            {
                x = tStr.Trim();
            }
            return x.Trim();
        }
        
        /// <summary>
        /// Turns null into an empty string so that optional customer fields always produce an empty
        /// quoted column.
        /// </summary>
        private string stringNA(string pString)
        {
            if (string.IsNullOrEmpty(pString))
                return "";
            else
                return pString;
        }

        /// <summary>
        /// Returns the separator that closes one quoted field and opens the next. Each row starts
        /// with a lone quote and ends with one, so every field ends up quoted.
        /// </summary>
        private string stringQuotes()
        {
            return "\",\"";
        }

        /// <summary>
        /// Left-pads values below 10 with one zero, so 7 becomes "07" and 12 stays "12". The date
        /// and time parts it receives are never negative.
        /// </summary>
        private string alterDate(int pDte)
        {
            string x;
            if (pDte < 10)
                x = "0" + pDte.ToString();
            else
                x = pDte.ToString();
            return x;
        }

        /// <summary>
        /// Asks the file handler for the export as zip bytes named AccountingPastelExport.zip. Call
        /// it after DoExport or DoExportSummary has returned, because only closeWriters flushes the
        /// rows to disk.
        /// </summary>
        public byte[] DownloadZipFile()
        {
            return mExportFileHandler.GetExportAsZipFileBytes("AccountingPastelExport.zip");
        }
    }
}
