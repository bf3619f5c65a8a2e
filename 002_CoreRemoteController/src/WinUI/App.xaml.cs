/*
 * WinUI entry object for the MAUI app: it loads its XAML and hands startup to the shared
 * MauiProgram builder.
 */
using CoreRemoteController.SRC.Utils;
using Microsoft.UI.Xaml;

namespace CoreRemoteController.WinUI
{
	/// <summary>
	/// Provides application-specific behavior to supplement the default Application class.
	/// </summary>
	public partial class App : MauiWinUIApplication
	{

        /// <summary>
        /// Initializes the singleton application object.  This is the first line of authored code
        /// executed, and as such is the logical equivalent of main() or WinMain().
        /// </summary>
        public App()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// MAUI calls this during launch, so the app's setup comes from MauiProgram.CreateMauiApp.
		/// </summary>
		protected override Microsoft.Maui.Hosting.MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
	}

}
