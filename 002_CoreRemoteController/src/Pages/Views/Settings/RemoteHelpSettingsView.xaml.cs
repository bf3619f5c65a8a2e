namespace CoreRemoteController.SRC.Pages.Views.Settings;

public partial class RemoteHelpSettingsView : BaseQueryView
{
    public RemoteHelpSettingsView()
    {
        InitializeComponent();
    }
}
