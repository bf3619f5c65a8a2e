// Stands in for MAUI's Android platform layer (Microsoft.Maui.MauiApplication,
// MauiAppCompatActivity, the Android members of Microsoft.Maui.ApplicationModel.Platform and the
// application / window handlers of the Android renderer), which is not rebuilt here.
// MauiApplication.OnCreate builds the MauiApp and gives the MAUI Application a handler carrying a
// MauiContext; the activity creates the window with its own MauiContext and raises the window
// lifecycle from its callbacks as MAUI does on Android (Created: OnPostCreate, Activated: OnResume,
// Deactivated: OnPause, Stopped: OnStop, Resumed: OnRestart, Destroying: OnDestroy). No renderer
// runs here, so the Shell's current page is materialised after each navigation.
using Android.App;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.AndroidHost;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;
using TextScreen;
using MauiControls = Microsoft.Maui.Controls;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
        {
        }

        protected abstract MauiApp CreateMauiApp();

        public static MauiApplication Current { get; private set; } = null!;

        public IServiceProvider Services { get; protected set; } = null!;

        public IApplication Application { get; protected set; } = null!;

        public override void OnCreate()
        {
            Current = this;
            IPlatformApplication.Current = this;
            Services = CreateMauiApp().Services;
            Application = Services.GetRequiredService<IApplication>();
            var handler = new HostApplicationHandler(this);
            handler.SetMauiContext(new MauiContext(Services));
            Application.Handler = handler;
            base.OnCreate();
        }
    }

    public class MauiAppCompatActivity : Activity
    {
        IWindow? m_Window;

        /// <summary>The activity shown in front (Platform.CurrentActivity).</summary>
        internal static Activity? Current { get; private set; }

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Current = this;
            // The window's MauiContext is a scope of the application's services, as on Android.
            var services = MauiApplication.Current.Services;
            var context = new MauiContext(new HostWindowServices(services.CreateScope().ServiceProvider));
            m_Window = MauiApplication.Current.Application.CreateWindow(new ActivationState(context));
            var handler = new HostWindowHandler(this);
            handler.SetMauiContext(context);
            m_Window.Handler = handler;
            if (m_Window is MauiControls.Window window)
                ShellPages.Follow(window);
        }

        protected override void OnPostCreate(Bundle? savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            m_Window?.Created();
        }

        protected override void OnResume()
        {
            base.OnResume();
            Current = this;
            m_Window?.Activated();
        }

        protected override void OnPause()
        {
            base.OnPause();
            m_Window?.Deactivated();
        }

        protected override void OnStop()
        {
            base.OnStop();
            m_Window?.Stopped();
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            m_Window?.Resumed();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_Window?.Destroying();
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    /// <summary>
    /// The Android members of Platform. The class itself comes with Microsoft.Maui.Essentials (empty
    /// on plain net10.0), so a second class of that name would clash: they are added to it as
    /// static extension members, found through the same namespace.
    /// </summary>
    public static class PlatformAndroid
    {
        extension(Platform)
        {
            public static Activity? CurrentActivity => MauiAppCompatActivity.Current;

            public static Android.Content.Context AppContext => Android.App.Application.Context;
        }
    }
}

namespace Microsoft.Maui.AndroidHost
{
    /// <summary>The application handler: its platform view is the Android application object.</summary>
    sealed class HostApplicationHandler(Android.App.Application platformApplication)
        : ElementHandler<IApplication, Android.App.Application>(new PropertyMapper<IApplication, HostApplicationHandler>())
    {
        protected override Android.App.Application CreatePlatformElement() => platformApplication;
    }

    /// <summary>The window handler: its platform view is the activity.</summary>
    sealed class HostWindowHandler(Activity activity)
        : ElementHandler<IWindow, Activity>(new PropertyMapper<IWindow, HostWindowHandler>())
    {
        protected override Activity CreatePlatformElement() => activity;
    }
}
