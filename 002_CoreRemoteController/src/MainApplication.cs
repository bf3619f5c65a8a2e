/*
 * Android application class that lets MAUI build the app through MauiProgram.
 */
using Android.App;
using Android.Runtime;

using Microsoft.Maui;
using Microsoft.Maui.Hosting;

namespace CoreRemoteController
{
    [Application]
    public class MainApplication : MauiApplication
    {
        /// <summary>
        /// Android needs this JNI handle constructor to create the managed object for the native
        /// application.
        /// </summary>
        public MainApplication(nint handle, JniHandleOwnership ownership) : base(handle, ownership)
        {
        }

        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
