using System.Diagnostics;

namespace CoreRemoteController.Tests;

/// <summary>
/// A network namespace made by the test with two veth pairs: the app runs inside it (10.77.N.1 and
/// 10.78.N.1), a server stand-in answers on the other end of each (10.77.N.2, 10.78.N.2). Find
/// servers pings only these two subnets.
/// </summary>
sealed class TestNetwork : IDisposable
{
    readonly int m_Id = Environment.ProcessId % 250;
    public string Name => $"corej3-{m_Id}";
    string Veth(int subnet) => $"cj3{m_Id}{(char)('a' + 2 * subnet)}";
    string Peer(int subnet) => $"cj3{m_Id}{(char)('b' + 2 * subnet)}";
    public string ServerIP(int subnet) => $"10.{77 + subnet}.{m_Id}.2";

    public TestNetwork()
    {
        Dispose();
        Ip($"netns add {Name}");
        Ip($"netns exec {Name} ip link set lo up");
        for (int subnet = 0; subnet < 2; subnet++)
        {
            Ip($"link add {Veth(subnet)} type veth peer name {Peer(subnet)}");
            Ip($"link set {Peer(subnet)} netns {Name}");
            Ip($"addr add {ServerIP(subnet)}/24 dev {Veth(subnet)}");
            Ip($"link set {Veth(subnet)} up");
            Ip($"netns exec {Name} ip addr add 10.{77 + subnet}.{m_Id}.1/24 dev {Peer(subnet)}");
            Ip($"netns exec {Name} ip link set {Peer(subnet)} up");
        }
    }

    static void Ip(string args)
    {
        using var p = Process.Start(new ProcessStartInfo("ip", args) { RedirectStandardError = true })!;
        p.WaitForExit();
    }

    public void Dispose()
    {
        Ip($"link del {Veth(0)}");
        Ip($"link del {Veth(1)}");
        Ip($"netns del {Name}");
    }
}

public class FindServersTests
{
    [Fact]
    public void J3_FindServers_PingsEachSubnet_AsksEachHostThatAnswers_AndListsEveryServer()
    {
        using var net = new TestNetwork();
        // The periodic query goes to an address where no server is: only the sweep can find them.
        var ports = new Ports(net.ServerIP(0), "127.0.0.1");
        using var server = new ServerRun(ports);
        using var other = new ServerRun(ports.At(net.ServerIP(1)));
        using var app = new AppRun(ports, netns: net.Name);
        Assert.Contains("Client IPs:10.7", app.Send("screen"));

        app.Send("click Find servers");
        app.WaitFor("Searching : ");
        app.WaitFor(net.ServerIP(0), 120);
        string screen = app.WaitFor(net.ServerIP(1), 120);
        Assert.Contains("CollectionView lsvServers (2 items)", screen);
    }
}
