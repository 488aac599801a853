/*
 * Gathers accounting receipts and payments from SdTransactions into JSON records and, when posting
 * is requested, sends each one to an accounting web service and records the id it returns. Five
 * queries run in turn on one database handle: payment-type transactions, unlinked
 * account-transaction payments sent as supplier payments, refund-flagged expense transactions, the
 * three plain refund expense types, and bar closes. Each reader row becomes a JObject with the
 * same core fields. Bank account, payment method and customer are resolved from mapping columns
 * that the query returns beside the transaction. Posting happens only after the handle is
 * disposed, walks the finished list in order and stops at the first failure. The list passed by
 * reference is replaced and filled even when nothing is posted.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DatabaseHandlers;
using SBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Enums;

namespace BelraBex
{
	public partial class SdlAccountingExports
	{
		/// <summary>
		/// Returns true when every query ran and, if posting, every record was saved and linked.
		/// Returns false with pMessage set on a post or link failure, or false after logging on any
		/// exception. A pAccountID above zero narrows all five queries to that account; the default
		/// -1 leaves them unfiltered. pStartExportID and pExportID both feed the row restriction in
		/// every query, and pExportID also selects the DateClosed used to set IsDeposit.
		/// </summary>
		public static bool Payments(bool pDoPost, ref List<JObject> pObjList, int pStartExportID, int pExportID, out string pMessage, int pAccountID = -1)
		{
			// mIsPost is static class state, so the posting flag of the latest call stays there
			// after this method returns.
			mIsPost = pDoPost;
			pMessage = "";

			var payment = new JObject();
			// The caller's list is replaced, not appended to. If an exception stops the run, the
			// caller still sees the records that were added before it.
			pObjList = new List<JObject>();

			string SQL = "";
			try
			{
				// One handle serves all five queries in sequence. Each reader is disposed before
				// the next CreateCommand, and the handle itself is disposed before any posting
				// starts.
				using (var db = DatabaseHandler.GetDatabaseHandler())
				{
					// The loop reads by index, so column order matters. Column 0 is TransactionID
					// and 1 is the open payment-type mapping id. Column 5 is PaymentTypeID, 6 the
					// account mapping id with a reservation-and-contact fallback, 7 the
					// transaction mapping id, 13 the first uncancelled invoice and 14 ContactID.
					// Column 19 is the invoice issue date, 20 to 22 the matching mapping guids, 23
					// this export's DateClosed and 24 the guid counterpart of 6.
					// Account-transaction rows with no reservation, account, contact or POS tab
					// are excluded here.
					SQL = "SELECT TransactionID,(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID "
						+ "FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=SdTransactions.PaymentTypeID AND SdlPastelMappings.CloseID IS NULL),"
						+ "Comments,Amount,BankDate,SdTransactions.PaymentTypeID,"
						+ "isnull((SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_InternalID IS NOT NULL AND SdlPastelMappings.AccountID=SdTransactions.AccountID), "
						+ "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID "
						+ "FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=SdTransactions.ReservationID and SdlPastelMappings.contactid=SdTransactions.contactid)),"
						+ "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SdTransactions.TransactionID),"
						+ "DateCreated,DateEffective,ReservationID,Quantity,ISNULL((SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE "
						+ SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdTransactions.AccountID),(SELECT (ISNULL(FirstName,'') + ' ' + ISNULL(LastName, '')) FROM "
						+ SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SdTransactions.ContactID)),"
						+ "(SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled = "+ DatabaseHandler.SQLBoolean(false) +"),"
						+ "SdTransactions.contactid,SdTransactions.AccountID,(SELECT AccountNumber FROM " + SdlCache.GetSharedTableName("SdAccounts") 
						+ " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdTransactions.AccountID),GLAccount,GLAccountDescription,"
						+ "(SELECT IssueDate FROM SdInvoices WHERE InvoiceID = (SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled = "+ DatabaseHandler.SQLBoolean(false) +")),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=SdTransactions.PaymentTypeID AND SdlPastelMappings.CloseID IS NULL),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID = (SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled = "+ DatabaseHandler.SQLBoolean(false) +")),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SdTransactions.TransactionID),"
						+ "(SELECT DateClosed FROM SdlAccountingExports (NOLOCK) WHERE AccountingExportID = " + pExportID + "),"
						+ "isnull((SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InternalGuid IS NOT NULL AND SdlPastelMappings.AccountID=SdTransactions.AccountID), "
					    + "(SELECT TOP 1 SdlPastelMappings.InternalGuid "
						+ "FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=SdTransactions.ReservationID and SdlPastelMappings.contactid=SdTransactions.contactid)) "
						+ "FROM SdTransactions LEFT OUTER JOIN SdlGLCodes ON SdTransactions.PaymentTypeID=SdlGLCodes.PaymentTypeID WHERE SdTransactions.PaymentTypeID IS NOT NULL AND "
						+ getIDString(pStartExportID, pExportID)
						+ (pAccountID > 0 ? " AND SdTransactions.AccountID=" + pAccountID : "") + " AND ((SdTransactions.PaymentTypeID<>" + (int)PaymentMethods.AccountTransactions +
						") OR SdTransactions.ReservationID IS NOT NULL OR SdTransactions.AccountID IS NOT NULL OR SdTransactions.ContactID IS NOT NULL OR SdTransactions.PosTabID IS NOT NULL)";
					// Each of the five queries ends with this call on the transaction id column,
					// so all of them apply the same extra filter.
					SQL += exludeUploaded("TransactionID", "SdTransactions.TransactionID");

					db.CreateCommand(SQL);
					// For an ADO.NET command, a timeout of 0 means no time limit.
					db.SetCommandTimeout(0);
					using (DbDataReader dr = db.ExecuteReader())
					{
						while (dr.Read())
						{
							// A fresh object is needed for each row. The list stores references,
							// so reusing one JObject would make every entry the same record.
							payment = new JObject();	
							payment["PostSupplierPayment"] = false;
							payment["TransactionID"] = db.SQLGetId(dr, 0);
							payment["BankAccountId"] = db.SQLGetId(dr, 1);
							payment["Reference"] = db.SQLGetString(dr, 2);
							// The stored amount is negated: -250.00 becomes a Total of 250.00, and
							// 80.00 becomes -80.00.
							payment["Total"] = db.SQLGetDecimal(dr, 3) * -1;
							payment["Date"] = db.SQLGetDateTime(dr, 4);
					        // The raw payment type id is kept in a local for the method mapping
					        // below.
					        int bankPayID = db.SQLGetId(dr, 5);
							payment["PaymentTypeID"] = bankPayID;
							payment["ExpenseTypeID"] = -1;
							payment["Discount"] = 0;
							payment["Reconciled"] = false;
							payment["DateCreated"] = db.SQLGetDateTime(dr, 8);
							payment["DateEffective"] = db.SQLGetDateTime(dr, 9);
							// ResID, ContactID and AccID are stored as strings by prefixing an
							// empty string. ResID is cast back to int further down for its
							// positive test.
							payment["ResID"] = "" + db.SQLGetId(dr, 10);
							// This value is read straight from the reader as a 16-bit integer
							// rather than through the db helpers, so Quantity has to come back as
							// a smallint.
							payment["Qty"] = dr.GetInt16(11);
							payment["Debtor"] = db.SQLGetString(dr, 12);
							payment["InvoiceID"] = db.SQLGetId(dr, 13);
							payment["ContactID"] = "" + db.SQLGetId(dr, 14);
							payment["AccID"] = "" + db.SQLGetId(dr, 15);
							payment["AccountNumber"] = db.SQLGetString(dr, 16);
							payment["GLCode"] = db.SQLGetString(dr, 17);
							// GLAccount comes from a left outer join, so a payment type without an
							// SdlGLCodes row gives empty text, which becomes "Undefined". The
							// description is handled the same way.
							if (string.IsNullOrEmpty(payment["GLCode"] + ""))
							    payment["GLCode"] = "Undefined";
							payment["GLDesc"] = db.SQLGetString(dr, 18);
							if (string.IsNullOrEmpty(payment["GLDesc"] + ""))
								payment["GLDesc"] = "Undefined";
							// The int cast parses the ResID string. With ResID "512" and Debtor
							// "A", Description is "512" and Comments is "512 - A". With a ResID
							// not above zero, Description is empty and Comments is just the debtor
							// name.
							payment["Description"] = ((int)payment["ResID"] > 0 ? payment["ResID"] : "");
							payment["Comments"] = ((int)payment["ResID"] > 0 ? payment["ResID"] + " - " : "") + payment["Debtor"];

							// IssueDate is null when no uncancelled invoice links to this
							// transaction, and the string is then empty. Otherwise it is written
							// as day/month/four-digit year.
							payment["IssueDateString"] = !dr.IsDBNull(19) ? db.SQLGetDateTime(dr, 19).ToString("dd/MM/yyyy") : "";

							// Payment type ids are folded into four methods, and any id not listed
							// keeps Cash. For example, id 7 gives CreditCard, id 13 gives EFT and
							// id 5 gives Cheque.
							var paymentMethod = PaymentMethods.Cash;
							if (bankPayID == 4) paymentMethod = PaymentMethods.EFT;
							else if (bankPayID == 1) paymentMethod = PaymentMethods.Cash;
							else if (bankPayID == 3) paymentMethod = PaymentMethods.Cheque;
							else if (bankPayID == 2) paymentMethod = PaymentMethods.CreditCard;
							else if (bankPayID == 7) paymentMethod = PaymentMethods.CreditCard;
							else if (bankPayID == 14) paymentMethod = PaymentMethods.Cash;
							else if (bankPayID == 15) paymentMethod = PaymentMethods.Cheque;
							else if (bankPayID == 12) paymentMethod = PaymentMethods.CreditCard;
							else if (bankPayID == 8) paymentMethod = PaymentMethods.EFT;
							else if (bankPayID == 17) paymentMethod = PaymentMethods.CreditCard;
							else if (bankPayID == 13) paymentMethod = PaymentMethods.EFT;
							else if (bankPayID == 5) paymentMethod = PaymentMethods.Cheque;
							else if (bankPayID == 9) paymentMethod = PaymentMethods.EFT;
							else if (bankPayID == 20) paymentMethod = PaymentMethods.Cash;
							// The method is stored as the enum's integer value.
							payment["PaymentMethod"] = (int)paymentMethod;

							// Customer id and guid resolve separately. With PostSummary on and a
							// ContactID above zero, both switch to the venue's guest and debtor
							// control accounts. After that, an id not above zero falls back to the
							// cash-sale id, and an empty guid falls back to the cash-sale guid. So
							// a row with a mapped guid but id 0 keeps its guid and takes the
							// cash-sale id.
							int custID = db.SQLGetId(dr, 6);
							Guid custGuid = db.SQLGetGuid(dr, 24);
							if (SdlCache.ActiveVenue.PostSummary && db.SQLGetId(dr, 14) > 0)
							{
								custID = SdlCache.ActiveVenue.PastelGuestControlID;
								custGuid = SdlCache.ActiveVenue.PastelDebtorControlGuid;
							}
							if (custID <= 0) custID = SdlCache.ActiveVenue.PastelCashSaleID;
							if (SdlCache.GuidIsNullOrEmpty(custGuid)) custGuid = SdlCache.ActiveVenue.PastelCashSaleGuid;

							payment["CustomerId"] = custID;
							payment["CustomerGuid"] = custGuid;
							int ID = db.SQLGetId(dr, 7);
							// A transaction mapping id not above zero is sent as 0.
							payment["ID"] = ID > 0 ? ID : 0;
							payment["BankAccountGuid"] = db.SQLGetGuid(dr, 20);
							payment["InvoiceGuid"] = db.SQLGetGuid(dr, 21);
							payment["InternalGuid"] = db.SQLGetGuid(dr, 22);

							// IsDeposit is true when the transaction's DateEffective is later than
							// the DateClosed of export pExportID. Equal dates give false.
							payment["IsDeposit"] = db.SQLGetDateTime(dr, 9) > db.SQLGetDateTime(dr, 23);

							pObjList.Add(payment);
						}
					}

					#region BankFeeSupplierPaymentLoop
					//Supplier Payment for 'miscpayment' -> BankAccount
					SQL = "SELECT TransactionID,(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID "
						+ "FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=SdTransactions.PaymentTypeID AND SdlPastelMappings.CloseID IS NULL),"
						+ "Comments,Amount,BankDate,SdTransactions.PaymentTypeID,"
						+ "isnull((SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_InternalID IS NOT NULL AND SdlPastelMappings.AccountID=SdTransactions.AccountID), "
						+ "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID "
						+ "FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=SdTransactions.ReservationID and SdlPastelMappings.contactid=SdTransactions.contactid)),"
						+ "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SdTransactions.TransactionID),"
						+ "DateCreated,DateEffective,ReservationID,Quantity,ISNULL((SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE "
						+ SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdTransactions.AccountID),(SELECT (ISNULL(FirstName,'') + ' ' + ISNULL(LastName, '')) FROM "
						+ SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SdTransactions.ContactID)),"
						+ "(SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled = "+ DatabaseHandler.SQLBoolean(false) +"),"
						+ "SdTransactions.contactid,SdTransactions.AccountID,(SELECT AccountNumber FROM " + SdlCache.GetSharedTableName("SdAccounts")
						+ " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdTransactions.AccountID),GLAccount,GLAccountDescription,"
						+ "(SELECT IssueDate FROM SdInvoices WHERE InvoiceID = (SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled = "+ DatabaseHandler.SQLBoolean(false) +")),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=SdTransactions.PaymentTypeID AND SdlPastelMappings.CloseID IS NULL),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID = (SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled = "+ DatabaseHandler.SQLBoolean(false) +")),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SdTransactions.TransactionID),"
						+ "(SELECT DateClosed FROM SdlAccountingExports (NOLOCK) WHERE AccountingExportID = " + pExportID + "),"
						+ "isnull((SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InternalGuid IS NOT NULL AND SdlPastelMappings.AccountID=SdTransactions.AccountID), "
					    + "(SELECT TOP 1 SdlPastelMappings.InternalGuid "
						+ "FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=SdTransactions.ReservationID and SdlPastelMappings.contactid=SdTransactions.contactid)) "
						+ "FROM SdTransactions LEFT OUTER JOIN SdlGLCodes ON SdTransactions.PaymentTypeID=SdlGLCodes.PaymentTypeID WHERE SdTransactions.PaymentTypeID IS NOT NULL AND "
						+ getIDString(pStartExportID, pExportID)
						+ (pAccountID > 0 ? " AND SdTransactions.AccountID=" + pAccountID : "") + " AND ((SdTransactions.PaymentTypeID=" + (int)PaymentMethods.AccountTransactions
						+ ") AND SdTransactions.ReservationID IS NULL AND SdTransactions.AccountID IS NULL AND SdTransactions.ContactID IS NULL AND SdTransactions.PosTabID IS NULL)";
					// This query returns the same 25 columns as the first one, so the loop below
					// reads the same indexes. Only the WHERE differs: it takes account-transaction
					// rows with no reservation, account, contact or POS tab link. Together the two
					// queries split every transaction that has a payment type between them, with
					// no overlap.
					SQL += exludeUploaded("TransactionID", "SdTransactions.TransactionID");

					db.CreateCommand(SQL);
					db.SetCommandTimeout(0);
					using (DbDataReader dr = db.ExecuteReader())
					{
						// The supplier object is fetched once, only when there are rows, and the
						// same instance is attached to every record from this loop. miscSupplier
						// also writes pMessage.
						var supplier = new JObject();
						if (dr.HasRows)
						{
							// The first argument is true only when posting and the venue has no
							// payout supplier account id above zero.
							miscSupplier(pDoPost && SdlCache.ActiveVenue.PastelPayoutSuppAccountID <= 0, pExportID, out pMessage, out supplier);
						}

						while (dr.Read())
						{
							payment = new JObject();
							payment["PostSupplierPayment"] = true;//Supplier Bank Payment
							payment["TransactionID"] = db.SQLGetId(dr, 0);
							payment["BankAccountId"] = db.SQLGetId(dr, 1);
							// Every record in this loop names the venue's payout supplier account
							// id.
							payment["SupplierId"] = SdlCache.ActiveVenue.PastelPayoutSuppAccountID;
							payment["Reference"] = db.SQLGetString(dr, 2);
							payment["Total"] = db.SQLGetDecimal(dr, 3) * -1;
							payment["Date"] = db.SQLGetDateTime(dr, 4);
							int bankPayID = db.SQLGetId(dr, 5);
							payment["PaymentTypeID"] = bankPayID;
							payment["ExpenseTypeID"] = -1; 
							payment["Discount"] = 0;
							payment["Reconciled"] = false;
							payment["DateCreated"] = db.SQLGetDateTime(dr, 8);
							payment["DateEffective"] = db.SQLGetDateTime(dr, 9);
							payment["ResID"] = "" + db.SQLGetId(dr, 10);
							payment["Qty"] = dr.GetInt16(11);
							payment["Debtor"] = db.SQLGetString(dr, 12);
							payment["InvoiceID"] = db.SQLGetId(dr, 13);
							payment["ContactID"] = "" + db.SQLGetId(dr, 14);
							payment["AccID"] = "" + db.SQLGetId(dr, 15);
							payment["AccountNumber"] = db.SQLGetString(dr, 16);
							payment["GLCode"] = db.SQLGetString(dr, 17);
							if (string.IsNullOrEmpty(payment["GLCode"] + ""))
							    payment["GLCode"] = "Undefined";
							payment["GLDesc"] = db.SQLGetString(dr, 18);
							if (string.IsNullOrEmpty(payment["GLDesc"] + ""))
								payment["GLDesc"] = "Undefined";
							payment["Description"] = ((int)payment["ResID"] > 0 ? payment["ResID"] : "");
							payment["Comments"] = ((int)payment["ResID"] > 0 ? payment["ResID"] + " - " : "") + payment["Debtor"];

							payment["IssueDateString"] = !dr.IsDBNull(19) ? db.SQLGetDateTime(dr, 19).ToString("dd/MM/yyyy") : "";

							// The payment type is not mapped here, so every supplier payment is
							// sent as Cash.
							var paymentMethod = PaymentMethods.Cash;

							payment["PaymentMethod"] = (int)paymentMethod;

							// Customer resolution follows the same steps as the first loop, using
							// the same column indexes.
							int custID = db.SQLGetId(dr, 6);
							Guid custGuid = db.SQLGetGuid(dr, 24);
							if (SdlCache.ActiveVenue.PostSummary && db.SQLGetId(dr, 14) > 0)
							{
								custID = SdlCache.ActiveVenue.PastelGuestControlID;
								custGuid = SdlCache.ActiveVenue.PastelDebtorControlGuid;
							}
							if (custID <= 0) custID = SdlCache.ActiveVenue.PastelCashSaleID;
							if (SdlCache.GuidIsNullOrEmpty(custGuid)) custGuid = SdlCache.ActiveVenue.PastelCashSaleGuid;

							payment["CustomerId"] = custID;
							payment["CustomerGuid"] = custGuid;
							int ID = db.SQLGetId(dr, 7);
							payment["ID"] = ID > 0 ? ID : 0;
							payment["BankAccountGuid"] = db.SQLGetGuid(dr, 20);
							payment["InvoiceGuid"] = db.SQLGetGuid(dr, 21);
							payment["InternalGuid"] = db.SQLGetGuid(dr, 22);

							payment["IsDeposit"] = db.SQLGetDateTime(dr, 9) > db.SQLGetDateTime(dr, 23);

							// The nested bank account is built from the row's GL code. Its name,
							// code and bank name all equal GLCode, or "Undefined" when none is
							// set. Its description is GLDesc and its id is the open payment-type
							// mapping id from column 1.
							var bankAccount = new JObject();
							bankAccount["Name"] = payment["GLCode"];
							bankAccount["XeroCode"] = bankAccount["Name"];
							bankAccount["Description"] = payment["GLDesc"];
							bankAccount["BankName"] = bankAccount["Name"];
							bankAccount["Active"] = true;
							bankAccount["Default"] = false;
							bankAccount["ID"] = db.SQLGetId(dr, 1);
							payment["BankAccount"] = bankAccount;
							// This is the shared supplier instance fetched once before the loop.
							payment["Supplier"] = supplier;
							pObjList.Add(payment);
						}
					}
					#endregion

					#region MisReceiptsLoop
					// Columns read by index: 0 TransactionID, 1 Comments, 2 Amount, 3 and 11
					// DateEffective, 4 ExpenseTypeID, and 5 to 7 the open Cash, EFT and CreditCard
					// mapping ids. Column 8 is the account mapping id with a
					// reservation-and-contact fallback and 9 the transaction mapping id. Column 15
					// is ContactID, 20 to 22 the Cash, EFT and CreditCard mapping guids, 23 the
					// invoice guid, 24 the transaction guid and 25 the guid counterpart of 8. Rows
					// are expense types flagged ShowRefund, minus the seven types excluded at the
					// end.
					SQL = "SELECT TransactionID,Comments,Amount,"
						+ "DateEffective,SdTransactions.ExpenseTypeID,"
						+ "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=" + (int)PaymentMethods.Cash
						+ " AND SdlPastelMappings.CloseID IS NULL),"
						+ "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=" + (int)PaymentMethods.EFT
						+ " AND SdlPastelMappings.CloseID IS NULL),"
						+ "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=" + (int)PaymentMethods.CreditCard
						+ " AND SdlPastelMappings.CloseID IS NULL),"
	                    + "isnull((SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_InternalID IS NOT NULL AND SdlPastelMappings.AccountID=SdTransactions.AccountID), "
	                    + "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=SdTransactions.ReservationID and SdlPastelMappings.contactid=SdTransactions.contactid)),"
						+ "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SdTransactions.TransactionID),"
						+ "DateCreated,DateEffective,ReservationID,Quantity,ISNULL((SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE "
						+ SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdTransactions.AccountID)," +
						"(SELECT (ISNULL(FirstName,'') + ' ' + ISNULL(LastName, '')) FROM "
						+ SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SdTransactions.ContactID)),"
						+ "SdTransactions.contactid,SdTransactions.AccountID,(SELECT AccountNumber FROM " + SdlCache.GetSharedTableName("SdAccounts") 
						+ " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdTransactions.AccountID),GLAccount,GLAccountDescription,"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=" + (int)PaymentMethods.Cash
						+ " AND SdlPastelMappings.CloseID IS NULL),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=" + (int)PaymentMethods.EFT
						+ " AND SdlPastelMappings.CloseID IS NULL),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=" + (int)PaymentMethods.CreditCard
						+ " AND SdlPastelMappings.CloseID IS NULL),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID = (SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled = "+ DatabaseHandler.SQLBoolean(false) +")),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SdTransactions.TransactionID),"
	                    + "isnull((SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InternalGuid IS NOT NULL AND SdlPastelMappings.AccountID=SdTransactions.AccountID), "
	                    + "(SELECT TOP 1 SdlPastelMappings.InternalGuid "
						+ "FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=SdTransactions.ReservationID and SdlPastelMappings.contactid=SdTransactions.contactid)) "
						+ "FROM SdTransactions LEFT OUTER JOIN SdlGLCodes ON SdTransactions.ExpenseTypeID=SdlGLCodes.ExpenseTypeID WHERE SdTransactions.ExpenseTypeID IN "
						+ "(SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WHERE SdlExpenseTypes.ShowRefund="+DatabaseHandler.SQLBoolean(true)+") AND "
						+ getIDString(pStartExportID, pExportID)
						+ (pAccountID > 0 ? " AND SdTransactions.AccountID=" + pAccountID : "")
						+ " AND SdTransactions.ExpenseTypeID<>" + (int)Enums.ExpenseTypes.AccountTransactions 
						+ " AND SdTransactions.ExpenseTypeID<>" + (int)Enums.ExpenseTypes.Refund_from_Credit_Card
						+ " AND SdTransactions.ExpenseTypeID<>" + (int)Enums.ExpenseTypes.Hotel_Directs
						+ " AND SdTransactions.ExpenseTypeID<>" + (int)Enums.ExpenseTypes.Refund
						+ " AND SdTransactions.ExpenseTypeID<>" + (int)Enums.ExpenseTypes.Refund_to_Credit_Card
						+ " AND SdTransactions.ExpenseTypeID<>" + (int)Enums.ExpenseTypes.Refund_to_Client_Credit
						+ " AND SdTransactions.ExpenseTypeID<>" + (int)Enums.ExpenseTypes.Bar_Close;
	                SQL += exludeUploaded("TransactionID", "SdTransactions.TransactionID");

					db.CreateCommand(SQL);
					db.SetCommandTimeout(0);
					using (DbDataReader dr = db.ExecuteReader())
					{
						while (dr.Read())
						{
							payment = new JObject();
	                        payment["PostSupplierPayment"] = false;
							payment["TransactionID"] = db.SQLGetId(dr, 0);
							payment["Reference"] = db.SQLGetString(dr, 1);
							payment["Total"] = db.SQLGetDecimal(dr, 2) * -1;
							// Date here is DateEffective, whereas the payment-type loops use
							// BankDate.
							payment["Date"] = db.SQLGetDateTime(dr, 3);
					        int expID = db.SQLGetId(dr, 4);
							// Expense-based records carry PaymentTypeID -1, just as the
							// payment-type loops carry ExpenseTypeID -1.
							payment["PaymentTypeID"] = -1;
							payment["ExpenseTypeID"] = expID;
							payment["Discount"] = 0;
							payment["Reconciled"] = false;

	                        // The default bank account is the open Cash mapping. The branch below
	                        // may replace the id and guid together.
	                        payment["BankAccountId"] = db.SQLGetId(dr, 5);
					        payment["BankAccountGuid"] = db.SQLGetGuid(dr, 20);

							payment["DateCreated"] = db.SQLGetDateTime(dr, 10);
							payment["DateEffective"] = db.SQLGetDateTime(dr, 11);
							payment["ResID"] = "" + db.SQLGetId(dr, 12);
							payment["Qty"] = dr.GetInt16(13);
							payment["Debtor"] = db.SQLGetString(dr, 14);				
							payment["ContactID"] = "" + db.SQLGetId(dr, 15);
							payment["AccID"] = "" + db.SQLGetId(dr, 16);
							payment["AccountNumber"] = db.SQLGetString(dr, 17);
							payment["GLCode"] = db.SQLGetString(dr, 18);
							if (string.IsNullOrEmpty(payment["GLCode"] + ""))
							    payment["GLCode"] = "Undefined";
							payment["GLDesc"] = db.SQLGetString(dr, 19);
							if (string.IsNullOrEmpty(payment["GLDesc"] + ""))
								payment["GLDesc"] = "Undefined";
							payment["Description"] = ((int)payment["ResID"] > 0 ? payment["ResID"] : "");
							payment["Comments"] = ((int)payment["ResID"] > 0 ? payment["ResID"] + " - " : "") + payment["Debtor"];

							// RefundToEFT switches to the EFT mapping and RefundToVisa to the
							// credit-card mapping; any other expense type stays on Cash. The id
							// and guid are replaced as a pair, so both point at the same mapping.
							var paymentMethod = PaymentMethods.Cash;
					        if (expID == (int) Enums.ExpenseTypes.RefundToEFT)
					        {
					            payment["BankAccountId"] = db.SQLGetId(dr, 6);
	                            payment["BankAccountGuid"] = db.SQLGetGuid(dr, 21);
								paymentMethod = PaymentMethods.EFT;
					        }
					        else if (expID == (int) Enums.ExpenseTypes.RefundToVisa)
					        {
					            payment["BankAccountId"] = db.SQLGetId(dr, 7);
	                            payment["BankAccountGuid"] = db.SQLGetGuid(dr, 22);
								paymentMethod = PaymentMethods.CreditCard;
					        }
							payment["PaymentMethod"] = (int)paymentMethod;

					        // The fallback steps are the same as in the payment loops. Columns 8
					        // and 25 supply the id and guid, and column 15 supplies ContactID.
					        int custID = db.SQLGetId(dr, 8);
					        Guid custGuid = db.SQLGetGuid(dr, 25);
					        if (SdlCache.ActiveVenue.PostSummary && db.SQLGetId(dr, 15) > 0)
					        {
					            custID = SdlCache.ActiveVenue.PastelGuestControlID;
					            custGuid = SdlCache.ActiveVenue.PastelDebtorControlGuid;
					        }
					        if (custID <= 0) custID = SdlCache.ActiveVenue.PastelCashSaleID;
					        if (SdlCache.GuidIsNullOrEmpty(custGuid)) custGuid = SdlCache.ActiveVenue.PastelCashSaleGuid;

							payment["CustomerId"] = custID;
							payment["CustomerGuid"] = custGuid;
							int ID = db.SQLGetId(dr, 9);
							payment["ID"] = ID > 0 ? ID : 0;
					        payment["InvoiceGuid"] = db.SQLGetGuid(dr, 23);
					        payment["InternalGuid"] = db.SQLGetGuid(dr, 24);


							pObjList.Add(payment);
						}
					}
					#endregion

					#region MisSuppliersLoop
					// This query uses the same 26-column layout as the previous one, except column
					// 8, which here is only the account mapping id with no reservation-and-contact
					// fallback. Column 25 still has that fallback. Only the Refund,
					// Refund_to_Credit_Card and Refund_to_Client_Credit expense types are read,
					// which are exactly the refund types the previous query excluded.
					SQL = "SELECT TransactionID,Comments,Amount,"
						+ "DateEffective,SdTransactions.ExpenseTypeID,"
						+ "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=" + (int)PaymentMethods.Cash
						+ " AND SdlPastelMappings.CloseID IS NULL),"
						+ "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=" + (int)PaymentMethods.EFT
						+ " AND SdlPastelMappings.CloseID IS NULL),"
						+ "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=" + (int)PaymentMethods.CreditCard
						+ " AND SdlPastelMappings.CloseID IS NULL),"
	                    + "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_InternalID IS NOT NULL AND SdlPastelMappings.AccountID=SdTransactions.AccountID),"
						+ "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SdTransactions.TransactionID),"
						+ "DateCreated,DateEffective,ReservationID,Quantity,ISNULL((SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE "
						+ SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdTransactions.AccountID),(SELECT (ISNULL(FirstName,'') + ' ' + ISNULL(LastName, '')) FROM "
						+ SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SdTransactions.ContactID)),"
						+ "SdTransactions.contactid,SdTransactions.AccountID,(SELECT AccountNumber FROM " + SdlCache.GetSharedTableName("SdAccounts") 
						+ " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdTransactions.AccountID),GLAccount,GLAccountDescription,"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=" + (int)PaymentMethods.Cash
						+ " AND SdlPastelMappings.CloseID IS NULL),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=" + (int)PaymentMethods.EFT
						+ " AND SdlPastelMappings.CloseID IS NULL),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID=" + (int)PaymentMethods.CreditCard
						+ " AND SdlPastelMappings.CloseID IS NULL),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID = (SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled = "+ DatabaseHandler.SQLBoolean(false) +")),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SdTransactions.TransactionID),"
	                    + "isnull((SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InternalGuid IS NOT NULL AND SdlPastelMappings.AccountID=SdTransactions.AccountID), "
	                    + "(SELECT TOP 1 SdlPastelMappings.InternalGuid "
						+ "FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=SdTransactions.ReservationID and SdlPastelMappings.contactid=SdTransactions.contactid)) "
						+ "FROM SdTransactions LEFT OUTER JOIN SdlGLCodes ON SdTransactions.ExpenseTypeID=SdlGLCodes.ExpenseTypeID WHERE (SdTransactions.ExpenseTypeID ="
						+ (int)Enums.ExpenseTypes.Refund + " OR SdTransactions.ExpenseTypeID ="+ (int)Enums.ExpenseTypes.Refund_to_Credit_Card+" OR SdTransactions.ExpenseTypeID = "
						+ (int)Enums.ExpenseTypes.Refund_to_Client_Credit+") AND " + getIDString(pStartExportID, pExportID)
						+ (pAccountID > 0 ? " AND SdTransactions.AccountID=" + pAccountID : "");
					SQL += exludeUploaded("TransactionID", "SdTransactions.TransactionID");

					db.CreateCommand(SQL);
					db.SetCommandTimeout(0);
					using (DbDataReader dr = db.ExecuteReader())
					{
						while (dr.Read())
						{						
							payment = new JObject();
	                        payment["PostSupplierPayment"] = false;
							payment["TransactionID"] = db.SQLGetId(dr, 0);
							payment["Reference"] = db.SQLGetString(dr, 1);
							payment["Total"] = db.SQLGetDecimal(dr, 2) * -1;
							payment["Date"] = db.SQLGetDateTime(dr, 3);
					        int expID = db.SQLGetId(dr, 4);
							payment["PaymentTypeID"] = -1;
							payment["ExpenseTypeID"] = expID;
							payment["Discount"] = 0;
							payment["Reconciled"] = false;
	                        
							// The record starts on the Cash mapping; the branch below may swap
							// both id and guid to the credit-card mapping.
							payment["BankAccountId"] = db.SQLGetId(dr, 5);
							payment["BankAccountGuid"] = db.SQLGetGuid(dr, 20);

							payment["DateCreated"] = db.SQLGetDateTime(dr, 10);
							payment["DateEffective"] = db.SQLGetDateTime(dr, 11);
							payment["ResID"] = "" + db.SQLGetId(dr, 12);
							payment["Qty"] = dr.GetInt16(13);
							payment["Debtor"] = db.SQLGetString(dr, 14);				
							payment["ContactID"] = "" + db.SQLGetId(dr, 15);
							payment["AccID"] = "" + db.SQLGetId(dr, 16);
							payment["AccountNumber"] = db.SQLGetString(dr, 17);
							payment["GLCode"] = db.SQLGetString(dr, 18);
							if (string.IsNullOrEmpty(payment["GLCode"] + ""))
							    payment["GLCode"] = "Undefined";
							payment["GLDesc"] = db.SQLGetString(dr, 19);
							if (string.IsNullOrEmpty(payment["GLDesc"] + ""))
								payment["GLDesc"] = "Undefined";
							payment["Description"] = ((int)payment["ResID"] > 0 ? payment["ResID"] : "");
							payment["Comments"] = ((int)payment["ResID"] > 0 ? payment["ResID"] + " - " : "") + payment["Debtor"];


							var paymentMethod = PaymentMethods.Cash;
							// Refund_to_Credit_Card takes the credit-card columns (7 and 22) with
							// method CreditCard. Refund_to_Client_Credit takes the credit-card
							// columns (7 and 22) with method EFT. Plain Refund stays on the cash
							// mapping.
							if (expID == (int)Enums.ExpenseTypes.Refund_to_Credit_Card)
							{
								payment["BankAccountId"] = db.SQLGetId(dr, 7);
								payment["BankAccountGuid"] = db.SQLGetGuid(dr, 22);
								paymentMethod = PaymentMethods.CreditCard;
							}
							else if (expID == (int)Enums.ExpenseTypes.Refund_to_Client_Credit)
					        {
					            payment["BankAccountId"] = db.SQLGetId(dr, 7);
								payment["BankAccountGuid"] = db.SQLGetGuid(dr, 22);
								paymentMethod = PaymentMethods.EFT;
					        }
							payment["PaymentMethod"] = (int)paymentMethod;

							// Customer id and guid are taken as the helpers return them, with no
							// control-account or cash-sale fallback, unlike the other loops.
							payment["CustomerId"] = db.SQLGetId(dr, 8);
							payment["CustomerGuid"] = db.SQLGetGuid(dr, 25);
							int ID = db.SQLGetId(dr, 9);
							// A transaction mapping id not above zero is sent as 0.
							payment["ID"] = ID > 0 ? ID : 0;
					        payment["InvoiceGuid"] = db.SQLGetGuid(dr, 23);
					        payment["InternalGuid"] = db.SQLGetGuid(dr, 24);


							pObjList.Add(payment);
						}
					}
					#endregion

					#region MisClosesLoop
					// This query returns 22 columns. Column 5 is the open Bar_Close mapping id, 6
					// the account mapping id with a reservation-and-contact fallback, 7 the
					// transaction mapping id, 8 DateCreated, 9 DateEffective and 13 ContactID.
					// Column 18 is the Bar_Close mapping guid, 19 the invoice guid, 20 the
					// transaction guid and 21 the guid counterpart of 6. Only Bar_Close expense
					// rows are read.
					SQL = "SELECT TransactionID,Comments,Amount,"
						+ "DateEffective,SdTransactions.ExpenseTypeID,"
						+ "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ExpenseTypeID="
	                                        + (int)Enums.ExpenseTypes.Bar_Close + " AND SdlPastelMappings.CloseID IS NULL),"
	                                        + "isnull((SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_InternalID IS NOT NULL AND SdlPastelMappings.AccountID=SdTransactions.AccountID), "
	                                        + "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=SdTransactions.ReservationID and SdlPastelMappings.contactid=SdTransactions.contactid)),"
						+ "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SdTransactions.TransactionID),"
						+ "DateCreated,DateEffective,ReservationID,Quantity,ISNULL((SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE "
						+ SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdTransactions.AccountID),(SELECT (ISNULL(FirstName,'') + ' ' + ISNULL(LastName, '')) FROM "
						+ SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SdTransactions.ContactID)),"
						+ "SdTransactions.contactid,SdTransactions.AccountID,(SELECT AccountNumber FROM " + SdlCache.GetSharedTableName("SdAccounts") 
						+ " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdTransactions.AccountID),GLAccount,GLAccountDescription,"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.ExpenseTypeID=" + (int)Enums.ExpenseTypes.Bar_Close
						+ " AND SdlPastelMappings.CloseID IS NULL),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID = (SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled = "+ DatabaseHandler.SQLBoolean(false) +")),"
						+ "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SdTransactions.TransactionID),"
	                    + "isnull((SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InternalGuid IS NOT NULL AND SdlPastelMappings.AccountID=SdTransactions.AccountID), "
	                    + "(SELECT TOP 1 SdlPastelMappings.InternalGuid "
						+ "FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID=SdTransactions.ReservationID and SdlPastelMappings.contactid=SdTransactions.contactid)) "
						+ "FROM SdTransactions LEFT OUTER JOIN SdlGLCodes ON SdTransactions.ExpenseTypeID=SdlGLCodes.ExpenseTypeID WHERE SdTransactions.ExpenseTypeID ="
						+ (int)Enums.ExpenseTypes.Bar_Close + (pAccountID > 0 ? " AND SdTransactions.AccountID=" + pAccountID : "") + " AND " + getIDString(pStartExportID, pExportID);
					SQL += exludeUploaded("TransactionID", "SdTransactions.TransactionID");

					db.CreateCommand(SQL);
					db.SetCommandTimeout(0);
					using (DbDataReader dr = db.ExecuteReader())
					{
						while (dr.Read())
						{
							payment = new JObject();
	                        payment["PostSupplierPayment"] = false;
							payment["TransactionID"] = db.SQLGetId(dr, 0);
							payment["Reference"] = db.SQLGetString(dr, 1);
							payment["Total"] = db.SQLGetDecimal(dr, 2) * -1;
							payment["Date"] = db.SQLGetDateTime(dr, 3);
					        int expID = db.SQLGetId(dr, 4);
							payment["PaymentTypeID"] = -1;
							payment["ExpenseTypeID"] = expID;
							payment["Discount"] = 0;
							payment["Reconciled"] = false;

	                        // The bank account id and guid both come from the Bar_Close mapping,
	                        // in columns 5 and 18.
	                        payment["BankAccountId"] = db.SQLGetId(dr, 5);  

							payment["DateCreated"] = db.SQLGetDateTime(dr, 8);
							payment["DateEffective"] = db.SQLGetDateTime(dr, 9);
							payment["ResID"] = "" + db.SQLGetId(dr, 10);
							payment["Qty"] = dr.GetInt16(11);
							payment["Debtor"] = db.SQLGetString(dr, 12);				
							payment["ContactID"] = "" + db.SQLGetId(dr, 13);
							payment["AccID"] = "" + db.SQLGetId(dr, 14);
							payment["AccountNumber"] = db.SQLGetString(dr, 15);
							payment["GLCode"] = db.SQLGetString(dr, 16);
							if (string.IsNullOrEmpty(payment["GLCode"] + ""))
							    payment["GLCode"] = "Undefined";
							payment["GLDesc"] = db.SQLGetString(dr, 17);
							if (string.IsNullOrEmpty(payment["GLDesc"] + ""))
								payment["GLDesc"] = "Undefined";
							payment["Description"] = ((int)payment["ResID"] > 0 ? payment["ResID"] : "");
							payment["Comments"] = ((int)payment["ResID"] > 0 ? payment["ResID"] + " - " : "") + payment["Debtor"];

							// Every close is sent as a credit-card payment, whatever the row
							// holds.
							payment["PaymentMethod"] = (int)PaymentMethods.CreditCard;

					        // The fallback steps match the payment loops, but in this layout the
					        // ContactID test reads column 13.
					        int custID = db.SQLGetId(dr, 6);
					        Guid custGuid = db.SQLGetGuid(dr, 21);
					        if (SdlCache.ActiveVenue.PostSummary && db.SQLGetId(dr, 13) > 0)
					        {
					            custID = SdlCache.ActiveVenue.PastelGuestControlID;
					            custGuid = SdlCache.ActiveVenue.PastelDebtorControlGuid;
					        }
					        if (custID <= 0) custID = SdlCache.ActiveVenue.PastelCashSaleID;
					        if (SdlCache.GuidIsNullOrEmpty(custGuid)) custGuid = SdlCache.ActiveVenue.PastelCashSaleGuid;

							payment["CustomerId"] = custID;
							payment["CustomerGuid"] = custGuid;
					        int ID = db.SQLGetId(dr, 7);
							payment["ID"] = ID > 0 ? ID : 0;
							payment["BankAccountGuid"] = db.SQLGetGuid(dr, 18);
					        payment["InvoiceGuid"] = db.SQLGetGuid(dr, 19);
					        payment["InternalGuid"] = db.SQLGetGuid(dr, 20);


							pObjList.Add(payment);
						}
					}
					#endregion
				}
				
				// Posting starts only after all five queries have run and the handle is closed. It
				// is skipped for the FpNav accounting system, for which the list is only returned.
				if (pDoPost && SdlCache.ActiveVenue.AccountingSystem != AccountingSystems.FpNav)
				{
					// Records post in list order: payment-type rows, supplier payments, misc
					// receipts, refunds, then closes. A failure returns at once, leaving earlier
					// records posted and linked and later ones unsent.
					foreach (JObject rec in pObjList)
					{
						string err = "";
						// A record goes to SupplierPayment/Save only when PostSupplierPayment is
						// true, which only the second loop sets; all others go to
						// CustomerReceipt/Save. On success, err carries the response body, which
						// is parsed next.
						if (!getWebResponse(rec["PostSupplierPayment"] != null
							&& Convert.ToBoolean(rec["PostSupplierPayment"])
							? "SupplierPayment/Save" : "CustomerReceipt/Save", rec, ref err, pExportID, false))
						{
							pMessage = err;
							return false;
						}

						// The response has to be a JSON object with a numeric ID. A missing or
						// non-numeric ID throws here and ends in the catch below.
						var jObject = JObject.Parse(err);
						// The link maps this transaction to the returned id through the
						// Pastel_InternalID field. It is added right after each post, before the
						// next record is sent.
						var link = initStruct();
						link.UpdateFieldName = "Pastel_InternalID";
						link.Pastel_InternalID = (int)jObject["ID"];
						link.TransactionID = (int)rec["TransactionID"];

						if (!addLink(link))
						{
							// A failed link stops the loop just as a failed post does, after the
							// record itself has already been saved remotely.
							pMessage = "Could not map object";
							return false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception, whether from a query, the parse or the link step, is logged and
				// gives false. pMessage is not set here, so it keeps the last value written to it.
				Utils.WriteLog(ex, Utils.LogType.ACCTG);
				return false;
			}
			// This is reached when all queries ran and, if posting, every record was saved and
			// linked. An empty result also returns true.
			return true;
		}
	}
}
