/*
 * Turns product category changes into GL account rows and mapping links, and builds supplier
 * invoices as JSON from goods-received orders. The first DoProductMapping overload decides whether
 * a change matters and passes old and new category IDs to the second overload. That overload picks
 * a GL account and has updateProdGlCode rewrite the product's rows inside one transaction.
 * SupplierInvoices reads order headers, then runs one grouped detail query per order. When
 * posting, it sends each invoice through fixSageQTYBug and getWebResponse and records the returned
 * ID with addLink.
 */
using System;
using System.Collections.Generic;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using LANREVO;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.Common;

namespace BelraBex
{
	public partial class SdlAccountingExports
	{
		#region Accounting Exports

		/// <summary>
		/// Returns a SQL expression, not a value, giving the terminal's RevGroup. A 'POSAdmin' row
		/// is looked up by its POSTerminalIDs column instead of TerminalID. The alias is pasted
		/// into the text, so it must name a table in the surrounding query.
		/// </summary>
		public static string GetPosRevIDString(string pTransTableAlias = "SdTransactions")
		{
			return "((CASE WHEN (" + pTransTableAlias + ".TerminalID <> 'POSAdmin') THEN (SELECT RevGroup FROM SdPOSTerminals PTS WHERE PTS.TerminalNo = " + pTransTableAlias + ".TerminalID) ELSE (SELECT RevGroup FROM SdPOSTerminals PTS WHERE PTS.TerminalNo = " + pTransTableAlias + ".POSTerminalIDs) END))";
		}

		/// <summary>
		/// Runs only when the venue maps by category. A new product, or one whose old category ID
		/// is zero or less, maps only if it now has a positive category, and the old IDs are passed
		/// as -1. Otherwise it remaps only when the category or subcategory changed.
		/// </summary>
		public static void DoProductMapping(SdhProduct pProduct, SdhProduct pOldProduct)
		{
			if (!SdlCache.ActiveVenue.MapByCategory) return;
			if (pOldProduct == null || pOldProduct.ProductTypeID <= 0)
			{
				if (pProduct.ProductTypeID > 0)
					DoProductMapping(pProduct, pProduct.ProductTypeID, -1, pProduct.SubCategoryID, -1);
			}
			else
			{
				if (pOldProduct.ProductTypeID != pProduct.ProductTypeID || pOldProduct.SubCategoryID != pProduct.SubCategoryID)
					DoProductMapping(pProduct, pProduct.ProductTypeID, pOldProduct.ProductTypeID, pProduct.SubCategoryID, pOldProduct.SubCategoryID);
			}
		}

