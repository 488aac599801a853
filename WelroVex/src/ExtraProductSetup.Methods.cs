/*
 * Lists the active products that match the chosen category, sub-category, search text and
 * small-unit mode, and opens the category, sub-category and product setup dialogs. The two combos
 * and the list share one rule: -1 means "no selection" or "< ALL >", and only IDs above 0 filter
 * or act. After each dialog closes, the handlers reload the matching SdlCache list from the
 * server, whatever the dialog's result. They then rebuild the combos or lists, so the cache must
 * be refreshed before the rebuild.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BelraBex;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;

    // The product setup's lists and the category / sub-category / product buttons InitializeComponent wires.
    public partial class ExtraProductSetup
    {
        private int selectedCategoryID()
        {
            // A null selection gives -1, the same ID the "< ALL >" entry carries, so callers only
            // need to test for a value above 0.
            return CategoriesComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)CategoriesComboBox.SelectedItem).mID;
        }

        private int selectedSubCategoryID()
        {
            return SubCategoriesComboBox.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)SubCategoriesComboBox.SelectedItem).mID;
        }

        /// <summary>Fills the sub-category filter: "&lt; ALL &gt;" and the active sub-categories of the selected category.</summary>
        private void loadSubCategories()
        {
            int lCategoryID = selectedCategoryID();
            SubCategoriesComboBox.BeginUpdate();
            SubCategoriesComboBox.Items.Clear();
            // The "< ALL >" entry carries mID -1, so selectedSubCategoryID returns -1 and
            // loadProductsListView applies no sub-category filter.
            SdlCache.ComboStruct lAll = new SdlCache.ComboStruct { mDesc = "< ALL >", mID = -1 };
            SubCategoriesComboBox.Items.Add(lAll);
            // With no category chosen (-1), only "< ALL >" is listed.
            if (lCategoryID > 0)
            {
                // A sub-category belongs to a category through ProductTypeID, so categories here
                // are product types; inactive ones are left out and the rest are sorted by name.
                foreach (SubCategory lSub in SdlCache.SubCategories.Where(S => S.IsActive && S.ProductTypeID == lCategoryID).OrderBy(S => S.Name))
                    SubCategoriesComboBox.Items.Add(new SdlCache.ComboStruct { mDesc = lSub.Name, mID = lSub.SubCategoryID });
            }
            // Each reload resets the sub-category filter to "< ALL >".
            SubCategoriesComboBox.SelectedItem = lAll;
            SubCategoriesComboBox.EndUpdate();
        }

        /// <summary>
        /// Lists the active products of the filter (category, sub-category, search text; the smaller units when asked)
        /// with their category, sub-category and what they are: sold, purchased, issued, stock, bulk, recipe.
        /// </summary>
        private void loadProductsListView()
        {
            int lCategoryID = selectedCategoryID();
            int lSubCategoryID = selectedSubCategoryID();
            // Both sides are upper-cased, so the match ignores case: "cola" finds "Coca-Cola".
            string lSearch = SearchTextBox.Text.Trim().ToUpper();

            ProductsListView.BeginUpdate();
            ProductsListView.Items.Clear();
            foreach (SdhProduct lProduct in SdlCache.Products)
            {
                // Only products whose IsSmallProduct equals mShowSmallUnit are shown, so the
                // normal and small-unit lists never mix.
                if (!lProduct.IsActive || lProduct.IsSmallProduct != mShowSmallUnit)
                    continue;
                SdhProductType lType = SdlCache.GetProductType(lProduct.ProductTypeID);
                // Products whose type is missing from the cache, or is a service or membership
                // type, are never listed.
                if (lType == null || lType.ProductTypeType == ProductTypeTypes.Service || lType.ProductTypeType == ProductTypeTypes.Membership)
                    continue;
                if ((lCategoryID > 0 && lProduct.ProductTypeID != lCategoryID) || (lSubCategoryID > 0 && lProduct.SubCategoryID != lSubCategoryID))
                    continue;
                // A null name counts as empty, so it fails any non-empty search.
                if (lSearch.Length > 0 && !(lProduct.Name ?? "").ToUpper().Contains(lSearch))
                    continue;

                // A product with no sub-category, or one not found in the cache, gets an empty
                // sub-category column.
                SubCategory lSub = lProduct.SubCategoryID > 0 ? SdlCache.SubCategories.FirstOrDefault(S => S.SubCategoryID == lProduct.SubCategoryID) : null;
                ListViewItem lItem = new ListViewItem(lProduct.Name);
                lItem.SubItems.Add(lProduct.Description);
                lItem.SubItems.Add(lType.Name);
                lItem.SubItems.Add(lSub == null ? "" : lSub.Name);
                // NeverSold and NeverIssued are negative flags, so these columns are marked when
                // the product can be sold or issued. The other flags mark when true.
                lItem.SubItems.Add(lProduct.NeverSold ? "" : SpecialText);
                lItem.SubItems.Add(lProduct.CanBePurchased ? SpecialText : "");
                lItem.SubItems.Add(lProduct.NeverIssued ? "" : SpecialText);
                lItem.SubItems.Add(lProduct.IsStockItem ? SpecialText : "");
                lItem.SubItems.Add(lProduct.IsBulkProduct ? SpecialText : "");
                lItem.SubItems.Add(lProduct.IsRecipe ? SpecialText : "");
                // The edit handlers read the ProductID back from Tag with an int cast.
                lItem.Tag = lProduct.ProductID;
                ProductsListView.Items.Add(lItem);
            }
            ProductsListView.EndUpdate();
            // The list was just cleared and refilled with nothing selected, so this leaves the
            // button disabled until the user picks a row.
            EditProductButton.Enabled = ProductsListView.SelectedItems.Count > 0;
        }

        /// <summary>Edits the selected category (or the selected product's), then reloads the types and the filter.</summary>
        private void EditCategoryButton_Click(object sender, EventArgs e)
        {
            // The combo's category comes first; with "< ALL >" chosen, the first selected
            // product's type is used instead.
            int lCategoryID = selectedCategoryID();
            if (lCategoryID <= 0 && ProductsListView.SelectedItems.Count > 0)
                lCategoryID = SdlCache.GetProduct((int)ProductsListView.SelectedItems[0].Tag).ProductTypeID;
            // When deleted items are shown with the categories radio checked, the selected deleted
            // entry overrides both earlier choices.
            if (ViewDeletedCheckBox.Checked && DeletedListView.SelectedItems.Count > 0 && CategoriesRadioButton.Checked)
                lCategoryID = (int)DeletedListView.SelectedItems[0].Tag;
            if (lCategoryID <= 0)
                return;
            SuhProductType lForm = new SuhProductType(SdlCache.GetProductType(lCategoryID));
            lForm.ShowDialog(this);
            // Product types are reloaded before either list is rebuilt, so the rebuild sees the
            // edited category.
            SdlCache.ProductTypes = SdlDB.DBServer.LoadAllProductTypes1();
            if (ViewDeletedCheckBox.Checked)
                loadDeletedListViews();
            else
            {
                // The combo is reselected by the text the dialog returns (for example a new name),
                // falling back to the current combo text.
                loadCategories(string.IsNullOrEmpty(lForm.SelectedText) ? CategoriesComboBox.Text : lForm.SelectedText);
                loadProductsListView();
            }
        }

        /// <summary>Adds a sub-category to the selected category.</summary>
        private void AddSubCategroyButton_Click(object sender, EventArgs e)
        {
            if (selectedCategoryID() <= 0)
                return;
            // -1 as the first argument asks the dialog for a new sub-category under the selected
            // category.
            new SubCategorySetup(-1, selectedCategoryID()).ShowDialog(this);
            // The cache must be reloaded before loadSubCategories, or the new sub-category would
            // not appear in the combo.
            SdlCache.SubCategories = SdlDB.DBServer.LoadAllSubCategories();
            loadSubCategories();
            loadProductsListView();
        }

        /// <summary>Edits the selected sub-category (or the selected product's).</summary>
        private void EditSubCategoryButton_Click(object sender, EventArgs e)
        {
            int lSubCategoryID = selectedSubCategoryID();
            if (lSubCategoryID <= 0 && ProductsListView.SelectedItems.Count > 0)
                lSubCategoryID = SdlCache.GetProduct((int)ProductsListView.SelectedItems[0].Tag).SubCategoryID;
            if (ViewDeletedCheckBox.Checked && DeletedListView.SelectedItems.Count > 0 && SubCategoriesRadioButton.Checked)
                lSubCategoryID = (int)DeletedListView.SelectedItems[0].Tag;
            if (lSubCategoryID <= 0)
                return;
            SubCategory lSub = SdlCache.SubCategories.FirstOrDefault(S => S.SubCategoryID == lSubCategoryID);
            // When the sub-category is not in the cache, the dialog gets the selected category as
            // its parent.
            new SubCategorySetup(lSubCategoryID, lSub == null ? selectedCategoryID() : lSub.ProductTypeID).ShowDialog(this);
            SdlCache.SubCategories = SdlDB.DBServer.LoadAllSubCategories();
            if (ViewDeletedCheckBox.Checked)
                loadDeletedListViews();
            else
            {
                loadSubCategories();
                loadProductsListView();
            }
        }

        /// <summary>Adds a product to the selected category (and sub-category).</summary>
        private void AddNewProductButton_Click(object sender, EventArgs e)
        {
            if (selectedCategoryID() <= 0)
                return;
            // -1 asks for a new product; the sub-category may be -1 when "< ALL >" is chosen.
            new SuhProduct(selectedCategoryID(), -1, selectedSubCategoryID()).ShowDialog(this);
            loadProductsListView();
        }
    }
}
