using CommonNetCore.AppManager;
using CommonNetCore.Devices;
using CommonNetCore.UTILS;
using ProtoBuf.Grpc;
using System.ServiceModel;

namespace CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice
{
    [ServiceContract]
    public interface ICoreAudioServerDeviceServices
    {
        [OperationContract]
        ValueTask<GRPCSimpleBool> Hello();

        [OperationContract]
        ValueTask<GRPCSimpleBool> ShutdownOS();

        [OperationContract]
        ValueTask<GRPCSimpleBool> RestartOS();

        [OperationContract]
        ValueTask<GRPCSimpleBool> RestartSurface();

        [OperationContract]
        ValueTask<SystemInfo> GetSytemInfo(GRPCSimpleGeneric<bool> p_Running);

        [OperationContract]
        ValueTask<GRPCSimpleBool> SetSytemMode(GRPCSimpleGeneric<OpMode> p_Mode);

        [OperationContract]
        ValueTask<List<VersionDescriptor>> GetSystemVersions(GRPCSimpleGeneric<CoreSystemInstallerType> p_InstallerType);

        [OperationContract]
        ValueTask<GRPCSimpleBool> InstallCoreSystem(VersionInstallerDescriptor p_Version);

        [OperationContract]
        ValueTask<List<ApplicationDescriptor>> GetDriverDescriptor(GRPCSimpleGeneric<CoreSystemInstallerType> p_InstallerType);

        [OperationContract]
        IAsyncEnumerable<ServerProgressMessage> InstallDriver(InstallDriverRequest p_Request, CallContext p_Context = default);

        [OperationContract]
        IAsyncEnumerable<ServerProgressMessage> CreateUserBackup(CallContext p_Context = default);

        [OperationContract]
        IAsyncEnumerable<ServerProgressMessage> RestoreBackup(BackupDescriptor p_Backup, CallContext p_Context = default);

        [OperationContract]
        ValueTask<GRPCSimpleString> SendSystemInfo();

        [OperationContract]
        ValueTask<GRPCSimpleString> RequestInternetSpeed();

        [OperationContract]
        ValueTask<GRPCSimpleBool> RequestTimeSyncServer();

        [OperationContract]
        ValueTask<GRPCSimpleGeneric<bool>> SetBacklight(GRPCSimpleBool p_On);

        [OperationContract]
        ValueTask<GRPCSimpleGeneric<int>> SetBacklightIntensity(GRPCSimpleGeneric<int> p_Intensity);

        [OperationContract]
        ValueTask<LocalizationInfo> GetLocalizationInfo();

        [OperationContract]
        ValueTask<GRPCSimpleBool> SetLocalizationInfo(LocalizationInfo p_Localization);

        [OperationContract]
        ValueTask<List<RegionItem>> GetRegionInfos();

        [OperationContract]
        ValueTask<List<TimeZoneItem>> GetTimeZones();

        [OperationContract]
        ValueTask<GRPCSimpleBool> SetMachineName(string p_MachineName);
    }
}
