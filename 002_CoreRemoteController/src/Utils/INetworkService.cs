/*
 * Contract that returns a list of adapter IP addresses as strings.
 */
using System.Collections.Generic;

namespace CoreRemoteController.SRC.Utils
{
    public interface INetworkService
    {
        List<string> GeAdaptersIpAddress();
    }
}
