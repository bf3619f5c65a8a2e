/*
 * Presents one server as a bindable card. Name, IP address and version are copied from a
 * ServerInfo once, at construction, so later changes to Info are not reflected. The parameterless
 * constructor fills placeholder values and leaves Info null. The command records a chosen card on
 * the global server connection page model.
 */
using System;
using CommonNetCore.CommunicationInterfaces.UDP;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CoreRemoteController.SRC.Models;

namespace CoreRemoteController.SRC.Pages.ViewModels
{
    public partial class ServerConnectionControlViewModel : ObservableObject
    {
        /// <summary>
        /// ConnectionPage derives a date from the version string and it is formatted as
        /// year.month.day. Since it is computed, it raises no change notification when Version
        /// changes.
        /// </summary>
        public string BuildDate => ConnectionPage.GetBuildDateOFVersionString(_Version).ToString("yyyy.MM.dd");


        [ObservableProperty]
        private string _ServerName;

        [ObservableProperty]
        private string _ServerIp;

        [ObservableProperty]
        private string _Version;


        [ObservableProperty]
        private bool _IsSelected;

        public ServerInfo Info { get; private set; }

        public ServerConnectionControlViewModel()
        {
            ServerName = "Server Name";
            ServerIp = "127.0.0.1";
            Version = "1.0.0.0";
        }

        public ServerConnectionControlViewModel(ServerInfo p_Info)
        {
            Info = p_Info;
            ServerName = p_Info.ServerDeviceInfo.ServerName;
            ServerIp = p_Info.ServerNetworkDeviceInfo.ServerIPAddress;
            Version = p_Info.ServerDeviceInfo.Version.Version;
        }


        /// <summary>
        /// The card recorded is the parameter, not this instance, so any card's command can select
        /// any other card; a null parameter stores null.
        /// </summary>
        [RelayCommand]
        public void ServerSelected(ServerConnectionControlViewModel p_SelectedServer)
        {
            GlobalModel.Instance.ServerConnectionPageModel.SelectedServerViewModel = p_SelectedServer;
        }
    }
}
