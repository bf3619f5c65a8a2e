/*
 * Holds a server's name, VersionDescriptor, server-side timestamp, CPU core count and
 * LocalizationInfo. The constructor creates default Version and LocalizationInfo objects so
 * neither is null, while ServerName starts null and ServerDateTimestamp starts at
 * DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice;

namespace CommonNetCore.Devices
{
    [DataContract]
    public class ServerDeviceInfo
    {

        public ServerDeviceInfo()
        {
            Version = new VersionDescriptor();
            this.LocalizationInfo = new LocalizationInfo();
        }

        [DataMember(Order = 1)]
        public string ServerName { get; set; }

        /// <summary>
        /// Software version descriptor
        /// </summary>
        [DataMember(Order = 2)]
        public VersionDescriptor Version { get; set; }

        /// <summary>
        /// Distant windows date
        /// </summary>
        [DataMember(Order = 3)]
        public DateTime ServerDateTimestamp { get; set; }

        /// <summary>
        /// CPU count
        /// </summary>
        [DataMember(Order = 4)]
        public int CPUCoreCount { get; set; }

        [DataMember(Order = 5)]
        public LocalizationInfo LocalizationInfo
        {
            get;set;
        }

    }
}
