using System;
using System.Linq;
using System.Windows.Forms;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;

    // The stock-issue filter, its sub-category list and the issue button InitializeComponent wires.
    public partial class StockIssue
    {
        private static int comboID(ComboBox pCombo)
        {
            return pCombo.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)pCombo.SelectedItem).mID;
        }

        /// <summary>Generate: opens the stock report chosen in ReportsComboBox (its ids are SharedUtils.StockControl.reportType values).</summary>
        private void reportBtn_Click(object sender, EventArgs e)
        {
            if (ReportsComboBox.SelectedItem == null)
                return;
            SharedUtils.StockControl lForm = new SharedUtils.StockControl((SharedUtils.StockControl.reportType)comboID(ReportsComboBox));
            lForm.ShowDialog(this);
        }

        /// <summary>Fills the sub-category filter with "&lt; ALL &gt;" and the active sub-categories of the selected category.</summary>
        private void LoadSubCategories()
        {
            int lCategoryID = comboID(CategoriesComboBox);
            bool lAllow = mAllow;
            mAllow = false;
            SubCategoriesComboBox.BeginUpdate();
            SubCategoriesComboBox.Items.Clear();
            SubCategoriesComboBox.Items.Add(new SdlCache.ComboStruct { mDesc = "< ALL >", mID = -1 });
            if (lCategoryID > 0)
            {
                foreach (SubCategory lSub in SdlCache.SubCategories.Where(S => S.IsActive && S.ProductTypeID == lCategoryID).OrderBy(S => S.Name))
                    SubCategoriesComboBox.Items.Add(new SdlCache.ComboStruct { mDesc = lSub.Name, mID = lSub.SubCategoryID });
            }
            SubCategoriesComboBox.EndUpdate();
            SubCategoriesComboBox.SelectedIndex = 0;
            mAllow = lAllow;
        }

        /// <summary>
        /// Shows the grid rows of the selected storage area, category (any of the product's five) and sub-category,
        /// whose product or description contains the search text; rows with an issue quantity entered stay shown.
        /// </summary>
        private void doFilter()
        {
            DataGridView lGrid = DataGridView;
            if (lGrid == null)
                return;
            int lAreaID = comboID(StorageAreaComboBox);
            string lCategoryID = comboID(CategoriesComboBox).ToString();
            string lSubCategoryID = comboID(SubCategoriesComboBox).ToString();
            string lSearch = SearchTextBox.Text.Trim().ToUpper();

            lGrid.CurrentCell = null;
            foreach (DataGridViewRow lRow in lGrid.Rows)
            {
                if (lRow.IsNewRow)
                    continue;
                bool lVisible = (lAreaID <= 0 || Convert.ToInt32(lRow.Cells[12].Value) == lAreaID)
                    && (lCategoryID == "-1" || Convert.ToString(lRow.Cells[13].Value).Split('|').Contains(lCategoryID))
                    && (lSubCategoryID == "-1" || Convert.ToString(lRow.Cells[14].Value).Split('|').Contains(lSubCategoryID))
                    && (lSearch.Length == 0 || Convert.ToString(lRow.Cells[3].Value).ToUpper().Contains(lSearch) || Convert.ToString(lRow.Cells[4].Value).ToUpper().Contains(lSearch));
                lRow.Visible = lVisible;
            }
        }

        /// <summary>Issues the quantities entered, in the name of the user selected (else the active user), then reloads.</summary>
        private void IssueButton_Click(object sender, EventArgs e)
        {
            int lUserID = UsersComboBox.SelectedItem == null ? SdlCache.ActiveUserID : ((SdlCache.ComboStruct)UsersComboBox.SelectedItem).mID;
            if (lUserID <= 0)
                lUserID = SdlCache.ActiveUserID;
            if (mIsRecipeIssue)
                stockIssueRecipesControl1.IssueStock(lUserID);
            else
                stockIssueProductsControl1.IssueStock(lUserID);
            doFilter();
        }
    }
}
