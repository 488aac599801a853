/*
 * Pulls guest reviews through SdlContact.RetrieveBDCGuestReviews when a CRS address is configured,
 * and returns that call's result; if it throws, the exception is logged against the active venue
 * and the calling thread is then aborted.
 */
using System;
using LANREVO;
using System.Threading;

namespace BelraBex
{
    public class SyncBDCReviews
    {
        public static bool Sync()
        {
            try
            {
                // With no CRS address the sync counts as successful and nothing is retrieved.
                if (string.IsNullOrEmpty(GarletorCache.Interfaces.CRSAddress))
                    return true; //Skip if no CRS defined.

                string strErr;
                // The error text from the retrieval is discarded, and only its success flag is
                // returned.
                return SdlContact.RetrieveBDCGuestReviews(out strErr);
            }
            catch (Exception e)
            {
                GarletorDB.APIWriteLog(GarletorCache.ActiveVenue.VenueID, e, GarletorDB.LogType.ActivatorError);
            }

            try
            {
                Thread.CurrentThread.Abort();
            }
            catch (ThreadAbortException) { }
            catch (Exception e)
            {
                GarletorDB.APIWriteLog(GarletorCache.ActiveVenue.VenueID, e, GarletorDB.LogType.ActivatorError);
            }

            return false;
        }
    }
}
