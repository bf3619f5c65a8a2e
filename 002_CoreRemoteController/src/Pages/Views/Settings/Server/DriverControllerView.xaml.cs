/*
 * Builds the install button's caption from a mode word and the current list selection. Each of the
 * three mode buttons unchecks all three toggles, shows the driver selector grid, sets the mode
 * word and resets the caption. Selecting an item then adds its name.
 */
using CoreRemoteController.SRC.Pages.ViewModels;

namespace CoreRemoteController.SRC.Pages.Views.Settings.Server;

public partial class DriverControllerView : BaseQueryView {
    public DriverControllerView() {
        InitializeComponent();
    }

    /// <summary>
    /// Mode word shared by the click handlers and the selection handler. It starts as "Install", so
    /// a selection made before any mode click reads Install.
    /// </summary>
    string Install = "Install";

    private void cvItems_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        // For example, in Uninstall mode with an item named X, the caption becomes "Uninstall
        // selected Driver -=- X". An item that is not a PopupItemViewModel yields nothing after
        // the marker.
        btnInstallVersion.Text = Install+ " selected Driver " + (e.CurrentSelection.Count > 0 ? "-=- " + (e.CurrentSelection.First() as PopupItemViewModel)?.Name : "");
    }

    void ClearChecked() {
        btnOnlineUpdate.IsChecked = false;
        btnLocalUpdate.IsChecked = false;
        btnUninstall.IsChecked = false;
        grdDriverSlector.IsVisible = true;
    }

    private void btnOnlineUpdate_Clicked(object sender, EventArgs e) {
        this.ClearChecked();
        this.Install = "Install";
        btnInstallVersion.Text = Install + " selected Driver ";
    }

    private void btnLocalUpdate_Clicked(object sender, EventArgs e) {
        this.ClearChecked();
        this.Install = "Install";
        btnInstallVersion.Text = Install + " selected Driver ";
    }

    private void btnUninstall_Clicked(object sender, EventArgs e) {
        this.ClearChecked();
        this.Install = "Uninstall";
        btnInstallVersion.Text = Install + " selected Driver ";
    }
}
