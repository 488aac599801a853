/*
 * Holds the comma-separated lists of countries, provinces, cities and suburbs kept in the
 * OnlineOrderingSupportedAreas table. Load reads the first row and splits each column into a list.
 * Save clears the table and inserts one row, made by joining each list back with commas. getList
 * and joinList undo each other for plain values, so a list comes back unchanged as long as no item
 * contains a comma. The lists start empty and stay that way when Load finds no row or fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using System.Data;

namespace BelraBex
{
    public class OnlineOrderingSupportedAreas
    {       

        #region Declarations

        /// <summary>
        /// Load replaces each list rather than merging into it, and Save writes each one as a
        /// single comma-joined string.
        /// </summary>
        public List<string> Countries { get; set; }
        public List<string> Provinces { get; set; }
        public List<string> Cities { get; set; }
        public List<string> Suburbs { get; set; }

        #endregion

        #region Constructor

        public OnlineOrderingSupportedAreas()
        {
            initialise();
        }

        #endregion

        private void initialise()
        {
            Countries = new List<string>();
            Provinces = new List<string>();
            Cities = new List<string>();
            Suburbs = new List<string>();
        }

        public void Load()
        {
            try
            {
                string strSQL = "SELECT Countries, Provinces, Cities, Suburbs FROM OnlineOrderingSupportedAreas";

                using (IDatabase objDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    objDatabase.CreateCommand(strSQL);

                    using (var objDR = objDatabase.ExecuteReader())
                    {
                        // Only the first row is used; if the table is empty the lists keep their
                        // current contents.
                        if (objDR.HasRows && objDR.Read())
                        {
                            Countries = getList(objDatabase.SQLGetString(objDR, 0));
                            Provinces = getList(objDatabase.SQLGetString(objDR, 1));
                            Cities = getList(objDatabase.SQLGetString(objDR, 2));
                            Suburbs = getList(objDatabase.SQLGetString(objDR, 3));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a caller cannot tell a failed load from an
                // empty table.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
            }
        }

        public bool Save()
        {
            bool success = false;

            try
            {
                using (IDatabase objDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    // The delete runs on its own connection before the insert, so after a
                    // successful Save the table holds only the row written below, which is the row
                    // Load reads back.
                    objDatabase.CreateCommand("DELETE FROM OnlineOrderingSupportedAreas");
                    objDatabase.ExecuteNonQuery();
                }

                string strSQL = "";

                strSQL = "INSERT INTO OnlineOrderingSupportedAreas ( Countries, Provinces, Cities, Suburbs) VALUES ( " +
                                     "@Countries, @Provinces, @Cities, @Suburbs)";

                var pCountries = Utils.SQLStringPar(joinList(Countries), true);
                var pProvinces = Utils.SQLStringPar(joinList(Provinces), true);
                var pCities = Utils.SQLStringPar(joinList(Cities), true);
                var pSuburbs = Utils.SQLStringPar(joinList(Suburbs), true);

                using (IDatabase objDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    objDatabase.CreateCommand(strSQL);
                    objDatabase.AddParameter("@Countries", DbType.String, pCountries, ParameterDirection.Input);
                    objDatabase.AddParameter("@Provinces", DbType.String, pProvinces, ParameterDirection.Input);
                    objDatabase.AddParameter("@Cities", DbType.String, pCities, ParameterDirection.Input);
                    objDatabase.AddParameter("@Suburbs", DbType.String, pSuburbs, ParameterDirection.Input);
                    // True when the insert reports at least one affected row.
                    success = objDatabase.ExecuteNonQuery() > 0;
                }

            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                // Unlike Load, Save rethrows after logging and wraps the original exception.
                throw new Exception("Could not Save Online Ordering Supported Areas", ex);
            }

            return success;
        }

        #region Common Functions

        private List<string> getList(string pData)
        {
            List<string> data = new List<string>();

            // Null and empty both give an empty list. Split keeps empty entries, so "a,,b" gives
            // three items and the middle one is empty.
            if (string.IsNullOrEmpty(pData))
                return new List<string>();
            else
                return pData.Split(',').ToList();
        }

        private string joinList(List<string> pList)
        {
            string data = string.Empty;

            // A null or empty list is stored as an empty string, which getList reads back as an
            // empty list.
            if (pList == null || pList.Count == 0)
                return string.Empty;
            else
                return string.Join(",", pList.ToArray());
        }

        #endregion
    }
}
