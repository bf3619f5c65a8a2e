namespace CoreRemoteController.Tests;

/// <summary>
/// The settings page and the server settings views (J13-J19) through the app as it starts,
/// against the server stand-in; what a view saves is read back from the server.
/// </summary>
public class SettingsTests
{
    static string Open(AppRun app, string button, string shown)
    {
        app.Send("click " + button);
        return app.WaitFor(shown);
    }

    [Fact]
    public void J13_SettingsPage_MenuSwitchesTheViewAndMarksTheChosenButton_BackReturnsToTheServerPage()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = AppRun.OpenSettings(ports);
        // The first view is the server settings, and its button is the one marked.
        string screen = app.Send("screen");
        Assert.Contains("CheckedButton btnSettings \"SERVER SETTINGS\" (checked)", screen);
        Assert.Contains("CheckedButton btnVersionUpdater \"VERSION UPDATE\" (unchecked)", screen);

        app.Send("click VERSION UPDATE");
        screen = app.WaitFor("btnInstallVersion");
        Assert.Contains("CheckedButton btnVersionUpdater \"VERSION UPDATE\" (checked)", screen);
        Assert.Contains("CheckedButton btnSettings \"SERVER SETTINGS\" (unchecked)", screen);

        app.Send("click 3RD PARTY SETTINGS");
        screen = app.WaitFor("APPLICATION SETTINGS");
        Assert.Contains("CheckedButton btn3RDSettings \"3RD PARTY SETTINGS\" (checked)", screen);
        Assert.Contains("CheckedButton btnVersionUpdater \"VERSION UPDATE\" (unchecked)", screen);
        // A sub-view and back through its Cancel.
        Open(app, "APPLICATION SETTINGS", "SETTINGS APPLICATION");
        app.Send("click btnCancel");
        app.WaitFor("INSTALL APPLICATION");

        app.Send("click SERVER SETTINGS");
        screen = app.WaitFor("SURFACE SETTINGS");
        Assert.Contains("CheckedButton btnSettings \"SERVER SETTINGS\" (checked)", screen);
        Assert.Contains("CheckedButton btn3RDSettings \"3RD PARTY SETTINGS\" (unchecked)", screen);

