using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace SuhVingCardInterface
{
	using JalvaVel.LordaliaWCF;
	/// <summary>
	/// The check-in session shared by the Adel, Miwa and HotelTronix encoders: the same checks as the Salto and
	/// VingCard interfaces (reservation, active interface, re-cut), then one text line of fields joined by '|'
	/// to the encoder on KeyCardHostName:KeyCardPortNumber; the encoder answers one line, "0" when the card is
	/// cut, else an error text. Only a "0" marks the reservation's key card as created.
	/// </summary>
	internal static class KeyCardLineInterface
	{
		internal static bool CheckInGuest(int pResID, string pProvider, Func<SdhReservation, List<string>> pFields)
		{
			if (pResID <= 0) { return false; }
			if (!SuhVingCardInterface.KeyCardActive()) { return false; }

			SdhReservation res = SdlDB.DBServer.LoadReservation1(pResID);
			if (res == null || res.ReservationID <= 0) { return false; }
			if (!SdlCache.Interfaces.AllowDuplicateKeyCards && res.KeyCardCreated)
			{
				MessageBox.Show("Re-cut of key cards not permitted.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			string answer;
			try
			{
				answer = send(string.Join("|", pFields(res).ToArray()));
			}
			catch (Exception ex)
			{
				SdlDB.WriteLog(ex.ToString(), SdlDB.LogType.KeyCards);
				answer = ex.Message;
			}
			if (answer != "0")
			{
				MessageBox.Show("Could not cut keycard (" + pProvider + ").\n\n" + answer, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			SdlDB.DBServer.SetDataSet1("UPDATE SdReservations SET KeyCardCreated=" + SdlDB.SQLBoolean(true) + " WHERE ReservationID = " + res.ReservationID.ToString());
			return true;
		}

		/// <summary>The guest's first and last name, or two empty fields when the reservation has no contact.</summary>
		internal static string[] guestNames(SdhReservation pRes)
		{
			if (pRes.Contacts == null || pRes.Contacts.Count == 0)
				return new string[] { "", "" };
			return new string[] { pRes.Contacts[0].Firstname, pRes.Contacts[0].Lastname };
		}

		private static string send(string pLine)
		{
			using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
			{
				socket.ReceiveTimeout = 120000;
				socket.Connect(SdlCache.Interfaces.KeyCardHostName, SdlCache.Interfaces.KeyCardPortNumber);
				socket.Send(Encoding.ASCII.GetBytes(pLine + "\r\n"));
				StringBuilder answer = new StringBuilder();
				byte[] buffer = new byte[256];
				int n;
				while (answer.ToString().IndexOf('\n') < 0 && (n = socket.Receive(buffer)) > 0)
					answer.Append(Encoding.ASCII.GetString(buffer, 0, n));
				return answer.ToString().Trim();
			}
		}
	}
}
