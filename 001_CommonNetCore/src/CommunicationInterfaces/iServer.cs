/*
 * Defines the command set a server exposes: system operations such as upgrade, mode changes with
 * OS restart and screenshots, stream search, player control, playlist management, licensing and a
 * Tidal login. DoFileTicket returns a Task; every other member returns void, so callers get no
 * result from the call itself.
 */
using CommonNetCore.Settings;
using CommonNetCore.UTILS;

namespace CommonNetCore.CommunicationInterfaces
{
    public interface iServer
    {
        void DownloadAndUpgradeToNewVersion();
        void GetOperationMode();
        void Set_USBMod_RestartOS();
        void Set_RAMMod_RestartOS();
        void DoScreenshot();
        void SetCommonSettings(Settings.DeviceSettings commonSettings);
        Task DoFileTicket(FileTicket p_Ticket);   
        /// <summary>
        /// Results are paged by page number and filtered to the given stream sources and content
        /// types.
        /// </summary>
        void SearchStream(string p_Search, int p_pageNumber, List<StreamType> p_StreamSources, List<StreamContentType> p_StreamContents);
        void ShowContents(StreamInformation p_SelctedContent, List<StreamType> p_StreamSources);
        void PlayerStop();
        void PlayerStart(StreamInformation p_StreamInfo, PlaylistTypes p_Type);
        void PlayerPause(StreamInformation p_StreamInfo);
        void PlayerNext();
        void PlayerPre();
        void PlayerSeekPosition(int p_Position);
        void PlayerGetPosition();
        void AddPlaylist(string p_PlaylistName);
        void RemovePlaylist(string p_PlaylistName);
        /// <summary>
        /// The new name comes first and the old name second, so swapping them renames the wrong
        /// playlist.
        /// </summary>
        void RenamePlaylist(string p_NewPlaylistName, string p_OldPlaylistName);
        void AddTrackToPlaylist(string p_PlaylistName, StreamInformation p_TrackToPlaylist);
        void AddTrackToNewPlaylist(string p_PlaylistName, StreamInformation p_TrackToPlaylist);
        void RemoveTrackFromPlaylist(string p_PlaylistName, StreamInformation p_TrackToPlaylist);
        void GetPlaylistNames();
        void GetPlaylist(string p_PlaylistName);
        void GetRecentPlayedList();
        void GetActualPlayedList();
        /// <summary>
        /// Starts the named playlist at the given track, with the playlist kind passed as well.
        /// </summary>
        void StartPlaylist(string p_ActualPlaylist, StreamInformation p_TrackToStart, PlaylistTypes p_Type);
        void SendServerLicense(string p_EmailAddress);
        void RegisterProduct(byte[] p_License);
        void ConnectToTidal(string p_User, string p_Pasword);

    }
}
