/*
 * Code-behind for a settings view whose constructor only builds the XAML-defined layout.
 */
namespace CoreRemoteController.SRC.Pages.Views.Settings.ThirdApp;

public partial class InstallSettingsView : BaseQueryView
{
    public InstallSettingsView()
    {
        InitializeComponent();
    }
}
