/*
 * Runs pending database scripts stored in the SsScripts table and records each outcome back in
 * that table. ExecuteScripts calls LoadScripts to read every row not yet marked executed into
 * mScripts, asks the database to drop constraints, then runs each script's text after substituting
 * the venue ID, database name and this assembly's directory. Results are kept on the entries in
 * mScripts and written back by updateExecutions, after which a background thread may run the
 * metadata stored procedures. Progress text and the metadata result are reported through the
 * static events mExecFunc and mDoneExecFunc, which are shared by every instance.
 */
using System;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using System.Threading;
using System.Data.Common;
using System.IO;
using System.Reflection;

namespace BelraBex
{
    public class SdlDBScripts
    {       
        /// <summary>
        /// Listener signature for progress text; every message raised in this class begins with a
        /// newline.
        /// </summary>
        public delegate void showExecStringFunc(string str);
        
        /// <summary>
        /// Static, so a handler added here receives messages from all SdlDBScripts instances; each
        /// raise checks for null first because having no subscriber is allowed.
        /// </summary>
        public static event showExecStringFunc mExecFunc;

        /// <summary>
        /// Receives the metadata update's success flag and the exception that ended it; ex is null
        /// when the procedures ran without throwing.
        /// </summary>
        public delegate void finishExecFunc(Boolean retval, Exception ex);
        public static event finishExecFunc mDoneExecFunc;

        /// <summary>
        /// Stops DoMetaUpdate from starting a second worker; it is set on the calling thread and
        /// cleared by the worker in finishedMetaUpdate.
        /// </summary>
        private Boolean mMetaUpdateRunning = false;
        /// <summary>
        /// Result of the most recently finished metadata update; false until one has finished.
        /// </summary>
        private Boolean mMetaUpdateRetval;

        private Thread mMaintenanceThread;

        /// <summary>
        /// Pending scripts from the last LoadScripts call. Loops that change an entry copy it to a
        /// local, change it and assign it back by index, so keep that write-back when editing them.
        /// </summary>
        private System.Collections.Generic.List<Structs.DBScriptInfo> mScripts;
        public System.Collections.Generic.List<Structs.DBScriptInfo> Scripts
        {
            get
            {
                return this.mScripts;
            }
            set
            {
                this.mScripts = value;
            }
        }
        public SdlDBScripts()
        {
        }

        /// <summary>
        /// Replaces mScripts with a new list holding every SsScripts row whose Executed flag is
        /// false, ordered by ScriptID so that scripts later run in ascending ID order, and returns
        /// how many were read. Each entry starts unexecuted, unwritten and with an empty error
        /// message. Any failure, including a NULL in one of the four columns read with typed
        /// getters, is rethrown wrapped in an exception that names the table.
        /// </summary>
        public int LoadScripts()
        {
            try
            {
                 this.mScripts = new System.Collections.Generic.List<Structs.DBScriptInfo>();

                string SQL = "SELECT ScriptID,Name,ReplicationOnly,Script FROM SsScripts " +
                            " WHERE Executed=" + 
                            DatabaseHandler.SQLBoolean(false) +
                            " ORDER BY ScriptID";
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
			    {
				    DB.CreateCommand(SQL);
                    using (DbDataReader dr = DB.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            Structs.DBScriptInfo dbInfo = new Structs.DBScriptInfo();

                            dbInfo.mScriptID = dr.GetInt32(0);
                            dbInfo.mName = dr.GetString(1);
                            dbInfo.mReplicationOnly = dr.GetBoolean(2);
                            dbInfo.mScript = dr.GetString(3);
                            // Placeholder time only; ExecuteScripts overwrites it when the script
                            // runs.
                            dbInfo.mDateExecuted = DateTime.Now;
                            dbInfo.mExecuted = false;
                            dbInfo.mErrorMessage = "";
                            dbInfo.mWritten = false;

                            mScripts.Add(dbInfo);
                        }
                    }
			    }
            }
            catch (Exception e)
            {
                throw new Exception("SdlDBScripts : Error in SsScripts table, could not read all DB Scripts...", e);
            }

            return mScripts.Count;
        }

