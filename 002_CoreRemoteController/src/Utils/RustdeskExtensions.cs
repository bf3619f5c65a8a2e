/*
 * Finds a RustDesk download link for the current device, and starts or stops the RDP host on the
 * selected server over gRPC. GetLastVersionDownloadLink picks a package suffix by platform, scans
 * the releases page HTML line by line, and returns the link for the highest version it finds. On
 * iOS it returns a fixed beta link after showing a message box instead. RunOpenRemoteRustdesk and
 * StopRustdesk wrap their gRPC calls in GRPC.CallFunction and report outcomes through the shared
 * DialogService on GlobalModel.Instance.
 */
using CommonNetCore.CommunicationInterfaces.GRPCServices;
using CoreRemoteController.SRC.Models;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;

namespace CoreRemoteController.SRC.Utils;

public static class RustdeskExtensions
{
    /// <summary>
    /// The releases page read for the newest download link (CORE_RDP_RELEASES_URL at start).
    /// </summary>
    public static string ReleasesUrl { get; set; } = "https://github.com/rustdesk/rustdesk/releases";

    public static async Task<string> GetLastVersionDownloadLink()
    {
        // Platforms not matched below keep this placeholder, so normally no line matches and the
        // method returns null.
        var packageName = "unknown.xxx";

        if (DeviceInfo.Current.Platform == DevicePlatform.Android)
        {
            packageName = "aarch64-signed.apk";
        }
        else if(DeviceInfo.Current.Platform == DevicePlatform.WinUI)
        {
            packageName = "x86_64.exe";
        }
        else if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
        {
            await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Manual download required", "To join the RustDesk Remote Desktop beta, open the link on your iPhone, iPad, or Mac after you install TestFlight.");
            return "https://testflight.apple.com/join/KBG9EsZW";
        }

        var html = await CommonNetCore.UTILS.WebService.GetHTMLOfURL(ReleasesUrl);

        string? downloadLink = null;

        // Keeps only lines that name both the package suffix and an https link; on Windows, a line
        // containing "rustdesk-1.2.3-x86_64.exe" and "https:" qualifies.
        var links = html.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).Where(line => line.Contains(packageName) && line.Contains("https:")).ToList();

        Dictionary<string, string> versions = new();

        foreach (var line in links)
        {
            var startVersionIndex = line.IndexOf("rustdesk-") + "rustdesk-".Length;
            var endVersionIndex = line.IndexOf(packageName);
            
            // For that line, the text between the first "rustdesk-" and the suffix is "1.2.3-",
            // which is trimmed to "1.2.3".
            var version = line.Substring(startVersionIndex, endVersionIndex - startVersionIndex).Trim('-');
            
            // A repeated version keeps the first line it appeared on.
            versions.TryAdd(version, line);
        }

        if (versions.Keys.Count > 0)
        {
            // Versions that Version.TryParse rejects sort as 0.0, below any parsed version.
            var lastVersion = versions.Keys.OrderByDescending(v => Version.TryParse(v, out var parsed) ? parsed : new Version()).First();

            downloadLink = versions[lastVersion];
            
            var startDownloadIndex = downloadLink.IndexOf("https:");
            var endDownloadIndex = downloadLink.IndexOf(packageName) + packageName.Length;
            
            // Cuts the link from the first "https:" through the end of the package suffix,
            // dropping the surrounding markup.
            downloadLink = downloadLink.Substring(startDownloadIndex, endDownloadIndex - startDownloadIndex);
        }

        return downloadLink;
    }

    public static async Task RunOpenRemoteRustdesk()
    {
        await GlobalModel.Instance.GRPC.CallFunction(async () =>
        {
            var ipAddress = GlobalModel.Instance.ServerConnectionPageModel.SelectedServerViewModel.ServerIp;
            
            // The server IP goes on the clipboard before the host starts, so the user can paste it
            // into RustDesk.
            await Clipboard.SetTextAsync(ipAddress);
            
            CancellationTokenSource cancellationToken = new();
            GlobalModel.Instance.DialogService.ShowProgressIndicatorPopup("Starting RDP connection ...", "Please wait until RDP starts successfully!", cancellationToken.Token);
            
            GRPCSimpleBool result;
            try { result = await GlobalModel.Instance.GRPC.ThirdParty.StartLocalRDPApp(); }
            finally { cancellationToken.Cancel(); }
            
            if (result.Value == true)
            {
                await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("RDP connection ... ",
                    $"RDP has been successfully started on the server." + 
                    $"The IP address is already copied to the clipboard." + 
                    $"{Environment.NewLine}{Environment.NewLine}IP address : {ipAddress}{Environment.NewLine}Password : YOUR_PASSWORD");

                // The local RustDesk app is opened only after the server reports that the host
                // started.
                await ExternalAppHandler.OpenThirdPartyApp("RUSTDESK");
            }
            else
            {
                await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("RDP connection ... ",
                    $"RDP initialization failed!. {Environment.NewLine}Please try it again!");
            }
        });
    }

    internal static async Task StopRustdesk()
    {
        await GlobalModel.Instance.GRPC.CallFunction(async () =>
        {
            var result = await GlobalModel.Instance.GRPC.ThirdParty.StopRDPApp();
            
            // Only a failure is reported; a successful stop shows nothing.
            if (result.Value == false)
            {
                await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("RDP connection ... ",
                    $"Failed to close the RDP host." + 
                    $"{Environment.NewLine}Please try again!");
            }
        });
    }
}
