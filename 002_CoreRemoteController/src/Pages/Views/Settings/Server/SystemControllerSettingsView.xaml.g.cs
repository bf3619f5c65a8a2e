#pragma warning disable CS1591

namespace CoreRemoteController.SRC.Pages.Views.Settings.Server
{
    
    
    /// <summary>
    /// SystemControllerSettingsView
    /// </summary>
    public partial class SystemControllerSettingsView : global::CoreRemoteController.SRC.Pages.Views.BaseQueryView
    {
        
        public SystemControllerSettingsView()
        {
            this.InitializeComponent();
        }
    }
}

#pragma warning restore CS1591
