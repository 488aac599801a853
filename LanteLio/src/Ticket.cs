using System;
using System.Data;
using System.Data.OleDb;
using System.Net.Mail;
using System.Collections.Generic;

namespace LanteLio
{
    [Serializable]
    public class Ticket
    {
        #region Global variables

        /// <summary>
        /// These variables are used as properties
        /// </summary>
        int mTicketID;

        int mClientID;
        int mContactID;
        int mTicketPriorityID;
        int mTicketStatusID;
        int mContactMethodID;
        
        int mResponsibleUserID;
        int mCreatedUserID;

        string mTimeSpent;
        string mDescription;
        string mSolution;
        string mComments;

        DateTime mDateCreated;
        DateTime mDateSaved;
        DateTime mReminderDate;
        bool mHasReminderDate;

        string mContactsName;
        string mContactsNumber;
        string mContactsEmail;

        string mResponsibleUserName;
        string mTicketStatusName;
        bool mReminderNotified;
        string mTicketPriorityName;
        string mContactMethodName;

        List<string> mHandledProducts; 

        #endregion

        #region Constructors

        /// <summary>
        /// default constructor for the ticket class
        /// </summary>
        public Ticket()
        {
            //Set all the default values
            this.initialise();
        }

        /// <summary>
        /// This constructor loads a ticket from the database
        /// </summary>
        /// <param name="ticketID">the ID of the ticket that have to be loaded</param>
        public Ticket(int ticketID)
        {
            //Check if the id is valid
            if (ticketID > 0)
            {
                //Load the ticket from the database
                load(ticketID);
            }
            else
            {
                //Set all the default values
                this.initialise();
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// This property gets and sets the ID of the ticket in the database
        /// </summary>
        /// <value>The value associated with the field ticketID from the database</value>
        public int TicketID
        {
            get { return mTicketID; }
            set { mTicketID = value; }
        }

        /// <summary>
        /// The ResponsibleUserID property store the information of the user that is responsible to solve the ticket
        /// </summary>
        /// <value>The value associated with the field userID from the Users database</value>
        public int ResponsibleUserID
        {
            get { return mResponsibleUserID; }
            set { mResponsibleUserID = value; }
        }

        /// <summary>
        /// The createdUserID property store the information of the user that created the ticket in the first instance
        /// </summary>
        /// <value>The value associated with the field userID from the Users database</value>
        public int CreatedUserID
        {
            get { return mCreatedUserID; }
            set { mCreatedUserID = value; }
        }

        /// <summary>
        /// The ClientID property store the information of the client in the company that is associated with the ticket
        /// </summary>
        /// <value>The value associated with the field clientID from the Clients database</value>
        public int ClientID
        {
            get { return mClientID; }
            set { mClientID = value; }
        }

        /// <summary>
        /// This property store the contact that a ticket is associated with
        /// </summary>
        /// <value>The value of the contact ID in the database</value>
        public int ContactID
        {
            get { return mContactID; }
            set { mContactID = value; }
        }
 
        /// <summary>
        /// This property associate a priority value with the ticket
        /// </summary>
        /// <value>The value associated with the field ticketPriorityID from the TicketPriorities database</value>
        public int TicketPriorityID
        {
            get { return mTicketPriorityID; }
            set { mTicketPriorityID = value; }
        }

        /// <summary>
        /// This property associate a status value with the ticket
        /// </summary>
        /// <value>The value associated with the field ticketStatusID from the TicketStatuses database</value>
        public int TicketStatusID
        {
            get { return mTicketStatusID; }
            set { mTicketStatusID = value; }
        }

        /// <summary>
        /// This property associate a contact method with the ticket
        /// </summary>
        /// <value>The value associated with the field ContactMethodID from the ContactMethods database</value>
        public int ContactMethodID
        {
            get { return mContactMethodID; }
            set { mContactMethodID = value; }
        }

        /// <summary>
        /// This property holds the time that was spent while working on the ticket 
        /// </summary>
        /// <value>a string value describing the time spend solving the ticket</value>
        public string TimeSpent
        {
            get { return mTimeSpent; }
            set { mTimeSpent = value; }
        }

        /// <summary>
        /// This property holds the description of the ticket
        /// </summary>
        /// <value>a string value describing the ticket</value>
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        /// <summary>
        /// This property holds the solution to a ticket
        /// </summary>
        /// <value>The value associated with the field solution from the Tickets database</value>
        public string Solution
        {
            get { return mSolution; }
            set { mSolution = value; }
        }

        /// <summary>
        /// This property holds extra information about the ticket if needed
        /// </summary>
        /// <value>The value associated with the field Remarks from the Tickets database</value>
        public string Comments
        {
            get { return mComments; }
            set { mComments = value; }
        }
        
        /// <summary>
        /// This property holds the name of the person contacting the tickets associated client
        /// </summary>
        /// <value>The value associated with the field ContactName from the Tickets database</value>
        public string ContactsName
        {
            get { return mContactsName; }
            set { mContactsName = value; }
        }

        /// <summary>
        /// This property holds the phonenumber of the person contacting the tickets associated client
        /// </summary>
        /// <value>The value associated with the field ContactNumber from the Tickets database</value>
        public string ContactsNumber
        {
            get { return mContactsNumber; }
            set { mContactsNumber = value; }
        }

        /// <summary>
        /// This property holds the email address of the person contacting the tickets associated client
        /// </summary>
        /// <value>The value associated with the field ContactEmail from the Tickets database</value>
        public string ContactsEmail
        {
            get { return mContactsEmail; }
            set { mContactsEmail = value; }
        }
        
        /// <summary>
        /// This property holds the information about the date the ticket was created
        /// </summary>
        /// <value>The value associated with the field dateCreated from the Tickets database</value>
        public DateTime DateCreated
        {
            get { return mDateCreated; }
            set { mDateCreated = value; }
        }

        /// <summary>
        /// This property holds the information about the date the ticket was last saved
        /// </summary>
        /// <value>The value associated with the field dateSaved from the Tickets database</value>
        public DateTime DateSaved
        {
            get { return mDateSaved; }
            set { mDateSaved = value; }
        }

        /// <summary>
        /// This property holds the information about the date the that the feedback reminder was assigned to occure
        /// </summary>
        /// <value>The value associated with the field reminderDate from the Tickets database</value>
        public DateTime ReminderDate
        {
            get { return mReminderDate; }
            set { mReminderDate = value; }
        }

        /// <summary>
        /// This property keeps track on wheter the ticket have a reminder date associated with it
        /// </summary>
        /// <value>a boolean value</value>
        public bool HasReminderDate
        {
            get { return mHasReminderDate; }
            set { mHasReminderDate = value; }
        }

        /// <summary>
        /// This property store the Responsible person's name in order to make it easier to use in the groupview list
        /// </summary>
        /// <value>this property is used to sort a property</value>
        public string ResponsibleUserName
        {
            get { return mResponsibleUserName; }
            set { mResponsibleUserName = value; }
        }

        /// <summary>
        /// This property store the Ticket's status name in order to make it easier to use in the groupview list
        /// </summary>
        /// <value>this property is used to sort a property</value>
        public string TicketStatusName
        {
            get { return mTicketStatusName; }
            set { mTicketStatusName = value; }
        }

        /// <summary>
        /// This property keeps track on wheter the reminder of the ticket has been notified
        /// </summary>
        /// <value>a boolean value</value>
        public bool TicketReminderNotified
        {
            get { return mReminderNotified; }
            set { mReminderNotified = value; }
        }

        /// <summary>
        /// This property stores the name of the ticketsPriority
        /// </summary>
        /// <value>this property is used to make a easier sort</value>
        public string TicketPriorityName
        {
            get { return mTicketPriorityName; }
            set { mTicketPriorityName = value; }
        }

        /// <summary>
        /// This property store the Ticket's contact method name in order to make it easier to use in the groupview list
        /// </summary>
        /// <value>this property is used to sort a property</value>
        public string ContactMethodName
        {
            get { return mContactMethodName; }
            set { mContactMethodName = value; }
        }

        /// <summary>
        /// This property holds a list of the products that the store needs to handle 
        /// </summary>
        /// <value>A list containing the ID's of the products</value>
        public List<string> HandledProducts
        {
            get { return mHandledProducts; }
            set { mHandledProducts = value; }
        }

        /// <summary>
        /// This property holds the date that the Ticket was closed
        /// </summary>
        /// <value>The value associated with the field DateClosed from the Tickets database</value>
        public DateTime DateClosed { get; set; }

        #endregion

        /// <summary>
        /// This function is used to set all the default values when a new instance is created
        /// </summary>
        public void initialise()
        {
            //Reset all the int
            mTicketID = -1;
            mClientID = -1;
            mContactID = -1;
            mTicketPriorityID = -1;
            mTicketStatusID = 1; //This will is for new created tickets where the assigned will be to open
            mContactMethodID = -1;
            mResponsibleUserID = -1;
            mCreatedUserID = -1;

            //Reset all the strings
            mTimeSpent = "";
            mDescription = "";
            mSolution = "";
            mComments = "";

            //Resett all the dates
            mDateCreated = DateTime.Now;
            mReminderDate = DateTime.Now;
            mHasReminderDate = false;
            mDateSaved = DateTime.MinValue;

            //Reset all the contact stuff
            mContactsName = "";
            mContactsNumber = "";
            mContactsEmail = "";

            //Reset all the reminder options
            mReminderNotified = false;
            mTicketPriorityName = "";
            mContactMethodName = "";

            //Date closed
            DateClosed = DateTime.MinValue;
            
        }

        /// <summary>
        /// This function returns the number of tickets with a due reminder that are not closed and assigned to a user
        /// </summary>
        /// <returns>The number of due reminders that a user have</returns>
        public static int DoReminders(int pUserID)
        {
            string filter = "WHERE HasReminderDate=" + DBCommands.SQLSetBoolean(true) + " AND Responsible_UserID=" + pUserID + " AND ReminderDate<=? AND TicketStatusID<>" + (int)DBCommands.TicketStatuses.Closed;

            return DBCommands.countRows("Tickets", DateTime.Today, filter);
        }

        /// <summary>
        /// This function returns the number of tickets with a status of open that were saved before tomorrow and are assigned to the user
        /// </summary>
        /// <returns>The number of open tickets that a user have</returns>
        public static int DoOpenTickets(int pUserID)
        {
            string filter = "WHERE TicketStatusID=" + DBCommands.SQLSetId((int)DBCommands.TicketStatuses.Open) + " AND Responsible_UserID=" + pUserID + " AND DateSaved<=?";

            return DBCommands.countRows("Tickets", DateTime.Now.AddDays(1), filter) ;
        }

        /// <summary>
        /// This function checks if a ticket is associated with a specific contact
        /// </summary>
        /// <param name="contactID">The ID of the contact to look for in the tickets</param>
        /// <returns>the ID of a ticket found, otherwise -1</returns>
        public static int hasTickets(int contactID)
        {
            //First we set the return value as not found
            int tid = -1;

            //Holds the log reader
            OleDbDataReader reader;

            //Open a connection to the database
            OleDbConnection conn = DBCommands.newConnection();

            //Make sure that we have something to look for
            if (contactID <= 0) return tid;

            try
            {
                //Write an SQL command for empoying all the properties
                string queryStr = "SELECT TicketID FROM Tickets WHERE ContactID=" + contactID;

                //Open the connection
                conn.Open();

                //Pass the query in to the command object.
                OleDbCommand query = new OleDbCommand(queryStr, conn);

                //Execute the query
                reader = query.ExecuteReader();

                //Read the log
                if (reader.Read())
                {
                    //Set the value to the ID since it exists
                    tid = DBCommands.SQLGetId(reader, 0);
                }

                //close the reader
                reader.Close();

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
                throw new Exception("Could not load Ticket", err);
            }

            //Return the result
            return tid;
        }

        #region data

        private static string getSQLStr()
        {
            return "SELECT " +
                   "Tickets.TicketID" + //0
                   ",Tickets.ClientID" + //1
                   ",Tickets.TicketPriorityID" + //2
                   ",Tickets.TicketStatusID" + //3
                   ",Tickets.ContactMethodID" + //4
                   ",Tickets.TimeSpent" + //5
                   ",Tickets.Description" + //6
                   ",Tickets.Solution" + //7
                   ",Tickets.Remarks" + //8
                   ",Tickets.DateCreated" + //9
                   ",Tickets.DateSaved" + //10
                   ",Tickets.ReminderDate" + //11
                   ",Tickets.Responsible_UserID" + //12
                   ",Tickets.HasReminderDate" + //13
                   ",Tickets.ContactID" + //14
                   ",Tickets.CreatedUserID" + //15
                   ",Tickets.ContactName" + //16
                   ",Tickets.ContactNumber" + //17
                   ",Tickets.ContactEmail" + //18
                   ",(SELECT ISNULL(FirstName, '') + ' ' + ISNULL(LastName, '') FROM Users WHERE Users.UserID = Tickets.Responsible_UserID)" + //19
                   ",(SELECT Name FROM TicketStatuses WHERE TicketStatuses.TicketStatusID = Tickets.TicketStatusID)" + //20
                   ",Tickets.ReminderNotified" + //21
                   ",(SELECT Name FROM TicketPriorities WHERE TicketPriorities.TicketPriorityID = Tickets.TicketPriorityID)" + //22
                   ",(SELECT Name FROM ContactMethods WHERE ContactMethods.ContactMethodID = Tickets.ContactMethodID)" + //23
                   ",Tickets.HandledProducts" +//24
                   ",Tickets.DateClosed" + //25
                   " FROM Tickets";
        }

        /// <summary>
        /// This will load all the tickets from the database
        /// </summary>
        /// <param name="filter">A string value containing additional filters</param>
        /// <returns>an array of support Tickets</returns>
        public static Ticket[] getTickets(string filter)
        {
            return getTickets(filter, DateTime.Today,false);
        }

        /// <summary>
        /// This function overloads another getTickets function and provides a possibility of also filter tickets by date
        /// </summary>
        /// <param name="filter">is the filter that will be applied</param>
        /// <param name="pDate">The date that the tickets should base the query on</param>
        /// <returns></returns>
        public static Ticket[] getTickets(string filter, DateTime pDate)
        {
            return getTickets(filter, pDate, true);
        }

        private static Ticket[] getTickets(string filter, DateTime pDate, bool hasDate)
        {
            //Holds a count for the items found
            int count = 0;
            int ticketCount = 0;

            //A variable containing additional filtering information
            string strFilter = "";

            //Declare a reader
            OleDbDataReader reader;

            //The results of the query
            Ticket[] results = null;

            //Build the object used to communicate with the database
            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                //Build the SQL string for selecting the rows
                string querySSA = getSQLStr();

                //Check to see if we need to filter the results
                if (!string.IsNullOrEmpty(filter.Trim()))
                {
                    strFilter += filter;
                }

                //Count the rows
                if (hasDate)
                {
                    ticketCount = DBCommands.countRows("Tickets", pDate, strFilter);
                }
                else
                {
                    ticketCount = DBCommands.countRows("Tickets", strFilter);
                }

                //Add the filter to the query
                querySSA += strFilter + " ORDER BY DateSaved DESC";

                //Check if there is some tickets
                if (ticketCount > 0)
                {
                    //Allocate the amount needed for all the tickets
                    results = new Ticket[ticketCount];

                    //Build the command object
                    OleDbCommand commSSA = new OleDbCommand(querySSA, conn);

                    //Add the date used by the filter
                    if (hasDate)
                    {
                        commSSA.Parameters.Add("Date", OleDbType.Date).Value = pDate;
                    }

                    //Open the connection
                    conn.Open();

                    //Exceute the query
                    reader = commSSA.ExecuteReader();

                    //Loop throught all the records that was found
                    while (reader.Read())
                    {
                        //Check if the client has enough allocated space
                        if (count < results.Length)
                        {
                            results[count] = new Ticket();

                            //Set all the properties
                            results[count].mTicketID = DBCommands.SQLGetId(reader, 0);
                            results[count].mClientID = DBCommands.SQLGetId(reader, 1);
                            results[count].mTicketPriorityID = DBCommands.SQLGetId(reader, 2);
                            results[count].mTicketStatusID = DBCommands.SQLGetId(reader, 3);
                            results[count].mContactMethodID = DBCommands.SQLGetId(reader, 4);
                            results[count].mTimeSpent = DBCommands.SQLGetString(reader, 5);
                            results[count].mDescription = DBCommands.SQLGetString(reader, 6);
                            results[count].mSolution = DBCommands.SQLGetString(reader, 7);
                            results[count].mComments = DBCommands.SQLGetString(reader, 8);
                            results[count].mDateCreated = reader.GetDateTime(9);
                            results[count].mDateSaved = (reader.IsDBNull(10)) ? DateTime.Now : reader.GetDateTime(10);
                            results[count].mReminderDate = (reader.IsDBNull(11)) ? DateTime.Now : reader.GetDateTime(11);
                            results[count].mResponsibleUserID = DBCommands.SQLGetId(reader, 12);
                            results[count].mHasReminderDate = reader.GetBoolean(13);
                            results[count].mContactID = DBCommands.SQLGetId(reader, 14);
                            results[count].mCreatedUserID = DBCommands.SQLGetId(reader, 15);
                            results[count].mContactsName = DBCommands.SQLGetString(reader, 16);
                            results[count].mContactsNumber = DBCommands.SQLGetString(reader, 17);
                            results[count].mContactsEmail = DBCommands.SQLGetString(reader, 18);
                            results[count].mResponsibleUserName = DBCommands.SQLGetString(reader, 19);
                            results[count].mTicketStatusName = DBCommands.SQLGetString(reader, 20);
                            results[count].mReminderNotified = reader.GetBoolean(21);
                            results[count].mTicketPriorityName = DBCommands.SQLGetString(reader, 22);
                            results[count].mContactMethodName = DBCommands.SQLGetString(reader, 23);
                            //Parse the handled products
                            string tempHandledProds = DBCommands.SQLGetString(reader, 24);
                            if (string.IsNullOrEmpty(tempHandledProds))
                            {
                                results[count].mHandledProducts = new List<string>();
                            }
                            else
                            {
                                tempHandledProds = tempHandledProds.Remove(tempHandledProds.Length - 1);
                                results[count].mHandledProducts = new List<string>(tempHandledProds.Split(','));
                            }

                            results[count].DateClosed = (reader.IsDBNull(25)) ? DateTime.MinValue : reader.GetDateTime(25);

                            //Increment the count
                            count++;
                        }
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
                throw new Exception("Could not load Tickets", err);
            }


            //Return the results
            return results;
        }

        /// <summary>
        /// This function load the ticket selected from the database
        /// </summary>
        /// <param name="ticketID">The ID of the ticket that is to be loaded</param>
        /// <returns>a booll value determing the success of the action</returns>
        public bool load(int ticketID)
        {
            //First we set the return value as not found
            bool found = false;

            //Holds the log reader
            OleDbDataReader reader;

            //Initialisiing database connection
            OleDbConnection conn = DBCommands.newConnection();

            //Make sure that we have something to look for
            if (ticketID <= 0) return false;

            try
            {
                //Write an SQL command for empoying all the properties
                string query = getSQLStr() + " WHERE TicketID=" + ticketID;

                //Open the connection
                conn.Open();

                //Pass the query in to the command object.
                OleDbCommand commTic = new OleDbCommand(query, conn);

                //Execute the query
                reader = commTic.ExecuteReader();

                //Read the log
                while (reader.Read())
                {
                    //Set the value to tru since it exists
                    found = true;

                    //Set all the properties
                    this.mTicketID = DBCommands.SQLGetId(reader, 0);
                    this.mClientID = DBCommands.SQLGetId(reader, 1);
                    this.mTicketPriorityID = DBCommands.SQLGetId(reader, 2);
                    this.mTicketStatusID = DBCommands.SQLGetId(reader, 3);
                    this.mContactMethodID = DBCommands.SQLGetId(reader, 4);
                    this.mTimeSpent = DBCommands.SQLGetString(reader, 5);
                    this.mDescription = DBCommands.SQLGetString(reader, 6);
                    this.mSolution = DBCommands.SQLGetString(reader, 7);
                    this.mComments = DBCommands.SQLGetString(reader, 8);
                    this.mDateCreated = reader.GetDateTime(9);
                    this.mDateSaved = (reader.IsDBNull(10)) ? DateTime.Now : reader.GetDateTime(10);
                    this.mReminderDate = (reader.IsDBNull(11)) ? DateTime.Now : reader.GetDateTime(11);
                    this.mResponsibleUserID = DBCommands.SQLGetId(reader, 12);
                    this.mHasReminderDate = reader.GetBoolean(13);
                    this.mContactID = DBCommands.SQLGetId(reader, 14);
                    this.mCreatedUserID = DBCommands.SQLGetId(reader, 15);
                    this.mContactsName = DBCommands.SQLGetString(reader, 16);
                    this.mContactsNumber = DBCommands.SQLGetString(reader, 17);
                    this.mContactsEmail = DBCommands.SQLGetString(reader, 18);
                    this.mResponsibleUserName = DBCommands.SQLGetString(reader, 19);
                    this.mTicketStatusName = DBCommands.SQLGetString(reader, 20);
                    this.mReminderNotified = reader.GetBoolean(21);
                    this.mTicketPriorityName = DBCommands.SQLGetString(reader, 22);
                    this.mContactMethodName = DBCommands.SQLGetString(reader, 23);
                    //Parse the handled products
                    string tempHandledProds = DBCommands.SQLGetString(reader, 24);
                    if (string.IsNullOrEmpty(tempHandledProds))
                    {
                        mHandledProducts = new List<string>();
                    }
                    else
                    {
                        tempHandledProds = tempHandledProds.Remove(tempHandledProds.Length - 1);
                        mHandledProducts = new List<string>(tempHandledProds.Split(','));
                    }

                    DateClosed = (reader.IsDBNull(25)) ? DateTime.MinValue : reader.GetDateTime(25);
                }

                //close the reader
                reader.Close();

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
                throw new Exception("Could not load Ticket", err);
            }

            //Return the result
            return found;
        }

        /// <summary>
        /// This function will save the ticket to the database
        /// </summary>
        /// <returns>a bool value detemineing the success of the action</returns>
        public bool save()
        {
            //Local variables
            bool saved = false;
            string queryStr;
            OleDbCommand command;
            
            //Open database connection
            OleDbConnection conn = DBCommands.newConnection();

            //Checking if it has a list of handled products
            if (HandledProducts == null) return false;
            
            //Parsing the handled products
            string strHandledProducts = "";
            foreach (string s in mHandledProducts)
            {
                strHandledProducts += s + ",";
            }

            //Remember whether the ticket is new
            bool isInsert = mTicketID <= 0;

            try
            {
                //Check if the ticket is new
                //if it is, the query is set to an insert
                if (isInsert)
                {
                    //Validating the ID
                    mTicketID = Sequence.getNextValue("Tickets");

                    //Formulating the query
                    queryStr = "INSERT INTO " +
                        "Tickets " +
                        "(TicketID,ClientID,TicketPriorityID,TicketStatusID,ContactMethodID,Responsible_UserID,TimeSpent,Description,Solution,Remarks,DateCreated,ReminderDate,HasReminderDate,DateSaved,ContactID,CreatedUserID,ContactName,ContactNumber,ContactEmail,ReminderNotified,HandledProducts,DateClosed) VALUES (" +
                        DBCommands.SQLSetId(mTicketID) + "," +
                        DBCommands.SQLSetId(mClientID) + "," +
                        DBCommands.SQLSetId(mTicketPriorityID) + "," +
                        DBCommands.SQLSetId(mTicketStatusID) + "," +
                        DBCommands.SQLSetId(mContactMethodID) + "," +
                        DBCommands.SQLSetId(mResponsibleUserID) + "," +
                        DBCommands.SQLSetString(mTimeSpent, true) + "," +
                        DBCommands.SQLSetString(mDescription, true) + "," +
                        DBCommands.SQLSetString(mSolution, true) + "," +
                        DBCommands.SQLSetString(mComments, true) + "," +
                        "?,?," + DBCommands.SQLSetBoolean(mHasReminderDate) + ",?," + 
                        DBCommands.SQLSetId(mContactID) + "," + 
                        DBCommands.SQLSetId(mCreatedUserID) + "," +
                        DBCommands.SQLSetString(mContactsName, true) + "," +
                        DBCommands.SQLSetString(mContactsNumber, true) + "," +
                        DBCommands.SQLSetString(mContactsEmail, true) + "," +
                        DBCommands.SQLSetBoolean(mReminderNotified)+ "," +
                        DBCommands.SQLSetString(strHandledProducts, true) + "," +
                        "?" +
                        ")";
                }
                else //If not then an update is used
                {
                    //Build a query for saving all the information
                    queryStr = "UPDATE " +
                        "Tickets SET " +
                        "ClientID=" + DBCommands.SQLSetId(mClientID) + "," +
                        "TicketPriorityID=" + DBCommands.SQLSetId(mTicketPriorityID) + "," +
                        "TicketStatusID=" + DBCommands.SQLSetId(mTicketStatusID) + "," +
                        "ContactMethodID=" + DBCommands.SQLSetId(mContactMethodID) + "," +
                        "Responsible_UserID=" + DBCommands.SQLSetId(mResponsibleUserID) + "," +
                        "TimeSpent=" + DBCommands.SQLSetString(mTimeSpent, true) + "," +
                        "Description=" + DBCommands.SQLSetString(mDescription, true) + "," +
                        "Solution=" + DBCommands.SQLSetString(mSolution, true) + "," +
                        "Remarks=" + DBCommands.SQLSetString(mComments, true) + "," +
                        "DateAmended=?";
                    //Adding setting for reminder date
                    queryStr += ",ReminderDate=?";
                    // Appending the rest
                    queryStr += "," +
                        "HasReminderDate=" + DBCommands.SQLSetBoolean(mHasReminderDate) + "," +
                        "DateSaved=?," +
                        "ContactID=" + DBCommands.SQLSetId(mContactID) + "," +
                        "CreatedUserID=" + DBCommands.SQLSetId(mCreatedUserID) + "," +
                        "ContactName=" + DBCommands.SQLSetString(mContactsName, true) + "," +
                        "ContactNumber=" + DBCommands.SQLSetString(mContactsNumber, true) + "," +
                        "ContactEmail=" + DBCommands.SQLSetString(mContactsEmail, true) + "," +
                        "ReminderNotified=" + DBCommands.SQLSetBoolean(mReminderNotified) + "," +
                        "HandledProducts=" + DBCommands.SQLSetString(strHandledProducts, true) + "," +
                        "DateClosed=? " +
                        "WHERE TicketID=" + mTicketID;
                }//End if

                //open connection
                conn.Open();

                //Pass te query into the command object.
                command = new OleDbCommand(queryStr, conn);

                //Check if it is the insert
                if (isInsert)
                {
                    /*The variable are added for security reasons, if no variables are added to the date time,
                     * the system will automatically generate a date time at UTC - 00:00 which is 2 hours less thatn SA's
                     */
                    command.Parameters.Add("DateCreated", OleDbType.Date).Value = mDateCreated;
                }
                else
                {
                    command.Parameters.Add("DateAmended", OleDbType.Date).Value = DateTime.Now;
                }

                //Check if the reminder date needs to be saved
                if (mHasReminderDate)
                {
                    command.Parameters.Add("ReminderDate", OleDbType.Date).Value = mReminderDate.Date;
                }
                else
                {
                    command.Parameters.Add("ReminderDate", OleDbType.Date).Value = DBNull.Value;
                }

                //Change the date saved
                mDateSaved = DateTime.Now;
                command.Parameters.Add("DateSaved", OleDbType.Date).Value = mDateSaved;

                //Checking if the ticket is closed or not
                if (mTicketStatusID == (int)DBCommands.TicketStatuses.Closed)
                {
                    command.Parameters.Add("DateClosed", OleDbType.Date).Value = DateClosed;
                }
                else
                {
                    command.Parameters.Add("DateClosed", OleDbType.Date).Value = DBNull.Value;
                }

                //Execute the query
                saved = command.ExecuteNonQuery() == 1;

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
                throw new Exception("Could not save Ticket", err);
            }

            //Return the result
            return saved;
        }

        #endregion

        #region Ticket feedback

        /// <summary>
        /// This function will save any ticket feedback from the client
        /// </summary>
        /// <param name="pTicketID">The ticketID that we want to save information on</param>
        /// <param name="pRating">The rating by the client</param>
        /// <param name="pComment">additional comments from the client</param>
        /// <returns>bool value determening if it was saved or failed</returns>
        public static bool TicketFeedBack(int pTicketID, int pRating, string pComment)
        {
            //Returning value
            bool saved = false;

            //Open a connection to save the feedback in
            try
            {
                using (OleDbConnection conn = DBCommands.newConnection())
                {
                    using (OleDbCommand comm = new OleDbCommand("UPDATE Tickets SET TicketFeedBack=" + DBCommands.SQLSetString(pComment, true) + ",Rating=" + DBCommands.SQLSetId(pRating) + ",RatingSaved=? WHERE TicketID=" + DBCommands.SQLSetId(pTicketID), conn))
                    {
                        //Open connection
                        conn.Open();

                        //Set the date saved to which customer has made his feedback
                        comm.Parameters.Add("RatingSaved", OleDbType.Date).Value = DateTime.Now;

                        saved = comm.ExecuteNonQuery() == 1;
                    }
                }
            }
            catch (Exception err)
            {
                //Log the error
                DBCommands.WriteLog(err, -1);

                //Throw the error again
                throw new Exception("Could not save Ticket FeedBack", err);
            }

            //Return the result
            return saved;
        }

        #endregion
    }
}
