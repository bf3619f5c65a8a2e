// Stands in for Android's Context, Intent and PackageManager (Android.Content, Android.Content.PM in
// Mono.Android). The packages installed on the device and whether this app may install unknown
// apps come from the device settings file. Starting an activity prints what Android is asked to do.
using Microsoft.Maui.AndroidHost;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string WifiService = "wifi";

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public string PackageName => DeviceState.Current.PackageName;

        public PM.PackageManager PackageManager { get; } = new();

        public virtual Java.Lang.Object? GetSystemService(string name) => name switch
        {
            ActivityService => new Android.App.ActivityManager(),
            WifiService => new Android.Net.Wifi.WifiManager(),
            _ => null,
        };

        /// <summary>Only an activity may start another in its own task; any other context needs NewTask.</summary>
        public virtual void StartActivity(Intent? intent)
        {
            ArgumentNullException.ThrowIfNull(intent);
            if (this is not Android.App.Activity && !intent.Flags.HasFlag(ActivityFlags.NewTask))
                throw new InvalidOperationException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            TextScreen.Screen.Print("android: start activity " + intent);
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraNotUnknownSource = "android.intent.extra.NOT_UNKNOWN_SOURCE";

        readonly Dictionary<string, object> m_Extras = [];

        public Intent(string action) => Action = action;

        public Intent(string action, Android.Net.Uri uri) : this(action) => Data = uri;

        public string Action { get; }
        public Android.Net.Uri? Data { get; private set; }
        public string? Type { get; private set; }
        public string? Package { get; set; }
        public string? Category { get; set; }
        public ActivityFlags Flags { get; private set; }

        public Intent SetData(Android.Net.Uri? data)
        {
            Data = data;
            Type = null;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri? data, string? type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, bool value) => Put(name, value);

        public Intent PutExtra(string name, string? value) => Put(name, value ?? "");

        Intent Put(string name, object value)
        {
            m_Extras[name] = value;
            return this;
        }

        /// <summary>What the intent asks for, as one line: action, data, type, package, category, flags, extras.</summary>
        public override string ToString()
        {
            var parts = new List<string> { Action };
            if (Data != null) parts.Add(Data.ToString());
            if (Type != null) parts.Add("type=" + Type);
            if (Package != null) parts.Add("package=" + Package);
            if (Category != null) parts.Add("category=" + Category);
            if (Flags != 0) parts.Add("flags=" + Flags);
            parts.AddRange(m_Extras.Select(e => $"{e.Key}={e.Value}"));
            return string.Join(' ', parts);
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 0x1,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; init; } = "";
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; init; } = "";
        /// <summary>An app runs in a process named after its package unless its manifest says otherwise.</summary>
        public string ProcessName { get; init; } = "";
    }

    public class PackageManager : Java.Lang.Object
    {
        public class NameNotFoundException(string name) : Exception(name);

        static bool Installed(string packageName) => DeviceState.Current.InstalledPackages.Contains(packageName);

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
            => Installed(packageName) ? new PackageInfo { PackageName = packageName } : throw new NameNotFoundException(packageName);

        /// <summary>The launcher's intent for an installed package; null when it is not installed.</summary>
        public Intent? GetLaunchIntentForPackage(string packageName)
            => Installed(packageName) ? new Intent(Intent.ActionMain) { Package = packageName, Category = Intent.CategoryLauncher } : null;

        public IList<ApplicationInfo> GetInstalledApplications(PackageInfoFlags flags)
            => DeviceState.Current.InstalledPackages.Select(p => new ApplicationInfo { PackageName = p, ProcessName = p }).ToList();

        /// <summary>Whether the user lets this app install unknown apps (Settings, Install unknown apps).</summary>
        public bool CanRequestPackageInstalls() => DeviceState.Current.CanRequestPackageInstalls;
    }
}
