/*
 * Collects the IPv4 addresses of adapters that are up and are Ethernet or Wi-Fi, as strings in
 * enumeration order. Loopback adapters, other adapter types and IPv6 addresses are skipped. Any
 * exception during enumeration makes the method return null instead of a list, so callers must
 * handle both null and an empty list.
 */
using CoreRemoteController.SRC.Utils;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace CoreRemoteController.Platforms.Windows.Native
{
  public class NetworkService : INetworkService
  {
    public List<string> GeAdaptersIpAddress()
    {
            try
            {
                // Get all IPv4 addresses on active NICs
                List<string> ipList = new List<string>();

                foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    {
                        if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211
                          || networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                        {
                            if (networkInterface.OperationalStatus == OperationalStatus.Up)
                            {
                                // An adapter can hold several unicast addresses, and each IPv4 one
                                // is added. One adapter may therefore contribute several entries,
                                // and duplicates are not removed.
                                foreach (UnicastIPAddressInformation ipAddressInfo in networkInterface.GetIPProperties().UnicastAddresses)
                                {
                                    if (ipAddressInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                                    {
                                        ipList.Add(ipAddressInfo.Address.ToString());
                                    }
                                }
                            }
                        }
                
                    }
                }

            return ipList;
            }
            catch (Exception ex)
            {
                return null;
            }
}
  }
}
