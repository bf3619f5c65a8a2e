/*
 * Settings view for installing versions: it binds the connected-server panel to the globally
 * selected server, captions the install button from the list selection, and has each of three
 * option buttons uncheck all three when clicked.
 */
using System;
using System.Linq;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

using CoreRemoteController.SRC.Models;

using View = Microsoft.Maui.Controls.View;

namespace CoreRemoteController.SRC.Pages.Views.Settings
{
    /// <summary>
    /// Version updater View .
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VersionUpdaterView : ContentView
    {
        public VersionUpdaterView()
        {
            // Must run first, because it creates the named XAML elements used below.
            InitializeComponent();

            this.srvViewConnectedServer.BindingContext =
            GlobalModel.Instance.ServerConnectionPageModel.SelectedServerViewModel;
        }

        private void cvItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selection = e.CurrentSelection;
            // Only the first selected item names the version, e.g. an item named Beta gives
            // "Install selected Version -=- Beta"; an empty selection leaves "Install selected
            // Version ".
            btnInstallVersion.Text = "Install selected Version " + (selection.Count > 0 ? "-=- " + (selection.First() as ViewModels.PopupItemViewModel)?.Name : "");
        }

        // called from the onClicked Events
        private void ClearChecked()
        {
            // This includes the button whose click triggered the call.
            btnOnlineUpdate.IsChecked = false;
            btnLocalUpdate.IsChecked = false;
            btnRestore.IsChecked = false;
        }
        private void btnOnlineUpdate_Clicked(object sender, EventArgs e)
        {
            ClearChecked();
        }
        private void btnLocalUpdate_Clicked(object sender, EventArgs e)
        {
            ClearChecked();
        }

        private void btnRestore_Clicked(object sender, EventArgs e)
        {
            ClearChecked();
        }

    }
}
