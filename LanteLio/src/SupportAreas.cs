using System;
using System.Data;
using System.Data.OleDb;
using System.Net.Mail;

namespace LanteLio
{
    /// <summary>
    /// Keeps one static array of support areas for every instance. The constructor loads it only
    /// while it is still null, so later instances reuse the first load.
    /// </summary>
    [Serializable]
    public class SupportAreas
    {

        /// <summary>
        /// A static variable for holding all the support areas
        /// </summary>
        public static SupportArea[] mSupportAreas;

        /// <summary>
        /// Constructor of all the support areas
        /// </summary>
        public SupportAreas()
        {
            //First check if the variable has already been instansiated
            if (mSupportAreas == null)
            {
                //Load the support areas
                loadAll();
            }
        }

        /// <summary>
        /// Returns the first area whose ID matches. Returns null when the areas are not loaded,
        /// when the ID is zero or negative, or when there is no match.
        /// </summary>
        public static SupportArea getSupportArea(int supportAreaID)
        {
            if (mSupportAreas != null && supportAreaID > 0)
            {
                foreach (SupportArea supportArea in mSupportAreas)
                {
                    if (supportAreaID == supportArea.SupportAreaID)
                    {
                        return supportArea;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a small JSON object by hand. It returns the literal "ERROR" when the ID is not
        /// positive or no area matches.
        /// </summary>
        public static string GetSupportArea(int pSupportAreaID)
        {
            if (pSupportAreaID > 0)
            {
                var vAreatem = getSupportArea(pSupportAreaID);
                if (vAreatem != null)
                {
                    // The doubled braces print as single braces. The "Type" key carries the
                    // Currency value.
                    return
                        string.Format(
                            "{{\"SupportAreaID\":\"{0}\",\"Name\":\"{1}\",\"Type\":\"{2}\"}}",
                            vAreatem.SupportAreaID, vAreatem.Name, vAreatem.Currency);
                }
            }
            return "ERROR";
        }

        /// <summary>
        /// This function load all the support areas for the company
        /// </summary>
        /// <returns></returns>
        public static bool loadAll()
        {
            //Holds a count for the items found
            int count = 0;
            // A separate count query sizes the array before any rows are read.
            int rowCount = 0;

            //Declare a reader
            OleDbDataReader reader;

            //Build the object used to communicate with the database
            OleDbConnection conn = DBCommands.newConnection();
            // The cache is cleared first. When there are no rows it is left null, not an empty
            // array.
            mSupportAreas = null;

            // On any failure the connection is closed, the error is logged and it is rethrown
            // wrapped. The array may already be allocated and only partly filled at that point.
            try
            {
                //Count the rows
                rowCount = DBCommands.countRows("SupportAreas", "");

                //Check if there is some support areas
                if (rowCount > 0)
                {
                    //Allocate the amount needed for all the support areas
                    mSupportAreas = new SupportArea[rowCount];

                    //Build the command object
                    OleDbCommand commSSA = new OleDbCommand("SELECT SupportAreaID,Name,DateSaved,Currency FROM SupportAreas ORDER BY Name ASC", conn);

                    //Open the connection
                    conn.Open();

                    //Exceute the query
                    reader = commSSA.ExecuteReader();

                    //Loop throught all the records that was found
                    while (reader.Read())
                    {
                        //Check if the client has enough allocated space
                        if (count >= rowCount) break;

                        // Rows beyond the counted size are skipped. If fewer rows come back than
                        // were counted, the remaining slots stay null.
                        mSupportAreas[count] = new SupportArea(-1);

                        //Set all the properties
                        mSupportAreas[count].SupportAreaID = DBCommands.SQLGetId(reader, 0);
                        mSupportAreas[count].Name = DBCommands.SQLGetString(reader, 1);
                        // This column is read directly, unlike the others, which go through the
                        // DBCommands helpers.
                        mSupportAreas[count].DateSaved = reader.GetDateTime(2);
                        mSupportAreas[count].Currency = DBCommands.SQLGetString(reader, 3);

                        //Increment the count
                        count++;
                    }

                    //Close the reader
                    reader.Close();

                    //Close the connection
                    conn.Close();
                }
            }
            catch (Exception err)
            {
                //Close the connection
                conn.Close();

                //Log the error
                DBCommands.WriteLog(err, -1);

                //Throw the error again
                throw new Exception("Could not load the Support Areas", err);
            }

            //Return the result
            return true;
        }

        /// <summary>
        /// Deletes the support area and updates all the dependants with default values
        /// </summary>
        /// <param name="supportAreaID"></param>
        /// <returns></returns>
        public static bool Delete(int supportAreaID)
        {
            //A bool variable to hold the result
            bool booRes = false;

            //Get the connection to the database
            OleDbConnection conn = DBCommands.newConnection();

            //Make sure there is something to delete
            if (supportAreaID <= 0) return booRes;

            // Dependants are changed before the area row is deleted, each as its own statement
            // with no transaction. A failure partway leaves the earlier changes applied. The
            // result is true only when exactly one SupportAreas row is removed.
            try
            {
                //Open the connection
                conn.Open();

                //Update the clients
                OleDbCommand updateClient = new OleDbCommand("UPDATE Clients SET SupportAreaID = 81004 WHERE SupportAreaID = " + supportAreaID, conn);
                // Clients of the removed area are moved to area ID 81004 rather than left pointing
                // at it.
                updateClient.ExecuteNonQuery();

                //Update the users
                OleDbCommand updateUsers = new OleDbCommand("UPDATE Users SET SupportAreaID = '' WHERE SupportAreaID = " + supportAreaID, conn);
                // Users of the removed area have their area reset to an empty string.
                updateUsers.ExecuteNonQuery();

                //Update the users Sx areas
                OleDbCommand updateUserSx = new OleDbCommand("DELETE FROM SxUserAreas WHERE SupportAreaID = " + supportAreaID, conn);
                // The user area links for the removed area are deleted outright rather than
                // reassigned.
                updateUserSx.ExecuteNonQuery();

                //Build the SQL string
                OleDbCommand query = new OleDbCommand("DELETE FROM SupportAreas WHERE SupportAreaID = " + supportAreaID, conn);

                //Execute the query
                booRes = query.ExecuteNonQuery() == 1;

                //Close the connection
                conn.Close();
            }
            catch (Exception err)
            {
                //Close the connection
                conn.Close();

                //Log the error
                DBCommands.WriteLog(err, -1);

                //Throw the error again
                throw new Exception("Could not delete area", err);
            }

            //Return the result
            return booRes;
        }


        /// <summary>
        /// This will return all areas
        /// </summary>
        /// <param name="filter">a string containing all the filtering needed</param>
        /// <returns>An array of support areas</returns>
        public static SupportArea[] getSyncAreas(string filter)
        {
            //Holds a count for the items found
            int count = 0;
            // The filter is pasted between the table name and ORDER BY, so it must be empty or a
            // complete WHERE clause.
            int rowCount = 0;

            //Some variables to hold the found items
            OleDbDataReader reader;

            //The results
            SupportArea[] results = null;

            //Build the object used to communicate with the database
            OleDbConnection conn = DBCommands.newConnection();

            // Returns null, not an empty array, when the count finds no rows.
            try
            {
                //count the results
                rowCount = DBCommands.countRows("SupportAreas", filter);

                //Make sure that there is some results
                if (rowCount > 0)
                {
                    //Allocate the amount needed for all the support areas
                    results = new SupportArea[rowCount];

                    //Build the SQL string for counting the rows
                    string querySSA = "SELECT SupportAreaID,Name,DateSaved,Currency FROM SupportAreas " + filter + " ORDER BY Name ASC";

                    //Open the connection
                    conn.Open();

                    //Build the command object
                    OleDbCommand commSSA = new OleDbCommand(querySSA, conn);

                    //Exceute the query
                    reader = commSSA.ExecuteReader();

                    //Loop throught the rows and load them in the session
                    while (reader.Read())
                    {
                        //Make sure that there is enough room for it
                        if (count >= rowCount) break;

                        //Build the object
                        results[count] = new SupportArea(-1);

                        //Set the properties of the object
                        results[count].SupportAreaID = DBCommands.SQLGetId(reader, 0);
                        // The same column mapping as loadAll, so both lists hold identically built
                        // objects.
                        results[count].Name = DBCommands.SQLGetString(reader, 1);
                        results[count].DateSaved = reader.GetDateTime(2);
                        results[count].Currency = DBCommands.SQLGetString(reader, 3);

                        //Increment the countrows
                        count++;
                    }

                    //Close the reader
                    reader.Close();

                    //Close the connection
                    conn.Close();
                }
            }
            catch (Exception err)
            {
                //Close the connection
                conn.Close();

                //Log the error
                DBCommands.WriteLog(err, -1);

                //Throw the error again
                throw new Exception("Could not load the Areas", err);
            }

            //Return the result
            return results;
        }
    }
}
