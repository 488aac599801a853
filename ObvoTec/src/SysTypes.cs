namespace ObvoTec
{
    /// <summary>
    /// Security ids of the interface functions (ids of the SdlAppSecurity list, checked with SdlCache.ActiveUserMayExecute).
    /// </summary>
    public static class SysTypes
    {
        public enum SecurityAction
        {
            ViewPosTranHist = 310
        }
    }
}
