/*
 * Wraps one string, or one value of any type T, in a data contract message whose only member is at
 * order 1. The generic wrapper's parameterless constructor sets Value to default(T): null for
 * reference types, and zero or false for value types.
 */
using System.Runtime.Serialization;

namespace CommonNetCore.CommunicationInterfaces.GRPCServices
{
    [DataContract]
    public class GRPCSimpleString
    {
        public GRPCSimpleString()
        {

        }

        public GRPCSimpleString(string p_Value)
        {
            this.Value = p_Value;
        }

        [DataMember(Order = 1)]
        public string Value { get; set; }
    }

    [DataContract]
    public class GRPCSimpleGeneric<T>
    {
        public GRPCSimpleGeneric()
        {
            this.Value = default(T);
        }

        public GRPCSimpleGeneric(T p_Value)
        {
            this.Value = p_Value;
        }

        [DataMember(Order = 1)]
        public T Value { get; set; }
    }
}
