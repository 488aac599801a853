/*
 * Builds display rows of transaction history for a reservation or for a debtor account over a date
 * range. It also moves transactions between folios, accounts and contacts, splits transactions
 * across billing accounts, queries rows for custom invoices and proformas, and records incoming
 * internet card payments. Most methods load SdhTransaction objects through the instance method
 * LoadTransactions using a WHERE clause. They then either map each one into a display struct or
 * act on it through TransferTrans, Split or CancelTransaction, writing an activity log entry for
 * each change. The public reallocation and split methods wrap any exception in one with a fixed
 * message, while IsTransPOSDouble only logs errors and returns false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using static BelraBex.Structs;

namespace BelraBex
{
  public partial class SdhTransaction
  {
    /// <summary>
    /// Static, so one value is shared by every caller in the process; it starts as true.
    /// </summary>
    public static bool MayCalculateBalance = true;

    /// <summary>
    /// Returns one history row per transaction on the reservation, ordered by creation date, or an
    /// empty list when LoadTransactions returns null. The Income-typed SdhTransaction is built only
    /// to reach the instance LoadTransactions method.
    /// </summary>
    public static List<HistoryTransaction> GetTransactionHistory(int pReservationID)
    {
      List<HistoryTransaction> lTrans = new List<HistoryTransaction>();
      SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income);
      List<SdhTransaction> lTranList = lTran.LoadTransactions(" WHERE SdTransactions.ReservationID=" + Utils.SQLSetIdStr(pReservationID), "ORDER BY SdTransactions.DateCreated");

      if (lTranList != null)
      {
        foreach (SdhTransaction lItem in lTranList)
        {
          HistoryTransaction lHist;

          lHist = new HistoryTransaction();
          lHist.ReservationID = lItem.ReservationID;
          // The description source has a fixed precedence: product, then expense type, then
          // payment type, then levy. A row with ProductID 5 and LevyID 3 is described as the
          // product. A row with none of these keeps the default Description of HistoryTransaction.
          if (lItem.ProductID > 0)
          {
            lHist.ProductID = lItem.ProductID;
            lHist.Description = SdhProducts.GetProductName(lItem.ProductID) + " - " + SdhProducts.GetProductDescription(lItem.ProductID);
          }
          else if (lItem.ExpenseTypeID > 0)
          {
            lHist.ExpenseTypeID = lItem.ExpenseTypeID;
            lHist.Description = SdlExpenseTypes.GetExpenseTypeName(lItem.ExpenseTypeID) + " - " + SdlExpenseTypes.GetExpenseTypeDescription(lItem.ExpenseTypeID);
          }
          else if (lItem.PaymentTypeID > 0)
          {
            lHist.PaymentTypeID = lItem.PaymentTypeID;
            lHist.Description = SdlPaymentTypes.GetPaymentTypeName(lItem.PaymentTypeID) + " - " + SdlPaymentTypes.GetPaymentTypeDescription(lItem.PaymentTypeID);
          }
          else if (lItem.LevyID > 0)
          {
            lHist.LevyID = lItem.LevyID;
            lHist.Description = SdhLevies.GetLevyName(lItem.LevyID) + " - " + SdhLevies.GetLevyDescription(lItem.LevyID);
          }

          lHist.EffectiveDate = lItem.DateEffective;

          // Only payment rows carry a bank date; every other row gets DateTime.MinValue as its
          // no-date value.
          if (lItem.PaymentTypeID > 0)
          {
            lHist.BankDate = lItem.BankDate;
          }
          else
          {
            lHist.BankDate = DateTime.MinValue;
          }

          lHist.Comments = lItem.Comments;
          // A cancelled row reports when it was changed, which is the cancellation, instead of
          // when it was created.
          if (lItem.IsCancelled)
          {
            lHist.ActionDate = lItem.DateChanged;
          }
          else
          {
            lHist.ActionDate = lItem.DateCreated;
          }

          lHist.Amount = lItem.Amount;
          SdlUser lUser = SdlUsers.getUserFromUserID(lItem.UserID);

          lHist.CreatedUserID = lItem.UserID;
          // A user ID that resolves to no user shows as "Unknown" instead of failing the whole
          // history.
          if (lUser == null)
          {
            lHist.CreatedUserName = "Unknown";
          }
          else
          {
            lHist.CreatedUserName = SdlUsers.getUserFirstLastName(lUser.UserID);
          }

          // The change user is looked up only when ChangeByUserID is positive; otherwise the name
          // is left empty.
          if (lItem.ChangeByUserID > 0)
          {
            lUser = SdlUsers.getUserFromUserID(lItem.ChangeByUserID);
            lHist.ChangeUserID = lItem.UserID;
            if (lUser == null)
            {
              lHist.ChangeUserName = "Unknown";
            }
            else
            {
              lHist.ChangeUserName = SdlUsers.getUserFirstLastName(lUser.UserID);
            }
          }
          else
          {
            lHist.ChangeUserName = "";
          }

          // The change reason is shown only for cancelled rows and is blanked for all others.
          if (lItem.IsCancelled)
          {
            lHist.ChangeReason = lItem.ChangeReason;
          }
          else
          {
            lHist.ChangeReason = "";
          }

          lHist.TransactionID = lItem.TransactionID;
          lHist.IsCancelled = lItem.IsCancelled;
          lTrans.Add(lHist);
        }
      }
      return lTrans;
    }

    /// <summary>
    /// Applies the same row mapping as GetTransactionHistory, but filters by AccountID and by
    /// effective date within the range. The dates are passed as query parameters, not as literals.
    /// No ORDER BY is given, so the row order is whatever LoadTransactions returns.
    /// </summary>
    public static List<HistoryTransaction> GetDebtorTransactionHistory(int pDebtorID, DateTime pStartDate, DateTime pEndDate)
    {
      List<HistoryTransaction> lTrans = new List<HistoryTransaction>();
      string lWhere = "";

      // Both bounds are widened to whole days. A start at 14:30 becomes midnight of that day, and
      // the end becomes 23:59:59 of its day, so the end day is fully included by the <=
      // comparison.
      pStartDate = pStartDate.Date;
      pEndDate = pEndDate.Date; pEndDate = pEndDate.AddDays(1); pEndDate = pEndDate.AddSeconds(-1);
      lWhere = " WHERE SdTransactions.AccountID=" + Utils.SQLSetIdStr(pDebtorID) + " AND SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate";

      var lSearchDataList = new List<DBParam>();
      var lSearchData = new DBParam();

      lSearchData.Name = "@StartDate";
      lSearchData.DBType = DbType.DateTime;
      lSearchData.Value = pStartDate;
      lSearchDataList.Add(lSearchData);
      // A new DBParam is created before the end date is filled in, so the @StartDate entry already
      // in the list is not modified.
      lSearchData = new DBParam();

      lSearchData.Name = "@EndDate";
      lSearchData.DBType = DbType.DateTime;
      lSearchData.Value = pEndDate;
      lSearchDataList.Add(lSearchData);

      SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income);
      List<SdhTransaction> lTranList = lTran.LoadTransactions(lWhere, lSearchDataList);

      if (lTranList != null)
      {
        foreach (SdhTransaction lItem in lTranList)
        {
          HistoryTransaction lHist;

          lHist = new HistoryTransaction();
          lHist.ReservationID = lItem.ReservationID;

          if (lItem.ProductID > 0)
          {
            lHist.ProductID = lItem.ProductID;
            lHist.Description = SdhProducts.GetProductName(lItem.ProductID) + " - " + SdhProducts.GetProductDescription(lItem.ProductID);
          }
          else if (lItem.ExpenseTypeID > 0)
          {
            lHist.ExpenseTypeID = lItem.ExpenseTypeID;
            lHist.Description = SdlExpenseTypes.GetExpenseTypeName(lItem.ExpenseTypeID) + " - " + SdlExpenseTypes.GetExpenseTypeDescription(lItem.ExpenseTypeID);
          }
          else if (lItem.PaymentTypeID > 0)
          {
            lHist.PaymentTypeID = lItem.PaymentTypeID;
            lHist.Description = SdlPaymentTypes.GetPaymentTypeName(lItem.PaymentTypeID) + " - " + SdlPaymentTypes.GetPaymentTypeDescription(lItem.PaymentTypeID);
          }
          else if (lItem.LevyID > 0)
          {
            lHist.LevyID = lItem.LevyID;
            lHist.Description = SdhLevies.GetLevyName(lItem.LevyID) + " - " + SdhLevies.GetLevyDescription(lItem.LevyID);
          }

          lHist.EffectiveDate = lItem.DateEffective;
          
          if (lItem.PaymentTypeID > 0)
          {
            lHist.BankDate = lItem.BankDate;
          }
          else
          {
            lHist.BankDate = DateTime.MinValue;
          }

          lHist.Comments = lItem.Comments;

          if (lItem.IsCancelled)
          {
            lHist.ActionDate = lItem.DateChanged;
          }
          else
          {
            lHist.ActionDate = lItem.DateCreated;
          }
          
          lHist.Amount = lItem.Amount;
          SdlUser lUser = SdlUsers.getUserFromUserID(lItem.UserID);
          
          lHist.CreatedUserID = lItem.UserID;
          if (lUser == null)
          {
            lHist.CreatedUserName = "Unknown";
          }
          else
          {
            lHist.CreatedUserName = SdlUsers.getUserFirstLastName(lUser.UserID);
          }

          if (lItem.ChangeByUserID > 0)
          {
            lUser = SdlUsers.getUserFromUserID(lItem.ChangeByUserID);
            lHist.ChangeUserID = lItem.UserID;
            if (lUser == null)
            {
              lHist.ChangeUserName = "Unknown";
            }
            else
            {
              lHist.ChangeUserName = SdlUsers.getUserFirstLastName(lUser.UserID);
            }
          }
          else
          {
            lHist.ChangeUserName = "";
          }
          
          if (lItem.IsCancelled)
          {
            lHist.ChangeReason = lItem.ChangeReason;
          }
          else
          {
            lHist.ChangeReason = "";
          }
          
          lHist.TransactionID = lItem.TransactionID;
          lHist.IsCancelled = lItem.IsCancelled;
          lTrans.Add(lHist);
        }
      }
      return lTrans;
    }

    /// <summary>
    /// Returns false without touching anything unless both IDs are positive. Otherwise it loads the
    /// transaction and hands it to reallocateTranToDebtor. Returns true once that completes; any
    /// exception is rethrown wrapped.
    /// </summary>
    public static bool ReAllocateTransactionToDebtor(int pTransactionID, int pAccountID, int pActiveUserID)
    {
      SdhTransaction lT = null;

      try
      {
        if (pTransactionID > 0 &&
           pAccountID > 0)
        {
          var lAccountname = string.Empty;
          lAccountname = GarletorAccount.GetName(pAccountID);
          lT = new SdhTransaction();
          lT.Load(pTransactionID);

          reallocateTranToDebtor(pAccountID, pActiveUserID, lT, lAccountname);          
        }
        else
        {
          return false;
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Could not Re-Allocate Transactions To Billing Account", ex);
      }

      return true;
    }

    /// <summary>
    /// Requires a positive target ReservationID, otherwise returns false. When the target folio
    /// equals the original folio, the move stays on the same folio. In that case the account name
    /// (AccountID above -1) or the contact (otherwise) is resolved once, here, for the log text.
    /// After every transaction is transferred, UpdateBalances recalculates the original
    /// reservation.
    /// </summary>
    public static bool ReAllocateTransactionsToBillingAccount(ReAllocateTransData pData, int pOrigionalReservationID, int pActiveUserID)
    {
      try
      {
        if (pData.ReservationID > 0)
        {
          SdlContact lContact = null;
          var lAccountname = string.Empty;

          if (pData.ReservationID == pOrigionalReservationID)
          {
            if (pData.AccountID > -1)
            {              
              lAccountname = GarletorAccount.GetName(pData.AccountID);
            }
            else
            {
              lContact = SdlContact.getContact(pData.ContactID);
            }
          }

          var lTrans = new SdhTransaction().LoadTransactions("WHERE SdTransactions.TransactionID IN (" +
                                            String.Join(", ", pData.TransactionIDs.Select(x => x.ToString()).ToArray()) +
                                            ")");

          // Transactions are partitioned on LevyID, so all non-levy rows are transferred before
          // any levy rows. Within each group the order is the load order.
          var lAllTrans = lTrans.Where(t => t.LevyID <= 0).ToList();

          var lLeviesTrans = lTrans.Where(t => t.LevyID > 0).ToList();

          foreach (var lt in lAllTrans)
          {
            reallocateTranToBillAccount(pData, pOrigionalReservationID, pActiveUserID, lt, lContact, lAccountname);
          }

          foreach (var lt in lLeviesTrans)
          {            
            reallocateTranToBillAccount(pData, pOrigionalReservationID, pActiveUserID, lt, lContact, lAccountname);
          }

          UpdateBalances(pOrigionalReservationID);
        }
        else
        {
          return false;
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Could not Re-Allocate Transactions To Billing Account", ex);
      }

      return true;
    }

    /// <summary>
    /// Transfers with contact -1 and the given account. The activity is logged against the
    /// transaction ID, whereas the billing-account path logs against the reservation.
    /// </summary>
    private static void reallocateTranToDebtor(int pAccountID, int pActiveUserID, SdhTransaction T, string pAccountName)
    {
      TransferTrans(T.TransactionID, -1, pAccountID, pActiveUserID);
      var lText = " to the account " + pAccountName;
      SdlActivityLog.AddActivity("User re-allocated " + T.Comments + lText, Enums.ActivityCategory.Reservation, T.TransactionID, pActiveUserID);
    }

    /// <summary>
    /// Picks a TransferTrans overload by case. To another folio with a different account or
    /// contact, it passes contact, account and reservation. To another folio with the same owner,
    /// it passes only the reservation and the conference flag. On the same folio, it passes contact
    /// and account.
    /// </summary>
    private static void reallocateTranToBillAccount(ReAllocateTransData pData, int pOrigionalReservationID, int pActiveUserID, SdhTransaction T, SdlContact pContact, string pAccountName)
    {      
      if (pOrigionalReservationID != pData.ReservationID)
      {
        if (T.AccountID != pData.AccountID || T.ContactID != pData.ContactID)
        {
          TransferTrans(T.TransactionID, pData.ContactID, pData.AccountID, pData.ReservationID,
          pActiveUserID);
        }
        else
        {
          TransferTrans(T.TransactionID, pData.ReservationID,
            pData.IsConference, pActiveUserID);
        }
      }
      else
      {
        TransferTrans(T.TransactionID, pData.ContactID, pData.AccountID, pActiveUserID);        
      }

      var lText = "";
      if (pData.ReservationID == pOrigionalReservationID)
      {
        if (pData.AccountID > -1)
        {
          lText = " to the account " + pAccountName;
        }
        else
        {
          // pContact is loaded by the caller exactly when the folio is unchanged and AccountID is
          // -1 or lower, which is the case that reaches this branch.
          lText = " to the contact " + pContact.Firstname + " " + pContact.Lastname;
        }
      }
      else
      {
        lText = " to the folio " + pData.ReservationID.ToString();
      }

      // Every reallocation is logged against the original reservation, including moves to another
      // folio.
      SdlActivityLog.AddActivity("User re-allocated " + T.Comments + lText, Enums.ActivityCategory.Reservation, pOrigionalReservationID, pActiveUserID);
    }

    /// <summary>
    /// For each selected transaction that is not yet invoiced, creates one split per
    /// billing-account group that has a positive share, then cancels the original. Percentage mode
    /// uses SplitValue as the percent directly. Amount mode converts SplitValue to a percent of the
    /// absolute total of all selected transactions.
    /// </summary>
    public static bool SplitBillingAccountTransactions(SplitTransData pData, int pActiveUserID)
    {
      try
      {
        SdhReservation lResUnion = new SdhReservation(pData.ReservationID);
        var lTrans = new SdhTransaction().LoadTransactions("WHERE SdTransactions.TransactionID IN (" +
                                            String.Join(", ", pData.TransactionIDs.Select(x => x.ToString()).ToArray()) +
                                            ")");
        // The total uses AmountInclLevies when it is nonzero, else Amount. Example: a SplitValue
        // of 50 against a total of -200 gives 50 / 200 * 100 = 25 percent.
        decimal lSum = lTrans.Sum(T => T.AmountInclLevies != 0 ? T.AmountInclLevies : T.Amount);                                    
        
        if (lTrans != null)
        {
          foreach (SdhTransaction T in lTrans)
          {
            bool lSplitTrans = false;
            // Invoiced transactions are skipped silently and are neither split nor cancelled.
            if (!IsInvoiced(T.TransactionID))
            {
              short lSplitQty = 1;
              bool lFirst = true;
              // Per transaction, lFirst stays true until the first split is made, lSplitIdx counts
              // the splits made so far, and lAllSplit sums their percentages.
              int lSplitIdx = 0;
              float lSplitPercentage = 0;
              float lAllSplit = 0;

              foreach (SplitTransData.SplitBillAccounts lSplitGrp in pData.BillAccounts)
              {
                lSplitQty = 1;
                lSplitPercentage = 0;
                if (lSplitGrp.SplitValue > 0)
                {
                  if (pData.Percentage)
                  {
                    lSplitPercentage = Convert.ToSingle(lSplitGrp.SplitValue);
                  }
                  else
                  {
                    lSplitPercentage =  Convert.ToSingle(Convert.ToDecimal(lSplitGrp.SplitValue) / (lSum < 0 ? lSum * -1 : lSum) * 100);
                  }
                }

                // Groups with no positive share are skipped entirely and do not advance lSplitIdx
                // or lAllSplit.
                if (lSplitPercentage <= 0) continue;
                
                // POS tab lines with more than one unit split their quantity proportionally, and
                // only the first split rounds a fraction up. With Quantity 3 at 50/50, the first
                // split gets 1.5 rounded up to 2 and the second truncates 1.5 to 1, giving 3 in
                // total.
                if (T.PosTabID > 0)
                {
                  if (T.Quantity > 1)
                  {
                    float lSplitQuantity = T.Quantity * (lSplitPercentage / 100);

                    if (lFirst)
                    {
                      if (lSplitQuantity % 1 == 0)
                      {
                        lSplitQuantity = Convert.ToInt16(lSplitQuantity);
                      }
                      else
                      {
                        lSplitQuantity = (short) lSplitQuantity + 1;
                      }
                    }
                    lSplitQty = (short) lSplitQuantity;
                  }
                }
                else if ((float)Math.Round(lAllSplit + lSplitPercentage, 1) == 100)
                {
                  if ((T.Quantity - lSplitIdx) < 1)
                  {
                    lSplitQty = 1;
                  }
                  else
                  {
                    lSplitQty = (short) (T.Quantity - lSplitIdx);
                  }
                }

                // The reservation's arrival, departure and long-stay rule are passed through, and
                // lFirst tells Split whether this is the first share of the transaction.
                T.Split(lSplitPercentage, lSplitGrp.ContactID, lSplitGrp.AccountID, lSplitQty, lResUnion.DateArrival,
                 lResUnion.DateDeparture, pActiveUserID, lResUnion.ForceLongStayRule, lFirst);
                lSplitIdx++;
                lAllSplit += lSplitPercentage;

                lSplitTrans = true;
                lFirst = false;
              }

              // The original is cancelled only if at least one split was made. One activity entry
              // is written per split transaction.
              if (lSplitTrans)
              {
                T.CancelTransaction("Transaction split between accounts", pActiveUserID);
                SdlActivityLog.AddActivity("User split transaction between two accounts", Enums.ActivityCategory.Reservation, lResUnion.ReservationID, pActiveUserID);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Could not Split Transactions between Billing Accounts", ex);
      }
      return true;
    }

    /// <summary>
    /// pType selects the scope. 0 takes every reservation in group pGroupResID via a join on
    /// SdReservations. 1 takes the single reservation pResID. 2 takes rows whose Conf_ReservationID
    /// is pResID. Any other value adds no filter. Cancelled rows are excluded in all three cases.
    /// </summary>
    public static List<CustomInvoiceProformaTransaction> GetCustomInvoiceProformaTransactions(int pType, int pResID, int pAccountID, int pContactID, bool pIsAccount, int pGroupResID, bool pIncludeInvoiced)
    {
      List<CustomInvoiceProformaTransaction> lTrans = new List<CustomInvoiceProformaTransaction>();
      try
      {
        string lCommand = string.Empty;

        // The select list order fixes the reader indices used below. Columns 0 to 9 are the
        // transaction fields, followed by name and description pairs for product (10, 11), payment
        // type (12, 13), expense type (14, 15) and levy (16, 17).
        lCommand = "SELECT TransactionID,SdTransactions.ReservationID,SdTransactions.AccountID,SdTransactions.ProductID,SdTransactions.PaymentTypeID,SdTransactions.ExpenseTypeID,SdTransactions.LevyID,SdTransactions.DateEffective,SdTransactions.Amount,Tax1,(SELECT Name FROM SdlProducts WHERE ProductID=SdTransactions.ProductID) AS ProductName,(SELECT Description FROM SdlProducts WHERE ProductID=SdTransactions.ProductID) AS ProductDescription,(SELECT Name FROM SdlPaymentTypes WHERE PaymentTypeID=SdTransactions.PaymentTypeID) AS PaymentTypeName,(SELECT Description FROM SdlPaymentTypes WHERE PaymentTypeID=SdTransactions.PaymentTypeID) AS PaymentTypeDescription,(SELECT Name FROM SdlExpenseTypes WHERE ExpenseTypeID=SdTransactions.ExpenseTypeID) AS ExpenseTypeName,(SELECT Description FROM SdlExpenseTypes WHERE ExpenseTypeID=SdTransactions.ExpenseTypeID) AS ExpenseTypeDescription,(SELECT Name FROM SdlLevies WHERE LevyID=SdTransactions.LevyID) AS LevyName,(SELECT Description FROM SdlLevies WHERE LevyID=SdTransactions.LevyID) AS LevyDescription FROM SdTransactions";

        switch (pType)
        {
          case 0:
            lCommand += " INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE Group_ReservationID=" + pGroupResID.ToString() + " AND SdTransactions.Cancel_TransactionID IS NULL";
            if (pIsAccount)
            {
              lCommand += " AND SdTransactions.AccountID IS NOT NULL";
            }
            else
            {
              lCommand += " AND SdTransactions.AccountID IS NULL";
            }

            if (!pIncludeInvoiced)
            {
              // Transactions linked to a non-cancelled invoice are excluded unless
              // pIncludeInvoiced is set. A transaction whose only invoice link is cancelled is
              // therefore listed again.
              lCommand += " AND SdTransactions.TransactionID NOT IN(SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")";
            }
            break;
          case 1:
            lCommand += " WHERE Cancel_TransactionID IS NULL";
            // A contact filter wins over an account filter. With neither given, pIsAccount picks
            // between rows on some account and rows on no account.
            if (pContactID > 0 || pAccountID > 0)
            {
              if (pContactID > 0)
              {
                lCommand += " AND ContactID=" + pContactID.ToString();
              }
              else
              {
                lCommand += " AND AccountID=" + pAccountID.ToString();
              }
            }
            else if (pIsAccount)
            {
              lCommand += " AND AccountID IS NOT NULL";
            }
            else
            {
              lCommand += " AND AccountID IS NULL";
            }

            lCommand += " AND ReservationID=" + pResID.ToString();

            if (!pIncludeInvoiced)
            {
              lCommand += " AND SdTransactions.TransactionID NOT IN(SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")";
            }
            break;
          case 2:
            lCommand += " WHERE Conf_ReservationID=" + pResID.ToString() + " AND SdTransactions.Cancel_TransactionID IS NULL";
            if (pContactID > 0 || pAccountID > 0)
            {
              if (pContactID > 0)
              {
                lCommand += " AND ContactID=" + pContactID.ToString();
              }
              else
              {
                lCommand += " AND AccountID=" + pAccountID.ToString();
              }
            }
            else if (pIsAccount)
            {
              lCommand += " AND AccountID IS NOT NULL";
            }
            else
            {
              lCommand += " AND AccountID IS NULL";
            }

            if (!pIncludeInvoiced)
            {
              lCommand += " AND SdTransactions.TransactionID NOT IN(SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")";
            }
            break;
        }

        using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler(""))
        {
          lDB.CreateCommand(lCommand);
          lDB.SetCommandTimeout(0);

          using (DbDataReader lReader = lDB.ExecuteReader())
          {
            while (lReader.Read())
            {
              CustomInvoiceProformaTransaction lTran;
              lTran = new CustomInvoiceProformaTransaction();
              lTran.TransactionID=lDB.SQLGetId(lReader, 0);
              lTran.ReservationID=lDB.SQLGetId(lReader, 1);
              lTran.AccountID=lDB.SQLGetId(lReader, 2);
              lTran.ProductID=lDB.SQLGetId(lReader, 3);
              lTran.PaymentTypeID=lDB.SQLGetId(lReader, 4);
              lTran.ExpenseTypeID=lDB.SQLGetId(lReader, 5);
              lTran.LevyID = lDB.SQLGetId(lReader, 6);
              lTran.DateEffective=lDB.SQLGetDateTime(lReader, 7);
              lTran.Amount=lDB.SQLGetDecimal(lReader, 8);
              lTran.Tax1=lDB.SQLGetDecimal(lReader, 9);
              // Code and Description come from the first of product, payment type, expense type
              // and levy whose ID is not -1. Payment type is checked before expense type here, the
              // reverse of the history methods.
              if (lTran.ProductID!=-1)
              {
                lTran.Code=lDB.SQLGetString(lReader, 10);
                lTran.Description=lDB.SQLGetString(lReader, 11);
              }
              else if (lTran.PaymentTypeID!=-1)
              {
                lTran.Code=lDB.SQLGetString(lReader, 12);
                lTran.Description=lDB.SQLGetString(lReader, 13);
              }
              else if (lTran.ExpenseTypeID!=-1)
              {
                lTran.Code=lDB.SQLGetString(lReader, 14);
                lTran.Description=lDB.SQLGetString(lReader, 15);
              }
              else if (lTran.LevyID!=-1)
              {
                lTran.Code=lDB.SQLGetString(lReader, 16);
                lTran.Description=lDB.SQLGetString(lReader, 17);
              }
              lTrans.Add(lTran);
            }
          }
        }
      }
      catch (Exception ex)
      {
        // The error is logged before being rethrown wrapped, so it is recorded even if a caller
        // swallows it.
        Utils.WriteLog("Could not Get Custom InvoiceProforma Transactions", Utils.LogType.Error);
        Utils.WriteLog(ex, Utils.LogType.Error);
        throw new Exception("Could not Get Custom InvoiceProforma Transactions", ex);
      }
      return lTrans;
    }

    /// <summary>
    /// Records one internet card payment. A missing card reference is logged and rejected with
    /// false. A reference already present in SdTransactions returns true without saving, so
    /// repeated deliveries create one transaction. After a successful save, a notification note is
    /// built and a status change with document sending may run. Failures in that part are only
    /// logged and do not change the true result.
    /// </summary>
    public static bool SaveInternetCCTransaction(Structs.SHDBankingTransaction pBankingTran)
    {
      if (string.IsNullOrEmpty(pBankingTran.CreditCardReference))
      {
        Utils.WriteLog("No credit card reference received", Utils.LogType.Banking);
        return false;
      }

      if (Utils.CountRows("SdTransactions", " WHERE CreditCardReference=" + Utils.SQLString(pBankingTran.CreditCardReference)) > 0)
      {
        Utils.WriteLog("Credit card reference saved previously", Utils.LogType.Banking);
        return true;
      }

      SdhReservation lRes = new SdhReservation();
      SdhTransaction lTran = new SdhTransaction();

      // Without a positive ReservationID the default SdhReservation is used, so the
      // reservation-derived fields below come from that empty object.
      if (pBankingTran.ReservationID > 0)
      {
        lRes = new SdhReservation(pBankingTran.ReservationID);
      }

      // The payment goes to the conference folio when the reservation has one and is set to charge
      // it. Reservation 100 with ConfResID 40 and ChargeConference set posts to 40.
      lTran.ReservationID = lRes.ConfResID > 0 && lRes.ChargeConference
                    ? lRes.ConfResID
                    : lRes.ReservationID;
      lTran.ConfResID = lRes.ConfResID;
      lTran.AccountID = pBankingTran.AccountID;
      lTran.ContactID = pBankingTran.ContactID;
      lTran.VenueID = pBankingTran.Source_VenueID;
      lTran.Amount = pBankingTran.Amount;
      lTran.CreditCardReference = pBankingTran.CreditCardReference;

      lTran.DateCreated = pBankingTran.DateCreated;
      lTran.DateEffective = lRes.DateArrival;
      lTran.Comments = "Deposit " + pBankingTran.Comments;
      lTran.PaymentTypeID = 12;
      // The payment is saved under the venue's interface user, not a person.
      if (lTran.SaveNew(lTran.AccountID, lTran.ReservationID, -1, 12, false, SdlCache.ActiveVenue.InterfaceUserID))
      {
        Utils.WriteLog("InternetCC Payment Saved", Utils.LogType.Banking);

        #region Activity & Auto Send Docs

        try
        {
          var lActivity = new GarletorNote();
          lActivity.ReservationID = lTran.ReservationID;
          lActivity.UserID = SdlCache.ActiveVenue.EmployeeNotifyID;
          // A group notification replaces the single employee only when a group is configured and
          // group notification is on. UserID -1 is used with FirstEmployeeCompletes.
          if (SdlCache.ActiveVenue.EmployeeNotifyGroupID > 0 && SdlCache.ActiveVenue.EmployeeGroupDoNotify)
          {
            lActivity.UserID = -1;
            lActivity.FirstEmployeeCompletes = true;
            lActivity.EmployeeGroupID = SdlCache.ActiveVenue.EmployeeNotifyGroupID;
          }
          lActivity.Description = "Deposit of " + lTran.Amount.ToString("0.00") + " paid for";

          // With a reservation, the note names the main contact, the account, the group, the folio
          // and the stay dates. Without one, the note is attached to the account and names it.
          if (lTran.ReservationID > 0)
          {
            lActivity.Description += " Reservation for ";
            var lContact = lRes.GetMainContact();
            lActivity.Description += lContact.Firstname + " " + lContact.Lastname;
            if (lTran.AccountID > 0)
            {
              lActivity.Description += ", " + GarletorAccount.GetName(lTran.AccountID);
            }
            if (lRes.GroupReservationFolio > 0)
            {
              lActivity.Description += ", " + lRes.GroupName;
            }
            lActivity.Description += ", Folio: " + lRes.ReservationID +
                                     ", Arrive: " + lRes.DateArrival.ToString("dd/MM/yyyy") +
                                     ", Depart: " + lRes.DateDeparture.ToString("dd/MM/yyyy");

            var lMsg = "";
            // The reservation counts as a conference here when it is its own group folio.
            var lIsConf = lRes.ReservationID == lRes.GroupReservationFolio;

            // The && order matters. The status change runs only for reservations in Option status.
            // Documents are auto-sent only if that change succeeded and the venue enables
            // auto-send, and only when at least one of the two confirmation types is enabled.
            if (lRes.ReservationStatusID == (int)Enums.ReservationStatusType.Option &&
                SdhReservation.ChangeReservationStatus(ref lRes, (int)Enums.ReservationStatusType.DueOut, lIsConf, true, out lMsg,
                  lIsConf, Enums.StatusChangeAllowed.None, SdlCache.ActiveVenue.InterfaceUserID) && SdlCache.ActiveVenue.DoAutoSendDocs)
            {
              bool lAutoSendDocs = true;
              if (!SdlCache.ActiveVenue.AutoSendAccomConfirmation && !SdlCache.ActiveVenue.AutoSendConfConfirmation)
              {
                lAutoSendDocs = false;
              }
              if (lAutoSendDocs)
              {
                SdhReservation.doAutoConfirmDocuments(lRes, SdlCache.ActiveVenue.InterfaceUserID, lTran.TransactionID);
              }
              
            }
          }
          else
          {
            lActivity.AccountID = lTran.AccountID;
            lActivity.Description += GarletorAccount.GetName(lTran.AccountID);
          }
          lActivity.Save(SdlCache.ActiveVenue.InterfaceUserID);
        }
        catch (Exception ex)
        {
          // The payment is already saved at this point, so a failure here is logged and the method
          // still returns true.
          Utils.WriteLog("Could not change status and create note " + ex, Utils.LogType.Banking);
        }



        #endregion


        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Returns whether any non-cancelled transaction on the folio has a positive export ID. pIsConf
    /// matches on Conf_ReservationID instead of ReservationID. A non-positive ID returns false
    /// without a query, and other failures are logged and rethrown wrapped.
    /// </summary>
    public static bool ReservationHasExportedTransactions(int pResID, bool pIsConf)
    {
      if (pResID <= 0) return false;

      bool lHasExported = false;
      try
      {
        string lWhere = " WHERE Pastel_ExportID IS NOT NULL AND Pastel_ExportID > 0 AND Cancel_TransactionID IS NULL";
        if (pIsConf)
        {
          lWhere += string.Format(" AND Conf_ReservationID={0}", pResID);
        }
        else
        {
          lWhere += string.Format(" AND ReservationID={0}", pResID);
        }
        // The table name is resolved through GetSharedTableName instead of being used literally.
        lHasExported = Utils.CountRows(SdlCache.GetSharedTableName("SdTransactions"), lWhere) > 0;
      }
      catch (Exception ex)
      {
        Utils.WriteLog(ex, Utils.LogType.Error);
        throw new Exception("Could not check if reservation tranasctions are on a close", ex);
      }

      return lHasExported;
    }

    /// <summary>
    /// Reads the flag from the first matching row. A missing row, a null reader or any exception
    /// yields false; exceptions are logged, not thrown.
    /// </summary>
    public static bool IsTransPOSDouble(int pTranID)
    {
      bool lIsPOSDouble = false;

      try
      {
        string lSelect = "SELECT IsPOSDouble FROM SdTransactions (NOLOCK) WHERE TransactionID=" + pTranID.ToString();
        using (IDatabase LDB = DatabaseHandler.GetDatabaseHandler(""))
        {
          LDB.CreateCommand(lSelect);
          using (DbDataReader LReader = LDB.ExecuteReader())
          {
            if (LReader != null)
            {
              if (LReader.HasRows)
              {
                while (LReader.Read())
                {
                  lIsPOSDouble = LDB.SQLGetBoolean(LReader, 0);
                  break;
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Utils.WriteLog(ex, Utils.LogType.Error);
      }
      return lIsPOSDouble;
    }

    #region Structures

    /// <summary>
    /// Holds two transaction display lists, the reservation ID and a BillAccount.
    /// </summary>
    public struct ViewTransSummaryModel
    {
      public List<sTransDispInfo> pTransactions { get; set; }
      public List<sTransDispInfo> transactions { get; set; }
      public int ResID { get; set; }
      public BillAccount bill { get; set; }
    }

    public struct PosRevenueStruct
    {
      public int PosRevenueID;
      public string Name;
      public bool IsActive;
      public bool Accomodation;
      public bool Conference;
      public bool POS;
    }

    #region SDUBUGWEBSTRUCT

    /// <summary>
    /// Serializable display row that keeps the dates both as DateTime values and as preformatted
    /// short and long strings.
    /// </summary>
    [System.Serializable]
    public struct sTransDispInfo
    {
      public int mReservationID;
      public int mOriginalReservationID;
      public int mTransactionID;
      public int mAccountID;
      public int mContactID;

      public int mProductID;
      public int mLevyID;
      public int mPaymentTypeID;
      public int mExpenseTypeID;
      public int mPackageID;
      public int mRateNameID;
      public int mCategoryID;

      public DateTime mDateEffective;
      public DateTime mDateCapture;
      public DateTime mBankDate;

      public string mBankDateShort;
      public string mBankDateLong;
      public string mDateEffectiveShort;
      public string mDateCaptureShort;
      public string mDateEffectiveLong;
      public string mDateCaptureLong;

      public string mRoom;
      public string mName;
      public string mDescription;
      public string mAllocated;
      public string mUser;
      public string mReceipt;
      public string mInvoice;

      public short mQuantity;
      public decimal mTax;

      public decimal mAmount;
      public decimal mUnitPrice;

      public decimal mLevies;

      public string mTerminalID;

      public decimal mLevyTaxes;

      public List<SdhTransaction> mTransacts;

      public int mIsNonAccom;

      public List<int> mLevyIDs;

      public int mSubCategoryID;
    }

    #endregion

    #endregion

    #region Enums
    /// <summary>
    /// Numeric values are explicit, so each name keeps its stored integer if members are reordered.
    /// </summary>
    public enum UpdateType
    {
      Folio = 0,
      Product = 1,
      PaymentType = 2
    }
    #endregion

    #region Activitar

    /// <summary>
    /// True when any one of the three external references is non-empty.
    /// </summary>
    private bool IsActivitarActivity()
    {
      return !string.IsNullOrEmpty(ActivitarIntegratorReference) || !string.IsNullOrEmpty(ActivitarBasketToken) ||
        !string.IsNullOrEmpty(ActivitarBookingToken);
    }
    #endregion
  }

  /// <summary>
  /// Plain data holder. Its constructor calls Initialise, so a new instance starts with -1 IDs,
  /// zero amounts, empty strings, Downloaded false and DateCreated set to the current local time.
  /// </summary>
  public class BidvestTransaction
  {
    public int TransactionID { get; set; }
    public int AccountID { get; set; }
    public int ReservationID { get; set; }
    public int ContactID { get; set; }
    public int VenueID { get; set; }    
    public decimal Amount { get; set; }    
    public string CreditCardReference { get; set; }
    public DateTime DateCreated { get; set; }        
    public string Comments { get; set; }
    public float LordaliaPerc { get; set; }

    public string CurrencyCode { get; set; }
    public decimal ExchangeRate { get; set; }
    public bool Downloaded { get; set; }

    public BidvestTransaction()
    {
      Initialise();
    }

    /// <summary>
    /// Can be called again to reset an existing instance to the same defaults the constructor
    /// gives.
    /// </summary>
    public void Initialise()
    {
      TransactionID = -1;
      AccountID = -1;
      ReservationID = -1;
      ContactID = -1;
      VenueID = -1;     
      Amount = 0;
      CreditCardReference = "";
      DateCreated = DateTime.Now;     
      Comments = "";
      LordaliaPerc = 0;
      CurrencyCode = "";
      ExchangeRate = 0;
      Downloaded = false;
    }
  }
}
