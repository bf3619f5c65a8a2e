using CommonNetCore.AppManager;
using System.Runtime.Serialization;

namespace CommonNetCore.Settings
{
    /// <summary>
    /// The setup of a server: its device settings and its third-party applications.
    /// </summary>
    [DataContract]
    public class ServerSetup
    {
        public ServerSetup()
        {
            DeviceSettings = new DeviceSettings();
            ThirdpartySettings = new ThirdpartySettings();
        }

        [DataMember(Order = 1)]
        public DeviceSettings DeviceSettings { get; set; }

        [DataMember(Order = 2)]
        public ThirdpartySettings ThirdpartySettings { get; set; }
    }

    /// <summary>
    /// The installed application batches, the running one and the one started with the system.
    /// </summary>
    [DataContract]
    public class ThirdpartySettings
    {
        public ThirdpartySettings()
        {
            InstalledBatches = new List<ApplicationBatch>();
        }

        [DataMember(Order = 1)]
        public List<ApplicationBatch> InstalledBatches { get; set; }

        [DataMember(Order = 2)]
        public ApplicationBatch RunningApplicatonBatch { get; set; }

        [DataMember(Order = 3)]
        public string AutoStartBatchName { get; set; }

        public ApplicationBatch AutoStartBatch => GetInstalledBatch(AutoStartBatchName);

        public ApplicationBatch GetInstalledBatch(string p_Name)
        {
            return InstalledBatches?.FirstOrDefault(b => b.Name == p_Name);
        }

        public void RemoveBatch(string p_Name)
        {
            InstalledBatches?.RemoveAll(b => b.Name == p_Name);
        }
    }
}
