/*
 * Interface whose one method returns a ServerInfo, the type the UDP interfaces pass.
 */
using CommonNetCore.CommunicationInterfaces.UDP;

namespace CommonNetCore.CommunicationInterfaces.TCP
{
    // Service interface
    public interface iTCPServer
    {
        ServerInfo GetServerInfoTCP();
    }
}