        /// <summary>
        /// Writes back every script that has a result (executed, or carrying an error) and is not
        /// yet written, setting Executed, ExecDate and ErrorMessage on its SsScripts row. On a
        /// non-master installation a replication-only script's row is left untouched, yet the entry
        /// is still marked written so it is not revisited. When the update throws, the error goes
        /// to mExecFunc and mWritten stays false, so a later call tries that entry again.
        /// </summary>
        private void updateExecutions()
        {
            string SQL;

            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
			{
                for (int i = 0; i < this.mScripts.Count; i++)
                {
                    Structs.DBScriptInfo tmp = this.mScripts[i];
                    if (!tmp.mWritten && (tmp.mExecuted || tmp.mErrorMessage.Length > 0))
                    {
                        try
                        {
                            if (!tmp.mReplicationOnly || this.IsSymDSMaster())
                            {
                                if (mExecFunc != null) mExecFunc("\nUpdating Script " + tmp.mScriptID.ToString());
                                // Caps the stored message at 245 characters; for example, a
                                // 300-character message keeps only its first 245.
                                if (tmp.mErrorMessage.Length > 245)
                                    tmp.mErrorMessage = tmp.mErrorMessage.Substring(0, 245);
								// ExecDate is bound as a parameter, while the flag, the possibly
								// shortened message and the ID are spliced into the statement
								// text.
								SQL = "UPDATE SsScripts SET Executed=" + DatabaseHandler.SQLBoolean(tmp.mExecuted) + ",ExecDate=@ExecDate" +
                                        ",ErrorMessage=" + SBase.Utils.SQLString(tmp.mErrorMessage, true) +
                                        " WHERE ScriptID=" + tmp.mScriptID.ToString();
                                DB.CreateCommand(SQL);
                                DB.AddParameter("@ExecDate", System.Data.DbType.DateTime, tmp.mDateExecuted, System.Data.ParameterDirection.Input);                        
                                DB.ExecuteNonQuery();
                            }
                            tmp.mWritten = true;
                        }
                        catch (Exception e)
                        {
                            if (mExecFunc != null) mExecFunc("\nError=" + e.Message);
                        }
                        this.mScripts[i] = tmp;
                    }  
                }          
			}
        }

