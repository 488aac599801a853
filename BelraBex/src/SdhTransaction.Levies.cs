/*
 * Handles levies and ledger work for SdhTransaction. It picks the default terminal a transaction
 * books to from the active POS revenue centres, builds unsaved levy transactions from a source
 * transaction's rate or package, and later saves them linked to that source. It also moves group
 * reservation transactions between the group reservation and each original room, and reads
 * reservation balances, refund lines and a debtor's uninvoiced lines from SdTransactions.
 * GenerateLevyTrans splits the levy shares off the caller's amount and returns the new levy rows.
 * saveLevyTransactions then stamps this instance's mLevyTrans with the saved source ID and
 * rebuilds mAmountInclLevies. Each query opens its own handler from DatabaseHandler and disposes
 * it when its using block ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using BaseClasses;
using System.Windows.Forms;

namespace BelraBex
{
    public partial class SdhTransaction
    {
        /// <summary>
        /// Returns the RevGroup of the POS terminal whose TerminalNo matches this transaction's
        /// POSTerminalIDs. getRevenueAllocationID compares this value against PosRevenueID. The
        /// result is 0 when no terminal row is found.
        /// </summary>
        private int GetPosRevenueID()
        {
            int posRevID = 0;

            DataSet ds = new DataSet();

            //Cost Category is furthermore linked to POSRevenueCentreID.
            //The POS Terminals can be reconfigured -> we need to select RevGroup from SdPosTerminals where the TerminalNo is equal to the TerminalNo on the transaction we are 
            //adding this new  levy  to.
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // The inner query looks up the stored transaction by this.TransactionID. A
                // TransactionID with no row in SdTransactions gives an empty result, so the method
                // returns 0.
                string sql = "SELECT RevGroup FROM SdPosTerminals WHERE TerminalNo = (SELECT POSTerminalIDs FROM SdTransactions WHERE TransactionID = " + this.TransactionID.ToString() + ")";

                db.CreateCommand(sql, null);
                using (DbDataAdapter dbda = db.CreateAdapter())
                {
                    dbda.Fill(ds);
                }
            }

            DataTable dt = new DataTable();
            if (ds != null && ds.Tables != null)
            {
                dt = ds.Tables[0];
            }

            if (dt.Rows != null)
            {
                // When several terminal rows match, each one overwrites posRevID, so the last row
                // read is the one returned.
                foreach (DataRow dr in dt.Rows)
                {
                    posRevID = Convert.ToInt32(dr[0]);
                }
            }

            return posRevID;
        }

        /// <summary>
        /// Chooses one of the default terminal numbers Acc, Conf or POSAdmin from the active
        /// revenue centres and the transaction's PosTabID, TerminalID and ConfResID. It writes the
        /// choice back into this.TerminalID and also returns it. When no active centre exists,
        /// TerminalID is returned untouched.
        /// </summary>
        private string getRevenueAllocationID()
        {
            List<PosRevenueStruct> posRevCentres = new List<PosRevenueStruct>();
            DataSet ds = new DataSet();

            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // Only active centres are loaded. Every lookup below therefore fails to match an
                // inactive centre, even when that centre's ID is asked for.
                string sql = "SELECT POSRevenueID,Name,IsActive,Accomodation,Conference,POS FROM SdlPOSRevenueCentres WHERE IsActive=" + DatabaseHandler.SQLBoolean(true);

                db.CreateCommand(sql, null);
                using (DbDataAdapter dbda = db.CreateAdapter())
                {
                    dbda.Fill(ds);
                }
            }

            DataTable dt = new DataTable();
            if (ds != null && ds.Tables != null)
            {
                dt = ds.Tables[0];
            }

            if (dt.Rows != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    PosRevenueStruct posRev = new PosRevenueStruct();

                    posRev.PosRevenueID = Convert.ToInt32(dr[0]);
                    posRev.Name = Convert.ToString(dr[1]);
                    posRev.IsActive = Convert.ToBoolean(dr[2]);
                    posRev.Accomodation = Convert.ToBoolean(dr[3]);
                    posRev.Conference = Convert.ToBoolean(dr[4]);
                    posRev.POS = Convert.ToBoolean(dr[5]);
                    posRevCentres.Add(posRev);
                }
            }

            // Branches are tried in order: a POS tab with a terminal, then Acc, then Conf, then a
            // POS tab without a terminal, then an empty terminal. Only the first branch that
            // matches runs.
            if (posRevCentres.Count > 0)
            {
                // A POS tab on a real terminal follows the revenue centre of that terminal. For
                // example, with PosTabID 5 and terminal "T2" whose RevGroup is 3, where centre 3
                // is accommodation but not conference, the terminal becomes POSAdmin.
                if (this.PosTabID > 0 && !String.IsNullOrEmpty(this.TerminalID))
                {
                    int revID = this.GetPosRevenueID();

                    PosRevenueStruct posRev = posRevCentres.Where(C => C.PosRevenueID == revID).FirstOrDefault();

                    // Only a matched centre with a positive ID changes the terminal. If the centre
                    // is both accommodation and conference, a conference reservation (ConfResID >
                    // 0) books to Conf and anything else books to Acc. Every other centre books to
                    // POSAdmin.
                    if (posRev.PosRevenueID > 0)
                    {
                        if (posRev.Accomodation && posRev.Conference)
                        {
                            if (this.ConfResID > 0)
                                this.TerminalID = Enums.DefaultTerminalNo.Conf.ToString();
                            else
                                this.TerminalID = Enums.DefaultTerminalNo.Acc.ToString();
                        }
                        else
                            this.TerminalID = Enums.DefaultTerminalNo.POSAdmin.ToString();
                    }
                }
                else if (this.TerminalID == Enums.DefaultTerminalNo.Acc.ToString())
                {
                    // An Acc terminal is checked against the centre with ID 1. If that centre is
                    // accommodation, the terminal stays Acc. If it is only conference, the
                    // terminal switches to Conf for a conference reservation. If it is neither,
                    // nothing changes.
                    PosRevenueStruct posRev = posRevCentres.Where(C => C.PosRevenueID == 1).FirstOrDefault();

                    if (posRev.Accomodation)
                        this.TerminalID = Enums.DefaultTerminalNo.Acc.ToString();
                    else if (posRev.Conference)
                    {
                        if (this.ConfResID > 0)
                            this.TerminalID = Enums.DefaultTerminalNo.Conf.ToString();
                        else
                            this.TerminalID = Enums.DefaultTerminalNo.Acc.ToString();
                    }
                }
                else if (this.TerminalID == Enums.DefaultTerminalNo.Conf.ToString())
                {
                    // A Conf terminal is checked against the centre with ID 1. If that centre is
                    // accommodation, the product type decides: a getProductTypeTypeID() of 0 gives
                    // Acc, anything else keeps Conf. If the centre is not accommodation, the
                    // terminal is set to Conf.
                    PosRevenueStruct posRev = posRevCentres.Where(C => C.PosRevenueID == 1).FirstOrDefault();

                    if (posRev.Accomodation)
                    {
                        if (this.getProductTypeTypeID() == 0)
                            this.TerminalID = Enums.DefaultTerminalNo.Acc.ToString();
                        else
                            this.TerminalID = Enums.DefaultTerminalNo.Conf.ToString();
                    }
                    else
                        this.TerminalID = Enums.DefaultTerminalNo.Conf.ToString();

                }
                else if (this.PosTabID > 0)
                {
                    // This branch is reached only when TerminalID is empty, because a POS tab with
                    // a terminal was handled by the first branch.
                    this.TerminalID = Enums.DefaultTerminalNo.POSAdmin.ToString();
                }
                else if (String.IsNullOrEmpty(this.TerminalID))
                {
                    // A transaction with no POS tab and no terminal falls back to the Acc
                    // terminal.
                    this.TerminalID = Enums.DefaultTerminalNo.Acc.ToString();
                }

            }
            return this.TerminalID;
        }

        /// <summary>
        /// Saves every levy held in mLevyTrans against the saved source transaction and recomputes
        /// mAmountInclLevies as mAmount plus every non-Incent levy amount. For example, mAmount 100
        /// with levies of 10 (TaxExclusive) and 5 (Incent) gives 110. The method does nothing when
        /// no levies exist or when the source ID is not positive.
        /// </summary>
        private void saveLevyTransactions(int pSourceTransactionID, bool pIsCashSale, bool pIsQuote, int pActiveUserID, string pTerminalID, string pPosTerminalID, DateTime pDateCreated)
        {
            if (this.mLevyTrans == null) return;
            if (this.mLevyTrans.Count <= 0) return;
            if (pSourceTransactionID <= 0) return;

            // The total is reset to mAmount first, so calling the method again does not add the
            // levies twice.
            this.mAmountInclLevies = this.mAmount;

            for (int i = 0; i < this.mLevyTrans.Count; i++)
            {
                // LevySource_TransactionID is what ChangeGroupAllocation uses to pair a levy with
                // its source transaction. The terminal values are stamped on each levy before it
                // is saved.
                this.mLevyTrans[i].LevySource_TransactionID = pSourceTransactionID;
                this.mLevyTrans[i].TerminalID = pTerminalID;
                this.mLevyTrans[i].POSTerminalID = pPosTerminalID;
               
                // A quote stores each levy with InsertQuote. Otherwise each levy goes through
                // doSave with the cash-sale flag and user passed in.
                if (pIsQuote)
                    this.mLevyTrans[i].InsertQuote(pDateCreated, this.mLevyTrans[i].AccountID, this.mLevyTrans[i].ReservationID, pActiveUserID);
                else
                    this.mLevyTrans[i].doSave(pDateCreated, this.mLevyTrans[i].AccountID, this.mLevyTrans[i].ReservationID, mLevyTrans[i].OriginalReservationID, -1, -1, pIsCashSale, false, false, false, pActiveUserID, true, false);
                    

                // Incent levies are saved but are not added to the inclusive amount.
                if (this.mLevyTrans[i].LevyRateType != (int)Enums.LevyRateType.Incent)
                    this.mAmountInclLevies = this.mAmountInclLevies + this.mLevyTrans[i].Amount;
            }
        }

        /// <summary>
        /// Convenience overload for callers that need only the levy list. It passes an amount of 0,
        /// so the negative-amount guard never stops it.
        /// </summary>
        public static List<SdhTransaction> GenerateLevyTrans(SdhTransaction pTran)
        {
            decimal amount = 0;
            decimal taxAmount = 0;
            return GenerateLevyTrans(pTran, ref amount, ref taxAmount);
        }

        /// <summary>
        /// Builds the levy transactions for pTran from its rate name levies, or failing that its
        /// package levies. It returns them as a list, or null when there are none. On the way out,
        /// pAmount holds the source amount after every non-Incent levy (and any inclusive levy tax)
        /// is removed, and pTaxAmount holds tax on that net amount at the source's original
        /// percentage. A negative net amount clamps both to 0. Non-TaxExclusive levies are computed
        /// in a first pass and TaxExclusive levies in a second.
        /// </summary>
        public static List<SdhTransaction> GenerateLevyTrans(SdhTransaction pTran, ref decimal pAmount, ref decimal pTaxAmount)
        {
            try{
                // Only the sign of the incoming pAmount is checked here. A negative value returns
                // null at once, and any other value is overwritten below.
                if (pAmount < 0) return null;

                pTaxAmount = pTran.Tax1;
                // The source's own tax percentage is kept here so the final tax is charged at that
                // rate on the net amount.
                decimal origPercent = (decimal)(pTran.Tax1Perc);

                //if we return additional transaction don't use _AmountIncLevies for future calcs as we already calc'ed it

                if (pTran.ValueChanged)
                {
                    pAmount = pTran.Amount;
                }
                else
                {
                    // An unchanged transaction starts from its stored inclusive amount when that
                    // is non-zero. A changed value always restarts from the plain Amount.
                    pAmount = pTran.AmountInclLevies != 0 ? pTran.AmountInclLevies : pTran.Amount;
                }

                SdhProduct product = SdhProducts.GetProduct(pTran.ProductID);
                if (product == null){ return null; }

                List<SdhTransaction> newTrans = new List<SdhTransaction>();
                SdhTransaction newTran;

                // A rate name takes precedence over a package. When neither is set, levies is
                // null, no branch below runs, and the method returns null with pAmount and
                // pTaxAmount only initialised.
                List<Structs.RateLevyInfo> levies = 
                    (pTran.RateNameID > 0) ? SdhLevies.GetLevies(pTran.RateNameID) :
                    (pTran.PackageID > 0) ? SdhLevies.GetLevies(pTran.PackageID) : null;

                bool boolIsLongStay = false;

                if (levies != null && levies.Count > 0)
                {
                    // These product-type taxes are used only to fill in the base percentage for a
                    // MarkupPerTax levy when the source carries no tax percentage.
                    List<Structs.TaxInfo> taxes = SdhTaxes.GetTaxInfos(product.ProductTypeID, pTran.ReservationID);

                    // singleMarkupElement makes the MarkupPerTax markup be computed only once.
                    // baseMarkup starts at the source Amount, and the first pass takes percentage
                    // levies from it. totalExcMarkup is a raw sum that only decides whether the
                    // TaxExclusive pass runs.
                    bool singleMarkupElement = false;
                    decimal markup = 0;
                    decimal baseMarkup = pTran.Amount;
                    decimal baseMarkupPerc = 0;
                    decimal totalExcMarkup = 0;
                    bool includeBaseTax = false;

                    //calculate all the element amounts
                    for (int levyIndex = 0; levyIndex < levies.Count; levyIndex++)
                    {
                        // Inactive levies are skipped, and so are accommodation-only levies on a
                        // non-accommodation product. The second pass repeats the same filter.
                        if ((SdhProducts.IsTypeNonAccommodation(product.ProductTypeID) && levies[levyIndex].mLevyInfo.mAccomOnly) || !levies[levyIndex].mLevyInfo.mIsActive) continue;

                        switch (levies[levyIndex].mLevyRateType)
                        {
                            case (int)Enums.LevyRateType.TaxExclusive:
                                // Raw mAmount values are summed whether the levy is a percentage
                                // or a fixed amount. The sum is only tested for being above zero.
                                totalExcMarkup = totalExcMarkup + (decimal)levies[levyIndex].mLevyInfo.mAmount;
                                break;

                            case (int)Enums.LevyRateType.MarkupPerTax:
                                // The first MarkupPerTax levy works out a combined markup with
                                // CalcTax on the source Amount, at the base tax percentage plus
                                // the summed levy percentages. That markup is then removed from
                                // baseMarkup, so later percentage levies are taken from the
                                // reduced base.
                                if (!singleMarkupElement)
                                {
                                    singleMarkupElement = true;
                                    baseMarkupPerc = (decimal)(pTran.Tax1Perc);

                                    decimal elementTotalPerc = 0;
                                    // A source with a zero tax percentage borrows the percentage
                                    // of the first product-type tax, but only if that tax is
                                    // active.
                                    if (SdlCache.IsZero(baseMarkupPerc))
                                    {
                                        //Tax percentage will have already been populated
                                        if ((taxes != null) && (taxes.Count > 0) && taxes[0].mIsActive)
                                        {
                                            baseMarkupPerc = SdhTaxes.GetTaxPercentage(taxes[0].mTaxID, pTran.RateNameID);
                                        }
                                    }

                                    if (levies[levyIndex].mLevyInfo.mAmountType == Enums.LevyAmountTypes.Percentage)
                                    {
                                        //tax on service charge includes levy percentages
                                        for (int elementTotalLoop = 0; elementTotalLoop < levies.Count; elementTotalLoop++)
                                        {
                                            elementTotalPerc = elementTotalPerc + (decimal)levies[elementTotalLoop].mLevyInfo.mAmount;
                                            if (!includeBaseTax)
                                            {
                                                List<Structs.TaxInfo> lstTaxInfo = levies[elementTotalLoop].mTaxes;
                                                if ((lstTaxInfo != null) && (lstTaxInfo.Count > 0) && lstTaxInfo[0].mIsActive)
                                                {
                                                    includeBaseTax = true;
                                                }
                                            }
                                        }
                                    }

                                    // includeBaseTax is used further down: when it is set, each
                                    // levy's own tax is added into its amount and removed from
                                    // pAmount.
                                    if (includeBaseTax)
                                        markup = CalcTax(pTran.Amount, baseMarkupPerc + elementTotalPerc);
                                    else
                                        markup = CalcTax(pTran.Amount, baseMarkupPerc + elementTotalPerc); // Tax Only

                                    //take this out of package price as it was included in the rate
                                    baseMarkup -= markup;
                                }
                                break;

                            case (int)Enums.LevyRateType.Incent:
                                break;
                        }


                        
                        // This pass handles every non-TaxExclusive levy. The markup set inside the
                        // switch is replaced here, so the lasting effect of a MarkupPerTax levy is
                        // the reduced baseMarkup. Example: with baseMarkup 200, a 10% levy gives a
                        // markup of 20.
                        if (levies[levyIndex].mLevyRateType != (int)Enums.LevyRateType.TaxExclusive)
                        {
                            if (levies[levyIndex].mLevyInfo.mAmountType == Enums.LevyAmountTypes.Percentage)
                            {
                                markup = (baseMarkup / 100) * (decimal)levies[levyIndex].mLevyInfo.mAmount;
                            }
                            else
                            {
                                // A transaction without an account is matched on its contact
                                // instead.
                                string filter = (pTran.AccountID <= 0 ? " AND ContactID=" + pTran.ContactID : " AND AccountID=" + pTran.AccountID);

                                // This check applies to a fixed-amount levy on an accommodation
                                // transaction moved from another reservation, when it did not come
                                // from a split. It counts uncancelled levy rows already
                                // transferred from that reservation with the same occupancy, date
                                // and account or contact. If any exist, the markup is set to -1,
                                // so no duplicate levy is made.
                                if (!pTran.FromSplit && (pTran.OriginalReservationID > 0 && SdlCache.IsAccommodation(pTran.ProductID)))
                                {
                                    if (SBase.Utils.CountRows("SdTransactions", pTran.DateEffective,
                                                                   " WHERE Adults=" + pTran.Adults
                                                                   + " AND Child1=" + pTran.Child1
                                                                   + " AND Child2=" + pTran.Child2
                                                                   + " AND Child3=" + pTran.Child3
                                                                   + " AND LevyID IS NOT NULL" 
                                                                   + " AND Cancel_TransactionID IS NULL"
                                                                   + " AND TransferedFrom_ReservationID=" + pTran.OriginalReservationID
                                                                   + " AND DateEffective=@DateEff" + filter, "@DateEff") > 0)
                                    {
                                        markup = -1;
                                    }
                                    else
                                        markup = (decimal)levies[levyIndex].mLevyInfo.mAmount;
                                }
                                else
                                    markup = (decimal)levies[levyIndex].mLevyInfo.mAmount;
                            }

                            // -1 is the skip signal. A markup of exactly 0 still produces a levy
                            // transaction.
                            if (markup >= 0)
                            {
                                // Incent levies are created but leave the source amount unchanged.
                                if (levies[levyIndex].mLevyRateType != (int)Enums.LevyRateType.Incent)
                                {
                                    pAmount = pAmount - markup;
                                }

                                // The levy is a product-less income line (ProductID -1, quantity
                                // 1). It copies the source's reservation, contact, account, rate,
                                // package, venue, room and POS details, so it posts alongside the
                                // source.
                                newTran = new SdhTransaction(Enums.TransactionTypes.Income);
                                newTran.LevyRateType = levies[levyIndex].mLevyRateType;
                                newTran.ProductID = -1;
                                newTran.Amount = markup;
                                newTran.DateEffective = pTran.DateEffective;
                                newTran.LevyID = levies[levyIndex].mLevyInfo.mLevyID;
                                newTran.Comments = levies[levyIndex].mLevyInfo.mDescription + " (" + product.Name + ")";
                                newTran.Quantity = 1;
                                newTran.ReservationID = pTran.ReservationID;
                                newTran.ContactID = pTran.ContactID;
                                newTran.AccountID = pTran.AccountID;
                                newTran.OriginalAccountID = pTran.OriginalAccountID;
                                newTran.OriginalReservationID = pTran.OriginalReservationID;
                                newTran.RateNameID = pTran.RateNameID;
                                newTran.PackageID = pTran.PackageID;
                                newTran.ConfResID = pTran.ConfResID;
                                newTran.UserID = pTran.UserID;
                                newTran.VenueID = pTran.VenueID;
                                newTran.Room_ProductID = pTran.Room_ProductID;
                                newTran.PosTabID = pTran.PosTabID;
                                newTran.IsPOSPrinted = pTran.IsPOSPrinted;
                                newTran.IsCashSale = pTran.IsCashSale;
                                newTran.POSTerminalID = pTran.POSTerminalID;
                                
                                List<Structs.TaxInfo> levyTaxes = levies[levyIndex].mTaxes;
                                // Only the first tax attached to the levy is used, and only when
                                // that tax is active.
                                if ((levyTaxes != null) && (levyTaxes.Count > 0) && levyTaxes[0].mIsActive)
                                {
                                    newTran.Tax1ID = levyTaxes[0].mTaxID;

                                    // With base tax included, the levy tax is added into the levy
                                    // amount and also removed from pAmount. For example, a markup
                                    // of 20 at 15% gives Tax1 3 and Amount 23, and pAmount drops
                                    // by a further 3. Otherwise CalcTax with the tax ID and rate
                                    // name sets Tax1, the long-stay flag and the label, and the
                                    // levy amount is left as it is.
                                    if (includeBaseTax)
                                    {
                                        newTran.Tax1 = newTran.Amount * (decimal)(levyTaxes[0].mPercentage / 100.0);
                                        newTran.Amount += newTran.Tax1;
                                        newTran.Tax1Perc = levyTaxes[0].mPercentage;
                                        newTran.IsLongStay = false;
                                        pAmount = pAmount - newTran.Tax1;
                                    }
                                    else
                                    {
                                        string label = newTran.TaxLabel;
                                        newTran.Tax1 = CalcTax(markup, levyTaxes[0].mTaxID, pTran.RateNameID, out boolIsLongStay, ref label, newTran.Quantity);
                                        newTran.TaxLabel = label;
                                        newTran.Tax1Perc = levyTaxes[0].mPercentage;
                                        newTran.IsLongStay = boolIsLongStay;
                                    }
                                }

                                newTrans.Add(newTran);
                            }
                        }
                    }

                    // Tax-exclusive levies are worked out in their own pass after the others.
                    if (totalExcMarkup > 0.0m)
                    {
                        // This pass takes percentages of the field mAmount, not of baseMarkup as
                        // reduced by the MarkupPerTax step.
                        baseMarkup = pTran.mAmount;

                        for (int levyIndex = 0; levyIndex < levies.Count; levyIndex++)
                        {
                            if ((SdhProducts.IsTypeNonAccommodation(product.ProductTypeID) && levies[levyIndex].mLevyInfo.mAccomOnly) || !levies[levyIndex].mLevyInfo.mIsActive) continue;
                            // Only TaxExclusive levies are handled here, because the first pass
                            // skipped them.
                            if (levies[levyIndex].mLevyRateType != (int)Enums.LevyRateType.TaxExclusive) continue;

                            if (levies[levyIndex].mLevyInfo.mAmountType == Enums.LevyAmountTypes.Percentage)
                            {
                                markup = (baseMarkup / 100) * (decimal)levies[levyIndex].mLevyInfo.mAmount;
                            }
                            else
                            {
                                string filter = (pTran.AccountID <= 0 ? " AND ContactID=" + pTran.ContactID : " AND AccountID=" + pTran.AccountID);

                                if (!pTran.FromSplit && (pTran.OriginalReservationID > 0 && SdlCache.IsAccommodation(pTran.ProductID)))
                                {
                                    // This applies the same duplicate-transfer check as the first
                                    // pass: an existing transferred levy row sets the markup to
                                    // -1, and the levy is skipped.
                                    if (SBase.Utils.CountRows("SdTransactions", pTran.DateEffective,
                                                                   " WHERE Adults=" + pTran.Adults
                                                                   + " AND Child1=" + pTran.Child1
                                                                   + " AND Child2=" + pTran.Child2
                                                                   + " AND Child3=" + pTran.Child3
                                                                   + " AND LevyID IS NOT NULL"
                                                                   + " AND Cancel_TransactionID IS NULL"
                                                                   + " AND TransferedFrom_ReservationID=" + pTran.OriginalReservationID
                                                                   + " AND DateEffective=@DateEff" + filter, "@DateEff") > 0)
                                    {
                                        markup = -1;
                                    }
                                    else
                                        markup = (decimal)levies[levyIndex].mLevyInfo.mAmount;
                                }
                                else
                                    markup = (decimal)levies[levyIndex].mLevyInfo.mAmount;
                            }

                            if (markup >= 0)
                            {
                                if (levies[levyIndex].mLevyRateType != (int)Enums.LevyRateType.Incent)
                                {
                                    pAmount = pAmount - markup;
                                }

                                newTran = new SdhTransaction(Enums.TransactionTypes.Income);
                                newTran.LevyRateType = levies[levyIndex].mLevyRateType;
                                newTran.ProductID = -1;
                                newTran.Amount = markup;
                                newTran.DateEffective = pTran.DateEffective;
                                newTran.LevyID = levies[levyIndex].mLevyInfo.mLevyID;
                                newTran.Comments = levies[levyIndex].mLevyInfo.mDescription + " (" + product.Name + ")";
                                newTran.Quantity = 1;
                                newTran.ReservationID = pTran.ReservationID;
                                newTran.ContactID = pTran.ContactID;
                                newTran.AccountID = pTran.AccountID;
                                newTran.OriginalAccountID = pTran.OriginalAccountID;
                                newTran.OriginalReservationID = pTran.OriginalReservationID;
                                newTran.RateNameID = pTran.RateNameID;
                                newTran.PackageID = pTran.PackageID;
                                newTran.ConfResID = pTran.ConfResID;
                                newTran.UserID = pTran.UserID;
                                newTran.VenueID = pTran.VenueID;
                                newTran.Room_ProductID = pTran.Room_ProductID;
                                newTran.PosTabID = pTran.PosTabID;
                                newTran.IsPOSPrinted = pTran.IsPOSPrinted;
                                newTran.IsCashSale = pTran.IsCashSale;
                                newTran.POSTerminalID = pTran.POSTerminalID;

                                List<Structs.TaxInfo> levyTaxes = levies[levyIndex].mTaxes;
                                // In this pass the levy tax is always computed by CalcTax and is
                                // never added into the levy amount.
                                if ((levyTaxes != null) && (levyTaxes.Count > 0) && levyTaxes[0].mIsActive)
                                {
                                    string label = newTran.TaxLabel;
                                    newTran.Tax1ID = levyTaxes[0].mTaxID;
                                    newTran.Tax1 = CalcTax(markup, levyTaxes[0].mTaxID, pTran.RateNameID, out boolIsLongStay, ref label, newTran.Quantity);
                                    newTran.Tax1Perc = levyTaxes[0].mPercentage;
                                    newTran.IsLongStay = boolIsLongStay;
                                    newTran.TaxLabel = label;
                                }
                                newTrans.Add(newTran);
                            }
                        }
                    }

                    // The tax is charged on the net amount at the original percentage. For
                    // example, with Amount 230 and a single 10% levy, the markup is 23 and pAmount
                    // becomes 207, so pTaxAmount = CalcTax(207, Tax1Perc).
                    pTaxAmount = CalcTax(pAmount, origPercent);
                    if (newTrans.Count > 0)
                    {
                        // The caller receives a new list holding the same levy transaction
                        // objects.
                        List<SdhTransaction> markupFees = new List<SdhTransaction>();
                        for (int levyIndex = 0; levyIndex < newTrans.Count; levyIndex++)
                        {
                            markupFees.Add(newTrans[levyIndex]);
                        }

                        // A net amount below zero is clamped to 0, and so is the tax, before the
                        // levies are returned.
                        if (pAmount < 0)
                            pAmount = pTaxAmount = 0;
                        
                        return markupFees;
                    }
                    else
                    {
                        // This applies the same clamp when every levy was filtered out or skipped.
                        // The method then falls through and returns null.
                        if (pAmount < 0)
                            pAmount = pTaxAmount = 0;
                    }
                }
                else if (levies != null)
                {
                    // An empty levy list also clamps a negative amount and then returns null.
                    if (pAmount < 0)
                        pAmount = pTaxAmount = 0;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and then rethrown wrapped with a fixed message, keeping
                // the original as the inner exception.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                throw new Exception("Error generating levy transactions", ex);
            }
           
            return null;
        }

        /// <summary>
        /// This overload does nothing for a reservation that has no group folio. Otherwise it loads
        /// the group's transactions and reallocates them using the reservation's ChargeMaster
        /// setting.
        /// </summary>
        public static void ChangeGroupAllocation(SdhReservation pRes, int pActiveUserID)
        {
            if (pRes.GroupReservationFolio <= 0) return;
            List<SdhTransaction> pTransList = GetResGroupTrans(pRes.GroupReservationFolio, true);

            SdhTransaction.ChangeGroupAllocation(pRes.GroupReservationFolio, pRes.ChargeMaster, pTransList, pActiveUserID);
        }

        /// <summary>
        /// This overload is like the previous one, but is given the group reservation ID and
        /// charge-master flag directly.
        /// </summary>
        public static void ChangeGroupAllocation(int pGroupResID, bool pChargeMaster, int pActiveUserID)
        {
            List<SdhTransaction> pTransList = GetResGroupTrans(pGroupResID, true);
            SdhTransaction.ChangeGroupAllocation(pGroupResID, pChargeMaster, pTransList,pActiveUserID);
        }

        /// <summary>
        /// Updates the group reservation's allocation, then moves the qualifying transactions. With
        /// pChargeMaster they go to the group reservation. Without it they go back to their
        /// original reservation. Qualifying means levies paired with an accommodation source,
        /// package items, commissions and accommodation products. Refunds that carry a RefundID are
        /// skipped, as are sundry, invoiced, tip-paid and exported transactions.
        /// </summary>
        public static void ChangeGroupAllocation(int pGroupResID, bool pChargeMaster, List<SdhTransaction> pTransList, int pActiveUserID)
        {
            if (pGroupResID <= 0) return;

            //handle group reservation allocation
            SdhGroupReservation.ChangeGroupAllocation(pGroupResID, pChargeMaster);

            //handle group transaction allocation
            SdhTransaction tran = new SdhTransaction(Enums.TransactionTypes.Income);

            if (pTransList != null)
            {
                // havecomm stays null until the first commission is seen while charging the
                // master, at which point SaveChannelComms is called on that item. After havecomm
                // holds a value, it is not called again.
                bool? havecomm = null;

                foreach (SdhTransaction item in pTransList)
                {
                    if (havecomm == null && pChargeMaster && item.ExpenseTypeID > 0)
                    {
                        if (item.ExpenseTypeID == (int)Enums.ExpenseTypes.Commission)
                            havecomm = item.SaveChannelComms();
                    }

                    bool boolLevyPair = false;
                    if (item.LevyID > 0 )
                    {
                        // A levy counts as paired only when its source transaction is in the same
                        // list and is an accommodation product. A levy whose source is not in the
                        // list is left alone unless another rule below qualifies it.
                        foreach (SdhTransaction item2 in pTransList)
                        {
                            if (item.LevySource_TransactionID == item2.TransactionID)
                            {
                                if (item2.ProductID > 0 && !SdlCache.IsNonAccommodation(item2.ProductID))
                                    boolLevyPair = true;
                                break;
                            }
                        }
                    }

                    // && binds tighter than ||, so the last condition means a positive product
                    // that is also accommodation.
                    if ((boolLevyPair == true ||
                        item.PackageID > 0 ||
                        item.ExpenseTypeID == (int)Enums.ExpenseTypes.Commission ||
                        item.ProductID > 0 && !SdhProducts.IsNonAccommodation(item.ProductID)))
                    {

                        //dont touch refunds
                        if (item.mPaymentTypeID > 0 && item.mPaymentTypeID == (int)Enums.PaymentType.Refund)
                        {
                            // The refund is reloaded from the database, and it is skipped when the
                            // stored row carries a RefundID.
                            SdhTransaction origRef = new SdhTransaction();
                            origRef.Load(item.mTransactionID);
                            if (origRef.RefundID > 0) { continue; }
                        }
                       
                        //dont charge to master if its allocated to Sundry
                        if(item.mExpenseTypeID != (int)Enums.ExpenseTypes.Sundry)
                        {
                            //Dont touch invoice or tip split transactions but cancel commissions
                            if (!item.IsInvoiced() && !item.TipPaid && !item.IsExported())
                            {
                                //charge to person paying for the room
                                if (pChargeMaster)
                                {
                                    // When charging the master, a commission is cancelled rather
                                    // than moved unless SaveChannelComms returned true. After
                                    // cancelling, the item gets no further handling.
                                    if (item.ExpenseTypeID > 0 && item.ExpenseTypeID == (int)Enums.ExpenseTypes.Commission && (havecomm == null || havecomm == false))
                                    {
                                        item.CancelTransaction("Group allocation changed", pActiveUserID, -1);
                                        continue;
                                    }
                                    else
                                    {
                                        // A transaction already on the group reservation is not
                                        // transferred again.
                                        if (item.ReservationID != pGroupResID)
                                            SdhTransaction.TransferTrans(item.TransactionID, pGroupResID, pActiveUserID);
                                    }
                                }
                                else if (item.OriginalReservationID > 0 && item.OriginalReservationID != pGroupResID)
                                {
                                    //charge to original room
                                    SdhTransaction.TransferTrans(item.TransactionID, item.OriginalReservationID, pActiveUserID);
                                }
                            }
                        }
                    }
                }
            }  
        }

        /// <summary>
        /// Recalculates the balance of each listed reservation, discarding the current and new
        /// balances the worker overload reports.
        /// </summary>
        public static void UpdateBalances(List<int> pReservationIDs)
        {
            foreach (int id in pReservationIDs)
            {
                decimal curBalance = 0;
                decimal newBalance = 0;
                UpdateBalances(id, ref curBalance, ref newBalance);
            }
        }

        /// <summary>
        /// This overload recalculates a single reservation's balance and discards the values it
        /// reports.
        /// </summary>
        public static void UpdateBalances(int pReservationID)
        {
            decimal curBalance = 0;
            decimal newBalance = 0;
            UpdateBalances(pReservationID, ref curBalance, ref newBalance);
        }

        /// <summary>
        /// Returns the sum of every uncancelled transaction amount on the reservation. Any failure
        /// is rethrown wrapped with a fixed message.
        /// </summary>
        public static decimal GetRefundReservationBalance(int pResID)
        {
            string sql = string.Empty;
            decimal balance = 0;

            sql = "SELECT SUM(Amount) FROM SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ReservationID=" + pResID.ToString();
            try
            {
                using (IDatabase conn = DatabaseHandler.GetDatabaseHandler())
                {
                    conn.CreateCommand(sql, null);
                    conn.SetCommandTimeout(0);

                    using (System.Data.Common.DbDataReader dr = conn.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            balance = conn.SQLGetDecimal(dr,0);
                        }
                    }
                }

                return balance;
            }

            catch (Exception ex)
            {
                throw new Exception("Could not Get Refund Balance", ex);
            }
        }

        /// <summary>
        /// Lists every uncancelled transaction on the reservation, with its ID, description, amount
        /// and payment type. Each line also gets the reservation's contact and agent account, read
        /// through subqueries on SdReservations.
        /// </summary>
        public static List<Structs.RefundTransactions> GetRefundTransactions(int pResID)
        {
            string sql = string.Empty;

            int transactionid;
            int contactID;
            int accountId;

            List<Structs.RefundTransactions> lstRefund = new List<Structs.RefundTransactions>();

            // Columns 1 and 2 are the reservation's ContactID and Agent_AccountID, not the
            // transaction's own contact and account.
            sql = "SELECT TransactionID,(SELECT ContactID FROM SdReservations AS SdReservations_1 WHERE (ReservationID = SdTransactions.ReservationID)),(SELECT Agent_AccountID FROM SdReservations AS SdReservations_1 WHERE (ReservationID = SdTransactions.ReservationID)),Comments,Amount,PaymentTypeID FROM SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ReservationID=" + pResID.ToString();
            try
            {
                using (IDatabase conn = DatabaseHandler.GetDatabaseHandler())
                {
                    conn.CreateCommand(sql, null);
                    conn.SetCommandTimeout(0);

                    using (System.Data.Common.DbDataReader dr = conn.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            Structs.RefundTransactions RefundTran = new Structs.RefundTransactions();

                            transactionid = conn.SQLGetId(dr, 0);
                            contactID = conn.SQLGetId(dr, 1);
                            accountId = conn.SQLGetId(dr, 2);

                            // An agent account, when present, is named as the payer. Otherwise the
                            // reservation contact's title, name and surname are used.
                            if (accountId > 0)
                            {
                                RefundTran.PaymentBy = SdlCache.GetAccountName(accountId);
                            }
                            else
                            {
                                RefundTran.PaymentBy = SdlContact.GetTitleNameSurname(contactID);
                            }

                            RefundTran.TransactionID = transactionid;
                            RefundTran.ContactID = contactID;
                            RefundTran.AccountID = accountId;                            
                            RefundTran.Description = conn.SQLGetString(dr, 3);
                            // Balance holds this single transaction's Amount, not a running total.
                            RefundTran.Balance = conn.SQLGetDecimal(dr, 4);
                            RefundTran.PaymentTypeID = conn.SQLGetId(dr, 5);

                            lstRefund.Add(RefundTran);
                        }
                    }
                }

                return lstRefund;
            }

            catch (Exception ex)
            {
                throw new Exception("Could not Get Refund Transactions", ex);
            }
        }

        //Added these functions to load a debtor's transactions
        public static List<Structs.DebtorUninvoicedTransactions> GetDebtorUninvoicedTransactions (int pAccountID,bool pShowComm)
        {
            // Loads an account's uncancelled transactions that have no reservation and are on no
            // active invoice, ordered by DateEffective. Channel commissions are always left out,
            // and ordinary commissions are left out unless pShowComm is true. Any failure is
            // rethrown wrapped with a fixed message.
            string sql;

            List<Structs.DebtorUninvoicedTransactions> debtorTransactions = new List<Structs.DebtorUninvoicedTransactions>();

            try
            {
                DataSet ds = new DataSet();

                using (IDatabase conn = DatabaseHandler.GetDatabaseHandler())
                {
                    // The NOT IN check only looks at invoice lines that are not cancelled, so a
                    // transaction whose invoices are all cancelled counts as uninvoiced again. The
                    // three CASE columns return a description only when the matching product,
                    // payment type or levy ID is set.
                    sql = "SELECT SdTransactions.TransactionID,SdTransactions.DateEffective,(CASE WHEN SdTransactions.ProductID IS NOT NULL THEN (SELECT P.Description FROM SdlProducts P WHERE P.ProductID = SdTransactions.ProductID) END) AS ProductDescription,(CASE WHEN SdTransactions.PaymentTypeID IS NOT NULL THEN (SELECT PT.Description FROM SdlPaymentTypes PT WHERE PT.PaymentTypeID = SdTransactions.PaymentTypeID) END) AS PaymentDescription,(CASE WHEN SdTransactions.LevyID IS NOT NULL THEN (SELECT L.Description FROM SdlLevies L WHERE L.LevyID = SdTransactions.LevyID) END) AS LevyDescription,SdTransactions.Comments,SdTransactions.Amount FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND AccountID=" + pAccountID.ToString() + " AND ReservationID IS NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (SdTransactions.ExpenseTypeID IS NULL OR SdTransactions.ExpenseTypeID<>" + Enums.ExpenseTypes.ChannelCommission.GetHashCode().ToString() + ")";

                    //exclude the commission transactions unless they are asked for
                    if (!pShowComm)
                        sql = sql + " AND (SdTransactions.ExpenseTypeID IS NULL OR SdTransactions.ExpenseTypeID<>" + Enums.ExpenseTypes.Commission.GetHashCode().ToString() + ")";

                    sql += " ORDER BY SdTransactions.DateEffective";

                    conn.CreateCommand(sql, null);
                    using (DbDataAdapter dbda = conn.CreateAdapter())
                    {
                        dbda.Fill(ds);
                    }
                }

                DataTable dt = new DataTable();
                if (ds != null && ds.Tables != null)
                {
                    dt = ds.Tables[0];
                }

                if (dt.Rows != null)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        Structs.DebtorUninvoicedTransactions debtorTransaction = new Structs.DebtorUninvoicedTransactions();

                        debtorTransaction.TransactionID = Convert.ToInt32(dr[0]);
                        debtorTransaction.DateEffective = Convert.ToDateTime(dr[1]);
                        // Each row is classed by the first description found, in the order
                        // product, payment, levy. For example, ProductDescription "Dinner" with
                        // comments "Table 4" gives ProductDesc "Dinner - Table 4" with IsProduct
                        // set.
                        if(!String.IsNullOrEmpty(Convert.ToString(dr[2])))
                        {
                            debtorTransaction.ProductDesc = Convert.ToString(dr[2]) + " - " + Convert.ToString(dr[5]);
                            debtorTransaction.IsProduct = true;
                            debtorTransaction.LevyDesc = "";
                            debtorTransaction.PaymentDesc = "";
                        }
                        else if(!String.IsNullOrEmpty(Convert.ToString(dr[3])))
                        {
                            debtorTransaction.PaymentDesc = Convert.ToString(dr[3]) + " - " + Convert.ToString(dr[5]);
                            debtorTransaction.IsPayment = true;
                            debtorTransaction.LevyDesc = "";
                            debtorTransaction.ProductDesc = "";
                        }
                        else if(!String.IsNullOrEmpty(Convert.ToString(dr[4])))
                        {
                            debtorTransaction.LevyDesc = Convert.ToString(dr[4]) + " - " + Convert.ToString(dr[5]);
                            debtorTransaction.IsLevy = true;
                            debtorTransaction.ProductDesc = "";
                            debtorTransaction.PaymentDesc = "";
                        }
                        else
                        {
                            // A row with none of the three descriptions is treated as a plain
                            // comment line, and every other flag and description is cleared
                            // explicitly.
                            debtorTransaction.IsComment = true;
                            debtorTransaction.LevyDesc = "";
                            debtorTransaction.IsLevy = false;
                            debtorTransaction.PaymentDesc = "";
                            debtorTransaction.IsPayment = false;
                            debtorTransaction.ProductDesc = "";
                            debtorTransaction.IsProduct = false;
                        }
                                               
                        debtorTransaction.Comments = Convert.ToString(dr[5]);
                        // Every line starts unselected.
                        debtorTransaction.Selected = false;
                        debtorTransaction.Amount = Convert.ToDecimal(dr[6]);

                        debtorTransactions.Add(debtorTransaction);
                    }
                }
            }

            catch (Exception e)
            {
                throw new Exception("Could not load Transactions", e);
            }

            return debtorTransactions;
        }
    }
}
