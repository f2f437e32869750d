/*
 * Adjusts the main form to run under a host window. When TryToDock is 1, it skips its own form
 * setup and waits for the host to report whether it docked the window. It sends the window handle
 * with message 5. Once docked, the form drops its border, sends its title with message 7, and asks
 * the host to exit with message 9 instead of ending the application.
 */
using System.Windows.Forms;
using ILVSLib;

using ObroRel;
using ObroRel.InterfacesToApps;
using ObroRel.Project;



namespace ObroRel.Main.Classic
{
    public class MainChildFrmSpecialOperations : MainFrmSpecialOperations
    {

        private Form m_MainChildFrm { get { return m_MainFrmOps.MainFrm as Form; } }

        private bool m_TryToDock
        {
            get { return ilLIB.ReadToken("TryToDock", AppSpec.Intfc.Param, ";") == "1"; }
        }

        private bool m_ClientDocked = false;


        public MainChildFrmSpecialOperations(MainFrmOperations mainFrmOps) : base(mainFrmOps)
        {
        }



        protected override void SetupForm()
        {
            if (!m_TryToDock) base.SetupForm();
            // The handle is sent as a decimal Int32 string, whether or not docking was requested.
            AppSpec.ExnServiceSendMessage(5, m_MainChildFrm.Handle.ToInt32().ToString());
        }


        protected override void CloseExnMainFrm(bool saveLayout)
        {
            AppSpec.Intfc.CloseApp(null);
            // The layout is saved only when undocked, whatever value the caller passed.
            base.CloseExnMainFrm(!m_ClientDocked);
        }


        public override void ExitApp()
        {
            // Stops if closing the project is cancelled.
            if (!m_MainFrmOps.OnProjectClosing()) return;

            if (!m_ClientDocked) Application.Exit();
            else AppSpec.ExnServiceSendMessage(9, null);
        }


        public override void OnClientDocked(string message)
        {
            // Only "1" counts as docked; any other reply runs the normal form setup that was
            // skipped earlier.
            m_ClientDocked = message == "1";

            if (!m_ClientDocked) base.SetupForm(); 
            else { m_MainChildFrm.FormBorderStyle = FormBorderStyle.None; AppSpec.ExnServiceSendMessage(7, m_MainChildFrm.Text); }

        }

        public override void HostFrmSizeChanged(string message)
        {
            // A minimized host, a missing document container or no open project leaves the width
            // unchanged.
            if (string.Compare(message, FormWindowState.Minimized.ToString(), true) == 0) return;
            if (m_MainFrmOps.DocsContainer == null) return;
            if (m_MainFrmOps.Proj == null) return;

            m_MainFrmOps.Proj.UIController.SetContainerWidth();
        }
    }
}
