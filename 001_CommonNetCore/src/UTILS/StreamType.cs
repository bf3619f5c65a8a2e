/*
 * Three int-based enums for stream source, content kind and playback state. Each one sets its
 * numbers explicitly, with Unknown as 0.
 */
namespace CommonNetCore.UTILS
{
    [Serializable]
    public enum StreamType : int
    {
        Unknown = 0,
        File = 1,
        Youtube = 2,
        Spotify = 3,
        Tidal = 4,
    }

    [Serializable]
    public enum StreamContentType : int
    {
        Unknown = 0,
        Playlist = 1,
        Track = 2,
        Album = 3,
        Artist = 4,
        Channel = 5,
    }
    /// <summary>
    /// Seek (4) is a separate state alongside Stop, Play and Pause.
    /// </summary>
    [Serializable]
    public enum StreamState : int
    {
        Unknown = 0,
        Stop = 1,
        Play = 2,
        Pause = 3,
        Seek = 4,

    }
}
