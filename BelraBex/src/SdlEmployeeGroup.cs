/*
 * Models an employee group stored in SdlEmployeeGroups, with its member user IDs kept as link rows
 * in SxEmployeeGroups. Load reads the group row and gets its members from a FOR XML PATH subquery
 * that returns them as one comma-separated string, which is split back into integers. Save inserts
 * or updates the group row and, only when exactly one row changed, calls linkEmployees, which
 * deletes every link for the group and inserts one link per entry in EmployeeIDs. EmployeeIDs is
 * therefore the full membership and must be complete before Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

using SBase;

namespace BelraBex
{
    public class SdlEmployeeGroup
    {
        private int mEmployeeGroupID;
        public int EmployeeGroupID
        {
            get { return mEmployeeGroupID; }
            set { mEmployeeGroupID = value; }
        }

        private string mEmployeeGroupName;
        public string EmployeeGroupName
        {
            get { return mEmployeeGroupName; }
            set { mEmployeeGroupName = value; }
        }

        private int mResponsibleEmployeeID;
        public int ResponsibleEmployeeID
        {
            get { return mResponsibleEmployeeID; }
            set { mResponsibleEmployeeID = value; }
        }

        private bool mIsActive;
        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }

        /// <summary>
        /// Replaced as a whole by Load and by initialize. Save writes exactly this list as the
        /// membership, so an empty list removes all members.
        /// </summary>
        private List<int> mEmployeeIDs = new List<int>();
        public List<int> EmployeeIDs
        {
            get { return mEmployeeIDs; }
            set { mEmployeeIDs = value; }
        }

        public SdlEmployeeGroup()
        {
            initialize();
        }

        /// <summary>
        /// A positive ID loads from the database, and zero or below gives the same defaults as the
        /// parameterless constructor. When Load matches no row, initialize is never run, so the
        /// fields keep their C# defaults (ID 0, null name, inactive) and EmployeeIDs is the empty
        /// list from its initializer.
        /// </summary>
        public SdlEmployeeGroup(int pGroupID)
        {
            if (pGroupID > 0)
            {
                Load(pGroupID);
            }
            else
            {
                initialize();
            }
        }

        /// <summary>
        /// The -1 values mark an unsaved group and no responsible employee.
        /// </summary>
        private void initialize()
        {
            mEmployeeGroupID = -1;
            mEmployeeGroupName = string.Empty;
            mResponsibleEmployeeID = -1;
            mIsActive = true;
            mEmployeeIDs = new List<int>();
        }

        /// <summary>
        /// Returns false only for an ID of 0 or below; otherwise it returns true even when no row
        /// matched. Failures are wrapped and thrown without being logged.
        /// </summary>
        public bool Load(int pGroupID)
        {
            if (pGroupID <= 0)
            {
                return false;
            }

            string sql = string.Empty;
            try
            {
                // The subquery turns each member into "UserID, " and concatenates them, e.g.
                // members 4 and 9 can come back as "4, 9, ".
                sql = " SELECT G.EmployeeGroupID,G.GroupName,G.RespUserID" +
                                ",G.IsActive" +
                                ",(SELECT CAST(Sx.UserID AS NVARCHAR) + ', ' as [text()]" +
                                        " FROM SxEmployeeGroups Sx" +
                                        " WHERE Sx.EmployeeGroupID = G.EmployeeGroupID " +
                                        " FOR XML PATH(''))" +
                         " FROM SdlEmployeeGroups G" +
                         " WHERE G.EmployeeGroupID=" + pGroupID;

                using (IDatabase dbSdlEmployeeGroup = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    dbSdlEmployeeGroup.CreateCommand(sql, null);
                    using (DbDataReader dbReader = dbSdlEmployeeGroup.ExecuteReader())
                    {
                        if (dbReader.HasRows)
                        {
                            // The fields are overwritten for each row read, so the last row read
                            // wins.
                            while (dbReader.Read())
                            {
                                mEmployeeGroupID = dbSdlEmployeeGroup.SQLGetId(dbReader, 0);
                                mEmployeeGroupName = dbSdlEmployeeGroup.SQLGetString(dbReader, 1);
                                mResponsibleEmployeeID = dbSdlEmployeeGroup.SQLGetId(dbReader, 2);
                                // A NULL IsActive reads as false.
                                mIsActive = !dbReader.IsDBNull(3) && dbReader.GetBoolean(3);

                                // With no members the string is null or empty and EmployeeIDs is
                                // left as it was before the call.
                                string employeeIDsStr = dbSdlEmployeeGroup.SQLGetString(dbReader, 4);
                                if (!string.IsNullOrEmpty(employeeIDsStr))
                                {
                                    var employeeIDs = employeeIDsStr.Split(',');
                                    employeeIDs = employeeIDs.Take(employeeIDs.Count() - 1).ToArray();//Converter gives error on empty item(After last ','). And removing from db query will be more complex. Hence removed from here
                                    // Splitting "4, 9, " yields "4" and " 9" after the trailing
                                    // item is dropped; int.Parse accepts the leading space.
                                    var employeeIDIntArr = Array.ConvertAll(employeeIDs, s => int.Parse(s));
                                    EmployeeIDs = employeeIDIntArr.ToList();
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not load employees group...", ex);
            }
        }

        public bool Save()
        {
            bool sqlSuccess = false;
            string sql = string.Empty;
            try
            {
                // Only an ID below 0 triggers an insert with a new sequence ID; an ID of 0 takes
                // the UPDATE branch.
                if (EmployeeGroupID < 0)
                {
                    mEmployeeGroupID = SdlSequence.GetNextValue("SdlEmployeeGroups");
                    sql = "INSERT INTO SdlEmployeeGroups ( EmployeeGroupID,GroupName,RespUserID,IsActive) VALUES ("
                            + Utils.SQLSetIdStr(mEmployeeGroupID) + ","
                            + Utils.SQLString(mEmployeeGroupName) + ","
                            + Utils.SQLSetIdStr(mResponsibleEmployeeID) + ","
                            + DatabaseHandler.SQLBoolean(mIsActive)
                        + ")";
                }
                else
                {
                    sql = "UPDATE SdlEmployeeGroups SET "
                        + "GroupName=" + Utils.SQLString(mEmployeeGroupName)
                        + ",RespUserID=" + Utils.SQLSetIdStr(mResponsibleEmployeeID)
                        + ",IsActive=" + DatabaseHandler.SQLBoolean(mIsActive)
                        + " WHERE EmployeeGroupID=" + Utils.SQLSetIdStr(mEmployeeGroupID);
                }

                using (IDatabase dbSdlEmployeeGroup = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    dbSdlEmployeeGroup.CreateCommand(sql, null);
                    // Success requires exactly one changed row; any other count skips relinking
                    // and returns false.
                    sqlSuccess = dbSdlEmployeeGroup.ExecuteNonQuery() == 1;
                }

                if (sqlSuccess)
                {
                    // Members are relinked only after the group row is written, so a new group
                    // already has its sequence ID when its links are inserted.
                    linkEmployees();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save employees group...", ex);
            }
            return sqlSuccess;
        }

        /// <summary>
        /// Rewrites the group's membership from scratch. Returns false without any database work
        /// for an ID of 0 or below. Save ignores the value it returns.
        /// </summary>
        private bool linkEmployees()
        {
            if (EmployeeGroupID <= 0)
            {
                return false;
            }

            bool sqlSuccess = false;
            string sql = string.Empty;
            try
            {
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(string.Empty))
                {
                    //Remove All linked Employees
                    sql = "DELETE FROM SxEmployeeGroups WHERE EmployeeGroupID = " + EmployeeGroupID;
                    db.CreateCommand(sql, null);
                    // The delete runs on the same handler before any insert. When EmployeeIDs is
                    // empty the method returns whether exactly one link was deleted; otherwise
                    // this result is overwritten by each insert, and the last insert decides it.
                    sqlSuccess = db.ExecuteNonQuery() == 1;

                    if (EmployeeIDs.Count > 0)
                    {
                        int linkID = -1;
                        foreach (int empID in EmployeeIDs)
                        {
                            // Each link gets its own sequence value, so a user ID listed twice in
                            // EmployeeIDs gets two link rows.
                            linkID = SdlSequence.GetNextValue("SxEmployeeGroups");
                            sql = "INSERT INTO SxEmployeeGroups ( LinkID,UserID,EmployeeGroupID"
                                                                        + ") VALUES ("
                                                                        + Utils.SQLSetIdStr(linkID) + ","
                                                                        + Utils.SQLSetIdStr(empID) + ","
                                                                        + Utils.SQLSetIdStr(mEmployeeGroupID)
                                                                        + ")";

                            db.CreateCommand(sql, null);
                            sqlSuccess = db.ExecuteNonQuery() == 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Because this runs inside Save's try block, the exception reaches callers wrapped
                // a second time by Save.
                throw new Exception("Could not link employees to group...", ex);
            }
            return sqlSuccess;
        }
    }
}
