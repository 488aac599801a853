/*
 * Builds one AccountingExportStruct for the reconciliation in mReconID. It pulls several kinds of
 * exported records from SdlDB.DBServer as JSON strings, parses each with JObject.Parse, and maps
 * the fields onto AccountingTransStruct rows or AccountingGRVInvoices entries. The sections run in
 * a fixed order: tax invoice lines, retained credits, debtor payments, debtor payment allocations,
 * expense allocations, credit note lines, and then supplier invoices with their goods-received
 * details. Every transaction section adds to the one Transactions list made in the first section.
 * Missing JSON keys get fallbacks: -1 for IDs, DateTime.MinValue for dates, 0 for amounts and an
 * empty string for text. One outer try wraps the whole method, so an exception is logged and the
 * partly filled struct is returned.
 */
using Newtonsoft.Json.Linq;
using JalvaVel;
using static BelraBex.Structs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class AccountingSummaryExport : FormTemplate
    {
        #region RalsaNiaData
        /// <summary>
        /// The result is returned even after a failure, and the only failure signal is the log
        /// entry written by the outer catch. A caller sees a partial export as a struct whose later
        /// lists are short, empty or unassigned.
        /// </summary>
        private AccountingExportStruct getAccountingExportData()
        {
            // Created before the try so that the final return always has an instance. Transactions
            // and GRVInvoices stay unassigned until their sections reach the lines that create
            // them.
            AccountingExportStruct tempStruct = new AccountingExportStruct();
            try
            {
                #region Exported Tax Invoice

                // Exported Transations from database 
                List<string> allTransString = new List<string>();
                // Parsed form of allTransString. The same pair of variables is reset and reused by
                // each section below.
                List<JObject> allTranObjects = new List<JObject>();
                // Fills allTransString through the ref parameter, with one JSON string per
                // exported tax invoice. mReconID is passed for both ID arguments, as in every
                // query in this method.
                SdlDB.DBServer.GetExportedTaxInvoices(ref allTransString, true, this.mReconID, this.mReconID, -1);
                // Parsing happens here, before any mapping. A malformed string throws to the outer
                // catch, and every section after this point is skipped.
                allTranObjects.AddRange(allTransString.Select(JObject.Parse));

                // The single list shared by all transaction sections. It is created only after the
                // tax invoice query and parse succeed, so a failure above leaves Transactions
                // unassigned.
                tempStruct.Transactions = new List<AccountingTransStruct>();

                // Exported Balances
                tempStruct.Balances = this.mBalances;


                if (allTranObjects != null)
                {
                    foreach (var invoice in allTranObjects)
                    {
                        // Each element of the invoice's Lines array becomes one row. Header values
                        // (InvoiceID, DueDate, Debtor) repeat on every row of the same invoice,
                        // while dates, GL code, amounts and IDs come from the line. An invoice
                        // with no Lines key yields null here, which foreach cannot enumerate, so
                        // the method ends through the outer catch.
                        foreach (JToken line in invoice["Lines"])
                        {
                            AccountingTransStruct tempData = new AccountingTransStruct();
                            // The != null tests only catch keys that are absent. A key present
                            // with a JSON null value is a JValue, not null, and still goes on to
                            // the Convert call.
                            tempData.InvoiceID = invoice["InvoiceID"] != null ? Convert.ToInt32(invoice["InvoiceID"]) : -1;
                            // For invoice rows, InvoiceDate is read from the header's DueDate key.
                            tempData.InvoiceDate = invoice["DueDate"] != null ? Convert.ToDateTime(invoice["DueDate"]) : DateTime.MinValue;
                            tempData.CreatedDate = line["Created"] != null ? Convert.ToDateTime(line["Created"]) : DateTime.MinValue;
                            tempData.BankDate = line["BankDate"] != null ? Convert.ToDateTime(line["BankDate"]) : DateTime.MinValue;
                            tempData.EffectiveDate = line["Effective"] != null ? Convert.ToDateTime(line["Effective"]) : DateTime.MinValue;
                            // For invoice rows, Description holds the debtor name taken from the
                            // header.
                            tempData.Description = invoice["Debtor"] != null ? invoice["Debtor"].ToString() : string.Empty;
                            tempData.GLCode = line["Code"] != null ? line["Code"].ToString() : string.Empty;
                            tempData.GLDescription = line["Description"] != null ? line["Description"].ToString() : string.Empty;
                            tempData.TaxAmount = line["Tax"] != null ? Convert.ToDecimal(line["Tax"]) : 0.00m;
                            // TaxPercentage is read as a double, while the amounts beside it are
                            // decimals.
                            tempData.TaxPercentage = line["TaxPercentageNonDivided"] != null ? Convert.ToDouble(line["TaxPercentageNonDivided"]) : 0.00;
                            tempData.Amount = line["Total"] != null ? Convert.ToDecimal(line["Total"]) : 0.00m;
                            tempData.ExpenseTypeID = line["ExpenseTypeID"] != null ? Convert.ToInt32(line["ExpenseTypeID"]) : -1;
                            tempData.PaymentTypeID = line["PaymentTypeID"] != null ? Convert.ToInt32(line["PaymentTypeID"]) : -1;
                            tempData.TransactionID = line["TransactionID"] != null ? Convert.ToInt32(line["TransactionID"]) : -1;
                            tempData.LevyID = line["LevyID"] != null ? Convert.ToInt32(line["LevyID"]) : -1;
                            // Tax invoice rows keep AdjustNegativeAmount false and
                            // ExcludeFromOthers true. The debtor payment and credit note sections
                            // set AdjustNegativeAmount true instead.
                            tempData.AdjustNegativeAmount = false;
                            tempData.ExcludeFromOthers = true;

                            // Rows are added in invoice order and then line order. Nothing is
                            // sorted or de-duplicated.
                            tempStruct.Transactions.Add(tempData);
                        }
                    }
                }

                #endregion

                #region Exported Retained Credits

                // Exported Transations from database 
                allTransString = new List<string>();
                allTranObjects = new List<JObject>();
                // Retained credits are flat objects with no Lines array, so each parsed object
                // becomes exactly one row.
                SdlDB.DBServer.GetExportedRetainedCredits(ref allTransString, this.mReconID, this.mReconID, -1);
                allTranObjects.AddRange(allTransString.Select(JObject.Parse));

                if (allTranObjects != null)
                {
                    foreach (var retainedCredit in allTranObjects)
                    {
                        AccountingTransStruct tempData = new AccountingTransStruct();
                        // The keys here differ from the invoice line keys: DateCreated,
                        // DateEffective, GLCode, ReportTax and ReportTotal replace Created,
                        // Effective, Code, Tax and Total.
                        tempData.InvoiceID = retainedCredit["InvoiceID"] != null ? Convert.ToInt32(retainedCredit["InvoiceID"]) : -1;
                        tempData.InvoiceDate = retainedCredit["DueDate"] != null ? Convert.ToDateTime(retainedCredit["DueDate"]) : DateTime.MinValue;
                        tempData.CreatedDate = retainedCredit["DateCreated"] != null ? Convert.ToDateTime(retainedCredit["DateCreated"]) : DateTime.MinValue;
                        // No bank date is read for retained credits. BankDate is set to MinValue,
                        // the same value used elsewhere for a missing date.
                        tempData.BankDate = DateTime.MinValue;
                        tempData.EffectiveDate = retainedCredit["DateEffective"] != null ? Convert.ToDateTime(retainedCredit["DateEffective"]) : DateTime.MinValue;
                        tempData.Description = retainedCredit["Debtor"] != null ? retainedCredit["Debtor"].ToString() : string.Empty;
                        tempData.GLCode = retainedCredit["GLCode"] != null ? retainedCredit["GLCode"].ToString() : string.Empty;
                        tempData.GLDescription = retainedCredit["Description"] != null ? retainedCredit["Description"].ToString() : string.Empty;
                        tempData.TaxAmount = retainedCredit["ReportTax"] != null ? Convert.ToDecimal(retainedCredit["ReportTax"]) : 0.00m;
                        tempData.TaxPercentage = retainedCredit["TaxPercentageNonDivided"] != null ? Convert.ToDouble(retainedCredit["TaxPercentageNonDivided"]) : 0.00;
                        tempData.Amount = retainedCredit["ReportTotal"] != null ? Convert.ToDecimal(retainedCredit["ReportTotal"]) : 0.00m;
                        tempData.ExpenseTypeID = retainedCredit["ExpenseTypeID"] != null ? Convert.ToInt32(retainedCredit["ExpenseTypeID"]) : -1;
                        tempData.PaymentTypeID = retainedCredit["PaymentTypeID"] != null ? Convert.ToInt32(retainedCredit["PaymentTypeID"]) : -1;
                        tempData.TransactionID = retainedCredit["TransactionID"] != null ? Convert.ToInt32(retainedCredit["TransactionID"]) : -1;

                        // LevyID is fixed at -1 here and not read from the object.
                        tempData.LevyID = -1;
                        tempData.AdjustNegativeAmount = false;
                        tempData.ExcludeFromOthers = true;

                        // Retained credit rows follow all tax invoice rows in the shared list.
                        tempStruct.Transactions.Add(tempData);
                    }
                }

                #endregion

                #region Exported Debtors Payments

                // Exported Transations from database 
                allTransString = new List<string>();
                allTranObjects = new List<JObject>();
                // Each returned object is either a payment or an expense payment. The branch below
                // decides which kind of row it becomes.
                SdlDB.DBServer.GetExportedDebtorPayments(ref allTransString, this.mReconID, this.mReconID, -1);
                allTranObjects.AddRange(allTransString.Select(JObject.Parse));

                if (allTranObjects != null)
                {
                    foreach (var payment in allTranObjects)
                    {
                        // The branches are tested in order. A positive PaymentTypeID makes a
                        // payment row; otherwise a positive ExpenseTypeID makes an expense row; an
                        // object with neither is dropped. A missing key gives a null JToken, which
                        // Convert.ToInt32 turns into 0, so that object fails the test.
                        if (Convert.ToInt32(payment["PaymentTypeID"]) > 0) //Debtors Payments
                        {
                            AccountingTransStruct tempData = new AccountingTransStruct();
                            tempData.InvoiceID = payment["InvoiceID"] != null ? Convert.ToInt32(payment["InvoiceID"]) : -1;

                            // The issue date is parsed inside its own try, so a bad
                            // IssueDateString affects only this field. The row is still added with
                            // InvoiceDate set to MinValue, and the exception is logged.
                            try
                            {
                                if (payment["IssueDateString"] != null)
                                {
                                    // The string is split on '/' and read as day, month and year,
                                    // in that order.
                                    string[] splitter = payment["IssueDateString"].ToString().Split('/');

                                    // Fewer than three segments gives MinValue, and segments after
                                    // the third are ignored. Split does not return null, so the
                                    // length check is the test that decides.
                                    if (splitter != null && splitter.Length > 2)
                                    {
                                        int year = !string.IsNullOrEmpty(splitter[2]) ? Convert.ToInt32(splitter[2]) : 0;
                                        int month = !string.IsNullOrEmpty(splitter[1]) ? Convert.ToInt32(splitter[1]) : 0;
                                        int day = !string.IsNullOrEmpty(splitter[0]) ? Convert.ToInt32(splitter[0]) : 0;

                                        // An empty segment becomes 0 and leads to MinValue here. A
                                        // non-numeric segment, or a month above 12 or a day past
                                        // the month's end, makes Convert or the DateTime
                                        // constructor throw into the catch below.
                                        if (year > 0 && month > 0 && day > 0)
                                            tempData.InvoiceDate = new DateTime(year, month, day);
                                        else
                                            tempData.InvoiceDate = DateTime.MinValue;
                                    }
                                    else
                                        tempData.InvoiceDate = DateTime.MinValue;
                                }
                                else
                                    tempData.InvoiceDate = DateTime.MinValue;
                            }
                            catch (Exception exc)
                            {
                                tempData.InvoiceDate = DateTime.MinValue;
                                // The exception is logged, and the loop then continues with the
                                // remaining fields of the same row.
                                SdlDB.WriteLog(exc, SdlDB.LogType.Exception);
                            }
                            
                            // The other dates use Convert.ToDateTime directly, outside the inner
                            // try. An unparsable value there goes to the outer catch and ends the
                            // method.
                            tempData.EffectiveDate = payment["DateEffective"] != null ? Convert.ToDateTime(payment["DateEffective"]) : DateTime.MinValue;
                            // Only payment rows and payment allocation rows take BankDate from the
                            // Date key.
                            tempData.BankDate = payment["Date"] != null ? Convert.ToDateTime(payment["Date"]) : DateTime.MinValue;
                            tempData.CreatedDate = payment["DateCreated"] != null ? Convert.ToDateTime(payment["DateCreated"]) : DateTime.MinValue;
                            // Payment rows put the debtor in CompanyName and the payment Reference
                            // in Description. Most other sections put the debtor in Description.
                            tempData.CompanyName = payment["Debtor"] != null ? payment["Debtor"].ToString() : string.Empty;
                            tempData.Description = payment["Reference"] != null ? payment["Reference"].ToString() : string.Empty;
                            tempData.GLCode = payment["GLCode"] != null ? payment["GLCode"].ToString() : string.Empty;
                            tempData.GLDescription = payment["GLDesc"] != null ? payment["GLDesc"].ToString() : string.Empty;
                            tempData.TaxAmount = payment["Tax"] != null ? Convert.ToDecimal(payment["Tax"]) : 0.00m;
                            tempData.Amount = payment["Total"] != null ? Convert.ToDecimal(payment["Total"]) : 0.00m;
                            tempData.PaymentTypeID = payment["PaymentTypeID"] != null ? Convert.ToInt32(payment["PaymentTypeID"]) : -1;
                            // ReservationID is read only for payment rows and payment allocation
                            // rows.
                            tempData.ReservationID = payment["ResID"] != null ? Convert.ToInt32(payment["ResID"]) : -1;
                            tempData.TransactionID = payment["TransactionID"] != null ? Convert.ToInt32(payment["TransactionID"]) : -1;

                            // ExcludeFromOthers is not set on payment rows, so it keeps the value
                            // a new AccountingTransStruct starts with.
                            tempData.AdjustNegativeAmount = true;
                            tempStruct.Transactions.Add(tempData);


                        }

                        else if (Convert.ToInt32(payment["ExpenseTypeID"]) > 0) //Debtors Expense Payments
                        {
                            // Expense payment rows parse IssueDateString the same way as payment
                            // rows. They leave BankDate, PaymentTypeID, ReservationID and
                            // CompanyName unset, and they put the debtor in Description.
                            AccountingTransStruct tempData = new AccountingTransStruct();
                            tempData.InvoiceID = payment["InvoiceID"] != null ? Convert.ToInt32(payment["InvoiceID"]) : -1;

                            try
                            {
                                if (payment["IssueDateString"] != null)
                                {
                                    string[] splitter = payment["IssueDateString"].ToString().Split('/');

                                    if (splitter != null && splitter.Length > 2)
                                    {
                                        int year = !string.IsNullOrEmpty(splitter[2]) ? Convert.ToInt32(splitter[2]) : 0;
                                        int month = !string.IsNullOrEmpty(splitter[1]) ? Convert.ToInt32(splitter[1]) : 0;
                                        int day = !string.IsNullOrEmpty(splitter[0]) ? Convert.ToInt32(splitter[0]) : 0;

                                        if (year > 0 && month > 0 && day > 0)
                                            tempData.InvoiceDate = new DateTime(year, month, day);
                                        else
                                            tempData.InvoiceDate = DateTime.MinValue;
                                    }
                                    else
                                        tempData.InvoiceDate = DateTime.MinValue;
                                }
                                else
                                    tempData.InvoiceDate = DateTime.MinValue;
                            }
                            catch (Exception exc)
                            {
                                tempData.InvoiceDate = DateTime.MinValue;
                                // Same recovery as in the payment branch: the date falls back to
                                // MinValue and the row is still built and added.
                                SdlDB.WriteLog(exc, SdlDB.LogType.Exception);
                            }

                            tempData.EffectiveDate = payment["DateEffective"] != null ? Convert.ToDateTime(payment["DateEffective"]) : DateTime.MinValue;

                            tempData.CreatedDate = payment["DateCreated"] != null ? Convert.ToDateTime(payment["DateCreated"]) : DateTime.MinValue;
                            tempData.Description = payment["Debtor"] != null ? payment["Debtor"].ToString() : string.Empty;
                            tempData.GLCode = payment["GLCode"] != null ? payment["GLCode"].ToString() : string.Empty;
                            tempData.GLDescription = payment["GLDesc"] != null ? payment["GLDesc"].ToString() : string.Empty;
                            tempData.TaxAmount = payment["Tax"] != null ? Convert.ToDecimal(payment["Tax"]) : 0.00m;
                            tempData.Amount = payment["Total"] != null ? Convert.ToDecimal(payment["Total"]) : 0.00m;
                            tempData.ExpenseTypeID = payment["ExpenseTypeID"] != null ? Convert.ToInt32(payment["ExpenseTypeID"]) : -1;
                            // The refund flag is looked up in SdlCache only for a positive
                            // ExpenseTypeID. The && short-circuits, so the -1 from a missing key
                            // never reaches IsRefund.
                            tempData.IsReFund = tempData.ExpenseTypeID > 0 && SdlCache.IsRefund(tempData.ExpenseTypeID);
                            tempData.TransactionID = payment["TransactionID"] != null ? Convert.ToInt32(payment["TransactionID"]) : -1;
                            tempData.AdjustNegativeAmount = true;
                            // Unlike payment rows, expense payment rows set ExcludeFromOthers to
                            // false explicitly.
                            tempData.ExcludeFromOthers = false;

                            tempStruct.Transactions.Add(tempData);
                        }
                    }
                }
                #endregion

                #region Exported Debtors Payment Allocations

                // Exported Transations from database 
                allTransString = new List<string>();
                allTranObjects = new List<JObject>();
                // Allocations come from a separate query with the same arguments as the payments
                // query.
                SdlDB.DBServer.GetExportedPaymentAllocations(ref allTransString, this.mReconID, this.mReconID, -1);
                allTranObjects.AddRange(allTransString.Select(JObject.Parse));

                if (allTranObjects != null)
                {
                    foreach (var allocation in allTranObjects)
                    {
                        // Only allocations with a positive PaymentTypeID are kept, and there is no
                        // expense branch here. Expense allocations are read by the next section.
                        if (Convert.ToInt32(allocation["PaymentTypeID"]) > 0) //Debtors Payment Allocations
                        {
                            // Allocation rows set no InvoiceDate, so it keeps its initial value.
                            // Their Description comes from the Comments key, not from Reference.
                            AccountingTransStruct tempData = new AccountingTransStruct();
                            tempData.InvoiceID = allocation["InvoiceID"] != null ? Convert.ToInt32(allocation["InvoiceID"]) : -1;

                            tempData.EffectiveDate = allocation["DateEffective"] != null ? Convert.ToDateTime(allocation["DateEffective"]) : DateTime.MinValue;
                            tempData.BankDate = allocation["Date"] != null ? Convert.ToDateTime(allocation["Date"]) : DateTime.MinValue;
                            tempData.CreatedDate = allocation["DateCreated"] != null ? Convert.ToDateTime(allocation["DateCreated"]) : DateTime.MinValue;
                            tempData.CompanyName = allocation["Debtor"] != null ? allocation["Debtor"].ToString() : string.Empty;
                            tempData.Description = allocation["Comments"] != null ? allocation["Comments"].ToString() : string.Empty;
                            tempData.GLCode = allocation["GLCode"] != null ? allocation["GLCode"].ToString() : string.Empty;
                            tempData.GLDescription = allocation["GLDesc"] != null ? allocation["GLDesc"].ToString() : string.Empty;
                            tempData.TaxAmount = allocation["Tax"] != null ? Convert.ToDecimal(allocation["Tax"]) : 0.00m;
                            tempData.Amount = allocation["Total"] != null ? Convert.ToDecimal(allocation["Total"]) : 0.00m;
                            tempData.PaymentTypeID = allocation["PaymentTypeID"] != null ? Convert.ToInt32(allocation["PaymentTypeID"]) : -1;
                            tempData.ReservationID = allocation["ResID"] != null ? Convert.ToInt32(allocation["ResID"]) : -1;
                            tempData.TransactionID = allocation["TransactionID"] != null ? Convert.ToInt32(allocation["TransactionID"]) : -1;
                            // Allocations are amount-adjusted like payments, and they also leave
                            // ExcludeFromOthers unset.
                            tempData.AdjustNegativeAmount = true;
                            tempStruct.Transactions.Add(tempData);
                        }
                    }
                }

                #endregion

                #region Exported Expense Payment Allocations

                // Exported Transations from database 
                allTransString = new List<string>();
                allTranObjects = new List<JObject>();
                // Every expense allocation becomes one row, with no type filter.
                SdlDB.DBServer.GetExportedExpenseAllocations(ref allTransString, this.mReconID, this.mReconID, -1);
                allTranObjects.AddRange(allTransString.Select(JObject.Parse));

                if (allTranObjects != null)
                {
                    foreach (var allocation in allTranObjects)
                    {
                        AccountingTransStruct tempData = new AccountingTransStruct();

                        tempData.EffectiveDate = allocation["DateEffective"] != null ? Convert.ToDateTime(allocation["DateEffective"]) : DateTime.MinValue;
                        tempData.InvoiceID = allocation["InvoiceID"] != null ? Convert.ToInt32(allocation["InvoiceID"]) : -1;

                        // The Date key feeds both InvoiceDate and, further down, CreatedDate, so
                        // the two are always equal for these rows.
                        tempData.InvoiceDate = allocation["Date"] != null ? Convert.ToDateTime(allocation["Date"]) : DateTime.MinValue;
                        tempData.Description = allocation["Debtor"] != null ? allocation["Debtor"].ToString() : string.Empty;
                        tempData.GLCode = allocation["GLCode"] != null ? allocation["GLCode"].ToString() : string.Empty;
                        tempData.GLDescription = allocation["GLDesc"] != null ? allocation["GLDesc"].ToString() : string.Empty;
                        tempData.TaxAmount = allocation["Tax"] != null ? Convert.ToDecimal(allocation["Tax"]) : 0.00m;
                        tempData.TaxPercentage = allocation["TaxPercentageNonDivided"] != null ? Convert.ToDouble(allocation["TaxPercentageNonDivided"]) : 0.00;
                        tempData.Amount = allocation["Total"] != null ? Convert.ToDecimal(allocation["Total"]) : 0.00m;
                        tempData.CreatedDate = allocation["Date"] != null ? Convert.ToDateTime(allocation["Date"]) : DateTime.MinValue;
                        tempData.ExpenseTypeID = allocation["ExpenseTypeID"] != null ? Convert.ToInt32(allocation["ExpenseTypeID"]) : -1;
                        // Same short-circuit refund lookup as for expense payments.
                        tempData.IsReFund = tempData.ExpenseTypeID > 0 && SdlCache.IsRefund(tempData.ExpenseTypeID); 
                        tempData.TransactionID = allocation["TransactionID"] != null ? Convert.ToInt32(allocation["TransactionID"]) : -1;
                        // Expense allocation rows are neither amount-adjusted nor excluded.
                        tempData.AdjustNegativeAmount = false;
                        tempData.ExcludeFromOthers = false;
                        tempStruct.Transactions.Add(tempData);
                    }
                }
                #endregion

                #region Exported Credit Notes

                // GetExportedCreditNotes fills two lists through ref parameters. The second list
                // is also parsed, so a malformed string in it ends the method through the outer
                // catch as well.
                List<string> allRetainedCreditTransString = new List<string>();
                allTransString = new List<string>();
                allTranObjects = new List<JObject>();
                List<JObject> allRetainedCreditTranObjects = new List<JObject>();
                SdlDB.DBServer.GetExportedCreditNotes(ref allTransString, ref allRetainedCreditTransString, true, this.mReconID, this.mReconID, -1);
                allTranObjects.AddRange(allTransString.Select(JObject.Parse));
                allRetainedCreditTranObjects.AddRange(allRetainedCreditTransString.Select(JObject.Parse));

                if (allTranObjects != null)
                {
                    foreach (var creditNote in allTranObjects)
                    {
                        // One row per credit note line. InvoiceID, DueDate and Debtor repeat from
                        // the credit note header.
                        foreach (JToken line in creditNote["Lines"])
                        {
                            AccountingTransStruct tempData = new AccountingTransStruct();
                            tempData.InvoiceID = creditNote["InvoiceID"] != null ? Convert.ToInt32(creditNote["InvoiceID"]) : -1;

                            tempData.InvoiceDate = creditNote["DueDate"] != null ? Convert.ToDateTime(creditNote["DueDate"]) : DateTime.MinValue;
                            tempData.EffectiveDate = line["Effective"] != null ? Convert.ToDateTime(line["Effective"]) : DateTime.MinValue;
                            tempData.Description = creditNote["Debtor"] != null ? creditNote["Debtor"].ToString() : string.Empty;
                            // Credit note rows are marked by appending "(Credit Note)" to both GL
                            // code and GL description. For example, a line code 4000 gives "4000
                            // (Credit Note)", so these rows never carry the same GLCode text as
                            // invoice rows with that code.
                            tempData.GLCode = line["Code"] != null ? line["Code"] + " " + @"(Credit Note)" : string.Empty;
                            tempData.GLDescription = line["Description"] != null ? line["Description"].ToString() + @" (Credit Note)" : string.Empty;
                            tempData.TaxAmount = line["Tax"] != null ? Convert.ToDecimal(line["Tax"]) : 0.00m;
                            tempData.TaxPercentage = line["TaxPercentageNonDivided"] != null ? Convert.ToDouble(line["TaxPercentageNonDivided"]) : 0.00;
                            tempData.Amount = line["Total"] != null ? Convert.ToDecimal(line["Total"]) : 0.00m;
                            tempData.CreatedDate = line["Created"] != null ? Convert.ToDateTime(line["Created"]) : DateTime.MinValue;
                            // A missing, zero or negative ExpenseTypeID falls back to 24. Every
                            // credit note row therefore has a positive type, and the refund lookup
                            // below always runs.
                            tempData.ExpenseTypeID = line["ExpenseTypeID"] != null && Convert.ToInt32(line["ExpenseTypeID"]) > 0 ? Convert.ToInt32(line["ExpenseTypeID"]) : 24;
                            tempData.IsReFund = tempData.ExpenseTypeID > 0 && SdlCache.IsRefund(tempData.ExpenseTypeID);
                            // TransactionID comes from the credit note header, so all lines of one
                            // note share it. LevyID is read per line.
                            tempData.TransactionID = creditNote["TransactionID"] != null ? Convert.ToInt32(creditNote["TransactionID"]) : -1;
                            tempData.LevyID = line["LevyID"] != null ? Convert.ToInt32(line["LevyID"]) : -1;
                            // Credit note rows are amount-adjusted and not excluded.
                            tempData.AdjustNegativeAmount = true;
                            tempData.ExcludeFromOthers = false;
                            
                            tempStruct.Transactions.Add(tempData);
                        }
                    }
                }

                #endregion

                #region Exported Supplier Invoices

                // Exported Transations from database 
                allTransString = new List<string>();
                allTranObjects = new List<JObject>();
                // Supplier invoices do not become transaction rows. They are collected into a
                // separate GRVInvoices list.
                SdlDB.DBServer.GetExportedSupplierInvoices(ref allTransString, this.mReconID, this.mReconID, -1);
                allTranObjects.AddRange(allTransString.Select(JObject.Parse));

                // grvInvoices and refList grow in step, one entry each per supplier invoice.
                // refList therefore holds every Reference for the single detail query below,
                // including duplicates.
                var grvInvoices = new List<AccountingGRVInvoices>();
                var refList = new List<string>();

                if (allTranObjects != null)
                {
                    foreach (var supplierInvoice in allTranObjects)
                    {
                        decimal totalAmount = 0.00m;
                        decimal totalExclAmount = 0.00m;
                        decimal totalTaxAmount = 0.00m;
                        AccountingGRVInvoices tempInv;

                        // Line Total, Exclusive and Tax values are summed per invoice, and a
                        // missing key converts to 0. An invoice without a Lines key ends the
                        // method through the outer catch.
                        foreach (JToken line in supplierInvoice["Lines"])
                        {
                            totalAmount = totalAmount + Convert.ToDecimal(line["Total"]);
                            totalExclAmount = totalExclAmount + Convert.ToDecimal(line["Exclusive"]);
                            totalTaxAmount = totalTaxAmount + Convert.ToDecimal(line["Tax"]);
                        }

                        // TaxPerc is recovered from the totals as 100 / (total / tax - 1). For a
                        // total of 115 and tax of 15: 115 / 15 = 7.6667, minus 1 gives 6.6667, and
                        // 100 divided by that gives 15. Zero tax gives 0. Discount and DeliveryFee
                        // are copied from the header and not added to Amount. Reference is read
                        // from OrderNumber, and OrderNumber from InvoiceNumber.
                        tempInv = new AccountingGRVInvoices
                        {
                            Discount = supplierInvoice["Discount"] != null ? Convert.ToDecimal(supplierInvoice["Discount"]) : 0.00m,
                            DeliveryFee = supplierInvoice["DeliveryFee"] != null ? Convert.ToDecimal(supplierInvoice["DeliveryFee"]) : 0.00m,
                            Amount = totalAmount,
                            TaxAmount = totalTaxAmount,
                            TaxPerc = totalTaxAmount != 0.00m ? ((100) / ((totalAmount / totalTaxAmount) - 1)) : 0.00m,
                            Reference = supplierInvoice["OrderNumber"] != null ? supplierInvoice["OrderNumber"].ToString() : string.Empty,
                            SupplierName = supplierInvoice["SupplierName"] != null ? supplierInvoice["SupplierName"].ToString() : string.Empty,
                            InvoiceDate = supplierInvoice["Date"] != null ? Convert.ToDateTime(supplierInvoice["Date"]) : DateTime.MinValue,
                            OrderNumber = supplierInvoice["InvoiceNumber"] != null ? supplierInvoice["InvoiceNumber"].ToString() : string.Empty
                        };

                        // Reference is the key later used to match goods-received details to this
                        // invoice.
                        refList.Add(tempInv.Reference);

                        grvInvoices.Add(tempInv);
                    }
                }


                // Created only here, after every transaction section. It stays empty when no
                // supplier invoices were found.
                tempStruct.GRVInvoices = new List<AccountingGRVInvoices>();

                if (grvInvoices != null && grvInvoices.Count > 0)
                {
                    // One call loads the goods-received details for all collected references,
                    // instead of one call per invoice.
                    var detailList = SdlDB.DBServer.LoadGoodsReceivedDetails(refList);

                    for (int i = 0; i < grvInvoices.Count; i++)
                    {
                        var temp = grvInvoices[i];
                        // Each invoice starts with a fresh empty Details list, so an invoice with
                        // no matching detail still has an empty list, not null.
                        temp.Details = new List<BelraBex.Structs.DetailsStruct>();

                        if (detailList != null && detailList.Count > 0)
                        {
                            for (int j = 0; j < detailList.Count; j++)
                            {
                                // Every detail is checked against every invoice. A detail joins
                                // each invoice whose Reference equals its OrderNumber, so two
                                // invoices with the same Reference both receive the same details.
                                if (detailList[j].OrderNumber == grvInvoices[i].Reference)
                                {
                                    temp.Details.Add(detailList[j]);
                                }
                            }
                        }

                        // temp is added after its Details are set, so the output list carries the
                        // details whether AccountingGRVInvoices is a class or a struct.
                        tempStruct.GRVInvoices.Add(temp);
                    }
                }

                #endregion
            }
            catch(Exception exc)
            {
                // Any exception not handled by the issue-date handlers ends up here. It is logged,
                // the sections after the failing one are skipped, and rows already added stay in
                // the result.
                SdlDB.WriteLog(exc, SdlDB.LogType.Exception);
            }

            // Reached after both success and failure, with whatever the sections managed to fill.
            return tempStruct;
        }
        #endregion
    }
}
