// Stands in for the audio server PC's ICoreAudioServerDeviceServices and
// ICoreAudioServerDeviceStreamServices (a device, not rebuilt here): power, system mode, versions,
// drivers, backups, reports, controller card and localization, all from the server state.
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using CommonNetCore.AppManager;
using CommonNetCore.CommunicationInterfaces.GRPCServices;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice;
using CommonNetCore.Devices;
using CommonNetCore.UTILS;
using Grpc.Core;
using ProtoBuf.Grpc;

namespace CoreAudioServer
{
    public class DeviceStreamServices(ServerState p_State) : ICoreAudioServerDeviceStreamServices
    {
        public IAsyncEnumerable<ServerDeviceDescriptor> RefreshServerDeviceSates()
        {
            p_State.EnsureUp();
            return Refresh(p_State.Life);
        }

        /// <summary>A descriptor every second until the client leaves or the server goes down.</summary>
        private async IAsyncEnumerable<ServerDeviceDescriptor> Refresh(CancellationToken p_Life, [EnumeratorCancellation] CancellationToken p_Token = default)
        {
            while (!p_Life.IsCancellationRequested)
            {
                yield return p_State.Descriptor();
                try { await Task.Delay(1000, CancellationTokenSource.CreateLinkedTokenSource(p_Life, p_Token).Token); }
                catch (OperationCanceledException) when (!p_Token.IsCancellationRequested) { yield break; }
            }
        }
    }

    public class DeviceServices(ServerState p_State) : ICoreAudioServerDeviceServices
    {
        private static ValueTask<T> Done<T>(T p_Value) => ValueTask.FromResult(p_Value);
        private ServerData Data => p_State.Data;

        private static RpcException Refused(StatusCode p_Code, string p_Message) => new RpcException(new Status(p_Code, p_Message));

        private void RequireSSD(string p_What)
        {
            if (Data.SystemInfo.RunningSystemMode != OpMode.SSD)
                throw Refused(StatusCode.FailedPrecondition, p_What + " can only be performed in SSD mode.");
        }

        public ValueTask<GRPCSimpleBool> Hello() => Done(new GRPCSimpleBool(p_State.IsUp));

        /// <summary>Goes down (power off, restart) once the call has been answered.</summary>
        private static void AfterAnswer(Action p_Down) => _ = Task.Delay(200).ContinueWith(_ => p_Down());

        public ValueTask<GRPCSimpleBool> ShutdownOS()
        {
            p_State.EnsureUp();
            AfterAnswer(p_State.PowerOff);
            return Done(new GRPCSimpleBool(true));
        }

        public ValueTask<GRPCSimpleBool> RestartOS()
        {
            p_State.EnsureUp();
            AfterAnswer(() => p_State.Restart(true));
            return Done(new GRPCSimpleBool(true));
        }

        public ValueTask<GRPCSimpleBool> RestartSurface()
        {
            p_State.EnsureUp();
            AfterAnswer(() => p_State.Restart(false));
            return Done(new GRPCSimpleBool(true));
        }

        public ValueTask<SystemInfo> GetSytemInfo(GRPCSimpleGeneric<bool> p_Running)
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
            {
                SystemInfo info = ServerState.Clone(Data.SystemInfo);
                // Not running: the system the server boots next.
                if (!p_Running.Value) info.RunningSystemMode = Data.NextSystemMode;
                return Done(info);
            }
        }

        public ValueTask<GRPCSimpleBool> SetSytemMode(GRPCSimpleGeneric<OpMode> p_Mode)
        {
            p_State.EnsureUp();
            if (!Enum.IsDefined(p_Mode.Value)) return Done(new GRPCSimpleBool(false));
            lock (p_State.Lock)
            {
                Data.NextSystemMode = p_Mode.Value;
                Data.Setup.DeviceSettings.OperationMode = p_Mode.Value;
            }
            p_State.PublishSetup();
            return Done(new GRPCSimpleBool(true));
        }

