/*
 * Creates reservations from the new-reservation wizard and can charge them on creation, turns a
 * reservation or a whole group into a waitlist quote, and reconciles stored per-day rates with the
 * transactions actually charged. It also adds moto payments to VCCChargedAmount and emails
 * confirmation documents. In a wizard booking each selected room becomes its own reservation, and
 * the first one saved becomes the group head: its ReservationID equals its GroupReservationFolio.
 * ConvertToWaitlist relies on that same rule to find the head. SetCRSRateDetails computes new
 * prices and then calls saveCRSRateDetails to write them. doAutoConfirmDocuments chooses a
 * template, fills it and saves it as a PDF through GetDocumentWithVariables, then sends it through
 * SendHtmlDocEmail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DatabaseHandlers;
using System.Data.Common;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Structs;
using RateInfo = LANREVO.rateInfo;



namespace BelraBex
{
    public partial class SdhReservation
    {
        #region Public Methods

        /// <summary>
        /// Create New Reservation from New Reservation Wizard
        /// </summary>
        /// <param name="pResDetails">Object containing Reservation Wizard details</param>
        /// <param name="pMasterProductID">Master type of room being reserved</param>
        /// <returns>Reservation details regarding result of operation</returns>
        public static Structs.ResponseStruct CreateNewReservation(Structs.NewReservationWizardDetails pResDetails, int pMasterProductID, string pActiveTerminalID)
        {
            // Structs.NewReservationWizardDetails pResDetails, int pMasterProductID are used as input

            int lCurrentReservationID = -1, lFirstReservationID = -1;
            // Starts true. It turns false when a save fails, or when the second group save of a
            // reservation succeeds. Together with lFirstReservationID it decides below whether
            // charging runs for the current room.
            bool lUpdateFirstReservationFolio = true;

            // Declared outside the loop. After the loop it holds the reservation of the last room
            // processed, which the group deposit step at the end uses.
            SdhReservation lReservation = null;
            // Starts as a failure response. Only ID, Result and MessageText are changed later.
            Structs.ResponseStruct lRes = new Structs.ResponseStruct { ID = -1, Result = false, CaptionText = "", MessageText = "" };

            //Sorting SelectedRooms so that rooms of the master product come first.
            //Master product rooms will be saved in database first.
            foreach (var lRoomType1 in pResDetails.SelectedRooms.OrderByDescending(x => x.ProductID == pMasterProductID).ToList())
            {
                // OrderByDescending on a bool ranks true above false. Rooms whose ProductID equals
                // pMasterProductID therefore come first, and the master room becomes the first
                // save and so the group head.
                lReservation = new SdhReservation();
                lReservation.Contacts = new List<SdlContact>();
                lReservation.ProductID = lRoomType1.ProductID;
                lReservation.DateArrival = pResDetails.StartDate;
                lReservation.DateDeparture = pResDetails.EndDate;
                // Convert.ToInt16 narrows the wizard counts to short. A count outside the short
                // range throws OverflowException and aborts the whole wizard save.
                lReservation.Adults = Convert.ToInt16(lRoomType1.Adults);
                lReservation.Child1 = Convert.ToInt16(lRoomType1.Child1);
                lReservation.Child2 = Convert.ToInt16(lRoomType1.Child2);
                lReservation.Child3 = Convert.ToInt16(lRoomType1.Child3);

                // Accommodation products take the venue's accommodation arrive and depart times.
                // Other products take the venue's CMS times. Only accommodation lets the wizard's
                // own times override these defaults.
                if (SdlCache.IsAccommodation(lRoomType1.ProductID))
                {
                    lReservation.ETA = SdlCache.ActiveVenue.TimeArrive;
                    lReservation.ETD = SdlCache.ActiveVenue.TimeDepart;
                    lReservation.StartTime = SdlCache.ActiveVenue.TimeArrive;
                    lReservation.EndTime = SdlCache.ActiveVenue.TimeDepart;
                    // For accommodation that is not booked as 24 hours, the wizard's start and end
                    // times replace the venue defaults in both ETA/StartTime and ETD/EndTime.
                    if (!pResDetails.Is24Hours)
                    {
                        lReservation.ETA = lReservation.StartTime = pResDetails.StartTime;
                        lReservation.ETD = lReservation.EndTime = pResDetails.EndTime;
                    }
                }
                else
                {
                    lReservation.ETA = SdlCache.ActiveVenue.CMSTimeArrive;
                    lReservation.ETD = SdlCache.ActiveVenue.CMSTimeDepart;
                    lReservation.StartTime = SdlCache.ActiveVenue.CMSTimeArrive;
                    lReservation.EndTime = SdlCache.ActiveVenue.CMSTimeDepart;
                }
                lReservation.Is24Hours = pResDetails.Is24Hours;
                lReservation.GroupName = pResDetails.GroupName;
                lReservation.AgentAsked = true;
                // OtherAccID comes from the wizard's Account and AgentID from PayByAccount.
                // doAutoConfirmDocuments later uses AgentID to choose between company and guest
                // confirmations.
                lReservation.OtherAccID = pResDetails.Account.mAccountID;
                lReservation.UserID = pResDetails.ActiveUserID;
                lReservation.AgentID = pResDetails.PayByAccount.mAccountID;
                // A custom rate forces RateNameID to 1. For example, CustomRateNameID 12 gives
                // RateNameID 1 and CustomRateID 12. CustomRateNameID 0 gives CustomRateID -1 and
                // keeps the wizard's RateNameID.
                if (pResDetails.CustomRateNameID > 0)
                {
                    lReservation.RateNameID = 1;
                    lReservation.CustomRateID = pResDetails.CustomRateNameID;
                }
                else
                {
                    lReservation.CustomRateID = -1;
                    lReservation.RateNameID = pResDetails.RateNameID;
                }
                lReservation.ChargeMaster = pResDetails.ChargedMaster;
                // ForceLongStayRule is the inverse of the wizard's NoLongStay flag. The uninverted
                // NoLongStay is passed straight to ChargeReservation further down.
                lReservation.ForceLongStayRule = !pResDetails.NoLongStay;
                // Every room starts from the same wizard ReservationID. The ID read from the
                // reservation after Save is what gets recorded as the group head.
                lReservation.ReservationID = pResDetails.ReservationID;

                // A booking with more than one room puts a group contact on each reservation. A
                // single-room booking uses the wizard's contact directly.
                if (pResDetails.SelectedRooms.Count > 1)
                {
                    SdlContact lGroupContact = new SdlContact();
                    // With SingleGroupContact set, contact 1 is loaded and reused. Otherwise a new
                    // contact with ContactID -1, an empty first name and the group name as last
                    // name is saved, once for each room that reaches this branch.
                    if (SdlCache.ActiveVenue.SingleGroupContact)
                    {
                        lGroupContact = new SdlContact(1);
                    }
                    else
                    {
                        lGroupContact.ContactID = -1;
                        lGroupContact.Firstname = string.Empty;
                        lGroupContact.Lastname = pResDetails.GroupName;
                        lGroupContact.Save(pResDetails.ActiveUserID);
                    }

                    // While no reservation has been saved yet, a wizard contact with an ID above 1
                    // replaces the group contact. Normally only the head room gets the real guest
                    // contact and later rooms keep the group contact.
                    if (lFirstReservationID <= 0 && pResDetails.ContactID > 1)
                    {
                        lGroupContact = new SdlContact(pResDetails.ContactID);
                    }

                    lReservation.ContactID = lGroupContact.ContactID;
                    lReservation.Contacts.Add(lGroupContact);

                }

                else
                {
                    SdlContact lContact = new SdlContact(pResDetails.ContactID);
                    lReservation.ContactID = lContact.ContactID;
                    lReservation.Contacts.Add(lContact);
                }

                // Each contact comment is appended on a new line after the contact's display name.
                // It is skipped when the remarks already contain that display name, so a name is
                // added at most once.
                if (lReservation.Contacts != null)
                {
                    String lReservationRemarks = lReservation.Remarks;
                    foreach (SdlContact tmpContact in lReservation.Contacts)
                    {
                        // Trim means comments made only of whitespace are ignored.
                        if (tmpContact.Comment.Trim().Length > 0)
                        {
                            string lContDN = SdlCache.ContactDisplayName(tmpContact);
                            if (!lReservationRemarks.Contains(lContDN))
                            {
                                lReservationRemarks += "\r\n" + lContDN + " " + tmpContact.Comment;
                            }
                        }
                    }
                    lReservation.Remarks = lReservationRemarks;
                }

                // For the first room lCurrentReservationID is still -1, so it is first saved with
                // no folio. Every later room is saved with the head's ID as its folio from the
                // start.
                lReservation.GroupReservationFolio = lCurrentReservationID;
                if (lReservation.Save(pResDetails.ActiveUserID))
                {
                    // The first successful save fixes the head. Both IDs then keep that value for
                    // the rest of the loop.
                    if (lFirstReservationID <= 0)
                    {
                        lFirstReservationID = lReservation.ReservationID;
                        lCurrentReservationID = lReservation.ReservationID;
                    }

                    // The second save writes the head's ID into GroupReservationFolio. For the
                    // head this makes ReservationID equal GroupReservationFolio, which is the rule
                    // ConvertToWaitlist uses to find it. For later rooms the folio already held
                    // this value.
                    if (pResDetails.SelectedRooms.Count > 1)
                    {
                        lReservation.GroupReservationFolio = lCurrentReservationID;
                        if (lReservation.Save(pResDetails.ActiveUserID))
                        {
                            lUpdateFirstReservationFolio = false;
                        }
                    }
                }
                else
                {
                    lUpdateFirstReservationFolio = false;
                }

                // Single room saved: lFirstReservationID > 0, so charging runs. First save failed:
                // the flag is false and lFirstReservationID is still -1, so charging is skipped
                // for that room.
                if (lUpdateFirstReservationFolio || lFirstReservationID > 0)
                {
                    // When the venue forces tax selection, no automatic charging happens here.
                    // Otherwise MessageText is set even if AutomateTransactions does not return
                    // Always.
                    if (!SdlCache.ActiveVenue.ForceTaxSelection)
                    {
                        lRes.MessageText = "Transactions charged.";
                        // This check runs once per loop pass. In a group, ChargeGroupReservations
                        // is called with the head's ID after each room is saved. A single room
                        // charges only its own reservation.
                        if (SdlCache.ActiveVenue.AutomateTransactions(lReservation) == Enums.AutomateTransConsts.Always)
                        {
                            SdhTransactionGenerate lTransGen = new SdhTransactionGenerate(pActiveTerminalID);

                            if (pResDetails.SelectedRooms.Count > 1)
                            {
                                SdhTransactionGenerate lTransGen2 = new SdhTransactionGenerate();
                                lTransGen.ChargeGroupReservations(lFirstReservationID, lReservation.ChargeMaster, pResDetails.ActiveUserID, lReservation.DateArrival);
                            }
                            else
                            {
                                SdhTransactionGenerate lTransGen2 = new SdhTransactionGenerate();
                                lTransGen.ChargeReservation(lReservation, true, lReservation.RateNameID, pResDetails.ActiveUserID, false, pResDetails.NoLongStay);
                            }

                            // The deposit values and the automated correspondence are computed
                            // from the reservation just processed. Both happen only when
                            // automation is Always.
                            CalculateAndSaveNewReserDepositValues(ref lReservation);

                            AutomateWebCorrespondence.DoAutomatedCorrespondence(Enums.AutomatedCorrespondenceType.Reservations, null, lReservation, null, true);
                        }
                    }
                }
            }

            // In a charge-master group, the last room's in-memory ReservationID is set to the
            // folio. This makes the deposit values get calculated for the group head.
            if (lReservation.GroupReservationFolio > 0 && lReservation.ChargeMaster)
            {
                lReservation.ReservationID = lReservation.GroupReservationFolio;
                CalculateAndSaveNewReserDepositValues(ref lReservation);
            }

            // Result is true only if at least one reservation was saved. ID then carries the
            // head's reservation ID.
            lRes.ID = lFirstReservationID > 0 ? lFirstReservationID : -1;
            lRes.Result = lFirstReservationID > 0;

            return lRes;
        }

        public static Boolean SaveWizardReservationTrans(Int32 pResID, String pActiveTerminalID, Structs.NewReservationWizardDetails pResDetails)
        {
            // Loads the reservation by pResID. Automated correspondence is sent before the
            // automation check, so it goes out even when nothing is charged.
            SdhReservation lTmpRes = null;
            bool lResult = false;
            try
            {
                lTmpRes = new SdhReservation(pResID);
                AutomateWebCorrespondence.DoAutomatedCorrespondence(Enums.AutomatedCorrespondenceType.Reservations, null, lTmpRes, null, false);

                if (SdlCache.ActiveVenue.AutomateTransactions(lTmpRes) == Enums.AutomateTransConsts.Always)
                {
                    SdhTransactionGenerate lTransGen = new SdhTransactionGenerate(pActiveTerminalID);

                    // A stored folio marks a group. pResID itself is passed to
                    // ChargeGroupReservations as the group's ID, together with the loaded
                    // reservation's charge-master flag and arrival date.
                    if (lTmpRes.GroupReservationFolio > 0)
                    {
                        SdhTransactionGenerate lTransGen2 = new SdhTransactionGenerate();
                        lTransGen.ChargeGroupReservations(pResID, lTmpRes.ChargeMaster, pResDetails.ActiveUserID, lTmpRes.DateArrival);

                        // lResult becomes true only after a charge call returns, so true means
                        // charging actually ran.
                        lResult = true;
                    }
                    else
                    {
                        SdhTransactionGenerate lTransGen2 = new SdhTransactionGenerate();
                        lTransGen.ChargeReservation(lTmpRes, true, lTmpRes.RateNameID, pResDetails.ActiveUserID, false, pResDetails.NoLongStay);

                        lResult = true;

                    }
                }

                return lResult;
            }
            catch (Exception)
            {
                // Any exception, from loading, correspondence or charging, is swallowed. Because
                // lResult is set true only after the last call that can fail, this path returns
                // false.
                return lResult;
            }
        }

        /// <summary>
        /// Convert Reservation To Waitlist from New Reservation Wizard 
        /// </summary>
        /// <param name="pReservationID">The reservation ID to be converted to waitlist</param>
        /// <param name="pEntireGroup">Set true if all reservations in the group need to be converted to waitlist </param>
        /// <param name="pActiveUserID">Active user's ID</param>
        /// <returns>boolean result of operation</returns>
        public static Boolean ConvertToWaitlist(Int32 pReservationID, Boolean pEntireGroup, Int32 pActiveUserID)
        {
            // Builds one waitlist quote and cancels the reservations it replaces. Nothing is
            // cancelled unless the quote saves.
            try
            {
                Boolean lResult = false;

                List<SdhReservation> lReservationList = new List<SdhReservation>();
                SdhReservation lOldReservation = new SdhReservation(pReservationID);

                // The whole group is fetched only when the reservation actually belongs to one,
                // that is when its folio is positive. Otherwise only the given reservation is
                // converted.
                if (pEntireGroup && lOldReservation.GroupReservationFolio > 0)
                {
                    lReservationList = SdhGroupReservation.GetGroupResers(lOldReservation.GroupReservationFolio);
                }
                else
                {
                    lReservationList.Add(lOldReservation);    // Convert a single reservation to a waitlist quote
                }

                SdhQuote lWaitlistQuote = new SdhQuote();
                lWaitlistQuote.AccProducts = new List<SdhQuote.SdhQuoteProduct>();

                foreach (SdhReservation lRes in lReservationList)
                {
                    // For example, with a group made of head 100 (folio 100) and members 101 and
                    // 102, the header fields come from 100 and the quote gets three products. With
                    // a single reservation, Count < 2 makes it fill the header.
                    if (lRes.ReservationID == lRes.GroupReservationFolio || lReservationList.Count < 2)
                    {
                        // The following section fills in the quotation details when converting a reservation to waitlist, when an entire
                        // reservation group is not selected. Only the underlying reservation will have the contact and accommodation 
                        // information.
                        lWaitlistQuote.AccomArrivalDateTime = lRes.DateArrival;
                        lWaitlistQuote.AccomDepartureDateTime = lRes.DateDeparture;
                        lWaitlistQuote.AccomRemarks = lRes.Remarks;
                        lWaitlistQuote.ContactID = lRes.ContactID;
                        lWaitlistQuote.CustomRateID = lRes.CustomRateID;
                        lWaitlistQuote.GroupName = lRes.GroupName;
                        lWaitlistQuote.IsWaitlist = true;
                        lWaitlistQuote.OtherAccID = lRes.OtherAccID;
                        lWaitlistQuote.RateNameID = lRes.RateNameID;
                        lWaitlistQuote.ReferralID = lRes.ReferalID;
                        lWaitlistQuote.UserID = lRes.UserID;
                        lWaitlistQuote.BookedByContactID = lRes.BookedByContactID;
                        lWaitlistQuote.AccomArrivalDateTime = lRes.DateArrival;
                        lWaitlistQuote.AccomIs24Hours = lRes.Is24Hours;
                        lWaitlistQuote.IsActive = lRes.IsActive;
                        lWaitlistQuote.ConfArrivalDateTime = DateTime.Now.Date; //we need to fill this value with something, seeing as SQL doesn't accept null
                        lWaitlistQuote.ConfDepartureDateTime = DateTime.Now.Date;   //similar to the above
                        lWaitlistQuote.DateArrival = lRes.DateArrival;
                        lWaitlistQuote.DateDeparture = lRes.DateDeparture;
                    }

                    // Each reservation in the list becomes one quote product carrying its guest
                    // counts, dates, product and rate IDs.
                    SdhQuote.SdhQuoteProduct lAccProduct = new SdhQuote.SdhQuoteProduct();

                    lAccProduct.Adults = lRes.Adults;
                    lAccProduct.ArrivalDate = lRes.DateArrival;
                    lAccProduct.Child1 = lRes.Child1;
                    lAccProduct.Child2 = lRes.Child2;
                    lAccProduct.Child3 = lRes.Child3;
                    lAccProduct.DepartureDate = lRes.DateDeparture;
                    lAccProduct.ProductID = lRes.ProductID;

                    // Per-day rates are copied into new ReservationRates objects. A null list
                    // leaves the product's rates unset.
                    if (lRes.ReservationRates != null)
                    {
                        lAccProduct.ReservationRates = new List<ReservationRates>();

                        foreach (ReservationRates lResRate in lRes.ReservationRates)
                        {
                            lAccProduct.ReservationRates.Add(new ReservationRates
                            {
                                Adults = lResRate.Adults,
                                Child1 = lResRate.Child1,
                                Child2 = lResRate.Child2,
                                Child3 = lResRate.Child3,
                                CustomRateID = lResRate.CustomRateID,
                                Date = lResRate.Date,
                                RateName = lResRate.RateName,
                                RateNameID = lResRate.RateNameID
                            });
                        }

                    }
                    lAccProduct.RateNameID = lRes.RateNameID;
                    lAccProduct.CustomRateNameID = lRes.CustomRateID;

                    lWaitlistQuote.AccProducts.Add(lAccProduct);
                }

                // The quote is saved before any reservation is touched. The QuoteID read from it
                // afterwards links the moved transactions and appears in the activity log.
                lResult = lWaitlistQuote.Save();

                if (lResult)
                {
                    foreach (SdhReservation lNewReservation in lReservationList)
                    {
                        // Group members, and any reservation whose folio differs from its own ID,
                        // are cancelled here. The head is skipped and handled after this loop. For
                        // example, a stand-alone reservation with folio -1 is cancelled in this
                        // loop.
                        if (lNewReservation.ReservationID != lNewReservation.GroupReservationFolio)
                        {
                            lNewReservation.IsActive = false;
                            lNewReservation.CancelDate = DateTime.Now;
                            lNewReservation.CancelReason = "Converted to waitlist";
                            lNewReservation.CancelByUserID = pActiveUserID;

                            // If saving the cancelled reservation fails, its transactions are left
                            // untouched and nothing is logged for it.
                            if (lNewReservation.Save(pActiveUserID))
                            {
                                List<SdhTransaction> lResTrans = SdhTransaction.GetSingleResTrans(lNewReservation.ReservationID);

                                if (lResTrans != null)
                                {
                                    foreach (SdhTransaction lTmpTran in lResTrans)
                                    {

                                        // Levy transactions, and those created from another
                                        // transaction's levy, are not copied to the quote. All
                                        // transactions are still cancelled below.
                                        if (lTmpTran.LevyID <= 0 && lTmpTran.LevySource_TransactionID <= 0)
                                        {
                                            lTmpTran.InsertQuote(DateTime.Now, lTmpTran.AccountID, lWaitlistQuote.QuoteID, pActiveUserID);
                                        }
                                    }
                                }


                                // Cancellation happens after the transactions have been copied
                                // onto the quote.
                                SdhTransaction.CancelAllTransactions(lNewReservation.ReservationID, false, "Converted to waitlist", pActiveUserID, false);
                                // The message always names the reservation passed in,
                                // lOldReservation. It is logged against each cancelled
                                // reservation.
                                SdlActivityLog.AddActivity(@"User converted reservation #" + lOldReservation.ReservationID.ToString() + " to waitlist #" + lWaitlistQuote.QuoteID.ToString(),
                                    Enums.ActivityCategory.Reservation, lNewReservation.ReservationID, pActiveUserID);
                            }
                        }
                    }

                    // The head is found by ReservationID == GroupReservationFolio. FirstOrDefault
                    // gives null when the list has no head, for example a single stand-alone
                    // reservation.
                    SdhReservation lGroupReservation = lReservationList.Where(R => R.GroupReservationFolio == R.ReservationID).FirstOrDefault();

                    if (lGroupReservation != null && lGroupReservation.ReservationID > 0)
                    {
                        lGroupReservation.IsActive = false;
                        lGroupReservation.CancelDate = DateTime.Now;
                        lGroupReservation.CancelReason = "Converted to waitlist";
                        lGroupReservation.CancelByUserID = pActiveUserID;

                        if (lGroupReservation.Save(pActiveUserID))
                        {
                            List<SdhTransaction> lResTrans = SdhTransaction.GetSingleResTrans(lGroupReservation.ReservationID);
                            if (lResTrans != null)
                            {
                                foreach (SdhTransaction lTmpTran in lResTrans)
                                {
                                    // Unlike the member loop, every transaction of the head is
                                    // copied to the quote, levy transactions included.
                                    lTmpTran.InsertQuote(DateTime.Now, lTmpTran.AccountID, lWaitlistQuote.QuoteID, pActiveUserID);
                                }
                            }

                            SdhTransaction.CancelAllTransactions(lGroupReservation.ReservationID, false, "Converted to waitlist", pActiveUserID, false);
                            SdlActivityLog.AddActivity(@"User Converted Reservation " + lOldReservation.ReservationID.ToString() + "to waitlist " +
                                                       lWaitlistQuote.QuoteID.ToString(),
                                                    Enums.ActivityCategory.Reservation, lGroupReservation.ReservationID, pActiveUserID);
                        }
                    }
                }
                return lResult;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown wrapped with the original as inner exception. Steps
                // already saved before the failure are not undone here.
                throw new Exception("Could not convert reservation to waitlist", ex);
            }
        }

        /// <summary>
        /// Sums this reservation's accommodation and package charges per effective date and returns
        /// those totals. When the charged total differs from what the stored per-day prices
        /// produce, it rewrites the prices so they match and saves them.
        /// </summary>
        public List<RateInfo> SetCRSRateDetails()
        {
            bool LIsProductFound = false;
            decimal LTotalAmount = 0;
            decimal LCalculatedTotalAmount = 0;
            // noOfNights counts calendar dates only, so times of day are ignored. A same-day stay
            // is counted as one day, so the divisions further down always have a non-zero divisor.
            decimal noOfNights = Math.Max(1, (mDateDeparture.Date - mDateArrival.Date).Days);
            List<RateInfo> LRateInfo = new List<RateInfo>();
            List<SdhTransaction> LTransactionInfo = null;

            //Get Transactions for the reservation
            LTransactionInfo = SdhTransaction.GetSingleResTrans(mReservationID);

            //Calculate the total Sales.
            if (LTransactionInfo != null)
            {
                foreach (SdhTransaction LTran in LTransactionInfo)
                {
                    // Transactions that originally belonged to another reservation are excluded.
                    // Only those with no original reservation, or originally this one, are
                    // counted.
                    if (LTran.OriginalReservationID <= 0 || LTran.OriginalReservationID == mReservationID)
                    {
                        // Accommodation lines and package lines are treated the same way. Both add
                        // to the total and to the per-date list.
                        if (LTran.ProductID > 0 && SdhProducts.IsAccommodation(LTran.ProductID))
                        {
                            LIsProductFound = true;
                            LTotalAmount += LTran.Amount;

                            // For acccommodation we need to see if there is a rate change for this particular day. The rate structure will be modified with this change.
                            bool lDateFound = false;

                            // Entries are matched on the exact DateEffective value, time of day
                            // included. A matching entry is updated, removed and re-added at the
                            // end. For example, 1 Mar 500, 2 Mar 500 and then 1 Mar 50 give the
                            // list 2 Mar 500, 1 Mar 550.
                            for (int i = 0; i < LRateInfo.Count; i++)
                            {
                                if (LRateInfo[i].EffectiveDate == LTran.DateEffective)
                                {
                                    RateInfo rInfo = new RateInfo();

                                    rInfo = LRateInfo[i];
                                    rInfo.AmountAfterTax += LTran.Amount;
                                    LRateInfo.Remove(LRateInfo[i]);
                                    LRateInfo.Add(rInfo);

                                    lDateFound = true;
                                    break;
                                }
                            }


                            if (!lDateFound)
                            {
                                RateInfo rInfo = new RateInfo();
                                rInfo.AmountAfterTax = LTran.Amount;
                                rInfo.EffectiveDate = LTran.DateEffective;
                                LRateInfo.Add(rInfo);
                            }
                        }
                        else if (LTran.PackageID > 0)
                        {
                            LIsProductFound = true;
                            LTotalAmount += LTran.Amount;
                            // If its an pacakge, we should insert the rate found into the LRateInfo structure.
                            // Find the matching existing date and insert if available. 
                            bool lDateFound = false;

                            // Package amounts are merged into the same per-date list as
                            // accommodation amounts, using the same remove-and-re-add step.
                            for (int i = 0; i < LRateInfo.Count; i++)
                            {
                                if (LRateInfo[i].EffectiveDate == LTran.DateEffective)
                                {
                                    RateInfo rInfo = new RateInfo();

                                    rInfo = LRateInfo[i];
                                    rInfo.AmountAfterTax += LTran.Amount;
                                    LRateInfo.Remove(LRateInfo[i]);
                                    LRateInfo.Add(rInfo);

                                    lDateFound = true;
                                    break;
                                }
                            }


                            if (!lDateFound)
                            {
                                RateInfo rInfo = new RateInfo();
                                rInfo.AmountAfterTax = LTran.Amount;
                                rInfo.EffectiveDate = LTran.DateEffective;
                                LRateInfo.Add(rInfo);
                            }
                        }
                    }
                }
            }


            // Without any accommodation or package transaction, no price is changed and the
            // returned list is empty.
            if (LIsProductFound)
            {
                // Start to match to the reservation rates
                if (mPricePerDayUnit > 0)
                {
                    LCalculatedTotalAmount += mPricePerDayUnit * noOfNights;
                }
                else
                {
                    // Only the adult price matching the adult count applies. For example, 2 adults
                    // at a sharing price of 250 over 3 nights give 2 × 250 × 3 = 1500.
                    if (mAdults == 1 && mPricePerDaySingle > 0)
                    {
                        LCalculatedTotalAmount += mAdults * mPricePerDaySingle * noOfNights;
                    }

                    if (mAdults == 2 && mPricePerDaySharing > 0)
                    {
                        LCalculatedTotalAmount += mAdults * mPricePerDaySharing * noOfNights;
                    }

                    if (mAdults >= 3 && mPricePerDayExtraAdult > 0)
                    {
                        LCalculatedTotalAmount += mAdults * mPricePerDayExtraAdult * noOfNights;
                    }

                    // Child prices are added per child per night. They apply only when no unit
                    // price is set.
                    LCalculatedTotalAmount += Child1 * mPricePerDayChild1 * noOfNights;
                    LCalculatedTotalAmount += Child2 * mPricePerDayChild2 * noOfNights;
                    LCalculatedTotalAmount += Child3 * mPricePerDayChild3 * noOfNights;

                }

                // The comparison is exact, so any decimal difference triggers the rewrite and the
                // save.
                if (LTotalAmount != LCalculatedTotalAmount) // Lets see what has to be updated.
                {
                    // Nothing charged: every price is cleared and the reservation is marked as a
                    // no-charge unit price.
                    if (LTotalAmount == 0)
                    {
                        mPricePerDayUnit = 0;
                        mPricePerDaySingle = 0;
                        mPricePerDaySharing = 0;
                        mPricePerDayExtraAdult = 0;

                        mPricePerDayChild1 = 0;
                        mPricePerDayChild2 = 0;
                        mPricePerDayChild3 = 0;

                        mNoChargeSingleAdult = false;
                        mNoChargeSharingAdult = false;
                        mNoChargeExtraAdult = false;
                        mNoChargeUnitPrice = true;
                        mNoChargeChild1 = false;
                        mNoChargeChild2 = false;
                        mNoChargeChild3 = false;
                    }
                    else if (mChild1 + mChild2 + mChild3 > 0) // Assumption that Kids' price is set on unit
                    {
                        mPricePerDayUnit = LTotalAmount / noOfNights;
                        mPricePerDaySingle = 0;
                        mPricePerDaySharing = 0;
                        mPricePerDayExtraAdult = 0;

                        mPricePerDayChild1 = 0;
                        mPricePerDayChild2 = 0;
                        mPricePerDayChild3 = 0;
                    }
                    else
                    {
                        // The per-day amount is split by adult count. For example, 1800 charged
                        // over 3 nights for 2 adults gives sharing 1800 / 3 / 2 = 300, and 2 × 300
                        // × 3 reproduces 1800. With zero adults the adult prices are left as they
                        // were.
                        if (mAdults == 1)
                        {
                            mPricePerDaySingle = LTotalAmount / noOfNights;
                            mPricePerDaySharing = 0;
                            mPricePerDayExtraAdult = 0;
                        }
                        else if (mAdults == 2)
                        {
                            mPricePerDaySharing = (LTotalAmount / noOfNights) / mAdults;
                            mPricePerDaySingle = 0;
                            mPricePerDayExtraAdult = 0;
                        }
                        else if (mAdults >= 3)
                        {
                            mPricePerDayExtraAdult = (LTotalAmount / noOfNights) / mAdults;
                            mPricePerDaySingle = 0;
                            mPricePerDaySharing = 0;
                        }

                        mPricePerDayUnit = 0;

                        mPricePerDayChild1 = 0;
                        mPricePerDayChild2 = 0;
                        mPricePerDayChild3 = 0;

                        mNoChargeSingleAdult = false;
                        mNoChargeSharingAdult = false;
                        mNoChargeExtraAdult = false;
                        mNoChargeUnitPrice = false;
                        mNoChargeChild1 = false;
                        mNoChargeChild2 = false;
                        mNoChargeChild3 = false;
                    }

                    // The fields on the object are updated before saveCRSRateDetails runs. If the
                    // save throws, the object still holds the new values.
                    mAccommodationTotal = LTotalAmount;
                    saveCRSRateDetails();
                }
            }

            return LRateInfo;

        }

        /// <summary>
        /// Update VCCChargedAmount for a reservation
        /// </summary>
        /// <param name="pResID">The reservation to be updated</param>
        /// <param name="pAmount">Amount to be incremented in VCCChargedAmount for the reservation</param>
        /// <returns></returns>
        public static bool UpdateFromMotoPayment(Int32 pResID, decimal pAmount)
        {
            // Non-positive IDs return false without touching the database.
            if (pResID <= 0)
            {
                return false;
            }

            Boolean lResult = false;

            try
            {
                // ABS makes a negative amount increase the total too, and a NULL column counts as
                // 0. For example, NULL plus -150 stores 150.
                String lSQL = @"UPDATE SdReservations SET VCCChargedAmount = (ISNULL(VCCChargedAmount, 0) + ABS(@Amount)) WHERE ReservationID=@ReservationID";

                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
                {
                    lDB.CreateCommand(lSQL);
                    lDB.AddParameter("@Amount", DbType.Currency, pAmount, ParameterDirection.Input);
                    lDB.AddParameter("@ReservationID", DbType.Int32, pResID, ParameterDirection.Input);
                    // True only when a row with that ReservationID was updated.
                    lResult = lDB.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                // The error is written to the log and then rethrown wrapped with a fixed message.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                throw new Exception("Could not update the reservations VCCChargedAmount", ex);
            }

            return lResult;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Writes the rate fields computed by SetCRSRateDetails. Prices go in as parameters, while
        /// the NoCharge flags are built into the SQL text through SQLBoolean. The affected row
        /// count is not checked.
        /// </summary>
        private void saveCRSRateDetails()
        {
            string lSql = "";

            try
            {
                lSql = "UPDATE SdReservations SET " +
                        "PricePerdayChild1 =@PricePerdayChild1" +
                        ",PricePerdayChild2 =@PricePerdayChild2" +
                        ",PricePerdayChild3 =@PricePerdayChild3" +
                        ",PricePerdaySingle =@PricePerdaySingle" +
                        ",PricePerDaySharing=@PricePerDaySharing" +
                        ",PricePerdayExtraAdult =@PricePerdayExtraAdult" +
                        ",PricePerdayUnit =@PricePerdayUnit" +
                        ",AccomodationTotal =@AccomodationTotal" +
                        ",NoChargeChild1=" + DatabaseHandler.SQLBoolean(mNoChargeChild1) +
                        ",NoChargeChild2=" + DatabaseHandler.SQLBoolean(mNoChargeChild2) +
                        ",NoChargeChild3=" + DatabaseHandler.SQLBoolean(mNoChargeChild3) +
                        ",NoChargeSingleAdult=" + DatabaseHandler.SQLBoolean(mNoChargeSingleAdult) +
                        ",NoChargeSharingAdult=" + DatabaseHandler.SQLBoolean(mNoChargeSharingAdult) +
                        ",NoChargeExtraAdult=" + DatabaseHandler.SQLBoolean(mNoChargeExtraAdult) +
                        ",NoChargeUnitPrice=" + DatabaseHandler.SQLBoolean(mNoChargeUnitPrice) +
                        " WHERE ReservationID=@ReservationID";

                using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
                {
                    lDB.CreateCommand(lSql);
                    lDB.AddParameter("@PricePerdayChild1", DbType.Decimal, mPricePerDayChild1, ParameterDirection.Input);
                    lDB.AddParameter("@PricePerdayChild2", DbType.Decimal, mPricePerDayChild2, ParameterDirection.Input);
                    lDB.AddParameter("@PricePerdayChild3", DbType.Decimal, mPricePerDayChild3, ParameterDirection.Input);
                    lDB.AddParameter("@PricePerdaySingle", DbType.Decimal, mPricePerDaySingle, ParameterDirection.Input);
                    lDB.AddParameter("@PricePerDaySharing", DbType.Decimal, mPricePerDaySharing, ParameterDirection.Input);
                    lDB.AddParameter("@PricePerdayExtraAdult", DbType.Decimal, mPricePerDayExtraAdult, ParameterDirection.Input);
                    lDB.AddParameter("@PricePerdayUnit", DbType.Decimal, mPricePerDayUnit, ParameterDirection.Input);
                    lDB.AddParameter("@AccomodationTotal", DbType.Decimal, mAccommodationTotal, ParameterDirection.Input);
                    lDB.AddParameter("@ReservationID", DbType.Int32, mReservationID, ParameterDirection.Input);
                    lDB.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not update the rate details", ex);
            }
        }

        /// <summary>
        /// Returns true for an unsaved reservation (ID &lt;= 0), or when any listed field differs
        /// from the OriginalClass snapshot. Dates are compared by calendar day, so a change of time
        /// alone does not count. A null snapshot returns false.
        /// </summary>
        private bool willChangeAvailability(Int32 pOldReservationID)
        {
            if (pOldReservationID <= 0)
                return true;

            var lOld = this.OriginalClass;
            try
            {
                if (lOld != null)
                {
                    if (lOld.Adults != this.Adults) { return true; }
                    if (lOld.Child1 != this.Child1) { return true; }
                    if (lOld.Child2 != this.Child2) { return true; }
                    if (lOld.Child3 != this.Child3) { return true; }
                    if (lOld.ProductID != this.ProductID) { return true; }
                    if (lOld.OtherAccID != this.OtherAccID) { return true; }
                    if (lOld.AgentID != this.AgentID) { return true; }
                    if (lOld.RateNameID != this.RateNameID) { return true; }
                    if (lOld.ReservationStatusID != this.ReservationStatusID) { return true; }
                    if (lOld.DateArrival.Date != this.DateArrival.Date) { return true; }
                    if (lOld.DateDeparture.Date != this.DateDeparture.Date) { return true; }
                    if (lOld.NoShow != this.NoShow) { return true; }
                    if (lOld.IsActive != this.IsActive) { return true; }
                    if (lOld.Is24Hours != this.Is24Hours) { return true; }
                    if (lOld.IsTempStorage != this.IsTempStorage) { return true; }
                    if (lOld.GroupReservationFolio != this.GroupReservationFolio) { return true; }
                    if (lOld.GroupName != this.GroupName) { return true; }
                }
            }
            catch { throw; }
            return false;
        }

        #endregion

        /// <summary>
        /// Picks a confirmation template from group membership and agent, fills it, saves it as a
        /// PDF, emails it, and logs it as correspondence. The document is also recorded as the
        /// reservation's emailed confirmation.
        /// </summary>
        public static void doAutoConfirmDocuments(SdhReservation pRes, int pActiveUserID, int pTranID)
        {
            if (pRes == null)
            {
                return;
            }

            Structs.DocumentWithVariables lDocVariables = new Structs.DocumentWithVariables();

            // Folio > 0 selects the group templates, and AgentID > 0 or < 0 selects company or
            // guest. Company documents use PaymentContactID and guest documents use ContactID. An
            // AgentID of exactly 0 matches no branch, so lDocVariables keeps its
            // parameterless-constructor values.
            if (pRes.GroupReservationFolio > 0 && pRes.AgentID > 0)
            {
                lDocVariables = new Structs.DocumentWithVariables()
                {
                    HTMLDocID = SdlCache.ActiveVenue.ConfirmGroupCompanyDocumentID,
                    ReservationID = pRes.ReservationID,
                    ContactID = pRes.PaymentContactID,
                    AccountID = pRes.AgentID,
                    InvoiceID = -1,
                    ActiveUserID = pActiveUserID,
                    HTMLDocType = Enums.HTMLDocType.Custom,
                    InvoiceType = Enums.InvoiceType.Custom,
                    UseGroupPax = true,
                    Email = true,
                    TranID = pTranID
                    ,
                    EndDate = DateTime.Now
                };
            }
            else if (pRes.GroupReservationFolio > 0 && pRes.AgentID < 0)
            {
                lDocVariables = new Structs.DocumentWithVariables()
                {
                    HTMLDocID = SdlCache.ActiveVenue.ConfirmGroupGuestDocumentID,
                    ReservationID = pRes.ReservationID,
                    ContactID = pRes.ContactID,
                    AccountID = pRes.AgentID,
                    InvoiceID = -1,
                    ActiveUserID = pActiveUserID,
                    HTMLDocType = Enums.HTMLDocType.Custom,
                    InvoiceType = Enums.InvoiceType.Custom,
                    UseGroupPax = true,
                    Email = true,
                    TranID = pTranID
                    ,
                    EndDate = DateTime.Now
                };
            }
            else if (pRes.GroupReservationFolio <= 0 && pRes.AgentID > 0)
            {
                lDocVariables = new Structs.DocumentWithVariables()
                {
                    HTMLDocID = SdlCache.ActiveVenue.ConfirmCompanyDocumentID,
                    ReservationID = pRes.ReservationID,
                    ContactID = pRes.PaymentContactID,
                    AccountID = pRes.AgentID,
                    InvoiceID = -1,
                    ActiveUserID = pActiveUserID,
                    HTMLDocType = Enums.HTMLDocType.Custom,
                    InvoiceType = Enums.InvoiceType.Custom,
                    UseGroupPax = true,
                    Email = true,
                    TranID = pTranID
                    ,
                    EndDate = DateTime.Now
                };
            }
            else if (pRes.GroupReservationFolio <= 0 && pRes.AgentID < 0)
            {
                lDocVariables = new Structs.DocumentWithVariables()
                {
                    HTMLDocID = SdlCache.ActiveVenue.ConfirmGuestDocumentID,
                    ReservationID = pRes.ReservationID,
                    ContactID = pRes.ContactID,
                    AccountID = pRes.AgentID,
                    InvoiceID = -1,
                    ActiveUserID = pActiveUserID,
                    HTMLDocType = Enums.HTMLDocType.Custom,
                    InvoiceType = Enums.InvoiceType.Custom,
                    UseGroupPax = true,
                    Email = true,
                    TranID = pTranID
                    ,
                    EndDate = DateTime.Now
                };
            }

            // Handle the sending of the email if account is present, otherwise just grab the contacts email and go from there.
            if (lDocVariables.AccountID > 0)
            {
                string email = "";
                // With an account and a payment contact, the document goes only to the account
                // contact whose ContactID matches PaymentContactID. If none matches, nothing is
                // sent, but the document is still recorded as emailed.
                if (pRes.PaymentContactID > 0)
                {
                    List<Structs.AccountContactDetails> accContacts = GarletorAccount.GetContactDetails(lDocVariables.AccountID);
                    // Built before the loop so UpdateEmailedHTMLDocFields below always has a
                    // document. A matching contact gets a freshly built one.
                    SdhHTMLDoc doc = new SdhHTMLDoc(lDocVariables.HTMLDocID);
                    SdhReservation.GetDocumentWithVariables(ref doc, lDocVariables, pActiveUserID);

                    foreach (Structs.AccountContactDetails acd in accContacts)
                    {
                        if (acd.ContactID == pRes.PaymentContactID)
                        {
                            doc = new SdhHTMLDoc(lDocVariables.HTMLDocID);
                            SdhReservation.GetDocumentWithVariables(ref doc, lDocVariables, pActiveUserID);
                            email = acd.ContactEmail;
                            BelraBex.SdhReservation.SendHtmlDocEmail(pActiveUserID, acd.ContactEmail, doc);
                            List<string> lToEmails = new List<string>();
                            lToEmails.Add(acd.ContactEmail);
                            ReservationsCorrespondenceLog.AddCorrospondenceLog(lDocVariables.ReservationID, pActiveUserID, doc.Name, Enums.CorrespondenceMethod.Automatic, doc.HTMLBody, lToEmails);
                            break;
                        }
                    }

                    SdhHTMLDoc.UpdateEmailedHTMLDocFields(-1, pRes.ReservationID, lDocVariables.HTMLDocType, Enums.UpdateDocsFieldsEnums.Confirmation, pActiveUserID, doc);
                }
                else if (string.IsNullOrEmpty(email))
                {
                    string accountEmail = "";
                    string cell = "";
                    GarletorAccount.GetAccountEmailCell(lDocVariables.AccountID, out accountEmail, out cell);
                    SdhHTMLDoc doc = new SdhHTMLDoc(lDocVariables.HTMLDocID);
                    SdhReservation.GetDocumentWithVariables(ref doc, lDocVariables, pActiveUserID);
                    BelraBex.SdhReservation.SendHtmlDocEmail(pActiveUserID, accountEmail, doc);
                    List<string> lToEmails = new List<string>();
                    lToEmails.Add(accountEmail);
                    ReservationsCorrespondenceLog.AddCorrospondenceLog(lDocVariables.ReservationID, pActiveUserID, doc.Name, Enums.CorrespondenceMethod.Automatic, doc.HTMLBody, lToEmails);
                    SdhHTMLDoc.UpdateEmailedHTMLDocFields(-1, pRes.ReservationID, lDocVariables.HTMLDocType, Enums.UpdateDocsFieldsEnums.Confirmation, pActiveUserID, doc);
                }
            }
            else
            {
                // Without an account, the email goes to the contact's address. If that address is
                // empty, SendHtmlDocEmail only writes a log entry, but the correspondence log and
                // the emailed-document flag are still written.
                string email = SdlContact.GetContactEmail(lDocVariables.ContactID);
                SdhHTMLDoc doc = new SdhHTMLDoc(lDocVariables.HTMLDocID);
                SdhReservation.GetDocumentWithVariables(ref doc, lDocVariables, pActiveUserID);
                BelraBex.SdhReservation.SendHtmlDocEmail(pActiveUserID, email, doc);
                List<string> lToEmails = new List<string>();
                lToEmails.Add(email);
                ReservationsCorrespondenceLog.AddCorrospondenceLog(lDocVariables.ReservationID, pActiveUserID, doc.Name, Enums.CorrespondenceMethod.Automatic, doc.HTMLBody, lToEmails);
                SdhHTMLDoc.UpdateEmailedHTMLDocFields(-1, pRes.ReservationID, lDocVariables.HTMLDocType, Enums.UpdateDocsFieldsEnums.Confirmation, pActiveUserID, doc);
            }
        }

        /// <summary>
        /// Sends the filled HTML document as the body of an email to one address. Success or
        /// failure is only written to the automation log, never returned to the caller.
        /// </summary>
        private static void SendHtmlDocEmail(int pActiveUserID, string pContactEmail, SdhHTMLDoc pDoc)
        {
            // A null or empty address is logged and ignored without an exception. An address made
            // only of spaces passes this check and is trimmed to empty below.
            if (string.IsNullOrEmpty(pContactEmail))
            {
                SBase.Utils.WriteLog("No email address", SBase.Utils.LogType.Automation);
                return;
            }

            Structs.Email lMail = new Structs.Email();
            lMail.TO = new string[] { pContactEmail.Trim() }.ToList();
            lMail.Body = pDoc.HTMLBody;
            // The subject is the venue name and the document name joined by " - ", for example
            // "Lodge - Booking Confirmation".
            lMail.Subject = SdlCache.ActiveVenue.Name + " - " + pDoc.Name;

            SBase.Utils.WriteLog("Busy Sending Email to : " + lMail.TO[0], SBase.Utils.LogType.Automation);
            if (BelraBex.SdlMapiEmail.SendServer(lMail))
            {
                SBase.Utils.WriteLog("Email Sent Successfully", SBase.Utils.LogType.Automation);
            }
            else
            {
                SBase.Utils.WriteLog("Email Could not be sent", SBase.Utils.LogType.Automation);
            }
        }

        /// <summary>
        /// Fills the document's variables according to its type, then saves it as a PDF. Returns
        /// the same document object it received by ref.
        /// </summary>
        private static SdhHTMLDoc GetDocumentWithVariables(ref SdhHTMLDoc doc, Structs.DocumentWithVariables pDocVariables, int pActiveUserId)
        {
            try
            {
                // Statement types also pass StatementType and EndDate, and payment receipts pass
                // TranID. Every other type goes through AddVariables. All four templates set up in
                // doAutoConfirmDocuments use Custom and therefore reach AddVariables.
                if (pDocVariables.HTMLDocType == Enums.HTMLDocType.GuestStatement ||
                    pDocVariables.HTMLDocType == Enums.HTMLDocType.CompanyStatement)
                {
                    doc.AddStatementVariables(pDocVariables.HTMLDocID, pDocVariables.ReservationID, pDocVariables.ContactID, pDocVariables.AccountID, pDocVariables.InvoiceID, pActiveUserId,
                        pDocVariables.HTMLDocType, pDocVariables.InvoiceType, pDocVariables.UseGroupPax, pDocVariables.Email, pDocVariables.StatementType, pDocVariables.EndDate);
                }
                else if (pDocVariables.HTMLDocType == Enums.HTMLDocType.PaymentReceipt)
                {
                    doc.AddPaymentVariables(pDocVariables.HTMLDocID, pDocVariables.ReservationID, pDocVariables.ContactID, pDocVariables.AccountID, pDocVariables.InvoiceID, pActiveUserId,
                        pDocVariables.HTMLDocType, pDocVariables.InvoiceType, pDocVariables.UseGroupPax, pDocVariables.Email, pDocVariables.TranID);
                }
                else
                {
                    doc.AddVariables(pDocVariables.HTMLDocID, pDocVariables.ReservationID, pDocVariables.ContactID, pDocVariables.AccountID, pDocVariables.InvoiceID, pActiveUserId,
                        pDocVariables.HTMLDocType, pDocVariables.InvoiceType, pDocVariables.UseGroupPax, pDocVariables.Email);
                }

                // The PDF is saved only after the variables are filled in, and only if no step
                // before it threw.
                BelraBex.SdhHTMLDoc.SaveToPDF(doc, pDocVariables.ContactID, pDocVariables.AccountID, pDocVariables.ReservationID, false, false, false);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed. The caller still gets the document,
                // possibly only partly filled, and goes on to send it.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
            }

            return doc;
        }
    }



}
