namespace CoreRemoteController.Tests;

/// <summary>
/// Controller and audio driver settings, and the 3rd-party and user settings (J20-J26), through the
/// app as it starts against the server stand-in.
/// </summary>
public class ThirdPartySettingsTests
{
    static string SSD(string data) => data.Replace("\"RAM\"", "\"SSD\"");

    static void Open(AppRun app, string menu, string view, string title)
    {
        app.Send("click " + menu);
        app.WaitFor(view);
        app.Send("click " + view);
        app.WaitFor(title);
    }

    [Fact]
    public void J20_ControllerSettings_ShowTheClocksAtOnce_SwitchTheBacklight_AndSetItsIntensity()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = AppRun.OpenSettings(ports);
        app.Send("click SERVER SETTINGS");
        app.WaitFor("CONTROLLER SETTINGS");
        app.Send("click CONTROLLER SETTINGS");
        // The four oscillators' status is there as the view opens.
        string screen = app.Send("screen");
        Assert.Contains("Label \"Voltage : 12.02\"", screen);
        Assert.Contains("Label \"External reference : False\"", screen);
        Assert.Contains("Label \"Locked : False\"", screen);
        Assert.Contains("Backlight intensity : 70", screen);

        app.Send("click btnBacklight");
        app.Send("slide sldBacklightIntensity 35");
        app.Send("click btnCancel");
        app.WaitFor("CONTROLLER SETTINGS");
        app.Send("wait 2");
        app.Send("click CONTROLLER SETTINGS");
        app.WaitFor("Backlight intensity : 35");
        Assert.Contains("CoreAudioServer: backlight off", server.Output);
    }

    [Fact]
    public void J20_WithoutAControllerCard_TheMenuHasNoControllerEntry()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports, data => data.Replace("\"Name\": \"AA System Controller MK2\",", ""));
        using var app = AppRun.OpenSettings(ports);
        app.Send("click SERVER SETTINGS");
        string screen = app.WaitFor("AUDIO DRIVERS");
        Assert.DoesNotContain("CONTROLLER SETTINGS", screen);
    }

    [Fact]
    public void J21_AudioDrivers_InstallTheSelectedDriver_WithStreamedProgress_AndTheListsReload()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports, SSD);
        using var app = AppRun.OpenSettings(ports);
        Open(app, "SERVER SETTINGS", "AUDIO DRIVERS", "Add or remove audio drivers.");
        app.Send("click Online drivers");
        app.WaitFor("Teradak X2 USB audio driver");
        app.Send("pick cvItems Teradak X2 USB audio driver");
        app.Send("click btnInstallVersion");
        app.WaitFor("Do you want to Install this driver");
        app.Send("click Yes");
        app.WaitFor("INSTALL DRIVER ...");
        app.WaitFor("Teradak X2 USB audio driver 5.12.0.0 installed.");
        app.WaitGone("popup:");

        app.Send("click Uninstall drivers");
        string screen = app.WaitFor("CollectionView cvItems (2 items)");
        Assert.Contains("ASIO4ALL 2.15", screen);
        Assert.Contains("Teradak X2 USB audio driver", screen);
    }

    [Fact]
    public void J21_J22_InRamMode_DriverAndApplicationInstallsAreRefused_AndOkOpensSystemSettings()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = AppRun.OpenSettings(ports);
        Open(app, "3RD PARTY SETTINGS", "INSTALL APPLICATION", "INSTALL : JRiver Media Center");
        app.Send("click btnInstall");
        app.WaitFor("SSD mode is required ...");
        app.Send("click Cancel");
        string screen = app.WaitFor("INSTALL APPLICATION");
        Assert.Contains("INSTALL : JRiver Media Center", screen);
        Assert.DoesNotContain("popup:", screen);

        Open(app, "SERVER SETTINGS", "AUDIO DRIVERS", "Add or remove audio drivers.");
        app.Send("click Online drivers");
        app.WaitFor("RME Fireface USB driver");
        app.Send("pick cvItems 0");
        app.Send("click btnInstallVersion");
        app.WaitFor("SSD mode is required ...");
        app.Send("click OK");
        app.WaitFor("Set the system of Core Audio music server.");
    }

    [Fact]
    public void J22_InstallApplication_StreamsProgress_AndTheListAndTheServerPageShowIt()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports, SSD);
        using var app = AppRun.OpenSettings(ports);
        Open(app, "3RD PARTY SETTINGS", "INSTALL APPLICATION", "INSTALL : JRiver Media Center");
        app.Send("click btnInstall");
        app.WaitFor("INSTALL APPLICATION ...");
        app.WaitFor("[100 %]");
        app.WaitFor("CollectionView cvItems (3 items)");
        Assert.DoesNotContain("JRiver", app.WaitGone("popup:"));

        app.Send("click btnBack");
        Assert.Contains("JRiver Media Center", app.WaitFor("cowApplications (4 items)"));
    }

    [Fact]
    public void J23_UninstallApplication_AsksFirst_StreamsProgress_AndTheListReloads()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using var app = AppRun.OpenSettings(ports);
        Open(app, "3RD PARTY SETTINGS", "UNINSTALL APPLICATION", "UNINSTALL : Audirvana Studio");
        app.Send("click btnInstall");
        app.WaitFor("Do you want to uninstall Audirvana Studio?");
        app.Send("click Yes");
        app.WaitFor("Audirvana Studio uninstalled.");
        app.WaitFor("CollectionView cvItems (2 items)");
        // The list reloads just before the progress popup closes.
        Assert.DoesNotContain("Audirvana", app.WaitGone("popup:"));

        app.Send("click btnBack");
        Assert.DoesNotContain("Audirvana", app.WaitFor("cowApplications (2 items)"));
    }

    [Fact]
    public void J24_UpdateApplication_ShowsBothVersions_Updates_ThenAsksWhenUpToDate()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports, SSD);
        using var app = AppRun.OpenSettings(ports);
        Open(app, "3RD PARTY SETTINGS", "UPDATE APPLICATION", "UPDATE : Audirvana Studio");
        string screen = app.WaitFor("UPDATE VERSION : 2.10.1.0");
        Assert.Contains("INSTALLED VERSION : 2.9.4.0", screen);
        app.Send("click btnInstall");
        app.WaitFor("Audirvana Studio updated to 2.10.1.0.");
        app.WaitGone("popup:");
        app.WaitFor("INSTALLED VERSION : 2.10.1.0");

        app.Send("click btnInstall");
        app.WaitFor("You do not need to update the Audirvana Studio application because it is up to date.");
        app.Send("click Cancel");
        Assert.DoesNotContain("popup:", app.Send("screen"));
    }

    [Fact]
    public void J25_ApplicationSettings_PriorityAndAffinityFromTheCoreButtons_AreSaved_AndLinksAreMade()
    {
        var ports = new Ports();
        // Audirvana runs on cores 0 and 2.
        using var server = new ServerRun(ports, data => data.Replace("\"CPUAffinity\": 255, \"Priority\": \"High\"", "\"CPUAffinity\": 5, \"Priority\": \"High\""));
        using (var app = AppRun.OpenSettings(ports))
        {
            Open(app, "3RD PARTY SETTINGS", "APPLICATION SETTINGS", "SETTINGS APPLICATION");
            Assert.Contains("Button btnInstall \"Cores: 0, 2\"", app.WaitFor("Cores: 0, 2"));
            app.Send("pick pckPriority RealTime");
            app.Send("click btnInstall");
            string popup = app.WaitFor("Audirvana Studio APPLICATION CPU AFFINITY");
            var cores = popup.Split('\n').Where(l => l.Contains("CheckedButton \"●\"")).Select(l => l.Contains("(checked)") ? '1' : '0');
            Assert.Equal("10100000", string.Concat(cores));
            app.Send("click ●");
            app.Send("click Back");
            app.WaitFor("Button btnInstall \"Cores: 2\"");
            app.Send("click btnOK");
            app.WaitFor("APPLICATION SETTINGS");

            app.Send("click APPLICATION SETTINGS");
            app.WaitFor("SETTINGS APPLICATION");
            app.Send("pick pckLinkApplication Roon");
            app.Send("click btnLinkApplication");
            app.WaitFor("Link successfully created Audirvana Studio <-> Roon");
            app.Send("click OK");
        }
        // A new app reads the server's setup.
        using var again = AppRun.OpenSettings(ports);
        Open(again, "3RD PARTY SETTINGS", "APPLICATION SETTINGS", "SETTINGS APPLICATION");
        string screen = again.WaitFor("Cores: 2\"");
        Assert.Contains("Picker pckPriority = \"RealTime\"", screen);
        again.Send("click btnBack");
        Assert.Contains("Audirvana Studio + Roon", again.WaitFor("cowApplications (4 items)"));
        Assert.Contains("Label \"Web\"", again.Send("screen"));
    }

    [Fact]
    public void J26_UserSettings_OkSavesTheUser_SetsServerNameAndLocalization_AndSyncsTheClock()
    {
        var ports = new Ports();
        using var server = new ServerRun(ports);
        using (var app = AppRun.OpenSettings(ports))
        {
            app.Send("click USER SETTINGS");
            app.WaitFor("Picker pckRegion = \"Hungary\"");
            app.Send("type txtUserName Bela Nagy");
            app.Send("type txtServerName COREAUDIO-DEN");
            app.Send("pick pckRegion Germany");
            app.Send("pick pckKeyboard de-DE");
            app.Send("pick pckTimeZone (UTC+01:00) Amsterdam, Berlin, Bern, Rome, Stockholm, Vienna");
            app.Send("click btnOK");
            app.WaitFor("Machine name set successfully! A restart is required for the change to take effect.");
            app.Send("click OK");
            app.WaitFor("Localization settings updated successfully!");
            app.Send("click OK");
            app.Send("click Time Synchronization");
            app.WaitFor("Time synchronization completed successfully.");
            app.Send("click OK");
        }
        using var again = AppRun.OpenSettings(ports);
        again.Send("click USER SETTINGS");
        string screen = again.WaitFor("Picker pckRegion = \"Germany\"");
        Assert.Contains("Entry txtUserName = \"Bela Nagy\"", screen);
        Assert.Contains("Picker pckKeyboard = \"de-DE\"", screen);
        Assert.Contains("Picker pckTimeZone = \"(UTC+01:00) Amsterdam", screen);
        // The new name is the server's after its restart.
        Assert.Contains("Entry txtServerName = \"COREAUDIO-LIVING\"", screen);

        // The next visit to the settings opens the same view model in a new view, with its values.
        again.Send("click btnBack");
        again.WaitFor("page: CoreServerPage");
        screen = again.ShowSettings("Picker pckRegion = \"Germany\"");
        Assert.Contains("Picker pckKeyboard = \"de-DE\"", screen);
        Assert.Contains("Picker pckTimeZone = \"(UTC+01:00) Amsterdam", screen);
    }
}
