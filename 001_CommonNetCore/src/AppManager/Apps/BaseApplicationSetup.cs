/*
 * Empty abstract root for per-app settings; its attributes register its one subclass for XML,
 * data-contract and protobuf (tag 100) serialization.
 */
using ProtoBuf;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace CommonNetCore.AppManager.Apps
{
    [DataContract]
    [Serializable()]
    [XmlInclude(typeof(AudirvanaAppSetup))]
    [KnownType(typeof(AudirvanaAppSetup))]
    [ProtoInclude(100, typeof(AudirvanaAppSetup))]
    public abstract class BaseApplicationSetup
    {

    }
}
