/*
 * Builds the list of general-ledger accounts that an accounting export needs, and either hands
 * that list back or saves each account to the accounting web service. The list is built from venue
 * settings in GarletorCache and from SdlGLCodes rows, each joined to its SdlPastelMappings entry.
 * The IDs the service returns go back into the venue settings or into mapping links. Helper
 * methods look up tax and internal codes in SdlPastelMappings and pick a tax type ID. They also
 * build export-ID filter text. PostToSage saves tax types in one transaction and then runs the
 * posting steps in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Sockets;
using System.Windows.Forms;
using DatabaseHandlers.DatabaseInterface;
using Newtonsoft.Json.Linq;
using SBase;
using Base;
using TCPClient;
using LANREVO;
using LanteLio;
using BaseClasses;

namespace BelraBex
{
	public partial class SdlAccountingExports
	{
		private static bool ExpenseTypes(ref JArray pObjList, ref string pMessage)
		{
			// The caller always gets a fresh array. Only the AccountingSystem.Xero branch fills
			// it; in the Pastel branch it stays empty and the accounts are saved through the web
			// service.
			pObjList = new JArray();
			bool vRetVal = true;
			JObject vCategory = new JObject();
			JObject vRetValue = new JObject();
			List<JObject> vExpenseTypes = new List<JObject>();
			string vSQL = "";

			try
			{
				// A deposit control account is added when the system is not Pastel. The RC deposit
				// control account below is added only when it is Pastel, so exactly one of the two
				// is in the list.
				if (GarletorCache.ActiveVenue.AccountingSystem != (int) Enums.AccountingSystem.Pastel)
				{
					vRetValue = new JObject();
					vRetValue["Name"] = GarletorCache.ActiveVenue.PastelDepositCode;
					// Assigning the same JToken is enough here, because Name and XeroCode must
					// carry the same text for this entry.
					vRetValue["XeroCode"] = vRetValue["Name"];
					vRetValue["Description"] = GarletorCache.ActiveVenue.PastelDepositDescription;
					vRetValue["Active"] = true;
					vRetValue["OpeningBalanceItem"] = false;
					vRetValue["DepositControlAccount"] = true;
					vRetValue["RCDepositControlAccount"] = false;
					vRetValue["InternalGuid"] = GarletorCache.ActiveVenue.PastelDepositGuid;
					vRetValue["ID"] = GarletorCache.ActiveVenue.PastelDepositID;
					vCategory = new JObject();
					if (GarletorCache.ActiveVenue.AccountingSystem == (int) Enums.AccountingSystem.Xero)
					{
						vCategory["ID"] = (int) Enums.Xero_AccountTypes.Current_Liability;  //Current Liability
						vCategory["Description"] = "Current Liability"; 
					}
					else //Pastel
					{
						vCategory["ID"] = (int) Enums.Pastel_AccountTypes.Sales;;  //Sales
						vCategory["Description"] = "Sales"; 
					}
					vRetValue["Category"] = vCategory;
					vExpenseTypes.Add(vRetValue);
				}

				if (GarletorCache.ActiveVenue.AccountingSystem == (int) Enums.AccountingSystem.Pastel)
				{
					vRetValue = new JObject();
					vRetValue["Name"] = GarletorCache.ActiveVenue.PastelRCDepositCode;
					vRetValue["Description"] = GarletorCache.ActiveVenue.PastelRCDepositDescription;
					vRetValue["Active"] = true;
					vRetValue["OpeningBalanceItem"] = false;
					vRetValue["DepositControlAccount"] = false;
					vRetValue["RCDepositControlAccount"] = true;
					vRetValue["ID"] = GarletorCache.ActiveVenue.PastelRCDepositID;
					vCategory = new JObject();
					vCategory["ID"] = (int) Enums.Pastel_AccountTypes.Current_Liabilities;  //Current Liabilities
					vCategory["Description"] = "Current Liabilities"; 
					vRetValue["Category"] = vCategory;
					vExpenseTypes.Add(vRetValue);
				}

				// One handle serves both queries in turn. Each reader is disposed before the next
				// CreateCommand, so a new command never runs while a reader is still open on the
				// handle.
				using (IDatabase vDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					vRetValue = new JObject();
					vRetValue["Name"] = "Opening Balance";
					vRetValue["XeroCode"] = "Open Bal";
					vRetValue["Description"] = vRetValue["Name"];
					vRetValue["Active"] = true;
					vRetValue["OpeningBalanceItem"] = true;
					vRetValue["DepositControlAccount"] = false;
					vRetValue["RCDepositControlAccount"] = false;
					vCategory = new JObject();
					if (GarletorCache.ActiveVenue.AccountingSystem == (int) Enums.AccountingSystem.Xero)
					{
						vCategory["ID"] = (int) Enums.Xero_AccountTypes.Sales;  //Sales
						vCategory["Description"] = "Sales"; 
					}
					else //pastel
					{
						vCategory["ID"] = (int) Enums.Pastel_AccountTypes.Sales;  //Sales
						vCategory["Description"] = "Sales"; 
					}
					vRetValue["Category"] = vCategory;
					// IDs that are not positive are sent as 0, and a null or empty Guid is sent as
					// Guid.Empty. This covers an opening-balance item that has not been saved yet.
					vRetValue["ID"] = (GarletorCache.ActiveVenue.PastelCreateItemID > 0 ? GarletorCache.ActiveVenue.PastelCreateItemID : 0);
					vRetValue["InternalGuid"] = (GarletorCache.GuidIsNullOrEmpty(GarletorCache.ActiveVenue.PastelCreateItemGuid) == false
					                             ? GarletorCache.ActiveVenue.PastelCreateItemGuid
					                             : Guid.Empty);
					vExpenseTypes.Add(vRetValue);

					// Columns 0 to 6 are GLAccount, GLAccountDescription, the mapped
					// Pastel_InternalID, the mapped InternalGuid, ExpenseTypeID, GLAccountType and
					// GLAccountTypeID. A mapping counts only when it has no CloseID and either
					// both PosRevenueIDs are NULL or they are equal.
					vSQL = "SELECT GLAccount,GLAccountDescription,(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE ((SdlGLCodes.ExpenseTypeID IS NOT NULL AND SdlPastelMappings.ExpenseTypeID=SdlGLCodes.ExpenseTypeID AND SdlPastelMappings.CloseID IS NULL AND ((SdlPastelMappings.PosRevenueID IS NULL AND SdlGLCodes.PosRevenueID IS NULL) OR SdlPastelMappings.PosRevenueID=SdlGLCodes.PosRevenueID)))),(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE ((SdlGLCodes.ExpenseTypeID IS NOT NULL AND SdlPastelMappings.ExpenseTypeID=SdlGLCodes.ExpenseTypeID AND SdlPastelMappings.CloseID IS NULL AND ((SdlPastelMappings.PosRevenueID IS NULL AND SdlGLCodes.PosRevenueID IS NULL) OR SdlPastelMappings.PosRevenueID=SdlGLCodes.PosRevenueID)))),ExpenseTypeID,GLAccountType,GLAccountTypeID FROM SdlGLCodes WHERE ExpenseTypeID IS NOT NULL AND ExpenseTypeID = " + ((int) Enums.ExpenseTypes.GRV).ToString();
					vDB.CreateCommand(vSQL);
					vDB.SetCommandTimeout();
					using (DbDataReader vReader = vDB.ExecuteReader())
					{
						// Only the first GRV row is used, even if the query returns more.
						if (vReader.Read() == true)
						{
							vRetValue = new JObject();
							vRetValue["Name"] = vDB.SQLGetString(vReader, 0);
							vRetValue["XeroCode"] = vRetValue["Name"];
							vRetValue["Description"] = vDB.SQLGetString(vReader, 1);
							vRetValue["Active"] = true;
							vRetValue["OpeningBalanceItem"] = false;
							vRetValue["DepositControlAccount"] = false;
							vRetValue["RCDepositControlAccount"] = false;
							vCategory = new JObject();
							string vDesc = vDB.SQLGetString(vReader, 5);
							int vCatID = vDB.SQLGetId(vReader, 6);
							// The description is dropped when the category ID is not positive, so
							// the fallback ID and text stay a pair. For example, vCatID 0 with
							// "Expenses" gives ID Cost_of_Sales and "Cost of Sales".
							if (vCatID <= 0)
								vDesc = "";

							vCategory["ID"] = (vCatID > 0 ? vCatID : (int) Enums.Pastel_AccountTypes.Cost_of_Sales);  //Cost of Sales
							vCategory["Description"] = (string.IsNullOrEmpty(vDesc) == false ? vDesc : "Cost of Sales");
							vRetValue["Category"] = vCategory;
							int vID = vDB.SQLGetId(vReader, 2);
							vRetValue["ID"] = (vID > 0 ? vID : 0);
							vRetValue["InternalGuid"] = vDB.SQLGetGuid(vReader, 3);
							vRetValue["ExpenseTypeID"] = vDB.SQLGetId(vReader, 4);
							vExpenseTypes.Add(vRetValue);
						}
					}
					
					// This query selects every other expense type except GRV and PaymentType. It
					// adds PosRevenueID at column 5, so the account type text and ID move to
					// columns 6 and 7.
					vSQL = "SELECT GLAccount,GLAccountDescription,(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE ((SdlGLCodes.ExpenseTypeID IS NOT NULL AND SdlPastelMappings.ExpenseTypeID=SdlGLCodes.ExpenseTypeID AND SdlPastelMappings.CloseID IS NULL AND ((SdlPastelMappings.PosRevenueID IS NULL AND SdlGLCodes.PosRevenueID IS NULL) OR SdlPastelMappings.PosRevenueID=SdlGLCodes.PosRevenueID)))),(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE ((SdlGLCodes.ExpenseTypeID IS NOT NULL AND SdlPastelMappings.ExpenseTypeID=SdlGLCodes.ExpenseTypeID AND SdlPastelMappings.CloseID IS NULL AND ((SdlPastelMappings.PosRevenueID IS NULL AND SdlGLCodes.PosRevenueID IS NULL) OR SdlPastelMappings.PosRevenueID=SdlGLCodes.PosRevenueID)))),SdlGLCodes.ExpenseTypeID,SdlGLCodes.PosRevenueID,SdlGLCodes.GLAccountType,SdlGLCodes.GLAccountTypeID FROM SdlGLCodes WHERE ExpenseTypeID IS NOT NULL AND ExpenseTypeID <> " + ((int) Enums.ExpenseTypes.GRV).ToString() + " AND ExpenseTypeID <> " + ((int) Enums.ExpenseTypes.PaymentType).ToString();
					vDB.CreateCommand(vSQL);
					vDB.SetCommandTimeout();
					using (DbDataReader vReader1 = vDB.ExecuteReader())
					{
						while (vReader1.Read())
						{
							vRetValue = new JObject();
							string vName = vDB.SQLGetString(vReader1, 0);
							vRetValue["Name"] = vName;
							vRetValue["Description"] = vDB.SQLGetString(vReader1, 1);
							// XeroCode is cut to at most 10 characters. For example,
							// "Accommodation Revenue" becomes "Accommodat", while shorter or empty
							// names are kept as they are.
							vRetValue["XeroCode"] = (string.IsNullOrEmpty(vName) == false && vName.Length > 10 ? vName.Substring(0, 10) : vName);
							vRetValue["Active"] = true;
							vRetValue["OpeningBalanceItem"] = false;
							vRetValue["DepositControlAccount"] = false;
							vRetValue["RCDepositControlAccount"] = false;
							int vOriginalExpenseTypeID = vDB.SQLGetId(vReader1, 4);
							// Driver, Chef, Bartender and refund types other than Change and
							// Cancel are flagged to be posted as payments.
							bool vPostAsPayment = vOriginalExpenseTypeID > 0 &&
							                      (vOriginalExpenseTypeID == (int) Enums.ExpenseTypes.Driver
							                       || vOriginalExpenseTypeID == (int) Enums.ExpenseTypes.Chef
							                       || vOriginalExpenseTypeID == (int) Enums.ExpenseTypes.Bartender
							                       || vOriginalExpenseTypeID == (int) Enums.ExpenseTypes.PaymentType ||
							                       (GarletorCache.IsRefund(vOriginalExpenseTypeID) &&
							                        vOriginalExpenseTypeID != (int) Enums.ExpenseTypes.Change &&
							                        vOriginalExpenseTypeID != (int) Enums.ExpenseTypes.Cancel));

							bool vIsRefund = GarletorCache.IsRefund(vOriginalExpenseTypeID);

							vCategory = new JObject();
							string vDesc = vDB.SQLGetString(vReader1, 6);
							int vCatID = vDB.SQLGetId(vReader1, 7);
							if (vCatID <= 0)
								vDesc = "";
							// Suspended credit falls back to Current Liabilities, and every other
							// type falls back to Sales. A positive mapped category always takes
							// priority over either fallback.
							if (vOriginalExpenseTypeID == (int) Enums.ExpenseTypes.ROC)  //Suspended Credit
							{
								vCategory["ID"] = (vCatID > 0 ? vCatID : (int) Enums.Pastel_AccountTypes.Current_Liabilities);
								//Current Liabilities
								vCategory["Description"] = (string.IsNullOrEmpty(vDesc) == false
								                            ? vDesc
								                            : "Current Liabilities");
							}
							else
							{
								vCategory["ID"] = (vCatID > 0 ? vCatID : (int) Enums.Pastel_AccountTypes.Sales);  //Sales
								vCategory["Description"] = (string.IsNullOrEmpty(vDesc) == false ? vDesc : "Sales");
							}
							
							vRetValue["Category"] = vCategory;
							int vID = vDB.SQLGetId(vReader1, 2);
							vRetValue["PostAsPayment"] = vPostAsPayment;
							vRetValue["BankName"] = vRetValue["Name"];
							vRetValue["ID"] = (vID > 0 ? vID : 0);
							vRetValue["InternalGuid"] = vDB.SQLGetGuid(vReader1, 3);
							vRetValue["ExpenseTypeID"] = vOriginalExpenseTypeID;
							// Change is left out of IsRefund even when GarletorCache.IsRefund
							// reports it as a refund.
							vRetValue["IsRefund"] = (vOriginalExpenseTypeID != (int) Enums.ExpenseTypes.Change &&
							                         GarletorCache.IsRefund(vOriginalExpenseTypeID));
							vRetValue["PosRevenueID"] = vDB.SQLGetId(vReader1, 5);
							vExpenseTypes.Add(vRetValue);
						}
					}

					// For Xero the entries are returned to the caller as they are, and nothing is
					// posted from here.
					if (GarletorCache.ActiveVenue.AccountingSystem == (int) Enums.AccountingSystem.Xero)
					{
						foreach (JObject vRet in vExpenseTypes)
						{
							pObjList.Add(vRet);
						}
						
						vRetVal = true;
					}
					else //Pastel
					{
						string vResult = "";
						// Tracks the GL accounts saved during this loop. A later entry with the
						// same Name is only linked to the ID from the first save instead of being
						// saved again.
						List<AddLinkStruct> vCreatedAccounts = new List<AddLinkStruct>();  //Created accounts in this iteration
						AddLinkStruct vLink;
						foreach (JObject vResponse in vExpenseTypes)
						{
							vResult = "";
							vLink = vCreatedAccounts.Find(delegate (AddLinkStruct G) { return G.GLAccount == vResponse["Name"].ToString(); });
							// The save is attempted only when no earlier entry with this Name was
							// saved. On failure the method still goes on to the next entry, but
							// the overall result becomes false and the service's text is added to
							// pMessage.
							if (string.IsNullOrEmpty(vLink.GLAccount) == true && getWebResponse("Account/Save", vResponse, ref vResult, 0, true) == false)
							{
								vRetVal = false;
								// Each distinct error text is added only once, with entries
								// separated by newlines.
								if (pMessage.Contains(vResult) == false)
									pMessage += (string.IsNullOrEmpty(pMessage)
									            	? ""
									            	: "\n") + vResult;
								continue;
							}

							// A repeated Name reuses the Pastel_InternalID from the first save, so
							// the mapping for this expense type and POS revenue points to the same
							// account.
							if (string.IsNullOrEmpty(vLink.GLAccount) == false)
							{
								AddLinkStruct vExistingLink = vLink;
								vLink = initStruct();
								vLink.UpdateFieldName = "Pastel_InternalID";
								vLink.Pastel_InternalID = vExistingLink.Pastel_InternalID;
								vLink.GLAccount = vResponse["Name"].ToString();
								// A missing ExpenseTypeID or PosRevenueID key is stored as -1.
								vLink.ExpenseTypeID = vResponse["ExpenseTypeID"] != null ? (int) (vResponse["ExpenseTypeID"]) : -1;
								vLink.PosRevenueID = vResponse["PosRevenueID"] != null ? (int) (vResponse["PosRevenueID"]) : -1;
								if (addLink(vLink) == false)
								{
									vRetVal = false;
								}
								
								continue;
							}
							
							///Get and store ID's
							JObject vResultObject = JObject.Parse(vResult);
							// The flags decide where the returned ID goes. The opening-balance,
							// deposit and RC deposit entries write to venue fields and persist
							// them with saveVenueDetail. All other entries become mapping links.
							if ((bool) vResponse["OpeningBalanceItem"] == true)
							{
								GarletorCache.ActiveVenue.PastelCreateItemID = (int) (vResultObject["ID"]);
								saveVenueDetail();
							}
							else if ((bool) vResponse["DepositControlAccount"] == true)
							{
								GarletorCache.ActiveVenue.PastelDepositID = (int) (vResultObject["ID"]);
								saveVenueDetail();
							}
							else if ((bool) vResponse["RCDepositControlAccount"] == true)
							{
								GarletorCache.ActiveVenue.PastelRCDepositID = (int) (vResultObject["ID"]);
								saveVenueDetail();
							}
							else
							{
								vLink = initStruct();
								vLink.UpdateFieldName = "Pastel_InternalID";
								vLink.Pastel_InternalID = (int) vResultObject["ID"];
								vLink.GLAccount = vResponse["Name"].ToString();
								vLink.ExpenseTypeID = vResponse["ExpenseTypeID"] != null ? (int) (vResponse["ExpenseTypeID"]) : -1;
								vLink.PosRevenueID = vResponse["PosRevenueID"] != null ? (int) (vResponse["PosRevenueID"]) : -1;
								vCreatedAccounts.Add(vLink);

								if (addLink(vLink) == false)
								{
									vRetVal = false;
								}
							}
							
						}
					}
				}
			}
			catch (Exception vEx)
			{
				// Any exception, including a reply that JObject.Parse cannot read, is logged and
				// makes the result false. Accounts already saved in earlier iterations stay saved.
				Utils.WriteLog(vEx, Utils.LogType.Sage);
				vRetVal = false;
			}

			return vRetVal;
		}


		/// <summary>
		/// Returns the mapped internal ID for a tax, or 0 when the system is not Pastel, no mapping
		/// row exists, or the query throws. Errors are logged and not raised.
		/// </summary>
		private static int getSageTaxID(int pTaxID)
		{
			int vTaxID = 0;
			string vSQL = "";
			if (GarletorCache.ActiveVenue.AccountingSystem != (int) Enums.AccountingSystem.Pastel)
				return vTaxID;

			try
			{
				vSQL = "SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=" + pTaxID.ToString();
				using (IDatabase vDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					vDB.CreateCommand(vSQL);
					using (DbDataReader vReader = vDB.ExecuteReader())
					{
						if (vReader.Read() == true)
						{
							vTaxID = vDB.SQLGetId(vReader, 0);
						}
					}
				}
			}
			catch (Exception vEx)
			{
				Utils.WriteLog(vEx, Utils.LogType.Sage);
			}

			return vTaxID;
		}

		/// <summary>
		/// Works only for Xero and when a column name is given; otherwise it returns an empty
		/// string. pDBFieldName is put directly into the SQL as the column to match pTaxID against.
		/// With no matching row the result stays "".
		/// </summary>
		private static string getInternalCode(int pTaxID, string pDBFieldName)
		{
			if (string.IsNullOrEmpty(pDBFieldName) == true)
				return "";
			if (GarletorCache.ActiveVenue.AccountingSystem != (int) Enums.AccountingSystem.Xero)
				return "";

			string vResult = "";
			string vSQL = "";
			try
			{
				vSQL = "SELECT TOP 1 SdlPastelMappings.InternalCode FROM SdlPastelMappings WHERE SdlPastelMappings." + pDBFieldName + "=" + pTaxID.ToString();
				using (IDatabase vDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					vDB.CreateCommand(vSQL);
					using (DbDataReader vReader = vDB.ExecuteReader())
					{
						if (vReader.Read() == true)
						{
							vResult = vDB.SQLGetString(vReader, 0);
						}
					}
				}
			}
			catch (Exception vEx)
			{
				Utils.WriteLog(vEx, Utils.LogType.Sage);
			}

			return vResult;
		}

		/// <summary>
		/// Works like getInternalCode but matches a text value and returns its InternalGuid, with
		/// Guid.Empty when nothing matches. A null value is treated as "", and single quotes are
		/// doubled, so "Chef's Tips" becomes 'Chef''s Tips'.
		/// </summary>
		private static Guid getInternalGuid(string pValue, string pDBFieldName)
		{
			if (string.IsNullOrEmpty(pDBFieldName) == true)
				return Guid.Empty;
			if (GarletorCache.ActiveVenue.AccountingSystem != (int) Enums.AccountingSystem.Xero)
				return Guid.Empty;

			Guid vResultID = Guid.Empty;
			string vSQL = "";
			try
			{
				vSQL = "SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings." + pDBFieldName + "='" + (pValue ?? "").Replace("'", "''") + "'";
				using (IDatabase vDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					vDB.CreateCommand(vSQL);
					using (DbDataReader vReader = vDB.ExecuteReader())
					{
						if (vReader.Read() == true)
						{
							vResultID = vDB.SQLGetGuid(vReader, 0);
						}
					}
				}
			}
			catch (Exception vEx)
			{
				Utils.WriteLog(vEx, Utils.LogType.Sage);
			}

			return vResultID;
		}

		/// <summary>
		/// At 14 percent, the accommodation tax item maps to mOldAccTaxTypeID and any other tax
		/// item maps to mOldTaxTypeID, but only when that stored ID is positive. Otherwise the
		/// checks below still apply. For example, pTaxID 5 at 14 percent with mOldTaxTypeID 0
		/// returns 5.
		/// </summary>
		private static int getTaxTypeID(int pTaxID, double pTaxPerc)
		{
			if (pTaxPerc == 14)
			{
				if (pTaxID == GarletorCache.ActiveVenue.PastelAccommodationTaxItemID)
				{
					if (mOldAccTaxTypeID > 0)
						return mOldAccTaxTypeID;
				}
				else  if (mOldTaxTypeID > 0)
					return mOldTaxTypeID;
			}
			
			// An 8.4 percent rate maps to mOldLongTaxTypeID when that ID is set.
			if (mOldLongTaxTypeID > 0 && pTaxPerc == 8.4)
				return mOldLongTaxTypeID;
			// A positive ID with a positive rate is returned as it is. A zero rate or a missing ID
			// falls back to the venue's zero-tax item.
			if (pTaxID > 0 && pTaxPerc > 0)
				return pTaxID;
			

			return GarletorCache.ActiveVenue.PastelZeroTaxItemID;

		}
		

		

		/// <summary>
		/// Tax types are saved first in their own transaction. A false result raises an exception
		/// so that it shares the rollback path with real errors, and the method returns before
		/// anything is posted.
		/// </summary>
		public static bool PostToSage(int pExportID, out string pMessage)
		{
			DbTransaction vTrans = null;
			pMessage = string.Empty;
			SdlVenueInfo vvenueDetail = GarletorCache.ActiveVenueFromDB;
			using (IDatabase vDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
			{
				try
				{
					vTrans = vDB.BeginTransaction();
					if (setTaxTypeID(pExportID, vDB, vTrans, true, ref pMessage) == true)
					{
						if (vTrans != null)
							vTrans.Commit();
					}
					else
						throw (new Exception("Could not save taxes"));
				}
				catch (Exception vEx)
				{
					if (vTrans != null)
						vTrans.Rollback();
					pMessage = vEx.Message;
					mRePost = mIsPost = false;
					Utils.WriteLog(vEx, Utils.LogType.Sage);
					return false;
				}
			}

			try
			{
				pMessage = "";
				mIsPost = true;
				// The export counts as a repost when the ID is above 1 and the export already has
				// a DateExported.
				mRePost = pExportID > 1 && Utils.CountRows("SdlAccountingExports", "WHERE DateExported IS NOT NULL AND AccountingExportID=" + pExportID.ToString()) > 0;
				List<JObject> vObjectsC = new List<JObject>();
				List<JObject> vObjectsI = new List<JObject>();

				// Every step receives pExportID as both the start and the end of the range, so
				// each works on this one export only. The first step that fails ends the method
				// with that step's message.
				if (Debtors(true, ref vObjectsC, pExportID, pExportID, out pMessage) == false)
					return false;

				if (TaxInvoices(true, ref vObjectsC, false, pExportID, pExportID, out pMessage) == false)
					return false;

				if (RetainedCredits(true, ref vObjectsC, pExportID, pExportID, out pMessage) == false)
					return false;

				// A repost sends only debtors, tax invoices and retained credits. Payments,
				// supplier data, credit notes and allocations are sent only on the first post,
				// which also records the posting date.
				if (mRePost == false)
				{
					if (GarletorCache.ActiveVenue.PastelExcludePayments == false && Payments(true, ref vObjectsC, pExportID, pExportID, out pMessage) == false)
						return false;

					// Export ID 1 or lower skips supplier, credit-note and allocation posting.
					if (pExportID > 1)
					{
						if (GarletorCache.ActiveVenue.PastelExludeSuppliersGRVs == false &&
						    Suppliers(true, ref vObjectsC, pExportID, pExportID, out pMessage) == false)
							return false;

						if (GarletorCache.ActiveVenue.PastelExludeSuppliersGRVs == false &&
						    SupplierInvoices(true, ref vObjectsC, pExportID, pExportID, out pMessage) == false)
							return false;

						if (CreditNotes(true, ref vObjectsC, ref vObjectsI, false, pExportID, pExportID, out pMessage) == false)
							return false;

						if (GarletorCache.ActiveVenue.PastelExcludePayments == false && PaymentAllocations(true, ref vObjectsC, pExportID, pExportID, out pMessage) == false)
							return false;

						///Expense Allocations
						if (ExpenseAllocations(true, ref vObjectsC, pExportID, pExportID, out pMessage) == false)
							return false;
					}

					SavePostingDate(pExportID, Enums.ReportAccountingType.CloseAndPost);
				}

				mRePost = mIsPost = false;
			}
			catch (Exception vEx)
			{
				pMessage = vEx.Message;
				mRePost = mIsPost = false;
				Utils.WriteLog(vEx, Utils.LogType.Sage);
				return false;
			}

			return true;
		}
		private static string getIDString(int pStartExportID, int pExportID)
		{
			return getIDString("", pStartExportID, pExportID);
		}
		/// <summary>
		/// Builds a WHERE fragment on Pastel_ExportID, with an optional table prefix. For example,
		/// ("Sales", 3, 3) gives "Sales.Pastel_ExportID=3", and ("", 3, 5) gives "Pastel_ExportID
		/// &gt;= 3 AND Pastel_ExportID &lt;= 5". A null table name is treated as empty.
		/// </summary>
		private static string getIDString(string pTable, int pStartExportID, int pExportID)
		{
			if (string.IsNullOrEmpty(pTable) == true)
				pTable = "";
			else
				pTable += ".";
			
			if (pStartExportID == pExportID)
				return pTable + "Pastel_ExportID=" + pExportID.ToString();
			return pTable + "Pastel_ExportID >= " + pStartExportID.ToString() + " AND " + pTable + "Pastel_ExportID <= " + pExportID.ToString();
		}
		
	}
}
