/*
 * Serializable playlist kinds, implicitly numbered from Actual (0) to File (3).
 */
namespace CommonNetCore.UTILS
{
    [Serializable]
    public enum PlaylistTypes
    {
        Actual,
        RecentPlayedContent,
        Stream,
        File
    }
}
