// Stands in for the audio server PC's ICoreAudioServerSetupServices (a device, not rebuilt here): its
// setup, control network and mail, read from and written to the server state.
using System.Runtime.CompilerServices;
using CommonNetCore.CommunicationInterfaces.GRPCServices;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice;
using CommonNetCore.Devices;
using CommonNetCore.Settings;
using Grpc.Core;

namespace CoreAudioServer
{
    public class SetupServices(ServerState p_State) : ICoreAudioServerSetupServices
    {
        public ValueTask<ServerSetup> GetServerSetup()
        {
            p_State.EnsureUp();
            lock (p_State.Lock) return ValueTask.FromResult(ServerState.Clone(p_State.Data.Setup));
        }

        public ValueTask<GRPCSimpleBool> SetServerSetup(ServerSetup connectedServersetup)
        {
            p_State.EnsureUp();
            if (connectedServersetup?.DeviceSettings == null || connectedServersetup.ThirdpartySettings == null)
                return ValueTask.FromResult(new GRPCSimpleBool(false));
            lock (p_State.Lock)
            {
                ServerSetup setup = ServerState.Clone(connectedServersetup);
                // What runs and the system mode are the server's own, whatever the client last saw.
                setup.ThirdpartySettings.RunningApplicatonBatch = p_State.Running;
                setup.ThirdpartySettings.InstalledBatches ??= new();
                // The web batch is the server's own too: the client leaves it out of what it saves,
                // and it keeps its place.
                if (p_State.Apps.InstalledBatches.FirstOrDefault(b => b.IsWebApp()) is { } web && setup.ThirdpartySettings.GetInstalledBatch(web.Name) == null)
                    setup.ThirdpartySettings.InstalledBatches.Insert(Math.Min(p_State.Apps.InstalledBatches.IndexOf(web), setup.ThirdpartySettings.InstalledBatches.Count), web);
                setup.DeviceSettings.OperationMode = p_State.Data.NextSystemMode;
                p_State.Data.Setup = setup;
            }
            p_State.PublishSetup();
            return ValueTask.FromResult(new GRPCSimpleBool(true));
        }

        public ValueTask<List<ServerNetworkDeviceInfo>> GetReachableNetwrks()
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
                return ValueTask.FromResult(p_State.Data.Networks.Where(n => n.IsNetworkUp).Select(ServerState.Clone).ToList());
        }

        public IAsyncEnumerable<ServerSetup> OnServerSetupChanged()
        {
            p_State.EnsureUp();
            return p_State.SetupChanged.Read(() => Array.Empty<ServerSetup>());
        }

        public void SetServerNetwork(ServerNetworkDeviceInfo serverNetworkDeviceInfo)
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
            {
                ServerNetworkDeviceInfo network = p_State.Data.Networks.FirstOrDefault(n => n.IsNetworkUp &&
                    n.ServerNetworkCardName == serverNetworkDeviceInfo?.ServerNetworkCardName && n.ServerMACAddress == serverNetworkDeviceInfo.ServerMACAddress)
                    ?? throw new RpcException(new Status(StatusCode.NotFound, "No reachable network " + serverNetworkDeviceInfo?.ServerNetworkCardName));
                p_State.Data.Setup.DeviceSettings.ControlNetworkCardName = network.ServerNetworkCardName;
                p_State.Data.Setup.DeviceSettings.ControlNetworkCardMAC = network.ServerMACAddress;
            }
            p_State.PublishSetup();
        }

        public ValueTask<string> SendMail(EmailContent p_Email)
        {
            p_State.EnsureUp();
            string to = p_Email?.Addressee?.Trim() ?? "";
            int at = to.IndexOf('@');
            if (at <= 0 || at == to.Length - 1 || to.Contains(' '))
                return ValueTask.FromResult($"The mail could not be sent: \"{to}\" is not a valid address.");
            string reply;
            lock (p_State.Lock)
            {
                p_State.SentMails.Add($"{to}|{p_Email.Subject}|{p_Email.Content}");
                reply = $"Your mail \"{p_Email.Subject}\" was sent to {to} from {p_State.Data.ServerName} at {p_State.ServerTime():yyyy.MM.dd HH:mm:ss} ({p_State.SentMails.Count} sent).";
            }
            Console.WriteLine($"CoreAudioServer: mail to {to}: {p_Email.Subject}");
            return ValueTask.FromResult(reply);
        }
    }
}
