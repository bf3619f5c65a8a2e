// Stands in for NetCoreRPC.ListenerBaseServices (the maker's RPC library, not served here): the
// called side. It receives calls over UDP (a multicast address is joined as a group, any other
// address is bound as unicast) or TCP, invokes the public method of that name on itself with the
// arguments deserialised to the parameter types and, over TCP, sends the return value back.
using System.Net;
using System.Net.Sockets;
using System.Text.Json;

namespace NetCoreRPC
{
    public class ListenerBaseServices
    {
        private readonly List<IDisposable> m_Sockets = new();
        private volatile bool m_Stopped;

        [ThreadStatic]
        private static IPEndPoint? t_Caller;

        /// <summary>Where the call being handled came from (for the method invoked by a call).</summary>
        protected IPEndPoint? CallerEndPoint => t_Caller;

        public void StartListening(IPAddress ip, int port) => StartListening(ip, port, ComType.Udp);

        public void StartListening(IPAddress ip, int port, ComType type)
        {
            m_Stopped = false;
            if (type == ComType.Udp)
            {
                var udp = new UdpClient(ip.AddressFamily);
                if (SenderBaseServices.IsMulticast(ip))
                {
                    udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    udp.Client.Bind(new IPEndPoint(ip.AddressFamily == AddressFamily.InterNetwork ? IPAddress.Any : IPAddress.IPv6Any, port));
                    udp.JoinMulticastGroup(ip);
                }
                else
                {
                    udp.Client.Bind(new IPEndPoint(ip, port));
                }
                lock (m_Sockets) m_Sockets.Add(udp);
                new Thread(() => UdpLoop(udp)) { IsBackground = true, Name = "NetCoreRPC UDP " + port }.Start();
            }
            else
            {
                var listener = new TcpListener(ip, port);
                listener.Start();
                lock (m_Sockets) m_Sockets.Add(new Disposer(listener.Stop));
                new Thread(() => AcceptLoop(listener)) { IsBackground = true, Name = "NetCoreRPC TCP " + port }.Start();
            }
        }

        public void Stop()
        {
            m_Stopped = true;
            lock (m_Sockets)
            {
                foreach (IDisposable s in m_Sockets) s.Dispose();
                m_Sockets.Clear();
            }
        }

        private void UdpLoop(UdpClient p_Udp)
        {
            while (!m_Stopped)
            {
                IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                byte[] data;
                try { data = p_Udp.Receive(ref remote); }
                catch (Exception) { if (m_Stopped) return; continue; }
                // A closed socket wakes the receive with an empty datagram.
                if (m_Stopped) return;
                if (data.Length > 0) Invoke(data, remote);
            }
        }

        private void AcceptLoop(TcpListener p_Listener)
        {
            while (!m_Stopped)
            {
                TcpClient client;
                try { client = p_Listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                lock (m_Sockets) m_Sockets.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient p_Client)
        {
            using (p_Client)
            {
                try
                {
                    NetworkStream stream = p_Client.GetStream();
                    IPEndPoint remote = (IPEndPoint)p_Client.Client.RemoteEndPoint!;
                    byte[]? request;
                    while ((request = RpcMessage.ReadFrame(stream)) != null)
                    {
                        object? result = Invoke(request, remote);
                        RpcMessage.WriteFrame(stream, JsonSerializer.SerializeToUtf8Bytes(result, result?.GetType() ?? typeof(object)));
                    }
                }
                catch (Exception) { }
            }
            lock (m_Sockets) m_Sockets.Remove(p_Client);
        }

        private object? Invoke(byte[] p_Data, IPEndPoint p_Remote)
        {
            try
            {
                RpcCall call = RpcMessage.DecodeCall(p_Data);
                var method = RpcMessage.FindMethod(GetType(), call.Method, call.Args.Length);
                if (method == null)
                {
                    Console.Error.WriteLine($"NetCoreRPC: no method {call.Method}({call.Args.Length}) on {GetType().Name}");
                    return null;
                }
                var parameters = method.GetParameters();
                object?[] args = call.Args.Select((a, i) => a.Deserialize(parameters[i].ParameterType)).ToArray();
                t_Caller = p_Remote;
                try { return method.Invoke(this, args); }
                finally { t_Caller = null; }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("NetCoreRPC: call failed: " + (ex.InnerException ?? ex).Message);
                return null;
            }
        }

        private sealed class Disposer(Action p_Action) : IDisposable
        {
            public void Dispose() => p_Action();
        }
    }
}
