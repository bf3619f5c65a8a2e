/*
 * Returns the public Downloads directory on external storage and creates it first if it does not
 * exist.
 */
using System.IO;
using Android.OS;
using Environment = Android.OS.Environment;
using CoreRemoteController.SRC.Utils;
using Microsoft.Maui.Storage;

namespace CoreRemoteController.Platforms.Android.Native;

public class FileSystemHelper : IFileSystemHelper
{
    // Methode zum Abrufen des öffentlichen Download-Ordners auf Android
    public string GetDownloadsFolder()
    {
        // Directory.CreateDirectory does nothing when the path already exists, so the check above
        // only avoids a redundant call.
        var downloadsPath = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).AbsolutePath;
        if (!Directory.Exists(downloadsPath))
        {
            Directory.CreateDirectory(downloadsPath);
        }

        return downloadsPath;
    }
}
