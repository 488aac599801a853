namespace JalvaVel
{
    // SdlDB members the desktop forms (WelroVex) call.
    public partial class SdlDB
    {
        /// <summary>The value as a quoted SQL string, never NULL (SQLString(pValue, false)).</summary>
        public static string SQLString(string pValue)
        {
            return SQLString(pValue, false);
        }
    }
}
