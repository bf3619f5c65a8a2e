#pragma warning disable CS1591

namespace CoreRemoteController.SRC.Pages.Views.Settings.Server
{
    
    
    /// <summary>
    /// SurfaceSettingsView
    /// </summary>
    public partial class SurfaceSettingsView : global::CoreRemoteController.SRC.Pages.Views.BaseQueryView
    {
        
        public SurfaceSettingsView()
        {
            this.InitializeComponent();
        }

        // Pressed comes before the button's own toggle on every platform (Android raises Released
        // before Clicked), so the admin-code prompt sees the state as it was.
        private void btnAdminMode_Pressed(object sender, System.EventArgs e)
        {
            ((global::CoreRemoteController.SRC.Pages.ViewModels.Settings.SurfaceSettingsViewModel)BindingContext).ChangeAdminMode();
        }
    }
}

#pragma warning restore CS1591
