using System;
using System.Threading;
using BelraBex;

namespace ShSERVER
{
    /// <summary>
    /// The server's background jobs on timers: the CRS sync (SyncSRS.doInterface) every CRSTimerSpeed minutes of the
    /// venue's interface settings; automated correspondence (SyncAutoDocs.Sync), venue support (SyncSHD.Sync),
    /// Booking.com reviews (SyncBDCReviews.Sync) and auto-cancellation (AutoCancelReservations.DoAutoCancelReservations)
    /// every hour; the housekeeping status reset (SdhProductStatuses.DailyReset) once a day when the date changes.
    /// The Sync jobs abort their own thread when they fail, so each run gets a thread of its own.
    /// </summary>
    public static class BackgroundJobs
    {
        private const int HourMs = 60 * 60 * 1000;
        private static Timer mCRSTimer;
        private static Timer mHourlyTimer;
        private static Timer mDailyTimer;
        private static DateTime mLastResetDate;
        private static int mHourlyBusy;

        public static void Start()
        {
            SyncSRS.evShowTextMessage += message => Console.WriteLine("CRS: " + message);
            SyncSRS.evReservationsCalendarRedraw += (products, bookings) => true;

            int lMinutes = SdlCache.Interfaces.CRSTimerSpeed;
            if (lMinutes <= 0)
            {
                lMinutes = 5;
            }
            SyncSRS lSync = new SyncSRS();
            mCRSTimer = new Timer(state => RunJob("SyncSRS.doInterface", () => lSync.doInterface()), null, 60 * 1000, lMinutes * 60 * 1000);
            mHourlyTimer = new Timer(state => RunHourly(), null, 2 * 60 * 1000, HourMs);
            mLastResetDate = DateTime.Today;
            mDailyTimer = new Timer(state => CheckDayChange(), null, 60 * 1000, 60 * 1000);
        }

        public static void Stop()
        {
            foreach (Timer lTimer in new[] { mCRSTimer, mHourlyTimer, mDailyTimer })
            {
                if (lTimer != null)
                {
                    lTimer.Dispose();
                }
            }
        }

        private static void RunHourly()
        {
            if (Interlocked.Exchange(ref mHourlyBusy, 1) == 1)
            {
                return;
            }
            Thread lThread = new Thread(() =>
            {
                try
                {
                    RunJob("SyncAutoDocs.Sync", () => SyncAutoDocs.Sync());
                    RunJob("AutoCancelReservations.DoAutoCancelReservations", AutoCancelReservations.DoAutoCancelReservations);
                    RunJob("SyncSHD.Sync", () => SyncSHD.Sync());
                    RunJob("SyncBDCReviews.Sync", () => SyncBDCReviews.Sync());
                }
                finally
                {
                    Interlocked.Exchange(ref mHourlyBusy, 0);
                }
            });
            lThread.IsBackground = true;
            lThread.Start();
        }

        private static void CheckDayChange()
        {
            if (DateTime.Today == mLastResetDate)
            {
                return;
            }
            mLastResetDate = DateTime.Today;
            RunJob("SdhProductStatuses.DailyReset", SdhProductStatuses.DailyReset);
        }

        /// <summary>Runs one job on a thread of its own and waits for it; a failure is logged.</summary>
        private static void RunJob(string pName, Action pJob)
        {
            Thread lThread = new Thread(() =>
            {
                try
                {
                    pJob();
                }
                catch (ThreadAbortException)
                {
                    Thread.ResetAbort();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(pName + ": " + ex.Message);
                    SBase.Utils.WriteLog(ex);
                }
            });
            lThread.IsBackground = true;
            lThread.Start();
            lThread.Join();
        }
    }
}
