/*
 * Progress report with a numeric value, a text message and an RDPRequiered flag. The constructor
 * takes the message before the value, the reverse of their member order, and never sets
 * RDPRequiered, which stays false until assigned.
 */
using System.Runtime.Serialization;

namespace CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice
{
    [DataContract]
    public class ServerProgressMessage
    {

        public ServerProgressMessage()
        {

        }

        public ServerProgressMessage(string p_Message, int p_Value)
        {
            this.ProgressMessage = p_Message;
            this.ProgressValue = p_Value;
        }

        [DataMember(Order = 1)]
        public int ProgressValue { get; set; }

        [DataMember(Order = 2)]
        public string ProgressMessage { get; set; }

        [DataMember(Order = 3)]
        public bool RDPRequiered { get; set; }

    }
}
