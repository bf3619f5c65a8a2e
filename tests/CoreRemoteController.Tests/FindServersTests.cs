using System.Diagnostics;

namespace CoreRemoteController.Tests;

/// <summary>
/// A network namespace made by the test with a veth pair: the app runs inside it (10.77.N.1), the
/// server stand-in answers on the other end (10.77.N.2). Find servers pings only this subnet.
/// </summary>
sealed class TestNetwork : IDisposable
{
    readonly int m_Id = Environment.ProcessId % 250;
    public string Name => $"corej3-{m_Id}";
    string Veth => $"cj3{m_Id}a";
    public string ServerIP => $"10.77.{m_Id}.2";

    public TestNetwork()
    {
        Dispose();
        Ip($"netns add {Name}");
        Ip($"netns exec {Name} ip link set lo up");
        Ip($"link add {Veth} type veth peer name cj3{m_Id}b");
        Ip($"link set cj3{m_Id}b netns {Name}");
        Ip($"addr add {ServerIP}/24 dev {Veth}");
        Ip($"link set {Veth} up");
        Ip($"netns exec {Name} ip addr add 10.77.{m_Id}.1/24 dev cj3{m_Id}b");
        Ip($"netns exec {Name} ip link set cj3{m_Id}b up");
    }

    static void Ip(string args)
    {
        using var p = Process.Start(new ProcessStartInfo("ip", args) { RedirectStandardError = true })!;
        p.WaitForExit();
    }

    public void Dispose()
    {
        Ip($"link del {Veth}");
        Ip($"netns del {Name}");
    }
}

public class FindServersTests
{
    [Fact]
    public void J3_FindServers_PingsTheSubnet_AsksEachHostThatAnswers_AndListsTheServer()
    {
        using var net = new TestNetwork();
        // The periodic query goes to an address where no server is: only the sweep can find it.
        var ports = new Ports(net.ServerIP, "127.0.0.1");
        using var server = new ServerRun(ports);
        using var app = new AppRun(ports, netns: net.Name);
        Assert.Contains("Client IPs:10.77.", app.Send("screen"));

        app.Send("click Find servers");
        app.WaitFor("Searching : ");
        string screen = app.WaitFor(net.ServerIP, 90);
        Assert.Contains("COREAUDIO-LIVING", screen);
    }
}
