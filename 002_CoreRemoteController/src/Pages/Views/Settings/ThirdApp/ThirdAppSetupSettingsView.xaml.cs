namespace CoreRemoteController.SRC.Pages.Views.Settings.ThirdApp;

public partial class ThirdAppSetupSettingsView : BaseQueryView
{
    public ThirdAppSetupSettingsView()
    {
        InitializeComponent();
    }
}
