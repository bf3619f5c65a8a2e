/*
 * Drives the settings page's side menu. The constructor binds the injected view model, sizes the
 * menu for the device idiom and marks the server-settings entry, the first view. Each menu
 * button's click handler goes through SetView, which clears the checked state of all four menu
 * buttons. The back button navigates to the core server page by an absolute Shell route.
 */
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.ViewModels;
using CoreRemoteController.SRC.Pages.ViewModels.Settings;
using CoreRemoteController.SRC.Pages.ViewModels.TemplateSelector;
using CoreRemoteController.SRC.Pages.Views;
using CoreRemoteController.SRC.Pages.Views.Controls;
using CoreRemoteController.SRC.Utils;
using Microsoft.Maui.Controls;
using System;
using Microsoft.Maui.Layouts;

namespace CoreRemoteController.SRC.Pages
{
    public partial class SettingsPage : ContentPage
    {
        private SettingsPageViewModel m_SettingsPageViewModel;
        private readonly SettingsViewTemplateSelector m_SettingsViewTemplateSelector = new SettingsViewTemplateSelector();
        public SettingsPage(SettingsPageViewModel p_SettingsViewModel)
        {
            InitializeComponent();
            m_SettingsPageViewModel = p_SettingsViewModel;
            BindingContext = m_SettingsPageViewModel;
            
            // Desktop gets a minimum width of 300 so the menu can still grow. Tablets get a fixed
            // width of 200. Phones keep the size set in XAML.
            if (DeviceIdiom.Desktop.Equals(DeviceInfo.Current.Idiom))
            {
                this.slyMenu.MinimumWidthRequest = 300;
            }
            else if (DeviceIdiom.Tablet.Equals(DeviceInfo.Current.Idiom))
            {
                this.slyMenu.WidthRequest = 200;
            }

            // Null sender and args are fine here because the handler reads neither; the call only
            // applies the first menu selection.
            btnSettings_Clicked(null, null);
        }

        private async void btnBack_Clicked(object sender, EventArgs e)
        {
            // The triple-slash absolute route replaces the Shell navigation stack instead of
            // pushing onto it.
            await Shell.Current.GoToAsync($"///{ViewLocator.CoreServerPageRef}");
            return;
        }

        private void ClearChecked()
        {
            btn3RDSettings.IsChecked = false;
            btnSettings.IsChecked = false;
            btnVersionUpdater.IsChecked = false;
            btnUser.IsChecked = false;
        }

        private void SetView( CheckedButton p_SettingsButton)
        {
            ClearChecked();
            // Marked after the click's own Released toggle (WinUI raises it after Clicked).
            Dispatcher.Dispatch(() => p_SettingsButton.IsChecked = true);
        }

        // Shows the view the selector chooses for the current settings view model; the view
        // inherits the view model as its BindingContext.
        private void cvSettingsView_BindingContextChanged(object sender, EventArgs e)
        {
            object l_ViewModel = cvSettingsView.BindingContext;
            cvSettingsView.Content = l_ViewModel == null ? null : m_SettingsViewTemplateSelector.SelectTemplate(l_ViewModel, cvSettingsView)?.CreateContent() as View;
        }

        private void btnVersionUpdate_Clicked(object sender, EventArgs e)
        {
            SetView(btnVersionUpdater);
        }

        private void btnSettings_Clicked(object sender, EventArgs e)
        {
            SetView(btnSettings);
        }

        private void btn3RDSettings_Clicked(object sender, EventArgs e)
        {
            SetView(btn3RDSettings);
        }

        private void btnUser_Clicked(object sender, EventArgs e)
        {
            SetView(btnUser);
        }
    }
}
