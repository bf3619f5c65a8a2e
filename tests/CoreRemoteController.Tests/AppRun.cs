using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;

namespace CoreRemoteController.Tests;

/// <summary>
/// Runs the app as its README start does (the Windows flavour through the WinUI host stand-in, or
/// the Android flavour through the Android host with its device settings file edited by
/// <c>android</c>) in a child process: typed commands in, the text screen out. Discovery is
/// pointed at 127.0.0.1 and the app data and downloads folders at a temporary home.
/// </summary>
sealed class AppRun : IDisposable
{
    static string Meta(string key) => typeof(AppRun).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == key).Value!;

    public static string Built(string project, string assembly, string flavour = "") =>
        Path.Combine(Meta("RepoRoot"), project, "bin", flavour, Meta("Configuration"), "net10.0", assembly + ".dll");

    public static int FreePort(SocketType type = SocketType.Stream)
    {
        using var socket = new Socket(AddressFamily.InterNetwork, type, type == SocketType.Stream ? ProtocolType.Tcp : ProtocolType.Udp);
        socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
        return ((IPEndPoint)socket.LocalEndPoint!).Port;
    }

    readonly Process m_Process;
    readonly StringBuilder m_Output = new();
    readonly StringBuilder m_Log = new();
    readonly StringBuilder m_Errors = new();
    readonly SemaphoreSlim m_Done = new(0);

    public string Home { get; }

    public string Downloads => Path.Combine(Home, m_Android ? "storage/emulated/0/Download" : "Downloads");

    readonly bool m_Android;

    public AppRun(Ports ports, string? home = null, string? netns = null, Action<JsonObject>? android = null, IDictionary<string, string>? env = null)
    {
        Home = home ?? Directory.CreateTempSubdirectory("core-app-").FullName;
        m_Android = android != null;
        string dll = Built("002_CoreRemoteController", "CoreRemoteController", m_Android ? "Android" : "");
        string storage = Path.Combine(Home, "storage");
        if (m_Android)
            Directory.CreateDirectory(Downloads); // as on a device
        // Inside a network namespace the test made, when one is given. An Android device's storage
        // is /storage, as the app names it: in a mount namespace of its own, the home's storage.
        var start = new ProcessStartInfo(netns != null ? "ip" : m_Android ? "unshare" : "dotnet",
            netns != null ? ["netns", "exec", netns, "dotnet", dll]
            : m_Android ? ["-m", "sh", "-c", "mkdir -p /storage && mount --bind \"$0\" /storage && exec dotnet \"$1\"", storage, dll]
            : [dll])
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        ports.Apply(start.Environment);
        start.Environment["CORE_APPDATA_DIR"] = Path.Combine(Home, "AppData");
        start.Environment["HOME"] = Home;
        if (android != null)
        {
            // The stock device settings beside the Android build, as the test edits them.
            var device = JsonNode.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(dll)!, "device.json")))!.AsObject();
            device["StorageRoot"] = "/storage/emulated/0";
            android(device);
            start.Environment["ANDROID_DEVICE_FILE"] = Path.Combine(Home, "device.json");
            File.WriteAllText(start.Environment["ANDROID_DEVICE_FILE"]!, device.ToJsonString());
        }
        foreach (var (key, value) in env ?? new Dictionary<string, string>()) start.Environment[key] = value;
        m_Process = Process.Start(start)!;
        m_Process.OutputDataReceived += (_, e) =>
        {
            if (e.Data == null) return;
            lock (m_Output) { m_Output.AppendLine(e.Data); m_Log.AppendLine(e.Data); }
            if (e.Data == "> done") m_Done.Release();
        };
        m_Process.ErrorDataReceived += (_, e) => { lock (m_Errors) m_Errors.AppendLine(e.Data); };
        m_Process.BeginOutputReadLine();
        m_Process.BeginErrorReadLine();
    }

    /// <summary>Types one command and returns what the screen printed for it.</summary>
    public string Send(string command, int timeoutSeconds = 60)
    {
        lock (m_Output) m_Output.Clear();
        m_Process.StandardInput.WriteLine(command);
        if (!m_Done.Wait(TimeSpan.FromSeconds(timeoutSeconds)))
            throw new TimeoutException($"'{command}' did not finish: {Output}");
        return Output;
    }

    /// <summary>Repeats `screen` until its text holds the expected text.</summary>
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
        throw new Xunit.Sdk.XunitException($"'{expected}' never shown; last screen:\n{screen}\nlog:\n{Errors}");
    }

    /// <summary>Repeats `screen` until its text no longer holds the text (a popup closed, a view left).</summary>
    public string WaitGone(string text, int timeoutSeconds = 30)
    {
        var until = DateTime.UtcNow.AddSeconds(timeoutSeconds);
        string screen;
        while ((screen = Send("screen")).Contains(text) && DateTime.UtcNow < until)
            Thread.Sleep(300);
        Assert.DoesNotContain(text, screen);
        return screen;
    }

    /// <summary>Waits until the connection page lists the server, selects it and connects.</summary>
    public void Connect(string listed)
    {
        WaitFor(listed);
        Send("pick lsvServers 0");
        Send("click Connect");
    }

    /// <summary>Opens the settings page from the flyout and waits until it shows the text.</summary>
    public string ShowSettings(string shown = "SURFACE SETTINGS")
    {
        Send("flyout");
        WaitFor("item: SETTINGS");
        Send("click SETTINGS");
        return WaitFor(shown);
    }

    /// <summary>Starts the app, which connects to the server on this machine by itself, and opens its settings page.</summary>
    public static AppRun OpenSettings(Ports ports)
    {
        var app = new AppRun(ports);
        app.ShowSettings();
        return app;
    }

    public string Output { get { lock (m_Output) return m_Output.ToString(); } }

    /// <summary>Everything printed since the start.</summary>
    public string Log { get { lock (m_Output) return m_Log.ToString(); } }

    public string Errors { get { lock (m_Errors) return m_Errors.ToString(); } }

    public bool WaitForExit(int seconds) => m_Process.WaitForExit(seconds * 1000);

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

