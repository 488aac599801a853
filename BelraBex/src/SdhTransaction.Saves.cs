/*
 * Provides many entry points for saving a transaction or quote, and each one fixes a set of flags,
 * a creation date and ids before passing them to saveTranQuote, either directly or through
 * doPrivateSave and doSave. As doSave's own call shows, the last two arguments to saveTranQuote
 * are the exclude-levies and check-negative switches. Several paths read instance fields such as
 * mOriginalReservationID, mProductID, mPaymentTypeID and mDateCreated, or set mUserID,
 * mExpenseTypeID, mLevyID and mSaveIsCreateFromEdit, so the fields they read must be filled before
 * calling.
 */
using System;
using System.Windows.Forms;
using BaseClasses;
using Base;
using DatabaseHandlers;
using LANREVO;
using TCPClient;
using CurrencyCodes;

namespace BelraBex
{
    public partial class SdhTransaction
    {
        /// <summary>
        /// Saves a non-quote stamped with the current time, using this instance's own account,
        /// reservation, product and payment ids; only the original reservation comes from the
        /// caller, and the negative check is turned off.
        /// </summary>
        public bool SaveCRSInterface(int pOriginalReserID)
        {
            // The interface-user fallback is written back into mUserID, so it stays on this
            // instance for later saves.
            if (mUserID <= 0)
            {
                mUserID = GarletorCache.ActiveVenue.InterfaceUserID;
            }
            return saveTranQuote(false, DateTime.Now, mAccountID, mReservationID, pOriginalReserID, mProductID, mPaymentTypeID,
                                  false, false, false, false, mUserID, false, false);
        }

        public bool saveInterface(int pAccID, int pResID, int pProdID, int pPayID, bool isCashSale)
        {
            // Passes -1 for both the expense type and levy ids, and uses the venue's interface
            // user.
            return saveInterface(pAccID, pResID, pProdID, -1, pPayID, -1, isCashSale, GarletorCache.ActiveVenue.InterfaceUserID);
        }

        /// <summary>
        /// The reservation id is passed as both the reservation and the original reservation, and
        /// the negative check is on.
        /// </summary>
        public bool saveInterface(int pAccID, int pResID, int pProdID, int pExpID, int pPayID, int pLevyID, bool isCashSale, int pUserID)
        {
            if (pUserID <= 0)
            {
                pUserID = GarletorCache.ActiveVenue.InterfaceUserID;
            }
            // Both ids are stored on the instance before the save. Unlike SaveCRSInterface, the
            // fallback user here stays local and is not kept.
            mExpenseTypeID = pExpID;
            mLevyID = pLevyID;
            return saveTranQuote(false, DateTime.Now, pAccID, pResID, pResID, pProdID, pPayID, isCashSale, false, false,
                               false, pUserID, false, true);
        }

        public bool SaveNewRefund(int pAccID, int pResID, int pProdID, int pPayID, bool isCashSale, int pActiveUserID)
        {
            // Sets only the refund flag; the original reservation comes from
            // mOriginalReservationID through doPrivateSave.
            return doPrivateSave(pAccID, pResID, pProdID, pPayID, isCashSale, false, false, true, pActiveUserID);
        }

        public bool SaveNewCreditNoteTransactions(int pAccID, int pResID, int pProdID, int pPayID, bool isCashSale, int pActiveUserID)
        {
            // Sets only the reversal flag, with refund and transfer off.
            return doPrivateSave(pAccID, pResID, pProdID, pPayID, isCashSale, true, false, false, pActiveUserID);
        }

        /// <summary>
        /// Same as doSave, except that the original reservation is taken from the field rather than
        /// from a parameter.
        /// </summary>
        private bool doPrivateSave(int pAccntID, int pReserID, int pProductID, int pPaymentID,
                                   bool isaCashSale, bool isaReversal, bool isaTransfer, bool isRefund, int pActiveUserID,
                                   bool pCheckNegative = true)
        {
            return doSave(DateTime.Now, pAccntID, pReserID, mOriginalReservationID, pProductID, pPaymentID, isaCashSale,
                          isaReversal, isaTransfer, isRefund, pActiveUserID, pCheckNegative);
        }

