// Stands in for MAUI's WinUI platform layer (Microsoft.Maui.MauiWinUIApplication and the window /
// application handlers of the Windows renderer), which is not rebuilt here. On launch it builds
// the MauiApp, sets the UI thread's dispatcher, gives the MAUI Application and its Window handlers
// carrying a MauiContext, raises the window lifecycle as WinUI does, materialises the Shell's
// current page after each navigation (no renderer does it here) and runs the text screen.
using Microsoft.Extensions.DependencyInjection;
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
            var thread = queue.UiThread;
            var dispatcher = new HostDispatcher(thread);
            HostEssentials.Install(thread, new HostDeviceInfo(), new HostAppInfo(), new HostDeviceDisplay(), new HostFileSystem());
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
                ShellPages.Follow(controlsWindow);
            window.Created();
            window.Activated();

            var presenter = platformWindow.AppWindow.Presenter;
            bool stopped = false;
            Screen.Start(dispatcher, new ScreenHooks
            {
                WindowState = () => presenter.ToString()!,
                // Minimising and restoring: WinUI deactivates and hides the window, then shows
                // and activates it again; only a hidden window comes back.
                Stop = () => { if (stopped) return; stopped = true; window.Deactivated(); window.Stopped(); },
                Resume = () => { if (!stopped) return; stopped = false; window.Resumed(); window.Activated(); },
                Quit = () => { window.Destroying(); Exit(); },
            });
        }
    }
}

namespace Microsoft.Maui.WinUIHost
{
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
