/*
 * Lets the user choose which dashboard items to show and in what order. The constructor stores the
 * caller's list. Only when SdlDB is active does it hook the OK and Cancel handlers and fill a
 * checkbox list: the caller's items first and checked, then the other items from the database. The
 * arrow buttons move the selected rows as a block. OK rebuilds UsersDashboardItems from the
 * checked rows in on-screen order, while Cancel closes and leaves the list as it was passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;

namespace WelroVex
{
    public partial class DashboardSetupForm : FormTemplate
    {
        /// <summary>
        /// Holds the caller's list until OK_Clicked replaces it, so the result is read through
        /// UsersDashboardItems after the form closes.
        /// </summary>
        List <DashboardItem> mUserDashboardItems;

        public List <DashboardItem> UsersDashboardItems
        {
            get => mUserDashboardItems;
	        set => mUserDashboardItems = value;
        }

        /// <summary>
        /// Full set of items from the database, loaded by packListView when null or empty and
        /// reused after that; setProductSequence looks items up here.
        /// </summary>
        List <DashboardItem> DashboardItems
        {
            get;
            set;
        }

        public DashboardSetupForm(List <DashboardItem> pDashboardItems)
        {
            InitializeComponent();

            mUserDashboardItems = pDashboardItems;

            initialise();
        }

        void initialise()
        {
            // Without an active database no handlers are attached and the list stays empty.
            if (!SdlDB.Active)
            {
                return;
            }

            FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(OK_Clicked);
            FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(Cancel_Clicked);

            packListView();
        }

        void packListView()
        {
            listView.BeginUpdate();
            listView.Items.Clear();

            if (DashboardItems == null || DashboardItems.Count <= 0)
            {
                DashboardItems = SdlDB.DBServer.LoadAllDashboardItems();
            }

            // Chosen items go first, in the caller's order, each named by looking its ID up in the
            // full set.
            foreach (DashboardItem dashItem in mUserDashboardItems)
            {
                ListViewItem newItem = new ListViewItem(DashboardItems.FirstOrDefault(D => D.DashboardItemID == dashItem.DashboardItemID).Name);
                newItem.Checked      = true;
                newItem.Tag          = dashItem.DashboardItemID;
                listView.Items.Add(newItem);
            }

            List <DashboardItem> tempDashboardItems;

            // Only items not already listed above are added below, so each ID appears once; with
            // no chosen items the whole set is used.
            if (mUserDashboardItems != null && mUserDashboardItems.Count > 0)
            {
                tempDashboardItems = DashboardItems.Where(D => !mUserDashboardItems.Any(U => U.DashboardItemID == D.DashboardItemID)).ToList();
            }
            else
            {
                tempDashboardItems = DashboardItems;

            }
            foreach (DashboardItem dashItem in tempDashboardItems)
            {
                ListViewItem newItem = new ListViewItem(dashItem.Name);
                newItem.Checked      = mUserDashboardItems.Any(D => D.DashboardItemID == dashItem.DashboardItemID);
                newItem.Tag          = dashItem.DashboardItemID;
                listView.Items.Add(newItem);
            }

            listView.EndUpdate();
        }

        /// <summary>
        /// Finds the first item with ID pID in the full set, gives it pSqNo as DisplayIndex and
        /// appends it to the result; an ID not in the set adds nothing.
        /// </summary>
        void setProductSequence(int pID, int pSqNo)
        {
            for (int i = 0; i < DashboardItems.Count; i++)
            {
                if (DashboardItems[i].DashboardItemID == pID)
                {
                    DashboardItem updatedProd = DashboardItems[i];
                    updatedProd.DisplayIndex = pSqNo;
                    mUserDashboardItems.Add(updatedProd);
                    break;
                }
            }
        }

        void OK_Clicked()
        {
            // A fresh list drops the items passed in, and unchecked rows take no number, so
            // checked rows at positions 0, 2 and 3 get DisplayIndex 1, 2 and 3.
            mUserDashboardItems = new List <DashboardItem>();

            int pSequenceNo = 1;

            for (int i = 0; i < listView.Items.Count; i++)
            {
                if (listView.Items[i].Checked)
                {
                    int itemID = (int)listView.Items[i].Tag;
                    setProductSequence(itemID, pSequenceNo++);
                }
            }

            Close();
        }

        void Cancel_Clicked()
        {
            Close();
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both buttons are enabled for any selection, even at the ends; the click handlers
            // clamp the move and then disable the button that can go no further.
            UpButton.Enabled = DownButton.Enabled = (listView.SelectedItems.Count > 0);
        }

        private void UpButton_Click(object sender, EventArgs e)
        {
            List<ListViewItem> SelectedItems = getSelectedItems();

            if (SelectedItems.Count > 0)
            {
                // The target must be read before rows are removed, since removal changes
                // SelectedItems; with A B C D and C selected it is 1, giving A C B D.
                int nNewIndex = this.getNewIndex(true);

                ListViewItem fvitem = SelectedItems[0];

                this.listView.BeginUpdate();

                foreach (ListViewItem lvitem in SelectedItems)
                    this.listView.Items.Remove(lvitem);

                foreach (ListViewItem lvitem in SelectedItems)
                    this.listView.Items.Insert(nNewIndex++, lvitem);

                fvitem.EnsureVisible();
                fvitem.Focused = fvitem.Selected = true;

                this.listView.EndUpdate();

                this.DownButton.Enabled = true;
                this.UpButton.Enabled = (fvitem.Index > 0);
            }
        }

        private void DownButton_Click(object sender, EventArgs e)
        {
            List<ListViewItem> SelectedItems = getSelectedItems();

            if (SelectedItems.Count > 0)
            {
                int iNewIndex = this.getNewIndex(false);

                ListViewItem sitem = SelectedItems[0];

                this.listView.BeginUpdate();

                foreach (ListViewItem lvitem in SelectedItems)
                    this.listView.Items.Remove(lvitem);

                foreach (ListViewItem lvitem in SelectedItems)
                    this.listView.Items.Insert(iNewIndex++, lvitem);

                sitem.EnsureVisible();
                sitem.Focused = sitem.Selected = true;

                this.listView.EndUpdate();

                this.UpButton.Enabled = true;
                // iNewIndex now points just past the moved block, so Down turns off once the block
                // ends at the last row.
                this.DownButton.Enabled = (iNewIndex < this.listView.Items.Count);
            }
        }

        /// <summary>
        /// For up the target is one above the first selected row. For down it is one below a single
        /// row, or the last selected index for several rows, which after their removal places them
        /// one lower. The result is clamped to 0 and to Count minus the number selected, so the
        /// block's reinsertion stays in range.
        /// </summary>
        private int getNewIndex(bool pUp)
        {
            int iFIndex = 0;

            if (this.listView.SelectedItems.Count > 0)
            {
                if (pUp)
                    iFIndex = this.listView.SelectedItems[0].Index - 1;
                else
                {
                    iFIndex = this.listView.SelectedItems[this.listView.SelectedItems.Count - 1].Index;
                    if (this.listView.SelectedItems.Count == 1)
                        iFIndex++;
                }

                if (iFIndex < 0)
                    iFIndex = 0;
                else if (iFIndex > this.listView.Items.Count - this.listView.SelectedItems.Count)
                    iFIndex = this.listView.Items.Count - this.listView.SelectedItems.Count;
            }

            return iFIndex;
        }

        /// <summary>
        /// Copies the selection so the move loops can remove and insert rows without changing the
        /// collection they enumerate.
        /// </summary>
        private List<ListViewItem> getSelectedItems()
        {
            List<ListViewItem> SelectedItems = new List<ListViewItem>();

            if (this.listView.SelectedItems.Count > 0)
            {
                foreach (ListViewItem lvitem in this.listView.SelectedItems)
                    SelectedItems.Add(lvitem);
            }

            return SelectedItems;
        }
    }
}
