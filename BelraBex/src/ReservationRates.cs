/*
 * Reads, writes and deletes rows of SxReservationRates, each row being one dated rate line tied
 * either to a reservation or to a quote product. The static loaders and deleters create a
 * throwaway instance and call its instance Load or Delete, passing a flag that picks which ID
 * column the filter uses. Load writes each row into the calling instance's own properties and then
 * clones it into the result list, so that instance ends up holding the last row read. Save inserts
 * when LinkID is not positive, taking a new key from SdlSequence first, and otherwise updates by
 * LinkID.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System;
using System.Collections.Generic;
using System.Data;

namespace BelraBex
{
    public class ReservationRates
    {
        #region << Properties >>

        public int LinkID { get; set; }
        public DateTime Date { get; set; }
        public int ReservationID { get; set; }
        public int QuoteProductID { get; set; }
        public string RateName { get; set; }
        public int RateNameID { get; set; }
        public int CustomRateID { get; set; }
        public int Adults { get; set; }
        public int Child1 { get; set; }
        public int Child2 { get; set; }
        public int Child3 { get; set; }
        public bool RateChanged { get; set; }

        #endregion

        #region << Constructor >>

        /// <summary>
        /// Every ID and count starts at -1 as the "not set" marker; Save treats any LinkID of zero
        /// or less as a new row to insert, and Delete() on an instance that was never saved falls
        /// back to the reservation filter.
        /// </summary>
        public ReservationRates()
        {
            LinkID = -1;
            Date = DateTime.Now;
            ReservationID = -1;
            QuoteProductID = -1;
            RateNameID = -1;
            CustomRateID = -1;
            RateName = "";
            Adults = -1;
            Child1 = -1;
            Child2 = -1;
            Child3 = -1;
            RateChanged = false;
        }
        
        #endregion

        #region << Static Methods >>

        /// <summary>
        /// Returns null rather than an empty list when the reservation has no rate rows, because
        /// Load does.
        /// </summary>
        public static List<ReservationRates> LoadReservationRates(int pReservationID)
        {
            var rr = new ReservationRates();
            return rr.Load(pReservationID, false);
        }

        /// <summary>
        /// The quote variant; the ID is matched against QuoteProductID and the result is null when
        /// nothing matches.
        /// </summary>
        public static List<ReservationRates> LoadQuoteRates(int QuoteProductID)
        {
            ReservationRates rr = new ReservationRates();
            return rr.Load(QuoteProductID, true);
        }
        #endregion

        #region << Methods >>
        /// <summary>
        /// pReservationID holds a quote product ID when pIsQuote is true, and the flag only changes
        /// the column in the WHERE clause. Rows come back ordered by Date, earliest first.
        /// </summary>
        public List<ReservationRates> Load(int pReservationID, bool pIsQuote)
        {
            string qry;
            ReservationRates rr;
            var lstRR = new List<ReservationRates>();

            try
            {
                qry = "SELECT LinkID,Date,ReservationID,QuoteProductID,RateName,RateNameID,CustomRateID,Adults,Child1,Child2,Child3 " +
                     "FROM SxReservationRates " +
                      "WHERE " + (pIsQuote ? "QuoteProductID=" : "ReservationID=") + pReservationID.ToString() + " " +
                      "ORDER BY DATE ASC";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(qry);

                    using (var reader = db.ExecuteReader())
                    {
                        if (reader != null)
                        {
                            if (reader.HasRows)
                                while (reader.Read())
                                {
                                    // Each row is first written into this instance and then
                                    // copied. RateChanged is not in the query, so every copy keeps
                                    // the value this instance already had, which is false for a
                                    // fresh instance.
                                    LinkID = db.SQLGetId(reader, 0);
                                    Date = db.SQLGetDateTime(reader, 1);
                                    ReservationID = db.SQLGetId(reader, 2);
                                    QuoteProductID = db.SQLGetId(reader, 3);
                                    RateName = db.SQLGetString(reader, 4);
                                    RateNameID = db.SQLGetId(reader, 5);
                                    CustomRateID = db.SQLGetId(reader, 6);
                                    Adults = db.SQLGetId(reader, 7);
                                    Child1 = db.SQLGetId(reader, 8);
                                    Child2 = db.SQLGetId(reader, 9);
                                    Child3 = db.SQLGetId(reader, 10);

                                    rr = new ReservationRates();
                                    // A shallow copy is enough because every field is a value type
                                    // or a string, so later rows that overwrite this instance do
                                    // not change entries already in the list.
                                    rr = (ReservationRates)this.MemberwiseClone();
                                    lstRR.Add(rr);
                                }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure while reading is rethrown with the kind of ID and its value in the
                // message, and the original is kept as the inner exception.
                throw new Exception("Could not load the reservation rates for " + (pIsQuote ? "Quote - " : "Reservation - ") +
                                     pReservationID.ToString(), ex);
            }

            // Callers must check for null: an empty result is reported as null, not as an empty
            // list.
            if (lstRR.Count > 0) return lstRR;
            else return null;
        }

        public bool Save()
        {
            string qry;
            bool result = false;

            try
            {
                // The INSERT lists LinkID explicitly because the key comes from SdlSequence, not
                // from the database.
                if (LinkID <= 0)
                {
                    qry = " INSERT INTO SxReservationRates " +
                            "(" +
                                " LinkID,Date,ReservationID,QuoteProductID,RateName,RateNameID,CustomRateID,Adults,Child1,Child2,Child3" +
                            ") VALUES " +
                            "(" +
                                "@LinkID,@Date,@ReservationID,@QuoteProductID,@RateName,@RateNameID,@CustomRateID,@Adults,@Child1,@Child2,@Child3" +
                            ")";
                }
                else
                {
                    qry = "UPDATE SxReservationRates SET " +
                            "Date=@Date,ReservationID=@ReservationID,QuoteProductID=@QuoteProductID,RateName=@RateName,RateNameID=@RateNameID," +
                            "CustomRateID=@CustomRateID,Adults=@Adults,Child1=@Child1,Child2=@Child2,Child3=@Child3 " +
                            "WHERE LinkID=@LinkID";
                }

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(qry);

                    // The new key is stored on the instance, so a later Save on it takes the
                    // UPDATE branch when the returned key is positive.
                    if (LinkID <= 0) LinkID = SdlSequence.GetNextValue("SxReservationRates");

                    db.AddParameter("@LinkID", DbType.Int32, LinkID, ParameterDirection.Input);
                    db.AddParameter("@Date", DbType.DateTime, Date, ParameterDirection.Input);
                    db.AddParameter("@ReservationID", DbType.Int32, ReservationID, ParameterDirection.Input);
                    db.AddParameter("@QuoteProductID", DbType.Int32, QuoteProductID, ParameterDirection.Input);
                    db.AddParameter("@RateName", DbType.String, RateName, ParameterDirection.Input);
                    db.AddParameter("@RateNameID", DbType.Int32, RateNameID, ParameterDirection.Input);
                    db.AddParameter("@CustomRateID", DbType.Int32, CustomRateID, ParameterDirection.Input);
                    db.AddParameter("@Adults", DbType.Int32, Adults, ParameterDirection.Input);
                    db.AddParameter("@Child1", DbType.Int32, Child1, ParameterDirection.Input);
                    db.AddParameter("@Child2", DbType.Int32, Child2, ParameterDirection.Input);
                    db.AddParameter("@Child3", DbType.Int32, Child3, ParameterDirection.Input);
                    // True when at least one row was inserted or updated; an UPDATE whose LinkID
                    // matches no row returns false without throwing.
                    result = (db.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load the reservation rates for " + (QuoteProductID > 0 ? "Quote - " + QuoteProductID.ToString() :
                                    "Reservation - " + ReservationID.ToString()), ex);
            }
            return result;
        }

        /// <summary>
        /// Removes every rate row whose ReservationID equals the argument, and returns false when
        /// there were none.
        /// </summary>
        public static bool DeleteReservationRates(int pReservationID)
        {
            var rr = new ReservationRates();
            return rr.Delete(pReservationID, false);
        }

        /// <summary>
        /// The argument is matched against QuoteProductID despite its parameter name.
        /// </summary>
        public static bool DeleteQuoteRates(int pReservationID)
        {
            var rr = new ReservationRates();
            return rr.Delete(pReservationID, true);
        }

        public bool Delete()
        {
            return Delete(-1, false, LinkID);
        }

        public bool Delete(int pReservationID, bool pIsQuote, int pLinkID = -1)
        {
            string qry;
            bool result = false;

            try
            {
                // A LinkID above -1 takes priority over the reservation or quote filter. Both
                // parameters are always bound and the query uses only one of them. For example,
                // DeleteQuoteRates(42) gives "WHERE QuoteProductID=@ReservationID" with
                // @ReservationID bound to 42.
                qry = "DELETE FROM SxReservationRates WHERE " + 
                      (pLinkID > -1 ? " LinkID=@LinkID" : (pIsQuote ? "QuoteProductID" : "ReservationID") + "=@ReservationID");

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(qry);

                    db.AddParameter("@ReservationID", DbType.Int32, pReservationID, ParameterDirection.Input);
                    db.AddParameter("@LinkID", DbType.Int32, pLinkID, ParameterDirection.Input);
                    // True only when at least one row was removed.
                    result = (db.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception ex)
            {
                // For a delete by LinkID the message still names the reservation or quote ID,
                // which is then -1.
                throw new Exception("Could not delete the reservation rates for " + (pIsQuote ? "Quote - " : "Reservation - ") +
                                     pReservationID.ToString(), ex);
            }
            return result;
        }
        #endregion
    }
}
