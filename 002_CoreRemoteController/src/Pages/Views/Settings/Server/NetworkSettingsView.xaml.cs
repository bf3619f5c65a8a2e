/*
 * On a binding context change, marks as selected the first server network whose card name matches
 * the control network card name, after clearing every other.
 */
namespace CoreRemoteController.SRC.Pages.Views.Settings.Server;

public partial class NetworkSettingsView : BaseQueryView
{
    public NetworkSettingsView()
    {
        InitializeComponent();
    }

    private void cvItems_BindingContextChanged(object? sender, EventArgs e)
    {
		var model = BindingContext as ViewModels.Settings.Server.NetworkSettingsViewModel;
		// Any other binding context type, or null, leaves the selection untouched.
		if (model != null)
		{
			foreach (var network in model.ServerNetworks)
			{
				network.IsSelected = false;
			}
			var selected = model.ServerNetworks.Where(n => n.ServerNetworkCardName == model.ControlNetworkCardName).FirstOrDefault();
			// With no match, all networks stay unselected.
			if (selected != null) {
				selected.IsSelected = true;
			}
		}
    }
}
