/*
 * Gathers a server's network, performance, system controller and device information, plus a flag
 * for whether RDP is running, into one data contract snapshot. The constructor fills each section
 * with a fresh default object, so a new descriptor has no null sections.
 */
using System.Runtime.Serialization;

namespace CommonNetCore.Devices
{
    [DataContract]
    public class ServerDeviceDescriptor
    {
        public ServerDeviceDescriptor()
        {
            NetworkInfo = new ServerNetworkDeviceInfo();
            PerformnaceInfo = new ServerPerformanceInfo();
            DeviceInfo = new ServerDeviceInfo();
            // The member is declared as MasterClockDeviceInfo but starts out as an
            // AACardDeviceInfo, which serializes through its ProtoInclude tag.
            SystemControllerInfo = new AACardDeviceInfo();
        }

        /// <summary>
        /// Network informations
        /// </summary>
        [DataMember(Order = 1)]
        public ServerNetworkDeviceInfo NetworkInfo { get; set; }

        [DataMember(Order = 2)]
        public ServerPerformanceInfo PerformnaceInfo { get; set; }

        /// <summary>
        /// System Controller device informations
        /// </summary>
        [DataMember(Order = 3)]
        public MasterClockDeviceInfo SystemControllerInfo { get; set; }

        [DataMember(Order = 4)]
        public ServerDeviceInfo DeviceInfo { get; set; }

        [DataMember(Order = 5)]
        public bool RDPIsRunning { get; set; }

    }
}
