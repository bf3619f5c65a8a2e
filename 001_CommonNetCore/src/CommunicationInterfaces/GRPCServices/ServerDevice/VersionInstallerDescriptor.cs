/*
 * Pairs a VersionDescriptor with the CoreSystemInstallerType to apply, as data contract members 1
 * and 2. The parameterless constructor leaves VersionDescriptor null, whereas ServerDeviceInfo
 * creates a default one.
 */
using System.Runtime.Serialization;

namespace CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice
{
    [DataContract]
    public class VersionInstallerDescriptor
    {
        public VersionInstallerDescriptor()
        {

        }

        public VersionInstallerDescriptor(VersionDescriptor p_VersionDescriptor, CoreSystemInstallerType p_CoreSystemInstallerType)
        {
            this.VersionDescriptor = p_VersionDescriptor;
            Installertype = p_CoreSystemInstallerType;
        }

        [DataMember(Order = 1)]
        public VersionDescriptor VersionDescriptor { get; set; }

        [DataMember(Order = 2)]
        public CoreSystemInstallerType Installertype { get; set; }
    }
}
