/*
 * Declares the callbacks a client implements to receive replies. All of them return void. Most
 * take a success flag first, followed by related data such as an app name, stream results,
 * playlists, device settings or screenshot bytes.
 */
using CommonNetCore.Settings;
using CommonNetCore.UTILS;

namespace CommonNetCore.CommunicationInterfaces
{
    public interface iClient
    {
        void CallBackShutdownOS(bool p_Succes);

        void CallBackHello(bool p_Succes, bool p_IsSilence);
        /// <summary>
        /// Version and build date both arrive as plain strings, with no parsing at this level.
        /// </summary>
        void CallBackNewVersionOnUpdateServer(string p_Version, string p_BuildDate);

        void CallbackUpgradeToNewVersionFinished(bool p_succes);

        void CallBackRestartOS(bool p_Succes);

        void CallBackSet_USBMod_RestartOS(bool p_Succes);

        void CallBackSet_RAMMod_RestartOS(bool p_Succes);

        void CallBackStartSW(bool p_Succes, string p_StartedApp);

        void CallBackRestartSW(bool p_Succes, string p_name);

        void CallBackStopSW(bool p_Succes, string p_name);

        void CallBackDoScreenshot(byte[] p_Image);

        void CallBackDoFileTicket(FileTicket p_Ticket);

        /// <summary>
        /// Besides the flag, this reply carries a stream description and a playlist type.
        /// </summary>
        void CallBackStartMusic(bool p_Succes, StreamInformation p_name, PlaylistTypes p_Type);

        void CallBackPauseMusic(bool p_Succes, StreamInformation p_name);

        void CallBackStopMusic(bool p_Succes, StreamInformation p_name);

        void CallBackSeekPosition(bool p_Succes, StreamInformation p_name);

        void CallBackFoundStream(bool p_Succes, List<StreamInformation> p_Results);

        void CallBackStreamProgress(bool p_Succes, int p_Progress);

        void CallBackGetAllPlaylistName(List<string> p_PlaylistNames);

        void CallBackGetPlaylist(string p_PlaylistName, List<StreamInformation> p_PlaylistsTracks);

        void CallBackGetRecentPlayedList(List<StreamInformation> p_PlaylistsTracks);

        void CallBackGetActualPlaylist(List<StreamInformation> p_ActualPlaylistsTracks, string p_Name);

        void CallBackGetCommonSettings(DeviceSettings p_CommonSettings);

        /// <summary>
        /// The only callback with no parameters; the call itself is the whole message.
        /// </summary>
        void CallBackRegistrationRequired();

        void CallBackRegistration(bool p_Succes, string p_Email);

        void CallBackLicenseSuccesfull(bool p_Succes);

        void CallBackConnectToTidal(bool p_Succes);
    }
}
