using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex
{
	/// <summary>
	/// Only the Transactions property is a DataMember, so serialisation carries the built rows and
	/// none of the settings, lookups or scratch lists used to build them.
	/// </summary>
	[DataContract]
	public class ConfTransactionLayout
	{
		/// <summary>
		/// Set from the constructor's pDoSort, which defaults to true; when set, initialize ends by
		/// passing mTransactions to SdhTransactionLayoutSorter.DoSorting.
		/// </summary>
		private bool mDoSort;
		
		/// <summary>
		/// Picks the grouping branch in initialize and is also read by packDispInfo and
		/// compareProductIDs: only the Invoice view groups by product type, and only non-Detailed
		/// views collapse POS tables to quantity 1. The constructor always overwrites the Detailed
		/// initial value.
		/// </summary>
		private Enums.TransactionViewConsts mTransView = Enums.TransactionViewConsts.Detailed;
		/// <summary>
		/// Read only by newLevyDisplay, which combines it with the venue's format settings for that
		/// document type to decide whether levies are added into their source rows.
		/// </summary>
		private Enums.HTMLDocType mDocType;
		/// <summary>
		/// The reservation the rows belong to. Its ReservationID, ConfResID, IsConference and
		/// IsConfRoom control reservation matching in checkReservationID and the *Exist searches,
		/// as well as the room and allocation text in packDispInfo. It is dereferenced without a
		/// null check.
		/// </summary>
		private SdhReservation mConference = null;
		/// <summary>
		/// Reservation ID and product ID pairs loaded by loadGroup for the conference group. Stays
		/// null when the reservation has no ConfResID or the query returns no rows, and getRoomName
		/// then yields an empty string.
		/// </summary>
		Structs.groupDetails[] mGroupDetails = null;
		/// <summary>
		/// The rows built so far. Besides being the output, this is the working index that
		/// alreadyPacked, transactionExist and the *Exist searches scan, so each row must be added
		/// before the next seed is considered.
		/// </summary>
		private List<SdhTransaction.sTransDispInfo> mTransactions = null;

		/// <summary>
		/// Levy transactions whose Amount and Tax1 getTotalLevies has already added to another
		/// row's mLevies. alreadyPacked counts them as used only while newLevyDisplay is true.
		/// </summary>
		private List<SdhTransaction> mPackedLeviesNewDisplay;

		/// <summary>
		/// Exposes the row list itself, not a copy. The setter replaces the list without regrouping
		/// anything. The value is null until initialize has run with a non-empty list.
		/// </summary>
		[DataMember]
		public List<SdhTransaction.sTransDispInfo> Transactions
		{
			get { return mTransactions; }
			set { mTransactions = value; }
		}

		/// <summary>
		/// pConference is read at once for its ConfResID. loadGroup must run before initialize
		/// because packDispInfo's room lookup reads mGroupDetails. mPackedLeviesNewDisplay must
		/// also exist before initialize, because getTotalLevies adds to it and alreadyPacked reads
		/// it.
		/// </summary>
		public ConfTransactionLayout(Enums.TransactionViewConsts pTransView, SdhReservation pConference, List<SdhTransaction> pTranArr, Enums.HTMLDocType pDocType, bool pDoSort = true)
		{
			this.mTransView = pTransView;
			this.mConference = pConference;
			this.mDocType = pDocType;
			this.mDoSort = pDoSort;

			loadGroup(pConference.ConfResID);
			mPackedLeviesNewDisplay = new List<SdhTransaction>();

			// Any failure while grouping is written to the log through Utils.WriteLog and then
			// thrown again, so the constructor fails and no part-built object reaches the caller.
			try
			{
				initialize(pTranArr);
			}
			catch (Exception expl)
			{
				Utils.WriteLog(expl, Utils.LogType.Exception);
				throw expl;
			}
		}

		/// <summary>
		/// Rebuilds mTransactions from pTranArr. Null or empty input returns at once and leaves
		/// mTransactions as it was, which is null for a new object. Transactions may have their
		/// TransactionID changed in place, and rows hold the same SdhTransaction objects that the
		/// list holds.
		/// </summary>
		public void initialize(List<SdhTransaction> pTranArr)
		{
			if ((pTranArr == null) || (pTranArr.Count <= 0)) return;

			//assign id's to those with none
			int tempID = -2;
			// Unsaved transactions with ID 0 or -1 get distinct negative IDs starting at -2. Rows
			// are matched to transactions by ID, and alreadyPacked throws on -1. For example, IDs
			// 10, 0, -1, 0 become 10, -2, -3, -4; IDs already below -1 are kept.
			for (int ctr = 0; ctr < pTranArr.Count; ctr++)
			{
				if (pTranArr[ctr].TransactionID == -1 || pTranArr[ctr].TransactionID == 0)
				{
					pTranArr[ctr].TransactionID = tempID;
					tempID--;
				}
			}

			// A new row list for each call. The scans below need it to start empty so that no
			// transaction counts as packed yet.
			mTransactions = new List<SdhTransaction.sTransDispInfo>();
			// tInfo is a scratch holder: each group is collected in tInfo.mTransacts and then
			// passed into packDispInfo, whose out parameter replaces tInfo with the finished row.
			// The list argument is read before packDispInfo runs, so the new row keeps the
			// collected list.
			SdhTransaction.sTransDispInfo tInfo = new SdhTransaction.sTransDispInfo();

			switch (mTransView)
			{
				// In the Detailed view every transaction becomes its own row, in input order, with
				// zero levy totals and no grouping or summarising.
				case Enums.TransactionViewConsts.Detailed:
					foreach (SdhTransaction T in pTranArr)
					{
						tInfo.mTransacts = new List<SdhTransaction>();
						tInfo.mTransacts.Add(T);
						packDispInfo(out tInfo, T, tInfo.mTransacts, false, 0, 0);
						mTransactions.Add(tInfo);
					}
					break;
				// The Invoice view runs passes in this order: packages, POS tables, conference
				// products, accommodation products, non-accommodation products, levies, then
				// payments and expenses. Each pass skips what alreadyPacked reports, so a
				// transaction lands in the first pass that accepts it, and reordering the passes
				// changes the grouping.
				case Enums.TransactionViewConsts.Invoice:
					{
						//packages are all sumarised into a room
						if (!this.summarseToSinglePackages(pTranArr))
						{
							//packages are summarised.
							if (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages)
								summarseConfPackages(pTranArr);
							// Runs after the conference package pass and only when
							// summarseToSinglePackages returned false, so a package transaction
							// already grouped there is skipped here through alreadyPacked.
							if (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages)
								summarseAccommPackages(pTranArr);
						}
						//for POS's now we group them by table no.
						decimal levies = 0;
						// levies and levyTaxes collect, for one group at a time, the Amount and
						// Tax1 of levy transactions whose source transaction is in the group; they
						// reach the row as mLevies and mLevyTaxes.
						decimal levyTaxes = 0;

						// When SummarisePOSTrans is on, the first unpacked POS transaction of each
						// tab or receipt seeds a row. That row collects every later unpacked POS
						// transaction with the same PosTabID or POSReceipt and a matching
						// reservation, whether it is a product, payment or expense.
						for (int i = 0; i < pTranArr.Count; i++)
						{
							if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]) && !this.alreadyPacked(pTranArr[i].TransactionID))
							{
								tInfo.mTransacts = new List<SdhTransaction>();
								// The scan starts at i, so the seed is tested against itself and
								// no earlier index is looked at; each member must be unpacked,
								// match the seed's tab or receipt, and pass checkReservationID.
								for (int i2 = i; i2 < pTranArr.Count; i2++)
								{
									if (!alreadyPacked(pTranArr[i2].TransactionID) && matchingPOSTrans(pTranArr[i2], pTranArr[i]) && checkReservationID(pTranArr[i2], pTranArr[i].ReservationID))
										tInfo.mTransacts.Add(pTranArr[i2]);
								}
								// The row is added to mTransactions before the loop moves on, so
								// the members just collected count as packed for every later seed
								// and pass.
								packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, 0, 0);
								mTransactions.Add(tInfo);
							}
						}
						
						//Conference Products
						levies = 0;
						levyTaxes = 0;
						// ConfSummariseBy picks the key for conference products. 1 groups the same
						// product and date; 2 and 5 the same product, or product type per
						// compareProductIDs, at the same unit price; 4 the same without price; 3
						// puts all summarisable conference products in one row; 0 gives one row
						// each. Account, contact and checkReservationID must always match the
						// seed.
						switch (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummariseBy)
						{
							case 1: //Summarise by day
								// Seeds are unpacked, non-POS conference transactions. A product
								// that mayBeSummarised rejects because the invoice layout lists it
								// always gets a row of its own.
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
											continue;

										if (pTranArr[i].ProductID > 0 && SdhProducts.IsConference(pTranArr[i].ProductID))
										{
											levies = 0;
											levyTaxes = 0;
											if (this.mayBeSummarised(pTranArr[i].ProductID))
											{
												// productExist with a date asks whether a row
												// already exists for the same product, package,
												// date, reservation, account, contact and rounded
												// unit price. When one does, no second row is
												// started for this seed.
												if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID, pTranArr[i].DateEffective, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice, pTranArr[i].OriginalReservationID, pTranArr[i].IsQoute))
												{
													tInfo.mTransacts = new List<SdhTransaction>();
													// The forward scan starts at the seed, so the seed
													// is tested against itself and earlier indexes are
													// never revisited; members must be unpacked,
													// non-POS, the same product on the same day at the
													// same unit price.
													for (int i2 = i; i2 < pTranArr.Count; i2++)
													{
														if (!alreadyPacked(pTranArr[i2].TransactionID))
														{
															if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
																continue;

															if (pTranArr[i2].ProductID == pTranArr[i].ProductID)
															{
																if (pTranArr[i2].DateEffective.Date == pTranArr[i].DateEffective.Date
																	&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID
																	&& pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
																{
																	// With the new levy display, the levies charged on
																	// each member are added into levies and levyTaxes
																	// and recorded as packed, so no later pass lists
																	// them again.
																	if (newLevyDisplay()) getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref levies, ref levyTaxes);
																	tInfo.mTransacts.Add(pTranArr[i2]);
																}
															}
														}
													}
													// The row is added before the next seed is tried, so
													// alreadyPacked and productExist already see its
													// members.
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
													mTransactions.Add(tInfo);
												}
											}
											else
											{
												// A product that may not be summarised gets a
												// one-transaction row, which still carries its own
												// levies when the new display is on.
												if (newLevyDisplay()) getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref levies, ref levyTaxes);
												tInfo.mTransacts = new List<SdhTransaction>(1);
												tInfo.mTransacts.Add(pTranArr[i]);
												packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
												mTransactions.Add(tInfo);
											}
										}
									}
								}
								break;
							// Unlike case 1, the date is not part of the key. For example, three
							// transactions of one product at 500, one per day and each of quantity
							// 1, form one row with quantity 3 and unit price 500.00.
							case 2: //Summarise by day & price
							case 5: //Summary by date of effect, price and product
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
											continue;

										if (pTranArr[i].ProductID > 0 && SdhProducts.IsConference(pTranArr[i].ProductID))
										{
											levies = 0;
											levyTaxes = 0;
											if (this.mayBeSummarised(pTranArr[i].ProductID))
											{
												// This eight-argument productExist compares the unit
												// price but no date.
												if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice, pTranArr[i].OriginalReservationID, pTranArr[i].IsQoute))
												{
													tInfo.mTransacts = new List<SdhTransaction>();
													for (int i2 = i; i2 < pTranArr.Count; i2++)
													{
														if (!alreadyPacked(pTranArr[i2].TransactionID))
														{
															if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
																continue;

															// compareProductIDs treats setting 2 as a match on
															// product type and setting 5 as a match on product
															// ID, so case 2 can combine different products of
															// one type in a row.
															if (this.compareProductIDs(pTranArr[i2].ProductID, pTranArr[i].ProductID)
																&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID
																&& pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
															{
																if (newLevyDisplay()) getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref levies, ref levyTaxes);
																tInfo.mTransacts.Add(pTranArr[i2]);
															}
														}
													}
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
													mTransactions.Add(tInfo);
												}
											}
											else
											{
												if (newLevyDisplay()) getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref levies, ref levyTaxes);
												tInfo.mTransacts = new List<SdhTransaction>(1);
												tInfo.mTransacts.Add(pTranArr[i]);
												packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
												mTransactions.Add(tInfo);
											}
										}
									}
								}
								break;
							// Like case 2 but without the unit price, so differently priced
							// transactions of the same product or type share a row, and the row's
							// unit price becomes the average amount per unit.
							case 4: //Summarise by day, price and product type
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
											continue;

										if (pTranArr[i].ProductID > 0 && SdhProducts.IsConference(pTranArr[i].ProductID))
										{
											levies = 0;
											levyTaxes = 0;
											if (this.mayBeSummarised(pTranArr[i].ProductID))
											{
												// This seven-argument productExist ignores both the
												// date and the amount.
												if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].OriginalReservationID, pTranArr[i].IsQoute))
												{
													tInfo.mTransacts = new List<SdhTransaction>();
													for (int i2 = i; i2 < pTranArr.Count; i2++)
													{
														if (!alreadyPacked(pTranArr[i2].TransactionID))
														{
															if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
																continue;

															// Members need only the same product or type,
															// reservation, account and contact; their prices may
															// differ.
															if (this.compareProductIDs(pTranArr[i2].ProductID, pTranArr[i].ProductID)
																&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
															{
																if (newLevyDisplay()) getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref levies, ref levyTaxes);
																tInfo.mTransacts.Add(pTranArr[i2]);
															}
														}
													}
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
													mTransactions.Add(tInfo);
												}
											}
											else
											{
												if (newLevyDisplay()) getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref levies, ref levyTaxes);
												tInfo.mTransacts = new List<SdhTransaction>(1);
												tInfo.mTransacts.Add(pTranArr[i]);
												packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
												mTransactions.Add(tInfo);
											}
										}
									}
								}
								break;
							// Only the first summarisable conference seed builds a group. packed
							// stays true afterwards, so later summarisable seeds that its scan did
							// not collect, for example under another account, get no row in this
							// pass.
							case 3: //Summarise number of conference nights for the month
								{
									bool packed = false;
									for (int i = 0; i < pTranArr.Count; i++)
									{
										if (!alreadyPacked(pTranArr[i].TransactionID))
										{
											if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
												continue;

											if (pTranArr[i].ProductID > 0 && SdhProducts.IsConference(pTranArr[i].ProductID))
											{
												levies = 0;
												levyTaxes = 0;
												if (this.mayBeSummarised(pTranArr[i].ProductID))
												{
													if (!packed)
													{
														packed = true;
														tInfo.mTransacts = new List<SdhTransaction>();
														// Collects every later unpacked, non-POS,
														// summarisable conference transaction with the
														// seed's reservation, account and contact, whatever
														// its product, date or price.
														for (int i2 = i; i2 < pTranArr.Count; i2++)
														{
															if (pTranArr[i2].ProductID > 0 && SdhProducts.IsConference(pTranArr[i2].ProductID) && !alreadyPacked(pTranArr[i2].TransactionID))
															{
																if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
																	continue;

																if (this.mayBeSummarised(pTranArr[i2].ProductID))
																{
																	if (this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
																	{
																		if (newLevyDisplay()) getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref levies, ref levyTaxes);
																		tInfo.mTransacts.Add(pTranArr[i2]);
																	}
																}
															}
														}
														// The single row takes its name and identifiers from
														// the first seed, while quantity and amount are
														// summed over all collected transactions.
														packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
														mTransactions.Add(tInfo);
													}
												}
												else
												{
													if (newLevyDisplay()) getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref levies, ref levyTaxes);
													tInfo.mTransacts = new List<SdhTransaction>(1);
													tInfo.mTransacts.Add(pTranArr[i]);
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
													mTransactions.Add(tInfo);
												}
											}
										}
									}
								}
								break;
							// One row for each unpacked transaction that is neither a payment nor
							// an expense and either has no product or has a conference product.
							case 0:	//no summarising.
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
											continue;

										//Added new check
										if (pTranArr[i].PaymentTypeID <= 0 && pTranArr[i].ExpenseTypeID <= 0)
										{
											// A transaction with ProductID 0 or below is accepted
											// here, so when this case runs it takes such
											// transactions before any later pass can.
											if (pTranArr[i].ProductID <= 0 || SdhProducts.IsConference(pTranArr[i].ProductID))
											{
												levies = 0;
												levyTaxes = 0;
												if (newLevyDisplay()) getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref levies, ref levyTaxes);
												tInfo.mTransacts = new List<SdhTransaction>(1);
												tInfo.mTransacts.Add(pTranArr[i]);
												packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
												mTransactions.Add(tInfo);
											}
										}
									}
								}
								break;
						}

						//Accommodation Products
						levies = 0;
						levyTaxes = 0;
						// Accommodation products use the same five grouping schemes as the
						// conference pass, keyed by AccomSummariseBy and filtered with
						// SdhProducts.IsAccommodation.
						switch (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummariseBy)
						{
							// Same key as the conference case 1: product, effective day,
							// reservation, account, contact and unit price.
							case 1: //Summarise by day
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
											continue;

										if (pTranArr[i].ProductID > 0 && SdhProducts.IsAccommodation(pTranArr[i].ProductID))
										{
											levies = 0;
											levyTaxes = 0;
											if (this.mayBeSummarised(pTranArr[i].ProductID))
											{
												// A row already holding this product on this day at
												// this price stops a second one from opening.
												if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID, pTranArr[i].DateEffective, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice, pTranArr[i].OriginalReservationID, pTranArr[i].IsQoute))
												{
													tInfo.mTransacts = new List<SdhTransaction>();
													for (int i2 = i; i2 < pTranArr.Count; i2++)
													{
														if (!alreadyPacked(pTranArr[i2].TransactionID))
														{
															if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
																continue;

															if (pTranArr[i2].ProductID == pTranArr[i].ProductID)
															{
																if (pTranArr[i2].DateEffective.Date == pTranArr[i].DateEffective.Date
																	&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID
																	&& pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
																{
																	if (newLevyDisplay()) getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref levies, ref levyTaxes);
																	tInfo.mTransacts.Add(pTranArr[i2]);
																}
															}
														}
													}
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
													mTransactions.Add(tInfo);
												}
											}
											else
											{
												if (newLevyDisplay()) getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref levies, ref levyTaxes);
												tInfo.mTransacts = new List<SdhTransaction>(1);
												tInfo.mTransacts.Add(pTranArr[i]);
												packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
												mTransactions.Add(tInfo);
											}
										}
									}
								}
								break;
							// Same key as the conference cases 2 and 5: product or type per
							// compareProductIDs, plus the unit price, without the date.
							case 2: //Summarise by day & price
							case 5: //Summary by date of effect, price and product
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
											continue;

										if (pTranArr[i].ProductID > 0 && SdhProducts.IsAccommodation(pTranArr[i].ProductID))
										{
											levies = 0;
											levyTaxes = 0;
											if (this.mayBeSummarised(pTranArr[i].ProductID))
											{
												// Checks for an existing row with this product and
												// rounded unit price but no date before starting a
												// new one.
												if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice, pTranArr[i].OriginalReservationID, pTranArr[i].IsQoute))
												{
													tInfo.mTransacts = new List<SdhTransaction>();
													for (int i2 = i; i2 < pTranArr.Count; i2++)
													{
														if (!alreadyPacked(pTranArr[i2].TransactionID))
														{
															if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
																continue;

															if (this.compareProductIDs(pTranArr[i2].ProductID, pTranArr[i].ProductID)
																&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID
																&& pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
																{
																	if (newLevyDisplay()) getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref levies, ref levyTaxes);
																	tInfo.mTransacts.Add(pTranArr[i2]);
																}
														}
													}
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
													mTransactions.Add(tInfo);
												}
											}
											else
											{
												if (newLevyDisplay()) getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref levies, ref levyTaxes);
												tInfo.mTransacts = new List<SdhTransaction>(1);
												tInfo.mTransacts.Add(pTranArr[i]);
												packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
												mTransactions.Add(tInfo);
											}
										}
									}
								}
								break;
							// Product or type with reservation, account and contact, with no date
							// or price, so the row's unit price is the average per unit.
							case 4: //Summarise by day, price and product type
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
											continue;

										if (pTranArr[i].ProductID > 0 && SdhProducts.IsAccommodation(pTranArr[i].ProductID))
										{
											levies = 0;
											levyTaxes = 0;
											if (this.mayBeSummarised(pTranArr[i].ProductID))
											{
												if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].OriginalReservationID, pTranArr[i].IsQoute))
												{
													tInfo.mTransacts = new List<SdhTransaction>();
													for (int i2 = i; i2 < pTranArr.Count; i2++)
													{
														if (!alreadyPacked(pTranArr[i2].TransactionID))
														{
															if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
																continue;

															if (this.compareProductIDs(pTranArr[i2].ProductID, pTranArr[i].ProductID)
																&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
															{
																if (newLevyDisplay()) getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref levies, ref levyTaxes);
																tInfo.mTransacts.Add(pTranArr[i2]);
															}
														}
													}
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
													mTransactions.Add(tInfo);
												}
											}
											else
											{
												if (newLevyDisplay()) getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref levies, ref levyTaxes);
												tInfo.mTransacts = new List<SdhTransaction>(1);
												tInfo.mTransacts.Add(pTranArr[i]);
												packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
												mTransactions.Add(tInfo);
											}
										}
									}
								}
								break;
							// Only the first summarisable accommodation seed builds a row; it
							// collects all summarisable accommodation transactions for the seed's
							// reservation, account and contact.
							case 3: //Summarise number of accom nights for the month
								{
									bool packed = false;
									for (int i = 0; i < pTranArr.Count; i++)
									{
										if (!alreadyPacked(pTranArr[i].TransactionID))
										{
											if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
												continue;

											if (pTranArr[i].ProductID > 0 && SdhProducts.IsAccommodation(pTranArr[i].ProductID))
											{
												levies = 0;
												levyTaxes = 0;
												if (this.mayBeSummarised(pTranArr[i].ProductID))
												{
													if (!packed)
													{
														packed = true;
														tInfo.mTransacts = new List<SdhTransaction>();
														for (int i2 = i; i2 < pTranArr.Count; i2++)
														{
															if (pTranArr[i2].ProductID > 0 && SdhProducts.IsAccommodation(pTranArr[i2].ProductID) && !alreadyPacked(pTranArr[i2].TransactionID))
															{
																if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
																	continue;

																if (this.mayBeSummarised(pTranArr[i2].ProductID))
																{
																	if (this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
																	{
																		if (newLevyDisplay()) getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref levies, ref levyTaxes);
																		tInfo.mTransacts.Add(pTranArr[i2]);
																	}
																}

															}
														}
														packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
														mTransactions.Add(tInfo);
													}
												}
												else
												{
													if (newLevyDisplay()) getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref levies, ref levyTaxes);
													tInfo.mTransacts = new List<SdhTransaction>(1);
													tInfo.mTransacts.Add(pTranArr[i]);
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
													mTransactions.Add(tInfo);
												}
											}
										}
									}
								}
								break;
							// One row per remaining non-payment, non-expense transaction that has
							// no product or has an accommodation product.
							case 0:	//no summarising.
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
											continue;

										//Added new check
										if (pTranArr[i].PaymentTypeID <= 0 && pTranArr[i].ExpenseTypeID <= 0)
										{
											// A transaction with no product reaches this point
											// only if the conference pass's case 0 did not already
											// take it.
											if (pTranArr[i].ProductID <= 0 || SdhProducts.IsAccommodation(pTranArr[i].ProductID))
											{
												levies = 0;
												levyTaxes = 0;
												if (newLevyDisplay()) getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref levies, ref levyTaxes);
												tInfo.mTransacts = new List<SdhTransaction>(1);
												tInfo.mTransacts.Add(pTranArr[i]);
												packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
												mTransactions.Add(tInfo);
											}
										}
									}
								}
								break;
						}

						//Non-accommodation Products - Summarsed by 
						levies = 0;
						levyTaxes = 0;
						// Non-accommodation products use the same five schemes, keyed by
						// NonAccomSummariseBy and filtered with SdhProducts.IsNonAccommodation.
						switch (SdlCache.ActiveVenue.ConfInvoiceSetup.NonAccomSummariseBy)
						{
							case 1: //Summarise by day
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
											continue;

										// Seeds are unpacked, non-POS transactions whose product
										// is non-accommodation.
										if (pTranArr[i].ProductID > 0 && SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
										{
											levies = 0;
											levyTaxes = 0;
											if (this.mayBeSummarised(pTranArr[i].ProductID))
											{
												if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID, pTranArr[i].DateEffective, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice, pTranArr[i].OriginalReservationID, pTranArr[i].IsQoute))
												{
													tInfo.mTransacts = new List<SdhTransaction>();
													for (int i2 = i; i2 < pTranArr.Count; i2++)
													{
														if (!alreadyPacked(pTranArr[i2].TransactionID))
														{
															if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
																continue;

															if (pTranArr[i2].ProductID == pTranArr[i].ProductID)
															{
																if (pTranArr[i2].DateEffective.Date == pTranArr[i].DateEffective.Date 
																	&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID
																	&& pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
																{
																	if (newLevyDisplay()) getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref levies, ref levyTaxes);
																	tInfo.mTransacts.Add(pTranArr[i2]);
																}
															}
														}
													}
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
													mTransactions.Add(tInfo);
												}
											}
											else
											{
												levies = 0;
												levyTaxes = 0;
												if (newLevyDisplay()) getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref levies, ref levyTaxes);
												tInfo.mTransacts = new List<SdhTransaction>(1);
												tInfo.mTransacts.Add(pTranArr[i]);
												packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
												mTransactions.Add(tInfo);
											}
										}
									}
								}
								break;
							case 2: //Summarise by day & price
							case 5: //Summary by date of effect, price and product
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
											continue;

										if (pTranArr[i].ProductID > 0 && SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
										{
											levies = 0;
											levyTaxes = 0;
											if (this.mayBeSummarised(pTranArr[i].ProductID))
											{
												if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice, pTranArr[i].OriginalReservationID, pTranArr[i].IsQoute))
												{
													tInfo.mTransacts = new List<SdhTransaction>();
													for (int i2 = i; i2 < pTranArr.Count; i2++)
													{
														if (!alreadyPacked(pTranArr[i2].TransactionID))
														{
															if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
																continue;

															if (this.compareProductIDs(pTranArr[i2].ProductID, pTranArr[i].ProductID)
																&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID
																&& pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
															{
																if (newLevyDisplay()) getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref levies, ref levyTaxes);
																tInfo.mTransacts.Add(pTranArr[i2]);
															}
														}
													}
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
													mTransactions.Add(tInfo);
												}
											}
											else
											{
												if (newLevyDisplay()) getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref levies, ref levyTaxes);
												tInfo.mTransacts = new List<SdhTransaction>(1);
												tInfo.mTransacts.Add(pTranArr[i]);
												packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
												mTransactions.Add(tInfo);
											}
										}
									}
								}
								break;
							case 4: //Summarise by day, price and product type
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
											continue;

										if (pTranArr[i].ProductID > 0 && SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
										{
											levies = 0;
											levyTaxes = 0;
											if (this.mayBeSummarised(pTranArr[i].ProductID))
											{
												if (!productExist(pTranArr[i].ProductID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].OriginalReservationID, pTranArr[i].IsQoute))
												{
													tInfo.mTransacts = new List<SdhTransaction>();
													for (int i2 = i; i2 < pTranArr.Count; i2++)
													{
														if (!alreadyPacked(pTranArr[i2].TransactionID))
														{
															if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
																continue;

															if (this.compareProductIDs(pTranArr[i2].ProductID, pTranArr[i].ProductID)
																&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
															{
																if (newLevyDisplay()) getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref levies, ref levyTaxes);
																tInfo.mTransacts.Add(pTranArr[i2]);
															}
														}
													}
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
													mTransactions.Add(tInfo);
												}
											}
											else
											{
												if (newLevyDisplay()) getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref levies, ref levyTaxes);
												tInfo.mTransacts = new List<SdhTransaction>(1);
												tInfo.mTransacts.Add(pTranArr[i]);
												packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
												mTransactions.Add(tInfo);
											}
										}
									}
								}
								break;
							case 3: //Summarise number of accom nights for the month
								{
									bool packed = false;
									for (int i = 0; i < pTranArr.Count; i++)
									{
										if (!alreadyPacked(pTranArr[i].TransactionID))
										{
											if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
												continue;

											if (pTranArr[i].ProductID > 0 && SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
											{
												levies = 0;
												levyTaxes = 0;
												if (this.mayBeSummarised(pTranArr[i].ProductID))
												{
													if (!packed)
													{
														packed = true;
														tInfo.mTransacts = new List<SdhTransaction>();
														for (int i2 = i; i2 < pTranArr.Count; i2++)
														{
															if (pTranArr[i2].ProductID > 0 && SdhProducts.IsNonAccommodation(pTranArr[i2].ProductID) && !alreadyPacked(pTranArr[i2].TransactionID))
															{
																if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
																	continue;

																if (this.mayBeSummarised(pTranArr[i2].ProductID))
																{
																	if (this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
																	{
																		if (newLevyDisplay()) getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref levies, ref levyTaxes);
																		tInfo.mTransacts.Add(pTranArr[i2]);
																	}
																}
															}
														}
														packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
														mTransactions.Add(tInfo);
													}
												}
												else
												{
													if (newLevyDisplay()) getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref levies, ref levyTaxes);
													tInfo.mTransacts = new List<SdhTransaction>(1);
													tInfo.mTransacts.Add(pTranArr[i]);
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
													mTransactions.Add(tInfo);
												}
											}
										}
									}
								}
								break;
							case 0:	//no summarising.
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
											continue;

										// Unlike the other case 0 branches, this one requires a
										// product, so transactions without one are left to the
										// funds pass below.
										if (pTranArr[i].PaymentTypeID <= 0 && pTranArr[i].ExpenseTypeID <= 0 && pTranArr[i].ProductID > 0)
										{
											// Under the new levy display, levy transactions are
											// excluded here and left to the levy pass below.
											if (!(pTranArr[i].LevyID > 0) || !newLevyDisplay())
											{
												if (pTranArr[i].ProductID <= 0 || SdhProducts.IsNonAccommodation(pTranArr[i].ProductID))
												{
													levies = 0;
													levyTaxes = 0;
													if (newLevyDisplay()) getTotalLevies(pTranArr[i].TransactionID, pTranArr, ref levies, ref levyTaxes);
													tInfo.mTransacts = new List<SdhTransaction>(1);
													tInfo.mTransacts.Add(pTranArr[i]);
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
													mTransactions.Add(tInfo);
												}
											}
										}
									}
								}
								break;
						}

						//sometimes products removes will leave levies without anything attached to them, 
						//so I will add them in here.
						if (newLevyDisplay())
						{
							// New display: each levy transaction that no row holds yet, as found
							// by transactionExist in mTransactions, gets a one-transaction row
							// with zero levy totals.
							for (int i = 0; i < pTranArr.Count; i++)
							{
								if (pTranArr[i].LevyID > 0 && !transactionExist(pTranArr[i].TransactionID))
								{
									tInfo.mTransacts = new List<SdhTransaction>(1);
									tInfo.mTransacts.Add(pTranArr[i]);
									packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, 0, 0);
									mTransactions.Add(tInfo);
								}
							}
						}
						else
						{
							// Old display: levies are grouped by levy ID, account, contact,
							// reservation and the product type of the transaction they were
							// charged on, using that type's summarise setting.
							for (int i = 0; i < pTranArr.Count; i++)
							{
								// levyExist with the seed's date and unit price keeps a second row
								// from opening for a levy key that already has one.
								if (pTranArr[i].LevyID > 0 && !levyExist(pTranArr[i].LevyID, pTranArr[i].PackageID, pTranArr[i].DateEffective, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice, pTranArr[i].OriginalReservationID, pTranArr[i].IsQoute))
								{
									if (alreadyPacked(pTranArr[i].TransactionID))
										continue;

									tInfo.mTransacts = new List<SdhTransaction>();
									// levyOn returns the product type of the levy's source
									// transaction, or IsConference when the source is not in
									// pTranArr; every member must share the seed's type.
									Enums.ProductTypeTypes LeviedOn = this.levyOn(pTranArr, pTranArr[i].LevySource_TransactionID);

									for (int i2 = i; i2 < pTranArr.Count; i2++)
									{
										if (!alreadyPacked(pTranArr[i2].TransactionID))
										{
											if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
												continue;

											// Members need the seed's levy type, levy ID,
											// reservation, account and contact before the
											// summarise setting is applied.
											if (LeviedOn == this.levyOn(pTranArr, pTranArr[i2].LevySource_TransactionID) && pTranArr[i2].LevyID == pTranArr[i].LevyID && this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
											{
												// Maps the source product type to its summarise
												// setting; a levy whose type is none of the three
												// uses 3, which adds every key match.
												int SummariseBy = -1;
												switch (LeviedOn)
												{
													case Enums.ProductTypeTypes.IsConference:
														SummariseBy = SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummariseBy;
														break;
													case Enums.ProductTypeTypes.IsAccommodation:
														SummariseBy = SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummariseBy;
														break;
													case Enums.ProductTypeTypes.NonAccommodation:
														SummariseBy = SdlCache.ActiveVenue.ConfInvoiceSetup.NonAccomSummariseBy;
														break;
													default:	//levy not on a product
														SummariseBy = 3;
														break;
												}

												// With 1, members on the seed's date at its unit
												// price are added; with 2 and 5, members at its unit
												// price; with 3 and 4, every key match, through the
												// break and the Add below; with 0 or any other
												// value, none. For example, under 2, levies of 15.00
												// on three nights share a row, while a 20.00 levy
												// starts its own.
												switch (SummariseBy)
												{
													case 0:
														continue;
													case 1:
														if (pTranArr[i2].DateEffective.Date == pTranArr[i].DateEffective.Date && pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
															tInfo.mTransacts.Add(pTranArr[i2]);
														continue;
													case 2:
													case 5:
														if (pTranArr[i2].LevyID == pTranArr[i].LevyID && pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
															tInfo.mTransacts.Add(pTranArr[i2]);
														continue;
													case 3:
													case 4:
														break;
													default:
														continue;
												}

												// Reached only from case 3 or 4, because every other
												// case ends in continue.
												tInfo.mTransacts.Add(pTranArr[i2]);
											}
										}

									}
									packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, levies, levyTaxes);
									mTransactions.Add(tInfo);
								}
							}
						}

						//Funds
						levies = 0;
						levyTaxes = 0;
						// PayExpSummariseBy 1 groups payments and expenses by type, date,
						// reservation, account, contact and unit price, using the bank date for
						// payments and the capture date for expenses. 2 drops the date, 4 drops
						// the date and the price, and 0 gives one row to each remaining
						// transaction without a product or levy.
						switch (SdlCache.ActiveVenue.ConfInvoiceSetup.PayExpSummariseBy)
						{
							case 1:
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										// Operator precedence reads this as A || B || (C && D). It
										// admits every transaction when POS summarising is off,
										// every non-POS transaction, and POS payments that no row
										// holds yet.
										if ( !SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans || !(this.isPosTransaction(pTranArr[i])) || (pTranArr[i].PaymentTypeID > 0) && !transactionExist(pTranArr[i].TransactionID))
										{
											// paymentExist compares against each existing row's
											// mBankDate, which packDispInfo takes from the row's
											// first member.
											if (pTranArr[i].PaymentTypeID > 0 && !paymentExist(pTranArr[i].PaymentTypeID, pTranArr[i].PackageID, pTranArr[i].BankDate, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice))
											{
												tInfo.mTransacts = new List<SdhTransaction>();
												for (int i2 = i; i2 < pTranArr.Count; i2++)
												{
													if (!alreadyPacked(pTranArr[i2].TransactionID) && (!SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans || !(this.isPosTransaction(pTranArr[i2])) || (pTranArr[i2].PaymentTypeID > 0) && !transactionExist(pTranArr[i2].TransactionID)))
													{
														if (pTranArr[i2].PaymentTypeID == pTranArr[i].PaymentTypeID)
														{
															if (pTranArr[i2].BankDate.Date == pTranArr[i].BankDate.Date && this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID && pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
															{
																tInfo.mTransacts.Add(pTranArr[i2]);
															}
														}
													}
												}
												packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, 0, 0);
												mTransactions.Add(tInfo);
											}

											// Expenses are matched on the capture date rather than
											// the bank date.
											if (pTranArr[i].ExpenseTypeID > 0 && !expenseExist(pTranArr[i].ExpenseTypeID, pTranArr[i].PackageID, pTranArr[i].DateCreated, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice))
											{
												// An expense of type 2 with a zero amount gets no
												// row.
												if (pTranArr[i].ExpenseTypeID != 2 || pTranArr[i].Amount != 0)
												{
													tInfo.mTransacts = new List<SdhTransaction>();
													for (int i2 = i; i2 < pTranArr.Count; i2++)
													{
														// Unlike the payment scan, this scan never collects
														// POS expenses while POS summarising is on.
														if (!alreadyPacked(pTranArr[i2].TransactionID) && (!SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans || !(this.isPosTransaction(pTranArr[i2]))))
														{
															if (pTranArr[i2].ExpenseTypeID == pTranArr[i].ExpenseTypeID)
															{
																if (pTranArr[i2].DateCreated.Date == pTranArr[i].DateCreated.Date && this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID && pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
																{
																	tInfo.mTransacts.Add(pTranArr[i2]);
																}
															}
														}
													}
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, 0, 0);
													mTransactions.Add(tInfo);
												}
											}
										}
									}
								}
								break;
							// As case 1 but without any date, so one row per type, reservation,
							// account, contact and unit price.
							case 2:
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										if (!SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans || !(this.isPosTransaction(pTranArr[i])) || (pTranArr[i].PaymentTypeID > 0) && !transactionExist(pTranArr[i].TransactionID))
										{
											// The six-argument paymentExist compares the amount
											// but not the date.
											if (pTranArr[i].PaymentTypeID > 0 && !paymentExist(pTranArr[i].PaymentTypeID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice))
											{
												tInfo.mTransacts = new List<SdhTransaction>();
												for (int i2 = i; i2 < pTranArr.Count; i2++)
												{
													if (!alreadyPacked(pTranArr[i2].TransactionID) && (!SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans || !(this.isPosTransaction(pTranArr[i2])) || (pTranArr[i2].PaymentTypeID > 0) && !transactionExist(pTranArr[i2].TransactionID)))
													{
														if (pTranArr[i2].PaymentTypeID == pTranArr[i].PaymentTypeID)
														{
															if (this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID && pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
															{
																tInfo.mTransacts.Add(pTranArr[i2]);
															}
														}
													}
												}
												packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, 0, 0);
												mTransactions.Add(tInfo);
											}

											if (pTranArr[i].ExpenseTypeID > 0 && !expenseExist(pTranArr[i].ExpenseTypeID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice))
											{
												if (pTranArr[i].ExpenseTypeID != 2 || pTranArr[i].Amount != 0)
												{
													tInfo.mTransacts = new List<SdhTransaction>();
													for (int i2 = i; i2 < pTranArr.Count; i2++)
													{
														if (!alreadyPacked(pTranArr[i2].TransactionID) && (!SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans || !(this.isPosTransaction(pTranArr[i2]))))
														{
															if (pTranArr[i2].ExpenseTypeID == pTranArr[i].ExpenseTypeID)
															{
																if (this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID && pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
																{
																	tInfo.mTransacts.Add(pTranArr[i2]);
																}
															}
														}
													}
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, 0, 0);
													mTransactions.Add(tInfo);
												}
											}
										}
									}
								}
								break;
							// Drops both the date and the unit price, so all payments of one type
							// for the same reservation, account and contact share a row.
							case 4:
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										if (!SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans || !(this.isPosTransaction(pTranArr[i])) || (pTranArr[i].PaymentTypeID > 0) && !transactionExist(pTranArr[i].TransactionID))
										{
											// The five-argument paymentExist compares neither the
											// date nor the amount.
											if (pTranArr[i].PaymentTypeID > 0 && !paymentExist(pTranArr[i].PaymentTypeID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID))
											{
												tInfo.mTransacts = new List<SdhTransaction>();
												for (int i2 = i; i2 < pTranArr.Count; i2++)
												{
													if (!alreadyPacked(pTranArr[i2].TransactionID) && (!SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans || !(this.isPosTransaction(pTranArr[i2])) || (pTranArr[i2].PaymentTypeID > 0) && !transactionExist(pTranArr[i2].TransactionID)))
													{
														if (pTranArr[i2].PaymentTypeID == pTranArr[i].PaymentTypeID)
														{
															if (this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
															{
																tInfo.mTransacts.Add(pTranArr[i2]);
															}
														}
													}
												}
												packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, 0, 0);
												mTransactions.Add(tInfo);
											}

											if (pTranArr[i].ExpenseTypeID > 0 && !expenseExist(pTranArr[i].ExpenseTypeID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID))
											{
												if (pTranArr[i].ExpenseTypeID != 2 || pTranArr[i].Amount != 0)
												{
													tInfo.mTransacts = new List<SdhTransaction>();
													for (int i2 = i; i2 < pTranArr.Count; i2++)
													{
														if (!alreadyPacked(pTranArr[i2].TransactionID) && (!SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans || !(this.isPosTransaction(pTranArr[i2]))))
														{
															if (pTranArr[i2].ExpenseTypeID == pTranArr[i].ExpenseTypeID)
															{
																if (this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
																{
																	tInfo.mTransacts.Add(pTranArr[i2]);
																}
															}
														}
													}
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, 0, 0);
													mTransactions.Add(tInfo);
												}
											}
										}
									}
								}
								break;
							// One row per remaining funds transaction, with no grouping.
							case 0:
								for (int i = 0; i < pTranArr.Count; i++)
								{
									if (!alreadyPacked(pTranArr[i].TransactionID))
									{
										// No transactionExist test is needed here, because
										// alreadyPacked has already searched the same rows.
										if (!SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans || !(this.isPosTransaction(pTranArr[i])) || pTranArr[i].PaymentTypeID > 0)
										{
											// Products and levies belong to the earlier passes;
											// only transactions with neither a product nor a levy
											// remain here.
											if (pTranArr[i].ProductID <= 0 && pTranArr[i].LevyID <= 0)
											{
												if (pTranArr[i].ExpenseTypeID != 2 || pTranArr[i].Amount != 0)
												{
													tInfo.mTransacts = new List<SdhTransaction>(1);
													tInfo.mTransacts.Add(pTranArr[i]);
													packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, 0, 0);
													mTransactions.Add(tInfo);
												}
											}
										}
									}
								}
								break;
						}
					}
					break;
				// Summary view: packages and POS tables first, then one row per product, levy,
				// payment and expense key, ignoring dates. Of the summarise settings, only
				// SummarisePOSTrans is read.
				case Enums.TransactionViewConsts.Summary:
					{
						//packages and POS tables first
						for (int i = 0; i < pTranArr.Count; i++)
						{
							// Each unpacked package transaction seeds a row of all transactions
							// with the same PackageID, reservation, account and contact.
							// packDispInfo is told it is a package, so the quantity comes from
							// getPackageCount.
							if (SdhRateNames.IsPackage(pTranArr[i].PackageID) && !this.alreadyPacked(pTranArr[i].TransactionID))
							{
								tInfo.mTransacts = new List<SdhTransaction>();
								for (int i2 = i; i2 < pTranArr.Count; i2++)
								{
									if (pTranArr[i2].PackageID == pTranArr[i].PackageID
										&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
									{
										tInfo.mTransacts.Add(pTranArr[i2]);
									}
								}
								packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, true, 0, 0);
								mTransactions.Add(tInfo);
							}
							else if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]) && !this.alreadyPacked(pTranArr[i].TransactionID) && !SdhRateNames.IsPackage(pTranArr[i].PackageID))
							{
								SdhTransaction current = pTranArr[i];
								// A POS payment seeds a table row only when no unpacked
								// non-payment POS transaction shares its tab or receipt. Otherwise
								// the row is left for that charge to seed when the loop reaches
								// it, so the row's payment and receipt fields come from a charge.
								if (current.PaymentTypeID <= 0 || !pTranArr.Exists(T => matchingPOSTrans(T, current) && T.PaymentTypeID <= 0 && T.TransactionID != current.TransactionID && !alreadyPacked(T.TransactionID)))
								{
									tInfo.mTransacts = new List<SdhTransaction>();
									for (int i2 = i; i2 < pTranArr.Count; i2++)
									{
										if (!SdhRateNames.IsPackage(pTranArr[i2].PackageID) && matchingPOSTrans(pTranArr[i2], pTranArr[i])
											&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
										{
											tInfo.mTransacts.Add(pTranArr[i2]);
										}
									}
									packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, 0, 0);
									mTransactions.Add(tInfo);
								}
							}
						}

						//everything that is not in a package
						for (int i = 0; i < pTranArr.Count; i++)
						{
							// Second Summary pass: package transactions and summarised POS
							// transactions are skipped because the first pass covered them. One
							// transaction can open up to four rows here, for product, levy,
							// payment and expense, each guarded by its own exist check rather than
							// by alreadyPacked.
							if (SdhRateNames.IsPackage(pTranArr[i].PackageID))
								continue;

							if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i]))
								continue;

							// Product rows key on product ID, reservation, account, contact and
							// unit price, without date. For example, two nights at 120 and one
							// night at 150 give two rows.
							if (pTranArr[i].ProductID > 0 && !productExist(pTranArr[i].ProductID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice, pTranArr[i].OriginalReservationID, pTranArr[i].IsQoute))
							{
								tInfo.mTransacts = new List<SdhTransaction>();
								for (int i2 = i; i2 < pTranArr.Count; i2++)
								{
									if (SdhRateNames.IsPackage(pTranArr[i2].PackageID))
										continue;
									if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
										continue;

									if (pTranArr[i2].ProductID == pTranArr[i].ProductID && this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID && pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
										tInfo.mTransacts.Add(pTranArr[i2]);
								}
								packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, 0, 0);
								mTransactions.Add(tInfo);
							}

							// Levy rows key on levy ID, reservation, account, contact and unit
							// price, again without date.
							if (pTranArr[i].LevyID > 0 && !levyExist(pTranArr[i].LevyID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice, pTranArr[i].OriginalReservationID, pTranArr[i].IsQoute))
							{
								tInfo.mTransacts = new List<SdhTransaction>();
								for (int i2 = i; i2 < pTranArr.Count; i2++)
								{
									if (SdhRateNames.IsPackage(pTranArr[i2].PackageID))
										continue;
									if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
										continue;

									if (pTranArr[i2].LevyID == pTranArr[i].LevyID && this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID && pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
										tInfo.mTransacts.Add(pTranArr[i2]);
								}
								packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, 0, 0);
								mTransactions.Add(tInfo);
							}

							// Payment rows key on payment type, reservation, account, contact and
							// unit price.
							if (pTranArr[i].PaymentTypeID > 0 && !paymentExist(pTranArr[i].PaymentTypeID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice))
							{
								tInfo.mTransacts = new List<SdhTransaction>();
								for (int i2 = i; i2 < pTranArr.Count; i2++)
								{
									if (SdhRateNames.IsPackage(pTranArr[i2].PackageID))
										continue;
									if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
										continue;

									if (pTranArr[i2].PaymentTypeID == pTranArr[i].PaymentTypeID && this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID && pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
										tInfo.mTransacts.Add(pTranArr[i2]);
								}
								packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, 0, 0);
								mTransactions.Add(tInfo);
							}

							// Expense rows key on expense type, reservation, account, contact and
							// unit price; unlike the Invoice view, zero-amount expenses are kept.
							if (pTranArr[i].ExpenseTypeID > 0 && !expenseExist(pTranArr[i].ExpenseTypeID, pTranArr[i].PackageID, pTranArr[i].ReservationID, pTranArr[i].AccountID, pTranArr[i].ContactID, pTranArr[i].UnitPrice))
							{
								tInfo.mTransacts = new List<SdhTransaction>();
								for (int i2 = i; i2 < pTranArr.Count; i2++)
								{
									if (SdhRateNames.IsPackage(pTranArr[i2].PackageID))
										continue;
									if (SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && this.isPosTransaction(pTranArr[i2]))
										continue;

									if (pTranArr[i2].ExpenseTypeID == pTranArr[i].ExpenseTypeID && this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID && pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
										tInfo.mTransacts.Add(pTranArr[i2]);
								}
								packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, 0, 0);
								mTransactions.Add(tInfo);
							}
						}
					}
					break;
			}

			// Sorting runs once, after every pass, because the passes depend on the rows staying
			// in the order they were added.
			if (mDoSort)
			{
				SdhTransactionLayoutSorter TransLayoutSorter = new SdhTransactionLayoutSorter();
				TransLayoutSorter.DoSorting(ref mTransactions);
			}
		}

		/// <summary>
		/// Looks for tranID in pTransacts when a list is given, otherwise in every row of
		/// mTransactions. Unlike alreadyPacked, it ignores mPackedLeviesNewDisplay and does not
		/// throw on -1.
		/// </summary>
		private bool transactionExist(int tranID, List<SdhTransaction> pTransacts = null)
		{
			if ( pTransacts != null )
			{
				foreach (SdhTransaction trans in pTransacts)
				{
					if (trans.TransactionID == tranID)
						return true;
				}
			}
			else
			{
				foreach (SdhTransaction.sTransDispInfo pTranDispInfo in mTransactions)
				{
					foreach (SdhTransaction trans in pTranDispInfo.mTransacts)
					{
						if (trans.TransactionID == tranID)
							return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// A transaction counts as POS when it has a positive tab ID or a non-empty receipt.
		/// </summary>
		private bool isPosTransaction(SdhTransaction pTran)
		{
			return pTran.PosTabID > 0 || !String.IsNullOrEmpty(pTran.POSReceipt);
		}

		/// <summary>
		/// Both transactions must be POS. They match on a shared positive tab ID or, failing that,
		/// on identical non-empty receipt text, compared ordinally. For example, tab 7 with receipt
		/// 'A' and tab 0 with receipt 'A' match through the receipt.
		/// </summary>
		private bool matchingPOSTrans(SdhTransaction pTran1, SdhTransaction pTran2)
		{
			if ((isPosTransaction(pTran1) == false) || (isPosTransaction(pTran2) == false))
				return false;

			if (matchingPosTabID(pTran1, pTran2))
				return true;
			if (matchingPOSReceipt(pTran1, pTran2))
				return true;

			return false;
		}

		/// <summary>
		/// Zero or negative tab IDs never match, even when they are equal.
		/// </summary>
		private bool matchingPosTabID(SdhTransaction pTran1, SdhTransaction pTran2)
		{
			if ( pTran1.PosTabID <= 0 || pTran2.PosTabID <= 0 )
				return false;

			return pTran1.PosTabID == pTran2.PosTabID;
		}

		/// <summary>
		/// String.Equals compares ordinally, so receipts that differ only in case are different
		/// tables.
		/// </summary>
		private bool matchingPOSReceipt(SdhTransaction pTran1, SdhTransaction pTran2)
		{
			if ( String.IsNullOrEmpty(pTran1.POSReceipt) || String.IsNullOrEmpty(pTran2.POSReceipt) )
				return false;

			return String.Equals(pTran1.POSReceipt, pTran2.POSReceipt);
		}

		/// <summary>
		/// Applies only when both conference and accommodation packages are summarised and both
		/// package summarise settings are 0. It then builds one row per package, reservation,
		/// account and contact, and returns true so initialize skips the separate package passes.
		/// Otherwise it returns false and changes nothing.
		/// </summary>
		private bool summarseToSinglePackages(List<SdhTransaction> pTranArr)
		{
			if (!(SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages
				&& SdlCache.ActiveVenue.ConfInvoiceSetup.ConfPackagesSummariseBy == 0 && SdlCache.ActiveVenue.ConfInvoiceSetup.AccomPackagesSummariseBy == 0))
				return false; //does not meet summary to package requirements

			var pLevies = decimal.Zero;
			var pLevyTaxes = decimal.Zero;
			for (int i = 0; i < pTranArr.Count; i++)
			{
				// A new holder for each iteration, so a seed that is skipped leaves nothing
				// behind.
				var tInfo = new SdhTransaction.sTransDispInfo();
				tInfo.mTransacts = new List<SdhTransaction>();

				// Under the new levy display a levy never seeds a package row; its amount reaches
				// the row through getTotalLevies instead.
				if ((newLevyDisplay()) && (pTranArr[i].LevyID > 0)) continue;

				if (SdhRateNames.IsPackage(pTranArr[i].PackageID) && !this.alreadyPacked(pTranArr[i].TransactionID))
				{
					//packages with no levy split
					if (!newLevyDisplay() && SdlCache.ActiveVenue.ConfInvoiceSetup.ConfPackagesExclLevy && pTranArr[i].LevyID > 0)
					{
						// Old display with ConfPackagesExclLevy set: a levy inside a package seeds
						// a row holding that levy within the same package, which keeps levies
						// apart from the package row.
						for (int i2 = i; i2 < pTranArr.Count; i2++)
						{
							if (pTranArr[i2].PackageID == pTranArr[i].PackageID
								&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID
								&& pTranArr[i2].LevyID == pTranArr[i].LevyID)
							{
								tInfo.mTransacts.Add(pTranArr[i2]);
							}
						}

						//dont add empty trinfo's
						if (tInfo.mTransacts.Count < 1) continue;

						packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, pLevies, pLevyTaxes);
						mTransactions.Add(tInfo);

					}
					else
					{
						//packages with levies split
						pLevyTaxes = pLevies = decimal.Zero;

						// Package row: under the new display, non-levy members are collected and
						// their levies summed into pLevies. Under the old display, every member is
						// collected, except that levies are left out when ConfPackagesExclLevy is
						// set. The totals are reset first so they do not carry over from the
						// previous package.
						for (int i2 = i; i2 < pTranArr.Count; i2++)
						{
							if (!newLevyDisplay() || pTranArr[i2].LevyID <= 0)
							{
								if (pTranArr[i2].PackageID == pTranArr[i].PackageID
									&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
								{

									if (newLevyDisplay())
										getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref pLevies, ref pLevyTaxes);
									else
										if (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfPackagesExclLevy && pTranArr[i2].LevyID > 0) continue;

									tInfo.mTransacts.Add(pTranArr[i2]);
								}
							}
						}

						//dont add empty trinfo's
						if (tInfo.mTransacts.Count < 1) continue;

						// pIsPackage set to true makes packDispInfo name the row after the package
						// and count the quantity with getPackageCount.
						packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, true, pLevies, pLevyTaxes);
						mTransactions.Add(tInfo);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Groups package transactions whose original reservation includes a conference product,
		/// using ConfPackagesSummariseBy: 6 groups by the same date, 1 by the same date and unit
		/// price, 3 by the same original reservation, and any other value takes the whole package.
		/// Rows go straight into mTransactions.
		/// </summary>
		private void summarseConfPackages(List<SdhTransaction> pTranArr)
		{
			// tInfo is reused; its mTransacts is replaced at the start of every iteration before
			// anything is collected.
			var tInfo = new SdhTransaction.sTransDispInfo();

			//packages are summarised.
			if (!SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages)
				return;

			// From here on, pTranArr is the filtered package list, so the forward scans and
			// getTotalLevies see only those transactions.
			pTranArr = getPackageTransactions(pTranArr, true);
			var pLevies = decimal.Zero;
			var pLevyTaxes = decimal.Zero;
			for (int i = 0; i < pTranArr.Count; i++)
			{
				tInfo.mTransacts = new List<SdhTransaction>();

				if ((newLevyDisplay()) && (pTranArr[i].LevyID > 0)) continue;

				if (SdhRateNames.IsPackage(pTranArr[i].PackageID) && !this.alreadyPacked(pTranArr[i].TransactionID))
				{
					//packages with no levy split
					if (!newLevyDisplay() && SdlCache.ActiveVenue.ConfInvoiceSetup.ConfPackagesExclLevy && pTranArr[i].LevyID > 0)
					{

						for (int i2 = i; i2 < pTranArr.Count; i2++)
						{
							if (pTranArr[i2].PackageID == pTranArr[i].PackageID
								&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
							{
								// For levy rows the chosen setting adds its own condition on top
								// of the same levy ID, package, reservation, account and contact.
								switch (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfPackagesSummariseBy)
								{
									case 6:
										if (pTranArr[i2].LevyID == pTranArr[i].LevyID && pTranArr[i2].DateEffective.Date == pTranArr[i].DateEffective.Date)
											tInfo.mTransacts.Add(pTranArr[i2]);
										break;
									case 1:
										if (pTranArr[i2].LevyID == pTranArr[i].LevyID && pTranArr[i2].DateEffective.Date == pTranArr[i].DateEffective.Date && pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
											tInfo.mTransacts.Add(pTranArr[i2]);
										break;
									case 3:
										if (pTranArr[i2].LevyID == pTranArr[i].LevyID && pTranArr[i2].OriginalReservationID == pTranArr[i].OriginalReservationID)
											tInfo.mTransacts.Add(pTranArr[i2]);
										break;
									default:
										if (pTranArr[i2].LevyID == pTranArr[i].LevyID)
											tInfo.mTransacts.Add(pTranArr[i2]);
										break;
								}
							}
						}

						//dont add empty trinfo's
						if (tInfo.mTransacts.Count >= 1)
						{
							packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, pLevies, pLevyTaxes);
							mTransactions.Add(tInfo);
						}
					}
					else
					{
						//packages with levies split
						pLevyTaxes = pLevies = decimal.Zero;

						// Package rows without levy rows of their own; the setting narrows which
						// package members join the seed.
						for (int i2 = i; i2 < pTranArr.Count; i2++)
						{
							if (!newLevyDisplay() || pTranArr[i2].LevyID <= 0)
							{
								if (pTranArr[i2].PackageID == pTranArr[i].PackageID
									&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
								{
									switch (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfPackagesSummariseBy)
									{
										case 6:
											if (pTranArr[i2].DateEffective.Date == pTranArr[i].DateEffective.Date)
											{
												if (newLevyDisplay())
													getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref pLevies, ref pLevyTaxes);
												else
													if (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfPackagesExclLevy && pTranArr[i2].LevyID > 0) continue;

												tInfo.mTransacts.Add(pTranArr[i2]);
											}
											break;
										case 1:
											if (pTranArr[i2].DateEffective.Date == pTranArr[i].DateEffective.Date && pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
											{
												if (newLevyDisplay())
													getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref pLevies, ref pLevyTaxes);
												else
													if (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfPackagesExclLevy && pTranArr[i2].LevyID > 0) continue;

												tInfo.mTransacts.Add(pTranArr[i2]);
											}
											break;
										case 3:
											if (pTranArr[i2].OriginalReservationID == pTranArr[i].OriginalReservationID)
											{
												if (newLevyDisplay())
													getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref pLevies, ref pLevyTaxes);
												else
													if (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfPackagesExclLevy && pTranArr[i2].LevyID > 0) continue;

												tInfo.mTransacts.Add(pTranArr[i2]);
											}
											break;
										default:
											if (newLevyDisplay())
												getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref pLevies, ref pLevyTaxes);
											else
												if (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfPackagesExclLevy && pTranArr[i2].LevyID > 0) continue;

											tInfo.mTransacts.Add(pTranArr[i2]);
											break;
									}
								}
							}
						}

						//dont add empty trinfo's
						if (tInfo.mTransacts.Count >= 1)
						{
							// pIsPackage is true here, so the quantity counts packages rather than
							// the sum of the members' quantities.
							packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, true, pLevies, pLevyTaxes);
							mTransactions.Add(tInfo);
						}
					}
				}
			}
		}

		/// <summary>
		/// Works the same way as summarseConfPackages, but for packages whose original reservation
		/// includes an accommodation product, using AccomPackagesSummariseBy and
		/// AccomPackagesExclLevy.
		/// </summary>
		private void summarseAccommPackages(List<SdhTransaction> pTranArr)
		{
			var tInfo = new SdhTransaction.sTransDispInfo();

			//Packages are summarised
			if (!SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages)
				return;

			// Filters to package transactions whose original reservation includes an accommodation
			// product; one that also includes a conference product may already be packed by the
			// conference pass.
			pTranArr = getPackageTransactions(pTranArr, false);
			var pLevies = decimal.Zero;
			var pLevyTaxes = decimal.Zero;
			for (int i = 0; i < pTranArr.Count; i++)
			{
				tInfo.mTransacts = new List<SdhTransaction>();

				if ((newLevyDisplay()) && (pTranArr[i].LevyID > 0)) continue;

				if (SdhRateNames.IsPackage(pTranArr[i].PackageID) && !this.alreadyPacked(pTranArr[i].TransactionID))
				{
					//packages with no levy split
					if (!newLevyDisplay() && SdlCache.ActiveVenue.ConfInvoiceSetup.AccomPackagesExclLevy && pTranArr[i].LevyID > 0)
					{
						for (int i2 = i; i2 < pTranArr.Count; i2++)
						{
							if (pTranArr[i2].PackageID == pTranArr[i].PackageID
								&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
							{
								switch (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomPackagesSummariseBy)
								{
									case 6:
										if (pTranArr[i2].LevyID == pTranArr[i].LevyID && pTranArr[i2].DateEffective.Date == pTranArr[i].DateEffective.Date)
											tInfo.mTransacts.Add( pTranArr[i2] );
										break;
									case 1:
										if (pTranArr[i2].LevyID == pTranArr[i].LevyID && pTranArr[i2].DateEffective.Date == pTranArr[i].DateEffective.Date && pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
											tInfo.mTransacts.Add( pTranArr[i2] );
										break;
									case 3:
										if (pTranArr[i2].LevyID == pTranArr[i].LevyID && pTranArr[i2].OriginalReservationID == pTranArr[i].OriginalReservationID)
											tInfo.mTransacts.Add( pTranArr[i2] );
										break;
									default:
										if (pTranArr[i2].LevyID == pTranArr[i].LevyID)
											tInfo.mTransacts.Add( pTranArr[i2] );
										break;
								}
							}
						}

						//dont add empty trinfo's
						if (tInfo.mTransacts.Count >= 1)
						{
							packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, false, pLevies, pLevyTaxes);
							mTransactions.Add(tInfo);

						}
					}
					else
					{
						//packages with levies split
						pLevyTaxes = pLevies = decimal.Zero;

						for (int i2 = i; i2 < pTranArr.Count; i2++)
						{
							if (!newLevyDisplay() || pTranArr[i2].LevyID <= 0)
							{
								if (pTranArr[i2].PackageID == pTranArr[i].PackageID
									&& this.checkReservationID(pTranArr[i2], pTranArr[i].ReservationID) && pTranArr[i2].AccountID == pTranArr[i].AccountID && pTranArr[i2].ContactID == pTranArr[i].ContactID)
								{
									switch (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomPackagesSummariseBy)
									{
										case 6:
											if (pTranArr[i2].DateEffective.Date == pTranArr[i].DateEffective.Date)
											{
												if (newLevyDisplay())
													getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref pLevies, ref pLevyTaxes);
												else
													if (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomPackagesExclLevy && pTranArr[i2].LevyID > 0) continue;

												tInfo.mTransacts.Add(pTranArr[i2]);
											}
											break;
										case 1:
											if (pTranArr[i2].DateEffective.Date == pTranArr[i].DateEffective.Date && pTranArr[i2].UnitPrice == pTranArr[i].UnitPrice)
											{
												if (newLevyDisplay())
													getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref pLevies, ref pLevyTaxes);
												else
													if (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomPackagesExclLevy && pTranArr[i2].LevyID > 0) continue;

												tInfo.mTransacts.Add(pTranArr[i2]);
											}
											break;
										case 3:
											if (pTranArr[i2].OriginalReservationID == pTranArr[i].OriginalReservationID)
											{
												if (newLevyDisplay())
													getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref pLevies, ref pLevyTaxes);
												else
													if (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomPackagesExclLevy && pTranArr[i2].LevyID > 0) continue;

												tInfo.mTransacts.Add(pTranArr[i2]);
											}
											break;
										default:
											if (newLevyDisplay())
												getTotalLevies(pTranArr[i2].TransactionID, pTranArr, ref pLevies, ref pLevyTaxes);
											else
												if (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomPackagesExclLevy && pTranArr[i2].LevyID > 0) continue;

											tInfo.mTransacts.Add(pTranArr[i2]);
											break;
									}
								}
							}
						}

						//dont add empty trinfo's
						if (tInfo.mTransacts.Count >= 1)
						{
							packDispInfo(out tInfo, pTranArr[i], tInfo.mTransacts, true, pLevies, pLevyTaxes);
							mTransactions.Add(tInfo);
						}
					}
				}
			}
		}

		/// <summary>
		/// Keeps, in order, the transactions with a positive PackageID that SdhRateNames.IsPackage
		/// accepts and a positive OriginalReservationID, whose original reservation lists at least
		/// one conference product (pForConference true) or accommodation product (false).
		/// </summary>
		private List<SdhTransaction> getPackageTransactions(List<SdhTransaction> pTranArr, bool pForConference)
		{
			var newTranArr = new List<SdhTransaction>();
			List<int> lstProdID = null;
			//find all trans with the the package id, addd to lst.
			for (int i = 0; i < pTranArr.Count; i++)
			{
				if ((pTranArr[i].PackageID > 0) && SdhRateNames.IsPackage(pTranArr[i].PackageID) && pTranArr[i].OriginalReservationID > 0)
				{
					// The product list is fetched again for each transaction; a reservation
					// holding both kinds qualifies for both lists.
					lstProdID = SdhReservation.GetProductID(pTranArr[i].OriginalReservationID, pTranArr[i].IsQoute);
					if (!SdlCache.ListIsNullOrEmpty<int>(lstProdID))
					{
						for (int l = 0; l < lstProdID.Count; l++)
						{
							if (pForConference)
							{
								if (SdhProducts.IsConference(lstProdID[l]))
								{
									newTranArr.Add(pTranArr[i]);
									break;
								}
							}
							else
							{
								if (SdhProducts.IsAccommodation(lstProdID[l]))
								{
									newTranArr.Add(pTranArr[i]);
									break;
								}
							}
						}

					}
				}
			}
			return newTranArr;
		}

		/// <summary>
		/// Builds one row from a seed transaction and its group. Identifiers come from the seed and
		/// dates from the first member, amounts and tax are summed over the group, and user,
		/// invoice and receipt text become 'n/a' where members disagree. pLevies and pLevyTaxes are
		/// stored unchanged. It returns early for POS table rows and for rate-name descriptions.
		/// </summary>
		private void packDispInfo(out SdhTransaction.sTransDispInfo pTranDispInfo, SdhTransaction pTransaction, List<SdhTransaction> pTransacts, bool pIsPackage, decimal pLevies, decimal pLevyTaxes)
		{
			SdhProduct product = null;
			// The product is looked up once and reused for the name, the type flag and the
			// descriptions; it stays null when ProductID is zero or below.
			if (pTransaction.ProductID > 0) product = SdhProducts.GetProduct(pTransaction.ProductID);

			pTranDispInfo = new SdhTransaction.sTransDispInfo();
			pTranDispInfo.mTransacts = pTransacts;
			pTranDispInfo.mLevies = pLevies;
			pTranDispInfo.mLevyTaxes = pLevyTaxes;
			pTranDispInfo.mCategoryID = pTransaction.CategoryID;
			pTranDispInfo.mTransactionID = pTransaction.TransactionID;
			pTranDispInfo.mProductID = pTransaction.ProductID;
			pTranDispInfo.mLevyID = pTransaction.LevyID;
			pTranDispInfo.mPaymentTypeID = pTransaction.PaymentTypeID;
			pTranDispInfo.mExpenseTypeID = pTransaction.ExpenseTypeID;
			pTranDispInfo.mPackageID = pTransaction.PackageID;
			pTranDispInfo.mRateNameID = pTransaction.RateNameID;
			// mIsNonAccom is 1 for rows without a product or with a non-accommodation product
			// type, and 0 otherwise; for example, a room product gives 0 and a payment row gives
			// 1.
			pTranDispInfo.mIsNonAccom = product != null && product.ProductID > 0 ? SdlCache.IsTypeNonAccommodation(product.ProductTypeID) ? 1 : 0 : 1;
			// Dates come from the first grouped transaction when the group has one, otherwise from
			// the seed itself.
			if (pTransacts != null && pTransacts.Count > 0)
			{
				SdhTransaction temp = pTransacts[0];
				pTranDispInfo.mDateEffective = temp.DateEffective.Date;
				pTranDispInfo.mDateCapture = temp.DateCreated.Date;
				pTranDispInfo.mBankDate = temp.BankDate.Date;
				pTranDispInfo.mBankDateShort = temp.BankDate.ToShortDateString();
				pTranDispInfo.mBankDateLong = temp.BankDate.ToString("dd MMMM yyyy");
			}
			else
			{
				pTranDispInfo.mDateEffective = pTransaction.DateEffective.Date;
				pTranDispInfo.mDateCapture = pTransaction.DateCreated.Date;
				pTranDispInfo.mBankDate = pTransaction.BankDate.Date;
				pTranDispInfo.mBankDateShort = pTransaction.BankDate.ToShortDateString();
				pTranDispInfo.mBankDateLong = pTransaction.BankDate.ToString("dd MMMM yyyy");
			}
			pTranDispInfo.mDateEffectiveShort = pTranDispInfo.mDateEffective.ToShortDateString();
			pTranDispInfo.mDateEffectiveLong = pTranDispInfo.mDateEffective.ToString("dd MMMM yyyy");
			pTranDispInfo.mDateCaptureShort = pTranDispInfo.mDateCapture.ToShortDateString();
			pTranDispInfo.mDateCaptureLong = pTranDispInfo.mDateCapture.ToString("dd MMMM yyyy");

			// Room text is 'n/a' for a conference-room booking and empty for cash sales. When a
			// ConfResID exists, it is the product of the transaction's original reservation within
			// the group; otherwise it is the name of the booked product.
			if (mConference.IsConfRoom)
			{
				pTranDispInfo.mRoom = "n/a";
			}
			else if (pTransaction.IsCashSale)
			{
				pTranDispInfo.mRoom = "";
			}
			else if (mConference.ConfResID > 0)
			{
				pTranDispInfo.mRoom = getRoomName(mGroupDetails, pTransaction);
			}
			else
			{
				pTranDispInfo.mRoom = SdhProducts.GetProductName(mConference.ProductID);
			}
			
			// The invoice number is shown as text, or 'Not Invoiced' when InvoiceID is zero or
			// below.
			if( pTransaction.InvoiceID > 0 )
			{
				pTranDispInfo.mInvoice = pTransaction.InvoiceID.ToString();
			}
			else
			{
				pTranDispInfo.mInvoice = "Not Invoiced";
			}
			
			pTranDispInfo.mOriginalReservationID = pTransaction.OriginalReservationID;
			// When the transaction's ConfResID equals this reservation's ReservationID, the row
			// reports that ID; otherwise it reports the transaction's own ReservationID. The
			// *Exist searches compare against this value.
			if (pTransaction.ConfResID > 0 && mConference.ReservationID == pTransaction.ConfResID)
				pTranDispInfo.mReservationID = pTransaction.ConfResID;
			else
				pTranDispInfo.mReservationID = pTransaction.ReservationID;

			pTranDispInfo.mAccountID = pTransaction.AccountID;
			pTranDispInfo.mContactID = pTransaction.ContactID;

			// The allocated text is the account's name when an account is set, otherwise the
			// contact's display name taken from the reservation.
			if (pTransaction.AccountID > 0)
				pTranDispInfo.mAllocated = GarletorAccount.GetName(pTransaction.AccountID);
			else
				pTranDispInfo.mAllocated = mConference.GetContactDisplayName(pTransaction.ContactID);

			pTranDispInfo.mUser = SdlUsers.getUserFirstLastName(pTransaction.UserID);
			// Receipt text is the receipt number for payments that have one, 'POS - ' followed by
			// the POS receipt for POS items, and otherwise 'No Receipt'.
			pTranDispInfo.mReceipt = "No Receipt";
			if (pTransaction.PaymentTypeID > 0)
			{
				if (pTransaction.ReceiptID > 0)
				{
					pTranDispInfo.mReceipt = pTransaction.ReceiptID.ToString();
				}
			}
			else if (!String.IsNullOrEmpty(pTransaction.POSReceipt))
			{
				pTranDispInfo.mReceipt = "POS - " + pTransaction.POSReceipt;
			}

			
			pTranDispInfo.mQuantity = 0;
			pTranDispInfo.mTax = 0;
			pTranDispInfo.mAmount = 0;
			pTranDispInfo.mUnitPrice = 0;
			// Quantity, amount and tax are summed over the group; quantity is summed in a short.
			if (pTransacts != null && pTransacts.Count > 0)
			{
				short qty = 0;
				decimal amnt = 0;
				decimal tax = 0;
				foreach (SdhTransaction T in pTransacts)
				{
					qty += T.Quantity;
					amnt += T.Amount;
					tax += T.Tax1;

					// Any member with a different user, invoice or receipt turns that column into
					// 'n/a' for the whole row.
					if (T.UserID != pTransaction.UserID) pTranDispInfo.mUser = "n/a";

					if (pTransaction.InvoiceID != T.InvoiceID) pTranDispInfo.mInvoice = "n/a";

					if (pTransaction.PaymentTypeID > 0)
					{
						if (pTransaction.ReceiptID != T.ReceiptID) pTranDispInfo.mReceipt = "n/a";
					}
					else if (pTransaction.POSReceipt != T.POSReceipt)
					{
						pTranDispInfo.mReceipt = "n/a";
					}
				}
				pTranDispInfo.mTax = tax;
				pTranDispInfo.mAmount = amnt;
				// A summarised POS table counts as quantity 1 outside the Detailed view, so its
				// unit price equals its total.
				if (mTransView != Enums.TransactionViewConsts.Detailed && SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && (pTransaction.PosTabID > 0 || !String.IsNullOrEmpty(pTransaction.POSReceipt)))
				{
					pTranDispInfo.mQuantity = 1;
				}
				else
				{
					// Package rows count packages through getPackageCount rather than adding up
					// the members' quantities.
					if (pIsPackage)
						pTranDispInfo.mQuantity = getPackageCount(pTransacts);
					else
						pTranDispInfo.mQuantity = qty;
				}
					
				// The unit price is the amount per unit, rounded to two places away from zero; for
				// example, 100.00 over quantity 3 gives 33.33.
				pTranDispInfo.mUnitPrice = removeExtraDecimals(pTranDispInfo.mAmount / pTranDispInfo.mQuantity);
			}

			// The name is taken from the product, else the levy, else the payment type, else the
			// expense type, and is empty when none is set.
			if (pTransaction.ProductID > 0) pTranDispInfo.mName = product.Name;
			else if (pTransaction.LevyID > 0) pTranDispInfo.mName = SdhLevies.GetLevyName(pTransaction.LevyID);
			else if (pTransaction.PaymentTypeID > 0) pTranDispInfo.mName = SdlPaymentTypes.GetPaymentTypeName(pTransaction.PaymentTypeID);
			else if (pTransaction.ExpenseTypeID > 0) pTranDispInfo.mName = SdlExpenseTypes.GetExpenseTypeName(pTransaction.ExpenseTypeID);
			else pTranDispInfo.mName = "";
			// Summarised POS rows are named after the tab or the receipt and described as the
			// terminal name followed by that name, for example 'Bar - Table (12)'. They skip all
			// of the description logic below.
			if ((mTransView != Enums.TransactionViewConsts.Detailed) && SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans)
			{
				if (pTransaction.PosTabID > 0 || !String.IsNullOrEmpty(pTransaction.POSReceipt))
				{
					if (!pIsPackage)
					{
						if ( pTransaction.PosTabID > 0)
							pTranDispInfo.mName = "Table (" + SdhPosTab.GetName(pTransaction.PosTabID) + ")";
						else if ( !String.IsNullOrEmpty(pTransaction.POSReceipt) )
							pTranDispInfo.mName = "Table (" + pTransaction.POSReceipt + ")";

						// getPosTerminalName returns the name with ' - ' already appended, or an
						// empty string.
						pTranDispInfo.mDescription = getPosTerminalName(pTransaction.POSTerminalID) + pTranDispInfo.mName;
						return;
					}
				}
			}

			// Package rows use the package's name from SdhRateNames. On invoices with detailed
			// descriptions on, the quantity and unit price are appended, giving for example 'name
			// 3 @ ' plus the currency symbol and 100. The conference or accommodation setting
			// applies according to whether the original reservation holds a conference product.
			if (pIsPackage)
			{
				pTranDispInfo.mName = SdhRateNames.PackageName(pTransaction.PackageID, mConference.CustomRateID);
				pTranDispInfo.mDescription = pTranDispInfo.mName;
				if (tranOriginallyFromConf(pTransaction))
				{
					if (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfDetailedDesc && (mTransView == Enums.TransactionViewConsts.Invoice))
						pTranDispInfo.mDescription = pTranDispInfo.mName + " " + pTranDispInfo.mQuantity.ToString() + " @ " + SdlCache.ActiveVenue.CurrencySymbol + pTranDispInfo.mUnitPrice.ToString();
				}
				else
				{
					if (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomDetailedDesc && (mTransView == Enums.TransactionViewConsts.Invoice))
						pTranDispInfo.mDescription = pTranDispInfo.mName + " " + pTranDispInfo.mQuantity.ToString() + " @ " + SdlCache.ActiveVenue.CurrencySymbol + pTranDispInfo.mUnitPrice.ToString();
				}
			}
			else
			{
				// Non-package rows start from the transaction's comments, and the invoice rules
				// below may replace or extend that text.
				pTranDispInfo.mDescription = pTransaction.Comments;
				if (mTransView == Enums.TransactionViewConsts.Invoice)
				{
					// For conference and accommodation products on invoices, a packaged product
					// may show only its rate name and return. Otherwise the line follows the
					// type's DisplayInvoiceLineAs setting and, unless that type summarises by 3,
					// setCustomText adds guest and day counts when detailed descriptions are on.
					if (pTransaction.ProductID > 0 && !SdhProducts.IsTypeNonAccommodation(product.ProductTypeID))
					{
						if (SdhProducts.IsTypeConference(product.ProductTypeID)) //conference product
						{
							//found conf package that is a package.
							if (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfShowRateNameIfPackage && pTransaction.PackageID > 0)
							{
								pTranDispInfo.mDescription = getRateName(pTransaction);
								return;
							}

							// displayInvoiceLineAs resets the description to the comments before
							// applying the setting, so the order of these calls matters.
							this.displayInvoiceLineAs(ref pTranDispInfo, product, pTransaction, SdlCache.ActiveVenue.ConfInvoiceSetup.ConfDisplayInvoiceLineAs);

							if (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummariseBy != 3 && SdlCache.ActiveVenue.ConfInvoiceSetup.ConfDetailedDesc)
								this.setCustomText(ref pTranDispInfo, pTransaction);
						}
						else
						{
							//found conf package that is a package.
							if (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomShowRateNameIfPackage && pTransaction.PackageID > 0)
							{
								pTranDispInfo.mDescription = getRateName(pTransaction);
								return;
							}

							this.displayInvoiceLineAs(ref pTranDispInfo, product, pTransaction, SdlCache.ActiveVenue.ConfInvoiceSetup.AccomDisplayInvoiceLineAs);

							if (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummariseBy != 3 && SdlCache.ActiveVenue.ConfInvoiceSetup.AccomDetailedDesc)
								this.setCustomText(ref pTranDispInfo, pTransaction);
						}
					}
					else //non accommodation product - line product or payment type or expense type.
					{
						// Non-accommodation products, levies, payments and expenses show the rate
						// name when packaged, otherwise the matching DisplayInvoiceLineAs setting
						// is applied.
						if (SdlCache.ActiveVenue.ConfInvoiceSetup.NonAccomShowRateNameIfPackage && pTransaction.PackageID > 0)
						{
							pTranDispInfo.mDescription = getRateName(pTransaction);
						}
						else if (pTransaction.ProductID > 0 || pTransaction.LevyID > 0)
						{
							this.displayInvoiceLineAs(ref pTranDispInfo, product, pTransaction, SdlCache.ActiveVenue.ConfInvoiceSetup.NonAccomDisplayInvoiceLineAs);
						}
						else if (pTransaction.PaymentTypeID > 0 || pTransaction.ExpenseTypeID > 0)
						{
							this.displayInvoiceLineAs(ref pTranDispInfo, product, pTransaction, SdlCache.ActiveVenue.ConfInvoiceSetup.PayExpDisplayInvoiceLineAs);
						}

						if (newLevyDisplay() && pTranDispInfo.mProductID > 0)
						{
							// For example, amount 90 and levies 10 over quantity 2 append ' 2 @ ',
							// then the currency symbol and 50.00, so the shown price includes the
							// levies.
							pTranDispInfo.mDescription += " " + pTranDispInfo.mQuantity.ToString() + " @ " + SdlCache.ActiveVenue.CurrencySymbol + ((pTranDispInfo.mAmount+pTranDispInfo.mLevies) / pTranDispInfo.mQuantity).ToString("0.00");
						}
					}
				}
				else if (mTransView == Enums.TransactionViewConsts.Detailed)
				{
					// Detailed rows name only the first non-zero guest category. For example,
					// Adults 0 and Child1 2 append ' for 2 children (' followed by the venue's
					// Child1Text and ')'.
					if  (pTransaction.Adults > 0)
							pTranDispInfo.mDescription += " for " + (pTransaction.Adults == 1 ? "1 adult" : pTransaction.Adults.ToString() + " adults");
					else if (pTransaction.Child1 > 0)
							pTranDispInfo.mDescription += " for " + (pTransaction.Child1 == 1 ? "1 child" : pTransaction.Child1.ToString() + " children") + " (" + SdlCache.ActiveVenue.Child1Text + ")";
					else if (pTransaction.Child2 > 0)
							pTranDispInfo.mDescription += " for " + (pTransaction.Child2 == 1 ? "1 child" : pTransaction.Child2.ToString() + " children") + " (" + SdlCache.ActiveVenue.Child2Text + ")";
					else if (pTransaction.Child3 > 0)
							pTranDispInfo.mDescription += " for " + (pTransaction.Child3 == 1 ? "1 child" : pTransaction.Child3.ToString() + " children") + " (" + SdlCache.ActiveVenue.Child3Text + ")";
				}
			}
		}
		/// <summary>
		/// Sets mDescription, and in case 3 sometimes mName, according to the display setting,
		/// starting again from the transaction's comments. Grouped levy rows are handled first and
		/// do not use the setting.
		/// </summary>
		private void displayInvoiceLineAs(ref SdhTransaction.sTransDispInfo pTranDispInfo, SdhProduct pTranProd, SdhTransaction pTransaction, int pDisplayInvoiceLineAs)
		{
			pTranDispInfo.mDescription = pTransaction.Comments;
			// A levy row holding more than one transaction shows the levy name followed by the
			// custom description for the kind of product the levy was charged on.
			if (pTranDispInfo.mTransacts.Count > 1 && pTransaction.LevyID > 0)
			{
				// When SdhTransaction.GetProductID gives no product for the source, the comments
				// text stays and the method still returns.
				var pLevyProductID = SdhTransaction.GetProductID(pTransaction.LevySource_TransactionID);

				if (pLevyProductID > 0)
				{
					if (SdhProducts.IsNonAccommodation(pLevyProductID))
						pTranDispInfo.mDescription = pTranDispInfo.mName + " (" + SdlCache.ActiveVenue.ConfInvoiceSetup.NonAccomCustomDescription + ")";
					else if (SdhProducts.IsConference(pLevyProductID))
						pTranDispInfo.mDescription = pTranDispInfo.mName + " (" + SdlCache.ActiveVenue.ConfInvoiceSetup.ConfCustomDescription + ")";
					else
						pTranDispInfo.mDescription = pTranDispInfo.mName + " (" + SdlCache.ActiveVenue.ConfInvoiceSetup.AccomCustomDescription + ")";
				}
				return;
			}

			// Case 1 shows the payment type, expense type or product description; case 2 the
			// product type description; case 0 keeps the comments, except that grouped payments
			// show the payment type description; case 3 the venue's custom text for the product's
			// kind, which for non-accommodation products also replaces the name.
			switch (pDisplayInvoiceLineAs)
			{
				case 1: //description of the payment type
					if (pTransaction.PaymentTypeID > 0)
					{
						pTranDispInfo.mDescription = SdlPaymentTypes.GetPaymentTypeDescription(pTransaction.PaymentTypeID);
					}
					else if (pTransaction.ExpenseTypeID > 0)
					{
						pTranDispInfo.mDescription = SdlExpenseTypes.GetExpenseTypeDescription(pTransaction.ExpenseTypeID);
					}
					else if (pTransaction.ProductID > 0)
					{
						pTranDispInfo.mDescription = pTranProd.Description;
					}
					break;
				case 2: //product type description
					if (pTransaction.ProductID > 0)
					{
						pTranDispInfo.mDescription = SdhProductTypes.getDescription(pTranProd.ProductTypeID);
					}
					break;
				case 0: //product description only if product or payment type is not on a line.
					if (pTransaction.PaymentTypeID > 0 && pTranDispInfo.mTransacts.Count > 1)
					{
						pTranDispInfo.mDescription = SdlPaymentTypes.GetPaymentTypeDescription(pTransaction.PaymentTypeID);
					}
					break;
				case 3: //Nonaccom cusom descriptions
					if (pTransaction.ProductID > 0)
					{
						if (SdhProducts.IsTypeNonAccommodation(pTranProd.ProductTypeID))
							pTranDispInfo.mName = pTranDispInfo.mDescription = SdlCache.ActiveVenue.ConfInvoiceSetup.NonAccomCustomDescription;
						else if (SdhProducts.IsTypeConference(pTranProd.ProductTypeID)) //conference product
							pTranDispInfo.mDescription = SdlCache.ActiveVenue.ConfInvoiceSetup.ConfCustomDescription;
						else
							pTranDispInfo.mDescription = SdlCache.ActiveVenue.ConfInvoiceSetup.AccomCustomDescription;
					}
					break;
			}
		}

		/// <summary>
		/// Appends guest text, duration text and a per-unit price to mDescription. When the
		/// product's kind summarises by 0 or 1 (bDay), guests are summed over all members and the
		/// duration stays one. Otherwise guests are counted once per product and the duration is
		/// the number of members per product. Nothing is appended unless pax ends positive or at
		/// -2.
		/// </summary>
		private void setCustomText(ref SdhTransaction.sTransDispInfo pTranDispInfo, SdhTransaction trans)
		{
			short days = 1;
			int pax = 0;

			bool bGuests = false;
			// Conference products use ConfSummariseBy; every other product uses AccomSummariseBy.
			bool bDay = (SdhProducts.IsConference(trans.ProductID)
				? SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummariseBy == 0 || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummariseBy == 1
				: SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummariseBy == 0 || SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummariseBy == 1);

			if (bDay)
			{
				// For example, members with 2 adults, and with 3 adults plus 1 child in Child1,
				// give pax 6 and bGuests true.
				foreach (SdhTransaction T in pTranDispInfo.mTransacts)
				{
					if (T.Adults != 0)
					{
						bGuests = true;
						pax += T.Adults;
					}
					pax += T.Child1;
					pax += T.Child2;
					pax += T.Child3;
				}
			}
			else
			{
				short tempAdults = 0;
				short tempChild1 = 0;
				short tempChild2 = 0;
				short tempChild3 = 0;

				int iAdults = 0;
				int iChild1 = 0;
				int iChild2 = 0;
				int iChild3 = 0;

				// ProdList is shared by all four categories, so for each product only the first
				// non-zero category found adds to the totals; the i counters still count every
				// member with a non-zero value.
				List<int> ProdList = new List<int>();
				foreach (SdhTransaction T in pTranDispInfo.mTransacts)
				{
					if (T.Adults != 0)
					{
						bGuests = true;
						if (!ProdList.Contains(T.ProductID))
						{
							ProdList.Add(T.ProductID);
							tempAdults += T.Adults;
						}
						++iAdults;
					}
					if (T.Child1 != 0)
					{
						if (!ProdList.Contains(T.ProductID))
						{
							ProdList.Add(T.ProductID);
							tempChild1 += T.Child1;
						}
						++iChild1;
					}
					if (T.Child2 != 0)
					{
						if (!ProdList.Contains(T.ProductID))
						{
							ProdList.Add(T.ProductID);
							tempChild2 += T.Child2;
						}
						++iChild2;
					}
					if (T.Child3 != 0)
					{
						if (!ProdList.Contains(T.ProductID))
						{
							ProdList.Add(T.ProductID);
							tempChild3 += T.Child3;
						}
						++iChild3;
					}
				}

				// days is the number of members per product for the last non-empty category. For
				// example, three nightly transactions of one product with 2 adults each give
				// tempAdults 2, iAdults 3 and days 3/1 = 3, which reads ' for 2 adults for 3
				// nights' under setting 2.
				if (iAdults > 0)
				{
					if (tempAdults > 0)
						pax += tempAdults;
					else if (tempAdults < 0)
						pax = -2;	//switches between children and adults, so this is specified

					// The division is integer division, so remainders are dropped; a later
					// category with members overwrites days.
					days = (short)(iAdults / ProdList.Count);
				}
				if (iChild1 > 0)
				{
					if (tempChild1 > 0)
						pax += tempChild1;

					days = (short)(iChild1 / ProdList.Count);
				}
				if (iChild2 > 0)
				{
					if (tempChild2 > 0)
						pax += tempChild2;

					days = (short)(iChild2 / ProdList.Count);
				}
				if (iChild3 > 0)
				{
					if (tempChild3 > 0)
						pax += tempChild3;

					days = (short)(iChild3 / ProdList.Count);
				}
			}

			// Integer division can give 0, for example one member spread over two products, and
			// the text then shows one day or night.
			if (days <= 0)
				days = 1;

			// Conference products are counted in days and pax, and other products in nights and
			// guests; under settings 3 and 4 the count is generic instead of adults or children.
			if (pax == -2 || pax > 0)
			{
				if (SdhProducts.IsConference(trans.ProductID))
				{
					if (pax > 0)
					{
						if (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummariseBy == 4 || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummariseBy == 3)
						{
							pTranDispInfo.mDescription += " for " + (pax <= 1 ? "1 pax" : pax.ToString() + " pax");
						}
						else if (bGuests)
						{
							pTranDispInfo.mDescription += " for " + (pax <= 1 ? "1 adult" : pax.ToString() + " adults");
						}
						else
						{
							pTranDispInfo.mDescription += " for " + (pax <= 1 ? "1 child" : pax.ToString() + " children");
						}
					}
					pTranDispInfo.mDescription += " for " + (days <= 1 ? "1 day" : days.ToString() + " days");

				}
				else
				{
					if (pax > 0)
					{
						if (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummariseBy == 4 || SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummariseBy == 3)
						{
							pTranDispInfo.mDescription += " for " + (pax <= 1 ? "1 guest" : pax.ToString() + " guests");
						}
						else if (bGuests)
						{
							pTranDispInfo.mDescription += " for " + (pax <= 1 ? "1 adult" : pax.ToString() + " adults");
						}
						else
						{
							pTranDispInfo.mDescription += " for " + (pax <= 1 ? "1 child" : pax.ToString() + " children");
						}

					}
					pTranDispInfo.mDescription += " for " + (days <= 1 ? "1 night" : days.ToString() + " nights");
				}

				// The price is per unit: with the new levy display it is (amount + levies) /
				// quantity to two decimals, otherwise the rounded unit price. For example, amount
				// 200, levies 20 and quantity 2 give 110.00.
				pTranDispInfo.mDescription += " @ " + SdlCache.ActiveVenue.CurrencySymbol;
				if (this.newLevyDisplay())
					pTranDispInfo.mDescription += ((pTranDispInfo.mAmount + pTranDispInfo.mLevies) / pTranDispInfo.mQuantity).ToString("0.00");
				else
					pTranDispInfo.mDescription += pTranDispInfo.mUnitPrice.ToString("0.00");

			}
		}

		/// <summary>
		/// Counts packages in a group: it sums the quantities of members whose product is not
		/// non-accommodation. When that sum is 0, it uses the largest number of members sharing one
		/// ProductID, so [A, A, B] gives 2. An empty or null group gives 0.
		/// </summary>
		private short getPackageCount(List<SdhTransaction> pTransacts)
		{
			short qty = 0;

			if (pTransacts == null || pTransacts.Count <= 0) return qty;

			foreach (SdhTransaction T in pTransacts)
			{
				// Members without a product, and non-accommodation extras, do not add to the
				// package count.
				if ((T.ProductID > 0) && !SdhProducts.IsNonAccommodation(T.ProductID))
					qty += T.Quantity;
			}

			// Fallback used when no member has a product counted above.
			if (qty == 0)
			{
				short qty2 = 0;
				foreach (SdhTransaction T in pTransacts)
				{
					qty2 = 0;
					foreach (SdhTransaction T2 in pTransacts)
					{
						if (T.ProductID == T2.ProductID)
							++qty2;
					}

					if (qty2 > qty)
						qty = qty2;
				}
			}

			return qty;
		}

		/// <summary>
		/// Rounds to two places, with midpoints rounded away from zero: 2.345 becomes 2.35 and
		/// -2.345 becomes -2.35.
		/// </summary>
		private decimal removeExtraDecimals(decimal pAmount)
		{
			return decimal.Round(pAmount, 2, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Returns the name of the cached rate name whose RateNameID equals the transaction's
		/// PackageID, or an empty string when there is no package, no cache or no match.
		/// </summary>
		private string getRateName(SdhTransaction pTransaction)
		{
			string retVal = String.Empty;
			if (pTransaction.PackageID > 0)
			{
				if (SdlCache.RateNames != null)
				{
					for (int i = 0; i < SdlCache.RateNames.Count; i++)
					{
						if (SdlCache.RateNames[i].RateNameID == pTransaction.PackageID)
						{
							retVal = SdlCache.RateNames[i].Name;
							break;
						}
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Fills mGroupDetails with the ReservationID and ProductID of each active reservation in
		/// the conference group that has a ProductID. It does nothing when pConfResID is zero or
		/// below. The handler is disposed in finally whether or not the read succeeds.
		/// </summary>
		private void loadGroup(int pConfResID)
		{
			if (pConfResID <= 0) return;

			int ctr = 0;
			mGroupDetails = null;

			string cmdText;
			IDatabase mDatabase = DatabaseHandler.GetDatabaseHandler("");

			try
			{
				Structs.groupDetails groupDetails;

				// pConfResID is an int and is written into the SQL text as a number; the flag
				// comes from DatabaseHandler.SQLBoolean.
				cmdText = "SELECT ReservationID, ProductID FROM SdReservations WHERE Conf_ReservationID=" + pConfResID.ToString() + " AND ProductID IS NOT NULL AND IsActive=" + DatabaseHandler.SQLBoolean(true);
				mDatabase.CreateCommand(cmdText);
				using (IDataReader reader = mDatabase.ExecuteReader())
				{
					while (reader.Read())
					{
						// Both IDs start at -1 before SQLGetId fills them from columns 0 and 1.
						groupDetails = new Structs.groupDetails() { mResID = -1, mProductID = -1 };

						groupDetails.mResID = mDatabase.SQLGetId(reader, 0);
						groupDetails.mProductID = mDatabase.SQLGetId(reader, 1);

						addGroupDetailsToStruct(groupDetails);

						ctr++;
					}
				}
			}
			catch (Exception expl)
			{
				// Errors are rethrown as a new Exception with the same message and the original as
				// its inner exception.
				throw new Exception(expl.Message, expl);
			}
			finally
			{
				if (mDatabase != null)
					mDatabase.Dispose();
			}
		}

		/// <summary>
		/// Appends by copying into a new array one element longer, so loading n rows copies on the
		/// order of n squared elements in total.
		/// </summary>
		private void addGroupDetailsToStruct(Structs.groupDetails record)
		{
			if (mGroupDetails == null)
			{
				mGroupDetails = new Structs.groupDetails[] { record };
				return;
			}

			var filterTransactions = new Structs.groupDetails[mGroupDetails.Length + 1];
			for (int i = 0; i < mGroupDetails.Length; i++)
			{
				filterTransactions[i] = mGroupDetails[i];
			}
			filterTransactions[mGroupDetails.Length] = record;
			mGroupDetails = filterTransactions;
		}

		/// <summary>
		/// Returns the product name of the first group entry whose reservation is the transaction's
		/// OriginalReservationID, or an empty string when there is no entry or no list.
		/// </summary>
		private string getRoomName(Structs.groupDetails[] groupList, SdhTransaction tran)
		{
			if (groupList != null)
			{
				for (int i = 0; i < groupList.Length; i++)
				{
					if (tran.OriginalReservationID == groupList[i].mResID)
					{
						return SdhProducts.GetProductName(groupList[i].mProductID);
					}
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Decides whether pTran belongs with a seed whose ReservationID is resID2. When this
		/// layout has no reservation (ReservationID 0 or below), everything is accepted. For a
		/// conference, a transaction with a positive ConfResID must carry this conference's
		/// ConfResID; otherwise the plain ReservationIDs must be equal. For example, with ConfResID
		/// 40, a transaction tagged 40 matches any seed and one tagged 41 matches none.
		/// </summary>
		private bool checkReservationID(SdhTransaction pTran, int resID2)
		{

			if (this.mConference.ReservationID <= 0)
				return true;

			// On a conference, transactions without a ConfResID fall through to the plain
			// reservation comparison.
			if (this.mConference.IsConference && pTran.ConfResID > 0)
			{
				if (pTran.ConfResID == mConference.ConfResID)
					return true;
			}
			else
			{
				if (pTran.ReservationID == resID2)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the terminal's name followed by ' - ', ready to prefix a row name, or an empty
		/// string when there is no terminal ID or no name. If several rows match, the last non-null
		/// one wins. Each call opens its own database handler.
		/// </summary>
		private string getPosTerminalName(string pPOSTerminalID)
		{
			if (String.IsNullOrEmpty(pPOSTerminalID))
				return "";

			var retVal = "";
			try
			{
				using (var mDB = DatabaseHandler.GetDatabaseHandler(""))
				{
					var cmdText = "SELECT TerminalName FROM SdPosTerminals WHERE TerminalNo=" + Utils.SQLString(pPOSTerminalID, true);
					mDB.CreateCommand(cmdText);

					using (IDataReader reader = mDB.ExecuteReader())
					{
						while (reader.Read())
						{
							// A NULL name leaves the result unchanged, so the prefix is omitted.
							if (!reader.IsDBNull(0))
								retVal = reader.GetString(0) + " - ";
						}
					}

				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message, ex);
			}
			return retVal;
		}
		/// <summary>
		/// True when any member whose product SdlCache does not class as accommodation carries a
		/// positive tab; productExist uses it to ignore POS table rows when matching.
		/// </summary>
		private bool hasPosTab( SdhTransaction.sTransDispInfo TInfo )
		{
			foreach (SdhTransaction Trans in TInfo.mTransacts)
			{
				if (Trans.ProductID > 0 && !SdlCache.IsAccommodation(Trans.ProductID))
				{
					if (Trans.PosTabID > 0)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the product type category of the transaction with ID pLevySource_TransactionID,
		/// found by scanning pTranArr.
		/// </summary>
		private Enums.ProductTypeTypes levyOn(List<SdhTransaction> pTranArr, int pLevySource_TransactionID)
		{
			foreach (SdhTransaction Trans in pTranArr)
			{
				if (Trans.TransactionID == pLevySource_TransactionID)
				{
					return SdhProductTypes.getProductType(SdlCache.getProductTypeID(Trans.ProductID)).ProductTypeType;
				}
			}
			// A source that is not in the list counts as conference.
			return (Enums.ProductTypeTypes.IsConference);
		}

		/// <summary>
		/// Decides for each document type whether levies are added into their source rows.
		/// QuickQuote always does. The other listed types do when their format setting is 4, or
		/// when it is 2 and a Word template setting is 4; proformas accept either the invoice or
		/// the proforma template. Any other type returns false. SdlCache is read on every call, and
		/// this is called inside the grouping loops.
		/// </summary>
		private bool newLevyDisplay()
		{
			switch (this.mDocType)
			{
				case Enums.HTMLDocType.DepositInvoice:
					if (SdlCache.ActiveVenue.DepositFormat == 4) 
						return true;
					else if (SdlCache.ActiveVenue.DepositFormat == 2 && SdlCache.ActiveVenue.WordInvoiceTemplate == 4)
						return true;
					break;
				case Enums.HTMLDocType.QuickQuote:
					return true;
				case Enums.HTMLDocType.ProFormaInvoice:
				case Enums.HTMLDocType.CasualProFormaInvoice:
					if (SdlCache.ActiveVenue.ProformaFormat == 4)
						return true;
					else if (SdlCache.ActiveVenue.ProformaFormat == 2 &&
							(SdlCache.ActiveVenue.WordInvoiceTemplate == 4 || SdlCache.ActiveVenue.WordProformaTemplate == 4))
						return true;
					break;

				case Enums.HTMLDocType.Quotation:
					if (SdlCache.ActiveVenue.QuotationFormat == 4)
						return true;
					if (SdlCache.ActiveVenue.QuotationFormat == 2 && SdlCache.ActiveVenue.WordInvoiceTemplate == 4)
						return true;
					break;
				case Enums.HTMLDocType.TaxInvoice:
				case Enums.HTMLDocType.CasualTaxInvoice:
					if (SdlCache.ActiveVenue.InvoiceFormat == 4)
						return true;
					else if (SdlCache.ActiveVenue.InvoiceFormat == 2 && SdlCache.ActiveVenue.WordInvoiceTemplate == 4)
						return true;
					break;
				case Enums.HTMLDocType.Waitlist:
					if (SdlCache.ActiveVenue.WaitlistFormat == 4)
						return true;
					else if (SdlCache.ActiveVenue.WaitlistFormat == 2 && SdlCache.ActiveVenue.WordInvoiceTemplate == 4)
						return true;
					break;
			}

			return false;
		}

		/// <summary>
		/// Adds the Amount and Tax1 of each transaction whose LevySource_TransactionID is pTranID
		/// to the running totals and records it in mPackedLeviesNewDisplay. For example, a room
		/// with two levies of 10 and 5, taxed 1.50 and 0.75, adds 15 and 2.25.
		/// </summary>
		private void getTotalLevies(int pTranID, List<SdhTransaction> pTranArr, ref decimal pTotLevies, ref decimal pLevyTaxes)
		{
			//loop through all current tran array (pTranArr)
			//retrieving all trans that belong to pTranArr[i].tranID check its levySource_TranID
			if ((pTranArr == null) || (pTranArr.Count <= 0)) return;

			for (int j = 0; j < pTranArr.Count; j++)
			{
				if (pTranArr[j].LevySource_TransactionID == pTranID)
				{
					mPackedLeviesNewDisplay.Add(pTranArr[j]);
					pTotLevies = pTotLevies + (pTranArr[j].Amount);
					pLevyTaxes = pLevyTaxes + (pTranArr[j].Tax1);
				}
			}
		}

		/// <summary>
		/// Returns false when the product or its product type appears in
		/// SdlCache.InvoiceLayout.InvoiceLayouts, which gives that product a row per transaction.
		/// Returns true when there is no product, no type or no layout list.
		/// </summary>
		private bool mayBeSummarised(int productID)
		{
			var productTypeID = SdhProducts.GetProductTypeID(productID);

			//if it on the invoice layout
			if (productID <= 0 || productTypeID <= 0)
				return true;

			if (SdlCache.InvoiceLayout.InvoiceLayouts == null)
				return true;

			// The first layout row that matches either the product ID or the product type decides
			// the result.
			foreach (var row in SdlCache.InvoiceLayout.InvoiceLayouts)
			{
				if (productID == row.mProductID)
					return false;

				if (productTypeID == row.mProductTypeID)
					return false;
			}
			return true;
		}
		/// <summary>
		/// Tells whether the transaction's original reservation includes a conference product.
		/// </summary>
		private bool tranOriginallyFromConf(SdhTransaction pTran)
		{
			return this.tranOriginallyFromConf(pTran.OriginalReservationID, pTran.IsQoute);
		}

		/// <summary>
		/// True when any product on the original reservation or quote is a conference product;
		/// false for an ID of zero or below or an empty product list.
		/// </summary>
		private bool tranOriginallyFromConf(int pOriginalReservationID, bool pIsQoute)
		{
			bool forConfRoom = false;

			if (pOriginalReservationID > 0)
			{
				var lstProdID = SdhReservation.GetProductID(pOriginalReservationID, pIsQoute);
				if (!SdlCache.ListIsNullOrEmpty<int>(lstProdID))
				{
					for (int l = 0; l < lstProdID.Count; l++)
					{
						if (SdhProducts.IsConference(lstProdID[l]))
						{
							forConfRoom = true;
							break;
						}
					}
				}
			}
			return forConfRoom;
		}

		/// <summary>
		/// True when the ID appears in any row of mTransactions or, under the new levy display,
		/// among levies already added into a row.
		/// </summary>
		private bool alreadyPacked(int pTransactionID)
		{
			// Throws for -1, which initialize's renumbering removes before any grouping starts.
			if (pTransactionID == -1)
				throw new Exception("Transaction has no TransactionID, Parameter Invalid.");

			// Levies recorded by getTotalLevies count as packed only while the new levy display is
			// in effect.
			if ((newLevyDisplay()))
			{
				foreach (SdhTransaction Tran in mPackedLeviesNewDisplay)
				{
					if (Tran.TransactionID == pTransactionID)
						return true;
				}
			}

			foreach (SdhTransaction.sTransDispInfo TranDispInfo in mTransactions)
			{
				foreach (SdhTransaction Tran in TranDispInfo.mTransacts)
				{
					if (Tran.TransactionID == pTransactionID)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Overload without date or amount: the date becomes SqlDateTime.MinValue, which the full
		/// method treats as 'no date', and inclAmount is false.
		/// </summary>
		private bool productExist(int productID, int packageID, int reservationID, int accountID, int contactID, int pOriginalReservationID, bool pIsQuote)
		{
			return productExist(productID, packageID, SqlDateTime.MinValue.Value, reservationID, accountID, contactID, decimal.Zero, false, pOriginalReservationID, pIsQuote);
		}
		
		/// <summary>
		/// No date, but the rounded amount is compared.
		/// </summary>
		private bool productExist(int productID, int packageID, int reservationID, int accountID, int contactID, decimal amount, int pOriginalReservationID, bool pIsQuote)
		{
			return productExist(productID, packageID, SqlDateTime.MinValue.Value, reservationID, accountID, contactID, amount, true, pOriginalReservationID, pIsQuote);
		}

		/// <summary>
		/// Both the date and the amount are compared.
		/// </summary>
		private bool productExist(int productID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount, int pOriginalReservationID, bool pIsQuote)
		{
			return productExist(productID, packageID, pDate, reservationID, accountID, contactID, amount, true, pOriginalReservationID, pIsQuote);
		}

		/// <summary>
		/// Searches mTransactions for a row that matches the product (through compareProductIDs),
		/// the package when package summarising is on, the reservation, account and contact, and
		/// optionally the rounded unit price and the effective date.
		/// </summary>
		private bool productExist(int productID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount, bool inclAmount, int pOriginalReservationID, bool pIsQuote)
		{
			// For a conference group whose seed comes from a conference reservation, rows are
			// matched against the conference's ConfResID and conference package setting; otherwise
			// against reservationID and the accommodation package setting.
			bool forConfRoom = tranOriginallyFromConf(pOriginalReservationID, pIsQuote);

			foreach (SdhTransaction.sTransDispInfo pTranDispInfo in mTransactions)
			{
				// Rows holding POS tabs are ignored while POS summarising is on, so a POS row
				// never stands in for a product key.
				if ((SdlCache.ActiveVenue.ConfInvoiceSetup.SummarisePOSTrans && hasPosTab(pTranDispInfo)))
					continue;

				// A date at or below SqlDateTime.MinValue means the caller asked for no date
				// comparison.
				if (pDate <= SqlDateTime.MinValue.Value)
					{
						if (mConference.ConfResID > 0 && forConfRoom)
						{
							if (inclAmount)
							{
								if (!compareProductIDs(pTranDispInfo.mProductID, productID))
									continue;

								// The condition reduces to skipping rows of another package while
								// conference packages are summarised.
								if ((SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && (!SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID != packageID)))
									continue;

								// Unit prices are compared after rounding to two places, so 33.333
								// and 33.33 match.
								if (!(pTranDispInfo.mReservationID == mConference.ConfResID && pTranDispInfo.mAccountID == accountID && pTranDispInfo.mContactID == contactID && removeExtraDecimals(pTranDispInfo.mUnitPrice) == removeExtraDecimals(amount)))
									continue;
							}
							else
							{
								if (!compareProductIDs(pTranDispInfo.mProductID, productID))
									continue;

								if ((SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID != packageID)))
									continue;

								if (!(pTranDispInfo.mReservationID == mConference.ConfResID && pTranDispInfo.mAccountID == accountID && pTranDispInfo.mContactID == contactID))
									continue;

							}
							return true;
						}
						else
						{
							if (inclAmount)
							{
								if (!compareProductIDs(pTranDispInfo.mProductID, productID))
									continue;

								if ((SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages && (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages && pTranDispInfo.mPackageID != packageID)))
									continue;

								if (!(pTranDispInfo.mReservationID == reservationID && pTranDispInfo.mAccountID == accountID && pTranDispInfo.mContactID == contactID && removeExtraDecimals(pTranDispInfo.mUnitPrice) == removeExtraDecimals(amount)))
									continue;

							}
							else
							{
								if (!compareProductIDs(pTranDispInfo.mProductID, productID))
									continue;

								if ((SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages && (!SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages && pTranDispInfo.mPackageID != packageID)))
									continue;

								if (!(pTranDispInfo.mReservationID == reservationID && pTranDispInfo.mAccountID == accountID && pTranDispInfo.mContactID == contactID))
									continue;
							}
							return true;
						}
					}
					else
					{
						if (mConference.ConfResID > 0 && forConfRoom)
						{
							if (inclAmount)
							{
								if (!compareProductIDs(pTranDispInfo.mProductID, productID))
									continue;

								if ((SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID != packageID)))
									continue;

								if (!(pTranDispInfo.mReservationID == mConference.ConfResID && pTranDispInfo.mAccountID == accountID && pTranDispInfo.mContactID == contactID && removeExtraDecimals(pTranDispInfo.mUnitPrice) == removeExtraDecimals(amount)))
									continue;

								// The effective date is compared at day level; the time of day is
								// ignored.
								if (!(pTranDispInfo.mDateEffective.Date == pDate.Date))
									continue;
							}
							else
							{
								if (!compareProductIDs(pTranDispInfo.mProductID, productID))
									continue;

								if ((SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID != packageID)))
									continue;

								if (!(pTranDispInfo.mReservationID == mConference.ConfResID && pTranDispInfo.mAccountID == accountID && pTranDispInfo.mContactID == contactID))
									continue;

								if (!(pTranDispInfo.mDateEffective.Date == pDate.Date))
									continue;

							}
							return true;
						}
						else
						{
							if (inclAmount)
							{
								if (!compareProductIDs(pTranDispInfo.mProductID, productID))
									continue;

								if ((SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages && (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages && pTranDispInfo.mPackageID != packageID)))
									continue;

								if (!(pTranDispInfo.mReservationID == reservationID && pTranDispInfo.mAccountID == accountID && pTranDispInfo.mContactID == contactID && removeExtraDecimals(pTranDispInfo.mUnitPrice) == removeExtraDecimals(amount)))
									continue;

								if (!(pTranDispInfo.mDateEffective.Date == pDate.Date))
									continue;

								return true;
							}
							else
							{
								// The same checks in one condition, returning true only on a full
								// match.
								if (compareProductIDs(pTranDispInfo.mProductID, productID) && (!SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages && pTranDispInfo.mPackageID == packageID)
													&& (pTranDispInfo.mReservationID == reservationID && pTranDispInfo.mAccountID == accountID && pTranDispInfo.mContactID == contactID && pTranDispInfo.mDateEffective.Date == pDate.Date))
												return true;
											
							}
							
						}
					}
			}
			return false;
		}

		/// <summary>
		/// Outside the Invoice view, only identical IDs match. In the Invoice view, the first ID's
		/// product type picks the conference, accommodation or non-accommodation setting: under 2
		/// or 4 any product of the same type matches, otherwise only the same ID. For example, two
		/// room products of one type match under AccomSummariseBy 4 but not under 5.
		/// </summary>
		private bool compareProductIDs(int productID, int transProductID)
		{
			//this applies when the member has selected to summarise everything as one line.
			if (mTransView == Enums.TransactionViewConsts.Invoice)
			{
				var intProdTypeID = SdhProducts.GetProductTypeID(productID);
				if (!SdhProducts.IsTypeNonAccommodation(intProdTypeID))
				{
					if (SdhProducts.IsTypeConference(intProdTypeID)) //conference product
					{
						if (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummariseBy == 4 || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummariseBy == 2)
						{
							if (intProdTypeID == SdhProducts.GetProductTypeID(transProductID))
								return true;
						}
						else if (SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummariseBy == 5)
						{
							if (productID == transProductID)
								return true;
						}
						else
						{
							//sum by date or date and product
							if (productID == transProductID)
								return true;
						}
					}
					else //accommodation product
					{
						if (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummariseBy == 4 || SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummariseBy == 2)
						{
							if (intProdTypeID == SdhProducts.GetProductTypeID(transProductID))
								return true;
						}
						else if (SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummariseBy == 5)
						{
							if (productID == transProductID)
								return true;
						}
						else
						{
							//sum by date or date and product
							if (productID == transProductID)
								return true;
						}
					}
				}
				else
				{
					if (SdlCache.ActiveVenue.ConfInvoiceSetup.NonAccomSummariseBy == 4 || SdlCache.ActiveVenue.ConfInvoiceSetup.NonAccomSummariseBy == 2)
					{
						if (intProdTypeID == SdhProducts.GetProductTypeID(transProductID))
							return true;
					}
					else if (SdlCache.ActiveVenue.ConfInvoiceSetup.NonAccomSummariseBy == 5)
					{
						if (productID == transProductID)
							return true;
					}
					else
					{
						//sum by date or date and product
						if (productID == transProductID)
							return true;
					}
				}
			}
			else
			{
				// Detailed and Summary views never combine different products.
				if (productID == transProductID)
					//sum by date or date and product
					return true;
			}
			return false;
		}

		private bool levyExist(int levyID, int packageID, int reservationID, int accountID, int contactID, int pOriginalReservationID, bool pIsQuote)
		{
			return levyExist(levyID, packageID, SqlDateTime.MinValue.Value, reservationID, accountID, contactID, decimal.Zero, false, pOriginalReservationID, pIsQuote);
		}
		
		private bool levyExist(int levyID, int packageID, int reservationID, int accountID, int contactID, decimal amount, int pOriginalReservationID, bool pIsQuote)
		{
			return levyExist(levyID, packageID, SqlDateTime.MinValue.Value, reservationID, accountID, contactID, amount, true, pOriginalReservationID, pIsQuote);
		}

		private bool levyExist(int levyID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount, int pOriginalReservationID, bool pIsQuote)
		{
			return levyExist(levyID, packageID, pDate, reservationID, accountID, contactID, amount, true, pOriginalReservationID, pIsQuote);
		}

		/// <summary>
		/// Works the same way as productExist for levies: it matches the levy ID, the package when
		/// packages are summarised, the reservation, account and contact, and optionally the
		/// rounded unit price and effective date. The conference branch depends only on whether the
		/// original reservation holds a conference product.
		/// </summary>
		private bool levyExist(int levyID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount, bool inclAmount, int pOriginalReservationID, bool pIsQuote)
		{
			bool forConfRoom = tranOriginallyFromConf(pOriginalReservationID, pIsQuote);

			foreach (SdhTransaction.sTransDispInfo pTranDispInfo in mTransactions)
			{
				// No date comparison when the caller passed SqlDateTime.MinValue.
				if (pDate <= SqlDateTime.MinValue.Value)
				{
					if (forConfRoom)
					{		
						if (inclAmount)
						{
							if (pTranDispInfo.mLevyID != levyID)
								continue;

							if ((SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && (!SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID != packageID)))
								continue;

							if (!((pTranDispInfo.mReservationID == mConference.ConfResID)
								&& (pTranDispInfo.mAccountID == accountID) && (pTranDispInfo.mContactID == contactID) && (removeExtraDecimals(pTranDispInfo.mUnitPrice) == removeExtraDecimals(amount))))
								continue;
                        }
						else
						{
							if (pTranDispInfo.mLevyID != levyID)
								continue;

							if ((SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && (!SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID != packageID)))
								continue;

							if (!((pTranDispInfo.mReservationID == mConference.ConfResID)
								&& (pTranDispInfo.mAccountID == accountID) && (pTranDispInfo.mContactID == contactID)))
								continue;

						}
						return true;
					}
					else
					{
						if (inclAmount)
						{
							if (!(pTranDispInfo.mLevyID == levyID))
								continue;

							if ((SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages && (!SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages && pTranDispInfo.mPackageID != packageID)))
								continue;

							if (!((pTranDispInfo.mReservationID == reservationID)
								&& (pTranDispInfo.mAccountID == accountID) && (pTranDispInfo.mContactID == contactID) && (removeExtraDecimals(pTranDispInfo.mUnitPrice) == removeExtraDecimals(amount))))
								continue;

						}
						else
						{
							if (!(pTranDispInfo.mLevyID == levyID))
								continue;

							if ((SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages && (!SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages && pTranDispInfo.mPackageID != packageID)))
								continue;

							if (!((pTranDispInfo.mReservationID == reservationID)
								&& (pTranDispInfo.mAccountID == accountID) && (pTranDispInfo.mContactID == contactID)))
								continue;

						}
						return true;
					}
				}
				else
				{
					if (forConfRoom)
					{
						if (inclAmount)
						{
							if (!(pTranDispInfo.mLevyID == levyID))
								continue;

							if ((SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && (!SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID != packageID)))
								continue;

							if (!((pTranDispInfo.mReservationID == mConference.ConfResID)
								&& (pTranDispInfo.mAccountID == accountID) && (pTranDispInfo.mContactID == contactID) && (removeExtraDecimals(pTranDispInfo.mUnitPrice) == removeExtraDecimals(amount))))
								continue;

							if (!(pTranDispInfo.mDateEffective.Date == pDate.Date))
								continue;
						}
						else
						{
							if (!(pTranDispInfo.mLevyID == levyID))
								continue;

							if ((SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && (!SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID != packageID)))
								continue;

							if (!((pTranDispInfo.mReservationID == mConference.ConfResID)
								&& (pTranDispInfo.mAccountID == accountID) && (pTranDispInfo.mContactID == contactID)))
								continue;

							if (!(pTranDispInfo.mDateEffective.Date == pDate.Date))
								continue;

						}
						return true;
					}
					else
					{
						if (inclAmount)
						{
							if (!(pTranDispInfo.mLevyID == levyID))
								continue;

							if ((SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages && (!SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages && pTranDispInfo.mPackageID != packageID)))
								continue;

							if (!((pTranDispInfo.mReservationID == reservationID)
								&& (pTranDispInfo.mAccountID == accountID) && (pTranDispInfo.mContactID == contactID) && (removeExtraDecimals(pTranDispInfo.mUnitPrice) == removeExtraDecimals(amount))))
								continue;

							if (!(pTranDispInfo.mDateEffective.Date == pDate.Date))
								continue;

							return true;
						}
						else
						{
							if (pTranDispInfo.mLevyID == levyID && (!SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.AccomSummarisePackages && pTranDispInfo.mPackageID == packageID)
								&& (pTranDispInfo.mReservationID == reservationID && pTranDispInfo.mAccountID == accountID && pTranDispInfo.mContactID == contactID && pTranDispInfo.mDateEffective.Date == pDate.Date))
								return true;
						}
						
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Searches rows for the payment type, the package when conference packages are summarised,
		/// the conference's ConfResID, the account and the contact, optionally with the rounded
		/// unit price and the bank date. The reservationID argument itself is not compared.
		/// </summary>
		private bool paymentExist(int paymentID, int packageID, int reservationID, int accountID, int contactID)
		{
			return paymentExist(paymentID, packageID, SqlDateTime.MinValue.Value, reservationID, accountID, contactID, decimal.Zero, false);
		}
		
		private bool paymentExist(int paymentID, int packageID, int reservationID, int accountID, int contactID, decimal amount)
		{
			return paymentExist(paymentID, packageID, SqlDateTime.MinValue.Value, reservationID, accountID, contactID, amount, true);
		}

		private bool paymentExist(int paymentID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount)
		{
			return paymentExist(paymentID, packageID, pDate, reservationID, accountID, contactID, amount, true);			
		}

		private bool paymentExist(int paymentID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount, bool inclAmount)
		{
			foreach (SdhTransaction.sTransDispInfo pTranDispInfo in mTransactions)
			{
				if (pDate <= SqlDateTime.MinValue.Value)
				{
					// Matching happens inside the IsConference branches.
					if (mConference.IsConference)
					{
						if (inclAmount)
						{
							if (pTranDispInfo.mPaymentTypeID != paymentID)
								continue;

							if ((SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && (!SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID != packageID)))
								continue;

							if (!((pTranDispInfo.mReservationID == mConference.ConfResID) && (pTranDispInfo.mAccountID == accountID)
								&& (pTranDispInfo.mContactID == contactID) && (removeExtraDecimals(pTranDispInfo.mUnitPrice) == removeExtraDecimals(amount))))
								continue;


						}
						else
						{
							if (pTranDispInfo.mPaymentTypeID != paymentID)
								continue;


							if ((SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && (!SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID != packageID)))
								continue;

							if (!((pTranDispInfo.mReservationID == mConference.ConfResID) && (pTranDispInfo.mAccountID == accountID)
								&& (pTranDispInfo.mContactID == contactID)))
								continue;
						}
						return true;
					}
				}
				else
				{
					if (mConference.IsConference)
					{
						if (inclAmount)
						{
							if (pTranDispInfo.mPaymentTypeID != paymentID)
								continue;

							if ((SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && (!SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID != packageID)))
								continue;

							if (!((pTranDispInfo.mReservationID == mConference.ConfResID) && (pTranDispInfo.mAccountID == accountID)
								&& (pTranDispInfo.mContactID == contactID) && (removeExtraDecimals(pTranDispInfo.mUnitPrice) == removeExtraDecimals(amount))))
								continue;

							// Payments are compared by bank date at day level.
							if (!(pTranDispInfo.mBankDate.Date == pDate.Date))
								continue;

							return true;
						}
						else
						{
							if (pTranDispInfo.mPaymentTypeID == paymentID && (!SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID == packageID)
								&& (pTranDispInfo.mReservationID == mConference.ConfResID && pTranDispInfo.mAccountID == accountID && pTranDispInfo.mContactID == contactID && pTranDispInfo.mBankDate.Date == pDate.Date))
								return true;
						}
					}
				}
			}
			return false;
		}

		private bool expenseExist(int expenseID, int packageID, int reservationID, int accountID, int contactID)
		{
			return expenseExist(expenseID, packageID, SqlDateTime.MinValue.Value, reservationID, accountID, contactID, decimal.Zero, false);
		}
		
		private bool expenseExist(int expenseID, int packageID, int reservationID, int accountID, int contactID, decimal amount)
		{
			return expenseExist(expenseID, packageID, SqlDateTime.MinValue.Value, reservationID, accountID, contactID, amount, true);
		}

		private bool expenseExist(int expenseID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount)
		{
			return expenseExist(expenseID, packageID, pDate, reservationID, accountID, contactID, amount, true);
		}

		/// <summary>
		/// Works like paymentExist for expense types, but compares the capture date instead of the
		/// bank date.
		/// </summary>
		private bool expenseExist(int expenseID, int packageID, DateTime pDate, int reservationID, int accountID, int contactID, decimal amount, bool inclAmount)
		{
			foreach (SdhTransaction.sTransDispInfo pTranDispInfo in mTransactions)
			{
				if (pDate <= SqlDateTime.MinValue.Value)
				{
					if (mConference.IsConference)
					{
						if (inclAmount)
						{
							if (pTranDispInfo.mExpenseTypeID != expenseID)
								continue;

							if ((SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && (!SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID != packageID)))
								continue;

							if (!((pTranDispInfo.mReservationID == mConference.ConfResID) && (pTranDispInfo.mAccountID == accountID)
								&& (pTranDispInfo.mContactID == contactID) && (removeExtraDecimals(pTranDispInfo.mUnitPrice) == removeExtraDecimals(amount))))
								continue;

						}
						else
						{
							if (pTranDispInfo.mExpenseTypeID != expenseID)
								continue;

							if ((SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && (!SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID != packageID)))
								continue;

							if (!((pTranDispInfo.mReservationID == mConference.ConfResID) && (pTranDispInfo.mAccountID == accountID)
								&& (pTranDispInfo.mContactID == contactID)))
								continue;

						}
						return true;
					}
				}
				else
				{
					if (mConference.IsConference)
					{
						if (inclAmount)
						{
							if (pTranDispInfo.mExpenseTypeID != expenseID)
								continue;

							if ((SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && (!SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID != packageID)))
								continue;

							if (!((pTranDispInfo.mReservationID == mConference.ConfResID) && (pTranDispInfo.mAccountID == accountID)
								&& (pTranDispInfo.mContactID == contactID) && (removeExtraDecimals(pTranDispInfo.mUnitPrice) == removeExtraDecimals(amount))))
								continue;

							// Expenses are compared by capture date at day level.
							if (!(pTranDispInfo.mDateCapture.Date == pDate.Date))
								continue;

							return true;
						}
						else
						{
							if (pTranDispInfo.mExpenseTypeID == expenseID && (!SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages || SdlCache.ActiveVenue.ConfInvoiceSetup.ConfSummarisePackages && pTranDispInfo.mPackageID == packageID)
								&& (pTranDispInfo.mReservationID == mConference.ConfResID && pTranDispInfo.mAccountID == accountID && pTranDispInfo.mContactID == contactID && pTranDispInfo.mDateCapture.Date == pDate.Date))
								return true;
						}
					}
				}
			}
			return false;
		}
	}
}
