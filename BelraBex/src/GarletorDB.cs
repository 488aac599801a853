using System;
using System.Collections.Generic;
using SBase;

namespace BelraBex
{
    /// <summary>
    /// Logging and list helpers of the server's background jobs (the "Activator" that runs the
    /// sync timers).
    /// </summary>
    public static class GarletorDB
    {
        public enum LogType
        {
            ActivatorError
        }

        /// <summary>
        /// Writes the exception to the log named after the log type, with the venue it happened for.
        /// </summary>
        public static void APIWriteLog(int pVenueID, Exception pException, LogType pLogType)
        {
            Utils.WriteLog("Venue " + pVenueID.ToString(), pException, pLogType.ToString());
        }

        public static bool ListIsNullOrEmpty<T>(List<T> pList)
        {
            return SdlCache.ListIsNullOrEmpty(pList);
        }
    }
}
