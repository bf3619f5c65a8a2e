// Stands in for the Android system services and helpers the app calls (Mono.Android, AndroidX):
// ActivityManager, WifiManager with its multicast lock, Uri, the Settings actions, the external
// storage directories, JNI handle ownership and AndroidX's FileProvider. The Wi-Fi address and the
// storage root come from the device settings file; killing processes and taking the multicast lock
// print what Android does.
using Microsoft.Maui.AndroidHost;

namespace Android.App
{
    public class ActivityManager : Java.Lang.Object
    {
        public void KillBackgroundProcesses(string packageName)
            => TextScreen.Screen.Print("android: kill background processes " + packageName);
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string m_Text;

        Uri(string text) => m_Text = text;

        public static Uri Parse(string uriString) => new(uriString);

        public override string ToString() => m_Text;
    }
}

namespace Android.Net.Wifi
{
    public class WifiInfo : Java.Lang.Object
    {
        /// <summary>The IPv4 address with its first byte lowest, 0 when Wi-Fi has none.</summary>
        public int IpAddress
        {
            get
            {
                if (!System.Net.IPAddress.TryParse(DeviceState.Current.WifiIpAddress, out var address))
                    return 0;
                var bytes = address.MapToIPv4().GetAddressBytes();
                return bytes[0] | bytes[1] << 8 | bytes[2] << 16 | bytes[3] << 24;
            }
        }
    }

    public class WifiManager : Java.Lang.Object
    {
        public WifiInfo ConnectionInfo { get; } = new();

        public MulticastLock CreateMulticastLock(string tag) => new(tag);

        /// <summary>While one is held, Wi-Fi passes multicast packets to the app instead of filtering them.</summary>
        public class MulticastLock : Java.Lang.Object
        {
            readonly string m_Tag;

            internal MulticastLock(string tag) => m_Tag = tag;

            public bool IsHeld { get; private set; }

            public void Acquire()
            {
                IsHeld = true;
                TextScreen.Screen.Print("android: wifi multicast lock acquired (" + m_Tag + ")");
            }
        }
    }
}

namespace Android.OS
{
    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>The shared folder of that kind under the external storage root.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
            => new(Path.Combine(DeviceState.Current.StorageRoot, type));
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionManageUnknownAppSources = "android.settings.MANAGE_UNKNOWN_APP_SOURCES";
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }
}

namespace AndroidX.Core.Content
{
    public static class FileProvider
    {
        /// <summary>A content URI granting access to a file under the external storage root.</summary>
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
        {
            var relative = Path.GetRelativePath(DeviceState.Current.StorageRoot, file.AbsolutePath);
            if (relative.StartsWith("..") || Path.IsPathRooted(relative))
                throw new ArgumentException("Failed to find configured root that contains " + file.AbsolutePath);
            return Android.Net.Uri.Parse($"content://{authority}/external/{relative.Replace('\\', '/')}");
        }
    }
}
