/*
 * Sets up a full-screen remote-control client window. Platform services are registered before the
 * shell is built, and lifecycle handlers are attached to each window as it is created. The
 * handlers reconnect to the last server, keep the window maximized and borderless, and stop server
 * discovery on teardown. The _hadStopped flag links the Stopped and Resumed events, so a reconnect
 * on resume happens only after a real stop.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages;
using CoreRemoteController.SRC.Utils;
#if WINDOWS
using CoreRemoteController.Platforms.Windows.Native;
#elif ANDROID
using CoreRemoteController.Platforms.Android.Native;
#endif
using System.Runtime.ExceptionServices;
using System.Threading;
using System.IO;

namespace CoreRemoteController;

public partial class App : Microsoft.Maui.Controls.Application
{
    /// <summary>
    /// Set by Window_Stopped and cleared by Window_Resumed, so only the first resume after a stop
    /// can trigger a reconnect.
    /// </summary>
    bool _hadStopped;
#pragma warning disable CS8618
    public App()
    {
        InitializeComponent();

        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

#if WINDOWS
        DependencyService.Register<CoreRemoteController.Platforms.Windows.Native.ExternalAppHandler>();
        DependencyService.Register<WindowControl>();
#elif ANDROID
        DependencyService.Register<CoreRemoteController.Platforms.Android.Native.ExternalAppHandler>();
        DependencyService.Register<MulticastEnabler>();
#endif
        DependencyService.Register<NetworkService>();
        DependencyService.Register<FileSystemHelper>();
        DependencyService.Register<DialogService>();


        MainPage = new AppShell();
    }


    private void CurrentDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs e)
    {
        LogException(e.Exception, "First chance exception in CoreRemoteController");
    }

    static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
    {
        LogException(e.Exception, "Unobserved task exception in CoreRemoteController");
    }

    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        LogException(e.ExceptionObject as Exception, "Unhandled exception in CoreRemoteController");
    }

    /// <summary>
    /// Builds a text block from the caller's message, the current thread when there is one, and the
    /// exception's type, message, inner exception, target, source and stack, then appends it to
    /// exception.txt in the downloads folder. The folder is created if it is missing, and any
    /// failure while logging is written to the console instead of being thrown.
    /// </summary>
    public static void LogException(Exception e, string message)
    {
        try
        {
            StringBuilder sb = new();
            sb.AppendLine(message);
            var thread = Thread.CurrentThread;
            if(thread != null)
                sb.AppendLine($"  Thread  : {thread.Name}({thread.ManagedThreadId}), State: {thread.ThreadState}");
            sb.AppendLine("  Message : " + e.Message);
            sb.AppendLine($"  Type    : {e.GetType()}");
            // The null-conditional call leaves only the label when there is no inner exception or
            // target method.
            sb.AppendLine("  Inner   : " + e.InnerException?.ToString());
            sb.AppendLine("  Target  : " + e.TargetSite?.ToString());
            sb.AppendLine("  Source  : " + e.Source);
            sb.AppendLine("  Stack   : " + e.StackTrace);

            var error = sb.ToString();
            var folderPath = GlobalModel.Instance.FileSystemHelper.GetDownloadsFolder();
            if (!Directory.Exists(folderPath)) Directory.CreateDirectory(folderPath);
            File.AppendAllText(Path.Combine(folderPath, "exception.txt"), error);
        }
        catch (Exception ex)
        {
            System.Console.WriteLine("[RCDebugger] LogException() failed: " + ex.Message);
        }
    }

    protected override Window CreateWindow(Microsoft.Maui.IActivationState activationState)
    {
        var window = base.CreateWindow(activationState);
        // Every window created by the base class gets all six lifecycle handlers attached here.
        window.Created += Window_Created;
        window.Destroying += Window_Destroying;

        window.Activated += Window_Activated;
        window.Deactivated += Window_Deactivated;

        window.Resumed += Window_Resumed;
        window.Stopped += Window_Stopped;

        return window;

    }

    private void Window_Created(object? sender, EventArgs e)
    {
        ConnectionPage.TryConnectToServer(GlobalModel.Instance.ClientSetup.LastConnectedServer);
    }

    private void Window_Deactivated(object? sender, EventArgs e)
    {
    }

    private void Window_Destroying(object? sender, EventArgs e)
    {
        GlobalModel.Instance.GRPCManager.StopMulticastServerCallback();
    }

    private void Window_Activated(object? sender, EventArgs e)
    {
        // Runs on every activation, so the window is maximized and borderless again whenever it
        // regains focus.
        GlobalModel.Instance.WindowControl?.MaximizeWindow();
        GlobalModel.Instance.WindowControl?.HideBorderAndTitle();

        // Always-on-top is applied only when no debugger is attached.
        if (!System.Diagnostics.Debugger.IsAttached)
            GlobalModel.Instance.WindowControl?.SetAlwaysOnTop(true);
    }

    private void Window_Resumed(object? sender, EventArgs e)
    {
        var lastServerIp = GlobalModel.Instance.ClientSetup.LastConnectedServer;

        // Reconnects only when a server address was saved, a stop came before this resume, and the
        // gRPC client is not connected. A resume without an earlier stop does nothing.
        if (!string.IsNullOrWhiteSpace(lastServerIp) && _hadStopped && !GlobalModel.Instance.GRPC.Connected)
        {
            ConnectionPage.TryConnectToServer(lastServerIp);
        }

        _hadStopped = false;
    }

    private void Window_Stopped(object? sender, EventArgs e)
    {
        _hadStopped = true;
    }

}
