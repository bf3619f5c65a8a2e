/*
 * Two serializable operation modes, RAM (0) and SSD (1).
 */
using ProtoBuf;
using System.Runtime.Serialization;

namespace CommonNetCore.UTILS;

[Serializable]
[DataContract]
public enum OpMode
{
    [EnumMember]
    [ProtoEnum]
    RAM,

    [EnumMember]
    [ProtoEnum]
    SSD
}
