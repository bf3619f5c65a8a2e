using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Text.Json;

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
        using var server = new AndroidServerRun(new Ports());
        using var app = new AndroidRun(server.Ports, wifi: "10.11.12.13");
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
        using var server = new AndroidServerRun(new Ports(), "Roon", "ROON");
        using var app = new AndroidRun(server.Ports, installed: "com.roon.mobile");
        StartAndOpenRemote(app, "Roon");
        Assert.Contains("android: start activity android.intent.action.MAIN package=com.roon.mobile category=android.intent.category.LAUNCHER flags=NewTask", app.Log);
    }

    [Fact]
    public void J29_MappedNotInstalled_InstallRequiredOpensTheStorePage()
    {
        using var server = new AndroidServerRun(new Ports(), "Roon", "ROON");
        using var app = new AndroidRun(server.Ports);
        StartAndOpenRemote(app, "Roon");
        Assert.Contains("android: start activity android.intent.action.VIEW market://details?id=com.roon.mobile flags=NewTask", app.Log);
        Assert.DoesNotContain("android.intent.action.MAIN", app.Log);
    }

    [Fact]
    public void J29_NameWithoutAndroidApp_NotSupportedOffersRdp()
    {
        using var server = new AndroidServerRun(new Ports());
        using var app = new AndroidRun(server.Ports);
        StartAndOpenRemote(app, "Web");
        app.WaitFor("Do you want to connect with RDP client?");
        Assert.DoesNotContain("android: start activity", app.Log);
    }

    [Fact]
    public void J29_UnknownName_Fails()
    {
        // The stock server names its batch "Roon", which the Android mapping (ROON) does not hold.
        using var server = new AndroidServerRun(new Ports());
        using var app = new AndroidRun(server.Ports, installed: "com.roon.mobile");
        StartAndOpenRemote(app, "Roon");
        app.WaitFor("Failed to open Roon remote control application!");
        Assert.DoesNotContain("android: start activity", app.Log);
    }

    /// <summary>Connects to the found server, starts the application from its startup list, then taps Remote Control.</summary>
    static void StartAndOpenRemote(AndroidRun app, string item)
    {
        app.WaitFor("lblServerName \"COREAUDIO-LIVING\"");
        app.Send("pick lsvServers 0");
        app.Send("click Connect");
        app.WaitFor("page: CoreServerPage");
        app.WaitFor($"Label \"{item}\"");
        app.Send("click " + item);
        app.WaitFor("Start Application ?");
        app.Send("click btnOK");
        app.WaitFor("page: ThirdPartyApplicationPage");
        app.Send("click Remote Control");
    }
}

