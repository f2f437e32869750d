/*
 * A modal sign-in dialog. SignIn shows it, and each OK click passes the trimmed user id and the
 * untrimmed password to Login.DoLogin. The form closes with OK only when that returns a non-empty
 * user id, which SignIn then stores in ilLIB.AppFlags.UserGID.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ILVSLib;
using RsrcMngr;
using ObroRel.Main;

namespace ObroRel
{
    /// <summary>
    /// Asks for the user's id and password until Login accepts them or the user cancels
    /// </summary>
    public class SignInFrm : ilFormDialog
    {
        private TextBox teUserId;
        private TextBox tePassword;

        private string m_UserGID = "";

        public SignInFrm()
        {
            Name = "SignInFrm";
            Text = ResourceMngr.GetStrRsrc("SignIn");
            ClientSize = new Size(340, 130);
            teUserId = new TextBox { Name = "teUserId", Location = new Point(110, 12), Width = 210 };
            tePassword = new TextBox { Name = "tePassword", Location = new Point(110, 44), Width = 210, UseSystemPasswordChar = true };
            Controls.Add(new Label { Name = "lcUserId", Text = ResourceMngr.GetStrRsrc("User"), Location = new Point(12, 15), AutoSize = true });
            Controls.Add(new Label { Name = "lcPassword", Text = ResourceMngr.GetStrRsrc("Password"), Location = new Point(12, 47), AutoSize = true });
            Controls.Add(teUserId);
            Controls.Add(tePassword);
            // None keeps the form open after a rejected login so the user can try again.
            btnOk.DialogResult = DialogResult.None;
            btnOk.Click += btnOk_Click;
            AdjustStandardButtonsPositions(true, true);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // An empty result means the login failed; the form stays open and the fields keep what
            // was typed.
            m_UserGID = Login.DoLogin(teUserId.Text.Trim(), tePassword.Text);
            if (m_UserGID != "")
                DialogResult = DialogResult.OK;
        }

        // Signs the user in: true when signed in, false when the user gave up
        public static bool SignIn(IMainFrm mainFrm)
        {
            using (SignInFrm f = new SignInFrm())
            {
                // Cancel or closing the window gives false and leaves AppFlags.UserGID unchanged.
                if (f.ShowDialog(mainFrm as IWin32Window) != DialogResult.OK)
                    return false;
                ilLIB.AppFlags.UserGID = f.m_UserGID;
                return true;
            }
        }
    }
}
