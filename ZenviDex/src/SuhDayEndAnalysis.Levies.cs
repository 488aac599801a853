/*
 * Writes the levy section of a day-end report into a spreadsheet view, either as one row per levy
 * or as one row per transaction. getLevies builds its SQL from filter fragments that the database
 * server object produces from mExport, runs the query and writes each result row at mRow. It adds
 * each row to section totals, writes a bold total row, and then adds those totals to the
 * report-wide mTotalQty, mTotalExcl, mTotalTax and mTotal. The method shares mRow, mCol and the
 * totals with the rest of the partial class, so the section lands wherever the previous section
 * left mRow.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;
using SharedUtils;

namespace ZenviDex
{
	public partial class SuhDayEndAnalysis : FormTemplate
	{
		/// <summary>
		/// pSummarised chooses grouped or detail output. pInclReversals also pulls in levy rows
		/// reversed in this export's recon and counts them as negative.
		/// </summary>
		private void getLevies(bool pSummarised, bool pInclReversals) {
			int lQty = 0;
			decimal lExcl = 0;
			decimal lTax = 0;
			decimal lIncl = 0;
		    try {
		        string lSql;
		        if (pSummarised) {
					// Column 1 is the quantity sum. With reversals on, a reversed row counts as
					// minus its quantity, so a reversed row of 2 subtracts 2. ISNULL turns an
					// all-null group sum into 0.
					lSql = "SELECT  (SELECT SdlLevies.Name FROM SdlLevies WHERE SdlLevies.LevyID = SdTransactions.LevyID AND SdTransactions.LevyID IS NOT NULL) AS Levy, ISNULL(SUM(" + (pInclReversals ? "CASE WHEN SdTransactions.Reversed_SalesReconID=" + mExport.RecondID + " THEN (SdTransactions.Quantity * -1) ELSE SdTransactions.Quantity END" : "SdTransactions.Quantity") + "), 0)";
					if (pInclReversals) {
						// Excl is Amount minus Tax1, negated for reversed rows. For example,
						// Amount 115 with Tax1 15 gives Excl -100, Tax -15 and Incl -115.
						lSql += string.Format(", SUM(CASE WHEN SdTransactions.Reversed_SalesReconID={0} THEN ((SdTransactions.Amount - SdTransactions.Tax1) * -1) ELSE (SdTransactions.Amount - SdTransactions.Tax1) END) AS Excl", mExport.RecondID);
						lSql += string.Format(", SUM(CASE WHEN SdTransactions.Reversed_SalesReconID={0} THEN (SdTransactions.Tax1 * -1) ELSE SdTransactions.Tax1 END) AS Tax", mExport.RecondID);
						lSql += string.Format(", SUM(CASE WHEN SdTransactions.Reversed_SalesReconID={0} THEN (SdTransactions.Amount * -1) ELSE SdTransactions.Amount END) AS Incl", mExport.RecondID);
						lSql += " FROM SdTransactions";
						// Both fragments have their WHERE keyword removed so they can be ORed
						// inside one WHERE clause. Reversed rows only count when they carry a
						// LevyID.
						lSql += " WHERE ((" + SdlDB.DBServer.GetLeviesSQL(mExport).Replace("WHERE", "") + ") OR (SdTransactions.LevyID IS NOT NULL AND " + SdlDB.DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + "))";
					} else {
						// These columns have no aliases because they are read by position: name,
						// quantity, Excl, Tax, Incl.
						lSql += ", SUM(SdTransactions.Amount - SdTransactions.Tax1), SUM(SdTransactions.Tax1), SUM(SdTransactions.Amount) FROM SdTransactions";
						lSql += SdlDB.DBServer.GetLeviesSQL(mExport);
					}

		            // Grouping is by LevyID, and the name subquery depends only on that column, so
		            // each levy gives one row.
		            lSql += " GROUP BY SdTransactions.LevyID ORDER BY SdTransactions.LevyID";

		            ++mRow;
					mExcelView.setRowFontBold(mRow);
					mExcelView.setCellValue(mRow, 1, "Levies");

					// Result columns are indexed by position, so any change to the SELECT order
					// must be matched here.
					foreach (DataRow lRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSql)).Rows) {
						++mRow;
						mCol = 1;
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow[0]).Trim());
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(lRow[1]));
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(lRow[2]));
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(lRow[3]));
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(lRow[4]));
						// The totals read the same columns that the row just displayed, so the
						// bold total row equals the sum of the levy rows above it.
						lQty += SdlDB.SQLGetId(lRow[1]);
						lExcl += SdlDB.SQLGetDecimal(lRow[2]);
						lTax += SdlDB.SQLGetDecimal(lRow[3]);
						lIncl += SdlDB.SQLGetDecimal(lRow[4]);
					}
					++mRow;
					mExcelView.setRowFontBold(mRow);
					mExcelView.setCellValue(mRow, 1, "Total Levies");
					mExcelView.setCellValue(mRow, 2, lQty);
					mExcelView.setCellValue(mRow, 3, lExcl);
					mExcelView.setCellValue(mRow, 4, lTax);
					mExcelView.setCellValue(mRow, 5, lIncl);
					// The section totals are also added to the report-wide totals.
					mTotalQty += lQty;
					mTotalExcl += lExcl;
					mTotalTax += lTax;
					mTotal += lIncl;
				} else {
					// Detail columns by index: 9 is Tax1, 10 is Amount, 14 is
					// Cancel_TransactionID, 15 is Excl, 16 is the SalesReconID of the cancelled
					// transaction, 17 is DateChanged and 18 is Reversed_SalesReconID.
					lSql = "SELECT  SdTransactions.TransactionID, SdTransactions.DateCreated, SdTransactions.DateEffective, (SELECT SdlLevies.Name FROM SdlLevies WHERE SdlLevies.LevyID = SdTransactions.LevyID AND SdTransactions.LevyID IS NOT NULL) AS Levy, SdTransactions.Comments, SdTransactions.ReservationID, (SELECT (" + SdlCache.GetSharedTableName("SdContacts") + ".Lastname + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname) FROM " + SdlCache.GetSharedTableName("SdContacts") + " INNER JOIN SdReservations ON " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Guest, (SELECT GroupName FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Grp, (SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL ) AS Account, (SdTransactions.Tax1),  SdTransactions.Amount, (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.UserID) AS UserName, (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.Change_UserID AND SdTransactions.Change_UserID IS NOT NULL) AS EditUser, SdTransactions.ChangeReason, SdTransactions.Cancel_TransactionID, (SdTransactions.Amount - SdTransactions.Tax1),(SELECT R.SalesReconID FROM SdTransactions R WHERE R.TransactionID = SdTransactions.Cancel_TransactionID),DateChanged,SdTransactions.Reversed_SalesReconID FROM SdTransactions";
					if (pInclReversals) {
						lSql += " WHERE ((" + SdlDB.DBServer.GetLeviesSQL(mExport).Replace("WHERE","") + ") OR (SdTransactions.LevyID IS NOT NULL AND " + SdlDB.DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + "))";
					} else {
						lSql += SdlDB.DBServer.GetLeviesSQL(mExport);
					}
					lSql += " ORDER BY SdTransactions.LevyID";

					++mRow;
					mExcelView.setRowFontBold(mRow);
					// The post-increment moves mRow past the title before createHeader runs. The
					// column layout that header describes depends on pInclReversals.
					mExcelView.setCellValue(mRow++, 1, "Levies");
		            createHeader(false, pInclReversals);

                    foreach (DataRow lRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSql)).Rows) {
						++mRow;
						mCol = 1;

                        // The amounts are read into locals so they can be negated before they are
                        // written and totalled.
                        decimal lLineExcl = SdlDB.SQLGetDecimal(lRow[15]);
                        decimal lLineTax = SdlDB.SQLGetDecimal(lRow[9]);
                        decimal lLineIncl = SdlDB.SQLGetDecimal(lRow[10]);
                        int lCancelId = SdlDB.SQLGetId(lRow[14]);

                        int lReversed_SalesReconID = SdlDB.SQLGetId(lRow[18]);

                        // Reversals are negated only when pInclReversals is true. This keeps the
                        // line values and the totals signed consistently
                        // with the summarised query.
                        if (pInclReversals && lReversed_SalesReconID == mExport.RecondID)
                        {
                            lLineExcl = lLineExcl * -1;
                            lLineTax = lLineTax * -1;
                            lLineIncl = lLineIncl * -1;
                        }

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(lRow[0]));
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(lRow[1]).ToString());
						// The format is applied to the current mCol before the date is written
						// there, because mCol only advances on the write.
						mExcelView.setCellFormat(mRow, mCol, "dd/MM/yyyy");
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(lRow[2]).ToString("dd/MM/yyyy"));
						// The levy name is at index 3.
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow[3]).Trim());
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow[4]).Trim());
						// A reservation id of -1 is written as an empty cell instead of a number.
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(lRow[5]) != -1 ? SdlDB.SQLGetId(lRow[5]).ToString() : "");
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow[6]).Trim());
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow[7]).Trim());
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow[8]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, lLineExcl);
						mExcelView.setCellValue(mRow, mCol++, lLineTax);
						mExcelView.setCellValue(mRow, mCol++, lLineIncl);
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow[11]).Trim());
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow[12]).Trim());
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(lRow[13]).Trim());
						// The cancellation id is written only when it is not -1. The same value
						// later picks the row colour.
						mExcelView.setCellValue(mRow, mCol++, lCancelId != -1 ? lCancelId.ToString() : "");
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(lRow[16]) != -1 ? SdlDB.SQLGetId(lRow[16]).ToString() : "");

                        if (pInclReversals && lReversed_SalesReconID == mExport.RecondID)
                        {
                            // Only reversed rows, and only when reversals are included, get this
                            // extra DateChanged column. A value equal to SqlDateTime.MinValue is
                            // shown as an empty cell.
                            mExcelView.setCellValue(mRow, mCol++, (SqlDateTime)SdlDB.SQLGetDateTime(lRow[17]) != SqlDateTime.MinValue ? SdlDB.SQLGetDateTime(lRow[17]).ToString() : "");
                        }

                        // Rows that point to a cancelled transaction are coloured red. Their
                        // amounts still count in the totals.
                        if (lCancelId > 0) {
							mExcelView.setRowFontColor(mRow, Color.Red);
						}
                        // The totals use the possibly negated line values, so they agree with the
                        // signed cells above.
                        lExcl += lLineExcl;
                        lTax += lLineTax;
                        lIncl += lLineIncl;
                    }
					++mRow;
					mExcelView.setRowFontBold(mRow);
					// The totals sit under the Excl, Tax and Incl detail columns (10 to 12), with
					// the label in column 9.
					mExcelView.setCellValue(mRow, 9, "Total Levies");
					mExcelView.setCellValue(mRow, 10, lExcl);
					mExcelView.setCellValue(mRow, 11, lTax);
					mExcelView.setCellValue(mRow, 12, lIncl);
					// Detail mode never changes lQty, so this adds zero to mTotalQty.
					mTotalQty += lQty;
					mTotalExcl += lExcl;
					mTotalTax += lTax;
					mTotal += lIncl;
				}
			} catch (Exception e) {
				// Any failure in building, querying or writing is wrapped, and the original
				// exception is kept as the inner exception.
				throw new Exception("Could not get transactions", e);
			}
		}        
	}
}
