using System.Net;
using System.Net.Sockets;
using System.Text;
using CommonNetCore.CommunicationInterfaces.FTP;
using FluentFTP;
using FubarDev.FtpServer;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CoreRemoteController.Tests;

// J30: FTPHandler against a FubarDev FTP server on 127.0.0.1, and FTPCallbback's report spacing.
public class CommonNetCoreFtpTests
{
    static int FreePort()
    {
        TcpListener l = new(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    [Fact]
    public async Task FtpHandler_Operations_AgainstLocalServer()
    {
        string work = Directory.CreateTempSubdirectory("h5ftp").FullName;
        string root = Directory.CreateDirectory(Path.Combine(work, "root")).FullName;
        string localDir = Directory.CreateDirectory(Path.Combine(work, "up", "cd2")).Parent!.FullName;
        File.WriteAllText(Path.Combine(localDir, "a.txt"), "A");
        File.WriteAllText(Path.Combine(localDir, "cd2", "b.txt"), "B");
        string localFile = Path.Combine(work, "big.bin");
        File.WriteAllBytes(localFile, new byte[100_000]);
        int port = FreePort();

        ServiceCollection services = new();
        services.Configure<DotNetFileSystemOptions>(o => o.RootPath = root);
        services.AddFtpServer(b => b.UseDotNetFileSystem().EnableAnonymousAuthentication());
        services.Configure<FtpServerOptions>(o => { o.ServerAddress = "127.0.0.1"; o.Port = port; });
        using ServiceProvider provider = services.BuildServiceProvider();
        IFtpServerHost host = provider.GetRequiredService<IFtpServerHost>();
        await host.StartAsync(CancellationToken.None);
        try
        {
            List<double> reports = new();
            FTPHandler ftp = new("127.0.0.1", "anonymous", "test@example.com");
            ftp.Client.Port = port;
            ftp.ReportCallback = p => { lock (reports) reports.Add(p.Progress); };

            Assert.True(await ftp.Connect());
            Assert.True(ftp.IsConnected);
            Assert.True(await ftp.CreateDirectory("/d/sub", true));
            Assert.True(Directory.Exists(Path.Combine(root, "d", "sub")));
            Assert.True(await ftp.UploadFile(localFile, "/d/big.bin", true));
            Assert.Equal(100_000, new FileInfo(Path.Combine(root, "d", "big.bin")).Length);
            Assert.Contains(100, reports);
            Assert.True(await ftp.UploadStream(new MemoryStream(Encoding.UTF8.GetBytes("note")), "/d/note.txt", true));
            Assert.True(await ftp.UploadDirectory(localDir, "/d/up", true));
            Assert.Equal("B", File.ReadAllText(Path.Combine(root, "d", "up", "cd2", "b.txt")));

            Assert.Equal(new[] { "big.bin", "note.txt", "sub", "up" }, (await ftp.GetList("/d")).Select(i => i.Name).Order());
            Assert.Equal(new[] { "/d/big.bin", "/d/note.txt" }, (await ftp.GetFiles("/d")).Select(i => i.FullName).Order());
            Assert.Equal(new[] { "/d/big.bin", "/d/note.txt", "/d/up/a.txt", "/d/up/cd2/b.txt" },
                (await ftp.GetFiles("/d", true)).Select(i => i.FullName).Order());

            string down = Path.Combine(work, "down");
            Assert.True(await ftp.DownloadFile("/d/big.bin", Path.Combine(down, "big.bin"), true, CancellationToken.None));
            Assert.Equal(100_000, new FileInfo(Path.Combine(down, "big.bin")).Length);
            Assert.True(await ftp.DownloadDirectory("/d/up", Path.Combine(down, "up"), true));
            Assert.Equal("B", File.ReadAllText(Path.Combine(down, "up", "cd2", "b.txt")));
            Assert.Equal("note", await ftp.DownloadStreamAsString("/d/note.txt", CancellationToken.None));
            Assert.Null(await ftp.DownloadStreamAsString("/d/missing.txt", CancellationToken.None));

            Assert.True(await ftp.DeleteFile("/d/note.txt"));
            Assert.False(File.Exists(Path.Combine(root, "d", "note.txt")));
            Assert.False(await ftp.DeleteFile("/d/note.txt"));
            Assert.True(await ftp.DeleteDirectory("/d"));
            Assert.False(Directory.Exists(Path.Combine(root, "d")));

            Assert.True(await ftp.Disconnect());
            Assert.False(ftp.IsConnected);
        }
        finally
        {
            await host.StopAsync(CancellationToken.None);
            Directory.Delete(work, true);
        }
    }

    [Fact]
    public async Task FtpHandler_NotConnected_ReturnsFalseNullOrEmpty()
    {
        FTPHandler ftp = new("127.0.0.1", "anonymous", "test@example.com");
        string file = Path.GetTempFileName();
        try
        {
            Assert.False(ftp.IsConnected);
            Assert.False(await ftp.CreateDirectory("/x", true));
            Assert.False(await ftp.DeleteDirectory("/x"));
            Assert.False(await ftp.UploadFile(file, "/x/f", true));
            Assert.False(await ftp.UploadStream(new MemoryStream(new byte[1]), "/x/s", true));
            Assert.False(await ftp.UploadDirectory(Path.GetTempPath(), "/x", true));
            Assert.False(await ftp.DownloadFile("/x/f", file, true, CancellationToken.None));
            Assert.False(await ftp.DownloadDirectory("/x", Path.GetTempPath(), true));
            Assert.False(await ftp.DeleteFile("/x/f"));
            Assert.Null(await ftp.DownloadStreamAsString("/x/f", CancellationToken.None));
            Assert.Empty(await ftp.GetList("/"));
            Assert.Empty(await ftp.GetFiles("/", true));
            Assert.True(await ftp.Disconnect());
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void FtpCallback_ReportsOnlyAfterDistanceOrAt100_AndResetsWhenProgressGoesBack()
    {
        List<double> reported = new();
        FTPCallbback cb = new(p => reported.Add(p.Progress), 10);
        foreach (double p in new double[] { 5, 10, 15, 19, 20, 100, 100, 3, 12, 13, 100 })
        {
            cb.Report(new FtpProgress(p, 0, 0, TimeSpan.Zero, "", "", null));
        }
        Assert.Equal(new double[] { 10, 20, 100, 100, 13, 100 }, reported);
    }
}
