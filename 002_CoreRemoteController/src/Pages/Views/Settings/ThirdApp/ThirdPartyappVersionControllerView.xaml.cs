/*
 * Code-behind whose constructor only builds the view from its XAML.
 */
namespace CoreRemoteController.SRC.Pages.Views.Settings.ThirdApp;

public partial class ThirdPartyappVersionControllerView : ContentView
{
    public ThirdPartyappVersionControllerView()
    {
        InitializeComponent();
    }
}
