namespace CoreRemoteController.Tests;

public class StartTests
{
    [Fact]
    public void J1_Start_ShowsVersionAndClientIpsInAMaximizedBorderlessTopmostWindow()
    {
        using var app = new AppRun(new Ports());
        string screen = app.Send("screen");
        Assert.Contains("page: ConnectionPage", screen);
        Assert.Matches(@"Version: \d+\.\d+\.\d+\.\d+ - \d{4}\.\d{2}\.\d{2}", screen);
        Assert.Contains("Client IPs:", screen);
        Assert.Contains("window: maximized, borderless, no title bar, always on top", screen);
    }
}

public class ExceptionLogTests
{
    [Fact]
    public void J27_AnUnhandledExceptionIsAppendedToExceptionTxtInTheDownloadsFolder()
    {
        // The server reports a keyboard that is no culture: the user settings view fails on it.
        var ports = new Ports();
        using var server = new ServerRun(ports, data => data.Replace("\"Keyboard\": \"hu-HU\"", "\"Keyboard\": \"no keyboard!\""));
        using var app = new AppRun(ports);
        app.ShowSettings("USER SETTINGS");
        app.Send("click USER SETTINGS", 5);
        Assert.True(app.WaitForExit(30));
        string log = File.ReadAllText(Path.Combine(app.Downloads, "exception.txt"));
        Assert.Contains("Unhandled exception in CoreRemoteController", log);
        Assert.Contains("CultureNotFoundException", log);
    }
}
