// Stands in for the audio server PC (a device, not rebuilt here): its live state in memory (from
// the data file), the figures it measures (time, CPU, memory, clock card), its restart and power
// off, and the pushes to the clients' streams.
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Channels;
using CommonNetCore.AppManager;
using CommonNetCore.CommunicationInterfaces.GRPCServices;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice;
using CommonNetCore.CommunicationInterfaces.UDP;
using CommonNetCore.Devices;
using CommonNetCore.Settings;
using CommonNetCore.UTILS;
using Grpc.Core;
using ProtoBuf;

namespace CoreAudioServer
{
    /// <summary>Pushes items to every open stream; a restart completes them all.</summary>
    public sealed class Broadcaster<T>
    {
        private readonly List<Channel<T>> m_Subscribers = new();

        public void Publish(T p_Item)
        {
            lock (m_Subscribers) foreach (var s in m_Subscribers) s.Writer.TryWrite(p_Item);
        }

        public void CompleteAll()
        {
            lock (m_Subscribers)
            {
                foreach (var s in m_Subscribers) s.Writer.TryComplete();
                m_Subscribers.Clear();
            }
        }

        /// <summary>Subscribes, yields the current items, then every published one until completed.</summary>
        public async IAsyncEnumerable<T> Read(Func<IEnumerable<T>> p_Current, [EnumeratorCancellation] CancellationToken p_Token = default)
        {
            var channel = Channel.CreateUnbounded<T>();
            lock (m_Subscribers) m_Subscribers.Add(channel);
            try
            {
                foreach (T item in p_Current()) yield return item;
                await foreach (T item in channel.Reader.ReadAllAsync(p_Token)) yield return item;
            }
            finally
            {
                lock (m_Subscribers) m_Subscribers.Remove(channel);
            }
        }
    }

    public class ServerState
    {
        public readonly object Lock = new();
        public ServerData Data { get; }
        public ServerSettings Settings { get; }
        public Broadcaster<ServerSetup> SetupChanged { get; } = new();
        public Broadcaster<GRPCThirdApplicationState> AppStateChanged { get; } = new();
        public TimeSpan StepDelay { get; } = TimeSpan.FromMilliseconds(300);

        public bool RDPIsRunning { get; set; }
        public string PendingServerName { get; set; }
        public VersionDescriptor PendingVersion { get; set; }
        public List<string> SentMails { get; } = new();

        private readonly DateTime m_StartUtc = DateTime.UtcNow;
        private CancellationTokenSource m_Life = new();
        private DateTime m_DownUntilUtc = DateTime.MinValue;
        private bool m_PoweredOff;
        private readonly Action m_PowerOff;

        public ServerState(ServerData p_Data, ServerSettings p_Settings, Action p_PowerOff)
        {
            Data = p_Data;
            Settings = p_Settings;
            m_PowerOff = p_PowerOff;
            Data.Setup ??= new ServerSetup();
            Data.Setup.DeviceSettings.OperationMode = Data.NextSystemMode;
            // The control card is the one this program is reached through.
            if (!p_Settings.Bind.Equals(IPAddress.Any) && ControlNetwork() is { } control)
                control.ServerIPAddress = p_Settings.Bind.ToString();
        }

        public ThirdpartySettings Apps => Data.Setup.ThirdpartySettings;
        public ApplicationBatch? Running => Apps.RunningApplicatonBatch;

        /// <summary>Ends the life of the current streams (a server going down).</summary>
        public CancellationToken Life { get { lock (Lock) return m_Life.Token; } }

        public bool IsUp { get { lock (Lock) return !m_PoweredOff && DateTime.UtcNow >= m_DownUntilUtc; } }

        public void EnsureUp()
        {
            if (!IsUp) throw new RpcException(new Status(StatusCode.Unavailable, "The server is not running."));
        }

        public static T Clone<T>(T p_Value) => p_Value == null ? p_Value : Serializer.DeepClone(p_Value);

        public ServerNetworkDeviceInfo? ControlNetwork() =>
            Data.Networks.FirstOrDefault(n => n.ServerNetworkCardName == Data.Setup.DeviceSettings.ControlNetworkCardName) ?? Data.Networks.FirstOrDefault();

        public void PublishSetup()
        {
            ServerSetup setup;
            lock (Lock) setup = Clone(Data.Setup);
            SetupChanged.Publish(setup);
        }

        public void PublishAppState(ApplicationBatch p_Batch, ApplicationStates p_State) =>
            AppStateChanged.Publish(new GRPCThirdApplicationState(Clone(p_Batch), p_State));

        #region Measured figures

        private double Seconds => (DateTime.UtcNow - m_StartUtc).TotalSeconds;

        public static TimeSpan ZoneOffset(string p_DisplayName)
        {
            Match m = Regex.Match(p_DisplayName ?? "", @"\(UTC([+-])(\d\d):(\d\d)\)");
            if (!m.Success) return TimeSpan.Zero;
            var offset = new TimeSpan(int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value), 0);
            return m.Groups[1].Value == "-" ? -offset : offset;
        }

        /// <summary>The server's wall clock: its time zone plus its drift since the last time sync.</summary>
        public DateTime ServerTime() =>
            DateTime.SpecifyKind(DateTime.UtcNow + ZoneOffset(Data.Localization?.TimeZonName) + TimeSpan.FromSeconds(Data.ClockDriftSeconds), DateTimeKind.Unspecified);

        public ServerDeviceInfo DeviceInfo() => new ServerDeviceInfo
        {
            ServerName = Data.ServerName,
            Version = Clone(Data.Version),
            ServerDateTimestamp = ServerTime(),
            CPUCoreCount = Data.CPUCoreCount,
            LocalizationInfo = Clone(Data.Localization)
        };

