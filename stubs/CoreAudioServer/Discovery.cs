// Stands in for the audio server PC's discovery answerer (a device, not rebuilt here): over NetCoreRPC
// it hears GetServerInfo on the server group (or its own address) over UDP and answers with
// SendServerInfo to the client group or the asking address on ClientPort; over TCP it answers
// GetServerInfoTCP with its ServerInfo.
using System.Net;
using System.Net.Sockets;
using CommonNetCore.CommunicationInterfaces.TCP;
using CommonNetCore.CommunicationInterfaces.UDP;
using NetCoreRPC;

namespace CoreAudioServer
{
    public class DiscoveryListener : ListenerBaseServices, iUDPServer, iTCPServer
    {
        private readonly ServerState m_State;

        public DiscoveryListener(ServerState p_State)
        {
            m_State = p_State;
        }

        public void Start()
        {
            ServerSettings s = m_State.Settings;
            StartListening(IsMulticast(s.MulticastServerIP) ? s.MulticastServerIP : s.Bind, s.ServerPort, ComType.Udp);
            StartListening(s.Bind, s.ServerPort, ComType.Tcp);
        }

        public void GetServerInfo(ServerInfo p_Device)
        {
            IPEndPoint caller = CallerEndPoint!;
            if (!m_State.IsUp) return;
            ServerSettings s = m_State.Settings;
            IPAddress target = IsMulticast(s.MulticastClientIP) ? s.MulticastClientIP : caller.Address;
            var reply = new ClientCallback();
            reply.Connecting(target, s.ClientPort);
            reply.SendServerInfo(m_State.ServerInfo(ReachedAt(caller.Address)));
        }

        public ServerInfo GetServerInfoTCP()
        {
            return m_State.IsUp ? m_State.ServerInfo(ReachedAt(CallerEndPoint!.Address)) : null;
        }

        /// <summary>The address the caller reaches this server at: the bound one, else the route's source.</summary>
        private IPAddress ReachedAt(IPAddress p_Caller)
        {
            if (!m_State.Settings.Bind.Equals(IPAddress.Any)) return m_State.Settings.Bind;
            using var probe = new Socket(p_Caller.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            probe.Connect(p_Caller, 9);
            return ((IPEndPoint)probe.LocalEndPoint!).Address;
        }

        private static bool IsMulticast(IPAddress p_Ip) => (p_Ip.GetAddressBytes()[0] & 0xF0) == 0xE0;
    }

    public class ClientCallback : SenderBaseServices, iUDPClient
    {
        public void SendServerInfo(ServerInfo p_ServerInfo)
        {
            PrepareMethodeToCall(new object[] { p_ServerInfo }, nameof(SendServerInfo));
        }
    }
}
