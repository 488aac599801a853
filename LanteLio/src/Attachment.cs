using System;
using System.Data.OleDb;
using System.Drawing.Imaging;

namespace LanteLio
{
    /// <summary>
    /// Stores files attached to tickets.
    /// </summary>
    [Serializable]
    public class Attachment
    {
        #region Members
        private int mFileID = -1;
        private int mTicketID = -1;
        private string mFileName = String.Empty;
        private byte[] mFileData = null;
        /// <summary>
        /// DateTime.MinValue marks an attachment that has not been loaded from or saved to the
        /// database.
        /// </summary>
        private DateTime mDateSaved = DateTime.MinValue;
        #endregion

        #region Constructor
        public Attachment()
        {
            initialise();
        }


        #endregion

        #region Properties

        public int FileID
        {
            get { return mFileID; }
            set { mFileID = value; }
        }
        public DateTime DateSaved
        {
            get { return mDateSaved; }
            set { mDateSaved = value; }
        }

        public byte[] FileData
        {
            get { return mFileData; }
            set { mFileData = value; }
        }


        public int TicketID
        {
            get { return mTicketID; }
            set { mTicketID = value; }
        }

        public string FileName
        {
            get { return mFileName; }
            set { mFileName = value; }
        }


        #endregion

        #region Methods

        public void initialise()
        {
            mFileID = -1;
            mTicketID = -1;
            mFileName = String.Empty;
            mFileData = null;
            mDateSaved = DateTime.MinValue;
        }

        /// <summary>
        /// loads the file according to the id passed
        /// </summary>
        /// <param name="pFileID"></param>
        /// <returns></returns>
        public bool load(int pFileID)
        {
            // The object is reset first. If no row matches, it stays at its defaults with FileID
            // -1, yet the method still returns true, so callers should check FileID. Ids of zero
            // or less return false without querying.
            OleDbDataReader dbreader = null;
            string cmd = "";
            object objData;
            initialise();
            OleDbConnection con = DBCommands.newConnection();
            if (pFileID <= 0)
                return false;
            try
            {


                // The file bytes come from a separate scalar query. ExecuteScalar finishes before
                // the reader below opens, as the connection carries one open reader at a time.
                cmd = "SELECT FileData FROM Files WHERE FileID=" + pFileID.ToString();
                con.Open();
                objData = new OleDbCommand(cmd, con).ExecuteScalar();

                cmd = "SELECT FileName,TicketID,DateSaved FROM Files WHERE FileID=" + pFileID.ToString();
                OleDbCommand dbcmd = new OleDbCommand(cmd, con);
                dbreader = dbcmd.ExecuteReader();
                if (dbreader.Read())
                {
                    mFileID = pFileID;                 
                    mFileName = DBCommands.SQLGetString(dbreader, 0);
                    mTicketID = DBCommands.SQLGetId(dbreader, 1);
                    // GetDateTime throws on a NULL DateSaved. That exception is logged and
                    // rethrown as "Could not load file".
                    mDateSaved = dbreader.GetDateTime(2);
                    // DBNull means the column is NULL, and null means no row was returned. Both
                    // leave FileData null.
                    if (objData != DBNull.Value && objData != null)
                    {
                        mFileData = (byte[])objData;
                    }
                    else
                    {
                        mFileData = null;
                    }
                }
                dbreader.Close();
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();

                DBCommands.WriteLog(ex, -1);

                throw new Exception("Could not load file", ex);
            }
            return true;
        }

