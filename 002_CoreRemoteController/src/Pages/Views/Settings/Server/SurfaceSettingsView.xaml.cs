using CoreRemoteController.SRC.Pages.ViewModels.Settings;

namespace CoreRemoteController.SRC.Pages.Views.Settings.Server
{
    public partial class SurfaceSettingsView : BaseQueryView
    {
        public SurfaceSettingsView()
        {
            InitializeComponent();
        }

        // Pressed comes before the button's own toggle on every platform (Android raises Released
        // before Clicked), so the admin-code prompt sees the state as it was.
        private void btnAdminMode_Pressed(object sender, System.EventArgs e)
        {
            ((SurfaceSettingsViewModel)BindingContext).ChangeAdminMode();
        }
    }
}
