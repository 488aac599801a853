/*
 * Turns a rate-setup wizard's input into a saved rate name plus per-month rate records, and keeps
 * linked child rates in step with their parent. Save validates the input and decides whether the
 * rate mixes room types and products; that flag is kept in mIsPackage, and later steps stamp it
 * onto every record. Save then stores the rate name and expands each period into per-month entries
 * with 31 day slots. It merges entries for the same item and month, groups them by month and saves
 * one SdhMonthRates per month. For a rate linked to a parent, room type prices are instead derived
 * from the parent's stored months through LinkedRateRule. AddNewPeriod writes the first period
 * into an already saved rate, and the static ApplyParentToChildren pushes a parent's month onto
 * each child rate in parallel tasks.
 */
using SBase;
using BelraBex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace BelraBex
{
	using static BelraBex.RoomRateWizard;

	/// <summary>
	/// The caller fills the properties and then calls Save or AddNewPeriod. Both set mIsPackage,
	/// and Save on a linked rate also strips room type items from RatePeriods, so a reused instance
	/// carries those changes forward.
	/// </summary>
	public class RoomRateWizard
	{
		#region Structs

		#region RatePeriod
		/// <summary>
		/// Month fields are zero-based: every reader adds 1 before building a DateTime, so
		/// FromMonth 0 means January. The range is inclusive at both ends.
		/// </summary>
		public struct RatePeriod
		{
			public int FromMonth;
			public int FromYear;
			public int ToMonth;
			public int ToYear;
			/// <summary>
			/// One flag per weekday, looked up by Name in applyToDay; a weekday whose entry is
			/// missing counts as unchecked.
			/// </summary>
			public List<SelectedDays> Days;
		}
		#endregion

		#region RoomItemRate
		/// <summary>
		/// Which fields are read depends on the item's RateType. PerUnit is read only for perUnit,
		/// and PerPerson is the adult per-person price for perPerson and the one-adult price for
		/// Sliding. PerPerson2 to PerPerson9 are read only for Sliding, and Child1 to Child3 for
		/// both perPerson and Sliding.
		/// </summary>
		public struct RoomItemRate
		{
			public decimal PerUnit;
			public decimal PerPerson;
			public decimal PerPerson2;
			public decimal PerPerson3;
			public decimal PerPerson4;
			public decimal PerPerson5;
			public decimal PerPerson6;
			public decimal PerPerson7;
			public decimal PerPerson8;
			public decimal PerPerson9;
			public decimal Child1;
			public decimal Child2;
			public decimal Child3;
		}
		#endregion

		#region RoomRateItem
		/// <summary>
		/// An item is a room type when ProductTypeID is above 0 and a product when ProductID is
		/// above 0; package detection, the duplicate merge and the linked save all key on these two
		/// IDs.
		/// </summary>
		public struct RoomRateItem
		{
			public string Name;
			public int ProductTypeID;
			public int ProductID;
			public Enums.RateTypeConsts RateType;
			/// <summary>
			/// Copied into every day slot of mQuantity, with negative values stored as 0.
			/// </summary>
			public int Quantity;
			/// <summary>
			/// Stored as the single element of mChargeExtrasOn on each month entry built by
			/// getRateForMonth.
			/// </summary>
			public Enums.ChargePackageExtrasOn ChargeExtrasOn;
			public RoomItemRate Rates;
		}
		#endregion

		#region RoomRatePeriodItem
		/// <summary>
		/// RateItems is a List, so a copy of this struct still shares the list; doSavePeriods
		/// relies on this when it removes items through RatePeriods[i].
		/// </summary>
		public struct RoomRatePeriodItem
		{
			public RatePeriod Period;
			public List<RoomRateItem> RateItems;
		}
		#endregion

		#region SelectedDays
		/// <summary>
		/// Name must be one of Mon, Tue, Wed, Thur, Fri, Sat or Sun for applyToDay to find it.
		/// </summary>
		public struct SelectedDays
		{
			public string Name;
			public bool Checked;
		}
		#endregion

		#region PackageDetails
		/// <summary>
		/// Matched to month entries by ProductTypeID first, else ProductID, in setPackageDetails;
		/// an item with neither above 0 is never applied.
		/// </summary>
		public struct PackageDetailsItem
		{
			public string Name;
			public string InvoiceDescription;
			public int ProductID;
			public int ProductTypeID;
		}

		public struct PackageDetailsStruct
		{
			/// <summary>
			/// Saved onto the rate name's PackageDetails only when mIsPackage is true.
			/// </summary>
			public string EditorDetails;
			public List<PackageDetailsItem> Items;
		}
		#endregion



		#endregion



		#region Members

		/// <summary>
		/// Set from hasRoomTypesAndProducts at the start of Save and AddNewPeriod and stamped onto
		/// every kRateVals built afterwards, so it must be set before getRateForMonth or
		/// getEmptyRateVals run.
		/// </summary>
		bool mIsPackage = false;

		#endregion

		#region Properties

		public string Name { get; set; }

		public string Description { get; set; }

		/// <summary>
		/// Above 0 marks this rate as a child of that parent rate. Save then derives room type
		/// prices from the parent and takes IsChargeMonthlyRate from it, and AddNewPeriod refuses
		/// the rate.
		/// </summary>
		public int LinkedToRateID { get; set; }

		/// <summary>
		/// A rule whose RuleID is 0 or less is saved by Save before the rate name; if that save
		/// fails, the link is dropped altogether.
		/// </summary>
		public LinkedRateRule LinkedRule { get; set; }

		public List<RoomRatePeriodItem> RatePeriods { get; set; }

		/// <summary>
		/// Forced to false on save unless the rate mixes room types and products.
		/// </summary>
		public bool IsPackageInclusive { get; set; }

		public PackageDetailsStruct PackageDetails { get; set; }

		public bool ConfOnlyRate { get; set; }

		/// <summary>
		/// Ignored on save when LinkedToRateID is above 0; the parent's value is used instead.
		/// </summary>
		public bool IsChargeMonthlyRate { get; set; }

		#endregion

		#region Constructors


		public RoomRateWizard()
		{
		}

		#endregion

		#region Functions

		/// <summary>
		/// Returns a response whose ID is the new rate name ID on success. Steps run in a fixed
		/// order: validation, package detection, linked rule save, rate name save, then month
		/// rates. The rate name is stored before any month rate, so a failure in doSavePeriods
		/// returns Result false while the rate name already exists.
		/// </summary>
		public Structs.ResponseStruct Save(int pActiveUserID)
		{
			Structs.ResponseStruct tmpResponse = new Structs.ResponseStruct() { ID = -1, Result = true, CaptionText = string.Empty, MessageText = string.Empty };

			if (!doChecks(ref tmpResponse))
				return tmpResponse;

			// Must run before doSavePeriods, since every month entry copies mIsPackage.
			mIsPackage = hasRoomTypesAndProducts();

			// Only an unsaved rule is saved here; when that save fails, LinkedToRateID becomes -1,
			// so the rest of Save treats the rate as unlinked.
			if (LinkedToRateID > 0 && LinkedRule != null && LinkedRule.RuleID <= 0)
			{
				if (!LinkedRule.Save(pActiveUserID))
				{
					LinkedToRateID = -1;
					LinkedRule = null;
				}
			}

			SdhRateName rateName = new SdhRateName()
			{
				Name = Name.Trim(),
				Description = Description.Trim(),
				IsMonthRate = true,
				IsInternet = false,
				IsPackage = mIsPackage,
				HasChanged = true,
				VenueID = GarletorCache.ActiveVenue.VenueID,
				ConfOnlyRate = ConfOnlyRate,
				IsChargeMonthlyRate = IsChargeMonthlyRate
			};

			if (LinkedToRateID > 0)
				rateName.IsChargeMonthlyRate = SdhRateNames.IsChargeMonthlyRate(LinkedToRateID);

			rateName.ProductTypeIDs = new List<int>();
			rateName.ProductIDs = new List<int>();
			// Collects IDs across all periods without removing duplicates, so a room type priced
			// in two periods appears twice in ProductTypeIDs.
			foreach (RoomRatePeriodItem tmpRatePeriod in RatePeriods)
			{
				if (tmpRatePeriod.RateItems.Count > 0)
				{
					foreach (RoomRateItem tmpItem in tmpRatePeriod.RateItems)
					{
						if (tmpItem.ProductID > 0)
							rateName.ProductIDs.Add(tmpItem.ProductID);

						if (tmpItem.ProductTypeID > 0)
							rateName.ProductTypeIDs.Add(tmpItem.ProductTypeID);
					}
				}
			}

			// doChecks ensures each period has items, but items with neither ID above 0 add
			// nothing here, and such input ends at this check.
			if (rateName.ProductTypeIDs.Count <= 0 && rateName.ProductIDs.Count <= 0)
			{
				tmpResponse = new Structs.ResponseStruct() { ID = -1, Result = false, CaptionText = string.Empty, MessageText = "No Product Types or Products to save on Rate Name" };
				return tmpResponse;
			}

			rateName.LinkedRateID = LinkedToRateID;
			// A rule that was never saved, or whose save failed above, leaves -1.
			rateName.LinkedWithRuleID = (LinkedRule != null && LinkedRule.RuleID > 0 ? LinkedRule.RuleID : -1);

			rateName.IsPackageInclusive = mIsPackage ? IsPackageInclusive : false;
			if (mIsPackage)
				rateName.PackageDetails = PackageDetails.EditorDetails;

			if (rateName.Save())
				SdlActivityLog.AddActivity("User added rate(s) - " + rateName.Name, Enums.ActivityCategory.Rates, rateName.RateNameID, pActiveUserID);
			else
			{
				tmpResponse = new Structs.ResponseStruct() { ID = -1, Result = false, CaptionText = string.Empty, MessageText = "Could not save Rate Name !" };
				return tmpResponse;
			}

			tmpResponse = doSavePeriods(rateName, tmpResponse);
			// Reload runs after the month rates are written, including when doSavePeriods reported
			// a failure.
			SdhRateNames.Reload();

			return tmpResponse;
		}

		/// <summary>
		/// Returns true only when, across all periods, at least one item has ProductTypeID above 0
		/// and at least one has ProductID above 0; the two may sit in different items or periods.
		/// For example, period one holding a room type and period two holding a product gives true,
		/// while room types alone give false. The scan stops as soon as both are found.
		/// </summary>
		private bool hasRoomTypesAndProducts()
		{
			bool tmpHasRoomType = false;
			bool tmpHasProduct = false;

			if (RatePeriods.Count > 0)
			{
				foreach (RoomRatePeriodItem tmpPeriod in RatePeriods)
				{
					if (tmpPeriod.RateItems.Count > 0)
					{
						if (!tmpHasRoomType)
						{
							if (tmpPeriod.RateItems.Any(i => i.ProductTypeID > 0))
								tmpHasRoomType = true;
						}

						if (!tmpHasProduct)
						{
							if (tmpPeriod.RateItems.Any(i => i.ProductID > 0))
								tmpHasProduct = true;
						}

						if (tmpHasRoomType && tmpHasProduct)
							return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Reports only the first failure, writing its message into the caller's response; the
		/// checks run in the order name, description, period list, then each period's items.
		/// </summary>
		private bool doChecks(ref Structs.ResponseStruct response)
		{
			// ------------------
			// Check rate name and descriptions
			if (string.IsNullOrEmpty(Name))
			{
				response.MessageText = GarletorResources.getValue("strErrSpecName"); // Specify a rate name.
				response.Result = false;
				return false;
			}

			if (string.IsNullOrEmpty(Description))
			{
				response.MessageText = GarletorResources.getValue("strErrSpecDesc"); // Specify a rate description.
				response.Result = false;
				return false;
			}

			// -----------------
			// Check rates and periods
			if (RatePeriods == null || RatePeriods.Count <= 0)
			{
				response.MessageText = "Add at least one product type !";
				response.Result = false;
				return false;
			}

			// A period with no items fails the whole save, and its message shows the stored
			// zero-based months as they are.
			foreach (RoomRatePeriodItem tmpPeriod in RatePeriods)
			{
				if (tmpPeriod.RateItems.Count <= 0)
				{
					response.MessageText = string.Format("Rate Period has no items added ! (From {0}/{1} to {2}/{3})",
						tmpPeriod.Period.FromMonth, tmpPeriod.Period.FromYear, tmpPeriod.Period.ToMonth, tmpPeriod.Period.ToYear);
					response.Result = false;
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// In the linked case the room type items are saved from the parent's months first and then
		/// dropped, so only product items are left for saveRatePeriods. The response ID becomes the
		/// rate name ID only when one of the two saves ran and succeeded; otherwise the incoming
		/// response is returned unchanged.
		/// </summary>
		private Structs.ResponseStruct doSavePeriods(SdhRateName pRateName, Structs.ResponseStruct response)
		{
			bool HasBeenAdded = false;
			if (RatePeriods.Count > 0)
			{
				if (LinkedToRateID > 0)
				{
					string tmpMsg;
					HasBeenAdded = saveLinkedMonthRate(pRateName, out tmpMsg);
					if (!HasBeenAdded)
					{
						response = new Structs.ResponseStruct() { ID = -1, Result = false, CaptionText = string.Empty, MessageText = "Could not save Linked Month Rate !" + tmpMsg };
						Utils.WriteLog("Could not save Linked Month Rate " + tmpMsg, Utils.LogType.jLogError);
						return response;
					}
					for (int i = 0; i < RatePeriods.Count; i++) // if we were saving a LinkedMonthRate reset the rates so they don't get saved twice 
						RatePeriods[i].RateItems.RemoveAll(ri => ri.ProductTypeID > 0);
				}

				if (RatePeriods.Any(r => r.RateItems.Count > 0)) // we are now saving room type product rates (could have products or combination of products and room types)
				{
					HasBeenAdded = saveRatePeriods(pRateName);
					if (!HasBeenAdded)
					{
						response = new Structs.ResponseStruct() { ID = -1, Result = false, CaptionText = string.Empty, MessageText = "Could not save Rate Periods !" };
						Utils.WriteLog("Could not save Rate Periods", Utils.LogType.jLogError);
						return response;
					}
				}
			}

			if (HasBeenAdded)
			{
				response.ID = pRateName.RateNameID;
				response.Result = true;
			}

			return response;
		}

		/// <summary>
		/// Returns false without saving when the rate name has no ID. Works in four passes: expand
		/// each period into one entry per item per month, merge entries for the same item and
		/// month, group the survivors by month, then save one SdhMonthRates per month. The returned
		/// value is the outcome of the last month saved, and exceptions are logged and give false.
		/// </summary>
		private bool saveRatePeriods(SdhRateName pRateName)
		{
			bool result = false;
			if (pRateName == null || pRateName.RateNameID <= 0)
				return false;

			try
			{
				List<SdhMonthRates.kRateVals> lRateVals = new List<SdhMonthRates.kRateVals>();


				/* LEGEND
				 * mRateType:       0 = per unit, 1 = per person, 2 = sliding [These are very common in the code]
				 * 
				 * mIsPackage:      false for single room type & not multiple selection/package (e.g. single room or single product)
				 *                  true  for multi-rateperiod, multi room type with for univ/night/bb/bld prices and/or other products
				 * 
				 * mProductTypeID:  applies to room type selection for accommodation
				 * mProductID:      applies to product selection and has to be saved as part of a package (even if its only a single product)
				 */
				foreach (RoomRatePeriodItem dItem in RatePeriods)
				{
					RoomRatePeriodItem tmpPeriodItem = dItem;
					
					int FromYear = tmpPeriodItem.Period.FromYear;
					// Period months are zero-based, hence the +1.
					int FromMonth = tmpPeriodItem.Period.FromMonth + 1;
					int ToYear = tmpPeriodItem.Period.ToYear;
					int ToMonth = tmpPeriodItem.Period.ToMonth + 1;

					DateTime tmpFrom = new DateTime(FromYear, FromMonth, 1);
					// Inclusive month count. Example: FromYear Y with FromMonth 11 after the +1
					// (November), and ToYear Y+1 with ToMonth 2 (February), gives 12 + 2 - 11 + 1
					// = 4 months. An end one month before the start gives 0, which becomes 1; an
					// earlier end gives a negative count and the loop adds nothing.
					int tmpMonths = (ToYear - FromYear) * 12 + ToMonth - FromMonth + 1;
					if (tmpMonths == 0)
						tmpMonths = 1;

					for (int i = 0; i < tmpMonths; i++)
					{
						// AddMonths handles the year rollover, so the example above yields
						// November, December, January and February.
						DateTime startDate = tmpFrom.AddMonths(i);

						List<SdhMonthRates.kRateVals> rateValsForTheMonth = getRateForMonth(tmpPeriodItem, startDate.Month, startDate.Year, pRateName.RateNameID);
						lRateVals.AddRange(rateValsForTheMonth);
					}
				}

				// copy identical room types and universal rates selected in individual period items
				List<int> indexesToRemove = new List<int>();
				// Two entries match when they share a product ID or a room type ID above 0 and
				// fall in the same month and year. This happens when two periods cover the same
				// month for the same item, for example one period for weekdays and one for
				// weekends. Because of the break, each outer entry absorbs at most one later
				// partner, and absorbed entries are skipped as outer entries later.
				for (int i = 0; i < lRateVals.Count; i++)
				{
					if (!indexesToRemove.Contains(i))
					{
						SdhMonthRates.kRateVals rateVal1 = lRateVals[i];

						for (int j = i + 1; j < lRateVals.Count; j++)
						{
							if (!indexesToRemove.Contains(j))
							{
								SdhMonthRates.kRateVals rateVal2 = lRateVals[j];

								if ((rateVal1.mProductID > 0 && rateVal1.mProductID == rateVal2.mProductID)
									||(rateVal1.mProductTypeID > 0 && rateVal1.mProductTypeID == rateVal2.mProductTypeID))
								{
									if (rateVal1.mYear == rateVal2.mYear && rateVal1.mMonth == rateVal2.mMonth)
									{
										// rateVal2's priced days overwrite rateVal1's in place;
										// kRateVals lists are shared references, so the change
										// lands on the entry that stays in lRateVals.
										mergePricedDays(rateVal1, rateVal2);

										indexesToRemove.Add(j);
										break;
									}
								}
							}
						}
					}
				}

				// remove identical room type rates for the same month
				foreach (int i in indexesToRemove.OrderByDescending(v => v))
					lRateVals.RemoveAt(i);

				// group by month & year
				lRateVals = lRateVals.OrderBy(rv => rv.mYear).ThenBy(rv => rv.mMonth).ToList();
				// Each group holds all entries of one month and year; since the list is sorted,
				// groups come out in calendar order and each saved SdhMonthRates covers exactly
				// one month.
				List<List<SdhMonthRates.kRateVals>> listOfMonthRateVals = new List<List<SdhMonthRates.kRateVals>>();
				List<int> indexesUsed = new List<int>();

				for (int i = 0; i < lRateVals.Count; i++)
				{
					if (!indexesUsed.Contains(i))
					{
						SdhMonthRates.kRateVals rateVal1 = lRateVals[i];
						List<SdhMonthRates.kRateVals> monthRateVals = new List<SdhMonthRates.kRateVals>();

						#region Multiple Rate Types/Monthrate save
						for (int j = 0; j < lRateVals.Count; j++)
						{
							if (!indexesUsed.Contains(j))
							{
								SdhMonthRates.kRateVals rateVal2 = lRateVals[j];
								if (rateVal1.mYear == rateVal2.mYear && rateVal1.mMonth == rateVal2.mMonth)
								{
									monthRateVals.Add(rateVal2);
									indexesUsed.Add(j);
								}
							}
						}
						#endregion

						listOfMonthRateVals.Add(monthRateVals);
					}
				}

				for (int i = 0; i < listOfMonthRateVals.Count; i++)
				{
					List<SdhMonthRates.kRateVals> rateValsForTheMonth = listOfMonthRateVals[i];
					// Every group has at least one entry, since a group is only started from an
					// unused entry.
					int tmpMonth = rateValsForTheMonth[0].mMonth;
					int tmpYear = rateValsForTheMonth[0].mYear;
					SdhMonthRates tmpRate = new SdhMonthRates(mIsPackage, tmpMonth, tmpYear);
					tmpRate.mRateVals = new List<SdhMonthRates.kRateVals>();

					for (int j = 0; j < rateValsForTheMonth.Count; j++)
					{
						SdhMonthRates.kRateVals rv = rateValsForTheMonth[j];
						tmpRate.mRateVals.Add(rv);
					}

					// In the linked case doSavePeriods has already removed the room type items, so
					// these entries are products only and go through saveLinkedRateExtras.
					if (LinkedToRateID > 0)
					{
						result = saveLinkedRateExtras(tmpRate);
					}
					else
					{
						// Package invoice descriptions are attached before saving. The venue's
						// default rate is set to this rate only when the venue has none and this
						// month saved.
						setPackageDetails(ref tmpRate);
						result = SavePeriod(tmpRate, mIsPackage);
						if (result)
							if (GarletorCache.ActiveVenue.DefaultRateNameID <= 0)
								GarletorCache.ActiveVenue.SetDefaultRate(pRateName.RateNameID);
					}
				}
			}
			catch (Exception ex)
			{
				Utils.WriteLog(ex, Utils.LogType.jLogError);
				return false;
			}

			return result;
		}

		/// <summary>
		/// Builds one kRateVals per rate item for the given 1-based month, each with 31 slots in
		/// every price list and in mQuantity, indexed by day of month minus one. Days excluded by
		/// the period's weekday flags get zero prices. Other days get the prices that the item's
		/// RateType selects, and every other list gets zero.
		/// </summary>
		private List<SdhMonthRates.kRateVals> getRateForMonth(RoomRatePeriodItem pRatePeriod, int pMonth, int pYear, int pRateNameID)
		{
			List<SdhMonthRates.kRateVals> result = new List<SdhMonthRates.kRateVals>();
			foreach (RoomRateItem dItem in pRatePeriod.RateItems)
			{
				RoomRateItem tmpItem = dItem;
				int prodId = tmpItem.ProductID;
				int prodTypeId = tmpItem.ProductTypeID;

				SdhMonthRates.kRateVals rate = new SdhMonthRates.kRateVals()
				{
					mMonthRateID = -1,
					mIsActive = true,
					mVenueID = GarletorCache.ActiveVenue.VenueID,
					mRateNameID = pRateNameID,
					mIsPackage = mIsPackage,
					mRateType = Convert.ToInt32(tmpItem.RateType),
					mProductID = prodId,
					mProductTypeID = prodTypeId,
					mMonth = pMonth,
					mYear = pYear,
					mAdult1 = new List<decimal>(),
					mAdult2 = new List<decimal>(),
					mAdult3 = new List<decimal>(),
					mAdult4 = new List<decimal>(),
					mAdult5 = new List<decimal>(),
					mAdult6 = new List<decimal>(),
					mAdult7 = new List<decimal>(),
					mAdult8 = new List<decimal>(),
					mAdult9p = new List<decimal>(),
					mChild1 = new List<decimal>(),
					mChild2 = new List<decimal>(),
					mChild3 = new List<decimal>(),
					mUnit = new List<decimal>(),
					mAdultpp = new List<decimal>(),
					mChild1pp = new List<decimal>(),
					mChild2pp = new List<decimal>(),
					mChild3pp = new List<decimal>(),
					mQuantity = new List<int>(),
					mChargeExtrasOn = new List<int>(1) { (int)tmpItem.ChargeExtrasOn }
				};

				// Always 31 slots, whatever the month length. For days past a shorter month's end,
				// the DateTime constructor in applyToDay throws, its catch returns true, and those
				// slots get the item's prices too.
				for (int i = 0; i < 31; i++)
				{
					if (!applyToDay(pYear, pMonth, i + 1, pRatePeriod.Period.Days))
					{
						rate.mUnit.Add(0);
						rate.mAdultpp.Add(0);
						rate.mChild1pp.Add(0);
						rate.mChild2pp.Add(0);
						rate.mChild3pp.Add(0);
						rate.mAdult1.Add(0);
						rate.mAdult2.Add(0);
						rate.mAdult3.Add(0);
						rate.mAdult4.Add(0);
						rate.mAdult5.Add(0);
						rate.mAdult6.Add(0);
						rate.mAdult7.Add(0);
						rate.mAdult8.Add(0);
						rate.mAdult9p.Add(0);
						rate.mChild1.Add(0);
						rate.mChild2.Add(0);
						rate.mChild3.Add(0);
						// Quantity is filled even on excluded days, unlike the prices.
						rate.mQuantity.Add((tmpItem.Quantity < 0 ? 0 : tmpItem.Quantity));

						continue;
					}

					// Example: a perPerson item with PerPerson 80 and Child1 40 on a checked day
					// writes 80 to mAdultpp and 40 to mChild1pp, and 0 to mUnit and to every
					// sliding list.
					switch (tmpItem.RateType)
					{
						case Enums.RateTypeConsts.perUnit:
							rate.mUnit.Add(removeTrailingZeros(tmpItem.Rates.PerUnit));
							rate.mAdultpp.Add(0);
							rate.mChild1pp.Add(0);
							rate.mChild2pp.Add(0);
							rate.mChild3pp.Add(0);
							rate.mAdult1.Add(0);
							rate.mAdult2.Add(0);
							rate.mAdult3.Add(0);
							rate.mAdult4.Add(0);
							rate.mAdult5.Add(0);
							rate.mAdult6.Add(0);
							rate.mAdult7.Add(0);
							rate.mAdult8.Add(0);
							rate.mAdult9p.Add(0);
							rate.mChild1.Add(0);
							rate.mChild2.Add(0);
							rate.mChild3.Add(0);
							rate.mQuantity.Add((tmpItem.Quantity < 0 ? 0 : tmpItem.Quantity));
							break;

						case Enums.RateTypeConsts.perPerson:
							rate.mUnit.Add(0);
							rate.mAdultpp.Add(removeTrailingZeros(tmpItem.Rates.PerPerson));
							rate.mChild1pp.Add(removeTrailingZeros(tmpItem.Rates.Child1));
							rate.mChild2pp.Add(removeTrailingZeros(tmpItem.Rates.Child2));
							rate.mChild3pp.Add(removeTrailingZeros(tmpItem.Rates.Child3));
							rate.mAdult1.Add(0);
							rate.mAdult2.Add(0);
							rate.mAdult3.Add(0);
							rate.mAdult4.Add(0);
							rate.mAdult5.Add(0);
							rate.mAdult6.Add(0);
							rate.mAdult7.Add(0);
							rate.mAdult8.Add(0);
							rate.mAdult9p.Add(0);
							rate.mChild1.Add(0);
							rate.mChild2.Add(0);
							rate.mChild3.Add(0);
							rate.mQuantity.Add((tmpItem.Quantity < 0 ? 0 : tmpItem.Quantity));
							break;

						case Enums.RateTypeConsts.Sliding:
							rate.mUnit.Add(0);
							rate.mAdultpp.Add(0);
							rate.mChild1pp.Add(0);
							rate.mChild2pp.Add(0);
							rate.mChild3pp.Add(0);
							rate.mAdult1.Add(removeTrailingZeros(tmpItem.Rates.PerPerson));
							rate.mAdult2.Add(removeTrailingZeros(tmpItem.Rates.PerPerson2));
							rate.mAdult3.Add(removeTrailingZeros(tmpItem.Rates.PerPerson3));
							rate.mAdult4.Add(removeTrailingZeros(tmpItem.Rates.PerPerson4));
							rate.mAdult5.Add(removeTrailingZeros(tmpItem.Rates.PerPerson5));
							rate.mAdult6.Add(removeTrailingZeros(tmpItem.Rates.PerPerson6));
							rate.mAdult7.Add(removeTrailingZeros(tmpItem.Rates.PerPerson7));
							rate.mAdult8.Add(removeTrailingZeros(tmpItem.Rates.PerPerson8));
							rate.mAdult9p.Add(removeTrailingZeros(tmpItem.Rates.PerPerson9));
							rate.mChild1.Add(removeTrailingZeros(tmpItem.Rates.Child1));
							rate.mChild2.Add(removeTrailingZeros(tmpItem.Rates.Child2));
							rate.mChild3.Add(removeTrailingZeros(tmpItem.Rates.Child3));
							rate.mQuantity.Add((tmpItem.Quantity < 0 ? 0 : tmpItem.Quantity));
							break;
					}
				}
				result.Add(rate);
			}
			return result;
		}

		/// <summary>
		/// Dividing a decimal by 1 written with 28 decimal places leaves the value unchanged but
		/// makes .NET pick the smallest scale that represents it, so 12.500 becomes 12.5 and 80.00
		/// becomes 80.
		/// </summary>
		public decimal removeTrailingZeros(decimal value)
		{
			return value / 1.0000000000000000000000000000m;
		}

		/// <summary>
		/// Returns whether the weekday of the given date is checked in days. A missing name yields
		/// the default SelectedDays from FirstOrDefault, whose Checked is false. An invalid date,
		/// such as day 31 of a 30-day month, or a null days list throws, and the catch returns
		/// true.
		/// </summary>
		private bool applyToDay(int pYear, int pMonth, int pDay, List<SelectedDays> days)
		{
			try
			{
				DateTime tmpDay = new DateTime(pYear, pMonth, pDay);
				switch (tmpDay.DayOfWeek)
				{
					case DayOfWeek.Monday:
						return days.FirstOrDefault(d => d.Name == "Mon").Checked;

					case DayOfWeek.Tuesday:
						return days.FirstOrDefault(d => d.Name == "Tue").Checked;

					case DayOfWeek.Wednesday:
						return days.FirstOrDefault(d => d.Name == "Wed").Checked;

					case DayOfWeek.Thursday:
						return days.FirstOrDefault(d => d.Name == "Thur").Checked;

					case DayOfWeek.Friday:
						return days.FirstOrDefault(d => d.Name == "Fri").Checked;

					case DayOfWeek.Saturday:
						return days.FirstOrDefault(d => d.Name == "Sat").Checked;

					case DayOfWeek.Sunday:
						return days.FirstOrDefault(d => d.Name == "Sun").Checked;

				}
				return true; // shouldn't reach here
			}
			catch
			{
				return true;
			}
		}

		#endregion

		/// <summary>
		/// Copies all 17 price lists of rv2 into the matching lists of rv in place; mRateType,
		/// mQuantity and the IDs are left to the caller. Each list of rv must be at least as long
		/// as its counterpart in rv2 unless it is empty.
		/// </summary>
		public static void UpdateValues(SdhMonthRates.kRateVals rv, SdhMonthRates.kRateVals rv2)
		{
			updateFieldVals(rv.mAdult1, rv2.mAdult1);
			updateFieldVals(rv.mAdult2, rv2.mAdult2);
			updateFieldVals(rv.mAdult3, rv2.mAdult3);
			updateFieldVals(rv.mAdult4, rv2.mAdult4);
			updateFieldVals(rv.mAdult5, rv2.mAdult5);
			updateFieldVals(rv.mAdult6, rv2.mAdult6);
			updateFieldVals(rv.mAdult7, rv2.mAdult7);
			updateFieldVals(rv.mAdult8, rv2.mAdult8);
			updateFieldVals(rv.mAdult9p, rv2.mAdult9p);
			updateFieldVals(rv.mChild1, rv2.mChild1);
			updateFieldVals(rv.mChild2, rv2.mChild2);
			updateFieldVals(rv.mChild3, rv2.mChild3);
			updateFieldVals(rv.mUnit, rv2.mUnit);
			updateFieldVals(rv.mAdultpp, rv2.mAdultpp);
			updateFieldVals(rv.mChild1pp, rv2.mChild1pp);
			updateFieldVals(rv.mChild2pp, rv2.mChild2pp);
			updateFieldVals(rv.mChild3pp, rv2.mChild3pp);
		}

		/// <summary>
		/// For each of the 31 days, if any price list of rv2 is non-zero on that day, all 17 of
		/// rv's prices for that day take rv2's values; days where rv2 is all zero keep rv's values.
		/// Example: rv priced Monday to Friday and rv2 priced Saturday and Sunday for the same room
		/// type and month merge into one fully priced month. If both are priced on a day, rv2 wins.
		/// mQuantity is not merged, and every list needs 31 entries.
		/// </summary>
		private static void mergePricedDays(SdhMonthRates.kRateVals rv, SdhMonthRates.kRateVals rv2)
		{
			List<decimal>[] to = { rv.mAdult1, rv.mAdult2, rv.mAdult3, rv.mAdult4, rv.mAdult5, rv.mAdult6, rv.mAdult7, rv.mAdult8, rv.mAdult9p,
				rv.mChild1, rv.mChild2, rv.mChild3, rv.mUnit, rv.mAdultpp, rv.mChild1pp, rv.mChild2pp, rv.mChild3pp };
			List<decimal>[] from = { rv2.mAdult1, rv2.mAdult2, rv2.mAdult3, rv2.mAdult4, rv2.mAdult5, rv2.mAdult6, rv2.mAdult7, rv2.mAdult8, rv2.mAdult9p,
				rv2.mChild1, rv2.mChild2, rv2.mChild3, rv2.mUnit, rv2.mAdultpp, rv2.mChild1pp, rv2.mChild2pp, rv2.mChild3pp };
			for (int d = 0; d < 31; d++)
				if (from.Any(f => f[d] != 0))
					for (int k = 0; k < to.Length; k++)
						to[k][d] = from[k][d];
		}

		/// <summary>
		/// Leaves pApplyTo unchanged when it is empty. Otherwise its first pApplyFrom.Count entries
		/// take pApplyFrom's values, and the copy is repeated once per element of pApplyTo with the
		/// same result.
		/// </summary>
		private static void updateFieldVals(List<decimal> pApplyTo, List<decimal> pApplyFrom)
		{
			for (int i = 0; i < pApplyTo.Count; i++)
				for (int j = 0; j < pApplyFrom.Count; j++)
					pApplyTo[j] = pApplyFrom[j];
		}

		#region Linked Month Rate Functions
		/// <summary>
		/// Builds the child's room type months from the parent's stored months between today and
		/// the parent's last rate date, applying LinkedRule to each parent value. One template
		/// entry per room type and product of the rate name is restamped to each parent month in
		/// turn, filled from the parent, and saved when that month ends. Returns the outcome of the
		/// last month saved, with a reason in tmpMsg on failure.
		/// </summary>
		private bool saveLinkedMonthRate(SdhRateName pRateName, out string tmpMsg)
		{
			tmpMsg = string.Empty;
			bool HasBeenAdded = false;
			if (pRateName == null || pRateName.RateNameID <= 0 || pRateName.ProductTypeIDs.Count <= 0)
			{
				tmpMsg = "The Current Rate is invalid.";
				return false;
			}

			try
			{
				SdhMonthRates tmpRate = new SdhMonthRates();

				// Calculate number of months between rates need figure
				DateTime tmpStartDate = DateTime.Now;

				// how many months rates exist for parent
				DateTime tmpParentExpiryDate = SdhMonthRates.GetLastDateForRate(LinkedToRateID);
				// A parent with no stored rates is treated as ending today.
				if (tmpParentExpiryDate == DateTime.MinValue)
					tmpParentExpiryDate = tmpStartDate;

				// Inclusive month count from now to the parent's last date; for example, today in
				// March and a last date in June gives 4.
				int tmpMonths = (tmpParentExpiryDate.Year - tmpStartDate.Year) * 12 + tmpParentExpiryDate.Month - tmpStartDate.Month + 1;
				// Fails only when the parent's last date is before today and its month number
				// differs from the current one; a parent ending earlier in the current month still
				// links for that month.
				if (tmpParentExpiryDate.Date < tmpStartDate.Date && tmpStartDate.Month != tmpParentExpiryDate.Month)
				{
					tmpMsg = "\nThe Rate you are trying to link to (<b>" + SdhRateNames.GetRateName(LinkedToRateID) + "</b>) has Expired, please insert new rates first.";
					return false;
				}

				if (tmpMonths <= 0)
					tmpMonths = 1;

				// 1. setup an empty month rate
				int tmpRateIDForLinkedRate = pRateName.RateNameID;
				tmpRate = new SdhMonthRates(mIsPackage, tmpRateIDForLinkedRate);
				tmpRate.mRateVals = new List<SdhMonthRates.kRateVals>();

				// Room type templates take rate type 2 and product templates rate type 0, matching
				// sliding and per unit in the legend in saveRatePeriods; all prices start at zero.
				foreach (int prodId in pRateName.ProductTypeIDs)
					tmpRate.mRateVals.Add(getEmptyRateVals(-1, prodId, 2, tmpStartDate.Month, tmpStartDate.Year, pRateName.RateNameID));


				// We don't currently allow selecting products when linking rate
				foreach (int prodId in pRateName.ProductIDs)
					tmpRate.mRateVals.Add(getEmptyRateVals(prodId, -1, 0, tmpStartDate.Month, tmpStartDate.Year, pRateName.RateNameID));

				// 2. load periods from existing rates
				SdhMonthRates tmpParentRate = SdhMonthRates.LoadRange(LinkedToRateID, tmpStartDate, tmpParentExpiryDate);
				// An empty parent range ends the link with an error before anything is saved.
				if (tmpParentRate == null || tmpParentRate.mRateVals == null || tmpParentRate.mRateVals.Count <= 0)
				{
					tmpMsg = "The Parent Rate is invalid.";
					return false;
				}

				DateTime tmpLastDate = DateTime.MinValue;

				bool tmpLastAdd = true;
				SdhMonthRates.kRateVals[] tmpParentRateVal = tmpParentRate.mRateVals.ToArray();

				// Only the parent's room type entries are used. Entries of one month must sit next
				// to each other in mRateVals, since a month is saved when the next entry belongs
				// to another month.
				for (int i = 0; i < tmpParentRateVal.Length; i++)
				{
					if (tmpParentRateVal[i].mProductTypeID > 0)
					{
						// On the first entry of each new month, every template is restamped to
						// that month with mMonthRateID set to -1.
						if (tmpLastDate == DateTime.MinValue || tmpLastDate.Year != tmpParentRateVal[i].mYear || tmpLastDate.Month != tmpParentRateVal[i].mMonth)
						{
							tmpLastDate = new DateTime(tmpParentRateVal[i].mYear, tmpParentRateVal[i].mMonth, 1);
							if (tmpRate != null && tmpRate.mRateVals != null)
								for (int j = 0; j < tmpRate.mRateVals.Count; j++) // reset the defaults for the linked rates
								{
									tmpRate.mRateVals[j].mMonthRateID = -1;
									tmpRate.mRateVals[j].mMonth = tmpLastDate.Month;
									tmpRate.mRateVals[j].mYear = tmpLastDate.Year;
								}
						}

						// This is save a Room Type monthrate
						if (tmpRate != null && tmpRate.mRateVals != null)
						{
							for (int j = 0; j < tmpRate.mRateVals.Count; j++)
							{
								// A template matches when its room type equals the parent entry's
								// and it is stamped with the same month; the rule output then
								// overwrites its rate type and prices.
								if (tmpRate.mRateVals[j].mProductTypeID > 0 && tmpRate.mRateVals[j].mRateNameID > 0 && tmpParentRateVal[i].mProductTypeID == tmpRate.mRateVals[j].mProductTypeID
									&& tmpRate.mRateVals[j].mMonth == tmpParentRateVal[i].mMonth && tmpRate.mRateVals[j].mYear == tmpParentRateVal[i].mYear)
								{
									#region single room save

									SdhMonthRates.kRateVals rv = ApplyRuleToRate(pRateName, mIsPackage, tmpParentRateVal[i], LinkedRule);
									tmpRate.mRateVals[j].mRateType = rv.mRateType;
									UpdateValues(tmpRate.mRateVals[j], rv);
									#endregion
									break;
								}
							}

							// check if we have Last Date of Month and save - maybe this month record is complete
							tmpLastAdd = (i + 1 < tmpParentRateVal.Length ? tmpLastDate.Year != tmpParentRateVal[i + 1].mYear || !(tmpLastDate.Month == tmpParentRateVal[i + 1].mMonth) : true);
							if (tmpLastAdd)
							{
								// A failed month only sets tmpMsg; later months are still
								// attempted, and HasBeenAdded reflects the last one.
								HasBeenAdded = SavePeriod(tmpRate, tmpRate.IsPackage);
								if (!HasBeenAdded)
								{
									tmpMsg = "\nSave Period Failed for " + tmpLastDate.ToShortDateString() + ".";
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Utils.WriteLog(ex, Utils.LogType.jLogError);
				return false;
			}
			return HasBeenAdded;
		}

		/// <summary>
		/// Returns an entry for one item and month with 31 zero slots in every price list and in
		/// mQuantity, and mChargeExtrasOn set to a single 1.
		/// </summary>
		private SdhMonthRates.kRateVals getEmptyRateVals(int pProdID, int pProdTypeID, int pRateType, int pMonth, int pYear, int pRateNameID)
		{
			SdhMonthRates.kRateVals result = new SdhMonthRates.kRateVals()
			{
				mMonthRateID = -1,
				mIsActive = true,
				mVenueID = GarletorCache.ActiveVenue.VenueID,
				mRateNameID = pRateNameID,
				mIsPackage = mIsPackage,
				mRateType = pRateType,
				mProductID = pProdID,
				mProductTypeID = pProdTypeID,
				mMonth = pMonth,
				mYear = pYear,
				mAdult1 = new List<decimal>(),
				mAdult2 = new List<decimal>(),
				mAdult3 = new List<decimal>(),
				mAdult4 = new List<decimal>(),
				mAdult5 = new List<decimal>(),
				mAdult6 = new List<decimal>(),
				mAdult7 = new List<decimal>(),
				mAdult8 = new List<decimal>(),
				mAdult9p = new List<decimal>(),
				mChild1 = new List<decimal>(),
				mChild2 = new List<decimal>(),
				mChild3 = new List<decimal>(),
				mUnit = new List<decimal>(),
				mAdultpp = new List<decimal>(),
				mChild1pp = new List<decimal>(),
				mChild2pp = new List<decimal>(),
				mChild3pp = new List<decimal>(),
				mQuantity = new List<int>(),
				mChargeExtrasOn = new List<int>(1) { 1 }
			};

			for (int i = 0; i < 31; i++)
			{
				result.mUnit.Add(0);
				result.mAdultpp.Add(0);
				result.mChild1pp.Add(0);
				result.mChild2pp.Add(0);
				result.mChild3pp.Add(0);
				result.mAdult1.Add(0);
				result.mAdult2.Add(0);
				result.mAdult3.Add(0);
				result.mAdult4.Add(0);
				result.mAdult5.Add(0);
				result.mAdult6.Add(0);
				result.mAdult7.Add(0);
				result.mAdult8.Add(0);
				result.mAdult9p.Add(0);
				result.mChild1.Add(0);
				result.mChild2.Add(0);
				result.mChild3.Add(0);
				result.mQuantity.Add(0);
			}

			return result;
		}

		/// <summary>
		/// Derives a child rate value from a parent value through the rule, for every daily price
		/// slot. It returns an empty kRateVals (null lists) when the child rate is invalid, the
		/// parent entry is a product, or the child is not linked to a parent. A child linked with
		/// no rule takes the parent's values unchanged.
		/// </summary>
		public static SdhMonthRates.kRateVals ApplyRuleToRate(SdhRateName pRateName, bool pIsPackage, SdhMonthRates.kRateVals pParentRateVal, LinkedRateRule pLinkedRule)
		{
			// A default rule is substituted so the daily loop never calls through null.
			if (pLinkedRule == null)
				pLinkedRule = new LinkedRateRule();

			if (pRateName == null || pRateName.RateNameID <= 0)
				return new SdhMonthRates.kRateVals();

			if (pParentRateVal.mProductID > 0) //Cannot yet be done against a product
				return new SdhMonthRates.kRateVals();

			if (pRateName.LinkedRateID <= 0)
				return new SdhMonthRates.kRateVals();

			// The result keeps the parent's rate type, room type, month and year but takes the
			// child's rate name ID; mQuantity is all zero and mChargeExtrasOn is a single 1.
			SdhMonthRates.kRateVals result = new SdhMonthRates.kRateVals()
			{
				mMonthRateID = -1,
				mIsActive = true,
				mVenueID = GarletorCache.ActiveVenue.VenueID,
				mRateNameID = pRateName.RateNameID,
				mIsPackage = pIsPackage,
				mRateType = pParentRateVal.mRateType,
				mProductID = -1,
				mProductTypeID = pParentRateVal.mProductTypeID,
				mMonth = pParentRateVal.mMonth,
				mYear = pParentRateVal.mYear,
				mAdult1 = new List<decimal>(),
				mAdult2 = new List<decimal>(),
				mAdult3 = new List<decimal>(),
				mAdult4 = new List<decimal>(),
				mAdult5 = new List<decimal>(),
				mAdult6 = new List<decimal>(),
				mAdult7 = new List<decimal>(),
				mAdult8 = new List<decimal>(),
				mAdult9p = new List<decimal>(),
				mChild1 = new List<decimal>(),
				mChild2 = new List<decimal>(),
				mChild3 = new List<decimal>(),
				mUnit = new List<decimal>(),
				mAdultpp = new List<decimal>(),
				mChild1pp = new List<decimal>(),
				mChild2pp = new List<decimal>(),
				mChild3pp = new List<decimal>(),
				mQuantity = new List<int>(),
				mChargeExtrasOn = new List<int>(1) { 1 }
			};

			// Reads indexes 0 to 30 of every parent price list, so each must hold at least 31
			// entries.
			for (int i = 0; i < 31; i++)
			{
				result.mAdult1.Add(pLinkedRule.ApplyRule(pParentRateVal.mAdult1[i]));
				result.mAdult2.Add(pLinkedRule.ApplyRule(pParentRateVal.mAdult2[i]));
				result.mAdult3.Add(pLinkedRule.ApplyRule(pParentRateVal.mAdult3[i]));
				result.mAdult4.Add(pLinkedRule.ApplyRule(pParentRateVal.mAdult4[i]));
				result.mAdult5.Add(pLinkedRule.ApplyRule(pParentRateVal.mAdult5[i]));
				result.mAdult6.Add(pLinkedRule.ApplyRule(pParentRateVal.mAdult6[i]));
				result.mAdult7.Add(pLinkedRule.ApplyRule(pParentRateVal.mAdult7[i]));
				result.mAdult8.Add(pLinkedRule.ApplyRule(pParentRateVal.mAdult8[i]));
				result.mAdult9p.Add(pLinkedRule.ApplyRule(pParentRateVal.mAdult9p[i]));
				result.mChild1.Add(pLinkedRule.ApplyRule(pParentRateVal.mChild1[i]));
				result.mChild2.Add(pLinkedRule.ApplyRule(pParentRateVal.mChild2[i]));
				result.mChild3.Add(pLinkedRule.ApplyRule(pParentRateVal.mChild3[i]));
				result.mUnit.Add(pLinkedRule.ApplyRule(pParentRateVal.mUnit[i]));
				result.mAdultpp.Add(pLinkedRule.ApplyRule(pParentRateVal.mAdultpp[i]));
				result.mChild1pp.Add(pLinkedRule.ApplyRule(pParentRateVal.mChild1pp[i]));
				result.mChild2pp.Add(pLinkedRule.ApplyRule(pParentRateVal.mChild2pp[i]));
				result.mChild3pp.Add(pLinkedRule.ApplyRule(pParentRateVal.mChild3pp[i]));
				result.mQuantity.Add(0);
			}
			return result;
		}

		/// <summary>
		/// For a parent rate, removes the month rates of one room type from every child rate that
		/// lists that room type. Does nothing for invalid IDs, for a rate that is itself a child,
		/// or when there are no children.
		/// </summary>
		internal static void RemoveFromChildMonthRates(int pProductTypeID, int pParentRateNameID)
		{
			if (pParentRateNameID <= 0 || pProductTypeID <= 0)
				return;

			if (SdhRateNames.LoadRateName(pParentRateNameID).LinkedRateID > 0) // return if this is not a parent
				return;

			var childRates = GetChildMonthRates(pParentRateNameID);
			if (childRates == null || childRates.Count <= 0)
				return;

			SdhMonthRates tmpMonthRate = new SdhMonthRates();

			foreach (SdhRateName childRateName in childRates)
				if (childRateName.ProductTypeIDs != null && childRateName.ProductTypeIDs.Count > 0 && childRateName.ProductTypeIDs.Contains(pProductTypeID))
					tmpMonthRate.RemoveMonthRates(-1, pProductTypeID, childRateName.RateNameID, -1);

		}

		#endregion

		/// <summary>
		/// Writes the first period of RatePeriods into the stored months of an existing, unlinked
		/// rate. For each month in the period's range it loads that month. If stored entries exist,
		/// the item prices overwrite the slots for the period's checked weekdays; otherwise fresh
		/// entries are built as in Save. Later periods in RatePeriods are not read.
		/// </summary>
		public Structs.ResponseStruct AddNewPeriod(RoomRateWizard pRateData, int pActiveUserID, int pRateNameID, bool pIsAccom)
		{
			Structs.ResponseStruct result = new Structs.ResponseStruct() { ID = -1, Result = true, CaptionText = string.Empty, MessageText = string.Empty };

			// save to rate 	
			if (pRateNameID <= 0)
			{
				result.MessageText = "";
				result.Result = false;
				return result;
			}

			if (LinkedToRateID > 0)
			{
				result.MessageText = "Cannot add to a linked rate";
				result.Result = false;
				return result;
			}

			if (RatePeriods == null || RatePeriods.Count <= 0)
			{
				result.MessageText = "Add at least one product type !";
				result.Result = false;
				return result;
			}

			// Needed before getRateForMonth stamps mIsPackage onto new entries.
			mIsPackage = hasRoomTypesAndProducts();

			SdhRateName pRateName = SdhRateNames.LoadRateName(pRateNameID);

			if (pRateName != null)
			{
				RatePeriod tmpPeriod = RatePeriods[0].Period;
				List<RoomRateItem> tmpRateItems = RatePeriods[0].RateItems;

				DateTime start = new DateTime(tmpPeriod.FromYear, tmpPeriod.FromMonth + 1, 1);
				DateTime end = new DateTime(tmpPeriod.ToYear, tmpPeriod.ToMonth + 1, 1);

				// Same inclusive month count as in saveRatePeriods: March to May of one year gives
				// 5 - 3 + 1 = 3 months.
				int tmpMonths = (end.Year - start.Year) * 12 + end.Month - start.Month + 1;
				if (tmpMonths == 0)
					tmpMonths = 1;

				DateTime tmpDate = start;
				for (int i = 0; i < tmpMonths; i++)
				{
					// When mRateVals comes back null, the month is treated as absent and built
					// afresh in the else branch.
					SdhMonthRates tmpMonthRate = new SdhMonthRates(tmpDate.Month, tmpDate.Year, pRateNameID);
					if (tmpMonthRate != null)
					{
						if (tmpMonthRate.mRateVals != null)
						{
							foreach (SdhMonthRates.kRateVals rateVals in tmpMonthRate.mRateVals)
							{
								RoomRateItem tmpItem = new RoomRateItem();
								// Stored entries are matched to items by product ID, else by room
								// type. When nothing matches, FirstOrDefault on the struct list
								// returns a default item with a null Name, and that entry is
								// skipped untouched.
								if (rateVals.mProductID > 0)
									tmpItem = tmpRateItems.FirstOrDefault(r => r.ProductID == rateVals.mProductID);
								else
									tmpItem = tmpRateItems.FirstOrDefault(r => r.ProductTypeID == rateVals.mProductTypeID);

								if (String.IsNullOrEmpty(tmpItem.Name))
									continue;
								// Only the slots of the item's own rate type are overwritten on
								// checked days; slots of other rate types and unchecked days keep
								// their stored values.
								for (int i2 = 0; i2 < 31; i2++)
								{
									if (applyToDay(tmpDate.Year, tmpDate.Month, i2 + 1, tmpPeriod.Days))
									{
										switch (tmpItem.RateType)
										{
											case Enums.RateTypeConsts.perUnit:
												rateVals.mUnit[i2] = removeTrailingZeros(tmpItem.Rates.PerUnit);
												break;
											case Enums.RateTypeConsts.perPerson:
												rateVals.mAdultpp[i2] = removeTrailingZeros(tmpItem.Rates.PerPerson);
												rateVals.mChild1pp[i2] = removeTrailingZeros(tmpItem.Rates.Child1);
												rateVals.mChild2pp[i2] = removeTrailingZeros(tmpItem.Rates.Child2);
												rateVals.mChild3pp[i2] = removeTrailingZeros(tmpItem.Rates.Child3);
												break;
											case Enums.RateTypeConsts.Sliding:
												rateVals.mAdult1[i2] = removeTrailingZeros(tmpItem.Rates.PerPerson);
												rateVals.mAdult2[i2] = removeTrailingZeros(tmpItem.Rates.PerPerson2);
												rateVals.mAdult3[i2] = removeTrailingZeros(tmpItem.Rates.PerPerson3);
												rateVals.mAdult4[i2] = removeTrailingZeros(tmpItem.Rates.PerPerson4);
												rateVals.mAdult5[i2] = removeTrailingZeros(tmpItem.Rates.PerPerson5);
												rateVals.mAdult6[i2] = removeTrailingZeros(tmpItem.Rates.PerPerson6);
												rateVals.mAdult7[i2] = removeTrailingZeros(tmpItem.Rates.PerPerson7);
												rateVals.mAdult8[i2] = removeTrailingZeros(tmpItem.Rates.PerPerson8);
												rateVals.mAdult9p[i2] = removeTrailingZeros(tmpItem.Rates.PerPerson9);
												rateVals.mChild1[i2] = removeTrailingZeros(tmpItem.Rates.Child1);
												rateVals.mChild2[i2] = removeTrailingZeros(tmpItem.Rates.Child2);
												rateVals.mChild3[i2] = removeTrailingZeros(tmpItem.Rates.Child3);
												break;

										}
									}
								}
							}
							SaveNewPeriod(tmpMonthRate, pIsAccom);
						}
						else
						{
							// month rate does not exist in DB - add new month rates
							tmpMonthRate.mRateVals = new List<SdhMonthRates.kRateVals>();
							// Built from RatePeriods[0] so every item gets an entry, with zeros on
							// excluded days.
							List<SdhMonthRates.kRateVals> rateValsForTheMonth = getRateForMonth(RatePeriods[0], tmpDate.Month, tmpDate.Year, pRateNameID);
							tmpMonthRate.mRateVals.AddRange(rateValsForTheMonth);
							SaveNewPeriod(tmpMonthRate, pIsAccom);
						}
					}
					tmpDate = tmpDate.AddMonths(1);
				}
			}
			else
			{
				result.MessageText = "Could not load the rate";
				result.Result = false;
			}
			return result;
		}


		#region ChildRatesParentExtras

		/// <summary>
		/// This gets all child monthly rates for the parent
		/// </summary>
		/// <param name="pParentRateNameID">pParentRateNameID</param>
		public static List<SdhRateName> GetChildMonthRates(int pParentRateNameID)
		{
			// Returns null rather than an empty list in every no-result case: invalid ID, a rate
			// that is itself a child, or no children.
			if (pParentRateNameID <= 0)
				return null;

			if (SdhRateNames.HasLinkedRateID(pParentRateNameID)) // If Child we don't update its children because it doesn't have any (only one level deep)
				return null;

			List<SdhRateName> childRates = SdhRateNames.LoadChildMonthRates(pParentRateNameID);
			if (childRates == null || childRates.Count <= 0)
				return null;

			return childRates;
		}

		/// <summary>
		/// Update all child rates with new rates this is done with multithreading
		/// </summary>
		public static void ApplyParentToChildren(SdhMonthRates pParentRate, bool pIsAccom, List<int> pRoomPriceGenieProductTypeIDs = null)
		{
			// pParentRate must carry the rate ID and at least one entry. The entries should all be
			// one month, since copyParentToChild takes the month from the first one.
			if (pParentRate == null || pParentRate.RateNameID <= 0)
				return;

			if (pParentRate == null || pParentRate.mRateVals == null || pParentRate.mRateVals.Count <= 0)
				return;

			if (SdhRateNames.HasLinkedRateID(pParentRate.RateNameID)) // If Child we don't update its children because it doesn't have any (only one level deep)
				return;

			List<SdhRateName> childRates = RoomRateWizard.GetChildMonthRates(pParentRate.RateNameID);
			if (childRates == null || childRates.Count <= 0)
				return;

			#region Multithreading (since child rates do not effect each other)
			// One task per child: each builds and saves its own child month and reads pParentRate
			// without changing it. Each foreach iteration captures its own childRateName, and
			// WaitAll blocks until all tasks finish, rethrowing any task exception inside an
			// AggregateException.
			Task[] tasks = new Task[childRates.Count];
			int i = 0;
			foreach (SdhRateName childRateName in childRates)
			{
				tasks[i] = Task.Factory.StartNew(() => copyParentToChild(pParentRate, childRateName, pIsAccom, pRoomPriceGenieProductTypeIDs));
				i++;
			}
			Task.WaitAll(tasks); 
			#endregion
		}

		/// <summary>
		/// Loads the child's stored month matching the parent's first entry and adds any room type
		/// the parent has and the child lacks. It then overwrites each matching child room type
		/// with the parent's values passed through the child's linked rule. Children without room
		/// types are skipped. Package children are saved through SavePeriod, others directly with
		/// pIsAccom.
		/// </summary>
		private static void copyParentToChild(SdhMonthRates pParentRate, SdhRateName pChildRateName, bool pIsAccom, List<int> pRoomPriceGenieProductTypeIDs = null)
		{
			if (pChildRateName.ProductTypeIDs == null || pChildRateName.ProductTypeIDs.Count <= 0)
				return;

			SdhMonthRates tmpChildMonthRate = new SdhMonthRates(pParentRate.mRateVals[0].mMonth, pParentRate.mRateVals[0].mYear, pChildRateName.RateNameID);
			LinkedRateRule tmpLinkedRule = new LinkedRateRule(pChildRateName.LinkedWithRuleID);
			tmpChildMonthRate.mRateVals = RoomRateWizard.addMissingProductTypes(tmpChildMonthRate.mRateVals, pParentRate.mRateVals, pChildRateName, tmpLinkedRule);
			if (tmpChildMonthRate.mRateVals == null || tmpChildMonthRate.mRateVals.Count <= 0)
				return;

			SdhMonthRates.kRateVals[] tmpParentRateVal = pParentRate.mRateVals.ToArray();
			// Writes made by UpdateValues below land in the lists held by
			// tmpChildMonthRate.mRateVals, since those lists are shared with the array elements.
			SdhMonthRates.kRateVals[] tmpCurChildRateVal = tmpChildMonthRate.mRateVals.ToArray();

			for (int i = 0; i < tmpParentRateVal.Length; i++)
			{
				if (tmpParentRateVal[i].mProductTypeID > 0)
				{
					if (GarletorCache.ListIsNullOrEmpty(pRoomPriceGenieProductTypeIDs) || pRoomPriceGenieProductTypeIDs.Contains(tmpParentRateVal[i].mProductTypeID)) // use pRoomPriceGenieProductTypeIDs as a filter if it is not null
					{
						for (int j = 0; j < tmpCurChildRateVal.Length; j++)
						{
							if (tmpCurChildRateVal[j].mProductTypeID > 0 && tmpCurChildRateVal[j].mRateNameID > 0 && tmpParentRateVal[i].mProductTypeID == tmpCurChildRateVal[j].mProductTypeID)
							{
								#region single room save foreach product
								SdhMonthRates.kRateVals rv = ApplyRuleToRate(pChildRateName, pChildRateName.IsPackage, tmpParentRateVal[i], tmpLinkedRule);
								tmpCurChildRateVal[j].mRateType = rv.mRateType;
								UpdateValues(tmpCurChildRateVal[j], rv);

								#endregion
								break;
							}
						}
					}
				}
			}
			if (tmpChildMonthRate.IsPackage)
				RoomRateWizard.SavePeriod(tmpChildMonthRate, tmpChildMonthRate.IsPackage);
			else
				tmpChildMonthRate.Save(pIsAccom, -1, false, tmpChildMonthRate.IsPackage);
		}

		// it currently does not add any missing Products, just missing ProductTypes
		private static List<SdhMonthRates.kRateVals> addMissingProductTypes(List<SdhMonthRates.kRateVals> pChildRateVals, List<SdhMonthRates.kRateVals> pParentRateVals, SdhRateName pChildRateName, LinkedRateRule pLinkedWithRule)
		{
			// Appends one rule-derived entry for each parent room type the child has no entry for,
			// and returns the child list, creating it when null. A child entry counts only if its
			// rate name ID is above 0. A room type repeated in the parent is added once, as long
			// as ApplyRuleToRate returned a filled entry, because that appended entry then
			// matches.
			bool productExists = false;
			if (pChildRateVals == null)
				pChildRateVals = new List<SdhMonthRates.kRateVals>();

			for (int i = 0; i < pParentRateVals.Count; i++) // product type rates
			{
				if (pParentRateVals[i].mProductTypeID > 0)
				{
					for (int j = 0; j < pChildRateVals.Count; j++)
						if (pChildRateVals[j].mProductTypeID > 0 && pChildRateVals[j].mRateNameID > 0
							&& pParentRateVals[i].mProductTypeID == pChildRateVals[j].mProductTypeID)
						{
							productExists = true;
							break;
						}

					if (!productExists)
					{
						SdhMonthRates.kRateVals rv = ApplyRuleToRate(pChildRateName, pChildRateName.IsPackage, pParentRateVals[i], pLinkedWithRule);
						pChildRateVals.Add(rv);
					}
					// Reset for the next parent entry.
					productExists = false;
				}
			}

			// we don't add any missing Products, just missing ProductTypes
			return pChildRateVals;
		}

		#endregion

		#region Save Month Rates
		/// <summary>
		/// Does nothing for non-package rates or when no details items exist. Each month entry is
		/// matched to a details item by room type, else by product, and takes its invoice
		/// description. A FirstOrDefault miss returns a default item with both IDs 0, which the
		/// check below skips.
		/// </summary>
		private void setPackageDetails(ref SdhMonthRates pMonthRate)
		{
			// Add/Set package rate invoice description for each room rate period item
			// For e.g when chalets are booked Guest will see breakfast description as accommodation full board
			if (!mIsPackage)
				return;
			if (this.PackageDetails.Items != null && this.PackageDetails.Items.Count > 0)
			{
				PackageDetailsItem tmpDetails = new PackageDetailsItem();
				foreach (SdhMonthRates.kRateVals rate in pMonthRate.mRateVals)
				{
					if (rate.mProductTypeID > 0)
						tmpDetails = PackageDetails.Items.FirstOrDefault(i => i.ProductTypeID == rate.mProductTypeID);
					else if (rate.mProductID > 0)
						tmpDetails = PackageDetails.Items.FirstOrDefault(i => i.ProductID == rate.mProductID);

					if (tmpDetails.ProductID > 0 || tmpDetails.ProductTypeID > 0)
						rate.mInvoiceDescription = tmpDetails.InvoiceDescription;
				}
			}
		}



		/// <summary>
		/// For a package, the save always runs as accommodation. Otherwise it runs as accommodation
		/// only when every entry is a room type, so one product entry makes it non-accommodation;
		/// an empty list counts as all room types.
		/// </summary>
		public static bool SavePeriod(SdhMonthRates monthRate, bool pHasRoomTypesAndProducts, bool pApplyToChilren = false)
		{
			bool tmpIsAccom = true;
			if (!pHasRoomTypesAndProducts)
				tmpIsAccom = monthRate.mRateVals.All(r => r.mProductTypeID > 0);

			return monthRate.Save(tmpIsAccom, -1, false, pHasRoomTypesAndProducts, pApplyToChilren);
		}

		/// <summary>
		/// Unlike SavePeriod, the accommodation flag comes from the caller and the package flag
		/// from the month rate itself.
		/// </summary>
		public static bool SaveNewPeriod(SdhMonthRates monthRate, bool pIsAccom)
		{
			return monthRate.Save(pIsAccom, -1, false, monthRate.IsPackage);
		}
		#endregion

		#region Save Linked Month Rate

		/// <summary>
		/// Used for the product entries left in a linked rate after its room types were derived
		/// from the parent; the arguments are the same on every call.
		/// </summary>
		private bool saveLinkedRateExtras(SdhMonthRates monthRate)
		{
			return monthRate.Save(false, -1, true, false);
		}

		#endregion
	}
}
