/*
 * Wraps one bool in a data contract so it can travel as a message of its own.
 */
using System.Runtime.Serialization;

namespace CommonNetCore.CommunicationInterfaces.GRPCServices
{
    [DataContract]
    public class GRPCSimpleBool
    {
        public GRPCSimpleBool()
        {

        }

        public GRPCSimpleBool(bool p_Value)
        {
            this.Value = p_Value;
        }

        [DataMember(Order =1)]
        public bool Value { get; set; }
    }
}
