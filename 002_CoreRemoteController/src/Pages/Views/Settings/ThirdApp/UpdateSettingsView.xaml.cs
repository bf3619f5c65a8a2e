/*
 * Partial view class whose constructor only loads its XAML-declared components.
 */
using CommonNetCore.AppManager;

namespace CoreRemoteController.SRC.Pages.Views.Settings.ThirdApp;

public partial class UpdateSettingsView : BaseQueryView
{

    public UpdateSettingsView()
	{
		
		
		InitializeComponent();

    }

    
}
