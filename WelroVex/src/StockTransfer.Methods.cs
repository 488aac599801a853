/*
 * Loads the stock transfer form's storage-area lists and sub-category filter, keeps the mFilter
 * fields in step with the filter controls, and turns units typed in the product grid into
 * transfers. Each filter handler updates its field and then calls doFilter, and a change of source
 * area also reloads the product grid. The transfer collects one StockTransferInfo for each row
 * with positive units, sending each to the area chosen in the tree. It asks for confirmation,
 * saves all of them in one server call, then reloads and filters the grid again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BelraBex;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;

    // The stock transfer's lists (storage area to transfer from, the areas to transfer to, sub-categories), the
    // filter handlers InitializeComponent wires, and the transfer itself (GoodsOnHand.SaveStockTransferInfoList).
    public partial class StockTransfer
    {
        /// <summary>The storage areas stock is transferred from; the first active one is selected.</summary>
        private void loadStorageAreas()
        {
            StorageAreaComboBox.BeginUpdate();
            StorageAreaComboBox.Items.Clear();
            foreach (StorageArea lArea in SdlCache.StorageAreas.Where(A => A.IsActive))
                StorageAreaComboBox.Items.Add(new SdlCache.ComboStruct { mID = lArea.AreaID, mDesc = lArea.Name });
            StorageAreaComboBox.EndUpdate();
            if (StorageAreaComboBox.Items.Count > 0)
            {
                StorageAreaComboBox.SelectedIndex = 0;
                // The field is also set from the first item here, so it holds the selected area's
                // id whether or not the change handler runs.
                mFilterStorageAreaID = ((SdlCache.ComboStruct)StorageAreaComboBox.Items[0]).mID;
            }
        }

        /// <summary>The storage areas to transfer to (the node tag is the area id).</summary>
        private void loadToTree()
        {
            ToTreeView.BeginUpdate();
            ToTreeView.Nodes.Clear();
            foreach (StorageArea lArea in SdlCache.StorageAreas.Where(A => A.IsActive))
                ToTreeView.Nodes.Add(new TreeNode(lArea.Name) { Tag = lArea.AreaID });
            ToTreeView.EndUpdate();
        }

        private void loadSubCategories()
        {
            SubCategoriesComboBox.BeginUpdate();
            SubCategoriesComboBox.Items.Clear();
            SdlCache.ComboStruct lAll = new SdlCache.ComboStruct { mDesc = "< ALL >", mID = -1 };
            SubCategoriesComboBox.Items.Add(lAll);
            // Without a chosen category only "< ALL >" is listed.
            if (mFilterProductTypeID > 0)
            {
                foreach (SubCategory lSub in SdlCache.SubCategories.Where(S => S.IsActive && S.ProductTypeID == mFilterProductTypeID).OrderBy(S => S.Name))
                    SubCategoriesComboBox.Items.Add(new SdlCache.ComboStruct { mDesc = lSub.Name, mID = lSub.SubCategoryID });
            }
            SubCategoriesComboBox.SelectedItem = lAll;
            SubCategoriesComboBox.EndUpdate();
            // Reset directly so the field matches the "< ALL >" selection even if the change
            // handler does not run.
            mFilterSubCategoryID = -1;
        }

        private void StorageAreaComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns when the list has no selection, for example while it is being cleared.
            if (StorageAreaComboBox.SelectedItem == null)
                return;
            mFilterStorageAreaID = ((SdlCache.ComboStruct)StorageAreaComboBox.SelectedItem).mID;
            // The grid is reloaded for the new source area before it is filtered.
            loadProductsGrid();
            doFilter(true);
        }

        private void CategoryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new category resets the sub-category list and its filter to "< ALL >" before
            // filtering, so no sub-category of the old category stays applied.
            mFilterProductTypeID = CategoryComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)CategoryComboBox.SelectedItem).mID;
            loadSubCategories();
            doFilter();
        }

        private void SubCategoriesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            mFilterSubCategoryID = SubCategoriesComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)SubCategoriesComboBox.SelectedItem).mID;
            doFilter();
        }

        /// <summary>Clears the category, sub-category and search filters.</summary>
        private void ClearButton_Click(object sender, EventArgs e)
        {
            // mAllow is switched off around clearing the search text, and mFilterSearch is cleared
            // directly to match.
            mAllow = false;
            SearchTextBox.Text = "";
            mFilterSearch = "";
            mAllow = true;
            if (CategoryComboBox.Items.Count > 0)
                CategoryComboBox.SelectedIndex = 0;
            // Forced to -1 after the selection, so no category filter applies even if the first
            // item carries another id.
            mFilterProductTypeID = -1;
            loadSubCategories();
            doFilter();
        }

        /// <summary>Transfers the units entered on each row to the storage area chosen in the tree, on the effective date.</summary>
        private void TransferButton_Click(object sender, EventArgs e)
        {
            // Without a destination area chosen in the tree the click does nothing.
            if (ToTreeView.SelectedNode == null)
                return;
            int lToAreaID = (int)ToTreeView.SelectedNode.Tag;
            List<StockTransferInfo> lTransfers = new List<StockTransferInfo>();
            foreach (DataGridViewRow lRow in ProductsDataGrid.Rows)
            {
                // An empty units cell counts as 0.
                decimal lUnits = Convert.ToDecimal(lRow.Cells[hdrUnitsToTransfer.Index].Value ?? 0);
                int lFromAreaID = Convert.ToInt32(lRow.Cells[hdrStorageAreaID.Index].Value);
                // Rows with no units, or whose source area is the destination, are skipped: 5
                // units in area 2 with area 2 chosen moves nothing.
                if (lUnits <= 0 || lFromAreaID == lToAreaID)
                    continue;
                // The product id comes from the Tag of the cell in the column named "hdrProduct".
                lTransfers.Add(new StockTransferInfo { UserID = SdlCache.ActiveUserID, ProductID = Convert.ToInt32(lRow.Cells["hdrProduct"].Tag), Units = lUnits,
                    FromStorageAreaID = lFromAreaID, ToStorageAreaID = lToAreaID, TransferDate = EffectiveDateTimePicker.Value });
            }
            if (lTransfers.Count == 0)
            {
                MessageBox.Show(this, "No units have been entered to transfer to another storage area.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The count is of transfer entries, one for each grid row with units to move.
            if (MessageBox.Show(this, lTransfers.Count + " product(s) will be transferred to " + ToTreeView.SelectedNode.Text + ".\n\nContinue ?", "Lordalia",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            // All transfers go in one call; a returned message is shown, but the grid is reloaded
            // either way.
            string lMessage = SdlDB.DBServer.SaveStockTransferInfoList(lTransfers, lToAreaID, EffectiveDateTimePicker.Value, SdlCache.ActiveUserID);
            if (!string.IsNullOrEmpty(lMessage))
                MessageBox.Show(this, lMessage, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
            loadProductsGrid(true);
            doFilter(true);
            TransferButton.Enabled = false;
        }
    }
}
