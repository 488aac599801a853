/*
 * Creates, re-prices and saves charge transactions for reservations, quotes, accounts and cash
 * sales, and invoices bookings whose balance has come to zero. SaveEditedTransactions reloads the
 * stored copy of each edited row and rebuilds sign, levies and first tax for rows that changed. It
 * then rewrites each of those as a quote row or edits it in place. SaveChargeProductTransactions
 * builds new transactions from the input structs, one per stay date or one per item. It taxes each
 * and routes its save by quote, reservation, account or cash sale.
 * InvoiceRefundedZeroBalancedBooking uses getBalance and getAllTransactions to invoice uninvoiced
 * rows once a guest or account balance sums to zero.
 */
using System;
using System.Collections.Generic;

using static DatabaseHandlers.DatabaseHandler;
using static SBase.Utils;

namespace BelraBex {
    using static Structs;

    public partial class SdhTransaction {

        /// <summary>
        /// Returns false when any individual InsertQuote or EditTransaction call reports failure,
        /// but keeps processing the remaining rows. The items of pTrans are changed in place
        /// (Amount, taxes, LevyTrans, ValueChanged) before being saved, so callers see the
        /// recalculated values afterwards. An empty list skips the loop, still writes the activity
        /// entry and returns true. Because pCommissionRecalc is a value parameter, clearing it
        /// below only affects later rows within this call.
        /// </summary>
        public static bool SaveEditedTransactions(List<SdhTransaction> pTrans, int pResID, int pRateNameID, string pTerminalNo, bool pCommissionRecalc, int pQuoteID, int pQuoteOtherAccID, int pActiveUserID) {
            bool result = true;
            try {
                for (int i=0; i<pTrans.Count; i++) {
                    // The comparison copy starts as a fresh instance of the same transaction type.
                    // In quote mode it is replaced only when a stored quote transaction exists;
                    // otherwise it keeps its initial values and is compared as is.
                    SdhTransaction trans = new SdhTransaction(pTrans[i].TransactionType);
                    if (pQuoteID > 0) {
                        // Only the first quote transaction returned for this TransactionID is used
                        // for the comparison.
                        List<SdhTransaction> qTran = GetQuoteTransaction(pTrans[i].TransactionID);
                        if (qTran.Count > 0) {
                            trans = qTran[0];
                        }
                    } else {
                        // Outside quote mode the stored row is read into trans so the edited
                        // values can be checked against it.
                        trans.Load(pTrans[i].TransactionID);
                    }
                    // Only rows whose date, bank date, comments, quantity or total differ from the
                    // stored copy are re-saved. The incoming Amount is the unit price, so it is
                    // multiplied by Quantity and compared with the stored total Amount. For example,
                    // an edit of 2 x 50.00 arrives as Amount 50 and matches a stored row of Amount
                    // 100, Quantity 2.
                    if (trans == null || (pTrans[i].DateEffective != trans.DateEffective || pTrans[i].BankDate != trans.BankDate || pTrans[i].Comments != trans.Comments || (pTrans[i].Amount * pTrans[i].Quantity) != trans.Amount || pTrans[i].Quantity != trans.Quantity)) {
                        // A non-zero Amount is turned from unit price into a line total while
                        // keeping the caller's intended sign. For example, -20 x 3 gives -60 and
                        // stays negative. 20 x 3 with the comment "General Discount" gives 60,
                        // which is flipped to -60. 20 x -2 gives -40, which is flipped back to 40
                        // because the unit amount was positive.
                        if (pTrans[i].Amount != 0) {
                            bool wasNegative = (pTrans[i].Amount < 0 || pTrans[i].Comments == "General Discount");
                            pTrans[i].Amount = pTrans[i].Amount * pTrans[i].Quantity;
                            if (wasNegative && pTrans[i].Amount > 0) {
                                pTrans[i].Amount = pTrans[i].Amount * -1;
                            }
                            else if (!wasNegative && pTrans[i].Amount < 0) {
                                pTrans[i].Amount = pTrans[i].Amount * -1;
                            }
                            // An expense type then overrides that sign. Credit types always end
                            // negative and other expense types positive, so a credit expense of 40
                            // becomes -40.
                            if (pTrans[i].ExpenseTypeID > 0) {
                                SdlExpenseType et = SdlExpenseTypes.GetExpenseType(pTrans[i].ExpenseTypeID);
                                if ((et.IsCredit && pTrans[i].Amount > 0) || (!et.IsCredit && pTrans[i].Amount < 0)) {
                                    pTrans[i].Amount = pTrans[i].Amount * -1;
                                }
                            }
                        }
                        else {
                            // A zero amount carries no tax, so the tax fields are cleared. Tax1ID
                            // -1 marks the row as having no tax.
                            pTrans[i].Amount = 0;
                            pTrans[i].Tax1 = 0;
                            pTrans[i].Tax1ID = -1;
                            pTrans[i].Tax1Perc = 0;
                        }

                        if (trans != null) {
                            // The change flag compares quantity and the two amounts as two-decimal
                            // strings, so differences below a cent are ignored. For example,
                            // 100.004 and 100.00 both format as "100.00". The incoming Amount is
                            // already a line total at this point, so it matches the stored total.
                            pTrans[i].ValueChanged = (trans.Quantity != pTrans[i].Quantity || trans.Amount.ToString("0.00") != pTrans[i].Amount.ToString("0.00") || trans.AmountInclLevies.ToString("0.00") != pTrans[i].AmountInclLevies.ToString("0.00"));
                        }

                        // Product rows take taxes from the product's type: accommodation products
                        // always use it, and other products prefer CategoryID when it is positive.
                        // Levy rows use the levy's own tax list.
                        if (pTrans[i].ProductID > 0 || pTrans[i].LevyID > 0) {
                            List<TaxInfo> taxes = null;
                            if (pTrans[i].ProductID > 0) {
                                if (SdlCache.IsAccommodation(pTrans[i].ProductID)) {
                                    taxes = SdhTaxes.GetTaxInfos(SdlCache.GetProductTypeID(pTrans[i].ProductID), pResID);
                                } else {
                                    taxes = SdhTaxes.GetTaxInfos(pTrans[i].CategoryID > 0 ? pTrans[i].CategoryID : SdlCache.GetProductTypeID(pTrans[i].ProductID), pResID);
                                }
                            } else if (pTrans[i].LevyID > 0) {
                                taxes = SdhTaxes.GetLevyTaxInfos(pTrans[i].LevyID);
                            }
                            // preLevAmt is a local copy of the decimal passed by ref. Whatever
                            // GenerateLevyTran does to it leaves pTrans[i].Amount unchanged, and
                            // the tax below is computed on that Amount.
                            decimal preLevAmt = pTrans[i].Amount;
                            pTrans[i].LevyTrans = SdhTransactionGenerate.GenerateLevyTran(ref preLevAmt, pTrans[i].Quantity, pResID, pTrans[i].ProductID, pTrans[i].DateEffective, SdhLevies.GetLevies(pRateNameID), pTerminalNo);
                            if (taxes != null) {
                                // Only the first tax entry is applied, and only when it is active.
                                // If it is inactive, this branch leaves the row's existing Tax1
                                // fields as they came in.
                                for (int t=0; t<taxes.Count; t++) {
                                    if (t == 0 && taxes[t].mIsActive) {
                                        pTrans[i].Tax1ID = taxes[t].mTaxID;
                                        bool isLS;
                                        string taxLabel = pTrans[i].TaxLabel;
                                        // TaxLabel is a property, so it is copied into a local to
                                        // be passed by ref and then written back. The amount
                                        // passed is the sign-normalised line total.
                                        pTrans[i].Tax1 = SdlCache.CalculateTax(out isLS, pTrans[i].Amount, taxes[t].mTaxID, pTrans[i].ProductID, pTrans[i].DateEffective, ref taxLabel, pTrans[i].Quantity, false, pTrans[i].RateNameID);
                                        pTrans[i].TaxLabel = taxLabel;
                                        pTrans[i].Tax1Perc = taxes[t].mPercentage;
                                        pTrans[i].IsLongStay = isLS;
                                    }
                                }
                            }

                        } else if (pTrans[i].ExpenseTypeID > 0) {
                            // Expense rows start untaxed, so an expense type that is not taxable,
                            // or has no active first tax, is saved with no tax.
                            pTrans[i].Tax1 = 0;
                            pTrans[i].Tax1ID = -1;
                            pTrans[i].Tax1Perc = 0;
                            if (SdlCache.GetExpenseTypeIsTaxable(pTrans[i].ExpenseTypeID)) {
                                List<TaxInfo> taxes = SdlCache.GetExpenseTaxInfos(pTrans[i].ExpenseTypeID);
                                if (taxes != null) {
                                    for (int t = 0; t < taxes.Count; t++) {
                                        // As for products, only the first entry of the expense tax
                                        // list is used, and only when it is active.
                                        if (taxes[t].mIsActive && t == 0 && taxes[t].mIsActive) {
                                            pTrans[i].Tax1ID = taxes[t].mTaxID;
                                            bool isLS;
                                            string taxLabel = pTrans[i].TaxLabel;
                                            pTrans[i].Tax1 = SdlCache.CalculateTax(out isLS, pTrans[i].Amount, taxes[t].mTaxID, pTrans[i].ProductID, pTrans[i].DateEffective, ref taxLabel, pTrans[i].Quantity, false, pTrans[i].RateNameID);
                                            pTrans[i].TaxLabel = taxLabel;
                                            pTrans[i].Tax1Perc = taxes[t].mPercentage;
                                            pTrans[i].IsLongStay = isLS;
                                        }
                                    }
                                }
                            }
                        } else if (pTrans[i].PaymentTypeID > 0) {
							// Payment rows are always stored as negative amounts and never carry
							// tax.
							if (pTrans[i].Amount > 0) {
								pTrans[i].Amount = -(pTrans[i].Amount);
							}
                            pTrans[i].Tax1 = 0;
                            pTrans[i].Tax1ID = -1;
                            pTrans[i].Tax1Perc = 0;
                        }

                        // For expense type 2 the reservation's commission-recalculation flag is
                        // switched off. This happens once per call, because the parameter is false
                        // for any later rows.
                        if (pTrans[i].ExpenseTypeID == 2) {
                            if (pCommissionRecalc) {
                                pCommissionRecalc = false;
                                SdhReservation.SetCommissionRecalc(pResID, pCommissionRecalc);
                            }
                        }
                        // trn refers to the same object as pTrans[i], so the save carries every
                        // change made above.
                        SdhTransaction trn = pTrans[i];

                        if (pQuoteID > 0) {
                            // Quote rows are replaced rather than updated: the old quote
                            // transaction is deleted and the edited row is inserted under
                            // pQuoteOtherAccID and pQuoteID.
                            SdhQuote.DeleteTransaction(trn.TransactionID);
                            if (!trn.InsertQuote(DateTime.Now, pQuoteOtherAccID, pQuoteID, pActiveUserID)) {
                                result = false;
                            }
                        } else {
                            // Regular rows are updated in place, and "Transaction edited" is
                            // passed along with the user ID.
                            if (!trn.EditTransaction("Transaction edited", pActiveUserID)) {
                                result = false;
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                // An exception stops the loop, and the activity entry below is then not written.
                throw new Exception("Could not save edited transactions", ex);
            }
            // This entry is written after the loop even when no row differed or some saves
            // returned false.
            SdlActivityLog.AddActivity("Reservation transaction(s) were edited", Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
            return result;
        }


        /// <summary>
        /// Result is true only when the final save attempt and every earlier one succeeded. ID
        /// holds an invoice ID only for a cash sale whose invoice saved, and is -1 otherwise. The
        /// reservation and quote come from the first item only, so every item is treated as
        /// belonging to them. An empty list returns the failure response at once.
        /// </summary>
        public static ResponseStruct SaveChargeProductTransactions(List<ChargeProductTransStruct> pProdInfos, int pAccountID, int pContactID, string pTerminalNo, bool pRepeatCharges, int pActiveUserID) {
            // This is the failure response returned unless every attempted save succeeds.
            ResponseStruct result = new ResponseStruct() { ID = -1, Result = false, MessageText = string.Empty, CaptionText = string.Empty };
            List<SdhTransaction> invTransactions = new List<SdhTransaction>();
            if (pProdInfos.Count <= 0) {
                return result;
            }
            // saveResult holds the outcome of the latest save attempt. If no item reaches a save,
            // for example when all items are levies or have zero quantity, it stays false and the
            // call reports failure.
            bool saveResult = false;
            bool allSaved = true;
            SdhReservation res = null;
            // Without a reservation ID a blank reservation object is used, and its ReservationID
            // later decides between the reservation, account and cash-sale save paths.
            if (pProdInfos[0].ReservationID > 0) {
                res = new SdhReservation(pProdInfos[0].ReservationID);
            }
            else {
                res = new SdhReservation();
            }

            SdhQuote Qte = null;
            // When a quote is present, every save goes through InsertQuote, and repeat dates come
            // from the quote's arrival and departure.
            if (pProdInfos[0].QuoteID > 0) {
                Qte = new SdhQuote(pProdInfos[0].QuoteID, Enums.ShAppTypes.RES);
            }

            try {
                // In repeat mode each charge item is saved once per date in the stay. For example,
                // 3 dates and 2 items give 6 transactions, each dated to its own night.
                if (pRepeatCharges) {
                    bool isConference = (res.IsConference || res.IsConfRoom);
                    List<DateTime> dates = null;
                    if (Qte != null) {
                        dates = SdlCache.GetDates(Qte.DateArrival, Qte.DateDeparture, isConference);
                    } else {
                        dates = SdlCache.GetDates(res.DateArrival, res.DateDeparture, isConference);
                    }
                    if (dates != null) {
                        for (int d =0; d<dates.Count; d++) {
                            foreach (ChargeProductTransStruct pi in pProdInfos) {
                                // Levy items are skipped in both modes, so levy rows are never
                                // created directly from the input here.
                                if (pi.LevyID <= 0) {
                                    int qty = 0;
                                    decimal amt = 0;
                                    SdhTransaction Trn;
                                    // Items with an expense type become Expense transactions. All
                                    // others, including payment items, become Income.
                                    if (pi.ExpenseTypeID > 0) {
                                        Trn = new SdhTransaction(Enums.TransactionTypes.Expense);
                                    } else {
                                        Trn = new SdhTransaction(Enums.TransactionTypes.Income);
                                    }
                                    // Non-positive IDs are stored as -1, except CategoryID, which
                                    // uses 0 (see the lines below).
                                    Trn.ReservationID = (pi.ReservationID > 0 ? pi.ReservationID : -1);
                                    Trn.ProductID = (pi.ProductID > 0 ? pi.ProductID : -1);
                                    Trn.PackageID = (pi.PackageID > 0 ? pi.PackageID : -1);
                                    Trn.LevyID = (pi.LevyID > 0 ? pi.LevyID : -1);
                                    Trn.ExpenseTypeID = (pi.ExpenseTypeID > 0 ? pi.ExpenseTypeID : -1);
                                    Trn.PaymentTypeID = (pi.PaymentTypeID);
                                    Trn.DateEffective = dates[d];
                                    Trn.Comments = (!string.IsNullOrEmpty(pi.Comments) ? pi.Comments : string.Empty);
                                    // Guest counts are cleared and then filled from the input. If
                                    // Adults parses to a positive number, only Adults is kept and
                                    // the children stay 0. Otherwise the three child counts are
                                    // copied, with negatives stored as 0. Input that does not
                                    // parse as Int16, such as an out-of-range value, leaves
                                    // TryParse's 0. For example, Adults 2 and Child1 1 store
                                    // Adults 2 and Child1 0.
                                    Trn.Adults = Convert.ToInt16(0);
                                    Trn.Child1 = Convert.ToInt16(0);
                                    Trn.Child2 = Convert.ToInt16(0);
                                    Trn.Child3 = Convert.ToInt16(0);
                                    Int16 notChecked;
                                    Int16.TryParse(pi.Adults.ToString(), out notChecked);
                                    Trn.Adults = notChecked;
                                    if (notChecked <= 0) {
                                        Int16.TryParse(pi.Child1.ToString(), out notChecked);
                                        Trn.Child1 = notChecked;
                                        if (Trn.Child1 <= 0) {
                                            Int16.TryParse(pi.Child2.ToString(), out notChecked);
                                            Trn.Child2 = notChecked;
                                            if (Trn.Child2 <= 0) {
                                                Int16.TryParse(pi.Child3.ToString(), out notChecked);
                                                Trn.Child3 = notChecked;
                                            }
                                        }
                                    }
                                    // Tip user and tip account are set only when positive;
                                    // otherwise the constructor's values remain.
                                    if (pi.Tip_UserID > 0) {
                                        Trn.Tip_UserID = pi.Tip_UserID;
                                    }
                                    if (pi.Tip_AccountID > 0) {
                                        Trn.Tip_AccountID = pi.Tip_AccountID;
                                    }
                                    if (Trn.Adults <= 0) {
                                        Trn.Child1 = (pi.Child1 > 0 ? pi.Child1 : Convert.ToInt16(0));
                                        Trn.Child2 = (pi.Child2 > 0 ? pi.Child2 : Convert.ToInt16(0));
                                        Trn.Child3 = (pi.Child3 > 0 ? pi.Child3 : Convert.ToInt16(0));
                                    }
                                    Trn.RateNameID = (pi.RateNameID > 0 ? pi.RateNameID : -1);
                                    Trn.StorageAreaID = pi.StorageAreaID > 0 ? pi.StorageAreaID : -1;
                                    Trn.CategoryID = pi.CategoryID > 0 ? pi.CategoryID : 0;
                                    Trn.SubCategoryID = pi.SubCategoryID > 0 ? pi.SubCategoryID : -1;

                                    // A row is created only when Quantity is positive and Amount
                                    // is above -1, unless the item is an expense or a payment. So
                                    // a product at -5 is skipped, but a product at -0.5 passes the
                                    // check.
                                    if (pi.Quantity > 0) {
                                        if (pi.Amount > -1 || pi.ExpenseTypeID > 0 || pi.PaymentTypeID > 0) {
                                            qty = pi.Quantity;
                                            amt = pi.Amount;
                                            if (qty > 0) {
                                                // Amount becomes the line total. For example, 50 x 2
                                                // is 100. AmountInclLevies is copied as given here,
                                                // not multiplied by quantity.
                                                amt = amt * qty;
                                                Trn.Amount = amt;
                                                Trn.AmountInclLevies = pi.AmountInclLevies;
                                                List<TaxInfo> taxes = null; 
                                                // When the venue forces tax selection and the item
                                                // belongs to a quote, accommodation products use the
                                                // quote's accommodation taxes. Every other product
                                                // uses the category or product-type taxes for the
                                                // reservation. Without forced selection, the
                                                // reservation ID falls back to -1 when there is no
                                                // reservation.
                                                if (Trn.ProductID > 0) {
                                                    if (SdlCache.ActiveVenue.ForceTaxSelection) {
                                                        if(pi.QuoteID> 0) {
                                                            if (SdhProducts.IsTypeAccommodation(Trn.CategoryID > 0 ? Trn.CategoryID : SdlCache.GetProductTypeID(Trn.ProductID))) {
                                                                taxes = SdhTaxes.GetQuoteAccomTaxInfos(pi.QuoteID, Trn.ProductID);
                                                            } else {
                                                                taxes = SdhTaxes.GetTaxInfos(Trn.CategoryID > 0 ? Trn.CategoryID : SdlCache.GetProductTypeID(Trn.ProductID), res.ReservationID);
                                                            }
                                                        } else {
                                                            taxes = SdhTaxes.GetTaxInfos(Trn.CategoryID > 0 ? Trn.CategoryID : SdlCache.GetProductTypeID(Trn.ProductID), res.ReservationID);
                                                        }
                                                    } else {
                                                        taxes = SdhTaxes.GetTaxInfos(Trn.CategoryID > 0 ? Trn.CategoryID : SdlCache.GetProductTypeID(Trn.ProductID), res != null ? res.ReservationID : -1);
                                                    }
                                                } else if (Trn.LevyID > 0) {
                                                    taxes = SdhTaxes.GetLevyTaxInfos(Trn.LevyID);
                                                } else if (Trn.ExpenseTypeID > 0) {
                                                    taxes = SdhTaxes.GetExpenseTaxInfos(Trn.ExpenseTypeID);
                                                    if (Trn.ExpenseTypeID == 26) {
                                                        Trn.TerminalID = Enums.DefaultTerminalNo.Acc.ToString();
                                                    }
                                                }
                                                // Only an active first tax entry is applied. When
                                                // the tax is long-stay, the rule percentage replaces
                                                // the normal percentage.
                                                if (taxes != null) {
                                                    for (int t = 0; t < taxes.Count; t++) {
                                                        if (t == 0 && taxes[t].mIsActive) {
                                                            Trn.Tax1ID = taxes[t].mTaxID;
                                                            bool isLS;
                                                            string taxLabel = Trn.TaxLabel;
                                                            Trn.Tax1 = SdlCache.CalculateTax(out isLS, Trn.Amount, taxes[t].mTaxID, Trn.ProductID, Trn.DateEffective, ref taxLabel, Trn.Quantity, false, Trn.RateNameID);
                                                            Trn.TaxLabel = taxLabel;
                                                            Trn.Tax1Perc = isLS ? taxes[t].mRulePercentage : taxes[t].mPercentage;
                                                            Trn.IsLongStay = isLS;
                                                            // With a buyer LPO number on an InspurIS100 device,
                                                            // the computed tax is taken out of the amount and
                                                            // the row is relabelled C2 with no tax. For example,
                                                            // Amount 116 with Tax1 16 becomes Amount 100, Tax1
                                                            // 0.
                                                            if (!string.IsNullOrEmpty(pi.BuyerLPONumber) && SdlCache.Interfaces.ESDDeviceID == (int)Enums.ESDDevice.InspurIS100) {
                                                                Trn.Amount -= Trn.Tax1;
                                                                Trn.Tax1 = 0;
                                                                Trn.Tax1Perc = 0;
                                                                Trn.TaxLabel = Enums.TaxLabels.C2.ToString();
                                                            }
                                                        }
                                                    }
                                                }
                                                // Account, contact, quantity and terminal are
                                                // assigned after tax, just before the save.
                                                Trn.AccountID = pAccountID;
                                                Trn.ContactID = pContactID;
                                                Trn.Quantity = (short)(qty);
                                                Trn.TerminalID = pTerminalNo;
                                                // Rows on a conference reservation are also linked
                                                // through ConfResID.
                                                if (res != null) {
                                                    if (res.IsConference) {
                                                        Trn.ConfResID = res.ConfResID;
                                                    }
                                                }
                                                // Saves are routed in this order: quote, then
                                                // reservation, then account with no reservation,
                                                // then cash sale. Only cash-sale rows are collected
                                                // for the invoice built at the end.
                                                saveResult = false;
                                                if (Qte != null) {
                                                    saveResult = Trn.InsertQuote(DateTime.Now, Trn.AccountID, Trn.ReservationID, pActiveUserID);
                                                } else {
                                                    if (res.ReservationID > 0) {
                                                        // Trn is passed by ref, so
                                                        // SaveReservationTransaction may replace it. Later
                                                        // uses such as TransactionID then read whatever
                                                        // object it leaves.
                                                        saveResult = SdhTransaction.SaveReservationTransaction(ref Trn, pActiveUserID);
                                                    } else if (pAccountID > 0) {
                                                        SdhTransaction tran = SdhTransaction.SaveNewTransaction(Trn, pAccountID, -1, Trn.ProductID, -1, false, pActiveUserID);
                                                        if (tran != null) {
                                                            saveResult = true;
                                                        }
                                                    } else {
                                                        Trn.IsCashSale = true;
                                                        SdhTransaction tran = SdhTransaction.SaveNewTransaction(Trn, Trn.AccountID, Trn.ReservationID, Trn.ProductID, Trn.PaymentTypeID, Trn.IsCashSale, pActiveUserID);
                                                        if (tran != null) {
                                                            invTransactions.Add(tran);
                                                            saveResult = true;
                                                        }
                                                    }
                                                }
                                                // Once any save fails, allSaved stays false for the
                                                // rest of the call.
                                                allSaved = allSaved && saveResult;
                                                // After each save attempt, minibar products with a
                                                // storage area reduce stock by the quantity. All
                                                // other rows record recipe sales data against the
                                                // transaction ID.
                                                if (pi.IsMiniBarProduct && Trn.StorageAreaID > 0) {
                                                    SdhProduct.UpdateStockOnHand(Trn.ProductID, Trn.StorageAreaID, Trn.Quantity * -1, Trn.Quantity, false, pActiveUserID);
                                                } else {
                                                    BelraBex.Recipes.SaveRecipeSalesData(Trn.TransactionID, Trn.ProductID, Trn.StorageAreaID, Trn.Quantity);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                } else {
                    // In single mode each item yields at most one transaction. It is dated to the
                    // item's EffectiveDate, or to the reservation's arrival when that date is
                    // DateTime.MinValue.
                    foreach (ChargeProductTransStruct pi in pProdInfos) {
                        if (pi.LevyID <= 0) {
                            int qty = 0;
                            decimal amt = 0;
                            SdhTransaction Trn;
                            if (pi.ExpenseTypeID > 0) {
                                Trn = new SdhTransaction(Enums.TransactionTypes.Expense);
                            } else {
                                Trn = new SdhTransaction(Enums.TransactionTypes.Income);
                            }
                            Trn.ReservationID = (pi.ReservationID > 0 ? pi.ReservationID : -1);
                            Trn.ProductID = (pi.ProductID > 0 ? pi.ProductID : -1);
                            Trn.PackageID = (pi.PackageID > 0 ? pi.PackageID : -1);
                            Trn.LevyID = (pi.LevyID > 0 ? pi.LevyID : -1);
                            Trn.ExpenseTypeID = (pi.ExpenseTypeID > 0 ? pi.ExpenseTypeID : -1);
                            Trn.PaymentTypeID = (pi.PaymentTypeID);
                            Trn.DateEffective = (pi.EffectiveDate != DateTime.MinValue ? pi.EffectiveDate : res.DateArrival);
                            Trn.Comments = (!string.IsNullOrEmpty(pi.Comments) ? pi.Comments : string.Empty);
                            Trn.Adults = Convert.ToInt16(0);
                            Trn.Child1 = Convert.ToInt16(0);
                            Trn.Child2 = Convert.ToInt16(0);
                            Trn.Child3 = Convert.ToInt16(0);
                            Int16 notChecked;
                            Int16.TryParse(pi.Adults.ToString(), out notChecked);
                            Trn.Adults = notChecked;
                            if (notChecked <= 0) {
                                Int16.TryParse(pi.Child1.ToString(), out notChecked);
                                Trn.Child1 = notChecked;
                                if (Trn.Child1 <= 0) {
                                    Int16.TryParse(pi.Child2.ToString(), out notChecked);
                                    Trn.Child2 = notChecked;
                                    if (Trn.Child2 <= 0) {
                                        Int16.TryParse(pi.Child3.ToString(), out notChecked);
                                        Trn.Child3 = notChecked;
                                    }
                                }
                            }
                            if (pi.Tip_UserID > 0) {
                                Trn.Tip_UserID = pi.Tip_UserID;
                            }
                            if (pi.Tip_AccountID > 0) {
                                Trn.Tip_AccountID = pi.Tip_AccountID;
                            }
                            if (Trn.Adults <= 0) {
                                Trn.Child1 = (pi.Child1 > 0 ? pi.Child1 : Convert.ToInt16(0));
                                Trn.Child2 = (pi.Child2 > 0 ? pi.Child2 : Convert.ToInt16(0));
                                Trn.Child3 = (pi.Child3 > 0 ? pi.Child3 : Convert.ToInt16(0));
                            }
                            Trn.RateNameID = (pi.RateNameID > 0 ? pi.RateNameID : -1);
                            Trn.StorageAreaID = pi.StorageAreaID > 0 ? pi.StorageAreaID : -1;
                            Trn.CategoryID = pi.CategoryID > 0 ? pi.CategoryID : 0;
                            Trn.SubCategoryID = pi.SubCategoryID > 0 ? pi.SubCategoryID : -1;
                            // Quantity 0 passes this check but not the qty > 0 test below, so such
                            // items are not saved. Items need a product, levy, expense or payment
                            // ID.
                            if (pi.Quantity > -1) {
                                if (pi.ProductID > 0 || pi.LevyID > 0 || pi.ExpenseTypeID > 0 || pi.PaymentTypeID > 0) {
                                    qty = pi.Quantity;
                                    amt = pi.Amount;
                                    Trn.AmountInclLevies = pi.AmountInclLevies;
                                    if (qty > 0) {
                                        amt = amt * qty;
                                        // Unlike repeat mode, AmountInclLevies is scaled by
                                        // quantity too. For example, unit 50 and 55 including
                                        // levies, with quantity 2, give Amount 100 and
                                        // AmountInclLevies 110.
                                        Trn.AmountInclLevies = Trn.AmountInclLevies * qty;
                                        Trn.Amount = amt;
                                        List<TaxInfo> taxes = null;
                                        if (Trn.ProductID > 0) {
                                            if (SdlCache.ActiveVenue.ForceTaxSelection) {
                                                if (pi.QuoteID > 0) {
                                                    if (SdhProducts.IsTypeAccommodation(Trn.CategoryID > 0 ? Trn.CategoryID : SdlCache.GetProductTypeID(Trn.ProductID))) {
                                                        taxes = SdhTaxes.GetQuoteAccomTaxInfos(pi.QuoteID, Trn.ProductID);
                                                    } else {
                                                        taxes = SdhTaxes.GetTaxInfos(Trn.CategoryID > 0 ? Trn.CategoryID : SdlCache.GetProductTypeID(Trn.ProductID), res.ReservationID);
                                                    }
                                                } else {
                                                    taxes = SdhTaxes.GetTaxInfos(Trn.CategoryID > 0 ? Trn.CategoryID : SdlCache.GetProductTypeID(Trn.ProductID), res.ReservationID);
                                                }
                                            } else {
                                                taxes = SdhTaxes.GetTaxInfos(Trn.CategoryID > 0 ? Trn.CategoryID : SdlCache.GetProductTypeID(Trn.ProductID), res != null ? res.ReservationID : -1);
                                            }
                                        } else if (Trn.LevyID > 0) {
                                            taxes = SdhTaxes.GetLevyTaxInfos(Trn.LevyID);
                                        } else if (Trn.ExpenseTypeID > 0) {
                                            taxes = SdhTaxes.GetExpenseTaxInfos(Trn.ExpenseTypeID);
                                            if (Trn.ExpenseTypeID == 26) {
                                                Trn.TerminalID = Enums.DefaultTerminalNo.Acc.ToString();
                                            }
                                        }
                                        if (taxes != null) {
                                            for (int t = 0; t < taxes.Count; t++) {
                                                if (t == 0 && taxes[t].mIsActive) {
                                                    Trn.Tax1ID = taxes[t].mTaxID;
                                                    bool isLS;
                                                    string taxLabel = Trn.TaxLabel;
                                                    // Tax is computed over the whole stay range rather
                                                    // than a single date: quote dates for quotes, or
                                                    // reservation dates with the reservation's
                                                    // ForceLongStayRule. This range decides whether the
                                                    // long-stay rule applies.
                                                    if (Qte != null) {
                                                        Trn.Tax1 = SdlCache.CalculateTax(out isLS, Trn.Amount, taxes[t].mTaxID, Trn.ProductID, Qte.DateArrival, Qte.DateDeparture, ref taxLabel, Trn.Quantity, false, Trn.RateNameID);
                                                    } else {
                                                        Trn.Tax1 = SdlCache.CalculateTax(out isLS, Trn.Amount, taxes[t].mTaxID, Trn.ProductID, res.DateArrival, res.DateDeparture, ref taxLabel, Trn.Quantity, res.ForceLongStayRule, Trn.RateNameID);
                                                    }
                                                    Trn.TaxLabel = taxLabel;
                                                    Trn.Tax1Perc = isLS ? taxes[t].mRulePercentage : taxes[t].mPercentage;
                                                    Trn.IsLongStay = isLS;
                                                    if (!string.IsNullOrEmpty(pi.BuyerLPONumber) && SdlCache.Interfaces.ESDDeviceID == (int)Enums.ESDDevice.InspurIS100) {
                                                        Trn.Amount -= Trn.Tax1;
                                                        Trn.Tax1 = 0;
                                                        Trn.Tax1Perc = 0;
                                                        Trn.TaxLabel = Enums.TaxLabels.C2.ToString();
                                                    }
                                                }
                                            }
                                        }
                                        Trn.AccountID = pAccountID;
                                        Trn.ContactID = pContactID;
                                        Trn.Quantity = (short)(qty);
                                        Trn.TerminalID = pTerminalNo;
                                        if (res != null) {
                                            if (res.IsConference) {
                                                Trn.ConfResID = res.ConfResID;
                                            }
                                        }
                                        saveResult = false;
                                        if (Qte != null) {
                                            saveResult = Trn.InsertQuote(DateTime.Now, Trn.AccountID, Trn.ReservationID, pActiveUserID);
                                        } else {
                                            if (res.ReservationID > 0) {
                                                saveResult = SdhTransaction.SaveReservationTransaction(ref Trn, pActiveUserID);
                                            } else if (pAccountID > 0) {
                                                SdhTransaction tran = SdhTransaction.SaveNewTransaction(Trn, pAccountID, -1, Trn.ProductID, -1, false, pActiveUserID);
                                                if (tran != null) {
                                                    saveResult = true;
                                                }
                                            } else {
                                                Trn.IsCashSale = true;
                                                SdhTransaction tran = SdhTransaction.SaveNewTransaction(Trn, Trn.AccountID, Trn.ReservationID, Trn.ProductID, Trn.PaymentTypeID, Trn.IsCashSale, pActiveUserID);
                                                if (tran != null) {
                                                    invTransactions.Add(tran);
                                                    // For cash sales, any levy transactions generated
                                                    // with the saved row also go on the invoice, so the
                                                    // invoice covers the levies as well as the charge.
                                                    if (tran.LevyTrans != null && tran.LevyTrans.Count > 0) {
                                                        invTransactions.AddRange(tran.LevyTrans);
                                                    }
                                                    saveResult = true;
                                                }
                                            }
                                        }
                                        allSaved = allSaved && saveResult;
                                        // The levy list on Trn is cleared once the levy rows have
                                        // been collected.
                                        Trn.LevyTrans = null;
                                        if (pi.IsMiniBarProduct && Trn.StorageAreaID > 0) {
                                            SdhProduct.UpdateStockOnHand(Trn.ProductID, Trn.StorageAreaID, Trn.Quantity * -1, Trn.Quantity, false, pActiveUserID);
                                        } else {
                                            BelraBex.Recipes.SaveRecipeSalesData(Trn.TransactionID, Trn.ProductID, Trn.StorageAreaID, Trn.Quantity);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // allSaved is false when any save attempted failed, so a later success does not
                // hide an earlier failure.
                if (saveResult && allSaved) {
                    // Success response for the quote, reservation and account paths. A cash sale
                    // replaces it with the invoice ID only when the invoice saves.
                    result = new ResponseStruct() { ID = -1, Result = true, MessageText = string.Empty, CaptionText = string.Empty };
                    if (Qte != null) {
                        // Quote saves are logged as "waitlist" or "quote" according to IsWaitlist,
                        // with -1 as the entity ID.
                        SdlActivityLog.AddActivity("User added charges to " + (Qte.IsWaitlist ? "waitlist" : "quote") + " #" + res.ReservationID.ToString(), Enums.ActivityCategory.Reservation, -1, pActiveUserID);
                    } else if (res.ReservationID > 0) {
                        SdlActivityLog.AddActivity("User added charges to reservation", Enums.ActivityCategory.Reservation, res.ReservationID, pActiveUserID);
                    } else if (pAccountID > 0) {
                        SdlActivityLog.AddActivity("User added charges to account", Enums.ActivityCategory.Account, pAccountID, pActiveUserID);
                    } else {
                        // Cash-sale rows collected above are billed on one invoice, with buyer
                        // details taken from the first item. If SaveInvoice returns false, the
                        // response keeps Result true with ID -1, so callers can tell the outcomes
                        // apart only by ID.
                        SdhInvoice inv = new SdhInvoice();
                        inv.Transactions = invTransactions;
                        inv.Comments = "Cash Sale";
                        inv.BuyerRegName = pProdInfos[0].BuyerRegName;
                        inv.BuyerLPONumber = pProdInfos[0].BuyerLPONumber;
                        inv.BuyerTaxAccName = pProdInfos[0].BuyerTaxAccName;
                        inv.BuyerTPIN = pProdInfos[0].BuyerTPIN;
                        inv.BuyerAddress = pProdInfos[0].BuyerAddress;
                        string errorMessage;
                        if (inv.Transactions != null && inv.SaveInvoice(pActiveUserID, out errorMessage)) {
                            result = new ResponseStruct() { ID = inv.InvoiceID, Result = true, MessageText = string.Empty, CaptionText = string.Empty };
                        }
                    }
                }
            } catch (Exception ex) {
                // Wraps any failure from building, taxing or saving, so callers receive one
                // exception with the cause as its inner exception.
                throw new Exception("Could not save charge products transactions", ex);
            }
            return result;
        }

        /// <summary>
        /// Returns the new invoice ID, or -1 when nothing is invoiced. The guest portion is tried
        /// first, and the account portion only when the guest stage saves no invoice. A stage runs
        /// only when its uncancelled amounts sum to exactly zero, for example a charge of 200 and a
        /// refund of -200.
        /// </summary>
        public static int InvoiceRefundedZeroBalancedBooking(SdhReservation pRes, int pActiveUserID, int pAccID = -1) {
            if (pRes.ReservationID <= 0) { 
                return -1; 
            }

            // With no account given, the reservation's agent is used. If that is also
            // non-positive, the account stage below is skipped.
            if (pAccID <= 0) { 
                pAccID = pRes.AgentID; 
            }

            // Any uncancelled payment row on this reservation under the venue's own account stops
            // the process before any invoice is made.
            if (CountRows("SdTransactions", " WHERE Cancel_TransactionID IS NULL AND PaymentTypeID IS NOT NULL AND ReservationID=" + pRes.ReservationID.ToString() + " AND AccountID=" + SdlCache.ActiveVenue.AccountID.ToString()) > 0) {
                return -1;
            }

            // The guest balance sums every uncancelled row with no account, including rows already
            // invoiced. Only rows not on a live invoice are then loaded and billed.
            if (SdhTransaction.getBalance(pRes, false) == 0) {
                List<SdhTransaction> t = SdhTransaction.getAllTransactions(pRes, -1);
                if (t != null && t.Count > 0) {
                    SdhInvoice inv = new SdhInvoice();
                    inv.ReservationID = pRes.ReservationID;
                    inv.AccountID = -1;
                    inv.ContactID = SdhReservation.GetContactID(pRes.ReservationID);
                    inv.VenueID = SdlCache.ActiveVenue.VenueID;
                    inv.Comments = "Folio: " + pRes.ReservationID.ToString() + " - " + SdhReservation.GetGuestName(pRes.ReservationID);
                    inv.Transactions = t;
                    string errorMessage = string.Empty;
                    if (inv.SaveInvoice(pActiveUserID, out errorMessage)) {
                        return inv.InvoiceID;
                    }
                }
            }
            // The balance here sums rows under any account, but only rows for pAccID are invoiced.
            // Inside this block pAccID is positive, so the ternaries choose the account ID, no
            // contact and the account name.
            if (pAccID > 0 && SdhTransaction.getBalance(pRes, true) == 0) {
                List<SdhTransaction> t = SdhTransaction.getAllTransactions(pRes, pAccID);
                if (t != null && t.Count > 0) {
                    SdhInvoice inv = new SdhInvoice();
                    inv.ReservationID = pRes.ReservationID;
                    inv.AccountID = pAccID > 0 ? pAccID : -1;
                    inv.ContactID = pAccID > 0 ? -1 : SdhReservation.GetContactID(pRes.ReservationID);
                    inv.VenueID = SdlCache.ActiveVenue.VenueID;
                    inv.Comments = "Folio: " + pRes.ReservationID.ToString() + " - " + (pAccID > 0 ? GarletorAccount.GetName(pAccID) : SdhReservation.GetGuestName(pRes.ReservationID));
                    inv.Transactions = t;
                    string errorMessage = string.Empty;
                    if (inv.SaveInvoice(pActiveUserID, out errorMessage)) {
                        return inv.InvoiceID;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Sums the uncancelled amounts of a reservation, either rows with no account (pAccount
        /// false) or rows with any account (pAccount true). Conference bookings match on
        /// Conf_ReservationID instead of ReservationID. It returns 0 when no rows match, because
        /// SUM then yields NULL. Any failure is rethrown as "Could not get the balance".
        /// </summary>
        public static decimal getBalance(SdhReservation pRes, bool pAccount) {
            decimal Result = 0;
            try {
                string cmdText;
                System.Data.DataSet ds = new System.Data.DataSet();
                using (DatabaseHandlers.DatabaseInterface.IDatabase dbt = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler("")) {
                    cmdText = "SELECT SUM(Amount) FROM SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NULL";
                    if (pRes.IsConference) {
                        cmdText += " AND SdTransactions.Conf_ReservationID = " + pRes.ReservationID.ToString();
                    } else {
                        cmdText += " AND SdTransactions.ReservationID = " + pRes.ReservationID.ToString();
                    }
                    if (pAccount) {
                        cmdText += " AND SdTransactions.AccountID IS NOT NULL";
                    } else {
                        cmdText += " AND SdTransactions.AccountID IS NULL";
                    }
                    // The command is set on the handler before its adapter is created and filled.
                    dbt.CreateCommand(cmdText, (System.Data.Common.DbTransaction)null);
                    using (System.Data.Common.DbDataAdapter adapter = dbt.CreateAdapter()) {
                        adapter.Fill(ds);
                    }
                }
                System.Data.DataTable dt = new System.Data.DataTable();
                if (ds != null && ds.Tables != null) { 
                    dt = ds.Tables[0]; 
                }
                if (dt.Rows != null) {
                    // SUM yields a single row, so the loop reads at most one value. A DBNull in
                    // that row becomes 0.
                    foreach (System.Data.DataRow dr in dt.Rows) {
                        if (!Convert.IsDBNull(dr[0])) {
                            Result = Convert.ToDecimal(dr[0]);
                            break;
                        }
                        Result = 0;
                    }
                }
            } catch (Exception ex) {
                throw new Exception("Could not get the balance", ex);
            }
            return Result;
        }

        /// <summary>
        /// Loads the uncancelled transactions of a reservation for one account (pAccID positive) or
        /// for the guest (no account). Rows already linked to a non-cancelled invoice are excluded.
        /// Conference bookings match on Conf_ReservationID.
        /// </summary>
        public static List<SdhTransaction> getAllTransactions(SdhReservation pRes, int pAccID) {
            string whereStr = " WHERE SdTransactions.Cancel_TransactionID IS NULL" + (pAccID > 0 ? " AND SdTransactions.AccountID=" + pAccID.ToString() : " AND SdTransactions.AccountID IS NULL");
            if (pRes.IsConference) {
                whereStr += " AND SdTransactions.Conf_ReservationID = " + pRes.ReservationID.ToString();
            }
            else{  whereStr += " AND SdTransactions.ReservationID = " + pRes.ReservationID.ToString();}
            // The correlated NOT IN drops only rows on invoices whose link is not cancelled. A row
            // linked only to cancelled invoices becomes eligible again.
            whereStr += " AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WITH (NOLOCK) WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID AND IsCancelled = " + SQLBoolean(false) + ")";
            // This Income instance serves only to run LoadTransactions with the built WHERE
            // clause.
            SdhTransaction tr = new SdhTransaction(Enums.TransactionTypes.Income);
            return tr.LoadTransactions(whereStr, 0, (List<DBParam>)null);
        }
    }
}
