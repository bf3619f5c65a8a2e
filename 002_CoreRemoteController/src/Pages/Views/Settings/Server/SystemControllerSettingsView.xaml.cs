namespace CoreRemoteController.SRC.Pages.Views.Settings.Server
{
    public partial class SystemControllerSettingsView : BaseQueryView
    {
        public SystemControllerSettingsView()
        {
            InitializeComponent();
        }
    }
}
