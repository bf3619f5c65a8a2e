// Stands in for NetCoreRPC.SenderBaseServices (the maker's RPC library, not served here): the
// calling side. Connecting picks the peer (UDP: unicast or multicast group, TCP: a connection);
// PrepareMethodeToCall sends the method name and its arguments and, over TCP, returns the reply
// deserialised to the return type of the method of that name on the sender's own type.
using System.Net;
using System.Net.Sockets;
using System.Text.Json;

namespace NetCoreRPC
{
    public class SenderBaseServices
    {
        private IPEndPoint? m_Peer;
        private ComType m_Type;
        private UdpClient? m_Udp;
        private TcpClient? m_Tcp;
        private readonly object m_Lock = new();

        public bool Connecting(IPAddress ip, int port, ComType type = ComType.Udp)
        {
            lock (m_Lock)
            {
                m_Udp?.Dispose();
                m_Tcp?.Dispose();
                m_Udp = null;
                m_Tcp = null;
                m_Peer = new IPEndPoint(ip, port);
                m_Type = type;
                if (type == ComType.Udp)
                {
                    m_Udp = new UdpClient(ip.AddressFamily);
                    if (IsMulticast(ip))
                    {
                        // Sent to the group; a listener on this host hears it too.
                        m_Udp.MulticastLoopback = true;
                        m_Udp.Ttl = 1;
                    }
                    return true;
                }
                var tcp = new TcpClient(ip.AddressFamily) { ReceiveTimeout = 5000, SendTimeout = 5000 };
                try
                {
                    // Connects on this thread, 2 s at most: the callers may hold every pool thread.
                    tcp.Client.Blocking = false;
                    try { tcp.Client.Connect(ip, port); }
                    catch (SocketException e) when (e.SocketErrorCode is SocketError.WouldBlock or SocketError.InProgress) { }
                    if (!tcp.Client.Poll(2_000_000, SelectMode.SelectWrite)
                        || (int)tcp.Client.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Error)! != 0)
                    {
                        tcp.Dispose();
                        return false;
                    }
                    tcp.Client.Blocking = true;
                }
                catch (Exception)
                {
                    tcp.Dispose();
                    return false;
                }
                m_Tcp = tcp;
                return true;
            }
        }

        public object? PrepareMethodeToCall(object?[]? args, string methodName)
        {
            byte[] payload = RpcMessage.EncodeCall(methodName, args);
            lock (m_Lock)
            {
                if (m_Peer == null) throw new InvalidOperationException("Connecting was not called.");
                if (m_Type == ComType.Udp)
                {
                    m_Udp!.Send(payload, payload.Length, m_Peer);
                    return null;
                }
                if (m_Tcp == null) throw new InvalidOperationException("Not connected to " + m_Peer);
                NetworkStream stream = m_Tcp.GetStream();
                RpcMessage.WriteFrame(stream, payload);
                byte[]? reply = RpcMessage.ReadFrame(stream);
                if (reply == null) throw new IOException("Connection closed by " + m_Peer);
                Type? returnType = RpcMessage.FindMethod(GetType(), methodName, args?.Length ?? 0)?.ReturnType;
                if (returnType == null || returnType == typeof(void)) return null;
                return JsonSerializer.Deserialize(reply, returnType);
            }
        }

        internal static bool IsMulticast(IPAddress p_Ip) =>
            p_Ip.AddressFamily == AddressFamily.InterNetwork ? (p_Ip.GetAddressBytes()[0] & 0xF0) == 0xE0 : p_Ip.IsIPv6Multicast;
    }
}
