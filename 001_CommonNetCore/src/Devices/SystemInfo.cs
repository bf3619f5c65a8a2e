using CommonNetCore.UTILS;
using System.Runtime.Serialization;


namespace CommonNetCore.Devices
{
    [DataContract]
    public class SystemInfo
    {

        /// <summary>
        /// Configuration name PRC1 , PRC2 ...
        /// </summary>
        [DataMember(Order = 1)]
        public string OSFileName { get; set; }

        /// <summary>
        /// Gets or sets the running system mode descriptor => system mode / debug mode
        /// </summary>
        [DataMember(Order = 2)]
        public OpMode RunningSystemMode { get; set; }

        /// <summary>
        /// Gets or sets the running system descriptor => pull / push etc ...
        /// </summary>
        [DataMember(Order = 3)]
        public int RunningSystemID { get; set; }
    }
}
