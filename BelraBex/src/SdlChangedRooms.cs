/*
 * Records a room change for a reservation as one row in SdlChangedRooms, stamped with the current
 * time. AddChangedRoom fills a new instance and saves it. save writes the ids inline and binds the
 * time as @DateChanged. It returns true only when exactly one row is affected; on failure it logs
 * the error and returns false instead of throwing.
 */
using DatabaseHandlers;

namespace BelraBex
{
	using System;
	using System.Data;

	public class SdlChangedRooms {
		public int ReservationID { get; set; }
		public DateTime DateChanged { get; set; }
		public int OldProductID { get; set; }
		public int NewProductID { get; set; }

		public SdlChangedRooms() {
			Initialise();
		}

		/// <summary>
		/// The -1 ids and the minimum date mark fields that are not yet set. The constructor calls
		/// this before any values are assigned.
		/// </summary>
		public void Initialise() {
			ReservationID = -1;
			DateChanged = DateTime.MinValue;
			OldProductID = -1;
			NewProductID = -1;
		}

		public static bool AddChangedRoom(int pReservationID, int pOldProductID, int pNewProductID) {
			var sdlChangedRooms = new SdlChangedRooms {ReservationID = pReservationID, OldProductID = pOldProductID, NewProductID = pNewProductID, DateChanged = DateTime.Now};
			return sdlChangedRooms.save();
		}

		private bool save() {
			var result = false;
			try {
				var sqlStr = "INSERT INTO SdlChangedRooms ( ReservationID,DateChanged,OldProductID,NewProductID) VALUES ( " + SBase.Utils.SQLSetIdStr(ReservationID) + "," + "@DateChanged" + "," + SBase.Utils.SQLSetIdStr(OldProductID) + "," + SBase.Utils.SQLSetIdStr(NewProductID) + ")";
				using (var oDB = DatabaseHandler.GetDatabaseHandler("")) {
					oDB.CreateCommand(sqlStr);
					oDB.AddParameter("@DateChanged", DbType.DateTime, SBase.Utils.SQLSetDateTimeParm(DateChanged), ParameterDirection.Input);
					result = oDB.ExecuteNonQuery() == 1;
				}
			}
			catch (Exception ex) {
				SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
			}
			return result;
		}
	}
}
