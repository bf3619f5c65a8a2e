using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;

namespace CoreRemoteController.Tests;

/// <summary>
/// The server page, starting applications from their tiles, the running application page and the
/// flyout's WWW and RDP (J8-J12), with the popups they open, against the server stand-in.
/// </summary>
public class ServerPageTests
{
    /// <summary>The server's data file with a change made to it.</summary>
    internal static Func<string, string> Data(Action<JsonNode> edit) => json =>
    {
        var data = JsonNode.Parse(json)!;
        edit(data);
        return data.ToJsonString();
    };

    static JsonNode UISetup(JsonNode data) => data["Setup"]!["DeviceSettings"]!["CoreUISetup"]!;

    internal static JsonArray Installed(JsonNode data) => data["Setup"]!["ThirdpartySettings"]!["InstalledBatches"]!.AsArray();

    /// <summary>Taps the Roon tile of the server page and confirms the start.</summary>
    static void StartRoon(AppRun app)
    {
        app.WaitFor("CollectionView cowApplications (3 items)");
        app.Send("click Roon");
        app.WaitFor("Do you want to start Roon?");
        app.Send("click Yes");
    }

    [Fact]
    public void J10_ServerPage_ShowsTheServer_AndSavesTheNewApplicationOrderOnTheServer()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using (var app = new AppRun(ports))
        {
            // The mode image is set once the server answers GetSytemInfo.
            string screen = app.WaitFor("imgSystemMode mp_ram.png");
            foreach (var shown in new[] { "CPU:", " %\"", "FREE MEM:", " Gb\"", "Intel(R) Ethernet I219-V\"\n  Label \"127.0.0.1\"",
                         "STARTUP:\"\n  Label \"Audirvana Studio\"", "lblServerTime \"20", "Button \"Int 10\"", "Button \"24\"",
                         "CollectionView cowApplications (3 items)", "Roon music server and player" })
                Assert.Contains(shown, screen);
            Assert.DoesNotContain("Save the new application order", screen);

            app.Send("drag cowApplications 2 0");
            app.WaitFor("btnSaveAppOrder \"Save the new application order\"");
            app.Send("click btnSaveAppOrder");
            app.WaitGone("Save the new application order");
        }
        // The server keeps the order: a newly started app shows it.
        using var again = new AppRun(ports);
        string tiles = again.WaitFor("CollectionView cowApplications (3 items)");
        int list = tiles.IndexOf("cowApplications"), web = tiles.IndexOf("\"Web\"", list), audirvana = tiles.IndexOf("\"Audirvana Studio\"", list);
        Assert.True(web >= 0 && audirvana >= 0 && web < audirvana, tiles);
    }

    [Fact]
    public void J10_J11_IconTiles_StartTheTappedApplicationAfterConfirmation()
    {
        var ports = new Ports();
        // The server answers a start 3 s after it reports the application running.
        using var server = new ServerRun(ports, Data(d => UISetup(d)["ThirdAppOnlyIcons"] = true), "--StartSeconds", "3");
        using var app = new AppRun(ports);
        string screen = app.WaitFor("CollectionView cowApplications (3 items)");
        Assert.DoesNotContain("Roon music server and player", screen);

        // No starts nothing; Yes starts it.
        app.Send("click Roon");
        app.WaitFor("Do you want to start Roon?");
        app.Send("click No");
        app.WaitGone("popup:");
        app.Send("click Roon");
        app.WaitFor("Do you want to start Roon?");
        Assert.DoesNotContain("running ROON", server.Output);
        app.Send("click Yes");
        // Running arrives while the start's progress popup is open: the page opens beneath it.
        Assert.Contains("popup: ProgressIndicatorPopup", app.WaitFor("lblRunningApp \"Roon\""));
        server.WaitFor("running ROON");
        Assert.Contains("page: ThirdPartyApplicationPage", app.WaitGone("popup:"));
        app.ShowSettings("page: SettingsPage");
    }

    [Fact]
    public void J12_ConnectingWhileAnApplicationRuns_OpensItsPageOnce_AndDisconnectShowsTheConnectionPage()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using (var first = new AppRun(ports))
        {
            StartRoon(first);
            server.WaitFor("running ROON");
        }
        using var app = new AppRun(ports);
        app.WaitFor("lblRunningApp \"Roon\"");
        app.Send("click Stop");
        app.WaitFor("page: CoreServerPage");
        app.Send("flyout");
        app.Send("click Disconnect");
        app.WaitFor("page: ConnectionPage");
    }

    [Fact]
    public void J11_StartAppImmediately_ReportsAFailure_AndTheWwwTileOpensThePickedWebsite()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports, Data(d =>
        {
            UISetup(d)["ThirdAppOnlyIcons"] = true;
            UISetup(d)["StartAppImmediately"] = true;
            // A batch with nothing in it does not start.
            Installed(d).First(b => (string)b!["Name"]! == "ROON")!["Batch"] = new JsonArray();
        }));
        using var app = new AppRun(ports);
        app.WaitFor("CollectionView cowApplications (3 items)");

        app.Send("click Roon");
        string screen = app.WaitFor("Roon is not started successfully");
        Assert.DoesNotContain("Do you want to start", screen);
        app.Send("click OK");
        app.WaitGone("popup:");

        app.Send("click Web");
        app.WaitFor("popup: ItemSelectorPopup");
        app.Send("pick cvItems 1");
        app.WaitFor("SoundCloud");
        app.Send("click btnOK");
        server.WaitFor("website https://www.soundcloud.com");
        app.WaitFor("lblRunningApp \"Web\"");
    }

    [Fact]
    public void J12_RunningApplicationPage_RestartRemoteRdpAndStop_ThenTheWindowIsMaximizedAgain()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = new AppRun(ports);
        StartRoon(app);
        string screen = app.WaitFor("page: ThirdPartyApplicationPage");
        Assert.Contains("lblRunningApp \"Roon\"", screen);
        // HideIconWindowIfAppStarted is off: the remote app is not opened by itself.
        Assert.Contains("window: maximized", screen);

        app.Send("click Restart");
        server.WaitFor("restarted ROON");

        // The server is this machine: the remote app is the server's own desktop, so the window
        // steps aside.
        app.Send("click Remote Control");
        app.WaitFor("window: minimized, borderless, no title bar, not on top");

        app.Send("click RDP");
        app.WaitFor("IP address : 127.0.0.1");
        app.Send("click OK");
        app.WaitGone("popup:");

        app.Send("click Stop");
        server.WaitFor("stopped ROON");
        screen = app.WaitFor("window: maximized, borderless, no title bar, always on top");
        Assert.Contains("page: CoreServerPage", screen);
    }

    [Fact]
    public void J12_HideIconWindowIfAppStarted_TheRemoteAppOpensWithThePage()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports, Data(d => UISetup(d)["HideIconWindowIfAppStarted"] = true));
        using var app = new AppRun(ports);
        StartRoon(app);
        app.WaitFor("page: ThirdPartyApplicationPage");
        app.WaitFor("window: minimized");

        app.Send("click Stop");
        app.WaitFor("window: maximized");
    }

    [Fact]
    public void J12_RemoteControl_WithNoLocalAppForTheApplication_OffersRdp()
    {
        var ports = new Ports("127.0.0.2");
        using var server = new ServerRun(ports);
        using var app = new AppRun(ports);
        app.Connect("127.0.0.2");
        StartRoon(app);
        app.WaitFor("page: ThirdPartyApplicationPage");

        app.Send("click Remote Control");
        app.WaitFor("Remote control application does not exist to control Roon.");
        app.Send("click Yes");
        app.WaitFor("IP address : 127.0.0.2");
    }

    [Fact]
    public void J8_Www_TheServerOpensThePickedWebsite_OrAFailureIsReported()
    {
        foreach (bool browser in new[] { true, false })
        {
            var ports = new Ports();
            using var server = new ServerRun(ports, Data(d => { if (!browser) Installed(d).RemoveAt(2); }));
            using var app = new AppRun(ports);
            app.Send("flyout");
            app.WaitFor("Button \"WWW\"");
            // Cancel opens nothing.
            app.Send("click WWW");
            app.WaitFor("popup: ItemSelectorPopup");
            app.Send("click Cancel");
            app.WaitGone("popup:");
            app.Send("flyout");
            app.Send("click WWW");
            app.WaitFor("popup: ItemSelectorPopup");
            Assert.DoesNotContain("website", server.Output);
            app.Send("pick cvItems 1");
            app.WaitFor("\"Open\nSoundCloud\"");
            app.Send("click btnOK");
            if (browser)
            {
                server.WaitFor("website https://www.soundcloud.com");
                app.WaitFor("lblRunningApp \"Web\"");
            }
            else
                app.WaitFor("SoundCloud is not started successfully");
        }
    }

    [Fact]
    public void J9_Rdp_ClipboardServerHostMessage_DownloadsTheNewestInstaller_AndStopRdp()
    {
        using var site = new ReleasesSite();
        var ports = new Ports("127.0.0.2");
        using var server = new ServerRun(ports);
        string home = Directory.CreateTempSubdirectory("core-app-").FullName;
        // The installer goes to %PUBLIC%\Downloads, as the code names it.
        string downloads = Directory.CreateDirectory(Path.Combine(home, "Public") + "\\Downloads").FullName;
        using var app = new AppRun(ports, home, env: new Dictionary<string, string>
        {
            ["CORE_RDP_RELEASES_URL"] = site.Url + "releases",
            ["SSL_CERT_FILE"] = site.CertificateFile,
            ["PUBLIC"] = Path.Combine(home, "Public"),
        });
        app.Connect("127.0.0.2");
        app.Send("flyout");
        string screen = app.WaitFor("item: SERVER");
        Assert.DoesNotContain("Stop RDP", screen);

        string clicked = app.Send("click RDP");
        string message = app.WaitFor("IP address : 127.0.0.2");
        Assert.Contains("clipboard: 127.0.0.2", clicked + message);
        app.Send("click OK");
        app.WaitFor("Do you want to download it ?");
        app.Send("click Yes");

        string installer = Path.Combine(downloads, "rustdesk-1.4.4-x86_64.exe");
        for (int i = 0; i < 100 && !(File.Exists(installer) && new FileInfo(installer).Length == ReleasesSite.Installer.Length); i++) Thread.Sleep(300);
        Assert.Equal(ReleasesSite.Installer, File.ReadAllBytes(installer));
        Assert.Equal(new[] { "/releases", "/download/1.4.4/rustdesk-1.4.4-x86_64.exe" }, site.Requests);
        // The installer is then started through the shell (ProcessUtils); on this host that fails,
        // a Windows installer being no program here, and the app logs it.
        for (int i = 0; i < 30 && !app.Errors.Contains("ExternalAppInstaller"); i++) Thread.Sleep(300);
        Assert.Contains($"ExternalAppInstaller : An error occurred trying to start process '{installer}'", app.Errors);

        app.Send("flyout");
        app.WaitFor("Button \"Stop RDP\"");
        app.Send("click Stop RDP");
        app.WaitGone("Stop RDP");
    }

    /// <summary>
    /// A releases page and its newest installers (Windows and Android) served over HTTPS on
    /// 127.0.0.1 (the page's links are https ones); the app trusts its certificate through SSL_CERT_FILE.
    /// </summary>
    [Fact]
    public void J9_Rdp_ADownloadThatFails_IsReported()
    {
        using var site = new ReleasesSite("1.4.9");
        var ports = new Ports("127.0.0.2");
        using var server = new ServerRun(ports);
        using var app = new AppRun(ports, env: new Dictionary<string, string>
        {
            ["CORE_RDP_RELEASES_URL"] = site.Url + "releases",
            ["SSL_CERT_FILE"] = site.CertificateFile,
        });
        app.Connect("127.0.0.2");
        app.Send("flyout");
        app.WaitFor("item: SERVER");
        app.Send("click RDP");
        app.WaitFor("IP address : 127.0.0.2");
        app.Send("click OK");
        app.WaitFor("Do you want to download it ?");
        app.Send("click Yes");
        // The newest release listed (1.4.9) is not there.
        app.WaitFor("404");
        Assert.Contains("/download/1.4.9/rustdesk-1.4.9-x86_64.exe", site.Requests);
    }

    internal sealed class ReleasesSite : IDisposable
    {
        public static readonly byte[] Installer = Encoding.ASCII.GetBytes("MZ installer of rustdesk 1.4.4");

        readonly TcpListener m_Listener = new(IPAddress.Loopback, 0);
        readonly X509Certificate2 m_Certificate;
        readonly List<string> m_Requests = new();

        public string Url { get; }
        public string CertificateFile { get; } = Path.GetTempFileName();
        public string[] Requests { get { lock (m_Requests) return m_Requests.ToArray(); } }

        readonly string m_Missing;

        /// <param name="missing">a newer release the page lists but the site does not serve</param>
        public ReleasesSite(string missing = "")
        {
            m_Missing = missing;
            using var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var names = new SubjectAlternativeNameBuilder();
            names.AddIpAddress(IPAddress.Loopback);
            request.CertificateExtensions.Add(names.Build());
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            using var made = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
            m_Certificate = X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);
            File.WriteAllText(CertificateFile, made.ExportCertificatePem());
            m_Listener.Start();
            Url = $"https://127.0.0.1:{((IPEndPoint)m_Listener.LocalEndpoint).Port}/";
            _ = Task.Run(Serve);
        }

        string Page => string.Join("\n",
            $"<a href=\"{Url}download/1.4.3/rustdesk-1.4.3-x86_64.exe\">rustdesk-1.4.3-x86_64.exe</a>",
            $"<a href=\"{Url}download/1.4.4/rustdesk-1.4.4-aarch64-signed.apk\">rustdesk-1.4.4-aarch64-signed.apk</a>",
            $"<a href=\"{Url}download/1.4.4/rustdesk-1.4.4-x86_64.exe\">rustdesk-1.4.4-x86_64.exe</a>",
            m_Missing == "" ? "" : $"<a href=\"{Url}download/{m_Missing}/rustdesk-{m_Missing}-x86_64.exe\">rustdesk-{m_Missing}-x86_64.exe</a>");

        async Task Serve()
        {
            while (true)
            {
                using var client = await m_Listener.AcceptTcpClientAsync();
                using var tls = new SslStream(client.GetStream());
                await tls.AuthenticateAsServerAsync(m_Certificate);
                using var reader = new StreamReader(tls, leaveOpen: true);
                string path = (await reader.ReadLineAsync())!.Split(' ')[1];
                while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
                lock (m_Requests) m_Requests.Add(path);
                byte[] body = path == "/releases" ? Encoding.UTF8.GetBytes(Page) : path.StartsWith("/download/1.4.4/") ? Installer : [];
                await tls.WriteAsync(Encoding.ASCII.GetBytes($"HTTP/1.1 {(body.Length > 0 ? "200 OK" : "404 Not Found")}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n"));
                await tls.WriteAsync(body);
            }
        }

        public void Dispose()
        {
            m_Listener.Stop();
            File.Delete(CertificateFile);
        }
    }
}
