/*
 * Declares an empty class that has only a parameterless constructor.
 */
using System.Data.Common;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public class SdhConferenceTransaction
    {
        public SdhConferenceTransaction()
        {
        }
    }
}
