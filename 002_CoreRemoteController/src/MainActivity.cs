/*
 * Android entry activity that hosts the MAUI app and is the launcher shown when the app starts.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Microsoft.Maui;

namespace CoreRemoteController
{
    /// <summary>
    /// Listing these configuration changes makes Android notify the activity instead of recreating
    /// it when the device rotates or the screen changes.
    /// </summary>
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
    }
}
