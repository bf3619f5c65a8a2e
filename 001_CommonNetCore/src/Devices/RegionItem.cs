/*
 * Describes a region through its English and native names, a numeric GEOID and a language code,
 * serialized as members 1 to 4.
 */
using System.Runtime.Serialization;

namespace CommonNetCore.Devices
{
    [DataContract]
    public class RegionItem
    {
        [DataMember(Order = 1)]
        public string EnglisName { get; set; }

        [DataMember(Order = 2)]
        public string NativeName { get; set; }

        [DataMember(Order = 3)]
        public int GEOID { get; set; }

        [DataMember(Order = 4)]
        public string LanguageCode { get; set; }
    }
}
