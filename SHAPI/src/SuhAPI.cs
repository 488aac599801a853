/*
 * Runs a small TCP command server on a background thread that answers ASCII text requests ending
 * in an <EOF> marker. The constructor picks the port and starts the listening loop. Each accepted
 * socket is read until the marker arrives or the peer stops sending, then answered by command:
 * <GUESTS> returns in-house reservations from the database, <VERSION> returns the executable's
 * version, and anything else gets a not-found result. Errors are logged and raised through a
 * static event, and the listener is stopped and restarted after a one-second pause.
 */
using System;
using System.Net;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

using JalvaVel;
using System.Reflection;

using System.Data;
using System.Data.SqlClient;

namespace SHAPI
{
    public class SuhAPI
    {
        #region variables

        /// <summary>
        /// Port the listener binds on all interfaces; 1700 unless the constructor parses another
        /// value.
        /// </summary>
        private int mPort = 1700;
        private Thread mThread;
        /// <summary>
        /// Socket of the connection being served, shared with the catch block so a failed request's
        /// socket can be closed before restarting.
        /// </summary>
        private Socket mHandler;
        /// <summary>
        /// Created once and reused across restarts; the loop starts it again whenever its socket is
        /// not bound.
        /// </summary>
        private TcpListener mListener;

        #endregion

        #region events

        public delegate void delOnException(string exMsg);
        /// <summary>
        /// Static, so every instance's errors reach the same subscribers; it is raised on the
        /// listening thread, so a handler that touches UI must marshal itself.
        /// </summary>
        public static event delOnException evOnException;

        #endregion

        #region public methods

        /// <summary>
        /// Blank input falls back to 1700, and so does text Convert.ToInt32 rejects: " 1800 " trims
        /// to port 1800, "abc" gives 1700. Listening begins as soon as the object is constructed.
        /// </summary>
        public SuhAPI(string pPort)
        {
            if (string.IsNullOrEmpty(pPort))
                mPort = 1700;
            else
            {
                try
                {
                    mPort = Convert.ToInt32(pPort.Trim());
                }
                catch
                {
                    mPort = 1700;
                }
            }
            
            mThread = new Thread(StartListening);
            mThread.Priority = ThreadPriority.BelowNormal;
            // Background, so the listener does not keep the process alive at exit.
            mThread.IsBackground = true;
            mThread.Start();
            
        }

        public void resumeThread()
        {
            if (mThread == null)
                return;

            mThread.Resume();
        }

        public void suspendThread()
        {
            if (mThread == null)
                return;

            mThread.Suspend();

        }

        public void stopThread()
        {
            if (mThread == null)
                return;

            // Abort raises ThreadAbortException in the loop; the catch block still runs its
            // cleanup, and the abort is raised again at the end of that block, so the loop does
            // not restart.
            mThread.Abort();
        }

        #endregion

        #region private methods

        private void StartListening()
        {
          // Listening starts again after an exception, in this loop rather than by recursion.
          while (true)
          {
            int bytes = 0;
            byte[] buffer = new byte[1024];
            string data = null;

            if (mListener == null)
                mListener = new TcpListener(IPAddress.Any, mPort);

            try
            {
                // After a restart the listener was stopped, so its socket is unbound and Start is
                // needed again.
                if (!mListener.Server.IsBound)
                    mListener.Start();

                SdlDB.WriteLog("Start Listening", SdlDB.LogType.API);

                // Keep Loop running on Listening
                while (true)
                {                   
                    // Blocks until a client connects; clients are served one at a time, so others
                    // wait in the listener's backlog.
                    mHandler = mListener.AcceptSocket();
                    data = null;

                    // If we have a connection then get the data sent to socket
                    if (mHandler.Connected)
                    {
                        // Get the Data
                        do
                        {
                            // Reads up to 1024 bytes per call; a command split over several
                            // packets is joined in data until <EOF> arrives or Receive returns 0
                            // because the peer closed.
                            bytes = mHandler.Receive(buffer);
                            data += Encoding.ASCII.GetString(buffer, 0, bytes);
                        }
                        while (bytes > 0 && data.Length > 0 && data.LastIndexOf("<EOF>") <= -1);

                        SdlDB.WriteLog("Recieved - " + data, SdlDB.LogType.API);

                        // Removes every <EOF>, so "<guests><EOF>" becomes "<guests>" and matches
                        // below after upper-casing.
                        if (data.LastIndexOf("<EOF>") > -1)
                            data = data.Replace("<EOF>", "");

                        // <GUESTS> must be the whole trimmed message, while <VERSION> only has to
                        // start it.
                        if (data.ToUpper().Trim() == "<GUESTS>")  // return inhouse guests
                            sendSocketData(mHandler, getInHouseGuests());
                        else if (data.ToUpper().Trim().StartsWith("<VERSION>"))  // return version
                        {
                            data = data.Replace("<VERSION>", "");
                            AssemblyName myAssemblyName = AssemblyName.GetAssemblyName(Application.ExecutablePath);
                            string assMajor = myAssemblyName.Version.Major.ToString();
                            string assMinor = myAssemblyName.Version.Minor.ToString();
                            string assBuild = myAssemblyName.Version.Build.ToString();
                            string assRevision = myAssemblyName.Version.Revision.ToString();
                            string version = assMajor + "." + assMinor + "." + assBuild + "." + assRevision;
                            sendSocketData(mHandler, "<VERSION>" + version + "<EOF>");
                        } 
                        else // Unknown command
                            sendSocketData(mHandler, "<RESULT>Command not found<EOF>");
                    }

                    // The pause comes before Shutdown, so each request holds the loop for at least
                    // 750 ms.
                    Thread.Sleep(750);   // just a little rest for the processor
                    mHandler.Shutdown(SocketShutdown.Both);
                    mHandler.Close();
                    mHandler = null;    // closed: nothing left for the restart to shut down
                }
            }
            catch (Exception ex)            
            {
                doException("", ex);

                if(mListener != null)
                    mListener.Stop();

                // A socket left from the failed request is shut down; Shutdown can throw if the
                // connection is already gone, so those errors are ignored before Close.
                if (mHandler != null)
                {
                    try
                    {
                        mHandler.Shutdown(SocketShutdown.Both);
                    }
                    catch (SocketException) { }
                    catch (ObjectDisposedException) { }
                    mHandler.Close();
                }

                // Start the Listening again, after a pause
                Thread.Sleep(1000);
            }
          }

        }

