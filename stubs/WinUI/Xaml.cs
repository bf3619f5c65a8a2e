// Stands in for Microsoft.UI.Xaml (WinUI 3): Application.Start, which makes the calling thread the
// UI thread, creates the application object through the callback, launches it and runs the
// message loop until Exit; and the platform Window that MAUI's window handler holds.
using Microsoft.UI.Dispatching;
using Microsoft.UI.Windowing;

namespace Microsoft.UI.Xaml;

public sealed class ApplicationInitializationCallbackParams
{
}

public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);

public sealed class LaunchActivatedEventArgs
{
    public string Arguments { get; init; } = "";
}

public class Application
{
    static DispatcherQueue? s_Queue;

    public static Application Current { get; private set; } = null!;

    protected Application() => Current = this;

    /// <summary>Runs the app on the calling thread: returns once the application has exited.</summary>
    public static void Start(ApplicationInitializationCallback callback)
    {
        TextScreen.Screen.TakeStdout();
        var queue = s_Queue = DispatcherQueue.CreateOnCurrentThread();
        callback(new ApplicationInitializationCallbackParams());
        var args = new LaunchActivatedEventArgs { Arguments = string.Join(' ', Environment.GetCommandLineArgs().Skip(1)) };
        queue.TryEnqueue(() => Current?.OnLaunched(args));
        queue.Run();
    }

    protected virtual void OnLaunched(LaunchActivatedEventArgs args)
    {
    }

    /// <summary>Ends the message loop; Start returns.</summary>
    public void Exit() => s_Queue?.Shutdown();
}

public class Window
{
    static long s_NextHandle = 0x10000;

    public Window()
    {
        Handle = (IntPtr)Interlocked.Add(ref s_NextHandle, 0x10);
        AppWindow = new AppWindow(Win32Interop.GetWindowIdFromWindow(Handle));
    }

    internal IntPtr Handle { get; }

    public AppWindow AppWindow { get; }

    public string Title { get; set; } = "";
}
