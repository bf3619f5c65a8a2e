/*
 * Serves the third-party app section of the settings menu and opens its install, uninstall, update
 * and setup pages. Unlike the top-level settings commands, these navigate without clearing
 * history, so each page is pushed on top of this section. Each page gets the same navigation
 * service so it can navigate further. Saving comes from SettingsViewModel.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CoreRemoteController.SRC.Pages.ViewModels.Settings.ThirdApp;
using CoreRemoteController.SRC.Utils;

namespace CoreRemoteController.SRC.Pages.ViewModels.Settings
{
    public partial class ThirdPartyAppSettingsViewModel : SettingsViewModel
    {
        private MenuNavigationService m_NavigationService;

        public ThirdPartyAppSettingsViewModel(MenuNavigationService p_NavigationService)
        {
            m_NavigationService = p_NavigationService;
        }

        [RelayCommand]
        public void OpenInstall()
        {
            var vm = new InstallSettingsViewModel(m_NavigationService);
            m_NavigationService.Naviagte(vm);
        }

        [RelayCommand]
        public void OpenUninstall()
        {
            var vm = new UnInstallSettingsViewModel(m_NavigationService);
            m_NavigationService.Naviagte(vm);
        }

        [RelayCommand]
        public void OpenUpdate()
        {
            var vm = new UpdateSettingsViewModel(m_NavigationService);
            m_NavigationService.Naviagte(vm);
        }

        [RelayCommand]
        public void OpenThirdPartySettings()
        {
            var vm = new ThirdAppSetupSettingsViewModel(m_NavigationService);
            m_NavigationService.Naviagte(vm);
        }
    }
}
