/*
 * Builds a checked list of the active selling options, pre-ticking those whose CommentID is in the
 * list passed in. OK replaces the list with the ticked IDs. Cancel leaves it untouched.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// The product's selling options (modifiers): ticks the active SellingOptions (SdlCache.SellingOptions, by CommentID)
    /// the product offers. OK hands the ticked CommentIDs back in SellingOptions; Cancel hands back the list it was given.
    /// (FennolioProduct.ModifiersButton_Click opens it; the form was missing from the first commit.)
    /// </summary>
    public class FennolioModifiers : JalvaVel.FormTemplate
    {
        private List<int> mSellingOptions;
        private CheckedListBox OptionsCheckedListBox;
        private Button OKButton;
        private Button CancelButton1;

        public List<int> SellingOptions { get { return mSellingOptions; } }

        public FennolioModifiers(List<int> pSellingOptions)
        {
            InitializeComponent();
            // A null list becomes an empty one, so Contains below works and SellingOptions is
            // never null.
            mSellingOptions = pSellingOptions ?? new List<int>();
            // With no database nothing is listed, and OK then hands back an empty list.
            if (!SdlDB.Active)
                return;
            foreach (BelraBex.SellingOptions lOption in SdlCache.SellingOptions)
            {
                if (lOption.IsActive)
                {
                    // ListItem's text shows the price when it is not zero, for example "Extra shot
                    // (5.00)".
                    OptionsCheckedListBox.Items.Add(new ListItem(lOption), mSellingOptions.Contains(lOption.CommentID));
                }
            }
        }

        private class ListItem
        {
            public readonly BelraBex.SellingOptions Option;
            public ListItem(BelraBex.SellingOptions pOption) { Option = pOption; }
            public override string ToString() { return Option.Comment + (Option.Price != 0M ? "  (" + Option.Price.ToString("0.00") + ")" : ""); }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // The list is built in the box's order. IDs of inactive options in the given list are
            // not in the box, so OK drops them.
            List<int> lOptions = new List<int>();
            foreach (object lItem in OptionsCheckedListBox.CheckedItems)
            {
                lOptions.Add(((ListItem)lItem).Option.CommentID);
            }
            mSellingOptions = lOptions;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void CancelButton1_Click(object sender, EventArgs e)
        {
            // mSellingOptions still holds the list it was given.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void InitializeComponent()
        {
            this.OptionsCheckedListBox = new CheckedListBox();
            this.OKButton = new Button();
            this.CancelButton1 = new Button();
            this.SuspendLayout();
            this.OptionsCheckedListBox.CheckOnClick = true;
            this.OptionsCheckedListBox.Location = new Point(12, 12);
            this.OptionsCheckedListBox.Size = new Size(310, 274);
            this.OptionsCheckedListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.OKButton.Location = new Point(166, 296);
            this.OKButton.Size = new Size(75, 25);
            this.OKButton.Text = "OK";
            this.OKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.OKButton.Click += new EventHandler(this.OKButton_Click);
            this.CancelButton1.Location = new Point(247, 296);
            this.CancelButton1.Size = new Size(75, 25);
            this.CancelButton1.Text = "Cancel";
            this.CancelButton1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.CancelButton1.Click += new EventHandler(this.CancelButton1_Click);
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CancelButton1;
            this.ClientSize = new Size(334, 333);
            this.Controls.Add(this.OptionsCheckedListBox);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelButton1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Modifiers";
            this.ResumeLayout(false);
        }
    }
}
