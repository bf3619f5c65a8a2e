// Stands in for MAUI's WinUI platform layer (Microsoft.Maui.MauiWinUIApplication and the window /
// application handlers of the Windows renderer), which is not rebuilt here. On launch it builds
// the MauiApp, sets the UI thread's dispatcher, gives the MAUI Application and its Window handlers
// carrying a MauiContext, raises the window lifecycle as WinUI does, materialises the Shell's
// current page after each navigation (no renderer does it here) and runs the text screen.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.WinUIHost;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using TextScreen;
using MauiControls = Microsoft.Maui.Controls;

namespace Microsoft.Maui
{
    public abstract class MauiWinUIApplication : Microsoft.UI.Xaml.Application, IPlatformApplication
    {
        protected abstract MauiApp CreateMauiApp();

        /// <summary>
        /// What the WinUI XAML compiler generates for WinUI/App.xaml: the file declares the class
        /// and no resources, so there is nothing to load.
        /// </summary>
        protected void InitializeComponent()
        {
        }

        public IServiceProvider Services { get; protected set; } = null!;

        public IApplication Application { get; protected set; } = null!;

        protected override void OnLaunched(LaunchActivatedEventArgs args)
        {
            var queue = DispatcherQueue.GetForCurrentThread();
            var dispatcher = new HostDispatcher(queue);
            DispatcherProvider.SetCurrent(new HostDispatcherProvider(dispatcher));
            HostEssentials.Install(queue);
            IPlatformApplication.Current = this;

            var mauiApp = CreateMauiApp();
            Services = mauiApp.Services;
            var applicationContext = new MauiContext(Services);
            Application = Services.GetRequiredService<IApplication>();
            var applicationHandler = new HostApplicationHandler(this);
            applicationHandler.SetMauiContext(applicationContext);
            Application.Handler = applicationHandler;

            // The window: its MauiContext is a scope of the application's services, as on WinUI.
            var platformWindow = new Microsoft.UI.Xaml.Window();
            var windowContext = new MauiContext(new HostWindowServices(Services.CreateScope().ServiceProvider));
            var window = Application.CreateWindow(new ActivationState(windowContext));
            var windowHandler = new HostWindowHandler(platformWindow);
            windowHandler.SetMauiContext(windowContext);
            window.Handler = windowHandler;

            // The window's content is built (its page shown) before WinUI raises Created.
            if (window is MauiControls.Window controlsWindow)
            {
                controlsWindow.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName == nameof(MauiControls.Window.Page))
                        WatchShell(controlsWindow.Page);
                };
                WatchShell(controlsWindow.Page);
            }
            window.Created();
            window.Activated();

            var presenter = platformWindow.AppWindow.Presenter;
            Screen.Start(dispatcher, new ScreenHooks
            {
                WindowState = () => presenter.ToString()!,
                // Minimising and restoring: WinUI deactivates and hides the window, then shows
                // and activates it again.
                Stop = () => { window.Deactivated(); window.Stopped(); },
                Resume = () => { window.Resumed(); window.Activated(); },
                Quit = () => { window.Destroying(); Exit(); },
            });
        }

        readonly HashSet<MauiControls.Shell> m_Watched = [];

        void WatchShell(MauiControls.Page? page)
        {
            if (page is not MauiControls.Shell shell || !m_Watched.Add(shell))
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

        /// <summary>The page of the current ShellContent, made the way the Shell renderer makes it.</summary>
        static void Materialise(MauiControls.Shell shell)
        {
            if (shell.CurrentItem?.CurrentItem?.CurrentItem is MauiControls.IShellContentController content)
                content.GetOrCreateContent();
        }
    }
}

namespace Microsoft.Maui.WinUIHost
{
    /// <summary>The MAUI dispatcher of the UI thread (MAUI's Windows Dispatcher over DispatcherQueue).</summary>
    sealed class HostDispatcher(DispatcherQueue queue) : IDispatcher
    {
        public bool IsDispatchRequired => !queue.HasThreadAccess;

        public bool Dispatch(Action action) => queue.TryEnqueue(() => action());

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            var timer = CreateTimer();
            timer.Interval = delay;
            timer.IsRepeating = false;
            timer.Tick += (_, _) => action();
            timer.Start();
            return true;
        }

        public IDispatcherTimer CreateTimer() => new HostDispatcherTimer(queue);
    }

    sealed class HostDispatcherTimer(DispatcherQueue queue) : IDispatcherTimer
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
            m_Timer = new Timer(_ => queue.TryEnqueue(OnTick), null, Interval, period);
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

    /// <summary>The UI thread's dispatcher on the UI thread, none elsewhere (as on WinUI).</summary>
    sealed class HostDispatcherProvider(HostDispatcher dispatcher) : IDispatcherProvider
    {
        public IDispatcher? GetForCurrentThread() => dispatcher.IsDispatchRequired ? null : dispatcher;
    }

    /// <summary>
    /// The window scope's services plus the animation manager the Windows layer gives each window
    /// (its ticker runs animations such as RotateTo).
    /// </summary>
    sealed class HostWindowServices(IServiceProvider scope) : IServiceProvider
    {
        readonly Microsoft.Maui.Animations.AnimationManager m_Animations = new(new Microsoft.Maui.Animations.Ticker());

        public object? GetService(Type serviceType) =>
            serviceType == typeof(Microsoft.Maui.Animations.IAnimationManager) ? m_Animations : scope.GetService(serviceType);
    }

    /// <summary>The application handler: its platform view is the WinUI application object.</summary>
    sealed class HostApplicationHandler(MauiWinUIApplication platformApplication)
        : ElementHandler<IApplication, Microsoft.UI.Xaml.Application>(new PropertyMapper<IApplication, HostApplicationHandler>())
    {
        protected override Microsoft.UI.Xaml.Application CreatePlatformElement() => platformApplication;
    }

    /// <summary>The window handler: its platform view is the WinUI window, whose AppWindow keeps the state.</summary>
    sealed class HostWindowHandler(Microsoft.UI.Xaml.Window platformWindow)
        : ElementHandler<IWindow, Microsoft.UI.Xaml.Window>(new PropertyMapper<IWindow, HostWindowHandler>
        {
            [nameof(ITitledElement.Title)] = (h, w) => h.PlatformView.Title = w.Title ?? "",
        })
    {
        protected override Microsoft.UI.Xaml.Window CreatePlatformElement() => platformWindow;
    }
}
