/*
 * Adds one serialized option to the base setup: start in mini player mode, which defaults to on.
 */
using System.Runtime.Serialization;

namespace CommonNetCore.AppManager.Apps
{
    [DataContract]
    [Serializable()]
    public class AudirvanaAppSetup : BaseApplicationSetup
    {
        [DataMember(Order = 1)]
        public bool StartWithMiniPlayer { get; set; }

        public AudirvanaAppSetup() : base()
        {
            StartWithMiniPlayer = true;
        }
    }
}