/// <summary>
/// Free ports and the discovery addresses for one app and server pair. The server answers at
/// ServerIP: 127.0.0.1 is the loopback server the app connects to by itself (J4); another
/// loopback address, such as 127.0.0.2, is a server on the network that the app only lists.
/// </summary>
sealed class Ports(string serverIP = "127.0.0.1", string? discoveryIP = null)
{
    public string ServerIP { get; } = serverIP;
    public string DiscoveryIP { get; } = discoveryIP ?? serverIP;
    public int Grpc { get; private init; } = AppRun.FreePort();
    public int Server { get; private init; } = AppRun.FreePort(SocketType.Dgram);
    public int Client { get; private init; } = AppRun.FreePort(SocketType.Dgram);

    /// <summary>The same ports for a server at another address.</summary>
    public Ports At(string serverIP) => new(serverIP, DiscoveryIP) { Grpc = Grpc, Server = Server, Client = Client };

    public void Apply(IDictionary<string, string?> env)
    {
        env["CORE_MULTICAST_SERVER_IP"] = DiscoveryIP;
        env["CORE_MULTICAST_CLIENT_IP"] = "127.0.0.1";
        env["CORE_GRPC_PORT"] = Grpc.ToString();
        env["CORE_SERVER_PORT"] = Server.ToString();
        env["CORE_CLIENT_PORT"] = Client.ToString();
    }
}

/// <summary>The audio server stand-in (stubs/CoreAudioServer) on this machine, with its own copy of the data file.</summary>
sealed class ServerRun : IDisposable
{
    readonly Process m_Process;
    readonly StringBuilder m_Output = new();

    public ServerRun(Ports ports, Func<string, string>? editData = null, params string[] settings)
    {
        string dll = AppRun.Built("stubs/CoreAudioServer", "CoreAudioServer");
        string data = Path.Combine(Directory.CreateTempSubdirectory("core-server-").FullName, "data.json");
        string json = File.ReadAllText(Path.Combine(Path.GetDirectoryName(dll)!, "data.json"));
        File.WriteAllText(data, editData == null ? json : editData(json));
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        foreach (var arg in new[] { dll, "--Bind", ports.ServerIP, "--GRPCServicePort", ports.Grpc.ToString(),
                     "--ServerPort", ports.Server.ToString(), "--ClientPort", ports.Client.ToString(),
                     "--MulticastServerIP", ports.ServerIP, "--MulticastClientIP", "127.0.0.1", "--DataFile", data }.Concat(settings))
            start.ArgumentList.Add(arg);
        m_Process = Process.Start(start)!;
        using var ready = new ManualResetEventSlim();
        m_Process.OutputDataReceived += (_, e) =>
        {
            if (e.Data == null) return;
            lock (m_Output) m_Output.AppendLine(e.Data);
            if (e.Data.Contains("ready")) ready.Set();
        };
        m_Process.ErrorDataReceived += (_, e) => { lock (m_Output) m_Output.AppendLine(e.Data); };
        m_Process.BeginOutputReadLine();
        m_Process.BeginErrorReadLine();
        if (!ready.Wait(TimeSpan.FromSeconds(30)))
            throw new TimeoutException("server not ready: " + Output);
    }

    public string Output { get { lock (m_Output) return m_Output.ToString(); } }

    /// <summary>Waits until the server has printed the text.</summary>
    public void WaitFor(string text, int timeoutSeconds = 18)
    {
        SpinWait.SpinUntil(() => Output.Contains(text), timeoutSeconds * 1000);
        Assert.Contains(text, Output);
    }

    public void Dispose()
    {
        try { if (!m_Process.HasExited) m_Process.Kill(true); m_Process.WaitForExit(5000); }
        catch (InvalidOperationException) { }
        m_Process.Dispose();
    }
}
