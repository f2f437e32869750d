/*
 * Checks a user id and password against the stored users and, when exactly one user matches, logs
 * that user in through the host services. DoLogin calls GetUser for the lookup and turns each
 * failure into a message box and an empty string, so callers test the result against "".
 */
using System;
using System.Windows.Forms;

using HostServices;
using static ObroRel.Utilities.exnServices;

namespace ObroRel
{
    public static class Login
    {
        private static string GetUser(string aUserId, string aPassword)
        {
            string where = "";
            string userId = aUserId?.Replace("'", "''");
            where = String.Format("Select * From alcAMUsers Where UserId = N'{0}' and Password = '{1}'", userId, ILVSLib.ilLIB.EncryptPassword(aPassword));
            var uTbl = ExnAppServices.InstanceServices.AppMngmntHostServices.LoadUsers("User", where);
            // Zero or several matching rows both count as no user.
            if (uTbl.Rows.Count == 1)
                return uTbl.Rows[0]["UserGID"].ToString();
            else
                return "";
        }

        public static string DoLogin(string aUserId, string aPassword)
        {
            ExnAppServices.InstanceServices.AppMngmntHostServices.RegisterAdmin();
            string userGID = GetUser(aUserId, aPassword);
            if (userGID == "")
            {
                ILVSLib.ilLIB.MsgBoxRsrc("WrongUserData", false);
                return "";
            }
            else
            {
                try
                {
                    ExnAppServices.InstanceServices.AppMngmntHostServices.UserLogin(userGID, true);
                }
                catch(Exception ex)
                {
                    // A failed login shows the exception text and returns "", just as a wrong
                    // password does.
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
                    return "";
                }
            }
            return userGID;
        }
    }
}
