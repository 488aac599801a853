/*
 * Handles reservation cancellation in the SdReservations table: it cancels single reservations and
 * whole conferences, restores cancelled conference reservations, reads the conference lock flags,
 * and turns uninvoiced cancellation-fee transactions into invoices. Each method gets its own
 * handler from DatabaseHandler.GetDatabaseHandler inside a using block, builds one command and
 * runs it. Most failures are wrapped in a new Exception and rethrown, but GetAvailability and
 * dropTableUserData log through Utils.WriteLog and carry on. Conference reservations are linked by
 * Conf_ReservationID, and the row with IsConference set holds the conference-wide Disable flags.
 */
using System;
using SBase;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using DatabaseHandlers;
using System.Xml.XPath;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
	public partial class SdhReservation
	{
		// Debug Stuff
		private static void dropTableUserData()
		{
			// Errors are logged with the Database log type and swallowed, so a caller cannot tell
			// whether the drop happened.
			try
			{
				// The EXISTS guard makes the statement a no-op when the table is absent, so a
				// repeat call does not raise an error.
				string lSql = "IF (EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'UserData')) BEGIN DROP TABLE UserData END";
				using (DatabaseHandlers.DatabaseInterface.IDatabase lDataBase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDataBase.CreateCommand(lSql, null);
					lDataBase.ExecuteNonQuery();
				}
 			}
			catch (Exception lException)
			{
				Utils.WriteLog(lException, Utils.LogType.Database);
			}
		}
		/// <summary>
		/// This function invoices all the transactions of cancellation fees from the pDate to today.
		/// The transactions are grouped into one invoice per reservation, account and contact.
		/// </summary>
		/// <param name="pDate">the date to fetch uninvoiced cancellation transactions from</param>
		/// <param name="pActiveUserID"></param>
		/// <returns></returns>
		public static bool InvoiceAllHistoryCancellationFees(DateTime pDate, int pActiveUserID)
		{
			// A start date later than today has nothing to invoice, so the method returns true
			// without touching the database.
			if (pDate.Date > DateTime.Now.Date)
				return true;
			int lTransactionID;
			// The three "last" keys start at 0, which the group-change test below reads as "no
			// group started yet".
			int lLastReservationID = 0;
			int lReservationID;
			int lAccountID;
			int lLastAccountID = 0;
			int lContactID;
			int lLastContactID = 0;
			DateTime lRowTransactionDate;
			string lInvoiceID;

			// Only placeholder values: each saved invoice gets the transaction date of the last
			// row added to its group.
			DateTime lTransactionDate = DateTime.Now;

			SdhInvoice lInvoice = new SdhInvoice();
			try
			{
				using (DatabaseHandlers.DatabaseInterface.IDatabase lDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					// Rows are grouped only while consecutive rows share reservation, account and
					// contact, so the procedure's row order decides the grouping; a key that
					// reappears later gets a second invoice.
					lDatabase.CreateCommand("UnInvoicedCancellationFees");
					lDatabase.AddParameter("@StartDate", DbType.DateTime, pDate.Date, ParameterDirection.Input);
					lDatabase.SetCommandTimeout(0);
					lDatabase.SetCommandType(CommandType.StoredProcedure);
					using (DbDataReader lDataReader = lDatabase.ExecuteReader())
					{

						while (lDataReader.Read())
						{
							// Columns are read by position: 0 transaction, 1 reservation, 2
							// account, 3 contact, 4 transaction date.
							lTransactionID = lDatabase.SQLGetId(lDataReader, 0);
							lReservationID = lDatabase.SQLGetId(lDataReader, 1);
							lAccountID = lDatabase.SQLGetId(lDataReader, 2);
							lContactID = lDatabase.SQLGetId(lDataReader, 3);
							lRowTransactionDate = lDatabase.SQLGetDateTime(lDataReader, 4);

							// Invoice per reservation
							if (lLastReservationID > 0 && (lLastReservationID != lReservationID || lLastAccountID != lAccountID || lLastContactID != lContactID))
							{
								// Saving is skipped when the invoice's Transactions is null.
								if (lInvoice.Transactions != null)
								{
									lInvoice.ReservationID = lLastReservationID;
									lInvoice.AccountID = lLastAccountID;
									lInvoice.ContactID = lLastContactID;
									lInvoice.Comments = "Folio " + lInvoice.ReservationID.ToString();
									// This runs before lTransactionDate is overwritten below, so
									// the closed invoice keeps the date of its own last row and
									// not the date of the row that started the new group.
									lInvoice.SaveInvoice(pActiveUserID, lTransactionDate, out lInvoiceID);
									// A fresh invoice is needed so the next group does not inherit
									// the saved group's transactions.
									lInvoice = new SdhInvoice();
								}
							}
							lLastReservationID = lReservationID;
							lLastAccountID = lAccountID;
							lLastContactID = lContactID;
							// The keys and date are updated after the flush check, so this row is
							// compared against the previous row first and then becomes the new
							// "last" row.
							lTransactionDate = lRowTransactionDate;

							lInvoice.AddTransaction(lTransactionID);
						}
					}
				}
				// The loop only saves when a key changes, so the final group would be lost without
				// this save after the reader closes. With no rows at all, it depends on
				// Transactions still being null.
				if (lInvoice.Transactions != null)
				{
					lInvoice.ReservationID = lLastReservationID;
					lInvoice.AccountID = lLastAccountID;
					lInvoice.ContactID = lLastContactID;
					lInvoice.Comments = "Folio " + lInvoice.ReservationID.ToString();
					lInvoice.SaveInvoice(pActiveUserID, lTransactionDate, out lInvoiceID);
				}
			}
			catch (Exception lException)
			{
				// Invoices saved by earlier SaveInvoice calls are not undone here; the caller only
				// sees the wrapped exception.
				throw new Exception("Could not create invoices for cancellation fees", lException);
			}


			return true;
		}
		/// <summary>
		/// Gets a list of availability for the dates given for ProductTypeID specified
		/// </summary>
		/// <param name="pStartDate"></param>
		/// <param name="pEndDate"></param>
		/// <param name="pProductTypeID"></param>
		/// <returns></returns>
		public static List<Availability> GetAvailability(DateTime pStartDate, DateTime pEndDate, int pProductTypeID)
		{
			List<Availability> lAvailabile = new List<Availability>();
			// A product type of zero or less returns an empty list without querying.
			if (pProductTypeID <= 0)
				return lAvailabile;

			string lSql;
			// A reservation occupies a date when arrival is on or before it and departure is after
			// it. For example, arrival on the 1st and departure on the 3rd blocks the 1st and 2nd
			// but not the 3rd. Inactive, temporary and no-show reservations never block.
			string lOverbooking = " DateDepart>DateValue " +
				"AND DateArrival<=DateValue " +
				"AND IsActive=" + DatabaseHandler.SQLBoolean(true) +" " +
				"AND TempStorage=" + DatabaseHandler.SQLBoolean(false) + " AND NoShow=" + DatabaseHandler.SQLBoolean(false);

			try
			{
				// The recursive CTE yields one row per day from StartDate while the next day is
				// still before EndDate. Start on the 1st and end on the 4th gives the 1st, 2nd and
				// 3rd. The anchor row is always emitted, so a start on or after the end still
				// returns one row for StartDate.
				lSql = "WITH mycte AS " +
				"(" +
				"\tSELECT CAST(@StartDate AS DATETIME) DateValue" +
				"\tUNION ALL" +
				"\tSELECT  DateValue + 1" +
				"\tFROM mycte " +
				"WHERE DateValue + 1 < @EndDate" +
				") " +
				"SELECT DateValue," +
					"(SELECT COUNT(*) FROM SdlProducts WITH (NOLOCK) WHERE ProductTypeID = " + pProductTypeID.ToString() + " " +
					"AND ProductID NOT IN " +
					"(SELECT ProductID FROM SdReservations WITH (NOLOCK) WHERE " + lOverbooking + ")) " +
				"FROM mycte OPTION(MAXRECURSION 0)";

				using (DatabaseHandlers.DatabaseInterface.IDatabase lDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDatabase.CreateCommand(lSql, null);
					// Both bounds are cut to midnight with .Date, so times of day never shift
					// which dates are produced.
					lDatabase.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
					lDatabase.AddParameter("@EndDate", DbType.DateTime, pEndDate.Date, ParameterDirection.Input);

					using (DbDataReader lReader = lDatabase.ExecuteReader())
					{
						while (lReader.Read())
						{
							Availability lAvail = new Availability();
							lAvail.Date = lDatabase.SQLGetDateTime(lReader, 0);
							lAvail.Available = lDatabase.SQLGetId(lReader, 1);
							lAvailabile.Add(lAvail);
						}
					}
				}
			}
			catch (Exception lException)
			{
				// On failure the error is only logged, and the caller receives whatever rows were
				// read before it, possibly none.
				Utils.WriteLog(lException, Utils.LogType.Database);
			}


			return lAvailabile;
		}
		/// <summary>
		/// Gets a list of productIDs by a folio. (Could be a set of conferences).
		/// </summary>
		/// <param name="pReservationID"></param>
		/// <param name="pIsQoute"></param>
		/// <returns></returns>
		public static List <int> GetProductID(int pReservationID, bool pIsQoute)
		{
			int lProductID = -1;
			List<int> lProductList = new List<int>();
			try
			{
				string lSql;

				// A quote ID is looked up in SdQuoteProducts; otherwise the ID is treated as a
				// reservation ID in SdReservations.
				if (pIsQoute == true)
					lSql = "SELECT ProductID FROM SdQuoteProducts WHERE QuoteID=" + pReservationID.ToString();
				else
					lSql = "SELECT ProductID FROM SdReservations WHERE ReservationID=" + pReservationID.ToString();

				using (DatabaseHandlers.DatabaseInterface.IDatabase lDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDatabase.CreateCommand(lSql, null);

					using (DbDataReader lReader = lDatabase.ExecuteReader())
					{
						while (lReader.Read())
						{
							lProductID = lDatabase.SQLGetId(lReader, 0);
							// IDs of zero or less are dropped, so the list holds only positive
							// product IDs and is empty when nothing matches.
							if (lProductID > 0)
								lProductList.Add(lProductID);
						}
					}
				}
			}
			catch (Exception lException)
			{
				throw new Exception("Could not see if converted", lException);
			}
			return lProductList;
		}
		/// <summary>
		/// Get IsActive status for a reservation
		/// </summary>
		/// <param name="pReservationID"></param>
		/// <returns></returns>
		public static bool GetIsActiveStatus(int pReservationID)
		{
			// Defaults to true, so an ID with no row reports active; if several rows match, the
			// last one read wins.
			bool lIsActive = true;

			try
			{
				string lSql = "SELECT IsActive FROM SdReservations WHERE ReservationID=" + pReservationID.ToString();
				using (DatabaseHandlers.DatabaseInterface.IDatabase lDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDatabase.CreateCommand(lSql);
					using (DbDataReader lReader = lDatabase.ExecuteReader())
					{
						while (lReader.Read())
						{
							// A NULL IsActive makes GetBoolean throw, which surfaces as the
							// wrapped "Could not get status" exception.
							lIsActive = lReader.GetBoolean(0);
						}
					}
				}
			}
			catch (Exception lException)
			{
				throw new Exception("Could not get status", lException);
			}
			return lIsActive;
		}

		/// <summary>
		/// Cancel the conference
		/// </summary>
		/// <param name="pActiveUserID"></param>


		public void cancelConference(int pActiveUserID)
		{
			// Uses the instance's mConfResID; a value of zero or less means there is no conference
			// to cancel, so nothing happens.
			if (mConfResID <= 0)
				return;
			// Cancel each one in the conference!!!
			try
			{
				string lSql;

				// Every row sharing the conference ID is cancelled in one statement with a fixed
				// reason. Unlike CancelConference, this neither resets WebUpdated nor calls
				// SRSInterface.
				lSql = "UPDATE SdReservations " +
					"SET IsActive=" + DatabaseHandler.SQLBoolean(false) + ",CancelDate=@CancelDate,Cancel_UserID=" + pActiveUserID +
					",CancelReason=" + Utils.SQLString("Conference Cancelled", true) +
					" WHERE Conf_ReservationID=" + mConfResID;
				using (DatabaseHandlers.DatabaseInterface.IDatabase lDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDatabase.CreateCommand(lSql);
					// CancelDate is stored as today's date at midnight, without the time of day.
					lDatabase.AddParameter("@CancelDate", DbType.DateTime, DateTime.Now.Date, ParameterDirection.Input);
					lDatabase.ExecuteNonQuery();
				}
			}
			catch (Exception lException)
			{
				throw new Exception("Could not cancel conference reservations", lException);
			}
		}

        /// <summary>
        /// Cancel the conference
        /// </summary>
        /// <param name="pReason"></param>
        /// <param name="pActiveUserID"></param>
		public void CancelConference(string pReason, int pActiveUserID)
        {
			if(mConfResID<=0)
				return;
			// Cancel each one in the conference!!!
			try
			{
                string lSql;

				// Same bulk cancel as cancelConference, but with the caller's reason and
				// WebUpdated cleared.
				lSql = "UPDATE SdReservations " +
					"SET IsActive=" + DatabaseHandler.SQLBoolean(false) + ",CancelDate=@CancelDate,Cancel_UserID=" + pActiveUserID +
                    ",CancelReason=" + Utils.SQLString(pReason,true) + ",WebUpdated=" + DatabaseHandler.SQLBoolean(false) + " WHERE Conf_ReservationID=" + mConfResID;
				using (DatabaseHandlers.DatabaseInterface.IDatabase lDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDatabase.CreateCommand(lSql);
					lDatabase.AddParameter("@CancelDate", DbType.DateTime, DateTime.Now.Date, ParameterDirection.Input);
					lDatabase.ExecuteNonQuery();
				}
                // Runs only after the update has completed. If this call throws, the rows stay
                // cancelled and the caller still gets the wrapped exception.
                SRSInterface.ResendConfReservations(mConfResID); 
			}
			catch (Exception lException)
			{
				throw new Exception("Could not cancel conference reservations", lException);
			}

		}
		/// <summary>
		/// Cancels a reservation
		/// </summary>
		/// <param name="pReservationID"></param>
		/// <param name="pReason"></param>
		/// <param name="pActiveUserID"></param>
		/// <returns></returns>
		public static bool CancelReservation(int pReservationID, string pReason, int pActiveUserID)
		{
			// Returns false with no database work when the ID or user is not positive or the
			// reason is empty.
			if (pReservationID <= 0 || string.IsNullOrEmpty(pReason) || pActiveUserID <= 0)
				return false;

			try
			{
				// Only the single ReservationID row is updated, even if it belongs to a
				// conference.
				string lSql = "UPDATE SdReservations " +
					"SET IsActive=" + DatabaseHandler.SQLBoolean(false) + ",CancelDate=@CancelDate,Cancel_UserID=" + pActiveUserID.ToString() +
					",CancelReason=" + Utils.SQLString(pReason, true) + ",WebUpdated=" + DatabaseHandler.SQLBoolean(false) + " WHERE ReservationID=" + pReservationID.ToString();

				using (DatabaseHandlers.DatabaseInterface.IDatabase lDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDatabase.CreateCommand(lSql);
					lDatabase.AddParameter("@CancelDate", DbType.DateTime, DateTime.Now.Date, ParameterDirection.Input);
					lDatabase.ExecuteNonQuery();
				}
				// SRSInterface.AddAvail runs after the update. The method returns true whether or
				// not a row matched, because the ExecuteNonQuery count is not checked.
				SRSInterface.AddAvail(pReservationID); 
			}
			catch (Exception lException)
			{
				throw new Exception("Could not cancel conference reservations", lException);
			}
			return true;
		}


		/// <summary>
		/// Gets all the active conference reservations
		/// </summary>
		/// <param name="pConfID"></param>
		/// <param name="pActive"></param>
		/// <returns></returns>
		public static List<SdhReservation> GetConfResers(int pConfID, bool pActive)
		{
            // Returns null, not an empty list, both for an ID of zero or less and when no rows
            // match, so callers must check for null.
            if (pConfID <= 0)
                return null;

            List<SdhReservation> lResers = new List<SdhReservation>();

			try
			{
				// pActive selects active or cancelled members; RestoreConference passes false to
				// get the cancelled ones.
				lResers = new SdhReservation().LoadReservations(" WHERE Conf_ReservationID=" + pConfID.ToString() + " AND IsActive=" + DatabaseHandler.SQLBoolean(pActive), null);
			}
			catch (Exception lException)
			{
				throw new Exception("Could not load the ConfResers", lException);
			}
			if (lResers.Count > 0)
				return lResers;
            return null;
		}



		/// <summary>
		/// Restore a conference. This just moves all non conference reservations and puts them back in the pool, if it is available. 
		/// Otherwise another conference reservation needs to cover the conflict.
		/// </summary>
		/// <param name="pConfID"></param>
		/// <param name="pActiveUserID"></param>


		public static List<int> RestoreConference(int pConfID, int pActiveUserID)
		{
			// lConflictIDArray stays null unless addResIDToResIDArray assigns it, so null means no
			// conflicts were recorded or the ID was rejected.
			List<int> lConflictIDArray = null, lCountPerProduct=null;
			if (pConfID <= 0)
				return lConflictIDArray;			
            
            // Only cancelled members of the conference are candidates for restoring.
            List<SdhReservation> lConfs = GetConfResers(pConfID, false);
			if (lConfs != null)
			{
				for (int i1 = 0; i1 < lConfs.Count; ++i1)
				{
					/// Check for conflicts. Make sure we get the count for the right product
                    lCountPerProduct = SdlCache.ActiveVenue.CountReservationsOnAllProducts(lConfs[i1].DateArrival, lConfs[i1].DateDeparture, lConfs[i1].StartTime, lConfs[i1].EndTime, lConfs[i1].ReservationID);// Check All
 					// The reservation flagged IsConference is reactivated unconditionally in the
 					// else branch; only the other reservations are checked for conflicts.
 					if (lConfs[i1].IsConference == false)
					{
						// When the counts are null, a non-conference reservation is neither
						// restored nor reported as a conflict.
						if (lCountPerProduct != null)
						{
							// The lookup assumes lCountPerProduct is indexed in the same order as
							// SdlCache.Products: the position j2 of the matching product selects
							// its count.
							for (int j2 = 0; j2 < SdlCache.Products.Count; j2++)
							{
								if (SdlCache.Products[j2].ProductID == lConfs[i1].ProductID)
								{
									if (lCountPerProduct[j2] == 0)  // No conflicts so it is OK to restore that reservation
                                    {
                                        lConfs[i1].IsActive = true;
                                        // Save persists IsActive, which turns the reservation back
                                        // on in the database.
                                        lConfs[i1].Save(pActiveUserID); //save        
                                    }
									else // yes there is a conflicting reservation, and so we need to add it to the array.
										addResIDToResIDArray(lConfs[i1].ProductID, ref lConflictIDArray);
								}
							}
						}
					}
					else
                    {
                        lConfs[i1].IsActive = true;
                        lConfs[i1].Save(pActiveUserID); //save            								
                    }
				}
			}
			return lConflictIDArray;
		}
		/// <summary>
		/// Checks if a given reservation is part of a conference or not. Returns yes or false.
		/// </summary>
		/// <param name="pResID"></param>
		/// <returns></returns>
		public static bool IsConferenceReservation(int pResID)
		{
			bool lIsConference = false;

			try
			{
				string lSql = "SELECT IsConference FROM SdReservations WHERE ReservationID=" + pResID.ToString();
				using (DatabaseHandlers.DatabaseInterface.IDatabase lDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDatabase.CreateCommand(lSql, null);
					using (DbDataReader lReader = lDatabase.ExecuteReader())
					{
						while (lReader.Read())
						{
							// A NULL IsConference and a missing row both give false.
							lIsConference = ((lReader.IsDBNull(0) == false) && lReader.GetBoolean(0));
						}
					}
				}
			}
			catch (Exception lException)
			{
				throw new Exception("Could not get reservationID", lException);
			}
			return lIsConference;
		}
		/// <summary>
		/// Gets the Locked states of the conference. Return True if locked.
		/// </summary>
		/// <param name="pConfID"></param>
		/// <returns></returns>
		public static bool IsDatesLockedFromConferences(int pConfID)
		{
			// Only negative IDs short-circuit; an ID of 0 still runs the query.
			if (pConfID < 0)
				return false;
			
            bool lReturn = false;
            // The flag is read from the conference's own row (IsConference true), not from its
            // member reservations.
            string lSql = "SELECT DisableADdates From SdReservations " +
					"Where Conf_ReservationID = " + pConfID.ToString() +
				" AND IsConference = " + DatabaseHandler.SQLBoolean(true);

			try
			{
				using (DatabaseHandlers.DatabaseInterface.IDatabase lDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDatabase.CreateCommand(lSql, null);

					using (DbDataReader lReader = lDatabase.ExecuteReader())
					{
						// Only the first matching row is read, and no row gives false. A NULL
						// value makes Convert.ToBoolean throw InvalidCastException, which is
						// rethrown wrapped.
						if (lReader.Read())
						{
							lReturn = Convert.ToBoolean(lReader[0]);
						}
					}
				}
			}
			catch (Exception lException)
			{
				throw new Exception("Could not load the conference details", lException);
			}
			return lReturn;
		}
		/// <summary>
		/// Checks if removing rooms from overall conference booking is locked
		/// </summary>
		/// <param name="pConfID"></param>
		/// <returns></returns>
		public static bool IsDisableRemoveFromGroup(int pConfID)
		{
			// Negative IDs return false; 0 still queries.
			if (pConfID < 0)
				return false;
			
            bool lReturn = false;
            // Reads DisableRemoveFromGroup from the conference's own row.
            string lSql = "SELECT DisableRemoveFromGroup FROM SdReservations " +
					"WHERE Conf_ReservationID = " + pConfID.ToString() +
				" AND IsConference = " + DatabaseHandler.SQLBoolean(true);

			try
			{
				using (DatabaseHandlers.DatabaseInterface.IDatabase lDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDatabase.CreateCommand(lSql, null);
					using (DbDataReader lReader = lDatabase.ExecuteReader())
					{
						// No row gives false, and a NULL value throws and is rethrown wrapped.
						if (lReader.Read())
						{
							lReturn = Convert.ToBoolean(lReader[0]);
						}
					}
				}
			}
			catch (Exception lException)
			{
				throw new Exception("Could not load the conference details", lException);
			}
			return lReturn;
		}
		/// <summary>
		/// Checks if splitting rooms for incexing or outdexing is locked
		/// </summary>
		/// <param name="pConfID"></param>
		/// <returns></returns>
		public static bool IsDisableSplitRooms(int pConfID)
		{
			// Negative IDs return false; 0 still queries.
			if (pConfID < 0)
				return false;
			
            bool lReturn = false;
            // Reads DisableSplitRooms from the conference's own row.
            string lSql = "SELECT DisableSplitRooms FROM SdReservations " +
					"WHERE Conf_ReservationID = " + pConfID.ToString() +
				" AND IsConference = " + DatabaseHandler.SQLBoolean(true);

			try
			{
				using (DatabaseHandlers.DatabaseInterface.IDatabase lDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDatabase.CreateCommand(lSql, null);
					using (DbDataReader lReader = lDatabase.ExecuteReader())
					{
						// No row gives false, and a NULL value throws and is rethrown wrapped.
						if (lReader.Read())
						{
							lReturn = Convert.ToBoolean(lReader[0]);
						}
					}
				}
			}
			catch (Exception lException)
			{
				throw new Exception("Could not load the conference details", lException);
			}
			return lReturn;
		}
		/// <summary>
		/// Checks if cancel room is disabled or not
		/// </summary>
		/// <param name="pConfID"></param>
		/// <returns></returns>
		public static bool IsDisableCancelRooms(int pConfID)
		{
			// Unlike the sibling checks, this also rejects 0.
			if (pConfID <= 0)
				return false;			
			bool lReturn = false;
			// Reads DisableCancelRooms from the conference's own row.
			string lSql = "SELECT DisableCancelRooms FROM SdReservations " +
					"WHERE Conf_ReservationID = " + pConfID.ToString() +
				" AND IsConference = " + DatabaseHandler.SQLBoolean(true);

			try
			{
				using (DatabaseHandlers.DatabaseInterface.IDatabase lDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDatabase.CreateCommand(lSql, null);
					using (DbDataReader lReader = lDatabase.ExecuteReader())
					{
						// No row gives false, and a NULL value throws and is rethrown wrapped.
						if (lReader.Read())
						{
							lReturn = Convert.ToBoolean(lReader[0]);
						}
					}
				}
			}
			catch (Exception lException)
			{
				throw new Exception("Could not load the conference details", lException);
			}
			return lReturn;
		}
		/// <summary>
		/// Gets the Locked states of the conference. Return True if locked.
		/// </summary>
		/// <param name="pConfID"></param>
		/// <returns></returns>
		public static bool IsRoomsLocked(int pConfID)
		{
			// Negative IDs return false; 0 still queries.
			if (pConfID < 0)
				return false;

			bool lReturn = false;
			// Reads DisableMovingRooms from the conference's own row.
			string lSql = "SELECT DisableMovingRooms FROM SdReservations " +
					"WHERE Conf_ReservationID = " + pConfID.ToString() +
				" AND IsConference = " + DatabaseHandler.SQLBoolean(true);

			try
			{
				using (DatabaseHandlers.DatabaseInterface.IDatabase lDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDatabase.CreateCommand(lSql, null);

					using (DbDataReader lReader = lDatabase.ExecuteReader())
					{
						// No row gives false, and a NULL value throws and is rethrown wrapped.
						if (lReader.Read())
						{
							lReturn = Convert.ToBoolean(lReader[0]);
						}
					}
				}
			}
			catch (Exception lException)
			{
				throw new Exception("Could not load the conference details", lException);
			}
			return lReturn;
		}
        /// <summary>
        /// Changes the RateTotal in a reservation
        /// </summary>
        /// <param name="pResID"></param>
        /// <param name="pRateTotal"></param>
        /// <returns></returns>
        public static bool ChangeRateTotal(int pResID, decimal pRateTotal)
        {
            bool lchange = false;
            // Only negative IDs are rejected; ID 0 runs the update and normally matches nothing.
            if (pResID < 0)
                return lchange;

            try
            {
                // Both values go in as parameters, and the rate is sent as DbType.Currency.
                string lSql = "UPDATE SdReservations SET RateTotal = @RateTotal WHERE ReservationID= @ReservationID";
                using (DatabaseHandlers.DatabaseInterface.IDatabase lDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    lDatabase.CreateCommand(lSql, null);
                    lDatabase.AddParameter("@RateTotal", DbType.Currency, pRateTotal, ParameterDirection.Input);
                    lDatabase.AddParameter("@ReservationID", DbType.Int32, pResID, ParameterDirection.Input);
                    // Returns true only when at least one row was updated, so an unknown ID gives
                    // false rather than an exception.
                    lchange = lDatabase.ExecuteNonQuery()>0;                                        
                }
            }
            catch (Exception lException)
            {
                throw new Exception("Could not change rate total for reservation folio "+ pResID, lException);
            }
            return lchange;
        }
		/// <summary>
		/// Gets reservation status ID
		/// </summary>
		/// <param name="pResID"></param>
		/// <returns></returns>
		public static int GetReservationStatus(int pResID)
		{
			// Three outcomes: 0 when no row exists, -1 when ReservationStatusID is NULL, and
			// otherwise the stored status ID.
			int lstatus = 0;			

			try
			{
				string lSql = "SELECT ReservationStatusID FROM SdReservations WHERE ReservationID=" + pResID.ToString();
				using (DatabaseHandlers.DatabaseInterface.IDatabase lDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDatabase.CreateCommand(lSql, null);
					using (DbDataReader lReader = lDatabase.ExecuteReader())
					{
						if (lReader.Read())
						{
							lstatus = (lReader.IsDBNull(0) == true) ? -1 : lReader.GetInt32(0);
						}
					}
				}
			}
			catch (Exception lException)
			{
				throw new Exception("Could not get the reservation status", lException);
			}
			return lstatus;
		}
	}
}
