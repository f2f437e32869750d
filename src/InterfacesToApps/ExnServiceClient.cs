/*
 * Opens a duplex named-pipe channel to the service and connects at once. ExnServiceCallBack is
 * registered to receive the messages the service sends back. Instances come only from the factory,
 * which returns null on any failure and shows the error unless Debug is set.
 */
using System;
using ILVSLib;
using ExnIPC;
using System.ServiceModel;
using System.ServiceModel.Channels;


namespace ObroRel.InterfacesToApps
{
    public class ExnServiceClient
    {
        public static bool Debug = false;


        public static ExnServiceClient CreateExnServiceClient()
        {
            try
            {
                return new ExnServiceClient();
            }
            catch (Exception ex) 
            {
                if (!Debug) ilLIB.MsgBox("CreateExnServiceClient error : " + ex.Message);
            }

            return null;
        }



        public IExnService ExnService { get; set; }


        private ExnServiceClient()
        {
            ExnServiceCallBack callback = new ExnServiceCallBack();
            InstanceContext context = new InstanceContext(callback);
            Binding b = new NetNamedPipeBinding();
            DuplexChannelFactory<IExnService> wcf = new DuplexChannelFactory<IExnService>(context, b, new EndpointAddress(ExnIPCUtil.ExnServiceBaseAddress + "/" + ExnIPCUtil.ExnServiceEndPointAddress));
            ExnService = wcf.CreateChannel();
            // Connect runs inside the constructor, so an unreachable service throws here and the
            // factory catches it.
            ExnService.Connect();
        }
    }
}
