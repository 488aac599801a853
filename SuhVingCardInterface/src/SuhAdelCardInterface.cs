using System;
using System.Collections.Generic;
using JalvaVel;
using BelraBex;

namespace SuhVingCardInterface
{
	using JalvaVel.LordaliaWCF;
	/// <summary>Adel lock encoder (key card provider 3): room, user group, card type, stay and guest in one line.</summary>
	public class SuhAdelCardInterface
	{
		public static bool CheckInGuest(int pResID)
		{
			return KeyCardLineInterface.CheckInGuest(pResID, "Adel", res =>
			{
				string[] names = KeyCardLineInterface.guestNames(res);
				return new List<string> { "I", SdlCache.Interfaces.KeyCardApplicationName, SdlCache.GetProductName(res.ProductID),
					SdlCache.Interfaces.KeyCardUserGroup, SdlCache.Interfaces.KeyCardUserType,
					res.DateArrival.ToString("yyyyMMdd") + res.ETA.Replace(":", ""), res.DateDeparture.ToString("yyyyMMdd") + res.ETD.Replace(":", ""),
					names[0], names[1] };
			});
		}
	}
}
