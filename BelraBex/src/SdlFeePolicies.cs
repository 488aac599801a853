/*
 * Builds fee policies by combining the local SdlFeePolicies table, which supplies only Code and
 * Name, with per-venue details held by the PMS2WEB service. Those details are exchanged as
 * BinaryFormatter bytes of a List of LANREVO.SdlFeePolicies. LoadAll reads the local rows with
 * blank details, then overlays remote entries that share the same Code. SaveVenueFeePolicies and
 * UploadVenueFeePolicies go the other way: they map each policy with Map, serialize the list and
 * hand the bytes to the service. Save and SaveAll instead write the details back to the local
 * table one row at a time. FeePoliciesBinder limits what the deserializer in LoadAll will accept.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace BelraBex
{
	#region Fee Policies 
	/// <summary>
	/// FeePolicyName - Fee Policies Name 
	/// ChargeFrequency - Charge Fequency (Charges are Applicable,Free for prepaid,Free for postpaid,Free for both)
	/// Type - Inclusive is included the prepaid amount, Exclusive is charged seperately IncludeOnCheckin,IncludeOnCheckout,Never . Only valid if ChargeFrequency is applicable 
	/// Condition - IncludeOnCheckin,IncludeOnCheckout,Never . Only valid if ChargeFrequency is applicable 
	/// Amount - Amount is charged if ChargeFrequency is applicable 
	/// </summary>
	public class SdlFeePolicies
	{
		#region Properties
		public int VenueID { get; set; }
		public int ChannelPropertyID { get; set; }
		/// <summary>
		/// Starts at -1 so a newly built policy fails Save's Code check until a real code is
		/// assigned.
		/// </summary>
		private int mCode = -1;
		public int Code
		{
			get { return mCode; }
			set { mCode = value; }
		}

		private string mName = string.Empty;
		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

		private string mChargeFrequency = string.Empty;
		public string ChargeFrequency
		{
			get { return mChargeFrequency; }
			set { mChargeFrequency = value; }
		}

		private string mType = string.Empty;
		public string Type
		{
			get { return mType; }
			set { mType = value; }
		}

		private string mCondition = string.Empty;
		public string Condition
		{
			get { return mCondition; }
			set { mCondition = value; }
		}

		//Money type
		private decimal mAmount;
		public decimal Amount
		{
			get { return mAmount; }
			set { mAmount = value; }
		}

		public string PolicyType
		{
			get { return mPolicyType; }
			set { mPolicyType = value; }
		}

		public string Coverage
		{
			get { return mCoverage; }
			set { mCoverage = value; }
		}

		public string Reserve
		{
			get { return mReserve; }
			set { mReserve = value; }
		}

		public string AmountType { get; set; }
		public string Unit { get; set; }
		#endregion

		#region Variables
		private string mPolicyType = string.Empty;
		private string mCoverage = string.Empty;
		private string mReserve = string.Empty;
		#endregion

		#region Constructor
		public SdlFeePolicies() { }
		#endregion

		#region Methods

		/// <summary>
		/// Needs SdlCache.ActiveVenue to be set, because the remote lookup uses its VenueID.
		/// VenueID and ChannelPropertyID on the returned items are never assigned and stay 0.
		/// </summary>
		public static List<SdlFeePolicies> LoadAll(int pChannelPropertyID)
		{
			List<SdlFeePolicies> lFeePoliciesList = new List<SdlFeePolicies>();
			try
			{
				// Only Code and Name come from the table; every other field is filled in by the
				// remote lookup or left blank.
				string lquery = "SELECT Code,Name FROM SdlFeePolicies (NOLOCK)";

				using (IDatabase idb = DatabaseHandler.GetDatabaseHandler(""))
				{
					idb.CreateCommand(lquery);

					using (DbDataReader ldbreader = idb.ExecuteReader())
					{
						while (ldbreader.Read())
						{
							SdlFeePolicies lFeePolicy = new SdlFeePolicies();
							lFeePolicy.Code = idb.SQLGetId(ldbreader, 0);
							lFeePolicy.Name = idb.SQLGetString(ldbreader, 1);
							// Explicit blanks mean a policy with no remote match carries empty
							// strings and zero instead of null.
							lFeePolicy.Amount = decimal.Zero;
							lFeePolicy.ChargeFrequency = string.Empty;
							lFeePolicy.Condition = string.Empty;
							lFeePolicy.Coverage = string.Empty;
							lFeePolicy.PolicyType = string.Empty;
							lFeePolicy.Reserve = string.Empty;
							lFeePolicy.Type = string.Empty;
							lFeePolicy.AmountType = string.Empty;
							lFeePolicy.Unit = string.Empty;
							lFeePoliciesList.Add(lFeePolicy);
						}
					}
				}
				byte[] feePolicies;
				// If the service returns false, the local list is returned with its blank details.
				if (SdlCache.PMS2WEB.GetVenueFeePolicies1(SdlCache.ActiveVenue.VenueID, pChannelPropertyID, out feePolicies))
				{
					List<LANREVO.SdlFeePolicies> mFeePolicies = null;
					using (MemoryStream ms = new MemoryStream(feePolicies))
					{
						BinaryFormatter bf = new BinaryFormatter();
						// With this binder, any serialized type other than the item, its array or
						// its List raises a SerializationException, which the catch below wraps.
						bf.Binder = new FeePoliciesBinder();
						mFeePolicies = (List<LANREVO.SdlFeePolicies>)bf.Deserialize(ms);
					}
					for (int i = 0; i < lFeePoliciesList.Count; i++)
					{
						// A null or empty remote list leaves every local policy at its defaults.
						if (!SdlCache.ListIsNullOrEmpty(mFeePolicies))
						{
							for (int j = 0; j < mFeePolicies.Count; j++)
							{
								// The inner loop does not stop at the first match, so if two
								// remote entries share a Code, the later one's values are kept.
								if (lFeePoliciesList[i].Code == mFeePolicies[j].Code)
								{
									lFeePoliciesList[i].Amount = mFeePolicies[j].Amount;
									lFeePoliciesList[i].ChargeFrequency = mFeePolicies[j].ChargeFrequency;
									lFeePoliciesList[i].Condition = mFeePolicies[j].Condition;
									lFeePoliciesList[i].Coverage = mFeePolicies[j].Coverage;
									lFeePoliciesList[i].PolicyType = mFeePolicies[j].PolicyType;
									lFeePoliciesList[i].Reserve = mFeePolicies[j].Reserve;
									lFeePoliciesList[i].Type = mFeePolicies[j].Type;
									lFeePoliciesList[i].AmountType = mFeePolicies[j].AmountType;
									lFeePoliciesList[i].Unit = mFeePolicies[j].Unit;
								}
							}
						}
					}
				}
			}
			catch (Exception lex)
			{
				// The error is logged first and then rethrown wrapped, so callers still have to
				// handle it.
				Utils.WriteLog(lex, Utils.LogType.Client);
				throw new Exception("SdlFeePolicies : Error in FeePolicies table, could not load Fee Policies", lex);
			}
			return lFeePoliciesList;
		}

		/// <summary>
		/// Call only when ChargeFrequency is Applicable or Fee is required / amount is available
		/// </summary>
		/// <returns></returns>
		public bool Save()
		{
			// Worked rules: Code 0 or an empty Name gives false. An empty ChargeFrequency with
			// Amount 5 gives false, and with Amount 0 gives true without touching the database.
			// ChargeFrequency "Free for prepaid" with Amount 0 gives false. "Charges are
			// applicable" with Amount 0 passes, because that exact, case-sensitive string is
			// exempt from the positive-amount check.
			if (mCode <= 0 || string.IsNullOrEmpty(mName))
				return false;

			// This default is written to the object itself, even when a later check returns early.
			if (string.IsNullOrEmpty(mType))
				mType = "inclusive";

			if (string.IsNullOrEmpty(ChargeFrequency) && mAmount > 0)
				return false;
			if (!string.IsNullOrEmpty(ChargeFrequency) && ChargeFrequency != "Charges are applicable" && mAmount <= 0)
				return false;
			if (string.IsNullOrEmpty(ChargeFrequency) && mAmount <= 0)
				//since amount is not required and fees is not charged no point in saving the policy
				return true;

			bool lret = false;
			try
			{
				// Amount uses the invariant culture so the SQL always has a '.' decimal point, for
				// example 12.5. AmountType and Unit are not part of this update.
				string lquery = "UPDATE SdlFeePolicies SET " +
								"Name=" + Utils.SQLString(mName, true) +
								",ChargeFrequency=" + Utils.SQLString(mChargeFrequency, true) +
								",Type=" + Utils.SQLString(mType, true) +
								",Condition=" + Utils.SQLString(mCondition, true) +
								",Amount=" + mAmount.ToString(CultureInfo.InvariantCulture) +
								",PolicyType=" + Utils.SQLString(mPolicyType, true) +
								",Coverage=" + Utils.SQLString(mCoverage, true) +
								",Reserve=" + Utils.SQLString(mReserve, true) +
								" WHERE Code=" + Utils.SQLSetIdStr(mCode);

				using (IDatabase idb = DatabaseHandler.GetDatabaseHandler(""))
				{
					idb.CreateCommand(lquery);
					// True only when a row with this Code exists and was changed.
					lret = (idb.ExecuteNonQuery() > 0);
				}
			}
			catch (Exception lex)
			{
				Utils.WriteLog(lex, Utils.LogType.Client);
				throw new Exception("SdlFeePolicies : Error in FeePolicies table, could not save FeePolicy", lex);
			}
			return lret;
		}

		public static bool SaveVenueFeePolicies(List<SdlFeePolicies> pFeePolicies)
		{
			try
			{
				// A null or empty list returns false without contacting the service.
				if (!SdlCache.ListIsNullOrEmpty(pFeePolicies))
				{
					List<LANREVO.SdlFeePolicies> feePolicies = new List<LANREVO.SdlFeePolicies>();

					//Convert global class to LANREVO.SdlFeePolicies class
					foreach (var feePolicy in pFeePolicies)
					{
						feePolicies.Add(Map(feePolicy));
					}

					byte[] bFeePoliciesStream = null;
					using (var ms = new MemoryStream())
					{
						System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
						bf.Serialize(ms, feePolicies);
						bFeePoliciesStream = ms.ToArray();
					}
					// The result is whatever the service reports; no local table is written.
					return SdlCache.PMS2WEB.SaveVenueFeePolicies(bFeePoliciesStream);
				}
				else
					return false;
			}
			catch (Exception lex)
			{
				Utils.WriteLog(lex, Utils.LogType.Client);
				throw new Exception("SdlFeePolicies : Error in FeePolicies table, could not SaveAll FeePolicies", lex);
			}
		}

		public static bool UploadVenueFeePolicies(List<SdlFeePolicies> pFeePolicies, int pChannelID, out string pMessage)
		{
			// Set up front so the out value is defined on the false path, before the service can
			// overwrite it.
			pMessage = string.Empty;
			try
			{
				if (!SdlCache.ListIsNullOrEmpty(pFeePolicies))
				{
					List<LANREVO.SdlFeePolicies> feePolicies = new List<LANREVO.SdlFeePolicies>();

					//Convert global class to LANREVO.SdlFeePolicies class
					foreach (var feePolicy in pFeePolicies)
					{
						feePolicies.Add(Map(feePolicy));
					}

					byte[] bFeePoliciesStream = null;
					using (var ms = new MemoryStream())
					{
						System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
						bf.Serialize(ms, feePolicies);
						bFeePoliciesStream = ms.ToArray();
					}
					// Unlike SaveVenueFeePolicies, this passes the channel id and returns the
					// service's message through pMessage.
					return SdlCache.PMS2WEB.UploadVenueFeePolicies(bFeePoliciesStream, pChannelID, out pMessage);
				}
				else
					return false;
			}
			catch (Exception lex)
			{
				Utils.WriteLog(lex, Utils.LogType.Client);
				throw new Exception("SdlFeePolicies : Error in FeePolicies table, could not SaveAll FeePolicies", lex);
			}
		}
		/// <summary>
		/// Copies the 13 properties one for one; the overload below does the reverse. A property
		/// added to either class must be added to both.
		/// </summary>
		public static LANREVO.SdlFeePolicies Map(SdlFeePolicies pFeePolicy)
		{
			return new LANREVO.SdlFeePolicies
			{
				VenueID = pFeePolicy.VenueID,
				Amount = pFeePolicy.Amount,
				Name = pFeePolicy.Name,
				Code = pFeePolicy.Code,
				ChargeFrequency = pFeePolicy.ChargeFrequency,
				Condition = pFeePolicy.Condition,
				Type = pFeePolicy.Type,
				PolicyType = pFeePolicy.PolicyType,
				Coverage = pFeePolicy.Coverage,
				Reserve = pFeePolicy.Reserve,
				ChannelPropertyID = pFeePolicy.ChannelPropertyID,
				AmountType = pFeePolicy.AmountType,
				Unit = pFeePolicy.Unit
			};
		}

		public static SdlFeePolicies Map(LANREVO.SdlFeePolicies pFeePolicy)
		{
			return new SdlFeePolicies
			{
				VenueID = pFeePolicy.VenueID,
				Amount = pFeePolicy.Amount,
				Name = pFeePolicy.Name,
				Code = pFeePolicy.Code,
				ChargeFrequency = pFeePolicy.ChargeFrequency,
				Condition = pFeePolicy.Condition,
				Type = pFeePolicy.Type,
				PolicyType = pFeePolicy.PolicyType,
				Coverage = pFeePolicy.Coverage,
				Reserve = pFeePolicy.Reserve,
				ChannelPropertyID = pFeePolicy.ChannelPropertyID,
				AmountType = pFeePolicy.AmountType,
				Unit = pFeePolicy.Unit
			};
		}

		private sealed class FeePoliciesBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Names are compared by full type name only; the assembly name passed in is
				// ignored for the item and array cases.
				string itemName = typeof(LANREVO.SdlFeePolicies).FullName;

				if (typeName == itemName)
					return typeof(LANREVO.SdlFeePolicies);
				if (typeName == itemName + "[]")
					return typeof(LANREVO.SdlFeePolicies[]);
				// the list's name holds the item's assembly, whatever its version, as in SdlAttractions' binder
				if (typeName != null && typeName.StartsWith("System.Collections.Generic.List`1[[" + itemName + ",", StringComparison.Ordinal))
					return typeof(List<LANREVO.SdlFeePolicies>);
				// Rejecting every other type keeps deserialization limited to fee policy data.
				throw new SerializationException("Unexpected type in fee policies data: " + typeName);
			}
		}

		/// <summary>
		/// Policies are saved in order and the loop stops at the first Save returning false.
		/// Policies saved before that point stay saved, because each Save uses its own connection.
		/// An exception already wrapped by Save is wrapped a second time here.
		/// </summary>
		public static bool SaveAll(List<SdlFeePolicies> pFeePolicies)
		{
			try
			{
				if (pFeePolicies != null && pFeePolicies.Count > 0)
				{
					bool success = true;
					foreach (var feePolicy in pFeePolicies)
					{
						if (!feePolicy.Save())
						{
							success = false;
							break;
						}
					}
					return success;
				}
				else
				{
					// An empty or null list counts as failure, not as nothing to do.
					return false;
				}
			}
			catch (Exception lex)
			{
				Utils.WriteLog(lex, Utils.LogType.Client);
				throw new Exception("SdlFeePolicies : Error in FeePolicies table, could not SaveAll FeePolicies", lex);
			}
		}
		#endregion
	}
	#endregion
}
