/*
 * Maps service names shown to the user onto Android package ids, then opens, stops or offers to
 * install the matching apps. OpenApp, InstallStore and StopApp all resolve the name through the
 * same dictionary first. An unknown name gives Failed, and a known name with an empty package
 * gives NotSupported. OpenApp and StopApp then call IsAppInstalled before they act.
 * ExternalAppInstaller handles a local APK instead: it either opens the permission screen or hands
 * the file to the system installer.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using AndroidX.Core.Content;
using CoreRemoteController.SRC.Utils;
using CoreRemoteController.Platforms.Android;
using Java.IO;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using String = System.String;
using File = Java.IO.File;

using Java.Lang;

namespace CoreRemoteController.Platforms.Android.Native
{
	public class ExternalAppHandler : MauiAppCompatActivity, iExternalAppHandler
	{
		/// <summary>
		/// An empty value marks a service with no Android app; the key lookup is case-sensitive, so
		/// "SPOTIFY" finds "com.spotify.music" but "spotify" finds nothing and gives Failed.
		/// </summary>
		private readonly Dictionary<string, string> _storesMapping = new Dictionary<string, string>
		{
			{ "AMAZON MUSIC", "" },
			{ "PRIME VIDEO", "" },
			{ "AUDIRVANA", "com.audirvana.aremote" },
			{ "DEEZER", "deezer.android.app" },
			{ "DISNEY", "" },
			{ "JRIVER", "com.jriver.jremote3" },
			{ "SPOTIFY", "com.spotify.music" },
			{ "TIDAL", "" },
			{ "NETFLIX", "" },
			{ "QOBUZ", "" },
			{ "ROON", "com.roon.mobile" },
			{ "YOUTUBE MUSIC", "com.google.android.apps.youtube.music" },
			{ "RUSTDESK", "com.carriez.flutter_hbb" },
			{ "WWW", "" },
			{ "HQPLAYER", "cz.prochazkaa.hqpdcontrolv4" },
			{ "KODI", "org.leetzone.android.yatsewidgetfree" },
			{ "VLC", "com.hobbyistsoftware.android.vlcremote_usfree" }
		};

		// OpenApp Function
		public ExternalAppLauncherStatus OpenApp(String packageName)
		{
			// Uses the application context rather than this activity, so the call works without
			// this class being on screen.
			PackageManager packageManager = global::Android.App.Application.Context.PackageManager;

			if (packageManager == null) return ExternalAppLauncherStatus.Failed;

			//Check if package exists from _storesMapping dictionary

			string appPackage;
			if (!_storesMapping.TryGetValue(packageName, out appPackage))
			{
				return ExternalAppLauncherStatus.Failed;
			}

			if (string.IsNullOrEmpty(appPackage))
			{
				//App not supported on Android
				return ExternalAppLauncherStatus.NotSupported;
			}

			//App exist and we check if its installed

			if (IsAppInstalled(appPackage))
			{
				// Returns null for a package that has no launcher activity, which is reported as
				// Failed even though the app is installed.
				Intent launchIntent = packageManager.GetLaunchIntentForPackage(appPackage);
				if (launchIntent != null)
				{
					// Starting an activity from the application context requires NewTask, or
					// Android throws instead of launching.
					launchIntent.AddFlags(ActivityFlags.NewTask);
					global::Android.App.Application.Context.StartActivity(launchIntent);

					return ExternalAppLauncherStatus.Success;
				}

				return ExternalAppLauncherStatus.Failed;
			}
			else
			{ 
			    // Known and supported, but not present on the device, so the caller can offer
			    // InstallStore next.
			    return ExternalAppLauncherStatus.InstallRequired; 
            }

		}

        public ExternalAppLauncherStatus InstallStore(String packageName)
        {
			
			string appPackage;
			if (!_storesMapping.TryGetValue(packageName, out appPackage))
			{
				return ExternalAppLauncherStatus.Failed;
			}

			if (string.IsNullOrEmpty(appPackage))
			{
				//App not supported on Android
				return ExternalAppLauncherStatus.NotSupported;
			}

			//Use Intent for Google Play
			var playStoreIntent = new Intent(Intent.ActionView);
			playStoreIntent.SetData(global::Android.Net.Uri.Parse("market://details?id=" + appPackage));
			if (playStoreIntent != null)
			{
				playStoreIntent.AddFlags(ActivityFlags.NewTask);
			}
			global::Android.App.Application.Context.StartActivity(playStoreIntent);

			return ExternalAppLauncherStatus.Success;

        }
        
        //check if App is Installed
        public bool IsAppInstalled(String packageName)
		{
			// Installed means GetPackageInfo succeeds; a missing package throws
			// NameNotFoundException, which is mapped to false.
			PackageManager packageManager = global::Android.App.Application.Context.PackageManager;

            if (packageManager == null)
            {
                return false; // Package Manager ist nicht verfügbar
            }

            try
			{
				// Versuche, das Paket abzurufen
				packageManager.GetPackageInfo(packageName, PackageInfoFlags.Activities);
				return true; // Paket ist installiert
			}
			catch (global::Android.Content.PM.PackageManager.NameNotFoundException)
			{
				return false; // Paket ist nicht installiert
			}
		}

		//Close App
        public ExternalAppLauncherStatus StopApp(string packageName)
		{
			PackageManager packageManager = global::Android.App.Application.Context.PackageManager;

			if (packageManager == null) return ExternalAppLauncherStatus.Failed;

			//Check if package exists from _storesMapping dictionary

			string appPackage;
			if (!_storesMapping.TryGetValue(packageName, out appPackage))
			{
				return ExternalAppLauncherStatus.Failed;
			}

			if (string.IsNullOrEmpty(appPackage))
			{
				//App not supported on Android
				return ExternalAppLauncherStatus.NotSupported;
			}

			//App exist and we check if its installed
			if (IsAppInstalled(appPackage))
			{

				// Each installed application whose process name contains the package string as a
				// substring gets a background-kill request. Success is returned whether or not any
				// process matched.
				ActivityManager am = (ActivityManager)global::Android.App.Application.Context.GetSystemService(Context.ActivityService);

				IList<ApplicationInfo> lookup = packageManager.GetInstalledApplications(PackageInfoFlags.Activities);

				foreach (ApplicationInfo ap in lookup)
				{
					if (ap.ProcessName.Contains(appPackage))
					{
						am.KillBackgroundProcesses(ap.ProcessName);
					}
				}

				return ExternalAppLauncherStatus.Success;
			}
			else
			{
				return ExternalAppLauncherStatus.Failed;
			}
		}
		

        /// <summary>
        /// Returns true once either the settings screen or the installer prompt has been started,
        /// not when installation finishes; any exception is logged and gives false.
        /// </summary>
        public bool ExternalAppInstaller(string packagePath)
        {
            bool installed = false;

			try
			{
				
				// Check if the app has permission to install unknown apps
				if (!Platform.CurrentActivity.PackageManager.CanRequestPackageInstalls())
				{

					// Open permission settings for "Install Unknown Apps"
					Platform.CurrentActivity.StartActivity(new Intent(global::Android.Provider.Settings.ActionManageUnknownAppSources,
						global::Android.Net.Uri.Parse("package:" + AppInfo.Current.PackageName)));
				}
				else
				{

					Context context = Platform.AppContext;
					File apkFile = new File(packagePath);
					apkFile.Exists();

					// The FileProvider authority is this package name plus ".fileProvider", and it
					// must match the registered provider. GrantReadUriPermission lets the
					// installer read the content URI.
					Intent promptInstall = new Intent(Intent.ActionView)
					 .SetDataAndType(FileProvider.GetUriForFile(context,
					 context.ApplicationContext.PackageName +
					 ".fileProvider", apkFile), "application/vnd.android.package-archive")
					 .AddFlags(ActivityFlags.GrantReadUriPermission)
					 .AddFlags(ActivityFlags.ClearTop)
					 .AddFlags(ActivityFlags.NewTask);
					promptInstall.PutExtra(Intent.ExtraNotUnknownSource, true)
					.PutExtra("apkPath", packagePath);
					// Request code 1 is the value OnActivityResult compares against.
					Platform.CurrentActivity.StartActivityForResult(promptInstall, 1);
				}


				installed = true;
			}
			catch (System.Exception e)
            {
                System.Console.WriteLine("ExternalAppInstaller : " + e.Message);
            }

            return installed;
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, global::Android.Content.Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			if (requestCode == 1)
			{
			}
		}
	}
}
