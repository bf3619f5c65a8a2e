// Stands in for the Android implementations of the MAUI Essentials the app calls (on plain net10.0
// they throw): DeviceInfo (Android, phone or tablet, from the device settings file), AppInfo (the
// package name from the device, the version from the app's assembly), Clipboard (kept in memory;
// TextScreen's shared one), DeviceDisplay (the device's screen), FileSystem (the app's private
// files under CORE_APPDATA_DIR, else data/<package>/files beside the settings file's storage) and
// MainThread (the main Looper, TextScreen's shared one).
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui.AndroidHost;

sealed class HostDeviceInfo : IDeviceInfo
{
    public string Model => DeviceState.Current.Model;
    public string Manufacturer => DeviceState.Current.Manufacturer;
    public string Name => DeviceState.Current.Model;
    public string VersionString => DeviceState.Current.Version;
    public Version Version => Version.TryParse(VersionString, out var v) ? v : new Version(int.Parse(VersionString), 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Create(DeviceState.Current.Idiom);
    public DeviceType DeviceType => DeviceType.Physical;
}

sealed class HostAppInfo : IAppInfo
{
    static Assembly App => Assembly.GetEntryAssembly()!;

    public string PackageName => DeviceState.Current.PackageName;
    public string Name => App.GetName().Name ?? "";
    public string VersionString => Version.ToString();
    public Version Version => App.GetName().Version ?? new Version(1, 0);
    public string BuildString => Version.Revision.ToString();
    public void ShowSettingsUI() => TextScreen.Screen.Print("android: start activity android.settings.APPLICATION_DETAILS_SETTINGS package:" + PackageName);
    public AppTheme RequestedTheme => AppTheme.Dark;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

sealed class HostDeviceDisplay : IDeviceDisplay
{
    public bool KeepScreenOn { get; set; }

    public DisplayInfo MainDisplayInfo { get; } = new(DeviceState.Current.DisplayWidth, DeviceState.Current.DisplayHeight, DeviceState.Current.DisplayDensity,
        DeviceState.Current.DisplayWidth > DeviceState.Current.DisplayHeight ? DisplayOrientation.Landscape : DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);

    public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged { add { } remove { } }
}

sealed class HostFileSystem : IFileSystem
{
    /// <summary>CORE_APPDATA_DIR when set, else the app's private files folder on the device.</summary>
    public string AppDataDirectory
    {
        get
        {
            var dir = System.Environment.GetEnvironmentVariable("CORE_APPDATA_DIR");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(DeviceState.Current.StorageRoot, "..", "..", "..", "data", DeviceState.Current.PackageName, "files");
            return Directory.CreateDirectory(dir).FullName;
        }
    }

    public string CacheDirectory => Directory.CreateDirectory(Path.Combine(AppDataDirectory, "..", "cache")).FullName;

    public Task<Stream> OpenAppPackageFileAsync(string filename)
        => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

    public Task<bool> AppPackageFileExistsAsync(string filename)
        => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
}
