/*
 * Loads the active payout reasons from the SdlPayoutReasons table as a list of
 * GarletorPayoutReason objects. GarletorPayoutReason only holds one row's values. GetPayoutReasons
 * opens a database handler, runs one filtered query, maps each row by column position into a new
 * object, and turns any failure into a single wrapped exception.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex
{

    public class GarletorPayoutReason
    {
        public int PayoutID { get; set; }
        public string Reason { get; set; }
        public bool IsActive { get; set; }
        public GarletorPayoutReason() { initialize(); }
        private void initialize()
        {
            // A new object starts with id -1, an empty reason and active, until a row's values
            // overwrite them.
            PayoutID = -1;
            Reason = "";
            IsActive = true;
        }
    }

    public class GarletorPayoutReasons
    {
        public static List<GarletorPayoutReason> GetPayoutReasons()
        {
            List<GarletorPayoutReason> payoutReasons = new List<GarletorPayoutReason>();

            try
            {
                // The boolean literal comes from DatabaseHandler.SQLBoolean so it takes the form
                // the database expects. The column order here must match the reader indexes 0 to 2
                // used below.
                string sql = " SELECT  PayoutID,Reason,IsActive" +
                             " FROM SdlPayoutReasons " +
                             " WHERE IsActive=" + DatabaseHandler.SQLBoolean(true);
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sql, null);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            GarletorPayoutReason pr = new GarletorPayoutReason();
                            pr.PayoutID = db.SQLGetId(dr, 0);
                            pr.Reason = db.SQLGetString(dr, 1);
                            pr.IsActive = db.SQLGetBoolean(dr, 2);
                            payoutReasons.Add(pr);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Any failure, whether connecting or reading, gives this one exception with the
                // original as its inner exception, so callers never get a partial list.
                throw new Exception("Could not load payout reasons", err);
            }

            return payoutReasons;
        }
    }
}
