/*
 * A ribbon main form that talks to a server through ExnIPC messages. It sends its caption whenever
 * the caption is set and asks for its tree view node to be closed when the form closes. It also
 * reacts to two message types from the server.
 */
using System;
using System.Windows.Forms;

using ObroRel.InterfacesToApps;
using ObroRel.Project;

namespace ObroRel.Main.Ribbon
{
    /// <summary>
    /// Ribbon form run as the client of a server frame (hosted mode): tells the server its caption and closing
    /// </summary>
    public class ExnMainRBChildFrm : ExnMainRBFrm
    {
        public ExnMainRBChildFrm(Guid operationId, ProjectUISpec uiSpec)
            : base(operationId, uiSpec)
        {
            FormClosing += (s, e) => AppSpec.ExnServiceSendMessage(ExnIPC.tExnMsgType.tprxCloseTreeViewNode, null);
        }

        public override void SetFormCaption(string caption)
        {
            base.SetFormCaption(caption);
            // Sends this.Text as the base call left it, not the caption argument.
            AppSpec.ExnServiceSendMessage(ExnIPC.tExnMsgType.tprxShowInTreeView, this.Text);
        }

        public override void HandleClientMessage(int msgId, string message)
        {
            switch ((ExnIPC.tExnMsgType)msgId)
            {
                case ExnIPC.tExnMsgType.tprxSelFromSServerTreeView:
                    // The application exits only if ClosingProjectForm(true) returns true; other
                    // message ids fall through the switch and are ignored.
                    if (MainFrmOperations.MainFrmOps.ClosingProjectForm(true))
                        Application.Exit();
                    break;
                case ExnIPC.tExnMsgType.tprxClientDockedInServerFrame_Act:
                    MainFrmOperations.MainFrmOps.MainFrmSpecialOperations.OnClientDocked(message);
                    break;
            }
        }
    }
}
