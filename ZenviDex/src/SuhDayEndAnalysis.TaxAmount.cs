using System;
using System.Collections.Generic;
using System.Data;
using JalvaVel;
using static BelraBex.Structs;

namespace ZenviDex
{
    public partial class SuhDayEndAnalysis
    {
        /// <summary>
        /// The amounts of the transactions (not cancelled, active venue) that match pFilter: those of the day-end pReconID
        /// when it is positive (a transaction reversed in it counts negative, as in the day-end export), else those of
        /// pStart..pEnd (whole days) by effective date; payments go by capture date unless pPayByEff.
        /// pFilter is raw SQL starting with AND and may name SdTransactions and SdlProducts. Amounts include tax.
        /// </summary>
        public static void getTaxAmount(int pReconID, bool pPayByEff, DateTime pStart, DateTime pEnd, string pFilter, out decimal pExclTax, out decimal pTax, out decimal pInclTax)
        {
            pExclTax = pTax = pInclTax = decimal.Zero;
            List<DBParam> lParams = new List<DBParam>();
            string lSql;
            if (pReconID > 0)
            {
                lSql = "SELECT SUM(CASE WHEN SdTransactions.Reversed_SalesReconID=@ReconID THEN SdTransactions.Amount * -1 ELSE SdTransactions.Amount END)," +
                       " SUM(CASE WHEN SdTransactions.Reversed_SalesReconID=@ReconID THEN SdTransactions.Tax1 * -1 ELSE SdTransactions.Tax1 END)" +
                       " FROM SdTransactions WITH (NOLOCK) LEFT OUTER JOIN SdlProducts WITH (NOLOCK) ON SdTransactions.ProductID = SdlProducts.ProductID" +
                       " WHERE (SdTransactions.SalesReconID=@ReconID OR SdTransactions.Reversed_SalesReconID=@ReconID)";
                lParams.Add(new DBParam { Name = "@ReconID", DBType = DbType.Int32, Value = pReconID });
            }
            else
            {
                string lDate = pPayByEff ? "SdTransactions.DateEffective" : "(CASE WHEN SdTransactions.PaymentTypeID IS NULL THEN SdTransactions.DateEffective ELSE SdTransactions.DateCreated END)";
                lSql = "SELECT SUM(SdTransactions.Amount), SUM(SdTransactions.Tax1)" +
                       " FROM SdTransactions WITH (NOLOCK) LEFT OUTER JOIN SdlProducts WITH (NOLOCK) ON SdTransactions.ProductID = SdlProducts.ProductID" +
                       " WHERE " + lDate + " >= @StartDate AND " + lDate + " <= @EndDate AND SdTransactions.Cancel_TransactionID IS NULL";
                lParams.Add(new DBParam { Name = "@StartDate", DBType = DbType.DateTime, Value = pStart.Date });
                lParams.Add(new DBParam { Name = "@EndDate", DBType = DbType.DateTime, Value = (pEnd == DateTime.MinValue ? pStart : pEnd).Date.AddDays(1).AddSeconds(-1) });
            }
            lSql += " AND SdTransactions.VenueID=@VenueID " + pFilter;
            lParams.Add(new DBParam { Name = "@VenueID", DBType = DbType.Int32, Value = SdlCache.ActiveVenueID });

            foreach (DataRow lRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSql, lParams)).Rows)
            {
                pInclTax = SdlDB.SQLGetDecimal(lRow[0]);
                pTax = SdlDB.SQLGetDecimal(lRow[1]);
                pExclTax = pInclTax - pTax;
            }
        }
    }
}
