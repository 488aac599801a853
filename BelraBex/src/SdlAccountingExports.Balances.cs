using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        #region Types

        /// <summary>
        /// Line kinds of the accounting API's document lines.
        /// </summary>
        public enum eItemType
        {
            Item = 0,
            Account = 1
        }

        /// <summary>
        /// An invoice of an export and the export batch it was posted in.
        /// </summary>
        public struct InvDetail
        {
            public int InvoiceID;
            public int Pastel_ExportID;
        }

        /// <summary>
        /// The filter of one balance over the export's transactions: a GL code and tax pair, the
        /// kind of transaction and, when revenue centres are mapped, one revenue centre.
        /// </summary>
        private struct BalanceStruct
        {
            public List<Structs.AccountingTransStruct> Transactions;
            public string GLCode;
            public KeyValuePair<int, double> Tax;
            public bool IsExpenseType;
            public bool ExcludeOthers;
            public bool IsLevies;
            public bool IsReturns;
            public bool IsCreditNotes;
            public bool IsPayment;
            public bool IsDeposit;
            public bool PaymentsMade;
            public bool AllTaxes;
            public bool Invoiced;
            public DateTime CloseDate;
            public Enums.ReportAccountingType AccountingType;
            public int ReconID;
            public int PosRevenueID;
        }

        #endregion

        #region Transaction kinds

        /// <summary>
        /// Rows read from the database carry the SQL minimum date and defaulted ones
        /// DateTime.MinValue; both mean "no date".
        /// </summary>
        private static bool isDateMinValue(DateTime pDate)
        {
            return pDate == SqlDateTime.MinValue.Value || pDate == DateTime.MinValue;
        }

        /// <summary>
        /// A payment is a deposit when it is effective after the close date.
        /// </summary>
        private static bool isDepositTran(Structs.AccountingTransStruct pTran, DateTime pCloseDate)
        {
            return pCloseDate < pTran.EffectiveDate;
        }

        /// <summary>
        /// Outside close-and-post only this batch's transactions and reversals count.
        /// </summary>
        private static bool inScope(Structs.AccountingTransStruct pTran, Enums.ReportAccountingType pAccountingType, int pReconID)
        {
            return pAccountingType == Enums.ReportAccountingType.CloseAndPost || pTran.ReconID == pReconID || pTran.IsReversal;
        }

        /// <summary>
        /// A sale is an in-scope transaction that is no payment, expense or levy; close-and-post
        /// also leaves out credit-note GL codes.
        /// </summary>
        private static bool isSales(Structs.AccountingTransStruct pTran, Enums.ReportAccountingType pAccountingType, int pReconID)
        {
            if (!inScope(pTran, pAccountingType, pReconID))
                return false;
            if (pTran.PaymentTypeID > 0 || pTran.ExpenseTypeID > 0 || pTran.LevyID > 0)
                return false;
            if (pAccountingType == Enums.ReportAccountingType.CloseAndPost && pTran.GLCode.EndsWith(" (Credit Note)"))
                return false;
            return true;
        }

        /// <summary>
        /// An expense has an expense type and no payment type and is no refund. Close-and-post
        /// counts only the ones excluded from others, without credit-note lines and commissions
        /// paid (6); credit note sales (24) never count.
        /// </summary>
        private static bool isExpense(Structs.AccountingTransStruct pTran, Enums.ReportAccountingType pAccountingType, int pReconID)
        {
            if (!inScope(pTran, pAccountingType, pReconID))
                return false;
            if (pTran.ExpenseTypeID <= 0 || pTran.PaymentTypeID > 0 || pTran.IsReFund)
                return false;
            if (pAccountingType == Enums.ReportAccountingType.CloseAndPost &&
                (pTran.GLCode.EndsWith(" (Credit Note)") || !pTran.ExcludeFromOthers || pTran.ExpenseTypeID == (int)Enums.ExpenseTypeConsts.CommissionsPaid))
                return false;
            return pTran.ExpenseTypeID != (int)Enums.ExpenseTypeConsts.CreditNoteSales;
        }

        /// <summary>
        /// The row has an amount or tax, lies in the balance's revenue centre (when centres are
        /// shown) and has the balance's GL code and tax pair.
        /// </summary>
        private static bool matches(BalanceStruct pBalance, Structs.AccountingTransStruct pTran, bool pDisplayRevCentres)
        {
            if (pTran.Amount == 0 && pTran.TaxAmount == 0)
                return false;
            if (pDisplayRevCentres && pTran.PosRevenueID != pBalance.PosRevenueID)
                return false;
            if (pBalance.GLCode != pTran.GLCode)
                return false;
            return pBalance.AllTaxes || (pBalance.Tax.Value == pTran.TaxPercentage && pBalance.Tax.Key == pTran.TaxID);
        }

        #endregion

        #region Balances

        /// <summary>
        /// Sales (or returns, the sales with a returned date) of the GL code and tax pair.
        /// </summary>
        private static bool getSalesBalances(BalanceStruct pBalance, out decimal pAmount, out decimal pTaxAmount)
        {
            bool lFound = false;
            pAmount = 0; pTaxAmount = 0;
            if (pBalance.Transactions == null)
                return false;
            foreach (Structs.AccountingTransStruct lTran in pBalance.Transactions)
            {
                if (!matches(pBalance, lTran, SdlCache.ActiveVenue.MapRevCentres))
                    continue;
                if (pBalance.IsReturns == isDateMinValue(lTran.ReturnedDate))
                    continue;
                pAmount += lTran.Amount;
                pTaxAmount += lTran.TaxAmount;
                lFound = true;
            }
            return lFound;
        }

        /// <summary>
        /// Expenses of the GL code and tax pair.
        /// </summary>
        private static bool getExpenseBalances(BalanceStruct pBalance, out decimal pAmount, out decimal pTaxAmount)
        {
            bool lFound = false;
            pAmount = 0; pTaxAmount = 0;
            if (pBalance.Transactions == null)
                return false;
            foreach (Structs.AccountingTransStruct lTran in pBalance.Transactions)
            {
                if (!matches(pBalance, lTran, SdlCache.ActiveVenue.MapRevCentres))
                    continue;
                pAmount += lTran.Amount;
                pTaxAmount += lTran.TaxAmount;
                lFound = true;
            }
            return lFound;
        }

        /// <summary>
        /// In-scope rows of the GL code and tax pair: levies or not, credit notes only when asked,
        /// and in close-and-post expenses only with the requested exclude-from-others setting.
        /// The IDs of the rows counted are returned too.
        /// </summary>
        private static bool getBalances(BalanceStruct pBalance, out decimal pAmount, out decimal pTaxAmount, out List<int> pTransIDs, bool pDisplayRevCentres)
        {
            bool lFound = false;
            pAmount = 0; pTaxAmount = 0;
            pTransIDs = new List<int>();
            if (pBalance.Transactions == null)
                return false;
            foreach (Structs.AccountingTransStruct lTran in pBalance.Transactions)
            {
                if (!matches(pBalance, lTran, pDisplayRevCentres))
                    continue;
                if (!pBalance.IsCreditNotes && !inScope(lTran, pBalance.AccountingType, pBalance.ReconID))
                    continue;
                if (pBalance.IsCreditNotes ? lTran.CreditNoteID <= 0 : (pBalance.IsLevies != (lTran.LevyID > 0)))
                    continue;
                if (pBalance.AccountingType == Enums.ReportAccountingType.CloseAndPost && pBalance.IsExpenseType &&
                    pBalance.ExcludeOthers != lTran.ExcludeFromOthers)
                    continue;
                pAmount += lTran.Amount;
                pTaxAmount += lTran.TaxAmount;
                pTransIDs.Add(lTran.TransactionID);
                lFound = true;
            }
            return lFound;
        }

        /// <summary>
        /// All taxes of the GL code: in-scope deposits (or non-deposits) on the close date, and
        /// the IDs of the rows counted.
        /// </summary>
        private static bool getBalances(BalanceStruct pBalance, out decimal pAmount, out List<int> pTransIDs)
        {
            bool lFound = false;
            pAmount = 0;
            pTransIDs = new List<int>();
            if (pBalance.Transactions == null)
                return false;
            foreach (Structs.AccountingTransStruct lTran in pBalance.Transactions)
            {
                if (lTran.Amount == 0 || lTran.GLCode != pBalance.GLCode)
                    continue;
                if (!inScope(lTran, pBalance.AccountingType, pBalance.ReconID))
                    continue;
                if (pBalance.IsLevies != (lTran.LevyID > 0))
                    continue;
                if (isDepositTran(lTran, pBalance.CloseDate) != pBalance.IsDeposit)
                    continue;
                pAmount += lTran.Amount;
                pTransIDs.Add(lTran.TransactionID);
                lFound = true;
            }
            return lFound;
        }

        /// <summary>
        /// Payments (and refunds) of the GL code. Payments made are the payouts (payment type 20)
        /// without an invoice; the other payments leave those and the deposits out.
        /// </summary>
        private static bool getPaymentBalances(BalanceStruct pBalance, out decimal pAmount, out decimal pTaxAmount, out List<int> pTransIDs)
        {
            bool lFound = false;
            pAmount = 0; pTaxAmount = 0;
            pTransIDs = new List<int>();
            if (pBalance.Transactions == null)
                return false;
            foreach (Structs.AccountingTransStruct lTran in pBalance.Transactions)
            {
                if ((lTran.Amount == 0 && lTran.TaxAmount == 0) || lTran.GLCode != pBalance.GLCode)
                    continue;
                if (!inScope(lTran, pBalance.AccountingType, pBalance.ReconID))
                    continue;
                if (lTran.PaymentTypeID <= 0 && !lTran.IsReFund)
                    continue;
                if (!pBalance.AllTaxes && pBalance.Tax.Value != lTran.TaxPercentage && pBalance.Tax.Key != lTran.TaxID)
                    continue;
                if (pBalance.Invoiced && lTran.InvoiceID <= 0)
                    continue;
                if (pBalance.PaymentsMade)
                {
                    if (lTran.InvoiceID > 0 || lTran.PaymentTypeID != (int)Enums.PaymentTypeConsts.PayOut)
                        continue;
                }
                else if ((lTran.PaymentTypeID == (int)Enums.PaymentTypeConsts.PayOut && lTran.InvoiceID <= 0) || isDepositTran(lTran, pBalance.CloseDate))
                {
                    continue;
                }
                pAmount += lTran.Amount;
                pTaxAmount += lTran.TaxAmount;
                pTransIDs.Add(lTran.TransactionID);
                lFound = true;
            }
            return lFound;
        }

        /// <summary>
        /// The credit-note rows of the balance's GL code and tax pair.
        /// </summary>
        private static List<int> getCreditNoteTransactions(BalanceStruct pBalance, Structs.AccountingLineItem pLineItem)
        {
            List<int> lTransIDs = new List<int>();
            if (pBalance.Transactions == null)
                return lTransIDs;
            foreach (Structs.AccountingTransStruct lTran in pBalance.Transactions)
            {
                if (lTran.CreditNoteID > 0 && matches(pBalance, lTran, false) && !lTransIDs.Contains(lTran.TransactionID) &&
                    (pLineItem.TransIds == null || !pLineItem.TransIds.Contains(lTran.TransactionID)))
                {
                    lTransIDs.Add(lTran.TransactionID);
                }
            }
            return lTransIDs;
        }

        /// <summary>
        /// Close-and-post posts payments and allocations with the opposite sign.
        /// </summary>
        private static Structs.AccountingLineItem adjustAmountNegative(Enums.ReportAccountingType pAccountingType, Structs.AccountingLineItem pLineItem)
        {
            if (pAccountingType == Enums.ReportAccountingType.CloseAndPost && (pLineItem.IsPayment || pLineItem.IsAllocation))
            {
                pLineItem.Amount = -pLineItem.Amount;
                pLineItem.AmountExl = -pLineItem.AmountExl;
                pLineItem.TaxAmount = -pLineItem.TaxAmount;
            }
            return pLineItem;
        }

        #endregion

        #region Closing dates

        /// <summary>
        /// The date a batch was closed: a month-end (1), a day-end (2) or a close-and-post (3);
        /// SqlDateTime.MinValue when there is no such batch.
        /// </summary>
        public static DateTime GetClosedAccountingDate(int pExportID, int pAccountingType)
        {
            string lSQL;
            switch ((Enums.ReportAccountingType)pAccountingType)
            {
                case Enums.ReportAccountingType.MonthEnd:
                    lSQL = "SELECT MonthEndDate FROM SdlMonthEnds WHERE MonthEndID=@ID";
                    break;
                case Enums.ReportAccountingType.DayEnd:
                    lSQL = "SELECT SalesReconDate FROM SdSalesRecon WHERE SalesReconID=@ID";
                    break;
                default:
                    lSQL = "SELECT DateClosed FROM SdlAccountingExports WHERE AccountingExportID=@ID";
                    break;
            }
            DateTime lDate = SqlDateTime.MinValue.Value;
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                lDB.CreateCommand(lSQL, null);
                lDB.AddParameter("@ID", DbType.Int32, pExportID, ParameterDirection.Input);
                using (DbDataReader lReader = lDB.ExecuteReader())
                {
                    if (lReader.Read())
                        lDate = lDB.SQLGetDateTime(lReader, 0);
                }
            }
            return lDate;
        }

        /// <summary>
        /// The close date of the last close-and-post batch; SqlDateTime.MinValue before the first.
        /// </summary>
        public static DateTime GetLastClosedAccountingDate()
        {
            return GetClosedAccountingDate(GetLastAccountingID(), (int)Enums.ReportAccountingType.CloseAndPost);
        }

        /// <summary>
        /// The number of the last close-and-post batch; 0 before the first.
        /// </summary>
        public static int GetLastAccountingID()
        {
            int lID = 0;
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                lDB.CreateCommand("SELECT MAX(AccountingExportID) FROM SdlAccountingExports", null);
                using (DbDataReader lReader = lDB.ExecuteReader())
                {
                    if (lReader.Read())
                        lID = lDB.SQLGetZeroId(lReader, 0);
                }
            }
            return lID;
        }

        #endregion
    }
}
