/*
 * Says which backup to use through a SystemDefault flag and a UserBackupFileName, carried as data
 * contract members 1 and 2. The code sets the two values independently and never checks one
 * against the other.
 */
using System.Runtime.Serialization;

namespace CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice
{
    [DataContract]
    public class BackupDescriptor
    {
        public BackupDescriptor()
        {

        }

        public BackupDescriptor(bool p_SystemDefault, string p_UserBackupFileName)
        {
            this.SystemDefault = p_SystemDefault;
            this.UserBackupFileName = p_UserBackupFileName;
        }

        [DataMember(Order = 1)]
        public bool SystemDefault { get; set; }

        [DataMember(Order = 2)]
        public string UserBackupFileName { get; set; }
    }
}
