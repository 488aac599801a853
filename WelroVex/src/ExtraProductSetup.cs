/*
 * Runs a setup dialog for product categories, sub categories and products, with two modes switched
 * by the View Deleted check box: a filtered grid of products, or a one-column list of inactive
 * products, categories or sub categories. The lists are built from the SdlCache collections, and
 * each edit opens a modal dialog and then rebuilds the visible list, so the view follows the
 * cache. The mShowSmallUnit field mirrors the smaller-units check box and narrows the deleted
 * list. The three radio buttons pick what kind of inactive item the deleted list shows. Closing
 * the form reloads the product cache from the server.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using SharedUtils;

#endregion

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
 public partial class ExtraProductSetup : FormTemplate
 {

  private string SpecialText = "✓";
  private bool mShowSmallUnit;

  /// <summary>
  /// Loads the combo boxes and grid, then changeFormDisplay sets the starting layout; with View
  /// Deleted unchecked, that call loads the same three lists again.
  /// </summary>
  public ExtraProductSetup()
  {
   InitializeComponent();
   loadCategories();
   loadSubCategories();
   loadProductsListView();
   changeFormDisplay();
  }

  /// <summary>
  /// Switches the layout between the two modes and rebuilds the list for the chosen mode. In
  /// deleted mode the form shrinks to MinimumSize (550x565) and the list to 520x400, so the Close
  /// and View Deleted controls are moved to line up with the list's right edge. For example, the
  /// list's Right is 12 + 520 = 532, so the 80-wide Close button gets Left 452.
  /// </summary>
  private void changeFormDisplay()
  {
   if (!ViewDeletedCheckBox.Checked)
   {
    Size = new System.Drawing.Size(854, 550);
    DeletedListView.Visible = DeletedViewPanel.Visible = false;
    showSmallerUnits.Location = new System.Drawing.Point(550, 15);
    FilterPanel.Visible = ProductsListView.Visible = true;
    loadCategories();
    loadSubCategories();
    loadProductsListView();
    SearchLabel.Visible = SearchTextBox.Visible = ClearSearchButton.Visible = buttonDisplaySequence.Visible = true;
   }
   else
   {
    Size = MinimumSize;
    DeletedListView.Size = new System.Drawing.Size(520, 400);
    DeletedListView.Visible = DeletedViewPanel.Visible = true;
    showSmallerUnits.Location = new System.Drawing.Point(375, 17);
    DeletedViewPanel.Location = new System.Drawing.Point(12, 12);
    CloseButton.Left = DeletedListView.Right - CloseButton.Width;
    ViewDeletedCheckBox.Left = DeletedListView.Right - ViewDeletedCheckBox.Width;
    FilterPanel.Visible = ProductsListView.Visible = false;
    loadDeletedListViews();
    SearchLabel.Visible = SearchTextBox.Visible = ClearSearchButton.Visible = buttonDisplaySequence.Visible = false;
   }

  }

  /// <summary>
  /// Fills the category filter with a leading "&lt; ALL &gt;" entry (mID -1) and then the active
  /// categories sorted by name. Service, Membership and inactive types are left out. Because "&lt;
  /// ALL &gt;" is always at index 0, the rest of the form treats SelectedIndex &gt; 0 as "a real
  /// category is chosen".
  /// </summary>
  private void loadCategories(string pSelectText = "")
  {
   List<SdlCache.ComboStruct> _list = new List<SdlCache.ComboStruct>();
   SdlCache.ComboStruct s = new SdlCache.ComboStruct();
   CategoriesComboBox.BeginUpdate();
   CategoriesComboBox.Items.Clear();

   s = new SdlCache.ComboStruct();
   s.mDesc = "< ALL >";
   s.mID = -1;
   CategoriesComboBox.Items.Add(s);
   CategoriesComboBox.SelectedItem = s;

   foreach (SdhProductType pt in SdlCache.ProductTypes)
   {
    if (pt.ProductTypeType == ProductTypeTypes.Service || pt.ProductTypeType == ProductTypeTypes.Membership || pt.IsActive == false)
     continue;
    s = new SdlCache.ComboStruct();
    s.mDesc = pt.Name;
    s.mID = pt.ProductTypeID;
    _list.Add(s);
   }

   _list.Sort((x, y) => x.mDesc.CompareTo(y.mDesc));
   foreach (SdlCache.ComboStruct cs in _list)
   {
    CategoriesComboBox.Items.Add(cs);
   }

   // Reselects by display text. An empty pSelectText falls back to "< ALL >", so callers can keep
   // the current choice by passing CategoriesComboBox.Text.
   CategoriesComboBox.Text = string.IsNullOrEmpty(pSelectText) ? "< ALL >" : pSelectText;
   CategoriesComboBox.EndUpdate();
  }

  /// <summary>
  /// After the dialog, the category cache is reloaded from the server before the lists are rebuilt,
  /// so a new category can appear in the combo box. The combo box then selects the name the dialog
  /// reports, or keeps the current text if the dialog reports none.
  /// </summary>
  private void AddCategoryButton_Click(object sender, EventArgs e)
  {
   var lForm = new SuhProductType();
   lForm.ShowDialog(this);
   SdlCache.ProductTypes = SdlDB.DBServer.LoadAllProductTypes1();
   loadProductsListView();
   loadCategories(string.IsNullOrEmpty(lForm.SelectedText) ? CategoriesComboBox.Text : lForm.SelectedText);
  }

  /// <summary>
  /// Edits the product whose ProductID is stored in the Tag of the first selected row, taking it
  /// from whichever list the current mode shows. A small-unit product opens SmallUnitProducts with
  /// its master product and that master's last price, or a price of 0 when it has no master
  /// (MasterProductID 0 or less). Other products open SuhProduct.
  /// </summary>
  private void EditProductButton_Click(object sender, EventArgs e)
  {
   if (ViewDeletedCheckBox.Checked == true && DeletedListView.SelectedItems.Count <= 0) return;
   if (ViewDeletedCheckBox.Checked == false && ProductsListView.SelectedItems.Count <= 0) return;
   var atype = !ViewDeletedCheckBox.Checked ? SdlCache.GetProduct((int)ProductsListView.SelectedItems[0].Tag) : SdlCache.GetProduct((int)DeletedListView.SelectedItems[0].Tag);
   if (!atype.IsSmallProduct)
   {
    var lForm = new SuhProduct(atype);
    lForm.ShowDialog(this);
   }
   else
   {
    var lForm = new SmallUnitProducts(atype.ProductID, atype.MasterProductID, atype.MasterProductID > 0 ? SdlDB.DBServer.GetProductLastPrice(atype.MasterProductID) : 0);
    lForm.ShowDialog(this);
   }
   if (!ViewDeletedCheckBox.Checked) loadProductsListView();
   else loadDeletedListViews();
   EditCategoryButton.Enabled = CategoriesComboBox.SelectedIndex > 0;
   EditSubCategoryButton.Enabled = SubCategoriesComboBox.SelectedIndex > 0;
   EditProductButton.Enabled = ProductsListView.SelectedItems.Count > 0;
  }

  private void CloseButton_Click(object sender, EventArgs e)
  {
   Close();
  }

  /// <summary>
  /// Resetting both filters to index 0 before the layout changes means the product grid comes back
  /// unfiltered when the user leaves deleted mode. CenterToScreen is called because the form size
  /// changes.
  /// </summary>
  private void ViewDeletedCheckBox_CheckedChanged(object sender, EventArgs e)
  {
   if (ViewDeletedCheckBox.Checked == true)
   {
    CategoriesComboBox.SelectedIndex = SubCategoriesComboBox.SelectedIndex = 0;
    AddCategoryButton.Enabled = false;
   }
   else
   {
    AddCategoryButton.Enabled = true;

   }
   changeFormDisplay();
   CenterToScreen();
  }

  /// <summary>
  /// Rebuilds the deleted list from the cache and keeps only items whose IsActive is not true; the
  /// Tag holds the item's ID for the edit handlers. Sorting is set to ascending before the items
  /// are added, and Sort is called again after EndUpdate. Each branch enables only the edit button
  /// that matches the item kind.
  /// </summary>
  private void loadDeletedListViews()
  {
   DeletedListView.Sorting = SortOrder.Ascending;
   if (showSmallerUnits.Checked == false)
   {
    if (ProductsRadioButton.Checked)
    {
     DeletedListView.Items.Clear();
     DeletedListView.BeginUpdate();
     DeletedListView.Columns[0].Text = "Products";
     foreach (var p in SdlCache.Products)
     {
      if (p.IsActive == true) continue;
      var lvi = new ListViewItem(p.Name) { Tag = p.ProductID };
      DeletedListView.Items.Add(lvi);
     }
     DeletedListView.EndUpdate();
     DeletedListView.Sort();
     EditProductButton.Enabled = DeletedListView.SelectedItems.Count > 0;
     EditCategoryButton.Enabled = EditSubCategoryButton.Enabled = false;
    }
    else if (CategoriesRadioButton.Checked)
    {
     DeletedListView.Items.Clear();
     DeletedListView.BeginUpdate();
     DeletedListView.Columns[0].Text = "Categories";
     foreach (var c in SdlCache.ProductTypes)
     {
      if (c.IsActive == true) continue;
      var lvi = new ListViewItem(c.Name) { Tag = c.ProductTypeID };
      DeletedListView.Items.Add(lvi);
     }
     DeletedListView.EndUpdate();
     DeletedListView.Sort();
     EditCategoryButton.Enabled = DeletedListView.SelectedItems.Count > 0;
     EditProductButton.Enabled = EditSubCategoryButton.Enabled = false;
    }
    else if (SubCategoriesRadioButton.Checked)
    {
     DeletedListView.Items.Clear();
     DeletedListView.BeginUpdate();
     DeletedListView.Columns[0].Text = "Sub Categories";
     foreach (var s in SdlCache.SubCategories)
     {
      if (s.IsActive == true) continue;
      var lvi = new ListViewItem(s.Name) { Tag = s.SubCategoryID };
      DeletedListView.Items.Add(lvi);
     }
     DeletedListView.EndUpdate();
     DeletedListView.Sort();
     EditProductButton.Enabled = EditCategoryButton.Enabled = false;
     EditSubCategoryButton.Enabled = DeletedListView.SelectedItems.Count > 0;
    }
   }
   else
   {
    if (ProductsRadioButton.Checked)
    {
     DeletedListView.Items.Clear();
     DeletedListView.BeginUpdate();
     DeletedListView.Columns[0].Text = "Products";
     foreach (var p in SdlCache.Products)
     {
      if (p.IsActive == true || mShowSmallUnit == false || p.IsSmallProduct == false) continue;
      var lvi = new ListViewItem(p.Name) { Tag = p.ProductID };
      DeletedListView.Items.Add(lvi);
     }
     DeletedListView.EndUpdate();
     DeletedListView.Sort();
     EditProductButton.Enabled = DeletedListView.SelectedItems.Count > 0;
     EditCategoryButton.Enabled = EditSubCategoryButton.Enabled = false;
    }
    else if (CategoriesRadioButton.Checked)
    {
     DeletedListView.Items.Clear();
     DeletedListView.BeginUpdate();
     DeletedListView.Columns[0].Text = "Categories";
     foreach (var c in SdlCache.ProductTypes)
     {
      if (c.IsActive == true) continue;
      var lvi = new ListViewItem(c.Name) { Tag = c.ProductTypeID };
      DeletedListView.Items.Add(lvi);
     }
     DeletedListView.EndUpdate();
     DeletedListView.Sort();
     EditCategoryButton.Enabled = DeletedListView.SelectedItems.Count > 0;
     EditProductButton.Enabled = EditSubCategoryButton.Enabled = false;
    }
    else if (SubCategoriesRadioButton.Checked)
    {
     DeletedListView.Items.Clear();
     DeletedListView.BeginUpdate();
     DeletedListView.Columns[0].Text = "Sub Categories";
     foreach (var s in SdlCache.SubCategories)
     {
      if (s.IsActive == true || mShowSmallUnit == false) continue;
      var lvi = new ListViewItem(s.Name) { Tag = s.SubCategoryID };
      DeletedListView.Items.Add(lvi);
     }
     DeletedListView.EndUpdate();
     DeletedListView.Sort();
     EditProductButton.Enabled = EditCategoryButton.Enabled = false;
     EditSubCategoryButton.Enabled = DeletedListView.SelectedItems.Count > 0;
    }
   }
  }

  /// <summary>
  /// Enables the matching edit button only when exactly one row is selected, because the edit
  /// handlers read just the first selected row.
  /// </summary>
  private void DeletedListView_SelectedIndexChanged(object sender, EventArgs e)
  {
   if (ProductsRadioButton.Checked)
   {
    EditProductButton.Enabled = DeletedListView.SelectedItems.Count == 1;
   }
   else if (CategoriesRadioButton.Checked)
   {
    EditCategoryButton.Enabled = DeletedListView.SelectedItems.Count == 1;
   }
   else if (SubCategoriesRadioButton.Checked)
   {
    EditSubCategoryButton.Enabled = DeletedListView.SelectedItems.Count == 1;
   }
  }

  /// <summary>
  /// A double-click routes through PerformClick, so it follows the same enabled-state rules as
  /// pressing the button.
  /// </summary>
  private void DeletedListView_DoubleClick(object sender, EventArgs e)
  {
   if (ProductsRadioButton.Checked)
   {
    EditProductButton.PerformClick();
   }
   else if (CategoriesRadioButton.Checked)
   {
    EditCategoryButton.PerformClick();
   }
   else if (SubCategoriesRadioButton.Checked)
   {
    EditSubCategoryButton.PerformClick();
   }
  }

  private void DeletedListView_ColumnClick(object sender, ColumnClickEventArgs e)
  {
   FennolioListViewSorterClass.SortListView(sender, e.Column, FennolioListViewSorterClass.dataType.Text);
  }

  /// <summary>
  /// All three radio buttons share this handler, so a change of choice fires it for the button that
  /// clears and the one that is checked, and the list is rebuilt twice.
  /// </summary>
  private void CategoriesRadioButton_CheckedChanged(object sender, EventArgs e)
  {
   loadDeletedListViews();
  }

  /// <summary>
  /// Asks the server to reset its product cache and then reloads SdlCache.Products, so edits made
  /// here show up in other forms.
  /// </summary>
  private void ExtraProductSetup_FormClosed(object sender, FormClosedEventArgs e)
  {
   SdlDB.DBServer.ResetProductCache();
   SdlCache.Products = SdlDB.DBServer.LoadAllProducts();
  }

  /// <summary>
  /// Changing the category reloads the sub category filter first, then the grid; add and edit
  /// actions need a real category (index &gt; 0).
  /// </summary>
  private void CategoriesComboBox_SelectedIndexChanged(object sender, EventArgs e)
  {
   loadSubCategories();
   loadProductsListView();
   EditCategoryButton.Enabled = AddNewProductButton.Enabled = AddSubCategroyButton.Enabled = CategoriesComboBox.SelectedIndex > 0;
  }

  private void SubCategoriesComboBox_SelectedIndexChanged(object sender, EventArgs e)
  {
   loadProductsListView();
   EditSubCategoryButton.Enabled = SubCategoriesComboBox.SelectedIndex > 0;
   EditProductButton.Enabled = ProductsListView.SelectedItems.Count > 0;
  }

  /// <summary>
  /// Change Category is enabled for a chosen filter category or a selected product. Change Sub
  /// Category is enabled only when the selected product's sub category ID is above 0.
  /// </summary>
  private void ProductsListView_SelectedIndexChanged(object sender, EventArgs e)
  {
   EditCategoryButton.Enabled = CategoriesComboBox.SelectedIndex > 0 || ProductsListView.SelectedItems.Count > 0;
   EditProductButton.Enabled = ProductsListView.SelectedItems.Count > 0;
   if (ProductsListView.SelectedItems.Count > 0)
   {
    var productSubCategory = SdlCache.GetProductSubCategory(Convert.ToInt32(ProductsListView.SelectedItems[0].Tag));
    EditSubCategoryButton.Enabled = ProductsListView.SelectedItems.Count > 0 && productSubCategory > 0;
   }
   else
   {
    EditSubCategoryButton.Enabled = false;
   }
  }

  /// <summary>
  /// Only column indexes below 5 (name, description, category, sub category, sell) sort as text;
  /// clicks on the columns from Purchase to Recipe are ignored.
  /// </summary>
  private void ProductsListView_ColumnClick(object sender, ColumnClickEventArgs e)
  {
   if (e.Column == 5 || e.Column == 6 || e.Column == 7 || e.Column == 8 || e.Column == 9 || e.Column == 10) return;
   FennolioListViewSorterClass.SortListView(sender, e.Column, FennolioListViewSorterClass.dataType.Text);
  }

  private void ProductsListView_DoubleClick(object sender, EventArgs e)
  {
   EditProductButton.PerformClick();
  }

  /// <summary>
  /// While in deleted mode, any resize that does not match the screen's working-area height puts
  /// the form back to MinimumSize.
  /// </summary>
  private void ExtraProductSetup_SizeChanged(object sender, EventArgs e)
  {
   if (Height != System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height && ViewDeletedCheckBox.Checked)
   {
    Size = MinimumSize;
   }
  }

  /// <summary>
  /// Empty text returns early, so deleting the search text by typing does not reload;
  /// ClearSearchButton_Click reloads explicitly for that reason.
  /// </summary>
  private void SearchTextBox_TextChanged(object sender, EventArgs e)
  {
   if (SearchTextBox.Text.Length <= 0) return;
   if (ViewDeletedCheckBox.Checked) loadDeletedListViews();
   else loadProductsListView();
  }

  private void ClearSearchButton_Click(object sender, EventArgs e)
  {
   SearchTextBox.Text = "";
   if (ViewDeletedCheckBox.Checked) loadDeletedListViews();
   else loadProductsListView();
  }

  /// <summary>
  /// Updates mShowSmallUnit first because loadDeletedListViews reads it, then rebuilds the list for
  /// the current mode.
  /// </summary>
  private void showSmallerUnits_CheckedChanged(object sender, EventArgs e)
  {
   if (showSmallerUnits.Checked)
   {
    mShowSmallUnit = true;
    if (ViewDeletedCheckBox.Checked) loadDeletedListViews();
    else loadProductsListView();
   }
   else
   {
    mShowSmallUnit = false;
    if (ViewDeletedCheckBox.Checked) loadDeletedListViews();
    else loadProductsListView();
   }
  }

  /// <summary>
  /// The sequence dialog is shown only when the new form's mDisplayScreen flag is true after
  /// construction.
  /// </summary>
  private void buttonDisplaySequence_Click(object sender, EventArgs e)
  {
   var lForm = new StockDisplaySequences.StockDisplaySequences();
   if (lForm.mDisplayScreen)
    lForm.ShowDialog();
  }

 }
}
