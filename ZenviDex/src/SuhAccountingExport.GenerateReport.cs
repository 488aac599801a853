/*
 * Builds one Excel sheet for the close selected in AccountsExportedListView. The sheet has a title
 * block, then tax invoices, debtor payments in two getPayments passes, and credit notes. Each
 * section is fetched from the server as JSON strings and parsed into JObjects. The sections share
 * a row counter passed by ref, and each adds its total to grandTotal, which is written in column
 * 11 at the end. mSelectedAccountID and mShowOnlyGuestAccount are reset on every run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;
using Newtonsoft.Json.Linq;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
	public partial class SuhAccountingExport
	{
		/// <summary>
		/// Writes the selected close's exported transactions as the accounting system gets them:
		/// tax invoices, deposit and other payments, and credit notes, each with its total.
		/// Detailed lists every invoice line; Summary the lines as posted (summarised); Selected
		/// the detailed lines of the account chosen in comboBoxAccounts only.
		/// </summary>
		private void generateReport(reportType pReportType)
		{
			// With no item or several items selected, nothing is produced and no message is shown.
			if (AccountsExportedListView.SelectedItems.Count != 1)
				return;
			// The item's Tag holds the export id, which each fetch below receives for both of its
			// id arguments.
			int exportID = Convert.ToInt32(AccountsExportedListView.SelectedItems[0].Tag);
			// -1 means no account filter. Only the Selected type sets a real id, and only an id
			// above zero adds the Account line to the title block.
			mSelectedAccountID = -1;
			mShowOnlyGuestAccount = false;
			if (pReportType == reportType.Selected)
			{
				if (comboBoxAccounts.SelectedItem == null)
				{
					MessageBox.Show("Please select an account", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
				mSelectedAccountID = ((SdlCache.ComboStruct)comboBoxAccounts.SelectedItem).mID;
			}
			// Selected still asks for detailed lines; only Summary asks for lines as posted.
			bool detailed = (pReportType != reportType.Summary);
			string topic = (detailed ? "Accounting Export - Detailed Transactions" : "Accounting Export - As Posted");
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				int activeRow = 1;
				int activeColumn = 1;
				decimal grandTotal = 0;
				ClosedXML oExcel = new ClosedXML(topic);
				oExcel.setRowFontBold(activeRow);
				oExcel.setCellValue(activeRow++, activeColumn, topic);
				if (mSelectedAccountID > 0)
					oExcel.setCellValue(activeRow++, activeColumn, "Account : " + SdlCache.GetAccountName(mSelectedAccountID));
				oExcel.setCellValue(activeRow++, activeColumn, "Period Closed Off : " + AccountsExportedListView.SelectedItems[0].SubItems[this.columnHeaderClosed.Index].Text);
				activeRow++;

				List<string> jsonList = new List<string>();
				SdlDB.DBServer.GetExportedTaxInvoices(ref jsonList, detailed, exportID, exportID, mSelectedAccountID);
				grandTotal += writeDocuments(oExcel, ref activeRow, "Tax Invoices", jsonList.Select(JObject.Parse).ToList(), 1);

				jsonList = new List<string>();
				SdlDB.DBServer.GetExportedDebtorPayments(ref jsonList, exportID, exportID, mSelectedAccountID);
				// The payments are fetched and parsed once and given to both getPayments calls,
				// first with true and then with false.
				List<JObject> objList = jsonList.Select(JObject.Parse).ToList();
				activeRow++;
				getPayments(true, ref activeRow, ref activeColumn, oExcel, objList, ref grandTotal);
				activeRow += 2;
				getPayments(false, ref activeRow, ref activeColumn, oExcel, objList, ref grandTotal);
				activeRow += 2;

				jsonList = new List<string>();
				List<string> creditNoteCharges = new List<string>();
				SdlDB.DBServer.GetExportedCreditNotes(ref jsonList, ref creditNoteCharges, detailed, exportID, exportID, mSelectedAccountID);
				// Sign -1 makes credit-note amounts negative, so they reduce grandTotal.
				grandTotal += writeDocuments(oExcel, ref activeRow, "Credit Notes", jsonList.Select(JObject.Parse).ToList(), -1);

				activeRow++;
				oExcel.setRowFontBold(activeRow);
				// Columns 10 and 11 line up with the blank heading and Amount (Incl) of the
				// sections, where their Total rows also go.
				oExcel.setCellValue(activeRow, 10, "Grand Total");
				oExcel.setCellValue(activeRow, 11, grandTotal);
				oExcel.showExcel();
				Cursor.Current = Cursors.Default;
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				// The original exception stays as InnerException, and the cursor is restored
				// first.
				throw new Exception("Could not generate report", ex);
			}
		}

		/// <summary>
		/// Writes one section of documents (invoices or credit notes) with one row per line, and
		/// returns its total times pSign (credit notes reduce what is owed).
		/// </summary>
		private decimal writeDocuments(ClosedXML pExcel, ref int pRow, string pTitle, List<JObject> pObjList, int pSign)
		{
			int col = 1;
			decimal sectionTotal = 0;
			pExcel.setRowFontBold(pRow);
			pExcel.setCellValue(pRow++, col, pTitle);
			pExcel.setRowFontBold(pRow);
			// There are eleven headings. The tenth is blank so that column 10 can carry the Total
			// label beside the inclusive amounts in column 11.
			foreach (string heading in new[] { "Date", "Document Nr", "Folio Nr", "Debtor", "GL Code", "Description", "Quantity", "Tax", "Amount (Excl)", "", "Amount (Incl)" })
				pExcel.setCellValue(pRow, col++, heading);
			foreach (JObject document in pObjList)
			{
				// Documents rejected by mayShow write no lines and add nothing to the total.
				if (!mayShow(document)) continue;
				// A ResID of zero or below leaves the Folio Nr cell empty.
				int resID = Convert.ToInt32(document["ResID"]);
				foreach (JToken oneLine in document["Lines"])
				{
					pRow++;
					col = 1;
					pExcel.setCellValue(pRow, col++, Convert.ToString(document["Created"]));
					pExcel.setCellFormatText(pRow, col);
					pExcel.setCellValue(pRow, col++, Convert.ToString(document["InvoiceID"]));
					pExcel.setCellFormatText(pRow, col);
					pExcel.setCellValue(pRow, col++, (resID > 0 ? resID.ToString() : ""));
					pExcel.setCellValue(pRow, col++, getDebtor(Convert.ToString(document["Debtor"])));
					pExcel.setCellValue(pRow, col++, Convert.ToString(oneLine["Code"]));
					pExcel.setCellValue(pRow, col++, Convert.ToString(oneLine["Description"]));
					pExcel.setCellValue(pRow, col++, Convert.ToDecimal(oneLine["Quantity"]));
					// Tax, Exclusive and Total are multiplied by pSign, but Quantity is not; with
					// pSign -1, a line Total of 115 shows as -115 and lowers sectionTotal by 115.
					pExcel.setCellValue(pRow, col++, Convert.ToDecimal(oneLine["Tax"]) * pSign);
					pExcel.setCellValue(pRow, col++, Convert.ToDecimal(oneLine["Exclusive"]) * pSign);
					col++;
					pExcel.setCellValue(pRow, col, Convert.ToDecimal(oneLine["Total"]) * pSign);
					sectionTotal += Convert.ToDecimal(oneLine["Total"]) * pSign;
				}
			}
			// Steps past the last line, or past the heading row when nothing was written, to the
			// Total row, then leaves one empty row before the next section. An empty section still
			// writes its headings and a Total of 0.
			pRow++;
			pExcel.setRowFontBold(pRow);
			pExcel.setCellValue(pRow, 10, "Total");
			pExcel.setCellValue(pRow, 11, sectionTotal);
			pRow += 2;
			return sectionTotal;
		}
	}
}
