/*
 * Service contract for server setup over gRPC: it reads and writes the setup, lists reachable
 * networks, selects a network and sends an email. OnServerSetupChanged returns setups as an async
 * stream, not one value.
 */
using CommonNetCore.Devices;
using CommonNetCore.Settings;
using System.ServiceModel;


namespace CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice
{
    [ServiceContract]
    public interface ICoreAudioServerSetupServices
    {
        [OperationContract]
        ValueTask<ServerSetup> GetServerSetup();

        /// <summary>
        /// Success or failure comes back in the GRPCSimpleBool wrapper, not as a plain bool.
        /// </summary>
        [OperationContract]
        ValueTask<GRPCSimpleBool> SetServerSetup(ServerSetup connectedServersetup);

        [OperationContract]
        ValueTask<List<ServerNetworkDeviceInfo>> GetReachableNetwrks();

        [OperationContract]
        IAsyncEnumerable<ServerSetup> OnServerSetupChanged();

        /// <summary>
        /// This is the only member that returns void, so the caller gets no result or completion to
        /// await.
        /// </summary>
        [OperationContract]
        void SetServerNetwork(ServerNetworkDeviceInfo serverNetworkDeviceInfo);

        [OperationContract]
        ValueTask<string> SendMail(EmailContent p_Email);
    }
}
