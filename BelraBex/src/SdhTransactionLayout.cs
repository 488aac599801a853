using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BelraBex
{
    /// <summary>
    /// Only the Transactions property carries DataMember, so a serialized layout holds just the
    /// packed rows. The reservation, quote, settings and flags in the private fields are not
    /// written out, and a deserialized instance has them at their defaults.
    /// </summary>
    [DataContractAttribute]
    public class SdhTransactionLayout
    {
        #region Constants

        /// <summary>
        /// Read only at the end of packTransactions. It stays false unless a constructor got past
        /// its empty-list check, so a constructor that returns early never triggers a sort.
        /// </summary>
        private bool mDoSort;
        /// <summary>
        /// The packed output rows. It is null until packTransactions runs, so a constructor that
        /// returns early on an empty transaction list leaves Transactions null. transactionExist
        /// and every *Exist helper scan this list, which makes it both the result and the record of
        /// which transactions are already claimed by a row.
        /// </summary>
        private List<SdhTransaction.sTransDispInfo> mTransactions;
        /// <summary>
        /// Filled by loadGroup with one entry per active member reservation of a group folio;
        /// getRoomName searches it to label each row with the member's room product. It stays null
        /// when the reservation is not in a group or the group query returns no rows.
        /// </summary>
        private Structs.groupDetails[] mGroupDetails;
        /// <summary>
        /// Reservation context. checkReservationID, the *Exist lookups and both pack methods read
        /// its ReservationID, ConfResID, IsConference, GroupReservationFolio and naming fields, so
        /// it has to be set before packTransactions runs.
        /// </summary>
        private SdhReservation mRes;
        /// <summary>
        /// Selects which venue format settings newLevyDisplay consults. It keeps its default value
        /// when a constructor returns before assigning it.
        /// </summary>
        private Enums.HTMLDocType mDocType;
        /// <summary>
        /// When true, packStandardSummaryDispInfo keeps levies out of the row amount and folds them
        /// into the unit price shown in the description instead. The third constructor always sets
        /// it.
        /// </summary>
        private bool mExcludeLevyFromPDFAmount;
        /// <summary>
        /// Set by doInvoiceSetupSummaryPackages when packaged accommodation exists. Together with
        /// mAccStandardSummaryAccomListCheck it decides whether the ordinary package and
        /// accommodation phases run under standard summary. Neither flag is ever set back to false,
        /// so a second packTransactions call on the same instance keeps earlier values.
        /// </summary>
        private bool mAccStandardSummaryPackageListCheck;
        /// <summary>
        /// Set by doInvoiceSetupSummaryAccom when unpackaged accommodation exists; it works
        /// together with mAccStandardSummaryPackageListCheck to gate the ordinary phases.
        /// </summary>
        private bool mAccStandardSummaryAccomListCheck;
        /// <summary>
        /// Set when standard summary finds packaged extras but no packaged accommodation. It makes
        /// the invoice package step group those extras even when InvoiceSummarisePackages is off.
        /// </summary>
        private bool mExtrasToBeCharged;
        /// <summary>
        /// Exposes the packed rows. Assigning a list replaces the lookup set that later
        /// transactionExist and *Exist calls search.
        /// </summary>
        [DataMemberAttribute] public List<SdhTransaction.sTransDispInfo> Transactions
        {
            get { return mTransactions; }
            set { mTransactions = value; }
        }

        /// <summary>
        /// The view picks which branch of packTransactions runs and changes compareProductIDs and
        /// the description rules in both pack methods; the Detailed default applies only when no
        /// constructor overrides it.
        /// </summary>
        private Enums.TransactionViewConsts
            mTransView = Enums.TransactionViewConsts.Detailed;

        /// <summary>
        /// Default instance, replaced only by the third constructor. packStandardSummaryDispInfo
        /// uses its QuoteID for quote dates when the reservation has no positive ID.
        /// </summary>
        private SdhQuote mQuote = new SdhQuote();
        /// <summary>
        /// Recomputed from the venue's foreign currency flag and the reservation's
        /// ExcludeLocalPricePDF just before each use. When false, descriptions leave out the
        /// quantity in front of the price.
        /// </summary>
        private bool mShowLocalRates = true;

        #endregion

        
        /// <summary>
        /// Loads the reservation and its transactions itself. A positive reservation ID wins over
        /// the quote ID; on the quote path the quote's custom rate and rate name are copied onto
        /// the reservation, so package names resolve through mRes.CustomRateID. With no
        /// transactions it returns before setting any view or type, leaving Transactions null.
        /// </summary>
        public SdhTransactionLayout(Enums.TransactionViewConsts pTransView,
            int pReservationID, int pQuoteID, Enums.HTMLDocType pDocType, bool pDoSort = true)
        {
            // Built even when the ID is not positive; checkReservationID then accepts every
            // transaction as long as the loaded reservation's ReservationID is not positive.
            mRes = new SdhReservation(pReservationID);

            List<SdhTransaction> mTranArr = new List<SdhTransaction>();
            // Constructed on both paths, but its rate fields are used only when the quote path is
            // taken.
            SdhQuote tQuote = new SdhQuote(pQuoteID, Enums.ShAppTypes.RES);

            // A group member reads the whole folio's transactions by the folio ID, with the second
            // argument flagging the group load. Otherwise only the reservation's own transactions
            // are fetched.
            if (pReservationID > 0)
                mTranArr = SdhTransaction.GetResGroupTrans(
                    mRes.GroupReservationFolio > 0 ? mRes.GroupReservationFolio : mRes.ReservationID,
                    (mRes.GroupReservationFolio > 0) );
            else if (pQuoteID > 0)
            {
                // Copied before packing because package names and rate lookups read these fields
                // from mRes, not from the quote.
                mRes.CustomRateID = tQuote.CustomRateID;
                mRes.RateNameID = tQuote.RateNameID;

                mTranArr = SdhTransaction.GetQuoteTransactions(pQuoteID);
            }

            // Null or empty input stops here, before mDocType, mDoSort and mTransView are assigned
            // and before mTransactions is created.
            if (mTranArr == null || mTranArr.Count <= 0) return;

            // These must be set before packTransactions, which reads them throughout its branches
            // and helpers.
            mDocType = pDocType;
            mDoSort = pDoSort;
            mTransView = pTransView;

            // Uses the default pIsQuote of false, so standard summary rows look up reservation
            // dates rather than quote dates.
            packTransactions(mTranArr);
        }

        /// <summary>
        /// Packs a caller-supplied transaction list against a caller-supplied reservation with no
        /// loading here. pIsQuote is handed to the standard summary packers to choose quote dates,
        /// and pExcludeLevyFromPDFAmount controls whether levies are added to their amounts.
        /// </summary>
        public SdhTransactionLayout(Enums.TransactionViewConsts pTransView,
            SdhReservation pRes, List<SdhTransaction> pTranArr,
            Enums.HTMLDocType pDocType, bool pDoSort = true, bool pIsQuote = false, bool pExcludeLevyFromPDFAmount = false)
        {
            // Returns before mRes is stored, so an empty list leaves mRes null as well as
            // Transactions.
            if (pTranArr == null || pTranArr.Count <= 0) return;

            mDocType = pDocType;
            mDoSort = pDoSort;
            mExcludeLevyFromPDFAmount = pExcludeLevyFromPDFAmount;
            // Stored before packing because packTransactions and nearly every helper dereference
            // it.
            mRes = pRes;
            mTransView = pTransView;
            packTransactions(pTranArr, pIsQuote);
        }

        /// <summary>
        /// Fixed-purpose constructor: it loads the reservation or quote like the first constructor,
        /// then always packs as a sorted tax invoice in the Invoice view with levies kept out of
        /// standard summary amounts. The quote object is kept in mQuote for quote date lookups.
        /// </summary>
        public SdhTransactionLayout(int pReservationID, int pQuoteID, bool pIsQuote)
        {
            mRes = new SdhReservation(pReservationID);
            List<SdhTransaction> mTranArr = new List<SdhTransaction>();
            SdhQuote tQuote = new SdhQuote(pQuoteID, Enums.ShAppTypes.RES);
            // Kept so packStandardSummaryDispInfo can fall back to the quote ID when the
            // reservation ID is not positive.
            mQuote = tQuote;
            if (pReservationID > 0)
                mTranArr = SdhTransaction.GetResGroupTrans(
                    mRes.GroupReservationFolio > 0 ? mRes.GroupReservationFolio : mRes.ReservationID,
                    (mRes.GroupReservationFolio > 0));
            else if (pQuoteID > 0)
            {
                mRes.CustomRateID = tQuote.CustomRateID;
                mRes.RateNameID = tQuote.RateNameID;
                mTranArr = SdhTransaction.GetQuoteTransactions(pQuoteID);
            }

            // Same early return as the first constructor: the fixed settings below are applied
            // only when there is something to pack.
            if (mTranArr == null || mTranArr.Count <= 0) return;

            mDocType = Enums.HTMLDocType.TaxInvoice;
            mDoSort = true;
            // Makes packStandardSummaryDispInfo and setInvCustomText show a unit price that adds
            // the levies back instead of including them in the amount.
            mExcludeLevyFromPDFAmount = true;
            mTransView = Enums.TransactionViewConsts.Invoice;
            packTransactions(mTranArr, pIsQuote);
        }

        /// <summary>
        /// Fills mTransactions from pTranArr according to mTransView. The list is replaced at the
        /// start of each call, but the standard summary flags are only ever set. Transactions are
        /// matched with the outer index i as group starter and an inner index j scanning from i
        /// onward, so a group always begins at its earliest transaction, and the exist checks stop
        /// later members from starting a second row. Any exception is logged and rethrown wrapped.
        /// </summary>
        public void packTransactions(List<SdhTransaction> pTranArr, bool pIsQuote = false )
        {
            // One variable is reused for every row. Each call passes TInfo.mTransacts by value
            // before packDispInfo overwrites TInfo through its out parameter, and packDispInfo
            // stores that same list back into the new row, so the list the caller built survives.
            SdhTransaction.sTransDispInfo TInfo = new SdhTransaction.sTransDispInfo();

            try
            {
                // Group members must be loaded before any row is packed, because the room column
                // of each row is looked up in mGroupDetails.
                if (mRes != null)
                    if (mRes.GroupReservationFolio > 0) loadGroup(mRes.GroupReservationFolio);

                // A fresh list per call; the exist lookups below see only rows added during this
                // call.
                mTransactions = new List<SdhTransaction.sTransDispInfo>();

                switch (mTransView)
                {
                    // One row per transaction in input order, with no grouping and levy totals of
                    // zero.
                    case Enums.TransactionViewConsts.Detailed:
                        foreach (SdhTransaction trans in pTranArr)
                        {
                            TInfo.mTransacts = new List<SdhTransaction>();
                            TInfo.mTransacts.Add(trans);
                            packDispInfo(out TInfo, trans, TInfo.mTransacts, false, 0, 0);
                            mTransactions.Add(TInfo);
                        }

                        break;

                    // Invoice view runs its phases in a fixed order, each appending to
                    // mTransactions: standard summary setup, packages with POS tabs,
                    // accommodation, non-accommodation, levies, and payments with expenses. Later
                    // phases rely on rows from earlier ones through transactionExist and the exist
                    // lookups, so moving a phase changes which row a transaction ends up in.
                    case Enums.TransactionViewConsts.Invoice:
                        #region Invoice View

                        // Standard summary rows are added straight into mTransactions before the
                        // other phases, and the two list-check flags they set switch off the
                        // ordinary package and accommodation phases.
                        if (SdlCache.ActiveVenue.InvoiceStandardSummary)
                        {
                            doInvoiceSetupSummaryPackages(pTranArr, pIsQuote);
                            doInvoiceSetupSummaryAccom(pTranArr, pIsQuote);

                        }

                        // Accumulators for POS tab levy totals; they are reset after each package
                        // step and then refilled by the POS step of the same iteration.
                        decimal mTotLevies = 0;
                        decimal mTotLevyTaxes = 0;

                        #region Packages

                        // Each iteration tries the transaction first as a package starter and then
                        // as a POS starter.
                        for (int i = 0; i < pTranArr.Count; i++)
                        {
                            // The ordinary package grouping runs when standard summary is off, or
                            // when it is on but found neither packaged nor unpackaged
                            // accommodation.
                            if (!SdlCache.ActiveVenue.InvoiceStandardSummary || (!mAccStandardSummaryAccomListCheck && !mAccStandardSummaryPackageListCheck))
                            {
                                // Packages are grouped when the venue summarises packages, or when
                                // standard summary marked packaged extras to be charged.
                                if (SdlCache.ActiveVenue.InvoiceSummarisePackages || mExtrasToBeCharged)
                                {
                                    // The starter must belong to a package and must not already
                                    // sit in a row, so members grouped under an earlier starter
                                    // are skipped as starters.
                                    if (SdhRateNames.IsPackage(pTranArr[i].PackageID) &&
                                        !transactionExist(pTranArr[i].TransactionID))
                                    {
                                        // Old levy display with levies excluded from packages: a
                                        // levy starter gets its own row of levies with the same
                                        // package, reservation, account, contact and LevyID, apart
                                        // from the package's products.
                                        if (!newLevyDisplay() && SdlCache.ActiveVenue.InvoiceExclLevyFromPackage &&
                                            pTranArr[i].LevyID > 0)
                                        {
                                            TInfo.mTransacts = new List<SdhTransaction>();
                                            // Scanning from i itself puts the starter into its own
                                            // group; transactions before i were either claimed
                                            // already or did not match an earlier starter.
                                            for (int j = i; j < pTranArr.Count; j++)
                                            {
                                                if (pTranArr[j].PackageID == pTranArr[i].PackageID &&
                                                    checkReservationID(pTranArr[j], pTranArr[i].ReservationID) &&
                                                    pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                                    pTranArr[j].ContactID == pTranArr[i].ContactID)
                                                {
                                                    // By-reservation summarising also requires the same
                                                    // original reservation, so a group folio shows each
                                                    // member's package levies separately.
                                                    if (SdlCache.ActiveVenue.InvoiceSummarisePackagesByReservation)
                                                    {
                                                        if (pTranArr[j].OriginalReservationID ==
                                                            pTranArr[i].OriginalReservationID &&
                                                            pTranArr[j].LevyID == pTranArr[i].LevyID)
                                                        {
                                                            TInfo.mTransacts.Add(pTranArr[j]);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        //Safty check
                                                        if (pTranArr[j].LevyID == pTranArr[i].LevyID)
                                                        {
                                                            TInfo.mTransacts.Add(pTranArr[j]);
                                                        }
                                                    }
                                                }
                                            }

                                            // Emits a row only when at least one levy matched the
                                            // starter.
                                            if (TInfo.mTransacts.Count >= 1)
                                            {
                                                // isPackage is false here, so the row quantity is
                                                // the summed quantity of the levy transactions
                                                // rather than a package count.
                                                packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                    mTotLevies, mTotLevyTaxes);
                                                mTransactions.Add(TInfo);
                                            }
                                        }
                                        else
                                        {
                                            //Packages When No Levies Should Be Display Or Levies Are Exluded From Packages
                                            decimal pTotLevies = 0;
                                            decimal pLevyTaxes = 0;

                                            TInfo.mTransacts = new List<SdhTransaction>();
                                            for (int j = i; j < pTranArr.Count; j++)
                                            {
                                                // By-pax grouping adds a pax match: a member with
                                                // all four counts zero always qualifies, otherwise
                                                // one of its non-zero counts must equal the
                                                // starter's. For a starter with Adults 2, members
                                                // with Adults 2 join, while a member with Adults 0
                                                // and Child1 1 joins only if the starter's Child1 is
                                                // also 1.
                                                if (SdlCache.ActiveVenue.InvoiceSummarisePackagesByPax)
                                                {
                                                    if (pTranArr[j].PackageID == pTranArr[i].PackageID &&
                                                        checkReservationID(pTranArr[j], pTranArr[i].ReservationID) &&
                                                        pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                                        pTranArr[j].ContactID == pTranArr[i].ContactID &&
                                                        (
                                                            (pTranArr[j].Adults == 0 && pTranArr[j].Child1 == 0 &&
                                                             pTranArr[j].Child2 == 0 && pTranArr[j].Child3 == 0) ||
                                                            (pTranArr[j].Adults != 0 &&
                                                             pTranArr[j].Adults == pTranArr[i].Adults) ||
                                                            (pTranArr[j].Child1 != 0 &&
                                                             pTranArr[j].Child1 == pTranArr[i].Child1) ||
                                                            (pTranArr[j].Child2 != 0 &&
                                                             pTranArr[j].Child2 == pTranArr[i].Child2) ||
                                                            (pTranArr[j].Child3 != 0 &&
                                                             pTranArr[j].Child3 == pTranArr[i].Child3)))
                                                    {
                                                        // With the new levy display a levy member still
                                                        // joins the group, and the levies whose source is
                                                        // that member are added to the package's levy
                                                        // totals.
                                                        if (newLevyDisplay() && pTranArr[j].LevyID > 0)
                                                        {
                                                            getTotalLevies(pTranArr[j].TransactionID, pTranArr,
                                                                ref pTotLevies, ref pLevyTaxes);
                                                        }
                                                        else
                                                        {
                                                            // Old levy display with levies excluded from
                                                            // packages: levy members stay out of the product
                                                            // group, since they form their own rows when they
                                                            // start a group.
                                                            if (SdlCache.ActiveVenue.InvoiceExclLevyFromPackage &&
                                                                pTranArr[j].LevyID > 0)
                                                            {
                                                                continue;
                                                            }
                                                        }

                                                        TInfo.mTransacts.Add(pTranArr[j]);
                                                    }
                                                }
                                                else if (SdlCache.ActiveVenue.InvoiceSummarisePackagesByDay)
                                                {
                                                    if (pTranArr[j].PackageID == pTranArr[i].PackageID &&
                                                        checkReservationID(pTranArr[j], pTranArr[i].ReservationID))
                                                    {
                                                        // Only the calendar day counts, so transactions
                                                        // posted at different times on the same day group
                                                        // together.
                                                        if (pTranArr[j].DateEffective.Date ==
                                                            pTranArr[i].DateEffective.Date &&
                                                            pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                                            pTranArr[j].ContactID == pTranArr[i].ContactID)
                                                        {
                                                            if (SdlCache.ActiveVenue
                                                                .InvoiceSummarisePackagesByReservation)
                                                            {
                                                                if (pTranArr[j].OriginalReservationID ==
                                                                    pTranArr[i].OriginalReservationID)
                                                                {
                                                                    if (newLevyDisplay() && pTranArr[j].LevyID > 0)
                                                                    {
                                                                        getTotalLevies(pTranArr[j].TransactionID,
                                                                            pTranArr,
                                                                            ref pTotLevies, ref pLevyTaxes);
                                                                    }
                                                                    else
                                                                    {
                                                                        if (SdlCache.ActiveVenue
                                                                                .InvoiceExclLevyFromPackage &&
                                                                            pTranArr[j].LevyID > 0)
                                                                        {
                                                                            continue;
                                                                        }
                                                                    }

                                                                    TInfo.mTransacts.Add(pTranArr[j]);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (newLevyDisplay() && pTranArr[j].LevyID > 0)
                                                                {
                                                                    getTotalLevies(pTranArr[j].TransactionID,
                                                                        pTranArr,
                                                                        ref pTotLevies, ref pLevyTaxes);
                                                                }
                                                                else
                                                                {
                                                                    if (SdlCache.ActiveVenue
                                                                            .InvoiceExclLevyFromPackage &&
                                                                        pTranArr[j].LevyID > 0)
                                                                    {
                                                                        continue;
                                                                    }
                                                                }

                                                                TInfo.mTransacts.Add(pTranArr[j]);
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Default package grouping: same package,
                                                    // reservation, account and contact, regardless of
                                                    // day or pax.
                                                    if (pTranArr[j].PackageID == pTranArr[i].PackageID &&
                                                        checkReservationID(pTranArr[j], pTranArr[i].ReservationID) &&
                                                        pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                                        pTranArr[j].ContactID == pTranArr[i].ContactID)
                                                    {
                                                        if (SdlCache.ActiveVenue.InvoiceSummarisePackagesByReservation)
                                                        {
                                                            if (pTranArr[j].OriginalReservationID ==
                                                                pTranArr[i].OriginalReservationID)
                                                            {
                                                                if (newLevyDisplay() && pTranArr[j].LevyID > 0)
                                                                {
                                                                    getTotalLevies(pTranArr[j].TransactionID, pTranArr,
                                                                        ref pTotLevies, ref pLevyTaxes);
                                                                }
                                                                else
                                                                {
                                                                    if (SdlCache.ActiveVenue.InvoiceExclLevyFromPackage &&
                                                                        pTranArr[j].LevyID > 0)
                                                                    {
                                                                        continue;
                                                                    }
                                                                }

                                                                TInfo.mTransacts.Add(pTranArr[j]);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // In this branch the new levy display sums the
                                                            // levies attached to every member, whether the
                                                            // member is a levy or a product.
                                                            if (newLevyDisplay())
                                                            {
                                                                getTotalLevies(pTranArr[j].TransactionID, pTranArr,
                                                                    ref pTotLevies, ref pLevyTaxes);
                                                            }
                                                            else
                                                            {
                                                                if (SdlCache.ActiveVenue.InvoiceExclLevyFromPackage &&
                                                                    pTranArr[j].LevyID > 0)
                                                                {
                                                                    continue;
                                                                }
                                                            }

                                                            TInfo.mTransacts.Add(pTranArr[j]);
                                                        }
                                                    }
                                                }
                                            }

                                            // isPackage true makes packDispInfo count the quantity
                                            // through getPackageCount and name the row after the
                                            // package.
                                            if (TInfo.mTransacts.Count >= 1)
                                            {
                                                packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, true,
                                                    pTotLevies, pLevyTaxes);
                                                mTransactions.Add(TInfo);
                                            }
                                        }
                                    }
                                }
                            }

                            // Clears the accumulators so the POS step of this iteration starts its
                            // levy totals from zero.
                            mTotLevies = 0;
                            mTotLevyTaxes = 0;

                            #endregion

                            #region POS Transactions

                            // POS step: a POS tab or receipt transaction not yet in a row starts a
                            // group of all transactions sharing its tab or receipt.
                            if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                isPosTransaction(pTranArr[i])
                                && !transactionExist(pTranArr[i].TransactionID)
                            )
                            {
                                // A packaged POS transaction is left to the package rows unless
                                // both package summarising and standard summary are off.
                                if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) ||
                                    (!SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                     !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                {
                                    TInfo.mTransacts = new List<SdhTransaction>();
                                    for (int j = i; j < pTranArr.Count; j++)
                                    {
                                        // Payments on the tab are left out here and handled by the
                                        // payment phase.
                                        if (pTranArr[j].PaymentTypeID <= 0)
                                        {
                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) || (
                                                    !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                    !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                            {
                                                //Summarised POS Transactions
                                                if (matchingPOSTrans(pTranArr[j], pTranArr[i]) &&
                                                    checkReservationID(pTranArr[j], pTranArr[i].ReservationID) &&
                                                    pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                                    pTranArr[j].ContactID == pTranArr[i].ContactID)
                                                {
                                                    // Levies attached to each POS member are summed into
                                                    // the tab row's levy totals.
                                                    if (newLevyDisplay())
                                                    {
                                                        getTotalLevies(pTranArr[j].TransactionID, pTranArr,
                                                            ref mTotLevies, ref mTotLevyTaxes);
                                                    }
                                                    // Skips members that an earlier row already claimed,
                                                    // so a transaction reachable from two tabs is shown
                                                    // once.
                                                    if (!transactionExist(pTranArr[j].TransactionID)) {
                                                        TInfo.mTransacts.Add(pTranArr[j]);
                                                    }
                                                }

                                            }
                                        }
                                    }

                                    // No row is emitted when every candidate was already claimed.
                                    if (TInfo.mTransacts != null && TInfo.mTransacts.Count > 0)
                                    {
                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, mTotLevies,
                                            mTotLevyTaxes);
                                        mTransactions.Add(TInfo);
                                    }
                                }
                            }

                            #endregion
                        }

                        #region Accommodation Products

                        // Same gate as the package step: ordinary accommodation grouping is
                        // skipped when standard summary produced accommodation or package rows.
                        if (!SdlCache.ActiveVenue.InvoiceStandardSummary || (!mAccStandardSummaryAccomListCheck&&!mAccStandardSummaryPackageListCheck))
                        {

                            // Levy totals of the row being built; each starter resets them before
                            // summing.
                            decimal mLevies = 0;
                            decimal mLevyTaxes = 0;

                            // InvoiceSummariseAcc selects the grouping; a value outside the listed
                            // cases adds no accommodation rows.
                            switch (SdlCache.ActiveVenue.InvoiceSummariseAcc)
                            {
                                case 1: //Date
                                    // Groups accommodation by product, effective day, reservation,
                                    // account, contact and unit price.
                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        // Packaged transactions are skipped here when package
                                        // summarising is on, because the package step already
                                        // grouped them.
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) ||
                                            !SdlCache.ActiveVenue.InvoiceSummarisePackages)
                                        {
                                            if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                isPosTransaction(pTranArr[i]))
                                            {
                                                //Do Nothing Here POS TRans Handled Above
                                            }
                                            else if (
                                                pTranArr[i].ProductID > 0 &&
                                                !SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
                                            {
                                                mLevies = 0;
                                                mLevyTaxes = 0;
                                                // A product or product type listed in the venue's
                                                // invoice layouts is never merged with others and
                                                // goes to the single-row branch below.
                                                if (mayBeSummarised(pTranArr[i].ProductID))
                                                {
                                                    // The seven-argument overload matches an existing
                                                    // row on product, package, day, reservation,
                                                    // account, contact and unit price rounded to two
                                                    // decimals; a match means this starter was already
                                                    // absorbed into that row.
                                                    if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID,
                                                        pTranArr[i].DateEffective, pTranArr[i].ReservationID,
                                                        pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice))
                                                    {
                                                        TInfo.mTransacts = new List<SdhTransaction>();
                                                        for (int j = i; j < pTranArr.Count; j++)
                                                        {
                                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) ||
                                                                !SdlCache.ActiveVenue.InvoiceSummarisePackages)
                                                            {
                                                                if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                                    isPosTransaction(pTranArr[j]))
                                                                {
                                                                    //Do Nothing Here POS TRans Handled Above
                                                                }
                                                                else
                                                                {
                                                                    // Exact product ID equality here, unlike the
                                                                    // compareProductIDs test the other cases use.
                                                                    if (pTranArr[j].ProductID == pTranArr[i].ProductID)
                                                                    {
                                                                        // The effective date is compared by calendar day;
                                                                        // account, contact and the stored UnitPrice must
                                                                        // also be equal.
                                                                        if (pTranArr[j].DateEffective.Date ==
                                                                            pTranArr[i].DateEffective.Date &&
                                                                            checkReservationID(pTranArr[j],
                                                                                pTranArr[i].ReservationID) &&
                                                                            pTranArr[j].AccountID ==
                                                                            pTranArr[i].AccountID &&
                                                                            pTranArr[j].ContactID ==
                                                                            pTranArr[i].ContactID &&
                                                                            pTranArr[j].UnitPrice == pTranArr[i].UnitPrice)
                                                                        {
                                                                            // Levies are summed for every member joining the
                                                                            // row, so the row's levy total covers all merged
                                                                            // nights.
                                                                            if (newLevyDisplay())
                                                                            {
                                                                                getTotalLevies(
                                                                                    pTranArr[j].TransactionID, pTranArr,
                                                                                    ref mLevies, ref mLevyTaxes);
                                                                            }

                                                                            TInfo.mTransacts.Add(pTranArr[j]);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        // No count check: the group normally holds at least
                                                        // the starter, and packDispInfo falls back to the
                                                        // starter's dates if the list is empty.
                                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                            mLevies,
                                                            mLevyTaxes);
                                                        // The row goes straight into mTransactions, so
                                                        // productExist sees it for the remaining starters of
                                                        // this case.
                                                        mTransactions.Add(TInfo);
                                                    }
                                                }
                                                else //No Summarise Don't Perform Check
                                                {
                                                    // Non-summarisable products get one row each without
                                                    // an exist check, so identical transactions are
                                                    // never merged.
                                                    if (newLevyDisplay())
                                                    {
                                                        getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref mLevies,
                                                            ref mLevyTaxes);
                                                    }

                                                    // Capacity one because the list only ever holds this
                                                    // transaction.
                                                    TInfo.mTransacts = new List<SdhTransaction>(1);
                                                    TInfo.mTransacts.Add(pTranArr[i]);

                                                    packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, mLevies,
                                                        mLevyTaxes);
                                                    mTransactions.Add(TInfo);
                                                }
                                            }
                                        }
                                    }

                                    break;
                                // Groups accommodation through compareProductIDs, which in the
                                // Invoice view compares product types for this setting, plus
                                // reservation, account, contact and unit price.
                                case 2: //Summarise Accommodation By Product Type
                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) ||
                                            !SdlCache.ActiveVenue.InvoiceSummarisePackages)
                                        {
                                            if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                isPosTransaction(pTranArr[i]))
                                            {
                                                //Do Nothing Here POS TRans Handled Above
                                            }
                                            else if (
                                                pTranArr[i].ProductID > 0 &&
                                                !SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
                                            {
                                                mLevies = 0;
                                                mLevyTaxes = 0;
                                                if (mayBeSummarised(pTranArr[i].ProductID))
                                                {
                                                    // The exist check compares the starter's Amount
                                                    // divided by Quantity, rounded to two decimals, with
                                                    // the row's unit price; Amount 300 and Quantity 3
                                                    // give 100.00.
                                                    if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID,
                                                        pTranArr[i].ReservationID, pTranArr[i].AccountID,
                                                        pTranArr[i].ContactID, getUnitPriceFromAmount(pTranArr[i])))
                                                    {
                                                        TInfo.mTransacts = new List<SdhTransaction>();
                                                        for (int j = i; j < pTranArr.Count; j++)
                                                        {
                                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) ||
                                                                !SdlCache.ActiveVenue.InvoiceSummarisePackages)
                                                            {
                                                                if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                                    isPosTransaction(pTranArr[j]))
                                                                {
                                                                    //Do Nothing Here POS Trans Handled Above
                                                                }
                                                                else
                                                                {
                                                                    // Members must also carry the starter's stored
                                                                    // UnitPrice exactly.
                                                                    if (compareProductIDs(pTranArr[j].ProductID,
                                                                            pTranArr[i].ProductID) &&
                                                                        checkReservationID(pTranArr[j],
                                                                            pTranArr[i].ReservationID) &&
                                                                        pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                                                        pTranArr[j].ContactID ==
                                                                        pTranArr[i].ContactID &&
                                                                        pTranArr[j].UnitPrice == pTranArr[i].UnitPrice)
                                                                    {
                                                                        if (newLevyDisplay())
                                                                        {
                                                                            getTotalLevies(pTranArr[j].TransactionID,
                                                                                pTranArr,
                                                                                ref mLevies, ref mLevyTaxes);
                                                                        }

                                                                        TInfo.mTransacts.Add(pTranArr[j]);
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        // Emitted even when only the starter matched, giving
                                                        // a one-member row.
                                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                            mLevies,
                                                            mLevyTaxes);
                                                        mTransactions.Add(TInfo);
                                                    }
                                                }
                                                else //No Summarise Don't Perform Check
                                                {
                                                    if (newLevyDisplay())
                                                    {
                                                        getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref mLevies,
                                                            ref mLevyTaxes);
                                                    }

                                                    TInfo.mTransacts = new List<SdhTransaction>(1);
                                                    TInfo.mTransacts.Add(pTranArr[i]);

                                                    packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, mLevies,
                                                        mLevyTaxes);
                                                    mTransactions.Add(TInfo);
                                                }
                                            }
                                        }
                                    }

                                    break;
                                // Like the product type grouping but with no price comparison, so
                                // every price of a type shares one row.
                                case 4: //Summarise Accommodation By All Accommodation
                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) ||
                                            !SdlCache.ActiveVenue.InvoiceSummarisePackages)
                                        {
                                            if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                isPosTransaction(pTranArr[i]))
                                            {
                                                //Do Nothing Here POS TRans Handled Above
                                            }
                                            else if (
                                                pTranArr[i].ProductID > 0 &&
                                                !SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
                                            {
                                                mLevies = 0;
                                                mLevyTaxes = 0;
                                                if (mayBeSummarised(pTranArr[i].ProductID))
                                                {
                                                    // The five-argument overload ignores both date and
                                                    // amount.
                                                    if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID,
                                                        pTranArr[i].ReservationID, pTranArr[i].AccountID,
                                                        pTranArr[i].ContactID
                                                    ))
                                                    {
                                                        TInfo.mTransacts = new List<SdhTransaction>();
                                                        for (int j = i; j < pTranArr.Count; j++)
                                                        {
                                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) ||
                                                                !SdlCache.ActiveVenue.InvoiceSummarisePackages)
                                                            {
                                                                if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                                    isPosTransaction(pTranArr[j]))
                                                                {
                                                                    //Do Nothing Here POS TRans Handled Above
                                                                }
                                                                else
                                                                {
                                                                    // Only product type, reservation, account and
                                                                    // contact decide membership.
                                                                    if (compareProductIDs(pTranArr[j].ProductID,
                                                                            pTranArr[i].ProductID) &&
                                                                        checkReservationID(pTranArr[j],
                                                                            pTranArr[i].ReservationID) &&
                                                                        pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                                                        pTranArr[j].ContactID ==
                                                                        pTranArr[i].ContactID)
                                                                    {
                                                                        if (newLevyDisplay())
                                                                        {
                                                                            getTotalLevies(pTranArr[j].TransactionID,
                                                                                pTranArr,
                                                                                ref mLevies, ref mLevyTaxes);
                                                                        }

                                                                        TInfo.mTransacts.Add(pTranArr[j]);
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                            mLevies,
                                                            mLevyTaxes);
                                                        mTransactions.Add(TInfo);
                                                    }
                                                }
                                                else //No Summarise Don't Perform Check
                                                {
                                                    if (newLevyDisplay())
                                                    {
                                                        getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref mLevies,
                                                            ref mLevyTaxes);
                                                    }

                                                    TInfo.mTransacts = new List<SdhTransaction>(1);
                                                    TInfo.mTransacts.Add(pTranArr[i]);

                                                    packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, mLevies,
                                                        mLevyTaxes);
                                                    mTransactions.Add(TInfo);
                                                }
                                            }
                                        }
                                    }

                                    break;
                                // Like-for-like grouping; compareProductIDs compares exact product
                                // IDs for this setting.
                                case 5: //Summarise Like For Like Products
                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) ||
                                            !SdlCache.ActiveVenue.InvoiceSummarisePackages)
                                        {
                                            if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                isPosTransaction(pTranArr[i]))
                                            {
                                                //Do Nothing Here POS TRans Handled Above
                                            }
                                            else if (
                                                pTranArr[i].ProductID > 0 &&
                                                !SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
                                            {
                                                mLevies = 0;
                                                mLevyTaxes = 0;
                                                if (mayBeSummarised(pTranArr[i].ProductID))
                                                {
                                                    if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID,
                                                        pTranArr[i].ReservationID, pTranArr[i].AccountID,
                                                        pTranArr[i].ContactID,
                                                        getUnitPriceFromAmount(pTranArr[i])))
                                                    {
                                                        TInfo.mTransacts = new List<SdhTransaction>();
                                                        for (int j = i; j < pTranArr.Count; j++)
                                                        {
                                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) ||
                                                                !SdlCache.ActiveVenue.InvoiceSummarisePackages)
                                                            {
                                                                if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                                    isPosTransaction(pTranArr[j]))
                                                                {
                                                                    //Do Nothing Here POS TRans Handled Above
                                                                }
                                                                else
                                                                {
                                                                    if (compareProductIDs(pTranArr[j].ProductID,
                                                                            pTranArr[i].ProductID) &&
                                                                        checkReservationID(pTranArr[j],
                                                                            pTranArr[i].ReservationID) &&
                                                                        pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                                                        pTranArr[j].ContactID ==
                                                                        pTranArr[i].ContactID &&
                                                                        pTranArr[j].UnitPrice == pTranArr[i].UnitPrice)
                                                                    {
                                                                        if (newLevyDisplay())
                                                                        {
                                                                            getTotalLevies(pTranArr[j].TransactionID,
                                                                                pTranArr,
                                                                                ref mLevies, ref mLevyTaxes);
                                                                        }

                                                                        TInfo.mTransacts.Add(pTranArr[j]);
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                            mLevies,
                                                            mLevyTaxes);
                                                        mTransactions.Add(TInfo);
                                                    }
                                                }
                                                else //No Summarise Don't Perform Check
                                                {
                                                    if (newLevyDisplay())
                                                    {
                                                        getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref mLevies,
                                                            ref mLevyTaxes);
                                                    }

                                                    TInfo.mTransacts = new List<SdhTransaction>(1);
                                                    TInfo.mTransacts.Add(pTranArr[i]);

                                                    packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, mLevies,
                                                        mLevyTaxes);
                                                    mTransactions.Add(TInfo);
                                                }
                                            }
                                        }
                                    }

                                    break;
                                // Single-row accommodation: the first summarisable accommodation
                                // transaction starts the only group, which gathers all
                                // summarisable accommodation with its reservation, account and
                                // contact. The braces give Matched its own scope in this case.
                                case 3: //Summarise All Accommodation Items
                                {
                                    // Once set, later summarisable starters produce no further
                                    // group in this case; non-summarisable ones still get their
                                    // single rows.
                                    bool Matched = false;
                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) ||
                                            !SdlCache.ActiveVenue.InvoiceSummarisePackages)
                                        {
                                            if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                isPosTransaction(pTranArr[i]))
                                            {
                                                //Do Nothing Here POS TRans Handled Above
                                            }
                                            else if (
                                                pTranArr[i].ProductID > 0 &&
                                                !SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
                                            {
                                                mLevies = 0;
                                                mLevyTaxes = 0;
                                                if (mayBeSummarised(pTranArr[i].ProductID))
                                                {
                                                    if (!Matched)
                                                    {
                                                        Matched = true;
                                                        TInfo.mTransacts = new List<SdhTransaction>();
                                                        for (int j = i; j < pTranArr.Count; j++)
                                                        {
                                                            // The inner scan repeats the accommodation test
                                                            // because the starter's other tests are not applied
                                                            // to members here.
                                                            if (pTranArr[j].ProductID > 0 &&
                                                                !SdhProducts.IsNonAccommodation(pTranArr[j].ProductID))
                                                            {
                                                                if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) ||
                                                                    !SdlCache.ActiveVenue.InvoiceSummarisePackages)
                                                                {
                                                                    if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                                        isPosTransaction(pTranArr[j]))
                                                                    {
                                                                        //Do Nothing Here POS TRans Handled Above
                                                                    }
                                                                    else
                                                                    {
                                                                        // Members only need to be summarisable and share the
                                                                        // payer; product, price and date are not compared.
                                                                        if (mayBeSummarised(pTranArr[j].ProductID)
                                                                            && checkReservationID(pTranArr[j],
                                                                                pTranArr[i].ReservationID)
                                                                            &&
                                                                            pTranArr[j].AccountID == pTranArr[i].AccountID
                                                                            && pTranArr[j].ContactID ==
                                                                            pTranArr[i].ContactID)
                                                                        {
                                                                            if (newLevyDisplay())
                                                                            {
                                                                                getTotalLevies(
                                                                                    pTranArr[j].TransactionID,
                                                                                    pTranArr, ref mLevies,
                                                                                    ref mLevyTaxes);
                                                                            }

                                                                            TInfo.mTransacts.Add(pTranArr[j]);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        // The row is named and described from the first
                                                        // starter only.
                                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                            mLevies,
                                                            mLevyTaxes);
                                                        mTransactions.Add(TInfo);
                                                    }
                                                }
                                                else //No Summarise Don't Perform Check
                                                {
                                                    if (newLevyDisplay())
                                                    {
                                                        getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref mLevies,
                                                            ref mLevyTaxes);
                                                    }

                                                    TInfo.mTransacts = new List<SdhTransaction>(1);
                                                    TInfo.mTransacts.Add(pTranArr[i]);

                                                    packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, mLevies,
                                                        mLevyTaxes);
                                                    mTransactions.Add(TInfo);
                                                }
                                            }
                                        }
                                    }
                                }
                                    break;
                                // Detailed accommodation: one row per charge that is neither a
                                // payment nor an expense and has either no product or an
                                // accommodation product.
                                case 0: //Displayed Detailed'

                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) ||
                                            !SdlCache.ActiveVenue.InvoiceSummarisePackages)
                                        {
                                            if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                isPosTransaction(pTranArr[i]))
                                            {
                                                //Do Nothing Here POS TRans Handled Above
                                            }
                                            else if (pTranArr[i].PaymentTypeID <= 0 &&
                                                pTranArr[i].ExpenseTypeID <= 0)
                                            {
                                                // Transactions with no product also qualify, so
                                                // charges without a product appear in this phase.
                                                if (pTranArr[i].ProductID <= 0 ||
                                                    !SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
                                                {
                                                    mLevies = 0;
                                                    mLevyTaxes = 0;
                                                    // Each detailed row's own levies are summed for use
                                                    // in its description.
                                                    if (newLevyDisplay())
                                                    {
                                                        getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref mLevies,
                                                            ref mLevyTaxes);
                                                    }

                                                    TInfo.mTransacts = new List<SdhTransaction>(1);
                                                    TInfo.mTransacts.Add(pTranArr[i]);
                                                    packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, mLevies,
                                                        mLevyTaxes);
                                                    mTransactions.Add(TInfo);
                                                }
                                            }
                                        }
                                    }

                                    break;
                            }
                        }

                        #endregion

                        #region Non Accommodation Product

                        {
                            // Non-accommodation phase. It mirrors the accommodation phase with the
                            // product test reversed, but packaged transactions are skipped unless
                            // both package summarising and standard summary are off, and levy
                            // totals are also summed when standard summary is on.
                            decimal mLevies = 0;
                            decimal mLevyTaxes = 0;

                            // InvoiceSummariseNonAcc uses the same case values as the
                            // accommodation setting.
                            switch (SdlCache.ActiveVenue.InvoiceSummariseNonAcc)
                            {
                                case 1: //Date

                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        // A packaged transaction is handled here only when neither
                                        // package summarising nor standard summary has claimed
                                        // packages.
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) || (
                                                !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                        {
                                            if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                isPosTransaction(pTranArr[i]))
                                            {
                                                //Do Nothing Here POS TRans Handled Above
                                            }
                                            else if (pTranArr[i].ProductID > 0 &&
                                                     SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
                                            {
                                                mLevies = 0;
                                                mLevyTaxes = 0;
                                                if (mayBeSummarised(pTranArr[i].ProductID))
                                                {
                                                    // Same day and unit price lookup as the
                                                    // accommodation date case.
                                                    if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID,
                                                        pTranArr[i].DateEffective, pTranArr[i].ReservationID,
                                                        pTranArr[i].AccountID, pTranArr[i].ContactID,
                                                        pTranArr[i].UnitPrice))
                                                    {
                                                        TInfo.mTransacts = new List<SdhTransaction>();
                                                        for (int j = i; j < pTranArr.Count; j++)
                                                        {
                                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) || (
                                                                    !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                                    !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                                            {
                                                                if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                                    isPosTransaction(pTranArr[j]))
                                                                {
                                                                    //Do Nothing Here POS TRans Handled Above
                                                                }
                                                                else
                                                                {
                                                                    // Exact product ID here, as in the accommodation
                                                                    // date case.
                                                                    if (pTranArr[j].ProductID == pTranArr[i].ProductID)
                                                                    {
                                                                        if (pTranArr[j].DateEffective.Date ==
                                                                            pTranArr[i].DateEffective.Date &&
                                                                            checkReservationID(pTranArr[j],
                                                                                pTranArr[i].ReservationID) &&
                                                                            pTranArr[j].AccountID ==
                                                                            pTranArr[i].AccountID &&
                                                                            pTranArr[j].ContactID ==
                                                                            pTranArr[i].ContactID &&
                                                                            pTranArr[j].UnitPrice ==
                                                                            pTranArr[i].UnitPrice)
                                                                        {
                                                                            // Standard summary also forces levy totals here,
                                                                            // since its pre-pass creates no rows for
                                                                            // non-accommodation products.
                                                                            if (newLevyDisplay() ||
                                                                                SdlCache.ActiveVenue
                                                                                    .InvoiceStandardSummary)
                                                                            {
                                                                                getTotalLevies(
                                                                                    pTranArr[j].TransactionID, pTranArr,
                                                                                    ref mLevies, ref mLevyTaxes);
                                                                            }

                                                                            TInfo.mTransacts.Add(pTranArr[j]);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                            mLevies,
                                                            mLevyTaxes);
                                                        mTransactions.Add(TInfo);
                                                    }
                                                }
                                                else //No Summarise Don't Perform Check
                                                {
                                                    if (newLevyDisplay())
                                                    {
                                                        getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref mLevies,
                                                            ref mLevyTaxes);
                                                    }

                                                    TInfo.mTransacts = new List<SdhTransaction>(1);
                                                    TInfo.mTransacts.Add(pTranArr[i]);

                                                    packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, mLevies,
                                                        mLevyTaxes);
                                                    mTransactions.Add(TInfo);
                                                }
                                            }
                                        }
                                    }

                                    break;
                                // Groups non-accommodation by product type through
                                // compareProductIDs, plus reservation, account, contact and stored
                                // unit price.
                                case 2: //Summarise By NonAccommodation By Product Type

                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) || (
                                                !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                        {
                                            if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                isPosTransaction(pTranArr[i]))
                                            {
                                                //Do Nothing Here POS TRans Handled Above
                                            }
                                            else if (pTranArr[i].ProductID > 0 &&
                                                     SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
                                            {
                                                mLevies = 0;
                                                mLevyTaxes = 0;
                                                // A product or type named in the invoice layouts is
                                                // shown on its own row.
                                                if (mayBeSummarised(pTranArr[i].ProductID))
                                                {
                                                    if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID,
                                                        pTranArr[i].ReservationID, pTranArr[i].AccountID,
                                                        pTranArr[i].ContactID,
                                                        getUnitPriceFromAmount(pTranArr[i])))
                                                    {
                                                        TInfo.mTransacts = new List<SdhTransaction>();
                                                        for (int j = i; j < pTranArr.Count; j++)
                                                        {
                                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) || (
                                                                    !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                                    !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                                            {
                                                                if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                                    isPosTransaction(pTranArr[j]))
                                                                {
                                                                    //Do Nothing Here POS TRans Handled Above
                                                                }
                                                                else
                                                                {
                                                                    // Product type, payer and the stored unit price must
                                                                    // all match the starter.
                                                                    if (compareProductIDs(pTranArr[j].ProductID,
                                                                            pTranArr[i].ProductID) &&
                                                                        checkReservationID(pTranArr[j],
                                                                            pTranArr[i].ReservationID) &&
                                                                        pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                                                        pTranArr[j].ContactID ==
                                                                        pTranArr[i].ContactID &&
                                                                        pTranArr[j].UnitPrice ==
                                                                        pTranArr[i].UnitPrice)
                                                                    {
                                                                        if (newLevyDisplay() ||
                                                                            SdlCache.ActiveVenue.InvoiceStandardSummary)
                                                                        {
                                                                            getTotalLevies(pTranArr[j].TransactionID,
                                                                                pTranArr,
                                                                                ref mLevies, ref mLevyTaxes);
                                                                        }

                                                                        TInfo.mTransacts.Add(pTranArr[j]);
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                            mLevies,
                                                            mLevyTaxes);
                                                        mTransactions.Add(TInfo);
                                                    }
                                                }
                                                else //No Summarise Don't Perform Check
                                                {
                                                    if (newLevyDisplay())
                                                    {
                                                        getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref mLevies,
                                                            ref mLevyTaxes);
                                                    }

                                                    TInfo.mTransacts = new List<SdhTransaction>(1);
                                                    TInfo.mTransacts.Add(pTranArr[i]);

                                                    packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, mLevies,
                                                        mLevyTaxes);
                                                    mTransactions.Add(TInfo);
                                                }
                                            }
                                        }
                                    }

                                    break;
                                // All non-accommodation of the same product type, reservation,
                                // account and contact, at any price.
                                case 4: //Summarise All By NonAccommodation

                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) || (
                                                !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                        {
                                            if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                isPosTransaction(pTranArr[i]))
                                            {
                                                //Do Nothing Here POS TRans Handled Above
                                            }
                                            else if (pTranArr[i].ProductID > 0 &&
                                                     SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
                                            {
                                                mLevies = 0;
                                                mLevyTaxes = 0;
                                                if (mayBeSummarised(pTranArr[i].ProductID))
                                                {
                                                    if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID,
                                                        pTranArr[i].ReservationID, pTranArr[i].AccountID,
                                                        pTranArr[i].ContactID
                                                    ))
                                                    {
                                                        TInfo.mTransacts = new List<SdhTransaction>();
                                                        for (int j = i; j < pTranArr.Count; j++)
                                                        {
                                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) || (
                                                                    !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                                    !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                                            {
                                                                if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                                    isPosTransaction(pTranArr[j]))
                                                                {
                                                                    //Do Nothing Here POS TRans Handled Above
                                                                }
                                                                else
                                                                {
                                                                    // No price comparison here, so every price of a type
                                                                    // merges into one row.
                                                                    if (compareProductIDs(pTranArr[j].ProductID,
                                                                            pTranArr[i].ProductID) &&
                                                                        checkReservationID(pTranArr[j],
                                                                            pTranArr[i].ReservationID)
                                                                        && pTranArr[j].AccountID ==
                                                                        pTranArr[i].AccountID
                                                                        && pTranArr[j].ContactID == pTranArr[i]
                                                                            .ContactID)

                                                                    {
                                                                        if (newLevyDisplay() ||
                                                                            SdlCache.ActiveVenue.InvoiceStandardSummary)
                                                                        {
                                                                            getTotalLevies(pTranArr[j].TransactionID,
                                                                                pTranArr,
                                                                                ref mLevies, ref mLevyTaxes);
                                                                        }

                                                                        TInfo.mTransacts.Add(pTranArr[j]);
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                            mLevies,
                                                            mLevyTaxes);
                                                        mTransactions.Add(TInfo);
                                                    }
                                                }
                                                else //No Summarise Don't Perform Check
                                                {
                                                    if (newLevyDisplay())
                                                    {
                                                        getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref mLevies,
                                                            ref mLevyTaxes);
                                                    }

                                                    TInfo.mTransacts = new List<SdhTransaction>(1);
                                                    TInfo.mTransacts.Add(pTranArr[i]);

                                                    packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, mLevies,
                                                        mLevyTaxes);
                                                    mTransactions.Add(TInfo);
                                                }
                                            }
                                        }
                                    }

                                    break;
                                // Exact product match through compareProductIDs with this setting,
                                // plus stored unit price.
                                case 5: //Summarise Like For Like Departments NonAccom

                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) || (
                                                !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                        {
                                            if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                isPosTransaction(pTranArr[i]))
                                            {
                                                //Do Nothing Here POS TRans Handled Above
                                            }
                                            else if (pTranArr[i].ProductID > 0 &&
                                                     SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
                                            {
                                                mLevies = 0;
                                                mLevyTaxes = 0;
                                                if (mayBeSummarised(pTranArr[i].ProductID))
                                                {
                                                    if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID,
                                                        pTranArr[i].ReservationID, pTranArr[i].AccountID,
                                                        pTranArr[i].ContactID, getUnitPriceFromAmount(pTranArr[i])))
                                                    {
                                                        TInfo.mTransacts = new List<SdhTransaction>();
                                                        for (int j = i; j < pTranArr.Count; j++)
                                                        {
                                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) || (
                                                                    !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                                    !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                                            {
                                                                if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                                    isPosTransaction(pTranArr[j]))
                                                                {
                                                                    //Do Nothing Here POS Trans Handled Above
                                                                }
                                                                else
                                                                {
                                                                    // Product, reservation, account, contact and stored
                                                                    // unit price all have to agree.
                                                                    if (compareProductIDs(pTranArr[j].ProductID,
                                                                            pTranArr[i].ProductID)
                                                                        && checkReservationID(pTranArr[j],
                                                                            pTranArr[i].ReservationID) &&
                                                                        pTranArr[j].AccountID ==
                                                                        pTranArr[i].AccountID
                                                                        && pTranArr[j].ContactID ==
                                                                        pTranArr[i].ContactID &&
                                                                        pTranArr[j].UnitPrice ==
                                                                        pTranArr[i].UnitPrice)
                                                                    {
                                                                        if (newLevyDisplay() ||
                                                                            SdlCache.ActiveVenue.InvoiceStandardSummary)
                                                                        {
                                                                            getTotalLevies(pTranArr[j].TransactionID,
                                                                                pTranArr,
                                                                                ref mLevies, ref mLevyTaxes);
                                                                        }

                                                                        TInfo.mTransacts.Add(pTranArr[j]);
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                            mLevies,
                                                            mLevyTaxes);
                                                        mTransactions.Add(TInfo);
                                                    }
                                                }
                                                else //No Summarise Don't Perform Check
                                                {
                                                    if (newLevyDisplay())
                                                    {
                                                        getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref mLevies,
                                                            ref mLevyTaxes);
                                                    }

                                                    TInfo.mTransacts = new List<SdhTransaction>(1);
                                                    TInfo.mTransacts.Add(pTranArr[i]);

                                                    packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, mLevies,
                                                        mLevyTaxes);
                                                    mTransactions.Add(TInfo);
                                                }
                                            }
                                        }
                                    }

                                    break;
                                // One row for all summarisable non-accommodation of the first
                                // starter's reservation, account and contact, with Matched in its
                                // own block scope as in the accommodation phase.
                                case 3: //Summarise All NonAccommodation as One Line
                                {
                                    bool Matched = false;
                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) || (
                                                !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                        {
                                            if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                isPosTransaction(pTranArr[i]))
                                            {
                                                //Do Nothing Here POS TRans Handled Above
                                            }
                                            else if (pTranArr[i].ProductID > 0 &&
                                                     SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
                                            {
                                                mLevies = 0;
                                                mLevyTaxes = 0;
                                                if (mayBeSummarised(pTranArr[i].ProductID))
                                                {
                                                    if (!Matched)
                                                    {
                                                        Matched = true;
                                                        TInfo.mTransacts = new List<SdhTransaction>();
                                                        for (int j = i; j < pTranArr.Count; j++)
                                                        {
                                                            if (pTranArr[j].ProductID > 0 &&
                                                                SdhProducts.IsNonAccommodation(pTranArr[j].ProductID))
                                                            {
                                                                if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) || (
                                                                        !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                                        !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                                                {
                                                                    if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                                        isPosTransaction(pTranArr[j]))
                                                                    {
                                                                        //Do Nothing Here POS TRans Handled Above
                                                                    }
                                                                    else
                                                                    {
                                                                        // Members only need to be summarisable and share the
                                                                        // starter's payer.
                                                                        if (mayBeSummarised(pTranArr[j].ProductID) &&
                                                                            checkReservationID(pTranArr[j],
                                                                                pTranArr[i].ReservationID)
                                                                            && pTranArr[j].AccountID ==
                                                                            pTranArr[i].AccountID
                                                                            && pTranArr[j].ContactID ==
                                                                            pTranArr[i].ContactID)
                                                                        {
                                                                            if (newLevyDisplay() ||
                                                                                SdlCache.ActiveVenue
                                                                                    .InvoiceStandardSummary)
                                                                            {
                                                                                getTotalLevies(
                                                                                    pTranArr[j].TransactionID,
                                                                                    pTranArr, ref mLevies,
                                                                                    ref mLevyTaxes);
                                                                            }

                                                                            TInfo.mTransacts.Add(pTranArr[j]);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                            mLevies,
                                                            mLevyTaxes);
                                                        mTransactions.Add(TInfo);
                                                    }
                                                }
                                                else //No Summarise Don't Perform Check
                                                {
                                                    if (newLevyDisplay())
                                                    {
                                                        getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref mLevies,
                                                            ref mLevyTaxes);
                                                    }

                                                    TInfo.mTransacts = new List<SdhTransaction>(1);
                                                    TInfo.mTransacts.Add(pTranArr[i]);

                                                    packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, mLevies,
                                                        mLevyTaxes);
                                                    mTransactions.Add(TInfo);
                                                }
                                            }
                                        }
                                    }
                                }
                                    break;
                                // Detailed non-accommodation: one row per product charge that is
                                // neither a payment nor an expense.
                                case 0: //Detailed Display

                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) || (
                                                !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                        {
                                            // Unlike the other cases, only non-payment POS
                                            // transactions are treated as handled by the POS step.
                                            if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                isPosTransaction(pTranArr[i]) && pTranArr[i].PaymentTypeID <= 0)
                                            {
                                                //Do Nothing Here POS TRans Handled Above
                                            }
                                            else
                                            {
                                                // Requires a positive product; the non-accommodation
                                                // test below then decides.
                                                if (pTranArr[i].PaymentTypeID <= 0 && pTranArr[i].ExpenseTypeID <= 0 &&
                                                    pTranArr[i].ProductID > 0)
                                                {
                                                    if (pTranArr[i].ProductID <= 0 ||
                                                        SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
                                                    {
                                                        mLevies = 0;
                                                        mLevyTaxes = 0;
                                                        if (newLevyDisplay())
                                                        {
                                                            getTotalLevies(pTranArr[i].TransactionID, pTranArr,
                                                                ref mLevies,
                                                                ref mLevyTaxes);
                                                        }

                                                        TInfo.mTransacts = new List<SdhTransaction>(1);
                                                        TInfo.mTransacts.Add(pTranArr[i]);
                                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                            mLevies, mLevyTaxes);
                                                        mTransactions.Add(TInfo);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    break;
                            }

                            // Levy rows. With the new levy display each unclaimed levy gets its
                            // own row with zero levy totals; otherwise levies are grouped
                            // following the summarise setting of their source's kind.
                            if (newLevyDisplay())
                            {
                                for (int i = 0; i < pTranArr.Count; i++)
                                {
                                    if (pTranArr[i].LevyID > 0)
                                    {
                                        // Under standard summary only levies whose source is a
                                        // non-accommodation product get rows here;
                                        // levySouceTranIsNonAccom returns false when the source is
                                        // missing from the list, so such levies are skipped too.
                                        if (!SdlCache.ActiveVenue.InvoiceStandardSummary ||
                                            levySouceTranIsNonAccom(pTranArr, pTranArr[i]))
                                        {
                                            if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) ||
                                                !SdlCache.ActiveVenue.InvoiceSummarisePackages)
                                            {
                                                // Levies already absorbed into package, POS or
                                                // standard summary rows are not repeated.
                                                if (!transactionExist(pTranArr[i].TransactionID))
                                                {
                                                    // One levy per row, with levy totals of zero.
                                                    TInfo.mTransacts = new List<SdhTransaction>(1);
                                                    TInfo.mTransacts.Add(pTranArr[i]);
                                                    packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, 0,
                                                        0);
                                                    mTransactions.Add(TInfo);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Old levy display: a levy starter that no existing row matches
                                // groups the unclaimed levies with the same LevyID, reservation,
                                // account and contact whose source kind matches the starter's.
                                for (int i = 0; i < pTranArr.Count; i++)
                                {
                                    // levyExist with a real date compares the row's effective day,
                                    // its unit price rounded to one decimal against the starter's
                                    // Amount, and the source kind of both levies.
                                    if (pTranArr[i].LevyID > 0 &&
                                        !levyExist(pTranArr, pTranArr[i], pTranArr[i].DateEffective, true) &&
                                        !transactionExist(pTranArr[i].TransactionID))
                                    {
                                        TInfo.mTransacts = new List<SdhTransaction>();

                                        // True when the starter's source transaction is a
                                        // non-accommodation product; it picks which summarise
                                        // setting governs the grouping below.
                                        bool ChkLevyOnNonAccom =
                                            levyOnNonAccom(pTranArr, pTranArr[i].LevySource_TransactionID);

                                        for (int j = i; j < pTranArr.Count; j++)
                                        {
                                            // Members whose source kind differs stay out, so
                                            // accommodation and non-accommodation levies of the
                                            // same LevyID are never mixed.
                                            if (!transactionExist(pTranArr[j].TransactionID) && ChkLevyOnNonAccom ==
                                                levyOnNonAccom(pTranArr, pTranArr[j].LevySource_TransactionID))

                                            {
                                                if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) ||
                                                    !SdlCache.ActiveVenue.InvoiceSummarisePackages)
                                                {
                                                    if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                                        isPosTransaction(pTranArr[j]))
                                                    {
                                                        //Do Nothing Here POS TRans Handled Above
                                                    }
                                                    else
                                                    {
                                                        // Payer and LevyID must match before the
                                                        // setting-specific test.
                                                        if (pTranArr[j].LevyID == pTranArr[i].LevyID &&
                                                            checkReservationID(pTranArr[j], pTranArr[i].ReservationID)
                                                            && pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                                            pTranArr[j].ContactID == pTranArr[i].ContactID)
                                                        {
                                                            // The source kind picks which venue setting decides
                                                            // how finely levies are split.
                                                            switch (ChkLevyOnNonAccom
                                                                ? SdlCache.ActiveVenue.InvoiceSummariseNonAcc
                                                                : SdlCache.ActiveVenue.InvoiceSummariseAcc)
                                                            {
                                                                // Detailed adds nothing, so the count check below
                                                                // emits no levy row for this setting.
                                                                case 0: //Displayed Detailed'
                                                                    break;
                                                                case 1: //Date

                                                                    // Date grouping needs the same effective day and
                                                                    // stored unit price.
                                                                    if (pTranArr[j].DateEffective.Date ==
                                                                        pTranArr[i].DateEffective.Date &&
                                                                        pTranArr[j].UnitPrice == pTranArr[i].UnitPrice)
                                                                        TInfo.mTransacts.Add(pTranArr[j]);
                                                                    break;

                                                                case 2: //Summarise Accommodation By Product Type
                                                                case 5: //Summarise Like For Like Products
                                                                    // The LevyID test repeats the outer one; the effect
                                                                    // is a split by unit price.
                                                                    if (pTranArr[j].LevyID == pTranArr[i].LevyID &&
                                                                        pTranArr[j].UnitPrice == pTranArr[i].UnitPrice)
                                                                        TInfo.mTransacts.Add(pTranArr[j]);
                                                                    break;
                                                                case 3: //Summarise All Accommodation Items
                                                                case 4: //Summarise All By Accommodation
                                                                    // Settings 3 and 4 merge every qualifying levy into
                                                                    // the starter's row.
                                                                    TInfo.mTransacts.Add(pTranArr[j]);
                                                                    break;
                                                                default:

                                                                    break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Rows are only emitted when the chosen setting added at
                                        // least one member.
                                        if (TInfo.mTransacts.Count > 0)
                                        {
                                            packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, mLevies,
                                                mLevyTaxes);
                                            mTransactions.Add(TInfo);
                                        }
                                    }
                                }
                            }
                        }

                        #endregion

                        #region Payments And Exp Types Not POS

                        {
                            // Payments and expenses phase; packaged ones follow the same package
                            // gate as the non-accommodation phase, and levy totals are always
                            // zero.
                            decimal mLevies = 0;
                            decimal mLevyTaxes = 0;
                            // InvoiceSummarisePayExp selects the grouping; a value outside the
                            // cases emits no payment or expense rows.
                            switch (SdlCache.ActiveVenue.InvoiceSummarisePayExp)
                            {
                                // Payments group by type, bank day, reservation, account, contact
                                // and unit price; expenses by type, creation day, reservation,
                                // account, contact and unit price.
                                case 1: //Date

                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) || (
                                                !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                        {
                                            // POS transactions reach this phase only when they are
                                            // payments not yet claimed, because the POS step left
                                            // payments out of its tab rows.
                                            if (!SdlCache.ActiveVenue.InvoiceSummarisePOSTrans ||
                                                !isPosTransaction(pTranArr[i]) || (pTranArr[i].PaymentTypeID > 0 && !transactionExist(pTranArr[i].TransactionID))) {
                                                // The dated paymentExist overload matches an
                                                // existing row's bank day, so each payment type gets
                                                // one row per bank day and unit price.
                                                if (pTranArr[i].PaymentTypeID > 0)
                                                {
                                                    //Payments
                                                    if (!paymentExist(pTranArr[i].PaymentTypeID, pTranArr[i].PackageID,
                                                        pTranArr[i].BankDate, pTranArr[i].ReservationID,
                                                        pTranArr[i].AccountID, pTranArr[i].ContactID,
                                                        pTranArr[i].UnitPrice))
                                                    {
                                                        TInfo.mTransacts = new List<SdhTransaction>();
                                                        for (int j = i; j < pTranArr.Count; j++)
                                                        {
                                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) || (
                                                                    !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                                    !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                                            {
                                                                if (!SdlCache.ActiveVenue
                                                                        .InvoiceSummarisePOSTrans ||
                                                                    !isPosTransaction(pTranArr[j]) ||
                                                                    (pTranArr[j].PaymentTypeID > 0 &&
                                                                     !transactionExist(pTranArr[j].TransactionID))
                                                                )
                                                                {
                                                                    // Same payment type first, then bank day, payer and
                                                                    // unit price.
                                                                    if (pTranArr[j].PaymentTypeID ==
                                                                        pTranArr[i].PaymentTypeID)
                                                                    {
                                                                        // BankDate, not the effective date, is the grouping
                                                                        // date for payments.
                                                                        if (pTranArr[j].BankDate.Date ==
                                                                            pTranArr[i].BankDate.Date &&
                                                                            checkReservationID(pTranArr[j],
                                                                                pTranArr[i].ReservationID) &&
                                                                            pTranArr[j].AccountID ==
                                                                            pTranArr[i].AccountID &&
                                                                            pTranArr[j].ContactID ==
                                                                            pTranArr[i].ContactID &&
                                                                            pTranArr[j].UnitPrice == pTranArr[i].UnitPrice
                                                                        )
                                                                        {
                                                                            TInfo.mTransacts.Add(pTranArr[j]);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        // Payment rows carry no levies, hence the zero
                                                        // totals.
                                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, 0,
                                                            0);
                                                        mTransactions.Add(TInfo);
                                                    }
                                                }

                                                // expenseExist with a date compares the row's
                                                // capture day, which packDispInfo takes from
                                                // DateCreated.
                                                if (pTranArr[i].ExpenseTypeID > 0)
                                                {
                                                    //Expenses
                                                    if (!expenseExist(pTranArr[i].ExpenseTypeID, pTranArr[i].PackageID,
                                                        pTranArr[i].DateCreated, pTranArr[i].ReservationID,
                                                        pTranArr[i].AccountID, pTranArr[i].ContactID,
                                                        pTranArr[i].UnitPrice))
                                                    {
                                                        // Skips only expense type 2 entries whose Amount is
                                                        // zero; type 2 with a non-zero amount and every
                                                        // other type pass.
                                                        if (pTranArr[i].ExpenseTypeID != 2 ||
                                                            pTranArr[i].Amount != 0) //Exclude Aggregated Disbursments
                                                        {
                                                            TInfo.mTransacts = new List<SdhTransaction>();
                                                            for (int j = i; j < pTranArr.Count; j++)
                                                            {
                                                                if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) ||
                                                                    (!SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                                     !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                                                {
                                                                    // Unlike payments, POS expenses are never let
                                                                    // through here.
                                                                    if (!SdlCache.ActiveVenue
                                                                            .InvoiceSummarisePOSTrans ||
                                                                        !isPosTransaction(pTranArr[j]))
                                                                    {
                                                                        if (pTranArr[j].ExpenseTypeID ==
                                                                            pTranArr[i].ExpenseTypeID)
                                                                        {
                                                                            // Expenses group by creation day rather than bank or
                                                                            // effective day.
                                                                            if (pTranArr[j].DateCreated.Date ==
                                                                                pTranArr[i].DateCreated.Date &&
                                                                                checkReservationID(pTranArr[j],
                                                                                    pTranArr[i].ReservationID) &&
                                                                                pTranArr[j].AccountID ==
                                                                                pTranArr[i].AccountID &&
                                                                                pTranArr[j].ContactID ==
                                                                                pTranArr[i].ContactID &&
                                                                                pTranArr[j].UnitPrice ==
                                                                                pTranArr[i].UnitPrice)
                                                                                TInfo.mTransacts.Add(pTranArr[j]);
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            // Expense rows also carry zero levy totals.
                                                            packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                                0, 0);
                                                            mTransactions.Add(TInfo);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    break;
                                // Like the date case without the day comparison: one row per type,
                                // reservation, account, contact and unit price.
                                case 2: //Summarise Payment And Expense Types By Type

                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) || (
                                                !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                        {
                                            if (!SdlCache.ActiveVenue.InvoiceSummarisePOSTrans ||
                                                !isPosTransaction(pTranArr[i]) || (pTranArr[i].PaymentTypeID > 0 && !transactionExist(pTranArr[i].TransactionID))) {
                                                if (pTranArr[i].PaymentTypeID > 0)
                                                {
                                                    //Payments
                                                    if (!paymentExist(pTranArr[i].PaymentTypeID, pTranArr[i].PackageID,
                                                        pTranArr[i].ReservationID, pTranArr[i].AccountID,
                                                        pTranArr[i].ContactID,
                                                        pTranArr[i].UnitPrice))
                                                    {
                                                        TInfo.mTransacts = new List<SdhTransaction>();
                                                        for (int j = i; j < pTranArr.Count; j++)
                                                        {
                                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) || (
                                                                    !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                                    !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                                            {
                                                                if (!SdlCache.ActiveVenue
                                                                        .InvoiceSummarisePOSTrans ||
                                                                    !isPosTransaction(pTranArr[j]) ||
                                                                    (pTranArr[j].PaymentTypeID > 0 &&
                                                                     !transactionExist(pTranArr[j].TransactionID))
                                                                )
                                                                {
                                                                    if (pTranArr[j].PaymentTypeID ==
                                                                        pTranArr[i].PaymentTypeID)
                                                                    {
                                                                        // Payer and unit price decide membership once the
                                                                        // payment type matches.
                                                                        if (checkReservationID(pTranArr[j],
                                                                            pTranArr[i].ReservationID) &&
                                                                            pTranArr[j].AccountID ==
                                                                            pTranArr[i].AccountID &&
                                                                            pTranArr[j].ContactID ==
                                                                            pTranArr[i].ContactID &&
                                                                            pTranArr[j].UnitPrice ==
                                                                            pTranArr[i].UnitPrice)
                                                                        {
                                                                            TInfo.mTransacts.Add(pTranArr[j]);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, 0,
                                                            0);
                                                        mTransactions.Add(TInfo);
                                                    }
                                                }

                                                if (pTranArr[i].ExpenseTypeID > 0)
                                                {
                                                    //Expenses
                                                    if (!expenseExist(pTranArr[i].ExpenseTypeID, pTranArr[i].PackageID,
                                                        pTranArr[i].ReservationID, pTranArr[i].AccountID,
                                                        pTranArr[i].ContactID,
                                                        pTranArr[i].UnitPrice))
                                                    {
                                                        if (pTranArr[i].ExpenseTypeID != 2 ||
                                                            pTranArr[i].Amount != 0) //Exclude Aggregated Disbursments
                                                        {
                                                            TInfo.mTransacts = new List<SdhTransaction>();
                                                            for (int j = i; j < pTranArr.Count; j++)
                                                            {
                                                                if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) ||
                                                                    (!SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                                     !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                                                {
                                                                    if (!SdlCache.ActiveVenue
                                                                            .InvoiceSummarisePOSTrans ||
                                                                        !isPosTransaction(pTranArr[j]))
                                                                    {
                                                                        if (pTranArr[j].ExpenseTypeID ==
                                                                            pTranArr[i].ExpenseTypeID)
                                                                        {
                                                                            // Payer and unit price decide membership once the
                                                                            // expense type matches.
                                                                            if (checkReservationID(pTranArr[j],
                                                                                pTranArr[i].ReservationID) &&
                                                                                pTranArr[j].AccountID ==
                                                                                pTranArr[i].AccountID &&
                                                                                pTranArr[j].ContactID ==
                                                                                pTranArr[i].ContactID &&
                                                                                pTranArr[j].UnitPrice ==
                                                                                pTranArr[i].UnitPrice)
                                                                                TInfo.mTransacts.Add(pTranArr[j]);
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                                0, 0);
                                                            mTransactions.Add(TInfo);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    break;
                                // One row per payment or expense type per reservation, account and
                                // contact, at any amount.
                                case 4: //Summarise All Payments And Or Expense Types

                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) || (
                                                !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                        {
                                            if (!SdlCache.ActiveVenue.InvoiceSummarisePOSTrans ||
                                                !isPosTransaction(pTranArr[i]) || (pTranArr[i].PaymentTypeID > 0 && !transactionExist(pTranArr[i].TransactionID))) {
                                                if (pTranArr[i].PaymentTypeID > 0)
                                                {
                                                    //Payments
                                                    if (!paymentExist(pTranArr[i].PaymentTypeID, pTranArr[i].PackageID,
                                                        pTranArr[i].ReservationID, pTranArr[i].AccountID,
                                                        pTranArr[i].ContactID))
                                                    {
                                                        TInfo.mTransacts = new List<SdhTransaction>();
                                                        for (int j = i; j < pTranArr.Count; j++)
                                                        {
                                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) || (
                                                                    !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                                    !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                                            {
                                                                if (!SdlCache.ActiveVenue
                                                                        .InvoiceSummarisePOSTrans ||
                                                                    !isPosTransaction(pTranArr[j]) ||
                                                                    (pTranArr[j].PaymentTypeID > 0 &&
                                                                     !transactionExist(pTranArr[j].TransactionID))
                                                                )
                                                                {
                                                                    if (pTranArr[j].PaymentTypeID ==
                                                                        pTranArr[i].PaymentTypeID)
                                                                    {
                                                                        // No amount comparison, so all payments of a type
                                                                        // for one payer merge.
                                                                        if (checkReservationID(pTranArr[j],
                                                                            pTranArr[i].ReservationID) &&
                                                                            pTranArr[j].AccountID ==
                                                                            pTranArr[i].AccountID &&
                                                                            pTranArr[j].ContactID ==
                                                                            pTranArr[i].ContactID)
                                                                        {
                                                                            TInfo.mTransacts.Add(pTranArr[j]);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false, 0,
                                                            0);
                                                        mTransactions.Add(TInfo);
                                                    }
                                                }

                                                if (pTranArr[i].ExpenseTypeID > 0)
                                                {
                                                    //Expenses
                                                    if (!expenseExist(pTranArr[i].ExpenseTypeID, pTranArr[i].PackageID,
                                                        pTranArr[i].ReservationID, pTranArr[i].AccountID,
                                                        pTranArr[i].ContactID))
                                                    {
                                                        if (pTranArr[i].ExpenseTypeID != 2 ||
                                                            pTranArr[i].Amount != 0) //Exclude Aggregated Disbursments
                                                        {
                                                            TInfo.mTransacts = new List<SdhTransaction>();
                                                            for (int j = i; j < pTranArr.Count; j++)
                                                            {
                                                                if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) ||
                                                                    (!SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                                     !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                                                {
                                                                    if (!SdlCache.ActiveVenue
                                                                            .InvoiceSummarisePOSTrans ||
                                                                        !isPosTransaction(pTranArr[j]))
                                                                    {
                                                                        if (pTranArr[j].ExpenseTypeID ==
                                                                            pTranArr[i].ExpenseTypeID)
                                                                        {
                                                                            // No amount comparison, so all expenses of a type
                                                                            // for one payer merge.
                                                                            if (checkReservationID(pTranArr[j],
                                                                                pTranArr[i].ReservationID) &&
                                                                                pTranArr[j].AccountID ==
                                                                                pTranArr[i].AccountID &&
                                                                                pTranArr[j].ContactID ==
                                                                                pTranArr[i].ContactID)
                                                                                TInfo.mTransacts.Add(pTranArr[j]);
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                                0, 0);
                                                            mTransactions.Add(TInfo);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    break;
                                // Detailed: one row per transaction with no product and no levy,
                                // which covers payments, expenses and charges with neither.
                                case 0: //Displayed Detailed'

                                    for (int i = 0; i < pTranArr.Count; i++)
                                    {
                                        if (!SdhRateNames.IsPackage(pTranArr[i].PackageID) || (
                                                !SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                                !SdlCache.ActiveVenue.InvoiceStandardSummary))
                                        {
                                            // POS payments pass without a claimed check, since the
                                            // POS step never puts payments into tab rows.
                                            if (!SdlCache.ActiveVenue.InvoiceSummarisePOSTrans ||
                                                !isPosTransaction(pTranArr[i]) ||
                                                (pTranArr[i].PaymentTypeID > 0)
                                            )
                                            {
                                                // Products and levies are excluded here because
                                                // earlier phases already handled them.
                                                if (pTranArr[i].ProductID <= 0 && pTranArr[i].LevyID <= 0)
                                                {
                                                    //Needs a payment ID or ExpenseType ID to be displayed here
                                                    if (pTranArr[i].ExpenseTypeID != 2 ||
                                                        pTranArr[i].Amount != 0) //Exclude Aggregated Disbursments
                                                    {
                                                        TInfo.mTransacts = new List<SdhTransaction>(1);
                                                        TInfo.mTransacts.Add(pTranArr[i]);
                                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,
                                                            0, 0);
                                                        mTransactions.Add(TInfo);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    break;
                            }
                        }

                        #endregion
                        break;
                    #endregion

                    #region Summary View
                    // Summary view: packages group by package alone, POS tabs by tab or receipt,
                    // and everything else by item with reservation, account and contact; of the
                    // venue's invoice summarise settings only POS summarising is consulted.
                    case Enums.TransactionViewConsts.Summary:
                        #region Packages

                        for (int i = 0; i < pTranArr.Count; i++)
                        {
                            // Every package is summarised here regardless of
                            // InvoiceSummarisePackages.
                            if (SdhRateNames.IsPackage(pTranArr[i].PackageID) &&
                                !transactionExist(pTranArr[i].TransactionID))
                            {
                                TInfo.mTransacts = new List<SdhTransaction>();
                                for (int j = i; j < pTranArr.Count; j++)
                                {
                                    // Package, reservation, account and contact are the only
                                    // grouping keys here.
                                    if (pTranArr[j].PackageID == pTranArr[i].PackageID &&
                                        checkReservationID(pTranArr[j], pTranArr[i].ReservationID) &&
                                        pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                        pTranArr[j].ContactID == pTranArr[i].ContactID)
                                    {
                                        TInfo.mTransacts.Add(pTranArr[j]);
                                    }
                                }

                                // Counted as a package, so the quantity comes from
                                // getPackageCount.
                                packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, true,0,0);
                                mTransactions.Add(TInfo);
                            }
                            else if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&
                                     isPosTransaction(pTranArr[i])
                                     && !transactionExist(pTranArr[i].TransactionID)
                                     && !SdhRateNames.IsPackage(pTranArr[i].PackageID) &&
                                     pTranArr[i].PaymentTypeID <= 0
                            )
                            {
                                //Package POS Transactions
                                TInfo.mTransacts = new List<SdhTransaction>();
                                // Members must also be non-package and non-payment and share the
                                // starter's tab or receipt.
                                for (int j = i; j < pTranArr.Count; j++)
                                {
                                    if (!SdhRateNames.IsPackage(pTranArr[j].PackageID) && pTranArr[j].PaymentTypeID <= 0)
                                    {
                                        // Tab or receipt match comes first, then the starter's
                                        // payer.
                                        if (matchingPOSTrans(pTranArr[j], pTranArr[i]) &&
                                            checkReservationID(pTranArr[j], pTranArr[i].ReservationID) &&
                                            pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                            pTranArr[j].ContactID == pTranArr[i].ContactID)
                                        {
                                            TInfo.mTransacts.Add(pTranArr[j]);
                                        }
                                    }
                                }

                                packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,0,0);
                                mTransactions.Add(TInfo);
                            }
                        }

                        #endregion

                        #region Products

                        // Second pass for non-package items; each transaction can start a product,
                        // levy, payment and expense row in turn.
                        for (int i = 0; i < pTranArr.Count; i++)
                        {
                            if (!SdhRateNames.IsPackage(pTranArr[i].PackageID))
                            {
                                // POS transactions enter only as unclaimed payments.
                                if (!SdlCache.ActiveVenue.InvoiceSummarisePOSTrans ||
                                    !isPosTransaction(pTranArr[i]) || (pTranArr[i].PaymentTypeID > 0 && !transactionExist(pTranArr[i].TransactionID))) {
                                    // The lookup uses Amount divided by Quantity, so transactions
                                    // with the same effective price merge even when their stored
                                    // unit prices differ.
                                    if (pTranArr[i].ProductID > 0 && !productExist(pTranArr[i].ProductID,
                                        pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID,
                                        pTranArr[i].ContactID, getUnitPriceFromAmount(pTranArr[i])))
                                    {
                                        TInfo.mTransacts = new List<SdhTransaction>();
                                        for (int j = i; j < pTranArr.Count; j++)
                                        {
                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID))
                                            {
                                                if (
                                                    !SdlCache.ActiveVenue.InvoiceSummarisePOSTrans ||
                                                    !isPosTransaction(pTranArr[j])
                                                )
                                                {
                                                    // Members need the same product and the same rounded
                                                    // Amount over Quantity; a member with Amount 90 and
                                                    // Quantity 3 matches a starter with Amount 30 and
                                                    // Quantity 1.
                                                    if (pTranArr[j].ProductID == pTranArr[i].ProductID &&
                                                        checkReservationID(pTranArr[j], pTranArr[i].ReservationID) &&
                                                        pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                                        pTranArr[j].ContactID == pTranArr[i].ContactID &&
                                                        getUnitPriceFromAmount(pTranArr[j]) ==
                                                        getUnitPriceFromAmount(pTranArr[i]))
                                                    {
                                                        TInfo.mTransacts.Add(pTranArr[j]);
                                                    }
                                                }
                                            }
                                        }

                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,0,0);
                                        mTransactions.Add(TInfo);
                                    }

                                    // DateTime.MinValue disables the day comparison, so levies
                                    // merge across days; the one-decimal amount and source kind
                                    // tests still apply.
                                    if (pTranArr[i].LevyID > 0 &&
                                        !levyExist(pTranArr, pTranArr[i], DateTime.MinValue, true))
                                    {
                                        // A claimed levy skips the rest of this iteration,
                                        // including the payment and expense checks for the same
                                        // transaction.
                                        if (transactionExist(pTranArr[i].TransactionID)) continue;

                                        TInfo.mTransacts = new List<SdhTransaction>();
                                        for (int j = i; j < pTranArr.Count; j++)
                                        {
                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID))
                                            {
                                                if (!SdlCache.ActiveVenue.InvoiceSummarisePOSTrans ||
                                                    !isPosTransaction(pTranArr[j]))
                                                {
                                                    // Levies merge on LevyID, reservation, account and
                                                    // contact only.
                                                    if (pTranArr[j].LevyID == pTranArr[i].LevyID &&
                                                        checkReservationID(pTranArr[j], pTranArr[i].ReservationID) &&
                                                        pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                                        pTranArr[j].ContactID == pTranArr[i].ContactID)
                                                    {
                                                        TInfo.mTransacts.Add(pTranArr[j]);
                                                    }
                                                }
                                            }
                                        }

                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,0,0);
                                        mTransactions.Add(TInfo);
                                    }

                                    if (pTranArr[i].PaymentTypeID > 0 &&
                                        !paymentExist(pTranArr[i].PaymentTypeID, pTranArr[i].PackageID,
                                            pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID,
                                            pTranArr[i].UnitPrice))
                                    {
                                        TInfo.mTransacts = new List<SdhTransaction>();
                                        for (int j = i; j < pTranArr.Count; j++)
                                        {
                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID))
                                            {
                                                // Unlike the product and levy groups, a POS
                                                // transaction joins here whenever it is not yet
                                                // claimed.
                                                if (!SdlCache.ActiveVenue.InvoiceSummarisePOSTrans ||
                                                    !isPosTransaction(pTranArr[j]) ||
                                                    !transactionExist(pTranArr[j].TransactionID))
                                                {
                                                    // Payment type, payer and stored unit price must all
                                                    // match.
                                                    if (pTranArr[j].PaymentTypeID == pTranArr[i].PaymentTypeID &&
                                                        checkReservationID(pTranArr[j], pTranArr[i].ReservationID) &&
                                                        pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                                        pTranArr[j].ContactID == pTranArr[i].ContactID &&
                                                        pTranArr[j].UnitPrice == pTranArr[i].UnitPrice)
                                                    {
                                                        TInfo.mTransacts.Add(pTranArr[j]);
                                                    }
                                                }
                                            }
                                        }

                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,0,0);
                                        mTransactions.Add(TInfo);
                                    }

                                    if (pTranArr[i].ExpenseTypeID > 0 &&
                                        !expenseExist(pTranArr[i].ExpenseTypeID, pTranArr[i].PackageID,
                                            pTranArr[i].ReservationID, pTranArr[i].AccountID,
                                            pTranArr[i].ContactID, pTranArr[i].UnitPrice))
                                    {
                                        TInfo.mTransacts = new List<SdhTransaction>();
                                        for (int j = i; j < pTranArr.Count; j++)
                                        {
                                            if (!SdhRateNames.IsPackage(pTranArr[j].PackageID))
                                            {
                                                if (!SdlCache.ActiveVenue.InvoiceSummarisePOSTrans ||
                                                    !isPosTransaction(pTranArr[j]))
                                                {
                                                    // Expense type, payer and stored unit price must all
                                                    // match.
                                                    if (pTranArr[j].ExpenseTypeID == pTranArr[i].ExpenseTypeID &&
                                                        checkReservationID(pTranArr[j], pTranArr[i].ReservationID) &&
                                                        pTranArr[j].AccountID == pTranArr[i].AccountID &&
                                                        pTranArr[j].ContactID == pTranArr[i].ContactID &&
                                                        pTranArr[j].UnitPrice == pTranArr[i].UnitPrice)
                                                    {
                                                        TInfo.mTransacts.Add(pTranArr[j]);
                                                    }
                                                }
                                            }
                                        }

                                        packDispInfo(out TInfo, pTranArr[i], TInfo.mTransacts, false,0,0);
                                        mTransactions.Add(TInfo);
                                    }
                                }
                            }
                        }

                        #endregion

                        break;
                        #endregion
                }

                // Sorting runs only after every phase and reorders the finished list through the
                // ref argument.
                if (mDoSort)
                {
                    SdhTransactionLayoutSorter sorter = new SdhTransactionLayoutSorter();
                    sorter.DoSorting(ref mTransactions);
                }
            }
            catch (Exception ex)
            {
                // Logs at Fatal level before rethrowing.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Fatal);
                // Callers receive a plain Exception with the same message and the original as
                // InnerException, so the original exception type is reachable only through
                // InnerException.
                throw new Exception(ex.Message, ex);
            }
        }

        #region Extra Functions
        /// <summary>
        /// Finds the levy's source among transactions that carry a product and reports whether that
        /// product is non-accommodation; false when no such source is in the list.
        /// </summary>
        private bool levySouceTranIsNonAccom(List<SdhTransaction> pTranArr, SdhTransaction pLevyTran)
        {foreach (SdhTransaction trans in pTranArr)
            {
                if (trans.ProductID > 0)
                {
                    if (trans.TransactionID == pLevyTran.LevySource_TransactionID)
                    {
                        return SdlCache.IsNonAccommodation(trans.ProductID);
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Effective unit price from the total: Amount divided by Quantity, rounded to two decimals
        /// away from zero. Amount 100 with Quantity 3 gives 33.333... and then 33.33. A Quantity of
        /// zero makes the decimal division throw DivideByZeroException.
        /// </summary>
        private decimal getUnitPriceFromAmount(SdhTransaction pTran)
        {
            decimal TotAmount = pTran.Amount / pTran.Quantity;

            return removeExtraDecimals(TotAmount);
        }
        /// <summary>
        /// A transaction counts as POS when it has a positive tab ID or a non-empty receipt string.
        /// </summary>
        private bool isPosTransaction(SdhTransaction pTran)
        {
            return pTran.PosTabID > 0 || !string.IsNullOrEmpty(pTran.POSReceipt);
        }
        /// <summary>
        /// Both must be POS; they match on a shared positive tab ID or, failing that, an identical
        /// non-empty receipt.
        /// </summary>
        private bool matchingPOSTrans(SdhTransaction pTran1, SdhTransaction pTran2)
        {
            if (!isPosTransaction(pTran1) || !isPosTransaction(pTran2)) return false;

            return matchingPosTabID(pTran1, pTran2) || matchingPOSReceipt(pTran1, pTran2);
            
        }
        private bool matchingPosTabID(SdhTransaction pTran1, SdhTransaction pTran2)
        {
            // A missing tab on either side never matches, so two transactions without tabs are not
            // treated as the same tab.
            if (pTran1.PosTabID <= 0 || pTran2.PosTabID <= 0) return false;
            
            return pTran1.PosTabID == pTran2.PosTabID;
        }
        private bool matchingPOSReceipt(SdhTransaction pTran1, SdhTransaction pTran2)
        {
            // Empty receipts never match each other; non-empty ones compare with ordinal,
            // case-sensitive equality.
            if (string.IsNullOrEmpty(pTran1.POSReceipt) || string.IsNullOrEmpty(pTran2.POSReceipt)) return false;
            
            return string.Equals(pTran1.POSReceipt, pTran2.POSReceipt);
        }
        /// <summary>
        /// Looks up the transaction with the given ID and asks the cache whether its ProductID is
        /// non-accommodation, even when that ProductID is not positive; an ID not in the list, such
        /// as the -1 from getLevySourceTranID, gives false.
        /// </summary>
        private bool levyOnNonAccom(List<SdhTransaction> pTranArr, int pLevySource_TransactionID)
        {foreach (SdhTransaction trans in pTranArr)
                if (trans.TransactionID == pLevySource_TransactionID)
                {
                    return SdlCache.IsNonAccommodation(trans.ProductID);
                }

            return false;
        }
        /// <summary>
        /// Decides the levy layout per document type from venue settings: true when the type's
        /// format setting equals 4, or equals 2 while the matching Word template setting equals 4.
        /// Deposit invoices pair their format with the invoice Word template setting. Quick quotes
        /// always return true; Unknown and unlisted types return false. Settings are read on every
        /// call, and the packing loops call it for each candidate.
        /// </summary>
        private bool newLevyDisplay()
        {
            switch (mDocType)
            {
                case Enums.HTMLDocType.Unknown:
                    break;
                case Enums.HTMLDocType.DepositInvoice:
                    if (SdlCache.ActiveVenue.DepositFormat == 4)
                    {
                        return true;
                    }
                    else if (SdlCache.ActiveVenue.DepositFormat == 2 && SdlCache.ActiveVenue.WordInvoiceTemplate == 4)
                    {
                        return true;
                    }
                    break;
                case Enums.HTMLDocType.ProFormaInvoice:
                case Enums.HTMLDocType.CasualProFormaInvoice:
                    if (SdlCache.ActiveVenue.ProformaFormat == 4)
                    {
                        return true;
                    }
                    else if (SdlCache.ActiveVenue.ProformaFormat == 2 && SdlCache.ActiveVenue.WordProformaTemplate == 4)
                    {
                        return true;
                    }
                    break;
                case Enums.HTMLDocType.QuickQuote:
                    return true; //Always Use New Levies Here
                case Enums.HTMLDocType.Quotation:
                    if (SdlCache.ActiveVenue.QuotationFormat == 4)
                    {
                        return true;
                    }
                    else if (SdlCache.ActiveVenue.QuotationFormat == 2 && SdlCache.ActiveVenue.WordQuotationTemplate == 4)
                    {
                        return true;
                    }
                    break;
                case Enums.HTMLDocType.TaxInvoice:
                case Enums.HTMLDocType.CasualTaxInvoice:
                    if (SdlCache.ActiveVenue.InvoiceFormat == 4)
                    {
                        return true;
                    }
                    else if (SdlCache.ActiveVenue.InvoiceFormat == 2 && SdlCache.ActiveVenue.WordInvoiceTemplate == 4)
                    {
                        return true;
                    }
                    break;
                case Enums.HTMLDocType.Waitlist:
                    if (SdlCache.ActiveVenue.WaitlistFormat == 4)
                    {
                        return true;
                    }
                    else if (SdlCache.ActiveVenue.WaitlistFormat == 2 && SdlCache.ActiveVenue.WordWaitlistTemplate == 4)
                    {
                        return true;
                    }
                    break;
                default:
                    break;
            }

            return false;
        }
        /// <summary>
        /// Adds the Amount and Tax1 of every transaction whose LevySource_TransactionID equals
        /// pTranID onto the running totals; callers reset the totals themselves. Two levies of 5.00
        /// and 2.00 with taxes 0.65 and 0.26 on source 101 raise the totals by 7.00 and 0.91.
        /// </summary>
        private void getTotalLevies(int pTranID, List<SdhTransaction> pTranArr, ref decimal pTotLevies, ref decimal pLevyTaxes)
        {
            if (pTranArr == null || pTranArr.Count <= 0) return;
            
            for (int i = 0; i < pTranArr.Count; i++)
            {
                if (pTranArr[i].LevySource_TransactionID == pTranID)
                {
                    pTotLevies += pTranArr[i].Amount;
                    pLevyTaxes += pTranArr[i].Tax1;
                }
            }
        }
        /// <summary>
        /// For every levy in the full list with a source, looks for that source among the group's
        /// transactions of the given original reservation, account and contact; on a match it adds
        /// the levy's Amount and Tax1, records its LevyID and appends the levy transaction. An
        /// empty group returns without touching any output. A levy is counted once per matching
        /// source entry in the group.
        /// </summary>
        private void getTotalLeviesForAcc(accInfo pAcc,List<SdhTransaction> pTranArr, ref decimal pTotLevies, ref decimal pLevyTaxes,List<SdhTransaction> pAllTranArray, ref List<int> pLevyIDs , ref List<SdhTransaction> pLevyTrans)
        {

            if (pTranArr == null || pTranArr.Count <= 0) return;

            foreach (SdhTransaction levy in pAllTranArray)
            {
                if (levy.LevySource_TransactionID > 0)
                {
                    for (int i = 0; i < pTranArr.Count; i++)
                    {
                        if (pTranArr[i].OriginalReservationID == pAcc.ResID &&
                            pTranArr[i].AccountID == pAcc.AccountID &&
                            pTranArr[i].ContactID == pAcc.ContactID
                            && pTranArr[i].TransactionID == levy.LevySource_TransactionID)
                        {
                            pTotLevies += levy.Amount;
                            pLevyTaxes += levy.Tax1;
                            pLevyIDs.Add(levy.LevyID);
                            pLevyTrans.Add(levy);
                        }
                    }
                }
            }
        }

        private void getTotalLeviesForAccommProdOnly(accInfo pAcc, List<SdhTransaction> pTranArr, ref decimal pTotLevies, ref decimal pLevyTaxes)
        {
            if (pTranArr == null || pTranArr.Count <= 0) return;

            for (int i = 0; i < pTranArr.Count; i++)
            {
                int pproductID = SdhTransaction.GetProductID(pTranArr[i].LevySource_TransactionID);
                if (pTranArr[i].LevySource_TransactionID > 0 && SdlCache.IsAccommodation(pproductID) && 
					pTranArr[i].OriginalReservationID == pAcc.ResID &&
                    pTranArr[i].AccountID == pAcc.AccountID &&
                    pTranArr[i].ContactID == pAcc.ContactID
                )
                {
                    pTotLevies += pTranArr[i].Amount;
                    pLevyTaxes += pTranArr[i].Tax1;
                }
            }
        }
        /// <summary>
        /// Decides whether a candidate belongs to the starter's reservation. With no positive
        /// reservation every candidate passes; with pCheckGroup set and a group folio every
        /// candidate passes; for a conference reservation a candidate with a conference ID must
        /// share mRes.ConfResID; otherwise the candidate's ReservationID must equal resID2.
        /// </summary>
        private bool checkReservationID(SdhTransaction pTran, int resID2, bool pCheckGroup = false)
        {
            if (mRes.ReservationID <= 0) return true;

            if (pCheckGroup && mRes.GroupReservationFolio > 0) return true;
            
            if (mRes.IsConference && pTran.ConfResID > 0)
            {
                if (pTran.ConfResID == mRes.ConfResID) return true;
            }
            else
            {
                if (pTran.ReservationID == resID2) return true;
            }

            return false;
        }
        /// <summary>
        /// Convenience overload that maps the guest flag onto the Guest or Account invoice type.
        /// </summary>
        public static List<SdhTransaction> FilterTransArray(List<SdhTransaction> pOldArray, int pReservationID, bool pIsGuest, int pContactID, int pAccountID, bool pShowAccountInfo = false)
        {
            return FilterTransArray(pOldArray, pReservationID, 
				(pIsGuest ? Enums.InvoiceType.Guest : Enums.InvoiceType.Account ), pContactID, 
				pAccountID, pShowAccountInfo);
        }
        /// <summary>
        /// Selects the reservation's transactions that are not yet invoiced and belong to one
        /// payer. Guest, Custom and PFGuest keep transactions with no account and the given
        /// contact; Account and PFAccount keep those of the given account; other types keep
        /// nothing. A null input gives an empty list.
        /// </summary>
        public static List<SdhTransaction> FilterTransArray(List<SdhTransaction> pOldArray, int pReservationID,
           Enums.InvoiceType pInvoiceType, int pContactID, int pAccountID, bool pShowAccountInfo = false)
        {
            List<SdhTransaction> newArray = new List<SdhTransaction>();

            if (pOldArray != null)
            {
                for (int i = 0; i < pOldArray.Count; i++)
                {
                    if (pOldArray[i].ReservationID == pReservationID)
                    {
                        // Each candidate's invoiced state is asked of SdhTransaction by ID;
                        // invoiced ones are dropped before the type checks.
                        if (SdhTransaction.IsInvoiced(pOldArray[i].TransactionID)) continue;
                        // A positive account ID with pShowAccountInfo forces account filtering;
                        // the parameter is overwritten, so it holds for the rest of the loop.
                        if (pAccountID > 0 & pShowAccountInfo) pInvoiceType = Enums.InvoiceType.Account;
                        switch (pInvoiceType)
                        {
                            case Enums.InvoiceType.Guest:
                            case Enums.InvoiceType.Custom:
                            case Enums.InvoiceType.PFGuest:

                                if (pOldArray[i].AccountID <= 0 && pOldArray[i].ContactID == pContactID)
                                {
                                    // Added through AddTranToTranArray rather than List.Add, with
                                    // the list passed by ref.
                                    SdhTransaction.AddTranToTranArray(pOldArray[i], ref newArray);
                                }

                                break;

                            case Enums.InvoiceType.Account:
                            case Enums.InvoiceType.PFAccount:

                                if (pOldArray[i].AccountID > 0 && pOldArray[i].AccountID == pAccountID)
                                {
                                    SdhTransaction.AddTranToTranArray(pOldArray[i], ref newArray);
                                }

                                break;

                        }
                    }
                }
            }

            return newArray;

        }
        /// <summary>
        /// Selects the reservation's transactions that belong to one invoice and payer. For a live
        /// invoice only transactions carrying pInvoiceID pass; for a cancelled one the invoice ID
        /// is ignored. Guest and PFGuest keep transactions with no account and the given contact;
        /// Account and PFAccount keep the given account's; Custom and other types keep nothing
        /// here.
        /// </summary>
        public static List<SdhTransaction> FilterTransArrayFoInvoice(List<SdhTransaction> pOldArray, int pReservationID,
           Enums.InvoiceType pInvoiceType, int pContactID, int pAccountID, int pInvoiceID, bool pInvIsCancelled)
        {
            List<SdhTransaction> newArray = new List<SdhTransaction>();

            if (pOldArray != null)
            {
                for (int i = 0; i < pOldArray.Count; i++)
                {
                    if (pOldArray[i].ReservationID == pReservationID)
                    {
                        if (!pInvIsCancelled)
                        {
                            if (pOldArray[i].InvoiceID != pInvoiceID) continue;
                        }
                        switch (pInvoiceType)
                        {
                            case Enums.InvoiceType.Guest:
                            case Enums.InvoiceType.PFGuest:
                                if (pOldArray[i].AccountID <= 0 && pOldArray[i].ContactID == pContactID)
                                {
                                    SdhTransaction.AddTranToTranArray(pOldArray[i], ref newArray);
                                }

                                break;

                            case Enums.InvoiceType.Account:
                            case Enums.InvoiceType.PFAccount:
                                if (pOldArray[i].AccountID > 0 && pOldArray[i].AccountID == pAccountID)
                                {
                                    SdhTransaction.AddTranToTranArray(pOldArray[i], ref newArray);
                                }

                                break;

                        }
                    }
                }
            }

            return newArray;

        }
        /// <summary>
        /// With a list, searches only that list; without one, searches every member of every packed
        /// row. It is the main guard that keeps a transaction from appearing in two rows.
        /// </summary>
        private bool transactionExist(int tranID, List<SdhTransaction> pTransacts = null)
        {
            if(pTransacts!=null)
            {
                foreach (SdhTransaction trans in pTransacts)
                {
                    if (trans.TransactionID == tranID) return true;
                }
                return false;
            }

            foreach (SdhTransaction.sTransDispInfo TInfo in mTransactions)
            {
                foreach (SdhTransaction trans in TInfo.mTransacts)
                {
                    if (trans.TransactionID == tranID) return true;
                }
            }

            return false;
        }
        /// <summary>
        /// No date and no amount: matches on product, package, reservation, account and contact
        /// only.
        /// </summary>
        private bool productExist(int productID, int packageID, int reservationID, int accountID, int contactID)
        {
            return productExist(productID, packageID, DateTime.MinValue, reservationID, accountID, contactID, 0, false);
        }
        /// <summary>
        /// No date, but the amount is compared after rounding.
        /// </summary>
        private bool productExist(int productID, int packageID, int reservationID, int accountID, int contactID, decimal amount)
        {
            return productExist(productID, packageID, DateTime.MinValue, reservationID, accountID, contactID,
                amount, true);
        }
        /// <summary>
        /// Both date and amount are compared.
        /// </summary>
        private bool productExist(int productID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount)
        {
            return productExist(productID, packageID, pDate, reservationID, accountID, contactID,
                amount, true);
        }
        /// <summary>
        /// Reports whether a packed row already represents this product for the same payer.
        /// compareProductIDs decides product equality, the package must match only when package
        /// summarising is on, conference reservations compare rows against mRes.ConfResID instead
        /// of reservationID, amounts compare after rounding both to two decimals, and a real date
        /// also requires the same effective day.
        /// </summary>
        private bool productExist(int productID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID,decimal amount, bool inclAmount)
        {

            foreach (SdhTransaction.sTransDispInfo TInfo in mTransactions)
            {
                // Skipping POS tab rows keeps a tab's products out of product matching, so the
                // same product off the tab gets its own row.
                if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans && hasPosTab(TInfo)) continue;

                // DateTime.MinValue is the sentinel the overloads pass for no date.
                if (pDate <= DateTime.MinValue)
                {
                    // Conference reservations compare every row against mRes.ConfResID instead of
                    // the passed reservation ID.
                    if (mRes.IsConference)
                    {
                        if (inclAmount)
                        {
                            if (!compareProductIDs(TInfo.mProductID, productID)) continue;
                            if (SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                TInfo.mPackageID != packageID) continue;
                            // Rounding both sides lets a row unit price of 33.33 match a computed
                            // 33.333.
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID ||
                                removeExtraDecimals(TInfo.mUnitPrice) != removeExtraDecimals(amount)) continue;

                            return true;
                        }
                        else
                        {
                            if (!compareProductIDs(TInfo.mProductID, productID)) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages 
                                && TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID)
                                continue;

                            return true;
                        }
                    }
                    else
                    {
                        if (inclAmount)
                        {
                            if (!compareProductIDs(TInfo.mProductID, productID)) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != reservationID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID ||
                                removeExtraDecimals(TInfo.mUnitPrice) != removeExtraDecimals(amount)) continue;

                            return true;
                        }
                        else
                        {
                            if (!compareProductIDs(TInfo.mProductID, productID)) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages 
                                && TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != reservationID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID)
                                continue;

                            return true;
                        }
                    }
                }
                else
                {
                    if (mRes.IsConference)
                    {
                        if (inclAmount)
                        {
                            if (!compareProductIDs(TInfo.mProductID, productID)) continue;
                            if (SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID ||
                                removeExtraDecimals(TInfo.mUnitPrice) != removeExtraDecimals(amount)) continue;

                            // With a date, a different day moves on to the next row rather than
                            // ending the lookup.
                            if (TInfo.mDateEffective.Date == pDate.Date) return true;
                        }
                        else
                        {
                            if (!compareProductIDs(TInfo.mProductID, productID)) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages
                                && TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID)
                                continue;
                            if (TInfo.mDateEffective.Date == pDate.Date) return true;
                        }
                    }
                    else
                    {
                        if (inclAmount)
                        {
                            if (!compareProductIDs(TInfo.mProductID, productID)) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != reservationID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID ||
                                removeExtraDecimals(TInfo.mUnitPrice) != removeExtraDecimals(amount)) continue;
                            if (TInfo.mDateEffective.Date == pDate.Date) return true;
                        }
                        else
                        {
                            if (compareProductIDs(TInfo.mProductID, productID))
                            {
								if (!SdlCache.ActiveVenue.InvoiceSummarisePackages 
                                    || TInfo.mPackageID == packageID)
                                    if (TInfo.mReservationID == reservationID && TInfo.mAccountID == accountID &&
                                        TInfo.mContactID == contactID)
                                    {
                                        if (TInfo.mDateEffective.Date == pDate.Date) return true;
                                    }
                            }
                        }
                    }
                }
            }

            return false;
        }
        private bool dateExist(int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount, bool inclAmount)
        {
            foreach (SdhTransaction.sTransDispInfo TInfo in mTransactions)
            {
                if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans && hasPosTab(TInfo)) continue;

                if (mRes.IsConference)
                {
                    if (inclAmount)
                    {
						if (SdlCache.ActiveVenue.InvoiceSummarisePackages && 
                            TInfo.mPackageID != packageID) continue;
                        if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != accountID ||
                            TInfo.mContactID != contactID ||
                            removeExtraDecimals(TInfo.mUnitPrice) != removeExtraDecimals(amount)) continue;
                        if (TInfo.mDateEffective.Date == pDate.Date) return true;
                    }
                    else
                    {
						if (SdlCache.ActiveVenue.InvoiceSummarisePackages
                            && TInfo.mPackageID != packageID) continue;
                        if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != accountID ||
                            TInfo.mContactID != contactID)
                            continue;
                        if (TInfo.mDateEffective.Date == pDate.Date) return true;
                    }
                }
                else
                {
                    if (inclAmount)
                    {
						if (SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                            TInfo.mPackageID != packageID) continue;
                        if (TInfo.mReservationID != reservationID || TInfo.mAccountID != accountID ||
                            TInfo.mContactID != contactID ||
                            removeExtraDecimals(TInfo.mUnitPrice) != removeExtraDecimals(amount)) continue;
                        if (TInfo.mDateEffective.Date == pDate.Date) return true;
                    }
                    else
                    {
						if (!SdlCache.ActiveVenue.InvoiceSummarisePackages || TInfo.mPackageID == packageID)
                            if (TInfo.mReservationID == reservationID && TInfo.mAccountID == accountID &&
                                TInfo.mContactID == contactID)
                            {
                                if (TInfo.mDateEffective.Date == pDate.Date) return true;
                            }

                    }
                }
            }
            return false;
        }
        /// <summary>
        /// True when any member is a non-accommodation product on a POS tab; productExist uses it
        /// to ignore tab rows so they never absorb ordinary product transactions.
        /// </summary>
        private bool hasPosTab(SdhTransaction.sTransDispInfo TInfo)
        {
            foreach (SdhTransaction trans in TInfo.mTransacts)
            {
                if(trans.ProductID>0 && !SdlCache.IsAccommodation(trans.ProductID) && trans.PosTabID>0) return true;
            }

            return false;
        }
        /// <summary>
        /// True when any member is an expense on a POS tab; expenseExist uses it the same way.
        /// </summary>
        private bool hasExpensePosTab(SdhTransaction.sTransDispInfo TInfo)
        {
            foreach (SdhTransaction trans in TInfo.mTransacts)
            {
                if (trans.ExpenseTypeID > 0 && trans.PosTabID > 0) return true;
            }

            return false;
        }
        /// <summary>
        /// Product equality for grouping. In the Invoice view the first argument's product type
        /// decides which venue setting applies: settings 2 and 4 compare product types, any other
        /// value compares IDs. Other views compare IDs. For two rooms of one type with IDs 10 and
        /// 11 and accommodation setting 2, the result is true.
        /// </summary>
        private bool compareProductIDs(int productID, int transProductID)
        {
            if (mTransView == Enums.TransactionViewConsts.Invoice)
            {
                //Get Product Type ID
                int mProductTypeID = SdhProducts.GetProductTypeID(productID);

                // The type of productID alone classifies the comparison as accommodation or
                // non-accommodation.
                if (!SdhProducts.IsTypeNonAccommodation(mProductTypeID))
                {
                    //Accommodation Summarise Type
                    if (SdlCache.ActiveVenue.InvoiceSummariseAcc == 4 || SdlCache.ActiveVenue.InvoiceSummariseAcc == 2)
                    {
                        if (mProductTypeID == SdhProducts.GetProductTypeID(transProductID)) return true; //Summarise By Product Type
                    }
                    else if (SdlCache.ActiveVenue.InvoiceSummariseAcc == 5)
                    {
                        if (productID == transProductID) return true; //Like For Like Product Match
                    }
                    else
                    {
                        if (productID == transProductID) return true; //Basic Product ID Comparison Detailed
                    }
                }
                else
                {
                    //NonAccommodation Summarise Type
                    if (SdlCache.ActiveVenue.InvoiceSummariseNonAcc == 4 || SdlCache.ActiveVenue.InvoiceSummariseNonAcc ==
                        2)
                    {
                        if (mProductTypeID == SdhProducts.GetProductTypeID(transProductID))
                            return true; //Summarise By Product Type
                    }
                    else if (SdlCache.ActiveVenue.InvoiceSummariseNonAcc == 5)
                    {
                        if (productID == transProductID) return true; //Like For Like Product Match
                    }
                    else
                    {
                        //Basic Product ID Comparison Detailed
                        if (productID == transProductID) return true;
                    }
                }
            }
            else
            {
                if (productID == transProductID) return true; //Basic Product ID Comparison Detailed
            }

            return false;
        }
        /// <summary>
        /// Levy counterpart of productExist. Rows are matched on LevyID, package when package
        /// summarising is on, reservation or conference ID, account and contact. With inclAmount it
        /// also requires the row's unit price and the candidate's Amount to agree after rounding to
        /// one decimal, and both levies' sources to be of the same kind. Unlike productExist it
        /// does not skip POS rows.
        /// </summary>
        private bool levyExist(List<SdhTransaction> pTranArr, SdhTransaction pTran, DateTime pDate, bool inclAmount)
        {
            foreach (SdhTransaction.sTransDispInfo TInfo in mTransactions)
            {
                if (pDate <= DateTime.MinValue)
                {
                    if (mRes.IsConference)
                    {
                        if (inclAmount)
                        {
                            if (TInfo.mLevyID != pTran.LevyID) continue;
					        if (SdlCache.ActiveVenue.InvoiceSummarisePackages &&
						        TInfo.mPackageID != pTran.PackageID) continue;
                            // One-decimal rounding: a row unit price of 12.34 and an Amount of
                            // 12.30 both become 12.3 and match.
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != pTran.AccountID ||
                                TInfo.mContactID != pTran.ContactID ||
                                removeToSingleDecimal(TInfo.mUnitPrice) != removeToSingleDecimal(pTran.Amount) ||
                                levyOnNonAccom(pTranArr, getLevySourceTranID(pTranArr, TInfo.mTransactionID)) !=
                                levyOnNonAccom(pTranArr, pTran.LevySource_TransactionID)) continue;

                            return true;
                        }
                        else
                        {
                            if (TInfo.mLevyID != pTran.LevyID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages
                                && TInfo.mPackageID != pTran.PackageID) continue;
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != pTran.AccountID ||
                                TInfo.mContactID != pTran.ContactID)
                                continue;

                            return true;
                        }
                    }
                    else
                    {
                        if (inclAmount)
                        {
                            if (TInfo.mLevyID != pTran.LevyID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                TInfo.mPackageID != pTran.PackageID) continue;
                            if (TInfo.mReservationID != pTran.ReservationID || TInfo.mAccountID != pTran.AccountID ||
                                TInfo.mContactID != pTran.ContactID ||
                                removeToSingleDecimal(TInfo.mUnitPrice) != removeToSingleDecimal(pTran.Amount) ||
                                levyOnNonAccom(pTranArr, getLevySourceTranID(pTranArr, TInfo.mTransactionID)) !=
                                levyOnNonAccom(pTranArr, pTran.LevySource_TransactionID)) continue;

                            return true;
                        }
                        else
                        {
                            if (TInfo.mLevyID != pTran.LevyID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages
                                && TInfo.mPackageID != pTran.PackageID) continue;
                            if (TInfo.mReservationID != pTran.ReservationID || TInfo.mAccountID != pTran.AccountID ||
                                TInfo.mContactID != pTran.ContactID)
                                continue;

                            return true;
                        }
                    }
                }
                else
                {
                    if (mRes.IsConference)
                    {
                        if (inclAmount)
                        {
                            if (TInfo.mLevyID != pTran.LevyID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages
                                && TInfo.mPackageID != pTran.PackageID) continue;
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != pTran.AccountID ||
                                TInfo.mContactID != pTran.ContactID ||
                                removeToSingleDecimal(TInfo.mUnitPrice) != removeToSingleDecimal(pTran.Amount) ||
                                levyOnNonAccom(pTranArr, getLevySourceTranID(pTranArr, TInfo.mTransactionID)) !=
                                levyOnNonAccom(pTranArr, pTran.LevySource_TransactionID)) continue;
                            if (TInfo.mDateEffective.Date == pDate.Date) return true;
                        }
                        else
                        {
                            if (TInfo.mLevyID != pTran.LevyID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages
                                && TInfo.mPackageID != pTran.PackageID) continue;
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != pTran.AccountID ||
                                TInfo.mContactID != pTran.ContactID)
                                continue;
                            if (TInfo.mDateEffective.Date == pDate.Date) return true;
                        }
                    }
                    else
                    {
                        if (inclAmount)
                        {
                            if (TInfo.mLevyID != pTran.LevyID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                TInfo.mPackageID != pTran.PackageID) continue;
                            if (TInfo.mReservationID != pTran.ReservationID || TInfo.mAccountID != pTran.AccountID ||
                                TInfo.mContactID != pTran.ContactID ||
                                removeToSingleDecimal(TInfo.mUnitPrice) != removeToSingleDecimal(pTran.Amount) ||
                                levyOnNonAccom(pTranArr, getLevySourceTranID(pTranArr, TInfo.mTransactionID)) !=
                                levyOnNonAccom(pTranArr, pTran.LevySource_TransactionID)) continue;

                            if (TInfo.mDateEffective.Date == pDate.Date) return true;
                        }
                        else
                        {
                            if (TInfo.mLevyID == pTran.LevyID)
                                if (!SdlCache.ActiveVenue.InvoiceSummarisePackages 
                                    || TInfo.mPackageID == pTran.PackageID)
                                    if (TInfo.mReservationID == pTran.ReservationID &&
                                        TInfo.mAccountID == pTran.AccountID &&
                                        TInfo.mContactID == pTran.ContactID)
                                        if (TInfo.mDateEffective.Date == pDate.Date) return true;
                        }
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Returns the source ID of the given transaction, or -1 when it is not in the list.
        /// </summary>
        private int getLevySourceTranID(List<SdhTransaction> pTranArr,int pTransactionID)
        {
            foreach (SdhTransaction trans in pTranArr)
            {
                if (trans.TransactionID == pTransactionID) return trans.LevySource_TransactionID;
            }

            return -1;
        }
        /// <summary>
        /// No date and no amount are compared.
        /// </summary>
        private bool paymentExist(int paymentID, int packageID, int reservationID, int accountID, int contactID)
        {
            return paymentExist(paymentID, packageID, DateTime.MinValue, reservationID, accountID, contactID, 0, false);
        }
        private bool paymentExist(int paymentID, int packageID, int reservationID, int accountID, int contactID, decimal amount)
        {
            return paymentExist(paymentID, packageID, DateTime.MinValue, reservationID, accountID, contactID,
                amount, true);
        }
        private bool paymentExist(int paymentID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount)
        {
            return paymentExist(paymentID, packageID, pDate, reservationID, accountID, contactID,
                amount, true);
        }
        /// <summary>
        /// Same shape as productExist for payment types, with the bank day as the date; POS rows
        /// are not skipped here.
        /// </summary>
        private bool paymentExist(int paymentID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount, bool inclAmount)
        {
            foreach (SdhTransaction.sTransDispInfo TInfo in mTransactions)
            {
                if (pDate <= DateTime.MinValue)
                {
                    if (mRes.IsConference)
                    {
                        if (inclAmount)
                        {
                            if (TInfo.mPaymentTypeID != paymentID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID ||
                                removeExtraDecimals(TInfo.mUnitPrice) != removeExtraDecimals(amount)) continue;

                            return true;
                        }
                        else
                        {
                            if (TInfo.mPaymentTypeID != paymentID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages
                                && TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != accountID || TInfo.mContactID != contactID) continue;

                            return true;
                        }
                    }
                    else
                    {
                        if (inclAmount)
                        {
                            if (TInfo.mPaymentTypeID != paymentID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != reservationID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID ||
                                removeExtraDecimals(TInfo.mUnitPrice) != removeExtraDecimals(amount)) continue;

                            return true;
                        }
                        else
                        {
                            if (TInfo.mPaymentTypeID != paymentID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages
                                && TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != reservationID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID) continue;

                            return true;
                        }
                    }
                }
                else
                {
                    if (mRes.IsConference)
                    {
                        if (inclAmount)
                        {
                            if (TInfo.mPaymentTypeID != paymentID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages
                                && TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID ||
                                removeExtraDecimals(TInfo.mUnitPrice) != removeExtraDecimals(amount)) continue;
                            // Payments compare bank days, which packDispInfo stores from the first
                            // member's BankDate.
                            if (TInfo.mBankDate.Date == pDate.Date) return true;
                        }
                        else
                        {
                            if (TInfo.mPaymentTypeID != paymentID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages
                                && TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID) continue;
                            if (TInfo.mBankDate.Date == pDate.Date) return true;
                        }
                    }
                    else
                    {
                        if (inclAmount)
                        {
                            if (TInfo.mPaymentTypeID != paymentID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != reservationID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID ||
                                removeExtraDecimals(TInfo.mUnitPrice) != removeExtraDecimals(amount)) continue;
                            if (TInfo.mBankDate.Date == pDate.Date) return true;
                        }
                        else
                        {
                            if (TInfo.mPaymentTypeID == paymentID)
                                if (!SdlCache.ActiveVenue.InvoiceSummarisePackages 
                                    || TInfo.mPackageID == packageID)
                                    if (TInfo.mReservationID == reservationID && TInfo.mAccountID == accountID &&
                                        TInfo.mContactID == contactID)
                                    {
                                        if (TInfo.mBankDate.Date == pDate.Date) return true;
                                    }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// No date and no amount are compared.
        /// </summary>
        private bool expenseExist(int expenseID, int packageID, int reservationID, int accountID, int contactID)
        {
            return expenseExist(expenseID, packageID, DateTime.MinValue, reservationID, accountID, contactID, 0, false);
        }
        private bool expenseExist(int expenseID, int packageID, int reservationID, int accountID, int contactID, decimal amount)
        {
            return expenseExist(expenseID, packageID, DateTime.MinValue, reservationID, accountID, contactID,
                amount, true);
        }
        private bool expenseExist(int expenseID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount)
        {
            return expenseExist(expenseID, packageID, pDate, reservationID, accountID, contactID,
                amount, true);
        }
        /// <summary>
        /// Same shape for expense types; rows holding a POS expense are skipped when POS
        /// summarising is on, and the date compared is the capture day that packDispInfo takes from
        /// DateCreated.
        /// </summary>
        private bool expenseExist(int expenseID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount, bool inclAmount)
        {
            foreach (SdhTransaction.sTransDispInfo TInfo in mTransactions)
            {
                if (SdlCache.ActiveVenue.InvoiceSummarisePOSTrans && hasExpensePosTab(TInfo)) continue;

                if (pDate <= DateTime.MinValue)
                {
                    if (mRes.IsConference)
                    {
                        if (inclAmount)
                        {
                            if (TInfo.mExpenseTypeID != expenseID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID ||
                                removeExtraDecimals(TInfo.mUnitPrice) != removeExtraDecimals(amount)) continue;

                            return true;
                        }
                        else
                        {
                            if (TInfo.mExpenseTypeID != expenseID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages
                                && TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID) continue;

                            return true;
                        }
                    }
                    else
                    {
                        if (inclAmount)
                        {
                            if (TInfo.mExpenseTypeID != expenseID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages &&
                                TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != reservationID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID ||
                                removeExtraDecimals(TInfo.mUnitPrice) != removeExtraDecimals(amount)) continue;

                            return true;
                        }
                        else
                        {
                            if (TInfo.mExpenseTypeID != expenseID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages
                                && TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != reservationID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID) continue;

                            return true;
                        }
                    }
                }
                else
                {
                    if (mRes.IsConference)
                    {
                        if (inclAmount)
                        {
                            if (TInfo.mExpenseTypeID != expenseID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages
                                && TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID ||
                                removeExtraDecimals(TInfo.mUnitPrice) != removeExtraDecimals(amount)) continue;
                            if (TInfo.mDateCapture.Date == pDate.Date) return true;
                        }
                        else
                        {
                            if (TInfo.mExpenseTypeID != expenseID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages
                                && TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != mRes.ConfResID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID) continue;
                            if (TInfo.mDateCapture.Date == pDate.Date) return true;
                        }
                    }
                    else
                    {
                        if (inclAmount)
                        {
                            if (TInfo.mExpenseTypeID != expenseID) continue;
							if (SdlCache.ActiveVenue.InvoiceSummarisePackages
                                && TInfo.mPackageID != packageID) continue;
                            if (TInfo.mReservationID != reservationID || TInfo.mAccountID != accountID ||
                                TInfo.mContactID != contactID ||
                                removeExtraDecimals(TInfo.mUnitPrice) != removeExtraDecimals(amount)) continue;
                            if (TInfo.mDateCapture.Date == pDate.Date) return true;
                        }
                        else
                        {
                            if (TInfo.mExpenseTypeID == expenseID)
                                if (!SdlCache.ActiveVenue.InvoiceSummarisePackages 
                                    || TInfo.mPackageID == packageID)
                                    if (TInfo.mReservationID == reservationID && TInfo.mAccountID == accountID &&
                                        TInfo.mContactID == contactID)
                                    {
                                        if (TInfo.mDateCapture.Date == pDate.Date) return true;
                                    }
                        }
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// True when the product may be merged with others. Products or types without a positive
        /// ID, and a venue with no layout list, allow merging; a layout naming the product or its
        /// type forces a single row.
        /// </summary>
        private bool mayBeSummarised(int productID)
        {
            // The type lookup runs before the ID check, so it is also called for non-positive IDs.
            int mProductTypeID = SdhProducts.GetProductTypeID(productID);

            if (productID <= 0 || mProductTypeID <= 0) return true;

            if (SdlCache.InvoiceLayout.InvoiceLayouts == null) return true;

            foreach (Structs.InvoiceLayoutInfo layout in SdlCache.InvoiceLayout.InvoiceLayouts)
            {
                if (productID == layout.mProductID) return false;
                if (mProductTypeID == layout.mProductTypeID) return false;
            }

            return true;
        }
        /// <summary>
        /// Builds one display row from a starter transaction and its group. Dates, room, payer,
        /// receipt and IDs come from the starter or the first member; quantity, amount and tax are
        /// summed over the group; unit price is amount over quantity; name and description follow
        /// the view, POS, package and venue description settings. pLevies and pLevyTaxes are stored
        /// on the row and used only in descriptions, not added to the amount.
        /// </summary>
        private void packDispInfo(out SdhTransaction.sTransDispInfo info, SdhTransaction trans, List<SdhTransaction> translist, bool isPackage, decimal pLevies, decimal pLevyTaxes)
        {
            SdhProduct mProd = null;

            // The product is fetched once and reused for the non-accommodation flag, the name and
            // the description settings.
            if (trans.ProductID > 0) mProd = SdhProducts.GetProduct(trans.ProductID);

            // info is an out parameter, so every field starts from a new value; the group list
            // itself is stored by reference, not copied.
            info = new SdhTransaction.sTransDispInfo();
            info.mTransacts = translist;
            info.mCategoryID = trans.CategoryID;
            info.mLevies = pLevies;
            info.mLevyTaxes = pLevyTaxes;
            // 1 marks non-accommodation and is also used when there is no product, so payments,
            // expenses and levies count as non-accommodation; 0 appears only for accommodation
            // products.
            info.mIsNonAccom = mProd != null && mProd.ProductID > 0 ? ( SdlCache.IsTypeNonAccommodation(mProd.ProductTypeID)?1:0 ):1;

            // Dates come from the first member when there is one, normally the starter, since
            // groups are scanned forward from it.
            if (translist != null && translist.Count > 0)
            {
                var sTran = translist[0];

                info.mDateEffective = sTran.DateEffective.Date;
                info.mDateCapture = sTran.DateCreated.Date;
                info.mBankDate = sTran.BankDate.Date;
                info.mBankDateShort =  sTran.BankDate.ToShortDateString();
                // The long form is a two-digit day, the full month name and a four-digit year,
                // with month names from the current culture.
                info.mBankDateLong = sTran.BankDate.ToString("dd MMMM yyyy");
              
            }
            else
            {
                info.mDateEffective = trans.DateEffective.Date;
                info.mDateCapture = trans.DateCreated.Date;
                info.mBankDate = trans.BankDate.Date;
                info.mBankDateShort = trans.BankDate.ToShortDateString();
                info.mBankDateLong = trans.BankDate.ToString("dd MMMM yyyy");
            }
            
            info.mDateEffectiveShort = info.mDateEffective.ToShortDateString();
            info.mDateEffectiveLong = info.mDateEffective.ToString("dd MMMM yyyy");
            info.mDateCaptureShort = info.mDateCapture.ToShortDateString();
            info.mDateCaptureLong = info.mDateCapture.ToString("dd MMMM yyyy");

            // Room label: conference rooms show n/a, cash sales nothing, group folio rows their
            // member reservation's product, and others the reservation's own product name.
            if (mRes.IsConfRoom) info.mRoom = "n/a";
            else if (trans.IsCashSale) info.mRoom = "";
            else if (mRes.GroupReservationFolio > 0) info.mRoom = getRoomName(mGroupDetails, trans);
            else info.mRoom = SdhProducts.GetProductName(mRes.ProductID);

            // Replaced by n/a below if group members carry different invoice IDs.
            if (trans.InvoiceID > 0) info.mInvoice = trans.InvoiceID.ToString();
            else info.mInvoice = "Not Invoiced";

            info.mOriginalReservationID = trans.OriginalReservationID;

            // A conference transaction is reported under its conference ID only when that ID is
            // the reservation being laid out; otherwise under its own reservation ID.
            if (trans.ConfResID > 0 && mRes.ReservationID == trans.ConfResID) info.mReservationID = trans.ConfResID;
            else info.mReservationID = trans.ReservationID;

            info.mAccountID = trans.AccountID;
            info.mContactID = trans.ContactID;
            info.mTransactionID = trans.TransactionID;

            // Accounts are named through GarletorAccount; guests through the reservation's contact
            // display name.
            if (trans.AccountID > 0) info.mAllocated = GarletorAccount.GetName(trans.AccountID);
            else info.mAllocated = mRes.GetContactDisplayName(trans.ContactID);

            // Zero until the group totals below; a row built from an empty list keeps these zeros.
            info.mQuantity = 0;
            info.mTax = 0;
            info.mAmount = 0;
            info.mUnitPrice = 0;
            info.mUser = SdlUsers.getUserFirstLastName(trans.UserID);
            info.mReceipt = "No Receipt";
            // Payments show their receipt number when one exists; other transactions show their
            // POS receipt with a POS prefix; everything else keeps No Receipt.
            if (trans.PaymentTypeID > 0)//invoice can be POS Transaction (Table and Receipt)
            {
                if (trans.ReceiptID > 0)
                {
                    info.mReceipt = trans.ReceiptID.ToString();
                }
            }else if (!string.IsNullOrEmpty(trans.POSReceipt))
            {
                info.mReceipt="POS - " + trans.POSReceipt;
            }

            info.mProductID = trans.ProductID;
            info.mLevyID = trans.LevyID;
            info.mPaymentTypeID = trans.PaymentTypeID;
            info.mExpenseTypeID = trans.ExpenseTypeID;
            info.mPackageID = trans.PackageID;
            info.mRateNameID = trans.RateNameID;

            // Sums quantity, amount and tax over the group. A member with a different user,
            // invoice or receipt than the starter turns that column into n/a. Three members of
            // 100, 100 and 50 give an amount of 250.
            if (translist != null && translist.Count > 0)
            {
                short mQty = 0;
                decimal mAmt = 0;
                decimal mTax = 0;
              

                foreach (SdhTransaction sub in translist)
                {
                    mQty += sub.Quantity;
                    mAmt += sub.Amount;
                    mTax += sub.Tax1;

                    // One differing user among the members is enough to blank the user column.
                    if (sub.UserID != trans.UserID) info.mUser = "n/a";

                    if (trans.InvoiceID != sub.InvoiceID) info.mInvoice = "n/a";
                    if (trans.PaymentTypeID > 0)
                    {
                        // Payments compare receipt numbers, other rows compare POS receipt
                        // strings.
                        if (trans.ReceiptID != sub.ReceiptID) info.mReceipt = "n/a";
                    }
                    else
                    {
                        if (trans.POSReceipt != sub.POSReceipt) info.mReceipt = "n/a";
                    }
                }

                info.mTax = mTax;
                info.mAmount = mAmt;
                
                // In summarised views with POS summarising, a tab or receipt row counts as
                // quantity 1, so its unit price equals its total.
                if (mTransView != Enums.TransactionViewConsts.Detailed && SdlCache.ActiveVenue.InvoiceSummarisePOSTrans)
                {
                    if (trans.PosTabID > 0 || !string.IsNullOrEmpty(trans.POSReceipt))
                    {
                        info.mQuantity = 1;
                    }else if (isPackage) info.mQuantity = getPackageCount(translist);
                    else info.mQuantity = mQty;
                }
                else if (isPackage) info.mQuantity = getPackageCount(translist);
                else info.mQuantity = mQty;

                // Unit price is the total divided by quantity and rounded; 250 over 3 gives 83.33.
                // The quantity must be non-zero here, since decimal division by zero throws.
                info.mUnitPrice = removeExtraDecimals(info.mAmount / (decimal)info.mQuantity);
            }

            // Name precedence: product, levy, payment type, expense type, else empty.
            if (trans.ProductID > 0 && mProd != null)
            {
                info.mName = mProd.Name;
            }
            else if (trans.LevyID > 0)
            {
                info.mName = SdhLevies.GetLevyName(trans.LevyID);
            }
            else if (trans.PaymentTypeID > 0)
            {
                info.mName = SdlPaymentTypes.GetPaymentTypeName(trans.PaymentTypeID);
            }
            else if (trans.ExpenseTypeID > 0)
            {
                info.mName = SdlExpenseTypes.GetExpenseTypeName(trans.ExpenseTypeID);
            }
            else
            {
                info.mName = "";
            }

            // Set when the POS block writes a table description, so the package and comment rules
            // below are skipped.
            bool mPosDescription = false;
            if (mTransView != Enums.TransactionViewConsts.Detailed && SdlCache.ActiveVenue.InvoiceSummarisePOSTrans)
            {
                if (trans.PosTabID > 0 || !string.IsNullOrEmpty(trans.POSReceipt))//More Summarised Get Name Of Tab And Its POS Grouping
                {
                    if (!isPackage)//Can Not Group By Table Name For Packages
                    {
                        // Tab names come from SdhPosTab; receipt-only transactions use the receipt
                        // string as the table name.
                        if (trans.PosTabID > 0) info.mName = "Table (" + SdhPosTab.GetName(trans.PosTabID) + ")";
                        else if (!string.IsNullOrEmpty(trans.POSReceipt)) info.mName = "Table (" + trans.POSReceipt + ")";

                        if (trans.PaymentTypeID > 0)//Only For POS So Check Correct
                        {
                            // getPosTerminalName returns the terminal name with a trailing
                            // separator or an empty string, so it can prefix directly.
                            info.mDescription = getPosTerminalName(trans.POSTerminalID) + info.mName + " (" + SdlPaymentTypes.GetPaymentTypeName(trans.PaymentTypeID) + ")";
                        }
                        else info.mDescription = getPosTerminalName(trans.POSTerminalID) + info.mName;

                        mPosDescription = true;
                    }
                }
            }


            if (mPosDescription)
            {
                //POS Description Already Set
            }
            else if (isPackage)
            {
                // Packages are named from the package and the reservation's custom rate, not from
                // the product.
                info.mName = SdhRateNames.PackageName(trans.PackageID, mRes.CustomRateID); //can change to trans.RateNameID
                info.mDescription = info.mName;

                // Only the first non-zero pax category is mentioned, adults before Child1, Child2
                // and Child3; Adults 2 gives the package name followed by for 2 adults.
                if (SdlCache.ActiveVenue.InvoiceSummarisePackagesByPax && mTransView == Enums.TransactionViewConsts.Invoice)
                {
                    if (trans.Adults > 0) 
                        info.mDescription += 
                            " for "
                            + (trans.Adults == 1 ? "1 adult" : trans.Adults.ToString() + " adults");
                    else if (trans.Child1 > 0)
                        info.mDescription +=
                            " for " + (trans.Child1 == 1 ? "1 child" : trans.Child1.ToString() + " children")
                            + " (" + SdlCache.ActiveVenue.Child1Text + ")";
                    else if (trans.Child2 > 0)
                        info.mDescription +=
                            " for " + (trans.Child2 == 1 ? "1 child" : trans.Child2.ToString() + " children")
                            + " (" + SdlCache.ActiveVenue.Child2Text + ")";
                    else if (trans.Child3 > 0)
                        info.mDescription +=
                            " for " + (trans.Child3 == 1 ? "1 child" : trans.Child3.ToString() + " children")
                            + " (" + SdlCache.ActiveVenue.Child3Text + ")";

                    // The appended price is the rounded unit price with no explicit format string.
                    if (SdlCache.ActiveVenue.InvoiceDetailedAccConfDesc)//Not Standard Summary Rule
                    {
                        info.mDescription += " @ " + SdlCache.ActiveVenue.CurrencySymbol + info.mUnitPrice;
                    }
                }
                else if (SdlCache.ActiveVenue.InvoiceDetailedAccConfDesc && mTransView==Enums.TransactionViewConsts.Invoice)
                {
                    // When local prices are hidden, the quantity is left out of the description.
                    mShowLocalRates = !SdlCache.ActiveVenue.ActivateForeignCurrency || !mRes.ExcludeLocalPricePDF;
                    if (mShowLocalRates)
                    {
                        info.mDescription = info.mName+ " "+info.mQuantity+" @ "+SdlCache.ActiveVenue.CurrencySymbol +info.mUnitPrice;
                    }
                    else
                    {
                        info.mDescription = info.mName + " @ " + SdlCache.ActiveVenue.CurrencySymbol + info.mUnitPrice;
                    }
                }
            }
            else
            {
                // Non-package rows start from the transaction's comments; the rules below may
                // replace or extend them.
                info.mDescription = trans.Comments;

                if (mTransView == Enums.TransactionViewConsts.Invoice) //Summarised Layout
                {
                    if (mProd != null && mProd.ProductTypeID > 0 && !SdhProducts.IsTypeNonAccommodation(mProd.ProductTypeID))
                    {
                        // With rate names shown, accommodation in a package is described by the
                        // rate name whose RateNameID equals the package ID, or an empty string
                        // when the cache has none.
                        if (SdlCache.ActiveVenue.InvoiceShowRateNameAcc && trans.PackageID > 0)
                        {
                            string ratename = "";
                            if (trans.PackageID > 0 && SdlCache.RateNames != null)
                            {
                                for (int i = 0; i < SdlCache.RateNames.Count; i++)
                                {
                                    if (SdlCache.RateNames[i].RateNameID == trans.PackageID)
                                    {
                                        ratename = SdlCache.RateNames[i].Name;
                                        break;
                                    }
                                }

                            }
                            info.mDescription = ratename;
                        }
                        else
                        {
                            // InvoiceDisplayAcc picks the description source; any other value
                            // keeps the comments.
                            switch (SdlCache.ActiveVenue.InvoiceDisplayAcc)
                            {
                                case 1: //Product Description
                                    if (mProd != null) info.mDescription = mProd.Description;
                                    break;
                                case 2: //Product Type Description
                                    if (mProd != null && mProd.ProductTypeID > 0)
                                        info.mDescription = SdhProductTypes.getDescription(mProd.ProductTypeID);
                                    break;
                                case 3: //Pre Set Text
                                    // Preset text of exactly Accommodation is replaced by Venue
                                    // Hire for conference product types.
                                    if (SdlCache.ActiveVenue.InvoiceDescAcc == "Accommodation" && mProd != null &&
                                        mProd.ProductTypeID > 0 && SdhProducts.IsTypeConference(mProd.ProductTypeID))
                                    {
                                        info.mDescription = "Venue Hire";
                                    }
                                    else
                                    {
                                        info.mDescription = SdlCache.ActiveVenue.InvoiceDescAcc;
                                    }

                                    break;
                                default:

                                    break;
                            }

                            // Pax and night text is appended except for single-row accommodation.
                            if (SdlCache.ActiveVenue.InvoiceSummariseAcc != 3 && SdlCache.ActiveVenue.InvoiceDetailedAccConfDesc)//Not Standard Summary Rule
                            {
                                setCustomText(ref info, trans);
                            }
                        }
                    }
                    else //Non Accommodation
                    {
                        if (SdlCache.ActiveVenue.InvoiceShowRateNameNonAcc && trans.PackageID > 0)
                        {
                            string ratename = "";
                            if (trans.PackageID > 0 && SdlCache.RateNames != null)
                            {
                                for (int i = 0; i < SdlCache.RateNames.Count; i++)
                                {
                                    if (SdlCache.RateNames[i].RateNameID == trans.PackageID)
                                    {
                                        ratename = SdlCache.RateNames[i].Name;
                                        break;
                                    }
                                }
                            }
                            info.mDescription = ratename;
                        }
                        else
                        {
                            // Product and levy rows follow the non-accommodation display setting;
                            // payments and expenses go to the else branch.
                            if (trans.ProductID > 0 || trans.LevyID > 0)
                            {
                                if (info.mTransacts.Count > 1 && trans.LevyID > 0) //Levy Summarised With A Non Accom Product
                                {
                                    //Show Both Levy And Accom
                                    info.mDescription = info.mName + " (" + SdlCache.ActiveVenue.InvoiceDescAcc + ")";
                                    // The source product is looked up per row to pick
                                    // accommodation or non-accommodation wording.
                                    int SourceProdID = SdhTransaction.GetProductID(trans.LevySource_TransactionID);
                                    if (SourceProdID > 0 && SdhProducts.IsNonAccommodation(SourceProdID))
                                    {
                                        //NonAccomm Source Product
                                        info.mDescription = info.mName + " (" + SdlCache.ActiveVenue.InvoiceDescNonAcc + ")";
                                    }
                                }
                                else
                                {
                                    switch (SdlCache.ActiveVenue.InvoiceDisplayNonAcc)
                                    {
                                        case 1: //Product Description
                                            if (mProd != null) info.mDescription = mProd.Description;
                                            break;
                                        case 2: //Product Type Description
                                            if (mProd != null && mProd.ProductTypeID > 0)
                                                info.mDescription = SdhProductTypes.getDescription(mProd.ProductTypeID);
                                            break;
                                        case 3: //Pre Set Text
                                            if (trans.ProductID > 0)
                                            {
                                                // Preset text replaces the row name as well as the
                                                // description for products.
                                                info.mName = SdlCache.ActiveVenue.InvoiceDescNonAcc;
                                                info.mDescription = SdlCache.ActiveVenue.InvoiceDescNonAcc;
                                            }

                                            break;
                                        default:

                                            break;
                                    }
                                }
                            }
                            else
                            {
                                //Payments and Expenses
                                if (trans.PaymentTypeID > 0 || trans.ExpenseTypeID > 0)
                                {
                                    switch (SdlCache.ActiveVenue.InvoiceDisplayPayExp)
                                    {
                                        // With setting 0 only payment rows that merged several
                                        // transactions get the payment type description.
                                        case 0:
                                            //Summarised Not Detailed
                                            if (trans.PaymentTypeID > 0 && info.mTransacts.Count>1)
                                                info.mDescription =
                                                    SdlPaymentTypes.GetPaymentTypeDescription(trans.PaymentTypeID);
                                            break;
                                        case 1:
                                            if (trans.PaymentTypeID > 0)
                                                info.mDescription =
                                                    SdlPaymentTypes.GetPaymentTypeDescription(trans.PaymentTypeID);
                                            else if (trans.ExpenseTypeID > 0)
                                                info.mDescription =
                                                    SdlExpenseTypes.GetExpenseTypeDescription(trans.ExpenseTypeID);
                                            break;
                                    }
                                }
                            }
                        }


                        mShowLocalRates = !SdlCache.ActiveVenue.ActivateForeignCurrency || !mRes.ExcludeLocalPricePDF;
                        // The new levy display appends the quantity and a per-unit price that adds
                        // the levies back, formatted to two decimals. Amount 200, levies 20 and
                        // quantity 2 append 2 @ the currency symbol and 110.00.
                        if (newLevyDisplay() && info.mProductID > 0)
                        {
                            if (mShowLocalRates)
                            {
                                info.mDescription += " " + info.mQuantity + " @ " + SdlCache.ActiveVenue.CurrencySymbol +
                                                     ((info.mAmount + info.mLevies)/info.mQuantity).ToString("0.00");
                            }
                            else
                            {
                                info.mDescription += " @ " + SdlCache.ActiveVenue.CurrencySymbol +
                                                     ((info.mAmount + info.mLevies)/info.mQuantity).ToString("0.00");
                            }

                        }
                    }
                }
                else if (mTransView == Enums.TransactionViewConsts.Detailed) //Detailed Layout
                {
                    // Detailed layout: the first non-zero pax category is appended to the
                    // comments.
                    if (trans.Adults > 0)
                        info.mDescription +=
                            " for "
                            + (trans.Adults == 1 ? "1 adult" : trans.Adults.ToString() + " adults");
                    else if (trans.Child1 > 0)
                        info.mDescription +=
                            " for " + (trans.Child1 == 1 ? "1 child" : trans.Child1.ToString() + " children")
                            + " (" + SdlCache.ActiveVenue.Child1Text + ")";
                    else if (trans.Child2 > 0)
                        info.mDescription +=
                            " for " + (trans.Child2 == 1 ? "1 child" : trans.Child2.ToString() + " children")
                            + " (" + SdlCache.ActiveVenue.Child2Text + ")";
                    else if (trans.Child3 > 0)
                        info.mDescription +=
                            " for " + (trans.Child3 == 1 ? "1 child" : trans.Child3.ToString() + " children")
                            + " (" + SdlCache.ActiveVenue.Child3Text + ")";
                }
                else if (mTransView == Enums.TransactionViewConsts.Itemisation)
                {
                    // Itemisation counts accommodation members with the starter's product and pax
                    // and rewrites the night wording in the comments to that count; three such
                    // members give 3 nights.
                    int mNightCount = 0;
                    foreach (SdhTransaction tran in info.mTransacts)
                    {
                        if (SdhProducts.IsAccommodation(tran.ProductID) &&
                            tran.ProductID == trans.ProductID &&
                            tran.Adults == trans.Adults &&
                            tran.Child1 == trans.Child1 &&
                            tran.Child2 == trans.Child2 &&
                            tran.Child3 == trans.Child3
                            ) mNightCount++;
                    }

                    if (mNightCount > 0)
                    {
                        string chkPoint = mNightCount <= 1 ? "for 1 night" : " for " + mNightCount + " nights";
                        string nDescription = info.mDescription.Replace(" for 1 night", chkPoint);
                        info.mDescription = nDescription;
                    }

                    // Only child categories are appended here; adults are not mentioned in this
                    // view.
                    if (trans.Child1 > 0)
                        info.mDescription +=
                            " for " + (trans.Child1 == 1 ? "1 child" : trans.Child1.ToString() + " children") + " (" +
                            SdlCache.ActiveVenue.Child1Text + ")";
                    else if (trans.Child2 > 0)
                        info.mDescription +=
                            " for " + (trans.Child2 == 1 ? "1 child" : trans.Child2.ToString() + " children") + " (" +
                            SdlCache.ActiveVenue.Child2Text + ")";
                    else if (trans.Child3 > 0)
                        info.mDescription +=
                            " for " + (trans.Child3 == 1 ? "1 child" : trans.Child3.ToString() + " children") + " (" +
                            SdlCache.ActiveVenue.Child3Text + ")";
                }
            }

            // When the fiscal device interface is active with the InspurIS100 device, the
            // transaction's tax label is appended to the description.
            if (!string.IsNullOrEmpty(trans.TaxLabel) && SdlCache.Interfaces.ESDActive && SdlCache.Interfaces.ESDDeviceID == (int)Enums.ESDDevice.InspurIS100)
            {//Fiscal Receipt Column Level Taxes
                info.mDescription += " (" + trans.TaxLabel + ")";
            }
        }
        /// <summary>
        /// Row builder for standard summary groups. It differs from packDispInfo by copying the
        /// group and appending the levy transactions as members, adding levies into amount and tax
        /// unless excluded, recording levy IDs, counting POS tab amounts by payment type, and
        /// composing descriptions from pax, night or month counts, per-person or per-night prices
        /// and optional stay dates.
        /// </summary>
        private void packStandardSummaryDispInfo(out SdhTransaction.sTransDispInfo info, SdhTransaction trans,
            List<SdhTransaction> translist, bool isPackage, decimal pLevies, decimal pLevyTaxes, bool pIsQuote = false, List<int> pLevyIDFromStandardSummaryInvoice = null, List<SdhTransaction> pLevyTrans = null)
        {
            SdhProduct mProd = null;

            string TourDates = "";

            DateTime arrival;

            DateTime departure;
            string Roomname = "";

            // Stay dates come from the original reservation, or for quotes from the quote dates of
            // the reservation or quote ID and the product; TourDates uses them only when the
            // arrival and departure option is on.
            if (!pIsQuote)
            {
                SdhReservation.GetArrivalDepartureDate(trans.OriginalReservationID, out arrival, out departure);
            }
            else
            {
                SdhQuote.GetQuoteReservationDates((mRes.ReservationID > 0 ? mRes.ReservationID : mQuote.QuoteID),
                    trans.ProductID, out arrival, out departure);
            }

            int NightCount = 0;//Standard SUmmary

            if (trans.ProductID > 0) mProd = SdhProducts.GetProduct(trans.ProductID);

            info = new SdhTransaction.sTransDispInfo();
            // ToList copies, so appending levy transactions does not change the caller's group
            // list; the appended levies then count as claimed for transactionExist.
            info.mTransacts = translist.ToList();
            if (pLevyTrans != null)
            {
                info.mTransacts.AddRange(pLevyTrans);
            }
            info.mCategoryID = trans.CategoryID;
            info.mLevies = pLevies;
            info.mLevyTaxes = pLevyTaxes;
            info.mIsNonAccom = mProd != null && mProd.ProductID > 0 ? (SdlCache.IsTypeNonAccommodation(mProd.ProductTypeID) ? 1 : 0) : 1;

            if (translist != null && translist.Count > 0)
            {
                var sTran = translist[0];

                info.mDateEffective = sTran.DateEffective.Date;
                info.mDateCapture = sTran.DateCreated.Date;
                info.mBankDate = sTran.BankDate.Date;
                info.mBankDateShort = sTran.BankDate.ToShortDateString();
                info.mBankDateLong = sTran.BankDate.ToString("dd MMMM yyyy");

            }
            else
            {
                info.mDateEffective = trans.DateEffective.Date;
                info.mDateCapture = trans.DateCreated.Date;
                info.mBankDate = trans.BankDate.Date;
                info.mBankDateShort = trans.BankDate.ToShortDateString();
                info.mBankDateLong = trans.BankDate.ToString("dd MMMM yyyy");
            }

            info.mDateEffectiveShort = info.mDateEffective.ToShortDateString();
            info.mDateEffectiveLong = info.mDateEffective.ToString("dd MMMM yyyy");
            info.mDateCaptureShort = info.mDateCapture.ToShortDateString();
            info.mDateCaptureLong = info.mDateCapture.ToString("dd MMMM yyyy");

            if (mRes.IsConfRoom) info.mRoom = "n/a";
            else if (trans.IsCashSale) info.mRoom = "";
            else if (mRes.GroupReservationFolio > 0) info.mRoom = getRoomName(mGroupDetails, trans);
            else info.mRoom = SdhProducts.GetProductName(mRes.ProductID);

            if (trans.InvoiceID > 0) info.mInvoice = trans.InvoiceID.ToString();
            else info.mInvoice = "Not Invoiced";

            info.mOriginalReservationID = trans.OriginalReservationID;

            if (trans.ConfResID > 0 && mRes.ReservationID == trans.ConfResID) info.mReservationID = trans.ConfResID;
            else info.mReservationID = trans.ReservationID;

            info.mAccountID = trans.AccountID;
            info.mContactID = trans.ContactID;
            info.mTransactionID = trans.TransactionID;

            if (trans.AccountID > 0) info.mAllocated = GarletorAccount.GetName(trans.AccountID);
            else info.mAllocated = mRes.GetContactDisplayName(trans.ContactID);

            info.mQuantity = 0;
            info.mTax = 0;
            info.mAmount = 0;
            info.mUnitPrice = 0;
            info.mUser = SdlUsers.getUserFirstLastName(trans.UserID);
            info.mReceipt = "No Receipt";
            if (trans.PaymentTypeID > 0)//invoice can be POS Transaction (Table and Receipt)
            {
                if (trans.ReceiptID > 0)
                {
                    info.mReceipt = trans.ReceiptID.ToString();
                }
            }
            else if (!string.IsNullOrEmpty(trans.POSReceipt))
            {
                info.mReceipt = "POS - " + trans.POSReceipt;
            }

            info.mProductID = trans.ProductID;
            info.mLevyID = trans.LevyID;
            // Carries the levy IDs folded into this row; null when the caller passes none.
            info.mLevyIDs = pLevyIDFromStandardSummaryInvoice;
            info.mPaymentTypeID = trans.PaymentTypeID;
            info.mExpenseTypeID = trans.ExpenseTypeID;
            info.mPackageID = trans.PackageID;
            info.mRateNameID = trans.RateNameID;

            if (translist != null && translist.Count > 0)
            {
                short mQty = 0;
                decimal mAmt = 0;
                decimal mTax = 0;


                foreach (SdhTransaction sub in translist)
                {
                    mQty += sub.Quantity;
                    // For a POS tab row in a summarised view, only members with a negative payment
                    // type or the starter's payment type add to the amount; quantity and tax still
                    // count every member.
                    if (mTransView != Enums.TransactionViewConsts.Detailed && SdlCache.ActiveVenue.InvoiceSummarisePOSTrans &&trans.PosTabID>0 )
                    {
                        if (sub.PaymentTypeID < 0)
                        {
                            mAmt += sub.Amount;
                        }else if (sub.PaymentTypeID == trans.PaymentTypeID)
                        {
                            mAmt += sub.Amount;
                        }
                    }
                    else
                    {
                        mAmt += sub.Amount;
                    }
						
                    mTax += sub.Tax1;

                    if (sub.UserID != trans.UserID) info.mUser = "n/a";

                    if (trans.InvoiceID != sub.InvoiceID) info.mInvoice = "n/a";
                    if (trans.PaymentTypeID > 0)
                    {
                        if (trans.ReceiptID != sub.ReceiptID) info.mReceipt = "n/a";
                    }
                    else
                    {
                        if (trans.POSReceipt != sub.POSReceipt) info.mReceipt = "n/a";
                    }
                }
                // Positive levies are folded into amount and tax for standard summary or package
                // summarising unless either exclusion flag is set. A group of 300 with 30 of
                // levies shows 330; with exclusion it stays 300 and the description price adds the
                // levies back.
                if (SdlCache.ActiveVenue.InvoiceStandardSummary || SdlCache.ActiveVenue.InvoiceSummarisePackages)
                {
                    if (!mExcludeLevyFromPDFAmount && !SdlCache.ActiveVenue.InvoiceExclLevyFromPackage)

                    {
                        if (pLevies > 0)
                        {
                            mAmt += pLevies;
                        }

                        if (pLevyTaxes > 0)
                        {
                            mTax += pLevyTaxes;
                        }
                    }
                }

                info.mTax = mTax;
                info.mAmount = mAmt;

                // POS tab rows count as quantity 1 so their unit price is the whole total.
                if (mTransView != Enums.TransactionViewConsts.Detailed && SdlCache.ActiveVenue.InvoiceSummarisePOSTrans && trans.PosTabID>0)
                {
                    info.mQuantity = 1;//Force POS Transactions To Ignore Package Check
                }
                else if (isPackage) info.mQuantity = getPackageCount(translist);
                else info.mQuantity = mQty;

                // Here the amount may include levies, so the unit price does too; 330 over 3 gives
                // 110.00.
                info.mUnitPrice = removeExtraDecimals(info.mAmount / (decimal)info.mQuantity);
               
            }
            // With the room option, accommodation members supply the room type text used as the
            // package description.
            if (SdlCache.ActiveVenue.InvoiceStandardSummary &&
                            mTransView == Enums.TransactionViewConsts.Invoice && SdlCache.ActiveVenue.InvoiceRoomOption)
            {//Availability Report Room Mapping Value
                Roomname = getRoomTypeName(translist);
            }
            if (trans.ProductID > 0)
            {
                // Names come from SdhProducts.GetProductName here rather than the fetched product
                // object.
                info.mName = SdhProducts.GetProductName(trans.ProductID);
            }
            else if (trans.LevyID > 0)
            {
                info.mName = SdhLevies.GetLevyName(trans.LevyID);
            }
            else if (trans.PaymentTypeID > 0)
            {
                info.mName = SdlPaymentTypes.GetPaymentTypeName(trans.PaymentTypeID);
            }
            else if (trans.ExpenseTypeID > 0)
            {
                info.mName = SdlExpenseTypes.GetExpenseTypeName(trans.ExpenseTypeID);
            }
            else
            {
                info.mName = "";
            }
            if (SdlCache.ActiveVenue.InvoiceArrivalDepartDateCheck)
            {
                // Arrival and departure short dates followed by a space, prefixed to the
                // description at the end.
                TourDates = arrival.ToShortDateString() + " - " + departure.ToShortDateString() + " ";
            }

            if (mTransView != Enums.TransactionViewConsts.Detailed && SdlCache.ActiveVenue.InvoiceSummarisePOSTrans)
            {
                if (trans.PosTabID > 0 )//More Summarised Get Name Of Tab And Its POS Grouping
                {
                    if (!isPackage)//Can Not Group By Table Name For Packages
                    {
                        info.mName = "Table (" + SdhPosTab.GetName(trans.PosTabID) + ")";

                        if (trans.PaymentTypeID > 0)//Only For POS So Check Correct
                        {
                            info.mDescription = getPosTerminalName(trans.POSTerminalID) + info.mName + " (" + SdlPaymentTypes.GetPaymentTypeName(trans.PaymentTypeID) + ")";
                        }
                        else info.mDescription = getPosTerminalName(trans.POSTerminalID) + info.mName;

                        // POS tab rows are complete at this point; returning skips the package and
                        // invoice description rules.
                        return;
                    }
                }
            }

            if (isPackage)
            {
                info.mName = SdhRateNames.PackageName(trans.PackageID, mRes.CustomRateID); //can change to trans.RateNameID
                string PackageText = info.mName;
                // The package name is kept as text only when rate names are shown for
                // accommodation.
                if (!SdlCache.ActiveVenue.InvoiceShowRateNameAcc)
                {
                    PackageText = "";
                }
                if (SdlCache.ActiveVenue.InvoiceRoomOption && SdlCache.ActiveVenue.InvoiceShowRateNameAcc)
                {
                    info.mDescription = PackageText;
                }
                else
                if (SdlCache.ActiveVenue.InvoiceRoomOption)
                {
                    info.mDescription = Roomname;
                }
	

                // Pax come from accommodation members: each category keeps the first non-zero
                // value met, so repeated nights are not added twice. Three nights of 2 adults give
                // mAdult 2 and pax 2.
                short mAdult=0,mChild1=0, mChild2=0, mChild3=0;
                int pax = 0;
                foreach (SdhTransaction tran in info.mTransacts)
                {
                    if (SdhProducts.IsAccommodation(tran.ProductID))
                    {
                        if (mAdult == 0 && tran.Adults > 0)
                        {
                            mAdult = tran.Adults;
                            pax += mAdult;
                        }

                        if (mChild1 == 0 && tran.Child1 > 0)
                        {
                            mChild1 = tran.Child1;
                            pax += mChild1;
                        }
                        if (mChild2 == 0 && tran.Child2 > 0)
                        {
                            mChild2 = tran.Child2;
                            pax += mChild2;
                        }
                        if (mChild3 == 0 && tran.Child3 > 0)
                        {
                            mChild3 = tran.Child3;
                            pax += mChild3;
                        }
                    }
                }
                if (SdlCache.ActiveVenue.InvoiceStandardSummary && mTransView == Enums.TransactionViewConsts.Invoice )
                {
                    // Two or more child categories present: the children are summed into one
                    // count.
                    if ((mChild1 > 0 && mChild2 > 0 && mChild3 > 0) ||
                    (mChild1 > 0 && mChild2 > 0) ||
                    (mChild2 > 0 && mChild3 > 0) ||
                    (mChild1 > 0 && mChild3 > 0))
                    {
                        if (SdlCache.ActiveVenue.InvoiceRoomOption || SdlCache.ActiveVenue.InvoiceShowRateNameAcc)
                        {
                            if (mAdult > 0)
                                info.mDescription += " for " + (mAdult == 1 ? "1 adult" : mAdult.ToString() + " adults ");
                            info.mDescription += " for " + (mChild1 +mChild2 +mChild3 )+ " children ";
                        }
                        else if (!SdlCache.ActiveVenue.InvoiceRoomOption && !SdlCache.ActiveVenue.InvoiceShowRateNameAcc)
                        {
                            info.mDescription += mAdult.ToString() + " adults  for ";
                            info.mDescription += (mChild1 +mChild2 + mChild3)+ " children ";
                        }
                    }
                    else if (mAdult > 0 || mChild1 > 0 || mChild2 > 0 || mChild3 > 0)
                    {
                        if (SdlCache.ActiveVenue.InvoiceRoomOption || SdlCache.ActiveVenue.InvoiceShowRateNameAcc)
                        {
                            if (mAdult > 0)
                                info.mDescription += " for " + (mAdult == 1 ? "1 adult" : mAdult.ToString() + " adults ");
                            if (mChild1 > 0)
                                info.mDescription +=
                                    " for " + (mChild1 == 1 ? "1 child" : mChild1.ToString() + " children ") + " (" +SdlCache.ActiveVenue.Child1Text + ") ";
                            if (mChild2 > 0)
                                info.mDescription +=
                                    " for " + (mChild2 == 1 ? "1 child" : mChild2.ToString() + " children ") + " (" +SdlCache.ActiveVenue.Child2Text + ") ";
                            if (mChild3 > 0)
                                info.mDescription += " for " + (mChild3 == 1 ? "1 child" : mChild3.ToString() + " children ") + " (" +SdlCache.ActiveVenue.Child3Text + ") ";
                        }
                        else if (!SdlCache.ActiveVenue.InvoiceRoomOption && !SdlCache.ActiveVenue.InvoiceShowRateNameAcc)
                        {
                            if (mAdult > 0)
                                info.mDescription += mAdult == 1 ? "1 adult" : mAdult.ToString() + " adults";

                            if (mAdult > 0)
                            {
                                if (mChild1 > 0 || mChild2 > 0 || mChild3 > 0)
                                {
                                    info.mDescription += " for ";
                                }
                            }

                            if (mChild1 > 0)
                            {
                                info.mDescription +=
                                    (mChild1 == 1 ? "1 child" : mChild1.ToString() + " children ") + " (" +SdlCache.ActiveVenue.Child1Text + ") ";
                                if (mChild1 > 0||mAdult >0)
                                {
                                    if (mChild2 > 0)
                                    {
                                        info.mDescription += " for ";
                                    }
                                }
                            }
                            if (mChild2 > 0)
                            {
                                info.mDescription +=
                                    (mChild2 == 1 ? "1 child" : mChild2.ToString() + " children ") + " (" +SdlCache.ActiveVenue.Child2Text + ") ";
                                if (mChild1 > 0 || mAdult > 0 || mChild2 > 0)
                                {
                                    if (mChild3 > 0)
                                    { 
                                        info.mDescription += " for ";
                                    }
                                }
                            }
                            if (trans.Child3 > 0) 
                                info.mDescription += (mChild3 == 1 ? "1 child" : mChild3.ToString() + " children ") + " (" + SdlCache.ActiveVenue.Child3Text + ") ";
                        }
                    }
                    // Nights are counted as accommodation members with the starter's product and
                    // pax; four such members give 4 nights.
                    NightCount = 0;//Package So Round To Nights
                    foreach (SdhTransaction tran in info.mTransacts)
                    {
                        if (SdhProducts.IsAccommodation(tran.ProductID) &&
                            tran.ProductID == trans.ProductID &&
                            tran.Adults == trans.Adults &&
                            tran.Child1 == trans.Child1 &&
                            tran.Child2 == trans.Child2 &&
                            tran.Child3 == trans.Child3
                            ) NightCount++;
                    }

                    // For RateType 0 the suffix depends on the display options and the pax count;
                    // monthly rate names count months instead of nights.
                    if (!SdlCache.ActiveVenue.InvoiceRoomOption && !SdlCache.ActiveVenue.InvoiceShowRateNameAcc && trans.RateType==0 && pax >0)
                    {
                        if (isChargeMonthlyRate(info.mRateNameID))
                        {
                            info.mDescription += " for " + (NightCount <= 1 ? "1 month" : NightCount.ToString() + " months");
                        }
                        else
                        {
                            info.mDescription += " per Unit for " + (NightCount <= 1 ? "1 night" : NightCount.ToString() + " nights");
                        }
                    }
                    else if (!SdlCache.ActiveVenue.InvoiceRoomOption && !SdlCache.ActiveVenue.InvoiceShowRateNameAcc && trans.RateType == 0)
                    {
                        if (isChargeMonthlyRate(info.mRateNameID))
                        {
                            info.mDescription += " for " + (NightCount <= 1 ? "1 month" : NightCount.ToString() + " months");
                        }
                        else
                        {
                            info.mDescription += " Unit for " + (NightCount <= 1 ? "1 night" : NightCount.ToString() + " nights");
                        }
                    }
                    else if (trans.RateType == 0)
                    {
                        if (isChargeMonthlyRate(info.mRateNameID))
                        {
                            info.mDescription += " for " + (NightCount <= 1 ? "1 month" : NightCount.ToString() + " months");
                        }
                        else
                        {
                            info.mDescription += " per Unit for " + (NightCount <= 1 ? "1 night" : NightCount.ToString() + " nights");
                        }
                    }
                    else
                    {
                        // Any other RateType always counts nights.
                        info.mDescription += " for " + (NightCount <= 1 ? "1 night" : NightCount.ToString() + " nights");
                    }

                    decimal mUnitPrice = info.mUnitPrice;

                    // When levies are kept out of the amount, the shown price adds them back:
                    // amount 300, levies 30 and quantity 3 give 110.00.
                    if (mExcludeLevyFromPDFAmount && info.mLevies > 0)
                    {
                        mUnitPrice = removeExtraDecimals((info.mAmount + info.mLevies) / (decimal)info.mQuantity);
                    }

                    // Per-person mode appends the price with wording chosen by RateType; a
                    // RateType not covered leaves just the currency symbol.
                    if (SdlCache.ActiveVenue.InvoicePerPerson)
                    {
                        info.mDescription += " @ " + SdlCache.ActiveVenue.CurrencySymbol;
                        if (trans.RateType == 1)
                        {
                            info.mDescription += mUnitPrice.ToString("0.00") + " per person per night";
                        }
                        else if (trans.RateType == 0)
                        {
                            if (isChargeMonthlyRate(info.mRateNameID))
                            {
                                info.mDescription += mUnitPrice.ToString("0.00");
                            }
                            else
                            {
                                info.mDescription += mUnitPrice.ToString("0.00") + " per night";
                            }
                        }
                        else if (trans.RateType == 2)
                        {
                            info.mDescription += mUnitPrice.ToString("0.00") + " per person per night";
                        }
                        else if (trans.RateType < 0)
                        {
                            info.mDescription += mUnitPrice.ToString("0.00");
                        }
                    }
                    else if (SdlCache.ActiveVenue.InvoicePerNight)
                    {
                        if (SdlCache.ActiveVenue.InvoiceShowRateNameAcc)
                        { info.mDescription += " @ " + SdlCache.ActiveVenue.CurrencySymbol; }
                        else if (!SdlCache.ActiveVenue.InvoiceShowRateNameAcc)
                        { info.mDescription += "  @ " + SdlCache.ActiveVenue.CurrencySymbol; }


                        if (trans.RateType == 0)
                        {
                            if (isChargeMonthlyRate(info.mRateNameID))
                            {
                                info.mDescription += mUnitPrice.ToString("0.00");
                            }
                            else
                            {
                                info.mDescription += mUnitPrice.ToString("0.00") + " per night";
                            }
                        }
                        else if (trans.RateType == 1 || trans.RateType == 2)//Per Person or Adjusted PP
                        {
                            // Per-person rates are shown per night for the whole party, rounded to
                            // a whole number with Math.Round's default to-even rounding: 3 pax at
                            // 45.50 is 136.50, shown as 136.00.
                            if (pax > 0) info.mDescription += Math.Round((pax * mUnitPrice)).ToString("0.00") + " per night";
                            else info.mDescription += mUnitPrice.ToString("0.00") + " per night";
                        }
                        else if (trans.RateType < 0)
                        {
                            info.mDescription += mUnitPrice.ToString("0.00");
                        }
                    }

                    if (SdlCache.ActiveVenue.InvoiceArrivalDepartDateCheck)
                    {
                        // Stay dates go in front after all other text is built.
                        info.mDescription = TourDates + info.mDescription;
                    }
                }
            }

            else
            {
                info.mDescription = trans.Comments;

                if (mTransView == Enums.TransactionViewConsts.Invoice) //Summarised Layout
                {
                    if (mProd != null && mProd.ProductTypeID > 0 && !SdhProducts.IsTypeNonAccommodation(mProd.ProductTypeID))
                    {
                        if (SdlCache.ActiveVenue.InvoiceShowRateNameAcc && trans.PackageID > 0)
                        {
                            string ratename = "";
                            if (trans.PackageID > 0 && SdlCache.RateNames != null)
                            {
                                for (int i = 0; i < SdlCache.RateNames.Count; i++)
                                {
                                    if (SdlCache.RateNames[i].RateNameID == trans.PackageID)
                                    {
                                        ratename = SdlCache.RateNames[i].Name;
                                        break;
                                    }
                                }
                            }
                            info.mDescription = ratename;
                        }
                        else
                        {

                            switch (SdlCache.ActiveVenue.InvoiceDisplayAcc)
                            {
                                case 1: //Product Description
                                    if (mProd != null) info.mDescription = mProd.Description;
                                    break;
                                case 2: //Product Type Description
                                    if (mProd != null && mProd.ProductTypeID > 0)
                                        info.mDescription = SdhProductTypes.getDescription(mProd.ProductTypeID);
                                    break;
                                case 3: //Pre Set Text
                                    if (SdlCache.ActiveVenue.InvoiceDescAcc == "Accommodation" && mProd != null &&
                                        mProd.ProductTypeID > 0 && SdhProducts.IsTypeConference(mProd.ProductTypeID))
                                    {
                                        info.mDescription = "Venue Hire";
                                    }
                                    else
                                    {
                                        info.mDescription = SdlCache.ActiveVenue.InvoiceDescAcc;
                                    }

                                    break;
                                default:

                                    break;
                            }
                            // Without the room option the description is cleared, discarding the
                            // text chosen by the switch, before the pax text is added.
                            if (!SdlCache.ActiveVenue.InvoiceRoomOption)
                            {
                                info.mDescription = "";
                            }
                            if (SdlCache.ActiveVenue.InvoiceStandardSummary &&
                                mTransView == Enums.TransactionViewConsts.Invoice)
                            {
                                // Counts nights the same way as the package branch before handing
                                // over to setInvCustomText.
                                foreach (SdhTransaction tran in info.mTransacts)
                                {
                                    if (SdhProducts.IsAccommodation(tran.ProductID) &&
                                        tran.ProductID == trans.ProductID &&
                                        tran.Adults == trans.Adults &&
                                        tran.Child1 == trans.Child1 &&
                                        tran.Child2 == trans.Child2 &&
                                        tran.Child3 == trans.Child3
                                        ) NightCount++;
                                }

                                setInvCustomText(ref info, trans, NightCount);

                            }
                        }
                    }
                    else //Non Accommodation
                    {
                        if (SdlCache.ActiveVenue.InvoiceShowRateNameNonAcc && trans.PackageID > 0)
                        {
                            string ratename = "";
                            if (trans.PackageID > 0 && SdlCache.RateNames != null)
                            {
                                for (int i = 0; i < SdlCache.RateNames.Count; i++)
                                {
                                    if (SdlCache.RateNames[i].RateNameID == trans.PackageID)
                                    {
                                        ratename = SdlCache.RateNames[i].Name;
                                        break;
                                    }
                                }
                            }
                            info.mDescription = ratename;
                        }
                        else
                        {

                            if (trans.ProductID > 0 || trans.LevyID > 0)
                            {
                                if (info.mTransacts.Count > 1 && trans.LevyID > 0) //Levy Summarised With A Non Accom Product
                                {
                                    //Show Both Levy And Accom
                                    info.mDescription = info.mName + " (" + SdlCache.ActiveVenue.InvoiceDescAcc + ")";
                                    int SourceProdID = SdhTransaction.GetProductID(trans.LevySource_TransactionID);
                                    if (SourceProdID > 0 && SdhProducts.IsNonAccommodation(SourceProdID))
                                    {
                                        //NonAccomm Source Product
                                        info.mDescription = info.mName + " (" + SdlCache.ActiveVenue.InvoiceDescNonAcc + ")";
                                    }
                                }
                                else
                                {
                                    switch (SdlCache.ActiveVenue.InvoiceDisplayNonAcc)
                                    {
                                        case 1: //Product Description
                                            if (mProd != null) info.mDescription = mProd.Description;
                                            break;
                                        case 2: //Product Type Description
                                            if (mProd != null && mProd.ProductTypeID > 0)
                                                info.mDescription = SdhProductTypes.getDescription(mProd.ProductTypeID);
                                            break;
                                        case 3: //Pre Set Text
                                            if (trans.ProductID > 0)
                                            {
                                                info.mName = SdlCache.ActiveVenue.InvoiceDescNonAcc;
                                                info.mDescription = SdlCache.ActiveVenue.InvoiceDescNonAcc;
                                            }

                                            break;
                                        default:

                                            break;
                                    }
                                }
                            }
                            else
                            {
                                //Payments and Expenses
                                if (trans.PaymentTypeID > 0 || trans.ExpenseTypeID > 0)
                                {
                                    switch (SdlCache.ActiveVenue.InvoiceDisplayPayExp)
                                    {
                                        case 0:
                                            //Summarised Not Detailed
                                            if (trans.PaymentTypeID > 0 && info.mTransacts.Count > 1)
                                                info.mDescription =
                                                    SdlPaymentTypes.GetPaymentTypeDescription(trans.PaymentTypeID);
                                            break;
                                        case 1:
                                            if (trans.PaymentTypeID > 0)
                                                info.mDescription =
                                                    SdlPaymentTypes.GetPaymentTypeDescription(trans.PaymentTypeID);
                                            else if (trans.ExpenseTypeID > 0)
                                                info.mDescription =
                                                    SdlExpenseTypes.GetExpenseTypeDescription(trans.ExpenseTypeID);
                                            break;
                                    }
                                }
                            }
                        }
                        mShowLocalRates = !SdlCache.ActiveVenue.ActivateForeignCurrency || !mRes.ExcludeLocalPricePDF;
                        // Unlike packDispInfo, the price here is amount over quantity without
                        // adding levies, since this builder may already have added them into the
                        // amount.
                        if (newLevyDisplay() && info.mProductID > 0)
                        {
                            if (mShowLocalRates)
                            {
                                info.mDescription += " " + info.mQuantity + " @ " + SdlCache.ActiveVenue.CurrencySymbol +
                                                     (info.mAmount/info.mQuantity).ToString("0.00");
                            }
                            else
                            {
                                info.mDescription += " @ " + SdlCache.ActiveVenue.CurrencySymbol +
                                                     (info.mAmount/info.mQuantity).ToString("0.00");
                            }

                        }
                    }
                    if (SdlCache.ActiveVenue.InvoiceArrivalDepartDateCheck)
                    {
                        info.mDescription = TourDates + info.mDescription;
                    }
                }
            }
        }
        /// <summary>
        /// Returns a description for the group's accommodation. Every member that is not
        /// non-accommodation overwrites the result, so the last one wins. Settings 1 to 3 use the
        /// product description, product type description or preset text; setting 0 uses the payment
        /// type description or comments; other settings leave the result unchanged.
        /// </summary>
        private string getRoomTypeName(List<SdhTransaction> pParamTrans)
        {
            string RP_name = "";
            foreach (SdhTransaction trans in pParamTrans)
            {
                if (!SdhProducts.IsNonAccommodation(trans.ProductID))
                {
                    switch (SdlCache.ActiveVenue.InvoiceDisplayAcc)
                    {
                        case 1: //Product Description
                            RP_name = SdhProducts.GetProductDescription(trans.ProductID);

                            // continue inside the switch moves on to the next member, skipping the
                            // fallback after the switch.
                            continue;
                        case 2: //Product Type Description
                            if (SdhProducts.GetProductTypeID(trans.ProductID) > 0)
                                RP_name = SdhProductTypes.getDescription(SdhProducts.GetProductTypeID(trans.ProductID));

                            continue;
                        case 3: //Pre Set Text
                            if (SdlCache.ActiveVenue.InvoiceDescAcc == "Accommodation" &&
                                SdhProducts.GetProductTypeID(trans.ProductID) > 0 &&
                                SdhProducts.IsTypeConference(SdhProducts.GetProductTypeID(trans.ProductID)))
                            {
                                RP_name = "Venue Hire";
                            }
                            else
                            {
                                RP_name = SdlCache.ActiveVenue.InvoiceDescAcc;
                            }

                            continue;
                        case 0:
                            // break leaves only the switch, so setting 0 falls through to the
                            // payment or comments text.
                            break;
                        default:

                            continue;
                    }

                    if (trans.PaymentTypeID > 0)
                    {
                        RP_name = SdlPaymentTypes.GetPaymentTypeDescription(trans.PaymentTypeID);
                    }
                    else
                    {
                        RP_name = trans.Comments;
                    }
                }

            }

            return RP_name;
        }
        /// <summary>
        /// Appends pax, nights or months and the price to an accommodation row's description for
        /// standard summary. pDays is the night count the caller computed from the members. A
        /// leading for is removed so the description can start with the pax count.
        /// </summary>
        private void setInvCustomText(ref SdhTransaction.sTransDispInfo info, SdhTransaction trans,int pDays)
        {
            int pax = 0;
            short mAdult = 0, mChild1 = 0, mChild2 = 0, mChild3 = 0;
            // Pax take the first non-zero value of each category among accommodation members, so
            // repeated nights are counted once.
            foreach (SdhTransaction tran in info.mTransacts)
            {
                if (SdhProducts.IsAccommodation(tran.ProductID))
                {
                    if (mAdult == 0 && tran.Adults > 0)
                    {
                        mAdult = tran.Adults;
                        pax += mAdult;
                    }

                    if (mChild1 == 0 && tran.Child1 > 0)
                    {
                        mChild1 = tran.Child1;
                        pax += mChild1;
                    }
                    if (mChild2 == 0 && tran.Child2 > 0)
                    {
                        mChild2 = tran.Child2;
                        pax += mChild2;
                    }
                    if (mChild3 == 0 && tran.Child3 > 0)
                    {
                        mChild3 = tran.Child3;
                        pax += mChild3;
                    }
                }
            }
            

            if ((mChild1 > 0 && mChild2 > 0 && mChild3 > 0) ||
                  (mChild1 > 0 && mChild2 > 0) ||
                  (mChild2 > 0 && mChild3 > 0) ||
                  (mChild1 > 0 && mChild3 > 0))
            {
                if (SdlCache.ActiveVenue.InvoiceRoomOption || SdlCache.ActiveVenue.InvoiceShowRateNameAcc)
                    {
                        if (mAdult > 0)
                            info.mDescription += " for " + (mAdult == 1 ? "1 adult" : mAdult.ToString() + " adults ");
                    info.mDescription += " for " + (mChild1 + mChild2 + mChild3)+ " children ";
                    }
                    else if (!SdlCache.ActiveVenue.InvoiceRoomOption && !SdlCache.ActiveVenue.InvoiceShowRateNameAcc)
                    {
                        info.mDescription += mAdult.ToString() + " adults  for ";
                    info.mDescription += (mChild1 + mChild2 + mChild3) + "  children ";
                    }
                }
            else if (mAdult > 0 || mChild1 > 0 || mChild2 > 0 || mChild3 > 0)
            {
                // With the room option, the categories after the first are joined with and.
                if (SdlCache.ActiveVenue.InvoiceRoomOption && pax > 0)
                {
                    if (mAdult > 0 && (mChild1 > 0 || mChild2 > 0 || mChild3 > 0))
                    {
                        if (mAdult > 0)
                            info.mDescription += " for " + (mAdult == 1 ? "1 adult" : mAdult.ToString() + " adults");
                        if (mChild1 > 0)
                            info.mDescription +=
                                " and " + (mChild1 == 1 ? "1 child" : mChild1.ToString() + " children") + " (" +
                                SdlCache.ActiveVenue.Child1Text + ") ";
                        if (mChild2 > 0)
                            info.mDescription +=
                                " and " + (mChild2 == 1 ? "1 child" : mChild2.ToString() + " children") + " (" +
                                SdlCache.ActiveVenue.Child2Text + ") ";
                        if (mChild3 > 0)
                            info.mDescription +=
                                " and " + (mChild3 == 1 ? "1 child" : mChild3.ToString() + " children") + " (" +
                                SdlCache.ActiveVenue.Child3Text + ") ";
                    }
                    else if (mChild1 > 0 && (mChild2 > 0 || mChild3 > 0))
                    {
                        if (mChild1 > 0)
                            info.mDescription +=
                                " for " + (mChild1 == 1 ? "1 child" : mChild1.ToString() + " children") + " (" +
                                    SdlCache.ActiveVenue.Child1Text + ") ";
                        if (mChild2 > 0)
                            info.mDescription +=
                                " and " + (mChild2 == 1 ? "1 child" : mChild2.ToString() + " children") + " (" +
                                    SdlCache.ActiveVenue.Child2Text + ") ";
                        if (mChild3 > 0)
                            info.mDescription +=
                                " and " + (mChild3 == 1 ? "1 child" : mChild3.ToString() + " children") + " (" +
                                    SdlCache.ActiveVenue.Child3Text + ") ";

                    }
                    else if (mChild2 > 0 && mChild3 > 0)
                    {
                        if (mChild2 > 0)
                            info.mDescription +=
                                " for " + (mChild2 == 1 ? "1 child" : mChild2.ToString() + " children") + " (" +
                                    SdlCache.ActiveVenue.Child2Text + ") ";
                        if (mChild3 > 0)
                            info.mDescription +=
                                " and " + (mChild3 == 1 ? "1 child" : mChild3.ToString() + " children") + " (" +
                                    SdlCache.ActiveVenue.Child3Text + ") ";
                    }
                    else
                    {
                        if (mAdult > 0)
                            info.mDescription += " for " + (mAdult == 1 ? "1 adult" : mAdult.ToString() + " adults");
                        if (mChild1 > 0)
                            info.mDescription +=
                                " for " + (mChild1 == 1 ? "1 child" : mChild1.ToString() + " children") + " (" +
                                    SdlCache.ActiveVenue.Child1Text + ") ";
                        if (mChild2 > 0)
                            info.mDescription +=
                                " for " + (mChild2 == 1 ? "1 child" : mChild2.ToString() + " children") + " (" +
                                    SdlCache.ActiveVenue.Child2Text + ") ";

                        if (mChild3 > 0)
                            info.mDescription +=
                                " for " + (mChild3 == 1 ? "1 child" : mChild3.ToString() + " children") + " (" +
                                    SdlCache.ActiveVenue.Child3Text + ") ";

                    }
                }
                else if (!SdlCache.ActiveVenue.InvoiceRoomOption && pax > 0)
                {
                    if (mAdult > 0)
                    {
                        info.mDescription += mAdult == 1 ? "1 adult" : mAdult.ToString() + " adults";

                        if (mAdult > 0)
                        {
                            if (mChild1 > 0 || mChild2 > 0 || mChild3 > 0)
                            {
                                info.mDescription += " for ";
                            }
                        }
                    }
                    if (mChild1 > 0)
                    {
                        info.mDescription += (mChild1 == 1 ? "1 child" : mChild1.ToString() + " children") + " (" +
                                    SdlCache.ActiveVenue.Child1Text + ") ";
                        if (mChild1 > 0 || mAdult > 0)
                        {
                            if (mChild2 > 0)
                            {
                                info.mDescription += " for ";
                            }
                        }
                    }
                    if (mChild2 > 0)
                    {
                        info.mDescription += (mChild2 == 1 ? "1 child" : mChild2.ToString() + " children") + " (" +
                                    SdlCache.ActiveVenue.Child2Text + ") ";
                        if (mChild1 > 0 || mAdult > 0 || mChild2 > 0)
                        {
                            if (mChild3 > 0)
                            {
                                info.mDescription += " for ";
                            }
                        }
                    }
                    if (mChild3 > 0)
                        info.mDescription += (mChild3 == 1 ? "1 child" : mChild3.ToString() + " children") + " (" +
                                    SdlCache.ActiveVenue.Child3Text + ") ";
                }

            }
            // Night or month wording depends on RateType and the room option; other RateTypes
            // always count nights.
            if (!SdlCache.ActiveVenue.InvoiceRoomOption && trans.RateType == 0 && pax > 0)
            {
                if (isChargeMonthlyRate(info.mRateNameID))
                {
                    info.mDescription+= " for " + (pDays <= 1 ? "1 month" : pDays.ToString() + " months");
                }
                else
                {
                    info.mDescription += " per Unit for " + (pDays <= 1 ? "1 night" : pDays.ToString() + " nights");
                }
            }else if (!SdlCache.ActiveVenue.InvoiceRoomOption && trans.RateType == 0)
            {
                if (isChargeMonthlyRate(info.mRateNameID))
                {
                    info.mDescription +=  "for " + (pDays <= 1 ? "1 month" : pDays.ToString() + " months");
                }
                else
                {
                    info.mDescription += " Unit for " + (pDays <= 1 ? "1 night" : pDays.ToString() + " nights");
                }
            }else if (trans.RateType == 0)
            {
                if (isChargeMonthlyRate(info.mRateNameID))
                {
                    info.mDescription += " for " + (pDays <= 1 ? "1 month" : pDays.ToString() + " months");
                }
                else
                {
                    info.mDescription += " per Unit for " + (pDays <= 1 ? "1 night" : pDays.ToString() + " nights");
                }
            }
            else
            {
                info.mDescription += " for " + (pDays <= 1 ? "1 night" : pDays.ToString() + " nights");
            }

            // Drops a leading for, so the text reads 2 adults per Unit for 3 nights rather than
            // starting with for.
            if (info.mDescription.StartsWith(" for "))
            {
                info.mDescription = info.mDescription.Substring(info.mDescription.IndexOf(" for ") + 5);
            }

            // The currency prefix is written only when a per-night or per-person price follows.
            if (SdlCache.ActiveVenue.InvoicePerNight || SdlCache.ActiveVenue.InvoicePerPerson)
            {
                info.mDescription += " @ " + SdlCache.ActiveVenue.CurrencySymbol;
            }
            decimal mUnitPrice;

            // With levies excluded from the amount, the price adds them back; amount 300, levies
            // 30 and quantity 3 give 110.00.
            if (mExcludeLevyFromPDFAmount)
            {
                if (info.mLevies > 0)
                {
                    mUnitPrice = removeExtraDecimals((info.mAmount + info.mLevies) / (decimal)info.mQuantity);
                }
                else
                {
                    mUnitPrice = info.mUnitPrice;
                }
            }
            else { mUnitPrice = info.mUnitPrice; }

            if (SdlCache.ActiveVenue.InvoicePerPerson)
                
            {
                if (pax > 0 && trans.RateType == 1)
                {
                    info.mDescription += mUnitPrice.ToString("0.00") + " per person per night";
                }
                else if (trans.RateType == 0)
                {
                    if (isChargeMonthlyRate(info.mRateNameID))
                    {
                        info.mDescription += mUnitPrice.ToString("0.00");
                    }
                    else
                    {
                        info.mDescription += mUnitPrice.ToString("0.00") + " per night";
                    }
                }
                else if (trans.RateType == 2)
                {
                    info.mDescription += mUnitPrice.ToString("0.00") + " per person per night";
                }
                else if (trans.RateType < 0)
                {
                    info.mDescription += mUnitPrice.ToString("0.00");
                }
            }

            else if (SdlCache.ActiveVenue.InvoicePerNight)
            {
                if (trans.RateType == 0)
                {
                    if (isChargeMonthlyRate(info.mRateNameID))
                    {
                        info.mDescription += mUnitPrice.ToString("0.00");
                    }
                    else
                    {
                        info.mDescription += mUnitPrice.ToString("0.00") + " per night";
                    }
                }
                else if (trans.RateType == 1 || trans.RateType == 2)
                {
                    // Per-person rates show the party total per night without rounding, so 3 pax
                    // at 45.50 show 136.50.
                    if (pax > 0)
                        info.mDescription += (pax * mUnitPrice).ToString("0.00") + " per night";
                    else info.mDescription += mUnitPrice.ToString("0.00") + " per night";
                }
                else if (trans.RateType < 0)
                {
                    info.mDescription += mUnitPrice.ToString("0.00");
                }
            }
        }
        /// <summary>
        /// Standard summary pre-pass for packages. Packaged accommodation is grouped by original
        /// reservation, account and contact; each key's accommodation, packaged extras and, with
        /// the levy exclusion option, packaged levies are walked in order while landArr collects
        /// the transactions of one package line. A line is packed and added to mTransactions when
        /// the package ID changes, when levies were gathered, or at the key's last transaction if
        /// no line was emitted yet.
        /// </summary>
        private void doInvoiceSetupSummaryPackages(List<SdhTransaction> pTranArr, bool pIsQuote=false)
        {
            decimal TotLevies = 0;
            decimal TotLevyTaxes = 0;
            SdhTransaction.sTransDispInfo tInfo = new SdhTransaction.sTransDispInfo();
            accInfo account = new accInfo();
            List<accInfo> compared = new List<accInfo>();
            List<SdhTransaction> tArr = new List<SdhTransaction>();
            List<SdhTransaction> landArr = new List<SdhTransaction>();
            List<SdhTransaction> AccomArr = new List<SdhTransaction>();
            List<SdhTransaction> mOtherArr = new List<SdhTransaction>();
            List<SdhTransaction> mInclLevies = new List<SdhTransaction>();
            List<int> levyIDArr = new List<int>();
            List<SdhTransaction.sTransDispInfo> mCombinedPackages = new List<SdhTransaction.sTransDispInfo>();
            // Packaged accommodation drives the grouping; each distinct payer key among them
            // yields its own set of lines.
            AccomArr = pTranArr.FindAll(T => SdhProducts.IsAccommodation(T.ProductID) && SdhRateNames.IsPackage(T.PackageID));

            // Packaged products that are not accommodation; they are attached to a payer's lines
            // by matching pax.
            mOtherArr.AddRange(pTranArr.FindAll(T => T.ProductID > 0 && !SdhProducts.IsAccommodation(T.ProductID) && SdhRateNames.IsPackage(T.PackageID)));
            // With levies excluded from packages, the packaged levies are collected so they can
            // form their own lines.
            if (SdlCache.ActiveVenue.InvoiceExclLevyFromPackage)
            {
                mInclLevies.AddRange(pTranArr.FindAll(T => SdhRateNames.IsPackage(T.PackageID) && T.LevySource_TransactionID > 0));//Levies Optrion
            }
            // Any packaged accommodation switches off the ordinary package and accommodation
            // phases in packTransactions.
            if (AccomArr.Count > 0)
            {
                mAccStandardSummaryPackageListCheck = true;
            }

            // Only packaged extras and no packaged accommodation: the ordinary package step is
            // made to group the extras instead.
            if (AccomArr.Count <= 0)
            {
                if (mOtherArr.Count > 0)
                {
                    mExtrasToBeCharged = true;
                }
            }
			
            foreach (var T in AccomArr)
            {
                account = new accInfo();
                account.ResID = T.OriginalReservationID;
                account.ContactID = T.ContactID;
                account.AccountID = T.AccountID;
                // accInfo is a struct, so Contains compares the three fields by value and each
                // payer key is processed once.
                if (!compared.Contains(account))
                {
                    compared.Add(account);
                    tArr = new List<SdhTransaction>();
                    tArr.AddRange(AccomArr.FindAll(R => R.OriginalReservationID == T.OriginalReservationID && R.AccountID == T.AccountID && R.ContactID == T.ContactID));
                    
                    tArr.AddRange(mOtherArr.FindAll(R => R.OriginalReservationID == T.OriginalReservationID && R.AccountID == T.AccountID && R.ContactID == T.ContactID));

                    if (SdlCache.ActiveVenue.InvoiceExclLevyFromPackage)
                    {
                        tArr.AddRange(mInclLevies.FindAll(R => R.OriginalReservationID == T.OriginalReservationID && R.AccountID == T.AccountID && R.ContactID == T.ContactID));//Levies Option
                    }

                    List<levInfo> leviesList = new List<levInfo>();
		            List<int> mPackageIDList = new List<int>();
                    int pPackage = -1;
                    mCombinedPackages = new List<SdhTransaction.sTransDispInfo>();
                    // The key's last transaction marks where a pending line is flushed if none was
                    // emitted.
                    SdhTransaction mLastTransaction = tArr.Last<SdhTransaction>();
                    List<SdhTransaction> mLevyList = new List<SdhTransaction>( );
                    foreach (var sub in tArr)
                    {

                        // A levy starts a fresh collection of levy transactions.
                        if (SdlCache.ActiveVenue.InvoiceExclLevyFromPackage && sub.LevyID > 0 )//Levy Package When Levies Optrion Is True
                        {
                            mInclLevies = new List<SdhTransaction>();
                        }

                        // A new package ID closes the previous package's line: its levies are
                        // totalled and it is packed, as a plain row when the current transaction,
                        // the first of the new package, is a levy, and as a package otherwise.
                        if (pPackage != sub.PackageID)
                        {//Completed Package List
                            TotLevies = 0;
                            TotLevyTaxes = 0;

                            levyIDArr = new List<int>();
                            mLevyList = new List<SdhTransaction>();
                            if (landArr.Count > 0)
                            {
                                getTotalLeviesForAcc(account, landArr, ref TotLevies, ref TotLevyTaxes,pTranArr, ref levyIDArr,ref mLevyList);
                                
                                if (sub.LevyID>0)
                                {
                                    packStandardSummaryDispInfo(out tInfo, landArr.First(), landArr, false, TotLevies,
                                    TotLevyTaxes, pIsQuote, null, mLevyList);
                                }
                                else
                                {
                                    packStandardSummaryDispInfo(out tInfo, landArr.First(), landArr, true, TotLevies,
                                  TotLevyTaxes, pIsQuote, levyIDArr, mLevyList);
                                }
                              
								mCombinedPackages.Add(tInfo);
                                mTransactions.Add(tInfo);
                                landArr = new List<SdhTransaction>();
                            }

                            pPackage = sub.PackageID;
                            mPackageIDList.Add(pPackage);
                        }

                        levInfo levyInfo = new levInfo();
                        levyInfo.Amount = sub.Amount;
                        levyInfo.LevyID = sub.LevyID;

                        // levInfo is compared by value. Only levies are stored, so a non-levy
                        // transaction always passes and each levy ID and amount pair is handled
                        // once.
                        if (!leviesList.Contains(levyInfo))
                        {
                            if (levyInfo.LevyID > 0)
                            {
                                leviesList.Add(levyInfo);
                            }
                            if (SdlCache.ActiveVenue.InvoiceExclLevyFromPackage && sub.LevyID > 0)
                            {
                                // Gathers the key's levies with the same ID and amount and puts
                                // them into the current line; each levy's ReservationID is
                                // compared with the key's original reservation ID.
                                mInclLevies.AddRange(tArr.FindAll(P => P.LevySource_TransactionID > 0 &&
                                    P.ReservationID == account.ResID &&
                                    P.AccountID == account.AccountID &&
                                    P.ContactID == account.ContactID &&
                                    P.LevyID == sub.LevyID &&
                                    P.Amount == sub.Amount
                                ));

                                landArr.AddRange(mInclLevies);
                            }

                            
                            // An accommodation transaction brings in every accommodation
                            // transaction of the key with the same Amount, so nights at one price
                            // form one line.
                            if (!landArr.Contains(sub) && SdhProducts.IsAccommodation(sub.ProductID))
                            {
                                landArr.AddRange(tArr.FindAll(P => P.Amount == sub.Amount && SdhProducts.IsAccommodation(P.ProductID)));
                            }

                            // Only for the key's first transaction: extras with positive adults,
                            // or Adults of -2, the value setCustomText writes into quote
                            // transactions, are added once.
                            if (tArr[0].TransactionID == sub.TransactionID)
                            {
                                //Only Once Off
                                landArr.AddRange(tArr.FindAll(P => !SdhProducts.IsAccommodation(P.ProductID) 
                                && (P.Adults == -2 || P.Adults > 0)));
                                
                            }


                            // Extras whose child count equals this transaction's are attached to
                            // the same line.
                            if (sub.Child1 > 0)
                            {
                                if (!landArr.Contains(sub))
                                {
                                    landArr.AddRange(tArr.FindAll(P => !SdhProducts.IsAccommodation(P.ProductID) && P.Child1 == sub.Child1));
                                }
                            }
                            if (sub.Child2 > 0)
                            {
                                if (!landArr.Contains(sub))
                                {
                                    landArr.AddRange(tArr.FindAll(P => !SdhProducts.IsAccommodation(P.ProductID) && P.Child2 == sub.Child2));
                                }
                            }
                            if (sub.Child3 > 0)
                            {
                                if (!landArr.Contains(sub))
                                {
                                    landArr.AddRange(tArr.FindAll(P => !SdhProducts.IsAccommodation(P.ProductID) && P.Child3 == sub.Child3));
                                }
                            }

                            // A transaction without pax pulls in extras that also have no pax.
                            if (sub.Adults == 0 && sub.Child1 == 0 && sub.Child2 == 0 && sub.Child3 == 0 )
                            {
                                if (!landArr.Contains(sub))
                                {
                                    landArr.AddRange(tArr.FindAll(P => !SdhProducts.IsAccommodation(P.ProductID) && P.Adults == 0 && P.Child1 == 0 && P.Child2 == 0 && P.Child3 == 0));
                                }
                            }

                            // Emits the line when levies were gathered, or when this is the key's
                            // last transaction and no line was emitted yet.
                            if ((landArr.Count > 0 && mInclLevies.Count >0) || (landArr.Count > 0 && mLastTransaction == sub && (mCombinedPackages.Count == 0 || mCombinedPackages == null)))
                            {
                                TotLevies = 0;
                                TotLevyTaxes = 0;
                                levyIDArr = new List<int>();
                                mLevyList = new List<SdhTransaction>();
                                getTotalLeviesForAcc(account, landArr, ref TotLevies, ref TotLevyTaxes, pTranArr, ref levyIDArr,ref mLevyList);

                                if (sub.LevyID > 0)
                                {
                                    packStandardSummaryDispInfo(out tInfo, landArr.First(), landArr, false, TotLevies,
                                    TotLevyTaxes, pIsQuote, null, mLevyList);
                                }
                                else
                                {
                                    packStandardSummaryDispInfo(out tInfo, landArr.First(), landArr, true, TotLevies,
                                  TotLevyTaxes, pIsQuote, levyIDArr, mLevyList);
                                }

                                    
                                mCombinedPackages.Add(tInfo);
                                mTransactions.Add(tInfo);

                                landArr = new List<SdhTransaction>();
                            }
                        }

                    }

                }
            }
        }
        /// <summary>
        /// Standard summary pre-pass for unpackaged accommodation. For each payer key of original
        /// reservation, account and contact, transactions are split by Amount, and each distinct
        /// amount becomes one row with that group's levy totals and levy IDs. Three nights at 100
        /// and one at 120 give a row of three and a row of one.
        /// </summary>
        private void doInvoiceSetupSummaryAccom(List<SdhTransaction> pTranArr, bool pIsQuote = false)
        {
            decimal TotLevies = 0;
            decimal TotLevyTaxes = 0;
            SdhTransaction.sTransDispInfo tInfo = new SdhTransaction.sTransDispInfo();
            List<int> mPackageIDList = new List<int>();

            List<SdhTransaction> tArr = new List<SdhTransaction>();
            List<SdhTransaction> mLevyList = new List<SdhTransaction>();
            List<SdhTransaction> luxArr = new List<SdhTransaction>();
            List<SdhTransaction> landArr = new List<SdhTransaction>();
            accInfo account = new accInfo();
            List<accInfo> compared = new List<accInfo>();
            // Only unpackaged accommodation takes part; packaged accommodation belongs to the
            // package pre-pass.
            luxArr = pTranArr.FindAll(T => SdhProducts.IsAccommodation(T.ProductID) && !SdhRateNames.IsPackage(T.PackageID));
            if (luxArr.Count > 0)
            {
                mAccStandardSummaryAccomListCheck = true;
            }

            foreach (var T in luxArr)
            {
                account = new accInfo();
                account.ResID = T.OriginalReservationID;
                account.ContactID = T.ContactID;
                account.AccountID = T.AccountID;
                if (!compared.Contains(account))
                {
                    compared.Add(account);
                    tArr = new List<SdhTransaction>();
                    tArr.AddRange(luxArr.FindAll(R => R.OriginalReservationID == T.OriginalReservationID && R.AccountID == T.AccountID && R.ContactID == T.ContactID ));
                    TotLevies = 0;
                    TotLevyTaxes = 0;
                    List<decimal> mAmountList = new List<decimal>();
                   
                    foreach (var sub in tArr)
                    {
                        // Each distinct amount is packed once; later transactions with the same
                        // amount are already in its group.
                        if (SdhProducts.IsAccommodation(sub.ProductID) && !mAmountList.Contains(sub.Amount))
                        {
                            landArr = new List<SdhTransaction>();
                            mAmountList.Add(sub.Amount);
                            landArr.AddRange(tArr.FindAll(P => P.Amount == sub.Amount));
                            TotLevies = 0;
                            TotLevyTaxes = 0;
                            mPackageIDList = new List<int>();
                            mLevyList = new List<SdhTransaction>();
                            getTotalLeviesForAcc(account, landArr, ref TotLevies, ref TotLevyTaxes,pTranArr, ref mPackageIDList,ref mLevyList);

                            // The levy transactions are not passed, so they are not added as
                            // members; with the new levy display, the levy phase leaves
                            // accommodation-source levies out under standard summary.
                            packStandardSummaryDispInfo(out tInfo, landArr.First(), landArr, false, TotLevies,
                                TotLevyTaxes, pIsQuote, mPackageIDList);
                            mTransactions.Add(tInfo);

                        }
                    }
                }
            }
        }
        /// <summary>
        /// Two-decimal rounding with midpoints away from zero: 2.345 becomes 2.35 and -2.345
        /// becomes -2.35.
        /// </summary>
        private decimal removeExtraDecimals(decimal pAmount)
        {
            return Math.Round(pAmount, 2, MidpointRounding.AwayFromZero);
        }
        /// <summary>
        /// One-decimal rounding with midpoints away from zero: 12.25 becomes 12.3; used only by
        /// levyExist.
        /// </summary>
        private decimal removeToSingleDecimal(decimal pAmount)
        {
            return Math.Round(pAmount, 1, MidpointRounding.AwayFromZero);
        }
        /// <summary>
        /// Looks up the rate name in the cache and returns its monthly flag; false for unknown or
        /// non-positive IDs or an absent cache.
        /// </summary>
        private bool isChargeMonthlyRate(int pRateNameID)
        {
            if (SdlCache.RateNames != null && pRateNameID > 0)
            {
                for (int i = 0; i < SdlCache.RateNames.Count; i++)
                {
                    if (SdlCache.RateNames[i].RateNameID == pRateNameID)
                    {
                        return SdlCache.RateNames[i].IsChargeMonthlyRate;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Appends pax, day or night count and price to an accommodation row in the summarised
        /// invoice layout. For date or detailed accommodation settings pax are summed over all
        /// members; otherwise pax are counted once per product and the night count is members per
        /// product. Quote members have Adults overwritten with -2 on the shared transaction
        /// objects.
        /// </summary>
        private void setCustomText(ref SdhTransaction.sTransDispInfo info, SdhTransaction trans)
        {
            int pDays = 1;
            int mPax = 0;
            bool isAdult = false;

            if (SdlCache.ActiveVenue.InvoiceSummariseAcc == 0 || SdlCache.ActiveVenue.InvoiceSummariseAcc == 1) //Displayed Not Summarised // 1=Date
            {
                // Summed per member: two members each with Adults 2 give 4.
                foreach (var T in info.mTransacts)
                {
                    if (T.Adults != 0)
                    {
                        isAdult = true;
                        mPax += T.Adults;
                    }
                    mPax += T.Child1;
                    mPax += T.Child2;
                    mPax += T.Child3;
                }
            }
            else
            {
                short mAdlt = 0;
                short mChld1 = 0;
                short mChld2 = 0;
                short mChld3 = 0;

                int mChildTot = 0;

                int mChild1tot = 0;
                int mChild2tot = 0;
                int mChild3tot = 0;

                List<int> mProductIDArr = new List<int>();
                foreach (var T in info.mTransacts)
                {
                    mAdlt = 0;
                    mChld1 = 0;
                    mChld2 = 0;
                    mChld3 = 0;

                    // Writes -2 into the transaction itself, so anything reading Adults later sees
                    // it.
                    if (T.IsQoute)
                    {
                        T.Adults = -2;
                    }

                    // A product's adults are added only for the first member with that product,
                    // while every member with adults raises the count used for days.
                    if (T.Adults != 0)
                    {
                        isAdult = true;
                        if (!mProductIDArr.Contains(T.ProductID))
                        {
                            mProductIDArr.Add(T.ProductID);
                            mAdlt += T.Adults;
                        }

                        mChildTot++;
                    }
                    if (T.Child1 != 0)
                    {
                        if (!mProductIDArr.Contains(T.ProductID))
                        {
                            mProductIDArr.Add(T.ProductID);
                            mChld1 += T.Child1;
                        }
                        mChild1tot++;
                    }
                    if (T.Child2 != 0)
                    {
                        if (!mProductIDArr.Contains(T.ProductID))
                        {
                            mProductIDArr.Add(T.ProductID);
                            mChld2 += T.Child2;
                        }

                        mChild2tot++;
                    }
                    if (T.Child3 != 0)
                    {
                        if (!mProductIDArr.Contains(T.ProductID))
                        {
                            mProductIDArr.Add(T.ProductID);
                            mChld3 += T.Child3;
                        }
                        mChild3tot++;
                    }

                    if (mChildTot > 0)
                    {
                        if (mAdlt > 0)
                        {
                            mPax += mAdlt;
                        }
                        else if (mAdlt < 0)
                        {
                            mPax = -2; //Don't mention quote people for now
                        }

                        // Days are members divided by distinct products with integer division:
                        // three nights of one product give 3; two products over four members give
                        // 2.
                        pDays = mChildTot / mProductIDArr.Count;
                    } 
                    if (mChild1tot > 0)
                    {
                        if (mChld1 > 0)
                        {
                            mPax += mChld1;
                        }

                        pDays = mChild1tot / mProductIDArr.Count;
                    }
                    if (mChild2tot > 0)
                    {
                        if (mChld2 > 0)
                        {
                            mPax += mChld2;
                        }
                        pDays = mChild2tot / mProductIDArr.Count;
                    }
                    if (mChild3tot > 0)
                    {
                        if (mChld3 > 0)
                        {
                            mPax += mChld3;
                        }
                        pDays = mChild3tot / mProductIDArr.Count;
                    }
                }
            }

            // Integer division can give zero, which is raised to one day.
            if (pDays <= 0) pDays = 1;

            // -2 marks a quote: pax are not mentioned, but days and price still are.
            if (mPax == -2 || mPax > 0)
            {
                // Conference products are described in pax and days.
                if (SdhProducts.IsConference(trans.ProductID))
                {
                   if (mPax >0)
                        info.mDescription += " for " + (mPax <= 1 ? "1 pax" : mPax.ToString() + " pax");
                    info.mDescription += " for " + (pDays <= 1 ? "1 day" : pDays.ToString() + " days");
                }
                else
                {
                    if (mPax > 0)
                    {
                        // Single-row and all-accommodation settings say guests; the others say
                        // adults or children depending on whether any member had adults.
                        if (SdlCache.ActiveVenue.InvoiceSummariseAcc == 4 || SdlCache.ActiveVenue.InvoiceSummariseAcc == 3)
                        {
                            info.mDescription += " for " + (mPax <= 1 ? "1 guest" : mPax.ToString() + " guests");

                        }
                        else
                        {
                            if (isAdult)
                            {
                                info.mDescription += " for " + (mPax <= 1 ? "1 adult" : mPax.ToString() + " adults");
                                
                            }
                            else
                            {
                                info.mDescription += " for " + (mPax <= 1 ? "1 child" : mPax.ToString() + " children");
                            }
                            
                        }
                    }

                    if (isChargeMonthlyRate(info.mRateNameID))
                    {
                        info.mDescription += " for " + (pDays <= 1 ? "1 month" : pDays.ToString() + " months");
                    }
                    else
                    {
                        info.mDescription += " for " + (pDays <= 1 ? "1 night" : pDays.ToString() + " nights");
                    }
                }

                info.mDescription += " @ " + SdlCache.ActiveVenue.CurrencySymbol;

                // With the new levy display the price adds levies back per unit, formatted to two
                // decimals; otherwise the rounded unit price is used.
                if (newLevyDisplay())
                {
                    info.mDescription += ((info.mAmount + info.mLevies) / info.mQuantity).ToString("0.00");
                }
                else
                {
                    info.mDescription += info.mUnitPrice.ToString("0.00");
                }
            }
        }
        /// <summary>
        /// Quantity for package rows: the summed quantity of accommodation members or, when there
        /// are none, the largest number of members sharing one product ID. Members with products X,
        /// X, X and Y and no accommodation give 3.
        /// </summary>
        private short getPackageCount(List<SdhTransaction> translist)
        {
            //Accom or Room Products
            short mQty = 0;
            if (translist != null && translist.Count > 0)
            {
                foreach (SdhTransaction sub in translist)
                {
                    if (sub.ProductID > 0 && !SdhProducts.IsNonAccommodation(sub.ProductID))
                    {
                        mQty += sub.Quantity;
                    }
                }

                if (mQty == 0)
                {
                    short tQty = 0;
                    foreach (SdhTransaction sub in translist)
                    {
                        tQty = 0;
                        foreach (SdhTransaction sub1 in translist)
                        {
                            if (sub.ProductID == sub1.ProductID) tQty++;
                        }

                        if (tQty > mQty) mQty = tQty;
                    }
                }
            }

            return mQty;
        }
        #endregion

        #region extra Struct
        /// <summary>
        /// Payer key; as a struct it compares by field values in List.Contains.
        /// </summary>
        private struct accInfo
        {
            public int ResID;
            public int ContactID;
            public int AccountID;
        }
        /// <summary>
        /// Levy key of ID and amount, compared by value in List.Contains.
        /// </summary>
        private struct levInfo
        {
            public int LevyID;
            public decimal Amount;
        }

        /// <summary>
        /// Used for Description of Quote Generation
        /// </summary>
        public struct QuotePaxModel
        {
            public short Adults { get; set; }
            public short Child1 { get; set; }
            public short Child2 { get; set; }
            public short Child3 { get; set; }
        }
        #endregion

        #region POS
        /// <summary>
        /// Getting Quote Pax count for The Product ID from QuoteID
        /// </summary>

        private QuotePaxModel getQuoteProductPax(int pTransactionID,int pProductID)
        {
            int quoteID = getQuoteID(pTransactionID);
            QuotePaxModel pax = new QuotePaxModel();
            string sqlStr = "SELECT Adults,Child1 ,Child2 ,Child3 FROM SdQuoteProducts WHERE QuoteID=" + quoteID.ToString() + "AND ProductID=" + pProductID.ToString();

            using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand(sqlStr);
                using (System.Data.Common.DbDataReader reader = db.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        pax.Adults = reader.IsDBNull(0) ? Convert.ToInt16(0) : reader.GetInt16(0);
                        pax.Child1 = reader.IsDBNull(1) ? Convert.ToInt16(0) : reader.GetInt16(1);
                        pax.Child2 = reader.IsDBNull(2) ? Convert.ToInt16(0) : reader.GetInt16(2);
                        pax.Child3 = reader.IsDBNull(3) ? Convert.ToInt16(0) : reader.GetInt16(3);
                    }
                }
            }

            return pax;
        }

        private int getQuoteID(int pTransactionID)
        {
            int quoteID = -1;
            string sqlStr = "SELECT QuoteID FROM SdQuoteTransactions WHERE QuoteTransactionID=" + pTransactionID.ToString();

            using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand(sqlStr);
                using (System.Data.Common.DbDataReader reader = db.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        quoteID = db.SQLGetId(reader, 0);
                    }
                }
            }

            return quoteID;
        } 
        #endregion

        #region Groups

        /// <summary>
        /// Returns the product name of the group member whose reservation matches the transaction,
        /// or an empty string when the group was not loaded or has no such member.
        /// </summary>
        private string getRoomName(Structs.groupDetails[] groupList, SdhTransaction tran)
        {
            if (groupList != null)
            {
                for (int i = 0; i < groupList.Length; i++)
                {
                    if (tran.ReservationID == groupList[i].mResID)
                    {
                        return SdhProducts.GetProductName(groupList[i].mProductID);
                    }
                }
            }

            return String.Empty;
        }
        /// <summary>
        /// Rebuilds mGroupDetails from the active reservations of the group, one entry per row
        /// returned. It is cleared first, so a query with no rows leaves it null.
        /// </summary>
        private void loadGroup(int pGroupResID)
        {
            if (pGroupResID <= 0) return;
            
            string sqlStr = "";
            int counter = 0;
            this.mGroupDetails = null;

            try
            {
                // Only active reservations belonging to the group are read.
                sqlStr = ("SELECT ReservationID, ProductID FROM SdReservations WHERE Group_ReservationID=" + pGroupResID.ToString() + " AND SdReservations.IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true));
                Structs.groupDetails record;
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sqlStr);
                    using (var reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each record starts from the -1 defaults before the two IDs are read.
                            record = initGroupDetails();
                            record.mResID = db.SQLGetId(reader, 0);
                            record.mProductID = db.SQLGetId(reader, 1);
                            addGroupDetailsToStruct(record);
                            counter++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps the database error with the same message; the original stays as
                // InnerException.
                throw new Exception(ex.Message, ex);
            }
        }
        /// <summary>
        /// Returns the terminal name followed by a dash separator for use as a description prefix,
        /// or an empty string when no ID is given, no row is found or the name is null. It queries
        /// the database on each call, once per POS row described.
        /// </summary>
        private string getPosTerminalName(string pPOSTerminalID)
        {
            if (string.IsNullOrEmpty(pPOSTerminalID)) return "";
            
            string posTerminalName = "";
            //Looking for terminal Name
            {
                try
                {
                    // The terminal number passes through SBase.Utils.SQLString before being placed
                    // in the query.
                    string sqlStr = ("SELECT TerminalName FROM SdPosTerminals WHERE TerminalNo=" +SBase.Utils.SQLString(pPOSTerminalID,true));
                    using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                    {
                        db.CreateCommand(sqlStr);
                        using (var reader = db.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // With several rows the last non-null name wins.
                                if (!reader.IsDBNull(0)) posTerminalName = reader.GetString(0) + " - ";
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message, ex);
                }
            }
            return posTerminalName;
        }

        /// <summary>
        /// -1 marks an unset reservation and product.
        /// </summary>
        private Structs.groupDetails initGroupDetails()
        {
            Structs.groupDetails @default;
            @default.mResID = -1;
            @default.mProductID = -1;
            return @default;
        }
        /// <summary>
        /// Appends by allocating an array one longer and copying, so loading n rows copies on the
        /// order of n squared entries.
        /// </summary>
        private void addGroupDetailsToStruct(Structs.groupDetails @record)
        {
            if (this.mGroupDetails == null)
            {
                this.mGroupDetails = new Structs.groupDetails[1];
                this.mGroupDetails[0] = @record;
            }
            else
            {
                Structs.groupDetails[] tempRecord = new Structs.groupDetails[this.mGroupDetails.Length + 1];

                for (int i = 0; i < this.mGroupDetails.Length; i++)
                {
                    tempRecord[i] = this.mGroupDetails[i];
                }

                tempRecord[this.mGroupDetails.Length] = @record;
                this.mGroupDetails = tempRecord;
            }
        }
        #endregion
    }
}
