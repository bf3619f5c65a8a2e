/*
 * Carries an email's addressee, body and subject as data contract members 1 to 3. The constructor
 * takes the three strings in that same order, so passing them in a different order still compiles.
 */
using System.Runtime.Serialization;

namespace CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice
{
    [DataContract]
    public class EmailContent
    {
        public EmailContent()
        {

        }

        public EmailContent(string p_Addressee, string p_Content, string p_Subject)
        {
            this.Addressee = p_Addressee;
            this.Content = p_Content;
            this.Subject = p_Subject;
        }

        [DataMember(Order = 1)]
        public string Addressee { get; set; }

        [DataMember(Order = 2)]
        public string Content { get; set; }

        [DataMember(Order = 3)]
        public string Subject { get; set; }
    }
}
