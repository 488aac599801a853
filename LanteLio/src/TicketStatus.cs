using System;
using System.Data.OleDb;
using System.Net.Mail;

namespace LanteLio
{
    /// <summary>
    /// A plain holder for a status ID and name. A new instance has ID -1 and an empty name.
    /// </summary>
    [Serializable]
    public class TicketStatus
    {
        #region Variables

        private int mTicketStatusID;
        private string mName;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public TicketStatus()
        {
            // Every new instance starts from the defaults set in initialise.
            initialise();
        }

        /// <summary>
        /// Shows the status by its name, which is empty for a new instance.
        /// </summary>
        public override string ToString()
        {
            return this.mName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property holding the ticket status ID
        /// </summary>
        public int TicketStatusID
        {
            get { return this.mTicketStatusID; }
            set { this.mTicketStatusID = value; }
        }

        /// <summary>
        /// Property holding the name of the status
        /// </summary>
        public string Name
        {
            get { return this.mName; }
            set { this.mName = value; }
        }

        #endregion

        #region functions

        /// <summary>
        /// This function is used to set all the default values when a new instance is created
        /// </summary>
        public void initialise()
        {
            //Reset all the int
            this.mTicketStatusID = -1;

            //Reset all the strings
            this.mName = "";

        }
       
        #endregion
    }
}
