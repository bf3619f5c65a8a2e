// Example of CommonNetCore's public helpers: FTPHandler against an FTP server started here on
// 127.0.0.1 over a temporary folder, then WebCommunications, FileElement, VersionDescriptor,
// ApplicationBatch and StreamInformation.
using System.Net;
using System.Net.Sockets;
using System.Text;
using CommonNetCore.AppManager;
using CommonNetCore.CommunicationInterfaces.FTP;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice;
using CommonNetCore.UTILS;
using FubarDev.FtpServer;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;

static int FreePort()
{
    TcpListener l = new(IPAddress.Loopback, 0);
    l.Start();
    int port = ((IPEndPoint)l.LocalEndpoint).Port;
    l.Stop();
    return port;
}

static void Check(string what, bool ok)
{
    Console.WriteLine($"{what}: {(ok ? "ok" : "FAILED")}");
    if (!ok) Environment.ExitCode = 1;
}

string work = Path.Combine(Path.GetTempPath(), "CommonNetCoreExample-" + Guid.NewGuid().ToString("N"));
string root = Directory.CreateDirectory(Path.Combine(work, "ftproot")).FullName;
string local = Directory.CreateDirectory(Path.Combine(work, "local")).FullName;
int ftpPort = FreePort();

// FTP server (FubarDev) on 127.0.0.1, anonymous login, the temporary folder as its root
ServiceCollection services = new();
services.Configure<DotNetFileSystemOptions>(o => o.RootPath = root);
services.AddFtpServer(b => b.UseDotNetFileSystem().EnableAnonymousAuthentication());
services.Configure<FtpServerOptions>(o => { o.ServerAddress = "127.0.0.1"; o.Port = ftpPort; });
using ServiceProvider provider = services.BuildServiceProvider();
IFtpServerHost ftpHost = provider.GetRequiredService<IFtpServerHost>();
await ftpHost.StartAsync(CancellationToken.None);
Console.WriteLine($"FTP server on 127.0.0.1:{ftpPort}, root {root}");

// Local files to send
string localFile = Path.Combine(local, "song.mp3");
File.WriteAllBytes(localFile, new byte[256 * 1024]);
string localDir = Directory.CreateDirectory(Path.Combine(local, "album")).FullName;
File.WriteAllText(Path.Combine(localDir, "track1.txt"), "track one");
Directory.CreateDirectory(Path.Combine(localDir, "cd2"));
File.WriteAllText(Path.Combine(localDir, "cd2", "track2.txt"), "track two");

FTPHandler ftp = new("127.0.0.1", "anonymous", "example@example.com");
ftp.Client.Port = ftpPort;
ftp.ReportCallback = p => Console.WriteLine($"  progress {p.Progress:0.#}% {p.LocalPath} -> {p.RemotePath}");

Check("Connect", await ftp.Connect() && ftp.IsConnected);
Check("CreateDirectory /music", await ftp.CreateDirectory("/music", true));
Check("UploadFile song.mp3", await ftp.UploadFile(localFile, "/music/song.mp3", true));
using (MemoryStream ms = new(Encoding.UTF8.GetBytes("Hello from a stream")))
{
    Check("UploadStream note.txt", await ftp.UploadStream(ms, "/music/note.txt", true));
}
Check("UploadDirectory album", await ftp.UploadDirectory(localDir, "/music/album", true));

List<FluentFTP.FtpListItem> list = await ftp.GetList("/music");
Console.WriteLine("GetList /music: " + string.Join(", ", list.Select(i => $"{i.Name} ({i.Type})")));
List<FluentFTP.FtpListItem> flat = await ftp.GetFiles("/music");
Console.WriteLine("GetFiles /music: " + string.Join(", ", flat.Select(i => i.FullName)));
List<FluentFTP.FtpListItem> deep = await ftp.GetFiles("/music", true);
Console.WriteLine("GetFiles /music recursive: " + string.Join(", ", deep.Select(i => i.FullName)));
Check("listing", list.Count == 3 && flat.Count == 2 && deep.Count == 4);

