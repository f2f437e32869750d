// Stands in for ExnIPC (the maker's contracts for messages between a client window and its server frame, over WCF
// named pipes). Only the contracts: no host answers here, so connecting fails with WCF's own error.
using System.ServiceModel;

namespace ExnIPC
{
    public enum tExnMsgType
    {
        tprxShowInTreeView = 1,
        tprxSelFromSServerTreeView,
        tprxClientDockedInServerFrame_Act,
        tprxCloseTreeViewNode
    }

    public static class ExnIPCUtil
    {
        public const string ExnServiceBaseAddress = "net.pipe://localhost/ExnService";
        public const string ExnServiceEndPointAddress = "ExnServiceEndPoint";
    }

    public interface IExnCallBackService
    {
        [OperationContract(IsOneWay = true)]
        void SendCallbackMessage(int msgId, string message);
    }

    [ServiceContract(CallbackContract = typeof(IExnCallBackService))]
    public interface IExnService
    {
        [OperationContract]
        void Connect();

        [OperationContract(IsOneWay = true)]
        void SendMessage(int msgId, string message);
    }
}

namespace ExnIPCLib { }
