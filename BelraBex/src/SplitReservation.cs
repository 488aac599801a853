/*
 * Splits one reservation in two at a date taken from a chosen alternative room. GetSplitRoomsList
 * offers the other active, visible room products at the active venue; the caller marks an item
 * Selected and passes the list to Split. Split clones the master reservation for that room and
 * period, shortens the master so it departs when the clone arrives, and puts both in a group. It
 * then calls doTrans to move accommodation charges, their levies and other charges onto the right
 * folio. Balances are refreshed afterwards on a background task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelraBex
{
    public class SplitReservation
    {
        /// <summary>
        /// Describes one candidate room for a split. Split reads only Selected, ProductID,
        /// DateArrival and DateDeparture.
        /// </summary>
        public struct ResSplitRoomItem
        {
            public bool Selected;
            public int ProductID;
            public string ProductName;
            public string ProductDescription;
            public string ProductTypeName;
            public DateTime DateArrival;
            public DateTime DateDeparture;
        }

        /// <summary>
        /// Records a reservation created by Split, with its stay dates and room, so doTrans can
        /// match accommodation charges to it.
        /// </summary>
        public struct NewResSplitDetails
        {
            public int ResID;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public int ProductID;
        }

        /// <summary>
        /// Builds one item per active, non-hidden product at the active venue whose type is a room
        /// type, excluding pProductID. Each item proposes arrival on the day after pDateArrival and
        /// departure on pDateDeparture, both without time: a stay from day 10 to day 14 yields
        /// items running from day 11 to day 14. Returns an empty list when either product cache is
        /// null.
        /// </summary>
        public static List<ResSplitRoomItem> GetSplitRoomsList(int pProductID, DateTime pDateArrival, DateTime pDateDeparture)
        {
            List<ResSplitRoomItem> rooms = new List<ResSplitRoomItem>();
            if (SdlCache.Products == null || SdlCache.ProductTypes == null)
            {
                return rooms;
            }

            foreach (SdhProduct product in SdlCache.Products)
            {
                if ((product.IsActive) && (!product.IsHidden) && (product.VenueID == SdlCache.ActiveVenue.VenueID))
                {
                    foreach (SdhProductType producttype in SdlCache.ProductTypes)
                    {
                        if ((producttype.ProductTypeID == product.ProductTypeID) && (producttype.ProductTypeType == Enums.ProductTypes.Room) && (pProductID != product.ProductID))
                        {
                            ResSplitRoomItem room = new ResSplitRoomItem();
                            room.Selected = false;
                            room.ProductID = product.ProductID;
                            room.ProductTypeName = producttype.Name;
                            room.ProductName = product.Name;
                            room.ProductDescription = product.Description;
                            room.DateArrival = pDateArrival.AddDays(1).Date;
                            room.DateDeparture = pDateDeparture.Date;
                            rooms.Add(room);
                            // Stops at the first matching type, so each product is added at most
                            // once.
                            break;
                        }
                    }
                }
            }
            return rooms;          
        }

        /// <summary>
        /// Result is true once a new reservation has been saved, even if grouping, the master save
        /// or the charge moves after it do not succeed. ID is always pReservationID, and
        /// MessageText carries any missing-rate list returned by doTrans.
        /// </summary>
        public static Structs.ResponseStruct Split(List<ResSplitRoomItem> pSelectedRooms, int pReservationID, bool pApplyTargetRate, bool pUseLongStay, int pActiveUserID, string pActiveTerminalNo)
        {
            Structs.ResponseStruct response = new Structs.ResponseStruct();
            response.Result = false;
            response.ID = -1;
            response.CaptionText = "";
            response.MessageText = "";

            SdhReservation masterRes = new SdhReservation(pReservationID);
            masterRes.ForceLongStayRule = pUseLongStay;

            SdhTransactionGenerate transGenerate = new SdhTransactionGenerate(pActiveTerminalNo);
            decimal transAmount = transGenerate.GetReservationRateAmount(masterRes);
            // The master's rate total is recalculated and stored in the database before anything
            // is cloned.
            SdhReservation.ChangeRateTotal(pReservationID, transAmount);

            bool newSplit = false;
            bool splitSuccess = false;
            string messageText = String.Empty;
            List<NewResSplitDetails> newReservationsSplitList = new List<NewResSplitDetails>();

            NewResSplitDetails sd = new NewResSplitDetails();
            //Create new reservations for each selected room item...
            List<int> reserIDs = new List<int>();

            SdhReservation newRes = null;
            int stat;
            // A master status of 0 is copied as 0; any other status becomes Confirmed for the new
            // reservation.
            stat = masterRes.ReservationStatusID == 0 ? masterRes.ReservationStatusID : (int)Enums.ReservationStatusConsts.Confirmed;


            // Every path through a selected item ends in break, so only the first Selected item is
            // processed and at most one reservation is created per call.
            for (int i = 0; i < pSelectedRooms.Count; i++)
            {
                if (pSelectedRooms[i].Selected)
                {
                    newRes = masterRes.Clone();
                    newRes.ReservationStatusID = stat;
                    newRes.ProductID = pSelectedRooms[i].ProductID;
                    newRes.DateArrival = pSelectedRooms[i].DateArrival;
                    newRes.DateDeparture = pSelectedRooms[i].DateDeparture;

                    // The new part must start after the master's arrival, otherwise nothing is
                    // created. With the master staying from day 10 to day 14, an item arriving on
                    // day 10 stops here, while day 12 creates a reservation for day 12 to day 14.
                    if (newRes.DateArrival.Date <= masterRes.DateArrival.Date)
                    {
                        break;
                    }
                    //Add into the group if there is a group Id...
                    if (masterRes.GroupReservationFolio > 0)
                    {
                        newRes.GroupName = masterRes.GroupName;
                        newRes.GroupReservationFolio = masterRes.GroupReservationFolio;
                        newRes.ChargeMaster = masterRes.ChargeMaster;
                    }
                    // The clone points back at the master. Its ReservationID and CRSFolio are set
                    // to -1 before Save, and the ReservationID read after Save is used as the new
                    // reservation's ID.
                    newRes.Split_ReservationID = masterRes.ReservationID;
                    newRes.ReservationID = -1;
                    newRes.CRSFolio = -1;
                    if (newRes.Save(pActiveUserID) == false)
                    {
                        break;
                    }
                    newSplit = true;
                    reserIDs.Add(newRes.ReservationID);
                    sd = new NewResSplitDetails();
                    sd.ResID = newRes.ReservationID;
                    sd.DateArrival = newRes.DateArrival;
                    sd.DateDeparture = newRes.DateDeparture;
                    sd.ProductID = newRes.ProductID;
                    newReservationsSplitList.Add(sd);
                    transAmount = transGenerate.GetReservationRateAmount(newRes);
                    SdhReservation.ChangeRateTotal(newRes.ReservationID, transAmount);

                    if (splitSuccess == false)
                    {
                        //Update the orginal reservation info...
                        masterRes.DateDeparture = newRes.DateArrival;
                        // The master now departs when the new part arrives (day 12 in the example)
                        // and its rate total is recalculated for the shorter stay. These changes
                        // stay in memory until masterRes.Save below, which runs only if the group
                        // is created.
                        masterRes.RateTotal = transGenerate.GetReservationRateAmount(masterRes);
                    }
                    splitSuccess = true;
                    break;
                }
            }

            //Log an activity
            if (splitSuccess)
            {
                SdlActivityLog.AddActivity("User split the reservation", Enums.ActivityCategory.Reservation, masterRes.ReservationID, pActiveUserID);


                //Update the new reservation transaction folio and comments...            
                if (reserIDs.Count > 0)
                {
                    // The pair joins the master's existing group; otherwise a group is formed,
                    // keyed by the new reservation's ID and named after the master contact's last
                    // name.
                    int resid = masterRes.GroupReservationFolio > 0 ? masterRes.GroupReservationFolio : reserIDs[reserIDs.Count-1];
                    string grpnm = masterRes.GroupReservationFolio > 0 ? masterRes.GroupName : SdlContact.getContact(masterRes.ContactID).Lastname;
                    if (SdhGroupReservation.CreateNewSplitGroup(reserIDs, resid, grpnm))
                    {
                        masterRes.GroupName = grpnm;
                        masterRes.GroupReservationFolio = resid;
                        masterRes.ChargeMaster = (masterRes.GroupReservationFolio > 0) ? masterRes.ChargeMaster : true;
                        // Master and new reservation now reference each other through
                        // Split_ReservationID.
                        masterRes.Split_ReservationID = newRes.ReservationID;
                        if (masterRes.Save(pActiveUserID))
                        {
                            // doTrans runs only after the master is saved, because it reads the
                            // shortened departure and group fields from masterRes. The master's ID
                            // is then added so its balance is refreshed too.
                            messageText = doTrans(masterRes, newReservationsSplitList, pActiveUserID, pActiveTerminalNo, pApplyTargetRate, (masterRes.GroupReservationFolio > 0));
                            reserIDs.Add(masterRes.ReservationID);
                        }
                    }
                }
            }

            // Split returns without waiting for this task; an empty reserIDs list makes it do
            // nothing. balance and totalbalance start at zero and are passed by ref through every
            // call.
            Task.Run(() =>
            {

                decimal balance = 0;
                decimal totalbalance = 0;
                foreach (int resid in reserIDs)
                {
                    SdhTransaction.UpdateBalances(resid, ref balance, ref totalbalance);
                }
            });



            return new Structs.ResponseStruct() { Result = newSplit, ID = pReservationID, CaptionText = "", MessageText = messageText };
        }

        //Update the new reservation transaction folio and comments...            
        private static string doTrans(SdhReservation pRes, List<NewResSplitDetails> pNewResers, int pActiveUserID, string pActiveTerminalNo, bool pApplyTargetRate, bool pIsGroup)
        {
            // Moves the master's charges after a split. Accommodation charges dated outside the
            // master's new stay take the new reservation's ID as original reservation, plus its
            // room and room description. Their folio becomes the group folio when the master is
            // charge master in a group, or otherwise the new reservation. Levy lines follow their
            // charge, and non-accommodation charges move to the group folio when the master is
            // charge master. Returns the missing-rate message from the rate step, or an empty
            // string.
            string errorMessage = string.Empty;
            SdhTransaction t = new SdhTransaction(Enums.TransactionTypes.Income);
            List<SdhTransaction> resTransList = null;
            bool producttypechanged = false;

            // Loads the transactions of the master's group; only those whose ReservationID or
            // OriginalReservationID is the master are handled below.
            resTransList = SdhTransaction.GetResGroupTrans(pRes.ReservationID, false);
            if (resTransList != null)
            {
                foreach (SdhTransaction rt in resTransList)
                {
                    if ((rt.ReservationID == pRes.ReservationID) || ( rt.OriginalReservationID == pRes.ReservationID))
                    {
                        if (SdlCache.IsAccommodation(rt.ProductID))
                        {
                            foreach (NewResSplitDetails sd in pNewResers)
                            {
                                if (rt.DateEffective.Date >= sd.DateArrival.Date || rt.DateEffective.Date < sd.DateDeparture.Date)
                                {
                                    // Dates before the master's arrival, or on or after its new
                                    // departure, belong to the new part. With the master now
                                    // staying from day 10 to day 12, charges dated day 12 and day
                                    // 13 move to the new reservation.
                                    if (rt.DateEffective.Date < pRes.DateArrival.Date || rt.DateEffective.Date >= pRes.DateDeparture.Date)
                                    {
                                        rt.OriginalReservationID = sd.ResID;
                                        if (rt.ProductID > 0)
                                        {
                                            rt.ProductID = sd.ProductID;
                                            rt.Comments = SdhProducts.GetProductDescription(sd.ProductID);
                                            SdhTransaction.UpdateID(SdhTransaction.UpdateType.Product, rt.TransactionID, rt.ProductID, rt.OriginalReservationID);
                                        }
                                    }
                                    else if (pIsGroup && pRes.ChargeMaster == false)
                                    {
                                        // In a group where the master is not charge master, a
                                        // night still inside the master's stay keeps its folio,
                                        // and the next split detail is tried.
                                        continue;
                                    }
                                    if (pIsGroup)
                                    {
                                        rt.ReservationID = pRes.ChargeMaster ? pRes.GroupReservationFolio : sd.ResID;
                                   }
                                    else
                                    {
                                        rt.ReservationID = sd.ResID;
                                    }
                                    SdhTransaction.UpdateID(SdhTransaction.UpdateType.Folio, rt.TransactionID, rt.ReservationID, rt.OriginalReservationID);
                                    if (rt.ProductID > 0)
                                    {
                                        // For charges with a product, levy lines linked by
                                        // LevySource_TransactionID take the charge's folio and
                                        // original reservation, and their comment names the levy
                                        // and the new room.
                                        foreach (SdhTransaction lt in resTransList)
                                        {
                                            if (lt.LevySource_TransactionID == rt.TransactionID)
                                            {
                                                lt.ReservationID = rt.ReservationID;
                                                lt.OriginalReservationID = rt.OriginalReservationID;
                                                lt.Comments = SdhLevies.GetLevyDescription(lt.LevyID) + " (" + SdlCache.GetProduct(rt.ProductID).Name + ")";
                                                lt.EditTransaction("Room was split", pActiveUserID); 
                                            }
                                        }
                                    }
                                    // Compares the master's room type with the new room's. The
                                    // flag is overwritten for each handled charge, so the last one
                                    // decides.
                                    producttypechanged = SdhProducts.GetProductTypeID(pRes.ProductID) != SdhProducts.GetProductTypeID(sd.ProductID);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Moves the charge to the group folio when the master pays for the
                            // group, is not itself the group folio, and the charge is not already
                            // there. The previous folio is kept in OriginalReservationID.
                            if (pRes.ChargeMaster && pRes.ReservationID != pRes.GroupReservationFolio && rt.ReservationID != pRes.GroupReservationFolio)
                            {
                                rt.OriginalReservationID = rt.ReservationID;
                                rt.ReservationID = pRes.GroupReservationFolio;
                                SdhTransaction.UpdateID(SdhTransaction.UpdateType.Folio, rt.TransactionID, rt.ReservationID, rt.OriginalReservationID);
                            }
                        }
                    }
                }
            }

            bool applytargetrate = false;
            if (producttypechanged == true)
            {
                applytargetrate = pApplyTargetRate;
            }
            // Charges are regenerated only for grouped reservations whose venue automates
            // transactions Always, and only when the room type changed and the caller asked for
            // target rates.
            if ((SdlCache.ActiveVenue.AutomateTransactions(pRes) == Enums.AutomateTransConsts.Always) && (pRes.GroupReservationFolio > 0))
            {
                SdhTransactionGenerate tg = new SdhTransactionGenerate(pActiveTerminalNo);
                if (applytargetrate)
                {
                    if (SdhTransaction.ReverseAccom(pRes, "Room was split", pActiveUserID))
                    {
                        // Accommodation is reversed first, then the group is recharged, passing
                        // the master's arrival date. The new charge list replaces resTransList
                        // only if the reversal succeeded.
                        resTransList = tg.ChargeGroupReservations(pRes.GroupReservationFolio, pRes.ChargeMaster, pActiveUserID, pRes.DateArrival);
                    }
                    if (pRes.ResTypeID != (int)Enums.ReservationTypes.DayVisit)
                    {
                        if (resTransList != null)
                        {
                            bool resetRack = false;
                            string rateMessage = "No rate has been defined for the following:\n";
                            for (int i = 0; i < resTransList.Count; i++)
                            {
                                // A zero amount marks a night with no defined rate. Each such
                                // charge adds a line with its date in dd MMMM yyyy form, product
                                // name and description, separated by " - ".
                                if (resTransList[i].Amount == 0)
                                {
                                    resetRack = true;
                                    rateMessage += "\n" + resTransList[i].DateEffective.ToString("dd MMMM yyyy") + " - " + SdhProducts.GetProductName(resTransList[i].ProductID) + " - " + SdhProducts.GetProductDescription(resTransList[i].ProductID);
                                }
                            }
                            if (resetRack)
                            {
                                errorMessage = rateMessage;
                            }
                        }
                    }
                }
            }
            return errorMessage;
        }
    }
}
