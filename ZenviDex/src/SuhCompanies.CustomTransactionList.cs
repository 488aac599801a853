/*
 * Builds one section of a custom revenue list in a spreadsheet view for one kind of transaction
 * owner: accounts, cash sales with no account or reservation, or reservations. One SQL statement
 * is assembled: leading columns that depend on that kind, then the same set of per-owner revenue
 * sums, then optional user, extra and sort columns. The rows are read back strictly by column
 * position. Each row is written into mExcelView at the shared cursor mRow/mCol, with section sums
 * kept locally and added to the form-wide m-prefixed totals. A bold total row closes the section
 * only when at least one row was returned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

using JalvaVel;
using DorraVan;
using SharedUtils;
using static BelraBex.Enums;


namespace ZenviDex {
	public partial class SuhCompanies : FormTemplate {
		#region "Main"
		/// <summary>
		/// pFilterSQL is appended verbatim after the built WHERE conditions, so it must read as a
		/// continuation of them. pOrderBy is added to the select list and also used in ORDER BY;
		/// because it comes after every column read by index, it does not shift those positions.
		/// pGroupName only goes to the header printer. The date range is taken from the form's
		/// pickers at call time.
		/// </summary>
		private void printTransactionListDataCustom(string pFilterSQL, string pOrderBy, string pGroupName, dataType pDataType) {
			string tmpAccount = "";
			DateTime dateArrival = System.DateTime.Today;
			DateTime dateDepart = System.DateTime.Today;
			// tmpAdults holds the guest count of the current reservation row, which the query
			// builds from adults plus the three child columns; tmpAdultsTotal sums it for the
			// footer.
			int tmpAdults = 0;
			int tmpAdultsTotal = 0;
			int resID = -1;
			int tmpCol = 0;
			bool tmpExists = false;

			// discTotal accumulates the tax column (taxTotal) over the section; it fills the
			// footer's tax cell and is subtracted from the gross to give the footer's net.
			decimal discTotal = 0;
			decimal taxTotal = 0;
			decimal packageTotal = 0;
			decimal packageExtrasTotal = 0;
			decimal accomTotal = 0;
			decimal confTotal = 0;
			decimal chargesTotal = 0;
			decimal expensesTotal = 0;
			decimal refundTotal = 0;
			decimal serviceChargeTotal = 0;
			decimal tmpPackageExtras = 0;

			// tmpTotal1 to tmpTotal7 hold package, accommodation, conference, untaxed charges,
			// taxed charges, expenses, and the service charge/refund/HRS sum. For cash sales they
			// accumulate across a group; otherwise each row overwrites them.
			decimal tmpTotal1 = 0;
			decimal tmpTotal2 = 0;
			decimal tmpTotal3 = 0;
			decimal tmpTotal4 = 0;
			decimal tmpTotal5 = 0;
			decimal tmpTotal6 = 0;
			decimal tmpTotal7 = 0;

			bool tmpIsCancelled = false;
			bool tmpNoShow = false;
			string sql = "";
			try {
				// Columns 0 to 2 are the account ID, a comma list of uncancelled invoices of the
				// account that have no reservation, and the account name. STUFF over FOR XML
				// PATH('') joins the IDs and drops the leading comma, e.g. invoices 12 and 15 give
				// ",12,15" and then "12,15".
				if (pDataType == dataType.Accounts) {
					sql += " SELECT DISTINCT(SdTransactions_1.AccountID)," +
						"(STUFF((SELECT ',' + ltrim(str(InvoiceID)) FROM SdInvoices (NOLOCK)" +
						" WHERE IsCancelled=" + SdlDB.SQLBoolean(false) +
						" AND ReservationID IS NULL AND AccountID IS NOT NULL AND AccountID=SdTransactions_1.AccountID" +
						" FOR XML PATH ('')), 1, 1, '')), " +
						"(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions_1.AccountID),";
				} else if (pDataType == dataType.CasualSale) {
					// No DISTINCT here, so there is one row per transaction. Column 1 lists
					// uncancelled invoices that have no reservation, conference reservation or
					// account and are linked to this transaction through sxinvoicetransaction.
					sql += " SELECT (SdTransactions_1.ReservationID)," +
						"(STUFF((SELECT ',' + ltrim(str(SdInvoices.InvoiceID)) FROM SdInvoices (NOLOCK)" +
						" WHERE SdInvoices.IsCancelled=" + SdlDB.SQLBoolean(false) +
						" AND SdInvoices.ReservationID IS NULL AND SdInvoices.Conf_ReservationID IS NULL AND SdInvoices.AccountID IS NULL" +
						" AND SdInvoices.InvoiceID in (select sxinvoicetransaction.invoiceid FROM sxinvoicetransaction (NOLOCK)" +
						" WHERE sxinvoicetransaction.transactionID=SdTransactions_1.transactionid)" +
						" FOR XML PATH ('')), 1, 1, '')),";
				} else if (pDataType == dataType.Reservations) {
					// Columns 0 to 10 are reservation ID, invoice list, arrival, departure, other
					// account ID, contact as last name then first name, status ID, IsActive,
					// NoShow, guest count and rate name. The invoice list holds the reservation's
					// own invoices plus those whose Conf_ReservationID is this reservation.
					// DISTINCT collapses a reservation's many transaction rows because every
					// column depends only on the reservation. For a charge master with a group,
					// guests are summed over the group, e.g. members with 2 adults 1 child and 1
					// adult give 4.
					sql += " SELECT DISTINCT(SdReservations.ReservationID)," +
						"(STUFF((SELECT ',' + ltrim(str(SdInvoices.InvoiceID)) FROM SdInvoices (NOLOCK)" +
						" WHERE SdInvoices.IsCancelled=" + SdlDB.SQLBoolean(false) +
						" AND ((SdInvoices.ReservationID IS NOT NULL AND SdInvoices.Conf_ReservationID IS NULL AND SdInvoices.ReservationID=SdTransactions_1.ReservationID)" +
						" OR (SdInvoices.Conf_ReservationID IS NOT NULL AND SdInvoices.Conf_ReservationID=SdTransactions_1.ReservationID))" +
						" FOR XML PATH ('')), 1, 1, ''))," +
						"SdReservations.DateArrival,SdReservations.DateDepart,SdReservations.Other_AccountID," +
						"(SELECT TOP 1 ( " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname + ' '" +
							" + " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname)" +
							" FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK)" +
							" WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID)," +
						"SdReservations.ReservationStatusID,SdReservations.IsActive,SdReservations.NoShow," +
						"((CASE WHEN SdReservations.ChargeMaster = " + SdlDB.SQLBoolean(true)
							+ " AND SdReservations.Group_ReservationID IS NOT NULL" +
							" THEN (SELECT SUM(S1.Adults) FROM SdReservations S1 (NOLOCK) WHERE S1.Group_ReservationID = SdReservations.Group_ReservationID)" +
							" ELSE SdReservations.Adults END)" +
						" + (CASE WHEN SdReservations.ChargeMaster = " + SdlDB.SQLBoolean(true)
							+ " AND SdReservations.Group_ReservationID IS NOT NULL" +
							" THEN (SELECT SUM(S1.Child1 + S1.Child2 + S1.Child3) FROM SdReservations S1 (NOLOCK) WHERE S1.Group_ReservationID = SdReservations.Group_ReservationID)" +
							" ELSE (SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3) END))," +
						"(SELECT SdlRateNames.Name" +
							" FROM SdlRateNames (NOLOCK) WHERE SdlRateNames.RateNameID = SdReservations.RateNameID" +
							" AND SdReservations.RateNameID IS NOT NULL),";
				}

				// Nine sums follow, each over uncancelled active-venue transactions in the date
				// range plus the owner link from getTranSQL: package (any type), accommodation,
				// conference, other products with Tax1 = 0, other non-package products with Tax1
				// <> 0, expenses except the four listed types, those four types, Tax1, and package
				// amounts outside accommodation and conference. Join filters sit in the inner
				// join's ON clause, which filters the same as WHERE. For cash sales the two charge
				// sums and the tax sum are tied to the outer transaction and zeroed by CASE on its
				// own Tax1.
				sql += " (SELECT SUM(SdTransactions.Amount) " +
						" FROM SdTransactions AS SdTransactions (NOLOCK) INNER JOIN SdlProducts (NOLOCK)" +
						" ON SdTransactions.ProductID=SdlProducts.ProductID" +
						" INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID" +
						" AND SdTransactions.Package_RateNameID IS NOT NULL" +
						" AND SdTransactions.Cancel_TransactionID IS NULL" +
						" AND SdTransactions.ProductID IS NOT NULL" +
						getTranSQL(pDataType) +
						" AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID +
						" AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart)," +
						" (SELECT SUM(SdTransactions.Amount) " +
						" FROM SdTransactions AS SdTransactions (NOLOCK) INNER JOIN SdlProducts (NOLOCK)" +
						" ON SdTransactions.ProductID=SdlProducts.ProductID" +
						" INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID" +
						" AND SdTransactions.Cancel_TransactionID IS NULL" +
						" AND SdTransactions.ProductID IS NOT NULL" +
						getTranSQL(pDataType) +
						" AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID +
						" AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart" +
						" AND SdlProductTypes.ProductTypeType=" + ((int)ProductTypeTypes.Accommodation).ToString() + ")," +
						" (SELECT SUM(SdTransactions.Amount) " +
						" FROM SdTransactions AS SdTransactions (NOLOCK) INNER JOIN SdlProducts (NOLOCK)" +
						" ON SdTransactions.ProductID=SdlProducts.ProductID" +
						" INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID" +
						" AND SdTransactions.Cancel_TransactionID IS NULL" +
						" AND SdTransactions.ProductID IS NOT NULL" +
						getTranSQL(pDataType) +
						" AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID +
						" AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart" +
						" AND SdlProductTypes.ProductTypeType=" + ((int)ProductTypeTypes.Conference).ToString() + ")," +
						((pDataType == dataType.CasualSale) ? "(CASE WHEN SdTransactions_1.Tax1 > 0 THEN 0 ELSE" : "") +
						" (SELECT SUM(SdTransactions.Amount) " +
						" FROM SdTransactions AS SdTransactions (NOLOCK) INNER JOIN SdlProducts (NOLOCK)" +
						" ON SdTransactions.ProductID=SdlProducts.ProductID" +
						" INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID" +
						((pDataType == dataType.CasualSale) ? " AND SdTransactions.Transactionid = sdtransactions_1.transactionid" : "") +
						" AND SdTransactions.Cancel_TransactionID IS NULL" +
						" AND SdTransactions.ProductID IS NOT NULL AND (SdTransactions.Tax1=0)" +
						getTranSQL(pDataType) +
						" AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID +
						" AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart" +
						" AND (SdlProductTypes.ProductTypeType<>" + ((int)ProductTypeTypes.Accommodation).ToString() +
						" AND SdlProductTypes.ProductTypeType<>" + ((int)ProductTypeTypes.Conference).ToString() + "))" + ((pDataType == dataType.CasualSale) ? " END)," : ",") +
						((pDataType == dataType.CasualSale) ? " (CASE WHEN SdTransactions_1.Tax1 = 0 THEN 0 ELSE" : "") +
						" (SELECT SUM(SdTransactions.Amount) " +
						" FROM SdTransactions AS SdTransactions (NOLOCK) INNER JOIN SdlProducts (NOLOCK)" +
						" ON SdTransactions.ProductID=SdlProducts.ProductID" +
						" INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID" +
						((pDataType == dataType.CasualSale) ? " and SdTransactions.Transactionid = sdtransactions_1.transactionid" : "") +
						" AND SdTransactions.Package_RateNameID IS NULL" +
						" AND SdTransactions.Cancel_TransactionID IS NULL" +
						" AND SdTransactions.ProductID IS NOT NULL AND (SdTransactions.Tax1<>0)" +
						getTranSQL(pDataType) +
						" AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID +
						" AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart" +
						" AND (SdlProductTypes.ProductTypeType<>" + ((int)ProductTypeTypes.Accommodation).ToString() +
						" AND SdlProductTypes.ProductTypeType<>" + ((int)ProductTypeTypes.Conference).ToString() + "))" + ((pDataType == dataType.CasualSale) ? " END)," : ",") +
						" (SELECT SUM(SdTransactions.Amount) " +
						" FROM SdTransactions AS SdTransactions (NOLOCK)" +
						" WHERE SdTransactions.Cancel_TransactionID IS NULL" +
						" AND SdTransactions.ExpenseTypeID IS NOT NULL" +
						" AND SdTransactions.ExpenseTypeID <>" + ((int)ExpenseTypes.ServiceCharge1).ToString() +
						" AND SdTransactions.ExpenseTypeID <>" + ((int)ExpenseTypes.Refund).ToString() +
						" AND SdTransactions.ExpenseTypeID <>" + ((int)ExpenseTypes.HRS).ToString() +
						" AND SdTransactions.ExpenseTypeID <>" + ((int)ExpenseTypes.ServiceCharge2).ToString() +
						getTranSQL(pDataType) +
						" AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID +
						" AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart)," +
						" (SELECT SUM(SdTransactions.Amount) " +
						" FROM SdTransactions AS SdTransactions (NOLOCK)" +
						" WHERE SdTransactions.Cancel_TransactionID IS NULL" +
						" AND SdTransactions.ExpenseTypeID IS NOT NULL" +
						" AND (SdTransactions.ExpenseTypeID = " + ((int)ExpenseTypes.ServiceCharge1).ToString() +
						" OR SdTransactions.ExpenseTypeID = " + ((int)ExpenseTypes.Refund).ToString() +
						" OR SdTransactions.ExpenseTypeID = " + ((int)ExpenseTypes.HRS).ToString() +
						" OR SdTransactions.ExpenseTypeID = " + ((int)ExpenseTypes.ServiceCharge2).ToString() + ")"
						+ getTranSQL(pDataType) +
						" AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID +
						" AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart)," +
						((pDataType == dataType.CasualSale) ? " (CASE WHEN SdTransactions_1.Tax1 = 0 THEN 0 ELSE" : "") +
						" (SELECT SUM(SdTransactions.Tax1) " +
						" FROM SdTransactions AS SdTransactions (NOLOCK)" +
						" WHERE SdTransactions.Cancel_TransactionID IS NULL" +
						((pDataType == dataType.CasualSale) ? " and SdTransactions.Transactionid = sdtransactions_1.transactionid" : "") +
						" AND SdTransactions.Tax1 IS NOT NULL" +
						getTranSQL(pDataType) +
						" AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID +
						" AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart)" + ((pDataType == dataType.CasualSale) ? " END)," : ",") +
						" (SELECT SUM(SdTransactions.Amount) " +
						" FROM SdTransactions AS SdTransactions (NOLOCK)" +
						" INNER JOIN SdlProducts (NOLOCK)" +
						" ON SdTransactions.ProductID=SdlProducts.ProductID" +
						" INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID" +
						" AND SdTransactions.Package_RateNameID IS NOT NULL" +
						" AND SdTransactions.Cancel_TransactionID IS NULL" +
						" AND SdTransactions.ProductID IS NOT NULL" +
						getTranSQL(pDataType) +
						" AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID +
						" AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart" +
						" AND (SdlProductTypes.ProductTypeType<>" + ((int)ProductTypeTypes.Accommodation).ToString() +
						" AND SdlProductTypes.ProductTypeType<>" + ((int)ProductTypeTypes.Conference).ToString() + ")),";

				// After the sums comes the booking user for reservations, followed by the optional
				// extra columns. Cash sales get the transaction user instead, and accounts get no
				// user column.
				if (pDataType == dataType.Reservations) {
					sql += "(SELECT Username FROM SdUsers (NOLOCK) WHERE SdUsers.UserID = SdReservations.UserID)" + getExtraFiledsSQLStr();
				} else if (pDataType != dataType.Accounts) {
					sql += "(SELECT Username FROM SdUsers (NOLOCK) WHERE SdUsers.UserID = SdTransactions_1.UserID)";
				}
				// For accounts the sums already end with a comma, so no separator is added before
				// the sort column.
				if (pOrderBy != "") {
					sql += ((pDataType == dataType.Accounts) ? "" : ", ") + pOrderBy;
				}

				// SdTransactions_1 is the outer row source that the correlated subqueries above
				// refer to.
				sql += " FROM SdTransactions AS SdTransactions_1 (NOLOCK)";

				if (pDataType == dataType.Reservations) {
					sql += " INNER JOIN SdReservations (NOLOCK) ON SdTransactions_1.ReservationID=SdReservations.ReservationID";
				}

				// Outer rows are limited to uncancelled transactions of the active venue. The
				// owner kind then narrows them: a reservation for reservations, neither
				// reservation nor account for cash sales, and an account without a reservation for
				// accounts.
				sql += " WHERE SdTransactions_1.Cancel_TransactionID IS NULL" +
						" AND SdTransactions_1.VenueID = " + SdlCache.ActiveVenueID;
				if (pDataType == dataType.Reservations) {
					sql += " AND SdTransactions_1.ReservationID IS NOT NULL";
				} else if (pDataType == dataType.CasualSale) {
					sql += " AND SdTransactions_1.ReservationID IS NULL AND SdTransactions_1.AccountID IS NULL";
				} else if (pDataType == dataType.Accounts) {
					sql += " AND SdTransactions_1.ReservationID IS NULL AND SdTransactions_1.AccountID IS NOT NULL";
				}

				// Payment transactions are left out, and the same date parameters bound the outer
				// rows as the subqueries.
				sql += " AND SdTransactions_1.PaymentTypeID IS NULL" +
						" AND SdTransactions_1.DateEffective >= @DateArrival AND SdTransactions_1.DateEffective <= @DateDepart";
				// The reservation status filter is added only for the two custom revenue list
				// reports, and only in the reservations section.
				if (
					((mReportName == ReportName.RevenueListCMSCustom) && (pDataType == dataType.Reservations)) ||
					((mReportName == ReportName.RevenueListCustom) && (pDataType == dataType.Reservations))
					) {
					sql += getStatusWhereString();
				}

				sql += pFilterSQL;

				if (pOrderBy != "") {
					sql += " ORDER BY " + pOrderBy;
				}

				//Command
				mStartDate = StartDateTimePicker.Value.Date;
				// The end bound is the last second of the chosen end day, so the <= tests include
				// the whole end day. The start bound is midnight of the start day.
				mEndDate = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);
				List<BelraBex.Structs.DBParam> dbParams = new List<BelraBex.Structs.DBParam>();
				BelraBex.Structs.DBParam arr = new BelraBex.Structs.DBParam();
				arr.Name = "@DateArrival";
				arr.DBType = DbType.DateTime;
				arr.Value = mStartDate;
				dbParams.Add(arr);
				BelraBex.Structs.DBParam dep = new BelraBex.Structs.DBParam();
				dep.Name = "@DateDepart";
				dep.DBType = DbType.DateTime;
				dep.Value = mEndDate;
				dbParams.Add(dep);

				// Both parameters travel with the statement and are reused by every subquery
				// through @DateArrival and @DateDepart.
				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, dbParams));

				// lastID and count drive the cash-sale grouping. count is the 1-based number of
				// the current row, so dt.Rows[count - 2] is the previous row.
				int lastID = -1;
				int count = 0;
				foreach (DataRow dr in dt.Rows) {
					count = count + 1;

					// Every row starts writing at sheet column 1 and reading at result column 0.
					mCol = 1;
					tmpCol = 0;
					// The header is written only before the first row, so an empty result produces
					// neither a header nor a total row.
					if (!tmpExists) {
						mRow++;
						tmpExists = true;

						//Do not show headers if there are no records.
						printReportHeaderCustom(pGroupName, pDataType);
					}

					// The account ID is read only to move past column 0. The skips put the account
					// name in the same sheet column as the reservation contact and keep the sums
					// aligned with the reservation layout. The extra skip matches the state column
					// that RevenueListCustom adds for reservations.
					if (pDataType == dataType.Accounts) {
						SdlDB.SQLGetId(dr[tmpCol++]);
						mExcelView.setCellValue(mRow, mCol++, dr[tmpCol] == null ? "n/a" : SdlDB.SQLGetString(dr[tmpCol]).Trim());
						tmpCol++; mCol++; mCol++;
						mCol++; mCol++;
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++; mCol++;
						if (mReportName == ReportName.RevenueListCustom) {
							mCol++;
						}
						mCol++;
						mCol++;
					} else if (pDataType == dataType.CasualSale) {
						// The group key comes from column 1, the invoice list, with -1 when it is
						// null. Consecutive rows with the same key are summed into one sheet row.
						resID = (dr[1] == DBNull.Value) ? -1 : Convert.ToInt32(dr[1]);
						// This sets the key on the first row. Because the test is <= 0, a key of
						// -1 or 0 is also replaced by the next row's key, so those rows merge into
						// the following group instead of being written alone.
						if (lastID <= 0) {
							lastID = resID;
						}
						// A key change writes the finished group before the current row is added.
						// The output is its key, "<Cash Sale>" in the name column, the sums in the
						// reservation layout with the package and package extras cells blank, then
						// net, tax, gross and the user. Its sums then go into the section totals
						// and are reset, so the current row starts a new group.
						if (lastID != resID) {
							mExcelView.setCellValue(mRow, mCol++, lastID);
							mCol++; mCol++; mCol++; mCol++;
							mExcelView.setCellValue(mRow, mCol++, "<Cash Sale>");
							mCol++;
							if (mReportName == ReportName.RevenueListCustom) {
								mCol++;
							}
							mCol++;
							mCol++;
							mCol++;
							mExcelView.setCellValue(mRow, mCol++, tmpTotal2);
							mCol++;
							mExcelView.setCellValue(mRow, mCol++, tmpTotal3);
							mExcelView.setCellValue(mRow, mCol++, tmpTotal4);
							mExcelView.setCellValue(mRow, mCol++, tmpTotal5);
							mExcelView.setCellValue(mRow, mCol++, tmpTotal6);
							mExcelView.setCellValue(mRow, mCol++, tmpTotal7);
							decimal totCharges = tmpTotal2 + tmpTotal3 + tmpTotal4 + tmpTotal5 + tmpTotal6;
							mExcelView.setCellValue(mRow, mCol++, totCharges - taxTotal);
							mExcelView.setCellValue(mRow, mCol++, taxTotal);
							mExcelView.setCellValue(mRow, mCol++, totCharges + tmpPackageExtras);
							// count - 2 is the previous row, which is the last member of the group
							// being written; column 11 holds its user name.
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dt.Rows[count - 2][11]).Trim());

							discTotal += taxTotal;
							accomTotal += tmpTotal2;
							confTotal += tmpTotal3;
							chargesTotal += tmpTotal4;
							expensesTotal += tmpTotal5;
							refundTotal += tmpTotal6;
							serviceChargeTotal += tmpTotal7;
							mRow++;
							tmpTotal2 = 0; tmpTotal3 = 0;
							tmpTotal4 = 0; tmpTotal5 = 0;
							tmpTotal6 = 0; tmpTotal7 = 0;
							taxTotal = 0; tmpPackageExtras = 0;
							lastID = resID;
						}
						// Columns 3 to 10 hold accommodation through package extras. Column 2, the
						// package sum, is not read for cash sales.
						tmpCol = 3;
						tmpTotal2 += SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++;
						tmpTotal3 += SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++;
						tmpTotal4 += SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++;
						tmpTotal5 += SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++;
						tmpTotal6 += SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++;
						tmpTotal7 += SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++;
						taxTotal += SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++;
						tmpPackageExtras += SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++;
						// On the last row the open group is written at once, since no later key
						// change would flush it. A single cash-sale row is written only by this
						// block.
						if (dt.Rows.Count == count) {
							//Don't forget to print the last value
							mCol = 1;
							mExcelView.setCellValue(mRow, mCol++, lastID);
							mCol++; mCol++; mCol++; mCol++;
							mExcelView.setCellValue(mRow, mCol++, "<Cash Sale>");
							mCol++;
							if (mReportName == ReportName.RevenueListCustom) {
								mCol++;
							}
							mCol++;
							mCol++;
							mCol++;
							mExcelView.setCellValue(mRow, mCol++, tmpTotal2);
							mCol++;
							mExcelView.setCellValue(mRow, mCol++, tmpTotal3);
							mExcelView.setCellValue(mRow, mCol++, tmpTotal4);
							mExcelView.setCellValue(mRow, mCol++, tmpTotal5);
							mExcelView.setCellValue(mRow, mCol++, tmpTotal6);
							mExcelView.setCellValue(mRow, mCol++, tmpTotal7);
							decimal totCharges = tmpTotal2 + tmpTotal3 + tmpTotal4 + tmpTotal5 + tmpTotal6 + tmpPackageExtras;
							mExcelView.setCellValue(mRow, mCol++, totCharges - taxTotal);
							mExcelView.setCellValue(mRow, mCol++, taxTotal);
							mExcelView.setCellValue(mRow, mCol++, totCharges);
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol++]).Trim());

							discTotal += taxTotal;
							accomTotal += tmpTotal2;
							confTotal += tmpTotal3;
							chargesTotal += tmpTotal4;
							expensesTotal += tmpTotal5;
							refundTotal += tmpTotal6;
							serviceChargeTotal += tmpTotal7;
							//Don't forget to increment
							mRow++;
						}
					} else if (pDataType == dataType.Reservations) {
						// The sheet gets the invoice list first and the reservation ID second, the
						// reverse of their order in the result.
						mExcelView.setRowWrapText(mRow);
						resID = SdlDB.SQLGetId(dr[tmpCol++]);
						mExcelView.setCellValue(mRow, mCol++, dr[tmpCol] == null ? "n/a" : SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						mExcelView.setCellValue(mRow, mCol++, resID);

						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[tmpCol++]).ToString("dd/MM/yyyy"));
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[tmpCol++]).ToString("dd/MM/yyyy"));

						// An empty account name from the lookup is shown as "<Guest>".
						tmpAccount = SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(dr[tmpCol++]));
						mExcelView.setCellValue(mRow, mCol++, (tmpAccount == "") ? "<Guest>" : tmpAccount);

						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						mExcelView.setCellValue(mRow, mCol++, SdlCache.GetReservationStatus(SdlDB.SQLGetId(dr[tmpCol++])).Description);

						// Column 7 is IsActive. When true, the state is "No Show" if NoShow is set
						// and "Active" otherwise; when false, it is "Cancelled".
						tmpIsCancelled = SdlDB.SQLGetBoolean(dr[tmpCol++]);
						tmpNoShow = SdlDB.SQLGetBoolean(dr[tmpCol++]);

						// The state column exists only in RevenueListCustom, which is why the
						// accounts and cash-sale layouts skip one more column for that report.
						if (mReportName == ReportName.RevenueListCustom) {
							if (tmpIsCancelled) {
								if (tmpNoShow) {
									mExcelView.setCellValue(mRow, mCol++, "No Show");
								} else {
									mExcelView.setCellValue(mRow, mCol++, "Active");
								}
							} else {
								mExcelView.setCellValue(mRow, mCol++, "Cancelled");
							}
						}

						// Column 9 is the guest count built by the query; it is written to the
						// sheet and added to the footer total.
						tmpAdultsTotal += (tmpAdults = Convert.ToInt16(dr[tmpCol++]));
						mExcelView.setCellValue(mRow, mCol++, tmpAdults);
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
					}
					// Accounts read the nine sums from column 3 and reservations from column 11,
					// then the user column.
					if (pDataType != dataType.CasualSale) {
						tmpTotal1 = SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++; //Package
						tmpTotal2 = SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++; //Accom
						tmpTotal3 = SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++; //Conf
						tmpTotal4 = SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++; //Non-tax Charges
						tmpTotal5 = SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++; //Charges
						tmpTotal6 = SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++; //Expenses
						tmpTotal7 = SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++; //Refund
						taxTotal = SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++; //Tax
						tmpPackageExtras = SdlDB.SQLGetDecimal(dr[tmpCol]); tmpCol++; //Package Extras

						discTotal += taxTotal;
						packageTotal += tmpTotal1;
						packageExtrasTotal += tmpPackageExtras;
						accomTotal += tmpTotal2;
						confTotal += tmpTotal3;
						chargesTotal += tmpTotal4;
						expensesTotal += tmpTotal5;
						refundTotal += tmpTotal6;
						serviceChargeTotal += tmpTotal7;

						if (pDataType == dataType.Reservations) {
							mExcelView.setCellValue(mRow, mCol++, tmpTotal1);
						} else {
							mCol++;
						}
						mExcelView.setCellValue(mRow, mCol++, tmpTotal2);

						if (pDataType == dataType.Reservations) {
							mExcelView.setCellValue(mRow, mCol++, tmpPackageExtras);
						} else {
							mCol++;
						}
						mExcelView.setCellValue(mRow, mCol++, tmpTotal3);
						mExcelView.setCellValue(mRow, mCol++, tmpTotal4);
						mExcelView.setCellValue(mRow, mCol++, tmpTotal5);
						mExcelView.setCellValue(mRow, mCol++, tmpTotal6);
						mExcelView.setCellValue(mRow, mCol++, tmpTotal7);

						// Gross adds accommodation, conference, both charge sums, expenses and
						// package extras; net subtracts the tax. For example, accommodation 100,
						// untaxed charges 20, taxed charges 50 with tax 7 and extras 10 give gross
						// 180 and net 173. Package and the service charge/refund/HRS sum are shown
						// but not included in gross.
						decimal totCharges = tmpTotal2 + tmpTotal3 + tmpTotal4 + tmpTotal5 + tmpTotal6 + tmpPackageExtras;
						mExcelView.setCellValue(mRow, mCol++, totCharges - taxTotal);
						mExcelView.setCellValue(mRow, mCol++, taxTotal);
						mExcelView.setCellValue(mRow, mCol++, totCharges);
						if (pDataType != dataType.Accounts) {
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim());
						}
						// tmpCol moves past the user column in every case, so the reservation
						// extras below start at the next result column.
						tmpCol++;
					}
					// The extras are read one per checked box in this fixed order. The query must
					// supply them for the same boxes in the same order, or values land in the
					// wrong sheet columns.
					if (pDataType == dataType.Reservations) {
						if (NationalityCheckBox.Checked) {
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						}
						if (BusinessCheckBox.Checked) {
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						}
						if (ProvinceStateCheckBox.Checked) {
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						}
						if (CarRegCheckBox.Checked) {
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						}
						if (BookedByCheckBox.Checked) {
							mExcelView.setCellValue(mRow, mCol++, (dr[tmpCol] == null) ? "Guest" : SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						}
						if (RespCheckBox.Checked) {
							mExcelView.setCellValue(mRow, mCol++, (dr[tmpCol] == null) ? "Guest" : SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						}
						if (UserCatCheckBox.Checked) {
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						}
						if (UserCat2CheckBox.Checked) {
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						}
						if (ResTypeCheckBox.Checked) {
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						}
						if (ResStatusCheckBox.Checked) {
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						}
						if (RemarksCheckBox.Checked) {
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						}
						if (DiscountCheckBox.Checked) {
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						}
						if (ETACheckBox.Checked) {
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						}
						if (ETDCheckBox.Checked) {
							mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[tmpCol]).Trim()); tmpCol++;
						}
					}
					// Cash-sale rows move mRow only when a group is written.
					if (pDataType != dataType.CasualSale) {
						mRow++;
					}
				}
				// Section sums are added to the form-wide totals, which keep growing as further
				// sections are printed.
				if (tmpExists) {
					mTotalPackage += packageTotal;
					mTotalPackageExtras += packageExtrasTotal;
					mTotalAccom += accomTotal;
					mTotalConf += confTotal;
					mTotalNonTaxCharges += chargesTotal;
					mTotalCharges += expensesTotal;
					mTotalExpenses += refundTotal;
					mTotalRefund += serviceChargeTotal;
					mTotalAdults += tmpAdultsTotal;
					mTotalTax += discTotal;
					mExcelView.setRowFontBold(mRow);
					// The section gross leaves out package and the service charge/refund/HRS sum.
					// The footer's net is this gross less the tax held in discTotal.
					decimal grandTotal2 = accomTotal + confTotal + chargesTotal + expensesTotal + refundTotal + packageExtrasTotal;
					mTotalRevenue += grandTotal2;

					// getTotalIndex gives the sheet column for the Total label. The skips that
					// follow place each total under its row column for the current layout and
					// report.
					tmpCol = getTotalIndex();
					mExcelView.setCellValue(mRow, tmpCol++, "Total");
					if (pDataType == dataType.Reservations) {
						mExcelView.setCellValue(mRow, tmpCol++, tmpAdultsTotal.ToString("0"));
						tmpCol++;
						if (mReportName == ReportName.RevenueList) {
							tmpCol++;
						}
					} else {
						tmpCol++; tmpCol++;
					}
					if (pDataType == dataType.Reservations) {
						mExcelView.setCellValue(mRow, tmpCol++, packageTotal);
					} else {
						mExcelView.setCellValue(mRow, tmpCol++, "");    //do not print results
					}
					mExcelView.setCellValue(mRow, tmpCol++, accomTotal);
					// Accounts and cash sales get an empty cell in the package extras column.
					if (pDataType == dataType.Accounts || pDataType == dataType.CasualSale) {
						mExcelView.setCellValue(mRow, tmpCol++, "");
					}
					if (pDataType == dataType.Reservations) {
						mExcelView.setCellValue(mRow, tmpCol++, packageExtrasTotal);
					}
					mExcelView.setCellValue(mRow, tmpCol++, confTotal);
					mExcelView.setCellValue(mRow, tmpCol++, chargesTotal);
					mExcelView.setCellValue(mRow, tmpCol++, expensesTotal);
					mExcelView.setCellValue(mRow, tmpCol++, refundTotal);
					mExcelView.setCellValue(mRow, tmpCol++, serviceChargeTotal);
					mExcelView.setCellValue(mRow, tmpCol++, grandTotal2 - discTotal);
					mExcelView.setCellValue(mRow, tmpCol++, discTotal);
					mExcelView.setCellValue(mRow, tmpCol++, grandTotal2);
					mRow++;
				}

			} catch (Exception ex) {
				// Any failure is rethrown as a plain Exception with the same message and the
				// original as its inner exception.
				throw new Exception(ex.Message, ex);
			}
		}
		#endregion
	}
}