        /// <summary>
        /// Starts runMetaUpdate on a background thread and returns at once, or returns false
        /// without starting anything if a run is already in progress. Otherwise the value returned
        /// is mMetaUpdateRetval from the previous finished run (false if there was none), not the
        /// outcome of the run just started; that outcome arrives through mDoneExecFunc.
        /// </summary>
        public Boolean DoMetaUpdate()
        {
            if (this.mMetaUpdateRunning)
                return false;
            if (mExecFunc != null) mExecFunc("\nUpdating MetaData,  please wait...");
            this.mMetaUpdateRunning = true;
            this.mMaintenanceThread = new Thread(new ThreadStart(this.runMetaUpdate));
            // A background thread does not keep the process alive, so the update ends if the
            // application exits before it finishes.
            this.mMaintenanceThread.IsBackground = true;
            this.mMaintenanceThread.Start();
            return this.mMetaUpdateRetval;
        }
        /// <summary>
        /// Runs on the worker thread. It stores the result, clears the running flag so DoMetaUpdate
        /// can start again, and then raises mDoneExecFunc on that same thread.
        /// </summary>
        private void finishedMetaUpdate(Boolean retval, Exception ex)
        {
            if (mExecFunc != null) mExecFunc("\nFinished MetaUpdate...\n");
            this.mMetaUpdateRetval = retval;
            this.mMetaUpdateRunning = false;
            if (mDoneExecFunc != null) mDoneExecFunc(this.mMetaUpdateRetval, ex);
        }
        /// <summary>
        /// Calls the MetaUpdateSequences procedure with this installation's ID prefix. Only when
        /// that call reports more than zero affected rows does it go on to MetaReindex. It then
        /// reports through finishedMetaUpdate, passing either the result or false together with the
        /// exception if the database work threw.
        /// </summary>
        private void runMetaUpdate()
        {
            Boolean res = true;
            try
            {
                 using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand("MetaUpdateSequences");
                    DB.SetCommandType(System.Data.CommandType.StoredProcedure);
                    DB.AddParameter("@SeqID", System.Data.DbType.Int32, SBase.Utils.IDPrefix(), System.Data.ParameterDirection.Input);
                    DB.SetCommandTimeout(0);
                    // An affected-row count of 0 or a negative count counts as failure, so
                    // reindexing is skipped and false is reported.
                    if (DB.ExecuteNonQuery() > 0)
                        res = true;
                    else
                        res = false;

                    if (res)
                    {
                        if (mExecFunc != null) mExecFunc("\nReindexing,  please wait...");
                        DB.CreateCommand("MetaReindex");
                        DB.SetCommandType(System.Data.CommandType.StoredProcedure);
                        DB.SetCommandTimeout(0);
                        DB.ExecuteNonQuery();
                    }
                } 
            
                finishedMetaUpdate(res, null);
            }
            catch (Exception ex)
            {
                finishedMetaUpdate(false, ex);
            }
        }

        /// <summary>
        /// Runs the pending scripts and then starts the metadata update.
        /// </summary>
        public Boolean ExecuteScripts(int venueID)
        {
            return this.ExecuteScripts(venueID, true);
        }

        /// <summary>
        /// Reads IDPrefix from the first appSettings entry of Lordalia.config in the application
        /// base directory, falling back to 1 when it is null; a prefix of 1 or less counts as
        /// master. For example, a prefix of 3 gives false and a missing prefix gives true. The file
        /// is read again on every call, which means once for each replication-only script in each
        /// loop.
        /// </summary>
        private Boolean IsSymDSMaster()
        {
            int prefix = 1;
            SBase.Config cfg = new SBase.Config();
            cfg.ReadXml(AppDomain.CurrentDomain.BaseDirectory + "\\Lordalia.config");
            if (!cfg.AppSettings[0].IsIDPrefixNull())
                prefix = Convert.ToInt32(cfg.AppSettings[0].IDPrefix);
            return prefix <= 1;
        }

        /// <summary>
        /// Loads pending scripts and returns true at once if there are none. Otherwise it drops
        /// constraints and runs each script in ID order on its own connection. It then writes the
        /// results back and, if asked, starts the metadata update without waiting for it. A failure
        /// while dropping constraints is only reported. A failing script is logged and marked
        /// executed with its error message, and the remaining scripts still run. Every path that
        /// returns gives true; exceptions from LoadScripts or from opening the connection in
        /// updateExecutions propagate to the caller.
        /// </summary>
        public Boolean ExecuteScripts(int venueID, Boolean pRunMetaUpdate)
        {
            Boolean retval = true;
            string SQL = null;

            this.LoadScripts();
            if (this.mScripts == null || this.mScripts.Count <= 0)
                return true;
            try
            {
                 using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand("MetaDropConstraints");
                    DB.SetCommandType(System.Data.CommandType.StoredProcedure);
                                        
                    if (mExecFunc != null) mExecFunc("\nDropping constraints...");
                    DB.ExecuteNonQuery();
                }
            }
            catch (Exception exc)
            {
                if (mExecFunc != null) mExecFunc("\nException " + exc.Message);
            }

           
            // Directory of the executing assembly, taken from its CodeBase file URI as a local
            // path; it replaces #SEMPERDIR# wrapped in double quotes.
            string strSempDirectory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

            for (int i = 0; i < this.mScripts.Count; i++)
            {
                Structs.DBScriptInfo tmp = this.mScripts[i];
                try
                {
                    using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        // A replication-only script on a non-master is not run but is still marked
                        // executed in memory. Because updateExecutions also leaves its row alone
                        // there, it stays pending in SsScripts.
                        if (!tmp.mReplicationOnly || this.IsSymDSMaster())
                        {
                            
                            SQL = tmp.mScript;
                            // Placeholders are replaced as plain text: venueID 12 turns every
                            // #VENUEID# into 12, and #DATABASE# becomes the connection's database
                            // name.
                            SQL = SQL.Replace("#VENUEID#", venueID.ToString());
                            SQL = SQL.Replace("#DATABASE#", DB.Database());
           
                            SQL = SQL.Replace("#SEMPERDIR#", "\"" + strSempDirectory + "\"");
                            DB.CreateCommand(SQL);
                            DB.SetCommandTimeout(0);
                            if (mExecFunc != null) mExecFunc("\nRunning Script " + tmp.mScriptID.ToString() + " - \"" + SQL + "\"");
                            DB.ExecuteNonQuery();
                        }
                        tmp.mDateExecuted = DateTime.Now;
                        tmp.mExecuted = true;
                    }                    
                }
                catch (Exception e)
                {
                    SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error);
                    // A failed script also counts as executed, so its row gets Executed set along
                    // with the error and LoadScripts does not pick it up again.
                    tmp.mExecuted = true;
                    tmp.mErrorMessage = e.Message;
                }
                this.mScripts[i] = tmp;
            }
            // Results are written only after every script has been attempted.
            this.updateExecutions();

            if (pRunMetaUpdate)
                this.DoMetaUpdate();

            return retval;
        }
    }
}