        public bool SaveExcludeLevy(int pAccntID, int pReserID, int pOriginalReserID, int pProductID, int pPaymentID,
                                    bool isaCashSale, bool isaReversal, bool isaTransfer, bool isRefund, int pActiveUserID)
        {
            // Excludes levies and keeps the negative check on.
            return saveTranQuote(false, DateTime.Now, pAccntID, pReserID, pOriginalReserID, pProductID, pPaymentID,
                          isaCashSale, isaReversal, isaTransfer, isRefund, pActiveUserID, true, true);
        }

        public bool Create(int pAccntID, int pReserID, int pOriginalReserID, int pProductID, int pPaymentID,
                           bool isaCashSale, bool isaReversal, bool isaTransfer, bool isRefund, int pActiveUserID)
        {
            return doSave(DateTime.Now, pAccntID, pReserID, pOriginalReserID, pProductID, pPaymentID, isaCashSale,
                          isaReversal, isaTransfer, isRefund, pActiveUserID, true);
        }

        public bool CreateFromEdit(int pAccntID, int pReserID, int pOriginalReserID, int pProductID, int pPaymentID,
                                   bool isaCashSale, bool isaReversal, bool isaTransfer, bool isRefund, int pActiveUserID, bool pExcludeLevies)
        {
            // The flag is raised only for the length of this save and is cleared once doSave
            // returns.
            mSaveIsCreateFromEdit = true;
            // Passes mDateCreated instead of the current time, so the saved record keeps the
            // existing creation date.
            bool lReturn = doSave(mDateCreated, pAccntID, pReserID, pOriginalReserID, pProductID, pPaymentID, isaCashSale,
                          isaReversal, isaTransfer, isRefund, pActiveUserID, true, pExcludeLevies);
            mSaveIsCreateFromEdit = false;
            return lReturn;
        }

        public bool InsertNew(DateTime pDateCreated, int pAccID, int pResID, int pProdID, int pPayID, bool isCashSale, int pActiveUserID)
        {
            // Saves a plain sale, with reversal, transfer and refund off and the reservation
            // doubling as the original reservation.
            return doSave(pDateCreated, pAccID, pResID, pResID, pProdID, pPayID, isCashSale, false, false, false, pActiveUserID);
        }

        public bool InsertQuote(DateTime pDateCreated, int pAccID, int pResID, int pActiveUserID)
        {
            // Quote flag set; product and payment type come from the instance fields, as does the
            // original reservation in this overload.
            return saveTranQuote(true, pDateCreated, pAccID, pResID, mOriginalReservationID, mProductID, mPaymentTypeID,
                          false, false, false, false, pActiveUserID, false, true);
        }

        public bool InsertQuote(DateTime pDateCreated, int pAccID, int pResID, int pOriginalReserID, int pActiveUserID)
        {
            return saveTranQuote(true, pDateCreated, pAccID, pResID, pOriginalReserID, mProductID, mPaymentTypeID,
                          false, false, false, false, pActiveUserID, false, true);
        }

        /// <summary>
        /// By default it checks negatives and includes levies, and it always saves a non-quote.
        /// </summary>
        private bool doSave(DateTime pDateCreated, int pAccntID, int pReserID, int pOriginalReserID, int pProductID, int pPaymentID,
                            bool isaCashSale, bool isaReversal, bool isaTransfer, bool isRefund, int pActiveUserID,
                            bool pCheckNegative = true, bool pExcludeLevies = false)
        {
            return saveTranQuote(false, pDateCreated, pAccntID, pReserID, pOriginalReserID, pProductID, pPaymentID,
                          isaCashSale, isaReversal, isaTransfer, isRefund, pActiveUserID, pExcludeLevies, pCheckNegative);
        }

        public bool SaveTipTran(bool pIsQuote, DateTime pDateCreated, int pAccntID, int pReserID, int pOriginalReserID, int pProductID, int pPaymentID,
                          bool isaCashSale, bool isaReversal, bool isaTransfer, bool isRefund, int pUserID)
        {
            // The caller picks whether this is a quote; levies are always included and the
            // negative check is always on.
            return saveTranQuote(pIsQuote, pDateCreated, pAccntID, pReserID, pOriginalReserID, pProductID, pPaymentID,
                          isaCashSale, isaReversal, isaTransfer, isRefund, pUserID, false, true);
        }
    }
}
