/*
 * User administration on the alcAMUsers table. UsersFrm lists the users in a grid, opens
 * UserInfoFrm to add or edit one, and deletes the focused one after confirmation. Both forms read
 * and write through the host services' LoadUsers and ExecScript, with SQL built in the form. The
 * list is reloaded after an edit closed with OK and after a delete, so it shows the table's
 * current rows. UserInfoFrm checks the entries, writes an insert or an update, and closes only
 * after that write has run.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraGrid.Views.Grid;

using ILVSLib;
using RsrcMngr;
using static ObroRel.Utilities.exnServices;

namespace ObroRel.Main
{
    // The users of the database: each is edited in UserInfoFrm
    public class UsersFrm : TablesFrm
    {
        private const string UsersSql = "Select UserGID, UserId, UserName, UserIsAdmin From alcAMUsers";
        private GridView xgvUsers;

        public UsersFrm() : base(Guid.Empty, true)
        {
            Name = "UsersFrm";
            Text = ResourceMngr.GetStrRsrc("Users");
            xgvUsers = AddGrid("Users", ExnAppServices.InstanceServices.AppMngmntHostServices.LoadUsers("alcAMUsers", UsersSql), false);
            // Double click and Edit pass the focused row's id, or null when no row is focused,
            // which EditUser ignores. New passes an empty id, which UserInfoFrm treats as a new
            // user.
            xgvUsers.DoubleClick += (s, e) => EditUser(FocusedUser());
            AddButton("New", (s, e) => EditUser(""));
            AddButton("Edit", (s, e) => EditUser(FocusedUser()));
            AddButton("Delete", bbiDelete_Click);
        }

        private string FocusedUser()
        {
            DataRow row = xgvUsers.GetFocusedDataRow();
            // UserGID comes back as text; null means that no row is focused.
            return row == null ? null : row["UserGID"].ToString();
        }

        private void EditUser(string userGID)
        {
            if (userGID == null)
                return;
            using (UserInfoFrm f = new UserInfoFrm(userGID))
                if (f.ShowDialog(this) == DialogResult.OK)
                    RefreshUsers();
        }

        private void bbiDelete_Click(object sender, EventArgs e)
        {
            string userGID = FocusedUser();
            // The user whose id equals ilLIB.AppFlags.UserGID cannot be deleted here; the click
            // does nothing.
            if (userGID == null || userGID == ilLIB.AppFlags.UserGID)
                return;
            if (MessageBox.Show(ResourceMngr.GetStrRsrc("DeleteRecord"), ResourceMngr.GetStrRsrc("ConfirmDelete"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // The id is parsed into a Guid before it goes into the SQL, so text that is not a Guid
            // throws here and the statement never runs.
            ExnAppServices.InstanceServices.AppMngmntHostServices.ExecScript(string.Format("Delete From alcAMUsers Where UserGID = '{0}'", new Guid(userGID)));
            RefreshUsers();
        }

        private void RefreshUsers()
        {
            ilUIUtils.AssignDataSource(xgvUsers.GridControl, ExnAppServices.InstanceServices.AppMngmntHostServices.LoadUsers("alcAMUsers", UsersSql));
        }
    }

    // A user's id, name, password and rights; a new user when no user is given
    public class UserInfoFrm : ilFormDialog
    {
        private Guid m_UserGID;
        private bool m_IsNew;
        private TextBox teUserId, teUserName, tePassword, tePassword2;
        private CheckBox ceIsAdmin;

        public UserInfoFrm(string userGID)
        {
            Name = "UserInfoFrm";
            Text = ResourceMngr.GetStrRsrc("User");
            ClientSize = new Size(360, 200);
            // An empty id or Guid.Empty means a new user, which gets a fresh Guid now; the insert
            // later uses that Guid as its key.
            m_IsNew = string.IsNullOrEmpty(userGID) || new Guid(userGID) == Guid.Empty;
            m_UserGID = m_IsNew ? Guid.NewGuid() : new Guid(userGID);

            teUserId = AddText("UserId", 12, false);
            teUserName = AddText("UserName", 40, false);
            tePassword = AddText("Password", 68, true);
            tePassword2 = AddText("ConfirmPassword", 96, true);
            // Only an administrator can change the administrator flag; for other users the box
            // shows the flag but is disabled.
            ceIsAdmin = new CheckBox { Name = "ceIsAdmin", Text = ResourceMngr.GetStrRsrc("Administrator"), Location = new Point(130, 124), AutoSize = true, Enabled = ilLIB.AppFlags.UserIsAdmin };
            Controls.Add(ceIsAdmin);

            if (!m_IsNew)
            {
                DataTable user = ExnAppServices.InstanceServices.AppMngmntHostServices.LoadUsers("User",
                    string.Format("Select * From alcAMUsers Where UserGID = '{0}'", m_UserGID));
                // When the id matches no row, the fields stay empty.
                if (user.Rows.Count == 1)
                {
                    teUserId.Text = user.Rows[0]["UserId"].ToString();
                    teUserName.Text = user.Rows[0]["UserName"].ToString();
                    ceIsAdmin.Checked = ilLIB.ToInt(user.Rows[0]["UserIsAdmin"], 0) != 0;
                }
            }

            // With DialogResult None, OK no longer closes the form by itself. btnOk_Click sets OK
            // only after the checks pass and the SQL has run, so a failed check leaves the dialog
            // open.
            btnOk.DialogResult = DialogResult.None;
            btnOk.Click += btnOk_Click;
            AdjustStandardButtonsPositions(true, true);
        }

        private TextBox AddText(string caption, int top, bool password)
        {
            // Label and box share a row; the label sits 3 pixels lower to line up with the box's
            // text, and every box starts at x 130.
            TextBox tb = new TextBox { Name = "te" + caption, Location = new Point(130, top), Width = 210, UseSystemPasswordChar = password };
            Controls.Add(new Label { Text = ResourceMngr.GetStrRsrc(caption), Location = new Point(12, top + 3), AutoSize = true });
            Controls.Add(tb);
            return tb;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string userId = teUserId.Text.Trim();
            if (userId == "")
            {
                ilLIB.MsgBoxRsrc("EmptyCode", false);
                return;
            }
            // The two password boxes must match. A new user needs a password, while an edited user
            // may leave both empty to keep the stored one.
            if (tePassword.Text != tePassword2.Text || (m_IsNew && tePassword.Text == ""))
            {
                ilLIB.MsgBoxRsrc("WrongUserData", false);
                return;
            }

            // Placeholders: {0} the Guid, {1} the user id, {2} the name, {3} 1 or 0 for
            // administrator, {4} the encrypted password. In an update with an empty password, {4}
            // is left out of the format, so the stored password stays. Single quotes in the id and
            // name are doubled to stay inside the N'...' literals, so a'b becomes a''b.
            string sql = m_IsNew ?
                "Insert Into alcAMUsers (UserGID, UserId, UserName, UserIsAdmin, UserIsLogged, Password) Values ('{0}', N'{1}', N'{2}', {3}, 0, '{4}')" :
                "Update alcAMUsers Set UserId = N'{1}', UserName = N'{2}', UserIsAdmin = {3}" + (tePassword.Text == "" ? "" : ", Password = '{4}'") + " Where UserGID = '{0}'";
            ExnAppServices.InstanceServices.AppMngmntHostServices.ExecScript(string.Format(sql, m_UserGID, userId.Replace("'", "''"),
                teUserName.Text.Trim().Replace("'", "''"), ceIsAdmin.Checked ? 1 : 0, ilLIB.EncryptPassword(tePassword.Text)));
            DialogResult = DialogResult.OK;
        }
    }
}
