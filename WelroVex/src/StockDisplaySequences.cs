/*
 * Lists the active venue's active stock items in DisplaySequence order and lets the user reorder
 * them. Up and Down move the selected row one place, and OK writes each row's position to its
 * product and the product cache, then reloads.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BelraBex;

namespace StockDisplaySequences
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;

    /// <summary>
    /// The display order of the active venue's stock items (SdhProduct.DisplaySequence), as SuhProductSequence orders
    /// the rooms: Up/Down move the selected item, OK saves the on-screen order from 1. mDisplayScreen is set when there
    /// is a stock item to order.
    /// </summary>
    public class StockDisplaySequences : Form
    {
        /// <summary>
        /// Set only at the end of the constructor: true when at least one stock item was listed.
        /// </summary>
        public bool mDisplayScreen;
        private ListView listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };

        public StockDisplaySequences()
        {
            Text = "Stock Display Sequences";
            Size = new System.Drawing.Size(480, 520);
            listView.Columns.Add("Name", 200);
            listView.Columns.Add("Description", 240);
            FlowLayoutPanel lButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            lButtons.Controls.Add(button("Cancel", (s, e) => Close()));
            lButtons.Controls.Add(button("OK", (s, e) => save()));
            lButtons.Controls.Add(button("Down", (s, e) => move(1)));
            // The panel flows right to left, so the first button added, Cancel, sits at the far
            // right and Up at the far left.
            lButtons.Controls.Add(button("Up", (s, e) => move(-1)));
            Controls.Add(listView);
            Controls.Add(lButtons);

            foreach (SdhProduct lProduct in SdlCache.Products.Where(P => P.IsActive && P.IsStockItem && P.VenueID == SdlCache.ActiveVenueID).OrderBy(P => P.DisplaySequence))
                listView.Items.Add(new ListViewItem(new[] { lProduct.Name, lProduct.Description }) { Tag = lProduct.ProductID });
            mDisplayScreen = listView.Items.Count > 0;
        }

        private static Button button(string pText, EventHandler pClick)
        {
            Button lButton = new Button { Text = pText };
            lButton.Click += pClick;
            return lButton;
        }

        private void move(int pBy)
        {
            if (listView.SelectedItems.Count == 0) return;
            ListViewItem lItem = listView.SelectedItems[0];
            int lIndex = lItem.Index + pBy;
            // Moves past either end are ignored; for example, Up on row 0 gives -1 and returns.
            if (lIndex < 0 || lIndex >= listView.Items.Count) return;
            listView.Items.Remove(lItem);
            // Removing and re-inserting drops the selection, so it is set again.
            listView.Items.Insert(lIndex, lItem);
            lItem.Selected = true;
        }

        private void save()
        {
            for (int i = 0; i < listView.Items.Count; i++)
            {
                int lIndex = SdlCache.Products.FindIndex(P => P.ProductID == (int)listView.Items[i].Tag);
                SdhProduct lProduct = SdlCache.Products[lIndex];
                // Positions start at 1, so three rows get 1, 2 and 3.
                lProduct.DisplaySequence = i + 1;
                // The cached product is replaced only when its save succeeds.
                if (SdlDB.DBServer.SaveProduct(ref lProduct))
                    SdlCache.Products[lIndex] = lProduct;
            }
            SdlDB.DBServer.ReloadProducts();
            Close();
        }
    }
}
