using NetCoreCLIDotNetModTool.VMS.UICommands.General.MenuCommands;
using NetCoreCLIDotNetModTool.VMS.ViewModels.General.UIComponents;
using NetCoreCLIDotNetModTool.VMS.ViewModels.Settings.ThirdApp;

namespace CoreRemoteController.SRC.Pages.Views.Settings.ThirdApp;

public partial class ThirdPartyappVersionControllerView : ContentView
{
    public ThirdPartyappVersionControllerView()
    {
        InitializeComponent();
    }
}
