/*
 * Reads employee groups from the SdlEmployeeGroups table into SdlEmployeeGroup objects and marks a
 * single group inactive. LoadGroups sits on top of LoadAll, filtering active groups in SQL but
 * inactive ones in memory after loading every row. Each method opens its own database handler per
 * call. Errors are handled differently: LoadAll wraps and rethrows, while Deactivate logs and
 * returns false.
 */
using SBase;
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System.Data.Common;

namespace BelraBex
{
	public  class SdlEmployeeGroups
	{
		public static List<SdlEmployeeGroup> LoadGroups(bool pIsActive)
		{
			List<SdlEmployeeGroup> lgroups = new List<SdlEmployeeGroup>();
			// Active groups are filtered by the query itself; inactive ones come from loading
			// every row and keeping those with IsActive false.
			if (pIsActive)
			{
				lgroups = SdlEmployeeGroups.LoadAll(true);
			}
			else
			{
				lgroups = SdlEmployeeGroups.LoadAll();
				lgroups = lgroups.Where(g => !g.IsActive).ToList();
			}
			return lgroups;
		}

		public static List<SdlEmployeeGroup> LoadAll(bool pOnlyActive = false)
		{
			string lselectquery = string.Empty;
			List<SdlEmployeeGroup> lgroups = new List<SdlEmployeeGroup>();
			try
			{
				lselectquery = " SELECT EmployeeGroupID,GroupName,RespUserID,IsActive FROM SdlEmployeeGroups" +
							   (pOnlyActive ? " WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) : "");
				using (IDatabase idblocal = DatabaseHandler.GetDatabaseHandler(""))
				{
					idblocal.CreateCommand(lselectquery);

					using (DbDataReader lreader = idblocal.ExecuteReader())
					{
						// An empty table yields an empty list, never null.
						if (lreader.HasRows == true)
						{
							while (lreader.Read())
							{
								SdlEmployeeGroup lgroup = new SdlEmployeeGroup();
								lgroup.EmployeeGroupID = idblocal.SQLGetId(lreader, 0);
								lgroup.EmployeeGroupName = idblocal.SQLGetString(lreader, 1);
								lgroup.ResponsibleEmployeeID = idblocal.SQLGetId(lreader, 2);
								// A NULL IsActive column is read as false, so such groups are
								// returned by LoadGroups(false).
								lgroup.IsActive = lreader.IsDBNull(3) ? false : lreader.GetBoolean(3);
								lgroups.Add(lgroup);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any database or read failure is wrapped in a general exception and rethrown to
				// the caller.
				throw new Exception("Could not load all employee groups...", ex);
			}
			return lgroups;
		}

		public static bool Deactivate(int pEmployeeGroupID, int pActiveUserID)
		{
			bool ret = false;
			// Both ids must be positive, otherwise no query runs.
			if (pEmployeeGroupID <= 0 || pActiveUserID <= 0)
				return false;
			try
			{
				string lquery = "UPDATE SdlEmployeeGroups SET IsActive=" + DatabaseHandler.SQLBoolean(false) +
													  " WHERE EmployeeGroupID=" + pEmployeeGroupID.ToString();
				using (IDatabase idblocal = DatabaseHandler.GetDatabaseHandler(""))
				{
					idblocal.CreateCommand(lquery);
					// True only if a row changed, so an unknown EmployeeGroupID gives false.
					ret = (idblocal.ExecuteNonQuery() > 0);
				}
			}
			catch(Exception ex)
			{
				// Failures are logged and swallowed, so the caller sees only false.
				Utils.WriteLog(ex, Utils.LogType.General);
			}
			return ret;
		}
	}	
}