        app.Send("click btnBack");
        app.WaitFor("page: CoreServerPage");
    }

    [Fact]
    public void J14_VersionUpdater_InstallsANewerVersion_ThenOffersTheRestart_AndDisconnects()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = AppRun.OpenSettings(ports);
        Open(app, "VERSION UPDATE", "btnInstallVersion");
        app.Send("click Local Update");
        Assert.Contains("cvItems (2 items)", app.WaitFor("3.9.9101.14400"));
        app.Send("click Restore");
        Assert.Contains("cvItems (1 items)", app.WaitFor("4.0.9190.20000"));
        app.Send("click Online Update");
        app.WaitFor("4.2.9342.28800");

        app.Send("pick cvItems 0");
        app.Send("click btnInstallVersion");
        app.WaitFor("Do you want to install this version");
        app.Send("click Yes");
        // Newer than the running version: no warning, straight to the restart offer.
        string screen = app.WaitFor("Installation successful");
        Assert.Contains("4.2.9342.28800", screen);
        Assert.Contains("installed server version 4.2.9342.28800", server.Output);
        app.Send("click Yes");
        app.WaitFor("page: ConnectionPage");
        server.WaitFor("server software restarting", 10);
    }

    [Fact]
    public void J14_VersionUpdater_AnOlderVersionIsOnlyInstalledAfterTheWarning()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = AppRun.OpenSettings(ports);
        Open(app, "VERSION UPDATE", "btnInstallVersion");
        app.Send("click Online Update");
        app.WaitFor("4.0.9190.20000");
        app.Send("pick cvItems 2");
        app.Send("click btnInstallVersion");
        app.WaitFor("Do you want to install this version");
        app.Send("click Yes");
        string screen = app.WaitFor("older then the actual");
        Assert.Contains("Actual : 4.1.9280.31200", screen);
        app.Send("click No");
        app.WaitGone("popup:");
        Assert.DoesNotContain("installed server version", server.Output);

        app.Send("click btnInstallVersion");
        app.WaitFor("Do you want to install this version");
        app.Send("click Yes");
        app.WaitFor("older then the actual");
        app.Send("click Yes");
        app.WaitFor("Installation successful");
        Assert.Contains("installed server version 4.0.9190.20000", server.Output);
        app.Send("click No");
        app.WaitGone("popup:");
    }

    [Fact]
    public void J15_Surface_TogglesAreSavedToTheServerSetup_AndLoadFromItAgain()
    {
        var ports = new Ports();
        // Web first: the client leaves it out of the setup it saves.
        using var server = new ServerRun(ports, ServerPageTests.Data(d =>
        {
            var apps = ServerPageTests.Installed(d);
            var web = apps[2];
            apps.RemoveAt(2);
            apps.Insert(0, web);
        }));
        using (var app = AppRun.OpenSettings(ports))
        {
            Open(app, "SURFACE SETTINGS", "btnStartImediately");
            app.Send("click btnStartImediately");
            app.Send("click btnHideAppStarted");
            app.Send("click btnCloseAppClosed");
            app.Send("click OK");
            app.WaitFor("AUTOSTART SETTINGS");
            // The web tile stays on the server page, at its place, after the save.
            app.Send("click btnBack");
            string tiles = app.WaitFor("cowApplications (3 items)");
            int list = tiles.IndexOf("cowApplications"), web = tiles.IndexOf("\"Web\"", list);
            Assert.True(web >= 0 && web < tiles.IndexOf("[1]", list), tiles);
        }
        // A new app reads the setup from the server.
        using var again = AppRun.OpenSettings(ports);
        Open(again, "SURFACE SETTINGS", "btnStartImediately");
        string screen = again.Send("screen");
        Assert.Contains("btnStartImediately \"Start 3rd party application immediately.\" (checked)", screen);
        Assert.Contains("btnHideAppStarted \"Automatically hide the icon window when the application is Started.\" (checked)", screen);
        Assert.Contains("btnCloseAppClosed \"Automatically close the icon window when the application is Closed.\" (unchecked)", screen);
    }

    [Fact]
    public void J15_Surface_AdminModeStaysOffWithAWrongCode_OnAndroidToo()
    {
        // Android raises a button's Released before its Clicked: the prompt still comes first.
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using (var app = new AppRun(ports, android: _ => { }))
        {
            AndroidTests.StartAndConnect(app);
            app.ShowSettings();
            Open(app, "SURFACE SETTINGS", "btnAdminMode");
            app.Send("click btnAdminMode");
            app.WaitFor("Admin code");
            app.Send("type tbxText wrong");
            app.Send("click OK");
            Assert.Contains("btnAdminMode \"3rd party application force topmost \" (unchecked)", app.WaitGone("popup:"));
            app.Send("click OK");
            app.WaitFor("AUTOSTART SETTINGS");
        }
        // The server's setup has it off.
        using var again = AppRun.OpenSettings(ports);
        Open(again, "SURFACE SETTINGS", "btnAdminMode");
        Assert.Contains("btnAdminMode \"3rd party application force topmost \" (unchecked)", again.Send("screen"));
    }

    [Fact]
    public void J16_Autostart_ThePickedApplicationIsSavedToTheServerSetup()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = AppRun.OpenSettings(ports);
        Open(app, "AUTOSTART SETTINGS", "None application started");
        app.Send("pick cvItems 1");
        app.WaitFor("Autostart selected : Roon");
        app.Send("click OK");
        app.WaitFor("SURFACE SETTINGS");
        Open(app, "AUTOSTART SETTINGS", "None application started");
        Assert.Contains("Label lblMessage \"Roon\"", app.Send("screen"));
        app.Send("click btnBack");
        string screen = app.WaitFor("STARTUP:");
        Assert.Matches("Label \"STARTUP:\"\\s+Label \"Roon\"", screen);
    }

    [Fact]
    public void J16_Autostart_NoneIsSaved_AndANewAppShowsNone()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using (var app = AppRun.OpenSettings(ports))
        {
            Open(app, "AUTOSTART SETTINGS", "None application started");
            app.Send("click None application started");
            app.WaitFor("Label lblMessage \"None\"");
            app.Send("click OK");
            app.WaitFor("SURFACE SETTINGS");
        }
        using var again = AppRun.OpenSettings(ports);
        Open(again, "AUTOSTART SETTINGS", "None application started");
        Assert.Contains("Label lblMessage \"None\"", again.Send("screen"));
        again.Send("click btnBack");
        Assert.DoesNotMatch("Label \"STARTUP:\"\\s+Label \"Audirvana Studio\"", again.WaitFor("STARTUP:"));
    }

    [Fact]
    public void J17_Network_ListsTheReachableNetworks_AndChoosingOneSetsTheControlNetwork()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = AppRun.OpenSettings(ports);
        Open(app, "NETWORK SETTINGS", "Control network : Intel(R) Ethernet I219-V");
        string screen = app.Send("screen");
        Assert.Contains("cvItems (2 items)", screen);
        Assert.DoesNotContain("Realtek", screen);
        app.Send("pick cvItems 1");
        app.WaitFor("Control network : Intel(R) Wi-Fi 6 AX201 - 192.168.1.41");
        app.Send("click btnCancel");
        app.WaitFor("SURFACE SETTINGS");
        // The server page shows the server's control network.
        app.Send("click btnBack");
        app.WaitFor("192.168.1.41");
        Assert.Contains("Label \"Intel(R) Wi-Fi 6 AX201\"", app.Send("screen"));
    }

    [Fact]
    public void J18_RemoteHelp_SendsTheMail_AndRequestsRemoteAssistance()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = AppRun.OpenSettings(ports);
        Open(app, "REQUEST REMOTE", "btnSendEmail");
        app.Send("type txtRemoteHelpDescription The DAC drops out");
        app.Send("click btnSendEmail");
        app.WaitFor("Are you sure you want to send the email");
        app.Send("click OK");
        app.WaitFor("was sent to anna.kovacs@example.com");
        Assert.Contains("mail to anna.kovacs@example.com", server.Output);
        app.WaitGone("popup:");

        app.Send("click btnRequestRemoteAssistance");
        app.WaitFor("initiate a request for remote assistance");
        app.Send("click OK");
        app.WaitFor("Your remote assistant ID is :");
        Assert.Contains("mail to support@helpdesk.example", server.Output);
        app.Send("click btnOK");
        app.WaitFor("SURFACE SETTINGS");
    }

    [Fact]
    public void J18_RemoteHelp_WithoutTheUserMail_ShowsAMessageAndGoesBack()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports, data => data.Replace("\"UserMail\": \"anna.kovacs@example.com\"", "\"UserMail\": \"\""));
        using var app = AppRun.OpenSettings(ports);
        app.Send("click REQUEST REMOTE");
        app.WaitFor("Username and mail are required");
        app.Send("click OK");
        string screen = app.WaitGone("popup:");
        Assert.Contains("SURFACE SETTINGS", screen);
        Assert.DoesNotContain("btnSendEmail", screen);
    }

    [Fact]
    public void J19_System_SwitchesTheMode_ReadsInfoAndSpeed_AndOffersNoBackup()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = AppRun.OpenSettings(ports);
        // The author hid the backup and restore buttons.
        Assert.DoesNotContain("backup", Open(app, "SYSTEM SETTINGS", "running in RAM mode"));
        app.Send("click btnSSDMode");
        app.Send("wait 1");
        app.Send("click btnRequestSysinfo");
        string screen = app.WaitFor("System Info");
        Assert.Contains("System mode : RAM (next boot: SSD)", screen);
        Assert.Contains("Editor lblMessage", screen);
        app.Send("click OK");
        app.WaitGone("popup:");

        app.Send("click btnInternetSpeedTest");
        screen = app.WaitFor("Internet Speed");
        Assert.Contains("Test Server : Budapest - Magyar Telekom", screen);
        Assert.Matches(@"Download Speed : [\d.]+ Mbps", screen);
    }
}
