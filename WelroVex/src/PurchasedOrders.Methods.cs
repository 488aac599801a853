using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using BelraBex;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;

    // The order list the purchase-order screen's filters and buttons reload.
    public partial class PurchasedOrders
    {
        /// <summary>
        /// Lists the purchase orders of the selected supplier ("&lt; ALL &gt;": every supplier): the cancelled ones when
        /// Cancelled is ticked, else all others. The item tag is the order number.
        /// </summary>
        private void loadOrders()
        {
            int lSupplierID = SuppliersComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)SuppliersComboBox.SelectedItem).mID;
            string lContacts = SdlCache.GetSharedTableName("SdContacts");
            string lSql = "SELECT H.OrderNumber, H.CaptureDateTime, A.Name, ISNULL(C.Firstname,'') + ' ' + ISNULL(C.Lastname,'') + ' ' + ISNULL(H.SupplierContacTelNo,''),"
                + " H.TotalAmount, H.DeliveryDateTime, H.UserID"
                + " FROM SdlPurchaseOrderHeader H"
                + " LEFT JOIN " + SdlCache.GetSharedTableName("SdAccounts") + " A ON A.AccountID=H.SupplierID"
                + " LEFT JOIN " + lContacts + " C ON C.ContactID=H.SupplierContactID"
                + " WHERE H.CompletedIndicator" + (CancelledRadioBtn.Checked ? "=" : "<>") + "@Cancelled";
            List<DBParam> lParams = new List<DBParam>();
            lParams.Add(new DBParam { Name = "@Cancelled", DBType = DbType.Int32, Value = (int)Enums.PurchaseOrderIndicator.Cancelled });
            if (lSupplierID > 0)
            {
                lSql += " AND H.SupplierID=@SupplierID";
                lParams.Add(new DBParam { Name = "@SupplierID", DBType = DbType.Int32, Value = lSupplierID });
            }
            lSql += " ORDER BY H.CaptureDateTime DESC";

            PurchaseOrderListView.BeginUpdate();
            PurchaseOrderListView.Items.Clear();
            foreach (DataRow lRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSql, lParams)).Rows)
            {
                ListViewItem lItem = new ListViewItem(SdlDB.SQLGetString(lRow[0]));
                lItem.SubItems.Add(SdlDB.SQLGetDateTime(lRow[1]).ToString("dd MMM yyyy HH:mm"));
                lItem.SubItems.Add(SdlDB.SQLGetString(lRow[2]));
                lItem.SubItems.Add(SdlDB.SQLGetString(lRow[3]).Trim());
                lItem.SubItems.Add(SdlCache.ActiveVenueCurrencySymbol + " " + SdlDB.SQLGetDecimal(lRow[4]).ToString("0.00"));
                lItem.SubItems.Add(SdlDB.SQLGetDateTime(lRow[5]).ToString("dd MMM yyyy HH:mm"));
                lItem.SubItems.Add(SdlCache.DisplayName(SdlDB.SQLGetId(lRow[6])));
                lItem.Tag = SdlDB.SQLGetString(lRow[0]);
                PurchaseOrderListView.Items.Add(lItem);
            }
            PurchaseOrderListView.EndUpdate();
            enableButtons(false);
        }
    }

    /// <summary>
    /// The stock module's ids the purchase-order screens check: the licensed application module (MayExecuteApp, the
    /// POS/stock module 2048 as the other stock screens check it) and the user right for the supplier setup (909).
    /// </summary>
    public static class appFunction
    {
        public const int Beverages_PurchaseOrders = (int)Enums.ShAppTypes.POS;
        public const int Suppliers_Setup = 909;
    }
}
