// Stands in for the audio server PC's network settings (a device, not rebuilt here): where it listens
// and which discovery addresses it uses, read from the command line (--Name value) or from
// COREAUDIOSERVER_Name environment variables; everything defaults to this machine (127.0.0.1).
using System.Net;
using CommonNetCore.Devices;
using Microsoft.Extensions.Configuration;

namespace CoreAudioServer
{
    public class ServerSettings
    {
        public IPAddress Bind { get; init; } = IPAddress.Loopback;
        public int GRPCServicePort { get; init; }
        public int ServerPort { get; init; }
        public int ClientPort { get; init; }
        public IPAddress MulticastServerIP { get; init; } = IPAddress.Loopback;
        public IPAddress MulticastClientIP { get; init; } = IPAddress.Loopback;
        public string DataFile { get; init; }
        public TimeSpan RestartTime { get; init; }
        /// <summary>How long an application takes to start: the start is answered after its Running state.</summary>
        public TimeSpan StartTime { get; init; }

        public static ServerSettings From(IConfiguration p_Config)
        {
            IPAddress Ip(string p_Key) => IPAddress.Parse(p_Config[p_Key] ?? "127.0.0.1");
            int Port(string p_Key, int p_Default) => int.TryParse(p_Config[p_Key], out int v) ? v : p_Default;
            TimeSpan Seconds(string p_Key, double p_Default) =>
                TimeSpan.FromSeconds(double.TryParse(p_Config[p_Key], System.Globalization.CultureInfo.InvariantCulture, out double v) ? v : p_Default);
            var settings = new ServerSettings
            {
                Bind = Ip("Bind"),
                GRPCServicePort = Port("GRPCServicePort", ServerNetworkDeviceInfo.GRPCServicePort),
                ServerPort = Port("ServerPort", ServerNetworkDeviceInfo.ServerPort),
                ClientPort = Port("ClientPort", ServerNetworkDeviceInfo.ClientPort),
                MulticastServerIP = Ip("MulticastServerIP"),
                MulticastClientIP = Ip("MulticastClientIP"),
                DataFile = p_Config["DataFile"] ?? Path.Combine(AppContext.BaseDirectory, "data.json"),
                RestartTime = Seconds("RestartSeconds", 3),
                StartTime = Seconds("StartSeconds", 0)
            };
            // The shared statics follow the settings, like on the real server.
            ServerNetworkDeviceInfo.GRPCServicePort = settings.GRPCServicePort;
            ServerNetworkDeviceInfo.ServerPort = settings.ServerPort;
            ServerNetworkDeviceInfo.ClientPort = settings.ClientPort;
            ServerNetworkDeviceInfo.MulticastServerIP = settings.MulticastServerIP;
            ServerNetworkDeviceInfo.MulticastClientIP = settings.MulticastClientIP;
            return settings;
        }
    }
}
