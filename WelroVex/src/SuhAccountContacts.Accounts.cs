using System;
using System.Linq;
using System.Windows.Forms;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;

    // The account picker the booking, note, purchase-order and goods-received forms open: the list first shows the
    // accounts (all active ones, or the suppliers and the venue's own account); choosing one (AccountID) lists its
    // contacts, of which one may be chosen (ContactID) -- an account without contacts closes the dialog at once.
    public partial class SuhAccountContacts
    {
        public enum AccountTypes
        {
            All,
            SupplierAndVenue
        }

        private bool mPickAccount = false;
        private int mAccountID = -1;

        /// <summary>-1 until an account is chosen.</summary>
        public int AccountID
        {
            get { return mAccountID; }
        }

        public SuhAccountContacts() : this(AccountTypes.All)
        {
        }

        public SuhAccountContacts(AccountTypes pAccountTypes)
        {
            InitializeComponent();
            mPickAccount = true;
            listAccounts(pAccountTypes);
        }

        private void listAccounts(AccountTypes pAccountTypes)
        {
            ContactListView.BeginUpdate();
            ContactListView.Items.Clear();
            foreach (AccountsStruct lAccount in SdlCache.Accounts.Where(A => A.mIsActive))
            {
                if (pAccountTypes == AccountTypes.SupplierAndVenue && lAccount.mAccountTypeID != (int)AccountTypeConsts.Supplier
                    && lAccount.mAccountID != SdlCache.ActiveVenueAccountID)
                    continue;
                ContactListView.Items.Add(new ListViewItem(lAccount.mName) { Tag = lAccount.mAccountID });
            }
            ContactListView.EndUpdate();
            ContactListView.Sort();
            SelectButton.Enabled = ContactListView.SelectedItems.Count > 0;
        }

        /// <summary>While accounts are listed: takes the selected account and lists its contacts (true: handled).</summary>
        private bool pickAccount()
        {
            if (!mPickAccount)
                return false;
            mAccountID = getContactListViewContactID();
            if (mAccountID <= 0)
                return true;
            mPickAccount = false;
            searchContacts(mAccountID);
            if (ContactListView.Items.Count == 0)
                Close();
            return true;
        }
    }
}
