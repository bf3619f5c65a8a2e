/*
 * Acts as the hub of the server settings menu. Each command builds a fresh child settings view
 * model, gives it the same MenuNavigationService this instance received, and passes it to
 * Naviagte, so every child page navigates through one shared service. The only other state is
 * ControllerCardAvailable, which is computed once in the constructor from the connected server's
 * descriptor.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.ViewModels.Settings.Server;
using CoreRemoteController.SRC.Utils;


namespace CoreRemoteController.SRC.Pages.ViewModels.Settings
{
    public partial class ServerSettingsViewModel : SettingsViewModel
    {
        private MenuNavigationService m_NavigationService;

        #region constructors and destructors

        public ServerSettingsViewModel(MenuNavigationService p_NavigationService)
        {
            m_NavigationService = p_NavigationService;
            // True only when SystemControllerInfo is an AACardDeviceInfo with a non-null Name. A
            // null info object, any other type or a null Name all give false through the as cast
            // and the ?. operator. The value is not recomputed later.
            ControllerCardAvailable = (GlobalModel.Instance.ConnectedServerDeviceDescriptor.SystemControllerInfo as CommonNetCore.Devices.AACardDeviceInfo)?.Name != null;
        }

        #endregion

        /// <summary>
        /// Generated as the public ControllerCardAvailable property with change notification.
        /// </summary>
        [ObservableProperty]
        private bool m_ControllerCardAvailable;

        #region commands

        /// <summary>
        /// A new view model is created on every call, so no state carries over between visits to a
        /// child page.
        /// </summary>
        [RelayCommand]
        public void OpenSurfaceSettings()
        {
            SurfaceSettingsViewModel viewModel = new SurfaceSettingsViewModel(m_NavigationService);
            m_NavigationService.Naviagte(viewModel);
        }

        [RelayCommand]
        public void OpenAutoStartSettings()
        {
            AutostartSettingsViewModel viewModel = new AutostartSettingsViewModel(m_NavigationService);
            m_NavigationService.Naviagte(viewModel);
        }

        [RelayCommand]
        public void OpenNetworkSettings()
        {
            NetworkSettingsViewModel viewModel = new NetworkSettingsViewModel(m_NavigationService);
            m_NavigationService.Naviagte(viewModel);
        }

        [RelayCommand]
        public void OpenRemoteHelpSettings()
        {
            RemoteHelpSettingsViewModel viewModel = new RemoteHelpSettingsViewModel(m_NavigationService);
            m_NavigationService.Naviagte(viewModel);
        }


        [RelayCommand]
        public void OpenSystemSettings()
        {
            SystemSettingsViewModel viewModel = new SystemSettingsViewModel(m_NavigationService);
            m_NavigationService.Naviagte(viewModel);
        }

        [RelayCommand]
        public void OpenControllerSettings()
        {
            SystemControllerSettingsViewModel viewModel = new SystemControllerSettingsViewModel(m_NavigationService);
            m_NavigationService.Naviagte(viewModel);
        }

        [RelayCommand]
        public void OpenDriverControllerSettings()
        {
            DriverControllerViewModel viewModel = new DriverControllerViewModel(m_NavigationService);
            m_NavigationService.Naviagte(viewModel);
        }

        #endregion
    }
}
