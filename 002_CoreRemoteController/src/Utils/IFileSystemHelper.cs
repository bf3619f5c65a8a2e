/*
 * Contract that returns the path of a downloads folder as a string.
 */
namespace CoreRemoteController.SRC.Utils
{
    public interface IFileSystemHelper
    {
        string GetDownloadsFolder();
    }
}
