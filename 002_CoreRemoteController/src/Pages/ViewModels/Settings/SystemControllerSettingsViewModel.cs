/*
 * Controls the system controller's backlight through gRPC calls to the connected server and shows
 * its device info. State is read from the connected server's device descriptor when the page is
 * built. The view model then subscribes to descriptor changes and unsubscribes when OK or Cancel
 * navigates back. Toggling the backlight and changing its intensity send requests straight to the
 * server, so there is nothing to save on exit.
 */
using CommonNetCore.CommunicationInterfaces.GRPCServices;
using CommonNetCore.Devices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.Views.Settings;
using CoreRemoteController.SRC.Pages.Views.Settings.Server;
using CoreRemoteController.SRC.Utils;
using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Security.Authentication.ExtendedProtection;

namespace CoreRemoteController.SRC.Pages.ViewModels.Settings
{
    /// <summary>
    /// System controller settings
    /// </summary>
    public partial class SystemControllerSettingsViewModel : SettingsViewModel, iBaseQuerryViewModel, ISettingsUILoader
    {
        [ObservableProperty]
        AACardDeviceInfo m_SystemControllerInfo;

        [ObservableProperty]
        BaseQuerryViewModel m_QuerryViewModel;


        MenuNavigationService m_NavigateService;

        /// <summary>
        /// Holds the last intensity sent as an int; it starts at -1 so the first slider value of
        /// zero or more always gets sent.
        /// </summary>
        int m_LastIntensity = -1;
        DateTime m_LastIntensityCall;

        [ObservableProperty]
        int m_BacklightIntensity;

        [ObservableProperty]
        bool m_Backlight;


        [ObservableProperty]
        Microsoft.Maui.Graphics.Color m_ColorState;

        [RelayCommand]
        public async void SetBacklight()
        {
            await GlobalModel.Instance.GRPC.CallFunction(async () =>
            {
                // Sends the inverse of the current state and then stores the value the server
                // returns rather than the requested one, so the toggle reflects the device.
                GRPCSimpleGeneric<bool> t_Data = await GlobalModel.Instance.GRPC.ServerDeviceControl.SetBacklight(new GRPCSimpleBool(!Backlight));
                Backlight = t_Data.Value;
                SetBacklightColorState();
            });


        }


        void SetBacklightColorState()
        {
            if (Backlight)
            {
                // Reads the color from the first merged resource dictionary. That dictionary must
                // exist and contain the key, or the lookup throws.
                ColorState = (Microsoft.Maui.Graphics.Color)Microsoft.Maui.Controls.Application.Current.Resources.MergedDictionaries.ToList()[0]["CoreColorGold"];
            }
            else
            {
                ColorState = (Microsoft.Maui.Graphics.Color)Microsoft.Maui.Controls.Application.Current.Resources.MergedDictionaries.ToList()[0]["CoreColorDarkGray"];
            }

        }


        [RelayCommand]
        public async void SetBacklightIntensity(double intensity)
        {
            // This filters repeated slider events. For example, 42.3 then 42.8 both truncate to
            // 42, so only the first sends a request.
            if ((int)intensity != m_LastIntensity)
            {
                m_LastIntensity = (int)intensity;
                await GlobalModel.Instance.GRPC.CallFunction(async () =>
                {
                    GRPCSimpleGeneric<int> t_Data = await GlobalModel.Instance.GRPC.ServerDeviceControl.SetBacklightIntensity(new GRPCSimpleGeneric<int>((int)intensity));
                    // The result is written into the device info object, not into
                    // BacklightIntensity. SetBacklightIntensityComplated later copies it back into
                    // the property.
                    SystemControllerInfo.BacklightIntensity = t_Data.Value;
                });


            }
        }



        [RelayCommand]
        public async void SetBacklightIntensityComplated()
        {
            // Re-reads the intensity from the descriptor so the slider settles on the stored
            // device value. Because the as cast keeps the same reference, this sees the value set
            // by SetBacklightIntensity. It falls back to 0 when the info is not an
            // AACardDeviceInfo.
            BacklightIntensity = (GlobalModel.Instance.ConnectedServerDeviceDescriptor.SystemControllerInfo as AACardDeviceInfo)?.BacklightIntensity ?? 0;
        }

        public SystemControllerSettingsViewModel(MenuNavigationService p_NavigateService)
        {
            m_NavigateService = p_NavigateService;

            // Loading happens before the query view model exists. Only a BACK label is given, with
            // null for the other two buttons.
            LoadfromUISetup();

            m_QuerryViewModel = new BaseQuerryViewModel("Master clock and display control.",
                                                        null,
                                                        null,
                                                        "BACK");
            m_QuerryViewModel.SetBaseQuerryViewModelInterface(this);
        }

        public async void LoadfromUISetup()
        {          
            // If the descriptor's info is not an AACardDeviceInfo, the properties default to
            // intensity 0 and backlight off.
            BacklightIntensity = (GlobalModel.Instance.ConnectedServerDeviceDescriptor.SystemControllerInfo as AACardDeviceInfo)?.BacklightIntensity ?? 0;
            Backlight = (GlobalModel.Instance.ConnectedServerDeviceDescriptor.SystemControllerInfo as AACardDeviceInfo)?.Backlight ?? false;
            SetBacklightColorState();
            // Each call adds another subscription. The handler is then invoked once so
            // SystemControllerInfo is filled without waiting for a change event.
            GlobalModel.Instance.ConnectedServerDeviceDescriptorChanged += OnConnectedServerDeviceDescriptorChanged;
            OnConnectedServerDeviceDescriptorChanged();
        }


        private void OnConnectedServerDeviceDescriptorChanged()
        {
            // The result is null when the descriptor's info is some other device type.
            SystemControllerInfo = GlobalModel.Instance.ConnectedServerDeviceDescriptor.SystemControllerInfo as AACardDeviceInfo;

        }

        /// <summary>
        /// This is left empty because every change has already gone to the server through gRPC.
        /// </summary>
        public void UpdateUISetup()
        {

        }


        public async void OKCommand()
        {
            // Unsubscribing stops the global model from keeping this instance reachable and
            // updating it after the page is left.
            GlobalModel.Instance.ConnectedServerDeviceDescriptorChanged -= OnConnectedServerDeviceDescriptorChanged;
            m_NavigateService.NavigateBack();
        }

        /// <exception cref="NotImplementedException"></exception>
        public void NoCommand()
        {
            throw new NotImplementedException();
        }

        public void CancelCommand()
        {
            // This does the same as OKCommand, since there are no pending edits to discard.
            GlobalModel.Instance.ConnectedServerDeviceDescriptorChanged -= OnConnectedServerDeviceDescriptorChanged;
            m_NavigateService.NavigateBack();
        }


    }
}
