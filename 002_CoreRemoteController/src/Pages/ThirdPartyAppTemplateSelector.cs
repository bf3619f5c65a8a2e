using CoreRemoteController.SRC.Models;

namespace CoreRemoteController.SRC.Pages;

/// <summary>
/// Shows the installed applications as simple icon tiles when the server's surface setup asks for
/// icons only, else as detailed tiles.
/// </summary>
public class ThirdPartyAppTemplateSelector : DataTemplateSelector
{
    public DataTemplate SimpleAppTemplate { get; set; }

    public DataTemplate DetailedAppTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        return GlobalModel.Instance.ConnectedServersetup.DeviceSettings.CoreUISetup.ThirdAppOnlyIcons ? SimpleAppTemplate : DetailedAppTemplate;
    }
}
