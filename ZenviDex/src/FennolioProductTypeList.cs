/*
 * Shows product types from SdlCache.ProductTypes as a checked list and reports their IDs. A caller
 * first runs LoadTypes to fill the list, which starts with every entry checked, and may later call
 * checkAll to check all entries again. It then reads AccProductTypes for the checked IDs or
 * AllAccProductTypes for every listed ID. Both properties clear and refill the same list object,
 * so a list returned earlier changes when either property is read again.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using DorraVan;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    /// <summary>
    /// Summary description for FennolioProductTypeList.
    /// </summary>
    public class FennolioProductTypeList : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Shared result buffer for both ID properties. It is created only when SdlDB.Active is
        /// true at construction.
        /// </summary>
        private List<int> mAccProductTypes;
        private CheckedListBox ProductTypesListBox;
        private System.Windows.Forms.Label label1;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// List entry that pairs a product type ID with its display text; ToString supplies what
        /// the CheckedListBox shows.
        /// </summary>
        struct TypeItems
        {
            public int mID;
            public string mText;

            public override string ToString()
            {
                return mText;
            }
        }

        public List<int> AccProductTypes
        {
            get
            {
                mAccProductTypes.Clear();
                if (ProductTypesListBox != null && ProductTypesListBox.CheckedItems.Count > 0)
                {
                    for (int i = 0; i < ProductTypesListBox.CheckedItems.Count; i++)
                    {
                        // The cast holds because LoadTypes is the only code that adds items, and
                        // it adds only TypeItems.
                        TypeItems zTmpItem = (TypeItems)ProductTypesListBox.CheckedItems[i];
                        mAccProductTypes.Add(zTmpItem.mID);
                    }
                }
                return mAccProductTypes;
            }
        }

        /// <summary>
        /// Same as AccProductTypes, but it walks Items instead of CheckedItems, so it ignores the
        /// check state.
        /// </summary>
        public List<int> AllAccProductTypes
        {
            get
            {
                mAccProductTypes.Clear();
                if (ProductTypesListBox != null && ProductTypesListBox.Items.Count > 0)
                {
                    for (int i = 0; i < ProductTypesListBox.Items.Count; i++)
                    {
                        TypeItems zTmpItem = (TypeItems)ProductTypesListBox.Items[i];
                        mAccProductTypes.Add(zTmpItem.mID);
                    }
                }
                return mAccProductTypes;
            }
        }

        public FennolioProductTypeList()
        {
            InitializeComponent();
            // Returns before the buffer is created, so the control can be built without an active
            // database.
            if (!SdlDB.Active) return;

            mAccProductTypes = new List<int>();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }



        private void InitializeComponent()
        {
            this.ProductTypesListBox = new System.Windows.Forms.CheckedListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ProductTypesListBox
            // 
            this.ProductTypesListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ProductTypesListBox.CheckOnClick = true;
            this.ProductTypesListBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ProductTypesListBox.Location = new System.Drawing.Point(0, 15);
            this.ProductTypesListBox.Name = "ProductTypesListBox";
            this.ProductTypesListBox.ScrollAlwaysVisible = true;
            this.ProductTypesListBox.Size = new System.Drawing.Size(575, 304);
            this.ProductTypesListBox.TabIndex = 0;
            this.ProductTypesListBox.ThreeDCheckBoxes = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(-3, 1);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(112, 13);
            this.label1.TabIndex = 17;
            this.label1.Text = "Select Product Types ";
            // 
            // FennolioProductTypeList
            // 
            this.Controls.Add(this.ProductTypesListBox);
            this.Controls.Add(this.label1);
            this.Name = "FennolioProductTypeList";
            this.Size = new System.Drawing.Size(577, 319);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Rebuilds the list from the cache. Standard types are always included, and Function types
        /// only when pIncludeConf is true. Inactive types are skipped.
        /// </summary>
        public void LoadTypes(bool pIncludeConf)
        {
            ProductTypesListBox.BeginUpdate();
            ProductTypesListBox.Items.Clear();

            // Reusing one struct variable works because Items.Add boxes a copy of the value each
            // time.
            TypeItems zTmpTypeItem;
            foreach (SdhProductType zProductType in SdlCache.ProductTypes)
            {
                if (zProductType.ProductTypeType == ProductTypeTypes.Standard ||
                    (zProductType.ProductTypeType == ProductTypeTypes.Function && pIncludeConf))
                {
                    if (zProductType.IsActive)
                    {
                        zTmpTypeItem.mID = zProductType.ProductTypeID;
                        // A type named "A" with description "B" is shown as "A - B".
                        zTmpTypeItem.mText = zProductType.Name + " - " + zProductType.Description;
                        // The second argument adds the item already checked.
                        ProductTypesListBox.Items.Add(zTmpTypeItem, true);
                    }
                }
            }
            ProductTypesListBox.EndUpdate();
        }
        public void checkAll()
        {
            // BeginUpdate and EndUpdate stop the list from redrawing once for each item it checks.
            ProductTypesListBox.BeginUpdate();
            for (int i = 0; i < ProductTypesListBox.Items.Count; i++)
            {
                ProductTypesListBox.SetItemChecked(i, true);
            }
            ProductTypesListBox.EndUpdate();
        }
    }
}
