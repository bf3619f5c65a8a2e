using System.Text.Json.Nodes;

namespace CoreRemoteController.Tests;

/// <summary>
/// J28 and J29: the Android flavour (README's Android start) as a child process through the
/// Android host stand-in, with its own device settings file, against the server stand-in.
/// </summary>
public class AndroidTests
{
    [Fact]
    public void J28_Start_TakesTheMulticastLockBeforeDiscoveryAndShowsTheWifiAddress()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = new AppRun(ports, android: device => device["WifiIpAddress"] = "10.11.12.13");
        string screen = app.Send("screen");
        Assert.Contains("page: ConnectionPage", screen);
        Assert.Contains("Client IPs:10.11.12.13", screen);
        Assert.Contains("window: MainActivity resumed, phone", screen);
        // Printed while the app starts, before the first screen and before discovery finds the server.
        Assert.StartsWith("android: wifi multicast lock acquired", app.Log);
        app.WaitFor("lblServerName \"COREAUDIO-LIVING\"");
    }

    [Fact]
    public void J29_MappedInstalledPackage_IsLaunched()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = new AppRun(ports, android: Installed("com.roon.mobile"));
        StartAndOpenRemote(app, "Roon");
        Assert.Contains("android: start activity android.intent.action.MAIN package=com.roon.mobile category=android.intent.category.LAUNCHER flags=NewTask", app.Log);
    }

    [Fact]
    public void J29_MappedNotInstalled_InstallRequiredOpensTheStorePage()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = new AppRun(ports, android: Installed());
        StartAndOpenRemote(app, "Roon");
        Assert.Contains("android: start activity android.intent.action.VIEW market://details?id=com.roon.mobile flags=NewTask", app.Log);
        Assert.DoesNotContain("android.intent.action.MAIN", app.Log);
    }

    [Fact]
    public void J29_NameWithoutAndroidApp_NotSupportedOffersRdp()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = new AppRun(ports, android: Installed());
        StartAndOpenRemote(app, "Web");
        app.WaitFor("Do you want to connect with RDP client?");
        Assert.DoesNotContain("android: start activity", app.Log);
    }

    [Fact]
    public void J29_UnknownName_Fails()
    {
        // A batch name the Android mapping does not hold.
        var ports = new Ports();
        using var server = new ServerRun(ports, Rename("ROON", "ROON SERVER"));
        using var app = new AppRun(ports, android: Installed("com.roon.mobile"));
        StartAndOpenRemote(app, "Roon");
        app.WaitFor("Failed to open Roon remote control application!");
        Assert.DoesNotContain("android: start activity", app.Log);
    }

    [Fact]
    public void J29_TheDownloadsFolderHoldsTheExceptionLog()
    {
        // As J27: the server reports a keyboard that is no culture and the user settings view fails on it.
        var ports = new Ports();
        using var server = new ServerRun(ports, data => data.Replace("\"Keyboard\": \"hu-HU\"", "\"Keyboard\": \"no keyboard!\""));
        using var app = new AppRun(ports, android: Installed());
        StartAndConnect(app);
        app.ShowSettings("USER SETTINGS");
        app.Send("click USER SETTINGS", 5);
        Assert.True(app.WaitForExit(30));
        Assert.Contains("CultureNotFoundException", File.ReadAllText(Path.Combine(app.Downloads, "exception.txt")));
    }

    [Fact]
    public void J29_TheDownloadedApkIsHandedToTheInstaller()
    {
        // The remote-desktop app is not installed: RDP offers its download from the releases page.
        using var site = new ServerPageTests.ReleasesSite();
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = new AppRun(ports, android: Installed(), env: new Dictionary<string, string>
        {
            ["CORE_RDP_RELEASES_URL"] = site.Url + "releases",
            ["SSL_CERT_FILE"] = site.CertificateFile,
        });
        StartAndConnect(app);
        app.Send("flyout");
        app.Send("click RDP");
        app.WaitFor("IP address : 127.0.0.1");
        app.Send("click OK");
        app.WaitFor("Do you want to download it ?");
        app.Send("click Yes");
        Assert.True(SpinWait.SpinUntil(() => app.Log.Contains("android: start activity for result"), 30000), app.Errors);
        Assert.Equal(ServerPageTests.ReleasesSite.Installer, File.ReadAllBytes(Path.Combine(app.Downloads, "rustdesk-1.4.4-aarch64-signed.apk")));
        Assert.Contains("android: start activity for result 1: android.intent.action.VIEW content://com.companyname.coreremotecontroller.fileProvider/external/Download/rustdesk-1.4.4-aarch64-signed.apk type=application/vnd.android.package-archive", app.Log);
    }

    /// <summary>The device settings with these packages installed (none of the stock ones).</summary>
    static Action<JsonObject> Installed(params string[] packages) =>
        device => device["InstalledPackages"] = new JsonArray(packages.Select(p => (JsonNode)p).ToArray());

    /// <summary>The server data with batch names replaced (pairs of old, new).</summary>
    static Func<string, string> Rename(params string[] renames) => data =>
    {
        for (int i = 0; i + 1 < renames.Length; i += 2)
            data = data.Replace($"\"Name\": \"{renames[i]}\"", $"\"Name\": \"{renames[i + 1]}\"");
        return data;
    };

    internal static void StartAndConnect(AppRun app)
    {
        app.Connect("lblServerName \"COREAUDIO-LIVING\"");
        app.WaitFor("page: CoreServerPage");
    }

    /// <summary>Connects to the found server, starts the application from its startup list, then taps Remote Control.</summary>
    static void StartAndOpenRemote(AppRun app, string item)
    {
        StartAndConnect(app);
        app.WaitFor($"Label \"{item}\"");
        app.Send("click " + item);
        app.WaitFor("Start Application ?");
        app.Send("click btnOK");
        app.WaitFor("page: ThirdPartyApplicationPage");
        app.Send("click Remote Control");
    }
}
