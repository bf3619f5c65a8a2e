/*
 * Opens a remote-control application through the shared external app launcher and reacts to the
 * status it returns. Depending on that status, the user gets an error dialog, an offer to fall
 * back to a RustDesk connection, or an install followed by a second open attempt.
 * DownloadAndInstallApp fetches an installer into a platform download folder and passes it to the
 * launcher. VerifyLocalServerConnection checks whether the connected server's IP is one of this
 * host's addresses. All state comes from GlobalModel.Instance.
 */
using System.Net;
using System.Net.Sockets;
using CoreRemoteController.SRC.Models;

namespace CoreRemoteController.SRC.Utils
{
    public class ExternalAppHandler
    {
        public static async Task OpenThirdPartyApp(string application)
        {
            ExternalAppLauncherStatus externalAppLauncherStatus = GlobalModel.Instance.ExternalAppLauncher.OpenApp(application);

            switch (externalAppLauncherStatus)
            {
                case ExternalAppLauncherStatus.Failed:
                    await GlobalModel.Instance.DialogService.ShowMessageBoxAsync(
                        "REMOTE CONTROLLER ERROR",
                        $"Failed to open {GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.RunningApplicatonBatch.UIName} remote control application!",
                        "OK");
                    break;
                case ExternalAppLauncherStatus.NotSupported:
                    // Only an OK answer starts RustDesk; any other answer ends the method with no
                    // further action.
                    var result = await GlobalModel.Instance.DialogService.ShowConfirmationAsync("REMOTE CONTROLLER WARNING", $"Remote control application does not exist to control {GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.RunningApplicatonBatch.UIName}.{Environment.NewLine}Do you want to connect with RDP client?");
                    if (result == Pages.Views.QueryViewResult.OK)
                    {
                        await RustdeskExtensions.RunOpenRemoteRustdesk();
                    }
                    break;
                case ExternalAppLauncherStatus.InstallRequired:
                    bool IsInstalled = false;
                    // This is an exact, case-sensitive match: only RUSTDESK is downloaded from the
                    // web, and every other name is installed through the store.
                    if (application == "RUSTDESK")
                    {
                        var openResult = await GlobalModel.Instance.DialogService.ShowConfirmationAsync("Remote controller download required", "RDP controller does not installaed. Do you want to download it ?");
                        if (openResult == Pages.Views.QueryViewResult.OK)
                        {
                            await DownloadAndInstallApp(await RustdeskExtensions.GetLastVersionDownloadLink());
                            // Reached only when DownloadAndInstallApp returns; an HTTP failure
                            // throws before this line and skips the reopen.
                            IsInstalled = true;
                        }
                    }
                    else
                    {
                        if (GlobalModel.Instance.ExternalAppLauncher.InstallStore(application) == ExternalAppLauncherStatus.Success)
                        {
                            IsInstalled = true;
                        }
                    }
                    if (IsInstalled)
                    {
                        // This is the second open attempt, and its status is not inspected, so no
                        // dialog follows it.
                        GlobalModel.Instance.ExternalAppLauncher.OpenApp(application);
                    }
                    break;
                // Unknown, Success and any other status need no follow-up.
                case ExternalAppLauncherStatus.Unknown:
                    break;
                case ExternalAppLauncherStatus.Success:
                    break;
                default:
                    break;
            }
        }

        public static async Task DownloadAndInstallApp(string downloadLink)
        {
            string downloadPath = "";
            if (DeviceInfo.Current.Platform == DevicePlatform.Android)
            {
                downloadPath = "/storage/emulated/0/Download/";
            }
            else if (DeviceInfo.Current.Platform == DevicePlatform.WinUI)
            {
                downloadPath = Environment.ExpandEnvironmentVariables("%PUBLIC%\\Downloads");
            }
            else if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
            {
                // On iOS the link itself goes to the installer, and nothing is downloaded or
                // saved.
                GlobalModel.Instance.ExternalAppLauncher.ExternalAppInstaller(downloadLink);
                return;
            }

            // A null or empty link does nothing. On platforms other than Android and Windows,
            // downloadPath stays empty, so Path.Combine yields just the file name.
            if (!string.IsNullOrEmpty(downloadLink))
            {
                using var httpClient = new HttpClient();
                var response = await httpClient.GetAsync(downloadLink);
                // A non-success status throws HttpRequestException, so nothing is written or
                // installed.
                response.EnsureSuccessStatusCode();

                // The whole installer is buffered in memory before it is written.
                var fileBytes = await response.Content.ReadAsByteArrayAsync();
                // Keeps the text after the last slash, so downloads/tool/setup.apk gives
                // setup.apk. With no slash, LastIndexOf returns -1, the count becomes 0, and the
                // whole link is the name.
                var exeFileName = downloadLink.Remove(0, downloadLink.LastIndexOf('/') + 1);
                // Get the path to the public downloads folder
                string filePath = Path.Combine(downloadPath, exeFileName);

                // Save the file
                await File.WriteAllBytesAsync(filePath, fileBytes);

                // Run the installer
                GlobalModel.Instance.ExternalAppLauncher.ExternalAppInstaller(filePath);
            }
        }

        public static bool VerifyLocalServerConnection()
        {
            bool verified = false;
            var serverIP = GlobalModel.Instance.ConnectedServerDeviceDescriptor.NetworkInfo.ServerIPAddress;

            var hostname = Dns.GetHostName();
            Console.WriteLine(hostname);
            IPAddress[] localIPs = Dns.GetHostByName(hostname).AddressList;

            foreach (IPAddress address in localIPs)
            {
                // Compares the server IP as a string against each local address's text form. The
                // first match ends the loop; no match returns false.
                if (serverIP == address.ToString())
                {
                    verified = true;
                    break;
                }
            }
            return verified;
        }
    }
}
