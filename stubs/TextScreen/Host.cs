// Stands in for what the WinUI and the Android host stand-ins do alike (one copy for both): MAUI's
// dispatcher, timer and SynchronizationContext over the host's UI thread, the Essentials both
// set the same way (Clipboard kept in memory and printed, MainThread), the window's services with
// the animation manager the platform layer gives each window (ticking on the UI thread), and the
// Shell's current page materialised after each navigation, as the platform's Shell renderer does.
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;
using MauiControls = Microsoft.Maui.Controls;

namespace TextScreen;

/// <summary>The host's UI thread: queues work on its loop (false once it has ended) and tells whether the caller runs on it.</summary>
public sealed record UiThread(Func<Action, bool> Post, Func<bool> HasAccess);

/// <summary>The UI thread's SynchronizationContext: continuations go back to the loop.</summary>
public class HostSynchronizationContext(UiThread thread) : SynchronizationContext
{
    public override void Post(SendOrPostCallback d, object? state) => thread.Post(() => d(state));

    public override void Send(SendOrPostCallback d, object? state)
    {
        if (thread.HasAccess())
        {
            d(state);
            return;
        }
        using var done = new ManualResetEventSlim();
        thread.Post(() => { try { d(state); } finally { done.Set(); } });
        done.Wait();
    }

    public override SynchronizationContext CreateCopy() => new HostSynchronizationContext(thread);
}

/// <summary>The MAUI dispatcher of the UI thread; installed with its provider (none on other threads).</summary>
public sealed class HostDispatcher : IDispatcher, IDispatcherProvider
{
    readonly UiThread m_Thread;

    public HostDispatcher(UiThread thread)
    {
        m_Thread = thread;
        DispatcherProvider.SetCurrent(this);
    }

    public bool IsDispatchRequired => !m_Thread.HasAccess();

    public bool Dispatch(Action action) => m_Thread.Post(action);

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        var timer = CreateTimer();
        timer.Interval = delay;
        timer.IsRepeating = false;
        timer.Tick += (_, _) => action();
        timer.Start();
        return true;
    }

    public IDispatcherTimer CreateTimer() => new HostDispatcherTimer(m_Thread);

    public IDispatcher? GetForCurrentThread() => IsDispatchRequired ? null : this;
}

sealed class HostDispatcherTimer(UiThread thread) : IDispatcherTimer
{
    Timer? m_Timer;

    public TimeSpan Interval { get; set; }
    public bool IsRepeating { get; set; } = true;
    public bool IsRunning => m_Timer != null;

    public event EventHandler? Tick;

    public void Start()
    {
        Stop();
        var period = IsRepeating ? Interval : Timeout.InfiniteTimeSpan;
        m_Timer = new Timer(_ => thread.Post(OnTick), null, Interval, period);
    }

    void OnTick()
    {
        if (m_Timer == null)
            return;
        if (!IsRepeating)
            Stop();
        Tick?.Invoke(this, EventArgs.Empty);
    }

    public void Stop()
    {
        m_Timer?.Dispose();
        m_Timer = null;
    }
}

/// <summary>Sets the Essentials' implementations; their SetCurrent / SetDefault are internal, so through reflection.</summary>
public static class HostEssentials
{
    /// <summary>The platform's own DeviceInfo, AppInfo, DeviceDisplay and FileSystem, and the shared Clipboard and MainThread.</summary>
    public static void Install(UiThread thread, IDeviceInfo deviceInfo, IAppInfo appInfo, IDeviceDisplay deviceDisplay, IFileSystem fileSystem)
    {
        Set(typeof(DeviceInfo), "SetCurrent", deviceInfo);
        Set(typeof(AppInfo), "SetCurrent", appInfo);
        Set(typeof(DeviceDisplay), "SetCurrent", deviceDisplay);
        Set(typeof(FileSystem), "SetCurrent", fileSystem);
        Set(typeof(Clipboard), "SetDefault", new HostClipboard());
        typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.NonPublic | BindingFlags.Static)!
            .Invoke(null, [thread.HasAccess, (Action<Action>)(a => thread.Post(a))]);
    }

    static void Set(Type type, string method, object implementation)
        => type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, [implementation]);
}

sealed class HostClipboard : IClipboard
{
    string? m_Text;

    public bool HasText => !string.IsNullOrEmpty(m_Text);

    public event EventHandler<EventArgs>? ClipboardContentChanged;

    public Task SetTextAsync(string? text)
    {
        m_Text = text;
        Screen.Print("clipboard: " + text);
        ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    public Task<string?> GetTextAsync() => Task.FromResult(m_Text);
}

/// <summary>
/// The window scope's services plus the animation manager the platform layer gives each window
/// (its ticker runs animations such as RotateTo). Made on the UI thread.
/// </summary>
public sealed class HostWindowServices(IServiceProvider scope) : IServiceProvider
{
    readonly Microsoft.Maui.Animations.AnimationManager m_Animations = new(new HostTicker(Dispatcher.GetForCurrentThread()!));

    public object? GetService(Type serviceType) =>
        serviceType == typeof(Microsoft.Maui.Animations.IAnimationManager) ? m_Animations : scope.GetService(serviceType);
}

/// <summary>
/// The window's ticker: fires on the UI thread through the host's dispatcher timer, as a platform
/// ticker does (MAUI's base Ticker fires on a pool thread, racing the UI thread's CancelAnimations).
/// </summary>
sealed class HostTicker : Microsoft.Maui.Animations.Ticker
{
    readonly IDispatcherTimer m_Timer;

    public HostTicker(IDispatcher dispatcher)
    {
        m_Timer = dispatcher.CreateTimer();
        m_Timer.Interval = TimeSpan.FromSeconds(1.0 / MaxFps);
        m_Timer.Tick += (_, _) => Fire?.Invoke();
    }

    public override bool IsRunning => m_Timer.IsRunning;

    public override void Start() => m_Timer.Start();

    public override void Stop() => m_Timer.Stop();
}

/// <summary>Makes the page of the Shell's current ShellContent, the way the Shell renderer makes it.</summary>
public static class ShellPages
{
    static readonly HashSet<MauiControls.Shell> s_Watched = [];

    /// <summary>Follows the window's page: a Shell gets its current page made now and after each navigation.</summary>
    public static void Follow(MauiControls.Window window)
    {
        window.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(MauiControls.Window.Page))
                Watch(window.Page);
        };
        Watch(window.Page);
    }

    static void Watch(MauiControls.Page? page)
    {
        if (page is not MauiControls.Shell shell || !s_Watched.Add(shell))
            return;
        shell.Navigated += (_, _) => Materialise(shell);
        // Hiding the current item moves the Shell to another one.
        shell.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(MauiControls.Shell.CurrentItem))
                Materialise(shell);
        };
        Materialise(shell);
    }

    static void Materialise(MauiControls.Shell shell)
    {
        if (shell.CurrentItem?.CurrentItem?.CurrentItem is MauiControls.IShellContentController content)
            content.GetOrCreateContent();
    }
}
