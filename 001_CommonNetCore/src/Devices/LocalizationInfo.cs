using System.Runtime.Serialization;

namespace CommonNetCore.Devices
{
    [DataContract]
    public class LocalizationInfo
    {
        [DataMember(Order = 1)]
        public string Region { get; set; }

        [DataMember(Order = 2)]
        public string Culture { get; set; }

        [DataMember(Order = 3)]
        public string Keyboard { get; set; }

        [DataMember(Order = 4)]
        public string TimeZonName { get; set; }
    }
}
