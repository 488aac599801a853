/*
 * Builds the day-end guest ledger summary and, when a summary row is opened, its transaction
 * lines. GuestLedgerPrintReport first drops debtor and deposit-ledger transactions from the passed
 * list. It then sums the remaining ones into fixed rows: opening balance, transferred to debtors,
 * sales, expenses, deposits applied, per-payment-type payments, refunds, total, movement and
 * closing balance. GuestLedgerPrintReportSubItems reloads the day-end data and lists the
 * transactions behind one summary row, matching on the row's Tag. Both methods sort transactions
 * with the same predicates (TransIsDebtor, TransIsInHouse, TransIsRefund, CheckPayment and
 * others), so a category's summary and its sub-items come from the same rules.
 */
using System;
using static BelraBex.Structs;
using System.Linq;
using DatabaseHandlers;
using BaseClasses;
using System.Data.Odbc;

namespace BelraBex
{
	public partial class DayEndAnalysisClass
    {
		/*create report from Day Ends*/
		public static DayEndAnalysisClass.GuestLedgerModel GuestLedgerPrintReport(AccountingReconStruct pReportData, int pReconID, out decimal pMovement,bool pCheckMinReconID=true)
		{
			// pMovement stays zero on every early return; it is set only after a full report has
			// been built.
			pMovement = new decimal();
			System.Collections.Generic.List<GuestLedgerRow> llist = new System.Collections.Generic.List<GuestLedgerRow>();
			GuestLedgerRow row;

			var minReconId = pReportData.MinReconID;

			GuestLedgerLabel labels = new GuestLedgerLabel();

			labels.Date = pReportData.ReconDate.ToShortDateString();
			// A recon id of -2 is shown as "0" in the label; any other id is shown as is.
			labels.GuestLabel = (pReconID == -2) ? 0.ToString() : pReconID.ToString();

			try
			{
				// A minReconId of -1 means no opening balance is set. With pCheckMinReconID false
				// this gate is skipped, but the inner check still needs minReconId <= pReconID.
				// Without it, no rows are built and an empty row list is returned with no error
				// message.
				if ((minReconId <= pReconID && minReconId != -1) || pCheckMinReconID == false)
				{
					if (minReconId <= pReconID)
					{
						// Filters pReportData.Transactions in place, so every loop below and the
						// caller see the reduced list. A transaction is dropped when it is a
						// debtor of this day-end, or comes from the deposits ledger, unless it is
						// also a debtor carried from a previous ledger.
						pReportData.Transactions.RemoveAll(T => ((TransIsDebtor(T, true, pReconID) || IsFromDepositsLedger(T, pReconID, pReportData.PrevReconDate, pReportData.ReconDate)) && !TransIsDebtor(T, false, pReconID)));
						decimal lDrValues = 0;
						decimal lCrValues = 0;
						// Positive amounts are treated as credits and negative ones as debits
						// throughout. A positive opening balance shows in CR; zero or a negative
						// one shows in DR.
						row = new GuestLedgerRow() { Header = "Opening Balance", Description = "Opening Balance", RowNumber = 1, Tag = new TagStruct() { Description = "Opening Balance" }, FontBold = true, Folio = string.Empty, EffectiveDate = string.Empty };
						if (pReportData.InHouseLedgerOpening > 0)
						{
							row.DR = string.Empty;
							row.CR = formatStringForDayEnd(pReportData.InHouseLedgerOpening);
						}
						else
						{
							row.DR = formatStringForDayEnd(pReportData.InHouseLedgerOpening);
							row.CR = string.Empty;
						}

						llist.Add(row);

						// Rows that carry only a RowNumber and FontBold act as blank spacer lines
						// in the report.
						row = new GuestLedgerRow() { RowNumber = 2, FontBold = true };
						llist.Add(row);

						// Debit sums build up negative amounts and credit sums positive ones.
						// Adding both totals together therefore gives the net movement.
						decimal lToDebtorsDrValue = 0; decimal lToDebtorsCrValue = 0;

						if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
						{
							for (int i = 0; i < pReportData.Transactions.Count; i++)
							{
								// Counts transactions moved from the guest ledger to debtors:
								// debtors from a previous ledger that did not come from the
								// deposits ledger. GuestLedgerPrintReportSubItems uses the same
								// test for this row's details.
								if (transTransfToDebtorsAR(pReportData.Transactions[i], pReconID, pReportData.PrevReconDate, pReportData.ReconDate))
								{
									if (pReportData.Transactions[i].Amount >= 0)
									{
										lToDebtorsCrValue += pReportData.Transactions[i].Amount;
									}
									else
									{
										lToDebtorsDrValue += pReportData.Transactions[i].Amount;
									}
								}
							}
						}

						row = new GuestLedgerRow()
						{
							Header = "Transfered to Debtors (AR)",
							Description = "Transfered to Debtors (AR)",
							RowNumber = 3,
							Tag = new TagStruct() { Description = "Transfered to Debtors (AR)" },
							Folio = string.Empty,
							EffectiveDate = string.Empty,
							FontBold = false,
							DR = formatStringForDayEnd(lToDebtorsDrValue),
							CR = formatStringForDayEnd(lToDebtorsCrValue)
						};
						llist.Add(row);

						lDrValues += lToDebtorsDrValue;
						lCrValues += lToDebtorsCrValue;

						//empty row
						row = new GuestLedgerRow() { RowNumber = 4, FontBold = true };
						llist.Add(row);

						//Sales
						decimal lSalesDrValues = 0; decimal lSalesCrValues = 0;

						if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
						{
							for (int i = 0; i < pReportData.Transactions.Count; i++)
							{
								// Sales are transactions with neither an expense type nor a
								// payment type, posted in house for this day-end.
								if (transIsSales(pReportData.Transactions[i]) && TransIsInHouse(pReportData.Transactions[i], pReconID, pReportData.PrevReconDate, pReportData.ReconDate))
								{
									if (pReportData.Transactions[i].Amount >= 0)
									{
										lSalesCrValues += pReportData.Transactions[i].Amount;
									}
									else
									{
										lSalesDrValues += pReportData.Transactions[i].Amount;
									}
								}
							}
						}

						row = new GuestLedgerRow()
						{
							Header = "Sales",
							Description = "Sales",
							RowNumber = 5,
							Tag = new TagStruct() { Description = "Sales" },
							FontBold = false,
							Folio = string.Empty,
							EffectiveDate = string.Empty,
							DR = formatStringForDayEnd(lSalesDrValues),
							CR = formatStringForDayEnd(lSalesCrValues)
						};
						llist.Add(row);

						lDrValues += lSalesDrValues;
						lCrValues += lSalesCrValues;

						//Expenses
						decimal lExpensesDrValues = 0;
						decimal lExpensesCrValues = 0;

						if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
						{
							for (int i = 0; i < pReportData.Transactions.Count; i++)
							{
								// In-house refunds are left out here because the refunds section
								// below counts them instead.
								if (isExpenses(pReportData.Transactions[i]) && !TransIsRefund(pReportData.Transactions[i], pReconID, pReportData.PrevReconDate, pReportData.ReconDate) && TransIsInHouse(pReportData.Transactions[i], pReconID, pReportData.PrevReconDate, pReportData.ReconDate))
								{
									if (pReportData.Transactions[i].Amount >= 0)
									{
										lExpensesCrValues += pReportData.Transactions[i].Amount;
									}
									else
									{
										lExpensesDrValues += pReportData.Transactions[i].Amount;
									}
								}
							}
						}

						row = new GuestLedgerRow()
						{
						    Header = "Expenses",
							Description = "Expenses",
							FontBold = false,
							RowNumber = 6,
							Tag = new TagStruct() { Description = "Expenses", IsExpense = true },
							Folio = string.Empty,
							EffectiveDate = string.Empty,
							DR = formatStringForDayEnd(lExpensesDrValues),
						};
						// CR stays unset when no positive expense amounts exist. DR is always
						// filled, even when it is zero.
						if (lExpensesCrValues != 0)
						{
							row.CR = formatStringForDayEnd(lExpensesCrValues);
						}
						llist.Add(row);

						lDrValues += lExpensesDrValues;
						lCrValues += lExpensesCrValues;

						//Deposits Applied
						decimal lDepositsDrValues = 0;
						decimal lDepositsCrValues = 0;

						if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
						{
							for (int i = 0; i < pReportData.Transactions.Count; i++)
							{
								// Reversals are excluded from deposits applied, and so are
								// transactions that count as transferred to AR or come from the
								// deposits ledger.
								if (TransIsDepositApplied(pReportData.Transactions[i], pReconID, pReportData.ReconDate, pReportData.PrevReconDate)
									&& !IsFromDepositsLedger(pReportData.Transactions[i], pReconID, pReportData.PrevReconDate, pReportData.ReconDate)
									&& !transTransfToDebtorsAR(pReportData.Transactions[i], pReconID, pReportData.PrevReconDate, pReportData.ReconDate)
									&& !pReportData.Transactions[i].IsReversal)
								{
									if (pReportData.Transactions[i].Amount >= 0)
									{
										lDepositsDrValues += pReportData.Transactions[i].Amount;
									}
									else
									{
										lDepositsCrValues += pReportData.Transactions[i].Amount;
									}
								}
							}
						}

						// Negative deposit sums go into DR and positive ones into CR, matching the
						// rest of the report. Only the local variable names are the other way
						// round.
						row = new GuestLedgerRow()
						{
							Header = "Deposits Applied",
							Description = "Deposits Applied",
							FontBold = false,
							RowNumber = 7,
							Tag = new TagStruct() { Description = "Deposits Applied", IsDeposit = true, isPayment = true, IsReversal = false },
							Folio = string.Empty,
							EffectiveDate = string.Empty,
							DR = formatStringForDayEnd(lDepositsCrValues)
						};
						if (lDepositsDrValues != 0)
						{
							row.CR = formatStringForDayEnd(lDepositsDrValues);
						}
						llist.Add(row);

						// The positive deposit sum is added to the credit total and the negative
						// sum to the debit total.
						lCrValues += lDepositsDrValues;
						lDrValues += lDepositsCrValues;

						decimal lRefundCrAmount = 0;
						decimal lRefundDrAmount = 0;

						//Empty Row
						if (dayEndContainsPayments(pReportData, pReconID))
						{
							// The payments header and the per-type rows are only added when
							// dayEndContainsPayments finds at least one non-zero payment.
							row = new GuestLedgerRow() { RowNumber = 8, FontBold = true };
							llist.Add(row);

							//Rows Headers Payments
							row = new GuestLedgerRow()
							{
								Header = "Payments",
								Description = "Payments",
								FontBold = true,
								RowNumber = 9,
								Tag = new TagStruct() { Description = "Payments" }
							};
							llist.Add(row);

							// Keeps each PaymentTypeID seen so far, so each payment type gets at
							// most one pair of rows. The type's description comes from its first
							// qualifying transaction.
							System.Collections.Generic.List<int> lPaymentTypesList = new System.Collections.Generic.List<int>();
							if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
							{
								for (int i = 0; i < pReportData.Transactions.Count; i++)
								{
									if (CheckPayment(pReportData.Transactions[i], false, pReconID, pReportData.ReconDate, pReportData.PrevReconDate) && !lPaymentTypesList.Contains(pReportData.Transactions[i].PaymentTypeID))
									{
										lPaymentTypesList.Add(pReportData.Transactions[i].PaymentTypeID);

										lRefundCrAmount = 0;
										lRefundDrAmount = 0;
										// Sums every transaction of this payment type using
										// getPaymentTypeBalance's own filter, not only the one
										// that triggered the row. Positive sums feed the
										// "Adjustments" row and negative sums feed the plain
										// payment row.
										getPaymentTypeBalance(pReportData, pReconID, pReportData.Transactions[i].PaymentTypeID, out lRefundCrAmount, out lRefundDrAmount);

										// Row tags carry PaymentTypeID and IsReversal, which
										// GuestLedgerPrintReportSubItems later uses to pick which
										// payments to list. The adjustment row carries IsReversal
										// true.
										if (lRefundCrAmount != 0)
										{
											row = new GuestLedgerRow()
											{
												RowNumber = 10,
												Header = pReportData.Transactions[i].PaymentTypeDescription + " Adjustments",
												Description = pReportData.Transactions[i].PaymentTypeDescription + " Adjustments",
												Tag = new TagStruct() { Description = pReportData.Transactions[i].PaymentTypeDescription, PaymentTypeID = pReportData.Transactions[i].PaymentTypeID, IsReversal = true, isPayment = true, IsDeposit = false },
												FontBold = false,
												Folio = string.Empty,
												EffectiveDate = string.Empty,
												DR = string.Empty,
												CR = formatStringForDayEnd(lRefundCrAmount)
											};
											llist.Add(row);

											lCrValues += lRefundCrAmount;
										}

										if (lRefundDrAmount != 0)
										{
											row = new GuestLedgerRow()
											{
												RowNumber = 11,
												Header = pReportData.Transactions[i].PaymentTypeDescription,
												Description = pReportData.Transactions[i].PaymentTypeDescription,
												Tag = new TagStruct() { Description = pReportData.Transactions[i].PaymentTypeDescription, PaymentTypeID = pReportData.Transactions[i].PaymentTypeID, IsReversal = false, isPayment = true, IsDeposit = false },
												FontBold = false,
												Folio = string.Empty,
												EffectiveDate = string.Empty,
												DR = formatStringForDayEnd(lRefundDrAmount),
												CR = string.Empty
											};
											llist.Add(row);

											lDrValues += lRefundDrAmount;
										}
									}
								}
							}

						}
						//Refunds
						lRefundCrAmount = 0;
						lRefundDrAmount = 0;
						// Refunds split on IsReversal. For example, refund amounts of 40 and -15,
						// where the -15 is a reversal, give Refunds CR 40 and Refunds Adjustments
						// CR -15.
						if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
						{
							for (int i = 0; i < pReportData.Transactions.Count; i++)
							{
								if (TransIsRefund(pReportData.Transactions[i], pReconID, pReportData.PrevReconDate, pReportData.ReconDate))
								{
									if (pReportData.Transactions[i].IsReversal)
									{
										lRefundDrAmount += pReportData.Transactions[i].Amount;
									}
									else
									{
										lRefundCrAmount += pReportData.Transactions[i].Amount;
									}
								}
							}
						}

						// Both refund rows put their amount in CR and add it to the credit total
						// whatever its sign.
						if (lRefundCrAmount != 0)
						{
							row = new GuestLedgerRow()
							{
								RowNumber = 12,
								Header = "Refunds",
								Description = "Refunds",
								Tag = new TagStruct() { Description = "Refunds", IsExpense = true, IsReversal = false },
								Folio = string.Empty,
								EffectiveDate = string.Empty,
								FontBold = false,
								DR = string.Empty,
								CR = formatStringForDayEnd(lRefundCrAmount)
							};
							llist.Add(row);

							lCrValues += lRefundCrAmount;
						}

						if (lRefundDrAmount != 0)
						{
							row = new GuestLedgerRow()
							{
								RowNumber = 13,
								Header = "Refunds Adjustments",
								Description = "Refunds Adjustments",
								FontBold = false,
								Tag = new TagStruct() { Description = "Refunds Adjustments", IsExpense = true, IsReversal = true },
								Folio = string.Empty,
								EffectiveDate = string.Empty,
								DR = string.Empty,
								CR = formatStringForDayEnd(lRefundDrAmount)
							};
							llist.Add(row);

							lCrValues += lRefundDrAmount;
						}

						row = new GuestLedgerRow() { FontBold = true, RowNumber = 14 };
						llist.Add(row);

						//Rows Totals
						row = new GuestLedgerRow()
						{
							RowNumber = 15,
							Header = "Total",
							Description = "Total",
							FontBold = true,
							Tag = new TagStruct() { Description = "Total" },
							Folio = string.Empty,
							EffectiveDate = string.Empty,
							DR = formatStringForDayEnd(lDrValues),
							CR = formatStringForDayEnd(lCrValues)
						};
						// Total shows the signed debit and credit sums. For example, sales of 250
						// and -30 plus payments of -200 give DR -230 and CR 250.
						llist.Add(row);

						row = new GuestLedgerRow() { FontBold = true, RowNumber = 16 };
						llist.Add(row);

						//Movement
						row = new GuestLedgerRow()
						{
							RowNumber = 17,
							Header = "Movement",
							Description = "Movement",
							Tag = new TagStruct() { Description = "Movement" },
							FontBold = true,
							Folio = string.Empty,
							EffectiveDate = string.Empty,
						};
						// Movement is the net of both totals: -230 + 250 = 20, shown in CR. A
						// negative net shows in DR.
						if (lDrValues + lCrValues >= 0)
						{
							row.DR = string.Empty;
							row.CR = formatStringForDayEnd(lDrValues + lCrValues);
						}
						else
						{
							row.DR = formatStringForDayEnd(lDrValues + lCrValues);
							row.CR = string.Empty;
						}
						llist.Add(row);

						row = new GuestLedgerRow() { FontBold = true, RowNumber = 18 };
						llist.Add(row);

						//Closing balance
						row = new GuestLedgerRow()
						{
							RowNumber = 19,
							Header = "Closing Balance",
							Description = "Closing Balance",
							Tag = new TagStruct() { Description = "Closing Balance" },
							FontBold = true,
							Folio = string.Empty,
							EffectiveDate = string.Empty,
						};
						// The closing balance is the opening balance plus the movement. An opening
						// of 100 and a movement of 20 give a closing CR of 120.
						if (pReportData.InHouseLedgerOpening + lDrValues + lCrValues >= 0)
						{
							row.DR = string.Empty;
							row.CR = formatStringForDayEnd(pReportData.InHouseLedgerOpening + lDrValues + lCrValues);
						}
						else
						{
							row.DR = formatStringForDayEnd(pReportData.InHouseLedgerOpening + lDrValues + lCrValues);
							row.CR = string.Empty;
						}
						llist.Add(row);

						pMovement = lDrValues + lCrValues;
					}
				}
				else
				{
					// A minReconId that is neither positive nor -1 falls through to a return with
					// an empty row list and no message.
					if (minReconId > 0)
					{
						return new GuestLedgerModel() { Labels = labels, Rows = llist, ErrorMessage = "No information for this day-end. opening balances start on day-end number" + minReconId.ToString() };
					}
					else if (minReconId == -1)
					{
						return new GuestLedgerModel() { Labels = labels, Rows = llist, ErrorMessage = "No opening balance is set" };
					}
				}

			}
			catch (Exception ex)
			{
				throw ex;
			}

			return new GuestLedgerModel() { Labels = labels, Rows = llist, ErrorMessage = string.Empty };

		}

