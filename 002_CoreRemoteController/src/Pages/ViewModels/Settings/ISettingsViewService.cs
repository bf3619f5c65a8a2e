/*
 * Lets a settings view model be registered as the current one.
 */
namespace CoreRemoteController.SRC.Pages.ViewModels.Settings
{
    public interface ISettingsViewService
    {
        void SetCurrentSettingsViewModel(SettingsViewModel p_CurrentSettingsView);
    }
}
