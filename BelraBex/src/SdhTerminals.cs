/*
 * Reads and writes POS terminal rows in SdPosTerminals, along with each terminal's category,
 * storage area and printer links in SxCategoryStorageArea. LoadAll and the private load run the
 * same column list and parse the comma-separated ID columns the same way. Both then attach link
 * rows through GetCategoryStoragePrinter, which opens its own connection for each terminal. Save
 * writes the terminal row and replaces its link rows inside one transaction, then rebuilds
 * SdlCache.Terminals with LoadAll. TerminalsHasRevenueCentre finds terminals used by transactions
 * that lack a revenue group, and loadTerminalPrinters lists the names of locally installed
 * printers.
 */
using DatabaseHandlers;
using SBase;
using static BelraBex.Enums;
using static BelraBex.Structs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing.Printing;

namespace BelraBex
{
	public class SdhTerminals
	{
		/// <summary>
		/// Returns every row in SdPosTerminals with no filter, so inactive terminals are included.
		/// Any failure, including a bad ID list or a NULL flag, is rethrown as one "Could not load
		/// Terminals" exception with the cause as its inner exception.
		/// </summary>
		public static List<SdhTerminal> LoadAll()
		{
			List<SdhTerminal> list = new List<SdhTerminal>();
			try
			{
				string sQL = "SELECT PosTerminalID,VenueID,TerminalName,TerminalNo,RevGroup,SalesDepartments,IsActive,ProductTypes,Printer,ChequeReplacementID,ExcludeResSystem,IgnorePrintWarnings,TableQuickClose,ShowGratuityInvoice,ShowGratuityProForma,ShowSignatureInvoice,ShowSignatureProForma,FooterInvoice,FooterProForma,PrintRaw FROM SdPosTerminals";
				using (DatabaseInterface.IDatabase databaseInterface = DatabaseHandler.GetDatabaseHandler(""))
				{
					databaseInterface.CreateCommand(sQL);
					using (DbDataReader dbDataReader = databaseInterface.ExecuteReader())
					{
						while (dbDataReader.Read())
						{
							SdhTerminal sdhTerminal = new SdhTerminal();
							sdhTerminal.PosTerminalID = databaseInterface.SQLGetId(dbDataReader, 0);
							sdhTerminal.VenueID = databaseInterface.SQLGetId(dbDataReader, 1);
							sdhTerminal.TermName = databaseInterface.SQLGetString(dbDataReader, 2);
							sdhTerminal.TermNo = databaseInterface.SQLGetString(dbDataReader, 3);
							sdhTerminal.RevGroup = databaseInterface.SQLGetId(dbDataReader, 4);
							// Convert.ToBoolean on a DBNull value throws, so these columns must be
							// non-NULL. Columns 13 to 16 and 19 below are the only ones guarded
							// with IsDBNull.
							sdhTerminal.IsActive = Convert.ToBoolean(dbDataReader[6]);
							// Splitting on commas and skipping empty pieces lets leading, doubled
							// or trailing commas pass, e.g. "3,,7," gives [3, 7]. A non-numeric
							// piece makes Convert.ToInt32 throw and aborts the whole load.
							string[] salesDepartmentIDs = databaseInterface.SQLGetString(dbDataReader, 5).Split(new char[]
							{
								','
							});
							sdhTerminal.SalesDepartments = new List<int>();
							for (int i = 0; i < salesDepartmentIDs.Length; i++)
							{
								string salesDepartmentID = salesDepartmentIDs[i];
								if (!string.IsNullOrEmpty(salesDepartmentID))
								{
									sdhTerminal.SalesDepartments.Add(Convert.ToInt32(salesDepartmentID));
								}
							}
							string[] productTypeIDs = databaseInterface.SQLGetString(dbDataReader, 7).Split(new char[]
							{
								','
							});
							sdhTerminal.ProductTypes = new List<int>();
							for (int j = 0; j < productTypeIDs.Length; j++)
							{
								string productTypeID = productTypeIDs[j];
								if (!string.IsNullOrEmpty(productTypeID))
								{
									sdhTerminal.ProductTypes.Add(Convert.ToInt32(productTypeID));
								}
							}
							sdhTerminal.Printer = databaseInterface.SQLGetString(dbDataReader, 8);
							sdhTerminal.ChequeReplacementID = databaseInterface.SQLGetId(dbDataReader, 9);
							sdhTerminal.ExcludeResSystem = Convert.ToBoolean(dbDataReader[10]);
							sdhTerminal.IgnorePrintWarnings = Convert.ToBoolean(dbDataReader[11]);
							sdhTerminal.TableQuickClose = Convert.ToBoolean(dbDataReader[12]);
							// A NULL here counts as true, so the option is on unless false is
							// stored explicitly. The same rule applies to the next three flags and
							// PrintRaw.
							sdhTerminal.ShowGratuityInvoice = (dbDataReader.IsDBNull(13) || dbDataReader.GetBoolean(13));
							sdhTerminal.ShowGratuityProForma = (dbDataReader.IsDBNull(14) || dbDataReader.GetBoolean(14));
							sdhTerminal.ShowSignatureInvoice = (dbDataReader.IsDBNull(15) || dbDataReader.GetBoolean(15));
							sdhTerminal.ShowSignatureProForma = (dbDataReader.IsDBNull(16) || dbDataReader.GetBoolean(16));
							sdhTerminal.FooterInvoice = databaseInterface.SQLGetString(dbDataReader, 17);
							sdhTerminal.FooterProForma = databaseInterface.SQLGetString(dbDataReader, 18);
							sdhTerminal.PrintRaw = (dbDataReader.IsDBNull(19) || dbDataReader.GetBoolean(19));
							list.Add(sdhTerminal);
						}
					}
				}
				// Link rows are fetched only after the terminal reader is disposed. Each terminal
				// then costs one extra query on its own connection.
				foreach (SdhTerminal terminal in list)
				{
					terminal.CategoryStoragePrinterList = SdhTerminals.GetCategoryStoragePrinter(terminal.PosTerminalID);
				}
			}
			catch (Exception innerException)
			{
				throw new Exception("Could not load Terminals", innerException);
			}
			return list;
		}

