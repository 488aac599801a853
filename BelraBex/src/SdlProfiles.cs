/*
 * Reads and edits profile classes, the instances inside each class, and the links between contacts
 * and instances, using table names resolved through SdlCache.GetSharedTableName. Instances belong
 * to a class through ProfileClassID, and a contact's choices are rows of contact and instance IDs
 * in SxContactProfileInstance. New IDs for classes, instances and links come from
 * SdlSequence.GetNextValue, and an insert is skipped when it returns a negative value. Each method
 * opens its own database handler and wraps any failure in a new Exception with the original as
 * inner. The bool results report whether rows were read or whether the last statement run affected
 * any rows.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    #region SdlProfiles
    public class SdlProfiles
    {

        public SdlProfiles()
        {
        }
        
        /// <summary>
        /// Returns true when at least one class row was read. A NULL name becomes an empty string,
        /// a NULL ID becomes -1, and a NULL MultipleSelect becomes false.
        /// </summary>
        public static bool LoadClasses(ref List<profileClass> classes)
        {
            bool retval = false;
            // The caller's variable is pointed at a new list before the query runs. If reading
            // fails partway, the caller already holds the rows read so far, and the list it passed
            // in is left untouched.
            classes = new List<profileClass>();
            classes.Clear();
            profileClass cls;
            string sqlStmt = "SELECT [Name], ProfileClassID, MultipleSelect FROM " + SdlCache.GetSharedTableName("SdlProfileClasses") + " ORDER BY ProfileClassID";
            try
            {
                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {

                    dbInterface.CreateCommand(sqlStmt, null);
                    using (DbDataReader reader = dbInterface.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            cls = new profileClass();
                            cls.mName = reader.IsDBNull(0) ? "" : reader.GetString(0);
                            cls.mID = reader.IsDBNull(1) ? -1 : dbInterface.SQLGetId(reader, 1);
                            cls.mEnableMulti = reader.IsDBNull(2) ? false : reader.GetBoolean(2);
                            classes.Add(cls);
                            retval = true;
                        }
                    }
                }
            } catch (Exception ex)
            {
                throw (new Exception("Could not load LoadClasses", ex));
            }
            return retval;
        }
 
        /// <summary>
        /// Same pattern as LoadClasses, restricted to one class. The query has no ORDER BY, so the
        /// row order is whatever the database returns.
        /// </summary>
        public static bool LoadInstances(int classID, ref List<profileInstance> instances)
        {
            bool retval = false;
            try
            {
                instances = new List<profileInstance>();
                instances.Clear();
                profileInstance inst;
                // classID is an int, so it is inserted straight into the SQL text.
                string sqlStmt = "SELECT [Name], ProfileInstanceID FROM " + SdlCache.GetSharedTableName("SdlProfileInstances") + " WHERE ProfileClassID = " + classID.ToString();
                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {

                    dbInterface.CreateCommand(sqlStmt, null);
                    using (DbDataReader reader = dbInterface.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            inst = new profileInstance();
                            inst.mName = reader.IsDBNull(0) ? "" : reader.GetString(0);
                            inst.mID = reader.IsDBNull(1) ? -1 : dbInterface.SQLGetId(reader, 1);
                            instances.Add(inst);
                            retval = true;
                        }
                    }
                }
            } catch (Exception ex)
            {
                throw (new Exception("Could not LoadInstances", ex));
            }
            return retval;
        }

        /// <summary>
        /// Returns an empty string when no row matches or the name is NULL, so the two cases can't
        /// be told apart. If several rows match, the last one read wins. A null instanceID is sent
        /// as DBNull, and comparing to NULL matches no row in SQL, so the result is an empty
        /// string.
        /// </summary>
        public static string LoadInstanceName(string instanceID)
        {
            string retval = "";
            try
            {

                string sqlStmt = "SELECT [Name] FROM " + SdlCache.GetSharedTableName("SdlProfileInstances") + " WHERE ProfileInstanceID = @ProfileInstanceID";
                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {

                    dbInterface.CreateCommand(sqlStmt, null);
                    dbInterface.AddParameter("@ProfileInstanceID", DbType.String, (object)instanceID ?? DBNull.Value, ParameterDirection.Input);
                    using (DbDataReader reader = dbInterface.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            retval = reader.IsDBNull(0) ? "" : reader.GetString(0);                            
                        }
                    }
                }
            } catch (Exception ex)
            {
                throw (new Exception("Could not LoadInstanceName", ex));
            }
            return retval;
        }

        /// <summary>
        /// Unlike the other loaders, this clears and fills the caller's own list, which must not be
        /// null. Clear runs outside the try, so a null list fails without the wrapping. A NULL
        /// instance ID is still added, as -1.
        /// </summary>
        public static bool LoadInstanceValues(int contactID, ref List<int> instances)
        {
            bool retval = false;
            instances.Clear();
            try
            {
                string sqlStmt = "SELECT ProfileInstanceID FROM " + SdlCache.GetSharedTableName("SxContactProfileInstance") + " WHERE ContactID = " + contactID.ToString();
                int id;
                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {

                    dbInterface.CreateCommand(sqlStmt, null);
                    using (DbDataReader reader = dbInterface.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            id = reader.IsDBNull(0) ? -1 : dbInterface.SQLGetId(reader, 0);
                            instances.Add(id);
                            retval = true;
                        }
                    }
                }
            } catch (Exception ex)
            {
                throw (new Exception("Could not LoadInstanceValues", ex));
            }
            return retval;
        }

        /// <summary>
        /// True when at least one class row matched the ID; a missing class gives false rather than
        /// an exception.
        /// </summary>
        public static bool Class_Rename(int classID, string name)
        {
            bool retval = false;
            try
            {
                string sqlStmt;

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {

                    sqlStmt = "UPDATE " + SdlCache.GetSharedTableName("SdlProfileClasses") + " SET [Name] = @Name WHERE ProfileClassID = " + classID.ToString();
                    dbInterface.CreateCommand(sqlStmt, null);
                    dbInterface.AddParameter("@Name", DbType.String, name, ParameterDirection.Input);

                    retval = (dbInterface.ExecuteNonQuery() > 0);
                }
            } catch (Exception ex)
            {
                throw (new Exception("Could not Class_Rename", ex));
            }
            return retval;
        }

        /// <summary>
        /// Sets whether the class allows more than one instance per contact, which profileClass
        /// exposes as mEnableMulti.
        /// </summary>
        public static bool Class_ChangeMulti(int classID, bool multi)
        {
            bool retval = false;
            try
            {
                string sqlStmt;

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {

                    sqlStmt = "UPDATE " + SdlCache.GetSharedTableName("SdlProfileClasses") + " SET MultipleSelect = @MultipleSelect WHERE ProfileClassID = " + classID.ToString();
                    dbInterface.CreateCommand(sqlStmt, null);
                    dbInterface.AddParameter("@MultipleSelect", DbType.Boolean, multi, ParameterDirection.Input);

                    retval = (dbInterface.ExecuteNonQuery() > 0);
                }
            } catch (Exception ex)
            {
                throw (new Exception("Could not class_ChangeMulti", ex));
            }
            return retval;
        }
        
        /// <summary>
        /// True when at least one instance row matched the ID.
        /// </summary>
        public static bool Instance_Rename (int instanceID, string name)
        {
            bool retval = false;
            try
            {
                string sqlStmt;

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {

                    sqlStmt = "UPDATE " + SdlCache.GetSharedTableName("SdlProfileInstances") + " SET [Name] = @Name WHERE ProfileInstanceID = " + instanceID.ToString();
                    dbInterface.CreateCommand(sqlStmt, null);
                    dbInterface.AddParameter("@Name", DbType.String, name, ParameterDirection.Input);

                    retval = (dbInterface.ExecuteNonQuery() > 0);
                }
            } catch (Exception ex)
            {
                throw (new Exception("Could not instance_Rename", ex));
            }
            return retval;
        }

        /// <summary>
        /// Applies the difference between the two lists: links in newInstances but not in
        /// oldInstances are inserted, and links only in oldInstances are deleted. For example, old
        /// {1,2} and new {2,3} inserts 3, deletes 1 and leaves 2 alone. The result reflects only
        /// the last statement run, and is false when the lists hold the same IDs.
        /// </summary>
        public static bool SaveInstanceValues(int pContactID, List<int> oldInstances, List<int> newInstances)
        {
            bool retval = false;
            try
            {
                string sqlStmt;
                int id;

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {

                    foreach (int newInstance in newInstances)
                    {
                        // A value repeated in newInstances and absent from oldInstances is
                        // inserted once for each occurrence.
                        if (!oldInstances.Contains(newInstance))
                        {
                            // When the sequence returns a negative value, this link is skipped
                            // without error and the loop goes on.
                            if ((id = SdlSequence.GetNextValue("SxContactProfileInstance")) >= 0)
                            {
                                sqlStmt = "INSERT INTO " + SdlCache.GetSharedTableName("SxContactProfileInstance") + " (LinkID, ContactID, ProfileInstanceID) " +
                                        " VALUES (@LinkID,@ContactID,@ProfileInstanceID)";
                                dbInterface.CreateCommand(sqlStmt, null);
                                dbInterface.AddParameter("@LinkID", DbType.Int32, SBase.Utils.SQLSetIdParm(id), ParameterDirection.Input);
                                dbInterface.AddParameter("@ContactID", DbType.Int32, SBase.Utils.SQLSetIdParm(pContactID), ParameterDirection.Input);
                                dbInterface.AddParameter("@ProfileInstanceID", DbType.Int32, SBase.Utils.SQLSetIdParm(newInstance), ParameterDirection.Input);

                                retval = (dbInterface.ExecuteNonQuery() > 0);
                            }
                        }
                    }

                    foreach (int oldInstance in oldInstances)
                    {
                        if (!newInstances.Contains(oldInstance))
                        {
                            // Removes every link row for this contact and instance pair, not just
                            // one.
                            sqlStmt = "DELETE FROM " + SdlCache.GetSharedTableName("SxContactProfileInstance") + " WHERE ContactID = " + pContactID.ToString() + " AND ProfileInstanceID = " + oldInstance.ToString(); 
                            dbInterface.CreateCommand(sqlStmt, null);

                            retval = (dbInterface.ExecuteNonQuery() > 0);
                        }
                    }                    
                }
            } catch (Exception ex)
            {
                throw (new Exception("Could not saveInstanceValues", ex));
            }
            return retval;
        }

        /// <summary>
        /// Deletes the contact links first, then the instance itself. The result comes from the
        /// second delete alone, so it is true whenever the instance existed, even with no links.
        /// </summary>
        public static bool Instance_Delete (int instanceID)
        {
            bool retval = false;
            try
            {
                string sqlStmt;

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    sqlStmt = "DELETE FROM " + SdlCache.GetSharedTableName("SxContactProfileInstance") + " WHERE ProfileInstanceID = " + instanceID.ToString();
                    dbInterface.CreateCommand(sqlStmt, null);

                    retval = (dbInterface.ExecuteNonQuery() > 0);

                    sqlStmt = "DELETE FROM " + SdlCache.GetSharedTableName("SdlProfileInstances") + " WHERE ProfileInstanceID = " + instanceID.ToString();
                    dbInterface.CreateCommand(sqlStmt, null);

                    retval = (dbInterface.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception ex)
            {
                throw (new Exception("Could not instance_Delete", ex));
            }
            return retval;
        }
      
        /// <summary>
        /// Removes only the class row; instances carrying this ProfileClassID and their contact
        /// links are not touched here.
        /// </summary>
        public static bool Class_Delete(int classID)
        {
            bool retval = false;
            try
            {
                string sqlStmt;

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    sqlStmt = "DELETE FROM " + SdlCache.GetSharedTableName("SdlProfileClasses") + " WHERE ProfileClassID = " + classID.ToString();
                    dbInterface.CreateCommand(sqlStmt, null);

                    retval = (dbInterface.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception ex)
            {
                throw (new Exception("Could not class_Delete", ex));
            }
            return retval;
        }

        /// <summary>
        /// Inserts only the ID and name, without MultipleSelect. Returns false without touching the
        /// table when the sequence yields a negative value.
        /// </summary>
        public static bool InsertClass(string name)
        {
            bool retval = false;
            try
            {
                int id;
                string sqlStmt;

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {
                    if ((id = SdlSequence.GetNextValue("SdlProfileClasses")) >= 0)
                    {
                        sqlStmt = "INSERT INTO " + SdlCache.GetSharedTableName("SdlProfileClasses") + " (ProfileClassID, [Name]) " +
                                " VALUES (@ProfileClassID,@Name)";
                        dbInterface.CreateCommand(sqlStmt, null);
                        dbInterface.AddParameter("@ProfileClassID", DbType.Int32, SBase.Utils.SQLSetIdParm(id), ParameterDirection.Input);
                        dbInterface.AddParameter("@Name", DbType.String, name, ParameterDirection.Input);

                        retval = (dbInterface.ExecuteNonQuery() > 0);
                    }
                }
            } catch (Exception ex)
            {
                throw (new Exception("Could not insert Class", ex));
            }
            return retval;
        }

        /// <summary>
        /// Links the new instance to classID and returns false without inserting when the sequence
        /// yields a negative value.
        /// </summary>
        public static bool InsertInstance(string name, int classID)
        {
            bool retval = false;
            try
            {
                int id;
                string sqlStmt;

                using (IDatabase dbInterface = DatabaseHandler.GetDatabaseHandler())
                {

                    if ((id = SdlSequence.GetNextValue("SdlProfileInstances")) >= 0)
                    {
                        sqlStmt = "INSERT INTO " + SdlCache.GetSharedTableName("SdlProfileInstances") + " (ProfileInstanceID, [Name], ProfileClassID) " +
                                " VALUES (@ProfileInstanceID,@Name,@ProfileClassID)";
                        dbInterface.CreateCommand(sqlStmt, null);
                        dbInterface.AddParameter("@ProfileInstanceID", DbType.Int32, SBase.Utils.SQLSetIdParm(id), ParameterDirection.Input);
                        dbInterface.AddParameter("@Name", DbType.String, name, ParameterDirection.Input);
                        dbInterface.AddParameter("@ProfileClassID", DbType.Int32, SBase.Utils.SQLSetIdParm(classID), ParameterDirection.Input);

                        retval = (dbInterface.ExecuteNonQuery() > 0);
                    }
                }
            }
            catch (Exception ex)
            {
                throw (new Exception("Could not get insertInstance", ex));
            }
            return retval;
        }

        /// <summary>
        /// Filled by LoadClasses: mID is ProfileClassID (-1 when NULL), and mEnableMulti is the
        /// MultipleSelect column.
        /// </summary>
        public class profileClass
        {
            public string mName;
            public int mID;
            public bool mEnableMulti;
        }

        /// <summary>
        /// Filled by LoadInstances: mID is ProfileInstanceID (-1 when NULL).
        /// </summary>
        public class profileInstance
        {
            public string mName;
            public int mID;
        }

    }
    #endregion SdlProfiles
}
