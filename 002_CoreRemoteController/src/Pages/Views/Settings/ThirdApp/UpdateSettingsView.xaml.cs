using CommonNetCore.AppManager;
using CoreRemoteController.Commons.Enums;
using CoreRemoteController.Pages.ViewModels.OBROREL.Settings;

namespace CoreRemoteController.SRC.Pages.Views.Settings.ThirdApp;

public partial class UpdateSettingsView : BaseQueryView
{

    public UpdateSettingsView()
	{
		
		
		InitializeComponent();

    }

    
}
