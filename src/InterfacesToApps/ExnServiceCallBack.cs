/*
 * Passes each callback message id and text from the service unchanged to the main form.
 */
using  ILVSLib;
using ExnIPC;


namespace ObroRel.InterfacesToApps
{
    public class ExnServiceCallBack : IExnCallBackService
    {
        public void SendCallbackMessage(int msgId, string message)
        {
            ilLIB.MainFrmIntfc.HandleClientMessage(msgId, message);
        }
    }
}
