/*
 * Serializable file operation kinds, numbered from Delete (0) to FinishOperation (8), with
 * separate upload and download block copies.
 */
namespace CommonNetCore.UTILS
{
    [Serializable]
    public enum FileOperation
    {
        Delete,
        Copy,
        UploadBlockCopy,
        DownloadBlockCopy,
        Move,
        Rename,
        GetInformation,
        Create,
        FinishOperation,
    }
}
