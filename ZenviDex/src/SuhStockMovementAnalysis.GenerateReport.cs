using System.Collections.Generic;
using System.Threading;
using ComboStruct = JalvaVel.SdlCache.ComboStruct;

namespace ZenviDex
{
    public partial class SuhStockMovementAnalysis
    {
        /// <summary>
        /// Refills the product combo: "&lt; All &gt;" (ID -1, selected) and then the active stock items by name.
        /// </summary>
        private void packProductsComboBox()
        {
            comboBoxProduct.BeginUpdate();
            comboBoxProduct.Items.Clear();
            comboBoxProduct.Items.Add(new ComboStruct() { mID = -1, mDesc = "< All >" });
            foreach (ComboStruct lProduct in getProducts())
                comboBoxProduct.Items.Add(lProduct);
            comboBoxProduct.EndUpdate();
            comboBoxProduct.SelectedIndex = 0;
        }

        /// <summary>
        /// Generates the Product Movement Analysis for the selections: from the selected stock close (or stock take) to the
        /// ending one ("&lt; None &gt;": -1), for the selected product and storage area (-1: all; storage areas only for
        /// stock closes). The server call and the save run on a worker thread, so the form stays responsive.
        /// </summary>
        private void generateReport()
        {
            if (comboBoxStockSelect.SelectedItem == null)
                return;

            int lStockID = ((ComboStruct)comboBoxStockSelect.SelectedItem).mID;
            int lStockOtherID = comboBoxStockSelectOther.SelectedItem == null ? -1 : ((ComboStruct)comboBoxStockSelectOther.SelectedItem).mID;
            int lProductID = comboBoxProduct.SelectedItem == null ? -1 : ((ComboStruct)comboBoxProduct.SelectedItem).mID;
            int lStorageAreaID = (radioBtnStockClose.Checked && comboBoxStorageArea.SelectedItem != null) ? ((ComboStruct)comboBoxStorageArea.SelectedItem).mID : -1;
            int lStockCloseID = radioBtnStockClose.Checked ? lStockID : -1;
            int lStockScheduleID = radioBtnStockClose.Checked ? -1 : lStockID;

            Thread lThread = new Thread(() => generateReportThread(lStockCloseID, lStockScheduleID, lStockOtherID, lProductID, lStorageAreaID));
            lThread.IsBackground = true;
            lThread.Start();
        }
    }
}
