using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace LanteLio
{
    /// <summary>
    /// One row of ContactTypes (the role of a client's contact person).
    /// </summary>
    [Serializable]
    public class ContactType
    {
        public int ContactTypeID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Static cache of the contact types, filled by the constructor while the cache is still null.
    /// </summary>
    [Serializable]
    public class ContactTypes
    {
        public static ContactType[] mContactTypes;

        public ContactTypes()
        {
            if (mContactTypes == null)
            {
                loadAll();
            }
        }

        static bool loadAll()
        {
            List<ContactType> types = new List<ContactType>();
            OleDbConnection conn = DBCommands.newConnection();
            try
            {
                OleDbCommand cmd = new OleDbCommand("SELECT ContactTypeID,Name FROM ContactTypes", conn);
                conn.Open();
                OleDbDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    types.Add(new ContactType { ContactTypeID = DBCommands.SQLGetId(dr, 0), Name = DBCommands.SQLGetString(dr, 1) });
                }
                dr.Close();
                conn.Close();
                mContactTypes = types.ToArray();
            }
            catch (Exception ex)
            {
                conn.Close();
                DBCommands.WriteLog(ex, -1);
                throw new Exception("Could not load the Contact Types", ex);
            }
            return true;
        }
    }
}
