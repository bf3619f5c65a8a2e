/*
 * Describes a server's network identity (online and network-up flags, IP address, MAC address and
 * card name) plus a selection flag for the UI. It also holds the shared port numbers and multicast
 * addresses used to reach servers.
 */
using CommonNetCore.AppManager;
using CommonNetCore.CommunicationInterfaces.GRPCServices.Settings;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Net;
using System.Runtime.Serialization;

namespace CommonNetCore.Devices
{
    [DataContract]
    public partial class ServerNetworkDeviceInfo : ObservableObject, ISelectableProperty
    {

        /// <summary>
        /// These are static and settable, so a single assignment changes the value for all code in
        /// the process.
        /// </summary>
        public static int GRPCServicePort = 42424;
        public static int ServerPort = 42426;
        public static int ClientPort = 42425;
        public static IPAddress MulticastServerIP = IPAddress.Parse("239.0.0.222");
        public static IPAddress MulticastClientIP = IPAddress.Parse("239.0.0.221");

        public ServerNetworkDeviceInfo()
        {
            this.IsSelected = false;
        }

        [DataMember(Order = 1)]
        public bool IsOnline { get; set; }

        /// <summary>
        /// The ObservableProperty generator turns this field into an IsSelected property with
        /// change notification. The field has no DataMember, so selection is never serialized.
        /// </summary>
        [ObservableProperty]
        private bool m_IsSelected;

        [DataMember(Order = 5)]
        public bool IsNetworkUp { get; set; }

        [DataMember(Order = 2)]
        public string ServerIPAddress { get; set; }

        [DataMember(Order = 3)]
        public string ServerMACAddress { get; set; }

        [DataMember(Order = 4)]
        public string ServerNetworkCardName { get; set; }
    }
}
