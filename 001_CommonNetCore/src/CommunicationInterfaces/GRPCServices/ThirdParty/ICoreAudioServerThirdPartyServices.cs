using CommonNetCore.AppManager;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice;
using ProtoBuf.Grpc;
using System.ServiceModel;

namespace CommonNetCore.CommunicationInterfaces.GRPCServices.ThirdParty
{
    [ServiceContract]
    public interface ICoreAudioServerThirdPartyServices
    {
        [OperationContract]
        IAsyncEnumerable<GRPCThirdApplicationState> OnApplictionStateChanged();

        [OperationContract]
        ValueTask<GRPCSimpleBool> StartApplication(string p_BatchName);

        [OperationContract]
        ValueTask<GRPCSimpleBool> StartWebApplication(string p_Url);

        [OperationContract]
        ValueTask<GRPCSimpleBool> ReStartApplication();

        [OperationContract]
        ValueTask<GRPCSimpleBool> StopApplication();

        [OperationContract]
        ValueTask<GRPCSimpleBool> StartLocalRDPApp();

        [OperationContract]
        ValueTask<GRPCSimpleBool> StopRDPApp();

        [OperationContract]
        ValueTask<string> StartRemoteRDPApp();

        [OperationContract]
        ValueTask<GRPCSimpleBool> ReorderApplication(List<string> p_BatchNames);

        [OperationContract]
        ValueTask<List<ApplicationBatch>> GetCoreSupportedApplications();

        [OperationContract]
        IAsyncEnumerable<ServerProgressMessage> InstallApplication(ApplicationBatch p_Batch, CallContext p_Context = default);

        [OperationContract]
        IAsyncEnumerable<ServerProgressMessage> UnInstallApplication(ApplicationBatch p_Batch, CallContext p_Context = default);

        [OperationContract]
        IAsyncEnumerable<ServerProgressMessage> UpdateApplication(ApplicationBatch p_Batch, CallContext p_Context = default);

        [OperationContract]
        ValueTask<string> IsUpTodate(ApplicationBatch p_Batch);

        [OperationContract]
        ValueTask<GRPCSimpleBool> CreateLinkedApplicationBatch(List<ApplicationDescriptor> p_Applications);
    }
}
