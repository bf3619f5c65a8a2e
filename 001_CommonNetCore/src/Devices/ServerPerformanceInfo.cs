/*
 * Snapshot of a server's free memory, CPU usage and CPU temperature as doubles, serialized as
 * members 1 to 3. All three start at 0.0, so zero can mean either not yet measured or a real
 * reading.
 */
using System.Runtime.Serialization;

namespace CommonNetCore.Devices
{
    [DataContract]
    public class ServerPerformanceInfo
    {
        public ServerPerformanceInfo()
        {
            FreeMem = 0.0;
            CPUUsage = 0.0;
            CPUTemperature = 0.0;
        }

        /// <summary>
        /// Free ram space
        /// </summary>
        [DataMember(Order = 1)]
        public double FreeMem { get; set; }

        /// <summary>
        /// Cpu Usage
        /// </summary>
        [DataMember(Order = 2)]
        public double CPUUsage { get; set; }

        /// <summary>
        /// Cpu temperature
        /// </summary>
        [DataMember(Order = 3)]
        public double CPUTemperature { get; set; }
    }
}
