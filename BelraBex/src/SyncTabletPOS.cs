/*
 * Declares a type whose constructor takes an optional venue id and does nothing with it.
 */
using BaseClasses;
using DatabaseHandlers.DatabaseInterface;
using NightsbridgePosApi;
using System.Web;

namespace BelraBex
{
    public class SyncTabletPOS
    {
        public SyncTabletPOS(int pVenueID = -1)
        { }
    }
}
