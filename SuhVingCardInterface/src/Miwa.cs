/*
 * Builds the Miwa check-in fields and passes them to the shared line session, which sends them and
 * reports success.
 */
using System;
using System.Collections.Generic;
using JalvaVel;
using BelraBex;

namespace SuhVingCardInterface
{
	using JalvaVel.LordaliaWCF;
	/// <summary>Miwa lock encoder (key card provider 4): room, stay and guest in one line.</summary>
	public class Miwa
	{
		public static bool CheckInGuest(int pResID)
		{
			return KeyCardLineInterface.CheckInGuest(pResID, "Miwa", res =>
			{
				string[] names = KeyCardLineInterface.guestNames(res);
				// A missing device ID is sent as an empty field, so the later fields keep their
				// positions. Both guest names share one field joined by a space, which leaves a
				// lone space when there is no contact.
				return new List<string> { "CI", SdlCache.Interfaces.KeyCardDeviceID ?? "", SdlCache.GetProductName(res.ProductID),
					res.DateArrival.ToString("yyyyMMdd") + res.ETA.Replace(":", ""), res.DateDeparture.ToString("yyyyMMdd") + res.ETD.Replace(":", ""),
					names[0] + " " + names[1] };
			});
		}
	}
}
