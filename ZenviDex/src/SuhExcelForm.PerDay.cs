/*
 * Writes per-day report sections into the spreadsheet view mExcelView. Column 1 holds item labels,
 * each day takes one column from column 2 on, and a row total sits two columns past the last day.
 * The cursor fields mRow and mCol carry the write position between methods, so each call appends
 * below what the previous one left. printProductsPerDay builds four sections from one
 * stored-procedure data set, while the other methods query one amount per item per day through
 * getEffectiveDateAmount or getDateCreatedAmount. Items whose daily amounts sum to zero get no
 * row.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using JalvaVel;
using static BelraBex.Structs;
using DorraVan;
using Newtonsoft.Json.Linq;

using DbType = System.Data.DbType;
using BelraBex;

#endregion

namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using JalvaVel.LordaliaWCF;
	public partial class SuhExcelForm : JalvaVel.FormTemplate
	{
		#region Methods

		/// <summary>
		/// Reads the ProductPerDayReport data set once and reuses it for the product, levy, payment
		/// type and expense type sections. Each table is treated as one day: the date in column 1
		/// of its first row picks the day, and column 0 is the amount. Columns 2, 3, 4 and 5 hold
		/// product, payment type, expense type and levy IDs. The unboxing casts require column 0 to
		/// be decimal and the ID columns to be int.
		/// </summary>
		private void printProductsPerDay(DateTime pStartDate, DateTime pEndDate) 
		{
			int lIndex = 0;
			decimal lAmt = 0;
			List<DBParam> lParams = new List<DBParam>();
			// amts, lstTaxitems, lstCC and lstRunners each buffer one item's amounts, with one
			// entry per day column, and are cleared after every item.
			List<decimal> amts = new List<decimal>(); 
			List<decimal> lstTaxitems = new List<decimal>(); 
			List<decimal> lstCC = new List<decimal>();
			List<decimal> lstRunners = new List<decimal>();

			DBParam param = new DBParam();

			param.Name = "@StartDate";
			param.DBType = DbType.DateTime;
			param.Value = pStartDate;
			lParams.Add(param);

			param = new DBParam();
			param.Name = "@EndDate";
			param.DBType = DbType.DateTime;
			param.Value = pEndDate;
			lParams.Add(param);

			// The range goes in as DateTime parameters. The returned tables are scanned again for
			// every item and every day, so 20 products over 7 days mean 140 scans of the table
			// set.
			DataSet ds = SdlDB.DBServer.GetDataSetStoredProcedure2("ProductPerDayReport",lParams);

			// Data rows start at sheet row 8. start keeps the section's first row so the total
			// row's SUM formulas can span the section.
			mRow = 8;
			int start = mRow;
			foreach (SdhProduct prod in SdlCache.Products)
			{
				if( incInactiveCheckBox.Checked || prod.IsActive)
				{ 
					mCol = 2;
					// Totals slots are indexed by printed rows, not cache position, because lIndex
					// only advances when a row is written. A skipped item's slot is zeroed and
					// then reused by the next item.
					mProductTotals[lIndex] = 0;
					bool bfound;
					// The column count comes from the mStartDate and mEndDate fields. For example,
					// the 1st to the 3rd gives a difference of 2 days, plus 1, so three day
					// columns.
					for (int lDay = 0; lDay < (mEndDate - mStartDate).Days + 1; lDay++)
					{
						bfound = false;
						// The inner break stops at the first matching product row. The outer break
						// stops after the table for the day, whether or not a row matched.
						foreach (System.Data.DataTable dt in ds.Tables)
						{
							if (dt.Rows.Count > 0)
							{ 
								// Only the date part is compared, so any time of day in the stored
								// value is ignored.
								if (SdlDB.SQLGetDateTime(dt.Rows[0].ItemArray[1]).Date == pStartDate.AddDays(lDay).Date)
								{
									foreach (DataRow dr in dt.Rows)
									{
										if (dr[2] != DBNull.Value && prod.ProductID == (int)dr[2])
										{ 
											lAmt = (decimal)dr[0];
											amts.Add(lAmt);
											bfound = true;
											break;
										}
									}
									break; 
								} 
							} 
						}
						// A day with no table or no matching row still adds 0, so the list stays
						// aligned with the day columns.
						if (!bfound)
						{ 
							amts.Add(0);
						} 
					}
					
					// An all-zero product gets no row, and its buffered amounts are dropped by the
					// Clear below.
					if (amts.Sum() != 0) 
					{ 
						mCol = 1;
						// Names shorter than three characters are labelled as name, dash and
						// description instead.
						if (prod.Name.Length >= 3)
						{
							mExcelView.setCellValue(mRow, mCol, prod.Name);
						}
						else
						{	
							mExcelView.setCellValue(mRow, mCol, prod.Name + " - " + prod.Description);
						}
						mCol++;

						foreach (decimal item in amts)
						{
							mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
							mExcelView.setCellValue(mRow, mCol, item);
							mCol++;
							mProductTotals[lIndex] += item;
						}
						// One column is skipped so the row total sits two columns past the last
						// day. With three days, values fill columns 2 to 4 and the bold total
						// lands in column 6.
						mCol++;

						mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
						mExcelView.setCellFontBold(mRow, mCol);
						mExcelView.setCellValue(mRow, mCol, mProductTotals[lIndex]);
						lIndex++;
						mRow++;
					}
					amts.Clear();
				}
			}

			// The total row is written only if some product row carried a nonzero total.
			if (mProductTotals.Sum() != 0) 
			{ 
				mCol = 1;
				mExcelView.setCellValue(mRow, mCol, "Total Products");
				mCol++;

				// sum rows
				for (int i = 0; i < (mEndDate - mStartDate).Days + 1; i++)
				{
					// Each day column sums from the section's first row down to the row just above
					// this total row.
					mExcelView.setCellFormula1(mRow, mCol, "=SUM(" + mExcelView.getCellName(start, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol) + ")");
					mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
					mExcelView.setCellFontBold(mRow, mCol);
					mCol++;
				}

				// sum all days sum
				mCol++;
				mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
				mExcelView.setCellFontBold(mRow, mCol);
				// After the skip, mCol - 2 is the last day column. With three days this sums
				// columns 4 back to 2 on the same row, which leaves the blank gap column out.
				mExcelView.setCellFormula1(mRow, mCol, "=SUM(" + mExcelView.getCellName(mRow, mCol - 2) + ":" + mExcelView.getCellName(mRow, 2) + ")");		
				// Two increments leave one blank row before the next section.
				mRow++;
				mRow++;
			}
		
			// levies
			start = mRow;
			
			lIndex = 0; 		
			// Levies use the same table matching as products but key on column 5 and accumulate
			// into mLeviesTotals.
			foreach (LevyInfo item in SdlCache.Levies)
			{
				mCol = 2;
				mLeviesTotals[lIndex] = 0;
				bool bfound;
				for (int lDay = 0; lDay < (mEndDate - mStartDate).Days + 1; lDay++)
				{
					bfound = false;
					foreach (System.Data.DataTable dt in ds.Tables)
					{
						if (dt.Rows.Count > 0)
						{ 
							if (SdlDB.SQLGetDateTime(dt.Rows[0].ItemArray[1]).Date == pStartDate.AddDays(lDay).Date)
							{
								foreach (DataRow dr in dt.Rows)
								{
									if (dr[5] != DBNull.Value && item.mLevyID == (int)dr[5])
									{ 
										lAmt = (decimal)dr[0];
										lstTaxitems.Add(lAmt);
										bfound = true;
										break;
									}
								}
								break; 
							}
						}
					}
					if (!bfound)
					{ 
						lstTaxitems.Add(0);
					}
				}			

				if (lstTaxitems.Sum() != 0)
				{ 
					mCol = 1;
					mExcelView.setCellValue(mRow, mCol, item.mName );
					mCol++;

					foreach (decimal it in lstTaxitems)
					{
						mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
						mExcelView.setCellValue(mRow, mCol, it);
						mCol++;
						mLeviesTotals[lIndex] += it;
					}
					mCol++;

					mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
					mExcelView.setCellFontBold(mRow, mCol);
					mExcelView.setCellValue(mRow, mCol, mLeviesTotals[lIndex]);
					lIndex++;
					mRow++;
				}
				lstTaxitems.Clear();
			}
			
			if (mLeviesTotals.Sum() != 0) 
			{ 
				mCol = 1;
				mExcelView.setCellValue(mRow, mCol, "Total Levies");
				mCol++;

				// sum rows
				for (int i = 0; i < (mEndDate - mStartDate).Days + 1; i++)
				{
					mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
					mExcelView.setCellFormula1(mRow, mCol, "=SUM(" + mExcelView.getCellName(start, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol) + ")");
					mExcelView.setCellFontBold(mRow, mCol);
					mCol++;
				}

				// sum all days sum
				mCol++;
				mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
				mExcelView.setCellFontBold(mRow, mCol);
				mExcelView.setCellFormula1(mRow, mCol, "=SUM(" + mExcelView.getCellName(mRow, mCol - 2) + ":" + mExcelView.getCellName(mRow, 2) + ")");		
				mRow++;
				mRow++;
			}

			// payment types
			start = mRow;
			
			lIndex = 0;
			// Payment types key on column 3 and accumulate into mPaymentTotals.
			foreach (SdlPaymentType pt in SdlCache.Payments)
			{
				mCol = 2;
				mPaymentTotals[lIndex] = 0;
				bool bfound;
				for (int lDay = 0; lDay < (mEndDate - mStartDate).Days + 1; lDay++)
				{
					bfound = false;
					foreach (System.Data.DataTable dt in ds.Tables)
					{
						if (dt.Rows.Count > 0)
						{ 
							if (SdlDB.SQLGetDateTime(dt.Rows[0].ItemArray[1]).Date == pStartDate.AddDays(lDay).Date)
							{
								foreach (DataRow dr in dt.Rows)
								{
									if (dr[3] != DBNull.Value && pt.PaymentTypeID == (int)dr[3])
									{ 
										lAmt = (decimal)dr[0];
										lstCC.Add(lAmt);
										bfound = true;
										break;
									} 
								}
								break; 
							} 
						} 
					}
					if (!bfound)
					{ 
						lstCC.Add(0);
					}
				}
				if (lstCC.Sum() != 0)
				{ 
					mCol = 1;
					mExcelView.setCellValue(mRow, mCol, pt.Name);
					mCol++;

					foreach (decimal cc in lstCC)
					{
						mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
						mExcelView.setCellValue(mRow, mCol, cc);
						mCol++;
						mPaymentTotals[lIndex] += cc;
					}
					mCol++;

					mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
					mExcelView.setCellFontBold(mRow, mCol);
					mExcelView.setCellValue(mRow, mCol, mPaymentTotals[lIndex]);
					lIndex++;
					mRow++;
				}
				lstCC.Clear();
			}

			if (mPaymentTotals.Sum() != 0) 
			{ 
				mCol = 1;
				mExcelView.setCellValue(mRow, mCol, "Total Payments");
				mCol++;
			
				// sum rows
				for (int i = 0; i < (mEndDate - mStartDate).Days + 1; i++)
				{
					mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
					mExcelView.setCellFormula1(mRow, mCol, "=SUM(" + mExcelView.getCellName(start, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol) + ")");
					mExcelView.setCellFontBold(mRow, mCol);
					mCol++;
				}

				// sum all days sum
				mCol++;
				mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
				mExcelView.setCellFontBold(mRow, mCol);
				mExcelView.setCellFormula1(mRow, mCol, "=SUM(" + mExcelView.getCellName(mRow, mCol - 2) + ":" + mExcelView.getCellName(mRow, 2) + ")");		
				mRow++;
				mRow++;
			}

			// expense types 
			start = mRow;
			
			lIndex = 0;			
			// Expense types key on column 4 and accumulate into mExpenseTotals.
			foreach (SdlExpenseType et in SdlCache.ExpenseTypes)
			{
				mCol = 2;
				mExpenseTotals[lIndex] = 0;
				bool bfound;
				for (int lDay = 0; lDay < (mEndDate - mStartDate).Days + 1; lDay++)
				{
					bfound = false;
					foreach (System.Data.DataTable dt in ds.Tables)
					{
						if (dt.Rows.Count > 0)
						{ 
							if (SdlDB.SQLGetDateTime(dt.Rows[0].ItemArray[1]).Date == pStartDate.AddDays(lDay).Date)
							{
								foreach (DataRow dr in dt.Rows)
								{
									if (dr[4] != DBNull.Value && et.ExpenseTypeID == (int)dr[4])
									{ 
										lAmt = (decimal)dr[0];
										lstRunners.Add(lAmt);
										bfound = true;
										break;
									}
								}
								break; 
							}
						}
					}
					if (!bfound)
					{ 
						lstRunners.Add(0);
					}
				}

				if (lstRunners.Sum() != 0)
				{ 
					mCol = 1;
					mExcelView.setCellValue(mRow, mCol, et.Name);
					mCol++;

					foreach (decimal rn in lstRunners)
					{
						mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
						mExcelView.setCellValue(mRow, mCol, rn);
						mCol++;
						mExpenseTotals[lIndex] += rn;
					}
					mCol++;

					mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
					mExcelView.setCellFontBold(mRow, mCol);
					mExcelView.setCellValue(mRow, mCol, mExpenseTotals[lIndex]);
					lIndex++;
					mRow++;
				}
				lstRunners.Clear();
			}

			if (mExpenseTotals.Sum() != 0) 
			{ 
				mCol = 1;
				mExcelView.setCellValue(mRow, mCol, "Expense Types Total");
				mCol++;

				// sum rows
				for (int i = 0; i < (mEndDate - mStartDate).Days + 1; i++)
				{
					mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
					mExcelView.setCellFormula1(mRow, mCol, "=SUM(" + mExcelView.getCellName(start, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol) + ")");
					mExcelView.setCellFontBold(mRow, mCol);
					mCol++;
				}

				// sum all days sum
				mCol++;
				mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
				mExcelView.setCellFontBold(mRow, mCol);
				mExcelView.setCellFormula1(mRow, mCol, "=SUM(" + mExcelView.getCellName(mRow, mCol - 2) + ":" + mExcelView.getCellName(mRow, 2) + ")");		
			}
			// mCol is reset and mRow advanced once whether or not the expense total row was
			// written. That leaves no blank row after this last section when the total is written.
			mCol = 2;

			mRow++;
		}

		/// <summary>
		/// Queries getEffectiveDateAmount once per included product type per day, so 4 types over 7
		/// days make 28 calls. mRow is incremented before each row is written, so start is the row
		/// above the first item and the SUM formulas begin at start + 1.
		/// </summary>
		private void printProductTypesPerDay(DateTime pStartDate, DateTime pEndDate)
		{
			// If either cache list is null, nothing is written and mRow is unchanged.
			if (SdlCache.ProductTypes != null && SdlCache.Products != null)
			{
				int lIndex = 0;
				
				int start = mRow;

				string lCriteria = "";
				decimal lAmt = 0;
				decimal rowTotal = 0;
				// lDayAmt gathers every amount of every type and day, making it the grand total
				// shown at the end of the total row.
				decimal lDayAmt = 0;
				
				List<decimal> lstDayAmt = new List<decimal>(); 

				foreach (SdhProductType pt in SdlCache.ProductTypes)
				{
					if (incInactiveCheckBox.Checked || pt.IsActive)
					{
						rowTotal = 0;
						for (DateTime lDate = pStartDate; lDate <= pEndDate; lDate = lDate.AddDays(1))
						{
							// When checked, a transaction counts toward a type by its product's
							// type alone. Otherwise the transaction's own CategoryID decides when
							// set, and the product's type is used when it is null.
							if (checkBoxShowUnderMain.Checked == true)
							{
								lCriteria = "AND SdTransactions.ProductID IN (SELECT ProductID FROM SdlProducts WITH (NOLOCK) WHERE ProductTypeID = " + pt.ProductTypeID;
							}
							else
							{
								lCriteria = "AND SdTransactions.ProductID IN (SELECT ProductID FROM SdlProducts WITH (NOLOCK) WHERE (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + pt.ProductTypeID + ")) OR ((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + pt.ProductTypeID + ")))";
							}

							// Unless inactive items are included, the subquery also requires
							// IsActive, using the SQL literal SdlDB.SQLBoolean returns for true.
							if (incInactiveCheckBox.Checked == false)
								lCriteria += " AND IsActive =" + SdlDB.SQLBoolean(true);

							// This closes the IN subquery opened by either criteria string, so the
							// active filter stays inside it.
							lCriteria += ")";

							// Passing the same date as start and end restricts the query to a
							// single day.
							lAmt = getEffectiveDateAmount(lDate, lDate, lCriteria);
							rowTotal += lAmt;
							lDayAmt += lAmt;
							lstDayAmt.Add(lAmt);
						}
						if (lstDayAmt.Sum() != 0) 
						{ 
							mCol = 1;
							mRow++;
							mExcelView.setCellValue(mRow, mCol, pt.Name);
							mCol++;

							foreach (decimal it in lstDayAmt)
							{
								mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
								mExcelView.setCellValue(mRow, mCol, it);
								mCol++;
							}
							// This adds to the slot rather than setting it, so the shown row total
							// includes whatever mProductTypeTotals held at that index on entry.
							mProductTypeTotals[lIndex] += rowTotal;
							mCol++;

							mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
							mExcelView.setCellValue(mRow, mCol, mProductTypeTotals[lIndex]);
							lIndex++;
						}
						lstDayAmt.Clear();
					}
				}

				// The total row's last cell is the written value lDayAmt, not a formula as in
				// printProductsPerDay.
				if (lDayAmt != 0) 
				{ 
					mRow++;
					mCol = 1;
					mExcelView.setCellValue(mRow, mCol, "Total Products");
					mCol++;

					// sum rows
					for (int i = 0; i < (mEndDate - mStartDate).Days + 1; i++)
					{
						mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
						mExcelView.setCellFormula1(mRow, mCol, "=SUM(" + mExcelView.getCellName(start + 1, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol) + ")");
						mExcelView.setCellFontBold(mRow, mCol);
						mCol++;
					}

					// The grand total goes into the slot after the last printed type row.
					mProductTypeTotals[lIndex] += lDayAmt;
					lIndex++;

					// sum all days sum
					mCol++;
					mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
					mExcelView.setCellFontBold(mRow, mCol);
					mExcelView.setCellValue(mRow, mCol, lDayAmt);
					mRow++;
				}
			}	
		}

		/// <summary>
		/// Writes one row per levy with nonzero daily amounts, filtering transactions by LevyID day
		/// by day. A Total Levies row follows, laid out as in printProductTypesPerDay.
		/// </summary>
		private void printLevyPerDay(DateTime pStartDate, DateTime pEndDate, bool pIsPerProduct)
		{
			int lIndex = 0;
			int start = mRow;

			string lCriteria = "";
			decimal lAmt = 0;
			decimal rowTotal = 0;
			decimal lDayAmt = 0;
			
			List<decimal> lstDayAmt = new List<decimal>(); 

			// If no levy list is cached, nothing is written and mRow stays put.
			if (SdlCache.Levies != null)
			{
				foreach (LevyInfo li in SdlCache.Levies)
				{
					rowTotal = 0;
					for (DateTime lDate = pStartDate; lDate <= pEndDate; lDate = lDate.AddDays(1))
					{
						lCriteria = " AND SdTransactions.LevyID = " + li.mLevyID ;
						
						lAmt = getEffectiveDateAmount(lDate, lDate, lCriteria);
						rowTotal += lAmt;
						lDayAmt += lAmt;
						lstDayAmt.Add(lAmt);
					}

					if (lstDayAmt.Sum() != 0) 
					{ 
						mRow++;
						mCol = 1;
						mExcelView.setCellValue(mRow, mCol, li.mName);
						mCol++;

						foreach (decimal it in lstDayAmt)
						{
							mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
							mExcelView.setCellValue(mRow, mCol, it);
							mCol++;
						}
						mLeviesTotals[lIndex] += rowTotal;
						mCol++;

						mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
						// The post-increment leaves mCol one past the total cell. The next row
						// resets it to 1, so this has no effect on layout.
						mExcelView.setCellValue(mRow, mCol++, mLeviesTotals[lIndex]);
						lIndex++;
					}
					lstDayAmt.Clear();
				}

				if (lDayAmt != 0) 
				{ 
					mRow++;
					mCol = 1;
					mExcelView.setCellValue(mRow, mCol, "Total Levies");
					mCol++;

					// sum rows
					for (int i = 0; i < (mEndDate - mStartDate).Days + 1; i++)
					{
						mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
						mExcelView.setCellFormula1(mRow, mCol, "=SUM(" + mExcelView.getCellName(start + 1, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol) + ")");
						mExcelView.setCellFontBold(mRow, mCol);
						mCol++;
					}

					// The grand total is assigned to the slot after the last printed levy, whereas
					// the payment and expense variants add to their slot.
					mLeviesTotals[lIndex] = lDayAmt;
					lIndex++;

					// sum all days sum
					mCol++;
					mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
					mExcelView.setCellFontBold(mRow, mCol);
					mExcelView.setCellValue(mRow, mCol, lDayAmt);
					mRow++;
				}
			}	
		}

		/// <summary>
		/// Follows the levy pattern, keyed on PaymentTypeID and accumulating into mPaymentTotals.
		/// </summary>
		private void printPaymentTypesPerDay(DateTime pStartDate, DateTime pEndDate, bool pIsPerProduct)
		{
			int lIndex = 0;
			int start = mRow;

			string lCriteria = "";
			decimal lAmt = 0;
			decimal rowTotal = 0;
			decimal lDayAmt = 0;
			
			List<decimal> lstDayAmt = new List<decimal>(); 

			if (SdlCache.Payments != null)
			{

				foreach (SdlPaymentType pt in SdlCache.Payments)
				{
					rowTotal = 0;
					// Dates step one day at a time from pStartDate through pEndDate inclusive. The
					// list length therefore equals that range's day count, while the total row's
					// column count uses the mStartDate and mEndDate fields.
					for (DateTime lDate = pStartDate; lDate <= pEndDate; lDate = lDate.AddDays(1))
					{
						lCriteria = " AND SdTransactions.PaymentTypeID = " + pt.PaymentTypeID;
						
						lAmt = getEffectiveDateAmount(lDate, lDate, lCriteria);
						rowTotal += lAmt;
						lDayAmt += lAmt;
						lstDayAmt.Add(lAmt);
					}

					if (lstDayAmt.Sum() != 0) 
					{ 
						mRow++;
						mCol = 1;
						mExcelView.setCellValue(mRow, mCol, pt.Name);
						mCol++;

						foreach (decimal it in lstDayAmt)
						{
							mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
							mExcelView.setCellValue(mRow, mCol, it);
							mCol++;
						}
						mPaymentTotals[lIndex] += rowTotal;
						mCol++;

						mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
						mExcelView.setCellValue(mRow, mCol++, mPaymentTotals[lIndex]);
						lIndex++;
					}
					lstDayAmt.Clear();
				}

				if (lDayAmt != 0) 
				{ 
					mRow++;
					mCol = 1;
					mExcelView.setCellValue(mRow, mCol, "Total Payments");
					mCol++;

					// sum rows
					for (int i = 0; i < (mEndDate - mStartDate).Days + 1; i++)
					{
						mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
						mExcelView.setCellFormula1(mRow, mCol, "=SUM(" + mExcelView.getCellName(start + 1, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol) + ")");
						mExcelView.setCellFontBold(mRow, mCol);
						mCol++;
					}

					mPaymentTotals[lIndex] += lDayAmt;
					lIndex++;

					// sum all days sum
					mCol++;
					mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
					mExcelView.setCellFontBold(mRow, mCol);
					mExcelView.setCellValue(mRow, mCol, lDayAmt);
					mRow++;
				}
			}	
		}

		/// <summary>
		/// Follows the levy pattern, keyed on ExpenseTypeID and accumulating into mExpenseTotals.
		/// Item row totals here are not bolded; only the total row's cells are.
		/// </summary>
		private void printExpenseTypesPerDay(DateTime pStartDate, DateTime pEndDate, bool pIsPerProduct)
		{
			int lIndex = 0;
			int start = mRow;

			string lCriteria = "";
			decimal lAmt = 0;
			decimal rowTotal = 0;
			decimal lDayAmt = 0;
	
			List<decimal> lstDayAmt = new List<decimal>(); 

			if (SdlCache.ExpenseTypes != null)
			{
				foreach (SdlExpenseType et in SdlCache.ExpenseTypes)
				{
					rowTotal = 0;
					for (DateTime lDate = pStartDate; lDate <= pEndDate; lDate = lDate.AddDays(1))
					{
						lCriteria = " AND SdTransactions.ExpenseTypeID = " + et.ExpenseTypeID;
						
						lAmt = getEffectiveDateAmount(lDate, lDate, lCriteria);
						rowTotal += lAmt;
						lDayAmt += lAmt;
						lstDayAmt.Add(lAmt);
					}
					if (lstDayAmt.Sum() != 0) 
					{ 
						mRow++;
						mCol = 1;
						mExcelView.setCellValue(mRow, mCol, et.Name);
						mCol++;

						foreach (decimal it in lstDayAmt)
						{
							mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
							mExcelView.setCellValue(mRow, mCol, it);
							mCol++;
						}
						mExpenseTotals[lIndex] += rowTotal;
						mCol++;

						mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
						mExcelView.setCellValue(mRow, mCol, mExpenseTotals[lIndex]);
						lIndex++;
					}
					lstDayAmt.Clear();
				}

				if (lDayAmt != 0) 
				{ 
					mRow++;
					mCol = 1;
					mExcelView.setCellValue(mRow, mCol, "Total Expenses ");
					mCol++;

					// sum rows
					for (int i = 0; i < (mEndDate - mStartDate).Days + 1; i++)
					{
						mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
						mExcelView.setCellFormula1(mRow, mCol, "=SUM(" + mExcelView.getCellName(start + 1, mCol) + ":" + mExcelView.getCellName(mRow - 1, mCol) + ")");
						mExcelView.setCellFontBold(mRow, mCol);
						mCol++;
					}

					mExpenseTotals[lIndex] += lDayAmt;
					lIndex++;

					// sum all days sum
					mCol++;
					mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
					mExcelView.setCellFontBold(mRow, mCol);
					mExcelView.setCellValue(mRow, mCol, lDayAmt);
					mRow++;
				}
			}	
		}
		
		/// <summary>
		/// Writes one Deposits Applied row of per-day amounts for transactions that meet the
		/// deposit condition from SdlCache.GetIsDepositString. There is no SUM row; the row total
		/// comes from the field mDepositsAppliedTotals.
		/// </summary>
		private void printDepositsAppliedPerDay(DateTime pStartDate, DateTime pEndDate)
		{
			decimal lAmt = 0;
			string lCriteria = "";
			List<decimal> lstTaxitems = new List<decimal>(); 

			for (DateTime lDate = pStartDate; lDate <= pEndDate; lDate = lDate.AddDays(1))
			{
				lAmt = 0;
				lCriteria = " AND " + SdlCache.GetIsDepositString("SdTransactions");

				lAmt = getEffectiveDateAmount(lDate, lDate, lCriteria);

				lstTaxitems.Add(lAmt);
			}

			if (lstTaxitems.Sum() != 0) 
			{ 
				mRow++;
				mCol = 1;
				mExcelView.setCellValue(mRow, mCol, "Deposits Applied");
				mCol++;

				foreach (decimal it in lstTaxitems)
				{
					mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
					mExcelView.setCellValue(mRow, mCol, it);
					mCol++;
					// The field is added to here but never reset in this method, so the total
					// includes any value it held on entry.
					mDepositsAppliedTotals += it;
				}
			}
			lstTaxitems.Clear();

			// The check uses the running field, not this call's list. mCol++ skips one column so
			// the total lands two past the last day, matching the other sections.
			if (mDepositsAppliedTotals != 0) 
			{ 
				mCol++;
				mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
				mExcelView.setCellValue(mRow, mCol, mDepositsAppliedTotals);
				
				// mRow moves past the written row only here. If the field is zero, the cursor
				// stays on the last written row.
				mRow++;
			}
		}
		
		/// <summary>
		/// Uses the same deposit criteria as printDepositsAppliedPerDay but gets each day's amount
		/// from getDateCreatedAmount, and it totals into mDepositsReceivedTotals.
		/// </summary>
		private void printDepositsReceivedPerDay(DateTime pStartDate, DateTime pEndDate)
		{
			decimal lAmt = 0;
			string lCriteria = "";
			List<decimal> lstTaxitems = new List<decimal>(); 

			for (DateTime lDate = pStartDate; lDate <= pEndDate; lDate = lDate.AddDays(1))
			{
				lAmt = 0;
				lCriteria = " AND " + SdlCache.GetIsDepositString("SdTransactions");

				lAmt = getDateCreatedAmount(lDate, lDate, lCriteria);

				lstTaxitems.Add(lAmt);
			}

			if (lstTaxitems.Sum() != 0) 
			{ 
				mRow++;
				mCol = 1;
				mExcelView.setCellValue(mRow, mCol, "Deposits Received");
				mCol++;

				foreach (decimal it in lstTaxitems)
				{
					mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
					mExcelView.setCellValue(mRow, mCol, it);
					mCol++;
					// As with applied deposits, this field is only added to, so earlier contents
					// carry into the row total.
					mDepositsReceivedTotals += it;
				}
			}
			lstTaxitems.Clear();

			if (mDepositsReceivedTotals != 0) 
			{ 
				mCol++;
				mExcelView.setCellFormat(mRow, mCol, mExcelView.getCurrencyFormat());
				mExcelView.setCellValue(mRow, mCol, mDepositsReceivedTotals);
				
				mRow++;
			}
		}
		#endregion
	}
}
