using System;
using System.Data.OleDb;
using System.Net.Mail;

namespace LanteLio
{
    /// <summary>
    /// A plain holder for a priority ID and name. A new instance has ID -1 and an empty name.
    /// </summary>
    [Serializable]
    public class TicketPriority
    {
        #region Variables

        private int mTicketPriorityID;
        private string mName;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public TicketPriority()
        {
            // Every new instance starts from the defaults set in initialise.
            initialise();
        }

        /// <summary>
        /// Shows the priority by its name, which is empty for a new instance.
        /// </summary>
        public override string ToString()
        {
            return this.mName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property holding the ticket priority ID
        /// </summary>
        public int TicketPriorityID
        {
            get { return this.mTicketPriorityID; }
            set { this.mTicketPriorityID = value; }
        }

        /// <summary>
        /// Property holding the name of the priority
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
            this.mTicketPriorityID = -1;

            //Reset all the strings
            this.mName = "";

        }
        #endregion
    }
}
