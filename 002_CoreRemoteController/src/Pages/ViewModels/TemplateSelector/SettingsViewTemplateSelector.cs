using Microsoft.Maui.Controls;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.Views;
using CoreRemoteController.SRC.Pages.Views.Settings;
using CoreRemoteController.SRC.Pages.Views.Settings.Server;
using CoreRemoteController.SRC.Pages.Views.Settings.ThirdApp;
using CoreRemoteController.SRC.Pages.Views.Settings.User;
using CoreRemoteController.SRC.Pages.ViewModels.Settings;
using CoreRemoteController.SRC.Pages.ViewModels.Settings.Server;
using CoreRemoteController.SRC.Pages.ViewModels.Settings.ThirdApp;

namespace CoreRemoteController.SRC.Pages.ViewModels.TemplateSelector;

public class SettingsViewTemplateSelector : DataTemplateSelector
{
    private DataTemplate m_SettingsUserViewTemplate;
    private DataTemplate m_SettingsVersionUpdaterViewTemplate;
    private DataTemplate m_SettingsServerViewTemplate;
    private DataTemplate m_SettingsSurfaceViewTemplate;
    private DataTemplate m_SettingsAutostartViewTemplate;
    private DataTemplate m_SettingsNetworkViewTemplate;
    private DataTemplate m_SettingsRemoteHelpViewTemplate;
    private DataTemplate m_SettingsSystemViewTemplate;
    private DataTemplate m_SettingsSystemControllerViewTemplate;
    private DataTemplate m_SettingsDriverControllerTemplate;
    private DataTemplate m_SettingsThirdAppViewTemplate;
    private DataTemplate m_SettingsInstallViewTemplate;
    private DataTemplate m_SettingsUnInstallViewTemplate;
    private DataTemplate m_SettingsUpdateViewTemplate;
    private DataTemplate m_SettingsSetupViewTemplate;
    

    public SettingsViewTemplateSelector()
    {
        m_SettingsUserViewTemplate = new DataTemplate(typeof(UserSettingsView));
        m_SettingsVersionUpdaterViewTemplate = new DataTemplate(typeof(VersionUpdaterView));
        m_SettingsServerViewTemplate = new DataTemplate(typeof(ServerSettingsView));
        m_SettingsSurfaceViewTemplate = new DataTemplate(typeof(SurfaceSettingsView));
        m_SettingsAutostartViewTemplate = new DataTemplate(typeof(AutostartSettingsView));
        m_SettingsNetworkViewTemplate = new DataTemplate(typeof(NetworkSettingsView));
        m_SettingsRemoteHelpViewTemplate = new DataTemplate(typeof(RemoteHelpSettingsView));
        m_SettingsSystemViewTemplate = new DataTemplate(typeof(SystemSettingsView));
        m_SettingsSystemControllerViewTemplate = new DataTemplate(typeof(SystemControllerSettingsView));
        m_SettingsDriverControllerTemplate = new DataTemplate(typeof(DriverControllerView));
        m_SettingsThirdAppViewTemplate = new DataTemplate(typeof(ThirdpartyAppSettingsView));
        m_SettingsInstallViewTemplate = new DataTemplate(typeof(InstallSettingsView));
        m_SettingsUnInstallViewTemplate = new DataTemplate(typeof(UnInstallSettingsView));
        m_SettingsUpdateViewTemplate = new DataTemplate(typeof(UpdateSettingsView));
        m_SettingsSetupViewTemplate = new DataTemplate(typeof(ThirdAppSetupSettingsView));
    }

    protected override DataTemplate OnSelectTemplate(object p_ViewModel, BindableObject container)
    {
        DataTemplate _returnCase = null;

        switch (p_ViewModel)
        {
            case UserSettingsViewModel _:
                _returnCase = m_SettingsUserViewTemplate;
                break;
            case VersionUpdaterViewModel _:
                _returnCase = m_SettingsVersionUpdaterViewTemplate;
                break;
            case ThirdPartyAppSettingsViewModel _:
                _returnCase = m_SettingsThirdAppViewTemplate;
                break;
            case SurfaceSettingsViewModel _:
                _returnCase = m_SettingsSurfaceViewTemplate;
                break;
            case AutostartSettingsViewModel _:
                _returnCase = m_SettingsAutostartViewTemplate;
                break;
            case NetworkSettingsViewModel _:
                _returnCase = m_SettingsNetworkViewTemplate;
                break;
            case RemoteHelpSettingsViewModel _:
                _returnCase = m_SettingsRemoteHelpViewTemplate;
                break;
            case SystemSettingsViewModel _:
                _returnCase = m_SettingsSystemViewTemplate;
                break;
            case SystemControllerSettingsViewModel _:
                _returnCase = m_SettingsSystemControllerViewTemplate;
                break;
            case DriverControllerViewModel _:
                _returnCase = m_SettingsDriverControllerTemplate;
                break;
            case ServerSettingsViewModel _:
                _returnCase = m_SettingsServerViewTemplate;
                break;
            case InstallSettingsViewModel _:
                _returnCase = m_SettingsInstallViewTemplate;
                break;
            case UnInstallSettingsViewModel _:
                _returnCase = m_SettingsUnInstallViewTemplate;
                break;
            case UpdateSettingsViewModel _:
                _returnCase = m_SettingsUpdateViewTemplate;
                break;
            case ThirdAppSetupSettingsViewModel _:
                _returnCase = m_SettingsSetupViewTemplate;
                break;
        }
        return _returnCase;
    }
}
