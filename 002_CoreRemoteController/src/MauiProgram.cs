using System.Net;
using CommonNetCore.Devices;
using CoreRemoteController.SRC.Pages;
using CoreRemoteController.SRC.Pages.ViewModels.Settings;
using CoreRemoteController.SRC.Utils;

namespace CoreRemoteController;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        ReadNetworkSettings();

        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();

        builder.Services.AddSingleton<MenuNavigationService>();
        builder.Services.AddSingleton<SettingsPageViewModel>();
        builder.Services.AddTransient<SettingsPage>();

        return builder.Build();
    }

    /// <summary>
    /// The discovery addresses and the ports can be set from the environment
    /// (CORE_MULTICAST_SERVER_IP, CORE_MULTICAST_CLIENT_IP, CORE_GRPC_PORT, CORE_SERVER_PORT,
    /// CORE_CLIENT_PORT) and the remote-desktop releases page (CORE_RDP_RELEASES_URL); what is not
    /// set keeps the value in the code.
    /// </summary>
    static void ReadNetworkSettings()
    {
        if (IPAddress.TryParse(Environment.GetEnvironmentVariable("CORE_MULTICAST_SERVER_IP"), out var serverIP))
            ServerNetworkDeviceInfo.MulticastServerIP = serverIP;
        if (IPAddress.TryParse(Environment.GetEnvironmentVariable("CORE_MULTICAST_CLIENT_IP"), out var clientIP))
            ServerNetworkDeviceInfo.MulticastClientIP = clientIP;
        if (int.TryParse(Environment.GetEnvironmentVariable("CORE_GRPC_PORT"), out var grpcPort))
            ServerNetworkDeviceInfo.GRPCServicePort = grpcPort;
        if (int.TryParse(Environment.GetEnvironmentVariable("CORE_SERVER_PORT"), out var serverPort))
            ServerNetworkDeviceInfo.ServerPort = serverPort;
        if (int.TryParse(Environment.GetEnvironmentVariable("CORE_CLIENT_PORT"), out var clientPort))
            ServerNetworkDeviceInfo.ClientPort = clientPort;
        RustdeskExtensions.ReleasesUrl = Environment.GetEnvironmentVariable("CORE_RDP_RELEASES_URL") ?? RustdeskExtensions.ReleasesUrl;
    }
}
