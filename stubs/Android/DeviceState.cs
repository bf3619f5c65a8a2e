// Stands in for the state of the Android device the app runs on: its model, screen, the app's
// package name, the Wi-Fi address, the external storage root, the installed packages and whether
// the user lets this app install unknown apps. Read once from a JSON settings file: the path in
// ANDROID_DEVICE_FILE, else device.json beside the launcher. A relative StorageRoot is taken from
// the settings file's folder.
using System.Text.Json;

namespace Microsoft.Maui.AndroidHost;

sealed class DeviceState
{
    public string Model { get; set; } = "";
    public string Manufacturer { get; set; } = "";
    public string Version { get; set; } = "14";
    public string Idiom { get; set; } = "Phone";
    public int DisplayWidth { get; set; } = 1080;
    public int DisplayHeight { get; set; } = 2400;
    public double DisplayDensity { get; set; } = 1;
    public string PackageName { get; set; } = "";
    public string? WifiIpAddress { get; set; }
    public string StorageRoot { get; set; } = "storage/emulated/0";
    public bool CanRequestPackageInstalls { get; set; }
    public List<string> InstalledPackages { get; set; } = [];

    static DeviceState? s_Current;

    public static DeviceState Current => s_Current ??= Load();

    static DeviceState Load()
    {
        var file = Environment.GetEnvironmentVariable("ANDROID_DEVICE_FILE");
        if (string.IsNullOrEmpty(file))
            file = Path.Combine(AppContext.BaseDirectory, "device.json");
        var device = JsonSerializer.Deserialize<DeviceState>(File.ReadAllText(file))!;
        device.StorageRoot = Path.GetFullPath(device.StorageRoot, Path.GetDirectoryName(Path.GetFullPath(file))!);
        return device;
    }
}
