/*
 * Pairs a time zone's display name with its ID string, serialized as members 1 and 2.
 */
using CommonNetCore.Devices;
using System.Runtime.Serialization;

namespace CommonNetCore.Devices
{
    [DataContract]
    public class TimeZoneItem
    {
        [DataMember(Order = 1)]
        public string DisplayName { get; set; }

        [DataMember(Order = 2)]
        public string ID { get; set; }
    }
}
