using System.Net;
using System.Net.Sockets;
using System.Text;
using CommonNetCore.AppManager;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice;
using CommonNetCore.UTILS;
using Xunit;

namespace CoreRemoteController.Tests;

// J30: the rules of CommonNetCore's public helpers.
public class CommonNetCoreHelpersTests
{
    [Theory]
    [InlineData("music/song.mp3", FileType.Music, "song.mp3")]
    [InlineData("music/SONG.MP3", FileType.Music, "SONG.MP3")]
    [InlineData("C:\\Photos\\holiday.jpg", FileType.Photo, "holiday.jpg")]
    [InlineData("/data/cover.png", FileType.Photo, "cover.png")]
    [InlineData("docs/readme.txt", FileType.Data, "readme.txt")]
    [InlineData("folder", FileType.Data, "folder")]
    public void FileElement_GetElementFromPath_TypeAndName(string path, FileType type, string name)
    {
        FileElement e = FileElement.GetElementFromPath(path);
        Assert.Equal(type, e.TypeOfPath);
        Assert.Equal(name, e.PathString);
    }

    [Theory]
    [InlineData("1.0.9000.21600", "2024-08-22T12:00:00")]
    [InlineData("1.2", "0001-01-01T00:00:00")]
    [InlineData("1.0.x.5", "0001-01-01T00:00:00")]
    [InlineData(null, "0001-01-01T00:00:00")]
    public void VersionDescriptor_BuildDate_FromVersionString(string? version, string expected)
    {
        Assert.Equal(DateTime.Parse(expected), VersionDescriptor.GetBuildDateOFVersionString(version));
        if (version != null)
        {
            Assert.Equal(DateTime.Parse(expected), new VersionDescriptor { Version = version }.BuildDate);
        }
    }

    [Fact]
    public void ApplicationBatch_VideoWebAndGetApp()
    {
        ApplicationBatch music = new("Music");
        music.Batch.Add(new ApplicationDescriptor { Name = "Player" });
        music.Batch.Add(new ApplicationDescriptor { Name = "Video", IsVideoPlayer = true });
        ApplicationBatch web = new("WWW");
        web.Batch.Add(new ApplicationDescriptor { Name = "Browser", IsWebApp = true });
        web.Batch.Add(new ApplicationDescriptor { Name = "Other" });
        ApplicationBatch empty = new("Empty");

        Assert.True(music.IsVideoBatch());
        Assert.False(music.IsWebApp());
        Assert.False(web.IsVideoBatch());
        Assert.True(web.IsWebApp());
        Assert.False(empty.IsVideoBatch());
        Assert.False(empty.IsWebApp());
        Assert.Same(music.Batch[1], music.GetApp("Video"));
        Assert.Null(music.GetApp("Browser"));
        Assert.Null(empty.GetApp("Video"));
    }

    [Theory]
    [InlineData(125, "02:05")]
    [InlineData(3725, "01:02:05")]
    [InlineData(46925, "13:02:05")]
    [InlineData(-5, "00:00")]
    public void StreamInformation_PositionAndDurationText(int seconds, string expected)
    {
        StreamInformation s = new() { PositionValue = seconds, DurationValue = seconds };
        Assert.Equal(expected, s.Position);
        Assert.Equal(expected, s.Duration);
    }

    [Fact]
    public void StreamInformation_FileExtensionBySource_AndEqualityByUrl()
    {
        Assert.Equal(".flac", new StreamInformation { StreamSource = StreamType.File, Url = "/m/a.flac", MemoryFileName = "x.wav" }.FileExtension);
        Assert.Equal("unknown", new StreamInformation { StreamSource = StreamType.File, MemoryFileName = "x.wav" }.FileExtension);
        Assert.Equal(".m4a", new StreamInformation { StreamSource = StreamType.Tidal, Url = "/m/a.flac", MemoryFileName = "x.m4a" }.FileExtension);
        Assert.Equal("unknown", new StreamInformation { StreamSource = StreamType.Youtube, Url = "/m/a.flac" }.FileExtension);
        Assert.Equal("unknown", new StreamInformation { Url = "/m/a.flac", MemoryFileName = "x.m4a" }.FileExtension);

        StreamInformation a = new() { Url = "u1", Title = "A", StreamSource = StreamType.File };
        Assert.True(a.Equals(new StreamInformation { Url = "u1", Title = "B", StreamSource = StreamType.Spotify }));
        Assert.False(a.Equals(new StreamInformation { Url = "u2", Title = "A" }));
        Assert.False(a.Equals("u1"));
    }

    [Fact]
    public async Task WebCommunications_MakeRequestAsync_BodyOrNull()
    {
        TcpListener probe = new(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        Assert.Null(await WebCommunications.MakeRequestAsync($"http://127.0.0.1:{port}/"));

        using HttpListener http = new();
        http.Prefixes.Add($"http://127.0.0.1:{port}/");
        http.Start();
        Task serve = Task.Run(async () =>
        {
            for (int i = 0; i < 2; i++)
            {
                HttpListenerContext ctx = await http.GetContextAsync();
                bool found = ctx.Request.Url!.AbsolutePath == "/page";
                byte[] body = Encoding.UTF8.GetBytes(found ? "hello page" : "missing");
                ctx.Response.StatusCode = found ? 200 : 404;
                await ctx.Response.OutputStream.WriteAsync(body);
                ctx.Response.Close();
            }
        });
        Assert.Equal("hello page", await WebCommunications.MakeRequestAsync($"http://127.0.0.1:{port}/page"));
        Assert.Null(await WebCommunications.MakeRequestAsync($"http://127.0.0.1:{port}/other"));
        await serve;
    }
}
