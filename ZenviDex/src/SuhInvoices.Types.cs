using JalvaVel;
using DorraVan;
using SharedUtils;
using System;

namespace ZenviDex
{
    public partial class SuhInvoices : FormTemplate
    {
        /// <summary>
        /// Each member names one report a user can choose on this screen.
        /// </summary>
        public enum ReportName
        {
            ActiveInvoicesDetailed = 0, //Detailed Active Invoices
            CancelledInvoicesDetailed = 1, //Detailed Cancelled Invoices
            DailyActiveInvoicesProd = 2, //Debtor Invoices Per Product Summary
            DailyActiveInvoicesProdType = 3, //Debtor Invoices Per Acc Product Type Summary
            /// <summary>
            /// Values are explicit and have gaps, so code that casts stored or passed integers to
            /// this enum relies on each number staying fixed; renumbering or filling a gap changes
            /// which report an existing value selects.
            /// </summary>
            AgedAnalInvoices = 5, //Aged Analysis Per Invoices Date
            Invoices = 8, //Detailed Active Invoices by Product
            InvDepartmental = 13, //Detailed Active Invoices by Department
            DetailedActiveCompanyInvoices = 14, //Detailed Invoices by ClientType Company

            DetailedCancelledCompanyInvoices = 15, //Detailed Cancelled Invoices by ClientType Company
            DetailedActiveAccountInvoices = 16, //Detailed Invoices by ClientType Account
            DetailedCancelledAccountInvoices = 17, //Detailed Cancelled Invoices by ClientType Account
            InvoiceByGLCode = 18, //Sundry Invoices by GL code

            ConferenceInvoices = 20, //Conference Invoice Report

            DetailedSumInvoicesActive = 21, //DetailedSummaryActiveInvoices
            DetailedSumInvoicesCanc = 22, //DetailedSummaryCancelledInvoices

            ReservationInvoices = 23,

            TaxReturn = 24, //TaxReturn

            CreditNotes = 25,

            // the summaries and queries that only set the dates (no number of their own in this list)
            InvoiceByProduct,
            InvoiceByGenJournal,
            RevenueRecon,
            SummarizedCompanyInvoices,
            SummarizedAccountInvoices,
            SummarizedInvoices,
            InvoiceQueryReport,
            NotPaidInvoices,
        }
        /// <summary>
        /// Plain value pair of a numeric id and a display name; copies are independent.
        /// </summary>
        public struct myNameIDItem
        {
            public int mID;
            public string mName;
        }
        
        
    }
}