string downFile = Path.Combine(work, "down", "song.mp3");
Check("DownloadFile song.mp3", await ftp.DownloadFile("/music/song.mp3", downFile, true, CancellationToken.None)
    && new FileInfo(downFile).Length == 256 * 1024);
string downDir = Path.Combine(work, "down", "album");
Check("DownloadDirectory album", await ftp.DownloadDirectory("/music/album", downDir, true)
    && File.ReadAllText(Path.Combine(downDir, "cd2", "track2.txt")) == "track two");
string text = await ftp.DownloadStreamAsString("/music/note.txt", CancellationToken.None);
Console.WriteLine($"DownloadStreamAsString note.txt: \"{text}\"");
Check("DownloadStreamAsString", text == "Hello from a stream");

Check("DeleteFile note.txt", await ftp.DeleteFile("/music/note.txt") && !File.Exists(Path.Combine(root, "music", "note.txt")));
Check("DeleteDirectory /music", await ftp.DeleteDirectory("/music") && !Directory.Exists(Path.Combine(root, "music")));
Check("Disconnect", await ftp.Disconnect() && !ftp.IsConnected);
await ftpHost.StopAsync(CancellationToken.None);

// WebCommunications.MakeRequestAsync against a page served here
int httpPort = FreePort();
using HttpListener http = new();
http.Prefixes.Add($"http://127.0.0.1:{httpPort}/");
http.Start();
_ = Task.Run(async () =>
{
    HttpListenerContext ctx = await http.GetContextAsync();
    byte[] body = Encoding.UTF8.GetBytes("<html>CommonNetCore example page</html>");
    ctx.Response.ContentLength64 = body.Length;
    await ctx.Response.OutputStream.WriteAsync(body);
    ctx.Response.Close();
});
string page = await WebCommunications.MakeRequestAsync($"http://127.0.0.1:{httpPort}/index.html");
Console.WriteLine($"MakeRequestAsync: {page}");
Check("MakeRequestAsync", page == "<html>CommonNetCore example page</html>");
http.Stop();

// FileElement.GetElementFromPath
foreach (string p in new[] { "music/song.mp3", "photos/holiday.jpg", "docs/readme.txt", "folder" })
{
    FileElement e = FileElement.GetElementFromPath(p);
    Console.WriteLine($"GetElementFromPath {p}: {e.TypeOfPath} {e.PathString}");
}

// VersionDescriptor build date: third part = days since 2000-01-01, fourth = seconds / 2
VersionDescriptor v = new() { Version = "1.0.9000.21600" };
Console.WriteLine($"VersionDescriptor {v.Version}: build date {v.BuildDate:yyyy.MM.dd HH:mm:ss}");

// ApplicationBatch
ApplicationBatch music = new("Music", "Music player");
music.Batch.Add(new ApplicationDescriptor { Name = "Player" });
music.Batch.Add(new ApplicationDescriptor { Name = "Video", IsVideoPlayer = true });
ApplicationBatch web = new("WWW");
web.Batch.Add(new ApplicationDescriptor { Name = "Browser", IsWebApp = true });
Console.WriteLine($"Batch {music.UIName}: IsVideoBatch={music.IsVideoBatch()} IsWebApp={music.IsWebApp()} GetApp(Video)={music.GetApp("Video")?.Name} GetApp(None)={music.GetApp("None")?.Name ?? "null"}");
Console.WriteLine($"Batch {web.UIName}: IsVideoBatch={web.IsVideoBatch()} IsWebApp={web.IsWebApp()}");

// StreamInformation
StreamInformation s = new() { Url = "/music/song.flac", StreamSource = StreamType.File, PositionValue = 125, DurationValue = 3725 };
StreamInformation t = new() { Url = "/music/song.flac", StreamSource = StreamType.Tidal, MemoryFileName = "cache.m4a" };
Console.WriteLine($"StreamInformation: Position {s.Position} Duration {s.Duration} FileExtension {s.FileExtension}, tidal FileExtension {t.FileExtension}, equal by Url {s.Equals(t)}");

Directory.Delete(work, true);
Console.WriteLine(Environment.ExitCode == 0 ? "Done" : "Done with failures");