/// <summary>
/// The Android flavour (bin/Android) in a child process with its own device settings file: typed
/// commands in, the text screen out; Log keeps everything printed since the start.
/// </summary>
sealed class AndroidRun : IDisposable
{
    static string Meta(string key) => typeof(AndroidRun).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == key).Value!;

    readonly Process m_Process;
    readonly StringBuilder m_Output = new();
    readonly StringBuilder m_Log = new();
    readonly SemaphoreSlim m_Done = new(0);

    public string Home { get; } = Directory.CreateTempSubdirectory("core-android-").FullName;

    public AndroidRun(Ports ports, string wifi = "127.0.0.1", bool canInstall = true, params string[] installed)
    {
        var device = Path.Combine(Home, "device.json");
        File.WriteAllText(device, JsonSerializer.Serialize(new
        {
            Model = "Pixel 7", Manufacturer = "Google", Version = "14", Idiom = "Phone",
            DisplayWidth = 1080, DisplayHeight = 2400, DisplayDensity = 2.625,
            PackageName = "com.companyname.coreremotecontroller",
            WifiIpAddress = wifi, StorageRoot = "storage/emulated/0",
            CanRequestPackageInstalls = canInstall, InstalledPackages = installed,
        }));
        var dll = Path.Combine(Meta("RepoRoot"), "002_CoreRemoteController", "bin", "Android", Meta("Configuration"), "net10.0", "CoreRemoteController.dll");
        var start = new ProcessStartInfo("dotnet", dll)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        ports.Apply(start.Environment);
        start.Environment["ANDROID_DEVICE_FILE"] = device;
        start.Environment["CORE_APPDATA_DIR"] = Path.Combine(Home, "data");
        m_Process = Process.Start(start)!;
        m_Process.OutputDataReceived += (_, e) =>
        {
            if (e.Data == null) return;
            lock (m_Output) { m_Output.AppendLine(e.Data); m_Log.AppendLine(e.Data); }
            if (e.Data == "> done") m_Done.Release();
        };
        m_Process.ErrorDataReceived += (_, _) => { };
        m_Process.BeginOutputReadLine();
        m_Process.BeginErrorReadLine();
    }

    public string Downloads => Path.Combine(Home, "storage", "emulated", "0", "Download");

    public string Log { get { lock (m_Output) return m_Log.ToString(); } }

    public string Send(string command, int timeoutSeconds = 60)
    {
        lock (m_Output) m_Output.Clear();
        m_Process.StandardInput.WriteLine(command);
        if (!m_Done.Wait(TimeSpan.FromSeconds(timeoutSeconds)))
            throw new TimeoutException($"'{command}' did not finish: {Log}");
        lock (m_Output) return m_Output.ToString();
    }

    public string WaitFor(string expected, int timeoutSeconds = 30)
    {
        var until = DateTime.UtcNow.AddSeconds(timeoutSeconds);
        string screen;
        do
        {
            screen = Send("screen");
            if (screen.Contains(expected)) return screen;
            Thread.Sleep(300);
        } while (DateTime.UtcNow < until);
        throw new Xunit.Sdk.XunitException($"'{expected}' never shown; last screen:\n{screen}");
    }

    public void Dispose()
    {
        try
        {
            if (!m_Process.HasExited)
            {
                m_Process.StandardInput.WriteLine("quit");
                if (!m_Process.WaitForExit(5000)) m_Process.Kill(true);
            }
        }
        catch (InvalidOperationException) { }
        m_Process.Dispose();
    }
}

/// <summary>The server stand-in on 127.0.0.1 at the given ports, its data file a copy of the stock one
/// with batch names replaced (pairs of old, new).</summary>
sealed class AndroidServerRun : IDisposable
{
    readonly Process m_Process;

    public Ports Ports { get; }

    public AndroidServerRun(Ports ports, params string[] renames)
    {
        Ports = ports;
        var data = File.ReadAllText(Path.Combine(Path.GetDirectoryName(AppRun.Built("stubs/CoreAudioServer", "CoreAudioServer"))!, "data.json"));
        for (int i = 0; i + 1 < renames.Length; i += 2)
            data = data.Replace($"\"Name\": \"{renames[i]}\"", $"\"Name\": \"{renames[i + 1]}\"");
        var file = Path.Combine(Directory.CreateTempSubdirectory("core-server-").FullName, "data.json");
        File.WriteAllText(file, data);
        var start = new ProcessStartInfo("dotnet")
        {
            ArgumentList = { AppRun.Built("stubs/CoreAudioServer", "CoreAudioServer"),
                "--GRPCServicePort", ports.Grpc.ToString(), "--ServerPort", ports.Server.ToString(), "--ClientPort", ports.Client.ToString(),
                "--Bind", "127.0.0.1", "--MulticastServerIP", "127.0.0.1", "--MulticastClientIP", "127.0.0.1", "--DataFile", file },
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        m_Process = Process.Start(start)!;
        m_Process.OutputDataReceived += (_, _) => { };
        m_Process.ErrorDataReceived += (_, _) => { };
        m_Process.BeginOutputReadLine();
        m_Process.BeginErrorReadLine();
    }

    public void Dispose()
    {
        if (!m_Process.HasExited) m_Process.Kill(true);
        m_Process.Dispose();
    }
}
