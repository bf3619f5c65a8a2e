// Stands in for the audio server PC (a device, not rebuilt here): loads its state from the data
// file, serves the four ICoreAudioServer* contracts with protobuf-net.Grpc on Kestrel (HTTP/2
// without TLS) at GRPCServicePort and answers discovery through NetCoreRPC on ServerPort.
// Start: dotnet run --project stubs/CoreAudioServer [-- --GRPCServicePort 42424 --ServerPort 42426
// --ClientPort 42425 --Bind 127.0.0.1 --MulticastServerIP 127.0.0.1 --MulticastClientIP 127.0.0.1 --DataFile data.json]
using CoreAudioServer;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using ProtoBuf.Grpc.Server;

var builder = WebApplication.CreateBuilder(args);
builder.Configuration.AddEnvironmentVariables("COREAUDIOSERVER_");
builder.Configuration.AddCommandLine(args);
ServerSettings settings = ServerSettings.From(builder.Configuration);

builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.ConfigureKestrel(k => k.Listen(settings.Bind, settings.GRPCServicePort, l => l.Protocols = HttpProtocols.Http2));
builder.Services.AddCodeFirstGrpc();

WebApplication app = null!;
var state = new ServerState(ServerData.Load(settings.DataFile), settings, () => app.Lifetime.StopApplication());
builder.Services.AddSingleton(state);
builder.Services.AddSingleton<SetupServices>();
builder.Services.AddSingleton<DeviceServices>();
builder.Services.AddSingleton<DeviceStreamServices>();
builder.Services.AddSingleton<ThirdPartyServices>();

app = builder.Build();
app.MapGrpcService<SetupServices>();
app.MapGrpcService<DeviceServices>();
app.MapGrpcService<DeviceStreamServices>();
app.MapGrpcService<ThirdPartyServices>();

var discovery = new DiscoveryListener(state);
app.Lifetime.ApplicationStarted.Register(() =>
{
    discovery.Start();
    Console.WriteLine($"CoreAudioServer ready on {settings.Bind}:{settings.GRPCServicePort} (discovery UDP/TCP {settings.ServerPort}, replies to {settings.ClientPort})");
});
app.Lifetime.ApplicationStopping.Register(discovery.Stop);
app.Run();
