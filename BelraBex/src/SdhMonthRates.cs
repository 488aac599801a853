/*
 * Loads, edits and stores per-month rate tables kept in the SdMonthRates database table. Each row
 * holds one rate name, month and year for either a single product or a product type, with 31
 * comma-separated daily amounts per price column. The private Load builds mRateVals with one
 * kRateVals per row: add creates the 31-slot lists and the parsed row values overwrite them. Save
 * deletes the matching rows for the first entry's month and re-inserts each qualifying entry
 * inside a transaction, assigning fresh IDs. Static helpers read prices or rate types for a date,
 * copy one month onto others, list saved months, remove products, and exchange data with an API
 * through APIRateValues arrays. The IsPackage and RateNameID properties read element 0 of
 * mRateVals, so a non-null list is expected to be non-empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Security.Principal;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using BelraBex;
using static System.Net.WebRequestMethods;
using LanteLio;
using Newtonsoft.Json.Linq;
using static System.Net.Mime.MediaTypeNames;
using System.Threading;
namespace BelraBex
{
	/// <summary>
	/// Holds the month rate entries for one rate name. mIsPackage and mRateNameID are private
	/// copies set by the constructors and SetPrivateVarsForSave. The public IsPackage and
	/// RateNameID properties ignore those copies and read the first entry of mRateVals, returning
	/// false and -1 when the list is null. MayChargePackageExtra reads the private mIsPackage, not
	/// the property.
	/// </summary>
	public class SdhMonthRates
	{bool mIsPackage;public bool IsPackage{get{if(mRateVals!=null&&mRateVals[0].mIsPackage){return true;}return false;}}
		/// <summary>
		/// Reads element 0 whenever the list is non-null, so it needs at least one entry in that
		/// case.
		/// </summary>
		public int RateNameID{get{if(mRateVals!=null){return mRateVals[0].mRateNameID;}return -1;}}int mRateNameID=-1;

		/// <summary>
		/// One entry per SdMonthRates row. Null means nothing is loaded, and readers check for null
		/// before indexing element 0. After LoadRange the entries can span several months.
		/// </summary>
		public List<kRateVals> mRateVals;
		/// <summary>
		/// Set only by LoadRange. Save refuses to write such an object because its delete step is
		/// driven by the first entry's month alone.
		/// </summary>
		bool mRangeLoaded;

		/// <summary>
		/// Flat, serializable shape used for API exchange, with one value per room type, month and
		/// year. The static add helper sizes every price array to 31 slots. Single and Sharing map
		/// to mAdult1 and mAdult2 when saved back.
		/// </summary>
		[Serializable]
		public struct APIRateValues
		{
			public int RateNameID;
			public int MonthRateID;
			public string RateName;
			public string RoomTypeName;
			public int RoomTypeID;
			public int Month;
			public int Year;
			/// <summary>
			/// Holds the enum name as text. SaveAPIRates matches it case-insensitively against
			/// perunit and perperson and treats anything else as Sliding.
			/// </summary>
			public string RateType;
			/// <summary>
			/// Indexed by day of month minus one, with 31 slots whatever the month's length.
			/// </summary>
			public decimal[] Single;
			public decimal[] Sharing;
			public decimal[] Adult3;
			public decimal[] Adult4;
			public decimal[] Adult5;
			public decimal[] Adult6;
			public decimal[] Adult7;
			public decimal[] Adult8;
			public decimal[] Adult9p;
			public decimal[] Child1;
			public decimal[] Child2;
			public decimal[] Child3;
			public decimal[] Unit;
			public decimal[] Adultpp;
			public decimal[] Child1pp;
			public decimal[] Child2pp;
			public decimal[] Child3pp;

		}

		#region Public Structs
		/// <summary>
		/// Result of GetDayRateDetails: one product's prices for a single date, taken from that
		/// day's position in the stored comma lists by the query itself.
		/// </summary>
		public struct DayRateValues
		{
			public int RateNameID;
			public int MonthRateID;
			public DateTime Date;
			/// <summary>
			/// An Enums.RateTypeConsts value as int, chosen between the product type's and the
			/// product's own rate type.
			/// </summary>
			public int RateType;
			public int ProductID;
			public int ProductTypeID;

			public decimal Adultpp;
			public decimal Child1pp;
			public decimal Child2pp;
			public decimal Child3pp;
			public decimal Unit;
		}
		#endregion
		/// <summary>
		/// A mutable class, not a struct, so a local taken from mRateVals refers to the same object
		/// and edits to it change the list entry. Code tests mProductID first and treats an entry
		/// as a product-type entry only when mProductID is not positive.
		/// </summary>
		public class kRateVals
		{
			/// <summary>
			/// -1 until read from the database or replaced by a fresh sequence value in Save.
			/// </summary>
			public int mMonthRateID;
			public int mProductID;
			public int mProductTypeID;
			public int mVenueID;
			public int mMonth;
			public int mYear;
			/// <summary>
			/// An Enums.RateTypeConsts value, stored as a byte. It decides which lists the lookups
			/// read: the Adult and Child lists for Sliding, the pp lists for perPerson, or Unit for
			/// perUnit.
			/// </summary>
			public int mRateType;
			public int mRateNameID;
			public bool mIsActive;
			public bool mIsPackage;
			/// <summary>
			/// Single-element list in which only index 0 is read or written. Save stores 0 when
			/// that value is not positive.
			/// </summary>
			public List<int> mChargeExtrasOn;
			public string mInvoiceDescription;
			/// <summary>
			/// 31 daily integers, saved as a comma list like the prices.
			/// </summary>
			public List<int> mQuantity;

			/// <summary>
			/// Each price list has 31 slots indexed by day of month minus one. Slots past the
			/// month's end are kept but never reached by date lookups.
			/// </summary>
			public List<decimal> mAdult1;
			public List<decimal> mAdult2;
			public List<decimal> mAdult3;
			public List<decimal> mAdult4;
			public List<decimal> mAdult5;
			public List<decimal> mAdult6;
			public List<decimal> mAdult7;
			public List<decimal> mAdult8;
			public List<decimal> mAdult9p;
			public List<decimal> mChild1;
			public List<decimal> mChild2;
			public List<decimal> mChild3;
			public List<decimal> mUnit;
			public List<decimal> mAdultpp;
			public List<decimal> mChild1pp;
			public List<decimal> mChild2pp;
			public List<decimal> mChild3pp;
		}

		/// <summary>
		/// Loads one month filtered by product or product type when pRateNameID is positive.
		/// Otherwise the object stays empty with mRateVals null. Load resets mRateVals, so it is
		/// also null when no row matched.
		/// </summary>
		public SdhMonthRates(int pMonth,int pYear,int pRateNameID, int pProductID,int pProductTypeID)
		{
			mRateNameID=-1;
			mRateVals=null;
			if(pRateNameID>0){Load(pRateNameID,pMonth,pYear,pProductID,pProductTypeID);
				// Copies the first entry's rate name and package flag into the private fields.
				if(mRateVals!=null){ mRateNameID=mRateVals[0].mRateNameID; mIsPackage=mRateVals[0].mIsPackage;}
			}
		}
		/// <summary>
		/// Loads every product and product-type row of the month for this rate name.
		/// </summary>
		public SdhMonthRates(int pMonth,int pYear,int pRateNameID)
		{
			mRateNameID=-1;
			mRateVals=null;
			if(pRateNameID>0){Load(pRateNameID,pMonth,pYear);
				if(mRateVals!=null){ mRateNameID=mRateVals[0].mRateNameID;mIsPackage=mRateVals[0].mIsPackage;}
			}
		}
		/// <summary>
		/// Loads only the months of the start and end dates. A range across three or more months
		/// leaves out those in between; LoadRange covers every month.
		/// </summary>
		public SdhMonthRates(DateTime pStartDate, DateTime pEndDate,int pRateNameID)
		{
			mRateNameID=-1;
			mRateVals=null;
			if(pRateNameID>0){Load(pRateNameID,pStartDate,pEndDate);
				if(mRateVals!=null){ mRateNameID=mRateVals[0].mRateNameID;mIsPackage=mRateVals[0].mIsPackage;}
			}
		}
		/// <summary>
		/// Builds an empty object with only the package flag set. The month and year arguments are
		/// not stored.
		/// </summary>
		public SdhMonthRates(bool pIsPackage,int pMonth,int pYear)
		{
			mIsPackage = pIsPackage;
			mRateNameID=-1;
			mRateVals=null;
		}
		/// <summary>
		/// Starts an empty, non-null list so entries can be added without a load. The public
		/// RateNameID and IsPackage properties read mRateVals[0], so they cannot be used until an
		/// entry is added.
		/// </summary>
		public SdhMonthRates(bool pIsPackage,int pRateNameID)
		{
			mIsPackage = pIsPackage;
			mRateNameID = pRateNameID;
			mRateVals = new List<kRateVals>();
		}

		/// <summary>
		/// Blank object used as a scratch loader by LoadRange and the static helpers. mRateVals
		/// stays null until Load or add runs.
		/// </summary>
		public SdhMonthRates()
		{
		}
		/// <summary>
		/// Shorthand that skips duplicates and starts Unit at zero.
		/// </summary>
		private void add(int pProdID,int pProdTypeID,int rateType, int pMonth, int pYear)
		{
			this.add(pProdID,pProdTypeID,rateType,pMonth,pYear,true,0m);
		}
		/// <summary>
		/// Appends a 31-day entry for a product or product type in a month. With pCheckExist true
		/// it returns early on a match; otherwise it appends a new entry stamped with the active
		/// venue and its default rate name. With pCheckExist false it reuses a match by replacing
		/// all its lists, or appends a new entry. It then fills 31 days with zero, except Unit,
		/// which gets pPrice. A match compares the stored product ID when positive, else the
		/// product type ID, plus month and year.
		/// </summary>
		private void add(int pProdID,int pProdTypeID,int rateType, int pMonth,int pYear, bool pCheckExist, decimal pPrice)
		{
			kRateVals tmp;
			bool found = false;
			int iFound = -1;
			// Duplicate check: an existing entry with the same product, or failing that the same
			// product type, in the same month and year stops the add.
			if(pCheckExist && mRateVals!=null)
			{
				for(int i=0;i<mRateVals.Count;i++)
				{
					if(mRateVals[i].mProductID>0)
					{
                        if (mRateVals[i].mProductID == pProdID && mRateVals[i].mMonth == pMonth && mRateVals[i].mYear == pYear)
                        {
                            // The existing entry is kept unchanged.
                            return;
                        }
                    }
					else if (mRateVals[i].mProductTypeID > 0)
					{
                        if (mRateVals[i].mProductTypeID == pProdTypeID && mRateVals[i].mMonth == pMonth && mRateVals[i].mYear == pYear)
                        {
                            return;
                        }
                    }
				}
			}
			if (mRateVals == null)
			{
				mRateVals = new List<kRateVals>();
			}
			tmp = new kRateVals();
			found = false;
			iFound = -1;
			if (mRateVals != null)
			{
				// This branch always appends, since a duplicate would already have returned above.
				if (pCheckExist)
				{
					tmp = new kRateVals();
					tmp.mMonthRateID = -1;
					tmp.mProductID = pProdID;
					tmp.mProductTypeID = pProdTypeID;
					// Venue and rate name come from the cached active venue. Load and
					// addNewProductRates overwrite them afterwards.
					tmp.mVenueID = SdlCache.ActiveVenue.VenueID;
					tmp.mMonth = pMonth;
					tmp.mYear = pYear;
					tmp.mRateType = rateType;
					tmp.mRateNameID = (int)SdlCache.ActiveVenue.DefaultRateNameID;
					tmp.mIsActive = true;
					tmp.mIsPackage = false;
					// mChargeExtrasOn always starts with one zero slot so index 0 can be read.
					tmp.mChargeExtrasOn = new List<int>(1) { 0 };
					tmp.mQuantity = new List<int>();
					tmp.mAdult1 = new List<decimal>();
					tmp.mAdult2 = new List<decimal>();
					tmp.mAdult3 = new List<decimal>();
					tmp.mAdult4 = new List<decimal>();
					tmp.mAdult5 = new List<decimal>();
					tmp.mAdult6 = new List<decimal>();
					tmp.mAdult7 = new List<decimal>();
					tmp.mAdult8 = new List<decimal>();
					tmp.mAdult9p = new List<decimal>();
					tmp.mChild1 = new List<decimal>();
					tmp.mChild2 = new List<decimal>();
					tmp.mChild3 = new List<decimal>();
					tmp.mUnit = new List<decimal>();
					tmp.mAdultpp = new List<decimal>();
					tmp.mChild1pp = new List<decimal>();
					tmp.mChild2pp = new List<decimal>();
					tmp.mChild3pp = new List<decimal>();
					mRateVals.Add(tmp);
				}
				else
				{
					//check in the existing
					if (mRateVals != null)
					{
						// Same matching rule as the duplicate check; the first match wins and its
						// index is kept for the write-back.
						for (int i = 0; i < mRateVals.Count; i++)
						{
							if (mRateVals[i].mProductID > 0)
							{
								if (mRateVals[i].mProductID == pProdID && mRateVals[i].mMonth == pMonth && mRateVals[i].mYear == pYear)
								{
									tmp = mRateVals[i];
									found = true;
									iFound = i;
									break;
								}
							}
							else if (mRateVals[i].mProductTypeID > 0)
							{
								if (mRateVals[i].mProductTypeID == pProdTypeID && mRateVals[i].mMonth == pMonth && mRateVals[i].mYear == pYear)
								{
									tmp = mRateVals[i];
									found = true;
									iFound = i;
									break;
								}
							}
						}
					}
					// No match: append a blank entry exactly as in the other branch.
					if (found == false)
					{
						tmp = new kRateVals();
						tmp.mMonthRateID = -1;
						tmp.mProductID = pProdID;
						tmp.mProductTypeID = pProdTypeID;
						tmp.mVenueID = SdlCache.ActiveVenue.VenueID;
						tmp.mMonth = pMonth;
						tmp.mYear = pYear;
						tmp.mRateType = rateType;
						tmp.mRateNameID = (int)SdlCache.ActiveVenue.DefaultRateNameID;
						tmp.mIsActive = true;
						tmp.mIsPackage = false;
						tmp.mChargeExtrasOn = new List<int>(1) { 0 };
						tmp.mQuantity = new List<int>();
						tmp.mAdult1 = new List<decimal>();
						tmp.mAdult2 = new List<decimal>();
						tmp.mAdult3 = new List<decimal>();
						tmp.mAdult4 = new List<decimal>();
						tmp.mAdult5 = new List<decimal>();
						tmp.mAdult6 = new List<decimal>();
						tmp.mAdult7 = new List<decimal>();
						tmp.mAdult8 = new List<decimal>();
						tmp.mAdult9p = new List<decimal>();
						tmp.mChild1 = new List<decimal>();
						tmp.mChild2 = new List<decimal>();
						tmp.mChild3 = new List<decimal>();
						tmp.mUnit = new List<decimal>();
						tmp.mAdultpp = new List<decimal>();
						tmp.mChild1pp = new List<decimal>();
						tmp.mChild2pp = new List<decimal>();
						tmp.mChild3pp = new List<decimal>();
						mRateVals.Add(tmp);
					}
					else
					{
						// Match found: its lists are replaced with empty ones, dropping every
						// earlier daily value, so the loop below can refill 31 slots.
						tmp.mChargeExtrasOn = new List<int>(1) { 0 };
						tmp.mQuantity = new List<int>();
						tmp.mAdult1 = new List<decimal>();
						tmp.mAdult2 = new List<decimal>();
						tmp.mAdult3 = new List<decimal>();
						tmp.mAdult4 = new List<decimal>();
						tmp.mAdult5 = new List<decimal>();
						tmp.mAdult6 = new List<decimal>();
						tmp.mAdult7 = new List<decimal>();
						tmp.mAdult8 = new List<decimal>();
						tmp.mAdult9p = new List<decimal>();
						tmp.mChild1 = new List<decimal>();
						tmp.mChild2 = new List<decimal>();
						tmp.mChild3 = new List<decimal>();
						tmp.mUnit = new List<decimal>();
						tmp.mAdultpp = new List<decimal>();
						tmp.mChild1pp = new List<decimal>();
						tmp.mChild2pp = new List<decimal>();
						tmp.mChild3pp = new List<decimal>();
					}
				}
				// Fills 31 slots whatever the month's length. A new entry is the last element of
				// the list; a reused one is reached through tmp and stored back at its index.
				// Example: add(5, -1, 0, 3, 2024, false, 80m) on a null list gives one entry whose
				// mUnit holds 31 values of 80 and whose other lists hold 31 zeros.
				for (int i = 0; i < 31; i++)
				{
					if (found == false)
					{
						mRateVals[mRateVals.Count - 1].mQuantity.Add(0);
						mRateVals[mRateVals.Count - 1].mAdult1.Add(0);
						mRateVals[mRateVals.Count - 1].mAdult2.Add(0);
						mRateVals[mRateVals.Count - 1].mAdult3.Add(0);
						mRateVals[mRateVals.Count - 1].mAdult4.Add(0);
						mRateVals[mRateVals.Count - 1].mAdult5.Add(0);
						mRateVals[mRateVals.Count - 1].mAdult6.Add(0);
						mRateVals[mRateVals.Count - 1].mAdult7.Add(0);
						mRateVals[mRateVals.Count - 1].mAdult8.Add(0);
						mRateVals[mRateVals.Count - 1].mAdult9p.Add(0);
						mRateVals[mRateVals.Count - 1].mChild1.Add(0);
						mRateVals[mRateVals.Count - 1].mChild2.Add(0);
						mRateVals[mRateVals.Count - 1].mChild3.Add(0);
						// Only Unit takes the given price; every other list starts at zero.
						mRateVals[mRateVals.Count - 1].mUnit.Add(pPrice);
						mRateVals[mRateVals.Count - 1].mAdultpp.Add(0);
						mRateVals[mRateVals.Count - 1].mChild1pp.Add(0);
						mRateVals[mRateVals.Count - 1].mChild2pp.Add(0);
						mRateVals[mRateVals.Count - 1].mChild3pp.Add(0);
					}
					else
					{
						tmp.mQuantity.Add(0);
						tmp.mAdult1.Add(0);
						tmp.mAdult2.Add(0);
						tmp.mAdult3.Add(0);
						tmp.mAdult4.Add(0);
						tmp.mAdult5.Add(0);
						tmp.mAdult6.Add(0);
						tmp.mAdult7.Add(0);
						tmp.mAdult8.Add(0);
						tmp.mAdult9p.Add(0);
						tmp.mChild1.Add(0);
						tmp.mChild2.Add(0);
						tmp.mChild3.Add(0);
						tmp.mUnit.Add(pPrice);
						tmp.mAdultpp.Add(0);
						tmp.mChild1pp.Add(0);
						tmp.mChild2pp.Add(0);
						tmp.mChild3pp.Add(0);
						mRateVals[iFound] = tmp;
					}
				}
			}
		}
		/// <summary>
		/// Filters mRateVals by pIDs. With pIsAccom true it keeps every product entry, but only
		/// product-type entries whose type ID is in pIDs. With pIsAccom false it keeps every
		/// product-type entry, but only product entries whose product ID is in pIDs. Entries with
		/// neither ID positive are dropped. The field is then pointed at a new list.
		/// </summary>
		public void Update(List<int> pIDs, bool pIsAccom)
		{
			//Filter through the ratevalues, and weed out the ones that are not sdmonthrates
			if (mRateVals != null)
			{
				// Example: pIsAccom true and pIDs {3} reduces entries for type 3, type 4 and
				// product 9 to type 3 and product 9.
				List<kRateVals> temp = new List<kRateVals>();
				for (int i = 0; i < mRateVals.Count; i++)
				{
					if (pIsAccom)
					{
						if (mRateVals[i].mProductID > 0)
						{
							temp.Add(mRateVals[i]);
						}
						else if (mRateVals[i].mProductTypeID > 0)
						{
							foreach (int j in pIDs)
							{
								if (mRateVals[i].mProductTypeID == j)
								{
									temp.Add(mRateVals[i]);
									break;
								}
							}
						}
					}
					else
					{
						//if it has a product id here, we know it is an sdmonthrates object
						if (mRateVals[i].mProductID > 0)
						{
							foreach (int j in pIDs)
							{
								if (mRateVals[i].mProductID == j)
								{
									temp.Add(mRateVals[i]);
									break;
								}
							}
						}
						else if (mRateVals[i].mProductTypeID > 0)
						{
							temp.Add(mRateVals[i]);
						}
					}
				}
				mRateVals = temp;
			}
		}
		/// <summary>
		/// Builds a rate name, month and year filter and delegates to the private Load. Returns
		/// false without touching mRateVals when the ID is not positive.
		/// </summary>
		public bool Load(int pRateNameID, int pMonth,int pYear)
		{
			if(pRateNameID<=0)
			{
				return false;
			}
			string whereSTR = "WHERE RateNameID=" + pRateNameID.ToString() + " AND MonthVal=" + pMonth.ToString() + " AND YearVal=" + pYear.ToString();
			return Load(whereSTR);
		}
		/// <summary>
		/// Product and type filters are added only for positive IDs, so passing -1 for one leaves
		/// that column unfiltered.
		/// </summary>
		public bool Load(int pRateNameID, int pMonth, int pYear, int pProductID, int pProductTypeID)
		{
			if (pRateNameID <= 0)
			{
				return false;
			}

			string whereSTR = "WHERE RateNameID=" + pRateNameID.ToString() + " AND MonthVal=" + pMonth.ToString() + " AND YearVal=" + pYear.ToString();
		
			if(pProductID>0)
			{
				whereSTR += " AND ProductID=" + pProductID.ToString();
			}
			if (pProductTypeID > 0)
			{
				whereSTR += " AND ProductTypeID=" + pProductTypeID.ToString();
			}
			return Load(whereSTR);
		}
		/// <summary>
		/// Builds the filter for the months of two dates. The same month gives one month and year.
		/// The same year gives both months through IN, so January to March loads January and March
		/// only. Different years give an OR of the two month and year pairs.
		/// </summary>
		public bool Load(int pRateNameID, DateTime pStartDate, DateTime pEndDate)
		{
			if (pRateNameID <= 0)
			{
				return false;
			}

			string whereSTR = "WHERE RateNameID=" + pRateNameID.ToString();

			if (pStartDate.Month == pEndDate.Month && pStartDate.Year == pEndDate.Year)
			{
				whereSTR += " AND MonthVal=" + pStartDate.Month.ToString() + " AND YearVal=" + pStartDate.Year.ToString();
			}
			else
			{
				if (pStartDate.Year == pEndDate.Year)
				{
					whereSTR += " AND MonthVal IN (" + pStartDate.Month.ToString() + " , " + pEndDate.Month.ToString() + " ) AND YearVal=" + pStartDate.Year.ToString() + "";
				}
				else
				{
					whereSTR += " AND ((MonthVal=" + pStartDate.Month.ToString() + " AND YearVal=" + pStartDate.Year.ToString() + ") OR (MonthVal=" + pEndDate.Month.ToString() + " AND YearVal=" + pEndDate.Year.ToString() + "))";
				}
			}
			return Load(whereSTR);
		}
		/// <summary>
		/// Loads every month from the start date's month through the end date's month, one query
		/// per month, into a single object. Each month is read through a scratch object, so a month
		/// with no rows adds nothing and the list stays in month order. The result is flagged
		/// mRangeLoaded so Save refuses it. A non-positive rate name gives an empty object with
		/// null mRateVals.
		/// </summary>
		public static SdhMonthRates LoadRange(int pRateNameID, DateTime pStartDate, DateTime pEndDate)
		{
			SdhMonthRates tMonthRates;

			if (pRateNameID <= 0)
			{
				return new SdhMonthRates();
			}

			tMonthRates = new SdhMonthRates(pStartDate.Month, pEndDate.Year, pRateNameID);
			// Starts an empty list so the per-month loads below append to it.
			tMonthRates.mRateVals = new List<kRateVals>();
			string WhereSTR = "WHERE RateNameID=" + pRateNameID.ToString();

			if (pStartDate.Month == pEndDate.Month && pStartDate.Year == pEndDate.Year)
			{
				WhereSTR += " AND MonthVal=" + pStartDate.Month.ToString() + " AND YearVal=" + pStartDate.Year.ToString();
				SdhMonthRates tmp = new SdhMonthRates();
				if (tmp.Load(WhereSTR))
				{
					tMonthRates.mRateVals.AddRange(tmp.mRateVals);
				}
			}
			else
			{
				// Both ends move to day 1 so the loop steps whole months. Example: 15 Nov 2023 to
				// 3 Feb 2024 runs for Nov, Dec, Jan and Feb.
				pStartDate = new DateTime(pStartDate.Year, pStartDate.Month, 1);
				pEndDate = new DateTime(pEndDate.Year, pEndDate.Month, 1);
				for (; pStartDate.Date <= pEndDate.Date; pStartDate = pStartDate.AddMonths(1))
				{
					SdhMonthRates tmp = new SdhMonthRates();
					string tmpWhereSTR = WhereSTR + " AND MonthVal=" + pStartDate.Month.ToString() + " AND YearVal=" + pStartDate.Year.ToString();
					if (tmp.Load(tmpWhereSTR))
					{
						tMonthRates.mRateVals.AddRange(tmp.mRateVals);
					}
				}
			}
			tMonthRates.mRangeLoaded = true;
			return tMonthRates;
		}
		/// <summary>
		/// Get the latest SdMonthRates date for a given rate
		/// </summary>
		/// <param name="pRateNameID"></param>
		/// <returns></returns>
		public static DateTime GetLastDateForRate(int pRateNameID)
		{
			// DateTime.MinValue is returned when the ID is not positive, no row exists, or the
			// query fails (the error is logged).
			DateTime lastDT = DateTime.MinValue;
			if (pRateNameID <= 0)
			{
				return lastDT;
			}

			try
			{
				string SQLStr;
				byte MonthVal;
				Int16 YearVal;

				// Sorting by year, then month, descending and taking the top row gives the latest
				// saved month.
				SQLStr = "SELECT TOP 1 MonthVal, YearVal FROM SdMonthRates (NOLOCK) WHERE RateNameID=" + pRateNameID.ToString() + " ORDER BY YearVal DESC, MonthVal DESC";
				using (IDatabase @in = DatabaseHandler.GetDatabaseHandler(""))
				{
					@in.CreateCommand(SQLStr, null);
					using (DbDataReader dr = @in.ExecuteReader())
					{
						if (dr.Read())
						{
							// Columns are read with their stored widths: a byte for month and a
							// 16-bit integer for year.
							MonthVal = dr.GetByte(0);
							YearVal = dr.GetInt16(1);
							lastDT = new DateTime(YearVal, MonthVal, 2);//2 so there's no daylight saving issues
						}
					}
				}
			}
			catch (Exception eX)
			{
				Utils.WriteLog(eX, Utils.LogType.Error);
			}
			return lastDT;
		}
		/// <summary>
		/// Runs one SELECT with the given WHERE clause, ordered by year, month, product type and
		/// product, and rebuilds mRateVals from scratch. For each row add creates a 31-slot entry,
		/// the scalar columns overwrite it, and each comma column is split and parsed into the day
		/// slots. Returns true when at least one row was read. Failures are logged and rethrown
		/// wrapped as 'Could not load the Rate'.
		/// </summary>
		private bool Load(string pWhere)
		{
			if(string.IsNullOrEmpty(pWhere))
			{
				return false;
			}
			int i=0;
			int id = 0;
			int rateType = (int)Enums.RateTypeConsts.Sliding;
			int pmonth=0;
			int pyear=0;
			int productID=0;
			int productTypeID=0;
			bool loaded=false;
			// Separator of the stored day lists.
			char[]c = new char[]{','};
			Dictionary<string,string[]> split=null;
			// Cleared first so an earlier load never mixes with this one, and so no rows leaves it
			// null.
			mRateVals = null;
			try
			{
				string SQLStr = "SELECT MonthRateID,ProductID,ProductTypeID,VenueID,MonthVal,YearVal,RateType,RateNameID,IsActive,IsPackage,InvoiceDescription,Adult1,Adult2,Adult3,Adult4,Adult5,Adult6,Adult7,Adult8,Adult9p,Child1,Child2,Child3,Unit,Adultpp,Child1pp,Child2pp,Child3pp,Quantity,ChargeExtrasOn FROM SdMonthRates (NOLOCK) " + pWhere;
				SQLStr += " ORDER BY YearVal,MonthVal,ProductTypeID,ProductID";
				using (IDatabase @in = DatabaseHandler.GetDatabaseHandler(""))
				{
					@in.CreateCommand(SQLStr, null);
					@in.SetCommandTimeout(0);
					using (DbDataReader dr = @in.ExecuteReader())
					{
						while (dr.Read())
						{
							loaded = true;
							// The month and year of the current row are passed to add.
							pmonth = dr.GetByte(4);
							pyear = dr.GetInt16(5);
							id = @in.SQLGetId(dr, 0);
							productID = @in.SQLGetId(dr, 1);
							productTypeID = @in.SQLGetId(dr, 2);
							rateType = dr.GetByte(6);
							// add appends a blank entry as the last element; the lines below fill
							// that element from the row.
							add(productID, productTypeID, rateType, pmonth, pyear);
							kRateVals rateVal = mRateVals[mRateVals.Count - 1];
							rateVal.mMonthRateID = id;
							rateVal.mProductID = productID;
							rateVal.mProductTypeID = productTypeID;
							rateVal.mVenueID = @in.SQLGetId(dr, 3);
							rateVal.mMonth = dr.GetByte(4);
							rateVal.mYear = dr.GetInt16(5);
							rateVal.mRateType = rateType;
							rateVal.mRateNameID = @in.SQLGetId(dr, 7);
							rateVal.mIsActive = dr.GetBoolean(8);
							rateVal.mIsPackage = dr.GetBoolean(9);
							rateVal.mInvoiceDescription = @in.SQLGetString(dr, 10);
							// A NULL ChargeExtrasOn becomes 0, so the single slot always holds a
							// number.
							rateVal.mChargeExtrasOn = new List<int> { dr.IsDBNull(29) ? 0 : dr.GetInt32(29) };
							mRateVals[mRateVals.Count - 1] = rateVal;

							// The dictionary is built once per load and its arrays are replaced
							// for each row.
							if (split == null)
							{
								split = new Dictionary<string, string[]>();
								split.Add("Adult1", new string[0]);
								split.Add("Adult2", new string[0]);
								split.Add("Adult3", new string[0]);
								split.Add("Adult4", new string[0]);
								split.Add("Adult5", new string[0]);
								split.Add("Adult6", new string[0]);
								split.Add("Adult7", new string[0]);
								split.Add("Adult8", new string[0]);
								split.Add("Adult9p", new string[0]);
								split.Add("Child1", new string[0]);
								split.Add("Child2", new string[0]);
								split.Add("Child3", new string[0]);
								split.Add("Unit", new string[0]);
								split.Add("Adultpp", new string[0]);
								split.Add("Child1pp", new string[0]);
								split.Add("Child2pp", new string[0]);
								split.Add("Child3pp", new string[0]);
								split.Add("Quantity", new string[0]);
							}
							split["Adult1"]=@in.SQLGetString(dr,11).Split(c);
							split["Adult2"]=@in.SQLGetString(dr,12).Split(c);
							split["Adult3"]=@in.SQLGetString(dr,13).Split(c);
							split["Adult4"]=@in.SQLGetString(dr,14).Split(c);
							split["Adult5"]=@in.SQLGetString(dr,15).Split(c);
							split["Adult6"]=@in.SQLGetString(dr,16).Split(c);
							split["Adult7"]=@in.SQLGetString(dr,17).Split(c);
							split["Adult8"]=@in.SQLGetString(dr,18).Split(c);
							split["Adult9p"]=@in.SQLGetString(dr,19).Split(c);
							split["Child1"]=@in.SQLGetString(dr,20).Split(c);
							split["Child2"]=@in.SQLGetString(dr,21).Split(c);
							split["Child3"]=@in.SQLGetString(dr,22).Split(c);
							split["Unit"]=@in.SQLGetString(dr,23).Split(c);
							split["Adultpp"]=@in.SQLGetString(dr,24).Split(c);
							split["Child1pp"]=@in.SQLGetString(dr,25).Split(c);
							split["Child2pp"]=@in.SQLGetString(dr,26).Split(c);
							split["Child3pp"]=@in.SQLGetString(dr,27).Split(c);
							split["Quantity"]=@in.SQLGetString(dr,28).Split(c);
							// Indices 0 to 30 are read from each split column, so every stored
							// column must hold at least 31 comma-separated values or the whole
							// load fails. Convert.ToDecimal parses the text with the current
							// culture.
							for (i=0;i<31;i++)
							{
								int mini = mRateVals.Count-1;
								mRateVals[mini].mAdult1[i]=Convert.ToDecimal(split["Adult1"][i]);
								mRateVals[mini].mAdult2[i] = Convert.ToDecimal(split["Adult2"][i]);
								mRateVals[mini].mAdult3[i] = Convert.ToDecimal(split["Adult3"][i]);
								mRateVals[mini].mAdult4[i] = Convert.ToDecimal(split["Adult4"][i]);
								mRateVals[mini].mAdult5[i] = Convert.ToDecimal(split["Adult5"][i]);
								mRateVals[mini].mAdult6[i] = Convert.ToDecimal(split["Adult6"][i]);
								mRateVals[mini].mAdult7[i] = Convert.ToDecimal(split["Adult7"][i]);
								mRateVals[mini].mAdult8[i] = Convert.ToDecimal(split["Adult8"][i]);
								mRateVals[mini].mAdult9p[i] = Convert.ToDecimal(split["Adult9p"][i]);
								mRateVals[mini].mChild1[i] = Convert.ToDecimal(split["Child1"][i]);
								mRateVals[mini].mChild2[i] = Convert.ToDecimal(split["Child2"][i]);
								mRateVals[mini].mChild3[i] = Convert.ToDecimal(split["Child3"][i]);
								mRateVals[mini].mUnit[i] = Convert.ToDecimal(split["Unit"][i]);
								mRateVals[mini].mAdultpp[i] = Convert.ToDecimal(split["Adultpp"][i]);
								mRateVals[mini].mChild1pp[i] = Convert.ToDecimal(split["Child1pp"][i]);
								mRateVals[mini].mChild2pp[i] = Convert.ToDecimal(split["Child2pp"][i]);
								mRateVals[mini].mChild3pp[i] = Convert.ToDecimal(split["Child3pp"][i]);
								mRateVals[mini].mQuantity[i]=Convert.ToInt32(split["Quantity"][i]);
							}
						}
					}
				}
			}
			catch(Exception x)
			{
				Utils.WriteLog(x, Utils.LogType.Error);
				throw new Exception("Could not load the Rate",x);
			}
			return loaded;
		}
        /// <summary>
        /// Defaults to six months from the current month at price zero.
        /// </summary>
        public void AddNewProductRates(int pProductID, int pProductTypeID, int pRateNameID)
        {
            AddNewProductRates(pProductID, pProductTypeID, pRateNameID, 6, 0.0m);
        }

        /// <summary>
        /// Writes a new entry for a product or product type into this rate for pMonths consecutive
        /// months from today. It also writes into each child rate that
        /// RoomRateWizard.GetChildMonthRates returns. A call with both a product and a product type
        /// ID positive does nothing. Each month and rate is loaded, changed and saved on its own,
        /// so this object ends up holding whichever month and rate was written last.
        /// </summary>
        public void AddNewProductRates(int pProductID, int pProductTypeID, int pRateNameID, int pMonths, decimal pPrice)
        {
            if (pProductID > 0 && pProductTypeID > 0)
                return;
            DateTime pDate = DateTime.Today;
            List<SdhRateName> childRates = RoomRateWizard.GetChildMonthRates(pRateNameID);
            for (int i = 0; i < pMonths; i++)
            {
                addNewProductRates(pProductID, pProductTypeID, pRateNameID, pDate, pPrice);
                if (childRates != null && childRates.Count > 0)
                {
                    foreach(SdhRateName tmpRate in childRates)
                    {
                        addNewProductRates(pProductID, pProductTypeID, tmpRate.RateNameID, pDate, pPrice);
                    }
                }
                pDate = pDate.AddMonths(1);
            }
        }

        /// <summary>
        /// Load replaces mRateVals with the month's existing rows. add then appends, or resets,
        /// this item's entry with Unit set to pPrice, and Save rewrites the month. If Load found no
        /// rows, mRateVals is null and add creates the list.
        /// </summary>
        private void addNewProductRates(int pProductID, int pProductTypeID, int pRateNameID, DateTime pDate, decimal pPrice)
        {
            Load(pRateNameID, pDate.Month, pDate.Year);
            add(pProductID, pProductTypeID, 0, pDate.Month, pDate.Year, false, pPrice);
            // add gives a new row the venue's default rate; the row belongs to the rate being written
            mRateVals[mRateVals.Count - 1].mRateNameID = pRateNameID;
            // For a non-package rate and a product type, this passes pIsAccom true and a
            // non-positive product ID, so all product-type rows of the month are deleted and
            // reinserted from the loaded list. For a product, only that product's row is replaced.
            Save(pProductTypeID > 0, pProductID);//it does not matter what we pass in as Accom
        }

        /// <summary>
        /// Saves every entry of the requested kind for the first entry's month, with no product
        /// limit and no child update.
        /// </summary>
        public bool Save(bool pIsAccom)
		{
            if (Save(pIsAccom, -1, false))
                return true;
            return false;
        }

		// Apply selected rates to parent rate will save with a specified product type -> use this function
		public bool Save(bool pIsAccom, List<int> pProductTypeIDs)
		{
			// Passes pApplyToChilren true, so child rates are updated after the save. The product
			// type list narrows the delete to those types.
			return Save(pIsAccom, -1, false, false, true, pProductTypeIDs);
		}

		/// <summary>
		/// Starts from the current date.
		/// </summary>
		public bool SaveForTwelveMonths(bool pIsAccom, int pProductID)
		{
			return SaveForTwelveMonths(pIsAccom, pProductID, DateTime.Now);
		}

		/// <summary>
		/// Writes the same entries into twelve consecutive months from the given date. Each month
		/// deletes the matching rows and inserts each qualifying entry using the loop's month and
		/// year, leaving the entries' own mMonth and mYear unchanged. Unlike Save, it runs without
		/// a transaction or child update, so months already written stay written if a later one
		/// fails. The failure is rethrown as 'Could not save the Rate'.
		/// </summary>
		public bool SaveForTwelveMonths(bool pIsAccom, int pProductID, DateTime pSatrtDate)
		{
			string SQLStr;
			int index=0;

			if(mRateVals==null)
			{
				return false;
			}
			try
			{
				using(IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
				{
					DateTime nextDate = pSatrtDate;
					DateTime tmp = nextDate.Date;
					int tmpMonth = nextDate.Date.Month;
					int tmpYear = nextDate.Date.Year;

					for (int m = 0; m < 12; m++)
					{
						// Pass 0 uses the start date itself; later passes add m months to it.
						// Since AddMonths clamps to the month's last day, a 31 Jan 2024 start
						// gives 29 Feb, then 31 Mar.
						if (m < 12 && m > 0)
						{
							tmp = nextDate.Date.AddMonths(m);
							tmpMonth = tmp.Date.Month;
							tmpYear = tmp.Date.Year;
						}
						//ok, delete all for the selected date (and the product, if selected)
						if (mRateVals.Count > 0)
						{
							// Delete scope for a non-package rate: one product's rows when
							// pProductID is positive; otherwise all product-type rows for
							// accommodation, or all product rows. For a package rate, every row of
							// that rate and month is deleted.
							SQLStr = "DELETE FROM SdMonthRates WHERE MonthVal=" + tmpMonth.ToString() + " AND YearVal=" + tmpYear.ToString() + " AND RateNameID=" + mRateVals[0].mRateNameID.ToString() + (mRateVals[0].mIsPackage==false ? (pProductID <=0 ? (pIsAccom == true ? " AND ProductTypeID IS NOT NULL" : " AND ProductID IS NOT NULL"):" AND ProductID = " + pProductID.ToString() ) : "");
							db.CreateCommand(SQLStr, null);
							db.ExecuteNonQuery();
						}
						//ok, now save the passed in data
						for (int i = 0; i < mRateVals.Count; i++)
						{
							if (pProductID > 0 && (mRateVals[i].mProductTypeID > 0 || mRateVals[i].mProductID != pProductID)) // if pPrId <=0 we are saving all the rates entered
								continue;
							// Non-package entries of the other kind are skipped: products when
							// saving accommodation, product types otherwise. Package entries
							// always pass this check.
							if(mRateVals[i].mIsPackage==false && pIsAccom && mRateVals[i].mProductID>0||mRateVals[i].mIsPackage==false && pIsAccom==false && mRateVals[i].mProductTypeID>0)
							{
								continue;
							}
							if (mRateVals[i].mProductID > 0 || mRateVals[i].mProductTypeID > 0)
							{
								kRateVals tmpvals = mRateVals[i];
								// Each insert takes a new ID from SdlSequence plus the active
								// venue, written back into the entry.
								tmpvals.mMonthRateID = SdlSequence.GetNextValue("SdMonthRates");
								tmpvals.mVenueID = SdlCache.ActiveVenue.VenueID;
								mRateVals[i]=tmpvals;

								// Daily lists are written as quoted comma strings in the INSERT's
								// column order. Month and year come from the loop, not from the
								// entry.
								SQLStr = "INSERT INTO SdMonthRates (MonthRateID,ProductID,ProductTypeID,VenueID,MonthVal,YearVal,RateType,RateNameID,IsActive,IsPackage,Adult1,Adult2,Adult3,Adult4,Adult5,Adult6,Adult7,Adult8,Adult9p,Child1,Child2,Child3,Unit,Adultpp,Child1pp,Child2pp,Child3pp,Quantity,InvoiceDescription,ChargeExtrasOn) VALUES ("
									+ Utils.SQLSetIdStr(mRateVals[i].mMonthRateID) + "," + Utils.SQLSetIdStr(mRateVals[i].mProductID) + "," + Utils.SQLSetIdStr(mRateVals[i].mProductTypeID) + "," + Utils.SQLSetIdStr(mRateVals[i].mVenueID) + "," + ((byte)tmpMonth).ToString() + "," + ((Int16)tmpYear).ToString() + "," + ((byte)mRateVals[i].mRateType).ToString() + "," + Utils.SQLSetIdStr(mRateVals[i].mRateNameID) + ","
									+ DatabaseHandler.SQLBoolean(mRateVals[i].mIsActive) + "," + DatabaseHandler.SQLBoolean(mRateVals[i].mIsPackage);
								// Each block appends 31 values, each followed by a comma, then
								// trims the last comma before the closing quote.
								SQLStr += ",'";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mAdult1[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mAdult2[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mAdult3[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mAdult4[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mAdult5[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mAdult6[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mAdult7[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mAdult8[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mAdult9p[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mChild1[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mChild2[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mChild3[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mUnit[index]).ToString() + ",";
								}
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mAdultpp[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mChild1pp[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mChild2pp[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									SQLStr += processRateAmount(mRateVals[i].mChild3pp[index]).ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "','";
								for (index = 0; index < 31; index++)
								{
									// Quantities are written as plain integers, without
									// processRateAmount.
									SQLStr += mRateVals[i].mQuantity[index].ToString() + ",";
								}
								SQLStr = SQLStr.Substring(0, SQLStr.Length - 1);
								SQLStr += "'";
								SQLStr += "," + Utils.SQLString(mRateVals[i].mInvoiceDescription, true);
								SQLStr +="," +Utils.SQLSetIdStr(mRateVals[i].mChargeExtrasOn[0]);
								SQLStr+=")";
								db.CreateCommand(SQLStr,null);
								db.ExecuteNonQuery();
							}
						}
					}
				}
			}
			catch(Exception x)
			{
				throw new Exception("Could not save the Rate",x);
			}
			return true;
		}
		/// <summary>
		/// Copies the list-derived rate name and package flag into the private fields, for objects
		/// whose mRateVals was filled directly instead of by a loading constructor. Both properties
		/// read element 0, so the list must not be empty.
		/// </summary>
		public static void SetPrivateVarsForSave(ref SdhMonthRates pMonthRates)
		{
			pMonthRates.mRateNameID = pMonthRates.RateNameID;
			pMonthRates.mIsPackage = pMonthRates.IsPackage;		
		}

		/// <summary>
		/// Saves without the linked-extras and delete-all options.
		/// </summary>
		public bool Save(bool pIsAccom, int pProductID, bool pApplyToChilren = false)
		{
			return Save(pIsAccom, pProductID, false, false, pApplyToChilren);
		}

		/// <summary>
		/// Replaces one month of rows for this rate inside a transaction. The month, year and rate
		/// name come from the first entry and the flags pick the DELETE scope. Each entry that
		/// passes the filters gets a fresh ID and is inserted. Objects from LoadRange, or with a
		/// null list, return false. After a commit, child rates are updated when pApplyToChilren is
		/// set. Any failure rolls back and is rethrown wrapped as 'Could not save the Rate'.
		/// </summary>
		public bool Save(bool pIsAccom, int pProductID, bool pIsLinkedRateExtras, bool pDeleteAll, bool pApplyToChilren = false, List<int> pProductTypeIDs = null)
		{
            if (mRangeLoaded)
            {
                return false;
            }

			int index=0;

			if(mRateVals==null)
			{
				return false;
			}
			try
			{
				// When SdhRateNames.IsChargeMonthlyRate reports this rate, only day 1 keeps a Unit
				// amount. Every other day is set to zero in this object's own lists before saving;
				// for example 500,500,500 becomes 500,0,0.
				if (SdhRateNames.IsChargeMonthlyRate(mRateVals[0].mRateNameID))
				{
					for (int i = 0; i < mRateVals.Count; i++)
					{
						for (int j = 0; j < mRateVals[i].mUnit.Count; j++)
						{
							if (j != 0)
							{
								mRateVals[i].mUnit[j] = 0;
							}
						}
					}
				}
				using(IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
				{
					DbTransaction dbt = db.BeginTransaction();

					try
					{
						if (mRateVals.Count > 0)
						{
							// The month, year and rate name of the first entry drive the delete
							// for the whole list.
							string SQLStr = "DELETE FROM SdMonthRates WHERE " + 
								" MonthVal=" + mRateVals[0].mMonth.ToString() + 
								" AND YearVal=" + mRateVals[0].mYear.ToString() + 
								" AND RateNameID=" + mRateVals[0].mRateNameID.ToString();

							// With pDeleteAll, every row of that month and rate is removed;
							// otherwise the scope narrows below.
							if (pDeleteAll == false)
							{
                                // Linked rate extras: only product rows are deleted, and
                                // product-type rows stay.
                                if (pIsLinkedRateExtras)
                                {
									SQLStr += " AND ProductID IS NOT NULL";
								}
								else if (mRateVals[0].mIsPackage == false)
								{
									//only delete the Accommodations NOT the Conferences if selected only for Accommodations
									if (pProductID <= 0 && SdlCache.ListIsNullOrEmpty(pProductTypeIDs))
									{
										// With no product and no type list, one kind is deleted
										// wholesale: product types for accommodation, products
										// otherwise.
										SQLStr += (pIsAccom == true ? " AND ProductTypeID IS NOT NULL" : " AND ProductID IS NOT NULL");
									}
									else if (!SdlCache.ListIsNullOrEmpty<int>(pProductTypeIDs))
									{
										//for sdl_ratenames attached product types
										//We just need to delete the current list that is selected and we will clean all charges up at the CRS point
										SQLStr += " AND ProductTypeID IS NOT NULL AND ProductTypeID IN ( ";
										// Builds the IN list; for example, types 3 and 7 give '
										// AND ProductTypeID IN ( 3 , 7 )'.
										for (int ii = 0; ii < pProductTypeIDs.Count; ii++)
										{
											if (ii > 0)
											{
												SQLStr += " , ";
											}
											SQLStr += pProductTypeIDs[ii];
										}
										SQLStr += " )";
									}
									else
									{
										// One product: only that product's rows.
										SQLStr += " AND ProductID = " + pProductID.ToString();
									}
								}
								else if (pProductID > 0)
								{
									// A package rate with a product deletes only that product's
									// rows; without one, the whole month goes.
									SQLStr += " AND ProductID = " + pProductID.ToString();
								}
							}
							db.CreateCommand(SQLStr, dbt);
							db.ExecuteNonQuery();
						}
						for (int i = 0; i < mRateVals.Count; i++)
                        {
							// Entries whose month is outside 1 to 12 are never inserted.
							if (mRateVals[i].mMonth > 12 || mRateVals[i].mMonth < 1)
                            {
								continue;
                            }
                            if (pProductID > 0 && (mRateVals[i].mProductTypeID > 0 || mRateVals[i].mProductID != pProductID))
                                continue;//for rates with products selected skip if the selected product rate is not in the mRateVals for the savings
                            // Same kind filter as SaveForTwelveMonths: non-package product entries
                            // are skipped for accommodation, non-package product-type entries
                            // otherwise.
                            if (mRateVals[i].mIsPackage == false && pIsAccom && mRateVals[i].mProductID > 0 || mRateVals[i].mIsPackage == false && pIsAccom == false && mRateVals[i].mProductTypeID > 0)
							{
								continue;
							}

							if (mRateVals[i].mProductID>0 || mRateVals[i].mProductTypeID>0)
							{
								kRateVals tmpvals = mRateVals[i];
								// The new ID is written back into the entry, so after saving it
								// holds the stored ID.
								tmpvals.mMonthRateID = SdlSequence.GetNextValue("SdMonthRates");
								tmpvals.mVenueID = SdlCache.ActiveVenue.VenueID;
								mRateVals[i]=tmpvals;

								string SQLStr = "INSERT INTO SdMonthRates (MonthRateID,ProductID,ProductTypeID,VenueID,MonthVal,YearVal,RateType,RateNameID,IsActive,IsPackage,Adult1,Adult2,Adult3,Adult4,Adult5,Adult6,Adult7,Adult8,Adult9p,Child1,Child2,Child3,Unit,Adultpp,Child1pp,Child2pp,Child3pp,Quantity,InvoiceDescription,ChargeExtrasOn) VALUES ("
									+ Utils.SQLSetIdStr(mRateVals[i].mMonthRateID) + "," + Utils.SQLSetIdStr(mRateVals[i].mProductID) + "," + Utils.SQLSetIdStr(mRateVals[i].mProductTypeID) + "," + Utils.SQLSetIdStr(mRateVals[i].mVenueID) + "," + ((byte)mRateVals[i].mMonth).ToString() + "," + ((Int16)mRateVals[i].mYear).ToString() + "," + ((byte)mRateVals[i].mRateType).ToString() + "," + Utils.SQLSetIdStr(mRateVals[i].mRateNameID) + ","
									+ DatabaseHandler.SQLBoolean(mRateVals[i].mIsActive) + "," + DatabaseHandler.SQLBoolean(mRateVals[i].mIsPackage);
                                // The capacity is only a starting size; the builder grows as
                                // needed.
                                StringBuilder sb = new StringBuilder(1213);
								sb.Append(",'");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mAdult1[index]).ToString() + ",");
								}
								// Shortening by one removes the trailing comma after the 31
								// values.
								sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mAdult2[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mAdult3[index]).ToString() + ",");
								}
								sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mAdult4[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mAdult5[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mAdult6[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mAdult7[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mAdult8[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mAdult9p[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mChild1[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mChild2[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mChild3[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mUnit[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mAdultpp[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mChild1pp[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mChild2pp[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									sb.Append(processRateAmount(mRateVals[i].mChild3pp[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("','");
								for (index = 0; index < 31; index++)
								{
									// Quantity integers go through processRateAmount after
									// implicit conversion to decimal.
									sb.Append(processRateAmount(mRateVals[i].mQuantity[index]).ToString() + ",");
								}
                                sb.Length--;
								sb.Append("'");
								SQLStr += sb.ToString();
								SQLStr += "," + Utils.SQLString(mRateVals[i].mInvoiceDescription, true);
								// A non-positive charge-extras value is stored as 0.
								SQLStr += "," + (mRateVals[i].mChargeExtrasOn[0] <= 0 ? 0 : mRateVals[i].mChargeExtrasOn[0]).ToString();
								SQLStr += ")";
								db.CreateCommand(SQLStr, dbt);
								db.ExecuteNonQuery();
							}
						}
						if (dbt != null)
						{
							dbt.Commit();
						}
					}
					catch(Exception x)
					{
						// Rolling back also undoes the delete, so the old rows stay when any
						// insert fails.
						if (dbt != null)
						{
							dbt.Rollback();
						}
                        // Logs which rate and month failed before the wrapped rethrow.
                        if (mRateVals != null && mRateVals.Count > 0)
                        {
                            Utils.WriteLog(string.Format("Exception for RateNameID={0} (Month={1} Year={2})", mRateVals[0].mRateNameID, mRateVals[0].mMonth, mRateVals[0].mYear), Utils.LogType.Error);
                        }
						Utils.WriteLog(x, Utils.LogType.Error);
						throw new Exception("Could not save the Rate",x);
					}
				}
				// Runs after the commit, outside the transaction. A failure here is reported the
				// same way, but the parent rows stay saved.
				if (pApplyToChilren)
				{
					RoomRateWizard.ApplyParentToChildren(this, pIsAccom, pProductTypeIDs);
				}
			}
			catch(Exception eX)
			{
				// The inner handler has already logged its failure and thrown 'Could not save the
				// Rate', so only other exceptions are logged here. Every path rethrows with that
				// same message.
				if (eX.Message != "Could not save the Rate")
				{
					Utils.WriteLog(eX, Utils.LogType.Error);
				}
				throw new Exception("Could not save the Rate",eX);
			}
			return true;
		}

		/// <summary>
		/// Normalizes a decimal before it goes into a comma list. Dividing by 1 written with 28
		/// decimal places drops trailing zeros, so 80.00 becomes 80. Text longer than 15 characters
		/// is cut to 15 and parsed back, so 123.456789012345678 becomes 123.45678901234.
		/// </summary>
		public decimal processRateAmount(decimal value)
		{
			value /= 1.0000000000000000000000000000m;
			if (value.ToString().Length > 15)
			{
				value = Convert.ToDecimal(value.ToString().Substring(0, 15));
			}
			return value;
		}

		/// <summary>
		/// Checks the reservation's products, or its group's products, against the rate's month at
		/// the arrival date, with a warning message.
		/// </summary>
		public static bool productExist(SdhReservation pRes, int rateNameID, out string pMessage)
		{
			return productExist(pRes.ReservationID, pRes.GroupReservationFolio, rateNameID, out pMessage, false, pRes.DateArrival);
		}
		/// <summary>
		/// Group reservations use the group's product list; single ones use the reservation's own
		/// products.
		/// </summary>
		private static bool productExist(int resID, int groupResID, int rateNameID, out string pMessage, bool pIsQuote, DateTime pDate)
		{
			bool ret;
			List<int> pIDs = null;
			if (groupResID > 0)
			{
				pIDs = SdhGroupReservation.GetGroupProducts(groupResID);
			}
			else
			{
				pIDs = new List<int>();
				pIDs.AddRange(SdhReservation.GetProductID(resID, pIsQuote));
			}
			ret = productExist(pIDs, rateNameID, true, out pMessage, pDate);
			return ret;
		}
		/// <summary>
		/// Checks a single product without building a message.
		/// </summary>
		public static bool productExist(int prodID, int rateNameID, out string pMessage, DateTime pDate)
		{
			bool ret;
			ret = productExist(new List<int>() { prodID }, rateNameID, false, out pMessage, pDate);
			return ret;
		}
		/// <summary>
		/// Returns true at once for a non-positive rate name or rate name 1. Otherwise it loads the
		/// rate's month for pDate and returns false when that month, the cached product types or
		/// the product list is empty. Each product whose type is active in the cache must have an
		/// entry for that type in the month. The first one missing sets the warning, when
		/// requested, and returns false.
		/// </summary>
		private static bool productExist(List<int> products, int rateNameID, bool showMessage, out string pMessage, DateTime pDate)
		{
			pMessage = "";

			if (rateNameID <= 0 || rateNameID==1)//custom baby
			{
				return true;
			}
            SdhMonthRates mR = new SdhMonthRates(pDate.Month,pDate.Year,rateNameID);
			
			if(mR.mRateVals==null)
			{
				return false;
			}
			if(mR.mRateVals.Count<=0)
			{
				return false;
			}
			if(SdlCache.ProductTypes==null)
			{
				return false;
			}
			if(SdlCache.ProductTypes.Count<=0)
			{
				return false;
			}
			if(products==null)
			{
				return false;
			}
			if(products.Count<=0)
			{
				return false;
			}
			//check all the products in reservation against the months data
			bool ret = false;
            int productTypeID = -1;
			foreach(int product in products)
			{
				productTypeID = SdhProducts.GetProductTypeID(product);
				// Products whose type is inactive or not cached are skipped. If every product is
				// skipped, the result stays false.
				if(SdlCache.ProductTypes.Exists(PT=>PT.IsActive && PT.ProductTypeID==productTypeID))
				{
					ret = true;
					if(mR.mRateVals.Exists(R=>R.mProductTypeID==productTypeID)==false)
					{
						if(showMessage)
						{
							// The message names the product, this rate, and the venue's default
							// rate that will be used.
							pMessage = "Warning!\n\nThe room(s) selected (" + SdhProducts.GetProductName(product) + ") is not defined in the rate table (" + SdhRateNames.GetRateName(rateNameID) + ") for this company.\n\n"
								+"The (" + SdhRateNames.GetRateName(SdlCache.ActiveVenue.DefaultRateNameID) + ") will be used.\n\n"
								+"You may:\n\n1. Correct the rate table and re-generate your transactions.\n\n"
								+"2. Select a different room that is defined and re-generate your transactions\n\n"
								+"3. Keep (" + SdhRateNames.GetRateName(SdlCache.ActiveVenue.DefaultRateNameID) + ") as selected";
						}
						ret = false;
						break;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Deletes every row of every rate and month for this product.
		/// </summary>
		public static void RemoveProductFromAllRates(int prodID)
		{
			removeFromAllRates(prodID, -1);
		}
		/// <summary>
		/// Deletes the type's rows, then the rows of each cached product of that type, one DELETE
		/// per product.
		/// </summary>
		public static void RemoveProductTypeFromAllRates(int prodTypeID)
		{
			removeFromAllRates(-1, prodTypeID);
			if(SdlCache.Products!=null)
			{
				for(int k=0;k<SdlCache.Products.Count;k++)
				{
					if(SdlCache.Products[k].ProductTypeID==prodTypeID)
					{
						removeFromAllRates(SdlCache.Products[k].ProductID,-1);
					}
				}
			}
		}
		/// <summary>
		/// Builds one DELETE by product ID, otherwise by type ID. Does nothing when both are
		/// non-positive. Failures are rethrown as 'Could not delete Rate'.
		/// </summary>
		private static void removeFromAllRates(int prodID, int prodTypeID)
		{
			string SQLStr="";
			if (prodID <= 0 && prodTypeID <= 0)
				return;
			try
			{
				if (prodID > 0)
				{
					SQLStr = "DELETE FROM SdMonthRates WHERE ProductID IS NOT NULL AND ProductID=" + prodID.ToString();
				}
				else if (prodTypeID > 0)
				{
					SQLStr = "DELETE FROM SdMonthRates WHERE ProductTypeID IS NOT NULL AND ProductTypeID=" + prodTypeID.ToString();
				}
				using(IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
				{
					db.CreateCommand(SQLStr,null);
					db.ExecuteNonQuery();
				}
			}
			catch(Exception x)
			{
				throw new Exception("Could not delete Rate",x);
			}
		}
		
		/// <summary>
		/// Returns the first day of each month, from the current month on, that has product-type
		/// rows for this rate. The dates are ascending, with one per month from the GROUP BY.
		/// Example: on 10 May 2024, saved months April, May and June 2024 give 1 May and 1 June.
		/// </summary>
		public static List<DateTime> GetAccomSavedDates(int pRateNameID)
		{
			DateTime dtTmp;
				
			List<DateTime> items=new List<DateTime>();
			if(pRateNameID<=0)
			{
				return items;
			}
			try
			{
				// Months outside 1 to 12 are excluded in the query, so the DateTime constructor
				// below gets a valid month.
				string SQLStr="SELECT YearVal, MonthVal FROM SdMonthRates WHERE RateNameID=" + pRateNameID.ToString() + " AND ProductTypeID IS NOT NULL" + " AND MonthVal < 13 AND MonthVal > 0"  + " GROUP BY YearVal, MonthVal ORDER BY YearVal, MonthVal";
				using(IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
				{
					db.CreateCommand(SQLStr,null);
					using(DbDataReader dr = db.ExecuteReader())
					{
						while(dr.Read())
						{
							dtTmp = new DateTime((int)dr.GetInt16(0), (int)dr.GetByte(1), 1);
							if(DateTime.Now.Year < dtTmp.Year || (DateTime.Now.Year == dtTmp.Year && DateTime.Now.Month <= dtTmp.Month))
							{
								items.Add(dtTmp);
							}
						}	
					}
				}
			}
			catch(Exception x)
			{
				throw new Exception("Could not load the Dates",x);
			}
			return items;
		}
		/// <summary>
		/// True when any active row links this product to this rate in any month; the first row
		/// read returns at once.
		/// </summary>
		public static bool IsRateLinkedToProduct(int pProductID, int pRateNameID)
		{
			try
			{
				string SQLStr = "SELECT * FROM SdMonthRates WHERE ProductID = " + pProductID.ToString() + " AND RateNameID = " + pRateNameID.ToString() + " AND IsActive = " + DatabaseHandler.SQLBoolean(true);
				using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
				{
					db.CreateCommand(SQLStr, null);
					using (DbDataReader dr = db.ExecuteReader())
					{
						while (dr.Read())
						{
							return true;
						}
					}
				}
			}
			catch (Exception x)
			{
				throw new Exception("Could not load the Dates", x);
			}
			return false;
		}

		/// <summary>
		/// Finds the rate type for a product on a date. An accommodation product looks up its
		/// product type's entry and defaults to Sliding. Another product looks up its own entry.
		/// Once any entry is loaded its default becomes perUnit, so a loaded month without this
		/// product gives perUnit, while an empty month still gives Sliding.
		/// </summary>
		public static Enums.RateTypeConsts GetRateType(int pProductID, int pRateNameID, DateTime pDdate)
		{
			int pProductTypeID = -1;
			bool isAccom = SdhProducts.IsAccommodation(pProductID);
			Enums.RateTypeConsts rType = Enums.RateTypeConsts.Sliding;

			SdhMonthRates MRs = null;
			if (isAccom)
			{
				pProductTypeID = SdhProducts.GetProductTypeID(pProductID);
				// The load is narrowed to the product type, so normally only that entry comes
				// back.
				MRs = new SdhMonthRates((int)pDdate.Month, (int)pDdate.Year, pRateNameID, -1, pProductTypeID);
			}
			else
			{
				MRs = new SdhMonthRates((int)pDdate.Month, (int)pDdate.Year, pRateNameID, pProductID, -1);
			}
			if (MRs != null && MRs.mRateVals != null && MRs.mRateVals.Count > 0)
			{
				for (int i = 0; i < MRs.mRateVals.Count; i++)
				{
					if (isAccom)
					{
						if (MRs.mRateVals[i].mProductTypeID > 0 && MRs.mRateVals[i].mProductTypeID == pProductTypeID)
						{
							rType = (Enums.RateTypeConsts)MRs.mRateVals[i].mRateType;
							break;
						}
					}
					else
					{
						rType = Enums.RateTypeConsts.perUnit;
						if (MRs.mRateVals[i].mProductID > 0 && MRs.mRateVals[i].mProductID == pProductID)
						{
							rType = (Enums.RateTypeConsts)MRs.mRateVals[i].mRateType;
							break;
						}
					}
				}
			}
			return rType;
		}
		
		/// <summary>
		/// Reads the prices for the product's type on effectiveDate. Every output starts at zero
		/// and the type at Sliding, and they stay that way when the product, its type or the
		/// month's rows are missing. Only the first entry matching type, month and year is used.
		/// </summary>
		public static void getPrice(int rateNameID,int pProductID,DateTime effectiveDate,out decimal pSinglePrice, out decimal pSharingPrice, out decimal pExtraAdultPrice, out decimal pPerAdultPrice, out decimal pChild1Price, out decimal pChild2Price, out decimal pChild3Price, out decimal pUnitPrice, out int pRateType)
		{
			pSinglePrice=pSharingPrice=pExtraAdultPrice=pPerAdultPrice=pChild1Price=pChild2Price=pChild3Price=pUnitPrice= 0;
			pRateType = (int)Enums.RateTypeConsts.Sliding; 
			if(pProductID <=0)
			{
				return;
			}
			int pProductTypeID = SdhProducts.GetProductTypeID(pProductID);
			if (pProductTypeID <= 0)
				return;


			SdhMonthRates rates=new SdhMonthRates(effectiveDate.Month,effectiveDate.Year, rateNameID);
			if(rates==null)
			{
				return;
			}
			if(rates.mRateVals==null)
			{
				return;
			}
			if(rates.mRateVals.Count<=0)
			{
				return;
			}
			int i=0;
			for (i = 0; i < rates.mRateVals.Count; i++)
			{
				if (rates.mRateVals[i].mMonth == effectiveDate.Month && rates.mRateVals[i].mYear == effectiveDate.Year &&
					rates.mRateVals[i].mProductTypeID == pProductTypeID)
				{
					pRateType = rates.mRateVals[i].mRateType;
					getRateAmount(effectiveDate, rates.mRateVals[i], out pSinglePrice, out pSharingPrice, out pExtraAdultPrice, out pPerAdultPrice, out pChild1Price, out pChild2Price, out pChild3Price, out pUnitPrice);
					break;
				}
			}
			//clean up
			rates=null;
		}

		/// <summary>
		/// Fills only the outputs for the entry's rate type, indexing each list by day minus one.
		/// Sliding gives single, sharing and extra adult (mAdult1 to mAdult3) plus three child
		/// prices. perPerson gives the adult and child pp prices, and perUnit the unit price.
		/// Example: a Sliding entry on the 5th returns mAdult1[4] as the single price.
		/// </summary>
		private static void getRateAmount(DateTime effectiveDate, kRateVals rateInfo, out decimal pSinglePrice, out decimal pSharingPrice, out decimal pExtraAdultPrice, out decimal pPerAdultPrice, out decimal pChild1Price, out decimal pChild2Price, out decimal pChild3Price, out decimal pUnitPrice)
		{
			pSinglePrice=pSharingPrice=pExtraAdultPrice=pPerAdultPrice=pChild1Price=pChild2Price=pChild3Price=pUnitPrice= 0;
			if(rateInfo.mRateType==(int)Enums.RateTypeConsts.Sliding)
			{
				pSinglePrice=rateInfo.mAdult1[effectiveDate.Day-1];
				pSharingPrice=rateInfo.mAdult2[effectiveDate.Day-1];
				pExtraAdultPrice=rateInfo.mAdult3[effectiveDate.Day-1];
				pChild1Price=rateInfo.mChild1[effectiveDate.Day-1];
				pChild2Price=rateInfo.mChild2[effectiveDate.Day-1];
				pChild3Price=rateInfo.mChild3[effectiveDate.Day-1];
			}
			else if(rateInfo.mRateType==(int)Enums.RateTypeConsts.perPerson)
			{
				pPerAdultPrice=rateInfo.mAdultpp[effectiveDate.Day-1];
				pChild1Price=rateInfo.mChild1pp[effectiveDate.Day-1];
				pChild2Price=rateInfo.mChild2pp[effectiveDate.Day-1];
				pChild3Price=rateInfo.mChild3pp[effectiveDate.Day-1];
			}
			else if(rateInfo.mRateType==(int)Enums.RateTypeConsts.perUnit)
			{
				pUnitPrice=rateInfo.mUnit[effectiveDate.Day-1];
			}
		}
		/// <summary>
		/// Deletes this rate's rows for one product, or one product type when no product is given,
		/// across all months. Returns true only when rows were deleted. In that case child rates
		/// are cleaned through RoomRateWizard and, with a positive user ID, an activity entry is
		/// written on a low-priority background thread. Errors are logged and give false.
		/// </summary>
		public bool RemoveMonthRates(int pProductID, int pProductTypeID, int pRateNameID, int pActiveUserID = -1)
		{
			if ((pProductID <= 0 && pProductTypeID <= 0) || pRateNameID <= 0)
			{
				return false;
			}
			bool ret = false;
			try
			{
				string SQLStr = "DELETE FROM SdMonthRates WHERE RateNameID = " + pRateNameID.ToString();
				if (pProductID > 0)
				{
					SQLStr += " AND ProductID = " + pProductID.ToString();
				}
				else if (pProductTypeID > 0)
				{
					SQLStr += " AND ProductTypeID = " + pProductTypeID.ToString();
				}
				using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
				{
					db.CreateCommand(SQLStr, null);
					ret = db.ExecuteNonQuery() > 0;
				}
				if (ret)
				{
					//remove from any child rates
					RoomRateWizard.RemoveFromChildMonthRates(pProductTypeID, pRateNameID);
				}
			}
			catch (Exception eX)
			{
				Utils.WriteLog(eX, Utils.LogType.Error);
			}

			if (ret == true && pActiveUserID > 0)
			{
				// Name lookups and the log write run on a background thread so the caller does not
				// wait. IsBackground lets the process exit without waiting for it.
				new System.Threading.Thread(
					delegate()
					{
						string tmpRateStr = SdhRateNames.GetRateName(pRateNameID);
						string productStr = "";
						if (pProductID > 0)
						{
							productStr = SdhProducts.GetProductName(pProductID);
						}
						else if (pProductTypeID > 0)
						{
							productStr = SdhProductTypes.getName(pProductTypeID);
						}
						SdlActivityLog.AddActivity("User deleted '" + productStr + "' from rate (" + tmpRateStr + ")", Enums.ActivityCategory.Rates, pRateNameID, pActiveUserID);
					}
				) { IsBackground = true, Priority = System.Threading.ThreadPriority.BelowNormal }.Start();
			}
			return ret;
		}

		/// <summary>
		/// Decides whether a package extra is charged under a given rule. Non-package rates always
		/// return false. AccommExtras always charges; AccommNoExtras charges only for an
		/// accommodation product; ExtrasNoAccom only for a conference product. Any other rule, or a
		/// non-positive product with the last two rules, returns false. It reads mIsPackage as set
		/// by the constructors.
		/// </summary>
		internal bool MayChargePackageExtra(int pAccomProdID, int pChargeExtrasOn)
        {
			//charge on Accom and All extras
			//charge on Accom and no extras - no extra fees
			//charge on extras and no accom fees
			if (!mIsPackage)
				return false;
			switch(pChargeExtrasOn)
            {
				case (int)Enums.PackageExtrasRuleConsts.AccommExtras:
					return true;
				case (int)Enums.PackageExtrasRuleConsts.AccommNoExtras:
					if(pAccomProdID > 0)
						return SdhProducts.IsAccommodation(pAccomProdID);//its an accommodation, charge it
					break;
				case (int)Enums.PackageExtrasRuleConsts.ExtrasNoAccom:
					if(pAccomProdID > 0)
						return SdhProducts.IsConference(pAccomProdID);//not charged if its an accommodation, charge only meeting room extra
					break;
			}
			return false;
        }

		/// <summary>
		/// Lists each distinct pair of product type and rate name with rows in months after the
		/// current one, with both names fetched by subqueries. Rows without a product type are
		/// skipped. A non-empty ID list limits the query to those rate names. Errors are logged and
		/// the list read so far is returned.
		/// </summary>
		public static List<Structs.RoomRateInfo> GetRoomRateInfo(List<int> pRateNameIDs)
		{
			List<Structs.RoomRateInfo> list = new List<Structs.RoomRateInfo>();
			try
			{
				string SQLStr = "SELECT ProductTypeID, RateNameID, (SELECT R.Name FROM SdlRateNames R WITH (NOLOCK) WHERE R.RateNameID=SdMonthRates.RateNameID), (SELECT P.Name FROM SdlProductTypes P WITH (NOLOCK) WHERE P.ProductTypeID=SdMonthRates.ProductTypeID) FROM SdMonthRates WITH (NOLOCK) WHERE ((YearVal > YEAR(GETDATE())) OR ((YearVal = YEAR(GETDATE())) AND (MonthVal > MONTH(GETDATE()))))";
				//Check where the rate name is used in an active room type
				if (!SdlCache.ListIsNullOrEmpty<int>(pRateNameIDs))
				{
					SQLStr += " AND RateNameID in (";
					for (int i = 0; i < pRateNameIDs.Count; i++)
					{
						if (i > 0)
						{
							SQLStr += " , ";
						}
						SQLStr += pRateNameIDs[i].ToString();
					}
					SQLStr += ")";
				}
				SQLStr += " GROUP BY SdMonthRates.ProductTypeID, SdMonthRates.RateNameID";

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
				{
					db.CreateCommand(SQLStr, null);
					using (DbDataReader dr = db.ExecuteReader())
					{
						while (dr.Read())
						{
							if (db.SQLGetId(dr, 0) > 0)
							{
								Structs.RoomRateInfo tmp = new Structs.RoomRateInfo();
								tmp.ProductTypeID = db.SQLGetId(dr, 0);
								tmp.RateNameID = db.SQLGetId(dr, 1);
								tmp.RateName = db.SQLGetString(dr, 2);
								tmp.ProductTypeName = db.SQLGetString(dr, 3);
								list.Add(tmp);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Utils.WriteLog(ex, Utils.LogType.Error);
			}
			return list;
		}

		/// <summary>
		/// Builds one row per day for one product type. The rate is loaded for the start month and
		/// reloaded whenever a day falls in another month. TmpiX is the day slot: it starts one
		/// below the start day and resets to 0 when a new month loads. Days without rate data, or
		/// without an entry for the type, carry only their date. Errors are logged and the rows so
		/// far are returned.
		/// </summary>
		public static List<Structs.RateDisplayDetails> GetRateDisplayDetails(int pRateNameID, int pProductTypeID, DateTime pStartDate, DateTime pEndDate)
		{
			List<Structs.RateDisplayDetails> list = new List<Structs.RateDisplayDetails>();
			try
			{
				SdhMonthRates monthRate = new SdhMonthRates(pStartDate.Month, pStartDate.Year, pRateNameID);
				// The end date is excluded and at least one row is built. Example: 30 Jan to 2 Feb
				// gives rows for 30 Jan, 31 Jan and 1 Feb.
				int NrDays = (pEndDate - pStartDate).Days;
				if (NrDays <= 0) NrDays = 1;
				// Starts one below because the loop increments first, so a start day of 30 reads
				// slot 29 on the first pass.
				int TmpiX = pStartDate.Day - 2;

				for (int i = 0; i < NrDays; i++)
				{
					TmpiX++;
					Structs.RateDisplayDetails tmp = new Structs.RateDisplayDetails();
					tmp.Date = pStartDate.AddDays(i);

					// When the start month had no rows, a load is tried again on each 1st of a
					// month.
					if (monthRate != null && monthRate.mRateVals == null && tmp.Date.Day == 1 && monthRate.Load(pRateNameID, tmp.Date.Month, tmp.Date.Year))
					{
						TmpiX = 0;
					}
					if (monthRate == null || monthRate.mRateVals == null)
					{
						list.Add(tmp);
						continue;
					}
					else
					{
						// A day in another month reloads the rate and restarts at slot 0, for
						// example 1 Feb after 31 Jan.
						if (monthRate.mRateVals[0].mMonth != pStartDate.AddDays(i).Month || monthRate.mRateVals[0].mYear != pStartDate.AddDays(i).Year)
						{
							if (!monthRate.Load(pRateNameID, pStartDate.AddDays(i).Month, pStartDate.AddDays(i).Year))
							{
								list.Add(tmp);
								continue;
							}
							if (monthRate == null || monthRate.mRateVals == null)
							{
								list.Add(tmp);
								continue;
							}
							TmpiX = 0;
						}
						// Only the first entry for the type is used, and its rate type decides
						// which fields of the row are filled.
						for (int j = 0; j < monthRate.mRateVals.Count; j++)
						{
							if (monthRate.mRateVals[j].mProductTypeID == pProductTypeID)
							{
								int rateType = monthRate.mRateVals[j].mRateType;
								kRateVals rate = monthRate.mRateVals[j];
								if (rate.mRateType == (int)Enums.RateTypeConsts.Sliding)
								{
									tmp.RateType = Enums.RateTypeConsts.Sliding;
									tmp.Adult1 = rate.mAdult1[TmpiX];
									tmp.Adult2 = rate.mAdult2[TmpiX];
									tmp.Adult3 = rate.mAdult3[TmpiX];
									tmp.Adult4 = rate.mAdult4[TmpiX];
									tmp.Adult5 = rate.mAdult5[TmpiX];
									tmp.Adult6 = rate.mAdult6[TmpiX];
									tmp.Adult7 = rate.mAdult7[TmpiX];
									tmp.Adult8 = rate.mAdult8[TmpiX];
									tmp.Adult9p = rate.mAdult9p[TmpiX];
									tmp.Child1 = rate.mChild1[TmpiX];
									tmp.Child2 = rate.mChild2[TmpiX];
									tmp.Child3 = rate.mChild3[TmpiX];
								}
								else if (rate.mRateType == (int)Enums.RateTypeConsts.perPerson)
								{
									tmp.RateType = Enums.RateTypeConsts.perPerson;
									tmp.Adultpp = rate.mAdultpp[TmpiX];
									tmp.Child1pp = rate.mChild1pp[TmpiX];
									tmp.Child2pp = rate.mChild2pp[TmpiX];
									tmp.Child3pp = rate.mChild3pp[TmpiX];
								}
								else if (rate.mRateType == (int)Enums.RateTypeConsts.perUnit)
								{
									tmp.RateType = Enums.RateTypeConsts.perUnit;
									tmp.Unit = rate.mUnit[TmpiX];
								}
								break;
							}
						}
						list.Add(tmp);
					}
				}
			}
			catch (Exception ex)
			{
				Utils.WriteLog(ex, Utils.LogType.Error);
			}
			return list;
		}

		/// <summary>
		/// Copies the source month's entries into pMonths consecutive months from pStartDate and
		/// saves each month with child rates updated. The source is loaded twice: tmpMonthRate is
		/// relabelled and changed month by month, while oldMonthRate keeps the source values for
		/// weekday matching. The result is true when any month saved, which also picks the message
		/// and logs an activity in the background. The rate name cache is reloaded before
		/// returning.
		/// </summary>
		public static Structs.ResponseStruct CopyToOtherMonths(DateTime pFromDate, DateTime pStartDate, int pMonths, bool pRetainPattern, int pRateNameID, bool pIsAccom, int pActiveUserID)
		{
			Structs.ResponseStruct tmpStruct = new Structs.ResponseStruct();
			tmpStruct.ID = pRateNameID;
			tmpStruct.Result = false;
			tmpStruct.CaptionText = "";
			tmpStruct.MessageText = "";
			string strMessage = "";

			bool result = false;
			int da = 0;
			int db = 0;
			int ia = 0;
			int ib = 0;
			DateTime currDate = pStartDate.Date;

			SdhMonthRates tmpMonthRate = new SdhMonthRates(pFromDate.Month, pFromDate.Year, pRateNameID);
			SdhMonthRates oldMonthRate = new SdhMonthRates(pFromDate.Month, pFromDate.Year, pRateNameID);
			// Nothing is copied when the source month has no rows.
			for (int i = 0; tmpMonthRate.mRateVals != null && i < pMonths; i++)
			{
				for (int j = 0; j < tmpMonthRate.mRateVals.Count; j++)
				{
					kRateVals r = tmpMonthRate.mRateVals[j];
					r.mMonth = currDate.Month;
					r.mYear = currDate.Year;
					// da and db are the day counts of the source and target months.
					da = DateTime.DaysInMonth(pFromDate.Year, pFromDate.Month);
					db = DateTime.DaysInMonth(currDate.Year, currDate.Month);

					// When the target month is longer, its extra trailing days repeat the source's
					// last day. Example: February (28 days) into March (31 days) copies slot 27
					// into slots 30, 29 and 28.
					if (da < db)
					{
						//have a months with 30 days, or leap feb
						int add = db - da;
						for (int k = 1; k <= add; k++)
						{
							ia = da - 1; ib = db - k;
							r.mQuantity[ib] = r.mQuantity[ia]; r.mAdult1[ib] = r.mAdult1[ia]; r.mAdult2[ib] = r.mAdult2[ia]; r.mAdult3[ib] = r.mAdult3[ia]; r.mAdult4[ib] = r.mAdult4[ia]; r.mAdult5[ib] = r.mAdult5[ia]; r.mAdult6[ib] = r.mAdult6[ia]; r.mAdult7[ib] = r.mAdult7[ia]; r.mAdult8[ib] = r.mAdult8[ia]; r.mAdult9p[ib] = r.mAdult9p[ia]; r.mChild1[ib] = r.mChild1[ia]; r.mChild2[ib] = r.mChild2[ia]; r.mChild3[ib] = r.mChild3[ia]; r.mUnit[ib] = r.mUnit[ia]; r.mAdultpp[ib] = r.mAdultpp[ia]; r.mChild1pp[ib] = r.mChild1pp[ia]; r.mChild2pp[ib] = r.mChild2pp[ia]; r.mChild3pp[ib] = r.mChild3pp[ia];
						}
					}
					tmpMonthRate.mRateVals[j] = r;
					if (pRetainPattern)//"WEEK'S DAY' CHECK IS RETAIN PATTERN FUNCTIONALITY"
					{
						// linkDays runs after the padding and overwrites day slots by weekday from
						// the source month.
						linkDays(tmpMonthRate.mRateVals[j], oldMonthRate);
					}
				}
				// The package flag is passed as pDeleteAll, so a package rate clears the whole
				// target month first, and true applies the month to child rates.
				if (tmpMonthRate.Save(pIsAccom, -1, false, tmpMonthRate.IsPackage, true))
				{
					result = true;
				}
				currDate = currDate.AddMonths(1);
			}
			if (result == true)
			{
				if (tmpMonthRate.IsPackage)
				{
					strMessage = SdlResources.getValue("strPackCopied");
				}
				else
				{
					strMessage = SdlResources.getValue("strRateCopied");
				}
				new System.Threading.Thread(
					delegate()
					{
						//Get the rather active name to add into the logs
						SdhRateName TmpRateName = SdhRateNames.LoadRateName(pRateNameID);

						string logMsg = "User selected to copy rates from '" + SdhRateNames.GetRateName(pRateNameID) + "', " + (new DateTime(pFromDate.Year, pFromDate.Month, 1)).ToString("MMM yyyy");
						if (pMonths == 1)
							logMsg += " to " + pStartDate.ToString("MMM yyyy");
						else if (pMonths > 1)
							logMsg += " to date range " + pStartDate.ToString("MMM yyyy") + " to " + pStartDate.AddMonths(pMonths - 1).ToString("MMM yyyy");
						// Mentions products when the rate name has any product IDs.
						logMsg += " for all room types" + (TmpRateName.ProductIDs.Count > 0 ? " and products" : "") + ".";

						SdlActivityLog.AddActivity(logMsg, Enums.ActivityCategory.Rates, pRateNameID, pActiveUserID);
					}
				)
				{ IsBackground = true, Priority = System.Threading.ThreadPriority.BelowNormal }.Start();
			}
			tmpStruct = new Structs.ResponseStruct();
			tmpStruct.ID = pRateNameID;
			tmpStruct.Result = result;
			tmpStruct.CaptionText = "";
			tmpStruct.MessageText = strMessage;
			// The rate name cache is refreshed whether or not anything was saved.
			SdlCache.RateNames = SdhRateNames.LoadAll(false, -1);
			return tmpStruct;
		}

		/// <summary>
		/// Builds product pricing rows for this rate's current month, one per active, sellable
		/// product entry whose rate type is not Sliding. Selling prices come from today's slot.
		/// Cost comes from the master product for small products, from recipe costs for recipes, or
		/// from the last or stored cost otherwise. Tax, price excl. and gross profit follow,
		/// rounded to two decimals, and the rows are sorted by product name. Returns an empty list
		/// when the month has no rows.
		/// </summary>
		public static List<Structs.CalculateProdRatesItem> LoadCalculateProdRatesData(int pRateNameID)
		{
			List<Structs.CalculateProdRatesItem> items = new List<Structs.CalculateProdRatesItem>();
			List<Structs.RecipeStruct> RecipeList = new List<Structs.RecipeStruct>();
			int currPresentDay = 1;
			decimal TmpCostPrice = 0.0m;
			int numDecimals = 2;

			DateTime today = DateTime.Now.Date;
			currPresentDay = today.Day;

			SdhMonthRates tmpMonthRate = new SdhMonthRates();
			tmpMonthRate.Load(pRateNameID, today.Month, today.Year);
			if (tmpMonthRate.mRateVals == null)
			{
				return new List<Structs.CalculateProdRatesItem>();
			}
			if (tmpMonthRate.mRateVals.Count <= 0)
			{
				return new List<Structs.CalculateProdRatesItem>();
			}
			RecipeList = Recipes.LoadAll(true, today);
			for (int i = 0; i < tmpMonthRate.mRateVals.Count; i++)
			{
				kRateVals r = tmpMonthRate.mRateVals[i];
				Enums.RateTypeConsts rateType = (Enums.RateTypeConsts)r.mRateType;

				// Check if ProductID > 0, then this is the rate for a product
				if (r.mProductID <= 0 || rateType == Enums.RateTypeConsts.Sliding)
					continue;
				// Only product entries reach this point; product-type and Sliding entries were
				// skipped above.
				SdhProduct p = SdhProducts.GetProduct(r.mProductID);

					// Inactive products and products flagged as never sold are left out.
					if (p.IsActive == false || p.NeverSold == true)
					{
						continue;
					}
					Structs.CalculateProdRatesItem tmpProd = new Structs.CalculateProdRatesItem();
					tmpProd.MonthRateID = r.mMonthRateID > 0 ? r.mMonthRateID : -1;
					tmpProd.ProductName = p.Name;
					tmpProd.ProductDescription = p.Description;
					tmpProd.ProductTypeID = p.ProductTypeID;
					tmpProd.SubCategoryID = p.SubCategoryID;
					tmpProd.ProductID = p.ProductID;
					tmpProd.IsTaxable = p.IsTaxable;
					tmpProd.IsStockItem = p.IsStockItem;
					tmpProd.IsRecipe = p.IsRecipe;
					tmpProd.RateType = rateType;

					// Get the "Selling Price Incl"
					if (rateType == Enums.RateTypeConsts.perPerson)
					{
						// perPerson rows show the adult and three child per-person prices for
						// today; perUnit rows show the unit price with zero child prices.
						tmpProd.SellingPriceIncl = Math.Round(r.mAdultpp[currPresentDay - 1], numDecimals);
						tmpProd.SellingPriceInclChild1 = Math.Round(r.mChild1pp[currPresentDay - 1], numDecimals);
						tmpProd.SellingPriceInclChild2 = Math.Round(r.mChild2pp[currPresentDay - 1], numDecimals);
						tmpProd.SellingPriceInclChild3 = Math.Round(r.mChild3pp[currPresentDay - 1], numDecimals);
					}
					else if (rateType == Enums.RateTypeConsts.perUnit)
					{
						tmpProd.SellingPriceIncl = Math.Round(r.mUnit[currPresentDay - 1], numDecimals);
						tmpProd.SellingPriceInclChild1 = Math.Round(0.0m, numDecimals);
						tmpProd.SellingPriceInclChild2 = Math.Round(0.0m, numDecimals);
						tmpProd.SellingPriceInclChild3 = Math.Round(0.0m, numDecimals);
					}
					#region Clone Cost Prices from ProductRateManagement_Frm
					// Each branch below sets TmpCostPrice, and bruto takes its final value after
					// the region.
					decimal bruto = TmpCostPrice;
					// Get the "Cost Price Excl" => Cost Price from the Utilities master product
					// If the current product is a small product, get the master product
					if (p.IsSmallProduct && p.MasterProductID > 0)
					{
						SdhProduct mp = SdhProducts.GetProduct(p.MasterProductID);
						decimal mpCostPrice = SdhProduct.GetProductLastPrice(p.MasterProductID);
						// A small product costs its share of the master's last price, scaled by
						// the ratio of their sales quantities. Without a positive master quantity
						// and price, the master's last price is used as is.
						if (mp.SalesQuantity > 0 && mpCostPrice > 0.0m)
							TmpCostPrice = (p.SalesQuantity / mp.SalesQuantity) * mpCostPrice;
						else
							TmpCostPrice = mpCostPrice;
					}
					else if (p.IsRecipe)
                    {
						TmpCostPrice = 0.0m;
						bool recipeFound = false;
						// A recipe takes its cost from the loaded recipe list when listed;
						// otherwise its ingredients are summed.
						if (RecipeList != null)
						{
							foreach (Structs.RecipeStruct rcp in RecipeList)
							{
							    if (rcp.RecipeID == p.ProductID)
							    {
							        TmpCostPrice = rcp.CostPrice;
							        recipeFound = true;
							        break;
							    }
							}
						}

						if (!recipeFound)
						{
							List<int> rProds = Recipes.GetRecipeProductIDs(p.ProductID, DateTime.Now);
							foreach (int Id in rProds)
							{
								SdhProduct rp = SdhProducts.GetProduct(Id);
								decimal rLink = Recipes.GetRecipeProductQty(p.ProductID, Id, DateTime.Now);
								// Linked quantity per sales unit of the ingredient; a zero sales
								// quantity counts as 1.
								rLink = Convert.ToDecimal(rLink) / ((rp.SalesQuantity > 0) ? rp.SalesQuantity : 1);

								decimal rpCP = SdhProduct.GetProductLastPrice(rp.ProductID);
								if (rp.IsBulkProduct == true)
								{
									//need to use recipe link qty that is stored in ml or grams and divide it by 1000 or 1000000 depending on the meas type
									TmpCostPrice += rpCP * rLink / (rp.MeasurementTypeID == (int)Enums.MeasurementTypes.Volume ? 1000 : 1000000);
								}
								else if (rp.IsSmallProduct == false)
								{
									// An ordinary ingredient adds its last price times the linked
									// quantity.
									TmpCostPrice += rpCP * rLink;
								}
								else if (rp.IsSmallProduct == true && rp.MasterProductID > 0)
								{
									// A small ingredient is priced through its master product,
									// scaled by the ratio of sales quantities, or by the unit
									// divisor when the master is bulk.
									SdhProduct mp = SdhProducts.GetProduct(rp.MasterProductID);
									if (mp.IsBulkProduct == true)
									{
										TmpCostPrice += SdhProduct.GetProductLastPrice(rp.MasterProductID) * rLink / (mp.MeasurementTypeID == (int)Enums.MeasurementTypes.Volume ? 1000M / rp.SalesQuantity : 1000000M / rp.SalesQuantity);
									}
									else
									{
										TmpCostPrice += SdhProduct.GetProductLastPrice(rp.MasterProductID) * rLink / (mp.SalesQuantity / rp.SalesQuantity);
									}

								}
							}
						}
					}
					else
					{
						// Normal case
						TmpCostPrice = SdhProduct.GetProductLastPrice(p.ProductID);
						// Falls back to the stored cost price when there is no positive last
						// price, or when the product is neither a recipe nor a stock item.
						if (TmpCostPrice <= 0.0m || (!p.IsRecipe && !p.IsStockItem))
						{
							TmpCostPrice = p.CostPrice;
						}
					}
					bruto = TmpCostPrice;
					#endregion

					tmpProd.CostPriceExcl = Math.Round(bruto, numDecimals);

					//////////////////
					// Determine Tax
					decimal perc = 0;

					tmpProd.TaxPercentage = 0;
					if (tmpProd.IsTaxable)
					{
						// The tax percentage comes from the product type as text; a failed parse
						// leaves 0.
						decimal.TryParse(SdhProduct.GetProductTaxPerc(p.ProductTypeID), out perc);
						tmpProd.TaxPercentage = perc;
					}

					// Get the "Selling Price Excl" => Selling Price Incl - Tax
					ProductCalculationType.CalculationType Capacity =
						ProductCalculationType.CalculateAmountsFromPriceIncl(tmpProd.SellingPriceIncl,
																				bruto, perc, true);//Always add because the values are incl.

					tmpProd.SellingPriceExcl = Capacity.mPriceExcl;
					// The gross profit percentage is capped at 99.99.
					tmpProd.GrossProfitPercentage = Capacity.mGpPercentage >= 100 ? 99.99m : Capacity.mGpPercentage;

					// Determine GP
					tmpProd.GrossProfit = (p.ProfitMargin > 0.0 || tmpProd.GrossProfitPercentage > 0.0m) ? tmpProd.SellingPriceExcl - bruto : 0.0m;

					tmpProd.SellingPriceExcl = Math.Round(tmpProd.SellingPriceExcl, numDecimals);
					tmpProd.GrossProfit = Math.Round(tmpProd.GrossProfit, numDecimals);
					// Truncated rather than rounded to two decimals, so 35.678 becomes 35.67.
					tmpProd.GrossProfitPercentage = Math.Truncate(100 * tmpProd.GrossProfitPercentage) / 100;

					// The label defaults to Units unless the measurement type is volume or weight.
					tmpProd.MeasurementStr = "Units";
					switch ((Enums.MeasurementTypes)p.MeasurementTypeID)
					{
						case Enums.MeasurementTypes.Volume:
							tmpProd.MeasurementStr = "Volume";
							break;
						case Enums.MeasurementTypes.Weight:
							tmpProd.MeasurementStr = "Weight";
							break;
					}

					items.Add(tmpProd);
				}
			items = items.OrderBy(row => row.ProductName).ToList();
			return items;
		}


		/// <summary>
		/// Writes edited selling prices back into the current month from today to the last slot,
		/// updates stored cost prices where allowed, and saves each product's row separately with
		/// child rates updated. Items are matched to entries by MonthRateID, as produced by
		/// LoadCalculateProdRatesData for the same month. Returns false for a non-positive rate, an
		/// empty list or an empty month, otherwise true.
		/// </summary>
		public static bool SaveCalculateAllRatesData(List<Structs.CalculateProdRatesItem> pProducts, int pRateNameID, int pActiveUserID)
		{
			if(pRateNameID<=0)
			{
				return false;
			}
			if(pProducts.Count<=0)
			{
				return false;
			}
			int currPresentDay = 1;
			DateTime today = DateTime.Now.Date;
			currPresentDay = today.Day;

			int indx = 0;
			int startDay = today.Day - 1;

			SdhMonthRates tmpMonthRate = new SdhMonthRates();
			tmpMonthRate.Load(pRateNameID, today.Month, today.Year);
			if(tmpMonthRate.mRateVals==null)
			{
				return false;
			}
			if(tmpMonthRate.mRateVals.Count<=0)
			{
				return false;
			}
            
			foreach(Structs.CalculateProdRatesItem P in pProducts)
			{
				updateProductCostPrice(P);
				// The entry is found by the MonthRateID carried by the item.
				kRateVals q = tmpMonthRate.mRateVals.Where(m=>m.mMonthRateID == P.MonthRateID).FirstOrDefault();
				indx = tmpMonthRate.mRateVals.IndexOf(q);
				startDay = today.Day - 1;

				// Slots from today onwards take the new prices, and earlier days keep theirs.
				// Example: on the 10th, slots 9 to 30 change.
				if ((int)P.RateType == (int)Enums.RateTypeConsts.perUnit)
				{
					for (int j = startDay; j < tmpMonthRate.mRateVals[indx].mUnit.Count; j++)
					{
						tmpMonthRate.mRateVals[indx].mUnit[j] = P.SellingPriceIncl;
					}
				}
				else if (P.RateType == Enums.RateTypeConsts.perPerson)
				{
					for (int j = startDay; j < tmpMonthRate.mRateVals[indx].mUnit.Count; j++)
					{
						tmpMonthRate.mRateVals[indx].mAdultpp[j] = P.SellingPriceIncl;
						tmpMonthRate.mRateVals[indx].mChild1pp[j] = P.SellingPriceInclChild1;
						tmpMonthRate.mRateVals[indx].mChild2pp[j] = P.SellingPriceInclChild2;
						tmpMonthRate.mRateVals[indx].mChild3pp[j] = P.SellingPriceInclChild3;
					}
				}
				// With this product ID, Save deletes and reinserts only that product's row. The
				// third argument applies the change to child rates.
				tmpMonthRate.Save(false, P.ProductID, true);
			}
			return true;
		}
		/// <summary>
		/// Stores the edited cost price and the current time on the product. This happens only when
		/// the product is neither a recipe nor a stock item and the cost is not negative. Values
		/// are passed as parameters. Returns true when a row was updated; errors are logged and
		/// give false.
		/// </summary>
		private static bool updateProductCostPrice(Structs.CalculateProdRatesItem pProduct)
		{
			decimal PcostPrice = pProduct.CostPriceExcl;
			if (pProduct.ProductID <= 0 || PcostPrice < 0.0m)
			{
				return false;
			}
			if (pProduct.IsRecipe || pProduct.IsStockItem)
			{
				return false;
			}
			try
			{
				string SQLStr = "UPDATE SdlProducts SET "
				+ " CostPrice=@CostPrice"
				+ ",CostPriceDate=@CostPriceDate"
				+ " WHERE ProductID=@ProductID";

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
				{
					db.CreateCommand(SQLStr, null);
					db.AddParameter("@CostPrice", DbType.Decimal, PcostPrice, ParameterDirection.Input);
					db.AddParameter("@CostPriceDate", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
					db.AddParameter("@ProductID", DbType.Int32, pProduct.ProductID, ParameterDirection.Input);
					return db.ExecuteNonQuery() > 0;//only the product table needs to be updated. Once rate is saved its okay.
				}
			}
			catch (Exception x)
			{
				Utils.WriteLog(x, Utils.LogType.Error);
			}
			return false;
		}
		/// <summary>
		/// Copies the source month's first seven days onto each day of the target month with the
		/// same weekday. The source is the entry in oldMonthRate matching newRate by product type
		/// or by product. An entry with both or neither ID set, or with no match, is left
		/// unchanged. Example: if the source month began on a Monday, day 1's values go to every
		/// Monday of the target month and day 2's to every Tuesday.
		/// </summary>
		private static void linkDays(kRateVals newRate, SdhMonthRates oldMonthRate)
		{
			bool useOldMonthRate = false;
			kRateVals oldMonthsRates = new kRateVals();
			if (oldMonthRate.mRateVals == null)
			{
				oldMonthRate.Load(newRate.mRateNameID, oldMonthsRates.mMonth, oldMonthsRates.mYear);
			}
			if (oldMonthRate != null)
			{
				for (int i = 0; i < oldMonthRate.mRateVals.Count; i++)
				{
					if (newRate.mProductTypeID > 0 && newRate.mProductID <= 0)
					{
						if (newRate.mProductTypeID != oldMonthRate.mRateVals[i].mProductTypeID)
						{
							continue;
						}
						//else we are good
					}
					else if (newRate.mProductTypeID <= 0 && newRate.mProductID > 0)
					{
						if (newRate.mProductID != oldMonthRate.mRateVals[i].mProductID)
						{
							continue;
						}
						//else we are good
					}
					else
					{
						return;
					}
					oldMonthsRates = oldMonthRate.mRateVals[i];
					useOldMonthRate = true;
					break;
				}
			}
			if (useOldMonthRate == false)
			{
				return;
			}
			DateTime date;
			DateTime effectiveDateA;
			// Seven consecutive source days cover each weekday once.
			for (int index = 0; index < 7; index++)
			{
				// Source dates use the matched entry's own month and year.
				date = new DateTime(oldMonthsRates.mYear, oldMonthsRates.mMonth, index + 1);
				for (int j = 0; j < 31; j++)
				{
					// Stops at the target month's last day.
					if (j + 1 > DateTime.DaysInMonth(newRate.mYear, newRate.mMonth))
						break;
					effectiveDateA = new DateTime(newRate.mYear, newRate.mMonth, j + 1);
					if (date.DayOfWeek == effectiveDateA.DayOfWeek)
					{
						newRate.mQuantity[j] = oldMonthsRates.mQuantity[index];
						newRate.mAdult1[j] = oldMonthsRates.mAdult1[index];
						newRate.mAdult2[j] = oldMonthsRates.mAdult2[index];
						newRate.mAdult3[j] = oldMonthsRates.mAdult3[index];
						newRate.mAdult4[j] = oldMonthsRates.mAdult4[index];
						newRate.mAdult5[j] = oldMonthsRates.mAdult5[index];
						newRate.mAdult6[j] = oldMonthsRates.mAdult6[index];
						newRate.mAdult7[j] = oldMonthsRates.mAdult7[index];
						newRate.mAdult8[j] = oldMonthsRates.mAdult8[index];
						newRate.mAdult9p[j] = oldMonthsRates.mAdult9p[index];
						newRate.mChild1[j] = oldMonthsRates.mChild1[index];
						newRate.mChild2[j] = oldMonthsRates.mChild2[index];
						newRate.mChild3[j] = oldMonthsRates.mChild3[index];
						newRate.mUnit[j] = oldMonthsRates.mUnit[index];
						newRate.mAdultpp[j] = oldMonthsRates.mAdultpp[index];
						newRate.mChild1pp[j] = oldMonthsRates.mChild1pp[index];
						newRate.mChild2pp[j] = oldMonthsRates.mChild2pp[index];
						newRate.mChild3pp[j] = oldMonthsRates.mChild3pp[index];
					}
				}
			}
		}

		/// <summary>
		/// Copies one source month onto a single target month for this rate. Entries are relabelled
		/// to the target month, padded from the source's last day when the target is longer,
		/// optionally aligned by weekday through linkDays, and saved with child rates updated.
		/// Result reports the save; the message is set from the package flag either way. The rate
		/// name cache is reloaded in every case.
		/// </summary>
		public static Structs.ResponseStruct CopyFromOtherMonth(DateTime pRatesDate, DateTime pFromDate, bool pRetainPattern, int pRateNameID, bool pIsAccom, int pActiveUserID)
		{
			Structs.ResponseStruct tmpStruct = new Structs.ResponseStruct();
			tmpStruct.ID = pRateNameID;
			tmpStruct.Result = false;
			tmpStruct.CaptionText = "";
			tmpStruct.MessageText = "";
			string strMessage = "";
			
			bool result=false;
			int da=0;
			int db=0;
			int ia=0;
			int ib=0;
			
			SdhMonthRates tmpMonthRate = new SdhMonthRates(pFromDate.Month, pFromDate.Year, pRateNameID);
			if (tmpMonthRate.mRateVals != null)
			{
				kRateVals r;
				SdhMonthRates oldMonthRate = new SdhMonthRates(pFromDate.Month, pFromDate.Year, pRateNameID);
				for (int i = 0; i < tmpMonthRate.mRateVals.Count; i++)
				{
					r = tmpMonthRate.mRateVals[i];
					r.mMonth = pRatesDate.Month;
					r.mYear = pRatesDate.Year;
					// Example: a 30-day April into a 31-day May copies slot 29 into slot 30.
					db = DateTime.DaysInMonth(pRatesDate.Year, pRatesDate.Month);
					da = DateTime.DaysInMonth(pFromDate.Year, pFromDate.Month);
					if (da < db)
					{
						//have a months with 30 days, or leap feb
						int add = db - da;
						for (int ii = 1; ii <= add; ii++)
						{
							ia = da - 1; ib = db - ii;
							r.mQuantity[ib] = r.mQuantity[ia]; r.mAdult1[ib] = r.mAdult1[ia]; r.mAdult2[ib] = r.mAdult2[ia]; r.mAdult3[ib] = r.mAdult3[ia]; r.mAdult4[ib] = r.mAdult4[ia]; r.mAdult5[ib] = r.mAdult5[ia]; r.mAdult6[ib] = r.mAdult6[ia]; r.mAdult7[ib] = r.mAdult7[ia]; r.mAdult8[ib] = r.mAdult8[ia]; r.mAdult9p[ib] = r.mAdult9p[ia]; r.mChild1[ib] = r.mChild1[ia]; r.mChild2[ib] = r.mChild2[ia]; r.mChild3[ib] = r.mChild3[ia]; r.mUnit[ib] = r.mUnit[ia]; r.mAdultpp[ib] = r.mAdultpp[ia]; r.mChild1pp[ib] = r.mChild1pp[ia]; r.mChild2pp[ib] = r.mChild2pp[ia]; r.mChild3pp[ib] = r.mChild3pp[ia];
						}
					}
					tmpMonthRate.mRateVals[i] = r;
                    if (pRetainPattern)//"WEEK'S DAY' CHECK IS RETAIN PATTERN FUNCTIONALITY"
                    {
                        linkDays(tmpMonthRate.mRateVals[i], oldMonthRate); 
                    }
				}


				// As in CopyToOtherMonths, the package flag is passed as pDeleteAll and true
				// updates child rates.
				if(tmpMonthRate.Save(pIsAccom, -1, false, tmpMonthRate.IsPackage, true))
				{
						result=true;
				}
				if (tmpMonthRate.IsPackage)
				{
					strMessage = SdlResources.getValue("strPackageImp");
				}
				else
				{
					strMessage = SdlResources.getValue("strRateImp");
				}
				new System.Threading.Thread
				(
					delegate()
					{
						string tmpLogMsg = "User selected to copy rates from " + (new DateTime(pFromDate.Year, pFromDate.Month, 1)).ToString("MMM yyyy");
						tmpLogMsg += " to " + (new DateTime(pRatesDate.Year, pRatesDate.Month, 1)).ToString("MMM yyyy") + " for rate '" + SdhRateNames.GetRateName(pRateNameID) + "'";

						SdlActivityLog.AddActivity(tmpLogMsg, Enums.ActivityCategory.Rates, pRateNameID, pActiveUserID);
					}
				)
				{ IsBackground = true, Priority = System.Threading.ThreadPriority.BelowNormal }.Start();
			}
			else
			{
				// mRateVals is null here, so IsPackage reads false and the rate message is picked.
				strMessage = tmpMonthRate.IsPackage ? SdlResources.getValue("strPackNotFound") : SdlResources.getValue("strRateNotFound");
			}
			tmpStruct = new Structs.ResponseStruct();
			tmpStruct.ID = pRateNameID;
			tmpStruct.Result = result;
			tmpStruct.CaptionText = "";
			tmpStruct.MessageText = strMessage;
			SdlCache.RateNames = SdhRateNames.LoadAll(false, -1);
			return tmpStruct;
		}

		/// <summary>
		/// Makes sure a month rate object has an entry for every product type and product attached
		/// to the rate name, asking SdlCache to add the missing ones. It then stamps every entry
		/// with the given rate name, month and year. It does nothing when the object is null, the
		/// ID is not positive, or the rate name cannot be loaded. For packages and rate names with
		/// products, entries are sorted by descending product type ID, then by product name.
		/// </summary>
		public static void CheckForEmptyRates(ref SdhMonthRates pMonthRate, int pRateNameID, int pMonth, int pYear)
		{
			if (pMonthRate == null || pRateNameID <= 0)
				return;

			SdhRateName ratename = SdhRateNames.LoadRateName(pRateNameID);
			if (ratename == null || ratename.RateNameID <= 0)
				return;

			// An empty object gets every attached type and product; otherwise only the ones not
			// yet present are added.
			if (pMonthRate.mRateVals == null || pMonthRate.mRateVals.Count == 0)
			{
				if(ratename.ProductTypeIDs != null && ratename.ProductTypeIDs.Count > 0)
                {
					for (int i = 0; i < ratename.ProductTypeIDs.Count; i++)
					{
						SdlCache.AddProductTypeMonthRates(ref pMonthRate, ratename.ProductTypeIDs[i]);
					}
                }
				if (ratename.ProductIDs != null && ratename.ProductIDs.Count > 0)
				{
					for (int i = 0; i < ratename.ProductIDs.Count; i++)
					{
						SdlCache.AddProductMonthRates(ref pMonthRate, ratename.ProductIDs[i]);
					}
				}
			}
			else
			{
				if (ratename.ProductTypeIDs != null && ratename.ProductTypeIDs.Count > 0)
				{
					for (int i = 0; i < ratename.ProductTypeIDs.Count; i++)
					{
						if (!pMonthRate.mRateVals.Any(r => r.mProductTypeID == ratename.ProductTypeIDs[i]))
						{
							SdlCache.AddProductTypeMonthRates(ref pMonthRate, ratename.ProductTypeIDs[i]);
						}
					}
				}
				if (ratename.ProductIDs != null && ratename.ProductIDs.Count > 0)
				{
					for (int i = 0; i < ratename.ProductIDs.Count; i++)
					{
						if (!pMonthRate.mRateVals.Any(r => r.mProductID == ratename.ProductIDs[i]))
						{
							SdlCache.AddProductMonthRates(ref pMonthRate, ratename.ProductIDs[i]);
						}
					}
				}
			}

			// Entries added by the cache helpers get the target month and rate name here.
			if (pMonthRate.mRateVals != null && pMonthRate.mRateVals.Count > 0)
			{
				foreach (kRateVals r in pMonthRate.mRateVals)
				{
					r.mRateNameID = pRateNameID;
					r.mMonth = pMonth;
					r.mYear = pYear;
				}
			}

            if (pMonthRate.IsPackage || (ratename != null && ratename.ProductIDs.Count > 0))
            {
                //sort it
                pMonthRate.mRateVals = pMonthRate.mRateVals.OrderByDescending(r => r.mProductTypeID).ThenBy(r => r.mProductID > 0 ? SdhProducts.GetProduct(r.mProductID).Name : "").ToList();
            }
        }
        #region Dialog Rate Calendar Code

		/// <summary>
		/// Returns twelve pairs, in month order, of the full month name in the current culture and
		/// a flag that is true when the month has no rows for this rate. It runs one count query
		/// per month.
		/// </summary>
		public static List<object> CheckYearForMonthRates(int pRateNameID, int pYear)
		{
			List<object> mr = new List<object>();
			for (int i = 0; i < 12; i++)
			{
				int month = i + 1;
				// HasEntry returns false after a failed query, so a failure also reads as an empty
				// month.
				bool rateOk = !HasEntry(pRateNameID, pYear, month);
				string monthText = (new DateTime(pYear, month, 1)).ToString("MMMM");
				mr.Add(new KeyValuePair<string, bool>(monthText, rateOk));
			}
			return mr;
		}

		private static bool HasEntry(int pRateNameID, int pYear, int pMonth)
		{
			bool ret = false;
			try
			{
				string SQLstr = "SELECT COUNT(MonthRateID) FROM SdMonthRates WHERE RateNameID=" + pRateNameID.ToString() 
					+ " AND YearVal=" + pYear.ToString() 
					+ " AND MonthVal=" + pMonth.ToString();

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
				{
					db.CreateCommand(SQLstr, null);
					using (DbDataReader dr = db.ExecuteReader())
					{
						if (dr.Read())
						{
							ret = db.SQLGetId(dr, 0) > 0;
						}
					}
				}
			}
			catch (Exception x)
			{
				Utils.WriteLog(x, Utils.LogType.Error);
			}
			return ret;
		}
		#endregion

		/// <summary>
		/// Joins the API rows of each rate name for a month, in the given order, by growing an
		/// array for each rate that returned rows. Returns null when the list is empty, no rate
		/// returned rows, or an error occurred (logged).
		/// </summary>
		public static List<APIRateValues> GetAPIRateValues(int pMonth, int pYear, List<int> pRateNameIDs)
		{
			try
			{
				APIRateValues[] tmpVals = null;
				if (!SdlCache.ListIsNullOrEmpty<int>(pRateNameIDs))
				{
					int iLen = 0;
					for (int i = 0; i < pRateNameIDs.Count; i++)
					{
						if (i == 0)
						{
							iLen = 0;
						}
						APIRateValues[] tmp = GetAPIRate(pMonth, pYear, pRateNameIDs[i]);
						if (tmp != null && tmp.Length != 0)
						{
							// Example: with 2 rows held and 3 new ones, a 5-slot array takes the
							// old rows at 0 to 1 and the new at 2 to 4.
							APIRateValues[] tmpAdd = new APIRateValues[iLen + tmp.Length];
							for (int k = 0; k < iLen; k++)
							{
								tmpAdd[k] = tmpVals[k];//add the already saved data part 1
							}
							for (int j = 0; j < tmp.Length; j++)
							{
								tmpAdd[j + iLen] = tmp[j];//add the new data part 2
							}
							tmpVals = tmpAdd;
							iLen = tmpVals.Length;
						}
					}
				}
				return tmpVals != null ? tmpVals.ToList() : null;
			}
			catch (Exception eX)
			{
				Utils.WriteLog(eX, Utils.LogType.Error);
				return null;
			}
		}
		/// <summary>
		/// Reads only active, non-package product-type rows of the month; returns null for a
		/// non-positive rate name.
		/// </summary>
		public static APIRateValues[] GetAPIRate(int pMonth, int pYear, int pRateNameID)
		{
			if (pRateNameID <= 0)
				return null;
			return APILoadRates(" WHERE MonthVal=" + pMonth.ToString() + 
				" AND YearVal=" + pYear.ToString() + 
				" AND RateNameID=" + pRateNameID.ToString() +
				" AND ProductTypeID IS NOT NULL" +
				" AND IsActive = " + DatabaseHandler.SQLBoolean(true) + 
				" AND IsPackage = " + DatabaseHandler.SQLBoolean(false));
		}
        /// <summary>
        /// Reads month rate rows into APIRateValues, one per product type, month and year, with
        /// room type and rate names from subqueries. Only the lists for the row's rate type are
        /// parsed. Sliding fills Single, Sharing and Adult3, plus Adult4 to Adult9p when they have
        /// text, and the three child lists. perUnit fills Unit and perPerson the pp lists; other
        /// arrays keep zeros. Failures are logged and rethrown as 'Could not load the Rate'.
        /// </summary>
        private static APIRateValues[] APILoadRates(string pWhereSTR)
        {
            int i = 0;
            int id = 0;
            string rateType = Enums.RateTypeConsts.Sliding.ToString();
            int pmonth = 0;
            int pyear = 0;
            int productTypeID = 0;
            int pRateNameID = 0;
            char[] c = new char[] { ',' };
            string[] split = null;

            string tmpAdult1 = "";
            string tmpAdult2 = "";
            string tmpAdult3 = "";
            string tmpAdult4 = "";
            string tmpAdult5 = "";
            string tmpAdult6 = "";
            string tmpAdult7 = "";
            string tmpAdult8 = "";
            string tmpAdult9p = "";
            string tmpChild1 = "";
            string tmpChild2 = "";
            string tmpChild3 = "";
            string tmpUnit = "";
            string tmpAdultpp = "";
            string tmpChild1pp = "";
            string tmpChild2pp = "";
            string tmpChild3pp = "";
            APIRateValues[] rVals = null;
            try
            {
                string SQLStr = "SELECT MonthRateID,ProductTypeID,MonthVal,YearVal,RateType,Adult1,Adult2,Adult3,Adult4,Adult5,Adult6,Adult7,Adult8,Adult9p,Child1,Child2,Child3,Unit,Adultpp,Child1pp,Child2pp,Child3pp,RateNameID,(CASE WHEN (SdMonthRates.ProductTypeID IS NOT NULL) THEN (SELECT Name FROM SdlProductTypes P WITH (NOLOCK) WHERE P.ProductTypeID=SdMonthRates.ProductTypeID) ELSE (SELECT '') END),(SELECT Name FROM SdlRateNames R WITH (NOLOCK) WHERE R.RateNameID=SdMonthRates.RateNameID) FROM SdMonthRates (NOLOCK) " + pWhereSTR;
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    SQLStr += " ORDER BY ProductTypeID,RateNameID,ProductID,YearVal,MonthVal";
                    db.CreateCommand(SQLStr, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            pmonth = dr.GetByte(2);
                            pyear = dr.GetInt16(3);
                            id = db.SQLGetId(dr, 0);
                            productTypeID = db.SQLGetId(dr, 1);
                            // The rate type is exposed as the enum member's name.
                            rateType = ((Enums.RateTypeConsts)dr.GetByte(4)).ToString();
                            // add appends a zeroed element for a new type, month and year, and the
                            // row values go into the last element.
                            add(ref rVals, productTypeID, rateType, pmonth, pyear);
                            rVals[rVals.Length - 1].MonthRateID = id;
                            rVals[rVals.Length - 1].RoomTypeID = productTypeID;
                            rVals[rVals.Length - 1].Month = pmonth;
                            rVals[rVals.Length - 1].Year = pyear;
                            rVals[rVals.Length - 1].RateType = rateType;
                            tmpAdult1 = db.SQLGetString(dr, 5);
                            tmpAdult2 = db.SQLGetString(dr, 6);
                            tmpAdult3 = db.SQLGetString(dr, 7);
                            tmpAdult4 = db.SQLGetString(dr, 8);
                            tmpAdult5 = db.SQLGetString(dr, 9);
                            tmpAdult6 = db.SQLGetString(dr, 10);
                            tmpAdult7 = db.SQLGetString(dr, 11);
                            tmpAdult8 = db.SQLGetString(dr, 12);
                            tmpAdult9p = db.SQLGetString(dr, 13);
                            tmpChild1 = db.SQLGetString(dr, 14);
                            tmpChild2 = db.SQLGetString(dr, 15);
                            tmpChild3 = db.SQLGetString(dr, 16);
                            tmpUnit = db.SQLGetString(dr, 17);
                            tmpAdultpp = db.SQLGetString(dr, 18);
                            tmpChild1pp = db.SQLGetString(dr, 19);
                            tmpChild2pp = db.SQLGetString(dr, 20);
                            tmpChild3pp = db.SQLGetString(dr, 21);
                            rVals[rVals.Length - 1].RateNameID = db.SQLGetId(dr, 22);
                            rVals[rVals.Length - 1].RoomTypeName = db.SQLGetString(dr, 23);
                            rVals[rVals.Length - 1].RateName = db.SQLGetString(dr, 24);

                            switch (dr.GetByte(4))
                            {
                                case (int)Enums.RateTypeConsts.Sliding:
                                    split = tmpAdult1.Split(c);
                                    for (i = 0; i < 31; i++)
                                    {
                                        rVals[rVals.Length - 1].Single[i] = Convert.ToDecimal(split[i]);
                                    }
                                    split = tmpAdult2.Split(c);
                                    for (i = 0; i < 31; i++)
                                    {
                                        rVals[rVals.Length - 1].Sharing[i] = Convert.ToDecimal(split[i]);
                                    }
                                    split = tmpAdult3.Split(c);
                                    for (i = 0; i < 31; i++)
                                    {
                                        rVals[rVals.Length - 1].Adult3[i] = Convert.ToDecimal(split[i]);
                                    }
                                    // Adult4 to Adult9p are parsed only when the column has text,
                                    // so empty columns leave zeros.
                                    if (!string.IsNullOrEmpty(tmpAdult4)) { split = tmpAdult4.Split(c); for (i = 0; i < 31; i++) { rVals[rVals.Length - 1].Adult4[i] = Convert.ToDecimal(split[i]); } }
                                    if (!string.IsNullOrEmpty(tmpAdult5)) { split = tmpAdult5.Split(c); for (i = 0; i < 31; i++) { rVals[rVals.Length - 1].Adult5[i] = Convert.ToDecimal(split[i]); } }
                                    if (!string.IsNullOrEmpty(tmpAdult6)) { split = tmpAdult6.Split(c); for (i = 0; i < 31; i++) { rVals[rVals.Length - 1].Adult6[i] = Convert.ToDecimal(split[i]); } }
                                    if (!string.IsNullOrEmpty(tmpAdult7)) { split = tmpAdult7.Split(c); for (i = 0; i < 31; i++) { rVals[rVals.Length - 1].Adult7[i] = Convert.ToDecimal(split[i]); } }
                                    if (!string.IsNullOrEmpty(tmpAdult8)) { split = tmpAdult8.Split(c); for (i = 0; i < 31; i++) { rVals[rVals.Length - 1].Adult8[i] = Convert.ToDecimal(split[i]); } }
                                    if (!string.IsNullOrEmpty(tmpAdult9p)) { split = tmpAdult9p.Split(c); for (i = 0; i < 31; i++) { rVals[rVals.Length - 1].Adult9p[i] = Convert.ToDecimal(split[i]); } }
                                    split = tmpChild1.Split(c);
                                    for (i = 0; i < 31; i++)
                                    {
                                        rVals[rVals.Length - 1].Child1[i] = Convert.ToDecimal(split[i]);
                                    }
                                    split = tmpChild2.Split(c);
                                    for (i = 0; i < 31; i++)
                                    {
                                        rVals[rVals.Length - 1].Child2[i] = Convert.ToDecimal(split[i]);
                                    }
                                    split = tmpChild3.Split(c);
                                    for (i = 0; i < 31; i++)
                                    {
                                        rVals[rVals.Length - 1].Child3[i] = Convert.ToDecimal(split[i]);
                                    }
                                    break;
                                case (int)Enums.RateTypeConsts.perUnit:
                                    split = tmpUnit.Split(c);
                                    for (i = 0; i < 31; i++)
                                    {
                                        rVals[rVals.Length - 1].Unit[i] = Convert.ToDecimal(split[i]);
                                    }
                                    break;
                                case (int)Enums.RateTypeConsts.perPerson:
                                    split = tmpAdultpp.Split(c);
                                    for (i = 0; i < 31; i++)
                                    {
                                        rVals[rVals.Length - 1].Adultpp[i] = Convert.ToDecimal(split[i]);
                                    }
                                    split = tmpChild1pp.Split(c);
                                    for (i = 0; i < 31; i++)
                                    {
                                        rVals[rVals.Length - 1].Child1pp[i] = Convert.ToDecimal(split[i]);
                                    }
                                    split = tmpChild2pp.Split(c);
                                    for (i = 0; i < 31; i++)
                                    {
                                        rVals[rVals.Length - 1].Child2pp[i] = Convert.ToDecimal(split[i]);
                                    }
                                    split = tmpChild3pp.Split(c);
                                    for (i = 0; i < 31; i++)
                                    {
                                        rVals[rVals.Length - 1].Child3pp[i] = Convert.ToDecimal(split[i]);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                Utils.WriteLog(x, Utils.LogType.Error);
                throw new Exception("Could not load the Rate", x);
            }
            return rVals;
        }
		/// <summary>
		/// Grows the array by one zero-filled element with 31-slot arrays, unless an element with a
		/// positive room type already matches the type, month and year. The array is reallocated
		/// and copied on every growth, so callers must keep the ref result.
		/// </summary>
		private static void add(ref APIRateValues[] pVals, int pProdTypeID, string pRateType, int pMonth, int pYear)
		{
			if (pVals != null)
			{
				for (int i = 0; i < pVals.Length; i++)
				{
					if (pVals[i].RoomTypeID > 0 && pVals[i].RoomTypeID == pProdTypeID && pVals[i].Month == pMonth && pVals[i].Year == pYear)
					{
						return;
					}
				}
			}
			if (pVals == null)
			{
				pVals = new APIRateValues[1];
			}
			else
			{
				APIRateValues[] tmpVals = new APIRateValues[pVals.Length + 1];
				Array.Copy(pVals, tmpVals, pVals.Length);
				pVals = tmpVals;
			}
			if (pVals != null)
			{
				pVals[pVals.Length - 1].MonthRateID = -1;
				pVals[pVals.Length - 1].RoomTypeID = pProdTypeID;
				pVals[pVals.Length - 1].Month = pMonth;
				pVals[pVals.Length - 1].Year = pYear;
				pVals[pVals.Length - 1].RateType = pRateType;
				pVals[pVals.Length - 1].Single = new decimal[31];
				pVals[pVals.Length - 1].Sharing = new decimal[31];
				pVals[pVals.Length - 1].Adult3 = new decimal[31];
				pVals[pVals.Length - 1].Adult4 = new decimal[31];
				pVals[pVals.Length - 1].Adult5 = new decimal[31];
				pVals[pVals.Length - 1].Adult6 = new decimal[31];
				pVals[pVals.Length - 1].Adult7 = new decimal[31];
				pVals[pVals.Length - 1].Adult8 = new decimal[31];
				pVals[pVals.Length - 1].Adult9p = new decimal[31];
				pVals[pVals.Length - 1].Child1 = new decimal[31];
				pVals[pVals.Length - 1].Child2 = new decimal[31];
				pVals[pVals.Length - 1].Child3 = new decimal[31];
				pVals[pVals.Length - 1].Unit = new decimal[31];
				pVals[pVals.Length - 1].Adultpp = new decimal[31];
				pVals[pVals.Length - 1].Child1pp = new decimal[31];
				pVals[pVals.Length - 1].Child2pp = new decimal[31];
				pVals[pVals.Length - 1].Child3pp = new decimal[31];
				for (int i = 0; i < 31; i++)
				{
					pVals[pVals.Length - 1].Single[i] = 0;
					pVals[pVals.Length - 1].Sharing[i] = 0;
					pVals[pVals.Length - 1].Adult3[i] = 0;
					pVals[pVals.Length - 1].Adult4[i] = 0;
					pVals[pVals.Length - 1].Adult5[i] = 0;
					pVals[pVals.Length - 1].Adult6[i] = 0;
					pVals[pVals.Length - 1].Adult7[i] = 0;
					pVals[pVals.Length - 1].Adult8[i] = 0;
					pVals[pVals.Length - 1].Adult9p[i] = 0;
					pVals[pVals.Length - 1].Child1[i] = 0;
					pVals[pVals.Length - 1].Child2[i] = 0;
					pVals[pVals.Length - 1].Child3[i] = 0;
					pVals[pVals.Length - 1].Unit[i] = 0;
					pVals[pVals.Length - 1].Adultpp[i] = 0;
					pVals[pVals.Length - 1].Child1pp[i] = 0;
					pVals[pVals.Length - 1].Child2pp[i] = 0;
					pVals[pVals.Length - 1].Child3pp[i] = 0;
				}
			}
		}
		/// <summary>
		/// Key of rate name, month and year, used so each group of incoming API rows is processed
		/// once.
		/// </summary>
		private struct CompletedAPIRate
		{
			public int RateNameID;
			public int Month;
			public int Year;
		}
		/// <summary>
		/// Saves incoming API rows grouped by rate name, month and year, one product-type entry per
		/// row, limited to the group's types. Groups with a month not above 0, a year of 1753 or
		/// less, or a month already over are skipped. For channel 535 the existing month is loaded
		/// in parallel to keep its child prices, and past-day adult and unit prices in the current
		/// month, and the result is uploaded in the background. Any failed save or error gives
		/// false.
		/// </summary>
		public static bool SaveAPIRates(List<APIRateValues> pRates, int pChannelID)
		{
			if (SdlCache.ListIsNullOrEmpty<APIRateValues>(pRates))
			{
				return false;
			}
			try
			{
				List<CompletedAPIRate> Rates = new List<CompletedAPIRate>();
				int i; string productStr;
				
				for (i = 0; i < pRates.Count; i++)
				{
					// A group already handled is skipped, so its later rows do not start it again.
					if (Rates.Any(D => D.RateNameID == pRates[i].RateNameID && D.Month == pRates[i].Month && D.Year == pRates[i].Year))
					{
						continue;
					}
					if (pRates[i].Month <= 0 || pRates[i].Year <= 1753)
					{
						continue;
					}
					// Compares the group month's last day with today: a month ending before today
					// is skipped, and the current month is kept.
					if (new DateTime(pRates[i].Year, pRates[i].Month, DateTime.DaysInMonth(pRates[i].Year, pRates[i].Month)) < DateTime.Now.Date)
					{
						continue;
					}
					Rates.Add(new CompletedAPIRate() { RateNameID = pRates[i].RateNameID, Month = pRates[i].Month, Year = pRates[i].Year });
					SdhMonthRates Rate;
					SdhMonthRates existRate = null;
					Thread loadRate = null;
					if (pChannelID == 535)
					{
						// The lambda reads i by reference, so it must finish before i changes; the
						// Join later in this iteration ensures that.
						loadRate = new Thread(() =>
							{
								existRate = new SdhMonthRates(pRates[i].Month, pRates[i].Year, pRates[i].RateNameID);
							}
						);
						loadRate.Start();
					}

					#region -------------------------------------------------------------
					List<int> prodTypeIDs = new List<int>();
					Rate = new SdhMonthRates();
					Rate.mRateVals = new List<kRateVals>();
					for (int j = 0; j < pRates.Count; j++)
					{
						// Collects every row of this group, row i included, so the group's entry
						// list is never empty.
						if (pRates[j].RateNameID != pRates[i].RateNameID || pRates[j].Month != pRates[i].Month || pRates[j].Year != pRates[i].Year)
						{
							continue;
						}
						int rateType = (int)Enums.RateTypeConsts.Sliding;
						string tmpRateType = pRates[j].RateType;
						tmpRateType = tmpRateType.ToLower();
						// Rate type text is matched case-insensitively; anything other than
						// perunit or perperson becomes Sliding.
						switch (tmpRateType)
						{
							case "perunit":
								rateType = (int)Enums.RateTypeConsts.perUnit;
								break;
							case "perperson":
								rateType = (int)Enums.RateTypeConsts.perPerson;
								break;
							default:
								rateType = (int)Enums.RateTypeConsts.Sliding;
								break;
						}
						prodTypeIDs.Add(pRates[j].RoomTypeID);
						// mapAPIRates pads or trims each array to 31 days with zeros, and product
						// ID -1 marks a product-type entry.
						Rate.mRateVals.Add(new kRateVals()
						{
							mVenueID = SdlCache.ActiveVenue.VenueID,
							mRateNameID = pRates[j].RateNameID,
							mProductTypeID = pRates[j].RoomTypeID,
							mProductID = -1,
							mRateType = rateType,
							mMonth = pRates[j].Month,
							mYear = pRates[j].Year,
							mIsActive = true,
							mAdult1 = mapAPIRates(pRates[j].Single),
							mAdult2 = mapAPIRates(pRates[j].Sharing),
							mAdult3 = mapAPIRates(pRates[j].Adult3),
							mAdult4 = mapAPIRates(pRates[j].Adult4),
							mAdult5 = mapAPIRates(pRates[j].Adult5),
							mAdult6 = mapAPIRates(pRates[j].Adult6),
							mAdult7 = mapAPIRates(pRates[j].Adult7),
							mAdult8 = mapAPIRates(pRates[j].Adult8),
							mAdult9p = mapAPIRates(pRates[j].Adult9p),
							mChild1 = mapAPIRates(pRates[j].Child1),
							mChild2 = mapAPIRates(pRates[j].Child2),
							mChild3 = mapAPIRates(pRates[j].Child3),
							mUnit = mapAPIRates(pRates[j].Unit),
							mAdultpp = mapAPIRates(pRates[j].Adultpp),
							mChild1pp = mapAPIRates(pRates[j].Child1pp),
							mChild2pp = mapAPIRates(pRates[j].Child2pp),
							mChild3pp = mapAPIRates(pRates[j].Child3pp),
							mQuantity = getQuantity(),
							mChargeExtrasOn = new List<int> { 0 }
						});
					}
					if (!SdlCache.ListIsNullOrEmpty<kRateVals>(Rate.mRateVals))
					{
						if (pChannelID == 535 && loadRate != null)
						{
							// Waits for the existing month before merging it in.
							loadRate.Join();
							if (existRate != null && !SdlCache.ListIsNullOrEmpty<kRateVals>(existRate.mRateVals))
							{
								for(int j = 0; j < Rate.mRateVals.Count; j++)
								{
									for(int k = 0; k < existRate.mRateVals.Count; k++)
									{
										if(existRate.mRateVals[k].mRateNameID == pRates[i].RateNameID &&
											existRate.mRateVals[k].mMonth == pRates[i].Month && existRate.mRateVals[k].mYear == pRates[i].Year &&
											existRate.mRateVals[k].mProductTypeID == Rate.mRateVals[j].mProductTypeID)
										{
											#region Copy existing child rates
											// Child prices come from the existing rate, replacing
											// the incoming ones and sharing the same list objects.
											Rate.mRateVals[j].mChild1 = existRate.mRateVals[k].mChild1;
											Rate.mRateVals[j].mChild2 = existRate.mRateVals[k].mChild2;
											Rate.mRateVals[j].mChild3 = existRate.mRateVals[k].mChild3;
											Rate.mRateVals[j].mChild1pp = existRate.mRateVals[k].mChild1pp;
											Rate.mRateVals[j].mChild2pp = existRate.mRateVals[k].mChild2pp;
											Rate.mRateVals[j].mChild3pp = existRate.mRateVals[k].mChild3pp;

											// Link Rates From date - Today
											// (only if completing the whole month
											// and only update rates from today onwards)
											if (DateTime.Now.Date.Day > 1 && DateTime.Now.Date.Month == existRate.mRateVals[k].mMonth && DateTime.Now.Date.Year == existRate.mRateVals[k].mYear)
											{
												// Copy the rates till yesterday
												for (int n = 0; n < (DateTime.Now.Date.Day - 1); n++)
												{
													// In the current month, days before today keep the
													// existing adult, unit and per-adult values, and
													// later days keep the incoming ones. Example: on the
													// 10th, slots 0 to 8 are copied.
													Rate.mRateVals[j].mAdult1[n] = existRate.mRateVals[k].mAdult1[n];
													Rate.mRateVals[j].mAdult2[n] = existRate.mRateVals[k].mAdult2[n];
													Rate.mRateVals[j].mAdult3[n] = existRate.mRateVals[k].mAdult3[n];
													Rate.mRateVals[j].mAdult4[n] = existRate.mRateVals[k].mAdult4[n];
													Rate.mRateVals[j].mAdult5[n] = existRate.mRateVals[k].mAdult5[n];
													Rate.mRateVals[j].mAdult6[n] = existRate.mRateVals[k].mAdult6[n];
													Rate.mRateVals[j].mAdult7[n] = existRate.mRateVals[k].mAdult7[n];
													Rate.mRateVals[j].mAdult8[n] = existRate.mRateVals[k].mAdult8[n];
													Rate.mRateVals[j].mAdult9p[n] = existRate.mRateVals[k].mAdult9p[n];
													Rate.mRateVals[j].mUnit[n] = existRate.mRateVals[k].mUnit[n];
													Rate.mRateVals[j].mAdultpp[n] = existRate.mRateVals[k].mAdultpp[n];
												}
												switch (Rate.mRateVals[j].mRateType)
												{
													case (int)Enums.RateTypeConsts.perUnit:
														break;
													case (int)Enums.RateTypeConsts.perPerson:
														break;
													default:
														break;
												}
											}
											//else leave the Channel manager updated rates as is

											break;
											#endregion
										}
									}
								}
							}
						}

						// With the type list, Save deletes only those types' rows for the month
						// and applies the result to child rates. A failed save returns false at
						// once, and later groups are not saved.
						if (!Rate.Save(true, prodTypeIDs))
						{
							return false;
						}
						else
						{
							productStr = string.Empty;
							if (pChannelID == 535)
							{
								productStr = "RoomPriceGenie";
								// A memberwise copy goes to the upload thread; upload errors are
								// only logged.
								SdhMonthRates rateClone = (SdhMonthRates)Rate.MemberwiseClone();
								new Thread(
									 delegate()
									 {
										 try
										 {
											 uploadRate(rateClone, prodTypeIDs);
										 }
										 catch (Exception upEx)
										 {
											 Utils.WriteLog(upEx, Utils.LogType.Error);
										 }
									 }
								 ) 
								{ IsBackground = true, Priority = ThreadPriority.BelowNormal }.Start();
							}
							// Activity is logged against the first entry's rate name and the
							// venue's interface user. For other channels the source text is empty.
							SdlActivityLog.AddActivity("Rate changed by " + productStr + ".", Enums.ActivityCategory.Rates,
								Rate.mRateVals[0].mRateNameID, SdlCache.ActiveVenue.InterfaceUserID);
						}
					}
					#endregion-------------------------------------------------------------
				}
				return true;

			}
			catch (Exception eX)
			{
				Utils.WriteLog(eX, Utils.LogType.Error);
			}
			return false;
		}
		/// <summary>
		/// Converts the entries to LANREVO.SdhRate values and sends them through
		/// SdlCache.PMS2WEB.UploadRateInfo1, binary-serialized along with the serialized product
		/// type list. A month before the current one, judged by the first entry, returns false
		/// without uploading. Only package entries and entries without a product ID are converted,
		/// copying 31 days of every list. Failures are logged and rethrown with the strNotSaveRate
		/// resource text.
		/// </summary>
		private static bool uploadRate(SdhMonthRates pRate, List<int> pProductTypeIDs)
		{
			if (pRate == null || pRate.RateNameID <= 0)
			{
				return false;
			}
			bool result = true;
			try
			{
				if(pRate.mRateVals != null)
				{
					int year = pRate.mRateVals[0].mYear;
					if (year < DateTime.Now.Year || (year == DateTime.Now.Year && pRate.mRateVals[0].mMonth < DateTime.Now.Month))
					{
						//cant upload on past dates, will give fault
						return false;
					}

					// a small conversion in case anyone upgrades the SPMSAPP in future and it runs against an older db version
					LANREVO.SdhRate tmpRate = new LANREVO.SdhRate();
					List<LANREVO.SdhRate.RateValues> tmpRateVals = new List<LANREVO.SdhRate.RateValues>();
					int i;
					for (int j = 0; j < pRate.mRateVals.Count; j++)
					{
						if (pRate.mRateVals[j].mIsPackage || pRate.mRateVals[j].mProductID <= 0)
						{
							bool add = true;
							int tmpaction = 1;
							bool addpp = true;
							LANREVO.SdhRate.RateValues rv = new LANREVO.SdhRate.RateValues();
							rv.mMonthRateID = pRate.mRateVals[j].mMonthRateID;
							rv.mProductID = pRate.mRateVals[j].mProductID;
							rv.mProductTypeID = pRate.mRateVals[j].mProductTypeID;
							rv.mVenueID = pRate.mRateVals[j].mVenueID;
							rv.mMonth = pRate.mRateVals[j].mMonth;
							rv.mYear = pRate.mRateVals[j].mYear;
							rv.mRateType = pRate.mRateVals[j].mRateType;
							rv.mRateNameID = pRate.mRateVals[j].mRateNameID;
							rv.mIsActive = pRate.mRateVals[j].mIsActive;
							rv.mIsPackage = pRate.mRateVals[j].mIsPackage;
							// Arrays take the lists' lengths and 31 slots are copied from each, so
							// every list must hold at least 31 values.
							rv.mSingle = new decimal[pRate.mRateVals[j].mAdult1.Count]; rv.mSharing = new decimal[pRate.mRateVals[j].mAdult2.Count];
							rv.mExtraAdult = new decimal[pRate.mRateVals[j].mAdult3.Count];
							rv.mAdult4 = new decimal[pRate.mRateVals[j].mAdult4.Count];
							rv.mAdult5 = new decimal[pRate.mRateVals[j].mAdult5.Count];
							rv.mAdult6 = new decimal[pRate.mRateVals[j].mAdult6.Count];
							rv.mAdult7 = new decimal[pRate.mRateVals[j].mAdult7.Count];
							rv.mAdult8 = new decimal[pRate.mRateVals[j].mAdult8.Count];
							rv.mAdult9p = new decimal[pRate.mRateVals[j].mAdult9p.Count];
							rv.mChild1 = new decimal[pRate.mRateVals[j].mChild1.Count]; rv.mChild2 = new decimal[pRate.mRateVals[j].mChild2.Count]; rv.mChild3 = new decimal[pRate.mRateVals[j].mChild3.Count];
							rv.mUnit = new decimal[pRate.mRateVals[j].mUnit.Count];
							rv.mAdultpp = new decimal[pRate.mRateVals[j].mAdultpp.Count]; rv.mChild1pp = new decimal[pRate.mRateVals[j].mChild1pp.Count]; rv.mChild2pp = new decimal[pRate.mRateVals[j].mChild2pp.Count]; rv.mChild3pp = new decimal[pRate.mRateVals[j].mChild3pp.Count];
							rv.mQuantity = new int[pRate.mRateVals[j].mQuantity.Count];
							if (tmpaction == 1)
							{
								for (i = 0; i < 31; i++)
								{
									rv.mSingle[i] = pRate.mRateVals[j].mAdult1[i];
								}
								for (i = 0; i < 31; i++)
								{
									rv.mSharing[i] = pRate.mRateVals[j].mAdult2[i];
								}
								for (i = 0; i < 31; i++)
								{
									rv.mExtraAdult[i] = pRate.mRateVals[j].mAdult3[i];
								}
								for (i = 0; i < 31; i++)
								{
									rv.mAdult4[i] = pRate.mRateVals[j].mAdult4[i];
								}
								for (i = 0; i < 31; i++)
								{
									rv.mAdult5[i] = pRate.mRateVals[j].mAdult5[i];
								}
								for (i = 0; i < 31; i++)
								{
									rv.mAdult6[i] = pRate.mRateVals[j].mAdult6[i];
								}
								for (i = 0; i < 31; i++)
								{
									rv.mAdult7[i] = pRate.mRateVals[j].mAdult7[i];
								}
								for (i = 0; i < 31; i++)
								{
									rv.mAdult8[i] = pRate.mRateVals[j].mAdult8[i];
								}
								for (i = 0; i < 31; i++)
								{
									rv.mAdult9p[i] = pRate.mRateVals[j].mAdult9p[i];
								}
								for (i = 0; i < 31; i++)
								{
									rv.mChild1[i] = pRate.mRateVals[j].mChild1[i];
								}
								for (i = 0; i < 31; i++)
								{
									rv.mChild2[i] = pRate.mRateVals[j].mChild2[i];
								}
								for (i = 0; i < 31; i++)
								{
									rv.mChild3[i] = pRate.mRateVals[j].mChild3[i];
								}
							}
							if (add)
							{
								for (i = 0; i < 31; i++)
								{
									rv.mUnit[i] = pRate.mRateVals[j].mUnit[i];
								}
							}
							if (addpp)
							{
								for (i = 0; i < 31; i++)
								{
									rv.mAdultpp[i] = pRate.mRateVals[j].mAdultpp[i];
								}
								for (i = 0; i < 31; i++)
								{
									rv.mChild1pp[i] = pRate.mRateVals[j].mChild1pp[i];
								}
								for (i = 0; i < 31; i++)
								{
									rv.mChild2pp[i] = pRate.mRateVals[j].mChild2pp[i];
								}
								for (i = 0; i < 31; i++)
								{
									rv.mChild3pp[i] = pRate.mRateVals[j].mChild3pp[i];
								}
							}
							for (i = 0; i < 31; i++)
							{
								rv.mQuantity[i] = pRate.mRateVals[j].mQuantity[i];
							}
							tmpRateVals.Add(rv);
						}
					}
					tmpRate.mRateVals = tmpRateVals.ToArray();
					//setup binary file, this solution was implemented by SPMSAPP, need to repeat logic so both are in sync
					byte[] data;
					using (MemoryStream mStream = new MemoryStream())
					{
						// Both payloads use BinaryFormatter, so the receiving side must
						// deserialize the same types.
						BinaryFormatter bf = new BinaryFormatter();
						bf.Serialize(mStream, tmpRate);
						data = mStream.ToArray();
					}
					// Stays null when no type list is given.
					byte[] prodTypesToUpdate = null;
					if (!SdlCache.ListIsNullOrEmpty<int>(pProductTypeIDs))
					{
						using (MemoryStream mStream = new MemoryStream())
						{
							BinaryFormatter bf = new BinaryFormatter();
							bf.Serialize(mStream, pProductTypeIDs);
							prodTypesToUpdate = mStream.ToArray();
						}
					}
					result = SdlCache.PMS2WEB.UploadRateInfo1(data, prodTypesToUpdate);
				}
			}
			catch(Exception x)
			{
				result = false;
				Utils.WriteLog(x, Utils.LogType.Error);
				throw new Exception(SdlResources.getValue("strNotSaveRate"), x);
			}
			return result;
		}
		#region --------------------------------------APIHelpers---
		/// <summary>
		/// Returns exactly 31 values: the first 31 of the input, zero-padded when the input is null
		/// or shorter. Example: 28 input values give those 28 followed by three zeros.
		/// </summary>
		private static List<decimal> mapAPIRates(decimal[] pRates)
		{
			decimal[] rates = new decimal[31];
			for (int i = 0; i < 31; i++)
			{
				if (pRates != null && pRates.Length > i)
				{
					rates[i] = pRates[i];
				}
				else
				{
					rates[i] = 0;
				}
			}
			return rates.ToList();
		}
		/// <summary>
		/// 31 zero quantities for entries built from API data.
		/// </summary>
		private static List<int> getQuantity()
		{
			int[] q = new int[31];
			for (int i = 0; i < q.Length; i++)
			{
				q[i] = 0;
			}
			return q.ToList();
		}
		#endregion
		#region Reservation ChargeCode
        /// <summary>
        /// Returns the rate type of a product type's entry on a date. Negative type or rate name
        /// IDs, or no matching entry, give perUnit. The custom rate name reads the type from the
        /// reservation's custom rate instead.
        /// </summary>
        public static Enums.RateTypeConsts GetRateType(DateTime pEffectiveDate, int pRateNameID, int pProductTypeID, int pReservationID)
        {
            Enums.RateTypeConsts ret = Enums.RateTypeConsts.perUnit;
            if (pProductTypeID < 0)
            {
                return ret;
            }
            if (pRateNameID < 0)
            {
                return ret;
            }
            if (pRateNameID == (int)Enums.RateName.Custom)
            {
                //its custom
                ret = (Enums.RateTypeConsts)getCustomRateType(pReservationID);
                return ret;
            }
            SdhMonthRates rates = new SdhMonthRates(pEffectiveDate.Month, pEffectiveDate.Year, pRateNameID);
            if (rates == null)
            {
                return ret;
            }
            if (rates.mRateVals == null)
            {
                return ret;
            }
            if (rates.mRateVals.Count <= 0)
            {
                return ret;
            }
            for (int i = 0; i < rates.mRateVals.Count; i++)
            {
                if (rates.mRateVals[i].mMonth == pEffectiveDate.Month && rates.mRateVals[i].mYear == pEffectiveDate.Year &&
                    rates.mRateVals[i].mProductTypeID == pProductTypeID)
                {
                    ret = (Enums.RateTypeConsts)rates.mRateVals[i].mRateType;
                    break;
                }
            }
            return ret;
        }

		/// <summary>
		/// Reads the rate type of the reservation's custom rate through a nested query. Returns
		/// perUnit when no row exists and -1 when the stored type is NULL; only the first row is
		/// read.
		/// </summary>
		private static int getCustomRateType(int pReservationID)
		{
			int ret = Convert.ToInt32(Enums.RateTypeConsts.perUnit);
			string tmpSql = "(SELECT R.CustomRateID FROM SdReservations R WITH (NOLOCK) WHERE R.ReservationID=" + pReservationID.ToString()+ ")";
			string sqlCmd = "SELECT CR.RateType FROM SdCustomRates CR WITH (NOLOCK) WHERE CR.CustomRateID=" + tmpSql;
			using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
			{
				db.CreateCommand(sqlCmd, null);
				using (DbDataReader dr = db.ExecuteReader())
				{
					while (dr.Read())
					{
						ret = dr.IsDBNull(0) ? -1 : dr.GetByte(0);
						break;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Recomputes a child rate's entry from its linked parent rate for the same month and
		/// product type. The parent entry goes through RoomRateWizard.ApplyRuleToRate with the
		/// child's rule, if any. The result's type and values are copied into pRateVals, which is
		/// changed in place and returned. It comes back unchanged when an ID is not positive, there
		/// is no linked parent, or the parent month has no entry of that type.
		/// </summary>
		public static kRateVals GetRateValsFromParent(int pChildRateNameID, kRateVals pRateVals)
		{
			SdhRateName childRate = new SdhRateName();
			SdhMonthRates parentRates = new SdhMonthRates();
			LinkedRateRule rule = new LinkedRateRule();

			if (pChildRateNameID <= 0 || pRateVals.mProductTypeID <= 0)
			{
				//not good
				return pRateVals;
			}
			childRate = SdhRateNames.LoadRateName(pChildRateNameID);
			if(childRate.LinkedRateID <= 0)
			{
				//not good
				return pRateVals;
			}
			parentRates = new SdhMonthRates(pRateVals.mMonth, pRateVals.mYear, childRate.LinkedRateID);
			if(parentRates == null || parentRates.mRateVals == null || parentRates.mRateVals.Count <= 0)
			{
				//not good
				return pRateVals;
			}
			if(childRate.LinkedWithRuleID > 0)
			{
				rule = new LinkedRateRule(childRate.LinkedWithRuleID);
			}
			//Find the parentrate of the same type
			foreach(kRateVals parentVal in parentRates.mRateVals)
			{
				if(pRateVals.mProductTypeID == parentVal.mProductTypeID)
				{
					kRateVals rv = RoomRateWizard.ApplyRuleToRate(childRate, childRate.IsPackage, parentVal, rule);
					pRateVals.mRateType = rv.mRateType;
					RoomRateWizard.UpdateValues(pRateVals, rv);
					break;
				}
			}
			return pRateVals;
		}

		/// <summary>
		/// Returns one price for a product on a date. perPerson uses the first positive of the
		/// adult, child 1, child 2 and child 3 per-person prices, and other types use the unit
		/// price. Zero when no active row exists for the product. Example: Adultpp 0 and Child1pp
		/// 45 give 45.
		/// </summary>
		public static decimal GetProductPriceForDate(int pRateNameID, int pProductID, DateTime pDate)
		{
			decimal pPrice = 0.00m;
			
			DayRateValues rateValues = GetDayRateDetails(pRateNameID, pProductID, pDate);
			// The default struct has MonthRateID 0, so a missing row fails this check.
			if (rateValues.MonthRateID > 0 && rateValues.ProductID == pProductID)
			{
				if(rateValues.RateType == (int)Enums.RateTypeConsts.perPerson)
				{
					if (rateValues.Adultpp > 0)
					{
						pPrice += rateValues.Adultpp;
					}
					else if (rateValues.Child1pp > 0)
					{
						pPrice += rateValues.Child1pp;
					}
					else if (rateValues.Child2pp > 0)
					{
						pPrice += rateValues.Child2pp;
					}
					else if (rateValues.Child3pp > 0)
					{
						pPrice += rateValues.Child3pp;
					}
				}
				else
				{
					pPrice += rateValues.Unit;
				}
			}
			return pPrice;
		}


		/// <summary>
		/// Reads one product's prices for a date with a parameterized query. Each price list, the
		/// separator and the day number go to dbo.fnSplitString, cast to MONEY. For accommodation
		/// the product type row's positive type wins, otherwise the product row's own type is used,
		/// each defaulting to perUnit when NULL. No matching active row returns the default struct
		/// with RateType Sliding. Failures are rethrown as 'Could not Get Day Rate Details'.
		/// </summary>
		public static DayRateValues GetDayRateDetails(int pRateNameID, int pProductID, DateTime pDate)
		{
			DayRateValues RV = new DayRateValues();
			try
			{
				RV.RateType = (int)Enums.RateTypeConsts.Sliding;
				// A product counts as accommodation whenever the cache does not mark it as
				// non-accommodation.
				bool isAccom = SdlCache.IsNonAccommodation(pProductID) == false;
				int pProductTypeID = SdlCache.GetProductTypeID(pProductID);
				string SQLstr = 
					" SELECT RateNameID ,MonthRateID,ProductID,RateType" +
					",(SELECT RateType FROM SdMonthRates " +
					"WHERE RateNameID=@RateNameID AND MonthVal=MONTH(@Date)" +
					"AND YearVal=YEAR(@Date) AND ProductTypeID=@ProductTypeID AND IsActive=" + DatabaseHandler.SQLBoolean(true) + ") AS ProductTypeRateType" +
					",CAST((SELECT * FROM dbo.fnSplitString(Adultpp, ',', DAY(@Date)))AS MONEY) AS AdultppPrice" +
					",CAST((SELECT * FROM dbo.fnSplitString(Child1pp, ',', DAY(@Date)))AS MONEY) AS Child1ppPrice" +
					",CAST((SELECT * FROM dbo.fnSplitString(Child2pp, ',', DAY(@Date)))AS MONEY) AS Child2ppPrice" +
					",CAST((SELECT * FROM dbo.fnSplitString(Child3pp, ',', DAY(@Date)))AS MONEY) AS Child3ppPrice" +
					",CAST((SELECT * FROM dbo.fnSplitString(Unit, ',', DAY(@Date)))AS MONEY) AS UnitPrice" +
					"\tFROM SdMonthRates" +
					" WHERE RateNameID = @RateNameID AND MonthVal = MONTH(@Date) AND YearVal = YEAR(@Date)" +
					" AND(ProductID = @ProductID) AND IsActive = " + DatabaseHandler.SQLBoolean(true);
				using(IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
				{
					db.CreateCommand(SQLstr, null);
					db.AddParameter("@Date", DbType.DateTime, pDate.Date, ParameterDirection.Input);
					db.AddParameter("@ProductID", DbType.Int32, pProductID, ParameterDirection.Input);
					db.AddParameter("@ProductTypeID", DbType.Int32, pProductTypeID, ParameterDirection.Input);
					db.AddParameter("@RateNameID", DbType.Int32, pRateNameID, ParameterDirection.Input);
					using(DbDataReader dr = db.ExecuteReader())
					{
						if(dr.Read())
						{
							RV.Date = pDate;
							
							RV.RateType = (int)Enums.RateTypeConsts.Sliding;
							RV.ProductTypeID = pProductTypeID;
							RV.RateNameID = db.SQLGetId(dr, 0);
							RV.MonthRateID = db.SQLGetId(dr, 1);
							RV.ProductID = db.SQLGetId(dr, 2);
							int ProductRateType = (int)Enums.RateTypeConsts.perUnit;
							if(!dr.IsDBNull(3)){ProductRateType = dr.GetByte(3);}
							int ProductTypeRateType = (int)Enums.RateTypeConsts.perUnit;
							if(!dr.IsDBNull(4)){ProductTypeRateType = dr.GetByte(4);}
							// Example: for an accommodation product whose type row holds a
							// positive type value, that value overrides the product row's own
							// type; a non-accommodation product always uses its own row's type.
							RV.RateType = (isAccom && ProductTypeRateType > 0) ? ProductTypeRateType : ProductRateType;
							RV.Adultpp = db.SQLGetDecimal(dr, 5);
							RV.Child1pp = db.SQLGetDecimal(dr, 6);
							RV.Child2pp = db.SQLGetDecimal(dr, 7);
							RV.Child3pp = db.SQLGetDecimal(dr, 8);
							RV.Unit = db.SQLGetDecimal(dr, 9);
						}
					}
				}
			}
			catch (Exception x)
			{
				throw new Exception("Could not Get Day Rate Details", x);
			}
			return RV;
		}
		#endregion

	}
}
