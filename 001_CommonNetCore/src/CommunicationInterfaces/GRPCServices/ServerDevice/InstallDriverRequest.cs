/*
 * Request message naming a driver, as an ApplicationDescriptor, and the CoreSystemInstallerType to
 * install it with, serialized as members 1 and 2. The parameterless constructor leaves both at
 * their defaults.
 */
using System.Runtime.Serialization;
using CommonNetCore.AppManager;

namespace CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice
{
    [DataContract]
    public class InstallDriverRequest
    {
        public InstallDriverRequest() { }
        public InstallDriverRequest(ApplicationDescriptor driver, CoreSystemInstallerType installType)
        {
            Driver = driver;
            InstallType = installType;
        }

        [DataMember(Order =1)]
        public ApplicationDescriptor Driver { get; set; }

        [DataMember(Order = 2)]
        public CoreSystemInstallerType InstallType { get; set; }
    }
}
