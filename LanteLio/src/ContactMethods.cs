/*
 * Reads the ID and Name of every ContactMethods row into one static array that all instances and
 * callers share. Only a constructor call that finds the array null runs loadAll; later calls reuse
 * the array.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace LanteLio
{
    /// <summary>
    /// One row of ContactMethods (how a ticket reached support).
    /// </summary>
    [Serializable]
    public class ContactMethod
    {
        public int ContactMethodID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Static cache of the contact methods, filled by the constructor while the cache is still null.
    /// </summary>
    [Serializable]
    public class ContactMethods
    {
        public static ContactMethod[] mContactMethods;

        public ContactMethods()
        {
            if (mContactMethods == null)
            {
                loadAll();
            }
        }

        /// <summary>
        /// The array is assigned only after every row is read, so a failed load leaves it null and
        /// the next constructor call tries again. On failure the connection is closed, the error is
        /// logged and a wrapping exception is thrown. The method either returns true or throws.
        /// </summary>
        static bool loadAll()
        {
            List<ContactMethod> methods = new List<ContactMethod>();
            OleDbConnection conn = DBCommands.newConnection();
            try
            {
                OleDbCommand cmd = new OleDbCommand("SELECT ContactMethodID,Name FROM ContactMethods", conn);
                conn.Open();
                OleDbDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // Ordinals 0 and 1 follow the column order of the SELECT.
                    methods.Add(new ContactMethod { ContactMethodID = DBCommands.SQLGetId(dr, 0), Name = DBCommands.SQLGetString(dr, 1) });
                }
                dr.Close();
                conn.Close();
                mContactMethods = methods.ToArray();
            }
            catch (Exception ex)
            {
                conn.Close();
                DBCommands.WriteLog(ex, -1);
                throw new Exception("Could not load the Contact Methods", ex);
            }
            return true;
        }
    }
}
