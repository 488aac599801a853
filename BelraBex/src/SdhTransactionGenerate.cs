/*
 * Turns reservations, group bookings and quotes into charge transactions and works out deposits
 * from them. Each night is priced from a cached month rate table or a custom rate, then taxes,
 * levies, exchange-rate conversion and commission are applied, and the rows can be saved. Public
 * entry points fill a ChargeInfo and call genTrans, which either splits per-day ReservationRates
 * rows or walks the stay's dates through genTrans2 or genDayRateTrans. Every date goes through the
 * private genTrans overload, which calls getPrice (via the Get*Price wrappers) to fill
 * mChargeTransactions through addTran and addChargeTran, then taxes and targets those rows and
 * appends them to mTrans. Because these steps hand results to each other through instance fields,
 * the calls on one instance depend on their order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Base;
using DatabaseHandlers;
using SBase;
using static BelraBex.Structs;

namespace BelraBex
{
	/// <summary>
	/// Each public Charge method resets mTrans before it generates, so one run's output does not
	/// include an earlier run's rows. The rate caches mMonthRates and mCustomRate stay on the
	/// instance across calls. They are replaced only when a request names a different rate name,
	/// month, year or custom rate.
	/// </summary>
	public class SdhTransactionGenerate
	{
		/// <summary>
		/// When true, genTrans2 skips dates after today unless the active venue has GenerateAllDays
		/// set.
		/// </summary>
		private bool mFromDayEnd;
		/// <summary>
		/// Collects the rows of the current charge run. The private genTrans overload appends every
		/// taxed row through AddTranToTranArray(ref mTrans), and genTrans2 and genDayRateTrans
		/// return this list. Entry points set it to null first so rows from earlier runs are not
		/// carried over.
		/// </summary>
		private List<SdhTransaction> mTrans;
		/// <summary>
		/// The last custom rate loaded. It is reused while the requested CustomRateID matches and
		/// reloaded otherwise.
		/// </summary>
		private SdhCustomRate mCustomRate;
		/// <summary>
		/// Rate values for one rate name and one calendar month. getPrice and getPriceWeb reload it
		/// when the first entry's rate name, month or year differs from the request, so a stay that
		/// crosses a month end reloads at the boundary.
		/// </summary>
		private SdhMonthRates mMonthRates;
		/// <summary>
		/// Levies of the rate name being priced. They are passed to GenerateLevyTran when a row
		/// comes from the casual sale wizard.
		/// </summary>
		private List<RateLevyInfo> mLevies;
		/// <summary>
		/// Holds the output of one getPrice or getPriceWeb call for a single date. It is set to
		/// null at the start of each call and filled by addChargeTran. The private genTrans
		/// overload reads it straight after pricing, so it only ever describes the most recent date
		/// priced.
		/// </summary>
		public List<SdhTransaction> mChargeTransactions;
		/// <summary>
		/// When non-null, addTran records each charged product and date in mCheckLevyGenerated.
		/// </summary>
		private List<SdhTransaction> mLevyTrans;
		/// <summary>
		/// Quote flag of the charge in progress. It is passed to TranExist when package extras are
		/// checked for an earlier charge.
		/// </summary>
		private bool mIsQuote;
		/// <summary>
		/// Refreshed from the rate name in genTrans when no per-day rates exist. While true,
		/// accommodation and package base prices are charged only on the first day of a month (see
		/// getPrice).
		/// </summary>
		private bool mIsChargeMonthlyRate;
		private int mRateNameID = -1;
		/// <summary>
		/// When non-empty, addTran stamps it on rows built with pIsAccom false.
		/// </summary>
		private string mPOSTerminalID = string.Empty;
		/// <summary>
		/// Terminal given to the constructor. When non-empty it is stamped on accommodation rows in
		/// addTran, on every saved row in genTransExtended and on fixed levy rows.
		/// </summary>
		private string mTerminalID = string.Empty;
		/// <summary>
		/// Set by both ChargeQuote overloads to the quote being priced.
		/// </summary>
		private int mQuoteID = -1;
		/// <summary>
		/// Original reservation of the charge in progress, set for each date by the private
		/// genTrans. When positive, package extras use it instead of the pricing reservation for
		/// their TranExist check.
		/// </summary>
		private int mOriginalResID = -1;
		/// <summary>
		/// Product and date pairs that addTran has recorded. A list of this type passed to
		/// GenerateLevyTran blocks fixed levies for a matching product and date.
		/// </summary>
		private List<checkLevyGenerated> mCheckLevyGenerated = new List<checkLevyGenerated>();

		/// <summary>
		/// Copy of the original reservation ID that addTran uses up. The private genTrans sets it
		/// together with mOriginalResID, and the first addTran call clears it to -1, so only that
		/// first row's levy record uses the original reservation instead of the row's own.
		/// </summary>
		private int mOriginalResIDForLevy = -1;

		/// <summary>
		/// No terminal is stamped, and because this is not a day-end run every stay date is
		/// generated.
		/// </summary>
		public SdhTransactionGenerate()
		{
			mFromDayEnd = false;
			mQuoteID = -1;
		}

		/// <summary>
		/// The terminal is stamped on rows as described at mTerminalID; day-end limiting stays off.
		/// </summary>
		public SdhTransactionGenerate(string pAciveTerminalID)
		{
			mTerminalID = pAciveTerminalID;
			mFromDayEnd = false;
			mQuoteID = -1;
		}

		/// <summary>
		/// Day-end callers pass true so that genTrans2 stops at today unless the venue generates
		/// all days.
		/// </summary>
		public SdhTransactionGenerate(bool pFromDayEnd)
		{
			mFromDayEnd = pFromDayEnd;
			mQuoteID = -1;
		}

		/// <summary>
		/// Prices one product for a reservation's guest numbers and stay without saving. It copies
		/// pax, dates, custom rate, long-stay flag and per-day rates into a ChargeInfo and
		/// delegates to the ChargeInfo overload, which prices only pEffectiveDate.
		/// </summary>
		public List<SdhTransaction> ChargeProduct(
			SdhReservation pRes,
			int pProdID,
			int pRateNameID,
			DateTime pEffectiveDate,
			int pAccID)
		{
			ChargeInfo chargeInfo = new ChargeInfo()
			{
				ProductID = pProdID,
				RateNameID = pRateNameID,
				EffectiveDate = pEffectiveDate,
				ChargeTo_AccountID = pAccID,
				Adults = pRes.Adults,
				Child1 = pRes.Child1,
				Child2 = pRes.Child2,
				Child3 = pRes.Child3,
				ConfResID = pRes.ConfResID,
				CustomRateID = pRes.CustomRateID,
				IsConfRoom = pRes.IsConfRoom,
				ForceLongStayRule = pRes.ForceLongStayRule,
				DateArrival = pRes.DateArrival,
				DateDeparture = pRes.DateDeparture,
				IsTempStorage = pRes.IsTempStorage,
				ChargeTo_ReservationID = pRes.ReservationID,
				ReservationRates = pRes.ReservationRates
			};

			return ChargeProduct(chargeInfo);
		}

		/// <summary>
		/// Prices only pChargeInfo.EffectiveDate with day counter 0 through the private genTrans,
		/// with pAutoBill false so the pricing method is picked by rate type. It returns mTrans,
		/// which is null when nothing was priced. ReservationRates and the stay range are not
		/// walked on this path, and nothing is saved because the private genTrans never calls
		/// Create.
		/// </summary>
		public List<SdhTransaction> ChargeProduct(ChargeInfo pChargeInfo)
		{
			mTrans = null;
			ChargeInfo ci = pChargeInfo;

			pChargeInfo.DoSave = false;
			pChargeInfo.IsQuote = false;

			genTrans(ci, pChargeInfo.EffectiveDate, false, 0);
			return mTrans;
		}

		/// <summary>
		/// Returns a ChargeInfo whose IDs are -1, whose pax are zero and whose dates are the SQL
		/// minimum. Fields a failed load leaves unset therefore read as not found: ProductID -1
		/// later makes getPrice return without pricing.
		/// </summary>
		private ChargeInfo initStruct()
		{
			ChargeInfo chargeInfo = default(ChargeInfo);
			chargeInfo.ChargeTo_AccountID = -1;
			chargeInfo.ChargeTo_ReservationID = -1;
			chargeInfo.Original_ReservationID = -1;
			chargeInfo.ProductID = -1;
			chargeInfo.RateNameID = -1;
			chargeInfo.Adults = 0;
			chargeInfo.Child1 = 0;
			chargeInfo.Child2 = 0;
			chargeInfo.Child3 = 0;
			chargeInfo.ConfResID = -1;
			chargeInfo.CustomRateID = -1;
			chargeInfo.DateArrival = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			chargeInfo.DateDeparture = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			chargeInfo.IsTempStorage = false;
			chargeInfo.IsConfRoom = false;
			chargeInfo.DoSave = false;
			chargeInfo.IsQuote = false;
			chargeInfo.ForceLongStayRule = false;
			chargeInfo.ReservationRates = null;
			return chargeInfo;
		}

		/// <summary>
		/// Loads the reservation by ID and charges its whole stay, saving when pDoSave is true and
		/// skipping dates that TranExist reports as already charged for the product. If no row
		/// matches, ProductID stays -1, getPrice prices nothing, and the result is an empty list. A
		/// saving run with zero pax returns before generating.
		/// </summary>
		public List<SdhTransaction> chargeReservation(int pResID, bool pDoSave, int pActiveUserID)
		{
			string sql;
			ChargeInfo chargeInfo = initStruct();
			try
			{
				// TOP 1 keeps only the first matching row. The column order in this SELECT must
				// match the ordinal reads below, for example Conf_ReservationID at ordinal 7 and
				// TempStorage at 12.
				sql = "SELECT TOP 1 Agent_AccountID,ProductID,RateNameID,Adults,Child1,Child2,Child3,Conf_ReservationID,CustomRateID,DateArrival,DateDepart,IsConfRoom,TempStorage FROM SdReservations WHERE ReservationID=" +
					(object)pResID;
				using (DatabaseInterface.IDatabase database = DatabaseHandler.GetDatabaseHandler())
				{
					database.CreateCommand(sql);
					using (DbDataReader reader = database.ExecuteReader())
					{
						if (reader.Read())
						{
							chargeInfo.ChargeTo_AccountID = database.SQLGetId(reader, 0);
							chargeInfo.ProductID = database.SQLGetId(reader, 1);
							chargeInfo.RateNameID = database.SQLGetId(reader, 2);
							chargeInfo.Adults = reader.GetInt16(3);
							chargeInfo.Child1 = reader.GetInt16(4);
							chargeInfo.Child2 = reader.GetInt16(5);
							chargeInfo.Child3 = reader.GetInt16(6);
							chargeInfo.ConfResID = database.SQLGetId(reader, 7);
							chargeInfo.CustomRateID = database.SQLGetId(reader, 8);
							chargeInfo.DateArrival = reader.GetDateTime(9);
							chargeInfo.DateDeparture = reader.GetDateTime(10);
							chargeInfo.IsConfRoom = reader.GetBoolean(11);
							chargeInfo.IsTempStorage = reader.GetBoolean(12);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Only failures while loading are wrapped. Exceptions raised while generating or
				// saving propagate unchanged.
				throw new Exception("Could not load reservation details", ex);
			}
			// Both the charge target and the original reservation are the loaded one; this
			// overload does not apply the conference redirect.
			chargeInfo.ChargeTo_ReservationID = pResID;
			chargeInfo.Original_ReservationID = pResID;
			chargeInfo.DoSave = pDoSave;
			chargeInfo.IsQuote = false;
			// A reservation without its own rate name falls back to the venue default, so the
			// RateNameID check in the private genTrans does not drop it.
			if (chargeInfo.RateNameID <= 0)
				chargeInfo.RateNameID = GarletorCache.ActiveVenue.DefaultReservationRateNameID;
			return genTrans(chargeInfo, pActiveUserID, true);
		}

		/// <summary>
		/// Returns the TerminalID of one transaction of the given reservation. It falls back to
		/// this instance's mTerminalID when there is no transaction or the query fails; failures
		/// are logged, not thrown. With TOP 1 and no ORDER BY, which row is picked among several is
		/// not defined.
		/// </summary>
		public string getConfTerminalID(int pConfResID)
		{
			string sql;
			string confTerminalId = mTerminalID;
			initStruct();
			try
			{
				sql = "SELECT TOP 1 TerminalID FROM SdTransactions (NOLOCK) WHERE ReservationID = " + pConfResID;
				using (DatabaseInterface.IDatabase database = DatabaseHandler.GetDatabaseHandler())
				{
					database.CreateCommand(sql);
					using (DbDataReader reader = database.ExecuteReader())
					{
						if (reader.Read())
							confTerminalId = database.SQLGetString(reader, 0);
					}
				}
			}
			catch (Exception ex)
			{
				Utils.WriteLog(ex);
			}
			return confTerminalId;
		}

		/// <summary>
		/// Builds a ChargeInfo from a reservation and charges every stay date or every per-day rate
		/// row. Charges go to the conference reservation when the reservation is a conference room,
		/// or when it is linked to a conference and ChargeConference is set. Because &amp;&amp;
		/// binds tighter than ||, a conference room always redirects. ForceLongStayRule keeps its
		/// default false on this path.
		/// </summary>
		public List<SdhTransaction> ChargeReservation(
			SdhReservation pRes,
			bool pDoSave,
			int pRateNameID,
			int pActiveUserID,
			bool pCheckTranExist,
			bool pNoLongStay = false)
		{
			ChargeInfo chargeInfo = default(ChargeInfo);
			chargeInfo.ChargeTo_AccountID = pRes.AgentID;
			chargeInfo.ChargeTo_ReservationID = pRes.IsConfRoom || pRes.ConfResID > 0 && pRes.ChargeConference ? pRes.ConfResID : pRes.ReservationID;
			chargeInfo.Original_ReservationID = pRes.ReservationID;
			chargeInfo.ProductID = pRes.ProductID;
			chargeInfo.RateNameID = pRateNameID;
			chargeInfo.Adults = pRes.Adults;
			chargeInfo.Child1 = pRes.Child1;
			chargeInfo.Child2 = pRes.Child2;
			chargeInfo.Child3 = pRes.Child3;
			chargeInfo.ConfResID = pRes.ConfResID;
			chargeInfo.ChargeConference = pRes.ChargeConference;
			chargeInfo.CustomRateID = pRes.CustomRateID;
			chargeInfo.DateArrival = pRes.DateArrival;
			chargeInfo.DateDeparture = pRes.DateDeparture;
			chargeInfo.IsConfRoom = pRes.IsConfRoom;
			chargeInfo.IsTempStorage = pRes.IsTempStorage;
			chargeInfo.DoSave = pDoSave;
			chargeInfo.IsQuote = false;
			chargeInfo.ReservationRates = pRes.ReservationRates;
			// Exchange conversion happens only when a currency number, a non-zero rate and a web
			// reservation number are all present. The non-zero check keeps the later division in
			// the private genTrans away from zero.
			chargeInfo.ApplyExchangeRate = pRes.CurrencyNumber > 0 && pRes.CurrencyRate != Decimal.Zero && !string.IsNullOrEmpty(pRes.WebResNumber);
			chargeInfo.ExchangeRate = pRes.CurrencyRate;
			return genTrans(chargeInfo, pActiveUserID, pCheckTranExist, pNoLongStay);
		}

		/// <summary>
		/// Prices each accommodation product of a quote separately and concatenates the results.
		/// Conference products keep their own rate name and custom rate, while other products use
		/// the quote's. IsQuote true with DoSave false sends every product down the non-saving
		/// branch of genTransExtended, so nothing is stored. genTrans always returns a list, so
		/// AddRange never receives null.
		/// </summary>
		public List<SdhTransaction> ChargeQuote(SdhQuote pQuote, int pActiveUserID)
		{
			// Stored before any product is generated, so the whole quote run shares it.
			mQuoteID = pQuote.QuoteID;
			List<SdhTransaction> allTrans = new List<SdhTransaction>();
			for (int index = 0; index < pQuote.AccProducts.Count; ++index)
			{
				ChargeInfo chargeInfo = default(ChargeInfo);
				chargeInfo.ChargeTo_AccountID = pQuote.OtherAccID;
				chargeInfo.ChargeTo_ReservationID = pQuote.QuoteID;
				chargeInfo.Original_ReservationID = pQuote.QuoteID;
				chargeInfo.ProductID = pQuote.AccProducts[index].ProductID;
				chargeInfo.RateNameID = GarletorCache.IsConference(chargeInfo.ProductID) ? pQuote.AccProducts[index].RateNameID : pQuote.RateNameID;
				chargeInfo.Adults = pQuote.AccProducts[index].Adults;
				chargeInfo.Child1 = pQuote.AccProducts[index].Child1;
				chargeInfo.Child2 = pQuote.AccProducts[index].Child2;
				chargeInfo.Child3 = pQuote.AccProducts[index].Child3;
				chargeInfo.ConfResID = -1;
				chargeInfo.CustomRateID = GarletorCache.IsConference(chargeInfo.ProductID)
					? pQuote.AccProducts[index].CustomRateNameID
					: pQuote.CustomRateID;
				chargeInfo.DateArrival = pQuote.AccProducts[index].ArrivalDate;
				chargeInfo.DateDeparture = pQuote.AccProducts[index].DepartureDate;
				chargeInfo.IsConfRoom = false;
				chargeInfo.IsTempStorage = false;
				chargeInfo.DoSave = false;
				chargeInfo.IsQuote = true;
				chargeInfo.ForceLongStayRule = false;
				chargeInfo.ReservationRates = pQuote.AccProducts[index].ReservationRates;
				allTrans.AddRange(genTrans(chargeInfo, pActiveUserID, true));
			}
			return allTrans;
		}

		/// <summary>
		/// Quote pricing of a single reservation. It uses the reservation's own rate name, custom
		/// rate and long-stay setting, with the same non-saving path as the other overload.
		/// </summary>
		public List<SdhTransaction> ChargeQuote(
			SdhReservation pRes,
			int pActiveUserID,
			int pQuoteID)
		{
			ChargeInfo chargeInfo = default(ChargeInfo);
			chargeInfo.ChargeTo_AccountID = pRes.AgentID;
			chargeInfo.ChargeTo_ReservationID = pRes.ReservationID;
			chargeInfo.Original_ReservationID = pRes.ReservationID;
			chargeInfo.ProductID = pRes.ProductID;
			chargeInfo.RateNameID = pRes.RateNameID;
			chargeInfo.Adults = pRes.Adults;
			chargeInfo.Child1 = pRes.Child1;
			chargeInfo.Child2 = pRes.Child2;
			chargeInfo.Child3 = pRes.Child3;
			chargeInfo.ConfResID = pRes.ConfResID;
			chargeInfo.CustomRateID = pRes.CustomRateID;
			chargeInfo.DateArrival = pRes.DateArrival;
			chargeInfo.DateDeparture = pRes.DateDeparture;
			chargeInfo.IsConfRoom = pRes.IsConfRoom;
			chargeInfo.IsTempStorage = pRes.IsTempStorage;
			chargeInfo.DoSave = false;
			chargeInfo.IsQuote = true;
			chargeInfo.ForceLongStayRule = pRes.ForceLongStayRule;
			chargeInfo.ReservationRates = pRes.ReservationRates;
			mQuoteID = pQuoteID;
			return genTrans(chargeInfo, pActiveUserID, true);
		}

		/// <summary>
		/// Returns invoice lines for a reservation without saving. Conferences, and members of a
		/// group whose master pays, are priced through chargeGroup for the whole group; a
		/// non-master member is first swapped for the folio master. Otherwise the reservation is
		/// priced alone: amounts become line totals, levies are split out, and a commission expense
		/// is added when the selected bill account is the reservation's other account.
		/// </summary>
		public List<SdhTransaction> ChargeReservationForInvoice(
			SdhReservation pRes,
			BillAccount pSelectedBillAccount,
			int pActiveUserID,
			DateTime pOriginalDateArrival)
		{
			if (pRes.IsConference)
				return chargeGroup(pRes, pRes.ChargeMaster, false, true, pActiveUserID, pOriginalDateArrival);
			if (pRes.GroupReservationFolio > 0 && pRes.ChargeMaster)
			{
				if (pRes.ReservationID != pRes.GroupReservationFolio)
					pRes = new SdhReservation(pRes.GroupReservationFolio);
				return chargeGroup(pRes, pRes.ChargeMaster, false, true, pActiveUserID, pOriginalDateArrival);
			}
			ChargeInfo chargeInfo = default(ChargeInfo);
			chargeInfo.ChargeTo_AccountID = pRes.AgentID;
			// Only a conference-room flag redirects to the conference here; ChargeConference is
			// not consulted on this path.
			chargeInfo.ChargeTo_ReservationID = pRes.IsConfRoom ? pRes.ConfResID : pRes.ReservationID;
			chargeInfo.Original_ReservationID = pRes.ReservationID;
			chargeInfo.ProductID = pRes.ProductID;
			chargeInfo.RateNameID = pRes.RateNameID;
			chargeInfo.Adults = pRes.Adults;
			chargeInfo.Child1 = pRes.Child1;
			chargeInfo.Child2 = pRes.Child2;
			chargeInfo.Child3 = pRes.Child3;
			chargeInfo.ConfResID = pRes.ConfResID;
			chargeInfo.CustomRateID = pRes.CustomRateID;
			chargeInfo.DateArrival = pRes.DateArrival;
			chargeInfo.DateDeparture = pRes.DateDeparture;
			chargeInfo.IsConfRoom = pRes.IsConfRoom;
			chargeInfo.IsTempStorage = pRes.IsTempStorage;
			chargeInfo.DoSave = false;
			chargeInfo.IsQuote = false;
			chargeInfo.ForceLongStayRule = pRes.ForceLongStayRule;
			chargeInfo.ReservationRates = pRes.ReservationRates;
			// pCheckTranExist is false, so dates already charged are priced too and the invoice
			// shows the whole stay.
			List<SdhTransaction> trans = genTrans(chargeInfo, pActiveUserID, false);
			if (trans != null)
			{
				// Non-saving generation leaves Amount and Tax1 per unit; multiplying by Quantity
				// turns each row into a line total. Example: quantity 3 at 100 with tax 15 becomes
				// Amount 300 and Tax1 45.
				for (int index = 0; index < trans.Count; ++index)
				{
					trans[index].Tax1 = trans[index].Tax1 * trans[index].Quantity;
					trans[index].Amount = trans[index].Amount * trans[index].Quantity;
				}
				// The count is taken before levy rows are appended, so the loop splits only the
				// original charges and never the new levy rows.
				int count = trans.Count;
				for (int tranIndex = 0; tranIndex < count; ++tranIndex)
				{
					Decimal pNewAmount = 0M;
					Decimal pTaxAmount = 0M;
					// GenerateLevyTrans returns the line's reduced Amount and Tax1 through the ref
					// arguments. The line's values are replaced with them whether or not any levy
					// rows come back.
					List<SdhTransaction> sdhTransactionList = SdhTransaction.GenerateLevyTrans(trans[tranIndex], ref pNewAmount, ref pTaxAmount);
					trans[tranIndex].Amount = pNewAmount;
					trans[tranIndex].Tax1 = pTaxAmount;
					if (sdhTransactionList != null)
					{
						foreach (SdhTransaction sdhTransaction in sdhTransactionList)
						{
							// Links each levy row to its source by 1-based position in the list
							// (the first line gives 1), not by a database ID, since nothing is
							// saved here. The reservation, account, conference and contact are
							// copied from the source line.
							sdhTransaction.LevySource_TransactionID = tranIndex + 1;
							sdhTransaction.ReservationID = trans[tranIndex].ReservationID;
							sdhTransaction.AccountID = trans[tranIndex].AccountID;
							sdhTransaction.ConfResID = trans[tranIndex].ConfResID;
							sdhTransaction.ContactID = trans[tranIndex].ContactID;
							SdhTransaction.AddTranToTranArray(sdhTransaction, ref trans);
						}
					}
				}
			}
			// The commission expense is added only when the reservation has another account and
			// that account is the bill account selected for the invoice. SetCommissionValues fills
			// the row and its return value becomes the TerminalID. A zero amount is dropped.
			if (pRes.OtherAccID > 0 && pRes.OtherAccID == pSelectedBillAccount.AccountID)
			{
				SdhTransaction t = new SdhTransaction(Enums.TransactionTypes.Expense);
				t.AccountID = pRes.OtherAccID;
				t.TerminalID = SdhCommission.SetCommissionValues(ref t, pRes, trans);
				if (t.Amount != Decimal.Zero)
					SdhTransaction.AddTranToTranArray(t, ref trans);
			}
			return trans;
		}

		/// <summary>
		/// Charges and saves a whole group. pAllocateMaster sends every member's charges to the
		/// master.
		/// </summary>
		public List<SdhTransaction> ChargeGroupReservations(
			SdhReservation pMasterRes,
			bool pAllocateMaster,
			int pActiveUserID,
			DateTime pOriginalDateArrival)
		{
			return ChargeGroupReservations(pMasterRes, pAllocateMaster, true, pActiveUserID, pOriginalDateArrival);
		}

		/// <summary>
		/// Loads the group's reservation by ID, then charges and saves the group as the overload
		/// above does.
		/// </summary>
		public List<SdhTransaction> ChargeGroupReservations(
			int pGroupID,
			bool pAllocateMaster,
			int pActiveUserID,
			DateTime pOriginalDateArrival)
		{
			SdhReservation reservation = new SdhReservation(pGroupID);
			return ChargeGroupReservations(reservation, pAllocateMaster, true, pActiveUserID, pOriginalDateArrival);
		}

		/// <summary>
		/// Group charge without invoice processing; pDoSave decides whether genTransExtended
		/// creates the rows.
		/// </summary>
		public List<SdhTransaction> ChargeGroupReservations(
			SdhReservation pMasterRes,
			bool pAllocateMaster,
			bool pDoSave,
			int pActiveUserID,
			DateTime pOriginalDateArrival)
		{
			return chargeGroup(pMasterRes, pAllocateMaster, pDoSave, false, pActiveUserID, pOriginalDateArrival);
		}

		/// <summary>
		/// Charges every member of a group or conference, pricing each with its own product, rate,
		/// pax, dates and per-day rates. When the master charges a conference, membership is read
		/// from the linked conference reservation. The charge target is the conference reservation,
		/// the master, or each member, depending on the flags. When saving, each member's batch is
		/// checked against the target's dates; for invoices, amounts become line totals and a
		/// commission expense is appended.
		/// </summary>
		private List<SdhTransaction> chargeGroup(
			SdhReservation pMasterRes,
			bool pAllocateMaster,
			bool pDoSave,
			bool pForInvoice,
			int pActiveUserID,
			DateTime pOriginalDateArrival)
		{
			ChargeInfo ci = new ChargeInfo();
			List<string> errors;
			List<SdhTransaction> allTrans = null;
			List<SdhTransaction> reservationTrans = null;
			// Takes the ConfResID of the first conference member found. Members that share it keep
			// their conference link below; all others get -1.
			int ConfResID = -1;
			SdhReservation confResFromResId = null;
			// confResFromResId is only loaded when both conditions hold. The first charging branch
			// below reads it, so that branch relies on ChargeConference coming with a positive
			// ConfResID.
			if (pMasterRes.ChargeConference && pMasterRes.ConfResID > 0)
				confResFromResId = new SdhReservation(pMasterRes.ConfResID);
			List<ReserInfo> groupResers = confResFromResId == null ? getGroupResers(pMasterRes) : getGroupResers(confResFromResId);
			foreach (ReserInfo reserInfo in groupResers)
			{
				if (reserInfo.IsConference)
				{
					ConfResID = reserInfo.ConfResID;
					break;
				}
			}
			// ci is reused across members; every field the pricing reads is rewritten per member,
			// and fields not assigned here keep their defaults, so exchange conversion never
			// applies on this path.
			foreach (ReserInfo reserInfo in groupResers)
			{
				ci.Original_ReservationID = reserInfo.ReservationID;
				ci.ProductID = reserInfo.ProductID;
				ci.RateNameID = reserInfo.RateNameID;
				ci.Adults = reserInfo.Adults;
				ci.Child1 = reserInfo.Child1;
				ci.Child2 = reserInfo.Child2;
				ci.Child3 = reserInfo.Child3;
				if (reserInfo.IsConference || (ConfResID == reserInfo.ConfResID))
					ci.ConfResID = reserInfo.ConfResID;
				else
					ci.ConfResID = -1;
				ci.CustomRateID = reserInfo.CustomRateID;
				ci.DateArrival = reserInfo.DateArrival;
                ci.DateDeparture = reserInfo.DateDeparture;
				ci.IsConfRoom = reserInfo.IsConfRoom;
				ci.IsTempStorage = reserInfo.IsTempStorage;
				ci.DoSave = pDoSave;
				ci.IsQuote = false;
				ci.ReservationRates = reserInfo.ReservationRates;
				// The non-short-circuit & evaluates both flags; for two plain booleans the result
				// is the same as &&.
				if (pMasterRes.ChargeConference & pAllocateMaster)
				{
					ci.ChargeTo_AccountID = confResFromResId.AgentID;
					ci.ChargeTo_ReservationID = confResFromResId.ReservationID;
					ci.ForceLongStayRule = confResFromResId.ForceLongStayRule;
					reservationTrans = genTrans(ci, pActiveUserID, true);
					// CheckTransactionDates runs against the reservation that was charged, not the
					// member. The errors it reports through the out parameter are not inspected
					// here.
					if (pDoSave)
						SdhTransaction.CheckTransactionDates(confResFromResId.ReservationID, confResFromResId.Is24Hours, confResFromResId.IsConfRoom, confResFromResId.IsConference, confResFromResId.DateArrival, confResFromResId.DateDeparture, reservationTrans, out errors, pActiveUserID, pOriginalDateArrival);
					SdhTransaction.AddTransToTranArray(reservationTrans, ref allTrans);
				}
				else if (pAllocateMaster)
				{
					ci.ChargeTo_AccountID = pMasterRes.AgentID;
					ci.ChargeTo_ReservationID = pMasterRes.ReservationID;
					ci.ForceLongStayRule = pMasterRes.ForceLongStayRule;
					reservationTrans = genTrans(ci, pActiveUserID, true);
					if (pDoSave)
						SdhTransaction.CheckTransactionDates(pMasterRes.ReservationID, pMasterRes.Is24Hours, pMasterRes.IsConfRoom, pMasterRes.IsConference, pMasterRes.DateArrival, pMasterRes.DateDeparture, reservationTrans, out errors, pActiveUserID, pOriginalDateArrival);
					SdhTransaction.AddTransToTranArray(reservationTrans, ref allTrans);
				}
				else
				{
					// Without master allocation each member pays for itself, but the long-stay
					// rule still comes from the master reservation.
					ci.ChargeTo_AccountID = reserInfo.AgentID;
					ci.ChargeTo_ReservationID = reserInfo.ReservationID;
					ci.ForceLongStayRule = pMasterRes.ForceLongStayRule;
					reservationTrans = genTrans(ci, pActiveUserID, true);
					if (pDoSave)
						SdhTransaction.CheckTransactionDates(reserInfo.ReservationID, reserInfo.Is24Hours, reserInfo.IsConfRoom, reserInfo.IsConference, reserInfo.DateArrival, reserInfo.DateDeparture, reservationTrans, out errors, pActiveUserID, pOriginalDateArrival);
					SdhTransaction.AddTransToTranArray(reservationTrans, ref allTrans);
				}
			}
			// Rows are per unit here because invoice callers pass pDoSave false, so multiplying by
			// Quantity gives line totals. Unlike the single-reservation path, no levies are split
			// out, and the commission expense depends only on the master having another account,
			// not on a selected bill account.
			if (pForInvoice && allTrans != null)
			{
				for (int index = 0; index < allTrans.Count; ++index)
				{
					allTrans[index].Tax1 = allTrans[index].Tax1 * allTrans[index].Quantity;
					allTrans[index].Amount = allTrans[index].Amount * allTrans[index].Quantity;
				}
				if (pMasterRes.OtherAccID > 0)
				{
					SdhTransaction sdhTransaction = new SdhTransaction(Enums.TransactionTypes.Expense);
					sdhTransaction.AccountID = pMasterRes.OtherAccID;
					sdhTransaction.TerminalID = SdhCommission.SetCommissionValues(ref sdhTransaction, pMasterRes, allTrans);
					if (sdhTransaction.Amount != Decimal.Zero)
						SdhTransaction.AddTranToTranArray(sdhTransaction, ref allTrans);
				}
			}
			return allTrans;
		}

		/// <summary>
		/// Concatenates the charges for already prepared ChargeInfos, each priced with existence
		/// checks on. trans stays null when pGroupChargeInfos is empty.
		/// </summary>
		public List<SdhTransaction> GetGroupChargeInfosTrans(
			List<ChargeInfo> pGroupChargeInfos,
			int pActiveUserID)
		{
			List<SdhTransaction> trans = null;
			foreach (ChargeInfo pChargeInfo in pGroupChargeInfos)
				SdhTransaction.AddTransToTranArray(genTrans(pChargeInfo, pActiveUserID, true), ref trans);
			return trans;
		}

		/// <summary>
		/// Charges and saves one group member. If the master pays or the member is a conference
		/// room, the charge goes to the master, or to the master's conference when the member has
		/// ChargeConference set and the master has a conference. Otherwise it goes to the member,
		/// or to the member's own conference under the same rule. The generated rows are then
		/// checked against the dates of whichever reservation was charged.
		/// </summary>
		public void ChargeGroupReservation(
			SdhReservation pMasterRes,
			SdhReservation pRes,
			int pActiveUserID,
			DateTime pOriginalDateArrival)
		{
			ChargeInfo chargeInfo = default(ChargeInfo);
			chargeInfo.Original_ReservationID = pRes.ReservationID;
			chargeInfo.ProductID = pRes.ProductID;
			chargeInfo.RateNameID = pRes.RateNameID;
			chargeInfo.Adults = pRes.Adults;
			chargeInfo.Child1 = pRes.Child1;
			chargeInfo.Child2 = pRes.Child2;
			chargeInfo.Child3 = pRes.Child3;
			if (pRes.ConfResID > 0)
				chargeInfo.ConfResID = pRes.ConfResID;
			else
				chargeInfo.ConfResID = -1;
			chargeInfo.CustomRateID = pRes.CustomRateID;
			chargeInfo.DateArrival = pRes.DateArrival;
			chargeInfo.DateDeparture = pRes.DateDeparture;
			chargeInfo.IsConfRoom = pRes.IsConfRoom;
			chargeInfo.IsTempStorage = pRes.IsTempStorage;
			chargeInfo.DoSave = true;
			chargeInfo.IsQuote = false;
			chargeInfo.ReservationRates = pRes.ReservationRates;
			if (pMasterRes.ChargeMaster || pRes.IsConfRoom)
			{
				chargeInfo.ChargeTo_AccountID = pMasterRes.AgentID;
				chargeInfo.ChargeTo_ReservationID = pMasterRes.ConfResID <= 0 || !pRes.ChargeConference ? pMasterRes.ReservationID : pMasterRes.ConfResID;
				chargeInfo.ForceLongStayRule = pMasterRes.ForceLongStayRule;
				SdhTransaction.CheckTransactionDates(pMasterRes, genTrans(chargeInfo, pActiveUserID, true), pActiveUserID, pOriginalDateArrival);
			}
			else
			{
				chargeInfo.ChargeTo_AccountID = pRes.AgentID;
				chargeInfo.ChargeTo_ReservationID = (pRes.ConfResID <= 0 || !pRes.ChargeConference) ? pRes.ReservationID : pRes.ConfResID;
				chargeInfo.ForceLongStayRule = pMasterRes.ForceLongStayRule;
				SdhTransaction.CheckTransactionDates(pRes, genTrans(chargeInfo, pActiveUserID, true), pActiveUserID, pOriginalDateArrival);
			}
		}

		/// <summary>
		/// Applies the same conference redirect as the SdhReservation overload to a prepared
		/// ChargeInfo, then charges it. When no redirect applies, the caller's
		/// ChargeTo_ReservationID is kept as given.
		/// </summary>
		public List<SdhTransaction> ChargeReservation(
			ChargeInfo pChargeInfo,
			int pActiveUserID,
			bool pCheckTranExist,
			bool pNoLongStay)
		{
			pChargeInfo.ChargeTo_ReservationID = pChargeInfo.IsConfRoom || (pChargeInfo.ConfResID > 0 && pChargeInfo.ChargeConference)? pChargeInfo.ConfResID : pChargeInfo.ChargeTo_ReservationID;
			return genTrans(pChargeInfo, pActiveUserID, pCheckTranExist, pNoLongStay);
		}

		/// <summary>
		/// Central dispatcher for every charge run. With per-day ReservationRates, each row is
		/// priced as a one-day stay with its own rate, custom rate and pax through genDayRateTrans.
		/// Otherwise the whole stay is priced through genTrans2. It always returns a list, which is
		/// empty when nothing was priced.
		/// </summary>
		private List<SdhTransaction> genTrans(
			ChargeInfo pChargeInfo,
			int pActiveUserID,
			bool pCheckTranExist,
			bool pNoLongStay = false)
		{
			mTrans = null;
			List<SdhTransaction> allTrans = new List<SdhTransaction>();
			if (pChargeInfo.ReservationRates != null && pChargeInfo.ReservationRates.Count > 0)
			{
				int dayIndex = 0;
				int previousRateNameID = -1;
				// Rows are sorted by RateNameID, and dayIndex restarts at 0 whenever the rate name
				// changes, so each rate name counts its own days. Example: rates A, A, B give day
				// indexes 0, 1, 0. Counter 0 is the day on which getPrice charges quantity-based
				// package extras.
				foreach (ReservationRates reservationRates in pChargeInfo.ReservationRates.OrderBy<ReservationRates, int>((Func<ReservationRates, int>)(R => R.RateNameID)).ToList())
				{
					// mTrans is cleared for each row because genDayRateTrans returns mTrans
					// itself. Without this, each row's result would repeat the earlier rows and
					// AddRange would add them again.
					mTrans = null;
					if (previousRateNameID != reservationRates.RateNameID) 
						dayIndex = 0;
					previousRateNameID = reservationRates.RateNameID;
					// Each row overwrites rate, custom rate, dates and pax; only the product,
					// charge targets and flags still come from the caller.
					pChargeInfo.RateNameID = reservationRates.RateNameID;
					pChargeInfo.CustomRateID = reservationRates.CustomRateID;
					pChargeInfo.DateArrival = reservationRates.Date;
					pChargeInfo.DateDeparture = reservationRates.Date;
					pChargeInfo.Adults = reservationRates.Adults;
					pChargeInfo.Child1 = Convert.ToInt16(reservationRates.Child1);
					pChargeInfo.Child2 = Convert.ToInt16(reservationRates.Child2);
					pChargeInfo.Child3 = Convert.ToInt16(reservationRates.Child3);
					List<SdhTransaction> rateTrans = genTransExtended(pChargeInfo, pActiveUserID, pCheckTranExist, pNoLongStay, dayIndex++);
					if (rateTrans != null)
						allTrans.AddRange(rateTrans);
				}
				// After the loop mTrans points at the combined rows, so code reading mTrans
				// afterwards sees the whole run.
				mTrans = allTrans;
			}
			else
			{
				// mIsChargeMonthlyRate is only refreshed here. The per-day branch above keeps
				// whatever value an earlier call left in it.
				if (pChargeInfo.RateNameID > 0)
					mIsChargeMonthlyRate = SdhRateNames.IsChargeMonthlyRate(pChargeInfo.RateNameID);
				List<SdhTransaction> rateTrans = genTransExtended(pChargeInfo, pActiveUserID, pCheckTranExist, pNoLongStay);
				if (rateTrans != null)
					allTrans.AddRange(rateTrans);
			}
			return allTrans;
		}

		/// <summary>
		/// Generates the rows for one charge and persists them when DoSave is set. A pCounter of -1
		/// selects genTrans2, which walks the stay; any other value selects genDayRateTrans with
		/// that day index.
		/// </summary>
		private List<SdhTransaction> genTransExtended(
			ChargeInfo pChargeInfo,
			int pActiveUserID,
			bool pCheckTranExist,
			bool pNoLongStay,
			int pCounter = -1)
		{
			List<SdhTransaction> transCollection;
			if (pChargeInfo.DoSave)
			{
				// Saving is refused for quotes and for charges with no guests at all. Both cases
				// return null before anything is generated.
				if (pChargeInfo.IsQuote)
					return null;
				if (pChargeInfo.Adults + pChargeInfo.Child1 + pChargeInfo.Child2 + pChargeInfo.Child3 == 0) 
					return null;
				transCollection = pCounter < 0 ? genTrans2(pChargeInfo, pCheckTranExist, pNoLongStay) : genDayRateTrans(pChargeInfo, pCheckTranExist, pNoLongStay, pCounter);
				if (transCollection != null)
				{
					for (int index = 0; index < transCollection.Count; ++index)
					{
						// A non-empty instance terminal overrides the row's terminal before
						// saving.
						if (!string.IsNullOrEmpty(mTerminalID))
							transCollection[index].TerminalID = mTerminalID;
						// Amount and Tax1 are per unit until here; multiplying by Quantity makes
						// them totals before Create stores the row for the charge-to account and
						// reservation. Example: 2 adults at 100 with tax 15 are stored as 200 and
						// 30.
						transCollection[index].Tax1 = transCollection[index].Tax1 * transCollection[index].Quantity;
						transCollection[index].Amount = transCollection[index].Amount * transCollection[index].Quantity;
						transCollection[index].Create(pChargeInfo.ChargeTo_AccountID, pChargeInfo.ChargeTo_ReservationID,
							pChargeInfo.Original_ReservationID, transCollection[index].ProductID, transCollection[index].PaymentTypeID,
							false, false, false, false, pActiveUserID);
					}
				}
				return transCollection;
			}
			// The non-saving path always passes pNoLongStay as false and, instead of saving,
			// records the original reservation on each row.
			transCollection = pCounter < 0 ? genTrans2(pChargeInfo, pCheckTranExist, false) : genDayRateTrans(pChargeInfo, pCheckTranExist, false, pCounter);
			if (transCollection != null)
			{
				for (int index = 0; index < transCollection.Count; ++index) 
					transCollection[index].OriginalReservationID = pChargeInfo.Original_ReservationID;
			}
			return transCollection;
		}

		/// <summary>
		/// Prices the dates GetDates returns for a one-day ReservationRates row, passing pCount as
		/// the day counter for each of them. A non-positive charge-to reservation, or no dates,
		/// returns null.
		/// </summary>
		private List<SdhTransaction> genDayRateTrans(
			ChargeInfo pChargeInfo,
			bool pCheckTranExist,
			bool pNoLongStay,
			int pCount)
		{
			if (pChargeInfo.ChargeTo_ReservationID <= 0)
				return null;
			List<DateTime> dates = GarletorCache.GetDates(pChargeInfo.DateArrival, pChargeInfo.DateDeparture,
				pChargeInfo.IsConfRoom);

			if (dates == null) return null;

			foreach (DateTime effectiveDate in dates)
			{
				// When checking, dates TranExist reports as charged are skipped. The unchecked
				// call does not forward pNoLongStay, so the default false applies there.
				if (pCheckTranExist)
				{
					if (!SdhTransaction.TranExist(pChargeInfo.ProductID, pChargeInfo.ChargeTo_ReservationID,
						    effectiveDate,
						    pChargeInfo.IsQuote, pChargeInfo.Original_ReservationID))
						genTrans(pChargeInfo, effectiveDate, true, pCount, pNoLongStay);
				}
				else
					genTrans(pChargeInfo, effectiveDate, true, pCount);
			}
			return mTrans;
		}

		/// <summary>
		/// Walks every date GarletorCache.GetDates returns for the stay and prices each one. It
		/// returns the accumulated mTrans, or null when nothing was priced or the charge-to
		/// reservation is not positive.
		/// </summary>
		private List<SdhTransaction> genTrans2(ChargeInfo pChargeInfo, bool pCheckTranExist, bool pNoLongStay = false)
		{
			int dayIndex = 0;
			if (pChargeInfo.ChargeTo_ReservationID <= 0)
				return null;
			List<DateTime> dates = GarletorCache.GetDates(pChargeInfo.DateArrival, pChargeInfo.DateDeparture, pChargeInfo.IsConfRoom);
			if (dates == null) 
				return null;
			foreach (DateTime effectiveDate in dates)
			{
				// In day-end runs without GenerateAllDays, dates after today are skipped but still
				// counted, so day indexes stay anchored at arrival. Example: arrival yesterday for
				// three nights gives yesterday 0 and today 1, and tomorrow is skipped with index
				// 2.
				if (mFromDayEnd && !GarletorCache.ActiveVenue.GenerateAllDays &&
				    effectiveDate.Date > DateTime.Today.Date)
				{
					++dayIndex;
				}
				else
				{
					if (pCheckTranExist)
					{
						if (!SdhTransaction.TranExist(pChargeInfo.ProductID, pChargeInfo.ChargeTo_ReservationID, effectiveDate,
							    pChargeInfo.IsQuote, pChargeInfo.Original_ReservationID))
							genTrans(pChargeInfo, effectiveDate, true, dayIndex, pNoLongStay);
					}
					else
						genTrans(pChargeInfo, effectiveDate, true, dayIndex, pNoLongStay);

					// dayIndex also advances for dates skipped because they were already charged,
					// so counter 0 always means the first date of the stay.
					++dayIndex;
				}
			}
			return mTrans;
		}

		/// <summary>
		/// Prices one date into mChargeTransactions, then taxes, targets and converts every row
		/// with a positive Quantity and appends it to mTrans. A non-positive rate name prices
		/// nothing and leaves mTrans as it was.
		/// </summary>
		private void genTrans(ChargeInfo pChargeInfo, DateTime pEffectiveDate, bool pAutoBill, int pCounter, bool pNoLongStay = false)
		{
			if (pChargeInfo.RateNameID <= 0) 
				return;
			mIsQuote = pChargeInfo.IsQuote;
			// Remembered for the duplicate checks on package extras in getPrice and for the first
			// levy record in addTran.
			mOriginalResID = mOriginalResIDForLevy = pChargeInfo.Original_ReservationID;
			// Auto-billing goes through GetSlidingPrice with the day counter. Otherwise package
			// rates and products that are not non-accommodation do the same, and only manual
			// non-accommodation charges pick a wrapper by rate type. Every wrapper ends in
			// getPrice, which reads the rate type again from the rate tables, so the wrappers
			// differ only in the pax, counter and casual-sale flag they pass.
			if (pAutoBill)
				GetSlidingPrice(pChargeInfo.RateNameID, pChargeInfo.ProductID, pEffectiveDate, pChargeInfo.Adults, pChargeInfo.Child1, pChargeInfo.Child2, pChargeInfo.Child3, pCounter, pChargeInfo.ChargeTo_ReservationID, pChargeInfo.CustomRateID);
			else if (SdhRateNames.IsPackage(pChargeInfo.RateNameID) || !SdhProducts.IsNonAccommodation(pChargeInfo.ProductID))
				GetSlidingPrice(pChargeInfo.RateNameID, pChargeInfo.ProductID, pEffectiveDate, pChargeInfo.Adults, pChargeInfo.Child1, pChargeInfo.Child2, pChargeInfo.Child3, pCounter, pChargeInfo.ChargeTo_ReservationID, pChargeInfo.CustomRateID);
			else
			{
				Enums.RateTypeConsts rateType = SdhMonthRates.GetRateType(pChargeInfo.ProductID, pChargeInfo.RateNameID,
					pEffectiveDate);
				// Rate type 0 is priced through the per-unit wrapper, which prices one adult and
				// no children.
				if (rateType == 0)
					GetPerUnitPrice(pChargeInfo.RateNameID, pChargeInfo.ProductID, pEffectiveDate,
						pChargeInfo.ChargeTo_ReservationID, pChargeInfo.CustomRateID, pChargeInfo.IsFromCasualSaleWizard);
				else if (rateType == Enums.RateTypeConsts.perPerson)
					GetPerPersonPrice(pChargeInfo.RateNameID, pChargeInfo.ProductID, pEffectiveDate, pChargeInfo.Adults,
						pChargeInfo.Child1, pChargeInfo.Child2, pChargeInfo.Child3, pChargeInfo.ChargeTo_ReservationID,
						pChargeInfo.CustomRateID, pChargeInfo.IsFromCasualSaleWizard);
				else if (rateType == Enums.RateTypeConsts.Sliding)
					GetSlidingPrice(pChargeInfo.RateNameID, pChargeInfo.ProductID, pEffectiveDate, pChargeInfo.Adults,
						pChargeInfo.Child1, pChargeInfo.Child2, pChargeInfo.Child3, pCounter, pChargeInfo.ChargeTo_ReservationID,
						pChargeInfo.CustomRateID);
			}
			// Reading mChargeTransactions straight after pricing is what connects this method to
			// getPrice.
			if (mChargeTransactions == null)
				return;
			for (int index = 0; index < mChargeTransactions.Count; ++index)
			{
				// Rows with zero quantity are dropped here and never reach mTrans.
				if (mChargeTransactions[index].Quantity > 0)
				{
					// Taxes come from the product type for product rows, otherwise from the levy
					// or the expense type. A row with none of these gets no tax.
					int productTypeId = SdhProducts.GetProductTypeID(mChargeTransactions[index].ProductID);
					List<TaxInfo> taxInfoList = null;
					if (mChargeTransactions[index].ProductID > 0)
						taxInfoList = SdhTaxes.GetTaxInfos(productTypeId, pChargeInfo.ChargeTo_ReservationID);
					else if (mChargeTransactions[index].LevyID > 0)
						taxInfoList = SdhTaxes.GetLevyTaxInfos(mChargeTransactions[index].LevyID);
					else if (mChargeTransactions[index].ExpenseTypeID > 0)
						taxInfoList = SdhTaxes.GetExpenseTaxInfos(mChargeTransactions[index].ExpenseTypeID);
					if (taxInfoList != null)
					{
						for (int pIndex = 0; pIndex < taxInfoList.Count; ++pIndex)
						{
							// Only the first tax entry is applied, and only when it is active;
							// later entries are ignored. A long-stay result selects the rule
							// percentage instead of the normal one. The label is set to "B"
							// regardless of the label CalcTax returns.
							if (pIndex == 0 && taxInfoList[pIndex].mIsActive)
							{
								mChargeTransactions[index].Tax1ID = taxInfoList[pIndex].mTaxID;
								string pTaxLabel = mChargeTransactions[index].TaxLabel;
								bool pIsLongStay;
								mChargeTransactions[index].Tax1 = SdhTransaction.CalcTax(mChargeTransactions[index].Amount,
									taxInfoList[pIndex].mTaxID, mChargeTransactions[index].ProductID,
									mChargeTransactions[index].RateNameID, pChargeInfo.DateArrival,
									pChargeInfo.DateDeparture, out pIsLongStay, pChargeInfo.ForceLongStayRule, ref pTaxLabel,
									mChargeTransactions[index].Quantity, pNoLongStay);
								mChargeTransactions[index].Tax1Perc =
									pIsLongStay ? taxInfoList[pIndex].mRulePercentage : taxInfoList[pIndex].mPercentage;
								mChargeTransactions[index].IsLongStay = pIsLongStay;
								mChargeTransactions[index].TaxLabel = "B";
							}
						}
					}
					// addTran stores no account or reservation on a row, so these assignments give
					// every row the charge-to account, conference and reservation.
					mChargeTransactions[index].AccountID = pChargeInfo.ChargeTo_AccountID;
					mChargeTransactions[index].ConfResID = pChargeInfo.ConfResID;
					mChargeTransactions[index].ReservationID = pChargeInfo.ChargeTo_ReservationID;
					if (pChargeInfo.ApplyExchangeRate)
					{
						// Only accommodation rows, and non-accommodation rows of a package rate,
						// are converted; other rows keep their amounts. Example: an Amount of 1500
						// with ExchangeRate 15 becomes 100, and UnitPrice, AmountInclLevies and
						// Tax1 are divided by the same rate.
						if (SdhProducts.IsTypeAccommodation(productTypeId) || (SdhRateNames.IsPackage(pChargeInfo.RateNameID) && SdhProducts.IsTypeNonAccommodation(productTypeId)))
						{
							Decimal exchangeRate = pChargeInfo.ExchangeRate;
							mChargeTransactions[index].UnitPrice /= exchangeRate;
							mChargeTransactions[index].Amount /= exchangeRate;
							mChargeTransactions[index].AmountInclLevies /= exchangeRate;
							mChargeTransactions[index].Tax1 /= exchangeRate;
						}
					}
					SdhTransaction.AddTranToTranArray(mChargeTransactions[index], ref mTrans);
				}
			}
		}

		/// <summary>
		/// Returns the product's RRP when it is higher than pAmount, otherwise pAmount. A product
		/// not found in the cache also returns pAmount. Example: RRP 120 and amount 100 give 120;
		/// RRP 80 and amount 100 give 100.
		/// </summary>
		private Decimal getRRPAmount(int pProdID, Decimal pAmount)
		{
			List<SdhProduct> products = GarletorCache.Products;
			for (int index = 0; index < products.Count; ++index)
			{
				if (products[index].ProductID == pProdID)
					return products[index].RRP > pAmount ? products[index].RRP : pAmount;
			}
			return pAmount;
		}

		/// <summary>
		/// For a package rate on an accommodation product, moves a non-accommodation extra to the
		/// next day when its meal category is not charged on arrival. Example: an extra dated on an
		/// arrival of the 10th is charged on the 11th. A non-positive ID, a non-package rate, an
		/// accommodation extra or a missing meal category leaves the date unchanged.
		/// </summary>
		private void checkMealCategoryChargeOnArrival(
			int pAccProductID,
			int pRateProductID,
			int pPackageRateID,
			ref DateTime pEffectiveDate)
		{
			if (pPackageRateID <= 0 || pRateProductID <= 0 || pAccProductID <= 0 || !SdhRateNames.IsPackage(pPackageRateID) || !SdhProducts.IsAccommodation(pAccProductID) || SdhProducts.IsAccommodation(pRateProductID))
				return;
			SdlMealCategory mealCategory = SdlMealCategories.GetMealCategory(pRateProductID);
			if (mealCategory != null && !mealCategory.ChargeOnArrival)
				pEffectiveDate = pEffectiveDate.AddDays(1.0);
		}

		/// <summary>
		/// Per-person pricing with day counter 0; only the casual-sale flag is forwarded.
		/// </summary>
		public void GetPerPersonPrice(
			int pRateNameID,
			int productID,
			DateTime effectiveDate,
			int pAdults,
			short pChild1,
			short pChild2,
			short pChild3,
			int pReservationID,
			int pCustomRateID,
			bool pIsFromCasualSaleWizard)
		{
			getPrice(pRateNameID, productID, effectiveDate, pAdults, pChild1, pChild2, pChild3, 0, false, pReservationID, pCustomRateID, pIsFromCasualSaleWizard);
		}

		/// <summary>
		/// Same as the other per-person overload, with the summarize flag passed on and the
		/// casual-sale flag false.
		/// </summary>
		public void GetPerPersonPrice(
			int pRateNameID,
			int productID,
			DateTime effectiveDate,
			int pAdults,
			short pChild1,
			short pChild2,
			short pChild3,
			bool pSummarize,
			int pReservationID,
			int pCustomRateID)
		{
			getPrice(pRateNameID, productID, effectiveDate, pAdults, pChild1, pChild2, pChild3, 0, pSummarize, pReservationID, pCustomRateID, false);
		}

		/// <summary>
		/// The only wrapper that forwards the day counter, which package extras with quantities and
		/// inclusive package amounts depend on.
		/// </summary>
		public void GetSlidingPrice(
			int pRateNameID,
			int productID,
			DateTime effectiveDate,
			int pAdults,
			short pChild1,
			short pChild2,
			short pChild3,
			int counter,
			int pReservationID,
			int pCustomRateID)
		{
			getPrice(pRateNameID, productID, effectiveDate, pAdults, pChild1, pChild2, pChild3, counter, false, pReservationID, pCustomRateID, false);
		}

		/// <summary>
		/// Per-unit pricing passes one adult and no children, so a per-guest rate yields a single
		/// adult row.
		/// </summary>
		public void GetPerUnitPrice(
			int pRateNameID,
			int productID,
			DateTime effectiveDate,
			int pReservationID,
			int pCustomRateID)
		{
			getPrice(pRateNameID, productID, effectiveDate, 1, (short)0, (short)0, (short)0, 0, false, pReservationID, pCustomRateID, false);
		}

		public void GetPerUnitPrice(
			int pRateNameID,
			int productID,
			DateTime effectiveDate,
			int pReservationID,
			int pCustomRateID,
			bool pIsFromCasualSaleWizard)
		{
			getPrice(pRateNameID, productID, effectiveDate, 1, (short)0, (short)0, (short)0, 0, false, pReservationID, pCustomRateID, pIsFromCasualSaleWizard);
		}

		/// <summary>
		/// pQty and pRepeatPrice reach the non-accommodation per-unit case of getPrice. There a
		/// non-negative pRepeatPrice replaces the rate amount and pQty becomes the row quantity.
		/// </summary>
		public void GetPerUnitPrice(
			int pRateNameID,
			int productID,
			DateTime effectiveDate,
			bool pSummarize,
			int pReservationID,
			int pCustomRateID,
			short pQty,
			Decimal pRepeatPrice)
		{
			getPrice(pRateNameID, productID, effectiveDate, 1, (short)0, (short)0, (short)0, 0, pSummarize, pReservationID, pCustomRateID, false, pQty, pRepeatPrice);
		}

		/// <summary>
		/// Prices one date and returns the rows instead of leaving them for the private genTrans.
		/// It follows getPrice with these differences: the custom rate applies to any product that
		/// is not non-accommodation, whatever the rate name. Package extras are not checked with
		/// MayChargePackageExtra or TranExist and are not moved by meal category. A negative total
		/// also ends the non-accommodation case.
		/// </summary>
		public List<SdhTransaction> getPriceWeb(
			int pRateNameID,
			int productID,
			DateTime effectiveDate,
			int pAdults,
			short pChild1,
			short pChild2,
			short pChild3,
			int counter,
			bool pSummarize,
			int pReservationID,
			int pCustomRateID,
			bool pIsFromCasualSaleWizard,
			short pQty = 1,
			Decimal pRepeatPrice = -1M)
		{
			mChargeTransactions = null;
			if (productID <= 0)
				return mChargeTransactions;
			if (mLevies == null || mRateNameID <= 0 || mRateNameID != pRateNameID)
				mLevies = SdhLevies.GetLevies(pRateNameID);
			if (pCustomRateID > 0 && !SdhProducts.IsNonAccommodation(productID))
			{
				if (mCustomRate == null || mCustomRate.CustomRateID != pCustomRateID)
					mCustomRate = new SdhCustomRate(pCustomRateID);
				// A negative sum of the four amounts skips the guest rows, but package extras
				// below are still added.
				RateAmmountValuesStruct rateAmount = getRateAmount(pAdults, mCustomRate);
				if (rateAmount.Adult + rateAmount.Child1 + rateAmount.Child2 + rateAmount.Child3 >= 0M)
				{
					if (mCustomRate.RateType == (int)Enums.RateTypeConsts.perUnit)
						addTran(true, rateAmount.Adult, (short)1, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Unit, pReservationID, mCustomRate.IsPackage, false);
					else
					{
						if (pAdults > 0)
							addTran(true, rateAmount.Adult, (short)pAdults, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Adults, pReservationID, mCustomRate.IsPackage, false);
						if (pChild1 > 0)
							addTran(true, rateAmount.Child1, pChild1, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child1, pReservationID, mCustomRate.IsPackage, false);
						if (pChild2 > 0)
							addTran(true, rateAmount.Child2, pChild2, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child2, pReservationID, mCustomRate.IsPackage, false);
						if (pChild3 > 0)
							addTran(true, rateAmount.Child3, pChild3, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child3, pReservationID, mCustomRate.IsPackage, false);
					}
				}
				if (mCustomRate.IsPackage && mCustomRate.ExtraProducts != null)
				{
					foreach (ExtraProduct extraProduct in mCustomRate.ExtraProducts)
					{
						if (pAdults > 0)
							addTran(false, extraProduct.Unit, (short)pAdults, extraProduct.ProductID, pRateNameID, effectiveDate, Enums.GuestTypes.Adults, pReservationID, mCustomRate.IsPackage, false);
						if (pChild1 > 0)
							addTran(false, extraProduct.ChildrenAmount > 0M ? extraProduct.ChildrenAmount : extraProduct.Unit, pChild1, extraProduct.ProductID, pRateNameID, effectiveDate, Enums.GuestTypes.Child1, pReservationID, mCustomRate.IsPackage, false);
						if (pChild2 > 0)
							addTran(false, extraProduct.ChildrenAmount > 0M ? extraProduct.ChildrenAmount : extraProduct.Unit, pChild2, extraProduct.ProductID, pRateNameID, effectiveDate, Enums.GuestTypes.Child2, pReservationID, mCustomRate.IsPackage, false);
						if (pChild3 > 0)
							addTran(false, extraProduct.ChildrenAmount > 0M ? extraProduct.ChildrenAmount : extraProduct.Unit, pChild3, extraProduct.ProductID, pRateNameID, effectiveDate, Enums.GuestTypes.Child3, pReservationID, mCustomRate.IsPackage, false);
					}
				}
				return mChargeTransactions;
			}
			// Reloads the month rates when nothing is cached, or when the cached table belongs to
			// another rate name, month or year. Only the first entry is compared.
			if (mMonthRates == null)
				mMonthRates = new SdhMonthRates(effectiveDate.Month, effectiveDate.Year, pRateNameID);
			else if (mMonthRates.mRateVals == null)
				mMonthRates = new SdhMonthRates(effectiveDate.Month, effectiveDate.Year, pRateNameID);
			else if (mMonthRates.mRateVals[0].mRateNameID != pRateNameID || mMonthRates.mRateVals[0].mMonth != effectiveDate.Month || mMonthRates.mRateVals[0].mYear != effectiveDate.Year)
				mMonthRates = new SdhMonthRates(effectiveDate.Month, effectiveDate.Year, pRateNameID);
			if (mMonthRates == null)
				return mChargeTransactions;
			if (mMonthRates.mRateVals == null)
				return mChargeTransactions;
			if (mMonthRates.mRateVals.Count <= 0)
				return mChargeTransactions;
			SdhTransactionGenerate.TranPaxNumbers tranPaxNumbers = new SdhTransactionGenerate.TranPaxNumbers()
			{
				Adult = (short)pAdults,
				Child1 = pChild1,
				Child2 = pChild2,
				Child3 = pChild3
			};
			// Only entries for the date's month and year are priced. The block guarded by index 0
			// prices the base product once per date.
			for (int index = 0; index < mMonthRates.mRateVals.Count; ++index)
			{
				if (mMonthRates.mRateVals[index].mMonth == effectiveDate.Month && mMonthRates.mRateVals[index].mYear == effectiveDate.Year)
				{
					int productTypeId;
					if (SdhRateNames.IsPackage(pRateNameID))
					{
						if (index == 0)
						{
							productTypeId = SdhProducts.GetProductTypeID(productID);
							for (int rateIndex = 0; rateIndex < mMonthRates.mRateVals.Count; ++rateIndex)
							{
								if (!SdhProducts.IsTypeNonAccommodation(productTypeId) && mMonthRates.mRateVals[rateIndex].mProductTypeID > 0 && productTypeId == mMonthRates.mRateVals[rateIndex].mProductTypeID)
								{
									if (!mIsChargeMonthlyRate || effectiveDate.Day <= 1)
									{
										RateAmmountValuesStruct rateAmount = SdhRateNames.IsPackageInclusive(pRateNameID) ?  getRateAmount(pAdults, effectiveDate, mMonthRates.mRateVals, rateIndex, productTypeId, pChild1, pChild2, pChild3, counter) : getRateAmount(pAdults, effectiveDate, mMonthRates.mRateVals[rateIndex]);
										if (!(rateAmount.Adult + rateAmount.Child1 + rateAmount.Child2 + rateAmount.Child3 >= 0M))
											break;
										if (mMonthRates.mRateVals[rateIndex].mRateType == (int)Enums.RateTypeConsts.perUnit)
										{
											addTran(true, rateAmount.Adult, (short)1, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Unit, pReservationID, false, null);
											break;
										}
										if (pAdults > 0)
											addTran(true, rateAmount.Adult, (short)pAdults, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Adults, pReservationID, false, null);
										if (pChild1 > 0)
											addTran(true, rateAmount.Child1, pChild1, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child1, pReservationID, false, null);
										if (pChild2 > 0)
											addTran(true, rateAmount.Child2, pChild2, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child2, pReservationID, false, null);
										if (pChild3 > 0)
											addTran(true, rateAmount.Child3, pChild3, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child3, pReservationID, false, null);
										break;
									}
								}
							}
						}
						// An extra's day quantity of 0 marks a daily extra priced per guest. A
						// positive quantity is charged only while the counter is below 1,
						// multiplied by the guests.
						if (mMonthRates.mRateVals[index].mProductID > 0)
						{
							if (mMonthRates.mRateVals[index].mQuantity[effectiveDate.Day - 1] == 0)
							{
								productID = mMonthRates.mRateVals[index].mProductID;
								RateAmmountValuesStruct rateAmount = getRateAmount(pAdults, effectiveDate, mMonthRates.mRateVals[index]);
								if (rateAmount.Adult + rateAmount.Child1 + rateAmount.Child2 + rateAmount.Child3 >= 0M)
								{
									if (mMonthRates.mRateVals[index].mRateType == (int)Enums.RateTypeConsts.perUnit)
										addTran(false, rateAmount.Adult, (short)1, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Unit, pReservationID, false, null);
									else
									{
										if (pAdults > 0)
											addTran(false, rateAmount.Adult, (short)pAdults, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Adults, -1, false, null);
										if (pChild1 > 0)
											addTran(false, rateAmount.Child1, pChild1, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child1, -1, false, null);
										if (pChild2 > 0)
											addTran(false, rateAmount.Child2, pChild2, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child2, -1, false, null);
										if (pChild3 > 0)
											addTran(false, rateAmount.Child3, pChild3, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child3, -1, false, null);
									}
								}
							}
							else if (counter < 1)
							{
								productID = mMonthRates.mRateVals[index].mProductID;
								RateAmmountValuesStruct rateAmount = getRateAmount(pAdults, effectiveDate, mMonthRates.mRateVals[index]);
								if (rateAmount.Adult + rateAmount.Child1 + rateAmount.Child2 + rateAmount.Child3 >= 0M)
								{
									short quantity = (short)mMonthRates.mRateVals[index].mQuantity[effectiveDate.Day - 1];
									if (quantity > 0)
									{
										if (mMonthRates.mRateVals[index].mRateType == (int)Enums.RateTypeConsts.perUnit)
											addTran(false, rateAmount.Adult, quantity, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Unit, -1, false, null);
										else
										{
											// Multiplied quantities carry tranPaxNumbers so the
											// row keeps the real head counts. Example: 2 adults
											// with quantity 3 give a row of quantity 6 that
											// records Adults 2.
											if (pAdults * (int)quantity > 0)
												addTran(false, rateAmount.Adult, (short)(pAdults * (int)quantity), productID, pRateNameID, effectiveDate, Enums.GuestTypes.Adults, -1, false, tranPaxNumbers);
											if (pChild1 * quantity > 0)
												addTran(false, rateAmount.Child1, (short)((int)pChild1 * (int)quantity), productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child1, -1, false, tranPaxNumbers);
											if (pChild2 * quantity > 0)
												addTran(false, rateAmount.Child2, (short)((int)pChild2 * (int)quantity), productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child2, -1, false, tranPaxNumbers);
											if (pChild3 * quantity > 0)
												addTran(false, rateAmount.Child3, (short)((int)pChild3 * (int)quantity), productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child3, -1, false, tranPaxNumbers);
										}
									}
								}
							}
						}
					}
					else
					{
						productTypeId = SdhProducts.GetProductTypeID(productID);
						if (!SdhProducts.IsTypeNonAccommodation(productTypeId) && mMonthRates.mRateVals[index].mProductTypeID > 0)
						{
							// continue moves on to the next entry. The monthly-rate rule skips
							// every day after the 1st.
							if (mMonthRates.mRateVals[index].mProductTypeID != productTypeId || mIsChargeMonthlyRate && effectiveDate.Day > 1)
								continue;
							RateAmmountValuesStruct rateAmount = getRateAmount(pAdults, effectiveDate, mMonthRates.mRateVals[index]);
							if (!(rateAmount.Adult + rateAmount.Child1 + rateAmount.Child2 + rateAmount.Child3 >= 0M))
								break;
							if (mMonthRates.mRateVals[index].mRateType == (int)Enums.RateTypeConsts.perUnit)
							{
								addTran(true, rateAmount.Adult, (short)1, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Unit, pReservationID, false, null);
								break;
							}
							if (pAdults > 0)
								addTran(true, rateAmount.Adult, (short)pAdults, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Adults, pReservationID, false, null);
							if (pChild1 > 0)
								addTran(true, rateAmount.Child1, pChild1, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child1, pReservationID, false, null);
							if (pChild2 > 0)
								addTran(true, rateAmount.Child2, pChild2, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child2, pReservationID, false, null);
							if (pChild3 > 0)
								addTran(true, rateAmount.Child3, pChild3, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child3, pReservationID, false, null);
							break;
						}
						if (SdhProducts.IsTypeNonAccommodation(productTypeId) && mMonthRates.mRateVals[index].mProductID > 0 && mMonthRates.mRateVals[index].mProductID == productID)
						{
							RateAmmountValuesStruct rateAmount = getRateAmount(pAdults, effectiveDate, mMonthRates.mRateVals[index]);
							if (!(rateAmount.Adult + rateAmount.Child1 + rateAmount.Child2 + rateAmount.Child3 >= 0M))
								break;
							if (mMonthRates.mRateVals[index].mRateType == (int)Enums.RateTypeConsts.perUnit)
							{
								addTran(false, pRepeatPrice >= Decimal.Zero ? pRepeatPrice : rateAmount.Adult, pQty, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Unit, -1, false, null);
								break;
							}
							if (pAdults > 0)
								addTran(false, rateAmount.Adult, (short)pAdults, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Adults, -1, pIsFromCasualSaleWizard, null);
							if (pChild1 > 0)
								addTran(false, rateAmount.Child1, pChild1, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child1, -1, pIsFromCasualSaleWizard, null);
							if (pChild2 > 0)
								addTran(false, rateAmount.Child2, pChild2, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child2, -1, pIsFromCasualSaleWizard, null);
							if (pChild3 > 0)
								addTran(false, rateAmount.Child3, pChild3, productID, pRateNameID, effectiveDate, Enums.GuestTypes.Child3, -1, pIsFromCasualSaleWizard, null);
							break;
						}
					}
				}
			}
			return mChargeTransactions;
		}

		/// <summary>
		/// Prices one date for one product into mChargeTransactions. A custom rate is used only
		/// when pCustomRateID is positive, the rate name ID equals 1 and the product is
		/// accommodation or conference. Otherwise the month rate table is searched: package base
		/// price and extras, non-package accommodation by product type, or non-accommodation by
		/// exact product.
		/// </summary>
		private void getPrice(
			int pRateNameID,
			int pProductID,
			DateTime effectiveDate,
			int pAdults,
			short pChild1,
			short pChild2,
			short pChild3,
			int counter,
			bool pSummarize,
			int pReservationID,
			int pCustomRateID,
			bool pIsFromCasualSaleWizard,
			short pQty = 1,
			Decimal pRepeatPrice = -1M)
		{
			mChargeTransactions = null;
			if (pProductID <= 0)
				return;
			int productId = pProductID;
			// Extras can move effectiveDate by a day, so each extra and each table entry restarts
			// from this copy.
			DateTime originalEffectiveDate = effectiveDate;
			if (mLevies == null || mRateNameID <= 0 || mRateNameID != pRateNameID)
				mLevies = SdhLevies.GetLevies(pRateNameID);
			if (pCustomRateID > 0 && pRateNameID == 1 && (SdhProducts.IsAccommodation(productId) || SdhProducts.IsConference(productId)))
			{
				if (mCustomRate == null || mCustomRate.CustomRateID != pCustomRateID)
					mCustomRate = new SdhCustomRate(pCustomRateID);
				RateAmmountValuesStruct rateAmount = getRateAmount(pAdults, mCustomRate);
				// A negative total skips the guest rows, but package extras are still added.
				if (rateAmount.Adult + rateAmount.Child1 + rateAmount.Child2 + rateAmount.Child3 >= 0M)
				{
					if (mCustomRate.RateType == (int)Enums.RateTypeConsts.perUnit)
						addTran(true, rateAmount.Adult, (short)1, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Unit, pReservationID, mCustomRate.IsPackage, false);
					else
					{
						if (pAdults > 0)
							addTran(true, rateAmount.Adult, (short)pAdults, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Adults, pReservationID, mCustomRate.IsPackage, false);
						if (pChild1 > 0)
							addTran(true, rateAmount.Child1, pChild1, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child1, pReservationID, mCustomRate.IsPackage, false);
						if (pChild2 > 0)
							addTran(true, rateAmount.Child2, pChild2, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child2, pReservationID, mCustomRate.IsPackage, false);
						if (pChild3 > 0)
							addTran(true, rateAmount.Child3, pChild3, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child3, pReservationID, mCustomRate.IsPackage, false);
					}
				}
				// Extras use their Unit amount for adults, and for every child band ChildrenAmount
				// when it is positive, else Unit. These rows take pIsPackage from the custom rate.
				if (mCustomRate.IsPackage && mCustomRate.ExtraProducts != null)
				{
					foreach (ExtraProduct extraProduct in mCustomRate.ExtraProducts)
					{
						effectiveDate = originalEffectiveDate;
						checkMealCategoryChargeOnArrival(pProductID, extraProduct.ProductID, pRateNameID, ref effectiveDate);
						if (pAdults > 0)
							addTran(false, extraProduct.Unit, (short)pAdults, extraProduct.ProductID, pRateNameID, effectiveDate, Enums.GuestTypes.Adults, pReservationID, mCustomRate.IsPackage, false);
						if (pChild1 > 0)
							addTran(false, extraProduct.ChildrenAmount > 0M ? extraProduct.ChildrenAmount : extraProduct.Unit, pChild1, extraProduct.ProductID, pRateNameID, effectiveDate, Enums.GuestTypes.Child1, pReservationID, mCustomRate.IsPackage, false);
						if (pChild2 > 0)
							addTran(false, extraProduct.ChildrenAmount > 0M ? extraProduct.ChildrenAmount : extraProduct.Unit, pChild2, extraProduct.ProductID, pRateNameID, effectiveDate, Enums.GuestTypes.Child2, pReservationID, mCustomRate.IsPackage, false);
						if (pChild3 > 0)
							addTran(false, extraProduct.ChildrenAmount > 0M ? extraProduct.ChildrenAmount : extraProduct.Unit, pChild3, extraProduct.ProductID, pRateNameID, effectiveDate, Enums.GuestTypes.Child3, pReservationID, mCustomRate.IsPackage, false);
					}
				}
			}
			else
			{
				if (mMonthRates == null)
					mMonthRates = new SdhMonthRates(effectiveDate.Month, effectiveDate.Year, pRateNameID);
				else if (mMonthRates.mRateVals == null)
					mMonthRates = new SdhMonthRates(effectiveDate.Month, effectiveDate.Year, pRateNameID);
				else if (mMonthRates.mRateVals[0].mRateNameID != pRateNameID || mMonthRates.mRateVals[0].mMonth != effectiveDate.Month || mMonthRates.mRateVals[0].mYear != effectiveDate.Year)
					mMonthRates = new SdhMonthRates(effectiveDate.Month, effectiveDate.Year, pRateNameID);
				if (mMonthRates == null)
					return;
				if (mMonthRates.mRateVals == null)
					return;
				if (mMonthRates.mRateVals.Count <= 0)
					return;
				SdhTransactionGenerate.TranPaxNumbers tranPaxNumbers = new SdhTransactionGenerate.TranPaxNumbers()
				{
					Adult = (short)pAdults,
					Child1 = pChild1,
					Child2 = pChild2,
					Child3 = pChild3
				};
				// The product type and the package flags do not change between entries, so they
				// are worked out once per date.
				int productTypeId = SdhProducts.GetProductTypeID(productId);
				bool isNonAccommodationType = SdhProducts.IsTypeNonAccommodation(productTypeId);
				bool pIsPackage = SdhRateNames.IsPackage(pRateNameID);
				bool pIsPackageInclusive = pIsPackage ? SdhRateNames.IsPackageInclusive(pRateNameID) : false;
				int count = mMonthRates.mRateVals.Count;
				for (int pIndex = 0; pIndex < count; ++pIndex)
				{
					SdhMonthRates.kRateVals mRateVal = mMonthRates.mRateVals[pIndex];
					effectiveDate = originalEffectiveDate;
					if (mRateVal.mMonth == effectiveDate.Month && mRateVal.mYear == effectiveDate.Year)
					{
						if (pIsPackage)
						{
							// A package's base price is computed once per date, while the loop is
							// on entry 0. It searches the whole table for the entry whose product
							// type matches the booked product; a non-accommodation product never
							// matches.
							if (pIndex == 0)
							{
								int nbrRates = mMonthRates.mRateVals.Count;
								for (int rateIndex = 0; rateIndex < nbrRates; ++rateIndex)
								{
									SdhMonthRates.kRateVals rateVal = mMonthRates.mRateVals[rateIndex];
									if (!isNonAccommodationType && rateVal.mProductTypeID > 0 && productTypeId == rateVal.mProductTypeID)
									{
										// Under monthly charging, the package base price is
										// charged only on the 1st of a month. Example: a stay from
										// 30 January to 3 February is charged on 1 February only.
										if (!mIsChargeMonthlyRate || effectiveDate.Day <= 1)
										{
											// Inclusive packages charge the package price minus
											// the included extras (see the list overload of
											// getRateAmount); other packages use the matching
											// entry as it is.
											RateAmmountValuesStruct rateAmount = pIsPackageInclusive ? getRateAmount(pAdults, effectiveDate, mMonthRates.mRateVals, rateIndex, productTypeId, pChild1, pChild2, pChild3, counter) : getRateAmount(pAdults, effectiveDate, rateVal);
											if (!(rateAmount.Adult + rateAmount.Child1 + rateAmount.Child2 + rateAmount.Child3 >= 0M))
												break;
											// A per-unit base price creates one row. These breaks
											// leave only the inner search, so extras are still
											// priced afterwards.
											if (rateVal.mRateType == (int)Enums.RateTypeConsts.perUnit)
											{
												addTran(true, rateAmount.Adult, (short)1, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Unit, pReservationID, false, null);
												break;
											}
											if (pAdults > 0)
												addTran(true, rateAmount.Adult, (short)pAdults, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Adults, pReservationID, false, null);
											if (pChild1 > 0)
												addTran(true, rateAmount.Child1, pChild1, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child1, pReservationID, false, null);
											if (pChild2 > 0)
												addTran(true, rateAmount.Child2, pChild2, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child2, pReservationID, false, null);
											if (pChild3 > 0)
												addTran(true, rateAmount.Child3, pChild3, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child3, pReservationID, false, null);
											break;
										}
									}
								}
							}
							// Extras come from entries that name a product which
							// MayChargePackageExtra allows for the booked product and the entry's
							// first charge setting.
							if (mRateVal.mProductID > 0 && mMonthRates.MayChargePackageExtra(pProductID, mRateVal.mChargeExtrasOn[0]))
							{
								checkMealCategoryChargeOnArrival(pProductID, mRateVal.mProductID, pRateNameID, ref effectiveDate);
								// Extras whose day quantity is 0 are priced per guest every day.
								// The lookup uses the possibly shifted date. TranExist on the
								// original reservation, when known, stops a second charge for the
								// same product and date.
								if (mRateVal.mQuantity[effectiveDate.Day - 1] == 0)
								{
									productId = mRateVal.mProductID;
									if (!SdhTransaction.TranExist(productId, mOriginalResID > 0 ? mOriginalResID : pReservationID, effectiveDate, mIsQuote, mOriginalResID))
									{
										RateAmmountValuesStruct rateAmount = getRateAmount(pAdults, effectiveDate, mRateVal);
										if (mRateVal.mRateType == (int)Enums.RateTypeConsts.perUnit)
											addTran(false, rateAmount.Adult, (short)1, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Unit, pReservationID, false, null);
										else
										{
											if (pAdults > 0)
												addTran(false, rateAmount.Adult, (short)pAdults, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Adults, -1, false, null);
											if (pChild1 > 0)
												addTran(false, rateAmount.Child1, pChild1, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child1, -1, false, null);
											if (pChild2 > 0)
												addTran(false, rateAmount.Child2, pChild2, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child2, -1, false, null);
											if (pChild3 > 0)
												addTran(false, rateAmount.Child3, pChild3, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child3, -1, false, null);
										}
									}
								}
								else if (counter < 1)
								{
									productId = mRateVal.mProductID;
									if (!SdhTransaction.TranExist(productId, mOriginalResID > 0 ? mOriginalResID : pReservationID, effectiveDate, mIsQuote, mOriginalResID))
									{
										RateAmmountValuesStruct rateAmount = getRateAmount(pAdults, effectiveDate, mRateVal);
										short qty = (short)mRateVal.mQuantity[effectiveDate.Day - 1];
										if (qty > 0)
										{
											if (mRateVal.mRateType == (int)Enums.RateTypeConsts.perUnit)
												addTran(false, rateAmount.Adult, qty, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Unit, -1, false, null);
											else
											{
												if (pAdults * (int)qty > 0)
													addTran(false, rateAmount.Adult, (short)(pAdults * (int)qty), productId, pRateNameID, effectiveDate, Enums.GuestTypes.Adults, -1, false, tranPaxNumbers);
												if (pChild1 * qty > 0)
													addTran(false, rateAmount.Child1, (short)((int)pChild1 * (int)qty), productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child1, -1, false, tranPaxNumbers);
												if (pChild2 * qty > 0)
													addTran(false, rateAmount.Child2, (short)((int)pChild2 * (int)qty), productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child2, -1, false, tranPaxNumbers);
												if (pChild3 * qty > 0)
													addTran(false, rateAmount.Child3, (short)((int)pChild3 * (int)qty), productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child3, -1, false, tranPaxNumbers);
											}
										}
									}
								}
							}
						}
						else if (!isNonAccommodationType && mRateVal.mProductTypeID > 0)
						{
							if (mRateVal.mProductTypeID == productTypeId && (!mIsChargeMonthlyRate || effectiveDate.Day <= 1))
							{
								RateAmmountValuesStruct rateAmount = getRateAmount(pAdults, effectiveDate, mRateVal);
								// A negative total ends the loop without creating rows.
								if (!(rateAmount.Adult + rateAmount.Child1 + rateAmount.Child2 + rateAmount.Child3 >= 0M))
									break;
								if (mRateVal.mRateType == (int)Enums.RateTypeConsts.perUnit)
								{
									addTran(true, rateAmount.Adult, (short)1, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Unit, pReservationID, false, null);
									return;
								}
								if (pAdults > 0)
									addTran(true, rateAmount.Adult, (short)pAdults, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Adults, pReservationID, false, null);
								if (pChild1 > 0)
									addTran(true, rateAmount.Child1, pChild1, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child1, pReservationID, false, null);
								if (pChild2 > 0)
									addTran(true, rateAmount.Child2, pChild2, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child2, pReservationID, false, null);
								if (pChild3 > 0)
									addTran(true, rateAmount.Child3, pChild3, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child3, pReservationID, false, null);
								break;
							}
						}
						else if (isNonAccommodationType && mRateVal.mProductID > 0 && mRateVal.mProductID == productId)
						{
							RateAmmountValuesStruct rateAmount = getRateAmount(pAdults, effectiveDate, mRateVal);
							if (mRateVal.mRateType == (int)Enums.RateTypeConsts.perUnit)
							{
								addTran(false, pRepeatPrice >= Decimal.Zero ? pRepeatPrice : rateAmount.Adult, pQty, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Unit, -1, pIsFromCasualSaleWizard, null);
								return;
							}
							if (pAdults > 0)
								addTran(false, rateAmount.Adult, (short)pAdults, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Adults, -1, pIsFromCasualSaleWizard, null);
							if (pChild1 > 0)
								addTran(false, rateAmount.Child1, pChild1, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child1, -1, pIsFromCasualSaleWizard, null);
							if (pChild2 > 0)
								addTran(false, rateAmount.Child2, pChild2, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child2, -1, pIsFromCasualSaleWizard, null);
							if (pChild3 > 0)
								addTran(false, rateAmount.Child3, pChild3, productId, pRateNameID, effectiveDate, Enums.GuestTypes.Child3, -1, pIsFromCasualSaleWizard, null);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Picks amounts from a custom rate. Sliding rates use the adult price for the exact adult
		/// count (Adult9p for 9 or more, 0 for no adults) plus the fixed child prices. Per-person
		/// and per-unit rates copy their fields, and any other rate type returns zeros.
		/// </summary>
		private static RateAmmountValuesStruct getRateAmount(
			int pAdults,
			SdhCustomRate pRateInfo)
		{
			RateAmmountValuesStruct rateAmount = default(RateAmmountValuesStruct);
			rateAmount.Adult = 0M;
			rateAmount.Child1 = 0M;
			rateAmount.Child2 = 0M;
			rateAmount.Child3 = 0M;
			if (pRateInfo.RateType == (int)Enums.RateTypeConsts.Sliding)
			{
				switch (pAdults)
				{
					case 1:
						rateAmount.Adult = pRateInfo.Adult1;
						break;
					case 2:
						rateAmount.Adult = pRateInfo.Adult2;
						break;
					case 3:
						rateAmount.Adult = pRateInfo.Adult3;
						break;
					case 4:
						rateAmount.Adult = pRateInfo.Adult4;
						break;
					case 5:
						rateAmount.Adult = pRateInfo.Adult5;
						break;
					case 6:
						rateAmount.Adult = pRateInfo.Adult6;
						break;
					case 7:
						rateAmount.Adult = pRateInfo.Adult7;
						break;
					case 8:
						rateAmount.Adult = pRateInfo.Adult8;
						break;
				}
				if (pAdults >= 9)
					rateAmount.Adult = pRateInfo.Adult9p;
				rateAmount.Child1 = pRateInfo.Child1;
				rateAmount.Child2 = pRateInfo.Child2;
				rateAmount.Child3 = pRateInfo.Child3;
			}
			else if (pRateInfo.RateType == (int)Enums.RateTypeConsts.perPerson)
			{
				rateAmount.Adult = pRateInfo.Adultpp;
				rateAmount.Child1 = pRateInfo.Child1pp;
				rateAmount.Child2 = pRateInfo.Child2pp;
				rateAmount.Child3 = pRateInfo.Child3pp;
			}
			else if (pRateInfo.RateType == (int)Enums.RateTypeConsts.perUnit)
			{
				rateAmount.Adult = pRateInfo.Unit;
				rateAmount.Child1 = 0M;
				rateAmount.Child2 = 0M;
				rateAmount.Child3 = 0M;
			}
			return rateAmount;
		}

		/// <summary>
		/// Makes the same choice as the custom-rate overload, reading the entry's arrays at day of
		/// month minus one, so the 15th reads element 14.
		/// </summary>
		public static RateAmmountValuesStruct getRateAmount(
			int pAdults,
			DateTime pEffectiveDate,
			SdhMonthRates.kRateVals pRateInfo)
		{
			RateAmmountValuesStruct rateAmount = default(RateAmmountValuesStruct);
			rateAmount.Adult = 0M;
			rateAmount.Child1 = 0M;
			rateAmount.Child2 = 0M;
			rateAmount.Child3 = 0M;
			int index = pEffectiveDate.Day - 1;
			if (pRateInfo.mRateType == (int)Enums.RateTypeConsts.Sliding)
			{
				switch (pAdults)
				{
					case 1:
						rateAmount.Adult = pRateInfo.mAdult1[index];
						break;
					case 2:
						rateAmount.Adult = pRateInfo.mAdult2[index];
						break;
					case 3:
						rateAmount.Adult = pRateInfo.mAdult3[index];
						break;
					case 4:
						rateAmount.Adult = pRateInfo.mAdult4[index];
						break;
					case 5:
						rateAmount.Adult = pRateInfo.mAdult5[index];
						break;
					case 6:
						rateAmount.Adult = pRateInfo.mAdult6[index];
						break;
					case 7:
						rateAmount.Adult = pRateInfo.mAdult7[index];
						break;
					case 8:
						rateAmount.Adult = pRateInfo.mAdult8[index];
						break;
				}
				if (pAdults >= 9)
					rateAmount.Adult = pRateInfo.mAdult9p[index];
				rateAmount.Child1 = pRateInfo.mChild1[index];
				rateAmount.Child2 = pRateInfo.mChild2[index];
				rateAmount.Child3 = pRateInfo.mChild3[index];
			}
			else if (pRateInfo.mRateType == (int)Enums.RateTypeConsts.perPerson)
			{
				rateAmount.Adult = pRateInfo.mAdultpp[index];
				rateAmount.Child1 = pRateInfo.mChild1pp[index];
				rateAmount.Child2 = pRateInfo.mChild2pp[index];
				rateAmount.Child3 = pRateInfo.mChild3pp[index];
			}
			else if (pRateInfo.mRateType == (int)Enums.RateTypeConsts.perUnit)
			{
				rateAmount.Adult = pRateInfo.mUnit[index];
				rateAmount.Child1 = 0M;
				rateAmount.Child2 = 0M;
				rateAmount.Child3 = 0M;
			}
			return rateAmount;
		}

		/// <summary>
		/// Inclusive package amount for the entry at pIndex. It takes that entry's own amount,
		/// subtracts the amounts of the other entries for the month that apply (no product type,
		/// the same type, or a non-accommodation type), then spreads the result per head. Example:
		/// a package of 100 per person with breakfast at 15 per person for 2 adults gives Adult =
		/// 200 − 30 = 170, and dividing by 2 gives 85.
		/// </summary>
		public static RateAmmountValuesStruct getRateAmount(
			int pAdults,
			DateTime pEffectiveDate,
			List<SdhMonthRates.kRateVals> pRateValues,
			int pIndex,
			int pProductTypeID,
			short pChild1,
			short pChild2,
			short pChild3,
			int pDayIdxOfBooking)
		{
			RateAmmountValuesStruct rateAmount = default(RateAmmountValuesStruct);
			rateAmount.Adult = 0M;
			rateAmount.Child1 = 0M;
			rateAmount.Child2 = 0M;
			rateAmount.Child3 = 0M;
			int dayIndex = pEffectiveDate.Day - 1;
			// Day counter 0 marks the first day, the only day on which quantity extras are
			// counted.
			bool isFirstDay = pDayIdxOfBooking < 1;
			for (int rateIndex = 0; rateIndex < pRateValues.Count; ++rateIndex)
			{
				if (pRateValues[rateIndex].mMonth == pEffectiveDate.Month && pRateValues[rateIndex].mYear == pEffectiveDate.Year && (pRateValues[rateIndex].mProductTypeID <= 0 || pRateValues[rateIndex].mProductTypeID == pProductTypeID || SdhProducts.IsTypeNonAccommodation(pRateValues[rateIndex].mProductTypeID)))
				{
					short quantity = 1;
					// Non-accommodation extras with a quantity for the day count only on the first
					// day of the booking and are multiplied by that quantity. A zero quantity is
					// treated as 1 and counted every day.
					if (SdhProducts.IsNonAccommodation(pRateValues[rateIndex].mProductID))
					{
						quantity = (short)pRateValues[rateIndex].mQuantity[dayIndex];
						if (quantity != (short)0 && !isFirstDay)
							continue;
						if (quantity <= 0)
							quantity = 1;
					}
					switch (pRateValues[rateIndex].mRateType)
					{
						case (int)Enums.RateTypeConsts.perUnit:
							// The sign is +1 for the entry at pIndex and −1 for every other entry,
							// so included extras are taken out of the package price.
							rateAmount.Adult += (Decimal)(rateIndex != pIndex ? -1 : 1) * (pRateValues[rateIndex].mUnit[dayIndex] * quantity);
							continue;
						case (int)Enums.RateTypeConsts.perPerson:
							rateAmount.Adult += (Decimal)(rateIndex != pIndex ? -pAdults : pAdults) * (pRateValues[rateIndex].mAdultpp[dayIndex] * quantity);
							rateAmount.Child1 += (Decimal)(rateIndex != pIndex ? -(int)pChild1 : (int)pChild1) * (pRateValues[rateIndex].mChild1pp[dayIndex] * quantity);
							rateAmount.Child2 += (Decimal)(rateIndex != pIndex ? -(int)pChild2 : (int)pChild2) * (pRateValues[rateIndex].mChild2pp[dayIndex] * quantity);
							rateAmount.Child3 += (Decimal)(rateIndex != pIndex ? -(int)pChild3 : (int)pChild3) * (pRateValues[rateIndex].mChild3pp[dayIndex] * quantity);
							continue;
						case (int)Enums.RateTypeConsts.Sliding:
							switch (pAdults)
							{
								case 1:
									rateAmount.Adult += (Decimal)(rateIndex != pIndex ? -pAdults : pAdults) * (pRateValues[rateIndex].mAdult1[dayIndex] * quantity);
									break;
								case 2:
									rateAmount.Adult += (Decimal)(rateIndex != pIndex ? -pAdults : pAdults) * (pRateValues[rateIndex].mAdult2[dayIndex] * quantity);
									break;
								case 3:
									rateAmount.Adult += (Decimal)(rateIndex != pIndex ? -pAdults : pAdults) * (pRateValues[rateIndex].mAdult3[dayIndex] * quantity);
									break;
								case 4:
									rateAmount.Adult += (Decimal)(rateIndex != pIndex ? -pAdults : pAdults) * (pRateValues[rateIndex].mAdult4[dayIndex] * quantity);
									break;
								case 5:
									rateAmount.Adult += (Decimal)(rateIndex != pIndex ? -pAdults : pAdults) * (pRateValues[rateIndex].mAdult5[dayIndex] * quantity);
									break;
								case 6:
									rateAmount.Adult += (Decimal)(rateIndex != pIndex ? -pAdults : pAdults) * (pRateValues[rateIndex].mAdult6[dayIndex] * quantity);
									break;
								case 7:
									rateAmount.Adult += (Decimal)(rateIndex != pIndex ? -pAdults : pAdults) * (pRateValues[rateIndex].mAdult7[dayIndex] * quantity);
									break;
								case 8:
									rateAmount.Adult += (Decimal)(rateIndex != pIndex ? -pAdults : pAdults) * (pRateValues[rateIndex].mAdult8[dayIndex] * quantity);
									break;
							}
							if (pAdults >= 9)
								rateAmount.Adult += (Decimal)(rateIndex != pIndex ? -pAdults : pAdults) * (pRateValues[rateIndex].mAdult9p[dayIndex] * quantity);
							rateAmount.Child1 += (Decimal)(rateIndex != pIndex ? -(int)pChild1 : (int)pChild1) * (pRateValues[rateIndex].mChild1[dayIndex] * quantity);
							rateAmount.Child2 += (Decimal)(rateIndex != pIndex ? -(int)pChild2 : (int)pChild2) * (pRateValues[rateIndex].mChild2[dayIndex] * quantity);
							rateAmount.Child3 += (Decimal)(rateIndex != pIndex ? -(int)pChild3 : (int)pChild3) * (pRateValues[rateIndex].mChild3[dayIndex] * quantity);
							continue;
						default:
							continue;
					}
				}
			}
			// Per-guest results are divided by the head counts to give per-head prices. For a
			// per-unit package the child totals are folded into Adult. Example: unit 300, 2 adults
			// and 1 Child1, breakfast 15 per adult and 8 per child: Adult 300 − 30 = 270 and
			// Child1 −8, so the result is Adult 262.
			if (pRateValues[pIndex].mRateType != (int)Enums.RateTypeConsts.perUnit)
			{
				if (pAdults > 0)
				{
					rateAmount.Adult = rateAmount.Adult / pAdults;
				}
				if (pChild1 > 0)
				{
					rateAmount.Child1 = rateAmount.Child1 / (int)pChild1;
				}
				if (pChild2 > 0)
				{
					rateAmount.Child2 = rateAmount.Child2 / (int)pChild2;
				}
				if (pChild3 > 0)
				{
					rateAmount.Child3 = rateAmount.Child3 / (int)pChild3;
				}
			}
			else
			{
				if (pChild1 > 0)
				{
					rateAmount.Adult += rateAmount.Child1;
				}
				if(pChild2 > 0)
				{
					rateAmount.Adult += rateAmount.Child2;
				}
				if(pChild3 > 0)
				{
					rateAmount.Adult += rateAmount.Child3;
				}
			}
			return rateAmount;
		}

		/// <summary>
		/// Adds one row to mChargeTransactions by building a new list: the first row creates it,
		/// and later rows copy the existing rows and append. Casual-sale rows first have levies
		/// generated: AmountInclLevies keeps the entered amount and Amount becomes what is left
		/// after levies.
		/// </summary>
		private void addChargeTran(SdhTransaction pChargeTran, bool pIsFromCasualSaleWizard)
		{
			List<SdhTransaction> sdhTransactionList = null;
			if (mChargeTransactions == null)
			{
				mChargeTransactions = new List<SdhTransaction>();
				if (pIsFromCasualSaleWizard)
				{
					Decimal pNewAccomAmount = pChargeTran.Amount;
					pChargeTran.LevyTrans = SdhTransactionGenerate.GenerateLevyTran(ref pNewAccomAmount, pChargeTran.Quantity, pChargeTran.ReservationID, pChargeTran.ProductID, pChargeTran.DateEffective, mLevies, mTerminalID);
					pChargeTran.AmountInclLevies = pChargeTran.Amount;
					pChargeTran.Amount = pNewAccomAmount;
				}
				mChargeTransactions.Add(pChargeTran);
			}
			else if (mChargeTransactions.Count > 0)
			{
				sdhTransactionList = new List<SdhTransaction>();
				for (int index = 0; index < mChargeTransactions.Count; ++index)
					sdhTransactionList.Add(mChargeTransactions[index]);
				if (pIsFromCasualSaleWizard)
				{
					Decimal pNewAccomAmount = pChargeTran.Amount;
					pChargeTran.LevyTrans = SdhTransactionGenerate.GenerateLevyTran(ref pNewAccomAmount, pChargeTran.Quantity, pChargeTran.ReservationID, pChargeTran.ProductID, pChargeTran.DateEffective, mLevies, mTerminalID);
					pChargeTran.AmountInclLevies = pChargeTran.Amount;
					pChargeTran.Amount = pNewAccomAmount;
				}
				sdhTransactionList.Add(pChargeTran);
			}
			if (sdhTransactionList == null)
				return;
			mChargeTransactions = sdhTransactionList;
		}

		/// <summary>
		/// Splits levy rows off the amount for one product and date. pNewAccomAmount comes in as
		/// the gross amount and goes out as the amount after levies. Rate type 1 levies are
		/// deducted, rate type 3 percentage levies are added without deduction, and rate type 2
		/// percentages are treated as contained in the amount and backed out afterwards. It returns
		/// null for a zero amount, no levies, no rows, or a fixed levy already generated.
		/// </summary>
		public static List<SdhTransaction> GenerateLevyTran(
			ref Decimal pNewAccomAmount,
			int pQty,
			int pResID,
			int pProductID,
			DateTime pEffectiveDate,
			List<RateLevyInfo> pLevies,
			string mTerminalID,
			List<checkLevyGenerated> pCheckLevyGenerated = null,
			int pOriginalResIDForLevy = -1)
		{
			if (pNewAccomAmount == Decimal.Zero)
				return null;
			// Every percentage is worked out on this snapshot, so several levies do not compound.
			// Example: 100 with two 10% levies gives 10 each and leaves 80.
			Decimal newAccomAmount = pNewAccomAmount;
			List<SdhTransaction> levyTransactions = new List<SdhTransaction>();
			SdhTransaction sdhTransaction;
			bool pIsLongStay = false;
			Decimal inclusiveLevy = 0M;
			bool inclusiveLevyTaxed = false;
			if (pLevies != null && pLevies.Count > 0)
			{
				SdhProduct product = SdhProducts.GetProduct(pProductID);
				int productTypeId = product == null ? -1 : product.ProductTypeID;
				List<TaxInfo> taxInfoList = SdhTaxes.GetTaxInfos(productTypeId, pResID);
				for (int index = 0; index < pLevies.Count; ++index)
				{
					// Accom-only levies skip non-accommodation products, and inactive levies are
					// ignored.
					if ((!SdhProducts.IsTypeNonAccommodation(productTypeId) || !pLevies[index].mLevyInfo.mAccomOnly)
					    && pLevies[index].mLevyInfo.mIsActive)
					{
						sdhTransaction = new SdhTransaction(Enums.TransactionTypes.Income);
						Decimal amount;
						// A negative amount produces no levy rows.
						if (newAccomAmount >= Decimal.Zero)
						{
							if (!pLevies[index].mLevyInfo.mAccomOnly || !SdhProducts.IsTypeNonAccommodation(productTypeId))
							{
								amount = (Decimal)pLevies[index].mLevyInfo.mAmount;
								int mLevyRateType = pLevies[index].mLevyRateType;
								switch (mLevyRateType)
								{
									case 1:
										if (pLevies[index].mLevyInfo.mAmountType == Enums.LevyAmountTypes.Percentage)
										{
											amount = newAccomAmount * amount / 100m;
											sdhTransaction.Quantity = 1;
											pNewAccomAmount -= amount;
										}
										else
										{
											// A fixed levy is charged once per product and date. A
											// match in pCheckLevyGenerated, or an uncancelled levy
											// transaction for the reservation on that date (the
											// original reservation when given), makes the whole
											// method return null and drops any levy rows already
											// built in this call.
											if (pCheckLevyGenerated != null && pCheckLevyGenerated.Count > 0)
											{
												foreach (checkLevyGenerated levyGenerated in pCheckLevyGenerated)
												{
													if (levyGenerated.ProdID == pProductID && levyGenerated.DateTime == pEffectiveDate)
														return null;
												}
											}
											if (pResID > 0 && Utils.CountRows("SdTransactions", pEffectiveDate, " WHERE LevyID IS NOT NULL AND Cancel_TransactionID IS NULL AND TransferedFrom_ReservationID=" + (pOriginalResIDForLevy > 0 ? (object) pOriginalResIDForLevy : (object) pResID) + " AND DateEffective=@DateEff", "@DateEff") > 0)
												return null;
											// The fixed amount is shared across the quantity: a
											// levy of 20 on quantity 2 lowers the unit amount by
											// 10. A quantity of 0 is treated as 1.
											pNewAccomAmount -= amount/(pQty > 0 ? pQty : 1);
										}
										// A negative levy amount is skipped.
										if (!(amount >= Decimal.Zero))
											continue;
										sdhTransaction = new SdhTransaction(Enums.TransactionTypes.Income);
										sdhTransaction.ProductID = -1;
										sdhTransaction.Amount = amount;
										sdhTransaction.DateEffective = pEffectiveDate;
										sdhTransaction.LevyID = pLevies[index].mLevyInfo.mLevyID;
										sdhTransaction.Comments = pLevies[index].mLevyInfo.mDescription + " (" + (product == null ? "" : product.Name) + ")";
										sdhTransaction.Quantity = 1;
										sdhTransaction.ReservationID = pResID;
										sdhTransaction.TerminalID = mTerminalID;
										List<TaxInfo> mTaxes1 = pLevies[index].mTaxes;
										// Only the levy's first tax is applied, and only when it
										// is active.
										if (mTaxes1 != null && mTaxes1.Count > 0 && mTaxes1[0].mIsActive)
										{
											string pTaxLabel = sdhTransaction.TaxLabel;
											sdhTransaction.Tax1ID = mTaxes1[0].mTaxID;
											sdhTransaction.Tax1 = SdhTransaction.CalcTax(amount, mTaxes1[0].mTaxID, sdhTransaction.RateNameID, out pIsLongStay, ref pTaxLabel, sdhTransaction.Quantity);
											sdhTransaction.Tax1Perc = mTaxes1[0].mPercentage;
											sdhTransaction.IsLongStay = pIsLongStay;
											sdhTransaction.TaxLabel = pTaxLabel;
										}
										levyTransactions.Add(sdhTransaction);
										continue;
									case 2:
										if (pLevies[index].mLevyInfo.mAmountType == Enums.LevyAmountTypes.Percentage)
										{
											// Rate type 2 percentages are only summed here, and
											// their rows are built after the loop. A fixed rate
											// type 2 levy produces nothing.
											inclusiveLevy += (Decimal)pLevies[index].mLevyInfo.mAmount;
											if (!inclusiveLevyTaxed)
											{
												List<TaxInfo> mTaxes2 = pLevies[index].mTaxes;
												if (mTaxes2 != null && mTaxes2.Count > 0 && mTaxes2[0].mIsActive)
													inclusiveLevyTaxed = true;
											}
										}
										else
											amount = 0M;
										continue;
									case 3:
										break;
									default:
										continue;
								}
								// Rate type 3 reaches this point. A percentage is taken from the
								// snapshot, but pNewAccomAmount is not reduced and no terminal is
								// stamped on the row.
								if (pLevies[index].mLevyInfo.mAmountType == Enums.LevyAmountTypes.Percentage)
								{
									amount = newAccomAmount * amount / 100m;
									sdhTransaction.Quantity = 1;
								}
								if (amount >= Decimal.Zero)
								{
									sdhTransaction = new SdhTransaction(Enums.TransactionTypes.Income);
									sdhTransaction.ProductID = -1;
									sdhTransaction.Amount = amount;
									sdhTransaction.DateEffective = pEffectiveDate;
									sdhTransaction.LevyID = pLevies[index].mLevyInfo.mLevyID;
									sdhTransaction.Comments = pLevies[index].mLevyInfo.mDescription + " (" + (product == null ? "" : product.Name) + ")";
									sdhTransaction.Quantity = 1;
									sdhTransaction.ReservationID = pResID;
									List<TaxInfo> mTaxes = pLevies[index].mTaxes;
									if (mTaxes != null && mTaxes.Count > 0 && mTaxes[0].mIsActive)
									{
										string pTaxLabel = sdhTransaction.TaxLabel;
										sdhTransaction.Tax1ID = mTaxes[0].mTaxID;
										sdhTransaction.Tax1 = SdhTransaction.CalcTax(amount, mTaxes[0].mTaxID, sdhTransaction.RateNameID, out pIsLongStay, ref pTaxLabel, sdhTransaction.Quantity);
										sdhTransaction.Tax1Perc = mTaxes[0].mPercentage;
										sdhTransaction.IsLongStay = pIsLongStay;
										sdhTransaction.TaxLabel = pTaxLabel;
									}
									levyTransactions.Add(sdhTransaction);
									continue;
								}
								continue;
							}
							continue;
						}
						continue;
					}
				}
				// The inclusive pass runs only when the first levy in the list has rate type 2. It
				// builds a row, as a percentage of the net amount, for every active applicable
				// levy, whatever that levy's rate type.
				if (pLevies[0].mLevyRateType == 2)
				{
					// Backs tax and levies out of the gross amount. Example without taxed levies:
					// gross 115, tax 10 and levy 5 give 115 × 15 / 115 = 15, so the net is 100.
					// With a taxed levy, the tax is backed out first through CalcTax and the levy
					// from what remains.
					Decimal netAccomAmount = newAccomAmount;
					Decimal taxPercentage = taxInfoList == null || taxInfoList.Count == 0 ? Decimal.Zero : (Decimal) taxInfoList[0].mPercentage;
					if (inclusiveLevyTaxed)
					{
						Decimal includedTax = SdhTransaction.CalcTax(newAccomAmount, taxPercentage);
						Decimal includedLevy = SdhTransaction.CalcTax(newAccomAmount - includedTax, inclusiveLevy);
						netAccomAmount = newAccomAmount - (includedTax + includedLevy);
					}
					else
						netAccomAmount = newAccomAmount - newAccomAmount * Convert.ToDecimal(taxPercentage + inclusiveLevy) / Convert.ToDecimal(taxPercentage + inclusiveLevy + 100M);
					// The returned amount is the net plus its own tax, so only the levies are
					// removed. In the example, 100 + 10 gives 110.
					if (taxInfoList != null && taxInfoList.Count > 0)
						pNewAccomAmount = netAccomAmount + netAccomAmount / 100M * Convert.ToDecimal(taxInfoList[0].mPercentage);
					else
						pNewAccomAmount = netAccomAmount;
					for (int index = 0; index < pLevies.Count; ++index)
					{
						if ((!SdhProducts.IsTypeNonAccommodation(productTypeId) || !pLevies[index].mLevyInfo.mAccomOnly)
						    && pLevies[index].mLevyInfo.mIsActive)
						{
							// Example: a net of 100 and a 5% levy give a levy row of 5.
							inclusiveLevy = netAccomAmount * (Decimal)pLevies[index].mLevyInfo.mAmount / 100;
							if (inclusiveLevy >= Decimal.Zero)
							{
								sdhTransaction = new SdhTransaction(Enums.TransactionTypes.Income);
								sdhTransaction.ProductID = -1;
								sdhTransaction.Amount = inclusiveLevy;
								sdhTransaction.DateEffective = pEffectiveDate;
								sdhTransaction.LevyID = pLevies[index].mLevyInfo.mLevyID;
								sdhTransaction.Comments = pLevies[index].mLevyInfo.mDescription + " (" + (product == null ? "" : product.Name) + ")";
								sdhTransaction.Quantity = 1;
								sdhTransaction.ReservationID = pResID;
								List<TaxInfo> mTaxes = pLevies[index].mTaxes;
								if (mTaxes != null && mTaxes.Count > 0 && mTaxes[0].mIsActive)
								{
									sdhTransaction.Tax1ID = mTaxes[0].mTaxID;
									// For a taxed inclusive levy the tax is added into Amount: 5
									// at 10% gives Tax1 0.5 and Amount 5.5.
									if (inclusiveLevyTaxed)
									{
										sdhTransaction.Tax1 = sdhTransaction.Amount*(Decimal) (mTaxes[0].mPercentage/100.0);
										sdhTransaction.Amount += sdhTransaction.Tax1;
										sdhTransaction.Tax1Perc = mTaxes[0].mPercentage;
										sdhTransaction.IsLongStay = false;
									}
									else
									{
										string pTaxLabel = sdhTransaction.TaxLabel;
										sdhTransaction.Tax1 = SdhTransaction.CalcTax(inclusiveLevy, mTaxes[0].mTaxID, sdhTransaction.RateNameID, out pIsLongStay, ref pTaxLabel, sdhTransaction.Quantity);
										sdhTransaction.Tax1Perc = mTaxes[0].mPercentage;
										sdhTransaction.IsLongStay = pIsLongStay;
										sdhTransaction.TaxLabel = pTaxLabel;
									}
								}
								levyTransactions.Add(sdhTransaction);
							}
						}
					}
				}
				if (levyTransactions.Count > 0)
				{
					// Returns a new list holding the generated rows.
					List<SdhTransaction> result = new List<SdhTransaction>();
					for (int index = 0; index < levyTransactions.Count; ++index)
						result.Add(levyTransactions[index]);
					return result;
				}
			}
			return null;
		}

		/// <summary>
		/// Forwards with pIsPackage true. Calls ending in a TranPaxNumbers or null resolve to this
		/// overload, and calls ending in two booleans resolve to the other. So month-rate rows
		/// always request package fields, and addTran then sets them only for package rate names.
		/// </summary>
		private void addTran(bool pIsAccom, Decimal pTmpAmount, short pQty, int pProductID, int pRateNameID, DateTime pEffectiveDate, Enums.GuestTypes pTypeOfGuest, int pReservationID, bool pIsFromCasualSalesWizard, TranPaxNumbers pPaxAmounts = null)
		{
			addTran(pIsAccom, pTmpAmount, pQty, pProductID, pRateNameID, pEffectiveDate, pTypeOfGuest, pReservationID, true, pIsFromCasualSalesWizard, pPaxAmounts);
		}

		/// <summary>
		/// Builds one income row for a product and adds it through addChargeTran. The row gets the
		/// product's first active tax, worked out for pQty, but no account or reservation; the
		/// private genTrans sets those later. pReservationID only selects the tax infos and the
		/// levy record.
		/// </summary>
		private void addTran(
			bool pIsAccom,
			Decimal pTmpAmount,
			short pQty,
			int pProductID,
			int pRateNameID,
			DateTime pEffectiveDate,
			Enums.GuestTypes pTypeOfGuest,
			int pReservationID,
			bool pIsPackage,
			bool pIsFromCasualSalesWizard,
			TranPaxNumbers pPaxAmounts = null)
		{
			if (pProductID <= 0)
				return;
			int newTaxID = -1;
			Decimal taxAmount = 0M;
			double newTaxPerc = 0.0;
			bool pIsLongStay = false;
			if (mLevyTrans != null)
				mCheckLevyGenerated.Add(new checkLevyGenerated(){ResID = mOriginalResIDForLevy > 0 ? mOriginalResIDForLevy : pReservationID, DateTime = pEffectiveDate, ProdID = pProductID});
			// Cleared after first use, so later rows of the same date record their own
			// reservation.
			mOriginalResIDForLevy = -1;
			SdhProduct product = SdhProducts.GetProduct(pProductID);
			List<TaxInfo> taxInfoList = SdhTaxes.GetTaxInfos(product.ProductTypeID, pReservationID);
			string pTaxLabel = "";
			if (taxInfoList != null && taxInfoList.Count > 0 && taxInfoList[0].mIsActive)
			{
				newTaxID = taxInfoList[0].mTaxID;
				taxAmount = SdhTransaction.CalcTax(pTmpAmount, taxInfoList[0].mTaxID, pProductID, pRateNameID, pEffectiveDate, out pIsLongStay, ref pTaxLabel, pQty);
				newTaxPerc = pIsLongStay ? taxInfoList[0].mRulePercentage : taxInfoList[0].mPercentage;
			}
			SdhTransaction mLevyTran = new SdhTransaction(Enums.TransactionTypes.Income);
			mLevyTran.ProductID = pProductID;
			mLevyTran.Comments = product.Description;
			mLevyTran.DateEffective = pEffectiveDate;
			mLevyTran.Quantity = pQty;
			mLevyTran.Amount = pTmpAmount;
			mLevyTran.Tax1 = taxAmount;
			mLevyTran.Tax1ID = newTaxID;
			mLevyTran.Tax1Perc = newTaxPerc;
			mLevyTran.TaxLabel = pTaxLabel;
			mLevyTran.IsLongStay = pIsLongStay;
			mLevyTran.LevyID = -1;
			mLevyTran.RateNameID = pRateNameID;
			// Terminal stamping depends on pIsAccom: other rows take the POS terminal and
			// accommodation rows take the instance terminal.
			if (!pIsAccom && !string.IsNullOrEmpty(mPOSTerminalID))
				mLevyTran.POSTerminalID = mPOSTerminalID;
			if (pIsAccom && !string.IsNullOrEmpty(mTerminalID))
				mLevyTran.TerminalID = mTerminalID;
			mLevyTran.Adults = 0;
			mLevyTran.Child1 = 0;
			mLevyTran.Child2 = 0;
			mLevyTran.Child3 = 0;
			// Unit rows store −2 in Adults instead of a head count. Guest rows store the real
			// counts from pPaxAmounts when the quantity was multiplied, and the quantity
			// otherwise.
			switch (pTypeOfGuest)
			{
				case Enums.GuestTypes.Unit:
					mLevyTran.Adults = -2;
					break;
				case Enums.GuestTypes.Adults:
					mLevyTran.Adults = pPaxAmounts != null ? pPaxAmounts.Adult : pQty;
					break;
				case Enums.GuestTypes.Child1:
					mLevyTran.Child1 = pPaxAmounts != null ? (short) pPaxAmounts.Child1 : pQty;
					break;
				case Enums.GuestTypes.Child2:
					mLevyTran.Child2 = pPaxAmounts != null ? (short) pPaxAmounts.Child2 : pQty;
					break;
				case Enums.GuestTypes.Child3:
					mLevyTran.Child3 = pPaxAmounts != null ? (short) pPaxAmounts.Child3 : pQty;
					break;
			}
			// Package fields are set only when they are requested and the rate name is a package;
			// RateNameID was already set either way.
			if (pIsPackage && SdhRateNames.IsPackage(pRateNameID))
			{
				mLevyTran.PackageID = pRateNameID;
				mLevyTran.CategoryID = product.ProductTypeID;
			}
			else
				mLevyTran.RateNameID = pRateNameID;
			addChargeTran(mLevyTran, pIsFromCasualSalesWizard);
		}

		/// <summary>
		/// Rate total of a reservation at the real-time rate name of its other account, summing
		/// every row without deposit filtering.
		/// </summary>
		public Decimal GetReservationRealTimeRateAmount(SdhReservation pRes)
		{
			return GetRateAmount(pRes, GarletorAccount.GetRealTimeRateNameID(pRes.OtherAccID), false);
		}

		/// <summary>
		/// Recalculates and saves a reservation's deposit. A non-conference member of a group whose
		/// master pays is replaced by the master; the ref parameter is reassigned, so the caller
		/// gets the master back. Single reservations use GetRateAmount with deposit filtering,
		/// while conferences and paying masters sum the priced stays of all members. Finally the
		/// other members' deposits are reset.
		/// </summary>
		public ReservationDepositValues UpdateReservationDeposit(ref SdhReservation pRes, int pActiveUserID)
		{
			Decimal rateAmount = 0M;
			if (!pRes.IsConference && pRes.GroupReservationFolio > 0 && pRes.ChargeMaster && pRes.ReservationID != pRes.GroupReservationFolio)
			{
				pRes = new SdhReservation(pRes.GroupReservationFolio);
			}
			if (!pRes.IsConference && (pRes.GroupReservationFolio <= 0 || !pRes.ChargeMaster))
			{
				rateAmount = GetRateAmount(pRes, pRes.RateNameID, true);
			}
			else
			{
				ChargeInfo chargeInfo;
				chargeInfo = default(ChargeInfo);
				// Each member is priced date by date with a counter from 0 and charged to pRes.
				// mTrans is cleared once, so it gathers the rows of all members. Per-day
				// ReservationRates are not used on this path.
				int pCounter = 0;
				mTrans = null;
				foreach (ReserInfo reserInfo in getGroupResers(pRes))
				{
					chargeInfo.Original_ReservationID = reserInfo.ReservationID;
					chargeInfo.ProductID = reserInfo.ProductID;
					chargeInfo.RateNameID = reserInfo.RateNameID;
					chargeInfo.Adults = reserInfo.Adults;
					chargeInfo.Child1 = reserInfo.Child1;
					chargeInfo.Child2 = reserInfo.Child2;
					chargeInfo.Child3 = reserInfo.Child3;
					chargeInfo.ConfResID = reserInfo.ConfResID;
					chargeInfo.CustomRateID = reserInfo.CustomRateID;
					chargeInfo.DateArrival = reserInfo.DateArrival;
					chargeInfo.DateDeparture = reserInfo.DateDeparture;
					chargeInfo.IsConfRoom = reserInfo.IsConfRoom;
					chargeInfo.IsTempStorage = reserInfo.IsTempStorage;
					chargeInfo.DoSave = false;
					chargeInfo.IsQuote = false;
					chargeInfo.ReservationRates = reserInfo.ReservationRates;
					chargeInfo.ForceLongStayRule = pRes.ForceLongStayRule;
					chargeInfo.ChargeTo_AccountID = pRes.AgentID;
					chargeInfo.ChargeTo_ReservationID = pRes.ReservationID;
					pCounter = 0;
					List<DateTime> dates = GarletorCache.GetDates(chargeInfo.DateArrival, chargeInfo.DateDeparture, chargeInfo.IsConfRoom);
					if (dates != null)
					{
						for (int i = 0; i < dates.Count; i++)
						{
							genTrans(chargeInfo, dates[i], true, pCounter);
							pCounter++;
						}
					}
				}
				if (mTrans != null)
				{
					for (int j = 0; j < mTrans.Count; j++)
					{
						if (includeToDeposit(pRes.IsConference, mTrans[j]))
						{
							// Rows are per unit here, so each is multiplied by its Quantity.
							rateAmount += mTrans[j].Amount * mTrans[j].Quantity;
						}
					}
					// When the venue deducts commission, the account's percentage is taken off.
					// Example: 1000 at 10% leaves 900.
					if (GarletorCache.ActiveVenue.DepositLessComm)
					{
						double commPercentage = SdhAccountRates.GetCommPercentage(pRes.OtherAccID, pRes.RateNameID);
						if (commPercentage > 0.0)
						{
							double commissionAmount = (float)rateAmount * commPercentage / 100.0;
							rateAmount += new Decimal(commissionAmount) * Decimal.MinusOne;
						}
					}
				}
			}
			// Date and percentage are set before the amount because the amount uses the
			// percentage. Example: 25% of 900 gives 225, and Save then stores all three.
			pRes.DepositDate = getDepositDate(pRes);
			pRes.DepositPercentage = SdhReservation.GetDepositPerc(pRes);
			pRes.DepositAmount = (Decimal)(pRes.DepositPercentage / 100f) * rateAmount;
			pRes.Save(pActiveUserID);
			if (!pRes.IsConference && pRes.GroupReservationFolio > 0 && pRes.ChargeMaster)
			{
				resetGroupDepositValues(pRes.GroupReservationFolio);
			}
			return new ReservationDepositValues()
			{
				ReservationID = pRes.ReservationID,
				DepositAmount = pRes.DepositAmount,
				DepositDate = pRes.DepositDate,
				DepositPercentage = pRes.DepositPercentage,
				VenueID = pRes.VenueID
			};
		}

		/// <summary>
		/// Sets every other reservation of the group to a deposit of 0, today's date and the
		/// venue's default percentage; the master itself is excluded. Failures are wrapped.
		/// </summary>
		private void resetGroupDepositValues(int pMasterResID)
		{
			string sql = "UPDATE SdReservations SET DepositAmount=@DepositAmount, DepositDate=@DepositDate, DepositPercentage=@DepositPercentage WHERE ReservationID<>" + (object) pMasterResID + " AND Group_ReservationID=" + (object)pMasterResID;
			try
			{
				using (DatabaseInterface.IDatabase database = DatabaseHandler.GetDatabaseHandler())
				{
					database.CreateCommand(sql);
					database.AddParameter("@DepositAmount", DbType.Decimal, 0, ParameterDirection.Input);
					database.AddParameter("@DepositDate", DbType.DateTime, DateTime.Today.Date, ParameterDirection.Input);
					database.AddParameter("@DepositPercentage", DbType.Double, GarletorCache.ActiveVenue.DepositPercentage, ParameterDirection.Input);
					database.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Could not update the deposit details", ex);
			}
		}

		/// <summary>
		/// Decides whether a row counts toward a deposit. Payments never count. Expenses count only
		/// when DepositLessComm is on and the expense type is 2. Under ConfDepositAccomConfOnly,
		/// conference rows without a product or with a non-accommodation product are dropped. Under
		/// DepositAccomOnly, other rows without an accommodation product are dropped.
		/// </summary>
		private bool includeToDeposit(bool pIsConference, SdhTransaction pTran)
		{
			if (pTran.PaymentTypeID > 0)
				return false;
			if (pTran.ExpenseTypeID > 0)
			{
				if (!GarletorCache.ActiveVenue.DepositLessComm)
					return false;
				return pTran.ExpenseTypeID == 2;
			}
			if (pIsConference)
			{
				if (GarletorCache.ActiveVenue.ConfDepositAccomConfOnly && (pTran.ProductID <= 0 || SdhProducts.IsNonAccommodation(pTran.ProductID)))
					return false;
			}
			else if (GarletorCache.ActiveVenue.DepositAccomOnly && (pTran.ProductID <= 0 || !SdhProducts.IsAccommodation(pTran.ProductID)))
				return false;
			return true;
		}

		/// <summary>
		/// Works out the deposit due date. For conferences, a non-positive ConfDepositDue counts
		/// from arrival (−7 gives a week before) and a positive one from creation. Otherwise
		/// DepositDateType 0 counts from arrival, 1 from creation, and 2 from the first
		/// accommodation transaction date unless that date is today. Any other type keeps the SQL
		/// minimum date, which none of the checks below change.
		/// </summary>
		private DateTime getDepositDate(SdhReservation pRes)
		{
			DateTime depositDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			if (pRes.IsConference)
			{
				if (GarletorCache.ActiveVenue.ConfDepositDue <= 0)
					depositDate = pRes.DateArrival.AddDays((double)GarletorCache.ActiveVenue.ConfDepositDue);
				else
					depositDate = pRes.DateCreated.AddDays((double)GarletorCache.ActiveVenue.ConfDepositDue);
			}
			else if (GarletorCache.ActiveVenue.DepositDateType == 0)
				depositDate = pRes.DateArrival.AddDays((double)GarletorCache.ActiveVenue.DepositDue);
			else if (GarletorCache.ActiveVenue.DepositDateType == 1)
				depositDate = pRes.DateCreated.AddDays((double)GarletorCache.ActiveVenue.DepositDue);
			else if (GarletorCache.ActiveVenue.DepositDateType == 2)
			{
				depositDate = SdhTransaction.GetFirstAccomTranDate(pRes.ReservationID, pRes.ProductID);
				if (depositDate != DateTime.Today)
					depositDate = depositDate.AddDays(GarletorCache.ActiveVenue.DepositDue);
			}
			// A due date on or after departure falls back to arrival, and dates outside the SQL
			// range become today.
			if (depositDate >= pRes.DateDeparture)
				depositDate = pRes.DateArrival;
			if (depositDate > System.Data.SqlTypes.SqlDateTime.MaxValue.Value)
				depositDate = DateTime.Today;
			if (depositDate < System.Data.SqlTypes.SqlDateTime.MinValue.Value)
				depositDate = DateTime.Today;
			return depositDate;
		}

		/// <summary>
		/// Returns the reservation's RateTotal, or the sum over its whole group when it is the
		/// group master with ChargeMaster set. Only active reservations of the active venue that
		/// are not no-shows count; no row returns 0.
		/// </summary>
		public static Decimal GetGroupRateAmount(int pReservationID)
		{
			string sql;
			Decimal groupRateAmount = 0M;
			try
			{
				sql = "SELECT CASE WHEN(SdReservations.ReservationID=SdReservations.Group_ReservationID AND SdReservations.Group_ReservationID IS NOT NULL AND SdReservations.ChargeMaster = " +
				      DatabaseHandler.SQLBoolean(true) + ") THEN (SELECT SUM(tmpR.RateTotal) FROM SdReservations AS tmpR WHERE tmpR.Group_ReservationID=SdReservations.Group_ReservationID) ELSE (SdReservations.RateTotal) end AS RateAmount FROM SdReservations WHERE ReservationID=" +
				      pReservationID.ToString() + " AND NoShow=" + DatabaseHandler.SQLBoolean(false) + " AND SdReservations.VenueID=" +
				      GarletorCache.ActiveVenue.VenueID.ToString() + " AND IsActive=" + DatabaseHandler.SQLBoolean(true);
				using (DatabaseInterface.IDatabase database = DatabaseHandler.GetDatabaseHandler())
				{
					database.CreateCommand(sql);
					using (DbDataReader reader = database.ExecuteReader())
					{
						if (reader.Read())
							groupRateAmount = database.SQLGetDecimal(reader, 0);
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Could not load group reservation rate amount...", ex);
			}
			return groupRateAmount;
		}

		public Decimal GetReservationRateAmount(SdhReservation pRes)
		{
			return GetRateAmount(pRes, pRes.RateNameID, false);
		}

		/// <summary>
		/// Prices a reservation's stay without saving and sums Amount × Quantity. With pDeposit
		/// set, only rows that pass includeToDeposit count, and commission is taken off when the
		/// venue asks for it. A null reservation gives 0.
		/// </summary>
		private Decimal GetRateAmount(SdhReservation pRes, int pRateNameID, bool pDeposit)
		{
			mTrans = null;
			int pCounter = 0;
			Decimal rateAmount = 0M;
			SdhTransaction sdhTransaction = new SdhTransaction(Enums.TransactionTypes.Income);
			if (pRes == null)
				return rateAmount;
			ChargeInfo chargeInfo;
			chargeInfo = default(ChargeInfo);
			chargeInfo.RateNameID = pRateNameID;
			chargeInfo.ChargeTo_AccountID = pRes.AgentID;
			chargeInfo.ChargeTo_ReservationID = pRes.ReservationID;
			chargeInfo.Original_ReservationID = pRes.ReservationID;
			chargeInfo.ProductID = pRes.ProductID;
			chargeInfo.Adults = pRes.Adults;
			chargeInfo.Child1 = pRes.Child1;
			chargeInfo.Child2 = pRes.Child2;
			chargeInfo.Child3 = pRes.Child3;
			chargeInfo.ConfResID = pRes.ConfResID;
			chargeInfo.CustomRateID = pRes.CustomRateID;
			chargeInfo.DateArrival = pRes.DateArrival;
			chargeInfo.DateDeparture = pRes.DateDeparture;
			chargeInfo.IsConfRoom = pRes.IsConfRoom;
			chargeInfo.IsTempStorage = pRes.IsTempStorage;
			chargeInfo.DoSave = false;
			chargeInfo.IsQuote = false;
			chargeInfo.ForceLongStayRule = pRes.ForceLongStayRule;
			chargeInfo.ReservationRates = pRes.ReservationRates;
			// Per-day rows are priced one by one with a counter that runs across all rows and does
			// not restart per rate name as it does in genTrans. An empty but non-null list takes
			// this branch and prices nothing.
			if(pRes.ReservationRates != null)
			{
				foreach(ReservationRates reservationRates in pRes.ReservationRates)
				{
					chargeInfo.RateNameID = reservationRates.RateNameID;
					chargeInfo.CustomRateID = reservationRates.CustomRateID;
					chargeInfo.DateArrival = reservationRates.Date;
					chargeInfo.DateDeparture = reservationRates.Date;
					chargeInfo.Adults = Convert.ToInt16(reservationRates.Adults);
					chargeInfo.Child1 = Convert.ToInt16(reservationRates.Child1);
					chargeInfo.Child2 = Convert.ToInt16(reservationRates.Child2);
					chargeInfo.Child3 = Convert.ToInt16(reservationRates.Child3);
					genTrans(chargeInfo, chargeInfo.DateArrival, true, pCounter);
					pCounter++;
				}
			}
			else
			{
				List<DateTime> dates = GarletorCache.GetDates(chargeInfo.DateArrival, chargeInfo.DateDeparture, chargeInfo.IsConfRoom);

				if (dates == null) return rateAmount;

				for (int i = 0; i < dates.Count; i++)
				{
					genTrans(chargeInfo, dates[i], true, pCounter);
					pCounter++;
				}
			}
			
			if (mTrans != null)
			{
				for (int i = 0; i < mTrans.Count; i++)
				{
					if (!pDeposit || includeToDeposit(pRes.IsConference, mTrans[i]))
						rateAmount = rateAmount + mTrans[i].Amount * mTrans[i].Quantity;
				}
				if (pDeposit && GarletorCache.ActiveVenue.DepositLessComm)
				{
					double commPercentage = SdhAccountRates.GetCommPercentage(pRes.OtherAccID, pRes.RateNameID);
					if (commPercentage > 0.0)
						rateAmount = rateAmount + new Decimal((float)rateAmount * commPercentage / 100.0) * Decimal.MinusOne;
				}
			}
			return rateAmount;
		}

		/// <summary>
		/// Loads the members of a conference (by Conf_ReservationID) or of a group (by
		/// Group_ReservationID), active ones only. Each member gets its per-day rates, and the
		/// venue default rate name when it has none. A reservation that is neither returns an empty
		/// list, and load failures are wrapped.
		/// </summary>
		private List<ReserInfo> getGroupResers(SdhReservation pRes)
		{
			ReserInfo reserInfo;
			List<ReserInfo> reserInfoList = new List<ReserInfo>();
			if (!pRes.IsConference && pRes.GroupReservationFolio <= 0)
				return reserInfoList;
			try
			{
				// The column order must match the ordinal reads below, for example ReservationID
				// at ordinal 11 and ChargeMaster at 16.
				string sql = "SELECT ProductID,RateNameID,Adults,Child1,Child2,Child3,Conf_ReservationID,CustomRateID,DateArrival,DateDepart,IsConfRoom,ReservationID,Agent_AccountID,Is24Hours,IsConference,TempStorage,ChargeMaster FROM SdReservations WHERE IsActive=" +
				             DatabaseHandler.SQLBoolean(true);
				if (pRes.IsConference)
					sql = sql + " AND Conf_ReservationID=" + (object)pRes.ConfResID;
				else
					sql = sql + " AND Group_ReservationID=" + (object)pRes.GroupReservationFolio;
				using (DatabaseInterface.IDatabase database = DatabaseHandler.GetDatabaseHandler())
				{
					database.CreateCommand(sql);
					using (DbDataReader reader = database.ExecuteReader())
					{
						while (reader.Read())
						{
							reserInfo = new ReserInfo();
							reserInfo.ProductID = database.SQLGetId(reader, 0);
							reserInfo.RateNameID = database.SQLGetId(reader, 1);
							reserInfo.Adults = reader.GetInt16(2);
							reserInfo.Child1 = reader.GetInt16(3);
							reserInfo.Child2 = reader.GetInt16(4);
							reserInfo.Child3 = reader.GetInt16(5);
							reserInfo.ConfResID = database.SQLGetId(reader, 6);
							reserInfo.CustomRateID = database.SQLGetId(reader, 7);
							reserInfo.DateArrival = reader.GetDateTime(8);
							reserInfo.DateDeparture = reader.GetDateTime(9);
							reserInfo.IsConfRoom = reader.GetBoolean(10);
							reserInfo.ReservationID = database.SQLGetId(reader, 11);
							reserInfo.AgentID = database.SQLGetId(reader, 12);
							reserInfo.Is24Hours = reader.GetBoolean(13);
							reserInfo.IsConference = reader.GetBoolean(14);
							reserInfo.IsTempStorage = reader.GetBoolean(15);
							reserInfo.ChargeMaster = reader.GetBoolean(16);
							if (reserInfo.RateNameID <= 0)
								reserInfo.RateNameID = GarletorCache.ActiveVenue.DefaultReservationRateNameID;
							reserInfo.ReservationRates = ReservationRates.LoadReservationRates(reserInfo.ReservationID);
							reserInfoList.Add(reserInfo);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Could not load the reservation details", ex);
			}
			return reserInfoList;
		}

		/// <summary>
		/// Real guest counts of a booking. They are attached to rows whose quantity was multiplied
		/// by an extra's daily quantity, so addTran stores head counts instead of that product.
		/// </summary>
		public class TranPaxNumbers
		{
			public short Adult;
			public short Child1;
			public short Child2;
			public short Child3;
		}

		/// <summary>
		/// A product and date already charged. GenerateLevyTran matches only on ProdID and
		/// DateTime, not on ResID.
		/// </summary>
		public struct checkLevyGenerated
		{
			public int ResID;
			public DateTime DateTime;
			public int ProdID;
		}
	}
}