		/// <summary>
		/// Every failure, including a rolled-back transaction, ends in the outer catch and is
		/// logged, so callers never see an exception.
		/// </summary>
		public static void DoProductMapping(SdhProduct pProduct, int pNewCategoryID, int pOldCategoryID, int pNewSubCategoryID, int pOldSubCategoryID)
		{
			try
			{
				GarletorGLCode GLCodeObj = new GarletorGLCode();
				// All later lookups search this one list of rows with no revenue ID, taking the
				// first match for each ID.
				List<GarletorGLCode> GLAccounts = GLCodeObj.loadall(" WHERE PosRevenueID IS NULL");

				GarletorGLCode oldProdGlCode = GLAccounts.Find(delegate(GarletorGLCode C) { return C.ProductID == pProduct.ProductID; });
				GarletorGLCode newCatGlAccount = GLAccounts.Find(delegate(GarletorGLCode C) { return C.CategoryID == pNewCategoryID; });
				// Old lookups run only for positive IDs, so the -1 from the first overload yields
				// null here.
				GarletorGLCode oldCatGlAccount = pOldCategoryID > 0 ? GLAccounts.Find(delegate(GarletorGLCode C) { return C.CategoryID == pOldCategoryID; }) : null;
				GarletorGLCode newSubGlAccount = GLAccounts.Find(delegate(GarletorGLCode C) { return C.SubCategoryID == pNewSubCategoryID; });
				GarletorGLCode oldSubGlAccount = pOldSubCategoryID > 0 ? GLAccounts.Find(delegate(GarletorGLCode C) { return C.SubCategoryID == pOldSubCategoryID; }) : null;

				bool catHasAccount = newCatGlAccount != null && !String.IsNullOrEmpty(newCatGlAccount.GLAccount);
				bool subHasAccount = newSubGlAccount != null && !String.IsNullOrEmpty(newSubGlAccount.GLAccount);
				bool oldCatHasAccount = oldCatGlAccount != null && !String.IsNullOrEmpty(oldCatGlAccount.GLAccount);
				bool oldSubHasAccount = oldSubGlAccount != null && !String.IsNullOrEmpty(oldSubGlAccount.GLAccount);

				if (!catHasAccount && !oldCatHasAccount && !subHasAccount && !oldSubHasAccount) return;

				// Skips work when both the category and subcategory accounts are unchanged. All
				// four rows must exist; if one is missing the remap goes ahead.
				if (oldCatGlAccount != null && newCatGlAccount != null && oldCatGlAccount.GLAccount == newCatGlAccount.GLAccount &&
					oldSubGlAccount != null && newSubGlAccount != null && oldSubGlAccount.GLAccount == newSubGlAccount.GLAccount) return;

				string message;
				// The out message is not read, and the mappings may be empty. updateProdGlCode
				// then skips the link step.
				List<PastelMapping> mappings = GetMapping(out message);
				DbTransaction trans = null;

				using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
				{
					try
					{
						trans = DB.BeginTransaction();
						bool doCommit = false;

						// A subcategory account wins over the category one and is written only
						// when the product's current account differs. The category branch always
						// rewrites. If the category has no account, the product's rows are only
						// deleted.
						if (subHasAccount)
						{
							if ((oldProdGlCode == null || oldProdGlCode.GLAccount != newSubGlAccount.GLAccount))
							{
								if (updateProdGlCode(DB, trans, pProduct, oldProdGlCode, newSubGlAccount, mappings))
									doCommit = true;
							}
						}
						else
						{
							if (updateProdGlCode(DB, trans, pProduct, oldProdGlCode, newCatGlAccount, mappings))
								doCommit = true;
						}

						// Commit is called only when updateProdGlCode reports that a statement
						// ran.
						if (doCommit)
						{
							trans.Commit();
						}
					}
					catch (Exception E)
					{
						// Rolls back, then rethrows to the outer catch, which logs the error.
						if (trans != null) trans.Rollback();
						throw E;
					}
				}
			}
			catch (Exception E)
			{
				SBase.Utils.WriteLog(E, SBase.Utils.LogType.Error);
			}
		}

		/// <summary>
		/// Deletes the product's GL code and mapping rows, but only if it already has an account.
		/// It then inserts a row that copies the account and description from the given category or
		/// subcategory row. Returns true once any delete or insert ran.
		/// </summary>
		private static bool updateProdGlCode(IDatabase DB, DbTransaction trans, SdhProduct pProduct, GarletorGLCode pProdGlAccount, GarletorGLCode newCatGlAccount, List<PastelMapping> pMappings)
		{
			bool didChange = false;
			String cmd = "";
			if (pProdGlAccount != null && !String.IsNullOrEmpty(pProdGlAccount.GLAccount))
			{
				cmd = "DELETE FROM SdlGlCodes WHERE ProductID=" + pProdGlAccount.ProductID.ToString() + ";";
				if (!String.IsNullOrEmpty(cmd))
				{
					DB.CreateCommand(cmd, trans);
					DB.SetCommandTimeout(0);
					DB.ExecuteNonQuery();
				}

				cmd = "DELETE FROM SdlPastelMappings WHERE ProductID=" + pProdGlAccount.ProductID.ToString() + ";";
				if (!String.IsNullOrEmpty(cmd))
				{
					DB.CreateCommand(cmd, trans);
					DB.SetCommandTimeout(0);
					DB.ExecuteNonQuery();
					didChange = true;
				}
			}
			// With no target account, the product is left with no GL row at all.
			if (newCatGlAccount == null || String.IsNullOrEmpty(newCatGlAccount.GLAccount)) return didChange;

			// The ID comes from the SdlGLCodes sequence, and the non-accommodation flag comes from
			// the cache.
			GarletorGLCode Obj = new GarletorGLCode()
			{
				GLCodeID = SdlSequence.GetNextValue("SdlGLCodes"),
				IsNonAccom = SdlCache.IsNonAccommodation(pProduct.ProductID),
				ProductID = pProduct.ProductID,
				GLAccount = newCatGlAccount.GLAccount,
				GLAccountDescription = newCatGlAccount.GLAccountDescription,
			};
			cmd = GarletorGLCode.GetInsertString(Obj);
			DB.CreateCommand(cmd, trans);
			DB.SetCommandTimeout(0);
			DB.ExecuteNonQuery();

			didChange = true;

			if (SdlDB.ListIsNullOrEmpty(pMappings)) return didChange;

            AddLinkStruct AddLink = initStruct();
			AddLink.ProductID = pProduct.ProductID;
			AddLink.GLAccount = newCatGlAccount.GLAccount;
			// Takes the first mapping for the same account that has a positive internal ID or a
			// non-empty GUID.
			PastelMapping mapping = pMappings.Find(delegate(PastelMapping M)
			{
				return M.GLAccount == newCatGlAccount.GLAccount && (M.Pastel_InternalID > 0 || !SdlCache.GuidIsNullOrEmpty(M.InternalGuid));
			});
			// The internal ID is preferred over the GUID. UpdateFieldName tells
			// doInsertPastelMappings which column to fill, and an empty name means no link is
			// inserted.
			if (mapping.Pastel_InternalID > 0)
			{
				AddLink.Pastel_InternalID = mapping.Pastel_InternalID;
				AddLink.UpdateFieldName = "Pastel_InternalID";
			}
			else if (!SdlCache.GuidIsNullOrEmpty(mapping.InternalGuid))
			{
				AddLink.InternalGuid = mapping.InternalGuid;
				AddLink.UpdateFieldName = "InternalGuid";
			}

			if (!String.IsNullOrEmpty(AddLink.UpdateFieldName))
				doInsertPastelMappings(AddLink, DB, trans);

			return didChange;
		}

