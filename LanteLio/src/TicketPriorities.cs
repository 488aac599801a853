using System;
using System.Data.OleDb;
using System.Net.Mail;

namespace LanteLio
{
    [Serializable]
    public class TicketPriorities
    {

        /// <summary>
        /// A static variable for holding all the TicketPriorities
        /// </summary>
        public static TicketPriority[] mTicketPriorities;

        /// <summary>
        /// Constructor of all the Ticket Priorities
        /// </summary>
        public TicketPriorities()
        {
            //First check if the variable has already been instansiated
            if (mTicketPriorities == null)
            {
                //Load the ticket Priorities
                loadAll();
            }
        }

        public static TicketPriority getPriority(int ticketPriorityID)
        {
            if (mTicketPriorities != null && ticketPriorityID > 0)
            {
                foreach (TicketPriority ticketPriority in mTicketPriorities)
                {
                    if (ticketPriorityID == ticketPriority.TicketPriorityID)
                    {
                        return ticketPriority;
                    }
                }
            }
            return null;
        }
        
        
        /// <summary>
        /// This function load all the ticket Priorities for the company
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
            TicketPriority[] loaded = null;

            try
            {
                //Count the rows
                rowCount = DBCommands.countRows("TicketPriorities", "");

                //Check if there is some ticket Priorities
                if (rowCount > 0)
                {
                    //Allocate the amount needed for all the ticket Priorities
                    loaded = new TicketPriority[rowCount];

                    //Build the command object
                    OleDbCommand comm = new OleDbCommand("SELECT TicketPriorityID,Name FROM TicketPriorities", conn);

                    //Open the connection
                    conn.Open();

                    //Exceute the query
                    reader = comm.ExecuteReader();

                    //Loop throught all the records that was found
                    while (reader.Read())
                    {
                        //Check if the client has enough allocated space
                        if (count >= rowCount) break;

                        loaded[count] = new TicketPriority();

                        //Set all the properties
                        loaded[count].TicketPriorityID = DBCommands.SQLGetId(reader, 0);
                        loaded[count].Name = DBCommands.SQLGetString(reader, 1);

                        //Increment the count
                        count++;
                    }

                    //Close the reader
                    reader.Close();

                    //Keep only the rows read and publish the complete array
                    Array.Resize(ref loaded, count);
                    mTicketPriorities = loaded;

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
                throw new Exception("Could not load the Ticket Priorities", err);
            }

            //Return the result
            return true;
        }
        
        
        /// <summary>
        /// This will return all ticket Priorities
        /// </summary>
        /// <returns>An array of ticket Priorities</returns>
        public static TicketPriority[] getTicketPriorities()
        {
            //Holds a count for the items found
            int count = 0;
            int rowCount = 0;

            //Some variables to hold the found items
            OleDbDataReader reader;

            //The results
            TicketPriority[] results = null;

            //Build the object used to communicate with the database
            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                //Count the rows
                rowCount = DBCommands.countRows("TicketPriorities", "");

                //Check if there is some ticket Priorities
                if (rowCount > 0)
                {
                    //Allocate the amount needed for all the ticket Priorities
                    results = new TicketPriority[rowCount];

                    //Build the command object
                    OleDbCommand comm = new OleDbCommand("SELECT TicketPriorityID,Name FROM TicketPriorities", conn);

                    //Open the connection
                    conn.Open();

                    //Exceute the query
                    reader = comm.ExecuteReader();

                    //Loop throught all the records that was found
                    while (reader.Read())
                    {
                        //Check if the client has enough allocated space
                        if (count >= rowCount) break;

                        results[count] = new TicketPriority();

                        //Set all the properties
                        results[count].TicketPriorityID = DBCommands.SQLGetId(reader, 0);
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
                throw new Exception("Could not load the Ticket Priorities", err);
            }

            //Return the result
            return results;
        }
    }
}
