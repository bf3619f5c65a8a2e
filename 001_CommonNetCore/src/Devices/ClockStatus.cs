/*
 * Defines serializable clock data: MasterClockDeviceInfo holds lock flags, temperature and
 * external mode, and the ClockStatus hierarchy has OCXO variants that carry voltage, current and
 * temperature. The ProtoInclude attributes let protobuf-net send a derived object through a
 * base-typed member and restore the right subclass. Each tag must stay unique per base type and
 * must not change.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CommonNetCore.Devices
{
    /// <summary>
    /// Tag 100 lets a MasterClockDeviceInfo-typed member, such as
    /// ServerDeviceDescriptor.SystemControllerInfo, carry an AACardDeviceInfo.
    /// </summary>
    [DataContract]
    [ProtoInclude(100, typeof(AACardDeviceInfo))]
    public class MasterClockDeviceInfo
    {
        public MasterClockDeviceInfo()
        {
            Lock20 = false;
            Lock24 = false;
            Lock25 = false;
            TempMaster = 0.0;
            ExternalMode = false;
        }

        /// <summary>
        /// Is 20 Mhz locked
        /// </summary>
        [DataMember(Order = 1)]
        public bool Lock20 { get; set; }

        /// <summary>
        /// Is 24 Mhz locked
        /// </summary>
        [DataMember(Order = 2)]
        public bool Lock24 { get; set; }

        /// <summary>
        /// Is 25 Mhz locked
        /// </summary>
        [DataMember(Order = 3)]
        public bool Lock25 { get; set; }

        /// <summary>
        /// Master clock temperature
        /// </summary>
        [DataMember(Order = 4)]
        public double TempMaster { get; set; }

        /// <summary>
        /// Is external clock applied => mode externe
        /// </summary>
        [DataMember(Order = 5)]
        public bool ExternalMode { get; set; }
    }

    /// <summary>
    /// Has no members of its own; all status data lives in OCXOStatusBase (tag 100) and its
    /// subtypes.
    /// </summary>
    [DataContract]
    [ProtoInclude(100, typeof(OCXOStatusBase))]
    public class ClockStatus
    {

    }

    /// <summary>
    /// Tags 200 and 300 select OcxoStatusCore and RefOcxoStatusCore; a plain OCXOStatusBase carries
    /// only the three measurements.
    /// </summary>
    [DataContract]
    [ProtoInclude(200, typeof(OcxoStatusCore))]
    [ProtoInclude(300, typeof(RefOcxoStatusCore))]
    public class OCXOStatusBase : ClockStatus
    {
        public OCXOStatusBase()
        {
            Voltage = 0.0f;
            Current = 0.0f;
            Temperature = 0.0f;
        }

        public OCXOStatusBase(float voltage, float current, float temperature)
        {
            Voltage = voltage;
            Current = current;
            Temperature = temperature;
        }


        [DataMember(Order = 1)]
        public float Voltage { get; set; }

        [DataMember(Order = 2)]
        public float Current { get; set; }

        [DataMember(Order = 3)]
        public float Temperature { get; set; }
    }
    [DataContract]
    public class OcxoStatusCore : OCXOStatusBase
    {

        public OcxoStatusCore()
        {
            IsLocked = false;
        }

        public OcxoStatusCore(float voltage, float current, float temperature, bool isLocked) : base(voltage, current, temperature)
        {
            IsLocked = isLocked;
        }


        /// <summary>
        /// Order 1 does not clash with Voltage because protobuf-net writes each inheritance level's
        /// members in its own sub-message.
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsLocked { get; set; }
    }

    [DataContract]
    public class RefOcxoStatusCore : OCXOStatusBase
    {
        public RefOcxoStatusCore()
        {
            ExtRef = false;
        }

        public RefOcxoStatusCore(float voltage, float current, float temperature, float legacytemperature, bool extRef) : base(voltage, current, temperature)
        {
            ExtRef = extRef;
            LegacyTemperature = legacytemperature;
        }

        [DataMember(Order = 1)]
        public bool ExtRef { get; set; }

        [DataMember(Order = 2)]
        public float LegacyTemperature { get; set; }

        /// <summary>
        /// True above 100, so 100.5 is invalid while 100 is valid. It has no DataMember, so it is
        /// computed on each read and never serialized.
        /// </summary>
        public bool LegacyDataInValid => LegacyTemperature > 100;
    }
}
