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
