/*
 * Service contract with one operation that streams server device descriptors to the caller as an
 * async sequence.
 */
using CommonNetCore.Devices;
using System.ServiceModel;


namespace CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice
{

    [ServiceContract]
    public interface ICoreAudioServerDeviceStreamServices
    {
        [OperationContract]
        IAsyncEnumerable<ServerDeviceDescriptor> RefreshServerDeviceSates();
    }
}
