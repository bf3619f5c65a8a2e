namespace CoreRemoteController.Tests;

/// <summary>Discovery, connect, disconnect and reconnect (J2, J4-J7) against the server stand-in.</summary>
public class ConnectionTests
{
    [Fact]
    public void J2_Discovery_ListsEachAnsweringServerOnce_AndRefreshQueriesAgain()
    {
        var ports = new Ports("127.0.0.2");
        using var server = new ServerRun(ports);
        using var app = new AppRun(ports);
        string screen = app.WaitFor("127.0.0.2");
        Assert.Contains("COREAUDIO-LIVING", screen);
        Assert.Contains("4.1.9280.31200", screen);
        Assert.Contains("CollectionView lsvServers (1 items)", screen);

        app.Send("wait 11");
        Assert.Contains("CollectionView lsvServers (1 items)", app.Send("screen"));

        app.Send("refresh rfvServer");
        app.WaitFor("CollectionView lsvServers (1 items)");
    }

    [Fact]
    public void J4_Loopback_TheTimerConnectsToTheServerOnThisMachine()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = new AppRun(ports);
        app.Send("flyout");
        string screen = app.WaitFor("item: SERVER");
        Assert.Contains("item: SETTINGS", screen);
        Assert.DoesNotContain("item: CONNECTION", screen);
    }

    [Fact]
    public void J5_Connect_ShowsServerAndSettings_SavesTheServer_AndReconnectsAfterARestart()
    {
        var ports = new Ports("127.0.0.2");
        using var server = new ServerRun(ports);
        string home;
        using (var app = new AppRun(ports))
        {
            home = app.Home;
            app.Connect("127.0.0.2");
            app.Send("flyout");
            string screen = app.WaitFor("item: SERVER");
            Assert.Contains("item: SETTINGS", screen);
            Assert.DoesNotContain("item: CONNECTION", screen);
            Assert.Contains("127.0.0.2", File.ReadAllText(Path.Combine(home, "AppData", "ClientSetup.json")));
        }
        using var restarted = new AppRun(ports, home);
        restarted.Send("flyout");
        restarted.WaitFor("item: SERVER");
    }

    [Fact]
    public void J5_Connect_AdminModeOnTheServerReleasesAlwaysOnTop()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports, data => data.Replace("\"SurfaceAdminMode\": false", "\"SurfaceAdminMode\": true"));
        using var app = new AppRun(ports);
        app.WaitFor("page: CoreServerPage");
        app.WaitFor("window: maximized, borderless, no title bar, not on top");
    }

    [Fact]
    public void J5_Connect_WhenTheServerIsGone_ShowsConnectionFailed()
    {
        var ports = new Ports("127.0.0.2");
        var server = new ServerRun(ports);
        using var app = new AppRun(ports);
        app.WaitFor("127.0.0.2");
        server.Dispose();
        app.Send("pick lsvServers 0");
        app.Send("click Connect");
        app.WaitFor("Connection failed to server");
    }

    [Fact]
    public void J6_Resume_WhileDisconnected_ReconnectsToTheLastServer()
    {
        var ports = new Ports("127.0.0.2");
        using var server = new ServerRun(ports);
        using var app = new AppRun(ports);
        app.Connect("127.0.0.2");
        app.Send("flyout");
        app.WaitFor("item: SERVER");
        app.Send("click Disconnect");
        app.WaitFor("page: ConnectionPage");

        // A resume with no stop before it changes nothing.
        app.Send("resume");
        app.Send("stop");
        app.Send("resume");
        app.Send("flyout");
        app.WaitFor("item: SERVER");
    }

    [Fact]
    public void J7_Flyout_RestartAndShutdown_AskFirst_ThenTheServerGoesDownAndTheAppDisconnects()
    {
        foreach (var (button, title) in new[] { ("Restart", "RESTART SERVER?"), ("Shutdown", "SHUTDOWN SERVER?") })
        {
            var ports = new Ports();
            using var server = new ServerRun(ports);
            using var app = new AppRun(ports);
            app.Send("flyout");
            app.WaitFor("item: SERVER");
            app.Send("click " + button);
            app.WaitFor(title);
            app.Send("click Yes");
            app.WaitFor("page: ConnectionPage");
            // The disconnect closes the flyout from a listener thread: open it once that is done.
            app.Send("wait 1");
            app.Send("flyout");
            Assert.DoesNotContain("GRPC ERROR", app.WaitFor("item: CONNECTION"));
        }
    }
}