		/// <summary>
		/// Returns an empty list when the terminal has no link rows, including the ID 0 case from
		/// an unmatched load.
		/// </summary>
		private static List<CategoryStoragePrinter> GetCategoryStoragePrinter(int pTerminalID)
		{
			List<CategoryStoragePrinter> list = new List<CategoryStoragePrinter>();
			// One variable is filled and added for each row. This relies on each Add storing its
			// own copy of the value rather than a shared reference.
			CategoryStoragePrinter item = default(CategoryStoragePrinter);
			string sQL = "SELECT CategoryID, StorageAreaID, Printer, Printer2, CombinedPrint, UseRecipeStorageArea FROM SxCategoryStorageArea WHERE TerminalID=" + Utils.SQLSetIdStr(pTerminalID);
			using (DatabaseInterface.IDatabase databaseInterface = DatabaseHandler.GetDatabaseHandler(""))
			{
				databaseInterface.CreateCommand(sQL);
				using (DbDataReader dbDataReader = databaseInterface.ExecuteReader())
				{
					while (dbDataReader.Read())
					{
						item.CategoryID = databaseInterface.SQLGetId(dbDataReader, 0);
						item.StorageAreaID = databaseInterface.SQLGetId(dbDataReader, 1);
						item.Printer = databaseInterface.SQLGetString(dbDataReader, 2);
						item.Printer2 = databaseInterface.SQLGetString(dbDataReader, 3);
						// GetBoolean has no IsDBNull guard here, so a NULL CombinedPrint or
						// UseRecipeStorageArea throws to the caller.
						item.CombinedPrint = dbDataReader.GetBoolean(4);
						item.UseRecipeStorageArea = dbDataReader.GetBoolean(5);
						list.Add(item);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Returns true when no matching terminal has RevGroup &lt;= 0, meaning none lacks a
		/// revenue centre. Otherwise it returns false, and pMessage holds a prompt followed by one
		/// terminal name per line. Terminals are matched when their TerminalNo appears in
		/// SdTransactions.PosTerminalIDs.
		/// </summary>
		public static bool TerminalsHasRevenueCentre(Enums.ReportAccountingType pReportType, int pReconID, out string pMessage, int pTerminalID = -1)
		{
			pMessage = string.Empty;
			string sql = "SELECT TerminalName FROM SdPosTerminals WITH (NOLOCK)";
			sql += " WHERE ((RevGroup <= 0) AND (TerminalNo IN (SELECT T.PosTerminalIDs FROM SdTransactions T WITH (NOLOCK) WHERE T.PosTerminalIDs IS NOT NULL";
			// The reconciliation filter is added only for a positive pReconID, or for -2 with
			// DayEnd. For example, DayEnd with -2 adds "SalesReconID = -2", while MonthEnd with -2
			// adds nothing, so every transaction is considered. Report types outside the three
			// cases also add no filter.
			if (pReconID > 0 || (pReconID == -2 && pReportType == Enums.ReportAccountingType.DayEnd))
			{
				switch (pReportType)
				{
				case Enums.ReportAccountingType.MonthEnd:
					sql = sql + " AND T.MonthEndID = " + pReconID;
					break;
				case Enums.ReportAccountingType.DayEnd:
					sql = sql + " AND T.SalesReconID = " + pReconID;
					break;
				case Enums.ReportAccountingType.CloseAndPost:
					sql = sql + " AND T.Pastel_ExportID = " + pReconID;
					break;
				}
			}
			// Closes the three groups still open: the subquery, the TerminalNo IN group and the
			// outer WHERE group. The terminal filter must come after this so it applies to
			// SdPosTerminals and not to the subquery.
			sql += ")))";
			if (pTerminalID > 0)
			{
				sql = sql + " AND PosTerminalID=" + Utils.SQLSetIdStr(pTerminalID);
			}
			using (DatabaseInterface.IDatabase databaseInterface = DatabaseHandler.GetDatabaseHandler(""))
			{
				databaseInterface.CreateCommand(sql);
				using (DbDataReader dbDataReader = databaseInterface.ExecuteReader())
				{
					while (dbDataReader.Read())
					{
						// Each name is prefixed with a newline, so after the prompt is prepended
						// every terminal appears on its own line.
						pMessage = pMessage + "\n" + databaseInterface.SQLGetString(dbDataReader, 0);
					}
				}
			}
			if (!string.IsNullOrEmpty(pMessage))
			{
				pMessage = "Please specify a revenue centre for the following terminal(s) and then try again." + pMessage;
			}
			return string.IsNullOrEmpty(pMessage);
		}

		/// <summary>
		/// An ID of zero or less returns a blank SdhTerminal without touching the database.
		/// </summary>
		public static SdhTerminal Load(int pTerminalID)
		{
			if (pTerminalID <= 0)
			{
				return new SdhTerminal();
			}
			return SdhTerminals.load(" WHERE PosTerminalID = " + Utils.SQLSetIdStr(pTerminalID));
		}

		/// <summary>
		/// An empty terminal number returns a blank SdhTerminal. Otherwise the number is matched as
		/// a quoted string built by Utils.SQLString.
		/// </summary>
		public static SdhTerminal Load(string pTerminalNo)
		{
			if (string.IsNullOrEmpty(pTerminalNo))
			{
				return new SdhTerminal();
			}
			return SdhTerminals.load(" WHERE TerminalNo = " + Utils.SQLString(pTerminalNo, false));
		}

		/// <summary>
		/// pWhere is appended directly to the SELECT, so it must begin with a space and contain a
		/// complete WHERE clause. Only the first returned row is used. With no row, a blank
		/// terminal comes back, but the link query still runs with its default PosTerminalID.
		/// </summary>
		private static SdhTerminal load(string pWhere)
		{
			SdhTerminal sdhTerminal = new SdhTerminal();
			string sQL = "SELECT PosTerminalID,VenueID,TerminalName,TerminalNo,RevGroup,SalesDepartments,IsActive,ProductTypes,Printer,ChequeReplacementID,ExcludeResSystem,IgnorePrintWarnings,TableQuickClose,ShowGratuityInvoice,ShowGratuityProForma,ShowSignatureInvoice,ShowSignatureProForma,FooterInvoice,FooterProForma,PrintRaw FROM SdPosTerminals" + pWhere;
			using (DatabaseInterface.IDatabase databaseInterface = DatabaseHandler.GetDatabaseHandler(""))
			{
				databaseInterface.CreateCommand(sQL);
				using (DbDataReader dbDataReader = databaseInterface.ExecuteReader())
				{
					if (dbDataReader.Read())
					{
						sdhTerminal.PosTerminalID = databaseInterface.SQLGetId(dbDataReader, 0);
						sdhTerminal.VenueID = databaseInterface.SQLGetId(dbDataReader, 1);
						// Name and number are trimmed here but not in LoadAll, so the same
						// terminal can carry different strings depending on which path loaded it.
						sdhTerminal.TermName = databaseInterface.SQLGetString(dbDataReader, 2).Trim();
						sdhTerminal.TermNo = databaseInterface.SQLGetString(dbDataReader, 3).Trim();
						sdhTerminal.RevGroup = databaseInterface.SQLGetId(dbDataReader, 4);
						sdhTerminal.IsActive = Convert.ToBoolean(dbDataReader[6]);
						sdhTerminal.Printer = databaseInterface.SQLGetString(dbDataReader, 8);
						sdhTerminal.ChequeReplacementID = databaseInterface.SQLGetId(dbDataReader, 9);
						sdhTerminal.ExcludeResSystem = Convert.ToBoolean(dbDataReader[10]);
						sdhTerminal.IgnorePrintWarnings = Convert.ToBoolean(dbDataReader[11]);
						sdhTerminal.TableQuickClose = Convert.ToBoolean(dbDataReader[12]);
						sdhTerminal.ShowGratuityInvoice = (dbDataReader.IsDBNull(13) || dbDataReader.GetBoolean(13));
						sdhTerminal.ShowGratuityProForma = (dbDataReader.IsDBNull(14) || dbDataReader.GetBoolean(14));
						sdhTerminal.ShowSignatureInvoice = (dbDataReader.IsDBNull(15) || dbDataReader.GetBoolean(15));
						sdhTerminal.ShowSignatureProForma = (dbDataReader.IsDBNull(16) || dbDataReader.GetBoolean(16));
						sdhTerminal.FooterInvoice = databaseInterface.SQLGetString(dbDataReader, 17);
						sdhTerminal.FooterProForma = databaseInterface.SQLGetString(dbDataReader, 18);
						sdhTerminal.PrintRaw = (dbDataReader.IsDBNull(19) || dbDataReader.GetBoolean(19));
						string[] salesDepartmentIDs = databaseInterface.SQLGetString(dbDataReader, 5).Split(new char[]
						{
							','
						});
						sdhTerminal.SalesDepartments = new List<int>();
						for (int i = 0; i < salesDepartmentIDs.Length; i++)
						{
							string salesDepartmentID = salesDepartmentIDs[i];
							if (!string.IsNullOrEmpty(salesDepartmentID))
							{
								sdhTerminal.SalesDepartments.Add(Convert.ToInt32(salesDepartmentID));
							}
						}
						string[] productTypeIDs = databaseInterface.SQLGetString(dbDataReader, 7).Split(new char[]
						{
							','
						});
						sdhTerminal.ProductTypes = new List<int>();
						for (int j = 0; j < productTypeIDs.Length; j++)
						{
							string productTypeID = productTypeIDs[j];
							if (!string.IsNullOrEmpty(productTypeID))
							{
								sdhTerminal.ProductTypes.Add(Convert.ToInt32(productTypeID));
							}
						}
					}
				}
			}
			sdhTerminal.CategoryStoragePrinterList = SdhTerminals.GetCategoryStoragePrinter(sdhTerminal.PosTerminalID);
			return sdhTerminal;
		}

		/// <summary>
		/// pTerminal is passed by ref so a newly assigned PosTerminalID reaches the caller. The
		/// method returns false on a database failure instead of throwing.
		/// </summary>
		public static bool Save(ref SdhTerminal pTerminal)
		{
			// Joins ProductTypes into a comma list and trims the last comma, e.g. [4, 9] becomes
			// "4,9," and then "4,9". A null or empty list stores an empty string.
			string value = "";
			if (pTerminal.ProductTypes != null)
			{
				foreach (int productTypeID in pTerminal.ProductTypes)
				{
					value += productTypeID.ToString() + ",";
				}
				if (value.Length > 1)
				{
					value = value.Substring(0, value.Length - 1);
				}
			}
			string sql;
			// An ID of zero or less means insert. The new ID is assigned before the transaction
			// starts, so pTerminal keeps it even if the insert then fails.
			if (pTerminal.PosTerminalID <= 0)
			{
				pTerminal.PosTerminalID = SdlSequence.GetNextValue("SdPosTerminals");
				sql = "INSERT INTO SdPosTerminals (PosTerminalID,VenueID,TerminalName,TerminalNo,RevGroup,IsActive,ProductTypes,Printer,ChequeReplacementID,ExcludeResSystem,IgnorePrintWarnings,TableQuickClose,ShowGratuityInvoice,ShowGratuityProForma,ShowSignatureInvoice,ShowSignatureProForma,FooterInvoice,FooterProForma,PrintRaw) VALUES (" +
					Utils.SQLSetIdStr(pTerminal.PosTerminalID) + "," +
					Utils.SQLSetIdStr(pTerminal.VenueID) + "," +
					Utils.SQLString(pTerminal.TermName, false) + "," +
					Utils.SQLString(pTerminal.TermNo, false) + "," +
					Utils.SQLSetIdStr(pTerminal.RevGroup) + "," +
					DatabaseHandler.SQLBoolean(pTerminal.IsActive) + "," +
					Utils.SQLString(value, true) + "," +
					Utils.SQLString(pTerminal.Printer, true) + "," +
					Utils.SQLSetIdStr(pTerminal.ChequeReplacementID) + "," +
					DatabaseHandler.SQLBoolean(pTerminal.ExcludeResSystem) + "," +
					DatabaseHandler.SQLBoolean(pTerminal.IgnorePrintWarnings) + "," +
					DatabaseHandler.SQLBoolean(pTerminal.TableQuickClose) + "," +
					DatabaseHandler.SQLBoolean(pTerminal.ShowGratuityInvoice) + "," +
					DatabaseHandler.SQLBoolean(pTerminal.ShowGratuityProForma) + "," +
					DatabaseHandler.SQLBoolean(pTerminal.ShowSignatureInvoice) + "," +
					DatabaseHandler.SQLBoolean(pTerminal.ShowSignatureProForma) + "," +
					Utils.SQLString(pTerminal.FooterInvoice, true) + "," +
					Utils.SQLString(pTerminal.FooterProForma, true) + "," +
					DatabaseHandler.SQLBoolean(pTerminal.PrintRaw) + ")";
			}
			else
			{
				sql = "UPDATE SdPosTerminals SET VenueID=" + Utils.SQLSetIdStr(pTerminal.VenueID) + ",TerminalName=" + Utils.SQLString(pTerminal.TermName, false) + ",TerminalNo=" + Utils.SQLString(pTerminal.TermNo, false) + ",RevGroup=" + Utils.SQLSetIdStr(pTerminal.RevGroup) + ",IsActive=" + DatabaseHandler.SQLBoolean(pTerminal.IsActive) + ",ProductTypes=" + Utils.SQLString(value, true) + ",Printer=" + Utils.SQLString(pTerminal.Printer, true) + ",ChequeReplacementID=" + Utils.SQLSetIdStr(pTerminal.ChequeReplacementID) + ",ExcludeResSystem=" + DatabaseHandler.SQLBoolean(pTerminal.ExcludeResSystem) + ",IgnorePrintWarnings=" + DatabaseHandler.SQLBoolean(pTerminal.IgnorePrintWarnings) + ",TableQuickClose=" + DatabaseHandler.SQLBoolean(pTerminal.TableQuickClose) + ",ShowGratuityInvoice=" + DatabaseHandler.SQLBoolean(pTerminal.ShowGratuityInvoice) + ",ShowGratuityProForma=" + DatabaseHandler.SQLBoolean(pTerminal.ShowGratuityProForma) + ",ShowSignatureInvoice=" + DatabaseHandler.SQLBoolean(pTerminal.ShowSignatureInvoice) + ",ShowSignatureProForma=" + DatabaseHandler.SQLBoolean(pTerminal.ShowSignatureProForma) + ",FooterInvoice=" + Utils.SQLString(pTerminal.FooterInvoice, true) + ",FooterProForma=" + Utils.SQLString(pTerminal.FooterProForma, true) + ",PrintRaw=" + DatabaseHandler.SQLBoolean(pTerminal.PrintRaw) + " WHERE PosTerminalID=" + pTerminal.PosTerminalID;
			}
			DbTransaction dbTransaction = null;
			bool result = true;
			using (DatabaseInterface.IDatabase databaseInterface = DatabaseHandler.GetDatabaseHandler(""))
			{
				try
				{
					// The terminal row, the link delete and the link inserts share one
					// transaction, so a failure at any step rolls all of them back together.
					dbTransaction = databaseInterface.BeginTransaction();
					databaseInterface.CreateCommand(sql, dbTransaction);
					databaseInterface.ExecuteNonQuery();
					// Links are replaced wholesale: every existing row for the terminal is deleted
					// and the current list is reinserted. A null list therefore just removes all
					// links.
					string storageAreaSql = "DELETE FROM SxCategoryStorageArea WHERE TerminalID=" + Utils.SQLSetIdStr(pTerminal.PosTerminalID);
					databaseInterface.CreateCommand(storageAreaSql, dbTransaction);
					databaseInterface.ExecuteNonQuery();
					if (pTerminal.CategoryStoragePrinterList != null)
					{
						for (int i = 0; i < pTerminal.CategoryStoragePrinterList.Count; i++)
						{
							// Each link row takes a fresh LinkID from SdlSequence, so rows get new
							// IDs on every save.
							storageAreaSql = "INSERT INTO SxCategoryStorageArea (LinkID,TerminalID, CategoryID, StorageAreaID, Printer, Printer2, CombinedPrint, UseRecipeStorageArea) VALUES (" + SdlSequence.GetNextValue("SxCategoryStorageArea").ToString() + "," + Utils.SQLSetIdStr(pTerminal.PosTerminalID) + "," + Utils.SQLSetIdStr(pTerminal.CategoryStoragePrinterList[i].CategoryID) + "," + Utils.SQLSetIdStr(pTerminal.CategoryStoragePrinterList[i].StorageAreaID) + "," + Utils.SQLString(pTerminal.CategoryStoragePrinterList[i].Printer, true) + "," + Utils.SQLString(pTerminal.CategoryStoragePrinterList[i].Printer2, true) + "," + DatabaseHandler.SQLBoolean(pTerminal.CategoryStoragePrinterList[i].CombinedPrint) + "," + DatabaseHandler.SQLBoolean(pTerminal.CategoryStoragePrinterList[i].UseRecipeStorageArea) + ")";
							databaseInterface.CreateCommand(storageAreaSql, dbTransaction);
							databaseInterface.ExecuteNonQuery();
						}
					}
					dbTransaction.Commit();
				}
				catch (Exception pErr)
				{
					// dbTransaction is still null if BeginTransaction itself threw, and then there
					// is nothing to roll back.
					if (dbTransaction != null)
					{
						dbTransaction.Rollback();
					}
					Utils.WriteLog(pErr, Utils.LogType.crash);
					result = false;
				}
			}
			// The cache is rebuilt whether or not the save succeeded. Because LoadAll rethrows on
			// failure, Save can still throw from this line.
			SdlCache.Terminals = SdhTerminals.LoadAll();
			return result;
		}

		/// <summary>
		/// Returns the names of printers installed on the local machine in the order
		/// PrinterSettings reports them. Any exception is swallowed, and the names gathered so far
		/// are returned, possibly none.
		/// </summary>
		public static List<string> loadTerminalPrinters()
		{
			List<string> list = new List<string>();
			try
			{
				if (PrinterSettings.InstalledPrinters != null && PrinterSettings.InstalledPrinters.Count > 0)
				{
					for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
					{
						list.Add(PrinterSettings.InstalledPrinters[i]);
					}
				}
			}
			catch
			{
			}
			return list;
		}
	}
}
