/*
 * Discovers audio servers for the connection page. At construction it listens for server replies
 * on the multicast client address and opens a sender toward the multicast server address.
 * FindServers sends a query through that sender, and each reply arrives through the listener's
 * event. GetServerInfo queries one known address over TCP instead. Both paths feed the same
 * handler, which adds a server entry on the main thread only when no entry with the same name and
 * IP exists.
 */
using CommonNetCore.CommunicationInterfaces.UDP;
using System.Net;
using CommonNetCore.Devices;
using CoreRemoteController.SRC.Pages.ViewModels;
using CoreRemoteController.SRC.Models;

namespace CoreRemoteController.SRC.Communication.UDP
{
    public class GRPCManager
    {
        /// <summary>
        /// Static lock around the server list; the handler takes it while checking and adding
        /// entries.
        /// </summary>
        public static object Lock = new object();

        GRPCServerFinder? m_UDPGRPCServerFinder;
        GRPCServerFinderCallbacker? m_UDPGRPCFinderCallbackChannel;        
        
        public GRPCManager()
        {            
            // The reply listener is started before the sender, so answers to an early query are
            // not missed.
            StartMulticastClient();            
            StartMulticastServerCallback();
        }

        public void StartMulticastClient()
        {
            m_UDPGRPCFinderCallbackChannel = new GRPCServerFinderCallbacker();
            m_UDPGRPCFinderCallbackChannel.StartListening(ServerNetworkDeviceInfo.MulticastClientIP, ServerNetworkDeviceInfo.ClientPort);
            m_UDPGRPCFinderCallbackChannel.OnServerInfoReceived += CallbackChannel_OnServerInfoReceived;
        }

        private void CallbackChannel_OnServerInfoReceived(ServerInfo info)
        {
            // Posted to the main thread because the list is bound to the UI and replies arrive on
            // network threads.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                lock (GRPCManager.Lock)
                {
                    // Duplicates are detected by name plus IP, so one server that answers twice
                    // keeps a single entry.
                    if (!GlobalModel.Instance.ServerConnectionPageModel.ServerViewModels.Any(s => (s.ServerName == info.ServerDeviceInfo.ServerName) && (s.ServerIp == info.ServerNetworkDeviceInfo.ServerIPAddress)))
                    {
                        GlobalModel.Instance.ServerConnectionPageModel.ServerViewModels.Add(new ServerConnectionControlViewModel(info));
                    }
                }
            });
        }

        public void StartMulticastServerCallback()
        {  
            m_UDPGRPCServerFinder = new GRPCServerFinder();                        
            m_UDPGRPCServerFinder.Connecting(ServerNetworkDeviceInfo.MulticastServerIP, ServerNetworkDeviceInfo.ServerPort);
        }
        public void StopMulticastServerCallback()
        {            
            // Stops only the reply listener started by StartMulticastClient.
            m_UDPGRPCFinderCallbackChannel?.Stop();            
        }
        
        #region Channels        
        public void FindServers()
        {
            m_UDPGRPCServerFinder.GetServerInfo(new ServerInfo());
        }

        public ServerInfo? GetServerInfo(IPAddress p_ServerIpAddress)
        {
            ServerInfo? v_ServerInfo = null;
            // A separate finder over TCP is used for a single address, leaving the multicast
            // sender untouched.
            GRPCServerFinder v_UDPGRPCServerFinderTCP = new GRPCServerFinder();
            if (v_UDPGRPCServerFinderTCP.Connecting(p_ServerIpAddress, ServerNetworkDeviceInfo.ServerPort, NetCoreRPC.ComType.Tcp) == true)
            {
                v_ServerInfo = v_UDPGRPCServerFinderTCP.GetServerInfoTCP();
                if (v_ServerInfo != null)
                {
                    // A successful answer is added to the list just like a multicast reply.
                    CallbackChannel_OnServerInfoReceived(v_ServerInfo);
                }
            }
            return v_ServerInfo;
        }


        #endregion

    }
}
