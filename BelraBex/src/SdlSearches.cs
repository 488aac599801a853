/*
 * Stores saved searches per table name: one SdSearches row per search holding a name, a search
 * string and the table name, plus any number of SdSearchRows rows, each holding a field, a
 * comparison code, a text value and a date value. All methods are static and open their own
 * connection on each call. New row IDs come from SdlSequence, values are passed as command
 * parameters, and IDs in WHERE clauses are spliced in as text. Search_Update pairs new rows with
 * stored ones by position, in the order LoadSearchRows returns them, updating the pairs and then
 * inserting or deleting the surplus. Several methods report only whether their last statement
 * affected a row.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System;
using System.Collections.Generic;

namespace BelraBex
{
    public class SdlSearches
    {
        public SdlSearches()
        { }
        /// <summary>
        /// One saved search as listed by LoadSearches; mID is -1 when SearchID is NULL.
        /// </summary>
        public class search
        {
            public string mName;
            public int mID;
        };

        /// <summary>
        /// One search condition as stored in SdSearchRows. comp is stored as an integer code that
        /// is not interpreted here, and mID is the row's SearchRowID, which Search_Update uses to
        /// target its updates and deletes.
        /// </summary>
        public class searchRow
        {
            public string field;
            public string valText = null;
            public int comp;
            public DateTime dateTime;
            public int searchID;
            public int mID;
        }

        /// <summary>
        /// Draws an ID from the SdSearches sequence and inserts the search under it. The insert
        /// runs only for a non-negative ID, and the ID is returned either way.
        /// </summary>
        public static int InsertSearch(string name, string sql, string tableName)
        {
            int id;
            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                id = SdlSequence.GetNextValue("SdSearches");
                if (id >= 0)
                {
                    string SQL = "";
                    SQL = "INSERT INTO SdSearches (SearchID, [Name], SearchString, TableName) " +
                          " VALUES (@SearchID,@Name,@SearchString,@TableName)";
                    DB.CreateCommand(SQL);
                    DB.AddParameter("@SearchID", System.Data.DbType.Int32, SBase.Utils.SQLSetIdParm(id), System.Data.ParameterDirection.Input);
                    DB.AddParameter("@Name", System.Data.DbType.String, name, System.Data.ParameterDirection.Input);
                    DB.AddParameter("@SearchString", System.Data.DbType.String, sql, System.Data.ParameterDirection.Input);
                    DB.AddParameter("@TableName", System.Data.DbType.String, tableName, System.Data.ParameterDirection.Input);
                    DB.ExecuteNonQuery();
                }
            }
            return id;
        }

        /// <summary>
        /// Deletes the search's condition rows and then the search row itself. The result reflects
        /// only the second delete, so a search with no condition rows still returns true if its
        /// SdSearches row existed.
        /// </summary>
        public static Boolean Search_Delete(int searchID)
        {
            Boolean retval = false;
            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                string SQL = "" ;
                SQL = "DELETE FROM SdSearchRows WHERE SearchID = " + searchID.ToString();
                DB.CreateCommand(SQL);
                retval = DB.ExecuteNonQuery() > 0;
                SQL = "DELETE FROM SdSearches WHERE SearchID = " + searchID.ToString();
                DB.CreateCommand(SQL);
                retval = DB.ExecuteNonQuery() > 0;
            }
            return retval;
        }
        
        /// <summary>
        /// Reloads the stored rows for searchID and pairs them by position with newRows, updating
        /// each pair in place so the stored SearchRowID is kept. Extra new rows are inserted under
        /// fresh IDs, and leftover stored rows are deleted. For example, 3 stored and 5 new give 3
        /// updates and 2 inserts, while 4 stored and 1 new give 1 update and 3 deletes. The
        /// returned flag comes from the last statement only, and it is false when both lists are
        /// empty.
        /// </summary>
        public static Boolean Search_Update(List<searchRow> newRows, int searchID)
        {
            Boolean retval = false;
            List<searchRow> origRows = new List<searchRow>();
            LoadSearchRows(ref origRows, searchID);
            // j is shared by both loops in each branch; after the paired updates it points at the
            // first row that has no partner.
            int j = 0;
            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                string SQL = "";
                // Equal counts also take this branch, and then only updates run.
                if (newRows.Count >= origRows.Count)
                {
                    foreach (searchRow sr in origRows)
                    {
                        SQL = "UPDATE SdSearchRows " +
                            "SET " +
                            "Field = @Field" +
                            ", Comparison = @Comparison" +
                            ", ValueText = @ValueText" +
                            ", ValueDate = @ValueDate" +
                          " WHERE SearchRowID = " + sr.mID.ToString();
                        DB.CreateCommand(SQL);
                        DB.AddParameter("@Field", System.Data.DbType.String, newRows[j].field, System.Data.ParameterDirection.Input);
                        DB.AddParameter("@Comparison", System.Data.DbType.Int32, newRows[j].comp, System.Data.ParameterDirection.Input);
                        DB.AddParameter("@ValueText", System.Data.DbType.String, newRows[j].valText, System.Data.ParameterDirection.Input);
                        DB.AddParameter("@ValueDate", System.Data.DbType.DateTime, newRows[j].dateTime, System.Data.ParameterDirection.Input);
                        retval = DB.ExecuteNonQuery() > 0;
                        ++j;
                    }
                    for (; j < newRows.Count; ++j)
                    {
                        int id;
                        // The insert for an extra row is skipped if the sequence returns a
                        // negative ID.
                        if ((id = SdlSequence.GetNextValue("SdSearchRows")) >= 0)
                        {
                            SQL = "INSERT INTO SdSearchRows " +
                            "(SearchRowID, Field, SearchID, Comparison, ValueText, ValueDate) " +
                            " VALUES (@SearchRowID,@Field,@SearchID,@Comparison,@ValueText,@ValueDate)";
                            DB.CreateCommand(SQL);
                            DB.AddParameter("@SearchRowID", System.Data.DbType.Int32, SBase.Utils.SQLSetIdParm(id), System.Data.ParameterDirection.Input); 
                            DB.AddParameter("@Field", System.Data.DbType.String, newRows[j].field, System.Data.ParameterDirection.Input);
                            DB.AddParameter("@SearchID", System.Data.DbType.Int32, SBase.Utils.SQLSetIdParm(searchID), System.Data.ParameterDirection.Input);
                            DB.AddParameter("@Comparison", System.Data.DbType.Int32, newRows[j].comp, System.Data.ParameterDirection.Input);
                            DB.AddParameter("@ValueText", System.Data.DbType.String, newRows[j].valText, System.Data.ParameterDirection.Input);
                            DB.AddParameter("@ValueDate", System.Data.DbType.DateTime, newRows[j].dateTime, System.Data.ParameterDirection.Input);
                            retval = DB.ExecuteNonQuery() > 0;
                        }
                    }
                }
                else
                {
                    // i and j advance together here, so newRows[j] is the same row as newRows[i].
                    for (int i = 0; i < newRows.Count; ++i)
                    {
                    
                            SQL = "UPDATE SdSearchRows " +
                                "SET " +
                                "Field = @Field" +
                                ", Comparison = @Comparison" +
                                ", ValueText = @ValueText" +
                                ", ValueDate = @ValueDate" +   
                                " WHERE SearchRowID = " + origRows[j].mID.ToString();
                            DB.CreateCommand(SQL);
                        DB.AddParameter("@Field", System.Data.DbType.String, newRows[j].field, System.Data.ParameterDirection.Input);
                        DB.AddParameter("@Comparison", System.Data.DbType.Int32, newRows[j].comp, System.Data.ParameterDirection.Input);
                        DB.AddParameter("@ValueText", System.Data.DbType.String, newRows[j].valText, System.Data.ParameterDirection.Input);
                        DB.AddParameter("@ValueDate", System.Data.DbType.DateTime, newRows[j].dateTime, System.Data.ParameterDirection.Input);
                        retval = DB.ExecuteNonQuery() > 0;
                        ++j;
                    }
                    // Starts from the first stored row that has no new counterpart.
                    for (; j < origRows.Count; ++j)
                    {
                        SQL = "DELETE FROM SdSearchRows WHERE" +
                            " SearchRowID = " + origRows[j].mID.ToString();
                        DB.CreateCommand(SQL);
                        retval = DB.ExecuteNonQuery() > 0;
                    }
                }
            }
            return retval;
        }
       
        /// <summary>
        /// Sets the name through a parameter and returns true if a row with that SearchID was
        /// updated.
        /// </summary>
        public static Boolean Search_Rename(int searchID, string name)
        {
            Boolean retval = false;
            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                string SQL = "";
                SQL = "UPDATE SdSearches " +
                      "SET [Name] = @Name " +
                      "WHERE SearchID = " + searchID.ToString();
                DB.CreateCommand(SQL);
                DB.AddParameter("@Name", System.Data.DbType.String, name, System.Data.ParameterDirection.Input);
                retval = DB.ExecuteNonQuery() > 0;
            }
            return retval;
        }

        /// <summary>
        /// Clears the caller's list, which must therefore be non-null, and fills it with the name
        /// and ID of every search saved for tableName, in SearchID order. Returns true if at least
        /// one search was found. A NULL name becomes an empty string.
        /// </summary>
        public static Boolean LoadSearches(ref List<SdlSearches.search> searches, string tableName)
        {
            Boolean retval = false;
            searches.Clear();
            SdlSearches.search s;
            string SQL = "SELECT [Name], SearchID FROM SdSearches WHERE [TableName] = @TableName ORDER BY SearchID";
            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                DB.CreateCommand(SQL);
                DB.AddParameter("@TableName", System.Data.DbType.String, tableName, System.Data.ParameterDirection.Input);
                using (System.Data.Common.DbDataReader rdr = DB.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        s = new SdlSearches.search();
                        s.mName = rdr.IsDBNull(0) ? "" : rdr.GetString(0);
                        s.mID = rdr.IsDBNull(1) ? -1 : DB.SQLGetId(rdr, 1);
                        searches.Add(s);
                        retval = true;
                    }                    
                }
            }
            return retval;
        }

        /// <summary>
        /// Clears the caller's list and fills it with every condition row of searchID, returning
        /// true if any were found. NULL columns get defaults: -1 for IDs, empty text, comparison 0,
        /// and the current time for a missing date, so a stored NULL date comes back as the load
        /// time. There is no ORDER BY, so the order Search_Update pairs by is whatever order the
        /// database returns.
        /// </summary>
        public static Boolean LoadSearchRows(ref List<searchRow> searchRows, int searchID)
        {
            Boolean retval = false;
            searchRows.Clear();
            searchRow sr;
            string SQL = "SELECT [SearchRowID], Field, SearchID, Comparison, ValueText, ValueDate " +
                         "FROM SdSearchRows WHERE SearchID = " + searchID.ToString();
            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                DB.CreateCommand(SQL);
                using (System.Data.Common.DbDataReader rdr = DB.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        sr = new searchRow();
                        sr.mID = rdr.IsDBNull(0) ? -1 : DB.SQLGetId(rdr, 0);
                        sr.field = rdr.IsDBNull(1) ? "" : rdr.GetString(1);
                        sr.searchID = rdr.IsDBNull(2) ? -1 : DB.SQLGetId(rdr, 2);
                        sr.comp = rdr.IsDBNull(3) ? 0 : rdr.GetInt32(3);
                        sr.valText = rdr.IsDBNull(4) ? "" : rdr.GetString(4);
                        sr.dateTime = rdr.IsDBNull(5) ? DateTime.Now : rdr.GetDateTime(5);
                        searchRows.Add(sr);
                        retval = true;
                    }                                
                }
            }
            return retval;
        }

        /// <summary>
        /// Adds one condition row under searchID with a new SearchRowID. Returns true if the insert
        /// affected a row, and false if it was skipped because of a negative ID.
        /// </summary>
        public static Boolean InsertSearchRow(string field, int comp, string valText, DateTime dateTime , int searchID)
        {
            Boolean retval = false;
            int id;
            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                if ((id = SdlSequence.GetNextValue("SdSearchRows")) >= 0)
                {
                    string SQL = "";
                    SQL = "INSERT INTO SdSearchRows " +
                         "(SearchRowID, Field, SearchID, Comparison, ValueText, ValueDate) " +
                          " VALUES (@SearchRowID,@Field,@SearchID,@Comparison,@ValueText,@ValueDate)";  
                    DB.CreateCommand(SQL);
                    DB.AddParameter("@SearchRowID", System.Data.DbType.Int32, SBase.Utils.SQLSetIdParm(id), System.Data.ParameterDirection.Input);
                    DB.AddParameter("@Field", System.Data.DbType.String, field, System.Data.ParameterDirection.Input);
                    DB.AddParameter("@SearchID", System.Data.DbType.Int32, SBase.Utils.SQLSetIdParm(searchID), System.Data.ParameterDirection.Input);
                    DB.AddParameter("@Comparison", System.Data.DbType.Int32, comp, System.Data.ParameterDirection.Input);
                    DB.AddParameter("@ValueText", System.Data.DbType.String, valText, System.Data.ParameterDirection.Input);
                    DB.AddParameter("@ValueDate", System.Data.DbType.DateTime, dateTime, System.Data.ParameterDirection.Input);
                    retval = DB.ExecuteNonQuery() > 0;
                }
            }
            return retval;
        }
    }

}
