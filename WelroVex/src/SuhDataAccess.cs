/*
 * Cancels a reservation from the Windows Forms UI and then invoices what is left on the booking
 * once its balance is zero. CancelReservation runs a chain of guard checks, most of which show a
 * message box and return false. It then collects a cancel reason, deals with invoiced commission,
 * and for bookings with a web reservation number hands off to CancelOnlineBooking. That online
 * path either finishes the cancellation itself or sets a flag that sends control on to the refund
 * dialogs and ProcessCancellation. At the end of that refund path,
 * InvoiceRefundedZeroBalancedBooking uses getBalance and getAllTransactions to invoice open,
 * uninvoiced transactions on the guest side and on an agent account.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Enums;
using SharedUtils;

namespace WelroVex
{
    /// <summary>
    /// This class is an overloaded DataAccess class.
    /// It only contains methods that use code from the
    /// UserControl code
    /// </summary>
	public class SuhDataAccess
	{
        /// <summary>
        /// Sets up the UI and cancels the booking for the given reservation
        /// </summary>
        /// <param name="pRes">The booking by which to act</param>
        /// <param name="pParent">A shell window to display the UI</param>
        /// <returns>True if booking was cancelled</returns>
        public static bool CancelReservation(BelraBex.SdhReservation pRes, IWin32Window pParent, BelraBex.SdlVenueInfo pActiveVenue)
        {
            // Passes an empty reason, so when the venue requires reasons the generic reason dialog
            // is shown further on, unless the channel reason dialog applies.
            return CancelReservation(pRes, string.Empty, pParent, pActiveVenue);
        }

        /// <summary>
        /// Sets up the UI and cancels the booking for the given reservation
        /// </summary>
        /// <param name="pRes">The booking by which to act</param>
        /// <param name="pReason">A String which is a reason for the action being taken</param>
        /// <param name="pParent">A shell window to display the UI</param>
        /// <returns>True if booking was cancelled</returns>
        public static bool CancelReservation(BelraBex.SdhReservation pRes, string pReason, IWin32Window pParent, BelraBex.SdlVenueInfo pActiveVenue)
        {
            // Values for the two refund passes below. They keep these defaults (0 amounts, type
            // -1, not paid now) when the venue setting or MustRefundReservation skips a pass, and
            // are then passed unchanged into ProcessCancellation.
            decimal refundAmount = 0;
            decimal refund2Amount = 0;
            decimal canFeeAmount = 0;
            decimal canFee2Amount = 0;
            int refundTypeID = -1;
            int refund2TypeID = -1;
            bool payNow = false;
            bool pay2Now = false;

            // The group's reservations, used only for the count in the master-room guard below.
            // The list is fetched even when the permission check then fails.
            List<BelraBex.SdhReservation> allFolios = JalvaVel.SdlDB.DBServer.GetGroupReservations(pRes.GroupReservationFolio);

            // The guards below run in order, and the first one that matches ends the call with
            // false before anything is written to the database.
            if (!SdlCache.ActiveUserMayExecute(503, pParent))
            {
                return false;
            }
            else if ((pRes.GroupReservationFolio > 0)
                && (pRes.ReservationID == pRes.GroupReservationFolio)
                && (allFolios.Count > 1))
            {
                MessageBox.Show(pParent, SdlResources.getValue("strErrCancMastRoom") + "\n\n" + SdlResources.getValue("strCancGroupFunc"), SdlResources.getValue("strCancelGroup"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            else if (!pRes.NoShow && pRes.ReservationStatusID > 1)
            {
                MessageBox.Show(pParent, SdlResources.getValue("strCancProvRes"), SdlResources.getValue("strDelRes"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            else if ((pRes.ConfResID > 0) && (JalvaVel.SdlDB.DBServer.IsDisableCancelRooms(pRes.ConfResID)))
            {
                MessageBox.Show(pParent, SdlResources.getValue("strResLockConf"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            else if (!pActiveVenue.CancelReservationWithPayments && (JalvaVel.SdlDB.DBServer.CalculatePaymentsOnReservation(pRes.ReservationID, true, false) != 0))
            {
                MessageBox.Show(pParent, SdlResources.getValue("strPayRes") + "\n" + SdlResources.getValue("strRevRefPayment"), SdlResources.getValue("strDelRes"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Matches transactions on this reservation that are already exported (Pastel_ExportID
            // above zero) and are not payments. Each must also have either no expense type or an
            // expense type with ShowRefund false. One such row is enough to refuse the cancel.
            string sWhere = "WHERE Pastel_ExportID IS NOT NULL AND Pastel_ExportID > 0 AND PaymentTypeID IS NULL "
                + "AND ((SdTransactions.ExpenseTypeID IS NULL) OR "
                + "((SdTransactions.ExpenseTypeID IS NOT NULL) AND (SdTransactions.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID " + "FROM SdlExpenseTypes WITH (NOLOCK) WHERE ShowRefund = " + JalvaVel.SdlDB.SQLBoolean(false) + ")))) "
                + "AND ReservationID = " + pRes.ReservationID.ToString();

            if (JalvaVel.SdlDB.DBServer.CountRows(JalvaVel.SdlCache.GetSharedTableName("SdTransactions") ?? "", sWhere) > 0)
            {
                MessageBox.Show(pParent, "Reservation cannot be cancelled,\nTransaction(s) on booking are on a close", SdlResources.getValue("strDelRes"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Open POS tables linked to the booking must be processed before it can be cancelled.
            if (JalvaVel.SdlDB.DBServer.ReservationHasInHouseTables(pRes))
            {
                MessageBox.Show(pParent, "There are tables open in the POS system that are linked to this reservation. Process the table before this reservation can be cancelled.", SdlResources.getValue("strDelRes"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // Stays null unless the channel reason dialog is completed. The channel-side cancel on
            // the online path only runs when it was set.
            JalvaVel.LordaliaWCF.CancelChannelRes cancelChannelRes = null;

            List<JalvaVel.LordaliaWCF.AirbnbCancelReason> pAirbnbCancelReasons = null;

            // Cancel reasons are only looked up for channel 545. For other channels the list stays
            // null, and the generic reason prompt may apply instead.
            if (pRes.ChannelID == 545)
            {
                pAirbnbCancelReasons = SdlDB.DBServer.GetAirbnbCancelReasons(pRes.VenueID, -1, pRes.WebResNumber);
            }
            
            // A channel reason dialog replaces the generic prompt. The user's choice comes back in
            // CancelRes, and its CancelReason overwrites any reason passed in, even a non-empty
            // one.
            if (!SdlCache.ListIsNullOrEmpty(pAirbnbCancelReasons))
            {
                FennolioAirbnbReason frnAirbnbReason = new FennolioAirbnbReason("", pAirbnbCancelReasons);
                // Pre-filled with the booking's channel, venue and web number, with -1 for the
                // channel property. The object read back after the dialog closes is what is later
                // sent to CancelChannelReservation.
                frnAirbnbReason.CancelRes = new JalvaVel.LordaliaWCF.CancelChannelRes { ChannelID = pRes.ChannelID, VenueID = pRes.VenueID, ChannelPropertyID = -1, WebResNumber = pRes.WebResNumber };
                frnAirbnbReason.ShowDialog(pParent);

                if (frnAirbnbReason.Cancel)
                {
                    return false;
                }

                cancelChannelRes = frnAirbnbReason.CancelRes;
                pReason = cancelChannelRes.CancelReason;
            }
            else if (SdlCache.ActiveVenuePromptReason && string.IsNullOrEmpty(pReason))
            {
                FennolioReason frmReason = new FennolioReason(SdlResources.getValue("strRevRes"));
                frmReason.ShowDialog(pParent);
                if (frmReason.Cancel)
                {
                    return false;
                }
                else
                {
                    pReason = frmReason.ReasonString;
                }
            }

            // A positive ID means commission on this booking is already on an invoice. Yes moves
            // that invoice to the company debtor account, and No moves nothing. In both cases the
            // two invoice checks that follow still decide whether cancelling may continue.
            int pInvoiceID = SdlDB.DBServer.CommissionInvoiced(pRes);
            if (pInvoiceID > 0 && MessageBox.Show(pParent, "The company account has already been invoiced.\n\nOne of the following actions needs to be taken before the booking can be cancelled.\n\nYou can transfer the transactions and the invoice to the company debtor account or you must manually cancel the invoice.\n\nWould you like to transfer the invoice ?", "Transactions Invoiced", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                SdlDB.DBServer.MoveInvoice(pInvoiceID, SdlCache.ActiveUserID);
            }

            // Either an invoice on the reservation or any invoiced transaction on it blocks the
            // cancel with the same message.
            if (JalvaVel.SdlDB.DBServer.GetInvoiceIDOnReservation(pRes.ReservationID, false) > 0)
            {
                MessageBox.Show(pParent, SdlResources.getValue("strTransInvoivedRes") + "\n" + SdlResources.getValue("strTransactionP2"), SdlResources.getValue("strDelRes"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (JalvaVel.SdlDB.DBServer.IsReservationTransactionInvoiced(pRes))
            {
                MessageBox.Show(pParent, SdlResources.getValue("strTransInvoivedRes") + "\n" + SdlResources.getValue("strTransactionP2"), SdlResources.getValue("strDelRes"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Bookings with a web reservation number go through CancelOnlineBooking first. When it
            // reports that no refund is needed, this block finishes the whole cancellation and
            // returns. When bShowRefund is true, control falls through to the refund dialogs and
            // ProcessCancellation below.
            if (!string.IsNullOrEmpty(pRes.WebResNumber))
            {
                //Reservation was received from an online source. It needs to be cancelled 
                //on the web and the client must be notified
                //Cancel commission transactions
                bool bShowRefund = false;
                bool bOK = CancelOnlineBooking(pRes, pReason, SdlCache.ActiveUserID, out bShowRefund);
                string pResStatus = "";

                // The reservation is marked and saved as cancelled only if the online cancel
                // succeeded. A false bOK is returned by the check below without saving anything.
                if (bOK && !bShowRefund)
                {
                    pRes.IsActive = false;
                    pRes.CancelDate = System.DateTime.Now;
                    pRes.CancelReason = pReason;
                    pRes.CancelByUserID = SdlCache.ActiveUser.UserID;

                    // The activity is logged before the save, so it is recorded even if
                    // SaveReservation fails. The channel reports only follow a successful save.
                    JalvaVel.SdlDB.DBServer.AddActivity("User cancelled reservation", BelraBex.Enums.ActivityCategory.REGISTERED_CUST, pRes.ReservationID, SdlCache.ActiveUserID);
                    if (JalvaVel.SdlDB.DBServer.SaveReservation(ref pRes, SdlCache.ActiveUserID))
                    {
                        // Channel 84 is reported as cancelled only when CanReportToBookingCom
                        // allows it. Channel 545 is cancelled on the channel only when the reason
                        // dialog above supplied cancelChannelRes.
                        switch (pRes.ChannelID)
                        {
                            case 84:
                                //Booking.com
                                if (JalvaVel.SdlDB.DBServer.CanReportToBookingCom(pRes, BookingComReportType.CANCEL, System.DateTime.MinValue))
                                {
                                    SdlDB.DBServer.ReportToBookingCom(pRes, BookingComReportType.CANCEL, false);
                                }
                                break;
                            case 545:
                                //Airbnb
                                if (cancelChannelRes != null)
                                {
                                    SdlDB.DBServer.CancelChannelReservation(ref pResStatus, cancelChannelRes);
                                }
                                break;
                        }
                    }
                }

                if (!bShowRefund)
                {
                    return bOK;
                }
            }

            // With the venue allowing cancellations with payments, up to two SuhCancelReservation
            // dialogs run: one for the false flag of MustRefundReservation, then one for the true
            // flag. Declining either dialog aborts without changes. The values read from each
            // dialog fill the matching 1 or 2 fields of the cancellation struct.
            if (pActiveVenue.CancelReservationWithPayments)
            {
                if (SdlDB.DBServer.MustRefundReservation(pRes.ReservationID, false))
                {
                    SuhCancelReservation frmCan = new SuhCancelReservation(pRes, false);
                    frmCan.ShowDialog(pParent);
                    if (!frmCan.MayCancel)
                    {
                        return false;
                    }
                    else
                    {
                        refundAmount = frmCan.RefundAmount;
                        refundTypeID = frmCan.RefundTypeID;
                        payNow = frmCan.PayNow;
                        canFeeAmount = frmCan.CanFeeAmount;
                    }
                }

                if (SdlDB.DBServer.MustRefundReservation(pRes.ReservationID, true))
                {
                    SuhCancelReservation frmCan = new SuhCancelReservation(pRes, true);
                    frmCan.ShowDialog(pParent);
                    if (!frmCan.MayCancel)
                    {
                        return false;
                    }
                    else
                    {
                        refund2Amount = frmCan.RefundAmount;
                        refund2TypeID = frmCan.RefundTypeID;
                        pay2Now = frmCan.PayNow;
                        canFee2Amount = frmCan.CanFeeAmount;
                    }
                }
            }

            // Bundles the reservation, user, reason and both refund passes into a single
            // ProcessCancellation call. Fields from a skipped pass carry the defaults set at the
            // top.
            BelraBex.Structs.ProcessCancellationStruct processCancellationStruct = new BelraBex.Structs.ProcessCancellationStruct()
            {
                Res = pRes,
                ActiveUserID = SdlCache.ActiveUserID,
                RefundTypeID1 = refundTypeID,
                RefundAmmount1 = refundAmount,
                PayNow1 = payNow,
                RefundTypeID2 = refund2TypeID,
                RefundAmmount2 = refund2Amount,
                PayNow2 = pay2Now,
                CancellationFee1 = canFeeAmount,
                CancellationFee2 = canFee2Amount,
                CancelReason = pReason
            };

            JalvaVel.SdlDB.DBServer.ProcessCancellation(processCancellationStruct);

            // After processing, the reservation is saved as inactive with the cancel date, reason
            // and cancelling user, as on the online path.
            pRes.IsActive = false;
            pRes.CancelDate = System.DateTime.Now;
            pRes.CancelReason = pReason;
            pRes.CancelByUserID = SdlCache.ActiveUser.UserID;
            JalvaVel.SdlDB.DBServer.SaveReservation(ref pRes, SdlCache.ActiveUserID);

            // Uses the default account argument, so the reservation's AgentID is the account
            // considered for the second invoice.
            InvoiceRefundedZeroBalancedBooking(pRes);

            return true;
        }


        /// <summary>
        /// Cancel online
        /// </summary>
        public static bool CancelOnlineBooking(BelraBex.SdhReservation pRes, string pReason, int pActiveUserID, out bool outShowRefund)
        {
            // outShowRefund tells CancelReservation whether to go on to the refund dialogs and
            // ProcessCancellation. It starts false and is only set true on paths where payments
            // are to be refunded.
            outShowRefund = false;

            bool bOK = false;

            // Without a web reservation number nothing is done and false is returned.
            if (string.IsNullOrEmpty(pRes.WebResNumber))
            {
                return bOK;
            }


            // In the first branch bAsk is passed inverted to CancelAllTransactions. In the second
            // branch, true means every open transaction is reversed and no invoice is raised.
            // bBeenPaid records a confirmed open guest card payment.
            bool bAsk = false;
            bool bBeenPaid = false;

            // The branch depends on whether the agent account and rate deduct commission. When
            // they do not, bAsk starts true. It is cleared when payments are found or the user
            // confirms a refund case, and each of those cases also asks the caller to show
            // refunds.
            if (!SdlDB.DBServer.GetCommissionDeducted(pRes.OtherAccID, pRes.RateNameID))
            {
                bAsk = true;
                #region "Account did not deduct commission"
                //Account did not deduct commission
                if (SdlDB.DBServer.MustRefundReservation(pRes.ReservationID, false))
                {
                    // When a refund is required, a non-zero payment total (both flags true) is
                    // enough. Otherwise the user is asked whether the card was charged at booking
                    // time.
                    if (SdlDB.DBServer.CalculatePaymentsOnReservation(pRes.ReservationID, true, true) != 0)
                    {
                        //There are payments for this reservation
                        bAsk = false;
                        outShowRefund = true;
                    }
                    else if (MessageBox.Show("Did you process the credit card from the guest when the booking was made?", "Semper - Folio: " + pRes.ReservationID.ToString(), MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        //All transactions and payments that was done on reservation to be cancelled
                        bAsk = false;
                        outShowRefund = true;
                    }
                }
                else
                {
                    // When no refund is required, payments only lead to a refund if the user
                    // chooses to refund them. Answering No leaves bAsk true.
                    if (SdlDB.DBServer.CalculatePaymentsOnReservation(pRes.ReservationID, true, false) != 0)
                    {
                        //There are payments for this reservation

                        if (MessageBox.Show("Would you like to refund the Payments that were made?", "Semper - Folio: " + pRes.ReservationID.ToString(), MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            //Guest has paid. Refund Money. Cancel all the transactions.
                            bAsk = false;
                            outShowRefund = true;
                        }
                    }
                }

                //Cancel all transactions whether the guest has paid or not
                bOK = SdlDB.DBServer.CancelAllTransactions(pRes.ReservationID, false, pReason, pActiveUserID, !bAsk);
                #endregion
            }
            else
            {
                #region "Account deducted commission"

                //Cancel commission transactions

                BelraBex.SdhTransaction pObj = SdlDB.DBServer.LoadTransaction(TransactionTypes.Debit);
                
                // The Debit transaction from LoadTransaction serves as the template for the group
                // transaction query. With no transactions there is nothing to reverse or invoice,
                // so the online cancel counts as successful and outShowRefund stays false.
                List<BelraBex.SdhTransaction> pList = SdlDB.DBServer.GetReservationGroupTransactions(pObj, pRes.ReservationID, false);
                if (pList == null || pList.Count <= 0)
                { return true; }

                string pAccName = SdlCache.GetAccountName(pRes.OtherAccID);

                // Answering No to invoicing asks the user to confirm a full reversal. Cancel
                // aborts with false. OK sets bAsk, so every open transaction is cancelled and no
                // invoice is made.
                if (MessageBox.Show("Will you be invoicing " + pAccName + " for the deposit paid by the guest?", "Semper - Folio: " + pRes.ReservationID.ToString(), MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    if (MessageBox.Show("This action will reverse all transactions for company " + pAccName + " for this reservation.", "Semper - Folio: " + pRes.ReservationID.ToString(), MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                    {
                        return false;
                    }
                    bAsk = true;
                }
                else
                {
                    // Answering No to the email prompt also sets bAsk. The payment scan below
                    // still runs, so outShowRefund can still be set.
                    if (MessageBox.Show("Please email the invoice that will now be created to " + pAccName + ".\nWould you like to continue?" + "\n\nNOTE: Selecting 'No' will cancel all the transactions !", "Semper - Folio: " + pRes.ReservationID.ToString(), MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        bAsk = true;
                    }

                    // Finds the first open, guest-side (AccountID not positive) InternetCC payment
                    // with a negative amount, and the user is then asked to confirm it. A No
                    // clears bBeenPaid, so that payment is cancelled in the loop below rather than
                    // kept.
                    foreach (BelraBex.SdhTransaction pTran in pList)
                    {
                        // This looks for an open guest payment of type 12 with a negative amount.
                        // The AccountID clause requires a guest-side row with no positive account.
                        if ((pTran.CancelTransactionID <= 0)
                            && (pTran.AccountID <= 0 && pTran.PaymentTypeID > 0 && pTran.PaymentTypeID == (int)PaymentTypeConsts.InternetCC)
                            && (pTran.Amount < 0))
                        {
                            bBeenPaid = true;
                            break;
                        }
                    }
                    if (bBeenPaid)
                    {
                        if (MessageBox.Show("Did you process the credit card from the guest when the booking was made?", "Semper - Folio: " + pRes.ReservationID.ToString(), MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            //All transactions and payments that was done on reservation to be cancelled
                            outShowRefund = true;
                        }
                        else
                        {
                            bBeenPaid = false;
                        }
                    }
                }

                if (pList != null)
                {
                    // Cancels every open transaction, unless bAsk is false. In that case three
                    // kinds are kept open: a guest-side negative InternetCC payment when bBeenPaid
                    // is set, an account-side positive InternetCC payment, and an account-side
                    // Commissions or CommissionsPaid expense. For example, with bAsk false and
                    // bBeenPaid false, a guest card payment of -500 is cancelled while an account
                    // commission row stays open.
                    foreach (BelraBex.SdhTransaction pTran in pList)
                    {
                        if (pTran.CancelTransactionID <= 0)
                        {
                            if (!bAsk)
                            {
                                if (((pTran.AccountID <= 0 && pTran.PaymentTypeID > 0 && pTran.PaymentTypeID == (int)PaymentTypeConsts.InternetCC) && bBeenPaid && pTran.Amount < 0)
                                    ||
                                    (pTran.AccountID > 0 && ((pTran.PaymentTypeID > 0 && pTran.PaymentTypeID == (int)PaymentTypeConsts.InternetCC && pTran.Amount > 0) || (pTran.ExpenseTypeID > 0 && (pTran.ExpenseTypeID == (int)ExpenseTypeConsts.Commissions || pTran.ExpenseTypeID == (int)ExpenseTypeConsts.CommissionsPaid)))))
                                {
                                    continue;
                                }
                            }
                            SdlDB.DBServer.CancelTransaction(pTran, pReason, pActiveUserID);
                        }
                    }
                }

                // Only transactions still open on the agent account after the cancellations go
                // onto the new invoice. If none remain, no invoice is saved and bOK is set true.
                if (!bAsk)
                {
                    // Without an agent account on the reservation, no invoice is attempted and the
                    // cancel counts as successful.
                    if (pRes.OtherAccID > 0)
                    {
                        //Generate Invoice
                        pList = SdlDB.DBServer.GetReservationGroupTransactions(pObj, pRes.ReservationID, false);
                        if (pList != null)
                        {
                            BelraBex.SdhInvoice pInv = SdlDB.DBServer.LoadInvoice();
                            pInv.Transactions = new List<BelraBex.SdhTransaction>();
                            foreach (BelraBex.SdhTransaction pTran in pList)
                            {
                                // The account test accepts any positive account, but the invoice
                                // itself is raised against OtherAccID.
                                if (pTran.CancelTransactionID <= 0 && pTran.AccountID > 0)
                                {
                                    pInv.Transactions.Add(pTran);
                                }
                            }

                            if (pInv.Transactions != null && pInv.Transactions.Count > 0)
                            {
                                pInv.AccountID = pRes.OtherAccID;
                                pInv.Comments = "Folio " + pRes.ReservationID.ToString();
                                pInv.ReservationID = pRes.ReservationID;

                                string pInvDesc = "";
                                // bOK takes SaveInvoice's result. A failed save makes
                                // CancelReservation return false without cancelling, unless
                                // outShowRefund was set, in which case it goes on to the refund
                                // path.
                                bOK = SdlDB.DBServer.SaveInvoice(ref pInv, ref pInvDesc, pActiveUserID);
                            }
                            else
                            {
                                bOK = true;
                            }
                        }
                        else
                        {
                            bOK = true;
                        }
                    }
                    else
                    {
                        bOK = true;
                    }
                }
                else
                {
                    bOK = true;
                }


                #endregion
            }

            return bOK;
        }


        /// <summary>
        /// Checks to see if the ZERO booking has outstanding transactions if so then Invoice booking
        /// </summary>
        public static void InvoiceRefundedZeroBalancedBooking(int pResID, int pAccID)
        {
            //Load reservation
            BelraBex.SdhReservation pRes = JalvaVel.SdlDB.DBServer.LoadReservation1(pResID);
            // Loads the reservation by ID and delegates. A non-positive pAccID falls back to the
            // reservation's AgentID in the overload.
            InvoiceRefundedZeroBalancedBooking(pRes, pAccID);
        }


        /// <summary>
        /// Checks to see if the ZERO booking has outstanding transactions if so then Invoice booking
        /// </summary>
        public static void InvoiceRefundedZeroBalancedBooking(BelraBex.SdhReservation pRes, int pAccID = -1)
        {
            // A reservation with ID 0 or less has nothing to invoice.
            if (pRes.ReservationID <= 0)
            { return; }

            // A missing account defaults to AgentID. If that is also 0 or less, only the
            // guest-side invoice below can be produced.
            if (pAccID <= 0)
            {
                pAccID = pRes.AgentID;
            }
            
            //if bookig has payments dont action
            if (SdlDB.DBServer.CountRows("SdTransactions", " WHERE Cancel_TransactionID IS NULL AND PaymentTypeID IS NOT NULL AND ReservationID=" + pRes.ReservationID.ToString() + " AND AccountID=" + SdlCache.ActiveVenueAccountID.ToString()) > 0)
            { return; }

            // Guest-side pass: when open transactions with no account sum to exactly zero, every
            // such transaction not already on a live invoice goes onto one invoice for the guest
            // contact. For example, a charge of 800 and a refund of -800 give a balance of 0, and
            // both rows are invoiced. A balance of 50 skips this pass.
            if (getBalance(pRes, false) == 0)
            {
                //Get all transactions 
                List<BelraBex.SdhTransaction> pTrans = getAllTransactions(pRes, -1);

                if (pTrans != null && pTrans.Count > 0)
                {
                    BelraBex.SdhInvoice pInvoice = SdlDB.DBServer.LoadInvoice();
                    pInvoice.ReservationID = pRes.ReservationID;
                    pInvoice.AccountID = -1;
                    pInvoice.ContactID = SdlDB.DBServer.GetContactID(pRes.ReservationID);
                    pInvoice.VenueID = SdlCache.ActiveVenueID;
                    pInvoice.Comments = "Folio: " + pRes.ReservationID.ToString() + " - " + SdlDB.DBServer.GetGuestName(pRes.ReservationID);
                    pInvoice.Transactions = pTrans;
                    string outInvoiceDesc = string.Empty;

                    if (SdlDB.DBServer.SaveInvoice(ref pInvoice, ref outInvoiceDesc, SdlCache.ActiveUserID))
                    {
                        // Reproduces the invoice by its InvoiceID, only after a successful save.
                        SuhInvoices.ReproduceInvoice(false, pInvoice.InvoiceID);
                    }
                }
            }


            // Account pass: the balance sums open transactions on any account, whereas
            // getAllTransactions collects only those on pAccID.
            if (pAccID > 0 && getBalance(pRes, true) == 0)
            {
                //Get all transactions 
                List<BelraBex.SdhTransaction> pTrans = getAllTransactions(pRes, pAccID);

                if (pTrans != null && pTrans.Count > 0)
                {
                    // Same invoice build as the guest pass, but since pAccID is positive here, the
                    // invoice is raised against the account with no contact and the comment
                    // carries the account name.
                    BelraBex.SdhInvoice pInvoice = SdlDB.DBServer.LoadInvoice();
                    pInvoice.ReservationID = pRes.ReservationID;
                    pInvoice.AccountID = pAccID > 0 ? pAccID : -1;
                    pInvoice.ContactID = pAccID > 0 ? -1 : SdlDB.DBServer.GetContactID(pRes.ReservationID);
                    pInvoice.VenueID = SdlCache.ActiveVenueID;
                    pInvoice.Comments = "Folio: " + pRes.ReservationID.ToString() + " - " + (pAccID > 0 ? SdlCache.GetAccountName(pAccID) : SdlDB.DBServer.GetGuestName(pRes.ReservationID));
                    pInvoice.Transactions = pTrans;
                    string outInvoiceDesc = string.Empty;

                    if (SdlDB.DBServer.SaveInvoice(ref pInvoice, ref outInvoiceDesc, SdlCache.ActiveUserID))
                    {
                        SuhInvoices.ReproduceInvoice(false, pInvoice.InvoiceID);
                    }
                }
            }
        }


        /// <summary>
        /// Calculate the booking's balance
        /// </summary>
        private static decimal getBalance(BelraBex.SdhReservation pRes, bool pAccount)
        {
            // Stays 0 when the query returns no rows.
            decimal dblAmount = 0;
            
            try
            {
                // Sums uncancelled transactions. Conference bookings match on Conf_ReservationID
                // instead of ReservationID. pAccount picks account-side rows (AccountID not null)
                // or guest-side rows (AccountID null).
                string strSQL = "SELECT SUM(Amount) FROM SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NULL";

                if (pRes.IsConference)
                {
                    strSQL += " AND SdTransactions.Conf_ReservationID = " + pRes.ReservationID.ToString();
                }
                else
                {
                    strSQL += " AND SdTransactions.ReservationID = " + pRes.ReservationID.ToString();
                }

                if (pAccount)
                {
                    strSQL += " AND SdTransactions.AccountID IS NOT NULL";
                }
                else
                {
                    strSQL += " AND SdTransactions.AccountID IS NULL";
                }

                // Only the first row's first column, the SUM, is read.
                foreach (DataRow objDR in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(strSQL)).Rows)
                {
                    dblAmount = SdlDB.SQLGetDecimal(objDR[0]);
                    break;
                }
            }
            catch (Exception exp)
            {
                // Any failure, including in the query, is rethrown with the original as the inner
                // exception. InvoiceRefundedZeroBalancedBooking does not catch it.
                throw new Exception("Could not get the balance", exp);
            }
            return dblAmount;

        }

        /// <summary>
        /// Builds a WHERE clause for uncancelled transactions, either on one account (pAccID above
        /// 0) or on the guest side (AccountID null). Rows are matched by Conf_ReservationID for
        /// conferences or by ReservationID otherwise.
        /// </summary>
        private static List<BelraBex.SdhTransaction> getAllTransactions(BelraBex.SdhReservation pRes, int pAccID)
        {
            string strWhere = " WHERE SdTransactions.Cancel_TransactionID IS NULL";

            if (pAccID > 0)
            {
                strWhere += " AND SdTransactions.AccountID=" + pAccID.ToString();
            }
            else
            {
                strWhere += " AND SdTransactions.AccountID IS NULL";
            }

            if (pRes.IsConference)
            {
                strWhere += " AND SdTransactions.Conf_ReservationID = " + pRes.ReservationID.ToString();
            }
            else
            {
                strWhere += " AND SdTransactions.ReservationID = " + pRes.ReservationID.ToString();
            }
            // Excludes transactions linked to a non-cancelled row in SxInvoiceTransaction, so
            // transactions already on a live invoice are not collected again.
            strWhere += " AND ((SELECT COUNT(X.TransactionID) FROM SxInvoiceTransaction X WITH (NOLOCK) WHERE X.IsCancelled = " + SdlDB.SQLBoolean(false) + " and X.TransactionID=SdTransactions.TransactionID) = 0)";

            // LoadTransactions takes a Debit template object plus the WHERE clause, as
            // GetReservationGroupTransactions does in CancelOnlineBooking.
            BelraBex.SdhTransaction pObj = SdlDB.DBServer.LoadTransaction(BelraBex.Enums.TransactionTypes.Debit);

            return SdlDB.DBServer.LoadTransactions(pObj, strWhere);
        }



    }
}
