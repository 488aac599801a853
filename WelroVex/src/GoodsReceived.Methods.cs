/*
 * Fills the goods-received screen's list view with either the deliveries received or the goods
 * returned, for the filter's date range and supplier. listParams turns the two date pickers and
 * the supplier combo into query parameters and an optional SQL condition. Each loader appends that
 * condition to its own query and hands both to fillList, which runs the query through the server
 * and writes one item per row. Each query must return its six columns in the order fillList reads
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using BelraBex;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;

    // The two lists of the goods-received screen, for the date range and supplier of its filter.
    public partial class GoodsReceived
    {
        /// <summary>
        /// The two date parameters are always added. The supplier parameter is added only when the
        /// selected id is above 0, and pSupplierWhere then holds the matching condition; otherwise
        /// it is "". This keeps the caller's SQL and its parameter list in step.
        /// </summary>
        private List<DBParam> listParams(out string pSupplierWhere)
        {
            List<DBParam> lParams = new List<DBParam>();
            lParams.Add(new DBParam { Name = "@DtFrom", DBType = DbType.DateTime, Value = FromDateTimePicker.Value });
            lParams.Add(new DBParam { Name = "@DtTo", DBType = DbType.DateTime, Value = ToDateTimePicker.Value });
            // With no selection the id is -1, so it adds no supplier filter, just like any id of 0
            // or below.
            int lSupplierID = SuppliersComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)SuppliersComboBox.SelectedItem).mID;
            pSupplierWhere = "";
            if (lSupplierID > 0)
            {
                // The leading space matters because the caller appends this directly after its
                // date condition.
                pSupplierWhere = " AND H.SupplierID=@SupplierID";
                lParams.Add(new DBParam { Name = "@SupplierID", DBType = DbType.Int32, Value = lSupplierID });
            }
            return lParams;
        }

        /// <summary>
        /// Reads the columns by position: 0 is the order number (used as text and tag), 1 the date,
        /// 2 the supplier, 3 the invoice, 4 the amount and 5 the user id. BeginUpdate and EndUpdate
        /// hold the redraw while the view is cleared and refilled.
        /// </summary>
        private void fillList(string pSql, List<DBParam> pParams)
        {
            GoodsReceivedListView.BeginUpdate();
            GoodsReceivedListView.Items.Clear();
            foreach (DataRow lRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(pSql, pParams)).Rows)
            {
                ListViewItem lItem = new ListViewItem(SdlDB.SQLGetString(lRow[0]));
                lItem.SubItems.Add(SdlDB.SQLGetDateTime(lRow[1]).ToString("dd MMM yyyy HH:mm"));
                lItem.SubItems.Add(SdlDB.SQLGetString(lRow[2]));
                lItem.SubItems.Add(SdlDB.SQLGetString(lRow[3]));
                // For example, 1234.5 is shown as the symbol, a space and "1234.50".
                lItem.SubItems.Add(SdlCache.ActiveVenueCurrencySymbol + " " + SdlDB.SQLGetDecimal(lRow[4]).ToString("0.00"));
                lItem.SubItems.Add(SdlCache.DisplayName(SdlDB.SQLGetId(lRow[5])));
                lItem.Tag = SdlDB.SQLGetString(lRow[0]);
                GoodsReceivedListView.Items.Add(lItem);
            }
            GoodsReceivedListView.EndUpdate();
        }

        /// <summary>Lists the deliveries received in the date range (of the selected supplier), newest first.</summary>
        private void loadGRVs()
        {
            string lSupplierWhere;
            List<DBParam> lParams = listParams(out lSupplierWhere);
            // The LEFT JOIN keeps deliveries whose supplier has no account row; those rows get a
            // null name.
            fillList("SELECT H.OrderNumber, H.DateTimeReceived, A.Name, H.InvoiceNumber, H.InvoiceAmount, H.ReceivingUserID"
                + " FROM SdlGoodsReceivedHeader H LEFT JOIN " + SdlCache.GetSharedTableName("SdAccounts") + " A ON A.AccountID=H.SupplierID"
                + " WHERE H.DateTimeReceived>=@DtFrom AND H.DateTimeReceived<=@DtTo" + lSupplierWhere
                + " ORDER BY H.DateTimeReceived DESC", lParams);
        }

        /// <summary>Lists the deliveries with goods returned in the date range (of the selected supplier): the value returned.</summary>
        private void loadGoodsReturned()
        {
            string lSupplierWhere;
            List<DBParam> lParams = listParams(out lSupplierWhere);
            // Gives one row per order: its latest return date and the sum of units times price
            // over its returns in the range. For example, returns of 3×10 and 1×5 give 35.
            fillList("SELECT H.OrderNumber, MAX(R.DateReturned), A.Name, H.InvoiceNumber, SUM(R.NumUnitsReturned * R.UnitPrice), H.ReceivingUserID"
                + " FROM SdlGoodsReturnedDetail R INNER JOIN SdlGoodsReceivedHeader H ON H.OrderNumber=R.OrderNumber"
                + " LEFT JOIN " + SdlCache.GetSharedTableName("SdAccounts") + " A ON A.AccountID=H.SupplierID"
                + " WHERE R.DateReturned>=@DtFrom AND R.DateReturned<=@DtTo" + lSupplierWhere
                + " GROUP BY H.OrderNumber, A.Name, H.InvoiceNumber, H.ReceivingUserID ORDER BY MAX(R.DateReturned) DESC", lParams);
        }
    }
}
