/*
 * Builds the HotelTronix check-in fields and hands them to the shared line session, which sends
 * them and reports success.
 */
using System;
using System.Collections.Generic;
using JalvaVel;
using BelraBex;

namespace SuhVingCardInterface
{
	using JalvaVel.LordaliaWCF;
	/// <summary>HotelTronix lock encoder (key card provider 5): room, stay and guest in one line.</summary>
	public class HotelTronix
	{
		public static bool CheckInGuest(int pResID)
		{
			return KeyCardLineInterface.CheckInGuest(pResID, "HotelTronix", res =>
			{
				string[] names = KeyCardLineInterface.guestNames(res);
				// Each stay field is the date as yyyyMMdd with the time appended without colons,
				// so 14:00 adds 1400 after the date.
				return new List<string> { "CHECKIN", SdlCache.GetProductName(res.ProductID),
					res.DateArrival.ToString("yyyyMMdd") + res.ETA.Replace(":", ""), res.DateDeparture.ToString("yyyyMMdd") + res.ETD.Replace(":", ""),
					names[0], names[1], res.ReservationID.ToString() };
			});
		}
	}
}
