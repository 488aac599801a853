using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;

    public partial class FennolioStockStatus
    {
        /// <summary>
        /// Storage-area tab: the sales of the checked products that have no storage area get the area chosen in the
        /// combo, so they can then be processed from that area's stock.
        /// </summary>
        private void buttonStorageArea_Click(object sender, EventArgs e)
        {
            if (StorageAreaComboBox.SelectedItem == null || StockListView.CheckedItems.Count == 0)
                return;
            int lAreaID = ((SdlCache.ComboStruct)StorageAreaComboBox.SelectedItem).mID;
            if (MessageBox.Show(this, "Assign the storage area '" + StorageAreaComboBox.Text + "' to the sales of the " + StockListView.CheckedItems.Count + " product(s) selected ?",
                "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            foreach (ListViewItem lItem in StockListView.CheckedItems)
            {
                StockItem lStockItem = (StockItem)lItem.Tag;
                List<DBParam> lParams = new List<DBParam>
                {
                    new DBParam { Name = "@StorageAreaID", DBType = DbType.Int32, Value = lAreaID },
                    new DBParam { Name = "@ProductID", DBType = DbType.Int32, Value = lStockItem.ProductID }
                };
                SdlDB.DBServer.SetDataSet2("UPDATE SdTransactions SET StorageAreaID=@StorageAreaID WHERE" + getUnProcessedSQL(false, false)
                    + " AND (SdTransactions.Cancel_TransactionID IS NULL) AND SdTransactions.ProductID=@ProductID", lParams);
            }
            load();
        }
    }
}
