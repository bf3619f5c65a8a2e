/*
 * Code-behind for a ContentView whose constructor only loads the layout declared in its paired
 * XAML markup, with no logic of its own.
 */
using CoreNetworkControllerView.Presenter.Views.MeneCommands.PopUpViews;
using CoreRemoteController.SRC.Pages.Views.MaintenceCommandsPage.PopUpView;
using CoreRemoteController.SRC.Pages.Views.Settings.Server;
using NetCoreCLIDotNetModTool.VMS.ViewModels.General.UIComponents;

namespace NetCoreCLIDotNetModTool.VMS.UICommands.General.MenuCommands
{
    public partial class MenuCommandsView : ContentView
    {
        public MenuCommandsView()
        {
            // Generated from the XAML, this creates the declared child elements.
            InitializeComponent();
        }
    }
}
