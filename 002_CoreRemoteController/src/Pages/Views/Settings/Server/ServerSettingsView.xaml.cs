/*
 * Code-behind that builds this content view from its XAML markup and adds no behavior of its own.
 */
namespace CoreRemoteController.SRC.Pages.Views.Settings.Server;

public partial class ServerSettingsView : ContentView
{
    public ServerSettingsView()
	{
		InitializeComponent();
	}
}
