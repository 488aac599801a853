/*
 * Runs the background pass for automated correspondence and, when the active venue has it switched
 * on, reservation auto-cancellation; returns true when both finish without an exception.
 */
using System;
using System.Collections.Generic;
using LANREVO;
using System.Threading;

namespace BelraBex
{
    public class SyncAutoDocs
    {
        public static bool Sync()
        {
            try
			{
				//Sync AutomateCorrespondence
                AutomateWebCorrespondence.DoAutomatedCorrespondence(Enums.AutomatedCorrespondenceType.Automated);
                // Auto-cancel runs only after correspondence has completed, and is skipped when
                // the venue setting is off.
                if (GarletorCache.ActiveVenue.AutoCancelReservations)
                    AutoCancelReservations.DoAutoCancelReservations();

                return true;
            }
            catch (Exception e)
            {
                GarletorDB.APIWriteLog(GarletorCache.ActiveVenue.VenueID, e, GarletorDB.LogType.ActivatorError);
            }

            // After the exception is logged with the venue ID, the current thread is aborted. The
            // empty ThreadAbortException handler keeps that abort out of the general handler,
            // which logs any other failure raised by Abort.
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

        private static bool automateCorrespondenceActive(List<Structs.AutomateEntry> automateDocs)
        {
            if (automateDocs != null && automateDocs.Count > 0)
            {
                for (int i = 1; i < automateDocs.Count; i++)
                {
                    if (automateDocs[i].Active)
                        return true;
                }
            }

            return false;
        }
    }
}
