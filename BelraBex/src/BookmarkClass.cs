/*
 * Fills placeholder tokens in HTML templates with generated content for reservation documents,
 * statements and purchase orders. DoBookmarks and DoStatementBookmarks replace bracketed tokens
 * such as [Transactions], [Messages] and [Statement] with generated markup. They then turn the
 * bare PayAccount and PayDeposit words into links to the banking URL from SdlCache, each carrying
 * the reservation, payer, venue and an optional amount. DoPurchaseOrderBookmarks picks one of two
 * purchase-order table layouts and builds the rows and totals from the stored order lines. Amounts
 * are labelled with the active venue's currency or, through mResCurrencyInfo, an alternate
 * reservation currency, and mPDFLayout chooses between symbol and currency-code labels.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using SBase;
using Newtonsoft.Json;
using Zapper.QRCode;
namespace BelraBex
{
	public partial class BookmarkClass
	{
		/// <summary>
		/// Snapshot of the active venue taken in the constructor. The purchase-order summary rows
		/// format with its symbol, while row amounts and payment links read SdlCache.ActiveVenue at
		/// call time, so the two can differ if the cache's active venue changes after construction.
		/// </summary>
		SdlVenueInfo mActiveVenue;
		/// <summary>
		/// Alternate currency of the reservation. When null, getAmountString falls back to the
		/// venue's symbol or code and getExchangeValue leaves amounts unconverted.
		/// </summary>
		Structs.ResExchangeCurrencyInfo mResCurrencyInfo;
        /// <summary>
        /// Layout number. A value of 3 makes getAmountString label amounts with a currency code, or
        /// with nothing, instead of a symbol.
        /// </summary>
        int mPDFLayout;
        bool mShowLocalRates = true;
        bool mShowForeignRates = true;

        public BookmarkClass()
		{
            // The venue list in the shared cache is replaced before the active venue is read, so
            // each new instance reloads all venues.
            SdlCache.Venues = SdlVenues.LoadAll();
            mActiveVenue = SdlCache.ActiveVenue;
        }

        /// <summary>
        /// Builds the label for an amount and hands it to CurrenceyFormat. In layout 3 the label is
        /// the currency code for the venue's currency number, or for the reservation currency when
        /// pIsAltCurr is set; without pPDF3IncludeSymbol the label is empty. Other layouts use the
        /// venue symbol, which is replaced by the reservation symbol only for alternate amounts.
        /// Exceptions go back to the caller.
        /// </summary>
        string getAmountString(decimal pAmount, bool pPDF3IncludeSymbol = false, bool pIsAltCurr = false)
        {
            string symbol = "";
            try
            {  
                if (mPDFLayout == 3)
                {
                    if (pPDF3IncludeSymbol)
                    {
                        int currNum = SdlCache.ActiveVenue.CurrencyNumber;
                        // A negative alternate currency number counts as no alternate currency, so
                        // the venue's number stays in use.
                        if (pIsAltCurr && mResCurrencyInfo != null && mResCurrencyInfo.CurrencyNumber >= 0)
                        {
                            currNum = mResCurrencyInfo.CurrencyNumber;
                        }
                        symbol = SdlCache.CurrencyCodes.Get(currNum).Code;
                    }
                    else
                    {
                        symbol = "";
                    }
                }
                else
                {
                    symbol = SdlCache.ActiveVenue.CurrencySymbol;
                    // An alternate symbol that is null or empty keeps the venue symbol in place.
                    if (pIsAltCurr && mResCurrencyInfo != null && !string.IsNullOrEmpty(mResCurrencyInfo.CurrencySymbol))
                    {
                        symbol = mResCurrencyInfo.CurrencySymbol;
                    }
                }
                return pAmount.CurrenceyFormat(symbol);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Converts a venue-currency amount into the reservation's alternate currency and formats
        /// it as an alternate amount. For example, 200 at a rate of 0.5 becomes 100 and is labelled
        /// with the reservation currency. With no currency info, or a rate of zero or less, the
        /// amount passes through unconverted.
        /// </summary>
        string getExchangeValue(decimal pAmmDecimal, bool pPDF3IncludeSymbol = false)
        {
            decimal exchangRate = 0;
            if (mResCurrencyInfo != null)
            {
                exchangRate = mResCurrencyInfo.CurrencyRate;
            }

            // Zero needs no multiplying. A non-positive rate is treated as no rate, so the amount
            // is neither zeroed nor sign-flipped.
            if (pAmmDecimal != 0 && exchangRate > 0)
            {
                pAmmDecimal *= exchangRate;
            }
            return getAmountString(pAmmDecimal, pPDF3IncludeSymbol, true);
        }

        /// <summary>
        /// Entry point for reservation documents. It fills the transaction, message, PDF table,
        /// no-tax table and group-list tokens in pText, then writes pay links into both pText and
        /// pHTMLBody. The filled pText is returned, and pHTMLBody is changed by reference only for
        /// the two link words. pAccID and pCntID identify who pays the account balance; the deposit
        /// link uses the reservation's own agent and contact instead.
        /// </summary>
        public string DoBookmarks(string pText, Enums.HTMLDocType pHTMLDocType, SdhReservation pRes, List<SdhTransaction.sTransDispInfo> pTrans, List<SdhReservation> groupList, int pAccID, int pCntID, int pInvoiceID, ref string pHTMLBody)
        {
            // Working list of transactions for the table tokens, kept in input order. Lines whose
            // name contains "Table (" and whose levies are above zero are added with the levies
            // taken off the amount: amount 120 with levies 20 gives 100. All other lines are added
            // as given.
            List<SdhTransaction.sTransDispInfo> temptrans = new List<SdhTransaction.sTransDispInfo>();
            SdhTransaction.sTransDispInfo tempTransaction = new SdhTransaction.sTransDispInfo();
            foreach (SdhTransaction.sTransDispInfo loTran in pTrans)
            {
                tempTransaction = new SdhTransaction.sTransDispInfo();
                if (loTran.mName.Contains("Table ("))
                {
                    tempTransaction = loTran;
                    if (loTran.mLevies > 0)
                    {
                        tempTransaction.mAmount = loTran.mAmount - loTran.mLevies;
                    }
                    temptrans.Add(tempTransaction);
                }
                else
                {
                    temptrans.Add(loTran);
                }
            }

            // Each bracketed token ends in "]", so "[Transactions]" cannot match inside
            // "[TransactionsPDF]" or "[TransactionsPDF2]". These tokens are filled before the pay
            // links, so a PayAccount or PayDeposit word inside generated markup is also turned
            // into a link below.
            pText = pText.Replace("[Transactions]", getTransactions(pHTMLDocType, temptrans));
            pText = pText.Replace("[Messages]", getMessages(pHTMLDocType, pRes, pInvoiceID));
            pText = pText.Replace("[TransactionsPDF]", getTransactionsPdfTaxColumns(pHTMLDocType, temptrans , pRes));
            pText = pText.Replace("[TransactionsPDF2]", getTransactionsPdfExclIncl(pHTMLDocType, temptrans, pRes));
            pText = pText.Replace("[TransactionsPDF3]", getTransactionsPdfLineTotals(pHTMLDocType, temptrans, pRes));
            pText = pText.Replace("[TRans2]", getTransactionsWithoutTax(pHTMLDocType, temptrans));
            pText = pText.Replace("[GR_List]", getGRList(pHTMLDocType, groupList));
            try
            {
                // Payment link for the account balance. The description comes from getReference
                // with the reservation ID. cntid is -1 whenever an account ID above zero is given,
                // so the contact identifies the payer only when there is no account. Only spaces
                // are changed to %20; the rest of the string goes in as built.
                string fullUrl = SdlCache.GetBankingGETUrl() + "?description=" + getReference("Payment", pRes.ReservationID) + "&resid=" + pRes.ReservationID.ToString() + "&accid=" + pAccID.ToString() + "&cntid=" + (pAccID > 0 ? -1 : pCntID).ToString() + "&download=false&venueid=" + SdlCache.ActiveVenue.VenueID.ToString();
                fullUrl = fullUrl.ToString().Replace(" ", "%20");
                string amountPart = string.Empty;
                // The balance is summed over pTrans as passed in, not over the levy-adjusted list
                // used for the tables.
                decimal balance = getBalance(pTrans);
                // With a zero balance the amount parameter is left off, and the link carries no
                // preset amount. The "0.00" format has no thousands separator and a point as its
                // decimal mark. For example, 1234.5 becomes "1234.50".
                if (!SdlCache.IsZero(balance))
                {
                    amountPart = "&amount=" + balance.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                }
                // PayAccount is a bare word rather than a bracketed token, so Replace turns every
                // occurrence in the text into the link.
                pText = pText.Replace("PayAccount", "<span>Click <a href='" + fullUrl + amountPart + "'><u>Here</u></a></span>");
                pHTMLBody = pHTMLBody.Replace("PayAccount", "<span>Click <a href='" + fullUrl + amountPart + "'><u>Here</u></a></span>");

                // A deposit of zero or less removes the PayDeposit word, so no link to a zero
                // payment appears.
                if (pRes.DepositAmount <= 0)
                {
                    pText = pText.Replace("PayDeposit", "");
                    pHTMLBody = pHTMLBody.Replace("PayDeposit", "");
                }
                else
                {
                    // The deposit link uses the reservation's agent as the account, and its
                    // contact only when the agent ID is zero or less. It always carries the
                    // deposit amount: 250 gives "&amount=250.00".
                    fullUrl = SdlCache.GetBankingGETUrl() + "?description=" + getReference("Deposit", pRes.ReservationID) + "&resid=" + pRes.ReservationID.ToString() + "&accid=" + pRes.AgentID.ToString() + "&cntid=" + (pRes.AgentID > 0 ? -1 : pRes.ContactID).ToString() + "&download=false&venueid=" + SdlCache.ActiveVenue.VenueID.ToString();
                    fullUrl = fullUrl.ToString().Replace(" ", "%20");
                    amountPart = "&amount=" + pRes.DepositAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                    pText = pText.Replace("PayDeposit", "<span>Click <a href='" + fullUrl + amountPart + "'><u>Here</u></a></span>");
                    pHTMLBody = pHTMLBody.Replace("PayDeposit", "<span>Click <a href='" + fullUrl + amountPart + "'><u>Here</u></a></span>");
                }
            }
            catch (Exception ex)
            {
                // Any failure while building links is logged, and both words are stripped from the
                // returned text so they do not show raw. pHTMLBody keeps whatever replacements
                // were made before the failure.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                pText = pText.Replace("PayAccount", "");
                pText = pText.Replace("PayDeposit", "");
            }
            return pText;
        }

        /// <summary>
        /// Builds the five-column purchase order table (item, description, units, tax, amount),
        /// followed by subtotal, delivery, discount, total tax and total order rows. Each line's
        /// tax is backed out of its tax-inclusive total: at 15 percent, a total of 115 gives 115 -
        /// 115 / 1.15 = 15. Lines flagged ExclVat carry zero tax. The subtotal sums the lines'
        /// exclusive totals, while the order total sums their inclusive totals plus delivery minus
        /// discount.
        /// </summary>
        string getPODetailsTable(string pOrderNumber, decimal pTaxPercentage, decimal pDeliveryTaxAmount, decimal pDiscountTaxAmount, decimal pDiscountAmount, decimal pDeliveryAmount)
        {
            // One colour value is used for every header cell's background and text in this table.
            string loColorWhite = "##000000";
            string loStartTable = "<table border=\"0\" cellpadding=\"3\" cellspacing=\"1\" style=\"table-layout: fixed; /*newFontSize*/  width:100%\">";
            loStartTable = loStartTable + "<tbody>";
            loStartTable = loStartTable + "<tr>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; width:14%\"><span style=\"color:" + loColorWhite + "\">Item</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; width:36%\"><span style=\"color:" + loColorWhite + "\">Description</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; font-family: Arial, Helvetica, sans-serif; text-align:center; vertical-align:middle; width:5%\"><span style=\"color:" + loColorWhite + "\">Units</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; width:16%\"><span style=\"color:" + loColorWhite + "\">Tax</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; width:16%\"><span style=\"color:" + loColorWhite + "\">Amount</span></th>";
            loStartTable = loStartTable + "</tr>";

            decimal lnRowTax = 0;
            decimal lnDetailTotal = 0;
            decimal lnTotal = 0;
            decimal lnRowTaxAmount = 0;

            // Order lines are loaded by order number, and the tax percentage is passed through to
            // the loader as well.
            List<Structs.PurchaseOrderTableInfo> lnPurchaseOrderTableDetails = PurchaseOrderDetails.GetExistingPurchaseOrderTableInfo(pOrderNumber, false, pTaxPercentage);
            foreach (Structs.PurchaseOrderTableInfo polnPurchaseOrder in lnPurchaseOrderTableDetails)
            {
                lnRowTaxAmount = polnPurchaseOrder.ExclVat ? 0 : polnPurchaseOrder.TotalIncl - (polnPurchaseOrder.TotalIncl / (1 + (pTaxPercentage / 100)));
                loStartTable = loStartTable + "<tr>";
                loStartTable = loStartTable + getTableData(SdhProducts.GetProductName(polnPurchaseOrder.ProductID), true, "left", 1);
                loStartTable = loStartTable + getTableData(SdhProducts.GetProductDescription(polnPurchaseOrder.ProductID), true, "left", 1);
                loStartTable = loStartTable + getTableData(polnPurchaseOrder.UnitsOrdered.ToString(), true, "center", 1);
                // The custom format puts the venue symbol in front of a grouped two-decimal
                // number. For example, 1234.5 with symbol "$" gives "$1,234.50" under a culture
                // with comma grouping and a point decimal.
                loStartTable = loStartTable + getTableData(lnRowTaxAmount.ToString(SdlCache.ActiveVenue.CurrencySymbol + "##,###0.00"), true, "right", 1);
                loStartTable = loStartTable + getTableData(polnPurchaseOrder.TotalIncl.ToString(SdlCache.ActiveVenue.CurrencySymbol + "##,###0.00"), true, "right", 1);
                loStartTable = loStartTable + "</tr>";

                // A non-empty remark adds a second row that shows the remark, prefixed with " **
                // ", in the description column and leaves the other cells blank.
                if (!string.IsNullOrEmpty(polnPurchaseOrder.Remarks))
                {
                    loStartTable = loStartTable + "<tr>";
                    loStartTable = loStartTable + getTableData("", true, "left", 1);
                    loStartTable = loStartTable + getTableData(" ** " + polnPurchaseOrder.Remarks, true, "left", 1);
                    loStartTable = loStartTable + getTableData("", true, "center", 1);
                    loStartTable = loStartTable + getTableData("", true, "right", 1);
                    loStartTable = loStartTable + getTableData("", true, "right", 1);
                    loStartTable = loStartTable + "</tr>";
                }

                lnDetailTotal = lnDetailTotal + polnPurchaseOrder.TotalExcl;
                lnTotal = lnTotal + polnPurchaseOrder.TotalIncl;
                lnRowTax = lnRowTax + lnRowTaxAmount;
            }

            // Delivery tax is added to and discount tax taken from the summed line tax. The order
            // total gets delivery and discount the same way: lines of 115 plus delivery 20 minus
            // discount 10 give 125.
            lnRowTax = lnRowTax + pDeliveryTaxAmount - pDiscountTaxAmount;
            lnTotal = lnTotal + pDeliveryAmount - pDiscountAmount;

            loStartTable = loStartTable + "<tr>";
            loStartTable = loStartTable + "<th colspan=\"3\" style=\"background-color:" + loColorWhite + "\"></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">Subtotal:</span></th>";
            // Summary rows format through CurrenceyFormat with the constructor's venue snapshot,
            // not with the row format string.
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">" + lnDetailTotal.CurrenceyFormat(mActiveVenue.CurrencySymbol) + "</span></th>";
            loStartTable = loStartTable + "</tr>";


            loStartTable = loStartTable + "<tr>";
            loStartTable = loStartTable + "<th colspan=\"3\" style=\"background-color:" + loColorWhite + "\"></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">Delivery:</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">" + pDeliveryAmount.CurrenceyFormat(mActiveVenue.CurrencySymbol) + "</span></th>";
            loStartTable = loStartTable + "</tr>";

            loStartTable = loStartTable + "<tr>";
            loStartTable = loStartTable + "<th colspan=\"3\" style=\"background-color:" + loColorWhite + "\"></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">Discount:</span></th>";
            // The discount is negated before formatting so it reads as a deduction; a discount of
            // 10 is shown as minus 10.
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">" + (-pDiscountAmount).CurrenceyFormat(mActiveVenue.CurrencySymbol) + "</span></th>";
            loStartTable = loStartTable + "</tr>";

            loStartTable = loStartTable + "<tr>";
            loStartTable = loStartTable + "<th colspan=\"3\" style=\"background-color:" + loColorWhite + "\"></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">Total Tax:</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">" + lnRowTax.CurrenceyFormat(mActiveVenue.CurrencySymbol) + "</span></th>";
            loStartTable = loStartTable + "</tr>";

            loStartTable = loStartTable + "<tr>";
            loStartTable = loStartTable + "<th colspan=\"3\" style=\"background-color:" + loColorWhite + "\"></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">Total Order:</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">" + lnTotal.CurrenceyFormat(mActiveVenue.CurrencySymbol) + "</span></th>";
            loStartTable = loStartTable + "</tr>";

            loStartTable = loStartTable + "</tbody>";
            loStartTable = loStartTable + "</table>";

            return loStartTable;
        }

        /// <summary>
        /// Builds the six-column layout: item, quantity, measurement, inclusive total, tax and
        /// exclusive total. Here line tax is the inclusive total minus the exclusive total, not a
        /// value backed out of the percentage, and it is zero for ExclVat lines. The subtotal sums
        /// the exclusive totals, and the total tax row adds delivery tax less discount tax.
        /// </summary>
        string getPODetails2Table(string pOrderNumber, decimal pTaxPercentage, decimal pDeliveryTaxAmount, decimal pDiscountTaxAmount, decimal pDiscountAmount, decimal pDeliveryAmount)
        {
            string loColorWhite = "##000000";

            string loStartTable = "<table border=\"0\" cellpadding=\"3\" cellspacing=\"1\" style=\"table-layout: fixed; /*newFontSize*/  width:100%\">";
            loStartTable = loStartTable + "<tbody>";
            loStartTable = loStartTable + "<tr>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; width:25%\"><span style=\"color:" + loColorWhite + "\">Item</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; font-family: Arial, Helvetica, sans-serif; text-align:center; vertical-align:middle; width:9%\"><span style=\"color:" + loColorWhite + "\">Qty</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; width:18%\"><span style=\"color:" + loColorWhite + "\">Measurement</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; width:16%\"><span style=\"color:" + loColorWhite + "\">Total (Incl.)</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; width:16%\"><span style=\"color:" + loColorWhite + "\">Tax</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; width:16%\"><span style=\"color:" + loColorWhite + "\">Total (Excl.)</span></th>";
            loStartTable = loStartTable + "</tr>";

            decimal lnRowTax = 0;
            decimal lnDetailTotal = 0;
            decimal lnTotal = 0;
            decimal lnRowTaxAmount = 0;
            List<Structs.PurchaseOrderTableInfo> lnPurchaseOrderTableDetails = PurchaseOrderDetails.GetExistingPurchaseOrderTableInfo(pOrderNumber, false, pTaxPercentage);
            foreach (Structs.PurchaseOrderTableInfo polnPurchaseOrder in lnPurchaseOrderTableDetails)
            {
                // The measurement name follows the product's measurement type. Volume and weight
                // look up the unit name by ID in the cached lists and fall back to "Litre" or
                // "Kilogram" when the ID is zero or less or the name is "Unspecified". Any other
                // type shows "Units".
                int loMeasurementID = SdhProduct.GetProductMeasurmentID(polnPurchaseOrder.ProductID);
                string loMeasurement = "";
                switch (SdlCache.GetProductMeasurementType(polnPurchaseOrder.ProductID))
                {
                    case Enums.MeasurementTypes.Volume:
                        loMeasurement = loMeasurementID > 0 ? SdlCache.ProductVolumes.Find(V => V.VolumeID == loMeasurementID).Name.ToString() : "Litre";
                        if (loMeasurement == "Unspecified")
                            loMeasurement = "Litre";
                        break;
                    case Enums.MeasurementTypes.Weight:
                        loMeasurement = loMeasurementID > 0 ? SdlCache.ProductWeights.Find(W => W.WeightID == loMeasurementID).Name.ToString() : "Kilogram";
                        if (loMeasurement == "Unspecified")
                            loMeasurement = "Kilogram";
                        break;
                    default:
                        loMeasurement = "Units";
                        break;
                }

                // For example, 115 inclusive and 100 exclusive give a tax of 15.
                lnRowTaxAmount = polnPurchaseOrder.ExclVat ? 0 : polnPurchaseOrder.TotalIncl - polnPurchaseOrder.TotalExcl;

                loStartTable = loStartTable + "<tr>";
                loStartTable = loStartTable + getTableData(SdhProducts.GetProductName(polnPurchaseOrder.ProductID), true, "left", 1);
                loStartTable = loStartTable + getTableData(polnPurchaseOrder.UnitsOrdered.ToString(), true, "center", 1);
                loStartTable = loStartTable + getTableData(loMeasurement.ToString(), true, "left", 1);
                loStartTable = loStartTable + getTableData(polnPurchaseOrder.TotalIncl.ToString(SdlCache.ActiveVenue.CurrencySymbol + "##,###0.00"), true, "right", 1);
                loStartTable = loStartTable + getTableData(lnRowTaxAmount.ToString(SdlCache.ActiveVenue.CurrencySymbol + "##,###0.00"), true, "right", 1);
                loStartTable = loStartTable + getTableData(polnPurchaseOrder.TotalExcl.ToString(SdlCache.ActiveVenue.CurrencySymbol + "##,###0.00"), true, "right", 1);
                loStartTable = loStartTable + "</tr>";

                // lnTotal holds the exclusive sum shown as the subtotal; lnDetailTotal is filled
                // only below, as the order total.
                lnTotal = lnTotal + polnPurchaseOrder.TotalExcl;
                lnRowTax = lnRowTax + lnRowTaxAmount;
            }

            // From here lnRowTax includes delivery tax less discount tax, and the order total
            // below takes that part back out before adding delivery less discount.
            lnRowTax = lnRowTax + pDeliveryTaxAmount - pDiscountTaxAmount;
            loStartTable = loStartTable + "<tr>";
            loStartTable = loStartTable + "<th colspan=\"4\" style=\"background-color:" + loColorWhite + "\"></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">Subtotal:</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">" + lnTotal.CurrenceyFormat(mActiveVenue.CurrencySymbol) + "</span></th>";
            loStartTable = loStartTable + "</tr>";

            loStartTable = loStartTable + "<tr>";
            loStartTable = loStartTable + "<th colspan=\"4\" style=\"background-color:" + loColorWhite + "\"></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">Delivery:</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">" + pDeliveryAmount.CurrenceyFormat(mActiveVenue.CurrencySymbol) + "</span></th>";
            loStartTable = loStartTable + "</tr>";

            loStartTable = loStartTable + "<tr>";
            loStartTable = loStartTable + "<th colspan=\"4\" style=\"background-color:" + loColorWhite + "\"></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">Discount:</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">" + (-pDiscountAmount).CurrenceyFormat(mActiveVenue.CurrencySymbol) + "</span></th>";
            loStartTable = loStartTable + "</tr>";

            loStartTable = loStartTable + "<tr>";
            loStartTable = loStartTable + "<th colspan=\"4\" style=\"background-color:" + loColorWhite + "\"></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">Total Tax:</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">" + lnRowTax.CurrenceyFormat(mActiveVenue.CurrencySymbol) + "</span></th>";
            loStartTable = loStartTable + "</tr>";

            // The order total is rebuilt from parts. For example, subtotal 100 + line tax 15 +
            // (delivery 20 - discount 10) gives 125.
            lnDetailTotal = lnTotal + (lnRowTax - pDeliveryTaxAmount + pDiscountTaxAmount) + (pDeliveryAmount - pDiscountAmount);
            loStartTable = loStartTable + "<tr>";
            loStartTable = loStartTable + "<th colspan=\"4\" style=\"background-color:" + loColorWhite + "\"></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">Total Order:</span></th>";
            loStartTable = loStartTable + "<th style=\"background-color:" + loColorWhite + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + loColorWhite + "\">" + lnDetailTotal.CurrenceyFormat(mActiveVenue.CurrencySymbol) + "</span></th>";
            loStartTable = loStartTable + "</tr>";

            loStartTable = loStartTable + "</tbody>";

            loStartTable = loStartTable + "</table>";

            return loStartTable;
        }

        /// <summary>
        /// Fills only one of the two detail tokens. If the text contains "[Details]", the
        /// five-column table is used and any "[Details2]" is left as it is; otherwise "[Details2]"
        /// gets the six-column table. Errors are logged and the text comes back without a table.
        /// </summary>
        public string DoPurchaseOrderBookmarks(string pHtmlText, string pOrderNumber, decimal pTaxPercentage, decimal pDeliveryTaxAmount, decimal pDiscountTaxAmount, decimal pDiscountAmount, decimal pDeliveryAmount)
        {
            try
            {
                if (pHtmlText.Contains("[Details]"))
                {
                    pHtmlText = pHtmlText.Replace("[Details]", getPODetailsTable(pOrderNumber, pTaxPercentage, pDeliveryTaxAmount, pDiscountTaxAmount, pDiscountAmount, pDeliveryAmount));
                }
                else if (pHtmlText.Contains("[Details2]"))
                {
                    pHtmlText = pHtmlText.Replace("[Details2]", getPODetails2Table(pOrderNumber, pTaxPercentage, pDeliveryTaxAmount, pDiscountTaxAmount, pDiscountAmount, pDeliveryAmount));
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
            }
            return pHtmlText;
        }

        /// <summary>
        /// Builds a pre-check-in link on the self-service site for the current environment and puts
        /// it in place of every PreCheckIn word. The base address is chosen by environment, and any
        /// value not listed goes to the live address. The username parameter is the login name of
        /// the first active super user in the order LoadAllSuperUsers returns. With no active super
        /// user, the text is returned unchanged and the word stays.
        /// </summary>
        string getCheckInUrl(string pText, SdhReservation pRes, int pContactID)
		{
            Enums.Environment loEnv = SdlVenueInfo.GetEnvironment();

            const string localUrl = "https://localhost:50868/self-service";
            const string serverUrlDebug = "https://internal.corp.example/WEBAppsDemo/self-service";
            const string serverUrlLiveDebug = "https://debugwebapps.services.example/self-service";
            const string serverUrlInternalLive = "https://apps.services.example/self-service";
            const string serverUrlInternalBeta = "https://internal.corp.example/WEBAppsBeta/self-service";

            // The local address is the starting value; the switch below overwrites it in every
            // case.
            string lsUrl = localUrl;
            switch (loEnv)
            {
                case Enums.Environment.Local:
                    lsUrl = localUrl;
                    break;
                case Enums.Environment.Demo:
                    lsUrl = serverUrlDebug;
                    break;
                case Enums.Environment.Debug:
                    lsUrl = serverUrlLiveDebug;
                    break;
                case Enums.Environment.Live:
                    lsUrl = serverUrlInternalLive;
                    break;
                case Enums.Environment.Beta:
                    lsUrl = serverUrlInternalBeta;
                    break;
                default:
                    lsUrl = serverUrlInternalLive;
                    break;
            }


            List<SdlUser> users = SdlUsers.LoadAllSuperUsers().Where(U => U.IsActive).ToList();
            
            if (users != null && users.Count > 0)
            {

                string loCheckInUrl = "<span>Click <a href='" + lsUrl;

                string venueID = "venueID=" + SdlCache.ActiveVenue.VenueID.ToString();
                string userName = "username=" + users[0].LoginName.ToString();
                string resID = "resID=" + pRes.ReservationID.ToString();
                string contactId = "contactID=" + pContactID.ToString();
                string isPreCheckIn = "isPreCheckIn=1";
                // The query order is venueID, username, resID, contactID and isPreCheckIn=1, and
                // the values are appended without escaping.
                string loPreCheckInRates = loCheckInUrl + "?" + venueID + "&" + userName + "&" + resID +"&"+ contactId +"&"+ isPreCheckIn + "'><u>Pre-Check-In Now</u></a></span>";
                pText = pText.Replace("PreCheckIn", loPreCheckInRates);
            }


            return pText;
        }

        /// <summary>
        /// Statement entry point. It fills "[Statement]" and "[Statement2]" from the same
        /// transactions and totals, and "[Messages]" with invoice ID -1. With no debtor it returns
        /// before the pay links, leaving PayAccount and PayDeposit in the text. Otherwise the links
        /// are built as in DoBookmarks, but only in pText and with the debtor's account as the
        /// payer.
        /// </summary>
        public string DoStatementBookmarks(string pText, Enums.HTMLDocType pHTMLDocType, SdhReservation pRes, List<SdhTransaction.sTransDispInfo> pTrans, decimal pBalance, decimal pUnAllocated, SdhDebtor pDebtor, DateTime pStartDate, DateTime pEndDate, SdhHTMLDoc.StatementType pStatementType)
        {
            pText = pText.Replace("[Statement]", getStatementTransactions(pHTMLDocType, pTrans, pBalance, pUnAllocated, pDebtor, pStartDate, pEndDate, pStatementType));
            pText = pText.Replace("[Statement2]", getAgedStatementTransactions(pHTMLDocType, pTrans, pBalance, pUnAllocated, pDebtor, pStartDate, pEndDate, pStatementType));
            pText = pText.Replace("[Messages]", getMessages(pHTMLDocType, pRes, -1));
            if (pDebtor == null)
                return pText;

            try
            {
                // accid is the debtor's account; the reservation's contact is sent as cntid only
                // when that account ID is zero or less.
                string fullUrl = SdlCache.GetBankingGETUrl() + "?description=" + getReference("Payment", pRes.ReservationID) + "&resid=" + pRes.ReservationID.ToString() + "&accid=" + pDebtor.AccountID.ToString() + "&cntid=" + (pDebtor.AccountID > 0 ? -1 : pRes.ContactID).ToString() + "&download=false&venueid=" + SdlCache.ActiveVenue.VenueID.ToString();
                fullUrl = fullUrl.ToString().Replace(" ", "%20");

                string amountPart = string.Empty;
                // A zero balance leaves out the amount parameter, so the link carries no preset
                // amount, the same as in DoBookmarks.
                decimal balance = getBalance(pTrans);
                if (!SdlCache.IsZero(balance))
                {
                    amountPart = "&amount=" + balance.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                }

                pText = pText.Replace("PayAccount", "<span>Click <a href='" + fullUrl + amountPart + "'><u>Here</u></a></span>");

                // A deposit of zero or less removes the PayDeposit word instead of linking to a
                // zero payment.
                if (pRes.DepositAmount <= 0)
                {
                    pText = pText.Replace("PayDeposit", "");
                }
                else
                {
                    fullUrl = SdlCache.GetBankingGETUrl() + "?description=" + getReference("Deposit", pRes.ReservationID) + "&resid=" + pRes.ReservationID.ToString() + "&accid=" + pRes.AgentID.ToString() + "&cntid=" + (pRes.AgentID > 0 ? -1 : pRes.ContactID).ToString() + "&download=false&venueid=" + SdlCache.ActiveVenue.VenueID.ToString();
                    fullUrl = fullUrl.ToString().Replace(" ", "%20");

                    amountPart = "&amount=" + pRes.DepositAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                    pText = pText.Replace("PayDeposit", "<span>Click <a href='" + fullUrl + amountPart + "'><u>Here</u></a></span>");
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and both link words are removed, so the statement
                // shows neither raw tokens nor a partial link.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                pText = pText.Replace("PayAccount", "");
                pText = pText.Replace("PayDeposit", "");
            }

            return pText;
        }

        /// <summary>
        /// Sums transaction amounts to get the balance for the pay link. If the venue has
        /// InvoiceStandardSummary set, each line's levies are added too: amounts 100 and 50, with
        /// levies of 10 on the second, give 160 instead of 150. A null list gives 0, which makes
        /// callers leave out the amount parameter.
        /// </summary>
        private decimal getBalance(List<SdhTransaction.sTransDispInfo> pTrans)
        {
            decimal balance = 0;
            if (pTrans != null)
            {
                if (SdlCache.ActiveVenue.InvoiceStandardSummary)
                {
                    foreach (SdhTransaction.sTransDispInfo loTran in pTrans)
                    {
                        balance += loTran.mAmount + loTran.mLevies;
                    }
                }
                else
                {
                    foreach (SdhTransaction.sTransDispInfo loTran in pTrans)
                    {
                        balance += loTran.mAmount;
                    }
                }
            }
            return balance;
        }
    }
}
