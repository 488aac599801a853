/*
 * Moves, cancels, re-taxes and allocates reservation transactions, and answers existence questions
 * about transactions, invoices and revenue centres by building SQL text and running it through
 * DatabaseHandler or SBase.Utils.CountRows. The public bill-account and contact transfer methods
 * are thin wrappers that pass -1 for each role they do not use into two private routines, which
 * walk the list from GetResGroupTrans and choose per transaction between TransferTrans and
 * CancelTransaction. Existence overloads likewise fall through to tranExist or the four-argument
 * AccomChargeExist, where -1, 0 or SqlDateTime.MinValue means no filter. Methods that open their
 * own handler do so in a using block, add parameters after CreateCommand, and rethrow failures
 * wrapped around the original exception.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Text.RegularExpressions;

#endregion

namespace BelraBex
{
    public partial class SdhTransaction
    {
        /// <summary>
        /// Moves a reservation's uninvoiced levy, package, accommodation and conference charges
        /// onto its group folio, and cancels expense type 2 rows instead of moving them. The rows
        /// come from GetResGroupTrans for the reservation; a null list leaves everything untouched.
        /// </summary>
        public static void TransferAccommTransToGroup(SdhReservation pRes, int pActiveUserID)
        {
            List<SdhTransaction> lTransArr = null;
            SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income);

            lTransArr = GetResGroupTrans(pRes.ReservationID, false);
            if (lTransArr != null)
            {
                foreach (SdhTransaction lCurTran in lTransArr)
                {
                    // Because && binds tighter than ||, the first part reads: levy, or package, or
                    // expense type 2, or an accommodation or conference product per SdlCache. The
                    // row must also be uninvoiced and not already on the group folio. Example: an
                    // uninvoiced package charge on reservation 50 with folio 80 qualifies; the
                    // same charge already on 80 is skipped, so a repeated call does not move it
                    // again.
                    if ((lCurTran.LevyID > 0 || lCurTran.PackageID > 0 || (lCurTran.ExpenseTypeID > 0 && 2 == lCurTran.ExpenseTypeID || (SdlCache.IsAccommodation(lCurTran.ProductID) || SdlCache.IsConference(lCurTran.ProductID)))) && !IsInvoiced(lCurTran.TransactionID) && lCurTran.ReservationID != pRes.GroupReservationFolio)
                    {
                        // Expense type 2 rows go to CancelTransaction with the acting user
                        // recorded; every other qualifying row goes to the three-argument
                        // TransferTrans with the folio as target.
                        if (lCurTran.ExpenseTypeID > 0 && lCurTran.ExpenseTypeID == 2)
                        {
                            //Must cancel this because we don't want to allow refunds to be transfered to a bill account
                            lCurTran.CancelTransaction("Group allocation changed", pActiveUserID);
                        }
                        else
                        {
                            // Each charge is transferred to the group folio.
                            TransferTrans(lCurTran.TransactionID, pRes.GroupReservationFolio, pActiveUserID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one revenue centre by its ID. If no row matches, the freshly constructed
        /// RevenueDetails is returned with whatever values its constructor gave it, so a miss is
        /// not reported as an error.
        /// </summary>
        public static Structs.RevenueDetails GetRevenueDetails(int pRevenueID)
        {
            string lSql = "";
            Structs.RevenueDetails lRet = new Structs.RevenueDetails();

            try
            {
                lSql = "SELECT PosRevenueID,Name,IsActive,Accomodation,Conference,POS FROM SdlPOSRevenueCentres WHERE POSRevenueID = " + pRevenueID.ToString();

                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSql, null);
                    using (DbDataReader r = lDB.ExecuteReader())
                    {
                        if (r.Read())
                        {
                            // The reader indexes follow the column order of the SELECT; reordering
                            // that column list means renumbering every read below.
                            lRet.PosRevenueID = lDB.SQLGetId(r, 0);
                            lRet.Name = lDB.SQLGetString(r, 1);
                            lRet.IsActive = lDB.SQLGetBoolean(r, 2);
                            lRet.IsAccom = lDB.SQLGetBoolean(r, 3);
                            lRet.IsConf = lDB.SQLGetBoolean(r, 4);
                            lRet.IsPos = lDB.SQLGetBoolean(r, 5);
                        }
                    }
                }
            }
            catch (Exception excep)
            {
                throw new Exception("Could not check if charge exists", excep);
            }

            return lRet;
        }

        /// <summary>
        /// Edits or inserts a revenue centre, chosen by PosRevenueID: a positive ID updates that
        /// row, anything else inserts a new one. On an edit, pAllocateID picks which columns are
        /// touched. The whole edit is one batch of UPDATE statements sent as a single command, and
        /// the result is true when the command reports at least one affected row.
        /// </summary>
        public static bool SaveRevenueDetails(Structs.RevenueDetails pRevenueCentre, int pAllocateID)
        {
            string lSql = "";
            bool lRet = false;

            try
            {
                //If we are editing
                if (pRevenueCentre.PosRevenueID > 0)
                {
                    // Allocation 1 only sets the accommodation and conference flags, accommodation
                    // winning when both are set; name, active state and POS keep their stored
                    // values. Example: IsAccom true and IsConf true writes Accomodation true and
                    // Conference false.
                    if (pAllocateID == 1)   //ie it's an ACC / CON occurence
                    {
                        if (pRevenueCentre.IsAccom)
                        {
                            lSql = " UPDATE SdlPOSRevenueCentres SET Accomodation = " + DatabaseHandler.SQLBoolean(true) + " WHERE POSRevenueID = " + pRevenueCentre.PosRevenueID.ToString() + ";";
                            lSql += " UPDATE SdlPOSRevenueCentres SET Conference = " + DatabaseHandler.SQLBoolean(false) + " WHERE POSRevenueID = " + pRevenueCentre.PosRevenueID.ToString() + ";";
                        }
                        else if (pRevenueCentre.IsConf)
                        {
                            lSql = " UPDATE SdlPOSRevenueCentres SET Accomodation = " + DatabaseHandler.SQLBoolean(false) + " WHERE POSRevenueID = " + pRevenueCentre.PosRevenueID.ToString() + ";";
                            lSql += " UPDATE SdlPOSRevenueCentres SET Conference = " + DatabaseHandler.SQLBoolean(true) + " WHERE POSRevenueID = " + pRevenueCentre.PosRevenueID.ToString() + ";";
                        }
                    }
                    else if (pAllocateID == 2) //ie the POS option has been selected, so we need to set the rest to false.
                    {
                        // Allocation 2 writes all three flags: accommodation and conference both
                        // set keeps them and clears POS; any other mix clears both and sets POS.
                        // Example: IsAccom true with IsConf false ends as Accomodation false,
                        // Conference false, POS true.
                        if (pRevenueCentre.IsAccom && pRevenueCentre.IsConf)
                        {
                            lSql = " UPDATE SdlPOSRevenueCentres SET Accomodation = " + DatabaseHandler.SQLBoolean(true) + " WHERE POSRevenueID = " + pRevenueCentre.PosRevenueID.ToString() + ";";
                            lSql += " UPDATE SdlPOSRevenueCentres SET Conference = " + DatabaseHandler.SQLBoolean(true) + " WHERE POSRevenueID = " + pRevenueCentre.PosRevenueID.ToString() + ";";
                            lSql += " UPDATE SdlPOSRevenueCentres SET POS = " + DatabaseHandler.SQLBoolean(false) + " WHERE POSRevenueID = " + pRevenueCentre.PosRevenueID.ToString() + ";";
                        }
                        else
                        {
                            lSql = " UPDATE SdlPOSRevenueCentres SET Accomodation = " + DatabaseHandler.SQLBoolean(false) + " WHERE POSRevenueID = " + pRevenueCentre.PosRevenueID.ToString() + ";";
                            lSql += " UPDATE SdlPOSRevenueCentres SET Conference = " + DatabaseHandler.SQLBoolean(false) + " WHERE POSRevenueID = " + pRevenueCentre.PosRevenueID.ToString() + ";";
                            lSql += " UPDATE SdlPOSRevenueCentres SET POS = " + DatabaseHandler.SQLBoolean(true) + " WHERE POSRevenueID = " + pRevenueCentre.PosRevenueID.ToString() + ";";
                        }

                        // The name goes in as the @Name parameter rather than as inline text; the
                        // parameter is bound after CreateCommand only when the batch contains it.
                        lSql += " UPDATE SdlPOSRevenueCentres SET Name = @Name WHERE POSRevenueID = " + pRevenueCentre.PosRevenueID.ToString() + ";";

                        if (pRevenueCentre.IsActive)
                        {
                            lSql += " UPDATE SdlPOSRevenueCentres SET IsActive = " + DatabaseHandler.SQLBoolean(true) + " WHERE POSRevenueID = " + pRevenueCentre.PosRevenueID.ToString();
                        }
                        else
                        {
                            lSql += " UPDATE SdlPOSRevenueCentres SET IsActive = " + DatabaseHandler.SQLBoolean(false) + " WHERE POSRevenueID = " + pRevenueCentre.PosRevenueID.ToString();
                        }
                    }
                }
                else
                {
                    //Adding new Revenue Centre
                    lSql = "INSERT INTO SdlPOSRevenueCentres (POSRevenueID, Name, IsActive, Accomodation, Conference, POS) VALUES (" + SBase.Utils.SQLSetIdStr(SdlSequence.GetNextValue("SdlPOSRevenueCentres")) + "," + SBase.Utils.SQLString(pRevenueCentre.Name, false) + "," + DatabaseHandler.SQLBoolean(true) + "," + DatabaseHandler.SQLBoolean(pRevenueCentre.IsAccom) + "," + DatabaseHandler.SQLBoolean(pRevenueCentre.IsConf) + "," + DatabaseHandler.SQLBoolean(pRevenueCentre.IsPos) + ")";
                }

                // For a new row the ID comes from SdlSequence.GetNextValue for this table,
                // IsActive is written true whatever the input holds, and the name is embedded
                // through SQLString rather than a parameter.
                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSql, null);
                    // Only the allocation 2 edit path puts @Name into the text, so the parameter
                    // is added just for that path. A null name is stored as an empty string.
                    if (lSql.Contains("@Name"))
                    {
                        lDB.AddParameter("@Name", DbType.String, pRevenueCentre.Name ?? "", ParameterDirection.Input);
                    }
                    lRet = (lDB.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception excep)
            {
                throw new Exception("Could not add Revenue Centre", excep);
            }
            return lRet;
        }

        /// <summary>
        /// Spreads a payment over the given invoices in list order, each taking the smaller of what
        /// remains and its balance, and records each share through
        /// SdhAccReceivable.SavePaymentAllocation. pTranAmount is negated first, so a negative
        /// transaction amount gives a positive sum to spread; a zero or positive amount stops the
        /// loop at once and the method returns true. The result is false if any save failed; later
        /// invoices are still processed.
        /// </summary>
        public static bool DoDebtorInvoiceAllocation(int pTransactionID, int pTranAmount, int pResID, int pActiveUserID, List<Structs.Invoice> invoices)
        {
            decimal lTran = 0;
            decimal lRounded = 0;
            decimal lToBePaidFromInvoiceBalance = Convert.ToDecimal(pTranAmount * decimal.MinusOne);
            bool lRet = true;

            foreach (Structs.Invoice lCurInv in invoices)
            {
                //No more to allocate
                if (lToBePaidFromInvoiceBalance <= Decimal.Zero)
                    break;

                // Example: pTranAmount -500 over balances 300 and 400 gives shares 300 then 200;
                // the remainder reaches zero and the next pass breaks out. The share is deducted
                // before the save, so a failed save does not pass its amount on to later invoices.
                lTran = lToBePaidFromInvoiceBalance <= lCurInv.Balance ? lToBePaidFromInvoiceBalance : lCurInv.Balance;
                lToBePaidFromInvoiceBalance -= lTran;

                // Each share is stored with its sign flipped, so the 300 above is saved as -300.
                lRounded = Convert.ToDecimal(lTran * decimal.MinusOne);
                if (!SdhAccReceivable.SavePaymentAllocation(pTransactionID, lCurInv.ID, lRounded, DateTime.Now))
                {
                    lRet = false;
                }
                else
                {
                    // Balances are recomputed after every successful share rather than once at the
                    // end, and only when a reservation was given; the activity log entry records
                    // the invoice ID.
                    if (pResID > 0)
                    {
                        UpdateBalances(pResID); //(Balances must be recalculated)
                    }
                    SdlActivityLog.AddActivity("User allocated payment(s)", Enums.ActivityCategory.Reservation, lCurInv.ID, pActiveUserID);
                }
            }

            return lRet;
        }

        /// <summary>
        /// Recomputes the first tax of each non-zero transaction and saves it through
        /// EditTransaction. The tax source is picked by the first positive of ProductID, LevyID and
        /// ExpenseTypeID, in that order; a transaction with none of them gets no tax lookup but is
        /// still saved.
        /// </summary>
        public static void FixTranTax(ref List<SdhTransaction> pTranArr, int pActiveUserID)
        {
            if (pTranArr != null)
            {
                foreach (SdhTransaction lTran in pTranArr)
                {
                    if (lTran.Amount != 0)
                    {
                        List<Structs.TaxInfo> lTaxInfos = null;
                        if (lTran.ProductID > 0)    //Accom normal or com trans
                        {
                            // The product path looks taxes up by product type and reservation,
                            // while the levy and expense paths use only their own ID.
                            lTaxInfos = SdhTaxes.GetTaxInfos(SdhProducts.GetProductTypeID(lTran.ProductID), lTran.ReservationID);
                        }
                        else if (lTran.LevyID > 0)    //Debtor trans
                        {
                            lTaxInfos = SdhTaxes.GetLevyTaxInfos(lTran.LevyID);
                        }
                        else if (lTran.ExpenseTypeID > 0) //Accom refund trans
                        {
                            lTaxInfos = SdhTaxes.GetExpenseTaxInfos(lTran.ExpenseTypeID);
                        }

                        if (lTaxInfos != null)
                        {
                            // Only the first entry is applied, and only if it is active; it fills
                            // Tax1ID, Tax1, Tax1Perc, IsLongStay and TaxLabel. An inactive first
                            // entry leaves the existing tax fields as they were.
                            for (int i = 0; i < lTaxInfos.Count; i++)
                            {
                                if (i == 0 && lTaxInfos[i].mIsActive)
                                {
                                    lTran.Tax1ID = lTaxInfos[i].mTaxID;

                                    bool lIsLongStay;
                                    // A property cannot be passed by ref, so the label goes
                                    // through a local and is written back after CalcTax may have
                                    // changed it.
                                    string lTaxLabel = lTran.TaxLabel; //for performance.
                                    lTran.Tax1 = SdhTransaction.CalcTax(lTran.Amount, lTaxInfos[i].mTaxID, lTran.ProductID, lTran.RateNameID, lTran.DateEffective, out lIsLongStay, ref lTaxLabel, lTran.Quantity);
                                    lTran.Tax1Perc = lTaxInfos[i].mPercentage;
                                    lTran.IsLongStay = lIsLongStay;
                                    lTran.TaxLabel = lTaxLabel;
                                }
                            }
                        }
                        // The edit runs for every non-zero transaction whether or not any tax
                        // value changed; zero-amount rows are neither recalculated nor saved.
                        lTran.EditTransaction("Tax changed", pActiveUserID);
                    }
                }
            }
        }

        /// <summary>
        /// Cancels the charges of one package on one reservation for one day. Only saved,
        /// uncancelled product transactions on pResID are considered, and of those only ones whose
        /// PackageID matches and whose effective date falls on the same calendar day.
        /// </summary>
        public static void ReversePackage(int pPackageID, int pResID, DateTime pEffectiveDate, string pReason, ref List<SdhTransaction> pTranArr, int pActiveUserID)
        {
            if (pTranArr != null)
            {
                foreach (SdhTransaction lTran in pTranArr)
                {
                    if (lTran.TransactionID > 0 && lTran.ProductID > 0 && lTran.ReservationID > 0 &&
                        lTran.ReservationID == pResID && !lTran.IsCancelled)
                    {
                        // Dates are compared on their date parts, so a 14:30 pEffectiveDate still
                        // matches a charge dated at midnight of that day.
                        if (lTran.DateEffective.Date == pEffectiveDate.Date && lTran.PackageID == pPackageID)
                        {
                            lTran.CancelTransaction(pReason, pActiveUserID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks for an existing package charge by passing the package filter to tranExist; the
        /// found transaction ID is discarded.
        /// </summary>
        public bool PackageTranExist(int pProductID, int pQuoteResID, DateTime pEffectiveDate, bool pIsQuote, int pOriginalResID, int pPackageID)
        {
            int lTranID = -1;

            return tranExist(pProductID, pQuoteResID, pEffectiveDate, pIsQuote, out lTranID, pOriginalResID, pPackageID);
        }

        /// <summary>
        /// Like the static check, but also loads the found transaction into a new object returned
        /// through pTran; pTran stays null when nothing is found.
        /// </summary>
        public bool TranExist(int pProductID, int pQuoteResID, DateTime pEffectiveDate, bool pIsQuote, out SdhTransaction pTran)
        {
            int lTranID = -1;
            pTran = null;
            bool lExists = tranExist(pProductID, pQuoteResID, pEffectiveDate, pIsQuote, out lTranID);

            if (lExists && lTranID > 0)
            {
                pTran = new SdhTransaction(Enums.TransactionTypes.Income);
                pTran.Load(lTranID);
            }

            return lExists;
        }

        /// <summary>
        /// Existence check without loading the transaction; a pOriginalResID of 0 adds no
        /// transfer-origin filter.
        /// </summary>
        public static bool TranExist(int pProductID, int pQuoteResID, DateTime pEffectiveDate, bool pIsQuote, int pOriginalResID = 0)
        {
            int lTranID = -1;

            return tranExist(pProductID, pQuoteResID, pEffectiveDate, pIsQuote, out lTranID, pOriginalResID);
        }

        /// <summary>
        /// Looks up one matching transaction, passes its ID out and returns whether that ID is
        /// positive. Quotes are searched in SdQuoteTransactions by quote, product and date.
        /// Reservations use one CASE query: a no-show reservation is searched for the exact product
        /// only, while any other reservation also matches product 1 and takes the optional
        /// conference, group-origin and package filters. The date is bound as a parameter with its
        /// time stripped.
        /// </summary>
        private static bool tranExist(int pProductID, int pQuoteResID, DateTime pEffectiveDate, bool pIsQuote, out int pTranID, int pOriginalResID = 0, int pPackageID = 0)
        {
            pTranID = -1;
            string lSql = "";

            try
            {
                if (pIsQuote)
                {
                    lSql = "SELECT TOP 1 QuoteTransactionID FROM SdQuoteTransactions WHERE DateEffective=@DateEffective AND QuoteID=" + pQuoteResID.ToString() + " AND ProductID=" + pProductID.ToString();
                }
                else
                {
                    // The CASE branches on the reservation's NoShow flag. The no-show branch is
                    // complete on this line; everything appended below lands inside the ELSE
                    // subquery, which is closed near the end.
                    lSql = "SELECT CASE WHEN  (SELECT NoShow FROM SdReservations WHERE ReservationID=" + pQuoteResID.ToString() + ")=" + DatabaseHandler.SQLBoolean(true) + " THEN (SELECT TOP 1 TransactionID FROM SdTransactions WHERE DateEffective=@DateEffective AND Cancel_TransactionID IS NULL AND ReservationID IS NOT NULL AND ProductID=" + pProductID.ToString() + " AND ReservationID=" + pQuoteResID.ToString() + ") "; //No Show Condition
                    // The ELSE subquery accepts pProductID or product 1 and also requires the
                    // charge's reservation not to be a no-show.
                    lSql += "ELSE(SELECT TOP 1 TransactionID FROM SdTransactions WHERE DateEffective=@DateEffective AND Cancel_TransactionID IS NULL AND ReservationID IS NOT NULL AND (ProductID=" + pProductID.ToString() + " OR ProductID=" + 1.ToString() + ") AND ReservationID=" + pQuoteResID.ToString() +
                            " AND (SELECT NoShow FROM SdReservations WHERE ReservationID=SdTransactions.ReservationID)=" + DatabaseHandler.SQLBoolean(false); //for performance we limit by reservation first.

                    //if conference we need to double check the transaction for the correct reservation
                    if (SdhProducts.IsConference(pProductID))
                    {
                        // For a conference product, a given original reservation narrows the match
                        // to charges transferred from it. A non-conference product gets the same
                        // origin filter only when the reservation is a group booking.
                        lSql += " AND ReservationID=" + pQuoteResID.ToString();
                        if (pOriginalResID > 0)
                        {
                            lSql += " AND TransferedFrom_ReservationID=" + pOriginalResID.ToString();
                        }
                    }
                    else if (SdhReservation.IsGroupBooking(pQuoteResID) > 0 && pOriginalResID > 0)
                    {
                        lSql += " AND TransferedFrom_ReservationID=" + pOriginalResID.ToString();
                    }
                    if (pPackageID > 0)
                    {
                        // A package check adds the package rate name and, with an original
                        // reservation, the origin filter as well.
                        lSql += " AND Package_RateNameID=" + pPackageID.ToString();
                        if (pOriginalResID > 0)
                        {
                            lSql += " AND TransferedFrom_ReservationID=" + pOriginalResID.ToString();
                        }
                    }
                    // Example: reservation 120, not a no-show, product 7, no original or package:
                    // the ELSE subquery finds the first uncancelled charge on 120 for product 7 or
                    // 1 on that date.
                    lSql += ")";
                    lSql += " END";
                }

                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSql, null);
                    lDB.AddParameter("@DateEffective", DbType.DateTime, pEffectiveDate.Date, ParameterDirection.Input);
                    using (DbDataReader r = lDB.ExecuteReader())
                    {
                        // A SELECT CASE with no FROM always returns one row, NULL on a miss, so
                        // for reservations the outcome rests on the ID read from it. The quote
                        // query returns no row on a miss, leaving pTranID at -1.
                        if (r.Read())
                        {
                            pTranID = lDB.SQLGetId(r, 0);
                        }
                    }
                }
            }
            catch (Exception excep)
            {
                throw new Exception("Could not check if charge exists", excep);
            }

            return (pTranID > 0);
        }

        /// <summary>
        /// Counts the transactions FixTransactions would cancel: uncancelled, non-payment rows on
        /// an inactive reservation that have a product other than 3, or an expense type not flagged
        /// ShowRefund. The condition is written out again in FixTransactions, so both copies must
        /// change together for the count to match.
        /// </summary>
        public static int CountTransactionsToFix()
        {
            string lWhereCond = " SdTransactions.Cancel_TransactionID IS NULL"
                + " AND ((SdTransactions.ProductID IS NOT NULL AND SdTransactions.ProductID<>" + 3.ToString() + ")"
                + " OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID NOT IN (SELECT expType.ExpenseTypeID FROM SdlExpenseTypes AS expType WHERE expType.ShowRefund = " + DatabaseHandler.SQLBoolean(true) + "))) "
                + "AND SdTransactions.PaymentTypeID IS NULL"
                + " AND SdTransactions.ReservationID IS NOT NULL"
                + " AND SdTransactions.ReservationID IN (SELECT ReservationID FROM SdReservations WHERE SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(false) + ")";

            return SBase.Utils.CountRows("SdTransactions", " WHERE " + lWhereCond);
        }

        /// <summary>
        /// Cancels every transaction matching the same condition as CountTransactionsToFix, with
        /// reason Reservation Cancelled. IDs are read ordered by reservation and loaded one at a
        /// time into a single reused object. Returns true when at least one was cancelled and every
        /// load succeeded; no matching rows gives false, and the first failed load stops the run
        /// with false, keeping earlier cancellations.
        /// </summary>
        public static bool FixTransactions(int pActiveUserID)
        {
            bool lRet = false;
            string lSql = "";
            SdhTransaction lTrans = new SdhTransaction(Enums.TransactionTypes.Income);

            try
            {
                string lWhereCond = " SdTransactions.Cancel_TransactionID IS NULL"
                    + " AND ((SdTransactions.ProductID IS NOT NULL AND SdTransactions.ProductID<>" + 3.ToString() + ")"
                    + " OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID NOT IN (SELECT expType.ExpenseTypeID FROM SdlExpenseTypes AS expType WHERE expType.ShowRefund = " + DatabaseHandler.SQLBoolean(true) + "))) "
                    + "AND SdTransactions.PaymentTypeID IS NULL"
                    + " AND SdTransactions.ReservationID IS NOT NULL"
                    + " AND SdTransactions.ReservationID IN (SELECT ReservationID FROM SdReservations WHERE SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(false) + ")";

                lSql = "SELECT SdTransactions.TransactionID FROM SdTransactions WHERE " + lWhereCond + " ORDER BY SdTransactions.ReservationID";
                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSql, null);
                    using (DbDataReader r = lDB.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            if (lTrans.Load(lDB.SQLGetId(r, 0)))
                            {
                                lTrans.CancelTransaction("Reservation Cancelled", pActiveUserID);
                                lRet = true;
                            }
                            else
                            {
                                lRet = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception excep)
            {
                lRet = false;
                // Any failure is rethrown with an empty message, so the cause is found only in the
                // inner exception.
                throw new Exception("", excep);
            }

            return lRet;
        }

        /// <summary>
        /// True when the reservation has any uncancelled invoice for the bill account or, when no
        /// account is given, for the contact. An account ID above zero takes precedence; with
        /// neither, any uncancelled invoice on the reservation counts.
        /// </summary>
        public static bool TranInvoicedOnBillAccount(int pResID, int pAccountID, int pContactID)
        {
            string lWhere = " WHERE IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND ReservationID=" + pResID.ToString();
            if (pAccountID > 0)
            {
                lWhere += " AND AccountID=" + pAccountID.ToString();
            }
            else if (pContactID > 0)
            {
                lWhere += " AND ContactID=" + pContactID.ToString();
            }

            return (SBase.Utils.CountRows("SdInvoices", lWhere) > 0);
        }

        /// <summary>
        /// Passing -1 as product means no product filter.
        /// </summary>
        public static bool CheckTransactionsExist(int pResID, int pAccountID, int pContactID)
        {
            return CheckTransactionsExist(pResID, pAccountID, pContactID, -1);
        }

        /// <summary>
        /// True when the reservation has an uncancelled transaction matching the optional filters.
        /// A positive account wins over the contact, and a contact match only counts rows with no
        /// account.
        /// </summary>
        public static bool CheckTransactionsExist(int pResID, int pAccountID, int pContactID, int pProductID)
        {
            string lSql = " WHERE ReservationID=" + pResID.ToString() + " AND Cancel_TransactionID IS NULL";

            if (pAccountID > 0)
            {
                lSql += " AND AccountID=" + pAccountID.ToString();
            }
            else if (pContactID > 0)
            {
                lSql += " AND AccountID IS NULL AND ContactID=" + pContactID.ToString(); //if contact is specified but not account trans, limit to those with NULL on account.
            }

            if (pProductID > 0)
            {
                lSql += " AND ProductID=" + pProductID.ToString();
            }

            return (SBase.Utils.CountRows("SdTransactions", lSql) > 0);
        }

        public static bool CheckExtraTransactionsExist(int pResID, int pAccountID, int pContactID)
        {
            return CheckExtraTransactionsExist(pResID, pAccountID, pContactID, -1);
        }

        /// <summary>
        /// Same check as CheckTransactionsExist, limited to products whose type has ProductTypeType
        /// 1. Unlike that method, a contact filter here does not require AccountID to be null, so
        /// account rows of the same contact also count.
        /// </summary>
        public static bool CheckExtraTransactionsExist(int pResID, int pAccountID, int pContactID, int pProductID)
        {
            string lSql = " WHERE ReservationID=" + pResID.ToString() + " AND Cancel_TransactionID IS NULL AND ProductID IN (SELECT ProductID FROM SdlProducts WHERE SdTransactions.ProductID = SdlProducts.ProductID AND SdlProducts.ProductTypeID IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE ProductTypeType =" + 1.ToString() + "))";

            if (pAccountID > 0)
            {
                lSql += " AND AccountID=" + pAccountID.ToString();
            }
            else if (pContactID > 0)
            {
                lSql += " AND ContactID=" + pContactID.ToString();
            }

            if (pProductID > 0) //Not currently used but may be in the future.
            {
                lSql += " AND ProductID=" + pProductID.ToString();
            }

            return (SBase.Utils.CountRows("SdTransactions", lSql) > 0);
        }

        /// <summary>
        /// For a member of a group folio that is not the charge master, looks for an uncancelled
        /// charge with ProductTypeType 0 or 2 on any reservation in that group; otherwise checks
        /// the reservation's own charges through AccomChargeExist with no date filter. The clause
        /// starts with joins instead of WHERE because the product type sits two joins away from
        /// SdTransactions.
        /// </summary>
        public static bool GroupAccomChargeExist(SdhReservation pRes)
        {
            if (pRes.GroupReservationFolio > 0 && !pRes.ChargeMaster)
            {
                string lSql = " INNER JOIN"
                              + " SdReservations"
                              + " ON SdTransactions.ReservationID=SdReservations.ReservationID"
                              + " INNER JOIN"
                              + " SdlProducts"
                              + " ON SdTransactions.ProductID=SdlProducts.ProductID"
                              + " INNER JOIN"
                              + " SdlProductTypes"
                              + " ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID"
                              + " WHERE SdTransactions.Cancel_TransactionID IS NULL AND"
                              + " (SdReservations.Group_ReservationID=" + pRes.GroupReservationFolio.ToString();

                lSql += ") AND (SdlProductTypes.ProductTypeType=" + 0.ToString()
                + " OR SdlProductTypes.ProductTypeType=" + 2.ToString() + ")";

                return (SBase.Utils.CountRows("SdTransactions", lSql) > 0);
            }
            else
            {
                return AccomChargeExist(pRes.ReservationID);
            }
        }

        /// <summary>
        /// Each wrapper fills only the roles it needs and passes -1 for the rest; the private
        /// routine tries a new reservation first, then an old account, then an old contact to
        /// choose its branch.
        /// </summary>
        public static void TransferContactTransactions(int pResID, int oldContactID, int newContactID, int pActiveUserID)
        {
            transferBillAccountTransactions(pResID, -1, -1, oldContactID, newContactID, -1, pActiveUserID);
        }

        public static void TransferAccountTransactions(int pResID, int oldAccountID, int newAccountID, int pActiveUserID)
        {
            transferBillAccountTransactions(pResID, oldAccountID, newAccountID, -1, -1, -1, pActiveUserID);
        }

        /// <summary>
        /// An old contact with no new account or contact sends each matching row to cancellation.
        /// </summary>
        public static void CancelContactTransactions(int pResID, int pContactID, int pActiveUserID)
        {
            transferBillAccountTransactions(pResID, -1, -1, pContactID, -1, -1, pActiveUserID);
        }

        /// <summary>
        /// An old account with no new account or contact sends each matching row to cancellation.
        /// </summary>
        public static void CancelAccountTransactions(int pResID, int pAccountID, int pActiveUserID)
        {
            transferBillAccountTransactions(pResID, pAccountID, -1, -1, -1, -1, pActiveUserID);
        }

        /// <summary>
        /// The contact is passed as the new contact together with a new reservation, which selects
        /// the reservation-move branch: rows of that contact are moved with their contact and
        /// account kept.
        /// </summary>
        public static void TransferContactTransactionsToReservation(int pResID, int pNewResID, int pContactID, int pActiveUserID)
        {
            transferBillAccountTransactions(pResID, -1, -1, -1, pContactID, pNewResID, pActiveUserID);
        }

        /// <summary>
        /// Uses the extra-transaction routine, which only touches package rows with no product or a
        /// non-accommodation product.
        /// </summary>
        public static void TransferAccountToContactTransactions(int pResID, int pOldAccountID, int pNewAccountID, int pOldContactID, int pNewContactID, int pActiveUserID)
        {
            transferBillAccountExtraTransactions(pResID, pOldAccountID, pNewAccountID, pOldContactID, pNewContactID, -1, pActiveUserID);
        }

        /// <summary>
        /// Reassigns or cancels the transactions of one reservation for a bill-account or contact
        /// change; rows in the list attributed to other reservations are left alone. Branches are
        /// tried in a fixed order, new reservation, then old account, then old contact, so an old
        /// contact is ignored whenever an old account or new reservation is given.
        /// </summary>
        private static void transferBillAccountTransactions(int pResID, int pOldAccountID, int pNewAccountID, int pOldContactID, int pNewContactID, int pNewResID, int pActiveUserID)
        {
            List<SdhTransaction> lTransArr = GetResGroupTrans(pResID, false);
            if (lTransArr != null)
            {
                //limit to transactions that have been attributed to the current reservation
                for (int i = 0; i < lTransArr.Count; i++)
                {
                    if (lTransArr[i].ReservationID == pResID)
                    {
                        if (pNewResID > 0)
                        {
                            // A row moves only when its contact equals pNewContactID; with
                            // pNewContactID at or below zero the matching rows are cancelled
                            // instead. Moved rows keep their contact and account.
                            if (lTransArr[i].ContactID == pNewContactID)
                            {
                                if (pNewContactID <= 0)
                                {
                                    lTransArr[i].CancelTransaction("Account / Contact changed", pActiveUserID);
                                }
                                else
                                {
                                    TransferTrans(lTransArr[i].TransactionID, lTransArr[i].ContactID, lTransArr[i].AccountID, pNewResID, pActiveUserID);
                                }
                            }
                        }
                        else if (pOldAccountID > 0)
                        {
                            if (lTransArr[i].AccountID == pOldAccountID)
                            {
                                // On an account change a new contact takes the row unless it is
                                // expense type 2, then a new account, else the row is cancelled.
                                // Example: old account 4, new account 9 sends each account-4 row
                                // to TransferTrans(id, -1, 9, user); with new account -1 and new
                                // contact 6, an expense type 2 row is cancelled while the others
                                // go to contact 6.
                                if (pNewContactID > 0 && lTransArr[i].mExpenseTypeID != 2)
                                {
                                    //Very rare scenario unlikely to happen.
                                    TransferTrans(lTransArr[i].TransactionID, pNewContactID, -1, pActiveUserID);
                                }
                                else if (pNewAccountID <= 0)
                                {
                                    lTransArr[i].CancelTransaction("Account / Contact changed", pActiveUserID);
                                }
                                else
                                {
                                    TransferTrans(lTransArr[i].TransactionID, -1, pNewAccountID, pActiveUserID);
                                }
                            }
                        }
                        else if (pOldContactID > 0 && lTransArr[i].ContactID == pOldContactID)
                        {
                            // On a contact change a new account is preferred over a new contact,
                            // and the row is cancelled when neither is given.
                            if (pNewAccountID > 0)
                            {
                                TransferTrans(lTransArr[i].TransactionID, -1, pNewAccountID, pActiveUserID);
                            }
                            else if (pNewContactID <= 0)
                            {
                                lTransArr[i].CancelTransaction("Account / Contact changed", pActiveUserID);
                            }
                            else
                            {
                                TransferTrans(lTransArr[i].TransactionID, pNewContactID, -1, pActiveUserID);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same decision tree as transferBillAccountTransactions, applied only to rows on pResID
        /// that have no product or a non-accommodation product and whose rate name is a package.
        /// </summary>
        private static void transferBillAccountExtraTransactions(int pResID, int pOldAccountID, int pNewAccountID, int pOldContactID, int pNewContactID, int pNewResID, int pActiveUserID)
        {
            List<SdhTransaction> lTransArr = GetResGroupTrans(pResID, false);
            if (lTransArr != null)
            {
                //limit to transactions that have been attributed to the current reservation
                for (int i = 0; i < lTransArr.Count; i++)
                {
                    if (lTransArr[i].ProductID <= 0 || SdhProducts.IsNonAccommodation(lTransArr[i].ProductID))
                    {
                        if (SdhRateNames.IsPackage(lTransArr[i].RateNameID) && lTransArr[i].ReservationID == pResID)
                        {
                            if (pNewResID > 0)
                            {
                                if (lTransArr[i].ContactID == pNewContactID)
                                {
                                    if (pNewContactID <= 0)
                                    {
                                        lTransArr[i].CancelTransaction("Account / Contact changed", pActiveUserID);
                                    }
                                    else
                                    {
                                        TransferTrans(lTransArr[i].TransactionID, lTransArr[i].ContactID, lTransArr[i].AccountID, pNewResID, pActiveUserID);
                                    }
                                }
                            }
                            else if (pOldAccountID > 0)
                            {
                                if (lTransArr[i].AccountID == pOldAccountID)
                                {
                                    if (pNewContactID > 0 && lTransArr[i].mExpenseTypeID != 2)
                                    {
                                        //Very rare scenario unlikely to happen.
                                        TransferTrans(lTransArr[i].TransactionID, pNewContactID, -1, pActiveUserID);
                                    }
                                    else if (pNewAccountID <= 0)
                                    {
                                        lTransArr[i].CancelTransaction("Account / Contact changed", pActiveUserID);
                                    }
                                    else
                                    {
                                        TransferTrans(lTransArr[i].TransactionID, -1, pNewAccountID, pActiveUserID);
                                    }
                                }
                            }
                            else if (pOldContactID > 0 && lTransArr[i].ContactID == pOldContactID)
                            {
                                if (pNewAccountID > 0)
                                {
                                    TransferTrans(lTransArr[i].TransactionID, -1, pNewAccountID, pActiveUserID);
                                }
                                else if (pNewContactID <= 0)
                                {
                                    lTransArr[i].CancelTransaction("Account / Contact changed", pActiveUserID);
                                }
                                else
                                {
                                    TransferTrans(lTransArr[i].TransactionID, pNewContactID, -1, pActiveUserID);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves uninvoiced transactions onto an open POS tab by cancelling each one and saving a
        /// copy tied to the tab. Returns false for an empty ID list, a non-positive tab or user, or
        /// a closed tab; otherwise true, even when every ID was filtered out as invoiced or did not
        /// load.
        /// </summary>
        public static bool TransferTransToPOS(List<int> pTransactionIDs, int pPosTabID, int pActiveUserID)
        {
            try
            {
                //Make sure we have good TransactionIDs
                if (pTransactionIDs == null || pTransactionIDs.Count <= 0)
                {
                    return false;
                }

                if (pPosTabID <= 0 || pActiveUserID <= 0)
                {
                    return false;
                }

                //Check POSTab whether it's closed or not
                SdhPosTab lPosTab = new SdhPosTab();
                lPosTab.Load(pPosTabID);
                if (lPosTab.Closed)
                {
                    //Using earlier logic we won't be reach here.
                    return false;
                }

                // Example: IDs 12 and 15 become the text 12, 15 inside the IN list.
                string lTransactionIDsStr = string.Join(", ", pTransactionIDs.Select(x => x.ToString()).ToArray());

                //Load the transactions
                SdhTransaction lTrans = new SdhTransaction(Enums.TransactionTypes.Income);
                // IDs linked to an uncancelled row in SxInvoiceTransaction are excluded, so
                // invoiced charges stay where they are.
                var lTransList = lTrans.LoadTransactions("WHERE SdTransactions.TransactionID IN (" + lTransactionIDsStr + ") AND TransactionID NOT IN (SELECT X.TransactionID FROM SxInvoiceTransaction X WHERE X.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")", 0, null);
                foreach (SdhTransaction transaction in lTransList)
                {
                    //Cancel Reason
                    transaction.CancelTransaction("Transfered to POS", pActiveUserID);

                    // After the cancellation the same object is reused as the new record: clearing
                    // the transaction and cancellation IDs keeps the copy from carrying the
                    // original's identity, and clearing contact, account and reservation leaves it
                    // tied to the tab only.
                    transaction.CancelTransactionID = -1;
                    transaction.TransactionID = -1;
                    //Original Reservation is used to find the Folio Number for the Payment Receipt, that's why we retain.
                    if (transaction.PaymentTypeID <= 0)
                    {
                        transaction.OriginalReservationID = -1;
                    }
                    transaction.ContactID = -1;
                    transaction.AccountID = -1;
                    transaction.ReservationID = -1;
                    // The copy is marked as printed and dated now, not with the original effective
                    // date.
                    transaction.IsPOSPrinted = true;

                    transaction.PosTabID = pPosTabID;
                    transaction.DateEffective = DateTime.Now;

                    // New transaction needs to be created with the needed values
                    transaction.SaveNew(-1, -1, -1, transaction.PaymentTypeID, true, pActiveUserID);
                }
                return true;
            }
            catch (Exception excep)
            {
                throw new Exception("Could not transfer Transactions to POS.", excep);
            }
        }

        /// <summary>
        /// Passes SqlDateTime.MinValue, which the four-argument overload treats as no date filter.
        /// </summary>
        public static bool AccomChargeExist(int pResID)
        {
            return AccomChargeExist(pResID, SqlDateTime.MinValue.Value);
        }

        /// <summary>
        /// Checks if accommodation charges exist for the specified date
        /// </summary>
        /// <param name="pResID">The reservation to check</param>
        /// <param name="pEffectiveDate">The effective date to for which we need to check</param>
        /// <returns></returns>
        public static bool AccomChargeExist(int pResID, DateTime pEffectiveDate)
        {
            return AccomChargeExist(pResID, pEffectiveDate, false);
        }

        public static bool AccomChargeExist(int pResID, DateTime pEffectiveDate, bool pUseOriginal)
        {
            return AccomChargeExist(pResID, pEffectiveDate, pUseOriginal, -1);
        }

        /// <summary>
        /// Looks for one uncancelled charge whose product type has ProductTypeType 0 or 2 on the
        /// reservation. pUseOriginal widens this to charges transferred away from it; a date other
        /// than SqlDateTime.MinValue adds an exact match on its date part; a positive contact
        /// narrows to that contact.
        /// </summary>
        public static bool AccomChargeExist(int pResID, DateTime pEffectiveDate, bool pUseOriginal, int pContactID)
        {
            string lSql;
            object lRet = -1;

            try
            {
                lSql = "SELECT TOP 1 SdTransactions.TransactionID FROM SdTransactions INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdTransactions.Cancel_TransactionID IS NULL AND (SdlProductTypes.ProductTypeType=" + 0.ToString() + " OR SdlProductTypes.ProductTypeType=" + 2.ToString() + ")";
                if (pUseOriginal)
                {
                    lSql += " AND (SdTransactions.TransferedFrom_ReservationID=" + pResID.ToString() + " OR SdTransactions.ReservationID=" + pResID.ToString() + ")";
                }
                else
                {
                    lSql += " AND SdTransactions.ReservationID=" + pResID.ToString();
                }

                if (pEffectiveDate != SqlDateTime.MinValue.Value)
                {
                    lSql += " AND SdTransactions.DateEffective=@DateEffective";
                }

                if (pContactID > 0)
                {
                    lSql += " AND SdTransactions.ContactID=" + pContactID.ToString();
                }

                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSql, null);
                    // The date condition and its parameter use the same test, so the text and the
                    // bound parameter stay in step.
                    if (pEffectiveDate != SqlDateTime.MinValue.Value)
                    {
                        lDB.AddParameter("@DateEffective", DbType.DateTime, pEffectiveDate.Date, ParameterDirection.Input);
                    }
                    // ExecuteScalar gives null when no row matches; that case becomes -1 so the
                    // final cast and comparison yield false. Example: no charge on the date gives
                    // null, then -1, then false; a hit with ID 57 gives true.
                    lRet = lDB.ExecuteScalar();
                    if (lRet != null && lRet != DBNull.Value && lRet.GetType() == typeof(int))
                    {
                        lRet = (int)lRet;
                    }
                    if (lRet == null)
                    {
                        lRet = -1;
                    }
                }
            }
            catch (Exception excep)
            {
                throw new Exception("Could not check if accommodation charges exist", excep);
            }

            return ((int)lRet > 0);
        }
    }
}
