/*
 * Hosts the top-level settings menu commands. Each command clears the navigation history and then
 * navigates to a new section view model, so the chosen section becomes the new starting point. The
 * service sits in a static field that every constructor overwrites, so the static
 * NavigateToSettings uses the service of the most recently constructed instance.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CoreRemoteController.SRC.Pages.ViewModels.Settings.ThirdApp;
using CoreRemoteController.SRC.Utils;

namespace CoreRemoteController.SRC.Pages.ViewModels.Settings
{
    public partial class SettingsPageViewModel : ObservableObject
    {
        [ObservableProperty]
        private static MenuNavigationService? m_NavigateService;

        public SettingsPageViewModel(MenuNavigationService p_NavigateService)
        {
            m_NavigateService = p_NavigateService;

            // The server section opens by default only when the service has no current settings
            // view model, so recreating this page keeps a section that is already open.
            if (m_NavigateService.CurrentSettingsViewModel == null)
                OpenServerSettings();
        }

        [RelayCommand]
        public void OpenUser()
        {
            m_NavigateService.ClearHistory();
            m_NavigateService.Naviagte(new UserSettingsViewModel());
        }

        [RelayCommand]
        public void OpenVersionUpdater()
        {
            m_NavigateService.ClearHistory();
            m_NavigateService.Naviagte(new VersionUpdaterViewModel());
        }

        [RelayCommand]
        public void OpenServerSettings()
        {
            m_NavigateService.ClearHistory();
            m_NavigateService.Naviagte(new ServerSettingsViewModel(m_NavigateService));
        }

        [RelayCommand]
        public void OpenThirdPartyAppSettings()
        {
            m_NavigateService.ClearHistory();
            m_NavigateService.Naviagte(new ThirdPartyAppSettingsViewModel(m_NavigateService));
        }

        public static void NavigateToSettings()
        {
            // Before any instance is constructed the field is null, so both calls short-circuit
            // and no view model is created.
            m_NavigateService?.ClearHistory();
            m_NavigateService?.Naviagte(new ServerSettingsViewModel(m_NavigateService));
        }
    }
}