        public ServerPerformanceInfo Performance()
        {
            double t = Seconds;
            int apps = Running?.Batch?.Count ?? 0;
            double cpu = Data.IdleCpuPercent + Data.AppCpuPercent * apps + (RDPIsRunning ? 4.0 : 0.0)
                         + 1.5 * (1 + Math.Sin(t / 7.0)) + 0.8 * (1 + Math.Sin(t / 3.1));
            double free = Data.TotalMemoryGb - Data.OsMemoryGb
                          - (Data.SystemInfo.RunningSystemMode == OpMode.RAM ? Data.RamDiskGb : 0)
                          - Data.AppMemoryGb * apps - (RDPIsRunning ? 0.25 : 0) - 0.1 * (1 + Math.Sin(t / 11.0));
            return new ServerPerformanceInfo
            {
                CPUUsage = Math.Round(Math.Min(100, cpu), 2),
                FreeMem = Math.Round(Math.Max(0, free), 2),
                CPUTemperature = Math.Round(Data.CpuTemperatureIdle + cpu * 0.35, 1)
            };
        }

        public AACardDeviceInfo ControllerCard()
        {
            if (Data.ControllerCard == null) return new AACardDeviceInfo();
            AACardDeviceInfo card = Clone(Data.ControllerCard);
            // Oven temperatures drift a little around their set points.
            float drift = (float)(0.2 * Math.Sin(Seconds / 13.0));
            foreach (OCXOStatusBase o in new OCXOStatusBase[] { card.RefOcxoStatus, card.Ocxo20MHZStatus, card.Ocxo24MHZStatus, card.Ocxo25MHZStatus })
                if (o != null) o.Temperature = (float)Math.Round(o.Temperature + drift, 2);
            card.TempMaster = Math.Round(card.TempMaster + drift, 2);
            return card;
        }

        public ServerDeviceDescriptor Descriptor()
        {
            lock (Lock)
            {
                return new ServerDeviceDescriptor
                {
                    NetworkInfo = Clone(ControlNetwork()) ?? new ServerNetworkDeviceInfo(),
                    PerformnaceInfo = Performance(),
                    SystemControllerInfo = ControllerCard(),
                    DeviceInfo = DeviceInfo(),
                    RDPIsRunning = RDPIsRunning
                };
            }
        }

        /// <summary>What discovery answers: name, version, and the card reached at the given address.</summary>
        public ServerInfo ServerInfo(IPAddress p_ReachedAt)
        {
            lock (Lock)
            {
                ServerNetworkDeviceInfo network = Clone(ControlNetwork()) ?? new ServerNetworkDeviceInfo();
                network.ServerIPAddress = p_ReachedAt.ToString();
                return new ServerInfo(network, DeviceInfo());
            }
        }

        #endregion

        #region Going down

        /// <summary>
        /// Restarts the server software (and with p_OS the whole PC): open streams end, calls are
        /// refused for a few seconds, and what waits for a restart takes effect.
        /// </summary>
        public void Restart(bool p_OS)
        {
            ApplicationBatch? autostart = null;
            lock (Lock)
            {
                if (PendingVersion != null) { Data.Version = PendingVersion; PendingVersion = null; }
                if (p_OS)
                {
                    if (PendingServerName != null) { Data.ServerName = PendingServerName; PendingServerName = null; }
                    Data.SystemInfo.RunningSystemMode = Data.NextSystemMode;
                    RDPIsRunning = false;
                    Apps.RunningApplicatonBatch = null;
                    autostart = Apps.AutoStartBatch;
                }
                m_DownUntilUtc = DateTime.UtcNow + Settings.RestartTime;
                m_Life.Cancel();
                m_Life = new CancellationTokenSource();
            }
            SetupChanged.CompleteAll();
            AppStateChanged.CompleteAll();
            Console.WriteLine($"CoreAudioServer: {(p_OS ? "OS" : "server software")} restarting ({Settings.RestartTime.TotalSeconds:0.#} s)");
            if (autostart != null)
            {
                // The batch set to start with the system runs once the system is back.
                _ = Task.Delay(Settings.RestartTime).ContinueWith(_ =>
                {
                    lock (Lock)
                    {
                        if (Apps.GetInstalledBatch(autostart.Name) == null || Running != null) return;
                        Apps.RunningApplicatonBatch = autostart;
                    }
                    Console.WriteLine("CoreAudioServer: autostart " + autostart.Name);
                });
            }
        }

        public void PowerOff()
        {
            lock (Lock)
            {
                m_PoweredOff = true;
                m_Life.Cancel();
            }
            SetupChanged.CompleteAll();
            AppStateChanged.CompleteAll();
            Console.WriteLine("CoreAudioServer: shutting down");
            _ = Task.Delay(500).ContinueWith(_ => m_PowerOff());
        }

        #endregion

        /// <summary>
        /// A long operation: streams its steps from 0 towards 100, then applies its change and
        /// sends 100 with the outcome. Cancelled by the client, it changes nothing.
        /// </summary>
        public async IAsyncEnumerable<ServerProgressMessage> Progress(IReadOnlyList<string> p_Steps, Func<string> p_Apply, bool p_RDPRequiered,
                                                                      [EnumeratorCancellation] CancellationToken p_Token = default)
        {
            for (int i = 0; i < p_Steps.Count; i++)
            {
                yield return new ServerProgressMessage(p_Steps[i], i * 100 / p_Steps.Count) { RDPRequiered = p_RDPRequiered };
                await Task.Delay(StepDelay, p_Token);
            }
            EnsureUp();
            string outcome;
            lock (Lock) outcome = p_Apply();
            yield return new ServerProgressMessage(outcome, 100);
        }
    }
}
