/*
 * Keeps one process-wide lookup of allowed streaming and video sites, mapping each display name to
 * the site's home address.
 */
namespace CommonNetCore.AppManager
{
    public class AllowedWebsites
    {
        /// <summary>
        /// Keys use the default case-sensitive string comparison, so a lookup must match the exact
        /// spelling. Values are typed object, but each entry holds a URL string, so readers must
        /// cast. The private setter only stops the table from being replaced; callers can still add
        /// or remove entries.
        /// </summary>
        public static Dictionary<string, object> Websites { get; private set; } = new Dictionary<string, object>()
        {
            { "Google Play Music", "https://www.googleplaymusic.com" },
            { "SoundCloud", "https://www.soundcloud.com" },
            { "Apple Music", "https://www.applemusic.com" },
            { "Spotify", "https://www.spotify.com" },
            { "Amazon Music", "https://www.amazonmusic.com" },
            { "Tidal", "https://www.tidal.com" },
            { "Deezer", "https://www.deezer.com" },
            { "Qobuz", "https://www.qobuz.com" },
            { "Last.fm", "https://www.last.fm" },
            { "YouTube", "https://www.youtube.com" },
            { "Netflix", "https://www.netflix.com" },
            { "Skyshowtime", "https://www.skyshowtime.com" },
            { "Apple TV", "https://tv.apple.com" },
            { "HBO Max", "https://www.hbomax.com" },
            { "Pandora", "https://www.pandora.com" },
            { "iHeartRadio", "https://www.iheartradio.com" },
            { "Napster", "https://www.napster.com" },
            { "Jango", "https://www.jango.com" },
            { "8tracks", "https://www.8tracks.com" },
            { "Jamendo", "https://www.jamendo.com" },
            { "Bandcamp", "https://www.bandcamp.com" },
            { "Audiomack", "https://www.audiomack.com" },
            { "Boomplay", "https://www.boomplay.com" },
            { "Mdundo", "https://www.mdundo.com" }
        };
    }
}
