/*
 * Refreshes the active venue's support data, then pushes venue information with two interface
 * flags from the cache through PMS2SHD; returns true when both steps finish.
 */
namespace BelraBex
{
    using LANREVO;
    using System;
    using System.Threading;

    public class SyncSHD
    {
        public static bool Sync()
        {
            try
            {
                GarletorCache.ActiveVenue.UpdateVenueSupport();
                BelraBex.SHD.PMS2SHD.UpdateVenueInfo(GarletorCache.Interfaces.GuestRevuActive, GarletorCache.Interfaces.MajesticActive);
                return true;
            }
            catch (Exception exception)
            {
                GarletorDB.APIWriteLog(GarletorCache.ActiveVenue.VenueID, exception, GarletorDB.LogType.ActivatorError);
            }
            // Failures follow the same pattern as SyncAutoDocs: log the exception with the venue
            // ID, abort the current thread, and log any exception from Abort other than the abort
            // itself.
            try
            {
                Thread.CurrentThread.Abort();
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception exception2)
            {
                GarletorDB.APIWriteLog(GarletorCache.ActiveVenue.VenueID, exception2, GarletorDB.LogType.ActivatorError);
            }
            return false;
        }
    }
}
