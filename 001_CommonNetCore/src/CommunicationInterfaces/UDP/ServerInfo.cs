/*
 * Bundles a server's network and device information. The copying constructor builds new objects
 * and copies only the name, version, IP address, MAC address and card name; every other field
 * keeps its default. A null argument throws NullReferenceException.
 */
using CommonNetCore.Devices;
using System;

namespace CommonNetCore.CommunicationInterfaces.UDP
{
    public class ServerInfo
    {
        public ServerNetworkDeviceInfo ServerNetworkDeviceInfo { get; set; }

        public ServerDeviceInfo ServerDeviceInfo { get; set; }

        public ServerInfo()
        {

        }

        public ServerInfo(ServerNetworkDeviceInfo p_ServerNetworkDeviceInfo, ServerDeviceInfo p_ServerDeviceInfo)
        {
            ServerDeviceInfo = new ServerDeviceInfo
            {
                ServerName = p_ServerDeviceInfo.ServerName,
            };
            // Replaces the VersionDescriptor that the ServerDeviceInfo constructor made with the
            // source's own instance, so the source and the copy share one object.
            ServerDeviceInfo.Version = p_ServerDeviceInfo.Version;

            ServerNetworkDeviceInfo = new ServerNetworkDeviceInfo();
            ServerNetworkDeviceInfo.ServerIPAddress = p_ServerNetworkDeviceInfo.ServerIPAddress;
            ServerNetworkDeviceInfo.ServerMACAddress = p_ServerNetworkDeviceInfo.ServerMACAddress;
            ServerNetworkDeviceInfo.ServerNetworkCardName = p_ServerNetworkDeviceInfo.ServerNetworkCardName;
        }

    }
}
