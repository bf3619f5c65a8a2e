/*
 * Interface whose one method takes a ServerInfo and returns nothing.
 */
namespace CommonNetCore.CommunicationInterfaces.UDP
{

    public interface iUDPServer
    {
        void GetServerInfo(ServerInfo p_Device);
    }
}
