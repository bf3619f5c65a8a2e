/*
 * Declares operations on external apps by package name, most reporting an
 * ExternalAppLauncherStatus whose default value is Unknown, while ExternalAppInstaller returns a
 * bool.
 */
namespace CoreRemoteController.SRC.Utils
{
    public enum ExternalAppLauncherStatus
    {
        Unknown,
        Success,
        Failed,
        NotSupported,
        InstallRequired
    }
    public interface iExternalAppHandler
    {
        ExternalAppLauncherStatus OpenApp(string packageName);
        ExternalAppLauncherStatus InstallStore(string packageName);
        ExternalAppLauncherStatus StopApp(string packageName);
        bool ExternalAppInstaller(string packagePath);
    }
}
