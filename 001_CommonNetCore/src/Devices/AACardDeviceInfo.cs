using System.Runtime.Serialization;

namespace CommonNetCore.Devices
{
    /// <summary>
    /// The system controller card: display backlight and the status of its four oscillators.
    /// </summary>
    [DataContract]
    public class AACardDeviceInfo : MasterClockDeviceInfo
    {
        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public bool Backlight { get; set; }

        [DataMember(Order = 3)]
        public int BacklightIntensity { get; set; }

        [DataMember(Order = 4)]
        public RefOcxoStatusCore RefOcxoStatus { get; set; }

        [DataMember(Order = 5)]
        public OcxoStatusCore Ocxo20MHZStatus { get; set; }

        [DataMember(Order = 6)]
        public OcxoStatusCore Ocxo24MHZStatus { get; set; }

        [DataMember(Order = 7)]
        public OcxoStatusCore Ocxo25MHZStatus { get; set; }
    }
}
