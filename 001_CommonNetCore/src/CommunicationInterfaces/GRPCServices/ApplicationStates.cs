/*
 * Lists the states an application can report over gRPC, serializable by data contract and
 * protobuf.
 */
using ProtoBuf;
using System.Runtime.Serialization;


namespace CommonNetCore.CommunicationInterfaces.GRPCServices
{
  
  
    [DataContract]
    [ProtoContract]
    public enum ApplicationStates
    {
        /// <summary>
        /// Every number is set explicitly, so the wire value stays fixed if members are reordered;
        /// Unknown is 0, the default value.
        /// </summary>
        [EnumMember]
        [ProtoEnum]
        Unknown = 0,

        [EnumMember]
        [ProtoEnum]
        Running = 1,

        [EnumMember]
        [ProtoEnum]
        Stopped = 2,

        [EnumMember]
        [ProtoEnum]
        Error = 3,

        [EnumMember]
        [ProtoEnum]
        ProsessTerminated = 4,

        [EnumMember]
        [ProtoEnum]
        Terminatied = 5,

        [EnumMember]
        [ProtoEnum]
        ErrorOnRun = 6,
    }
}
