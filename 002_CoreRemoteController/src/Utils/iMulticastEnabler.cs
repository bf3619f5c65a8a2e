/*
 * Contract with a single parameterless call that enables multicast.
 */
namespace CoreRemoteController.SRC.Utils
{
    public interface iMulticastEnabler
    {
        void EnableMulticast();
    }
}
