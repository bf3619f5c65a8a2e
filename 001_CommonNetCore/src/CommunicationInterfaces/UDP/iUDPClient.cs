/*
 * Interface with one method that sends a ServerInfo and returns nothing.
 */
namespace CommonNetCore.CommunicationInterfaces.UDP
{

    public interface iUDPClient
    {
        void SendServerInfo(ServerInfo p_ServerInfo);
    }
}
