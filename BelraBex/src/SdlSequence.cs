/*
 * Hands out the next ID for a named sequence: it reads NextValue for the name, writes back
 * NextValue + 1, and returns the value it read. The sequence table is chosen from
 * SdlCache.ActiveVenue: SsSequences by default, the contact database's copy for shared tables, and
 * a copy suffixed with the venue's IDPrefix on a SymDS slave. A static lock serializes the read
 * and update among threads of this application.
 */
using System;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System.Data.Common;

namespace BelraBex
{
    public class SdlSequence
    {
        static Object lockMethod = new object();
        /// <summary>
        /// Strips a leading "&lt;database&gt;.[dbo]." and all square brackets to get the key used
        /// in the TableName column; "[X].[dbo].[Orders]" becomes "Orders".
        /// </summary>
        private static string getSequenceFieldName(string pSequenceName)
        {
            if(pSequenceName.Contains(".[dbo]."))
                pSequenceName = pSequenceName.Substring(pSequenceName.IndexOf(".[dbo].") + 7);
            return pSequenceName.Replace("[", "").Replace("]", "");
        }
        /// <summary>
        /// Starts from SsSequences. It switches to the contact database's copy when the active
        /// venue shares that database and the sequence belongs to a shared table, and on a slave it
        /// appends the venue's IDPrefix. For example, prefix 3 gives SsSequences3, or
        /// [db].[dbo].[SsSequences3] for a shared table.
        /// </summary>
        private static string GetSequenceTableName(string pSequenceName)
        {
            string tableName = "SsSequences";
            if (SdlCache.ActiveVenue != null && SdlCache.ActiveVenue.ShareContactDatabase() && SdlCache.IsSharedTable(pSequenceName))
                tableName = "[" + SdlCache.ActiveVenue.ContactDatabaseName + "].[dbo].[SsSequences]";
            if (SdlCache.ActiveVenue != null && SdlCache.ActiveVenue.IsSymDSSlave)
                tableName = tableName.Replace("SsSequences", "SsSequences" + SdlCache.ActiveVenue.IDPrefix.ToString());

            return tableName;
        }

        private static int readNextValue(IDatabase DB, string sequenceName, ref int increment)
        {
            int retval = -1;
            DB.CreateCommand("SELECT NextValue, Increment FROM " + SdlSequence.GetSequenceTableName(sequenceName) + " WHERE TableName = @TableName");
            DB.AddParameter("@TableName", System.Data.DbType.String, sequenceName, System.Data.ParameterDirection.Input);
            using (DbDataReader rdr = DB.ExecuteReader())
            {
                if (rdr.Read())
                {
                    retval = rdr.GetInt32(0);
                    increment = rdr.GetInt32(1);
                }
            }
            return retval;
        }

        /// <summary>
        /// Opens its own connection for the call and disposes of it afterwards.
        /// </summary>
        public static int GetNextValue(string sequenceName)
        {
            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                return SdlSequence.GetNextValue(sequenceName, DB);
            }
        }

        /// <summary>
        /// Normalizes the name, then, while holding lockMethod, reads NextValue and stores
        /// NextValue + 1; a stored 41 returns 41 and leaves 42. Database errors are rethrown
        /// wrapped. When no row matches the name, retval stays -1, the UPDATE changes nothing, and
        /// "Unknown Sequence" is thrown after the lock is released.
        /// </summary>
        public static int GetNextValue(string sequenceName, IDatabase DB)
        {
            int retval = -1;
            sequenceName = getSequenceFieldName(sequenceName);
            lock (lockMethod)
            {
                try
                {
                    DB.CreateCommand("SELECT NextValue FROM " + SdlSequence.GetSequenceTableName(sequenceName) + " WHERE TableName = @TableName");
                    DB.AddParameter("@TableName", System.Data.DbType.String, sequenceName, System.Data.ParameterDirection.Input);
                    using (DbDataReader rdr = DB.ExecuteReader())
                    {
                        if (rdr.Read())
                        {
                            retval = DB.SQLGetId(rdr, 0);
                        }
                    }
                    DB.CreateCommand("UPDATE " + SdlSequence.GetSequenceTableName(sequenceName) +
                                    " SET NextValue = '" + (retval + 1).ToString() + "'" +
                                    " WHERE TableName = @TableName");
                    DB.AddParameter("@TableName", System.Data.DbType.String, sequenceName, System.Data.ParameterDirection.Input);
                    DB.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    throw new Exception("Could not get next Sequence", e);
                }
            }
            if (retval == -1)
            {
                throw new Exception("Unknown Sequence " + sequenceName);
            }
            return retval;
        }
    }
}
