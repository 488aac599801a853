/*
 * Searches reservations, links and unlinks them from groups, clears holds, edits dates, remarks
 * and group booked-by or pay-by names, and moves reservations or whole groups between statuses.
 * Every static database method gets a new connection from SdlDB.newConnection, runs its SQL
 * against SdReservations and related tables, and closes the connection itself. Errors go to
 * SdlDB.WriteLog and are then either rethrown or turned into a false or zero result. Group
 * membership rests on the CRS_GroupReservationID and CRS_GlobalGroupID columns, and several
 * methods treat the row whose Row_ReservationID equals the group id as the group's own row. Status
 * changes flow from ChangeReservationStatus or MakeActiveOut, which save the chosen reservation
 * first and then pass the group loaded by getGroupInfo to changeGroupStatus.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

#endregion

namespace LANREVO
{
	public partial class SdlReservation
	{
		#region Public Methods

		#region Search Reservations

		/// <summary>
		/// Builds one SELECT from the filters, reads each row into a SearchResult and returns them
		/// in an ArrayList. A nonzero folio replaces every field filter, so only the active or
		/// cancelled choice and the venue or channel limit still apply. FirstName, LastName,
		/// pTellNo, pBookedBy, pCreatedBy and pBookedByContact are trimmed before they are tested,
		/// so they must not be null.
		/// </summary>
		public static ArrayList SearchReservation(int pFolio, string FirstName, string LastName, string RoomType, 
            string pTellNo, DateTime DateArrival, DateTime DateDeparture, bool ISArrivedateTimePickerChecked, 
            bool ISDepartdateTimePickerChecked, int ActiveChannelID, bool pOnlyActive, bool pOnlyCancelled,
            int pVenueID, string pBookedBy, string pCreatedBy, int pStatusID, string pBookedByContact, DateTime pCancelAmendedDate, string pRoom)
		{
			string strSQL="";
			SearchResult lResult;
			ArrayList lResults=new ArrayList();
			List<SqlParameter> lParams = new List<SqlParameter>();
			
			SqlConnection objCon=SdlDB.newConnection();

			try
			{
                // The reader loop reads columns by ordinal 0 to 19, so this select list and those
                // reads must change together. DISTINCT covers the whole select list despite the
                // parentheses, so a reservation linked to two contacts with different names comes
                // back as two rows.
                strSQL = "SELECT DISTINCT(A.Row_ReservationID),A.ReservationID,A.CRS_GroupReservationID,A.VenueID,A.DateArrival,"
                                + " A.DateDeparture,C.Firstname,C.LastName,A.GroupName,R.Description,A.BookedByName,A.CancelAmendedDate,"
                                + " A.CancelUser,A.CancelReason,A.IsActive,A.ReservationStatusID,A.AccommodationTotal,"
                                + " (SELECT SUM(P.Quantity * P.Price) FROM SdExtraProducts P WITH (NOLOCK) WHERE P.Row_ReservationID=A.Row_ReservationID),"
                                + " (A.Payment1Amount + A.Payment2Amount),(SELECT Name FROM SdVenues V WITH (NOLOCK) WHERE V.VenueId=A.VenueId) "
                                + " FROM SdReservations A WITH (NOLOCK)"
                                + " INNER JOIN SxReservationContacts X WITH (NOLOCK) ON A.Row_ReservationID = X.Row_ReservationID"
                                + " INNER JOIN SdContacts C WITH (NOLOCK) ON X.Row_ContactID = C.Row_ContactID"
                                + " INNER JOIN SdRooms R WITH (NOLOCK) ON A.ProductID= R.ProductID AND R.VenueID=A.VenueID"
                                + " INNER JOIN SdRoomTypes RT WITH (NOLOCK) ON RT.ProductTypeID=R.ProductTypeID AND RT.VenueID = A.VenueID"
                                + " WHERE A.Row_ReservationID>0"
								+ " AND A.ReservationStatusID <> " + (int)States.DayVisitor; // don't give transfers (day visitor) back

				// The base query already ends in a WHERE clause, so each filter added here starts
				// with AND.
				string strWhere="";

				// pOnlyActive wins if both flags are set. If neither is set, active and cancelled
				// reservations are both returned.
				if (pOnlyActive)
				{
					strWhere=strWhere + " AND A.IsActive=" + SdlDB.SQLBoolean(true);
				}
				else if (pOnlyCancelled)
				{
					strWhere=strWhere + " AND A.IsActive=" +  SdlDB.SQLBoolean(false);
					strWhere=strWhere + " AND A.CancelAmendedDate>=@CancelAmendedDate";
				}

				// With no venue given, results are limited to venues that SdVenueChannels links to
				// ActiveChannelID.
				if (pVenueID>0)
				{
					strWhere=strWhere + " AND A.VenueID=" + pVenueID.ToString();
				}
				else
				{
					strWhere = strWhere + " AND A.VenueID IN (SELECT VenueID FROM SdVenueChannels WITH (NOLOCK) WHERE ChannelID = " + ActiveChannelID.ToString() + ") ";
				}
				
				if (pFolio!=0)
				{
					// One number is matched against three ids. For example, 1234 finds the
					// reservation with row id 1234, the one with reservation id 1234, and every
					// member of group 1234.
					strWhere=strWhere + " AND (A.Row_ReservationID=" + pFolio.ToString() + " OR A.ReservationID=" + pFolio.ToString() + " OR A.CRS_GroupReservationID=" + pFolio.ToString() + ")";
				}
				else
				{
                    // Text filters are prefix matches because '%' is appended in SQL. Straight
                    // apostrophes are swapped for the typographic one first, so "O'Neil" only
                    // matches names stored with that character.
                    if (pBookedBy.Trim().Length > 0)
                    {
                        strWhere = strWhere + " AND A.BookedByName LIKE @BookedBy + '%'";
                        lParams.Add(new SqlParameter("@BookedBy", pBookedBy.Trim().Replace("'", "’")));
                    }
                    if (pCreatedBy.Trim().Length > 0)
                    {
                        strWhere = strWhere + " AND A.CreatedBy LIKE @CreatedBy + '%'";
                        lParams.Add(new SqlParameter("@CreatedBy", pCreatedBy.Trim().Replace("'", "’")));
                    }
                    if (pBookedByContact.Trim().Length > 0)
                    {
                        strWhere = strWhere + " AND A.BookedByContactPerson LIKE @BookedByContact + '%'";
                        lParams.Add(new SqlParameter("@BookedByContact", pBookedByContact.Trim().Replace("'", "’")));
                    }

					// A negative pStatusID means any status.
					if (pStatusID>=0)
					{
						strWhere=strWhere + " AND A.ReservationStatusID=" + pStatusID.ToString();
					}
					
					if (FirstName.Trim().Length>0)
					{
						strWhere=strWhere + " AND C.FirstName LIKE @FirstName + '%'";
						lParams.Add(new SqlParameter("@FirstName", FirstName.Trim().Replace("'", "’")));
					}

					if (LastName.Trim().Length>0)
					{
						// The last-name box also searches group names, so typing a group's name
						// returns its members.
						strWhere=strWhere + " AND (C.LastName LIKE @LastName + '%' OR A.GroupName LIKE @LastName + '%')";
						lParams.Add(new SqlParameter("@LastName", LastName.Trim().Replace("'", "’")));
					}
					
					if (pTellNo.Trim().Length > 0)
					{
						// The phone prefix is checked against the work, home and cell numbers, and
						// a match on any one of them is enough.
						strWhere=strWhere + " AND (C.TellWork LIKE @TellNo + '%' OR C.TellHome LIKE @TellNo + '%' OR C.Cell LIKE @TellNo + '%')";
						lParams.Add(new SqlParameter("@TellNo", pTellNo.Trim()));
					}

                    // With both dates ticked this is an overlap test. For a 10th to 12th window, a
                    // stay from the 8th to the 11th matches because 11 >= 10 and 8 <= 12. With
                    // only one date ticked, the stay must arrive on or after it, or leave on or
                    // before it.
                    if (ISArrivedateTimePickerChecked && ISDepartdateTimePickerChecked)
                        strWhere = strWhere + " AND A.DateDeparture>=@DateArrival AND A.DateArrival<=@DateDeparture";
                    else if (ISArrivedateTimePickerChecked)
                        strWhere = strWhere + " AND A.DateArrival>=@DateArrival";
                    else if (ISDepartdateTimePickerChecked)
                        strWhere = strWhere + " AND A.DateDeparture<=@DateDeparture";

                    // A null RoomType or pRoom is not equal to "", so it gets past this test and
                    // the `?? ""` turns it into an empty parameter value.
                    if (RoomType != "")
                    {
                        strWhere = strWhere + " AND RT.ProductTypeName=@RoomType";
                        lParams.Add(new SqlParameter("@RoomType", RoomType ?? ""));
                    }

                    if (pRoom != "")
                    {
                        strWhere = strWhere + " AND R.ProductName=@Room";
                        lParams.Add(new SqlParameter("@Room", pRoom ?? ""));
                    }
                }

				if (strWhere.Trim().Length>0)
					strSQL=strSQL + " " + strWhere;
				
				objCon.Open();
				
				SqlCommand objCommand=new SqlCommand(strSQL, objCon);

                objCommand.CommandType = CommandType.Text;
                // The three date parameters are always added, even when no clause uses them. SQL
                // Server accepts parameters that the text never refers to.
                objCommand.Parameters.Add("@DateArrival", SqlDbType.DateTime).Value = DateArrival;
                objCommand.Parameters.Add("@DateDeparture", SqlDbType.DateTime).Value = DateDeparture;
				objCommand.Parameters.Add("@CancelAmendedDate", SqlDbType.DateTime).Value=pCancelAmendedDate;
				objCommand.Parameters.AddRange(lParams.ToArray());
				
				SqlDataReader objReader=objCommand.ExecuteReader();
				
				while (objReader.Read())
				{
					// lResult is assigned field by field without being created, which only
					// compiles for a value type. Each Add therefore boxes a separate copy, and
					// rows never share the reused variable.
					lResult.Row_ReservationID=SdlDB.SQLGetId(objReader,0);
					lResult.ReservationID=SdlDB.SQLGetId(objReader,1);
					lResult.CRS_GroupID=SdlDB.SQLGetId(objReader,2);
					lResult.VenueID=SdlDB.SQLGetId(objReader,3);
					lResult.DateArrival=objReader.GetDateTime(4);
					lResult.DateDeparture=objReader.GetDateTime(5);
					lResult.FirstName=(objReader.IsDBNull(6))?("") : (objReader.GetString(6));
					lResult.LastName=(objReader.IsDBNull(7))?(""):(objReader.GetString(7));
					lResult.GroupName=(objReader.IsDBNull(8))?(""):(objReader.GetString(8));
					lResult.ProductTypeName=(objReader.IsDBNull(9))?(""):(objReader.GetString(9));
					lResult.BookedBy=(objReader.IsDBNull(10))?(""):(objReader.GetString(10));
					// A missing cancel date is reported as the current time, and a missing
					// IsActive counts as active.
					lResult.CancelDate=(objReader.IsDBNull(11))?(System.DateTime.Now):(objReader.GetDateTime(11));
					lResult.CancelledUser=(objReader.IsDBNull(12))?(""):(objReader.GetString(12));
					lResult.CancelReason=(objReader.IsDBNull(13))?(""):(objReader.GetString(13));
					lResult.IsActive=(objReader.IsDBNull(14))?(true):(objReader.GetBoolean(14));
					lResult.StatusID = SdlDB.SQLGetId(objReader, 15);
					lResult.TotalAccommodation = SdlDB.SQLGetDecimal(objReader, 16);
					lResult.TotalExtras = SdlDB.SQLGetDecimal(objReader, 17);
					lResult.TotalPayments = SdlDB.SQLGetDecimal(objReader, 18);
					lResult.VenueName = SdlDB.SQLGetString(objReader, 19);

					lResults.Add(lResult);
				}
				
				objReader.Close();
				objCon.Close();
			}
			catch(Exception ex)
			{
				// The error is logged under the requested venue. Callers then get a plain
				// Exception that carries only the original message.
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception(ex.Message ?? "");
            }

			return lResults;
		}

		#endregion

		#region Reservation Group Methods

		/// <summary>
		/// Takes a reservation out of its group by resetting its group ids to -1 and its group name
		/// to empty. It refuses when AccommInvoiced reports invoiced accommodation, and only that
		/// case fills msg. It returns false when no row was updated or an error was logged.
		/// </summary>
		public static bool RemoveFromGroup(int pRow_ResID, int pCRS_GroupID, int pActiveUserID, out string msg)
		{
			msg = ""; 
			if ( AccommInvoiced(pRow_ResID, true) )
			{
				msg = "There are transactions that are invoiced for this reservation.\n\nPlease cancel invoice/s first...";
				return false;
			}

			SqlConnection objCon=SdlDB.newConnection();
			SqlCommand objCommand=new SqlCommand("UPDATE SdReservations SET CRS_GlobalGroupID=@CRS_GlobalGroupID,CRS_GroupReservationID=@CRS_GroupReservationID,GroupFolio=@GroupFolio,GroupName=@GroupName,WebUpdated=@WebUpdated WHERE Row_ReservationID=@Row_ReservationID", objCon);
			
			try
			{
				objCon.Open();
				objCommand.Parameters.Add("@CRS_GlobalGroupID", SqlDbType.Int).Value=-1;
				objCommand.Parameters.Add("@CRS_GroupReservationID", SqlDbType.Int).Value=-1;
				objCommand.Parameters.Add("@GroupFolio", SqlDbType.Int).Value=-1;
				objCommand.Parameters.Add("@GroupName", SqlDbType.VarChar).Value="";
				// WebUpdated is cleared so the changed row is flagged as not yet updated for web
				// use.
				objCommand.Parameters.Add("@WebUpdated", SqlDbType.Bit).Value=false;
				objCommand.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value=pRow_ResID;
				
				if (objCommand.ExecuteNonQuery() > 0)
				{
					//Change the allocations for the guest
					if (pRow_ResID != pCRS_GroupID)
					{
						//Get the original detail
						string lSQL = "SELECT TransactionID FROM SdTransactions WITH (NOLOCK) WHERE Cancel_TransactionID IS NULL AND "
							+ "(IsAccommodation=" + SdlDB.SQLBoolean(true) + " OR ExpenseTypeID=" + ((int)SdlTransaction.RateType.ExtraAdult).ToString()
							+ " OR (IsAccommodation=" + SdlDB.SQLBoolean(false) + " AND (ISNULL(RateNameID, -1) > 0) )) "
							+ "AND Row_ReservationID = " + pCRS_GroupID.ToString()+ " AND Original_Row_ReservationID = " + pRow_ResID.ToString();

						// The transactions picked are uncancelled accommodation, extra-adult, or
						// rated non-accommodation charges on the group folio that came from this
						// reservation. Each one that is not invoiced is moved back to the
						// reservation.
						SdlTransaction trans = new SdlTransaction();
						objCommand = new SqlCommand(lSQL, objCon);
						SqlDataReader objReader = objCommand.ExecuteReader();

						while ( objReader.Read() )
						{
							if ( trans.Load(SdlDB.SQLGetId(objReader,0)) )
							{
								// Invoiced transactions stay on the group folio. Only uninvoiced
								// ones are moved.
								if ( !trans.OnInvoice )
								{
									trans.Row_ReservationID = pRow_ResID;
									trans.EditTransaction("Group Allocation Changed", pActiveUserID, false);
								}
							}
						}

						objReader.Close();

						objCon.Close();
					}

					// The result is true once the group fields are cleared, whether or not any
					// transactions were moved.
					return true;
				}

				objCon.Close();
				return false;
			}
			catch(Exception ex)
			{
				objCon.Close();
				SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
				return false;
			}
		}

		#endregion

		#region Reservation status's

        /// <summary>
        /// Stamps each reservation with the given holding user, clears WebUpdated and saves it on
        /// its own. The result of save is not checked, and status is not changed here.
        /// </summary>
        public static void CancelGroup(SdlReservation[] resers, int pHeld_UserID)
        {
            foreach (SdlReservation reser in resers)
            {
                reser.WebUpdated = false;
                reser.Held_UserID = pHeld_UserID;

                reser.save();
            }
        }

		#endregion

        #region Change Group Miscs

        /// <summary>
        /// Clears Held_UserID on the reservation, on every row that shares its
        /// CRS_GroupReservationID, and on every row that shares its CRS_GlobalGroupID. For row 50
        /// in group 40 and global group 7, all three sets are updated. The result is true even when
        /// no row matched.
        /// </summary>
        public static bool UnHoldReservation(int pRow_ReservationID)
        {
            SqlConnection objCon = SdlDB.newConnection();

            try
            {
                // The IS NOT NULL guards keep a reservation with no group from matching other rows
                // whose group column is also NULL.
                string lSQL = "UPDATE SdReservations SET Held_UserID=NULL WHERE (Row_ReservationID=@Row_ReservationID) OR (CRS_GroupReservationID IS NOT NULL " +
                    "AND CRS_GroupReservationID=(SELECT groupRes.CRS_GroupReservationID FROM SdReservations groupRes WHERE groupRes.Row_ReservationID=@Row_ReservationID)) " +
                    "OR (CRS_GlobalGroupID IS NOT NULL AND CRS_GlobalGroupID=(SELECT globalRes.CRS_GlobalGroupID FROM SdReservations globalRes WHERE globalRes.Row_ReservationID=@Row_ReservationID))";

                objCon.Open();
                SqlCommand objCom = new SqlCommand(lSQL, objCon);
                objCom.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value = pRow_ReservationID;

                objCom.ExecuteNonQuery();
                objCon.Close();

                return true;
            }
            catch (Exception e)
            {
                objCon.Close();
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                return false;
            }
        }

        #endregion

        #region PMS Integration

        /// <summary>
        /// Copies CRS group ids onto reservations whose GroupFolio and VenueID match each PMS group
        /// entry. Every item must be a CRSGroupInfo, otherwise the cast throws and the method logs
        /// and returns false. Each update runs on its own, so items done before a failure stay
        /// written.
        /// </summary>
        public static bool CreateGroupFromPMS(ArrayList pGroupDetail)
        {
            try
            {
                SqlConnection objConRes = SdlDB.newConnection();
                string lSQL = "Update SdReservations set CRS_GroupReservationID=@CRS_GroupReservationID Where GroupFolio=@GroupFolio AND VenueID=@VenueID";

                foreach (CRSGroupInfo info in pGroupDetail)
                {
                    // A new command is made for each item so that parameters from the previous
                    // item are not added again. The one connection is opened and closed for each
                    // item.
                    SqlCommand objComRes = new SqlCommand(lSQL, objConRes);
                    objConRes.Open();

                    objComRes.Parameters.Add("@CRS_GroupReservationID", SqlDbType.Int).Value = info.CRSGroupID;
                    objComRes.Parameters.Add("@GroupFolio", SqlDbType.Int).Value = info.PMSGroupID;
                    objComRes.Parameters.Add("@VenueID", SqlDbType.Int).Value = info.VenueID;

                    objComRes.ExecuteNonQuery();
                    objConRes.Close();
                }

                return true;
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                return false;
            }
        }

        #endregion

        //OTHER
        #region Check if reservation is a walk in

        public bool AccountPays()
		{
			// Another account pays only when the pay-by name is non-blank and is not the "<Guest>"
			// marker, which ChangeGroupBookedByAndPayBy writes when the guest pays.
			if (mPayByName!=null && mPayByName.Trim()!="" && mPayByName!="<Guest>")
				return true;
			else
				return false;		
		}

		#endregion

		#region Load Group Reservation Info

		/// <summary>
		/// Returns the reservation's CRS_GroupReservationID, or -1 when the row is missing or the
		/// value is NULL. Errors are logged and rethrown with the original as the inner exception.
		/// </summary>
		public static int GetGroupFolio(int pRow_ResID)
		{
			int iRes = -1;
			SqlConnection objCon=SdlDB.newConnection();
			SqlCommand objCommand=new SqlCommand("Select CRS_GroupReservationID From SdReservations WITH (NOLOCK) Where Row_ReservationID=@Row_ReservationID", objCon);
			
			try
			{
				objCon.Open();
				objCommand.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value=pRow_ResID;
				SqlDataReader objRead = objCommand.ExecuteReader();
				if (objRead.Read())
				{
					iRes = objRead.IsDBNull(0)?-1:objRead.GetInt32(0);
				}

				objRead.Close();
				objCon.Close();
				return iRes;
			}
			catch(Exception e)
			{
				objCon.Close();
				SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
				throw new Exception("Could not get GroupFolio reservations", e);
			}
		}

		/// <summary>
		/// Works like GetGroupFolio but reads CRS_GlobalGroupID. It also gives -1 for a missing row
		/// or a NULL value.
		/// </summary>
		public static int GetGlobalGroupFolio(int pRow_ResID)
		{
			int iRes = -1;
			SqlConnection objCon=SdlDB.newConnection();
			SqlCommand objCommand=new SqlCommand("Select CRS_GlobalGroupID From SdReservations WITH (NOLOCK) Where Row_ReservationID=@Row_ReservationID", objCon);
			
			try
			{
				objCon.Open();
				objCommand.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value=pRow_ResID;
				SqlDataReader objRead = objCommand.ExecuteReader();
				if (objRead.Read())
				{
					iRes = objRead.IsDBNull(0)?-1:objRead.GetInt32(0);
				}

				objRead.Close();
				objCon.Close();
				return iRes;
			}
			catch(Exception e)
			{
				objCon.Close();
				SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
				throw new Exception("Could not get GlobalGroupFolio reservations", e);
			}
		}
		#endregion

		#region Change Reservation Attributes

		/// <summary>
		/// Rejects a departure before arrival, while equal dates are allowed. updateAvail runs once
		/// before and once after the update, so it sees the old dates and then the new ones.
		/// SetLastSaved only runs after the update succeeds.
		/// </summary>
		public static bool ChangeDate(int pRow_ResID, DateTime pArrive, DateTime pDepart)
		{
			if (pDepart < pArrive)
				return false;

			try
			{
				updateAvail(pRow_ResID);
				SqlConnection objCon=SdlDB.newConnection();		
				SqlCommand objCommand=new SqlCommand("UPDATE SdReservations SET DateArrival=@DateArrival, DateDeparture=@DateDeparture WHERE Row_ReservationID=@Row_ReservationID", objCon);

				objCon.Open();

				objCommand.Parameters.Add("@DateArrival", SqlDbType.DateTime).Value=pArrive;
				objCommand.Parameters.Add("@DateDeparture", SqlDbType.DateTime).Value=pDepart;
				objCommand.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value=pRow_ResID;

				objCommand.ExecuteNonQuery();

				objCon.Close();
				updateAvail(pRow_ResID);
				SetLastSaved(pRow_ResID);
				return true;
			}
			catch(Exception ex)
			{
				SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
				return false;
			}
		}

		/// <summary>
		/// Overwrites the remarks of one reservation and records the save time. It returns false
		/// when an error was logged.
		/// </summary>
		public static bool ChangeRemarks(int pRow_ResID, string pRemarks)
		{
			try
			{
				SqlConnection objCon=SdlDB.newConnection();		
				SqlCommand objCommand=new SqlCommand("UPDATE SdReservations SET Remarks=@Remarks WHERE Row_ReservationID=@Row_ReservationID", objCon);
				
				objCon.Open();
				
                objCommand.Parameters.Add("@Remarks", SqlDbType.VarChar).Value = SdlDB.setStringPar(pRemarks, true);
				objCommand.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value=pRow_ResID;

				objCommand.ExecuteNonQuery();

				objCon.Close();
				SetLastSaved(pRow_ResID);
				return true;
			}
			catch(Exception ex)
			{
				SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
				return false;
			}
		}

		/// <summary>
		/// Sets booked-by and pay-by names on every group member except the group's own row. If any
		/// row changed, each of those members can then be re-rated and recharged and have its
		/// transactions transferred. It returns false on invalid ids, an empty booked-by name or a
		/// logged error. When no row matches, it returns true and does nothing more.
		/// </summary>
		public static bool ChangeGroupBookedByAndPayBy(int pCRS_GroupID, int pUserID, string pBookedBy, bool pBookedByIsGuest, bool pPayByIsGuest, 
            int pRateNameID, bool pIsLiteChannel, int pVenueID, int pChannelID, float pCommTax, float pAccomTax, string pLevy1Name, string pLevy2Name, 
            float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol, bool pChangeRate, bool pReverseComms,
            bool pAccomOnly)
		{
			if (pCRS_GroupID <= 0)
				return false;

			if (pUserID <= 0)
				return false;

			if (String.IsNullOrEmpty(pBookedBy))
				return false;

			try
			{
				SqlConnection objCon=SdlDB.newConnection();		
				SqlCommand objCommand=new SqlCommand("UPDATE SdReservations SET BookedByName=@BookedByName, PayByName=@PayByName WHERE " + 
					"CRS_GroupReservationID=" + pCRS_GroupID.ToString() + " AND Row_ReservationID <> CRS_GroupReservationID", objCon);
				
				objCon.Open();

                objCommand.Parameters.Add("@BookedByName", SqlDbType.VarChar).Value = SdlDB.setStringPar(pBookedBy, true);
				// When the guest pays, the "<Guest>" marker is stored instead of the booked-by
				// name. AccountPays reads that same marker.
				objCommand.Parameters.Add("@PayByName", SqlDbType.VarChar).Value = SdlDB.setStringPar((pPayByIsGuest)?("<Guest>"):(pBookedBy), true);
				bool isOk = (objCommand.ExecuteNonQuery() > 0);
								
				objCon.Close();

				if (isOk)
				{
					//Update rest of guests accommodation and allocations
					foreach (SdlReservation res in LoadGroup(pCRS_GroupID))
					{
						if (res.Row_ReservationID != pCRS_GroupID)
						{
							if (pChangeRate)
							{
								//First re-rate accommodation
								SdhRate lRate = new SdhRate(pVenueID, pChannelID, res.DateArrival.Month, res.DateArrival.Year, pRateNameID);
								
								if (lRate.mRateVals != null && lRate.mRateVals.Length > 0)
								{ 
									foreach (SdhRate.RateValues rateVals in lRate.mRateVals)
									{
										if (rateVals.mProductTypeID == res.ProductTypeID)
										{
											// Rate type 2 holds a price for each occupancy. Type 1
											// holds a price per person, and its adult price fills
											// the single, sharing and extra-adult slots. Type 0
											// holds a unit price and zeroes the per-person prices.
											// Any other type keeps the existing prices but still
											// sets RateNameID and saves.
											switch (rateVals.mRateType)
											{
												case 2:
													res.PricePerDaySingle = rateVals.mSingle[res.DateArrival.Day-1];
													res.PricePerDaySharing = rateVals.mSharing[res.DateArrival.Day-1];
													res.PricePerDayExtraAdult = rateVals.mExtraAdult[res.DateArrival.Day-1];
													res.PricePerDayAdult4 = rateVals.mAdult4[res.DateArrival.Day-1];
													res.PricePerDayAdult5 = rateVals.mAdult5[res.DateArrival.Day-1];
													res.PricePerDayAdult6 = rateVals.mAdult6[res.DateArrival.Day-1];
													res.PricePerDayAdult7 = rateVals.mAdult7[res.DateArrival.Day-1];
													res.PricePerDayAdult8 = rateVals.mAdult8[res.DateArrival.Day-1];
													res.PricePerDayAdult9p = rateVals.mAdult9p[res.DateArrival.Day-1];
													res.PricePerDayChild1 = rateVals.mChild1[res.DateArrival.Day-1];
													res.PricePerDayChild2 = rateVals.mChild2[res.DateArrival.Day-1];
													res.PricePerDayChild3 = rateVals.mChild3[res.DateArrival.Day-1];
													res.PricePerDayUnit = 0;

													break;
												case 1:
													res.PricePerDaySingle = res.PricePerDaySharing = res.PricePerDayExtraAdult = rateVals.mAdultpp[res.DateArrival.Day-1];
													res.PricePerDayChild1 = rateVals.mChild1pp[res.DateArrival.Day-1];
													res.PricePerDayChild2 = rateVals.mChild2pp[res.DateArrival.Day-1];
													res.PricePerDayChild3 = rateVals.mChild3pp[res.DateArrival.Day-1];
													res.PricePerDayUnit = 0;
													break;
												case 0:
													res.PricePerDaySingle = res.PricePerDaySharing = res.PricePerDayExtraAdult = 
														res.PricePerDayChild1 = res.PricePerDayChild2 = res.PricePerDayChild3 = 0;
													res.PricePerDayUnit = rateVals.mUnit[res.DateArrival.Day-1];
													break;
											}

											res.RateNameID = pRateNameID;

											// If the save fails, accommodation is not recharged,
											// but the transfer step below still runs for this
											// member.
											if (!res.save())
											{
												break;
											}
											else
											{
												string errStr;
												// ChargeAccommodation is passed !pPayByIsGuest, so
												// charges are set up as account-paid when the guest
												// does not pay. The error text returned in errStr is
												// not used.
												SdlTransaction.ChargeAccommodation(res, pBookedByIsGuest, !pPayByIsGuest, pIsLiteChannel, pVenueID, pChannelID, 
                                                    pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, 
                                                    pLevy1RateType, pLevy2RateType, pCurrSymbol, out errStr, "", "", "");
											}

											// Only the first rate row matching the member's
											// product type is applied.
											break;
										}
									}
								}
							}

							// The transfer is skipped only when re-rating and accommodation-only
							// are both set. For example, with pChangeRate false it always runs.
							if (!pChangeRate || !pAccomOnly)
							{
								//Transfer seconday guests allocations
								SdlTransaction.TransferAllTransactions(res.Row_ReservationID, pUserID, !pBookedByIsGuest, pAccomOnly, pIsLiteChannel, pCommTax, pReverseComms);
							}
						}
					}
				}
				
				return true;
			}
			catch (Exception e)
			{
				SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
				return false;
			}
		}

		#endregion

		#region Group methods
		
		/// <summary>
		/// Loads every active reservation in the group at res's venue, including the group's own
		/// row if it is active. Folios that fail to load are left out of the result but stay in
		/// groupFolios. When the group has no members, groupFolios stays null and an empty array is
		/// returned.
		/// </summary>
		public SdlReservation[] getGroupInfo(int groupResID, ref SdlReservation res, out int[] groupFolios)
		{
			groupFolios = null;
			SqlCommand objCommand;
			SqlDataReader objReader;	
			
			List<SdlReservation> result = new List<SdlReservation>();
			List<int> folios = new List<int>();
			SdlReservation lRes;
			
			SqlConnection objCon=SdlDB.newConnection();

			try
			{
				//Get all reservations from group
				objCommand = new SqlCommand("SELECT Row_ReservationID FROM SdReservations WITH (NOLOCK) WHERE CRS_GroupReservationID=" + 
					groupResID.ToString() + " AND VenueID=" + res.VenueID.ToString() + " AND IsActive=" + SdlDB.SQLBoolean(true), objCon);
				objCon.Open();
			
				objReader = objCommand.ExecuteReader();

				int tempRow_ResID;

				while (objReader.Read())
				{
					tempRow_ResID = SdlDB.SQLGetId(objReader, 0);

					if ( tempRow_ResID > 0 )
						folios.Add(tempRow_ResID);
				}

				objReader.Close();
				// The command's connection is objCon, so this closes the same connection before
				// each member is loaded on its own.
				objCommand.Connection.Close();

				if ( folios.Count > 0 )
				{
					foreach ( int row_resId in folios )
					{
						lRes = new SdlReservation();
						if ( lRes.load(row_resId) )
						{
							result.Add(lRes);
						}
					}
					
					groupFolios = folios.ToArray();
				}
				
			}
			catch (Exception e)
			{
				objCon.Close();
				SdlDB.WriteLog(e, mVenueID, SdlDB.LogType.System);
				throw new Exception("Could not load group details", e);
			}

			return result.ToArray();
		}

		#endregion

        /// <summary>
        /// Returns 0 when the change is refused or fails, and 1 when it succeeds. It returns 2 when
        /// check-out is refused for a nonzero balance, in which case nothing is saved. It also
        /// returns 2 when allowCheckOut turns the check-out into Active Out, which is then saved.
        /// Group member results come back in groupReserStatusses, and group failures only change
        /// pMessage.
        /// </summary>
        public static int ChangeReservationStatus(ref SdlReservation pRes, int pChangeToStatus, bool pEntireGroup, out string pMessage, out List<GroupReserStatus> groupReserStatusses)
        {
            groupReserStatusses = null;
            List<int> groupActiveOutList = null;
            pMessage = "";
            int retVal = 1;

            if (pChangeToStatus < 0)
                return 0;

            if (pRes.Row_ReservationID <= 0)
                return 0;

            int oldStatus = pRes.ReservationStatusID;
            SdlReservation[] res = null;
            
            // The wait cursor is set for the group load and saves, and the previous cursor is put
            // back just before the final return.
            Cursor currCurr = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            if (pEntireGroup)
            {
                int[] folios;
                // The group is read before pRes is saved. It can hold pRes's own row as a separate
                // object, and that copy also gets the new status in changeGroupStatus.
                res = pRes.getGroupInfo(pRes.CRS_GroupID, ref pRes, out folios);
            }
            
            //Can't check in if the room already has a reservation checked in.
            if (pChangeToStatus == (int)SdlReservation.States.InHouse)
            {
                // A room may hold only one in-house reservation. The count is given this
                // reservation's ReservationID along with the room and venue.
                if (SdlVenue.CountReservationStatusOnProduct(pRes.ProductID, (int)SdlReservation.States.InHouse, pRes.ReservationID, pRes.VenueID) > 0)
                {
                    pMessage = "System does not allow you to have two InHouse reservations in the same room";
                    return 0;
                }
            }
            
            //Can not Check Out if balance is any amount greater or lesser than 0.
            if (pChangeToStatus == (int)SdlReservation.States.CheckOut)
            {
                // Check-out needs a balance of exactly zero. Any debit or credit asks the user to
                // use Active Out instead.
                if (pRes.BalanceTotal > 0)
                {
                    pMessage = "You are not permitted to check-out a guest where a balance is outstanding !\nChange Status to Active Out ?";
                    return 2;
                }
                else if (pRes.BalanceTotal < 0)
                {
                    pMessage = "You are not permitted to check out a guest where a credit balance exists !\nChange Status to Active Out ?";
                    return 2;
                }
                else
                {
                    // allowCheckOut receives the group id or the folio depending on pEntireGroup.
                    // Its result 0 blocks the change, and 2 switches the target to Active Out. It
                    // also fills groupActiveOutList, which later marks group members that must
                    // become Active Out.
                    retVal = (int)allowCheckOut(pEntireGroup ? pRes.CRS_GroupID : pRes.Row_ReservationID, pEntireGroup, ref pMessage, out groupActiveOutList);

                    if (retVal == 2)
                    {
                        pChangeToStatus = (int)SdlReservation.States.ActiveOut;
                    }
                    else if (retVal == 0)
                        return 0;
                }
            }

            // The new status is set before saving and put back to oldStatus if the save fails.
            pRes.ReservationStatusID = pChangeToStatus;

            if (pRes.save())
            {
                if (pEntireGroup)
                {
                    if (res != null)
                    {
                        bool groupIsSuccess = true;
                        string mess = changeGroupStatus(pChangeToStatus, ref res, out groupIsSuccess, groupActiveOutList, out groupReserStatusses);

                        if (!groupIsSuccess)
                        {
                            pMessage = mess;
                        }
                    }
                }
            }
            else
            {
                pRes.ReservationStatusID = oldStatus;
                return 0;
            }

            Cursor.Current = currCurr;

            return retVal;
        }

        /// <summary>
        /// Sets the reservation to Active Out and, if asked, the whole group. The group is found by
        /// GroupFolio here, not by CRS_GroupID. It returns the group's success flag, or false when
        /// the first save fails.
        /// </summary>
        public static bool MakeActiveOut(ref SdlReservation pRes, bool pEntireGroup, out string pMessage)
        {
            pMessage = "";

            int oldStatus = pRes.ReservationStatusID;
            pRes.ReservationStatusID = (int)SdlReservation.States.ActiveOut;
            if (pRes.save())
            {
                if (pEntireGroup)
                {
                    int[] folios;
                    SdlReservation[] res = pRes.getGroupInfo(pRes.GroupFolio, ref pRes, out folios);
                    if (res != null)
                    {
                        bool groupIsSuccess = true;
                        List<GroupReserStatus> list;
                        pMessage = changeGroupStatus((int)SdlReservation.States.ActiveOut, ref res, out groupIsSuccess, null, out list);

                        return groupIsSuccess;
                    }
                }
                else
                {
                    return true;
                }
            }

            pRes.ReservationStatusID = oldStatus;
            return false;
        }
        
        #region Private Methods
		
        /// <summary>
        /// Applies one status to each group member and lists the outcome per folio. It returns ""
        /// when all went through, or a message listing the refused folios. Booked, PreBooked and
        /// ActiveOut are applied to every member, and InHouse and CheckOut are checked one member
        /// at a time. Any other status leaves members unchanged, and the results of save are not
        /// checked.
        /// </summary>
        private static string changeGroupStatus(int statusID, ref SdlReservation[] groupList, out bool success, 
            List<int> pActiveOutFolios, out List<GroupReserStatus> pGroupReservationStatusses)
        {
            // For a null or empty group the result list is null. The loops below then never add to
            // it.
            if (groupList != null && groupList.Length > 0)
            {
                pGroupReservationStatusses = new List<GroupReserStatus>(); ;
            }
            else
            {
                pGroupReservationStatusses = null;
            }

            string msg = "Could not change the status of the following reservations: \n\n";
            success = true;
            GroupReserStatus elem;

            if (groupList != null)
            {
                switch (statusID)
                {
                    case (int)SdlReservation.States.Booked:
                    case (int)SdlReservation.States.PreBooked:
                    case (int)SdlReservation.States.ActiveOut:
                        foreach (SdlReservation res in groupList)
                        {
                            res.ReservationStatusID = statusID;
                            res.save();

                            elem = new GroupReserStatus();
                            elem.Folio = res.Row_ReservationID;
                            elem.IsActive = res.IsActive;
                            elem.ReservationStatusID = res.ReservationStatusID;

                            pGroupReservationStatusses.Add(elem);
                        }
                        break;
                    case (int)SdlReservation.States.InHouse:
                        foreach (SdlReservation res in groupList)
                        {
                            // Members whose room already has an in-house reservation are listed in
                            // the message and left out of the result list.
                            if (SdlVenue.CountReservationStatusOnProduct(res.ProductID, (int)SdlReservation.States.InHouse, 
                                res.ReservationID, res.VenueID) <= 0)
                            {
                                res.ReservationStatusID = statusID;
                                res.save();
                            }
                            else
                            {
                                if (success)
                                    success = false;

                                msg = msg + "Folio :" + res.Row_ReservationID.ToString() + "\n";

                                continue;
                            }

                            elem = new GroupReserStatus();
                            elem.Folio = res.Row_ReservationID;
                            elem.IsActive = res.IsActive;
                            elem.ReservationStatusID = res.ReservationStatusID;

                            pGroupReservationStatusses.Add(elem);
                        }
                        break;
                    case (int)SdlReservation.States.CheckOut:
                        foreach (SdlReservation res in groupList)
                        {
                            // Members that are already checked out are skipped and do not appear
                            // in the result list.
                            if (res.ReservationStatusID != statusID)
                            {
                                // Members who depart after today are refused. A departure tomorrow
                                // is refused, while one today or earlier is allowed.
                                if (res.DateDeparture.Date > DateTime.Now.Date)
                                {
                                    if (success)
                                        success = false;

                                    msg = msg + "Folio :" + res.Row_ReservationID.ToString() + "\n";

                                    continue;
                                }
                                else
                                {
                                    // Folios returned by allowCheckOut become Active Out and the
                                    // rest are checked out. With [101] given, member 101 becomes
                                    // Active Out and member 102 becomes CheckOut.
                                    if (pActiveOutFolios != null && pActiveOutFolios.Count > 0)
                                    {
                                        res.ReservationStatusID = statusID;

                                        foreach (int folio in pActiveOutFolios)
                                        {
                                            if (folio == res.Row_ReservationID)
                                            {
                                                res.ReservationStatusID = (int)SdlReservation.States.ActiveOut;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        res.ReservationStatusID = statusID;
                                    }

                                    // The result entry is recorded before saving, so it shows the
                                    // status that was set on the object.
                                    elem = new GroupReserStatus();
                                    elem.Folio = res.Row_ReservationID;
                                    elem.IsActive = res.IsActive;
                                    elem.ReservationStatusID = res.ReservationStatusID;

                                    pGroupReservationStatusses.Add(elem);
                                    
                                    res.save();
                                }
                            }
                        }
                        break;
                }
            }

            if (success)
                msg = "";

            return msg;
        }

        #region Private Helpers

        /// <summary>
        /// Builds a subquery over the uncancelled transactions of a reservation. It refers to the
        /// outer alias R, so the query that embeds it must name the reservation table R.
        /// </summary>
        private static string getStr(string pFieldName)
        {
            return "SELECT " + pFieldName + " FROM SdTransactions T WITH (NOLOCK) WHERE T.Row_ReservationID = R.Row_ReservationID AND T.Cancel_TransactionID IS NULL";
        }

        #endregion

        #endregion

		#endregion
	}
}
