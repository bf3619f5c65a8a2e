// Stands in for the Windows implementations of the MAUI Essentials the app calls (on plain net10.0
// they throw): DeviceInfo (WinUI, desktop), AppInfo (from the entry assembly), DeviceDisplay (one
// landscape display), FileSystem (app data under CORE_APPDATA_DIR or the user's local app data);
// Clipboard and MainThread (the UI thread's dispatcher) are TextScreen's shared ones.
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui.WinUIHost;

sealed class HostDeviceInfo : IDeviceInfo
{
    public string Model => "";
    public string Manufacturer => "";
    public string Name => Environment.MachineName;
    public string VersionString => Environment.OSVersion.Version.ToString();
    public Version Version => Environment.OSVersion.Version;
    public DevicePlatform Platform => DevicePlatform.WinUI;
    public DeviceIdiom Idiom => DeviceIdiom.Desktop;
    public DeviceType DeviceType => DeviceType.Physical;
}

sealed class HostAppInfo : IAppInfo
{
    static Assembly App => Assembly.GetEntryAssembly()!;

    public string PackageName => App.GetName().Name ?? "";
    public string Name => App.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? PackageName;
    public string VersionString => Version.ToString();
    public Version Version => App.GetName().Version ?? new Version(1, 0);
    public string BuildString => Version.Revision.ToString();
    public void ShowSettingsUI() { }
    public AppTheme RequestedTheme => AppTheme.Dark;
    public AppPackagingModel PackagingModel => AppPackagingModel.Unpackaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

sealed class HostDeviceDisplay : IDeviceDisplay
{
    public bool KeepScreenOn { get; set; }

    public DisplayInfo MainDisplayInfo { get; } = new(1920, 1080, 1, DisplayOrientation.Landscape, DisplayRotation.Rotation0, 60);

    public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged { add { } remove { } }
}

sealed class HostFileSystem : IFileSystem
{
    /// <summary>CORE_APPDATA_DIR when set, else a folder named after the app in the user's local app data.</summary>
    public string AppDataDirectory
    {
        get
        {
            var dir = Environment.GetEnvironmentVariable("CORE_APPDATA_DIR");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                    Assembly.GetEntryAssembly()?.GetName().Name ?? "app");
            return Directory.CreateDirectory(dir).FullName;
        }
    }

    public string CacheDirectory => Directory.CreateDirectory(Path.Combine(AppDataDirectory, "Cache")).FullName;

    public Task<Stream> OpenAppPackageFileAsync(string filename)
        => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

    public Task<bool> AppPackageFileExistsAsync(string filename)
        => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
}
