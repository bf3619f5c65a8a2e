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
    }
}

#pragma warning restore CS1591
