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
        /// Gathers every exported record for the current reconciliation into one structure. Each
        /// source is read as JSON strings, parsed, and mapped to flat transactions or supplier
        /// invoices. Any exception is logged and the partly filled structure is still returned, so
        /// callers may get fewer transactions than exist, or a null Transactions or GRVInvoices
        /// list if the failure comes early enough.
        /// </summary>
        private AccountingExportStruct getAccountingExportData()
        {
            AccountingExportStruct tempStruct = new AccountingExportStruct();
            try
            {
                #region Exported Tax Invoice

                // Exported Transations from database 
                List<string> allTransString = new List<string>();
                List<JObject> allTranObjects = new List<JObject>();
                SdlDB.DBServer.GetExportedTaxInvoices(ref allTransString, true, this.mReconID, this.mReconID, -1);
                allTranObjects.AddRange(allTransString.Select(JObject.Parse));

                // The list is created only here, and every later section adds to it. If the first
                // database call throws before this line, Transactions stays unset and the outer
                // catch returns the structure without it.
                tempStruct.Transactions = new List<AccountingTransStruct>();

                // Exported Balances
                tempStruct.Balances = this.mBalances;


                if (allTranObjects != null)
                {
                    foreach (var obj in allTranObjects)
                    {
                        // One transaction is emitted per invoice line. Invoice-level fields such
                        // as InvoiceID, DueDate and Debtor are repeated on every line, so each
                        // line stands alone in the export.
                        foreach (JToken line in obj["Lines"])
                        {
                            AccountingTransStruct tempData = new AccountingTransStruct();
                            // Missing numeric IDs become -1 and missing dates become
                            // DateTime.MinValue. Downstream code can test for these markers
                            // instead of nulls. A field that is present but not convertible still
                            // throws.
                            tempData.InvoiceID = obj["InvoiceID"] != null ? Convert.ToInt32(obj["InvoiceID"]) : -1;
                            tempData.InvoiceDate = obj["DueDate"] != null ? Convert.ToDateTime(obj["DueDate"]) : DateTime.MinValue;
                            tempData.CreatedDate = line["Created"] != null ? Convert.ToDateTime(line["Created"]) : DateTime.MinValue;
                            tempData.BankDate = line["BankDate"] != null ? Convert.ToDateTime(line["BankDate"]) : DateTime.MinValue;
                            tempData.EffectiveDate = line["Effective"] != null ? Convert.ToDateTime(line["Effective"]) : DateTime.MinValue;
                            tempData.Description = obj["Debtor"] != null ? obj["Debtor"].ToString() : string.Empty;
                            tempData.GLCode = line["Code"] != null ? line["Code"].ToString() : string.Empty;
                            tempData.GLDescription = line["Description"] != null ? line["Description"].ToString() : string.Empty;
                            tempData.TaxAmount = line["Tax"] != null ? Convert.ToDecimal(line["Tax"]) : 0.00m;
                            tempData.TaxPercentage = line["TaxPercentageNonDivided"] != null ? Convert.ToDouble(line["TaxPercentageNonDivided"]) : 0.00;
                            tempData.Amount = line["Total"] != null ? Convert.ToDecimal(line["Total"]) : 0.00m;
                            tempData.ExpenseTypeID = line["ExpenseTypeID"] != null ? Convert.ToInt32(line["ExpenseTypeID"]) : -1;
                            tempData.PaymentTypeID = line["PaymentTypeID"] != null ? Convert.ToInt32(line["PaymentTypeID"]) : -1;
                            tempData.TransactionID = line["TransactionID"] != null ? Convert.ToInt32(line["TransactionID"]) : -1;
                            tempData.LevyID = line["LevyID"] != null ? Convert.ToInt32(line["LevyID"]) : -1;
                            tempData.AdjustNegativeAmount = false;
                            // Tax invoice lines are flagged to be left out of the "others"
                            // grouping and keep their sign unchanged.
                            tempData.ExcludeFromOthers = true;

                            tempStruct.Transactions.Add(tempData);
                        }
                    }
                }

                #endregion

                #region Exported Retained Credits

                // Exported Transations from database 
                allTransString = new List<string>();
                allTranObjects = new List<JObject>();
                SdlDB.DBServer.GetExportedRetainedCredits(ref allTransString, this.mReconID, this.mReconID, -1);
                allTranObjects.AddRange(allTransString.Select(JObject.Parse));

                if (allTranObjects != null)
                {
                    foreach (var obj in allTranObjects)
                    {
                        AccountingTransStruct tempData = new AccountingTransStruct();
                        tempData.InvoiceID = obj["InvoiceID"] != null ? Convert.ToInt32(obj["InvoiceID"]) : -1;
                        tempData.InvoiceDate = obj["DueDate"] != null ? Convert.ToDateTime(obj["DueDate"]) : DateTime.MinValue;
                        tempData.CreatedDate = obj["DateCreated"] != null ? Convert.ToDateTime(obj["DateCreated"]) : DateTime.MinValue;
                        tempData.BankDate = DateTime.MinValue;
                        tempData.EffectiveDate = obj["DateEffective"] != null ? Convert.ToDateTime(obj["DateEffective"]) : DateTime.MinValue;
                        tempData.Description = obj["Debtor"] != null ? obj["Debtor"].ToString() : string.Empty;
                        tempData.GLCode = obj["GLCode"] != null ? obj["GLCode"].ToString() : string.Empty;
                        tempData.GLDescription = obj["Description"] != null ? obj["Description"].ToString() : string.Empty;
                        // Retained credits take the ReportTax and ReportTotal values, not Tax and
                        // Total as the other sections do.
                        tempData.TaxAmount = obj["ReportTax"] != null ? Convert.ToDecimal(obj["ReportTax"]) : 0.00m;
                        tempData.TaxPercentage = obj["TaxPercentageNonDivided"] != null ? Convert.ToDouble(obj["TaxPercentageNonDivided"]) : 0.00;
                        tempData.Amount = obj["ReportTotal"] != null ? Convert.ToDecimal(obj["ReportTotal"]) : 0.00m;
                        tempData.ExpenseTypeID = obj["ExpenseTypeID"] != null ? Convert.ToInt32(obj["ExpenseTypeID"]) : -1;
                        tempData.PaymentTypeID = obj["PaymentTypeID"] != null ? Convert.ToInt32(obj["PaymentTypeID"]) : -1;
                        tempData.TransactionID = obj["TransactionID"] != null ? Convert.ToInt32(obj["TransactionID"]) : -1;

                        // Retained credits carry no levy and no bank date, so fixed markers are
                        // set instead of reading fields.
                        tempData.LevyID = -1;
                        tempData.AdjustNegativeAmount = false;
                        tempData.ExcludeFromOthers = true;

                        tempStruct.Transactions.Add(tempData);
                    }
                }

                #endregion

                #region Exported Debtors Payments

                // Exported Transations from database 
                allTransString = new List<string>();
                allTranObjects = new List<JObject>();
                SdlDB.DBServer.GetExportedDebtorPayments(ref allTransString, this.mReconID, this.mReconID, -1);
                allTranObjects.AddRange(allTransString.Select(JObject.Parse));

                if (allTranObjects != null)
                {
                    foreach (var obj in allTranObjects)
                    {
                        // A missing PaymentTypeID converts to 0, so the record drops to the
                        // expense check. A record with both IDs positive is always treated as a
                        // payment, and one with neither is skipped.
                        if (Convert.ToInt32(obj["PaymentTypeID"]) > 0) //Debtors Payments
                        {
                            AccountingTransStruct tempData = new AccountingTransStruct();
                            tempData.InvoiceID = obj["InvoiceID"] != null ? Convert.ToInt32(obj["InvoiceID"]) : -1;

                            try
                            {
                                // IssueDateString is read as day/month/year, split on '/'. A
                                // missing, short or zero part gives DateTime.MinValue. A
                                // non-numeric part or an impossible day or month throws, is
                                // logged, and also falls back to MinValue without losing the
                                // record.
                                if (obj["IssueDateString"] != null)
                                {
                                    string[] splitter = obj["IssueDateString"].ToString().Split('/');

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
                                SdlDB.WriteLog(exc, SdlDB.LogType.Exception);
                            }
                            
                            tempData.EffectiveDate = obj["DateEffective"] != null ? Convert.ToDateTime(obj["DateEffective"]) : DateTime.MinValue;
                            tempData.BankDate = obj["Date"] != null ? Convert.ToDateTime(obj["Date"]) : DateTime.MinValue;
                            tempData.CreatedDate = obj["DateCreated"] != null ? Convert.ToDateTime(obj["DateCreated"]) : DateTime.MinValue;
                            // For debtor payments, the debtor goes into CompanyName and
                            // Description holds the payment reference. The expense payment branch
                            // below puts the debtor in Description instead.
                            tempData.CompanyName = obj["Debtor"] != null ? obj["Debtor"].ToString() : string.Empty;
                            tempData.Description = obj["Reference"] != null ? obj["Reference"].ToString() : string.Empty;
                            tempData.GLCode = obj["GLCode"] != null ? obj["GLCode"].ToString() : string.Empty;
                            tempData.GLDescription = obj["GLDesc"] != null ? obj["GLDesc"].ToString() : string.Empty;
                            tempData.TaxAmount = obj["Tax"] != null ? Convert.ToDecimal(obj["Tax"]) : 0.00m;
                            tempData.Amount = obj["Total"] != null ? Convert.ToDecimal(obj["Total"]) : 0.00m;
                            tempData.PaymentTypeID = obj["PaymentTypeID"] != null ? Convert.ToInt32(obj["PaymentTypeID"]) : -1;
                            tempData.ReservationID = obj["ResID"] != null ? Convert.ToInt32(obj["ResID"]) : -1;
                            tempData.TransactionID = obj["TransactionID"] != null ? Convert.ToInt32(obj["TransactionID"]) : -1;

                            // Payments and allocations ask for negative amounts to be adjusted.
                            // Expense allocations do not.
                            tempData.AdjustNegativeAmount = true;
                            tempStruct.Transactions.Add(tempData);


                        }

                        else if (Convert.ToInt32(obj["ExpenseTypeID"]) > 0) //Debtors Expense Payments
                        {
                            AccountingTransStruct tempData = new AccountingTransStruct();
                            tempData.InvoiceID = obj["InvoiceID"] != null ? Convert.ToInt32(obj["InvoiceID"]) : -1;

                            try
                            {
                                // Same day/month/year parsing and fallbacks as for payments. A bad
                                // string is logged and leaves InvoiceDate at MinValue without
                                // stopping the rest of the export.
                                if (obj["IssueDateString"] != null)
                                {
                                    string[] splitter = obj["IssueDateString"].ToString().Split('/');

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
                                SdlDB.WriteLog(exc, SdlDB.LogType.Exception);
                            }

                            tempData.EffectiveDate = obj["DateEffective"] != null ? Convert.ToDateTime(obj["DateEffective"]) : DateTime.MinValue;

                            tempData.CreatedDate = obj["DateCreated"] != null ? Convert.ToDateTime(obj["DateCreated"]) : DateTime.MinValue;
                            tempData.Description = obj["Debtor"] != null ? obj["Debtor"].ToString() : string.Empty;
                            tempData.GLCode = obj["GLCode"] != null ? obj["GLCode"].ToString() : string.Empty;
                            tempData.GLDescription = obj["GLDesc"] != null ? obj["GLDesc"].ToString() : string.Empty;
                            tempData.TaxAmount = obj["Tax"] != null ? Convert.ToDecimal(obj["Tax"]) : 0.00m;
                            tempData.Amount = obj["Total"] != null ? Convert.ToDecimal(obj["Total"]) : 0.00m;
                            tempData.ExpenseTypeID = obj["ExpenseTypeID"] != null ? Convert.ToInt32(obj["ExpenseTypeID"]) : -1;
                            // IsRefund is looked up only for positive expense types, so the cache
                            // is never queried with a -1 marker.
                            tempData.IsReFund = tempData.ExpenseTypeID > 0 && SdlCache.IsRefund(tempData.ExpenseTypeID);
                            tempData.TransactionID = obj["TransactionID"] != null ? Convert.ToInt32(obj["TransactionID"]) : -1;
                            tempData.AdjustNegativeAmount = true;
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
                SdlDB.DBServer.GetExportedPaymentAllocations(ref allTransString, this.mReconID, this.mReconID, -1);
                allTranObjects.AddRange(allTransString.Select(JObject.Parse));

                if (allTranObjects != null)
                {
                    foreach (var obj in allTranObjects)
                    {
                        // Only allocations with a positive PaymentTypeID are exported. Records
                        // without one, including a missing field read as 0, are dropped silently.
                        if (Convert.ToInt32(obj["PaymentTypeID"]) > 0) //Debtors Payment Allocations
                        {
                            AccountingTransStruct tempData = new AccountingTransStruct();
                            tempData.InvoiceID = obj["InvoiceID"] != null ? Convert.ToInt32(obj["InvoiceID"]) : -1;

                            tempData.EffectiveDate = obj["DateEffective"] != null ? Convert.ToDateTime(obj["DateEffective"]) : DateTime.MinValue;
                            tempData.BankDate = obj["Date"] != null ? Convert.ToDateTime(obj["Date"]) : DateTime.MinValue;
                            tempData.CreatedDate = obj["DateCreated"] != null ? Convert.ToDateTime(obj["DateCreated"]) : DateTime.MinValue;
                            tempData.CompanyName = obj["Debtor"] != null ? obj["Debtor"].ToString() : string.Empty;
                            tempData.Description = obj["Comments"] != null ? obj["Comments"].ToString() : string.Empty;
                            tempData.GLCode = obj["GLCode"] != null ? obj["GLCode"].ToString() : string.Empty;
                            tempData.GLDescription = obj["GLDesc"] != null ? obj["GLDesc"].ToString() : string.Empty;
                            tempData.TaxAmount = obj["Tax"] != null ? Convert.ToDecimal(obj["Tax"]) : 0.00m;
                            tempData.Amount = obj["Total"] != null ? Convert.ToDecimal(obj["Total"]) : 0.00m;
                            tempData.PaymentTypeID = obj["PaymentTypeID"] != null ? Convert.ToInt32(obj["PaymentTypeID"]) : -1;
                            tempData.ReservationID = obj["ResID"] != null ? Convert.ToInt32(obj["ResID"]) : -1;
                            tempData.TransactionID = obj["TransactionID"] != null ? Convert.ToInt32(obj["TransactionID"]) : -1;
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
                SdlDB.DBServer.GetExportedExpenseAllocations(ref allTransString, this.mReconID, this.mReconID, -1);
                allTranObjects.AddRange(allTransString.Select(JObject.Parse));

                if (allTranObjects != null)
                {
                    foreach (var obj in allTranObjects)
                    {
                        AccountingTransStruct tempData = new AccountingTransStruct();

                        tempData.EffectiveDate = obj["DateEffective"] != null ? Convert.ToDateTime(obj["DateEffective"]) : DateTime.MinValue;
                        tempData.InvoiceID = obj["InvoiceID"] != null ? Convert.ToInt32(obj["InvoiceID"]) : -1;

                        // Expense allocations use the same Date field for both InvoiceDate and
                        // CreatedDate.
                        tempData.InvoiceDate = obj["Date"] != null ? Convert.ToDateTime(obj["Date"]) : DateTime.MinValue;
                        tempData.Description = obj["Debtor"] != null ? obj["Debtor"].ToString() : string.Empty;
                        tempData.GLCode = obj["GLCode"] != null ? obj["GLCode"].ToString() : string.Empty;
                        tempData.GLDescription = obj["GLDesc"] != null ? obj["GLDesc"].ToString() : string.Empty;
                        tempData.TaxAmount = obj["Tax"] != null ? Convert.ToDecimal(obj["Tax"]) : 0.00m;
                        tempData.TaxPercentage = obj["TaxPercentageNonDivided"] != null ? Convert.ToDouble(obj["TaxPercentageNonDivided"]) : 0.00;
                        tempData.Amount = obj["Total"] != null ? Convert.ToDecimal(obj["Total"]) : 0.00m;
                        tempData.CreatedDate = obj["Date"] != null ? Convert.ToDateTime(obj["Date"]) : DateTime.MinValue;
                        tempData.ExpenseTypeID = obj["ExpenseTypeID"] != null ? Convert.ToInt32(obj["ExpenseTypeID"]) : -1;
                        tempData.IsReFund = tempData.ExpenseTypeID > 0 && SdlCache.IsRefund(tempData.ExpenseTypeID); 
                        tempData.TransactionID = obj["TransactionID"] != null ? Convert.ToInt32(obj["TransactionID"]) : -1;
                        tempData.AdjustNegativeAmount = false;
                        tempData.ExcludeFromOthers = false;
                        tempStruct.Transactions.Add(tempData);
                    }
                }
                #endregion

                #region Exported Credit Notes

                List<string> allRetainedCreditTransString = new List<string>();
                allTransString = new List<string>();
                allTranObjects = new List<JObject>();
                List<JObject> allRetainedCreditTranObjects = new List<JObject>();
                // The call fills two lists, but only the first is mapped below. The
                // retained-credit strings are parsed, so malformed JSON there still throws into
                // the outer catch.
                SdlDB.DBServer.GetExportedCreditNotes(ref allTransString, ref allRetainedCreditTransString, true, this.mReconID, this.mReconID, -1);
                allTranObjects.AddRange(allTransString.Select(JObject.Parse));
                allRetainedCreditTranObjects.AddRange(allRetainedCreditTransString.Select(JObject.Parse));

                if (allTranObjects != null)
                {
                    foreach (var obj in allTranObjects)
                    {
                        foreach (JToken line in obj["Lines"])
                        {
                            AccountingTransStruct tempData = new AccountingTransStruct();
                            tempData.InvoiceID = obj["InvoiceID"] != null ? Convert.ToInt32(obj["InvoiceID"]) : -1;

                            tempData.InvoiceDate = obj["DueDate"] != null ? Convert.ToDateTime(obj["DueDate"]) : DateTime.MinValue;
                            tempData.EffectiveDate = line["Effective"] != null ? Convert.ToDateTime(line["Effective"]) : DateTime.MinValue;
                            tempData.Description = obj["Debtor"] != null ? obj["Debtor"].ToString() : string.Empty;
                            // The " (Credit Note)" suffix on the code and description keeps credit
                            // note lines apart from invoice lines that share the same GL code.
                            tempData.GLCode = line["Code"] != null ? line["Code"] + " " + @"(Credit Note)" : string.Empty;
                            tempData.GLDescription = line["Description"] != null ? line["Description"].ToString() + @" (Credit Note)" : string.Empty;
                            tempData.TaxAmount = line["Tax"] != null ? Convert.ToDecimal(line["Tax"]) : 0.00m;
                            tempData.TaxPercentage = line["TaxPercentageNonDivided"] != null ? Convert.ToDouble(line["TaxPercentageNonDivided"]) : 0.00;
                            tempData.Amount = line["Total"] != null ? Convert.ToDecimal(line["Total"]) : 0.00m;
                            tempData.CreatedDate = line["Created"] != null ? Convert.ToDateTime(line["Created"]) : DateTime.MinValue;
                            // A missing, zero or negative expense type falls back to 24 before the
                            // refund lookup, so every credit note line has a positive
                            // ExpenseTypeID.
                            tempData.ExpenseTypeID = line["ExpenseTypeID"] != null && Convert.ToInt32(line["ExpenseTypeID"]) > 0 ? Convert.ToInt32(line["ExpenseTypeID"]) : 24;
                            tempData.IsReFund = tempData.ExpenseTypeID > 0 && SdlCache.IsRefund(tempData.ExpenseTypeID);
                            // TransactionID comes from the credit note header, so all lines of one
                            // note share it.
                            tempData.TransactionID = obj["TransactionID"] != null ? Convert.ToInt32(obj["TransactionID"]) : -1;
                            tempData.LevyID = line["LevyID"] != null ? Convert.ToInt32(line["LevyID"]) : -1;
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
                SdlDB.DBServer.GetExportedSupplierInvoices(ref allTransString, this.mReconID, this.mReconID, -1);
                allTranObjects.AddRange(allTransString.Select(JObject.Parse));

                var grvInvoices = new List<AccountingGRVInvoices>();
                var refList = new List<string>();

                if (allTranObjects != null)
                {
                    foreach (var obj in allTranObjects)
                    {
                        decimal totalAmount = 0.00m;
                        decimal totalExclAmount = 0.00m;
                        decimal totalTaxAmount = 0.00m;
                        AccountingGRVInvoices tempInv;

                        // Header totals are summed from the lines. A line missing Total, Exclusive
                        // or Tax adds 0, because a null token converts to zero. An invoice with no
                        // lines gets totals of 0 and a TaxPerc of 0.
                        foreach (JToken line in obj["Lines"])
                        {
                            totalAmount = totalAmount + Convert.ToDecimal(line["Total"]);
                            totalExclAmount = totalExclAmount + Convert.ToDecimal(line["Exclusive"]);
                            totalTaxAmount = totalTaxAmount + Convert.ToDecimal(line["Tax"]);
                        }

                        // Reference holds the source OrderNumber and OrderNumber holds the source
                        // InvoiceNumber. Details are matched on Reference below.
                        tempInv = new AccountingGRVInvoices
                        {
                            Discount = obj["Discount"] != null ? Convert.ToDecimal(obj["Discount"]) : 0.00m,
                            DeliveryFee = obj["DeliveryFee"] != null ? Convert.ToDecimal(obj["DeliveryFee"]) : 0.00m,
                            Amount = totalAmount,
                            TaxAmount = totalTaxAmount,
                            TaxPerc = totalTaxAmount != 0.00m ? ((100) / ((totalAmount / totalTaxAmount) - 1)) : 0.00m,
                            Reference = obj["OrderNumber"] != null ? obj["OrderNumber"].ToString() : string.Empty,
                            SupplierName = obj["SupplierName"] != null ? obj["SupplierName"].ToString() : string.Empty,
                            InvoiceDate = obj["Date"] != null ? Convert.ToDateTime(obj["Date"]) : DateTime.MinValue,
                            OrderNumber = obj["InvoiceNumber"] != null ? obj["InvoiceNumber"].ToString() : string.Empty
                        };

                        // References are collected in the same order as grvInvoices, so all
                        // goods-received details can be loaded in a single call.
                        refList.Add(tempInv.Reference);

                        grvInvoices.Add(tempInv);
                    }
                }


                tempStruct.GRVInvoices = new List<AccountingGRVInvoices>();

                // With no supplier invoices, the details query is skipped and GRVInvoices stays an
                // empty list, not null.
                if (grvInvoices != null && grvInvoices.Count > 0)
                {
                    var detailList = SdlDB.DBServer.LoadGoodsReceivedDetails(refList);

                    for (int i = 0; i < grvInvoices.Count; i++)
                    {
                        var temp = grvInvoices[i];
                        temp.Details = new List<BelraBex.Structs.DetailsStruct>();

                        if (detailList != null && detailList.Count > 0)
                        {
                            // Each invoice receives every detail whose OrderNumber equals its
                            // Reference. Invoices sharing a Reference each get the same detail
                            // objects. Invoices with no match keep an empty Details list.
                            for (int j = 0; j < detailList.Count; j++)
                            {
                                if (detailList[j].OrderNumber == grvInvoices[i].Reference)
                                {
                                    temp.Details.Add(detailList[j]);
                                }
                            }
                        }

                        tempStruct.GRVInvoices.Add(temp);
                    }
                }

                #endregion
            }
            catch(Exception exc)
            {
                // The error is logged and not rethrown, so the form carries on with whatever was
                // gathered before the failure.
                SdlDB.WriteLog(exc, SdlDB.LogType.Exception);
            }

            return tempStruct;
        }
        #endregion
    }
}
