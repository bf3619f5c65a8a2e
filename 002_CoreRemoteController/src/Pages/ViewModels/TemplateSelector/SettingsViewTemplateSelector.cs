/*
 * Chooses which settings view displays a given settings view model. The constructor builds one
 * DataTemplate per view type and keeps them in fields. OnSelectTemplate then matches the runtime
 * type of the incoming object against fifteen view-model types and returns the matching stored
 * template. The selector never creates templates after construction, so every item of the same
 * view-model type shares one DataTemplate.
 */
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
    

    /// <summary>
    /// Each template wraps a view type, so a new view instance is created each time a template is
    /// applied. Only the DataTemplate objects themselves are built once per selector.
    /// </summary>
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

    /// <summary>
    /// p_ViewModel is the bound item. The container argument is not consulted, so the choice
    /// depends only on the item's type.
    /// </summary>
    protected override DataTemplate OnSelectTemplate(object p_ViewModel, BindableObject container)
    {
        // Any object that matches no case, null included, leaves this null, and null is returned
        // because there is no fallback template.
        DataTemplate template = null;

        // Type patterns are tested from the top and the first match wins. An object whose type
        // derives from one of the listed types therefore gets that type's view, unless a more
        // specific case appears before it.
        switch (p_ViewModel)
        {
            case UserSettingsViewModel _:
                template = m_SettingsUserViewTemplate;
                break;
            case VersionUpdaterViewModel _:
                template = m_SettingsVersionUpdaterViewTemplate;
                break;
            // This view model maps to the field named ThirdApp, which holds
            // ThirdpartyAppSettingsView. The Setup field near the end holds
            // ThirdAppSetupSettingsView.
            case ThirdPartyAppSettingsViewModel _:
                template = m_SettingsThirdAppViewTemplate;
                break;
            case SurfaceSettingsViewModel _:
                template = m_SettingsSurfaceViewTemplate;
                break;
            case AutostartSettingsViewModel _:
                template = m_SettingsAutostartViewTemplate;
                break;
            case NetworkSettingsViewModel _:
                template = m_SettingsNetworkViewTemplate;
                break;
            case RemoteHelpSettingsViewModel _:
                template = m_SettingsRemoteHelpViewTemplate;
                break;
            case SystemSettingsViewModel _:
                template = m_SettingsSystemViewTemplate;
                break;
            case SystemControllerSettingsViewModel _:
                template = m_SettingsSystemControllerViewTemplate;
                break;
            case DriverControllerViewModel _:
                template = m_SettingsDriverControllerTemplate;
                break;
            case ServerSettingsViewModel _:
                template = m_SettingsServerViewTemplate;
                break;
            case InstallSettingsViewModel _:
                template = m_SettingsInstallViewTemplate;
                break;
            case UnInstallSettingsViewModel _:
                template = m_SettingsUnInstallViewTemplate;
                break;
            case UpdateSettingsViewModel _:
                template = m_SettingsUpdateViewTemplate;
                break;
            case ThirdAppSetupSettingsViewModel _:
                template = m_SettingsSetupViewTemplate;
                break;
        }
        return template;
    }
}