		//report when user press on a report row
		public static System.Collections.Generic.List<GuestLedgerRow> GuestLedgerPrintReportSubItems(GuestLedgerRow pItem, int pReconID)
		{
			// Loads the day-end data again for pReconID. GuestLedgerPrintReport's RemoveAll filter
			// is not applied to this list; only the per-row conditions below select transactions.
			Structs.AccountingReconStruct sAccReconStruct = SdlMonthEnds.GetGuestLedgerReportData(pReconID, true);

			System.Collections.Generic.List<GuestLedgerRow> lRowsList = new System.Collections.Generic.List<GuestLedgerRow>();
			GuestLedgerRow row;

			var tag = pItem.Tag;
			if (pItem.Tag.Description == tag.Description)
			{
				if (sAccReconStruct.Transactions != null && sAccReconStruct.Transactions.Count > 0)
				{
					for (int i = 0; i < sAccReconStruct.Transactions.Count; i++)
					{
						// Selects transactions by the clicked row's Tag, repeating each category's
						// test from the summary. Payment rows match on tag.isPayment, while the
						// other categories match on the tag's Description text. Payment tags with
						// IsDeposit false use CheckPayment, and deposit tags use the
						// deposits-applied test.
						if (
							//Receivable Rows
							(tag.Description == "Transfered to Debtors (AR)" && transTransfToDebtorsAR(sAccReconStruct.Transactions[i], pReconID, sAccReconStruct.PrevReconDate, sAccReconStruct.ReconDate)) ||
							//Sales Rows
							(tag.Description == "Sales" && transIsSales(sAccReconStruct.Transactions[i]) && TransIsInHouse(sAccReconStruct.Transactions[i], pReconID, sAccReconStruct.PrevReconDate, sAccReconStruct.ReconDate)) ||
							//Expenses Rows
							(tag.Description == "Expenses" && isExpenses(sAccReconStruct.Transactions[i]) && !TransIsRefund(sAccReconStruct.Transactions[i], pReconID, sAccReconStruct.PrevReconDate, sAccReconStruct.ReconDate) && TransIsInHouse(sAccReconStruct.Transactions[i], pReconID, sAccReconStruct.PrevReconDate, sAccReconStruct.ReconDate)) ||
							//Payment Rows
							(tag.isPayment && (
								//Not in Deposit Table
								(!tag.IsDeposit && CheckPayment(sAccReconStruct.Transactions[i], tag.IsDeposit, pReconID, sAccReconStruct.ReconDate, sAccReconStruct.PrevReconDate)) ||
								//in Deposit Table
								(tag.IsDeposit && TransIsDepositApplied(sAccReconStruct.Transactions[i], pReconID, sAccReconStruct.ReconDate, sAccReconStruct.PrevReconDate) && !IsFromDepositsLedger(sAccReconStruct.Transactions[i], pReconID, sAccReconStruct.PrevReconDate, sAccReconStruct.ReconDate) && !transTransfToDebtorsAR(sAccReconStruct.Transactions[i], pReconID, sAccReconStruct.PrevReconDate, sAccReconStruct.ReconDate))
								)) ||
							//Refunds
							(tag.Description == "Refunds" && TransIsRefund(sAccReconStruct.Transactions[i], pReconID, sAccReconStruct.PrevReconDate, sAccReconStruct.ReconDate) && !sAccReconStruct.Transactions[i].IsReversal) ||
							//Refunds Adjustments
							(tag.Description == "Refunds Adjustments" && TransIsRefund(sAccReconStruct.Transactions[i], pReconID, sAccReconStruct.PrevReconDate, sAccReconStruct.ReconDate) && sAccReconStruct.Transactions[i].IsReversal)
						   )
						{
							//Payments Row
							if (sAccReconStruct.Transactions[i].PaymentTypeID > 0)
							{
								// A tag whose PaymentTypeID is not positive, such as the Deposits
								// Applied tag, lists payments of every type. A payment-type row
								// lists only its own type.
								if (tag.PaymentTypeID <= 0 || tag.PaymentTypeID == sAccReconStruct.Transactions[i].PaymentTypeID)
								{
									// Each sub-row tag joins the parent description with the
									// transaction id, for example "Sales - 1234". It also keeps
									// the reservation and account ids.
									row = new GuestLedgerRow()
									{
										Header = sAccReconStruct.Transactions[i].Description,
										Description = sAccReconStruct.Transactions[i].Description,
										Tag = new TagStruct() { Description = tag.Description + " - " + sAccReconStruct.Transactions[i].TransactionID.ToString(), ReservationID = sAccReconStruct.Transactions[i].ReservationID, AccountID = sAccReconStruct.Transactions[i].AccountID }
									};

									string lFolio = string.Empty;
									if (sAccReconStruct.Transactions[i].ReservationID > 0)
									{
										lFolio = sAccReconStruct.Transactions[i].ReservationID.ToString();
									}
									row.Folio = lFolio;
									row.EffectiveDate = sAccReconStruct.Transactions[i].EffectiveDate.ToShortDateString();

									// Unlike the summary, a zero amount here goes to DR, since
									// only amounts above zero are shown as credits.
									if (sAccReconStruct.Transactions[i].Amount > 0)
									{
										row.DR = string.Empty;
										row.CR = formatStringForDayEnd(sAccReconStruct.Transactions[i].Amount);
									}
									else
									{
										row.DR = formatStringForDayEnd(sAccReconStruct.Transactions[i].Amount);
										row.CR = string.Empty;
									}
									row.TransTypeID = tranType.payments;
									row.SubRowDropDownName = pItem.Tag.Description;
									lRowsList.Add(row);
								}
							}
							else if (sAccReconStruct.Transactions[i].ExpenseTypeID > 0) //Expenses Row
							{
								// A transaction without a payment type but with an expense type is
								// listed as an expense line.
								row = new GuestLedgerRow()
								{
									Header = sAccReconStruct.Transactions[i].Description,
									Description = sAccReconStruct.Transactions[i].Description,
									Tag = new TagStruct() { Description = tag.Description + " - " + sAccReconStruct.Transactions[i].TransactionID.ToString(), ReservationID = sAccReconStruct.Transactions[i].ReservationID, AccountID = sAccReconStruct.Transactions[i].AccountID }
								};

								string lFolio = string.Empty;
								if (sAccReconStruct.Transactions[i].ReservationID > 0)
								{
									lFolio = sAccReconStruct.Transactions[i].ReservationID.ToString();
								}
								row.Folio = lFolio;
								row.EffectiveDate = sAccReconStruct.Transactions[i].EffectiveDate.ToShortDateString();

								if (sAccReconStruct.Transactions[i].Amount > 0)
								{
									row.DR = string.Empty;
									row.CR = formatStringForDayEnd(sAccReconStruct.Transactions[i].Amount);
								}
								else
								{
									row.DR = formatStringForDayEnd(sAccReconStruct.Transactions[i].Amount);
									row.CR = string.Empty;
								}
								row.TransTypeID = tranType.expenses;
								row.SubRowDropDownName = pItem.Tag.Description;
								lRowsList.Add(row);
							}
							else //Charges Row
							{
								// Anything with neither a payment type nor an expense type is
								// listed as a charge.
								row = new GuestLedgerRow() { Header = sAccReconStruct.Transactions[i].Description, Description = sAccReconStruct.Transactions[i].Description, Tag = new TagStruct() { Description = tag.Description + " - " + sAccReconStruct.Transactions[i].TransactionID.ToString(), ReservationID = sAccReconStruct.Transactions[i].ReservationID, AccountID = sAccReconStruct.Transactions[i].AccountID } };
								string lFolio = string.Empty;
								if (sAccReconStruct.Transactions[i].ReservationID > 0)
								{
									lFolio = sAccReconStruct.Transactions[i].ReservationID.ToString();
								}
								row.Folio = lFolio;
								row.EffectiveDate = sAccReconStruct.Transactions[i].EffectiveDate.ToShortDateString();

								if (sAccReconStruct.Transactions[i].Amount > 0)
								{
									row.DR = string.Empty;
									row.CR = formatStringForDayEnd(sAccReconStruct.Transactions[i].Amount);
								}
								else
								{
									row.DR = formatStringForDayEnd(sAccReconStruct.Transactions[i].Amount);
									row.CR = string.Empty;
								}
								row.TransTypeID = tranType.charges;
								row.SubRowDropDownName = pItem.Tag.Description;
								lRowsList.Add(row);
							}
						}
					}

				}
			}
			return lRowsList;
		}
		public static bool TransIsDebtor(AccountingTransStruct pTran, bool pFromCurrentDayEnd, int pReconID)
		{
			// When the transaction was moved to debtors in this day-end, the flag decides which
			// side it counts on. For example, with pReconID 10, DebtorsDayEnd 10 and ReconID 8, it
			// is a debtor from the previous ledger, not the current one.
			if (pTran.DebtorsDayEnd == pReconID)
			{
				if (pFromCurrentDayEnd && pTran.ReconID == pReconID) //is from current guest ledger
				{
					return true;
				}
				else if (!pFromCurrentDayEnd && pTran.ReconID != pReconID)//is from prev guestleder
				{
					return true;
				}
				return false;
			}

			// For the current ledger, a reversal or a transaction of this day-end counts as a
			// debtor when it went to debtors in an earlier day-end or has no reservation.
			if ((pTran.IsReversal || pTran.ReconID == pReconID)
				&& pFromCurrentDayEnd)
			{
				if ((pTran.DebtorsDayEnd != 0 && pTran.DebtorsDayEnd < pReconID)
					|| pTran.ReservationID <= 0)
				{
					return true;
				}
			}
			// A transaction of this day-end with no reservation and no transfer counts as a debtor
			// for the current day-end only.
			if (pFromCurrentDayEnd && pTran.DebtorsDayEnd == 0 && pTran.ReservationID <= 0
							&& pTran.ReconID == pReconID)
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// A transaction counts as transferred to AR when it is a debtor carried from a previous
		/// ledger and did not come from the deposits ledger.
		/// </summary>
		static bool transTransfToDebtorsAR(AccountingTransStruct pTran, int pReconID, DateTime pPrevReconDate, DateTime pReconDate)
		{
			return (TransIsDebtor(pTran, false, pReconID))
				&& !IsFromDepositsLedger(pTran, pReconID, pPrevReconDate, pReconDate);
		}
		/// <summary>
		/// Sales means no positive expense type and no positive payment type.
		/// </summary>
		static bool transIsSales(AccountingTransStruct pTran)
		{
			return pTran.ExpenseTypeID <= 0 && !(pTran.PaymentTypeID > 0);
		}

		//check refunds that are in house
		public static bool TransIsRefund(AccountingTransStruct pTran, int pReconID, DateTime pPrevReconDate, DateTime pReconDate)
		{
			// A refund counts as in house only when it has the refund flag and passes
			// TransIsInHouse. It must also not have gone to debtors in this day-end, and must not
			// be a debtor of the current ledger.
			return pTran.IsReFund
				&& TransIsInHouse(pTran, pReconID, pPrevReconDate, pReconDate)
				&& pTran.DebtorsDayEnd != pReconID
				&& !TransIsDebtor(pTran, true, pReconID);
		}
		/// <summary>
		/// Decides whether a transaction stays on the guest ledger for pReconID. This is the test
		/// used for sales, expenses and refunds.
		/// </summary>
		public static bool TransIsInHouse(AccountingTransStruct pTran, int pReconID, DateTime pPrevReconDate, DateTime pReconDate)
		{
			// Transactions being carried to debtors from a previous ledger are never in house.
			if (transTransfToDebtorsAR(pTran, pReconID, pPrevReconDate, pReconDate))
			{
				return false;
			}

			// Transactions without a reservation are never in house.
			if (pTran.ReservationID <= 0)
			{
				return false;
			}
			// A transaction not yet moved to debtors, or moved in a later day-end, is in house
			// when it was posted in this day-end.
			if (pTran.DebtorsDayEnd == 0 || pTran.DebtorsDayEnd > pReconID)
			{
				if (pTran.ReconID == pReconID)
				{
					return true;
				}
			}
			// Otherwise only a reversal can still be in house, and only when it is not a debtor of
			// the current ledger.
			if (pTran.IsReversal && !TransIsDebtor(pTran, true, pReconID))
			{
				return true;
			}
			return false;
		}
		static bool isExpenses(AccountingTransStruct pTran)
		{
			return pTran.ExpenseTypeID > 0;
		}
		/// <summary>
		/// Returns true on the first non-zero transaction that CheckPayment accepts. It returns
		/// false for a null or empty list.
		/// </summary>
		static bool dayEndContainsPayments(AccountingReconStruct pReportData, int pReconID)
		{
			if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
			{
				for (int i = 0; i < pReportData.Transactions.Count; i++)
				{
					if (pReportData.Transactions[i].Amount != 0)
					{
						// Transactions from an earlier day-end are checked with the deposit rules,
						// and those of this day-end with the normal payment rules.
						if (CheckPayment(pReportData.Transactions[i], (pReportData.Transactions[i].ReconID < pReconID) ? true : false, pReconID, pReportData.ReconDate, pReportData.PrevReconDate))
						{
							return true;
						}
					}
				}
			}

			return false;
		}
		public static bool CheckPayment(AccountingTransStruct pTran, bool pIsDeposit, int pReconID, DateTime pReconDate, DateTime pPrevReconDate)
		{
			// Only transactions with a positive PaymentTypeID can be payments. Any that went to
			// debtors in this day-end are excluded.
			if (pTran.PaymentTypeID <= 0)
			{
				return false;
			}
			if (pTran.DebtorsDayEnd == pReconID)
			{
				return false;
			}

			//Deposit
			if (pIsDeposit)
			{
				// A deposit must come from an earlier day-end and be effective no later than this
				// recon date. A non-reversal must also be effective after the previous recon date.
				if (pTran.ReconID >= pReconID)
				{
					return false;
				}
				if (pTran.EffectiveDate > pReconDate)
				{
					return false;
				}
				if (pTran.EffectiveDate <= pPrevReconDate && !pTran.IsReversal)
				{
					return false;
				}
			}
			//Not Deposit
			else
			{
				// A non-deposit reversal counts only when it is effective on or before the
				// previous recon date and is not a deposit applied.
				if (pTran.IsReversal)
				{
					if (pTran.EffectiveDate > pPrevReconDate)
					{
						return false;
					}
					if (TransIsDepositApplied(pTran, pReconID, pReconDate, pPrevReconDate))
					{
						return false;
					}
				}
				else
				{
					// A non-deposit, non-reversal payment counts only when posted in this day-end
					// and effective no later than this recon date.
					if (pTran.ReconID != pReconID)
					{
						return false;
					}
					if (pTran.EffectiveDate > pReconDate)
					{
						return false;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Sums one payment type's amounts into a positive credit total and a negative debit total.
		/// It returns zeros for a null or empty list. The reversal and date rules mirror
		/// CheckPayment's non-deposit branch.
		/// </summary>
		static void getPaymentTypeBalance(AccountingReconStruct pReportData, int pReconID, int pPaymentTypeID, out decimal pCrAmount, out decimal pDrAmount)
		{
			pCrAmount = new decimal();
			pDrAmount = new decimal();
			if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
			{
				for (int i = 0; i < pReportData.Transactions.Count; i++)
				{
					//Payments
					if (pReportData.Transactions[i].PaymentTypeID == pPaymentTypeID)
					{
						//reversals
						if (pReportData.Transactions[i].IsReversal)
						{
							if (pReportData.Transactions[i].EffectiveDate > pReportData.PrevReconDate)
							{
								continue;
							}
							// This check uses pReportData.ReconID rather than the pReconID
							// argument.
							if (TransIsDepositApplied(pReportData.Transactions[i], pReportData.ReconID, pReportData.ReconDate, pReportData.PrevReconDate))
							{
								continue;
							}
						}
						else
						{
							// Non-reversals from an earlier day-end, or effective after the recon
							// date, are skipped. Those from a later ReconID are not skipped.
							if (pReportData.Transactions[i].ReconID < pReconID || pReportData.Transactions[i].EffectiveDate > pReportData.ReconDate)
							{
								continue;
							}
						}

						// Payments that went to debtors in this day-end are left out of both
						// totals.
						if (pReportData.Transactions[i].DebtorsDayEnd != pReconID)
						{
							if (pReportData.Transactions[i].Amount >= 0)
							{
								pCrAmount += pReportData.Transactions[i].Amount;
							}
							else
							{
								pDrAmount += pReportData.Transactions[i].Amount;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Forwards to the fuller overload with true as its fourth argument, and throws away the
		/// movement value.
		/// </summary>
		public static DebtorLedgerModel DebtorprintReport(AccountingReconStruct pReportData, int pReconID)
		{
			decimal lMovement;
			return DebtorprintReport(pReportData, pReconID, out lMovement, true);
		}
	}

}
