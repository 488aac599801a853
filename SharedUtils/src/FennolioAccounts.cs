/*
 * Provides an account picker made of a drop-down list plus a small button that pops a tree of the
 * same accounts into the parent control, with accounts grouped under bold account-type headers.
 * Callers construct it and then call initialise, which records which pseudo-entries to show, fills
 * both views from the cached accounts through loadAccounts, and may preselect an account through
 * changeAccount. A user pick in either the tree or the list updates the cached mAccountID and
 * mAccountName and raises mChangedFunc with the ID. Each public entry point that touches the
 * accounts returns early when the database is inactive. mIgnoreEvents suppresses the handlers
 * while the code itself moves the selection.
 */
namespace SharedUtils
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

    public class FennolioAccounts : System.Windows.Forms.UserControl
	{

        #region event
        /// <summary>
        /// Handler signature for mChangedFunc; it receives the chosen account ID, which is -1 for
        /// the &lt;Guest&gt; and &lt;None&gt; entries.
        /// </summary>
        public delegate void AccountChangedFunc(int pAccountID);
        /// <summary>
        /// Raised from mTreeView_AfterSelect and AccountComboBox_SelectionChangeCommitted after a
        /// user pick; selections made through changeAccount or initialise do not raise it.
        /// </summary>
        public event AccountChangedFunc mChangedFunc = null;

        #endregion

        #region Private Set

        /// <summary>
        /// Cached result of the last pick or lookup; -1 means no account. getSelectedID returns it
        /// as stored, whereas AccountID re-reads the list first through getSelected.
        /// </summary>
        private int mAccountID = -1;
        private string mAccountName = "";
        /// <summary>
        /// Backing value for AccountEnabled, which is mirrored onto DropDownButton only.
        /// </summary>
        private bool mAccountEnabled = true;

        #endregion

        /// <summary>
        /// Bold copy of the tree's font, used for account-type header nodes; mNormalFont is used
        /// for account nodes.
        /// </summary>
        private System.Drawing.Font mBoldFont;
        private System.Drawing.Font mNormalFont;
        /// <summary>
        /// Set by initialise and read by loadAccounts and changeAccount: they decide whether the
        /// &lt;None&gt; and &lt;Guest&gt; pseudo-entries exist, and which one an empty ID or name
        /// selects.
        /// </summary>
        private bool mShowNone;
        private bool mShowGuest;
        /// <summary>
        /// When true, loadAccounts lists accounts of every type from 2 up; when false, Client and
        /// GuestCharge accounts are left out.
        /// </summary>
        private bool mShowInternal;
        /// <summary>
        /// True while mTreeView sits in the parent's controls; DropDownButton_Click uses it to
        /// toggle.
        /// </summary>
        private bool mTreeVisible;
        /// <summary>
        /// Held true while the code itself changes a selection, so mTreeView_AfterSelect and
        /// AccountComboBox_SelectionChangeCommitted return without acting.
        /// </summary>
        private bool mIgnoreEvents;
        private bool mNewAdded;
        /// <summary>
        /// Set true when the list or the tree is opened; this class only ever sets it true, and
        /// resetting it is left to callers through AllowEvent.
        /// </summary>
        private bool mAllowEvent;
        /// <summary>
        /// Created in the constructor only when the database is active, otherwise left null, which
        /// showTreeview checks for. It is not a child of this control; showTreeview adds it to the
        /// parent so it can extend past this control's 25-pixel height.
        /// </summary>
        private System.Windows.Forms.TreeView mTreeView;

        /// <summary>
        /// Item type of AccountComboBox. Being a struct, two values with the same ID and name
        /// compare equal under default value equality, which lets changeAccount and
        /// mTreeView_AfterSelect select a list item by assigning a freshly built value to
        /// SelectedItem.
        /// </summary>
        private struct AccountStruct
        {
            public int mAccountID;
            public string mAccountName;

            /// <summary>
            /// Supplies the text the combo box shows and sorts by.
            /// </summary>
            public override string ToString()
            {
                return mAccountName;
            }
        } ;

        #region Constructor

        /// <summary>
        /// Builds the designer controls first, so AccountComboBox and DropDownButton always exist.
        /// With the database inactive it stops there, leaving mTreeView and both fonts null, so
        /// showTreeview does nothing.
        /// </summary>
        public FennolioAccounts()
		{
            InitializeComponent();

            // if no database then we have no chance
            if (!JalvaVel.SdlDB.Active)
            {
                return;
            }

			AccountEnabled = true;

            this.mTreeView = new System.Windows.Forms.TreeView();
            // The popped tree is a fixed 200 by 200 pixels; showTreeview uses these sizes to keep
            // it inside the parent.
            this.mTreeView.Height = 200;
            this.mTreeView.Width = 200;
            this.mTreeView.HideSelection = false;
            // Moving the pointer out of the tree closes it.
            this.mTreeView.MouseLeave += new EventHandler(this.mTreeView_MouseLeave);
            this.mTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.mTreeView_AfterSelect);

            mNormalFont = this.mTreeView.Font;
            mBoldFont = new System.Drawing.Font(this.mTreeView.Font, System.Drawing.FontStyle.Bold);

        }

        /// <summary>
        /// Must run before the control is useful, because the constructor loads no accounts. The
        /// flags are stored before loadAccounts because it reads them. pDisplayValue then selects
        /// pAccountID, where an ID of 0 or below picks &lt;None&gt; or &lt;Guest&gt; when shown.
        /// pEnforced only recolours the list, and pExlSuppliers drops Business-type accounts.
        /// Calling it again reloads both views from the cache.
        /// </summary>
        public void initialise(int pAccountID, bool pDisplayValue, bool pShowInternalAccounts, bool pShowGuest,bool pShowNone,bool pEnforced,bool pExlSuppliers=false)
        {
            
            // if no database then we have no chance
            if (!JalvaVel.SdlDB.Active)
            {
                return;
            }

             mShowNone = pShowNone;
             mShowGuest = pShowGuest; 
            mShowInternal = pShowInternalAccounts;

            loadAccounts(pExlSuppliers);

            if (pDisplayValue)
            {
                changeAccount(pAccountID, "", true);
            }

            if (pEnforced)
            { 
                this.AccountComboBox.BackColor = JalvaVel.FennolioValidateText.BackcolorEnforced ;
            }
        }


		/// <summary>
		/// Rebuilds the tree and the list from JalvaVel.SdlCache.Accounts. Sorting is off while
		/// filling, so a node's index equals the number of top-level nodes added so far, which the
		/// Nodes[lAccountCount] and Nodes[lAccountCount - 1] lookups depend on. Sorting is switched
		/// on at the end so both views show alphabetical order.
		/// </summary>
		private void loadAccounts(bool pExlSuppliers)
		{

			int lAccountCount = 0;
			int lIndex = -1;
			int itmp;
			string lName="";
            bool lFirstTime = true;
            this.AccountComboBox.Sorted = false;
            mTreeView.Sorted = false;
			mTreeView.BeginUpdate();
            mTreeView.Nodes.Clear();

            AccountComboBox.BeginUpdate();
            AccountComboBox.Items.Clear();
            AccountStruct lAcct;
            // Pseudo-entries carry ID -1 and sit at the top level of the tree with no children.
            if (mShowGuest == true)
            {
                lAcct.mAccountName = "<Guest>";
                lAcct.mAccountID = -1;

                mTreeView.Nodes.Add(lAcct.mAccountName);
                mTreeView.Nodes[lAccountCount].Tag = lAcct.mAccountID;

                AccountComboBox.Items.Add(lAcct);

                lAccountCount++;
            }

            if (mShowNone == true)
            {
                lAcct.mAccountName = "<None>";
                lAcct.mAccountID = -1;

                mTreeView.Nodes.Add(lAcct.mAccountName);
                mTreeView.Nodes[lAccountCount].Tag = lAcct.mAccountID;

                AccountComboBox.Items.Add(lAcct);
                // After a reload <None> becomes the default selection; <Guest> does not.
                AccountComboBox.SelectedItem = lAcct;
                lAccountCount++;

            }

            foreach (BelraBex.Structs.AccountsStruct lSarAccounts in  JalvaVel.SdlCache.Accounts)
            {
                // Inactive accounts are never listed; changeAccount still finds them by searching
                // the cache directly.
                if (lSarAccounts.mIsActive)
                {
                    if ((pExlSuppliers) && (lSarAccounts.mAccountTypeID == (int)JalvaVel.Definitions.AccountType.Business))
                    {
                        continue;
                    }

                    // Accounts with a type ID below 2 are not listed.
                    if (lSarAccounts.mAccountTypeID >= 2)
                    {
                        itmp = lSarAccounts.mAccountTypeID;
                        // A header is added each time the type ID differs from the previous listed
                        // account's type, so accounts of one type share a single header only when
                        // the cache returns them next to each other. For example, types 2, 2, 3
                        // give two headers, while 2, 3, 2 give three. The header is added before
                        // the mShowInternal filter, so a type whose accounts are all filtered out
                        // still gets an empty header.
                        if (lIndex != itmp)
                        {
                            lIndex = itmp;
                            // Looks up the header text for the type; lName is not reset, so a type
                            // with no match reuses the text from the previous lookup.
                            foreach (JalvaVel.LordaliaWCF.SdlAccountType lSAT in JalvaVel.SdlCache.LuAccountTypes)
                            {
                                if (lSAT.AccountTypeID  == lSarAccounts.mAccountTypeID)
                                {
                                    lName = lSAT.Name;
                                }
                            }

                            // The 30-character padding affects only the header text, and
                            // mTreeView_AfterSelect trims it away. The Tag of -1 is what makes
                            // that handler ignore a click on a header.
                            mTreeView.Nodes.Add(lName.PadRight(30, ' '));
                            mTreeView.Nodes[lAccountCount].Tag = -1;
                            mTreeView.Nodes[lAccountCount].NodeFont = mBoldFont;
                            lAccountCount++;
                            lFirstTime = true;

                        }

                        if (mShowInternal == true)
                        {
                            lAcct.mAccountName = lSarAccounts.mName;
                            lAcct.mAccountID = lSarAccounts.mAccountID;

                            // lAccountCount - 1 is the header just added for this type, because a
                            // header is created before the first listed account of each run.
                            mTreeView.Nodes[lAccountCount - 1].Nodes.Add(lAcct.mAccountName);
                            mTreeView.Nodes[lAccountCount - 1].Nodes[mTreeView.Nodes[lAccountCount - 1].Nodes.Count - 1].Tag = lAcct.mAccountID;
                            mTreeView.Nodes[lAccountCount - 1].Nodes[mTreeView.Nodes[lAccountCount - 1].Nodes.Count - 1].NodeFont = mNormalFont;

                            AccountComboBox.Items.Add(lAcct);
                        }
                       	else if(lSarAccounts.mAccountTypeID != (int)JalvaVel.Definitions.AccountType.Client && lSarAccounts.mAccountTypeID != (int)JalvaVel.Definitions.AccountType.GuestCharge)
                        {
                            lAcct.mAccountName = lSarAccounts.mName;
                            lAcct.mAccountID = lSarAccounts.mAccountID;

                            mTreeView.Nodes[lAccountCount - 1].Nodes.Add(lAcct.mAccountName);
                            mTreeView.Nodes[lAccountCount - 1].Nodes[mTreeView.Nodes[lAccountCount - 1].Nodes.Count - 1].Tag = lAcct.mAccountID;
                            mTreeView.Nodes[lAccountCount - 1].Nodes[mTreeView.Nodes[lAccountCount - 1].Nodes.Count - 1].NodeFont = mNormalFont;

                            AccountComboBox.Items.Add(lAcct);
                        }

                       
                        if (lFirstTime == true)
                        {
                            lFirstTime = false;
                        }
                    }
                }
            }

            AccountComboBox.EndUpdate();

            mTreeView.EndUpdate();

            // Turning Sorted on reorders the existing items, so the index lookups above are valid
            // only during the fill.
            AccountComboBox.Sorted = true;
            mTreeView.Sorted = true;

		}

		#endregion

		#region Dispose

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#endregion

		#region Desinger code

        /// <summary>
        /// Opens and closes mTreeView; AccountEnabled switches it on and off.
        /// </summary>
        private System.Windows.Forms.Button DropDownButton;
        /// <summary>
        /// Public so callers can reach the list directly. loadAccounts fills it with AccountStruct
        /// values only, and getSelected and the handlers cast items back to that type.
        /// </summary>
        public  System.Windows.Forms.ComboBox AccountComboBox;
		private System.ComponentModel.Container components = null;
       
       
        /// <summary>
        /// Places the 15-pixel button at the left and the list from x 14 to the right edge,
        /// anchored so only the list stretches. The DropDownList style lets the user choose
        /// existing items but not type text.
        /// </summary>
        private void InitializeComponent()
        {
            this.DropDownButton = new System.Windows.Forms.Button();
            this.AccountComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // DropDownButton
            // 
            this.DropDownButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DropDownButton.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.DropDownButton.Location = new System.Drawing.Point(0, 0);
            this.DropDownButton.Name = "DropDownButton";
            this.DropDownButton.Size = new System.Drawing.Size(15, 20);
            this.DropDownButton.TabIndex = 0;
            this.DropDownButton.TabStop = false;
            this.DropDownButton.Text = "o";
            this.DropDownButton.Click += new System.EventHandler(this.DropDownButton_Click);
            // 
            // AccountComboBox
            // 
            this.AccountComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AccountComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AccountComboBox.Location = new System.Drawing.Point(14, 0);
            this.AccountComboBox.Name = "AccountComboBox";
            this.AccountComboBox.Size = new System.Drawing.Size(181, 21);
            this.AccountComboBox.Sorted = true;
            this.AccountComboBox.TabIndex = 1;
            this.AccountComboBox.DropDown += new System.EventHandler(this.AccountComboBox_DropDown);
            this.AccountComboBox.SelectedIndexChanged += new System.EventHandler(this.AccountComboBox_SelectedIndexChanged);
            this.AccountComboBox.SelectionChangeCommitted += new System.EventHandler(this.AccountComboBox_SelectionChangeCommitted);
            // 
            // FennolioAccounts
            // 
            this.Controls.Add(this.AccountComboBox);
            this.Controls.Add(this.DropDownButton);
            this.Name = "FennolioAccounts";
            this.Size = new System.Drawing.Size(195, 25);
            this.Load += new System.EventHandler(this.FennolioAccounts_Load);
            this.ResumeLayout(false);

        }
        #endregion

		#region Methods 

		/// <summary>
		/// Selects by name. A blank or whitespace name picks &lt;None&gt; or &lt;Guest&gt;;
		/// otherwise it picks the first listed account whose trimmed name matches, and failing that
		/// an inactive cached account of that name.
		/// </summary>
		public void changeAccount(string pAccountName)
		{
			changeAccount(-1,pAccountName,false);			
		}

		/// <summary>
		/// Selects by ID; an ID of 0 or below picks &lt;None&gt; or &lt;Guest&gt; when one is
		/// shown.
		/// </summary>
		public void changeAccount(int pAccountID)
		{
			changeAccount(pAccountID ,"",true);
		}

		/// <summary>
		/// Clears only the list's selection; the cached ID and name keep their values until
		/// AccountID, AccountName or a pick refreshes them.
		/// </summary>
		public void deselectAccount()
		{
			AccountComboBox.SelectedItem  = null;			
		}

        /// <summary>
        /// Shared body of both public changeAccount overloads; pID chooses whether pAccountID or
        /// pAccountName is matched. It clears the selection first, then tries in order the
        /// pseudo-entries, the loaded list items and finally inactive accounts in the cache,
        /// stopping at the first hit. It never raises mChangedFunc. If nothing matches, the
        /// selection stays empty and the cached fields keep their earlier values.
        /// </summary>
        private void changeAccount(int pAccountID, string pAccountName, bool pID)
        {
            bool lSelected = false;
         
            // if no database then we have no chance
            if (!JalvaVel.SdlDB.Active)
            {
                return;
            }

            AccountComboBox.SelectedItem  = null;

            AccountStruct lAcct;

            if (pID == true)
            {
                // Example: changeAccount(0) with both pseudo-entries shown selects <None>, which
                // wins over <Guest>. Choosing a pseudo-entry here leaves mAccountID and
                // mAccountName unchanged.
                if (pAccountID <= 0)
                {
                    if (mShowNone == true)
                    {
                        lAcct.mAccountName = "<None>";
                        lAcct.mAccountID = -1;
                        AccountComboBox.SelectedItem = lAcct;
                        lSelected = true;
                    }
                    else if (mShowGuest == true)
                    {
                        lAcct.mAccountName = "<Guest>";
                        lAcct.mAccountID = -1;
                        AccountComboBox.SelectedItem = lAcct;
                        lSelected = true;
                    }
                }
            }
            else
            {
                if (pAccountName.Trim() == "")
                {
                    if (mShowNone == true)
                    {
                        lAcct.mAccountName = "<None>";
                        lAcct.mAccountID = -1;
                        AccountComboBox.SelectedItem = lAcct;
                        lSelected = true;
                    }
                    else if (mShowGuest == true)
                    {
                        lAcct.mAccountName = "<Guest>";
                        lAcct.mAccountID = -1;
                        AccountComboBox.SelectedItem = lAcct;
                        lSelected = true;
                    }
                }
            }

            // Example: pAccountID 42 matches the list item whose mAccountID is 42. Name matching
            // trims both sides, so "Bar " finds "Bar".
            if (lSelected == false)
            {
                for (int lt = 0; lt < AccountComboBox.Items.Count; lt++)
                {
                    lAcct = (AccountStruct)AccountComboBox.Items[lt];
                    if (pID)
                    {
                        if (pAccountID == lAcct.mAccountID)
                        {
                            AccountComboBox.SelectedItem = lAcct;
                            mAccountID = lAcct.mAccountID;
                            mAccountName = lAcct.mAccountName.Trim();
                            lSelected = true;
                            break;
                        }
                    }
                    else
                    {
                        if (pAccountName.Trim() == lAcct.mAccountName.Trim())
                        {
                            AccountComboBox.SelectedItem = lAcct;
                            mAccountID = lAcct.mAccountID;
                            mAccountName = lAcct.mAccountName.Trim();
                            lSelected = true;
                            break;
                        }
                    }
                }
            }


            // Inactive accounts are never in the list, so they are found only here. The cached
            // fields take the cache values, and the list is given a value built from them.
            if (lSelected == false)
            {
                foreach (BelraBex.Structs.AccountsStruct lSarAccounts in JalvaVel.SdlCache.Accounts)
                {
                    if(!lSarAccounts.mIsActive)
                    {
                        if (pID)
                        {
                            if (pAccountID == lSarAccounts.mAccountID)
                            {
                                mAccountID = lSarAccounts.mAccountID;
                                mAccountName = lSarAccounts.mName;
                                lAcct.mAccountName = lSarAccounts.mName.Trim();
                                lAcct.mAccountID = lSarAccounts.mAccountID;
                                AccountComboBox.SelectedItem = lAcct;
                                return;
                            }
                        }
                        else
                        {
                            if (pAccountName.Trim() == lSarAccounts.mName.Trim())
                            {
                                mAccountID = lSarAccounts.mAccountID;
                                mAccountName = lSarAccounts.mName;
                                lAcct.mAccountName = lSarAccounts.mName.Trim();
                                lAcct.mAccountID = lSarAccounts.mAccountID;
                                AccountComboBox.SelectedItem = lAcct;
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the list's current selection into mAccountID and mAccountName, which is how
        /// AccountID and AccountName stay current. Any entry with an ID of 0 or below, such as
        /// &lt;Guest&gt; or &lt;None&gt;, reports an empty name. No selection reports -1 and an
        /// empty name.
        /// </summary>
        private void getSelected()
        {
            // if no database then we have no chance
            if (!JalvaVel.SdlDB.Active)
            {
                return;
            }

            if (AccountComboBox.SelectedItem != null)
            {
                AccountStruct lAcct;

                lAcct = (AccountStruct)AccountComboBox.SelectedItem;
                mAccountID = lAcct.mAccountID;

                if (mAccountID <= 0)
                {
                    mAccountName = "";
                    return;
                }

                mAccountName = lAcct.mAccountName;
            }
            else
            {
                mAccountID = -1;
                mAccountName = "";
            }

        }

        /// <summary>
        /// Returns the cached value as last set, without re-reading the list. After a tree pick of
        /// &lt;Guest&gt; this returns "&lt;Guest&gt;", whereas AccountName would return an empty
        /// string.
        /// </summary>
        public string getSelectedName()
        {
            return mAccountName;
        }

        public int getSelectedID()
        {
            return mAccountID;
        }


        /// <summary>
        /// Pops mTreeView into this control's parent, using the parent's coordinates, or takes it
        /// out again; this needs a parent. The tree opens below the control and flips above it when
        /// it would pass the parent's bottom. It is then held at a top edge of 0, and it is
        /// right-aligned with the control when it would pass the parent's right edge. Example: with
        /// the control's top at 300 and bottom at 325 in a 400-high parent, 325 + 200 &gt; 400, so
        /// the tree moves to top 100.
        /// </summary>
        private void showTreeview(bool show)
        {
            if (mTreeView == null)
            {
                return;
            }

            if (show)
            {
                // Focusing the tree and clearing its selection could raise AfterSelect, which must
                // not count as a pick.
                this.mIgnoreEvents = true;

                this.Parent.Controls.Add(this.mTreeView);
                mTreeView.Top = this.Bottom;
                mTreeView.Left = this.Left;
                if (mTreeView.Bottom > this.Parent.Height)
                {
                    mTreeView.Top = this.Top - mTreeView.Height;
                }
                if (mTreeView.Top < 0)
                {
                    mTreeView.Top = 0;
                }
                if (mTreeView.Right > this.Parent.Width)
                {
                    mTreeView.Left = this.Right - mTreeView.Width;
                }
                mTreeView.Anchor = System.Windows.Forms.AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                mTreeView.BringToFront();
                mTreeView.Show();
                this.mTreeVisible = true;
                mTreeView.Select();
                // No node starts selected, so the first click on any node, including the account
                // already chosen, changes the selection and raises AfterSelect.
                mTreeView.SelectedNode = null;
                this.mIgnoreEvents = false;
            }
            else
            {
                // Hiding removes the tree from the parent rather than hiding it, so the next show
                // adds it again.
                if (this.mTreeVisible)
                {
                    if (this.Parent.Controls.Contains(mTreeView))
                    {
                        this.mTreeVisible = false;
                        this.Parent.Controls.Remove(this.mTreeView);
                    }
                }
            }
        }

		#endregion
	

		#region OnClick events

		/// <summary>
		/// Toggles the tree; while it is shown, the button closes it.
		/// </summary>
		private void DropDownButton_Click(object sender, System.EventArgs e)
		{
			if (!mTreeVisible)
			{
				showTreeview(true);
                mAllowEvent = true;
			}
			else
			{
				showTreeview(false);
			}
		}


        private void mTreeView_MouseLeave(object sender, System.EventArgs e)
        {
            showTreeview(false);
        }

	
		#endregion
			
		#region TreeAndList events

        /// <summary>
        /// Treats a tree selection as a pick. A header node has Tag -1 and text that is neither
        /// pseudo-entry name, so it returns early and leaves the tree open, but only after
        /// overwriting mAccountID with -1 and mAccountName with the header text. Otherwise the tree
        /// closes, the list moves to the matching item with events suppressed, and mChangedFunc
        /// receives the ID. mAccountName keeps the trimmed node text, so &lt;Guest&gt; and
        /// &lt;None&gt; keep their names here.
        /// </summary>
        private void mTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // if no database then we have no chance
            if (!JalvaVel.SdlDB.Active)
            {
                return;
            }

            if (mIgnoreEvents == true)
            {
                return;
            }

            if (mTreeView.SelectedNode == null)
            {
                return;
            }

            // The cast works because loadAccounts gives every node it adds an int Tag.
            mAccountID = (int)mTreeView.SelectedNode.Tag;
            mAccountName = mTreeView.SelectedNode.Text.Trim();

            if (mAccountName != "<Guest>" && mAccountName != "<None>")
            {
                if (mAccountID <= 0)
                {
                    return;
                }
            }

            showTreeview(false);

            AccountStruct lAcct;

            // e.Node.Text is the untrimmed account name, which matches the list item's name, so
            // value equality finds the item.
            lAcct.mAccountName = e.Node.Text;
            lAcct.mAccountID = mAccountID;

            mIgnoreEvents = true;
            AccountComboBox.SelectedItem  = lAcct;
            mIgnoreEvents = false;

            if (mChangedFunc != null)
            {
                mChangedFunc(mAccountID);
            }
        }
	

		#endregion

		/// <summary>
		/// Opening the list also sets mAllowEvent, as DropDownButton_Click does.
		/// </summary>
		private void AccountComboBox_DropDown(object sender, System.EventArgs e)
		{
            mAllowEvent = true;
        }

        private void AccountComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Treats a user choice in the list as a pick: it caches the item's ID and name and raises
        /// mChangedFunc. SelectionChangeCommitted comes only from user action, so changeAccount's
        /// programmatic selections do not reach here.
        /// </summary>
        private void AccountComboBox_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            // if no database then we have no chance
            if (!JalvaVel.SdlDB.Active)
            {
                return;
            }

            if (mIgnoreEvents == true)
            {
                return;
            }

            if (AccountComboBox.SelectedItem == null)
            {
                return;
            }

            AccountStruct lAcct;

            lAcct = (AccountStruct)AccountComboBox.SelectedItem;
            mAccountID = lAcct.mAccountID;
            mAccountName = lAcct.mAccountName;

            // Pseudo-entries pass with ID -1; any other item needs a positive ID to raise the
            // event.
            if (mAccountName != "<Guest>" && mAccountName != "<None>")
            {
                if (mAccountID <= 0)
                {
                    return;
                }
            }

            if (mChangedFunc != null)
            {
                mChangedFunc(mAccountID);
            }

        }


		#region Accessors

		/// <summary>
		/// Re-reads the list through getSelected before returning, so the result reflects the
		/// list's current selection rather than the last cached pick.
		/// </summary>
		public int AccountID
		{
			get
			{
				if(AccountComboBox!=null)
					getSelected();
				
				return mAccountID; 
			}
		}

        public string AccountName
		{
			get
			{
				if (AccountComboBox != null)
					getSelected();
				
 
				return mAccountName; 
			}
		}

        /// <summary>
        /// Affects only DropDownButton; the list itself stays usable.
        /// </summary>
        public bool AccountEnabled
		{
			get
			{
				return mAccountEnabled;
			}
			set
			{
				mAccountEnabled = value;
				if (DropDownButton != null)
				{
					DropDownButton.Enabled = mAccountEnabled;
				}
			}
		}

        #endregion

        private void FennolioAccounts_Load(object sender, EventArgs e)
        {

        }

        public bool NewAdded
        {
            get
            {
                return mNewAdded;
            }
            set
            {
                mNewAdded = value;
            }
        }

        public bool AllowEvent
        {
            get
            {
                return mAllowEvent;
            }

            set
            {
                mAllowEvent = value;
            }
        }
    }


}
