/*
 * Builds the HTML transactions table for a PDF, with separate excluding-price, levy, tax and total
 * columns, and returns it as one string. The single method reads venue settings from mActiveVenue
 * and fills the shared mResCurrencyInfo for an optional foreign-currency column. It holds
 * mPDFLayout at 1 while it runs. It walks the transaction list in three passes (products, then
 * expenses, then payments), appends a row for each matching transaction and adds its amounts to
 * running totals. Those totals feed the section sub-totals, a Balance row and an optional summary
 * block, which also aggregates levies from the underlying transaction records. Cells and amounts
 * are formatted through the class helpers getTableData, getTableData2, getAmountString and
 * getExchangeValue.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Windows.Forms;
using System.Web.UI.WebControls;

using Newtonsoft.Json;

using NReco.ImageGenerator;




using Base;



using NightsbridgePosApi;

namespace BelraBex
{
	public partial class BookmarkClass
	{

		/// <summary>
		/// Returns the table markup for pTrans. pRes may be null, as for a quote; the currency
		/// lookup then uses -1 and both the local and foreign columns stay eligible. pTrans may
		/// also be null: then only the header, the Balance row and, with ShowSummary on, the
		/// summary rows are produced, all with zero totals.
		/// </summary>
		private string getTransactionsPdfTaxColumns(Enums.HTMLDocType pHTMLDocType,List<SdhTransaction.sTransDispInfo> pTrans,SdhReservation pRes)
		{

			// Set for the length of this call and put back to 0 just before the return, so
			// anything that reads mPDFLayout while the table is built sees 1.
			mPDFLayout = 1;
			// This one colour string is used both as the background and as the span text colour of
			// every th cell below.
			var mBackgroundColor = "##000000";
			
			var mLevyExists = true;

			// mResCurrencyInfo is refreshed only when the venue uses foreign currency. Its
			// CurrencyNumber is read only under that same flag, in the currency header cell.
			if(mActiveVenue.ActivateForeignCurrency)
			{

				// Quote, ProForma and QuickQuote documents look up the currency with -1 whatever
				// pRes is. Every other document type uses the reservation ID, falling back to -1
				// when there is no reservation.
				switch(pHTMLDocType){
                    case Enums.HTMLDocType.Quote:
					case Enums.HTMLDocType.ProForma:
					case Enums.HTMLDocType.QuickQuote:
                        
						mResCurrencyInfo = ApplyExchangeRate.GetExchangeCurrencyInfo(-1);
                        
						break;
					
					default:
	                    mResCurrencyInfo = ApplyExchangeRate.GetExchangeCurrencyInfo(pRes == null? -1 : pRes.ReservationID);
				
						break;
				}
				
			}

			// The flag starts false and turns true at the first transaction with a nonzero
			// mLevies, where the loop stops; a null pTrans counts as empty and leaves it false. It
			// decides whether the Levy (Excl) column is emitted, together with the matching extra
			// cell in every later row.
			mLevyExists = false;
			foreach(var T in pTrans ?? new List<SdhTransaction.sTransDispInfo>()){
				mLevyExists = T.mLevies != 0;
				if(mLevyExists) {break;}
			}

			// Local columns are hidden only when the venue uses foreign currency and the
			// reservation excludes local prices. Foreign columns are hidden only when the
			// reservation excludes foreign prices. Example: with no reservation both flags are
			// true, so both sets show if foreign currency is active.
			mShowLocalRates = !(mActiveVenue.ActivateForeignCurrency && pRes != null && pRes.ExcludeLocalPricePDF);
			mShowForeignRates = pRes == null || !pRes.ExcludeForeignPricePDF;

			// With fixed table layout, the width percentages set in the header row govern the
			// columns of every later row.
			var mHTML = "<table border=\"0\" cellpadding=\"3\" cellspacing=\"1\" style=\"table-layout: fixed; /*newFontSize*/  width:100%\">";
			mHTML += "<tbody>";

			mHTML += "<tr>";

			// With local rates the header reads Date, Description, Price (Excl), an optional Levy
			// (Excl), the tax name and Total Price. Without them it has only Date, Description and
			// a blank column.
			if(mShowLocalRates)
			{

				mHTML += "<th style=\"background-color:" + mBackgroundColor + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:12%\"><span style=\"color:" + mBackgroundColor + "\">Date</span></th>";
			
				// The Description width absorbs the optional columns. It starts at 52% and loses
				// 10 for the levy column and 10 for the foreign column, so with both it is 32%.
				if(mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
				{

					if(mLevyExists)
					{

						mHTML += "<th style=\"background-color:" + mBackgroundColor + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:32%\"><span style=\"color:" + mBackgroundColor + "\">Description</span></th>";

					}
					else
					{

						mHTML += "<th style=\"background-color:" + mBackgroundColor + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:42%\"><span style=\"color:" + mBackgroundColor + "\">Description</span></th>";

					}

				}
				else
				{

					if(mLevyExists)
					{

						mHTML += "<th style=\"background-color:" + mBackgroundColor + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:42%\"><span style=\"color:" + mBackgroundColor + "\">Description</span></th>";

					}
					else
					{

						mHTML += "<th style=\"background-color:" + mBackgroundColor + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:52%\"><span style=\"color:" + mBackgroundColor + "\">Description</span></th>";

					}

				}

				// Price (Excl) holds the amount with tax removed; the tax and gross total get
				// their own columns after it.
				mHTML += "<th style=\"background-color:" + mBackgroundColor + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:12%\"><span style=\"color:" + mBackgroundColor + "\">Price (Excl)</span></th>";
			
				if(mLevyExists)
				{

					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:10%\"><span style=\"color:" + mBackgroundColor + "\">Levy (Excl)</span></th>";

				}

				// The tax column's label is the venue's default tax name from SdlCache, so the
				// header follows the configured tax.
				mHTML += "<th style=\"background-color:" + mBackgroundColor + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:12%\"><span style=\"color:" + mBackgroundColor + "\">" + SdlCache.GetDefaultTaxName() + "</span></th>";
				mHTML += "<th style=\"background-color:" + mBackgroundColor + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:12%\"><span style=\"color:" + mBackgroundColor + "\">Total Price</span></th>";

			}
			else
			{

				// The three-column layout keeps the dates and descriptions but leaves the amount
				// column blank, so no local currency figures appear.
				mHTML += "<th style=\"background-color:" + mBackgroundColor + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:12%\"><span style=\"color:" + mBackgroundColor + "\">Date</span></th>";
				mHTML += "<th style=\"background-color:" + mBackgroundColor + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:middle; border-bottom:solid; width:60%\"><span style=\"color:" + mBackgroundColor + "\">Description</span></th>";
				mHTML += "<th style=\"background-color:" + mBackgroundColor + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:18%\"><span style=\"color:" + mBackgroundColor + "\">&nbsp</span></th>";

			}

			// A final currency column is always appended: at 15% with the currency code when
			// foreign rates show, or at 0% and empty otherwise, so every row ends with the same
			// cell.
			if(mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
			{
				
				mHTML += "<th style=\"background-color:" + mBackgroundColor + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:15%\"><span style=\"color:" + mBackgroundColor + "\">" + SdlCache.CurrencyCodes.GetCode(mResCurrencyInfo.CurrencyNumber) + "</span></th>";
				
			}
			else
			{

				mHTML += "<th style=\"background-color:" + mBackgroundColor + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:middle; border-bottom:solid; width:0%\"><span style=\"color:" + mBackgroundColor + "\"></span></th>";
			
			}

			mHTML += "</tr>";

			// Running totals per section: Table2 holds product rows, Table3 expenses, Table5
			// payments, Table6 expenses plus payments, and Table7 the balance and summary figures.
			decimal mTable2BasePrice = 0;
			decimal mTable2LevyExcl = 0;
			decimal mTable2TaxTotal = 0;
			decimal mTable2TotalPrice = 0;
			decimal mTable3BasePrice = 0;
			decimal mTable3TaxTotal = 0;
			decimal mTable3TotalPrice = 0;
			decimal mTable5BasePrice = 0;
			decimal mTable5TaxTotal = 0;
			decimal mTable5TotalPrice = 0;

			decimal mTable6BasePrice = 0;
			decimal mTable6TaxTotal = 0;
			decimal mTable6TotalPrice = 0;

			decimal mTable7BasePrice = 0;
			decimal mTable7TaxPrice = 0;
			decimal mTable7TaxTotal = 0;
			decimal mTable7TotalPrice = 0;

			decimal mTable7BasePrice2 = 0;
			decimal mTable7TotalPrice2 = 0;


			// Sum of expense amounts excluding tax. It grows exactly as mTable3BasePrice does and
			// is added into the summary sub-total.
			decimal mBalancePriceTotal = 0;

			bool mTable2Output = false;
			// Both expense and payment rows set this, so a list with payments but no expenses
			// still gets the combined sub-total row.
			bool lExpensesAdded = false;

			// Either of these venue flags, or a negative package ID on a transaction, sends a row
			// down the branch that uses per-product invoice descriptions. Otherwise package
			// details come from the rate-name definition.
			var lSummarisePackage = mActiveVenue.ConfInvoiceSetup != null && mActiveVenue.ConfInvoiceSetup.ConfPackagesSummariseBy < 0;
			var lSummarisePackages = !mActiveVenue.InvoiceSummarisePackages;
			// Levy amount, excluding levy tax, carried by product rows. When it is nonzero, the
			// separately aggregated levies stay out of the summary, because the product rows
			// already contain them.
			decimal lPackageLevyTotal = 0;

			if(pTrans != null)
			{

				lPackageLevyTotal = 0;

				// Cache of one package's month rates. It is reloaded only when a transaction's
				// package ID differs from the rate-name ID of its first entry, so consecutive rows
				// of the same package reuse it.
				SdhMonthRates lRateNameRates = new SdhMonthRates();

				foreach(var T in pTrans)
				{

					// This first pass lists only product transactions. Expenses and payments
					// follow in their own passes, and a transaction with more than one of these
					// IDs set appears in each matching section.
					if(T.mProductID > 0)
					{

						mHTML += "<tr>";
				
						// Each product row opens with the short effective date.
						mHTML += getTableData(T.mDateEffectiveShort, true, "left", 1);

						var lDescription = "";
			
						// The single | on bools evaluates all three operands and gives the same
						// result as ||. When true, packaged rows may get a bold title plus the
						// package's invoice text, and unpackaged rows keep their plain
						// description.
						if(T.mPackageID < 0 | lSummarisePackages | lSummarisePackage)
						{

							if(T.mPackageID > 0)
							{

								int lProductTypeID = SdlCache.GetProductTypeID(T.mProductID);

								if(lRateNameRates.mRateVals == null || lRateNameRates.mRateVals[0].mRateNameID != T.mPackageID)
								{	
					
									// The rates are loaded for the month and year of this
									// transaction's effective date.
									lRateNameRates.Load(T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);

								}

								var lInvoiceDesc2 = "";

								// Package ID 1 is excluded here and keeps the plain description.
								// mayShowPackageDetails decides per document type whether any
								// package detail is allowed.
								if(T.mPackageID > 1 && mayShowPackageDetails(pHTMLDocType))
								{

									// Non-accommodation products find their rate entry by product
									// ID, and accommodation finds it by product type, so every
									// room of a type picks up that type's invoice text.
									if(SdlCache.IsTypeNonAccommodation(lProductTypeID))
									{

										lInvoiceDesc2 = lRateNameRates.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID).mInvoiceDescription;

									}
									else
									{

										lInvoiceDesc2 = lRateNameRates.mRateVals.FirstOrDefault(p => p.mProductTypeID == lProductTypeID).mInvoiceDescription;

									}
									
								}

								// Example: description Dinner with invoice text Three courses
								// renders as a bold Dinner, a line break, then Three courses.
								if(!string.IsNullOrEmpty(lInvoiceDesc2))
								{

									lDescription += "<b>" + T.mDescription + "</b><br>";
									lDescription += lInvoiceDesc2;

								}
								else
								{

									lDescription += T.mDescription;

								}

							}
							else
							{

								lDescription += T.mDescription;

							}

						}
						else
						{

							// The rate-name list is scanned for T.mRateNameID, and the scan stops
							// at the first match that is a package with non-empty PackageDetails.
							// A match without details keeps scanning.
							string lDescription2 = "";
					
							if(mayShowPackageDetails(pHTMLDocType) && SdlCache.RateNames != null)
							{

								foreach(var aDefRateName in SdlCache.RateNames)
								{

									if(aDefRateName.RateNameID == T.mRateNameID)
									{

										if(aDefRateName.IsPackage && !string.IsNullOrEmpty(aDefRateName.PackageDetails))
										{

											lDescription2 = aDefRateName.PackageDetails;
											break;

										}

									}

								}

							}

							if(lDescription2.Length > 0)
							{

								lDescription += "<b>" + T.mDescription + "</b><br>";
								lDescription += lDescription2;

							}
							else
							{

								lDescription += T.mDescription;

							}

						}

            // The excluding figures subtract each tax from its gross amount, the tax cell adds
            // both taxes, and the total adds both gross amounts. Example: mAmount 115, mTax 15,
            // mLevies 11.5 and mLevyTaxes 1.5 give Price 100, Levy 10, tax 16.5 and Total 126.5.
            if(mShowLocalRates)
						{

							mHTML += getTableData(lDescription, true, "left", 1);
							mHTML += getTableData(getAmountString(T.mAmount-T.mTax, false, false), true, "right", 1);
							if(mLevyExists)
							{

								mHTML += getTableData(getAmountString(T.mLevies-T.mLevyTaxes, false, false), true, "right", 1);

							}

							mHTML += getTableData(getAmountString(T.mTax+T.mLevyTaxes, false, false), true, "right", 1);
							mHTML += getTableData(getAmountString(T.mAmount + T.mLevies, false, false), true, "right", 1);        

						}
						else
						{

							// Without local rates the row mirrors the three-column header: date,
							// description and a blank cell.
							mHTML += getTableData(lDescription, true, "left", 1);
							mHTML += getTableData("&nbsp;", false, "left", 1);

						}

						if(mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
						{

							// The foreign value is converted from the same gross amount shown in
							// Total Price.
							mHTML += getTableData(getExchangeValue(T.mAmount + T.mLevies, false), true, "right", 1);

						}
						else
						{

							mHTML += getTableData("", false, "right", 1);

						}

						// The totals accumulate even when the local columns are hidden, because
						// the sub-total, balance and summary rows still need them for the foreign
						// column.
						mTable2BasePrice += T.mAmount-T.mTax;
						mTable2LevyExcl += T.mLevies-T.mLevyTaxes;
						mTable2TaxTotal += T.mTax+T.mLevyTaxes;
						mTable2TotalPrice += T.mAmount + T.mLevies;	

						// Adds the same amount as mTable2LevyExcl; the summary uses it to tell
						// whether product rows already carried levies.
						lPackageLevyTotal += T.mLevies-T.mLevyTaxes;

						mTable2Output = true;

						mHTML += "</tr>";

					}

				}

				// When no product row was written, or sub-totals are turned off, an empty row is
				// written in its place.
				if(mTable2Output && mActiveVenue.ShowSubTotals)
				{

					mHTML += "<tr>";

					if(mShowLocalRates)
					{
						
						// A blank Date cell and the label in the Description column line each
						// total up under its header column.
						mHTML += "<th colspan=\"1\" style=\"background-color:" + mBackgroundColor + "\"></th>";
						mHTML += "<th style=\"text-align:right; background-color:" + mBackgroundColor + "\">Sub-Total</th>";
						mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + getAmountString(mTable2BasePrice, false, false) + "</span></th>";
						if(mLevyExists)
						{

							mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + getAmountString(mTable2LevyExcl, false, false) + "</span></th>";
				
						}

						mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + getAmountString(mTable2TaxTotal, false, false) + "</span></th>";
                        mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + getAmountString(mTable2TotalPrice, false, false) + "</span></th>";

					}
					else
					{

						// Without local rates, Date and Description share one blank cell spanning
						// two columns, and the label sits in the blank third column.
						mHTML += "<th colspan=\"2\" style=\"background-color:" + mBackgroundColor + "\"></th>";
						mHTML += "<th style=\"text-align:right; background-color:" + mBackgroundColor + "\">Sub-Total</th>";					

					}

					if(mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
					{ 
						
						mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + getExchangeValue(mTable2TotalPrice, false) + "</span></th>";
						
					}
					else
					{

						// The last cell stays empty when the foreign column is hidden, matching
						// the 0% header cell.
						mHTML += "<th style=\"background-color:" + mBackgroundColor + "\"></th>";

					}

					mHTML += "</tr>";

				}
				else
				{

					mHTML += "<tr>";
					mHTML += "</tr>";

				}

				// A spacer row separates the products from what follows, and only when at least
				// one product row was written.
				if(mTable2Output)
				{

					mHTML += "<tr>";
				
					mHTML += getTableData("&nbsp;", false, "left", 7);
				
					mHTML += "</tr>";

				}
				
			}

			if(pTrans != null)
			{

				// One rate cache serves both the expense and the payment passes, so a payment can
				// reuse rates an expense loaded for the same package.
				SdhMonthRates lPackageRateNameRates = new SdhMonthRates();

				foreach(var T in pTrans)
				{

					if(T.mExpenseTypeID > 0)
					{

						mHTML += "<tr>";

						if(T.mExpenseTypeID > 0)
						{

							// Expense rows open with the short effective date.
							mHTML += getTableData(T.mDateEffectiveShort, true, "left", 1);

						}
						
						var PDescription = "";

						if(T.mPackageID < 0 | lSummarisePackages | lSummarisePackage)
						{

							if(T.mPackageID > 0)
							{

								int lProductTypeID = SdlCache.GetProductTypeID(T.mProductID);

								if(lPackageRateNameRates.mRateVals == null || lPackageRateNameRates.mRateVals[0].mRateNameID != T.mPackageID)
								{	
					
									lPackageRateNameRates.Load(T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);

								}

								var lInvoiceDesc2 = "";

								// Unlike the product pass, package ID 1 is allowed here, and levy
								// transactions (mLevyID above 0) never get package details.
								if(mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
								{

									if(SdlCache.IsTypeNonAccommodation(lProductTypeID))
									{

										lInvoiceDesc2 = lPackageRateNameRates.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID).mInvoiceDescription;

									}
									else
									{

										lInvoiceDesc2 = lPackageRateNameRates.mRateVals.FirstOrDefault(p => p.mProductTypeID == lProductTypeID).mInvoiceDescription;

									}

								}

								if(!string.IsNullOrEmpty(lInvoiceDesc2))
								{

									PDescription += "<b>" + T.mDescription + "</b><br>";
									PDescription += lInvoiceDesc2;

								}
								else
								{

									PDescription += T.mDescription;

								}

							}
							else
							{

								PDescription += T.mDescription;

								}

						}
						else
						{

							var lDescription2 = "";
					
							// The same rate-name scan as for products, except that levy
							// transactions are skipped.
							if(mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0 && SdlCache.RateNames != null)
							{

								foreach(var aDefRateName in SdlCache.RateNames)
								{

									if(aDefRateName.RateNameID == T.mRateNameID)
									{

										if(aDefRateName.IsPackage && !string.IsNullOrEmpty(aDefRateName.PackageDetails))
										{

											lDescription2 = aDefRateName.PackageDetails;
											break;

										}

									}

								}

							}

							if(lDescription2.Length > 0)
							{

								PDescription += "<b>" + T.mDescription + "</b><br>";
								PDescription += lDescription2;

							}
							else
							{

								PDescription += T.mDescription;

							}

						}

						// Expense rows carry no levy: the levy column gets a blank cell, the tax
						// is mTax alone and the total is mAmount.
						if(mShowLocalRates)
						{

							mHTML += getTableData(PDescription, true, "left", 1);
							mHTML += getTableData(getAmountString(T.mAmount-T.mTax, false, false), true, "right", 1);
							if(mLevyExists)
							{

								mHTML += getTableData("&nbsp;", false, "left", 1);

							}

							mHTML += getTableData(getAmountString(T.mTax, false, false), true, "right", 1);
							mHTML += getTableData(getAmountString(T.mAmount, false, false), true, "right", 1);

						}
						else
						{

							mHTML += getTableData(PDescription, true, "left", 1);
							mHTML += getTableData("&nbsp;", false, "left", 1);

						}

						if(mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
						{ 
							
							// The foreign value uses mAmount only, matching the local total for
							// expenses.
							mHTML += getTableData(getExchangeValue(T.mAmount, false), true, "right", 1);
							
						}
						else
						{

							mHTML += getTableData("", false, "right", 1);

						}

						// Expenses feed both the Table3 totals and mBalancePriceTotal, which the
						// summary sub-total uses later.
						mTable3BasePrice += T.mAmount-T.mTax;
						mTable3TaxTotal += T.mTax;
						mTable3TotalPrice += T.mAmount;

						mBalancePriceTotal += T.mAmount-T.mTax;

						lExpensesAdded = true;

						mHTML += "</tr>";

					}

				}
			
				// The third pass lists payments, using the same description rules as expenses.
				foreach(var T in pTrans)
				{

					if(T.mPaymentTypeID > 0)
					{

						mHTML += "<tr>";

						if(T.mPaymentTypeID > 0)
						{
							
							// Payment rows show the bank date, not the effective date.
							mHTML += getTableData(T.mBankDateShort, true, "left", 1);

						}
						else
						{

							mHTML += getTableData(T.mDateEffectiveShort, true, "left", 1);

						}

						var PDescription = "";

						if(T.mPackageID < 0 | lSummarisePackages | lSummarisePackage)
						{

							if(T.mPackageID > 0)
							{

								int lProductTypeID = SdlCache.GetProductTypeID(T.mProductID);

								if(lPackageRateNameRates.mRateVals == null || lPackageRateNameRates.mRateVals[0].mRateNameID != T.mPackageID)
								{	
					
									lPackageRateNameRates.Load(T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);

								}

								var lInvoiceDesc2 = "";

								if(mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
								{

									if(SdlCache.IsTypeNonAccommodation(lProductTypeID))
									{

										lInvoiceDesc2 = lPackageRateNameRates.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID).mInvoiceDescription;

									}
									else
									{

										lInvoiceDesc2 = lPackageRateNameRates.mRateVals.FirstOrDefault(p => p.mProductTypeID == lProductTypeID).mInvoiceDescription;

									}

								}

								if(!string.IsNullOrEmpty(lInvoiceDesc2))
								{

									PDescription += "<b>" + T.mDescription + "</b><br>";
									PDescription += lInvoiceDesc2;

								}
								else
								{

									PDescription += T.mDescription;

								}

							}
							else
							{

								PDescription += T.mDescription;

							}

						}
						else
						{

							var lDescription2 = "";
					
							if(mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0 && SdlCache.RateNames != null)
							{

								foreach(var aDefRateName in SdlCache.RateNames)
								{

									if(aDefRateName.RateNameID == T.mRateNameID)
									{

										if(aDefRateName.IsPackage && !string.IsNullOrEmpty(aDefRateName.PackageDetails))
										{

											lDescription2 = aDefRateName.PackageDetails;
											break;

										}

									}

								}

							}

							if(lDescription2.Length > 0)
							{

								PDescription += "<b>" + T.mDescription + "</b><br>";
								PDescription += lDescription2;

							}
							else
							{

								PDescription += T.mDescription;

							}

						}

						if(mShowLocalRates)
						{

							mHTML += getTableData(PDescription, true, "left", 1);
							mHTML += getTableData(getAmountString(T.mAmount-T.mTax, false, false), true, "right", 1);
							if(mLevyExists)
							{

								mHTML += getTableData("&nbsp;", false, "left", 1);

							}

							mHTML += getTableData(getAmountString(T.mTax, false, false), true, "right", 1);
							mHTML += getTableData(getAmountString(T.mAmount, false, false), true, "right", 1);

						}
						else
						{

							mHTML += getTableData(PDescription, true, "left", 1);
							mHTML += getTableData("&nbsp;", false, "left", 1);

						}

						if(mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
						{ 
							
							mHTML += getTableData(getExchangeValue(T.mAmount, false), true, "right", 1);
							
						}
						else
						{

							mHTML += getTableData("", false, "right", 1);

						} 

						// Payments stay apart in Table5, so the summary can show them after the
						// sub-total and add them only into the final balance.
						mTable5BasePrice += T.mAmount-T.mTax;
						mTable5TaxTotal += T.mTax;
						mTable5TotalPrice += T.mAmount;

						lExpensesAdded = true;

						mHTML += "</tr>";

					}

				}

				// The expense and payment totals are merged for the second sub-total row.
				mTable6BasePrice = mTable3BasePrice + mTable5BasePrice;
				mTable6TaxTotal = mTable3TaxTotal + mTable5TaxTotal;
				mTable6TotalPrice = mTable5TotalPrice + mTable3TotalPrice;

				// lExpensesAdded is true if either the expense or the payment pass wrote a row.
				if(lExpensesAdded && mActiveVenue.ShowSubTotals)
				{

					mHTML += "<tr>";

					if(mShowLocalRates)
					{

						mHTML += "<th colspan=\"1\" style=\"background-color:" + mBackgroundColor + "\"></th>";
						mHTML += "<th colspan=\"1\" style=\"font-style: bold; text-align:right; background-color:" + mBackgroundColor + "\">Sub-Total</th>";
						mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + getAmountString(mTable6BasePrice, false, false) + "</span></th>";
						if(mLevyExists)
						{

							// A blank cell keeps the levy column in step, since expenses and
							// payments carry no levy.
							mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">&nbsp</span></th>";

						}

						mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + getAmountString(mTable6TaxTotal, false, false) + "</span></th>";
						mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + getAmountString(mTable6TotalPrice, false, false) + "</span></th>";

					}
					else
					{
						
						mHTML += "<th colspan=\"2\" style=\"background-color:" + mBackgroundColor + "\"></th>";
						mHTML += "<th style=\"font-style: bold; text-align:right; background-color:" + mBackgroundColor + "\">Sub-Total</th>";					

					}
					
					if(mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
					{ 
						
						mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + getExchangeValue(mTable6TotalPrice, false) + "</span></th>";
						
					}
					else
					{

						mHTML += "<th style=\"background-color:" + mBackgroundColor + "\"></th>";

					}

					mHTML += "</tr>";

				}
				else
				{

					mHTML += "<tr>";
					mHTML += "</tr>";

				}

			}

			// The balance adds the gross product, expense and payment totals. Example: products
			// 126.5 and expenses 23, with no payments, give 149.5.
			mTable7TotalPrice = mTable2TotalPrice + mTable6TotalPrice;

			// This row is written even when pTrans is null, and then shows zero.
			mHTML += "<tr>";

			if(mShowLocalRates)
			{

				// colspan 3 covers Date, Description and Price (Excl), plus one more cell when the
				// levy column exists, so the label falls under the tax column and the amount under
				// Total Price.
				mHTML += "<th colspan=\"3\" style=\"border-top:solid; background-color:" + mBackgroundColor + "\"></th>";
				if(mLevyExists)
				{

					mHTML += "<th colspan=\"1\" style=\"border-top:solid; background-color:" + mBackgroundColor + "\"></th>";

				}

				mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid; border-bottom:solid;><span style=\"color:" + mBackgroundColor + "\">Balance</span></th>";
				mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid; border-bottom:solid;><span style=\"color:" + mBackgroundColor + "\">" + getAmountString(mTable7TotalPrice, false, false) + "</span></th>";

			}
			else
			{

				mHTML += "<th colspan=\"2\" style=\"border-top:solid; background-color:" + mBackgroundColor + "\"></th>";
				mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid; border-bottom:solid;><span style=\"color:" + mBackgroundColor + "\">Balance</span></th>";

			}
			
			if(mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
			{

				mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid; border-bottom:solid;><span style=\"color:" + mBackgroundColor + "\">" + getExchangeValue(mTable7TotalPrice, false) + "</span></th>";
				
			}
			else
			{

				mHTML += "<th style=\"border-top:solid; background-color:" + mBackgroundColor + "\"></th>";

			}
			
			mHTML += "</tr>";

			// The summary block holds Sales Excl, Expenses Excl, one row per aggregated levy, the
			// tax, a sub-total, the payments and a second balance.
			if(mActiveVenue.ShowSummary)
			{

				mHTML += "<tr>";

				if(mShowLocalRates)
				{

					mHTML += "<th colspan=\"3\" style=\"background-color:" + mBackgroundColor + "\"></th>";
					if(mLevyExists)
					{

						mHTML += "<th colspan=\"1\" style=\"background-color:" + mBackgroundColor + "\"></th>";
			
					}

					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">Sales Excl</span></th>";
					// Sales Excl is the product base only; the product levies are not in it.
					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + getAmountString(mTable2BasePrice, false, false) + "</span></th>";

				}
				else
				{

					mHTML += "<th colspan=\"2\" style=\"background-color:" + mBackgroundColor + "\"></th>";
					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">Sales Excl</span></th>";						

				}

				if(mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
				{

					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + getExchangeValue(mTable2BasePrice, false) + "</span></th>";
			
				}
				else
				{

					mHTML += "<th style=\"background-color:" + mBackgroundColor + "\"></th>";

				}

				mHTML += "</tr>";

				mHTML += "<tr>";

				if(mShowLocalRates)
				{

					// Two blank columns, an optional levy cell and a label spanning two keep the
					// amount in the Total Price column.
					mHTML += "<th colspan=\"2\" style=\"background-color:" + mBackgroundColor + "\"></th>";
					if(mLevyExists)
					{

						mHTML += "<th colspan=\"1\" style=\"background-color:" + mBackgroundColor + "\"></th>";
			
					}

					mHTML += "<th colspan=\"2\" style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">Expenses Excl</span></th>";
					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + getAmountString(mTable3BasePrice, false, false) + "</span></th>";

				}
				else
				{

					mHTML += "<th colspan=\"2\" style=\"background-color:" + mBackgroundColor + "\"></th>";
					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">Expenses Excl</span></th>";						

				}

				if(mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
				{

					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + getExchangeValue(mTable3BasePrice, false) + "</span></th>";

				}
				else
				{

					mHTML += "<th style=\"background-color:" + mBackgroundColor + "\"></th>";

				}

				mHTML += "</tr>";

				if(pTrans != null)
				{

					// Levies are rebuilt from the SdhTransaction records in each entry's
					// mTransacts, one Levy per distinct LevyID, in first-seen order.
					var lLevies = new List<Levy>();
					var lLevyIDs = new List<int>();
					Levy lLevy;

					foreach(var T in pTrans)
					{

						foreach(SdhTransaction lTrans in T.mTransacts)
						{

							// The ID is recorded as handled before the inner scan, so each ID is
							// summed once even if its total is later dropped.
							if(lTrans.LevyID > 0 && !lLevyIDs.Contains(lTrans.LevyID))
							{

								lLevy = new Levy();
								lLevy.LevyID = lTrans.LevyID;
								lLevyIDs.Add(lTrans.LevyID);

								// The inner scan walks every record again for this ID, so the work
								// grows with the square of the record count. Example: two records
								// with LevyID 4, each with Amount 11.5 and Tax1 1.5, give Amount
								// 20 and LevyTax 3.
								foreach(var T2 in pTrans)
								{

									foreach(SdhTransaction lTrans2 in T2.mTransacts)
									{

										if(lTrans2.LevyID == lTrans.LevyID)
										{

											lLevy.Amount += lTrans2.Amount;
											lLevy.Amount -= lTrans2.Tax1;
											lLevy.LevyTax += lTrans2.Tax1;

										}

									}

								}

								// Levies with a net amount of zero or below get no row and add
								// nothing to the totals.
								if(lLevy.Amount > 0)
								{

									lLevies.Add(lLevy);

								}

							}

						}

					}

					foreach(var aLevy in lLevies)
					{

						// Bold levy rows. The local layout puts two or three blank cells first,
						// then the levy name from SdhLevies and the net amount.
						mHTML += "<tr style=\"overflow:hidden; font-weight: bold;\">";

						if(mShowLocalRates)
						{

							mHTML += getTableData("&nbsp;", false, "right", 1);
							if(mLevyExists)
							{

								mHTML += getTableData("&nbsp;", false, "right", 1);

							}

							mHTML += getTableData("&nbsp;", false, "right", 1);
							mHTML += getTableData2(SdhLevies.GetLevyName(aLevy.LevyID), false, "right", 2);
							mHTML += getTableData(getAmountString(aLevy.Amount, false, false), true, "right", 1);

						}
						else
						{

							mHTML += getTableData2("&nbsp;", false, "right", 2);
							mHTML += getTableData(SdhLevies.GetLevyName(aLevy.LevyID), false, "right", 1);

						}

						if(mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
						{

							// The foreign cell converts the levy's amount excluding tax.
							mHTML += getTableData(getExchangeValue(aLevy.Amount, false), true, "right", 1);

						}
						else
						{

							mHTML += getTableData("", false, "right", 1);

						}

						// These levy totals reach the summary only through P1 and P2 below.
						mTable7BasePrice += aLevy.Amount;
						mTable7TaxPrice += aLevy.LevyTax;

						mHTML += "</tr>";

					}

				}

				// P1 and P2 stay 0 for a package reservation when the venue summarises packages
				// and does not exclude levy from them. They also stay 0 when product rows already
				// carried levy. Otherwise they take the aggregated levy base and tax.
				bool lIsPackage = pRes != null && SdhRateNames.IsPackage(pRes.RateNameID, pRes.CustomRateID);
				decimal P1 = 0;
				decimal P2 = 0;
				if(!(SdlCache.ActiveVenue.InvoiceSummarisePackages && !SdlCache.ActiveVenue.InvoiceExclLevyFromPackage && lIsPackage))
				{

					if(lPackageLevyTotal == 0)
					{

						P1 = mTable7BasePrice;
						P2 = mTable7TaxPrice;	

					}

				}

				// Tax shown in the summary is the product tax (which already includes levy tax),
				// plus expense tax, plus summary-levy tax only when P2 was set above. Payment tax
				// stays out: the payments are added below with their tax.
				mTable7TaxTotal = mTable2TaxTotal + mTable3TaxTotal + P2;
				// The sub-total rebuilds the gross charges from the excluding parts plus the tax.
				// Example: product base 100, product levy 10, expense base 20, tax 16.5 + 3 = 19.5
				// and P1 0 give 149.5, which is product total 126.5 plus expense total 23.
				mTable7BasePrice2 = mTable2BasePrice + mBalancePriceTotal + lPackageLevyTotal + mTable7TaxTotal + P1;
				// The final balance adds the gross payment total to that sub-total.
				mTable7TotalPrice2 = mTable7BasePrice2 + mTable5TotalPrice;

				// The tax row appears only for a positive tax total; zero or negative tax writes
				// an empty row instead.
				if(mTable7TaxTotal > 0)
				{

					mHTML += "<tr>";

					if(mShowLocalRates){
						
						mHTML += "<th colspan=\"3\" style=\"background-color:" + mBackgroundColor + "\"></th>";
						if(mLevyExists)
						{

							mHTML += "<th colspan=\"1\" style=\"background-color:" + mBackgroundColor + "\"></th>";
			
						}
						
						// The label repeats the default tax name used in the header.
						mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + SdlCache.GetDefaultTaxName() + "</span></th>";
						mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + getAmountString(mTable7TaxTotal, false, false) + "</span></th>";
					
					}
					else
					{
						
						mHTML += "<th colspan=\"2\" style=\"background-color:" + mBackgroundColor + "\"></th>";
						mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + SdlCache.GetDefaultTaxName() + "</span></th>";						

					}

					if(mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
					{ 
						
						mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle;><span style=\"color:" + mBackgroundColor + "\">" + getExchangeValue(mTable7TaxTotal, false) + "</span></th>";
						
					}
					else
					{

						mHTML += "<th style=\"background-color:" + mBackgroundColor + "\"></th>";

					}

					mHTML += "</tr>";

				}
				else
				{

					mHTML += "<tr>";
					mHTML += "</tr>";

				}

				mHTML += "<tr>";

				if(mShowLocalRates)
				{
					
					mHTML += "<th colspan=\"3\" style=\"background-color:" + mBackgroundColor + "\"></th>";
					if(mLevyExists)
					{

						mHTML += "<th colspan=\"1\" style=\"background-color:" + mBackgroundColor + "\"></th>";
			
					}

					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid;><span style=\"color:" + mBackgroundColor + "\">Sub-Total </ span ></ th > ";
					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid;><span style=\"color:" + mBackgroundColor + "\">" + getAmountString(mTable7BasePrice2, false, false) + "</span></th>";
				
				}
				else
				{
					
					mHTML += "<th colspan=\"2\" style=\"background-color:" + mBackgroundColor + "\"></th>";
					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid;><span style=\"color:" + mBackgroundColor + "\">Sub-Total </ span ></ th > ";

				}

				if(mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
				{
					
					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-top:solid;><span style=\"color:" + mBackgroundColor + "\">" + getExchangeValue(mTable7BasePrice2, false) + "</span></th>";
					
				}
				else
				{

					mHTML += "<th style=\"background-color:" + mBackgroundColor + "\"></th>";

				}

				mHTML += "</tr>";

				mHTML += "<tr>";

				if(mShowLocalRates)
				{
					
					mHTML += "<th colspan=\"3\" style=\"background-color:" + mBackgroundColor + "\"></th>";
					if(mLevyExists)
					{

						mHTML += "<th colspan=\"1\" style=\"background-color:" + mBackgroundColor + "\"></th>";
			
					}

					// Payments shows the gross total from the payment pass.
					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + mBackgroundColor + "\">Payments</ span ></ th > ";
					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + mBackgroundColor + "\">" + getAmountString(mTable5TotalPrice, false, false) + "</span></th>";
				
				}
				else
				{
					
					mHTML += "<th colspan=\"2\" style=\"background-color:" + mBackgroundColor + "\"></th>";
					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + mBackgroundColor + "\">Payments</ span ></ th > ";

				}

				if(mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
				{
					
					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + mBackgroundColor + "\">" + getExchangeValue(mTable5TotalPrice, false) + "</span></th>";
					
				}
				else
				{

					mHTML += "<th style=\"background-color:" + mBackgroundColor + "\"></th>";

				}

				mHTML += "</tr>";

				mHTML += "<tr>";

				if(mShowLocalRates)
				{
					
					mHTML += "<th colspan=\"3\" style=\"background-color:" + mBackgroundColor + "\"></th>";
					if(mLevyExists)
					{

						mHTML += "<th colspan=\"1\" style=\"background-color:" + mBackgroundColor + "\"></th>";
			
					}

					// The second balance differs from the first Balance row by exactly P1 plus P2,
					// the aggregated levies that no product row carried.
					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + mBackgroundColor + "\">Balance</span></th>";
					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + mBackgroundColor + "\">" + getAmountString(mTable7TotalPrice2, false, false) + "</span></th>";
				
				}
				else
				{
					
					mHTML += "<th colspan=\"2\" style=\"background-color:" + mBackgroundColor + "\"></th>";
					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + mBackgroundColor + "\">Balance</span></th>";

				}

				if(mActiveVenue.ActivateForeignCurrency && mShowForeignRates)
				{

					mHTML += "<th style=\"background-color:" + mBackgroundColor + "; text-align:right; font-family: Arial, Helvetica, sans-serif; vertical-align:middle; border-bottom:solid;><span style=\"color:" + mBackgroundColor + "\">" + getExchangeValue(mTable7TotalPrice2, false) + "</span></th>";
				
				}
				else
				{

					mHTML += "<th style=\"background-color:" + mBackgroundColor + "\"></th>";

				}

				mHTML += "</tr>";

			}

			mHTML += "</tbody>";
			mHTML += "</table>";

			// Put back to 0, so the layout value set at the start lasts no longer than this call
			// on a normal return.
			mPDFLayout = 0;

			return mHTML;
		}

	}

}
