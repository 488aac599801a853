/*
 * Computes reservation balances and totals from the SdTransactions table, stores balances back on
 * reservations, and loads or cancels a reservation's transactions. The balance entry points all
 * call calcReservationBalance. It sums guest rows (no AccountID) and account rows separately for
 * one reservation, a group or a conference. It then adds debtor allocations, fetched on a second
 * thread, to the account side. The other Calc methods each run one SUM query limited to the active
 * venue and to rows that are not cancelled, and can drop account-billed rows. Many methods wrap
 * failures in a generic Exception that keeps the original as its inner exception.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public partial class SdhTransaction
    {
        #region Public Methods

        /// <summary>
        /// Loads full transaction objects for a list of IDs in one query. A null or empty list
        /// returns an empty list without touching the database. For IDs [3, 7] the filter becomes
        /// "WHERE TransactionID IN(3, 7)"; duplicate IDs only repeat inside the IN list.
        /// </summary>
        public static List<SdhTransaction> GetTransactions(List<int> pTranIDs)
        {
            if (pTranIDs == null || pTranIDs.Count <= 0)
            {
                return new List<SdhTransaction>();
            }
            List<SdhTransaction> lRes = new List<SdhTransaction>();
            try
            {
                string lSQL = "WHERE TransactionID IN(" + string.Join(", ", pTranIDs.Select(x => x.ToString()).ToArray()) + ")";
                // A throwaway Income instance is created only so the instance method
                // LoadTransactions can be called; its own fields play no part in the filter.
                SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income);
                lRes = lTran.LoadTransactions(lSQL,0,null);
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Transactions", ex);
            }
            return lRes;
        }
        /// <summary>
        /// Recalculates a single reservation's guest and account balances, returns them through the
        /// ref parameters and writes them to BalanceGuest and BalanceCompany on SdReservations. The
        /// account figure includes debtor allocations, because calcReservationBalance adds them.
        /// </summary>
        public static void UpdateBalances(int pReservationID, ref Decimal pGuestBalance, ref Decimal pAccountBalance)
        {
            string lSQL = "";
            Decimal lGuestBalance = 0;
            Decimal lAccountBalance = 0;

            // The outputs are zeroed first, so when MayCalculateBalance is false the caller gets 0
            // for both and the stored balances are left unchanged.
            pGuestBalance = 0;
            pAccountBalance = 0;

            if (!MayCalculateBalance)
            {
                return;
            }

            CalcReservationBalance(pReservationID, ref pGuestBalance, ref pAccountBalance);
            lGuestBalance = pGuestBalance;
            lAccountBalance = pAccountBalance;
            // Only the reservation ID is put into the SQL text; the two balances are passed as
            // Currency parameters.
            lSQL = "UPDATE SdReservations SET BalanceGuest=@BalanceGuest,BalanceCompany=@BalanceCompany WHERE ReservationID=" + pReservationID.ToString();
            using (IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
            {
                lDB.CreateCommand(lSQL, null);
                lDB.AddParameter("@BalanceGuest", DbType.Currency, lGuestBalance, ParameterDirection.Input);
                lDB.AddParameter("@BalanceCompany", DbType.Currency, lAccountBalance, ParameterDirection.Input);
                lDB.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Appends the receipt number in parentheses to this transaction's comment in the database.
        /// For example, Comments "Deposit" with receipt 42 becomes "Deposit (42)". Only the stored
        /// row changes; mComments in memory keeps its old text.
        /// </summary>
        private void updateReceiptID(int pReceiptID)
        {
            string lSQL = "";

            // Tables.SQLString turns the combined comment into the SQL literal for the Comments
            // column of SdTransactions.
            lSQL = "UPDATE SdTransactions SET Comments=" + Tables.SQLString("SdTransactions", "Comments", this.mComments + " (" + pReceiptID.ToString() + ")", true) + " WHERE TransactionID=" + mTransactionID.ToString();
            using (IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
            {
                lDB.CreateCommand(lSQL, null);
                lDB.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Returns the levy as a percentage of this transaction's amount. With mAmount 200 and
        /// TomsaPercentage 15, the result is 200 * 15 / 100 = 30. A percentage of zero or below
        /// gives 0.
        /// </summary>
        private Decimal calcTomsaLevy(SdlVenueInfo pActiveVenue)
        {
            Decimal lPercentVal = 0;

            if (pActiveVenue.TomsaPercentage > 0)
            {
                lPercentVal = this.mAmount * (Decimal)pActiveVenue.TomsaPercentage;
                lPercentVal = lPercentVal / 100;
            }
            return lPercentVal;
        }
        private Decimal calcTomsaLevyIncluded(SdlVenueInfo pActiveVenue)
        {
            Decimal lPercentVal = 0;
            
            if (pActiveVenue.TomsaPercentage > 0)
            {
                lPercentVal = this.mAmount / (100 + (Decimal)pActiveVenue.TomsaPercentage );
            }
            return lPercentVal;
        }
        /// <summary>
        /// Returns guest plus account balance summed over every reservation whose
        /// Group_ReservationID equals the given ID. The three group methods each run the full
        /// calculation, so a caller that needs both parts should call CalcReservationBalance with
        /// pIsGroup true once instead.
        /// </summary>
        static public Decimal CalcBalanceOnGroup(int pGroupResID)
        {
            Decimal lGuestBalance = 0;
            Decimal lCompanyBalance = 0;

            if (pGroupResID <= 0)
            {
                return 0;
            }
            calcReservationBalance(pGroupResID, ref lGuestBalance, ref lCompanyBalance, true,false);
            return lGuestBalance + lCompanyBalance;
        }
        /// <summary>
        /// Same group scope as CalcBalanceOnGroup, but returns only the guest part, which is
        /// transactions with no AccountID.
        /// </summary>
        static public Decimal CalcBalanceGuestOnGroup(int pGroupResID)
        {
            Decimal lGuestBalance = 0;
            Decimal lCompanyBalance = 0;

            if (pGroupResID <= 0)
            {
                return 0;
            }
            calcReservationBalance(pGroupResID, ref lGuestBalance, ref lCompanyBalance, true,false);
            return lGuestBalance;
        }
        /// <summary>
        /// Same group scope, but returns only the account part, which is account-billed
        /// transactions plus debtor allocations.
        /// </summary>
        static public Decimal CalcBalanceCompanyOnGroup(int pGroupResID)
        {
            Decimal lGuestBalance = 0;
            Decimal lCompanyBalance = 0;

            if (pGroupResID <= 0)
            {
                return 0;
            }
            calcReservationBalance(pGroupResID, ref lGuestBalance, ref lCompanyBalance, true,false);
            return lCompanyBalance;
        }
        /// <summary>
        /// Total balance for one reservation. This is the guest sum plus the account sum, and the
        /// account sum includes debtor allocations. An ID of zero or below returns 0 without a
        /// query.
        /// </summary>
        static public Decimal CalcReservationBalance(int pResID)
        {
            if (pResID <= 0)
            {
                return 0;
            }
            Decimal lGuestBalance = 0;
            Decimal lCompanyBalance = 0;

            calcReservationBalance(pResID, ref lGuestBalance, ref lCompanyBalance, false,false);
            return lGuestBalance + lCompanyBalance;
        }
        /// <summary>
        /// Function to calculate a reservation's contact or account balance as well as the total balance
        /// </summary>
        /// <param name="pResID">The ID of the reservation to be calculated</param>
        /// <param name="pContactID">The contact ID to restrict the calculatation to</param>
        /// <param name="pAccountID">The account ID to restrict the calculation to</param>
        /// <param name="pReturnContactBalance">If set to true it will calculate and return the contact balance, if false it will return the account balance</param>
        /// <returns></returns>
        static public Decimal CalcReservationContactAccountBalance(int pResID, int pContactID, int pAccountID, bool pReturnContactBalance)
        {
            // At least one of contact or account must be positive. Otherwise the method returns 0
            // rather than an unrestricted balance.
            if (pResID <= 0 || (pContactID <= 0 && pAccountID <= 0))
            {
                return 0;
            }
            Decimal lGuestBalance = 0;
            Decimal lCompanyBalance = 0;

            // The contact ID limits only the guest sum and the account ID limits only the account
            // sum. If only a contact is given, the account side still covers every account-billed
            // row, plus debtor allocations.
            calcReservationBalance(pResID, ref lGuestBalance, ref lCompanyBalance, false,false, pContactID, pAccountID);

            return pReturnContactBalance ? lGuestBalance : lCompanyBalance;
        }
        /// <summary>
        /// Builds a display line "bill-to : currency-symbol amount", with the amount given to two
        /// decimals using the current culture's separator. The bill-to name comes from the agent
        /// account if there is one, otherwise from the contact, otherwise a fixed "No contact
        /// specified" text.
        /// </summary>
        static public string GetReservationRatePrice(int pResID, string ActiveTerminalID)
        {
            var lRetStr = "";

            if (pResID <= 0) return lRetStr;
            
            var lRes = new SdhReservation(pResID);
            var lTran = new SdhTransactionGenerate(ActiveTerminalID);
            // The rate total is worked out afresh and set only on this in-memory reservation;
            // nothing is saved.
            lRes.RateTotal = lTran.GetReservationRateAmount(lRes);

            decimal lAmount = lRes.RateTotal;
            // When the reservation is itself the group folio and is the charge master, the whole
            // group's rate amount is shown instead of its own rate.
            if (lRes.GroupReservationFolio > 0 && lRes.ReservationID == lRes.GroupReservationFolio && lRes.ChargeMaster)
            {
                lAmount = SdhTransactionGenerate.GetGroupRateAmount(lRes.ReservationID);
            }

            string lBillTo = "No contact specified";
            if (lRes.AgentID > 0)
            {
                lBillTo = GarletorAccount.GetName(lRes.AgentID);
            }
            else
                if (lRes.ContactID > 0)
                {
                    lBillTo = SdlCache.ContactDisplayName(SdlContact.getContact(lRes.ContactID));
                }
            lRetStr = lBillTo + " : " +
                SdlCache.ActiveVenue.CurrencySymbol +
                " " + lAmount.ToString("0.00");

            return lRetStr;
        }
        /// <summary>
        /// Public wrapper that fills both balances through ref. With pIsGroup true, the sum covers
        /// every reservation whose Group_ReservationID is pReservationID.
        /// </summary>
        static public void CalcReservationBalance(int pReservationID, ref Decimal pGuestBalance, ref Decimal pAccountBalance, bool pIsGroup = false)
        {
            calcReservationBalance(pReservationID, ref pGuestBalance, ref pAccountBalance, pIsGroup, false);
        }
        /// <summary>
        /// Returns guest, account and total in one struct, for a single reservation only. The total
        /// is the plain sum of the other two.
        /// </summary>
        static public Structs.ReservationBalances CalcReservationBalances(int pReservationID)
        {
            decimal lGuestBalance = 0;
            decimal lAccountBalance = 0;
            calcReservationBalance(pReservationID, ref lGuestBalance, ref lAccountBalance, false, false);
            Structs.ReservationBalances lResult = new Structs.ReservationBalances();
            lResult.GuestBalance = lGuestBalance;
            lResult.AccountBalance = lAccountBalance;
            lResult.TotalBalance = lGuestBalance + lAccountBalance;
            return lResult;
        }
        /// <summary>
        /// Conference scope: sums over reservations whose Conf_ReservationID is the given ID and
        /// that are flagged IsConference or IsConfRoom.
        /// </summary>
        static public void CalcReservationBalanceOnConf(int pReservationID, ref Decimal pGuestBalance, ref Decimal pAccountBalance)
        {
            calcReservationBalance(pReservationID, ref pGuestBalance, ref pAccountBalance, false, true);
        }
        /// <summary>
        /// Core balance query. isConf takes precedence over isGroup; with both false only the given
        /// reservation is summed. pContactID and pAccountID of -1 mean no restriction. Both outputs
        /// are reset to 0 before any early return or query.
        /// </summary>
        static private void calcReservationBalance(int pReservationID, ref Decimal pGuestBalance, ref Decimal pAccountBalance, bool isGroup, bool isConf, int pContactID = -1, int pAccountID = -1)
        {
            string lSQL = "";
            string lSQLGuest = "";
            string lSQLCompany = "";
            Decimal lDebtorValue = 0;

            pGuestBalance = 0;
            pAccountBalance = 0;

            if (pReservationID <= 0)
            {
                return;
            }
            try
            {
                // Debtor allocations are fetched on a separate thread while the SQL below is built
                // and run. The result is read only after Join, so lDebtorValue is complete before
                // it is added.
                System.Threading.Thread lThread = new System.Threading.Thread(() =>
                {
                    lDebtorValue = SdhDebtor.GetDebtorAlloctions(pReservationID);
                });
                lThread.Start();

                // Each amount is rounded to two decimals before summing. For example, two rows of
                // 1.005 add up to 1.01 + 1.01 = 2.02, not a rounded 2.01.
                lSQLGuest += "SELECT SUM(ROUND(SdTransactions.Amount,2)) FROM SdTransactions";
                lSQLGuest += " INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID";
                if (isConf)
                {
                    lSQLGuest += " WHERE SdReservations.Conf_ReservationID=" + pReservationID.ToString() + " AND (IsConference=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " OR IsConfRoom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ")";
                }
                else
                    if (isGroup)
                    {
                        lSQLGuest += " WHERE SdReservations.Group_ReservationID=" + pReservationID.ToString();
                    }
                    else
                    {
                        lSQLGuest += " WHERE SdTransactions.ReservationID=" + pReservationID.ToString();
                    }
                // Guest rows are those with no AccountID. Cancelled rows (Cancel_TransactionID
                // set) are left out of both sums.
                lSQLGuest += " AND SdTransactions.VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() + " AND SdTransactions.AccountID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL";
                if (pContactID > 0)
                    lSQLGuest += " AND SdTransactions.ContactID=" +pContactID;

                lSQLCompany += "SELECT SUM(ROUND(SdTransactions.Amount,2)) FROM SdTransactions";
                lSQLCompany += " INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID";
                if (isConf)
                {
                    lSQLCompany += " WHERE SdReservations.Conf_ReservationID=" + pReservationID.ToString() + " AND (IsConference=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " OR IsConfRoom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ")";
                }
                else
                    if (isGroup)
                    {
                        lSQLCompany += " WHERE SdReservations.Group_ReservationID=" + pReservationID.ToString();
                    }
                    else 
                    {
                        lSQLCompany += " WHERE SdTransactions.ReservationID=" + pReservationID.ToString();
                    }
                // For the account side, a positive pAccountID limits the sum to that one account.
                // Otherwise any row with an AccountID is counted.
                lSQLCompany += " AND SdTransactions.VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() + " AND " + (pAccountID > 0 ? "SdTransactions.AccountID=" + SBase.Utils.SQLSetIdStr(pAccountID) : "SdTransactions.AccountID IS NOT NULL") + " AND SdTransactions.Cancel_TransactionID IS NULL";
                // Both sums are evaluated as uncorrelated subqueries inside one SELECT, so every
                // returned row carries the same two values. The outer FROM returns one row per
                // transaction of pReservationID itself, and only the first row is read.
                lSQL = "SELECT (" + lSQLGuest + ") AS resBalance,(" + lSQLCompany + ") AS accBalance FROM SdTransactions WHERE SdTransactions.ReservationID=" + pReservationID.ToString();
                using (IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQL, null);
                    lDB.SetCommandTimeout(0);
                    using (DbDataReader lDR = lDB.ExecuteReader())
                    {
                        // If no row comes back, both balances stay zero; debtor allocations are
                        // still added to the account side below.
                        if (lDR.Read())
                        {
                            pGuestBalance = lDB.SQLGetDecimal(lDR, 0);
                            pAccountBalance = lDB.SQLGetDecimal(lDR, 1);
                        }
                    }                    
                }
                //End Thread
                lThread.Join();
                // Debtor allocations count toward the account balance only, never toward the guest
                // balance.
                pAccountBalance = pAccountBalance + lDebtorValue;
            }
            catch (Exception ex)
            {
                // The error is logged here and then wrapped and rethrown, so callers still see the
                // failure.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Exception);
                throw new Exception("Could not calculate balance", ex);
            }
        }
        /// <summary>
        /// Sums non-cancelled charge rows, meaning rows with a product or a levy, for one
        /// reservation at the active venue. With pAll false, account-billed rows are left out. A
        /// NULL sum (no matching rows) yields 0.
        /// </summary>
        static public Decimal CalcChargesOnReservation(int pReservationID, bool pAll)
        {
            object lObjValue = null;
            string lSQL = "";
            decimal lCalcAmount = 0;

            if (pReservationID <= 0)
            {
                return 0;
            }
            try
            {
                lSQL = "SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=" + pReservationID.ToString() + " AND VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() + " AND Cancel_TransactionID IS NULL AND (ProductID IS NOT NULL OR LevyID IS NOT NULL)";
                if (!pAll)
                {
                    lSQL += " AND AccountID IS NULL";
                }
                using (IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQL, null);
                    lObjValue = lDB.ExecuteScalar();

                    // Only update the Account total if it has a value  
                    if (lObjValue != null && lObjValue != DBNull.Value)
                    {
                        // The SUM result is unboxed straight to decimal, so this relies on the
                        // Amount column coming back as a decimal type.
                        lCalcAmount = (decimal)lObjValue;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not calculate balance", ex);
            }
            return lCalcAmount;
        }
        /// <summary>
        /// Estimates what a reservation's stay-related charges come to after its departure date
        /// changes from pOldDateDepart to pRes.DateDeparture. It adds the freshly generated charges
        /// to the stored charges in the new date range that the new set does not replace. The total
        /// is converted to the reservation's currency if that differs from the venue's.
        /// </summary>
        static public decimal CalcStayChangeNewAmount(SdhReservation pRes, DateTime pOldDateDepart)
        {
            decimal lNewAmount = 0;
            string lSQL = "";
            if (pRes.ReservationID <= 0)
            {
                return 0;
            }
            try
            {
                string lWhereClauseForIncludie = "";
                string lWhereClauseForRate = "";

                SdhTransactionGenerate lNewTrans;
                List<SdhTransaction> lCalcAmounts;
                lNewTrans = new SdhTransactionGenerate();
                // The positional arguments for ChargeReservation are passed as given; this method
                // only reads the returned list and does not save it here.
                lCalcAmounts = lNewTrans.ChargeReservation(pRes, false, pRes.RateNameID, -1, true, false);
                //Get New
                for (int x = 0; x < lCalcAmounts.Count; x++)
                {
                    // Only package and accommodation products, and all levies, count from the new
                    // charges. Each adds Amount * Quantity, so 2 nights at 500 add 1000.
                    if (lCalcAmounts[x].ProductID > 0)
                    {
                        if (lCalcAmounts[x].PackageID > 0 || SdlCache.IsAccommodation(lCalcAmounts[x].ProductID))
                        {
                            lNewAmount = lNewAmount + (lCalcAmounts[x].Amount * lCalcAmounts[x].Quantity);
                        }
                    }
                    if (lCalcAmounts[x].LevyID > 0)
                    {
                        lNewAmount = lNewAmount + (lCalcAmounts[x].Amount * lCalcAmounts[x].Quantity);
                    }
                }
                int channelPropID;
                // Fee policies come from the channel property linked to the reservation's channel,
                // venue and product type. If no channel property is found, no policy names are
                // added and only package, room-use and levy rows are read back below.
                if (SdlCache.PMS2WEB.GetChannelPropertyID(pRes.ChannelID, SdlCache.ActiveVenue.VenueID, string.Empty, SdlCache.getProductTypeID(pRes.ProductID), out channelPropID))
                {
                    List<SdlFeePolicies> feePolicies = SdlFeePolicies.LoadAll(channelPropID);
                    if (!SdlCache.ListIsNullOrEmpty(feePolicies))
                    {
                        // Positive when the stay was extended, zero or negative when departure is
                        // the same or earlier.
                        int lOldDays = pRes.DateDeparture.Subtract(pOldDateDepart).Days;
                        for (int fpIdx = 0; fpIdx < feePolicies.Count; fpIdx++)
                        {
                            // Only inclusive policies are used. Their names become the
                            // product-name list that lets matching stored products count as stay
                            // charges.
                            if (feePolicies[fpIdx].Type.ToLower() == "inclusive")
                            {
                                // Single quotes are doubled so that the name can sit inside a
                                // quoted SQL literal.
                                string lPolicyName = (feePolicies[fpIdx].Name ?? "").Replace("'", "''");
                                switch (feePolicies[fpIdx].ChargeFrequency.ToLower())
                                {
                                    case "per person per night":
                                        if (!string.IsNullOrEmpty(lWhereClauseForIncludie))
                                        {
                                            lWhereClauseForIncludie += " , ";
                                        }
                                        lWhereClauseForIncludie += "'" + lPolicyName + "'";
                                        break;
                                    case "per room per night":
                                        if (!string.IsNullOrEmpty(lWhereClauseForIncludie))
                                        {
                                            lWhereClauseForIncludie += " , ";
                                        }
                                        lWhereClauseForIncludie += "'" + lPolicyName + "'";
                                        break;
                                    // Per-stay fees also go into the pro-rate list when the stay
                                    // did not grow. Those products are scaled by the new length
                                    // over the old length instead of being charged in full.
                                    case "per person per stay":
                                    case "per stay":
                                        if (!string.IsNullOrEmpty(lWhereClauseForIncludie))
                                        {
                                            lWhereClauseForIncludie += " , ";
                                        }
                                        lWhereClauseForIncludie += "'" + lPolicyName + "'";
                                        if (lOldDays <= 0)
                                        {
                                            if (!string.IsNullOrEmpty(lWhereClauseForRate))
                                            {
                                                lWhereClauseForRate += " , ";
                                            }
                                            lWhereClauseForRate += "'" + lPolicyName + "'";
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
                //Get Old same products
                int lOldLength = pOldDateDepart.Subtract(pRes.DateArrival).Days;
                int lNewLength = pRes.DateDeparture.Subtract(pRes.DateArrival).Days;
                
                string lDecStatement = "Amount";
                
                // Scaling applies only when the stay got shorter and the old length is not zero,
                // which also avoids dividing by zero. For an old stay of 4 nights cut to 3,
                // matching per-stay products are multiplied by 3/4 = 0.75. The factor is written
                // with the invariant culture so the SQL always gets a dot as decimal separator.
                if (!string.IsNullOrEmpty(lWhereClauseForRate) && lNewLength < lOldLength && lOldLength != 0)
                {
                    lDecStatement = "(CASE WHEN (SdTransactions.ProductID IN (SELECT SdlProducts.ProductID FROM SdlProducts WITH (NOLOCK) WHERE SdlProducts.Name IN (" + lWhereClauseForRate + "))) THEN ((Amount*" + (Convert.ToDecimal(lNewLength) / Convert.ToDecimal(lOldLength)).ToString(CultureInfo.InvariantCulture) + ")) ELSE (Amount) END)";
                }

                // Stored rows are counted when they are not cancelled, fall between the arrival
                // and the new departure (departure day excluded), and are one of the following.
                // The first is a package product or a room-use product type. The second is a
                // product named by an inclusive fee policy. The third is a levy whose rate-name
                // link is not OnlyOnRate, matched on RateNameID or, if that is null, on
                // Package_RateNameID.
                lSQL = "SELECT (" + lDecStatement + "),DateEffective,ProductID,LevyID FROM SdTransactions WHERE ReservationID=" + pRes.ReservationID.ToString() + " AND VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() + " AND Cancel_TransactionID IS NULL AND ((ProductID IS NOT NULL AND ((Package_RateNameID IS NOT NULL) OR ((SELECT SdlProductTypes.ProductTypeType FROM SdlProducts WITH (NOLOCK) INNER JOIN SdlProductTypes WITH (NOLOCK) ON SdlProducts.ProductTypeID = SdlProductTypes.ProductTypeID WHERE SdlProducts.ProductID = SdTransactions.ProductID) = " + ((int)Enums.ProductTypeTypes.UseRooms).ToString() + ")" + (string.IsNullOrEmpty(lWhereClauseForIncludie) ? "" : " OR (SdTransactions.ProductID IN (SELECT SdlProducts.ProductID FROM SdlProducts WITH (NOLOCK) WHERE SdlProducts.Name IN (" + lWhereClauseForIncludie + ")))") + ")) OR ((SdTransactions.LevyID IS NOT NULL) AND (SdTransactions.LevyID IN (SELECT X.LevyID FROM SxRateNameLevy X WHERE X.LevyRateType <> " + ((int)Enums.eLevyRateTypes.OnlyOnRate).ToString() + " AND X.RateNameID = ISNULL(SdTransactions.RateNameID,SdTransactions.Package_RateNameID))))) AND SdTransactions.DateEffective >= @Arrival AND SdTransactions.DateEffective < @Depart;";
                using (IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQL, null);
                    lDB.AddParameter("@Arrival", DbType.DateTime, pRes.DateArrival, ParameterDirection.Input);
                    lDB.AddParameter("@Depart", DbType.DateTime, pRes.DateDeparture, ParameterDirection.Input);
                    using (DbDataReader lDR = lDB.ExecuteReader())
                    {
                        while (lDR.Read())
                        {
                            //check if charge is on new list
                            if (!SdlCache.ListIsNullOrEmpty(lCalcAmounts))
                            {
                                DateTime lEffectiveDate = lDB.SQLGetDateTime(lDR, 1);
                                bool lFoundInNew = false;
                                for (int x = 0; x < lCalcAmounts.Count; x++)
                                {
                                    // A stored row counts as replaced when a new charge has the
                                    // same effective date and the same product or the same levy.
                                    // It is then skipped so the amount is not counted twice.
                                    if (lCalcAmounts[x].DateEffective == lEffectiveDate)
                                    {
                                        if (lCalcAmounts[x].ProductID > 0 && lDB.SQLGetId(lDR, 2) == lCalcAmounts[x].ProductID)
                                        {
                                            lFoundInNew = true;
                                            break;
                                        }
                                        if (lCalcAmounts[x].LevyID > 0 && lDB.SQLGetId(lDR, 3) == lCalcAmounts[x].LevyID)
                                        {
                                            lFoundInNew = true;
                                            break;
                                        }
                                    }
                                }
                                if (lFoundInNew)
                                {
                                    continue;
                                }
                            }
                            //add if on old but not on new
                            lNewAmount = lNewAmount + lDB.SQLGetDecimal(lDR, 0);
                        }
                    }
                }
                // Conversion uses the cached exchange rate of the reservation's currency. If that
                // currency is not in SdlCache.Currencies, the amount stays in the venue currency.
                if (pRes.CurrencyNumber > 0 && pRes.CurrencyNumber != SdlCache.ActiveVenue.CurrencyNumber)
                {
                    foreach (SdhCurrency lCurr in SdlCache.Currencies)
                    {
                        if (lCurr.CurrencyNumber == pRes.CurrencyNumber)
                        {
                            lNewAmount = lNewAmount * lCurr.ExchangeRate;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not calculate balance", ex);
            }
            return lNewAmount;
        }
        /// <summary>
        /// Sums non-cancelled payment rows for one reservation. Internet credit card payments count
        /// only when negative, as refunds. With pInternetCCOnly true, only those negative internet
        /// card rows are summed; otherwise every other payment type is added to them. With all
        /// false, account-billed rows are left out.
        /// </summary>
        static public Decimal CalcPaymentsOnReservation(int reservationID, bool all, bool pInternetCCOnly)
        {
            object lObjValue = null;
            string lSQL = "";
            decimal lCalcAmount = 0;

            if (reservationID <= 0)
            {
                return 0;
            }
            try
            {
                using (IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lSQL = "SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=" + reservationID.ToString() + " AND VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() + " AND Cancel_TransactionID IS NULL AND (" + (!pInternetCCOnly ? "(PaymentTypeID<>" + ((int)Enums.SdlPaymentTypeIDs.InternetCC).ToString() + ") OR " : "") + "((PaymentTypeID=" + ((int)Enums.SdlPaymentTypeIDs.InternetCC).ToString() + ") AND (Amount < 0))) AND PaymentTypeID IS NOT NULL";
                    if (!all)
                    {
                        lSQL += " AND AccountID IS NULL";
                    }
                    lDB.CreateCommand(lSQL, null);
                    lObjValue = lDB.ExecuteScalar();

                    // Only update the Account total if it has a value  
                    if (lObjValue != null && lObjValue != DBNull.Value)
                    {
                        lCalcAmount = (decimal)lObjValue;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not calculate balance", ex);
            }
            return lCalcAmount;
        }
        /// <summary>
        /// Returns true when the net of payments, refunds, corrections, EB top-ups and redemptions,
        /// and expense types marked ShowRefund is below zero. A NULL or non-negative sum returns
        /// false. pForAccount picks either account-billed rows or guest rows.
        /// </summary>
        static public bool MustRefundReservation(int pReservationID, bool pForAccount)
        {
            object lObjValue = null;
            string lSQL = "";
            decimal lCalcAmount = 0;

            if (pReservationID <= 0)
            {
                return false;
            }
            try
            {
                // The scope depends on the reservation's own IsConference flag. For a normal
                // reservation, rows with that ReservationID are used. For a conference, rows whose
                // Conf_ReservationID is this ID are used.
                lSQL = "SELECT SUM(Amount) FROM SdTransactions WHERE VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() +
                        " AND Cancel_TransactionID IS NULL AND ((((PaymentTypeID IS NOT NULL) AND (PaymentTypeID<>" + ((int)Enums.SdlPaymentTypeIDs.InternetCC).ToString() + ")) OR ((PaymentTypeID=" + ((int)Enums.SdlPaymentTypeIDs.InternetCC).ToString() + ") AND (Amount < 0))) " +
                        " OR (ExpenseTypeID=" + ((int)Enums.SdlExpenseTypeIDs.Refund).ToString() + ") " +
                        " OR (ExpenseTypeID=" + ((int)Enums.SdlExpenseTypeIDs.CreditCorrection).ToString() + ") " +
                        " OR (ExpenseTypeID=" + ((int)Enums.SdlExpenseTypeIDs.DebitCorrection).ToString() + ") " +
                        " OR (ExpenseTypeID=" + ((int)Enums.SdlExpenseTypeIDs.EBTopup).ToString() + ") " +
                        " OR (ExpenseTypeID=" + ((int)Enums.SdlExpenseTypeIDs.EBRedemption).ToString() + ") " +
                        " OR (SdTransactions.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WITH (NOLOCK) WHERE ShowRefund=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + "))) " +
                        " AND (((ReservationID = " + pReservationID.ToString() + ") AND ((SELECT R.IsConference FROM SdReservations R where R.ReservationID = " + pReservationID.ToString() + ") = 0)) OR ((Conf_ReservationID = " + pReservationID.ToString() + ") AND ((SELECT R.IsConference FROM SdReservations R where R.ReservationID = " + pReservationID.ToString() + ") = 1)))";

                if (pForAccount)
                {
                    lSQL += " AND AccountID IS NOT NULL";
                }
                else
                {
                    lSQL += " AND AccountID IS NULL";
                }

                using (IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQL, null);
                    lObjValue = lDB.ExecuteScalar();

                    // Only update the Account total if it has a value  
                    if (lObjValue != null && lObjValue != DBNull.Value)
                    {
                        lCalcAmount = (decimal)lObjValue;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not calculate balance", ex);
            }
            return (lCalcAmount < 0 ? true : false);
        }
        /// <summary>
        /// Sums non-cancelled expense rows for one reservation at the active venue. Account-billed
        /// rows are included only when pAll is true, and a NULL sum yields 0.
        /// </summary>
        static public Decimal CalcExpensesOnReservation(int pReservationID, bool pAll)
        {
            object lObjValue = null;
            string lSQL = "";
            decimal lCalcAmount = 0;

            if (pReservationID <= 0)
            {
                return 0;
            }
            try
            {
                lSQL = "SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=" + pReservationID.ToString() + " AND VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() + " AND Cancel_TransactionID IS NULL AND ExpenseTypeID IS NOT NULL";
                if (!pAll)
                {
                    lSQL += " AND AccountID IS NULL";
                }
                using (IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQL, null);
                    lObjValue = lDB.ExecuteScalar();

                    // Only update the Account total if it has a value  
                    if (lObjValue != null && lObjValue != DBNull.Value)
                    {
                        lCalcAmount = (decimal)lObjValue;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not calculate balance", ex);
            }
            return lCalcAmount;
        }
        /// <summary>
        /// Tax1 total on charge rows, meaning rows with a product or a levy.
        /// </summary>
        static public Decimal CalcTotalTaxOnCharges(int pReservationID, bool pAll)
        {
            return calcTotalTax(pReservationID, pAll, "AND (ProductID IS NOT NULL OR LevyID IS NOT NULL)");
        }
        /// <summary>
        /// Tax1 total on payment rows.
        /// </summary>
        static public Decimal CalcTotalTaxOnPayments(int pReservationID, bool pAll)
        {
            return calcTotalTax(pReservationID, pAll, "AND PaymentTypeID IS NOT NULL");
        }
        /// <summary>
        /// Tax1 total on expense rows.
        /// </summary>
        static public Decimal CalcTotalTaxOnExpenses(int pReservationID, bool pAll)
        {
            return calcTotalTax(pReservationID, pAll, "AND ExpenseTypeID IS NOT NULL");
        }
        /// <summary>
        /// Passing an empty filter makes calcTotalTax sum Tax1 over every non-cancelled row of the
        /// reservation, whatever its kind.
        /// </summary>
        static public Decimal CalcTotalTaxOnReservation(int pReservationID, bool pAll)
        {
            return calcTotalTax(pReservationID, pAll, "");
        }
        /// <summary>
        /// pStr is appended as raw SQL and must start with "AND" or be blank; a blank or whitespace
        /// filter adds nothing. With pAll false, account-billed rows are excluded.
        /// </summary>
        static private Decimal calcTotalTax(int pReservationID, bool pAll, string pStr)
        {
            string lSQL = "";
            var lTaxTotal = 0m;

            if (pReservationID <= 0)
            {
                return 0;
            }
            try
            {
                lSQL = "SELECT SUM(Tax1) FROM SdTransactions WHERE ReservationID=" + pReservationID.ToString() +
                        " AND VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() +
                        " AND Cancel_TransactionID IS NULL";
                if (pStr.Trim().Length > 0)
                {
                    lSQL += " " + pStr;
                }
                if (!pAll)
                {
                    lSQL += " AND AccountID IS NULL";
                }
                using (IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQL, null);
                    using (DbDataReader lDR = lDB.ExecuteReader())
                    {
                        if (lDR.Read())
                        {
                            // SUM over no rows returns NULL, which is read here as 0.
                            lTaxTotal = lTaxTotal + (lDR.IsDBNull(0) ? 0 : lDR.GetDecimal(0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not calculate taxes", ex);
            }
            return lTaxTotal;
        }
        /// <summary>
        /// Sums payments whose effective date, with the time dropped, is later than their bank
        /// date. Contact and account are matched exactly: a positive ID must be equal and zero or
        /// below requires the column to be NULL. So (5, 0) counts only guest-side payments of
        /// contact 5.
        /// </summary>
        static public Decimal CalcDepositsOnReservation(int pReservationID, int pContactID, int pAccountID)
        {
            object lObjValue = null;
            string lSQL = "";
            decimal lCalcAmount = 0;

            if (pReservationID <= 0)
            {
                return 0;
            }
            try
            {
                lSQL = "SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=" + pReservationID.ToString() + " AND VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() + " AND Cancel_TransactionID IS NULL AND " + SBase.Utils.SQLSetDateNoTimeStr("DateEffective") + " > " + SBase.Utils.SQLSetDateNoTimeStr("BankDate") + " AND PaymentTypeID IS NOT NULL";
                if (pContactID > 0)
                {
                    lSQL += " AND ContactID=" + pContactID.ToString();
                }
                else
                {
                    lSQL += " AND ContactID IS NULL";
                }
                if (pAccountID > 0)
                {
                    lSQL += " AND AccountID=" + pAccountID.ToString();
                }
                else
                {
                    lSQL += " AND AccountID IS NULL";
                }
                using (IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQL, null);
                    lObjValue = lDB.ExecuteScalar();

                    // Only update the Account total if it has a value  
                    if (lObjValue != null && lObjValue != DBNull.Value)
                    {
                        lCalcAmount = (decimal)lObjValue;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not calculate balance", ex);
            }
            return lCalcAmount;
        }
        /// <summary>
        /// Convenience overload that never voids invoices. Transactions already on an invoice are
        /// therefore left as they are.
        /// </summary>
        static public bool CancelAllTransactions(int pReservationID, bool pIsGroup, string pReason, int pActiveUserID, bool pIsCancellation)
        {
            return CancelAllTransactions(pReservationID, pIsGroup, pReason, false, pActiveUserID,pIsCancellation);
        }
        /// <summary>
        /// Cancels every open transaction of a reservation, or of every reservation in a group. It
        /// always returns true once the loop completes, returns false only for an ID of zero or
        /// below, and throws on any error.
        /// </summary>
        static public bool CancelAllTransactions(int pReservationID, bool pIsGroup, string pReason, bool pCancelInvoice, int pActiveUserID, bool pIsCancellation)
        {
            string lSQL = "";

            if (pReservationID <= 0)
            {
                return false;
            }
            
            string lWhere = "";

            if (!pIsGroup)
            {
                // For a single reservation, this also picks up transactions moved away from it,
                // but only those not tied to a POS tab.
                lWhere = " FROM SdTransactions WHERE (SdTransactions.ReservationID=" + pReservationID.ToString() + " OR (SdTransactions.TransferedFrom_ReservationID=" + pReservationID.ToString() + " AND SdTransactions.PosTabID IS NULL))";
            }
            else 
            {
                lWhere = " FROM SdReservations JOIN SdTransactions ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE SdReservations.Group_ReservationID=" + pReservationID.ToString();
            }
            // Transactions billed to the venue's own account are never cancelled here.
            lWhere += " AND (AccountID IS NULL OR AccountID<>" + SdlCache.ActiveVenue.AccountID.ToString() + ")";
            // When this is a cancellation, payment rows, refund expenses and expense types flagged
            // ShowRefund are left standing so that money already taken stays on record.
            if (pIsCancellation)
            {
                //On a cancellation don't cancel the payment slips, refunds or expense types that show as refunds
                lWhere += " AND SdTransactions.PaymentTypeID IS NULL AND (SdTransactions.ExpenseTypeID IS NULL OR (SdTransactions.ExpenseTypeID<>" + ((int)Enums.SdlExpenseTypeIDs.Refund).ToString() + " AND (SdTransactions.ExpenseTypeID NOT IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WITH (NOLOCK) WHERE ShowRefund=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + "))))"; //DO NOT cancel PAYMENTS or REFUNDS

            }            
            SdhTransaction lTrans;
            SdhInvoice lInvoice;
            try
            {
                // One transaction object is reused: each Load replaces its fields before it is
                // cancelled.
                lTrans = new SdhTransaction(Enums.TransactionTypes.Income);
                lInvoice = new SdhInvoice();
                lSQL = "SELECT TransactionID" + lWhere + " AND Cancel_TransactionID IS NULL";
                using (IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQL, null);
                    using (DbDataReader lDR = lDB.ExecuteReader())
                    {
                        while (lDR.Read())
                        {
                            if (lTrans.Load(lDB.SQLGetId(lDR, 0)))
                            {
                                int lInvoiceNumber = -1;
                                // An invoiced transaction is cancelled only when pCancelInvoice is
                                // true and voiding the invoice succeeds. Otherwise it stays active
                                // and the method still returns true.
                                if (IsOnInvoiceNumber(lTrans.TransactionID, out lInvoiceNumber))
                                {
                                    //Cancel invoice
                                    if (pCancelInvoice)
                                    {
                                        if (lInvoice.VoidInvoice(lInvoiceNumber, pReason, pActiveUserID, true))
                                        {
                                            lTrans.CancelTransaction(pReason, pActiveUserID);
                                        }
                                    }
                                }
                                else
                                {
                                    //cancel transaction
                                    lTrans.CancelTransaction(pReason, pActiveUserID);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {                
                throw new Exception("Could not cancel transactions", ex);
            }
            return true;
        }
        /// <summary>
        /// Cancels open transactions on every reservation linked to the conference, with the fixed
        /// reason "Conference Cancelled". Transactions billed to the venue's own account are
        /// excluded. Unlike CancelAllTransactions, there is no invoice check.
        /// </summary>
        static public void CancelConferenceTransactions(int pConfID, int pActiveUserID, bool pIsCancellation)
        {
            string lSQL = "";

            if (pConfID <= 0)
            {
                return;
            }
            try
            {
                SdhTransaction lTrans = new SdhTransaction(Enums.TransactionTypes.Income);
                string lWhere = " INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE SdReservations.Conf_ReservationID=" + pConfID.ToString() + " AND SdTransactions.Cancel_TransactionID IS NULL";
                lWhere += " AND (AccountID IS NULL OR AccountID<>" + SdlCache.ActiveVenue.AccountID.ToString() + ")";
                // Here only payment rows and refund expenses are kept; expense types flagged
                // ShowRefund are cancelled with the rest.
                if (pIsCancellation)
                {
                    //On a cancellation don't cancel the payment slips or refunds
                    lWhere += " AND SdTransactions.PaymentTypeID IS NULL AND (SdTransactions.ExpenseTypeID IS NULL OR SdTransactions.ExpenseTypeID<>" + ((int)Enums.SdlExpenseTypeIDs.Refund).ToString() + ")"; //DO NOT cancel PAYMENTS
                }

                lSQL = "SELECT TransactionID FROM SdTransactions" + lWhere;
                using (IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDB.CreateCommand(lSQL, null);
                    using (DbDataReader lDR = lDB.ExecuteReader())
                    {
                        while (lDR.Read())
                        {
                            if (lTrans.Load(lDB.SQLGetId(lDR, 0)))
                            {
                                lTrans.CancelTransaction("Conference Cancelled", pActiveUserID);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not cancel conference transactions", ex);
            }
        }
        /// <summary>
        /// A transaction counts as exported when its row in the shared SdTransactions table has a
        /// Pastel_ExportID. An ID of zero or below returns false without a query.
        /// </summary>
        static public bool IsExported(int pTranID)
        {
            if (pTranID <= 0) return false;
            return ((SBase.Utils.CountRows(SdlCache.GetSharedTableName("SdTransactions"), "WHERE Pastel_ExportID IS NOT NULL AND TransactionID = " + pTranID.ToString()) > 0) ? true : false);
        }
        /// <summary>
        /// Instance form that checks this transaction's own ID; an unsaved transaction (ID zero or
        /// below) returns false.
        /// </summary>
        public bool IsExported()
        {
            if (this.TransactionID <= 0) return false;
            return SdhTransaction.IsExported(this.TransactionID);
        }
        #endregion
    }
}
