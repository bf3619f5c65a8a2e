using CommonNetCore.Devices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.Views.Settings;
using CoreRemoteController.SRC.Utils;
using System.Collections.ObjectModel;

namespace CoreRemoteController.SRC.Pages.ViewModels.Settings.Server
{
    /// <summary>
    /// Lists the networks the server reaches and sets the one it is controlled through.
    /// </summary>
    public partial class NetworkSettingsViewModel : SettingsViewModel, iBaseQuerryViewModel, ISettingsUILoader
    {
        [ObservableProperty]
        private ObservableCollection<ServerNetworkDeviceInfo> m_ServerNetworks;
        [ObservableProperty]
        private string m_ControlNetworkCardName;
        [ObservableProperty]
        private string m_ControlNetworkDescriptor;
        [ObservableProperty]
        private BaseQuerryViewModel m_QuerryViewModel;
        private MenuNavigationService m_navigationService;

        public NetworkSettingsViewModel(MenuNavigationService navigationService)
        {
            m_navigationService = navigationService;
            ServerNetworks = new ObservableCollection<ServerNetworkDeviceInfo>();
            LoadfromUISetup();
            m_QuerryViewModel = new BaseQuerryViewModel("Select the network the server is controlled through.", null, null, "BACK");
            m_QuerryViewModel.SetBaseQuerryViewModelInterface(this);
        }

        [RelayCommand]
        public async void SelectionChanged(ServerNetworkDeviceInfo? selected)
        {
            if (selected != null && selected.ServerNetworkCardName != ControlNetworkCardName)
            {
                await GlobalModel.Instance.GRPC.CallFunction(async () =>
                {
                    GlobalModel.Instance.GRPC.ServerSetup.SetServerNetwork(selected);
                    GlobalModel.Instance.ConnectedServersetup.DeviceSettings.ControlNetworkCardName = selected.ServerNetworkCardName;
                    GlobalModel.Instance.ConnectedServersetup.DeviceSettings.ControlNetworkCardMAC = selected.ServerMACAddress;
                    MarkControlNetwork(selected.ServerNetworkCardName);
                });
            }
        }

        public async void LoadfromUISetup()
        {
            await GlobalModel.Instance.GRPC.CallFunction(async () =>
            {
                ServerNetworks = new ObservableCollection<ServerNetworkDeviceInfo>(await GlobalModel.Instance.GRPC.ServerSetup.GetReachableNetwrks());
                MarkControlNetwork(GlobalModel.Instance.ConnectedServersetup.DeviceSettings.ControlNetworkCardName);
            });
        }

        void MarkControlNetwork(string p_CardName)
        {
            ControlNetworkCardName = p_CardName;
            foreach (var network in ServerNetworks)
            {
                network.IsSelected = network.ServerNetworkCardName == p_CardName;
            }
            var control = ServerNetworks.FirstOrDefault(n => n.IsSelected);
            ControlNetworkDescriptor = "Control network : " + (control == null ? "None" : $"{control.ServerNetworkCardName} - {control.ServerIPAddress}");
        }

        public void UpdateUISetup()
        {
        }

        public void CancelCommand()
        {
            m_navigationService.NavigateBack();
        }

        public void NoCommand()
        {
        }

        public void OKCommand()
        {
            m_navigationService.NavigateBack();
        }
    }
}
