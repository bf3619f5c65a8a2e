/*
 * Serializable player state, where Stopped (0) is the default value.
 */
namespace CommonNetCore.UTILS
{
    [Serializable]
    public enum CorePlaybackState
    {
        Stopped,
        Playing,
        Paused
    }
}
