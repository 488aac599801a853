/*
 * Builds a management statistics sheet in the Excel view for the period from mStartDate to
 * mEndDate, in three parts: invoices, payments split into cash and credit card, and a stats block.
 * Each part writes bold headings and column setup, runs a SQL query bound to the same two date
 * parameters, and passes the resulting DataTable to packManagementStatsData with a section value.
 * SUM formulas then span from staRow, captured before each packing call, to the row above the
 * total. The running position is kept in mRow and mCol, so every section starts wherever the
 * previous one ended. The payments query runs once, and its table feeds both the cash and credit
 * card sections.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;
using DorraVan;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
	public partial class SuhExcelForm : FormTemplate
	{
		#region ManagementStats

		private void printManagementStats()
		{
			// Bound for the total loops, which run i = 6 and 7, the VAT and amount columns;
			// raising it to 9 would also total column 8.
			var cols = 8;
			var staRow = 0;

			// this is for the data manipulation
			var sql = new StringBuilder();
			DataTable dt;
			// this is for sql parameters
			DBParam p;
			// Both date parameters go into one list that all three queries reuse. Taking .Date
			// drops the time of day from each bound.
			var lstParam = new System.Collections.Generic.List<DBParam>();
			// start date param
			p = new DBParam
			{
				Name = "@StartDate",
				DBType = DbType.DateTime,
				Value = mStartDate.Date
			};
			lstParam.Add(p);
			// end date param
			p = new DBParam
			{
				Name = "@EndDate",
				DBType = DbType.DateTime,
				Value = mEndDate.Date
			};
			lstParam.Add(p);

			// set print settings
			mExcelView.setPageOrientation(true);


            #region Invoices
            // The invoices block starts at a fixed row 8 and writes nothing above it.
            mCol = 1;
			mRow = 8;
			mExcelView.setRowFontBold(mRow);

			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "INVOICES");
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mRow++;
			// Two increments leave one empty row between the section title and the column
			// headings.
			mRow++;

			// Row Info headings
			mCol = 1;
			mExcelView.setRowFontBold(mRow);

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setCellValue(mRow, mCol, "Folio");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 10);
			mExcelView.setCellValue(mRow, mCol, "Product");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

            mExcelView.setColWidth(mCol, 20);
			mExcelView.setCellValue(mRow, mCol, "Description");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

			mExcelView.setColWidth(mCol, 18);
			mExcelView.setColFormatText(mCol);
			mExcelView.setCellValue(mRow, mCol, "Guest");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Created Date");
			mExcelView.setCellFormat(mRow, mCol, "dd/MM/yyyy");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

			mExcelView.setColWidth(mCol, 13);
			mExcelView.setCellValue(mRow, mCol, "VAT Amount");
			mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 13);
			mExcelView.setCellValue(mRow, mCol, "Invoice Amount");
			mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			// Assigning mCol = 7 inside the call ends the border at column 7 and also leaves mCol
			// there.
			mExcelView.setBordersThin(mRow, 1, mRow, mCol = 7, Color.Black);
			mRow++;

			// Returns one row per reservation and invoice pair where the stay overlaps the period,
			// the invoice is not cancelled and the reservation is active. The date test keeps a
			// stay that arrives on or before @EndDate and departs after @StartDate. For a period
			// of the 1st to the 5th, a stay from the 5th to the 7th is kept, and one that departs
			// on the 1st is dropped. VAT sums Tax1 of the transactions linked to the invoice. The
			// amount sums non-payment invoice lines, and a constant 0 ends each row.
			sql.Append("SELECT R.ReservationID,P.Name,P.Description,(SELECT FirstName + ' ' + LastName FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE ContactID = R.ContactID) AS GuestName," +
			                   "Inv.DateCreated, " +
			                   "(SELECT SUM(T.Tax1) FROM SdTransactions T (NOLOCK) WHERE T.ReservationID = R.ReservationID AND T.TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction (NOLOCK) WHERE SxInvoiceTransaction.InvoiceID = Inv.InvoiceID))," +
			                   "(SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction (NOLOCK) WHERE SxInvoiceTransaction.InvoiceID = Inv.InvoiceID AND isPayment = " + SdlDB.SQLBoolean(false) + ") AS Ammount,0 " +
			                   "FROM SdReservations R (NOLOCK) " +
			                   "INNER JOIN SdlProducts P ON P.ProductID = R.ProductID " +
			                   "LEFT JOIN SdInvoices Inv ON Inv.ReservationID = R.ReservationID " +
			                   "WHERE R.DateArrival <= @EndDate AND R.DateDepart > @StartDate AND Inv.IsCancelled = " + SdlDB.SQLBoolean(false) + " AND R.IsActive = "+ SdlDB.SQLBoolean(true) + " " +
			                   "AND(R.ReservationID IN(SELECT ReservationID FROM SdInvoices)) " +
			                   "GROUP BY R.ReservationID,P.Name,P.Description,R.ContactID,R.DateCreated,Inv.DateCreated,Inv.InvoiceID,Inv.ReservationID " +
			                   "ORDER BY R.ReservationID");

			// GetDataSet2 receives lstParam so that @StartDate and @EndDate in the SQL text are
			// bound.
			dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql.ToString(), lstParam));

			// Records the first data row so the totals below can start their range here.
			staRow = mRow;
			packManagementStatsData(dt, ManagementStatsReportSections.Invoices);
			mRow++;
			mCol = 1;
			mExcelView.setRowFontBold(mRow);
			mExcelView.setCellValue(mRow, mCol, "Invoice Total:");
			mCol = 6;
			mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
			mExcelView.setRowFontBold(mRow);
			// Writes one formula in each of columns 6 and 7, covering staRow down to the row just
			// above the total row.
			for (var i = 6; i < cols; i++)
				mExcelView.setCellSumFormula1(mRow, i, "=SUM(" + mExcelView.getCellName(staRow, i) + ":" +
				                                       mExcelView.getCellName(mRow - 1, i) + ")");
	        #endregion
            mRow++;
			mRow++;

			#region Payments

			// A fresh builder is needed because Append on the old one would tack this query onto
			// the invoice SQL.
			sql = new StringBuilder();
			// Selects transactions with PaymentTypeID 1 or 2 that are not on an invoice and not
			// cancelled. They are summed per reservation, creation date and payment type. Ordering
			// by PaymentTypeID first keeps all rows of one type together.
			sql.Append("SELECT R.ReservationID,P.Name,P.Description,(SELECT FirstName + ' ' + LastName FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE ContactID = R.ContactID) AS GuestName," +
			                   "T.DateCreated, SUM(T.Tax1),SUM(T.Amount),T.PaymentTypeID " +
			                   "FROM SdReservations R (NOLOCK) " +
			                   "INNER JOIN SdlProducts P ON P.ProductID = R.ProductID " +
			                   "LEFT JOIN SdTransactions T ON T.ReservationID = R.ReservationID AND T.InvoiceID IS NULL AND Cancel_TransactionID IS NULL AND (T.PaymentTypeID = 1 OR T.PaymentTypeID = 2) " +
			                   "WHERE R.DateArrival <= @EndDate AND R.DateDepart > @StartDate AND R.IsActive = 1 AND (R.ReservationID IN (SELECT ReservationID FROM SdTransactions WHERE T.PaymentTypeID IS NOT NULL AND Cancel_TransactionID IS NULL AND (T.PaymentTypeID = 1 OR T.PaymentTypeID = 2))) " +
			                   "GROUP BY R.ReservationID,P.Name,P.Description,R.ContactID,T.DateCreated,T.PaymentTypeID " +
			                   "ORDER BY T.PaymentTypeID,R.ReservationID");

			// This single table is handed to both the cash and credit card sections below, each
			// with its own section value.
			dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql.ToString(), lstParam));

			#region CashPayments
			mCol = 1;
			mExcelView.setRowFontBold(mRow);

			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "PAYMENTS");
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mRow++;
			// Row Info headings
			mCol = 1;
			mExcelView.setRowFontBold(mRow);

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setCellValue(mRow, mCol, "Cash");
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mRow++;
			mCol = 1;
			mExcelView.setRowFontBold(mRow);

			mExcelView.setColWidth(mCol, 10);
			mExcelView.setCellValue(mRow, mCol, "Folio");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 10);
			mExcelView.setCellValue(mRow, mCol, "Product");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

			mExcelView.setColWidth(mCol, 20);
			mExcelView.setCellValue(mRow, mCol, "Discription");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setColFormatText(mCol);
			mExcelView.setCellValue(mRow, mCol, "Guest");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Created Date");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 20);
			mExcelView.setCellValue(mRow, mCol, "VAT Amount");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Payment Amount");
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setBordersThin(mRow, 1, mRow, mCol = 7, Color.Black);

			mRow++;
			// The cash data starts on the row right after the headings.
			staRow = mRow;
			packManagementStatsData(dt, ManagementStatsReportSections.CashPayments);
			mRow++;
			// The second increment leaves an empty row between the data and the total, and that
			// row still falls inside the SUM range.
			mRow++;
			mCol = 1;
			mExcelView.setCellValue(mRow, mCol, "Cash Total:");
			mCol = 6;
			mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
			mExcelView.setRowFontBold(mRow);
			// Remembers the cash total row so the payment total can add it to the credit card
			// total.
			var lastCashRow = mRow;
			for (var i = 6; i < cols; i++)
				mExcelView.setCellSumFormula1(mRow, i, "=SUM(" + mExcelView.getCellName(staRow, i) + ":" +
				                                       mExcelView.getCellName(mRow - 1, i) + ")");
			#endregion
			
			#region CreditPayments
			// Two increments put one empty row between the cash total and the credit card heading.
			mRow++;
			mRow++;
			mCol = 1;
			mExcelView.setRowFontBold(mRow);

			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Credit Card");
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mRow++;
			// Row Info headings
			mCol = 1;
			mExcelView.setRowFontBold(mRow);
			mExcelView.setColWidth(mCol, 10);
			mExcelView.setCellValue(mRow, mCol, "Folio");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 8);
			mExcelView.setCellValue(mRow, mCol, "Product");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 20);
			mExcelView.setCellValue(mRow, mCol, "Discription");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 18);
			mExcelView.setColFormatText(mCol);
			mExcelView.setCellValue(mRow, mCol, "Guest");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Created Date");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 13);
			mExcelView.setCellValue(mRow, mCol, "VAT Amount");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 13);
			mExcelView.setCellValue(mRow, mCol, "Payment Amount");
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			// As in the other sections, the border runs across columns 1 to 7, and mCol is left at
			// 7.
			mExcelView.setBordersThin(mRow, 1, mRow, mCol = 7, Color.Black);
			mRow++;
			staRow = mRow;
			// Reuses the payments table with a different section value, so the credit card rows
			// are packed from the same query result.
			packManagementStatsData(dt, ManagementStatsReportSections.CreditCardPayments);
			mRow++;
			mRow++;
			mCol = 1;
			mExcelView.setCellValue(mRow, mCol, "Credit Card Total:");
			mCol = 6;
			mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
			mExcelView.setRowFontBold(mRow);
			for (var i = 6; i < cols; i++)
				mExcelView.setCellSumFormula1(mRow, i, "=SUM(" + mExcelView.getCellName(staRow, i) + ":" +
				                                       mExcelView.getCellName(mRow - 1, i) + ")");
			#endregion

			#region PaymentTotal
			// After these two increments, mRow - 2 is the credit card total row.
			mRow++;
			mRow++;
			mCol = 1;
			mExcelView.setCellValue(mRow, mCol, "Payment Total:");
			mCol = 6;
			mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
			mExcelView.setRowFontBold(mRow);
			for (var i = 6; i < cols; i++)
				mExcelView.setCellSumFormula1(mRow, i, "=SUM(" + mExcelView.getCellName(lastCashRow, i)+ "," +mExcelView.getCellName(mRow-2, i)+ ")");
			#endregion

			#endregion
			mRow++;
			mRow++;
			#region Stats

			staRow = mRow;
			mCol = 1;
			mExcelView.setRowFontBold(mRow);

			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Stats");
			mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			// The second increment places the stat labels in column 3, leaving column 2 empty.
			mCol++;

			mExcelView.setRowFontBold(mRow);
			mExcelView.setColWidth(mCol, 20);
			mExcelView.setCellValue(mRow, mCol, "Number of Rooms Occupied");
			mExcelView.setRowFormat(mRow, "0");
			// The increment inside the call moves mRow down, so the three labels sit on
			// consecutive rows below the Stats title.
			mExcelView.setColAlignment(mRow++, HorizontalAlignment.Left);

			mExcelView.setRowFontBold(mRow);
			mExcelView.setColWidth(mCol, 20);
			mExcelView.setCellValue(mRow, mCol, "Number of Beds Occupied");
			mExcelView.setRowFormat(mRow, "0");
			mExcelView.setColAlignment(mRow++, HorizontalAlignment.Left);

			mExcelView.setRowFontBold(mRow);
			mExcelView.setColWidth(mCol, 20);
			mExcelView.setCellValue(mRow, mCol, "Number of Bed Levies");
			mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
			mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
			mExcelView.setColAlignment(mRow++, HorizontalAlignment.Left);

			sql = new StringBuilder();
			// One shared filter, applied in all three parts of the query, so that the room count,
			// the guest count and the levy sum cover the same reservations. It keeps active stays
			// that overlap the period and drops conference reservations and conference rooms.
			var crit = " WHERE SdReservations.DateArrival <= @EndDate AND SdReservations.DateDepart > @StartDate" +
						" AND SdReservations.IsActive = " + SdlDB.SQLBoolean(true) +
						" AND SdReservations.IsConference=" + SdlDB.SQLBoolean(false) +
						" AND SdReservations.IsConfRoom=" + SdlDB.SQLBoolean(false);
			// Produces one row with three values: the number of distinct products booked, the
			// total of adults plus the three child counts, and the sum of non-cancelled levy
			// transactions on the matching reservations.
			sql.Append("SELECT (SELECT COUNT(DISTINCT SdReservations.ProductID) FROM SdReservations (NOLOCK)" + crit + ")," +
					   " SUM(SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3)," +
					   " (SELECT SUM(T.Amount) FROM SdTransactions T (NOLOCK) WHERE T.LevyID IS NOT NULL AND T.Cancel_TransactionID IS NULL AND T.ReservationID IN (SELECT SdReservations.ReservationID FROM SdReservations (NOLOCK) " + crit + "))" +
					   " FROM SdReservations (NOLOCK) " + crit);

			dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql.ToString(), lstParam));

			// The stats values are packed from the current mRow, which is already three rows below
			// the Stats title after the label increments.
			packManagementStatsData(dt, ManagementStatsReportSections.Stats);

			#endregion
		}

		#endregion
	}
}
