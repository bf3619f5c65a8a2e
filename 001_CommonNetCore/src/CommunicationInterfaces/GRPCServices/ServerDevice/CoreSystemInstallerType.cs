using System.Runtime.Serialization;

namespace CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice
{
    /// <summary>
    /// Where a server version or a driver is installed from, or that it is removed.
    /// </summary>
    [DataContract]
    public enum CoreSystemInstallerType
    {
        [EnumMember] OnlineVersion,
        [EnumMember] LocalCoreSystem,
        [EnumMember] Restore,
        [EnumMember] CBPA_CORE_INSTALL,
        [EnumMember] CBPA_CORE_LOCAL_INSTALL,
        [EnumMember] CBPA_CORE_ATTEMPTED_UNINSTALL,
    }
}
