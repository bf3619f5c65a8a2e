using CoreRemoteController.SRC.Utils;

namespace CoreRemoteController.Platforms.Windows.Native
{
    public class FileSystemHelper : IFileSystemHelper
    {
        /// <summary>
        /// The Downloads folder of the user's profile.
        /// </summary>
        public string GetDownloadsFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
        }
    }
}
