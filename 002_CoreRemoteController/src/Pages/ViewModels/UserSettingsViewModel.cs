/*
 * View model for a user settings page. It fills its bindable properties from the connected
 * server's cached setup in GlobalModel, and it queries the server over gRPC for localization,
 * regions and time zones. The constructor loads these values, builds a BaseQuerryViewModel with OK
 * and Cancel buttons, and passes itself to that view model through
 * SetBaseQuerryViewModelInterface. OKCommand copies name and mail into the shared setup and saves.
 * It then sends the machine name or localization to the server only when they differ from the
 * server's current values, and shows each outcome in a message box. CancelCommand reloads
 * everything, which discards edits.
 */
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;

using CommunityToolkit.Mvvm.ComponentModel;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.ViewModels.Settings;
using CoreRemoteController.SRC.Pages.Views.Settings;
using CommonNetCore.Devices;
using System.Runtime.CompilerServices;

namespace CoreRemoteController.SRC.Pages.ViewModels
{
    public partial class UserSettingsViewModel : SettingsViewModel, iBaseQuerryViewModel, ISettingsUILoader
    {

        /// <summary>
        /// The toolkit generates a public property from each field, dropping the m_ prefix, so
        /// UserName comes from m_UserName. The methods assign through these properties so bound
        /// controls get change notifications.
        /// </summary>
        [ObservableProperty]
        private string m_UserName;
        [ObservableProperty]
        private string m_UserMail;
        [ObservableProperty]
        private string m_UserPhone;
        [ObservableProperty]
        private string m_UserCompany;
        [ObservableProperty]
        private string m_UserAddress;
        [ObservableProperty]
        private string m_UserCity;
        [ObservableProperty]
        private string m_MachineName;

        [ObservableProperty]
        private string m_Region;
        [ObservableProperty]
        private string m_Culture;
        [ObservableProperty]
        private string m_Keyboard;
        [ObservableProperty]
        private string m_TimeZone;

        /// <summary>
        /// Replaced as a whole collection on each load rather than edited in place.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<string> m_Regions;

        [ObservableProperty]
        private ObservableCollection<string> m_Keyboards;

        [ObservableProperty]
        private ObservableCollection<string> m_TimeZones;

        [ObservableProperty]
        private BaseQuerryViewModel m_QuerryViewModel;


        public UserSettingsViewModel()
        {
            // LoadfromUISetup is async void, so the constructor returns before the gRPC replies
            // arrive. Until they do, the lists and localization fields stay null.
            LoadfromUISetup();
            // Assigned to the field directly; nothing can be bound yet during construction, so
            // skipping the generated notification has no effect.
            m_QuerryViewModel = new BaseQuerryViewModel("Set the properties of your user account.", "OK", null, "Cancel");
            m_QuerryViewModel.SetBaseQuerryViewModelInterface(this);
        }

        public async void LoadfromUISetup()
        {
            // The cached values are set before the first await, so they appear immediately.
            UserName = GlobalModel.Instance.ConnectedServersetup.DeviceSettings.UserSettings.UserName;
            UserMail = GlobalModel.Instance.ConnectedServersetup.DeviceSettings.UserSettings.UserMail;
            MachineName = GlobalModel.Instance.ConnectedServerDeviceDescriptor.DeviceInfo.ServerName;

            var localizationInfo = await GlobalModel.Instance.GRPC.ServerDeviceControl.GetLocalizationInfo();
            var regions = await GlobalModel.Instance.GRPC.ServerDeviceControl.GetRegionInfos();
            var timeZones = await GlobalModel.Instance.GRPC.ServerDeviceControl.GetTimeZones();

            Regions = new ObservableCollection<string>(regions.Select(r => r.EnglisName));
            // Keyboard choices are the regions' language codes, sorted alphabetically.
            Keyboards = new ObservableCollection<string>(regions.Select(r => r.LanguageCode).OrderBy(x => x));
            TimeZones = new ObservableCollection<string>(timeZones.Select(t => t.DisplayName));

            Region = localizationInfo.Region;
            Culture = localizationInfo.Culture;

            // CreateSpecificCulture turns a neutral name into a specific culture, so "en" becomes
            // "en-US". An unknown name throws CultureNotFoundException.
            CultureInfo keyboardCulture = CultureInfo.CreateSpecificCulture(localizationInfo.Keyboard);
            Keyboard = keyboardCulture.Name;

            TimeZone = localizationInfo.TimeZonName;
        }

        public void UpdateUISetup()
        {
            GlobalModel.Instance.ConnectedServersetup.DeviceSettings.UserSettings.UserName = UserName;
            GlobalModel.Instance.ConnectedServersetup.DeviceSettings.UserSettings.UserMail = UserMail;
        }


        public async void OKCommand()
        {
            UpdateUISetup();
            // This runs after UpdateUISetup, so the shared setup already holds the edited name and
            // mail when SaveSettings runs.
            await SaveSettings();

            // The edited name is compared with the cached descriptor, so the server is only called
            // when the name changed.
            if (GlobalModel.Instance.ConnectedServerDeviceDescriptor.DeviceInfo.ServerName != MachineName)
            {
                var result = await GlobalModel.Instance.GRPC.ServerDeviceControl.SetMachineName(MachineName);
                if (result.Value)
                {
                    await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Machine Name", "Machine name set successfully! A restart is required for the change to take effect.");
                }
                else
                {
                    await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Machine Name", "Failed to set machine name. Please check the name and try again.");
                }
            }
            
            // Current values are fetched fresh from the server. A change to Culture alone does not
            // trigger an update, because Culture is not part of this comparison. When an update
            // does happen, Culture is sent as it was loaded.
            var currentLocalization = await GlobalModel.Instance.GRPC.ServerDeviceControl.GetLocalizationInfo();
            if (currentLocalization.Region != Region || currentLocalization.Keyboard != Keyboard || currentLocalization.TimeZonName != TimeZone)
            {
                var locResult = await GlobalModel.Instance.GRPC.ServerDeviceControl.SetLocalizationInfo(new LocalizationInfo
                {
                    Region = Region,
                    Culture = Culture,
                    Keyboard = Keyboard,
                    TimeZonName = TimeZone
                });
                
                if (locResult.Value)
                {
                    await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Localization", "Localization settings updated successfully! Some changes may require a restart.");
                }
                else
                {
                    await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Localization", "Failed to update localization settings. Please try again.");
                }
            }
        }

        public void NoCommand()
        {
        }

        public void CancelCommand()
        {
            // UpdateUISetup is not called, so the shared setup is unchanged. Reloading overwrites
            // the fields with the stored values and the server's values.
            LoadfromUISetup();
        }

        /// <summary>
        /// The toolkit generates a RequestTimeSyncServerCommand for binding. Its success flag
        /// selects which message box is shown.
        /// </summary>
        [RelayCommand]
        public async void RequestTimeSyncServer()
        {
            var boolresult = await GlobalModel.Instance.GRPC.ServerDeviceControl.RequestTimeSyncServer();
            if (boolresult.Value)
            {
                await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Time Sync", "Time synchronization completed successfully.");
            }
            else
            {
                await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Time Sync", "Failed to synchronize time with the server");
            }
        }
    }
}
