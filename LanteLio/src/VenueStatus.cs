/*
 * Holds one venue status id and name; initialise sets the id to -1 and the name to empty, so an
 * instance not filled from the database is recognisable.
 */
using System;
using System.Data.OleDb;

namespace LanteLio
{
    [Serializable()]
    public class VenueStatus
    {
        private int mVenueStatusID;
        private string mName;
        
        public int VenueStatusID { get { return mVenueStatusID; } set { mVenueStatusID = value; } }
        public string Name { get { return mName; } set { mName = value; } }

        public VenueStatus() { initialise(); }
        public void initialise()
        {
            mVenueStatusID = -1;
            mName = "";
        }
    }
}
