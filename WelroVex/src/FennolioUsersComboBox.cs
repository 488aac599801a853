using System;
using System.Linq;
using System.Windows.Forms;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;

    /// <summary>
    /// A drop-down of the venue's active users (or, after initialiseUserGroups, of its employee groups) for
    /// choosing who a note, task or gratuity belongs to. The first item may be the "no user" entry with id -1,
    /// shown with NoUserSelectedText ("Every One", "None").
    /// </summary>
    public class FennolioUsersComboBox : UserControl
    {
        /// <summary>One entry: a user (userID, accountID -1), an account (userID -1) or, with groups shown, a group id in userID.</summary>
        public struct UserStruct
        {
            public int userID;
            public string name;
            public int accountID;

            public override string ToString()
            {
                return name;
            }
        }

        public ComboBox comboBoxUsers;

        /// <summary>The text of the entry with id -1.</summary>
        public string NoUserSelectedText { get; set; } = "";

        /// <summary>True when the list holds users, false when it holds employee groups.</summary>
        public bool UsersDisplayed { get; private set; } = true;

        public FennolioUsersComboBox()
        {
            comboBoxUsers = new ComboBox();
            comboBoxUsers.Dock = DockStyle.Fill;
            comboBoxUsers.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxUsers.Name = "comboBoxUsers";
            Controls.Add(comboBoxUsers);
            Size = new System.Drawing.Size(172, 21);
        }

        public void initialise(bool pShowNoUser)
        {
            initialise(-1, pShowNoUser);
        }

        /// <summary>Lists the active users (after the "no user" entry when asked) and selects pUserID, else the first entry.</summary>
        public void initialise(int pUserID, bool pShowNoUser)
        {
            UsersDisplayed = true;
            comboBoxUsers.BeginUpdate();
            comboBoxUsers.Items.Clear();
            if (pShowNoUser)
                comboBoxUsers.Items.Add(new UserStruct { userID = -1, name = NoUserSelectedText, accountID = -1 });
            if (SdlCache.Users != null)
            {
                foreach (SdlUser lUser in SdlCache.Users.Where(U => U.IsActive))
                    comboBoxUsers.Items.Add(new UserStruct { userID = lUser.UserID, name = SdlCache.DisplayName(lUser.UserID), accountID = -1 });
            }
            comboBoxUsers.EndUpdate();
            select(pUserID);
        }

        /// <summary>Lists the active employee groups (after the "no user" entry) and selects pGroupID.</summary>
        public void initialiseUserGroups(int pGroupID)
        {
            UsersDisplayed = false;
            comboBoxUsers.BeginUpdate();
            comboBoxUsers.Items.Clear();
            comboBoxUsers.Items.Add(new UserStruct { userID = -1, name = NoUserSelectedText, accountID = -1 });
            foreach (SdlEmployeeGroup lGroup in SdlDB.DBServer.LoadAllEmployeeGroups(true))
                comboBoxUsers.Items.Add(new UserStruct { userID = lGroup.EmployeeGroupID, name = lGroup.EmployeeGroupName, accountID = -1 });
            comboBoxUsers.EndUpdate();
            select(pGroupID);
        }

        private void select(int pID)
        {
            for (int i = 0; i < comboBoxUsers.Items.Count; i++)
            {
                if (((UserStruct)comboBoxUsers.Items[i]).userID == pID)
                {
                    comboBoxUsers.SelectedIndex = i;
                    return;
                }
            }
            if (comboBoxUsers.Items.Count > 0)
                comboBoxUsers.SelectedIndex = 0;
        }
    }
}
