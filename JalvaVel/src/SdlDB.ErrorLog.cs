using System;

namespace JalvaVel
{
    /// <summary>SdlDB members the reports (ZenviDex) use.</summary>
    public partial class SdlDB
    {
        /// <summary>Logs an exception to the error log (LogType.Error, as SBase.Utils.WriteLog does by default).</summary>
        public static void WriteLog(Exception pException)
        {
            WriteLog(pException, LogType.Error);
        }
    }
}
