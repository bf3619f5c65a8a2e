// Stands in for the audio server PC's own state (a device, not rebuilt here): the contents of the
// data file beside the program, loaded once at start and then changed in memory by the calls.
using System.Text.Json;
using System.Text.Json.Serialization;
using CommonNetCore.AppManager;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice;
using CommonNetCore.Devices;
using CommonNetCore.Settings;
using CommonNetCore.UTILS;

namespace CoreAudioServer
{
    public class SpeedTestData
    {
        public string server { get; set; }
        public string host { get; set; }
        public double linkMbps { get; set; }
        public double uplinkMbps { get; set; }
        public double baseLatencyMs { get; set; }
    }

    public class ServerData
    {
        public string ServerName { get; set; }
        public VersionDescriptor Version { get; set; }
        public int CPUCoreCount { get; set; }
        public double TotalMemoryGb { get; set; }
        public double OsMemoryGb { get; set; }
        public double RamDiskGb { get; set; }
        public double AppMemoryGb { get; set; }
        public double IdleCpuPercent { get; set; }
        public double AppCpuPercent { get; set; }
        public double CpuTemperatureIdle { get; set; }
        public double ClockDriftSeconds { get; set; }
        public SystemInfo SystemInfo { get; set; }
        public OpMode NextSystemMode { get; set; }
        public List<string> UserBackups { get; set; } = new();
        public LocalizationInfo Localization { get; set; }
        public List<RegionItem> Regions { get; set; } = new();
        public List<TimeZoneItem> TimeZones { get; set; } = new();
        public List<ServerNetworkDeviceInfo> Networks { get; set; } = new();
        public AACardDeviceInfo? ControllerCard { get; set; }
        public SpeedTestData SpeedTest { get; set; }
        public Dictionary<CoreSystemInstallerType, List<VersionDescriptor>> Versions { get; set; } = new();
        public Dictionary<CoreSystemInstallerType, List<ApplicationDescriptor>> Drivers { get; set; } = new();
        public List<ApplicationBatch> SupportedApplications { get; set; } = new();
        public ServerSetup Setup { get; set; }

        public static ServerData Load(string p_Path)
        {
            var options = new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            options.Converters.Add(new JsonStringEnumConverter());
            using FileStream file = File.OpenRead(p_Path);
            return JsonSerializer.Deserialize<ServerData>(file, options) ?? throw new InvalidDataException("Empty data file " + p_Path);
        }
    }
}
