/*
 * Imports database update scripts into the SsScripts table and runs them at startup.
 * UpdateDBScripts first runs fixed maintenance steps, then starts runBackgroundScripts on its own
 * thread. It then reads UpdateDB.xml and UpdateDB.json from the application folder, inserting each
 * script through saveToDB. Whenever an import runs at least one insert, paintScripts loads and
 * executes the stored scripts. Its outcome is written into the shared static mResponse, which
 * UpdateDBScripts resets on each call and returns at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace BelraBex
{
	#region public class DBScripts : 

	public class DBScripts
	{
		/// <summary>
		/// Result of UpdateDBScripts: Success is set false only when script execution fails, and
		/// Restart is set true once scripts have loaded and executed.
		/// </summary>
		public struct Response
		{
			public bool Success;
			public bool Restart;
		}
		#region Variables

		/// <summary>
		/// Shared between UpdateDBScripts and paintScripts, so calls to UpdateDBScripts must not
		/// overlap.
		/// </summary>
		private static Response mResponse;

		#endregion

		#region Exposed Methods

		/// <summary>
		/// Returns 0 when UpdateDB.json is absent.
		/// </summary>
		public static int GetMaxScriptID()
		{
			int mResult	= 0;
			string UpdateFile   = AppDomain.CurrentDomain.BaseDirectory + @"\UpdateDB.json";

			if (File.Exists(UpdateFile))
			{
				using (StreamReader file = new StreamReader(UpdateFile))
				{
					string mJSONString = file.ReadToEnd();

					var lScripts = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Structs.DBScriptInfo>>(mJSONString);

					// Takes the ID of the last entry in file order, so this is the highest ID only
					// when the file lists scripts in ascending ID order.
					mResult = lScripts.LastOrDefault().mScriptID;
				}
			}

			return mResult;

		}

		public static Response UpdateDBScripts(int pVenueID)
		{
			mResponse = new Response();
			mResponse.Success = true;

			string UpdateFile;

			// Each maintenance step has its own try, so a failure is logged and the next step
			// still runs.
			try
			{
				List<Structs.DBParam> lDbParams = new List<Structs.DBParam>();
				lDbParams.Add(new Structs.DBParam { Name = "@SeqID", DBType = DbType.Int32, Value = 0 });

				using (DatabaseHandlers.DatabaseInterface.IDatabase lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDb.CreateCommand("MetaUpdateSequences");
					lDb.SetCommandTimeout(0);
					lDb.SetCommandType(CommandType.StoredProcedure);
					lDb.AddParameter("@SeqID", DbType.Int32, 0, ParameterDirection.Input);
					lDb.ExecuteNonQuery();
				}

				using (DatabaseHandlers.DatabaseInterface.IDatabase lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDb.CreateCommand("LinkContacts");
					lDb.SetCommandTimeout(0);
					lDb.SetCommandType(CommandType.StoredProcedure);
					lDb.ExecuteNonQuery();
				}

				SdhAccountRates.FixAgentRates();
			}
			catch (Exception lEx)
			{
				SBase.Utils.WriteLog(lEx, SBase.Utils.LogType.FileAndDatabase);
			}

			try
			{
				// Counts user tables that have no primary key, skipping the sym_ and dba_ prefixes
				// and dtproperties, and only logs a warning if any exist.
				if (SBase.Utils.CountRows("sysobjects so", "where so.type = 'u' and so.name not like 'sym_%' and so.name not like 'dba_%' and so.name <> 'dtproperties' and so.name not in (SELECT TABLE_NAME FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE WHERE TABLE_NAME not like 'sym_%' AND TABLE_NAME <> 'dtproperties' AND OBJECTPROPERTY(OBJECT_ID(CONSTRAINT_SCHEMA + '.' + QUOTENAME(CONSTRAINT_NAME)), 'IsPrimaryKey') = 1)") > 0)
				{
					SBase.Utils.WriteLog("Could not verify primary IDs, please contact Lordalia Support to verify.", SBase.Utils.LogType.FileAndDatabase);
				}

			}
			catch (Exception lEx)
			{
				SBase.Utils.WriteLog(lEx, SBase.Utils.LogType.FileAndDatabase);
			}

			try
			{
				// run background scripts on a seperate thread
				System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(DBScripts.runBackgroundScripts));
				t.Priority = System.Threading.ThreadPriority.Normal;
				// A background thread does not keep the process alive, so the cleanup may be cut
				// short if the application exits first.
				t.IsBackground = true;
				t.Start();
			}
			catch (Exception lEx)
			{
				SBase.Utils.WriteLog(lEx, SBase.Utils.LogType.FileAndDatabase);
			}

			try
			{
				using (DatabaseHandlers.DatabaseInterface.IDatabase lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					// Guarded by the COL_LENGTH check, so the rename and drops run only while
					// ReplicationOnly is missing and repeat runs do nothing.
					lDb.CreateCommand("IF COL_LENGTH('SsScripts','ReplicationOnly') IS NULL BEGIN EXEC SP_RENAME 'SsScripts.StopOnError', 'ReplicationOnly', 'COLUMN'; ALTER TABLE SsScripts DROP DF_SsScripts_RunMetaUpdate; ALTER TABLE SsScripts DROP DF_SsScripts_TransactionIdent; ALTER TABLE SsScripts DROP COLUMN RunMetaUpdate; ALTER TABLE SsScripts DROP COLUMN ProgramVersion; ALTER TABLE SsScripts DROP COLUMN TransactionIdent; END");
					lDb.SetCommandTimeout(0);
					lDb.ExecuteNonQuery();
				}
			}
			catch (Exception lEx)
			{
				SBase.Utils.WriteLog(lEx, SBase.Utils.LogType.FileAndDatabase);
			}

			// With no row for ScriptID 0, every stored script is deleted, so the file imports
			// below insert them all again.
			if (SBase.Utils.CountRows("SsScripts", "WHERE ScriptID=0") <= 0)
			{
				using (DatabaseHandlers.DatabaseInterface.IDatabase lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDb.CreateCommand("DELETE FROM SsScripts");
					lDb.SetCommandTimeout(0);
					lDb.ExecuteNonQuery();
				}
			}

			UpdateFile = AppDomain.CurrentDomain.BaseDirectory + @"\UpdateDB.xml";
			if (File.Exists(UpdateFile) && readXml(UpdateFile))
			{
				paintScripts(pVenueID);
			}

			// Builds the .json path by replacing xml in the .xml path. If both files add scripts,
			// paintScripts runs twice, and a failure in the first run leaves Success false even if
			// the second succeeds.
			UpdateFile = UpdateFile.Replace("xml", "json");
			if (File.Exists(UpdateFile) && readJson(UpdateFile))
			{
				paintScripts(pVenueID);
			}

			return mResponse;
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Run background script on a seperate thread
		/// </summary>
		private static void runBackgroundScripts ()
		{
			// All five updates share one try, so the first failing statement skips the remaining
			// ones.
			try
			{
				SBase.Utils.WriteLog("Starting background scripts", SBase.Utils.LogType.FileAndDatabase);
				string mSQL = "";

				// If SdTransactions.Reversed_SalesReconID is not null, then set it to null
				mSQL = @"UPDATE SdTransactions SET Reversed_SalesReconID = NULL WHERE Reversed_SalesReconID IS NOT NULL;";

				using (DatabaseHandlers.DatabaseInterface.IDatabase lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDb.CreateCommand(mSQL);
					lDb.SetCommandTimeout(0);
					lDb.ExecuteNonQuery();
				}

				// If SdQuoteTransactions.Reversed_SalesReconID is not null, then set it to null
				mSQL = @"UPDATE SdQuoteTransactions SET Reversed_SalesReconID = NULL WHERE Reversed_SalesReconID IS NOT NULL;";

				using (DatabaseHandlers.DatabaseInterface.IDatabase lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDb.CreateCommand(mSQL);
					lDb.SetCommandTimeout(0);
					lDb.ExecuteNonQuery();
				}

				// If SdTransactions.Reversed_MonthEndID is null, then set it to first next month end id match
				mSQL = @"UPDATE SdTransactions SET Reversed_MonthEndID = (select min(M.MonthEndID) from SdlMonthEnds M (nolock) where M.MonthEndID >= SdTransactions.MonthEndID AND M.MonthEndDate > SdTransactions.DateChanged) WHERE SdTransactions.Reversed_MonthEndID IS NULL AND SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.MonthEndID IS NOT NULL;";

				using (DatabaseHandlers.DatabaseInterface.IDatabase lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDb.CreateCommand(mSQL);
					lDb.SetCommandTimeout(0);
					lDb.ExecuteNonQuery();
				}

				// If SdTransactions.Reversed_SalesReconID is null, then set it to first next sales recon id match
				mSQL = @"UPDATE SdTransactions SET Reversed_SalesReconID = (select min(D.SalesReconID) from SdSalesRecon D (nolock) where D.SalesReconID >= SdTransactions.SalesReconID AND D.SalesReconDate > SdTransactions.DateChanged) WHERE SdTransactions.Reversed_SalesReconID IS NULL AND SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.SalesReconID IS NOT NULL;";

				using (DatabaseHandlers.DatabaseInterface.IDatabase lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDb.CreateCommand(mSQL);
					lDb.SetCommandTimeout(0);
					lDb.ExecuteNonQuery();
				}

                // If SdTransactions.Reversed_CashUp is null, then set it to first next cashup number match
				mSQL = @"SELECT CashUpNumber, DateCashedUp, UserID into #TmpCashups FROM SdTransactions T (NOLOCK) where CashUpNumber IS NOT NULL group by CashUpNumber,DateCashedUp,UserID order by CashUpNumber; UPDATE SdTransactions SET Reversed_CashUpNumber = (select min(T.CashUpNumber) from #TmpCashups T (nolock) where T.CashUpNumber >= SdTransactions.CashUpNumber AND T.DateCashedUp > SdTransactions.DateChanged and T.UserID = SdTransactions.Change_UserID) WHERE SdTransactions.Reversed_CashUpNumber IS NULL AND SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.CashUpNumber IS NOT NULL; DROP TABLE #TmpCashups;";

				using (DatabaseHandlers.DatabaseInterface.IDatabase lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDb.CreateCommand(mSQL);
					lDb.SetCommandTimeout(0);
					lDb.ExecuteNonQuery();
				}

				SBase.Utils.WriteLog("Background scripts executed successfully !", SBase.Utils.LogType.FileAndDatabase);
			}
			catch (Exception lEx)
			{
				SBase.Utils.WriteLog(lEx, SBase.Utils.LogType.FileAndDatabase);
			}
		}

		/// <summary>
		/// Parses the file as a stream rather than a document, so element order matters.
		/// </summary>
		private static bool readXml(string pPath)
		{
			int mAdded = 0;

			System.Xml.XmlReader lReader = System.Xml.XmlReader.Create(pPath);
			Structs.DBScriptInfo lScript = new Structs.DBScriptInfo();

			while (lReader.Read())
			{
				// Any node with attributes starts a new script. With no id attribute,
				// Convert.ToInt32(null) gives ID 0.
				if (lReader.HasAttributes)
				{
					lScript = new Structs.DBScriptInfo();
					lScript.mScriptID = Convert.ToInt32(lReader.GetAttribute("id"));
				}

				if (lReader.NodeType == System.Xml.XmlNodeType.Element)
				{
					switch (lReader.Name)
					{
						case "script_name":
							lScript.mName = lReader.ReadString();
							break;
						case "replication_only":
							// Convert.ToBoolean accepts only True or False, in any case, and
							// throws FormatException on other text.
							lScript.mReplicationOnly = Convert.ToBoolean(lReader.ReadString());
							break;
						// Saving happens here, so within each entry sql_script must follow
						// script_name and replication_only, or the script is stored without them.
						case "sql_script":
							lScript.mScript = lReader.ReadString();
							mAdded += saveToDB(lScript);
							break;
					}
				}
			}

			lReader.Close();

			// True once any saveToDB call has run its statement, even if every script already
			// existed.
			return (mAdded > 0 ? true : false);
		}

		private static bool readJson(string pPath)
		{
			int mAdded = 0;

			using (StreamReader lFile = new StreamReader(pPath))
			{
				string mJSONString = lFile.ReadToEnd();

				var lScripts = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Structs.DBScriptInfo>>(mJSONString);

				foreach (Structs.DBScriptInfo lScript in lScripts)
				{
					mAdded += saveToDB(lScript);
				}
			}

			return (mAdded > 0 ? true : false);
		}

		private static void paintScripts(int pVenueID)
		{
			SdlDBScripts mScripts = new SdlDBScripts();
			// Executes only when LoadScripts reports more than zero scripts.
			if (mScripts.LoadScripts() > 0)
			{
				if (!mScripts.ExecuteScripts(pVenueID))
				{
					// Restart stays unchanged on failure.
					mResponse.Success = false;
					return;
				}
				mResponse.Restart = true;
			}
		}

		/// <summary>
		/// Returns 1 whenever the statement ran, even when IF NOT EXISTS skipped the insert because
		/// the ID was already stored.
		/// </summary>
		private static int saveToDB(Structs.DBScriptInfo pScript)
		{
			int mResult = 0;
			try
			{
				// Names longer than 50 characters are cut to their first 50. For example, a
				// 63-character name keeps characters 1 to 50.
				if (pScript.mName.Length > 50)
				{
					pScript.mName = pScript.mName.Substring(0, 50);
				}

				string mSql = "IF NOT EXISTS (SELECT * FROM SsScripts WHERE ScriptID=" + pScript.mScriptID.ToString() + ") BEGIN INSERT INTO SsScripts (ScriptID,Name,ReplicationOnly,Script) VALUES ('" + (SBase.Utils.SQLSetIdStr(pScript.mScriptID)) + "','" + pScript.mName + "','" + DatabaseHandlers.DatabaseHandler.SQLBoolean(pScript.mReplicationOnly) + "','" + pScript.mScript + "') END";
				using (DatabaseHandlers.DatabaseInterface.IDatabase lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					lDb.CreateCommand(mSql);
					lDb.SetCommandTimeout(0);
					lDb.ExecuteNonQuery();
					mResult = 1;
				}
			}
			catch (Exception lEx)
			{
				// Logs to the database only, then rethrows, which ends the whole readXml or
				// readJson pass.
				SBase.Utils.WriteLog(lEx, SBase.Utils.LogType.Database);
				throw new Exception(lEx.Message, lEx);
			}
			return mResult;
		}

		#endregion
	}

	#endregion
}