		/// <summary>
		/// Rewrites each line as a copy with quantity 1 and unit prices equal to the line totals.
		/// For example, Total 46 and Exclusive 40 become unit prices 46 and 40 with quantity 1. The
		/// passed object itself gets the new Lines array.
		/// </summary>
		private static JObject fixSageQTYBug(JObject pObject)
		{
			JObject newLine;
			JArray newLines = new JArray();
			foreach (JToken T in pObject["Lines"])
			{
				newLine = new JObject((JObject)T);
				newLine["UnitPriceInclusive"] = newLine["Total"];
				newLine["UnitPriceExclusive"] = newLine["Exclusive"];
				newLine["Quantity"] = 1;
				newLines.Add(newLine);
			}
			pObject["Lines"] = newLines;
			return pObject;
		}

		/// <summary>
		/// Builds one JSON invoice per goods-received order in the export range, excluding the
		/// venue's own account and optionally limited to one supplier. Returns false on any
		/// exception or failed post.
		/// </summary>
		public static bool SupplierInvoices(bool pDoPost, ref List<JObject> pObjList, int pStartExportID, int pExportID, out string pMessage, int pAccountID = -1)
		{
			// Stores post mode in a static field before any query runs.
			mIsPost = pDoPost;
			pMessage = "";
			JObject sObj = new JObject();
			JObject json = new JObject();
			pObjList = new List<JObject>();
			String cmd = "";
			try
			{
				// Read indexes are: 0 order, 1 date, 2 invoice number, 3 supplier internal ID, 4
				// order internal ID, 9 account number, 10 and 15 supplier ID, 11 delivery, 12
				// discount, 13 supplier GUID, 14 order GUID, 16 name, 17 delivery tax, 18
				// discount-incl-tax flag. Columns 5 to 8 are not read.
				cmd = "SELECT OrderNumber,DateTimeReceived,InvoiceNumber,(SELECT SdlPastelMappings.Pastel_Supplier_InternalID " +
						"FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_Supplier_InternalID IS NOT NULL AND SdlPastelMappings.AccountID=SdlGoodsReceivedHeader.supplierid)," +
						"(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.OrderNumber=SdlGoodsReceivedHeader.OrderNumber)," +
						"InvoiceAmount,InvTaxTotal,InvoiceTaxPerc," +
						"(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=" + SdlCache.ActiveVenue.PastelSupplierTaxID.ToString() + ")," +
						"(SELECT AccountNumber FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdlGoodsReceivedHeader.SupplierID)," +
						"SdlGoodsReceivedHeader.SupplierID,DeliveryCost,DiscountAmount," +
						"(SELECT SdlPastelMappings.Pastel_Supplier_InternalGUID FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_Supplier_InternalGUID IS NOT NULL AND SdlPastelMappings.AccountID=SdlGoodsReceivedHeader.supplierid)," +
						"(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.OrderNumber=SdlGoodsReceivedHeader.OrderNumber)," +
						"SdlGoodsReceivedHeader.supplierid,(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdlGoodsReceivedHeader.SupplierID)," +
						"DeliveryCostTaxAmount,DiscountIncTax FROM SdlGoodsReceivedHeader WHERE SupplierID IS NOT NULL AND SupplierID <> " + SdlCache.ActiveVenue.AccountID.ToString() + (pAccountID > 0 ? " AND SdlGoodsReceivedHeader.SupplierID=" + pAccountID.ToString() : "") + " AND " + getIDString(pStartExportID, pExportID);
				// When posting, orders already uploaded are filtered out.
				if (pDoPost) cmd += exludeUploaded("OrderNumber", "SdlGoodsReceivedHeader.OrderNumber");

				using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
				{
					DB.CreateCommand(cmd, null);
					DB.SetCommandTimeout(0);
					using (DbDataReader R = DB.ExecuteReader())
					{
						while (R.Read())
						{
							if (DB.SQLGetId(R, 10) == SdlCache.ActiveVenue.AccountID)
								continue;
							json = new JObject();

							string orderNumber = DB.SQLGetString(R, 0);
							// Orders without an order number produce no invoice.
							if (String.IsNullOrEmpty(orderNumber)) continue;

							json["OrderNumber"] = orderNumber;
							json["Date"] = DB.SQLGetDateTime(R, 1);
							json["DueDate"] = json["Date"];
							json["Reference"] = json["OrderNumber"];
							json["InvoiceNumber"] = DB.SQLGetString(R, 2);
							json["SupplierId"] = DB.SQLGetId(R, 3);
							json["AccID"] = DB.SQLGetId(R, 15);
							json["SupplierName"] = DB.SQLGetString(R, 16);
							json["AccountNumber"] = DB.SQLGetString(R, 9);
							// A non-empty account number replaces the supplier name.
							if (!String.IsNullOrEmpty(json["AccountNumber"].ToString()))
								json["SupplierName"] = json["AccountNumber"];
							json["DeliveryFee"] = DB.SQLGetDecimal(R, 11);
							// The discount is sent as a negative, so 25 becomes -25.
							json["Discount"] = DB.SQLGetDecimal(R, 12) * decimal.MinusOne;
							int tmpID = DB.SQLGetId(R, 4);
							// Missing or non-positive IDs are sent as 0.
							json["ID"] = tmpID > 0 ? tmpID : 0;
							json["SupplierGuid"] = DB.SQLGetGuid(R, 13);
							json["InternalGuid"] = DB.SQLGetGuid(R, 14);
							json["DeliveryFeeTax"] = DB.SQLGetDecimal(R, 17);
							json["DiscountIncTax"] = DB.SQLGetBoolean(R, 18);
							json["Inclusive"] = true;

							JArray jLines = new JArray();
							string groupJoin = "", groupJoin2 = "";

							// groupJoin ties each detail line to the GL code of its purchase
							// product. groupJoin2 finds open mappings for any purchase product
							// that shares that GL account.
							groupJoin += "((SdlGLCodes.Purchase_ProductID IS NOT NULL) AND (SdlGLCodes.Purchase_ProductID = SdlGoodsReceivedDetail.ProductID))";
							groupJoin2 += "((SdlPastelMappings.Purchase_ProductID IS NOT NULL) AND SdlPastelMappings.Purchase_ProductID IN (SELECT G.Purchase_ProductID FROM SdlGLCodes G WITH (NOLOCK) " +
								"WHERE G.Purchase_ProductID IS NOT NULL AND G.GLAccount=SdlGLCodes.GLAccount))";
							// Each result row sums UnitPrice × (received − returned) + Discount
							// for one GL account and tax rate. For example, 10 × (5 − 1) + 0 = 40.
							// Quotes in the order number are doubled.
							cmd = "SELECT SdlGoodsReceivedDetail.OrderNumber,SdlGLCodes.GLAccount,SdlGLCodes.GLAccountDescription, SdlGoodsReceivedDetail.TaxPerc, SUM((ISNULL(SdlGoodsReceivedDetail.UnitPrice,0) * (ISNULL(SdlGoodsReceivedDetail.NumUnitsReceived,0) - ISNULL(SdlGoodsReceivedDetail.NumUnitsReturned,0))) + ISNULL(SdlGoodsReceivedDetail.Discount,0))" +
								 ",(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE (" + groupJoin2 + ") AND SdlPastelMappings.CloseID IS NULL ORDER BY SdlPastelMappings.CategoryID,SdlPastelMappings.SubCategoryID)" +
								 ",(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE (" + groupJoin2 + ") AND SdlPastelMappings.CloseID IS NULL ORDER BY SdlPastelMappings.CategoryID,SdlPastelMappings.SubCategoryID)" +
								 ",(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=" + SdlCache.ActiveVenue.PastelSupplierTaxID.ToString() + ")" +
								 ",(SELECT TOP 1 SdlPastelMappings.InternalCode FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=" + SdlCache.ActiveVenue.PastelSupplierTaxID.ToString() + ") " +
								 "FROM SdlGoodsReceivedDetail LEFT OUTER JOIN SdlGLCodes ON " + groupJoin +
								 " INNER JOIN SdlGoodsReceivedHeader ON SdlGoodsReceivedHeader.OrderNumber = SdlGoodsReceivedDetail.OrderNumber " +
								 "WHERE SdlGoodsReceivedDetail.OrderNumber IS NOT NULL AND SdlGoodsReceivedDetail.OrderNumber = '" + orderNumber.Replace("'", "''") + "' GROUP BY SdlGoodsReceivedDetail.OrderNumber, SdlGLCodes.GLAccount, SdlGLCodes.GLAccountDescription, SdlGoodsReceivedDetail.TaxPerc";

							DB.CreateCommand(cmd, null);
							DB.SetCommandTimeout(0);
							using (DbDataReader R2 = DB.ExecuteReader())
							{
								while (R2.Read())
								{
									sObj = new JObject();

									sObj["LineType"] = 1;
									sObj["Code"] = DB.SQLGetString(R2, 1);
									sObj["Description"] = DB.SQLGetString(R2, 2);
									sObj["Quantity"] = 1;
									sObj["SelectionId"] = DB.SQLGetId(R2, 5);
									sObj["SelectionGuid"] = DB.SQLGetGuid(R2, 6);
									Decimal total = Convert.ToDecimal(SBase.Utils.SQLGetDouble(R2[4]));
									Double tax = SBase.Utils.SQLGetDouble(R2[3]);
									// The inclusive amount is the exclusive amount × (100 + tax) /
									// 100, so 40 at 15 gives 46.00 with tax 6.00. Both amounts are
									// rounded to two places, away from zero.
									Decimal newTax = total * (Decimal)((100d + tax) / 100d);
									newTax = Math.Round(newTax, 2, MidpointRounding.AwayFromZero);
									total = Math.Round(total, 2, MidpointRounding.AwayFromZero);
									sObj["Total"] = newTax;
									sObj["UnitPriceInclusive"] = sObj["Total"];
									sObj["Exclusive"] = total;
									sObj["UnitPriceExclusive"] = sObj["Exclusive"];
									sObj["Tax"] = newTax - total;
									// Zero-tax defaults apply unless the rounded tax is positive.
									sObj["TaxPercentageNonDivided"] = 0;
									sObj["TaxPercentage"] = 0;
									sObj["TaxTypeId"] = SdlCache.ActiveVenue.PastelZeroTaxItemID;
									sObj["TaxTypeCode"] = "NONE";

									if ((decimal)sObj["Tax"] > 0)
									{
										sObj["TaxPercentageNonDivided"] = tax;
										sObj["TaxPercentage"] = tax / 100d;
										int taxGroupID = DB.SQLGetId(R2, 7);
										// The tax type is resolved from the tax mapping ID and the
										// undivided percentage, and the code comes from column 8.
										sObj["TaxTypeId"] = getTaxTypeID(taxGroupID, Convert.ToDouble(sObj["TaxPercentageNonDivided"]));
										sObj["TaxTypeCode"] = DB.SQLGetString(R2, 8);
									}
									jLines.Add(sObj);
								}
							}
							json["Lines"] = jLines;

							pObjList.Add(json);
						}
					}
				}
				// Posts invoices one at a time. The first failure returns its response as the
				// message, while earlier invoices stay posted and linked.
				if (pDoPost && SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystem.Xero)
				{
					string response = "";
					foreach (JObject J in pObjList)
					{
						response = "";
						if (!getWebResponse("SupplierInvoice/Save", fixSageQTYBug(J), ref response, pExportID, false))
						{
							pMessage = response;
							return false;
						}
						json = JObject.Parse(response);
						AddLinkStruct AddLink = initStruct();
						AddLink.UpdateFieldName = "Pastel_InternalID";
						// The response ID is linked to the order number. That link is what the
						// exclusion filter on later posted runs looks up.
						AddLink.Pastel_InternalID = (int)json["ID"];
						AddLink.OrderNumber = J["OrderNumber"].ToString();
						if (!addLink(AddLink))
						{
							pMessage = "Could not map object";
							return false;
						}
					}
				}
			}
			catch (Exception E)
			{
				// Only the log records the exception, and pMessage stays empty.
				SBase.Utils.WriteLog(E, SBase.Utils.LogType.Pastel);
				return false;
			}
			return true;
		}
		#endregion
	}
}