        /// <summary>
        /// saves the file to the database
        /// </summary>
        /// <returns></returns>
        public bool save()
        {
            string cmd;
            // Inserts when FileID is zero or less, otherwise updates the row with that id. The
            // database DateSaved is set to now, but mDateSaved on this object keeps its old value.
            OleDbConnection con = DBCommands.newConnection();

            try
            {

                //optimise file name for database
                if (mFileName != "") mFileName = mFileName.Substring(mFileName.LastIndexOf("\\") + 1);

                //set unique id if not initialised
                if (mFileID <= 0)
                {
                    // The new id is set on the object only after the insert succeeds. If the insert
                    // fails, a later save on this object inserts again.
                    int newID = Sequence.getNextValue("Files");
                    // The five parameters below are bound by position and must follow this column
                    // order.
                    cmd = "INSERT INTO Files (FileID,FileName,TicketID,FileData,DateSaved) VALUES (?,?,?,?,?)";
                    con.Open();
                    OleDbCommand dbcmd = new OleDbCommand(cmd, con);

                    dbcmd.Parameters.Add("FileID", OleDbType.Integer).Value = newID;
                    dbcmd.Parameters.Add("FileName", OleDbType.VarChar).Value = (mFileName == "") ? (object)DBNull.Value : mFileName;
                    dbcmd.Parameters.Add("TicketID", OleDbType.VarChar).Value = mTicketID;
                    dbcmd.Parameters.Add("FileData", OleDbType.VarBinary).Value = (mFileData == null) ? (object)DBNull.Value : mFileData;
                    dbcmd.Parameters.Add("DateSaved", OleDbType.Date).Value = DateTime.Now;
                    dbcmd.ExecuteNonQuery();
                    mFileID = newID;
                    con.Close();
                }
                else
                {
                    con.Open();
                    // FileID sits in the SQL text. The four parameters must follow the order of
                    // the SET list.
                    cmd = "Update Files SET FileName=?,TicketID=?,FileData=?,DateSaved=? WHERE FileID=" + mFileID.ToString();

                    OleDbCommand dbcmd = new OleDbCommand(cmd, con);

                    dbcmd.Parameters.Add("FileName", OleDbType.VarChar).Value = (mFileName == "") ? (object)DBNull.Value : mFileName;
                    dbcmd.Parameters.Add("TicketID", OleDbType.VarChar).Value = mTicketID;
                    dbcmd.Parameters.Add("FileData", OleDbType.VarBinary).Value = (mFileData == null) ? (object)DBNull.Value : mFileData;
                    dbcmd.Parameters.Add("DateSaved", OleDbType.Date).Value = DateTime.Now;
                    dbcmd.ExecuteNonQuery();
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                con.Close();

                DBCommands.WriteLog(ex, -1);

                throw new Exception("Could not save file", ex);

            }
            return true;
        }
        #endregion

        /// <summary>
        /// Deletes a file 
        /// </summary>
        /// <param name="pAttachmentID">The file id of the file to delete</param>
        /// <returns>Whether the deletion was successful</returns>
        public static bool Delete(int pAttachmentID)
        {
            // Returns true only when exactly one row was deleted. A missing id gives false, and a
            // database error is logged and rethrown.
            bool Deleted = false;
            OleDbConnection con = DBCommands.newConnection();

            if (pAttachmentID <= 0)
                return false;

            try
            {
                string cmd = "DELETE FROM Files WHERE FileID = " + pAttachmentID.ToString();

                con.Open();
                Deleted = (new OleDbCommand(cmd, con).ExecuteNonQuery() == 1);
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();

                DBCommands.WriteLog(ex, -1);

                throw new Exception("Could not delete Attachment", ex);
            }

            return Deleted;
        }

        /// <summary>
        /// The array of files attched to the given ticket
        /// </summary>
        /// <param name="pTicketID">The ticket id to query</param>
        /// <returns>The Attchments</returns>
        public static Attachment[] getTicketFiles(int pTicketID)
        {
            // Only rows with both a name and data are listed. The returned attachments carry no
            // FileData; load(FileID) fetches it.
            return getFiles("WHERE FileName IS NOT NULL AND FileData IS NOT NULL AND TicketID=" + pTicketID.ToString());
        }

        /// <summary>
        /// Get a list of all the files which are stored in the database and adhere to the passed filter.  If you pass an empty string, all
        /// files will be returned
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static Attachment[] getFiles(string filter)
        {
            // The date passed here is ignored, because hasDate is false and no date parameter is
            // bound.
            return getFiles(filter, DateTime.Today, false);
        }
        /// <summary>
        /// Get a list of all the files which are stored in the database and adhere to the passed filter.  If you pass an empty string, all
        /// files will be returned across the dates given
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="pDate"></param>
        /// <returns></returns>
        public static Attachment[] getFiles(string filter, DateTime pDate)
        {
            // The filter must then contain exactly one ? marker, since the date is bound as the
            // only parameter.
            return getFiles(filter, pDate, true);
        }
        /// <summary>
        /// Get a list of all the files which are stored in the database and adhere to the passed filter.  If you pass an empty string, all
        /// files will be returned
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="pDate"></param>
        /// <param name="hasDate"></param>
        /// <returns></returns>
        private static Attachment[] getFiles(string filter, DateTime pDate,bool hasDate)
        {
            int counter = 0;
            int length = 0;
            string cmd;
            OleDbCommand dbcmd;
            OleDbDataReader dbread;
            Attachment[] attchArr = null;
            OleDbConnection con = DBCommands.newConnection();
            try
            {
                cmd = "SELECT FileID,FileName,TicketID,DateSaved FROM Files ";
                // The filter is appended verbatim after the table name. It must be empty or start
                // with WHERE, and it comes before ORDER BY.
                cmd += filter;
                if (hasDate)
                {
                    // The array is sized from a separate count, so it relies on that count using
                    // the same filter and date as the query.
                    length = DBCommands.countRows("Files", pDate, filter);
                }
                else
                {

                    length = DBCommands.countRows("Files", filter);
                }
                cmd += " ORDER BY FileName";
                
                // With no matching rows the method returns null, not an empty array.
                if (length > 0)
                {
                    attchArr = new Attachment[length];
                    con.Open();
                    dbcmd = new OleDbCommand(cmd, con);
                    if (hasDate)
                    {

                        dbcmd.Parameters.Add("Date", OleDbType.Date).Value = pDate;
                    }

                    dbread = dbcmd.ExecuteReader();
                    while (dbread.Read())
                    {
                        // Rows beyond the counted length are read but skipped.
                        if (counter < attchArr.Length)
                        {
                            attchArr[counter] = new Attachment();
                            attchArr[counter].mFileID = DBCommands.SQLGetId(dbread, 0);                     
                            attchArr[counter].mFileName = DBCommands.SQLGetString(dbread, 1);
                            attchArr[counter].mTicketID = DBCommands.SQLGetId(dbread, 2);
                            // GetDateTime throws on a NULL DateSaved, and the whole call then
                            // fails with "Could not load Files".
                            attchArr[counter].mDateSaved = dbread.GetDateTime(3);
                            
                            counter++;
                        }
                    }
                    dbread.Close();
                    if (attchArr != null)
                    {
                        for (counter = 0; counter < attchArr.Length; counter++)
                        {
                            cmd = "SELECT FileData FROM Files WHERE FileID=" + attchArr[counter].mFileID.ToString();
                            dbcmd = new OleDbCommand(cmd, con);
                            dbcmd.ExecuteScalar();
                          
                        }
                    }
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                con.Close();

                DBCommands.WriteLog(ex, -1);

                throw new Exception("Could not load Files", ex);
            }

            return attchArr;
        }

    }
}
