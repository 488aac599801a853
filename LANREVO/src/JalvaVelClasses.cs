/*
 * Maps several database tables onto plain classes and writes change logs. ExpenseType saves one
 * expense row, inserting when Row_ExpenseID is not positive and updating otherwise, while
 * ExpenseTypes reads lists of them back. LordaliaLogs gathers entries through the AddLogData
 * overloads into a caller-held list, which one of the Save...Logs methods then inserts row by row
 * over SdlDB.NewLogConnection. SdlAttractions loads, saves and bulk-saves attraction rows, with
 * SaveAll sharing one connection and transaction across the private save. Every database failure
 * is rethrown wrapped in a new Exception, and most paths first log it through SdlDB.WriteLog.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace LANREVO
{
	/// <summary>
	/// One row of the ExpenseTypes table. Row_ExpenseID is the row key that decides insert versus
	/// update in Save, while ExpenseTypeID is a separate number taken from SdlDB.getNextValue with
	/// the venue and channel on insert.
	/// </summary>
	[Serializable]
	public class ExpenseType
	{
		public int Row_ExpenseID { get; set; }
		public int ExpenseTypeID { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public int VenueID { get; set; }
		public int ChannelID { get; set; }
		public bool IsActive { get; set; }
		public bool IsTaxable { get; set; }
		public bool IsCredit { get; set; }

		/// <summary>
		/// The defaults mark a new, unsaved row: the -1 ids make Save insert. IsCredit and IsActive
		/// start true, although a null database column later reads as false in
		/// ExpenseTypes.LoadAll.
		/// </summary>
		public ExpenseType()
		{
			Row_ExpenseID = -1;
			ExpenseTypeID = -1;
			Name = "";
			Description = "";
			VenueID = -1;
			ChannelID = -1;
			IsTaxable = false;
			IsCredit = true;
			IsActive = true;
		}
		/// <summary>
		/// Returns false without touching the database when VenueID is not positive, or when
		/// ExpenseTypeID is in 1..999, the range the ExpenseTypes queries select as system rows.
		/// Otherwise it returns true when the statement affected a row. The checks run in order, so
		/// ChannelID may already have been reset by the lite-channel step before a false return.
		/// Example: VenueID 4 with ExpenseTypeID 250 returns false, even for a new row whose ID
		/// would be replaced.
		/// </summary>
		public Boolean Save()
		{
			if (VenueID <= 0) { return false; }
			// For a lite channel the row is stored at venue level. ChannelID is reset to -1 on
			// this object itself, so the caller still sees the change after Save returns.
			if (ChannelID > 0 && SdlChannels.IsLiteChannel(ChannelID)) { ChannelID = -1; }
			if (ExpenseTypeID > 0 && ExpenseTypeID < 1000) { return false; }
			Boolean succes = false;
			string Query = string.Empty;
			// New rows get ExpenseTypeID from SdlDB.getNextValue, which runs on its own connection
			// before the insert and overwrites whatever ID the object held.
			if (Row_ExpenseID <= 0) {
				ExpenseTypeID = SdlDB.getNextValue(SdlDB.newConnection(),"ExpenseTypeID","ExpenseTypes", VenueID, ChannelID);
				Query = "INSERT INTO ExpenseTypes ( ExpenseTypeID,Name,Description,VenueID,ChannelID,IsActive,IsTaxable,IsCredit) VALUES (  @ExpenseTypeID ,@Name ,@Description ,@VenueID ,@ChannelID ,@IsActive ,@IsTaxable ,@IsCredit)";
			} else {
				// Updates change only Name, Description and the three flags. VenueID, ChannelID
				// and ExpenseTypeID of an existing row stay as stored, whatever this object holds.
				Query = "UPDATE ExpenseTypes SET  Name=@Name ,Description=@Description ,IsActive=@IsActive ,IsTaxable=@IsTaxable ,IsCredit=@IsCredit WHERE Row_ExpenseID=@Row_ExpenseID";
			}
			try {
				using(SqlConnection conn = SdlDB.newConnection()){
					using (SqlCommand cmdDB = new SqlCommand(Query, conn)) {
						conn.Open();
						// All parameters are added for both statements. The UPDATE text uses only
						// @Row_ExpenseID and the columns it sets; the INSERT uses all but
						// @Row_ExpenseID.
						cmdDB.Parameters.Add("@Row_ExpenseID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(Row_ExpenseID);
						cmdDB.Parameters.Add("@ExpenseTypeID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ExpenseTypeID);
						// Strings are trimmed before sending, and Name and Description are
						// declared varchar of size 50.
						cmdDB.Parameters.Add("@Name", System.Data.SqlDbType.VarChar, 50).Value = Name.Trim();
						cmdDB.Parameters.Add("@Description", System.Data.SqlDbType.VarChar, 50).Value = Description.Trim();
						cmdDB.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(VenueID);
						cmdDB.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ChannelID);
						cmdDB.Parameters.Add("@IsActive", System.Data.SqlDbType.Bit).Value = IsActive;
						cmdDB.Parameters.Add("@IsTaxable", System.Data.SqlDbType.Bit).Value = IsTaxable;
						cmdDB.Parameters.Add("@IsCredit", System.Data.SqlDbType.Bit).Value = IsCredit;
						succes = cmdDB.ExecuteNonQuery() > 0;
					}
				}
			} catch (System.Exception err) {
				// Any database failure is rethrown wrapped with the row key. Nothing is logged
				// here, unlike the other classes in this file.
				throw new System.Exception("Could not save ExpenseType: Row_ExpenseID=" + Row_ExpenseID, err);
			}
			return succes;
		}
	}

	/// <summary>
	/// Static readers for ExpenseType rows. Both queries map the same nine columns in the same
	/// order, so a column change must be made in both SELECT lists and both mapping blocks.
	/// </summary>
	[Serializable]
	public class ExpenseTypes
	{
		public static List<ExpenseType> LoadAll(int pVenueID,int pChannelID)
		{
			var lOut = new List<ExpenseType>();
			if(pChannelID <= 0){ return lOut; }
			var lIsLite = pChannelID > 0 && SdlChannels.IsLiteChannel(pChannelID);
			if (lIsLite && pVenueID <= 0) { return lOut; }
			string query = string.Empty;
			query = "SELECT  Row_ExpenseID ,ExpenseTypeID ,Name ,Description ,VenueID ,ChannelID ,IsActive ,IsTaxable ,IsCredit FROM ExpenseTypes " +
					" WITH (NOLOCK)" +
					" WHERE ExpenseTypeID < 1000";    //need credit system expenses for filtering
			// A non-positive channel has already returned, so this branch is always taken and the
			// OR clause is always appended.
			if(pVenueID > 0 || pChannelID > 0){
				query += " OR ";
				if (lIsLite) {
					query += " (VenueID=@VenueID AND ChannelID IS NULL)";
				} else {
					query += " ChannelID=@ChannelID";
				}
			}
			try {
				using(SqlConnection conn = SdlDB.newConnection()){
					using (SqlCommand cmdDB = new SqlCommand(query, conn)) {
						conn.Open();
						// Both parameters are added whichever clause was appended; only the one
						// named in the query text is used.
						cmdDB.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
						cmdDB.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelID);
						using(SqlDataReader drdr = cmdDB.ExecuteReader()){
							// When there are no rows, the list is returned empty rather than null.
							if (drdr != null && drdr.HasRows) {
								while (drdr.Read()) {
									var item=new ExpenseType();
									item.Row_ExpenseID = SdlDB.SQLGetId(drdr, 0);
									item.ExpenseTypeID = SdlDB.SQLGetId(drdr, 1);
									item.Name = SdlDB.SQLGetString(drdr, 2);
									item.Description = SdlDB.SQLGetString(drdr, 3);
									item.VenueID = SdlDB.SQLGetId(drdr, 4);
									item.ChannelID = SdlDB.SQLGetId(drdr, 5);
									// A null bit column reads as false, so a row with a null
									// IsCredit loads as false even though a new ExpenseType
									// defaults to true.
									item.IsActive = !drdr.IsDBNull(6) && drdr.GetBoolean(6);
									item.IsTaxable = !drdr.IsDBNull(7) && drdr.GetBoolean(7);
									item.IsCredit = !drdr.IsDBNull(8) && drdr.GetBoolean(8);
									lOut.Add(item);
								}
							}
						}
					}
				}
			} catch (System.Exception err) {
				// Failures are rethrown wrapped with both inputs in the message, without logging.
				throw new System.Exception("Could not Load ExpenseTypes: VenueID=" + pVenueID + ", ChannelID=" + pChannelID, err);
			}
			return lOut;
		}
		/// <summary>
		/// Reads only rows whose VenueID and ChannelID are both -1 and whose ExpenseTypeID is below
		/// 1000, using no parameters. Its mapping matches LoadAll column for column.
		/// </summary>
		private static List<ExpenseType> getSystemExpenses()
		{
			var lOut = new List<ExpenseType>();
			string query = string.Empty;
			query = "SELECT  Row_ExpenseID ,ExpenseTypeID ,Name ,Description ,VenueID ,ChannelID ,"+
				"IsActive ,IsTaxable ,IsCredit FROM ExpenseTypes WITH (NOLOCK) " +
				" WHERE VenueID = -1 AND ChannelID = -1 AND ExpenseTypeID < 1000";
			try {
				using(SqlConnection conn = SdlDB.newConnection()){
					using (SqlCommand cmdDB = new SqlCommand(query, conn)) {
						conn.Open();
						using(SqlDataReader drdr = cmdDB.ExecuteReader()){
							if (drdr != null && drdr.HasRows) {
								while (drdr.Read()) {
									var item=new ExpenseType();
									item.Row_ExpenseID = SdlDB.SQLGetId(drdr, 0);
									item.ExpenseTypeID = SdlDB.SQLGetId(drdr, 1);
									item.Name = SdlDB.SQLGetString(drdr, 2);
									item.Description = SdlDB.SQLGetString(drdr, 3);
									item.VenueID = SdlDB.SQLGetId(drdr, 4);
									item.ChannelID = SdlDB.SQLGetId(drdr, 5);
									item.IsActive = !drdr.IsDBNull(6) && drdr.GetBoolean(6);
									item.IsTaxable = !drdr.IsDBNull(7) && drdr.GetBoolean(7);
									item.IsCredit = !drdr.IsDBNull(8) && drdr.GetBoolean(8);
									lOut.Add(item);
								}
							}
						}
					}
				}
			} catch (System.Exception err) {
				throw new System.Exception("Could not Load System Expenses", err);
			}
			return lOut;
		}
	}


	/// <summary>
	/// One log entry, filled only partly by whichever AddLogData overload built it. Fields an
	/// overload does not set keep their defaults (0, null or DateTime.MinValue) and are sent as
	/// such by the Save...Logs methods.
	/// </summary>
	public class LordaliaLogs
	{

		private int mLogID;
		public  int LogID
		{
			get { return this.mLogID; }
			set { this.mLogID = value; }
		}


		private System.DateTime mLogDate;
		public  System.DateTime LogDate
		{
			get { return this.mLogDate; }
			set { this.mLogDate = value; }
		}


		private int mVenueID;
		public  int VenueID
		{
			get { return this.mVenueID; }
			set { this.mVenueID = value; }
		}


		private int mChannelID;
		public  int ChannelID
		{
			get { return this.mChannelID; }
			set { this.mChannelID = value; }
		}


		private int mProductTypeID;
		public  int ProductTypeID
		{
			get { return this.mProductTypeID; }
			set { this.mProductTypeID = value; }
		}


		private string mRoomCode;
		public  string RoomCode
		{
			get { return this.mRoomCode; }
			set { this.mRoomCode = value; }
		}
		
		public string HotelCode { get; set; }

		private int mRateNameID;
		public  int RateNameID
		{
			get { return this.mRateNameID; }
			set { this.mRateNameID = value; }
		}


		private string mRateCode;
		public  string RateCode
		{
			get { return this.mRateCode; }
			set { this.mRateCode = value; }
		}


		private System.DateTime mStartDate;
		public  System.DateTime StartDate
		{
			get { return this.mStartDate; }
			set { this.mStartDate = value; }
		}


		private System.DateTime mEndDate;
		public  System.DateTime EndDate
		{
			get { return this.mEndDate; }
			set { this.mEndDate = value; }
		}

		/// <summary>
		/// Each AddLogData overload creates the list when the caller passes null, which is why the
		/// list is passed by ref. This one records the date range of a reservation bundle message
		/// plus the room code and product type, leaving the venue, channel and rate fields unset.
		/// </summary>
		public static void AddLogData(ref List<LordaliaLogs> pLogs, SdlReservation.BundleMessage pRateMessage, SdlRoomType.RoomInfo pRoomInfo) {
			if (pLogs == null) { pLogs = new List<LordaliaLogs>(); }
			var lLog=new LordaliaLogs();
			lLog.StartDate = pRateMessage.StartDate;
			lLog.EndDate = pRateMessage.EndDate;
			lLog.RoomCode = pRoomInfo.RoomCode;
			lLog.ProductTypeID = pRoomInfo.ProductTypeID;
			pLogs.Add(lLog);
		}
		/// <summary>
		/// Works like the reservation overload but reads a rate bundle message, and it also records
		/// the rate code and rate name ID given by the caller.
		/// </summary>
		public static void AddLogData(ref List<LordaliaLogs> pLogs, SdhRate.BundleMessage pRateMessage, SdlRoomType.RoomInfo pRoomInfo, int pRateNameID, string pRateCode) {
			if (pLogs == null) { pLogs = new List<LordaliaLogs>(); }
			var lLog=new LordaliaLogs();
			lLog.StartDate = pRateMessage.StartDate;
			lLog.EndDate = pRateMessage.EndDate;
			lLog.RoomCode = pRoomInfo.RoomCode;
			lLog.ProductTypeID = pRoomInfo.ProductTypeID;
			lLog.RateCode = pRateCode;
			lLog.RateNameID = pRateNameID;
			pLogs.Add(lLog);
		}
		/// <summary>
		/// Records the venue, channel, room code, product type and hotel code of a room setup, with
		/// no dates or rate fields; these are the fields SaveSRSIntegratorLogs writes.
		/// </summary>
		public static void AddLogData(ref List<LordaliaLogs> pLogs, RoomSetup pRoom) {
			if (pLogs == null) { pLogs = new List<LordaliaLogs>(); }
			var lLog=new LordaliaLogs();
			lLog.VenueID = pRoom.VenueID;
			lLog.ChannelID = pRoom.ChannelID;
			lLog.RoomCode = pRoom.RoomCode;
			lLog.ProductTypeID = pRoom.ProductTypeID;
			lLog.HotelCode = pRoom.HotelCode;
			pLogs.Add(lLog);
		}
		/// <summary>
		/// Adds one entry per rate with a positive RateNameID, carrying the room's venue, channel
		/// and product type but no room code. Example: rates with RateNameIDs 5, 0 and 9 add two
		/// entries.
		/// </summary>
		public static void AddLogData(ref List<LordaliaLogs> pLogs, RoomSetup pRoom, List<RoomSetup.Rate> pRates) {
			if (pLogs == null) { pLogs = new List<LordaliaLogs>(); }
			for (int i = 0;i < pRates.Count; i++){
				if (pRates[i].RateNameID > 0) {
					var lLog=new LordaliaLogs();
					lLog.VenueID = pRoom.VenueID;
					lLog.ChannelID = pRoom.ChannelID;
					lLog.ProductTypeID = pRoom.ProductTypeID;
					lLog.RateCode = pRates[i].RateCode;
					lLog.RateNameID = pRates[i].RateNameID;
					pLogs.Add(lLog);
				}
			}
		}

		/// <summary>
		/// Inserts one RateLogs row per entry over a single open log connection, with a new command
		/// for each row, and all rows share pLogDate. VenueID comes from each entry but ChannelID
		/// comes from pChannelID, and pVenueID serves only the error log. There is no transaction,
		/// so rows inserted before a failure remain.
		/// </summary>
		public static bool SaveRateLogs(List<LordaliaLogs> pLogs, int pVenueID, int pChannelID, DateTime pLogDate) {
			bool lOut = false;
			try {
				string query = "INSERT INTO RateLogs ( LogDate,VenueID,ChannelID,ProductTypeID,RoomCode,RateNameID,RateCode,StartDate,EndDate) VALUES ( @LogDate,@VenueID,@ChannelID,@ProductTypeID,@RoomCode,@RateNameID,@RateCode,@StartDate,@EndDate)";
				using(SqlConnection conn = SdlDB.NewLogConnection()){
					conn.Open();
					for(int i = 0;i < pLogs.Count; i++){
						using(SqlCommand cmdDB = new SqlCommand(query, conn)){
							cmdDB.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pLogs[i].VenueID);
							cmdDB.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = pChannelID;
							cmdDB.Parameters.Add("@ProductTypeID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pLogs[i].ProductTypeID);
							cmdDB.Parameters.Add("@RoomCode", System.Data.SqlDbType.NVarChar).Value = SdlDB.setStringPar(pLogs[i].RoomCode, false);
							cmdDB.Parameters.Add("@RateNameID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pLogs[i].RateNameID);
							cmdDB.Parameters.Add("@RateCode", System.Data.SqlDbType.NVarChar).Value = SdlDB.setStringPar(pLogs[i].RateCode, false);
							cmdDB.Parameters.Add("@LogDate", System.Data.SqlDbType.DateTime).Value = SdlDB.SQLSetDateTimeParm(pLogDate);
							cmdDB.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = SdlDB.SQLSetDateTimeParm(pLogs[i].StartDate);
							cmdDB.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = SdlDB.SQLSetDateTimeParm(pLogs[i].EndDate);
							// Each insert overwrites lOut, so the result reflects only the last
							// row, and an empty list returns false.
							lOut = (cmdDB.ExecuteNonQuery() > 0);
						}
					}
				}
			} catch (System.Exception err) {
				// The error is logged under pVenueID and then rethrown wrapped, so callers still
				// see the failure.
				SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("RateLogs : Error in RateLogs table, could not save Rate Log", err);
			}
			return lOut;
		}

		/// <summary>
		/// Follows the same pattern as SaveRateLogs but writes to AvailabilityLogs. Here both
		/// VenueID and ChannelID come from the parameters, and only the product type, room code and
		/// dates are taken from each entry.
		/// </summary>
		public static bool SaveAvailabilityLogs(List<LordaliaLogs> pLogs, int pVenueID, int pChannelID, DateTime pLogDate) {
			bool lOut = false;
			try {
				string query = "INSERT INTO AvailabilityLogs ( LogDate,VenueID,ChannelID,ProductTypeID,RoomCode,StartDate,EndDate) VALUES ( @LogDate,@VenueID,@ChannelID,@ProductTypeID,@RoomCode,@StartDate,@EndDate)";
				using(SqlConnection conn = SdlDB.NewLogConnection()){
					conn.Open();
					for(int i = 0;i < pLogs.Count; i++){
						using(SqlCommand cmdDB = new SqlCommand(query, conn)){
							cmdDB.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
							cmdDB.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = pChannelID;
							cmdDB.Parameters.Add("@ProductTypeID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pLogs[i].ProductTypeID);
							cmdDB.Parameters.Add("@RoomCode", System.Data.SqlDbType.NVarChar).Value = SdlDB.setStringPar(pLogs[i].RoomCode, false);
							cmdDB.Parameters.Add("@LogDate", System.Data.SqlDbType.DateTime).Value = SdlDB.SQLSetDateTimeParm(pLogDate);
							cmdDB.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = SdlDB.SQLSetDateTimeParm(pLogs[i].StartDate);
							cmdDB.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = SdlDB.SQLSetDateTimeParm(pLogs[i].EndDate);
							lOut = (cmdDB.ExecuteNonQuery() > 0);
						}
					}
				}
			} catch (System.Exception err) {
				SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("AvailabilityLogs : Error in AvailabilityLogs table, could not save Availability Log", err);
			}
			return lOut;
		}

		/// <summary>
		/// Inserts one SRSIntegratorLogs row per entry, taking VenueID and ChannelID from each
		/// entry as they are. Unlike the other two savers it returns nothing, and it opens the
		/// connection only once the first command is ready, so an empty list never opens it.
		/// </summary>
		public static void SaveSRSIntegratorLogs(List<LordaliaLogs> pLogs, DateTime pLogDate) {
			try {
				using(SqlConnection conn = SdlDB.NewLogConnection()){
					for(int i = 0;i < pLogs.Count; i++){
						string query = "INSERT INTO SRSIntegratorLogs ( LogDate,VenueID,ChannelID,ProductTypeID,RoomCode,HotelCode,RateNameID,RateCode) VALUES ( @LogDate,@VenueID,@ChannelID,@ProductTypeID,@RoomCode,@HotelCode,@RateNameID,@RateCode)";
						using(SqlCommand cmdDB = new SqlCommand(query, conn)){
							cmdDB.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pLogs[i].VenueID;
							cmdDB.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = pLogs[i].ChannelID;
							cmdDB.Parameters.Add("@ProductTypeID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pLogs[i].ProductTypeID);
							cmdDB.Parameters.Add("@RoomCode", System.Data.SqlDbType.NVarChar).Value = SdlDB.setStringPar(pLogs[i].RoomCode, false);
							cmdDB.Parameters.Add("@HotelCode", System.Data.SqlDbType.NVarChar).Value = SdlDB.setStringPar(pLogs[i].HotelCode, false);
							cmdDB.Parameters.Add("@LogDate", System.Data.SqlDbType.DateTime).Value = SdlDB.SQLSetDateTimeParm(pLogDate);
							cmdDB.Parameters.Add("@RateNameID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pLogs[i].RateNameID);
							cmdDB.Parameters.Add("@RateCode", System.Data.SqlDbType.NVarChar).Value = SdlDB.setStringPar(pLogs[i].RateCode, false);
							if (conn.State != System.Data.ConnectionState.Open) { conn.Open(); }
							cmdDB.ExecuteNonQuery();
						}
					}
				}
			} catch(Exception err) {
				// The failure is logged under the first entry's VenueID, or under -1 when
				// SdlDB.ListIsNullOrEmpty reports the list null or empty.
				SdlDB.WriteLog(err, SdlDB.ListIsNullOrEmpty(pLogs) ? -1 : pLogs[0].VenueID, SdlDB.LogType.System);
				throw new Exception("SRSIntegratorLogs : Error in SRSIntegratorLogs table, could not save SRS Integrator Log", err);
			}
		}		
	}

	/// <summary>
	/// One attraction row. AttractionID -1 marks an unsaved attraction, DistanceUnit starts as
	/// kilometers and IsActive starts as true.
	/// </summary>
	[Serializable]
	public class SdlAttractions
	{
		private string mName = string.Empty;
		public string Name
		{
			get { return this.mName; }
			set { this.mName = value; }
		}

		private string mType = string.Empty;
		public string Type
		{
			get { return this.mType; }
			set { this.mType = value; }
		}

		private string mDistanceUnit = "kilometers";
		public string DistanceUnit
		{
			get { return this.mDistanceUnit; }
			set { this.mDistanceUnit = value; }
		}

		private decimal mDistance;
		public decimal Distance
		{
			get { return this.mDistance; }
			set { this.mDistance = value; }
		}

		private int mVenueID = -1;
		public int VenueID
		{
			get { return this.mVenueID; }
			set { this.mVenueID = value; }
		}

		private int mAttractionID = -1;
		public int AttractionID
		{
			get { return this.mAttractionID; }
			set { this.mAttractionID = value; }
		}

		private bool mIsActive = true;
		public bool IsActive
		{
			get { return this.mIsActive; }
			set { this.mIsActive = value; }
		}

		/// <summary>
		/// Starts at 0; both save paths turn any non-positive value into -1 before writing.
		/// </summary>
		public int ChannelPropertyID { get; set; }

		/// <summary>
		/// Returns the venue's attractions for one channel property, or those with no channel
		/// property when pChannelPropertyID is not positive. Both numbers are written directly into
		/// the query text. Example: venue 12 with property 0 gives WHERE VenueID=12 AND
		/// ChannelPropertyID IS NULL, while property 3 gives ChannelPropertyID=3.
		/// </summary>
		public static List<SdlAttractions> GetAttractions(int pVenueID, int pChannelPropertyID) {
			var lOut = new List<SdlAttractions>();
			try {
				string lSQLstr = "SELECT AttractionID,VenueID,Name,Type,DistanceUnit,Distance,IsActive,ChannelPropertyID FROM SdlAttractions " +
					"(NOLOCK)" +
					" WHERE VenueID=" + pVenueID;

				lSQLstr += " AND ChannelPropertyID" + (pChannelPropertyID > 0 ? "=" + pChannelPropertyID : " IS NULL");
				using(var lSQLconn = SdlDB.newConnection()){
					lSQLconn.Open();
					using(SqlCommand lSQLcmd = new SqlCommand(lSQLstr, lSQLconn)){
						using (SqlDataReader drdr = lSQLcmd.ExecuteReader()) {
							while (drdr.Read()) {
								var attraction=new SdlAttractions();
								attraction.AttractionID = SdlDB.SQLGetId(drdr, 0);
								attraction.VenueID = SdlDB.SQLGetId(drdr, 1);
								attraction.Name = SdlDB.SQLGetString(drdr, 2);
								attraction.Type = SdlDB.SQLGetString(drdr, 3);
								attraction.DistanceUnit = SdlDB.SQLGetString(drdr, 4);
								attraction.Distance = SdlDB.SQLGetDecimal(drdr, 5);
								attraction.IsActive = !drdr.IsDBNull(6) && drdr.GetBoolean(6);
								attraction.ChannelPropertyID = SdlDB.SQLGetId(drdr, 7);
								// The clone is shallow, and each row already gets a new object, so
								// the copy adds nothing to what is stored.
								lOut.Add((SdlAttractions)attraction.MemberwiseClone());
							}
						}
					}
				}
			} catch(Exception lErr) {
				SdlDB.WriteLog(lErr, pVenueID, SdlDB.LogType.System);
				throw new Exception("SdlAttractions : Error in Attractions table, could not load Attractions", lErr);
			}
			return lOut;
		}

		/// <summary>
		/// Fills this object from the row with its AttractionID and returns true, overwriting every
		/// field from that row. It returns false when AttractionID is not positive (no query is
		/// run) or when no row matches.
		/// </summary>
		public bool load()
		{
			if (mAttractionID <= 0) { return false; }
			bool lSucces = false;
			try {
				string lSQLstr = "SELECT AttractionID,VenueID,Name,Type,DistanceUnit,Distance,IsActive,ChannelPropertyID FROM SdlAttractions " +
					"(NOLOCK)" + 
					" WHERE AttractionID=" + mAttractionID;
				using(var lSQLconn = SdlDB.newConnection()){
					lSQLconn.Open();
					using(SqlCommand lSQLcmd = new SqlCommand(lSQLstr, lSQLconn)){
						using (SqlDataReader drdr = lSQLcmd.ExecuteReader()) {
							if (drdr.Read()) {
								AttractionID = SdlDB.SQLGetId(drdr, 0);
								VenueID = SdlDB.SQLGetId(drdr, 1);
								Name = SdlDB.SQLGetString(drdr, 2);
								Type = SdlDB.SQLGetString(drdr, 3);
								DistanceUnit = SdlDB.SQLGetString(drdr, 4);
								Distance = SdlDB.SQLGetDecimal(drdr, 5);
								IsActive = !drdr.IsDBNull(6) && drdr.GetBoolean(6);
								ChannelPropertyID = SdlDB.SQLGetId(drdr, 7);
								lSucces = true;
							}
						}
					}
				}
			} catch(Exception lErr) {
				// mVenueID may still be -1 here if the load failed before any field was read.
				SdlDB.WriteLog(lErr, mVenueID, SdlDB.LogType.System);
				throw new Exception("SdlAttractions : Error in Attractions table, could not load Attractions", lErr);
			}
			return lSucces;
		}


		/// <summary>
		/// Returns false for a non-positive VenueID or an empty Name or Type. The checks here also
		/// fill in defaults on this object before the connection opens; the method then opens its
		/// own connection and hands it to the private save, which repeats these checks.
		/// </summary>
		public bool save()
		{
            if ((mVenueID <= 0) || string.IsNullOrEmpty(mName) || string.IsNullOrEmpty(mType)) { return false; }
			if (string.IsNullOrEmpty(mDistanceUnit)) { mDistanceUnit="kilometers"; }
			if (ChannelPropertyID <= 0) { ChannelPropertyID=-1; }
			bool lSucces = false;
			try {
				string lSQLstr = string.Empty;
				using(SqlConnection conn = SdlDB.newConnection()){
					conn.Open();
					lSucces = save(conn);
				}
			} catch(Exception lErr) {
				SdlDB.WriteLog(lErr, mVenueID, SdlDB.LogType.System);
				throw new Exception("SdlAttractions : Error in Attractions table, could not save Attraction", lErr);
			}
			return lSucces;
		}
		
		/// <summary>
		/// Performs the insert or update on a caller's connection, opening it when needed, and
		/// enlists the command in pTran when one is given so that SaveAll can roll back the whole
		/// batch. A non-positive AttractionID means insert: the OUTPUT clause returns the new key,
		/// which is stored back on this object, so a second save updates instead.
		/// </summary>
		private bool save( SqlConnection pConn, SqlTransaction pTran=null ) {
			if ((mVenueID <= 0) || string.IsNullOrEmpty(mName) || string.IsNullOrEmpty(mType)) { return false; }
			if (string.IsNullOrEmpty(mDistanceUnit)) { mDistanceUnit="kilometers"; }
			if (ChannelPropertyID <= 0) { ChannelPropertyID=-1; }
			bool lSucces = false;
			try {
				string lSQLstr = string.Empty;
				if (pConn.State != System.Data.ConnectionState.Open) { pConn.Open(); }
				bool lIsInsert = mAttractionID <= 0;
				if (lIsInsert) {
					lSQLstr = "INSERT INTO SdlAttractions ( VenueID,Name,Type,DistanceUnit,Distance,IsActive,ChannelPropertyID ) OUTPUT inserted.AttractionID VALUES ( @VenueID,@Name,@Type,@DistanceUnit,@Distance,@IsActive,@ChannelPropertyID)";
				} else {
					// The WHERE clause also matches VenueID, so an update for an attraction stored
					// under another venue affects no row and returns false. For the same reason,
					// setting VenueID can never move a row to another venue.
					lSQLstr = "UPDATE SdlAttractions SET VenueID=@VenueID,Name=@Name,Type=@Type,DistanceUnit=@DistanceUnit,Distance=@Distance,IsActive=@IsActive,ChannelPropertyID=@ChannelPropertyID WHERE VenueID=@VenueID AND AttractionID=@AttractionID";
				}
				using (SqlCommand lSQLcmd = new SqlCommand(lSQLstr, pConn)) {
					lSQLcmd.Parameters.Add("@AttractionID",System.Data.SqlDbType.Int).Value=SdlDB.SQLSetIdParm(mAttractionID);
					lSQLcmd.Parameters.Add("@VenueID",System.Data.SqlDbType.Int).Value=SdlDB.SQLSetIdParm(mVenueID);
					lSQLcmd.Parameters.Add("@Name",System.Data.SqlDbType.VarChar).Value=SdlDB.setStringPar(mName, false);
					lSQLcmd.Parameters.Add("@Type",System.Data.SqlDbType.VarChar).Value=SdlDB.setStringPar(mType, false);
					lSQLcmd.Parameters.Add("@DistanceUnit",System.Data.SqlDbType.VarChar).Value=SdlDB.setStringPar(mDistanceUnit, false);
					lSQLcmd.Parameters.Add("@Distance",System.Data.SqlDbType.Decimal).Value=mDistance;
					lSQLcmd.Parameters.Add("@IsActive",System.Data.SqlDbType.Bit).Value=mIsActive;
					lSQLcmd.Parameters.Add("@ChannelPropertyID",System.Data.SqlDbType.Int).Value=SdlDB.SQLSetIdParm(ChannelPropertyID);
					if (pTran != null) { lSQLcmd.Transaction=pTran; }
					if (lIsInsert) {
						// ExecuteScalar returns the first column of the first row, which here is
						// the inserted AttractionID.
						mAttractionID=(int)lSQLcmd.ExecuteScalar();
						lSucces = mAttractionID > 0;
					} else {
						lSucces = lSQLcmd.ExecuteNonQuery() > 0;
					}
				}
			} catch(Exception lErr) {
				SdlDB.WriteLog(lErr, mVenueID, SdlDB.LogType.System);
				throw new Exception("SdlAttractions : Error in Attractions table, could not save Attraction", lErr);
			}
			return lSucces;
		}
		
		/// <summary>
		/// Saves every attraction on one connection in one transaction. The first save that returns
		/// false rolls back the whole batch and returns false, and any exception rolls back, is
		/// logged and is rethrown wrapped. An empty list commits nothing and returns true.
		/// </summary>
		public static bool SaveAll(List<SdlAttractions> attractions) {
			// Errors are logged under the first attraction's venue, or under -1 when the list is
			// null or empty.
			int logVenueID = SdlDB.ListIsNullOrEmpty(attractions) ? -1 : attractions[0].VenueID;
			try {
				SqlTransaction lTran=null;
				using (SqlConnection lConn = SdlDB.newConnection()) {
					try {
						lConn.Open();
						lTran=lConn.BeginTransaction();
						foreach (var attraction in attractions) {
							if (!attraction.save(lConn, lTran)) { 
								lTran.Rollback();
 								return false;
							}
						}
						lTran.Commit();
					} catch (Exception lErr) {
						if (lTran != null) { lTran.Rollback(); }
						SdlDB.WriteLog(lErr, logVenueID, SdlDB.LogType.System);
						throw new Exception("SdlAttractions : Error in Attractions table, could not save Attractions", lErr);
					}
				}
				return true;
			} catch (Exception lErr) {
				SdlDB.WriteLog(lErr, logVenueID, SdlDB.LogType.System);
				throw new Exception("SdlAttractions : Error in Attractions table, could not save Attractions", lErr);
			}
		}
	}
}
