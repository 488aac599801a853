using System;
using System.Data.OleDb;
using System.Net.Mail;

namespace LanteLio
{
    [Serializable]
    public class TicketStatuses
    {

        /// <summary>
        /// A static variable for holding all the Ticket Statuses
        /// </summary>
        public static TicketStatus[] mTicketStatuses;

        /// <summary>
        /// Constructor of all the Ticket Statuses
        /// </summary>
        public TicketStatuses()
        {

            //First check if the variable has already been instansiated
            if (mTicketStatuses == null)
            {
                //Load the Ticket Statuses
                loadAll();
            }
        }

        public static TicketStatus getStatus(int ticketStatusID)
        {
            if (mTicketStatuses != null && ticketStatusID > 0)
            {
                foreach (TicketStatus ticketStatus in mTicketStatuses)
                {
                    if (ticketStatusID == ticketStatus.TicketStatusID)
                    {
                        return ticketStatus;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// This function load all the Ticket Statuses for the company
        /// </summary>
        /// <returns></returns>
        private static bool loadAll()
        {
            //Holds a count for the items found
            int count = 0;
            int rowCount = 0;

            //Declare a reader
            OleDbDataReader reader;

            //Build the object used to communicate with the database
            OleDbConnection conn = DBCommands.newConnection();
            TicketStatus[] loaded = null;

            try
            {
                //Count the rows
                rowCount = DBCommands.countRows("TicketStatuses", "");

                //Check if there is some Ticket Statuses
                if (rowCount > 0)
                {
                    //Allocate the amount needed for all the Ticket Statuses
                    loaded = new TicketStatus[rowCount];

                    //Build the command object
                    OleDbCommand commSSA = new OleDbCommand("SELECT TicketStatusID,Name FROM TicketStatuses", conn);

                    //Open the connection
                    conn.Open();

                    //Exceute the query
                    reader = commSSA.ExecuteReader();

                    //Loop throught all the records that was found
                    while (reader.Read())
                    {
                        //Check if the client has enough allocated space
                        if (count >= rowCount) break;

                        loaded[count] = new TicketStatus();

                        //Set all the properties
                        loaded[count].TicketStatusID = DBCommands.SQLGetId(reader, 0);
                        loaded[count].Name = DBCommands.SQLGetString(reader, 1);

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
                throw new Exception("Could not load the Ticket Statuses", err);
            }

            //Trim the list to the rows that were read and publish it
            if (loaded != null && count < rowCount) Array.Resize(ref loaded, count);
            mTicketStatuses = loaded;

            //Return the result
            return true;
        }


        /// <summary>
        /// This will return all Ticket Statuses
        /// </summary>
        /// <returns>An array of Ticket Statuses</returns>
        public static TicketStatus[] getTicketStatuses()
        {
            //Holds a count for the items found
            int count = 0;
            int rowCount = 0;

            //Some variables to hold the found items
            OleDbDataReader reader;

            //The results
            TicketStatus[] results = null;

            //Build the object used to communicate with the database
            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                //Count the rows
                rowCount = DBCommands.countRows("TicketStatuses", "");

                //Check if there is some Ticket Statuses
                if (rowCount > 0)
                {
                    //Allocate the amount needed for all the Ticket Statuses
                    results = new TicketStatus[rowCount];

                    //Build the command object
                    OleDbCommand commSSA = new OleDbCommand("SELECT TicketStatusID,Name FROM TicketStatuses", conn);

                    //Open the connection
                    conn.Open();

                    //Exceute the query
                    reader = commSSA.ExecuteReader();

                    //Loop throught all the records that was found
                    while (reader.Read())
                    {
                        //Check if the client has enough allocated space
                        if (count >= rowCount) break;

                        results[count] = new TicketStatus();

                        //Set all the properties
                        results[count].TicketStatusID = DBCommands.SQLGetId(reader, 0);
                        results[count].Name = DBCommands.SQLGetString(reader, 1);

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
                throw new Exception("Could not load the Ticket Statuses", err);
            }

            //Return the result
            return results;
        }
    }
}