        public ValueTask<List<VersionDescriptor>> GetSystemVersions(GRPCSimpleGeneric<CoreSystemInstallerType> p_InstallerType)
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
                return Done(Data.Versions.TryGetValue(p_InstallerType.Value, out var list) ? list.Select(ServerState.Clone).ToList() : new List<VersionDescriptor>());
        }

        public ValueTask<GRPCSimpleBool> InstallCoreSystem(VersionInstallerDescriptor p_Version)
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
            {
                VersionDescriptor found = Data.Versions.TryGetValue(p_Version.Installertype, out var list)
                    ? list.FirstOrDefault(v => v.Version == p_Version.VersionDescriptor?.Version) : null;
                if (found == null) return Done(new GRPCSimpleBool(false));
                // Installed beside the running one; it runs after the next restart.
                p_State.PendingVersion = ServerState.Clone(found);
            }
            Console.WriteLine("CoreAudioServer: installed server version " + p_Version.VersionDescriptor.Version);
            return Done(new GRPCSimpleBool(true));
        }

        public ValueTask<List<ApplicationDescriptor>> GetDriverDescriptor(GRPCSimpleGeneric<CoreSystemInstallerType> p_InstallerType)
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
                return Done(Data.Drivers.TryGetValue(p_InstallerType.Value, out var list) ? list.Select(ServerState.Clone).ToList() : new List<ApplicationDescriptor>());
        }

        public IAsyncEnumerable<ServerProgressMessage> InstallDriver(InstallDriverRequest p_Request, CallContext p_Context = default)
        {
            p_State.EnsureUp();
            ApplicationDescriptor driver = p_Request?.Driver ?? throw Refused(StatusCode.InvalidArgument, "No driver given.");
            bool uninstall = p_Request.InstallType == CoreSystemInstallerType.CBPA_CORE_ATTEMPTED_UNINSTALL;
            lock (p_State.Lock)
            {
                RequireSSD(uninstall ? "Uninstalling a driver" : "Installing a driver");
                if (!Data.Drivers.TryGetValue(p_Request.InstallType, out var source) || !source.Any(d => d.Name == driver.Name && d.Version == driver.Version))
                    throw Refused(StatusCode.NotFound, $"The driver {driver.UIName} {driver.Version} is not offered for {p_Request.InstallType}.");
            }
            string[] steps = uninstall
                ? new[] { $"Stopping audio services ...", $"Removing {driver.UIName} ...", "Cleaning driver store ..." }
                : new[] { p_Request.InstallType == CoreSystemInstallerType.CBPA_CORE_INSTALL ? $"Downloading {driver.UIName} {driver.Version} ..." : $"Copying {driver.UIName} {driver.Version} ...",
                          "Stopping audio services ...", $"Installing {driver.UIName} ...", "Starting audio services ..." };
            return p_State.Progress(steps, () =>
            {
                var installed = Data.Drivers.TryGetValue(CoreSystemInstallerType.CBPA_CORE_ATTEMPTED_UNINSTALL, out var l) ? l : Data.Drivers[CoreSystemInstallerType.CBPA_CORE_ATTEMPTED_UNINSTALL] = new();
                installed.RemoveAll(d => d.Name == driver.Name);
                if (uninstall) return $"{driver.UIName} uninstalled.";
                installed.Add(ServerState.Clone(driver));
                return $"{driver.UIName} {driver.Version} installed.";
            }, false, p_Context.CancellationToken);
        }

        private string UserBackupName => "UserBackup" + Data.SystemInfo.OSFileName;

        public IAsyncEnumerable<ServerProgressMessage> CreateUserBackup(CallContext p_Context = default)
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
                if (Data.SystemInfo.RunningSystemMode != OpMode.RAM)
                    throw Refused(StatusCode.FailedPrecondition, "A user backup can only be created in RAM mode.");
            return p_State.Progress(new[] { "Preparing the running system ...", $"Writing {UserBackupName} ...", "Verifying the backup ..." }, () =>
            {
                if (!Data.UserBackups.Contains(UserBackupName)) Data.UserBackups.Add(UserBackupName);
                return $"User backup {UserBackupName} created at {p_State.ServerTime():yyyy.MM.dd HH:mm}.";
            }, false, p_Context.CancellationToken);
        }

        public IAsyncEnumerable<ServerProgressMessage> RestoreBackup(BackupDescriptor p_Backup, CallContext p_Context = default)
        {
            p_State.EnsureUp();
            string source = p_Backup.SystemDefault ? "factory default system" : p_Backup.UserBackupFileName;
            lock (p_State.Lock)
                if (!p_Backup.SystemDefault && !Data.UserBackups.Contains(p_Backup.UserBackupFileName ?? ""))
                    throw Refused(StatusCode.NotFound, $"There is no user backup {p_Backup.UserBackupFileName}.");
            return p_State.Progress(new[] { $"Checking {source} ...", $"Restoring {Data.SystemInfo.OSFileName} from {source} ...", "Verifying the system image ..." }, () =>
                $"{Data.SystemInfo.OSFileName} restored from {source}. Restart the server to use it.", false, p_Context.CancellationToken);
        }

        public ValueTask<GRPCSimpleString> SendSystemInfo()
        {
            p_State.EnsureUp();
            var sb = new StringBuilder();
            lock (p_State.Lock)
            {
                ServerPerformanceInfo perf = p_State.Performance();
                ServerNetworkDeviceInfo net = p_State.ControlNetwork();
                sb.AppendLine($"Server name : {Data.ServerName}");
                sb.AppendLine($"{Data.Version.Descriptor}");
                sb.AppendLine($"System image : {Data.SystemInfo.OSFileName} (ID {Data.SystemInfo.RunningSystemID})");
                sb.AppendLine($"System mode : {Data.SystemInfo.RunningSystemMode} (next boot: {Data.NextSystemMode})");
                sb.AppendLine($"Server time : {p_State.ServerTime():yyyy.MM.dd HH:mm:ss}");
                sb.AppendLine($"CPU : {Data.CPUCoreCount} cores, {perf.CPUUsage:0.00} %, {perf.CPUTemperature:0.0} °C");
                sb.AppendLine($"Memory : {perf.FreeMem:0.00} Gb free of {Data.TotalMemoryGb:0} Gb");
                sb.AppendLine($"Control network : {net?.ServerNetworkCardName} {net?.ServerIPAddress} {net?.ServerMACAddress}");
                sb.AppendLine($"Controller card : {Data.ControllerCard?.Name ?? "none"}");
                var drivers = Data.Drivers.TryGetValue(CoreSystemInstallerType.CBPA_CORE_ATTEMPTED_UNINSTALL, out var d) ? d : new();
                sb.AppendLine($"Audio drivers : {(drivers.Count == 0 ? "none" : string.Join(", ", drivers.Select(x => x.UIName + " " + x.Version)))}");
                sb.AppendLine($"Applications : {string.Join(", ", p_State.Apps.InstalledBatches.Select(b => b.UIName + " " + b.Version))}");
                sb.Append($"Running application : {p_State.Running?.UIName ?? "none"}");
            }
            return Done(new GRPCSimpleString(sb.ToString()));
        }

        public ValueTask<GRPCSimpleString> RequestInternetSpeed()
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
            {
                SpeedTestData test = Data.SpeedTest;
                if (test == null || !Data.Networks.Any(n => n.IsOnline)) return Done(new GRPCSimpleString(""));
                // What is left of the link beside the streams the server is playing.
                double load = p_State.Performance().CPUUsage / 100.0;
                double phase = DateTime.UtcNow.Second / 60.0;
                var result = new
                {
                    server = test.server,
                    host = test.host,
                    latencyMs = Math.Round(test.baseLatencyMs * (1 + 0.3 * phase), 1),
                    downloadMbps = Math.Round(test.linkMbps * (0.92 - 0.2 * load - 0.05 * phase), 1),
                    uploadMbps = Math.Round(test.uplinkMbps * (0.95 - 0.1 * load - 0.05 * phase), 1)
                };
                return Done(new GRPCSimpleString(JsonSerializer.Serialize(result)));
            }
        }

        public ValueTask<GRPCSimpleBool> RequestTimeSyncServer()
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
            {
                if (!Data.Networks.Any(n => n.IsOnline)) return Done(new GRPCSimpleBool(false));
                Data.ClockDriftSeconds = 0;
            }
            return Done(new GRPCSimpleBool(true));
        }

        private AACardDeviceInfo Card => Data.ControllerCard ?? throw Refused(StatusCode.FailedPrecondition, "This server has no controller card.");

        public ValueTask<GRPCSimpleGeneric<bool>> SetBacklight(GRPCSimpleBool p_On)
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
            {
                Card.Backlight = p_On.Value;
                Console.WriteLine("CoreAudioServer: backlight " + (Card.Backlight ? "on" : "off"));
                return Done(new GRPCSimpleGeneric<bool>(Card.Backlight));
            }
        }

        public ValueTask<GRPCSimpleGeneric<int>> SetBacklightIntensity(GRPCSimpleGeneric<int> p_Intensity)
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
            {
                Card.BacklightIntensity = Math.Clamp(p_Intensity.Value, 0, 100);
                return Done(new GRPCSimpleGeneric<int>(Card.BacklightIntensity));
            }
        }

        public ValueTask<LocalizationInfo> GetLocalizationInfo()
        {
            p_State.EnsureUp();
            lock (p_State.Lock) return Done(ServerState.Clone(Data.Localization));
        }

        public ValueTask<GRPCSimpleBool> SetLocalizationInfo(LocalizationInfo p_Localization)
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
            {
                bool known = Data.Regions.Any(r => r.EnglisName == p_Localization.Region)
                             && Data.Regions.Any(r => r.LanguageCode == p_Localization.Keyboard)
                             && Data.TimeZones.Any(t => t.DisplayName == p_Localization.TimeZonName);
                if (!known) return Done(new GRPCSimpleBool(false));
                Data.Localization = ServerState.Clone(p_Localization);
            }
            return Done(new GRPCSimpleBool(true));
        }

        public ValueTask<List<RegionItem>> GetRegionInfos()
        {
            p_State.EnsureUp();
            lock (p_State.Lock) return Done(Data.Regions.Select(ServerState.Clone).ToList());
        }

        public ValueTask<List<TimeZoneItem>> GetTimeZones()
        {
            p_State.EnsureUp();
            lock (p_State.Lock) return Done(Data.TimeZones.Select(ServerState.Clone).ToList());
        }

        public ValueTask<GRPCSimpleBool> SetMachineName(string p_MachineName)
        {
            p_State.EnsureUp();
            // A Windows computer name: 1 to 15 letters, digits or hyphens, not only digits.
            string name = p_MachineName?.Trim() ?? "";
            if (!Regex.IsMatch(name, "^[A-Za-z0-9-]{1,15}$") || name.All(char.IsDigit))
                return Done(new GRPCSimpleBool(false));
            lock (p_State.Lock) p_State.PendingServerName = name;
            return Done(new GRPCSimpleBool(true));
        }
    }
}
