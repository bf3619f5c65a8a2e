/*
 * Edits five surface display flags taken from the connected server's CoreUISetup. The constructor
 * copies the flags into observable properties. OKCommand writes them back, awaits SaveSettings and
 * navigates back. CancelCommand navigates back without copying anything, so unsaved edits live
 * only in this instance. A BaseQuerryViewModel supplies the prompt and button labels, and this
 * instance is passed to it as its iBaseQuerryViewModel.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.Views.Settings;
using CoreRemoteController.SRC.Utils;
using System;
using System.Net.Http.Headers;


namespace CoreRemoteController.SRC.Pages.ViewModels.Settings
{
    /// <summary>
    /// Surface settings
    /// </summary>
    public partial class SurfaceSettingsViewModel : SettingsViewModel, iBaseQuerryViewModel, ISettingsUILoader
    {
        [ObservableProperty]
        bool m_ThirdAppOnlyIcons;
        [ObservableProperty]
        bool m_HideIconWindowIfAppStarted;
        [ObservableProperty]
        bool m_CloseIconWindowIfAppClosed;
        [ObservableProperty]
        bool m_SurfaceAdminMode;

        [ObservableProperty]
        bool m_StartAppImmediately;

        [ObservableProperty]
        BaseQuerryViewModel m_QuerryViewModel;

        MenuNavigationService m_NavigateService;

        public SurfaceSettingsViewModel(MenuNavigationService p_NavigateService)
        {
            m_NavigateService = p_NavigateService;

            // The flags are loaded before the query view model is built, so the bound properties
            // hold the stored values from the start.
            LoadfromUISetup();

            // The second argument is the label for the middle button and is null here; the other
            // two labels are for OK and Cancel.
            m_QuerryViewModel = new BaseQuerryViewModel("Adjust the settings of the Core Audio interface.",
                                                        "OK",
                                                        null,
                                                        "Cancel");
            m_QuerryViewModel.SetBaseQuerryViewModelInterface(this);
        }

        /// <summary>
        /// Copies each flag from the global setup into its property, which raises change
        /// notifications for bound controls.
        /// </summary>
        public void LoadfromUISetup()
        {
            CloseIconWindowIfAppClosed = GlobalModel.Instance.ConnectedServersetup.DeviceSettings.CoreUISetup.CloseIconWindowIfAppClosed;
            HideIconWindowIfAppStarted = GlobalModel.Instance.ConnectedServersetup.DeviceSettings.CoreUISetup.HideIconWindowIfAppStarted;
            ThirdAppOnlyIcons = GlobalModel.Instance.ConnectedServersetup.DeviceSettings.CoreUISetup.ThirdAppOnlyIcons;
            SurfaceAdminMode = GlobalModel.Instance.ConnectedServersetup.DeviceSettings.CoreUISetup.SurfaceAdminMode;
            StartAppImmediately = GlobalModel.Instance.ConnectedServersetup.DeviceSettings.CoreUISetup.StartAppImmediately;

        }

        /// <summary>
        /// Writes the edited flags back into the same global CoreUISetup object, in the reverse
        /// direction of LoadfromUISetup.
        /// </summary>
        public void UpdateUISetup()
        {
            GlobalModel.Instance.ConnectedServersetup.DeviceSettings.CoreUISetup.CloseIconWindowIfAppClosed = CloseIconWindowIfAppClosed;
            GlobalModel.Instance.ConnectedServersetup.DeviceSettings.CoreUISetup.HideIconWindowIfAppStarted = HideIconWindowIfAppStarted;
            GlobalModel.Instance.ConnectedServersetup.DeviceSettings.CoreUISetup.ThirdAppOnlyIcons = ThirdAppOnlyIcons;
            GlobalModel.Instance.ConnectedServersetup.DeviceSettings.CoreUISetup.SurfaceAdminMode = SurfaceAdminMode;
            GlobalModel.Instance.ConnectedServersetup.DeviceSettings.CoreUISetup.StartAppImmediately = StartAppImmediately;
        }


        [RelayCommand]
        public async void ChangeAdminMode()
        {
            // The code prompt only appears while SurfaceAdminMode is false.
            if (!SurfaceAdminMode)
            {
                string t_String = await GlobalModel.Instance.DialogService.ShowTextBoxAsync("Admin code ... ",
                                                                                  "Please write the admin code.");

                // Any text other than the fixed code, including an empty entry, leaves
                // SurfaceAdminMode false.
                if (t_String != "ADMIN_CODE_PLACEHOLDER")
                {
                    SurfaceAdminMode = false;
                }
            }

        }


        public async void OKCommand()
        {
            // The values must be copied into the global setup before SaveSettings runs, or the old
            // values would be saved.
            UpdateUISetup();
            await SaveSettings();

            m_NavigateService.NavigateBack();
        }

        /// <exception cref="NotImplementedException"></exception>
        public void NoCommand()
        {
            // This throws if it is ever invoked.
            throw new NotImplementedException();
        }

        public void CancelCommand()
        {

            // Nothing is copied back here, so the global setup keeps the values it had before the
            // page opened.
            m_NavigateService.NavigateBack();
        }


    }
}