        /// <summary>
        /// Always logs the passed message; the event gets the exception's message when there is
        /// one, otherwise the passed message, as in the guest query's failure.
        /// </summary>
        private void doException(string pMessage, Exception pException)
        {
            SdlDB.WriteLog(pMessage, pException, SdlDB.LogType.API);

            if (pException != null)
                pMessage = pException.Message;

            if (evOnException != null)
                evOnException(pMessage);
        }
             
        private void sendSocketData(Socket pHandler, string pData)
        {
            // ASCII encoding turns any non-ASCII character, such as an accented guest name, into
            // '?'.
            pHandler.Send(Encoding.ASCII.GetBytes(pData)); // Send it!!!!
            SdlDB.WriteLog("Sent - " + pData, SdlDB.LogType.API);
        }

        /// <summary>
        /// Each reservation adds seven fields, each followed by a pipe, so records run on in one
        /// flat list that a reader splits every seven fields. On a database error the result holds
        /// only what was appended before the failure, without &lt;EOF&gt;.
        /// </summary>
        private string getInHouseGuests()
        {
            string query;
            StringBuilder res = new StringBuilder();

            try
            {
                // Get ReservationId, Product, Guest, BalanceGuest, Eta, Etd
                query = 
                    "SELECT ReservationID, " +
                        "(SELECT Name " +
                            "FROM SdlProducts " +
                            "WHERE ProductID=SdReservations.ProductID), " +
                        "(SELECT Firstname " +
                            "FROM " + SdlCache.GetSharedTableName("SdContacts") + " " +
                            "WHERE ContactID=SdReservations.ContactID), " +
                        "(SELECT Lastname " +
                            "FROM " + SdlCache.GetSharedTableName("SdContacts") + " " +
                            "WHERE ContactID=SdReservations.ContactID), " +
                        "BalanceGuest, ETA, ETD " +
                    "FROM SdReservations " +
                    "WHERE ReservationStatusID=" + ((int)BelraBex.Enums.ReservationStatusConsts.InHouse).ToString() + " " +
                        "AND IsActive=" + SdlDB.SQLBoolean(true) + " " +
                        "AND IsConfRoom=" + SdlDB.SQLBoolean(false) + " " +
                        "AND POSBlock=" + SdlDB.SQLBoolean(false) + " " +
                        "AND NoShow=" + SdlDB.SQLBoolean(false) + " " +
                    "ORDER BY ReservationID";

                
                res.Append("<GUESTS>");
                // Loop through rows
                foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query)).Rows)
                {
                    res.Append(SdlDB.SQLGetId(dr[0]).ToString() + "|");         // ReservationId-
                    res.Append(SdlDB.SQLGetString(dr[1]).Trim() + "|");         // Product- 
                    res.Append(SdlDB.SQLGetString(dr[2]).Trim() + "|");         // Guest-
                    // Last name follows the first name as its own field.
                    res.Append(SdlDB.SQLGetString(dr[3]).Trim() + "|");
                    // Balance is fixed at two decimals, e.g. 12.5 becomes 12.50.
                    res.Append(SdlDB.SQLGetDecimal(dr[4]).ToString("0.00") + "|");   // BalanceGuest-     
                    res.Append(SdlDB.SQLGetString(dr[5]).Trim() + "|");         // ETA
                    res.Append(SdlDB.SQLGetString(dr[6]).Trim() + "|");         // ETD
                }
                // 8 is the length of <GUESTS>, so the trailing pipe is trimmed only when at least
                // one row was added; with no rows the reply is <GUESTS><EOF>.
                if (res.Length > 8)
                    res.Length = res.Length - 1;    // Remove the last pipe

                res.Append("<EOF>");
            }
            catch
            {
                // Reports the error and carries on, so the caller still gets a reply string.
                doException("Could not find guests", null);
            }

            return res.ToString();
        }
       

        #endregion
    }
}
