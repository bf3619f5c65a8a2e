/*
 * Wraps server-discovery calls: GRPCServerFinder passes each call's arguments and method name to
 * the inherited PrepareMethodeToCall, and GRPCServerFinderCallbacker raises OnServerInfoReceived
 * with each ServerInfo handed to SendServerInfo.
 */
using CommonNetCore.CommunicationInterfaces.TCP;
using CommonNetCore.CommunicationInterfaces.UDP;
using NetCoreRPC;
using System;

namespace CoreRemoteController.SRC.Communication.UDP
{
    class GRPCServerFinder : SenderBaseServices, iUDPServer, iTCPServer
    {
        public void GetServerInfo(ServerInfo p_Device)
        {
            base.PrepareMethodeToCall(new object[] { p_Device }, nameof(GetServerInfo));
        }
        public ServerInfo GetServerInfoTCP()
        {
            // The result is cast with as, so a result that is not a ServerInfo comes back as null
            // rather than throwing.
            return base.PrepareMethodeToCall(null, nameof(GetServerInfoTCP)) as ServerInfo;
        }
    }
    class GRPCServerFinderCallbacker : ListenerBaseServices, iUDPClient
    {
        public event Action<ServerInfo> OnServerInfoReceived;

        public void SendServerInfo(ServerInfo p_ServerInfo)
        {
            OnServerInfoReceived?.Invoke(p_ServerInfo);
        }

    }
}
